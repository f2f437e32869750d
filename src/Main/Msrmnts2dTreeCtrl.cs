/*
 * Shows a project's 2D measurements as a DevExpress tree of sections, drawings, sheets and
 * measurements, bound to the project's measurement tree nodes and sorted by position. Nearly every
 * decision reads the node type column of the focused or drawn node. Toolbar and popup commands
 * share one click handler. Most commands first open the owning sheet through GoToSheet and
 * HandleTreeClick, then act on the current document controller. Visible checkboxes, cell painting
 * and button states follow the sheet that is currently open. Project view notifications keep the
 * tree in step with measurement edits, deletions, visibility changes and focus requests.
 */
using HostServices;
using HostServices.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using DevExpress.Data;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using ILVSLib;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using ILStandardLIB;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Project;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Project.PanelControls.Actions;

namespace ObroRel.Main
{
  public class Msrmnts2dTreeCtrl : MainTreeCtrl, INotificationClient
  {
    /// <summary>
    /// Columns are bound by FieldName to the tree node data; node type, id and parent id carry the
    /// structure, and every behaviour below branches on the node type value.
    /// </summary>
    protected TreeListColumn tlcDescr;
    protected TreeListColumn tlcValue;
    protected TreeListColumn tlcClr;
    protected TreeListColumn tlcVisible;
    protected TreeListColumn tlcNodeType;
    protected TreeListColumn tlcParentId;
    protected TreeListColumn tlcMsrmntType;
    protected TreeListColumn tlcUnit;
    protected TreeListColumn tlcCategId;
    protected TreeListColumn tlcCount;
    protected TreeListColumn tlcLength;
    protected TreeListColumn tlcArea;
    protected TreeListColumn tlcVolume;
    protected TreeListColumn tlcExpression;
    protected TreeListColumn tlcComments;
    protected TreeListColumn tlcId;
    /// <summary>
    /// Position column; UpdateTree sorts ascending on it, and it is hidden from the customization
    /// form.
    /// </summary>
    private TreeListColumn tlcPos;
    protected TreeListColumn tlcLabel;

    /// <summary>
    /// Both names join the control prefix with the measurements panel id, so the tree and the split
    /// container use one key.
    /// </summary>
    protected override String TreeAuxName { get { return ilStandardLIB.CtrlAuxName + ObroRel.Project.ProjectPanel.dpMsrmnts.ToString(); } }
    protected override String SccAuxName { get { return ilStandardLIB.CtrlAuxName + ObroRel.Project.ProjectPanel.dpMsrmnts.ToString(); } }
    protected override String LayoutVersion { get { return "04CA9527-6837-4903-976C-7B9AA3F019FB"; } }

    /// <summary>
    /// Loads the measurement as a 2D measurement and makes it visible, then shows the item
    /// assignment dialog. The measurement is saved only when the dialog returns OK. The save
    /// carries an edit action only when a document control is open; otherwise the action is null.
    /// Visibility is set again after the save, which raises a notification.
    /// </summary>
    public static void AssignMsrmntToItems(Guid operationId, ObroRel.Main.MainTreeCtrl mainTreeCtrl, Guid msrmntId)
    {
      Msrmnt2d _2dMsrmnt = MsrmntBase.LoadMeasurement(operationId, mainTreeCtrl.Proj, msrmntId, MsrmntClassType.mctMsrmnt2d, null, null, null) as Msrmnt2d;
      mainTreeCtrl.SetMsrmntVisibility(_2dMsrmnt.MSRMNTGID.ToString(), true);

      using (var frm = new ObroRel.MeasurementWPsFrm(operationId, mainTreeCtrl.Proj, _2dMsrmnt))
      {
        if (frm.ShowDialog() == DialogResult.OK)
        {
          var curDocCtrl = mainTreeCtrl.ProjUIController.CurDocCtrl;
          // The action joins the open document's action list, so it needs CurDocCtrl; without one
          // the save runs with no action.
          var editMeasurementAction = curDocCtrl != null ? ObroRel.Actions.Actions.ActionsList.CreateAction(typeof(ObroRel.Actions.Actions.MsrmntActions._2d.Msrmnt2dEditWBSAction),
            new MsrmntActionParams() { Info = _2dMsrmnt, ParentActionsList = curDocCtrl.ActionsList }) : null;
          _2dMsrmnt.Save(new MsrmntSaveParams() { NotifyAfterSave = true, Action = editMeasurementAction });
          mainTreeCtrl.SetMsrmntVisibility(_2dMsrmnt.MSRMNTGID.ToString(), true);
        }
      }
    }

    #region Constructors and disposal
    public Msrmnts2dTreeCtrl()
    {
      InitializeComponent();
    }
    
    public Msrmnts2dTreeCtrl(ProjectUIController projUIController) : base(projUIController)
    {
      InitializeComponent();
    }

    protected override void AfterLoad()
    {
      base.AfterLoad();
      // Only the first panel is kept visible after loading, matching the designer setting.
      this.sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
    }

