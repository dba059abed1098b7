/*
 * Game-over popup state. The constructor and LoadContent place a small dialog near the screen
 * center with the menu anchor toward its lower right. Draw2D prints the first player's final score
 * over it, and HandleInput waits for a fresh A press to play the select cue and move to the next
 * state. Show makes the state visible and accepting input and Hide reverses both. The dialog
 * rectangle is only usable after LoadContent, since it takes its size from the loaded popup
 * texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Paipa
{
    class GameOver : MenuState
    {
        #region Fields

        Vector2 DialogPos = Vector2.Zero;
        Rectangle DialogRect = new Rectangle();
        #endregion

        public GameOver(Game1 _game)
            : base(_game)
        {
            // The top-left corner sits 250 pixels left of and 200 pixels above the back-buffer
            // center, e.g. (390, 160) for a 1280x720 buffer.
            DialogPos.X = Game.graphics.PreferredBackBufferWidth / 2f - 250;
            DialogPos.Y = Game.graphics.PreferredBackBufferHeight / 2f - 200;

            ShowAbortButton = false;
            ShowContinueButton = true;
            PopupType = EPopupType.Small;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            DialogRect = new Rectangle((int)DialogPos.X, (int)DialogPos.Y, Renderer.SmallPopup.Width, Renderer.SmallPopup.Height);
            // The menu anchor sits 30 pixels in from the popup's right edge and 100 pixels up from
            // its bottom edge.
            MenuPosition.X = (int)(DialogPos.X + Renderer.SmallPopup.Width - 30);
            MenuPosition.Y = (int)(DialogPos.Y + Renderer.SmallPopup.Height - 100);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
        
            MenuWindow.X = 4;
            MenuWindow.Y = 8;
            MenuWindow.Width = 7;
            MenuWindow.Height = 2;
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            // Change Menu position
            MenuWindow.X = 0;
            // Each time the popup is shown, the window is reset to cover every board column and
            // row.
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

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }


        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                AudioManager.PlayCue("menu_select");
                // Trial mode returns to the main menu. Otherwise a positive first-player score
                // goes to the scoreboard, and a score that is not positive returns to the main
                // menu.
                if (StateManager.Game.IsTrialMode())
                {
                    StateManager.SwitchState(EStates.GameOver, EStates.MainMenu);
                }
                else if (LevelManager.FinalPoints[0] > 0)
                {
                    StateManager.SwitchState(EStates.GameOver, EStates.Scoreboard);
                }
                else if (StateManager.Game.IsTrialMode())
                {
                    StateManager.SwitchState(EStates.GameOver, EStates.ExitScreen);
                }
                else
                {
                    StateManager.SwitchState(EStates.GameOver, EStates.MainMenu);
                }
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
	        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, 100, ColorManager.PrimaryColor.Bright, "Game Over", ETextSize.FontSize4, 1.0f, Align.Center, Align.Middle);

	        Game.sprite.Draw(Renderer.SmallPopup, DialogRect, Color.White);

	        // A score of exactly zero swaps both lines for a taunt, and the trailing "points!"
	        // line below is drawn only for a positive score.
	        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y - 40, ColorManager.PrimaryColor.Bright, LevelManager.FinalPoints[0] == 0 ? "0 Points!" : "You've scored", ETextSize.FontSize2, 1.0f, Align.Center, Align.Middle);
	        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y + 10, ColorManager.PrimaryColor.Bright, LevelManager.FinalPoints[0] == 0 ? "Did you even try?" : LevelManager.FinalPoints[0].ToString(), ETextSize.FontSize2, 1.0f, Align.Center, Align.Middle);
	        if (LevelManager.FinalPoints[0] > 0)
	        {
		        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y + 60, ColorManager.PrimaryColor.Bright, "points!", ETextSize.FontSize2, 1.0f, Align.Center, Align.Middle);
	        }

            // The base drawing runs after the popup and texts, so anything it draws appears above
            // them.
            base.Draw2D(gameTime);
        }
    }
}
