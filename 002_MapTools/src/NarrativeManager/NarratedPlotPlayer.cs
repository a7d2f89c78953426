/*
 * Runs the endless climb. Update scrolls the camera upward, either at a fixed rate or by easing
 * toward a goal above the player with a delayed constant creep, keeps an enemy respawner and a
 * death area 10 units below the camera, and feeds the current height to one of five narrated enemy
 * spawners. Pairs of gem pickups built from generated decisions are spawned above, and a grab or a
 * miss triggers the next pair or, after a countdown of captures, a checkpoint gem that saves the
 * height and changes the theme. Heights are measured from m_bottomHeight, which SpawnFirstBox
 * sets, so SetLevel calls it before using the baseline.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using MapTools;

namespace NarrativeManager
{
    public class NarratedPlotPlayer
    {
        LevelContainer m_level;
        ObjectContainer m_objContainer;
        Player m_player;
        EnemySpawner m_enemySpawner;

        DecisionSpace m_decisionGenerator;
        List<ActionableDecision> m_decisions;
        List<GemPickup> m_boxes;
        Narrator m_narator;

        EnemyRespawnerCustomSize m_respawner;
        PlayerDeathArea m_deathArea;
        /// <summary>
        /// Milliseconds accumulated across Update calls.
        /// </summary>
        int m_iTimePlayed;
        /// <summary>
        /// Five spawners built with ids 0 to 4; Update uses index Theme - 1 in normal modes and
        /// index 4 in zombie mode.
        /// </summary>
        List<NarratedEnemySpawner> m_narratedEnemySpawner;

        /// <summary>
        /// Camera target in level units, where world positions divided by 100 give level units; it
        /// only ever moves upward.
        /// </summary>
        Vector2 m_vGoalPos;

        /// <summary>
        /// Compared against Options.STANDARD, AUTOSCROLL and ZOMBIE to choose scroll, save and
        /// spawn behaviour.
        /// </summary>
        public int Mode;
        /// <summary>
        /// Vertical offset in level units added to the level's spawn locations for every gem;
        /// multiplied by 100 to give world units.
        /// </summary>
        float m_startY;

        NarratedTutorial m_tutorial;
        /// <summary>
        /// Captures or misses left before a checkpoint gem appears; starts at 2 and is reset to 10
        /// after each checkpoint spawns.
        /// </summary>
        int m_iNumCaptureTilCheckPoint;
        public bool DrawNarrator;
        /// <summary>
        /// World Y of the first gem, used as height zero.
        /// </summary>
        float m_bottomHeight;

        /// <summary>
        /// Milliseconds before the constant upward creep starts in non-autoscroll modes.
        /// </summary>
        int m_iScrollWait;

        /// <summary>
        /// Save slot counter; SpawnCheckpoint increments it and CaptureCheckpoint saves to the slot
        /// one below.
        /// </summary>
        int m_iCheckpointNum;
        /// <summary>
        /// World-unit height of the pending checkpoint gem above m_bottomHeight; this is the value
        /// written to the save.
        /// </summary>
        int m_iCheckpointHeight;


        /// <summary>
        /// Reused by Draw to build the height text in place each frame.
        /// </summary>
        System.Text.StringBuilder m_heightDisplay;

        public NarratedPlotPlayer(LevelContainer level,
            ObjectContainer objectContainer, Player player, EnemySpawner spawner)
        {
            DrawNarrator = true;
            m_startY = 18.0f;

            m_enemySpawner = spawner;
            m_narratedEnemySpawner = new List<NarratedEnemySpawner>();
            // Each spawner wraps the same shared EnemySpawner and differs only by the id passed
            // in.
            m_narratedEnemySpawner.Add(new NarratedEnemySpawner(m_enemySpawner, 0));
            m_narratedEnemySpawner.Add(new NarratedEnemySpawner(m_enemySpawner, 1));
            m_narratedEnemySpawner.Add(new NarratedEnemySpawner(m_enemySpawner, 2));
            m_narratedEnemySpawner.Add(new NarratedEnemySpawner(m_enemySpawner, 3));
            m_narratedEnemySpawner.Add(new NarratedEnemySpawner(m_enemySpawner, 4));
            // The level starts in theme 3, whose spawner has enemies weak enough for height 0.
            m_narratedEnemySpawner[2].SetSpawnerEnemies(0);

            m_level = level;
            m_objContainer = objectContainer;
            m_player = player;

            m_narator = new Narrator();
            m_decisionGenerator = new DecisionSpace(m_level, m_objContainer, m_player);

            // Both positions given here are replaced on the first Update, which moves the
            // respawner and death area under the camera.
            m_respawner = new EnemyRespawnerCustomSize(new Vector2(3300, 500), m_objContainer);
            m_objContainer.AddObject(m_respawner);

            m_deathArea = new PlayerDeathArea(new Vector2(3300, 500), m_objContainer);
            m_objContainer.AddObject(m_deathArea);

            WeaponGenerator.GenerateNilGun();
            // Starts the player with the nil gun and no guns counted.
            m_player.NumGuns = 0;

            m_boxes = new List<GemPickup>();

            m_iTimePlayed = 0;

            // Camera position is in level units, so it is scaled by 100 to world units and lifted
            // 50; a camera at (17, 12) puts the player at (1700, 1250).
            m_player.Position = m_level.CameraPos*100 + new Vector2(0, 50);
            m_vGoalPos = m_level.CameraPos;

            m_tutorial = new NarratedTutorial(m_level, m_objContainer, 
                m_player, m_narratedEnemySpawner, m_enemySpawner, m_narator, this);

            m_iNumCaptureTilCheckPoint = 2;

            // A huge baseline makes GetHeight clamp to 0 until SpawnFirstBox replaces it with the
            // first gem's real Y.
            m_bottomHeight = 10000000;

            m_heightDisplay = new StringBuilder(15);
            

            // Delays the constant scroll by one second after play begins.
            m_iScrollWait = 1000;
        }

        /// <summary>
        /// Resumes a run from saved checkpoint index i for the current Mode.
        /// </summary>
        public void SetLevel(int i)
        {
            // Must run first: it sets m_bottomHeight, which the camera placement below depends on.
            SpawnFirstBox();
            
            int height = 0;
            if (Mode == Options.STANDARD)
            {
                // Height stays 0 if Mode matches none of the three branches.
                height = VoxelPlatformer.SaveManager.SavedHeights()[i];
            }
            else if (Mode == Options.AUTOSCROLL)
            {
                height = VoxelPlatformer.SaveManager.SavedHeightsAutoScroll()[i];
            }
            else if (Mode == Options.ZOMBIE)
            {
                height = VoxelPlatformer.SaveManager.SavedHeightsZombie()[i];
            }


            // Saved heights are in world units above the baseline, so both terms are divided by
            // 100; the height term uses integer division, so a baseline of 3000 and a saved height
            // of 5050 give camera Y 30 + 50 = 80.
            m_level.CameraPos = new Vector2(m_level.CameraPos.X, 
                m_bottomHeight / 100 + (height) / 100);

            m_player.Position = m_level.CameraPos * 100 + new Vector2(0, 50);
            // Without the tutorial, Update skips its step.
            m_tutorial = null;
            // Slots 0 to i are passed, so the next checkpoint saves to slot i + 1.
            m_iCheckpointNum = i + 1;

            // Turns on every narrated spawner, not just the current theme's.
            for (int k = 0; k < m_narratedEnemySpawner.Count; k++)
            {
                m_narratedEnemySpawner[k].Enabled = true;
            }
            if(Mode!=Options.ZOMBIE)
                WeaponGenerator.GenerateHandgun();
            m_player.NumGuns = 0;
        }

        public void Update(TimeTracker gameTime)
        {


            //AUTO scroll
            if (Mode == Options.AUTOSCROLL)
            {

                // Scrolling continues while the player is alive or still has lives, and stops only
                // once the player is dead with none left.
                if (!m_player.IsDead || m_player.Lives > 0)
                {
                    // Autoscroll rises at a fixed 2.5 level units per second.
                    m_level.CameraPos += new Vector2(
                        0,
                        2.5f) * gameTime.FractionOfSecond;
                }
            }
            else
            {
                // Keeps the camera goal this many level units below the player; zombie mode tracks
                // the player's height directly.
                float max = 2.0f;
                
                if(Mode == Options.ZOMBIE)
                {
                    max = 0;
                }
                // The goal only rises, so falling never pulls the camera back down.
                if (m_player.Position.Y / 100 - max > m_vGoalPos.Y)
                {
                    m_vGoalPos = new Vector2(m_level.CameraPos.X, m_player.Position.Y / 100 - max);
                }

                

                // The easing speed is twice the remaining gap per second: a 4-unit gap starts at 8
                // units per second and slows as it closes.
                if (m_vGoalPos.Y > m_level.CameraPos.Y)
                {
                    float diff = m_vGoalPos.Y - m_level.CameraPos.Y;
                    m_level.CameraPos += diff * new Vector2(
                        0,
                        2.0f) * gameTime.FractionOfSecond;
                }

                if (m_player.IsDead)
                {
                    // Re-armed on every frame the player is dead, so after a respawn the creep
                    // waits another full second.
                    m_iScrollWait = 1000;
                }

                if (!m_player.IsDead || m_player.Lives > 0)
                {
                    if(m_iScrollWait > 0)
                    {
                        m_iScrollWait -= gameTime.ElapsedMilli;
                    }
                    else
                    {


                    // Creep speed is 1.3 plus up to 1.0 scaled by height over 2500: at height 1250
                    // it is 1.8 units per second, and from 2500 upward it is 2.3.
                    m_level.CameraPos += new Vector2(
                        0,
                        (1.3f + 1.0f*System.Math.Min(1.0f, GetHeight()/2500.0f))) * gameTime.FractionOfSecond;
                    }
                }

            }



            // Keeps the respawner 1000 world units below the camera with the death area on the
            // same spot.
            m_respawner.Position = m_level.CameraPos * 100 - new Vector2(0f, 1000f);
            m_deathArea.Position = m_respawner.Position;
            m_narator.Update(gameTime);

            if (m_tutorial != null)
                m_tutorial.Update(gameTime);

            m_iTimePlayed += gameTime.ElapsedMilli;
            if (Mode == Options.ZOMBIE)
            {
                // Zombie mode always uses the fifth spawner and passes half the height, so its
                // difficulty grows at half the rate.
                m_narratedEnemySpawner[4].Update(gameTime, GetHeight()/2.0f, m_level.CameraPos);
            }
            else
            {
                // Theme is 1-based, so theme 1 maps to spawner 0; this needs Theme between 1 and
                // 5.
                m_narratedEnemySpawner[m_level.Theme-1].Update(gameTime, GetHeight(), m_level.CameraPos);
            }

            m_respawner.SetRespawnHeight((int)(m_enemySpawner.SpawnPositions[0].Y));


            // Y grows upward here, so this zeroes rising velocity once the player is within one
            // unit of the first spawn position.
            if (m_player.Velocity.Y > 0 && m_player.Position.Y >= (int)(m_enemySpawner.SpawnPositions[0].Y) - 1)
            {
                m_player.Velocity = new Vector2(m_player.Velocity.X, 0.0f);
            }


            
            // A pair whose first gem has dropped more than 14 level units below the camera is
            // missed, so every current gem is removed; the loop repeats in case the replacements
            // are also already below.
            while (m_boxes.Count > 0 && m_boxes[0].Position.Y / 100 < m_level.CameraPos.Y - 14)
            {
                for (int i = 0; i < m_boxes.Count; i++)
                {
                    m_boxes[i].Destroy = true;
                    m_boxes[i].Active = false;
                }


                // Missing a normal pair counts toward the checkpoint like a capture, while missing
                // a checkpoint gem does not.
                if (m_boxes[0].Action() != CaptureCheckpoint)
                {
                    m_iNumCaptureTilCheckPoint--;
                }

                if (m_iNumCaptureTilCheckPoint == 0)
                {
                    // With the starting count of 2, the second pair captured or missed brings the
                    // count to 0, so a checkpoint spawns and the next one comes 10 pairs later.
                    SpawnCheckpoint();
                    m_iNumCaptureTilCheckPoint = 10;
                }
                else
                {
                    SpawnBoxes();
                }

            }
        }

        public void Draw(TimeTracker gameTime, Matrix view, Matrix proj, Vector3 cam)
        {
            if (DrawNarrator)
            {
                m_narator.Draw(gameTime, view, proj, cam, m_player.Position);
            }
            
            // Height text counts level units above the baseline, truncated toward zero; a negative
            // value ends up as empty text.
            int height = (int)((cam.Y*100 - m_bottomHeight)/100);
            // Counts decimal digits: 345 gives index 3, so the buffer length becomes 8 for "345
            // feet".
            int index = 0;
            {int temp=height;
            while (temp > 0)
            {
                temp /= 10;
                index++;
            }}
            if (index > 0)
            {
                m_heightDisplay.Length = index + 5;
            }
            else
            {
                m_heightDisplay.Length = 0;
            }


            int digit = index;
            // Writes digits right to left, from the last digit slot down to slot 0.
            while (height > 0)
            {
                digit--;
                m_heightDisplay[digit] = (char)((height % 10) +'0');

                height /= 10;
            }

            if (index > 0)
            {
                // The five slots after the digits hold the " feet" suffix.
                m_heightDisplay[index] = ' ';
                m_heightDisplay[index + 1] = 'f';
                m_heightDisplay[index + 2] = 'e';
                m_heightDisplay[index + 3] = 'e';
                m_heightDisplay[index + 4] = 't';
            }

            // The same text is drawn twice, first in black offset by (-5, 5), then in white at (0,
            // 240).
            Renderer.SceneRenderer.DrawStringCentered(Renderer.fonts.Script, m_heightDisplay,
                new Vector2(-5, 245), Color.Black, new Vector2(1, 1), 8000);
            Renderer.SceneRenderer.DrawStringCentered(Renderer.fonts.Script, m_heightDisplay,
                new Vector2(0, 240), Color.White, new Vector2(1, 1), 9000);

        }

        /// <summary>
        /// Binds the first gem's callback to decision index 0; the second wrapper binds index 1.
        /// </summary>
        private void CaptureBox1(Player grabber)
        {
            CaptureBox(grabber, 0);
        }

        private void CaptureBox2(Player grabber)
        {
            CaptureBox(grabber, 1);
        }

        /// <summary>
        /// Applies the chosen decision, then removes the other gem of the pair via 1 - index; the
        /// single first gem has no partner, so that step is skipped.
        /// </summary>
        private void CaptureBox(Player grabber, int index)
        {
            m_decisions[index].Grab();
            if (m_boxes.Count > 1)
            {
                m_boxes[1-index].Destroy = true;
                m_boxes[1-index].Active = false;
            }

            m_player.AddScore();
            
            m_iNumCaptureTilCheckPoint--;
            if (m_iNumCaptureTilCheckPoint == 0)
            {
                SpawnCheckpoint();
                m_iNumCaptureTilCheckPoint = 10;
            }
            else
            {
                SpawnBoxes();
            }
        }

        /// <summary>
        /// The save slot is m_iCheckpointNum - 1 because SpawnCheckpoint already incremented it: a
        /// fresh run starts at 0, the first checkpoint makes it 1, and the capture saves slot 0.
        /// </summary>
        private void CaptureCheckpoint(Player grabber)
        {
            VoxelPlatformer.SaveManager.SetSavedHeight(m_iCheckpointNum - 1, m_iCheckpointHeight, Mode);
            m_objContainer.KillAllEnemies();
            // The next pair is spawned before the theme changes.
            SpawnBoxes();

            //LOAD NEW LEVEL
            m_level.ChangeTheme((int)m_level.CameraPos.Y, Mode);
            m_narator.ChangeTheme(m_level.Theme);

            // Lives are refilled on every checkpoint except in zombie mode.
            if (Mode != Options.ZOMBIE)
                m_player.Lives = Player.MAX_LIVES;
            m_player.AddScore();
            List<string> songNames = new List<string>();
            songNames.Add("music/incompetech/Failing Defense");
            songNames.Add("music/incompetech/Mistake the Getaway");
            songNames.Add("music/incompetech/Movement Proposition");
            // Restarts the music with these three tracks.
            MusicPlayer.Mp3MusicPlayer.Initialize(songNames, true, true);
        }

        /// <summary>
        /// Level units above the first gem, never negative: camera Y 50 with a baseline of 3000
        /// gives 20.
        /// </summary>
        public float GetHeight()
        {
            return System.Math.Max(0, m_level.CameraPos.Y - m_bottomHeight/100);
        }

        private void SpawnBoxes()
        {
            // Two decisions are drawn for the current height, one per gem.
            m_decisions = m_decisionGenerator.GenerateDecisions(2, GetHeight());

            bool spawnNeededThings=true;
            // In zombie mode both gems carry the same decision, which kills all enemies, and the
            // countdown is decremented here as well as on capture; reaching 0 spawns the
            // checkpoint instead of the pair.
            if (Mode == Options.ZOMBIE)
            {
                ActionableDecision brain = new ActionableDecision(10000,
                    m_objContainer.KillAllEnemies,
                    ActionTypes.OTHER, 0,
                    RarityTypes.COMMON, "", -1, 0);


                m_decisions[0] = brain;
                m_decisions[1] = brain;

                m_level.GetPowerSpawnLoc(1);
                m_iNumCaptureTilCheckPoint--;
                if (m_iNumCaptureTilCheckPoint == 0)
                {
                    SpawnCheckpoint();
                    m_iNumCaptureTilCheckPoint = 10;
                    spawnNeededThings = false;
                }
            }
            if (spawnNeededThings)
            {
                
                // Clears the tracking list only; gems are deactivated elsewhere, by CaptureBox or
                // by the miss loop in Update.
                m_boxes.Clear();

                float startYmodel = 100 * m_startY;

                GemPickup gem = new GemPickup(m_objContainer, CaptureBox1, m_level, m_player.Position);
                m_objContainer.AddObject(gem);
                m_boxes.Add(gem);
                // Each gem sits at its level spawn location raised by m_startY, that is 1800 world
                // units.
                gem.Position =
                    m_level.GetPowerSpawnLoc(0)
                    + new Vector2(0, startYmodel);
                gem.Gravity = false;
                gem.Shape.Size = new Vector2(600, 60);
                gem.GemImgIndex = m_decisions[0].DrawIndex;



                gem = new GemPickup(m_objContainer, CaptureBox2, m_level, m_player.Position);
                m_objContainer.AddObject(gem);
                m_boxes.Add(gem);
                gem.Position =
                    m_level.GetPowerSpawnLoc(1)
                    + new Vector2(0, startYmodel);
                gem.Gravity = false;
                gem.Shape.Size = new Vector2(600, 60);
                gem.GemImgIndex = m_decisions[1].DrawIndex;

            }
        }

        /// <summary>
        /// Spawns one wide gem at the start and fixes the height baseline at its Y.
        /// </summary>
        public void SpawnFirstBox()
        {
            m_decisions = new List<ActionableDecision>();
            m_decisions.Add(m_decisionGenerator.GenerateFirstDecision());
            if (Mode == Options.ZOMBIE)
            {
                ActionableDecision brain = new ActionableDecision(10000,
                    m_objContainer.KillAllEnemies,
                    ActionTypes.OTHER, 0,
                    RarityTypes.COMMON, "", -1, 0);


                // Zombie mode swaps the first decision for the kill-all-enemies one.
                m_decisions[0] = brain;

            }

            m_boxes.Clear();
            
            float startYmodel = 100 * m_startY;

            GemPickup gem = new GemPickup(m_objContainer, CaptureBox1, m_level, m_player.Position);
            m_objContainer.AddObject(gem);
            m_boxes.Add(gem);

            Vector2 loc1 = m_level.GetPowerSpawnLoc(0);
            Vector2 loc2 = m_level.GetPowerSpawnLoc(1);

            // Centred between the two spawn locations, and twice as wide as a normal gem so it
            // covers both.
            gem.Position =
                (loc1+loc2)/2
                + new Vector2(0, startYmodel);
            // This becomes height zero for GetHeight, Draw and the checkpoint heights.
            m_bottomHeight = gem.Position.Y;
            gem.Gravity = false;
            gem.Shape.Size = new Vector2(1200, 60);
            gem.GemImgIndex = m_decisions[0].DrawIndex;


        }
        public void SpawnCheckpoint()
        {
            m_decisions = m_decisionGenerator.GenerateDecisions(2, GetHeight());

            

            m_boxes.Clear();

            float startYmodel = 100 * m_startY;

            GemPickup gem = new GemPickup(m_objContainer, CaptureCheckpoint, m_level, m_player.Position);
            m_objContainer.AddObject(gem);
            m_boxes.Add(gem);
            // Centred like the first gem but 360 world units higher than a normal pair.
            gem.Position =
                (m_level.GetPowerSpawnLoc(0) + m_level.GetPowerSpawnLoc(1)) / 2
                + new Vector2(0, startYmodel + 300 
                    + 60);
            gem.Gravity = false;
            // Made larger than a normal gem and not pushable.
            gem.Pushable = false;
            gem.Shape.Size = new Vector2(1800, 120);
            gem.GemImgIndex = CharacterModelsContainer.GetModelIndex("images/checkpoint");



            m_iCheckpointNum++;
            // Stored in world units relative to the baseline; SetLevel divides it by 100 when
            // resuming.
            m_iCheckpointHeight = (int)( gem.Position.Y - m_bottomHeight);
        }


    }
}
