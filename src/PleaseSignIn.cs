/*
 * Shows a sign-in notice as a centred popup with two lines of text, and the A button dismisses it
 * by switching from the SignedOut state to the main menu. While the notice is shown, its
 * MenuWindow is widened to span the deko board. Game1.Update reads the current state's MenuWindow
 * and leaves out any deko piece inside it, so the animated board behind the dialog stops being
 * drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    class PleaseSignIn : MenuState
    {
        // Vectors and Rectangles
        private Vector2 dialog_pos = Vector2.Zero;

        /// <summary>
        /// Source rectangle covering the whole SmallPopup texture; it is filled in LoadContent, so
        /// Draw2D depends on LoadContent having run.
        /// </summary>
        private Rectangle dialog_rect = new Rectangle();

        public PleaseSignIn(Game1 _game)
            : base(_game)
        {
            // Provisional screen-centre position, which LoadContent overwrites relative to the
            // dialog.
            MenuPosition.X = Game.graphics.PreferredBackBufferWidth / 2;
            MenuPosition.Y = Game.graphics.PreferredBackBufferHeight / 2;
            ShowAbortButton = false;
            ShowContinueButton = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            dialog_rect = new Rectangle(
                0,
                0,
                Renderer.SmallPopup.Width,
                Renderer.SmallPopup.Height);

            // setup dialog pos
            dialog_pos.X = (Game.graphics.PreferredBackBufferWidth / 2.0f);
            // dialog_pos is the dialog's centre, 50 pixels below the screen centre; at 1280x720
            // that is (640, 410).
            dialog_pos.Y = (Game.graphics.PreferredBackBufferHeight / 2.0f) + 50;

            // setup menu
            MenuPosition.X = (int)(dialog_pos.X + Renderer.BigPopup.Width - 30);
            // The menu anchor is offset from the dialog centre by BigPopup's width less 30 and its
            // height less 100.
            MenuPosition.Y = (int)(dialog_pos.Y + Renderer.BigPopup.Height - 100);

        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
            // An empty window at the origin lets Game1.Update keep nearly every deko piece until
            // Show enlarges the window.
            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = 0;
            MenuWindow.Height = 0;
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            // Make this state visible and switch selected button on
            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            // Spanning columns 0 to ColPipes and rows 0 to RowPipes makes Game1's
            // outside-the-window test fail for every piece in that range, so none is added to the
            // draw transforms.
            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

        }

        public override void Hide()
        {
            base.Hide();

            // Now hide this state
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
            // A press of A leaves this notice for the main menu.
            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
            {
                StateManager.SwitchState(EStates.SignedOut, EStates.MainMenu);
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            // Draw dialog
            Game.sprite.Draw(Renderer.SmallPopup,
                             dialog_pos - new Vector2(0.5f * dialog_rect.Width, 0.5f * dialog_rect.Height),
                             dialog_rect, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

            // Both text lines are placed from ScoreDisplay.ScreenCenter rather than dialog_pos, 10
            // pixels above and 70 pixels below it.
            TextManager.DrawText(ScoreDisplay.ScreenCenter.X,
                                 ScoreDisplay.ScreenCenter.Y - 10,
                                 ColorManager.PrimaryColor.Bright,
                                 "You need to sign in with a Xbox Live Account ",
                                 ETextSize.FontSize1,
                                 1.0f,
                                 Align.Center,
                                 Align.Middle);

            TextManager.DrawText(ScoreDisplay.ScreenCenter.X,
                                 ScoreDisplay.ScreenCenter.Y + 70,
                                 ColorManager.PrimaryColor.Bright,
                                 "to purchase this game.",
                                 ETextSize.FontSize1,
                                 1.0f,
                                 Align.Center,
                                 Align.Middle);


            // Called last, so whatever the base class draws lies over the dialog and text.
            base.Draw2D(gameTime);
        }
    }
}
