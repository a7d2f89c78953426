/*
 * A level object placed at a random point that sends any enemy touching it to a goal position and
 * enrages that enemy. It is drawn as a brown cube, and SetGoalPos can move the goal later.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapTools
{
    public class EnemyRespawner : LevelObject
    {
        Primitives3D.CubePrimitive m_cube;

        Vector2 m_goalPos;

        public EnemyRespawner(Vector2 goalPos, ObjectContainer container)
            : base(60, 60, true, true, 6, container)
        {
            m_goalPos = goalPos;
            m_cube = new Primitives3D.CubePrimitive(Renderer.SceneRenderer.GetGraphicsDevice(), 0.6f);
            
            // The start position is picked by RandomGen between 2100 and 4300 on X and between
            // 2100 and 3500 on Y, in world units that Draw divides by 100.
            Position = new Vector2(RandomGen.GetRand(2100f, 4300f), RandomGen.GetRand(2100f, 3500f));
        }

        public void SetGoalPos(Vector2 v)
        {
            m_goalPos = v;
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {

            base.Collide(r, c);

            // Objects in collision group 2 are cast directly to GenericEnemy, so that group has to
            // hold only GenericEnemy instances or the cast throws. Enrage runs before the position
            // is moved.
            if (c != null && c.Shape.CollisionGroup == 2)
            {
                ((GenericEnemy)c).Enrage();
                c.Position = m_goalPos;
            }
        }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            
            base.Draw(gameTime,view,projection,camPos);

           
                // The shape position is divided by 100 and its X is placed on Z, the same axis
                // mapping the other drawn objects use.
                m_cube.Draw(Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100),
  view, projection, Color.Brown,0, camPos);
        }

        public override void Update(TimeTracker gameTime)
        {
            base.Update(gameTime);
        }
    }
}
