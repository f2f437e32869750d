using EvaluateOnXls;
using ObroRel.Measurements.Common;
using static ObroRel.Utilities.exnServices;
using ILStandardLIB;
using ILVSLib;
using mum;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using HostServices;

namespace ObroRel
{
  /// <summary>
  /// Performs analysis of measurements contained in measurement project.
  /// </summary>
  public class Msrmnts2dAnalysisV2 : IMsrmnts2dAnalysisV2
  {
    #region Private Fields
    // Associated measurements project
    //
    private ProjectDomain m_Proj;
    // Sheets of measurements contained in the project's selected WBS items
    //
    private Dictionary<Guid, vdDocument> m_Sheets;
    // Measurements loaded, ordered by guid
    //
    private Dictionary<Guid, Msrmnt2d> m_MsrmntsLoaded;
    // Dataset with measurement data for analyzing. It is the same dataset as a msrmnt's, but containing only data relevant to the measurement being calculated
    //
    private DataSet m_MsrmntDataset;
    // Dataset with measurement data
    //
    private DataSet m_MsrmntData;
    // Measurement project's measurements table - one row/measurement
    //
    private DataTable m_Msrmnts {
      get {
        return m_Proj.Measurements;
      }
    }
    // Measurement project's measurement-WBS items table - one row/measurement-wbsitem
    //
    private DataTable m_MsrmntsWPs {
      get {
        return m_Proj.MeasurementWPs;
      }
    }
    // Measurement project's instances table - one row/instance 
    //
    private DataTable m_Instncs {
      // Tables 0, 1 and 2 follow the order of the DataItem array passed to LoadData in the
      // constructor; reordering that array changes what these three return.
      get {
        return m_MsrmntData.Tables[0];
      }
    }
    // Measurement project's instance-wbs items table - one row/instance-wbsitem 
    //
    private DataTable m_InstncsWPs {
      get {
        return m_MsrmntData.Tables[1];
      }
    }
    // Measurement project's instanceites'-surface measurements table
    //
    private DataTable m_FigAnalysis {
      get {
        return m_MsrmntData.Tables[2];
      }
    }
    // If true, the sums of the children are also checked
    //
    private bool m_CheckSums;

    private static TemplateParams m_TemplateParams = new TemplateParams();
    #endregion Private Fields

    #region Public Fields
    // Measurement project's analysis tree. Used in view form.
    //
    public List<IMsrmnts2dAnalysisNodeV2> AnalysisTree {
      get {
        return m_AnalysisTree;
      }
    }
    // Measurement project's analysis tree. Used in view form.
    //
    private List<IMsrmnts2dAnalysisNodeV2> m_AnalysisTree = new List<IMsrmnts2dAnalysisNodeV2>();
    #endregion Public Fields

    #region Private Methods
    // Containing tree
    private List<IMsrmnts2dAnalysisNodeV2> m_MsrmntAnalysisTree;

    // Loaded surface measurements
    //
    private Dictionary<string, Msrmnt2dAnalyzeFigV2> m_MsrmntFigs = new Dictionary<string, Msrmnt2dAnalyzeFigV2>();

    // Measurements already calculated
    //
    private Dictionary<string, Msrmnt2d> m_MsrmntsCalced = new Dictionary<string, Msrmnt2d>();
    #endregion Private Methods
    #region Public Methods
    /// <summary>
    /// Initialize new instance of the measurements-wbs items analysis class.
    /// </summary>
    /// <param name="proj">The measurement project containing the measurements to analyze.</param>
    public Msrmnts2dAnalysisV2(ProjectDomain proj) {
      m_Proj = proj;
      m_Sheets = new Dictionary<Guid, vdDocument>();
      m_MsrmntsLoaded = new Dictionary<Guid, Msrmnt2d>();
      // The DataItem order here fixes the table indexes used by m_Instncs, m_InstncsWPs and
      // m_FigAnalysis.
      m_MsrmntData = m_Proj.Services.LoadData(Guid.Empty, null, new DataItem[] { DataItem.Instances, DataItem.InstancesInWBS, DataItem.MsrmntAnalyzeFigure }, null, new object[3]);
    }

    /// <summary>
    /// Analyse the the measurements contained in the WBS items that are selected in the view forms. The result is placed in <see cref="AnalysisTree"/>.
    /// </summary>
    /// <param name="checkSums">If true, then measurement will be also check for checksums.</param>
    public void AnalyseWBSItems(bool checkSums) {
      m_CheckSums = checkSums;
      // The caller's cursor is restored in finally even if the progress run throws.
      Cursor cur = Cursor.Current;
      try {
        Cursor.Current = Cursors.WaitCursor;
        object oData = null;
        // cbStoreDrawings is passed as the callback that performs the analysis while the wait form
        // is shown.
        ilWaitFrm.ShowProgress(cbStoreDrawings, ref oData);
      }
      finally {
        Cursor.Current = cur;
      }
    }

