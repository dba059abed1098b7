/*
 * A small popup state that asks the player to connect a controller. The constructor places the
 * popup around the screen centre from the back-buffer size. LoadContent sizes the popup rectangle
 * from its texture and anchors the menu near the popup's lower right corner. Each Update checks
 * whether a gamepad is connected and, once one is, overlays back to Singleplayer. Pressing B
 * instead exits the state the popup came from and switches to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    public class ConnectController : MenuState
    {
        /// <summary>
        /// Destination rectangle of the popup texture. It is filled in LoadContent, where the popup
        /// texture's width and height are read.
        /// </summary>
        private Rectangle dRect = new Rectangle();
        private Vector2 dialog_pos = new Vector2(0, 0);

        public ConnectController(Game1 game)
            : base(game)
        {
            // Top-left corner of the popup sits 250 pixels left of and 200 pixels above the screen
            // centre. For example, a 1280x720 back buffer gives (390, 160).
            dialog_pos.X = Game.graphics.PreferredBackBufferWidth / 2f - 250;
            dialog_pos.Y = Game.graphics.PreferredBackBufferHeight / 2f - 200;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            dRect = new Rectangle((int)dialog_pos.X, (int)dialog_pos.Y, Renderer.SmallPopup.Width, Renderer.SmallPopup.Height);
            // The menu origin sits 30 pixels in from the popup's right edge and 100 pixels above
            // its bottom edge.
            MenuPosition.X = (int)(dialog_pos.X + Renderer.SmallPopup.Width - 30);
            MenuPosition.Y = (int)(dialog_pos.Y + Renderer.SmallPopup.Height - 100);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);

            // The menu window spans the whole board grid, ColPipes by RowPipes cells, the same as
            // in Show.
            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;
        }

        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

            ShowAbortButton = true;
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

            if (InputManager.GamepadConnected)
            {
                // This is polled every frame, so the popup closes itself as soon as a gamepad
                // appears and hands control back to Singleplayer.
                StateManager.OverlayState(EStates.ConnectController, EStates.Singleplayer);
            }
        }


        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
            {
                AudioManager.PlayCue("menu_back");
                // The state this popup was opened from is exited first. The popup then switches to
                // the main menu rather than returning to that state.
                StateManager.GetState(FromState).ExitState();
                StateManager.SwitchState(EStates.ConnectController, EStates.MainMenu);
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            base.Draw2D(gameTime);

            Game.sprite.Draw(Renderer.SmallPopup, dRect, Color.White);

            // The message is centred both ways on the middle of the inherited position and
            // dimension box, so its two lines stack around that point.
            TextManager.DrawText((int)(position.X + dimension.X / 2), (int)(position.Y + dimension.Y / 2), ColorManager.PrimaryColor.Bright, "Please connect\nyour controller.", ETextSize.FontSize1, 1, Align.Center, Align.Middle);

        }

    }
}
