// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero = 1, One, SourceAlpha = 5, InverseSourceAlpha }
    [Flags] public enum BufferUsage { None = 0 }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2 }
    public enum IndexElementSize { SixteenBits }
    public enum PrimitiveType { PointList = 1, TriangleList = 4 }
    public enum SurfaceFormat { Color = 1 }
    public enum MultiSampleType { None = 0 }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None }
    [Flags] public enum SpriteEffects { None = 0 }
    public enum VertexElementFormat { Single, Vector3 = 2, Color = 4 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal = 3, TextureCoordinate = 5, Color = 10 }
}
