using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Paipa;
using Xunit;

namespace GameTests
{
    /// <summary>Steps several tests share: getting into a game, laying out a joinable row, reading internals.</summary>
    static class Drive
    {
        /// <summary>From the label to a running game: main menu, Play, the tutorial's pages if shown, the countdown.</summary>
        public static void StartGame(GameRun run)
        {
            run.ToMainMenu();
            // In trial the menu opens on "Buy The Game", one above "Play".
            if (Guide.IsTrialMode)
                run.Do("DPadDown", "wait 0.3");
            Play(run);
        }

        /// <summary>
        /// From the main menu with "Play" selected into a running game, whose board is then laid out
        /// as LayQuietBoard says, so no chance join (and no tutorial page it brings) gets in the way.
        /// </summary>
        public static void Play(GameRun run)
        {
            bool tutorial = Tutorial.ShowTutorial;
            run.Do("A");
            if (tutorial)
                run.Reach(EStates.HelpMenu).Do("wait 0.3", "B");
            run.Until(() => run.State == EStates.JoinIn);
            run.Until(() => run.State != EStates.JoinIn);
            // The tutorial opens its first page as soon as play starts.
            if (run.State == EStates.HelpMenu)
                run.Do("wait 0.3", "B");
            run.Reach(EStates.Singleplayer);
            LayQuietBoard(run);
        }

        public static Board Board()
        {
            GameState play = StateManager.GetState(EStates.Singleplayer);
            return ((List<Board>)play.GetType().GetField("Boards").GetValue(play))[0];
        }

        /// <summary>
        /// Lays the board out so that nothing joins: every piece a vertical straight pipe, except the
        /// bottom row's pieces 1 to 6, which lie flat. Turning piece (0,0) flat then joins the
        /// bottom row from the left connector to the right one.
        /// </summary>
        public static Board LayQuietBoard(GameRun run)
        {
            RulesPlay.Lay(run, Board(), "|------");
            return Board();
        }

        /// <summary>On the quiet board, joins the bottom row with A on piece (0,0) and waits until it is scored.</summary>
        public static void ScoreBottomRow(GameRun run)
        {
            run.Do("wait 1", "A");
            run.Until(() => LevelManager.PlayerData.TotalPoints > 0);
        }

        /// <summary>A static field of the game's internal AudioManager.</summary>
        public static object Audio(string field)
        {
            return typeof(StateManager).Assembly.GetType("Paipa.AudioManager").GetField(field).GetValue(null);
        }

        public static float Volume(AudioCategory category)
        {
            return (float)typeof(AudioCategory).GetProperty("Volume", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(category);
        }

        public static bool IsPaused(AudioCategory category)
        {
            return (bool)typeof(AudioCategory).GetProperty("IsPaused", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(category);
        }

        /// <summary>A field of a game state's (internal) class, public or not.</summary>
        public static object Field(EStates state, string name)
        {
            GameState s = StateManager.GetState(state);
            return s.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(s);
        }

        /// <summary>The text of the last screen printed.</summary>
        public static string LastScreen(GameRun run)
        {
            string output = run.Output;
            int at = output.LastIndexOf("-- ");
            return at < 0 ? "" : output.Substring(at);
        }
    }
}
