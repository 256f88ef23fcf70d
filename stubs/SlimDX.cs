// Stand-in for SlimDX, the Windows-only DirectX wrapper; a Buffer keeps its bytes in memory.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SlimDX
{
    public record struct Vector2(float X, float Y)
    {
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.X + b.X, a.Y + b.Y);
    }

    public struct Color4
    {
        public float Red, Green, Blue, Alpha;
    }
}

namespace SlimDX.DXGI
{
    public enum Format { R32G32_Float }
}

namespace SlimDX.Direct3D11
{
    public enum PrimitiveTopology { TriangleList }

    public record InputElement(string SemanticName, DXGI.Format Format, int AlignedByteOffset);

    public class Buffer : IDisposable
    {
        public byte[] Data;
        public int ElementSize;

        /// <summary>
        /// Create here takes no device and copies the elements into managed bytes, whereas SlimDX
        /// creates its buffers on a Direct3D device.
        /// </summary>
        public static Buffer Create<T>(T[] elements) where T : struct =>
            new() { Data = MemoryMarshal.AsBytes(elements.AsSpan()).ToArray(), ElementSize = Unsafe.SizeOf<T>() };

        public T[] Read<T>() where T : struct => MemoryMarshal.Cast<byte, T>(Data).ToArray();

        public void Dispose() => Data = null;
    }
}
