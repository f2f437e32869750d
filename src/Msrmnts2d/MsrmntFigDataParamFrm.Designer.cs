namespace ObroRel.Msrmnts2d
{
    partial class MsrmntFigDataParamFrm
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
            this.lblValue = new DevExpress.XtraEditors.LabelControl();
            this.teValueNum = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teValueNum.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 59);
            this.pcDialog.Size = new System.Drawing.Size(203, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(15, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(114, 8);
            // 
            // lblValue
            // 
            this.lblValue.Location = new System.Drawing.Point(13, 13);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(26, 13);
            this.lblValue.TabIndex = 1;
            this.lblValue.Text = "Value";
            // 
            // teValueNum
            // 
            this.teValueNum.Location = new System.Drawing.Point(93, 10);
            this.teValueNum.Name = "teValueNum";
            this.teValueNum.Size = new System.Drawing.Size(96, 20);
            this.teValueNum.TabIndex = 2;
            // 
            // MsrmntFigDataParamFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(203, 102);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.teValueNum);
            this.Name = "MsrmntFigDataParamFrm";
            this.Controls.SetChildIndex(this.teValueNum, 0);
            this.Controls.SetChildIndex(this.lblValue, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.teValueNum.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblValue;
        private DevExpress.XtraEditors.TextEdit teValueNum;
    }
}
