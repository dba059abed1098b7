/*
 * Popup shown when the signed-in gamer signs out. It draws a small dialog with two notices and, on
 * a fresh A press, switches to the main menu. Show, Hide and ExitState each set visibility and
 * input together. LoadContent recomputes the dialog geometry from the loaded popup textures,
 * replacing the menu anchor set by the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Paipa
{
    class SignedOut : MenuState
    {
        Vector2 dialog_pos = Vector2.Zero;
        Rectangle dialog_rect = new Rectangle();

        public SignedOut(Game1 _game)
            : base(_game)
        {
            MenuPosition.X = _game.graphics.PreferredBackBufferWidth / 2;
            MenuPosition.Y = _game.graphics.PreferredBackBufferHeight / 2;

            ShowAbortButton = false;
            ShowContinueButton = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            
            // The source rectangle covers the whole popup texture, and Draw2D reuses its size to
            // center the popup on dialog_pos.
            dialog_rect = new Rectangle(0, 0, Renderer.SmallPopup.Width, Renderer.SmallPopup.Height);
            dialog_pos.X = Game.graphics.PreferredBackBufferWidth / 2f;
            // dialog_pos is the popup's center, 50 pixels below the screen center, e.g. (640, 410)
            // for a 1280x720 back buffer.
            dialog_pos.Y = Game.graphics.PreferredBackBufferHeight / 2f + 50;
            MenuPosition.X = (int)(dialog_pos.X + Renderer.BigPopup.Width - 30);
            MenuPosition.Y = (int)(dialog_pos.Y + Renderer.BigPopup.Height - 100);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
        
            // The menu window is empty on entry and gets the full board size once Show runs.
            MenuWindow.X = MenuWindow.Y = MenuWindow.Width = MenuWindow.Height = 0;
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            // Change Menu position
            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;
        }

        public override void Hide()
        {
            base.Hide();

            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;
        }

        public override void ExitState()
        {
            base.ExitState();

            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }


        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                    // GetButtonEvent consumes the A press, so no other caller sees it again in the
                    // same frame.
                    StateManager.SwitchState(EStates.SignedOut, EStates.MainMenu);
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
	        // Subtracting half the rectangle size turns the center point into the top-left corner,
	        // so a 500x400 popup centered at (640, 410) is drawn from (390, 210).
	        Game.sprite.Draw(Renderer.SmallPopup, dialog_pos - 0.5f * new Vector2(dialog_rect.Width, dialog_rect.Height), dialog_rect, Color.White);
	        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y - 10, ColorManager.PrimaryColor.Bright, "The current gamer\nhas signed out.", ETextSize.FontSize1, 1.0f, Align.Center, Align.Middle);
	        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y + 70, ColorManager.PrimaryColor.Bright, "The game will return\nto the main menu.", ETextSize.FontSize1, 1.0f, Align.Center, Align.Middle);

            base.Draw2D(gameTime);
        }
    }
}
