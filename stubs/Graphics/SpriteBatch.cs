// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Draws nothing. DrawString records its text; after each frame (EndFrame) the frame's
    /// strings are printed to standard output when they differ from the previous frame's.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        private static List<string> frameStrings = new List<string>();
        private static List<string> lastFrameStrings = new List<string>();

        public SpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (text == null) throw new ArgumentNullException("text");
            frameStrings.Add(text);
        }

        /// <summary>Called by Game after each frame's Draw.</summary>
        internal static void EndFrame(TimeSpan totalGameTime)
        {
            bool same = frameStrings.Count == lastFrameStrings.Count;
            for (int i = 0; same && i < frameStrings.Count; i++)
                same = frameStrings[i] == lastFrameStrings[i];
            if (!same)
            {
                Console.WriteLine("-- " + totalGameTime.TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture) + " s --");
                foreach (string s in frameStrings) Console.WriteLine(s);
            }
            List<string> t = lastFrameStrings;
            lastFrameStrings = frameStrings;
            frameStrings = t;
            frameStrings.Clear();
        }
    }

    public class SpriteFont
    {
        private readonly float size, spacing;

        internal SpriteFont(float size, float spacing) { this.size = size; this.spacing = spacing; }

        /// <summary>
        /// Width: longest line's characters x Size x 0.6, plus Spacing between characters.
        /// Height: number of lines x Size x 1.3.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            float width = longest * size * 0.6f + Math.Max(0, longest - 1) * spacing;
            return new Vector2(width, lines.Length * size * 1.3f);
        }
    }
}
