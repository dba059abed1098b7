/*
 * Title screen state that shows the logo over the whole back buffer with a pulsing "Press Start"
 * line and waits for Start on any of the four gamepads. A standard gamepad becomes the controlling
 * player and the state switches to the main menu; any other controller type only brings up a
 * notice. Audio is paused when the screen is entered and resumed, with background sounds, when it
 * is left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Paipa
{
    class Intro : GameState
    {
        Vector2 v_title_pos = new Vector2();
        Texture2D BackgroundTexture;
        Rectangle BackgroundRectangle;

        /// <summary>
        /// FadeTime runs from 1 down to 0 at 1 / FadeTotalTime per second; FadeOut chooses whether
        /// the alpha falls or rises over that run.
        /// </summary>
        bool FadeOut = true;
        float FadeTime = 1f;
        float FadeTotalTime = 1f;
        Color FadeColor = ColorManager.PrimaryColor.Bright;

        public bool NotAGamepad = false;


        public Intro(Game1 _game)
            : base(_game)
        {
            v_title_pos.X = Game.GraphicsDevice.PresentationParameters.BackBufferWidth * 0.5f;
            v_title_pos.Y = Game.GraphicsDevice.PresentationParameters.BackBufferHeight * 0.5f;

            // Built hidden and without input.
            RenderStatus = EGameStateRenderStatus.Hidden;
            InputStatus = EGameStateInputStatus.Inactive;

            BackgroundTexture = Game.Content.Load<Texture2D>("Textures//Logo");

            BackgroundRectangle = new Rectangle(0, 0,
                                        Game.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                        Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
        }

        public override void Enter(EStates fromState)
        {
            base.Enter(fromState);
            AudioManager.Pause(true);
        }

        public override void ExitState()
        {
            base.ExitState();
            AudioManager.Pause(false);
            AudioManager.PlayBackgroundSounds();
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void HandleInput(GameTime gameTime) {
            base.HandleInput(gameTime);

            // make controller functions
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++) {
                GamePadState gamePadState = GamePad.GetState(i); // current state of the i-th gamepad

                // Switch to new State if Start is pressed
                if (gamePadState.IsButtonDown(Buttons.Start)) {
                    // Only the GamePad type is accepted; other controller types set NotAGamepad,
                    // which nothing in this class clears.
                    if (GamePad.GetCapabilities(i).GamePadType == GamePadType.GamePad) {
                        Game.ControllingPlayer = i;
                        AudioManager.PlayCue("menu_select");
                        // The loop goes on after the switch, so if several pads press Start in the
                        // same call, the last one checked becomes ControllingPlayer.
                        StateManager.SwitchState(EStates.Intro, EStates.MainMenu);
                    } else {
                        NotAGamepad = true;
                    }
                }
            }

            // The fade is advanced here rather than in Update, so it moves only while this state
            // handles input.
            if (FadeTime > 0) {
                FadeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds * (1f / FadeTotalTime);
                if (FadeOut) {
                    // Alpha maps FadeTime into 100..255: 1 gives 255, 0.5 gives 177, 0 gives 100.
                    FadeColor.A = (byte)(100 + (255 - 100) * FadeTime);
                } else {
                    FadeColor.A = (byte)(100 + (255 - 100) * (1f - FadeTime));
                }

                // At the end the direction flips and FadeTime restarts at 1, so the text pulses
                // between alpha 100 and 255 once per second and this block runs on every call.
                if (FadeTime <= 0) {
                    FadeOut = !FadeOut;
                    FadeTime = 1f;
                }
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            base.Draw2D(gameTime);

            //draw Logo
            Game.sprite.Draw(BackgroundTexture, BackgroundRectangle, Color.White);

            TextManager.DrawText(v_title_pos.X,
                                 Game.GraphicsDevice.PresentationParameters.BackBufferHeight - 110,
                                 FadeColor,
                                 "Press Start",
                                 ETextSize.FontSize1,
                                 1f,
                                 Align.Center,
                                 Align.Middle);

            if (NotAGamepad)
            {
                TextManager.DrawText(v_title_pos.X,
                                 Game.GraphicsDevice.PresentationParameters.BackBufferHeight - 80,
                                 FadeColor,
                                 "Please use a gamepad",
                                 ETextSize.FontSize1,
                                 1f,
                                 Align.Center,
                                 Align.Middle);
            }

        }
    }
}