    /// <summary>
    /// Progress callback: analyses every measurement-WBS item row in turn and appends the results
    /// to m_AnalysisTree. Several rows may share a WBS item; its node is added only once, while
    /// each row adds its own measurement subtree. Returns 1 in all cases.
    /// </summary>
    public int cbStoreDrawings(ilWaitFrm sender, ref object cbData) {
      string pleaseWaitMsg = ResourceMngr.rsrcGetMessage("PleaseWait");
      int cnt = 0;
      foreach (DataRow wbsItemMsrmntDr in m_Proj.MeasurementWPs.Rows) {
        cnt++;
        // Shows a running counter after the wait message, e.g. "  3/10" for the third of ten rows.
        sender.Msg = pleaseWaitMsg + string.Format(string.Format("  {0}/{1}", cnt, m_Proj.MeasurementWPs.Rows.Count));
        Guid wbsItemId = new Guid(wbsItemMsrmntDr["WPGID"].ToString());
        string wpUnit = null;
        // Only rows flagged "1" convert to the WBS item's unit, and only when exactly one WBS row
        // matches; otherwise wpUnit stays null and the coefficient is 1.
        if (wbsItemMsrmntDr["ConvertToWPUnit"].ToString() == "1") {
          DataRow[] drsFound = m_Proj.WBS.Select(string.Format("WPGID = '{0}'", wbsItemId));
          if (drsFound.Length == 1) {
            wpUnit = drsFound[0]["WPUnit"].ToString();
          }
        }
        List<IMsrmnts2dAnalysisNodeV2> wbsItemNodes = m_AnalysisTree.Where(p => p.Id == wbsItemId).ToList();
        if (wbsItemNodes.Count == 0) {
          m_AnalysisTree.Add(new Msrmnts2dAnalysisNodeV2() { Id = wbsItemId, NodeType = Msrmnts2dAnalysisNodeTypeV2.WBSItem, Sign = 1 });
        }
        AnalyseMsrmnt(wbsItemMsrmntDr, wpUnit, m_CheckSums);
      }
      return 1;
    }

    private void AnalyseMsrmnt(DataRow wbsMsrmntDr, string wpUnit, bool checkSums) {
      Guid msrmntId = new Guid(wbsMsrmntDr["MSRMNTGID"].ToString());
      Msrmnt2d msrmnt = GetMsrmnt(msrmntId);
      // MSRMNTType 0: the node takes the stored MSRMNTValue through the WBS function, with no unit
      // conversion, no instances and no children-sum check.
      if (msrmnt.MSRMNTType == 0) {
        Msrmnts2dAnalysisNodeV2 customRootNode = new Msrmnts2dAnalysisNodeV2() { Id = Guid.NewGuid(), ParentId = new Guid(wbsMsrmntDr["WPGID"].ToString()), NodeId = msrmnt.MSRMNTGID, NodeType = Msrmnts2dAnalysisNodeTypeV2.MsrmntOrInstnc, Sign = 1 };
        msrmnt.MSRMNTExpr = ilLIB.Num2Calc(msrmnt.MSRMNTValue.ToString());
        CalcMsrmnt(msrmnt, customRootNode, wbsMsrmntDr["Func"] == DBNull.Value ? String.Empty : wbsMsrmntDr["Func"].ToString(), 1);
        m_AnalysisTree.Add(customRootNode);
        return;
      }
      List<IMsrmnts2dAnalysisNodeV2> msrmntAnalysisTree = new List<IMsrmnts2dAnalysisNodeV2>();
      DoAnalyseMsrmnt(msrmntAnalysisTree, msrmnt, wbsMsrmntDr, wpUnit, false);
      // A second run at 8 decimals gives the root total and the figure values compared below.
      if (checkSums) {
        List<IMsrmnts2dAnalysisNodeV2> treeWithRoundedWbsBalanceValues = new List<IMsrmnts2dAnalysisNodeV2>();
        DoAnalyseMsrmnt(treeWithRoundedWbsBalanceValues, msrmnt, wbsMsrmntDr, wpUnit, true);
        // The loop below pairs nodes by position, so both runs must produce the same node
        // sequence.
        if (msrmntAnalysisTree.Count != treeWithRoundedWbsBalanceValues.Count)
          ilLIB.ThrowExceptionSNH("DoCheckSums-1");
        double wbsQntSumOfChildren = 0;
        for (int nodeNo = 0; nodeNo < msrmntAnalysisTree.Count; nodeNo++) {
          // Only figure nodes are summed; instance nodes already total their figures and would
          // count them twice. Figure WbsQnt already carries the instance sign.
          if (treeWithRoundedWbsBalanceValues[nodeNo].NodeType == Msrmnts2dAnalysisNodeTypeV2.MsrmntFig) {
            if (!treeWithRoundedWbsBalanceValues[nodeNo].WbsQnt.IsZero()) wbsQntSumOfChildren += treeWithRoundedWbsBalanceValues[nodeNo].WbsQnt;
          }
        }
        // Root total and figure sum both come from the 8-decimal run, and their difference is
        // rounded to the measurement's own decimals, restored by now. E.g. with 2 decimals a
        // difference of 0.004 rounds to zero and passes, while 0.006 rounds to 0.01 and flags the
        // root of the displayed tree.
        if (!ilLIB.IsZero(Math.Round(wbsQntSumOfChildren - treeWithRoundedWbsBalanceValues[0].WbsQnt, msrmnt.DecimalsNo))) {
          msrmntAnalysisTree[0].ChildrenSumDiffers = true;
        }
      }
      m_AnalysisTree.AddRange(msrmntAnalysisTree);
    }

