/*
 * Represents one measurement and keeps its data in a DataSet whose measurement row is supplied by
 * a subclass. It also handles loading, creating, deleting and saving that measurement, and keeps a
 * vector drawing layer in step with it. The static factories pick a Msrmnt2d or MsrmntRebars
 * object and fill it. Saving runs through notifications: Save registers the object as a
 * notification client and broadcasts a SAVE message. HandleNotification picks up that message and
 * calls DoSave(null), which runs BeforeSave, PerformSave with AfterMeasurementSave as its
 * callback, and then AfterSave. Save stores its parameters in m_MsrmntSaveParams, and all of these
 * steps read them from there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using static ObroRel.Utilities.exnServices;
using HostServices.Notifications;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Professional.ComponentOthers;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using Extensions;
using HostServices;
using ILStandardLIB;
using ObroRel.OperationsMode;
using ObroRel.Main;
using ILVSLib;
using ObroRel.Drawing;
using System.Linq;
using ObroRel.MeasurementsLabelling;
using ObroRel.InterfacesToApps;

namespace ObroRel
{
  /// <summary>
  /// Subclasses supply MsrmntRow and override Load, so every column property below needs a subclass
  /// with a loaded row.
  /// </summary>
  public class MsrmntBase : INotificationClient, IMeasurement
  {
    /// <summary>
    /// DoCallBack calls this with the measurement and an event kind, for example mctNew at the end
    /// of NewMeasurement.
    /// </summary>
    public delegate void MsrmntCallbackFunc(MsrmntBase msrmnt, MsrmntCallbackType mc);

      /// <summary>
      /// Sentinel telling DecimalsNo that the decimal count has not been resolved yet.
      /// </summary>
      private const int    DecimalsNotSet = 999;
    public const int     MaxExpressionLength = 4000;
    /// <summary>
    /// DecimalsNo returns this for measurements whose MSRMNTType is 0, without looking at any
    /// drawing.
    /// </summary>
    public const int     NonDrawingMeasurementDecimals = 2;

    private int           m_DecimalsNo = DecimalsNotSet;
    protected DataSet     m_MsrmntDataset = null;
    protected vdLayer     m_Layer = null;
    protected Guid        m_DrawingGID = Guid.Empty;
    /// <summary>
    /// Set by AfterLoad from the loaded MSRMNTValue, or 0 when the table does not hold exactly one
    /// row.
    /// </summary>
    protected double      MsrmntValueOriginal;
    protected MsrmntCallbackFunc  m_MsrmntCallBack = null;
    /// <summary>
    /// Save, or DoSave with a non-null argument, sets this field. DoSave(null), AfterSave and
    /// AfterMeasurementSave then read it, so one of those two calls must come first.
    /// </summary>
    protected MsrmntSaveParams    m_MsrmntSaveParams = null;

    public Guid                     MsrmntIdOriginal { get; set; }
    public Guid                     MsrmntSheetIdOriginal { get; set; }
    public DataRowState             MsrmntRowStateOriginal { get; set; }
    public int                      MsrmntTypeOriginal { get; set; }
    /// <summary>
    /// Defaults to this measurement's own row state; subclasses may report the state of a different
    /// root row.
    /// </summary>
    public virtual DataRowState     RootMsrmntRowState { get { return MsrmntRowState; } }
    public DataRowState             MsrmntRowState { get { return MsrmntRow.RowState; } }
    public List<MsrmntWBSItem>      WBSItemsAffected { get; set; }
    public Guid                     OperationId { get; set; }
    public ProjectDomain            Proj { get; set; }
    public virtual MsrmntClassType  MsrmntClassType { get { return MsrmntClassType.mctUnknown; } }
    public DataSet                  MsrmntDataset { 
      // Created lazily as an empty DataSet. NewMeasurement disposes and clears it so the next
      // access starts fresh.
      get { if (m_MsrmntDataset == null) m_MsrmntDataset = new DataSet(); return m_MsrmntDataset; }
      }
    public bool IsModified { get; set; }
    /// <summary>
    /// Passes the table names from GetTables2Ignore (null in this class) to the IsModified
    /// extension.
    /// </summary>
    public bool HasChanges { get { return MsrmntDataset.IsModified(GetTables2Ignore()); } }
    public OperationModeBase      MsrmntDrngOperations { get; set; }
    public DocCtrl                MsrmntDocCtrl { get { return MsrmntDrngOperations == null ? null : MsrmntDrngOperations.m_DocCtrl; } }
    public vdDocument             MsrmntDoc { get { return GetDoc(); } }
    public MeasurementOpMode      OperationMode { get; set; }
    /// <summary>
    /// Tables are found by the name of the DataItem enum member, so the loaded tables must use
    /// those names.
    /// </summary>
    public DataTable              TblMsrmnt { get { return MsrmntDataset.Tables[DataItem.Measurements.ToString()]; } }
    public bool                   IsEmpty { get { return (this.TblMsrmnt.Rows.Count == 0); } }
    public DataTable              TblMsrmntParams { get { return MsrmntDataset.Tables[DataItem.MeasurementParams.ToString()]; } }
    public DataTable              TblMsrmntFormulae { get { return MsrmntDataset.Tables[DataItem.MeasurementFormulae.ToString()]; } }

    /// <summary>
    /// Base returns null; every column accessor below reads or writes through the row that a
    /// subclass returns here.
    /// </summary>
    public virtual DataRow MsrmntRow { get { return null; } }
    /// <summary>
    /// Guid getters parse the column's string form; setters store the Guid value directly.
    /// </summary>
    public Guid ObjParentGID { get { return new Guid(MsrmntRow["ObjParentGID"].ToString()); } set { MsrmntRow["ObjParentGID"] = value; } }
    public int ObjPos { get { return MsrmntRow["ObjPos"].ToString().ToIntegerV2(); } set { MsrmntRow["ObjPos"] = value; } }
    public Guid MSRMNTProjGID { get { return new Guid(MsrmntRow["MSRMNTProjGID"].ToString()); } set { MsrmntRow["MSRMNTProjGID"] = value; } }
    public Guid MSRMNTGID { get { return new Guid(MsrmntRow["MSRMNTGID"].ToString()); } set { MsrmntRow["MSRMNTGID"] = value; } }
    public Guid MSRMNTDRNGGID { get { return new Guid(MsrmntRow["MSRMNTDRNGGID"].ToString()); } set { MsrmntRow["MSRMNTDRNGGID"] = value; } }
    protected Guid DrawingGID {
      get {
        if (m_DrawingGID == Guid.Empty) {
          // Looks up the drawing behind this sheet by project and sheet id.
          DataTable dt = Proj.Services.ProjectsHostServices. Datastore.CreateAndLoadDatatable("temp", string.Format(
            "Select * From alcPMDrawings Where (DRNGProjGID = '{0}') and (DRNGGID = '{1}')", this.Proj.ProjGID, this.MSRMNTDRNGGID));
          // Caches the id only when exactly one row matches. Otherwise Guid.Empty is returned and
          // the query runs again on the next access.
          if (dt.Rows.Count == 1)
            m_DrawingGID = new Guid(dt.Rows[0]["DRNGDrawingGID"].ToString());
          }
        return m_DrawingGID;
        }
    }

    public Guid MSRMNTOwnerGID { get { return new Guid(MsrmntRow["MSRMNTOwnerGID"].ToString()); } set { MsrmntRow["MSRMNTOwnerGID"] = value; } }
    public Guid MSRMNTMCGID { get { return new Guid(MsrmntRow["MSRMNTMCGID"].ToString()); } set { MsrmntRow["MSRMNTMCGID"] = value; } }
    public virtual string MeasurementCategDescr { get { return ""; } }
    public string MSRMNTDescr {
      get {
        return MsrmntRow["MSRMNTDescr"].ToString(); }
      set {
        // Cuts the text to the column's MaxLength; with MaxLength 50, an 80-character description
        // keeps its first 50 characters.
        MsrmntRow["MSRMNTDescr"] =
          value.Substring(0, Math.Min(value.Length, MsrmntRow.Table.Columns["MSRMNTDescr"].MaxLength));
        // Renames the layer to the stored, possibly shortened, text so the layer and the row
        // agree.
        if (MSRMNTLayer != null)
          MSRMNTLayer.Name = MsrmntRow["MSRMNTDescr"].ToString();
        }
      }

    public string MSRMNTLabel {
      get {
        return MsrmntRow["MSRMNTLabel"].ToString();
        }
      set {
        // Null or empty input is stored as an empty string; other text is cut to MaxLength as with
        // MSRMNTDescr.
        MsrmntRow["MSRMNTLabel"] = string.IsNullOrEmpty(value) ? string.Empty :
          value.Substring(0, Math.Min(value.Length, MsrmntRow.Table.Columns["MSRMNTLabel"].MaxLength));
        }
      }

    public int    MSRMNTColor { 
      get { return MsrmntRow["MSRMNTColor"].ToString().ToIntegerV2(); } 
      set {
        // Writes and recolours the layer only when the value really changes, so setting the same
        // colour twice touches nothing.
        int currentValue = MsrmntRow["MSRMNTColor"].ToString().ToIntegerV2();
        if (currentValue != value) {
          MsrmntRow["MSRMNTColor"] = value;
          UpdateLayerColor(value);
          }
        }
      }

    /// <summary>
    /// The stored integer is treated as an ARGB value.
    /// </summary>
    public Color  MSRMNTColorClr { get { return Color.FromArgb(MSRMNTColor); } }
    public double MSRMNTLineWidth { get { return MsrmntRow["MSRMNTLineWidth"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTLineWidth"] = value; } }
    public int    MSRMNTLineMode { get { return MsrmntRow["MSRMNTLineMode"].ToString().ToIntegerV2(); } set { MsrmntRow["MSRMNTLineMode"] = value; } }
    public int    MSRMNTLineColorTransparency { get { return MsrmntRow["MSRMNTLineColorTransparency"].ToString().ToIntegerV2(); } set { MsrmntRow["MSRMNTLineColorTransparency"] = value; } }
    public int    MSRMNTLinePosition { get { return MsrmntRow["MSRMNTLinePosition"].ToString().ToIntegerV2(); } set { MsrmntRow["MSRMNTLinePosition"] = value; } }
    /// <summary>
    /// The column holds a base unit. The getter maps it to the display unit, and the setter maps an
    /// alias back to its base unit through the application library's tables.
    /// </summary>
    public string MSRMNTUnit { get { return UnitsLIB.GetDisplayUnit(Utilities.exnServices.ExnAppServices.Lib.BaseToDisplayUnit, MsrmntRow["MSRMNTUnit"].ToString()); 
        } set { MsrmntRow["MSRMNTUnit"] = UnitsLIB.GetBaseUnit(Utilities.exnServices.ExnAppServices.Lib.UnitAliases, value); 
        } }
    public vdLayer MSRMNTLayer { get { return m_Layer; } set { m_Layer = value; } }

    public int MSRMNTType { get { return MsrmntRow["MSRMNTType"].ToString().ToIntegerV2(); } set { MsrmntRow["MSRMNTType"] = value; } }
    public string  MSRMNTComments { get { return MsrmntRow["MSRMNTComments"].ToString(); } set { MsrmntRow["MSRMNTComments"] = value; } }
    public virtual double MSRMNTCount { get; set; }
    public virtual double MSRMNTLength { get; set; }
    public virtual double MSRMNTArea { get; set; }
    public double MSRMNTValue { get { return MsrmntRow["MSRMNTValue"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTValue"] = value; } }
    public virtual double MSRMNTLengthL { get; set; }
    public virtual double MSRMNTAreaL { get; set; }
    public virtual double MSRMNTValueL { get; set; }
    public virtual double MSRMNTLengthR { get; set; }
    public virtual double MSRMNTAreaR { get; set; }
    public virtual double MSRMNTValueR { get; set; }
    public DateTime MSRMNTUpdateDateTime { 
        get { 
          // A DBNull value gives an empty string, which fails the conversion. That case, like any
          // other unparsable value, falls back to the current time.
          Object o = MsrmntRow["MSRMNTUpdateDateTime"];
          try {
            if (o != null)
              return Convert.ToDateTime(o.ToString());
              }
          catch {
            }
          return DateTime.Now;
        } 
      set { MsrmntRow["MSRMNTUpdateDateTime"] = value; } 
      }
    public int  DecimalsNo {
      get {
        // Type 0 always yields NonDrawingMeasurementDecimals, whatever has been cached or set.
        if (MSRMNTType == 0) // non-drawing measurements
          return NonDrawingMeasurementDecimals;
        if (m_DecimalsNo == DecimalsNotSet) {
          // The layer's document is tried first, then the project's properties for DrawingGID. If
          // neither is available, the sentinel 999 stays and is returned.
          if (MSRMNTLayer != null)
            m_DecimalsNo = MSRMNTLayer.Document.DrawingPropsOfSheet(Proj).DecimalsNo;
            else
              if (DrawingGID != Guid.Empty) {
                DrawingProperties drngProps = this.Proj.GetDrawingProperties(DrawingGID.ToString(), false);
                m_DecimalsNo = drngProps.DecimalsNo;
                }
          }
        // Once resolved, the value is cached; only SetDecimalsNo replaces it.
        return m_DecimalsNo;
        }
      }

    /// <summary>
    /// Unlike MsrmntDoc, this looks only at the layer and never at the document control or the
    /// project's open documents.
    /// </summary>
    public vdDocument Document { get { return MSRMNTLayer == null ? null : MSRMNTLayer.Document; } }

    /// <summary>
    /// Only stores its arguments; no data is loaded until Load or NewMeasurement runs.
    /// </summary>
    public MsrmntBase(Guid operationId, ProjectDomain proj, MsrmntCallbackFunc msrmntCallBack) {
      this.OperationId = operationId;
      this.Proj = proj;
      m_MsrmntCallBack = msrmntCallBack;
      }

    /// <summary>
    /// Passing DecimalsNotSet makes DecimalsNo resolve the value again on its next read.
    /// </summary>
    public void SetDecimalsNo(int decimalsNo) {
      m_DecimalsNo = decimalsNo;
      }

    public static void ExecSave(Object info) {
      MsrmntSaveParams msrmntSaveParams = info as MsrmntSaveParams;
      // Does nothing for a null argument, an argument of another type, or an empty list.
      if ((msrmntSaveParams == null) || (msrmntSaveParams.MsrmntsExx == null) || (msrmntSaveParams.MsrmntsExx.Count == 0))
        return;
      int indx = 0;
      foreach (Measurements.Common.MsrmntActionSet msrmntActionSet in msrmntSaveParams.MsrmntsExx) {
        // Only the first measurement gets SaveMeasurementDoc true, so the drawing is written once
        // for the whole batch. The same parameter object is reused, with Action replaced for each
        // entry.
        msrmntSaveParams.SaveMeasurementDoc = (indx == 0);
        msrmntSaveParams.Action = msrmntActionSet.Action;
        msrmntActionSet.Msrmnt.Save(msrmntSaveParams);
        indx++;
        }
      }

    public object gv(MsrmntFields msrmntField) {
      // Current values of a deleted DataRow cannot be read in ADO.NET, so a deleted row is read
      // through its Original version.
      return this.MsrmntRowState != DataRowState.Deleted ? MsrmntRow[msrmntField.ToString()] : MsrmntRow[msrmntField.ToString(), DataRowVersion.Original];
      }
    
    /// <summary>
    /// These typed helpers go through gv and therefore also work after the row has been deleted.
    /// </summary>
    public int gvInt(MsrmntFields msrmntField) {
      return gv(msrmntField).o2i();
      }

    public string gvStr(MsrmntFields msrmntField) {
      return gv(msrmntField).o2s();
      }

    public Guid gvGuid(MsrmntFields msrmntField) {
      return gv(msrmntField).o2g();
      }

    public void AssignDataset(DataSet ds) {
      // Stores a copy, so later changes to the caller's DataSet do not reach this measurement.
      m_MsrmntDataset = ds.Copy();
      }

    private vdDocument GetDoc() {
      // Looks first at the document control's document, then at the layer's document. If both give
      // nothing, it asks the project for the open document of the sheet id.
      vdDocument doc = MsrmntDocCtrl == null ? (MSRMNTLayer == null ? null : MSRMNTLayer.Document) : MsrmntDocCtrl.vdDoc;
      if (doc == null)
        doc = Proj.ProjGlobals.GetOpenDoc(MSRMNTDRNGGID.ToString());
      return doc;
      }

    protected virtual void Load(Guid msrmntGID, DataSet ds) {
      }

    protected void AfterLoad() {
      // Records the loaded value as the original only when exactly one measurement row is present.
      if (TblMsrmnt.Rows.Count == 1)
        MsrmntValueOriginal = ilLIB.o2d(MSRMNTValue);
      else
        MsrmntValueOriginal = 0;
      }

    public static MsrmntBase LoadMeasurement(Guid operationId, ProjectDomain proj, Guid msrmntGID, MsrmntClassType mct, vdDocument doc = null,
      MsrmntCallbackFunc msrmntCallBack = null, DataSet msrmntDataSet = null) {
      // An empty id is rejected by calling ThrowExceptionSNH.
      if (msrmntGID == Guid.Empty)
        ilLIB.ThrowExceptionSNH("LoadMeasurement : id is empty"); 
      // When the caller does not know the class, the stored MSRMNTType decides it: type 5 gives
      // Msrmnt2d and type 120 gives MsrmntRebars.
      if (mct == MsrmntClassType.mctUnknown) {
        DataTable dtMsrmnt = proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("temp", string.Format(
          "Select MSRMNTType From alcPMMeasurements Where (MSRMNTProjGID = {0}) and (MSRMNTGID = {1})",
          proj.Services.ProjectsHostServices.GuidToStr(proj.ProjGID), proj.Services.ProjectsHostServices.GuidToStr(msrmntGID)));
        // When the query does not return exactly one row, mct stays mctUnknown and falls into the
        // default case below.
        if (dtMsrmnt.Rows.Count == 1) {
          Int32 msrmntType = Convert.ToInt32(dtMsrmnt.Rows[0]["MSRMNTType"].ToString());

          if (msrmntType < 100)
            mct = MsrmntClassType.mctMsrmnt2d;
          else
            mct = MsrmntClassType.mctRebars;
          }
       }
      MsrmntBase msrmnt = null;
      switch (mct) {
        case MsrmntClassType.mctMsrmnt2d:
            msrmnt = new Msrmnt2d(operationId, proj, msrmntCallBack);
          break;
        case MsrmntClassType.mctRebars:
            msrmnt = new MsrmntRebars(operationId, proj, msrmntCallBack);
          break;
        default:
            ilLIB.ThrowExceptionSNH("MsrmntClassType not defined");
          break;
        }
      msrmnt.Load(msrmntGID, msrmntDataSet);
      // Returns null when Load left the measurement table with no rows.
      if (msrmnt.IsEmpty)
        return null;
      if (doc != null)
        msrmnt.MSRMNTLayer = doc.GetLayerOnXProp("MSRMNTGID", msrmnt.MSRMNTGID.ToString());
      return msrmnt;
      }

    /// <summary>
    /// Builds an unloaded object of the requested class; mctUnknown and other values go to
    /// ThrowExceptionSNH.
    /// </summary>
    public static MsrmntBase CreateMsrmnt(Guid operationId, ProjectDomain proj, MsrmntClassType mct, MsrmntCallbackFunc msrmntCallBack) {
      switch (mct) {
        case MsrmntClassType.mctMsrmnt2d:
           return new Msrmnt2d(operationId, proj, msrmntCallBack);
        case MsrmntClassType.mctRebars:
           return new MsrmntRebars(operationId, proj, msrmntCallBack);
        default:
           ilLIB.ThrowExceptionSNH("MsrmntClassType not defined");
           break;
        }
      return null;
      }

    public static MsrmntBase AddMeasurement(Guid operationId, ProjectDomain proj, Guid sheetId, Guid parentId, MsrmntClassType mct, string objType,
          MsrmntCallbackFunc msrmntCallBack, vdDocument doc, int msrmntType, string msrmntDescr) {
      // NewMeasurement fills the row, adds the layer for drawing types, and fires the mctNew
      // callback.
      MsrmntBase msrmnt = CreateMsrmnt(operationId, proj, mct, msrmntCallBack);
      msrmnt.NewMeasurement(sheetId, parentId, objType, doc, msrmntType, msrmntDescr);
      return msrmnt;
      }

    /// <summary>
    /// PerformSave passes this to SaveData as its after-save callback. It reads the parameters that
    /// Save or DoSave stored.
    /// </summary>
    protected void AfterMeasurementSave (Dictionary<int, object> activeTransactions, object txn) {
      // Labels are rebuilt from the saved measurement unless the save parameters ask to skip
      // labelling.
      bool skipLabelling = this.m_MsrmntSaveParams.SkipLabelling;
      if (!skipLabelling) {
        int ctr = 0;
        MlLabelSheet lblSheet = new MlLabelSheet(this.Proj);
        lblSheet.SetMsrmntLabels(this, true, false, ref ctr);
        }
      // Uses the transaction given by the caller. Without one, it takes the active measurements
      // transaction so the drawing is written in the same transaction.
      object dbTxn = txn != null ? txn : Proj.Services.GetTransactionOnDB(DataItem.Measurements, activeTransactions, false);
      Proj.Services.ProjectsHostServices.AfterMeasurementSave(Proj, this, dbTxn);
      if (this.m_MsrmntSaveParams.SaveMeasurementDoc) {
        // Uses the sheet id from StoreOriginal, so a deleted measurement still writes back to its
        // own sheet. The document in the parameters is preferred over MsrmntDoc.
        Proj.ProjectDrawingsManagement.DocToDB(this.MsrmntSheetIdOriginal, this.m_MsrmntSaveParams.Doc == null ? this.MsrmntDoc : this.m_MsrmntSaveParams.Doc, dbTxn);
        }
      }


    public static void RenumberSheetMsrmnts(ProjectDomain proj, Guid sheetId) {
      DataSet changedMsmrntsDS = proj.Services.LoadData(proj.OperationId, null, new DataItem[] { DataItem.ProjectsPaths }, new string[] { proj.ProjGID.ToString() },     
        new object[] { new TreesLoadParams { ParentId = sheetId } });
      // Sorts the sheet's child rows by ObjPos and numbers them from 1; positions 2, 5 and 9
      // become 1, 2 and 3.
      DataRow[] DS_Rows = changedMsmrntsDS.Tables[0].Select("", "ObjPos Asc");
      int newPos = 0;
      foreach (DataRow dr in DS_Rows)
        dr["ObjPos"] = (newPos += 1);
      // Unlike the instance method, this saves the renumbered rows at once instead of queuing them
      // with a measurement.
      proj.Services.SaveData(proj.OperationId, changedMsmrntsDS);
      }

    protected void DoCallBack(MsrmntCallbackType mct) {
      // Does nothing when no callback was given to the constructor.
      if (m_MsrmntCallBack != null)
        m_MsrmntCallBack(this, mct);
     }

    /// <summary>
    /// Virtual so subclasses can recolour more than the layer pen; does nothing when there is no
    /// layer.
    /// </summary>
    protected virtual void UpdateLayerColor(int clr) {
      if (MSRMNTLayer != null)
        MSRMNTLayer.PenColor = new vdColor(Color.FromArgb(clr));
      }

    protected virtual Guid NewMeasurement(Guid sheetId, Guid parentId, string objType, vdDocument doc, int msrmntType, string msrmntDescr) {
      // Drops any earlier dataset so that Load with an empty id builds fresh, empty tables.
      if (m_MsrmntDataset != null) {
        m_MsrmntDataset.Dispose();
        m_MsrmntDataset = null;
        }

      Load(Guid.Empty, null);
      DataRow msrmntRow = TblMsrmnt.NewRow();
      Guid MsrmntId = Guid.NewGuid();
      msrmntRow["ObjTreeRootGID"] = Proj.ProjGID;
      msrmntRow["ObjGID"] = MsrmntId;
      msrmntRow["ObjType"] = objType;
      msrmntRow["ObjParentGID"] = parentId;
      // One past the highest sibling position, so the new measurement lands last under its parent.
      msrmntRow["ObjPos"] = Proj.Services.ProjectsHostServices.GetMaxBranchPos(parentId) + 1;
      msrmntRow["ObjTreeModificationCntr"] = 1;
      msrmntRow["MSRMNTGID"] = MsrmntId;
      msrmntRow["MSRMNTProjGID"] = Proj.ProjGID;
      msrmntRow["MSRMNTDRNGGID"] = sheetId;
      msrmntRow["MSRMNTOwnerGID"] = Proj.MSRMNTOwnerGID.ToString();
      msrmntRow["MSRMNTMCGID"] = Guid.Empty;
      msrmntRow["MSRMNTImported"] = 0;
      msrmntRow["MSRMNTCoef"] = 1;
      msrmntRow["MSRMNTNonDrngValue"] = 0;
      msrmntRow["MSRMNTAnalysisInTriangles"] = 0;
      msrmntRow["MSRMNTCustomMeasurementGID"] = Guid.Empty;
      msrmntRow["MSRMNTStrcrlElmntLibId"] = Guid.Empty;
      msrmntRow["MSRMNTDescr"] = msrmntDescr;
      msrmntRow["MSRMNTType"] = msrmntType;

      // The row must be in the table before AddLayer, because AddLayer reads MSRMNTDescr and
      // MSRMNTGID and sets MSRMNTColor through MsrmntRow.
      TblMsrmnt.Rows.Add(msrmntRow);

      // Type 0 measurements get no layer.
      if (msrmntType != 0)
        AddLayer(doc);
      DoCallBack(MsrmntCallbackType.mctNew);
      return MsrmntId;
      }

    private void AddLayer(vdDocument doc) {
      MSRMNTLayer = new vdLayer();
      // Falls back to "Msrmnt" followed by the measurement id when there is no description.
      MSRMNTLayer.Name = string.IsNullOrEmpty(MSRMNTDescr) ? "Msrmnt" + MSRMNTGID.ToString() : MSRMNTDescr;
      MSRMNTLayer.SetUnRegisterDocument(doc);
      MSRMNTLayer.setDocumentDefaults();
      // When a new measurement is created it is assigned a start color.
      MSRMNTColor = exnExtensions.GetRandomColor().ToArgb();
      MSRMNTLayer.PenColor = new vdColor(Color.FromArgb(MSRMNTColor));
      MSRMNTLayer.LineWeight = (VdConstLineWeight)MeasurementSettings.MsrmntSettings.LineWeight; ;
      doc.Layers.AddItem(MSRMNTLayer);
      // This property lets LoadMeasurement find the layer again for this measurement.
      MSRMNTLayer.SetXProp("MSRMNTGID", MSRMNTGID);
      }

    /// <summary>
    /// Hook for subclasses; the base class does nothing with the document or type.
    /// </summary>
    public virtual void InitNewMsrmnt(vdDocument doc, int msrmntType ) {
      // default for base object does nothing
      }

    /// <summary>
    /// Base class returns null; only subclasses build copies.
    /// </summary>
    public virtual MsrmntBase Duplicate(MsrmntDuplicateInfo msrmntDuplicateInfo) {
      return null;
      }

    public void Save(MsrmntSaveParams msrmntSaveParams) {
      try {
        // Registering first makes this object's own HandleNotification receive the SAVE message
        // and run DoSave(null).
        NotificationsManager.AddNotificationClient(this);
        Guid measurementId = this.gvGuid(MsrmntFields.MSRMNTGID);
        // Send a notification to anyone who is subscribed to save measurements
        m_MsrmntSaveParams = msrmntSaveParams;
        NotificationsManager.SendNotification(new MeasurementNotificationMessage(this.Proj.ProjGID) {
          Code = MeasurementNotificationCode.SAVE, MsrmntGID = measurementId
          });
        }
        finally {
        // Unregisters even when a handler throws, so the object does not keep receiving
        // notifications.
        NotificationsManager.RemoveNotificationClient(this);
        }
      }

    public void DoSave(MsrmntSaveParams msrmntSaveParams) {
      if (msrmntSaveParams != null)
        m_MsrmntSaveParams = msrmntSaveParams;
      bool success = true;
      // A null argument means the full save path run from HandleNotification. A non-null argument
      // only records the original state and, when asked, saves directly.
      bool saveData = msrmntSaveParams == null;
      try {
        if (saveData) {
          // A BeforeSave override that returns false stops the save; AfterSave still runs with
          // success false.
          if (!BeforeSave()) {
            success = false;
            return;
            }
          // With nothing changed it returns early; the finally block still calls AfterSave, with
          // success true.
          if (!this.MsrmntDataset.HasChanges())
            return;
          // A deleted row cannot be written, so the timestamp is set only for a live single row.
          if ((TblMsrmnt.Rows.Count == 1) && (TblMsrmnt.Rows[0].RowState != DataRowState.Deleted)) 
            MSRMNTUpdateDateTime = DateTime.Now;
          // Records an undo action only for drawing measurements, and only when the parameters
          // carry an action list.
          if ((m_MsrmntSaveParams.Action != null) && (this.gvInt(MsrmntFields.MSRMNTType) != 0))
            m_MsrmntSaveParams.Action.Actions.Add(m_MsrmntSaveParams.Action, this);
          }
          else
            this.StoreOriginal();
        // The DoSave flag lets callers record an action and state without writing to the database.
        if (m_MsrmntSaveParams.DoSave) {
          try {
            PerformSave();
            if (saveData) {
              // The renumbered sibling rows added by RenumberSheetMsrmnts are dropped after a
              // successful save so they are not saved again.
              DataTable dtRenumberRows = MsrmntDataset.Tables[DataItem.ProjectsPaths.ToString()];
              if (dtRenumberRows != null)
                MsrmntDataset.Tables.Remove(dtRenumberRows);
              }
            }
            catch {
              // Takes the just-recorded action off the list when the database save fails, then
              // rethrows.
              if (m_MsrmntSaveParams.Action != null)
                m_MsrmntSaveParams.Action.Actions.DeleteLast();
              throw;
              }
          }
        }
        catch {
          success = false;
          // Tells sheet listeners that the drawing save failed, but only when this save was meant
          // to write the drawing.
          if (m_MsrmntSaveParams.SaveMeasurementDoc)
            NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.SAVE_FAULTED, Proj.ProjGID,  new SheetSpecNtfMsg() { DocCtrl = this.MsrmntDocCtrl }));
          throw;
          }
        finally {
          AfterSave(success);
          }
      }

    protected virtual void RenumberSheetMsrmnts() {
      // Renumbering is needed only when this measurement is being deleted.
      if (this.MsrmntRowState != DataRowState.Deleted)
        return;
      DataSet changedMsmrntsDS = Proj.Services.LoadData(OperationId, null, new DataItem[] { DataItem.ProjectsPaths }, new string[] { Proj.ProjGID.ToString() },
        new object[] { new TreesLoadParams { ParentId = this.MsrmntSheetIdOriginal } });
      DataRow[]   DS_Rows = changedMsmrntsDS.Tables[0].Select("", "ObjPos Asc");
      int         newPos = 0;
      // Skips the deleted measurement, so siblings at positions 1, 2 and 3 with number 2 deleted
      // become 1 and 2.
      foreach (DataRow dr in DS_Rows) {
        if (this.MsrmntIdOriginal != new Guid(dr["ObjGID"].ToString()))
          dr["ObjPos"] = (newPos += 1);
        }
      DataTable changedMsmrntsDT = changedMsmrntsDS.Tables[0];
      // A DataTable must be removed from its DataSet before ADO.NET lets it join another one.
      changedMsmrntsDS.Tables.Remove(changedMsmrntsDT);
      DataTable pathsDT = this.MsrmntDataset.Tables[DataItem.ProjectsPaths.ToString()];
      if (pathsDT != null)
        this.MsrmntDataset.Tables.Remove(pathsDT);
      // The renumbered rows replace any earlier paths table, so PerformSave stores them together
      // with the measurement.
      this.MsrmntDataset.Tables.Add(changedMsmrntsDT);
      }
    		
    
    private void PerformSave() {
      // --- add as many objects as the tables of the message to save AND pass them to SaveData
      Object[] objects = new Object[MsrmntDataset.Tables.Count];
      for (Int32 i = 0; i < objects.Length; i++)
        objects[i] = this;
      Proj.Services.SaveData(OperationId, this.MsrmntDataset, objects, null, AfterMeasurementSave);
      }
    
     public virtual void DeleteLayer() {
      if (MSRMNTLayer != null) {
        // Deletes the layer, then clears the document's erased items.
        MSRMNTLayer.Delete();
        MSRMNTLayer.Document.ClearEraseItems();
       }
      }

    public void PrepareDelete() {
      // Sets the delete mode first, then marks the row deleted, then removes the layer.
      OperationMode = MeasurementOpMode.momDeleteMeasurement;
      MsrmntRow.Delete();
      DeleteLayer();
      }

    public void Delete(bool doSave, IAction action = null) {
      // Read before PrepareDelete, because the current value of a deleted row cannot be read
      // afterwards.
      int msrmntType = MSRMNTType;
      PrepareDelete();
      // The drawing is saved only for drawing measurements, and NotifyAfterSave makes AfterSave
      // refresh the views.
      this.Save(new MsrmntSaveParams() { NotifyAfterSave = true, SaveMeasurementDoc = (msrmntType != 0), Action = action, DoSave = doSave });
      }


    protected virtual void GetWBSItemsAffected() {
      // default does nothing
      }

    /// <summary>
    /// Reads through gv, so it works on deleted rows. Later steps use these values after the row
    /// can no longer be read normally.
    /// </summary>
    private void StoreOriginal() {
      MsrmntRowStateOriginal = MsrmntRow.RowState;
      this.MsrmntIdOriginal = this.gvGuid(MsrmntFields.MSRMNTGID);
      this.MsrmntSheetIdOriginal = this.gvGuid(MsrmntFields.MSRMNTDRNGGID);
      this.MsrmntTypeOriginal = this.gvInt(MsrmntFields.MSRMNTType);
      }

    protected virtual void UpdateMeasurementChildren() {
      // default does nothing
      }

    /// <summary>
    /// Returns names of tables that HasChanges should not count; null in this class.
    /// </summary>
    protected virtual string GetTables2Ignore() {
      return null;
      }

    protected virtual bool BeforeSave() {
      // StoreOriginal must run before RenumberSheetMsrmnts, which reads MsrmntIdOriginal and
      // MsrmntSheetIdOriginal.
      GetWBSItemsAffected();
      Proj.Services.ProjectsHostServices.StartMsrmntSave(this.Proj, this);
      StoreOriginal();
      UpdateMeasurementChildren();
      RenumberSheetMsrmnts();
      return true;
     }

    protected virtual void AfterSave(bool saveSuccessful) {
      // Always ends the host's save bracket opened in BeforeSave, whether or not the save
      // succeeded.
      Proj.Services.ProjectsHostServices.EndMeasurementSave(this.Proj, this);
      if (m_MsrmntSaveParams.NotifyAfterSave) {
        if (saveSuccessful)
          UpdateAux(m_MsrmntSaveParams.FocusToNodeId, m_MsrmntSaveParams.UndoInfo);
        // Only added or modified measurements that have a layer update the project view; deleted
        // ones do not.
        if ((this.MsrmntRowStateOriginal == DataRowState.Added || this.MsrmntRowStateOriginal == DataRowState.Modified) &&
          (MSRMNTLayer != null)) {
          if (saveSuccessful)
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.MEASUREMENT_FROZ, Proj.ProjGID,
              string.Format("MSRMNTGID={0};IsVisible={1}", MSRMNTGID, MSRMNTLayer.Frozen ? "0" : "1")));
          NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.REFRESH, Proj.ProjGID));
          }
        }
      // The application interface is told only about successful saves.
      if (saveSuccessful && AppSpec.Intfc != null) 
        AppSpec.Intfc.MsrmntSaved(this);
      }

    public virtual void BeforeUndo(IAction action, MsrmntActionState actionState) {
      // -- do nothing
      }

    public virtual void AfterUndo(IAction action, MsrmntActionState actionState) {
      // -- do nothing
      }

    /// <summary>
    /// Marks each row Added under the new measurement id so it is inserted as new data. SetAdded
    /// requires rows in the Unchanged state.
    /// </summary>
    protected void DuplicateTable(DataTable dt, string msrmntIdField, Guid msrmntId) {
      foreach (DataRow dr in dt.Rows) {
        dr.SetAdded();
        dr[msrmntIdField] = msrmntId;
        }
      }

    /// <summary>
    /// Hook run by UpdateAux; the base class does nothing.
    /// </summary>
    public virtual void UpdateDBdata() {
      // default nothing
      }

    public void UpdateAux(Guid focusToNodeId, object undoInfo = null) {
      Cursor savedCursor = Cursor.Current;
      try {
        Cursor.Current = Cursors.WaitCursor;
        // Controls are set read-only and a wait cursor is shown while UpdateDBdata runs; the
        // finally block restores both even if it throws.
        NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SET_CTRLS_RDONLY, Proj.ProjGID, true));
        UpdateDBdata();
        }
      finally {
        NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SET_CTRLS_RDONLY, Proj.ProjGID, false));
        Cursor.Current = savedCursor;
        }

      // --- update tree
      if (Proj.EnableNotifications)
        NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.TREE_VIEW, Proj.ProjGID, new pncFocusNodeInfo {
          FocusToNodeId = focusToNodeId == Guid.Empty ? MsrmntIdOriginal : focusToNodeId,
          UndoInfo = undoInfo }));
     }

    public bool HandleNotification(INotificationMessage message) {
      bool stillRunning = true;
      if (message is MeasurementNotificationMessage) {
        MeasurementNotificationMessage msrmntNotificationMessage = message as MeasurementNotificationMessage;
        // Ignores messages for other projects and, below, for other measurements, so only the
        // measurement being saved reacts.
        if (msrmntNotificationMessage.ProjId != this.Proj.ProjGID)
            return stillRunning;
        Guid thisMeasurementGID = this.gvGuid(MsrmntFields.MSRMNTGID);
        if (thisMeasurementGID != msrmntNotificationMessage.MsrmntGID)
          return stillRunning;
        switch (msrmntNotificationMessage.Code) {
          case MeasurementNotificationCode.SAVE:
            // Runs the full save path, using the parameters Save stored just before sending.
            DoSave(null);
            break;
          }
        }
      // Always returns true.
      return stillRunning;
      }
    }
}
