/*
 * Tracks tutorial progress for singleplayer: other code updates the counters and flags below, and
 * Update turns them into help pages, each shown at most once until Restart. Checks run in a fixed
 * order and a later match overrides CurrentPage, so when several pages trigger in one call the
 * earlier ones are marked shown but never displayed. If CurrentPage changed during the call, the
 * help menu is overlaid on the singleplayer state. Tool pages are skipped in trial mode.
 */
using Microsoft.Xna.Framework;

namespace Paipa {
    public static class Tutorial {
        public static bool ShowTutorial = true;
        /// <summary>
        /// One entry per page constant 0..12; an entry turns true when its page has been triggered.
        /// </summary>
        public static bool[] HelpPages = new bool[13];

        public static int HUD_DESCRIPTION = 1;
        /// <summary>
        /// Page 2 has no trigger in Update, so it is never marked or selected there.
        /// </summary>
        public static int STORY_AND_MOTIVATION = 2;
        /// <summary>
        /// Page 0 has no trigger in Update, so Restart sets CurrentPage to it and any trigger then
        /// counts as a change of page.
        /// </summary>
        public static int CONTROLLER_BELEGUNG = 0;
        public static int SELECTOR_MOVING_AND_ROTATING = 3;
        public static int CREATING_A_CONNECTION = 4;
        public static int MULTIPLIER_AND_POINTS = 5;
        public static int UNLOCKING_PIPES = 6;
        public static int USING_THE_OIL_CAN = 7;
        public static int USING_THE_HAMMER = 8;
        public static int USING_THE_WRENCH = 9;
        public static int USING_THE_CLOTH = 10;
        public static int COMBO_GAMEPLAY = 11;
        public static int RECURSIVE_GAMEPLAY = 12;

        /// <summary>
        /// Restart overwrites this with page 0.
        /// </summary>
        public static int CurrentPage = 1;

        public static Game1 Game;

        public static bool GameStarted = false;
        public static int SelectorMovements = 0;
        public static int PieceRotations = 0;
        public static int ConnectionsCreated = 0;
        public static bool FirstToolAppeared = false;
        public static bool FirstOilCanSelected = false;
        public static bool FirstHammerSelected = false;
        public static bool FirstWrenchSelected = false;
        public static bool FirstClothSelected = false;
        public static bool FirstRecursiveAnomaly = false;
        /// <summary>
        /// Restart leaves GameIsRunning untouched.
        /// </summary>
        public static bool GameIsRunning = false;
        public static bool HudDisplayed = false;

        public static void Initialize(Game1 game) {
            Game = game;
            HelpPages[HUD_DESCRIPTION] = false;
            HelpPages[STORY_AND_MOTIVATION] = false;
            HelpPages[CONTROLLER_BELEGUNG] = false;
            HelpPages[SELECTOR_MOVING_AND_ROTATING] = false;
            HelpPages[CREATING_A_CONNECTION] = false;
            HelpPages[MULTIPLIER_AND_POINTS] = false;
            HelpPages[UNLOCKING_PIPES] = false;
            HelpPages[USING_THE_OIL_CAN] = false;
            HelpPages[USING_THE_HAMMER] = false;
            HelpPages[USING_THE_WRENCH] = false;
            HelpPages[USING_THE_CLOTH] = false;
            HelpPages[COMBO_GAMEPLAY] = false;
            HelpPages[RECURSIVE_GAMEPLAY] = false;
            // Restart clears every entry again and resets the counters and flags.
            Restart();
        }

        public static void Restart() {
            ShowTutorial = true;
            for (int i = 0; i < HelpPages.Length; i++) {
                HelpPages[i] = false;
            }
            CurrentPage = CONTROLLER_BELEGUNG;
            GameStarted = false;
            SelectorMovements = 0;
            PieceRotations = 0;
            FirstToolAppeared = false;
            FirstOilCanSelected = false;
            FirstHammerSelected = false;
            FirstWrenchSelected = false;
            FirstClothSelected = false;
            ConnectionsCreated = 0;
            FirstRecursiveAnomaly = false;
            HudDisplayed = false;
        }

