/*
 * Shows a project's measurement analysis as a tree of rows above a strip of figure tabs, and can
 * export either view to a spreadsheet. LoadData must run first: it builds the analysis, binds the
 * flattened rows to the tree by Id and ParentId, and creates one tab per figure. Until then, both
 * exports return without doing anything. Each focus change in the tree calls SetFiguresVisibility,
 * which hides every tab, then shows and numbers only the tabs whose names match the focused row.
 * Tree event handlers choose node icons, rewrite cell text, hide lone instance rows and colour
 * some cells red.
 */
namespace ObroRel.Msrmnts2d
{
    using HostServices;
    using RsrcMngr;
    using ILVSLib;
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTab;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.Nodes.Operations;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Forms;

    public class MeasurementAnalysisCtrl : ilUserControl
    {
        /// <summary>
        /// Null until LoadData runs; ToXLS checks it before exporting, and LoadFigures reads its
        /// FiguresList.
        /// </summary>
        private MeasurementsAnalysis m_MeasurementsAnalysis = null;

        /// <summary>
        /// Flat list of every row in the tree and the source of its BindingList. Handlers use
        /// TreeListNode.Id as an index into this list, so its order must stay the same as the bound
        /// list.
        /// </summary>
        private List<MeasurementsAnalysisRow> MeasurementsAnalysisTree { get; set; }
        private ProjectDomain Proj { get; set; }
        private List<MeasurementsAnalysisRow> WBSList { get; set; }
        /// <summary>
        /// Icon keys for work-package rows, indexed by the WIType value; GetSelectImage maps WIType
        /// 10 to the last entry.
        /// </summary>
        private string[] m_WPImages;
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.BarManager bmMeasurementsAnalysis;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem bbiExportFigures;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraTreeList.TreeList tlMeasurementsAnalysis;
        private DevExpress.XtraTab.XtraTabControl xtcFigures;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        /// <summary>
        /// Placeholder figure panel; LoadFigures clears all tab pages, so this page does not
        /// survive a LoadData call.
        /// </summary>
        private MeasurementFigureAnalysisCtrl measurementFigureAnalysisCtrl1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlDescription;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlMsrmntType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlInstanceParams;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlFormula;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlRowType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlWPValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlUnit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlR;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlL;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlA;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlFormulaNoSymbols;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlExpression;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlInstanceSign;
        private BarSubItem bbiXLS;
        private BarButtonItem bbiExportTree;
        private Bar bar4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWIType;

        #endregion