    /// <summary>
    /// Analyze a measurement.
    /// </summary>
    /// <param name="msrmnt">Msrmnt to analyze.</param>
    /// <param name="wbsMsrmntDr">The measurement-wbs items table row containing the measurement.</param>
    /// <param name="wpUnit">Measurement-wbs items unit.</param>
    /// <param name="checkSums">If true, then measurement will be also check for checksums.</param>
    private void DoAnalyseMsrmnt(List<IMsrmnts2dAnalysisNodeV2> msrmntAnalysisTree, Msrmnt2d msrmnt, DataRow wbsMsrmntDr, string wpUnit, bool checkSums) {
      // AnalyseInstnc appends to this field, not to a parameter, so the method is not reentrant
      // and each call redirects all later node additions.
      m_MsrmntAnalysisTree = msrmntAnalysisTree;
      int msrmntOriginalDecimalsNo = msrmnt.DecimalsNo;
      Msrmnt2d msrmntOriginal = null;
      try {
        // The loaded measurement is shared through m_MsrmntsLoaded; its decimals are changed in
        // place and must be restored in finally.
        if (checkSums) msrmnt.SetDecimalsNo(8);
        // Captured before msrmnt is switched to the cached copy, so finally restores the shared
        // object rather than the copy.
        msrmntOriginal = msrmnt;
        // Decimals are part of the key so the normal and 8-decimal results are cached apart, e.g.
        // "<guid>_2" and "<guid>_8".
        string msrmntCalcedKey = string.Format("{0}_{1}", msrmnt.MSRMNTGID, msrmnt.DecimalsNo);
        Msrmnt2d msrmntCalced = null;
        if (!m_MsrmntsCalced.TryGetValue(msrmntCalcedKey, out msrmntCalced)) {
          Msrmnt2d.Calc2d(msrmnt, false, false, true, false, null);
          msrmnt.MsrmntDataset.AcceptChanges();         // AcceptChanges so DataRows do not acquire new ids since they are 'different', ie they have been updated.
          // KeepSameId: the copy keeps the measurement's id, which later cache keys and node ids
          // are built from.
          msrmntCalced = msrmnt.Duplicate(new Msrmnts2d.Common.MsrmntDuplicateInfo() { ObjPos = 1, KeepSameId = true, KeepSameLayer = true }) as Msrmnt2d;
          // Set explicitly on the copy so later rounding uses the decimals it was calculated with.
          msrmntCalced.SetDecimalsNo(msrmnt.DecimalsNo);
          m_MsrmntsCalced.Add(msrmntCalcedKey, msrmntCalced);
        }
        msrmnt = msrmntCalced;
        double convertToWPUnitCoef = GetConvertToWPUnitCoef(msrmnt, wpUnit);
        string wbsFunc = wbsMsrmntDr["Func"] == DBNull.Value ? String.Empty : wbsMsrmntDr["Func"].ToString();
        // An empty WBS function means the plain measurement value R.
        if (String.IsNullOrEmpty(wbsFunc)) wbsFunc = "R";
        // Measurements linked to a custom measurement take their value from the balance of their instances
        //
        bool hasCustomMsrmnt = msrmnt.MSRMNTCustomMeasurementGID != Guid.Empty.ToString();
        // Add root node for all measurement instances and surfaces
        //
        Msrmnts2dAnalysisNodeV2 measurementRootNode = new Msrmnts2dAnalysisNodeV2() { Id = Guid.NewGuid(), ParentId = new Guid(wbsMsrmntDr["WPGID"].ToString()), NodeId = msrmnt.MSRMNTGID, NodeType = Msrmnts2dAnalysisNodeTypeV2.MsrmntOrInstnc, Sign = 1 };
        measurementRootNode.MsrmntPath = GetMsrmntPath(msrmnt.MSRMNTGID);
        // A custom-linked root gets its value from the instance balance below instead.
        if (!hasCustomMsrmnt) CalcMsrmnt(msrmnt, measurementRootNode, wbsFunc, convertToWPUnitCoef);
        m_MsrmntAnalysisTree.Add(measurementRootNode);
        
        string wbsBalance = String.Empty;
        // Without reference objects on the layer no instance or figure nodes are created and the
        // balance stays empty.
        vdEntities refEnts = msrmnt.MSRMNTLayer.GetReferenceObjects();
        if (refEnts.Count > 0) {
          foreach (DataRow instnc in msrmnt.TblMeasurementInstances.Rows)
            if (instnc.RowState != DataRowState.Deleted) {
              string wbsBalanceInstance = AnalyseInstnc(msrmnt, measurementRootNode, wbsFunc, refEnts, instnc, convertToWPUnitCoef);
              if (!String.IsNullOrEmpty(wbsBalanceInstance)) {
                // AnalyseInstnc returns negative balances as "-(...)", whose minus serves as the
                // joining operator; others are bracketed and joined with "+". E.g. "a+b", "-(c)",
                // "d" give "(a+b)-(c)+(d)".
                bool instanceSignNegative = (wbsBalanceInstance[0] == '-');
                if (instanceSignNegative)
                  wbsBalance = wbsBalance + wbsBalanceInstance;
                else
                  wbsBalance = wbsBalance + (string.IsNullOrEmpty(wbsBalance) ? string.Empty : "+") + "(" + wbsBalanceInstance + ")";
              }
            }
        }
        // Calc balance for instances
        //
        if (hasCustomMsrmnt) {
          double wbsBalanceValueDouble = 0;
          // If evaluation fails the root keeps no WBS value or expression.
          if (DoCalc(wbsBalance, msrmnt.DecimalsNo, out wbsBalanceValueDouble)) {
            measurementRootNode.WbsQnt = wbsBalanceValueDouble;
            measurementRootNode.WbsExpression = wbsBalance;
          }
        }
      }
      finally {
        msrmnt = msrmntOriginal;
        msrmnt.SetDecimalsNo(msrmntOriginalDecimalsNo);
      }
    }

