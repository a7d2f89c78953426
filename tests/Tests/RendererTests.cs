/*
 * Drives the 2D renderer, the screen stack, the error screen and the profiler through their static
 * entry points, so each test first calls the Initialize or Init of every subsystem it touches.
 * Pixel tests queue sprites, render them into a render target inside GraphicsFixture.Run and read
 * back single pixels. Screen tests build LoggingScreen instances that record each call the stack
 * makes, then compare the log with the calls expected. The error-screen test sets the keyboard
 * state by reflection and feeds it through ControlManager. The profiler test times real sleeps and
 * parses the generated text with a regular expression.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Renderer;
using Screens;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The frame's 2D queue, the screen stack as the game drives it, the error screen and the
    /// profiler text.
    /// </summary>
    public class RendererTests
    {
        /// <summary>Logs each call the screen stack makes on it.</summary>
        class LoggingScreen : Screen
        {
            /// <summary>
            /// Prefix for every log entry, so the successor pushed in HandleInput shows up as the
            /// name plus "2".
            /// </summary>
            readonly string m_name;
            /// <summary>
            /// One list shared by every screen in a test, so the order of entries across screens is
            /// the order of the calls.
            /// </summary>
            readonly List<string> m_log;
            /// <summary>
            /// When true, HandleInput replaces this screen with a fresh non-restarting one.
            /// </summary>
            readonly bool m_restarts;

            /// <summary>
            /// Constructing a screen is enough to put it on the stack; no test pushes explicitly.
            /// </summary>
            public LoggingScreen(string name, List<string> log, bool restarts) : base(false, false, false)
            {
                m_name = name;
                m_log = log;
                m_restarts = restarts;
            }

            public override void Draw(TimeTracker gameTime) { m_log.Add(m_name + ".draw"); }
            public override void Update(TimeTracker gameTime) { m_log.Add(m_name + ".update"); }

            /// <summary>Like PlayField.Restart: pops itself, then pushes its successor.</summary>
            public override void HandleInput(TimeTracker gameTime)
            {
                m_log.Add(m_name + ".input");
                if (m_restarts)
                {
                    // Popping first means the new screen lands where this one was, not above it,
                    // and it is the one the same frame's Update and Draw reach.
                    ScreenStorage.PopScreen("");
                    new LoggingScreen(m_name + "2", m_log, false);
                }
            }
        }

        /// <summary>
        /// Input comes before update and draw, so a screen swapped during input is already the one
        /// updated and drawn in that frame.
        /// </summary>
        static void Frame(TimeTracker time)
        {
            ScreenStorage.HandleInput(time);
            ScreenStorage.Update(time);
            ScreenStorage.Draw(time);
        }

        [Fact]
        public void LargerDepthDrawsOnTopAndEndRenderingEmptiesTheQueue()
        {
            Color[] pixels = GraphicsFixture.Run(device =>
            {
                SceneRenderer.Initialize(device, GraphicsFixture.Game.Content);
                Vector2 dim = SceneRenderer.GetScreenDim();
                Texture2D red = new Texture2D(device, 1, 1), blue = new Texture2D(device, 1, 1);
                red.SetData(new[] { Color.Red });
                blue.SetData(new[] { Color.Blue });
                // The upper sprite is queued first, so only the depth sort can put it on top.
                SpriteInstance top = new SpriteInstance(red, Vector2.Zero, 1000);
                // Both squares are 20 px wide and 10 px apart, so they overlap over half their
                // width; the assertions read x+5 from the screen centre as covered by both and
                // x+15 as covered by the blue one only.
                SpriteInstance under = new SpriteInstance(blue, new Vector2(10, 0), 500);
                // Scales the 1x1 texture to a 20x20 square.
                top.SurfaceScale = new Vector2(20, 20);
                under.SurfaceScale = new Vector2(20, 20);
                top.Draw(new TimeTracker());
                under.Draw(new TimeTracker());

                Color[] result = new Color[3];
                // Sized to the screen dimension so the sprites land where the centre index below
                // expects them.
                using (RenderTarget2D target = new RenderTarget2D(device, (int)dim.X, (int)dim.Y))
                {
                    device.SetRenderTarget(target);
                    device.Clear(Color.White);
                    SceneRenderer.RenderScene();
                    SceneRenderer.EndRendering();
                    Color[] all = new Color[target.Width * target.Height];
                    target.GetData(all);
                    // Row-major index of the centre pixel; for an 800x600 screen it is 300 * 800 +
                    // 400 = 240400.
                    int centre = (int)(dim.Y / 2) * target.Width + (int)(dim.X / 2);
                    result[0] = all[centre + 5];
                    result[1] = all[centre + 15];

                    // A second render after EndRendering must draw nothing, so the overlap pixel
                    // staying white proves the queue was emptied.
                    device.Clear(Color.White);
                    SceneRenderer.RenderScene();
                    target.GetData(all);
                    result[2] = all[centre + 5];
                    // Puts the back buffer back before the target is disposed at the end of the
                    // using block.
                    device.SetRenderTarget(null);
                }
                return result;
            });

            Assert.Equal(Color.Red, pixels[0]);
            Assert.Equal(Color.Blue, pixels[1]);
            Assert.Equal(Color.White, pixels[2]);
        }

        [Fact]
        public void ScreenPushedWhilePoppingItselfInHandleInputTakesOver()
        {
            List<string> log = new List<string>();
            TimeTracker time = new TimeTracker();
            // Clears whatever stack an earlier test left behind.
            ScreenStorage.Initialize(null);
            // As the LevelEditor pushes a PlayField over itself; the one under never runs.
            new LoggingScreen("editor", log, false);
            new LoggingScreen("play", log, true);

            Frame(time);
            // The extra HandleInput shows that the successor, not the screen under it, takes the
            // next frame's input.
            ScreenStorage.HandleInput(time);

            // The editor never appears because only the top screen gets input, update and draw;
            // play2 gets the update and draw of the very frame it was pushed in.
            Assert.Equal(new[] { "play.input", "play2.update", "play2.draw", "play2.input" }, log);
        }

        [Fact]
        public void ErrorScreenShowsOverTheGameUntilItsControllerConfirms()
        {
            // The keyboard is controller 0, and Z is its A button; nothing pumps SDL events here,
            // so the keys held are set directly.
            MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
            List<string> log = new List<string>();
            GraphicsFixture.Run(device =>
            {
                ContentManager content = GraphicsFixture.Game.Content;
                TextureContainer.Initialize(device, content);
                SceneRenderer.Initialize(device, content);
                TimeTracker time = new TimeTracker();
                // No keys are held when ControlManager starts, so Z later reads as a fresh press.
                setKeys.Invoke(null, new object[] { new List<Keys>() });
                ControlManager.Initialize();
                ScreenStorage.Initialize(null);
                new LoggingScreen("game", log, false);
                new GenericErrScreen(0, "No account\ncan do that.");

                // The error screen takes this frame's input; the game under it is drawn but not
                // updated.
                Frame(time);
                setKeys.Invoke(null, new object[] { new List<Keys> { Keys.Z } });
                // Reads the Z just set as controller 0's A, which the next HandleInput lets the
                // error screen confirm.
                ControlManager.UpdateInput(null);
                ScreenStorage.HandleInput(time);
                // The error screen is gone after the first call, so this one reaches the game.
                ScreenStorage.HandleInput(time);

                setKeys.Invoke(null, new object[] { new List<Keys>() });
                ControlManager.UpdateInput(null);
                // Releases the key and empties the sprite queue this frame filled, since both are
                // static and outlive the test.
                SceneRenderer.EndRendering();
            });

            // The game is drawn under the message but neither updated nor handed input until A.
            Assert.Equal(new[] { "game.draw", "game.input" }, log);
        }

        [Fact]
        public void ProfilerTextNamesEachTimedSectionWithItsTime()
        {
            Profilehelper.Init();
            Profilehelper.StartTimer(ProfileTypes.PROF_UPDATE1);
            Thread.Sleep(30);
            Profilehelper.EndTimer(ProfileTypes.PROF_UPDATE1);
            Profilehelper.StartTimer(ProfileTypes.PROF_DRAW1);
            Profilehelper.EndTimer(ProfileTypes.PROF_DRAW1);
            // Timings only become text when GenerateOutput runs, so the output is still empty
            // here.
            Assert.Equal("", Profilehelper.GetOutput());

            Profilehelper.GenerateOutput();
            string text = Profilehelper.GetOutput();

            Match update = Regex.Match(text, @"PROF_UPDATE1: ([0-9.,]+) ms");
            Assert.True(update.Success, text);
            // The 30 ms sleep sets the lower bound; the number is parsed in the current culture
            // because the regex allows a comma as the decimal separator.
            Assert.InRange(double.Parse(update.Groups[1].Value, CultureInfo.CurrentCulture), 30, 1000);
            Assert.Contains("PROF_DRAW1: ", text);
            // A section that was never timed is left out of the text.
            Assert.DoesNotContain("PROF_HANDLEINPUT1", text);
        }
    }
}
