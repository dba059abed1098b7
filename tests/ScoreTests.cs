/*
 * Plays a full game through scripted controller input and checks that the final score is saved to
 * the highscores file and shown on the scoreboard in descending order. The test first marks the
 * game as purchased, sets the options, plays and scores, then ends the game through menu input
 * until it reaches the game over and scoreboard states. ScoreRow turns the text of the last screen
 * into rows, so the test can check each visible scoreboard page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Paipa;
using Xunit;

namespace GameTests
{
    public class ScoreTests
    {
        [Fact]
        public void FinishedGameScoreIsSavedAndListedBestFirstAmongSampleEntries()
        {
            GameRun.Fresh(() => {
            Guide.SetPurchasedForTest(true);
            using (GameRun run = new GameRun())
            {
                // Tutorial off through the options, so no tutorial page opens during the game.
                run.ToMainMenu();
                run.Do("DPadDown", "wait 0.3", "A").Reach(EStates.OptionsMenu);
                run.Do("DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A", "wait 0.1", "B").Reach(EStates.MainMenu);
                run.Do("DPadUp", "wait 0.3");
                Drive.Play(run);
                Drive.ScoreBottomRow(run);
                run.Do("Start", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A");
                run.Reach(EStates.GameOver).Do("A").Reach(EStates.Scoreboard);
                run.Do("wait 4");

                // Single() throws unless exactly one highscores.xml exists anywhere under the
                // run's home folder, so a missing or duplicate save also fails the test.
                string saved = File.ReadAllText(Directory.GetFiles(run.Home, "highscores.xml", SearchOption.AllDirectories).Single());
                Assert.Contains("<Gamer>Player1</Gamer>", saved);
                Assert.Contains("<Score>1400</Score>", saved);

                // Padded to 15 with the sample entries, the list opens on the last page, which holds
                // the new entry.
                ScoreRow[] page = ScoreRow.Read(run);
                // A page shows six rows, so the last page of 15 entries holds ranks 10 to 15.
                Assert.Equal(new[] { 10, 11, 12, 13, 14, 15 }, page.Select(r => r.Rank));
                Assert.Contains(page, r => r.Gamer == "Player1" && r.Score == 1400);
                // The new score ties with a sample entry at 1400, and both must appear on the
                // page.
                Assert.Contains(page, r => r.Gamer == "ItsaMeMario" && r.Score == 1400);
                // Checks that the scores are non-increasing; equal neighbours such as the two
                // 1400s still pass.
                Assert.Equal(page.Select(r => r.Score).OrderByDescending(x => x), page.Select(r => r.Score));

                // Moves the list back to its first page.
                run.Do("DPadUp 3", "wait 0.1");
                page = ScoreRow.Read(run);
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, page.Select(r => r.Rank));
                Assert.Equal(new uint[] { 11200, 9910, 9140, 8900, 7100, 6500 }, page.Select(r => r.Score));
                Assert.Equal("NeoGeoLover81", page[0].Gamer);
            }
            });
        }
    }

    /// <summary>One row of the scoreboard as printed: rank, gamer, score, date.</summary>
    class ScoreRow
    {
        public int Rank;
        public string Gamer;
        public uint Score;

        public static ScoreRow[] Read(GameRun run)
        {
            string[] lines = Drive.LastScreen(run).Split('\n');
            List<ScoreRow> rows = new List<ScoreRow>();
            int rank;
            // Rows start after the "Scoreboard" line and take four lines each: rank, gamer, score
            // and date. The loop stops at the first line that is not an integer or when fewer than
            // three lines remain.
            for (int i = Array.IndexOf(lines, "Scoreboard") + 1; i + 2 < lines.Length && int.TryParse(lines[i], out rank); i += 4)
                rows.Add(new ScoreRow { Rank = rank, Gamer = lines[i + 1], Score = uint.Parse(lines[i + 2]) });
            return rows.ToArray();
        }
    }
}