    // Get the coefficient converting the measurement's unit to the WBS item's unit
    //    
    private double GetConvertToWPUnitCoef(Msrmnt2d msrmnt, string wpUnit) {
      // Only types above 1 (linear, surface, volume) convert, and only when the WBS unit has the
      // same unit type as the measurement.
      if (msrmnt.MSRMNTType > 1) {
        if (String.IsNullOrEmpty(wpUnit) == false) {
          if (msrmnt.MSRMNTType == UnitsLIB.UnitType(ExnAppServices.Lib.UnitAliases, wpUnit)) {
            double convertCoef = UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, msrmnt.MSRMNTUnit, wpUnit);
            // The linear factor is raised to type minus one: power 1 for linear, 2 for surface, 3
            // for volume, e.g. 100 becomes 10000 for a surface.
            if ((convertCoef - 1).IsZero() == false)
              return Math.Pow(convertCoef, (double)(msrmnt.MSRMNTType - 1));
          }
        }
      }
      return 1;
    }

    // Calculates value and expression of a measurement item - total, instance or surface
    //
    private void CalcMsrmnt(Msrmnt2d msrmnt, Msrmnts2dAnalysisNodeV2 msrmntNode, string wbsFunc, double convertToWPUnitCoef) {
      // Id 0 requests the measurement-level function parameters; instances pass their MIId.
      List<MsrmntFuncVar> msrmntFuncVars = msrmnt.GetMsrmntFuncParams(0);
      string wbsFormula = "";
      double valueDouble = 0;
      // The value array order must match CalcFunc: value, count, length, area.
      CalcFunc(msrmntFuncVars, new double[] { msrmnt.MSRMNTValue, msrmnt.MSRMNTCount, msrmnt.MSRMNTLength, msrmnt.MSRMNTArea }, msrmnt.MSRMNTExpr, wbsFunc, msrmnt.DecimalsNo, out wbsFormula, out valueDouble);
      msrmntNode.WbsQnt = GetVal(valueDouble, convertToWPUnitCoef, msrmnt.DecimalsNo, ref wbsFormula);
      msrmntNode.WbsExpression = wbsFormula;
    }

