/*
 * Spawns enemies in timed groups from weighted patterns. Each pattern holds enemy definitions,
 * matching delays in milliseconds and a difficulty. Update draws a pattern at random by weight and
 * drains a point countdown at a random rate between the start and end rates. At the halfway point
 * of the pattern's difficulty it queues the pattern's enemies. Each queued enemy spawns when its
 * own delay runs out, at the first spawn position, facing a random side, and is added to the
 * object container. Before Update or either Force method runs, at least one pattern and one spawn
 * position must exist, because both are read at index 0.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapTools
{
    public class EnemySpawner
    {
        /// <summary>
        /// Slows every countdown to 70% of the chosen point rate.
        /// </summary>
        private const float SPAWN_RATE_SCALAR = .7f;

        private List<Vector2> m_vSpawnPositions;

        // A bunch of different ways to spawn different types of enemies
        private List<EnemySpawnPattern> m_spawnPatterns;
        /// <summary>
        /// Parallel to m_spawnPatterns by index; weights need not sum to 1.
        /// </summary>
        private List<float> m_enemySpawnProbabilities;

        /// <summary>
        /// m_spawnQueue and m_spawnQueueTimers are parallel: timer i is the remaining delay in
        /// milliseconds for queued definition i.
        /// </summary>
        private List<GenericEnemyDefinition> m_spawnQueue;
        private List<int> m_spawnQueueTimers;

        /// <summary>
        /// Range that each new pattern's rate is drawn from; m_fCurRate holds the rate for the
        /// current pattern.
        /// </summary>
        private float m_fStartRate;
        private float m_fEndRate;
        private float m_fCurRate;

        // Countdown of difficulty points until the next pattern
        private float m_fPointCountdown;
        /// <summary>
        /// Points left to drain before the current pattern's enemies are queued.
        /// </summary>
        private float m_fSpawnAtPosition;

        // Which pattern is currently being checked to spawn
        EnemySpawnPattern m_nextPattern;

        private ObjectContainer m_objContainer;

        /// <summary>
        /// X used for every spawned enemy; it is always reset from the first spawn position.
        /// </summary>
        float m_curSpawnPosX;

        /// <summary>
        /// Spare pattern objects for reuse; it starts with 20, and ClearPatterns adds the used ones
        /// back.
        /// </summary>
        private List<EnemySpawnPattern> m_enemySpawnPool;

        public EnemySpawner(ObjectContainer objContainer)
        {
            m_objContainer = objContainer;
            m_vSpawnPositions = new List<Vector2>(50);
            m_spawnPatterns = new List<EnemySpawnPattern>(50);
            m_enemySpawnProbabilities = new List<float>(50);
            m_spawnQueue = new List<GenericEnemyDefinition>(50);
            m_spawnQueueTimers = new List<int>(50);

            m_enemySpawnPool = new List<EnemySpawnPattern>(20);
            for (int i = 0; i < 20; i++)
            {
                m_enemySpawnPool.Add(new EnemySpawnPattern());
            }
        }

        /// <summary>
        /// Patterns go back to the pool but keep their enemy and delay lists until AddPattern
        /// overwrites them.
        /// </summary>
        public void ClearPatterns()
        {
            for (int i = 0; i < m_spawnPatterns.Count; i++)
            {
                m_enemySpawnPool.Add(m_spawnPatterns[i]);
            }

            m_spawnPatterns.Clear();
            m_enemySpawnProbabilities.Clear();
        }

        /// <summary>
        /// The enemies and delays lists are stored as given, not copied, and delays needs at least
        /// as many entries as enemies because both are read by the same index. The probability is a
        /// relative weight.
        /// </summary>
        public void AddPattern(float probability, 
            float difficulty, 
            List<GenericEnemyDefinition> enemies,
            List<int> delays)
        {
            EnemySpawnPattern e;
            if (m_enemySpawnPool.Count == 0)
                e = new EnemySpawnPattern();
            else
            {
                e = m_enemySpawnPool.Last();
                m_enemySpawnPool.RemoveAt(m_enemySpawnPool.Count - 1);
            }

            e.EnemyDefinitions = enemies;
            e.DifficultyLevel = difficulty;
            e.Delays = delays;

            m_spawnPatterns.Add(e);
            m_enemySpawnProbabilities.Add(probability);
        }

        public void SetPointRate(float startRate, float endRate)
        {
            m_fStartRate = startRate;
            m_fEndRate = endRate;
        }

        public void ClearSpawnPositions()
        {
            m_vSpawnPositions.Clear();
        }

        public void AddSpawnPosition(Vector2 v)
        {
            m_vSpawnPositions.Add(v);
        }

        public List<Vector2> SpawnPositions
        {
            get
            {
                return m_vSpawnPositions;
            }
        }

        /// <summary>
        /// Weighted pick: with weights 1 and 3 the sum is 4. A roll of 2.5 is over 1, so 1 is
        /// subtracted, and the remaining 1.5 is within 3, which picks the second pattern. The final
        /// return covers a roll left just above the last weight by float rounding.
        /// </summary>
        private EnemySpawnPattern ChooseSpawnPattern()
        {
            float sum = 0;
            int i;
            for (i = 0; i < m_enemySpawnProbabilities.Count; i++)
            {
                sum += m_enemySpawnProbabilities[i];
            }

            float rand = RandomGen.GetRand(0f, sum);
            for (i = 0; i < m_enemySpawnProbabilities.Count; i++)
            {
                if (rand <= m_enemySpawnProbabilities[i])
                {
                    return m_spawnPatterns[i];
                }else{
                    rand -= m_enemySpawnProbabilities[i];
                }
            }

            return m_spawnPatterns[0];
        }

        /// <summary>
        /// Spawns only the first definition of the chosen pattern, immediately and without its
        /// delay; the rest of the pattern is not queued.
        /// </summary>
        public GenericEnemy ForceFirstSpawn()
        {
            m_curSpawnPosX = m_vSpawnPositions[0].X;
            m_nextPattern = ChooseSpawnPattern();
            
            GenericEnemy e = EnemyPool.SpawnEnemy(
                m_nextPattern.EnemyDefinitions[0]
                );

            e.Position = new Vector2(
                m_curSpawnPosX,
                m_vSpawnPositions[0].Y);
            e.IsLeft = RandomGen.GetRand(0.0f, 1.0f) < .5f;

            m_objContainer.AddObject(e);

            return e;
        }

        /// <summary>
        /// Queues a whole pattern at once without touching the countdowns, so Update spawns it as
        /// the delays run out.
        /// </summary>
        public void ForceSpawn()
        {
            m_nextPattern = ChooseSpawnPattern();
            
            for (int i = 0; i < m_nextPattern.EnemyDefinitions.Count; i++)
            {
                m_spawnQueue.Add(m_nextPattern.EnemyDefinitions[i]);
                m_spawnQueueTimers.Add(m_nextPattern.Delays[i]);
            }

            m_curSpawnPosX = m_vSpawnPositions[0].X;
        }

        /// <summary>
        /// Leftover points carry over between patterns. If the countdown is at -0.3 and a pattern
        /// of difficulty 10 is chosen, the countdown becomes 9.7 and the spawn mark 9.7 - 5 = 4.7.
        /// Its enemies queue after 4.7 more points, and the next pattern is chosen only after the
        /// queue has emptied.
        /// </summary>
        public void Update(TimeTracker gameTime)
        {
            // Make sure enemies are all spawned first
            if (m_spawnQueue.Count == 0 && m_fSpawnAtPosition <= 0)
            {
                // Choose the new rate
                m_fCurRate = RandomGen.GetRand(m_fStartRate, m_fEndRate);

                // Choose pattern
                m_nextPattern = ChooseSpawnPattern();

                // Determine the difficulty level
                m_fPointCountdown += m_nextPattern.DifficultyLevel;

                // Determine when to start spawning the monsters
                m_fSpawnAtPosition = m_fPointCountdown - m_nextPattern.DifficultyLevel / 2;
            }

            // allow some custom defining of the rate being 0
            if (m_fCurRate == 0)
            {
                m_fCurRate = RandomGen.GetRand(m_fStartRate, m_fEndRate);
            }

            // Both counters drain by the same amount: a rate of 10 with FractionOfSecond 0.5
            // removes 10 * 0.5 * 0.7 = 3.5 points.
            m_fPointCountdown -= m_fCurRate * gameTime.FractionOfSecond * SPAWN_RATE_SCALAR;
            m_fSpawnAtPosition -= m_fCurRate * gameTime.FractionOfSecond * SPAWN_RATE_SCALAR;
            // The empty-queue check keeps one pattern from being queued twice while its mark stays
            // below zero.
            if (m_fSpawnAtPosition <= 0 && m_spawnQueue.Count == 0)
            {
                for (int i = 0; i < m_nextPattern.EnemyDefinitions.Count; i++)
                {
                    m_spawnQueue.Add(m_nextPattern.EnemyDefinitions[i]);
                    m_spawnQueueTimers.Add(m_nextPattern.Delays[i]);
                }
                
                m_curSpawnPosX = m_vSpawnPositions[0].X;
            }
            // Walks backwards so that RemoveAt does not shift entries not yet visited. Removing
            // from both lists at the same index keeps them aligned.
            for (int i = m_spawnQueueTimers.Count - 1; i >= 0; i--)
            {
                // All delays count down together from when they were queued: delays 0, 500 and
                // 1000 spawn at once, then after 0.5 s, then after 1 s.
                m_spawnQueueTimers[i] -= gameTime.ElapsedMilli;
                if (m_spawnQueueTimers[i] <= 0)
                {
                    m_spawnQueueTimers.RemoveAt(i);
                    GenericEnemy e = EnemyPool.SpawnEnemy(m_spawnQueue[i]);

                    e.Position = new Vector2(
                        m_curSpawnPosX,
                        m_vSpawnPositions[0].Y);
                    // Each enemy faces left or right with even odds.
                    e.IsLeft = RandomGen.GetRand(0.0f, 1.0f) < .5f;

                    m_objContainer.AddObject(e);
                    m_spawnQueue.RemoveAt(i);
                }
            }
        }
    }

    // Holds a group of enemies, their spawn delays and the pattern's difficulty
    public class EnemySpawnPattern
    {
        public List<GenericEnemyDefinition> EnemyDefinitions;
        /// <summary>
        /// Milliseconds, matched by index with EnemyDefinitions.
        /// </summary>
        public List<int> Delays;
        public float DifficultyLevel;

        /// <summary>
        /// Both lists stay null until AddPattern fills a pattern.
        /// </summary>
        public EnemySpawnPattern()
        {
            DifficultyLevel = 0;
            EnemyDefinitions = null;
            Delays = null;
        }
    }
}
