using System.Windows.Forms;
using System;
namespace ObroRel {
    public class MeasurementDrngParamsFrm : ILVSLib.ilFormDialog {
        private DevExpress.XtraBars.BarManager bmParams;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiReset;

        private DevExpress.XtraTab.XtraTabControl xtcParams;
        private DevExpress.XtraTab.XtraTabPage xtpDrawingParams;
        private DevExpress.XtraTab.XtraTabPage xtpTemplateParams;
        private DevExpress.XtraVerticalGrid.PropertyGridControl pgcmpp;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riColorEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riBoolean;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crGeneral;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erAreaSegmentsColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erDimensionsColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erThumbnailFiguresColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erMeasurementsColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erThumbnailBackgroundFiguresColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erThumbnailBackgroundFillColor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erTextHeight;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erMeasuremntsTableColumnWidths;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erWPsTableColumnWidths;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erScaleLineWidth;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erArrowSize;
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crExportToXLS;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erXLSImageHeight;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crMeasurementTypes;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erCount;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erLength;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erArea;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erVolume;
        private DevExpress.XtraVerticalGrid.PropertyDescriptionControl propertyDescriptionControl1;
        private DevExpress.XtraVerticalGrid.PropertyDescriptionControl propertyDescriptionControl2;
        private DevExpress.XtraVerticalGrid.PropertyGridControl pgcDrawingParams;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riColorEditMsrmnt;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crCursor;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erPickSize;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erAxisSize;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erCursorPickColor;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erCursorAxisColor;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riAxisSize;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riPickSize;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crMsrmntsGeneral;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erPolarTrackAngle;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erUnitsType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riUnitsType;
        private DevExpress.XtraTab.XtraTabPage xtpMeasurementParams;
        private DevExpress.XtraVerticalGrid.PropertyGridControl pgcMeasurementParams;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crLineWeight;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erLineWeight;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crRebar;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erRebarCodeFormat;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riLineWeights;

        private TemplateParams m_SaveTemplateParams = null;
        private MeasurementSettings m_SaveMeasurementSettings = null;

        public MeasurementDrngParamsFrm(Guid operationId, TemplateParams Obj, bool templateParamsOnly) : base(operationId) {
            InitializeComponent();
            if (Obj == null) return;

            PrepareControls(bmParams, null, null, false);

            pgcmpp.SelectedObject = Obj;
            m_SaveTemplateParams = new TemplateParams();
            m_SaveTemplateParams.CopyFrom(Obj);
            pgcDrawingParams.SelectedObject = MeasurementSettings.MsrmntSettings;
            pgcMeasurementParams.SelectedObject = MeasurementSettings.MsrmntSettings;
            m_SaveMeasurementSettings = new MeasurementSettings();
            m_SaveMeasurementSettings.CopyFrom(MeasurementSettings.MsrmntSettings);

            if (templateParamsOnly) {
                xtpDrawingParams.PageVisible = false;
                xtpMeasurementParams.PageVisible = false;
            }
            AdjustStandardButtonsPositions(true, true);
            MeasurementSettings.SkipCheck = false;
            foreach (DevExpress.XtraEditors.Controls.ImageComboBoxItem Itm in this.riUnitsType.Items)
                Itm.Description = ILVSLib.ilLIB.UnitTypes[ILVSLib.ilLIB.o2i(Itm.Value, 0) - 2];
            propertyDescriptionControl1.AutoHeight = true;
            propertyDescriptionControl2.AutoHeight = true;
        }

        public override void ExportFormToXLS(string XLSFilename) { ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, bmParams); }

        private void MeasurementDrngParamsFrm_Load(object sender, EventArgs e) {
            MeasurementSettings.BuildLineWeights(riLineWeights);
        }

        private void MeasurementDrngParamsFrm_FormClosing(object sender, FormClosingEventArgs e) {
            pgcmpp.PostEditor();
            MeasurementSettings.SkipCheck = true;
            if (DialogResult == DialogResult.Cancel) {
                TemplateParams TP = pgcmpp.SelectedObject as TemplateParams;
                if (TP != null) TP.CopyFrom(m_SaveTemplateParams);
                if (m_SaveMeasurementSettings != null) MeasurementSettings.MsrmntSettings.CopyFrom(m_SaveMeasurementSettings);
            } else {
                MeasurementSettings.MsrmntSettings.Save();
                HostServices.Notifications.NotificationsManager.SendNotification(
                    new HostServices.SheetNotificationMessage(
                        HostServices.DrawingNotificationCode.MeasurementsSettingsChanged, Guid.Empty, null));
            }
        }