    /// <summary>
    /// Adds an instance node and one node per figure item. Returns the instance's unsigned figure
    /// formulas joined by "+", negated as a whole for sign -1; empty when no figure computes for
    /// the instance.
    /// </summary>
    private string AnalyseInstnc(Msrmnt2d msrmnt, Msrmnts2dAnalysisNodeV2 msrmntNode, string wbsFunc, vdEntities ents, DataRow instncRow, double convertToWPUnitCoef) {
      int instncId = ilLIB.s2i(instncRow["MIId"].ToString(), 0);
      int instnceSign = msrmnt.MISign(instncId);

      List<MsrmntFuncVar> msrmntFuncVars = msrmnt.GetMsrmntFuncParams(instncId);
            
      Guid instanceRootId = Guid.NewGuid();
      Msrmnts2dAnalysisNodeV2 instanceRootNode = new Msrmnts2dAnalysisNodeV2() { Id = instanceRootId, ParentId = msrmntNode.Id, NodeType = Msrmnts2dAnalysisNodeTypeV2.Instnc, Sign = instnceSign };
      CalcInstance(msrmnt, msrmntFuncVars, instanceRootNode, wbsFunc, instncRow, convertToWPUnitCoef);
      m_MsrmntAnalysisTree.Add(instanceRootNode);
      string wbsBalanceInstance = string.Empty;
      foreach (vdFigure ent in ents) {
        if (ent.CalcFig(instncId)) {
          // Keyed by measurement, decimals and figure handle, so a figure is analysed once per
          // precision even when it serves several instances or WBS rows.
          string cacheKey = string.Format("{0}_{1}_{2}", msrmnt.MSRMNTGID, msrmnt.DecimalsNo, ent.HandleId);
          Msrmnt2dAnalyzeFigV2 ma = null;
          if (!m_MsrmntFigs.TryGetValue(cacheKey, out ma)) {
            // Surface has not been analyzed before in current analysis 
            // Analyze the surface now and keep it in cache
            //
            ma = new Msrmnt2dAnalyzeFigV2(msrmnt, ent);
            m_MsrmntFigs.Add(cacheKey, ma);
          }
          foreach (Msrmnt2dFigAnalysisV2 surfaceAnlss in ma.Items) {
            string wbsFormula = string.Empty;
            double wbsFormulaAsDouble = 0;
            string wbsFormulaParams = String.Empty;
            CalcFigWbsFormula(msrmntFuncVars, surfaceAnlss, wbsFunc, msrmnt.DecimalsNo, out wbsFormula, out wbsFormulaAsDouble, out wbsFormulaParams);
            Msrmnts2dAnalysisNodeV2 surfaceNode = new Msrmnts2dAnalysisNodeV2() {
              Id = Guid.NewGuid(),
              ParentId = instanceRootId,
              NodeType = Msrmnts2dAnalysisNodeTypeV2.MsrmntFig,
              L = MsrmntXProps.GetMsrmntXPropStr(ent, MsrmntXPropsEnum.FigExprL, "0"),
              LL = MsrmntXProps.GetMsrmntXPropStr(ent, MsrmntXPropsEnum.FigExprL, "1"),
              LR = MsrmntXProps.GetMsrmntXPropStr(ent, MsrmntXPropsEnum.FigExprL, "2"),
              Label = surfaceAnlss.Label == null ? MsrmntXProps.GetMsrmntXPropStr(ent, MsrmntXPropsEnum.FigLabel, null) : MsrmntXProps.GetMsrmntXPropStr(surfaceAnlss.Label, MsrmntXPropsEnum.LabelCaption, null),
              MsrmnQnt = instnceSign == 1 ? surfaceAnlss.ValueR : -1 * surfaceAnlss.ValueR,
              MsrmntExpression = instnceSign == 1 ? surfaceAnlss.ExprR : "-1*(" + surfaceAnlss.ExprR + ")",
              WbsQnt = instnceSign * GetVal(wbsFormulaAsDouble, convertToWPUnitCoef, msrmnt.DecimalsNo, ref wbsFormula),
              WbsExpression = instnceSign == 1 ? wbsFormula : "-1*(" + wbsFormula + ")",
              WbsFormulaParams = wbsFormulaParams,
              FigItemAnlssType = surfaceAnlss.FigItemAnlssType,
              Sign = instnceSign
            };
            m_MsrmntAnalysisTree.Add(surfaceNode);
            // Node quantities are negated per node above, but the balance gets raw formulas; the
            // sign is applied once to the whole instance below, so it is not applied twice.
            wbsBalanceInstance = wbsBalanceInstance + (string.IsNullOrEmpty(wbsBalanceInstance) ? string.Empty : "+") + wbsFormula;
          }
        }
      }

      // Calc balance for instance
      //      
      if (!String.IsNullOrEmpty(wbsBalanceInstance)) {
        // E.g. formulas "2" and "3" with sign -1 give "-(2+3)".
        if (instnceSign == -1) wbsBalanceInstance = "-(" + wbsBalanceInstance + ")";
      }
      return wbsBalanceInstance;
    }

