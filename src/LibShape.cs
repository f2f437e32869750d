/*
 * Loads one library shape by id through ExnAppServices.Lib.LoadShapes and keeps its code,
 * description, serialized drawing, parameters and formulae. The drawing bytes go into LibShpDoc
 * and are copied into m_LIbDoc before any parameter value is written. As a result, GetImage
 * renders the drawing as stored, while LibShpDoc shows current values. Parameter values reach the
 * drawing through text figures keyed by their "ShapeParam" extended property, and loading,
 * StoreParamValues and AdjustParamsValues all rewrite those texts through SetParamValueOnDrawing.
 * The constructor runs the whole load, so a new instance is either fully loaded or, for
 * Guid.Empty, left with empty lists and blank documents.
 */
using HostServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;
using ILVSLib;
using ILStandardLIB;
using ObroRel.Utilities;
using ObroRel.Utilities.FigureRelations;
using static ObroRel.Utilities.exnServices;
using DevExpress.XtraEditors;
using VectorDraw.Professional.Constants;

namespace ObroRel
{
    public class LibShape
    {
        //data
        public Guid ShpId { get; set; }
        public string ShpDescr { get; set; }
        public List<MsrmntParam> Parameters { get; set; }
        public List<MsrmntFormula> Formulae { get; set; }
        /// <summary>
        /// Holds the drawing whose parameter texts are overwritten with current values;
        /// LoadFromMemory in LoadLibShape replaces its content.
        /// </summary>
        public vdDocument LibShpDoc = new vdDocumentComponent().Document;
        /// <summary>
        /// Copy of the drawing as stored, replaced in LoadLibShape and read by GetImage.
        /// </summary>
        private vdDocument m_LIbDoc = new vdDocumentComponent().Document;
        public string ShpCode { get; set; }

        //consatnts
        public static string LibShpLeading = "LibShape_";
        public static string LibShpInstanceLeading = "LibShapeInstance_";

        /// <summary>
        /// The lists are created before Load because Load clears and fills them; they stay empty
        /// when shpId is Guid.Empty.
        /// </summary>
        public LibShape(Guid shpId)
        {
            ShpId = shpId;
            Parameters = new List<MsrmntParam>();
            Formulae = new List<MsrmntFormula>();
            Load();
        }

        private void Load()
        {
            if (ShpId == Guid.Empty)
                return;
            List<Guid> shps = new List<Guid>();
            shps.Add(ShpId);
            DataSet ds = ExnAppServices.Lib.LoadShapes(shps);
            this.Parameters.Clear();
            this.Formulae.Clear();

            // LoadLibShape must run first because it fills LibShpDoc, which LoadLibShapeParams
            // writes values into.
            LoadLibShape(ds);
            LoadLibShapeParams(ds);
            LoadLibShapeFormulae(ds);
        }

        private void LoadLibShape(DataSet ds)
        {
            // Expects at least one shape row and reads only the first; an empty table makes
            // Rows[0] throw.
            DataRow dr = ds.Tables["alcLIBShapes"].Rows[0];
            ShpId = new Guid(dr["ShpId"].ToString());
            ShpCode = dr["ShpCode"].ToString();
            ShpDescr = dr["ShpDescr"].ToString();
            MemoryStream ms = new MemoryStream((byte[])dr["ShpFigure"]);
            ms.Position = 0;
            LibShpDoc.LoadFromMemory(ms, true);
            LibShpDoc.Palette.Background = System.Drawing.Color.White;
            // The copy is made here, before LoadLibShapeParams rewrites texts in LibShpDoc, so
            // m_LIbDoc keeps the labels as stored.
            m_LIbDoc = (new vdDocumentComponent()).Document;
            m_LIbDoc.Palette.Background = System.Drawing.Color.White;
            m_LIbDoc.CopyDocument(LibShpDoc, false);
        }

        private void LoadLibShapeParams(DataSet ds)
        {
            foreach (DataRow dr in ds.Tables["alcLIBShapeParams"].Rows)
            {
                MsrmntParam prm = new MsrmntParam();
                prm.Id = new Guid(dr["SPId"].ToString());
                prm.Code = dr["SPCode"].ToString();
                prm.Type = Convert.ToInt32(dr["SPType"].ToString());
                prm.Value = dr["SPDefaultValue"].ToString().s2d();
               
                //set param value on Document
                SetParamValueOnDrawing(prm);

                Parameters.Add(prm);
            }
        }
        /// <summary>
        /// Returns code/value pairs sorted by code with the default string comparer; for example,
        /// codes B, A, C come back as A, B, C.
        /// </summary>
        public List<ilNameValue> GetParams()
        {
            List<ilNameValue> p = new List<ilNameValue>();
            foreach (MsrmntParam prm in Parameters)
            {
                p.Add(new ilNameValue() { Name = prm.Code, Value = prm.Value });
            }
            var l = p.OrderBy(o => o.Name).ToList();

            return l;
        }
        /// <summary>
        /// Copies each incoming value onto the parameter with the same code and redraws its texts.
        /// Names with no parameter are ignored, and parameters with no matching name keep their
        /// value. If a name repeats in prms, only its first entry counts.
        /// </summary>
        public void StoreParamValues(List<ilNameValue> prms)
        {
            foreach (MsrmntParam p in Parameters)
            {
                foreach (ilNameValue o in prms)
                    if (p.Code == o.Name)
                    {
                        p.Value = o.Value;
                        //set param value on Document
                        SetParamValueOnDrawing(p);      
                        break;
                    }
            }
        }

