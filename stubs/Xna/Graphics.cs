// Stand-in for XNA Framework's graphics device: it keeps the render states, buffers and targets
// that the game sets and draws no 3D; the 800x600 back buffer is a bitmap that Clear and
// SpriteBatch draw on, and that the game's window shows.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum FillMode { Solid, WireFrame }
    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }
    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum SurfaceFormat { Color, Single }
    public enum DepthFormat { Depth24Stencil8 }
    public enum PrimitiveType { TriangleList, TriangleStrip }
    public enum BufferUsage { None, WriteOnly }
    public enum VertexElementFormat { Vector2, Vector3, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, Color, TextureCoordinate }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
    }

    public class RenderState
    {
        public FillMode FillMode;
        public CullMode CullMode;
        public bool DepthBufferEnable;
        public bool DepthBufferWriteEnable;
        public bool AlphaBlendEnable;
        public bool ScissorTestEnable;
    }

    public class GraphicsDevice
    {
        public Viewport Viewport;
        public RenderState RenderState = new RenderState();
        public Rectangle ScissorRectangle;
        public DepthStencilBuffer DepthStencilBuffer;
        public VertexDeclaration VertexDeclaration;
        public IndexBuffer Indices;
        public VertexStream[] Vertices = { new VertexStream() };
        internal Bitmap BackBuffer = new Bitmap(800, 600, PixelFormat.Format32bppArgb);
        RenderTarget2D renderTarget;

        internal GraphicsDevice()
        {
            Viewport.Width = BackBuffer.Width;
            Viewport.Height = BackBuffer.Height;
        }

        /// <summary>
        /// Only the colour of the back buffer is kept, so a clear while a render target is set
        /// leaves the screen alone.
        /// </summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
            if ((options & ClearOptions.Target) != 0 && renderTarget == null)
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(BackBuffer))
                    g.Clear(color.ToSystem());
        }

        /// <summary>
        /// The index is ignored and a single target is kept; nothing is ever drawn into it.
        /// </summary>
        public void SetRenderTarget(int index, RenderTarget2D target) { renderTarget = target; }
        public void ResolveRenderTarget(int index) { }
        public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType type, T[] vertices, int offset, int primitiveCount) { }
        public void DrawUserIndexedPrimitives<T>(PrimitiveType type, T[] vertices, int vertexOffset, int numVertices, int[] indices, int indexOffset, int primitiveCount) { }
    }

    public class VertexStream
    {
        public VertexBuffer Source;
        public void SetSource(VertexBuffer source, int offset, int stride) { Source = source; }
    }

    public class Texture2D
    {
        internal Bitmap image;
        public int Width, Height;

        /// <summary>
        /// The image stays null here, so GetData on a render target's texture throws a
        /// NullReferenceException, where XNA would return the rendered pixels.
        /// </summary>
        internal Texture2D(int width, int height) { Width = width; Height = height; }

        internal Texture2D(string file)
        {
            using (Bitmap b = new Bitmap(file))
                image = new Bitmap(b);
            Width = image.Width;
            Height = image.Height;
        }

        /// <summary>
        /// Four 16-bit channels per pixel, R, G, B and A, each 8-bit value times 257; as bytes, the
        /// colour's own B, G, R and A.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            BitmapData bits = image.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] bgra = new byte[Width * Height * 4];
            System.Runtime.InteropServices.Marshal.Copy(bits.Scan0, bgra, 0, bgra.Length);
            image.UnlockBits(bits);
            if (typeof(T) == typeof(byte))
            {
                // Buffer.BlockCopy takes only arrays of primitive types, so GetData<Color> throws
                // an ArgumentException here; data must also hold Width * Height * 4 bytes.
                Buffer.BlockCopy(bgra, 0, data, 0, bgra.Length);
                return;
            }
            ushort[] rgba = new ushort[bgra.Length];
            for (int i = 0; i < bgra.Length; i += 4)
            {
                rgba[i] = (ushort)(bgra[i + 2] * 257);
                rgba[i + 1] = (ushort)(bgra[i + 1] * 257);
                rgba[i + 2] = (ushort)(bgra[i] * 257);
                rgba[i + 3] = (ushort)(bgra[i + 3] * 257);
            }
            // Twice as many bytes are copied: a 2x1 image gives 8 ushorts, 16 bytes, so data must
            // hold at least that, such as a ushort[8].
            Buffer.BlockCopy(rgba, 0, data, 0, rgba.Length * 2);
        }
    }

    public class RenderTarget2D
    {
        Texture2D texture;
        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
        {
            texture = new Texture2D(width, height);
        }
        public Texture2D GetTexture() { return texture; }
    }

    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice device, int width, int height, DepthFormat format) { }
    }

    public struct VertexElement
    {
        public VertexElementFormat Format;
        public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex)
        {
            Format = format;
        }
    }

    public class VertexDeclaration
    {
        VertexElement[] elements;
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { this.elements = elements; }

        /// <summary>
        /// The stream argument is ignored and every element counts, by format alone:
        /// VertexPositionColorTexture gives 12 + 4 + 8 = 24 bytes, VertexPositionNormalTexture 12 +
        /// 12 + 8 = 32.
        /// </summary>
        public int GetVertexStrideSize(int stream)
        {
            int size = 0;
            foreach (VertexElement e in elements)
                size += e.Format == VertexElementFormat.Vector3 ? 12 : e.Format == VertexElementFormat.Vector2 ? 8 : 4;
            return size;
        }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice device, Type type, int count, BufferUsage usage) { }
        /// <summary>
        /// The data is discarded, unlike XNA, which copies it into the buffer.
        /// </summary>
        public void SetData<T>(T[] data) { }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice device, Type type, int count, BufferUsage usage) { }
        public void SetData<T>(T[] data) { }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;
        public static readonly VertexElement[] VertexElements = {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 16, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0) };

        public VertexPositionColorTexture(Vector3 position, Color color, Vector2 textureCoordinate)
        {
            Position = position;
            Color = color;
            TextureCoordinate = textureCoordinate;
        }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public static readonly VertexElement[] VertexElements = {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0) };

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }
    }
}
