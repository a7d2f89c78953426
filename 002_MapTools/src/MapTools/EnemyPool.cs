/*
 * Recycles GenericEnemy objects through a list used as a stack. Init tops the list up to 1000,
 * SpawnEnemy pops the last one and reinitialises it, and ReturnEnemy pushes it back.
 */
using System.Collections.Generic;
using System.Linq;

namespace MapTools
{
	public static class EnemyPool
	{
		static List<GenericEnemy> m_enemyPool;
		static ObjectContainer m_container;

		public static void Init(ObjectContainer container)
		{
			m_container = container;
			if(m_enemyPool == null)
				m_enemyPool = new List<GenericEnemy>();

			for(int i = m_enemyPool.Count; i < 1000 ; i++)
			{
				m_enemyPool.Add(new GenericEnemy(container));
			}
		}

		public static GenericEnemy SpawnEnemy(GenericEnemyDefinition enemyDefinition)
		{
			// Init must have run first, because it creates the list; an emptied pool grows by one
			// enemy instead of failing.
			if(m_enemyPool.Count == 0)
				m_enemyPool.Add(new GenericEnemy(m_container));

			GenericEnemy enemy = m_enemyPool.Last();
			m_enemyPool.RemoveAt(m_enemyPool.Count - 1);

			enemy.Init(enemyDefinition, m_container);
			return enemy;
		}

		public static void ReturnEnemy(GenericEnemy e)
		{
			m_enemyPool.Add(e);
		}
	}
}
