/*
 * Static text helper shared across states. Initialize stores the game, and LoadContent must follow
 * it to keep the sprite batch and load four fonts. DrawText picks a font by ETextSize and measures
 * the string to apply alignment. It shifts the shared TextPosition field, then draws scaled text
 * with the stored batch, which must already be begun, for example by BeginSprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public static class TextManager
    {
        public static Game1 Game;
        public static SpriteFont h4Font;
        public static SpriteFont h3Font;
        public static SpriteFont h2Font;
        public static SpriteFont h1Font;
        public static SpriteBatch Sprite;
        public static float size = 1f;
        public static Color TextColor = Color.White;
        public static Vector2 TextPosition = Vector2.Zero;

        public static void Initialize(Game1 game)
        {
            Game = game;
        }

        public static void LoadContent(SpriteBatch sprite)
        {
            Sprite = sprite;
            // These loads require Initialize to have run first, since the fonts are loaded through
            // Game.Content.
            h1Font = Game.Content.Load<SpriteFont>(@"Fonts//Texture_h1");
            h2Font = Game.Content.Load<SpriteFont>(@"Fonts//Texture_h2");
            h3Font = Game.Content.Load<SpriteFont>(@"Fonts//Texture_h3");
            h4Font = Game.Content.Load<SpriteFont>(@"Fonts//Texture_h4");
        }

        public static SpriteFont GetFont(ETextSize size)
        {
            switch (size)
            {
                case ETextSize.FontSize4:
                    return h4Font;
                case ETextSize.FontSize3:
                    return h3Font;
                case ETextSize.FontSize2:
                    return h2Font;
                case ETextSize.FontSize1:
                    return h1Font;
            }
            // Any other ETextSize value falls back to the FontSize1 font.
            return h1Font;
        }


        public static void BeginSprite()
        {
            // AlphaBlend lets a colour's alpha fade the text. Deferred mode draws the queued
            // sprites in call order when End is called.
            Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public static void EndSprite()
        {
            Sprite.End();
        }

        public static void DrawText(float posX, float posY, Color color, string strText, ETextSize textSize, float scale, Align horizontal, Align vertical)
        {
            // Float positions are truncated to whole pixels before layout.
            DrawText((int)posX, (int)posY, color, strText, textSize, scale, horizontal, vertical);
        }

        public static void DrawText(int posX, int posY, Color color, string strText, ETextSize textSize, float scale, Align horizontal, Align vertical)
        {
            TextPosition.X = posX;
            TextPosition.Y = posY;

            // Left alignment needs no shift; Center moves left by half the scaled width and Right
            // by the whole scaled width. Example: a 200-pixel-wide string at scale 0.5 centred at
            // x 640 starts at 640 − 200 × 0.5 × 0.5 = 590.
            switch (horizontal)
            {
                case Align.Center:
                    TextPosition.X -= GetFont(textSize).MeasureString(strText).X * 0.5f * scale;
                    break;
                case Align.Right:
                    TextPosition.X -= GetFont(textSize).MeasureString(strText).X * scale;
                    break;
            }

            // Top needs no shift; Middle and Bottom work the same way using the measured height.
            switch (vertical)
            {
                case Align.Middle:
                    TextPosition.Y -= GetFont(textSize).MeasureString(strText).Y * 0.5f * scale;
                    break;
                case Align.Bottom:
                    TextPosition.Y -= GetFont(textSize).MeasureString(strText).Y * scale;
                    break;
            }
            // The origin is zero because alignment is already folded into TextPosition, and the
            // layer depth is 1.
            Sprite.DrawString(GetFont(textSize), strText, TextPosition, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
        }

    }
}
