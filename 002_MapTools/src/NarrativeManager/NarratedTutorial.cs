/*
 * Runs the scripted tutorial, checked once per frame, by watching the player's score and jump flag
 * and the state of the first enemy. It queues narration lines that depend on the mode, forces a
 * first enemy to appear, and later turns on the narrated enemy spawners. Each step is guarded by
 * its own bool so that it happens only once.
 */
using System.Collections.Generic;

using MapTools;
using Renderer;

namespace NarrativeManager
{
    public class NarratedTutorial
    {
        private LevelContainer m_level;
        private ObjectContainer m_objContainer;
        private Player m_player;
        private List<NarratedEnemySpawner> m_narratedEnemySpawner;
        private EnemySpawner m_enemySpawner;
        private NarratedPlotPlayer m_narratedPlot;
        private Narrator m_narrator;
        private int m_iTimePlayed;
        private GenericEnemy m_firstEnemy;
        private bool m_bEnemyRespawned;
        private bool m_bPlayedFirsttutorial;
        private bool m_bGunTutorial;
        private bool m_bGunTutorial2;
        private bool m_bCheckpoint;

        public NarratedTutorial(LevelContainer level, ObjectContainer objContainer, Player player, List<NarratedEnemySpawner> narratedEnemySpawner, EnemySpawner enemySpawner, Narrator narrator, NarratedPlotPlayer narratedPlot)
        {
            m_level = level;
            m_objContainer = objContainer;
            m_player = player; m_narrator = narrator;
            m_enemySpawner = enemySpawner;
            m_narratedEnemySpawner = narratedEnemySpawner;
            m_iTimePlayed = 0;
            m_narratedPlot = narratedPlot;
            m_firstEnemy = null;
            m_bEnemyRespawned = false;
            m_bPlayedFirsttutorial = false;
            m_bGunTutorial = false;
            m_bGunTutorial2 = false;
            m_bCheckpoint = false;
        }

        public void Update(TimeTracker gameTime)
        {
            if (!m_narrator.IsPlaying)
            {
                // The opening line is queued only while the narrator is idle and before any score
                // is earned. The line chosen depends on the plot mode; any other mode gets no
                // line.
                if (!m_bPlayedFirsttutorial && m_player.Score < 1)
                {
                    m_bPlayedFirsttutorial = true;
                    if (m_narratedPlot.Mode == Options.STANDARD)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIAL1);
                    }
                    else if (m_narratedPlot.Mode == Options.AUTOSCROLL)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIAL1M1);
                    }
                    else if (m_narratedPlot.Mode == Options.ZOMBIE)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIALM2);
                    }
                }
            }
            // Because && binds tighter than ||, this means the enemy is null, or it is dead while
            // the score is still 0. The first enemy therefore respawns each time it dies until the
            // player scores, and it appears only after the player has jumped at least once.
            if (m_firstEnemy == null || (m_firstEnemy.IsDead()) && m_player.Score == 0)
            {
                if (m_player.HasJumped)
                {
                    m_firstEnemy = m_enemySpawner.ForceFirstSpawn();
                    // The forced enemy is moved 500 units up from where ForceFirstSpawn placed it.
                    m_firstEnemy.Position += new Microsoft.Xna.Framework.Vector2(0, 500);
                }
            }
            if (m_firstEnemy != null && m_firstEnemy.IsEnraged)
            {
                if (!m_bEnemyRespawned)
                {
                    if (m_narratedPlot.Mode == Options.STANDARD)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIAL2);
                    }
                    m_bEnemyRespawned = true;
                }
                // The 5000 ms delay counts only frames in which the first enemy is enraged.
                m_iTimePlayed += gameTime.ElapsedMilli;
                // Checking only the first spawner's Enabled flag makes the enabling and the first
                // box spawn happen once, provided nothing turns it off again. The list must hold
                // at least one spawner.
                if (m_iTimePlayed > 5000 && !m_narratedEnemySpawner[0].Enabled)
                {
                    for (int i = 0; i < m_narratedEnemySpawner.Count; i++)
                    {
                        m_narratedEnemySpawner[i].Enabled = true;
                    }
                    m_narratedPlot.SpawnFirstBox();
                }
            }
            if (m_player.Score == 1)
            {
                if (!m_bGunTutorial)
                {
                    m_bGunTutorial = true;
                    if (m_narratedPlot.Mode == Options.STANDARD)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIAL3);
                    }
                }
            }
            if (m_player.Score == 2)
            {
                if (!m_bGunTutorial2)
                {
                    m_bGunTutorial2 = true;
                    if (m_narratedPlot.Mode == Options.STANDARD)
                    {
                        m_narrator.AddToPlayQueue((int)Narrator.TEXTS.TUTORIAL4);
                    }
                }
            }
            if (m_player.Score == 3)
            {
                if (!m_bCheckpoint)
                {
                    // Reaching a score of 3 only sets this flag.
                    m_bCheckpoint = true;
                }
            }
        }
    }
}
