// Stand-in for the host's DirectX 11 layer: a render context is one device, resources live in memory.
using System;
using System.Collections.Generic;
using FeralTic.DX11;
using SlimDX.Direct3D11;
using SlimDX.DXGI;
using VVVV.PluginInterfaces.V2;
using Buffer = SlimDX.Direct3D11.Buffer;

namespace FeralTic.DX11
{
    /// <summary>
    /// This stub is an empty marker that serves only as a dictionary key, while FeralTic's render
    /// context carries a Direct3D device.
    /// </summary>
    public class DX11RenderContext { }
}

namespace FeralTic.DX11.Geometry
{
    public static class Pos2Tex2Vertex
    {
        public static readonly InputElement[] Layout =
        {
            new("POSITION", Format.R32G32_Float, 0),
            new("TEXCOORD", Format.R32G32_Float, 8)
        };
    }
}

namespace FeralTic.DX11.Resources
{
    public class DX11IndexedGeometry : IDisposable
    {
        public Buffer VertexBuffer, IndexBuffer;
        public InputElement[] InputLayout;
        public PrimitiveTopology Topology;

        /// <summary>
        /// CreateFrom ignores its context argument here, whereas FeralTic creates the buffers on
        /// that context's device.
        /// </summary>
        public static DX11IndexedGeometry CreateFrom<T>(DX11RenderContext context, T[] vertices, int[] indices, InputElement[] layout) where T : struct =>
            new() { VertexBuffer = Buffer.Create(vertices), IndexBuffer = Buffer.Create(indices), InputLayout = layout };

        public void Dispose() { VertexBuffer.Dispose(); IndexBuffer.Dispose(); }
    }
}

namespace VVVV.DX11
{
    public interface IDX11ResourceHost
    {
        void Update(DX11RenderContext context);
        void Destroy(DX11RenderContext context, bool force);
    }

    public class DX11Resource<T> : IDisposable where T : IDisposable
    {
        readonly Dictionary<DX11RenderContext, T> resources = [];

        public T this[DX11RenderContext context] { get => resources[context]; set => resources[context] = value; }

        public bool Contains(DX11RenderContext context) => resources.ContainsKey(context);

        public void Dispose(DX11RenderContext context)
        {
            if (resources.Remove(context, out var resource)) resource.Dispose();
        }

        public void Dispose()
        {
            foreach (var resource in resources.Values) resource.Dispose();
            resources.Clear();
        }
    }
}

namespace VVVV.DX11.Nodes
{
    public abstract class DynamicArrayBuffer<T> : IPluginEvaluate, IDX11ResourceHost where T : struct
    {
        [Output("Buffer")]
        protected ISpread<DX11Resource<Buffer>> FOutput;

        T[] data = [];

        protected abstract void BuildBuffer(int count, T[] buffer);

        public void Evaluate(int SpreadMax)
        {
            Array.Resize(ref data, SpreadMax);
            BuildBuffer(SpreadMax, data);
            FOutput[0]?.Dispose();
            FOutput[0] = new DX11Resource<Buffer>();
        }

        public void Update(DX11RenderContext context)
        {
            if (!FOutput[0].Contains(context)) FOutput[0][context] = Buffer.Create(data);
        }

        public void Destroy(DX11RenderContext context, bool force) => FOutput[0].Dispose(context);
    }
}
