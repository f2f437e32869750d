/*
 * Runs the 2D measurement mode of a drawing document. It wires the document control's toolbar and
 * popup buttons to handlers and hands measurement drawing to a PerformMeasurement helper. When a
 * figure on a measurement layer is edited, the before-modify handler records an undo action item
 * and the after-modify handler recalculates the measurement with it; Calc2d uses that shared
 * m_ActionItem and then clears it. Move, rotate, mirror, duplicate and delete operations refresh
 * multiline auxiliary figures through AlcMultiline, update labels, recalculate and save. It also
 * handles measured-region hatches, notes, table cells that jump to labelled figures, and label
 * search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObroRel.Msrmnts2d;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.PrdDbTableObjects;
using HostServices;
using HostServices.Notifications;
using VectorDraw.Professional.vdCollections;
using ObroRel.Measurements.Common;
using ILStandardLIB;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Constants;
using DevExpress.XtraBars;
using Extensions;
using ObroRel.Actions.Actions;
using DevExpress.XtraGrid.Columns;
using RsrcMngr;
using ILVSLib;
using System.Drawing;
using System.IO;
using ObroRel.Main;
using VectorDraw.Professional.vdPrimaries;
using Licensing;
using ObroRel.Drawing;
using ObroRel.Measurements.OperationsMode2d.Actions;
using ObroRel.MeasurementsLabelling;
using VectorDraw.Professional.vdObjects;
using static ObroRel.Utilities.exnServices;
using ObroRel.MeasurementsSheetsView;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Common;
using ObroRel.Actions.Actions.ActionsListAction;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using Proj;
using ObroRel.Actions.Actions.DrngActions;

namespace ObroRel.OperationsMode
{
  /// <summary>
  /// The measurement state lives in m_PerformMeasurement. DisableCalc and EnableCalc bracket any
  /// work that changes figures, so the modify handlers do not recalculate while that work runs.
  /// </summary>
  public class OperationMode2d : OperationModeBase
  {
    #region Members

    /// <summary>
    /// Equals the number of measurement buttons (count, linear, area, volume). It also matches the
    /// highest tag given to MeasurementButtons.
    /// </summary>
    public const int MeasurementTypesNo = 4;
    /// <summary>
    /// Indexes into ValidProps, one per figure kind. FigIsModified uses the same numbers as
    /// literals, in the same order.
    /// </summary>
    public const int polylineValidProps = 0;
    public const int lineValidProps = 1;
    public const int arcValidProps = 2;
    public const int ellipseValidProps = 3;
    public const int circleValidProps = 4;
    public const int rectValidProps = 5;
    public const int insValidProps = 6;

    /// <summary>
    /// Set on every mouse down and consumed by the first vdDoc_FilterActionPoint call after it.
    /// Each left click therefore records vertex data at most once.
    /// </summary>
    private bool m_IsLeftButtonClick = false;
    /// <summary>
    /// Created in the constructor with this mode as owner, before Init runs. Every measurement,
    /// auto-count, hatch and length request goes through it.
    /// </summary>
    public PerformMeasurement m_PerformMeasurement = null;
    /// <summary>
    /// Indexed by measurement type. Slot 0 is null, so the tags 1 to 4 equal each button's
    /// position.
    /// </summary>
    public BarButtonItem[] MeasurementButtons = null;

    #endregion

    #region Functions

    public OperationMode2d(DocCtrl docCtrl)
      : base(docCtrl)
    {
      m_PerformMeasurement = new PerformMeasurement(this);
      // Init needs m_PerformMeasurement to exist already, because the auto-count handlers it wires
      // close over it.
      Init();
    }
    private void Init()
    {
      // The rebar table and XLS export buttons are never shown in this mode.
      m_DocCtrl.bbiRebarTables.Visibility = BarItemVisibility.Never;
      m_DocCtrl.bbiExportTableToXls.Visibility = BarItemVisibility.Never;

      // Buttons maps each bar item to its handler. The item's ItemClick is routed to the document
      // control's shared dispatcher rather than straight to the handler listed here.
      Buttons.Add(m_DocCtrl.bbiMeasurementRegion, bbiDrawMeasuredRegion_ItemClick);
      Buttons.Add(m_DocCtrl.bbiCount, bbiMeasure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiLinear, bbiMeasure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiArea, bbiMeasure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiVolume, bbiMeasure_ItemClick);
      // The two auto-count buttons are created at runtime on the drawing toolbar instead of coming
      // from the document control.
      Buttons.Add(AutoCountItem("AutoCountVector"), bbiAutoCountVector_ItemClick);
      Buttons.Add(AutoCountItem("AutoCountImage"), bbiAutoCountImage_ItemClick);
      Buttons.Add(m_DocCtrl.bbiAddNodeToPolyline, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiDeleteNodeFromPolyline, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiEditMeasurement, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiFigData, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiEditNote, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiFigLayerNonVis, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiFigLayerVisOnly, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiShowAllLayers, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiEditHyperlink, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiHyperlink, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMoveFigureSide, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMoveFigure, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiCopyFigureSide, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiCopyFigure, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiSplitMsrmntFigures, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiChangeDirection__Polyline, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiChangeOffsetSide__Polyline, PopupOnFigure_ItemClick);
      Buttons.Add(m_DocCtrl.bbiTerminateJob, bbiTerminateJob_ItemClick);
      Buttons.Add(m_DocCtrl.bbiUndo, bbiUndo_ItemClick);
      Buttons.Add(m_DocCtrl.bbiSplitterHor__Table, bbiSplitterHor__Table_ItemClick);
      Buttons.Add(m_DocCtrl.bbiRebuildTable, bbiRebuildTable_ItemClick);
      Buttons.Add(m_DocCtrl.bbiDrawingArc, bbiDrawingArc_ItemClick);
      Buttons.Add(m_DocCtrl.bbiNote__Add, bbiAddNote_ItemClick);
      Buttons.Add(m_DocCtrl.bbiDuplicate__Selection, bbiDuplicate__Selection_ItemClick);
      // Entries with a null handler get the Assigned category in the loop below but no ItemClick
      // subscription. This dropdown is served by GetItemData instead.
      Buttons.Add(m_DocCtrl.bbiTableV1__Msrmnts2dTables, null);
      Buttons.Add(m_DocCtrl.bbiLabelFigures, bbiLabelFigures_ItemClick);
      Buttons.Add(m_DocCtrl.bbiClearLabels, bbiClearLabels_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMeasurementsAnalysis, bbiMeasurementsAnalysis_ItemClick);
      Buttons.Add(m_DocCtrl.bbiDefineRegion, bbiDefineRegion_ItemClick);
      Buttons.Add(m_DocCtrl.bbiDrawRegions, bbiDrawRegions_GetItemData);
      Buttons.Add(m_DocCtrl.bbiDeleteX__Selected, bbiDeleteX__Selected_ItemClick);
      Buttons.Add(m_DocCtrl.bbiExtraMeasurement, null);
      Buttons.Add(m_DocCtrl.bbiAnnotations, null);
      Buttons.Add(m_DocCtrl.bbiRotate, null);
      Buttons.Add(m_DocCtrl.bbiRotate__Selection, m_DocCtrl.bbiRotate__Selection_ItemClick);
      Buttons.Add(m_DocCtrl.bbiRotate_Anticlockwise90, m_DocCtrl.bbiRotate_90_ItemClick);
      Buttons.Add(m_DocCtrl.bbiRotate_Clockwise90, m_DocCtrl.bbiRotate_90_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMove__Selection, bbiMove__Selection_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMirrorHorizontally, m_DocCtrl.bbiMirror_ItemClick);
      Buttons.Add(m_DocCtrl.bbiMirrorVertically, m_DocCtrl.bbiMirror_ItemClick);

      // Every registered item joins the Assigned category. Only items whose mapped handler is
      // non-null are hooked to HandleOperationModeButton_ItemClick.
      foreach (BarItem bi in Buttons.Keys)
      {
        bi.Category = m_DocCtrl.bmDoc.Categories["Assigned"];

        ItemClickEventHandler ihandler = null;
        if (Buttons.TryGetValue(bi, out ihandler) && ihandler != null)
          bi.ItemClick += m_DocCtrl.HandleOperationModeButton_ItemClick;
      }

      // These two are moved to DrawingPolyline after the loop. ppRightClick_BeforePopup never
      // disables items in that category, so arc toggle and undo stay usable while a polyline is
      // being drawn.
      m_DocCtrl.bbiDrawingArc.Category = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];
      m_DocCtrl.bbiUndo.Category = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];

      MeasurementButtons = new BarButtonItem[] { null, m_DocCtrl.bbiCount, 
                                                     m_DocCtrl.bbiLinear, 
                                                     m_DocCtrl.bbiArea, 
                                                     m_DocCtrl.bbiVolume };
      // Starts at 1 to skip the null slot. bbiCount gets tag 1, bbiLinear 2, bbiArea 3 and
      // bbiVolume 4, and bbiMeasure_ItemClick passes the tag on as the measurement type.
      for (int i = 1; i < MeasurementButtons.Length; ++i)
        MeasurementButtons[i].Tag = i;

      // Both popups and both dropdowns are rebuilt each time they open, so they reflect the
      // current drawing and library tables.
      ppRightClick.BeforePopup += new System.ComponentModel.CancelEventHandler(ppRightClick_BeforePopup);
      m_DocCtrl.bbiDrawRegions.GetItemData += bbiDrawRegions_GetItemData;
      m_DocCtrl.ppCustomMeasurements.BeforePopup += new System.ComponentModel.CancelEventHandler(ppCustomMeasurements_BeforePopup);
      m_DocCtrl.bbiTableV1__Msrmnts2dTables.GetItemData += bbiTableV1__Msrmnts2dTables_GetItemData;
    }

    private void bbiTableV1__Msrmnts2dTables_GetItemData(object sender, EventArgs e)
    {
      // Each spec row becomes a "Tag=<DSId>;Caption=<DSDescription>" string. FillDropDown uses
      // these for the dropdown entries, and the tag later comes back as e.Item.Tag in the click
      // handler.
      var templates = from d in ExnAppServices.Lib.Msrmnt2dTablesSpecs.AsEnumerable()
                      select string.Format("Tag={0};Caption={1}", d["DSId"].ToString(), d["DSDescription"].ToString());

      var templatesList = new List<string>(templates);

      m_DocCtrl.bbiTableV1__Msrmnts2dTables.FillDropDown(templatesList,
                                        new ItemClickEventHandler(bbiTableV1__Msrmnts2dTables_ItemClick),
                                        m_DocCtrl.bmDoc.Categories["Assigned"]);
    }
    private void bbiTableV1__Msrmnts2dTables_ItemClick(object sender, ItemClickEventArgs e)
    {
      List<vdDocument> docs = null;
      // With the app setting on, tables are built across every open 2D measurement sheet;
      // otherwise only in the current document.
      if (ilAppSettings.AppSettings.Build2dTableInOpenDocs)
        docs = Proj.ProjGlobals.GetOpenSheets(DrawingOperationMode.DrawingMeasurements2D, true);
      else
      {
        docs = new List<vdDocument>();
        docs.Add(vdDoc);
      }
      // The tag is the DSId set by the GetItemData handler above and selects which table spec to
      // build.
      Msrmnts2dTables.BuildTables(Proj, docs, e.Item.Tag.ToString(), null);
    }

    public override void BaseControl_vdMouseDown(MouseEventArgs e, ref bool cancel)
    {
      // Without a document there is nothing to select, and the left-click flag is not updated
      // either.
      if (vdDoc == null) return;
      m_IsLeftButtonClick = (e.Button == MouseButtons.Left);
      HandleSelect(e, ref cancel);
    }
    public override Guid GetFigureFocusId(vdFigure fig)
    {
      // Non-measurement figures and null yield Guid.Empty, which callers can treat as no focus
      // target.
      if ((fig == null) || !fig.IsMeasurementLayer())
        return Guid.Empty;
      else
        return ilLIB.GetGuid(fig.MeasurementGID());
    }
    protected override bool SelectFigure(vdSelection gripEntities, vdFigure fig)
    {
      // Selecting any part of a multiline selects its main figure, so grips and later operations
      // act on the whole measurement figure.
      return base.SelectFigure(gripEntities, AlcMultiline.GetMainFig(fig));
    }
    public override void BaseControl_vdDoubleClick(EventArgs e, ref bool cancel)
    {
      // A double-click during a running command is left to that command.
      if (vdDoc.InAction())
        return;
      // A double-click on a table cell focuses the labelled figure. Otherwise it opens the
      // measured-region editor, which does nothing if the figure under the mouse is not part of a
      // region.
      if (!ClickOnTable())
        AlterMeasuredRegion(m_FigureOnMouse);
    }

    public override bool vdDoc_OnAfterModifyObject(object sender, string propertyname)
    {
      if (!base.vdDoc_OnAfterModifyObject(sender, propertyname))
        return false;
      // Only changes to the geometry properties listed in ValidProps for the figure's type trigger
      // a recalculation; for example, a pen colour change on a line is ignored.
      if (FigIsModified(sender as vdFigure, propertyname))
      {
        // CalcEnabled is false while DisableCalc is in effect, so changes made by the
        // recalculation below, or by any operation that disabled calc, do not re-enter this path.
        if ((sender is vdFigure) && CalcEnabled && (!InMeasurement))
        {
          try
          {
            DisableCalc();
            vdFigure fig = sender as vdFigure;
            if ((fig != null) && fig.IsMeasurementFigure())
            {
              // A figure not registered in a document is not a real drawing change. It returns
              // false before recalculation, and the finally block still re-enables calc.
              if (!fig.IsDocumentRegister)
                return false;
              if (fig.Layer.IsMeasurementLayer())
              {
                // Measurement figures are kept flat at Z = 0 before their values are recomputed.
                fig.ZCoordToZero();

                Msrmnt2d msrmnt = exnExtensions.GetMeasurement(fig.Layer, m_DocCtrl.OperationId, Proj) as Msrmnt2d;
                String pname = "";
                int miNo = 0;
                // When the edited figure is a parameter dimension, the measurement's parameter for
                // that instance is refreshed from the instance value before recalculation.
                if (IsParamFig(fig, ref pname, ref miNo))
                  msrmnt.UpdateParameterValue(pname, msrmnt.GetInstanceParamValue(fig.Layer, pname, miNo), miNo);

                // Re-expands the multiline auxiliary figures from the edited figure before Calc2d,
                // so the computed quantities include the new geometry.
                Measurements.OperationsMode2d.Actions.AlcMultilineAction.DoExpand(Proj, msrmnt, fig);
                // The action item recorded in vdDoc_OnBeforeModifyObject is handed to Calc2d for
                // undo. It is cleared afterwards so a later edit cannot reuse it.
                Msrmnt2d.Calc2d(msrmnt, true, true, false, true, m_ActionItem);
                m_ActionItem = null;
              }
            }
          }
          finally
          {
            EnableCalc();
          }
        }
      }

      return true;
    }

    public override bool vdDoc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
    {
      // Runs before a property change and may veto it through cancel. It also captures the
      // measurement state for undo before the figure changes.
      if (!base.vdDoc_OnBeforeModifyObject(sender, propertyname, newvalue, ref cancel))
        return false;
      if ((sender is vdFigure) && CalcEnabled && (!InMeasurement))
      {
        try
        {
          DisableCalc();
          // Any stale action item is dropped first, so a non-measurement edit leaves m_ActionItem
          // null for the after-modify handler.
          m_ActionItem = null;
          vdFigure fig = sender as vdFigure;
          if (fig != null)
          {
            if (!fig.IsDocumentRegister)
              return false;
            // Edits to figures on locked layers are cancelled. So is moving a figure onto a locked
            // layer, detected by a "Layer" change whose new value is a locked vdLayer.
            if (fig.Layer.Lock)
              cancel = true;
            else
              if ((ilLIB.IsEqual(propertyname, "Layer")) && (newvalue is vdLayer) && ((newvalue as vdLayer).Lock))
              cancel = true;

            // For measurement layers an edit-figure action is created now, while the old state
            // still exists. vdDoc_OnAfterModifyObject consumes it.
            if (fig.Layer.IsMeasurementLayer())
            {
              MsrmntActionState state = new MsrmntActionState(Proj, new Guid(fig.Layer.MeasurementGID()), fig.Document, typeof(Msrmnt2d));
              m_ActionItem = ActionsList.CreateAction(typeof(Msrmnt2dEditFigureAction), new MsrmntActionParams { Info = state, ParentActionsList = m_DocCtrl.ActionsList });
            }
          }
        }
        finally
        {
          EnableCalc();
        }
      }

      return true;
    }

    public override void vdDoc_FilterActionPoint(object sender, object action, ref gPoint pt)
    {
      // Active only while a measurement is being recorded.
      if (m_PerformMeasurement.ActiveMeasurement == null)
        return;
      try
      {
        // The flag is raised for the duration of GetVertexData and cleared in finally, even if
        // that call throws.
        Disable_vdDoc_FilterActionPoint = true;
        if (m_IsLeftButtonClick)
        {
          m_PerformMeasurement.GetVertexData(action);
          m_IsLeftButtonClick = false;
        }
      }
      finally
      {
        Disable_vdDoc_FilterActionPoint = false;
      }
    }

    private void bbiDrawingArc_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The arc toggle button sends "A" to the running command when pressed down and "L" when
      // released.
      if (m_DocCtrl.bbiDrawingArc.Down)
        vdDoc.SendCommandActionString("A");
      else
        vdDoc.SendCommandActionString("L");
    }
    private void bbiTerminateJob_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Ends the current recording without the true flag that DuplicateSelection passes on its own
      // stop.
      StopRecording(false);
    }
    private void bbiDeleteX__Selected_ItemClick(object sender, ItemClickEventArgs e)
    {
      DeleteSelection();
    }
    private void CustomMeasurement_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The clicked item's tag holds the measurement spec GUID. The click does nothing unless
      // exactly one library row matches it.
      DataRow[] rows = ExnAppServices.Lib.Measurements.Select(string.Format("MSRMNTGID = '{0}'", e.Item.Tag.ToString()));
      if (rows.Length != 1)
        return;
      // Stored types start at 0 while measurement types start at 1, so 1 is added. A stored type
      // of 2, for example, becomes 3, the same value bbiArea carries as its tag.
      AddMeasurement(Convert.ToInt32(rows[0]["MSRMNTType"].ToString()) + 1, new Guid(e.Item.Tag.ToString()), Guid.Empty, "");
    }
    private void bbiAreaMeasurementBreakDown_ItemClick(object sender, ItemClickEventArgs e)
    {
      BarButtonItem bbi = e.Item as BarButtonItem;
      // The tag holds the path of an XLS template chosen from the dropdown. A missing tag or a
      // file that no longer exists makes the click do nothing.
      if (bbi == null || bbi.Tag == null || !File.Exists(bbi.Tag.ToString()))
        return;
      // Lets pending window messages run before the region analysis starts.
      Application.DoEvents();
      AnalyzeMeasurementsInRegions(bbi.Tag.ToString());
    }
    private void bbiDrawRegions_GetItemData(object sender, EventArgs e)
    {
      // The dropdown lists the export templates, and each entry leads to
      // bbiAreaMeasurementBreakDown_ItemClick.
      m_DocCtrl.bbiDrawRegions.FillDropDown(MeasurementsToXLS.GetTemplates(), 
                                        new ItemClickEventHandler(bbiAreaMeasurementBreakDown_ItemClick),
                                        m_DocCtrl.bmDoc.Categories["Assigned"]);
    }
    private void bbiDefineRegion_ItemClick(object sender, ItemClickEventArgs e)
    {
      DefineRegion();
    }
    private void bbiMeasurementsAnalysis_ItemClick(object sender, ItemClickEventArgs e)
    {
      using (MeasurementsAnalysisFrm f = new MeasurementsAnalysisFrm(Proj, vdDoc))
        f.ShowDialog();
    }
    private void bbiLabelFigures_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The grip selection is taken before the dialog opens, so labels apply to the figures
      // selected at the click.
      vdSelection selection = exnExtensions.GetGripsCollection(vdDoc, false);
      using (MlPropertiesFrm f = new MlPropertiesFrm(m_DocCtrl.OperationId))
        if (f.ShowDialog() == DialogResult.OK)
        {
          // Labels are only written when the properties dialog is confirmed with OK.
          MlLabelSheet labelSheet = new MlLabelSheet(Proj);
          labelSheet.SetDocLabels(vdDoc, selection);

          m_DocCtrl.DocDraw(false);
        }
    }
    private void bbiClearLabels_ItemClick(object sender, ItemClickEventArgs e)
    {
      MlLabelSheet labelSheet = new MlLabelSheet(Proj);
      labelSheet.ClearDocLabels(vdDoc);

      m_DocCtrl.DocDraw(false);
    }
    private void bbiAddNote_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Passing null as the note makes the dialog create a new note. UpdateNote then asks for an
      // insertion point.
      using (EditDrawingNoteFrm f = new EditDrawingNoteFrm(m_DocCtrl.OperationId, null))
      {
        if (f.ShowDialog() != DialogResult.OK)
          return;
        UpdateNote(null, f.Note, f.TextHeight, f.TextColor);
      }
    }

    private void bbiMeasure_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The tag is the measurement type set in Init, from 1 for count to 4 for volume.
      AddMeasurement((int)e.Item.Tag, Guid.Empty, Guid.Empty, "");
    }

    // an auto-count item, on the drawing toolbar
    private BarButtonItem AutoCountItem(string name)
    {
      BarButtonItem bi = new BarButtonItem(m_DocCtrl.bmDoc, ResourceMngr.GetStrRsrc(name)) { Name = "bbi" + name };
      m_DocCtrl.bmDoc.Bars["tlbrDrawing"].AddItem(bi);
      return bi;
    }

    // a count measurement whose figures mark the objects that the auto-count form locates
    private void AutoCount(Func<vdEntities> locate)
    {
      // Locate is set only for the duration of this count measurement and cleared in finally, so
      // later measurements started through AddMeasurement do not use it.
      try
      {
        m_PerformMeasurement.Locate = locate;
        AddMeasurement(MeasurementType.Count, Guid.Empty, Guid.Empty, "");
      }
      finally
      {
        m_PerformMeasurement.Locate = null;
      }
    }

    private void bbiAutoCountVector_ItemClick(object sender, ItemClickEventArgs e)
    {
      AutoCount(() =>
      {
        // A cancelled dialog returns null in place of located objects.
        using (AutoCountVectorExFrm f = new AutoCountVectorExFrm(Proj, m_PerformMeasurement, vdDoc, m_DocCtrl.DocAL.PenColor.SystemColor))
          return f.ShowDialog() == DialogResult.OK ? f.ObjectsLocated : null;
      });
    }

    private void bbiAutoCountImage_ItemClick(object sender, ItemClickEventArgs e)
    {
      AutoCount(() =>
      {
        using (AutoCountImageFrm f = new AutoCountImageFrm(Proj, vdDoc))
          return f.ShowDialog() == DialogResult.OK ? f.ObjectsLocated : null;
      });
    }

    private void bbiDrawMeasuredRegion_ItemClick(object sender, ItemClickEventArgs e)
    {
      DrawMeasuredRegion();
    }

    private void bbiSplitterHor__Table_ItemClick(object sender, ItemClickEventArgs e)
    {
      // m_FigureOnMouseInPopup holds the figure under the mouse when the popup opened. A figure
      // that is not a vdAlcTable reaches SplitTable as null.
      Msrmnts2dTables.SplitTable(Proj, vdDoc, m_FigureOnMouseInPopup as vdAlcTable);
    }

    private void bbiRebuildTable_ItemClick(object sender, ItemClickEventArgs e)
    {
      Msrmnts2dTables.RebuildTable(Proj, vdDoc, m_FigureOnMouseInPopup as vdAlcTable);
    }

    private void bbiDuplicate__Selection_ItemClick(object sender, ItemClickEventArgs e)
    {
      DuplicateSelection();
    }

    protected override vdSelection MoveSelection()
    {
      // The base class moves the selection. A null or empty result means nothing was moved, and
      // null is returned.
      vdSelection selection = base.MoveSelection();
      if ((selection == null) || (selection.Count == 0))
        return null;

      // Refreshes multiline auxiliary figures of the moved figures, then repositions their labels
      // before the document is saved.
      AlcMultiline.DoSelection(Proj, selection);

      MlLabelSheet labelSheet = new MlLabelSheet(Proj);
      labelSheet.ModifySelectionLabels(selection);

      m_DocCtrl.DocDraw(false);
      m_DocCtrl.SaveDoc();

      m_DocCtrl.DocDraw(false);
      m_DocCtrl.SetButtons();

      return selection;
    }
    private void bbiMove__Selection_ItemClick(object sender, ItemClickEventArgs e)
    {
      MoveSelection();
    }
    public override vdSelection RotateSelection()
    {
      vdSelection selection = base.RotateSelection();
      if ((selection == null) || (selection.Count == 0))
        return null;
      // Same post-processing as MoveSelection, minus the label update.
      AlcMultiline.DoSelection(Proj, selection);
      m_DocCtrl.SaveDoc();
      m_DocCtrl.DocDraw(false);
      m_DocCtrl.SetButtons();
      return selection;
    }
    /// <summary>
    /// Unlike RotateSelection, the 90-degree rotation and the mirror below refresh multilines and
    /// save but do not redraw or reset buttons here.
    /// </summary>
    public override vdSelection Rotate90(bool clockwise)
    {
      vdSelection selection = base.Rotate90(clockwise);
      if ((selection == null) || (selection.Count == 0))
        return null;
      AlcMultiline.DoSelection(Proj, selection);
      m_DocCtrl.SaveDoc();
      return selection;
    }
    public override vdSelection Mirror(bool horizontally)
    {
      vdSelection selection = base.Mirror(horizontally);
      if ((selection == null) || (selection.Count == 0))
        return null;
      AlcMultiline.DoSelection(Proj, selection);
      m_DocCtrl.SaveDoc();
      return selection;
    }

    private void ppCustomMeasurements_BeforePopup(object sender, CancelEventArgs e)
    {
      // The popup is cleared and refilled from the measurement library, sorted by description,
      // every time it opens.
      m_DocCtrl.ppCustomMeasurements.ItemLinks.Clear();
      DataRow[] rows = ExnAppServices.Lib.Measurements.Select(String.Empty, "MSRMNTDescr");
      foreach (DataRow dr in rows)
      {
        BarButtonItem bi = null;
        // An existing bar item whose tag matches the spec GUID is reused and only renamed.
        // Creating a new item on every opening would pile up duplicate items and click
        // subscriptions in the bar manager.
        foreach (BarItem item in m_DocCtrl.bmDoc.Items)
          if ((item is BarButtonItem) && (item.Tag != null) && (ilLIB.IsEqual(item.Tag.ToString(), dr["MSRMNTGID"].ToString())))
          {
            bi = item as BarButtonItem;
            break;
          }
        if (bi == null)
        {
          // New items carry the spec GUID as tag, which CustomMeasurement_ItemClick reads back.
          bi = new BarButtonItem(m_DocCtrl.bmDoc, dr["MSRMNTDescr"].ToString());
          bi.Tag = dr["MSRMNTGID"].ToString();
          bi.ItemClick += CustomMeasurement_ItemClick;
          bi.Category = m_DocCtrl.bmDoc.Categories["Assigned"];
        }
        else
          bi.Caption = dr["MSRMNTDescr"].ToString();
        m_DocCtrl.ppCustomMeasurements.AddItem(bi);
      }
    }

    private void PopupOnFigure_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Both popup figures are read and then cleared, so a later click cannot act on a stale
      // figure. The first figure is the one under the mouse and serves the edit actions; the
      // second comes from GetPopupFigure and serves the layer visibility actions.
      vdFigure fig = AlcMultiline.GetMainFig(m_FigureOnMouseInPopup);
      m_FigureOnMouseInPopup = null;

      vdFigure fig2 = AlcMultiline.GetMainFig(m_FigureOnMouseInPopup2);
      m_FigureOnMouseInPopup2 = null;

      if (e.Item == m_DocCtrl.bbiEditNote)
        EditNote(fig as vdMText);
      else
        if (e.Item == m_DocCtrl.bbiEditMeasurement)
        EditMeasurement(fig);
      else
        if (e.Item == m_DocCtrl.bbiAddNodeToPolyline)
        AddDeleteNode(fig as vdPolyline, true);
      else
        if (e.Item == m_DocCtrl.bbiDeleteNodeFromPolyline)
        AddDeleteNode(fig as vdPolyline, false);
      else
        if (e.Item == m_DocCtrl.bbiFigData)
        EditFigData(fig);
      else
        if (e.Item == m_DocCtrl.bbiFigLayerNonVis)
        HideLayer(fig2);
      else
        if (e.Item == m_DocCtrl.bbiFigLayerVisOnly)
        ShowThisLayerOnly(fig2, false);
      else
        if (e.Item == m_DocCtrl.bbiShowAllLayers)
        ShowThisLayerOnly(null, true);
      else
        if (e.Item == m_DocCtrl.bbiEditHyperlink)
        EditHyperlink(fig);
      else
        if (e.Item == m_DocCtrl.bbiHyperlink)
        ilStandardLIB.OpenUri(Proj.GetMsrmntHyperlink(new Guid(fig.Layer.MeasurementGID())));
      else
        if ((e.Item == m_DocCtrl.bbiMoveFigureSide) ||
  (e.Item == m_DocCtrl.bbiMoveFigure) ||
  (e.Item == m_DocCtrl.bbiCopyFigureSide) ||
  (e.Item == m_DocCtrl.bbiCopyFigure))
        CopyMoveFigure(fig, vdDoc.ActiveLayOut.OverAllActiveAction.MouseLocation, e.Item);
      else
        if (e.Item == m_DocCtrl.bbiSplitMsrmntFigures)
        SplitMsrmntFigures(fig);
      else
        if (e.Item == m_DocCtrl.bbiChangeDirection__Polyline)
        ChangeDirection(fig);
      else
        if (e.Item == m_DocCtrl.bbiChangeOffsetSide__Polyline)
        ChangeOffsetSide(fig);
    }

    /// <summary>
    /// Disables every always-visible popup item outside the DrawingPolyline category, then enables
    /// items again only where the figure under the mouse supports them.
    /// </summary>
    private void ppRightClick_BeforePopup(object sender, CancelEventArgs e)
    {
      BarManagerCategory drawPLCategory = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];

      for (int i = 0; i < ppRightClick.ItemLinks.Count; i++)
      {
        BarItem bi = ppRightClick.ItemLinks[i].Item;
        if ((bi.Category != drawPLCategory) && (bi.Visibility == BarItemVisibility.Always))
          bi.Enabled = false;
      }

      // Reset here and set again only at the end of the non-recording branch, so during recording
      // the popup actions get no figure.
      m_FigureOnMouseInPopup = null;
      m_FigureOnMouseInPopup2 = GetPopupFigure();

      m_DocCtrl.bbiFigLayerNonVis.Enabled = (m_FigureOnMouseInPopup2 != null);
      m_DocCtrl.bbiFigLayerVisOnly.Enabled = m_DocCtrl.bbiFigLayerNonVis.Enabled;

      m_DocCtrl.bbiHyperlink.Visibility = BarItemVisibility.Never;
      m_DocCtrl.bbiShowAllLayers.Enabled = true;
      m_DocCtrl.bbiDisableOsnaps.Enabled = true;
      if (Recording)
        m_DocCtrl.bbiTerminateJob.Enabled = true;
      else
      {
        m_DocCtrl.bbiUndo.Enabled = m_DocCtrl.ActionsList.HasItems && !vdDoc.InAction();
        vdFigure fig = m_FigureOnMouse;
        if (fig != null)
        {
          // True only for a figure on a measurement layer whose layer is not locked. All
          // measurement edits below require it.
          bool lockedMsrmntFig = fig.IsMeasurementLayer() && !fig.Layer.Lock;
          m_DocCtrl.bbiEditMeasurement.Enabled = lockedMsrmntFig;
          m_DocCtrl.bbiEditHyperlink.Enabled = lockedMsrmntFig;
          string hiperlink = Proj.GetMsrmntHyperlink(ilLIB.GetGuid(fig.Layer.MeasurementGID()));
          // The hyperlink item is shown only when the measurement has a stored link, with the link
          // as its caption.
          m_DocCtrl.bbiHyperlink.Visibility = (String.IsNullOrEmpty(hiperlink) ? BarItemVisibility.Never : BarItemVisibility.Always);
          m_DocCtrl.bbiHyperlink.Caption = hiperlink;
          m_DocCtrl.bbiHyperlink.Enabled = true;

          // Figure data editing also needs non-empty figure data, the same check EditFigData makes
          // before opening a form.
          m_DocCtrl.bbiFigData.Enabled = lockedMsrmntFig && !String.IsNullOrEmpty(Msrmnt2d.GetFigureData(m_DocCtrl.OperationId, Proj, fig, true));
          if (lockedMsrmntFig && (fig is vdPolyline))
          {
            m_DocCtrl.bbiAddNodeToPolyline.Enabled = true;
            m_DocCtrl.bbiDeleteNodeFromPolyline.Enabled = true;
            // Direction and offset side can only change on polylines that are part of a multiline,
            // either as the auxiliary figure or as one that has auxiliaries.
            m_DocCtrl.bbiChangeDirection__Polyline.Enabled = (AlcMultiline.FigIsAux(fig) ||
                                                        AlcMultiline.FigHasAux(fig));
            m_DocCtrl.bbiChangeOffsetSide__Polyline.Enabled = m_DocCtrl.bbiChangeDirection__Polyline.Enabled;
          }
          if (lockedMsrmntFig && fig.IsLine())
          {
            m_DocCtrl.bbiMsrmntFigure_CopyMove.Enabled = true;
            bool isOpenPL = ((fig is vdPolyline) && ((fig as vdPolyline).Flag == VdConstPlineFlag.PlFlagOPEN));
            // Moving a side needs more than one side and either a rectangle or an open polyline.
            // For example, a closed polyline with four sides cannot move a side, but an open one
            // can.
            m_DocCtrl.bbiMoveFigureSide.Enabled = (fig.SidesNo() > 1) && ((fig is vdRect) || isOpenPL);
            m_DocCtrl.bbiCopyFigureSide.Enabled = fig.HasSides();
            m_DocCtrl.bbiSplitMsrmntFigures.Enabled = true;
          }
          if (fig is vdMText)
            m_DocCtrl.bbiEditNote.Enabled = true;
          // Split and rebuild apply only to tables on the legends layer that carry the M2dTbl mark
          // "1".
          if ((fig is vdAlcTable) && (fig.Layer == vdDoc.GetLayer(SpecialLayers.Legends, true)))
          {
            m_DocCtrl.bbiSplitterHor__Table.Enabled = (fig.GetXPropStr("M2dTbl") == "1");
            m_DocCtrl.bbiRebuildTable.Enabled = m_DocCtrl.bbiSplitterHor__Table.Enabled;
          }

          m_FigureOnMouseInPopup = fig;
        }
      }
    }
    private void AddDeleteNode(vdPolyline pl, bool isAdd)
    {
      // Null figures, non-polylines and polylines outside measurement layers are ignored.
      if ((pl == null) || !pl.Layer.IsMeasurementLayer())
        return;
      if (isAdd)
        AddNodeToPolyline(pl);
      else
        DeleteNodeFromPolyline(pl);

      // update measurement labels for valid figure data
      vdSelection sel = new vdSelection();
      // A one-figure selection is built so the label sheet refreshes only this polyline's labels.
      sel.Add(pl);
      MlLabelSheet labelSheet = new MlLabelSheet(Proj);
      labelSheet.ModifySelectionLabels(sel);
    }

    private void ChangeOffsetSide(vdFigure fig)
    {
      AlcMultiline.ChangeOffsetSide(Proj, fig);
    }

    private void ChangeDirection(vdFigure fig)
    {
      AlcMultiline.ChangeDirection(Proj, fig);
    }

    private void SplitMsrmntFigures(vdFigure fig)
    {
      if (fig == null)
        return;
      try
      {
        // Calc is disabled before the layer check, so the early return still passes through
        // finally and re-enables it.
        DisableCalc();
        if (fig.Layer.MeasurementGID() == string.Empty)
          return;
        // The split runs for the whole measurement identified by the figure's layer GUID.
        SplitMsrmntFigures actionItem = new SplitMsrmntFigures(Proj, m_DocCtrl, new Guid(fig.Layer.MeasurementGID()));
        actionItem.Execute();
      }
      finally
      {
        EnableCalc();
      }
    }

    private void CopyMoveFigure(vdFigure sourceFig, gPoint pt, BarItem bi)
    {
      try
      {
        DisableCalc();
        // The clicked button picks the action type: side move, figure move, side copy, or figure
        // copy as the fallback. The document is redrawn only when the action reports success.
        if (FigureAction.DoAction(Proj,
          new FigureActionInfo
          {
            DocCtrl = m_DocCtrl,
            SourceFig = sourceFig,
            Pt = pt,
            ActionType = bi == m_DocCtrl.bbiMoveFigureSide ? FigureActionType.MoveFigSide :
                        bi == m_DocCtrl.bbiMoveFigure ? FigureActionType.MoveFig :
                        bi == m_DocCtrl.bbiCopyFigureSide ? FigureActionType.CopyFigSide : FigureActionType.CopyFig
          }))
        {
          vdDoc.Redraw(true);
        }
      }
      finally
      {
        EnableCalc();
      }
    }

    public override void DeleteFigure(vdFigure fig, ActionsList actionsList)
    {
      // The layer is read before deletion, because it is passed to the action list after the
      // figure is gone.
      vdLayer layer = fig.Layer;
      
      // The delete action is created before AlcMultiline.DeleteFig, so it can capture the figure
      // while it still exists.
      IAction drawingItem = ActionsList.CreateAction(typeof(DrngDeleteFigureAction), new DrngActionParams { ParentActionsList = actionsList, Proj = Proj, Fig = fig, DocId = new Guid(m_DocCtrl.SheetGID) });

      AlcMultiline.DeleteFig(fig);

      drawingItem.Actions.Add(drawingItem, layer, false);
    }
    public override void DeleteMsrmntFigures(KeyValuePair<vdLayer, List<vdFigure>> msrmntFigs, ActionsList actionsList)
    {
      // Every figure in the group belongs to the measurement on the key layer. One action covers
      // them all, and a single Calc2d runs after all the deletions.
      Msrmnt2d info = exnExtensions.GetMeasurement(msrmntFigs.Key, m_DocCtrl.OperationId, Proj) as Msrmnt2d;

      IAction drawingItem = ActionsList.CreateAction(typeof(MsrmntDeleteFiguresAction), new MsrmntActionParams { ParentActionsList = actionsList, Info = info });

      foreach (vdFigure fig in msrmntFigs.Value)
        AlcMultiline.DeleteFig(fig);
      Msrmnt2d.Calc2d(info, true, false, true, true, drawingItem);
    }
    private void AnalyzeMeasurementsInRegions(string fname)
    {
      // Background rendering is cancelled first so it does not run alongside the region analysis.
      HostServices.Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.BackgroundRenderingCanceled, Proj.ProjGID, null));
      String layers = "";
      MeasurementsToXLS mXLS = new MeasurementsToXLS(Proj, fname, true);
      // The images form opens only when AnalyzeRegions reports success for this sheet and its
      // visible layers.
      if (mXLS.AnalyzeRegions(m_DocCtrl.SheetGID, vdDoc.GetVisibleLayers(ref layers)))
      {
        using (MeasurementsImagesFrm f = new MeasurementsImagesFrm(Proj, mXLS))
          f.ShowDialog();
      }
    }

    private void DefineRegion()
    {
      vdDocument doc = vdDoc;
      try
      {
        m_DocCtrl.SetToolTip(ResourceMngr.GetStrRsrc("DefineRegion"));
        m_DocCtrl.SetAuxAction(true);
        // The rectangle drawn next lands on the Regions special layer, which is created if
        // missing.
        m_DocCtrl.SetActiveLayer(doc.GetLayer(SpecialLayers.Regions, true));
        doc.CommandAction.CmdRect(null, null);
        // The document is saved whether or not a rectangle was drawn; the tooltip and auxiliary
        // mode are restored in finally.
        m_DocCtrl.SaveDoc();
      }
      finally
      {
        m_DocCtrl.ResetToolTip();
        m_DocCtrl.SetAuxAction(false);
      }
    }

    private List<vdFigure> CollectFiguresToDuplicate(vdSelection sourceSel)
    {
      List<vdFigure> collFigures = new List<vdFigure>();
      foreach (vdFigure fig in sourceSel)
      {
        // Deleted figures, and figures on neither a measurement layer nor the notes layer, are
        // dropped. Only the remaining figures are cloned.
        if (fig.Deleted)
          continue;
        // Collect only measurement figures and notes
        if (!(fig.Layer.IsMeasurementLayer() || fig.Layer.LayerIs(SpecialLayers.Notes)))
          continue;
        collFigures.Add(fig);
      }

      return collFigures;
    }

    private void DuplicateSelection()
    {
      vdSelection sourceSel = new vdSelection();
      // The grips are copied into a new selection, so clearing the document selection below does
      // not empty this list.
      sourceSel.AddRange(exnExtensions.GetGripsCollection(vdDoc, false));
      if (sourceSel.Count == 0)
        return;

      List<vdFigure> collFigures = CollectFiguresToDuplicate(sourceSel);
      Dictionary<vdLayer, IAction> gridLinesInfos = new Dictionary<vdLayer, IAction>();

      bool added = false;
      // All placements are collected in one child actions list, which is added to the parent at
      // the end as a single undo entry.
      ActionsList actionsList = new DuplicateFiguresActionsList(m_DocCtrl.ActionsList);
      try
      {
        exnExtensions.SelectFigure(vdDoc, null);
        // Highlight all previously selected figures
        foreach (vdFigure fig in sourceSel)
          exnExtensions.SetHighlight(fig, true, false);

        // StartRecording(true) is paired with StopRecording(true) in the outer finally, which runs
        // on every exit, including when no base point is given.
        StartRecording(true);
        m_ControlTooltipInEvent = false;
        // The base point for all placements. If the user cancels here, nothing was added and the
        // finally block only restores the UI.
        gPoint offset = exnExtensions.GetTempPoint(vdDoc, ResourceMngr.GetStrRsrc("FromPoint"));
        if (offset == null)
          return;

        vdDoc.ToolTipText = ResourceMngr.GetStrRsrc("ToPoint");

        bool res;
        // Each pass places one more full copy of the collected figures. The loop ends only when
        // the user cancels the move, through the return inside.
        while (true)
        {
          vdSelection AddedItems = new vdSelection();
          foreach (vdFigure fig in collFigures)
            AddedItems.Add(fig.Clone(vdDoc) as vdFigure);     // Add clone to selection

          res = true;
          try
          {
            DisableCalc();
            m_DocCtrl.SetAuxAction(true);
            // CmdMove lets the user drag the clones from the base point. If it returns false the
            // user cancelled, and the return leaves the loop through both finally blocks.
            if (!(res = vdDoc.CommandAction.CmdMove(AddedItems, offset, null)))
              return;
          }
          finally
          {
            m_DocCtrl.SetAuxAction(false);
            if (res)
            {
              foreach (vdFigure fig in AddedItems)
              {
                // A figure with no measurement GUID on its layer, in practice a note, gets its own
                // duplicate action. Measurement figures share one duplicate action per layer,
                // created on the first clone seen for that layer.
                bool isDrawingFig = string.IsNullOrEmpty(fig.Layer.MeasurementGID());
                IAction gridLinesFigActionItem = null;
                IAction drawingItem = null;
                if (isDrawingFig)
                  drawingItem = ActionsList.CreateAction(typeof(DrngDuplicateFigureAction),
                          new DrngActionParams { ParentActionsList = actionsList, Proj = Proj, Fig = fig, DocId = new Guid(m_DocCtrl.SheetGID) });
                else
                {
                  if (!gridLinesInfos.TryGetValue(fig.Layer, out gridLinesFigActionItem))
                  {
                    Msrmnt2d info = exnExtensions.GetMeasurement(fig.Layer, m_DocCtrl.OperationId, Proj) as Msrmnt2d;
                    gridLinesFigActionItem = ActionsList.CreateAction(typeof(Msrmnt2dDuplicateFiguresAction), new MsrmntActionParams { ParentActionsList = actionsList, Info = info });
                    gridLinesInfos.Add(fig.Layer, gridLinesFigActionItem);
                  }
                }

                vdDoc.ActiveLayOut.Entities.AddItem(fig);
                // Clones that own auxiliary multiline figures have them cleared and re-expanded,
                // so the copy gets its own auxiliaries instead of sharing the source's.
                if (AlcMultiline.FigHasAux(fig))
                {
                  AlcMultiline.ClearFig(fig);
                  Measurements.OperationsMode2d.Actions.AlcMultilineAction.DoExpand(Proj, null, fig);
                }
                if (drawingItem != null)
                  drawingItem.Actions.Add(drawingItem, fig.Layer, false);
              }
              added = true;
            }
            // Calc is re-enabled whether the move succeeded or not. The temporary selection is
            // then emptied of its clones; the clones themselves stay in the layout.
            EnableCalc();
            exnExtensions.RemoveAllElements(AddedItems);
          }
        }
      }
      finally
      {
        vdDoc.ToolTipText = "";
        m_ControlTooltipInEvent = true;
        StopRecording(true);
        // The source figures were highlighted at the start to show what is being copied, and are
        // unhighlighted on every exit.
        foreach (vdFigure fig in sourceSel)
          exnExtensions.SetHighlight(fig, false, false);

        try
        {
          NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.BackgroundRendering,
            Proj.ProjGID, "START"));
          // Recalculation, save and undo registration happen only if at least one placement
          // succeeded. Each touched measurement is recalculated once, with its layer's duplicate
          // action.
          if (added)
          {
            foreach (KeyValuePair<vdLayer, IAction> item in gridLinesInfos)
            {
              Msrmnt2d.Calc2d(exnExtensions.GetMeasurement(item.Key, m_DocCtrl.OperationId, Proj) as Msrmnt2d, true, true, true, true, item.Value);
            }

            m_DocCtrl.SaveDoc();
            actionsList.ParentActionsList.Add(actionsList, null);
          }
        }
        finally
        {
          // The END notification pairs with START in this inner finally, so it is sent even if
          // recalculation or saving throws.
          NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.BackgroundRendering,
            Proj.ProjGID, "END"));
        }

        exnExtensions.SelectFigure(vdDoc, null);
        vdDoc.ClearEraseItems();
        m_DocCtrl.DocDraw(false);
      }
    }

    private void EditFigData(vdFigure fig)
    {
      // Empty figure data means there is nothing to edit and no form opens.
      String figData = Msrmnt2d.GetFigureData(m_DocCtrl.OperationId, Proj, fig, true);
      if (string.IsNullOrEmpty(figData))
        return;
      bool res = false;
      Msrmnt2d info = MsrmntBase.LoadMeasurement(m_DocCtrl.OperationId, Proj, new Guid(fig.Layer.MeasurementGID()), MsrmntClassType.Msrmnt2d, vdDoc) as Msrmnt2d;
      // The action item is created before a form changes the figure, so Calc2d can record the edit
      // for undo.
      IAction actionItem = ActionsList.CreateAction(typeof(Msrmnt2dEditFigureDataAction), new MsrmntActionParams { Info = info, ParentActionsList = m_DocCtrl.ActionsList });
      if (fig is vdPolyline)
      {
        // For Alc-type measurements, the figure's instance number (FigMINo, default 0) gives the
        // job type. Rebar, drawn-section and parametric instances use the parameter form; all
        // others use the node form.
        if (info.MSRMNTType == (int)MsrmntDef.Alc)
        {
          int instNo = ilLIB.ToInt(fig.GetXPropStr("FigMINo"), 0);
          switch (info.MIJobType(instNo))
          {
            case MsrmntDef.MsrmntElementJobType.Rebar:
            case MsrmntDef.MsrmntElementJobType.DrawnSection:
            case MsrmntDef.MsrmntElementJobType.Parametric:
              res = MsrmntFigDataParamFrm.EditFigureData(info, m_DocCtrl, fig);
              break;
            default:
              res = MsrmntFigDataNodesFrm.EditFigureData(info, m_DocCtrl, fig as vdPolyline); break;
          }

        }
        else
        {
          // For other polylines, figure data with a Length token opens the segment-length form;
          // otherwise the node form opens.
          if (ilLIB.ReadToken("Length", figData, ";") != "")
            res = MsrmntFigDataLineSegmentsFrm.EditFigureData(info, m_DocCtrl, fig);
          else
            res = MsrmntFigDataNodesFrm.EditFigureData(info, m_DocCtrl, fig as vdPolyline);
        }
      }
      else
      if (fig is vdLine)
      {
        // A line with a Height parameter opens the parameter form, otherwise the segment form.
        if (fig.FigDataParam("Height") != "")
          res = MsrmntFigDataParamFrm.EditFigureData(info, m_DocCtrl, fig);
        else
          res = MsrmntFigDataLineSegmentsFrm.EditFigureData(info, m_DocCtrl, fig);

      }
      else
      if ((fig is vdCircle) || (fig is vdRect) || (fig is vdEllipse))
      {
        // Circles, rectangles and ellipses are editable only when they have a Height parameter.
        // Without one, res stays false and nothing is recalculated.
        if (fig.FigDataParam("Height") != "")
          res = MsrmntFigDataParamFrm.EditFigureData(info, m_DocCtrl, fig);
      }
      else
      if (fig is vdInsert)
      {
        res = MsrmntFigDataParamFrm.EditFigureData(info, m_DocCtrl, fig);
      }

      // Recalculation runs only when the form reports a change.
      if (res)
      {
        Msrmnt2d.Calc2d(info, true, true, true, true, actionItem);
      }
    }

    protected override void UpdateFigureOnNodeChange(vdPolyline pl, int nodeNo, bool isAdd)
    {
      // The polyline's stored node data is updated for the added or removed node first. Then its
      // measurement is recalculated with no action item.
      ObroRel.Msrmnts2d.PolylineNodes.UpdateNodeData(m_DocCtrl.OperationId, Proj, pl, nodeNo, isAdd);
      Msrmnt2d.Calc2d(exnExtensions.GetMeasurement(pl.Layer, m_DocCtrl.OperationId, Proj) as Msrmnt2d, true, true, false, true, null);
    }

    private void EditMeasurement(vdFigure fig)
    {
      if ((fig == null) || !fig.Layer.IsMeasurementLayer())
        return;
      // Opening the measurement dialog is requested through a notification whose payload carries
      // the measurement GUID and the figure's instance number, 0 when FigMINo is absent.
      HostServices.Notifications.NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.LaunchMeasurementDlg, Proj.ProjGID,
        string.Format("MeasurementGid={0};InstanceNo={1}", fig.Layer.MeasurementGID(), ilLIB.ToInt(fig.GetXPropStr("FigMINo"), 0))));
    }

    private void EditHyperlink(vdFigure fig)
    {
      // Figures whose layer has no measurement GUID are ignored.
      Guid msrmntId = ilLIB.GetGuid(fig.Layer.MeasurementGID());
      if (msrmntId == Guid.Empty)
        return;
      // The current link pre-fills the input box and is stored back only if the input is
      // confirmed.
      object description = Proj.GetMsrmntHyperlink(msrmntId);
      if (InputValueFrm.GetValue(ResourceMngr.GetStrRsrc("EnterHyperlink"), ResourceMngr.GetStrRsrc("Hyperlink"), "H", false, 400, ref description))
        Proj.StoreMsrmntHyperlink(msrmntId, description.ToString());
    }

    private void UpdateNote(vdMText note, string noteText, double textHeight, Color TextColor)
    {
      // Text that is blank after trimming changes nothing, and no new note is placed.
      if (noteText.Trim() == "")
        return;
      // A null note means a new one: the user picks an insertion point, and cancelling returns
      // without creating anything. Auxiliary mode, buttons and tooltip are restored in finally
      // either way.
      if (note == null)
      {
        gPoint pt = null;
        try
        {
          m_DocCtrl.SetAuxAction(true);
          m_DocCtrl.SetButtons();
          m_DocCtrl.SetToolTip(ResourceMngr.GetStrRsrc("InsertionPoint"));
          pt = GetTempPoint();
          if (pt == null)
            return;
        }
        finally
        {
          m_DocCtrl.SetAuxAction(false);
          m_DocCtrl.SetButtons();
          m_DocCtrl.ResetToolTip();
        }
        note = new vdMText();
        // The new text is set up with the document's defaults on the Notes layer before being
        // added to the model entities.
        note.SetUnRegisterDocument(vdDoc);
        note.setDocumentDefaults();
        note.Layer = vdDoc.GetLayer(SpecialLayers.Notes, true);
        note.InsertionPoint = new gPoint(pt);

        vdDoc.Model.Entities.AddItem(note);
      }
      else
        note.BoxWidth = 0;
      note.TextString = noteText.Trim();
      note.Height = textHeight;
      note.PenColor = new VectorDraw.Professional.vdObjects.vdColor(TextColor);
      note.Update();
      m_DocCtrl.SaveDoc();
      m_DocCtrl.DocDraw(false);
    }

    private void EditNote(vdMText txt)
    {
      if (txt == null)
        return;
      using (EditDrawingNoteFrm f = new EditDrawingNoteFrm(m_DocCtrl.OperationId, txt))
      {
        if (f.ShowDialog() != DialogResult.OK)
          return;
        UpdateNote(txt, f.Note, f.TextHeight, f.TextColor);
      }
    }

    public override bool GetLength(ref double r)
    {
      return m_PerformMeasurement.GetLength(ref r);
    }
    public override void LabelSearch()
    {
      Object label = null;
      // A cancelled or blank entry ends the search.
      if (!InputValueFrm.GetValue(ResourceMngr.GetStrRsrc("EnterLabel"), ResourceMngr.GetStrRsrc("Label"), "S", false, -1, ref label))
        return;
      if ((label == null) || string.IsNullOrEmpty(label.ToString().Trim()))
        return;

      String strToFind = label.ToString();
      vdInsert fig = null;

      Cursor currentCursor = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        // Searches only inserts on non-frozen layers that have a label type above 0. Captions are
        // compared case-insensitively, and the first match wins.
        vdDoc.ClearEraseItems();
        foreach (vdFigure fig2 in vdDoc.ActiveLayOut.Entities)
        {
          if (fig2.Layer.IsFrozen())
            continue;

          if ((fig2 is vdInsert) && fig2.GetMsrmntXPropInt(MsrmntXPropsEnum.LabelType) > 0)
            if (String.Compare(strToFind, fig2.GetMsrmntXPropStr(MsrmntXPropsEnum.LabelCaption), true) == 0)
            {
              fig = fig2 as vdInsert;
              break;
            }
        }
      }
      finally
      {
        // The wait cursor is restored even if the scan throws.
        Cursor.Current = currentCursor;
      }

      // A failed search shows a message; a found label is zoomed to.
      if (fig == null)
        ilLIB.MsgBoxRsrc("LabelNotFound");
      else
        ZoomOnLabel(fig);
    }

    public override void ZoomOnLabel(vdInsert label)
    {
      if (label == null)
        return;
      // Zooms to the label's bounding box with margin 10; ZoomOnMsrmnt below uses 0.2.
      vdDoc.ZoomOnBox(label.BoundingBox, 10);
    }
    public override void ZoomOnMsrmnt(Guid msrmntId)
    {
      if (msrmntId == Guid.Empty)
        return;
      vdLayer layer = Proj.ProjGlobals.GetMeasurementLayer(vdDoc, msrmntId.ToString());
      // The layer is unfrozen first so its objects can be seen when zoomed to. The box spans all
      // objects that refer to the layer.
      layer.SetFrozen(false, false, false);
      Box box = layer.GetReferenceObjects().GetBoundingBox(true, true);
      vdDoc.ZoomOnBox(box, 0.2);
    }
    public override bool EditMeasurement(String flag, ActionsList actionsList = null)
    {
      return m_PerformMeasurement.EditMsrmnt(flag, actionsList);
    }
    public override void ContinueMeasurement(bool IsPlus, Guid msrmntId)
    {
      // The layer found for the GUID must be a measurement layer, otherwise a not-found message is
      // shown.
      vdLayer layer = Proj.ProjGlobals.GetMeasurementLayer(vdDoc, msrmntId.ToString());
      if (!layer.IsMeasurementLayer())
      {
        ilLIB.MsgBoxRsrc("MeasurementNotFound");
        return;
      }
      m_DocCtrl.SetActiveLayer(layer);
      // The layer becomes active and a continue action runs on it. IsPlus gives direction 1,
      // otherwise -1.
      m_PerformMeasurement.DoMeasurement(typeof(Msrmnt2dContinueAction), 0, "", layer, Guid.Empty.ToString(), (IsPlus ? 1 : -1));
    }
    public override MsrmntBase AddMeasurement(int msrmntType, Guid msrmntSpecId, Guid msrmntParentId, string msrmntDescr = "")
    {
      // Starts a new-measurement action of the given type, passing the spec GUID as a string. It
      // returns null, so callers receive no measurement object.
      m_PerformMeasurement.DoMeasurement(typeof(Msrmnt2dNewAction), msrmntType, "", null, msrmntSpecId.ToString(), 1);
      return null;
    }

    public override void EnableButtons(DrawingOperationMode dom, bool enable)
    {
      vdSelection sel = exnExtensions.GetGripsCollection(vdDoc, false);
      // Each button keeps its current enabled state and is further limited by a non-empty
      // selection. This method can only disable these buttons, never enable them.
      bool selectionIsNotEmpty = sel.Count > 0;
      m_DocCtrl.bbiDeleteX__Selected.Enabled = m_DocCtrl.bbiDeleteX__Selected.Enabled && selectionIsNotEmpty;
      m_DocCtrl.bbiDuplicate__Selection.Enabled = m_DocCtrl.bbiDuplicate__Selection.Enabled && selectionIsNotEmpty;
      m_DocCtrl.bbiMove__Selection.Enabled = m_DocCtrl.bbiMove__Selection.Enabled && selectionIsNotEmpty;
      bool bRotate = m_DocCtrl.bbiRotate.Enabled && selectionIsNotEmpty;
      m_DocCtrl.bbiRotate.Enabled = bRotate;
      m_DocCtrl.bbiRotate__Selection.Enabled = bRotate;
      m_DocCtrl.bbiRotate_Anticlockwise90.Enabled = bRotate;
      m_DocCtrl.bbiRotate_Clockwise90.Enabled = bRotate;
      // Labelling also needs a Pro or Trial license, and clearing labels follows the labelling
      // button.
      m_DocCtrl.bbiLabelFigures.Enabled = m_DocCtrl.bbiLabelFigures.Enabled && (LicenseController.IsExnPro
                                                    || LicenseController.IsExnTrial);
      m_DocCtrl.bbiClearLabels.Enabled = m_DocCtrl.bbiLabelFigures.Enabled;
    }

    public override bool InMeasurement
    {
      get
      {
        return m_PerformMeasurement.InMeasurement;
      }
    }
    /// <summary>
    /// Reports whether a property change on a figure affects its measurement geometry. The figure's
    /// type index selects a ValidProps list, and the property name is matched against it
    /// case-insensitively.
    /// </summary>
    public override bool FigIsModified(vdFigure fig, string propertyName)
    {
      if (fig == null)
        return (false);
      int type = (-1);
      // An arc is tested before a circle, so a figure that passes both tests uses the arc list.
      // Figures of any other type are never treated as modified.
      if (fig is vdPolyline)
        type = 0;
      else if (fig is vdLine)
        type = 1;
      else if (fig is vdArc)
        type = 2;
      else if (fig is vdEllipse)
        type = 3;
      else if (fig is vdCircle)
        type = 4;
      else if (fig is vdRect)
        type = 5;
      else if (fig is vdInsert)
        type = 6;
      else
        return (false);
      // Wrapping both sides in semicolons matches whole names only. For a vdLine and "endpoint",
      // ";StartPoint;EndPoint;" contains ";endpoint;", giving true, while "Point" is not found.
      return ((";" + ValidProps[type] + ";").IndexOf(";" + propertyName + ";", StringComparison.InvariantCultureIgnoreCase) >= 0);
    }

    private bool IsParamFig(vdFigure fig, ref String pname, ref int miNo)
    {
      // Only dimensions tagged with a ParamFig XProp count. The tag is read up to "_" into the
      // parameter name, and what remains is converted to the instance number.
      if (!(fig is vdDimension))
        return (false);
      string ffl = fig.GetXPropStr("ParamFig");
      if (ffl == "")
        return (false);
      pname = ilStandardLIB.StrUpToToken(ref ffl, "_");
      miNo = ffl.ToIntegerV2();
      vdDimension dim = fig as vdDimension;
      // The dimension text is rewritten with its length adjusted through AdjustMeasurement. This
      // happens as a side effect whenever the figure is recognised.
      double dimDimLength = exnExtensions.AdjustMeasurement(vdDoc, dim.DimLength, Proj);
      dim.dimText = string.Format("{0}", dimDimLength.ToString());
      return (true);
    }

    /// <summary>
    /// Draws area hatch.
    /// </summary>
    public void DrawMeasuredRegion()
    {
      using (MeasuredRegionFrm f = new MeasuredRegionFrm(m_DocCtrl.OperationId))
      {
        f.MeasuredRegionColor = m_DocCtrl.DocAL.PenColor.SystemColor;
        f.MeasuredRegionDescr = ResourceMngr.GetStrRsrc("AreaDescription");
        // Cancelling the colour and description dialog draws nothing.
        if (f.ShowDialog() == DialogResult.Cancel)
          return;
        try
        {
          vdDocument doc = this.vdDoc;
          this.m_DocCtrl.SetAuxAction(true);
          // The region polyline is drawn on the MeasuredRegions special layer, with auxiliary mode
          // on until the outer finally.
          this.m_DocCtrl.SetActiveLayer(doc.GetLayer(SpecialLayers.MeasuredRegions, true));
          try
          {
            // The document pen colour is changed to the chosen colour and stays that way after the
            // method returns.
            m_DocCtrl.DocAL.PenColor = new vdColor(f.MeasuredRegionColor);
            // Area hatch is on only while the polyline is drawn. ResetAreaHatch in finally turns
            // it off even if drawing throws.
            m_PerformMeasurement.SetAreaHatch(new vdColor(f.MeasuredRegionColor));
            vdPolyline pl = m_PerformMeasurement.GetPolyline(false);
            if (pl != null)
            {
              pl.PenColor = new vdColor(m_DocCtrl.DocAL.PenColor.SystemColor);
              // The region outline is always closed, whatever the user drew.
              pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
              pl.Update();
              pl.AddToDoc(doc);
              vdText txt = new vdText();

              txt.SetUnRegisterDocument(doc);
              txt.setDocumentDefaults();
              // The description text is centred on the polyline's bounding box.
              txt.InsertionPoint = new VectorDraw.Geometry.gPoint(pl.BoundingBox.MidPoint);
              txt.Style = doc.alcMeasuredAreaTextStyle();
              txt.TextString = f.MeasuredRegionDescr;
              txt.PenColor = new vdColor(Color.Blue);
              doc.ActiveLayOut.Entities.AddItem(txt);
              // Each ChangeOrder call repositions one entity in turn, text, polyline and then main
              // drawing; that sequence sets their final stacking relative to one another.
              doc.ActiveLayOut.Entities.ChangeOrder(txt, true);
              doc.ActiveLayOut.Entities.ChangeOrder(pl, true);
              doc.ActiveLayOut.Entities.ChangeOrder(doc.MainDrawing(), true);

              // The polyline and its text store each other's handles. AlterMeasuredRegion follows
              // these handles to reach the pair from either one.
              pl.SetXProp("MeasuredRegionTextHandle", txt.Handle.Value);
              txt.SetXProp("MeasuredRegionPolylineHandle", pl.Handle.Value);
              m_DocCtrl.DocDraw(false);
            }
          }
          finally
          {
            m_PerformMeasurement.ResetAreaHatch();
          }
          m_DocCtrl.SaveDoc();
        }
        finally
        {
          m_DocCtrl.SetAuxAction(false);
        }
      }
    }
    private bool AlterMeasuredRegion(vdObject obj)
    {
      vdPolyline pl = null;
      vdText txt = null;
      // Starting from either a region polyline or its text, the partner is found through the
      // stored handle. An empty handle leaves the partner null.
      if (obj is vdPolyline)
      {
        pl = obj as vdPolyline;
        string txth = exnExtensions.GetXPropStr(pl, "MeasuredRegionTextHandle");
        if (txth != "")
          txt = vdDoc.FindFromHandle(new vdHandle(Convert.ToUInt64(txth)), typeof(vdText)) as vdText;
      }
      else
        if (obj is vdText)
      {
        txt = obj as vdText;
        string plh = exnExtensions.GetXPropStr(txt, "MeasuredRegionPolylineHandle");
        if (plh != "")
          pl = vdDoc.FindFromHandle(new vdHandle(Convert.ToUInt64(plh)), typeof(vdPolyline)) as vdPolyline;
      }
      // Anything that is not a complete region pair returns false. A found pair returns true even
      // if the dialog is cancelled.
      if ((pl == null) || (txt == null))
        return (false);
      using (MeasuredRegionFrm f = new MeasuredRegionFrm(m_DocCtrl.OperationId))
      {
        f.MeasuredRegionColor = pl.PenColor.SystemColor;
        f.MeasuredRegionDescr = txt.TextString;
        if (f.ShowDialog() == DialogResult.OK)
        {
          pl.PenColor = new vdColor(f.MeasuredRegionColor);
          // The hatch fill takes the new pen colour, so the outline and the fill stay the same
          // colour.
          pl.HatchProperties.FillColor.CopyFrom(pl.PenColor);
          pl.UpdateEx();

          txt.Invalidate();
          txt.TextString = f.MeasuredRegionDescr;
          txt.UpdateEx();

          m_DocCtrl.DocDraw(false);
          m_DocCtrl.SaveDoc();
        }
      }
      return (true);
    }
    private bool ClickOnTable()
    {
      // The world mouse point is converted to pixels, because picking uses a pixel point and the
      // pick size.
      gPoint op = vdDoc.ActiveLayOut.OverAllActiveAction.MouseLocation;
      if (op != null)
      {
        gPoint p1                                       = vdDoc.World2PixelMatrix.Transform(op);
        System.Drawing.Point p                          = new System.Drawing.Point((int)p1.x, (int)p1.y);
        vdArray<vdFigure> figs                          = null;
        vdArray<VectorDraw.Geometry.Matrix> matrixCol   = null;
        vdDoc.ActiveLayOut.GetInnerEntitiesListFromPoint(vdDoc.ActiveLayOut.Entities, p, (int)vdDoc.GlobalRenderProperties.PickSize,
                                        out figs, out matrixCol, false);
        // Only a hit whose first entity is a table cell counts. Any such hit returns true, even
        // when no labelled figure is found, so the double-click never falls through to region
        // editing.
        if ((figs.Count == 0) || !(figs[0] is vdAlcCell))
          return (false);
        vdAlcCell cell                = figs[0] as vdAlcCell;
        // The cell's XProps give the label's layer figure id and its measurement GUID. The label
        // insert in turn stores the id of the figure it labels, which is selected if found.
        ulong labelId                 = ilLIB.ToULong(cell.GetXPropStr("M2dTblLabelId"), 0);
        Guid msrmntId                 = ilLIB.GetGuid(cell.GetXPropStr("M2dTblLabelMsrmntId").ToString());
        vdLayer msrmntLayer           = exnExtensions.GetLayerOnXProp(vdDoc, "MSRMNTGID", msrmntId.ToString());
        vdInsert label                = null;
        if ((msrmntLayer != null) && (labelId > 0) &&
            ((label = exnExtensions.GetFigByLrFigId(msrmntLayer, labelId) as vdInsert) != null))
        {
          ulong figId = label.GetMsrmntXPropLong(MsrmntXPropsEnum.LabelFigId);
          vdFigure fig = null;
          if ((figId > 0) && ((fig = exnExtensions.GetFigByLrFigId(msrmntLayer, figId)) != null))
            FocusFigure(fig);
        }
        return (true);
      }
      else
        return (false);
    }

    private bool FocusFigure(vdFigure fig)
    {
      // The figure replaces the current selection. The view is re-centred on it only when it lies
      // outside the visible area.
      exnExtensions.ClearSelection(vdDoc);
      exnExtensions.AddToSelection(fig);
      if (!exnExtensions.InVisibleArea(fig))
        vdDoc.ActiveLayOut.ViewCenter = new gPoint(fig.BoundingBox.MidPoint);
      m_DocCtrl.DocDraw(false);
      return (true);
    }
    #endregion

    #region Properties

    /// <summary>
    /// One entry per figure type index, in the order of the *ValidProps constants. Each is a
    /// semicolon-separated list of the properties whose change triggers recalculation.
    /// </summary>
    public static String[] ValidProps = new String[]
    {
      "VertexList",
      "StartPoint;EndPoint",
      "Radius;StartAngle;EndAngle;Center",
      "MajorLength;MinorLength;Center",
      "Radius;Center",
      "Height;Width;InsertionPoint",
      "InsertionPoint"
    };
    #endregion
  }
}
