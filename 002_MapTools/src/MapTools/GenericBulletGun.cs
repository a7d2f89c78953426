/*
 * A Gun whose shot spawns one or more pooled GenericBullets from a BulletDefinition and spreads
 * them in angle and speed. Init configures the base Gun and the spread settings, and the base Gun
 * calls FireAction for each shot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using MathTools;

namespace MapTools
{
    public class GenericBulletGun : Gun
    {
        float m_fShotAngle;
        float m_fShotSpeed;
        float m_fSpreadDist;
        int m_iNumBulletsPerShot;

        float m_fSpreadModifier;

        bool m_bSpreadRandom;

        BulletDefinition m_bulletDefinition;
        Vector2 m_vShotOffset;

        public GenericBulletGun() : base()
        {
        }

        public void Init(ObjectContainer objContainer, GunDefinition def)
        {
            m_bulletDefinition = def.BulletDefinition;

            Init(def.WaitTime, def.ManualFire, def.KickBack, objContainer, def.Sfx, def.RandomizePitch, def.GunGraphicIndex, def.GunGraphicOffset, def.GunScale, def.NumBurstBullets, def.BurstBulletDelays);
            m_fShotAngle = def.ShotAngle;
            m_fShotSpeed = def.ShotSpeed;
            m_fSpreadDist = def.SpreadDistance;
            m_iNumBulletsPerShot = def.NumBulletsPerShot;
            m_fSpreadModifier = def.BulletSpreadScaling;
            m_bSpreadRandom = def.RandomizeSpread;
            m_vShotOffset = def.ShotOffset;
        }

        protected override void FireAction(ObjectContainer objectManager, Vector2 firePosition, LevelObject fireer, LevelObject target, bool isFacingLeft)
        {
            Vector2 shotPosition = firePosition + m_vShotOffset;

            for (int i = 0; i < m_iNumBulletsPerShot; i++)
            {
                // Each bullet starts horizontal toward the facing side; with spread scaling below
                // 1, its speed is multiplied by a random factor between that value and 1.
                Vector2 shotVel = m_fShotSpeed * (isFacingLeft ? new Vector2(-1, 0) : new Vector2(1, 0));

                float angle = m_fShotAngle;

                if (m_fSpreadModifier < 1)
                    shotVel *= RandomGen.GetRand(m_fSpreadModifier, 1);

                // Random spread picks an angle within half the spread on either side. Otherwise
                // bullets fan out evenly; e.g. spread 0.4 with three bullets gives -0.2, 0 and 0.2
                // around the shot angle.
                if (m_bSpreadRandom)
                    angle = angle + RandomGen.GetRand(-m_fSpreadDist / 2, m_fSpreadDist / 2);
                else if (m_iNumBulletsPerShot > 1)
                    angle = angle - m_fSpreadDist / 2 + m_fSpreadDist * ((float)i / (m_iNumBulletsPerShot - 1));

                // The angle's sign flips with facing so the pattern mirrors between left and right
                // shots.
                shotVel = VectorTools.Rotate(shotVel, isFacingLeft ? angle : -angle);

                GenericBullet b = GunBulletPool.SpawnBullet(m_objectManager, m_bulletDefinition, shotPosition, shotVel);
                objectManager.AddObject(b);
            }
        }
    }
}
