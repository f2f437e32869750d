/*
 * Handles a rebar shape drawn directly as a polyline, or as an insert whose block holds one. Its
 * values are the segment lengths, named 1, 2, 3 in order, and the element length is their sum.
 * UpdateElement redraws dimensions, image and label, recomputes the length and then lets the base
 * class publish the image.
 */
using System;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using System.Collections.Generic;
using ILVSLib;
using VectorDraw.Geometry;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ObroRel.Utilities;

namespace ObroRel
{
    public class ShapeInDrawing : Shape
    {
        
        public ShapeInDrawing(RebarElmnt re, vdFigure fig)
            : base(re, fig)
        {

        }

        public override void CalcLength()
        {
            // Length and analysis are reset first, so a figure without a usable polyline leaves a
            // length of 0 and an empty analysis.
            m_RebarElmnt.MRELength = 0;
            m_RebarElmnt.MRELengthAnalysis = "";
            string length_analysis = "";

            vdPolyline pl = Figure as vdPolyline;
            if (pl == null)
                pl = REShapeUtils.GetPolylineFromBlock(this.Figure as vdInsert);
            if (pl == null)
                return;
            
            double len = 0;
            double[] lenSeg = REShapeUtils.GetSegmentLengths(pl, m_RebarElmnt.DecimalsNo);
            if (lenSeg != null)
            {
                for (int k = 0; k < lenSeg.Length; k++)
                {
                    len += lenSeg[k];
                    // Builds the analysis from the segment lengths joined by "+"; for example,
                    // segments 1.2 and 0.3 give a total of 1.5 and an analysis listing both.
                    length_analysis += (length_analysis == "" ? "" : "+") + string.Format("{0}", lenSeg[k].ToString().Num2Calc());
                }
            }
            // A polyline taken from an insert's block is deleted again, and erased items are
            // cleared.
            if (Figure is vdInsert)
            {
                pl.Delete();
                Figure.Document.ClearEraseItems();
            }
            m_RebarElmnt.MRELength = Math.Round(len, m_RebarElmnt.DecimalsNo);
            m_RebarElmnt.MRELengthAnalysis = length_analysis;
        }

        public override void UpdateElement()
        {
            if (Figure == null)
                return;

            REShapeUtils.DrawFigureDimensions(null, m_RebarElmnt.Proj, m_RebarElmnt.MREId, 
                Figure as vdPolyline, REShapeUtils.GetSegmentLengths(Figure as vdPolyline, m_RebarElmnt.DecimalsNo), 0, false, System.Drawing.Color.Red);
 
            PrepareImage();
            UpdateFigureLabel();
            CalcLength();
            base.UpdateElement();
        }

        /// <summary>
        /// Segment names are 1-based positions along the polyline.
        /// </summary>
        public override List<ilNameValue> GetValues()
        {
            List<ilNameValue> p = new List<ilNameValue>();
            double[] lens = REShapeUtils.GetSegmentLengths(this.Figure as vdPolyline, m_RebarElmnt.DecimalsNo);
            for (int k = 0; k < lens.Length; k++)
                p.Add(new ilNameValue() { Name = (k + 1).ToString(), Value = lens[k] } );

            return p;
        }

        /// <summary>
        /// Values are taken by position, not by name. With adjustSides they are passed to
        /// SetSideLengths after the SideLengths property is removed; otherwise they are only saved
        /// as a ";"-joined SideLengths property. Figures that are not polylines are left unchanged.
        /// </summary>
        public override void StoreValues(List<ilNameValue> vals, bool adjustSides)
        {
            vdPolyline pl = Figure as vdPolyline;
            if (pl != null)
            {
                double[] ar = new double[vals.Count];
                string s = "";
                for (int k = 0; k < vals.Count; k++)
                {
                    ar[k] = vals[k].Value;
                    s += (s == "" ? "" : ";") + ar[k].ToString().Num2Calc();
                }

                if (adjustSides)
                {
                    pl.DeleteXProp("SideLengths");
                    pl.SetSideLengths(ar);
                }
                else
                    pl.SetXProp("SideLengths", s);
                m_RebarElmnt.SetRotation(pl);
                UpdateElement();
            }
        }
    }
}
