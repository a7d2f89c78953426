/*
 * Hosts the climbing game screen. It builds instanced shapes for the tile textures, the level and
 * object containers, the player, the enemy spawner and the NarratedPlotPlayer, then steps through
 * stages in Update and HandleInput: a start helper until a controller index is chosen, a level
 * selector until it reports Done, and then play, with a pause menu that freezes everything and a
 * score screen once lives run out. Draw builds the 3D camera from the level's camera position, the
 * player's horizontal offset and a decaying shake, then draws tiles, models, objects and overlays.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NarrativeManager;
using MapTools;
using Primitives3D;
using Renderer3D;
using SceneComponents;
using Renderer;

namespace Screens
{
    public class PlayField : Screen
    {
        /// <summary>
        /// Tile byte k + 1 draws backTextures[k], because InitDataSources fills slot i from texture
        /// i - 1 and clamps slot 0 onto the first texture.
        /// </summary>
        public static string[] backTextures = new string[] {
            "images/tiles/back2",

            "images/tiles/back1",
            "images/tiles/back1b2",
            "images/tiles/back1b3",
            "images/tiles/back1b4",
            "images/tiles/back1b5",
            "images/tiles/back1b6",

            "images/tiles/back3",
            "images/tiles/back3b",
            "images/tiles/back3c",
            "images/tiles/back3d",
            "images/tiles/back3e",
            "images/tiles/back4"};


        /// <summary>
        /// Indexed the same way as backTextures: tile byte k + 1 uses frontTextures[k].
        /// </summary>
        public static string[] frontTextures = new string[] { 
            
            "images/tiles/front2",
            "images/tiles/front2b2",
            "images/tiles/front2b3",
            "images/tiles/front2b4",
            "images/tiles/front2b5",


            "images/tiles/front1",
            "images/tiles/front1b2",
            "images/tiles/front1b3",
            "images/tiles/front1b4",
            "images/tiles/front1b5",
            "images/tiles/front1b6",
            "images/tiles/front4",
            "images/tiles/front4b2",         
            "images/tiles/front4b3",
            "images/tiles/front4b4",
            "images/tiles/front4b5",
            "images/tiles/front4b6",
            
            "images/tiles/front3"

        };

        /// <summary>
        /// Indexed by tile byte, one longer than the texture arrays; slot 0 is never drawn.
        /// </summary>
        private ShapeInstanceHandler[] m_instancesBack;
        private ShapeInstanceHandler[] m_instancesFront;


        private LevelContainer m_container;

        private ObjectContainer m_ObjContainer;
        private Player m_player;
        /// <summary>
        /// Player position in level units as seen by the camera; after a death it glides toward the
        /// respawn point instead of jumping.
        /// </summary>
        private Vector2 m_vSavedPlayerPos;

        private EnemySpawner m_enemySpawner;
        private NarratedPlotPlayer m_plotPlayer;
        /// <summary>
        /// Milliseconds since the player died, used for the one-second respawn delay.
        /// </summary>
        private int m_iRespawnTime;

        private StartScreenHelper m_startHelper;
        private LevelSelector m_levelSelector;
        private PauseMenu m_pauseMenu;

        private ScoreScreen m_scoreScreen;

        private int m_mode;
        
        /// <summary>
        /// Shake strength shared through a static field; Draw jitters the camera by it and lowers
        /// it by 10 per elapsed millisecond.
        /// </summary>
        public static float kickback=0;

        public PlayField(int mode): base(false, false, false)
        {
            if (ControlManager.ActiveMenuIndex < 0)
            {
                m_startHelper = new StartScreenHelper();
            }
            m_levelSelector = null;

            // Order matters: InitDataSources creates the object container that InitLevel and
            // InitPlayer use, and the plot player needs all three.
            InitDataSources();
            InitLevel();
            InitPlayer();

            m_enemySpawner = new EnemySpawner(m_ObjContainer);

            m_plotPlayer = new NarratedPlotPlayer(m_container, m_ObjContainer, m_player, m_enemySpawner);

            m_iRespawnTime = 0;
            m_pauseMenu = null;

            m_mode = mode;
            m_vSavedPlayerPos = m_player.Position;
        }

        public void InitDataSources()
        {


            m_instancesBack = new ShapeInstanceHandler[backTextures.Length + 1];
            m_instancesFront = new ShapeInstanceHandler[frontTextures.Length + 1];

            // Slot 0 and slot 1 both load the first texture because i - 1 is clamped to 0.
            for (int i = 0; i < backTextures.Length + 1; i++)
            {
                Texture2D background = TextureContainer.GetTexture(
                    backTextures[System.Math.Max(0, i-1)]);

                AnimComponent animBack = new AnimComponent(
                    background,
                    background.Width,
                    background.Height,
                    1,
                    1,
                    false);


                animBack.OptimizeFrames(false, new Vector3(1.0f / animBack.XDim, 1.0f / animBack.YDim, 1.0f / animBack.ZDim), true);


                m_instancesBack[i] = new ShapeInstanceHandler((byte)i,
                    animBack.OptimizedFrames[0]);

            }



            for (int i = 0; i < frontTextures.Length + 1; i++)
            {
                Texture2D foreground = TextureContainer.GetTexture(
                    frontTextures[System.Math.Max(0, i - 1)]);

                AnimComponent animFront = new AnimComponent(
                    foreground,
                    foreground.Width,
                    foreground.Height,
                    1,
                    1,
                    false);

                animFront.OptimizeFrames(false, new Vector3(1.0f / animFront.XDim, 1.0f / animFront.YDim, 1.0f / animFront.ZDim), false);

                m_instancesFront[i] = new ShapeInstanceHandler((byte)i,
                    animFront.OptimizedFrames[0]);


            }

            // These lighting settings are static, so they apply to every GeometricPrimitive.
            GeometricPrimitive.DiffusePower = 10;
            GeometricPrimitive.AmbientColor = Color.Black;
            GeometricPrimitive.LightColor = Color.White;
            GeometricPrimitive.SpecularIntensity = 2;
            GeometricPrimitive.SpecularPow = 5;

            m_ObjContainer = new ObjectContainer();

            // The pools are bound to this screen's new object container.
            EnemyPool.Init(m_ObjContainer);
            ParticlePool.Init(m_ObjContainer);
            GunBulletPool.Init(m_ObjContainer);
        }

        public void InitLevel()
        {
            m_container = new LevelContainer();
            m_ObjContainer.Level = m_container;
            // Initial camera position in level units, before any saved height is applied.
            m_container.CameraPos = new Vector2(17, 12);

            m_container.Draw(m_instancesBack, m_instancesFront);
        }

        public void SetHeight(int index)
        {
            m_plotPlayer.SetLevel(index);
        }

        /// <summary>
        /// Mode has to reach both the plot player and the level container; zombie mode starts with
        /// no spare lives and the nil gun.
        /// </summary>
        public void SetMode(int mode)
        {
            m_mode = mode;
            m_plotPlayer.Mode = mode;
            m_container.Mode = mode;
            if (mode == Options.ZOMBIE)
            {
                m_player.Lives = 0;
                WeaponGenerator.GenerateNilGun();
            }
        }

        /// <summary>
        /// Replaces the level's back and front tile grids and redraws them into the instance
        /// handlers.
        /// </summary>
        public void ChangeLevel(List<List<byte>> backSprites, List<List<byte>> frontSprites)
        {
            m_container.SetLevel(backSprites, frontSprites);
            m_container.Draw(m_instancesBack, m_instancesFront);
        }

        public void InitPlayer()
        {
            // The active controller index may still be negative here; HandleInput binds the real
            // one once a controller is chosen.
            Player p1 = new Player(ControlManager.ActiveMenuIndex, m_ObjContainer);
            m_ObjContainer.AddObject(p1);
            m_player = p1;
        }

        public override void Draw(TimeTracker gameTime)
        {
            // Camera depth offset, pulled further back on screens narrower than 1280 pixels.
            float offset = -22.0f;
            if (SceneRenderer.GetScreenDim().X < 1280)
            {
                offset = -26.5f;
            }
            if (!m_player.IsDead)
            { m_vSavedPlayerPos = m_player.Position / 100f; }
            else
            {
                // While dead, the tracked position moves toward the player at 30 level units per
                // second and snaps once within one step: a 3-unit gap at 1/60 second per frame
                // (0.5 per step) closes in 6 frames.
                Vector2 unitVec = Vector2.Normalize(m_vSavedPlayerPos - m_player.Position / 100f);
                Vector2 incVec = -30*unitVec*gameTime.FractionOfSecond;

                if (incVec.LengthSquared() < (m_vSavedPlayerPos - m_player.Position / 100).LengthSquared())
                {
                    m_vSavedPlayerPos += incVec;
                }
                else
                {
                    m_vSavedPlayerPos = m_player.Position / 100;
                }
            }


            m_container.Draw(m_instancesBack, m_instancesFront);

            // Level X maps to world Z and level Y to world Y, with world X fixed at the depth
            // offset.
            Vector3 cam = new Vector3(offset, m_container.CameraPos.Y, m_container.CameraPos.X);

            // Shake moves X by 0 to kickback/800 and Y and Z by up to kickback/2000 either way; a
            // kickback of 200 decays to 0 within 20 milliseconds.
            cam += new Vector3(RandomGen.GetRand(0, kickback) / 800.0f, RandomGen.GetRand(-kickback, kickback) / 2000.0f, RandomGen.GetRand(-kickback, kickback) / 2000.0f);

            kickback -= gameTime.ElapsedMilli * 10;
            if (kickback < 0)
                kickback = 0;

            // Half the horizontal gap between camera and player: the camera eye backs off by a
            // quarter of its size and slides by it sideways, while the look target weighs the
            // camera 5/6 and the player 1/6.
            float xdiff = 0.5f * (m_container.CameraPos.X - m_vSavedPlayerPos.X);
            if (SceneRenderer.GetScreenDim().X < 1280)
            {
                cam.X += System.Math.Abs(xdiff/4.0f);
            }
            else
            {
                cam.X += System.Math.Abs(xdiff/4.0f);
            }

            //View matrix  

            Matrix view = Matrix.CreateLookAt(
                cam + new Vector3(0, -2.8f, -xdiff),
                 new Vector3(0, m_container.CameraPos.Y,
                    m_container.CameraPos.X*5 / 6.0f + m_vSavedPlayerPos.X / 6) +
                    new Vector3(0, 0.0f, 0.0f),
                 Vector3.Up);

            //Projection matrix  
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                SceneRenderer.GetGraphicsDevice().Viewport.AspectRatio,
                 1.0f, 10000.0f);
            SceneRenderer.GetGraphicsDevice().BlendState = BlendState.Opaque;
            SceneRenderer.GetGraphicsDevice().DepthStencilState = DepthStencilState.Default;

            // Both loops start at 1, skipping the duplicated slot 0.
            for (int i = 1; i < m_instancesFront.Length; i++)
            {
                m_instancesFront[i].Draw(view, projection, cam);
            }
            
            for (int i = 1; i < m_instancesBack.Length; i++)
            {
                m_instancesBack[i].Draw(view, projection, cam);
            }

            CharacterModelsContainer.Draw(view, projection, cam);
            m_ObjContainer.Draw(gameTime, view, projection, cam);

            m_plotPlayer.Draw(gameTime, view, projection, cam);

            // Only one of the start helper and the level selector is drawn, depending on the
            // current stage.
            if (ControlManager.ActiveMenuIndex < 0)
            {
                m_startHelper.Draw(gameTime);
            }
            else if (m_levelSelector != null && !m_levelSelector.Done)
            {
                m_levelSelector.Draw(gameTime);
            }


            if (m_pauseMenu != null)
            {
                
                m_pauseMenu.Draw(gameTime);
            }
            
            if (m_scoreScreen != null)
            {
                m_scoreScreen.Draw(gameTime);
            }
        }

        /// <summary>
        /// Each early return stops the stages after it, so gameplay runs only once a controller is
        /// chosen, the selector is Done and no pause menu is open.
        /// </summary>
        public override void Update(TimeTracker gameTime)
        {
            if (ControlManager.ActiveMenuIndex < 0)
            {
               
                // During the start stage the camera height follows the player.
                m_container.CameraPos = new Vector2(m_container.CameraPos.X, 
                    m_player.Position.Y/100.0f);
                m_startHelper.Update(gameTime);
                return;
            }
            
            if (m_levelSelector == null)
            {
                // The selector is created on the first Update after a controller is chosen and
                // starts updating on the next frame; HandleInput ignores input until it exists.
                m_levelSelector = new LevelSelector(this, m_mode);
                return;
            }
            else if (!m_levelSelector.Done)
            {
                m_levelSelector.Update(gameTime);
                return;
            }
            


            if (m_pauseMenu != null)
            {  
                m_pauseMenu.Update(gameTime);
                return;
            }
            // The score screen updates on top of the game, which keeps running underneath.
            if (m_scoreScreen != null)
            {
                m_scoreScreen.Update(gameTime);
            }

            m_container.Update(gameTime);
            // The object container receives the camera position truncated to whole level units.
            Point p = new Point( (int)m_container.CameraPos.X,  
                (int)m_container.CameraPos.Y);
            m_ObjContainer.Update(gameTime, p);

            m_plotPlayer.Update(gameTime);

            if (!m_player.IsDead)
            {
                m_enemySpawner.Update(gameTime);
            }
            else
            {
                m_iRespawnTime += gameTime.ElapsedMilli;
                // While dead, the player is held at the camera position in world units.
                m_player.Position = m_container.CameraPos * 100.0f;
                // After a full second, a spare life is spent to revive; with none left, a single
                // score screen is created. Since zombie mode sets Lives to 0, its first death ends
                // the run.
                if (m_iRespawnTime > 1000)
                {
                    if (m_player.Lives > 0)
                    {
                        m_player.Lives--;
                        m_player.IsDead = false;
                        m_iRespawnTime = 0;
                    }
                    else
                    {
                        //SCREEN CHANGE
                        if (m_scoreScreen == null)
                            m_scoreScreen = new ScoreScreen(this, m_mode, 
                                (int)m_plotPlayer.GetHeight(), m_player.NumGuns);
                    }


                }
            }
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            if (ControlManager.ActiveMenuIndex < 0)
            {
                m_startHelper.HandleInput(gameTime);

                // A controller was just chosen, so the player is bound to it; with no saved
                // heights, the player also takes input this frame.
                if (ControlManager.ActiveMenuIndex >= 0)
                {
                    m_player.SetController(ControlManager.ActiveMenuIndex);
                    if (VoxelPlatformer.SaveManager.SavedHeights().Count == 0)
                    {
                        m_player.HandleInput(gameTime);
                    }
                }

                return;
            }
            
            if (m_levelSelector == null)
            {
                return;
            }
            else if (!m_levelSelector.Done)
            {
                m_levelSelector.HandleInput(gameTime);
                return;
            }



            if (m_pauseMenu != null)
            {
                
                m_pauseMenu.HandleInput(gameTime);
                // The pause menu is dropped once it reports not paused, and play resumes on the
                // next call.
                if (!m_pauseMenu.IsPaused)
                {
                    m_pauseMenu = null;
                }
            }
            else
            {
                if (m_scoreScreen != null) 
                {
                    m_scoreScreen.HandleInput(gameTime);
                } 
                else
                {
                    m_ObjContainer.HandleInput(gameTime);

                    // Pauses on start or back, or when the active controller is disconnected.
                    if (ControlManager.PressedStart(ControlManager.ActiveMenuIndex) ||
                        ControlManager.PressedBackButton(ControlManager.ActiveMenuIndex) ||
                        !ControlManager.ControlConn(ControlManager.ActiveMenuIndex))
                    {
                        m_pauseMenu = new PauseMenu(this);
                    }
                }

            }


        }

        /// <summary>
        /// Shows or hides the narrator by passing the flag through to the plot player.
        /// </summary>
        public bool DrawFaces
        {
            get
            {
                return m_plotPlayer.DrawNarrator;
            }
            set
            {
                m_plotPlayer.DrawNarrator = value;
            }
        }

        /// <summary>
        /// Keeps the narrator setting while replacing this screen with a new PlayField in the same
        /// mode.
        /// </summary>
        public void Restart()
        {
            bool draw = DrawFaces;
            ScreenStorage.PopScreen("");
            PlayField screen = new PlayField(m_mode);
            screen.DrawFaces = draw;
        }
    }
}
