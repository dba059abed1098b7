/*
 * Calls LevelManager's scoring and water methods directly on rows of loose pieces and checks what
 * they leave on PlayerData: multiplier tiers, pressure level ups, water drain, and the rise and
 * cooldown during play. The last two tests check Timer and TimerManager alone, driving Update with
 * hand-built GameTime values instead of frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Paipa;
using Xunit;

namespace GameTests
{
    /// <summary>LevelManager's multiplier tiers, level ups, water drain and rise; Timer and TimerManager.</summary>
    public class RulesScoringTests
    {
        /// <summary>
        /// Pieces built only to carry a point value; ComputeScore takes them as a joined row, and
        /// none is placed on a board.
        /// </summary>
        static List<Piece> Row(GameRun run, int count, uint points)
        {
            List<Piece> row = new List<Piece>();
            for (int i = 0; i < count; i++)
                row.Add(new Piece(run.Game) { Points = points });
            return row;
        }

        /// <summary>
        /// Builds a GameTime through its non-public constructor with zero total time and the given
        /// seconds as elapsed time, so one Update advances timers by exactly that much.
        /// </summary>
        static GameTime Elapsed(double seconds)
        {
            return (GameTime)Activator.CreateInstance(typeof(GameTime), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { TimeSpan.Zero, TimeSpan.FromSeconds(seconds) }, null);
        }

        [Fact]
        public void MultiplierTierFollowsRowLengthAndTheTierAlreadyHeld()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                // Row length, then the multiplier it leaves, from 1x at the start.
                int[][] steps = { new[] { 5, 2 }, new[] { 8, 4 }, new[] { 13, 8 }, new[] { 20, 16 }, new[] { 10, 16 },
                    new[] { 19, 8 }, new[] { 12, 4 }, new[] { 8, 4 }, new[] { 7, 2 } };
                // Each row adds length × 100 × the multiplier it leaves, e.g. 13 × 100 × 8 =
                // 10400; a row of 10 at 16x keeps 16x, while 19 at 16x drops to 8x.
                foreach (int[] step in steps)
                {
                    uint before = LevelManager.PlayerData.TotalPoints;
                    // Ending the cooldown first gives each row a finished cooldown; scoring
                    // restarts it, as the last assert in the loop checks.
                    LevelManager.PlayerData.MultiplierCooldownTimer.EndTimer();
                    LevelManager.ComputeScore(Row(run, step[0], 100));
                    Assert.True(step[1] == LevelManager.PlayerData.Multiplier, "row of " + step[0] + " left " + LevelManager.PlayerData.Multiplier + "x");
                    Assert.Equal((uint)(step[0] * 100 * step[1]), LevelManager.PlayerData.TotalPoints - before);
                    Assert.False(LevelManager.PlayerData.MultiplierCooldownTimer.HasFinished());
                }
                // With 16x held, a row of 8 falls to 2x.
                LevelManager.PlayerData.Multiplier = 16;
                LevelManager.ComputeScore(Row(run, 8, 100));
                Assert.Equal(2u, LevelManager.PlayerData.Multiplier);
            }
            });
        }

        [Fact]
        public void LevelUpNeedsTenThousandPerThreePressureLevelsCappedAt99()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                Player pd = LevelManager.PlayerData;
                // Pressure 0 needs nothing: the first row levels up.
                LevelManager.ComputeScore(Row(run, 1, 100));
                Assert.Equal(1, pd.Level);
                Assert.Equal(1, pd.PressureLevel);
                Assert.Equal(0u, pd.LevelPoints);
                Assert.Equal(0.975f, pd.WaterLevelIncreaseTimer.DefaultTime, 4);
                Assert.Contains("cue pressure_up", run.Output);

                // Pressure 1 needs 10000 (all at 2x here).
                LevelManager.ComputeScore(Row(run, 1, 4999));
                Assert.Equal(1, pd.PressureLevel);
                Assert.Equal(9998u, pd.LevelPoints);
                LevelManager.ComputeScore(Row(run, 1, 1));
                Assert.Equal(2, pd.PressureLevel);
                Assert.Equal(2, pd.Level);

                // Pressure 4 needs 20000.
                pd.PressureLevel = 4;
                // 9999 × 2 = 19998 is short of 20000, and the next 2 reach it; the needs fit 10000
                // × pressure / 3 rounded up: 1 → 10000, 4 → 20000, 99 → 330000.
                LevelManager.ComputeScore(Row(run, 1, 9999));
                Assert.Equal(4, pd.PressureLevel);
                LevelManager.ComputeScore(Row(run, 1, 1));
                Assert.Equal(5, pd.PressureLevel);
                // The two default times checked fit 1 − 0.025 × pressure: 0.975 at 1 and 0.875 at
                // 5.
                Assert.Equal(0.875f, pd.WaterLevelIncreaseTimer.DefaultTime, 4);

                // Pressure 99 needs 330000 and stays the top.
                pd.PressureLevel = 99;
                pd.LevelPoints = 329998;
                // 329998 + 2 reaches 330000: level points reset, but pressure stays at 99.
                LevelManager.ComputeScore(Row(run, 1, 1));
                Assert.Equal(99, pd.PressureLevel);
                Assert.Equal(0u, pd.LevelPoints);
            }
            });
        }

        [Fact]
        public void WaterDrainFollowsPiecePointsUnlessTheAlarmIsOn()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                Player pd = LevelManager.PlayerData;
                pd.WaterLevel = 50;
                // Drain fits points / 100 per piece: 3 × 300 gives 9 and 3 × 500 gives 15, taking
                // 50 to 41 and then to 26.
                LevelManager.ComputeScore(Row(run, 3, 300));
                Assert.Equal(9, pd.WaterLevelToDecrease);
                // ComputeScore only records the drain; DecreaseWaterLevel applies it and prints
                // the cue for its size.
                LevelManager.DecreaseWaterLevel();
                Assert.Equal(41, pd.WaterLevel);
                Assert.Contains("cue water_drain_small", run.Output);

                LevelManager.ComputeScore(Row(run, 3, 500));
                Assert.Equal(15, pd.WaterLevelToDecrease);
                LevelManager.DecreaseWaterLevel();
                Assert.Equal(26, pd.WaterLevel);
                Assert.Contains("cue water_drain_medium", run.Output);

                Renderer.AlarmActive = true;
                // With the alarm on, even a single 100-point piece drains 30, and 26 − 30 stops at
                // 0.
                LevelManager.ComputeScore(Row(run, 1, 100));
                Assert.Equal(30, pd.WaterLevelToDecrease);
                LevelManager.DecreaseWaterLevel();
                Assert.Equal(0, pd.WaterLevel);
                Assert.Contains("cue water_drain_large", run.Output);
            }
            });
        }

        [Fact]
        public void WaterRisesAndMultiplierCoolsOnlyWhileTheGameRuns()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                Board b = RulesPlay.Start(run);
                RulesPlay.Lay(run, b);
                Player pd = LevelManager.PlayerData;
                pd.WaterLevel = 0;
                pd.WaterLevelIncreaseTimer.RestartTimer();
                pd.Multiplier = 8;
                pd.MultiplierCooldownTimer.RestartTimer();
                run.Do("wait 10");
                // Ten seconds give 9 or 10 rises, and the 8x multiplier has not cooled yet.
                Assert.InRange(pd.WaterLevel, 9, 10);
                Assert.Equal(8u, pd.Multiplier);

                // With the rise paused the level holds for eight seconds, and the multiplier does
                // not cool either.
                LevelManager.PauseWaterLevelIncrease = true;
                int level = pd.WaterLevel;
                run.Do("wait 8");
                Assert.Equal(level, pd.WaterLevel);
                Assert.Equal(8u, pd.Multiplier);
                LevelManager.PauseWaterLevelIncrease = false;

                // 15 s of running in all, then the multiplier fades to half.
                run.Do("wait 6");
                // 10 + 6 = 16 s of running passes the 15 s cooldown; the 8 paused seconds do not
                // count.
                Assert.Contains("cue multiplier_cooldown", run.Output);
                run.Until(() => pd.Multiplier == 4u, 3);
            }
            });
        }

        [Fact]
        public void TimerCountsDownOnlyWhileRunning()
        {
            Timer t = new Timer(0.5f);
            // A new Timer counts as finished until RestartTimer loads its default time.
            Assert.True(t.HasFinished());
            t.RestartTimer();
            Assert.False(t.HasFinished());
            t.Update(Elapsed(0.3));
            Assert.False(t.HasFinished());
            t.Pause = true;
            // While paused an update takes nothing off: 0.5 − 0.3 = 0.2 still remains.
            t.Update(Elapsed(0.3));
            Assert.False(t.HasFinished());
            t.Pause = false;
            t.Update(Elapsed(0.3));
            Assert.True(t.HasFinished());
            // The next running update overshoots to 0.2 − 0.3 = −0.1, and a finished timer then
            // stays there.
            Assert.Equal(-0.1f, t.Resttime, 4);
            t.Update(Elapsed(0.3));
            Assert.Equal(-0.1f, t.Resttime, 4);
            t.RestartTimer();
            t.EndTimer();
            Assert.True(t.HasFinished());
        }

        [Fact]
        public void TimerManagerRunsNamedTimersAndIgnoresUnknownNames()
        {
            GameRun.Fresh(() => {
                TimerManager.AddTimer("a", 1f);
                TimerManager.AddTimer("b", 0.2f);
                TimerManager.RestartTimer("a");
                TimerManager.RestartTimer("b");
                TimerManager.Update(Elapsed(0.5));
                Assert.False(TimerManager.HasFinished("a"));
                // After 0.5 s, b (0.2 s) is done while a (1 s) has 0.5 s left.
                Assert.True(TimerManager.HasFinished("b"));
                Assert.Equal(0.5f, TimerManager.GetTimer("a").Resttime, 4);

                // Adding an existing name sets a new default time, which RestartTimer then loads.
                TimerManager.AddTimer("a", 2f);
                Assert.Equal(2f, TimerManager.GetTimer("a").DefaultTime);
                TimerManager.RestartTimer("a");
                Assert.Equal(2f, TimerManager.GetTimer("a").Resttime);
                TimerManager.EndTimer("a");
                Assert.True(TimerManager.HasFinished("a"));
                TimerManager.RemoveTimer("a");
                Assert.Null(TimerManager.GetTimer("a"));

                // An unknown name reads as not finished, and restart, end and remove on it are
                // ignored without throwing.
                Assert.False(TimerManager.HasFinished("x"));
                TimerManager.RestartTimer("x");
                TimerManager.EndTimer("x");
                TimerManager.RemoveTimer("x");
                TimerManager.Update(Elapsed(0.1));
            });
        }
    }
}
