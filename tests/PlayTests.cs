/*
 * Plays whole games through pad commands and checks the board, scoring, the pause menu, both ways
 * a game ends, and how unplugging the pad or signing out interrupts play. Games are entered
 * through Drive, which lays a board where nothing joins until piece (0,0) is turned flat, so
 * scores, water and cues come only from the steps each test takes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Paipa;
using Xunit;

namespace GameTests
{
    public class PlayTests
    {
        [Fact]
        public void GameBuildsBoardRotatesPiecesAndScoresAJoinedRow()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Drive.StartGame(run);
                Board board = Drive.Board();
                // Seven columns by six rows give 42 pieces, with one left and one right connector
                // per row.
                Assert.Equal(42, board.pipes.Count);
                Assert.Equal(7, board.ColPipes);
                Assert.Equal(6, board.RowPipes);
                Assert.Equal(6, board.connectors[0].Length);
                Assert.Equal(6, board.connectors[1].Length);
                Assert.All(board.connectors[0], c => Assert.Equal(EPipeType.LeftConnector, c.PipeType));
                Assert.All(board.connectors[1], c => Assert.Equal(EPipeType.RightConnector, c.PipeType));

                run.Do("wait 10");
                int water = LevelManager.PlayerData.WaterLevel;
                // The water rises about one level a second, so ten seconds give 9 to 11, and with
                // nothing joined there are no points.
                Assert.InRange(water, 9, 11);
                Assert.Equal(0u, LevelManager.PlayerData.TotalPoints);

                // X turns the piece under the cursor left, A turns it right.
                Piece above = board.GetPieceFromList(0, 1);
                // The cursor starts on piece (0,0); one step up reaches (0,1), and turning that
                // piece leaves the board unjoined.
                run.Do("DPadUp", "wait 0.3", "X", "wait 0.3");
                Assert.Equal(MathHelper.Pi, above.targetRotation.Z, 3);
                Assert.Equal(0u, LevelManager.PlayerData.TotalPoints);

                run.Do("DPadDown", "wait 0.3");
                water = LevelManager.PlayerData.WaterLevel;
                run.Do("A", "wait 0.1");
                // A turns (0,0) flat at target rotation 0, which joins the bottom row.
                Assert.Equal(0f, board.GetPieceFromList(0, 0).targetRotation.Z, 3);

                // The joined row of seven 100 point pieces scores at multiplier 2 and drains 7.
                run.Until(() => LevelManager.PlayerData.TotalPoints > 0, 5);
                // Seven pieces × 100 points × 2 = 1400; the water range allows for one rise during
                // the wait.
                Assert.Equal(1400u, LevelManager.PlayerData.TotalPoints);
                Assert.InRange(LevelManager.PlayerData.WaterLevel, water - 7, water - 6);
                Assert.Contains("cue row_connected", run.Output);
                Assert.Contains("cue water_drain_small", run.Output);
                // The row's pieces were taken away and new ones fall in.
                Assert.Equal(42, board.pipes.Count);
                Assert.All(board.pipes, p => Assert.False(p.ToBeRemoved));
            }
            });
        }

        [Fact]
        public void PauseMenuResumesAndAbandonsToGameOver()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Drive.StartGame(run);
                // Start opens the pause menu, and while it is open the water stays put for three
                // seconds.
                run.Do("Start", "wait 0.1");
                Assert.Equal(EStates.GameMenu, run.State);
                Assert.Contains("Abandon game", Drive.LastScreen(run));
                int water = LevelManager.PlayerData.WaterLevel;
                run.Do("wait 3");
                Assert.Equal(water, LevelManager.PlayerData.WaterLevel);

                // In trial the menu opens on "Buy The Game"; "Resume" is next.
                run.Do("DPadDown", "wait 0.3", "A", "wait 0.1");
                Assert.Equal(EStates.Singleplayer, run.State);
                run.Do("wait 3");
                Assert.True(LevelManager.PlayerData.WaterLevel > water);

                // Three steps down from Buy The Game pass Resume and Options to reach Abandon
                // game.
                run.Do("Start", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "DPadDown", "wait 0.3", "A");
                run.Reach(EStates.GameOver);
                Assert.True(LevelManager.GameFinished);
                Assert.Contains("Game Over", Drive.LastScreen(run));
            }
            });
        }

        [Fact]
        public void GameEndsWhenWaterPassesTopThenMainMenuInTrialOrScoreboardWhenBought()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Drive.StartGame(run);
                // Up to 120 s for the water to reach 100, and the game must still be running
                // there.
                run.Until(() => LevelManager.PlayerData.WaterLevel == 100, 120);
                Assert.Equal(EStates.Singleplayer, run.State);
                // The next rise, a second later, passes the top and ends the game.
                run.Until(() => LevelManager.PlayerData.Lost, 1.1);
                // Lost is set while the level still reads 100: it is not pushed above the top.
                Assert.Equal(100, LevelManager.PlayerData.WaterLevel);
                run.Reach(EStates.GameOver, 3);
                Assert.Contains("cue game_lose", run.Output);
                Assert.Contains("0 Points!", Drive.LastScreen(run));
                run.Do("A").Reach(EStates.MainMenu);

                // The second round runs as the bought game, which ends on the scoreboard instead
                // of the main menu.
                Guide.SetPurchasedForTest(true);
                run.Do("wait 0.3");
                // Play expects the main menu with Play selected, so StartGame's trial step is not
                // taken.
                Drive.Play(run);
                Drive.ScoreBottomRow(run);
                // Scoring first gives a points screen rather than 0 Points; the water then ends
                // the game within 120 s, and Reach waits out its fade.
                run.Until(() => run.State == EStates.GameOver, 120).Reach(EStates.GameOver);
                Assert.Contains("You've scored", Drive.LastScreen(run));
                run.Do("A", "wait 0.1");
                // Only 0.1 s after A, the transition's target is checked rather than the current
                // state.
                Assert.Equal(EStates.Scoreboard, StateManager.ToState);
            }
            });
        }

        [Fact]
        public void UnpluggedControllerHoldsGameUntilPluggedBackAndBackLeavesToMainMenu()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Drive.StartGame(run);
                run.Do("disconnect", "wait 0.1");
                // Unplugging the pad swaps play for the connect overlay, and the water holds while
                // it is shown.
                Assert.Equal(EStates.ConnectController, run.State);
                Assert.Contains("Please connect\nyour controller.", Drive.LastScreen(run));
                int water = LevelManager.PlayerData.WaterLevel;
                run.Do("wait 3");
                Assert.Equal(water, LevelManager.PlayerData.WaterLevel);

                run.Do("connect", "wait 0.1");
                Assert.Equal(EStates.Singleplayer, run.State);
                run.Do("wait 2");
                Assert.True(LevelManager.PlayerData.WaterLevel > water);

                // The overlay reads the unplugged pad, so its Back can only be a press made as the
                // pad is pulled out.
                run.Do("B", "disconnect", "wait 0.1");
                run.Reach(EStates.MainMenu);
                // Leaving from the overlay hides the game instead of resuming it.
                Assert.Equal(EGameStateRenderStatus.Hidden, StateManager.GetState(EStates.Singleplayer).RenderStatus);
            }
            });
        }

        [Fact]
        public void GamerSigningOutInPlayGetsDialogAndAReturnsToMainMenu()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Drive.StartGame(run);
                // Signing out hides the game behind a dialog, and A on it returns to the main
                // menu.
                run.Do("signout").Reach(EStates.SignedOut);
                Assert.Contains("The current gamer\nhas signed out.", Drive.LastScreen(run));
                Assert.Equal(EGameStateRenderStatus.Hidden, StateManager.GetState(EStates.Singleplayer).RenderStatus);
                run.Do("A").Reach(EStates.MainMenu);
            }
            });
        }
    }
}
