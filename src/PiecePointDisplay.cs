/*
 * Animates one floating points label. It first grows from StartScale to TargetScale, then glides
 * to TargetPosition while fading out. On arrival it hides itself and adds its points to the row
 * counter of the shared ScoreDisplay.PlayerScore.
 */
using Microsoft.Xna.Framework;

namespace Paipa
{

    public class PiecePointDisplay
    {
        public uint Points;
        public float StartScale;
        public float Scale;
        public float ScaleTime;
        public float MoveTime;

        public bool Visible = true;

        public Microsoft.Xna.Framework.Graphics.Color Color = ColorManager.PrimaryColor.Bright;
        public float TargetScale = 0.5f;
        public float TotalScaleTime = 0.5f;

        public Vector2 StartPosition = Vector2.Zero;
        public Vector2 Position = Vector2.Zero;
        public Vector2 TargetPosition = Vector2.Zero;
        public float TotalMoveTime = 0.5f;

        private Vector2 HalfTextSize = Vector2.Zero;

        public PiecePointDisplay(int posX, int posY, uint points, Vector2 targetPos)
        {
            this.Points = points;
            if (Points > 100)
            {
                this.Color = ColorManager.SecondaryColorA.Bright;
            }
            // This is half the rendered text size; it is later scaled and subtracted so the label
            // stays centred on its path.
            this.HalfTextSize = TextManager.h4Font.MeasureString(Points.ToString()) * 0.5F;
            this.ScaleTime = 1;
            this.Scale = this.StartScale;

            this.StartPosition.X = posX;
            this.StartPosition.Y = posY;
            this.Position = this.StartPosition;
            this.TargetPosition = targetPos;
        }

        public void Update(GameTime gameTime)
        {
            if (ScaleTime > 0)
            {
                // The timer runs from 1 to 0 in units of TotalScaleTime. With 0.5 s and 1/60 s
                // frames it drops by 1/30 per frame, so growing takes about 30 frames.
                ScaleTime = ScaleTime - ((float)gameTime.ElapsedGameTime.TotalSeconds / TotalScaleTime);
                Scale = StartScale + ((TargetScale - StartScale) * (1 - ScaleTime));
                if (ScaleTime <= 0)
                {
                    ScaleTime = 0;
                    // Starting MoveTime here chains the phases, and the move block below already
                    // runs in this same call.
                    MoveTime = 1;
                }
            }
            if (MoveTime > 0)
            {
                MoveTime = MoveTime - ((float)gameTime.ElapsedGameTime.TotalSeconds / TotalMoveTime);
                Position = StartPosition + ((TargetPosition - StartPosition) * (1 - MoveTime));
                Position -= HalfTextSize * Scale;
                this.Color.A = (byte)(255 * MoveTime);
                if (MoveTime <= 0)
                {
                    MoveTime = 0;
                    Visible = false;
                    // The row counter then counts up to these points in DisplayElement.Update.
                    ScoreDisplay.PlayerScore.RowPointsElement.TargetNumber += Points;
                }
            }
        }
    }

}
