/*
 * Checks the storage layer inside a fresh game run that has been driven to the main menu. The
 * first test sets all four storage request flags at once and checks, frame by frame, that each
 * frame clears exactly one of them in a fixed order. It then checks that a removed device leaves a
 * new save request pending. The second test writes and rewrites the highscore file with
 * XmlSerializer and triggers reloads, checking that entries on disk merge with the table in memory
 * without doubling and that only the best 100 stay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Paipa;
using Xunit;

namespace GameTests
{
    /// <summary>StorageManager's one request per frame, and the highscore table's merge on load.</summary>
    public class RulesStorageTests
    {
        [Fact]
        public void StorageServesOneRequestPerFrameInPriorityOrder()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                // Five frames past the menu give StorageManager time to hold a device; the
                // container paths below are read from it.
                run.ToMainMenu().Frames(5);
                Assert.NotNull(StorageManager.StorageDevice);
                string folder = StorageManager.StorageDevice.OpenContainer("PaipaStorage").Path;
                string highscores = Path.Combine(StorageManager.StorageDevice.OpenContainer("PaipaGame").Path, "highscores.xml");
                // Both files are deleted first, so any file found later can only have been written
                // by the requests served in this test.
                File.Delete(Path.Combine(folder, "settings.sav"));
                File.Delete(highscores);

                StorageManager.HighscoreLoadRequested = true;
                StorageManager.HighscoreSaveRequested = true;
                StorageManager.RequestLoadSettings = true;
                StorageManager.RequestSaveSettings = true;
                // Each row is the expected state of (save settings, load settings, highscore save,
                // highscore load) after one more frame. Save settings clears first, then load
                // settings, then highscore save, then highscore load, so each frame serves one
                // request.
                bool[][] after = {
                    new[] { false, true, true, true },
                    new[] { false, false, true, true },
                    new[] { false, false, false, true },
                    new[] { false, false, false, false } };
                foreach (bool[] left in after)
                {
                    run.Frames(1);
                    Assert.Equal(left, new[] { StorageManager.RequestSaveSettings, StorageManager.RequestLoadSettings,
                        StorageManager.HighscoreSaveRequested, StorageManager.HighscoreLoadRequested });
                    // settings.sav already exists after the first frame because saving settings is
                    // served first, and no later request removes it.
                    Assert.True(File.Exists(Path.Combine(folder, "settings.sav")));
                }
                Assert.True(File.Exists(highscores));

                // A removed device is dropped and saving stops: requests wait.
                run.Do("removestorage").Frames(3);
                Assert.Null(StorageManager.StorageDevice);
                Assert.False(StorageManager.UserWantsSaving);
                // A request made while no device is present is still set three frames later, so it
                // waits rather than being dropped.
                StorageManager.RequestSaveSettings = true;
                run.Frames(3);
                Assert.True(StorageManager.RequestSaveSettings);
                Assert.Null(StorageManager.StorageDevice);
            }
            });
        }

        [Fact]
        public void HighscoreLoadMergesSavedEntriesWithoutDoublingAndKeepsTheBest100()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu().Frames(5);
                HighscoreComponent table = HighscoreComponent.Global;
                string file = Path.Combine(StorageManager.StorageDevice.OpenContainer("PaipaGame").Path, "highscores.xml");
                XmlSerializer xml = new XmlSerializer(typeof(List<Highscore>));

                // The empty name is stored as "Player1", as the expected list below shows; the
                // three frames let the table save, so the file then holds just this entry.
                Highscore saved = table.SetNewScore(PlayerIndex.One, 400, "");
                run.Frames(3);
                List<Highscore> onDisk;
                using (FileStream s = File.OpenRead(file))
                    onDisk = (List<Highscore>)xml.Deserialize(s);
                Assert.Single(onDisk);

                // The hand-written entries share one time. Ann 500 goes above everything, Bob 400
                // ties with the saved 400, and Cid 100 goes below everything.
                DateTime t = new DateTime(2009, 5, 1, 12, 0, 0);
                onDisk.Insert(0, new Highscore { Gamer = "Ann", Score = 500, When = t });
                onDisk.Add(new Highscore { Gamer = "Bob", Score = 400, When = t });
                onDisk.Add(new Highscore { Gamer = "Cid", Score = 100, When = t });
                using (FileStream s = File.Create(file))
                    xml.Serialize(s, onDisk);

                // A score set but not yet saved when the load runs, as ScoreBoard does.
                table.SetNewScore(PlayerIndex.One, 300, "");
                table.userWantsToLoad_ = true;
                run.Frames(3);
                Highscore[] got = new Highscore[100];
                Assert.Equal(5, table.GetHighscores(got));
                // Trace: the file holds Player1 400, Ann, Bob and Cid (4), and the unsaved Player1
                // 300 makes 5. The saved 400 is not counted twice. Scores are in descending order,
                // and on the 400 tie the table's own entry comes before Bob.
                string[] want = { "Ann 500", "Player1 400", "Bob 400", "Player1 300", "Cid 100" };
                for (int i = 0; i < 5; i++)
                    Assert.Equal(want[i], got[i].Gamer + " " + got[i].Score);
                // The surviving 400 entry keeps the time returned by the first SetNewScore, so it
                // is the table's entry and not a copy read from the file.
                Assert.Equal(saved.When, got[1].When);
                using (FileStream s = File.OpenRead(file))
                    Assert.Equal(5, ((List<Highscore>)xml.Deserialize(s)).Count);

                // Loading the same file again adds nothing.
                table.userWantsToLoad_ = true;
                run.Frames(2);
                Assert.Equal(5, table.GetHighscores(got));

                // These hundred scores, 1000 to 1099 at distinct minutes, all beat the five in the
                // table, so the merge of 105 keeps just these: 1099 first and 1000 last.
                List<Highscore> many = new List<Highscore>();
                for (int i = 0; i < 100; i++)
                    many.Add(new Highscore { Gamer = "Dan", Score = (uint)(1000 + i), When = t.AddMinutes(i) });
                using (FileStream s = File.Create(file))
                    xml.Serialize(s, many);
                table.userWantsToLoad_ = true;
                run.Frames(2);
                Assert.Equal(100, table.GetHighscores(got));
                Assert.Equal(1099u, got[0].Score);
                Assert.Equal(1000u, got[99].Score);
            }
            });
        }
    }
}
