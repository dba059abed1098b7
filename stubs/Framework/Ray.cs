// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        /// <summary>Distance along Direction (in units of its length) to the plane, or null when parallel or behind.</summary>
        public float? Intersects(Plane plane)
        {
            Vector3 n = plane.Normal;
            float den = n.X * Direction.X + n.Y * Direction.Y + n.Z * Direction.Z;
            if (Math.Abs(den) < 1e-5f)
                return null;
            float t = -(n.X * Position.X + n.Y * Position.Y + n.Z * Position.Z + plane.D) / den;
            if (t < 0f)
            {
                if (t < -1e-5f)
                    return null;
                t = 0f;
            }
            return t;
        }
    }
}