    // Calculates value and expression of a measurement's instance
    //
    private void CalcInstance(Msrmnt2d msrmnt, List<MsrmntFuncVar> msrmntFuncVars, Msrmnts2dAnalysisNodeV2 instanceNode, string wbsFunc, DataRow instncRow, double convertToWPUnitCoef) {
      string wbsFormula = "";
      double valueDouble = 0;
      CalcFunc(msrmntFuncVars,
        new double[] { ilLIB.o2d(instncRow["MIValue"]), ilLIB.o2d(instncRow["MICount"]), ilLIB.o2d(instncRow["MILength"]), ilLIB.o2d(instncRow["MIArea"]) },
        instncRow["MIExpr"].ToString(), wbsFunc, msrmnt.DecimalsNo, out wbsFormula, out valueDouble);
      // The instance value carries its sign; its expression does not.
      instanceNode.WbsQnt = instanceNode.Sign * GetVal(valueDouble, convertToWPUnitCoef, msrmnt.DecimalsNo, ref wbsFormula);
      instanceNode.WbsExpression = wbsFormula;
    }

    #region Get Loaded measurements
    // Gets a msrmnt from a cache. If msrmnt is not in cache it adds it there
    //
    private Msrmnt2d GetMsrmnt(Guid msrmntId) {
      Msrmnt2d msrmnt = null;
      if (!m_MsrmntsLoaded.TryGetValue(msrmntId, out msrmnt)) {
        // Measurement has not been processed in this round - get it
        //
        msrmnt = PrepareMsrmnt(msrmntId);
        m_MsrmntsLoaded.Add(msrmntId, msrmnt);
        vdDocument drng = null;
        if (!m_Sheets.TryGetValue(msrmnt.MSRMNTDRNGGID, out drng)) {
          // Sheets has not been loaded in this analysis round
          // Load drawing with its associated xml
          //
          DataTable tbl = m_Proj.ProjectDrawingsManagement.LoadDoc(msrmnt.MSRMNTDRNGGID, true);
          drng = m_Proj.ProjectDrawingsManagement.m_Drawings.DocFromDataRow(tbl.Rows[0], "");
          m_Sheets.Add(msrmnt.MSRMNTDRNGGID, drng);
        }
        // The measurement's layer is the one tagged with its MSRMNTGID as an extended property.
        msrmnt.MSRMNTLayer = drng.GetLayerOnXProp("MSRMNTGID", msrmnt.MSRMNTGID.ToString());
      }
      return msrmnt;
    }

    private Msrmnt2d PrepareMsrmnt(Guid msrmntId) {
      // The first measurement is loaded only to obtain a dataset with the right tables; that
      // dataset is then refilled for every measurement.
      if (m_MsrmntDataset == null) m_MsrmntDataset = MsrmntBase.LoadMeasurement(Guid.Empty, m_Proj, msrmntId, MsrmntClassType.Msrmnts2d).MsrmntDataset;
      // The order must match the table order of m_MsrmntDataset; each source table is filtered by
      // the id field at the same index.
      DataTable[] sourceTbl = { m_Msrmnts, m_MsrmntsWPs, m_Instncs, m_InstncsWPs, m_FigAnalysis };
      string[] sourceIdFieldName = { "MSRMNTGID", "MSRMNTGID", "MIMeasurementGID", "MSRMNTGID", "MFAMeasurementGID" };
      for (int msrmntDataTableNo = 0; msrmntDataTableNo < sourceTbl.Length; msrmntDataTableNo++) {
        DataTable targetTbl = m_MsrmntDataset.Tables[msrmntDataTableNo];
        // Cleared so rows of the previously prepared measurement do not mix in.
        targetTbl.Clear();
        DataRow[] drs = (sourceTbl[msrmntDataTableNo] as DataTable).Select(String.Format("{0} = '{1}'", sourceIdFieldName[msrmntDataTableNo], msrmntId));
        foreach (DataRow dr in drs)
          targetTbl.ImportRow(dr);
        // Imported rows are accepted so they count as unchanged.
        targetTbl.AcceptChanges();
      }
      return MsrmntBase.LoadMeasurement(Guid.Empty, m_Proj, msrmntId, MsrmntClassType.Msrmnts2d, msrmntDataSet:m_MsrmntDataset) as Msrmnt2d;
    }
    #endregion Get Loaded measurements

