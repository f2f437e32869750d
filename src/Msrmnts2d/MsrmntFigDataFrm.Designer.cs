namespace ObroRel.Msrmnts2d
{
    partial class MsrmntFigDataFrm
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
            this.gcFigures = new DevExpress.XtraGrid.GridControl();
            this.gvFigures = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcFigValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFig = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcFigures)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFigures)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 262);
            this.pcDialog.Size = new System.Drawing.Size(128, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(15, 6);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(41, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // gcFigures
            // 
            this.gcFigures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcFigures.Location = new System.Drawing.Point(0, 0);
            this.gcFigures.MainView = this.gvFigures;
            this.gcFigures.Name = "gcFigures";
            this.gcFigures.Size = new System.Drawing.Size(128, 262);
            this.gcFigures.TabIndex = 11;
            this.gcFigures.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvFigures});
            // 
            // gvFigures
            // 
            this.gvFigures.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcFigValue,
            this.gcFig});
            this.gvFigures.GridControl = this.gcFigures;
            this.gvFigures.Name = "gvFigures";
            this.gvFigures.OptionsView.ShowGroupPanel = false;
            // 
            // gcFigValue
            // 
            this.gcFigValue.Caption = "Value";
            this.gcFigValue.FieldName = "FigValue";
            this.gcFigValue.Name = "gcFigValue";
            this.gcFigValue.Visible = true;
            this.gcFigValue.VisibleIndex = 0;
            this.gcFigValue.Width = 149;
            // 
            // gcFig
            // 
            this.gcFig.Caption = "Figure";
            this.gcFig.FieldName = "Fig";
            this.gcFig.Name = "gcFig";
            // 
            // MsrmntFigDataFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(128, 305);
            this.Controls.Add(this.gcFigures);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MsrmntFigDataFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MsrmntFigDataFrm_FormClosing);
            this.Load += new System.EventHandler(this.MsrmntFigDataFrm_Load);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.gcFigures, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcFigures)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFigures)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gcFigures;
        private DevExpress.XtraGrid.Views.Grid.GridView gvFigures;
        private DevExpress.XtraGrid.Columns.GridColumn gcFigValue;
        private DevExpress.XtraGrid.Columns.GridColumn gcFig;
    }
}
