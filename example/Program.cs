// Does the host's part for both nodes on one device and prints what reached it.
using System;
using FeralTic.DX11;
using FeralTic.DX11.Resources;
using SlimDX;
using VVVV.DX11;
using VVVV.Nodes;
using VVVV.PluginInterfaces.V2;
using Buffer = SlimDX.Direct3D11.Buffer;

var context = new DX11RenderContext();
var segments = new SegmentDataDX11DynamicBufferNode();
var host = new NodeHost(segments);
// Outer Radius is the longest input, so Evaluate passes 4 as the spread count. The Spread indexer
// wraps, so reads of slices 0 to 3 give phases 0, 0.25, 0, 0.25, and the fourth colour is red
// again.
host.Set("Outer Radius", 1f, 2f, 3f, 4f);
host.Set("Phase", 0f, 0.25f);
host.Set("Color", new Color4 { Red = 1 }, new Color4 { Green = 1 }, new Color4 { Blue = 1 });
host.Evaluate();
// The resource is indexed by context below, and the DX11Resource indexer throws when it has no
// entry for that context, so Update has to run after Evaluate and before the read.
segments.Update(context);
foreach (var s in host.Get<DX11Resource<Buffer>>("Buffer")[0][context].Read<SegmentData>())
    Console.WriteLine($"SegmentData: outer {s.OuterRadius} inner {s.InnerRadius} phase {s.Phase} cycles {s.Cycles} resolution {s.Resolution} color {s.Color.Red} {s.Color.Green} {s.Color.Blue} {s.Color.Alpha}");

var star = new DX11_GeometryTemplateNode();
host = new NodeHost(star);
host.Set("Points 2D", new Vector2(1, 0), new Vector2(0, 1));
host.Evaluate();
star.Update(context);
var geometry = host.Get<DX11Resource<DX11IndexedGeometry>>("Geometry")[0][context];
Console.WriteLine($"Star: {geometry.Topology}, indices {string.Join(" ", geometry.IndexBuffer.Read<int>())}");
foreach (var v in geometry.VertexBuffer.Read<Vertex>())
    Console.WriteLine($"  pos {v.pos.X} {v.pos.Y} uv {v.uv.X} {v.uv.Y}");
