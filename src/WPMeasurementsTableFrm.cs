/*
 * Shows a read-only grid of a project's measurements, each row joined with the work package it is
 * linked to, plus a price times quantity cost. On Load the saved layout is restored, then Init
 * loads the drawings table, builds the grid's data table from the project's measurement, link and
 * WBS tables, and attaches lookup and color editors. The unbound drawing column is filled per row
 * from that drawings table, so Drawings must be set before the grid asks for data. The toolbar
 * exports the grid to Excel, opens a print preview or closes the form, and closing saves the
 * layout under the key Load restored it from.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using ILVSLib;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using static ObroRel.Utilities.exnServices;
using ILStandardLIB;
using DevExpress.Export;

namespace ObroRel
    {
    public partial class WPMeasurementsTableFrm : ilForm
        {
        /// <summary>
        /// Backing field for MeasurementsExportedToCXN; starts false.
        /// </summary>
        bool fMeasurementsExportedToCXN = false;

        /// <summary>
        /// Proj stays unset here, and Load calls Init, which reads Proj, so only the ProjectDomain
        /// overload supplies what Load needs.
        /// </summary>
        public WPMeasurementsTableFrm()
            {
            InitializeComponent();
            }

        /// <summary>
        /// The ResetLayout popup item added to the grid comes back through HandleDXItemOnClick,
        /// which then reruns Init.
        /// </summary>
        public WPMeasurementsTableFrm(ProjectDomain proj) : base(proj.OperationId)
            {
            InitializeComponent();

            Proj = proj;

            PrepareDXPopupMenuItem(xgMeasurements, "ResetLayout");
            }

        private ProjectDomain Proj { set; get; }

        public override void SetControlsLayoutVersion()
            {
            base.SetControlsLayoutVersion();

            FrmLayoutVersion = "F01FDFB6-D517-4B1B-BE51-D10A0CAACF89"; // Very old to be obsolete therefore no resets

            xgMeasurements.MainView.OptionsLayout.LayoutVersion = "64692D6F-1604-4DA7-BD16-FF676532AFA5";
            }

        public override void ExportFormToXLS(string XLSFilename)
            {
            ilLIB.ExportFormControls(XLSFilename, this, bmMeasurements);
            }

        /// <summary>
        /// Rows marked Deleted are skipped in all three tables because reading fields of a deleted
        /// row throws. Links are inner-joined to WBS on WPGID, so a link whose work package is
        /// missing drops out. Measurements are then left-joined to those links: a measurement with
        /// no link gives one row with empty strings and zeros, and one with two links gives two
        /// rows. The anonymous member names become the column names the designer's FieldNames bind
        /// to.
        /// </summary>
        private DataTable GetMeasurements()
            {
            var measurements = Proj.Measurements.AsEnumerable().Where(mm => mm.RowState != DataRowState.Deleted);
            var wps = Proj.MeasurementWPs.AsEnumerable().Where(dd => dd.RowState != DataRowState.Deleted);
            var wbs = Proj.WBS.AsEnumerable().Where(wb => wb.RowState != DataRowState.Deleted);

            var join1 =
                from d in wps
                join wp in wbs on d.Field<Guid>("WPGID") equals wp.Field<Guid>("WPGID")
                select new
                    {
                    MSRMNTGID = d.Field<Guid>("MSRMNTGID"),
                    WPDescr = wp.Field<string>("WPDescr"),
                    WPId = ilLIB.AppFlags.ShowWPId ? wp.Field<string>("WPId") : "",
                    WPCode = ilLIB.AppFlags.ShowWPCode ? wp.Field<string>("WPCode") : "",
                    WPPrice = ilLIB.IsNull(wp.Field<object>("WPPrice")) ? 0.0 : wp.Field<double>("WPPrice"),
                    WPValue = ilLIB.IsNull(d.Field<object>("Value")) ? 0.0 : d.Field<double>("Value"),
                    WPFunc = d.Field<string>("Func"),
                    };

            var join2 =
                from m in measurements
                join d1 in join1 on m.Field<Guid>("MSRMNTGID") equals d1.MSRMNTGID into gj1
                from d in gj1.DefaultIfEmpty()
                select new
                    {
                    MSRMNTGID = m.Field<Guid>("MSRMNTGID"),
                    MSRMNTDRNGGID = m.Field<Guid>("MSRMNTDRNGGID"),
                    MSRMNTMCGID = m.Field<Guid>("MSRMNTMCGID"),
                    MSRMNTDescr = m.Field<string>("MSRMNTDescr"),
                    MSRMNTColor = ilLIB.IsNull((object)m.Field<int?>("MSRMNTColor")) ? 0 : m.Field<int>("MSRMNTColor"),
                    MSRMNTUnit = UnitsLIB.GetDisplayUnit(ExnAppServices.Lib.BaseToDisplayUnit,
                        m.Field<string>("MSRMNTUnit")),
                    MSRMNTComments = m.Field<string>("MSRMNTComments"),
                    MSRMNTOwnerGID = m.Field<Guid>("MSRMNTOwnerGID"),
                    MSRMNTValue = ilLIB.IsNull((object)m.Field<double?>("MSRMNTValue"))
                        ? 0.0
                        : Convert.ToDouble(m["MSRMNTValue"].ToString()),
                    MSRMNTExpr = m.Field<string>("MSRMNTExpr"),
                    WPDescr = d == null ? "" : d.WPDescr,
                    WPId = d == null ? "" : d.WPId,
                    WPCode = d == null ? "" : d.WPCode,
                    WPValue = d == null ? 0.0 : d.WPValue,
                    WPPrice = d == null ? 0.0 : d.WPPrice,
                    WPCost = d == null ? 0.0 : d.WPPrice * d.WPValue,
                    WPFunc = d == null ? "" : d.WPFunc,
                    };

            return join2.ToDataTable("Measurements");
            }

        DataTable Drawings { set; get; }

        /// <summary>
        /// Drawings is loaded before the data source is assigned so the unbound drawing column can
        /// resolve titles as soon as the grid reads rows. Each call adds new repository items, and
        /// each editor is taken back as the last item in the collection, so every Add must be
        /// followed directly by its assignment.
        /// </summary>
        private void Init()
            {
            Drawings = Proj.GetDrawings();

            ilUIUtils.AssignDataSource(xgMeasurements, GetMeasurements());

            xgMeasurements.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Sheets, "SheetGID", "SheetTitle",
                new string[] { "SheetTitle" }));
            gcSheet.ColumnEdit = xgMeasurements.RepositoryItems[xgMeasurements.RepositoryItems.Count - 1];

            xgMeasurements.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Categories, "MCGID", "MCDescr",
                new string[] { "MCDescr" }));
            gcCateg.ColumnEdit = xgMeasurements.RepositoryItems[xgMeasurements.RepositoryItems.Count - 1];

            // COLOR
            RepositoryItemColorEdit colorRep = new RepositoryItemColorEdit();
            colorRep.StoreColorAsInteger = true;
            colorRep.ColorText = DevExpress.XtraEditors.Controls.ColorText.Hex;
            colorRep.ColorAlignment = HorzAlignment.Center;
            xgMeasurements.RepositoryItems.Add(colorRep);

            gcColor.ColumnEdit = colorRep;

            // READ ONLY!
            xgvMeasurements.OptionsBehavior.Editable = false;
            xgvMeasurements.OptionsSelection.EnableAppearanceFocusedCell = false;

            FixColmnsVisibility();
            }

        /// <summary>
        /// Hides the code and id columns under the same flags that make GetMeasurements leave those
        /// values empty.
        /// </summary>
        protected override void FixColmnsVisibility()
            {
            ilLIB.SetColumnVisibility(gcWPCode, ilLIB.AppFlags.ShowWPCode);
            ilLIB.SetColumnVisibility(gcWPId, ilLIB.AppFlags.ShowWPId);
            }

        /// <summary>
        /// Only a popup click on the grid rebuilds its data and editors.
        /// </summary>
        protected override void HandleDXItemOnClick(object sender, EventArgs args)
            {
            base.HandleDXItemOnClick(sender, args);

            var Frm = ilLIB.GetClickedControl(this, sender);

            if (Frm == xgMeasurements) Init();
            }

        public bool MeasurementsExportedToCXN { get => fMeasurementsExportedToCXN; set => fMeasurementsExportedToCXN = value; }

        private void bbiExportToExcel_ItemClick(object sender, ItemClickEventArgs e)
            {
            // An empty name means the save dialog was cancelled, so nothing is exported.
            string XLSFilename = ilLIB.GetFileToSave(RsrcMngr.exnConsts.XLSFileFilter, string.Empty);

            if (XLSFilename == "")
                return;

            //STRIP COLUMNS CONTAINING COLOR INDICES
            var strToStrip = string.Format("{0}={1};{2}={3}", ilLIB.ColorFields, "MSRMNTColor", 
                ilLIB.ExpressionFields, "MSRMNTExpr");

            ilLIB.ExportGridToExcelEx(xgMeasurements, XLSFilename, strToStrip, ExportType.WYSIWYG);

            if (XtraMessageBox.Show(RsrcMngr.ResourceMngr.GetStrRsrc("AskOpenXLS"), RsrcMngr.ResourceMngr.GetStrRsrc("OpenXLS"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ilLIB.OpenFile(XLSFilename);
            }

        private void bbiPrint_ItemClick(object sender, ItemClickEventArgs e)
            {
            pclMeasurements.ShowPreview();
            }

        /// <summary>
        /// Only the displayed text of the expression, value and function columns is converted; the
        /// stored values stay unchanged.
        /// </summary>
        private void xgvMeasurements_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
            {
            if (e.Column == gcExpr || e.Column == gcVal || e.Column == gcFunc)
                e.DisplayText = ilLIB.Func2View(e.DisplayText);
            }

        /// <summary>
        /// Layout is restored and controls prepared before Init fills the grid, and the window is
        /// sized last, after the content is in place.
        /// </summary>
        private void WPMeasurementsTableFrm_Load(object sender, EventArgs e)
            {
            ilLIB.RestoreControlLayout(this, "Extraxion");

            PrepareControls(bmMeasurements);

            Init();

            AdjustScreenSize();
            }

        /// <summary>
        /// The data row is found by ListSourceRowIndex in the assigned table, and its MSRMNTDRNGGID
        /// is matched against SheetGID in Drawings. The title is set only for exactly one match;
        /// with zero or two matching drawings the cell stays empty.
        /// </summary>
        private void xgvMeasurements_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
            {
            if (e.Column == gcDrawing && e.IsGetData)
                {
                DataRow r = (xgMeasurements.DataSource as DataTable).Rows[e.ListSourceRowIndex];
                string sheetGID = r["MSRMNTDRNGGID"].ToString();
                DataRow[] sheetRow = this.Drawings.Select(string.Format("SheetGID = '{0}'", sheetGID));

                if (sheetRow.Length == 1)
                    e.Value = sheetRow[0]["DRNGTitle"].ToString();
                }
            }

        /// <summary>
        /// Saves under the same key that Load restores from.
        /// </summary>
        private void WPMeasurementsTableFrm_FormClosing(object sender, FormClosingEventArgs e)
            {
            ilLIB.SaveControlLayout(this, "Extraxion");
            }

        private void bbiExit_ItemClick(object sender, ItemClickEventArgs e)
            {
            Close();
            }
        }
    }
