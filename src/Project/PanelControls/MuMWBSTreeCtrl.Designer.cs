namespace ObroRel.Project.PanelControls
{
    public partial class MuMWBSTreeCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWPKeyEx;
        private BrowserCtrl BrowserCtrl;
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlcWPKeyEx = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.BrowserCtrl = new ObroRel.Project.PanelControls.BrowserCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
            this.sccMainTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            this.SuspendLayout();
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcWPKeyEx});
            // 
            // tlcObjPos
            // 
            this.tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcObjPos.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcWPCode
            // 
            this.tlcWPCode.Caption = "Code";
            this.tlcWPCode.VisibleIndex = 0;
            this.tlcWPCode.Width = 85;
            // 
            // tlcWPDescr
            // 
            this.tlcWPDescr.Caption = "Description";
            this.tlcWPDescr.VisibleIndex = 1;
            this.tlcWPDescr.Width = 132;
            // 
            // tlcSheetGID
            // 
            this.tlcSheetGID.Caption = "Sheet";
            this.tlcSheetGID.VisibleIndex = 2;
            this.tlcSheetGID.Width = 58;
            // 
            // tlcObjType
            // 
            this.tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcObjType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcQnt
            // 
            this.tlcQnt.Caption = "Quantity";
            this.tlcQnt.VisibleIndex = 3;
            this.tlcQnt.Width = 26;
            // 
            // tlcWPUnit
            // 
            this.tlcWPUnit.Caption = "Unit";
            this.tlcWPUnit.VisibleIndex = 4;
            this.tlcWPUnit.Width = 46;
            // 
            // tlcWPPrice
            // 
            this.tlcWPPrice.Caption = "Price";
            // 
            // tlcColor
            // 
            this.tlcColor.VisibleIndex = 5;
            this.tlcColor.Width = 35;
            // 
            // tlcWPExpr
            // 
            this.tlcWPExpr.Caption = "Analysis";
            // 
            // tlcWPComments
            // 
            this.tlcWPComments.Caption = "Notes";
            // 
            // tlcVisible
            // 
            this.tlcVisible.VisibleIndex = 6;
            this.tlcVisible.Width = 27;
            // 
            // tlcWPKeyEx
            // 
            this.tlcWPKeyEx.Caption = "Key";
            this.tlcWPKeyEx.FieldName = "WPKeyEx";
            this.tlcWPKeyEx.Name = "tlcWPKeyEx";
            // 
            // tlMain
            // 
            this.tlMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tlMain.Size = new System.Drawing.Size(663, 204);
            // 
            // sccMainTree
            // 
            this.sccMainTree.Location = new System.Drawing.Point(0, 29);
            this.sccMainTree.Panel2.Controls.Add(this.BrowserCtrl);
            this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
            this.sccMainTree.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.sccMainTree.Size = new System.Drawing.Size(663, 520);
            this.sccMainTree.SplitterPosition = 204;
            // 
            // bmMain
            // 
            this.bmMain.AllowCustomization = false;
            this.bmMain.AllowMoveBarOnToolbar = false;
            this.bmMain.AllowQuickCustomization = false;
            this.bmMain.AllowShowToolbarsPopup = false;
            this.bmMain.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("FocusedWPNodeIsNotGroup", new System.Guid("fefaf43f-683a-4d94-a600-34418705f148")),
            new DevExpress.XtraBars.BarManagerCategory("ProjectIsOpen", new System.Guid("d26c6972-337b-4576-a838-0054031c38e6")),
            new DevExpress.XtraBars.BarManagerCategory("FocusedNodeIsMeasurement", new System.Guid("aa9ded68-12e8-42fd-9f61-fbcb809cfcc4")),
            new DevExpress.XtraBars.BarManagerCategory("SheetIsOpen", new System.Guid("0894d954-8b2f-441f-938c-47e751743500"))});
            this.bmMain.ToolTipController = this.ttcCommon;
            // 
            // bar1
            // 
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.RotateWhenVertical = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            //
            // ttcCommon
            //
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // BrowserCtrl
            // 
            this.BrowserCtrl.AssociatedForm = null;
            this.BrowserCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BrowserCtrl.FrmCode = "";
            this.BrowserCtrl.FrmDataSet = null;
            this.BrowserCtrl.FrmIsReadOnly = false;
            this.BrowserCtrl.Location = new System.Drawing.Point(0, 0);
            this.BrowserCtrl.Name = "BrowserCtrl";
            this.BrowserCtrl.RsrcAuxContainers = null;
            this.BrowserCtrl.Size = new System.Drawing.Size(663, 311);
            this.BrowserCtrl.TabIndex = 0;
            // 
            // MuMWBSTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MuMWBSTreeCtrl";
            this.RsrcAuxContainers = "ExnMainFrm";
            this.Size = new System.Drawing.Size(663, 549);
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).EndInit();
            this.sccMainTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
