/*
 * Shows a figure's image beside a read-only grid of its calculations, in two panels of a split
 * container. SetData fills both panels from one analysis object, and ExportFormToXLS passes the
 * whole control to a library export routine. InitializeComponent must run before either is used.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ILStandardLIB;
using ILVSLib;
using DevExpress.XtraVerticalGrid;
using System.Resources;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Repository;


namespace ObroRel.Msrmnts2d
{
    public class MeasurementFigureAnalysisCtrl : ilUserControl
    {
        SplitContainerControl splitContainerControl1;
        DevExpress.XtraGrid.GridControl xgFigExpr;
        DevExpress.XtraGrid.Views.Grid.GridView xgvFigExpr;
        /// <summary>
        /// This column is never made visible, so Id is bound but hidden.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn gcId;
        DevExpress.XtraGrid.Columns.GridColumn gcFigType;
        DevExpress.XtraGrid.Columns.GridColumn gcExpression;
        DevExpress.XtraGrid.Columns.GridColumn gcValue;
        DevExpress.XtraEditors.PictureEdit peFigImage;

        private System.ComponentModel.IContainer components = null;

        public MeasurementFigureAnalysisCtrl()
        {
            this.InitializeComponent();
        }

        public MeasurementFigureAnalysisCtrl(MeasurementAnalysisCtrl measurementAnalysis)
        {
            this.InitializeComponent();
            // Only this constructor runs PrepareControls, and it does so after the layout exists.
            this.PrepareControls(null, null, "", false);
        }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, null);
        }

        public void SetData(HostServices.FigureAnalysis figAnalysis)
        {
            peFigImage.Image = figAnalysis.Image;
            // Squeeze shrinks a larger image to fit the panel but leaves a smaller one at its own
            // size.
            peFigImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            List<string> propsList = new List<string>();
            // The rows bind through the column FieldNames Id, FigType, Expression and Value.
            ilUIUtils.AssignDataSource(xgFigExpr, figAnalysis.Calcs);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each BeginInit and SuspendLayout here is paired with an EndInit or ResumeLayout at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.xgFigExpr = new DevExpress.XtraGrid.GridControl();
            this.xgvFigExpr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFigType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcExpression = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.peFigImage = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgFigExpr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFigExpr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.peFigImage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.xgFigExpr);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.peFigImage);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(774, 349);
            this.splitContainerControl1.SplitterPosition = 312;
            this.splitContainerControl1.TabIndex = 0;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // xgFigExpr
            // 
            this.xgFigExpr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgFigExpr.Location = new System.Drawing.Point(0, 0);
            this.xgFigExpr.MainView = this.xgvFigExpr;
            this.xgFigExpr.Name = "xgFigExpr";
            this.xgFigExpr.Size = new System.Drawing.Size(312, 349);
            this.xgFigExpr.TabIndex = 0;
            this.xgFigExpr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvFigExpr});
            // 
            // xgvFigExpr
            // 
            this.xgvFigExpr.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcId,
            this.gcFigType,
            this.gcExpression,
            this.gcValue});
            this.xgvFigExpr.GridControl = this.xgFigExpr;
            this.xgvFigExpr.Name = "xgvFigExpr";
            this.xgvFigExpr.OptionsBehavior.Editable = false;
            // 
            // gcId
            // 
            this.gcId.Caption = "Id";
            this.gcId.FieldName = "Id";
            this.gcId.Name = "gcId";
            // 
            // gcFigType
            // 
            this.gcFigType.Caption = "FigType";
            this.gcFigType.FieldName = "FigType";
            this.gcFigType.Name = "gcFigType";
            this.gcFigType.Visible = true;
            this.gcFigType.VisibleIndex = 0;
            this.gcFigType.Width = 58;
            // 
            // gcExpression
            // 
            this.gcExpression.Caption = "Expression";
            this.gcExpression.FieldName = "Expression";
            this.gcExpression.Name = "gcExpression";
            this.gcExpression.Visible = true;
            this.gcExpression.VisibleIndex = 1;
            this.gcExpression.Width = 515;
            // 
            // gcValue
            // 
            this.gcValue.Caption = "Value";
            this.gcValue.FieldName = "Value";
            this.gcValue.Name = "gcValue";
            this.gcValue.Visible = true;
            this.gcValue.VisibleIndex = 2;
            this.gcValue.Width = 94;
            // 
            // peFigImage
            // 
            this.peFigImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peFigImage.Location = new System.Drawing.Point(0, 0);
            this.peFigImage.Name = "peFigImage";
            this.peFigImage.Properties.ReadOnly = true;
            this.peFigImage.Properties.ShowScrollBars = true;
            this.peFigImage.Size = new System.Drawing.Size(457, 349);
            this.peFigImage.TabIndex = 0;
            // 
            // MeasurementFigureAnalysisCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "MeasurementFigureAnalysisCtrl";
            this.Size = new System.Drawing.Size(774, 349);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgFigExpr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFigExpr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.peFigImage.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
