/*
 * Keeps static pools of bullets and guns that are reused instead of created for each shot. Init
 * must run first: it stores the container and fills the pools up to 2000 bullets and 1000 guns,
 * keeping any objects already there. The Spawn methods take the last pooled object, set it up with
 * the caller's container and definition, and build a new one when the pool is empty. Callers hand
 * objects back with ReturnToPool.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;

namespace MapTools
{
    static class GunBulletPool
    {
        private static List<GenericBullet> m_pool;
        private static List<GenericBulletGun> m_poolGuns;
        private static ObjectContainer m_container;


        public static void Init(ObjectContainer container)
        {
            m_container = container;

            if (m_pool == null)
            {
                m_pool = new List<GenericBullet>();
                m_poolGuns = new List<GenericBulletGun>();
            }
            // Loops start from the current count, so repeated Init calls only top the pools up.
            for (int i = m_pool.Count; i < 2000; i++)
            {
                m_pool.Add(new GenericBullet(container));
            }
            for (int i = m_poolGuns.Count; i < 1000; i++)
            {
                m_poolGuns.Add(new GenericBulletGun());
            }
        }

        public static GenericBullet SpawnBullet(ObjectContainer container, BulletDefinition def, Vector2 pos, Vector2 vel)
        {
            if (m_pool.Count == 0)
            {
                // A bullet built here uses the container saved by Init, while the Init call below
                // receives the caller's container.
                m_pool.Add(new GenericBullet(m_container));
            }

            GenericBullet gb = m_pool.Last();
            m_pool.RemoveAt(m_pool.Count - 1);
            gb.Init(container, def, pos, vel);
            return gb;
        }

        public static GenericBulletGun SpawnGun(ObjectContainer container, GunDefinition def)
        {
            if (m_poolGuns.Count == 0)
            {
                m_poolGuns.Add(new GenericBulletGun());
            }

            GenericBulletGun gbg = m_poolGuns.Last();
            m_poolGuns.RemoveAt(m_poolGuns.Count - 1);
            gbg.Init(container, def);
            return gbg;
        }

        public static void ReturnToPool(GenericBullet e)
        {
            m_pool.Add(e);
        }

        public static void ReturnToPool(GenericBulletGun g)
        {
            m_poolGuns.Add(g);
        }
    }
}
