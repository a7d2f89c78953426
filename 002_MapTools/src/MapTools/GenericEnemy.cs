/*
 * A pooled walking enemy that marches sideways, turns at walls, and can jump, dash, fire held guns
 * and switch to a rage definition. Init loads a GenericEnemyDefinition and takes guns from the
 * pool; ReturnGuns gives them back, as Enrage does before reinitializing. Update drives movement
 * and gun fire, and Draw animates and rocks the voxel model. Collide flips direction and hurts the
 * player on contact. DamageEnemy applies frontal blocking and spawns hit particles; on death it
 * fires the death guns and bursts the model into voxel particles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using SceneComponents;
using RenderLibrary;
using MathTools;

namespace MapTools
{
    public class GenericEnemy : LevelObject
    {
        /// <summary>
        /// Set only when health runs out; Update then flags the object for removal, and Draw stops
        /// drawing it.
        /// </summary>
        bool m_bDead;
        int m_iAnimTimer;
        /// <summary>
        /// Model size in cells, used to center the model before scaling; X stays zero, so centering
        /// shifts only height and depth.
        /// </summary>
        Vector3 m_charScale;

        //Motion dependent
        float m_fRotation;
        /// <summary>
        /// Facing and walking direction; Collide flips it on wall hits, and Update sets horizontal
        /// velocity from it.
        /// </summary>
        bool m_bIsLeft;


        //Linearly dependent on scale
        float m_fEnemyDamage;
        float m_fHealth;

        //Model data
        float m_fOptimizedScale;
        int m_numFrames;
        int m_iModel;

        //Animation data
        int m_iFramerate;
        /// <summary>
        /// Length of one animation cycle in milliseconds, a whole multiple of m_iFramerate.
        /// </summary>
        int m_iMaxTime;
        float m_fSpeed;

        List<GenericBulletGun> m_normalGuns;
        List<GenericBulletGun> m_deathGuns;

        //Jumping Data
        float m_jumpPower;
        int m_iJumpTimer;
        int m_iJumpFrequency;

        //Dashing data
        float m_dashSpeed;
        /// <summary>
        /// Runs through a cycle of m_dashFrequency plus m_dashDuration milliseconds; the last
        /// m_dashDuration of each cycle is the dash.
        /// </summary>
        int m_dashTimer;
        int m_dashFrequency;
        int m_dashDuration;

        GenericEnemyDefinition m_rageDefinition;

        /// <summary>
        /// When set, mostly horizontal hits striking the enemy's front deal a third of their
        /// damage.
        /// </summary>
        bool m_bDefendsForward;

        int m_iDashTuft;

        SoundEffect m_block;

        /// <summary>
        /// Init clears it and Enrage sets it after its own Init, so the flag survives the swap.
        /// </summary>
        public bool IsEnraged;

        public GenericEnemy(ObjectContainer container) : base(10, 10, true, true, 2, container)
        {
            // The dash smoke model is looked up once here and reused across Init calls.
            m_iDashTuft = CharacterModelsContainer.GetModelIndex("images/smoketuft");

            m_normalGuns = new List<GenericBulletGun>();
            m_deathGuns = new List<GenericBulletGun>();

            m_block = SoundManager.GetSoundEffect("sfx/block");
        }

        /// <summary>
        /// Inits all the position related data for the
        /// enemy movement. Once this is called, the enemy
        /// should be "resetted" in position.
        /// </summary>
        /// <param name="def"></param>
        /// <param name="container"></param>
        public void Init(GenericEnemyDefinition def, ObjectContainer container)
        {
            // The lists are emptied without returning their guns to the pool; only ReturnGuns does
            // that, and Enrage calls it before Init.
            m_normalGuns.Clear();
            m_deathGuns.Clear();

            m_jumpPower = def.JumpPower;
            m_iJumpTimer = 0;
            m_iJumpFrequency = def.JumpFrequency;

            m_dashSpeed = def.DashSpeed;
            m_dashTimer = 0;
            m_dashFrequency = def.DashFrequency;
            m_dashDuration = def.DashDuration;

            m_iModel = def.ModelIndex;

            base.Init(def.Width, def.Height, true, true, 2, container);

            m_fSpeed = def.Speed;

            m_fHealth = def.Health;

            // Contact damage is fixed at 40 whatever the definition says.
            m_fEnemyDamage = 40;


            m_bDefendsForward = def.DefendsForward;

            AnimComponent anim = CharacterModelsContainer.GetAnimComponent(m_iModel);

            // Scales the model so its height in cells matches the definition's height divided by
            // 100; e.g. height 200 on a 20-cell model gives 0.1.
            m_fOptimizedScale = def.Height / 100.0f/ anim.YDim;

            m_charScale = new Vector3(0, anim.YDim, anim.ZDim);

            m_iAnimTimer = 0;

            m_bIsLeft = false;
            m_bDead = false;

            // Horizontal speed is replaced from m_fSpeed on every Update, so only the zero
            // vertical part matters at start.
            m_vVelocity = new Vector2(50, 0f);

            m_numFrames = anim.Frames.Count;

            //One animation cycle lasts 800 millis, spread over the frames
            m_iFramerate = 800 / m_numFrames;

            // Integer division can leave the cycle short of 800: three frames give 266 ms each and
            // a 798 ms cycle.
            m_iMaxTime = m_iFramerate * m_numFrames;

            m_rageDefinition = def.RageDefinition;

            // Held and death guns come from the pool, one per definition entry, bound to this
            // enemy's container.
            foreach (GunDefinition g in def.HeldGunDefinitions)
                m_normalGuns.Add(GunBulletPool.SpawnGun(m_objContainer, g));

            foreach (GunDefinition g in def.DeathGunDefinitions)
                m_deathGuns.Add(GunBulletPool.SpawnGun(m_objContainer, g));

            IsEnraged = false;
        }

        public void ReturnGuns()
        {
            // The lists are left intact here; Init clears them.
            for (int i = 0; i < m_normalGuns.Count; i++)
                GunBulletPool.ReturnToPool(m_normalGuns[i]);

            for (int i = 0; i < m_deathGuns.Count; i++)
                GunBulletPool.ReturnToPool(m_deathGuns[i]);
        }

        public override void Update(TimeTracker gameTime)
        {
            if (!m_bDead)
            {
                // Speed multiplier, doubled during the dash phase; the jump timer reads it before
                // dashing can change it, so jumps are counted in real time.
                float modSpeed = 1;

                #region Jumping
                if (m_jumpPower != 0)
                {
                    m_iJumpTimer += (int)(modSpeed * gameTime.ElapsedMilli);
                    // The timer keeps growing while airborne, so an overdue jump happens on the
                    // first frame back on the ground.
                    if (m_iJumpTimer > m_iJumpFrequency && m_bOnGround)
                    {
                        m_vVelocity.Y += m_jumpPower;
                        m_iJumpTimer = 0;
                    }
                }
                #endregion
                #region Dashing
                if (m_dashDuration > 0)
                {
                    m_dashTimer += (int)(modSpeed * gameTime.ElapsedMilli);
                    // Example: frequency 2000 and duration 500 walk normally for 2 seconds and run
                    // at double speed until 2.5 seconds. The timer then wraps by subtracting the
                    // full cycle.
                    if (m_dashTimer > m_dashFrequency + m_dashDuration)
                    {
                        m_dashTimer -= m_dashFrequency + m_dashDuration;
                    }
                    else if (m_dashTimer > m_dashFrequency)
                        modSpeed *= 2.0f;

                }
                #endregion

                // Gravity accumulates, but horizontal velocity is rebuilt from speed and facing,
                // so a sideways push lasts only until the next Update.
                m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;

                if (m_bIsLeft)
                    m_vVelocity.X = -m_fSpeed * modSpeed;
                else
                    m_vVelocity.X = m_fSpeed * modSpeed;


                //update all the gun data
                for (int i = 0; i < m_normalGuns.Count; i++)
                {
                    // Each held gun gets its burst timing update and then a fire attempt every
                    // frame; Fire shoots only after the gun's wait time has passed.
                    m_normalGuns[i].Update(gameTime, Position, this, null, m_bIsLeft);
                    m_normalGuns[i].Fire(Position, this, null, m_bIsLeft);
                }

                base.Update(gameTime);
            }
            else
                Destroy = true;
        }

        public bool IsLeft
        {
            get
            {
                return m_bIsLeft;
            }
            set
            {
                m_bIsLeft = value;
            }
        }

        public override void Draw(TimeTracker gameTime, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 camPos)
        {
            if (!m_bDead)
            {
                base.Draw(gameTime, view, projection, camPos);

                // Animation runs faster for faster enemies: speed 500 plays in real time, and
                // speed 250 plays at half rate.
                m_iAnimTimer = (int)(m_iAnimTimer + gameTime.ElapsedMilli * (m_fSpeed / 500.0f));

                // Rotation eases toward 0 when facing left and toward pi when facing right at 10
                // radians per second, so turns are animated rather than instant.
                if (m_bIsLeft)
                {
                    m_fRotation -= gameTime.FractionOfSecond * 10;
                    if (m_fRotation < 0)
                        m_fRotation = 0;
                }
                else
                {
                    m_fRotation += gameTime.FractionOfSecond * 10;
                    if (m_fRotation > MathHelper.Pi)
                        m_fRotation = MathHelper.Pi;
                }

                // The model is centered, scaled and yawed to its facing, then placed with world X
                // on the Z axis in units of 100. It is pitched by a sine that makes two rocks per
                // animation cycle with a swing of about 0.17 radians.
                Matrix trans = Matrix.CreateTranslation(-m_charScale / 2) *
               Matrix.CreateScale(m_fOptimizedScale) *
               //Create the up and down motion -- a sideways foot plant
               Matrix.CreateFromYawPitchRoll(m_fRotation, (float)Math.Sin(((m_iAnimTimer) / (m_iMaxTime / 2.0f)) * MathHelper.Pi * 2) / 6.0f, 0) *
               Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100);


                CharacterModelsContainer.AddDraw(m_iModel, (m_iAnimTimer / m_iFramerate) % m_numFrames, trans, Color.White);

                // Wrapping after drawing keeps the timer within one cycle for the rocking, the
                // frame index and the smoke frame.
                if (m_iAnimTimer >= m_iMaxTime)
                    m_iAnimTimer -= m_iMaxTime;

                // During the dash window a smoke tuft is drawn 0.7 units behind the direction of
                // travel, stepping through frames 0 to 3 over one animation cycle.
                if (m_dashTimer > m_dashFrequency + m_dashDuration)
                {
                    //Do nothing
                }
                else if (m_dashTimer > m_dashFrequency)
                {
                    trans *= Matrix.CreateTranslation(0,0, (m_bIsLeft ? 1 : -1) * .7f);
                    CharacterModelsContainer.AddDraw(m_iDashTuft, (int)(4 * ((float)m_iAnimTimer / m_iMaxTime)), trans, Color.White);
                }
            }
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {
            base.Collide(r, c);

            // A land contact with a horizontal escape means a wall, so the enemy turns around;
            // floor contacts leave facing alone.
            if (c == null && r.escapeVector.X != 0)
            {
                m_bIsLeft = !m_bIsLeft;
            }
            // Touching an object in collision group 1 casts it to Player and deals the fixed
            // contact damage with the enemy's velocity, passing false where bullets pass true.
            if (c != null)
            {
                //Damage the player if he or she hit the enemy
                if (c.Shape.CollisionGroup == 1)
                {
                    ((Player)c).DamagePlayer(m_fEnemyDamage, false, m_vVelocity);
                }
            }
        }

        public bool IsDead()
        {
            return m_bDead;
        }

        /// <summary>
        /// Swaps to the rage definition while keeping current health, since Init would reset it;
        /// without one only the flag changes. The old guns go back to the pool before Init takes
        /// the rage definition's guns.
        /// </summary>
        public void Enrage()
        {
            if (m_rageDefinition != null)
            {
                float health = m_fHealth;
                ReturnGuns();
                Init(m_rageDefinition, m_objContainer);
                m_fHealth = health;
            }

            IsEnraged = true;
        }

        /// <summary>
        /// Damages the Enemy, also plays appropriate sound;
        /// NOTE:.. damage is NOT in Percentage units.. passing n
        /// n == 25 --> 25 Damage points of 200 or w/e.. as opposed to 25%
        /// </summary>
        /// <param name="damage"></param>
        public void DamageEnemy(float damage, Vector2 hitLoc)
        {
            //Left/right defend
            if (m_bDefendsForward)
            {
                // Only mostly horizontal hits can be blocked, and a hit counts as frontal unless
                // it travels the way the enemy faces. E.g. facing right, a bullet moving (-300,
                // 50) is blocked and 30 damage becomes 10, while one moving right from behind
                // deals full damage.
                if (Math.Abs(hitLoc.X) >= Math.Abs(hitLoc.Y))
                {
                    if (!(!IsLeft && hitLoc.X > 0) && !(IsLeft && hitLoc.X < 0))
                    {
                        // The block sound checks the damage before the reduction.
                        if (damage > 5)
                            SoundManager.AddSoundToPlay(m_block, 1, RandomGen.GetRand(-.3f, 0), 0);
                        damage /= 3;
                    }
                }
            }

            m_fHealth -= damage;

            // Particles fly along the hit direction tilted upward by half a unit and renormalized.
            Vector2 part = (hitLoc);
            part.Normalize();
            part += new Vector2(0, .5f);
            part.Normalize();


            // Hit shards use the damage after any block, so a blocked 12-point hit (4 left) spawns
            // none.
            if (damage > 5)
            {
                int numShards = 20;

                // The container's efficiency flags cut the shard count; EfficientDestroy2 wins if
                // both are set.
                if (m_objContainer.EfficientDestroy2)
                    numShards = 5;
                else if (m_objContainer.EfficientDestroy)
                    numShards = 10;

                for (int i = 0; i < numShards; i++)
                {
                    QuickParticle p = ParticlePool.SpawnParticle(Color.Red,
                        VectorTools.Rotate(part, RandomGen.GetRand(-.4f, .4f)) *
                        RandomGen.GetRand(700f, 2000f),
                        .2f);
                    p.Position = Position;
                    m_objContainer.AddObject(p);
                }
            }

            if (m_fHealth <= 0)
            {
                // Death fires each death gun once from the enemy's position before the body breaks
                // apart.
                Active = false;
                m_bDead = true;
                Destroy = true;

                for (int i = 0; i < m_deathGuns.Count; i++)
                    m_deathGuns[i].Fire(Position, this, null, m_bIsLeft);

                AnimComponent anim = CharacterModelsContainer.GetAnimComponent(m_iModel);

                //Make a bunch of tiny pieces that fly away
                int numFractions = 1;

                // Larger steps skip voxel rows and layers: only j and k are stepped, so step 2
                // keeps about a quarter of the voxels and step 3 about a ninth.
                if (m_objContainer.EfficientDestroy2)
                    numFractions = 3;
                else if (m_objContainer.EfficientDestroy)
                    numFractions = 2;

                // Each colored voxel of the frame picked by the timer divided by 300 becomes a
                // particle at its spot on the body, flying along the hit direction.
                for (int i = 0; i < anim.XDim; i++)
                    for (int j = 0; j < anim.YDim; j += numFractions)
                        for (int k = 0; k < anim.ZDim; k += numFractions)
                        {

                            Color? check = anim.Frames[((m_iAnimTimer) / 300) % m_numFrames].GetBlockColor(i, j, k);
                            if (check != null)
                            {

                                Color t = (Color)(anim.Frames[((m_iAnimTimer) / 300) % m_numFrames].GetBlockColor(i, j, k));

                                QuickParticle p = ParticlePool.SpawnParticle(t, 
                                      VectorTools.Rotate(part, RandomGen.GetRand(-.4f, .4f)) * 
                                      RandomGen.GetRand(700f, 2000f), 
                                      1.5f * m_fOptimizedScale);
                                // The depth offset k is measured from the model's center and
                                // mirrored by facing to match the model's rotation, j is measured
                                // from the vertical center, and both are scaled to world units by
                                // 100 times the model scale.
                                if (m_bIsLeft)
                                    p.Position = Position + new Vector2(-anim.ZDim / 2f + k, -anim.YDim / 2f + j) * 100 * m_fOptimizedScale;
                                else
                                    p.Position = Position + new Vector2(anim.ZDim / 2f - k, -anim.YDim / 2f + j) * 100 * m_fOptimizedScale;
                                m_objContainer.AddObject(p);
                            }
                        }
            }
        }
    }
}
