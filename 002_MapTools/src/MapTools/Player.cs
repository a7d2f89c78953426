/*
 * Runs one player character: it applies gravity, friction and a speed boost to its velocity, reads
 * a controller or keyboard for jumping, walking and shooting, and draws an animated voxel model
 * with hearts for lives and the gun's name. HandleInput changes velocity and fires guns, and
 * Update then integrates that velocity through the base LevelObject and updates the guns. At most
 * one of the pickup abilities (double jump, shield, speed boost, drone, jump dash, long jump, jump
 * shot) is active, because each setter clears the others first. DamagePlayer bursts the current
 * animation frame into particles, clears the enemies and marks the player dead, which stops
 * Update, HandleInput and model drawing until IsDead is set false again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using MapTools;
using VoxelPlatformer;
using Renderer;
using Primitives3D;

namespace MapTools
{
    public class Player : LevelObject
    {
        /// <summary>
        /// Milliseconds used in three ways: the length of the jump buffer, the time each animation
        /// frame is shown, and the divisor that turns the animation timer into a frame index.
        /// </summary>
        private const int PRE_JUMP_TIME = 100;
        public const int MAX_LIVES = 5;

        /// <summary>
        /// Milliseconds left in which holding jump still adds upward velocity; -1 or any value of 0
        /// or less means no boost.
        /// </summary>
        private float m_fJumpTimer;
        private bool m_bDead;
        private int m_iPreJumpTimer;
        private SceneComponents.AnimComponent m_cubeanimComp;
        private List<Primitives3D.ProcessedCubeShape> m_cubes;
        private int m_iAnimTimer;
        private float m_fRotation;
        private int m_iControllerIndex;
        private GenericBulletGun m_equippedGun;
        private GenericBulletGun m_equippedGun2;
        private bool m_bLeft;
        private Vector3 m_charScale;
        private SoundEffect m_jump;

        private int m_iScore;
        private String m_score;

        private string m_gunName;
        private int m_iNumFrames;

        private int m_heartIndex;
        private bool m_bDoubleJump = false;
        private bool m_bHasDoubleJumped = false;
        private bool m_bSpeedBoost = false;
        private bool m_bShield = false;
        private bool m_bDrone = false;
        private GenericBulletGun m_droneGun;
        private GunDefinition m_droneGunDef;
        private bool m_bJumpDash = false;
        private bool m_bLongJump = false;
        private bool m_bJumpShoot = false;
        private GenericBulletGun m_jumpGun;
        private GunDefinition m_jumpGunDef;
        public bool HasJumped;
        private bool m_bSecondaryGun = false;
        public int NumGuns;

        private SoundEffect m_deathsound;

        /// <summary>
        /// ResetAbilities calls Init on the jump and drone guns, so both guns and their definitions
        /// must be built before it runs.
        /// </summary>
        public Player(int controllerIndex, ObjectContainer container)
            : base(50, 80, true, true, 1, container)
        {
            HasJumped = false;
            m_deathsound = SoundManager.GetSoundEffect("sfx/death");

            m_droneGun = new GenericBulletGun();
            BulletDefinition b = new BulletDefinition(3);
            m_droneGunDef = new GunDefinition(300, false, null, false, 0f, 2000, 0.5f,
                    1, 1f, true, new Vector2(0f, 0f), new Vector2(0f, 0f), -1, new Vector2(0f, 0f), 0.1f, b);
            m_jumpGun = new GenericBulletGun();
            BulletDefinition bj = new BulletDefinition(3);
            // The jump gun's bullets travel at most 500 units, deal 30 damage and use a shot size
            // of 40.
            bj.BulletMaxDistance = 500f;
            bj.BulletDamage = 30f;
            bj.ShotSize = 40;
            m_jumpGunDef = new GunDefinition(100, true, null, false, -(float)Math.PI / 2, 1500, (float)Math.PI,
                    2, 1f, false, new Vector2(0f, 0f), new Vector2(0f, 0f), -1, new Vector2(0f, 0f), 0.1f, bj);

            ResetAbilities();

            m_iControllerIndex = controllerIndex;
            SceneComponents.AnimComponent animComp = new SceneComponents.AnimComponent(
                Renderer.TextureContainer.GetTexture("images/spudster"),
                11, 15, 1, 1, false);
            animComp.OptimizeFrames(true, 1f / animComp.YDim);
            m_iNumFrames = animComp.Frames.Count;
            // Scales the frame's dimensions by its height so that the model's height becomes 1;
            // Draw uses this to centre the model on its origin.
            m_charScale = (new Vector3(animComp.XDim, animComp.YDim, animComp.ZDim) / animComp.YDim);
            m_cubeanimComp = animComp;
            m_cubes = animComp.OptimizedFrames;
            m_iAnimTimer = 0;
            m_bSecondaryGun = false;
            m_fJumpTimer = -1f;
            m_bDead = false;     
            m_iPreJumpTimer = 0;
            m_equippedGun = null;
            m_equippedGun2 = null;
            m_bLeft = false;
            m_jump = SoundManager.GetSoundEffect("sfx/jump1");
            m_gunName = "handgun";
            // Starts at -1 because the AddScore call below raises it to 0 and fills the score
            // string to match.
            m_iScore = -1;
            m_equippedGun = new GenericBulletGun();
            m_equippedGun2 = new GenericBulletGun();
            Lives = MAX_LIVES;
            m_heartIndex = CharacterModelsContainer.GetModelIndex("images/heart");
            AddScore();
            NumGuns = 0;
        }

        public void SetController(int i)
        {
            m_iControllerIndex = i;
        }

        /// <summary>
        /// Clears every ability flag and re-initialises the jump and drone guns, so each ability
        /// setter below leaves exactly one ability on.
        /// </summary>
        public void ResetAbilities() {
            m_bDoubleJump = false;
            m_bSpeedBoost = false;
            m_bShield = false;
            m_bHasDoubleJumped = false;
            m_bDrone = false;
            m_bJumpDash = false;
            m_bLongJump = false;
            m_bJumpShoot = false;
            m_jumpGun.Init(m_objContainer, m_jumpGunDef);
            m_droneGun.Init(m_objContainer, m_droneGunDef);
        }

        public void SetDoubleJump() {
            ResetAbilities();
            m_bDoubleJump = true;
        }

        public void SetShield() {
            ResetAbilities();
            m_bShield = true;
        }

        public void SpeedBoost() {
            ResetAbilities();
            m_bSpeedBoost = true;
        }

        public void SetDrone() {
            ResetAbilities();
            m_bDrone = true;
        }

        public void SetJumpDash() {
            ResetAbilities();
            m_bJumpDash = true;
        }

        public void SetLongJump() {
            ResetAbilities();
            m_bLongJump = true;
        }

        public void SetJumpShot() {
            ResetAbilities();
            m_bJumpShoot = true;
        }

        /// <summary>
        /// Equipping a primary gun counts toward NumGuns and turns the secondary gun off until
        /// SetSecondaryGun runs again.
        /// </summary>
        public void SetGun(GunDefinition g, string name)
        {
            m_equippedGun.Init(m_objContainer, g);
            m_gunName = name;
            NumGuns++;
            m_bSecondaryGun = false;
        }

        public void SetSecondaryGun(GunDefinition g)
        {
            m_equippedGun2.Init(m_objContainer, g);
            m_bSecondaryGun = true;
        }

        public override void Update(TimeTracker gameTime)
        {
            if (!m_bDead)
            {
                m_vVelocity.Y -= Constants.GRAVITY * gameTime.FractionOfSecond;
                if (m_bDead)
                {
                    m_vVelocity = new Vector2(0, 0);
                }
                float speedMultiplier = 1;
                // The boost applies only when the facing direction matches the direction of
                // motion. Because relational operators bind tighter than equality, this compares
                // m_bLeft with (X < 0).
                if ((m_bLeft == m_vVelocity.X < 0) && m_bSpeedBoost) {
                    speedMultiplier = 1.4f;
                }
                // The boost exists only for the duration of base.Update. For example, 500 becomes
                // 700 while the base class runs and is divided back to 500 afterwards, so the
                // stored velocity is never built up by the multiplier.
                m_vVelocity.X *= speedMultiplier;
                base.Update(gameTime);
                m_vVelocity.X /= speedMultiplier;

                if (m_bOnGround)
                {
                    m_bHasDoubleJumped = false;
                    // Friction acts against the sign of the velocity. If it would push past zero,
                    // for example a velocity of 10 with 30 of friction this frame giving -20, the
                    // sign changes and the velocity is set to 0 instead of reversing. At zero
                    // velocity Math.Sign is 0, so nothing changes.
                    float newVelocity = m_vVelocity.X - Math.Sign(m_vVelocity.X) * Constants.GROUND_FRIC * gameTime.FractionOfSecond;
                    if (Math.Sign(m_vVelocity.X) != Math.Sign(newVelocity))
                    {
                        m_vVelocity.X = 0;
                    }
                    else
                    {
                        m_vVelocity.X = newVelocity;
                    }
                }
                else
                {
                    // The same rule as on the ground, but using the air friction constant.
                    float newVelocity = m_vVelocity.X - Math.Sign(m_vVelocity.X) * Constants.AIR_FRIC * gameTime.FractionOfSecond;
                    if (Math.Sign(m_vVelocity.X) != Math.Sign(newVelocity))
                    {
                        m_vVelocity.X = 0;
                    }
                    else
                    {
                        m_vVelocity.X = newVelocity;
                    }
                }

                m_equippedGun.Update(gameTime, Position, this, null, m_bLeft);
                if (m_bSecondaryGun)
                {
                    m_equippedGun2.Update(gameTime, Position, this, null, m_bLeft);
                }
                // The drone gun is updated and asked to fire on every Update, with its shots
                // starting 100 units above the player.
                if (m_bDrone) {
                    m_droneGun.Update(gameTime, Position, this, null, m_bLeft);
                    m_droneGun.Fire(Position + new Vector2(0f, 100f), this, null, m_bLeft);
                }
                if (m_bJumpShoot) {
                    m_jumpGun.Update(gameTime, Position, this, null, m_bLeft);
                }
            }
        }

        public override void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            base.Draw(gameTime, view, projection, camPos);
            if (!m_bDead)
            {
                // The timer counts milliseconds. The frame index is (timer / 100) % frame count,
                // so each frame is shown for PRE_JUMP_TIME ms.
                m_iAnimTimer += gameTime.ElapsedMilli;
                // The lean follows velocity, divided by 500, multiplied by a sine wave that
                // completes one cycle over the whole animation, and divided by 6. Standing still
                // gives no lean.
                float lean = m_vVelocity.X / 500f * (float)(Math.Sin(m_iAnimTimer / (PRE_JUMP_TIME * (float)m_iNumFrames) * MathHelper.TwoPi)) / 6f;
                // The yaw turns at 10 rad/s toward 0 when facing left and toward Pi when facing
                // right, and is clamped at those ends, so turning around is animated rather than
                // instant.
                if (m_bLeft)
                {
                    m_fRotation -= gameTime.FractionOfSecond * 10f;
                    if (m_fRotation < 0)
                    {
                        m_fRotation = 0;
                    }
                }
                else
                {
                    m_fRotation += gameTime.FractionOfSecond * 10f;
                    if (m_fRotation > MathHelper.Pi)
                    {
                        m_fRotation = MathHelper.Pi;
                    }
                }
                float rot = m_fRotation;
                // The model is centred on its origin and raised by 0.1, then rotated. It is moved
                // to the world position divided by 100, with world X mapped to model Z and world Y
                // to model Y.
                m_cubes[(m_iAnimTimer / PRE_JUMP_TIME % m_iNumFrames)].Draw(
                    Matrix.CreateTranslation(-m_charScale / 2 + new Vector3(0, .1f, 0)) *
                    Matrix.CreateFromYawPitchRoll(
                        rot, lean / 2, 0) *
                    Matrix.CreateTranslation(new Vector3(0, m_shape.Position.Y, m_shape.Position.X) / 100), view, projection, 0, camPos);
                // Takes one full cycle off the timer so it stays bounded. The frame index already
                // wraps through the modulo.
                if (m_iAnimTimer > PRE_JUMP_TIME * m_iNumFrames)
                {
                    m_iAnimTimer -= PRE_JUMP_TIME * m_iNumFrames;
                }
                m_equippedGun.Draw(gameTime, Matrix.CreateFromYawPitchRoll(rot, lean / 8, 0), this);
            }
            // One heart is drawn for each life even while dead, positioned from the camera and
            // spaced 0.7 apart along Z.
            for (int j = 0; j < Lives; j++) {
                CharacterModelsContainer.AddDraw(m_heartIndex, 0, Matrix.CreateScale(1.05f, 0.05f, 0.05f) * Matrix.CreateRotationY(0.6f) * Matrix.CreateTranslation(-1, camPos.Y + 6, camPos.Z - 10 + 0.7f * j), Color.White);
            }
            // The gun name is drawn twice: a black copy shifted by (-5, +5) at depth 900 and a
            // white copy at depth 1000.
            SceneRenderer.DrawStringCentered(fonts.kootenay, m_gunName, SceneRenderer.GetCameraPosition()
                + new Vector2(-5, 200), Color.Black, 900f);
            SceneRenderer.DrawStringCentered(fonts.kootenay, m_gunName, SceneRenderer.GetCameraPosition()
                + new Vector2(0, 195), Color.White, 1000f);
        }


        /// <summary>
        /// Both the number and its string form are updated here, so they stay in step.
        /// </summary>
        public void AddScore()
        {
            m_iScore++;
            m_score = m_iScore + "";
        }
        public int Score { get { return m_iScore; } }

        public void HandleInput(TimeTracker gameTime)
        {
            if (!m_bDead)
            {
                // Releasing jump sets the hold timer to -1, which ends the variable-height boost
                // early and shortens the jump.
                if (HoldingJump())
                {
                    JumpHandler(gameTime);
                }
                else
                {
                    m_fJumpTimer = -1;
                }
                // A gun with ManualFire fires once per new press of shoot; any other gun fires on
                // every frame that shoot is held.
                if ((m_equippedGun.ManualFire && PressedShoot()) ||
                    !m_equippedGun.ManualFire && HoldingShoot())
                {
                    m_equippedGun.Fire(Position, this, null, m_bLeft);
                }
                if (m_bSecondaryGun)
                {
                    if ((m_equippedGun2.ManualFire && PressedShoot()) ||
                        !m_equippedGun2.ManualFire && HoldingShoot())
                    {
                        m_equippedGun2.Fire(Position, this, null, m_bLeft);
                    }
                }
                // The right amount minus the left amount gives a signed walk fraction; a negative
                // value means left.
                WalkPlayer(gameTime, -ControlManager.HoldingLeft(m_iControllerIndex) + ControlManager.HoldingRight(m_iControllerIndex));
            }
        }

        private bool HoldingShoot()
        {
            return ControlManager.HoldingButton(m_iControllerIndex, Buttons.LeftTrigger)
                    || ControlManager.HoldingButton(m_iControllerIndex, Buttons.RightTrigger)
                    || ControlManager.HoldingButton(m_iControllerIndex, Buttons.X)
                    || ControlManager.KeyHeld(Keys.X);
        }

        private bool PressedShoot()
        {

            return ControlManager.PressedButton(m_iControllerIndex, Buttons.RightTrigger)
                    || ControlManager.PressedButton(m_iControllerIndex, Buttons.LeftTrigger)
                    || ControlManager.PressedButton(m_iControllerIndex, Buttons.X)
                    || ControlManager.KeyPressed(Keys.X);
        }

		private bool HoldingJump()
		{
            return ControlManager.HoldingButton(m_iControllerIndex, Buttons.RightShoulder)
                   || ControlManager.HoldingButton(m_iControllerIndex, Buttons.LeftShoulder)
                   || ControlManager.HoldingButton(m_iControllerIndex, Buttons.A)
				   || ControlManager.KeyHeld(Keys.Z);
		}
		
		private bool PressedJump()
		{
            return HoldingJump();
		}

        private void JumpHandler(TimeTracker gameTime)
        {
            if (PressedJump() || m_iPreJumpTimer > 0)
            {
                // A jump from the ground does not use up the double jump. A jump in the air sets
                // m_bHasDoubleJumped, which Update clears again on landing.
                if (m_bOnGround || (m_bDoubleJump && !m_bHasDoubleJumped)) {
                    if (m_bJumpShoot) {
                        m_jumpGun.Fire(Position, this, null, m_bLeft);
                    }
                    m_bHasDoubleJumped = !m_bOnGround;
                    m_vVelocity.Y = Constants.JUMP_VEL;
                    m_fJumpTimer = Constants.JUMP_HOLD_TIME;
                    m_bOnGround = false;
                    HasJumped = true;
			        SoundManager.AddSoundToPlay(m_jump,
				        1f, 0f, 0);
                }
                else if (m_bJumpDash) {
                    // When no jump is available, jump dash adds (±3000, 400) in the facing
                    // direction on every call that reaches this branch.
                    m_vVelocity += m_bLeft ? new Vector2(-3000, 400f) : new Vector2(3000, 400f);
                }
                else if (m_iPreJumpTimer <= 0)
                {
                    m_iPreJumpTimer = PRE_JUMP_TIME;
                }
            }
            if (m_iPreJumpTimer > 0)
            {
                m_iPreJumpTimer -= gameTime.ElapsedMilli;
            }

            // While jump is held, part of gravity is cancelled in proportion to the hold time
            // left. For example, if GRAVITY_SCALER were 0.5, half-way through the hold this adds
            // GRAVITY × 0.5 × 0.5 × dt. With long jump, g becomes 0.15, so the factor becomes 0.85
            // instead of 0.5.
            if (m_fJumpTimer > 0 && HoldingJump())
            {
                float g = Constants.GRAVITY_SCALER;
                if (m_bLongJump) {
                    g *= 0.3f;
                }
                m_vVelocity.Y += Constants.GRAVITY * (m_fJumpTimer / Constants.JUMP_HOLD_TIME)
                    * (1f - g) * gameTime.FractionOfSecond;
            }
            if (m_fJumpTimer > 0)
            {
                m_fJumpTimer -= gameTime.ElapsedMilli;
            }
        }

        private void WalkPlayer(TimeTracker gameTime, float walkSpeedPercent)
        {
            float acc = Constants.PLAYER_ACCEL;
            if (!m_bOnGround)
            {
                acc = Constants.AIR_PLAYER_ACCEL;
            }
            // The ground or air acceleration is scaled by the input fraction and the frame time.
            float newVel = m_vVelocity.X + walkSpeedPercent * acc * gameTime.FractionOfSecond;
            // The new velocity is rejected only if it is both faster than the current one and
            // above MAX_RUN_SPEED. Slowing down is always allowed, and a speed already above the
            // cap, for example after a jump dash, is kept but cannot be pushed further.
            if (!(Math.Abs(newVel) > Math.Abs(m_vVelocity.X) && Math.Abs(newVel) > Constants.MAX_RUN_SPEED))
            {
                m_vVelocity.X = newVel;
            }

            // Zero input keeps the current facing.
            if (walkSpeedPercent > 0)
            {
                m_bLeft = false;
            }
            else if (walkSpeedPercent < 0)
            {
                m_bLeft = true;
            }
        }

        public override void Collide(CollisionResult r, LevelObject c)
        {
            base.Collide(r, c);
            // A collision with the level (c is null) that pushes the player out vertically, such
            // as landing or hitting a ceiling, ends the jump-hold boost.
            if (c == null && r.escapeVector.Y != 0)
            {
                m_fJumpTimer = 0;
            }
        }

        public void DamagePlayer(float damage, bool isBullet, Vector2 vel)
        {
            // The shield blocks only bullets whose horizontal travel (vel.X < 0 means moving left)
            // is opposite to the facing direction, which means bullets that hit from the front.
            // Hits that are not bullets, and bullets from behind, always get through. The damage
            // value is not used.
            if (!m_bShield || !isBullet || (vel.X < 0) == m_bLeft) {
                if (!m_bDead)
                {
                    SceneComponents.AnimComponent anim = m_cubeanimComp;
                    float particleScale = 1f / anim.YDim;
                    for (int x = 0; x < anim.XDim; x++)
                    {
                        for (int y = 0; y < anim.YDim; y++)
                        {
                            for (int z = 0; z < anim.ZDim; z++)
                            {
                                // Each filled voxel of the current animation frame becomes one
                                // particle with a random upward-biased direction and a speed
                                // between 700 and 2000.
                                if (anim.Frames[(m_iAnimTimer / PRE_JUMP_TIME) % m_iNumFrames].GetBlockColor(x, y, z) != null)
                                {
                                    Color c = anim.Frames[(m_iAnimTimer / PRE_JUMP_TIME) % m_iNumFrames].GetBlockColor(x, y, z).Value;
                                    QuickParticle qp = ParticlePool.SpawnParticle(c, MathTools.VectorTools.Rotate(new Vector2(0f, 1f), RandomGen.GetRand(-1f, 1f)) * RandomGen.GetRand(700f, 2000f), 1.5f * particleScale);
                                    // The Z position is mirrored by facing so that the burst
                                    // matches the model's orientation.
                                    if (m_bLeft)
                                    {
                                        qp.Position = Position + new Vector2((-anim.ZDim / 2f + z),
                                            (-anim.YDim / 2f + y)) * 100 * particleScale;
                                    }
                                    else
                                    {
                                        qp.Position = Position + new Vector2((anim.ZDim / 2f - z),
                                            (-anim.YDim / 2f + y)) * 100 * particleScale;
                                    }
                                    m_objContainer.AddObject(qp);
                                }
                            }
                        }
                    }
                    SoundManager.AddSoundToPlay(m_deathsound, 1f, 0f, 0);
                    // The death effects run only on the first hit. After that, enemies are cleared
                    // and the player is moved to the camera position plus (0, -2), scaled by 100
                    // into world units.
                    m_objContainer.KillAllEnemies();
                    Position = (m_objContainer.Level.CameraPos + new Vector2(0, -2)) * 100f;
                    Velocity = new Vector2(0, 0);
                }
                m_bDead = true;
            }
        }

        /// <summary>
        /// The setter lets outside code bring the player back to life; clearing the flag lets
        /// Update, HandleInput and model drawing run again.
        /// </summary>
        public bool IsDead
        {
            get
            {
                return m_bDead;
            }
            set
            {
                m_bDead = value;
            }
        }
        public int Lives;
    }
}
