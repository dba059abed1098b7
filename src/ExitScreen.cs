/*
 * Shows a centred "Buy the game" popup with two screenshots, each beside its description, plus
 * button hints along the bottom. LoadContent must run first: it loads the screenshots and fixes
 * the popup's position and size, and Draw2D reads those on every frame. In HandleInput, B returns
 * to the main menu, Y opens the marketplace and keeps this screen open, and A exits the game.
 * Update sends the player back to the main menu once the game stops reporting trial mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Paipa {
    class ExitScreen : MenuState {
        /// <summary>
        /// dRect is set once in LoadContent. screenshotRect keeps the size set there, but Draw2D
        /// overwrites its X and Y for each screenshot.
        /// </summary>
        Rectangle dRect = new Rectangle(), screenshotRect = new Rectangle();

        /// <summary>
        /// dialog_pos is the popup's top-left corner in pixels and dialog_dim is its size, copied
        /// from the BigPopup texture.
        /// </summary>
        Vector2 dialog_pos = new Vector2(0, 0), dialog_dim = new Vector2(0, 0);

        /// <summary>
        /// screenshots[i] pairs with Descriptions[i]. Draw2D loops over screenshots.Length and
        /// indexes Descriptions with it, so both arrays must keep the same length.
        /// </summary>
        Texture2D[] screenshots = new Texture2D[2];
        string[] Descriptions = new string[2];
        public ExitScreen(Game1 _game)
            : base(_game) {
                Descriptions[0] = "Enjoy unlimited play and use\ntools to increase your score!";
                Descriptions[1] = "Compete with other players\non the global scoreboard!\n(requires Live Gold account)";

        }
        public override void LoadContent() {
            base.LoadContent();
            for (int i = 0; i < screenshots.Length; ++i) {
                // Files are numbered from 1, so index 0 loads screenshot1 and index 1 loads
                // screenshot2.
                screenshots[i] = Game.Content.Load<Texture2D>("Textures//Screenshots//screenshot" + (i+1));
            }

            dialog_dim.X = Renderer.BigPopup.Width;
            dialog_dim.Y = Renderer.BigPopup.Height;
            // Centres the popup, then moves it 50 pixels below centre. For example, a 1280-wide
            // back buffer and an 800-wide popup give X = 640 - 400 = 240.
            dialog_pos.X = Game.graphics.PreferredBackBufferWidth / 2f - dialog_dim.X * 0.5f;
            dialog_pos.Y = Game.graphics.PreferredBackBufferHeight / 2f - dialog_dim.Y * 0.5f + 50;
            // Screenshots are drawn at 35% of their texture size. The position given here is
            // replaced in Draw2D.
            screenshotRect = new Rectangle((int)dialog_pos.X + 50, (int)dialog_pos.Y + 50, (int)(0.35f * screenshots[0].Width), (int)(0.35f*screenshots[1].Height));

            dRect = new Rectangle((int)dialog_pos.X, (int)dialog_pos.Y, (int)dialog_dim.X, (int)dialog_dim.Y);
        }

        public override void Enter(EStates fromState) {
            base.Enter(fromState);
            
            // The base menu's abort and continue buttons are turned off because this screen reads
            // its own buttons in HandleInput.
            ShowAbortButton = false;
            ShowContinueButton = false;
            MenuWindow.X = 3;
            MenuWindow.Y = 8;
            MenuWindow.Width = 9;
            MenuWindow.Height = 2;

           



        }

        public override void Show(EStates fromState) {
            base.Show(fromState);

            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            
        }

        public override void Hide() {
            base.Hide();

            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);

            // Runs on every update. As soon as the game no longer reports trial mode, this screen
            // switches itself to the main menu.
            if(!StateManager.Game.IsTrialMode()) {
                StateManager.SwitchState(EStates.ExitScreen, EStates.MainMenu);
            }
        }

        public override void HandleInput(GameTime gameTime) {
            base.HandleInput(gameTime);

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B)) {
                AudioManager.PlayCue("menu_back");
                StateManager.SwitchState(EStates.ExitScreen, EStates.MainMenu);
            }

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.Y)) {
                AudioManager.PlayCue("menu_select");
                StateManager.Game.ShowMarketplace();
            }


            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A)) {
                AudioManager.PlayCue("menu_select");
                Game.Exit();
            }

        }

        /// <summary>
        /// Draw order: title, popup, screenshots with text, button hints, then the base menu's
        /// drawing last.
        /// </summary>
        public override void Draw2D(GameTime gameTime) {

            TextManager.DrawText(ScoreDisplay.ScreenCenter.X, 100, ColorManager.PrimaryColor.Bright, "Buy the game", ETextSize.FontSize4, 1.0f, Align.Center, Align.Middle);

            
            

            Game.sprite.Draw(Renderer.BigPopup, dRect, Color.White);

            for (int i = 0; i < screenshots.Length; ++i) {
                // Each screenshot steps down by 1.1 times its height, which leaves a 10% gap. With
                // a height of 100, screenshot 0 sits at dialog_pos.Y + 50 and screenshot 1 at
                // dialog_pos.Y + 160.
                screenshotRect.Y = (int)(dialog_pos.Y + 50 + screenshotRect.Height * 1.1f * i);
                // Even indices sit 50 px in from the popup's left edge, with their text 20 px to
                // the right. Odd indices end 50 px in from the right edge, with their text at the
                // left inset. Image and text therefore swap sides on each row.
                screenshotRect.X = i%2==0 ? (int)(dialog_pos.X + 50) : (int)(dialog_pos.X - screenshotRect.Width + Renderer.BigPopup.Width - 50);

                Game.sprite.Draw(screenshots[i], screenshotRect, Color.White);
                Vector2 text_pos = Vector2.Zero;
                text_pos.Y = screenshotRect.Y+screenshotRect.Height/2;
                text_pos.X = i%2==0 ? screenshotRect.X+screenshotRect.Width+20 : dialog_pos.X + 50;

                TextManager.DrawText(text_pos.X, text_pos.Y, ColorManager.PrimaryColor.Bright, Descriptions[i], ETextSize.FontSize1, 1.0f, Align.Left, Align.Middle);
            }

            // The source rectangle covers the whole A button texture and is reused for the Y and B
            // buttons, so all three are drawn at AButton's size.
            Rectangle Button = new Rectangle(0, 0, Renderer.AButton.Width, Renderer.AButton.Height);

            Vector2 pos = Vector2.Zero;
            // The button row sits 80 px above the popup's bottom edge, and icons are drawn at 40%
            // scale.
            pos.Y = dialog_pos.Y + Renderer.BigPopup.Height - 80;
            float scale = 0.4f;
            // The Exit hint appears only when StateManager.ExitingGame is set. The buy and back
            // hints are always drawn, at 60% and 85% of the popup's width.
            if (StateManager.ExitingGame) {
                pos.X = dialog_pos.X + Renderer.BigPopup.Width * 0.20f;
                Game.sprite.Draw(Renderer.AButton, pos, Button, Color.White, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0);
                // The label is right-aligned at the icon's left X so the text ends where the icon
                // begins. Its Y is the middle of the scaled icon (height * 0.5 * 0.4).
                TextManager.DrawText(pos.X, pos.Y + Renderer.AButton.Height * 0.5f * scale, Color.Green, "Exit", ETextSize.FontSize1, 1.0f, Align.Right, Align.Middle);
            }
            pos.X = dialog_pos.X + Renderer.BigPopup.Width * 0.60f;
            Game.sprite.Draw(Renderer.YButton, pos, Button, Color.White, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0);
            TextManager.DrawText(pos.X, pos.Y + Renderer.YButton.Height * 0.5f * scale, Color.Yellow, "Buy the game", ETextSize.FontSize1, 1.0f, Align.Right, Align.Middle);


            pos.X = dialog_pos.X + Renderer.BigPopup.Width * 0.85f;
            Game.sprite.Draw(Renderer.BButton, pos, Button, Color.White, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0);
            TextManager.DrawText(pos.X, pos.Y + Renderer.BButton.Height * 0.5f * scale, Color.Red, "Back", ETextSize.FontSize1, 1.0f, Align.Right, Align.Middle);
            
            
            base.Draw2D(gameTime);
        }

    }
}
