namespace ObroRel.Msrmnts2d
{
    partial class MsrmntFigDataLineSegmentsFrm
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
            this.gcLineSegments = new DevExpress.XtraGrid.GridControl();
            this.gvLineSegments = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSegmentNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSegmentVal = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcLineSegments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvLineSegments)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 219);
            this.pcDialog.Size = new System.Drawing.Size(184, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(-261, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(-180, 8);
            // 
            // gcLineSegments
            // 
            this.gcLineSegments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcLineSegments.Location = new System.Drawing.Point(0, 0);
            this.gcLineSegments.MainView = this.gvLineSegments;
            this.gcLineSegments.Name = "gcLineSegments";
            this.gcLineSegments.Size = new System.Drawing.Size(184, 219);
            this.gcLineSegments.TabIndex = 10;
            this.gcLineSegments.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvLineSegments});
            // 
            // gvLineSegments
            // 
            this.gvLineSegments.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSegmentNo,
            this.gcSegmentVal});
            this.gvLineSegments.GridControl = this.gcLineSegments;
            this.gvLineSegments.Name = "gvLineSegments";
            this.gvLineSegments.OptionsView.ShowGroupPanel = false;
            // 
            // gcSegmentNo
            // 
            this.gcSegmentNo.Caption = "No";
            this.gcSegmentNo.FieldName = "SegmentNo";
            this.gcSegmentNo.Name = "gcSegmentNo";
            this.gcSegmentNo.OptionsColumn.AllowEdit = false;
            this.gcSegmentNo.OptionsColumn.AllowFocus = false;
            this.gcSegmentNo.Visible = true;
            this.gcSegmentNo.VisibleIndex = 0;
            this.gcSegmentNo.Width = 44;
            // 
            // gcSegmentVal
            // 
            this.gcSegmentVal.Caption = "Value";
            this.gcSegmentVal.FieldName = "SegmentVal";
            this.gcSegmentVal.Name = "gcSegmentVal";
            this.gcSegmentVal.Visible = true;
            this.gcSegmentVal.VisibleIndex = 1;
            this.gcSegmentVal.Width = 149;
            // 
            // MsrmntFigDataLineSegmentsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(184, 262);
            this.Controls.Add(this.gcLineSegments);
            this.Name = "MsrmntFigDataLineSegmentsFrm";
            this.Text = "Length";
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.gcLineSegments, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcLineSegments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvLineSegments)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gcLineSegments;
        private DevExpress.XtraGrid.Views.Grid.GridView gvLineSegments;
        private DevExpress.XtraGrid.Columns.GridColumn gcSegmentNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcSegmentVal;
    }
}
