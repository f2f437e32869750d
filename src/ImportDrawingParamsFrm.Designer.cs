namespace ObroRel
{
    partial class ImportDrawingParamsFrm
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
            this.pdcImportDrawingParams = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.pgcImportDrawingParams = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erDpi = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erIgnorePoints = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erMaxEntitiesNo = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erCheckWithPreviousNo = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erTextHeightFactor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erPln2PointDist = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erTextWidthFactor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.riCheckBox = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.erConvertWhiteElements = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgcImportDrawingParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCheckBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 261);
            this.pcDialog.Size = new System.Drawing.Size(436, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(-655, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(-556, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pdcImportDrawingParams
            // 
            this.pdcImportDrawingParams.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pdcImportDrawingParams.Location = new System.Drawing.Point(0, 191);
            this.pdcImportDrawingParams.Name = "pdcImportDrawingParams";
            this.pdcImportDrawingParams.PropertyGrid = this.pgcImportDrawingParams;
            this.pdcImportDrawingParams.Size = new System.Drawing.Size(436, 70);
            this.pdcImportDrawingParams.TabIndex = 10;
            this.pdcImportDrawingParams.TabStop = false;
            // 
            // pgcImportDrawingParams
            // 
            this.pgcImportDrawingParams.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.pgcImportDrawingParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgcImportDrawingParams.Location = new System.Drawing.Point(0, 0);
            this.pgcImportDrawingParams.Name = "pgcImportDrawingParams";
            this.pgcImportDrawingParams.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgcImportDrawingParams.RecordWidth = 42;
            this.pgcImportDrawingParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riCheckBox});
            this.pgcImportDrawingParams.RowHeaderWidth = 158;
            this.pgcImportDrawingParams.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral});
            this.pgcImportDrawingParams.Size = new System.Drawing.Size(436, 191);
            this.pgcImportDrawingParams.TabIndex = 11;
            // 
            // crGeneral
            // 
            this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erDpi,
            this.erIgnorePoints,
            this.erMaxEntitiesNo,
            this.erCheckWithPreviousNo,
            this.erTextHeightFactor,
            this.erPln2PointDist,
            this.erTextWidthFactor,
            this.erConvertWhiteElements});
            this.crGeneral.Name = "crGeneral";
            this.crGeneral.Properties.Caption = "Pdf parameters";
            // 
            // erDpi
            // 
            this.erDpi.Name = "erDpi";
            this.erDpi.Properties.Caption = "Dpi";
            this.erDpi.Properties.FieldName = "Dpi";
            // 
            // erIgnorePoints
            // 
            this.erIgnorePoints.IsChildRowsLoaded = true;
            this.erIgnorePoints.Name = "erIgnorePoints";
            this.erIgnorePoints.Properties.Caption = "IgnorePoints";
            this.erIgnorePoints.Properties.FieldName = "IgnorePoints";
            this.erIgnorePoints.Properties.RowEdit = this.riCheckBox;
            // 
            // erMaxEntitiesNo
            // 
            this.erMaxEntitiesNo.Height = 16;
            this.erMaxEntitiesNo.IsChildRowsLoaded = true;
            this.erMaxEntitiesNo.Name = "erMaxEntitiesNo";
            this.erMaxEntitiesNo.Properties.Caption = "MaxEntitiesNo";
            this.erMaxEntitiesNo.Properties.FieldName = "MaxEntitiesNo";
            // 
            // erCheckWithPreviousNo
            // 
            this.erCheckWithPreviousNo.Height = 16;
            this.erCheckWithPreviousNo.IsChildRowsLoaded = true;
            this.erCheckWithPreviousNo.Name = "erCheckWithPreviousNo";
            this.erCheckWithPreviousNo.Properties.Caption = "CheckWithPreviousNo";
            this.erCheckWithPreviousNo.Properties.FieldName = "CheckWithPreviousNo";
            // 
            // erTextHeightFactor
            // 
            this.erTextHeightFactor.Height = 16;
            this.erTextHeightFactor.IsChildRowsLoaded = true;
            this.erTextHeightFactor.Name = "erTextHeightFactor";
            this.erTextHeightFactor.Properties.Caption = "TextHeightFactor";
            this.erTextHeightFactor.Properties.FieldName = "TextHeightFactor";
            // 
            // erPln2PointDist
            // 
            this.erPln2PointDist.IsChildRowsLoaded = true;
            this.erPln2PointDist.Name = "erPln2PointDist";
            this.erPln2PointDist.Properties.Caption = "Pln2PointDist";
            this.erPln2PointDist.Properties.FieldName = "Pln2PointDist";
            // 
            // erTextWidthFactor
            // 
            this.erTextWidthFactor.Height = 16;
            this.erTextWidthFactor.IsChildRowsLoaded = true;
            this.erTextWidthFactor.Name = "erTextWidthFactor";
            this.erTextWidthFactor.Properties.Caption = "TextWidthFactor";
            this.erTextWidthFactor.Properties.FieldName = "TextWidthFactor";
            // 
            // riCheckBox
            // 
            this.riCheckBox.AutoHeight = false;
            this.riCheckBox.Name = "riCheckBox";
            // 
            // erConvertWhiteElements
            // 
            this.erConvertWhiteElements.Name = "erConvertWhiteElements";
            this.erConvertWhiteElements.Properties.Caption = "ConvertWhiteElements";
            this.erConvertWhiteElements.Properties.FieldName = "ConvertWhiteElements";
            this.erConvertWhiteElements.Properties.RowEdit = this.riCheckBox;
            // 
            // ImportDrawingParamsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(436, 304);
            this.Controls.Add(this.pgcImportDrawingParams);
            this.Controls.Add(this.pdcImportDrawingParams);
            this.Name = "ImportDrawingParamsFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Import drawings parameters";
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.pdcImportDrawingParams, 0);
            this.Controls.SetChildIndex(this.pgcImportDrawingParams, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgcImportDrawingParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCheckBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraVerticalGrid.PropertyDescriptionControl pdcImportDrawingParams;
        private DevExpress.XtraVerticalGrid.PropertyGridControl pgcImportDrawingParams;
        private DevExpress.XtraVerticalGrid.Rows.CategoryRow crGeneral;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erPln2PointDist;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erTextWidthFactor;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erTextHeightFactor;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erCheckWithPreviousNo;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMaxEntitiesNo;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riCheckBox;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erIgnorePoints;
        private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erDpi;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow erConvertWhiteElements;
    }
}
