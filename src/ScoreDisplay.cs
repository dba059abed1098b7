/*
 * Drives the score HUD as static state. Initialize loads the textures and lays out the elements,
 * and event methods such as Combo, PressureChange, Gratulation and Cooldown arm per-element
 * timers. Update advances those timers each frame, and Draw2D renders the result, so Initialize
 * must run before either of them. Most timers count down from 1 to 0, and their remaining fraction
 * sets alpha, scale or position, so a later event simply re-arms the timer. Row points, the
 * multiplier and the pressure-level digits pass from one phase to the next through the shared
 * PlayerScore object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paipa
{
    public static class ScoreDisplay
    {
        /// <summary>
        /// Text scale for the row and total points; the multiplier pulse in Update uses a local of
        /// the same name for its own amplitude.
        /// </summary>
        static float scale = 1.0f;

        public static Game1 Game;

        /// <summary>
        /// Half the back buffer size, set in Initialize; pop-up texts and arrows are placed
        /// relative to it.
        /// </summary>
        public static IntPosition ScreenCenter = new IntPosition();

        public static PlayerScore PlayerScore = new PlayerScore();

        public static bool Visible = true;

        static Rectangle SeparatorRect;

        /// <summary>
        /// One texture per decimal digit, indexed by the digit value 0 to 9.
        /// </summary>
        static Texture2D[] PressureLevelNumbers = new Texture2D[10];

        static Texture2D PressureLevelForegroundTexture;
        static Texture2D PressureLevelBackgroundTexture;

        static Texture2D ArrowTexture;
        static Texture2D StarTexture;
        static Rectangle StarRect;


        static Rectangle CooldownRectangle;
        /// <summary>
        /// Cooldown frame index chosen in Update and read in Draw2D.
        /// </summary>
        static int CooldownAnimationCounter = 0;

        /// <summary>
        /// Maps each tool to the id AnimationManager returns when its animation is registered.
        /// </summary>
        public static Dictionary<ETools, int> ToolAnimations = new Dictionary<ETools, int>();

        /// <summary>
        /// Fixed pool of five stars reused by every StarBurst instead of allocating per burst.
        /// </summary>
        static StarElement[] Stars = new StarElement[5];

        /// <summary>
        /// Frames of the multiplier cooldown ring, in playback order.
        /// </summary>
        static Texture2D[] CooldownTextures = new Texture2D[22];

        /// <summary>
        /// Needs the graphics device and content manager to exist. It replaces PlayerScore, so any
        /// earlier score state is dropped.
        /// </summary>
        public static void Initialize(Game1 game)
        {
            Game = game;
            ScreenCenter.X = Game.GraphicsDevice.PresentationParameters.BackBufferWidth / 2;
            ScreenCenter.Y = Game.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;

            PlayerScore = new PlayerScore();
            PlayerScore.TotalPointsElement.Position.X = 100.0f;
            PlayerScore.TotalPointsElement.Position.Y = 100.0f;
            PlayerScore.RowPointsElement.Position.X = 100.0f;
            PlayerScore.RowPointsElement.Position.Y = 200.0f;
            PlayerScore.RowPointsElement.Color = ColorManager.PrimaryColor.Bright;
            PlayerScore.MultiplierElement.Position.X = 270.0f;
            PlayerScore.MultiplierElement.Position.Y = 200.0f;
            PlayerScore.MultiplierElement.Color = ColorManager.PrimaryColor.Bright;
            PlayerScore.MultiplierElement.TotalFadeTime = 0.4f;

            // Vector2 is a struct, so the animated copy starts at the multiplier's spot and can
            // then move on its own.
            PlayerScore.AnimatedMultiplierElement.Position = PlayerScore.MultiplierElement.Position;
            PlayerScore.AnimatedMultiplierElement.Color = ColorManager.PrimaryColor.Bright;

            PressureLevelForegroundTexture = Game.Content.Load<Texture2D>("Textures//pressureLevelForeground");
            // Sizes come from the texture; X and Y are set at draw time.
            PlayerScore.PressureLevelForeground = new Rectangle(0, 0, PressureLevelForegroundTexture.Width, PressureLevelForegroundTexture.Height);

            PressureLevelBackgroundTexture = Game.Content.Load<Texture2D>("Textures//pressureLevelBackground");
            PlayerScore.PressureLevelBackground = new Rectangle(0, 0, PressureLevelBackgroundTexture.Width, PressureLevelBackgroundTexture.Height);

            for (int c = 0; c < PressureLevelNumbers.Length; c++)
            {
                PressureLevelNumbers[c] = Game.Content.Load<Texture2D>("Textures//PressureLevel//pressureLevelNumber" + c);
            }

            // Both rectangles take digit 0's size, so every digit texture is expected to share its
            // dimensions; DrawPressureLevel reshapes them each frame.
            PlayerScore.PressureLevelNumberDst = new Rectangle(0, 0, PressureLevelNumbers[0].Width, PressureLevelNumbers[0].Height);
            PlayerScore.PressureLevelNumberSrc = new Rectangle(0, 0, PressureLevelNumbers[0].Width, PressureLevelNumbers[0].Height);

            ArrowTexture = Game.Content.Load<Texture2D>("Textures//arrow");
            PlayerScore.ArrowRect = new Rectangle(0, 0, ArrowTexture.Width, ArrowTexture.Height);

            // All four tool animations are registered at the screen centre; only the returned ids
            // are kept.
            ToolAnimations[ETools.Lube] = AnimationManager.AddAnimation(ScreenCenter.X, ScreenCenter.Y, "Lube", 22, 1.0f);
            ToolAnimations[ETools.Hammer] = AnimationManager.AddAnimation(ScreenCenter.X, ScreenCenter.Y, "Hammer", 13, 1.0f);
            ToolAnimations[ETools.Wrench] = AnimationManager.AddAnimation(ScreenCenter.X, ScreenCenter.Y, "Wrench", 16, 1.0f);
            ToolAnimations[ETools.Cloth] = AnimationManager.AddAnimation(ScreenCenter.X, ScreenCenter.Y, "Cloth", 16, 1.0f);

            // A 4-pixel vertical strip down the middle of the back buffer, splitting it in half.
            SeparatorRect.X = Renderer.BackBufferRectangle.Width / 2;
            SeparatorRect.Y = 0;
            SeparatorRect.Width = 4;
            SeparatorRect.Height = Renderer.BackBufferRectangle.Height;

            StarTexture = Game.Content.Load<Texture2D>("Textures//star");
            StarRect = new Rectangle(0, 0, StarTexture.Width, StarTexture.Height);
            // Creates the pool once so StarBurst only rewrites fields.
            for (int i = 0; i < Stars.Length; ++i)
            {
                Stars[i] = new StarElement(1f, Vector2.Zero, Vector2.Zero, Color.White);
            }

            // Frames are numbered from 1 and padded to four digits: i = 7 loads "cooldown0007" and
            // i = 15 loads "cooldown0015".
            for (int i = 1; i <= CooldownTextures.Length; ++i)
            {
                CooldownTextures[i - 1] = Game.Content.Load<Texture2D>("Textures//Animations//Cooldown//cooldown" + (i < 10 ? "000" : "00") + i);
            }

            // Centres the ring on the multiplier text at (270, 200); for a 64-pixel frame the
            // rectangle would start at (238, 168).
            CooldownRectangle = new Rectangle(
                (int)(PlayerScore.MultiplierElement.Position.X - CooldownTextures[0].Width / 2),
                (int)(PlayerScore.MultiplierElement.Position.Y - CooldownTextures[0].Height / 2),
                CooldownTextures[0].Width,
                CooldownTextures[0].Height
            );
        }

        /// <summary>
        /// Shows the combo text and fires a star burst together.
        /// </summary>
        public static void Combo()
        {
            PlayerScore.ComboElement.Start("Combo!");
            StarBurst();
        }

        public static void EmergencyDrainage()
        {
            PlayerScore.EmergencyDrainageElement.Start("Emergency Drainage!");
        }

        public static void RecursiveAnomaly()
        {
            PlayerScore.RecursiveAnomalyElement.Start("Recursive Anomaly!");
        }

        public static void Multiplier(uint multiplier)
        {
            // The text is the multiplier followed by "x", so 4 becomes "4x".
            PlayerScore.MultiplierElement.Start(multiplier + "x");
        }

        /// <summary>
        /// Re-arms every star: each fades over 1 to 4 seconds, starts at a random point of the back
        /// buffer, drifts by a direction whose components lie in [-1, 1) pixels per frame, and
        /// grows from scale 0.
        /// </summary>
        public static void StarBurst()
        {
            for (int i = 0; i < Stars.Length; ++i)
            {
                Stars[i].AnimationTime = 1f;
                Stars[i].TotalAnimationTime = 1f + 3f * (float)Game.Rand.NextDouble();
                Stars[i].Position.X = (float)Game.Rand.NextDouble() * Renderer.BackBufferRectangle.Width;
                Stars[i].Position.Y = (float)Game.Rand.NextDouble() * Renderer.BackBufferRectangle.Height;
                Stars[i].Direction.X = -1 + (float)Game.Rand.NextDouble() * 2;
                Stars[i].Direction.Y = -1 + (float)Game.Rand.NextDouble() * 2;
                Stars[i].Color = ColorManager.PrimaryColor.Bright;
                Stars[i].Scale = 0f;
                Stars[i].Visible = true;
            }
        }

        public static void Cooldown()
        {
            // Arms the fade handled in Update; when it runs out after TotalFadeTime seconds the
            // player's multiplier is halved.
            PlayerScore.MultiplierElement.FadeTime = 1.0f;
        }

        public static void PressureChange(bool up)
        {
            // Resetting ScaleTime, FadeTime, Scale and alpha restarts the pop-up even if a
            // previous one is still playing.
            PlayerScore.PressureChangeElement.ScaleTime = 1.0f;
            PlayerScore.PressureChangeElement.FadeTime = 0.0f;
            PlayerScore.PressureChangeElement.Scale = 0.0f;
            PlayerScore.PressureChangeElement.Color.A = 255;
            PlayerScore.PressureChangeElement.DisplayText = "Pressure " + (up ? "Up" : "Down");
            // The arrow keeps its orientation for up and is turned half a circle for down.
            PlayerScore.PressureChangeElement.Rotation = up ? 0 : MathHelper.Pi;
            PlayerScore.PressureChangeElement.Visible = true;
            // Starts the digit roll drawn by DrawPressureLevel, which lasts one second.
            PlayerScore.PressureLevelAnimationTime = 1.0f;

            if (up)
            {
                // Only a rise plays a sound.
                AudioManager.PlayCue("pressure_up");
            }
        }

        /// <summary>
        /// Nothing happens for rows of RowLengthNice or shorter. The thresholds are strict, so a
        /// row equal to RowLengthAwesome gets "Spiffing!" and one equal to RowLengthSpectacular
        /// gets "Jolly Good!".
        /// </summary>
        public static void Gratulation(int rowLength)
        {
            if (rowLength > LevelManager.RowLengthNice)
            {
                PlayerScore.GratulationElement.ScaleTime = 1.0f;
                PlayerScore.GratulationElement.FadeTime = 0.0f;
                PlayerScore.GratulationElement.Scale = 0.0f;
                PlayerScore.GratulationElement.Color.A = 255;
                if (rowLength > LevelManager.RowLengthSpectacular)
                {
                    PlayerScore.GratulationElement.DisplayText = "Excelsior!";
                }
                else if (rowLength > LevelManager.RowLengthAwesome && rowLength <= LevelManager.RowLengthSpectacular)
                {
                    PlayerScore.GratulationElement.DisplayText = "Jolly Good!";
                }
                else if (rowLength > LevelManager.RowLengthNice && rowLength <= LevelManager.RowLengthAwesome)
                {
                    PlayerScore.GratulationElement.DisplayText = "Spiffing!";
                }
                PlayerScore.GratulationElement.Visible = true;
            }
        }

        public static void AddPiecePointsDisplay(int posX, int posY, uint uiPoints)
        {
            // The new display is given the row-points position as its target.
            PiecePointDisplay piecePointDisplay = new PiecePointDisplay(posX, posY, uiPoints, PlayerScore.RowPointsElement.Position);
            PlayerScore.PiecePoints.Add(piecePointDisplay);
        }

        /// <summary>
        /// Runs only while the HUD is visible and the current state is Singleplayer, so every timer
        /// freezes in other states.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (Visible && StateManager.GetCurrentState() == EStates.Singleplayer)
            {
                PlayerScore.TotalPointsElement.Update(gameTime);

                // Tells the tutorial the HUD has been seen once the total counter has caught up
                // with a nonzero target.
                if (PlayerScore.TotalPointsElement.TargetNumber > 0u && PlayerScore.TotalPointsElement.TargetNumber == PlayerScore.TotalPointsElement.Number)
                {
                    Tutorial.HudDisplayed = true;
                }

                PlayerScore.RowPointsElement.Update(gameTime);
                if (PlayerScore.PiecePoints.Count > 0)
                {
                    PlayerScore.RowPointsElement.Visible = true;
                }

                // The count before removal lets the code detect the frame on which the last
                // floating piece score disappears.
                int piecePointsBefore = PlayerScore.PiecePoints.Count;
                for (int i = 0; i < PlayerScore.PiecePoints.Count; ++i)
                {
                    PlayerScore.PiecePoints[i].Update(gameTime);
                    if (!PlayerScore.PiecePoints[i].Visible)
                    {
                        PlayerScore.PiecePoints.Remove(PlayerScore.PiecePoints[i]);
                    }
                }

                // When the last piece score has gone, a single pass starts that carries the row
                // points up into the total.
                if (piecePointsBefore > 0 && PlayerScore.PiecePoints.Count == 0)
                {
                    PlayerScore.RowPointsElement.NumberTime = 1;
                    PlayerScore.RowPointsElement.StartPosition = PlayerScore.RowPointsElement.Position;
                }

                // NumberTime falls from 1 to 0 over TotalNumberTime seconds. With row points
                // starting at Y 200 and the total at Y 100, NumberTime 0.5 puts both the row
                // points and the animated multiplier at Y 150 with alpha 127.
                if (PlayerScore.RowPointsElement.NumberTime > 0)
                {
                    PlayerScore.RowPointsElement.NumberTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / PlayerScore.RowPointsElement.TotalNumberTime;
                    PlayerScore.AnimatedMultiplierElement.Position.Y = PlayerScore.MultiplierElement.Position.Y + (PlayerScore.TotalPointsElement.Position.Y - PlayerScore.MultiplierElement.Position.Y) * (1f - PlayerScore.RowPointsElement.NumberTime);
                    PlayerScore.RowPointsElement.Position.Y = PlayerScore.RowPointsElement.StartPosition.Y + (PlayerScore.TotalPointsElement.Position.Y - PlayerScore.RowPointsElement.StartPosition.Y) * (1f - PlayerScore.RowPointsElement.NumberTime);
                    PlayerScore.RowPointsElement.Color.A = (byte)(255f * PlayerScore.RowPointsElement.NumberTime);
                    PlayerScore.AnimatedMultiplierElement.Color.A = (byte)(255f * PlayerScore.RowPointsElement.NumberTime);
                    // At the end the total counter's target becomes the player's stored total, and
                    // the row counter, its alpha and its position are reset for the next row.
                    if (PlayerScore.RowPointsElement.NumberTime <= 0f)
                    {
                        PlayerScore.RowPointsElement.NumberTime = 0;
                        PlayerScore.RowPointsElement.Color.A = 255;
                        PlayerScore.AnimatedMultiplierElement.Position = PlayerScore.MultiplierElement.Position;
                        PlayerScore.TotalPointsElement.TargetNumber = LevelManager.PlayerData.TotalPoints;
                        PlayerScore.MultiplierElement.Visible = false;
                        PlayerScore.RowPointsElement.Visible = false;
                        PlayerScore.RowPointsElement.Number = 0;
                        PlayerScore.RowPointsElement.TargetNumber = 0;
                        PlayerScore.RowPointsElement.Position = PlayerScore.RowPointsElement.StartPosition;
                    }
                }

                PlayerScore.PressureChangeElement.Update(gameTime);
                PlayerScore.ComboElement.Update(gameTime);
                PlayerScore.EmergencyDrainageElement.Update(gameTime);
                PlayerScore.RecursiveAnomalyElement.Update(gameTime);

                // Recomputed every frame, so the multiplier shows only while it is above 1,
                // whatever the branches above set.
                PlayerScore.MultiplierElement.Visible = LevelManager.PlayerData.Multiplier > 1;

                PlayerScore.MultiplierElement.DisplayText = LevelManager.PlayerData.Multiplier + "x";

                // Scale rises from 1 at ScaleTime 1 to 2 at ScaleTime 0.5 and falls back to 1 at
                // 0, so the text swells and shrinks once.
                if (PlayerScore.MultiplierElement.ScaleTime > 0f)
                {
                    PlayerScore.MultiplierElement.ScaleTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / PlayerScore.MultiplierElement.TotalScaleTime;
                    float scale = 2f;
                    if (PlayerScore.MultiplierElement.ScaleTime > 0.5f)
                    {
                        PlayerScore.MultiplierElement.Scale = 1f + scale * (1f - PlayerScore.MultiplierElement.ScaleTime);
                    }
                    else
                    {
                        PlayerScore.MultiplierElement.Scale = 1f + scale * PlayerScore.MultiplierElement.ScaleTime;
                    }
                    if (PlayerScore.MultiplierElement.ScaleTime <= 0f)
                    {
                        PlayerScore.MultiplierElement.Scale = 1f;
                    }
                }

                // Alpha fades from 255 to 0 while scale grows toward 2.5. When the fade ends the
                // multiplier is halved by integer division, so 8 becomes 4 and 3 becomes 1; only a
                // result above 1 restores full opacity and size.
                if (PlayerScore.MultiplierElement.FadeTime > 0f)
                {
                    PlayerScore.MultiplierElement.FadeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / PlayerScore.MultiplierElement.TotalFadeTime;
                    PlayerScore.MultiplierElement.Color.A = (byte)(255f * PlayerScore.MultiplierElement.FadeTime);
                    PlayerScore.MultiplierElement.Scale = 1f + 1.5f * (1f - PlayerScore.MultiplierElement.FadeTime);
                    if (PlayerScore.MultiplierElement.FadeTime <= 0f)
                    {
                        LevelManager.PlayerData.Multiplier /= 2;
                        if (LevelManager.PlayerData.Multiplier > 1u)
                        {
                            PlayerScore.MultiplierElement.Color.A = 255;
                            PlayerScore.MultiplierElement.Visible = true;
                            PlayerScore.MultiplierElement.DisplayText = LevelManager.PlayerData.Multiplier + "x";
                            PlayerScore.MultiplierElement.Scale = 1f;
                        }
                    }
                }

                PlayerScore.GratulationElement.Update(gameTime);

                for (int i = 0; i < Stars.Length; ++i)
                {
                    if (Stars[i].Visible)
                    {
                        // Position moves by Direction once per frame, so drift speed depends on
                        // the frame rate, while rotation (1 radian per second), growth and fading
                        // follow elapsed time.
                        Stars[i].Position += Stars[i].Direction;
                        Stars[i].Color.A = (byte)(255 * Stars[i].AnimationTime);
                        Stars[i].Rotation += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        Stars[i].Scale += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        Stars[i].AnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds / Stars[i].TotalAnimationTime;
                        if (Stars[i].AnimationTime <= 0f)
                        {
                            Stars[i].Visible = false;
                        }
                    }
                }

                // The elapsed fraction of the cooldown picks one of the 22 frames: Resttime 2.5 of
                // DefaultTime 10 gives 0.75 and frame (int)(21 × 0.75) = 15. The index stays
                // within 0 to 21 only while Resttime lies between 0 and DefaultTime.
                float percent = 1f - LevelManager.PlayerData.MultiplierCooldownTimer.Resttime / LevelManager.PlayerData.MultiplierCooldownTimer.DefaultTime;
                CooldownAnimationCounter = (int)((CooldownTextures.Length - 1) * percent);

                // Counts down one unit per second and clamps at 0, which ends the digit roll.
                if (PlayerScore.PressureLevelAnimationTime > 0f)
                {
                    PlayerScore.PressureLevelAnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds * 1f;
                    if (PlayerScore.PressureLevelAnimationTime <= 0f)
                    {
                        PlayerScore.PressureLevelAnimationTime = 0f;
                    }
                }
            }
        }
        /// <summary>
        /// Like the rest of Draw2D, it must be called between the sprite batch's Begin and End. It
        /// draws the label, the background frame, two rolling digits, and the foreground on top.
        /// </summary>
        public static void DrawPressureLevel()
        {
            TextManager.DrawText(100, 315, ColorManager.PrimaryColor.Brighter, "Level:", ETextSize.FontSize2, 1f, Align.Left, Align.Top);

            PlayerScore.PressureLevelBackground.X = 240;
            PlayerScore.PressureLevelBackground.Y = 310;
            Game.sprite.Draw(PressureLevelBackgroundTexture, PlayerScore.PressureLevelBackground, Color.White);

            // i = 0 draws the tens digit and i = 1 the ones digit, so levels appear as two digits.
            for (int i = 0; i < 2; ++i)
            {
                int numberCurrent = i == 0 ? PlayerScore.CurrentPressureLevel / 10 : PlayerScore.CurrentPressureLevel % 10;
                int numberNext = i == 0 ? PlayerScore.NextPressureLevel / 10 : PlayerScore.NextPressureLevel % 10;

                PlayerScore.PressureLevelNumberDst.X = PlayerScore.PressureLevelBackground.X + 4 + i * PressureLevelNumbers[0].Width;
                // With animation time t, the current digit is pushed down by (1 - t) of its height
                // and clipped to its top t part, while the next digit fills the space above from
                // source row t × height. For t = 0.25 and a 40-pixel digit, the current digit
                // shows 10 pixels at Y + 30 and the next shows 30 pixels at the top.
                PlayerScore.PressureLevelNumberDst.Y = PlayerScore.PressureLevelBackground.Y + (int)(PressureLevelNumbers[numberCurrent].Height * (1f - PlayerScore.PressureLevelAnimationTime));

                PlayerScore.PressureLevelNumberSrc.Y = 0;
                PlayerScore.PressureLevelNumberSrc.Height = (int)(PressureLevelNumbers[0].Height * PlayerScore.PressureLevelAnimationTime);
                PlayerScore.PressureLevelNumberDst.Height = (int)(PressureLevelNumbers[0].Height * PlayerScore.PressureLevelAnimationTime);

                // Above 99 both digits are pinned to 9 so the display reads 99; this check reads
                // the player's pressure level, not PlayerScore's current and next values.
                if (LevelManager.PlayerData.PressureLevel > 99)
                {
                    numberCurrent = 9;
                    numberNext = 9;
                }

                Game.sprite.Draw(PressureLevelNumbers[numberCurrent], PlayerScore.PressureLevelNumberDst, PlayerScore.PressureLevelNumberSrc, ColorManager.PrimaryColor.Brighter);

                PlayerScore.PressureLevelNumberDst.Y = PlayerScore.PressureLevelBackground.Y;
                PlayerScore.PressureLevelNumberSrc.Y = (int)(PressureLevelNumbers[numberNext].Height * PlayerScore.PressureLevelAnimationTime);
                PlayerScore.PressureLevelNumberSrc.Height = PlayerScore.PressureLevelNumberDst.Height = (int)(PressureLevelNumbers[numberNext].Height * (1f - PlayerScore.PressureLevelAnimationTime));

                Game.sprite.Draw(PressureLevelNumbers[numberNext], PlayerScore.PressureLevelNumberDst, PlayerScore.PressureLevelNumberSrc, ColorManager.PrimaryColor.Brighter);
            }

            // The foreground is drawn last so it frames the digits.
            PlayerScore.PressureLevelForeground.X = PlayerScore.PressureLevelBackground.X;
            PlayerScore.PressureLevelForeground.Y = PlayerScore.PressureLevelBackground.Y;

            Game.sprite.Draw(PressureLevelForegroundTexture, PlayerScore.PressureLevelForeground, Color.White);
        }

        /// <summary>
        /// Draw order matters because later draws cover earlier ones, so the stars end up on top of
        /// all the text. This method checks only Visible, not the current state.
        /// </summary>
        public static void Draw2D()
        {
            if (Visible)
            {
                DrawPressureLevel();

                if (PlayerScore.PressureChangeElement.Visible)
                {
                    TextManager.DrawText(ScreenCenter.X, ScreenCenter.Y, PlayerScore.PressureChangeElement.Color, PlayerScore.PressureChangeElement.DisplayText, ETextSize.FontSize4, PlayerScore.PressureChangeElement.Scale, Align.Center, Align.Bottom);
                    Vector2 size = TextManager.GetFont(ETextSize.FontSize4).MeasureString(PlayerScore.PressureChangeElement.DisplayText);
                    // The two arrows sit 0.6 of the scaled text width either side of centre,
                    // rotate about their own centre, and share the text's colour and scale.
                    Game.sprite.Draw(ArrowTexture, new Vector2(ScreenCenter.X - PlayerScore.PressureChangeElement.Scale * size.X * 0.6f, ScreenCenter.Y - PlayerScore.PressureChangeElement.Scale * PlayerScore.ArrowRect.Height / 2.0f), PlayerScore.ArrowRect, PlayerScore.PressureChangeElement.Color, PlayerScore.PressureChangeElement.Rotation, new Vector2(ArrowTexture.Width / 2, ArrowTexture.Height / 2), PlayerScore.PressureChangeElement.Scale, SpriteEffects.None, 0);
                    Game.sprite.Draw(ArrowTexture, new Vector2(ScreenCenter.X + PlayerScore.PressureChangeElement.Scale * size.X * 0.6f, ScreenCenter.Y - PlayerScore.PressureChangeElement.Scale * PlayerScore.ArrowRect.Height / 2.0f), PlayerScore.ArrowRect, PlayerScore.PressureChangeElement.Color, PlayerScore.PressureChangeElement.Rotation, new Vector2(ArrowTexture.Width / 2, ArrowTexture.Height / 2), PlayerScore.PressureChangeElement.Scale, SpriteEffects.None, 0);
                }

                if (PlayerScore.ComboElement.Visible)
                {
                    // Combo sits at three quarters of the centre height and is drawn 1.5 times
                    // larger.
                    TextManager.DrawText(ScreenCenter.X, ScreenCenter.Y * 0.75f, PlayerScore.ComboElement.Color, PlayerScore.ComboElement.DisplayText, ETextSize.FontSize4, PlayerScore.ComboElement.Scale * 1.5f, Align.Center, Align.Bottom);
                }

                if (PlayerScore.EmergencyDrainageElement.Visible)
                {
                    TextManager.DrawText(ScreenCenter.X, ScreenCenter.Y, PlayerScore.EmergencyDrainageElement.Color, PlayerScore.EmergencyDrainageElement.DisplayText, ETextSize.FontSize4, PlayerScore.EmergencyDrainageElement.Scale, Align.Center, Align.Bottom);
                }

                if (PlayerScore.RecursiveAnomalyElement.Visible)
                {
                    TextManager.DrawText(ScreenCenter.X, ScreenCenter.Y, PlayerScore.RecursiveAnomalyElement.Color, PlayerScore.RecursiveAnomalyElement.DisplayText, ETextSize.FontSize4, PlayerScore.RecursiveAnomalyElement.Scale, Align.Center, Align.Bottom);
                }

                if (PlayerScore.MultiplierElement.Visible && LevelManager.PlayerData.Multiplier > 1)
                {
                    // The cooldown ring frame chosen in Update goes under the text. The animated
                    // copy and the fixed multiplier share their text and scale but can differ in
                    // position and colour.
                    Game.sprite.Draw(CooldownTextures[CooldownAnimationCounter], CooldownRectangle, ColorManager.PrimaryColor.Bright);

                    TextManager.DrawText(PlayerScore.AnimatedMultiplierElement.Position.X, PlayerScore.AnimatedMultiplierElement.Position.Y, PlayerScore.AnimatedMultiplierElement.Color, PlayerScore.MultiplierElement.DisplayText, ETextSize.FontSize2, PlayerScore.MultiplierElement.Scale, Align.Center, Align.Middle);
                    TextManager.DrawText(PlayerScore.MultiplierElement.Position.X, PlayerScore.MultiplierElement.Position.Y, PlayerScore.MultiplierElement.Color, PlayerScore.MultiplierElement.DisplayText, ETextSize.FontSize2, PlayerScore.MultiplierElement.Scale, Align.Center, Align.Middle);
                }

                if (PlayerScore.GratulationElement.Visible)
                {
                    // It is top-aligned at the centre, so it sits below the bottom-aligned
                    // pressure and drainage texts drawn at the same point.
                    TextManager.DrawText(ScreenCenter.X, ScreenCenter.Y, PlayerScore.GratulationElement.Color, PlayerScore.GratulationElement.DisplayText, ETextSize.FontSize4, PlayerScore.GratulationElement.Scale, Align.Center, Align.Top);
                }

                if (PlayerScore.RowPointsElement.Visible)
                {
                    TextManager.DrawText(PlayerScore.RowPointsElement.Position.X, PlayerScore.RowPointsElement.Position.Y, PlayerScore.RowPointsElement.Color, PlayerScore.RowPointsElement.NumberText, ETextSize.FontSize2, scale, Align.Left, Align.Middle);
                }

                // Total points are drawn whenever the HUD is visible, unlike the other elements.
                TextManager.DrawText(PlayerScore.TotalPointsElement.Position.X, PlayerScore.TotalPointsElement.Position.Y, ColorManager.PrimaryColor.Bright, PlayerScore.TotalPointsElement.NumberText, ETextSize.FontSize4, scale, Align.Left, Align.Middle);

                for (int i = 0; i < PlayerScore.PiecePoints.Count; ++i)
                {
                    if (PlayerScore.PiecePoints[i].Visible)
                    {
                        TextManager.DrawText(PlayerScore.PiecePoints[i].Position.X, PlayerScore.PiecePoints[i].Position.Y, PlayerScore.PiecePoints[i].Color, PlayerScore.PiecePoints[i].Points.ToString(), ETextSize.FontSize4, PlayerScore.PiecePoints[i].Scale, Align.Center, Align.Middle);
                    }
                }

                for (int i = 0; i < Stars.Length; ++i)
                {
                    if (Stars[i].Visible)
                    {
                        Vector2 origin = new Vector2(StarTexture.Width * 0.5f, StarTexture.Height * 0.5f);
                        Game.sprite.Draw(StarTexture, Stars[i].Position, StarRect, Stars[i].Color, Stars[i].Rotation, origin, Stars[i].Scale, SpriteEffects.None, 0f);
                    }
                }
            }
        }
    }
}
