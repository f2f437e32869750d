/*
 * Hosts drawings in closable tabs inside a modal window, where the user opens a drawing, measures
 * on it by drawing lines or closed areas, and uses zoom, snap, ortho and polar-track tools. The
 * current control and document are looked up again from the selected tab on every access rather
 * than cached, so every handler sees the tab that is active at that moment. The Recording flag is
 * the main shared state: measurement commands set it, and it decides which buttons are enabled and
 * blocks closing the window. Tab changes, page closes and recording changes all call SetButtons
 * again so that the toolbar stays in line with this state.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.PrintUtils;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdDocumentUtils.vdDictionaries;
using VectorDraw.Professional.vdDocumentUtils.vdDictionaries.vdDimStyles;
using VectorDraw.Generics;
using VectorDraw.Actions.ActionUtilities.SelectionUtilities;
using VectorDraw.Serialize;
using VectorDraw.Geometry;
using VectorDraw.Render;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using ObroRel.XtraTab;

namespace ObroRel.Project.Drawing {
  public  class DrawingsAuxFrm : ILVSLib.ilForm {

    /// <summary>
    /// Project given to the constructor, used to load drawing records and to run the
    /// drawing-selection action; it stays null when the parameterless constructor is used.
    /// </summary>
    ProjectDomain m_Proj;

    toXtraTab m_DocsContainer {
      get { return xtDrawings; }
    }
    /// <summary>
    /// Null when no tab is selected or the selected tab holds a control of another type, because of
    /// the `as` cast.
    /// </summary>
    DrawingAuxCtrl m_DrawingAuxCtrl
    {
      get
      {
        return m_DocsContainer.FormInTabPage(m_DocsContainer.SelectedTabPage) as DrawingAuxCtrl;
      }
    }
    /// <summary>
    /// Null whenever m_DrawingAuxCtrl is null, which is why most tool handlers check it before use.
    /// </summary>
    vdDocument m_Doc
    {
      get
      {
        return m_DrawingAuxCtrl == null ? null : m_DrawingAuxCtrl.vdDoc;
      }
    }



    /// <summary>
    /// Position saved by FormClosing and restored by FrmShow; Point.Empty means nothing has been
    /// saved yet, so the default placement is kept.
    /// </summary>
    Point m_Location = Point.Empty;
    /// <summary>
    /// True while a measurement polyline command is running; IsRecording reads it to block exit,
    /// save and closing.
    /// </summary>
    public bool Recording = false;
    /// <summary>
    /// Guards SelectDrawing against running again while its selection dialog is still open.
    /// </summary>
    bool selecting = false;

    System.ComponentModel.IContainer components = null;

    public DrawingsAuxFrm() {
      InitializeComponent();
    }

    public DrawingsAuxFrm(ProjectDomain proj) {
      InitializeComponent();

      base.PrepareControls(bmDrawingsAuxFrm);
      base.AdjustScreenSize(0); //set to not to be affected by resolution

      m_Proj = proj;


      // Manual start position lets FrmShow put the window back where it was last closed.
      StartPosition = FormStartPosition.Manual;
    }

    public override void ExportFormToXLS(string XLSFilename) {
      ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, bmDrawingsAuxFrm);
    }

    private void DrawingsAuxFrm_Load(object sender, EventArgs e)
    {
      // These handlers are wired here rather than in InitializeComponent; the terminate, arc and
      // undo items get their click handlers only from this method.
      xtDrawings.SelectedPageChanged += XtDrawings_SelectedPageChanged;
      xtDrawings.SelectedPageChanging += XtDrawings_SelectedPageChanging;
      xtDrawings.CloseButtonClick += XtDrawings_CloseButtonClick;
      ppRightClick.BeforePopup += ppRightClick_BeforePopup;
      bbiDrawingArc.ItemClick += bbiDrawingArc_ItemClick;
      bbiTerminateJob.ItemClick += bbiTerminateJob_ItemClick;
      bbiUndo.ItemClick += bbiUndo_ItemClick;
      SetButtons();
    }

    private void bbiUndo_ItemClick(object sender, ItemClickEventArgs e)
    {
      m_Doc.SendCommandActionString("U");
    }

    private void bbiTerminateJob_ItemClick(object sender, ItemClickEventArgs e)
    {
      StopRecording();
    }

    private void bbiDrawingArc_ItemClick(object sender, ItemClickEventArgs e)
    {
      // bbiDrawingArc is a check button: "A" is sent while it is pressed, and "L" once it is
      // released.
      if (bbiDrawingArc.Down)
        m_Doc.SendCommandActionString("A");
      else
        m_Doc.SendCommandActionString("L");
    }

    /// <summary>
    /// Items in the "Drawing" category are enabled only when a drawing is open, and all other items
    /// are always enabled. The recording-only buttons are set afterwards so that their state wins
    /// over the category loop. Ortho and polar track are then synced to the open document.
    /// </summary>
    void SetButtons() {
      foreach (BarItem bi in bmDrawingsAuxFrm.Items) {
        if (bi.Category.Name == "Drawing")
          bi.Enabled = m_Doc != null;
        else
          bi.Enabled = true;
      }
      bbiRecording.Enabled = Recording;
      bbiDrawingArc.Enabled = Recording;
      bbiUndo.Enabled = Recording;

      if (m_Doc != null) {
        bbiOrtho.Down = m_Doc.OrthoMode;
        SetPolarTrackMode(bbiPolarTrackLock.Down);
      }
    }

    /// <summary>
    /// Starts with every menu item disabled. While recording, it enables terminate and undo, and
    /// enables the arc toggle only when the active action reports a non-empty accepted-actions
    /// string.
    /// </summary>
    void ppRightClick_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // https://documentation.devexpress.com/WindowsForms/CustomDocument3121.aspx

      if (m_Doc == null)
         e.Cancel = true;
       
      foreach (BarItemLink bi in ppRightClick.ItemLinks) 
        bi.Item.Enabled = false;
      if (Recording)
      {

        string s = m_Doc.ActiveLayOut.ActiveAction.GetAcceptedActions();

        bbiTerminateJob.Enabled = true;
        bbiUndo.Enabled = true;
        if (s != "")
          bbiDrawingArc.Enabled = true;
      }

    }

    void XtDrawings_CloseButtonClick(object sender, EventArgs e) {
      ClosePageButtonEventArgs cbea = e as ClosePageButtonEventArgs;
      ClosePage(cbea.Page as DevExpress.XtraTab.XtraTabPage);
      SetButtons();
    }

    private void XtDrawings_SelectedPageChanging(object sender, TabPageChangingEventArgs e) {
      SetButtons();
    }

    private void XtDrawings_SelectedPageChanged(object sender, TabPageChangedEventArgs e) {
      SetButtons();
    }


    /// <summary>
    /// Returns false for a null page or a page whose content is not a DrawingAuxCtrl; otherwise it
    /// closes that page and refreshes the buttons.
    /// </summary>
    public  bool ClosePage(DevExpress.XtraTab.XtraTabPage tp) {
      if (tp == null) 
        return false;

      ContainerControl cc = m_DocsContainer.FormInTabPage(tp);
      if (cc is DrawingAuxCtrl) {
        m_DocsContainer.CloseForm(tp);
        SetButtons();
        return true;
      }
      else
       return false;
    }

    


    /// <summary>
    /// Tabs are keyed by the drawing id string, so a drawing that is already open is activated
    /// rather than loaded twice. A new drawing needs exactly one matching row, takes its title from
    /// DRNGTitle, and gets AfterLoad only after its tab has been added.
    /// </summary>
    private void OpenDrawing(Guid drawingId) {
      if (drawingId == Guid.Empty) {
        ILVSLib.ilLIB.MsgBoxRsrc("NoSelectedDrawing");
        return;
      }

      XtraTabPage tp = m_DocsContainer.FormIsOpen(drawingId.ToString());
      if (tp == null) {
        DrawingAuxCtrl f = null;
        Cursor cOld = Cursor.Current;
        try {
          Cursor.Current = Cursors.WaitCursor;
          DataTable dt = m_Proj.Services.ProjectsHostServices.LoadDrawing(drawingId, "FieldsSpecId=1");
          if (dt.Rows.Count != 1)
            ILVSLib.ilLIB.ThrowExceptionSNH("Doc not found -1");

          f = new DrawingAuxCtrl(m_Proj, drawingId, this);

          f.Text = dt.Rows[0]["DRNGTitle"].ToString();
          tp = m_DocsContainer.AddUserControl(f, "");
          f.AfterLoad();
          tp.ShowCloseButton = DefaultBoolean.True;
        }
        catch (Exception ex) {
          // The failure may come before or after the tab was added, so the tab is looked up again
          // and removed only if it exists, and the half-built control is then disposed.
          tp = m_DocsContainer.FormIsOpen(drawingId.ToString());
          if (tp != null) {
            ContainerControl toDispForm = m_DocsContainer.FormInTabPage(tp);
            if (toDispForm != null) {
              tp.Controls.Remove(toDispForm);
              m_DocsContainer.TabPages.Remove(tp);
            }
          }
          if (f != null)
            f.Dispose();

          ILVSLib.ilLIB.HandleExceptions(ex);
        }
        finally {
          // The finally block restores the wait cursor even when loading fails.
          Cursor.Current = cOld;
        }
      }
      else if (m_DocsContainer.FormInTabPage(tp) != m_DrawingAuxCtrl)
        m_DocsContainer.ShowPage(drawingId.ToString());
      SetButtons();
    }

    /// <summary>
    /// Runs the drawings tree in selection mode and opens the chosen drawing only when the action
    /// returns true. The guard is reset in finally so that an exception cannot leave selection
    /// locked.
    /// </summary>
    void SelectDrawing() {
      if (selecting)
        return;
      try {
        selecting = true;
        Actions.Project.EditDrawingsTreeAction Act = new Actions.Project.EditDrawingsTreeAction(OperationId, m_Proj, ObroRel.Drawing.DrawingsTreeMode.dtmSelectDrawing);
        if (Act.PerformAction(this))
          OpenDrawing(Act.DrawingId);
      }
      finally {
        selecting = false;
      }
    }

    private void bbiOpenDocument_ItemClick(object sender, ItemClickEventArgs e) {
      SelectDrawing();
    }

    /// <summary>
    /// All four zoom buttons share this handler; ZoomAction receives the clicked item to tell them
    /// apart.
    /// </summary>
    private void bbiZoom_ItemClick(object sender, ItemClickEventArgs e) {
      if (m_Doc != null)
        m_Doc.ZoomAction(e.Item);
    }

    /// <summary>
    /// The current snap mode is passed by ref and written back only when SetOsnapMode returns true,
    /// so a cancelled dialog leaves it unchanged.
    /// </summary>
    private void bbiOsnaps_ItemClick(object sender, ItemClickEventArgs e) {
      if (m_Doc != null) {
        OsnapMode osnap = m_DrawingAuxCtrl.m_CurOsnapMode;
        if (OSnapsFrm.SetOsnapMode(OperationId, m_Doc, ref osnap))
          m_DrawingAuxCtrl.m_CurOsnapMode = osnap;

      }
    }

    /// <summary>
    /// Shows a message and returns true while recording; exit, save-and-close and FormClosing use
    /// it as their gate.
    /// </summary>
    private bool IsRecording() {
      if (Recording) {
        ILVSLib.ilLIB.MsgBoxRsrc("TerminateMeasurementCommandBeforeExecutingCommand");
        return true;
      }
      else
        return false;
    }
    
    private void bbiExit_ItemClick(object sender, ItemClickEventArgs e) {
      if (!IsRecording()) {
        base.DialogResult = DialogResult.Cancel;
      }
    }

    private void bbiOrtho_ItemClick(object sender, ItemClickEventArgs e) {
      if (m_Doc != null)
        m_Doc.OrthoMode = (e.Item as BarButtonItem).Down;
    }

    private void DrawingsAuxFrm_VisibleChanged(object sender, EventArgs e) {
      if (Visible) {
        // when the dialog is displayed 
        if (xtDrawings.TabPages.Count == 0) // Select a drawing in the beginning
          BeginInvoke(new MethodInvoker(SelectDrawing));
      }
    }

    private void bbiSave__AndClose_ItemClick(object sender, ItemClickEventArgs e) {
      if (!IsRecording()) {
        DialogResult = DialogResult.OK;
      }
    }

    /// <summary>
    /// Closing is refused while recording; otherwise the position is saved for the next FrmShow.
    /// </summary>
    private void DrawingsAuxFrm_FormClosing(object sender, FormClosingEventArgs e) {
      if (IsRecording())
        e.Cancel = true;
      else
        m_Location = new Point(this.Location.X, this.Location.Y);
    }


    public void FrmShow(Form owner) {
      if (m_Location != Point.Empty)
        this.Location = new Point(m_Location.X, m_Location.Y);

      ShowDialog(owner);
    }


    /// <summary>
    /// Makes "MsrmntsLayer" the active layer, releases the arc toggle and starts recording before
    /// the polyline command runs. A false result from CmdPolyLine returns null. The new figure is
    /// taken as the last entity of the active layout. A closed request sets the close flag, updates
    /// the figure and redraws. The finally block stops recording and removes the area hatch even on
    /// an early return or an exception.
    /// </summary>
    vdPolyline GetPolyline(bool isClosed) {
      if (m_Doc == null)
        return null;

      m_Doc.SetActiveLayer(m_DrawingAuxCtrl.GetLayer("MsrmntsLayer"));
      vdPolyline curPl;
      try {
        bbiDrawingArc.Down = false;

        StartRecording();

        if (isClosed)
          m_Doc.SetAreaHatch(new vdColor(Color.Red), true);
        if (!m_Doc.CommandAction.CmdPolyLine(null))
          return null;
        curPl = m_Doc.ActiveLayOut.Entities.Last as vdPolyline;
        if (isClosed) {
          curPl.Flag = VdConstPlineFlag.PlFlagCLOSE;
          curPl.Update();
          m_Doc.Redraw(true);
        }

        SelectFigure(curPl);
        return curPl;
      }
      finally {
        StopRecording();
        if (isClosed)
          m_Doc.ResetAreaHatch();
      }
    }

    private void bbiLine_ItemClick(object sender, ItemClickEventArgs e) {
      GetPolyline(false);
    }

    private void bbiArea_ItemClick(object sender, ItemClickEventArgs e) {
      GetPolyline(true);
    }

    /// <summary>
    /// SetButtons reads Recording, so the flag has to be set before that call.
    /// </summary>
    void SetRecording(bool IsOn) {
      Recording = IsOn;
      SetButtons();
      bbiRecording.Enabled = IsOn;
    }

    void StartRecording() {
      SetRecording(true);
      SelectFigure(null);
    }
 
    /// <summary>
    /// Cancels the command, then keeps cancelling the active action until OpenLoops reaches zero,
    /// so nested actions are unwound before Recording is cleared.
    /// </summary>
    void StopRecording() {
      m_Doc.CommandAction.Cancel(); 
      while (m_Doc.CommandAction.OpenLoops > 0)
      {
        m_Doc.ActiveLayOut.ActiveAction.CancelAction(m_Doc.ActiveLayOut.ActiveAction);
      }
      SetRecording(false);
    }

    private void bbiRecording_ItemClick(object sender, ItemClickEventArgs e) {
      StopRecording();
    }

    /// <summary>
    /// Removes every entity on the measurement layer, not just the selected one, then redraws.
    /// </summary>
    private void bbiClearAll_ItemClick(object sender, ItemClickEventArgs e) {
      m_DrawingAuxCtrl.GetLayer("MsrmntsLayer").Clear();
      m_Doc.Redraw(true);
    }

   
    /// <summary>
    /// Passing null clears both the document selection and the control's current figure;
    /// StartRecording uses this.
    /// </summary>
    void SelectFigure(vdPolyline pl) {
      m_Doc.SelectFigure(pl);
      m_DrawingAuxCtrl.SetCurFigure(pl, true); 
    }


    /// <summary>
    /// The button is written only when it differs from isOn. Polar tracking stays on unless disable
    /// is true, and the lock follows it. When on, the angle comes from the measurement settings;
    /// when off, a tiny fixed angle is used. Degrees are converted to radians, for example 90
    /// becomes about 1.5708.
    /// </summary>
    void SetPolarTrackMode(bool isOn, bool disable = false)
    {
      if (m_Doc == null)
        return;

      if (bbiPolarTrackLock.Down != isOn)
        bbiPolarTrackLock.Down = isOn;

      m_Doc.PolarTrack = !disable;
      m_Doc.PolarTrackLock = m_Doc.PolarTrack;
      m_Doc.PolarTrackDispProps.SetOffsetXY(10, 30);
      double deg = isOn ? MeasurementSettings.MsrmntSettings.PolarTrackAngle : 0.0002777777777777778;
      m_Doc.PolarTrackAngle = Globals.DegreesToRadians(deg);
    }

    private void bbiPolarTrackLock_ItemClick(object sender, ItemClickEventArgs e)
    {
      SetPolarTrackMode(bbiPolarTrackLock.Down);
    }

    /// <summary>
    /// Disposes the components container, which owns the bar manager and popup menu, before the
    /// base form.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected ObroRel.XtraTab.toXtraTab xtDrawings;
    private DevExpress.XtraBars.BarManager bmDrawingsAuxFrm;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.BarButtonItem bbiSave__AndClose;
    private DevExpress.XtraBars.BarButtonItem bbiZoomIn;
    private DevExpress.XtraBars.BarButtonItem bbiZoomOut;
    private DevExpress.XtraBars.BarButtonItem bbiZoomExtents;
    private DevExpress.XtraBars.BarButtonItem bbiZoomWindow;
    private DevExpress.XtraBars.BarButtonItem bbiOsnaps;
    private DevExpress.XtraBars.BarButtonItem bbiOrtho;
    private DevExpress.XtraBars.BarButtonItem bbiExit;
    private DevExpress.XtraBars.Bar bar2;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem bbiOpenDocument;
    private DevExpress.XtraBars.BarButtonItem bbiLinear;
    private DevExpress.XtraBars.BarButtonItem bbiArea;
    private DevExpress.XtraBars.BarButtonItem bbiRecording;
    private DevExpress.XtraBars.BarButtonItem bbiDeleteX__ClearAll;
    private DevExpress.XtraBars.BarButtonItem bbiPolarTrackLock;
    private DevExpress.XtraBars.BarButtonItem bbiTerminateJob;
    private DevExpress.XtraBars.BarButtonItem bbiDrawingArc;
    private DevExpress.XtraBars.BarButtonItem bbiUndo;
    /// <summary>
    /// Right-click menu holding terminate, undo and the arc toggle; ppRightClick_BeforePopup sets
    /// their enabled state each time it opens.
    /// </summary>
    public DevExpress.XtraBars.PopupMenu ppRightClick;

    /// <summary>
    /// Only the Tools bar is shown; the main-menu and status bars are hidden. One category,
    /// "Drawing", is linked by GUID to the zoom, snap, ortho, polar-track and clear-all items,
    /// which SetButtons enables only when a drawing is open. The arc toggle has F10 and undo has
    /// Ctrl+Z as shortcuts.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.xtDrawings = new ObroRel.XtraTab.toXtraTab();
      this.bmDrawingsAuxFrm = new DevExpress.XtraBars.BarManager(this.components);
      this.bar1 = new DevExpress.XtraBars.Bar();
      this.bbiSave__AndClose = new DevExpress.XtraBars.BarButtonItem();
      this.bbiOpenDocument = new DevExpress.XtraBars.BarButtonItem();
      this.bbiLinear = new DevExpress.XtraBars.BarButtonItem();
      this.bbiArea = new DevExpress.XtraBars.BarButtonItem();
      this.bbiDeleteX__ClearAll = new DevExpress.XtraBars.BarButtonItem();
      this.bbiRecording = new DevExpress.XtraBars.BarButtonItem();
      this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
      this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
      this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
      this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
      this.bbiOsnaps = new DevExpress.XtraBars.BarButtonItem();
      this.bbiPolarTrackLock = new DevExpress.XtraBars.BarButtonItem();
      this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
      this.bar2 = new DevExpress.XtraBars.Bar();
      this.bar3 = new DevExpress.XtraBars.Bar();
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.bbiOrtho = new DevExpress.XtraBars.BarButtonItem();
      this.bbiTerminateJob = new DevExpress.XtraBars.BarButtonItem();
      this.bbiDrawingArc = new DevExpress.XtraBars.BarButtonItem();
      this.bbiUndo = new DevExpress.XtraBars.BarButtonItem();
      this.ppRightClick = new DevExpress.XtraBars.PopupMenu(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.bmDrawingsAuxFrm)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).BeginInit();
      this.SuspendLayout();
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // xtDrawings
      // 
      this.xtDrawings.AppearancePage.PageClient.BackColor = System.Drawing.Color.Transparent;
      this.xtDrawings.AppearancePage.PageClient.Options.UseBackColor = true;
      this.xtDrawings.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader;
      this.xtDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xtDrawings.Location = new System.Drawing.Point(0, 49);
      this.xtDrawings.Name = "xtDrawings";
      this.xtDrawings.Size = new System.Drawing.Size(1005, 483);
      this.xtDrawings.TabIndex = 8;
      // 
      // bmDrawingsAuxFrm
      // 
      this.bmDrawingsAuxFrm.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
      this.bmDrawingsAuxFrm.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("Drawing", new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70"))});
      this.bmDrawingsAuxFrm.DockControls.Add(this.barDockControlTop);
      this.bmDrawingsAuxFrm.DockControls.Add(this.barDockControlBottom);
      this.bmDrawingsAuxFrm.DockControls.Add(this.barDockControlLeft);
      this.bmDrawingsAuxFrm.DockControls.Add(this.barDockControlRight);
      this.bmDrawingsAuxFrm.Form = this;
      this.bmDrawingsAuxFrm.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiSave__AndClose,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiOsnaps,
            this.bbiExit,
            this.bbiOrtho,
            this.bbiOpenDocument,
            this.bbiLinear,
            this.bbiArea,
            this.bbiRecording,
            this.bbiDeleteX__ClearAll,
            this.bbiPolarTrackLock,
            this.bbiTerminateJob,
            this.bbiDrawingArc,
            this.bbiUndo});
      this.bmDrawingsAuxFrm.MainMenu = this.bar2;
      this.bmDrawingsAuxFrm.MaxItemId = 19;
      this.bmDrawingsAuxFrm.StatusBar = this.bar3;
      // 
      // bar1
      // 
      this.bar1.BarName = "Tools";
      this.bar1.DockCol = 0;
      this.bar1.DockRow = 0;
      this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSave__AndClose),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOpenDocument, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLinear, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiArea),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__ClearAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRecording, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOsnaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPolarTrackLock),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit, true)});
      this.bar1.OptionsBar.AllowQuickCustomization = false;
      this.bar1.OptionsBar.DrawDragBorder = false;
      this.bar1.OptionsBar.UseWholeRow = true;
      this.bar1.Text = "Tools";
      // 
      // bbiSave__AndClose
      // 
      this.bbiSave__AndClose.Caption = "Save and close";
      this.bbiSave__AndClose.Id = 0;
      this.bbiSave__AndClose.Name = "bbiSave__AndClose";
      this.bbiSave__AndClose.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
      this.bbiSave__AndClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSave__AndClose_ItemClick);
      // 
      // bbiOpenDocument
      // 
      this.bbiOpenDocument.Caption = "Open drawing";
      this.bbiOpenDocument.Id = 10;
      this.bbiOpenDocument.Name = "bbiOpenDocument";
      this.bbiOpenDocument.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOpenDocument_ItemClick);
      // 
      // bbiLinear
      // 
      this.bbiLinear.Caption = "Line";
      this.bbiLinear.Id = 11;
      this.bbiLinear.Name = "bbiLinear";
      this.bbiLinear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLine_ItemClick);
      // 
      // bbiArea
      // 
      this.bbiArea.Caption = "Area";
      this.bbiArea.Id = 12;
      this.bbiArea.Name = "bbiArea";
      this.bbiArea.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiArea_ItemClick);
      // 
      // bbiDeleteX__ClearAll
      // 
      this.bbiDeleteX__ClearAll.Caption = "Clear all";
      this.bbiDeleteX__ClearAll.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiDeleteX__ClearAll.Id = 14;
      this.bbiDeleteX__ClearAll.Name = "bbiDeleteX__ClearAll";
      this.bbiDeleteX__ClearAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiClearAll_ItemClick);
      // 
      // bbiRecording
      // 
      this.bbiRecording.Caption = "Recording";
      this.bbiRecording.Id = 13;
      this.bbiRecording.Name = "bbiRecording";
      this.bbiRecording.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRecording_ItemClick);
      // 
      // bbiZoomIn
      // 
      this.bbiZoomIn.Caption = "bbiZoomIn";
      this.bbiZoomIn.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiZoomIn.Id = 3;
      this.bbiZoomIn.Name = "bbiZoomIn";
      this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoom_ItemClick);
      // 
      // bbiZoomOut
      // 
      this.bbiZoomOut.Caption = "bbiZoomOut";
      this.bbiZoomOut.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiZoomOut.Id = 4;
      this.bbiZoomOut.Name = "bbiZoomOut";
      this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoom_ItemClick);
      // 
      // bbiZoomExtents
      // 
      this.bbiZoomExtents.Caption = "bbiZoomExtents";
      this.bbiZoomExtents.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiZoomExtents.Id = 5;
      this.bbiZoomExtents.Name = "bbiZoomExtents";
      this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoom_ItemClick);
      // 
      // bbiZoomWindow
      // 
      this.bbiZoomWindow.Caption = "bbiZoomWindow";
      this.bbiZoomWindow.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiZoomWindow.Id = 6;
      this.bbiZoomWindow.Name = "bbiZoomWindow";
      this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoom_ItemClick);
      // 
      // bbiOsnaps
      // 
      this.bbiOsnaps.Caption = "bbiOsnaps";
      this.bbiOsnaps.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiOsnaps.Id = 7;
      this.bbiOsnaps.Name = "bbiOsnaps";
      this.bbiOsnaps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOsnaps_ItemClick);
      // 
      // bbiPolarTrackLock
      // 
      this.bbiPolarTrackLock.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.bbiPolarTrackLock.Caption = "Polar track";
      this.bbiPolarTrackLock.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiPolarTrackLock.Id = 15;
      this.bbiPolarTrackLock.Name = "bbiPolarTrackLock";
      this.bbiPolarTrackLock.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPolarTrackLock_ItemClick);
      // 
      // bbiExit
      // 
      this.bbiExit.Caption = "Exit";
      this.bbiExit.Id = 8;
      this.bbiExit.Name = "bbiExit";
      this.bbiExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExit_ItemClick);
      // 
      // bar2
      // 
      this.bar2.BarName = "Main menu";
      this.bar2.DockCol = 0;
      this.bar2.DockRow = 1;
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
      this.barDockControlTop.Manager = this.bmDrawingsAuxFrm;
      this.barDockControlTop.Size = new System.Drawing.Size(1005, 49);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 532);
      this.barDockControlBottom.Manager = this.bmDrawingsAuxFrm;
      this.barDockControlBottom.Size = new System.Drawing.Size(1005, 23);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
      this.barDockControlLeft.Manager = this.bmDrawingsAuxFrm;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 483);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(1005, 49);
      this.barDockControlRight.Manager = this.bmDrawingsAuxFrm;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 483);
      // 
      // bbiOrtho
      // 
      this.bbiOrtho.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.bbiOrtho.Caption = "Ortho";
      this.bbiOrtho.CategoryGuid = new System.Guid("a1d6ef73-6050-4871-aa52-7e7896f17a70");
      this.bbiOrtho.Id = 9;
      this.bbiOrtho.Name = "bbiOrtho";
      this.bbiOrtho.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiOrtho_ItemClick);
      // 
      // bbiTerminateJob
      // 
      this.bbiTerminateJob.Caption = "Terminate job";
      this.bbiTerminateJob.Id = 16;
      this.bbiTerminateJob.Name = "bbiTerminateJob";
      // 
      // bbiDrawingArc
      // 
      this.bbiDrawingArc.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.bbiDrawingArc.Caption = "Drawing arc";
      this.bbiDrawingArc.Id = 17;
      this.bbiDrawingArc.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F10);
      this.bbiDrawingArc.Name = "bbiDrawingArc";
      // 
      // bbiUndo
      // 
      this.bbiUndo.Caption = "Undo";
      this.bbiUndo.Id = 18;
      this.bbiUndo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
      this.bbiUndo.Name = "bbiUndo";
      // 
      // ppRightClick
      // 
      this.ppRightClick.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTerminateJob),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingArc)});
      this.ppRightClick.Manager = this.bmDrawingsAuxFrm;
      this.ppRightClick.Name = "ppRightClick";
      // 
      // DrawingsAuxFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1005, 555);
      this.Controls.Add(this.xtDrawings);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "DrawingsAuxFrm";
      this.ShowInTaskbar = false;
      this.Text = "DrawingsAuxFrm";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DrawingsAuxFrm_FormClosing);
      this.Load += new System.EventHandler(this.DrawingsAuxFrm_Load);
      this.VisibleChanged += new System.EventHandler(this.DrawingsAuxFrm_VisibleChanged);
      ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.bmDrawingsAuxFrm)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
