using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MapTools
{
    /// <summary>
    /// Holds every live object of a level: moves them, checks the collision group pairs, removes
    /// objects flagged Destroy and hands pooled ones back to their pools.
    /// </summary>
    public class ObjectContainer
    {
        /// <summary>
        /// Collision pairs as (checking group, target group). Collide runs only on the checking
        /// object, so the checker is the one whose Collide acts: enemies, enemy bullets, pickups
        /// and the player zone check the player; player bullets and enemy zones check enemies.
        /// Particles (9) touch only the level.
        /// </summary>
        private static readonly int[,] COLLISION_PAIRS = new int[,]
        {
            { 2, 1 }, { 4, 1 }, { 5, 1 }, { 7, 1 },
            { 3, 2 }, { 6, 2 }, { 8, 2 }
        };

        /// <summary>
        /// Live objects above which destroyed enemies break into fewer particles, and above which
        /// into fewer still.
        /// </summary>
        private const int EFFICIENT_COUNT = 300;
        private const int EFFICIENT_COUNT2 = 600;

        /// <summary>
        /// Bullets and particles this many rows below the camera have left play and are removed.
        /// </summary>
        private const int CULL_ROWS = 20;

        private List<LevelObject> m_objects;
        private List<LevelObject>[] m_groups;
        private CollisionResult m_result;
        private Player m_player;

        public LevelContainer Level { get; set; }

        public bool EfficientDestroy { get; private set; }
        public bool EfficientDestroy2 { get; private set; }

        public ObjectContainer()
        {
            m_objects = new List<LevelObject>();
            m_groups = new List<LevelObject>[(int)OBJECT_GROUPS.MAX_GROUP];
            for (int i = 0; i < m_groups.Length; i++)
                m_groups[i] = new List<LevelObject>();
            m_result = new CollisionResult();
        }

        /// <summary>
        /// The player added here is the one HandleInput drives.
        /// </summary>
        public void AddObject(LevelObject o)
        {
            m_objects.Add(o);
            if (o is Player)
            {
                m_player = (Player)o;
            }
        }

        public void Update(TimeTracker gameTime, Point cameraTile)
        {
            // Objects added while updating (shots, particles) are updated in the same frame.
            for (int i = 0; i < m_objects.Count; i++)
            {
                LevelObject o = m_objects[i];
                if (o.Destroy)
                    continue;
                o.Update(gameTime);

                int group = o.Shape.CollisionGroup;
                if ((group == 3 || group == 4 || group == 9) && o.Position.Y / 100 < cameraTile.Y - CULL_ROWS)
                    o.Destroy = true;
            }

            for (int i = 0; i < m_groups.Length; i++)
                m_groups[i].Clear();
            for (int i = 0; i < m_objects.Count; i++)
            {
                int group = m_objects[i].Shape.CollisionGroup;
                if (!m_objects[i].Destroy && group >= 0 && group < m_groups.Length)
                    m_groups[group].Add(m_objects[i]);
            }

            for (int p = 0; p < COLLISION_PAIRS.GetLength(0); p++)
            {
                List<LevelObject> checkers = m_groups[COLLISION_PAIRS[p, 0]];
                List<LevelObject> targets = m_groups[COLLISION_PAIRS[p, 1]];
                for (int i = 0; i < checkers.Count; i++)
                {
                    for (int j = 0; j < targets.Count; j++)
                    {
                        checkers[i].CheckCollisionsObject(gameTime, targets[j], m_result);
                    }
                }
            }

            RemoveDestroyed();

            EfficientDestroy = m_objects.Count > EFFICIENT_COUNT;
            EfficientDestroy2 = m_objects.Count > EFFICIENT_COUNT2;
        }

        /// <summary>
        /// Drops destroyed objects in one pass, keeping the order of the rest, and returns pooled
        /// ones: an enemy also gives back its guns.
        /// </summary>
        private void RemoveDestroyed()
        {
            int kept = 0;
            for (int i = 0; i < m_objects.Count; i++)
            {
                LevelObject o = m_objects[i];
                if (!o.Destroy)
                {
                    m_objects[kept++] = o;
                    continue;
                }

                if (o is GenericEnemy)
                {
                    ((GenericEnemy)o).ReturnGuns();
                    EnemyPool.ReturnEnemy((GenericEnemy)o);
                }
                else if (o is GenericBullet)
                {
                    GunBulletPool.ReturnToPool((GenericBullet)o);
                }
                else if (o is QuickParticle)
                {
                    ParticlePool.ReturnToPool((QuickParticle)o);
                }
            }
            m_objects.RemoveRange(kept, m_objects.Count - kept);
        }

        public void Draw(TimeTracker gameTime, Matrix view, Matrix projection, Vector3 camPos)
        {
            for (int i = 0; i < m_objects.Count; i++)
            {
                if (!m_objects[i].Destroy)
                    m_objects[i].Draw(gameTime, view, projection, camPos);
            }
        }

        public void HandleInput(TimeTracker gameTime)
        {
            if (m_player != null)
                m_player.HandleInput(gameTime);
        }

        /// <summary>
        /// Kills every enemy with a lethal hit, so IsDead reports it (the tutorial then sends its
        /// first enemy again); they are removed at the next Update.
        /// </summary>
        public void KillAllEnemies()
        {
            for (int i = 0; i < m_objects.Count; i++)
            {
                if (m_objects[i] is GenericEnemy)
                {
                    ((GenericEnemy)m_objects[i]).DamageEnemy(float.MaxValue, Vector2.UnitY);
                }
            }
        }
    }
}
