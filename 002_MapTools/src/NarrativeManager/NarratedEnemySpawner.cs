/*
 * Drives an EnemySpawner from a height value. The constructor picks an enemy roster by type, turns
 * each enemy into one or two spawn patterns, and fills a table of heights with start and end point
 * rates. While Enabled is set, Update offers only the patterns whose danger fits the current
 * height and sets the spawner's rates by interpolating the table. On every Update call, enabled or
 * not, it replaces the spawn position with a random point above the camera.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MapTools;

namespace NarrativeManager
{
     public class NarratedEnemySpawner
    {
        EnemySpawner m_enemySpawner;

        List<List<GenericEnemyDefinition>> m_availEnemyDefinitions;
        List<List<int>> m_availDelays;

        List<float> m_startScales;
        List<float> m_endScales;
        List<float> m_distances;

        float m_fLastHeight;

        public bool Enabled;

        public NarratedEnemySpawner(EnemySpawner eSpawner,int type)
        {
            m_enemySpawner = eSpawner;
            // The next Update call clears this first spawn position and replaces it.
            m_enemySpawner.AddSpawnPosition(100 * new Vector2(32, 35));

            m_availDelays = new List<List<int>>();
            m_availEnemyDefinitions = new List<List<GenericEnemyDefinition>>();

            List<int> enemyTypes = new List<int>();

            // Types 0 to 4 each select a roster. Any other value leaves the roster empty, so no
            // patterns are created.
            if (type == 0)
            {
                enemyTypes.Add((int)ENEMY_TYPES.DRAGON);
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE_BIG); 
                enemyTypes.Add((int)ENEMY_TYPES.BOMBBOT);
                enemyTypes.Add((int)ENEMY_TYPES.SLIMEBOOM);
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE_FAT);
                enemyTypes.Add((int)ENEMY_TYPES.SHIELDBOT);
                enemyTypes.Add((int)ENEMY_TYPES.ARMADILLO);
                enemyTypes.Add((int)ENEMY_TYPES.KNIGHT);
            }

            else if (type == 1)
            {
                enemyTypes.Add((int)ENEMY_TYPES.JUMPBOT);
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE_SPEED);
                enemyTypes.Add((int)ENEMY_TYPES.CENTISHOT);
                enemyTypes.Add((int)ENEMY_TYPES.SLIMESPITTER);
                enemyTypes.Add((int)ENEMY_TYPES.FLYBOT);
                enemyTypes.Add((int)ENEMY_TYPES.TOASTERBOT);
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE_PUKE);
                enemyTypes.Add((int)ENEMY_TYPES.BOMBER);
            }

            else if (type == 2)
            {
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE);
                enemyTypes.Add((int)ENEMY_TYPES.RUNNER);
                enemyTypes.Add((int)ENEMY_TYPES.SKELETON);
                enemyTypes.Add((int)ENEMY_TYPES.SPEARMAN);
                enemyTypes.Add((int)ENEMY_TYPES.SKURRYBOT);
                enemyTypes.Add((int)ENEMY_TYPES.SLIME);
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE_LEAP);

            }

            else if (type == 3)
            {
                enemyTypes.Add((int)ENEMY_TYPES.NINJA);
                enemyTypes.Add((int)ENEMY_TYPES.BIGBOT);
                enemyTypes.Add((int)ENEMY_TYPES.SPIDERBOT);
                enemyTypes.Add((int)ENEMY_TYPES.HORSE);
                enemyTypes.Add((int)ENEMY_TYPES.LONGLEGS);
                enemyTypes.Add((int)ENEMY_TYPES.MEATBOI);
            }

            else if (type == 4)
            {
                enemyTypes.Add((int)ENEMY_TYPES.ZOMBIE);
                enemyTypes.Add((int)ENEMY_TYPES.RUNNER);
                enemyTypes.Add((int)ENEMY_TYPES.SKURRYBOT);
            }

            for (int i = 0; i < enemyTypes.Count; i++)
            {

                int id = enemyTypes[i];
                GenericEnemyDefinition edef = EnemyDefinitionCreator.GenerateEnemyDefenition((ENEMY_TYPES)id);

                List<GenericEnemyDefinition> edefL = new List<GenericEnemyDefinition>();
                List<int> delayL = new List<int>();
                edefL.Add(edef);
                delayL.Add(200);



                //create some stronger enemy patterns if this is a weak enemy
                if (edef.DangerLevel <= 1)
                {

                    // The doubling changes the same object that was already added, and that one
                    // instance is then listed three times with delays 200, 500 and 800. The group
                    // pattern therefore reports twice the danger; for example, SKELETON's 1
                    // becomes 2.
                    edef.DangerLevel *= 2;
                    
                    edefL.Add(edef);
                    delayL.Add(500);
                    edefL.Add(edef);
                    delayL.Add(800);

                        // The three-enemy group pattern is stored here. A new definition is
                        // generated next for the single pattern, so that pattern keeps the
                        // undoubled DangerLevel.
                        m_availEnemyDefinitions.Add(edefL);
                        m_availDelays.Add(delayL);

                        edefL = new List<GenericEnemyDefinition>();
                        delayL = new List<int>();

                        edef = EnemyDefinitionCreator.GenerateEnemyDefenition((ENEMY_TYPES)id);
                        edefL.Add(edef);
                        delayL.Add(200);

                }

                m_availEnemyDefinitions.Add(edefL);
                m_availDelays.Add(delayL);
                
            }

            // Rates stay at zero until Update runs with Enabled set.
            m_enemySpawner.SetPointRate(0,0);

            m_distances = new List<float>();
            m_startScales = new List<float>();
            m_endScales = new List<float>();

            // Heights ascend, and startScales and endScales run parallel to them. Update
            // interpolates both lists between the two entries that bracket the current height.
            m_distances.Add(0); m_startScales.Add(0); m_endScales.Add(0);
            m_distances.Add(0.005f); m_startScales.Add(0f); m_endScales.Add(0f);
            m_distances.Add(0.010f); m_startScales.Add(0.2f); m_endScales.Add(1);
            m_distances.Add(200f); m_startScales.Add(0.5f); m_endScales.Add(1.3f);
            m_distances.Add(400f); m_startScales.Add(1f); m_endScales.Add(2f);
            m_distances.Add(600f); m_startScales.Add(1.3f); m_endScales.Add(2.5f);
            m_distances.Add(1200f); m_startScales.Add(1.7f); m_endScales.Add(3f);
            m_distances.Add(1600f); m_startScales.Add(2.3f); m_endScales.Add(3.7f);
            m_distances.Add(3000f); m_startScales.Add(4f); m_endScales.Add(6f);
            m_distances.Add(10000f); m_startScales.Add(6); m_endScales.Add(8f);
            m_distances.Add(20000f); m_startScales.Add(8); m_endScales.Add(10f);

            // At height 0, only patterns whose first definition has danger at most 1.25 are
            // offered.
            SetSpawnerEnemies(0);

            Enabled = false;

            m_fLastHeight = 0;
        }

        public void Update(TimeTracker gameTime, float curHeight,Vector2 camPos)
        {
            
            if (Enabled)
            {
                SetSpawnerEnemies(curHeight);

                int iter = 0;
                // iter stops at the first height above curHeight, or at the last entry. With
                // curHeight at least 0, iter ends at 1 or more, which the [iter - 1] reads below
                // rely on.
                while (iter < m_distances.Count - 1 && m_distances[iter] <= curHeight)
                    iter++;


                // Example: curHeight 300 gives iter 4 and lerp (300 − 200)/(400 − 200) = 0.5. Then
                // startScale = 0.5 × 1 + 0.5 × 0.5 = 0.75 and endScale = 0.5 × 2 + 0.5 × 1.3 =
                // 1.65.
                float lerp = (curHeight - m_distances[iter - 1]) / (m_distances[iter] - m_distances[iter - 1]);
                // Past the last height of 20000, lerp is held at 1, so the rates stay at 8 and 10.
                if (curHeight > m_distances[iter])
                    lerp = 1;

                float startScale = lerp * m_startScales[iter] + (1 - lerp) * m_startScales[iter-1];
                float endScale = lerp * m_endScales[iter] + (1 - lerp) * m_endScales[iter-1];

                m_enemySpawner.SetPointRate(startScale, endScale);

                m_fLastHeight = curHeight;
            }
            m_enemySpawner.ClearSpawnPositions();
            // camPos is scaled by 100, and the spawn point is placed 1150 above it with a random
            // horizontal shift of up to 1200 either way.
            m_enemySpawner.AddSpawnPosition(camPos*100+ new Vector2(RandomGen.GetRand(-1200f, 1200f), 1150)); 
           
        }

        public void SetSpawnerEnemies(float height)
        {
         // The pattern list is rebuilt from scratch on every call, walking the definitions from
         // last to first.
         m_enemySpawner.ClearPatterns();
            for (int i = m_availEnemyDefinitions.Count - 1; i >= 0; i--)
            {
                GenericEnemyDefinition gdef = m_availEnemyDefinitions[i][0];

                // A pattern unlocks once its first definition's danger is at most 1.25 +
                // height/120; for example, danger 4 needs height 330. Its weight is 5 minus that
                // danger, so danger 4 gets weight 1 and danger 0.8 gets weight 4.2.
                if (gdef.DangerLevel <= 1.25 + height / 120)
                {
                    float prob = 5 - gdef.DangerLevel;
                    m_enemySpawner.AddPattern(prob, gdef.DangerLevel, m_availEnemyDefinitions[i], m_availDelays[i]);
                }


            }
        }        
    }
}