        private void LoadLibShapeFormulae(DataSet ds)
        {
            foreach (DataRow dr in ds.Tables["alcLIBShapeFormulae"].Rows)
            {
                MsrmntFormula f = new MsrmntFormula();
                f.Code = dr["SFCode"].ToString();
                f.Descr = dr["SFDescr"].ToString();
                f.Formula = dr["SFFormula"].ToString();
                Formulae.Add(f);
            }
        }

        /// <summary>
        /// Rescales parameter values from metres to unit, but only for parameters whose code
        /// appears on a text linked by a relationship to a polyline; other parameters keep their
        /// values. The done flag ends the search at the first match, so each parameter is scaled at
        /// most once.
        /// </summary>
        public void AdjustParamsValues(string unit)
        {
            // No conversion is done when the target unit is already metres.
            if (unit.In(true, "m") == true)
                return;

            double k = ILStandardLIB.UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "m", unit);
            DocRelationships dr = DocRelationships.Load(this.LibShpDoc);
            foreach (MsrmntParam p in Parameters)
            {
                bool done = false;

                foreach (vdFigure fig in LibShpDoc.ActiveLayOut.Entities)
                {
                   
                    if (fig is vdPolyline)
                    {
                        FigRelationships r = dr.FigRelationships(fig.alcId());
                        if (r != null)
                            foreach (FigRelationship fr in r.FigRels)
                            {
                                vdText t = LibShpDoc.GetFigureByAlcId(fr.FigHandleId) as vdText;
                                if (t != null)
                                {
                                    string txt = t.GetXPropStr("ShapeParam");
                                    // The property value is cut at "=" by StrUpToToken before it
                                    // is compared with the parameter code.
                                    txt = ilStandardLIB.StrUpToToken(ref txt, "=");
                                    if (txt == p.Code)
                                    {
                                        // Example: with k = 100, a value of 0.35 becomes 35 before
                                        // Rnd(2) is applied.
                                        p.Value = (k * p.Value).Rnd(2);

                                        //set param value on Document
                                        SetParamValueOnDrawing(p);
                                       
                                        done = true;
                                        break;
                                    }
                                }
                            }

                        if (done)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes prm's value into every text of LibShpDoc whose ShapeParam equals prm.Code. A text
        /// without ShapeParam first gets its current TextString stored there, so the code survives
        /// once the visible text becomes a number. This must happen before any text is overwritten,
        /// or the number would become the key.
        /// </summary>
        private void SetParamValueOnDrawing(MsrmntParam prm)
        {
            foreach (vdFigure fig in LibShpDoc.ActiveLayOut.Entities)
            {

                vdText t = fig as vdText;
                if (t != null)
                {
                    string pc = t.GetXPropStr("ShapeParam");
                    if (String.IsNullOrEmpty(pc))
                    {
                        pc = t.TextString;
                        t.SetXProp("ShapeParam", pc);
                    }

                    if (pc == prm.Code)
                    {
                        // Texts flagged ShapeParamHidden = "1" are blanked instead of showing the
                        // value.
                        t.TextString = t.GetXPropStr("ShapeParamHidden") == "1" ? "" : prm.Value.ToString().Num2View();
                        t.UpdateEx();
                    }
                }
            }
        }

        /// <summary>
        /// Renders every entity of m_LIbDoc, the drawing as stored, inside its bounding box and
        /// returns the resulting image.
        /// </summary>
        public System.Drawing.Image GetImage()
        {
            Box b = new Box(m_LIbDoc.ActiveLayOut.Entities.GetBoundingBox(true, true));
            string name = "img_" + Guid.NewGuid().ToString();
            vdImageDef ss = m_LIbDoc.GetRegionImageDefinitionFromVector(null, name, b, 0, 200);
            MemoryStream s = new MemoryStream();
            ss.Image.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
            s.Position = 0;

            return ss.Image.Image;
        }

    }
}
