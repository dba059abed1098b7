/*
 * Tests the right-stick gestures that free a locked piece. Each test puts a tool on the piece at
 * (0,0) or (0,1) of a laid board and feeds GameRun commands such as "RightThumbstickDown 0.3" and
 * "wait 2.5". It then checks the tool's progress counter, its Alpha, the cues in run.Output and
 * the points added on release. The first four tests start as purchased; the last starts as a
 * trial, where the gesture is refused and a dialog shows instead.
 */
using Paipa;
using Xunit;

namespace GameTests
{
    /// <summary>Right-stick gestures that free a locked piece, and their refusal in trial.</summary>
    public class RulesToolsTests
    {
        [Fact]
        public void LubeNeedsThirtyFramesOfDownAndItsChargeLapsesAfterTwoSeconds()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run, true);
                Piece p = RulesPlay.Lay(run, b)[0, 0];
                p.tool.currentTool = ETools.Lube;

                // A locked piece does not turn.
                run.Do("A").Frames(1);
                Assert.Contains("cue piece_locked", run.Output);
                Assert.True(p.bFinishedRotating);

                // 0.3 s of Down counts 18 frames (60 per second), and Alpha falls to 1 − 18/30 =
                // 0.4.
                run.Do("RightThumbstickDown 0.3");
                Assert.Equal(18, p.tool.Lube);
                Assert.Equal(0.4f, p.tool.Alpha, 3);
                // After 2.5 s with no push the charge is gone: the counter is back to 0 and Alpha
                // is back to 1, while the lube stays on the piece.
                run.Do("wait 2.5");
                Assert.Equal(0, p.tool.Lube);
                Assert.Equal(1f, p.tool.Alpha);
                Assert.Equal(ETools.Lube, p.tool.currentTool);

                // 0.48 s is short of thirty frames, so the lube stays until the next push adds the
                // rest.
                run.Do("RightThumbstickDown 0.48");
                Assert.Equal(ETools.Lube, p.tool.currentTool);
                run.Do("RightThumbstickDown");
                Assert.Equal(ETools.None, p.tool.currentTool);
                Assert.Equal(2, run.Output.Split("cue tool_lube").Length - 1);
                Assert.Contains("cue piece_released", run.Output);
                // A freed lube piece adds 50 points.
                Assert.Equal(50u, LevelManager.PlayerData.TotalPoints);

