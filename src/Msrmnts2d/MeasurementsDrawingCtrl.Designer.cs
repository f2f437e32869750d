namespace ObroRel.Msrmnts2d
{
    partial class MeasurementsDrawingCtrl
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

        private void InitializeComponent()
        {
            this.vfcMeasurementsDrawing = new vdControls.vdFramedControl();
            this.SuspendLayout();
            // 
            // vfcMeasurementsDrawing
            // 
            this.vfcMeasurementsDrawing.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vfcMeasurementsDrawing.DisplayPolarCoord = false;
            this.vfcMeasurementsDrawing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vfcMeasurementsDrawing.HistoryLines = ((uint)(3u));
            this.vfcMeasurementsDrawing.Location = new System.Drawing.Point(0, 0);
            this.vfcMeasurementsDrawing.Name = "vfcMeasurementsDrawing";
            this.vfcMeasurementsDrawing.PropertyGridWidth = ((uint)(300u));
            this.vfcMeasurementsDrawing.Size = new System.Drawing.Size(770, 614);
            this.vfcMeasurementsDrawing.TabIndex = 0;
            // 
            // MeasurementsDrawingCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.vfcMeasurementsDrawing);
            this.Name = "MeasurementsDrawingCtrl";
            this.Size = new System.Drawing.Size(770, 614);
            this.Load += new System.EventHandler(this.MeasurementsDrawingCtrl_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private vdControls.vdFramedControl vfcMeasurementsDrawing;
    }
}
