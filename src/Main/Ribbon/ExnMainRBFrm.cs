/*
 * Builds the application's main ribbon window and hands its controls to shared operation code.
 * InitializeComponent creates five ribbon pages with their groups and bar items, and a tab
 * container whose only initial page is a splash page holding a read-only picture. Most bar items
 * are tagged with one of three categories: UserLogged, ProjectIsOpen or EnableAlways. Properties
 * expose the ribbon, its bar manager, the tab container and the picture to callers. The current
 * project comes from the static MainFrmOperations.MainFrmOps object rather than from state held
 * here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

using ILVSLib;

using ObroRel.XtraTab;
using ObroRel;
using ObroRel.Project;
using ObroRel.Main;

namespace ObroRel.Main.Ribbon
{
    public class ExnMainRBFrm :
        ilForm,
        IMainFrm
    {
        /// <summary>
        /// Cache filled on first read of BarItems; stays null until then.
        /// </summary>
        private List<BarItem> m_BarItems = null;

        /// <summary>
        /// Tab container that hosts document pages; DocsContainer returns it, and it starts hidden
        /// (Visible is false).
        /// </summary>
        protected ObroRel.XtraTab.toXtraTab xtDrawings;
        /// <summary>
        /// Splash tab page; SetFormPicture shows or hides it through PageVisible.
        /// </summary>
        protected XtraTabPage xtpSplash;
        private DevExpress.XtraEditors.PictureEdit peBackgroundImage;
        private BarButtonItem bbiNewProject;
        private BarButtonItem bbiOpenProject;
        private BarButtonItem bbiAddMsrmnt2dTableSpec;
        private BarButtonItem bbiAddRebarTableSpec;
        private BarButtonItem bbiDeleteX__Project;
        private BarButtonItem bbiImport__Project;
        private BarButtonItem bbiImport__MuMWBS;
        private BarButtonItem bbiRefresh__MuMWBS;
        private BarButtonItem bbiWBSEdit__MuM;
        private BarButtonItem bbiExit;
        private BarButtonItem bbiLIBMeasurements;
        private BarButtonItem bbiLIBMeasurementsParams;
        private BarButtonItem bbiProjectMeasurementParameters;
        private BarButtonItem bbiSpecifyDB;
        private BarButtonItem bbiUsers;
        private BarButtonItem bbiUserEdit;
        private BarButtonItem bbiExport__Project;
        private BarButtonItem bbiAbout;
        private BarButtonItem bbiEdit__ProjectInfo;
        private BarButtonItem bbiSelectLanguage;
        private BarButtonItem bbiWBSEdit;
        private BarButtonItem bbiUserGroups;
        private BarButtonItem bbiManual;
        private BarButtonItem bbiLibShapes;
        private BarButtonItem bbiRebarSizes;
        private BarButtonItem bbiRebarData;
        private BarButtonItem bbiTest;
        private RibbonPage rpProject;
        private RibbonPage rpLibrary;
        private RibbonPageGroup rpgTables;
        private BarSubItem bbiHelp__HelpAbout;
        private BarSubItem bbiLibrary;
        private BarSubItem bbiSettings;
        private BarSubItem bbiRebarTablesSpec;
        private BarSubItem bbiTreeview__MuMWBS;
        private BarSubItem bbiLibraryOperations;
        private BarButtonItem bbiCalculate;
        private BarSubItem bbiMsrmnt2dTablesSpec;
        private BarSubItem bbiTablesSpec;
        private BarSubItem bbiProjects__mum;
        private BarSubItem bbiNewProject__mum;
        private BarSubItem bbiOpenProject__mum;
        private BarButtonItem bbiRefresh__Project;
        private BarButtonItem bbiMeasurementDrngParams;
        private BarButtonItem bbiExportExnLog;
        private BarButtonItem bbiUnitAliases;
        private BarButtonItem bbiLibraryClear;
        private BarButtonItem bbiLibraryExport;
        private BarButtonItem bbiLibraryImport;
        private BarButtonItem bbiList__MeasurementCategs;
        private BarButtonItem bbiFolderDrawing__DrawingsManagement;
        private BarButtonItem bbiRecalc2d;
        private BarButtonItem bbiRecalcRebars;
        private BarButtonItem bbiHelp;
        private RibbonPageGroup rpgTablesSpec;
        private RibbonPageGroup rpgLibaryOperations;
        private RibbonPage rpSettings;
        private RibbonPageGroup rpgUserSettings;
        private RibbonPageGroup rpgUsers;
        /// <summary>
        /// Container released by Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public RibbonPageGroup rpgRebars;
        public RibbonPage rpUsers;
        private RibbonPage rpHelp;
        private RibbonPageGroup rpgHelp;
        private BarSubItem bbiAppearance;
        public RibbonPageGroup rpgProject;
        public RibbonPageGroup rpgProjectData;
        public RibbonPageGroup rpgWBS;
        public RibbonPageGroup rpgCalculate;
        public RibbonControl rbn;
        private BarButtonItem bbiQtoElearning;
        private BarButtonItem bbiQtoDownload;

        /// <summary>
        /// DocCtrl control, inside a tabpage of the DocsContainer
        /// </summary>
        public DocCtrl CurDocCtrl
        {
            get
            {
                // Asks the tab container for the control on the selected page; a page holding
                // anything other than a DocCtrl, such as the splash page, makes the getter return
                // null.
                ContainerControl cc = DocsContainer.FormInTabPage(DocsContainer.SelectedTabPage);
                if (cc != null && cc is DocCtrl)
                {
                    // The preceding is-check guarantees this cast succeeds.
                    return (DocCtrl)((object)cc);
                }
                else return null;
            }
        }
        protected IMainFrmOperations m_MainFrmOps
        {
            get
            {
                // Goes through the static operations object on each access, so every member using
                // m_MainFrmOps sees the same shared instance.
                return ObroRel.Main.MainFrmOperations.MainFrmOps;
            }
        }
        protected ProjectDomain Proj
        {
            get
            {
                // Not cached here; each read returns whatever project the shared operations object
                // currently holds.
                return m_MainFrmOps.Proj;
            }
        }
        public toXtraTab DocsContainer
        {
            get
            {
                return xtDrawings;
            }
        }
        public DevExpress.XtraEditors.PictureEdit PictureEdit
        {
            get
            {
                return peBackgroundImage;
            }
        }
        public List<BarItem> BarItems
        {
            get
            {
                // The list is built once, and only after the ribbon's manager exists. Before that
                // the getter returns null. Items added to the manager after the first build are
                // not in the list.
                if (BarManager != null &&
                    m_BarItems == null)
                {
                    m_BarItems = new List<BarItem>();
                    // Copies references one by one from the manager's item collection into the
                    // cached list.
                    foreach (BarItem bi in BarManager.Items)
                        m_BarItems.Add(bi);
                }
                return m_BarItems;
            }
        }

        public BarManager BarManager
        {
            get
            {
                // Uses the ribbon's own manager, so it depends on rbn having been created by
                // InitializeComponent.
                return rbn.Manager;
            }
        }

        /// <summary>
        /// Builds the controls only and calls the base constructor without an operation id.
        /// </summary>
        public ExnMainRBFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes operationId to the base form; uiSpec is not read in this constructor.
        /// </summary>
        public ExnMainRBFrm(Guid operationId, ProjectUISpec uiSpec)
            : base(operationId)
        {
            InitializeComponent();

            // The form shows in the taskbar only when the application flags say it runs
            // standalone.
            base.ShowInTaskbar = ilLIB.AppFlags.IsStandAlone;
            // Hides the ribbon's application button and its quick access toolbar, so only the
            // pages and the header items remain.
            rbn.ShowApplicationButton = DefaultBoolean.False;
            rbn.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Set after the base call, so this fixed identifier replaces any value the base method
            // assigned.
            FrmLayoutVersion = "12D9F546-C048-4D97-A73D-8D163F6DBC98";
        }

        #region IMainFrm Members
        public virtual void SetFormCaption(string caption)
        {
            // Writes straight to the window title; derived forms may override this.
            this.Text = caption;
        }

        public virtual void SetFormIcon(Icon icon)
        {
            this.Icon = icon;
        }

        public void SetFormPicture(bool isVisible)
        {
            // Toggles only the splash tab page; the form itself and the other tabs are unaffected.
            xtpSplash.PageVisible = isVisible;
        }
        #endregion


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only during explicit disposal, not from a finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always runs, so the base form releases its own resources in both cases.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbn = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiHelp = new DevExpress.XtraBars.BarButtonItem();
            this.bbiNewProject = new DevExpress.XtraBars.BarButtonItem();
            this.bbiOpenProject = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddMsrmnt2dTableSpec = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddRebarTableSpec = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiImport__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiImport__MuMWBS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh__MuMWBS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiWBSEdit__MuM = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLIBMeasurements = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLIBMeasurementsParams = new DevExpress.XtraBars.BarButtonItem();
            this.bbiProjectMeasurementParameters = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSpecifyDB = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUsers = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUserEdit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAbout = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit__ProjectInfo = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSelectLanguage = new DevExpress.XtraBars.BarButtonItem();
            this.bbiWBSEdit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUserGroups = new DevExpress.XtraBars.BarButtonItem();
            this.bbiManual = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibShapes = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebarSizes = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebarData = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTest = new DevExpress.XtraBars.BarButtonItem();
            this.bbiHelp__HelpAbout = new DevExpress.XtraBars.BarSubItem();
            this.bbiLibrary = new DevExpress.XtraBars.BarSubItem();
            this.bbiSettings = new DevExpress.XtraBars.BarSubItem();
            this.bbiRebarTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiTreeview__MuMWBS = new DevExpress.XtraBars.BarSubItem();
            this.bbiLibraryOperations = new DevExpress.XtraBars.BarSubItem();
            this.bbiCalculate = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMsrmnt2dTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiProjects__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiNewProject__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiOpenProject__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiRefresh__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMeasurementDrngParams = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportExnLog = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUnitAliases = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibraryClear = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibraryExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibraryImport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiList__MeasurementCategs = new DevExpress.XtraBars.BarButtonItem();
            this.bbiFolderDrawing__DrawingsManagement = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRecalc2d = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRecalcRebars = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAppearance = new DevExpress.XtraBars.BarSubItem();
            this.bbiQtoElearning = new DevExpress.XtraBars.BarButtonItem();
            this.rpProject = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgProject = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgProjectData = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgWBS = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgCalculate = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpLibrary = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgTables = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgRebars = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgTablesSpec = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgLibaryOperations = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpSettings = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgUserSettings = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpUsers = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgUsers = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpHelp = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgHelp = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.xtDrawings = new ObroRel.XtraTab.toXtraTab();
            this.xtpSplash = new DevExpress.XtraTab.XtraTabPage();
            this.peBackgroundImage = new DevExpress.XtraEditors.PictureEdit();
            this.bbiQtoDownload = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.rbn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).BeginInit();
            this.xtDrawings.SuspendLayout();
            this.xtpSplash.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.peBackgroundImage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // rbn
            // 
            this.rbn.CaptionBarItemLinks.Add(this.bbiExit);
            this.rbn.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("UserLogged", new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f")),
            new DevExpress.XtraBars.BarManagerCategory("ProjectIsOpen", new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953")),
            new DevExpress.XtraBars.BarManagerCategory("EnableAlways", new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e"))});
            this.rbn.ExpandCollapseItem.Id = 0;
            this.rbn.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiExit,
            this.rbn.ExpandCollapseItem,
            this.rbn.SearchEditItem,
            this.bbiHelp,
            this.bbiNewProject,
            this.bbiOpenProject,
            this.bbiAddMsrmnt2dTableSpec,
            this.bbiAddRebarTableSpec,
            this.bbiDeleteX__Project,
            this.bbiImport__Project,
            this.bbiImport__MuMWBS,
            this.bbiRefresh__MuMWBS,
            this.bbiWBSEdit__MuM,
            this.bbiLIBMeasurements,
            this.bbiLIBMeasurementsParams,
            this.bbiProjectMeasurementParameters,
            this.bbiSpecifyDB,
            this.bbiUsers,
            this.bbiUserEdit,
            this.bbiExport__Project,
            this.bbiAbout,
            this.bbiEdit__ProjectInfo,
            this.bbiSelectLanguage,
            this.bbiWBSEdit,
            this.bbiUserGroups,
            this.bbiManual,
            this.bbiLibShapes,
            this.bbiRebarSizes,
            this.bbiRebarData,
            this.bbiTest,
            this.bbiHelp__HelpAbout,
            this.bbiLibrary,
            this.bbiSettings,
            this.bbiRebarTablesSpec,
            this.bbiTreeview__MuMWBS,
            this.bbiLibraryOperations,
            this.bbiCalculate,
            this.bbiMsrmnt2dTablesSpec,
            this.bbiTablesSpec,
            this.bbiProjects__mum,
            this.bbiNewProject__mum,
            this.bbiOpenProject__mum,
            this.bbiRefresh__Project,
            this.bbiMeasurementDrngParams,
            this.bbiExportExnLog,
            this.bbiUnitAliases,
            this.bbiLibraryClear,
            this.bbiLibraryExport,
            this.bbiLibraryImport,
            this.bbiList__MeasurementCategs,
            this.bbiFolderDrawing__DrawingsManagement,
            this.bbiRecalc2d,
            this.bbiRecalcRebars,
            this.bbiAppearance,
            this.bbiQtoElearning,
            this.bbiQtoDownload});
            this.rbn.Location = new System.Drawing.Point(0, 0);
            this.rbn.MaxItemId = 3;
            this.rbn.Name = "rbn";
            this.rbn.PageHeaderItemLinks.Add(this.bbiAppearance);
            this.rbn.PageHeaderItemLinks.Add(this.bbiExit);
            this.rbn.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.rpProject,
            this.rpLibrary,
            this.rpSettings,
            this.rpUsers,
            this.rpHelp});
            this.rbn.Size = new System.Drawing.Size(1414, 141);
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "bbiExit";
            this.bbiExit.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiExit.Id = 12;
            this.bbiExit.Name = "bbiExit";
            this.bbiExit.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiHelp
            // 
            this.bbiHelp.Caption = "bbiHelp";
            this.bbiHelp.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiHelp.Id = 67;
            this.bbiHelp.Name = "bbiHelp";
            this.bbiHelp.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiNewProject
            // 
            this.bbiNewProject.Caption = "bbiNewProject";
            this.bbiNewProject.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiNewProject.Id = 1;
            this.bbiNewProject.Name = "bbiNewProject";
            this.bbiNewProject.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiOpenProject
            // 
            this.bbiOpenProject.Caption = "bbiOpenProject";
            this.bbiOpenProject.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiOpenProject.Id = 2;
            this.bbiOpenProject.Name = "bbiOpenProject";
            this.bbiOpenProject.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiAddMsrmnt2dTableSpec
            // 
            this.bbiAddMsrmnt2dTableSpec.Caption = "bbiAddMsrmnt2dTableSpec";
            this.bbiAddMsrmnt2dTableSpec.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiAddMsrmnt2dTableSpec.Id = 3;
            this.bbiAddMsrmnt2dTableSpec.Name = "bbiAddMsrmnt2dTableSpec";
            this.bbiAddMsrmnt2dTableSpec.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiAddRebarTableSpec
            // 
            this.bbiAddRebarTableSpec.Caption = "bbiAddRebarTableSpec";
            this.bbiAddRebarTableSpec.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiAddRebarTableSpec.Id = 4;
            this.bbiAddRebarTableSpec.Name = "bbiAddRebarTableSpec";
            this.bbiAddRebarTableSpec.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiDeleteX__Project
            // 
            this.bbiDeleteX__Project.Caption = "bbiDeleteX__Project";
            this.bbiDeleteX__Project.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiDeleteX__Project.Id = 7;
            this.bbiDeleteX__Project.Name = "bbiDeleteX__Project";
            this.bbiDeleteX__Project.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiImport__Project
            // 
            this.bbiImport__Project.Caption = "bbiImport__Project";
            this.bbiImport__Project.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiImport__Project.Id = 8;
            this.bbiImport__Project.Name = "bbiImport__Project";
            this.bbiImport__Project.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiImport__MuMWBS
            // 
            this.bbiImport__MuMWBS.Caption = "bbiImport__MuMWBS";
            this.bbiImport__MuMWBS.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiImport__MuMWBS.Id = 9;
            this.bbiImport__MuMWBS.Name = "bbiImport__MuMWBS";
            this.bbiImport__MuMWBS.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRefresh__MuMWBS
            // 
            this.bbiRefresh__MuMWBS.Caption = "bbiRefresh__MuMWBS";
            this.bbiRefresh__MuMWBS.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiRefresh__MuMWBS.Id = 10;
            this.bbiRefresh__MuMWBS.Name = "bbiRefresh__MuMWBS";
            this.bbiRefresh__MuMWBS.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiWBSEdit__MuM
            // 
            this.bbiWBSEdit__MuM.Caption = "bbiWBSEdit__MuM";
            this.bbiWBSEdit__MuM.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiWBSEdit__MuM.Id = 11;
            this.bbiWBSEdit__MuM.Name = "bbiWBSEdit__MuM";
            this.bbiWBSEdit__MuM.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLIBMeasurements
            // 
            this.bbiLIBMeasurements.Caption = "bbiLIBMeasurements";
            this.bbiLIBMeasurements.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLIBMeasurements.Id = 13;
            this.bbiLIBMeasurements.Name = "bbiLIBMeasurements";
            this.bbiLIBMeasurements.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLIBMeasurementsParams
            // 
            this.bbiLIBMeasurementsParams.Caption = "bbiLIBMeasurementsParams";
            this.bbiLIBMeasurementsParams.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLIBMeasurementsParams.Id = 14;
            this.bbiLIBMeasurementsParams.Name = "bbiLIBMeasurementsParams";
            this.bbiLIBMeasurementsParams.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiProjectMeasurementParameters
            // 
            this.bbiProjectMeasurementParameters.Caption = "bbiProjectMeasurementParameters";
            this.bbiProjectMeasurementParameters.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiProjectMeasurementParameters.Id = 15;
            this.bbiProjectMeasurementParameters.Name = "bbiProjectMeasurementParameters";
            this.bbiProjectMeasurementParameters.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiSpecifyDB
            // 
            this.bbiSpecifyDB.Caption = "bbiSpecifyDB";
            this.bbiSpecifyDB.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiSpecifyDB.Id = 16;
            this.bbiSpecifyDB.Name = "bbiSpecifyDB";
            this.bbiSpecifyDB.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiUsers
            // 
            this.bbiUsers.Caption = "bbiUsers";
            this.bbiUsers.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiUsers.Id = 17;
            this.bbiUsers.Name = "bbiUsers";
            this.bbiUsers.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiUserEdit
            // 
            this.bbiUserEdit.Caption = "bbiUserEdit";
            this.bbiUserEdit.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiUserEdit.Id = 18;
            this.bbiUserEdit.Name = "bbiUserEdit";
            this.bbiUserEdit.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiExport__Project
            // 
            this.bbiExport__Project.Caption = "bbiExport__Project";
            this.bbiExport__Project.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiExport__Project.Id = 19;
            this.bbiExport__Project.Name = "bbiExport__Project";
            this.bbiExport__Project.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiAbout
            // 
            this.bbiAbout.Caption = "bbiAbout";
            this.bbiAbout.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiAbout.Id = 20;
            this.bbiAbout.Name = "bbiAbout";
            this.bbiAbout.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiEdit__ProjectInfo
            // 
            this.bbiEdit__ProjectInfo.Caption = "bbiEdit__ProjectInfo";
            this.bbiEdit__ProjectInfo.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiEdit__ProjectInfo.Id = 21;
            this.bbiEdit__ProjectInfo.Name = "bbiEdit__ProjectInfo";
            this.bbiEdit__ProjectInfo.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiSelectLanguage
            // 
            this.bbiSelectLanguage.Caption = "bbiSelectLanguage";
            this.bbiSelectLanguage.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiSelectLanguage.Id = 22;
            this.bbiSelectLanguage.Name = "bbiSelectLanguage";
            this.bbiSelectLanguage.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiWBSEdit
            // 
            this.bbiWBSEdit.Caption = "bbiWBSEdit";
            this.bbiWBSEdit.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiWBSEdit.Id = 23;
            this.bbiWBSEdit.Name = "bbiWBSEdit";
            this.bbiWBSEdit.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiUserGroups
            // 
            this.bbiUserGroups.Caption = "bbiUserGroups";
            this.bbiUserGroups.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiUserGroups.Id = 25;
            this.bbiUserGroups.Name = "bbiUserGroups";
            this.bbiUserGroups.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiManual
            // 
            this.bbiManual.Caption = "bbiManual";
            this.bbiManual.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiManual.Id = 27;
            this.bbiManual.Name = "bbiManual";
            this.bbiManual.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibShapes
            // 
            this.bbiLibShapes.Caption = "bbiLibShapes";
            this.bbiLibShapes.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibShapes.Id = 28;
            this.bbiLibShapes.Name = "bbiLibShapes";
            this.bbiLibShapes.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRebarSizes
            // 
            this.bbiRebarSizes.Caption = "bbiRebarSizes";
            this.bbiRebarSizes.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiRebarSizes.Id = 29;
            this.bbiRebarSizes.Name = "bbiRebarSizes";
            this.bbiRebarSizes.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRebarData
            // 
            this.bbiRebarData.Caption = "bbiRebarData";
            this.bbiRebarData.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiRebarData.Id = 30;
            this.bbiRebarData.Name = "bbiRebarData";
            this.bbiRebarData.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiTest
            // 
            this.bbiTest.Caption = "bbiTest";
            this.bbiTest.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiTest.Id = 37;
            this.bbiTest.Name = "bbiTest";
            this.bbiTest.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiHelp__HelpAbout
            // 
            this.bbiHelp__HelpAbout.Caption = "bbiHelp__HelpAbout";
            this.bbiHelp__HelpAbout.CategoryGuid = new System.Guid("1e92b9a7-ba2b-4e19-ab6b-c25ff857c66e");
            this.bbiHelp__HelpAbout.Id = 41;
            this.bbiHelp__HelpAbout.Name = "bbiHelp__HelpAbout";
            this.bbiHelp__HelpAbout.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibrary
            // 
            this.bbiLibrary.Caption = "bbiLibrary";
            this.bbiLibrary.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibrary.Id = 43;
            this.bbiLibrary.Name = "bbiLibrary";
            this.bbiLibrary.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiSettings
            // 
            this.bbiSettings.Caption = "bbiSettings";
            this.bbiSettings.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiSettings.Id = 44;
            this.bbiSettings.Name = "bbiSettings";
            this.bbiSettings.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRebarTablesSpec
            // 
            this.bbiRebarTablesSpec.Caption = "bbiRebarTablesSpec";
            this.bbiRebarTablesSpec.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiRebarTablesSpec.Id = 45;
            this.bbiRebarTablesSpec.Name = "bbiRebarTablesSpec";
            this.bbiRebarTablesSpec.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiTreeview__MuMWBS
            // 
            this.bbiTreeview__MuMWBS.Caption = "bbiTreeview__MuMWBS";
            this.bbiTreeview__MuMWBS.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiTreeview__MuMWBS.Id = 46;
            this.bbiTreeview__MuMWBS.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiWBSEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiWBSEdit)});
            this.bbiTreeview__MuMWBS.Name = "bbiTreeview__MuMWBS";
            this.bbiTreeview__MuMWBS.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibraryOperations
            // 
            this.bbiLibraryOperations.Caption = "bbiLibraryOperations";
            this.bbiLibraryOperations.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibraryOperations.Id = 47;
            this.bbiLibraryOperations.Name = "bbiLibraryOperations";
            this.bbiLibraryOperations.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiCalculate
            // 
            this.bbiCalculate.Caption = "bbiCalculate";
            this.bbiCalculate.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiCalculate.Id = 49;
            this.bbiCalculate.Name = "bbiCalculate";
            this.bbiCalculate.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiMsrmnt2dTablesSpec
            // 
            this.bbiMsrmnt2dTablesSpec.Caption = "bbiMsrmnt2dTablesSpec";
            this.bbiMsrmnt2dTablesSpec.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiMsrmnt2dTablesSpec.Id = 50;
            this.bbiMsrmnt2dTablesSpec.Name = "bbiMsrmnt2dTablesSpec";
            this.bbiMsrmnt2dTablesSpec.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiTablesSpec
            // 
            this.bbiTablesSpec.Caption = "bbiTablesSpec";
            this.bbiTablesSpec.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiTablesSpec.Id = 51;
            this.bbiTablesSpec.Name = "bbiTablesSpec";
            this.bbiTablesSpec.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiProjects__mum
            // 
            this.bbiProjects__mum.Caption = "bbiProjects__mum";
            this.bbiProjects__mum.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiProjects__mum.Id = 52;
            this.bbiProjects__mum.Name = "bbiProjects__mum";
            this.bbiProjects__mum.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiNewProject__mum
            // 
            this.bbiNewProject__mum.Caption = "bbiNewProject__mum";
            this.bbiNewProject__mum.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiNewProject__mum.Id = 53;
            this.bbiNewProject__mum.Name = "bbiNewProject__mum";
            this.bbiNewProject__mum.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiOpenProject__mum
            // 
            this.bbiOpenProject__mum.Caption = "bbiOpenProject__mum";
            this.bbiOpenProject__mum.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiOpenProject__mum.Id = 54;
            this.bbiOpenProject__mum.Name = "bbiOpenProject__mum";
            this.bbiOpenProject__mum.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRefresh__Project
            // 
            this.bbiRefresh__Project.Caption = "bbiRefresh__Project";
            this.bbiRefresh__Project.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiRefresh__Project.Id = 56;
            this.bbiRefresh__Project.Name = "bbiRefresh__Project";
            this.bbiRefresh__Project.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiMeasurementDrngParams
            // 
            this.bbiMeasurementDrngParams.Caption = "bbiMeasurementDrngParams";
            this.bbiMeasurementDrngParams.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiMeasurementDrngParams.Id = 57;
            this.bbiMeasurementDrngParams.Name = "bbiMeasurementDrngParams";
            this.bbiMeasurementDrngParams.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiExportExnLog
            // 
            this.bbiExportExnLog.Caption = "bbiExportExnLog";
            this.bbiExportExnLog.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiExportExnLog.Id = 58;
            this.bbiExportExnLog.Name = "bbiExportExnLog";
            this.bbiExportExnLog.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiUnitAliases
            // 
            this.bbiUnitAliases.Caption = "bbiUnitAliases";
            this.bbiUnitAliases.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiUnitAliases.Id = 59;
            this.bbiUnitAliases.Name = "bbiUnitAliases";
            this.bbiUnitAliases.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibraryClear
            // 
            this.bbiLibraryClear.Caption = "bbiLibraryClear";
            this.bbiLibraryClear.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibraryClear.Id = 60;
            this.bbiLibraryClear.Name = "bbiLibraryClear";
            this.bbiLibraryClear.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibraryExport
            // 
            this.bbiLibraryExport.Caption = "bbiLibraryExport";
            this.bbiLibraryExport.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibraryExport.Id = 61;
            this.bbiLibraryExport.Name = "bbiLibraryExport";
            this.bbiLibraryExport.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiLibraryImport
            // 
            this.bbiLibraryImport.Caption = "bbiLibraryImport";
            this.bbiLibraryImport.CategoryGuid = new System.Guid("c849c123-c80b-4984-b543-78eb96c9a04f");
            this.bbiLibraryImport.Id = 62;
            this.bbiLibraryImport.Name = "bbiLibraryImport";
            this.bbiLibraryImport.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiList__MeasurementCategs
            // 
            this.bbiList__MeasurementCategs.Caption = "bbiList__MeasurementCategs";
            this.bbiList__MeasurementCategs.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiList__MeasurementCategs.Id = 63;
            this.bbiList__MeasurementCategs.Name = "bbiList__MeasurementCategs";
            this.bbiList__MeasurementCategs.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiFolderDrawing__DrawingsManagement
            // 
            this.bbiFolderDrawing__DrawingsManagement.Caption = "bbiFolderDrawing__DrawingsManagement";
            this.bbiFolderDrawing__DrawingsManagement.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiFolderDrawing__DrawingsManagement.Id = 64;
            this.bbiFolderDrawing__DrawingsManagement.Name = "bbiFolderDrawing__DrawingsManagement";
            this.bbiFolderDrawing__DrawingsManagement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRecalc2d
            // 
            this.bbiRecalc2d.Caption = "bbiRecalc2d";
            this.bbiRecalc2d.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiRecalc2d.Id = 65;
            this.bbiRecalc2d.Name = "bbiRecalc2d";
            this.bbiRecalc2d.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiRecalcRebars
            // 
            this.bbiRecalcRebars.Caption = "bbiRecalcRebars";
            this.bbiRecalcRebars.CategoryGuid = new System.Guid("8e131a2f-e509-43c5-9712-8b5622ae0953");
            this.bbiRecalcRebars.Id = 66;
            this.bbiRecalcRebars.Name = "bbiRecalcRebars";
            this.bbiRecalcRebars.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiAppearance
            // 
            this.bbiAppearance.Caption = "bbiAppearance";
            this.bbiAppearance.Id = 71;
            this.bbiAppearance.Name = "bbiAppearance";
            this.bbiAppearance.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // bbiQtoElearning
            // 
            this.bbiQtoElearning.Caption = "bbiQtoElearning";
            this.bbiQtoElearning.Id = 1;
            this.bbiQtoElearning.Name = "bbiQtoElearning";
            this.bbiQtoElearning.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // rpProject
            // 
            this.rpProject.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgProject,
            this.rpgProjectData,
            this.rpgWBS,
            this.rpgCalculate});
            this.rpProject.Name = "rpProject";
            this.rpProject.Text = "Project";
            // 
            // rpgProject
            // 
            this.rpgProject.ItemLinks.Add(this.bbiNewProject);
            this.rpgProject.ItemLinks.Add(this.bbiOpenProject);
            this.rpgProject.ItemLinks.Add(this.bbiNewProject__mum);
            this.rpgProject.ItemLinks.Add(this.bbiOpenProject__mum);
            this.rpgProject.ItemLinks.Add(this.bbiExport__Project);
            this.rpgProject.ItemLinks.Add(this.bbiImport__Project);
            this.rpgProject.ItemLinks.Add(this.bbiDeleteX__Project);
            this.rpgProject.ItemLinks.Add(this.bbiRefresh__Project);
            this.rpgProject.ItemLinks.Add(this.bbiTest);
            this.rpgProject.Name = "rpgProject";
            this.rpgProject.Text = "Project";
            // 
            // rpgProjectData
            // 
            this.rpgProjectData.ItemLinks.Add(this.bbiEdit__ProjectInfo);
            this.rpgProjectData.ItemLinks.Add(this.bbiFolderDrawing__DrawingsManagement);
            this.rpgProjectData.ItemLinks.Add(this.bbiProjectMeasurementParameters);
            this.rpgProjectData.ItemLinks.Add(this.bbiList__MeasurementCategs);
            this.rpgProjectData.Name = "rpgProjectData";
            this.rpgProjectData.Text = "Project data";
            // 
            // rpgWBS
            // 
            this.rpgWBS.ItemLinks.Add(this.bbiWBSEdit__MuM);
            this.rpgWBS.ItemLinks.Add(this.bbiImport__MuMWBS);
            this.rpgWBS.ItemLinks.Add(this.bbiRefresh__MuMWBS);
            this.rpgWBS.ItemLinks.Add(this.bbiWBSEdit);
            this.rpgWBS.Name = "rpgWBS";
            this.rpgWBS.Text = "WBS";
            // 
            // rpgCalculate
            // 
            this.rpgCalculate.ItemLinks.Add(this.bbiRecalc2d);
            this.rpgCalculate.ItemLinks.Add(this.bbiRecalcRebars);
            this.rpgCalculate.Name = "rpgCalculate";
            this.rpgCalculate.Text = "Calculate";
            // 
            // rpLibrary
            // 
            this.rpLibrary.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgTables,
            this.rpgRebars,
            this.rpgTablesSpec,
            this.rpgLibaryOperations});
            this.rpLibrary.Name = "rpLibrary";
            this.rpLibrary.Text = "Library";
            // 
            // rpgTables
            // 
            this.rpgTables.ItemLinks.Add(this.bbiLIBMeasurementsParams);
            this.rpgTables.ItemLinks.Add(this.bbiLIBMeasurements);
            this.rpgTables.ItemLinks.Add(this.bbiUnitAliases);
            this.rpgTables.Name = "rpgTables";
            this.rpgTables.Text = "Tables";
            // 
            // rpgRebars
            // 
            this.rpgRebars.ItemLinks.Add(this.bbiLibShapes);
            this.rpgRebars.ItemLinks.Add(this.bbiRebarSizes);
            this.rpgRebars.ItemLinks.Add(this.bbiRebarData);
            this.rpgRebars.Name = "rpgRebars";
            this.rpgRebars.Text = "Rebars";
            // 
            // rpgTablesSpec
            // 
            this.rpgTablesSpec.ItemLinks.Add(this.bbiMsrmnt2dTablesSpec);
            this.rpgTablesSpec.ItemLinks.Add(this.bbiRebarTablesSpec);
            this.rpgTablesSpec.Name = "rpgTablesSpec";
            this.rpgTablesSpec.Text = "Tables specification";
            // 
            // rpgLibaryOperations
            // 
            this.rpgLibaryOperations.ItemLinks.Add(this.bbiLibraryClear);
            this.rpgLibaryOperations.ItemLinks.Add(this.bbiLibraryExport);
            this.rpgLibaryOperations.ItemLinks.Add(this.bbiLibraryImport);
            this.rpgLibaryOperations.Name = "rpgLibaryOperations";
            this.rpgLibaryOperations.Text = "Libary operations";
            // 
            // rpSettings
            // 
            this.rpSettings.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgUserSettings});
            this.rpSettings.Name = "rpSettings";
            this.rpSettings.Text = "Settings";
            // 
            // rpgUserSettings
            // 
            this.rpgUserSettings.ItemLinks.Add(this.bbiMeasurementDrngParams);
            this.rpgUserSettings.ItemLinks.Add(this.bbiSpecifyDB);
            this.rpgUserSettings.ItemLinks.Add(this.bbiSelectLanguage);
            this.rpgUserSettings.Name = "rpgUserSettings";
            this.rpgUserSettings.Text = "User settings";
            // 
            // rpUsers
            // 
            this.rpUsers.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgUsers});
            this.rpUsers.Name = "rpUsers";
            this.rpUsers.Text = "Users";
            // 
            // rpgUsers
            // 
            this.rpgUsers.ItemLinks.Add(this.bbiUsers);
            this.rpgUsers.ItemLinks.Add(this.bbiUserGroups);
            this.rpgUsers.ItemLinks.Add(this.bbiUserEdit);
            this.rpgUsers.Name = "rpgUsers";
            this.rpgUsers.Text = "Users";
            // 
            // rpHelp
            // 
            this.rpHelp.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgHelp});
            this.rpHelp.Name = "rpHelp";
            this.rpHelp.Text = "Help";
            // 
            // rpgHelp
            // 
            this.rpgHelp.ItemLinks.Add(this.bbiHelp);
            this.rpgHelp.ItemLinks.Add(this.bbiManual);
            this.rpgHelp.ItemLinks.Add(this.bbiQtoElearning);
            this.rpgHelp.ItemLinks.Add(this.bbiQtoDownload);
            this.rpgHelp.ItemLinks.Add(this.bbiExportExnLog);
            this.rpgHelp.ItemLinks.Add(this.bbiAbout);
            this.rpgHelp.Name = "rpgHelp";
            this.rpgHelp.Text = "Help";
            // 
            // xtDrawings
            // 
            this.xtDrawings.AppearancePage.PageClient.BackColor = System.Drawing.Color.Transparent;
            this.xtDrawings.AppearancePage.PageClient.Options.UseBackColor = true;
            this.xtDrawings.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InAllTabPageHeaders;
            this.xtDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtDrawings.Location = new System.Drawing.Point(0, 141);
            this.xtDrawings.Name = "xtDrawings";
            this.xtDrawings.SelectedTabPage = this.xtpSplash;
            this.xtDrawings.Size = new System.Drawing.Size(1414, 509);
            this.xtDrawings.TabIndex = 9;
            this.xtDrawings.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpSplash});
            this.xtDrawings.Visible = false;
            // 
            // xtpSplash
            // 
            this.xtpSplash.Appearance.PageClient.BackColor = System.Drawing.Color.Beige;
            this.xtpSplash.Appearance.PageClient.Options.UseBackColor = true;
            this.xtpSplash.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.xtpSplash.Controls.Add(this.peBackgroundImage);
            this.xtpSplash.Name = "xtpSplash";
            this.xtpSplash.Size = new System.Drawing.Size(1408, 481);
            this.xtpSplash.Text = "xtpSplash";
            // 
            // peBackgroundImage
            // 
            this.peBackgroundImage.Cursor = System.Windows.Forms.Cursors.Default;
            this.peBackgroundImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peBackgroundImage.Location = new System.Drawing.Point(0, 0);
            this.peBackgroundImage.Name = "peBackgroundImage";
            this.peBackgroundImage.Properties.PictureAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.peBackgroundImage.Properties.ReadOnly = true;
            this.peBackgroundImage.Properties.ShowMenu = false;
            this.peBackgroundImage.Size = new System.Drawing.Size(1408, 481);
            this.peBackgroundImage.TabIndex = 0;
            // 
            // bbiQtoDownload
            // 
            this.bbiQtoDownload.Caption = "bbiQtoDownload";
            this.bbiQtoDownload.Id = 2;
            this.bbiQtoDownload.Name = "bbiQtoDownload";
            this.bbiQtoDownload.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // ExnMainRBFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1414, 650);
            this.Controls.Add(this.xtDrawings);
            this.Controls.Add(this.rbn);
            this.Name = "ExnMainRBFrm";
            ((System.ComponentModel.ISupportInitialize)(this.rbn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
            this.xtDrawings.ResumeLayout(false);
            this.xtpSplash.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.peBackgroundImage.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Explicit interface implementation, callable only through an IMainFrm reference, which
        /// forwards all arguments unchanged to the base form's PrepareControls.
        /// </summary>
        void IMainFrm.PrepareControls(BarManager bm, ResourceManager RsrcManager, string rsrcAuxContainers, bool loadLargeImages)
        {
            base.PrepareControls(bm, RsrcManager, rsrcAuxContainers, loadLargeImages);
        }
    }
}