                // Once freed, the piece turns on A.
                run.Do("A").Frames(1);
                Assert.False(p.bFinishedRotating);
            }
            });
        }

        [Fact]
        public void HammerStrikesEachTimeTheStickLeavesNeutral()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run, true);
                Piece p = RulesPlay.Lay(run, b)[0, 0];
                p.tool.currentTool = ETools.Hammer;
                // A stick left alone strikes nothing, and one held pushed strikes once.
                run.Do("wait 0.5");
                Assert.Equal(0, p.tool.Hammer);
                run.Do("RightThumbstickUp 0.5");
                // Holding the stick up for half a second counts a single strike.
                Assert.Equal(1, p.tool.Hammer);
                run.Do("wait 0.1", "RightThumbstickDown 0.1", "wait 0.1");
                Assert.Equal(ETools.Hammer, p.tool.currentTool);
                Assert.Equal(2, p.tool.Hammer);
                // Two strikes leave Alpha at 1 − 2/3, so the third strike frees the piece.
                Assert.Equal(1f / 3f, p.tool.Alpha, 3);
                run.Do("RightThumbstickLeft");
                Assert.Equal(ETools.None, p.tool.currentTool);
                Assert.Contains("cue tool_hammer", run.Output);
                // A freed hammer piece adds 60 points.
                Assert.Equal(60u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }

        [Fact]
        public void ClothWipesLeftDownRightDownLeftOrItsMirror()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run, true);
                Piece[,] g = RulesPlay.Lay(run, b);
                g[0, 0].tool.currentTool = ETools.Cloth;
                g[0, 1].tool.currentTool = ETools.Cloth;

                // Left, Down, Right counts 3 of the 5 steps, so Alpha is 1 − 3/5 = 0.4.
                run.Do("RightThumbstickLeft 0.1", "RightThumbstickDown 0.1", "RightThumbstickRight 0.1");
                Assert.Equal(ETools.Cloth, g[0, 0].tool.currentTool);
                Assert.Equal(3, g[0, 0].tool.Cloth);
                Assert.Equal(0.4f, g[0, 0].tool.Alpha, 3);
                run.Do("RightThumbstickDown 0.1", "RightThumbstickLeft 0.1");
                Assert.Equal(ETools.None, g[0, 0].tool.currentTool);
                // A freed cloth piece adds 70 points.
                Assert.Equal(70u, LevelManager.PlayerData.TotalPoints);

                b.CurrentPosition.Y = 1;
                // The mirrored gesture, starting to the right, is done on the second piece; moving
                // the cursor to row 1 makes it the target.
                run.Do("wait 0.1", "RightThumbstickRight 0.1", "RightThumbstickDown 0.1", "RightThumbstickLeft 0.1", "RightThumbstickDown 0.1");
                Assert.Equal(ETools.Cloth, g[0, 1].tool.currentTool);
                run.Do("RightThumbstickRight 0.1");
                Assert.Equal(ETools.None, g[0, 1].tool.currentTool);
                Assert.Contains("cue tool_cloth", run.Output);
                Assert.Equal(140u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }

        [Fact]
        public void WrenchTurnsFromNeutralToNeutralAndForgetsAfterTwoSeconds()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run, true);
                Piece[,] g = RulesPlay.Lay(run, b);
                g[0, 0].tool.currentTool = ETools.Wrench;
                g[0, 1].tool.currentTool = ETools.Wrench;

                // Held too long on Down: the turn so far is forgotten.
                run.Do("RightThumbstickRight 0.1", "RightThumbstickDown 2.5", "RightThumbstickLeft 0.1", "wait 0.1");
                Assert.Equal(ETools.Wrench, g[0, 0].tool.currentTool);

                // Right, Down, Left, and then the return to neutral during the wait, frees the
                // piece.
                run.Do("RightThumbstickRight 0.1", "RightThumbstickDown 0.1", "RightThumbstickLeft 0.1");
                Assert.Equal(ETools.Wrench, g[0, 0].tool.currentTool);
                run.Do("wait 0.1");
                Assert.Equal(ETools.None, g[0, 0].tool.currentTool);
                // A freed wrench piece adds 80 points.
                Assert.Equal(80u, LevelManager.PlayerData.TotalPoints);

                b.CurrentPosition.Y = 1;
                // The turn in the other direction frees the second piece too, for 160 in all.
                run.Do("RightThumbstickLeft 0.1", "RightThumbstickDown 0.1", "RightThumbstickRight 0.1", "wait 0.1");
                Assert.Equal(ETools.None, g[0, 1].tool.currentTool);
                Assert.Contains("cue tool_wrench", run.Output);
                Assert.Equal(160u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }

        [Fact]
        public void TrialShowsTheHintButNeverFreesAPiece()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                Piece p = RulesPlay.Lay(run, b)[0, 0];
                p.tool.currentTool = ETools.Hammer;
                run.Do("wait 1");
                // In trial the hammer counts no strike and plays no cue; the tool dialog opens
                // instead.
                Assert.Equal(ETools.Hammer, p.tool.currentTool);
                Assert.Equal(0, p.tool.Hammer);
                Assert.DoesNotContain("cue tool_hammer", run.Output);
                Assert.True(AnimationManager.TrialToolDialogOpen);
                // Y on the dialog opens the marketplace guide for player One.
                run.Do("Y").Frames(1);
                Assert.Contains("guide: marketplace for One", run.Output);
                Assert.Equal(0u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }
    }
}
