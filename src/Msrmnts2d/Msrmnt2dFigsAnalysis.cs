/*
 * Measures drawing figures by evaluating the length and area expressions produced for them.
 * GetFigureAnalysis clones the figure onto a temporary layer through CopyFigure and attaches a
 * calculation object to the clone. It can also render a bitmap of both. Each expression then
 * becomes a FigureCalculation whose number comes from GetExpressionValue. The constructor's
 * settings are shared by every call, and modify events stay frozen for the whole analysis.
 */
using System;
using System.Linq;

using FlexCel.Core;
using System.Data.SqlClient;

using VectorDraw.Render;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.vdValues;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.PrimaryObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

using ILVSLib;
using ObroRel;
using HostServices;
using RsrcMngr;
using ILStandardLIB;
using VectorDraw.Professional.vdCollections;

namespace ObroRel.Msrmnts2d
{
    public class Msrmnt2dFigsAnalysis
    {
        ProjectDomain m_Proj = null;
        Int16 m_DecimalPlaces = 0; 
        Int16 m_AnalysisInTriangles = 0;
        Boolean m_CreateImage = false;
        TemplateParams m_TemplateParams = null;

        public Msrmnt2dFigsAnalysis(ProjectDomain proj, TemplateParams templateParams, Int16 decimalPlaces, Int16 analysisInTriangles, Boolean createImage)
        {
            m_Proj = proj;
            m_AnalysisInTriangles = analysisInTriangles;
            m_DecimalPlaces = decimalPlaces;
            m_CreateImage = createImage;
            m_TemplateParams = templateParams;
        }

        /// <summary>
        /// Normalizes the text with Num2Calc, evaluates it to decimalsNo places and parses the
        /// result. The text "NAN" maps to -1, so -1 marks a value that could not be computed; any
        /// other unparsable result throws.
        /// </summary>
        double GetExpressionValue(string s, Int16 decimalsNo)
        {
            s = new EvaluateMeasurementExpr().Calculate(s.Num2Calc(), decimalsNo);
            if (s == "NAN") return -1;
            else return Convert.ToDouble(s);
        }

        /// <summary>
        /// Only lines, polylines, circles, inserts, ellipses, arcs and rectangles are cloned; any
        /// other figure yields null. The clone is drawn red on the document's current active layer,
        /// so the caller must switch layers first.
        /// </summary>
        vdFigure CopyFigure(vdFigure fig)
        {
            vdFigure f = null;
            if (fig is vdLine || fig is vdPolyline || fig is vdCircle || fig is vdInsert || fig is vdEllipse || fig is vdArc || fig is vdRect)
                f = fig.Clone(fig.Document) as vdFigure;
            if (f == null) return null;
            
            fig.Document.ActiveLayOut.Entities.AddItem(f);
            f.Layer = fig.Document.ActiveLayer;
            f.PenColor = new vdColor(System.Drawing.Color.Red);
            f.LineWeight = VectorDraw.Professional.Constants.VdConstLineWeight.LW_BYLAYER;
            return f;
        }

        public FigureAnalysis GetFigureAnalysis(vdFigure fig)
        {
            vdDocument doc = fig.Document;
            FigureAnalysis resUlt = null;
            try
            {
                // Paired with the Pop in finally, so the freeze is lifted even on the early null
                // return or an exception.
                doc.FreezeModifyEvents.Push(true);
                
                // Must come before CopyFigure, which puts the clone on the active layer; clearing
                // this layer later removes it.
                doc.ActiveLayer = doc.GetLayer(SpecialLayers.Temp_CB0D4185_AD5E_45AE_95BE_701C36E7D56B, true);
                VectorDraw.Professional.vdPrimaries.vdFigure f = CopyFigure(fig);
                if (f == null) return null;
                f.SetXProp("AnalysisInTriangles", m_AnalysisInTriangles);

                //create a vdALC figure attached to gfigure
                int figNo = 0;
                vdALCObject alc = f.AttachCO2Fig(m_TemplateParams, true, 1, m_DecimalPlaces, "", ref figNo, m_Proj);

                resUlt = new FigureAnalysis(fig);

                if (m_CreateImage)
                {
                    // The image box is the union of the clone's and the calculation object's
                    // bounding boxes, so both appear in the bitmap.
                    Box box = new Box(new gPoint(Math.Min(f.BoundingBox.Left, alc.BoundingBox.Left), Math.Min(f.BoundingBox.Bottom, alc.BoundingBox.Bottom)), new gPoint(Math.Max(f.BoundingBox.Right, alc.BoundingBox.Right), Math.Max(f.BoundingBox.Top, alc.BoundingBox.Top)));
                    resUlt.Image = doc.GetBMPOfRect(box, m_TemplateParams.XLSImageHeight, System.Drawing.Color.White, 2);
                }

                string exp = alc.GetLengthString();
                if(exp!="" ) resUlt.Calcs.Add(new FigureCalculation(FigureCalculationType.LEN, exp, GetExpressionValue(exp, m_DecimalPlaces)));

                // Each non-empty line of the area text becomes one calculation; "a\n\nb" gives two
                // entries.
                string[] expArr = alc.GetAreaString(1).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < expArr.Length; i++)
                {
                    exp = expArr[i];
                    // Arguments run left to right, so when ShowAreaCalculation is set,
                    // StrUpToToken receives exp by reference before exp is read for the expression
                    // and its value.
                    resUlt.Calcs.Add(new FigureCalculation(alc.ShowAreaCalculation ? ILStandardLIB.ilStandardLIB.StrUpToToken(ref exp, "=") : FigureCalculationType.AREA, exp, GetExpressionValue(exp, m_DecimalPlaces)));
                }

                doc.ActiveLayer.Clear();
                doc.CommandAction.RegenAll();
            }
            finally
            {
                doc.FreezeModifyEvents.Pop();
            }
            return resUlt;      
        }
    }
}
