/*
 * Drives the menus of the trial game through pad commands and checks what each screen prints and
 * which state it reaches: the label and title, every main-menu entry and its way back, options
 * saved to settings.sav and loaded at the next start, the help and tutorial pages, the credits
 * scroll and the buy screen. Each test runs its body through GameRun.Fresh so the game's statics
 * start as in a new process, and the options test chains three such runs over one shared home
 * folder.
 */
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Paipa;
using Xunit;

namespace GameTests
{
    public class MenuTests
    {
        [Fact]
        public void StartPlaysLabelThenTitleWaitsForStartThenMainMenu()
        {
            // The lambda must capture nothing: Fresh finds it by metadata token in a newly loaded
            // copy of the test assembly and calls it there.
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                // The GameRun constructor has already run one frame, so the label is drawn before
                // any wait.
                Assert.Equal(EGameStateRenderStatus.Visible, StateManager.GetState(EStates.Label).RenderStatus);
                run.Until(() => run.State == EStates.Intro, 10);
                Assert.Equal(EGameStateRenderStatus.Hidden, StateManager.GetState(EStates.Label).RenderStatus);
                run.Until(() => StateManager.GetState(EStates.Intro).InputStatus == EGameStateInputStatus.Active);
                Assert.Contains("Press Start", Drive.LastScreen(run));
                run.Do("wait 3");
                Assert.Equal(EStates.Intro, run.State);

                run.Do("Start").Reach(EStates.MainMenu);
                string menu = Drive.LastScreen(run);
                // In trial the list opens with Buy The Game above Play, and the whole
                // newline-joined order is checked.
                Assert.Contains("Buy The Game\nPlay\nOptions\nHow To Play\nScoreboard\nCredits\nExit", menu);
            }
            });
        }

        [Fact]
        public void MainMenuOpensEachScreenAndBGoesBack()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                // Trial: the cursor starts on "Buy The Game"; Options is two down.
                run.Do("DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A").Reach(EStates.OptionsMenu);
                Assert.Contains("Sound Volume", Drive.LastScreen(run));
                run.Do("B").Reach(EStates.MainMenu);

                // How To Play, Scoreboard (the buy screen in trial), Credits, Exit (the buy screen too).
                EStates[] screens = { EStates.HelpMenu, EStates.ExitScreen, EStates.Credits, EStates.ExitScreen };
                string[] texts = { "How to Play", "Buy the game", "Tomas Reinholt", "Buy the game" };
                // The cursor is back on the entry it left from, so each pass steps one further
                // down: How To Play, Scoreboard, Credits, Exit.
                for (int i = 0; i < screens.Length; i++)
                {
                    run.Do("DPadDown", "wait 0.3", "A").Reach(screens[i]);
                    Assert.Contains(texts[i], Drive.LastScreen(run));
                    run.Do("B").Reach(EStates.MainMenu);
                }

                // After the loop the cursor sits on Exit, the last entry, so one step up is
                // Credits.
                run.Do("DPadUp", "wait 0.3", "A").Reach(EStates.Credits);
                run.Do("B").Reach(EStates.MainMenu);
            }
            });
        }

        /// <summary>
        /// A fixed folder name under the temp path, so all three runs of the options test share one
        /// home and later runs read the settings the first one saved.
        /// </summary>
        const string OptionsHome = "game-tests-options";

        [Fact]
        public void OptionsChangeVolumesAndTogglesAndAreLoadedAtNextStart()
        {
            GameRun.Fresh(() => {
            string home = Path.Combine(Path.GetTempPath(), OptionsHome);
            // A folder left by an earlier run is removed so the first run starts from the
            // defaults.
            if (Directory.Exists(home))
                Directory.Delete(home, true);
            using (GameRun run = new GameRun(home))
            {
                run.ToMainMenu();
                run.Do("DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A").Reach(EStates.OptionsMenu);
                // A held direction steps the volume once a frame: sound 50 + 30 - 12, ambient 25 - 15.
                run.Do("DPadRight 0.5", "DPadLeft 0.2", "wait 0.3");
                // Do runs Round(seconds × 60) frames after a timed command: DPadLeft 0.25 gives 15
                // steps, as 0.5 and 0.2 above gave 30 and 12.
                run.Do("DPadDown", "wait 0.3", "DPadLeft 0.25", "wait 0.3");
                // The next two entries are toggles pressed with A; the asserts below expect the
                // tutorial and vibration both off.
                run.Do("DPadDown", "wait 0.3", "A", "wait 0.1");
                run.Do("DPadDown", "wait 0.3", "A", "wait 0.1");
                Assert.Equal(68, (int)Drive.Audio("SfxVolume"));
                Assert.Equal(10, (int)Drive.Audio("AmbientVolume"));
                // Category volume is the stored value over 100: 68 gives 0.68 and 10 gives 0.10,
                // compared to three decimals.
                Assert.Equal(0.68f, Drive.Volume((AudioCategory)Drive.Audio("SfxCategory")), 3);
                Assert.Equal(0.10f, Drive.Volume((AudioCategory)Drive.Audio("AmbientCategory")), 3);
                Assert.False(Tutorial.ShowTutorial);
                Assert.False(InputManager.UseVibration);
                run.Do("B").Reach(EStates.MainMenu);
                // Leaving the options with B writes exactly one settings.sav somewhere under the
                // home folder.
                Assert.Single(Directory.GetFiles(home, "settings.sav", SearchOption.AllDirectories));
            }
            });

            GameRun.Fresh(() => {
            using (GameRun run = new GameRun(Path.Combine(Path.GetTempPath(), OptionsHome)))
            {
                // A new Fresh run starts with the default 50; the saved 68 is in place once the
                // main menu is reached and half a second has passed.
                Assert.Equal(50, (int)Drive.Audio("SfxVolume"));
                run.ToMainMenu().Do("wait 0.5");
                Assert.Equal(68, (int)Drive.Audio("SfxVolume"));
                Assert.Equal(10, (int)Drive.Audio("AmbientVolume"));
                Assert.Equal(0.68f, Drive.Volume((AudioCategory)Drive.Audio("SfxCategory")), 3);
                Assert.Equal(0.10f, Drive.Volume((AudioCategory)Drive.Audio("AmbientCategory")), 3);
                Assert.False(Tutorial.ShowTutorial);
                Assert.False(InputManager.UseVibration);
            }
            });

            // A settings file cut short is passed over: the game starts with its defaults.
            GameRun.Fresh(() => {
            string home = Path.Combine(Path.GetTempPath(), OptionsHome);
            string settings = Directory.GetFiles(home, "settings.sav", SearchOption.AllDirectories)[0];
            string text = File.ReadAllText(settings);
            // Keeps only the first half of the file's characters, so it can no longer be read
            // whole.
            File.WriteAllText(settings, text.Substring(0, text.Length / 2));
            using (GameRun run = new GameRun(home))
            {
                run.ToMainMenu().Do("wait 0.5");
                Assert.Equal(50, (int)Drive.Audio("SfxVolume"));
                Assert.True(Tutorial.ShowTutorial);
            }
            Directory.Delete(home, true);
            });
        }

        [Fact]
        public void HowToPlayPagesWrapOverThirteenAndTutorialPageOpensDuringPlay()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                run.Do("DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A").Reach(EStates.HelpMenu);
                // Thirteen pages wrap both ways: left from 1 gives 13 and right from 13 gives 1.
                Assert.Contains("<< 1 / 13 >>", Drive.LastScreen(run));
                run.Do("DPadLeft", "wait 0.5");
                Assert.Contains("<< 13 / 13 >>", Drive.LastScreen(run));
                run.Do("DPadRight", "wait 0.5");
                Assert.Contains("<< 1 / 13 >>", Drive.LastScreen(run));
                run.Do("DPadRight", "wait 0.5");
                Assert.Contains("<< 2 / 13 >>", Drive.LastScreen(run));
                // The opening animation ends on the page's full size.
                Assert.Equal(1f, (float)Drive.Field(EStates.HelpMenu, "Scale"));
                run.Do("B").Reach(EStates.MainMenu);

                // The first game starts on the story page, and the tutorial opens its next page over the game.
                run.Do("DPadUp", "wait 0.3", "DPadUp", "wait 0.3", "A").Reach(EStates.HelpMenu);
                Assert.Equal(Tutorial.STORY_AND_MOTIVATION, (int)Drive.Field(EStates.HelpMenu, "currentScreen"));
                run.Do("wait 0.3", "B");
                // Waiting for JoinIn and then for any other state covers the whole join-in
                // countdown without knowing which state follows it.
                run.Until(() => run.State == EStates.JoinIn);
                run.Until(() => run.State != EStates.JoinIn);
                Assert.Equal(EStates.HelpMenu, run.State);
                Assert.Equal(Tutorial.SELECTOR_MOVING_AND_ROTATING, (int)Drive.Field(EStates.HelpMenu, "currentScreen"));
                // The tutorial page opened over the game pauses it until B closes the page.
                Assert.True(StateManager.GetState(EStates.Singleplayer).Paused);
                run.Do("wait 0.3", "B").Reach(EStates.Singleplayer);
                Assert.False(StateManager.GetState(EStates.Singleplayer).Paused);
            }
            });
        }

        [Fact]
        public void TutorialTurnedOnDuringPlayOpensTheHudPageOnceThereArePoints()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                // As after a first game, the tutorial is off.
                Tutorial.ShowTutorial = false;
                // With the tutorial off, StartGame goes straight into play without any help page.
                Drive.StartGame(run);
                Drive.ScoreBottomRow(run);
                // Pause menu, Options (two below "Buy The Game"), then "Show Tutorial".
                run.Do("Start", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A").Reach(EStates.OptionsMenu);
                // From Sound Volume two steps down reach Show Tutorial, and A turns it on.
                run.Do("DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A", "wait 0.1");
                Assert.True(Tutorial.ShowTutorial);
                run.Do("B").Reach(EStates.GameMenu);
                // B closes the pause menu; with points already scored, the HUD page opens within
                // five seconds.
                run.Do("B");
                run.Until(() => run.State == EStates.HelpMenu, 5);
                Assert.Equal(Tutorial.HUD_DESCRIPTION, (int)Drive.Field(EStates.HelpMenu, "currentScreen"));
            }
            });
        }

        [Fact]
        public void CreditsScrollOnTheirOwnAndByPadAndBReturns()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                for (int i = 0; i < 5; i++)
                    run.Do("DPadDown", "wait 0.3");
                run.Do("A").Reach(EStates.Credits);
                Assert.Contains("Tomas Reinholt", Drive.LastScreen(run));
                run.Do("wait 2");
                // After two idle seconds the credits have scrolled by themselves.
                int offset = (int)Drive.Field(EStates.Credits, "creditsOffsetY");
                Assert.True(offset > 0);
                // Holding down for 30 frames scrolls at least 100 further; holding up for 120
                // frames brings the offset back to 0 and not below.
                run.Do("DPadDown 0.5");
                Assert.True((int)Drive.Field(EStates.Credits, "creditsOffsetY") >= offset + 100);
                run.Do("DPadUp 2");
                Assert.Equal(0, (int)Drive.Field(EStates.Credits, "creditsOffsetY"));
                run.Do("B").Reach(EStates.MainMenu);
            }
            });
        }

        [Fact]
        public void BuyScreenInTrialShowsMarketplaceOnYAndExitsOnA()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                // Six steps from Buy The Game reach Exit, which in trial opens the buy screen.
                for (int i = 0; i < 6; i++)
                    run.Do("DPadDown", "wait 0.3");
                run.Do("A").Reach(EStates.ExitScreen);
                Assert.Contains("Buy the game", Drive.LastScreen(run));
                Assert.Contains("\nExit\n", Drive.LastScreen(run));

                // Y only prints the guide's marketplace line: the game stays in trial, on the buy
                // screen, with no exit requested.
                run.Do("Y", "wait 0.1");
                Assert.Contains("guide: marketplace for One", run.Output);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal(EStates.ExitScreen, run.State);
                Assert.False(run.ExitRequested);

                // A on the buy screen sets the game's exit request within 0.1 s.
                run.Do("A", "wait 0.1");
                Assert.True(run.ExitRequested);
            }
            });
        }
    }
}
