/*
 * Shows a project's measurement sheets as VectorDraw documents, one per tab page of the tab
 * container, with a toolbar for zooming and 3D views. UpdateMeasurements drives the main flow. It
 * builds the project domain from a datastore spec, opens or reuses a tab for each sheet that a
 * measurement row refers to, and hides the tabs whose GID is not in that list. It then freezes
 * measurement layers that have no matching tree row and refreshes the buttons. The m_View3d flag
 * applies to every tab: on each toggle or tab change, Do3d brings the selected page into that
 * state. GetProject must run before any sheet method, since the Proj getter raises an error while
 * m_Proj is null.
 */
using ObroRel.InterfacesToApps.nmtxPluginInterface;
using ObroRel.View3d;
using ObroRel.XtraTab;
using HostServices;
using ILVSLib;
using ILVSLib.Datastores;
using nmtxPluginDefinitions;
using System;
using System.Windows.Forms;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.vdObjects;

#pragma warning disable CS1591		// Missing XML comment for publicly visible type or member

namespace ObroRel.Msrmnts2d
{
    public class MeasurementsViewCtrl : ilUserControl
    {
        /// <summary>
        /// Callback that FocusParent invokes to hand focus back to the main form; it may be null,
        /// in which case nothing happens.
        /// </summary>
        FocusMainFormCallback m_FocusMainForm = null;

        ProjectDomain m_Proj = null;
        ProjectDomain Proj
        {
            get
            {
                if (m_Proj == null) ilLIB.ThrowExceptionSNH("Proj is null");
                return m_Proj;
            }
        }

        Guid m_OperationId = Guid.Empty;
        /// <summary>
        /// Returns the id given to the constructor, falling back to the base id while it is
        /// Guid.Empty.
        /// </summary>
        public override Guid OperationId
        {
            get
            {
                return m_OperationId != Guid.Empty ? m_OperationId : base.OperationId;
            }
        }

        private toXtraTab DocsContainer
        {
            get { return xtDrawings; }
        }
        /// <summary>
        /// A null page, or a page not hosting a MeasurementsDrawingCtrl, yields null; SetButtons,
        /// ViewAction and UpdateMeasurements use that null to mean no drawing is shown.
        /// </summary>
        private vdDocument Doc(DevExpress.XtraTab.XtraTabPage tp)
        {
            if (tp == null) return null;
            MeasurementsDrawingCtrl c = DocsContainer.FormInTabPage(tp) as MeasurementsDrawingCtrl;
            if (c == null) return null;
            return c.Doc;
        }
        private vdControls.vdFramedControl vdfc(DevExpress.XtraTab.XtraTabPage tp)
        {
            if (tp == null) return null;
            MeasurementsDrawingCtrl c = DocsContainer.FormInTabPage(tp) as MeasurementsDrawingCtrl;
            if (c == null) return null;
            return c.vdfc;
        }
        /// <summary>
        /// Desired 3D state, flipped by action 10; it is kept across tab changes, so the next
        /// selected page is converted to match it.
        /// </summary>
        bool m_View3d = false;

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted literal of a DataTable.Select
        /// filter, e.g. a'b becomes a''b; null stays null.
        /// </summary>
        private static string FilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Scans the page's own child controls and returns the first MeasurementsDrawingCtrl, or
        /// null if there is none.
        /// </summary>
        private MeasurementsDrawingCtrl FormInTabPage(DevExpress.XtraTab.XtraTabPage aTabPage)
        {
            if (aTabPage == null) return null;
            for (int i = 0; (i < aTabPage.Controls.Count); i++)
                if (aTabPage.Controls[i] is MeasurementsDrawingCtrl) return (MeasurementsDrawingCtrl)aTabPage.Controls[i];
            return null;
        }

