/*
 * Owns every game state in a dictionary keyed by EStates and drives them each frame. States with
 * Active input get HandleInput; Visible states get Update and are drawn, inactive ones first so
 * the state with input draws over them. SwitchState is a two-phase fade: when fade-out ends,
 * Update exits the old state and enters the new one, then fades back in, and grants input only
 * after that. OverlayState swaps states at once with no fade. Initialize must run before drawing,
 * and each state must be added with AddState before it is looked up or switched to.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;

namespace Paipa
{
    public static class StateManager
    {
        public static Game1 Game;
        /// <summary>
        /// Rebuilt on every ActivateClipPlane call from waterPlaneL and the current matrices.
        /// </summary>
        static Plane WaterClipPlane;

        public static Texture2D VignetteTexture;
        public static Texture2D TransitionTexture;

        #region TransitionParameters
        static EStates CurrentState = EStates.Invalid;
        /// <summary>
        /// The fade animates only this colour's alpha, and DrawTransition stretches it over the
        /// whole screen. It starts as opaque black, so the screen stays covered until a fade-in
        /// lowers the alpha.
        /// </summary>
        public static Color TransitionColor = Color.Black;
        /// <summary>
        /// TransitionTime runs from 0 to 1 across a fade. Dividing elapsed seconds by
        /// TransitionTotalTime (0.5) makes each fade last half a second of game time.
        /// </summary>
        static float TransitionTime = 0f;
        static float TransitionTotalTime = 0.5f;
        public static bool ExitingState = false;
        public static bool EnteringState = false;
        public static EStates FromState = EStates.Invalid;
        public static EStates ToState = EStates.Invalid;
        public static bool FadeIn = false;
        public static bool FadeOut = false;
        public static bool ExitingGame = false;
        #endregion

        /// <summary>
        /// Holds at most one state for each EStates value; AddState replaces any state already
        /// stored under the same key.
        /// </summary>
        static Dictionary<EStates, GameState> states = new Dictionary<EStates, GameState>();
        /// <summary>
        /// Plane coefficients in the water's local space: -0.5y + 1 = 0, which is the plane y = 2,
        /// with its normal along -Y.
        /// </summary>
        static Vector4 waterPlaneL = new Vector4(0, -0.5f, 0, 1);

        #region Initialize methods

        public static void Initialize(Game1 game)
        {
            Game = game;

            TransitionTexture = Game.Content.Load<Texture2D>("Textures//blank");
            VignetteTexture = Game.Content.Load<Texture2D>("Textures//Vignette");
        }

        #endregion

        #region Getter

        /// <summary>
        /// Invalid returns null. Any other key that was not added makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public static GameState GetState(EStates state)
        {
            if (state == EStates.Invalid)
                return null;
            return states[state];
        }

        public static EStates GetCurrentState()
        {
            return CurrentState;
        }

        #endregion

        #region Updating methods

        public static void Update(GameTime gameTime)
        {
            // Input and update are gated separately. A state that is Visible but Inactive, as both
            // states are during a switch, keeps updating but ignores input.
            foreach (KeyValuePair<EStates, GameState> state in states) {
                if (state.Value.InputStatus == EGameStateInputStatus.Active) {
                    state.Value.HandleInput(gameTime);
                }
                if (state.Value.RenderStatus == EGameStateRenderStatus.Visible) {
                    state.Value.Update(gameTime);
                }
            }

            #region Fading
            // Fade-out raises alpha from 0 to 255, and fade-in lowers it from 255 to 0. At 1/60 s
            // per frame, TransitionTime grows about 0.033 per frame, so a fade takes about 30
            // frames. Overshoot is clamped to 1, so the final alpha is exactly 255 or 0.
            if (FadeOut || FadeIn) {
                if (TransitionTime < 1f) {
                    TransitionTime += (float)gameTime.ElapsedGameTime.TotalSeconds / TransitionTotalTime;
                    if (TransitionTime > 1f) {
                        TransitionTime = 1f;
                    }
                    if (FadeOut) {
                        TransitionColor.A = (byte)(255 * TransitionTime);
                    }
                    if (FadeIn) {
                        TransitionColor.A = (byte)(255 * (1 - TransitionTime));
                    }

                    // Resetting the time readies the next fade. Clearing both flags is what the
                    // transition block below waits for, and that block runs in this same call.
                    if (TransitionTime >= 1f) {
                        TransitionTime = 0f;

                        FadeOut = false;
                        FadeIn = false;
                    }
                }
            }
            #endregion

            #region Transition

            // Phase one waits until fade-out has finished, so the swap happens while the screen is
            // fully covered. The old state is hidden, made inactive and exited. The new state is
            // made visible and entered, and the fade-in is then started.
            if (ExitingState) {
                if (!FadeOut) {
                    if (FromState != EStates.Invalid) {
                        states[FromState].RenderStatus = EGameStateRenderStatus.Hidden;
                        states[FromState].InputStatus = EGameStateInputStatus.Inactive;
                        states[FromState].ExitState();
                    }
                    if (ToState != EStates.Invalid) {
                        states[ToState].RenderStatus = EGameStateRenderStatus.Visible;
                        CurrentState = ToState;
                        states[ToState].Enter(FromState);
                    }
                    ExitingState = false;
                    EnteringState = true;
                    FadeIn = true;
                }
            }
            // Phase two: once fade-in ends, the new state gets input. Until then, only a state
            // whose Enter activates itself reacts to input.
            if (EnteringState) {
                if (!FadeIn) {
                    if (ToState != EStates.Invalid) {
                        states[ToState].InputStatus = EGameStateInputStatus.Active;
                    }
                    EnteringState = false;
                }
            }
            #endregion
        }

        #endregion

        #region Drawing methods

        /// <summary>
        /// A plane is transformed by the inverse transpose of the matrix applied to points. This
        /// moves the local water plane into the space after the water's world matrix and
        /// ViewProjection. Only clip plane 0 is set, and only when underWater is true.
        /// </summary>
        public static void ActivateClipPlane(bool underWater, int playerIndex)
        {
            if (underWater == true) {
                Matrix invertWVP = Matrix.Invert(Game.Water.mWorld * Renderer.ViewProjection);
                invertWVP = Matrix.Transpose(invertWVP);
                Vector4 vec = Vector4.Transform(waterPlaneL, invertWVP);

                WaterClipPlane.Normal.X = vec.X;
                WaterClipPlane.Normal.Y = vec.Y;
                WaterClipPlane.Normal.Z = vec.Z;
                WaterClipPlane.D = vec.W;
                // Set clip planes
                Game.GraphicsDevice.ClipPlanes[0].IsEnabled = true;
                Game.GraphicsDevice.ClipPlanes[0].Plane = WaterClipPlane;
            }
        }

        /// <summary>
        /// Turns off planes 0 and 1 whatever was enabled before.
        /// </summary>
        public static void DeactivateClipPlane()
        {
            Game.GraphicsDevice.ClipPlanes[0].IsEnabled = false;
            Game.GraphicsDevice.ClipPlanes[1].IsEnabled = false;
        }

        /// <summary>
        /// The loop body runs once. Scene pieces draw first, then particles chosen by
        /// Game.ClipUnderWater: bubbles when true, steam and drops when false. Visible states draw
        /// after that, inactive before active. At the end, render target 0 goes back to the back
        /// buffer and the clip planes are disabled.
        /// </summary>
        public static void Draw3D(GameTime gameTime)
        {
            for (int index = 0; index < 1; index++) {
                ActivateClipPlane(Game.ClipUnderWater, index);
                Game.WallBack.Draw(gameTime);

                Game.WallLeft.Draw(gameTime);
                Game.Pegel.Draw(gameTime);

                Game.WallLeftEdge.Draw(gameTime);
                Game.WallLeftDirt.Draw(gameTime);

                Game.WallRight.Draw(gameTime);

                Game.WallRightEdge.Draw(gameTime);
                Game.WallRightDirt.Draw(gameTime);

                Game.sparksParticles.Draw(gameTime);
                Game.dustParticles.Draw(gameTime);

                if (Game.ClipUnderWater == true) {
                    Game.bubblesParticles.Draw(gameTime);
                } else {
                    Game.steamParticles.Draw(gameTime);
                    Game.dropsParticles.Draw(gameTime);
                }

                foreach (KeyValuePair<EStates, GameState> state in states) {
                    if (state.Value.RenderStatus == EGameStateRenderStatus.Visible) {
                        if (state.Value.InputStatus == EGameStateInputStatus.Inactive) {
                            state.Value.Draw3D(gameTime);
                        }
                    }
                }
                foreach (KeyValuePair<EStates, GameState> state in states) {
                    if (state.Value.RenderStatus == EGameStateRenderStatus.Visible) {
                        if (state.Value.InputStatus == EGameStateInputStatus.Active) {
                            state.Value.Draw3D(gameTime);
                        }
                    }
                }
                Game.GraphicsDevice.SetRenderTarget(0, null);
                DeactivateClipPlane();
            }
        }

        /// <summary>
        /// All 2D drawing happens inside one BeginSprite/EndSprite pair. The transition overlay is
        /// drawn last, so a fade covers the vignette and every state.
        /// </summary>
        public static void Draw2D(GameTime gameTime)
        {
            TextManager.BeginSprite();
            Game.sprite.Draw(VignetteTexture, Renderer.BackBufferRectangle, Color.White);
            foreach (KeyValuePair<EStates, GameState> state in states) {
                if (state.Value.RenderStatus == EGameStateRenderStatus.Visible) {
                    if (state.Value.InputStatus == EGameStateInputStatus.Inactive) {
                        state.Value.Draw2D(gameTime);
                    }
                }
            }
            foreach (KeyValuePair<EStates, GameState> state in states) {
                if (state.Value.RenderStatus == EGameStateRenderStatus.Visible) {
                    if (state.Value.InputStatus == EGameStateInputStatus.Active) {
                        state.Value.Draw2D(gameTime);
                    }
                }
            }
            DrawTransition();
            TextManager.EndSprite();
        }

        public static void DrawTransition()
        {
            Game.sprite.Draw(TransitionTexture, Renderer.BackBufferRectangle, TransitionColor);
        }

        #endregion

        #region Transition
        /// <summary>
        /// Only records the request and starts fade-out; the exit and enter happen in later Update
        /// calls. Both keys are indexed here, so both states must have been added. A second call
        /// before the first completes overwrites FromState and ToState.
        /// </summary>
        public static void SwitchState(EStates fromState, EStates toState)
        {
            FromState = fromState;
            ToState = toState;
            ExitingState = true;

            FadeOut = true;

            states[fromState].InputStatus = EGameStateInputStatus.Inactive;
            states[toState].InputStatus = EGameStateInputStatus.Inactive;
        }

        /// <summary>
        /// Swaps states at once, with no fade. The previous key is passed to Show, and visibility
        /// and input are left to each state's Hide and Show.
        /// </summary>
        public static void OverlayState(EStates fromState, EStates toState)
        {
            states[fromState].Hide();
            states[toState].Show(fromState);
            CurrentState = toState;
        }
        #endregion

        #region Adding State

        /// <summary>
        /// Builds the state for the key, loads its content and stores it. Keys without a case, such
        /// as Invalid, add nothing. Initialize must have set Game first, because Game is passed to
        /// every constructor.
        /// </summary>
        public static void AddState(EStates eState)
        {
            GameState newState = null;
            switch (eState) {
                case EStates.MainMenu:
                newState = new MainMenu(Game); break;
                case EStates.OptionsMenu:
                newState = new OptionsMenu(Game); break;
                case EStates.Singleplayer:
                newState = new Singleplayer(Game); break;
                case EStates.GameMenu:
                newState = new GameMenu(Game); break;
                case EStates.HelpMenu:
                newState = new HelpMenu(Game); break;
                case EStates.Scoreboard:
                newState = new ScoreBoard(Game); break;
                case EStates.ExitScreen:
                newState = new ExitScreen(Game); break;
                case EStates.ConnectController:
                newState = new ConnectController(Game); break;
                case EStates.Credits:
                newState = new Credits(Game); break;
                case EStates.Intro:
                newState = new Intro(Game); break;
                case EStates.Label:
                newState = new Label(Game); break;
                case EStates.JoinIn:
                newState = new JoinIn(Game); break;
                case EStates.GameOver:
                newState = new GameOver(Game); break;
                case EStates.SignedOut:
                newState = new SignedOut(Game); break;
            }

            if (newState != null) {
                newState.LoadContent();
                states[eState] = newState;
            }
        }

        #endregion
    }
}
