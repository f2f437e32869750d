namespace ObroRel.Msrmnts2d.Rebars
{
    partial class ShapeSelectFrm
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

        private void InitializeComponent()
        {
            this.riInSE = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcInSE = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSidesNo = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.bmLibShapes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgLibShapes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvLibShapes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riInSE)).BeginInit();
            this.SuspendLayout();
            // 
            // sbOK
            // 
            this.sbOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbOK.Click += new System.EventHandler(this.sbOK_Click);
            // 
            // xgLibShapes
            // 
            this.xgLibShapes.Location = new System.Drawing.Point(0, 29);
            this.xgLibShapes.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riInSE});
            this.xgLibShapes.Size = new System.Drawing.Size(918, 478);
            // 
            // xgvLibShapes
            // 
            this.xgvLibShapes.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcInSE,
            this.gcSidesNo});
            this.xgvLibShapes.OptionsNavigation.AutoFocusNewRow = true;
            this.xgvLibShapes.OptionsView.RowAutoHeight = true;
            this.xgvLibShapes.OptionsView.ShowGroupPanel = false;
            this.xgvLibShapes.DoubleClick += new System.EventHandler(this.xgvLibShapes_DoubleClick);
            // 
            // sbNone
            // 
            this.sbNone.Click += new System.EventHandler(this.sbNone_Click);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // riInSE
            // 
            this.riInSE.AutoHeight = false;
            this.riInSE.Name = "riInSE";
            this.riInSE.ValueChecked = 1;
            this.riInSE.ValueUnchecked = 0;
            // 
            // gcInSE
            // 
            this.gcInSE.Caption = "In SE";
            this.gcInSE.ColumnEdit = this.riInSE;
            this.gcInSE.FieldName = "InSE";
            this.gcInSE.Name = "gcInSE";
            this.gcInSE.OptionsColumn.AllowEdit = false;
            this.gcInSE.OptionsColumn.AllowFocus = false;
            // 
            // gcSidesNo
            // 
            this.gcSidesNo.Caption = "SidesNo";
            this.gcSidesNo.FieldName = "ShpSidesNo";
            this.gcSidesNo.Name = "gcSidesNo";
            // 
            // ShapeSelectFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(918, 544);
            this.Name = "ShapeSelectFrm";
            this.Text = "ShapeSelectFrm";
            this.Load += new System.EventHandler(this.ShapeSelectFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmLibShapes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgLibShapes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvLibShapes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riInSE)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riInSE;
        private DevExpress.XtraGrid.Columns.GridColumn gcInSE;
        private DevExpress.XtraGrid.Columns.GridColumn gcSidesNo;
    }
}