        /// <summary>
        /// Reuses the tab already open for this sheet GID, or creates a new drawing control titled
        /// from the sheet row. Either way it selects the tab and reloads the sheet into it, which
        /// is how Do3d returns a page to 2D.
        /// </summary>
        private void LoadSheet(string sheetGID)
        {
            DevExpress.XtraTab.XtraTabPage tp = DocsContainer.FormIsOpen(sheetGID);
            MeasurementsDrawingCtrl mdc;
            if (tp == null)
            {
                System.Data.DataRow[] sheetRows =
                      Proj.Sheets.Select(string.Format("{0} = '{1}'", "SheetGID", FilterValue(sheetGID)));
                // Exactly one sheet row must match; zero or several rows raise an error before any
                // control is created.
                if (sheetRows.Length != 1) ilLIB.ThrowExceptionSNH("Doc not found -2");
                mdc = new MeasurementsDrawingCtrl(this);
                mdc.Text = sheetRows[0]["SheetTitle"].ToString();
                tp = DocsContainer.AddUserControl(mdc, sheetGID);
            }
            else
            {
                mdc = this.FormInTabPage(tp);
                if (mdc == null) ilLIB.ThrowExceptionSNH("Drawing control not found");
            }
            DocsContainer.SelectedTabPage = tp;
            mdc.LoadSheet(Proj, sheetGID);
        }
        /// <summary>
        /// Loads each distinct sheet referenced by a measurement row once and returns their GIDs,
        /// each prefixed by ';'. For example, rows on sheets A, B, A give ";A;B". The duplicate
        /// test is a substring search of that string.
        /// </summary>
        private string GetDrawings()
        {
            xtDrawings.Visible = true;
            string visibleSheetGIDs = "";
            foreach (System.Data.DataRow r in Proj.WBSMeasurementsTree.Rows)
            {
                if (r["ObjType"].ToString().IsMeasurementRow())
                {
                    string sheetGID = r["SheetGID"].ToString();
                    if (visibleSheetGIDs.IndexOf(sheetGID) < 0)
                    {
                        LoadSheet(sheetGID);
                        visibleSheetGIDs += ";" + sheetGID;
                    }
                }
            }
            // The container stays hidden when no measurement row referred to a sheet, i.e. the
            // list is still "".
            xtDrawings.Visible = visibleSheetGIDs != "";
            return visibleSheetGIDs;
        }
        /// <summary>
        /// A tab is shown when its Tag, the GID passed to AddUserControl and later handed back to
        /// LoadSheet, occurs anywhere in the list string.
        /// </summary>
        private void SetSheetsVisibility(string visibleSheetsGIDs)
        {
            foreach (DevExpress.XtraTab.XtraTabPage tp in DocsContainer.TabPages)
            {
                tp.PageVisible = (visibleSheetsGIDs.IndexOf(tp.Tag.ToString()) >= 0);
            }
        }
        /// <summary>
        /// For each visible page, thaws layer 0 and makes it active, then freezes every measurement
        /// layer whose GID has no row in the measurements tree. Only measurements still present in
        /// the tree stay drawn.
        /// </summary>
        private void SetMeasurementsVisibility()
        {
            foreach (DevExpress.XtraTab.XtraTabPage tp in DocsContainer.TabPages)
                if (tp.PageVisible)
                {
                    vdDocument doc = Doc(tp);
                    vdFileProperties.FilePermissionsEnum filePerm = doc.FileProperties.FilePermissions;
                    // File permissions are set to NoPermission only while the layers change; the
                    // finally block restores the saved value even if a Select throws.
                    try
                    {
                        doc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.NoPermission;
                        doc.Layer0().SetFrozen(false, false, false);
                        doc.ActiveLayer = doc.Layer0();
                        foreach (VectorDraw.Professional.vdPrimaries.vdLayer l in doc.Layers)
                        {
                            if (l.IsMeasurementLayer())
                            {
                                System.Data.DataRow[] msrmntsForLayer =
                                    Proj.WBSMeasurementsTree.Select(string.Format("{0} = '{1}'",
                                        "MSRMNTGID", FilterValue(l.MeasurementGID())));
                                l.SetFrozen(msrmntsForLayer.Length == 0, false, false);
                            }
                        }
                    }
                    finally
                    {
                        doc.FileProperties.FilePermissions = filePerm;
                    }
                    doc.Redraw(true);
                }
        }

