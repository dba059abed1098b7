/*
 * Splash state that plays a 40-frame animation on a black background and then moves on to the
 * intro. After a 0.5 second delay it shows a new frame every 0.04 seconds, holds the last frame
 * for 2 seconds and switches to Intro. Start or A on any gamepad skips straight there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Paipa {
    class Label : GameState {
        private Texture2D[] LabelTextures = new Texture2D[40];
        private Rectangle LabelRectangle;

        private bool AnimationActive = false;
        private int AnimationCounter;

        private float DefaultAnimationTime = 0.04f;
        private float AnimationTime;

        private float StartAnimationTimer = 0.5f;
        private float SwitchStateTimer = 0f;

        public Label(Game1 _game)
            : base(_game) {
            this.RenderStatus = EGameStateRenderStatus.Visible;
            this.InputStatus = EGameStateInputStatus.Active;

            AnimationTime = DefaultAnimationTime;

            for (int i = 1; i <= LabelTextures.Length; i++) {
                // Frame names get a zero-padded four-digit number: i = 7 loads Label0007, i = 23
                // loads Label0023.
                LabelTextures[i - 1] = Game.Content.Load<Texture2D>("Textures//Animations//Label//Label" + (i < 10 ? "000" : "00") + i);
            }

            // Sized and placed from the first frame, centred and moved 50 pixels down; every frame
            // is drawn into this rectangle.
            LabelRectangle = new Rectangle(Game.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 - LabelTextures[0].Width / 2,
            Game.GraphicsDevice.PresentationParameters.BackBufferHeight / 2 - LabelTextures[0].Height / 2 + 50,
            LabelTextures[0].Width,
            LabelTextures[0].Height);
        }

        public override void Enter(EStates fromState) {
            base.Enter(fromState);
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);

            if (StartAnimationTimer > 0) {
                StartAnimationTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (StartAnimationTimer <= 0) {
                    AnimationActive = true;
                }
            }

            if (AnimationActive) {
                // The counter goes from 0 to 39 and stops at the last frame, advancing at most one
                // frame per Update. With steady frame timing the last frame appears 0.5 + 39 *
                // 0.04 = 2.06 seconds after the state starts updating.
                if (AnimationCounter < LabelTextures.Length - 1) {
                    AnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (AnimationTime <= 0) {
                        AnimationTime = DefaultAnimationTime;
                        AnimationCounter++;
                        if (AnimationCounter == LabelTextures.Length - 1) {
                            // animation has finished, wait for 2 seconds
                            SwitchStateTimer = 2f;
                        }
                    }
                }
            }

            // Stays zero until the last frame is reached, so the switch happens once, 2 seconds
            // later.
            if (SwitchStateTimer > 0) {
                SwitchStateTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (SwitchStateTimer <= 0) {
                    StateManager.SwitchState(EStates.Label, EStates.Intro);
                }
            }
        }

        public override void HandleInput(GameTime gameTime) {
            base.HandleInput(gameTime);

            // make controller functions
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++) {
                GamePadState gamePadState = GamePad.GetState(i); // current state of the i-th gamepad

                // Switch to new State if either button is pressed
                if (gamePadState.IsButtonDown(Buttons.Start) ||
                    gamePadState.IsButtonDown(Buttons.A)) {
                    // Called once for each pad holding either button in this call.
                    StateManager.SwitchState(EStates.Label, EStates.Intro);
                }
            }
        }

        public override void Draw2D(GameTime gameTime) {
            base.Draw2D(gameTime);

            // The transition texture tinted black covers the back buffer behind the frame.
            Game.sprite.Draw(StateManager.TransitionTexture, Renderer.BackBufferRectangle, Color.Black);
            Game.sprite.Draw(LabelTextures[AnimationCounter], LabelRectangle, Color.White);
        }

    }
}