    #region Calculate
    /// <summary>
    /// Calculate measurement or surface total value based on WBS function and measurement/surface expression, ie substitute measurenent variables with measurement/surface expression, evaluate in Excel and round.
    /// </summary>
    /// <param name="msrmntFuncVars">Msrmnt's function variables</param>
    /// <param name="msrmntVal">Values of msrmnt's or surface's measurements : 0 -> value, 1 -> count, 2 -> length, 3 -> area</param>
    /// <param name="msrmntExpr">Expression of msrmnt or surface measurement</param>
    /// <param name="wbsFunc">WBS function</param>
    /// <param name="decimalsNo">Number of decimals after rounding</param>
    /// <param name="expression">Result expression</param>
    /// <param name="value">Result value</param>
    private void CalcFunc(List<MsrmntFuncVar> msrmntFuncVars, double[] msrmntVal, string msrmntExpr, string wbsFunc, int decimalsNo, out string expression, out double value) {
      // R, or no function, returns the value directly without evaluation; case is ignored.
      if (string.IsNullOrEmpty(wbsFunc) || string.Compare(wbsFunc, "R", true) == 0) {
        value = msrmntVal[0];
        expression = msrmntExpr == null ? value.ToString() : msrmntExpr;
      } else {
        bool ownVars = false;
        string prms = string.Empty;
        try {
          string wbsFuncSubstituted1 = wbsFunc;
          // With an expression, R becomes that expression and C, L, A their numbers, e.g. "R*C"
          // with expression "2*3" and count 4 gives "(2*3)*(4)".
          if (string.IsNullOrEmpty(msrmntExpr)) {
            // Measurement or surface measurement without expression, ie without waiting for another measurement to feed them.
            // Create the relevant variables
            // R = msrmnt value, C = msrmnt count, L = msrmnt length, A = msrmnt area
            //
            msrmntFuncVars.Add(new MsrmntFuncVar("R", msrmntVal[0], true));
            msrmntFuncVars.Add(new MsrmntFuncVar("C", msrmntVal[1]));
            msrmntFuncVars.Add(new MsrmntFuncVar("L", msrmntVal[2]));
            msrmntFuncVars.Add(new MsrmntFuncVar("A", msrmntVal[3]));
            ownVars = true;
          } else
            wbsFuncSubstituted1 = ReplaceVarsWithExpressions(wbsFuncSubstituted1, new string[] { msrmntExpr, msrmntVal[1].ToString(), msrmntVal[2].ToString(), msrmntVal[3].ToString() }, out prms);
          // Replace variables with their values, eg. Length = 10, Func = L+100 -> L+100 is converted to 10+100
          //
          prms = string.Empty;
          MeasurementsAnalysis.ReplaceVariables(msrmntFuncVars, ref wbsFuncSubstituted1, ref prms);
          expression = ilLIB.Func2Calc(wbsFuncSubstituted1);
          // A failed evaluation leaves value 0 and an empty expression.
          if (!DoCalc(expression, decimalsNo, out value)) expression = string.Empty;
        } finally {
          if (ownVars) {
            // Remove measurement variables
            //
            for (int nn = 0; nn < 4; nn++) msrmntFuncVars.RemoveAt(msrmntFuncVars.Count - 1);
          }
        }
      }
    }

    private void CalcFigWbsFormula(List<MsrmntFuncVar> msrmntFuncVars, Msrmnt2dFigAnalysisV2 msrmnt2DFigAnalysisV2, string wbsFunc, int decimalsNo, out string expression, out double value, out string prms) {
      string func = String.IsNullOrEmpty(wbsFunc) ? "R" : wbsFunc;
      prms = "";
      // All four variables are replaced by the figure's own expressions; an empty one becomes 0.
      func = ReplaceVarsWithExpressions(func, new string[] { msrmnt2DFigAnalysisV2.ExprR, msrmnt2DFigAnalysisV2.ExprC, msrmnt2DFigAnalysisV2.ExprL, msrmnt2DFigAnalysisV2.ExprA }, out prms);
      string prms1 = string.Empty;
      MeasurementsAnalysis.ReplaceVariables(msrmntFuncVars, ref func, ref prms1);
      expression = ilLIB.Func2Calc(func);
      if (!DoCalc(expression, decimalsNo, out value)) expression = string.Empty;
    }

    // Evaluate expression
    //
    private bool DoCalc(string wbsFormula, int decimalsNo, out double value) {
      value = 0;
      try {
          // Any failure in parsing or evaluating yields false with value 0.
          EvalOnXls e = new EvalOnXls(EvalOnXls.UI2Stored(wbsFormula), null);
          object res = e.Calc(null);
          // A formula result is unwrapped to its computed value before rounding.
          if (res is FlexCel.Core.TFormula) res = (res as FlexCel.Core.TFormula).Result;
          value = exnExtensions.Rnd(ilLIB.o2d(res), decimalsNo);
      } catch {
          value = 0;
          return false;
      }
      return true;
    }

