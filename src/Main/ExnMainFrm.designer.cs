namespace ObroRel.Main
{
    partial class ExnMainFrm
    {
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.repositoryItemColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.bmProject = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiNewProject = new DevExpress.XtraBars.BarButtonItem();
            this.bbiOpenProject = new DevExpress.XtraBars.BarButtonItem();
            this.bbiProjects__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiNewProject__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiOpenProject__mum = new DevExpress.XtraBars.BarSubItem();
            this.bbiImport__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit__ProjectInfo = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh__Project = new DevExpress.XtraBars.BarButtonItem();
            this.bbiFolderDrawing__DrawingsManagement = new DevExpress.XtraBars.BarButtonItem();
            this.bbiList__MeasurementCategs = new DevExpress.XtraBars.BarButtonItem();
            this.bbiProjectMeasurementParameters = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCalculate = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCalculate__Modules = new DevExpress.XtraBars.BarSubItem();
            this.bbiRecalc2d = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRecalcRebars = new DevExpress.XtraBars.BarButtonItem();
            this.bbiWBSEdit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTreeview__MuMWBS = new DevExpress.XtraBars.BarSubItem();
            this.bbiWBSEdit__MuM = new DevExpress.XtraBars.BarButtonItem();
            this.bbiImport__MuMWBS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh__MuMWBS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibrary = new DevExpress.XtraBars.BarSubItem();
            this.bbiLIBMeasurementsParams = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLIBMeasurements = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUnitAliases = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibShapes = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebarSizes = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRebarData = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiRebarTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiMsrmnt2dTablesSpec = new DevExpress.XtraBars.BarSubItem();
            this.bbiLibraryOperations = new DevExpress.XtraBars.BarSubItem();
            this.bbiLibraryClear = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibraryExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLibraryImport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSettings = new DevExpress.XtraBars.BarSubItem();
            this.bbiMeasurementDrngParams = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSpecifyDB = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUsers = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUserEdit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiUserGroups = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSelectLanguage = new DevExpress.XtraBars.BarButtonItem();
            this.bbiHelp__HelpAbout = new DevExpress.XtraBars.BarSubItem();
            this.bbiHelp = new DevExpress.XtraBars.BarButtonItem();
            this.bbiManual = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportExnLog = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAbout = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTest = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bbiAddRebarTableSpec = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddMsrmnt2dTableSpec = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemZoomTrackBar2 = new DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar();
            this.xtDrawings = new ObroRel.XtraTab.toXtraTab();
            this.xtpSplash = new DevExpress.XtraTab.XtraTabPage();
            this.peBackgroundImage = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar2)).BeginInit();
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
            // repositoryItemColorEdit1
            // 
            this.repositoryItemColorEdit1.AutoHeight = false;
            this.repositoryItemColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorEdit1.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";
            // 
            // bmProject
            // 
            this.bmProject.AllowCustomization = false;
            this.bmProject.AllowQuickCustomization = false;
            this.bmProject.AllowShowToolbarsPopup = false;
            this.bmProject.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmProject.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("UserLogged", new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60")),
            new DevExpress.XtraBars.BarManagerCategory("ProjectIsOpen", new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8")),
            new DevExpress.XtraBars.BarManagerCategory("EnableAlways", new System.Guid("969ac898-42ec-407a-9b38-50378364dc48"))});
            this.bmProject.DockControls.Add(this.barDockControlTop);
            this.bmProject.DockControls.Add(this.barDockControlBottom);
            this.bmProject.DockControls.Add(this.barDockControlLeft);
            this.bmProject.DockControls.Add(this.barDockControlRight);
            this.bmProject.Form = this;
            this.bmProject.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiOpenProject,
            this.bbiExit,
            this.bbiNewProject,
            this.bbiList__MeasurementCategs,
            this.bbiWBSEdit,
            this.bbiTest,
            this.bbiHelp,
            this.bbiAbout,
            this.bbiProjectMeasurementParameters,
            this.bbiLIBMeasurementsParams,
            this.bbiLIBMeasurements,
            this.bbiCalculate,
            this.bbiDeleteX__Project,
            this.bbiEdit__ProjectInfo,
            this.bbiUsers,
            this.bbiUserEdit,
            this.bbiSpecifyDB,
            this.bbiFolderDrawing__DrawingsManagement,
            this.bbiMeasurementDrngParams,
            this.bbiSelectLanguage,
            this.bbiHelp__HelpAbout,
            this.bbiLibrary,
            this.bbiSettings,
            this.bbiRefresh__Project,
            this.bbiExportExnLog,
            this.bbiImport__Project,
            this.bbiExport__Project,
            this.bbiUserGroups,
            this.bbiManual,
            this.bbiUnitAliases,
            this.bbiLibShapes,
            this.bbiRebarSizes,
            this.bbiRebarData,
            this.bbiRebarTablesSpec,
            this.bbiAddRebarTableSpec,
            this.bbiTreeview__MuMWBS,
            this.bbiImport__MuMWBS,
            this.bbiRefresh__MuMWBS,
            this.bbiWBSEdit__MuM,
            this.bbiLibraryOperations,
            this.bbiLibraryClear,
            this.bbiLibraryExport,
            this.bbiLibraryImport,
            this.bbiCalculate__Modules,
            this.bbiRecalc2d,
            this.bbiRecalcRebars,
            this.bbiMsrmnt2dTablesSpec,
            this.bbiAddMsrmnt2dTableSpec,
            this.bbiTablesSpec,
            this.bbiProjects__mum,
            this.bbiNewProject__mum,
            this.bbiOpenProject__mum});
            this.bmProject.MainMenu = this.bar2;
            this.bmProject.MaxItemId = 190;
            this.bmProject.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemZoomTrackBar2});
            this.bmProject.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNewProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOpenProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiProjects__mum),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiImport__Project),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport__Project),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEdit__ProjectInfo),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__Project),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRefresh__Project),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFolderDrawing__DrawingsManagement),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiList__MeasurementCategs),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiProjectMeasurementParameters),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCalculate),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCalculate__Modules),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiWBSEdit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTreeview__MuMWBS),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibrary, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiHelp__HelpAbout, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTest)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiNewProject
            // 
            this.bbiNewProject.Caption = "new proj";
            this.bbiNewProject.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiNewProject.Hint = "ÍÝï Ýñãï";
            this.bbiNewProject.Id = 16;
            this.bbiNewProject.ImageOptions.DisabledImageIndex = 60;
            this.bbiNewProject.ImageOptions.ImageIndex = 61;
            this.bbiNewProject.Name = "bbiNewProject";
            // 
            // bbiOpenProject
            // 
            this.bbiOpenProject.Caption = "open proj";
            this.bbiOpenProject.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiOpenProject.Hint = "¢íïéãìá Ýñãïõ";
            this.bbiOpenProject.Id = 10;
            this.bbiOpenProject.ImageOptions.DisabledImageIndex = 62;
            this.bbiOpenProject.ImageOptions.ImageIndex = 63;
            this.bbiOpenProject.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control));
            this.bbiOpenProject.Name = "bbiOpenProject";
            // 
            // bbiProjects__mum
            // 
            this.bbiProjects__mum.Caption = "Projects";
            this.bbiProjects__mum.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiProjects__mum.Id = 186;
            this.bbiProjects__mum.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNewProject__mum),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiOpenProject__mum)});
            this.bbiProjects__mum.Name = "bbiProjects__mum";
            this.bbiProjects__mum.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiNewProject__mum
            // 
            this.bbiNewProject__mum.Caption = "New project";
            this.bbiNewProject__mum.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiNewProject__mum.Id = 188;
            this.bbiNewProject__mum.Name = "bbiNewProject__mum";
            // 
            // bbiOpenProject__mum
            // 
            this.bbiOpenProject__mum.Caption = "Open project";
            this.bbiOpenProject__mum.Id = 189;
            this.bbiOpenProject__mum.Name = "bbiOpenProject__mum";
            // 
            // bbiImport__Project
            // 
            this.bbiImport__Project.Caption = "Import project";
            this.bbiImport__Project.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiImport__Project.Id = 132;
            this.bbiImport__Project.Name = "bbiImport__Project";
            // 
            // bbiExport__Project
            // 
            this.bbiExport__Project.Caption = "Export project";
            this.bbiExport__Project.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiExport__Project.Id = 133;
            this.bbiExport__Project.Name = "bbiExport__Project";
            // 
            // bbiEdit__ProjectInfo
            // 
            this.bbiEdit__ProjectInfo.Caption = "Edit proj data";
            this.bbiEdit__ProjectInfo.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiEdit__ProjectInfo.Id = 97;
            this.bbiEdit__ProjectInfo.ImageOptions.DisabledImageIndex = 16;
            this.bbiEdit__ProjectInfo.ImageOptions.ImageIndex = 17;
            this.bbiEdit__ProjectInfo.Name = "bbiEdit__ProjectInfo";
            // 
            // bbiDeleteX__Project
            // 
            this.bbiDeleteX__Project.Caption = "delete proj";
            this.bbiDeleteX__Project.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiDeleteX__Project.Id = 95;
            this.bbiDeleteX__Project.ImageOptions.DisabledImageIndex = 46;
            this.bbiDeleteX__Project.ImageOptions.ImageIndex = 47;
            this.bbiDeleteX__Project.Name = "bbiDeleteX__Project";
            // 
            // bbiRefresh__Project
            // 
            this.bbiRefresh__Project.Caption = "Refresh";
            this.bbiRefresh__Project.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiRefresh__Project.Id = 127;
            this.bbiRefresh__Project.Name = "bbiRefresh__Project";
            // 
            // bbiFolderDrawing__DrawingsManagement
            // 
            this.bbiFolderDrawing__DrawingsManagement.Caption = "Drngs";
            this.bbiFolderDrawing__DrawingsManagement.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiFolderDrawing__DrawingsManagement.Hint = "Drngs";
            this.bbiFolderDrawing__DrawingsManagement.Id = 107;
            this.bbiFolderDrawing__DrawingsManagement.Name = "bbiFolderDrawing__DrawingsManagement";
            // 
            // bbiList__MeasurementCategs
            // 
            this.bbiList__MeasurementCategs.Caption = "Msrmnt Categs";
            this.bbiList__MeasurementCategs.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiList__MeasurementCategs.Hint = "Êáôçãïñßåò ìåôñÞóåùí";
            this.bbiList__MeasurementCategs.Id = 34;
            this.bbiList__MeasurementCategs.ImageOptions.DisabledImageIndex = 29;
            this.bbiList__MeasurementCategs.ImageOptions.ImageIndex = 30;
            this.bbiList__MeasurementCategs.Name = "bbiList__MeasurementCategs";
            // 
            // bbiProjectMeasurementParameters
            // 
            this.bbiProjectMeasurementParameters.Caption = "Proj Msrmnt Params";
            this.bbiProjectMeasurementParameters.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiProjectMeasurementParameters.Id = 88;
            this.bbiProjectMeasurementParameters.ImageOptions.DisabledImageIndex = 89;
            this.bbiProjectMeasurementParameters.ImageOptions.ImageIndex = 88;
            this.bbiProjectMeasurementParameters.Name = "bbiProjectMeasurementParameters";
            // 
            // bbiCalculate
            // 
            this.bbiCalculate.Caption = "Recalc";
            this.bbiCalculate.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiCalculate.Hint = "Åðáíõðïëïãéóìüò";
            this.bbiCalculate.Id = 93;
            this.bbiCalculate.ImageOptions.DisabledImageIndex = 27;
            this.bbiCalculate.ImageOptions.ImageIndex = 28;
            this.bbiCalculate.Name = "bbiCalculate";
            // 
            // bbiCalculate__Modules
            // 
            this.bbiCalculate__Modules.Caption = "Recalc";
            this.bbiCalculate__Modules.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiCalculate__Modules.Id = 178;
            this.bbiCalculate__Modules.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRecalc2d),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRecalcRebars)});
            this.bbiCalculate__Modules.Name = "bbiCalculate__Modules";
            this.bbiCalculate__Modules.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiRecalc2d
            // 
            this.bbiRecalc2d.Caption = "Recalc 2d";
            this.bbiRecalc2d.Id = 179;
            this.bbiRecalc2d.Name = "bbiRecalc2d";
            // 
            // bbiRecalcRebars
            // 
            this.bbiRecalcRebars.Caption = "Recalc rebars";
            this.bbiRecalcRebars.Id = 180;
            this.bbiRecalcRebars.Name = "bbiRecalcRebars";
            // 
            // bbiWBSEdit
            // 
            this.bbiWBSEdit.Caption = "WBS";
            this.bbiWBSEdit.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiWBSEdit.Hint = "Ðñïûðïëïãéóìüò";
            this.bbiWBSEdit.Id = 67;
            this.bbiWBSEdit.ImageOptions.ImageIndex = 71;
            this.bbiWBSEdit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.B | System.Windows.Forms.Keys.Control));
            this.bbiWBSEdit.Name = "bbiWBSEdit";
            // 
            // bbiTreeview__MuMWBS
            // 
            this.bbiTreeview__MuMWBS.Caption = "WBS";
            this.bbiTreeview__MuMWBS.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiTreeview__MuMWBS.Hint = "WBS";
            this.bbiTreeview__MuMWBS.Id = 170;
            this.bbiTreeview__MuMWBS.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiWBSEdit__MuM),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiImport__MuMWBS, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRefresh__MuMWBS)});
            this.bbiTreeview__MuMWBS.Name = "bbiTreeview__MuMWBS";
            this.bbiTreeview__MuMWBS.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiWBSEdit__MuM
            // 
            this.bbiWBSEdit__MuM.Caption = "WBS";
            this.bbiWBSEdit__MuM.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiWBSEdit__MuM.Id = 173;
            this.bbiWBSEdit__MuM.Name = "bbiWBSEdit__MuM";
            // 
            // bbiImport__MuMWBS
            // 
            this.bbiImport__MuMWBS.Caption = "Import quotation";
            this.bbiImport__MuMWBS.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiImport__MuMWBS.Id = 171;
            this.bbiImport__MuMWBS.Name = "bbiImport__MuMWBS";
            // 
            // bbiRefresh__MuMWBS
            // 
            this.bbiRefresh__MuMWBS.Caption = "Update quotation";
            this.bbiRefresh__MuMWBS.CategoryGuid = new System.Guid("fda82691-18ba-48a9-9866-d2c1b87a29e8");
            this.bbiRefresh__MuMWBS.Id = 172;
            this.bbiRefresh__MuMWBS.Name = "bbiRefresh__MuMWBS";
            // 
            // bbiLibrary
            // 
            this.bbiLibrary.Caption = "Library";
            this.bbiLibrary.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibrary.Hint = "Library";
            this.bbiLibrary.Id = 123;
            this.bbiLibrary.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLIBMeasurementsParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLIBMeasurements),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUnitAliases),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibShapes),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRebarSizes),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRebarData),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTablesSpec),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibraryOperations, true)});
            this.bbiLibrary.Name = "bbiLibrary";
            this.bbiLibrary.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiLIBMeasurementsParams
            // 
            this.bbiLIBMeasurementsParams.Caption = "ÐáñÜìåôñïé âéâëéïèÞêçò";
            this.bbiLIBMeasurementsParams.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLIBMeasurementsParams.Id = 90;
            this.bbiLIBMeasurementsParams.Name = "bbiLIBMeasurementsParams";
            // 
            // bbiLIBMeasurements
            // 
            this.bbiLIBMeasurements.Caption = "ÅéäéêÝò ìåôñÞóåéò";
            this.bbiLIBMeasurements.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLIBMeasurements.Id = 91;
            this.bbiLIBMeasurements.Name = "bbiLIBMeasurements";
            // 
            // bbiUnitAliases
            // 
            this.bbiUnitAliases.Caption = "Unit aliases";
            this.bbiUnitAliases.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiUnitAliases.Id = 154;
            this.bbiUnitAliases.Name = "bbiUnitAliases";
            // 
            // bbiLibShapes
            // 
            this.bbiLibShapes.Caption = "Library shapes";
            this.bbiLibShapes.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibShapes.Id = 155;
            this.bbiLibShapes.Name = "bbiLibShapes";
            // 
            // bbiRebarSizes
            // 
            this.bbiRebarSizes.Caption = "Rebar sizes";
            this.bbiRebarSizes.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiRebarSizes.Id = 164;
            this.bbiRebarSizes.Name = "bbiRebarSizes";
            // 
            // bbiRebarData
            // 
            this.bbiRebarData.Caption = "Rebar data";
            this.bbiRebarData.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiRebarData.Id = 165;
            this.bbiRebarData.Name = "bbiRebarData";
            // 
            // bbiTablesSpec
            // 
            this.bbiTablesSpec.Caption = "Tables spec";
            this.bbiTablesSpec.Id = 185;
            this.bbiTablesSpec.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRebarTablesSpec),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMsrmnt2dTablesSpec)});
            this.bbiTablesSpec.Name = "bbiTablesSpec";
            // 
            // bbiRebarTablesSpec
            // 
            this.bbiRebarTablesSpec.Caption = "RebarTablesSpec";
            this.bbiRebarTablesSpec.Id = 168;
            this.bbiRebarTablesSpec.Name = "bbiRebarTablesSpec";
            // 
            // bbiMsrmnt2dTablesSpec
            // 
            this.bbiMsrmnt2dTablesSpec.Caption = "Msrmnt2d table spec";
            this.bbiMsrmnt2dTablesSpec.Id = 183;
            this.bbiMsrmnt2dTablesSpec.Name = "bbiMsrmnt2dTablesSpec";
            // 
            // bbiLibraryOperations
            // 
            this.bbiLibraryOperations.Caption = "Library Operations";
            this.bbiLibraryOperations.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibraryOperations.Id = 174;
            this.bbiLibraryOperations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibraryClear),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibraryExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibraryImport)});
            this.bbiLibraryOperations.Name = "bbiLibraryOperations";
            // 
            // bbiLibraryClear
            // 
            this.bbiLibraryClear.Caption = "Clear";
            this.bbiLibraryClear.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibraryClear.Id = 175;
            this.bbiLibraryClear.Name = "bbiLibraryClear";
            // 
            // bbiLibraryExport
            // 
            this.bbiLibraryExport.Caption = "Export";
            this.bbiLibraryExport.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibraryExport.Id = 176;
            this.bbiLibraryExport.Name = "bbiLibraryExport";
            // 
            // bbiLibraryImport
            // 
            this.bbiLibraryImport.Caption = "Import";
            this.bbiLibraryImport.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiLibraryImport.Id = 177;
            this.bbiLibraryImport.Name = "bbiLibraryImport";
            // 
            // bbiSettings
            // 
            this.bbiSettings.Caption = "Settings";
            this.bbiSettings.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiSettings.Id = 124;
            this.bbiSettings.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMeasurementDrngParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSpecifyDB, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUsers, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUserEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUserGroups),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSelectLanguage, true)});
            this.bbiSettings.Name = "bbiSettings";
            this.bbiSettings.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiMeasurementDrngParams
            // 
            this.bbiMeasurementDrngParams.Caption = "Measurement drawing params";
            this.bbiMeasurementDrngParams.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiMeasurementDrngParams.Id = 120;
            this.bbiMeasurementDrngParams.Name = "bbiMeasurementDrngParams";
            // 
            // bbiSpecifyDB
            // 
            this.bbiSpecifyDB.Caption = "Select db";
            this.bbiSpecifyDB.CategoryGuid = new System.Guid("969ac898-42ec-407a-9b38-50378364dc48");
            this.bbiSpecifyDB.Hint = "ÅðéëïãÞ ÂÜóçò ÄåäïìÝíùí";
            this.bbiSpecifyDB.Id = 100;
            this.bbiSpecifyDB.Name = "bbiSpecifyDB";
            // 
            // bbiUsers
            // 
            this.bbiUsers.Caption = "×ñÞóôåò";
            this.bbiUsers.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiUsers.Hint = "×ñÞóôåò";
            this.bbiUsers.Id = 98;
            this.bbiUsers.Name = "bbiUsers";
            // 
            // bbiUserEdit
            // 
            this.bbiUserEdit.Caption = "Ôñïðïðïßçóç óôïé÷åßùí ÷ñÞóôç";
            this.bbiUserEdit.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiUserEdit.Hint = "Ôñïðïðïßçóç óôïé÷åßùí ÷ñÞóôç";
            this.bbiUserEdit.Id = 99;
            this.bbiUserEdit.Name = "bbiUserEdit";
            // 
            // bbiUserGroups
            // 
            this.bbiUserGroups.Caption = "User groups";
            this.bbiUserGroups.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiUserGroups.Id = 152;
            this.bbiUserGroups.Name = "bbiUserGroups";
            // 
            // bbiSelectLanguage
            // 
            this.bbiSelectLanguage.Caption = "Select language";
            this.bbiSelectLanguage.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiSelectLanguage.Id = 121;
            this.bbiSelectLanguage.Name = "bbiSelectLanguage";
            // 
            // bbiHelp__HelpAbout
            // 
            this.bbiHelp__HelpAbout.Caption = "Help";
            this.bbiHelp__HelpAbout.CategoryGuid = new System.Guid("969ac898-42ec-407a-9b38-50378364dc48");
            this.bbiHelp__HelpAbout.Id = 122;
            this.bbiHelp__HelpAbout.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiHelp),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiManual),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportExnLog, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAbout, true)});
            this.bbiHelp__HelpAbout.Name = "bbiHelp__HelpAbout";
            this.bbiHelp__HelpAbout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiHelp
            // 
            this.bbiHelp.Caption = "ÂïÞèåéá";
            this.bbiHelp.CategoryGuid = new System.Guid("969ac898-42ec-407a-9b38-50378364dc48");
            this.bbiHelp.Id = 76;
            this.bbiHelp.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F1);
            this.bbiHelp.Name = "bbiHelp";
            this.bbiHelp.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiManual
            // 
            this.bbiManual.Caption = "Manual";
            this.bbiManual.Id = 153;
            this.bbiManual.Name = "bbiManual";
            // 
            // bbiExportExnLog
            // 
            this.bbiExportExnLog.Caption = "Export events log";
            this.bbiExportExnLog.CategoryGuid = new System.Guid("f9e4f062-0a5c-4a2e-8027-4bd66d39fc60");
            this.bbiExportExnLog.Id = 128;
            this.bbiExportExnLog.Name = "bbiExportExnLog";
            // 
            // bbiAbout
            // 
            this.bbiAbout.Caption = "Ðëçñïöïñßåò ãéá ôï ExtrAXION";
            this.bbiAbout.CategoryGuid = new System.Guid("969ac898-42ec-407a-9b38-50378364dc48");
            this.bbiAbout.Id = 77;
            this.bbiAbout.Name = "bbiAbout";
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "Exit";
            this.bbiExit.CategoryGuid = new System.Guid("969ac898-42ec-407a-9b38-50378364dc48");
            this.bbiExit.Hint = "ÁðïèÞêåõóç Ýñãïõ";
            this.bbiExit.Id = 13;
            this.bbiExit.ImageOptions.DisabledImageIndex = 10;
            this.bbiExit.ImageOptions.ImageIndex = 11;
            this.bbiExit.Name = "bbiExit";
            // 
            // bbiTest
            // 
            this.bbiTest.Caption = "test";
            this.bbiTest.Id = 68;
            this.bbiTest.Name = "bbiTest";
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
            this.barDockControlTop.Manager = this.bmProject;
            this.barDockControlTop.Size = new System.Drawing.Size(1215, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 623);
            this.barDockControlBottom.Manager = this.bmProject;
            this.barDockControlBottom.Size = new System.Drawing.Size(1215, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmProject;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 574);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1215, 49);
            this.barDockControlRight.Manager = this.bmProject;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 574);
            // 
            // bbiAddRebarTableSpec
            // 
            this.bbiAddRebarTableSpec.Caption = "Add rebar table spec";
            this.bbiAddRebarTableSpec.Id = 169;
            this.bbiAddRebarTableSpec.Name = "bbiAddRebarTableSpec";
            // 
            // bbiAddMsrmnt2dTableSpec
            // 
            this.bbiAddMsrmnt2dTableSpec.Caption = "Add msrmnt2d table";
            this.bbiAddMsrmnt2dTableSpec.Id = 184;
            this.bbiAddMsrmnt2dTableSpec.Name = "bbiAddMsrmnt2dTableSpec";
            // 
            // repositoryItemZoomTrackBar2
            // 
            this.repositoryItemZoomTrackBar2.Maximum = 200;
            this.repositoryItemZoomTrackBar2.Middle = 102;
            this.repositoryItemZoomTrackBar2.Minimum = 5;
            this.repositoryItemZoomTrackBar2.Name = "repositoryItemZoomTrackBar2";
            // 
            // xtDrawings
            // 
            this.xtDrawings.AppearancePage.PageClient.BackColor = System.Drawing.Color.Transparent;
            this.xtDrawings.AppearancePage.PageClient.Options.UseBackColor = true;
            this.xtDrawings.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageHeader;
            this.xtDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtDrawings.Location = new System.Drawing.Point(0, 49);
            this.xtDrawings.Name = "xtDrawings";
            this.xtDrawings.SelectedTabPage = this.xtpSplash;
            this.xtDrawings.Size = new System.Drawing.Size(1215, 574);
            this.xtDrawings.TabIndex = 7;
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
            this.xtpSplash.Size = new System.Drawing.Size(1209, 546);
            this.xtpSplash.Text = "xtpSplash";
            // 
            // peBackgroundImage
            // 
            this.peBackgroundImage.Cursor = System.Windows.Forms.Cursors.Default;
            this.peBackgroundImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peBackgroundImage.Location = new System.Drawing.Point(0, 0);
            this.peBackgroundImage.MenuManager = this.bmProject;
            this.peBackgroundImage.Name = "peBackgroundImage";
            this.peBackgroundImage.Properties.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.peBackgroundImage.Properties.Appearance.Options.UseBackColor = true;
            this.peBackgroundImage.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.peBackgroundImage.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.peBackgroundImage.Properties.PictureAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.peBackgroundImage.Properties.ReadOnly = true;
            this.peBackgroundImage.Properties.ShowMenu = false;
            this.peBackgroundImage.Size = new System.Drawing.Size(1209, 546);
            this.peBackgroundImage.TabIndex = 0;
            // 
            // ExnMainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1215, 646);
            this.Controls.Add(this.xtDrawings);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(100, 100);
            this.LookAndFeel.SkinName = "DevExpress Style";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "ExnMainFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ExtrAXION";
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
            this.xtDrawings.ResumeLayout(false);
            this.xtpSplash.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.peBackgroundImage.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar repositoryItemZoomTrackBar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit1;
        public DevExpress.XtraBars.BarManager bmProject;
        public DevExpress.XtraBars.Bar bar3;
        protected DevExpress.XtraTab.XtraTabPage xtpSplash;
        private DevExpress.XtraEditors.PictureEdit peBackgroundImage;
        protected XtraTab.toXtraTab xtDrawings;
        public DevExpress.XtraBars.BarButtonItem bbiOpenProject;
        public DevExpress.XtraBars.BarButtonItem bbiNewProject;
        public DevExpress.XtraBars.BarSubItem bbiProjects__mum;
        public DevExpress.XtraBars.BarSubItem bbiNewProject__mum;
        public DevExpress.XtraBars.BarButtonItem bbiSpecifyDB;
        public DevExpress.XtraBars.BarButtonItem bbiExit;
        public DevExpress.XtraBars.BarButtonItem bbiList__MeasurementCategs;
        public DevExpress.XtraBars.BarButtonItem bbiWBSEdit;
        public DevExpress.XtraBars.BarButtonItem bbiHelp;
        public DevExpress.XtraBars.BarButtonItem bbiAbout;
        public DevExpress.XtraBars.BarButtonItem bbiProjectMeasurementParameters;
        public DevExpress.XtraBars.BarButtonItem bbiLIBMeasurementsParams;
        public DevExpress.XtraBars.BarButtonItem bbiLIBMeasurements;
        public DevExpress.XtraBars.BarButtonItem bbiCalculate;
        public DevExpress.XtraBars.BarButtonItem bbiEdit__ProjectInfo;
        public DevExpress.XtraBars.BarButtonItem bbiDeleteX__Project;
        public DevExpress.XtraBars.BarButtonItem bbiUsers;
        public DevExpress.XtraBars.BarButtonItem bbiUserEdit;
        public DevExpress.XtraBars.BarButtonItem bbiFolderDrawing__DrawingsManagement;
        public DevExpress.XtraBars.BarButtonItem bbiMeasurementDrngParams;
        public DevExpress.XtraBars.BarButtonItem bbiSelectLanguage;
        public DevExpress.XtraBars.BarSubItem bbiHelp__HelpAbout;
        public DevExpress.XtraBars.BarSubItem bbiLibrary;
        public DevExpress.XtraBars.BarSubItem bbiSettings;
        public DevExpress.XtraBars.BarButtonItem bbiRefresh__Project;
        public DevExpress.XtraBars.BarButtonItem bbiExportExnLog;
        public DevExpress.XtraBars.BarButtonItem bbiImport__Project;
        public DevExpress.XtraBars.BarButtonItem bbiExport__Project;
        public DevExpress.XtraBars.BarButtonItem bbiUserGroups;
        public DevExpress.XtraBars.BarButtonItem bbiManual;
        public DevExpress.XtraBars.BarButtonItem bbiUnitAliases;
        public DevExpress.XtraBars.BarButtonItem bbiLibShapes;
        public DevExpress.XtraBars.BarButtonItem bbiRebarSizes;
        public DevExpress.XtraBars.BarButtonItem bbiRebarData;
        public DevExpress.XtraBars.BarSubItem bbiRebarTablesSpec;
        public DevExpress.XtraBars.BarButtonItem bbiAddRebarTableSpec;
        public DevExpress.XtraBars.BarButtonItem bbiTest;
        public DevExpress.XtraBars.BarSubItem bbiTreeview__MuMWBS;
        public DevExpress.XtraBars.BarButtonItem bbiImport__MuMWBS;
        public DevExpress.XtraBars.BarButtonItem bbiRefresh__MuMWBS;
        public DevExpress.XtraBars.BarButtonItem bbiWBSEdit__MuM;
        public DevExpress.XtraBars.BarSubItem bbiLibraryOperations;
        public DevExpress.XtraBars.BarButtonItem bbiLibraryClear;
        public DevExpress.XtraBars.BarButtonItem bbiLibraryExport;
        public DevExpress.XtraBars.BarButtonItem bbiLibraryImport;
        public DevExpress.XtraBars.BarSubItem bbiCalculate__Modules;
        public DevExpress.XtraBars.BarButtonItem bbiRecalc2d;
        public DevExpress.XtraBars.BarButtonItem bbiRecalcRebars;
        public DevExpress.XtraBars.BarSubItem bbiMsrmnt2dTablesSpec;
        public DevExpress.XtraBars.BarButtonItem bbiAddMsrmnt2dTableSpec;
        public DevExpress.XtraBars.BarSubItem bbiTablesSpec;
        public DevExpress.XtraBars.BarSubItem bbiOpenProject__mum;
    }
}
