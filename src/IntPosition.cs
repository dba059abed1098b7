/*
 * Mutable integer 3D position; as a class, assigning it shares one object between holders, as
 * AnimationManager.SetPosition does.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Debug = System.Diagnostics.Debug;

namespace Paipa
{
    public class IntPosition
    {
        public int X;
        public int Y;
        public int Z;

        /// <summary>
        /// Leaves all three coordinates at zero.
        /// </summary>
        public IntPosition()
        {
        }

        public IntPosition(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
