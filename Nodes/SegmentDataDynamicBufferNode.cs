/*
 * Defines a DX11 node that fills a dynamic array buffer of SegmentData elements from six input
 * spreads. The base class supplies the element count and array and calls BuildBuffer, which syncs
 * the inputs and copies one slice of each into every element.
 */
using System;
using System.ComponentModel.Composition;
using SlimDX;
using SlimDX.DXGI;
using SlimDX.Direct3D11;
using VVVV.DX11;
using VVVV.PluginInterfaces.V2;

namespace VVVV.Nodes
{
    [PluginInfo(Name = "DynamicBuffer", Category = "DX11", Version="SegmentData", Help = "Basic template with one value in/out", Tags = "")]
    public class SegmentDataDX11DynamicBufferNode : VVVV.DX11.Nodes.DynamicArrayBuffer<SegmentData>
    {
        [Input("Outer Radius", AutoValidate=false, DefaultValue=1)]
        protected ISpread<Single> OuterRadius;

        [Input("Inner Radius", AutoValidate = false)]
        protected ISpread<Single> InnerRadius;

        [Input("Phase", AutoValidate = false, DefaultValue=0)]
        protected ISpread<Single> Phase;

        [Input("Cycles", AutoValidate = false, DefaultValue=1)]
        protected ISpread<Single> Cycles;

        [Input("Resolution", AutoValidate = false, DefaultValue=1)]
        protected ISpread<Int32> Resolution;

        [Input("Color", AutoValidate=false)]
        protected ISpread<Color4> FColor;

        protected override void BuildBuffer(int count, SegmentData[] buffer)
        {
            // Every input is declared with AutoValidate false, so each spread must be synced here
            // before its slices are read.
            OuterRadius.Sync();
            InnerRadius.Sync();
            Phase.Sync();
            Cycles.Sync();
            Resolution.Sync();
            FColor.Sync();

            // Element i takes slice i from every spread.
            for (int i = 0; i < count; i++)
            {
                //Fill your buffer here
                buffer[i].Color = FColor[i];
                buffer[i].Cycles = Cycles[i];
                buffer[i].InnerRadius = InnerRadius[i];
                buffer[i].OuterRadius = OuterRadius[i];
                buffer[i].Phase = Phase[i];
                buffer[i].Resolution = Resolution[i];
            }
        }
    }

    //define the attributes of your dynamic buffer here
    public struct SegmentData
    {
        /// <summary>
        /// A struct's fields are laid out in declaration order by default, so reordering them
        /// changes each element's byte layout.
        /// </summary>
        public float OuterRadius;
        public float InnerRadius;
        public float Phase;
        public float Cycles;
        public int Resolution;
        public Color4 Color;
    }
}
