namespace ObroRel
{
 partial class LibMeasurementFrm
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
   this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
   this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
   this.sbOK = new DevExpress.XtraEditors.SimpleButton();
   this.rbMeasurementType = new DevExpress.XtraEditors.RadioGroup();
   this.lblDescription = new DevExpress.XtraEditors.LabelControl();
   this.teDescr = new DevExpress.XtraEditors.TextEdit();
   this.lblType = new DevExpress.XtraEditors.LabelControl();
   this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
   this.gcParameters = new DevExpress.XtraEditors.GroupControl();
   this.xgParams = new DevExpress.XtraGrid.GridControl();
   this.xgvParams = new DevExpress.XtraGrid.Views.Grid.GridView();
   this.gcParamDescr = new DevExpress.XtraGrid.Columns.GridColumn();
   this.gcParamValue = new DevExpress.XtraGrid.Columns.GridColumn();
   this.gcParamCode = new DevExpress.XtraGrid.Columns.GridColumn();
   this.gcParamGetValueInDrawing = new DevExpress.XtraGrid.Columns.GridColumn();
   this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
   this.gcCalculations = new DevExpress.XtraEditors.GroupControl();
   this.xgFuncs = new DevExpress.XtraGrid.GridControl();
   this.xgvFuncs = new DevExpress.XtraGrid.Views.Grid.GridView();
   this.gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
   this.gcFunc = new DevExpress.XtraGrid.Columns.GridColumn();
   ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
   this.panelControl1.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.rbMeasurementType.Properties)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
   this.splitContainerControl1.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.gcParameters)).BeginInit();
   this.gcParameters.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.xgParams)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.xgvParams)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.gcCalculations)).BeginInit();
   this.gcCalculations.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).BeginInit();
   this.SuspendLayout();
   // 
   // ttcCommon
   // 
   this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
   this.ttcCommon.Appearance.Options.UseFont = true;
   this.ttcCommon.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ttc_GetActiveObjectInfo);
   // 
   // panelControl1
   // 
   this.panelControl1.Controls.Add(this.sbCancel);
   this.panelControl1.Controls.Add(this.sbOK);
   this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
   this.panelControl1.Location = new System.Drawing.Point(0, 435);
   this.panelControl1.Name = "panelControl1";
   this.panelControl1.Size = new System.Drawing.Size(424, 37);
   this.panelControl1.TabIndex = 2;
   // 
   // sbCancel
   // 
   this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
   this.sbCancel.Location = new System.Drawing.Point(335, 6);
   this.sbCancel.Name = "sbCancel";
   this.sbCancel.Size = new System.Drawing.Size(75, 23);
   this.sbCancel.TabIndex = 1;
   this.sbCancel.Text = "Ακύρωση";
   // 
   // sbOK
   // 
   this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.sbOK.Location = new System.Drawing.Point(243, 6);
   this.sbOK.Name = "sbOK";
   this.sbOK.Size = new System.Drawing.Size(75, 23);
   this.sbOK.TabIndex = 0;
   this.sbOK.Text = "Αποθήκευση";
   this.sbOK.Click += new System.EventHandler(this.sbOK_Click);
   // 
   // rbMeasurementType
   // 
   this.rbMeasurementType.Location = new System.Drawing.Point(72, 39);
   this.rbMeasurementType.Name = "rbMeasurementType";
   this.rbMeasurementType.Properties.Columns = 4;
   this.rbMeasurementType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
   new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Tεμαχίων"),
   new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "Μήκους"),
   new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "Επιφάνειας"),
   new DevExpress.XtraEditors.Controls.RadioGroupItem(4, "Όγκου")});
   this.rbMeasurementType.Size = new System.Drawing.Size(338, 31);
   this.rbMeasurementType.TabIndex = 12;
   // 
   // lblDescription
   // 
   this.lblDescription.Location = new System.Drawing.Point(12, 16);
   this.lblDescription.Name = "lblDescription";
   this.lblDescription.Size = new System.Drawing.Size(52, 13);
   this.lblDescription.TabIndex = 13;
   this.lblDescription.Text = "Περιγραφή";
   // 
   // teDescr
   // 
   this.teDescr.Location = new System.Drawing.Point(72, 13);
   this.teDescr.Name = "teDescr";
   this.teDescr.Size = new System.Drawing.Size(338, 20);
   this.teDescr.TabIndex = 14;
   // 
   // lblType
   // 
   this.lblType.Location = new System.Drawing.Point(12, 48);
   this.lblType.Name = "lblType";
   this.lblType.Size = new System.Drawing.Size(29, 13);
   this.lblType.TabIndex = 15;
   this.lblType.Text = "Τύπος";
   // 
   // splitContainerControl1
   // 
   this.splitContainerControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
   | System.Windows.Forms.AnchorStyles.Left) 
   | System.Windows.Forms.AnchorStyles.Right)));
   this.splitContainerControl1.Horizontal = false;
   this.splitContainerControl1.Location = new System.Drawing.Point(0, 76);
   this.splitContainerControl1.Name = "splitContainerControl1";
   this.splitContainerControl1.Panel1.Controls.Add(this.gcParameters);
   this.splitContainerControl1.Panel1.Text = "Panel1";
   this.splitContainerControl1.Panel2.Controls.Add(this.gcCalculations);
   this.splitContainerControl1.Panel2.Text = "Panel2";
   this.splitContainerControl1.Size = new System.Drawing.Size(424, 353);
   this.splitContainerControl1.SplitterPosition = 179;
   this.splitContainerControl1.TabIndex = 16;
   this.splitContainerControl1.Text = "splitContainerControl1";
   // 
   // gcParameters
   // 
   this.gcParameters.Controls.Add(this.xgParams);
   this.gcParameters.Dock = System.Windows.Forms.DockStyle.Fill;
   this.gcParameters.Location = new System.Drawing.Point(0, 0);
   this.gcParameters.Name = "gcParameters";
   this.gcParameters.Size = new System.Drawing.Size(424, 179);
   this.gcParameters.TabIndex = 21;
   this.gcParameters.Text = "Παράμετροι";
   // 
   // xgParams
   // 
   this.xgParams.Dock = System.Windows.Forms.DockStyle.Fill;
   this.xgParams.Location = new System.Drawing.Point(2, 20);
   this.xgParams.MainView = this.xgvParams;
   this.xgParams.Name = "xgParams";
   this.xgParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
   this.repositoryItemCheckEdit1});
   this.xgParams.Size = new System.Drawing.Size(420, 157);
   this.xgParams.TabIndex = 4;
   this.xgParams.UseEmbeddedNavigator = true;
   this.xgParams.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
   this.xgvParams});
   // 
   // xgvParams
   // 
   this.xgvParams.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
   this.gcParamDescr,
   this.gcParamValue,
   this.gcParamCode,
   this.gcParamGetValueInDrawing});
   this.xgvParams.GridControl = this.xgParams;
   this.xgvParams.Name = "xgvParams";
   this.xgvParams.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
   this.xgvParams.OptionsView.ShowGroupPanel = false;
   // 
   // gcParamDescr
   // 
   this.gcParamDescr.Caption = "Περιγραφή";
   this.gcParamDescr.FieldName = "Descr";
   this.gcParamDescr.Name = "gcParamDescr";
   this.gcParamDescr.Visible = true;
   this.gcParamDescr.VisibleIndex = 1;
   this.gcParamDescr.Width = 204;
   // 
   // gcParamValue
   // 
   this.gcParamValue.Caption = "Τιμή";
   this.gcParamValue.FieldName = "Value";
   this.gcParamValue.Name = "gcParamValue";
   this.gcParamValue.Visible = true;
   this.gcParamValue.VisibleIndex = 2;
   this.gcParamValue.Width = 38;
   // 
   // gcParamCode
   // 
   this.gcParamCode.Caption = "Κωδικός";
   this.gcParamCode.FieldName = "Code";
   this.gcParamCode.Name = "gcParamCode";
   this.gcParamCode.Visible = true;
   this.gcParamCode.VisibleIndex = 0;
   this.gcParamCode.Width = 53;
   // 
   // gcParamGetValueInDrawing
   // 
   this.gcParamGetValueInDrawing.Caption = "Μέτρηση σε σχέδιο";
   this.gcParamGetValueInDrawing.ColumnEdit = this.repositoryItemCheckEdit1;
   this.gcParamGetValueInDrawing.FieldName = "GetValueInDrawing";
   this.gcParamGetValueInDrawing.Name = "gcParamGetValueInDrawing";
   this.gcParamGetValueInDrawing.Visible = true;
   this.gcParamGetValueInDrawing.VisibleIndex = 3;
   this.gcParamGetValueInDrawing.Width = 108;
   // 
   // repositoryItemCheckEdit1
   // 
   this.repositoryItemCheckEdit1.AutoHeight = false;
   this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
   this.repositoryItemCheckEdit1.ValueChecked = 1;
   this.repositoryItemCheckEdit1.ValueUnchecked = 0;
   // 
   // gcCalculations
   // 
   this.gcCalculations.Controls.Add(this.xgFuncs);
   this.gcCalculations.Dock = System.Windows.Forms.DockStyle.Fill;
   this.gcCalculations.Location = new System.Drawing.Point(0, 0);
   this.gcCalculations.Name = "gcCalculations";
   this.gcCalculations.Size = new System.Drawing.Size(424, 169);
   this.gcCalculations.TabIndex = 21;
   this.gcCalculations.Text = "Υπολογισμοί";
   // 
   // xgFuncs
   // 
   this.xgFuncs.Dock = System.Windows.Forms.DockStyle.Fill;
   this.xgFuncs.Location = new System.Drawing.Point(2, 20);
   this.xgFuncs.MainView = this.xgvFuncs;
   this.xgFuncs.Name = "xgFuncs";
   this.xgFuncs.Size = new System.Drawing.Size(420, 147);
   this.xgFuncs.TabIndex = 3;
   this.xgFuncs.ToolTipController = this.ttcCommon;
   this.xgFuncs.UseEmbeddedNavigator = true;
   this.xgFuncs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
   this.xgvFuncs});
   // 
   // xgvFuncs
   // 
   this.xgvFuncs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
   this.gcDescr,
   this.gcFunc});
   this.xgvFuncs.GridControl = this.xgFuncs;
   this.xgvFuncs.Name = "xgvFuncs";
   this.xgvFuncs.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
   this.xgvFuncs.OptionsView.ShowGroupPanel = false;
   // 
   // gcDescr
   // 
   this.gcDescr.Caption = "Περιγραφή";
   this.gcDescr.FieldName = "Descr";
   this.gcDescr.Name = "gcDescr";
   this.gcDescr.Visible = true;
   this.gcDescr.VisibleIndex = 0;
   this.gcDescr.Width = 138;
   // 
   // gcFunc
   // 
   this.gcFunc.Caption = "Παράσταση";
   this.gcFunc.FieldName = "Func";
   this.gcFunc.Name = "gcFunc";
   this.gcFunc.Visible = true;
   this.gcFunc.VisibleIndex = 1;
   this.gcFunc.Width = 265;
   // 
   // LibMeasurementFrm
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.ClientSize = new System.Drawing.Size(424, 472);
   this.ControlBox = false;
   this.Controls.Add(this.splitContainerControl1);
   this.Controls.Add(this.lblType);
   this.Controls.Add(this.teDescr);
   this.Controls.Add(this.lblDescription);
   this.Controls.Add(this.rbMeasurementType);
   this.Controls.Add(this.panelControl1);
   this.Name = "LibMeasurementFrm";
   this.ShowInTaskbar = false;
   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
   this.Text = "Μέτρηση";
   this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LibMeasurementFrm_FormClosing);
   this.Load += new System.EventHandler(this.LibMeasurementFrm_Load);
   this.ClientSizeChanged += new System.EventHandler(this.LibMeasurementFrm_ClientSizeChanged);
   ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
   this.panelControl1.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.rbMeasurementType.Properties)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
   this.splitContainerControl1.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.gcParameters)).EndInit();
   this.gcParameters.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.xgParams)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.xgvParams)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.gcCalculations)).EndInit();
   this.gcCalculations.ResumeLayout(false);
   ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).EndInit();
   this.ResumeLayout(false);
   this.PerformLayout();
   }

  #endregion

  private DevExpress.XtraEditors.PanelControl panelControl1;
  private DevExpress.XtraEditors.SimpleButton sbOK;
  private DevExpress.XtraEditors.SimpleButton sbCancel;
  private DevExpress.XtraEditors.RadioGroup rbMeasurementType;
  private DevExpress.XtraEditors.LabelControl lblDescription;
  private DevExpress.XtraEditors.TextEdit teDescr;
  private DevExpress.XtraEditors.LabelControl lblType;
  private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
  private DevExpress.XtraEditors.GroupControl gcParameters;
  private DevExpress.XtraGrid.GridControl xgParams;
  private DevExpress.XtraGrid.Views.Grid.GridView xgvParams;
  private DevExpress.XtraGrid.Columns.GridColumn gcParamDescr;
  private DevExpress.XtraGrid.Columns.GridColumn gcParamValue;
  private DevExpress.XtraGrid.Columns.GridColumn gcParamCode;
  private DevExpress.XtraGrid.Columns.GridColumn gcParamGetValueInDrawing;
  private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
  private DevExpress.XtraEditors.GroupControl gcCalculations;
  private DevExpress.XtraGrid.GridControl xgFuncs;
  private DevExpress.XtraGrid.Views.Grid.GridView xgvFuncs;
  private DevExpress.XtraGrid.Columns.GridColumn gcDescr;
  private DevExpress.XtraGrid.Columns.GridColumn gcFunc;
 }
}
