// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float PiOver4 = (float)(Math.PI / 4);
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Clamp(float value, float min, float max) { return value > max ? max : (value < min ? min : value); }
    }
}
