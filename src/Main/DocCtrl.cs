/*
 * Hosts one drawing sheet of a project in a VectorDraw framed control with a DevExpress toolbar,
 * loading it from the project database, locking it for editing and saving it back. VectorDraw
 * document events are handled either here or by the operation-mode object built in
 * InitOperationMode, which owns the measuring or rebar behaviour. Visibility works by freezing
 * layers: HSLayer freezes or thaws measurement layers, and each change goes out as a project
 * notification. Sheet notifications are filtered to this sheet and decoded as bit flags in
 * HandleNotification. Most event handlers dereference DrngOperations, so InitOperationMode must
 * run before the document gets user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraWaitForm;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.ActionUtility;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdThumbnail;
using VectorDraw.Professional.vdUtilities;
using VectorDraw.Serialize;
using VectorDraw.WinMessages;
using BaseAction = VectorDraw.Actions.BaseAction;

using BelsanixAlcTables;
using cxnLIB;
using ObroRel;
using ObroRel.Actions;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Common;
using ObroRel.Drawing;
using ObroRel.Project;
using ObroRel.Project.Drawing;
using ObroRel.View3d;
using ObroRel.Msrmnts2d.Common;
using ObroRel.OperationsMode;
using ObroRel.Utilities;
using static ObroRel.Utilities.exnServices;
using exnMdbLIB;
using HostServices;
using HostServices.Notifications;
using ILImagingLIB;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.UIExtensions;
using IntfcApprvPlan;
using IntfcExAxLib;
using IntfcFileSettingsLib;
using IntfcPreProcess;
using IntfcRsrcMngr;
using IntfcvectopdfImngLib;
using Licensing;
using vdControls;
using vdPropertyGrid.CategoryBase;
using vdPropertyGrid.Requirements;
using vdPropertyGrid.SelectObject;
using Extensions;

namespace ObroRel.Main
{
    public class DocCtrl : DrngBaseUserControl, INotificationClient, IDrngControl
    {
        /// <summary>
        /// Name of the command that Doc_OnAfterModifyObject posts through the command line.
        /// CommandLine_CommandExecute recognises it by this exact string, so both places must use
        /// this one constant.
        /// </summary>
        private const string AfterModifyEvent = "AfterModifyEvent";
        /// <summary>
        /// Set when a RemoveSheet notification arrives. From then on Doc_OnActionJobLoop cancels
        /// every action job loop it sees.
        /// </summary>
        private bool m_ShuttingDown = false;

        private MainFrmOperations MainFrmOps => MainFrmOperations.MainFrmOps;

        private IMainFrm MainFrm => MainFrmOps.MainFrm;

        /// <summary>
        /// True only when the tab page that hosts this control is the selected page of the main
        /// documents container. HandleNotification refreshes the buttons only in that case.
        /// </summary>
        private bool IsSelected => MainFrmOps != null && MainFrmOps.DocsContainer != null && MainFrmOps.DocsContainer.SelectedTabPage == Parent;

        /// <summary>
        /// SetToolTip and DuplicateMsrmnt clear it while they own the tooltip text. ResetToolTip
        /// sets it back from the ShowMeasurementHint application setting.
        /// </summary>
        public bool m_ControlTooltipInEvent;

        /// <summary>
        /// Osnap mode to restore later. InitDoc stores the document's mode here before turning
        /// osnaps off, the F3 key and the disable-osnaps button pass it by ref to SetOsnap, and
        /// SaveDoc writes it back when the document's osnaps are disabled.
        /// </summary>
        private OsnapMode m_CurOsnapMode = OsnapMode.DISABLE;
        /// <summary>
        /// Comes from the constructor. AfterLoad uses it to reapply the sheet's background colour
        /// on a newly created sheet.
        /// </summary>
        private bool m_IsNew = false;
        /// <summary>
        /// CanLockData fills it in LoadDoc, and AfterLoad shows it in the read-only warning.
        /// </summary>
        private string m_UserEditingSheet = "";

        /// <summary>
        /// Kept between compare sessions. bbiCompare_ItemClick passes it by ref when compare is
        /// switched on, and reads its DrawingComparisonParameters.VisibleLayers when compare is
        /// switched off.
        /// </summary>
        private SelectDrawingToCompareFrm m_SelectDrawingToCompareFrm = null;
        private DrawingsCompareFrm m_DrawingsCompareFrm = null;

        public ProjectDomain Proj => m_Proj;

        /// <summary>
        /// Delegates to the project, so reading it before InitCtrl has set m_Proj throws a
        /// NullReferenceException.
        /// </summary>
        public override System.Guid OperationId { get { return Proj.OperationId; } }

        public ObroRel.OperationsMode.OperationModeBase DrngOperations { get { return m_DrngOperations; } }

        public string UserEditingSheet { get { return m_UserEditingSheet; } }

        /// <summary>
        /// The sheet GUID string also serves as the form code reported to the base control.
        /// </summary>
        public override string FrmCode { get { return this.SheetGID; } }
        public string SheetGID { get; set; }

        /// <summary>
        /// Parsed on every read, so a SheetGID that is not GUID text makes this getter throw a
        /// FormatException.
        /// </summary>
        public Guid SheetId { get { return new Guid(SheetGID); } }

        /// <summary>
        /// Created on first use with the project's operation id, then reused for every comparison
        /// of this sheet.
        /// </summary>
        DrawingsCompareFrm DrawingsCompareForm { get { if (m_DrawingsCompareFrm == null) m_DrawingsCompareFrm = new DrawingsCompareFrm(OperationId); return m_DrawingsCompareFrm; } }
        DrawingAerialView m_AerialView = null;

        /// <summary>
        /// Remembers which mode InitOperationMode built. SetButtons passes it to
        /// DrngOperations.EnableButtons at its end.
        /// </summary>
        private HostServices.DrawingOperationMode m_DrngOperationsMode = HostServices.DrawingOperationMode.NotSet;

        public DevExpress.XtraBars.BarManager BarManager { get { return this.bmDoc; } }
        public vdFramedControl vdFrmdCtrl { get { return this.vdfcDoc; } }


        /// <summary>
        /// Counts progress events; vdDoc_OnProgress moves the bar only on every fifth one.
        /// </summary>
        private int m_ProgressCntr = 0;

        /// <summary>
        /// True from the ActionStart to the ActionEnd of the CmdPolyLine command. VdDoc_OnPrompt
        /// enables the arc and undo buttons only while it is set.
        /// </summary>
        private bool m_IsPolyline = false;

        /// <summary>
        /// Undo list of this sheet. InitCtrl creates it with a null parent, and duplicate and
        /// delete actions use it as their parent.
        /// </summary>
        public ObroRel.Actions.Actions.ActionsList ActionsList { get; set; }

        /// <summary>
        /// The first LoadDoc loads it and later reloads reuse it. It holds the sheet's
        /// black-and-white state and its stored layer visibility.
        /// </summary>
        private ObroRel.Drawing.SheetFlags SheetFlags { get; set; }

        ProjectDomain m_Proj = null;
        ObroRel.OperationsMode.OperationModeBase m_DrngOperations = null;
        private IMainFrmOperations m_MainFrmOps => MainFrmOperations.MainFrmOps;

        /// <summary>
        /// SetAuxAction sets it around auxiliary commands such as a move or a rectangle pick.
        /// IsDrawing includes it, so the editing buttons are disabled while it is true.
        /// </summary>
        private bool m_InAuxAction = false;
        /// <summary>
        /// Non-null only while bbiMsrmntInfo_ItemClick runs an info action. During that time
        /// BaseControl_vdMouseDown hands mouse-down events to it instead of to DrngOperations.
        /// </summary>
        private ObroRel.Utilities.IDrngAction m_DrngAction = null;

        /// <summary>
        /// Builds the controls only. m_Proj and SheetGID stay unset and no VectorDraw events are
        /// wired.
        /// </summary>
        public DocCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the controls and then ties them to the given project and sheet. The document
        /// itself is loaded later, by AfterLoad.
        /// </summary>
        public DocCtrl(ProjectDomain proj, string sheetGID, bool IsNew)
        {
            this.InitializeComponent();
            this.InitCtrl(proj, sheetGID, IsNew);
        }

        /// <summary>
        /// The steps run in this order: the project and sheet id are stored, the toolbar is
        /// prepared, the aerial view is created over this control, and then the VectorDraw control
        /// events are hooked. The DevMode flag, the licence features and SetButtonsVisibility
        /// decide which toolbar items are visible.
        /// </summary>
        private void InitCtrl(ProjectDomain proj, string sheetGID, bool IsNew)
        {
            m_Proj = proj;
            SheetGID = sheetGID;

            // A null parent makes this the top-level undo list of the sheet.
            ActionsList = new ObroRel.Actions.Actions.ActionsList(null);

            base.PrepareControls(this.bmDoc, null);

            m_AerialView = new DrawingAerialView(this);

            m_IsNew = IsNew;

            //events

            vdfcDoc.vdGrid.PropertyValueChanged += vdGrid_PropertyValueChanged;
            // Document-level handlers are attached inside BaseControl_InitializeDocument and
            // removed in BaseControl_UnInitializeDocument, so they follow whichever document is
            // active.
            vdfcDoc.BaseControl.InitializeDocument += BaseControl_InitializeDocument;
            vdfcDoc.BaseControl.UnInitializeDocument += BaseControl_UnInitializeDocument;
            vdfcDoc.BaseControl.vdMouseDown += BaseControl_vdMouseDown;
            vdfcDoc.BaseControl.vdKeyDown += BaseControl_vdKeyDown;
            vdfcDoc.BaseControl.vdDoubleClick += BaseControl_vdDoubleClick;
            vdfcDoc.BaseControl.MouseLeave += vdfcDoc_MouseLeave;
            vdfcDoc.CommandLine.CommandExecute += CommandLine_CommandExecute;

            vdfcDoc.HideStyles(false);

            // Outside developer mode the property-grid toggle is hidden and left released, so
            // SetSelectedObject never fills the grid.
            if (!ilLIB.DevMode)
            {
                bbiShowPropsWdw.Down = false;
                bbiShowPropsWdw.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
            else
            {
                bbiShowPropsWdw.Down = true;
                bbiShowPropsWdw.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            // Recording stays disabled until the operation mode calls SetRecording.
            this.bbiRecording.Enabled = false;

            CopyFormVisibleMeasurements = false;

            this.bbiShowZoomAndPan.Down = false;

            HandleVersions();
            ResetToolTip();
            // Bars[2] is bar3, the status bar that holds the progress bar. It stays hidden until
            // ShowWaitFrm shows it.
            bmDoc.Bars[2].Visible = false;

            // The zoom track bar reports every value while it is still changing, so the aerial
            // view follows the slider as it moves.
            beiZoomAndPan.Edit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(Edit_EditValueChanging);
            // Developer-only buttons are hidden or shown after the licence pass in HandleVersions.
            SetButtonsVisibility();
        }

        /// <summary>
        /// Runs the work that Doc_OnAfterModifyObject deferred, using the sender and property name
        /// it stored. If a table's insertion point moved, the sheet is saved. Any other stored
        /// change goes to DrngOperations and marks the command as successful. Other command names
        /// are ignored here. Each run reads whatever pair was stored last.
        /// </summary>
        void CommandLine_CommandExecute(string commandname, bool isDefaultImplemented, ref bool success)
        {
            if (commandname == AfterModifyEvent)
                if (m_AfterModifyEventSender is vdAlcTable && string.Compare(m_AfterModifyEventPropertyName, "InsertionPoint") == 0)
                    this.SaveDoc();
                else
                {
                    DrngOperations.vdDoc_OnAfterModifyObject(m_AfterModifyEventSender, m_AfterModifyEventPropertyName);
                    success = true;
                }
        }

        /// <summary>
        /// Chooses the operation mode object that receives most drawing events. Only Measuring and
        /// Rebars are built here; any other value is reported through ThrowExceptionSNH. The chosen
        /// mode is remembered for SetButtons.
        /// </summary>
        public void InitOperationMode(HostServices.DrawingOperationMode dom)
        {
            switch (dom)
            {
                case HostServices.DrawingOperationMode.Measuring:
                    m_DrngOperations = new OperationMode2d(this);
                    break;
                case HostServices.DrawingOperationMode.Rebars:
                    m_DrngOperations = new OperationModeRebars(this);
                    break;
                default:
                    ilLIB.ThrowExceptionSNH(string.Format("Drawing operation not defined ({0})", dom.ToString()));
                    break;
            }
            m_DrngOperationsMode = dom;
        }

        /// <summary>
        /// Advances the progress bar by one step on every fifth progress event and ignores the
        /// reported percent. After 100 it wraps back to zero. For example, events 5, 10, ... 500
        /// take the bar from 1 to 100, and event 505 finds 100 and resets it to 0.
        /// </summary>
        private void vdDoc_OnProgress(object sender, long percent, string jobDescription)
        {
            this.m_ProgressCntr++;
            if (this.m_ProgressCntr % 5 == 0)
            {
                if (Convert.ToInt32(bbiProgress.EditValue) >= 100)
                    bbiProgress.EditValue = 0;
                else
                    bbiProgress.EditValue = Convert.ToInt32(bbiProgress.EditValue) + 1;
                bbiProgress.Refresh();
            }
        }

        /// <summary>
        /// Shows the status bar with a blue, segmented progress bar at zero, resets the event
        /// counter and turns on RaiseOnPaint for the document meter. HideWaitFrm undoes the meter
        /// and bar settings.
        /// </summary>
        private void ShowWaitFrm()
        {
            this.vdDoc.MeterProgress.RaiseOnPaint = true;
            this.bmDoc.Bars[2].Visible = true;
            bbiProgress.EditValue = 0;
            DevExpress.XtraEditors.Repository.RepositoryItemProgressBar pb = bbiProgress.Edit as DevExpress.XtraEditors.Repository.RepositoryItemProgressBar;
            pb.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            pb.StartColor = Color.Blue;
            pb.EndColor = Color.Blue;
            this.m_ProgressCntr = 0;
            this.bbiProgress.Refresh();
        }

        /// <summary>
        /// Callers run this in finally blocks, so the status bar is hidden even when loading fails.
        /// </summary>
        private void HideWaitFrm()
        {
            this.vdDoc.MeterProgress.RaiseOnPaint = false;
            this.bmDoc.Bars[2].Visible = false;
        }

        /// <summary>
        /// Passes toolbar clicks on to the operation mode. A click with no item, or a click before
        /// InitOperationMode, does nothing.
        /// </summary>
        public void HandleOperationModeButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            DevExpress.XtraBars.BarItem bi = e.Item;
            if (bi == null) return;
            if (this.DrngOperations != null)
                this.DrngOperations.HandleButton(sender, e);
        }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, this.bmDoc);
        }

        /// <summary>
        /// Each toolbar item is shown only when its licence feature is supported. Layers, osnaps
        /// and zoom window all depend on the same drawing-tools feature.
        /// </summary>
        private void HandleVersions()
        {
            //File options
            this.bbiLayers.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiOsnaps.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiZoomWindow.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiExport.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.ExportDrgn) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiExtraMeasurement.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CustomMeasurements) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiShowZoomAndPan.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.ZoomAndPan) ? BarItemVisibility.Always : BarItemVisibility.Never;
            this.bbiView3d.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.View3d) ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// Also asks the project to refresh its buttons. IsDrawing, and with it each Enabled state
        /// set in SetButtons, depends on this flag.
        /// </summary>
        public void SetAuxAction(bool val)
        {
            m_InAuxAction = val;
            Notify.SetButtons(Proj.ProjGID);
        }

        /// <summary>
        /// Loads the sheet from the database into the active document and rebuilds its state. The
        /// sheet lock is requested first, and read-only is then taken from CanLockData. A first
        /// load hides measurement layers the user may not see. A reload keeps the current layer
        /// state, shows progress and always zooms to extents. The cursor is restored, and progress
        /// hidden, even when a step throws.
        /// </summary>
        private void LoadDoc(bool isReload)
        {
            System.Windows.Forms.Cursor crsr = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                if (isReload)
                    ShowWaitFrm();

                // A missing sheet is reported with the SheetNotFound resource message.
                if (Proj.ProjectDrawingsManagement.SheetFromDB(vdDoc, SheetGID) == null)
                    ilLIB.MessageExceptionRsrc("SheetNotFound");
                // SheetFlags is read only once, so reloads keep the black-and-white and layer
                // flags held in memory.
                if (SheetFlags == null)
                    SheetFlags = ObroRel.Drawing.SheetFlags.Load(m_Proj, SheetId, vdDoc);

                this.InitVDControl(this.vdfcDoc);

                this.bsiExclamation__SheetIsRO.Visibility = BarItemVisibility.Never;
                Proj.Services.LockSheet(Proj.ProjGID, new Guid(vdDoc.DrawingGID()), new Guid(this.SheetGID), true);
                // The sheet is read-only when its data cannot be locked; m_UserEditingSheet
                // receives the value CanLockData returns.
                base.FrmIsReadOnly = !Proj.Services.CanLockData(DataItem.Sheet, Proj.Services.DocCode(Proj.ProjGID, new Guid(vdDoc.DrawingGID()), new Guid(this.SheetGID)), ref m_UserEditingSheet);
                if (base.FrmIsReadOnly)
                    this.bsiExclamation__SheetIsRO.Visibility = BarItemVisibility.Always;

                // Passing true stores the saved osnap mode in m_CurOsnapMode and starts the sheet
                // with osnaps off.
                InitDoc(true);

                MeasurementSettings.PrepareDoc(vdDoc);

                vdDoc.Palette.Background = vdDoc.DrawingPropsOfSheet(Proj).BackgroundColor;
                vdDoc.DrawOriginAxes(m_Proj);
                vdDoc.DrawScaleDimensions(m_Proj, true);

                // Polar tracking is switched on only for sheets whose drawing is not a vector
                // drawing.
                SetPolarTrackMode(!vdDoc.DrngOfSheetIsVector());
                // Recolouring runs only when the black-and-white flag is set.
                if (SheetFlags.IsBW)
                    SetDocBackgroundColor(SheetFlags.IsBW);

                SheetFlags.SetLayersVisibility(vdDoc, true);

                // On a reload the current layer visibility is kept instead of being reset to the
                // owner's measurements.
                if (!isReload)
                    SetMeasurementsVisibility();

                // The document is editable only when the sheet is not read-only.
                Proj.ProjectDrawingsManagement.m_Drawings.SetDocMode(vdDoc, !base.FrmIsReadOnly);

                // The view is reset on every reload. On a first load it is reset only when the
                // sheet has no measurements.
                if (isReload || !vdDoc.HasMeasurements())
                {
                    vdDoc.ZoomExtents();
                    DocDraw();
                }

                pbAerialView.BackColor = vdDoc.Palette.Background;
                pbAerialView.Update();

                // Asks the project views to reapply their measurement colour filter to this
                // control.
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementsColorFilter, Proj.ProjGID, this));
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = crsr;
                if (isReload)
                    HideWaitFrm();
            }
        }

        /// <summary>
        /// Does nothing on a read-only sheet or when no document exists. If osnaps are disabled
        /// right now, the remembered mode is put back first so the stored document keeps it.
        /// Highlights are cleared before the document is written.
        /// </summary>
        public void SaveDoc()
        {
            if (base.FrmIsReadOnly || vdDoc == null) return;

            if (vdDoc.osnapMode == OsnapMode.DISABLE)
                vdDoc.osnapMode = m_CurOsnapMode;

            vdDoc.ClearHighlighted();
            Proj.ProjectDrawingsManagement.DocToDB(new Guid(SheetGID), vdDoc);
        }

        /// <summary>
        /// Call this after construction. It loads the sheet with progress shown and warns when the
        /// data are locked. On an editable sheet whose drawing has no properties yet, it asks for
        /// them. If they are still unset afterwards, defaults for the drawing type are stored, so
        /// the drawing always ends up with properties.
        /// </summary>
        public void AfterLoad()
        {
            System.Windows.Forms.Cursor crsr = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Processes pending window messages before the long load starts.
                Application.DoEvents();
                ShowWaitFrm();
                LoadDoc(false);
                // LoadDoc restores the earlier cursor in its finally block, so the wait cursor is
                // set again for the rest of this method.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                if (m_IsNew)
                    vdDoc.Palette.Background = vdDoc.DrawingPropsOfSheet(Proj).BackgroundColor;

                if (base.FrmIsReadOnly)
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("DataAreLocked"), this.m_UserEditingSheet), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                Notify.SetButtons(Proj.ProjGID);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = crsr;
                HideWaitFrm();
            }

            // This block runs after the wait form is hidden, so the properties editor or the
            // message appears without the progress bar.
            if (!base.FrmIsReadOnly && !DrawingProperties.AreSet(m_Proj, vdDoc.DrawingGID()))
            {
                string DrngGID = vdDoc.DrawingGID();
                DrawingType DrngType = (DrawingType)Proj.Services.ProjectsHostServices.GetDrawingType(new Guid(DrngGID));

                // Non-vector drawings open the drawing properties editor. Vector drawings only get
                // a message about the new document and its origin.
                if (DrngType != DrawingType.dtVector)
                    new ObroRel.Actions.Project.EditDrawingPropertiesAction(OperationId, Proj).PerformAction(string.Format("DrawingGID={0};SheetGID={1};MsgCode=1", vdDoc.DrawingGID(), ""));
                else
                    ilStandardMessageFrm.ShowMessage("NewDoc", "", RsrcMngr.ResourceMngr.GetStrRsrc("NewVectorDocMsg") + "\r\n" + RsrcMngr.ResourceMngr.GetStrRsrc("SpecifyOrigin"), true);

                // Checked again after the editor or the message, because properties can still be
                // unset at this point.
                if (!DrawingProperties.AreSet(m_Proj, vdDoc.DrawingGID()))
                    DrawingProperties.StoreDefaultValues(Proj, DrngType, DrngGID);
            }
        }

        /// <summary>
        /// A layer can be shown only if it is a measurement layer that belongs to the current
        /// measurement owner.
        /// </summary>
        private bool LrCanBeShown(vdLayer lr)
        {
            if (!lr.IsMeasurementLayer()) return false;
            return Proj.ProjectDrawingsManagement.BelongsToOwner(lr);
        }

        /// <summary>
        /// Freezes (hides) or thaws (shows) a layer. The document's file permissions are set to
        /// NONE while this runs and restored afterwards. If the layer is already in the requested
        /// state, the method returns at once. The finally block still restores permissions and
        /// still broadcasts visibility for measurement layers. Failures are reported again with the
        /// layer name and the target state.
        /// </summary>
        public void HSLayer(vdLayer lr, bool HideLayer)
        {
            if (lr == null) return;

            vdDocument doc = lr.Document;
            vdFileProperties.FilePermissionsEnum fpe = doc.FileProperties.FilePermissions;
            try
            {
                doc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.NONE;

                // The layer's frozen state already equals HideLayer, so there is nothing to
                // change.
                if (lr.IsFrozen() == HideLayer) return;

                try
                {
                    // Doc_OnBeforeModifyObject cancels any attempt to make a frozen layer active.
                    // So before the active layer is frozen, the empty layer is thawed and made
                    // active in its place.
                    if (HideLayer && lr == doc.ActiveLayer)
                    {
                        HSLayer(doc.EmptyLayer(), false);
                        doc.ActiveLayer = doc.EmptyLayer();
                    }

                    lr.SetFrozen(HideLayer);
                    // Keeps the sheet's stored layer visibility in step with this change.
                    SheetFlags.UpdateLayerVisibility(lr);
                }
                catch (Exception ex)
                {
                    ilLIB.ThrowExceptionSNH(string.Format("Setting layer '{0}' to '{1}' failed ({2})", lr.Name, HideLayer, ex.Message));
                }
            }
            finally
            {
                doc.FileProperties.FilePermissions = fpe;
                // The message carries IsVisible=0 for a hidden layer and IsVisible=1 for a shown
                // one.
                if (lr.IsMeasurementLayer())
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementVisibility, Proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible={1}", lr.MeasurementGID(), HideLayer ? "0" : "1")));
            }
        }

        /// <summary>
        /// Returns true only when the layer exists and its state actually changes. To show, the
        /// layer must be frozen now; to hide, it must be visible now. For example, showing a layer
        /// that is already visible returns false and does not redraw.
        /// </summary>
        public bool SetLayerVisibility(string Id, bool ShowLayer)
        {
            var lr = vdDoc.GetLayerOnXProp("MSRMNTGID", Id);
            if (lr == null || lr.IsFrozen() != ShowLayer) return false;
            else
            {
                HSLayer(lr, !ShowLayer);
                DocDraw();
                return true;
            }
        }

        /// <summary>
        /// With an id, applies the requested state and announces it, even when SetLayerVisibility
        /// found nothing to change. Without an id, announces the current state of every layer
        /// returned by GetMsrmntLayers: 0 for frozen, 1 for visible.
        /// </summary>
        public void MsrmntVisibilityNotification(string msrmntId = null, bool set2Visible = true)
        {
            if (!string.IsNullOrEmpty(msrmntId))
            {
                SetLayerVisibility(msrmntId, set2Visible);
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementVisibility, Proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible={1}", msrmntId, set2Visible? "1":"0")));
            }
            else
            {
                foreach (vdLayer lr in vdDoc.GetMsrmntLayers(Proj, false))
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementVisibility, Proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible={1}", lr.MeasurementGID(), lr.Frozen ? "0" : "1")));
            }
        }

        /// <summary>
        /// Used on first load. Layer 0 is shown and made active first, then every measurement layer
        /// the owner may not see is frozen. Layers the owner may see keep the state they were
        /// loaded with.
        /// </summary>
        private void SetMeasurementsVisibility()
        {
            HSLayer(vdDoc.Layer0(), false);
            DocAL = vdDoc.Layer0();
            foreach (vdLayer lr in vdDoc.Layers)
            {
                if (lr.Deleted) continue;
                if (!lr.IsMeasurementLayer()) continue;
                if (!LrCanBeShown(lr))
                    HSLayer(lr, true);
            }
        }

        /// <summary>
        /// Double-clicks go straight to the operation mode, which must already exist.
        /// </summary>
        void BaseControl_vdDoubleClick(EventArgs e, ref bool cancel)
        {
            DrngOperations.BaseControl_vdDoubleClick(e, ref cancel);
        }

        /// <summary>
        /// Editing any property in the grid causes a redraw.
        /// </summary>
        void vdGrid_PropertyValueChanged(string propertyName, ref object OldValue)
        {
            DocDraw();
        }

        /// <summary>
        /// Attaches the per-document handlers each time the control gets a document.
        /// UnInitializeDocument detaches the same set, so every handler added here needs a matching
        /// removal there. InitDoc(false) applies the view settings without touching osnaps.
        /// </summary>
        void BaseControl_InitializeDocument(vdDocument document)
        {
            vdfcDoc.BaseControl.AfterOpenDocument += new AfterOpenDocumentEventHandler(BaseControl_AfterOpenDocument);
            vdfcDoc.BaseControl.AfterNewDocument += new AfterNewDocumentEventHandler(BaseControl_AfterNewDocument);
            if (vdDoc != null)
            {
                vdDoc.OnActionJobLoop += new vdDocument.ActionJobLoopEventHandler(Doc_OnActionJobLoop);
                vdDoc.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                vdDoc.FilterActionPoint += new vdDocument.FilterActionPointEventHandler(Doc_FilterActionPoint);
                vdDoc.OnActionJobLoopEx += new vdDocument.ActionJobLoopExEventHandler(Doc_OnActionJobLoopEx);
                vdDoc.OnFigureMouseOver += new vdDocument.FigureMouseOverEventHandler(activeDoc_OnFigureMouseOver);
                vdDoc.PrepareOnFigureMouseOverEvent();
                vdDoc.OnPolarTrackToolTip += new vdDocument.PolarTrackToolTipEventHandler(activeDoc_OnPolarTrackToolTip);
                vdDoc.OnProgress += new ProgressEventHandler(vdDoc_OnProgress);
                vdDoc.ActionStart += VdDoc_ActionStart;
                vdDoc.ActionEnd += VdDoc_ActionEnd;
                vdDoc.OnPrompt += VdDoc_OnPrompt;
            }
            InitDoc(false);
        }

        /// <summary>
        /// Both polyline buttons start disabled on every prompt and can be enabled only during
        /// CmdPolyLine. The arc button is enabled when the prompt contains "Arc," past its first
        /// character or contains ",Line,". Undo is enabled when "Undo" appears past the first
        /// character. All checks ignore case.
        /// </summary>
        private void VdDoc_OnPrompt(object sender, ref string promptstr)
        {
            bbiDrawingArc.Enabled = false;
            bbiUndo.Enabled = false;
            if (m_IsPolyline)
            {
                if (promptstr.IndexOf("Arc,", StringComparison.InvariantCultureIgnoreCase) > 0 || promptstr.IndexOf(",Line,", StringComparison.InvariantCultureIgnoreCase) > 0)
                    bbiDrawingArc.Enabled = true;
                if (promptstr.IndexOf("Undo", StringComparison.InvariantCultureIgnoreCase) > 0)
                    bbiUndo.Enabled = true;
            }
        }

        /// <summary>
        /// Pairs with VdDoc_ActionStart; the name comparison ignores case.
        /// </summary>
        private void VdDoc_ActionEnd(object sender, string actionName)
        {
            if (String.Compare(actionName, "CmdPolyLine", true) == 0)
                m_IsPolyline = false;

        }

        private void VdDoc_ActionStart(object sender, string actionName, ref bool cancel)
        {
            if (String.Compare(actionName, "CmdPolyLine", true) == 0)
                m_IsPolyline = true;
        }

        /// <summary>
        /// During a measurement, shows the absolute distance from the reference point rounded to
        /// the sheet's number of decimals; otherwise the tooltip is blank. For example, a distance
        /// of 3.14159 with two decimals shows 3.14.
        /// </summary>
        void activeDoc_OnPolarTrackToolTip(object sender, gPoint referencePoint, gPoint currentPoint, ref string tooltipText, ref bool cancel)
        {
            if (this.DrngOperations.InMeasurement)
                tooltipText = Math.Abs(Math.Round(currentPoint.Distance2D(referencePoint), (int)vdDoc.DrawingPropsOfSheet(Proj).DecimalsNo)).ToString();
            else
                tooltipText = "";
        }

        /// <summary>
        /// Removing with newly created delegates works because delegates compare equal by their
        /// target and method.
        /// </summary>
        void BaseControl_UnInitializeDocument(vdDocument document)
        {
            vdfcDoc.BaseControl.AfterOpenDocument -= new AfterOpenDocumentEventHandler(BaseControl_AfterOpenDocument);
            vdfcDoc.BaseControl.AfterNewDocument -= new AfterNewDocumentEventHandler(BaseControl_AfterNewDocument);
            if (vdDoc != null)
            {
                vdDoc.OnActionJobLoop -= new vdDocument.ActionJobLoopEventHandler(Doc_OnActionJobLoop);
                vdDoc.OnAfterModifyObject -= new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                vdDoc.FilterActionPoint -= new vdDocument.FilterActionPointEventHandler(Doc_FilterActionPoint);
                vdDoc.OnActionJobLoopEx -= new vdDocument.ActionJobLoopExEventHandler(Doc_OnActionJobLoopEx);
                vdDoc.OnFigureMouseOver -= new vdDocument.FigureMouseOverEventHandler(activeDoc_OnFigureMouseOver);
                vdDoc.OnPolarTrackToolTip -= new vdDocument.PolarTrackToolTipEventHandler(activeDoc_OnPolarTrackToolTip);
                vdDoc.OnProgress -= new ProgressEventHandler(vdDoc_OnProgress);
                vdDoc.ActionStart -= VdDoc_ActionStart;
                vdDoc.ActionEnd -= VdDoc_ActionEnd;
                vdDoc.OnPrompt -= VdDoc_OnPrompt;
            }
        }

        /// <summary>
        /// The grid is filled only while the property-window toggle is down. The buttons are then
        /// refreshed and the project view is asked to focus the measurement.
        /// </summary>
        public void SetSelectedObject(object obj)
        {
            if (this.bbiShowPropsWdw.Down) vdfcDoc.vdGrid.SelectedObject = obj;
            this.SetButtons();
            this.FocusMsrmnt(obj);
        }

        /// <summary>
        /// For an entity collection, the first entity stands for the whole selection. Only figures
        /// on measurement layers send a focus request, using the node id the operation mode returns
        /// for the figure.
        /// </summary>
        private void FocusMsrmnt(object obj)
        {
            vdFigure vdf = obj as vdFigure;
            vdEntities ents = obj as vdEntities;
            if (ents != null && ents.Count > 0)
            {
                vdf = ents[0];
            }
            if (vdf == null)
                return;
            if (!vdf.Layer.IsMeasurementLayer())
                return;
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.FocusMsrmnt, Proj.ProjGID,
                new pncFocusNodeInfo()
                {
                    FocusToNodeId = DrngOperations.GetFigureFocusId(vdf)
                }
                ));
        }

        /// <summary>
        /// F3 toggles object snaps here. It passes true when osnaps are active now and keeps the
        /// mode to restore in m_CurOsnapMode. The disable-osnaps button is then down exactly when
        /// osnapMode is DISABLE. Every other key goes to the operation mode.
        /// </summary>
        void BaseControl_vdKeyDown(KeyEventArgs e, ref bool cancel)
        {
            if (e.KeyData == Keys.F3)
            {
                vdDoc.SetOsnap(!(vdDoc.osnapMode == OsnapMode.DISABLE), ref m_CurOsnapMode);
                bbiDisableOsnaps.Down = vdDoc.osnapMode == OsnapMode.DISABLE;
            }
            else
                DrngOperations.BaseControl_vdKeyDown(e, ref cancel);
        }

        /// <summary>
        /// While an info action from bbiMsrmntInfo_ItemClick is running, it receives mouse-down
        /// events instead of the operation mode.
        /// </summary>
        public void BaseControl_vdMouseDown(MouseEventArgs e, ref bool cancel)
        {
            if (m_DrngAction != null)
                m_DrngAction.HandleMouseDown(e, ref cancel);
            else
                DrngOperations.BaseControl_vdMouseDown(e, ref cancel);
        }

        void BaseControl_AfterNewDocument(object sender)
        {
            m_AerialView.UpdatePictureBox(true);
        }

        /// <summary>
        /// Every opened document gets a fixed curve resolution before the aerial view picture is
        /// refreshed.
        /// </summary>
        void BaseControl_AfterOpenDocument(object sender)
        {
            vdDocument doc = vdDoc;
            doc.GlobalRenderProperties.CurveResolution = 2000;
            m_AerialView.UpdatePictureBox(false);
        }

        /// <summary>
        /// Always read from the base control, so it follows whichever document is active and is
        /// null before one is loaded.
        /// </summary>
        public vdDocument vdDoc { get { return vdfcDoc.BaseControl.ActiveDocument; } }

        /// <summary>
        /// Assigns only when the layer changes. Setting ActiveLayer goes through
        /// Doc_OnBeforeModifyObject, which cancels the change if the new layer is frozen.
        /// </summary>
        public vdLayer DocAL {
            get { return vdDoc.ActiveLayer; }
            set {
                var doc = vdDoc;
                if (doc.ActiveLayer != value) doc.ActiveLayer = value;
            } 
        }

        /// <summary>
        /// Applies fixed view settings: no auto grips, no UCS axis, square pen caps, a 10 by 10
        /// tooltip offset, the model layout active and printer paper hidden. With setOsnaps true,
        /// the document's osnap mode is stored in m_CurOsnapMode, SetOsnap is called with false,
        /// and the osnap dialog key is removed.
        /// </summary>
        private void InitDoc(bool setOsnaps)
        {
            if (vdDoc != null)
            {
                if (setOsnaps)
                {
                    m_CurOsnapMode = (OsnapMode)vdDoc.GetOsnapMode();
                    vdDoc.SetOsnap(false, ref m_CurOsnapMode);
                    vdDoc.OsnapModePreserve = true;
                    vdDoc.OsnapDialogKey = Keys.None;
                }
                // This is a static BaseAction setting, so it applies to every document in the
                // process, not only to this sheet.
                BaseAction.OsnapCrossPointsAddvalue = VectorDraw.Geometry.OsnapPoints.OsnapCrossPointsAddenum.NONE;
                vdDoc.EnableAutoGripOn = false;
                vdDoc.ShowUCSAxis = false;
                vdDoc.PenCapsSquare = true;
                vdDoc.ToolTipDispProps.SetOffsetXY(10, 10);
                if (vdDoc.ActiveLayOut != vdDoc.Model) vdDoc.ActiveLayOut = vdDoc.Model;
                if (!vdDoc.DisableShowPrinterPaper) vdDoc.DisableShowPrinterPaper = true;
            }
        }

        /// <summary>
        /// Pair that Doc_OnAfterModifyObject hands to CommandLine_CommandExecute through a posted
        /// command. Only one pair is held at a time, and a later change overwrites it.
        /// </summary>
        private object m_AfterModifyEventSender;
        private string m_AfterModifyEventPropertyName;

        /// <summary>
        /// A ViewCenter change only moves the aerial view frame. Any other change is deferred by
        /// posting AfterModifyEvent when the operation mode reports the figure as modified, or when
        /// a table's insertion point changed. &amp;&amp; binds tighter than ||, so the table case
        /// applies even when there is no operation mode.
        /// </summary>
        void Doc_OnAfterModifyObject(object sender, string propertyname)
        {
            if (ilLIB.IsEqual(propertyname, "ViewCenter"))
                m_AerialView.UpdateAerialView();
            else
                if (this.DrngOperations != null && this.DrngOperations.FigIsModified(sender as vdFigure, propertyname)
                    || sender is vdAlcTable && String.Compare(propertyname, "InsertionPoint") == 0)
            {
                m_AfterModifyEventSender = sender;
                m_AfterModifyEventPropertyName = propertyname;
                vdfcDoc.CommandLine.PostExecuteCommand(AfterModifyEvent);
            }
        }
        /// <summary>
        /// Every extended action-loop message goes to the shared extension handler, with an empty
        /// extra argument.
        /// </summary>
        private void Doc_OnActionJobLoopEx(object sender, object action, MessageManager.MSG msg, ref bool cancel)
        {
            exnExtensions.HandleDocOnActionJobLoopExEvent(sender, action, msg, ref cancel, "");
        }

        void activeDoc_OnFigureMouseOver(object sender, vdFigure.FigureMouseEventArgs args)
        {
            if (this.DrngOperations != null) this.DrngOperations.vdDoc_OnFigureMouseOver(sender, args);
        }

        /// <summary>
        /// Smallest allowed view size: the coefficient UnitToUnitCoef returns for converting "m" to
        /// the sheet's drawing unit.
        /// </summary>
        private double zoomInMax()
        {
            return UnitsLIB.UnitToUnitCoef(ObroRel.Utilities.exnServices.ExnAppServices.Lib.UnitAliases, "m", vdDoc.DrngUnit(Proj));
        }

        /// <summary>
        /// Handles three cases. (1) ViewSize clamping runs only when the process started with an
        /// argument equal to ZOOM. A smaller size is replaced by zoomInMax while modify events are
        /// frozen, and the original change is cancelled. (2) A document switch to a frozen active
        /// layer is cancelled. (3) Every other change goes to the operation mode.
        /// </summary>
        void Doc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
        {
            if (ilLIB.IsEqual(propertyname, "ViewSize"))
            {
                // Contains on the argument array matches whole arguments only and is
                // case-sensitive.
                if (!Environment.GetCommandLineArgs().Contains("ZOOM")) return;
                double dbl = (double)newvalue;
                if (dbl < zoomInMax())
                {
                    vdDoc.FreezeModifyEvents.Push(true);
                    vdDoc.ViewSize = zoomInMax();
                    vdDoc.FreezeModifyEvents.Pop();

                    cancel = true;
                }
            }
            else
            {
                if (sender is vdDocument && ilLIB.IsEqual(propertyname, "ActiveLayer"))
                {
                    // This is why callers thaw a layer before they make it active.
                    if ((newvalue as vdLayer).IsFrozen())
                        cancel = true;
                }
                else
                    if (this.DrngOperations != null)
                        this.DrngOperations.vdDoc_OnBeforeModifyObject(sender, propertyname, newvalue, ref cancel);
            }
        }

        /// <summary>
        /// Once the sheet is being removed, every running action loop is cancelled.
        /// </summary>
        void Doc_OnActionJobLoop(object sender, object action, ref bool cancel)
        {
            if (m_ShuttingDown)
                cancel = true;
        }

        /// <summary>
        /// The operation mode can switch point filtering off with its own flag.
        /// </summary>
        void Doc_FilterActionPoint(object sender, object action, ref gPoint pt)
        {
            if (this.DrngOperations.Disable_vdDoc_FilterActionPoint) return;
            this.DrngOperations.vdDoc_FilterActionPoint(sender, action, ref pt);
        }

        public void SetDrawingArc(bool isUp)
        {
            bbiDrawingArc.Down = isUp;
        }

        private void bbiShowPanAndZoom_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_AerialView.SetZoomAndPan(bbiShowZoomAndPan.Down);
        }

        /// <summary>
        /// Shows a fixed tooltip and stops event-driven tooltips until ResetToolTip is called.
        /// </summary>
        public void SetToolTip(string msg)
        {
            vdDoc.ToolTipText = msg;
            m_ControlTooltipInEvent = false;
        }

        /// <summary>
        /// Clears the tooltip when a document exists. Event-driven tooltips then follow the
        /// ShowMeasurementHint setting.
        /// </summary>
        public void ResetToolTip()
        {
            if (this.vdDoc != null)
                this.vdDoc.ToolTipText = "";
            m_ControlTooltipInEvent = ilAppSettings.AppSettings.ShowMeasurementHint;
        }

        /// <summary>
        /// Turning the grid on puts the whole document into it.
        /// </summary>
        public void TogglePropsWdw(bool IsOn)
        {
            this.vdfcDoc.SetLayoutStyle(vdFramedControl.LayoutStyle.PropertyGrid, IsOn);
            if (IsOn)
                this.SetSelectedObject(this.vdDoc);
        }

        private void bbiRefreshPanAndZoom_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_AerialView.UpdatePictureBox(false);
            m_AerialView.DrawRect();
        }

        /// <summary>
        /// Called with -1 once the slider value has settled; Edit_EditValueChanging passes every
        /// value along the way.
        /// </summary>
        private void barEditItem2_EditValueChanged(object sender, EventArgs e)
        {
            m_AerialView.UpdateDrawing(-1);
        }

        private void Edit_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            m_AerialView.UpdateDrawing(Convert.ToInt32(e.NewValue));
        }

        /// <summary>
        /// With regen true, all entities are regenerated before the redraw. The aerial view picture
        /// is refreshed in both cases.
        /// </summary>
        public void DocDraw(bool regen = false)
        {
            if (regen)
                vdDoc.CommandAction.RegenAll();
            vdDoc.Redraw(true);
            m_AerialView.UpdatePictureBox(false);
        }

        /// <summary>
        /// Ignored during a measurement, and while the call is already in progress
        /// (fSettingActiveLayer guards against re-entry). A frozen layer is thawed first, because
        /// the document refuses a frozen active layer. Only in that case is the sheet redrawn.
        /// </summary>
        public void SetActiveLayer(vdLayer lr)
        {
            if (lr == null) return;
            if (DrngOperations.InMeasurement) return;
            if (fSettingActiveLayer) return;
            try
            {
                fSettingActiveLayer = true;
                bool WasFrozen = lr.IsFrozen();
                if (WasFrozen) HSLayer(lr, false);
                DocAL = lr;
                SetSelectedObject(DocAL);
                if (WasFrozen) DocDraw();
            }
            finally
            {
                fSettingActiveLayer = false;
            }
        }

        /// <summary>
        /// True while a measurement runs or an auxiliary action is active. SetButtons disables most
        /// editing and file items while it is true.
        /// </summary>
        public bool IsDrawing { get { return DrngOperations != null && (DrngOperations.InMeasurement || m_InAuxAction); } }

        /// <summary>
        /// Guard against re-entry for SetActiveLayer; its finally block clears it.
        /// </summary>
        bool fSettingActiveLayer = false;

        /// <summary>
        /// The analysis and grid buttons are shown only in developer mode.
        /// </summary>
        private void SetButtonsVisibility()
        {
            bbiMeasurementsAnalysis.Visibility = ilLIB.DevMode ? BarItemVisibility.Always : BarItemVisibility.Never;
            bbiDrawingGrid.Visibility = ilLIB.DevMode ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// Recomputes every button's enabled state in three steps. First, each visible item outside
        /// the Custom and DrawingPolyline categories is enabled only if the sheet is editable and
        /// the item is in Assigned or Common; items with no category end up disabled. Second,
        /// explicit lines override this for file, view and zoom items. Third, the operation mode
        /// enables its own buttons. For example, on a read-only sheet zoom stays enabled while
        /// Common editing items are disabled.
        /// </summary>
        public void SetButtons()
        {
            SetButtonsVisibility();
            bool Editable = !IsDrawing && !FrmIsReadOnly;

            BarManagerCategory cat1 = bmDoc.Categories["Assigned"];
            BarManagerCategory cat2 = bmDoc.Categories["Common"];
            BarManagerCategory cat3 = bmDoc.Categories["Custom"];
            BarManagerCategory cat4 = bmDoc.Categories["DrawingPolyline"];
            foreach (BarItem item in bmDoc.Items)
                if (item.Category != cat3 && item.Category != cat4)
                    if (item.Visibility == BarItemVisibility.Always)
                        item.Enabled = Editable && (item.Category == cat1 || item.Category == cat2);


            //File Options
            bbiPrint.Enabled = !IsDrawing;
            bbiPrintCurrent.Enabled = !IsDrawing;
            bbiPrintAll.Enabled = !IsDrawing;
            bbiExport.Enabled = !IsDrawing;
            bbiLayers.Enabled = !IsDrawing;
            bbiDrawRegions.Enabled = !IsDrawing;

            bbiShowPropsWdw.Enabled = !IsDrawing;
            bbiRefresh__Drawing.Enabled = !IsDrawing;
            bbiCompare.Enabled = !IsDrawing;
            bbiBinoculars__ShowDrawingsComparison.Enabled = !IsDrawing && bbiCompare.Down;
            // Black and white needs an editable sheet, compare switched off and a vector drawing.
            bbiBW.Enabled = Editable && !bbiCompare.Down && vdDoc.DrngOfSheetIsVector();
            bbiView3d.Enabled = !IsDrawing;
            bbiDrawingGrid.Enabled = !IsDrawing;
            bbiSearchText__Label.Enabled = !IsDrawing;
            bbiMsrmntInfo.Enabled = !IsDrawing;
            bbiMsrmntInfoLinear.Enabled = !IsDrawing;
            bbiMsrmntInfoArea.Enabled = !IsDrawing;

            // The magnifier can be used only while drawing, the opposite of the file items above.
            this.bbiMagnifier.Enabled = IsDrawing;
            this.bbiZoomIn.Enabled = true;
            this.bbiZoomOut.Enabled = true;
            this.bbiZoomExtents.Enabled = true;
            bbiPolarTrackLock.Enabled = true;
            bbiOsnaps.Enabled = true;
            bbiProgress.Enabled = true;
            bbiProgressText.Enabled = true;
            bsiExclamation__SheetIsRO.Enabled = true;
            this.bbiDrawingNode__DrawingsAux.Enabled = true;
            // The auxiliary drawings item is checked against the licence again on every refresh.
            this.bbiDrawingNode__DrawingsAux.Visibility = Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.AuxiliaryDrawings) ? BarItemVisibility.Always : BarItemVisibility.Never;


            if (this.DrngOperations != null)
                this.DrngOperations.EnableButtons(m_DrngOperationsMode, Editable);
        }

        /// <summary>
        /// Copies a measurement again and again. In each pass the source layer is duplicated, the
        /// user moves the copy from one base point, and the copy is saved as a new measurement; all
        /// saved copies form one grouped undo entry. The loop ends when a move is cancelled, and
        /// that last copy is deleted. Sources that are not measurement layers, or that have no
        /// figures, are skipped. If the base point is cancelled, nothing is added, and the finally
        /// block still restores polar tracking, tooltips, highlights and recording.
        /// </summary>
        public void DuplicateMsrmnt(Guid msrmntGID)
        {
            vdLayer lr = Proj.ProjGlobals.GetMeasurementLayer(vdDoc, msrmntGID.ToString());
            if (!lr.IsMeasurementLayer()) return;
            if (lr.GetReferenceObjects().Count == 0) return;

            var doc = vdDoc;
            // Layer 0 is thawed and becomes the active layer while the copies are made.
            doc.Layer0().SetFrozen(false, false, false);
            doc.ActiveLayer = doc.Layer0();
            // Polar tracking is switched off during the moves; this state is restored in the
            // finally block.
            bool isPolarTrack = bbiPolarTrackLock.Down;

            ObroRel.Actions.Actions.ActionsList actList = new ObroRel.Actions.Actions.ActionsListAction.DuplicateMsrmntActionsList(this.ActionsList);
            bool added = false;
            try
            {
                this.SetPolarTrackMode(false, true);
                doc.SelectFigure(null);
                foreach (vdFigure fig in lr.GetReferenceObjects()) fig.SetHighlight(true, false);
                DrngOperations.StartRecording(true);

                this.m_ControlTooltipInEvent = false;
                gPoint InsPt = doc.GetTempPoint(RsrcMngr.ResourceMngr.GetStrRsrc("FromPoint"));
                if (InsPt == null) return;
                vdDoc.ToolTipText = RsrcMngr.ResourceMngr.GetStrRsrc("FromPoint");
                vdDoc.ToolTipText = RsrcMngr.ResourceMngr.GetStrRsrc("ToPoint");

                while (true)
                {
                    vdLayer newLr = doc.Duplicate(lr);
                    // The copy's MSRMNTGID is set to the empty GUID text so that lookups by
                    // MSRMNTGID no longer find it as the source measurement.
                    newLr.SetXProp("MSRMNTGID", Guid.Empty.ToString());
                    var grps = doc.GetGripsCollection(false);
                    grps.AddRange(newLr.GetReferenceObjects());
                    bool ok = true;
                    try
                    {
                        DrngOperations.DisableCalc();
                        SetAuxAction(true);
                        // A failed or cancelled move leaves ok false and breaks the loop. The
                        // finally block below still runs and deletes the copy.
                        if (!(ok = vdDoc.CommandAction.CmdMove(grps, InsPt, null)))
                            break;
                    }
                    finally
                    {
                        SetAuxAction(false);
                        try
                        {
                            if (ok)
                            {
                                // The source measurement is read again for each copy.
                                AddLayerMeasurement(lr.GetMeasurement(OperationId, Proj), newLr, actList);
                                added = true;
                            }
                            else
                            {
                                newLr.Delete();
                                newLr.Update();
                            }
                        }
                        finally
                        {
                            DrngOperations.EnableCalc();
                            // The grips are emptied so the next copy starts with only its own
                            // figures.
                            grps.RemoveAllElements();
                        }
                    }
                }
            }
            finally
            {
                SetPolarTrackMode(isPolarTrack, false);
                vdDoc.ToolTipText = "";
                this.m_ControlTooltipInEvent = true;
                DrngOperations.StopRecording(true);
                Notify.SetButtons(Proj.ProjGID);
                foreach (vdFigure fig in lr.GetReferenceObjects()) fig.SetHighlight(false, false);
                doc.SelectFigure(null);
                // The grouped actions reach the parent undo list only if at least one copy was
                // saved.
                if (added)
                    actList.ParentActionsList.Add(actList, null, false);
                doc.ClearEraseItems();
                DocDraw();
            }
        }

        /// <summary>
        /// Creates a duplicate action under the given list and copies the measurement onto the new
        /// layer of this sheet. It then saves it with notification and document save, announces it
        /// as visible and makes the new layer active.
        /// </summary>
        private void AddLayerMeasurement(MsrmntBase sourceMeasurement, vdLayer newLayer, ObroRel.Actions.Actions.ActionsList actionsList)
        {
            var act = ActionsList.CreateAction(typeof(MsrmntDuplicateAction), new MsrmntActionParams() { ParentActionsList = actionsList });
            MsrmntDuplicateInfo msrmntInfo = new MsrmntDuplicateInfo() { ParentId = new Guid(this.SheetGID), NewLayer = newLayer, SourceMsrmntId = sourceMeasurement.MSRMNTGID };
            MsrmntBase newMsrmnt = sourceMeasurement.Duplicate(msrmntInfo);
            MsrmntSaveParams msrmntSaveInfo = new MsrmntSaveParams() { NotifyAfterSave = true, SaveMeasurementDoc = true, Action = act };
            newMsrmnt.Save(msrmntSaveInfo);
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementVisibility, Proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible=1", newMsrmnt.MSRMNTGID)));

            this.SetActiveLayer(newLayer);
            DocDraw();
        }

        /// <summary>
        /// Returns false if the measurement has no layer on this sheet or the user answers No.
        /// Otherwise deletes it under a delete action in the sheet's undo list. Calculation is
        /// re-enabled and the cursor set back to default even when the delete fails.
        /// </summary>
        public bool DeleteMeasurement(Guid MsrmntGID, string msgCode)
        {
            vdLayer lr = Proj.ProjGlobals.GetMeasurementLayer(vdDoc, MsrmntGID.ToString());
            if (lr == null) return false;
            if (DevExpress.XtraEditors.XtraMessageBox.Show(RsrcMngr.ResourceMngr.GetStrRsrc(msgCode), RsrcMngr.ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return false;

            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                DrngOperations.DisableCalc();
                MsrmntBase msrmnt = lr.GetMeasurement(OperationId, Proj);
                var msrmntDeleteActionInfo = ActionsList.CreateAction(typeof(MsrmntDeleteAction), new MsrmntActionParams() { Info = msrmnt, ParentActionsList = this.ActionsList });
                msrmnt.Delete(true, msrmntDeleteActionInfo);
                DocDraw();

            }
            finally
            {
                DrngOperations.EnableCalc();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// This button and the recording button both stop recording with false.
        /// </summary>
        private void bbiTerminateJob_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.StopRecording(false);
        }

        private vdLayer CanFreezeLayer(vdLayer aLayer, bool ShowMessage)
        {
            if (aLayer != null)
            {
                if (aLayer == DocAL && DrngOperations.InMeasurement) return null;
                foreach (vdLayer lr in vdDoc.Layers)
                    if (!lr.IsFrozen())
                        if (lr != aLayer) return lr;
                if (ShowMessage) ilLIB.MsgBoxRsrc("AtLeastOneLayerShouldBeVisible");
            }
            return null;
        }

        /// <summary>
        /// Freezes or thaws every measurement layer the owner may see, then sends one sheet-level
        /// notification. It calls SetFrozen directly instead of HSLayer, so no notification is sent
        /// per layer. When hiding, layer 0 is first made visible and active, so the active layer is
        /// never among the frozen ones.
        /// </summary>
        public void SetAllMeasurementsVisibility(bool hideAll)
        {
            System.Windows.Forms.Cursor c = System.Windows.Forms.Cursor.Current;
            try
            {
                if (hideAll)
                {
                    HSLayer(vdDoc.Layers[0], false);
                    DocAL = vdDoc.Layers[0];
                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                foreach (vdLayer lr in vdDoc.Layers)
                    if (LrCanBeShown(lr))
                        if (lr.IsFrozen() != hideAll)
                            lr.SetFrozen(hideAll, false);

                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SetMeasurementVisibility, Proj.ProjGID, string.Format("SheetGID={0};IsVisible={1}", this.SheetGID, hideAll? "0":"1")));
                DocDraw();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = c;
            }
        }

        /// <summary>
        /// Collects the measurements linked to the given work packs for this sheet and owner, and
        /// shows only those. Entries are separated by ';', and the value before '=' in each entry
        /// is used as the work pack id. Empty ids and empty-GUID ids are skipped. If nothing
        /// matches, the list stays empty and ShowMeasurements then shows every measurement the
        /// owner may see.
        /// </summary>
        public void ShowWPMeasurements(string WPGIDs)
        {
            string MeasurementsToShow = "";
            // The loop depends on StrUpToToken shortening WPGIDs through its ref argument; it ends
            // only when the string is empty.
            while (WPGIDs != "")
            {
                string a = ilStandardLIB.StrUpToToken(ref WPGIDs, ";");
                string WP = ilStandardLIB.StrUpToToken(ref a, "=");
                if (WP != Guid.Empty.ToString() && WP != "")
                {
                    DataTable dt = Proj.Services.LoadData(OperationId, null, new DataItem[] { DataItem.DrawingWorkPackLinks }, null, new object[] { WP }).Tables[0];
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The filter matches the measurement id, this sheet and the project's
                        // owner together, as exact strings.
                        DataRow[] drrs = Proj.Measurements.Select(string.Format("(MSRMNTGID = '{0}') and (MSRMNTDRNGGID = '{1}') and (MSRMNTOwnerGID = '{2}')", dr["MSRMNTGID"].ToString(), SheetGID, Proj.MSRMNTOwnerGID));
                        foreach (DataRow drr in drrs)
                            MeasurementsToShow += (MeasurementsToShow == "" ? "" : ",") + drr["MSRMNTGID"].ToString();
                    }
                }
            }
            ShowMeasurements(MeasurementsToShow);
        }

        /// <summary>
        /// Shows the measurement layers whose id appears in the comma-separated list and hides all
        /// others; layer 0 is shown and active during the pass. An empty list shows every
        /// measurement layer the owner may see. Matching is a case-insensitive substring search,
        /// and the first layer shown becomes the active layer.
        /// </summary>
        public void ShowMeasurements(string MeasurementsToShow)
        {
            vdDocument doc = vdDoc;
            HSLayer(doc.Layers[0], false);
            DocAL = doc.Layers[0];
            vdLayer lr0 = null;
            var cu = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                foreach (vdLayer lr in doc.Layers)
                {
                    if (lr.Deleted) continue;
                    if (!lr.IsMeasurementLayer()) continue;
                    string GID = lr.MeasurementGID();
                    if (LrCanBeShown(lr) && (MeasurementsToShow == "" || MeasurementsToShow.IndexOf(GID, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        HSLayer(lr, false);
                        if (lr0 == null) lr0 = lr;
                    }
                    else
                        HSLayer(lr, true);
                }
                if (lr0 != null) DocAL = lr0;
                DocDraw();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = cu;
            }
        }

        /// <summary>
        /// Plot current calls PrintEx for this document. Print current prints a list that holds
        /// only this document. Print all takes every sheet that is open in viewing mode.
        /// </summary>
        private void bbiPlot_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item == bbiPlotCurrent)
                vdCommandAction.PrintEx(vdDoc);
            else
            {
                List<vdDocument> lst;
                if (e.Item == bbiPrintCurrent)
                {
                    lst = new List<vdDocument>();
                    lst.Add(vdDoc);
                }
                else
                    lst = Proj.ProjGlobals.GetOpenSheets(DrawingOperationMode.Viewing);
                exnExtensions.DoPrint(lst);
            }
        }

        /// <summary>
        /// First asks the project to prune measurements. Then, once a file name is chosen, running
        /// actions are cancelled and the sheet is exported, passing the names of frozen measurement
        /// layers. An empty name stops the export.
        /// </summary>
        private void bbiSaveDrawing_ItemClick(object sender, ItemClickEventArgs e)
        {
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.CheckPruneAllMeasurements, Proj.ProjGID));

            vdDocument doc = vdDoc;
            string fileName = exnExtensions.GetDocName(this.Text, false, this, false);
            if (fileName != "")
            {
                doc.CancelAllActions();
                List<string> lst = new List<string>();
                foreach (vdLayer lr in doc.Layers)
                    if (lr.IsFrozen() && lr.IsMeasurementLayer()) lst.Add(lr.Name);
                Proj.ProjectDrawingsManagement.ExportSheet(null, new Guid(this.SheetGID), fileName, lst);
            }
        }

        public void bbiRecording_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.StopRecording(false);
        }

        /// <summary>
        /// Works as a toggle. A running magnifier is cancelled; otherwise a point picked through
        /// the magnifier is passed as text to the current action if that action is waiting for a
        /// point.
        /// </summary>
        private void bbiMagnifier_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdDocument vdoc = vdDoc;
            BaseAction act = vdoc.ActionLayout.OverAllActiveAction;
            if (act != null && act is ActionMagnifier)
            {
                act.CancelAction(act); // and no abort
            }
            else
            {
                gPoint p1 = ActionMagnifier.getUserMagnifierPoint(vdoc, 3, 210, 16);

                if (p1 != null && act != null && act.WaitingPoint == true)
                {
                    act.Parse(p1.ToString(), vdoc.User2WorldMatrix, vdoc.lunits, vdoc.aunits);
                }
            }
        }

        private void bbiZoomIn_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomIn_Ex(vdDoc);
        }

        private void bbiZoomOut_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomOut_Ex(vdDoc);
        }

        private void bbiZoomExtents_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomE_Ex(vdDoc);
        }

        private void bbiZoomWindow_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdDoc.ZoomW();
        }

        private void bbiRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.DocDraw();
        }

        private void bbiShowPropsWdw_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.TogglePropsWdw(bbiShowPropsWdw.Down);
        }

        /// <summary>
        /// Keeps the toolbar button in step with isOn. Tracking is on unless disable is true, and
        /// the lock follows tracking. With isOn the configured angle is used; otherwise a very
        /// small fixed angle is used. Both are in degrees and converted to radians.
        /// </summary>
        public void SetPolarTrackMode(bool isOn, bool disable = false)
        {
            if (bbiPolarTrackLock.Down != isOn)
                bbiPolarTrackLock.Down = isOn;
            vdDoc.PolarTrack = !disable;
            vdDoc.PolarTrackLock = vdDoc.PolarTrack;
            vdDoc.PolarTrackDispProps.SetOffsetXY(10, 30);
            double ang = isOn ? MeasurementSettings.MsrmntSettings.PolarTrackAngle : 0.0002777777777777778;
            vdDoc.PolarTrackAngle = Globals.DegreesToRadians(ang);
        }

        public void SetRecording(bool IsOn)
        {
            this.bbiRecording.Enabled = IsOn;
        }

        private void bbiPolarTrack_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetPolarTrackMode(bbiPolarTrackLock.Down);
        }

        /// <summary>
        /// Callback for SheetFlags. Leaving black and white reloads the whole sheet; entering it
        /// only regenerates. The button is then set to match.
        /// </summary>
        private void PrepareDoc(bool isBW)
        {
            if (!isBW) LoadDoc(true);
            else DocDraw(true);
            bbiBW.Down = isBW;
        }

        /// <summary>
        /// The names of the measurement layers are saved before recolouring and reapplied
        /// afterwards with SetMsrmntLayers, because the PrepareDoc callback passed here can reload
        /// the document through LoadDoc.
        /// </summary>
        public void SetDocBackgroundColor(bool value)
        {
            List<string> LrNames = vdDoc.GetMsrmntLayers(Proj, true).Select(p => p.Name).ToList();
            SheetFlags.SetDocBackgroundColor(value, PrepareDoc);
            vdDoc.SetMsrmntLayers(LrNames);
        }

        private void bbiBW_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetDocBackgroundColor(bbiBW.Down);
        }

        private void bbiSetOSnapPoints_ItemClick(object sender, ItemClickEventArgs e)
        {
            OSnapsFrm.SetOsnapMode(OperationId, vdDoc, ref m_CurOsnapMode);
        }

        /// <summary>
        /// The dialog gets the sheet flags and the black-and-white state. Regeneration runs
        /// whatever the dialog returns.
        /// </summary>
        private void bbiLayers_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (LayersFrm lf = new LayersFrm(OperationId, Proj, vdDoc, SheetId, SheetFlags, bbiBW.Down, bbiBW.Enabled))
            {
                if (lf.ShowDialog() == DialogResult.OK)
                { 
                }
                vdDoc.CommandAction.RegenAll();            
            }
        }

        /// <summary>
        /// Maps a key press to the toolbar. Ctrl+Z outside a measurement is handled as undo before
        /// any shortcut is checked. Otherwise the first item whose shortcut equals the key is
        /// clicked if it is enabled. The key counts as handled even when that item is disabled.
        /// Returns false when no item matches.
        /// </summary>
        public bool DoDocEvent(KeyEventArgs e)
        {
            var sc = new BarShortcut(e.Modifiers | e.KeyData);
            if (sc == BarShortcut.Empty) return false;

            if (e.KeyCode == Keys.Z && e.Modifiers == Keys.Control && !DrngOperations.InMeasurement)
            {
                DrngOperations.HandleUndo(null);
                return true;
            }

            foreach (DevExpress.XtraBars.BarItem bi in bmDoc.Items)
            {
                if (bi.ItemShortcut.Equals(sc))
                {
                    if (bi.Enabled) bi.PerformClick();
                    return true;
                }
            }

            return false;
        }

        public bool CopyFormVisibleMeasurements { get; set; }

        /// <summary>
        /// Resize can fire during InitializeComponent, before InitCtrl has created the aerial view.
        /// </summary>
        private void vdfcDoc_Resize(object sender, EventArgs e)
        {
            m_AerialView?.Resize();
        }

        /// <summary>
        /// Shows only layers whose name appears wrapped in ';' inside layersToShow; layer 0 is
        /// always shown. For the main document, layer 0 is made active first. The pass then repeats
        /// on the main drawing's block document, or on the document itself, and from there on its
        /// external references. For example, ";Walls;Doors;" shows Walls and Doors and hides
        /// everything else except 0.
        /// </summary>
        private void SetLayersVisibility(vdDocument doc, string layersToShow, bool isMainDoc)
        {
            if (doc == null) return;
            if (isMainDoc)
            {
                doc.Layer0().SetFrozen(false, false, false);
                doc.ActiveLayer = doc.Layer0();
            }
            foreach (vdLayer lr in doc.Layers)
                HSLayer(lr, lr.Name != "0" && layersToShow.IndexOf(";" + lr.Name + ";") < 0);
            if (isMainDoc)
            {
                vdInsert mainIns = doc.MainDrawing();
                if (mainIns != null)
                    SetLayersVisibility(mainIns.Block.ToDocument(), layersToShow, false);
                else
                    SetLayersVisibility(doc, layersToShow, false);
            }
            else
            {
                foreach (vdDocument refDoc in doc.ExternalReferences)
                {
                    if (refDoc == null) continue;
                    foreach (vdLayer lr in refDoc.Layers)
                        SetLayersVisibility(refDoc, layersToShow, false);
                    SetLayersVisibility(refDoc, layersToShow, false);
                }
            }
        }

        /// <summary>
        /// Switching compare on turns off black and white, lets the user pick a drawing, records
        /// the visible layers and overlays the pick. The button stays down only if the overlay
        /// succeeds; if an exception occurs, the button is released before it is rethrown.
        /// Switching compare off reloads the sheet and restores the layers recorded when compare
        /// started.
        /// </summary>
        private void bbiCompare_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (vdDoc == null) return;

            if (bbiCompare.Down)
            {
                if (bbiBW.Down) SetDocBackgroundColor(false);
                DataTable dt = Proj.ProjectDrawingsManagement.LoadDoc(new Guid(vdDoc.DrawingGID()), true);
                bool ok = false;
                try
                {
                    // When there is no image drawing, 768 is passed as the height.
                    int h = vdDoc.GetImageDrawing() == null ? 768 : vdDoc.GetImageDrawing().ImageDefinition.Height;
                    if (ok = SelectDrawingToCompareFrm.SelectDrawingToCompare(Proj, vdDoc, ref m_SelectDrawingToCompareFrm, dt.Rows[0]["DRNGOriginalPath"].ToString(), h))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        string s1 = "";
                        m_SelectDrawingToCompareFrm.DrawingComparisonParameters.VisibleLayers = vdDoc.GetVisibleLayers(ref s1);
                        ok = Proj.ProjectDrawingsManagement.SetOverlay(vdDoc, new Guid(vdDoc.DrawingGID()), m_SelectDrawingToCompareFrm.DrawingComparisonParameters, DrawingsCompareForm, this);
                    }
                    if (ok) { vdDoc.ZoomExtents(); DocDraw(); }
                    bbiCompare.Down = ok;
                }
                catch
                {
                    bbiCompare.Down = false;
                    throw;
                }
            }
            else
            {
                LoadDoc(true);
                // Uses the selection form kept from when compare was switched on.
                SetLayersVisibility(vdDoc, m_SelectDrawingToCompareFrm.DrawingComparisonParameters.VisibleLayers, true);
                vdDoc.CommandAction.RegenAll();
                vdDoc.ZoomExtents();
                vdDoc.Redraw(true);
            }

            this.SetButtons();
        }

        private void bbiShowDrawingsComparison_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrawingsCompareForm.ShowDialog();
        }

        /// <summary>
        /// InAction is called on the document only when nothing is being drawn.
        /// </summary>
        private void vdfcDoc_MouseLeave(object sender, EventArgs e)
        {
            if (IsDrawing) return;
            vdDoc.InAction();
        }

        /// <summary>
        /// Highlights the figures of one measurement instance. The modify handlers are detached
        /// while highlight flags change, so these changes skip the modify handling, and reattached
        /// in the finally block. A figure is highlighted when highlight is true and its FigMINo
        /// equals the instance id; all others are cleared, so highlight false clears the whole
        /// layer. Hidden or missing layers are ignored.
        /// </summary>
        private void HighlightInstanceFigures(string msrmntGID, int intanceId, bool highlight)
        {
            vdLayer lr = vdDoc.GetLayerOnXProp("MSRMNTGID", msrmntGID);
            if (lr == null || lr.IsFrozen()) return;
            try
            {
                vdDoc.OnAfterModifyObject -= new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);

                vdEntities ents = lr.GetReferenceObjects();
                foreach (vdFigure fig in ents)
                    fig.HighLight = highlight && ilLIB.ToInt(fig.GetXPropStr("FigMINo")) == intanceId;
                DocDraw();

            }
            finally
            {
                vdDoc.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
            }
        }

        /// <summary>
        /// Same detach-and-reattach pattern, for one figure found by id in the active layout. An
        /// unknown id changes nothing and causes no redraw.
        /// </summary>
        public void HighlightFigure(int figId, bool highlight)
        {
            try
            {
                vdDoc.OnAfterModifyObject -= new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);

                vdFigure fig = vdDoc.ActiveLayOut.Entities.FindFromId(figId);
                if (fig != null)
                {
                    fig.HighLight = highlight;
                    DocDraw();
                }
            }
            finally
            {
                vdDoc.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(Doc_OnAfterModifyObject);
                vdDoc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
            }
        }

        private void bbiView3d_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (SheetView3dFrm frmMap = new SheetView3dFrm(Proj, vdDoc, SheetGID))
            {
                frmMap.ShowDialog();
            }
        }

        public void bbiRotate__Selection_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.RotateSelection();
        }

        public void bbiRotate_90_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.Rotate90(e.Item == bbiRotate_Clockwise90);
        }

        public void bbiMirror_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.Mirror(e.Item == bbiMirrorHorizontally);
        }

        private void bbiDrawingsAux_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Proj.DrngsAuxFrm.FrmShow(this.MainFrm as Form);
        }

        /// <summary>
        /// m_DrngAction is set only while Execute runs and is cleared in the finally block, so
        /// mouse handling goes back to the operation mode afterwards.
        /// </summary>
        private void bbiMsrmntInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                m_DrngAction = new ObroRel.Project.Drawing.MsrmntInfo(this);
                m_DrngAction.Execute(e.Item == bbiMsrmntInfoArea? "AREA":"LINEAR");
            }
            finally
            {
                m_DrngAction = null;
            }
        }

        /// <summary>
        /// Lets the user draw a rectangle as an auxiliary action, with a prompt in the tooltip, and
        /// returns null if that is cancelled. The result is the last entity of the active layout
        /// cast to vdRect, so the caller deletes it when done.
        /// </summary>
        private vdRect GetRect()
        {
            try
            {
                this.SetAuxAction(true);
                this.SetToolTip(RsrcMngr.ResourceMngr.GetStrRsrc("DefineRegion"));
                if (!vdDoc.CommandAction.CmdRect(null, null))
                    return null;
            }
            finally
            {
                this.SetAuxAction(false);
                this.ResetToolTip();
            }
            vdFigure fig = vdDoc.ActiveLayOut.Entities[vdDoc.ActiveLayOut.Entities.Count - 1];
            return (vdRect)fig;
        }

        /// <summary>
        /// Asks for grid step sizes and then for a region rectangle; cancelling either one stops.
        /// The grid is built inside the rectangle's bounding box. The helper rectangle is then
        /// deleted and erased, and the sheet is zoomed, redrawn and saved.
        /// </summary>
        private void bbiDrawingGrid_ItemClick(object sender, ItemClickEventArgs e)
        {
            GridSpec gs = new GridSpec();
            gs.m_Doc = vdDoc;
            using (GridDimensionsFrm frm = new GridDimensionsFrm(Guid.Empty))
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                    return;
                gs.m_XStep = frm.XDirLength;
                gs.m_YStep = frm.YDirLength;
            }
            vdRect poly = GetRect();
            if (poly == null)
                return;
            gs.m_Region = new Box(poly.BoundingBox);
            gs.BuildTheGrid(Proj);
            poly.Deleted = true;
            vdDoc.ClearEraseItems();
            vdDoc.ZoomExtents();
            DocDraw();
            SaveDoc();
        }

        private void bbiSearchText__Label_ItemClick(object sender, ItemClickEventArgs e)
        {
            DrngOperations.LabelSearch();
        }

        /// <summary>
        /// Always returns true. A removal request for this control unregisters the operation mode,
        /// and undo state updates the undo button. Sheet messages are applied only when every
        /// filter set in SheetSpec matches this control, document, drawing and sheet; each bit of
        /// Code is then handled in turn. Scale, rotate, axes, dimensions and background need a main
        /// drawing insert and end with a zoom to extents.
        /// </summary>
        public bool HandleNotification(INotificationMessage message)
        {
            if (message is NotificationManagerNotificationMessage)
            {
                NotificationManagerNotificationMessage ncm = message as NotificationManagerNotificationMessage;
                if (ncm.Data == (object)this)
                {
                    switch (ncm.Code)
                    {
                        case NotificationManagerNotificationCode.RemoveFormAndData:
                            NotificationsManager.RemoveNotificationClient(m_DrngOperations);
                            break;
                    }
                }
                return true;
            }
            if (message is ApplicationNotificationMessage)
            {
                ApplicationNotificationMessage anm = message as ApplicationNotificationMessage;
                switch (anm.Code)
                {
                    case ApplicationNotificationCode.CanUndoRedo:
                        this.bbiUndo.Enabled = ActionsList.HasItems;
                        break;
                }
                return true;
            }
            if (vdDoc == null) return true;
            SheetNotificationMessage snm = message as SheetNotificationMessage;
            if (snm == null) return true;
            SheetSpecNtfMsg spec = snm.SheetSpec as SheetSpecNtfMsg;
            if (spec != null)
            {
                // Null or empty filter fields match any sheet.
                if (spec.DocCtrl != null && spec.DocCtrl != this) return true;
                if (spec.SheetDoc != null && spec.SheetDoc != vdDoc) return true;
                if (spec.DrawingId != Guid.Empty && spec.DrawingId != new Guid(vdDoc.DrawingGID())) return true;
                if (spec.SheetId != Guid.Empty && spec.SheetId != new Guid(SheetGID)) return true;
            }

            bool needsZoom = false;
            if ((snm.Code & SheetNotificationCode.MeasurementSettings) == SheetNotificationCode.MeasurementSettings)
                MeasurementSettings.PrepareDoc(vdDoc);
            if ((snm.Code & SheetNotificationCode.Abort) == SheetNotificationCode.Abort)
                vdDoc.InAction();
            // Removal unlocks the sheet, cancels the current command and sets m_ShuttingDown
            // before it announces the removal.
            if ((snm.Code & SheetNotificationCode.RemoveSheet) == SheetNotificationCode.RemoveSheet)
            {
                Proj.Services.UnLockSheet(Proj.ProjGID, new Guid(vdDoc.DrawingGID()), new Guid(this.SheetGID));
                vdDoc.CommandAction.Cancel();
                m_ShuttingDown = true;
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RemoveDrngFromDrngsToView, Proj.ProjGID, this));
            }
            if ((snm.Code & SheetNotificationCode.Save) == SheetNotificationCode.Save)
            {
                vdDoc.CommandAction.Cancel();
                SaveDoc();
            }

            if (IsSelected && (snm.Code & SheetNotificationCode.SetButtons) == SheetNotificationCode.SetButtons) SetButtons();
            // The reload flag is the inverse of ReplacingDrawing.
            if ((snm.Code & SheetNotificationCode.NewBW) == SheetNotificationCode.NewBW) LoadDoc(!snm.ReplacingDrawing);
            if ((snm.Code & SheetNotificationCode.HighlightMsrmntInstance) == SheetNotificationCode.HighlightMsrmntInstance)
            {
                // Data is a ';'-separated token string with MeasurementGID, InstanceId and
                // Highlight; "true" is matched in any case.
                string MTGId = ilLIB.ReadToken("MeasurementGID", snm.Data.ToString(), ";");
                int instId = Convert.ToInt32(ilLIB.ReadToken("InstanceId", snm.Data.ToString(), ";"));
                bool highlight = string.Compare(ilLIB.ReadToken("Highlight", snm.Data.ToString(), ";"), "true", true) == 0;
                HighlightInstanceFigures(MTGId, instId, highlight);
            }
            if ((snm.Code & SheetNotificationCode.HighlightFigure) == SheetNotificationCode.HighlightFigure)
            {
                int figId = ilLIB.ReadToken("FigId", snm.Data.ToString(), ";").toInt();
                bool highlight = string.Compare(ilLIB.ReadToken("Highlight", snm.Data.ToString(), ";"), "true", true) == 0;
                HighlightFigure(figId, highlight);
            }

            vdInsert mainIns = vdDoc.MainDrawing();
            // Without a main drawing insert, the remaining flags are skipped.
            if (mainIns == null) return true;
            DrawingProperties props = vdDoc.DrawingPropsOfSheet(Proj);
            if ((snm.Code & SheetNotificationCode.Scale) == SheetNotificationCode.Scale)
            {
                // Scale comes from the sheet's drawing properties; the rotation argument is zero.
                mainIns.Setup(props.ScaleX(vdDoc), props.ScaleY(vdDoc), 0);
                needsZoom = true;
            }
            if ((snm.Code & SheetNotificationCode.Rotate) == SheetNotificationCode.Rotate)
            {
                Proj.ProjectDrawingsManagement.RotateDrawing(vdDoc, props.RotationAngle);
                needsZoom = true;
            }
            if ((snm.Code & SheetNotificationCode.OriginAxes) == SheetNotificationCode.OriginAxes)
            {
                vdDoc.DrawOriginAxes(Proj);
                needsZoom = true;
            }
            if ((snm.Code & SheetNotificationCode.ScaleDimensions) == SheetNotificationCode.ScaleDimensions)
            {
                vdDoc.DrawScaleDimensions(Proj, true);
                needsZoom = true;
            }
            if ((snm.Code & SheetNotificationCode.BackgroundColor) == SheetNotificationCode.BackgroundColor)
            {
                vdDoc.Palette.Background = props.BackgroundColor;
                needsZoom = true;
            }
            if ((snm.Code & SheetNotificationCode.BWColor) == SheetNotificationCode.BWColor)
            {
                bbiBW.Down = spec.InBW;
                SetDocBackgroundColor(bbiBW.Down);
            }
            // Title updates apply only when the filter names this sheet.
            if (spec != null && spec.SheetId == new Guid(this.SheetGID))
                if ((snm.Code & SheetNotificationCode.Title) == SheetNotificationCode.Title)
                    Proj.ProjGlobals.UpdateDrawingTitle(props.SheetTitle, SheetGID);
            if ((snm.Code & SheetNotificationCode.Regen) == SheetNotificationCode.Regen)
                DocDraw();
            if (needsZoom)
            {
                vdDoc.ZoomExtents();
                DocDraw();
            }
            return true;
        }

        private void DocCtrl_Enter(object sender, EventArgs e)
        {
            if (Parent != null)
                m_MainFrmOps.SetPageHeaderFont(((Parent as DevExpress.XtraTab.XtraTabPage)), true);
        }

        private void DocCtrl_Leave(object sender, EventArgs e)
        {
            if (Parent != null)
                m_MainFrmOps.SetPageHeaderFont(((Parent as DevExpress.XtraTab.XtraTabPage)), true);
        }

        /// <summary>
        /// Deletes the selection only when the delete button is enabled. The key is reported as
        /// handled either way.
        /// </summary>
        protected override bool HandleDelete()
        {
            if(bbiDeleteX__Selected.Enabled)
            this.DrngOperations.DeleteSelection();
            return true;
        }

        /// <summary>
        /// Same toggle as F3 in BaseControl_vdKeyDown, but here the check button keeps its own
        /// state.
        /// </summary>
        private void bbiDisableOsnaps_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdDoc.SetOsnap(!(vdDoc.osnapMode == OsnapMode.DISABLE), ref m_CurOsnapMode);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of bars in Bars fixes their indexes, so Bars[2] is the status bar bar3. Item
        /// categories decide which items the generic loop in SetButtons changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sccMain = new DevExpress.XtraEditors.SplitContainerControl();
            this.pcAerialView = new DevExpress.XtraEditors.PanelControl();
            this.pbAerialView = new System.Windows.Forms.PictureBox();
            this.sbdcPanAndZoomX = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.bmDoc = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.bbiProgressText = new DevExpress.XtraBars.BarStaticItem();
            this.bbiProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.tlbrZoomAndPan = new DevExpress.XtraBars.Bar();
            this.beiZoomAndPan = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemZoomTrackBar2 = new DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar();
            this.bar4 = new DevExpress.XtraBars.Bar();
            this.bbiPrint = new DevExpress.XtraBars.BarSubItem();
            this.bbiPrintCurrent = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPrintAll = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPlotCurrent = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawRegions = new DevExpress.XtraBars.BarSubItem();
            this.bbiLayers = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCount = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLinear = new DevExpress.XtraBars.BarButtonItem();
            this.bbiArea = new DevExpress.XtraBars.BarButtonItem();
            this.bbiVolume = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExtraMeasurement = new DevExpress.XtraBars.BarButtonItem();
            this.ppCustomMeasurements = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bbiRecording = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAnnotations = new DevExpress.XtraBars.BarSubItem();
            this.bbiMeasurementRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiNote__Add = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTableV1__Msrmnts2dTables = new DevExpress.XtraBars.BarSubItem();
            this.bbiLabelFigures = new DevExpress.XtraBars.BarButtonItem();
            this.bbiClearLabels = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebarTables = new DevExpress.XtraBars.BarSubItem();
            this.bbiDefineRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawingGrid = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMagnifier = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX__Selected = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDuplicate__Selection = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMove__Selection = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRotate = new DevExpress.XtraBars.BarSubItem();
            this.bbiRotate__Selection = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRotate_Anticlockwise90 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRotate_Clockwise90 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMirrorHorizontally = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMirrorVertically = new DevExpress.XtraBars.BarButtonItem();
            this.bsiExclamation__SheetIsRO = new DevExpress.XtraBars.BarStaticItem();
            this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh__Drawing = new DevExpress.XtraBars.BarButtonItem();
            this.bbiBW = new DevExpress.XtraBars.BarButtonItem();
            this.bbiShowPropsWdw = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPolarTrackLock = new DevExpress.XtraBars.BarButtonItem();
            this.bbiOsnaps = new DevExpress.XtraBars.BarButtonItem();
            this.bbiShowZoomAndPan = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCompare = new DevExpress.XtraBars.BarButtonItem();
            this.bbiBinoculars__ShowDrawingsComparison = new DevExpress.XtraBars.BarButtonItem();
            this.bbiView3d = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMeasurementsAnalysis = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSearchText__Label = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawingNode__DrawingsAux = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMsrmntInfo = new DevExpress.XtraBars.BarSubItem();
            this.bbiMsrmntInfoLinear = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMsrmntInfoArea = new DevExpress.XtraBars.BarButtonItem();
            this.sbdcDrawing = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bbiRefresh__ZoomAndPan = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTerminateJob = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawingArc = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddNodeToPolyline = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUndo = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteNodeFromPolyline = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.bbiFigData = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEditMeasurement = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEditNote = new DevExpress.XtraBars.BarButtonItem();
            this.bbiFigLayerNonVis = new DevExpress.XtraBars.BarButtonItem();
            this.bbiFigLayerVisOnly = new DevExpress.XtraBars.BarButtonItem();
            this.bbiShowAllLayers = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTableV1__Legends = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSplitterHor__Table = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebuildTable = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportTableToXls = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEditHyperlink = new DevExpress.XtraBars.BarButtonItem();
            this.bbiHyperlink = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveFigureSide = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveFigure = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMsrmntFigure_CopyMove = new DevExpress.XtraBars.BarSubItem();
            this.bbiCopyFigureSide = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCopyFigure = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSplitMsrmntFigures = new DevExpress.XtraBars.BarButtonItem();
            this.bbiChangeDirection__Polyline = new DevExpress.XtraBars.BarButtonItem();
            this.bbiChangeOffsetSide__Polyline = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDisableOsnaps = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemAlignment1 = new DevExpress.XtraRichEdit.Design.RepositoryItemAlignment();
            this.repositoryItemAlignment2 = new DevExpress.XtraRichEdit.Design.RepositoryItemAlignment();
            this.vdfcDoc = new vdControls.vdFramedControl();
            this.ppRightClick = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ppRightClick2 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ppSelectTemplate = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sccMain)).BeginInit();
            this.sccMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcAerialView)).BeginInit();
            this.pcAerialView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAerialView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmDoc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppCustomMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlignment1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlignment2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppRightClick2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppSelectTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // sccMain
            // 
            this.sccMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccMain.Location = new System.Drawing.Point(0, 49);
            this.sccMain.Name = "sccMain";
            this.sccMain.Panel1.Text = "Panel1";
            this.sccMain.Panel2.Controls.Add(this.pcAerialView);
            this.sccMain.Panel2.Controls.Add(this.vdfcDoc);
            this.sccMain.Panel2.Controls.Add(this.sbdcDrawing);
            this.sccMain.Panel2.Text = "Panel2";
            this.sccMain.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel2;
            this.sccMain.Size = new System.Drawing.Size(1054, 573);
            this.sccMain.SplitterPosition = 295;
            this.sccMain.TabIndex = 4;
            this.sccMain.Text = "sccMain";
            // 
            // pcAerialView
            // 
            this.pcAerialView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pcAerialView.Controls.Add(this.pbAerialView);
            this.pcAerialView.Controls.Add(this.sbdcPanAndZoomX);
            this.pcAerialView.Location = new System.Drawing.Point(668, 144);
            this.pcAerialView.Name = "pcAerialView";
            this.pcAerialView.Size = new System.Drawing.Size(250, 216);
            this.pcAerialView.TabIndex = 9;
            this.pcAerialView.Visible = false;
            // 
            // pbAerialView
            // 
            this.pbAerialView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbAerialView.Location = new System.Drawing.Point(2, 32);
            this.pbAerialView.Name = "pbAerialView";
            this.pbAerialView.Size = new System.Drawing.Size(246, 182);
            this.pbAerialView.TabIndex = 2;
            this.pbAerialView.TabStop = false;
            // 
            // sbdcPanAndZoomX
            // 
            this.sbdcPanAndZoomX.AutoSize = true;
            this.sbdcPanAndZoomX.CausesValidation = false;
            this.sbdcPanAndZoomX.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbdcPanAndZoomX.Location = new System.Drawing.Point(2, 2);
            this.sbdcPanAndZoomX.Manager = this.bmDoc;
            this.sbdcPanAndZoomX.Name = "sbdcPanAndZoomX";
            this.sbdcPanAndZoomX.Size = new System.Drawing.Size(246, 30);
            this.sbdcPanAndZoomX.Text = "standaloneBarDockControl1";
            // 
            // bmDoc
            // 
            this.bmDoc.AllowCustomization = false;
            this.bmDoc.AllowQuickCustomization = false;
            this.bmDoc.AllowShowToolbarsPopup = false;
            this.bmDoc.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3,
            this.tlbrZoomAndPan,
            this.bar4});
            this.bmDoc.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("Common", new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e")),
            new DevExpress.XtraBars.BarManagerCategory("Assigned", new System.Guid("e669f074-0c9e-4731-afd1-845456224086")),
            new DevExpress.XtraBars.BarManagerCategory("Custom", new System.Guid("944bb881-edcb-4748-a1c7-f33820b82d6a")),
            new DevExpress.XtraBars.BarManagerCategory("DrawingPolyline", new System.Guid("a7cb8731-3f5d-41dd-beb1-4aaa8622ea21"))});
            this.bmDoc.DockControls.Add(this.barDockControlTop);
            this.bmDoc.DockControls.Add(this.barDockControlBottom);
            this.bmDoc.DockControls.Add(this.barDockControlLeft);
            this.bmDoc.DockControls.Add(this.barDockControlRight);
            this.bmDoc.DockControls.Add(this.sbdcDrawing);
            this.bmDoc.DockControls.Add(this.sbdcPanAndZoomX);
            this.bmDoc.Form = this;
            this.bmDoc.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiRefresh__ZoomAndPan,
            this.beiZoomAndPan,
            this.bbiTerminateJob,
            this.bbiDrawingArc,
            this.bbiAddNodeToPolyline,
            this.bbiUndo,
            this.bbiDeleteNodeFromPolyline,
            this.bbiPrintCurrent,
            this.bbiExport,
            this.bbiCount,
            this.bbiLinear,
            this.bbiArea,
            this.bbiVolume,
            this.bbiMeasurementRegion,
            this.bbiRecording,
            this.bbiMagnifier,
            this.bbiDeleteX__Selected,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiRefresh__Drawing,
            this.bbiShowPropsWdw,
            this.bbiPolarTrackLock,
            this.bbiOsnaps,
            this.bbiLayers,
            this.bbiZoomWindow,
            this.bbiExtraMeasurement,
            this.bbiShowZoomAndPan,
            this.bbiDefineRegion,
            this.bbiDrawRegions,
            this.bsiExclamation__SheetIsRO,
            this.bbiDuplicate__Selection,
            this.bbiMove__Selection,
            this.bbiCompare,
            this.barCheckItem1,
            this.bbiBinoculars__ShowDrawingsComparison,
            this.bbiFigData,
            this.bbiEditMeasurement,
            this.bbiBW,
            this.bbiView3d,
            this.bbiMeasurementsAnalysis,
            this.bbiRotate__Selection,
            this.bbiNote__Add,
            this.bbiRotate_Anticlockwise90,
            this.bbiRotate_Clockwise90,
            this.bbiRotate,
            this.bbiMirrorHorizontally,
            this.bbiMirrorVertically,
            this.bbiEditNote,
            this.bbiAnnotations,
            this.bbiFigLayerNonVis,
            this.bbiFigLayerVisOnly,
            this.bbiShowAllLayers,
            this.bbiTableV1__Legends,
            this.bbiSplitterHor__Table,
            this.bbiRebuildTable,
            this.bbiPrint,
            this.bbiPrintAll,
            this.bbiPlotCurrent,
            this.bbiLabelFigures,
            this.bbiClearLabels,
            this.bbiProgress,
            this.bbiProgressText,
            this.bbiDrawingNode__DrawingsAux,
            this.bbiDrawingGrid,
            this.bbiRebarTables,
            this.bbiExportTableToXls,
            this.bbiEditHyperlink,
            this.bbiHyperlink,
            this.bbiMsrmntInfo,
            this.bbiMsrmntInfoLinear,
            this.bbiMsrmntInfoArea,
            this.bbiMoveFigureSide,
            this.bbiMoveFigure,
            this.bbiMsrmntFigure_CopyMove,
            this.bbiCopyFigureSide,
            this.bbiCopyFigure,
            this.bbiSplitMsrmntFigures,
            this.bbiTableV1__Msrmnts2dTables,
            this.bbiChangeDirection__Polyline,
            this.bbiChangeOffsetSide__Polyline,
            this.bbiDisableOsnaps,
            this.bbiSearchText__Label});
            this.bmDoc.MainMenu = this.bar2;
            this.bmDoc.MaxItemId = 199;
            this.bmDoc.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemZoomTrackBar2,
            this.repositoryItemTextEdit1,
            this.repositoryItemAlignment1,
            this.repositoryItemAlignment2,
            this.repositoryItemProgressBar1});
            this.bmDoc.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Tools";
            this.bar1.Visible = false;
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
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiProgressText),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.bbiProgress, "", false, true, true, 270)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // bbiProgressText
            // 
            this.bbiProgressText.Caption = "Loading, please wait...";
            this.bbiProgressText.Id = 172;
            this.bbiProgressText.Name = "bbiProgressText";
            // 
            // bbiProgress
            // 
            this.bbiProgress.Caption = "Progress";
            this.bbiProgress.Edit = this.repositoryItemProgressBar1;
            this.bbiProgress.Id = 170;
            this.bbiProgress.Name = "bbiProgress";
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            // 
            // tlbrZoomAndPan
            // 
            this.tlbrZoomAndPan.BarName = "tbZoomAndPan";
            this.tlbrZoomAndPan.DockCol = 0;
            this.tlbrZoomAndPan.DockRow = 0;
            this.tlbrZoomAndPan.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.tlbrZoomAndPan.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.beiZoomAndPan, "", false, true, true, 163)});
            this.tlbrZoomAndPan.OptionsBar.AllowQuickCustomization = false;
            this.tlbrZoomAndPan.OptionsBar.DrawDragBorder = false;
            this.tlbrZoomAndPan.OptionsBar.UseWholeRow = true;
            this.tlbrZoomAndPan.StandaloneBarDockControl = this.sbdcPanAndZoomX;
            this.tlbrZoomAndPan.Text = "tbZoomAndPan";
            // 
            // beiZoomAndPan
            // 
            this.beiZoomAndPan.Caption = "ZoomAndPan";
            this.beiZoomAndPan.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.beiZoomAndPan.Edit = this.repositoryItemZoomTrackBar2;
            this.beiZoomAndPan.Id = 21;
            this.beiZoomAndPan.Name = "beiZoomAndPan";
            this.beiZoomAndPan.EditValueChanged += new System.EventHandler(this.barEditItem2_EditValueChanged);
            // 
            // repositoryItemZoomTrackBar2
            // 
            this.repositoryItemZoomTrackBar2.Maximum = 200;
            this.repositoryItemZoomTrackBar2.Middle = 102;
            this.repositoryItemZoomTrackBar2.Minimum = 5;
            this.repositoryItemZoomTrackBar2.Name = "repositoryItemZoomTrackBar2";
            // 
            // bar4
            // 
            this.bar4.BarName = "tlbrDrawing";
            this.bar4.DockCol = 0;
            this.bar4.DockRow = 0;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrint),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawRegions),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLayers),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCount, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLinear),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiArea),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiVolume),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExtraMeasurement),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRecording),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAnnotations, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRebarTables),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDefineRegion),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingGrid),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMagnifier),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__Selected, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDuplicate__Selection),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMove__Selection),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRotate),
            new DevExpress.XtraBars.LinkPersistInfo(this.bsiExclamation__SheetIsRO),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRefresh__Drawing),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBW),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShowPropsWdw),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPolarTrackLock),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOsnaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShowZoomAndPan),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCompare, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBinoculars__ShowDrawingsComparison),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiView3d, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMeasurementsAnalysis),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSearchText__Label),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingNode__DrawingsAux),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMsrmntInfo)});
            this.bar4.OptionsBar.AllowQuickCustomization = false;
            this.bar4.OptionsBar.DrawDragBorder = false;
            this.bar4.OptionsBar.MultiLine = true;
            this.bar4.OptionsBar.UseWholeRow = true;
            this.bar4.StandaloneBarDockControl = this.sbdcDrawing;
            this.bar4.Text = "tlbrDrawing";
            // 
            // bbiPrint
            // 
            this.bbiPrint.Caption = "Plot";
            this.bbiPrint.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiPrint.Id = 157;
            this.bbiPrint.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrintCurrent),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrintAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPlotCurrent)});
            this.bbiPrint.Name = "bbiPrint";
            this.bbiPrint.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiPrintCurrent
            // 
            this.bbiPrintCurrent.Caption = "Print current";
            this.bbiPrintCurrent.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiPrintCurrent.Hint = "Åêôýðùóç ó÷åäßïõ";
            this.bbiPrintCurrent.Id = 67;
            this.bbiPrintCurrent.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P));
            this.bbiPrintCurrent.Name = "bbiPrintCurrent";
            this.bbiPrintCurrent.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPlot_ItemClick);
            // 
            // bbiPrintAll
            // 
            this.bbiPrintAll.Caption = "Print all";
            this.bbiPrintAll.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiPrintAll.Id = 158;
            this.bbiPrintAll.Name = "bbiPrintAll";
            this.bbiPrintAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPlot_ItemClick);
            // 
            // bbiPlotCurrent
            // 
            this.bbiPlotCurrent.Caption = "Plot current";
            this.bbiPlotCurrent.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiPlotCurrent.Id = 159;
            this.bbiPlotCurrent.Name = "bbiPlotCurrent";
            this.bbiPlotCurrent.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPlot_ItemClick);
            // 
            // bbiDrawRegions
            // 
            this.bbiDrawRegions.Caption = "Draw regions";
            this.bbiDrawRegions.Hint = "Draw regions";
            this.bbiDrawRegions.Id = 122;
            this.bbiDrawRegions.ImageOptions.DisabledImageIndex = 63;
            this.bbiDrawRegions.ImageOptions.ImageIndex = 62;
            this.bbiDrawRegions.Name = "bbiDrawRegions";
            this.bbiDrawRegions.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiLayers
            // 
            this.bbiLayers.Caption = "Layers";
            this.bbiLayers.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiLayers.Hint = "Layers";
            this.bbiLayers.Id = 86;
            this.bbiLayers.ImageOptions.DisabledImageIndex = 55;
            this.bbiLayers.ImageOptions.ImageIndex = 54;
            this.bbiLayers.Name = "bbiLayers";
            this.bbiLayers.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLayers_ItemClick);
            // 
            // bbiCount
            // 
            this.bbiCount.Caption = "Count";
            this.bbiCount.Hint = "Count";
            this.bbiCount.Id = 69;
            this.bbiCount.ImageOptions.DisabledImageIndex = 17;
            this.bbiCount.ImageOptions.ImageIndex = 18;
            this.bbiCount.Name = "bbiCount";
            // 
            // bbiLinear
            // 
            this.bbiLinear.Caption = "Length";
            this.bbiLinear.Hint = "Length";
            this.bbiLinear.Id = 70;
            this.bbiLinear.ImageOptions.DisabledImageIndex = 19;
            this.bbiLinear.ImageOptions.ImageIndex = 20;
            this.bbiLinear.Name = "bbiLinear";
            // 
            // bbiArea
            // 
            this.bbiArea.Caption = "Area";
            this.bbiArea.Hint = "Area";
            this.bbiArea.Id = 71;
            this.bbiArea.ImageOptions.DisabledImageIndex = 15;
            this.bbiArea.ImageOptions.ImageIndex = 16;
            this.bbiArea.Name = "bbiArea";
            // 
            // bbiVolume
            // 
            this.bbiVolume.Caption = "Volume";
            this.bbiVolume.Hint = "Volume";
            this.bbiVolume.Id = 72;
            this.bbiVolume.ImageOptions.DisabledImageIndex = 21;
            this.bbiVolume.ImageOptions.ImageIndex = 22;
            this.bbiVolume.Name = "bbiVolume";
            // 
            // bbiExtraMeasurement
            // 
            this.bbiExtraMeasurement.ActAsDropDown = true;
            this.bbiExtraMeasurement.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.bbiExtraMeasurement.Caption = "Custom msrmnt";
            this.bbiExtraMeasurement.DropDownControl = this.ppCustomMeasurements;
            this.bbiExtraMeasurement.Hint = "Custom msrmnt";
            this.bbiExtraMeasurement.Id = 115;
            this.bbiExtraMeasurement.ImageOptions.DisabledImageIndex = 72;
            this.bbiExtraMeasurement.ImageOptions.ImageIndex = 73;
            this.bbiExtraMeasurement.Name = "bbiExtraMeasurement";
            // 
            // ppCustomMeasurements
            // 
            this.ppCustomMeasurements.Manager = this.bmDoc;
            this.ppCustomMeasurements.Name = "ppCustomMeasurements";
            // 
            // bbiRecording
            // 
            this.bbiRecording.Caption = "Recording";
            this.bbiRecording.CategoryGuid = new System.Guid("944bb881-edcb-4748-a1c7-f33820b82d6a");
            this.bbiRecording.Enabled = false;
            this.bbiRecording.Hint = "Recording";
            this.bbiRecording.Id = 76;
            this.bbiRecording.ImageOptions.DisabledImageIndex = 23;
            this.bbiRecording.ImageOptions.ImageIndex = 24;
            this.bbiRecording.Name = "bbiRecording";
            this.bbiRecording.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRecording_ItemClick);
            // 
            // bbiAnnotations
            // 
            this.bbiAnnotations.Caption = "Annotations";
            this.bbiAnnotations.Id = 147;
            this.bbiAnnotations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMeasurementRegion),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNote__Add),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTableV1__Msrmnts2dTables),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLabelFigures),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiClearLabels)});
            this.bbiAnnotations.Name = "bbiAnnotations";
            this.bbiAnnotations.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiMeasurementRegion
            // 
            this.bbiMeasurementRegion.Caption = "ÅðéóÞìáíóç ìåôñçìÝíçò ðåñéï÷Þò";
            this.bbiMeasurementRegion.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiMeasurementRegion.Hint = "ÅðéóÞìáíóç ìåôñçìÝíçò ðåñéï÷Þò";
            this.bbiMeasurementRegion.Id = 75;
            this.bbiMeasurementRegion.ImageOptions.DisabledImageIndex = 47;
            this.bbiMeasurementRegion.ImageOptions.ImageIndex = 48;
            this.bbiMeasurementRegion.Name = "bbiMeasurementRegion";
            this.bbiMeasurementRegion.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiNote__Add
            // 
            this.bbiNote__Add.Caption = "Add note";
            this.bbiNote__Add.Id = 139;
            this.bbiNote__Add.Name = "bbiNote__Add";
            this.bbiNote__Add.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiTableV1__Msrmnts2dTables
            // 
            this.bbiTableV1__Msrmnts2dTables.Caption = "Build tables";
            this.bbiTableV1__Msrmnts2dTables.Id = 194;
            this.bbiTableV1__Msrmnts2dTables.Name = "bbiTableV1__Msrmnts2dTables";
            // 
            // bbiLabelFigures
            // 
            this.bbiLabelFigures.Caption = "Label figures";
            this.bbiLabelFigures.Id = 160;
            this.bbiLabelFigures.Name = "bbiLabelFigures";
            // 
            // bbiClearLabels
            // 
            this.bbiClearLabels.Caption = "Clear labels";
            this.bbiClearLabels.Id = 161;
            this.bbiClearLabels.Name = "bbiClearLabels";
            // 
            // bbiRebarTables
            // 
            this.bbiRebarTables.Caption = "Rebar tables";
            this.bbiRebarTables.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiRebarTables.Id = 177;
            this.bbiRebarTables.Name = "bbiRebarTables";
            this.bbiRebarTables.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiDefineRegion
            // 
            this.bbiDefineRegion.Caption = "Define region";
            this.bbiDefineRegion.Id = 121;
            this.bbiDefineRegion.Name = "bbiDefineRegion";
            // 
            // bbiDrawingGrid
            // 
            this.bbiDrawingGrid.Caption = "Grid";
            this.bbiDrawingGrid.Id = 176;
            this.bbiDrawingGrid.Name = "bbiDrawingGrid";
            this.bbiDrawingGrid.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDrawingGrid_ItemClick);
            // 
            // bbiExport
            // 
            this.bbiExport.Caption = "Export drng";
            this.bbiExport.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiExport.Hint = "Export drng";
            this.bbiExport.Id = 68;
            this.bbiExport.ImageOptions.DisabledImageIndex = 45;
            this.bbiExport.ImageOptions.ImageIndex = 46;
            this.bbiExport.Name = "bbiExport";
            this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveDrawing_ItemClick);
            // 
            // bbiMagnifier
            // 
            this.bbiMagnifier.Caption = "Magnifier";
            this.bbiMagnifier.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiMagnifier.Hint = "Magnifier";
            this.bbiMagnifier.Id = 77;
            this.bbiMagnifier.ImageOptions.ImageIndex = 42;
            this.bbiMagnifier.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M));
            this.bbiMagnifier.Name = "bbiMagnifier";
            this.bbiMagnifier.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMagnifier_ItemClick);
            // 
            // bbiDeleteX__Selected
            // 
            this.bbiDeleteX__Selected.Caption = "Delete selected";
            this.bbiDeleteX__Selected.Hint = "Delete selected";
            this.bbiDeleteX__Selected.Id = 78;
            this.bbiDeleteX__Selected.ImageOptions.DisabledImageIndex = 43;
            this.bbiDeleteX__Selected.ImageOptions.ImageIndex = 44;
            this.bbiDeleteX__Selected.Name = "bbiDeleteX__Selected";
            // 
            // bbiDuplicate__Selection
            // 
            this.bbiDuplicate__Selection.Caption = "Duplicate";
            this.bbiDuplicate__Selection.Hint = "Duplicate";
            this.bbiDuplicate__Selection.Id = 127;
            this.bbiDuplicate__Selection.Name = "bbiDuplicate__Selection";
            // 
            // bbiMove__Selection
            // 
            this.bbiMove__Selection.Caption = "Move";
            this.bbiMove__Selection.Hint = "Move";
            this.bbiMove__Selection.Id = 128;
            this.bbiMove__Selection.Name = "bbiMove__Selection";
            // 
            // bbiRotate
            // 
            this.bbiRotate.Caption = "Rotate";
            this.bbiRotate.Hint = "Rotate";
            this.bbiRotate.Id = 143;
            this.bbiRotate.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRotate__Selection),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRotate_Anticlockwise90),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRotate_Clockwise90),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMirrorHorizontally),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMirrorVertically)});
            this.bbiRotate.Name = "bbiRotate";
            this.bbiRotate.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiRotate__Selection
            // 
            this.bbiRotate__Selection.Caption = "Rotate";
            this.bbiRotate__Selection.Id = 138;
            this.bbiRotate__Selection.Name = "bbiRotate__Selection";
            this.bbiRotate__Selection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiRotate_Anticlockwise90
            // 
            this.bbiRotate_Anticlockwise90.Caption = "Rotate anticlockwise 90";
            this.bbiRotate_Anticlockwise90.Id = 141;
            this.bbiRotate_Anticlockwise90.Name = "bbiRotate_Anticlockwise90";
            this.bbiRotate_Anticlockwise90.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiRotate_Clockwise90
            // 
            this.bbiRotate_Clockwise90.Caption = "Rotate clockwise 90";
            this.bbiRotate_Clockwise90.Id = 142;
            this.bbiRotate_Clockwise90.Name = "bbiRotate_Clockwise90";
            this.bbiRotate_Clockwise90.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiMirrorHorizontally
            // 
            this.bbiMirrorHorizontally.Caption = "Mirror horizontally";
            this.bbiMirrorHorizontally.Id = 144;
            this.bbiMirrorHorizontally.Name = "bbiMirrorHorizontally";
            this.bbiMirrorHorizontally.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiMirrorVertically
            // 
            this.bbiMirrorVertically.Caption = "Mirror vertically";
            this.bbiMirrorVertically.Id = 145;
            this.bbiMirrorVertically.Name = "bbiMirrorVertically";
            this.bbiMirrorVertically.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bsiExclamation__SheetIsRO
            // 
            this.bsiExclamation__SheetIsRO.Caption = "bsiSheetIsRO";
            this.bsiExclamation__SheetIsRO.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bsiExclamation__SheetIsRO.Id = 126;
            this.bsiExclamation__SheetIsRO.ItemAppearance.Normal.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bsiExclamation__SheetIsRO.ItemAppearance.Normal.ForeColor = System.Drawing.Color.Red;
            this.bsiExclamation__SheetIsRO.ItemAppearance.Normal.Options.UseFont = true;
            this.bsiExclamation__SheetIsRO.ItemAppearance.Normal.Options.UseForeColor = true;
            this.bsiExclamation__SheetIsRO.Name = "bsiExclamation__SheetIsRO";
            this.bsiExclamation__SheetIsRO.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bsiExclamation__SheetIsRO.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiZoomIn
            // 
            this.bbiZoomIn.Caption = "ZmIn";
            this.bbiZoomIn.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiZoomIn.Hint = "Zoomin";
            this.bbiZoomIn.Id = 79;
            this.bbiZoomIn.ImageOptions.DisabledImageIndex = 34;
            this.bbiZoomIn.ImageOptions.ImageIndex = 35;
            this.bbiZoomIn.Name = "bbiZoomIn";
            this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomIn_ItemClick);
            // 
            // bbiZoomOut
            // 
            this.bbiZoomOut.Caption = "ZmOut";
            this.bbiZoomOut.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiZoomOut.Hint = "Zoomout";
            this.bbiZoomOut.Id = 80;
            this.bbiZoomOut.ImageOptions.DisabledImageIndex = 33;
            this.bbiZoomOut.ImageOptions.ImageIndex = 32;
            this.bbiZoomOut.Name = "bbiZoomOut";
            this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOut_ItemClick);
            // 
            // bbiZoomExtents
            // 
            this.bbiZoomExtents.Caption = "ZmExtends";
            this.bbiZoomExtents.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiZoomExtents.Hint = "ZoomExtends";
            this.bbiZoomExtents.Id = 81;
            this.bbiZoomExtents.ImageOptions.DisabledImageIndex = 40;
            this.bbiZoomExtents.ImageOptions.ImageIndex = 41;
            this.bbiZoomExtents.Name = "bbiZoomExtents";
            this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomExtents_ItemClick);
            // 
            // bbiZoomWindow
            // 
            this.bbiZoomWindow.Caption = "ZmWnd";
            this.bbiZoomWindow.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiZoomWindow.Hint = "ZoomWindow";
            this.bbiZoomWindow.Id = 108;
            this.bbiZoomWindow.ImageOptions.DisabledImageIndex = 57;
            this.bbiZoomWindow.ImageOptions.ImageIndex = 56;
            this.bbiZoomWindow.Name = "bbiZoomWindow";
            this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomWindow_ItemClick);
            // 
            // bbiRefresh__Drawing
            // 
            this.bbiRefresh__Drawing.Caption = "Refresh drng";
            this.bbiRefresh__Drawing.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiRefresh__Drawing.Hint = "Refresg drng";
            this.bbiRefresh__Drawing.Id = 82;
            this.bbiRefresh__Drawing.ImageOptions.ImageIndex = 31;
            this.bbiRefresh__Drawing.Name = "bbiRefresh__Drawing";
            this.bbiRefresh__Drawing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRefresh_ItemClick);
            // 
            // bbiBW
            // 
            this.bbiBW.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiBW.Caption = "Black and white";
            this.bbiBW.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiBW.Id = 135;
            this.bbiBW.Name = "bbiBW";
            this.bbiBW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiBW_ItemClick);
            // 
            // bbiShowPropsWdw
            // 
            this.bbiShowPropsWdw.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiShowPropsWdw.Caption = "Show Props";
            this.bbiShowPropsWdw.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiShowPropsWdw.Hint = "Show Props";
            this.bbiShowPropsWdw.Id = 83;
            this.bbiShowPropsWdw.Name = "bbiShowPropsWdw";
            this.bbiShowPropsWdw.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiShowPropsWdw_ItemClick);
            // 
            // bbiPolarTrackLock
            // 
            this.bbiPolarTrackLock.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiPolarTrackLock.Caption = "Polar track";
            this.bbiPolarTrackLock.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiPolarTrackLock.Hint = "Polar track";
            this.bbiPolarTrackLock.Id = 84;
            this.bbiPolarTrackLock.ImageOptions.DisabledImageIndex = 49;
            this.bbiPolarTrackLock.ImageOptions.ImageIndex = 50;
            this.bbiPolarTrackLock.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F8);
            this.bbiPolarTrackLock.Name = "bbiPolarTrackLock";
            this.bbiPolarTrackLock.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPolarTrack_ItemClick);
            // 
            // bbiOsnaps
            // 
            this.bbiOsnaps.Caption = "Osnaps";
            this.bbiOsnaps.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiOsnaps.Hint = "Osnaps";
            this.bbiOsnaps.Id = 85;
            this.bbiOsnaps.ImageOptions.DisabledImageIndex = 51;
            this.bbiOsnaps.ImageOptions.ImageIndex = 52;
            this.bbiOsnaps.Name = "bbiOsnaps";
            this.bbiOsnaps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSetOSnapPoints_ItemClick);
            // 
            // bbiShowZoomAndPan
            // 
            this.bbiShowZoomAndPan.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiShowZoomAndPan.Caption = "zoom and pan";
            this.bbiShowZoomAndPan.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiShowZoomAndPan.Hint = "zoom and pan";
            this.bbiShowZoomAndPan.Id = 119;
            this.bbiShowZoomAndPan.ImageOptions.DisabledImageIndex = 70;
            this.bbiShowZoomAndPan.ImageOptions.ImageIndex = 71;
            this.bbiShowZoomAndPan.Name = "bbiShowZoomAndPan";
            this.bbiShowZoomAndPan.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiShowPanAndZoom_ItemClick);
            // 
            // bbiCompare
            // 
            this.bbiCompare.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiCompare.Caption = "Compare";
            this.bbiCompare.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiCompare.Hint = "Compare";
            this.bbiCompare.Id = 130;
            this.bbiCompare.Name = "bbiCompare";
            this.bbiCompare.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiCompare_ItemClick);
            // 
            // bbiBinoculars__ShowDrawingsComparison
            // 
            this.bbiBinoculars__ShowDrawingsComparison.Caption = "ShowDrawingsComparison";
            this.bbiBinoculars__ShowDrawingsComparison.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiBinoculars__ShowDrawingsComparison.Id = 132;
            this.bbiBinoculars__ShowDrawingsComparison.Name = "bbiBinoculars__ShowDrawingsComparison";
            this.bbiBinoculars__ShowDrawingsComparison.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiShowDrawingsComparison_ItemClick);
            // 
            // bbiView3d
            // 
            this.bbiView3d.Caption = "View 3d";
            this.bbiView3d.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiView3d.Id = 136;
            this.bbiView3d.Name = "bbiView3d";
            this.bbiView3d.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiView3d_ItemClick);
            // 
            // bbiMeasurementsAnalysis
            // 
            this.bbiMeasurementsAnalysis.Caption = "Measurements analysis";
            this.bbiMeasurementsAnalysis.Id = 137;
            this.bbiMeasurementsAnalysis.Name = "bbiMeasurementsAnalysis";
            // 
            // bbiSearchText__Label
            // 
            this.bbiSearchText__Label.Caption = "Search label";
            this.bbiSearchText__Label.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiSearchText__Label.Id = 198;
            this.bbiSearchText__Label.Name = "bbiSearchText__Label";
            this.bbiSearchText__Label.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSearchText__Label_ItemClick);
            // 
            // bbiDrawingNode__DrawingsAux
            // 
            this.bbiDrawingNode__DrawingsAux.Caption = "Auxiliary drawings";
            this.bbiDrawingNode__DrawingsAux.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiDrawingNode__DrawingsAux.Id = 175;
            this.bbiDrawingNode__DrawingsAux.Name = "bbiDrawingNode__DrawingsAux";
            this.bbiDrawingNode__DrawingsAux.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDrawingsAux_ItemClick);
            // 
            // bbiMsrmntInfo
            // 
            this.bbiMsrmntInfo.Caption = "Information msrmnt";
            this.bbiMsrmntInfo.Id = 183;
            this.bbiMsrmntInfo.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMsrmntInfoLinear),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMsrmntInfoArea)});
            this.bbiMsrmntInfo.Name = "bbiMsrmntInfo";
            this.bbiMsrmntInfo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiMsrmntInfoLinear
            // 
            this.bbiMsrmntInfoLinear.Caption = "Linear";
            this.bbiMsrmntInfoLinear.Id = 184;
            this.bbiMsrmntInfoLinear.Name = "bbiMsrmntInfoLinear";
            this.bbiMsrmntInfoLinear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMsrmntInfo_ItemClick);
            // 
            // bbiMsrmntInfoArea
            // 
            this.bbiMsrmntInfoArea.Caption = "Area";
            this.bbiMsrmntInfoArea.Id = 185;
            this.bbiMsrmntInfoArea.Name = "bbiMsrmntInfoArea";
            this.bbiMsrmntInfoArea.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMsrmntInfo_ItemClick);
            // 
            // sbdcDrawing
            // 
            this.sbdcDrawing.AutoSize = true;
            this.sbdcDrawing.CausesValidation = false;
            this.sbdcDrawing.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbdcDrawing.Location = new System.Drawing.Point(0, 0);
            this.sbdcDrawing.Manager = this.bmDoc;
            this.sbdcDrawing.Name = "sbdcDrawing";
            this.sbdcDrawing.Size = new System.Drawing.Size(1054, 97);
            this.sbdcDrawing.Text = "standaloneBarDockControl1";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmDoc;
            this.barDockControlTop.Size = new System.Drawing.Size(1054, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 622);
            this.barDockControlBottom.Manager = this.bmDoc;
            this.barDockControlBottom.Size = new System.Drawing.Size(1054, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmDoc;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 573);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1054, 49);
            this.barDockControlRight.Manager = this.bmDoc;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 573);
            // 
            // bbiRefresh__ZoomAndPan
            // 
            this.bbiRefresh__ZoomAndPan.Caption = "ÁíáíÝùóç";
            this.bbiRefresh__ZoomAndPan.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiRefresh__ZoomAndPan.Hint = "ÁíáíÝùóç";
            this.bbiRefresh__ZoomAndPan.Id = 20;
            this.bbiRefresh__ZoomAndPan.ImageOptions.DisabledImageIndex = 10;
            this.bbiRefresh__ZoomAndPan.ImageOptions.ImageIndex = 7;
            this.bbiRefresh__ZoomAndPan.Name = "bbiRefresh__ZoomAndPan";
            this.bbiRefresh__ZoomAndPan.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRefreshPanAndZoom_ItemClick);
            // 
            // bbiTerminateJob
            // 
            this.bbiTerminateJob.Caption = "Terminate msrmnt";
            this.bbiTerminateJob.Id = 42;
            this.bbiTerminateJob.Name = "bbiTerminateJob";
            this.bbiTerminateJob.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiTerminateJob_ItemClick);
            // 
            // bbiDrawingArc
            // 
            this.bbiDrawingArc.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiDrawingArc.Caption = "Êáìðýëç ãñáììÞ";
            this.bbiDrawingArc.CategoryGuid = new System.Guid("a7cb8731-3f5d-41dd-beb1-4aaa8622ea21");
            this.bbiDrawingArc.Id = 44;
            this.bbiDrawingArc.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F10);
            this.bbiDrawingArc.Name = "bbiDrawingArc";
            // 
            // bbiAddNodeToPolyline
            // 
            this.bbiAddNodeToPolyline.Caption = "Add node";
            this.bbiAddNodeToPolyline.Id = 48;
            this.bbiAddNodeToPolyline.Name = "bbiAddNodeToPolyline";
            // 
            // bbiUndo
            // 
            this.bbiUndo.Caption = "Áíáßñåóç";
            this.bbiUndo.CategoryGuid = new System.Guid("a7cb8731-3f5d-41dd-beb1-4aaa8622ea21");
            this.bbiUndo.Id = 60;
            this.bbiUndo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
            this.bbiUndo.Name = "bbiUndo";
            // 
            // bbiDeleteNodeFromPolyline
            // 
            this.bbiDeleteNodeFromPolyline.Caption = "Delete node";
            this.bbiDeleteNodeFromPolyline.Id = 61;
            this.bbiDeleteNodeFromPolyline.Name = "bbiDeleteNodeFromPolyline";
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "Compare";
            this.barCheckItem1.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.barCheckItem1.Id = 131;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // bbiFigData
            // 
            this.bbiFigData.Caption = "Figure data";
            this.bbiFigData.Id = 133;
            this.bbiFigData.Name = "bbiFigData";
            // 
            // bbiEditMeasurement
            // 
            this.bbiEditMeasurement.Caption = "Edit measurement";
            this.bbiEditMeasurement.Id = 134;
            this.bbiEditMeasurement.Name = "bbiEditMeasurement";
            // 
            // bbiEditNote
            // 
            this.bbiEditNote.Caption = "Edit note";
            this.bbiEditNote.Id = 146;
            this.bbiEditNote.Name = "bbiEditNote";
            // 
            // bbiFigLayerNonVis
            // 
            this.bbiFigLayerNonVis.Caption = "Hide figure layer";
            this.bbiFigLayerNonVis.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiFigLayerNonVis.Id = 150;
            this.bbiFigLayerNonVis.Name = "bbiFigLayerNonVis";
            // 
            // bbiFigLayerVisOnly
            // 
            this.bbiFigLayerVisOnly.Caption = "Figure layer only visible";
            this.bbiFigLayerVisOnly.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiFigLayerVisOnly.Id = 151;
            this.bbiFigLayerVisOnly.Name = "bbiFigLayerVisOnly";
            // 
            // bbiShowAllLayers
            // 
            this.bbiShowAllLayers.Caption = "Show all layers";
            this.bbiShowAllLayers.CategoryGuid = new System.Guid("725ed31b-82dc-42c4-9418-12bc87094d8e");
            this.bbiShowAllLayers.Id = 152;
            this.bbiShowAllLayers.Name = "bbiShowAllLayers";
            // 
            // bbiTableV1__Legends
            // 
            this.bbiTableV1__Legends.Caption = "Build legends table";
            this.bbiTableV1__Legends.Id = 154;
            this.bbiTableV1__Legends.Name = "bbiTableV1__Legends";
            // 
            // bbiSplitterHor__Table
            // 
            this.bbiSplitterHor__Table.Caption = "Split table";
            this.bbiSplitterHor__Table.Id = 155;
            this.bbiSplitterHor__Table.Name = "bbiSplitterHor__Table";
            // 
            // bbiRebuildTable
            // 
            this.bbiRebuildTable.Caption = "Rebuild table";
            this.bbiRebuildTable.Id = 156;
            this.bbiRebuildTable.Name = "bbiRebuildTable";
            // 
            // bbiExportTableToXls
            // 
            this.bbiExportTableToXls.Caption = "Export table to XLS";
            this.bbiExportTableToXls.Id = 178;
            this.bbiExportTableToXls.Name = "bbiExportTableToXls";
            // 
            // bbiEditHyperlink
            // 
            this.bbiEditHyperlink.Caption = "EditHyperlink";
            this.bbiEditHyperlink.Id = 179;
            this.bbiEditHyperlink.Name = "bbiEditHyperlink";
            // 
            // bbiHyperlink
            // 
            this.bbiHyperlink.Caption = "Hyperlink";
            this.bbiHyperlink.Id = 180;
            this.bbiHyperlink.Name = "bbiHyperlink";
            // 
            // bbiMoveFigureSide
            // 
            this.bbiMoveFigureSide.Caption = "Move figure side";
            this.bbiMoveFigureSide.Id = 187;
            this.bbiMoveFigureSide.Name = "bbiMoveFigureSide";
            // 
            // bbiMoveFigure
            // 
            this.bbiMoveFigure.Caption = "Move figure";
            this.bbiMoveFigure.Id = 188;
            this.bbiMoveFigure.Name = "bbiMoveFigure";
            // 
            // bbiMsrmntFigure_CopyMove
            // 
            this.bbiMsrmntFigure_CopyMove.Caption = "Copy/Move figure";
            this.bbiMsrmntFigure_CopyMove.Id = 189;
            this.bbiMsrmntFigure_CopyMove.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveFigureSide),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveFigure),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCopyFigureSide),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCopyFigure)});
            this.bbiMsrmntFigure_CopyMove.Name = "bbiMsrmntFigure_CopyMove";
            // 
            // bbiCopyFigureSide
            // 
            this.bbiCopyFigureSide.Caption = "Copy figure side";
            this.bbiCopyFigureSide.Id = 190;
            this.bbiCopyFigureSide.Name = "bbiCopyFigureSide";
            // 
            // bbiCopyFigure
            // 
            this.bbiCopyFigure.Caption = "Copy figure";
            this.bbiCopyFigure.Id = 191;
            this.bbiCopyFigure.Name = "bbiCopyFigure";
            // 
            // bbiSplitMsrmntFigures
            // 
            this.bbiSplitMsrmntFigures.Caption = "Split msrmnt figures";
            this.bbiSplitMsrmntFigures.Id = 192;
            this.bbiSplitMsrmntFigures.Name = "bbiSplitMsrmntFigures";
            // 
            // bbiChangeDirection__Polyline
            // 
            this.bbiChangeDirection__Polyline.Caption = "Change direction";
            this.bbiChangeDirection__Polyline.Id = 195;
            this.bbiChangeDirection__Polyline.Name = "bbiChangeDirection__Polyline";
            // 
            // bbiChangeOffsetSide__Polyline
            // 
            this.bbiChangeOffsetSide__Polyline.Caption = "Change offset side";
            this.bbiChangeOffsetSide__Polyline.Id = 196;
            this.bbiChangeOffsetSide__Polyline.Name = "bbiChangeOffsetSide__Polyline";
            // 
            // bbiDisableOsnaps
            // 
            this.bbiDisableOsnaps.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiDisableOsnaps.Caption = "Disable osnaps";
            this.bbiDisableOsnaps.Id = 197;
            this.bbiDisableOsnaps.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F3);
            this.bbiDisableOsnaps.Name = "bbiDisableOsnaps";
            this.bbiDisableOsnaps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDisableOsnaps_ItemClick);
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemAlignment1
            // 
            this.repositoryItemAlignment1.AutoHeight = false;
            this.repositoryItemAlignment1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemAlignment1.HasArabic = false;
            this.repositoryItemAlignment1.HasDistribute = false;
            this.repositoryItemAlignment1.HasThaiDistribute = false;
            this.repositoryItemAlignment1.Name = "repositoryItemAlignment1";
            // 
            // repositoryItemAlignment2
            // 
            this.repositoryItemAlignment2.AutoHeight = false;
            this.repositoryItemAlignment2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemAlignment2.HasArabic = false;
            this.repositoryItemAlignment2.HasDistribute = false;
            this.repositoryItemAlignment2.HasThaiDistribute = false;
            this.repositoryItemAlignment2.Name = "repositoryItemAlignment2";
            // 
            // vdfcDoc
            // 
            this.vdfcDoc.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vdfcDoc.DisplayPolarCoord = false;
            this.vdfcDoc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vdfcDoc.HistoryLines = ((uint)(3u));
            this.vdfcDoc.Location = new System.Drawing.Point(0, 97);
            this.vdfcDoc.Margin = new System.Windows.Forms.Padding(4);
            this.vdfcDoc.Name = "vdfcDoc";
            this.bmDoc.SetPopupContextMenu(this.vdfcDoc, this.ppRightClick);
            this.vdfcDoc.PropertyGridWidth = ((uint)(300u));
            this.vdfcDoc.Size = new System.Drawing.Size(1054, 476);
            this.vdfcDoc.TabIndex = 7;
            this.vdfcDoc.Resize += new System.EventHandler(this.vdfcDoc_Resize);
            // 
            // ppRightClick
            // 
            this.ppRightClick.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTerminateJob),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDisableOsnaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingArc, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddNodeToPolyline),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteNodeFromPolyline),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiChangeDirection__Polyline),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiChangeOffsetSide__Polyline),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMsrmntFigure_CopyMove),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSplitMsrmntFigures),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEditMeasurement, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFigData),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEditNote, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFigLayerNonVis, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFigLayerVisOnly),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShowAllLayers),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSplitterHor__Table, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRebuildTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportTableToXls),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEditHyperlink, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiHyperlink)});
            this.ppRightClick.Manager = this.bmDoc;
            this.ppRightClick.Name = "ppRightClick";
            // 
            // ppRightClick2
            // 
            this.ppRightClick2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTerminateJob),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingArc, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShowAllLayers)});
            this.ppRightClick2.Manager = this.bmDoc;
            this.ppRightClick2.Name = "ppRightClick2";
            // 
            // ppSelectTemplate
            // 
            this.ppSelectTemplate.Manager = this.bmDoc;
            this.ppSelectTemplate.Name = "ppSelectTemplate";
            // 
            // DocCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sccMain);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DocCtrl";
            this.Size = new System.Drawing.Size(1054, 645);
            this.Enter += new System.EventHandler(this.DocCtrl_Enter);
            this.Leave += new System.EventHandler(this.DocCtrl_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.sccMain)).EndInit();
            this.sccMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcAerialView)).EndInit();
            this.pcAerialView.ResumeLayout(false);
            this.pcAerialView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAerialView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmDoc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppCustomMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlignment1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlignment2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppRightClick2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppSelectTemplate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        /// <summary>
        /// Status bar at index 2 of bmDoc.Bars, which ShowWaitFrm and HideWaitFrm show and hide.
        /// </summary>
        private DevExpress.XtraBars.Bar bar3;

        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl sccMain;
        private DevExpress.XtraBars.Bar tlbrZoomAndPan;
        public DevExpress.XtraBars.BarButtonItem bbiRefresh__ZoomAndPan;
        /// <summary>
        /// Its track bar runs from 5 to 200. Edit_EditValueChanging passes every value to the
        /// aerial view.
        /// </summary>
        public DevExpress.XtraBars.BarEditItem beiZoomAndPan;
        private DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar repositoryItemZoomTrackBar2;

        /// <summary>
        /// Appears in both context menus and stops recording like bbiRecording.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiTerminateJob;
        /// <summary>
        /// In the DrawingPolyline category, so SetButtons leaves it alone; VdDoc_OnPrompt and
        /// SetDrawingArc control it.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiDrawingArc;

        public DevExpress.XtraBars.BarButtonItem bbiAddNodeToPolyline;
        /// <summary>
        /// Also in DrawingPolyline. Outside measurements DoDocEvent handles Ctrl+Z before this
        /// shortcut, and the CanUndoRedo notification enables it when the sheet has undo items.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiUndo;
        public DevExpress.XtraBars.BarButtonItem bbiDeleteNodeFromPolyline;
        private DevExpress.XtraBars.Bar bar4;

        private DevExpress.XtraBars.StandaloneBarDockControl sbdcDrawing;
        /// <summary>
        /// VectorDraw framed control; vdDoc always reads its active document.
        /// </summary>
        public vdControls.vdFramedControl vdfcDoc;

        public DevExpress.XtraBars.BarButtonItem bbiPrintCurrent;
        public DevExpress.XtraBars.BarButtonItem bbiExport;

        public DevExpress.XtraBars.BarButtonItem bbiMeasurementRegion;
        /// <summary>
        /// In the Custom category, so only SetRecording enables it.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiRecording;

        public DevExpress.XtraBars.BarButtonItem bbiMagnifier;
        /// <summary>
        /// HandleDelete checks its Enabled state before deleting.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiDeleteX__Selected;
        public DevExpress.XtraBars.BarButtonItem bbiZoomIn;
        public DevExpress.XtraBars.BarButtonItem bbiZoomOut;
        public DevExpress.XtraBars.BarButtonItem bbiZoomExtents;
        public DevExpress.XtraBars.BarButtonItem bbiRefresh__Drawing;
        public DevExpress.XtraBars.BarButtonItem bbiShowPropsWdw;
        /// <summary>
        /// Toggled by F8; SetPolarTrackMode keeps it in step.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiPolarTrackLock;
        public DevExpress.XtraBars.BarButtonItem bbiOsnaps;
        public DevExpress.XtraBars.BarButtonItem bbiLayers;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        public DevExpress.XtraBars.BarButtonItem bbiZoomWindow;
        public DevExpress.XtraBars.BarButtonItem bbiShowZoomAndPan;
        public DevExpress.XtraBars.BarButtonItem bbiDefineRegion;
        private DevExpress.XtraBars.PopupMenu ppSelectTemplate;
        public BarSubItem bbiDrawRegions;
        private DevExpress.XtraBars.StandaloneBarDockControl sbdcPanAndZoomX;

        /// <summary>
        /// Red bold caption shown only when LoadDoc finds the sheet read-only.
        /// </summary>
        public BarStaticItem bsiExclamation__SheetIsRO;

        public DevExpress.XtraBars.BarButtonItem bbiDuplicate__Selection;
        public DevExpress.XtraBars.BarButtonItem bbiMove__Selection;

        /// <summary>
        /// Check button; while it is down compare is active, which also controls black and white
        /// and the comparison viewer.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiCompare;
        public DevExpress.XtraBars.BarCheckItem barCheckItem1;
        public DevExpress.XtraBars.BarButtonItem bbiBinoculars__ShowDrawingsComparison;
        public DevExpress.XtraBars.BarButtonItem bbiFigData;
        public DevExpress.XtraBars.BarButtonItem bbiEditMeasurement;
        /// <summary>
        /// Check button that mirrors the sheet's black-and-white state.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem bbiBW;

        public DevExpress.XtraBars.BarButtonItem bbiView3d;
        public DevExpress.XtraBars.BarButtonItem bbiMeasurementsAnalysis;
        public DevExpress.XtraBars.BarButtonItem bbiNote__Add;
        public DevExpress.XtraBars.BarButtonItem bbiRotate__Selection;
        public BarSubItem bbiRotate;
        public DevExpress.XtraBars.BarButtonItem bbiRotate_Anticlockwise90;
        public DevExpress.XtraBars.BarButtonItem bbiRotate_Clockwise90;
        public DevExpress.XtraBars.BarButtonItem bbiMirrorHorizontally;
        public DevExpress.XtraBars.BarButtonItem bbiMirrorVertically;
        public DevExpress.XtraBars.BarButtonItem bbiEditNote;
        public BarSubItem bbiAnnotations;

        public DevExpress.XtraBars.BarButtonItem bbiFigLayerNonVis;
        public DevExpress.XtraBars.BarButtonItem bbiFigLayerVisOnly;
        public DevExpress.XtraBars.BarButtonItem bbiShowAllLayers;
        public DevExpress.XtraBars.BarButtonItem bbiTableV1__Legends;
        public DevExpress.XtraBars.BarButtonItem bbiSplitterHor__Table;
        public DevExpress.XtraBars.BarButtonItem bbiRebuildTable;
        public BarSubItem bbiPrint;
        public BarButtonItem bbiPrintAll;
        public BarButtonItem bbiPlotCurrent;
        public BarButtonItem bbiLabelFigures;
        public BarButtonItem bbiClearLabels;
        public DevExpress.XtraBars.PopupMenu ppRightClick;

        /// <summary>
        /// Its background follows the document background after every load.
        /// </summary>
        public System.Windows.Forms.PictureBox pbAerialView;
        public DevExpress.XtraEditors.PanelControl pcAerialView;
        public DevExpress.XtraBars.PopupMenu ppCustomMeasurements;

        /// <summary>
        /// Exposed through BarManager; DoDocEvent searches its items for shortcuts.
        /// </summary>
        public DevExpress.XtraBars.BarManager bmDoc;
        public DevExpress.XtraBars.BarButtonItem bbiCount;
        public DevExpress.XtraBars.BarButtonItem bbiLinear;
        public DevExpress.XtraBars.BarButtonItem bbiArea;
        public DevExpress.XtraBars.BarButtonItem bbiVolume;
        public DevExpress.XtraBars.BarButtonItem bbiExtraMeasurement;
        private DevExpress.XtraRichEdit.Design.RepositoryItemAlignment repositoryItemAlignment1;
        /// <summary>
        /// Driven by vdDoc_OnProgress with values from 0 to 100.
        /// </summary>
        private BarEditItem bbiProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraRichEdit.Design.RepositoryItemAlignment repositoryItemAlignment2;
        private BarStaticItem bbiProgressText;
        private BarButtonItem bbiDrawingNode__DrawingsAux;
        private BarButtonItem bbiDrawingGrid;
        public BarSubItem bbiRebarTables;
        public BarButtonItem bbiExportTableToXls;
        public BarButtonItem bbiEditHyperlink;
        public BarButtonItem bbiHyperlink;
        private BarButtonItem bbiMsrmntInfoLinear;
        /// <summary>
        /// bbiMsrmntInfo_ItemClick runs AREA for this item and LINEAR for the other one.
        /// </summary>
        private BarButtonItem bbiMsrmntInfoArea;
        public DevExpress.XtraBars.PopupMenu ppRightClick2;
        public BarButtonItem bbiMoveFigureSide;
        public BarButtonItem bbiMoveFigure;
        public BarSubItem bbiMsrmntFigure_CopyMove;
        public BarButtonItem bbiCopyFigureSide;
        public BarButtonItem bbiCopyFigure;
        public BarButtonItem bbiSplitMsrmntFigures;
        public BarSubItem bbiMsrmntInfo;
        public BarSubItem bbiTableV1__Msrmnts2dTables;
        public BarButtonItem bbiChangeDirection__Polyline;
        public BarButtonItem bbiChangeOffsetSide__Polyline;
        /// <summary>
        /// Its shortcut is also F3, but inside the drawing BaseControl_vdKeyDown handles F3 itself.
        /// </summary>
        public BarButtonItem bbiDisableOsnaps;
        public BarButtonItem bbiSearchText__Label;

        #endregion
    }
}
