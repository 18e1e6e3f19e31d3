using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using DrMazing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs a fresh Game1 with the pad stand-in as its input device and a script that plays it:
    /// each frame the script holds keys of the stand-in's key map, waits for what the screens show,
    /// and records or asserts. A script yields null to wait a frame, or a nested script.
    /// </summary>
    sealed class GameRun : DrawableGameComponent
    {
        static readonly HashSet<Keys> held = new HashSet<Keys>();
        readonly Stack<IEnumerator> steps = new Stack<IEnumerator>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        Exception failure;
        int draws;

        public readonly DisplayManager Display;

        GameRun(Game1 game, Func<GameRun, IEnumerable> script) : base(game)
        {
            Display = game.Components.OfType<DisplayManager>().Single();
            steps.Push(script(this).GetEnumerator());
        }

        /// <summary>
        /// Plays the script in a new game and rethrows what failed in it; quits: the game must end
        /// first. Run from a test, it runs that test again in a process of its own, as the program
        /// runs: a second game in one process crashes in GL once the first is gone.
        /// </summary>
        public static void Play(Func<GameRun, IEnumerable> script, bool quits = false, int arg = 0, [CallerMemberName] string test = null)
        {
            if (Environment.GetEnvironmentVariable("GAME_RUN") == null)
            {
                ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameRun).Assembly.Location + "\"") { RedirectStandardOutput = true, RedirectStandardError = true };
                start.Environment["GAME_RUN"] = test + " " + arg;
                using (Process child = Process.Start(start))
                {
                    var output = child.StandardOutput.ReadToEndAsync();
                    var error = child.StandardError.ReadToEndAsync();
                    bool ended = child.WaitForExit(120000);
                    if (!ended)
                        child.Kill(true);
                    child.WaitForExit();
                    Assert.True(ended && child.ExitCode == 0, (ended ? "" : "timed out\n") + error.Result + output.Result);
                    // The game's own catch blocks write what they caught and play on.
                    Assert.False(Regex.IsMatch(output.Result, @"Error|^\s+at ", RegexOptions.Multiline), "the game caught an error:\n" + output.Result);
                }
                return;
            }
            // The game keeps its state in statics, and DisplayManager.Initialize adds to them.
            DisplayManager.PreviousKeyStateMapping.Clear();
            DisplayManager.OldKeyPressMapping.Clear();
            DisplayManager.LivesMapping.Clear();
            Game1.ControllerMapping.Clear();
            LevelController.Content = null;
            Guide.IsTrialMode = true;
            held.Clear();
            Pads.ReadKeys = () => new KeyboardState(held.ToArray());
            GameRun run;
            using (Game1 game = new Game1())
            {
                // The script runs before the stand-in, so keys it holds reach the pads in the same frame.
                game.Components.Add(run = new GameRun(game, script));
                game.Components.Add(new Pads(game));
                game.Run();
            }
            if (run.failure != null)
                ExceptionDispatchInfo.Capture(run.failure).Throw();
            Assert.True(quits == run.steps.Count > 0, quits ? "the game did not quit" : "the game ended before the script");
        }

        /// <summary>The program of a test's own process: runs the test named in GAME_RUN.</summary>
        static int Main()
        {
            string[] run = Environment.GetEnvironmentVariable("GAME_RUN").Split(' ');
            MethodInfo test = typeof(JobTests).GetMethod(run[0]) ?? typeof(RuleTests).GetMethod(run[0]);
            try
            {
                test.Invoke(Activator.CreateInstance(test.DeclaringType), test.GetParameters().Length == 0 ? null : new object[] { int.Parse(run[1]) });
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return 1;
            }
        }

        public override void Update(GameTime gameTime)
        {
            try
            {
                while (steps.Count > 0 && !steps.Peek().MoveNext())
                    steps.Pop();
                if (steps.Count > 0 && steps.Peek().Current is IEnumerable nested)
                    steps.Push(nested.GetEnumerator());
            }
            catch (Exception e)
            {
                failure = e;
                steps.Clear();
            }
            if (steps.Count == 0)
                Game.Exit();
        }

        /// <summary>
        /// Counts the frames: SDL reads the pads once a frame, before the frame's updates, of which
        /// a slow machine runs several to catch up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            draws++;
        }

        public Screen[] Screens { get { return Display.GetScreens(); } }
        public Screen Top { get { return Screens.LastOrDefault(); } }
        public T Find<T>() where T : Screen { return Screens.OfType<T>().LastOrDefault(); }

        /// <summary>The live objects of the running level, by model name.</summary>
        public IGameObject2D Object(string modelName)
        {
            return LevelController.GameObjects.Find(x => x.ObjectSettings != null && x.ObjectSettings.ModelName == modelName);
        }

        /// <summary>Waits until the condition holds; fails with what the screens were after the time.</summary>
        public IEnumerable Until(Func<bool> condition, string what, double seconds = 15)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > end)
                    throw new TimeoutException(what + " did not happen; screens: " + string.Join(", ", Screens.Select(s => s.GetType().Name)));
                yield return null;
            }
        }

        public IEnumerable Wait(double milliseconds)
        {
            double end = clock.Elapsed.TotalMilliseconds + milliseconds;
            while (clock.Elapsed.TotalMilliseconds < end)
                yield return null;
        }

        /// <summary>
        /// Holds the keys for one frame's updates, then lets go long enough for the screens' 250 ms
        /// debounce: a longer hold may span a slow frame and count twice.
        /// </summary>
        public IEnumerable Press(params Keys[] keys)
        {
            yield return Hold(0, keys);
            yield return Wait(300);
        }

        /// <summary>Holds the keys for the time, and for one frame's updates at least.</summary>
        public IEnumerable Hold(double milliseconds, params Keys[] keys)
        {
            held.UnionWith(keys);
            int frame = draws;
            yield return Wait(milliseconds);
            while (draws == frame)
                yield return null;
            held.ExceptWith(keys);
        }

        /// <summary>Holds the keys until the condition holds.</summary>
        public IEnumerable HoldUntil(Func<bool> condition, string what, params Keys[] keys)
        {
            held.UnionWith(keys);
            yield return Until(condition, what);
            held.ExceptWith(keys);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
