namespace ObroRel.Drawing
{
    partial class DrawingsTreeFrm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmDrawingsTree = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiAddFolder = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveLeft = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveRight = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddDrawing = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit__DrawingProperties = new DevExpress.XtraBars.BarButtonItem();
            this.bbiReplace = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddSheet = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tlDrawings = new DevExpress.XtraTreeList.TreeList();
            this.tlcDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.riDescr = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.tlcPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcOriginalPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmDrawingsTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlDrawings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDescr)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 387);
            this.pcDialog.Size = new System.Drawing.Size(633, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(546, 6);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(627, 6);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmDrawingsTree
            // 
            this.bmDrawingsTree.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmDrawingsTree.DockControls.Add(this.barDockControlTop);
            this.bmDrawingsTree.DockControls.Add(this.barDockControlBottom);
            this.bmDrawingsTree.DockControls.Add(this.barDockControlLeft);
            this.bmDrawingsTree.DockControls.Add(this.barDockControlRight);
            this.bmDrawingsTree.Form = this;
            this.bmDrawingsTree.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiAddDrawing,
            this.bbiExport,
            this.bbiDeleteX,
            this.bbiReplace,
            this.bbiEdit__DrawingProperties,
            this.bbiAddFolder,
            this.bbiMoveLeft,
            this.bbiMoveRight,
            this.bbiAddSheet});
            this.bmDrawingsTree.MainMenu = this.bar2;
            this.bmDrawingsTree.MaxItemId = 9;
            this.bmDrawingsTree.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddDrawing),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddFolder, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveLeft),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveRight),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEdit__DrawingProperties),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiReplace),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddSheet, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiAddFolder
            // 
            this.bbiAddFolder.Caption = "Add folder";
            this.bbiAddFolder.Id = 5;
            this.bbiAddFolder.Name = "bbiAddFolder";
            this.bbiAddFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddFolder_ItemClick);
            // 
            // bbiMoveLeft
            // 
            this.bbiMoveLeft.Caption = "Move left";
            this.bbiMoveLeft.Id = 6;
            this.bbiMoveLeft.Name = "bbiMoveLeft";
            this.bbiMoveLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveLeft_ItemClick);
            // 
            // bbiMoveRight
            // 
            this.bbiMoveRight.Caption = "Move right";
            this.bbiMoveRight.Id = 7;
            this.bbiMoveRight.Name = "bbiMoveRight";
            this.bbiMoveRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveRight_ItemClick);
            // 
            // bbiAddDrawing
            // 
            this.bbiAddDrawing.Caption = "Add drawings";
            this.bbiAddDrawing.Hint = "Add drawings";
            this.bbiAddDrawing.Id = 0;
            this.bbiAddDrawing.ImageIndexDisabled = 5;
            this.bbiAddDrawing.ImageOptions.DisabledImageIndex = 5;
            this.bbiAddDrawing.ImageOptions.ImageIndex = 4;
            this.bbiAddDrawing.Name = "bbiAddDrawing";
            this.bbiAddDrawing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddDrawing_ItemClick);
            // 
            // bbiExport
            // 
            this.bbiExport.Caption = "Export drawing";
            this.bbiExport.Hint = "Export drawing";
            this.bbiExport.Id = 1;
            this.bbiExport.ImageIndexDisabled = 3;
            this.bbiExport.ImageOptions.DisabledImageIndex = 3;
            this.bbiExport.ImageOptions.ImageIndex = 2;
            this.bbiExport.Name = "bbiExport";
            this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExport_ItemClick);
            // 
            // bbiEdit__DrawingProperties
            // 
            this.bbiEdit__DrawingProperties.Caption = "Edit props";
            this.bbiEdit__DrawingProperties.Id = 4;
            this.bbiEdit__DrawingProperties.Name = "bbiEdit__DrawingProperties";
            this.bbiEdit__DrawingProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiEdit__DrawingProperties_ItemClick);
            // 
            // bbiReplace
            // 
            this.bbiReplace.Caption = "Replace";
            this.bbiReplace.Hint = "Replace";
            this.bbiReplace.Id = 3;
            this.bbiReplace.ImageIndexDisabled = 7;
            this.bbiReplace.ImageOptions.DisabledImageIndex = 7;
            this.bbiReplace.ImageOptions.ImageIndex = 6;
            this.bbiReplace.Name = "bbiReplace";
            this.bbiReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiReplace_ItemClick);
            // 
            // bbiAddSheet
            // 
            this.bbiAddSheet.Caption = "Add sheet";
            this.bbiAddSheet.Id = 8;
            this.bbiAddSheet.Name = "bbiAddSheet";
            this.bbiAddSheet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddSheet_ItemClick);
            // 
            // bbiDeleteX
            // 
            this.bbiDeleteX.Caption = "Delete";
            this.bbiDeleteX.Hint = "Delete";
            this.bbiDeleteX.Id = 2;
            this.bbiDeleteX.ImageIndexDisabled = 1;
            this.bbiDeleteX.ImageOptions.DisabledImageIndex = 1;
            this.bbiDeleteX.ImageOptions.ImageIndex = 0;
            this.bbiDeleteX.Name = "bbiDeleteX";
            this.bbiDeleteX.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteX_ItemClick);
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
            this.barDockControlTop.Manager = this.bmDrawingsTree;
            this.barDockControlTop.Size = new System.Drawing.Size(633, 85);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 430);
            this.barDockControlBottom.Manager = this.bmDrawingsTree;
            this.barDockControlBottom.Size = new System.Drawing.Size(633, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 85);
            this.barDockControlLeft.Manager = this.bmDrawingsTree;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 345);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(633, 85);
            this.barDockControlRight.Manager = this.bmDrawingsTree;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 345);
            // 
            // tlDrawings
            // 
            this.tlDrawings.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcDescr,
            this.tlcPos,
            this.tlcType,
            this.tlcId,
            this.tlcParentId,
            this.tlcOriginalPath});
            this.tlDrawings.Cursor = System.Windows.Forms.Cursors.Default;
            this.tlDrawings.DataSource = null;
            this.tlDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlDrawings.Location = new System.Drawing.Point(0, 85);
            this.tlDrawings.Name = "tlDrawings";
            this.tlDrawings.OptionsBehavior.EditorShowMode = DevExpress.XtraTreeList.TreeListEditorShowMode.MouseDownFocused;
            this.tlDrawings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riDescr});
            this.tlDrawings.Size = new System.Drawing.Size(633, 302);
            this.tlDrawings.TabIndex = 5;
            // 
            // tlcDescr
            // 
            this.tlcDescr.Caption = "Description";
            this.tlcDescr.ColumnEdit = this.riDescr;
            this.tlcDescr.FieldName = "Descr";
            this.tlcDescr.Fixed = DevExpress.XtraTreeList.Columns.FixedStyle.Left;
            this.tlcDescr.Name = "tlcDescr";
            this.tlcDescr.Visible = true;
            this.tlcDescr.VisibleIndex = 0;
            this.tlcDescr.Width = 212;
            // 
            // riDescr
            // 
            this.riDescr.AutoHeight = false;
            this.riDescr.MaxLength = 100;
            this.riDescr.Name = "riDescr";
            // 
            // tlcPos
            // 
            this.tlcPos.Caption = "Pos";
            this.tlcPos.FieldName = "Pos";
            this.tlcPos.Name = "tlcPos";
            this.tlcPos.Width = 126;
            // 
            // tlcType
            // 
            this.tlcType.Caption = "Type";
            this.tlcType.FieldName = "Type";
            this.tlcType.Name = "tlcType";
            // 
            // tlcId
            // 
            this.tlcId.Caption = "Id";
            this.tlcId.FieldName = "Id";
            this.tlcId.Name = "tlcId";
            // 
            // tlcParentId
            // 
            this.tlcParentId.Caption = "ParentId";
            this.tlcParentId.FieldName = "ParentId";
            this.tlcParentId.Name = "tlcParentId";
            // 
            // tlcOriginalPath
            // 
            this.tlcOriginalPath.Caption = "OriginalPath";
            this.tlcOriginalPath.FieldName = "OriginalPath";
            this.tlcOriginalPath.Name = "tlcOriginalPath";
            // 
            // DrawingsTreeFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(633, 453);
            this.Controls.Add(this.tlDrawings);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "DrawingsTreeFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DrawingsTreeFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DrawingsTreeFrm_FormClosing);
            this.Load += new System.EventHandler(this.DrawingsTreeFrm_Load);
            this.Shown += new System.EventHandler(this.DrawingsTreeFrm_Shown);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.tlDrawings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmDrawingsTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlDrawings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDescr)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarManager bmDrawingsTree;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem bbiAddDrawing;
        private DevExpress.XtraBars.BarButtonItem bbiExport;
        private DevExpress.XtraBars.BarButtonItem bbiDeleteX;
        private DevExpress.XtraBars.BarButtonItem bbiReplace;
        private DevExpress.XtraBars.BarButtonItem bbiEdit__DrawingProperties;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiAddFolder;
        private DevExpress.XtraTreeList.TreeList tlDrawings;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDescr;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcType;
        private DevExpress.XtraBars.BarButtonItem bbiMoveLeft;
        private DevExpress.XtraBars.BarButtonItem bbiMoveRight;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcId;
        private DevExpress.XtraBars.BarButtonItem bbiAddSheet;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOriginalPath;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit riDescr;
        public DevExpress.XtraTreeList.Columns.TreeListColumn tlcPos;
    }
}
