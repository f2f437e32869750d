/*
 * Models one rebar element of a rebar measurement: its values are kept in fields mirrored from a
 * row of the measurement's rebar elements table, and it is linked to drawing figures tagged with
 * extended properties that carry the element id and a figure type (shape, allocation length or
 * marking figure). Property setters recompute derived totals through DoCalcs, adjust or delete the
 * tagged figures, and raise PropertyChanged, which marks the element modified. Rows are read
 * through Load or SetValues, or created by Add. Save writes the fields back to the row, copies
 * shape parameters and formulae into the measurement tables, and can also save the measurement and
 * record the code in the document. GetCode builds an unused code by appending an increasing number
 * to a prefix.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ILVSLib;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.dSetup;
using HostServices;
using HostServices.Notifications;
using ObroRel.Actions.Actions;
using static ObroRel.Main.MainFrmOperations;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Common;
using ObroRel.Actions.Actions.MsrmntActions.Rebars;
using ObroRel.Msrmnts2d.Common;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Data
{
    public class RebarElmnt : INotifyPropertyChanged
    {
        /// <summary>
        /// Figures belonging to this element carry xpropMREId equal to MREId and xpropMREFigType
        /// equal to one of the FigType values below, and GetFigs finds them by these two
        /// properties.
        /// </summary>
        public const string xpropMREId = "MREId";
        public const string xpropMREFigType = "MREFigType";
        public const string xpropIsLabel = "IsLabel";
        public const string xpropSideLengths = "SideLengths";
        /// <summary>
        /// Set on the document by Save to the last saved code; GetCode reads it back so new codes
        /// follow the format already used in the drawing.
        /// </summary>
        private const string xpropRECode = "RECode";
        /// <summary>
        /// Stored on figures as text and compared as text in GetFigs, so shape figures carry "1",
        /// allocation length figures "2" and marking figures "3".
        /// </summary>
        public const int FigTypeShp = 1;
        public const int FigTypeAllctnLen = 2;
        public const int FigTypeMarkingFigure = 3;

        #region Publics
        /// <summary>
        /// The prefix code1 and the start number no are passed by reference to
        /// IsRebarCodeFormatValid together with the drawing's last code. Each table is then
        /// scanned, and no is raised while code1 + no is taken. For example, with prefix "R", start
        /// 3 and rows "R3" and "R4" in the first table, no ends at 5. The second table continues
        /// from that number rather than restarting. reId is not read; CodeExists receives
        /// Guid.Empty, so any matching row counts as taken.
        /// </summary>
        public static string GetCode(ProjectDomain proj, vdDocument doc, Guid reId, Guid sheetId, DataTable dbREDt, DataTable memREDt)
        {
            string code = "";
            if (doc != null) code = doc.GetXPropStr(xpropRECode);
            string code1 = "";
            int no = 1;
            MeasurementSettings.IsRebarCodeFormatValid(code, true, ref code1, ref no);
            if (string.IsNullOrEmpty(code)) code1 = MeasurementSettings.MsrmntSettings.RebarCodeFormat; // take the code format from the settings. This check is to use the one already specified in the drawing
            DataTable[] dts = new DataTable[] { dbREDt, memREDt };
            // When no database table is passed, the sheet's rebar element rows are loaded through
            // the project services into a new DataSet and used in its place.
            if (dts[0] == null)
            {
                DataSet ds = new DataSet();
                proj.Services.LoadData(Guid.Empty, ds, new DataItem[] { DataItem.rebarElmnts }, new string[] { proj.ProjGID.ToString() }, new object[] { new RebarElmntsLoadParams() { SheetId = sheetId } }, ObjectUseMode.none, null);
                dts[0] = ds.Tables[0];
            }
            // A null in-memory table is skipped. Each table's loop ends at the first number with
            // no matching row.
            foreach (DataTable dt in dts) if (dt != null)
                while (true)
                {
                    DataRow[] drs = dt.Select(string.Format("MRECode = '{0}'", code1 + no.ToString()));
                    if (!CodeExists(proj, Guid.Empty, null, drs, sheetId))
                    {
                        break;
                    }
                    no++;
                }
            return code1 + no.ToString();
        }

        /// <summary>
        /// Static, so it is shared by every element; the MRERebarSizeCode setter writes the most
        /// recent size code into it.
        /// </summary>
        static string m_LastRebarSizeId = "";

        /// <summary>
        /// When drs is null, the sheet's rows are loaded and filtered by code, with single quotes
        /// doubled for the filter syntax. A row counts as a clash only if its id differs from reId,
        /// so an element's own row never blocks its own code.
        /// </summary>
        private static bool CodeExists(ProjectDomain proj, Guid reId, string code, DataRow[] drs, Guid sheetId) // either reId or code, should be set
        {
            if (drs == null)
            {
                DataSet ds = new DataSet();
                proj.Services.LoadData(Guid.Empty, ds, new DataItem[] { DataItem.rebarElmnts }, new string[] { proj.ProjGID.ToString() }, new object[] { new RebarElmntsLoadParams() { SheetId = sheetId } }, ObjectUseMode.none, null);
                drs = ds.Tables[0].Select(string.Format("MRECode = '{0}'", (code ?? "").Replace("'", "''")));
            }
            // The id column is parsed as a Guid, so every matching row must hold valid Guid text.
            foreach (DataRow dr in drs) if (reId != new Guid(dr[xpropMREId].ToString())) return true;
            return false;
        }

        #endregion

        #region Properties
        /// <summary>
        /// NotifyPropertyChanged does nothing, not even set Modified, unless this event has a
        /// subscriber; the constructors add one for that reason.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Working copies of the shape's parameters and formulae. ParamsFromMsrmnt fills them from
        /// the measurement tables, ShapeFromLib fills them from a library shape, and ParamsToMsrmnt
        /// writes them back during Save.
        /// </summary>
        public List<MsrmntParam> ShpInMsrmntParams { get; set; }
        public List<MsrmntFormula> ShpInMsrmntFormulae { get; set; }

        /// <summary>
        /// Set by every notification and by Calculate. It is cleared by SetValues and just before
        /// the measurement save; Save returns early while it is false.
        /// </summary>
        public bool Modified { get { return m_Modified; } }

        /// <summary>
        /// Only an element attached to a MsrmntRebars is enabled; the id properties fall back to
        /// Guid.Empty when there is none.
        /// </summary>
        public bool Enabled { get { return Msrmnt != null; } }
        public Guid MREProjId { get { return Msrmnt != null ? Msrmnt.MSRMNTProjGID : Guid.Empty; } }
        public Guid MREMsrmntId { get { return Msrmnt != null ? Msrmnt.MSRMNTGID : Guid.Empty; } }
        public Guid MREId { get; set; }

        /// <summary>
        /// Backing fields. SetValues assigns them directly, so loading a row runs no recalculation,
        /// figure updates or notifications.
        /// </summary>
        private double m_MRELength = 0;
        private string m_MRELengthAnalysis = "";
        private double m_MREWeight = 0;
        private int m_MRETotalBarsNo = 0;
        private string m_MRERebarSizeCode = "";
        private double m_MRERebarSizeWeight = 0;
        private string m_MREMarkingFig = "";
        private double m_MREMarkingFigSize = 0;
        private double m_MREAllctnLen = 0;
        private double m_MRETotalLen = 0;
        /// <summary>
        /// Guards that are cleared inside try/finally while a value is being taken from the figures
        /// themselves. This stops the MREAllctnLen and MREElmntsNo setters from deleting the
        /// figures that supplied the value.
        /// </summary>
        private bool m_ClearAllctnLenFigs = true;
        private bool m_ClearMarkingFigures = true;
        private double m_MRESpacing = 0;
        private int m_MREBarsNo = 0;
        private int m_MREElmntsNo = 0;
        /// <summary>
        /// FigureVisibility shows the figures when this is 1 and hides them for any other value.
        /// </summary>
        private int m_MREVisibilityMode = 1;
        private int m_MREObjPos = 0;
        private Guid m_MREWBSId;
        private string m_MRECode = "";
        /// <summary>
        /// The code as loaded; Save compares it to MRECode to decide whether the document's code
        /// property must be rewritten.
        /// </summary>
        private string m_MRECodeExisting = "";
        private string m_MREDescr = "";
        private Guid m_MRERebarTypeId;
        private Guid m_MRELibShapeId;
        private Guid m_MRETblLibShapeId;
        private int m_MRERotation = 0;
        private byte[] m_MREShpImage = null;
        private bool m_Modified = false;

        /// <summary>
        /// Setters that notify with an empty name tell binding clients that all properties changed,
        /// and they skip the rebar tree node update that NotifyPropertyChanged makes only for named
        /// properties.
        /// </summary>
        public int MREObjPos { get { return m_MREObjPos; } set { m_MREObjPos = value; NotifyPropertyChanged(""); } }
        // user properties
        [LocalizedDescription(typeof(RebarElmnt), "MRERebarTypeId")]
        public Guid MRERebarTypeId { get { return m_MRERebarTypeId; } set { m_MRERebarTypeId = value; NotifyPropertyChanged(""); } }
        /// <summary>
        /// The check passes this element's own id, so re-entering its current code never clashes; a
        /// clash with another row of the sheet calls MessageExceptionRsrc with the "CodeExists"
        /// resource before assignment. The shape's label is then rewritten with the new code.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRECode")]
        public string MRECode { get { return m_MRECode; } set { if (CodeExists(Proj, MREId, value, null,Msrmnt.MSRMNTDRNGGID)) ilLIB.MessageExceptionRsrc("CodeExists"); m_MRECode = value; UpdateFigureLabel(); NotifyPropertyChanged("MRECode"); } }
        /// <summary>
        /// DoCalcs runs after the field is set, so the total length and weight follow the new
        /// length. A zero length also clears the length analysis text.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRELength")]
        public double MRELength { get { return m_MRELength; } set { m_MRELength = value; DoCalcs(); if (value.IsZero()) m_MRELengthAnalysis = ""; NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MRELengthAnalysis")]
        public string MRELengthAnalysis { get { return m_MRELengthAnalysis; } set { m_MRELengthAnalysis = value; NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MREVisibilityMode")]
        public int MREVisibilityMode { get { return m_MREVisibilityMode; } set { m_MREVisibilityMode = value; FigureVisibility(); NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MREDescr")]
        public string MREDescr { get { return m_MREDescr; } set { m_MREDescr = value; NotifyPropertyChanged("MREDescr"); } }
        /// <summary>
        /// DoCalcs looks this code up in the library rebar sizes to get the weight per length used
        /// for MREWeight.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRERebarSizeCode")]
        public string MRERebarSizeCode { get { return m_MRERebarSizeCode; } set { m_MRERebarSizeCode = value; m_LastRebarSizeId = value; DoCalcs(); NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MRERebarSizeWeight")]
        public double MRERebarSizeWeight { get { return m_MRERebarSizeWeight; } set { m_MRERebarSizeWeight = value; NotifyPropertyChanged(""); } }
        /// <summary>
        /// Negative values are ignored. A positive spacing zeroes MREBarsNo, because the bar count
        /// comes either from spacing and allocation length or from an explicit number, never from
        /// both.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRESpacing")]
        public double MRESpacing { get { return m_MRESpacing; } set { if (value >= 0) { if (value > 0) MREBarsNo = 0; m_MRESpacing = value; DoCalcs(); NotifyPropertyChanged(""); } } }
        /// <summary>
        /// Except while UpdateFigure is reading the value from an allocation length polyline,
        /// changing the value deletes the existing allocation length figures (type 2).
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MREAllctnLen")]
        public double MREAllctnLen { get { return m_MREAllctnLen; } set { if (value >= 0) { if (value > 0) MREBarsNo = 0; m_MREAllctnLen = value; if (m_ClearAllctnLenFigs) DeleteFigsOfType(2); DoCalcs(); NotifyPropertyChanged(""); } } }
        /// <summary>
        /// A positive count zeroes spacing and allocation length. Their setters receive 0, which
        /// does not reset MREBarsNo, so the calls do not loop. For example, setting 5 leaves
        /// MRESpacing = 0, MREAllctnLen = 0 and MREBarsNo = 5.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MREBarsNo")]
        public int MREBarsNo { get { return m_MREBarsNo; } set { if (value >= 0) { if (value > 0) { MRESpacing = 0; MREAllctnLen = 0; } m_MREBarsNo = value; DoCalcs(); NotifyPropertyChanged(""); } } }
        [LocalizedDescription(typeof(RebarElmnt), "MRETotalLen")]
        public double MRETotalLen { get { return m_MRETotalLen; } set { m_MRETotalLen = value; NotifyPropertyChanged(""); } }
        /// <summary>
        /// Both the marker name and the marker size rebuild the existing marking inserts from a new
        /// block through ReplaceMarkingFigures.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MREMarkingFig")]
        public string MREMarkingFig { get { return m_MREMarkingFig; } set { m_MREMarkingFig = value; ReplaceMarkingFigures(); NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MREMarkingFigSize")]
        public double MREMarkingFigSize { get { return m_MREMarkingFigSize; } set { m_MREMarkingFigSize = value; ReplaceMarkingFigures(); NotifyPropertyChanged(""); } }
        /// <summary>
        /// Multiplies the total bar count in DoCalcs. A value typed in directly deletes every
        /// marking figure; SetMarkingFigures and DeleteFigure clear the guard first, because they
        /// derive the count from the markers.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MREElmntsNo")]
        public int MREElmntsNo { get { return m_MREElmntsNo; } set { if (m_ClearMarkingFigures) DeleteMarkingFigures(); m_MREElmntsNo = value; DoCalcs(); NotifyPropertyChanged(""); } }
        // synthesized properties
        [LocalizedDescription(typeof(RebarElmnt), "MREWeight")]
        public double MREWeight { get { return m_MREWeight; } set { m_MREWeight = value; NotifyPropertyChanged("MREWeight"); } }
        /// <summary>
        /// DoCalcs overwrites the derived values: the bar total through its field, and the total
        /// length, size weight and weight through their setters.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRETotalBarsNo")]
        public int MRETotalBarsNo { get { return m_MRETotalBarsNo; } set { m_MRETotalBarsNo = value; NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MRELibShapeId")]
        public Guid MRELibShapeId { get { return m_MRELibShapeId; } set { m_MRELibShapeId = value; NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MRETblLibShapeId")]
        public Guid MRETblLibShapeId { get { return m_MRETblLibShapeId; } set { m_MRETblLibShapeId = value; NotifyPropertyChanged(""); } }
        [LocalizedDescription(typeof(RebarElmnt), "MREWBSId")]
        public Guid MREWBSId { get { return m_MREWBSId; } set { m_MREWBSId = value; NotifyPropertyChanged(""); } }
        /// <summary>
        /// Changing the rotation refreshes the shape figure through Shape.UpdateElement.
        /// </summary>
        [LocalizedDescription(typeof(RebarElmnt), "MRERotation")]
        public int MRERotation { get { return m_MRERotation; } set { m_MRERotation = value; UpdateFigure(); NotifyPropertyChanged(""); } }
        /// <summary>
        /// Raw image bytes that Save takes from the shape; ShpImage decodes them.
        /// </summary>
        public byte[] MREShpImage { get { return m_MREShpImage; } set { m_MREShpImage = value; NotifyPropertyChanged(""); } }

        /// <summary>
        /// The owning measurement. Most members reach the document, layer and tables through it, so
        /// a detached element has no document or project.
        /// </summary>
        public MsrmntRebars Msrmnt { get; set; }
        /// <summary>
        /// Rounding precision for weights and lengths: 2 when there is no document or project,
        /// otherwise the sheet's drawing setting.
        /// </summary>
        public int DecimalsNo { get { int n; if (m_Doc == null || Proj == null) n = 2; else n = m_Doc.DrawingPropsOfSheet(Proj).DecimalsNo; return n; } }

        /// <summary>
        /// Builds a new Image on every call. The MemoryStream is left open because Image.FromStream
        /// needs its stream for the image's whole lifetime.
        /// </summary>
        public Image ShpImage { get { if (MREShpImage == null) return null; else { MemoryStream strm = new MemoryStream(MREShpImage); strm.Position = 0; return Image.FromStream(strm); } } }

        #endregion

        #region Privates
        /// <summary>
        /// Null when there is no measurement or layer. GetFigs and GetAuxiliaryFigs return null in
        /// that case, and SetValues skips its document steps.
        /// </summary>
        private vdDocument m_Doc { get { return Msrmnt != null && Msrmnt.MSRMNTLayer != null ? Msrmnt.MSRMNTLayer.Document : null; } }
        public ProjectDomain Proj { get { return Msrmnt != null ? Msrmnt.Proj : null; } }

        #endregion

        /// <summary>
        /// The handler is subscribed after Load or SetValues, so loading raises no notifications.
        /// Because the empty handler keeps PropertyChanged non-null, later setter calls always mark
        /// the element modified. A cast that fails leaves Msrmnt null.
        /// </summary>
        public RebarElmnt() { PropertyChanged += RebarElmnt_PropertyChanged; }
        public RebarElmnt(MsrmntBase msrmnt, Guid reId) { Msrmnt = msrmnt as MsrmntRebars; Load(reId); PropertyChanged += RebarElmnt_PropertyChanged; }
        public RebarElmnt(MsrmntBase msrmnt, DataRow dr) { Msrmnt = msrmnt as MsrmntRebars; SetValues(dr); PropertyChanged += RebarElmnt_PropertyChanged; }

        /// <summary>
        /// Empty on purpose as far as the code goes; its only effect is that PropertyChanged is
        /// never null.
        /// </summary>
        private void RebarElmnt_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #region Notifications
        /// <summary>
        /// Order: mark modified, refresh this element's node in the rebar tree only for a named
        /// property, then raise the event.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.SetModified(true);
                if (Msrmnt != null && !string.IsNullOrEmpty(propertyName)) 
                    Msrmnt.Proj.RebarsTree.UpdateNode(this);
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void SetModified(bool isModified)
        {
            m_Modified = isModified;
        }
        #endregion

        /// <summary>
        /// Uses the first figure tagged as the shape. A set library shape id selects ShapeInLib,
        /// otherwise ShapeInDrawing. Returns null when there is no document or no shape figure.
        /// </summary>
        public Shape GetShape()
        {
            List<vdFigure> figs = GetFigs(FigTypeShp);
            if (figs == null || figs.Count == 0) return null;
            Shape shp;
            if (MRELibShapeId != Guid.Empty) shp = new ShapeInLib(this, figs[0]); else shp = new ShapeInDrawing(this, figs[0]);
            return shp;
        }

        /// <summary>
        /// The row must already exist in the measurement's table; a missing id is reported through
        /// ThrowExceptionSNH before SetValues runs.
        /// </summary>
        public void Load(Guid reId)
        {
            DataRow dr = GetMsrmntRebarElmnt(reId); if (dr == null) ilLIB.ThrowExceptionSNH(string.Format("Rebar element row not found ({0})", reId));
            SetValues(dr);
        }

        /// <summary>
        /// Builds a row with defaults, a new id and a code from GetCode. No tables are passed, so
        /// GetCode loads the sheet's rows. RebarElmntUtil.GetValues receives the row after the
        /// defaults are set and before it joins the table. SetValues then loads the fields, leaving
        /// the element unmodified, and the new id is returned.
        /// </summary>
        public Guid Add(MsrmntRebars msrmnt)
        {
            Msrmnt = msrmnt;
            Guid reId = Guid.NewGuid();
            DataRow dr = null;
            {
                dr = Msrmnt.TblMsrmntRebarElements.NewRow();
                dr["ObjTreeRootGID"] = Msrmnt.MSRMNTProjGID;
                dr["ObjGID"] = reId;
                dr["ObjType"] = "B041";
                dr["ObjParentGID"] = Msrmnt.MSRMNTGID;
                dr["ObjTreeModificationCntr"] = 1;
                dr["ObjPos"] = 999999;
                dr["MREProjId"] = Msrmnt.MSRMNTProjGID;
                dr["MREMsrmntId"] = Msrmnt.MSRMNTGID;
                dr[xpropMREId] = reId;
                dr["MRERebarTypeId"] = Guid.Empty;
                dr["MRECode"] = GetCode(Proj, this.m_Doc, reId, this.Msrmnt.MSRMNTDRNGGID, null, null);
                dr["MREVisibilityMode"] = 1;
                dr["MREDescr"] = "";
                dr["MRERebarSizeCode"] = "";
                dr["MRESpacing"] = 0;
                dr["MREAllctnLen"] = 0;
                dr["MREBarsNo"] = 0;
                dr["MREMarkingFig"] = "";
                dr["MREMarkingFigSize"] = 0;
                // One element by default, so DoCalcs multiplies the bar count by 1.
                dr["MREElmntsNo"] = 1;
                dr["MRELibShapeId"] = Guid.Empty;
                dr["MRETblLibShapeId"] = Guid.Empty;
                dr["MREWBSId"] = MainFrmOps.RebarElmntNewWBSId;
                dr["MREShpImage"] = null;
                dr["MRELength"] = 0;
                dr["MREWeight"] = 0;
                dr["MRETotalBarsNo"] = 0;
                dr["MRERotation"] = 0;
                dr["MRELengthAnalysis"] = "";
                dr["MRERebarSizeWeight"] = 0;
                dr["MRETotalLen"] = 0;
                RebarElmntUtil.GetValues(dr, Msrmnt);
                Msrmnt.TblMsrmntRebarElements.Rows.Add(dr);
            }
            SetValues(dr);
            return reId;
        }

        /// <summary>
        /// Guid columns are parsed from their text, so they must hold valid Guid strings. A zero
        /// marking figure size is replaced by the default mark size for the drawing unit when a
        /// document exists. The modified flags of both the element and the document are cleared at
        /// the end, so loading never marks the drawing dirty.
        /// </summary>
        private void SetValues(DataRow dr)
        {
            MREId = new Guid(dr[xpropMREId].ToString());
            m_MREObjPos = ilLIB.o2i(dr["ObjPos"]);
            m_MRERebarTypeId = new Guid(dr["MRERebarTypeId"].ToString());
            m_MRECode = dr["MRECode"].ToString(); m_MRECodeExisting = m_MRECode;
            m_MRELength = ilLIB.o2d(dr["MRELength"]);
            m_MRELengthAnalysis = dr["MRELengthAnalysis"].ToString();
            m_MREVisibilityMode = ilLIB.o2i(dr["MREVisibilityMode"]);
            m_MREDescr = dr["MREDescr"].ToString();
            m_MRERebarSizeCode = dr["MRERebarSizeCode"].ToString();
            m_MRESpacing = ilLIB.o2d(dr["MRESpacing"]);
            m_MREAllctnLen = ilLIB.o2d(dr["MREAllctnLen"]);
            m_MREBarsNo = ilLIB.o2i(dr["MREBarsNo"]);
            m_MREMarkingFig = dr["MREMarkingFig"].ToString();
            m_MREMarkingFigSize = ilLIB.o2d(dr["MREMarkingFigSize"]);
            m_MREElmntsNo = ilLIB.o2i(dr["MREElmntsNo"]);
            m_MREWeight = ilLIB.o2d(dr["MREWeight"]);
            m_MRETotalBarsNo = ilLIB.o2i(dr["MRETotalBarsNo"]);
            m_MRELibShapeId = new Guid(dr["MRELibShapeId"].ToString());
            m_MRETblLibShapeId = new Guid(dr["MRETblLibShapeId"].ToString());
            m_MREWBSId = new Guid(dr["MREWBSId"].ToString());
            m_MRERotation = ilLIB.o2i(dr["MRERotation"]);
            m_MREShpImage = dr["MREShpImage"] == DBNull.Value ? null : (byte[])dr["MREShpImage"];
            if (m_MREMarkingFigSize.IsZero() && m_Doc != null && this.Msrmnt != null) m_MREMarkingFigSize = exnExtensions.GetDefaultBlockMarkSize(m_Doc.DrngUnit(Msrmnt.Proj));
            ParamsFromMsrmnt();
            SetModified(false);
            if (m_Doc != null) m_Doc.IsModified(false);
        }

        /// <summary>
        /// Returns the first row whose id matches, or null.
        /// </summary>
        private DataRow GetMsrmntRebarElmnt(Guid reId)
        {
            DataRow[] drs = Msrmnt.TblMsrmntRebarElements.Select(string.Format("{0} = '{1}'", xpropMREId, reId));
            if (drs.Length == 0) return null;
            return drs[0];
        }

        /// <summary>
        /// Returns false when nothing changed or the row is gone. With saveMsrmnt, an edit action
        /// is created when none was given, createActionIfNull is true and a document controller is
        /// active. The shape is refreshed first so its length and image are current before the row
        /// is written.
        /// </summary>
        public bool Save(bool saveMsrmnt, IAction action, bool createActionIfNull = true)
        {
            if (!this.Modified) return false;
            if (saveMsrmnt && action == null && createActionIfNull && Proj.UIController.CurDocCtrl != null) action = ActionsList.CreateAction(typeof(MsrmntRebarsEditRebarElmntAction), new MsrmntActionParams() { Info = this.Msrmnt, ParentActionsList = this.Proj.UIController.CurDocCtrl.ActionsList });
            Shape shp = GetShape();
            if (shp != null) shp.UpdateElement();
            DataRow dr = null;
            if ((dr = GetMsrmntRebarElmnt(MREId)) == null) return false;
            dr["ObjPos"] = MREObjPos;
            dr["MRERebarTypeId"] = MRERebarTypeId;
            dr["MRECode"] = MRECode;
            dr["MREVisibilityMode"] = MREVisibilityMode;
            // Long texts are cut to fit the row: 50 characters for the description and 100 for the
            // length analysis. A 60-character description, for example, keeps its first 50
            // characters.
            dr["MREDescr"] = MREDescr.Length <= 50 ? MREDescr : MREDescr.Substring(0, 50);
            dr["MRERebarSizeCode"] = MRERebarSizeCode;
            dr["MRESpacing"] = MRESpacing;
            dr["MREAllctnLen"] = MREAllctnLen;
            dr["MREBarsNo"] = MREBarsNo;
            dr["MREMarkingFig"] = MREMarkingFig;
            dr["MREMarkingFigSize"] = MREMarkingFigSize;
            dr["MREElmntsNo"] = MREElmntsNo;
            dr["MRELibShapeId"] = MRELibShapeId;
            dr["MRETblLibShapeId"] = MRETblLibShapeId;
            dr["MREWBSId"] = this.MREWBSId;
            dr["MREShpImage"] = shp == null ? null : shp.ShpImage;
            dr["MRELength"] = MRELength;
            dr["MRELengthAnalysis"] = MRELengthAnalysis.Length <= 100 ? MRELengthAnalysis : MRELengthAnalysis.Substring(0, 100);
            dr["MREWeight"] = MREWeight;
            dr["MRETotalLen"] = MRETotalLen;
            dr["MRERebarSizeWeight"] = MRERebarSizeWeight;
            dr["MRETotalBarsNo"] = MRETotalBarsNo;
            dr["MRERotation"] = m_MRERotation;
            // Parameters and formulae are written whether or not the measurement itself is saved.
            ParamsToMsrmnt();
            if (saveMsrmnt)
            {
                // The comparison ignores case, so "r5" against "R5" rewrites nothing unless the
                // document property is still empty; the stored code becomes the prefix source for
                // GetCode.
                if (m_Doc != null) if (string.Compare(m_MRECodeExisting, MRECode, true) != 0 || string.IsNullOrEmpty(m_Doc.GetXPropStr(xpropRECode))) m_Doc.SetXProp(xpropRECode, MRECode);
                try
                {
                    // Modified is cleared before the measurement save and restored if it throws,
                    // so a failed save leaves the element marked for another attempt; the
                    // exception is rethrown.
                    SetModified(false);
                    Msrmnt.Save(
                        new MsrmntSaveParams()
                        {
                            NotifyAfterSave = true,
                            SaveMeasurementDoc = true,
                            SkipMeasurementValuesCalculation = true,
                            Action = action,
                            FocusToNodeId = MREId
                        }); // saves rebar element
                }
                catch
                {
                    SetModified(true);
                    throw;
                }
                // Runs only after a successful measurement save.
                RebarElmntUtil.StoreValues(this);
            }
            return true;
        }

        /// <summary>
        /// No figure gives 0. A bounding box at least three times taller than wide gives 90, for
        /// example 10 by 30, while 10 by 29 gives 0. The setter then refreshes the shape.
        /// </summary>
        public void SetRotation(vdFigure fig)
        {
            if (fig == null) { MRERotation = 0; return; }
            VectorDraw.Geometry.Box bb = fig.BoundingBox;
            if (bb.Height >= 3 * bb.Width) MRERotation = 90; else MRERotation = 0;
        }

        /// <summary>
        /// Bars come from MREBarsNo when positive, else from allocation length over spacing,
        /// truncated plus one, else 1, and are multiplied by MREElmntsNo when positive. For
        /// example, 2.0 / 0.15 = 13.33 gives 14 bars, times 2 elements gives 28; with length 3.5
        /// the total is 98, and at weight 0.888 the result 87.024 rounds to 87.02 at two decimals.
        /// An unknown size code gives weight 0.
        /// </summary>
        private void DoCalcs()
        {
            DataRow[] drs = ExnAppServices.Lib.RebarSizes.Select(string.Format("RSCode = '{0}'", MRERebarSizeCode));
            m_MRETotalBarsNo = 1;
            if (MREBarsNo > 0) m_MRETotalBarsNo = MREBarsNo;
            else if (MREAllctnLen > 0 && MRESpacing > 0) m_MRETotalBarsNo = (int)(Math.Truncate(MREAllctnLen / MRESpacing) + 1);
            if (MREElmntsNo > 0) m_MRETotalBarsNo *= MREElmntsNo;
            MRETotalLen = MRELength * m_MRETotalBarsNo;
            MRERebarSizeWeight = drs.Length != 0 ? ilLIB.s2d(drs[0]["RSWeight"].ToString()) : 0;
            MREWeight = Math.Round(MRETotalLen * MRERebarSizeWeight, DecimalsNo);
        }

        /// <summary>
        /// The previous figures of the same type are deleted before the new figure is tagged, so
        /// the new figure cannot be caught by that deletion. UpdateFigure then derives length,
        /// rotation or allocation length from it, and a shape figure also records the library shape
        /// id.
        /// </summary>
        public void AssignFigure(vdFigure fig, int figType, Guid lbShpId)
        {
            if (fig == null) return;
            fig.Layer = m_Doc.ActiveLayer;
            fig.PenColor.ByLayer = true;
            fig.UpdateEx();
            DeleteFigsOfType(figType);
            fig.SetXProp(xpropMREId, MREId);
            fig.SetXProp(xpropMREFigType, figType);
            if (figType == FigTypeShp) MRELibShapeId = lbShpId;
            UpdateFigure(fig, figType);
            m_Doc.IsModified(true);
        }
        /// <summary>
        /// The count is set with the guard cleared so the markers being supplied are not deleted;
        /// they are then tagged as this element's marking figures.
        /// </summary>
        public void SetMarkingFigures(List<vdInsert> marks)
        {
            if (marks == null) return;
            try
            {
                m_ClearMarkingFigures = false;
                MREElmntsNo = marks.Count;
            }
            finally
            {
                m_ClearMarkingFigures = true;
            }
            foreach (vdInsert m in marks)
            {
                m.SetXProp(xpropMREId, MREId);
                m.SetXProp(xpropMREFigType, FigTypeMarkingFigure);
            }
            if (marks.Count > 0) m_Doc.IsModified(true);
        }

        /// <summary>
        /// Deleted figures are purged with ClearEraseItems before the redraw. Nothing happens when
        /// there are no markers.
        /// </summary>
        public void DeleteMarkingFigures()
        {
            List<vdFigure> marks = GetFigs(FigTypeMarkingFigure);
            if (marks != null && marks.Count > 0)
            {
                foreach (vdFigure mark in marks) mark.Delete();
                m_Doc.ClearEraseItems();
                m_Doc.Redraw(true);
                m_Doc.IsModified(true);
            }
        }

        /// <summary>
        /// Modify events stay frozen for the whole replacement and are released in finally,
        /// including on the early return when no block is found. Each marking insert is replaced by
        /// an insert of the new block at the same insertion point, on the measurement layer and
        /// tagged like the old one. Markers that are not inserts are left alone.
        /// </summary>
        private void ReplaceMarkingFigures()
        {
            try
            {
                // prepare new block
                m_Doc.FreezeModifyEvents.Push(true);
                double xs = 0, ys = 0;
                // GetBlock4Mark returns the block for the marker name and size and sets xs and ys
                // to the scales used for the new inserts.
                vdBlock blk = m_Doc.GetBlock4Mark(Msrmnt.Proj, MREMarkingFig, MREMarkingFigSize, ref xs, ref ys);
                if (blk == null) return;
                // replace the marking figures
                List<vdFigure> marks = GetFigs(FigTypeMarkingFigure);
                if (marks != null && marks.Count > 0)
                {
                    foreach (vdFigure mark in marks) if (mark is vdInsert)
                    {
                        // prepare new insert fig
                        vdInsert fig = new vdInsert(m_Doc, blk, (mark as vdInsert).InsertionPoint, 0, xs, ys, 1);
                        fig.Layer = Msrmnt.MSRMNTLayer;
                        fig.Xscale = xs;fig.Yscale = ys;
                        fig.PenColor.ByLayer = true;
                        fig.SetXProp(xpropMREId, MREId);
                        fig.SetXProp(xpropMREFigType, FigTypeMarkingFigure);
                        m_Doc.Model.Entities.AddItem(fig);
                        mark.Delete();
                    }
                    m_Doc.ClearEraseItems();
                    m_Doc.Redraw(true);
                    m_Doc.IsModified(true);
                }
            }
            finally { m_Doc.FreezeModifyEvents.Pop(); }
        }

        /// <summary>
        /// Recomputes the shape's values from its figure; nothing happens without a shape figure.
        /// </summary>
        private void UpdateFigure()
        {
            Shape shp = GetShape();
            if (shp != null) shp.UpdateElement();
        }

        /// <summary>
        /// Resets the values tied to the figure type and flags the given figure deleted, then saves
        /// through a delete action created under actionsList. Removing a shape zeroes length and
        /// image and sends an openListTab notification. Removing an allocation length zeroes it.
        /// Removing a marker lowers the element count by one, for example from 3 to 2, without
        /// deleting the other markers.
        /// </summary>
        public void DeleteFigure(vdFigure fig, int figType, ActionsList actionsList)
        {
            if (fig == null) return;
            IAction act = ActionsList.CreateAction(typeof(MsrmntDeleteFiguresAction), new MsrmntActionParams() { ParentActionsList = actionsList, Info = Msrmnt });
            switch (figType)
            {
                case FigTypeShp:
                    MRELength = 0; MREShpImage = null;
                    DeleteFigsOfType(FigTypeShp); ProjectViewNotificationMessage msg = new ProjectViewNotificationMessage(ProjectViewNotificationCode.openListTab, Msrmnt.MSRMNTProjGID, null); NotificationsManager.SendNotification(msg);    // 04/08/22 OrderCheck/LengthContol
                    break;
                case FigTypeAllctnLen:
                    MREAllctnLen = 0;
                    DeleteFigsOfType(FigTypeAllctnLen);
                    break;
                case FigTypeMarkingFigure:
                    try
                    {
                        m_ClearMarkingFigures = false;
                        MREElmntsNo--;
                    }
                    finally
                    {
                        m_ClearMarkingFigures = true;
                    }
                    break;
            }
            fig.ShowGrips = false;
            fig.Deleted = true;
            Save(saveMsrmnt:true, action:act);
        }

        /// <summary>
        /// A missing shape figure zeroes the length. A polyline allocation figure supplies its
        /// rounded length with the guard cleared, so the setter keeps the polyline, and its segment
        /// lengths are drawn as red dimensions. Other figures and types change nothing.
        /// </summary>
        public void UpdateFigure(vdFigure fig, int figType)
        {
            switch (figType)
            {
                case FigTypeShp:
                    if (fig == null) MRELength = 0; else
                    {
                        Shape shp = GetShape();
                        if (shp != null) shp.UpdateElement();
                    }
                    SetRotation(fig);
                    break;
                case FigTypeAllctnLen:
                    if (fig == null) MREAllctnLen = 0;
                    else if (fig is vdPolyline)
                    {
                        vdPolyline pl = fig as vdPolyline;
                        try
                        {
                            m_ClearAllctnLenFigs = false;
                            MREAllctnLen = Math.Round(pl.Length(), DecimalsNo);
                        }
                        finally
                        {
                            m_ClearAllctnLenFigs = true;
                        }
                        REShapeUtils.DrawFigureDimensions(null, Proj, MREId, pl, REShapeUtils.GetSegmentLengths(pl, DecimalsNo), 0, false, Color.Red);
                    }
                    break;
            }
        }

        /// <summary>
        /// Figures are matched by id (ignoring case) and by type text; deleted figures are
        /// included, so callers skip them where that matters. Returns null when there is no
        /// document.
        /// </summary>
        private List<vdFigure> GetFigs(int figType)
        {
            if (m_Doc == null) return null;
            List<vdFigure> rv = new List<vdFigure>(); vdEntities ents = Msrmnt.MSRMNTLayer.GetReferenceObjects(); 
            foreach (vdFigure fig in ents) if (string.Compare(MREId.ToString(), fig.GetXPropStr(xpropMREId), true) == 0 && fig.GetXPropStr(xpropMREFigType) == figType.ToString()) rv.Add(fig);
            return rv;
        }

        /// <summary>
        /// Returns every non-deleted figure carrying this element's id, of any type, including the
        /// shape figure itself.
        /// </summary>
        public List<vdFigure> GetAuxiliaryFigs(vdFigure fig)
        {
            if (m_Doc == null) return null;
            List<vdFigure> rv = new List<vdFigure>(); vdEntities ents = Msrmnt.MSRMNTLayer.GetReferenceObjects(); 
            foreach (vdFigure f in ents) 
            {
                if (f.Deleted) continue;
                if (string.Compare(f.GetXPropStr(xpropMREId), MREId.ToString(), true) == 0) rv.Add(f); 
            }
            return rv;
        }

        /// <summary>
        /// Already deleted figures are skipped, and the document is purged and redrawn only if at
        /// least one figure was cleared.
        /// </summary>
        private void DeleteFigsOfType(int figsType)
        {
            List<vdFigure> figs = GetFigs(figsType);
            if (figs != null)
            {
                bool hasFigs = false;
                foreach (vdFigure fig in figs)
                {
                    if (fig.Deleted) continue;
                    hasFigs = true;
                    REShapeUtils.ClearFigure(fig);        // 25/1/24 MR#70_1
                }
                if (hasFigs)
                {
                    m_Doc.ClearEraseItems();
                    m_Doc.Redraw(true);
                }
            }
        }
        /// <summary>
        /// Each live shape figure and its auxiliary figures follow MREVisibilityMode, while labels
        /// and marking figures are left unchanged. The wait cursor is reset in finally.
        /// </summary>
        public void FigureVisibility()
        {
            if (Msrmnt == null || Msrmnt.MSRMNTLayer == null) return;        // handle redundant
            List<vdFigure> figs = GetFigs(FigTypeShp);
            if (figs != null) 
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (vdFigure fig in figs)
                    {
                        if (fig.Deleted) continue;
                        if (m_MREVisibilityMode == 1) fig.visibility = vdFigure.VisibilityEnum.Visible; else fig.visibility = vdFigure.VisibilityEnum.Invisible;
                        List<vdFigure> fs = GetAuxiliaryFigs(fig);
                        foreach (vdFigure f in fs)
                        {
                            if (f.Deleted) continue;
                            if (f.GetXPropStr(xpropIsLabel) == "1") continue;                       // labels handles separately
                            if (f.GetXPropStr(xpropMREFigType) == FigTypeMarkingFigure.ToString()) continue;      // markers remain always visible
                            if (m_MREVisibilityMode == 1) f.visibility = vdFigure.VisibilityEnum.Visible; else f.visibility = vdFigure.VisibilityEnum.Invisible;
                        }
                    }
                    m_Doc.IsModified(true);
                    m_Doc.Redraw(true);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Parameters are copied with their values, formulae with Value reset to 0, so the element
        /// holds its own lists. The figure is then assigned as the shape with the library shape id.
        /// A null library shape changes nothing.
        /// </summary>
        public void ShapeFromLib(LibShape libShape, vdFigure fig)
        {
            if (libShape == null) return;
            ShpInMsrmntParams = new List<MsrmntParam>();
            ShpInMsrmntFormulae = new List<MsrmntFormula>();
            foreach (MsrmntParam p in libShape.Parameters)
            {
                MsrmntParam mp = new MsrmntParam();
                mp.Type = p.Type;
                mp.Code = p.Code;
                mp.Value = p.Value;
                ShpInMsrmntParams.Add(mp);
            }
            foreach (MsrmntFormula f in libShape.Formulae)
            {
                MsrmntFormula mf = new MsrmntFormula();
                mf.Code = f.Code;
                mf.Descr = f.Descr;
                mf.Formula = f.Formula;
                mf.Value = 0;
                ShpInMsrmntFormulae.Add(mf);
            }
            AssignFigure(fig, FigTypeShp, libShape.ShpId);
        }

        /// <summary>
        /// Picks the rows whose owner id text equals MREId. MPType, MPValue and MFValue are
        /// converted directly, so those columns must hold values; a null formula description
        /// becomes "".
        /// </summary>
        private void ParamsFromMsrmnt()
        {
            ShpInMsrmntParams = new List<MsrmntParam>();
            ShpInMsrmntFormulae = new List<MsrmntFormula>();
            foreach (DataRow dr in Msrmnt.TblMsrmntParams.Rows)
                if (dr["MPId"].ToString() == MREId.ToString())
                {
                    MsrmntParam mp = new MsrmntParam();
                    mp.Type = Convert.ToInt32(dr["MPType"]);
                    mp.Code = dr["MPCode"].ToString();
                    mp.Value = Convert.ToDouble(dr["MPValue"]);
                    ShpInMsrmntParams.Add(mp);
                }
            foreach (DataRow dr in Msrmnt.TblMsrmntFormulae.Rows) 
                if (dr["MFId"].ToString() == MREId.ToString())
                {
                    MsrmntFormula mf = new MsrmntFormula();
                    mf.Code = dr["MFCode"].ToString();
                    mf.Descr = dr["MFDescr"] == DBNull.Value ? "" : dr["MFDescr"].ToString();
                    mf.Formula = dr["MFFormula"].ToString();
                    mf.Value = Convert.ToDouble(dr["MFValue"]);
                    ShpInMsrmntFormulae.Add(mf);
                }
        }

        /// <summary>
        /// Upserts by element id and code: a parameter or formula with no row gets a new one, and
        /// an existing row gets its type, value or formula updated. Rows whose codes are no longer
        /// in the lists stay in the tables.
        /// </summary>
        private void ParamsToMsrmnt()
        {
            foreach (MsrmntParam mp in ShpInMsrmntParams)
            {
                DataRow[] drs = Msrmnt.TblMsrmntParams.Select(string.Format("(MPId = '{0}') and (MPCode = '{1}')", MREId, mp.Code));
                if (drs.Length == 0)
                {
                    DataRow dr = Msrmnt.TblMsrmntParams.NewRow();
                    dr["MPProjGID"] = MREProjId;
                    dr["MPMsrmntGID"] = Msrmnt.MSRMNTGID;
                    dr["MPId"] = MREId;
                    dr["MPCode"] = mp.Code;
                    dr["MPType"] = mp.Type;
                    dr["MPValue"] = mp.Value;
                    Msrmnt.TblMsrmntParams.Rows.Add(dr);
                }
                else
                {
                    drs[0]["MPType"] = mp.Type;
                    drs[0]["MPValue"] = mp.Value;
                }
            }
            foreach (MsrmntFormula mf in ShpInMsrmntFormulae)
            {
                DataRow[] drs = Msrmnt.TblMsrmntFormulae.Select(string.Format("(MFId = '{0}') and (MFCode = '{1}')", MREId, mf.Code));
                if (drs.Length == 0)
                {
                    DataRow dr = Msrmnt.TblMsrmntFormulae.NewRow();
                    dr["MFProjGID"] = MREProjId;
                    dr["MFMsrmntGID"] = Msrmnt.MSRMNTGID;
                    dr["MFId"] = MREId;
                    dr["MFCode"] = mf.Code;
                    dr["MFDescr"] = mf.Descr;
                    dr["MFFormula"] = mf.Formula;
                    dr["MFValue"] = mf.Value;
                    Msrmnt.TblMsrmntFormulae.Rows.Add(dr);
                }
                else
                {
                    drs[0]["MFDescr"] = mf.Descr;
                    drs[0]["MFFormula"] = mf.Formula;
                    drs[0]["MFValue"] = mf.Value;
                }
            }
        }

        /// <summary>
        /// Clears the shape, allocation length and marking figures in that order.
        /// </summary>
        public void DeleteFigures()
        {
            DeleteFigsOfType(FigTypeShp); DeleteFigsOfType(FigTypeAllctnLen); DeleteMarkingFigures();
        }

        /// <summary>
        /// Returns the first auxiliary figure marked with IsLabel "1", or null when there is no
        /// shape, no label, or the label is not an insert.
        /// </summary>
        private vdInsert GetLabelFigure()
        {
            Shape shp = GetShape(); if (shp == null) return null;
            List<vdFigure> figs = GetAuxiliaryFigs(shp.Figure); if (figs == null || figs.Count == 0) return null;
            foreach (vdFigure figure in figs) if (figure.GetXPropStr(xpropIsLabel) == "1") return figure as vdInsert;
            return null;
        }
        /// <summary>
        /// Writes the current code into the label's "No" attribute.
        /// </summary>
        private void UpdateFigureLabel()
        {
            vdInsert f = GetLabelFigure();
            if (f != null)  // update the label with the element number
            {
                f.AssignAttribute("No", MRECode);
                f.UpdateEx();
                m_Doc.IsModified(true);
            }
        }
        /// <summary>
        /// Returns one slot per segment of the open polyline, for example 4 for 5 vertices. A
        /// closed polyline is switched to open first, which changes the figure itself.
        /// </summary>
        private double[] PrepareSideLengthsArray(vdPolyline pl)
        {
            if (pl == null) return null;
            if (pl.Flag == VdConstPlineFlag.PlFlagCLOSE) { pl.Flag = VdConstPlineFlag.PlFlagOPEN; pl.UpdateEx(); }		// to count 2 segments at the start of the closed figure
            return new double[pl.VertexList.Count - 1];
        }

        /// <summary>
        /// Recomputes the length from the shape, or clears length and analysis when there is no
        /// shape. It then re-reads the allocation length from the first allocation length figure if
        /// that figure is a polyline, and marks the element modified even when no value changed.
        /// </summary>
        public void Calculate()
        {
            Shape shp = GetShape(); if (shp != null) shp.CalcLength(); else { MRELength = 0; MRELengthAnalysis = ""; }
            List<vdFigure> figs = GetFigs(FigTypeAllctnLen);
            if (figs.Count > 0 && figs[0] is vdPolyline) MREAllctnLen = Math.Round((figs[0] as vdPolyline).Length(), DecimalsNo);         // 05/08/22 OrderCheck/LengthContol
            SetModified(true);
        }
    }
}
