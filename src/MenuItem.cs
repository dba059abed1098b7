using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// One line of a menu: its text, where and how it is drawn, the command it stands for, and the
    /// state of its slide when it is selected or deselected.
    /// </summary>
    public class MenuItem
    {
        // Offset from the menu's MenuPosition; MenuState animates X between 0 and 20.
        public Vector2 Position;
        public string displayName;
        public int ID;
        public ECallbackCommand ECommand;
        public Color Color;
        public ETextSize text_size;
        public Align Horizontal;
        public Align Vertical;

        public bool Visible = true;
        public bool Selected;

        // AnimationTime runs from 1 down to 0; TotalAnimationTime is the slide's length in
        // seconds.
        public float AnimationTime;
        public float TotalAnimationTime = 0.2f;

        public MenuItem(int x, int y, string text, int id, ECallbackCommand command, Color color, ETextSize textSize,
            Align horizontal, Align vertical)
        {
            Position = new Vector2(x, y);
            displayName = text;
            ID = id;
            ECommand = command;
            Color = color;
            text_size = textSize;
            Horizontal = horizontal;
            Vertical = vertical;
        }
    }
}