        // ===========================================================================
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ===========================================================================
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmMeasurementsAnalysis = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.bar4 = new DevExpress.XtraBars.Bar();
            this.bbiXLS = new DevExpress.XtraBars.BarSubItem();
            this.bbiExportFigures = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportTree = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.tlMeasurementsAnalysis = new DevExpress.XtraTreeList.TreeList();
            this.tlRowType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlMsrmntType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlInstanceParams = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlFormula = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlWPValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlR = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlL = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlA = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlFormulaNoSymbols = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlExpression = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlInstanceSign = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtcFigures = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.measurementFigureAnalysisCtrl1 = new ObroRel.Msrmnts2d.MeasurementFigureAnalysisCtrl();
            this.tlcWIType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementsAnalysis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlMeasurementsAnalysis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcFigures)).BeginInit();
            this.xtcFigures.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ttcCommon.
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmMeasurementsAnalysis
            // 
            this.bmMeasurementsAnalysis.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3,
            this.bar4});
            this.bmMeasurementsAnalysis.DockControls.Add(this.barDockControlTop);
            this.bmMeasurementsAnalysis.DockControls.Add(this.barDockControlBottom);
            this.bmMeasurementsAnalysis.DockControls.Add(this.barDockControlLeft);
            this.bmMeasurementsAnalysis.DockControls.Add(this.barDockControlRight);
            this.bmMeasurementsAnalysis.Form = this;
            this.bmMeasurementsAnalysis.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiExportFigures,
            this.bbiXLS,
            this.bbiExportTree});
            this.bmMeasurementsAnalysis.MainMenu = this.bar2;
            this.bmMeasurementsAnalysis.MaxItemId = 5;
            this.bmMeasurementsAnalysis.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Tools";
            this.bar1.Visible = false;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // bar4
            // 
            this.bar4.BarName = "tlbrTools";
            this.bar4.DockCol = 0;
            this.bar4.DockRow = 2;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiXLS)});
            this.bar4.OptionsBar.AllowQuickCustomization = false;
            this.bar4.OptionsBar.DrawBorder = false;
            this.bar4.OptionsBar.DrawDragBorder = false;
            this.bar4.OptionsBar.UseWholeRow = true;
            this.bar4.Text = "tlbrTools";
            // 
            // bbiXLS
            // 
            this.bbiXLS.Caption = "Export";
            this.bbiXLS.Hint = "Export";
            this.bbiXLS.Id = 2;
            this.bbiXLS.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportFigures),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportTree)});
            this.bbiXLS.Name = "bbiXLS";
            this.bbiXLS.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bbiExportFigures
            // 
            this.bbiExportFigures.Caption = "Export figures";
            this.bbiExportFigures.Id = 1;
            this.bbiExportFigures.Name = "bbiExportFigures";
            this.bbiExportFigures.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiXLS_ItemClick);
            // 
            // bbiExportTree
            // 
            this.bbiExportTree.Caption = "Export tree";
            this.bbiExportTree.Id = 3;
            this.bbiExportTree.Name = "bbiExportTree";
            this.bbiExportTree.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportTree_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmMeasurementsAnalysis;
            this.barDockControlTop.Size = new System.Drawing.Size(880, 78);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 460);
            this.barDockControlBottom.Manager = this.bmMeasurementsAnalysis;
            this.barDockControlBottom.Size = new System.Drawing.Size(880, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 78);
            this.barDockControlLeft.Manager = this.bmMeasurementsAnalysis;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 382);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(880, 78);
            this.barDockControlRight.Manager = this.bmMeasurementsAnalysis;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 382);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 78);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.tlMeasurementsAnalysis);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.xtcFigures);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(880, 382);
            this.splitContainerControl1.SplitterPosition = 210;
            this.splitContainerControl1.TabIndex = 6;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // tlMeasurementsAnalysis
            // 
            this.tlMeasurementsAnalysis.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlRowType,
            this.tlDescription,
            this.tlUnit,
            this.tlMsrmntType,
            this.tlValue,
            this.tlInstanceParams,
            this.tlFormula,
            this.tlWPValue,
            this.tlR,
            this.tlL,
            this.tlA,
            this.tlFormulaNoSymbols,
            this.tlExpression,
            this.tlInstanceSign,
            this.tlcWIType});
            this.tlMeasurementsAnalysis.DataSource = null;
            this.tlMeasurementsAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlMeasurementsAnalysis.Location = new System.Drawing.Point(0, 0);
            this.tlMeasurementsAnalysis.Name = "tlMeasurementsAnalysis";
            this.tlMeasurementsAnalysis.OptionsBehavior.Editable = false;
            this.tlMeasurementsAnalysis.OptionsBehavior.PopulateServiceColumns = true;
            this.tlMeasurementsAnalysis.Size = new System.Drawing.Size(880, 167);
            this.tlMeasurementsAnalysis.TabIndex = 2;
            this.tlMeasurementsAnalysis.FilterNode += new DevExpress.XtraTreeList.FilterNodeEventHandler(this.tlMeasurementsAnalysis_FilterNode);
            this.tlMeasurementsAnalysis.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.tlMeasurementsAnalysis_NodeCellStyle);
            this.tlMeasurementsAnalysis.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.tlMeasurementsAnalysis_AfterFocusNode);
            this.tlMeasurementsAnalysis.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.tlMeasurementsAnalysis_CustomDrawNodeCell);
            // 
            // tlRowType
            // 
            this.tlRowType.Caption = "RowType";
            this.tlRowType.FieldName = "RowType";
            this.tlRowType.Name = "tlRowType";
            // 
            // tlDescription
            // 
            this.tlDescription.Caption = "Description";
            this.tlDescription.FieldName = "Description";
            this.tlDescription.Name = "tlDescription";
            this.tlDescription.Visible = true;
            this.tlDescription.VisibleIndex = 0;
            this.tlDescription.Width = 104;
            // 
            // tlUnit
            // 
            this.tlUnit.Caption = "Unit";
            this.tlUnit.FieldName = "Unit";
            this.tlUnit.Name = "tlUnit";
            this.tlUnit.Visible = true;
            this.tlUnit.VisibleIndex = 1;
            this.tlUnit.Width = 28;
            // 
            // tlMsrmntType
            // 
            this.tlMsrmntType.Caption = "MsrmntType";
            this.tlMsrmntType.FieldName = "MsrmntType";
            this.tlMsrmntType.Name = "tlMsrmntType";
            this.tlMsrmntType.Visible = true;
            this.tlMsrmntType.VisibleIndex = 2;
            this.tlMsrmntType.Width = 28;
            // 
            // tlValue
            // 
            this.tlValue.Caption = "Value";
            this.tlValue.FieldName = "Value";
            this.tlValue.Name = "tlValue";
            this.tlValue.Visible = true;
            this.tlValue.VisibleIndex = 4;
            this.tlValue.Width = 46;
            // 
            // tlInstanceParams
            // 
            this.tlInstanceParams.Caption = "InstanceParams";
            this.tlInstanceParams.FieldName = "InstanceParams";
            this.tlInstanceParams.Name = "tlInstanceParams";
            this.tlInstanceParams.Visible = true;
            this.tlInstanceParams.VisibleIndex = 6;
            this.tlInstanceParams.Width = 76;
            // 
            // tlFormula
            // 
            this.tlFormula.Caption = "Formula";
            this.tlFormula.FieldName = "Formula";
            this.tlFormula.Name = "tlFormula";
            this.tlFormula.Visible = true;
            this.tlFormula.VisibleIndex = 5;
            this.tlFormula.Width = 116;
            // 
            // tlWPValue
            // 
            this.tlWPValue.Caption = "WPValue";
            this.tlWPValue.FieldName = "WPValue";
            this.tlWPValue.Name = "tlWPValue";
            this.tlWPValue.Visible = true;
            this.tlWPValue.VisibleIndex = 11;
            this.tlWPValue.Width = 64;
            // 
            // tlR
            // 
            this.tlR.Caption = "R";
            this.tlR.FieldName = "R";
            this.tlR.Name = "tlR";
            this.tlR.Visible = true;
            this.tlR.VisibleIndex = 7;
            this.tlR.Width = 33;
            // 
            // tlL
            // 
            this.tlL.Caption = "L";
            this.tlL.FieldName = "L";
            this.tlL.Name = "tlL";
            this.tlL.Visible = true;
            this.tlL.VisibleIndex = 8;
            this.tlL.Width = 41;
            // 
            // tlA
            // 
            this.tlA.Caption = "A";
            this.tlA.FieldName = "A";
            this.tlA.Name = "tlA";
            this.tlA.Visible = true;
            this.tlA.VisibleIndex = 9;
            this.tlA.Width = 45;
            // 
            // tlFormulaNoSymbols
            // 
            this.tlFormulaNoSymbols.Caption = "FormulaNoSymbols";
            this.tlFormulaNoSymbols.FieldName = "FormulaNoSymbols";
            this.tlFormulaNoSymbols.Name = "tlFormulaNoSymbols";
            this.tlFormulaNoSymbols.Visible = true;
            this.tlFormulaNoSymbols.VisibleIndex = 10;
            this.tlFormulaNoSymbols.Width = 198;
            // 
            // tlExpression
            // 
            this.tlExpression.Caption = "Expression";
            this.tlExpression.FieldName = "ExpressionNoSign";
            this.tlExpression.Name = "tlExpression";
            this.tlExpression.Visible = true;
            this.tlExpression.VisibleIndex = 3;
            this.tlExpression.Width = 83;
            // 
            // tlInstanceSign
            // 
            this.tlInstanceSign.Caption = "InstanceSign";
            this.tlInstanceSign.FieldName = "InstanceSign";
            this.tlInstanceSign.Name = "tlInstanceSign";
            // 
            // xtcFigures
            // 
            this.xtcFigures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcFigures.Location = new System.Drawing.Point(0, 0);
            this.xtcFigures.Name = "xtcFigures";
            this.xtcFigures.SelectedTabPage = this.xtraTabPage1;
            this.xtcFigures.Size = new System.Drawing.Size(880, 210);
            this.xtcFigures.TabIndex = 0;
            this.xtcFigures.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1});
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.measurementFigureAnalysisCtrl1);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(874, 182);
            this.xtraTabPage1.Text = "xtraTabPage1";
            // 
            // measurementFigureAnalysisCtrl1
            // 
            this.measurementFigureAnalysisCtrl1.AssociatedForm = null;
            this.measurementFigureAnalysisCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measurementFigureAnalysisCtrl1.FrmCode = "";
            this.measurementFigureAnalysisCtrl1.FrmDataSet = null;
            this.measurementFigureAnalysisCtrl1.FrmIsReadOnly = false;
            this.measurementFigureAnalysisCtrl1.Location = new System.Drawing.Point(0, 0);
            this.measurementFigureAnalysisCtrl1.Name = "measurementFigureAnalysisCtrl1";
            this.measurementFigureAnalysisCtrl1.RsrcAuxContainers = null;
            this.measurementFigureAnalysisCtrl1.Size = new System.Drawing.Size(874, 182);
            this.measurementFigureAnalysisCtrl1.TabIndex = 0;
            // 
            // tlcWIType
            // 
            this.tlcWIType.Caption = "WIType";
            this.tlcWIType.FieldName = "WIType";
            this.tlcWIType.Name = "tlcWIType";
            // 
            // MeasurementAnalysisCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MeasurementAnalysisCtrl";
            this.Size = new System.Drawing.Size(880, 483);
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementsAnalysis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlMeasurementsAnalysis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtcFigures)).EndInit();
            this.xtcFigures.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ===========================================================================
        public MeasurementAnalysisCtrl()
        {
            this.InitializeComponent();

            base.PrepareControls(bmMeasurementsAnalysis, null, "", false);

            // Needs the bar manager created by InitializeComponent; it returns without wiring
            // icons when the manager has no image list.
            SetupImages();

            // Removes the expand/collapse entries from the tree's context menu; LoadData expands
            // every node itself.
            tlMeasurementsAnalysis.OptionsMenu.ShowExpandCollapseItems = false;
        }

        /// <summary>
        /// Export form to XLS.
        /// </summary>
        /// <param name="XLSFilename">File name.</param>
        public override void ExportFormToXLS(string XLSFilename)
        {
            // Hands this control and its bar manager to the shared export routine.
            ilLIB.ExportFormControls(XLSFilename, this, bmMeasurementsAnalysis);
        }

        #region Excel creation

        /// <summary>
        /// Shared by both Export menu items: false writes the figures through ExportToXLS, and true
        /// writes the tree rows through TreeToXLS. The chosen operation visits the tree nodes
        /// through NodesIterator; after a successful write, the user is asked whether to open the
        /// file.
        /// </summary>
        private void ToXLS(bool exportTree)
        {
            // Nothing is exported before LoadData has built the analysis.
            if (m_MeasurementsAnalysis == null || MeasurementsAnalysisTree == null) return;

            // In developer mode the save dialog starts from a fixed path; an empty result means
            // the user cancelled.
            string filename = ilLIB.GetFileToSave(exnConsts.XLSFileFilter,
                ilLIB.DevMode ? @"c:\0_c\MeasurementsAnalysis.xlsx" : string.Empty);
            if (filename == string.Empty) return;

            // An existing file that is open elsewhere is reported with a resource message and is
            // not overwritten.
            if (File.Exists(filename) && ilLIB.IsFileOpen(filename))
            {
                ilLIB.MsgBoxRsrc("FileIsOpen");
                return;
            }

            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                TreeListOperation op;
                if (!exportTree)
                    op = new ExportToXLS(m_MeasurementsAnalysis, MeasurementsAnalysisTree, filename);
                else
                    op = new TreeToXLS(MeasurementsAnalysisTree, filename);

                // BeginUpdate and EndUpdate suppress redraws while the operation walks every node.
                tlMeasurementsAnalysis.BeginUpdate();
                tlMeasurementsAnalysis.NodesIterator.DoOperation(op);
                tlMeasurementsAnalysis.EndUpdate();
            }
            catch (Exception exc)
            {
                // On failure, the resource text plus the exception message is shown and the method
                // returns, so the open-file prompt is skipped; the finally block still restores
                // the cursor.
                XtraMessageBox.Show(ResourceMngr.GetStrRsrc("ProblemCreatingDocument") + $"\n{exc.Message}");
                return;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("AskOpenXLS"),
                ResourceMngr.GetStrRsrc("OpenXLS"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.Yes)
                ilLIB.OpenFile(filename);
        }

        /// <summary>
        /// Wired to the "Export figures" item, not to the Export submenu itself.
        /// </summary>
        private void bbiXLS_ItemClick(object sender, ItemClickEventArgs e) { ToXLS(false); }
        private void bbiExportTree_ItemClick(object sender, ItemClickEventArgs e) { ToXLS(true); }

        #endregion

        #region Figures

        /// <summary>
        /// proj supplies the OperationId and the MeasurementWPs table, and wpGID and msrmntGID go
        /// on to Build. Calling this again replaces the analysis, the tree data and all figure
        /// tabs.
        /// </summary>
        public void LoadData(ProjectDomain proj, Guid wpGID, Guid msrmntGID)
        {
            Proj = proj;

            m_MeasurementsAnalysis = new MeasurementsAnalysis(Proj.OperationId);
            m_MeasurementsAnalysis.Build(proj, wpGID, msrmntGID, true);

            // Union joins the work-package, measurement and instance rows in that order and drops
            // repeats by the rows' equality; node ids index into the resulting list.
            MeasurementsAnalysisTree = m_MeasurementsAnalysis.WBSList
                .Union(m_MeasurementsAnalysis.MeasurementsList)
                .Union(m_MeasurementsAnalysis.InstancesList)
                .ToList();

            // 1. Load visual records into the MeasurementsAnalysis form
            tlMeasurementsAnalysis.BeginUpdate();

            // Rows link by Id and ParentId; rows whose ParentId is Guid.Empty become root nodes.
            tlMeasurementsAnalysis.KeyFieldName = "Id";
            tlMeasurementsAnalysis.ParentFieldName = "ParentId";
            tlMeasurementsAnalysis.RootValue = Guid.Empty;
            ilUIUtils.AssignDataSource(tlMeasurementsAnalysis, new BindingList<MeasurementsAnalysisRow>(MeasurementsAnalysisTree));
            tlMeasurementsAnalysis.ForceInitialize();
            tlMeasurementsAnalysis.ExpandAll();

            tlMeasurementsAnalysis.EndUpdate();

            // WP measurement analysis
            if(wpGID == Guid.Empty)
            {
                // With no work package given, the formula, instance-parameter, WP value and
                // symbol-free formula columns are hidden.
                tlFormula.Visible = false;
                tlInstanceParams.Visible = false;
                tlWPValue.Visible = false;
                tlFormulaNoSymbols.Visible = false;
            }
            // Figures are built after binding, so SetFiguresVisibility can read the focused node
            // of the new tree.
            LoadFigures();
        }

        private void LoadFigures()
        {
            // Clearing also drops the placeholder page from the designer.
            xtcFigures.TabPages.Clear();

            foreach (var fig in m_MeasurementsAnalysis.FiguresList)
            {
                var page = new XtraTabPage();
                // The name "{MsrmntId}_{InstanceNo}" is the key that ShowFigures matches; for
                // example, measurement id g with instance 2 gives "g_2".
                page.Name = string.Format("{0}_{1}", fig.MsrmntId, fig.InstanceNo) ;

                xtcFigures.TabPages.Add(page);

                // Each figure gets its own panel, which is given a reference to this control.
                var ctrl = new MeasurementFigureAnalysisCtrl(this);
                ctrl.SetData(fig.FigAnalysis);

                page.Controls.Add(ctrl);
                ctrl.Dock = DockStyle.Fill;
            }

            SetFiguresVisibility();
        }

        /// <summary>
        /// Shows the tabs for one measurement and numbers them through cntr. The caller shares cntr
        /// across calls, so captions run 1, 2, 3 across several measurements.
        /// </summary>
        private void ShowFigures(Guid msrmntId, int instanceNo, ref int cntr)
        {
            // With instanceNo -1 the pattern is "g_", which the loop matches as a prefix, so every
            // instance of measurement g is shown; any other number must match the whole name. For
            // example, with cntr at 0, pages g_0 and g_1 become visible with captions 1 and 2.
            var pattern = msrmntId.ToString() + "_" + (instanceNo != -1 ? instanceNo.ToString() : "") ;

            foreach (XtraTabPage page in xtcFigures.TabPages)
                if (instanceNo != -1
                    ? string.Equals(page.Name, pattern, StringComparison.InvariantCultureIgnoreCase)
                    : page.Name.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    cntr++;
                    page.Text = cntr.ToString();
                    page.PageVisible = true;
                }
        }

        /// <summary>
        /// Hides every tab, then shows only the figures for the focused row, inside a
        /// BeginUpdate/EndUpdate pair; the finally block ends the update even on the early return.
        /// </summary>
        void SetFiguresVisibility()
        {
            try
            {
                xtcFigures.BeginUpdate();

                foreach (XtraTabPage page in xtcFigures.TabPages) page.PageVisible = false;

                // we could temporarily hide some figures
                if (tlMeasurementsAnalysis.FocusedNode == null) return;
                // The focused node's Id indexes the flat list directly.
                var mar = MeasurementsAnalysisTree[tlMeasurementsAnalysis.FocusedNode.Id];

                int cntr = 0;
                // An instanceParams row shows all its instances. A workpackage row shows every
                // instance of each direct child row. An instance row shows the single page for its
                // parent's id and its own instance number.
                if(mar.RowType == MeasurementsAnalysisRowType.instanceParams)
                    ShowFigures(mar.Id, -1, ref cntr);
                else if (mar.RowType == MeasurementsAnalysisRowType.workpackage)
                {
                    // A work package's children are found by ParentId in the flat list, not
                    // through the tree nodes.
                    var insts = MeasurementsAnalysisTree.Where(m => m.ParentId == mar.Id);
                    foreach(var inst in insts)
                        ShowFigures(inst.Id, -1, ref cntr);
                }
                else if (mar.RowType == MeasurementsAnalysisRowType.instance)
                    ShowFigures(mar.ParentId, mar.InstanceNo, ref cntr);
            }
            finally
            {
                xtcFigures.EndUpdate();
            }
        }

        #endregion

        /// <summary>
        /// Loads the icon set into the bar manager's image list and hooks GetSelectImage, which
        /// then resolves icons by key at draw time.
        /// </summary>
        private void SetupImages()
        {
            if (bmMeasurementsAnalysis.Images == null) return;

            var imgLst = bmMeasurementsAnalysis.Images as ImageList;
            ResourceMngr.RsrcMngr.LoadImages(imgLst, "WorkItem_16;GroupItem_16;MeasurementItem_16;DetailsOneLine_16;bzprcITEM16;bzprcPROD16;bzprcSTRUC16");

            // Position matters: the index equals WIType, and index 0 is also used when WIType is
            // DBNull.
            m_WPImages = new string[] {
                "WorkItem_16",
                "bzprcITEM16", "bzprcPROD16", "bzprcSTRUC16"
            };

            tlMeasurementsAnalysis.SelectImageList = this.bmMeasurementsAnalysis.Images;
            this.tlMeasurementsAnalysis.GetSelectImage += tlMeasurementsAnalysis_GetSelectImage;
        }

        /// <summary>
        /// Picks each node's icon from its RowType; other types get index -1, which means no icon.
        /// A work-package row with WIType 2 gets bzprcPROD16, and one with WIType 10 gets
        /// bzprcSTRUC16.
        /// </summary>
        private void tlMeasurementsAnalysis_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            if (e.Node != null)
            {
                string name = "";
                var type = default(MeasurementsAnalysisRowType);
                type = (MeasurementsAnalysisRowType)e.Node.GetValue(tlRowType);

                if (type == MeasurementsAnalysisRowType.instanceParams)
                    name = "MeasurementItem_16";
                else if (type == MeasurementsAnalysisRowType.workpackage)
                {
                    var wt = e.Node.GetValue(this.tlcWIType);
                    if (wt == DBNull.Value)
                        name = m_WPImages[0];
                    else
                    {
                        var wtype = ilLIB.o2i(wt);
                        name = m_WPImages[ wtype == 10 ? 3 : wtype];
                    }

                }
                else if (type == MeasurementsAnalysisRowType.group)
                    name = "GroupItem_16";
                else if (type == MeasurementsAnalysisRowType.instance)
                    name = "DetailsOneLine_16";

                // IndexOfKey yields -1 when the key was not loaded, so a missing image also shows
                // no icon.
                if (name != "")
                    e.NodeImageIndex = 
                        (this.bmMeasurementsAnalysis.Images as ImageList).Images.IndexOfKey(name);
                else
                    e.NodeImageIndex = -1;
            }
        }

        #region Events
        /// <summary>
        /// Every focus change rebuilds which figure tabs are visible.
        /// </summary>
        private void tlMeasurementsAnalysis_AfterFocusNode(object sender, NodeEventArgs e)
        {
            SetFiguresVisibility();
        }

        /// <summary>
        /// Sums the Value column of the MeasurementWPs rows for the work package, narrowed to one
        /// measurement when msrmntNode is given. It returns 0 for a null node or when no rows
        /// match. Both ids come from the flat list through node Id and are quoted into a
        /// DataTable.Select filter.
        /// </summary>
        double GetWPValue(TreeListNode wpNode, TreeListNode msrmntNode)
        {
            if (wpNode == null) return 0;

            var query = $"(WPGID = '{MeasurementsAnalysisTree[wpNode.Id].Id}')";

            if(msrmntNode != null)
                query += $" and (MSRMNTGID = '{MeasurementsAnalysisTree[msrmntNode.Id].Id}')";

            DataRow[] wpRows = Proj.MeasurementWPs.Select(query);
            double value = 0;

            foreach (var row in wpRows) value += Convert.ToDouble(row["Value"]);

            return value;
        }

        /// <summary>
        /// Changes the displayed text only; the bound values stay unchanged.
        /// </summary>
        private void tlMeasurementsAnalysis_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Node != null)
            {
                var type = default(MeasurementsAnalysisRowType);
                type = (MeasurementsAnalysisRowType)e.Node.GetValue(tlRowType);

                if (e.Column == tlDescription)
                {
                }
                else if (e.Column == tlMsrmntType)
                {
                    // Cleared first, so rows other than instanceParams, and codes outside 1 to 4,
                    // show an empty cell.
                    e.CellText = "";

                    if (type == MeasurementsAnalysisRowType.instanceParams)
                    {
                        // The stored value is parsed through its string form, so a non-numeric
                        // value would throw here.
                        var mt = Convert.ToInt32(e.Node.GetValue(tlMsrmntType).ToString());

                        switch (mt)
                        {
                            case 1:
                                e.CellText = "C";
                                break;
                            case 2:
                                e.CellText = "L";
                                break;
                            case 3:
                                e.CellText = "A";
                                break;
                            case 4:
                                e.CellText = "V";
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if( (e.Column == tlInstanceParams) || 
                    (e.Column == tlFormulaNoSymbols) || 
                    (e.Column == tlFormula) || 
                    (e.Column == tlExpression)
                    )
                {
                    // Formula-like columns go through ilLIB.Func2View for display; a null value
                    // shows as empty.
                    var val = e.Node.GetValue(e.Column);
                    if (val == null) e.CellText = ""; else e.CellText = ilLIB.Func2View(val.ToString());
                }
            }
        }

        /// <summary>
        /// Hides an instance row when it is its parent's only child, so a parent with one instance
        /// shows no separate instance line; setting Handled applies this choice in place of the
        /// default filtering.
        /// </summary>
        private void tlMeasurementsAnalysis_FilterNode(object sender, FilterNodeEventArgs e)
        {
            if (e.Node != null)
            {
                var type = default(MeasurementsAnalysisRowType);
                type = (MeasurementsAnalysisRowType)e.Node.GetValue(tlRowType);

                if( (type == MeasurementsAnalysisRowType.instance) && (e.Node.ParentNode != null) && (e.Node.ParentNode.Nodes.Count == 1) )
                {
                    e.Node.Visible = false;
                    e.Handled = true;
                }
            }
        }

        private void tlMeasurementsAnalysis_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Cells in rows whose InstanceSign is -1 are drawn in red; the value is unboxed
            // straight to int, so the column must hold an int.
            if((int)e.Node.GetValue(tlInstanceSign) == -1)
                e.Appearance.ForeColor = Color.Red;
        }
        #endregion
    }
}
