/*
 * A pooled projectile that Init re-arms from a BulletDefinition, flies on its own saved velocity,
 * and ends by timer, travel distance or impact. Update applies gravity to m_savedVel and copies it
 * into the inherited velocity before base.Update moves the shape. The distance moved is then
 * charged against the range. Collide ignores contacts that are not near the bullet's center, then
 * damages enemies or the player, or bounces off or dies on land. DestroySelf fires and pools an
 * optional death gun, and Draw renders an animated voxel model facing the direction of travel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using MathTools;
using SceneComponents;

namespace MapTools
{
    public class GenericBullet : LevelObject
    {
        float m_fDistanceAvailable;
        int m_iExpireTimer;
        float m_fGravityEffected;
        float m_fBulletDamage;
        float m_shotSize;

        //Bullet model rendering
        int m_modelIndex;

        //DEATHGuns
        GenericBulletGun m_deathGun;

        /// <summary>
        /// Objects this bullet has already damaged, so a non-continuous bullet hurts each target
        /// once; Init clears the list so a pooled bullet starts fresh.
        /// </summary>
        List<LevelObject> m_hitObjects;


        bool m_bPiercesLand;
        bool m_bPiercesTargets;


        int m_iNumFrames;
        int m_iAnimTimer;
        int m_iAnimSpeed;

        bool m_bContinuousDamage;

        /// <summary>
        /// Fraction of a second from the latest Update; continuous damage is multiplied by it, so
        /// the damage value acts as damage per second.
        /// </summary>
        float m_lastUpdateTime;

        Vector3 m_charScale;
        int m_iBulletBaseScale;

        float m_bouncePow;

        /// <summary>
        /// The bullet's own trajectory velocity. Update copies it into m_vVelocity each frame, so
        /// changes made to m_vVelocity between updates are not kept, while bounces edit this field
        /// directly.
        /// </summary>
        Vector2 m_savedVel;

        public GenericBullet(ObjectContainer container) : base(10, 10, false, true, 0, container)
        {
            m_hitObjects = new List<LevelObject>(10);
        }

        public void Init(ObjectContainer container, BulletDefinition bulletDef, Vector2 pos, Vector2 vel)
        {
            base.Init(bulletDef.ShotSize, bulletDef.ShotSize, false, true, bulletDef.CollisionGroup, container);

            m_hitObjects.Clear();

            m_modelIndex = bulletDef.BulletGraphicIndex;

            AnimComponent anim = CharacterModelsContainer.GetAnimComponent(m_modelIndex);

            // The frame count feeds the animation modulo in Draw, and the model's height in cells
            // is the base for scaling it to the shot size.
            m_iNumFrames = anim.Frames.Count;
            m_iBulletBaseScale = anim.YDim;
            m_charScale = new Vector3(anim.XDim - 1, anim.YDim - 1, anim.ZDim - 1);

            m_iAnimTimer = 0;
            m_iAnimSpeed = bulletDef.BulletGraphicAnimSpeed;

            Position = pos + bulletDef.BulletOffset;
            m_vVelocity = vel;
            m_fDistanceAvailable = bulletDef.BulletMaxDistance;
            m_iExpireTimer = bulletDef.BulletExpireTime;
            m_fGravityEffected = bulletDef.GravityEffect;
            m_fBulletDamage = bulletDef.BulletDamage;
            m_shotSize = bulletDef.ShotSize;

            m_bPiercesLand = bulletDef.PiercesLand;
            m_bPiercesTargets = bulletDef.PiercesTargets;

            m_bContinuousDamage = bulletDef.ContinuousDamage;

            m_bouncePow = bulletDef.BouncePow;

            // Only bouncing bullets (non-negative power) are pushable; a negative power means land
            // destroys the bullet.
            if (m_bouncePow >= 0)
                m_bPushable = true;
            else
                m_bPushable = false;

            // Each bullet with a death gun takes its own gun from the pool; DestroySelf fires it
            // and returns it.
            if (bulletDef.DeathGun != null)
                m_deathGun = GunBulletPool.SpawnGun(m_objContainer, bulletDef.DeathGun);
            else
                m_deathGun = null;

            m_savedVel = vel;
            m_lastUpdateTime = 0;
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {
            // Squared half of the bullet's width, compared against squared corner distances below
            // so no square root is needed; e.g. width 20 gives 100.
            double clipTolerance = (float)Shape.BoundingRect.Width / 2 * (float)Shape.BoundingRect.Width / 2;

            RectShape hit = (RectShape)r.m_shape;

            // A contact with another object is tested against that object's shape instead of the
            // collision result's shape.
            if (c != null)
                hit = c.Shape;

            // A contact counts only when the bullet's center is inside the other shape's bounds or
            // within half the bullet width of one of its corners, so grazing edge contacts are
            // ignored.
            if(hit.BoundingRect.Contains((int)Shape.Position.X, (int)Shape.Position.Y) ||
               (new Vector2(hit.BoundingRect.Left, hit.BoundingRect.Top) - Shape.Position).LengthSquared() <= clipTolerance ||
               (new Vector2(hit.BoundingRect.Right, hit.BoundingRect.Top) - Shape.Position).LengthSquared() <= clipTolerance ||
               (new Vector2(hit.BoundingRect.Left, hit.BoundingRect.Bottom) - Shape.Position).LengthSquared() <= clipTolerance ||
               (new Vector2(hit.BoundingRect.Right, hit.BoundingRect.Bottom) - Shape.Position).LengthSquared() <= clipTolerance)
            {
                base.Collide(r, c);

                if (c != null)
                {
                    if (!m_bPiercesTargets)
                        DestroySelf();

                    // Continuous-damage bullets hit on every contact frame; others skip targets
                    // already in the list.
                    if (m_bContinuousDamage || !m_hitObjects.Contains(c))
                    {
                        m_hitObjects.Add(c);
                        if (c.Shape.CollisionGroup == 2)
                        {
                            //Damage Enemy! -- adjust accordingly!
                            Vector2 hitLoc = m_vVelocity;
                            // A stopped bullet reports a straight-up hit direction, so the enemy's
                            // block test and particle direction still get a nonzero vector.
                            if (m_vVelocity.X == 0 && m_vVelocity.Y == 0)
                                hitLoc = new Vector2(0, 1);



                            // Example: damage 30 with a frame of 0.02 seconds deals 0.6 per
                            // contact frame.
                            if (m_bContinuousDamage)
                                ((GenericEnemy)c).DamageEnemy(m_fBulletDamage * m_lastUpdateTime, hitLoc);
                            else
                                ((GenericEnemy)c).DamageEnemy(m_fBulletDamage, hitLoc);

                        }
                        else if (c.Shape.CollisionGroup == 1)
                        {
                            if (m_bContinuousDamage)
                                ((Player)c).DamagePlayer(m_fBulletDamage * m_lastUpdateTime, true, m_vVelocity);
                            else
                                ((Player)c).DamagePlayer(m_fBulletDamage, true, m_vVelocity);
                        }
                    }
                }
                else if (c == null && !m_bPiercesLand)
                {
                    if (m_bouncePow >= 0)
                    {

                        // The escape vector's axis picks which component reverses: X for walls,
                        // otherwise Y. Example: saved velocity (200, -100) hitting a floor with
                        // power 0.5 becomes (100, 50).
                        if (r.escapeVector.X != 0)
                            m_savedVel.X = -m_savedVel.X;
                        else if (r.escapeVector.Y != 0)
                            m_savedVel.Y = -m_savedVel.Y;

                        //Bounce pow floors bounce -- can be rechanged at the start of frames
                        m_savedVel *= m_bouncePow;

                        // Power zero leaves the velocity at zero, and removing gravity keeps the
                        // bullet resting where it landed.
                        if (m_bouncePow == 0)
                            m_fGravityEffected = 0;
                    }
                    else
                        DestroySelf();
                }
            }
        }

        public void DestroySelf()
        {
            m_bDestroy = true;
            m_bActive = false;

            if (m_deathGun != null)
            {
                // The death gun fires from the bullet's last position, facing left if the bullet
                // moved left, with no fireer, so no kickback or vibration is applied.
                m_deathGun.Fire(Position, null, null, m_vVelocity.X < 0);
                GunBulletPool.ReturnToPool(m_deathGun);
            }
        }

        public override void Draw(TimeTracker gameTime, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 camPos)
        {
            //Call Parent's drawing
            base.Draw(gameTime, view, projection, camPos);

            m_iAnimTimer += gameTime.ElapsedMilli;

            // The frame advances one step per m_iAnimSpeed milliseconds. The model is centered,
            // turned to face its horizontal travel, scaled so its cell height matches the shot
            // size divided by 100, and placed with world X on the Z axis; e.g. shot size 20 on a
            // 10-cell model scales by 0.02, making it 0.2 units tall.
            CharacterModelsContainer.AddDraw(m_modelIndex, (m_iAnimTimer / m_iAnimSpeed) % m_iNumFrames, Matrix.CreateTranslation(-m_charScale / 2) *
                                                                                            Matrix.CreateRotationY(m_vVelocity.X < 0 ? 0 : MathHelper.Pi) *
                                                                                           Matrix.CreateScale(m_shotSize / (m_iBulletBaseScale * 100)) *
                                                                                            Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / (100)), Color.White);
        }

        public override void Update(TimeTracker gameTime)
        {
            // Recorded first so Collide's continuous damage uses the latest frame length.
            m_lastUpdateTime = gameTime.FractionOfSecond;

            if (!m_bDestroy)
            {
                m_iExpireTimer -= gameTime.ElapsedMilli;

                Vector2 posPrev = Position;

                if (m_fGravityEffected != 0)
                    m_savedVel.Y -= m_fGravityEffected * Constants.GRAVITY * gameTime.FractionOfSecond;

                m_vVelocity = m_savedVel;
                base.Update(gameTime);
                
                // Range is spent by the distance actually moved in base.Update, not by speed times
                // time.
                m_fDistanceAvailable -= (posPrev - Position).Length();
                
                if(m_iExpireTimer < 0 || m_fDistanceAvailable < 0)
                    DestroySelf();
            }
        }
    }
}
