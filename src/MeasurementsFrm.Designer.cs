namespace ObroRel
{
    partial class MeasurementsFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bmMeasurements = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiXLS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPrint = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawRegions__Measuremets = new DevExpress.XtraBars.BarSubItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.xgMeasurements = new DevExpress.XtraGrid.GridControl();
            this.xgvMeasurements = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcMSRMNTGID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDrawing = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSheet = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCateg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcUnit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcVal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcExpr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcComments = new DevExpress.XtraGrid.Columns.GridColumn();
            this.psMeasurements = new DevExpress.XtraPrinting.PrintingSystem();
            this.pclMeasurements = new DevExpress.XtraPrinting.PrintableComponentLink();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.psMeasurements)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmMeasurements
            // 
            this.bmMeasurements.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmMeasurements.DockControls.Add(this.barDockControlTop);
            this.bmMeasurements.DockControls.Add(this.barDockControlBottom);
            this.bmMeasurements.DockControls.Add(this.barDockControlLeft);
            this.bmMeasurements.DockControls.Add(this.barDockControlRight);
            this.bmMeasurements.Form = this;
            this.bmMeasurements.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiXLS,
            this.bbiPrint,
            this.bbiExport,
            this.bbiDrawRegions__Measuremets,
            this.bbiExit});
            this.bmMeasurements.MainMenu = this.bar2;
            this.bmMeasurements.MaxItemId = 8;
            this.bmMeasurements.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiXLS),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrint),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawRegions__Measuremets),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiExport
            // 
            this.bbiExport.Caption = "Εισαγωγή και κλείσιμο";
            this.bbiExport.Hint = "Εισαγωγή και κλείσιμο";
            this.bbiExport.Id = 3;
            this.bbiExport.ImageIndex = 2;
            this.bbiExport.Name = "bbiExport";
            this.bbiExport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportToCXN_ItemClick);
            // 
            // bbiXLS
            // 
            this.bbiXLS.Caption = "Εισαγωγή σε Excel";
            this.bbiXLS.Hint = "Εισαγωγή σε Excel";
            this.bbiXLS.Id = 0;
            this.bbiXLS.ImageIndex = 0;
            this.bbiXLS.Name = "bbiXLS";
            this.bbiXLS.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportToExcel_ItemClick);
            // 
            // bbiPrint
            // 
            this.bbiPrint.Caption = "Εκτύπωση";
            this.bbiPrint.Hint = "Εκτύπωση";
            this.bbiPrint.Id = 1;
            this.bbiPrint.ImageIndex = 1;
            this.bbiPrint.Name = "bbiPrint";
            this.bbiPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPrint_ItemClick);
            // 
            // bbiDrawRegions__Measuremets
            // 
            this.bbiDrawRegions__Measuremets.Id = 6;
            this.bbiDrawRegions__Measuremets.Name = "bbiDrawRegions__Measuremets";
            this.bbiDrawRegions__Measuremets.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbiDrawRegions__Measuremets.GetItemData += new System.EventHandler(this.bbiMeasurementsExport_GetItemData);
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
            this.barDockControlTop.Size = new System.Drawing.Size(877, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 417);
            this.barDockControlBottom.Size = new System.Drawing.Size(877, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 368);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(877, 49);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 368);
            // 
            // xgMeasurements
            // 
            this.xgMeasurements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgMeasurements.Location = new System.Drawing.Point(0, 49);
            this.xgMeasurements.MainView = this.xgvMeasurements;
            this.xgMeasurements.MenuManager = this.bmMeasurements;
            this.xgMeasurements.Name = "xgMeasurements";
            this.xgMeasurements.Size = new System.Drawing.Size(877, 368);
            this.xgMeasurements.TabIndex = 4;
            this.xgMeasurements.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvMeasurements});
            // 
            // xgvMeasurements
            // 
            this.xgvMeasurements.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcMSRMNTGID,
            this.gcDrawing,
            this.gcSheet,
            this.gcCateg,
            this.gcDescription,
            this.gcColor,
            this.gcUnit,
            this.gcVal,
            this.gcExpr,
            this.gcComments});
            this.xgvMeasurements.GridControl = this.xgMeasurements;
            this.xgvMeasurements.Name = "xgvMeasurements";
            this.xgvMeasurements.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.xgvMeasurements_CustomDrawCell);
            this.xgvMeasurements.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.xgvMeasurements_CustomUnboundColumnData);
            // 
            // gcMSRMNTGID
            // 
            this.gcMSRMNTGID.Caption = "MSRMNTGID";
            this.gcMSRMNTGID.FieldName = "MSRMNTGID";
            this.gcMSRMNTGID.Name = "gcMSRMNTGID";
            this.gcMSRMNTGID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDrawing
            // 
            this.gcDrawing.Caption = "Σχέδιο";
            this.gcDrawing.FieldName = "gcDrawing";
            this.gcDrawing.Name = "gcDrawing";
            this.gcDrawing.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gcDrawing.Visible = true;
            this.gcDrawing.VisibleIndex = 0;
            this.gcDrawing.Width = 95;
            // 
            // gcSheet
            // 
            this.gcSheet.Caption = "Φύλλο";
            this.gcSheet.FieldName = "MSRMNTDRNGGID";
            this.gcSheet.Name = "gcSheet";
            this.gcSheet.Visible = true;
            this.gcSheet.VisibleIndex = 1;
            this.gcSheet.Width = 98;
            // 
            // gcCateg
            // 
            this.gcCateg.Caption = "Κατηγορία";
            this.gcCateg.FieldName = "MSRMNTMCGID";
            this.gcCateg.Name = "gcCateg";
            this.gcCateg.Visible = true;
            this.gcCateg.VisibleIndex = 2;
            this.gcCateg.Width = 78;
            // 
            // gcDescription
            // 
            this.gcDescription.Caption = "Περιγραφή";
            this.gcDescription.FieldName = "MSRMNTDescr";
            this.gcDescription.Name = "gcDescription";
            this.gcDescription.Visible = true;
            this.gcDescription.VisibleIndex = 3;
            this.gcDescription.Width = 102;
            // 
            // gcColor
            // 
            this.gcColor.Caption = "Χρώμα";
            this.gcColor.FieldName = "MSRMNTColor";
            this.gcColor.Name = "gcColor";
            this.gcColor.Visible = true;
            this.gcColor.VisibleIndex = 4;
            this.gcColor.Width = 42;
            // 
            // gcUnit
            // 
            this.gcUnit.Caption = "ΜΜ";
            this.gcUnit.FieldName = "MSRMNTUnit";
            this.gcUnit.Name = "gcUnit";
            this.gcUnit.Visible = true;
            this.gcUnit.VisibleIndex = 5;
            this.gcUnit.Width = 37;
            // 
            // gcVal
            // 
            this.gcVal.Caption = "Ποσότητα";
            this.gcVal.FieldName = "MSRMNTValue";
            this.gcVal.Name = "gcVal";
            this.gcVal.Visible = true;
            this.gcVal.VisibleIndex = 6;
            this.gcVal.Width = 31;
            // 
            // gcExpr
            // 
            this.gcExpr.Caption = "Ανάλυση";
            this.gcExpr.FieldName = "MSRMNTExpr";
            this.gcExpr.Name = "gcExpr";
            this.gcExpr.Visible = true;
            this.gcExpr.VisibleIndex = 7;
            this.gcExpr.Width = 304;
            // 
            // gcComments
            // 
            this.gcComments.Caption = "Σημειώσεις";
            this.gcComments.FieldName = "MSRMNTComments";
            this.gcComments.Name = "gcComments";
            this.gcComments.Visible = true;
            this.gcComments.VisibleIndex = 8;
            this.gcComments.Width = 69;
            // 
            // psMeasurements
            // 
            this.psMeasurements.ExportOptions.Xls.SheetName = "Sheet1";
            this.psMeasurements.ExportOptions.Xlsx.SheetName = "Sheet1";
            this.psMeasurements.Links.AddRange(new object[] {
            this.pclMeasurements});
            // 
            // pclMeasurements
            // 
            this.pclMeasurements.Component = this.xgMeasurements;
            this.pclMeasurements.PrintingSystemBase = this.psMeasurements;
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "Exit";
            this.bbiExit.Id = 7;
            this.bbiExit.Name = "bbiExit";
            this.bbiExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExit_ItemClick);
            // 
            // MeasurementsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(877, 440);
            this.Controls.Add(this.xgMeasurements);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MeasurementsFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Μετρήσεις";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasurementsFrm_FormClosing);
            this.Load += new System.EventHandler(this.MeasurementsFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.psMeasurements)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.BarManager bmMeasurements;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiXLS;
        private DevExpress.XtraBars.BarButtonItem bbiPrint;
        private DevExpress.XtraPrinting.PrintingSystem psMeasurements;
        private DevExpress.XtraPrinting.PrintableComponentLink pclMeasurements;
        private DevExpress.XtraGrid.Columns.GridColumn gcSheet;
        private DevExpress.XtraGrid.Columns.GridColumn gcCateg;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescription;
        private DevExpress.XtraGrid.Columns.GridColumn gcColor;
        private DevExpress.XtraGrid.Columns.GridColumn gcUnit;
        private DevExpress.XtraGrid.Columns.GridColumn gcVal;
        private DevExpress.XtraGrid.Columns.GridColumn gcExpr;
        public DevExpress.XtraGrid.GridControl xgMeasurements;
        public DevExpress.XtraGrid.Views.Grid.GridView xgvMeasurements;
        private DevExpress.XtraBars.BarButtonItem bbiExport;
        private DevExpress.XtraGrid.Columns.GridColumn gcMSRMNTGID;
        private DevExpress.XtraGrid.Columns.GridColumn gcComments;
        private DevExpress.XtraBars.BarSubItem bbiDrawRegions__Measuremets;
        private DevExpress.XtraGrid.Columns.GridColumn gcDrawing;
        private DevExpress.XtraBars.BarButtonItem bbiExit;
    }
}
