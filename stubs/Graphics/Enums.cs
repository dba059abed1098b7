// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationAlpha, InverseDestinationAlpha, DestinationColor, InverseDestinationColor }
    [Flags] public enum BufferUsage { None = 0, WriteOnly = 8, Points = 64 }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }
    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }
    public enum SurfaceFormat { Unknown = -1, Color = 1, Bgr32, Bgr565, Single, Vector4, HalfVector4 }
    public enum MultiSampleType { None = 0, NonMaskable, TwoSamples, FourSamples }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color, Short2, Short4 }
    public enum VertexElementMethod { Default, UV = 4, LookUp, LookUpPresampled }
    public enum VertexElementUsage { Position, BlendWeight, BlendIndices, Normal, PointSize, TextureCoordinate, Tangent, Binormal, TessellateFactor, Color = 10, Fog, Depth, Sample }
}
