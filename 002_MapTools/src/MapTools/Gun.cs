/*
 * Shared firing logic for weapons: a cooldown between shots, optional bursts of extra shots,
 * kickback, sound, controller vibration and drawing of the gun model. Fire or ForceShot triggers
 * FireAction, which each subclass implements to create its projectiles. The timer advances only in
 * Update, so cooldown and bursts progress only while Update is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using MathTools;

namespace MapTools
{
    public abstract class Gun
    {
        bool m_bManualFire;

        int m_iWaitBetweenShots;
        int m_iFireTimer;
        protected ObjectContainer m_objectManager;
        Vector2 m_kickBack;
        SoundEffect m_sfx;
        bool m_bRandomizePitch;

        float m_vibration;

        int m_iGunImgIndex;
        Vector2 m_vgunOffset;
        float m_fGunScale;

        int m_iNumBurstBullets;
        int m_iBurstTime;

        public Gun()
        {
        }

        public void Init(int waitTime, bool manualFire, Vector2 kickBack, ObjectContainer objManager, SoundEffect sfx, bool randPitch, int gunImg, Vector2 gunOffset, float gunScale, int numBurstBullets, int burstDelay)
        {
            m_bRandomizePitch = randPitch;
            m_sfx = sfx;
            m_objectManager = objManager;
            m_iWaitBetweenShots = waitTime;
            // Starting the timer at the wait time lets the first Fire shoot immediately.
            m_iFireTimer = m_iWaitBetweenShots;
            m_bManualFire = manualFire;
            m_kickBack = kickBack;
            // Vibration strength grows with kickback size; e.g. a kick of length 500 gives 0.5.
            m_vibration = kickBack.Length() / 1000;

            m_iGunImgIndex = gunImg;
            m_vgunOffset = gunOffset;
            m_fGunScale = gunScale;

            m_iNumBurstBullets = numBurstBullets;
            m_iBurstTime = burstDelay;
        }

        /// <summary>
        /// Updates the times
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="firePosition"></param>
        /// <param name="fireer"></param>
        /// <param name="isFacingLeft"></param>
        public void Update(TimeTracker gameTime, Vector2 firePosition, LevelObject fireer, LevelObject target, bool isFacingLeft)
        {
            int prev = m_iFireTimer;
            m_iFireTimer += gameTime.ElapsedMilli;

            // After Fire resets the timer, each crossing of a multiple of the burst delay fires
            // one extra shot until the burst window ends. E.g. delay 100 with 3 burst bullets adds
            // shots at 100, 200 and 300 ms. With no burst bullets the division is never reached,
            // and a frame spanning several multiples fires only one shot.
            if( prev < m_iBurstTime * m_iNumBurstBullets)
                if(prev / m_iBurstTime != m_iFireTimer / m_iBurstTime)
                {
                    ForceShot(firePosition, fireer, target, isFacingLeft);
                }
        }

        public void ForceShot(Vector2 firePosition, LevelObject fireer, LevelObject target, bool isFacingLeft)
        {
            // Screen shake is set from the kick length on every shot, whoever fires; the kick
            // itself is defined for facing right and mirrored for left.
            Vector2 kick = m_kickBack;

            //Screenshake for recoil!
            Screens.PlayField.kickback = kick.Length();

            if (isFacingLeft)
                kick.X = -kick.X;


            if (m_sfx != null)
            {
                if (m_bRandomizePitch)
                    SoundManager.AddSoundToPlay(m_sfx, 1, RandomGen.GetRand(-.5f, .5f), 0);
                else
                    SoundManager.AddSoundToPlay(m_sfx, 1, 0, 0);
            }

            // The kick is added to the shooter's velocity, and a null fireer such as a death gun
            // gets none. Only collision group 1 shooters vibrate the controller.
            if (fireer != null)
                fireer.Velocity += kick;

            if (fireer != null && fireer.Shape.CollisionGroup == 1)
                ControlManager.SetVibration(ControlManager.ActiveMenuIndex, m_vibration);

            FireAction(m_objectManager, firePosition, fireer, target, isFacingLeft);
        }

        public void Fire(Vector2 firePosition, LevelObject fireer, LevelObject target, bool isFacingLeft)
        {
            //reset fire timer
            if (m_iFireTimer >= m_iWaitBetweenShots)
            {
                m_iFireTimer = 0;
                ForceShot(firePosition, fireer, target, isFacingLeft);
            }
            
        }

        public void Draw(TimeTracker gameTime, Matrix rotation, LevelObject fireer)
        {
            // A negative image index means the gun has no model. Otherwise the model is scaled,
            // offset from the holder with X on the Z axis in units of 100, rotated, and moved to
            // the holder's position.
            if (m_iGunImgIndex >= 0)
                CharacterModelsContainer.AddDraw(m_iGunImgIndex, 0, Matrix.CreateScale(m_fGunScale) * Matrix.CreateTranslation(0, m_vgunOffset.Y / 100.0f, m_vgunOffset.X / 100.0f) * rotation * Matrix.CreateTranslation(-.1f, fireer.Position.Y / 100.0f, fireer.Position.X / 100.0f), Color.White);
        }

        protected abstract void FireAction(ObjectContainer objectManager, Vector2 firePosition,LevelObject fireer, LevelObject target, bool isFacingLeft);

        /// <summary>
        /// Only exposes the flag; Gun itself never reads it.
        /// </summary>
        public bool ManualFire
        {
            get 
            {
                return m_bManualFire;
            }
        }
    }
}
