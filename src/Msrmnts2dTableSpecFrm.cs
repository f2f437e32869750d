/*
 * Dialog for editing one measurements 2D table specification, held in m_Msrmnts2dTableSpec and
 * edited in place by two controls: a grid of its table columns and a property grid of its Params.
 * The constructor builds the spec from an id, and Init then fills the report-type and
 * sorting-field combo lists and turns the stored indexes into display strings. Load binds both
 * controls. OK turns the strings back into indexes, derives BackgroundVisible and saves. Delete
 * asks for confirmation first. Grid handlers keep rows ordered by Pos and block decimal counts on
 * non-float columns.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;
using DevExpress.XtraVerticalGrid;
using ILVSLib;
using System.Data.OleDb;
using ILVSLib.TextStyles;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils.Controls;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using ILStandardLIB;
using ObroRel.MeasurementsSheetsView;
using RsrcMngr;
#endregion

namespace ObroRel
{
  /// <summary>
  /// Derives from ilFormDialog, which supplies pcDialog, btnOk, btnCancel and ttcCommon; the
  /// designer code below only repositions and wires them.
  /// </summary>
  public class Msrmnts2dTableSpecFrm : ILVSLib.ilFormDialog
  {
    /// <summary>
    /// The single spec object shared by every handler; grid edits, property-grid edits, Save and
    /// Delete all act on this instance.
    /// </summary>
    private Msrmnts2dTableSpec m_Msrmnts2dTableSpec;
    private BarManager bmMsrmnts2dTableSpec;
    private Bar bar1;
    private Bar bar2;
    private Bar bar3;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private BarButtonItem bbiMoveUp;
    private BarButtonItem bbiMoveDown;
    private BarButtonItem bbiExport;
    private BarButtonItem bbiImport;
    private DevExpress.XtraGrid.GridControl xgMsrmnts2dTableSpec;
    private DevExpress.XtraGrid.Views.Grid.GridView xgvMsrmnts2dTableSpec;
    private DevExpress.XtraGrid.Columns.GridColumn gcPos;
    private DevExpress.XtraGrid.Columns.GridColumn gcDescription;
    private DevExpress.XtraGrid.Columns.GridColumn gcVisible;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riBool;
    private DevExpress.XtraGrid.Columns.GridColumn gcWidth;
    private DevExpress.XtraBars.BarButtonItem bbiDeleteX;
    private DevExpress.XtraVerticalGrid.PropertyGridControl pgcParams;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crGeneral;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erCode;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erDescription;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erTextHeight;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erRowHeight;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erShowZeroQuantities;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crColors;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erTextColor;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erFrameColor; 
    private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riColorEdit;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riCheckEdit;
    private GridColumn gcDecimalsNo;
    private GridColumn gcIsFloat;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit riTextStyle;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erTextStyle;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riReportType;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erReportTypeStr;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erBackgroundColor;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riSortingField;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erSortDescending;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erSortingFieldStr;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// InitializeComponent must run before Init, because Init adds handlers and items to repository
    /// items that it creates.
    /// </summary>
    public Msrmnts2dTableSpecFrm(string id) : base(Guid.Empty)
    {
      InitializeComponent();
      m_Msrmnts2dTableSpec = new Msrmnts2dTableSpec(id);
      Init();
    }

    private void Init()
    {
      riColorEdit.CustomDisplayText += RiColorEdit_CustomDisplayText;
      pgcParams.CustomDrawRowValueCell += PgcParams_CustomDrawRowValueCell;
      //=> Report types.
      string strRT = RsrcMngr.ResourceMngr.GetStrRsrc("ReportTypes2d");
      // Each call consumes strRT through the ref parameter, and the loop stops once the remainder
      // is null or empty; item order fixes the index that ReportType stores.
      while (!string.IsNullOrEmpty(strRT)) riReportType.Items.Add
        (ILStandardLIB.ilStandardLIB.StrUpToToken(ref strRT, ";"));
      // ReportType is an index into the list just built, and ReportTypeStr is the text the combo
      // row shows, so the index must be below the item count.
      m_Msrmnts2dTableSpec.Params.ReportTypeStr = riReportType.Items[m_Msrmnts2dTableSpec.Params.ReportType] as string;
      //=> Available sorting fields.
      foreach (MeasurementsSheetsView.Msrmnts2dTableSortingField f in
        Enum.GetValues(typeof(MeasurementsSheetsView.Msrmnts2dTableSortingField)))
        riSortingField.Items.Add(RsrcMngr.ResourceMngr.GetStrRsrc(f.ToString()));
       // Items follow Enum.GetValues order (ascending underlying value), so SortingField index i
       // selects the i-th enum value's resource string.
       m_Msrmnts2dTableSpec.Params.SortingFieldStr = riSortingField.Items[m_Msrmnts2dTableSpec.Params.SortingField] as string;
    }

    /// <summary>
    /// Blanks the text of rows bound to Color properties so that only the colour swatch is drawn,
    /// not the colour's name.
    /// </summary>
    private void PgcParams_CustomDrawRowValueCell(object sender, CustomDrawRowValueCellEventArgs e)
    {
      if (e.Row.Properties.RowType != typeof(Color)) return;
      e.CellText = " ";
    }

    /// <summary>
    /// Applies the same blanking to the colour editor itself, which all three colour rows share.
    /// </summary>
    private void RiColorEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
    {
      e.DisplayText = " ";
    }

    private void Msrmnts2dTableSpecFrm_Load(object sender, EventArgs e)
    {
      AdjustStandardButtonsPositions(true, true);
      PrepareControls(bmMsrmnts2dTableSpec, null, null, false);
      FormBorderStyle = FormBorderStyle.Sizable;
      // The grid is bound to the spec's column list, so cell edits change the column objects
      // directly.
      ilUIUtils.AssignDataSource(xgMsrmnts2dTableSpec, m_Msrmnts2dTableSpec.Columns);
      // Sorting by Pos is what MoveRow relies on: after it swaps two Pos values, RefreshData
      // re-sorts the rows into their new order.
      gcPos.SortOrder = ColumnSortOrder.Ascending;
      gcPos.Visible = ilLIB.DevMode;
      gcDescription.OptionsColumn.AllowEdit = false;
      gcDescription.OptionsColumn.ReadOnly = true;
      pgcParams.SelectedObject = m_Msrmnts2dTableSpec.Params;
      // User sorting stays off so that row order always matches Pos.
      xgvMsrmnts2dTableSpec.OptionsCustomization.AllowSort = false;
      xgvMsrmnts2dTableSpec.MoveFirst();
      SetButtons();
    }

    private void SetButtons()
    {
      // Delete is offered only for a spec that already has an id.
      bbiDeleteX.Enabled = m_Msrmnts2dTableSpec.Id != Guid.Empty;
      bbiExport.Visibility = BarItemVisibility.Never; 
      bbiImport.Visibility = BarItemVisibility.Never; 
    }

    /// <summary>
    /// Swaps Pos with the neighbouring row and lets the Pos sort reorder the grid. Example: handles
    /// 0–2 hold Pos 1, 2, 3; moving handle 1 up gives it Pos 1 and its neighbour Pos 2, and after
    /// refresh the moved column sits at handle 0, which gets focus.
    /// </summary>
    private void MoveRow(bool moveUp)
    {
      // int.MinValue is the grid's invalid row handle, meaning no row is focused.
      if (xgvMsrmnts2dTableSpec.DataSource == null || xgvMsrmnts2dTableSpec.FocusedRowHandle == int.MinValue) return;
      xgvMsrmnts2dTableSpec.GridControl.Focus();
      int fRowHandle = xgvMsrmnts2dTableSpec.FocusedRowHandle;
      int mRowHandle = moveUp ? fRowHandle - 1 : fRowHandle + 1;
      Msrmnts2dTableColumn fColumn = xgvMsrmnts2dTableSpec.GetRow(fRowHandle) as Msrmnts2dTableColumn;
      Msrmnts2dTableColumn mColumn = xgvMsrmnts2dTableSpec.GetRow(mRowHandle) as Msrmnts2dTableColumn;
      // At the first or last row the neighbour handle yields no column object, so nothing moves.
      if (fColumn == null || mColumn == null) return;
      int pos = mColumn.Pos;
      mColumn.Pos = fColumn.Pos;
      fColumn.Pos = pos;
      xgvMsrmnts2dTableSpec.RefreshData();
      // After the re-sort, the moved column sits at the neighbour's former handle, so focus
      // follows it.
      xgvMsrmnts2dTableSpec.FocusedRowHandle = mRowHandle;
    }

    private void bbiMoveUp_ItemClick(object sender, ItemClickEventArgs e)
    {
      MoveRow(true);
    }

    private void bbiMoveDown_ItemClick(object sender, ItemClickEventArgs e)
    {
      MoveRow(false);
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // The combo rows hold display strings, so they are mapped back to stored indexes; a string
      // missing from the list gives -1.
      m_Msrmnts2dTableSpec.Params.ReportType = riReportType.Items.IndexOf(erReportTypeStr.Properties.Value);
      m_Msrmnts2dTableSpec.Params.SortingField = riSortingField.Items.IndexOf(erSortingFieldStr.Properties.Value);
      // A transparent background is stored as not visible (0); any other colour stores 1.
      m_Msrmnts2dTableSpec.Params.BackgroundVisible = m_Msrmnts2dTableSpec.Params.BackgroundColor == Color.Transparent ? 0 : 1;
      // btnOk has DialogResult None, so the dialog closes only when Save returns true.
      if (m_Msrmnts2dTableSpec.Save()) DialogResult = DialogResult.OK;
    }

    private void bbiImport_ItemClick(object sender, ItemClickEventArgs e)
    {

    }
 
    private void bbiExport_ItemClick(object sender, ItemClickEventArgs e)
    {

    }

    private void bbiDeleteX_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Requires a focused grid row, although the delete acts on the whole spec, not on that row.
      if (xgvMsrmnts2dTableSpec.DataSource == null || xgvMsrmnts2dTableSpec.FocusedRowHandle == int.MinValue) return;
      if (m_Msrmnts2dTableSpec.Id == Guid.Empty) return;
      if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteMsrmnt2dTableSpec"), ResourceMngr.GetStrRsrc("ConfirmDelete"),
        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
      // A successful delete also closes the dialog with OK, as a save does.
      if (m_Msrmnts2dTableSpec.Delete()) DialogResult = DialogResult.OK;
    }

    private void xgvMsrmnts2dTableSpec_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
    {

    }

    /// <summary>
    /// Hides the decimal count for rows whose IsFloat value is false.
    /// </summary>
    private void xgvMsrmnts2dTableSpec_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      if (e.Column == gcDecimalsNo)
      {
        if (e.RowHandle == int.MinValue) return;
        // gcIsFloat is never made visible, but its value can still be read by row handle.
        object value = xgvMsrmnts2dTableSpec.GetRowCellValue(e.RowHandle, gcIsFloat);
        if (value == null) return;
        // A null IsFloat leaves the text as drawn; only an explicit false blanks it.
        if (!Convert.ToBoolean(value)) e.DisplayText = "";
      }
    }

    /// <summary>
    /// Matches CustomDrawCell: a decimal count that is not displayed cannot be edited either.
    /// </summary>
    private void xgvMsrmnts2dTableSpec_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GridView view = sender as GridView;
      if (view == null) return;
      if (view.FocusedRowHandle == int.MinValue) return;
      if (view.FocusedColumn == gcDecimalsNo)
      {
        object value = xgvMsrmnts2dTableSpec.GetRowCellValue(view.FocusedRowHandle, gcIsFloat);
        if (value == null) return;
        if (!Convert.ToBoolean(value)) e.Cancel = true;
      }
    }

    private void riTextStyle_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      // Params keeps the style flags as 0/1 integers, so they are turned into booleans for the
      // text style dialog and back again afterwards.
      TextStyle m_TextStyle = new TextStyle
      {
        FontName = m_Msrmnts2dTableSpec.Params.TextStyle,
        IsBold = m_Msrmnts2dTableSpec.Params.IsBold == 1,
        IsUnderline = m_Msrmnts2dTableSpec.Params.IsUnderline == 1,
        IsItalic = m_Msrmnts2dTableSpec.Params.IsItalic == 1,
        IsStrikeOut = m_Msrmnts2dTableSpec.Params.IsStrikeOut == 1
      };
      if (TextStyleFrm.GetTextStyle(m_TextStyle))
      {
        m_Msrmnts2dTableSpec.Params.TextStyle = m_TextStyle.FontName;
        m_Msrmnts2dTableSpec.Params.IsBold = m_TextStyle.IsBold ? 1 : 0;
        m_Msrmnts2dTableSpec.Params.IsUnderline = m_TextStyle.IsUnderline ? 1 : 0;
        m_Msrmnts2dTableSpec.Params.IsItalic = m_TextStyle.IsItalic ? 1 : 0;
        m_Msrmnts2dTableSpec.Params.IsStrikeOut = m_TextStyle.IsStrikeOut ? 1 : 0;
        // The Params were changed outside the property grid, so it is told to reload them and show
        // the new font name.
        pgcParams.UpdateData();
      }
    }

    /// <summary>
    /// Blocks typed edits, so the text style can be changed only through the button's dialog.
    /// </summary>
    private void riTextStyle_EditValueChanging(object sender, ChangingEventArgs e)
    {
      ((CancelEventArgs)e).Cancel = true;
    }

    /// Clean up any resources being used.
    protected override void Dispose( bool disposing )
    {
      // components owns the bar manager and the other designer components created with it.
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
      this.bmMsrmnts2dTableSpec = new DevExpress.XtraBars.BarManager(this.components);
      this.bar1 = new DevExpress.XtraBars.Bar();
      this.bbiMoveUp = new DevExpress.XtraBars.BarButtonItem();
      this.bbiMoveDown = new DevExpress.XtraBars.BarButtonItem();
      this.bbiDeleteX = new DevExpress.XtraBars.BarButtonItem();
      this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
      this.bbiImport = new DevExpress.XtraBars.BarButtonItem();
      this.bar2 = new DevExpress.XtraBars.Bar();
      this.bar3 = new DevExpress.XtraBars.Bar();
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.xgMsrmnts2dTableSpec = new DevExpress.XtraGrid.GridControl();
      this.xgvMsrmnts2dTableSpec = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.gcPos = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gcDescription = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gcVisible = new DevExpress.XtraGrid.Columns.GridColumn();
      this.riBool = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
      this.gcWidth = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gcDecimalsNo = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gcIsFloat = new DevExpress.XtraGrid.Columns.GridColumn();
      this.pgcParams = new DevExpress.XtraVerticalGrid.PropertyGridControl();
      this.riColorEdit = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
      this.riCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
      this.riTextStyle = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
      this.riReportType = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.riSortingField = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erCode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erDescription = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erReportTypeStr = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erTextStyle = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erTextHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erRowHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erShowZeroQuantities = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erSortingFieldStr = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erSortDescending = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.crColors = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erTextColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erFrameColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erBackgroundColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
      this.pcDialog.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.bmMsrmnts2dTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgMsrmnts2dTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgvMsrmnts2dTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riBool)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcParams)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riCheckEdit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riTextStyle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riReportType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riSortingField)).BeginInit();
      this.SuspendLayout();
      // 
      // pcDialog
      // 
      this.pcDialog.Controls.Add(this.pgcParams);
      this.pcDialog.Location = new System.Drawing.Point(0, 204);
      this.pcDialog.Size = new System.Drawing.Size(405, 306);
      this.pcDialog.Controls.SetChildIndex(this.btnOk, 0);
      this.pcDialog.Controls.SetChildIndex(this.btnCancel, 0);
      this.pcDialog.Controls.SetChildIndex(this.pgcParams, 0);
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
      this.btnOk.Location = new System.Drawing.Point(-312, 277);
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(-231, 277);
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // bmMsrmnts2dTableSpec
      // 
      this.bmMsrmnts2dTableSpec.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
      this.bmMsrmnts2dTableSpec.DockControls.Add(this.barDockControlTop);
      this.bmMsrmnts2dTableSpec.DockControls.Add(this.barDockControlBottom);
      this.bmMsrmnts2dTableSpec.DockControls.Add(this.barDockControlLeft);
      this.bmMsrmnts2dTableSpec.DockControls.Add(this.barDockControlRight);
      this.bmMsrmnts2dTableSpec.Form = this;
      this.bmMsrmnts2dTableSpec.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiMoveUp,
            this.bbiMoveDown,
            this.bbiExport,
            this.bbiImport,
            this.bbiDeleteX});
      this.bmMsrmnts2dTableSpec.MainMenu = this.bar2;
      this.bmMsrmnts2dTableSpec.MaxItemId = 5;
      this.bmMsrmnts2dTableSpec.StatusBar = this.bar3;
      // 
      // bar1
      // 
      this.bar1.BarName = "Tools";
      this.bar1.DockCol = 0;
      this.bar1.DockRow = 0;
      this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiImport)});
      this.bar1.Text = "Tools";
      // 
      // bbiMoveUp
      // 
      this.bbiMoveUp.Caption = "MoveUp";
      this.bbiMoveUp.Id = 0;
      this.bbiMoveUp.Name = "bbiMoveUp";
      this.bbiMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveUp_ItemClick);
      // 
      // bbiMoveDown
      // 
      this.bbiMoveDown.Caption = "MoveDown";
      this.bbiMoveDown.Id = 1;
      this.bbiMoveDown.Name = "bbiMoveDown";
      this.bbiMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveDown_ItemClick);
      // 
      // bbiDeleteX
      // 
      this.bbiDeleteX.Caption = "Delete";
      this.bbiDeleteX.Id = 4;
      this.bbiDeleteX.Name = "bbiDeleteX";
      this.bbiDeleteX.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteX_ItemClick);
      // 
      // bbiExport
      // 
      this.bbiExport.Caption = "Export";
      this.bbiExport.Id = 2;
      this.bbiExport.Name = "bbiExport";
      this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExport_ItemClick);
      // 
      // bbiImport
      // 
      this.bbiImport.Caption = "Import";
      this.bbiImport.Id = 3;
      this.bbiImport.Name = "bbiImport";
      this.bbiImport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiImport_ItemClick);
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
      this.barDockControlTop.Manager = this.bmMsrmnts2dTableSpec;
      this.barDockControlTop.Size = new System.Drawing.Size(405, 41);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 510);
      this.barDockControlBottom.Manager = this.bmMsrmnts2dTableSpec;
      this.barDockControlBottom.Size = new System.Drawing.Size(405, 20);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
      this.barDockControlLeft.Manager = this.bmMsrmnts2dTableSpec;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 469);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(405, 41);
      this.barDockControlRight.Manager = this.bmMsrmnts2dTableSpec;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 469);
      // 
      // xgMsrmnts2dTableSpec
      // 
      this.xgMsrmnts2dTableSpec.Dock = System.Windows.Forms.DockStyle.Fill;
      gridLevelNode2.RelationName = "Level1";
      this.xgMsrmnts2dTableSpec.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode2});
      this.xgMsrmnts2dTableSpec.Location = new System.Drawing.Point(0, 41);
      this.xgMsrmnts2dTableSpec.MainView = this.xgvMsrmnts2dTableSpec;
      this.xgMsrmnts2dTableSpec.Name = "xgMsrmnts2dTableSpec";
      this.xgMsrmnts2dTableSpec.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riBool});
      this.xgMsrmnts2dTableSpec.Size = new System.Drawing.Size(405, 163);
      this.xgMsrmnts2dTableSpec.TabIndex = 7;
      this.xgMsrmnts2dTableSpec.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvMsrmnts2dTableSpec});
      // 
      // xgvMsrmnts2dTableSpec
      // 
      this.xgvMsrmnts2dTableSpec.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcPos,
            this.gcDescription,
            this.gcVisible,
            this.gcWidth,
            this.gcDecimalsNo,
            this.gcIsFloat});
      this.xgvMsrmnts2dTableSpec.GridControl = this.xgMsrmnts2dTableSpec;
      this.xgvMsrmnts2dTableSpec.Name = "xgvMsrmnts2dTableSpec";
      this.xgvMsrmnts2dTableSpec.OptionsCustomization.AllowColumnMoving = false;
      this.xgvMsrmnts2dTableSpec.OptionsCustomization.AllowFilter = false;
      this.xgvMsrmnts2dTableSpec.OptionsCustomization.AllowGroup = false;
      this.xgvMsrmnts2dTableSpec.OptionsCustomization.AllowQuickHideColumns = false;
      this.xgvMsrmnts2dTableSpec.OptionsCustomization.AllowSort = false;
      this.xgvMsrmnts2dTableSpec.OptionsView.ShowGroupPanel = false;
      this.xgvMsrmnts2dTableSpec.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.xgvMsrmnts2dTableSpec_CustomDrawCell);
      this.xgvMsrmnts2dTableSpec.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.xgvMsrmnts2dTableSpec_ShowingEditor);
      this.xgvMsrmnts2dTableSpec.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.xgvMsrmnts2dTableSpec_CellValueChanged);
      // 
      // gcPos
      // 
      this.gcPos.Caption = "Pos";
      this.gcPos.FieldName = "Pos";
      this.gcPos.Name = "gcPos";
      this.gcPos.Visible = true;
      this.gcPos.VisibleIndex = 0;
      this.gcPos.Width = 46;
      // 
      // gcDescription
      // 
      this.gcDescription.Caption = "Description";
      this.gcDescription.FieldName = "Description";
      this.gcDescription.Name = "gcDescription";
      this.gcDescription.Visible = true;
      this.gcDescription.VisibleIndex = 1;
      this.gcDescription.Width = 143;
      // 
      // gcVisible
      // 
      this.gcVisible.Caption = "Visible";
      this.gcVisible.ColumnEdit = this.riBool;
      this.gcVisible.FieldName = "Visible";
      this.gcVisible.Name = "gcVisible";
      this.gcVisible.Visible = true;
      this.gcVisible.VisibleIndex = 2;
      this.gcVisible.Width = 63;
      // 
      // riBool
      // 
      this.riBool.AutoHeight = false;
      this.riBool.Name = "riBool";
      // 
      // gcWidth
      // 
      this.gcWidth.Caption = "Width";
      this.gcWidth.FieldName = "Width";
      this.gcWidth.Name = "gcWidth";
      this.gcWidth.Visible = true;
      this.gcWidth.VisibleIndex = 3;
      this.gcWidth.Width = 70;
      // 
      // gcDecimalsNo
      // 
      this.gcDecimalsNo.Caption = "DecimalsNo";
      this.gcDecimalsNo.FieldName = "DecimalsNo";
      this.gcDecimalsNo.Name = "gcDecimalsNo";
      this.gcDecimalsNo.Visible = true;
      this.gcDecimalsNo.VisibleIndex = 4;
      this.gcDecimalsNo.Width = 65;
      // 
      // gcIsFloat
      // 
      this.gcIsFloat.Caption = "IsFloat";
      this.gcIsFloat.FieldName = "IsFloat";
      this.gcIsFloat.Name = "gcIsFloat";
      // 
      // pgcParams
      // 
      this.pgcParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pgcParams.Cursor = System.Windows.Forms.Cursors.Default;
      this.pgcParams.Location = new System.Drawing.Point(15, 6);
      this.pgcParams.Name = "pgcParams";
      this.pgcParams.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcParams.RecordWidth = 89;
      this.pgcParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riColorEdit,
            this.riCheckEdit,
            this.riTextStyle,
            this.riReportType,
            this.riSortingField});
      this.pgcParams.RowHeaderWidth = 111;
      this.pgcParams.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral,
            this.crColors});
      this.pgcParams.Size = new System.Drawing.Size(374, 265);
      this.pgcParams.TabIndex = 19;
      // 
      // riColorEdit
      // 
      this.riColorEdit.AutoHeight = false;
      this.riColorEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riColorEdit.Name = "riColorEdit";
      // 
      // riCheckEdit
      // 
      this.riCheckEdit.AutoHeight = false;
      this.riCheckEdit.Name = "riCheckEdit";
      this.riCheckEdit.ValueChecked = 1;
      this.riCheckEdit.ValueUnchecked = 0;
      // 
      // riTextStyle
      // 
      this.riTextStyle.AutoHeight = false;
      this.riTextStyle.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.riTextStyle.Name = "riTextStyle";
      this.riTextStyle.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.riTextStyle_ButtonClick);
      this.riTextStyle.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.riTextStyle_EditValueChanging);
      // 
      // riReportType
      // 
      this.riReportType.AutoHeight = false;
      this.riReportType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riReportType.DropDownRows = 4;
      this.riReportType.Name = "riReportType";
      this.riReportType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      // 
      // riSortingField
      // 
      this.riSortingField.AutoHeight = false;
      this.riSortingField.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riSortingField.Name = "riSortingField";
      this.riSortingField.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      // 
      // crGeneral
      // 
      this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erCode,
            this.erDescription,
            this.erReportTypeStr,
            this.erTextStyle,
            this.erTextHeight,
            this.erRowHeight,
            this.erShowZeroQuantities,
            this.erSortingFieldStr,
            this.erSortDescending});
      this.crGeneral.Name = "crGeneral";
      this.crGeneral.Properties.Caption = "General";
      // 
      // erCode
      // 
      this.erCode.Name = "erCode";
      this.erCode.Properties.Caption = "Code";
      this.erCode.Properties.FieldName = "Code";
      // 
      // erDescription
      // 
      this.erDescription.Height = 16;
      this.erDescription.Name = "erDescription";
      this.erDescription.Properties.Caption = "Description";
      this.erDescription.Properties.FieldName = "Description";
      // 
      // erReportTypeStr
      // 
      this.erReportTypeStr.Height = 18;
      this.erReportTypeStr.Name = "erReportTypeStr";
      this.erReportTypeStr.Properties.Caption = "Report type";
      this.erReportTypeStr.Properties.FieldName = "ReportTypeStr";
      this.erReportTypeStr.Properties.RowEdit = this.riReportType;
      // 
      // erTextStyle
      // 
      this.erTextStyle.Height = 18;
      this.erTextStyle.Name = "erTextStyle";
      this.erTextStyle.Properties.Caption = "Text style";
      this.erTextStyle.Properties.FieldName = "TextStyle";
      this.erTextStyle.Properties.ReadOnly = false;
      this.erTextStyle.Properties.RowEdit = this.riTextStyle;
      // 
      // erTextHeight
      // 
      this.erTextHeight.Height = 16;
      this.erTextHeight.Name = "erTextHeight";
      this.erTextHeight.Properties.Caption = "Text Height";
      this.erTextHeight.Properties.FieldName = "TextHeight";
      // 
      // erRowHeight
      // 
      this.erRowHeight.Height = 16;
      this.erRowHeight.Name = "erRowHeight";
      this.erRowHeight.Properties.Caption = "Row Height";
      this.erRowHeight.Properties.FieldName = "RowHeight";
      // 
      // erShowZeroQuantities
      // 
      this.erShowZeroQuantities.Height = 18;
      this.erShowZeroQuantities.Name = "erShowZeroQuantities";
      this.erShowZeroQuantities.Properties.Caption = "Show zero quantities";
      this.erShowZeroQuantities.Properties.FieldName = "ShowZeroQuantities";
      this.erShowZeroQuantities.Properties.RowEdit = this.riCheckEdit;
      // 
      // erSortingFieldStr
      // 
      this.erSortingFieldStr.Name = "erSortingFieldStr";
      this.erSortingFieldStr.Properties.Caption = "Sorting field";
      this.erSortingFieldStr.Properties.FieldName = "SortingFieldStr";
      this.erSortingFieldStr.Properties.RowEdit = this.riSortingField;
      // 
      // erSortDescending
      // 
      this.erSortDescending.Name = "erSortDescending";
      this.erSortDescending.Properties.Caption = "Sort Descending";
      this.erSortDescending.Properties.FieldName = "SortDescending";
      this.erSortDescending.Properties.RowEdit = this.riCheckEdit;
      // 
      // crColors
      // 
      this.crColors.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erTextColor,
            this.erFrameColor,
            this.erBackgroundColor});
      this.crColors.Name = "crColors";
      this.crColors.Properties.Caption = "Colors";
      // 
      // erTextColor
      // 
      this.erTextColor.Name = "erTextColor";
      this.erTextColor.Properties.Caption = "Text Color";
      this.erTextColor.Properties.FieldName = "TextColor";
      this.erTextColor.Properties.RowEdit = this.riColorEdit;
      // 
      // erFrameColor
      // 
      this.erFrameColor.Name = "erFrameColor";
      this.erFrameColor.Properties.Caption = "Frame Color";
      this.erFrameColor.Properties.FieldName = "FrameColor";
      this.erFrameColor.Properties.RowEdit = this.riColorEdit;
      // 
      // erBackgroundColor
      // 
      this.erBackgroundColor.Name = "erBackgroundColor";
      this.erBackgroundColor.Properties.Caption = "Background Color";
      this.erBackgroundColor.Properties.FieldName = "BackgroundColor";
      this.erBackgroundColor.Properties.RowEdit = this.riColorEdit;
      // 
      // Msrmnts2dTableSpecFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(405, 530);
      this.Controls.Add(this.xgMsrmnts2dTableSpec);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "Msrmnts2dTableSpecFrm";
      this.ShowInTaskbar = false;
      this.Text = "Msrmnts2dTableSpecFrm";
      this.Load += new System.EventHandler(this.Msrmnts2dTableSpecFrm_Load);
      this.Controls.SetChildIndex(this.barDockControlTop, 0);
      this.Controls.SetChildIndex(this.barDockControlBottom, 0);
      this.Controls.SetChildIndex(this.barDockControlRight, 0);
      this.Controls.SetChildIndex(this.barDockControlLeft, 0);
      this.Controls.SetChildIndex(this.pcDialog, 0);
      this.Controls.SetChildIndex(this.xgMsrmnts2dTableSpec, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
      this.pcDialog.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.bmMsrmnts2dTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgMsrmnts2dTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgvMsrmnts2dTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riBool)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcParams)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riCheckEdit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riTextStyle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riReportType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riSortingField)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
