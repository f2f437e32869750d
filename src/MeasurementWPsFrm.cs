/*
 * Lets the user edit the work items linked to a measurement, held in m_Msrmnt.TblMeasurementWPs.
 * An upper grid shows that table, and an optional lower grid lists ready-made formulas. The
 * constructor keeps a copy of the table, and Cancel, or closing without OK, puts that copy back
 * through ReplaceTable. Load restores the saved layout and then runs init, which wires the grid
 * events, converts each Func to its view form and binds the data. OK writes back the pending edit,
 * converts Func to its stored form and copies the rows into a static list that later instances of
 * the form can re-add. Formula cells are checked with EvaluateMeasurementExpr: invalid input is
 * rejected and suspect formulas are painted yellow.
 */
using ILStandardLIB;
using ILVSLib;
using System;
using System.Data;
using System.Windows.Forms;
using static ObroRel.Utilities.exnServices;
using HostServices;
using ObroRel.Msrmnts2d;
using exnUtilities;
using RsrcMngr;
using System.Drawing;
using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace ObroRel
{
    public partial class MeasurementWPsFrm : ilFormDialog
    {
        /// <summary>
        /// Static, so every instance of the form shares it; the stored items belong to the project
        /// whose GID is held here.
        /// </summary>
        private static Guid m_ProjectId = Guid.Empty;
        /// <summary>
        /// Filled by PrepareStoreItems on OK with the WPGID and stored-form Func of each row;
        /// AddStoredItems adds them to the measurement currently being edited.
        /// </summary>
        private static List<StoredItem> m_StoredItems = new List<StoredItem>();
        private Msrmnt2d m_Msrmnt = null;
        /// <summary>
        /// Restore copy of the table; it is set to null once used, so Cancel and the FormClosing
        /// handler never restore twice.
        /// </summary>
        private DataTable m_saveOriginal = null;

        private ProjectDomain Proj { get; set; }

        public MeasurementWPsFrm()
        {
            InitializeComponent();
        }

        public MeasurementWPsFrm(Guid operationId, ProjectDomain proj, Msrmnt2d msrmnt)
            : base(operationId)
        {
            InitializeComponent();

            FormBorderStyle = FormBorderStyle.Sizable;

            Proj = proj;
            m_Msrmnt = msrmnt;

            // Copied before init converts Func to its view form, so a restore brings back the
            // stored form.
            m_saveOriginal = m_Msrmnt.TblMeasurementWPs.Copy();
            
            PrepareDXPopupMenuItem(xgMeasurementWPs, "ResetLayout");
            PrepareDXPopupMenuItem(xgFuncs, "ResetLayout");

            AdjustStandardButtonsPositions(true, true);
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "B47C1700-DB4E-415A-8B52-9CD1254BC252";
            xgvFuncs.OptionsLayout.LayoutVersion = "AB47B9FC-E6CA-4ECC-B101-EA31024DA065";
            xgvMeasurementWPs.OptionsLayout.LayoutVersion = "DFDC974C-F6B4-4F10-B772-69E1050D4DFF";
        }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmMeasurementWPs);
        }

        /// <summary>
        /// Called from the Load handler after the layout is restored and PrepareControls has run,
        /// so these settings override any restored layout.
        /// </summary>
        private void init()
        {
            xgvFuncs.DoubleClick += new EventHandler(xgvFuncs_DoubleClick);

            xgvMeasurementWPs.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(xgvMeasurementWPs_CustomColumnDisplayText);
            xgvMeasurementWPs.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(xgvMeasurementWPs_FocusedRowChanged);
            xgvMeasurementWPs.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(xgvMeasurementWPs_CustomRowFilter);

            xgvMeasurementWPs.ShownEditor += new EventHandler(GridView1_ShownEditor);

            xgMeasurementWPs.RepositoryItems.Add(ilLIB.CreateLookupRepositoryItem(Proj.WBS, "WPGID", "WPCode", new string[] { "WPCode" }));
            // The lookup item shows WPCode for a WPGID; it was just added, so index Count - 1
            // picks it.
            gcCode.ColumnEdit = xgMeasurementWPs.RepositoryItems[xgMeasurementWPs.RepositoryItems.Count - 1];

            // Text editor for Func whose EditValueChanged handler recolours the editor while the
            // user types.
            var rItem = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            rItem.Name = "riTextEdit1";
            rItem.EditValueChanged += new EventHandler(riFuncEdit_EditValueChanged);
            xgMeasurementWPs.RepositoryItems.Add(rItem);
            gcFunc.ColumnEdit = rItem;

            // Columns with no FieldName become unbound string columns whose text comes from
            // CustomColumnDisplayText; sorting by display text makes them sort by the shown
            // description, and makes gcCode sort by code rather than by GUID.
            DevExpress.XtraGrid.Columns.GridColumn[] gCols = { gcDescr, gcGroupDescr, gcCode, gcUnit };
            foreach (DevExpress.XtraGrid.Columns.GridColumn gCol in gCols)
            {
                if (String.IsNullOrEmpty(gCol.FieldName)) gCol.UnboundType = DevExpress.Data.UnboundColumnType.String;
                gCol.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
                gCol.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                gCol.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }
            gcFunc.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

            // Reading a field of a deleted row throws, so deleted rows are skipped.
            foreach (DataRow row in m_Msrmnt.TblMeasurementWPs.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                row["Func"] = ilLIB.Func2View(row["Func"].ToString());
            }

            ilUIUtils.AssignDataSource(xgMeasurementWPs, m_Msrmnt.TblMeasurementWPs);
            xgvMeasurementWPs.OptionsNavigation.AutoFocusNewRow = true;

            var op_data = Operations.GetOperationData(OperationId);
            // With no operation data the formula panel is not hidden by this flag.
            bool HideWPsMeasurementFuncs = op_data == null ? false : op_data.Flags.HideWPsMeasurementFuncs;
            // The splitter position is read before FixedPanel changes and is written back
            // afterwards.
            var check_size = spccWPs.SplitterPosition;
            spccWPs.FixedPanel = SplitFixedPanel.None;
            spccWPs.SplitterPosition = check_size;
            gcFunc.Visible = true;

            var tbl = ExnAppServices.Lib.CustomMeasurementTable(m_Msrmnt.MSRMNTCustomMeasurementGID.ToString(), "MSRMNTFuncs", "");

            // The lower panel is hidden when there are no formulas, no custom measurement, or the
            // operation flag is set; only the flag also hides the Func column.
            if ((tbl.Rows.Count == 0) || (m_Msrmnt.MSRMNTCustomMeasurementGID == Guid.Empty.ToString()) || HideWPsMeasurementFuncs)
            {
                spccWPs.PanelVisibility = SplitPanelVisibility.Panel1;
                if (HideWPsMeasurementFuncs)
                    gcFunc.Visible = false;
            }
            else
            {
                // The designer sets Horizontal to false, so the height is used here. A splitter
                // within 10 px of either edge is reset to the middle: a height of 393 gives 196.
                var height_ = (spccWPs.Horizontal ? spccWPs.Width : spccWPs.Height);
                spccWPs.PanelVisibility = SplitPanelVisibility.Both;
                spccWPs.Panel1.Visible = spccWPs.Panel2.Visible = true;
                if (spccWPs.SplitterPosition <= 10 || Math.Abs(spccWPs.SplitterPosition - height_) <= 10)
                    spccWPs.SplitterPosition = height_ / 2;

                ilUIUtils.AssignDataSource(xgFuncs, tbl);
            }

            // Stored items are kept only while forms open for the same project; any other project
            // clears them.
            if(m_ProjectId != Proj.ProjGID)
            {
                m_ProjectId = Proj.ProjGID;
                m_StoredItems.Clear();
            }

            SetRowCellsAccess();
        }


        /// <summary>
        /// Active only when FilterWPNodes is set; a row whose WPGID is missing from Proj.WBS is
        /// hidden, and any other row is left to the grid's normal filtering because Handled stays
        /// false.
        /// </summary>
        void xgvMeasurementWPs_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            if (!ilLIB.AppFlags.FilterWPNodes) return;
            if (e.ListSourceRow < 0) return;
            DataView dv = xgvMeasurementWPs.DataSource as DataView;
            var row = Proj.WBS.Select($"WPGID = '{dv[e.ListSourceRow]["WPGID"]}'");
            if (row.Length == 0)
            {
                e.Visible = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Int32.MinValue is the grid's handle for "no row", so Delete and Replace need a focused
        /// row that RowEnabled approves.
        /// </summary>
        private void SetButtons()
        {
            bbiDeleteX.Enabled = (xgvMeasurementWPs.FocusedRowHandle != Int32.MinValue) && (RowEnabled());
            bbiReplace__Item.Enabled = (xgvMeasurementWPs.FocusedRowHandle != Int32.MinValue) && (RowEnabled());
            bbiAdd__StoredItems.Enabled = (m_StoredItems.Count > 0);
        }

        private void bbiAddWP_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {

            WPsSelFrm form = Proj.ProjGlobals.WBSSel2dFrm;
            string strSel = form.GetWPs(Guid.Empty.ToString());

            // GetWPs returns GIDs separated by ";"; StrUpToToken consumes strSel one token at a
            // time until it is empty, and a WPGID already linked is skipped, so no duplicates are
            // added.
            while (strSel != "")
            {
                string gid = ILStandardLIB.ilStandardLIB.StrUpToToken(ref strSel, ";");
                var rows = m_Msrmnt.TblMeasurementWPs.Select($"WPGID = '{gid}'");
                if (rows.Length == 0)
                {
                    m_Msrmnt.AddWP(gid, true, true);
                    SetButtons();
                }
            }

        }

        /// <summary>
        /// Deleting through the view marks the DataRow as deleted, so Cancel can still bring it
        /// back from the restore copy.
        /// </summary>
        private void bbiDeleteWP_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (xgvMeasurementWPs.FocusedRowHandle != Int32.MinValue)
                xgvMeasurementWPs.DeleteRow(xgvMeasurementWPs.FocusedRowHandle);

            SetButtons();

        }

        /// <summary>
        /// Runs on OK and rebuilds the static list from scratch. It also converts Func in place to
        /// its stored form, which is the form the table keeps after the dialog closes.
        /// </summary>
        void PrepareStoreItems()
        {
            m_ProjectId = Proj.ProjGID;
            m_StoredItems.Clear();
            foreach (DataRow drow in m_Msrmnt.TblMeasurementWPs.Rows)
            {
                if (drow.RowState == DataRowState.Deleted) continue;

                drow["Func"] = ilLIB.Func2Store(drow["Func"].ToString());

                StoredItem item = new StoredItem()
                {
                    Id = new Guid(drow["WPGID"].ToString()),
                    func = drow["Func"].ToString()
                };
                m_StoredItems.Add(item);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Pushes an open cell edit into the DataRow before the rows are read; without this the
            // last typed formula would be lost.
            xgvMeasurementWPs.CloseEditor();
            xgvMeasurementWPs.UpdateCurrentRow();

            PrepareStoreItems();

            // The designer sets DialogResult None on both buttons, so the dialog closes only when
            // these handlers set a result.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Copies the formula of the focused lower-grid row into Func of the focused upper-grid
        /// row; nothing happens unless both grids have a focused row.
        /// </summary>
        private void xgvFuncs_DoubleClick(object sender, EventArgs e)
        {
            if (xgvMeasurementWPs.FocusedRowHandle == System.Int32.MinValue)
                return;
            if (xgvFuncs.FocusedRowHandle == System.Int32.MinValue)
                return;
            object value = xgvFuncs.GetRowCellValue(xgvFuncs.FocusedRowHandle, "Func");
            if (value == null)
                return;
            DataRow drow = xgvMeasurementWPs.GetDataRow(xgvMeasurementWPs.FocusedRowHandle);
            if (drow != null)
                drow["Func"] = value;

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_Msrmnt.ReplaceTable(m_saveOriginal);
            m_saveOriginal = null;
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Fills the unbound columns from Proj.WBS by WPGID: description and unit come from the
        /// item's own row, and the group from its parent row through ObjParentGID. The text stays
        /// empty unless exactly one row matches.
        /// </summary>
        private void xgvMeasurementWPs_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            if (e.ListSourceRowIndex == Int32.MinValue) return;
            if ((e.Column != gcGroupDescr) && (e.Column != gcDescr) && (e.Column != gcUnit)) return;
            object value = xgvMeasurementWPs.GetListSourceRowCellValue(e.ListSourceRowIndex, "WPGID");

            var row = Proj.WBS.Select($"WPGID = '{value.ToString()}'");
            e.DisplayText = "";
            if (row.Length == 1)
            {
                if (e.Column == gcDescr)
                    e.DisplayText = row[0]["WPDescr"].ToString();
                else if (e.Column == gcUnit)
                    e.DisplayText = row[0]["WPUnit"].ToString();
                else
                {
                    row = Proj.WBS.Select($"WPGID = '{row[0]["ObjParentGID"].ToString()}'");
                    if (row.Length == 1)
                        e.DisplayText = row[0]["WPDescr"].ToString();
                }
            }
        }

        private void MeasurementWPsFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After OK the edited table is kept; after Cancel m_saveOriginal is already null, so
            // nothing is restored twice.
            if (DialogResult != System.Windows.Forms.DialogResult.OK && m_saveOriginal != null)
            {
                m_Msrmnt.ReplaceTable(m_saveOriginal);
                m_saveOriginal = null;
            }
            // Saved under the same key that the Load handler restores from.
            ilLIB.SaveControlLayout(this, "Extraxion");
        }

        private void MeasurementWPsFrm_Load(object sender, EventArgs e)
        {
            ilLIB.RestoreControlLayout(this, "Extraxion");
            PrepareControls(bmMeasurementWPs, null, null);
            gcWPGID.OptionsColumn.ShowInCustomizationForm = false;
            init();
            gcFunc.ToolTip = ExnAppServices.Lib.GetParamsHelp(m_Msrmnt.MSRMNTType, m_Msrmnt.MSRMNTCustomMeasurementGID);
            SetButtons();
        }

        private void bbiReplace__Item_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // get the selected focused data row
            if (xgvMeasurementWPs.FocusedRowHandle == Int32.MinValue) return;
            DataRow dataRow = xgvMeasurementWPs.GetFocusedDataRow();
            if (dataRow != null)
            {
                string gid = xgvMeasurementWPs.GetFocusedRowCellValue("WPGID").ToString();
                WPsSelFrm form = Proj.ProjGlobals.WBSSel2dFrm;
                // Called with false, GetWPs returns one GID, which is used whole as the new WPGID;
                // the swap is refused if that item is already linked, including the row's own
                // item.
                string strSel = form.GetWPs(gid.ToString(), false);

                if (strSel != "")
                {
                    DataRow[] rows = m_Msrmnt.TblMeasurementWPs.Select($"WPGID = '{strSel}'");
                    if (rows.Length == 0)
                        dataRow["WPGID"] = strSel;
                }

                SetButtons();
            }
        }

        void AddStoredItems()
        {
            foreach (var item in m_StoredItems)
            {
                var row = m_Msrmnt.TblMeasurementWPs.Select($"WPGID = '{item.Id}'");
                if(row.Length == 0)
                    m_Msrmnt.AddWP(item.Id.ToString(), true, true, gcFunc.Visible ? ilLIB.Func2View(item.func) : "");
            }

            SetButtons();
        }

        private void bbiAdd__StoredItems_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AddStoredItems();
        }

        /// <summary>
        /// A focused row is editable only when its WPGID matches exactly one row of
        /// WBSMeasurementsTree; with no focused row this returns true.
        /// </summary>
        private bool RowEnabled()
        {
            if (xgvMeasurementWPs.FocusedRowHandle != Int32.MinValue)
            {
                object value = xgvMeasurementWPs.GetRowCellValue(xgvMeasurementWPs.FocusedRowHandle, gcWPGID);
                var row = Proj.WBSMeasurementsTree.Select($"WPGID = '{value}'");
                return (row.Length == 1);
            }

            return true;
        }

        /// <summary>
        /// Focus settings apply to whole columns, so they are reapplied every time the focused row
        /// changes.
        /// </summary>
        private void SetRowCellsAccess()
        {
            var ok = RowEnabled();
            gcFunc.OptionsColumn.AllowFocus = ok;
            gcConvertToWPUnit.OptionsColumn.AllowFocus = ok;
            gcConvertToWPUnit.ColumnEdit.AllowFocused = ok;
        }


        private void xgvMeasurementWPs_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            SetRowCellsAccess();
            SetButtons();
        }

        /// <summary>
        /// A null or empty expression counts as valid, so a blank Func is accepted; CheckFormula
        /// signals failure by returning "NAN".
        /// </summary>
        private bool IsFormulaValid(object expr, bool useParams)
        {
            if (expr == null || 
                String.IsNullOrEmpty(expr.ToString())) return true;
            
            var calc = (new EvaluateMeasurementExpr().CheckFormula(expr.ToString(), m_Msrmnt.MSRMNTCustomMeasurementGID.ToString(), m_Msrmnt.MSRMNTType, Proj.ProjParameters, useParams)) != "NAN";
            return calc;
        }

        /// <summary>
        /// A formula is suspect if it fails the check with parameters, if any operand starting with
        /// "0" evaluates to NAN or to zero within 1e-9, or if it passes the check with useParams
        /// false. For "2*0" the split gives "2" and "0", and "0" evaluates to zero, so the cell
        /// turns yellow.
        /// </summary>
        private bool IsFormulaSuspect(object expr)
        {
            if (expr == null ||
                String.IsNullOrEmpty(expr.ToString())) return false;

            if (!IsFormulaValid(expr, true)) return true;
            else
            {
                var array = expr.ToString().Split(new Char[] { '+', '-', '*', '/', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in array)
                {
                    if (item.Trim().StartsWith("0"))
                    {
                        var value = (new EvaluateMeasurementExpr().Calculate(item.Trim(), 9));
                        if (value == "NAN") return true;
                        if (Convert.ToDouble(value).IsZero(1e-09)) return true;
                    }
                }

                if (IsFormulaValid(expr, false)) return true;
            }

            return false;
        }

        /// <summary>
        /// Only Func is validated; setting Valid to false makes the grid raise
        /// InvalidValueException.
        /// </summary>
        private void xgvMeasurementWPs_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            DevExpress.XtraGrid.Columns.GridColumn column = (e as DevExpress.XtraGrid.Views.Grid.EditFormValidateEditorEventArgs)?.Column ?? view.FocusedColumn;
            if (column != gcFunc) return;
            e.Valid = IsFormulaValid(e.Value, true);
        }

        /// <summary>
        /// Replaces the grid's default message with the resource text and shows it as an error.
        /// </summary>
        private void xgvMeasurementWPs_InvalidValueException(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            if (view == null) return;
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.DisplayError;
            e.WindowCaption = "Input Error";
            e.ErrorText = ResourceMngr.GetStrRsrc("ErrorInExpression");
        }

        /// <summary>
        /// Paints Func cells yellow when suspect and white otherwise; the check runs on every paint
        /// of the cell.
        /// </summary>
        private void xgvMeasurementWPs_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (e.RowHandle == Int32.MinValue) return;
            if (e.Column == gcFunc)
                e.Appearance.BackColor = GetColor(xgvMeasurementWPs.GetRowCellValue(e.RowHandle, gcFunc));

        }

        /// <summary>
        /// Keeps the open editor's colour in step with the cell colouring as the text changes.
        /// </summary>
        private void riFuncEdit_EditValueChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.TextEdit edit = sender as DevExpress.XtraEditors.TextEdit;
            edit.Properties.Appearance.BackColor = GetColor(edit.Text);
        }

        /// <summary>
        /// Colours the editor as soon as it opens, before any text changes.
        /// </summary>
        private void GridView1_ShownEditor(object sender, EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            if (view.FocusedColumn == gcFunc)
            {
                DevExpress.XtraEditors.TextEdit edit = view.ActiveEditor as DevExpress.XtraEditors.TextEdit;
                if (edit != null)
                    edit.Properties.Appearance.BackColor = GetColor(edit.Text);
            }
        }

        private System.Drawing.Color GetColor(object value)
        {
            if (IsFormulaSuspect(value))
                return Color.Yellow;
            else
                return Color.White;
        }

    }
}
