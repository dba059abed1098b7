/*
 * Keeps every Animation in a registry keyed by an integer handle and drives them all once per
 * frame. Initialize must run first: it stores the game and loads the background texture that each
 * Animation's constructor reads, plus a trial-mode overlay image. AddAnimation hands out handles,
 * and the per-handle helpers forward to the matching Animation while ignoring negative handles, so
 * -1 can stand for no animation. Update and Draw walk all animations. While any animation plays in
 * trial mode outside the help menu, they also run a modal overlay that the A button hides for 30
 * seconds.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace Paipa
{
    public static class AnimationManager
    {
        public static Game1 Game;
        public static Texture2D AnimBackground;
        public static Texture2D TrialTool;
        public static Rectangle TrialToolRect;
        /// <summary>
        /// Seconds left before the trial overlay may reappear; 0 means it may show now.
        /// </summary>
        public static float ExitedTrialToolTimer = 0;
        /// <summary>
        /// Recomputed in every Update: true when at least one animation would show the trial
        /// overlay this frame.
        /// </summary>
        public static bool TrialToolDialogOpen = false;
      
        public static Dictionary<int, Animation> Animations = new Dictionary<int, Animation>();

        public static void Initialize(Game1 game)
        {
            Game = game;
            AnimBackground = Game.Content.Load<Texture2D>("Textures//animationBkg");
            TrialTool = Game.Content.Load<Texture2D>("Textures//trialtool");
        }

        public static int AddAnimation(int posX, int posY, string animationName, int frameCount, float totalTime)
        {
            // The handle is the current count, so the first three animations added get 0, 1 and 2.
            int key = Animations.Count;
            Animations.Add(key, new Animation(posX, posY, Game, animationName, frameCount, totalTime));            
            return key;
        }
        
        public static Animation GetAnimation(int animationIndex)
        {
            // Negative handles return null; a non-negative handle missing from the dictionary
            // throws KeyNotFoundException.
            if (animationIndex >= 0)
            {
                return Animations[animationIndex];
            }
            else
            {
                return null;
            }
        }

        public static void PlayAnimation(int animationIndex)
        {
            if (animationIndex >= 0)
            {
                Animations[animationIndex].Play();
            }
        }

        public static void SetPosition(int animationIndex, IntPosition position)
        {
            if (animationIndex >= 0)
            {
                // IntPosition is a class, so the animation keeps the caller's object and later
                // changes to it move the animation in Draw(sprite).
                Animations[animationIndex].Position = position;
            }
        }

        public static void StopAnimation(int animationIndex)
        {
            if (animationIndex >= 0)
            {
                Animations[animationIndex].Stop();
            }
        }

        public static void SetVisible(int animationIndex, bool bVisible) 
        {
            if (animationIndex >= 0)
            {
                Animations[animationIndex].SetVisible(bVisible);
            }            
        }

        public static void Update(GameTime gameTime)
        {
            // Cleared before the loop so the flag reflects only this frame's animations.
            TrialToolDialogOpen = false;
            foreach (KeyValuePair<int, Animation> pair in Animations)
            {                
                pair.Value.Update(gameTime);
                // Same condition as in Draw; the overlay counts as open only while the cooldown is
                // exactly zero.
                if (pair.Value.Playing && StateManager.Game.IsTrialMode() && StateManager.GetCurrentState() != EStates.HelpMenu && ExitedTrialToolTimer == 0f)
                {
                    TrialToolDialogOpen = true;
                    if (InputManager.GetButtonEvent(Game.ControllingPlayer, Buttons.A))
                    {
                        // The check runs once per matching animation, but a press only sets the
                        // same 30-second value, however many animations match.
                        ExitedTrialToolTimer = 30f;
                    }
                }
            }
            if (ExitedTrialToolTimer > 0f)
            {
                // Count down in game time and clamp at zero so the == 0 tests match again.
                ExitedTrialToolTimer -= (float)(gameTime.ElapsedGameTime.TotalSeconds);
                if (ExitedTrialToolTimer <= 0)
                {
                    ExitedTrialToolTimer = 0f;
                }
            }
        }

        public static void Draw(SpriteBatch sprite)
        {
            Vector2 pos;
            Rectangle rect;
            Color col;
            Rectangle rectBtn;
            foreach (KeyValuePair<int, Animation> pair in Animations)
            {
                // The overlay is drawn once per qualifying animation, just before it, using that
                // animation's alpha so the overlay fades with it.
                if (pair.Value.Playing && StateManager.Game.IsTrialMode() && StateManager.GetCurrentState() != EStates.HelpMenu && ExitedTrialToolTimer == 0f)
                {
                    pos = Vector2.Zero;
                    pos.X = Game.graphics.PreferredBackBufferWidth / 2f;
                    // The popup is centered horizontally 50 pixels below screen center; the
                    // overlay image below sits 20 pixels lower still.
                    pos.Y = Game.graphics.PreferredBackBufferHeight / 2f + 50f;
                    rect = new Rectangle(0, 0, Renderer.MediumPopup.Width, Renderer.MediumPopup.Height);
                    col = new Color(Color.White, pair.Value.Color.A);
                    Game.sprite.Draw(Renderer.MediumPopup, pos - 0.5f * new Vector2(rect.Width, rect.Height), rect, col);
                    TrialToolRect = new Rectangle(0, 0, TrialTool.Width, TrialTool.Height);
                    pos.Y = Game.graphics.PreferredBackBufferHeight / 2f + 70f;
                    Game.sprite.Draw(TrialTool, pos - 0.5f * new Vector2(TrialToolRect.Width, TrialToolRect.Height), TrialToolRect, pair.Value.Color);
                    // The A button is drawn at half its texture size, placed relative to the
                    // bottom-right corner, with the text right-aligned so it ends at the button's
                    // left edge.
                    rectBtn = new Rectangle(Game.graphics.PreferredBackBufferWidth - 250, Game.graphics.PreferredBackBufferHeight - 270 + Renderer.AButton.Height / 4, Renderer.AButton.Width / 2, Renderer.AButton.Height / 2);
                    Game.sprite.Draw(Renderer.AButton, rectBtn, Color.White);
                    TextManager.DrawText(rectBtn.X, rectBtn.Y + rectBtn.Height / 2, Color.Green, "Continue", ETextSize.FontSize1, 1f, Align.Right, Align.Middle);
                }
                // Animation.Draw suppresses itself under the same trial condition, so only the
                // overlay is visible then.
                pair.Value.Draw(sprite);
            }
        }

        public static void StopAll()
        {
            // Stop does nothing for animations that are already stopped.
            foreach (KeyValuePair<int, Animation> pair in Animations)
            {
                pair.Value.Stop();
            }            
        }
    }
}
