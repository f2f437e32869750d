namespace ObroRel
{
    partial class MeasurementWPsFrm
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
            this.components = new System.ComponentModel.Container();
            this.bmMeasurementWPs = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiLinkToWorkItem = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX = new DevExpress.XtraBars.BarButtonItem();
            this.bbiReplace__Item = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAdd__StoredItems = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.spccWPs = new DevExpress.XtraEditors.SplitContainerControl();
            this.xgMeasurementWPs = new DevExpress.XtraGrid.GridControl();
            this.xgvMeasurementWPs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcGroupDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFunc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcWPGID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcConvertToWPUnit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riConvertToWPUnit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcUnit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFuncs = new DevExpress.XtraEditors.GroupControl();
            this.xgFuncs = new DevExpress.XtraGrid.GridControl();
            this.xgvFuncs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFormula = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementWPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spccWPs)).BeginInit();
            this.spccWPs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurementWPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurementWPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riConvertToWPUnit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcFuncs)).BeginInit();
            this.gcFuncs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 446);
            this.pcDialog.Size = new System.Drawing.Size(743, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(2851, 6);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.Location = new System.Drawing.Point(2967, 6);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmMeasurementWPs
            // 
            this.bmMeasurementWPs.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmMeasurementWPs.DockControls.Add(this.barDockControlTop);
            this.bmMeasurementWPs.DockControls.Add(this.barDockControlBottom);
            this.bmMeasurementWPs.DockControls.Add(this.barDockControlLeft);
            this.bmMeasurementWPs.DockControls.Add(this.barDockControlRight);
            this.bmMeasurementWPs.Form = this;
            this.bmMeasurementWPs.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiLinkToWorkItem,
            this.bbiDeleteX,
            this.bbiReplace__Item,
            this.bbiAdd__StoredItems});
            this.bmMeasurementWPs.MainMenu = this.bar2;
            this.bmMeasurementWPs.MaxItemId = 5;
            this.bmMeasurementWPs.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLinkToWorkItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiReplace__Item),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAdd__StoredItems)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiLinkToWorkItem
            // 
            this.bbiLinkToWorkItem.Caption = "Add item";
            this.bbiLinkToWorkItem.Hint = "Σύνδεση με εργασία προϋπολογισμού";
            this.bbiLinkToWorkItem.Id = 0;
            this.bbiLinkToWorkItem.ImageOptions.DisabledImageIndex = 0;
            this.bbiLinkToWorkItem.ImageOptions.ImageIndex = 0;
            this.bbiLinkToWorkItem.Name = "bbiLinkToWorkItem";
            this.bbiLinkToWorkItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddWP_ItemClick);
            // 
            // bbiDeleteX
            // 
            this.bbiDeleteX.Caption = "Delete item";
            this.bbiDeleteX.Id = 1;
            this.bbiDeleteX.ImageOptions.DisabledImageIndex = 1;
            this.bbiDeleteX.ImageOptions.ImageIndex = 2;
            this.bbiDeleteX.Name = "bbiDeleteX";
            this.bbiDeleteX.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteWP_ItemClick);
            // 
            // bbiReplace__Item
            // 
            this.bbiReplace__Item.Caption = "Replace item";
            this.bbiReplace__Item.Id = 2;
            this.bbiReplace__Item.Name = "bbiReplace__Item";
            this.bbiReplace__Item.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiReplace__Item_ItemClick);
            // 
            // bbiAdd__StoredItems
            // 
            this.bbiAdd__StoredItems.Caption = "Add stored items";
            this.bbiAdd__StoredItems.Id = 4;
            this.bbiAdd__StoredItems.Name = "bbiAdd__StoredItems";
            this.bbiAdd__StoredItems.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAdd__StoredItems_ItemClick);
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
            this.barDockControlTop.Manager = this.bmMeasurementWPs;
            this.barDockControlTop.Size = new System.Drawing.Size(743, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 489);
            this.barDockControlBottom.Manager = this.bmMeasurementWPs;
            this.barDockControlBottom.Size = new System.Drawing.Size(743, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmMeasurementWPs;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 440);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(743, 49);
            this.barDockControlRight.Manager = this.bmMeasurementWPs;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 440);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.spccWPs);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 49);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(743, 397);
            this.panelControl2.TabIndex = 11;
            // 
            // spccWPs
            // 
            this.spccWPs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spccWPs.Horizontal = false;
            this.spccWPs.Location = new System.Drawing.Point(2, 2);
            this.spccWPs.Name = "spccWPs";
            this.spccWPs.Panel1.Controls.Add(this.xgMeasurementWPs);
            this.spccWPs.Panel1.Text = "Panel1";
            this.spccWPs.Panel2.Controls.Add(this.gcFuncs);
            this.spccWPs.Panel2.Text = "Panel2";
            this.spccWPs.Size = new System.Drawing.Size(739, 393);
            this.spccWPs.SplitterPosition = 187;
            this.spccWPs.TabIndex = 5;
            this.spccWPs.Text = "splitContainerControl1";
            // 
            // xgMeasurementWPs
            // 
            this.xgMeasurementWPs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgMeasurementWPs.Location = new System.Drawing.Point(0, 0);
            this.xgMeasurementWPs.MainView = this.xgvMeasurementWPs;
            this.xgMeasurementWPs.Name = "xgMeasurementWPs";
            this.xgMeasurementWPs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riConvertToWPUnit});
            this.xgMeasurementWPs.Size = new System.Drawing.Size(739, 187);
            this.xgMeasurementWPs.TabIndex = 5;
            this.xgMeasurementWPs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvMeasurementWPs});
            // 
            // xgvMeasurementWPs
            // 
            this.xgvMeasurementWPs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcGroupDescr,
            this.gcDescr,
            this.gcFunc,
            this.gcWPGID,
            this.gcConvertToWPUnit,
            this.gcCode,
            this.gcUnit});
            this.xgvMeasurementWPs.GridControl = this.xgMeasurementWPs;
            this.xgvMeasurementWPs.Name = "xgvMeasurementWPs";
            this.xgvMeasurementWPs.OptionsNavigation.AutoFocusNewRow = true;
            this.xgvMeasurementWPs.OptionsView.ShowGroupPanel = false;
            this.xgvMeasurementWPs.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.xgvMeasurementWPs_RowCellStyle);
            this.xgvMeasurementWPs.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.xgvMeasurementWPs_ValidatingEditor);
            this.xgvMeasurementWPs.InvalidValueException += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.xgvMeasurementWPs_InvalidValueException);
            // 
            // gcGroupDescr
            // 
            this.gcGroupDescr.Caption = "Γκρουπ";
            this.gcGroupDescr.Name = "gcGroupDescr";
            this.gcGroupDescr.OptionsColumn.AllowEdit = false;
            this.gcGroupDescr.OptionsColumn.AllowFocus = false;
            this.gcGroupDescr.Visible = true;
            this.gcGroupDescr.VisibleIndex = 0;
            this.gcGroupDescr.Width = 87;
            // 
            // gcDescr
            // 
            this.gcDescr.Caption = "Περιγραφή";
            this.gcDescr.Name = "gcDescr";
            this.gcDescr.OptionsColumn.AllowEdit = false;
            this.gcDescr.OptionsColumn.AllowFocus = false;
            this.gcDescr.Visible = true;
            this.gcDescr.VisibleIndex = 1;
            this.gcDescr.Width = 237;
            // 
            // gcFunc
            // 
            this.gcFunc.Caption = "Τύπος υπολογισμού";
            this.gcFunc.FieldName = "Func";
            this.gcFunc.Name = "gcFunc";
            this.gcFunc.Visible = true;
            this.gcFunc.VisibleIndex = 4;
            this.gcFunc.Width = 117;
            // 
            // gcWPGID
            // 
            this.gcWPGID.Caption = "WPGID";
            this.gcWPGID.FieldName = "WPGID";
            this.gcWPGID.Name = "gcWPGID";
            this.gcWPGID.OptionsColumn.ShowInCustomizationForm = false;
            this.gcWPGID.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // gcConvertToWPUnit
            // 
            this.gcConvertToWPUnit.Caption = "ConvertToWPUnit";
            this.gcConvertToWPUnit.ColumnEdit = this.riConvertToWPUnit;
            this.gcConvertToWPUnit.FieldName = "ConvertToWPUnit";
            this.gcConvertToWPUnit.Name = "gcConvertToWPUnit";
            this.gcConvertToWPUnit.Visible = true;
            this.gcConvertToWPUnit.VisibleIndex = 3;
            // 
            // riConvertToWPUnit
            // 
            this.riConvertToWPUnit.AutoHeight = false;
            this.riConvertToWPUnit.Name = "riConvertToWPUnit";
            this.riConvertToWPUnit.ValueChecked = ((short)(1));
            this.riConvertToWPUnit.ValueUnchecked = ((short)(0));
            // 
            // gcCode
            // 
            this.gcCode.Caption = "Code";
            this.gcCode.FieldName = "WPGID";
            this.gcCode.Name = "gcCode";
            this.gcCode.OptionsColumn.AllowEdit = false;
            this.gcCode.OptionsColumn.AllowFocus = false;
            this.gcCode.Visible = true;
            this.gcCode.VisibleIndex = 5;
            // 
            // gcUnit
            // 
            this.gcUnit.Caption = "Unit";
            this.gcUnit.Name = "gcUnit";
            this.gcUnit.OptionsColumn.AllowEdit = false;
            this.gcUnit.OptionsColumn.AllowFocus = false;
            this.gcUnit.Visible = true;
            this.gcUnit.VisibleIndex = 2;
            // 
            // gcFuncs
            // 
            this.gcFuncs.Controls.Add(this.xgFuncs);
            this.gcFuncs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcFuncs.Location = new System.Drawing.Point(0, 0);
            this.gcFuncs.Name = "gcFuncs";
            this.gcFuncs.Size = new System.Drawing.Size(739, 201);
            this.gcFuncs.TabIndex = 4;
            this.gcFuncs.Text = "Υπολογισμοί μέτρησης";
            // 
            // xgFuncs
            // 
            this.xgFuncs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgFuncs.Location = new System.Drawing.Point(2, 20);
            this.xgFuncs.MainView = this.xgvFuncs;
            this.xgFuncs.Name = "xgFuncs";
            this.xgFuncs.Size = new System.Drawing.Size(735, 179);
            this.xgFuncs.TabIndex = 4;
            this.xgFuncs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvFuncs});
            // 
            // xgvFuncs
            // 
            this.xgvFuncs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcDescription,
            this.gcFormula});
            this.xgvFuncs.GridControl = this.xgFuncs;
            this.xgvFuncs.Name = "xgvFuncs";
            this.xgvFuncs.OptionsView.ShowGroupPanel = false;
            // 
            // gcDescription
            // 
            this.gcDescription.Caption = "Περιγραφή";
            this.gcDescription.FieldName = "Descr";
            this.gcDescription.Name = "gcDescription";
            this.gcDescription.OptionsColumn.AllowEdit = false;
            this.gcDescription.OptionsColumn.AllowFocus = false;
            this.gcDescription.Visible = true;
            this.gcDescription.VisibleIndex = 0;
            this.gcDescription.Width = 138;
            // 
            // gcFormula
            // 
            this.gcFormula.Caption = "Παράσταση";
            this.gcFormula.FieldName = "Func";
            this.gcFormula.Name = "gcFormula";
            this.gcFormula.OptionsColumn.AllowEdit = false;
            this.gcFormula.ToolTip = "Με Double-click πέρασμα υπολογισμού σε εργασία";
            this.gcFormula.Visible = true;
            this.gcFormula.VisibleIndex = 1;
            this.gcFormula.Width = 265;
            // 
            // MeasurementWPsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(743, 512);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.MinimumSize = new System.Drawing.Size(220, 220);
            this.Name = "MeasurementWPsFrm";
            this.Text = "Σύνδεση με εργασίες προϋπολογισμού";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasurementWPsFrm_FormClosing);
            this.Load += new System.EventHandler(this.MeasurementWPsFrm_Load);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.panelControl2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementWPs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spccWPs)).EndInit();
            this.spccWPs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurementWPs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurementWPs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riConvertToWPUnit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcFuncs)).EndInit();
            this.gcFuncs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager bmMeasurementWPs;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiLinkToWorkItem;
        private DevExpress.XtraBars.BarButtonItem bbiDeleteX;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SplitContainerControl spccWPs;
        private DevExpress.XtraGrid.GridControl xgMeasurementWPs;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvMeasurementWPs;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupDescr;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescr;
        private DevExpress.XtraGrid.Columns.GridColumn gcFunc;
        private DevExpress.XtraGrid.Columns.GridColumn gcWPGID;
        private DevExpress.XtraEditors.GroupControl gcFuncs;
        private DevExpress.XtraGrid.GridControl xgFuncs;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvFuncs;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescription;
        private DevExpress.XtraGrid.Columns.GridColumn gcFormula;
        private DevExpress.XtraBars.BarButtonItem bbiReplace__Item;
        private DevExpress.XtraBars.BarButtonItem bbiAdd__StoredItems;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riConvertToWPUnit;
        private DevExpress.XtraGrid.Columns.GridColumn gcConvertToWPUnit;
        private DevExpress.XtraGrid.Columns.GridColumn gcCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcUnit;
    }
}
