using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paipa;
using Xunit;

// The game and the stand-in keep their state in statics, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Runs the real Game1 as Program.Main makes it, through the stand-in's loop one frame at a
    /// time, with pad commands sent as a player types them, saving into its own temporary folder.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly Game1 Game;
        public readonly string Home;
        readonly StringWriter screen = new StringWriter();
        readonly TextWriter console = Console.Out;

        /// <summary>
        /// Runs the test body on fresh copies of the game and the stand-in, so their statics start
        /// as in a new process. The body is a lambda that captures nothing.
        /// </summary>
        public static void Fresh(Action body)
        {
            FreshContext context = new FreshContext();
            MethodBase method = context.LoadFromAssemblyPath(typeof(GameRun).Assembly.Location).ManifestModule.ResolveMethod(body.Method.MetadataToken);
            object target = method.IsStatic ? null : method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public).GetValue(null);
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        sealed class FreshContext : AssemblyLoadContext
        {
            // Not collectible: XmlSerializer's generated code may not reference a collectible one.
            public FreshContext() : base(false) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool own = name.Name == "Game" || name.Name == "Microsoft.Xna.Framework";
                return own ? LoadFromAssemblyPath(path) : null;
            }
        }

        public GameRun(string home = null)
        {
            Home = home ?? Directory.CreateTempSubdirectory("game-tests").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Console.SetOut(screen);
            Game = new Game1();
            Game.Tick();
        }

        /// <summary>What the stand-in printed so far: screen text, cues and guide lines.</summary>
        public string Output { get { return screen.ToString(); } }

        public EStates State { get { return StateManager.GetCurrentState(); } }

        public bool ExitRequested
        {
            get { return (bool)typeof(Microsoft.Xna.Framework.Game).GetField("exitRequested", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        /// <summary>Sends each command, then runs the frames it takes.</summary>
        public GameRun Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                InputCommands.Enqueue(command);
                string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                double seconds;
                int frames = words.Length > 1 && double.TryParse(words[words.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)
                    ? Math.Max(1, (int)Math.Round(seconds * 60)) : 1;
                Frames(frames);
            }
            return this;
        }

        public GameRun Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.Tick();
            return this;
        }

        /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
        public GameRun Until(Func<bool> condition, double seconds = 30)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < seconds * 60, "condition not reached within " + seconds + " s; state " + State);
                Game.Tick();
            }
            return this;
        }

        /// <summary>Waits for the state, then for its fade in to end so it takes input.</summary>
        public GameRun Reach(EStates state, double seconds = 30)
        {
            Until(() => State == state && !StateManager.EnteringState && !StateManager.ExitingState, seconds);
            return Frames(2);
        }

        /// <summary>From the label through the title to the main menu, ready for input.</summary>
        public GameRun ToMainMenu()
        {
            Until(() => StateManager.GetState(EStates.Intro).InputStatus == EGameStateInputStatus.Active);
            Do("Start");
            return Reach(EStates.MainMenu);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Game.Dispose();
        }
    }
}
