namespace ObroRel
{
    partial class nmtxMeasurementsToBOQTableFrm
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
            this.bbiAddBOQItemAndClose = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddBOQItemAndContinue = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).BeginInit();
            this.SuspendLayout();
            // 
            // bmProject
            // 
            this.bmProject.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiAddBOQItemAndClose,
            this.bbiAddBOQItemAndContinue});
            // 
            // bar3
            // 
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddBOQItemAndClose),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddBOQItemAndContinue)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Visible = true;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bbiAddBOQItemAndClose
            // 
            this.bbiAddBOQItemAndClose.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.bbiAddBOQItemAndClose.Border = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.bbiAddBOQItemAndClose.Caption = "Add Estimate Item and Close";
            this.bbiAddBOQItemAndClose.CategoryGuid = new System.Guid("9c5ea406-0c1d-4a93-aea2-b5be86a2bf51");
            this.bbiAddBOQItemAndClose.Id = 134;
            this.bbiAddBOQItemAndClose.Name = "bbiAddBOQItemAndClose";
            this.bbiAddBOQItemAndClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddBOQItemAndClose_ItemClick);
            // 
            // bbiAddBOQItemAndContinue
            // 
            this.bbiAddBOQItemAndContinue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.bbiAddBOQItemAndContinue.Border = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.bbiAddBOQItemAndContinue.Caption = "Add Estimate Item and Continue";
            this.bbiAddBOQItemAndContinue.CategoryGuid = new System.Guid("9c5ea406-0c1d-4a93-aea2-b5be86a2bf51");
            this.bbiAddBOQItemAndContinue.Id = 135;
            this.bbiAddBOQItemAndContinue.Name = "bbiAddBOQItemAndContinue";
            this.bbiAddBOQItemAndContinue.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddBOQItemAndContinue_ItemClick);
            // 
            // nmtxMeasurementsToBOQTableFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1273, 618);
            this.Name = "nmtxMeasurementsToBOQTableFrm";
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.BarButtonItem bbiAddBOQItemAndClose;
        private DevExpress.XtraBars.BarButtonItem bbiAddBOQItemAndContinue;
    }
}