        /// <summary>
        /// All bar items are enabled only when the selected page has a document. The 3D check state
        /// mirrors the selected control's View3d, not m_View3d.
        /// </summary>
        private void SetButtons()
        {
            bool bEn = Doc(xtDrawings.SelectedTabPage) != null;
            foreach (DevExpress.XtraBars.BarItem b in bmMeasurementsView.Items) b.Enabled = bEn;
            MeasurementsDrawingCtrl mdc = FormInTabPage(xtDrawings.SelectedTabPage);
            bbiView3d.Down = (mdc != null) && mdc.View3d;
        }
        /// <summary>
        /// Replaces m_Proj on every call, using the project id returned by InitProject for this
        /// operation.
        /// </summary>
        private void GetProject(DatastoreSpec dsSpec)
        {
            Services svcs = new Services(new ExnDataStores() { Proj = dsSpec });
            m_Proj = new ProjectDomain(OperationId, dsSpec, svcs.ProjectsHostServices.InitProject(OperationId, Guid.Empty),
                                       false);
        }

        /// <summary>
        /// The order matters: Proj must exist before sheets load, the GID list from GetDrawings
        /// drives tab visibility, and layer freezing only touches visible tabs. Returns true when
        /// the selected tab holds a document.
        /// </summary>
        public bool UpdateMeasurements(DatastoreSpec dsSpec)
        {
            GetProject(dsSpec);
            string visibleSheetGIDs = GetDrawings();
            SetSheetsVisibility(visibleSheetGIDs);
            SetMeasurementsVisibility();
            SetButtons();
            return Doc(xtDrawings.SelectedTabPage) != null;
        }

        /// <summary>
        /// Codes 1 to 5 zoom in, zoom out, zoom extents, zoom window and redraw; 10 toggles 3D.
        /// Other codes do nothing. With no document on the selected tab the call returns early, so
        /// m_View3d is not toggled either.
        /// </summary>
        public void ViewAction(int action)
        {
            vdDocument doc = Doc(xtDrawings.SelectedTabPage);
            if (doc == null) return;
            switch (action)
            {
            case 1:
                vdCommandAction.ZoomIn_Ex(doc);
                break;
            case 2:
                vdCommandAction.ZoomOut_Ex(doc);
                break;
            case 3:
                vdCommandAction.ZoomE_Ex(doc);
                break;
            case 4:
                doc.ZoomW();
                break;
            case 5:
                doc.Redraw(true);
                break;
            case 10:
                m_View3d = !m_View3d;
                Do3d();
                break;
            }
        }
        /// <summary>
        /// Four cases, checked against the selected control. With 3D wanted and the control in 2D,
        /// the objects are converted and the control marked 3D. With 3D wanted and already shown,
        /// rotation restarts. With 2D wanted and the control in 3D, actions are cancelled, the
        /// sheet is reloaded and layer freezing reapplied. Otherwise nothing happens.
        /// </summary>
        private void Do3d()
        {
            if (xtDrawings.SelectedTabPage == null) return;
            MeasurementsDrawingCtrl mdc = FormInTabPage(xtDrawings.SelectedTabPage);
            if (mdc == null) return;
            if (m_View3d)
            {
                if (!mdc.View3d)
                {
                    // Prepare3dObjects already ends by calling StartRotate, so this branch does
                    // not call it again.
                    Prepare3dObjects();
                    mdc.View3d = true;
                }
                else StartRotate();
            }
            else
            {
                if (mdc.View3d)
                {
                    CancelActions(xtDrawings.SelectedTabPage);
                    LoadSheet(xtDrawings.SelectedTabPage.Tag.ToString());
                    SetMeasurementsVisibility();
                }
            }

        }

