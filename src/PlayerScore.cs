/*
 * Holds the state behind the score display. DisplayElement counts a shown number up towards a
 * target and plays a sound cue while doing so. AnimatedDisplayElement pops a text in by scaling
 * it, then fades it out and clears Visible. PlayerScore bundles these with pending piece-point
 * labels and pressure-level values, and StarElement stores particle state with a normalized timer.
 * The animated types advance in Update from elapsed game time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace Paipa
{
    public class DisplayElement
    {
        public uint Number;
        public uint TargetNumber;
        public float UpdateNumberSfxTotalTime = 0.1F;
        public float UpdateNumberSfxTime;
        public float NumberTime;
        public float TotalNumberTime = 0.75f;

        public string NumberText;
        public bool Visible = true;
        public Microsoft.Xna.Framework.Graphics.Color Color = Microsoft.Xna.Framework.Graphics.Color.White;
        public Vector2 StartPosition = Vector2.Zero;
        public Vector2 EndPosition = Vector2.Zero;
        public Vector2 Position = Vector2.Zero;

        public string sfxName = null;

        public DisplayElement(string sfxName, float sfxCooldown)
        {
            this.sfxName = sfxName;
            this.UpdateNumberSfxTotalTime = sfxCooldown;
        }

        public void Update(GameTime gameTime)
        {
            // Counting is per call, not per second, so a gap of 1000 closes in ten updates
            // whatever the frame length.
            if (TargetNumber > Number)
            {
                // Steps of 100 stop at the target, e.g. 0 towards 250 goes 100, 200, 250.
                Number = Math.Min(Number + 100, TargetNumber);

                if (sfxName != null)
                {
                    if (UpdateNumberSfxTotalTime > 0)
                    {
                        // The cooldown is a timer from 1 to 0 scaled by UpdateNumberSfxTotalTime.
                        // With 0.2 s and 1/60 s frames it drops by 1/12 per frame, so the cue
                        // repeats about every 12 frames while counting. Because the timer starts
                        // at 0, the first counting step plays the cue at once.
                        UpdateNumberSfxTime -= (float)gameTime.ElapsedGameTime.TotalSeconds * (1f / UpdateNumberSfxTotalTime);
                        if (UpdateNumberSfxTime <= 0)
                        {
                            AudioManager.PlayCue(sfxName);
                            UpdateNumberSfxTime = 1;
                        }
                    }
                    else
                    {
                        // A cooldown of zero or less plays the cue on every counting update.
                        AudioManager.PlayCue(sfxName);
                    }
                }
            }
            else
            {
                // A target below the shown number is taken at once, with no counting down.
                Number = TargetNumber;
            }
            NumberText = Number.ToString();
        }
    }

    public class AnimatedDisplayElement
    {
        public Microsoft.Xna.Framework.Graphics.Color Color = ColorManager.PrimaryColor.Bright;

        public bool Visible;
        public float Scale;
        public float TotalFadeTime = 1;
        public float FadeTime;
        public float TotalScaleTime = 1;
        public float ScaleTime;
        public float Rotation;

        public string DisplayText = "";
        public Vector2 Position = Vector2.Zero;

        /// <summary>
        /// With this constructor Visible is false and ScaleTime is 0, so nothing shows until Start
        /// is called.
        /// </summary>
        public AnimatedDisplayElement() { }
        public AnimatedDisplayElement(bool visible, Microsoft.Xna.Framework.Graphics.Color color, float scale, float totalFadeTime, float fadeTime, float totalScaleTime, float scaleTime, string displayText)
        {
            this.Visible = visible;
            this.Color = color;
            this.Scale = scale;
            this.TotalFadeTime = totalFadeTime;
            this.FadeTime = fadeTime;
            this.TotalScaleTime = totalScaleTime;
            this.ScaleTime = scaleTime;
            this.DisplayText = displayText;
        }

        /// <summary>
        /// Restarts the pop-in: the scale grows from 0 and the text is fully opaque.
        /// </summary>
        public void Start(string strText)
        {
            ScaleTime = 1;
            FadeTime = 0;
            Scale = 0;
            Color.A = 255;
            DisplayText = strText;
            Visible = true;
        }

        public void Update(GameTime gameTime)
        {
            if (ScaleTime > 0)
            {
                ScaleTime = ScaleTime - ((float)gameTime.ElapsedGameTime.TotalSeconds / TotalScaleTime);
                // Scale runs from 0 to 1 over TotalScaleTime. The last step is pinned to 1 because
                // ScaleTime can drop below zero.
                Scale = 1 - ScaleTime;
                if (ScaleTime <= 0)
                {
                    // Starting the fade when scaling ends keeps the two phases in sequence, and
                    // fading begins in this same call.
                    FadeTime = 1;
                    Scale = 1;
                }
            }

            if (FadeTime > 0)
            {
                FadeTime = FadeTime - ((float)gameTime.ElapsedGameTime.TotalSeconds / TotalFadeTime);
                // With FadeTime 0.5 the alpha is 127, halfway through the fade.
                this.Color.A = (byte)(255 * FadeTime);
                if (FadeTime <= 0)
                {
                    Visible = false;
                }
            }
        }
    }

    public class PlayerScore
    {

        /// <summary>
        /// Total points play their counting cue at most every 0.2 s. Row points use a cooldown of
        /// 0, so their cue plays on each counting step.
        /// </summary>
        public DisplayElement TotalPointsElement = new DisplayElement("points_count", 0.2f);
        public DisplayElement RowPointsElement = new DisplayElement("rowpoints_count", 0);
        public DisplayElement AnimatedMultiplierElement = new DisplayElement("", 0);
        public List<PiecePointDisplay> PiecePoints = new List<PiecePointDisplay>();

        public AnimatedDisplayElement PressureChangeElement = new AnimatedDisplayElement();
        public AnimatedDisplayElement ComboElement = new AnimatedDisplayElement();
        public AnimatedDisplayElement MultiplierElement = new AnimatedDisplayElement();
        public AnimatedDisplayElement GratulationElement = new AnimatedDisplayElement();
        public AnimatedDisplayElement EmergencyDrainageElement = new AnimatedDisplayElement();
        public AnimatedDisplayElement RecursiveAnomalyElement = new AnimatedDisplayElement();

        public Rectangle PressureLevelNumberDst;
        public Rectangle PressureLevelNumberSrc;
        public float PressureLevelAnimationTime;
        public int CurrentPressureLevel;
        public int NextPressureLevel;

        public Rectangle PressureLevelBackground = new Rectangle();
        public Rectangle PressureLevelForeground = new Rectangle();
        public Rectangle ArrowRect = new Rectangle();

        public void Reset()
        {
            // Setting Number as well as TargetNumber clears each counter at once instead of
            // animating it down.
            this.TotalPointsElement.TargetNumber = this.TotalPointsElement.Number = 0;
            this.RowPointsElement.TargetNumber = this.RowPointsElement.Number = 0;
            this.PressureLevelAnimationTime = 0;
            this.CurrentPressureLevel = 0;
            this.NextPressureLevel = 0;
            // Discards any labels still in flight, so their points are never added to the row
            // counter.
            this.PiecePoints.Clear();
        }
    }

    public class StarElement
    {
        public float AnimationTime;
        public float TotalAnimationTime;
        public Vector2 Position;
        public Vector2 Direction;
        public float Scale;
        public float Rotation;
        public Microsoft.Xna.Framework.Graphics.Color Color;
        public bool Visible;

        public StarElement(float animationTime, Vector2 position, Vector2 direction, Microsoft.Xna.Framework.Graphics.Color color)
        {
            // The timer always starts at 1, and the argument becomes the total duration it is
            // measured against.
            this.AnimationTime = 1;
            this.TotalAnimationTime = animationTime;
            this.Position = position;
            this.Direction = direction;
            this.Color = color;
        }
    }

}
