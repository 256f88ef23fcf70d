/*
 * Runs each node through NodeHost as the host would: set input slices, Evaluate, then Update per
 * render context, and read back the output resources. The first test checks the segment buffer's
 * element size and that shorter inputs repeat up to the slice count of the longest one. The second
 * checks that each context gets its own star geometry, and that the geometry is kept when the
 * inputs are unchanged, rebuilt when they change, and dropped by Destroy.
 */
using System.Linq;
using FeralTic.DX11;
using FeralTic.DX11.Geometry;
using FeralTic.DX11.Resources;
using SlimDX;
using SlimDX.Direct3D11;
using VVVV.DX11;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V2;
using Xunit;

public class NodeTests
{
    [Fact]
    public void DynamicBufferFillsOneSegmentPerSlice()
    {
        var node = new SegmentDataDX11DynamicBufferNode();
        var host = new NodeHost(node);
        var output = host.Get<DX11Resource<Buffer>>("Buffer");
        var context = new DX11RenderContext();
        host.Set("Outer Radius", 2f, 3f, 4f);
        host.Set("Phase", 0.5f);
        host.Set("Color", new Color4 { Red = 1 }, new Color4 { Blue = 1 });
        host.Evaluate();
        node.Update(context);

        var buffer = output[0][context];
        // 36 bytes is five 4-byte fields (OuterRadius, InnerRadius, Phase, Cycles, Resolution)
        // plus a Color4 of four floats.
        Assert.Equal(36, buffer.ElementSize);
        var segments = buffer.Read<SegmentData>();
        Assert.Equal(new[] { 2f, 3f, 4f }, segments.Select(s => s.OuterRadius));
        Assert.Equal(new[] { 1f, 0f, 1f }, segments.Select(s => s.Color.Red));
        Assert.All(segments, s => Assert.Equal((0.5f, 1f, 1, 0f), (s.Phase, s.Cycles, s.Resolution, s.InnerRadius)));

        // Color still holds two slices, so Evaluate now passes 2 as the spread count and the
        // single radius repeats as 5, 5.
        host.Set("Outer Radius", 5f);
        host.Evaluate();
        node.Update(context);
        Assert.Equal(new[] { 5f, 5f }, output[0][context].Read<SegmentData>().Select(s => s.OuterRadius));
    }

    [Fact]
    public void TemplateBuildsStarPerDeviceAndRebuildsOnChange()
    {
        var node = new DX11_GeometryTemplateNode();
        var host = new NodeHost(node);
        var output = host.Get<DX11Resource<DX11IndexedGeometry>>("Geometry");
        DX11RenderContext a = new(), b = new();
        Vector2 right = new Vector2(1, 0), up = new Vector2(0, 2);
        host.Set("Points 2D", right, up);
        host.Evaluate();
        node.Update(a);
        node.Update(b);

        var geometry = output[0][a];
        Assert.NotSame(geometry, output[0][b]);
        Assert.Equal(PrimitiveTopology.TriangleList, geometry.Topology);
        Assert.Same(Pos2Tex2Vertex.Layout, geometry.InputLayout);
        Assert.Equal(new[] { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 0, 5, 5, 0, 1 }, geometry.IndexBuffer.Read<int>());
        var vertices = geometry.VertexBuffer.Read<Vertex>();
        Assert.Equal(right, vertices[0].pos);
        Assert.Equal(new Vector2(0.4755f, 0.1545f) + up, vertices[5].pos);
        Assert.Equal(new Vector2(0.0245f, 0.6545f), vertices[2].uv);

        // Nothing was Set since the last Sync, so SequenceEqual finds the slices equal, IsChanged
        // stays false and the geometry is kept.
        host.Evaluate();
        node.Update(a);
        Assert.Same(geometry, output[0][a]);

        // The changed point spread makes Update dispose the old geometry, which in these stubs
        // nulls its buffer's Data, and store a new one.
        host.Set("Points 2D", new Vector2());
        host.Evaluate();
        node.Update(a);
        Assert.Null(geometry.VertexBuffer.Data);
        Assert.Equal(new Vector2(0, 0.5f), output[0][a].VertexBuffer.Read<Vertex>()[1].pos);

        node.Destroy(a, false);
        Assert.False(output[0].Contains(a));
    }
}
