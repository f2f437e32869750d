/*
 * Shows the project's work breakdown as a DevExpress tree of work items, groups and measurement
 * rows bound to the WBSMeasurementsTree table, and turns toolbar and popup commands into
 * measurement actions. AddButtons registers the bar items with one click handler, bb_ItemClick,
 * which dispatches on the item id to helpers that read the current row through GetNodeSpec or
 * CurMsrmntId. Commands on drawing measurements first call GoToSheet, which opens the row's sheet
 * through ProjUIController and, when asked, requires that sheet to be checked out. SetupTree binds
 * key and parent fields and attaches tree handlers once, UpdateTree rebinds the data, and
 * HandleNotification reacts to project view messages by refreshing, refocusing or changing
 * measurement visibility. SetButtons recomputes which commands are enabled whenever the selection
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

using RsrcMngr;
using Extensions;
using HostServices;
using HostServices.Events;
using HostServices.ProjectConnection;
using HostServices.Notifications;

using Licensing;
using ILStandardLIB;
using ILVSLib;

using ObroRel;
using ObroRel.InterfacesToApps;
using ObroRel.Utilities;
using static ObroRel.Utilities.exnServices;
using ObroRel.Project;
using ObroRel.Project.PanelControls.WBS.Actions;

namespace ObroRel.Main
{
    /// <summary>
    /// Receives project messages through INotificationClient. tlMain, bmMain, ppMain, sccMainTree,
    /// riVisible and riColor are not declared in this class, so they come from MainTreeCtrl;
    /// InitializeComponent only adds columns and settings to them.
    /// </summary>
    public class WBSTreeCtrl : MainTreeCtrl, INotificationClient
    {
        /// <summary>
        /// GetNodeSpec stores this value in msrmntNodeType when the single selected row is a
        /// measurement row, and the commands compare against it to tell measurement rows from work
        /// item and group rows.
        /// </summary>
        const int NodeIsMeasurement = 3;
        /// <summary>
        /// Holds the 1 or 0 that SetMeasurementNodeVisibility wants to apply before it walks every
        /// node. It is a field because NodeValid, the iterator callback, receives only the node.
        /// </summary>
        private int m_flag;
        /// <summary>
        /// Sheet id parsed from the last SetDrawingNodeVisibility message. NodeValid applies m_flag
        /// only to nodes whose SheetGID equals it, ignoring case.
        /// </summary>
        private string m_SheetGID;

        /// <summary>
        /// Columns created and bound in InitializeComponent. tlcWPExpr, tlcWPComments, tlcCount,
        /// tlcLength and tlcArea all bind the MSRMNTGID field and show other measurement fields
        /// through the lookup editors made in UpdateRepositoryItems.
        /// </summary>
        protected TreeListColumn tlcObjPos;
        protected TreeListColumn tlcWPCode;
        protected TreeListColumn tlcWPDescr;
        protected TreeListColumn tlcSheetGID;
        protected TreeListColumn tlcObjType;
        protected TreeListColumn tlcQnt;
        protected TreeListColumn tlcWPUnit;
        protected TreeListColumn tlcWPPrice;
        protected TreeListColumn tlcColor;
        protected TreeListColumn tlcWPExpr;
        protected TreeListColumn tlcWPComments;
        protected TreeListColumn tlcMSRMNTMCGID;
        protected TreeListColumn tlcMSRMNTGID;
        /// <summary>
        /// Bound to MeasurementVisible through riVisible, which stores 1 for checked and 0 for
        /// unchecked. MoveMsrmnts reads it as the text "1", and SetMeasurementVisibility and
        /// NodeValid write 1 or 0 into it.
        /// </summary>
        protected TreeListColumn tlcVisible;
        protected TreeListColumn tlcMSRMNTType;
        protected TreeListColumn tlcCount;
        protected TreeListColumn tlcLength;
        protected TreeListColumn tlcArea;
        /// <summary>
        /// FixColmnsVisibility shows or hides this column according to ilLIB.AppFlags.ShowWPId.
        /// </summary>
        private TreeListColumn tlcWPId;
        /// <summary>
        /// SetNodeImage reads this column to choose a work item's icon, and UpdateTree keeps it out
        /// of the customization form.
        /// </summary>
        private TreeListColumn tlcWIType;
        protected TreeListColumn tlcLabel;

        /// <summary>
        /// The tree layout and the split container layout use the same aux name, built from
        /// CtrlAuxName and the dpWBS panel value.
        /// </summary>
        protected override string TreeAuxName { get { return ilStandardLIB.CtrlAuxName + ProjectPanel.dpWBS.ToString(); } }
        protected override string SccAuxName { get { return ilStandardLIB.CtrlAuxName + ProjectPanel.dpWBS.ToString(); } }
        protected override string LayoutVersion { get { return "DAC16865-EE98-40C9-876C-921972FF7F19"; } }

        /// <summary>
        /// Icon indexes for work item rows, added by SetupImages in a fixed order: 0 WorkItem_16, 1
        /// bzprcITEM16, 2 bzprcPROD16, 3 bzprcSTRUC16. SetNodeImage indexes this list by WIType, so
        /// the order must stay the same.
        /// </summary>
        private List<int> m_WPImageIDs = new List<int>();
        /// <summary>
        /// Stays -1 until SetupImages looks up the group icon. IndexOfKey also returns -1 for a key
        /// the image list lacks.
        /// </summary>
        private int m_GroupImageId = -1;
        /// <summary>
        /// Measurement row icon index, set by SetupImages. It is protected so derived trees can
        /// reuse it.
        /// </summary>
        protected int m_MeasurementImageId = -1;
        /// <summary>
        /// Makes SetupTree attach its tree and editor handlers only on the first call. Otherwise
        /// repeated calls would attach them again, and each handler would then run several times
        /// per event.
        /// </summary>
        private bool m_EventRegistered = false;
        /// <summary>
        /// Set only while PrepareWPsNodeSheet has GoToWPDrawing open a sheet. While it is true,
        /// DrawingSelectedPageChanged leaves the focused node alone instead of moving focus to the
        /// first row on that sheet.
        /// </summary>
        private bool m_SkipSetFocuseNode = false;

        /// <summary>
        /// Move and copy actions. Only the constructor that takes a ProjectUIController creates
        /// them; MoveMsrmnts and CopyMsrmnts call DoExecute on them.
        /// </summary>
        private WbsMoveMsrmnts m_WbsMoveMsrmnts = null;
        private WbsCreateNewMsrmnts m_WbsCreateNewMsrmnts = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds only the designer layout. There is no project controller, and the move and copy
        /// actions stay null.
        /// </summary>
        public WBSTreeCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor receives the controller first, so Proj is usable here when the move
        /// and copy actions are built over it and tlMain.
        /// </summary>
        public WBSTreeCtrl(ProjectUIController projUIController)
            : base(projUIController)
        {
            InitializeComponent();

            m_WbsMoveMsrmnts = new WbsMoveMsrmnts(Proj, tlMain);
            m_WbsCreateNewMsrmnts = new WbsCreateNewMsrmnts(Proj, tlMain);
        }

        /// <summary>
        /// After the base load, shows only Panel1 of the split container so the tree fills the
        /// control.
        /// </summary>
        protected override void AfterLoad()
        {
            base.AfterLoad();
            sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
        }

        /// <summary>
        /// Registers every bar item, then builds one link list for the Tools bar. The same list is
        /// then extended with more items for the popup menu.
        /// </summary>
        public override void AddButtons()
        {
            // Each item's Category holds a BarMngrCateg name. SetButtons later enables the
            // SheetIsOpen and FocusedNodeIsMeasurement items by matching these names.
            BarButton[] buttons = new ObroRel.Utilities.BarButtonExn[]
            {
                 new BarButtonExn { Id = (int)BarMngrId.NewNonDrawingMeasurement, Item = BarMngrItem.bbiNew__NonDrawingMeasurement, Category = BarMngrCateg.FocusedWPNodeIsNotGroup.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.NewWorkItemMeasurement, Item = BarMngrItem.bbiMeasurementItem__WPNew, Category = BarMngrCateg.FocusedWPNodeIsNotGroup.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.ReportsMenu, Item = BarMngrItem.bbiExportA__WBS, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.CaptionGlyph, Type = bbType.Text }
                ,new BarButtonExn { Id = (int)BarMngrId.ReportWorkItems, Item = BarMngrItem.bbiExportWPs, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.ReportMeasurements, Item = BarMngrItem.bbiWPMeasurementsTable, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.EditMeasurement, Item = BarMngrItem.bbiEdit2__Measurement, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.AnalyseMeasurements, Item = BarMngrItem.bbiSubMeasurements, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.DuplicateMeasurement, Item = BarMngrItem.bbiDuplicateMeasurement, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.DeleteMeasurement, Item = BarMngrItem.bbiDeleteX__Measurement, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.ContinueMeasurementPositive, Item = BarMngrItem.bbiAdd__ContinuePositive, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.ContinueMeasurementNegative, Item = BarMngrItem.bbiSubtract__ContinueNegative, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.CheckAll, Item = BarMngrItem.bbiCheckAll, Category = BarMngrCateg.SheetIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.UncheckAll, Item = BarMngrItem.bbiUnCheckAll, Category = BarMngrCateg.SheetIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.CopyVisible, Item = BarMngrItem.bbiCopy__Visible, Category = BarMngrCateg.SheetIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.PasteMeasurements, Item = BarMngrItem.bbiPaste__Measurements, Category = BarMngrCateg.SheetIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.Calculate, Item = BarMngrItem.bbiCalculate__WBS, Category = BarMngrCateg.SheetIsOpen.ToString(), PaintStyle = bbPaintStyle.CaptionGlyph, Type = bbType.Text }
                ,new BarButtonExn { Id = (int)BarMngrId.SumVisible, Item = BarMngrItem.bbiSumVisibleMeasurements__WBS, Category = BarMngrCateg.SheetIsOpen.ToString(), Caption = "Sum visible" }
                ,new BarButtonExn { Id = (int)BarMngrId.ExpandTree, Item = BarMngrItem.bbiExpand__Tree, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.CollapseTree, Item = BarMngrItem.bbiCollapse__Tree, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.AssignMeasurementToItems, Item = BarMngrItem.bbiAssignMeasurementToItems, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.EditHyperlink, Item = BarMngrItem.bbiEditHyperlink, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString(), Caption = "Edit hyperlink" }
                ,new BarButtonExn { Id = (int)BarMngrId.OpenHyperlink, Item = BarMngrItem.bbiHyperlink, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.CopyMsrmnts, Item = BarMngrItem.bbiCopySelectedMsrmnts, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.MoveMsrmnts, Item = BarMngrItem.bbiMoveSelectedMsrmnts, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.EditMsrmnts, Item = BarMngrItem.bbiEditSelectedMsrmnts, Category = BarMngrCateg.ProjectIsOpen.ToString() }
                ,new BarButtonExn { Id = (int)BarMngrId.ZoomOnMsrmnt, Item = BarMngrItem.bbiZoom__OnMsrmnt, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() }

                ,new BarButtonExn { Id = (int)BarMngrId.PasteMeasurementsDefinitions, Item = BarMngrItem.bbiPaste__MeasurementsDefinitions, Category = BarMngrCateg.SheetIsOpen.ToString() }
            };

            // All items share bb_ItemClick, which tells them apart by the Id set above.
            BarButton.AddToBarManager(this.bmMain, buttons, bb_ItemClick);

            // Tools bar links. BeginGroup starts a separated group, and ReportsMenu and Calculate
            // carry their sub-items as nested links.
            List<ButtonLink> link = new List<ButtonLink> 
            { 
                 new ButtonLink((int)BarMngrId.NewNonDrawingMeasurement)
                ,new ButtonLink((int)BarMngrId.NewWorkItemMeasurement)
                ,new ButtonLink((int)BarMngrId.ReportsMenu, true) { Items = new ButtonLink[] { new ButtonLink((int)BarMngrId.ReportWorkItems), new ButtonLink((int)BarMngrId.ReportMeasurements) } }
                ,new ButtonLink((int)BarMngrId.EditMeasurement) { BeginGroup = true }
                ,new ButtonLink((int)BarMngrId.AnalyseMeasurements)
                ,new ButtonLink((int)BarMngrId.DuplicateMeasurement)
                ,new ButtonLink((int)BarMngrId.DeleteMeasurement)
                ,new ButtonLink((int)BarMngrId.ContinueMeasurementPositive)
                ,new ButtonLink((int)BarMngrId.ContinueMeasurementNegative)
                ,new ButtonLink((int)BarMngrId.CheckAll) { BeginGroup = true }
                ,new ButtonLink((int)BarMngrId.UncheckAll)
                ,new ButtonLink((int)BarMngrId.CopyVisible)
                ,new ButtonLink((int)BarMngrId.PasteMeasurements)
                ,new ButtonLink((int)BarMngrId.Calculate) { BeginGroup = true, Items = new ButtonLink[] { new ButtonLink((int)BarMngrId.SumVisible) } }
            };

            // The Tools bar is filled from the list as it stands now. The inserts below reshape
            // the same list only for the popup.
            ButtonLink.AddToBar(bmMain.Bars["Tools"], link);

            // These inserts use indexes and shift every later entry. PasteMeasurementsDefinitions
            // goes in at 13, between PasteMeasurements and Calculate. The first item then gets a
            // separator, and Expand and Collapse are placed ahead of it at 0 and 1.
            link.Insert(13, new ButtonLink { ButtonId = (int)BarMngrId.PasteMeasurementsDefinitions });
            link[0].BeginGroup = true;
            link.Insert(0, new ButtonLink { ButtonId = (int)BarMngrId.ExpandTree });
            link.Insert(1, new ButtonLink { ButtonId = (int)BarMngrId.CollapseTree });

            // After the two inserts above, index 11 holds CheckAll. Copy, Move, Edit and Assign
            // for selected measurements therefore land at 11 to 14, just before the CheckAll
            // group. Changing any earlier insert moves them.
            link.Insert(11, new ButtonLink((int)BarMngrId.CopyMsrmnts));
            link.Insert(12, new ButtonLink((int)BarMngrId.MoveMsrmnts));
            link.Insert(13, new ButtonLink((int)BarMngrId.EditMsrmnts));
            link.Insert(14, new ButtonLink((int)BarMngrId.AssignMeasurementToItems));

            // Added at the end, so the hyperlink pair forms the last group of the popup.
            link.Add(new ButtonLink { ButtonId = (int)BarMngrId.EditHyperlink, BeginGroup = true });
            link.Add(new ButtonLink((int)BarMngrId.OpenHyperlink));

            // Inserted last, so 7 counts positions in the final list: after Expand, Collapse,
            // NewNonDrawing, NewWorkItem, Reports, Edit and Analyse. Zoom therefore sits just
            // before Duplicate.
            link.Insert(7, new ButtonLink((int)BarMngrId.ZoomOnMsrmnt));

            // The popup gets the extended list, and the main form then prepares the buttons of
            // this bar manager.
            ButtonLink.AddToPopup(ppMain, link);
            MainFrmOperations.MainFrmOps.PrepareButtons(this, bmMain);
        }

        /// <summary>
        /// Dispatches on the clicked item's Id, which AddButtons took from BarMngrId. ReportsMenu
        /// and Calculate only hold sub-items and do nothing themselves.
        /// </summary>
        protected virtual void bb_ItemClick(object sender, ItemClickEventArgs e)
        {
            switch ((BarMngrId)e.Item.Id)
            {
                case BarMngrId.NewNonDrawingMeasurement:
                    NonDrawingMeasurement(Guid.Empty);
                    break;
                case BarMngrId.NewWorkItemMeasurement:
                    NewMeasurement();
                    break;
                case BarMngrId.ReportsMenu:
                    break;
                case BarMngrId.ReportWorkItems:
                    ExportWPs();
                    break;
                case BarMngrId.ReportMeasurements:
                    ExportWPMeasurementsTable();
                    break;
                case BarMngrId.EditMeasurement:
                    EditMeasurement();
                    break;
                case BarMngrId.AnalyseMeasurements:
                    AnalyzeMeasurements();
                    break;
                case BarMngrId.DuplicateMeasurement:
                    // Commands that take an id read the focused row through CurMsrmntId, which
                    // gives Guid.Empty when the focused row is not a measurement.
                    DuplicateMeasurement(CurMsrmntId());
                    break;
                case BarMngrId.DeleteMeasurement:
                    DoDeleteMeasurement();
                    break;
                case BarMngrId.ContinueMeasurementPositive:
                    ContinueMeasurement(true, CurMsrmntId());
                    break;
                case BarMngrId.ContinueMeasurementNegative:
                    ContinueMeasurement(false, CurMsrmntId());
                    break;
                case BarMngrId.CheckAll:
                    SetMsrmntsSelection(true);
                    break;
                case BarMngrId.UncheckAll:
                    SetMsrmntsSelection(false);
                    break;
                case BarMngrId.CopyVisible:
                    ProjUIController.CopyVisible();
                    break;
                case BarMngrId.PasteMeasurements:
                // Both paste items share one call. The flag is true only when the definitions item
                // was clicked.
                case BarMngrId.PasteMeasurementsDefinitions:
                    ProjUIController.PasteMeasurements(e.Item.Id == (int)BarMngrId.PasteMeasurementsDefinitions);
                    break;
                case BarMngrId.Calculate:
                    break;
                case BarMngrId.SumVisible:
                    // Sums the Qnt field of the visible measurements in the WBSMeasurementsTree
                    // table.
                    ProjUIController.SumVisibleMeasurements(Proj.WBSMeasurementsTree, "Qnt");
                    break;
                case BarMngrId.ExpandTree:
                    tlMain.ExpandAll();
                    break;
                case BarMngrId.CollapseTree:
                    tlMain.CollapseAll();
                    break;
                case BarMngrId.AssignMeasurementToItems:
                    AssignMeasurementToItems();
                    break;
                case BarMngrId.EditHyperlink:
                    GetHyperlink();
                    break;
                case BarMngrId.OpenHyperlink:
                    OpenUri();
                    break;
                case BarMngrId.CopyMsrmnts:
                    CopyMsrmnts();
                    break;
                case BarMngrId.MoveMsrmnts:
                    MoveMsrmnts();
                    break;
                case BarMngrId.EditMsrmnts:
                    EditMsrmnts();
                    break;
                case BarMngrId.ZoomOnMsrmnt:
                    ZoomOnMsrmnt(CurMsrmntId());
                    break;
            }
        }

        /// <summary>
        /// Passes the relevant columns and the two options to WbsTreeAction, which builds the
        /// selection result. Copy and move ask for unit checks and clearing of multiple instances;
        /// the bulk edit asks for neither.
        /// </summary>
        private SelectedWBSMsrmnts GetSelectedMsrmnts(bool checkUnits, bool clearMultiple)
        {
            SelectWBSMsrmntsParams prms = new SelectWBSMsrmntsParams
            {
                MsrmntIdClmn = tlcMSRMNTGID
                , MsrmntParentId = tlMain.ParentFieldName
                , MsrmntTypeClmn = tlcMSRMNTType
                , SheetIdClmn = tlcSheetGID
                , WPUnitClmn = tlcWPUnit
                , DescrClmn = tlcWPDescr
                , NodeTypeClmn = tlcObjType
                , ClearMultiple = clearMultiple
                , CheckUnits = checkUnits
            };

            WbsTreeAction action = new WbsTreeAction(Proj, tlMain);
            SelectedWBSMsrmnts msrmnts = action.SelectedWBSMsrmnts(prms);

            return msrmnts;
        }

        /// <summary>
        /// Lets the user pick a target work item in the project's shared selection form. Returns
        /// its id, or Guid.Empty when nothing is picked or the id does not match exactly one WBS
        /// row.
        /// </summary>
        private Guid GetWI(string unit)
        {
            WPsSelFrm WBSSel2dFrm = Proj.ProjGlobals.WBSSel2dFrm;

            string strWIGID = WBSSel2dFrm.GetWPs(Guid.Empty.ToString(), false, false);
            // An empty result and the Guid.Empty text both count as no choice.
            if (string.IsNullOrEmpty(strWIGID) || strWIGID == Guid.Empty.ToString()) return Guid.Empty;

            // The chosen id must match exactly one row of Proj.WBS. Zero or several matches show
            // WorkItemNotFound.
            DataRow[] rows = Proj.WBS.Select(string.Format("WPGID = '{0}'", strWIGID));
            if (rows.Length != 1)
            {
                ilLIB.MsgBoxRsrc("WorkItemNotFound", false);
                return Guid.Empty;
            }

            string wpUnit = ilLIB.o2s(rows[0]["WPUnit"]);
            // Compares units ignoring case, so "M2" and "m2" match. On a mismatch, the selection's
            // unit and the work item's unit are both reported through ilLIB.MessageException.
            if (string.Compare(wpUnit, unit, true) != 0)
                ilLIB.MessageException(ResourceMngr.GetStrRsrc("WorkItemHasDifferentUnit") + " (" + unit  + ") (" + wpUnit + ")");

            return new Guid(strWIGID);
        }

        /// <summary>
        /// Copies the checked measurements under a work item the user picks, focuses that work
        /// item, then gathers notices and action errors into one message box.
        /// </summary>
        private void CopyMsrmnts()
        {
            SelectedWBSMsrmnts selected = GetSelectedMsrmnts(true, true);

            List<string> errors = null;
            if (selected.Selected.Count > 0)
            {
                Cursor oldCursor = Cursor.Current;
                try
                {
                    Guid wi = GetWI(selected.WIUnit);
                    // Returning here still restores the cursor through finally, but skips the
                    // summary message at the end of the method.
                    if (wi == Guid.Empty) return;

                    // A target work item that is itself part of the selection is refused with
                    // WorkItemInSelected.
                    if (selected.WIInSelected(wi))
                    {
                        ilLIB.MsgBoxRsrc("WorkItemInSelected");
                        return;
                    }

                    // The wait cursor is set only after the dialogs, so it covers the copy itself
                    // and not the user's choice.
                    Cursor.Current = Cursors.WaitCursor;
                    errors = m_WbsCreateNewMsrmnts.DoExecute(selected.Selected, wi);
                    // The target is found by its key because the tree's key field is WPGID.
                    tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(wi));
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }

            StringBuilder sb = new StringBuilder();
            // This test sits outside the Count check. The multiple-instances notice can therefore
            // appear even when no measurement ended up selected.
            if (selected.InMultipleWorkItems.Count > 0) sb.AppendLine(ResourceMngr.GetStrRsrc("MsrmntMultipleInstancesFound"));
            if (errors != null)
            {
                foreach (var item in errors)
                    sb.AppendLine(item);
            }

            if (sb.Length > 0) ilLIB.MsgBox(sb.ToString());
        }

        /// <summary>
        /// Same flow as CopyMsrmnts, but it moves the measurements and then sets visible again
        /// those that were visible before the move.
        /// </summary>
        private void MoveMsrmnts()
        {
            SelectedWBSMsrmnts selected = GetSelectedMsrmnts(true, true);

            List<string> errors = null;
            if (selected.Selected.Count > 0)
            {
                Cursor oldCursor = Cursor.Current;
                try
                {
                    Guid wi = GetWI(selected.WIUnit);
                    if (wi == Guid.Empty) return;

                    if (selected.WIInSelected(wi))
                    {
                        ilLIB.MsgBoxRsrc("WorkItemInSelected");
                        return;
                    }

                    // Records the ids of the selected measurements whose Visible cell reads "1"
                    // before the move. The loop after the move uses them to set those measurements
                    // visible again.
                    List<Guid> visibleMsrmntIds = new List<Guid>();
                    foreach (var item in selected.Selected)
                    {
                        TreeListNode measurementNode = tlMain.FindNodeByKeyID(item.KeyId);
                        if (measurementNode.GetValue(tlcVisible).ToString() == "1") visibleMsrmntIds.Add(item.MsrmntId);
                    }

                    Cursor.Current = Cursors.WaitCursor;
                    // The move errors are gathered here and shown after the finally block,
                    // together with the multiple-instances notice.
                    errors = m_WbsMoveMsrmnts.DoExecute(selected.Selected, wi);

                    // restore visibility of measurements
                    foreach (var msrmntId in visibleMsrmntIds)
                        SetMeasurementVisibility(msrmntId.ToString(), true);

                    tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(wi));
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }

            StringBuilder sb = new StringBuilder();
            if (selected.InMultipleWorkItems.Count > 0) sb.AppendLine(ResourceMngr.GetStrRsrc("MsrmntMultipleInstancesFound"));
            if (errors != null)
            {
                foreach (var item in errors)
                    sb.AppendLine(item);
            }

            if (sb.Length > 0) ilLIB.MsgBox(sb.ToString());
        }

        private void EditMsrmnts()
        {
            // Collects the selection without unit checks and without clearing multiple instances.
            // WbsEditMsrmnts then converts the list and edits it.
            SelectedWBSMsrmnts selected = GetSelectedMsrmnts(false, false);

            WbsEditMsrmnts action = new WbsEditMsrmnts(Proj, tlMain);
            action.DoExecute(action.ConvertList(selected.Selected));
        }

        /// <summary>
        /// Opens the stored hyperlink of the selected measurement, or of the selected work item
        /// when no measurement id is set. Returns when the spec has neither a measurement id nor
        /// IsWP.
        /// </summary>
        private void OpenUri()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntGID == Guid.Empty && !ns.IsWP) return;

            string uri = ns.msrmntGID != Guid.Empty ?
                Proj.GetMsrmntHyperlink(ns.msrmntGID) : Proj.GetWBSHyperlink(ns.wpGID);

            ilStandardLIB.OpenUri(uri);
        }

        /// <summary>
        /// Edits the hyperlink in an input dialog prefilled with the current value. uri is passed
        /// by ref, and the new value is stored only when GetValue returns true: on the measurement
        /// if one is selected, otherwise on the work item.
        /// </summary>
        private void GetHyperlink()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntGID == Guid.Empty && !ns.IsWP) return;

            object uri = ns.msrmntGID != Guid.Empty ?
                Proj.GetMsrmntHyperlink(ns.msrmntGID) : Proj.GetWBSHyperlink(ns.wpGID);

            if (ILVSLib.InputValueFrm.GetValue(ResourceMngr.GetStrRsrc("EnterHyperlink"), ResourceMngr.GetStrRsrc("Hyperlink"), "H", false, 400, ref uri))
            {
                if (ns.msrmntGID != Guid.Empty)
                    Proj.StoreMsrmntHyperlink(ns.msrmntGID, uri.ToString());
                else
                    Proj.StoreWBSHyperlink(ns.wpGID, uri.ToString());
            }
        }

        /// <summary>
        /// Sets up both hyperlink items before the popup opens. With WBSHyperlinkAvailable off,
        /// both are hidden. Otherwise the edit item is enabled for a measurement or work item row,
        /// and the open item shows the link as its caption only when a link exists.
        /// </summary>
        protected override void BeforePopup()
        {
            WPTreeNodeSpec ns = GetNodeSpec();

            BarItem meh = GetButton(BarMngrItem.bbiEditHyperlink);
            BarItem mh = GetButton(BarMngrItem.bbiHyperlink);

            if (!AppSpec.Flags.WBSHyperlinkAvailable)
            {
                meh.Visibility = BarItemVisibility.Never;
                mh.Visibility = BarItemVisibility.Never;
                return;
            }

            meh.Enabled = true;
            if (ns.msrmntGID == Guid.Empty && (!AppSpec.Flags.WBSHyperlinkAvailable || !ns.IsWP)) meh.Enabled = false;

            // When the edit item is disabled, uri stays null, and the next line hides the open
            // item.
            string uri = !meh.Enabled ? null : ns.msrmntGID != Guid.Empty ?
                Proj.GetMsrmntHyperlink(ns.msrmntGID) : Proj.GetWBSHyperlink(ns.wpGID);

            mh.Visibility = string.IsNullOrEmpty(uri) ? BarItemVisibility.Never : BarItemVisibility.Always;
            mh.Caption = uri;
            mh.Enabled = true;
        }

        /// <summary>
        /// Returns the row's ObjType text, or an empty string for a null node or a null value.
        /// IsMeasurementRow and IsWIRow classify rows from this text.
        /// </summary>
        protected string ObjType(TreeListNode nd)
        {
            if (nd == null) return "";
            return nd.GetValue(tlcObjType) != null ? nd.GetValue(tlcObjType).ToString() : "";
        }

        /// <summary>
        /// With Guid.Empty, creates a new measurement with no drawing operations; with an id, loads
        /// that measurement for editing. In both cases the dialog edits it, and Save runs with
        /// NotifyAfterSave only when the dialog was not cancelled.
        /// </summary>
        private void NonDrawingMeasurement(Guid msrmntGID)
        {
            Msrmnt2d msrmnt = null;

            if (msrmntGID == Guid.Empty)
            {
                msrmnt = MsrmntBase.AddMeasurement(OperationId, Proj, Guid.Empty, Guid.Empty, MsrmntClassType.mctShape2d, "B003", null, null, 0, string.Empty) as Msrmnt2d;
                msrmnt.MsrmntDrngOperations = null;
                msrmnt.MSRMNTCustomMeasurementGID = Guid.Empty.ToString();
                // EditMeasurement and DoDeleteMeasurement test for type 0 to route such
                // measurements back to this dialog and to DeleteNonDrawingMeasurement.
                msrmnt.MSRMNTType = 0;
                msrmnt.OperationMode = MeasurementOpMode.momNewMeasurement;
            }
            else
            {
                msrmnt = MsrmntBase.LoadMeasurement(OperationId, Proj, msrmntGID, MsrmntClassType.mctShape2d, null, null, null) as Msrmnt2d;
                msrmnt.OperationMode = MeasurementOpMode.momEditMeasurement;
            }

            using (Msrmnt2dFrm frm = new Msrmnt2dFrm(Proj, msrmnt))
            {
                if (frm.ShowDialog() == DialogResult.Cancel) return;
                msrmnt.Save(new ObroRel.Msrmnts2d.Common.MsrmntSaveParams { NotifyAfterSave = true });
            }
        }

        /// <summary>
        /// Starts a drawing measurement for the focused row. The unit comes from the work item, or
        /// from the parent when a measurement row is focused. The dialog then picks the sheet and
        /// the measurement type.
        /// </summary>
        protected void NewMeasurement()
        {
            if (tlMain.FocusedNode == null) return;
            if (IsTextNode(tlMain.FocusedNode)) return;
            // For a focused measurement row, the unit is read from its parent work item node.
            string unit = ((exnExtensions.IsMeasurementRow(ObjType(tlMain.FocusedNode))) ?
                tlMain.FocusedNode.ParentNode.GetValue(tlcWPUnit) : tlMain.FocusedNode.GetValue(tlcWPUnit)).ToString();

            using (NewMsrmnt2dFrm frm = new NewMsrmnt2dFrm(Proj, ILStandardLIB.UnitsLIB.UnitType(exnServices.ExnAppServices.Lib.UnitAliases, unit), DrawingOperationMode.domWithoutDrawing))
            {
                if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                // The tree selection is saved before the sheet opens and restored afterwards, so
                // the user's selection survives GoToWPDrawing.
                List<object> selected = ilLIB.StoreSelected(tlMain);
                // SelectedWbsItems supplies the selected work item ids joined with ";". Passing
                // newMeasurement true makes GoToWPDrawing set the sheet's measurement visibility
                // instead of showing one work item's measurements.
                OpeningSheetResult result = GoToWPDrawing(SelectedWbsItems(), frm.SheetGID.ToString(), true);
                ilLIB.RestoreSelected(tlMain, selected);

                if (ProjUIController.CurDocCtrl != null)
                {
                    // No measurement starts on a read-only sheet. The locked warning names the
                    // editing user and is skipped when the result is osrOpened.
                    if (!ProjUIController.CurDocCtrl.FrmIsReadOnly)
                        CurOperationModeBase.AddMeasurement(frm.MeasurementType, frm.CustomMeasurementGID);
                    else
                    {
                        if (result != OpeningSheetResult.osrOpened) XtraMessageBox.Show(string.Format(ResourceMngr.GetStrRsrc("DataAreLocked"), ProjUIController.CurDocCtrl.UserEditingSheet), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetButtons();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a ProjectOpened notification for this project, then shows the modal work item
        /// report.
        /// </summary>
        private void ExportWPs()
        {
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectOpened, Proj.ProjGID, null));

            using (WPMeasurementsTreeFrm frm = new WPMeasurementsTreeFrm(Proj))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Sends the same ProjectOpened notification, then shows the modal measurement table
        /// report.
        /// </summary>
        private void ExportWPMeasurementsTable()
        {
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectOpened, Proj.ProjGID, null));

            using (WPMeasurementsTableFrm frm = new WPMeasurementsTableFrm(Proj))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Returns when no measurement is focused or the selected measurement has type 0.
        /// GoToSheet(false) opens the sheet without requiring a checkout, since zooming does not
        /// edit.
        /// </summary>
        private void ZoomOnMsrmnt(Guid msrmntId)
        {
            if (msrmntId == Guid.Empty) return;
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntType == 0 && ns.msrmntNodeType == NodeIsMeasurement) return;
            if (!GoToSheet(false)) return;

            if (CurOperationModeBase != null) CurOperationModeBase.ZoomOnMsrmnt(msrmntId);
        }

        /// <summary>
        /// Type 0 measurement rows are edited in NonDrawingMeasurement's dialog. Any other
        /// measurement needs its sheet open and checked out before the operation mode edits it.
        /// </summary>
        private void EditMeasurement()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntType == 0 && ns.msrmntNodeType == NodeIsMeasurement)
            {
                NonDrawingMeasurement(ns.msrmntGID);
                return;
            }

            if (!GoToSheet(true)) return;

            if (CurOperationModeBase != null) CurOperationModeBase.EditMeasurement(ns.msrmntGID.ToString());
        }

        /// <summary>
        /// For a measurement row, the work item id passed is Guid.Empty and the measurement id is
        /// set. For other rows, the spec's wpGID goes with its measurement id.
        /// </summary>
        private void AnalyzeMeasurements()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            using (MeasurementAnalysisFrm analFrmA = new MeasurementAnalysisFrm(Proj,
                ns.msrmntNodeType == NodeIsMeasurement ? Guid.Empty : ns.wpGID, ns.msrmntGID))
            {
                analFrmA.ShowDialog();
            }
        }

        /// <summary>
        /// The sheet must be open and checked out. The current document control then duplicates the
        /// measurement.
        /// </summary>
        private void DuplicateMeasurement(Guid msrmntId)
        {
            if (!GoToSheet(true)) return;

            if (ProjUIController.CurDocCtrl != null) ProjUIController.CurDocCtrl.DuplicateMsrmnt(msrmntId);
        }

        /// <summary>
        /// Acts only when the focused row is a measurement whose SheetGID is the Guid.Empty text.
        /// After confirmation, it loads the measurement, deletes it and refreshes the buttons.
        /// </summary>
        private void DeleteNonDrawingMeasurement()
        {
            string objType = "";
            if (tlMain.FocusedNode != null) objType = ObjType(tlMain.FocusedNode);
            if (!(exnExtensions.IsMeasurementRow(objType) && tlMain.FocusedNode.GetValue("SheetGID").ToString() == Guid.Empty.ToString())) return;

            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteMeasurement"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

            Msrmnt2d m = MsrmntBase.LoadMeasurement(OperationId, Proj, new Guid(tlMain.FocusedNode.GetValue(tlcMSRMNTGID).ToString()), MsrmntClassType.mctShape2d, null, null, null) as Msrmnt2d;
            m.Delete(true);

            SetButtons();
        }

        /// <summary>
        /// Picks the node to focus afterwards before deleting: the previous sibling, otherwise the
        /// parent. Deletion runs only when such a node exists, and focus moves only when the
        /// document control reports success.
        /// </summary>
        private void DeleteMeasurement(Guid msrmntId)
        {
            if (!GoToSheet(true)) return;
            if (ProjUIController.CurDocCtrl == null) return;

            TreeListNode nd = null;
            nd = tlMain.FocusedNode.PrevNode;
            if (nd == null) nd = tlMain.FocusedNode.ParentNode;
            if (nd != null)
            {
                if (ProjUIController.CurDocCtrl.DeleteMeasurement(msrmntId, "DeleteMeasurement"))
                    tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(nd[tlMain.KeyFieldName]));
            }
        }

        /// <summary>
        /// Positive types are deleted through their sheet and type 0 through
        /// DeleteNonDrawingMeasurement. A negative type does nothing.
        /// </summary>
        private void DoDeleteMeasurement()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntType > 0) DeleteMeasurement(CurMsrmntId());
            else if (ns.msrmntType == 0) DeleteNonDrawingMeasurement();
        }

        /// <summary>
        /// isPlus chooses positive or negative continuation. The sheet must be open and checked out
        /// first.
        /// </summary>
        private void ContinueMeasurement(bool isPlus, Guid msrmntId)
        {
            if (!GoToSheet(true)) return;

            if (ProjUIController.CurDocCtrl != null) CurOperationModeBase.ContinueMeasurement(isPlus, msrmntId);
        }

        /// <summary>
        /// Works only when the single selected row is a measurement. It passes this control and the
        /// measurement id to the static helper on Msrmnts2dTreeCtrl.
        /// </summary>
        private void AssignMeasurementToItems()
        {
            WPTreeNodeSpec ns = GetNodeSpec();
            if (ns.msrmntNodeType != NodeIsMeasurement) return;
            Msrmnts2dTreeCtrl.AssignMsrmntToItems(OperationId, this, ns.msrmntGID);
        }

        /// <summary>
        /// Uses the focused node, while GetNodeSpec uses the selection. A missing focus or a
        /// non-measurement row gives Guid.Empty.
        /// </summary>
        private Guid CurMsrmntId()
        {
            if ((tlMain.FocusedNode != null) && (exnExtensions.IsMeasurementRow(ObjType(tlMain.FocusedNode))))
                return new Guid(tlMain.FocusedNode.GetValue(tlcMSRMNTGID).ToString());
            return Guid.Empty;
        }

        /// <summary>
        /// Describes the selection only when exactly one row is selected; otherwise the spec is
        /// returned as constructed. A measurement row fills the node type, the measurement type and
        /// id, and the parent's key as wpGID. Any other row with a key gets that key as wpGID and
        /// IsWP from IsWIRow, so a group row has wpGID set but IsWP false.
        /// </summary>
        private WPTreeNodeSpec GetNodeSpec()
        {
            WPTreeNodeSpec ns = new WPTreeNodeSpec();
            if (tlMain.Selection.Count == 1)
            {
                TreeListNode tln = tlMain.Selection[0];
                if (tln == null) return ns;

                if (exnExtensions.IsMeasurementRow(ObjType(tln)))
                {
                    ns.msrmntNodeType = NodeIsMeasurement;
                    ns.msrmntType = ilLIB.ToInt(tln.GetValue(tlcMSRMNTType), -1);
                    ns.msrmntGID = new Guid(tln.GetValue(tlcMSRMNTGID).ToString());
                    try
                    {
                            ns.wpGID = new Guid(tln.ParentNode[tlMain.KeyFieldName].ToString());
                    }
                    catch 
                    {
                        throw;
                    }
                }
                else if (tln[tlMain.KeyFieldName] != null)
                {
                    ns.wpGID = new Guid(tln[tlMain.KeyFieldName].ToString());
                    ns.IsWP = exnExtensions.IsWIRow(ObjType(tln));
                }
            }
            return ns;
        }

        /// <summary>
        /// Builds the ";"-joined work item ids passed to GoToWPDrawing. One selected measurement
        /// gives its parent id, and one work item gives its own id. Several rows give each distinct
        /// work item id in selection order and skip measurements: work items A and B plus a
        /// measurement give "A;B".
        /// </summary>
        private string SelectedWbsItems()
        {
            List<string> ids = new List<string>();
            if (tlMain.Selection.Count == 1)
            {
                string objType = ObjType(tlMain.Selection[0]);
                if (exnExtensions.IsMeasurementRow(objType))
                    ids.Add(tlMain.Selection[0].GetValue(tlMain.ParentFieldName).ToString());
                else if (exnExtensions.IsWIRow(objType))
                    ids.Add(tlMain.Selection[0].GetValue(tlMain.KeyFieldName).ToString());
            }
            else
            {
                foreach (TreeListNode nd in tlMain.Selection)
                    if (exnExtensions.IsWIRow(ObjType(nd)))
                    {
                        string n = nd.GetValue(tlMain.KeyFieldName).ToString();
                        if (ids.IndexOf(n) < 0) ids.Add(n);
                    }
            }
            return string.Join(";", ids);
        }

        /// <summary>
        /// Writes 1 or 0 into the Visible cell of every node that holds the measurement. Each
        /// WBSMeasurementsTree row with that MSRMNTGID supplies a WPGID key, and the matching
        /// node's parent is expanded.
        /// </summary>
        protected override void SetMeasurementVisibility(string Id, bool Set2Visible)
        {
            // m_SettingMeasurementVisibility, from the base class, keeps a nested call from
            // running while one is in progress. The finally block clears it even when a lookup
            // throws.
            if (m_SettingMeasurementVisibility) return;

            try
            {
                int flagV = Set2Visible ? 1 : 0;
                m_SettingMeasurementVisibility = true;
                DataRow[] rows = Proj.WBSMeasurementsTree.Select(string.Format("MSRMNTGID = '{0}'", Id));
                foreach (DataRow row in rows)
                {
                    // Converts the WPGID text to a Guid so it matches the Guid key values, which
                    // also use Guid.Empty as the root.
                    TreeListNode nd = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(row["WPGID"].ToString()));
                    if (nd != null)
                    {
                        nd.SetValue(tlcVisible, flagV);
                        if (nd.ParentNode != null) nd.ParentNode.Expanded = true;
                    }
                }
            }
            finally
            {
                m_SettingMeasurementVisibility = false;
            }
        }

        /// <summary>
        /// Opens the focused row's sheet and reports whether a measurement command may continue. It
        /// returns false while drawing, with no focused node or with no current document. With
        /// checkIfLocked, it also returns false, after refreshing the buttons, when the sheet is
        /// not checked out by this user.
        /// </summary>
        private bool GoToSheet(bool checkIfLocked)
        {
            if (ProjUIController.IsDrawing) return false;
            TreeListNode tln = null;
            if ((tln = tlMain.FocusedNode) == null) return false;
            PrepareWPsNodeSheet(tlMain.FocusedNode, true);
            // Restores the node captured before PrepareWPsNodeSheet, since opening the sheet can
            // move the focus.
            tlMain.FocusedNode = tln;
            if (ProjUIController.CurDocCtrl == null) return false;
            // The document code is built from the project id, the current document's drawing id
            // and the current sheet id. The sheet counts as locked for this user only when its
            // mode is umCheckedOut.
            bool lockedForMe = Proj.Services.GetObjectMode(DataItem.Prj, Proj.Services.DocCode(Proj.ProjGID, new Guid(exnExtensions.DrawingGID(ProjUIController.CurDoc)), new Guid(ProjUIController.CurDocCtrl.SheetGID))) == ObjectUseMode.umCheckedOut;
            if (!lockedForMe & checkIfLocked)
            {
                SetButtons();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false while drawing, for a null node, or when the sheet could not be opened.
        /// Non-measurement rows, and measurements whose SheetGID is the Guid.Empty text, return
        /// true without opening anything.
        /// </summary>
        private bool PrepareWPsNodeSheet(TreeListNode node, bool Set2Visible)
        {
            if (ProjUIController.IsDrawing) return false;
            if (node == null) return false;
            if (!exnExtensions.IsMeasurementRow(ObjType(node))) return true;

            string SheetGID = node.GetValue(tlcSheetGID).ToString();
            if (SheetGID != Guid.Empty.ToString())
            {
                Cursor oldCursor = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    OpeningSheetResult result;
                    try
                    {
                        // Focus moves from page changes are suppressed only for the length of
                        // GoToWPDrawing. The finally block re-enables them even if the open
                        // throws.
                        m_SkipSetFocuseNode = true;
                        result = GoToWPDrawing(node.ParentNode[tlMain.KeyFieldName].ToString(), node.GetValue(tlcSheetGID).ToString(), false);
                    }
                    finally
                    {
                        m_SkipSetFocuseNode = false;
                    }

                    if (result == OpeningSheetResult.osrNotOpened) return false;

                    string strMsrmntGID = node.GetValue(tlcMSRMNTGID).ToString();
                    // For results other than osrOpened, the measurement's visibility is set on its
                    // layer when the document can do that, otherwise on the tree rows. For
                    // osrOpened, GoToWPDrawing has already shown the work item's measurements.
                    if (result != OpeningSheetResult.osrOpened)
                    {
                        // try to use Layers for visibility
                        if (!ProjUIController.CurDocCtrl.SetLayerVisibility(strMsrmntGID, Set2Visible))
                            SetMeasurementVisibility(strMsrmntGID, Set2Visible);
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the sheet in domWithoutDrawing mode and returns the result, turning a missing
        /// document control into osrNotOpened. Only osrOpened changes what is shown: an existing
        /// measurement shows its work item's measurements, and a new measurement sets the sheet's
        /// measurement visibility.
        /// </summary>
        private OpeningSheetResult GoToWPDrawing(string aWPGID, string aDRNGGID, bool newMeasurement)
        {
            OpeningSheetResult result = OpeningSheetResult.osrNotOpened;

            Cursor oldCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                result = ProjUIController.OpenSheet(aDRNGGID, false, DrawingOperationMode.domWithoutDrawing);
                // Returning here still restores the cursor through the outer finally.
                if ((result == OpeningSheetResult.osrNotOpened) || (ProjUIController.CurDocCtrl == null)) return OpeningSheetResult.osrNotOpened;
                if (result == OpeningSheetResult.osrOpened)
                {
                    if (!newMeasurement)
                    {
                        try
                        {
                            // EndUpdate runs in finally, so tree painting is resumed even if
                            // ShowWPMeasurements throws.
                            tlMain.BeginUpdate();
                            ProjUIController.CurDocCtrl.ShowWPMeasurements(aWPGID);
                        }
                        finally
                        {
                            tlMain.EndUpdate();
                        }
                    }
                    else SetSheetMeasurementsVisibility(ProjUIController.CurDoc);
                }
            }
            finally
            {
                Cursor.Current = oldCursor;
            }

            return result;
        }

        /// <summary>
        /// Binds the tree to the WPGID key and the ObjParentGID parent with Guid.Empty as root
        /// value. Rows whose parent is Guid.Empty are therefore top-level nodes.
        /// </summary>
        protected override void SetupTree()
        {
            base.SetupTree();
            tlMain.KeyFieldName = "WPGID";
            tlMain.ParentFieldName = "ObjParentGID";
            tlMain.RootValue = Guid.Empty;

            // Applies the key and parent settings to whatever data source the tree currently
            // holds.
            ilUIUtils.AssignKeyParent(tlMain, tlMain.DataSource);
            if (!m_EventRegistered)
            {
                this.tlMain.MouseDown += new MouseEventHandler(TreeList_MouseDown);
                tlMain.DoubleClick += new EventHandler(tlWPs_DoubleClick);
                tlMain.GetSelectImage += new GetSelectImageEventHandler(tlWPs_GetSelectImage);
                tlMain.SelectionChanged += new EventHandler(tlWPs_SelectionChanged);
                tlMain.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(tlWPs_CustomDrawNodeCell);
                tlMain.CompareNodeValues += new CompareNodeValuesEventHandler(tl_CompareNodeValues);
                tlMain.FocusedNodeChanged += new FocusedNodeChangedEventHandler(tlMain_FocusedNodeChanged);
                riVisible.CheckedChanged += new EventHandler(riWPsMeasurementVisible_CheckedChanged);
                tlMain.BeforeFocusNode += new BeforeFocusNodeEventHandler(tlMain_BeforeFocusNode);
                m_EventRegistered = true;
            }
            // Made editable so the checkbox can raise CheckedChanged. SetVisibilityColumnFocus
            // decides which rows may focus this cell.
            tlcVisible.OptionsColumn.ReadOnly = false;
            tlcVisible.OptionsColumn.AllowEdit = true;

            FixColmnsVisibility();
            // Multi-select lets GetNodeSpec, SelectedWbsItems, GetSelectedNodes and the copy and
            // move commands see more than one row.
            tlMain.OptionsSelection.MultiSelect = true;
        }

        /// <summary>
        /// A double-click opens the focused measurement's sheet and makes the measurement visible.
        /// </summary>
        private void tlWPs_DoubleClick(object sender, EventArgs e)
        {
            PrepareWPsNodeSheet(tlMain.FocusedNode, true);
        }

        /// <summary>
        /// Measurement rows get the measurement icon, work item rows an icon chosen by WIType, and
        /// all other rows the group icon. A null WIType uses index 0, WIType 10 uses index 3, and
        /// other values index the list directly. WIType must therefore be 0 to 3 or 10: 2 gives
        /// bzprcPROD16.
        /// </summary>
        protected override void SetNodeImage(GetSelectImageEventArgs e)
        {
            if (e.Node != null)
                if (exnExtensions.IsMeasurementRow(ObjType(e.Node)))
                    e.NodeImageIndex = m_MeasurementImageId;
                else if (exnExtensions.IsWIRow(ObjType(e.Node)))
                {
                    object wiType = e.Node.GetValue(tlcWIType);
                    if (wiType == DBNull.Value) e.NodeImageIndex = m_WPImageIDs[0];
                    else
                    {
                        int iwiType = ilLIB.o2i(wiType);
                        e.NodeImageIndex = m_WPImageIDs[iwiType == 10 ? 3 : iwiType];
                    }
                }
                else e.NodeImageIndex = m_GroupImageId;
        }

        /// <summary>
        /// The Visible cell can take focus only on a measurement row whose SheetGID equals the
        /// current document's sheet. With no document it cannot take focus, and a null node changes
        /// nothing.
        /// </summary>
        protected override void SetVisibilityColumnFocus(TreeListNode node)
        {
            if (node != null) tlcVisible.OptionsColumn.AllowFocus = (exnExtensions.IsMeasurementRow(ObjType(node))) && ((ProjUIController.CurDocCtrl != null) && (node.GetValue(tlcSheetGID).ToString() == ProjUIController.CurDocCtrl.SheetGID));
        }

        private void tlMain_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            SetVisibilityColumnFocus(e.Node);
        }

        private void tlWPs_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            SetNodeImage(e);
        }

        /// <summary>
        /// While IsDrawing is set, no node can take the focus.
        /// </summary>
        private void tlMain_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            if (ProjUIController.IsDrawing) e.CanFocus = false;
        }

        /// <summary>
        /// Button states depend on the selection, so they are recomputed on every change.
        /// </summary>
        private void tlWPs_SelectionChanged(object sender, EventArgs e)
        {
            SetButtons();
        }

        /// <summary>
        /// Highlights unselected measurement rows that belong to the current sheet, and rewrites
        /// cell text according to the row kind.
        /// </summary>
        void tlWPs_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            bool isMeasurement = exnExtensions.IsMeasurementRow(ObjType(e.Node));
            bool isCurSheetNode = false;
            if (isMeasurement)
            {
                string n = e.Node.GetValue(tlcSheetGID).ToString();
                if ((ProjUIController.CurDocCtrl != null) && (n == ProjUIController.CurDocCtrl.SheetGID)) isCurSheetNode = true;
            }
            if (!e.Node.IsSelected && isCurSheetNode)
            {
                Color c = tlMain.ViewInfo.PaintAppearance.Row.BackColor;
                double fraction = 1.3;
                // Lightens each channel of the row back color by 1.3, capped at 230. A channel of
                // 150 becomes 195, and 200 becomes 260, capped to 230.
                c = Color.FromArgb(Math.Min(230, (int)Math.Round(c.R * fraction)), Math.Min(230, (int)Math.Round(c.G * fraction)), Math.Min(230, (int)Math.Round(c.B * fraction)));
                e.Appearance.BackColor = c;
            }

            if (isMeasurement)
            {
                // Measurement expressions go through Num2View, and the unit cell is blank on
                // measurement rows.
                if (e.Column == tlcWPExpr) e.CellText = ilLIB.Num2View(e.CellText);
                else if (e.Column == tlcWPUnit) e.CellText = "";

                // Handled skips the default painting, so the Visible checkbox is not drawn on
                // measurements of other sheets.
                e.Handled = ((!isCurSheetNode) && (e.Column == tlcVisible));
            }
            else
            {
                // Non-measurement rows show Qnt only for work items, hide SheetGID and format the
                // price with "F=n2". The Visible and Color cells are never painted on these rows.
                if (e.Column == tlcQnt)
                {
                    e.CellText = "";
                    if (exnExtensions.IsWIRow(ObjType(e.Node))) e.CellText = ilLIB.Double2Str(e.Node.GetValue(tlcQnt), "");
                }
                else if (e.Column == tlcSheetGID) e.CellText = "";
                else if (e.Column == tlcWPPrice) e.CellText = ilLIB.Double2Str(e.Node.GetValue(tlcWPPrice), "F=n2");
                e.Handled = ((e.Column == tlcVisible) || (e.Column == tlcColor));
            }
        }

        /// <summary>
        /// Sorts the category column by its displayed text, ignoring case, rather than by the
        /// stored id. Other columns keep the default comparison.
        /// </summary>
        private void tl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            if (e.Column == tlcMSRMNTMCGID)
                e.Result = string.Compare(e.Node1.GetDisplayText(e.Column), e.Node2.GetDisplayText(e.Column), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// EndCurrentEdit commits the checkbox value to the row before PrepareWPsNodeSheet opens
        /// the sheet with the new state.
        /// </summary>
        private void riWPsMeasurementVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (tlMain.FocusedNode == null) return;
            tlMain.EndCurrentEdit();
            PrepareWPsNodeSheet(tlMain.FocusedNode, (sender as CheckEdit).Checked);
        }

        /// <summary>
        /// Rebinds the tree to a fresh view of WBSMeasurementsTree. m_Loading, from the base class,
        /// makes nested calls return at once, and the finally block undoes the increment made after
        /// base.UpdateTree.
        /// </summary>
        protected override void UpdateTree(bool focusToTop)
        {
            if (m_Loading > 0) return;
            base.UpdateTree(focusToTop);
            try
            {
                m_Loading++;
                tlMain.BeginUpdate();

                ilUIUtils.AssignDataSource(tlMain, null);
                try
                {
                    // Exceptions from ClearNodes are swallowed so the rebind carries on.
                    tlMain.ClearNodes();
                }
                catch
                {
                }

                // Key, parent and root are set again after the tree was unbound, before the new
                // view is assigned.
                tlMain.KeyFieldName = "WPGID";
                tlMain.ParentFieldName = "ObjParentGID";
                tlMain.RootValue = Guid.Empty;
                DataView view = Proj.WBSMeasurementsTree.AsDataView();
                ilUIUtils.AssignDataSource(tlMain, view);
                tlMain.ForceInitialize();
                // For IsAMPHYMProduct and IsAMPKHYMProduct the tree sorts by description;
                // otherwise it sorts by ObjPos.
                if (LicenseController.IsAMPHYMProduct || LicenseController.IsAMPKHYMProduct)
                    tlcWPDescr.SortOrder = SortOrder.Ascending;
                else
                    tlcObjPos.SortOrder = SortOrder.Ascending;
                tlMain.ExpandAll();
                tlMain.EndUpdate();
                // After everything is expanded, the first visible row gets the focus.
                tlMain.SetFocusedNode(tlMain.GetNodeByVisibleIndex(0));

                // These id and type columns hold internal values, so users cannot add them through
                // the customization form.
                tlcMSRMNTGID.OptionsColumn.ShowInCustomizationForm = false;
                tlcMSRMNTMCGID.OptionsColumn.ShowInCustomizationForm = false;
                tlcMSRMNTType.OptionsColumn.ShowInCustomizationForm = false;
                tlcSheetGID.OptionsColumn.ShowInCustomizationForm = false;
                tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
                tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
                tlcWIType.OptionsColumn.ShowInCustomizationForm = false;
                SetMsrmntVisibility(null, true);
                tlMain.OptionsSelection.InvertSelection = false;
            }
            finally
            {
                m_Loading--;
            }
        }

        /// <summary>
        /// With updateDataSource false, creates lookup editors with no buttons and an empty null
        /// text, and attaches them to the columns. With true, only rebinds existing lookup editors
        /// to the current Sheets, Measurements and Categories tables.
        /// </summary>
        protected override void UpdateRepositoryItems(bool updateDataSource)
        {
            if (updateDataSource)
            {
                if (tlcSheetGID.ColumnEdit is RepositoryItemLookUpEdit) ilUIUtils.AssignDataSource(tlcSheetGID.ColumnEdit as RepositoryItemLookUpEdit, Proj.Sheets);
            }
            else
            {
                int i = tlMain.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Sheets, "SheetGID", "SheetTitle", new string[] { "SheetTitle" }));
                tlMain.RepositoryItems[i].NullText = "";
                (tlMain.RepositoryItems[i] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcSheetGID.ColumnEdit = tlMain.RepositoryItems[i];
            }

            // The five measurement columns all bind MSRMNTGID, and each lookup shows a different
            // Measurements field at the same index: tlcLength shows MSRMNTLength.
            string[] flds = { "MSRMNTExpr", "MSRMNTComments", "MSRMNTCount", "MSRMNTLength", "MSRMNTArea" };
            TreeListColumn[] cols = { tlcWPExpr, tlcWPComments, tlcCount, tlcLength, tlcArea };
            for (int j = 0; j < flds.Length; j++)
            {
                if (updateDataSource)
                {
                    if (cols[j].ColumnEdit is RepositoryItemLookUpEdit) ilUIUtils.AssignDataSource(cols[j].ColumnEdit as RepositoryItemLookUpEdit, Proj.Measurements);
                }
                else
                {
                    int i = tlMain.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Measurements, "MSRMNTGID", flds[j], new string[] { flds[j] }));
                    tlMain.RepositoryItems[i].NullText = "";
                    (tlMain.RepositoryItems[i] as RepositoryItemLookUpEdit).Buttons.Clear();
                    cols[j].ColumnEdit = tlMain.RepositoryItems[i];
                    // j above 1 right-aligns Count, Length and Area. Expr and Comments keep the
                    // default alignment.
                    if (j > 1) cols[j].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                }
            }

            if (updateDataSource)
            {
                if (tlcMSRMNTMCGID.ColumnEdit is RepositoryItemLookUpEdit) ilUIUtils.AssignDataSource(tlcMSRMNTMCGID.ColumnEdit as RepositoryItemLookUpEdit, Proj.Categories);
            }
            else
            {
                int i = tlMain.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Categories, "MCGID", "MCDescr", new string[] { "MCDescr" }));
                tlMain.RepositoryItems[i].NullText = "";
                (tlMain.RepositoryItems[i] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcMSRMNTMCGID.ColumnEdit = tlMain.RepositoryItems[i];
            }
        }

        /// <summary>
        /// Loads the icons by key into the bar manager's image list. The work item icons are added
        /// in the order SetNodeImage's WIType mapping relies on.
        /// </summary>
        protected override void SetupImages()
        {
            ImageList im = bmMain.Images as ImageList;
            ResourceMngr.RsrcMngr.LoadImages(im, "WorkItem_16;GroupItem_16;MeasurementItem_16;SheetNode_16;DrawingNode_16;Recording_16;bzprcITEM16;bzprcPROD16;bzprcSTRUC16");
            m_WPImageIDs.Add(im.Images.IndexOfKey("WorkItem_16"));
            m_WPImageIDs.Add(im.Images.IndexOfKey("bzprcITEM16"));
            m_WPImageIDs.Add(im.Images.IndexOfKey("bzprcPROD16"));
            m_WPImageIDs.Add(im.Images.IndexOfKey("bzprcSTRUC16"));
            m_GroupImageId = im.Images.IndexOfKey("GroupItem_16");
            m_MeasurementImageId = im.Images.IndexOfKey("MeasurementItem_16");
        }

        /// <summary>
        /// For a work item row, prepares the sheet of each child. The children are copied first, so
        /// the loop runs over a fixed list even if opening sheets changes node.Nodes.
        /// </summary>
        public void OpenNodeSheets(TreeListNode node)
        {
            if (!exnExtensions.IsWIRow(ObjType(node))) return;

            List<TreeListNode> children = new List<TreeListNode>();
            foreach (TreeListNode n in node.Nodes) children.Add(n);
            foreach (TreeListNode n in children)
            {
                PrepareWPsNodeSheet(n, true);
            }
        }

        /// <summary>
        /// Answers WPSelected queries with a ";"-separated id string while this panel is active,
        /// and with null otherwise. Duplicates are found by a case-insensitive substring search of
        /// the built string: with "a1;b2" already built, "b2" is skipped.
        /// </summary>
        private object GetSelectedNodes()
        {
            if (ProjUIController.IsOnActivePanel(this))
            {
                string s = "";
                if (tlMain.Selection.Count == 1)
                {
                    string objType = ObjType(tlMain.Selection[0]);
                    if (exnExtensions.IsMeasurementRow(objType))
                        s = tlMain.Selection[0].GetValue(tlMain.ParentFieldName).ToString();
                    else if (exnExtensions.IsWIRow(objType))
                        s = tlMain.Selection[0].GetValue(tlMain.KeyFieldName).ToString();
                }
                else
                {
                    foreach (TreeListNode nd in tlMain.Selection)
                        if (exnExtensions.IsWIRow(ObjType(nd)))
                        {
                            string p = nd.GetValue(tlMain.KeyFieldName).ToString();
                            if (s.IndexOf(p, StringComparison.InvariantCultureIgnoreCase) < 0) s += ((s == "") ? "" : ";") + p;
                        }
                }
                return s;
            }
            return null;
        }

        /// <summary>
        /// Shows the code and id columns only when the matching application flags are set.
        /// </summary>
        protected override void FixColmnsVisibility()
        {
            ilLIB.SetColumnVisibility(tlcWPCode, ilLIB.AppFlags.ShowWPCodeOnMainForm);
            ilLIB.SetColumnVisibility(tlcWPId, ilLIB.AppFlags.ShowWPId);
        }

        /// <summary>
        /// Only a pncFocusNodeInfo carries a target; anything else gives Guid.Empty and nothing
        /// happens. The target is looked up in the MSRMNTGID field, so it is matched against
        /// measurement ids.
        /// </summary>
        private void FocusNode(object id)
        {
            Guid nodeId = ((id is pncFocusNodeInfo) ? (id as pncFocusNodeInfo).FocusToNodeId : Guid.Empty);
            if (nodeId == Guid.Empty) return;

            TreeListNode node = tlMain.FindNodeByFieldValue("MSRMNTGID", nodeId);
            if (node != null) tlMain.FocusedNode = node;
        }

        /// <summary>
        /// Iterator callback: every node on sheet m_SheetGID gets m_flag in its Visible cell.
        /// </summary>
        private void NodeValid(TreeListNode node)
        {
            if (string.Compare(node.GetValue(tlcSheetGID).ToString(), m_SheetGID, true) == 0) node.SetValue(tlcVisible, m_flag);
        }

        /// <summary>
        /// Reads the message text as ";"-separated tokens for MSRMNTGID, SheetGID and IsVisible,
        /// where only "1" means visible. A measurement id changes that measurement. Otherwise a
        /// sheet id changes every row of that sheet: IsVisible "1" with only a SheetGID sets
        /// Visible to 1 on all its rows.
        /// </summary>
        private void SetMeasurementNodeVisibility(object data)
        {
            if (data == null) return;
            string id = data.ToString().ReadToken("MSRMNTGID", ";");
            m_SheetGID = data.ToString().ReadToken("SheetGID", ";");
            bool visible = data.ToString().ReadToken("IsVisible", ";") == "1";
            if (id != "") SetMeasurementVisibility(id, visible);
            else if (m_SheetGID != "")
            {
                m_flag = visible ? 1 : 0;
                // FilterWPNodes wraps NodeValid for NodesIterator. Tree painting is suspended
                // during the walk.
                FilterWPNodes n = new FilterWPNodes(this.NodeValid);
                tlMain.BeginUpdate();
                tlMain.NodesIterator.DoOperation(n);
                tlMain.EndUpdate();
            }
        }

        /// <summary>
        /// Repaints so the current-sheet highlight follows the new page. It then focuses the node
        /// keyed by the first WBSMeasurementsTree row on that sheet, or the first visible row when
        /// the sheet has none. No focus move happens while m_SkipSetFocuseNode is set.
        /// </summary>
        protected override void DrawingSelectedPageChanged()
        {
            tlMain.Refresh();
            if (ProjUIController.CurDocCtrl != null)
            {
                DataRow[] rows = Proj.WBSMeasurementsTree.Select(string.Format("{0} = '{1}'", "SheetGID", ProjUIController.CurDocCtrl.SheetGID));
                if (rows.Length == 0)
                {

                    TreeListNode nd = tlMain.GetNodeByVisibleIndex(0);
                    tlMain.SetFocusedNode(nd);
                }
                else
                {
                    if (!m_SkipSetFocuseNode) tlMain.FocusedNode = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(rows[0]["WPGID"].ToString()));
                }
            }
        }

        private bool WPExistsInSelection()
        {
            foreach (TreeListNode nd in tlMain.Selection)
                if (exnExtensions.IsWIRow(ObjType(nd))) return true;
            return false;
        }

        /// <summary>
        /// Hook for derived trees. Here no node is a text node, so NewMeasurement and SetButtons
        /// exclude no rows through it.
        /// </summary>
        protected virtual bool IsTextNode(TreeListNode node)
        {
            return false;
        }

        /// <summary>
        /// Shows or hides items by license features and application flags, and does nothing until
        /// the buttons exist. The non-drawing item is also hidden for IsAMPHYMProduct and
        /// IsAMPKHYMProduct.
        /// </summary>
        protected override void SetButtonsVisibility()
        {
            if (!ButtonsInitialized) return;

            base.SetButtonsVisibility();
            SetBtnVisibility(BarMngrItem.bbiNew__NonDrawingMeasurement, (LicenseController.FeatureSupported(LicenseController.NonDrgnMeasurement) && (!LicenseController.IsAMPHYMProduct && !LicenseController.IsAMPKHYMProduct)));
            SetBtnVisibility(BarMngrItem.bbiDuplicateMeasurement, LicenseController.FeatureSupported(LicenseController.CopyMsrmnt));
            SetBtnVisibility(BarMngrItem.bbiCheckAll, LicenseController.FeatureSupported(LicenseController.DrgnTools));
            SetBtnVisibility(BarMngrItem.bbiUnCheckAll, LicenseController.FeatureSupported(LicenseController.DrgnTools));
            SetBtnVisibility(BarMngrItem.bbiCopy__Visible, LicenseController.FeatureSupported(LicenseController.CopyMsrmnts));
            SetBtnVisibility(BarMngrItem.bbiPaste__Measurements, LicenseController.FeatureSupported(LicenseController.CopyMsrmnts));
            SetBtnVisibility(BarMngrItem.bbiPaste__MeasurementsDefinitions, LicenseController.FeatureSupported(LicenseController.CopyMsrmnts));
            SetBtnVisibility(BarMngrItem.bbiSubMeasurements, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));
            SetBtnVisibility(BarMngrItem.bbiCalculate__WBS, ilLIB.AppFlags.CalcInTrees);
            SetBtnVisibility(BarMngrItem.bbiAssignMeasurementToItems, LicenseController.FeatureSupported(LicenseController.WPs));
        }

        private bool MsrmntInSelection()
        {
            foreach (TreeListNode nd in tlMain.Selection)
                if (exnExtensions.IsMeasurementRow(ObjType(nd))) return true;
            return false;
        }

        /// <summary>
        /// Recomputes enabled states after the base class, and changes nothing further while
        /// drawing. The loop enables SheetIsOpen items when a document is open and
        /// FocusedNodeIsMeasurement items when the spec is a measurement row; the lines after it
        /// narrow single items further.
        /// </summary>
        protected override void SetButtons(object prms = null)
        {
            if (!ButtonsInitialized) return;

            base.SetButtons(prms);
            if (ProjUIController.IsDrawing) return;
            WPTreeNodeSpec ns = GetNodeSpec();
            foreach (BarManagerCategory cat in bmMain.Categories)
            {
                foreach (BarItem item in bmMain.Items)
                {
                    if (item.Visibility == BarItemVisibility.Always)
                    {
                        if (item.Category == cat)
                        {
                            if (cat.Name == "SheetIsOpen") item.Enabled = (ProjUIController.CurDocCtrl != null);
                            else if (cat.Name == "FocusedNodeIsMeasurement") item.Enabled = ns.msrmntNodeType == NodeIsMeasurement;
                        }
                    }
                }
            }
            // Both paste items also need CanPaste. Both read the Enabled state of the
            // PasteMeasurements item.
            SetBtnAbility(BarMngrItem.bbiPaste__Measurements, GetButton(BarMngrItem.bbiPaste__Measurements).Enabled && ProjUIController.CanPaste);
            SetBtnAbility(BarMngrItem.bbiPaste__MeasurementsDefinitions, GetButton(BarMngrItem.bbiPaste__Measurements).Enabled && ProjUIController.CanPaste);
            // Edit needs either a drawing measurement on an editable document or a type 0
            // measurement row, and the measurement must not be locked.
            SetBtnAbility(BarMngrItem.bbiEdit2__Measurement, GetButton(BarMngrItem.bbiEdit2__Measurement).Enabled && ((ns.msrmntType > 0 && ProjUIController.CurDocIsEditable) || (ns.msrmntType == 0 && ns.msrmntNodeType == NodeIsMeasurement)) && !ProjUIController.MeasurementIsLocked(ns.msrmntGID));
            SetBtnAbility(BarMngrItem.bbiAssignMeasurementToItems, GetButton(BarMngrItem.bbiAssignMeasurementToItems).Enabled && ((ns.msrmntType > 0 && ProjUIController.CurDocIsEditable) || (ns.msrmntType == 0 && ns.msrmntNodeType == NodeIsMeasurement)));
            SetBtnAbility(BarMngrItem.bbiAdd__ContinuePositive, ns.msrmntType > 0 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(ns.msrmntGID));
            // Negative continuation needs a type above 1, while positive continuation needs a type
            // above 0.
            SetBtnAbility(BarMngrItem.bbiSubtract__ContinueNegative, ns.msrmntType > 1 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(ns.msrmntGID));
            SetBtnAbility(BarMngrItem.bbiDuplicateMeasurement, GetButton(BarMngrItem.bbiDuplicateMeasurement).Enabled && ns.msrmntType > 0 && ProjUIController.CurDocIsEditable);

            bool msrmntInSelection = MsrmntInSelection();
            SetBtnAbility(BarMngrItem.bbiCopySelectedMsrmnts, msrmntInSelection);
            SetBtnAbility(BarMngrItem.bbiMoveSelectedMsrmnts, msrmntInSelection);

            // Delete starts from the category result and tightens it. A drawing measurement needs
            // an editable, unlocked document; any other row needs exactly one selected row.
            bool deleteIsEnabled = GetButton(BarMngrItem.bbiDeleteX__Measurement).Enabled;
            if (deleteIsEnabled)
            {
                if (ns.msrmntType > 0)
                    deleteIsEnabled = ns.msrmntType > 0 && ProjUIController.CurDocIsEditable && !ProjUIController.MeasurementIsLocked(ns.msrmntGID);
                else
                {
                    deleteIsEnabled = (tlMain.Selection.Count == 1);
                }
            }
            SetBtnAbility(BarMngrItem.bbiDeleteX__Measurement, deleteIsEnabled);

            // With one row selected, a new measurement is allowed on a measurement or work item
            // row that is not a text node. With several rows, it is allowed when any selected row
            // is a work item.
            if (tlMain.Selection.Count == 1)
            {
                string objType = "";
                if (tlMain.FocusedNode != null) objType = ObjType(tlMain.FocusedNode);
                SetBtnAbility(BarMngrItem.bbiMeasurementItem__WPNew, (exnExtensions.IsMeasurementRow(objType) || exnExtensions.IsWIRow(objType)) && !IsTextNode(tlMain.FocusedNode));
            }
            else
            {
                SetBtnAbility(BarMngrItem.bbiMeasurementItem__WPNew, WPExistsInSelection());
            }
            // Copies the state just set, so the non-drawing item follows the same rule as the new
            // measurement item.
            SetBtnAbility(BarMngrItem.bbiNew__NonDrawingMeasurement, GetButton(BarMngrItem.bbiMeasurementItem__WPNew).Enabled);
            SetBtnAbility(BarMngrItem.bbiSubMeasurements, ns.msrmntNodeType == NodeIsMeasurement || ns.IsWP);
        }

        /// <summary>
        /// Lets the base class see the message first, acts only on view messages for this project,
        /// and returns true in every case.
        /// </summary>
        public override bool HandleNotification(INotificationMessage message)
        {
            base.HandleNotification(message);
            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage pvnm = message as ProjectViewNotificationMessage;
                if (pvnm.ProjId == Proj.ProjGID)
                {
                    switch (pvnm.Code)
                    {
                        case ProjectViewNotificationCode.SheetsListChanged:
                            if (tlcSheetGID.ColumnEdit != null) ilUIUtils.AssignDataSource(tlcSheetGID.ColumnEdit as RepositoryItemLookUpEdit, Proj.Sheets);
                            break;
                        case ProjectViewNotificationCode.RefreshAll:
                            UpdateTree(true);
                            break;
                        case ProjectViewNotificationCode.RefreshRepositoryData:
                            UpdateRepositoryItems(true);
                            break;
                        case ProjectViewNotificationCode.GoToRow:
                            FocusNode(pvnm.Data);
                            break;
                        case ProjectViewNotificationCode.SetDrawingNodeVisibility:
                            SetMeasurementNodeVisibility(pvnm.Data);
                            break;
                        case ProjectViewNotificationCode.WPSelected:
                            // WPSelected is a query: the answer goes back to the sender in
                            // RetData.
                            message.RetData = GetSelectedNodes();
                            break;
                        case ProjectViewNotificationCode.ProjectDataChanged:
                            SetVisibilityColumnFocus(tlMain.FocusedNode);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the delete only when the Delete item is enabled, so this path follows the same
        /// rules as the button.
        /// </summary>
        protected override bool HandleDelete()
        {
            if (GetButton(BarMngrItem.bbiDeleteX__Measurement).Enabled) DoDeleteMeasurement();
            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlcObjPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSheetGID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcQnt = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPPrice = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcColor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPExpr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPComments = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcMSRMNTMCGID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcMSRMNTGID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcVisible = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcMSRMNTType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcCount = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcArea = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWIType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcLabel = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).BeginInit();
            this.sccMainTree.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).BeginInit();
            this.sccMainTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            this.SuspendLayout();
            // 
            // tlMain
            // 
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObjPos,
            this.tlcWPCode,
            this.tlcWPDescr,
            this.tlcSheetGID,
            this.tlcObjType,
            this.tlcQnt,
            this.tlcWPUnit,
            this.tlcWPPrice,
            this.tlcColor,
            this.tlcWPExpr,
            this.tlcWPComments,
            this.tlcMSRMNTMCGID,
            this.tlcMSRMNTGID,
            this.tlcVisible,
            this.tlcMSRMNTType,
            this.tlcCount,
            this.tlcLength,
            this.tlcArea,
            this.tlcWPId,
            this.tlcWIType,
            this.tlcLabel});
            this.tlMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.tlMain.KeyFieldName = "WPGID";
            this.tlMain.ParentFieldName = "ObjParentGID";
            this.tlMain.Size = new System.Drawing.Size(487, 325);
            this.tlMain.TreeLevelWidth = 12;
            // 
            // riVisible
            // 
            this.riVisible.ValueChecked = 1;
            this.riVisible.ValueUnchecked = 0;
            // 
            // sccMainTree
            // 
            this.sccMainTree.Location = new System.Drawing.Point(0, 20);
            this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.sccMainTree.Size = new System.Drawing.Size(487, 325);
            this.sccMainTree.SplitterPosition = 222;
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
            // tlcObjPos
            // 
            this.tlcObjPos.Caption = "ObjPos";
            this.tlcObjPos.FieldName = "ObjPos";
            this.tlcObjPos.Name = "tlcObjPos";
            this.tlcObjPos.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcWPCode
            // 
            this.tlcWPCode.Caption = "WPCode";
            this.tlcWPCode.FieldName = "WPCode";
            this.tlcWPCode.Name = "tlcWPCode";
            this.tlcWPCode.Visible = true;
            this.tlcWPCode.VisibleIndex = 6;
            // 
            // tlcWPDescr
            // 
            this.tlcWPDescr.Caption = "WPDescr";
            this.tlcWPDescr.FieldName = "WPDescr";
            this.tlcWPDescr.Name = "tlcWPDescr";
            this.tlcWPDescr.Visible = true;
            this.tlcWPDescr.VisibleIndex = 0;
            this.tlcWPDescr.Width = 137;
            // 
            // tlcSheetGID
            // 
            this.tlcSheetGID.Caption = "SheetGID";
            this.tlcSheetGID.FieldName = "SheetGID";
            this.tlcSheetGID.Name = "tlcSheetGID";
            this.tlcSheetGID.Visible = true;
            this.tlcSheetGID.VisibleIndex = 1;
            // 
            // tlcObjType
            // 
            this.tlcObjType.Caption = "ObjType";
            this.tlcObjType.FieldName = "ObjType";
            this.tlcObjType.Name = "tlcObjType";
            this.tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcObjType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcQnt
            // 
            this.tlcQnt.Caption = "Qnt";
            this.tlcQnt.FieldName = "Qnt";
            this.tlcQnt.Name = "tlcQnt";
            this.tlcQnt.Visible = true;
            this.tlcQnt.VisibleIndex = 2;
            this.tlcQnt.Width = 43;
            // 
            // tlcWPUnit
            // 
            this.tlcWPUnit.Caption = "WPUnit";
            this.tlcWPUnit.FieldName = "WPUnit";
            this.tlcWPUnit.Name = "tlcWPUnit";
            this.tlcWPUnit.Visible = true;
            this.tlcWPUnit.VisibleIndex = 3;
            this.tlcWPUnit.Width = 63;
            // 
            // tlcWPPrice
            // 
            this.tlcWPPrice.Caption = "WPPrice";
            this.tlcWPPrice.FieldName = "WPPrice";
            this.tlcWPPrice.Name = "tlcWPPrice";
            // 
            // tlcColor
            // 
            this.tlcColor.Caption = "Color";
            this.tlcColor.ColumnEdit = this.riColor;
            this.tlcColor.FieldName = "MSRMNTColor";
            this.tlcColor.Name = "tlcColor";
            this.tlcColor.Visible = true;
            this.tlcColor.VisibleIndex = 4;
            this.tlcColor.Width = 52;
            // 
            // tlcWPExpr
            // 
            this.tlcWPExpr.Caption = "WP expression";
            this.tlcWPExpr.FieldName = "MSRMNTGID";
            this.tlcWPExpr.Name = "tlcWPExpr";
            // 
            // tlcWPComments
            // 
            this.tlcWPComments.Caption = "WP comments";
            this.tlcWPComments.FieldName = "MSRMNTGID";
            this.tlcWPComments.Name = "tlcWPComments";
            // 
            // tlcMSRMNTMCGID
            // 
            this.tlcMSRMNTMCGID.Caption = "MSRMNTMCGID";
            this.tlcMSRMNTMCGID.FieldName = "MSRMNTMCGID";
            this.tlcMSRMNTMCGID.Name = "tlcMSRMNTMCGID";
            // 
            // tlcMSRMNTGID
            // 
            this.tlcMSRMNTGID.Caption = "MSRMNTGID";
            this.tlcMSRMNTGID.FieldName = "MSRMNTGID";
            this.tlcMSRMNTGID.Name = "tlcMSRMNTGID";
            // 
            // tlcVisible
            // 
            this.tlcVisible.Caption = "Visible";
            this.tlcVisible.ColumnEdit = this.riVisible;
            this.tlcVisible.FieldName = "MeasurementVisible";
            this.tlcVisible.Name = "tlcVisible";
            this.tlcVisible.Visible = true;
            this.tlcVisible.VisibleIndex = 5;
            this.tlcVisible.Width = 30;
            // 
            // tlcMSRMNTType
            // 
            this.tlcMSRMNTType.Caption = "MSRMNTType";
            this.tlcMSRMNTType.FieldName = "MSRMNTType";
            this.tlcMSRMNTType.Name = "tlcMSRMNTType";
            // 
            // tlcCount
            // 
            this.tlcCount.Caption = "Count";
            this.tlcCount.FieldName = "MSRMNTGID";
            this.tlcCount.Name = "tlcCount";
            // 
            // tlcLength
            // 
            this.tlcLength.Caption = "Length";
            this.tlcLength.FieldName = "MSRMNTGID";
            this.tlcLength.Name = "tlcLength";
            // 
            // tlcArea
            // 
            this.tlcArea.Caption = "Area";
            this.tlcArea.FieldName = "MSRMNTGID";
            this.tlcArea.Name = "tlcArea";
            // 
            // tlcWPId
            // 
            this.tlcWPId.Caption = "Id";
            this.tlcWPId.FieldName = "WPId";
            this.tlcWPId.Name = "tlcWPId";
            this.tlcWPId.Visible = true;
            this.tlcWPId.VisibleIndex = 7;
            // 
            // tlcWIType
            // 
            this.tlcWIType.Caption = "WIType";
            this.tlcWIType.FieldName = "WIType";
            this.tlcWIType.Name = "tlcWIType";
            // 
            // tlcLabel
            // 
            this.tlcLabel.Caption = "Label";
            this.tlcLabel.FieldName = "MSRMNTLabel";
            this.tlcLabel.Name = "tlcLabel";
            // 
            // WBSTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WBSTreeCtrl";
            this.Size = new System.Drawing.Size(487, 345);
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel1)).EndInit();
            this.sccMainTree.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree.Panel2)).EndInit();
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
