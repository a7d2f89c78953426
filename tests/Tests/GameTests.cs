/*
 * Drives the game's screens, save records and levels through the shared GraphicsFixture game,
 * reaching private state by reflection. Field and Top read a screen's private fields or
 * ScreenStorage's static screen list, and HoldKeys feeds keys through Keyboard's internal SetKeys
 * into ControlManager, so menus see keyboard input as in play. NewPlayField resets SaveManager's
 * static records in memory and releases all keys, because that state outlives a test. Every test
 * body runs inside GraphicsFixture.Run, on the device's thread.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using MapTools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NarrativeManager;
using Primitives3D;
using Renderer;
using Screens;
using VoxelPlatformer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's jobs, through Game1 and the PlayField as the program joins them.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Looks the field up on the object's runtime type, so a private field declared only on a
        /// base class is not found; a wrong name leaves GetField returning null and the GetValue
        /// call throws.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static Screen Top()
        {
            // The last entry of the static m_screens list is taken as the top screen; Last throws
            // if the list is empty.
            List<Screen> screens = (List<Screen>)typeof(ScreenStorage).GetField("m_screens", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return screens.Last();
        }

        /// <summary>Holds the keys for the next ControlManager.UpdateInput.</summary>
        static void HoldKeys(params Keys[] keys)
        {
            // SetKeys sets what the keyboard reports and UpdateInput reads it at once, so the keys
            // count for the next check; HoldKeys() with no keys releases everything.
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { keys.ToList() });
            ControlManager.UpdateInput(null);
        }

        /// <summary>A PlayField past its start prompt, with no records saved.</summary>
        static PlayField NewPlayField()
        {
            // InitLoad runs first because it overwrites the in-memory records from storage, which
            // would undo the zeroing below; the stored file itself is not rewritten here.
            SaveManager.InitLoad();
            SaveManager.MaxNormalHeight = SaveManager.MaxAutoScroll = SaveManager.MaxZombie = 0;
            SaveManager.SavedHeights().Clear();
            SaveManager.SavedHeightsAutoScroll().Clear();
            SaveManager.SavedHeightsZombie().Clear();
            ControlManager.ActiveMenuIndex = 0;
            // Releasing every key stops a key held by an earlier test from reaching the new field.
            HoldKeys();
            return new PlayField(Options.STANDARD);
        }

        [Fact]
        public void StartLoadsTheContentAndPushesAPlayField()
        {
            GraphicsFixture.Run(device =>
            {
                ScreenStorage.Initialize(GraphicsFixture.Game);
                ControlManager.ActiveMenuIndex = -1;
                // LoadContent is protected on Game, so it is called by reflection; as a virtual
                // method it runs Game1's override, whose results are checked below.
                typeof(Game).GetMethod("LoadContent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GraphicsFixture.Game, null);

                Assert.IsType<PlayField>(Top());
                Assert.NotNull(GeometricPrimitive.GetEffect().Techniques["HardwareInstancing"]);
                Assert.Equal(new Point(300, 250), TextureContainer.GetTexture("images/menubg").Bounds.Size);
            });
        }

        [Fact]
        public void ScoreScreenSavesTheRecordAndShowsTheUnlockOnce()
        {
            GraphicsFixture.Run(device =>
            {
                PlayField field = NewPlayField();
                ScoreScreen first = new ScoreScreen(field, Options.STANDARD, 750, 4);
                // Zeroing the record and reloading brings 750 back, which shows the score screen's
                // constructor wrote the record to storage, not only to memory.
                SaveManager.MaxNormalHeight = 0;
                SaveManager.InitLoad();
                Assert.Equal(750, SaveManager.MaxNormalHeight);
                Assert.Contains("Unlocked Auto-Scroll!", Field<List<string>>(first, "m_scoreText"));

                // With 750 already stored, a higher 800 run lists no unlock line.
                ScoreScreen second = new ScoreScreen(field, Options.STANDARD, 800, 4);
                Assert.DoesNotContain("Unlocked Auto-Scroll!", Field<List<string>>(second, "m_scoreText"));

                // A truncated file loads as the defaults.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (BinaryWriter writer = new BinaryWriter(store.OpenFile("SettingsFile", FileMode.Create)))
                {
                    // Only two ints are written, fewer than a full save holds, and InitLoad falls
                    // back to a zero record.
                    writer.Write(3);
                    writer.Write(800);
                }
                SaveManager.InitLoad();
                Assert.Equal(0, SaveManager.MaxNormalHeight);
            });
        }

        [Fact]
        public void PauseMenuPurchaseShowsTheErrorInTrialAndGoesOnceBought()
        {
            GraphicsFixture.Run(device =>
            {
                // Update rebuilds m_text from the current trial state, so it runs before each
                // check of the entries.
                PauseMenu menu = new PauseMenu(NewPlayField());
                menu.Update(new TimeTracker());
                Assert.Contains("Purchase", Field<List<string>>(menu, "m_text"));
                menu.Purchase();
                Assert.IsType<GenericErrScreen>(Top());

                // The internal setter is reachable through GamerServices' InternalsVisibleTo for
                // Tests; the finally puts the static flag back so later tests start in trial mode.
                Guide.IsTrialMode = false;
                try
                {
                    menu.Update(new TimeTracker());
                    Assert.Equal(new[] { "Resume", "Restart", "Faces: On", "Credits", "Exit Game" }, Field<List<string>>(menu, "m_text"));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            });
        }

        [Fact]
        public void ModeMenuLocksFollowTheRecordsAndTrialOffersThePurchase()
        {
            GraphicsFixture.Run(device =>
            {
                PlayField field = NewPlayField();
                LevelSelector levels = new LevelSelector(field, Options.STANDARD);
                Assert.Equal(new[] { true, false, false }, Field<List<bool>>(new ModeSelector(levels, 0), "m_bEnabled"));

                // The constants are hit exactly, so a record equal to a threshold already opens
                // the next mode.
                SaveManager.MaxNormalHeight = ModeSelector.HEIGHT_AUTOSCROLL;
                Assert.Equal(new[] { true, true, false }, Field<List<bool>>(new ModeSelector(levels, 0), "m_bEnabled"));

                SaveManager.MaxAutoScroll = ModeSelector.HEIGHT_ZOMBIE;
                ModeSelector modes = new ModeSelector(levels, Options.AUTOSCROLL);
                Assert.Equal(new[] { true, true, true }, Field<List<bool>>(modes, "m_bEnabled"));

                // Z reads as activate on controller 0; with Guide still in trial mode the selector
                // stays open and an error screen goes on top instead.
                HoldKeys(Keys.Z);
                modes.HandleInput(new TimeTracker());
                Assert.False(modes.Done);
                Assert.IsType<GenericErrScreen>(Top());
            });
        }

        [Fact]
        public void CheckpointCaptureSavesItsHeight()
        {
            GraphicsFixture.Run(device =>
            {
                PlayField field = NewPlayField();
                // Entry 0 of m_boxes after both spawns is a GemPickup, and colliding the field's
                // own player with it runs the capture.
                NarratedPlotPlayer plot = Field<NarratedPlotPlayer>(field, "m_plotPlayer");
                plot.SpawnFirstBox();
                plot.SpawnCheckpoint();
                GemPickup gem = Field<List<GemPickup>>(plot, "m_boxes")[0];

                gem.Collide(new CollisionResult(), Field<Player>(field, "m_player"));

                Assert.Equal(new[] { Field<int>(plot, "m_iCheckpointHeight") }, SaveManager.SavedHeights());
                Assert.True(SaveManager.SavedHeights()[0] > 0);

                // Resumed from that checkpoint, the next one saves to the next slot.
                field = new PlayField(Options.STANDARD);
                // This PlayField is built directly rather than through NewPlayField, so the first
                // saved height survives into the second capture.
                field.SetHeight(0);
                plot = Field<NarratedPlotPlayer>(field, "m_plotPlayer");
                plot.SpawnCheckpoint();
                Field<List<GemPickup>>(plot, "m_boxes")[0].Collide(new CollisionResult(), Field<Player>(field, "m_player"));
                Assert.Equal(2, SaveManager.SavedHeights().Count);
            });
        }

        [Fact]
        public void ZombieModeStartsWithNoLivesAndNoWeapon()
        {
            GraphicsFixture.Run(device =>
            {
                PlayField field = NewPlayField();
                // Each case adds an entry to its own mode's list before SetHeight(0): the zombie
                // list here, the normal list below.
                SaveManager.SavedHeightsZombie().Add(500);
                field.SetMode(Options.ZOMBIE);
                field.SetHeight(0);
                Player player = Field<Player>(field, "m_player");
                Assert.Equal(0, player.Lives);
                Assert.Equal("No Weapon", Field<string>(player, "m_gunName"));

                field = NewPlayField();
                SaveManager.SavedHeights().Add(500);
                field.SetHeight(0);
                Assert.NotEqual("No Weapon", Field<string>(Field<Player>(field, "m_player"), "m_gunName"));
            });
        }

        [Fact]
        public void EditorSpaceHandsThePaintedGridToTheLevel()
        {
            GraphicsFixture.Run(device =>
            {
                // The returned field is dropped; only the record and input reset is wanted.
                NewPlayField();
                LevelEditor editor = new LevelEditor();
                // The grid is indexed by column, then row; every column gets a front tile at row
                // 8, making a floor across the whole width.
                List<List<SpriteInstance>> front = Field<List<List<SpriteInstance>>>(editor, "m_tilesFront");
                for (int column = 0; column < front.Count; column++)
                    front[column][8] = TextureContainer.GetSprite(PlayField.frontTextures[0], Vector2.Zero, 2000);

                HoldKeys(Keys.Space);
                editor.HandleInput(new TimeTracker());

                PlayField played = Assert.IsType<PlayField>(Top());
                LevelContainer level = Field<LevelContainer>(played, "m_container");
                PlayerDeathArea probe = new PlayerDeathArea(new Vector2(10, 10), new ObjectContainer());
                // Row 8 of the grid lies just under the player's start, row 7 is where it stands.
                probe.Position = level.CameraPos * 100 + new Vector2(0, -50);
                // CameraPos times 100 gives the start in the probe's units; the -50 offset meets
                // the painted row and the +50 offset meets nothing.
                Assert.True(level.DoesCollideLevel(probe, false).collides);
                probe.Position = level.CameraPos * 100 + new Vector2(0, 50);
                Assert.False(level.DoesCollideLevel(probe, false).collides);
            });
        }
    }
}