    // Substitutes a function's variables with their values
    //
    private string ReplaceVarsWithExpressions(string wbsFormula, string[] varsExprs, out string prms) {
      prms = string.Empty;
      // Add a delimiter at both ends of the expression and remove it in the end to allow for search of var at the beggining or end of expression
      //
      wbsFormula = "$" + wbsFormula + "$";
      // Locate variables
      //
      string[] vars = { "R", "C", "L", "A" };
      // Placeholders keep substituted expressions, which may themselves contain R, C, L or A, out
      // of the search. A formula that already holds %, !, # or @ gets those replaced as well.
      string[] vars1 = { "%", "!", "#", "@" };
      for (int varNo = 0; varNo < vars.Length; varNo++) {
        int lastIndex = 0;
        for(;;) {
          int varIndx = wbsFormula.IndexOf(vars[varNo], lastIndex, StringComparison.InvariantCultureIgnoreCase);
          if (varIndx < 0) {
            break;
          }
          // Marking keeps the length unchanged, so the scan resumes just after the match.
          lastIndex = varIndx + 1;
          char nextChar = wbsFormula[varIndx + 1];
          // A match counts only if it is not flanked by letters and not followed by a digit; case
          // is ignored. E.g. in "L*2+LL" only the first L is marked, and "2L" still counts.
          if (
            !ilLIB.IsASCIILetter(nextChar) &&
            !ilLIB.IsASCIILetter(wbsFormula[varIndx - 1]) &&
            !(nextChar >= '0' && nextChar <= '9')
          ) {
            // Variable found on its own, ie not as part of a longer name - mark it with its placeholder
            //
            wbsFormula = wbsFormula.Remove(varIndx, 1);
            wbsFormula = wbsFormula.Insert(varIndx, vars1[varNo]);
          }
        }
      }
      // Do substitution
      //
      for (int varNo = 0; varNo < vars1.Length; varNo++) for(;;) {
        int varIndex = wbsFormula.IndexOf(vars1[varNo]);
        if (varIndex < 0) {
          break;
        }
        wbsFormula = wbsFormula.Remove(varIndex, 1);
        // A missing expression substitutes 0.
        wbsFormula = wbsFormula.Insert(varIndex, !String.IsNullOrEmpty(varsExprs[varNo]) ? "(" + varsExprs[varNo] + ")" : "0");
       
        string sn = vars[varNo];
        // prms lists each substituted variable once, in R, C, L, A order, e.g. "RC".
        if (prms.IndexOf(sn) < 0) prms = prms + sn;
      }

      // Drops the two $ delimiters.
      wbsFormula = wbsFormula.Remove(wbsFormula.Length - 1, 1).Remove(0, 1);
      return wbsFormula;
    }
    // Round value to decimalsNo and edit expression
    //
    private double GetVal(double value, double convertToWPUnitCoef, int decimalsNo, ref string expression) {
      // With coefficient 1 both value and expression pass through unchanged. Otherwise, e.g.
      // coefficient 10000, expression "2.5" and 2 decimals give "ROUND(10000*(2.5);2)" and 25000.
      if (!(convertToWPUnitCoef - 1).IsZero()) {
        expression = String.Format("ROUND({0}*({1});{2})", convertToWPUnitCoef, expression, decimalsNo);
        value = exnExtensions.Rnd(value * convertToWPUnitCoef, decimalsNo);
      }
      return value;
    }

    /// <summary>
    /// Returns the descriptions of the measurement's ancestors, root first, joined by "\", e.g.
    /// A\B. The measurement's own description is left out, and an id not in the tree gives an empty
    /// path.
    /// </summary>
    private string GetMsrmntPath(Guid msrmntId) {
      string msrmntPath = string.Empty;
      Msrmnts2d.Msrmnt2dTreeNode msrmntNodeInView = m_Proj.Msrmnts2dTree.MsrmntsTreeNodes.Where(s => s.Id == msrmntId).FirstOrDefault();
      while (msrmntNodeInView != null) {
        msrmntNodeInView = m_Proj.Msrmnts2dTree.MsrmntsTreeNodes.Where(s => s.Id == msrmntNodeInView.ParentId).FirstOrDefault();
        if (msrmntNodeInView != null)
          msrmntPath = msrmntNodeInView.Descr + (string.IsNullOrEmpty(msrmntPath) ? string.Empty : @"\") + msrmntPath;
      }
      return msrmntPath;
    }
    #endregion Calculate

    #endregion Private Methods
  }
}
