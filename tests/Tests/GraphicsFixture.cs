using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// The game keeps its state in static classes (screens, input, renderer), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game and its HiDef GraphicsDevice, shared by all tests (run them under `xvfb-run -a`). MonoGame runs
    /// GL calls only on the thread that first used it, so the device lives on its own thread and
    /// every use goes through Run, which executes the work there and waits for it.
    /// </summary>
    public static class GraphicsFixture
    {
        static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
        static readonly Lazy<GraphicsDevice> s_device = new Lazy<GraphicsDevice>(Start);

        /// <summary>The running game, once a test has used the device.</summary>
        public static VoxelPlatformer.Game1 Game { get; private set; }

        static GraphicsDevice Start()
        {
            GraphicsDevice device = null;
            Exception error = null;
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread thread = new Thread(() =>
            {
                try
                {
                    // The program's own game: its first frame loads the content and pushes the
                    // first screen, as Program.Main does.
                    Game = new VoxelPlatformer.Game1(new string[0]);
                    Game.RunOneFrame();
                    device = Game.GraphicsDevice;
                }
                catch (Exception e)
                {
                    error = e;
                }
                ready.Set();
                foreach (Action a in s_work.GetConsumingEnumerable())
                    a();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (error != null)
                throw new InvalidOperationException("No GraphicsDevice (run under xvfb-run -a)", error);
            return device;
        }

        /// <summary>Runs work on the device's thread and returns its result.</summary>
        public static T Run<T>(Func<GraphicsDevice, T> work)
        {
            GraphicsDevice device = s_device.Value;
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_work.Add(() =>
                {
                    try { result = work(device); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void Run(Action<GraphicsDevice> work)
        {
            Run<object>(d => { work(d); return null; });
        }
    }
}
