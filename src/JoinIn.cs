/*
 * Runs a small join-in popup that counts down 3, 2, 1 before handing control back to the state
 * that opened it. Enter and Show reset the flags and mark the start flags as pressed, so the first
 * Update begins the countdown at once. Update drives CountdownElements through two timed phases
 * per digit: a scale-in, then a fade-out that chains to the next digit. After the last digit it
 * calls OverlayState toward FromState. Before the countdown runs, B leaves to the main menu and
 * Draw2D shows the dialog; once it runs, Draw2D shows only the animated digit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    class JoinIn : MenuState
    {
        /// <summary>
        /// Once true, B is ignored, the dialog is replaced by the digit and Update stops restarting
        /// the countdown.
        /// </summary>
        private bool CountdownStarted = false;

        private Rectangle DialogRect = new Rectangle();

        private Vector2 DialogPos = new Vector2(0, 0);

        /// <summary>
        /// Only index 0 is read, by Update and by the dialog text.
        /// </summary>
        private bool[] PlayerPressedStart = new bool[2];

        public AnimatedDisplayElement CountdownElements = new AnimatedDisplayElement();

        public JoinIn(Game1 _game) :
            base(_game)
        {
            // Places the dialog's top-left corner 250 px left of and 200 px above the screen
            // centre; at 1280x720 that is (390, 160).
            DialogPos.X = Game.graphics.PreferredBackBufferWidth / 2f - 250;
            DialogPos.Y = Game.graphics.PreferredBackBufferHeight / 2f - 200;

            CountdownElements = new AnimatedDisplayElement();

            // Set before LoadContent so that the base class places the button hints at the Small
            // offsets.
            PopupType = EPopupType.Small;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The dialog is sized from the SmallPopup texture, so the texture must be available
            // here.
            DialogRect = new Rectangle((int)DialogPos.X, (int)DialogPos.Y,
                Renderer.SmallPopup.Width, Renderer.SmallPopup.Height);

            // Menu items are anchored 30 px in from the dialog's right edge and 100 px up from its
            // bottom.
            MenuPosition.X = (int)(DialogPos.X + Renderer.SmallPopup.Width - 30);
            MenuPosition.Y = (int)(DialogPos.Y + Renderer.SmallPopup.Height - 100);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

            // Both flags are preset, so the countdown starts on the first Update without waiting
            // for a button press.
            PlayerPressedStart[0] = true;
            PlayerPressedStart[1] = true;
            
            CountdownStarted = false;

            ShowAbortButton = true;
            ShowContinueButton = false;
            ShowSelectButton = false;
        }

        /// <summary>
        /// Repeats Enter's reset, makes the state visible and input-active, and sets
        /// Tutorial.GameStarted.
        /// </summary>
        public override void Show(EStates fromState)
        {
            base.Show(fromState);

            RenderStatus = EGameStateRenderStatus.Visible;
            InputStatus = EGameStateInputStatus.Active;

            MenuWindow.X = 0;
            MenuWindow.Y = 0;
            MenuWindow.Width = Game.dekoBoard.ColPipes;
            MenuWindow.Height = Game.dekoBoard.RowPipes;

            PlayerPressedStart[0] = true;
            PlayerPressedStart[1] = true;
            CountdownStarted = false;

            ShowAbortButton = true;
            ShowContinueButton = false;
            ShowSelectButton = false;

            Tutorial.GameStarted = true;
        }

        public void StartCountdown(string countdownText)
        {
            // Restarts the scale phase. ScaleTime 1 means scale 0, and FadeTime 0 keeps the fade
            // block idle until the scale-in ends.
            CountdownElements.TotalScaleTime = 0.3f;

            CountdownElements.ScaleTime = 1.0f;

            CountdownElements.TotalFadeTime = 0.3f;

            CountdownElements.FadeTime = 0f;

            CountdownElements.Scale = 0f;

            CountdownElements.Color.A = 255;

            CountdownElements.DisplayText = countdownText;

            CountdownElements.Visible = true;

            // Hides the Back hint while counting, matching the B check in HandleInput.
            ShowAbortButton = false;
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

            if (!CountdownStarted)
            {
                if (PlayerPressedStart[0])
                {
                    StartCountdown("3");
                    CountdownStarted = true;
                }

            }

            // Each phase lasts about 0.3 s. At 60 fps, ScaleTime drops by (1/60)/0.3 ≈ 0.056 per
            // frame, reaching 0 after about 18 frames.
            if (CountdownElements.ScaleTime > 0.0f)
            {
                CountdownElements.ScaleTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / CountdownElements.TotalScaleTime;
                CountdownElements.Scale = 1.0f - CountdownElements.ScaleTime;

                if (CountdownElements.ScaleTime <= 0.0f)
                {
                    CountdownElements.FadeTime = 1.0f;
                    CountdownElements.Scale = 1.0f;

                    // The cue plays once per digit, at the moment the digit reaches full size.
                    AudioManager.PlayCue("count_down");

                }
            }

            if (CountdownElements.FadeTime > 0.0f)
            {
                CountdownElements.FadeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / CountdownElements.TotalFadeTime;
                // Alpha follows FadeTime linearly; at FadeTime 0.5 it is (byte)127.5 = 127.
                CountdownElements.Color.A = (byte)(255.0f * CountdownElements.FadeTime);

                if (CountdownElements.FadeTime <= 0.0f)
                {
                    // The next digit is chosen by comparing the displayed text. Three digits at
                    // about 0.6 s each make the whole countdown last about 1.8 s.
                    if (CountdownElements.DisplayText == "3")
                    {
                        StartCountdown("2");
                    }
                    else if (CountdownElements.DisplayText == "2")
                    {
                        StartCountdown("1");
                    }
                    else
                    {
                        CountdownElements.Visible = false;

                        // Any text other than "3" or "2" ends the countdown.
                        StateManager.OverlayState(EStates.JoinIn, FromState);
                    }
                }
            }
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.HandleInput(gameTime);

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.Start))
            {
                PlayerPressedStart[0] = true;
            }

            if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.Start))
            {
                PlayerPressedStart[1] = true;
            }

            // Backing out is only possible before the countdown has started.
            if (!CountdownStarted && InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.B))
            {
                AudioManager.PlayCue("menu_back");
                // The state that opened this popup is exited first, then the state manager
                // switches to the main menu.
                StateManager.GetState(FromState).ExitState();

                StateManager.SwitchState(EStates.JoinIn, EStates.MainMenu);
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            if (!CountdownStarted)
            {
                Game.sprite.Draw(Renderer.SmallPopup, DialogRect, Color.White);
                TextManager.DrawText((int)(position.X + (dimension.X / 2)), (int)(position.Y + (dimension.Y / 2)), ColorManager.PrimaryColor.Bright,
                    PlayerPressedStart[0] ? "Ready!" : "Press start when ready.", ETextSize.FontSize1, 1.0f, Align.Center, Align.Middle);
            }
            else
            {
                for (int index = 0; index < 2; index++)
                {
                    if (CountdownElements.Visible)
                    {
                        // Drawn at the screen centre in the largest font, using the current scale
                        // and alpha.
                        TextManager.DrawText(ScoreDisplay.ScreenCenter.X, ScoreDisplay.ScreenCenter.Y,
                        CountdownElements.Color, CountdownElements.DisplayText, ETextSize.FontSize4,
                        CountdownElements.Scale, Align.Center, Align.Middle);
                    }
                }
            }

            // Called last, so the base button hints and items are drawn over the dialog.
            base.Draw2D(gameTime);
        }
    }
}
