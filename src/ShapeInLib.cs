/*
 * Handles a rebar shape inserted from a library block, whose parameters and formulae are held on
 * the RebarElmnt as ShpInMsrmntParams and ShpInMsrmntFormulae. UpdateElement calls
 * REShapeUtils.ClearFigure, writes parameter values into the block's texts and renders the
 * preview. It then places the label, evaluates the formulae for the length and lets the base class
 * publish the result. StoreValues takes edited values by parameter code, pushes them into the
 * block's side lengths and reruns that whole update. GetLibShape separately renders the library
 * block in black.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ObroRel.Utilities;
using ObroRel.Utilities.FigureRelations;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel
{
    public class ShapeInLib : Shape
    {
        
        public ShapeInLib(RebarElmnt re, vdFigure fig)
            : base(re, fig)
        {

        }

        #region private
        /// <summary>
        /// Expects Figure to be a vdInsert. For each text linked by a relationship to a block
        /// polyline, it finds the segment holding the polyline point closest to the text. It then
        /// replaces the text with the value of the parameter named by the text's part before "="
        /// and centres it. Rectangles in the block are deleted, so they do not appear in the
        /// preview.
        /// </summary>
        private void BuildImage()
        {
            vdInsert ins = this.Figure as vdInsert;
            vdBlock blk = ins.Block;

            DocRelationships rels = DocRelationships.Load(blk);
            foreach (vdFigure f in blk.Entities)
            {
                if (f is vdPolyline)
                {
                    vdPolyline pl = f as vdPolyline;
                    FigRelationships r = rels.FigRelationships(f.alcId());
                    if (r != null)
                    {
                        foreach (FigRelationship fr in r.FigRels)
                        {
                            vdText t = blk.GetFigureByAlcId(fr.FigHandleId) as vdText;
                            if (t != null)
                            {
                                gPoint pa = pl.getClosestPointTo(t.InsertionPoint);
                                bool done = false;
                                // Stops at the first segment that contains the point; a text whose
                                // code matches no parameter keeps its content.
                                for (int k = 0; k < pl.VertexList.Count - 1; k++)
                                {
                                    vdCurve sec = pl.GetFigureAtSegmentIndex(k);
                                    if (sec != null)
                                        if (sec.PointOnCurve(pa))
                                        {
                                            Matrix m = pl.ECSMatrix.GetInvertion();
                                            pa = null;
                                            double len = exnExtensions.GetMidPosition(pl.VertexList[k], pl.VertexList[k + 1], out pa, true, pl.IsClockwise(), m);
                                            string s = t.TextString;
                                            s = ilStandardLIB.StrUpToToken(ref s, "=");
                                            foreach (MsrmntParam p in m_RebarElmnt.ShpInMsrmntParams)
                                                if (p.Code == s)
                                                {
                                                    t.TextString = string.Format("{0}", p.Value.ToString().Num2View());
                                                    t.HorJustify = VdConstHorJust.VdTextHorMiddle;
                                                    t.VerJustify = VdConstVerJust.VdTextVerCen;
                                                    t.Update();
                                                    done = true;
                                                    break;
                                                }
                                        }
                                    if (done)
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (f is vdRect)
                    f.Delete();
            }

            // The block is updated before rendering so the preview shows the new texts.
            blk.Update();

            PrepareImage();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the element's parameters as code/value pairs sorted by code.
        /// </summary>
        public override List<ilNameValue> GetValues()
        {
            List<ilNameValue> p = new List<ilNameValue>();
            foreach (MsrmntParam prm in m_RebarElmnt.ShpInMsrmntParams)
            {
                p.Add(new ilNameValue() { Name = prm.Code, Value = prm.Value });
            }
            var l = p.OrderBy(o => o.Name).ToList();

            return l;
        }

        /// <summary>
        /// Values are matched by code, and unmatched names are ignored. The sorted values are then
        /// applied to the block's side lengths and SetRotation is called with the figure. Finally,
        /// UpdateElement redraws everything and recomputes the length.
        /// </summary>
        public override void StoreValues(List<ilNameValue> prms, bool adjustSides)
        {
            foreach (MsrmntParam p in m_RebarElmnt.ShpInMsrmntParams)
            {
                foreach (ilNameValue o in prms)
                    if (p.Code == o.Name)
                    {
                        p.Value = o.Value;
                        break;
                    }
            }

            vdBlock blk = (this.Figure as vdInsert).Block;
            REShapeUtils.UpdateSideLengths(blk, GetValues(), adjustSides);
            m_RebarElmnt.SetRotation(this.Figure);
            UpdateElement();
        }

        public override void CalcLength()
        {
            string formula = "";
            // The analysis is the length formula with parameter codes replaced by their values.
            m_RebarElmnt.MRELength = CalcFormulae(true, ref formula, m_RebarElmnt.DecimalsNo);
            m_RebarElmnt.MRELengthAnalysis = formula;
          }

        public override void UpdateElement()
        {
            if (Figure == null)
                return;

            REShapeUtils.ClearFigure(Figure, false);
            BuildImage(); 
            UpdateFigureLabel();
            
            CalcLength();
            base.UpdateElement();
        }

        /// <summary>
        /// Evaluates every formula of the element and returns the rounded value of the one coded
        /// LibData.ShapeFormulaLenCode, or 0 if none has that code. Each evaluation runs a small
        /// script: one "code:=value" line per parameter followed by the formula, so A:=0.5, B:=0.2,
        /// A+2*B yields 0.9. With no formulae it returns 0 and leaves lenFormula as passed in. If
        /// several formulae carry the length code, the last one wins.
        /// </summary>
        private double CalcFormulae(bool calcAnalysis, ref string lenFormula, int decimalsNo)
        {
            if (m_RebarElmnt.ShpInMsrmntFormulae.Count == 0)
                return 0;

            double res = 0;

            List<string> formulae = new List<string>();
            foreach (MsrmntParam p in m_RebarElmnt.ShpInMsrmntParams)
                formulae.Add(string.Format("{0}:={1}", p.Code, p.Value.ToString().Num2Calc()));

            lenFormula = "";
            // This last slot is overwritten with each formula in turn, after the parameter
            // assignments.
            formulae.Add("");
            //go throug formulae
            foreach (MsrmntFormula f in m_RebarElmnt.ShpInMsrmntFormulae)
            {
                formulae[formulae.Count - 1] = ILVSLib.ilLIB.Func2Calc(f.Formula);
                object o = null;
                // Lines run in order so the formula sees all assignments. Evaluation stops at the
                // first error, and o keeps the last value produced before the stop.
                for (int k = 0; k < formulae.Count; k++)
                {
                    EvalExp.Expression exp = new EvalExp.Expression(formulae[k], k == 0, false);
                    if (exp.Errors.Count > 0)
                        break;
                    o = exp.Eval();
                    if (exp.Errors.Count > 0)
                        break;
                }

                // A null result stores 0, and an infinite one stores -9999.
                if (o != null)
                {
                    f.Value = Convert.ToDouble(o);
                    if (double.IsInfinity(f.Value))
                        f.Value = -9999;
                }
                else
                    f.Value = 0;

                if (f.Code == LibData.ShapeFormulaLenCode)
                {
                    res = f.Value;
                    lenFormula = ILVSLib.ilLIB.Func2Calc(f.Formula);
                }
            }

            // Parameters are sorted by descending code length so longer codes are replaced first:
            // with codes A and A1, replacing A first would damage every A1.
            var l = m_RebarElmnt.ShpInMsrmntParams.OrderBy(o => - o.Code.Length).ToList();

            //replace param codes with param values in length formula
            foreach(MsrmntParam p in l)
                if (lenFormula.IndexOf(p.Code, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    string s = p.Value.ToString().Num2Calc();
                    lenFormula = lenFormula.Replace(p.Code, s);
                }

            res = Math.Round(res, decimalsNo);
            return res;
        }

        #endregion
        /// <summary>
        /// Renders the library block named LibShpLeading plus the element's MRELibShapeId, or
        /// returns null when the figure's document lacks that block. A temporary insert at the
        /// origin with scale 1 is merged into a fresh white-background document, the block's
        /// entities there are coloured black and the whole layout is captured. The finally block
        /// deletes the insert and clears erased items in the figure's document even when rendering
        /// fails.
        /// </summary>
        public System.Drawing.Image GetLibShape()
        {
            string blockName = LibShape.LibShpLeading + m_RebarElmnt.MRELibShapeId.ToString();
            vdBlock b = Figure.Document.Blocks.FindName(blockName);
            if (b == null)
                return null;
            double k = 1;
            vdInsert ins = new vdInsert(Figure.Document, b,
                new gPoint(0,0,0), 0, k, k, k);
            try
            {
                vdDocument temp = (new vdDocumentComponent()).Document;
                temp.Palette.Background = System.Drawing.Color.White;

                vdSelection selection = new vdSelection("temp");
                selection.SetUnRegisterDocument(temp);
                selection.Add(ins);
                temp.MergeSelection(selection);

                vdBlock tmpBlock = temp.Blocks.FindName(b.Name);
                foreach (vdFigure f in tmpBlock.Entities)
                    f.PenColor = new vdColor(System.Drawing.Color.Black);

                Box bb = new Box(temp.ActiveLayOut.Entities.GetBoundingBox(true, true));
                string name = "img_" + Guid.NewGuid().ToString();
                vdImageDef ss = temp.GetRegionImageDefinitionFromVector(null, name, bb, 0, 200);
                MemoryStream s1 = new MemoryStream();
                ss.Image.Save(s1, System.Drawing.Imaging.ImageFormat.Jpeg);
                s1.Position = 0;

                return ss.Image.Image;
            }
            finally
            {
                ins.Delete();
                Figure.Document.ClearEraseItems();
            }
        }
    }

}
