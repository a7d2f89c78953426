/*
 * A short-lived particle that falls under gravity, bounces with damping and shrinks until it
 * destroys itself. It is drawn as a scaled instance of model 2 in its own colour. The particle
 * keeps its velocity in m_realVel and copies it into the base m_vVelocity around each base.Update.
 */
using Microsoft.Xna.Framework;

namespace MapTools
{
    public class QuickParticle : LevelObject
    {

        float m_scale;
        /// <summary>
        /// Velocity the particle owns. m_vVelocity is overwritten from this value on every update.
        /// </summary>
        Vector2 m_realVel;
        Color m_color;

        float m_fStartscale;
        float m_fTimeScale;

        public QuickParticle(ObjectContainer container)
            : base(10, 10, true,true, 9, container)
        {
           
        }

        /// <summary>
        /// Reruns the base setup and resets colour, scale and velocity, so an existing particle can
        /// be started again.
        /// </summary>
        public void Init(Color c,ObjectContainer container,Vector2 vel,float startScale)
        {
            base.Init(10, 10, true, true, 9, container);
            m_objContainer = container;
            m_color = c;

            m_scale = 1f;

            m_fStartscale = startScale;

            m_realVel = vel;
            m_vVelocity = m_realVel;

            m_fTimeScale = 1f;
            
        }

        public void ChangeTimeScale(float f)
        {
            m_fTimeScale = f;
        }

         public override void Collide(CollisionResult r,LevelObject c)
         {
             base.Collide(r, c);
             // Each axis with a nonzero escape component is reversed and kept at 70%. For example,
             // a Y velocity of -10 becomes 7.
             if (r.escapeVector.X != 0)
                 m_realVel.X = (float)(-0.7)*m_realVel.X;

             if (r.escapeVector.Y != 0)
                 m_realVel.Y = (float)(-0.7) * m_realVel.Y;

         }

         public override void Update(TimeTracker gameTime)
         {


             // Gravity grows as the particle shrinks: the factor is 0.2 at scale 1, 0.6 at scale
             // 0.5 and 1.0 at scale 0.
             m_realVel.Y -= (float)(0.2 + 0.8 * (1 - m_scale)) * Constants.GRAVITY * gameTime.FractionOfSecond;
             m_vVelocity = m_realVel;

             base.Update(gameTime);

             // Copied again after base.Update so that m_realVel, not whatever base.Update left in
             // m_vVelocity, carries into the next frame.
             m_vVelocity = m_realVel;

             // Scale drops by half a unit per second times m_fTimeScale, so at time scale 1 a
             // particle lasts 2 seconds.
             m_scale -= gameTime.FractionOfSecond / 2 * m_fTimeScale;

             if (m_scale < 0)
             {
                 Destroy = true;
                 Active = false;
             }
         }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {



            // Nothing is drawn once Destroy is set.
            if (!Destroy)
            {
            base.Draw(gameTime, view, projection, camPos);
            

            Matrix instanceScale = Matrix.CreateScale(m_fStartscale * m_scale);
            Matrix instanceTranslation = Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100);



            CharacterModelsContainer.AddDraw(2, 0, instanceScale * instanceTranslation, m_color);
            }
            
        }

    }
}
