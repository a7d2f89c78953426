/*
 * A voxel gem that falls, bounces each time it lands, and, when touched by an object in collision
 * group 1, passes that object as a Player to the grab callback. It then plays a sound, flags
 * itself for removal and bursts into one particle per coloured voxel of its first animation frame.
 * Model lookups fix its frame count and scale, and Draw animates the model and adds a cyan cube.
 */
using System;
using Microsoft.Xna.Framework;
using Renderer;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Primitives3D;
using SceneComponents;
using VoxelPlatformer;


namespace MapTools
{
    public class GemPickup : LevelObject
    {
        public delegate void GrabAction(Player grabber);

        private SoundEffect m_pickup;
        private GrabAction m_onGrab;
        private int m_gemIndex;
        private int m_gemFrames;
        private int m_iAnimTimer;
        /// <summary>
        /// Voxel-to-scene scale: 1/YDim makes the model one unit tall, so a model 10 voxels high
        /// gets 0.1.
        /// </summary>
        private float m_fScale;
        /// <summary>
        /// Model extents that Draw halves to centre the model on Y and Z. X is 0, so no X offset is
        /// applied.
        /// </summary>
        private Vector3 m_charScale;
        private CubePrimitive m_cube;

        public GemPickup(ObjectContainer container, GrabAction onGrab, LevelContainer level, Vector2 playerPos)
            : base(53, 100, true, true, 5, container)
        {
            m_onGrab = onGrab;
            m_pickup = SoundManager.GetSoundEffect("sfx/powerup");
            m_iAnimTimer = 0;
            m_gemIndex = CharacterModelsContainer.GetModelIndex("images/gem");
            AnimComponent a = CharacterModelsContainer.GetAnimComponent(m_gemIndex);
            this.m_gemFrames = a.Frames.Count;
            this.m_fScale = 1.0f / a.YDim;
            this.m_charScale = new Vector3(0, a.YDim, a.ZDim);
            this.Gravity = true;
            this.Position = level.GetGemSpawnPosition(playerPos);

            m_cube = new CubePrimitive(SceneRenderer.GetGraphicsDevice());
        }

        public GrabAction Action()
        {
            return m_onGrab;
        }

        public int GemImgIndex 
        { 
            get { return m_gemIndex; }
            set
            {
                m_gemIndex = value;

                if (m_gemIndex >= 0)
                {
                    AnimComponent a = CharacterModelsContainer.GetAnimComponent(m_gemIndex);
                    this.m_gemFrames = a.Frames.Count;
                    // Unlike the constructor, this also scales by the shape height over 100: YDim
                    // 10 and height 200 give 1/10 * 2 = 0.2. A negative index leaves the old frame
                    // count and scale in place.
                    this.m_fScale = 1.0f / a.YDim * (m_shape.Size.Y / 100.0f);
                    this.m_charScale = new Vector3(0, a.YDim, a.ZDim);
                }
            }
        }

        public bool Gravity
        {
            get;
            set;
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {
            base.Collide(r, c);
            // Only collision group 1 triggers a grab, and that object is cast to Player for the
            // callback.
            if (c != null && c.Shape.CollisionGroup == 1)
            {
                m_onGrab((Player)c);
                SoundManager.AddSoundToPlay(m_pickup, 1.0f, 0.0f);
                this.Destroy = true;
                this.Active = false;

                if (m_gemIndex >= 0)
                {
                    AnimComponent a = CharacterModelsContainer.GetAnimComponent(m_gemIndex);
                    for (int x = 0; x < a.XDim; x++)
                    {
                        for (int y = 0; y < a.YDim; y++)
                        {
                            for (int z = 0; z < a.ZDim; z++)
                            {
                                if (a.Frames[0].GetBlockColor(x, y, z) != null)
                                {
                                    Color renderColor = a.Frames[0].GetBlockColor(x, y, z).Value;
                                    // Velocity is the up vector rotated by a random amount in
                                    // [-0.4, 0.4], times a random speed from 700 to 2000.
                                    QuickParticle q = ParticlePool.SpawnParticle(renderColor,
                                    MathTools.VectorTools.Rotate(new Vector2(0, 1), RandomGen.GetRand(-0.4f, 0.4f)) * RandomGen.GetRand(700.0f, 2000.0f), 1.5f * m_fScale);
                                    // Voxel z maps to X and y maps to Y, both centred on the gem.
                                    // With ZDim 8, voxel z=0 lands 4*100*m_fScale along X from
                                    // Position.
                                    q.Position = this.Position + new Vector2(a.ZDim / 2.0f - z, -a.YDim / 2.0f + y) * 100.0f * m_fScale;
                                    m_objContainer.AddObject(q);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            base.Draw(gameTime, view, projection, camPos);
            m_iAnimTimer += gameTime.ElapsedMilli;
            if (m_gemIndex >= 0)
            {
                
                // Frames advance every 100 timer units and wrap by frame count: a timer of 750
                // with 4 frames shows frame 7 % 4 = 3. Positions are divided by 100, and the 2D X
                // becomes the 3D Z.
                CharacterModelsContainer.AddDraw(m_gemIndex, (m_iAnimTimer / 100) % m_gemFrames, Matrix.CreateTranslation(-m_charScale / 2.0f) *
                    Matrix.CreateScale(m_fScale) * Matrix.CreateRotationY(MathHelper.Pi) * Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100), Color.White);
            }
            // Shapes taller than 101 draw the cube 50 lower, which is 0.5 after the /100. Both
            // cubes stretch along Z to the shape's width.
            if (m_shape.Size.Y > 101.0f)
            {
                m_cube.Draw(Matrix.CreateScale(0.3f, 0.3f, m_shape.Size.X / 100.0f) * Matrix.CreateTranslation(new Vector3(50 ,m_shape.Position.Y - 50, m_shape.Position.X) / 100.0f), view, projection, Color.Cyan, 0, camPos);
            }
            else
            {
                m_cube.Draw(Matrix.CreateScale(0.3f, 0.3f, m_shape.Size.X / 100.0f) * Matrix.CreateTranslation(new Vector3(50, m_shape.Position.Y, m_shape.Position.X) / 100.0f), view, projection, Color.Cyan, 0, camPos);
            }
        }

        public override void Update(TimeTracker gameTime)
        {
            if (this.Gravity)
            {
                m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;
            }
            else
            {
                m_vVelocity = Vector2.Zero;
            }

            // This runs after the gravity branch, so a grounded gem is relaunched upward at 800
            // even when Gravity is off.
            if (m_bOnGround)
            {
                m_vVelocity.Y = 800.0f;
            }
            base.Update(gameTime);
        }
    }
}
