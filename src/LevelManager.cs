/*
 * Keeps one player's score and water state in static fields and turns completed rows into points,
 * multipliers, drain amounts and pressure level ups. ComputeScore sets the multiplier, adds the
 * row's points with it, stores the drain amount for DecreaseWaterLevel to apply, and checks for a
 * level up. Update runs once per frame: unless paused it ticks the multiplier cooldown and water
 * rise timers. It then drives the Renderer alarm above water level 80 and ends a singleplayer game
 * above 100.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Paipa {
    public class Player {
        public uint TotalPoints = 0;
        public uint LevelPoints = 0;
        public int Level = 0;
        public int PressureLevel = 0;
        public int WaterLevel = 0;
        public int WaterLevelToDecrease = 0;
        public bool Lost = false;
        public float WaterHeight = 0f;
        public uint Multiplier = 1;
        public Timer MultiplierCooldownTimer = new Timer(15.0f);
        public int WaterLevelIncrease = 1;
        public Timer WaterLevelIncreaseTimer = new Timer(1.0f);
    }

    public static class LevelManager {
        public static bool GameFinished = false;
        public static Player PlayerData = new Player();
        /// <summary>
        /// Starts true, so neither timer runs in Update until other code clears it.
        /// </summary>
        public static bool PauseWaterLevelIncrease = true;
        /// <summary>
        /// One slot per index passed to Reset; an index outside 0..1 throws.
        /// </summary>
        public static uint[] FinalPoints = new uint[2];
        public static Game1 Game;

        public static float RowLengthSpectacular = 19f;
        public static float RowLengthAwesome = 13f;
        public static float RowLengthNice = 8f;

        public static void Initialize(Game1 game) {
            Game = game;
            PlayerData = new Player();
        }

        /// <summary>
        /// Stores the total before clearing it; WaterLevelIncrease and WaterHeight are left as they
        /// are, and of the timers only the water timer's DefaultTime is set.
        /// </summary>
        public static void Reset(int idx) {
            FinalPoints[idx] = PlayerData.TotalPoints;
            PlayerData.TotalPoints = 0;
            PlayerData.LevelPoints = 0;
            PlayerData.Level = 0;
            PlayerData.PressureLevel = 0;
            PlayerData.Multiplier = 1;
            PlayerData.WaterLevel = 0;
            PlayerData.WaterLevelToDecrease = 0;
            PlayerData.WaterLevelIncreaseTimer.DefaultTime = 1.0f;
            PlayerData.Lost = false;
        }

        private static int GetRequiredPoints(int level) {
            // Threshold for a pressure level: 0 needs 0 points, 1 to 3 need 10000, 4 to 6 need
            // 20000.
            return 10000 * (int)Math.Ceiling(level / 3f);
        }

        private static void ComputeMultiplier(int rowCount) {

            // Trace: more than 19 pieces gives 16; 13 to 19 gives 8; 9 to 12 gives 4, or keeps 16
            // if already 16; exactly 8 gives 4, or 2 when at 16; fewer than 8 gives 2. The
            // multiplier is at least 2 afterwards, so the cooldown restarts on every row.
            if (rowCount > RowLengthSpectacular)
                PlayerData.Multiplier = 16;
            else if (rowCount >= RowLengthAwesome && PlayerData.Multiplier < RowLengthSpectacular)
                PlayerData.Multiplier = 8;
            else if (rowCount >= RowLengthNice && PlayerData.Multiplier < RowLengthAwesome)
                PlayerData.Multiplier = 4;
            else if (rowCount <= RowLengthNice)
                PlayerData.Multiplier = 2;

            if (PlayerData.Multiplier > 1) PlayerData.MultiplierCooldownTimer.RestartTimer();
            ScoreDisplay.Multiplier(PlayerData.Multiplier);
        }

        public static void DecreaseWaterLevel() {
            PlayerData.WaterLevel -= PlayerData.WaterLevelToDecrease;

            if (PlayerData.WaterLevel < 0)
                PlayerData.WaterLevel = 0;

            // Cue by amount: up to 10 small, 11 to 20 medium, more large; the alarm's fixed 30
            // always gets the large cue.
            if (PlayerData.WaterLevelToDecrease <= 10)
                AudioManager.PlayCue("water_drain_small");
            else if (PlayerData.WaterLevelToDecrease <= 20)
                AudioManager.PlayCue("water_drain_medium");
            else
                AudioManager.PlayCue("water_drain_large");
        }

        /// <summary>
        /// Both totals are scaled by the current multiplier, e.g. 500 points at 4 add 2000.
        /// </summary>
        public static void AddPoints(uint points) {
            PlayerData.TotalPoints += points * PlayerData.Multiplier;
            PlayerData.LevelPoints += points * PlayerData.Multiplier;

            // Update the presence value for this particular player
            foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
                // Only the first signed-in gamer on the controlling player's index gets the score
                // as presence.
                if (gamer.PlayerIndex == LevelManager.Game.ControllingPlayer) {
                    gamer.Presence.PresenceMode = GamerPresenceMode.Score;
                    gamer.Presence.PresenceValue = (int)PlayerData.TotalPoints;

                    break;
                }
            }
        }

        public static void ComputeScore(List<Piece> row) {
            uint points = 0;
            int waterToDrain = 0;

            foreach (Piece p in row) {
                points += p.Points;
                // Integer division: a piece worth 250 points drains 2.
                waterToDrain += (int)p.Points / 100;
            }

            // Set before AddPoints, so this row already scores with the new multiplier.
            ComputeMultiplier(row.Count);
            AddPoints(points);

            if (Renderer.AlarmActive) {
                PlayerData.WaterLevelToDecrease = 30;
            } else {
                PlayerData.WaterLevelToDecrease = waterToDrain;
            }

            // We leveled up!
            if (PlayerData.LevelPoints >= GetRequiredPoints(PlayerData.PressureLevel)) {
                PlayerData.Level++;
                ScoreDisplay.PlayerScore.CurrentPressureLevel = PlayerData.PressureLevel;
                PlayerData.PressureLevel++;

                if (PlayerData.PressureLevel > 99) PlayerData.PressureLevel = 99;

                ScoreDisplay.PlayerScore.NextPressureLevel = PlayerData.PressureLevel;

                PlayerData.LevelPoints = 0;
                // The water rise interval shortens by 0.025 seconds per level: level 1 gives
                // 0.975, level 20 gives 0.5.
                PlayerData.WaterLevelIncreaseTimer.DefaultTime = 1.0f - PlayerData.PressureLevel * 0.025f;

                ScoreDisplay.PressureChange(true);
            }
        }

        public static void Update(GameTime gameTime) {
            if (!PauseWaterLevelIncrease) {
                PlayerData.MultiplierCooldownTimer.Update(gameTime);

                // Multiplier is running out
                if (PlayerData.Multiplier >= 2 && PlayerData.MultiplierCooldownTimer.HasFinished()) {
                    ScoreDisplay.Cooldown();
                    PlayerData.MultiplierCooldownTimer.RestartTimer();

                    AudioManager.PlayCue("multiplier_cooldown");
                }

                PlayerData.WaterLevelIncreaseTimer.Update(gameTime);

                // time to increase water level
                if (PlayerData.WaterLevelIncreaseTimer.HasFinished()) {
                    PlayerData.WaterLevel += PlayerData.WaterLevelIncrease;
                    PlayerData.WaterLevelIncreaseTimer.RestartTimer();
                }

            }

            int alarmThreshold = 80;

            // water level very high --> alert
            if (PlayerData.WaterLevel > alarmThreshold) {
                // Pulse time falls linearly from 1.0 at level 80 to 0.5 at 100; level 90 gives 1 -
                // 0.5 * 10 / 20 = 0.75.
                Renderer.TotalPulseTime = 1.0f - 0.5f * (PlayerData.WaterLevel - alarmThreshold) / (100 - alarmThreshold);
                if (!Renderer.AlarmActive) Renderer.AlarmActive = true;
            } else {
                Renderer.AlarmTurnOff = true;
            }

            PlayerData.WaterHeight = Game.Water.Position.Y;

            // lost game
            if (PlayerData.WaterLevel > 100 && !PlayerData.Lost) {
                PlayerData.WaterLevel = 100;
                PlayerData.Lost = true;

                if (StateManager.GetCurrentState() == EStates.Singleplayer) {
                    GameFinished = true;
                    StateManager.SwitchState(EStates.Singleplayer, EStates.GameOver);
                    AudioManager.PlayCue("game_lose");
                }
            }
        }
    }
}
