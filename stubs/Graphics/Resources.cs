// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        internal GraphicsDevice Device;
        internal bool IsDisposed;

        internal GraphicsResource(GraphicsDevice device) { Device = device; }

        /// <summary>
        /// This only sets the flag and nothing is freed, whereas XNA releases the resource's device
        /// memory.
        /// </summary>
        public void Dispose() { IsDisposed = true; }
    }

    public abstract class Texture : GraphicsResource
    {
        internal Texture(GraphicsDevice device) : base(device) { }
    }

    public class Texture2D : Texture
    {
        private readonly int width, height;

        internal Texture2D(GraphicsDevice device, int width, int height) : base(device) { this.width = width; this.height = height; }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
    }

    public class RenderTarget2D : GraphicsResource
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice)
        {
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public int Width { get { return texture.Width; } }
        public int Height { get { return texture.Height; } }

        /// <summary>
        /// Each call returns the same blank texture of the target's size, whereas XNA returns what
        /// was rendered into the target.
        /// </summary>
        public Texture2D GetTexture() { return texture; }
    }

    /// <summary>Byte storage shared by the index and vertex buffers.</summary>
    internal static class BufferData
    {
        internal static void Set<T>(ref byte[] store, T[] data) where T : struct
        {
            Span<byte> src = MemoryMarshal.AsBytes(data.AsSpan());
            // Data larger than the buffer grows the store here, whereas XNA rejects it; shorter
            // data leaves the remaining bytes as they were.
            if (src.Length > store.Length) Array.Resize(ref store, src.Length);
            src.CopyTo(store);
        }

        internal static void Get<T>(byte[] store, T[] data) where T : struct
        {
            Span<byte> dst = MemoryMarshal.AsBytes(data.AsSpan());
            store.AsSpan(0, Math.Min(store.Length, dst.Length)).CopyTo(dst);
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        private byte[] data;
        internal readonly IndexElementSize ElementSize;

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
            : base(graphicsDevice)
        {
            data = new byte[sizeInBytes];
            ElementSize = elementSize;
        }

        public void SetData<T>(T[] data) where T : struct { BufferData.Set(ref this.data, data); }
        public void GetData<T>(T[] data) where T : struct { BufferData.Get(this.data, data); }
    }

    public class VertexBuffer : GraphicsResource
    {
        private byte[] data;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) : base(graphicsDevice)
        {
            data = new byte[sizeInBytes];
        }

        public void SetData<T>(T[] data) where T : struct { BufferData.Set(ref this.data, data); }
        public void GetData<T>(T[] data) where T : struct { BufferData.Get(this.data, data); }
    }

    public struct VertexElement
    {
        internal short Stream, Offset;
        internal VertexElementFormat Format;
        internal VertexElementMethod Method;
        internal VertexElementUsage Usage;
        internal byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream; Offset = offset; Format = elementFormat; Method = elementMethod; Usage = elementUsage; UsageIndex = usageIndex;
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        internal readonly VertexElement[] Elements;

        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) : base(graphicsDevice)
        {
            Elements = (VertexElement[])elements.Clone();
        }
    }
}
