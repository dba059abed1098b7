// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public static bool operator ==(Rectangle a, Rectangle b) { return a.Equals(b); }
        public static bool operator !=(Rectangle a, Rectangle b) { return !a.Equals(b); }
        public bool Equals(Rectangle o) { return X == o.X && Y == o.Y && Width == o.Width && Height == o.Height; }
        public override bool Equals(object obj) { return obj is Rectangle r && Equals(r); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Width, Height); }
    }
}
