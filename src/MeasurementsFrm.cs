/*
 * Shows the project's measurements for the current owner in a read-only grid, with lookups for
 * sheet and category, an integer colour editor and a drawing title column filled from the
 * project's drawings. Load restores the saved layout, prepares the bars and then binds the data
 * through Init, and FormClosing saves the layout under the same key. The toolbar exports the grid
 * to Excel, opens a print preview, or passes the IDs of the rows on screen to the host's export
 * service and closes the dialog with OK. A dropdown of templates runs the analysis of the rows on
 * screen against the chosen template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using RsrcMngr;
using ILVSLib;
using ILStandardLIB;
using HostServices;
using HostServices.Notifications;
using static ObroRel.Utilities.exnServices;

namespace ObroRel
{
    public partial class MeasurementsFrm : ilForm
    {
        /// <summary>
        /// Set only by the export handler, so that after the dialog closes the caller can see
        /// through MeasurementsExportedToCXN that the export ran.
        /// </summary>
        bool fMeasurementsExportedToCXN = false;

        /// <summary>
        /// Builds the controls only; Proj stays unset.
        /// </summary>
        public MeasurementsFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the project before Load runs, because Init and the handlers read Proj.
        /// </summary>
        public MeasurementsFrm(ProjectDomain proj) : base(proj.OperationId)
        {
            InitializeComponent();

            Proj = proj;

            PrepareDXPopupMenuItem(xgMeasurements, "ResetLayout");
        }
        /// <summary>
        /// Version identifiers attached to the stored layouts of the form and of the grid view.
        /// </summary>
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();

            FrmLayoutVersion = "05BB6CE8-9308-4F86-AE4A-9A8A62293A1B";

            xgMeasurements.MainView.OptionsLayout.LayoutVersion = "5125A23A-AA37-49BD-BCE9-D57374668EB5";
        }
        private ProjectDomain Proj { get; set; }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmMeasurements);
        }

        /// <summary>
        /// Filled in Init and read by the unbound Drawing column to map a row's sheet ID to a
        /// drawing title.
        /// </summary>
        DataTable Drawings { get; set; }

        private void Init()
        {
            Drawings = Proj.GetDrawings();

            // A DataView is bound instead of the table so that RowFilter limits the grid to this
            // owner's rows; the GID is quoted as a string literal.
            DataView dv = new DataView(Proj.Measurements);
            dv.RowFilter = string.Format("MSRMNTOwnerGID = '{0}'", Proj.MSRMNTOwnerGID);
            ilUIUtils.AssignDataSource(xgMeasurements, dv);

            xgMeasurements.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Sheets, "SheetGID", "SheetTitle", new string[] { "SheetTitle" }));
            // The item just added is taken by index Count - 1, so each Add must come directly
            // before its assignment.
            gcSheet.ColumnEdit = xgMeasurements.RepositoryItems[xgMeasurements.RepositoryItems.Count - 1];

            xgMeasurements.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.Categories, "MCGID", "MCDescr", new string[] { "MCDescr" }));
            gcCateg.ColumnEdit = xgMeasurements.RepositoryItems[xgMeasurements.RepositoryItems.Count - 1];

            DevExpress.XtraEditors.Repository.RepositoryItemColorEdit colorEdit = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            // The colour is stored and shown as an integer.
            colorEdit.StoreColorAsInteger = true;
            colorEdit.ColorText = DevExpress.XtraEditors.Controls.ColorText.Integer;
            colorEdit.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
            xgMeasurements.RepositoryItems.Add(colorEdit);
            this.gcColor.ColumnEdit = colorEdit;            

            xgvMeasurements.OptionsBehavior.Editable = false;
            xgvMeasurements.OptionsSelection.EnableAppearanceFocusedCell = false;

            // Export is shown only when the EnableWPs flag is off and the application is not the
            // plugin named here.
            if (!ilLIB.AppFlags.EnableWPs && (string.Compare(ilStandardLIB.ApplicationName, "nmtxPluginExtraxion") != 0))
                bbiExport.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            else
                bbiExport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        public bool MeasurementsExportedToCXN { get => fMeasurementsExportedToCXN; set => fMeasurementsExportedToCXN = value; }

        private void bbiExportToExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string filename = ilLIB.GetFileToSave(exnConsts.XLSFileFilter, string.Empty, null);

            // An empty name means the save dialog was cancelled.
            if (filename == "") return;

            // Builds "ColorFields=MSRMNTColor;ExpressionFields=MSRMNTExpr" from the library's
            // keys, which tells the export which columns hold colours and expressions.
            string ColFlds = string.Format("{0}={1};{2}={3}", ilLIB.ColorFields, gcColor.FieldName, ilLIB.ExpressionFields, gcExpr.FieldName);
            ilLIB.ExportGridToExcelEx(xgMeasurements, filename, ColFlds, DevExpress.Export.ExportType.DataAware);

            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("AskOpenXLS"),
                                    ResourceMngr.GetStrRsrc("OpenXLS"),
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                ilLIB.OpenFile(filename);
        }

        private void bbiPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            pclMeasurements.ShowPreview();
        }

        private void xgvMeasurements_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Only the displayed text changes: Func2View reformats expressions and values, and
            // units are converted from base to display units; the cell values stay as they are.
            if ((e.Column == gcExpr) || (e.Column == gcVal))
                e.DisplayText = ilLIB.Func2View(e.DisplayText);
            else if (e.Column == gcUnit)
                e.DisplayText = UnitsLIB.GetDisplayUnit(Utilities.exnServices.ExnAppServices.Lib.BaseToDisplayUnit, e.DisplayText);
        }

        private void bbiExportToCXN_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DataTable dtMeasures = new DataTable("Msrmts2Export");
            dtMeasures.Columns.Add("MSRMNTGID", typeof(Guid));
            // Groups are expanded first so that every filtered row is reached by the loop; null
            // cell values are skipped.
            xgvMeasurements.ExpandAllGroups();
            for (int i = 0; i < xgvMeasurements.RowCount; i++)
            {
                object o = xgvMeasurements.GetRowCellValue(i, gcMSRMNTGID);
                if (o != null)
                {
                    DataRow dr = dtMeasures.NewRow();
                    dr["MSRMNTGID"] = o.ToString();
                    dtMeasures.Rows.Add(dr);
                }
            }

            Proj.Services.ProjectsHostServices.ExportMeasurements(dtMeasures);

            // The flag is set before DialogResult, because setting DialogResult closes a modal
            // form.
            MeasurementsExportedToCXN = true;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Does the same walk over the rows as the export, but returns the IDs as strings.
        /// </summary>
        List<string> GetVisibleMeasurements()
        {
            List<string> visualisedOnly = new List<string>();
            xgvMeasurements.ExpandAllGroups();

            for (int i = 0; i < xgvMeasurements.RowCount; i++)
            {
                object o = xgvMeasurements.GetRowCellValue(i, gcMSRMNTGID);
                if (o != null)
                    visualisedOnly.Add(o.ToString());
            }

            return visualisedOnly;
        }

        void AnalyzeMeasurements(string TemplateFilename)
        {
            //Ensure that all Open Sheets are saved, before proceeding...
            NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.RequireSaveAllSheets, Proj.ProjGID, null));

            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.AnalyzeMSRMNTForXLS, Proj.ProjGID, null));

            MeasurementsToXLS t = new MeasurementsToXLS(Proj, TemplateFilename, false);
            // The images form opens only when the analysis returns true.
            if (t.AnalyzeMeasurements(GetVisibleMeasurements()))
                using (MeasurementsImagesFrm frmMeasurements = new MeasurementsImagesFrm(Proj, t))
                {
                    frmMeasurements.ShowDialog();
                }
        }

        private void bbiMeasurementImagesPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DevExpress.XtraBars.BarButtonItem selectedItem = e.Item as DevExpress.XtraBars.BarButtonItem;
            if (selectedItem == null) return;
            // The clicked item's Tag is passed on as the template file name, and items without a
            // Tag are ignored.
            if (selectedItem.Tag == null) return;
            // Pending window messages are processed before the analysis starts.
            Application.DoEvents();
            AnalyzeMeasurements(selectedItem.Tag.ToString());
        }

        private void bbiMeasurementsExport_GetItemData(object sender, EventArgs e)
        {
            // The template list is rebuilt each time the submenu asks for its items, and every
            // entry is wired to the same click handler.
            exnExtensions.FillDropDown(bbiDrawRegions__Measuremets, MeasurementsToXLS.GetTemplates(), bbiMeasurementImagesPrint_ItemClick, null);
        }

        private void MeasurementsFrm_Load(object sender, EventArgs e)
        {
            // The layout is restored before Init, and AdjustScreenSize runs after it.
            ilLIB.RestoreControlLayout(this, "Extraxion");

            PrepareControls(bmMeasurements, null, null, false);
            Init();

            AdjustScreenSize(0d);
        }

        private void xgvMeasurements_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            if (e.Column == gcDrawing)
                if (e.IsGetData)
                {
                    // This relies on Init having bound a DataView; ListSourceRowIndex indexes it
                    // directly.
                    DataRow dr = (xgMeasurements.DataSource as DataView)[e.ListSourceRowIndex].Row;
                    DataRow[] l = Drawings.Select(string.Format("SheetGID = '{0}'", dr["MSRMNTDRNGGID"].ToString()));
                    // A title is set only if exactly one drawing matches; zero or several matches
                    // leave the cell empty.
                    if (l.Length == 1)
                        e.Value = l[0]["DRNGTitle"].ToString();
                }
        }

        private void MeasurementsFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The layout is saved under the same "Extraxion" key that Load restores.
            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        private void bbiExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Close();
        }
    }
}
