using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Runtime.InteropServices;

namespace Paipa
{
    /// <summary>
    /// Custom vertex structure for drawing points as particles.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct ParticleVertex
    {
        /// <summary>
        /// Field order and sizes must match VertexElements and SizeInBytes: Position at 0, Velocity
        /// at 12, Random at 24, Time at 28.
        /// </summary>
        public Vector3 Position;        // Current particle position
        public Vector3 Velocity;        // Current particle velocity
        /// <summary>
        /// Color is four bytes, so it takes one 4-byte slot in SizeInBytes.
        /// </summary>
        public Color Random;            // x,y,z random between 0 and 255 (32-bit of Color type)
        public float Time;

        /// <summary>
        /// Eight 4-byte slots: 3 floats + 3 floats + 1 packed Color + 1 float = 32 bytes.
        /// </summary>
        public const int SizeInBytes = (3+3+1+1) * 4;


        /// <summary>
        /// Velocity is passed as Normal and Time as TextureCoordinate, so the particle shader must
        /// read these semantics.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0,  0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
