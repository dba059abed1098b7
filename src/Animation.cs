/*
 * Plays a sprite-sheet animation: one texture holding equally wide frames side by side, stepped
 * through by a countdown of the remaining fraction of a pass and shown with a one-second fade.
 * Play and Stop start and end playback and call SetVisible, which arms the fade. Update runs every
 * frame: it advances the frame index and the fade alpha, and it can call Stop itself. Draw renders
 * the shared background from AnimationManager and then the current frame, both centered on a
 * position. The constructor reads AnimationManager.AnimBackground, so AnimationManager.Initialize
 * must run before any Animation is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    public class Animation
    {
        /// <summary>
        /// Single composed texture; frame i occupies the horizontal strip starting at i *
        /// FrameWidth.
        /// </summary>
        public Texture2D Frame;

        /// <summary>
        /// Seconds for one full pass through all frames; Update divides elapsed time by it, so it
        /// must not be zero.
        /// </summary>
        public float TotalTime = 1.0f;
        /// <summary>
        /// Remaining fraction of the current pass, counting down from 1 to 0.
        /// </summary>
        public float Time;
        public int CurrentFrame = 0;
        public bool Looped = true;

        public string Name = "";
        public IntPosition Position = new IntPosition(0, 0, 0);
        public Rectangle SrcRect;
        public Rectangle DestRect;
        public Rectangle BkgRect;
        public bool Playing = false;
        /// <summary>
        /// Seconds left in the current one-second fade; zero means no fade is running.
        /// </summary>
        public float FadeTime;
        /// <summary>
        /// 1 fades in; -1 fades out and ends playback when the fade finishes.
        /// </summary>
        public int FadeDirection;
        public Color Color = ColorManager.PrimaryColor.Bright;
        public int MaxAlpha = 255;
        public int FrameWidth;
        public int FramesCount;

        public Animation(int posX, int posY, Game game, string animationName, int frameCount, float totalTime)
        {
            TotalTime = totalTime;
            Name = animationName;
            FramesCount = frameCount;
            Position.X = posX;
            Position.Y = posY;
            string path = "Textures//Animations//" + animationName + "_Composed";
            Frame = game.Content.Load<Texture2D>(path);
            // Integer division: a 1000-pixel-wide sheet with 3 frames gives 333-pixel frames and
            // leaves the last pixel column unused.
            FrameWidth = Frame.Width / FramesCount;
            SrcRect = new Rectangle(0, 0, FrameWidth, Frame.Height);
            // The destination size is fixed at 100x100 whatever the frame size; Draw recomputes X
            // and Y from the position passed to it.
            DestRect = new Rectangle(Position.X - (FrameWidth / 2), Position.Y - (Frame.Height / 2), 100, 100);
            BkgRect = new Rectangle(Position.X - (AnimationManager.AnimBackground.Width / 2), Position.Y - (AnimationManager.AnimBackground.Height / 2), AnimationManager.AnimBackground.Width, AnimationManager.AnimBackground.Height);
        }

        public void Play()
        {
            if (!Playing)
            {
                Time = 1.0f;
                CurrentFrame = 0;
                Playing = true;
                SetVisible(true);
            }
        }

        public void Stop()
        {
            if (Playing)
            {
                Time = 0f;
                CurrentFrame = 0;
                Playing = false;
                SetVisible(false);
            }
        }

        public void SetVisible(bool bVisible)
        {
            if (bVisible)
            {
                FadeTime = 1.0f;
                FadeDirection = 1;
            }
            else
            {
                FadeTime = 1.0f;
                FadeDirection = -1;
            }
        }

        public void Update(GameTime gameTime)
        {
            if (Time > 0f && Playing)
            {
                // With TotalTime 2 and a 0.5 s frame, Time drops by 0.25. With 4 frames, perc 0.6
                // gives frame 2, and the modulo maps perc exactly 1 back to frame 0 instead of one
                // past the end.
                Time -= (float)(gameTime.ElapsedGameTime.TotalSeconds) / TotalTime;
                float perc = 1 - (Time);
                CurrentFrame = (int)((perc * FramesCount) % FramesCount);
                SrcRect.X = CurrentFrame * FrameWidth;
                if (Time <= 0)
                {
                    if (Looped)
                    {
                        // Carry the overshoot into the next pass, so Time -0.05 becomes 0.95 and
                        // frame timing does not drift.
                        Time = 1 + Time;
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
            // Alpha ramps linearly over one second, toward MaxAlpha when fading in and toward 0
            // when fading out.
            if (FadeTime > 0f)
            {
                FadeTime -= (float)(gameTime.ElapsedGameTime.TotalSeconds);
                if (FadeTime < 0f)
                {
                    FadeTime = 0f;
                }
                if (FadeDirection == -1)
                {
                    Color.A = (byte)(MaxAlpha * FadeTime);
                }
                else
                {
                    Color.A = (byte)(MaxAlpha - (MaxAlpha * FadeTime));
                }
                if (FadeTime <= 0 && FadeDirection == -1)
                {
                    Color.A = 255;
                    Stop();
                }
            }
        }

        public void Draw(SpriteBatch sprite)
        {
            Draw(sprite, Position);
        }

        public void Draw(SpriteBatch sprite, IntPosition position)
        {
            // Nothing is drawn unless playing, and in trial mode the animation is drawn only on
            // the help menu state.
            if (Playing && !( StateManager.Game.IsTrialMode() && StateManager.GetCurrentState() != EStates.HelpMenu ))
            {
                // Both rectangles are centered on the given position, which takes precedence over
                // the stored Position.
                BkgRect.X = position.X - (BkgRect.Width / 2);
                BkgRect.Y = position.Y - (BkgRect.Height / 2);
                sprite.Draw(AnimationManager.AnimBackground, BkgRect, Color);
                
                DestRect.X = position.X - (DestRect.Width / 2);
                DestRect.Y = position.Y - (DestRect.Height / 2);
                sprite.Draw(Frame, DestRect, SrcRect, Color);
            }
        }
    }
}
