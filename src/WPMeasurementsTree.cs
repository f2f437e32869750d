/*
 * Shows a project's work-package tree as a read-only tree list, with measurement rows nested under
 * work-item rows, and exports it to Excel. The constructor loads the node icons into the bar
 * manager's image list. The Load handler restores the saved layout and then calls Init, which
 * attaches lookup editors, builds the bound table through PrepareTable and sorts and expands the
 * tree. While the tree is shown, the draw and image events rewrite cell text and pick node icons
 * from the row's ObjType. TreeListToXLS picks a column set from an export code from 1 to 4, writes
 * a gray header row and runs an ExportNodes operation over the tree's nodes before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using ILStandardLIB;
using ILVSLib;
using Activatar.ApplicationShellLibrary.BusinessClasses;
using Activatar.Workbench.Navigators;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.IO;
using FlexCel.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using RsrcMngr;
using System.ServiceModel;
using Licensing;

namespace ObroRel
{
    public class WPMeasurementsTreeFrm : ilForm
    {
        DevExpress.XtraPrinting.PrintingSystem psWPMeasurements;
        DevExpress.XtraBars.BarManager bmWPMeasurements;
        DevExpress.XtraBars.Bar bar1;
        DevExpress.XtraBars.BarButtonItem bbiPrint;
        DevExpress.XtraBars.Bar bar2;
        DevExpress.XtraBars.Bar bar3;
        DevExpress.XtraBars.BarDockControl barDockControlTop;
        DevExpress.XtraBars.BarDockControl barDockControlBottom;
        DevExpress.XtraBars.BarDockControl barDockControlLeft;
        DevExpress.XtraBars.BarDockControl barDockControlRight;
        public DevExpress.XtraTreeList.TreeList tlWPs;
        DevExpress.XtraBars.BarButtonItem bbiExportWPs;
        DevExpress.XtraBars.BarButtonItem bbiExportWPMeasurements;
        DevExpress.XtraBars.BarButtonItem bbiExportFrm;
        DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit1;
        DevExpress.XtraBars.BarButtonItem bmExportWPMeasurements2;
        public TreeListColumn tlcExpr;
        public TreeListColumn tlcObjPos;
        public TreeListColumn tlcWPDescr;
        public TreeListColumn tlcSheet;
        public TreeListColumn tlcObjType;
        public TreeListColumn tlcQnt;
        public TreeListColumn tlcUnit;
        public TreeListColumn tlcPrice;
        public TreeListColumn tlcColor;
        public TreeListColumn tlcComments;
        public TreeListColumn tlcCateg;
        public TreeListColumn tlcCost;
        public TreeListColumn tlcWPCode;
        public TreeListColumn tlcWPId;
        DevExpress.XtraBars.BarSubItem bbiXLS;
        TreeListColumn tlcDrawing;
        DevExpress.XtraBars.BarButtonItem bbiExit;
        TreeListColumn tlcInstanceParams;
        TreeListColumn tlcFormulaNoSymbols;
        TreeListColumn tlcFormula;
        TreeListColumn tlcMSRMNTValue;
        TreeListColumn tlcWIType;
        /// <summary>
        /// Image indexes in a fixed order: work item, then the three bzprc icons.
        /// tlWPs_GetSelectImage indexes this list by WIType, so reordering the Add calls changes
        /// which icon each type gets.
        /// </summary>
        List<int> m_WPImageIDs = new List<int>();
        /// <summary>
        /// Stays -1 (no image) until the project constructor resolves the key; IndexOfKey also
        /// yields -1 if the key was not loaded.
        /// </summary>
        private int fGroupImageId = -1;
        private int fMeasurementImageId = -1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds only the designer controls; Proj and the image indexes are left unset.
        /// </summary>
        public WPMeasurementsTreeFrm()
        {
            InitializeComponent();
        }
        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmWPMeasurements);
        }
        /// <summary>
        /// The operation id goes to the base form; Proj must be set before Load, because Init and
        /// PrepareTable read it.
        /// </summary>
        public WPMeasurementsTreeFrm(ProjectDomain proj)
            : base(proj.OperationId)
        {
            InitializeComponent();
            Proj = proj;

            PrepareControls(bmWPMeasurements);

            ImageList l = bmWPMeasurements.Images as ImageList;
            // Keys are separated by semicolons; the indexes below are looked up by the same key
            // strings, so a renamed key must change in both places.
            ResourceMngr.RsrcMngr.LoadImages(l, "WorkItem_16;GroupItem_16;MeasurementItem_16;bzprcITEM16;bzprcPROD16;bzprcSTRUC16");
            m_WPImageIDs.Add(l.Images.IndexOfKey("WorkItem_16"));
            m_WPImageIDs.Add(l.Images.IndexOfKey("bzprcITEM16"));
            m_WPImageIDs.Add(l.Images.IndexOfKey("bzprcPROD16"));
            m_WPImageIDs.Add(l.Images.IndexOfKey("bzprcSTRUC16"));
            fGroupImageId = (bmWPMeasurements.Images as ImageList).Images.IndexOfKey("GroupItem_16");
            fMeasurementImageId = (bmWPMeasurements.Images as ImageList).Images.IndexOfKey("MeasurementItem_16");
            // Makes the NodeImageIndex values set in tlWPs_GetSelectImage refer to this image
            // list.
            tlWPs.SelectImageList = bmWPMeasurements.Images;
            PrepareDXPopupMenuItem(tlWPs, "ResetLayout");
        }

        /// <summary>
        /// Changing either value makes stored layouts compare as a different layout version from
        /// the current one.
        /// </summary>
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "B3DF267A-5D6B-4F23-9EA1-44E020985190";
            tlWPs.OptionsLayout.LayoutVersion = "906E4D95-4BF5-4980-A938-624D9B35FE4F";
        }

        private ProjectDomain Proj {get;set;}
        private DataTable Drawings { get; set; }
        private DataTable Msrmnts { get; set; }

        /// <summary>
        /// Runs from the Load handler after the layout is restored. Key and parent fields plus the
        /// WBS root GID turn the flat table into a hierarchy. The wait cursor is restored in
        /// finally, even if a load fails.
        /// </summary>
        private void Init()
        {
            Cursor holdCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Drawings = Proj.GetDrawings();
                Msrmnts = Proj.Measurements.Copy();
                tlWPs.KeyFieldName = "WPGID";
                tlWPs.ParentFieldName = "ObjParentGID";
                tlWPs.RootValue = Proj.Services.ProjectsHostServices.WBSRootGID;

                // tlcDrawing and tlcSheet both bind SheetGID but resolve it through different
                // tables: drawing titles here and sheet titles below. Clearing the buttons makes
                // each lookup read as plain text in the non-editable tree.
                int repItemInd = tlWPs.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Drawings, "SheetGID", "DRNGTitle", new string[] { "DRNGTitle" }));
                tlWPs.RepositoryItems[repItemInd].NullText = "";
                (tlWPs.RepositoryItems[repItemInd] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcDrawing.ColumnEdit = tlWPs.RepositoryItems[repItemInd];

                repItemInd = tlWPs.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Sheets, "SheetGID", "SheetTitle", new string[] { "SheetGID" }));
                tlWPs.RepositoryItems[repItemInd].NullText = "";
                (tlWPs.RepositoryItems[repItemInd] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcSheet.ColumnEdit = tlWPs.RepositoryItems[repItemInd];

                repItemInd = tlWPs.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Measurements, "MSRMNTGID", "MSRMNTExpr", new string[] { "MSRMNTExpr" }));
                tlWPs.RepositoryItems[repItemInd].NullText = "";
                (tlWPs.RepositoryItems[repItemInd] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcExpr.ColumnEdit = tlWPs.RepositoryItems[repItemInd];

                repItemInd = tlWPs.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Categories, "MCGID", "MCDescr", new string[] { "MCDescr" }));
                tlWPs.RepositoryItems[repItemInd].NullText = "";
                (tlWPs.RepositoryItems[repItemInd] as RepositoryItemLookUpEdit).Buttons.Clear();
                tlcCateg.ColumnEdit = tlWPs.RepositoryItems[repItemInd];

                // Colors are stored and shown as integers; null color cells never reach this
                // editor because tlWPs_CustomDrawNodeCell paints them itself.
                RepositoryItemColorEdit repColorEd = new RepositoryItemColorEdit();
                repColorEd.Buttons.Clear();
                repColorEd.StoreColorAsInteger = true;
                repColorEd.ColorText = DevExpress.XtraEditors.Controls.ColorText.Integer;
                repColorEd.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
                tlWPs.RepositoryItems.Add(repColorEd);
                tlcColor.ColumnEdit = repColorEd;

                FixColmnsVisibility();

                // Subscribed here rather than in the designer; Init runs once per Load, so each
                // Load adds one subscription.
                tlWPs.CustomDrawNodeCell += tlWPs_CustomDrawNodeCell;

                DataView dv = PrepareTable().AsDataView();
                ilUIUtils.AssignDataSource(tlWPs, dv);
                // Forces the nodes to be created now, so the sort order and ExpandAll below apply
                // to a populated tree.
                tlWPs.ForceInitialize();

                // AMP licenses sort by description; all others sort by position.
                if (LicenseController.IsAMPProduct) tlcWPDescr.SortOrder = SortOrder.Ascending; else tlcObjPos.SortOrder = SortOrder.Ascending;
                tlWPs.ExpandAll();
            }
            finally
            {
                Cursor.Current = holdCursor;
            }
        }
        /// <summary>
        /// Returns an empty string for a null node or a null value, so the Is...Row checks never
        /// see null.
        /// </summary>
        private string ObjType(TreeListNode nd) 
        {
            return nd != null && nd.GetValue(tlcObjType) != null ? nd.GetValue(tlcObjType).ToString() : "";
        }

        /// <summary>
        /// Overrides the designer visibility of the code and id columns with the application flags.
        /// </summary>
        protected override void FixColmnsVisibility() {
            ilLIB.SetColumnVisibility(tlcWPCode, ilLIB.AppFlags.ShowWPCode);
            ilLIB.SetColumnVisibility(tlcWPId, ilLIB.AppFlags.ShowWPId);
        }
        /// <summary>
        /// Works on a copy of WBSMeasurementsTree and adds five display columns. It fills them only
        /// for the children of work-item rows, matching each child through its parent's WPGID and
        /// its own MSRMNTGID.
        /// </summary>
        DataTable PrepareTable()
        { 
            DataTable dt = Proj.WBSMeasurementsTree.Copy();
            dt.Columns.Add("FormulaNoSymbols", typeof(string)).MaxLength = 4000;
            dt.Columns.Add("InstanceParams", typeof(string)).MaxLength = 4000;
            dt.Columns.Add("Formula", typeof(string)).MaxLength = 500;
            dt.Columns.Add("MSRMNTValue", typeof(double));
            dt.Columns.Add("Comments", typeof(string)).MaxLength = 4000;

            // Loads every measurement instance for the operation in one call (null filters); each
            // child then filters the result with the same key used for MeasurementWPs.
            DataTable fWPMeasurements = Proj.Services.ProjectsHostServices.LoadMeasurementInstancesWPs(OperationId, null, null);

            foreach (DataRow dr in dt.Rows)
            {
                if (dr["ObjType"].ToString().IsWIRow())
                { 
                    string wpGID = dr["WPGID"].ToString();
                    DataRow[] drChildren = dt.Select(String.Format("(ObjParentGID = '{0}')", wpGID));
                    foreach(DataRow drChild in drChildren)
                    {
                        string wpMeasKey = String.Format("(WPGID = '{0}') and (MSRMNTGID = '{1}')", wpGID, drChild["MSRMNTGID"].ToString());
                        DataRow[] drWPMeasurements = Proj.MeasurementWPs.Select(wpMeasKey);
                        // The child's added columns stay DBNull unless exactly one link row exists
                        // for this work item and measurement.
                        if (drWPMeasurements.Length != 1)
                            continue;
                        drChild["Formula"] = drWPMeasurements[0]["Func"].ToString().Func2View();
                        DataRow[] drsWPMSRs = fWPMeasurements.Select(wpMeasKey);
                        string f = "";
                        string p = "";
                        // With one instance the values are used bare. With several, each Func is
                        // parenthesized and joined with "+", so "a*b" and "c" give "(a*b)+(c)".
                        // Params are parenthesized with no separator: "1;2" and "3" give
                        // "(1;2)(3)". Instances with an empty value are skipped, but the "+" still
                        // depends on the instance index.
                        bool hasOneRecord = drsWPMSRs.Length == 1;
                        for (int i = 0; i < drsWPMSRs.Length; i++)
                        {
                            DataRow newInst = drsWPMSRs[i];
                            if (!String.IsNullOrEmpty(newInst["Func"].ToString()))
                                f += String.Format(hasOneRecord ? "{0}" : "{1}({0})", newInst["Func"].ToString(), i > 0? "+" : "");
                            if (!String.IsNullOrEmpty(newInst["Params"].ToString()))
                                p += String.Format(hasOneRecord ? "{0}" : "({0})", newInst["Params"].ToString());
                        }
                        // Cuts to 3997 characters plus "...", exactly 4000, to fit the column's
                        // MaxLength; a longer value would make the assignment throw.
                        if (f.Length > 4000) f = f.Substring(0, 3997) + "...";
                        drChild["FormulaNoSymbols"] = f.Func2View();

                        if (p.Length > 4000) p = p.Substring(0, 3997) + "...";
                        drChild["InstanceParams"] = p.Num2View();

                        // Value and comments come from the project's Measurements table, not from
                        // the Msrmnts copy taken in Init.
                        DataRow[] drMSRMNT = Proj.Measurements.Select(String.Format("MSRMNTGID = '{0}'", drChild["MSRMNTGID"].ToString()));
                        if (drMSRMNT.Length == 1)
                        {
                            drChild["MSRMNTValue"] = drMSRMNT[0]["MSRMNTValue"];
                            string c = drMSRMNT[0]["MSRMNTComments"].ToString();
                            if (c.Length > 4000) c = c.Substring(0, 3997) + "...";
                            drChild["Comments"] = c;
                        }
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// The color cell paints only its background when the value is DBNull, and Handled stops
        /// default drawing. Measurement rows show a blank position. Expression text goes through
        /// Func2View, and measurement rows show the unit text of their parent node.
        /// </summary>
        private void tlWPs_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (string.Compare(e.Column.FieldName, "MSRMNTColor", true) == 0 && (e.CellValue == DBNull.Value))
            {
                e.Appearance.FillRectangle(e.Cache, e.Bounds);
                e.Handled = true;
                return;
            }
            if (string.Compare(e.Column.FieldName, "ObjPos", true) == 0 && ObjType(e.Node).IsMeasurementRow()) {
                e.CellText = "";
                return;
            }
            if (e.Column == tlcExpr)
                e.CellText = e.CellText.Func2View();
            if (e.Column == tlcUnit)
            {
                if (ObjType(e.Node).IsMeasurementRow())
                    e.CellText = e.Node.ParentNode.GetDisplayText(tlcUnit);
            }
        }

        private void bbiExportToExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        private void bbiPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            tlWPs.ShowPrintPreview();
        }
        private void bbiExportWPs_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Export code 1: the budget columns, from the XML spec if present.
            TreeListToXLS(1);
        }
        private void bbiExportWPMeasurements_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Export code 2: the detailed measurement columns.
            TreeListToXLS(2);
        }

        /// <summary>
        /// Measurement rows get the measurement icon; any row that is neither a measurement nor a
        /// work item gets the group icon. Work items without a WIType get the work-item icon only
        /// if they have a unit, otherwise no icon. A WIType t selects m_WPImageIDs[t], with 10
        /// mapped to 3, so WIType 2 gives the bzprcPROD16 icon.
        /// </summary>
        private void tlWPs_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            if (e.Node != null)
            {
                if (ObjType(e.Node).IsMeasurementRow())
                    e.NodeImageIndex = fMeasurementImageId;
                else if (ObjType(e.Node).IsWIRow())
                {
                    object o = e.Node.GetValue(tlcWIType);
                    if (o == DBNull.Value)
                    {
                        object unt = e.Node.GetValue(tlcUnit);
                        if (unt == null || String.IsNullOrEmpty(unt.ToString())) e.NodeImageIndex = -1;
                        else e.NodeImageIndex = m_WPImageIDs[0];
                    }
                    else
                    {
                        int t = ilLIB.o2i(o);
                        e.NodeImageIndex = m_WPImageIDs[t == 10 ? 3 : t];
                    }
                }
                else
                    e.NodeImageIndex = fGroupImageId;
            }
        }

        /// <summary>
        /// Returns with no file when the WBS is empty or the save dialog is cancelled (empty path).
        /// Codes outside 1 to 4 leave cols null and return; returns inside try still restore the
        /// cursor in finally. The open prompt appears only after Save completes without an
        /// exception.
        /// </summary>
        private void TreeListToXLS(int What2Export)
        {
            if (Proj.WBS.Rows.Count == 0) return;
            string FilePath = ilLIB.GetFileToSave(exnConsts.XLSFileFilter, string.Empty);
            if (FilePath == "")
                return;
            Cursor holdCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                TreeListColumn[] cols = null;
                switch (What2Export)
                {
                    case 1:
                        // Each row's FieldName is prefixed with "tlc" and matched against a
                        // column's Name. A name with no match leaves a null entry, which the
                        // header loop skips.
                        string ffn = ilStandardLIB.exnFolder + @"\Settings\WBSXlsSpec.xml";
                        if (File.Exists(ffn))
                        {
                            DataTable dt = new DataTable();
                            dt.ReadXml(ffn);
                            cols = new TreeListColumn[dt.Rows.Count];
                            for (int i = 0; i < cols.Length; i++)
                                cols[i] = tlWPs.Columns.ColumnByName("tlc" + dt.Rows[i]["FieldName"].ToString());
                        }
                        else
                            cols = new TreeListColumn[6] { tlcObjPos, tlcWPDescr, tlcUnit, tlcPrice, tlcQnt, tlcCost };
                        break;
                    case 2:
                        cols = new TreeListColumn[10] { tlcObjPos, tlcWPDescr, tlcSheet, tlcUnit, tlcQnt, tlcExpr, tlcComments, tlcFormula, tlcInstanceParams, tlcFormulaNoSymbols };
                        break;
                    case 3:
                        // Code 3 exports the visible columns in their current display order.
                        cols = new TreeListColumn[tlWPs.VisibleColumns.Count];
                        for (int i = 0; i < tlWPs.VisibleColumns.Count; i++) cols[i] = tlWPs.VisibleColumns[i];
                        break;
                    case 4:
                        cols = new TreeListColumn[4] { tlcObjPos, tlcWPDescr, tlcUnit, tlcQnt };
                        break;
                }
                if (cols == null) return;
                // Rows and columns are 1-based; row 1 holds the captions with a solid light-gray
                // fill, and the node rows follow from ExportNodes.
                FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                xls.NewFile(1);
                TFlxFormat fmt = xls.GetDefaultFormat;
                fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                fmt.FillPattern.FgColor = Color.LightGray;
                int fmtId = xls.AddFormat(fmt);
                for (int i = 1; i <= cols.Length; i++)
                    if (cols[i - 1] != null)
                    {
                        xls.SetCellValue(1, i, cols[i - 1].Caption);
                        xls.SetCellFormat(1, i, fmtId);
                    }
                ExportNodes exNodes = new ExportNodes(this, xls, cols, What2Export);
                // Runs the ExportNodes operation over the tree's nodes through its nodes iterator,
                // using the column set chosen above.
                tlWPs.NodesIterator.DoOperation(exNodes);
                // Autofit width factor applied to every exported column, including null entries.
                float ss = 1.1f;
                for (int i = 1; i <= cols.Length; i++)
                    xls.AutofitCol(i, false, ss);

                xls.Save(FilePath);
            }
            finally
            {
                Cursor.Current = holdCursor;
            }
            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("AskOpenXLS"), ResourceMngr.GetStrRsrc("OpenXLS"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ilLIB.OpenFile(FilePath);
        }

        private void bbiExportFrm_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Export code 3: the visible columns.
            TreeListToXLS(3);
        }

        private void bmExportWPMeasurements2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Export code 4: the short measurement summary of position, description, unit and
            // quantity.
            TreeListToXLS(4);
        }

        /// <summary>
        /// The layout must be restored before Init binds data and sets the sort order; the key must
        /// match the one used in FormClosing.
        /// </summary>
        private void WPMeasurementsTreeFrm_Load(object sender, EventArgs e)
        {
            ilLIB.RestoreControlLayout(this, "Extraxion");
            PrepareControls(bmWPMeasurements);
            tlWPs.OptionsMenu.ShowExpandCollapseItems = false;
            Init();
            AdjustScreenSize();
        }

        private void WPMeasurementsTreeFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves under the same key that Load restores from.
            ilLIB.SaveControlLayout(this, "Extraxion");
        }

        private void bbiExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Close();

        }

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
            this.components = new System.ComponentModel.Container();
            this.repositoryItemColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.psWPMeasurements = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.bmWPMeasurements = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiPrint = new DevExpress.XtraBars.BarButtonItem();
            this.bbiXLS = new DevExpress.XtraBars.BarSubItem();
            this.bbiExportWPs = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportWPMeasurements = new DevExpress.XtraBars.BarButtonItem();
            this.bmExportWPMeasurements2 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExportFrm = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tlWPs = new DevExpress.XtraTreeList.TreeList();
            this.tlcObjPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDrawing = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSheet = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcQnt = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcPrice = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcColor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcExpr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcComments = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcCateg = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcCost = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcFormula = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcInstanceParams = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcFormulaNoSymbols = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcMSRMNTValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWIType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.psWPMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmWPMeasurements)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // repositoryItemColorEdit1
            // 
            this.repositoryItemColorEdit1.AutoHeight = false;
            this.repositoryItemColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";
            this.repositoryItemColorEdit1.NullText = "\"\"";
            // 
            // psWPMeasurements
            // 
            this.psWPMeasurements.ExportOptions.Xls.SheetName = "Sheet1";
            this.psWPMeasurements.ExportOptions.Xlsx.SheetName = "Sheet1";
            // 
            // bmWPMeasurements
            // 
            this.bmWPMeasurements.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmWPMeasurements.DockControls.Add(this.barDockControlTop);
            this.bmWPMeasurements.DockControls.Add(this.barDockControlBottom);
            this.bmWPMeasurements.DockControls.Add(this.barDockControlLeft);
            this.bmWPMeasurements.DockControls.Add(this.barDockControlRight);
            this.bmWPMeasurements.Form = this;
            this.bmWPMeasurements.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiPrint,
            this.bbiExportWPs,
            this.bbiExportWPMeasurements,
            this.bbiExportFrm,
            this.bmExportWPMeasurements2,
            this.bbiXLS,
            this.bbiExit});
            this.bmWPMeasurements.MainMenu = this.bar2;
            this.bmWPMeasurements.MaxItemId = 11;
            this.bmWPMeasurements.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrint),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiXLS),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiPrint
            // 
            this.bbiPrint.Caption = "Print";
            this.bbiPrint.Id = 1;
            this.bbiPrint.ImageOptions.ImageIndex = 1;
            this.bbiPrint.Name = "bbiPrint";
            this.bbiPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPrint_ItemClick);
            // 
            // bbiXLS
            // 
            this.bbiXLS.Id = 8;
            this.bbiXLS.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportWPs),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportWPMeasurements),
            new DevExpress.XtraBars.LinkPersistInfo(this.bmExportWPMeasurements2),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExportFrm)});
            this.bbiXLS.Name = "bbiXLS";
            this.bbiXLS.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiExportWPs
            // 
            this.bbiExportWPs.Caption = "Εξαγωγή Προϋπολογισμού";
            this.bbiExportWPs.Id = 4;
            this.bbiExportWPs.Name = "bbiExportWPs";
            this.bbiExportWPs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportWPs_ItemClick);
            // 
            // bbiExportWPMeasurements
            // 
            this.bbiExportWPMeasurements.Caption = "Εξαγωγή αναλυτικής επιμέτρησης";
            this.bbiExportWPMeasurements.Id = 5;
            this.bbiExportWPMeasurements.Name = "bbiExportWPMeasurements";
            this.bbiExportWPMeasurements.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportWPMeasurements_ItemClick);
            // 
            // bmExportWPMeasurements2
            // 
            this.bmExportWPMeasurements2.Caption = "Εξαγωγή συνοπτικής επιμέτρησης";
            this.bmExportWPMeasurements2.Id = 7;
            this.bmExportWPMeasurements2.Name = "bmExportWPMeasurements2";
            this.bmExportWPMeasurements2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bmExportWPMeasurements2_ItemClick);
            // 
            // bbiExportFrm
            // 
            this.bbiExportFrm.Caption = "Εξαγωγή στοιχείων φόρμας";
            this.bbiExportFrm.Id = 6;
            this.bbiExportFrm.Name = "bbiExportFrm";
            this.bbiExportFrm.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportFrm_ItemClick);
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "Exit";
            this.bbiExit.Id = 10;
            this.bbiExit.Name = "bbiExit";
            this.bbiExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExit_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 1;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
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
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmWPMeasurements;
            this.barDockControlTop.Size = new System.Drawing.Size(933, 41);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 642);
            this.barDockControlBottom.Manager = this.bmWPMeasurements;
            this.barDockControlBottom.Size = new System.Drawing.Size(933, 20);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
            this.barDockControlLeft.Manager = this.bmWPMeasurements;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 601);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(933, 41);
            this.barDockControlRight.Manager = this.bmWPMeasurements;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 601);
            // 
            // tlWPs
            // 
            this.tlWPs.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObjPos,
            this.tlcWPDescr,
            this.tlcDrawing,
            this.tlcSheet,
            this.tlcObjType,
            this.tlcQnt,
            this.tlcUnit,
            this.tlcPrice,
            this.tlcColor,
            this.tlcExpr,
            this.tlcComments,
            this.tlcCateg,
            this.tlcCost,
            this.tlcWPCode,
            this.tlcWPId,
            this.tlcFormula,
            this.tlcInstanceParams,
            this.tlcFormulaNoSymbols,
            this.tlcMSRMNTValue,
            this.tlcWIType});
            this.tlWPs.Cursor = System.Windows.Forms.Cursors.Default;
            this.tlWPs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlWPs.KeyFieldName = "WPGID";
            this.tlWPs.Location = new System.Drawing.Point(0, 41);
            this.tlWPs.Name = "tlWPs";
            this.tlWPs.OptionsBehavior.Editable = false;
            this.tlWPs.OptionsSelection.InvertSelection = true;
            this.tlWPs.OptionsSelection.UseIndicatorForSelection = true;
            this.tlWPs.OptionsView.ShowSummaryFooter = true;
            this.tlWPs.ParentFieldName = "ObjParentGID";
            this.tlWPs.Size = new System.Drawing.Size(933, 601);
            this.tlWPs.TabIndex = 15;
            this.tlWPs.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(this.tlWPs_GetSelectImage);
            // 
            // tlcObjPos
            // 
            this.tlcObjPos.Caption = "ObjPos";
            this.tlcObjPos.FieldName = "ObjPos";
            this.tlcObjPos.MinWidth = 35;
            this.tlcObjPos.Name = "tlcObjPos";
            this.tlcObjPos.Width = 35;
            // 
            // tlcWPDescr
            // 
            this.tlcWPDescr.Caption = "WPDescr";
            this.tlcWPDescr.FieldName = "WPDescr";
            this.tlcWPDescr.MinWidth = 49;
            this.tlcWPDescr.Name = "tlcWPDescr";
            this.tlcWPDescr.OptionsColumn.AllowSort = false;
            this.tlcWPDescr.Visible = true;
            this.tlcWPDescr.VisibleIndex = 0;
            this.tlcWPDescr.Width = 174;
            // 
            // tlcDrawing
            // 
            this.tlcDrawing.Caption = "SheetGID";
            this.tlcDrawing.FieldName = "SheetGID";
            this.tlcDrawing.Name = "tlcDrawing";
            this.tlcDrawing.Visible = true;
            this.tlcDrawing.VisibleIndex = 3;
            // 
            // tlcSheet
            // 
            this.tlcSheet.Caption = "SheetGID";
            this.tlcSheet.FieldName = "SheetGID";
            this.tlcSheet.Name = "tlcSheet";
            this.tlcSheet.OptionsColumn.AllowEdit = false;
            this.tlcSheet.Visible = true;
            this.tlcSheet.VisibleIndex = 4;
            // 
            // tlcObjType
            // 
            this.tlcObjType.Caption = "ObjType";
            this.tlcObjType.FieldName = "ObjType";
            this.tlcObjType.Name = "tlcObjType";
            this.tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcQnt
            // 
            this.tlcQnt.Caption = "Qnt";
            this.tlcQnt.FieldName = "Qnt";
            this.tlcQnt.Name = "tlcQnt";
            this.tlcQnt.Visible = true;
            this.tlcQnt.VisibleIndex = 6;
            this.tlcQnt.Width = 55;
            // 
            // tlcUnit
            // 
            this.tlcUnit.Caption = "Unit";
            this.tlcUnit.FieldName = "WPUnit";
            this.tlcUnit.Name = "tlcUnit";
            this.tlcUnit.Visible = true;
            this.tlcUnit.VisibleIndex = 5;
            this.tlcUnit.Width = 55;
            // 
            // tlcPrice
            // 
            this.tlcPrice.Caption = "Price";
            this.tlcPrice.FieldName = "WPPrice";
            this.tlcPrice.Name = "tlcPrice";
            this.tlcPrice.Visible = true;
            this.tlcPrice.VisibleIndex = 7;
            this.tlcPrice.Width = 55;
            // 
            // tlcColor
            // 
            this.tlcColor.Caption = "Color";
            this.tlcColor.FieldName = "MSRMNTColor";
            this.tlcColor.Name = "tlcColor";
            this.tlcColor.Visible = true;
            this.tlcColor.VisibleIndex = 10;
            this.tlcColor.Width = 74;
            // 
            // tlcExpr
            // 
            this.tlcExpr.Caption = "Expr";
            this.tlcExpr.FieldName = "MSRMNTGID";
            this.tlcExpr.Name = "tlcExpr";
            this.tlcExpr.Visible = true;
            this.tlcExpr.VisibleIndex = 11;
            this.tlcExpr.Width = 73;
            // 
            // tlcComments
            // 
            this.tlcComments.Caption = "Comments";
            this.tlcComments.FieldName = "Comments";
            this.tlcComments.Name = "tlcComments";
            this.tlcComments.Visible = true;
            this.tlcComments.VisibleIndex = 12;
            this.tlcComments.Width = 74;
            // 
            // tlcCateg
            // 
            this.tlcCateg.Caption = "Categ";
            this.tlcCateg.FieldName = "MSRMNTMCGID";
            this.tlcCateg.Name = "tlcCateg";
            this.tlcCateg.Visible = true;
            this.tlcCateg.VisibleIndex = 9;
            this.tlcCateg.Width = 74;
            // 
            // tlcCost
            // 
            this.tlcCost.AllNodesSummary = true;
            this.tlcCost.Caption = "Cost";
            this.tlcCost.FieldName = "Cost";
            this.tlcCost.Name = "tlcCost";
            this.tlcCost.Visible = true;
            this.tlcCost.VisibleIndex = 8;
            // 
            // tlcWPCode
            // 
            this.tlcWPCode.Caption = "WPCode";
            this.tlcWPCode.FieldName = "WPCode";
            this.tlcWPCode.Name = "tlcWPCode";
            this.tlcWPCode.Visible = true;
            this.tlcWPCode.VisibleIndex = 1;
            this.tlcWPCode.Width = 94;
            // 
            // tlcWPId
            // 
            this.tlcWPId.Caption = "WPId";
            this.tlcWPId.FieldName = "WPId";
            this.tlcWPId.Name = "tlcWPId";
            this.tlcWPId.Visible = true;
            this.tlcWPId.VisibleIndex = 2;
            this.tlcWPId.Width = 34;
            // 
            // tlcFormula
            // 
            this.tlcFormula.Caption = "Formula";
            this.tlcFormula.FieldName = "Formula";
            this.tlcFormula.Name = "tlcFormula";
            this.tlcFormula.Visible = true;
            this.tlcFormula.VisibleIndex = 13;
            // 
            // tlcInstanceParams
            // 
            this.tlcInstanceParams.Caption = "InstanceParams";
            this.tlcInstanceParams.FieldName = "InstanceParams";
            this.tlcInstanceParams.Name = "tlcInstanceParams";
            this.tlcInstanceParams.Visible = true;
            this.tlcInstanceParams.VisibleIndex = 14;
            // 
            // tlcFormulaNoSymbols
            // 
            this.tlcFormulaNoSymbols.Caption = "FormulaNoSymbols";
            this.tlcFormulaNoSymbols.FieldName = "FormulaNoSymbols";
            this.tlcFormulaNoSymbols.Name = "tlcFormulaNoSymbols";
            this.tlcFormulaNoSymbols.Visible = true;
            this.tlcFormulaNoSymbols.VisibleIndex = 15;
            // 
            // tlcMSRMNTValue
            // 
            this.tlcMSRMNTValue.Caption = "MSRMNTValue";
            this.tlcMSRMNTValue.FieldName = "MSRMNTValue";
            this.tlcMSRMNTValue.Name = "tlcMSRMNTValue";
            this.tlcMSRMNTValue.Visible = true;
            this.tlcMSRMNTValue.VisibleIndex = 16;
            // 
            // tlcWIType
            // 
            this.tlcWIType.Caption = "WIType";
            this.tlcWIType.FieldName = "WIType";
            this.tlcWIType.Name = "tlcWIType";
            this.tlcWIType.Visible = true;
            this.tlcWIType.VisibleIndex = 17;
            // 
            // WPMeasurementsTreeFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(933, 662);
            this.Controls.Add(this.tlWPs);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "WPMeasurementsTreeFrm";
            this.ShowInTaskbar = false;
            this.Text = "Εργασίες";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WPMeasurementsTreeFrm_FormClosing);
            this.Load += new System.EventHandler(this.WPMeasurementsTreeFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.psWPMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmWPMeasurements)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
