/*
 * An in-game pause menu with five entries at a fixed screen position. Update shows the first
 * entry, the purchase link, only while the game runs in trial mode. HandleInput treats B and the
 * Resume entry alike, overlaying Singleplayer back on top. Options and Help overlay their own
 * menus over this one, Abandon game switches to GameOver, and the purchase entry opens the
 * marketplace. Exiting this state marks the run as finished, exits Singleplayer as well and
 * unpauses audio.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    class GameMenu : MenuState
    {
        public GameMenu(Game1 _game)
            : base(_game)
        {
            this.MenuPosition.X = 700;
            this.MenuPosition.Y = 240;

            // Item order matters here. Update addresses the purchase entry as items[0], so it must
            // stay the first item added.
            this.AddItem("Buy The Game", ECallbackCommand.UnlockGame, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            this.AddItem("Resume", ECallbackCommand.Resume, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            this.AddItem("Options", ECallbackCommand.Options, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            this.AddItem("How To Play", ECallbackCommand.Help, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);
            this.AddItem("Abandon game", ECallbackCommand.AbandonGame, Color.White, ETextSize.FontSize2, Align.Left, Align.Middle);

            this.ShowAbortButton = true;
            this.ShowSelectButton = true;

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // This is checked every frame, so the purchase entry disappears as soon as trial mode
            // ends.
            if (StateManager.Game.IsTrialMode())
            {
                items[0].Visible = true;
            }
            else
            {
                items[0].Visible = false;
            }
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            //Resume game
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
            {

                AudioManager.PlayCue("menu_back");

                // B resumes the game in the same way as choosing the Resume entry.
                StateManager.OverlayState(EStates.GameMenu, EStates.Singleplayer);
            }

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                AudioManager.PlayCue("menu_select");

                // A acts on whichever entry currentItem points to. Options and Help are overlays,
                // so this menu stays underneath them, while Abandon game switches away from it.
                switch (items[currentItem].ECommand)
                {
                    case ECallbackCommand.Options:
                        StateManager.OverlayState(EStates.GameMenu, EStates.OptionsMenu);
                        break;

                    case ECallbackCommand.Help:
                        StateManager.OverlayState(EStates.GameMenu, EStates.HelpMenu);
                        break;

                    case ECallbackCommand.Credits:
                        break;

                    case ECallbackCommand.Resume:
                        StateManager.OverlayState(EStates.GameMenu, EStates.Singleplayer);
                        break;

                    case ECallbackCommand.AbandonGame:
                        StateManager.SwitchState(EStates.GameMenu, EStates.GameOver);
                        break;
                    case ECallbackCommand.UnlockGame:
                        StateManager.Game.ShowMarketplace();
                        break;
                }
            }
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            InputStatus = EGameStateInputStatus.Active;
            RenderStatus = EGameStateRenderStatus.Visible;

            // While shown, the menu window covers the whole board grid.
            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;
        }

        public override void Hide()
        {
            base.Hide();

            InputStatus = EGameStateInputStatus.Inactive;
            RenderStatus = EGameStateRenderStatus.Hidden;
        }

        public override void ExitState()
        {
            // The flag is set first, so it is already true while Singleplayer's ExitState runs.
            LevelManager.GameFinished = true;

            StateManager.GetState(EStates.Singleplayer).ExitState();
            // Audio is unpaused as part of leaving the game, before the base exit runs.
            AudioManager.Pause(false); 

            base.ExitState();
        }
    }
}