        public static void Update(GameTime gameTime) {

            // Outside singleplayer, or with ShowTutorial off, counters can still change; the pages
            // then trigger on the first call where both conditions hold.
            if (ShowTutorial && StateManager.GetCurrentState() == EStates.Singleplayer) {
                // Saved to tell whether any page triggered in this call.
                int pageAtStart = CurrentPage;

                if (HudDisplayed && !HelpPages[HUD_DESCRIPTION]) {
                    HelpPages[HUD_DESCRIPTION] = true;
                    CurrentPage = HUD_DESCRIPTION;
                }

                if (GameStarted && !HelpPages[SELECTOR_MOVING_AND_ROTATING]) {
                    HelpPages[SELECTOR_MOVING_AND_ROTATING] = true;
                    CurrentPage = SELECTOR_MOVING_AND_ROTATING;
                }

                // moved selector, rotated piece --> step 2
                if (SelectorMovements > 3 && PieceRotations > 3 && !HelpPages[CREATING_A_CONNECTION]) {
                    HelpPages[CREATING_A_CONNECTION] = true;
                    CurrentPage = CREATING_A_CONNECTION;
                }

                // Created one connection, multiplier explained
                if (ConnectionsCreated == 1 && !HelpPages[MULTIPLIER_AND_POINTS]) {
                    HelpPages[MULTIPLIER_AND_POINTS] = true;
                    CurrentPage = MULTIPLIER_AND_POINTS;
                }

                // if Trial is enabled the following pages wont be shown
                if (!StateManager.Game.IsTrialMode()) {
                    // first tool appeared --> step 3
                    if (FirstToolAppeared && !HelpPages[UNLOCKING_PIPES]) {
                        HelpPages[UNLOCKING_PIPES] = true;
                        CurrentPage = UNLOCKING_PIPES;
                    }

                    // if first oil can then explain oil can --> step 4
                    if (FirstOilCanSelected && !HelpPages[USING_THE_OIL_CAN]) {
                        HelpPages[USING_THE_OIL_CAN] = true;
                        CurrentPage = USING_THE_OIL_CAN;
                    }

                    // if first hammer then explain hammer --> step 5
                    if (FirstHammerSelected && !HelpPages[USING_THE_HAMMER]) {
                        HelpPages[USING_THE_HAMMER] = true;
                        CurrentPage = USING_THE_HAMMER;
                    }

                    // if first wrench then explain wrench --> step 6
                    if (FirstWrenchSelected && !HelpPages[USING_THE_WRENCH]) {
                        HelpPages[USING_THE_WRENCH] = true;
                        CurrentPage = USING_THE_WRENCH;
                    }

                    // if first cloth then explain cloth --> step 7
                    if (FirstClothSelected && !HelpPages[USING_THE_CLOTH]) {
                        HelpPages[USING_THE_CLOTH] = true;
                        CurrentPage = USING_THE_CLOTH;
                    }
                }

                // if 5 connections done then explain combos --> step 8
                if (ConnectionsCreated > 5 && !HelpPages[COMBO_GAMEPLAY]) {
                    HelpPages[COMBO_GAMEPLAY] = true;
                    CurrentPage = COMBO_GAMEPLAY;
                }

                // if first recursive anomaly then explain anomaly --> step 9
                if (FirstRecursiveAnomaly && !HelpPages[RECURSIVE_GAMEPLAY]) {
                    HelpPages[RECURSIVE_GAMEPLAY] = true;
                    CurrentPage = RECURSIVE_GAMEPLAY;
                }

                // Example: HudDisplayed and GameStarted both true in one call mark page 1 shown
                // and leave CurrentPage at 3, with a single overlay.
                if (pageAtStart != CurrentPage)
                    StateManager.OverlayState(EStates.Singleplayer, EStates.HelpMenu);
            }
        }
    }
}
