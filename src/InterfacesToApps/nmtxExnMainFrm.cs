/*
 * Main window of a plug-in, built on ExnMainFrm. The parameterized constructor stores the form
 * parameters, the closing callback, the window-event callback, a semicolon-separated list of
 * sheets and a unit alias read from the param string. InitMainFrm must then be called to hook up
 * closing and load. After load, the open project's UI controller receives the alias and
 * parameters, and the listed sheets are opened. On closing, the open sheets are stored in
 * StoreOpenSheets before the closing callback gets the form.
 */
using ILStandardLIB;
using ILVSLib;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList;
using DevExpress.XtraTab;
using VectorDraw.Actions;
using VectorDraw.Serialize;
using VectorDraw.Geometry;
using VectorDraw.Professional.PrdDbTables;
using HostServices;
using HostServices.Notifications;
using HostServices.Events;
using VectorDraw.Professional.vdLibraryManager;
using VectorDraw.Actions.UI.Command;
using System.ServiceModel;
using VectorDraw.FileSupport;
using VectorDraw.Professional.Utils;

using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

using ObroRel.Main;
using ObroRel.Project;
using ExnIPCLib;
using VDrawBaseControl;
using ampIntfc;
using DevExpress.XtraBars;
using ampHost;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.vdPublishUtils;
using ILVSLib.AutomationInterfaces;
using cxnHost;
using ampHost.Helpers;
using VectorDraw.Professional.vdFramedControl;
using AForge.Imaging.Filters;

namespace ObroRel.InterfacesToApps
{
    public class nmtxExnMainFrm : ExnMainFrm
    {
        private nmtxPluginInterface.OnClosingForm m_ClosingForm       = null;
        private string                            m_SheetsToOpen      = "";
        private string                            m_UnitAlias         = "";
        private nmtx.nmtxFormParams               m_FormParams        = null;

        #region Form controls

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// only builds the controls, so m_FormParams stays null and SetFormCaption falls back to
        /// the base caption.
        /// </summary>
        public nmtxExnMainFrm()
        {
            InitializeComponent();
        }

        public nmtxExnMainFrm(Guid operationId, 
                              nmtx.nmtxFormParams          formParams,
                              nmtxPluginInterface.OnClosingForm closingForm, 
                              nmtxPluginDefinitions.WindowEventsCallback wdwEvents,
                              string     sheetsToOpen,
                              string     param,
                              ProjectUISpec uiSpec) : base(operationId, uiSpec)
        {
            InitializeComponent();

            m_FormParams = formParams;

            // the splash page and the tab header are hidden, so drawings show without tabs to
            // switch between.
            xtpSplash.PageVisible = false; 
            xtDrawings.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            Icon = (System.Drawing.Icon)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("costos2d");

            m_ClosingForm   = closingForm;
            WdwEvents       = wdwEvents;
            m_SheetsToOpen  = sheetsToOpen;

            // the "UnitAlias" token is read from param with ";" as separator, and any commas in
            // the value are turned into semicolons.
            m_UnitAlias     = ilLIB.ReadToken("UnitAlias", param, ";").Replace(',', ';');

            ilLIB.AppFlags.EnableWPs = true;
        }

        public override void SetFormCaption(string caption)
        {
            // the title from the form parameters wins only when parameters exist and their Title
            // is not empty; otherwise the base builds the caption.
            if (m_FormParams != null && m_FormParams.Title != "")
                this.Text = m_FormParams.Title;
            else
                base.SetFormCaption(caption);
        }

        protected override void OnOpenProject4Nmtx(ProjectDomain proj)
        {
            // the base handling runs first; after it, the stored unit alias and form parameters
            // are pushed into the project's UI controller, which then focuses the selected items.
            base.OnOpenProject4Nmtx(proj);

            //Set m_UnitAlias
            (Proj.UIController as nmtx.nmtxProjectUIController).m_UnitAlias = m_UnitAlias;
            (Proj.UIController as nmtx.nmtxProjectUIController).m_FormParams = m_FormParams;
            (Proj.UIController as nmtx.nmtxProjectUIController).FocuseSelecteditems();
        }

        // the window made the plug-in's main window as ViewMode.Init makes the program's (a classic one): its operations and
        // its load (bars, captions, the host's project opened after the sign-in), then the nmtx settings of the panels and the
        // sheets to open; closing, it keeps its open sheets and hands itself to the host's closing
        public void InitMainFrm(ProjectUISpec uiSpec)
        {
            ViewMode.ViewModeId = ViewModeEnum.Classic;
            ilLIB.MainForm = this;
            MainFrmOperations.Init(OperationId, this, uiSpec);
            // ClosingProjectForm4Nmtx runs before the callback, so the callback already sees
            // StoreOpenSheets filled for this form.
            FormClosing += (s, e) => { ClosingProjectForm4Nmtx(); m_ClosingForm?.Invoke(this); };
            MainFrmOperations.MainFrmOps.MainFrmSpecialOperations.OnCreate();
            // BeginInvoke posts the work to run after the Load event finishes; with no project
            // open, nothing is pushed and no sheet opened.
            Load += (s, e) => BeginInvoke(new MethodInvoker(() => { if (Proj != null) { OnOpenProject4Nmtx(Proj); OpenSheets(); } }));
        }

        public nmtxPluginDefinitions.WindowEventsCallback WdwEvents 
        { get; set; }

        public string StoreOpenSheets
        { get; set; }

        protected override bool ClosingProjectForm4Nmtx()
        {
            // taken before the base closing runs, so it holds the sheets still open at that
            // moment.
            StoreOpenSheets = GetOpenSheetsNmtx;
            return base.ClosingProjectForm4Nmtx();
        }

        private void OpenSheets()
        {
            // with no project, neither the sheets nor the notification are handled.
            if(Proj == null)
                return;

            string sheets = m_SheetsToOpen;
            // each pass cuts the next name up to ";" off the front of the local copy, e.g. "A;B"
            // opens "A" then "B" and ends when nothing is left; an empty list opens nothing but
            // still sends the notification.
            while (!string.IsNullOrEmpty(sheets))
                Proj.UIController.OpenSheet(ilStandardLIB.StrUpToToken(ref sheets, ";"));
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.SHEETS_OPENED,
                                                                                     Proj.ProjGID, null));
        }
        #endregion

        private void nmtxExnMainFrm_Load(object sender, EventArgs e)
        {
        }

        protected override void Dispose( bool disposing )
        {
            // components is only disposed on an explicit Dispose, not from a finalizer, and the
            // base always gets its turn.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        //
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        //
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)this.bmProject).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.xtDrawings).BeginInit();
            this.xtDrawings.SuspendLayout();
            this.SuspendLayout();
            // 
            // bar3
            // 
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            // 
            // xtpSplash
            // 
            this.xtpSplash.Appearance.PageClient.BackColor = System.Drawing.Color.Beige;
            this.xtpSplash.Appearance.PageClient.Options.UseBackColor = true;
            this.xtpSplash.Size = new System.Drawing.Size(1441, 538);
            // 
            // xtDrawings
            // 
            this.xtDrawings.AppearancePage.PageClient.BackColor = System.Drawing.Color.Transparent;
            this.xtDrawings.AppearancePage.PageClient.Options.UseBackColor = true;
            this.xtDrawings.Location = new System.Drawing.Point(0, 29);
            this.xtDrawings.SelectedTabPage = this.xtpSplash;
            this.xtDrawings.Size = new System.Drawing.Size(1447, 566);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // nmtxExnMainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1447, 618);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "nmtxExnMainFrm";
            this.Load += new System.EventHandler(this.nmtxExnMainFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
            this.xtDrawings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
