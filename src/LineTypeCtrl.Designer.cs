namespace ObroRel
{
    partial class LineTypeCtrl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.luLineTypeMode = new DevExpress.XtraEditors.LookUpEdit();
            this.lblLineType = new DevExpress.XtraEditors.LabelControl();
            this.lblLineWeight = new DevExpress.XtraEditors.LabelControl();
            this.icbLineWeight = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.seTransparencyNum = new DevExpress.XtraEditors.SpinEdit();
            this.lblLineColorTransparency = new DevExpress.XtraEditors.LabelControl();
            this.teLineWidthNum = new DevExpress.XtraEditors.TextEdit();
            this.lblLineWidth = new DevExpress.XtraEditors.LabelControl();
            this.lblLinePosition = new DevExpress.XtraEditors.LabelControl();
            this.luLinePosition = new DevExpress.XtraEditors.LookUpEdit();
            this.lblUnit = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.luLineTypeMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icbLineWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seTransparencyNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teLineWidthNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.luLinePosition.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // luLineTypeMode
            // 
            this.luLineTypeMode.Location = new System.Drawing.Point(112, 17);
            this.luLineTypeMode.Name = "luLineTypeMode";
            this.luLineTypeMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.luLineTypeMode.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Descr", "DEscription")});
            this.luLineTypeMode.Size = new System.Drawing.Size(304, 20);
            this.luLineTypeMode.TabIndex = 1;
            // 
            // lblLineType
            // 
            this.lblLineType.Location = new System.Drawing.Point(16, 20);
            this.lblLineType.Name = "lblLineType";
            this.lblLineType.Size = new System.Drawing.Size(44, 13);
            this.lblLineType.TabIndex = 2;
            this.lblLineType.Text = "Line type";
            // 
            // lblLineWeight
            // 
            this.lblLineWeight.Location = new System.Drawing.Point(16, 46);
            this.lblLineWeight.Name = "lblLineWeight";
            this.lblLineWeight.Size = new System.Drawing.Size(54, 13);
            this.lblLineWeight.TabIndex = 3;
            this.lblLineWeight.Text = "Line weight";
            // 
            // icbLineWeight
            // 
            this.icbLineWeight.Location = new System.Drawing.Point(112, 43);
            this.icbLineWeight.Name = "icbLineWeight";
            this.icbLineWeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.icbLineWeight.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.icbLineWeight.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("1", "1", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("2", "2", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("3", "3", -1)});
            this.icbLineWeight.Size = new System.Drawing.Size(304, 20);
            this.icbLineWeight.TabIndex = 27;
            // 
            // seTransparencyNum
            // 
            this.seTransparencyNum.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seTransparencyNum.Location = new System.Drawing.Point(112, 121);
            this.seTransparencyNum.Name = "seTransparencyNum";
            this.seTransparencyNum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.seTransparencyNum.Properties.IsFloatValue = false;
            this.seTransparencyNum.Properties.Mask.EditMask = "N00";
            this.seTransparencyNum.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.seTransparencyNum.Size = new System.Drawing.Size(46, 20);
            this.seTransparencyNum.TabIndex = 38;
            // 
            // lblLineColorTransparency
            // 
            this.lblLineColorTransparency.Location = new System.Drawing.Point(14, 124);
            this.lblLineColorTransparency.Name = "lblLineColorTransparency";
            this.lblLineColorTransparency.Size = new System.Drawing.Size(66, 13);
            this.lblLineColorTransparency.TabIndex = 37;
            this.lblLineColorTransparency.Text = "Transparency";
            // 
            // teLineWidthNum
            // 
            this.teLineWidthNum.Location = new System.Drawing.Point(112, 69);
            this.teLineWidthNum.Name = "teLineWidthNum";
            this.teLineWidthNum.Properties.Mask.ShowPlaceHolders = false;
            this.teLineWidthNum.Size = new System.Drawing.Size(52, 20);
            this.teLineWidthNum.TabIndex = 36;
            // 
            // lblLineWidth
            // 
            this.lblLineWidth.Location = new System.Drawing.Point(14, 72);
            this.lblLineWidth.Name = "lblLineWidth";
            this.lblLineWidth.Size = new System.Drawing.Size(48, 13);
            this.lblLineWidth.TabIndex = 35;
            this.lblLineWidth.Text = "Line width";
            // 
            // lblLinePosition
            // 
            this.lblLinePosition.Location = new System.Drawing.Point(14, 98);
            this.lblLinePosition.Name = "lblLinePosition";
            this.lblLinePosition.Size = new System.Drawing.Size(59, 13);
            this.lblLinePosition.TabIndex = 40;
            this.lblLinePosition.Text = "Line position";
            // 
            // luLinePosition
            // 
            this.luLinePosition.Location = new System.Drawing.Point(112, 95);
            this.luLinePosition.Name = "luLinePosition";
            this.luLinePosition.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.luLinePosition.Size = new System.Drawing.Size(304, 20);
            this.luLinePosition.TabIndex = 41;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(170, 72);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(18, 13);
            this.lblUnit.TabIndex = 42;
            this.lblUnit.Text = "unit";
            // 
            // LineTypeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.luLinePosition);
            this.Controls.Add(this.lblLinePosition);
            this.Controls.Add(this.seTransparencyNum);
            this.Controls.Add(this.lblLineColorTransparency);
            this.Controls.Add(this.teLineWidthNum);
            this.Controls.Add(this.lblLineWidth);
            this.Controls.Add(this.icbLineWeight);
            this.Controls.Add(this.lblLineWeight);
            this.Controls.Add(this.lblLineType);
            this.Controls.Add(this.luLineTypeMode);
            this.Name = "LineTypeCtrl";
            this.Size = new System.Drawing.Size(463, 155);
            this.Load += new System.EventHandler(this.UserControl1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.luLineTypeMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icbLineWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seTransparencyNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teLineWidthNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.luLinePosition.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LookUpEdit luLineTypeMode;
        private DevExpress.XtraEditors.LabelControl lblLineType;
        private DevExpress.XtraEditors.LabelControl lblLineWeight;
        private DevExpress.XtraEditors.ImageComboBoxEdit icbLineWeight;
        private DevExpress.XtraEditors.SpinEdit seTransparencyNum;
        private DevExpress.XtraEditors.LabelControl lblLineColorTransparency;
        private DevExpress.XtraEditors.TextEdit teLineWidthNum;
        private DevExpress.XtraEditors.LabelControl lblLineWidth;
        private DevExpress.XtraEditors.LabelControl lblLinePosition;
        private DevExpress.XtraEditors.LookUpEdit luLinePosition;
        private DevExpress.XtraEditors.LabelControl lblUnit;
    }
}
