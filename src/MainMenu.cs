/*
 * Title menu state built on MenuState. The constructor adds seven entries in a fixed order, each
 * tied to a command, and sets the layout and which buttons show. Enter requests a settings load
 * when coming from the intro and sets the controlling player's presence to the menu. Update shows
 * the purchase entry only in trial mode. HandleInput maps an A press on the current entry to a
 * state switch, the marketplace, or exiting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    class MainMenu : MenuState
    {
        public MainMenu(Game1 _game) : base(_game)
        {
            MenuPosition.X = 760;
            MenuPosition.Y = 210;

            // This entry must stay at index 0, because Update shows or hides items[0] according to
            // trial mode.
            AddItem("Buy The Game", ECallbackCommand.UnlockGame, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Play", ECallbackCommand.Singleplayer, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Options", ECallbackCommand.Options, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("How To Play", ECallbackCommand.Help, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Scoreboard", ECallbackCommand.Scoreboard, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Credits", ECallbackCommand.Credits, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            AddItem("Exit", ECallbackCommand.Dashboard, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);

            ShowAbortButton = false;
            ShowContinueButton = false;
            ShowSelectButton = true;
            MenuWindow.X = 9;
            MenuWindow.Y = 2;
            MenuWindow.Width = 5;
            MenuWindow.Height = 4;
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
            // Settings are requested only when arriving from the intro, not when returning from
            // other screens.
            if (FromState == EStates.Intro)
            {
                StorageManager.RequestLoadSettings = true;
            }
            // Only the signed-in profile on the controlling pad gets the presence update; the loop
            // stops at the first match.
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                if (signedInGamer.PlayerIndex == Game.ControllingPlayer)
                {
                    signedInGamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
                    signedInGamer.Presence.PresenceValue = 1;
                    break;
                }
            }
        }

        // Trial only
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (StateManager.Game.IsTrialMode())
            {                
                items[0].Visible = true;
                // The menu moves 20 pixels down while the extra entry is visible.
                MenuPosition.Y = 230;
            }
            else
            {
                items[0].Visible = false;
                MenuPosition.Y = 210;
            }
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                // The select sound plays on every A press, even when the chosen command does
                // nothing here.
                AudioManager.PlayCue("menu_select");

                switch (items[currentItem].ECommand)
                {
                    // These commands are not handled on this screen and are ignored.
                    case ECallbackCommand.Resume:
                    case ECallbackCommand.Back:
                    case ECallbackCommand.Exit:
                    case ECallbackCommand.SfxVolume:
                    case ECallbackCommand.AmbientVolume:
                        break;
                    case ECallbackCommand.Singleplayer:
                        // With the tutorial enabled, Play goes to the help screen with
                        // GameIsRunning set, whereas How To Play clears it.
                        if (Tutorial.ShowTutorial)
                        {
                            Tutorial.GameIsRunning = true;
                            StateManager.SwitchState(EStates.MainMenu, EStates.HelpMenu);
                        }
                        else
                        {
                            StateManager.SwitchState(EStates.MainMenu, EStates.Singleplayer);
                        }
                        break;
                    case ECallbackCommand.Options:
                        StateManager.SwitchState(EStates.MainMenu, EStates.OptionsMenu);
                        break;                        
                    case ECallbackCommand.Help:
                        Tutorial.GameIsRunning = false;
                        StateManager.SwitchState(EStates.MainMenu, EStates.HelpMenu);
                        break;
                    case ECallbackCommand.Scoreboard:
                        // In trial mode the scoreboard entry opens the exit screen with
                        // ExitingGame false, whereas Exit opens it with ExitingGame true.
                        if (!StateManager.Game.IsTrialMode())
                        {
                            StateManager.SwitchState(EStates.MainMenu, EStates.Scoreboard);
                        }
                        else
                        {
                            StateManager.ExitingGame = false;
                            StateManager.SwitchState(EStates.MainMenu, EStates.ExitScreen);
                        }
                        break;
                    case ECallbackCommand.Credits:
                        StateManager.SwitchState(EStates.MainMenu, EStates.Credits);
                        break;
                    case ECallbackCommand.Dashboard:
                        if (StateManager.Game.IsTrialMode())
                        {
                            StateManager.ExitingGame = true;
                            StateManager.SwitchState(EStates.MainMenu, EStates.ExitScreen);
                        }
                        else
                        {
                            // Outside trial mode Exit closes the game directly.
                            Game.Exit();
                        }
                        break;
                    case ECallbackCommand.UnlockGame:
                        StateManager.Game.ShowMarketplace();
                        break;
                }
            }
        }        
    }
}