    #endregion
    /// <summary>
    /// Registers the buttons, then builds the toolbar and popup from one list of links, so ids must
    /// match the switch in bb_ItemClick and the categories used by SetButtons.
    /// </summary>
    public override void AddButtons()
    {
      // Each button's Category names the condition SetButtons uses to enable it: project open,
      // sheet open, or focused node is a sheet or a measurement.
      var barButtons = new BarButton[]
      {
        new ObroRel.Utilities.BarButtonExn() { Id = 1, Item = ObroRel.Utilities.BarMngrItem.bbiFolderDrawing, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 2, Item = ObroRel.Utilities.BarMngrItem.bbiEdit__DrawingProperties, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 4, Item = ObroRel.Utilities.BarMngrItem.bbiOpenDocument__Sheet, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsSheet.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 6, Item = ObroRel.Utilities.BarMngrItem.bbiExportA__Measurements, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 7, Item = ObroRel.Utilities.BarMngrItem.bbiEdit2__Measurement, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 8, Item = ObroRel.Utilities.BarMngrItem.bbiSubMeasurements, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 9, Item = ObroRel.Utilities.BarMngrItem.bbiDuplicateMeasurement, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 10, Item = ObroRel.Utilities.BarMngrItem.bbiDeleteX__Measurement, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 11, Item = ObroRel.Utilities.BarMngrItem.bbiAdd__ContinuePositive, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 12, Item = ObroRel.Utilities.BarMngrItem.bbiSubtract__ContinueNegative, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 13, Item = ObroRel.Utilities.BarMngrItem.bbiCheckAll, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 14, Item = ObroRel.Utilities.BarMngrItem.bbiUnCheckAll, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 15, Item = ObroRel.Utilities.BarMngrItem.bbiCopy__Visible, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 16, Item = ObroRel.Utilities.BarMngrItem.bbiPaste__Measurements, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 17, Item = ObroRel.Utilities.BarMngrItem.bbiCalculate__Drawings, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString(), PaintStyle = bbPaintStyle.CaptionGlyph, Type = bbType.Check },
        new ObroRel.Utilities.BarButtonExn() { Id = 18, Item = ObroRel.Utilities.BarMngrItem.bbiSumVisibleMeasurements__Drawings, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString(), Caption = "Sum visible" },

        new ObroRel.Utilities.BarButtonExn() { Id = 19, Item = ObroRel.Utilities.BarMngrItem.bbiExpand__Tree, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 20, Item = ObroRel.Utilities.BarMngrItem.bbiCollapse__Tree, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 21, Item = ObroRel.Utilities.BarMngrItem.bbiAssignMeasurementToItems, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 22, Item = ObroRel.Utilities.BarMngrItem.bbiEditHyperlink, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString(), Caption = "Edit hyperlink" },
        new ObroRel.Utilities.BarButtonExn() { Id = 23, Item = ObroRel.Utilities.BarMngrItem.bbiHyperlink, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 24, Item = ObroRel.Utilities.BarMngrItem.bbiEditSelectedMsrmnts, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 25, Item = ObroRel.Utilities.BarMngrItem.bbiTest, Category = ObroRel.Utilities.BarMngrCateg.ProjectIsOpen.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 26, Item = ObroRel.Utilities.BarMngrItem.bbiZoom__OnMsrmnt, Category = ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new ObroRel.Utilities.BarButtonExn() { Id = 27, Item = ObroRel.Utilities.BarMngrItem.bbiPaste__MeasurementsDefinitions, Category = ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString() },
      };
      BarButton.AddToBarManager(this.bmMain, barButtons, new ItemClickEventHandler(bb_ItemClick));

      // Toolbar links in display order; a true second argument starts a new group, and button 18
      // is a sub-item under button 17.
      var barButtonLinks = new List<ButtonLink>()
      {
        new ButtonLink(1),
        new ButtonLink(2),
        new ButtonLink(4),
        new ButtonLink(6, true),
        new ButtonLink(7, true),
        new ButtonLink(8),
        new ButtonLink(9),
        new ButtonLink(10),
        new ButtonLink(11),
        new ButtonLink(12),
        new ButtonLink(13, true),
        new ButtonLink(14),
        new ButtonLink(15),
        new ButtonLink(16),
        new ButtonLink(17, true) { Items = new ButtonLink[] { new ButtonLink(18) } },
      };
      // Button 25 is added only in developer mode.
      if (ILVSLib.ilLIB.DevMode)
        barButtonLinks.Add(new ButtonLink(25));

      ButtonLink.AddToBar(this.bmMain.Bars["Tools"], barButtonLinks);

      // The popup reuses the toolbar list with more entries. Inserting 27 at 14, then 21 at 12,
      // then 24 at 13 gives the order 13, 14, 21, 24, 15, 16, 27, 17. The insert order matters
      // because each insert shifts later indexes.
      barButtonLinks.Insert(14, new ButtonLink() { ButtonId = 27 });
      barButtonLinks.Insert(12, new ButtonLink() { ButtonId = 21 });
      barButtonLinks.Insert(13, new ButtonLink() { ButtonId = 24 });
      // Set before expand and collapse are inserted, so in the popup the separator falls between
      // collapse (20) and the first original entry (button 1).
      barButtonLinks[0].BeginGroup = true;
      barButtonLinks.Insert(0, new ButtonLink() { ButtonId = 19 });
      barButtonLinks.Insert(1, new ButtonLink() { ButtonId = 20 });
      barButtonLinks.Add(new ButtonLink(22, true));
      barButtonLinks.Add(new ButtonLink(23));

      // At this point index 8 holds button 9, so zoom (26) sits between sub-measurements (8) and
      // duplicate (9).
      barButtonLinks.Insert(8, new ButtonLink() { ButtonId = 26 });
      ButtonLink.AddToPopup(this.ppMain, barButtonLinks);
    }

    /// <summary>
    /// Routes clicks by the button Id assigned in AddButtons. Measurement commands pass
    /// CurMsrmntId, which is Guid.Empty unless a measurement node is focused.
    /// </summary>
    private void bb_ItemClick(object sender, ItemClickEventArgs e)
    {
      switch (e.Item.Id)
      {
        case 1:
          var action = new EditDrawingsTreeAction(OperationId, Proj, Drawing.DrawingsTreeMode.dtmMsrmntSheets);
          action.PerformAction(null);
          break;
        case 2:
          EditDrawingProperties();
          break;
        case 4:
          GoToSheet(false);
          break;
        case 6:
          Export();
          break;
        case 7:
          EditMeasurement(CurMsrmntId());
          break;
        case 8:
          AnalyzeMeasurement();
          break;
        case 9:
          DuplicateMeasurement(CurMsrmntId());
          break;
        case 10:
          DeleteMeasurement(CurMsrmntId());
          break;
        case 11:
          ContinueMeasurement(true, CurMsrmntId());
          break;
        case 12:
          ContinueMeasurement(false, CurMsrmntId());
          break;
        case 13:
          SetMsrmntsSelection(true);
          break;
        case 14:
          SetMsrmntsSelection(false);
          break;
        case 15:
          ProjUIController.CopyVisible();
          break;
        case 16:
        case 27:
          // Buttons 16 and 27 share one paste call; the flag is true only for 27.
          ProjUIController.PasteMeasurements(e.Item.Id == 27);
          break;
        case 17:
          break;
        case 18:
          ProjUIController.SumVisibleMeasurements(Proj.Measurements, "MSRMNTValue");
          break;
        case 19:
          tlMain.ExpandAll();
          break;
        case 20:
          tlMain.CollapseAll();
          break;
        case 21:
          AssignMeasurementToItems();
          break;
        case 22:
          GetHyperlink();
          break;
        case 23:
          ILStandardLIB.ilStandardLIB.OpenUri(Proj.GetMsrmntHyperlink(CurMsrmntId()));
          break;
        case 24:
          EditMsrmnts();
          break;
        case 25:
          Test();
          break;
        case 26:
          ZoomOnMsrmnt(CurMsrmntId());
          break;
      }
    }

    /// <summary>
    /// Opens the measurement's sheet without requiring edit mode, then asks the current operation
    /// mode to zoom; an empty id or a failed open stops early.
    /// </summary>
    void ZoomOnMsrmnt(System.Guid msrmntId)
    {
      if (msrmntId == System.Guid.Empty)
        return;
      if (!GoToSheet(false))
        return;
      if (CurOperationModeBase != null)
        CurOperationModeBase.ZoomOnMsrmnt(msrmntId);
    }

    /// <summary>
    /// Requires the sheet in edit mode, then collects the ids of selected nodes whose node type
    /// value is 3 and writes them into a new two-sheet workbook, which is saved and opened.
    /// </summary>
    private void Test()
    {
      if (!GoToSheet(true))
        return;
      var xls = new XlsFile(true);
      xls.NewFile(2);
      var msrmntIds = new List<Guid>();
      foreach (TreeListNode node in tlMain.Selection)
        if (ilLIB.ToInt(node.GetValue(tlcNodeType), -1) == 3)
          msrmntIds.Add(new Guid(node.GetValue(tlcId).ToString()));
      Msrmnt2d.Test(xls, Proj, msrmntIds, ProjUIController.CurDocCtrl.vdDoc);
      String filename = @"c:\0_c\msrmnt2d.xlsx";
      try
      {
        xls.Save(filename);
      }
      catch (Exception ex)
      {
        MessageBox.Show("If xls open close (" + ex.Message + ")");
        xls.Save(filename);
      }
      ILVSLib.ilLIB.OpenFile(filename);
    }

    /// <summary>
    /// Maps the tree's columns to the roles the selection action needs, so it can read ids, sheet,
    /// type, description and label from each selected node.
    /// </summary>
    private List<ObroRel.Project.PanelControls.Msrmnts2d.Actions.Msrmnt2dActionInfo> GetSelectedMsrmnts()
    {
      var actionParams = new ObroRel.Project.PanelControls.Actions.SelectMsrmntsParams()
      {
        MsrmntIdClmn = this.tlcId,
        MsrmntParentId = this.tlMain.ParentFieldName,
        MsrmntTypeClmn = this.tlcMsrmntType,
        SheetIdClmn = this.tlcParentId,
        DescrClmn = this.tlcDescr,
        LabelClmn = this.tlcLabel,
        NodeTypeClmn = this.tlcNodeType,
      };
      var action = new ObroRel.Project.PanelControls.Msrmnts2d.Actions.Msrmnts2dTreeAction(Proj, this.tlMain);
      return action.Select2dMsrmnts(actionParams);
    }
    /// <summary>
    /// Converts the selected measurements and runs the bulk edit action on them.
    /// </summary>
    private void EditMsrmnts()
    {
      List<ObroRel.Project.PanelControls.Msrmnts2d.Actions.Msrmnt2dActionInfo> msrmnts = GetSelectedMsrmnts();
      var action = new ObroRel.Project.PanelControls.Msrmnts2d.Actions.Msrmnts2dEditAction(Proj, this.tlMain);
      action.DoExecute(action.ConvertList(msrmnts));
    }

    /// <summary>
    /// Shows the stored hyperlink in an input box and stores the new value only when the user
    /// confirms; nothing happens unless a measurement node is focused.
    /// </summary>
    private void GetHyperlink()
    {
      if (CurMsrmntId() == System.Guid.Empty)
        return;
      object hl = Proj.GetMsrmntHyperlink(CurMsrmntId());
      if (ILVSLib.InputValueFrm.GetValue(RsrcMngr.ResourceMngr.GetStrRsrc("EnterHyperlink"),
        RsrcMngr.ResourceMngr.GetStrRsrc("Hyperlink"), "H", false, 400, ref hl))
          Proj.StoreMsrmntHyperlink(CurMsrmntId(), hl.ToString());
    }

    /// <summary>
    /// Before the popup opens, the hyperlink item is hidden when the focused measurement has no
    /// link, and otherwise shows the link as its caption.
    /// </summary>
    protected override void BeforePopup()
    {
      var hl = Proj.GetMsrmntHyperlink(CurMsrmntId());
      var bbiHyperlink = GetButton("bbiHyperlink");
      bbiHyperlink.Visibility = String.IsNullOrEmpty(hl) ? BarItemVisibility.Never : BarItemVisibility.Always;
      bbiHyperlink.Caption = hl;
      bbiHyperlink.Enabled = true;
    }

    #region Action execution routines
    /// <summary>
    /// Nothing happens while a drawing operation is in progress or with no focused node. The action
    /// gets the drawing and sheet ids as "DrawingGID=...;SheetGID=..." built from the focused node.
    /// </summary>
    private void EditDrawingProperties()
    {
      if (ProjUIController.IsDrawing)
        return;
      if (tlMain.FocusedNode == null)
        return;
      string args = String.Format("DrawingGID={0};SheetGID={1}", CurDrawingId(tlMain.FocusedNode), CurSheetId(tlMain.FocusedNode));
      var action = new EditDrawingPropertiesAction(this.OperationId, Proj);
      action.PerformAction(args);
    }

    /// <summary>
    /// Export runs only if the controller agrees to project closing. A begin notification goes out
    /// first, and an extranet upload is requested only when the dialog reports export to CXN.
    /// </summary>
    private void Export()
    {
      if (!this.ProjUIController.OnProjectClosing())
        return;
      NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.pdncProjectExportBegin, Proj.ProjGID));
      using (MeasurementsFrm frm = new MeasurementsFrm(Proj))
      {
        frm.ShowDialog();
        if (frm.MeasurementsExportedToCXN)
          NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ancExtranetUploadRequested));
      }
    }

    /// <summary>
    /// Editing needs the sheet open in edit mode; the current operation mode then edits the
    /// measurement by id.
    /// </summary>
    private void EditMeasurement(Guid msrmntGID)
    {
      if (msrmntGID == Guid.Empty)
        return;

      if (!GoToSheet(true))
        return;
      if (CurOperationModeBase != null)
        CurOperationModeBase.EditMeasurement(msrmntGID.ToString(), null);
    }

    /// <summary>
    /// Opens the analysis dialog for the focused node; the id is Guid.Empty when that node is not a
    /// measurement.
    /// </summary>
    public void AnalyzeMeasurement()
    {
      int msrmntNodeType = 0;
      int msrmntType = -1;
      Guid msrmntId = GetNodeSpec(ref msrmntNodeType, ref msrmntType);
      using (MeasurementAnalysisFrm frm = new MeasurementAnalysisFrm(Proj, Guid.Empty, msrmntId))
      {
        frm.ShowDialog();
      }
    }

    /// <summary>
    /// Duplicate, delete and continue all first require the sheet to be open in edit mode, then
    /// work through the current document controller.
    /// </summary>
    private void DuplicateMeasurement(Guid msrmntId)
    {
      if (!GoToSheet(true))
        return;
      if (ProjUIController.CurDocCtrl != null)
        ProjUIController.CurDocCtrl.DuplicateMsrmnt(msrmntId);
    }

    private void DeleteMeasurement(Guid msrmntGID)
    {
      if (!GoToSheet(true))
        return;
      if (ProjUIController.CurDocCtrl == null)
        return;
      ProjUIController.CurDocCtrl.DeleteMeasurement(msrmntGID, "DeleteMeasurement");
    }

    /// <summary>
    /// isPlus is true for the add button (11) and false for subtract (12).
    /// </summary>
    private void ContinueMeasurement(bool isPlus, Guid msrmntId)
    {
      if (!GoToSheet(true))
        return;
      if (ProjUIController.CurDocCtrl != null)
        CurOperationModeBase.ContinueMeasurement(isPlus, msrmntId);
    }
    /// <summary>
    /// Runs the static assignment only for a focused measurement node.
    /// </summary>
    private void AssignMeasurementToItems()
    {
      int msrmntNodeType = 0;
      int msrmntType = -1;
      Guid msrmntId = GetNodeSpec(ref msrmntNodeType, ref msrmntType);
      if (msrmntNodeType != (Int32)MsrmTreeNodeTypes.ntMsrmnt)
        return;
      AssignMsrmntToItems(this.OperationId, this, msrmntId);
    }
    #endregion

    #region General routines
    // get all nodes specification
    private Guid GetNodeSpec(ref int msrmntNodeType, ref int msrmntType)
    {
      // Resets the type to -1 first, so non-measurement nodes never keep a caller's value.
      msrmntType = -1;
      TreeListNode node = this.tlMain.FocusedNode;
      // 0 means no focused node; -1 means the node type could not be read. SetButtons relies on 0
      // to disable drawing properties.
      msrmntNodeType = node == null ? 0 : ilLIB.ToInt(node.GetValue(this.tlcNodeType), -1);
      if (msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt)
      {
        msrmntType = ilLIB.ToInt(node.GetValue(this.tlcMsrmntType), -1);
        return new Guid(node.GetValue(this.tlcId).ToString());
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Returns the focused node's id only when it is a measurement, else Guid.Empty; callers test
    /// for Empty before acting.
    /// </summary>
    private Guid CurMsrmntId()
    {
      return (this.tlMain.FocusedNode != null && ilLIB.ToInt(this.tlMain.FocusedNode.GetValue(this.tlcNodeType), -1) == (Int32)MsrmTreeNodeTypes.ntMsrmnt)
        ? new Guid(this.tlMain.FocusedNode.GetValue(this.tlcId).ToString()) : Guid.Empty;
    }

    /// <summary>
    /// A null node means the focused node; a node from another tree gives "". Sheets return their
    /// own id, measurements their parent id, and section, drawing or unreadable types give "".
    /// </summary>
    public String CurSheetId(TreeListNode aNode)
    {
      String res = "";
      if ((aNode != null) && (aNode.TreeList != this.tlMain))
        return "";
      TreeListNode node = (aNode == null) ? this.tlMain.FocusedNode : aNode;
      int nodeType = node == null ? -1 : ilLIB.ToInt(node.GetValue(this.tlcNodeType), -1);
      res = nodeType <= (Int32)MsrmTreeNodeTypes.ntDrawing
        ? "" : nodeType == (Int32)MsrmTreeNodeTypes.ntSheet ? node.GetValue(tlcId).ToString() : node.GetValue(tlcParentId).ToString();
      return res;
    }

    /// <summary>
    /// Drawings return their own id and sheets their parent id. For measurements the sheet id comes
    /// from CurSheetId and the drawing id is read from the host services row for that sheet.
    /// Sections and lower types give "".
    /// </summary>
    private string CurDrawingId(TreeListNode aNode)
    {
      String res = "";
      String drawngGID = "";
      if ((aNode != null) && (aNode.TreeList != this.tlMain))
        return "";
      TreeListNode node = (aNode == null) ? this.tlMain.FocusedNode : aNode;
      int nodeType = node == null ? -1 : ilLIB.ToInt(node.GetValue(this.tlcNodeType), -1);
      if (nodeType <= (Int32)MsrmTreeNodeTypes.ntSection)
        return "";
      if (nodeType == (Int32)MsrmTreeNodeTypes.ntDrawing)
        res = node.GetValue(this.tlcId).ToString();
      else if (nodeType == (Int32)MsrmTreeNodeTypes.ntSheet)
        res = node.GetValue(this.tlcParentId).ToString();
      else
        drawngGID = CurSheetId(aNode);
      if ((res == "") && drawngGID != "")
      {
        // Find the drawing GID by sheet GID
        System.Data.DataTable dt = Proj.Services.ProjectsHostServices.LoadDrawing(new Guid(drawngGID), "DRNGDrawingGID");
        // A result is taken only when exactly one row comes back; otherwise "" is returned.
        if (dt.Rows.Count == 1)
          res = dt.Rows[0]["DRNGDrawingGID"].ToString();
      }
      return res;
    }

    /// <summary>
    /// Opens the focused node's sheet and returns true when a document is current. With
    /// checkIfLocked it also requires the sheet to be in editing mode; if not, buttons are
    /// refreshed and false is returned.
    /// </summary>
    private bool GoToSheet(bool checkIfLocked)
    {
      if (this.ProjUIController.IsDrawing)
        return false;
      if (tlMain.FocusedNode == null)
        return false;
      // We have to climb to the existed drawing and focus on it
      HandleTreeClick(true);
      if (ProjUIController.CurDocCtrl == null)
        return false;
      // The document code is built from project, drawing and sheet GIDs; only the editing use mode
      // counts as open for editing.
      bool isOpened = (Proj.Services.GetObjectMode(DataItem.U_Drawings, Proj.Services.DocCode(Proj.ProjGID, new Guid(ProjUIController.CurDoc.DrawingGID()), new Guid(this.ProjUIController.CurDocCtrl.SheetGID))) == ObjectUseMode.eout_editing);
      if (!isOpened && checkIfLocked)
      {
        SetButtons();
        return false;
      }
      return true;
    }
    #endregion

    /// <summary>
    /// Opens the sheet of the focused sheet or measurement node; sections and drawings are ignored.
    /// Returns true even when the sheet could not be opened, and false only when drawing or with no
    /// focus.
    /// </summary>
    private bool HandleTreeClick(bool Set2Visible)
    {
      if (ProjUIController.IsDrawing)
        return false;
      TreeListNode curNode = tlMain.FocusedNode;
      if (curNode == null)
        return false;
      int nodeType = ilLIB.ToInt(curNode.GetValue(tlcNodeType), -1);
      if (nodeType > (Int32)MsrmTreeNodeTypes.ntDrawing) // if not other levels the sheet level
      {
        var cursor = Cursor.Current;
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          // The handled node is held in m_CurFocusedNode while the sheet opens and cleared in
          // finally, along with restoring the cursor.
          m_CurFocusedNode = curNode;
          String curSheetId = nodeType == (Int32)MsrmTreeNodeTypes.ntSheet // focused to sheet not measurement
            ? curNode.GetValue(this.tlcId).ToString() : curNode.GetValue(this.tlcParentId).ToString();
          // Sheet nodes use their own id, measurement nodes their parent id.
          OpeningSheetResult oRes = ProjUIController.OpenSheet(curSheetId, false, DrawingOperationMode.domMakeMeasurements);
          if (oRes == OpeningSheetResult.osrNotOpened)
            return true;
          if (nodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt) // if focused to measurement
          {
            String msrmntId = curNode.GetValue(tlcId).ToString();
            // On osrOpened the measurement is shown and the whole sheet's visibility is copied to
            // the tree. For other results the layer is toggled, and the tree checkbox is set
            // directly only when the layer call returns false.
            if (oRes == OpeningSheetResult.osrOpened)
            {
              ProjUIController.CurDocCtrl.ShowMeasurements(msrmntId);
              SetSheetMeasurementsVisibility(ProjUIController.CurDoc);
            }
            else
            {
              if (!ProjUIController.CurDocCtrl.SetLayerVisibility(msrmntId, Set2Visible))
                SetMeasurementVisibility(msrmntId, Set2Visible);
            }
          }
          else
            SetSheetMeasurementsVisibility(ProjUIController.CurDoc);
        }
        finally
        {
          m_CurFocusedNode = null;
          Cursor.Current = cursor;
        }
      } return true;
    }

    /// <summary>
    /// The flag stops re-entry while a node value is being written, and the finally block always
    /// clears it. A node that is not found is ignored; the checkbox stores 1 or 0, matching
    /// riVisible's checked and unchecked values.
    /// </summary>
    protected override void SetMeasurementVisibility(String Id, Boolean Set2Visible)
    {
      if (this.m_SettingMeasurementVisibility)
        return;
      try
      {
        int ivisible = Set2Visible ? 1 : 0;
        this.m_SettingMeasurementVisibility = true;
        TreeListNode node = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(Id));
        if (node != null)
          node.SetValue(this.tlcVisible, ivisible);
      }
      finally
      {
        this.m_SettingMeasurementVisibility = false;
      }
    }

    #region Static xtratreeelements
    /// <summary>
    /// Keeps SetupTree from attaching the event handlers twice if it is called again.
    /// </summary>
    private bool m_EventRegistered = false;

    protected override void SetupTree()
    {
      base.SetupTree();
      // Key, parent and root are set so the flat node list builds the hierarchy; root nodes have
      // Guid.Empty as parent.
      this.tlMain.KeyFieldName = "Id";
      this.tlMain.ParentFieldName = "ParentId";
      this.tlMain.RootValue = Guid.Empty;
      if (!this.m_EventRegistered)
      {
        tlMain.MouseDown += new MouseEventHandler(TreeList_MouseDown);
        this.tlMain.DoubleClick += new EventHandler(this.tlMain_DoubleClick);
        this.tlMain.GetSelectImage += new GetSelectImageEventHandler(this.tlMain_GetSelectImage);
        this.tlMain.BeforeFocusNode += new BeforeFocusNodeEventHandler(this.tlMain_BeforeFocusNode);
        this.tlMain.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(this.tlMain_CustomDrawNodeCell);
        this.tlMain.AfterFocusNode += new NodeEventHandler(this.tlMain_AfterFocusNode);
        this.tlMain.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.tlMain_FocusedNodeChanged);
        this.tlMain.CompareNodeValues += new CompareNodeValuesEventHandler(this.tl_CompareNodeValues);
        this.riVisible.CheckedChanged += new EventHandler(this.riVisible_CheckedChanged);
        this.m_EventRegistered = true;
      }

      // Visible is the only editable column; SetVisibilityColumnFocus limits which rows can focus
      // it.
      this.tlcVisible.OptionsColumn.ReadOnly = false;
      this.tlcVisible.OptionsColumn.AllowEdit = true;
      this.tlMain.OptionsSelection.MultiSelect = true;
    }

    private void tlMain_DoubleClick(object sender, EventArgs e)
    {
      HandleTreeClick(true);
    }

    private int m_FolderImageId = -1;
    private int m_DrawingImageId = -1;
    private int m_MeasurementImageId = -1;
    private int m_MeasurementsSheetImageId = -1;

    /// <summary>
    /// Picks the image by node type. Measurement nodes get the measurement image only for types 1
    /// through 4; other types keep the default.
    /// </summary>
    protected override void SetNodeImage(GetSelectImageEventArgs e)
    {
      if (e.Node != null)
      {
        switch (ilLIB.ToInt(e.Node.GetValue(this.tlcNodeType), -1))
        {
          case (Int32)MsrmTreeNodeTypes.ntSection: e.NodeImageIndex = m_FolderImageId; break;
          case (Int32)MsrmTreeNodeTypes.ntDrawing: e.NodeImageIndex = m_DrawingImageId; break;
          case (Int32)MsrmTreeNodeTypes.ntSheet: e.NodeImageIndex = m_MeasurementsSheetImageId; break;
          case (Int32)MsrmTreeNodeTypes.ntMsrmnt:
            var msrmntType = ilLIB.ToInt(e.Node.GetValue(this.tlcMsrmntType), 0);
            if ((msrmntType >= 1) && (msrmntType <= 4))
              e.NodeImageIndex = m_MeasurementImageId;
            break;
        }
      }
    }

    private void tlMain_GetSelectImage(object sender, GetSelectImageEventArgs e)
    {
      SetNodeImage(e);
    }

    /// <summary>
    /// Focus changes are blocked while a drawing operation is in progress.
    /// </summary>
    private void tlMain_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
    {
      if (this.ProjUIController.IsDrawing)
        e.CanFocus = false;
    }

    /// <summary>
    /// The visible checkbox can take focus only on measurement nodes whose parent sheet is the open
    /// sheet.
    /// </summary>
    protected override void SetVisibilityColumnFocus(TreeListNode node)
    {
      if (node != null)
        tlcVisible.OptionsColumn.AllowFocus = (ilLIB.ToInt(node.GetValue(tlcNodeType), -1) == (Int32)MsrmTreeNodeTypes.ntMsrmnt)
          && (ProjUIController.CurDocCtrl != null && node.GetValue(this.tlcParentId).ToString() == ProjUIController.CurDocCtrl.SheetGID);
    }

    private void tlMain_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      SetVisibilityColumnFocus(e.Node);
    }

    private void tlMain_AfterFocusNode(object sender, NodeEventArgs e)
    {
      SetButtons();
    }

    /// <summary>
    /// True for sheet or measurement nodes belonging to the open sheet; a sheet is matched by its
    /// own id, a measurement by its parent id.
    /// </summary>
    private Boolean NodeCorrespondsToCurDoc(CustomDrawNodeCellEventArgs e)
    {
      int nodeType = ilLIB.ToInt(e.Node.GetValue(this.tlcNodeType), -1);
      if ((nodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt) || (nodeType == (Int32)MsrmTreeNodeTypes.ntSheet))
      {
        String nodeSheetGID = (nodeType == (Int32)MsrmTreeNodeTypes.ntSheet) 
          ? e.Node.GetValue(this.tlcId).ToString() : e.Node.GetValue(this.tlcParentId).ToString();
        if (ProjUIController.CurDocCtrl != null && (nodeSheetGID == ProjUIController.CurDocCtrl.SheetGID))
          return true;
      }
      return false;
    }

    /// <summary>
    /// For measurement nodes, the unit cell shows the display unit, and the value cell shows the
    /// Num2View form of the value, then a space and that unit. The expression cell is formatted
    /// with Num2View.
    /// </summary>
    private void HandleCelltext(CustomDrawNodeCellEventArgs e, Boolean isCurDocNode)
    {
      if ((ilLIB.ToInt(e.Node.GetValue(tlcNodeType), -1) == (Int32)MsrmTreeNodeTypes.ntMsrmnt))
      {
        if ((e.Column == this.tlcValue) || (e.Column == this.tlcUnit))
        {
          var u = e.Node.GetValue(this.tlcUnit);
          if (u != null)
            e.CellText = ILStandardLIB.UnitsLIB.GetDisplayUnit(ObroRel.Utilities.exnServices.ExnAppServices.Lib.BaseToDisplayUnit, u.ToString());
          if (e.Column == this.tlcValue)
          {
            u = e.Node.GetValue(this.tlcValue);
            e.CellText = u == null ? "" : ilLIB.Num2View(u.ToString())
              + (e.CellText == "" ? "" : " " + e.CellText);
          }
        }
        else if (e.Column == this.tlcExpression)
        {
          e.CellText = ilLIB.Num2View(e.CellText);
        }
        // Handled set to true skips the default painting. For measurements outside the open sheet
        // this hides the visible checkbox; for other node types every column but Descr is left
        // blank.
        e.Handled = !isCurDocNode && (e.Column == this.tlcVisible); //inibit measurements visibility off for non-curdoc sheets
      }
      else
        e.Handled = e.Column != this.tlcDescr;
    }

    /// <summary>
    /// Unselected measurement rows of the open sheet get a lighter background. Each channel is
    /// scaled by 1.3 and capped at 230, so a row color of (100, 150, 200) becomes (130, 195, 230).
    /// </summary>
    private void DrawRibbon(CustomDrawNodeCellEventArgs e)
    {
      Boolean isMsrmntNode = (ilLIB.ToInt(e.Node.GetValue(tlcNodeType), -1) == (Int32)MsrmTreeNodeTypes.ntMsrmnt)
          ? NodeCorrespondsToCurDoc(e)
          : false;
      if (!e.Node.IsSelected && isMsrmntNode)
      {
        Color cl = tlMain.ViewInfo.PaintAppearance.Row.BackColor;
        double ff = 1.3;
        cl = Color.FromArgb(Math.Min(230, (Int32)Math.Round(cl.R * ff)),
                            Math.Min(230, (Int32)Math.Round(cl.G * ff)),
                            Math.Min(230, (Int32)Math.Round(cl.B * ff)));
        e.Appearance.BackColor = cl;
      }
      HandleCelltext(e, isMsrmntNode);
    }

    private void tlMain_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
      DrawRibbon(e);
    }

    /// <summary>
    /// Categories are sorted by their displayed text without case, not by the stored id.
    /// </summary>
    private void tl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
    {
      if (e.Column == this.tlcCategId)
        e.Result = String.Compare(e.Node1.GetDisplayText(e.Column), e.Node2.GetDisplayText(e.Column), StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// The edit is committed first so the checkbox state is stored before the sheet layer is
    /// toggled.
    /// </summary>
    private void riVisible_CheckedChanged(object sender, EventArgs e)
    {
      if (this.tlMain.FocusedNode == null)
        return;
      this.tlMain.EndCurrentEdit();
      HandleTreeClick(((CheckEdit)sender).Checked);
    }
    #endregion

    #region Routines to control tree
    /// <summary>
    /// The m_Loading counter blocks nested reloads; the finally block always lowers it.
    /// </summary>
    protected override void UpdateTree(Boolean focusToTop)
    {
      if (this.m_Loading > 0)
        return;
      base.UpdateTree(focusToTop);
      try
      {
        this.m_Loading++;
        tlMain.BeginUpdate();
        // The data source is cleared and the nodes removed before rebinding; key, parent and root
        // are then set again.
        ilUIUtils.AssignDataSource(this.tlMain, null);
        this.tlMain.ClearNodes();
        this.tlMain.KeyFieldName = "Id";
        this.tlMain.ParentFieldName = "ParentId";
        this.tlMain.RootValue = Guid.Empty;
        ilUIUtils.AssignDataSource(this.tlMain, Proj.Msrmnts2dTree.MsrmntsTreeNodes); 
        this.tlcPos.SortOrder = SortOrder.Ascending;
        this.tlMain.ForceInitialize();
        this.tlMain.ExpandAll();
        this.tlMain.EndUpdate();
        // After the rebuild, the first node is focused, the structural columns are hidden from
        // customization, and visibility is reset for all measurements.
        TreeListSorted = false;
        GoToFirstNode();
        this.tlcId.OptionsColumn.ShowInCustomizationForm = false;
        this.tlcPos.OptionsColumn.ShowInCustomizationForm = false;
        this.tlcNodeType.OptionsColumn.ShowInCustomizationForm = false;
        this.tlcParentId.OptionsColumn.ShowInCustomizationForm = false;
        this.tlcMsrmntType.OptionsColumn.ShowInCustomizationForm = false;
        SetMsrmntVisibility(null, true);
        this.tlMain.OptionsSelection.InvertSelection = false;
      }
      finally
      {
        this.m_Loading--;
      }
    }

    /// <summary>
    /// With false, a category lookup is created (key MCGID, display MCDescr, empty null text, no
    /// buttons) and set on the category column. With true, only the data source of that lookup is
    /// refreshed, and only if it is already a lookup.
    /// </summary>
    protected override void UpdateRepositoryItems(Boolean updateDataSource)
    {
      if (updateDataSource)
      {
        if (this.tlcCategId.ColumnEdit is RepositoryItemLookUpEdit)
          ilUIUtils.AssignDataSource(this.tlcCategId.ColumnEdit as RepositoryItemLookUpEdit, this.Proj.Categories);
      }
      else
      {
        int itemIndex = ((DevExpress.XtraEditors.Container.EditorContainer)(this.tlMain)).RepositoryItems.Add(
          ilLIB.CreateLookupRepositoryItem(this.Proj.Categories, "MCGID", "MCDescr", new String[] { "MCDescr" }));
        ((DevExpress.XtraEditors.Container.EditorContainer)(this.tlMain)).RepositoryItems[itemIndex].NullText = "";
        ((RepositoryItemButtonEdit)(((DevExpress.XtraEditors.Container.EditorContainer)(this.tlMain)).RepositoryItems[itemIndex] as RepositoryItemLookUpEdit)).Buttons.Clear();
        this.tlcCategId.ColumnEdit = ((DevExpress.XtraEditors.Container.EditorContainer)(this.tlMain)).RepositoryItems[itemIndex];
      }
    }

    /// <summary>
    /// Loads the node images into the bar manager's image list and keeps their indexes; a missing
    /// key gives -1.
    /// </summary>
    protected override void SetupImages()
    {
      ImageList images = this.bmMain.Images as ImageList;
      RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(images, "FolderDrawing_16;MeasurementItem_16;SheetNode_16;DrawingNode_16");
      m_FolderImageId = images.Images.IndexOfKey("FolderDrawing_16");
      m_DrawingImageId = images.Images.IndexOfKey("DrawingNode_16");
      m_MeasurementsSheetImageId = images.Images.IndexOfKey("SheetNode_16");
      m_MeasurementImageId = images.Images.IndexOfKey("MeasurementItem_16"); // refers to measurement
    }

    /// <summary>
    /// Only a pncFocusNodeInfo with a non-empty id moves the focus; an id not in the tree is
    /// ignored.
    /// </summary>
    private void FocusNode(Object id)
    {
      Guid msrmntId = id is pncFocusNodeInfo ? (id as pncFocusNodeInfo).FocusToNodeId : Guid.Empty;
      if (msrmntId == Guid.Empty)
        return;
      var focusNode = tlMain.FindNodeByKeyID(msrmntId);
      if (focusNode != null)
        tlMain.FocusedNode = focusNode;
    }

    /// <summary>
    /// Reads semicolon-separated tokens. A measurement id takes precedence; otherwise, for a sheet
    /// id, the visible flag of that sheet's direct child nodes is set. IsVisible counts as visible
    /// only when it is "1".
    /// </summary>
    private void SetMeasurementNodeVisibility(Object data)
    {
      if (data == null)
        return;
      String msrmntId = Extensions.StringExtensions.ReadToken(data.ToString(), "MSRMNTGID", ";");
      String sheetGID = Extensions.StringExtensions.ReadToken(data.ToString(), "SheetGID", ";");
      Boolean visibility = Extensions.StringExtensions.ReadToken(data.ToString(), "IsVisible", ";") == "1";
      if(msrmntId != "")
        SetMeasurementVisibility(msrmntId, visibility);
      else if(sheetGID != "")
      {
        int iVis = visibility ? 1 : 0;
        TreeListNode nSheetNode = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(sheetGID));
        if(nSheetNode != null)
        {
          tlMain.BeginUpdate();
          for (int i = 0; i < nSheetNode.Nodes.Count; i++)
            nSheetNode.Nodes[i].SetValue(tlcVisible, iVis);
          tlMain.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Runs only after the buttons exist. Each item is shown or hidden by the license feature or
    /// app flag it depends on.
    /// </summary>
    protected override void SetButtonsVisibility()
    {
        if (!ButtonsInitialized)
            return;
      base.SetButtonsVisibility();
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiDuplicateMeasurement,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CopyMsrmnt));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiCheckAll,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiUnCheckAll,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiCopy__Visible,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CopyMsrmnts));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiPaste__Measurements,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CopyMsrmnts));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiPaste__MeasurementsDefinitions,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CopyMsrmnts));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiSubMeasurements,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CustomMeasurements));
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiCalculate__Drawings, ilLIB.AppFlags.CalcInTrees);
      this.SetBtnVisibility(ObroRel.Utilities.BarMngrItem.bbiAssignMeasurementToItems,
          Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.WPs));
    }
    
    /// <summary>
    /// Enablement runs in two passes. First each visible button is enabled from its category. Then
    /// specific buttons are narrowed, several reading the Enabled value from the first pass, so the
    /// order matters. Nothing changes while a drawing operation is in progress.
    /// </summary>
    protected override void SetButtons(Object prms = null)
    {
      if (!ButtonsInitialized)
        return;
      base.SetButtons(prms);
      if (!ProjUIController.IsDrawing)
      {
        int msrmntNodeType = 0;
        int msrmntType = -1;
        Guid msrmntId = GetNodeSpec(ref msrmntNodeType, ref msrmntType);
        foreach (BarManagerCategory category in bmMain.Categories)
          foreach (BarItem item in bmMain.Items)
            if ((item.Visibility == BarItemVisibility.Always) && (item.Category == category))
            {
              if (category.Name == ObroRel.Utilities.BarMngrCateg.SheetIsOpen.ToString())
                item.Enabled = (ProjUIController.CurDocCtrl != null);
              else if (category.Name == ObroRel.Utilities.BarMngrCateg.FocusedNodeIsMeasurement.ToString())
              {
                item.Enabled = msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt;
              }
              else if (category.Name == ObroRel.Utilities.BarMngrCateg.FocusedNodeIsSheet.ToString())
                item.Enabled = msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntSheet;
            }

        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiEdit__DrawingProperties), (this.tlMain.FocusedNode != null) && (msrmntNodeType != 0));
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiOpenDocument__Sheet),
          msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt || msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntSheet);
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiPaste__Measurements), GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiPaste__Measurements)).Enabled && ProjUIController.CanPaste);
        SetBtnAbility(ObroRel.Utilities.BarMngrItem.bbiPaste__MeasurementsDefinitions.ToString(), GetButton(ObroRel.Utilities.BarMngrItem.bbiPaste__Measurements).Enabled && ProjUIController.CanPaste);
        // Editing needs either a type above 0 in an editable document, or type 0 on a measurement
        // node, and in both cases the measurement must not be locked.
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiEdit2__Measurement),
          GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiEdit2__Measurement)).Enabled &&
          (msrmntType > 0 && ProjUIController.CurDocIsEditable || msrmntType == 0 && (msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt))
          && !ProjUIController.MeasurementIsLocked(msrmntId));
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiAssignMeasurementToItems),
          GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiAssignMeasurementToItems)).Enabled &&
          ((msrmntType > 0 && ProjUIController.CurDocIsEditable) || (msrmntType == 0 && (msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt))));
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiDeleteX__Measurement),
          GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiDeleteX__Measurement)).Enabled && msrmntType > 0 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(msrmntId));
        // Continue positive needs a type above 0, continue negative a type above 1; so type 1
        // allows add but not subtract.
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiAdd__ContinuePositive),
                      msrmntType > 0 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(msrmntId));
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiSubtract__ContinueNegative),
                      msrmntType > 1 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(msrmntId));
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiDuplicateMeasurement),
          GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiDuplicateMeasurement)).Enabled && msrmntType > 0 && ProjUIController.CurDocIsEditable);
        SetBtnAbility(nameof(ObroRel.Utilities.BarMngrItem.bbiSubMeasurements), msrmntNodeType == (Int32)MsrmTreeNodeTypes.ntMsrmnt);
      }
    }
    #endregion

    /// <summary>
    /// Only messages for this project are handled, and the method always returns true. An added
    /// measurement rebuilds the tree only when its data carries Is2d=1.
    /// </summary>
    public override bool HandleNotification(INotificationMessage message)
    {
      base.HandleNotification(message);
      if (message is ProjectViewNotificationMessage)
      {
        ProjectViewNotificationMessage pvMessage = message as ProjectViewNotificationMessage;
        if (pvMessage.ProjId == Proj.ProjGID)
        {
          switch (pvMessage.Code)
          {
            case ProjectViewNotificationCode.pvncMeasurementAdded:
              if (pvMessage.Data != null && Extensions.StringExtensions.ReadToken(pvMessage.Data.ToString(), "Is2d", ";") == "1")
                  UpdateTree(true);
              break;
            case ProjectViewNotificationCode.pvncRepositoryUpdated:
              UpdateRepositoryItems(true);
              break;
            case ProjectViewNotificationCode.pvncSheetsAdded:
              SheetsAdded(pvMessage.Data, DrawingOperationMode.domMakeMeasurements);
              break;
            case ProjectViewNotificationCode.pvncFocusNode:
              FocusNode(pvMessage.Data);
              break;
            case ProjectViewNotificationCode.pvncSetTreeMeasurementVisibility:
              SetMeasurementNodeVisibility(pvMessage.Data);
              break;
            case ProjectViewNotificationCode.pvncEditorModeChanged: // it seems to be 2d specific
              SetVisibilityColumnFocus(this.tlMain.FocusedNode);
              break;
            case ProjectViewNotificationCode.pvncMeasurementModified:
              MsrmntUpdate(pvMessage.Data as Msrmnt2d);
              break;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// A deleted measurement is removed by its original id, and its former siblings are renumbered
    /// under the parent id (Guid.Empty at root). Otherwise the tree entry is updated only when the
    /// original type is above 0. Null input is ignored.
    /// </summary>
    private void MsrmntUpdate(Msrmnt2d msrmnt)
    {
      if (msrmnt == null) 
        return;
      if (msrmnt.OperationMode == MeasurementOpMode.momDeleteMeasurement)
      {
        TreeListNode nd = tlMain.FindNodeByKeyID(msrmnt.MsrmntIdOriginal);
        if (nd == null) return;
        var parentId = nd.ParentNode != null ? new Guid(nd.ParentNode.GetValue(this.tlcId).ToString()) : System.Guid.Empty;
        tlMain.DeleteNode(nd);
        Proj.Msrmnts2dTree.Renumber(Proj.Msrmnts2dTree.MsrmntsTreeNodes, parentId);
      }
      else if(msrmnt.MsrmntTypeOriginal > 0)
        Proj.Msrmnts2dTree.Update(msrmnt);
    }

    /// <summary>
    /// The delete key deletes only when the delete button is enabled, and always reports the key as
    /// handled.
    /// </summary>
    protected override bool HandleDelete()
    {
      if (GetButton(nameof(ObroRel.Utilities.BarMngrItem.bbiDeleteX__Measurement)).Enabled)
        DeleteMeasurement(CurMsrmntId());
      return true;
    }

    /// <summary>
    /// Disposes the designer components before the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tlcDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcClr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcVisible = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcNodeType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcMsrmntType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcCategId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcCount = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcArea = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcVolume = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcExpression = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcComments = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.tlcLabel = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
        this.sccMainTree.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
        this.SuspendLayout();
        // 
        // tlMain
        // 
        this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcDescr,
            this.tlcValue,
            this.tlcClr,
            this.tlcVisible,
            this.tlcNodeType,
            this.tlcId,
            this.tlcParentId,
            this.tlcMsrmntType,
            this.tlcUnit,
            this.tlcCategId,
            this.tlcCount,
            this.tlcLength,
            this.tlcArea,
            this.tlcVolume,
            this.tlcExpression,
            this.tlcComments,
            this.tlcPos,
            this.tlcLabel});
        this.tlMain.Cursor = System.Windows.Forms.Cursors.Default;
        this.tlMain.Size = new System.Drawing.Size(431, 299);
        this.tlMain.TreeLevelWidth = 12;
        // 
        // riColor
        // 
        this.riColor.StoreColorAsInteger = true;
        // 
        // riVisible
        // 
        this.riVisible.ValueChecked = 1;
        this.riVisible.ValueUnchecked = 0;
        // 
        // sccMainTree
        // 
        this.sccMainTree.Location = new System.Drawing.Point(0, 29);
        this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
        this.sccMainTree.Size = new System.Drawing.Size(431, 299);
        this.sccMainTree.SplitterPosition = 189;
        // 
        // bar1
        // 
        this.bar1.OptionsBar.AllowQuickCustomization = false;
        this.bar1.OptionsBar.DrawBorder = false;
        this.bar1.OptionsBar.DrawDragBorder = false;
        this.bar1.OptionsBar.RotateWhenVertical = false;
        this.bar1.OptionsBar.UseWholeRow = true;
        // 
        // ttcCommon
        // 
        this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
        this.ttcCommon.Appearance.Options.UseFont = true;
        // 
        // tlcDescr
        // 
        this.tlcDescr.Caption = "Descr";
        this.tlcDescr.FieldName = "Descr";
        this.tlcDescr.Name = "tlcDescr";
        this.tlcDescr.OptionsColumn.AllowEdit = false;
        this.tlcDescr.OptionsColumn.ReadOnly = true;
        this.tlcDescr.Visible = true;
        this.tlcDescr.VisibleIndex = 0;
        this.tlcDescr.Width = 166;
        // 
        // tlcValue
        // 
        this.tlcValue.Caption = "Value";
        this.tlcValue.FieldName = "Value";
        this.tlcValue.Name = "tlcValue";
        this.tlcValue.OptionsColumn.AllowEdit = false;
        this.tlcValue.OptionsColumn.ReadOnly = true;
        this.tlcValue.Visible = true;
        this.tlcValue.VisibleIndex = 1;
        this.tlcValue.Width = 62;
        // 
        // tlcClr
        // 
        this.tlcClr.Caption = "Color";
        this.tlcClr.ColumnEdit = this.riColor;
        this.tlcClr.FieldName = "Clr";
        this.tlcClr.Name = "tlcClr";
        this.tlcClr.OptionsColumn.AllowEdit = false;
        this.tlcClr.OptionsColumn.AllowFocus = false;
        this.tlcClr.OptionsColumn.ReadOnly = true;
        this.tlcClr.Visible = true;
        this.tlcClr.VisibleIndex = 2;
        this.tlcClr.Width = 47;
        // 
        // tlcVisible
        // 
        this.tlcVisible.Caption = "Visible";
        this.tlcVisible.ColumnEdit = this.riVisible;
        this.tlcVisible.FieldName = "Visible";
        this.tlcVisible.Name = "tlcVisible";
        this.tlcVisible.Visible = true;
        this.tlcVisible.VisibleIndex = 3;
        this.tlcVisible.Width = 69;
        // 
        // tlcNodeType
        // 
        this.tlcNodeType.Caption = "NodeType";
        this.tlcNodeType.FieldName = "NodeType";
        this.tlcNodeType.Name = "tlcNodeType";
        this.tlcNodeType.OptionsColumn.AllowEdit = false;
        this.tlcNodeType.OptionsColumn.AllowMoveToCustomizationForm = false;
        this.tlcNodeType.OptionsColumn.ReadOnly = true;
        this.tlcNodeType.OptionsColumn.ShowInCustomizationForm = false;
        // 
        // tlcParentId
        // 
        this.tlcParentId.Caption = "ParentId";
        this.tlcParentId.FieldName = "ParentId";
        this.tlcParentId.Name = "tlcParentId";
        this.tlcParentId.OptionsColumn.AllowEdit = false;
        this.tlcParentId.OptionsColumn.AllowMoveToCustomizationForm = false;
        this.tlcParentId.OptionsColumn.ReadOnly = true;
        this.tlcParentId.OptionsColumn.ShowInCustomizationForm = false;
        // 
        // tlcMsrmntType
        // 
        this.tlcMsrmntType.Caption = "MsrmntType";
        this.tlcMsrmntType.FieldName = "MsrmntType";
        this.tlcMsrmntType.Name = "tlcMsrmntType";
        this.tlcMsrmntType.OptionsColumn.AllowEdit = false;
        this.tlcMsrmntType.OptionsColumn.ReadOnly = true;
        this.tlcMsrmntType.OptionsColumn.ShowInCustomizationForm = false;
        // 
        // tlcUnit
        // 
        this.tlcUnit.Caption = "Unit";
        this.tlcUnit.FieldName = "Unit";
        this.tlcUnit.Name = "tlcUnit";
        this.tlcUnit.OptionsColumn.AllowEdit = false;
        this.tlcUnit.OptionsColumn.ReadOnly = true;
        this.tlcUnit.Visible = true;
        this.tlcUnit.VisibleIndex = 4;
        this.tlcUnit.Width = 69;
        // 
        // tlcCategId
        // 
        this.tlcCategId.Caption = "CategId";
        this.tlcCategId.FieldName = "CategId";
        this.tlcCategId.Name = "tlcCategId";
        this.tlcCategId.OptionsColumn.AllowEdit = false;
        this.tlcCategId.OptionsColumn.ReadOnly = true;
        // 
        // tlcCount
        // 
        this.tlcCount.Caption = "Count";
        this.tlcCount.FieldName = "Count";
        this.tlcCount.Name = "tlcCount";
        this.tlcCount.OptionsColumn.AllowEdit = false;
        this.tlcCount.OptionsColumn.ReadOnly = true;
        // 
        // tlcLength
        // 
        this.tlcLength.Caption = "Length";
        this.tlcLength.FieldName = "Length";
        this.tlcLength.Name = "tlcLength";
        this.tlcLength.OptionsColumn.AllowEdit = false;
        this.tlcLength.OptionsColumn.ReadOnly = true;
        // 
        // tlcArea
        // 
        this.tlcArea.Caption = "Area";
        this.tlcArea.FieldName = "Area";
        this.tlcArea.Name = "tlcArea";
        this.tlcArea.OptionsColumn.AllowEdit = false;
        this.tlcArea.OptionsColumn.ReadOnly = true;
        // 
        // tlcVolume
        // 
        this.tlcVolume.Caption = "Volume";
        this.tlcVolume.FieldName = "Volume";
        this.tlcVolume.Name = "tlcVolume";
        this.tlcVolume.OptionsColumn.AllowEdit = false;
        this.tlcVolume.OptionsColumn.ReadOnly = true;
        // 
        // tlcExpression
        // 
        this.tlcExpression.Caption = "Expression";
        this.tlcExpression.FieldName = "Expression";
        this.tlcExpression.Name = "tlcExpression";
        this.tlcExpression.OptionsColumn.AllowEdit = false;
        this.tlcExpression.OptionsColumn.ReadOnly = true;
        // 
        // tlcComments
        // 
        this.tlcComments.Caption = "Comments";
        this.tlcComments.FieldName = "Comments";
        this.tlcComments.Name = "tlcComments";
        this.tlcComments.OptionsColumn.AllowEdit = false;
        this.tlcComments.OptionsColumn.ReadOnly = true;
        // 
        // tlcId
        // 
        this.tlcId.Caption = "Id";
        this.tlcId.FieldName = "Id";
        this.tlcId.Name = "tlcId";
        // 
        // tlcPos
        // 
        this.tlcPos.Caption = "Pos";
        this.tlcPos.FieldName = "Pos";
        this.tlcPos.Name = "tlcPos";
        // 
        // tlcLabel
        // 
        this.tlcLabel.Caption = "Label";
        this.tlcLabel.FieldName = "Label";
        this.tlcLabel.Name = "tlcLabel";
        this.tlcLabel.OptionsColumn.AllowEdit = false;
        this.tlcLabel.OptionsColumn.ReadOnly = true;
        // 
        // Msrmnts2dTreeCtrl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "Msrmnts2dTreeCtrl";
        this.Size = new System.Drawing.Size(431, 328);
        ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).EndInit();
        this.sccMainTree.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
  }
}