        private void bbiZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(1);
        }

        private void bbiZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(2);
        }

        private void bbiZoomExtents_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(3);
        }

        private void bbiZoomWindow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(4);
        }

        private void bbiRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(5);
        }

        private void bbiView3d_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ViewAction(10);
        }

        /// <summary>
        /// The view code is the item name minus its first five characters "bbi3D". For example,
        /// bbi3DVTop sends "VTop", bbi3DWire sends "Wire" and bbi3DShadeOn sends "ShadeOn". Codes
        /// starting with 'V', the view buttons, cancel running actions first. Rotate is queued
        /// instead of sent directly.
        /// </summary>
        private void bbi_3D_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (xtDrawings.SelectedTabPage == null) return;
            if (e.Item is DevExpress.XtraBars.BarButtonItem)
            {
                DevExpress.XtraBars.BarButtonItem item = e.Item as DevExpress.XtraBars.BarButtonItem;
                if (item == bbi3DRotate)
                    this.BeginInvoke(new MethodInvoker(Rotate3d));
                else
                {
                    string viewType = item.Name.Substring(5, item.Name.Length - 5);
                    if (viewType[0] == 'V') Doc(xtDrawings.SelectedTabPage).CancelAllActions();
                    Doc(xtDrawings.SelectedTabPage).CommandAction.View3D(viewType);
                }
            }
        }

        public void Rotate3d()
        {
            Doc(xtDrawings.SelectedTabPage).CommandAction.View3D("VRot");
        }

        /// <summary>
        /// Refreshes the buttons for the new page, cancels actions still running on the page being
        /// left, then applies the current 3D state to the new page.
        /// </summary>
        private void xtDrawings_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            SetButtons();
            CancelActions(e.PrevPage);
            Do3d();
        }

        /// <summary>
        /// Switches to the "VISW" view and "RENDER" mode, then queues the rotation to run after the
        /// current handler returns.
        /// </summary>
        private void StartRotate()
        {
            if (xtDrawings.SelectedTabPage == null) return;
            vdDocument doc = Doc(xtDrawings.SelectedTabPage);
            doc.CommandAction.View3D("VISW");
            doc.CommandAction.View3D("RENDER");
            this.BeginInvoke(new MethodInvoker(Rotate3d));
        }

        /// <summary>
        /// Safe to call with a null page or a page without a document; both simply return.
        /// </summary>
        private void CancelActions(DevExpress.XtraTab.XtraTabPage pg)
        {
            if (pg == null || Doc(pg) == null) return;
            Doc(pg).CancelAllActions();
        }

        /// <summary>
        /// For a sheet whose drawing is not vector, the main drawing's insertion point is lifted to
        /// ConvertTo3D.ImageDrawingZ before conversion. Then the view zooms to extents and rotation
        /// starts.
        /// </summary>
        private void Prepare3dObjects()
        {
            if (xtDrawings.SelectedTabPage == null) return;
            vdDocument doc = Doc(xtDrawings.SelectedTabPage);
            if (!doc.DrngOfSheetIsVector()) doc.MainDrawing().InsertionPoint.z = ConvertTo3D.ImageDrawingZ;
            ConvertTo3D cnv = new ConvertTo3D(Proj);
            cnv.Prepare3dObjects(doc);
            doc.ZoomExtents();
            StartRotate();
        }
        /// <summary>
        /// Hands focus back through the callback only when no non-modal form is open and a callback
        /// was supplied; mouse leave triggers it.
        /// </summary>
        public void FocusParent()
        {
            if (!nmtxPluginInterface.Intfc.IsNonModalFormOpen())
                if (m_FocusMainForm != null) m_FocusMainForm();
        }

        private void MeasurementsViewCtrl_MouseLeave(object sender, EventArgs e)
        {
            FocusParent();
        }

        /// <summary>
        /// The tools bar is shown only in DevMode, and the tab container stays hidden until
        /// GetDrawings finds a sheet.
        /// </summary>
        public MeasurementsViewCtrl(Guid operationId, FocusMainFormCallback focusMainForm)
        {
            InitializeComponent();
            this.PrepareControls(this.bmMeasurementsView);
            m_OperationId = operationId;
            bar1.Visible = ilLIB.DevMode;
            xtDrawings.Visible = false;
            m_FocusMainForm = focusMainForm;
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Render, Shade, Shade on, Hide and Wire share GroupIndex 1, so at most one of those check
        /// buttons is down. The item names set here are parsed by bbi_3D_ItemClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.xtDrawings = new ObroRel.XtraTab.toXtraTab();
            this.bmMeasurementsView = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiView3d = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DRotate = new DevExpress.XtraBars.BarButtonItem();
            this.bbiViewsX = new DevExpress.XtraBars.BarSubItem();
            this.bbi3DVTop = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVBottom = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVLeft = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVRight = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVFront = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVBack = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVINE = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVINW = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVISE = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVISW = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DRender = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DShade = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DShadeOn = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DHide = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DWire = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementsView)).BeginInit();
            this.SuspendLayout();
            // 
            // xtDrawings
            // 
            this.xtDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtDrawings.Location = new System.Drawing.Point(0, 51);
            this.xtDrawings.Name = "xtDrawings";
            this.xtDrawings.Size = new System.Drawing.Size(797, 482);
            this.xtDrawings.TabIndex = 9;
            this.xtDrawings.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtDrawings_SelectedPageChanged);
            // 
            // bmMeasurementsView
            // 
            this.bmMeasurementsView.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmMeasurementsView.DockControls.Add(this.barDockControlTop);
            this.bmMeasurementsView.DockControls.Add(this.barDockControlBottom);
            this.bmMeasurementsView.DockControls.Add(this.barDockControlLeft);
            this.bmMeasurementsView.DockControls.Add(this.barDockControlRight);
            this.bmMeasurementsView.Form = this;
            this.bmMeasurementsView.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbi3DRotate,
            this.bbi3DRender,
            this.bbi3DWire,
            this.bbi3DVTop,
            this.bbi3DVBottom,
            this.bbi3DVLeft,
            this.bbi3DVRight,
            this.bbi3DVFront,
            this.bbi3DVBack,
            this.bbi3DVINE,
            this.bbi3DVINW,
            this.bbi3DVISE,
            this.bbi3DVISW,
            this.bbiViewsX,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiRefresh,
            this.bbi3DShade,
            this.bbi3DShadeOn,
            this.bbi3DHide,
            this.bbiView3d});
            this.bmMeasurementsView.MainMenu = this.bar2;
            this.bmMeasurementsView.MaxItemId = 28;
            this.bmMeasurementsView.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiView3d, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DRotate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiViewsX),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DRender, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DShade),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DShadeOn),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DHide),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DWire),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRefresh)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiView3d
            // 
            this.bbiView3d.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiView3d.Caption = "Viiew 3d";
            this.bbiView3d.Id = 27;
            this.bbiView3d.Name = "bbiView3d";
            this.bbiView3d.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiView3d_ItemClick);
            // 
            // bbi3DRotate
            // 
            this.bbi3DRotate.Caption = "Rotate 3D";
            this.bbi3DRotate.Id = 0;
            this.bbi3DRotate.Name = "bbi3DRotate";
            this.bbi3DRotate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbiViewsX
            // 
            this.bbiViewsX.Caption = "Views";
            this.bbiViewsX.Id = 14;
            this.bbiViewsX.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVTop),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVBottom),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVLeft),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVRight),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVFront),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVINE),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVINW),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVISE),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVISW)});
            this.bbiViewsX.Name = "bbiViewsX";
            // 
            // bbi3DVTop
            // 
            this.bbi3DVTop.Caption = "Top";
            this.bbi3DVTop.Id = 4;
            this.bbi3DVTop.Name = "bbi3DVTop";
            this.bbi3DVTop.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVTop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVBottom
            // 
            this.bbi3DVBottom.Caption = "Bottom";
            this.bbi3DVBottom.Id = 5;
            this.bbi3DVBottom.Name = "bbi3DVBottom";
            this.bbi3DVBottom.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVBottom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVLeft
            // 
            this.bbi3DVLeft.Caption = "Left";
            this.bbi3DVLeft.Id = 6;
            this.bbi3DVLeft.Name = "bbi3DVLeft";
            this.bbi3DVLeft.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVRight
            // 
            this.bbi3DVRight.Caption = "Right";
            this.bbi3DVRight.Id = 7;
            this.bbi3DVRight.Name = "bbi3DVRight";
            this.bbi3DVRight.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVFront
            // 
            this.bbi3DVFront.Caption = "Front";
            this.bbi3DVFront.Id = 8;
            this.bbi3DVFront.Name = "bbi3DVFront";
            this.bbi3DVFront.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVFront.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVBack
            // 
            this.bbi3DVBack.Caption = "Back";
            this.bbi3DVBack.Id = 9;
            this.bbi3DVBack.Name = "bbi3DVBack";
            this.bbi3DVBack.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVINE
            // 
            this.bbi3DVINE.Caption = "NE";
            this.bbi3DVINE.Id = 10;
            this.bbi3DVINE.Name = "bbi3DVINE";
            this.bbi3DVINE.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVINE.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVINW
            // 
            this.bbi3DVINW.Caption = "NW";
            this.bbi3DVINW.Id = 11;
            this.bbi3DVINW.Name = "bbi3DVINW";
            this.bbi3DVINW.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVINW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVISE
            // 
            this.bbi3DVISE.Caption = "SE";
            this.bbi3DVISE.Id = 12;
            this.bbi3DVISE.Name = "bbi3DVISE";
            this.bbi3DVISE.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVISE.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVISW
            // 
            this.bbi3DVISW.Caption = "SW";
            this.bbi3DVISW.Id = 13;
            this.bbi3DVISW.Name = "bbi3DVISW";
            this.bbi3DVISW.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbi3DVISW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DRender
            // 
            this.bbi3DRender.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DRender.Caption = "Render";
            this.bbi3DRender.GroupIndex = 1;
            this.bbi3DRender.Id = 1;
            this.bbi3DRender.Name = "bbi3DRender";
            this.bbi3DRender.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DShade
            // 
            this.bbi3DShade.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DShade.Caption = "Shade";
            this.bbi3DShade.GroupIndex = 1;
            this.bbi3DShade.Id = 22;
            this.bbi3DShade.Name = "bbi3DShade";
            this.bbi3DShade.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DShadeOn
            // 
            this.bbi3DShadeOn.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DShadeOn.Caption = "Shade on";
            this.bbi3DShadeOn.GroupIndex = 1;
            this.bbi3DShadeOn.Id = 23;
            this.bbi3DShadeOn.Name = "bbi3DShadeOn";
            this.bbi3DShadeOn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DHide
            // 
            this.bbi3DHide.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DHide.Caption = "Hide";
            this.bbi3DHide.GroupIndex = 1;
            this.bbi3DHide.Id = 24;
            this.bbi3DHide.Name = "bbi3DHide";
            this.bbi3DHide.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DWire
            // 
            this.bbi3DWire.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DWire.Caption = "Wire";
            this.bbi3DWire.GroupIndex = 1;
            this.bbi3DWire.Id = 2;
            this.bbi3DWire.Name = "bbi3DWire";
            this.bbi3DWire.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbiZoomIn
            // 
            this.bbiZoomIn.Caption = "Zoom in";
            this.bbiZoomIn.Id = 15;
            this.bbiZoomIn.Name = "bbiZoomIn";
            this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomIn_ItemClick);
            // 
            // bbiZoomOut
            // 
            this.bbiZoomOut.Caption = "Zoom out";
            this.bbiZoomOut.Id = 16;
            this.bbiZoomOut.Name = "bbiZoomOut";
            this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOut_ItemClick);
            // 
            // bbiZoomExtents
            // 
            this.bbiZoomExtents.Caption = "Zoom extents";
            this.bbiZoomExtents.Id = 17;
            this.bbiZoomExtents.Name = "bbiZoomExtents";
            this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomExtents_ItemClick);
            // 
            // bbiZoomWindow
            // 
            this.bbiZoomWindow.Caption = "Zoom window";
            this.bbiZoomWindow.Id = 18;
            this.bbiZoomWindow.Name = "bbiZoomWindow";
            this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomWindow_ItemClick);
            // 
            // bbiRefresh
            // 
            this.bbiRefresh.Caption = "Refresh";
            this.bbiRefresh.Id = 19;
            this.bbiRefresh.Name = "bbiRefresh";
            this.bbiRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRefresh_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(797, 51);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 533);
            this.barDockControlBottom.Size = new System.Drawing.Size(797, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 51);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 482);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(797, 51);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 482);
            // 
            // MeasurementsViewCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.xtDrawings);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MeasurementsViewCtrl";
            this.Size = new System.Drawing.Size(797, 556);
            this.MouseLeave += new System.EventHandler(this.MeasurementsViewCtrl_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementsView)).EndInit();
            this.ResumeLayout(false);
        }

        private ObroRel.XtraTab.toXtraTab xtDrawings;
        private DevExpress.XtraBars.BarManager bmMeasurementsView;
        private DevExpress.XtraBars.Bar bar1;
        /// <summary>
        /// Renaming any bbi3D item changes the view code that bbi_3D_ItemClick sends, since the
        /// code is taken from the name.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem bbi3DRotate;
        private DevExpress.XtraBars.BarSubItem bbiViewsX;
        private DevExpress.XtraBars.BarButtonItem bbi3DVTop;
        private DevExpress.XtraBars.BarButtonItem bbi3DVBottom;
        private DevExpress.XtraBars.BarButtonItem bbi3DVLeft;
        private DevExpress.XtraBars.BarButtonItem bbi3DVRight;
        private DevExpress.XtraBars.BarButtonItem bbi3DVFront;
        private DevExpress.XtraBars.BarButtonItem bbi3DVBack;
        private DevExpress.XtraBars.BarButtonItem bbi3DVINE;
        private DevExpress.XtraBars.BarButtonItem bbi3DVINW;
        private DevExpress.XtraBars.BarButtonItem bbi3DVISE;
        private DevExpress.XtraBars.BarButtonItem bbi3DVISW;
        private DevExpress.XtraBars.BarButtonItem bbi3DRender;
        private DevExpress.XtraBars.BarButtonItem bbi3DShade;
        private DevExpress.XtraBars.BarButtonItem bbi3DShadeOn;
        private DevExpress.XtraBars.BarButtonItem bbi3DHide;
        private DevExpress.XtraBars.BarButtonItem bbi3DWire;
        private DevExpress.XtraBars.BarButtonItem bbiZoomIn;
        private DevExpress.XtraBars.BarButtonItem bbiZoomOut;
        private DevExpress.XtraBars.BarButtonItem bbiZoomExtents;
        private DevExpress.XtraBars.BarButtonItem bbiZoomWindow;
        private DevExpress.XtraBars.BarButtonItem bbiRefresh;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Check button whose Down state SetButtons copies from the selected drawing control's
        /// View3d.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem bbiView3d;

        #endregion
    }
}
