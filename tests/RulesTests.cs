/*
 * Tests board rules in a seeded single-player game. RulesPlay.Start reaches play with the tutorial
 * off and a fixed Random seed. RulesPlay.Lay then overwrites every piece's type, turn, position
 * and timers so that the board counts as settled on the next frame. Each test advances frames and
 * checks which pieces are marked, how they vanish, where survivors land and what is scored.
 * Scoring, pressure, water and alarm are read from shared static state (LevelManager.PlayerData,
 * Renderer) and cues from run.Output.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paipa;
using Xunit;

namespace GameTests
{
    /// <summary>Rows, loops, the drop of pieces above removed ones and what a cleared row scores.</summary>
    public class RulesBoardTests
    {
        [Fact]
        public void WindingRowFromLeftToRightConnectorIsRemovedAndColumnsDrop()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                // The last string is row y=0. The path runs from (0,0) '-' through the J at (1,0),
                // up the '|' at (1,1), to the 7 and L of row 2 and the F at (0,3), then right
                // along row 3 to x=6: 12 pieces in all.
                Piece[,] old = RulesPlay.Lay(run, b,
                    "F------",
                    "L7|||||",
                    "|||||||",
                    "-J|||||");
                // A piece that came in carrying a wrench is worth 500 when cleared.
                old[4, 3].Points = 500;
                int[][] path = { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 1, 1 }, new[] { 1, 2 }, new[] { 0, 2 }, new[] { 0, 3 },
                    new[] { 1, 3 }, new[] { 2, 3 }, new[] { 3, 3 }, new[] { 4, 3 }, new[] { 5, 3 }, new[] { 6, 3 } };

                // A single frame is enough for the whole path to be marked, because Lay left the
                // board settled.
                run.Frames(1);
                int marked = 0;
                foreach (Piece p in b.pipes)
                    if (p.ToBeRemoved) marked++;
                Assert.Equal(path.Length, marked);
                foreach (int[] c in path)
                    Assert.True(old[c[0], c[1]].ToBeRemoved, "path piece " + c[0] + "," + c[1] + " not taken");
                Assert.Contains("cue row_connected", run.Output);

                // One piece of the row goes per interval, in the order of the path.
                run.Until(() => !old[0, 0].Visible, 3);
                Assert.True(old[1, 0].Visible && old[6, 3].Visible);
                run.Until(() => !old[1, 0].Visible, 1);
                Assert.True(old[1, 1].Visible);

                // Waits until the board has settled again: every piece is visible and done moving,
                // and none is still marked.
                run.Until(() => b.pipes.TrueForAll(p => p.Visible && p.bFinishedMoving && !p.ToBeRemoved), 5);
                // Survivors drop by the removed pieces under them; removed pieces come back on top.
                int[][] landing = {
                    new[] { 3, 0, 4, 5, 1, 2 },
                    new[] { 2, 3, 4, 5, 0, 1 },
                    new[] { 0, 1, 2, 5, 3, 4 } };
                for (int x = 0; x < 7; x++)
                    for (int y = 0; y < 6; y++)
                    {
                        int want = landing[Math.Min(x, 2)][y];
                        Assert.True(want == old[x, y].rasterPosition.Y, "piece from " + x + "," + y + " at row " + old[x, y].rasterPosition.Y + ", expected " + want);
                        Assert.Equal(x, old[x, y].rasterPosition.X);
                        // Lay places row y at y*BoardScale.Y+BoardPosition.Y, so this run expects
                        // a scale of 17 and an offset of 7: row 5 sits at 92.
                        Assert.Equal(want * 17f + 7f, old[x, y].Position.Y, 3);
                        // The board's cell lookup returns the same object at its new row, so the
                        // list follows the drop.
                        Assert.Same(old[x, y], b.GetPieceFromList(x, want));
                    }
                Assert.Contains("Spiffing!", run.Output);
                // 11 pieces of 100 and one of 500 at the 4x tier; 11 + 5 drained from the water.
                Assert.Equal(16, LevelManager.PlayerData.WaterLevelToDecrease);
                // (11×100 + 500) × 4 = 6400.
                Assert.Equal(6400u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }

        [Fact]
        public void RowIsTakenOnlyWhenClosedAndSettled()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                // The '|' at (3,2) breaks the horizontal row at y=2; rows 0 and 1 are all
                // vertical.
                Piece[,] old = RulesPlay.Lay(run, b,
                    "---|---",
                    "|||||||",
                    "|||||||");
                run.Frames(30);
                Assert.True(b.pipes.TrueForAll(p => !p.ToBeRemoved), "a broken row was taken");
                // Water reaches x=0 and x=2 but not x=4, so the connection stops at the broken
                // piece.
                Assert.True(old[0, 2].bConnectedToSource && old[2, 2].bConnectedToSource && !old[4, 2].bConnectedToSource);

                // Moves the cursor onto the breaking piece and turns it a quarter turn, which
                // makes it horizontal and closes the row.
                b.CurrentPosition.X = 3;
                b.CurrentPosition.Y = 2;
                b.RotateRightCurrentPiece(0);
                run.Frames(1);
                Assert.False(old[3, 2].bFinishedRotating);
                // While the piece is still turning, the closed row is not taken.
                Assert.True(b.pipes.TrueForAll(p => !p.ToBeRemoved), "a row was taken while its piece turned");
                // The row is taken one frame after the turn finishes, and only row 2: the '|'
                // above it at (3,3) stays.
                run.Until(() => old[3, 2].bFinishedRotating, 1).Frames(1);
                for (int x = 0; x < 7; x++)
                    Assert.True(old[x, 2].ToBeRemoved, "row piece " + x + " not taken");
                Assert.False(old[3, 3].ToBeRemoved);
                Assert.DoesNotContain("Combo!", run.Output);
            }
            });
        }

        [Fact]
        public void LoopIsRemovedAsRecursiveAnomaly()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                // F (2,2), 7 (3,2), L (2,1) and J (3,1) join their ends into a closed square that
                // touches neither side of the board.
                Piece[,] old = RulesPlay.Lay(run, b,
                    "||F7|||",
                    "||LJ|||",
                    "|||||||");
                run.Frames(1);
                int marked = 0;
                foreach (Piece p in b.pipes)
                    if (p.ToBeRemoved) marked++;
                Assert.Equal(4, marked);
                Assert.True(old[2, 1].ToBeRemoved && old[3, 1].ToBeRemoved && old[2, 2].ToBeRemoved && old[3, 2].ToBeRemoved);
                Assert.True(Tutorial.FirstRecursiveAnomaly);
                Assert.Contains("Recursive Anomaly!", run.Output);

                run.Until(() => !old[2, 1].Visible, 3);
                run.Until(() => b.pipes.TrueForAll(p => p.Visible && p.bFinishedMoving && !p.ToBeRemoved), 5);
                // Column 2 lost rows 1 and 2, so row 0 stays, row 3 drops to 1, and the removed
                // pieces take 4 and 5. In column 3, row 5 drops to 3.
                Assert.Equal(0, old[2, 0].rasterPosition.Y);
                Assert.Equal(1, old[2, 3].rasterPosition.Y);
                Assert.Equal(3, old[3, 5].rasterPosition.Y);
                Assert.Equal(4, old[2, 1].rasterPosition.Y);
                Assert.Equal(5, old[3, 2].rasterPosition.Y);
                // The four pieces carry 400, and the total is twice that.
                Assert.Equal(800u, LevelManager.PlayerData.TotalPoints);
            }
            });
        }

        [Fact]
        public void ComboRowLowersPressureAndDoublesPiecePoints()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                Piece[,] old = RulesPlay.Lay(run, b,
                    "-------");
                // Pressure 5 with 9000 level points sets up both the drop in pressure and the
                // clearing of level points checked below.
                LevelManager.PlayerData.PressureLevel = 5;
                LevelManager.PlayerData.LevelPoints = 9000;
                // The board settles on this frame, so the row closes within half a second of it.
                b.AllFinishedMoving = false;
                run.Frames(1);
                Assert.True(b.NoActionsTimer > 0.9f);
                Assert.True(old[0, 0].ToBeRemoved);
                Assert.Contains("Combo!", run.Output);
                Assert.Contains("cue combo", run.Output);
                // The combo lowers pressure from 5 to 2 and doubles each row piece from 100 to
                // 200.
                Assert.Equal(2, LevelManager.PlayerData.PressureLevel);
                Assert.Equal(200u, old[3, 0].Points);
                // ComboRow is reset once the marked row has taken its bonus.
                Assert.True(b.ComboRow == false, "the combo flag outlives its row");

                run.Until(() => b.pipes.TrueForAll(p => p.Visible && p.bFinishedMoving && !p.ToBeRemoved), 5);
                // The level points were cleared by the combo, so 10000 for pressure 2 is not reached.
                Assert.Equal(2, LevelManager.PlayerData.PressureLevel);
                // 7 pieces of 200 (doubled) at the 2x tier.
                Assert.Equal(2800u, LevelManager.PlayerData.TotalPoints);
                // Level points equal the row's points alone, so the 9000 set above were cleared
                // before the row was scored.
                Assert.Equal(2800u, LevelManager.PlayerData.LevelPoints);
            }
            });
        }

        [Fact]
        public void ToolsComeInByLevelAndRaiseClearPoints()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                int[] levels = { 6, 7, 14, 21, 28 };
                // The point values are indexed by the tool's enum value: None 100, Lube 500,
                // Hammer 200, Cloth 300, Wrench 400.
                uint[] points = { 100, 500, 200, 300, 400 };
                for (int i = 0; i < levels.Length; i++)
                {
                    LevelManager.PlayerData.Level = levels[i];
                    HashSet<ETools> seen = new HashSet<ETools>();
                    // Ten rebuilds at each level let every tool allowed there appear at least
                    // once; the seeded Random makes the draws repeat.
                    for (int k = 0; k < 10; k++)
                    {
                        b.BuildBoard();
                        foreach (Piece p in b.pipes)
                        {
                            seen.Add(p.tool.currentTool);
                            Assert.Equal(points[(int)p.tool.currentTool], p.Points);
                        }
                    }
                    // None, then Lube from 7, Hammer from 14, Cloth from 21, Wrench from 28.
                    Assert.Equal(i + 1, seen.Count);
                    Assert.Contains(new[] { ETools.None, ETools.Lube, ETools.Hammer, ETools.Cloth, ETools.Wrench }[i], seen);
                }
            }
            });
        }

        [Fact]
        public void TwoRowsClosingTogetherAreBothRemoved()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                Piece[,] old = RulesPlay.Lay(run, b,
                    "-------",
                    "-------");
                run.Frames(1);
                // One row is taken at a time; the other waits until the first is cleared.
                Assert.True(old[0, 0].ToBeRemoved && !old[0, 1].ToBeRemoved);
                // Once all is settled, rows 2 to 5 have dropped by two, and both cleared rows are
                // back in rows 4 and 5.
                run.Do("wait 7");
                Assert.True(b.pipes.TrueForAll(p => p.Visible && p.bFinishedMoving));
                for (int x = 0; x < 7; x++)
                {
                    Assert.True(!old[x, 0].ToBeRemoved && !old[x, 1].ToBeRemoved, "a piece of column " + x + " stays marked for removal");
                    for (int y = 2; y < 6; y++)
                        Assert.Equal(y - 2, old[x, y].rasterPosition.Y);
                    Assert.True(old[x, 0].rasterPosition.Y >= 4 && old[x, 1].rasterPosition.Y >= 4);
                }
            }
            });
        }

        [Fact]
        public void AlarmAboveEightyMakesEveryRowAnEmergencyDrainageOfThirty()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                RulesPlay.Lay(run, b);
                // Water rise is paused so the water levels set by hand stay put.
                LevelManager.PauseWaterLevelIncrease = true;
                LevelManager.PlayerData.WaterLevel = 80;
                run.Frames(1);
                // 80 does not start the alarm; 90 does.
                Assert.False(Renderer.AlarmActive);
                LevelManager.PlayerData.WaterLevel = 90;
                run.Frames(1);
                Assert.True(Renderer.AlarmActive);
                Assert.Equal(0.75f, Renderer.TotalPulseTime, 3);

                Piece[,] old = RulesPlay.Lay(run, b,
                    "-------");
                run.Frames(1);
                Assert.True(old[0, 0].ToBeRemoved);
                Assert.Contains("Emergency Drainage!", run.Output);
                // Waits until the row has dropped and water rise is running again. The drainage of
                // 30 takes the water from 90 to 60.
                run.Until(() => old[0, 0].rasterPosition.Y != 0 && !LevelManager.PauseWaterLevelIncrease, 5);
                Assert.Equal(30, LevelManager.PlayerData.WaterLevelToDecrease);
                Assert.Equal(60, LevelManager.PlayerData.WaterLevel);
                Assert.Contains("cue water_drain_large", run.Output);
                // The alarm stops once the water is back under the threshold.
                run.Until(() => !Renderer.AlarmActive, 3);
            }
            });
        }
    }

    static class RulesPlay
    {
        /// <summary>From the main menu into play with a seeded board, as the menu's Play does.</summary>
        public static Board Start(GameRun run, bool purchased = false)
        {
            // Sets whether the game counts as purchased; tool tests pass true, and the trial test
            // keeps the default false.
            Microsoft.Xna.Framework.GamerServices.Guide.SetPurchasedForTest(purchased);
            run.ToMainMenu();
            Tutorial.ShowTutorial = false;
            // A fixed seed makes the boards built from here on repeat from run to run.
            run.Game.Rand = new Random(7);
            StateManager.SwitchState(EStates.MainMenu, EStates.Singleplayer);
            GameState play = StateManager.GetState(EStates.Singleplayer);
            // Returns only once play is active and not paused, so input and rules run on the next
            // frame.
            run.Until(() => run.State == EStates.Singleplayer && !play.Paused && play.InputStatus == EGameStateInputStatus.Active);
            return Drive.Board();
        }

        /// <summary>
        /// Puts every piece settled in its cell, no tool, 100 points, turned as drawn (the bottom rows,
        /// top first; rows above them are |):
        /// - and | straight pipes; angles by their two ends: L up+right, J up+left, 7 left+down, F down+right.
        /// Returns the pieces by their cell.
        /// </summary>
        public static Piece[,] Lay(GameRun run, Board b, params string[] rows)
        {
            Piece[,] grid = new Piece[b.ColPipes, b.RowPipes];
            for (int y = 0; y < b.RowPipes; y++)
                for (int x = 0; x < b.ColPipes; x++)
                {
                    // Row strings are listed top first. With four strings, y=0 reads rows[3] and
                    // y=3 reads rows[0], and any y past them (r<0) reads '|'. With no strings,
                    // every piece is '|'.
                    int r = rows.Length - 1 - y;
                    char c = r < 0 ? '|' : rows[r][x];
                    Piece p = b.GetPieceFromList(x, y);
                    bool pipe = c == '-' || c == '|';
                    p.PipeType = pipe ? EPipeType.Pipe : EPipeType.Angle;
                    p.EndPositions = pipe ? run.Game.PipeModel.endPositions : run.Game.AngleModel.endPositions;
                    // Quarter turns about Z: '-' and 'L' 0, '|' and 'J' 1, '7' 2, and any other
                    // character, 'F' among them, 3.
                    float turns = "-L".IndexOf(c) >= 0 ? 0 : "|J".IndexOf(c) >= 0 ? 1 : c == '7' ? 2 : 3;
                    p.Rotation = p.startRotation = p.targetRotation = new Vector3(0, 0, turns * MathHelper.PiOver2);
                    // X is kept from the piece; Y is set from its row, so the piece sits exactly
                    // in its cell.
                    p.targetPosition = new Vector3(p.targetPosition.X, y * b.BoardScale.Y + b.BoardPosition.Y, 0);
                    p.Position = p.startPosition = p.targetPosition;
                    // Timers and flags mark movement and turning as finished, so no animation runs
                    // on the next frame.
                    p.MoveTimer = 1f;
                    p.bFinishedMoving = true;
                    p.RotationTimer = 0f;
                    p.bFinishedRotating = true;
                    p.tool.currentTool = ETools.None;
                    p.Points = 100;
                    p.ToBeRemoved = false;
                    p.Visible = true;
                    p.SetWorldMatrix();
                    grid[x, y] = p;
                }
            // The board counts as settled and idle, so rows can be checked on the next frame.
            b.AllFinishedMoving = true;
            b.NoActionsTimer = 0f;
            return grid;
        }
    }
}
