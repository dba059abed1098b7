// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A plain device: no window and no pixels; state is kept and draw calls return.</summary>
    public class GraphicsDevice
    {
        /// <summary>The device most recently made; the ContentManager takes it for loaded resources.</summary>
        internal static GraphicsDevice Current;

        private readonly PresentationParameters presentationParameters = new PresentationParameters();
        private readonly RenderState renderState = new RenderState();
        private readonly ClipPlaneCollection clipPlanes = new ClipPlaneCollection();
        private readonly VertexStreamCollection vertices = new VertexStreamCollection();
        private readonly RenderTarget2D[] renderTargets = new RenderTarget2D[4];

        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            presentationParameters.BackBufferWidth = backBufferWidth;
            presentationParameters.BackBufferHeight = backBufferHeight;
            presentationParameters.BackBufferFormat = SurfaceFormat.Color;
            presentationParameters.MultiSampleType = MultiSampleType.None;
            Viewport = new Viewport { X = 0, Y = 0, Width = backBufferWidth, Height = backBufferHeight, MinDepth = 0f, MaxDepth = 1f };
            Current = this;
        }

        public PresentationParameters PresentationParameters { get { return presentationParameters; } }
        public RenderState RenderState { get { return renderState; } }
        public ClipPlaneCollection ClipPlanes { get { return clipPlanes; } }
        public VertexStreamCollection Vertices { get { return vertices; } }
        public Viewport Viewport { get; set; }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            // This only stores the target and nothing is ever drawn into it, whereas XNA sends
            // later drawing to that target.
            renderTargets[renderTargetIndex] = renderTarget;
        }

        /// <summary>
        /// Both Clear overloads and both draw calls below return without doing anything, whereas
        /// XNA writes pixels to the current target.
        /// </summary>
        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Vector4 color, float depth, int stencil) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct { }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public class RenderState
    {
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool PointSpriteEnable { get; set; }

        internal RenderState()
        {
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
        }
    }

    public sealed class ClipPlane
    {
        internal ClipPlane() { }
        public bool IsEnabled { get; set; }
        public Plane Plane { get; set; }
    }

    public sealed class ClipPlaneCollection
    {
        private readonly ClipPlane[] planes = new ClipPlane[6];

        internal ClipPlaneCollection()
        {
            for (int i = 0; i < planes.Length; i++) planes[i] = new ClipPlane();
        }

        public ClipPlane this[int index] { get { return planes[index]; } }
    }

    public sealed class VertexStream
    {
        internal VertexBuffer Source;
        internal int OffsetInBytes, Stride;

        internal VertexStream() { }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            Source = vb; OffsetInBytes = offsetInBytes; Stride = vertexStride;
        }
    }

    public sealed class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++) streams[i] = new VertexStream();
        }

        public VertexStream this[int index] { get { return streams[index]; } }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        /// <summary>Object space to screen: world*view*projection, divide by w, map to the viewport.</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 v = TransformDivide(source, world * view * projection);
            return new Vector3(
                (v.X + 1f) * 0.5f * Width + X,
                (-v.Y + 1f) * 0.5f * Height + Y,
                v.Z * (MaxDepth - MinDepth) + MinDepth);
        }

        /// <summary>Screen to object space: the inverse of Project.</summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 s = new Vector3(
                (source.X - X) / Width * 2f - 1f,
                -((source.Y - Y) / Height * 2f - 1f),
                (source.Z - MinDepth) / (MaxDepth - MinDepth));
            return TransformDivide(s, Matrix.Invert(world * view * projection));
        }

        private static Vector3 TransformDivide(Vector3 p, Matrix m)
        {
            float x = p.X * m.M11 + p.Y * m.M21 + p.Z * m.M31 + m.M41;
            float y = p.X * m.M12 + p.Y * m.M22 + p.Z * m.M32 + m.M42;
            float z = p.X * m.M13 + p.Y * m.M23 + p.Z * m.M33 + m.M43;
            float w = p.X * m.M14 + p.Y * m.M24 + p.Z * m.M34 + m.M44;
            if (Math.Abs(w - 1f) > float.Epsilon) { x /= w; y /= w; z /= w; }
            return new Vector3(x, y, z);
        }
    }
}
