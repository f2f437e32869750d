namespace ObroRel.Msrmnts2d
{
    partial class MeasurementInstanceCtrl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInstances = new DevExpress.XtraEditors.LabelControl();
            this.luInstances = new DevExpress.XtraEditors.LookUpEdit();
            this.pnlInstanceDetails = new DevExpress.XtraEditors.PanelControl();
            this.teMarkBlockSizeNum = new DevExpress.XtraEditors.TextEdit();
            this.lblMarkBlockSize = new DevExpress.XtraEditors.LabelControl();
            this.cbImageName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblImageName = new DevExpress.XtraEditors.LabelControl();
            this.teBlockValNum = new DevExpress.XtraEditors.TextEdit();
            this.lblBlockVal = new DevExpress.XtraEditors.LabelControl();
            this.sbDeleteInstance = new DevExpress.XtraEditors.SimpleButton();
            this.teWidthNum = new DevExpress.XtraEditors.TextEdit();
            this.lblWidth = new DevExpress.XtraEditors.LabelControl();
            this.teHeightNum = new DevExpress.XtraEditors.TextEdit();
            this.lblHeight = new DevExpress.XtraEditors.LabelControl();
            this.teBaseOffsetNum = new DevExpress.XtraEditors.TextEdit();
            this.lblBaseOffset = new DevExpress.XtraEditors.LabelControl();
            this.teSlope = new DevExpress.XtraEditors.TextEdit();
            this.lblSlope = new DevExpress.XtraEditors.LabelControl();
            this.teDescr = new DevExpress.XtraEditors.TextEdit();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.luInstances.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlInstanceDetails)).BeginInit();
            this.pnlInstanceDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMarkBlockSizeNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbImageName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBlockValNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teWidthNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teHeightNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBaseOffsetNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSlope.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // lblInstances
            // 
            this.lblInstances.Location = new System.Drawing.Point(14, 6);
            this.lblInstances.Name = "lblInstances";
            this.lblInstances.Size = new System.Drawing.Size(47, 13);
            this.lblInstances.TabIndex = 1;
            this.lblInstances.Text = "Instances";
            // 
            // luInstances
            // 
            this.luInstances.Location = new System.Drawing.Point(125, 5);
            this.luInstances.Name = "luInstances";
            this.luInstances.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.luInstances.Size = new System.Drawing.Size(216, 20);
            this.luInstances.TabIndex = 2;
            // 
            // pnlInstanceDetails
            // 
            this.pnlInstanceDetails.Appearance.BackColor = System.Drawing.Color.White;
            this.pnlInstanceDetails.Appearance.Options.UseBackColor = true;
            this.pnlInstanceDetails.Controls.Add(this.teMarkBlockSizeNum);
            this.pnlInstanceDetails.Controls.Add(this.lblMarkBlockSize);
            this.pnlInstanceDetails.Controls.Add(this.cbImageName);
            this.pnlInstanceDetails.Controls.Add(this.lblImageName);
            this.pnlInstanceDetails.Controls.Add(this.teBlockValNum);
            this.pnlInstanceDetails.Controls.Add(this.lblBlockVal);
            this.pnlInstanceDetails.Controls.Add(this.sbDeleteInstance);
            this.pnlInstanceDetails.Controls.Add(this.teWidthNum);
            this.pnlInstanceDetails.Controls.Add(this.lblWidth);
            this.pnlInstanceDetails.Controls.Add(this.teHeightNum);
            this.pnlInstanceDetails.Controls.Add(this.lblHeight);
            this.pnlInstanceDetails.Controls.Add(this.teBaseOffsetNum);
            this.pnlInstanceDetails.Controls.Add(this.lblBaseOffset);
            this.pnlInstanceDetails.Controls.Add(this.teSlope);
            this.pnlInstanceDetails.Controls.Add(this.lblSlope);
            this.pnlInstanceDetails.Controls.Add(this.teDescr);
            this.pnlInstanceDetails.Controls.Add(this.lblDescription);
            this.pnlInstanceDetails.Location = new System.Drawing.Point(0, 31);
            this.pnlInstanceDetails.Name = "pnlInstanceDetails";
            this.pnlInstanceDetails.Size = new System.Drawing.Size(372, 190);
            this.pnlInstanceDetails.TabIndex = 18;
            // 
            // teMarkBlockSizeNum
            // 
            this.teMarkBlockSizeNum.Location = new System.Drawing.Point(274, 155);
            this.teMarkBlockSizeNum.Name = "teMarkBlockSizeNum";
            this.teMarkBlockSizeNum.Size = new System.Drawing.Size(62, 20);
            this.teMarkBlockSizeNum.TabIndex = 41;
            // 
            // lblMarkBlockSize
            // 
            this.lblMarkBlockSize.Location = new System.Drawing.Point(226, 158);
            this.lblMarkBlockSize.Name = "lblMarkBlockSize";
            this.lblMarkBlockSize.Size = new System.Drawing.Size(18, 13);
            this.lblMarkBlockSize.TabIndex = 40;
            this.lblMarkBlockSize.Text = "size";
            // 
            // cbImageName
            // 
            this.cbImageName.Location = new System.Drawing.Point(126, 155);
            this.cbImageName.Name = "cbImageName";
            this.cbImageName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbImageName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbImageName.Size = new System.Drawing.Size(94, 20);
            this.cbImageName.TabIndex = 39;
            // 
            // lblImageName
            // 
            this.lblImageName.Location = new System.Drawing.Point(13, 158);
            this.lblImageName.Name = "lblImageName";
            this.lblImageName.Size = new System.Drawing.Size(93, 13);
            this.lblImageName.TabIndex = 38;
            this.lblImageName.Text = "Σχήμα επισήμανσης";
            // 
            // teBlockValNum
            // 
            this.teBlockValNum.Location = new System.Drawing.Point(126, 130);
            this.teBlockValNum.Name = "teBlockValNum";
            this.teBlockValNum.Size = new System.Drawing.Size(45, 20);
            this.teBlockValNum.TabIndex = 25;
            // 
            // lblBlockVal
            // 
            this.lblBlockVal.Location = new System.Drawing.Point(14, 133);
            this.lblBlockVal.Name = "lblBlockVal";
            this.lblBlockVal.Size = new System.Drawing.Size(41, 13);
            this.lblBlockVal.TabIndex = 37;
            this.lblBlockVal.Text = "Block val";
            // 
            // sbDeleteInstance
            // 
            this.sbDeleteInstance.Location = new System.Drawing.Point(219, 27);
            this.sbDeleteInstance.Name = "sbDeleteInstance";
            this.sbDeleteInstance.Size = new System.Drawing.Size(147, 23);
            this.sbDeleteInstance.TabIndex = 36;
            this.sbDeleteInstance.Text = "Delete instance";
            this.sbDeleteInstance.Click += new System.EventHandler(this.sbDeleteInstance_Click);
            // 
            // teWidthNum
            // 
            this.teWidthNum.Location = new System.Drawing.Point(125, 55);
            this.teWidthNum.Name = "teWidthNum";
            this.teWidthNum.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teWidthNum.Size = new System.Drawing.Size(46, 20);
            this.teWidthNum.TabIndex = 22;
            // 
            // lblWidth
            // 
            this.lblWidth.Location = new System.Drawing.Point(15, 58);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(30, 13);
            this.lblWidth.TabIndex = 34;
            this.lblWidth.Text = "Πάχος";
            // 
            // teHeightNum
            // 
            this.teHeightNum.Location = new System.Drawing.Point(125, 30);
            this.teHeightNum.Name = "teHeightNum";
            this.teHeightNum.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teHeightNum.Size = new System.Drawing.Size(46, 20);
            this.teHeightNum.TabIndex = 21;
            // 
            // lblHeight
            // 
            this.lblHeight.Location = new System.Drawing.Point(15, 33);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(56, 13);
            this.lblHeight.TabIndex = 32;
            this.lblHeight.Text = "Ενιαίο ύψος";
            // 
            // teBaseOffsetNum
            // 
            this.teBaseOffsetNum.Location = new System.Drawing.Point(126, 105);
            this.teBaseOffsetNum.Name = "teBaseOffsetNum";
            this.teBaseOffsetNum.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teBaseOffsetNum.Size = new System.Drawing.Size(46, 20);
            this.teBaseOffsetNum.TabIndex = 24;
            // 
            // lblBaseOffset
            // 
            this.lblBaseOffset.Location = new System.Drawing.Point(15, 108);
            this.lblBaseOffset.Name = "lblBaseOffset";
            this.lblBaseOffset.Size = new System.Drawing.Size(56, 13);
            this.lblBaseOffset.TabIndex = 30;
            this.lblBaseOffset.Text = "Base height";
            // 
            // teSlope
            // 
            this.teSlope.Location = new System.Drawing.Point(126, 80);
            this.teSlope.Name = "teSlope";
            this.teSlope.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teSlope.Size = new System.Drawing.Size(46, 20);
            this.teSlope.TabIndex = 23;
            // 
            // lblSlope
            // 
            this.lblSlope.Location = new System.Drawing.Point(15, 83);
            this.lblSlope.Name = "lblSlope";
            this.lblSlope.Size = new System.Drawing.Size(26, 13);
            this.lblSlope.TabIndex = 28;
            this.lblSlope.Text = "Slope";
            // 
            // teDescr
            // 
            this.teDescr.Location = new System.Drawing.Point(125, 5);
            this.teDescr.Name = "teDescr";
            this.teDescr.Size = new System.Drawing.Size(241, 20);
            this.teDescr.TabIndex = 20;
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(14, 8);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(53, 13);
            this.lblDescription.TabIndex = 19;
            this.lblDescription.Text = "Description";
            // 
            // MeasurementInstanceCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.pnlInstanceDetails);
            this.Controls.Add(this.luInstances);
            this.Controls.Add(this.lblInstances);
            this.Name = "MeasurementInstanceCtrl";
            this.Size = new System.Drawing.Size(375, 280);
            ((System.ComponentModel.ISupportInitialize)(this.luInstances.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlInstanceDetails)).EndInit();
            this.pnlInstanceDetails.ResumeLayout(false);
            this.pnlInstanceDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMarkBlockSizeNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbImageName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBlockValNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teWidthNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teHeightNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBaseOffsetNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSlope.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblInstances;
        private DevExpress.XtraEditors.LookUpEdit luInstances;
        private DevExpress.XtraEditors.PanelControl pnlInstanceDetails;
        private DevExpress.XtraEditors.TextEdit teDescr;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.TextEdit teWidthNum;
        private DevExpress.XtraEditors.LabelControl lblWidth;
        private DevExpress.XtraEditors.TextEdit teHeightNum;
        private DevExpress.XtraEditors.LabelControl lblHeight;
        private DevExpress.XtraEditors.TextEdit teBaseOffsetNum;
        private DevExpress.XtraEditors.LabelControl lblBaseOffset;
        private DevExpress.XtraEditors.TextEdit teSlope;
        private DevExpress.XtraEditors.LabelControl lblSlope;
        public DevExpress.XtraEditors.TextEdit teBlockValNum;
        private DevExpress.XtraEditors.LabelControl lblBlockVal;
        private DevExpress.XtraEditors.SimpleButton sbDeleteInstance;
        public DevExpress.XtraEditors.TextEdit teMarkBlockSizeNum;
        private DevExpress.XtraEditors.LabelControl lblMarkBlockSize;
        private DevExpress.XtraEditors.LabelControl lblImageName;
        public DevExpress.XtraEditors.ComboBoxEdit cbImageName;
    }
}
