namespace ObroRel
{
    partial class SelectDrawingToCompareFrm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel1 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            DevExpress.XtraEditors.Repository.TrackBarLabel trackBarLabel2 = new DevExpress.XtraEditors.Repository.TrackBarLabel();
            this.sbSelectFromFolder = new DevExpress.XtraEditors.SimpleButton();
            this.teDrawingSelected = new DevExpress.XtraEditors.TextEdit();
            this.ceImageComparison = new DevExpress.XtraEditors.CheckEdit();
            this.lblSensitivity = new DevExpress.XtraEditors.LabelControl();
            this.bmSelectDrawing = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bbiGetOrigin = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSetRotation = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSetScale = new DevExpress.XtraBars.BarSubItem();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.ddbCalibrate = new DevExpress.XtraEditors.DropDownButton();
            this.ppCalibrateDrawing = new DevExpress.XtraBars.PopupMenu(this.components);
            this.lblIixedHeight = new DevExpress.XtraEditors.LabelControl();
            this.seImageHeight = new DevExpress.XtraEditors.SpinEdit();
            this.tbcSensitivity = new DevExpress.XtraEditors.TrackBarControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teDrawingSelected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceImageComparison.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmSelectDrawing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppCalibrateDrawing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seImageHeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 192);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // sbSelectFromFolder
            // 
            this.sbSelectFromFolder.Location = new System.Drawing.Point(8, 12);
            this.sbSelectFromFolder.Name = "sbSelectFromFolder";
            this.sbSelectFromFolder.Size = new System.Drawing.Size(118, 20);
            this.sbSelectFromFolder.TabIndex = 11;
            this.sbSelectFromFolder.Text = "Select drawing";
            this.sbSelectFromFolder.Click += new System.EventHandler(this.sbSelectFromFolder_Click);
            // 
            // teDrawingSelected
            // 
            this.teDrawingSelected.Enabled = false;
            this.teDrawingSelected.Location = new System.Drawing.Point(132, 12);
            this.teDrawingSelected.Name = "teDrawingSelected";
            this.teDrawingSelected.Properties.ReadOnly = true;
            this.teDrawingSelected.Size = new System.Drawing.Size(308, 20);
            this.teDrawingSelected.TabIndex = 12;
            // 
            // ceImageComparison
            // 
            this.ceImageComparison.Location = new System.Drawing.Point(8, 50);
            this.ceImageComparison.Name = "ceImageComparison";
            this.ceImageComparison.Properties.Caption = "Image comparison";
            this.ceImageComparison.Properties.DisplayValueChecked = "1";
            this.ceImageComparison.Properties.DisplayValueGrayed = "0";
            this.ceImageComparison.Properties.DisplayValueUnchecked = "0";
            this.ceImageComparison.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ceImageComparison.Size = new System.Drawing.Size(118, 19);
            this.ceImageComparison.TabIndex = 13;
            this.ceImageComparison.CheckStateChanged += new System.EventHandler(this.ceImageComparison_CheckStateChanged);
            // 
            // lblSensitivity
            // 
            this.lblSensitivity.Location = new System.Drawing.Point(10, 95);
            this.lblSensitivity.Name = "lblSensitivity";
            this.lblSensitivity.Size = new System.Drawing.Size(49, 13);
            this.lblSensitivity.TabIndex = 14;
            this.lblSensitivity.Text = "Sensitivity";
            // 
            // bmSelectDrawing
            // 
            this.bmSelectDrawing.DockControls.Add(this.barDockControlTop);
            this.bmSelectDrawing.DockControls.Add(this.barDockControlBottom);
            this.bmSelectDrawing.DockControls.Add(this.barDockControlLeft);
            this.bmSelectDrawing.DockControls.Add(this.barDockControlRight);
            this.bmSelectDrawing.Form = this;
            this.bmSelectDrawing.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiGetOrigin,
            this.bbiSetRotation,
            this.bbiSetScale});
            this.bmSelectDrawing.MaxItemId = 9;
            this.bmSelectDrawing.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1,
            this.repositoryItemComboBox1});
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(463, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 235);
            this.barDockControlBottom.Size = new System.Drawing.Size(463, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 235);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(463, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 235);
            // 
            // bbiGetOrigin
            // 
            this.bbiGetOrigin.Caption = "Set origin";
            this.bbiGetOrigin.Id = 0;
            this.bbiGetOrigin.Name = "bbiGetOrigin";
            this.bbiGetOrigin.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiGetOrigin_ItemClick);
            // 
            // bbiSetRotation
            // 
            this.bbiSetRotation.Caption = "Set rotation";
            this.bbiSetRotation.Id = 2;
            this.bbiSetRotation.Name = "bbiSetRotation";
            this.bbiSetRotation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSetRotation_ItemClick);
            // 
            // bbiSetScale
            // 
            this.bbiSetScale.Caption = "Set scale";
            this.bbiSetScale.Id = 8;
            this.bbiSetScale.Name = "bbiSetScale";
            // 
            // repositoryItemImageComboBox1
            // 
            this.repositoryItemImageComboBox1.AutoHeight = false;
            this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox1.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("On drawing", "D", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("1:100", "1:100", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("1:1000", "1:1000", -1)});
            this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Items.AddRange(new object[] {
            "On drawing",
            "1:1000",
            "1:100",
            "1:10"});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // ddbCalibrate
            // 
            this.ddbCalibrate.DropDownControl = this.ppCalibrateDrawing;
            this.ddbCalibrate.Location = new System.Drawing.Point(305, 46);
            this.ddbCalibrate.MenuManager = this.bmSelectDrawing;
            this.ddbCalibrate.Name = "ddbCalibrate";
            this.ddbCalibrate.Size = new System.Drawing.Size(135, 23);
            this.ddbCalibrate.TabIndex = 20;
            this.ddbCalibrate.Text = "Calibrate";
            // 
            // ppCalibrateDrawing
            // 
            this.ppCalibrateDrawing.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSetRotation),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSetScale),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiGetOrigin)});
            this.ppCalibrateDrawing.Manager = this.bmSelectDrawing;
            this.ppCalibrateDrawing.Name = "ppCalibrateDrawing";
            // 
            // lblIixedHeight
            // 
            this.lblIixedHeight.Location = new System.Drawing.Point(10, 157);
            this.lblIixedHeight.Name = "lblIixedHeight";
            this.lblIixedHeight.Size = new System.Drawing.Size(63, 13);
            this.lblIixedHeight.TabIndex = 25;
            this.lblIixedHeight.Text = "Image height";
            // 
            // seImageHeight
            // 
            this.seImageHeight.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seImageHeight.Location = new System.Drawing.Point(109, 154);
            this.seImageHeight.MenuManager = this.bmSelectDrawing;
            this.seImageHeight.Name = "seImageHeight";
            this.seImageHeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true)});
            this.seImageHeight.Size = new System.Drawing.Size(43, 20);
            this.seImageHeight.TabIndex = 26;
            // 
            // tbcSensitivity
            // 
            this.tbcSensitivity.EditValue = null;
            this.tbcSensitivity.Location = new System.Drawing.Point(105, 79);
            this.tbcSensitivity.MenuManager = this.bmSelectDrawing;
            this.tbcSensitivity.Name = "tbcSensitivity";
            this.tbcSensitivity.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.tbcSensitivity.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            trackBarLabel1.Label = "0";
            trackBarLabel2.Label = "10";
            trackBarLabel2.Value = 10;
            this.tbcSensitivity.Properties.Labels.AddRange(new DevExpress.XtraEditors.Repository.TrackBarLabel[] {
            trackBarLabel1,
            trackBarLabel2});
            this.tbcSensitivity.Properties.ShowLabels = true;
            this.tbcSensitivity.Properties.ShowValueToolTip = true;
            this.tbcSensitivity.Size = new System.Drawing.Size(104, 72);
            this.tbcSensitivity.TabIndex = 31;
            // 
            // SelectDrawingToCompareFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(463, 235);
            this.Controls.Add(this.tbcSensitivity);
            this.Controls.Add(this.seImageHeight);
            this.Controls.Add(this.lblIixedHeight);
            this.Controls.Add(this.ddbCalibrate);
            this.Controls.Add(this.lblSensitivity);
            this.Controls.Add(this.ceImageComparison);
            this.Controls.Add(this.sbSelectFromFolder);
            this.Controls.Add(this.teDrawingSelected);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SelectDrawingToCompareFrm";
            this.Text = "Select drawing to compare";
            this.Shown += new System.EventHandler(this.SelectDrawingToCompareFrm_Shown);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.teDrawingSelected, 0);
            this.Controls.SetChildIndex(this.sbSelectFromFolder, 0);
            this.Controls.SetChildIndex(this.ceImageComparison, 0);
            this.Controls.SetChildIndex(this.lblSensitivity, 0);
            this.Controls.SetChildIndex(this.ddbCalibrate, 0);
            this.Controls.SetChildIndex(this.lblIixedHeight, 0);
            this.Controls.SetChildIndex(this.seImageHeight, 0);
            this.Controls.SetChildIndex(this.tbcSensitivity, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.teDrawingSelected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceImageComparison.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmSelectDrawing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppCalibrateDrawing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seImageHeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton sbSelectFromFolder;
        private DevExpress.XtraEditors.TextEdit teDrawingSelected;
        private DevExpress.XtraEditors.CheckEdit ceImageComparison;
        private DevExpress.XtraEditors.LabelControl lblSensitivity;
        private DevExpress.XtraBars.BarManager bmSelectDrawing;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiGetOrigin;
        private DevExpress.XtraBars.BarButtonItem bbiSetRotation;
        private DevExpress.XtraEditors.DropDownButton ddbCalibrate;
        private DevExpress.XtraBars.PopupMenu ppCalibrateDrawing;
        private DevExpress.XtraEditors.LabelControl lblIixedHeight;
        private DevExpress.XtraEditors.SpinEdit seImageHeight;
        private DevExpress.XtraEditors.TrackBarControl tbcSensitivity;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraBars.BarSubItem bbiSetScale;
    }
}
