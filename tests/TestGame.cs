/*
 * Runs every test body on one background thread fed from a blocking queue, creating the game on
 * first use and running one frame so its ScreenManager exists. Run queues the body, blocks the
 * caller until it finishes, and rethrows any exception with its original stack trace. The other
 * helpers build pad input and read or write private instance fields by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SelvoTix.JungleBlocks;

namespace JungleBlocks.Tests
{
    /// <summary>
    /// One game for the whole run, on one thread, as its graphics belong to the thread that made
    /// them. Each test runs whole on that thread, with no screens to begin with.
    /// </summary>
    static class TestGame
    {
        /// <summary>
        /// Work items run one at a time in queue order, so tests never overlap on the game.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static JungleBlocksGame game;

        static TestGame()
        {
            // The queue is never completed, so the loop waits forever; IsBackground keeps it from
            // holding the process open.
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public static void Run(Action<ScreenManager> test)
        {
            ExceptionDispatchInfo error = null;
            using ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    // Only the first test creates the game; later tests reuse it.
                    if (game == null)
                    {
                        game = new JungleBlocksGame();
                        game.RunOneFrame();
                    }
                    ScreenManager manager = game.Components.OfType<ScreenManager>().Single();
                    // Screens left by an earlier test are removed so each test starts with none.
                    foreach (GameScreen screen in manager.GetScreens()) manager.RemoveScreen(screen);
                    test(manager);
                }
                catch (Exception e)
                {
                    // Captured instead of thrown, since an exception escaping here would be
                    // unhandled on the worker and done would never be set.
                    error = ExceptionDispatchInfo.Capture(e);
                }
                // Set on both paths so Wait below always returns.
                done.Set();
            });
            done.Wait();
            // Rethrowing on the test's thread keeps the original stack trace; null means the test
            // passed.
            error?.Throw();
        }

        /// <summary>
        /// Each frame reports 16 ms elapsed and zero total time.
        /// </summary>
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        /// <summary>
        /// Four connected pads; the given pad has the buttons newly down.
        /// </summary>
        public static InputState Press(PlayerIndex pad, params Buttons[] buttons)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                // Last and current states are both empty for all four pads, so only the given
                // pad's buttons count as newly pressed.
                input.LastGamePadStates[i] = input.CurrentGamePadStates[i] = Pad();
            }
            input.CurrentGamePadStates[(int)pad] = Pad(buttons);
            return input;
        }

        /// <summary>
        /// Built through the constructor, which unlike a default state counts as connected.
        /// </summary>
        public static GamePadState Pad(params Buttons[] buttons) => new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);

        public static T Get<T>(object screen, string field) => (T)Field(screen, field).GetValue(screen);

        public static void Set(object screen, string field, object value) => Field(screen, field).SetValue(screen, value);

        /// <summary>
        /// Finds only non-public instance fields declared on the runtime type; a missing name gives
        /// null, and Get or Set then throw.
        /// </summary>
        static FieldInfo Field(object screen, string field) => screen.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