        private void bbiGetDefaults_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (xtcParams.SelectedTabPage == xtpTemplateParams) {
                TemplateParams TP = pgcmpp.SelectedObject as TemplateParams;
                if (TP != null) {
                    pgcmpp.PostEditor();
                    pgcmpp.CloseEditor();
                    TP.SetDefaults();
                    pgcmpp.Refresh();
                }
            } else {
                pgcDrawingParams.PostEditor();
                pgcDrawingParams.CloseEditor();
                pgcMeasurementParams.PostEditor();
                pgcMeasurementParams.CloseEditor();
                MeasurementSettings.ResetMeasurementSettings();
                pgcDrawingParams.Refresh();
                pgcMeasurementParams.Refresh();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.bmParams = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiReset = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.xtcParams = new DevExpress.XtraTab.XtraTabControl();
            this.xtpDrawingParams = new DevExpress.XtraTab.XtraTabPage();
            this.propertyDescriptionControl2 = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.pgcDrawingParams = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.riColorEditMsrmnt = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.riAxisSize = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.riPickSize = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.riUnitsType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.crMsrmntsGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erUnitsType = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erPolarTrackAngle = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.crCursor = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erPickSize = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erAxisSize = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erCursorPickColor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erCursorAxisColor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.xtpTemplateParams = new DevExpress.XtraTab.XtraTabPage();
            this.pgcmpp = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.riColorEdit = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.riBoolean = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erAreaSegmentsColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erDimensionsColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erThumbnailFiguresColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erMeasurementsColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erThumbnailBackgroundFiguresColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erThumbnailBackgroundFillColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erTextHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erMeasuremntsTableColumnWidths = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erWPsTableColumnWidths = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erScaleLineWidth = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erArrowSize = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.crExportToXLS = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erXLSImageHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.crMeasurementTypes = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erCount = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erLength = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erArea = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erVolume = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.propertyDescriptionControl1 = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.xtpMeasurementParams = new DevExpress.XtraTab.XtraTabPage();
            this.pgcMeasurementParams = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.riLineWeights = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.crLineWeight = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erLineWeight = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.crRebar = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erRebarCodeFormat = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcParams)).BeginInit();
            this.xtcParams.SuspendLayout();
            this.xtpDrawingParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgcDrawingParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColorEditMsrmnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riAxisSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riPickSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUnitsType)).BeginInit();
            this.xtpTemplateParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgcmpp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riBoolean)).BeginInit();
            this.xtpMeasurementParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgcMeasurementParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLineWeights)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 520);
            this.pcDialog.Size = new System.Drawing.Size(421, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(-59, 14);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(40, 14);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmParams
            // 
            this.bmParams.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmParams.DockControls.Add(this.barDockControlTop);
            this.bmParams.DockControls.Add(this.barDockControlBottom);
            this.bmParams.DockControls.Add(this.barDockControlLeft);
            this.bmParams.DockControls.Add(this.barDockControlRight);
            this.bmParams.Form = this;
            this.bmParams.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiReset});
            this.bmParams.MainMenu = this.bar2;
            this.bmParams.MaxItemId = 3;
            this.bmParams.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiReset, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.RotateWhenVertical = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiReset
            // 
            this.bbiReset.Caption = "Defaults";
            this.bbiReset.Id = 0;
            this.bbiReset.Name = "bbiReset";
            this.bbiReset.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiGetDefaults_ItemClick);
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
            this.barDockControlTop.Manager = this.bmParams;
            this.barDockControlTop.Size = new System.Drawing.Size(421, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 563);
            this.barDockControlBottom.Manager = this.bmParams;
            this.barDockControlBottom.Size = new System.Drawing.Size(421, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmParams;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 514);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(421, 49);
            this.barDockControlRight.Manager = this.bmParams;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 514);
            // 
            // xtcParams
            // 
            this.xtcParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcParams.Location = new System.Drawing.Point(0, 49);
            this.xtcParams.Name = "xtcParams";
            this.xtcParams.SelectedTabPage = this.xtpDrawingParams;
            this.xtcParams.Size = new System.Drawing.Size(421, 471);
            this.xtcParams.TabIndex = 11;
            this.xtcParams.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpDrawingParams,
            this.xtpTemplateParams,
            this.xtpMeasurementParams});
            // 
            // xtpDrawingParams
            // 
            this.xtpDrawingParams.Controls.Add(this.propertyDescriptionControl2);
            this.xtpDrawingParams.Controls.Add(this.pgcDrawingParams);
            this.xtpDrawingParams.Name = "xtpDrawingParams";
            this.xtpDrawingParams.Size = new System.Drawing.Size(415, 443);
            this.xtpDrawingParams.Text = "Drawing parameters";
            // 
            // propertyDescriptionControl2
            // 
            this.propertyDescriptionControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyDescriptionControl2.Location = new System.Drawing.Point(0, 392);
            this.propertyDescriptionControl2.Name = "propertyDescriptionControl2";
            this.propertyDescriptionControl2.PropertyGrid = this.pgcDrawingParams;
            this.propertyDescriptionControl2.Size = new System.Drawing.Size(415, 51);
            this.propertyDescriptionControl2.TabIndex = 9;
            this.propertyDescriptionControl2.TabStop = false;
            // 
            // pgcDrawingParams
            // 
            this.pgcDrawingParams.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pgcDrawingParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgcDrawingParams.Location = new System.Drawing.Point(0, 0);
            this.pgcDrawingParams.Name = "pgcDrawingParams";
            this.pgcDrawingParams.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgcDrawingParams.RecordWidth = 81;
            this.pgcDrawingParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riColorEditMsrmnt,
            this.riAxisSize,
            this.riPickSize,
            this.riUnitsType});
            this.pgcDrawingParams.RowHeaderWidth = 119;
            this.pgcDrawingParams.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crMsrmntsGeneral,
            this.crCursor});
            this.pgcDrawingParams.Size = new System.Drawing.Size(415, 443);
            this.pgcDrawingParams.TabIndex = 0;
            // 
            // riColorEditMsrmnt
            // 
            this.riColorEditMsrmnt.AutoHeight = false;
            this.riColorEditMsrmnt.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riColorEditMsrmnt.Name = "riColorEditMsrmnt";
            // 
            // riAxisSize
            // 
            this.riAxisSize.AutoHeight = false;
            this.riAxisSize.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riAxisSize.Mask.EditMask = "d";
            this.riAxisSize.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.riAxisSize.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.riAxisSize.Name = "riAxisSize";
            // 
            // riPickSize
            // 
            this.riPickSize.AutoHeight = false;
            this.riPickSize.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riPickSize.Mask.EditMask = "d";
            this.riPickSize.MaxValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.riPickSize.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.riPickSize.Name = "riPickSize";
            // 
            // riUnitsType
            // 
            this.riUnitsType.AutoHeight = false;
            this.riUnitsType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riUnitsType.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Metric (Decimal)", 2, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("US Engineering", 3, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("US Architectural", 4, -1)});
            this.riUnitsType.Name = "riUnitsType";
            // 
            // crMsrmntsGeneral
            // 
            this.crMsrmntsGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erUnitsType,
            this.erPolarTrackAngle});
            this.crMsrmntsGeneral.Name = "crMsrmntsGeneral";
            this.crMsrmntsGeneral.Properties.Caption = "General";
            // 
            // erUnitsType
            // 
            this.erUnitsType.Height = 18;
            this.erUnitsType.IsChildRowsLoaded = true;
            this.erUnitsType.Name = "erUnitsType";
            this.erUnitsType.Properties.Caption = "Units type";
            this.erUnitsType.Properties.FieldName = "UnitsType";
            this.erUnitsType.Properties.RowEdit = this.riUnitsType;
            // 
            // erPolarTrackAngle
            // 
            this.erPolarTrackAngle.Height = 16;
            this.erPolarTrackAngle.IsChildRowsLoaded = true;
            this.erPolarTrackAngle.Name = "erPolarTrackAngle";
            this.erPolarTrackAngle.Properties.Caption = "Polar track angle";
            this.erPolarTrackAngle.Properties.FieldName = "PolarTrackAngle";
            // 
            // crCursor
            // 
            this.crCursor.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erPickSize,
            this.erAxisSize,
            this.erCursorPickColor,
            this.erCursorAxisColor});
            this.crCursor.Height = 17;
            this.crCursor.Name = "crCursor";
            this.crCursor.Properties.Caption = "Cursor";
            // 
            // erPickSize
            // 
            this.erPickSize.Height = 16;
            this.erPickSize.IsChildRowsLoaded = true;
            this.erPickSize.Name = "erPickSize";
            this.erPickSize.Properties.Caption = "Pick size";
            this.erPickSize.Properties.FieldName = "PickSize";
            this.erPickSize.Properties.RowEdit = this.riPickSize;
            // 
            // erAxisSize
            // 
            this.erAxisSize.Height = 16;
            this.erAxisSize.IsChildRowsLoaded = true;
            this.erAxisSize.Name = "erAxisSize";
            this.erAxisSize.Properties.Caption = "Axis size";
            this.erAxisSize.Properties.FieldName = "AxisSize";
            this.erAxisSize.Properties.RowEdit = this.riAxisSize;
            // 
            // erCursorPickColor
            // 
            this.erCursorPickColor.Height = 16;
            this.erCursorPickColor.IsChildRowsLoaded = true;
            this.erCursorPickColor.Name = "erCursorPickColor";
            this.erCursorPickColor.Properties.Caption = "Cursor pick color";
            this.erCursorPickColor.Properties.FieldName = "CursorPickColor";
            this.erCursorPickColor.Properties.RowEdit = this.riColorEditMsrmnt;
            // 
            // erCursorAxisColor
            // 
            this.erCursorAxisColor.Height = 18;
            this.erCursorAxisColor.IsChildRowsLoaded = true;
            this.erCursorAxisColor.Name = "erCursorAxisColor";
            this.erCursorAxisColor.Properties.Caption = "Cursor axis color";
            this.erCursorAxisColor.Properties.FieldName = "CursorAxisColor";
            this.erCursorAxisColor.Properties.RowEdit = this.riColorEditMsrmnt;
            // 
            // xtpTemplateParams
            // 
            this.xtpTemplateParams.Controls.Add(this.pgcmpp);
            this.xtpTemplateParams.Controls.Add(this.propertyDescriptionControl1);
            this.xtpTemplateParams.Name = "xtpTemplateParams";
            this.xtpTemplateParams.Size = new System.Drawing.Size(415, 443);
            this.xtpTemplateParams.Text = "Analysis parameters";
            // 
            // pgcmpp
            // 
            this.pgcmpp.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.pgcmpp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgcmpp.Location = new System.Drawing.Point(0, 0);
            this.pgcmpp.Name = "pgcmpp";
            this.pgcmpp.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgcmpp.RecordWidth = 72;
            this.pgcmpp.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riColorEdit,
            this.riBoolean});
            this.pgcmpp.RowHeaderWidth = 128;
            this.pgcmpp.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral,
            this.crExportToXLS,
            this.crMeasurementTypes});
            this.pgcmpp.Size = new System.Drawing.Size(415, 392);
            this.pgcmpp.TabIndex = 7;
            // 
            // riColorEdit
            // 
            this.riColorEdit.AutoHeight = false;
            this.riColorEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riColorEdit.Name = "riColorEdit";
            // 
            // riBoolean
            // 
            this.riBoolean.AutoHeight = false;
            this.riBoolean.Name = "riBoolean";
            // 
            // crGeneral
            // 
            this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erAreaSegmentsColor,
            this.erDimensionsColor,
            this.erThumbnailFiguresColor,
            this.erMeasurementsColor,
            this.erThumbnailBackgroundFiguresColor,
            this.erThumbnailBackgroundFillColor,
            this.erTextHeight,
            this.erMeasuremntsTableColumnWidths,
            this.erWPsTableColumnWidths,
            this.erScaleLineWidth,
            this.erArrowSize});
            this.crGeneral.Name = "crGeneral";
            this.crGeneral.Properties.Caption = "General";
            // 
            // erAreaSegmentsColor
            // 
            this.erAreaSegmentsColor.Name = "erAreaSegmentsColor";
            this.erAreaSegmentsColor.Properties.Caption = "AreaSegmentsColor";
            this.erAreaSegmentsColor.Properties.FieldName = "AreaSegmentsColor";
            this.erAreaSegmentsColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erDimensionsColor
            // 
            this.erDimensionsColor.Height = 18;
            this.erDimensionsColor.Name = "erDimensionsColor";
            this.erDimensionsColor.Properties.Caption = "DimensionsColor";
            this.erDimensionsColor.Properties.FieldName = "DimensionsColor";
            this.erDimensionsColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erThumbnailFiguresColor
            // 
            this.erThumbnailFiguresColor.Name = "erThumbnailFiguresColor";
            this.erThumbnailFiguresColor.Properties.Caption = "ThumbnailFiguresColor";
            this.erThumbnailFiguresColor.Properties.FieldName = "ThumbnailFiguresColor";
            this.erThumbnailFiguresColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erMeasurementsColor
            // 
            this.erMeasurementsColor.Name = "erMeasurementsColor";
            this.erMeasurementsColor.Properties.Caption = "MeasurementsColor";
            this.erMeasurementsColor.Properties.FieldName = "MeasurementsColor";
            this.erMeasurementsColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erThumbnailBackgroundFiguresColor
            // 
            this.erThumbnailBackgroundFiguresColor.Name = "erThumbnailBackgroundFiguresColor";
            this.erThumbnailBackgroundFiguresColor.Properties.Caption = "ThumbnailBackgroundFiguresColor";
            this.erThumbnailBackgroundFiguresColor.Properties.FieldName = "ThumbnailBackgroundFiguresColor";
            this.erThumbnailBackgroundFiguresColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erThumbnailBackgroundFillColor
            // 
            this.erThumbnailBackgroundFillColor.Height = 19;
            this.erThumbnailBackgroundFillColor.Name = "erThumbnailBackgroundFillColor";
            this.erThumbnailBackgroundFillColor.Properties.Caption = "ThumbnailBackgroundFillColor";
            this.erThumbnailBackgroundFillColor.Properties.FieldName = "ThumbnailBackgroundFillColor";
            this.erThumbnailBackgroundFillColor.Properties.RowEdit = this.riColorEdit;
            // 
            // erTextHeight
            // 
            this.erTextHeight.Height = 17;
            this.erTextHeight.Name = "erTextHeight";
            this.erTextHeight.Properties.Caption = "TextHeight (mm)";
            this.erTextHeight.Properties.FieldName = "TextHeight";
            // 
            // erMeasuremntsTableColumnWidths
            // 
            this.erMeasuremntsTableColumnWidths.Height = 16;
            this.erMeasuremntsTableColumnWidths.Name = "erMeasuremntsTableColumnWidths";
            this.erMeasuremntsTableColumnWidths.Properties.Caption = "Measuremnts Table Column Widths";
            this.erMeasuremntsTableColumnWidths.Properties.FieldName = "MeasuremntsTableColumnWidths";
            // 
            // erWPsTableColumnWidths
            // 
            this.erWPsTableColumnWidths.Height = 17;
            this.erWPsTableColumnWidths.Name = "erWPsTableColumnWidths";
            this.erWPsTableColumnWidths.Properties.Caption = "WPs Table Column Widths";
            this.erWPsTableColumnWidths.Properties.FieldName = "WPsTableColumnWidths";
            // 
            // erScaleLineWidth
            // 
            this.erScaleLineWidth.Height = 16;
            this.erScaleLineWidth.Name = "erScaleLineWidth";
            this.erScaleLineWidth.Properties.Caption = "Scale line width (cm)";
            this.erScaleLineWidth.Properties.FieldName = "ScaleLineWidth";
            // 
            // erArrowSize
            // 
            this.erArrowSize.Name = "erArrowSize";
            this.erArrowSize.Properties.Caption = "Arrow size (mm)";
            this.erArrowSize.Properties.FieldName = "ArrowSize";
            // 
            // crExportToXLS
            // 
            this.crExportToXLS.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erXLSImageHeight});
            this.crExportToXLS.Name = "crExportToXLS";
            this.crExportToXLS.Properties.Caption = "Export to XLS";
            // 
            // erXLSImageHeight
            // 
            this.erXLSImageHeight.Name = "erXLSImageHeight";
            this.erXLSImageHeight.Properties.Caption = "XLS Image height";
            this.erXLSImageHeight.Properties.FieldName = "XLSImageHeight";
            // 
            // crMeasurementTypes
            // 
            this.crMeasurementTypes.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erCount,
            this.erLength,
            this.erArea,
            this.erVolume});
            this.crMeasurementTypes.Name = "crMeasurementTypes";
            this.crMeasurementTypes.Properties.Caption = "Measurement types";
            // 
            // erCount
            // 
            this.erCount.Name = "erCount";
            this.erCount.Properties.Caption = "Count";
            this.erCount.Properties.FieldName = "ShowCount";
            this.erCount.Properties.RowEdit = this.riBoolean;
            // 
            // erLength
            // 
            this.erLength.Name = "erLength";
            this.erLength.Properties.Caption = "Length";
            this.erLength.Properties.FieldName = "ShowLength";
            this.erLength.Properties.RowEdit = this.riBoolean;
            // 
            // erArea
            // 
            this.erArea.Name = "erArea";
            this.erArea.Properties.Caption = "Area";
            this.erArea.Properties.FieldName = "ShowArea";
            this.erArea.Properties.RowEdit = this.riBoolean;
            // 
            // erVolume
            // 
            this.erVolume.Name = "erVolume";
            this.erVolume.Properties.Caption = "Volume";
            this.erVolume.Properties.FieldName = "ShowVolume";
            this.erVolume.Properties.RowEdit = this.riBoolean;
            // 
            // propertyDescriptionControl1
            // 
            this.propertyDescriptionControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyDescriptionControl1.Location = new System.Drawing.Point(0, 392);
            this.propertyDescriptionControl1.Name = "propertyDescriptionControl1";
            this.propertyDescriptionControl1.PropertyGrid = this.pgcmpp;
            this.propertyDescriptionControl1.Size = new System.Drawing.Size(415, 51);
            this.propertyDescriptionControl1.TabIndex = 8;
            this.propertyDescriptionControl1.TabStop = false;
            // 
            // xtpMeasurementParams
            // 
            this.xtpMeasurementParams.Controls.Add(this.pgcMeasurementParams);
            this.xtpMeasurementParams.Name = "xtpMeasurementParams";
            this.xtpMeasurementParams.Size = new System.Drawing.Size(415, 443);
            this.xtpMeasurementParams.Text = "Measurement params";
            // 
            // pgcMeasurementParams
            // 
            this.pgcMeasurementParams.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.pgcMeasurementParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgcMeasurementParams.Location = new System.Drawing.Point(0, 0);
            this.pgcMeasurementParams.Name = "pgcMeasurementParams";
            this.pgcMeasurementParams.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgcMeasurementParams.RecordWidth = 81;
            this.pgcMeasurementParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riLineWeights});
            this.pgcMeasurementParams.RowHeaderWidth = 119;
            this.pgcMeasurementParams.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crLineWeight,
            this.crRebar});
            this.pgcMeasurementParams.Size = new System.Drawing.Size(415, 443);
            this.pgcMeasurementParams.TabIndex = 1;
            // 
            // riLineWeights
            // 
            this.riLineWeights.AutoHeight = false;
            this.riLineWeights.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riLineWeights.Name = "riLineWeights";
            // 
            // crLineWeight
            // 
            this.crLineWeight.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erLineWeight});
            this.crLineWeight.Height = 17;
            this.crLineWeight.Name = "crLineWeight";
            this.crLineWeight.Properties.Caption = "Line weight";
            // 
            // erLineWeight
            // 
            this.erLineWeight.Height = 18;
            this.erLineWeight.IsChildRowsLoaded = true;
            this.erLineWeight.Name = "erLineWeight";
            this.erLineWeight.Properties.Caption = "Line weight";
            this.erLineWeight.Properties.FieldName = "LineWeight";
            this.erLineWeight.Properties.RowEdit = this.riLineWeights;
            // 
            // crRebar
            // 
            this.crRebar.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erRebarCodeFormat});
            this.crRebar.Name = "crRebar";
            this.crRebar.Properties.Caption = "Rebar settings";
            // 
            // erRebarCodeFormat
            // 
            this.erRebarCodeFormat.Name = "erRebarCodeFormat";
            this.erRebarCodeFormat.Properties.Caption = "Rebar code format";
            this.erRebarCodeFormat.Properties.FieldName = "RebarCodeFormat";
            // 
            // MeasurementDrngParamsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 586);
            this.Controls.Add(this.xtcParams);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MeasurementDrngParamsFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MeasurementDrngParamsFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasurementDrngParamsFrm_FormClosing);
            this.Load += new System.EventHandler(this.MeasurementDrngParamsFrm_Load);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.xtcParams, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcParams)).EndInit();
            this.xtcParams.ResumeLayout(false);
            this.xtpDrawingParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgcDrawingParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColorEditMsrmnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riAxisSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riPickSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUnitsType)).EndInit();
            this.xtpTemplateParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgcmpp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riBoolean)).EndInit();
            this.xtpMeasurementParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgcMeasurementParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLineWeights)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
