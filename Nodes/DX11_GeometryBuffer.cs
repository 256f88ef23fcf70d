/*
 * Builds a five-pointed star as indexed DX11 geometry, moving each of its six vertices by one
 * entry of the 2D input spread. Evaluate keeps a single resource in the output slot and swaps in
 * an empty one whenever the input changes. Update then fills that resource for a render context
 * only when it has none, and Destroy releases that context's copy.
 */
#region usings
using System;
using System.ComponentModel.Composition;


using VVVV.PluginInterfaces.V2;
using VVVV.DX11;

using SlimDX;
using SlimDX.Direct3D11;
using Buffer = SlimDX.Direct3D11.Buffer;

using FeralTic.DX11.Geometry;
using FeralTic.DX11;
using FeralTic.DX11.Resources;
 #endregion usings

namespace VVVV.Nodes
{
    /// <summary>
    /// Holds one vertex as position then texture coordinate, the data uploaded with
    /// Pos2Tex2Vertex.Layout.
    /// </summary>
    public struct Vertex
	{
		public SlimDX.Vector2 pos;
		public SlimDX.Vector2 uv;
		
		public Vertex(SlimDX.Vector2 p, SlimDX.Vector2 u)
		{
			pos = p;
			uv = u;
		}
	}

    /**The plugin has to implement IDX11ResourceHost and IPluginEvaluate
     * Uses of Geometry Buffers for rendering
     */
    [PluginInfo(Name = "Template", 
                Category = "DX11.Geometry", 
                Help = "Basic template with one value in/out", 
                Tags = "")]
    public class DX11_GeometryTemplateNode : IPluginEvaluate, IDX11ResourceHost
    {
        #region fields & pins
       
        [Input("Points 2D")]
        private IDiffSpread<Vector2> FIn;

        [Output("Geometry")]
        protected ISpread<DX11Resource<DX11IndexedGeometry>> geometryOutput;
       
        bool invalidate = false;
        #endregion fields & pins

        #region renderer
        
        #region Evaluate
        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            // Creates the resource on the first evaluation so Update and Destroy always find one
            // in the slot.
            if (this.geometryOutput[0] == null)
            {
            	this.geometryOutput[0] = new DX11Resource<DX11IndexedGeometry>();
            }
            
            if (FIn.IsChanged)
        	{
            	// Disposing drops every context's built geometry, so the next Update rebuilds it
            	// with the new offsets.
            	this.geometryOutput[0].Dispose();
            	this.geometryOutput[0] = new DX11Resource<DX11IndexedGeometry>();
        	}
	    }
	    
	    public void Destroy(DX11RenderContext context, bool force)
	    {
	    	if (this.geometryOutput[0] != null)
	    	{
		        this.geometryOutput[0].Dispose(context);
	    	}
	    }
	    
	    public void Update(DX11RenderContext context)
	    {
	    	// Geometry is built once per context until Evaluate replaces the resource. Each UV is
	    	// the base position plus 0.5, e.g. (0,0.5) maps to (0.5,1).
	    	if (!this.geometryOutput[0].Contains(context))
            {
	    		// star pattern
		    	Vertex[] vertices = new Vertex[6] 
				{
					new Vertex(new Vector2(0,0) + FIn[0], new Vector2(0.5f,0.5f)),
					new Vertex(new Vector2(0,0.5f) + FIn[1], new Vector2(0.5f,1)),
					new Vertex(new Vector2(-0.4755f,0.1545f) + FIn[2], new Vector2(0.0245f,0.6545f)),
					new Vertex(new Vector2(-0.2939f,-0.4045f)+ FIn[3], new Vector2(0.2061f,0.0955f)),
					new Vertex(new Vector2(0.2939f,-0.4045f) + FIn[4], new Vector2(0.7939f,0.0955f)),
					new Vertex(new Vector2(0.4755f,0.1545f) + FIn[5], new Vector2(0.9755f,0.6545f))
				};
				
				// Five triangles, each joining centre vertex 0 with two neighbouring tips; 5,0,1
				// closes the ring.
				int[] index = new int[15] { 1,0,2, 
					                        2,0,3, 
					                        3,0,4, 
					                        4,0,5, 
					                        5,0,1}; 
		                
		        var res = DX11IndexedGeometry.CreateFrom<Vertex>(context, vertices, index, Pos2Tex2Vertex.Layout);
		        // TriangleList reads every three indices as a separate triangle.
		        res.Topology = PrimitiveTopology.TriangleList; 
                this.geometryOutput[0][context] = res;
            }
	    }
        #endregion Evaluate
        #endregion renderer
    }
}
