/*
 * Checks controller input read from the keyboard, the fountain gun's aim arithmetic and song
 * playback with its loudness readings. The input test steps frames through a local lambda that
 * sets keys, updates ControlManager and samples three readings. Each sound test leaves the player
 * stopped at its end, since MediaPlayer and Mp3MusicPlayer state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using MathTools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MusicPlayer;
using Renderer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Aiming, the keyboard as controller 0, and music on the game's Content (run with
    /// ALSOFT_DRIVERS=null).
    /// </summary>
    public class InputSoundTests
    {
        [Fact]
        public void KeyboardIsControllerZeroAndPressedIsOnlyTheFirstFrame()
        {
            MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
            // Each call is one frame: keys set, input updated, then PressedActivate, HoldingButton
            // A and DetectInput returning 0 sampled together.
            Func<Keys[], bool[]> frame = keys =>
            {
                setKeys.Invoke(null, new object[] { keys.ToList() });
                ControlManager.UpdateInput(null);
                return new[] { ControlManager.PressedActivate(0), ControlManager.HoldingButton(0, Buttons.A), ControlManager.DetectInput() == 0 };
            };
            // A keyless frame first makes the Z press below a new press rather than one carried
            // over from an earlier test.
            frame(new Keys[0]);
            Assert.Equal(new[] { true, true, true }, frame(new[] { Keys.Z }));
            // Held into a second frame, Z still holds A, but both the press check and DetectInput
            // report only the first frame.
            Assert.Equal(new[] { false, true, false }, frame(new[] { Keys.Z }));
            Assert.Equal(new[] { false, false, false }, frame(new Keys[0]));
            frame(new[] { Keys.Right });
            // The right arrow gives full deflection, 1, on controller 0's right axis.
            Assert.Equal(1f, ControlManager.HoldingRight(0));
            Assert.True(ControlManager.ControlConn(0));
        }

        static ContentManager NewContent()
        {
            // The content manager has no services, which is enough for the songs loaded here.
            return new ContentManager(new GameServiceContainer(), "Content");
        }

        [Fact]
        public void FountainAimFiresUpwardFacingEitherWay()
        {
            // GenericBulletGun turns a right shot by -angle and a left one by +angle; the fountain
            // gun's angle is -π/2.
            float angle = -MathHelper.PiOver2;
            // Trace with angle -π/2: turning (1500,0) by +π/2 gives (0,1500), and turning
            // (-1500,0) by -π/2 also gives (0,1500), so both facings fire along +Y.
            Vector2 right = VectorTools.Rotate(new Vector2(1500, 0), -angle);
            Vector2 left = VectorTools.Rotate(new Vector2(-1500, 0), angle);
            Assert.Equal(0, right.X, 2);
            Assert.Equal(1500, right.Y, 2);
            Assert.Equal(0, left.X, 2);
            Assert.Equal(1500, left.Y, 2);
        }

        [Fact]
        public void NarrationMovesTheMouthAndFallsSilentWhenStopped()
        {
            Mp3MusicPlayer.Initialize(NewContent().Load<Song>("Narration/WELCOME1"));
            float loudest = 0, quietest = 1, fire = 0;
            Stopwatch watch = Stopwatch.StartNew();
            // Sampling every 20 ms for 1.5 s catches both the peaks and the dips of the clip.
            while (watch.ElapsedMilliseconds < 1500)
            {
                float intensity = Mp3MusicPlayer.Intensity();
                loudest = Math.Max(loudest, intensity);
                quietest = Math.Min(quietest, intensity);
                fire = Math.Max(fire, Mp3MusicPlayer.VisData.Max());
                Thread.Sleep(20);
            }
            Mp3MusicPlayer.Stop();

            // The narrator's mouth opens at 0.15: the clip's rising and falling loudness crosses it.
            Assert.True(loudest >= 0.15f && quietest < 0.15f, loudest + " " + quietest);
            Assert.True(fire > 0);
            // After Stop the loudness reading and every visualiser value drop to 0.
            Assert.Equal(0, Mp3MusicPlayer.Intensity());
            Assert.All(Mp3MusicPlayer.VisData, v => Assert.Equal(0, v));
        }

        [Fact]
        public void MusicHoldsWhileTheGuideIsShown()
        {
            Mp3MusicPlayer.Initialize(NewContent().Load<Song>("Narration/TUTORIAL3"));
            // True as the second argument pauses MediaPlayer; false resumes it.
            Mp3MusicPlayer.Update(new TimeTracker(), true);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Mp3MusicPlayer.Update(new TimeTracker(), false);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Mp3MusicPlayer.Stop();
        }

        [Fact]
        public void PlaylistMovesOnWhenASongEnds()
        {
            // SceneRenderer is static and may already be set up by an earlier test; if not, it is
            // initialised on the device's thread.
            if (SceneRenderer.GetContentManager() == null)
                GraphicsFixture.Run(d => SceneRenderer.Initialize(d, NewContent()));
            Mp3MusicPlayer.Initialize(new List<string> { "Narration/TUTORIAL1", "Narration/TUTORIAL2" }, false, false);
            Stopwatch watch = Stopwatch.StartNew();
            // The 6 s limit ends the wait even if the queue never moves on, and the assert then
            // reports it.
            while (MediaPlayer.Queue.ActiveSong.Name == "TUTORIAL1" && watch.ElapsedMilliseconds < 6000)
            {
                Mp3MusicPlayer.Update(new TimeTracker(), false);
                Thread.Sleep(20);
            }
            Assert.Equal("TUTORIAL2", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Mp3MusicPlayer.Stop();
        }
    }
}
