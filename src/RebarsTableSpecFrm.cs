/*
 * Edits one rebars table specification built from an id: a grid lists its columns in Pos order,
 * and a property grid edits its Params (text heights, row height, toggles and colors). The up and
 * down buttons reorder columns by swapping Pos values between neighbouring rows. OK derives
 * BackgroundVisible from the background color and then saves; Delete asks for confirmation and
 * then deletes. The dialog closes with OK only when Save or Delete returns true. DecimalsNo is
 * blanked and locked on rows whose IsFloat is false.
 */
using ILVSLib;
using RsrcMngr;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using System.Collections.Generic;
using System.Windows.Forms.VisualStyles;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;

namespace ObroRel
{
  public class RebarsTableSpecFrm : ilFormDialog
  {
    /// <summary>
    /// Built in the constructor. Its Columns feed the grid, its Params feed the property grid, and
    /// its Id decides whether deletion is allowed.
    /// </summary>
    private RebarsTableSpec m_RebarsTableSpec;
    private DevExpress.XtraBars.BarManager bmRebarsTableSpec;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.Bar bar2;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem bbiMoveUp;
    private DevExpress.XtraBars.BarButtonItem bbiMoveDown;
    private DevExpress.XtraBars.BarButtonItem bbiExport;
    private DevExpress.XtraBars.BarButtonItem bbiImport;
    private DevExpress.XtraGrid.GridControl xgRebarsTableSpec;
    private DevExpress.XtraGrid.Views.Grid.GridView xgvRebarsTableSpec;
    private GridColumn gcPos;
    private GridColumn gcDescription;
    private GridColumn gcVisible;
    private RepositoryItemCheckEdit riBool;
    private GridColumn gcWidth;
    private DevExpress.XtraBars.BarButtonItem bbiDeleteX;
    private PropertyGridControl pgcParams;
    private CategoryRow crGeneral;
    private EditorRow erCode;
    private EditorRow erDescription;
    private EditorRow erTextHeight;
    private EditorRow erDimensionsTextHeight;
    private EditorRow erRowHeight;
    private EditorRow erShowTotals;
    private EditorRow erShowDimensions;
    private CategoryRow crColors;
    private EditorRow erShapeColor;
    private EditorRow erTextColor;
    private EditorRow erDimensionsColor;
    private EditorRow erFrameColor;
    private RepositoryItemColorEdit riColorEdit;
    private RepositoryItemCheckEdit riCheckEdit;
    private DevExpress.XtraGrid.Columns.GridColumn gcDecimalsNo;
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraGrid.Columns.GridColumn gcIsFloat;
    private EditorRow erBackgroundColor;

    public RebarsTableSpecFrm(string id)
        : base(Guid.Empty)
    {
      InitializeComponent();
      // This must be created before Load runs, because the Load handler binds its Columns and
      // Params.
      m_RebarsTableSpec = new RebarsTableSpec(id);
      riColorEdit.CustomDisplayText += RiColorEdit_CustomDisplayText;
      pgcParams.CustomDrawRowValueCell += PgcParams_CustomDrawRowValueCell;
    }

    /// <summary>
    /// Only rows whose property type is Color are changed: their cell text becomes a single space.
    /// All other rows keep their default text.
    /// </summary>
    private void PgcParams_CustomDrawRowValueCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventArgs e)
    {
      if(e.Row.Properties.RowType != typeof(Color)) return;
      e.CellText = " ";
    }

    private void RiColorEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
    {
      // Every value shown through riColorEdit gets a single space as its text, whichever color row
      // it belongs to.
      e.DisplayText = " ";
    }

    private void RebarsTableSpecFrm_Load(object sender, EventArgs e)
    {
      AdjustStandardButtonsPositions(true, true);
      PrepareControls(bmRebarsTableSpec, null, null, false);
      FormBorderStyle = FormBorderStyle.Sizable;

      ilUIUtils.AssignDataSource(xgRebarsTableSpec, m_RebarsTableSpec.Columns);
      // Sorting by Pos is what MoveRow depends on: after Pos values are swapped, RefreshData
      // re-sorts and the rows change places. User sorting is turned off on the next lines so this
      // order stays fixed.
      gcPos.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
      gcPos.Visible = ilLIB.DevMode;
      pgcParams.SelectedObject = m_RebarsTableSpec.Params;
      xgvRebarsTableSpec.OptionsCustomization.AllowSort = false;
      xgvRebarsTableSpec.MoveFirst();
      SetButtons();
    }

    void SetButtons()
    {
      // A spec whose Id is Guid.Empty cannot be deleted, and bbiDeleteX_ItemClick checks this
      // again.
      bbiDeleteX.Enabled = m_RebarsTableSpec.Id != Guid.Empty;
      bbiExport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      bbiImport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
    }

    /// <summary>
    /// Swaps Pos between the focused row and its neighbour, then refocuses the neighbour's old
    /// handle. Example: the focused handle is 2 with Pos 3, and moving up picks handle 1 with Pos
    /// 2. After the swap the focused row has Pos 2, so the re-sort puts it at handle 1, and
    /// focusing handle 1 keeps it selected. At the first or last row the neighbour handle yields no
    /// Msrmnts2dTableColumn, so nothing changes.
    /// </summary>
    void MoveRow(bool moveUp)
    {
      if (xgvRebarsTableSpec.DataSource == null || xgvRebarsTableSpec.FocusedRowHandle == Int32.MinValue) return;
      GridView gv = xgvRebarsTableSpec;
      gv.GridControl.Focus();
      int rowHandle = gv.FocusedRowHandle;
      int replRowHandle = moveUp ? rowHandle - 1 : rowHandle + 1;
      var row = gv.GetRow(rowHandle) as Msrmnts2dTableColumn;
      var replRow = gv.GetRow(replRowHandle) as Msrmnts2dTableColumn;
      if (row == null || replRow == null) return;
      int savedPos = replRow.Pos;
      replRow.Pos = row.Pos;
      row.Pos = savedPos;
      gv.RefreshData();
      gv.FocusedRowHandle = replRowHandle;
    }

    private void bbiMoveUp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      MoveRow(true);
    }

    private void bbiMoveDown_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      MoveRow(false);
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // The comparison uses Color equality, so only the Color.Transparent value itself gives 0.
      // Any other color, including one built from an ARGB value, gives 1.
      m_RebarsTableSpec.Params.BackgroundVisible = m_RebarsTableSpec.Params.BackgroundColor == Color.Transparent ? 0 : 1;

      // btnOk has DialogResult None in the designer, so the form stays open when Save returns
      // false.
      if (m_RebarsTableSpec.Save())
        DialogResult = DialogResult.OK;
    }

    private void bbiImport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {

    }

    private void bbiExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {

    }

    private void bbiDeleteX_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
      if (xgvRebarsTableSpec.DataSource == null || xgvRebarsTableSpec.FocusedRowHandle == Int32.MinValue) return;
      // Checked again here because this handler can be reached even if SetButtons did not disable
      // the button.
      if (m_RebarsTableSpec.Id == Guid.Empty) return;
      if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRebarTableSpec"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        return;
      if(m_RebarsTableSpec.Delete())
        DialogResult = DialogResult.OK;
    }

    private void xgvRebarsTableSpec_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
    }

    private void xgvRebarsTableSpec_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      // gcIsFloat is not shown in the view, but its value is still read per row. A null value
      // keeps the default text, and a false value blanks DecimalsNo.
      if (e.Column == gcDecimalsNo)
      {
        if (e.RowHandle == Int32.MinValue) return;
        var isFloat = xgvRebarsTableSpec.GetRowCellValue(e.RowHandle, gcIsFloat);
        if (isFloat == null) return;
        if (!Convert.ToBoolean(isFloat)) e.DisplayText = "";
      }
    }

    private void xgvRebarsTableSpec_ShowingEditor(object sender, CancelEventArgs e)
    {
      var gv = sender as GridView;
      if (gv == null) return;
      if (gv.FocusedRowHandle == Int32.MinValue) return;
      // Uses the same IsFloat rule as CustomDrawCell, so a DecimalsNo cell that shows blank also
      // cannot be edited. Change both together.
      if (gv.FocusedColumn == gcDecimalsNo)
      {
        var isFloat = xgvRebarsTableSpec.GetRowCellValue(gv.FocusedRowHandle, gcIsFloat);
        if (isFloat == null) return;
        if (!Convert.ToBoolean(isFloat)) e.Cancel = true;
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // components holds designer-created parts such as the BarManager.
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
      this.components = new System.ComponentModel.Container();
      DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
      this.bmRebarsTableSpec = new DevExpress.XtraBars.BarManager(this.components);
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
      this.xgRebarsTableSpec = new DevExpress.XtraGrid.GridControl();
      this.xgvRebarsTableSpec = new DevExpress.XtraGrid.Views.Grid.GridView();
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
      this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erCode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erDescription = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erTextHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erDimensionsTextHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erRowHeight = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erShowTotals = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erShowDimensions = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.crColors = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erShapeColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erTextColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erDimensionsColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erFrameColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erBackgroundColor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
      this.pcDialog.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.bmRebarsTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgRebarsTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgvRebarsTableSpec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riBool)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcParams)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riCheckEdit)).BeginInit();
      this.SuspendLayout();
      // 
      // pcDialog
      // 
      this.pcDialog.Controls.Add(this.pgcParams);
      this.pcDialog.Location = new System.Drawing.Point(0, 362);
      this.pcDialog.Size = new System.Drawing.Size(405, 307);
      this.pcDialog.Controls.SetChildIndex(this.btnOk, 0);
      this.pcDialog.Controls.SetChildIndex(this.btnCancel, 0);
      this.pcDialog.Controls.SetChildIndex(this.pgcParams, 0);
      // 
      // btnOk
      // 
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
      this.btnOk.Location = new System.Drawing.Point(0, 278);
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(81, 278);
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // bmRebarsTableSpec
      // 
      this.bmRebarsTableSpec.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
      this.bmRebarsTableSpec.DockControls.Add(this.barDockControlTop);
      this.bmRebarsTableSpec.DockControls.Add(this.barDockControlBottom);
      this.bmRebarsTableSpec.DockControls.Add(this.barDockControlLeft);
      this.bmRebarsTableSpec.DockControls.Add(this.barDockControlRight);
      this.bmRebarsTableSpec.Form = this;
      this.bmRebarsTableSpec.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiMoveUp,
            this.bbiMoveDown,
            this.bbiExport,
            this.bbiImport,
            this.bbiDeleteX});
      this.bmRebarsTableSpec.MainMenu = this.bar2;
      this.bmRebarsTableSpec.MaxItemId = 5;
      this.bmRebarsTableSpec.StatusBar = this.bar3;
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
      this.barDockControlTop.Manager = this.bmRebarsTableSpec;
      this.barDockControlTop.Size = new System.Drawing.Size(405, 41);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 669);
      this.barDockControlBottom.Manager = this.bmRebarsTableSpec;
      this.barDockControlBottom.Size = new System.Drawing.Size(405, 20);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 41);
      this.barDockControlLeft.Manager = this.bmRebarsTableSpec;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 628);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(405, 41);
      this.barDockControlRight.Manager = this.bmRebarsTableSpec;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 628);
      // 
      // xgRebarsTableSpec
      // 
      this.xgRebarsTableSpec.Dock = System.Windows.Forms.DockStyle.Fill;
      gridLevelNode1.RelationName = "Level1";
      this.xgRebarsTableSpec.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
      this.xgRebarsTableSpec.Location = new System.Drawing.Point(0, 41);
      this.xgRebarsTableSpec.MainView = this.xgvRebarsTableSpec;
      this.xgRebarsTableSpec.Name = "xgRebarsTableSpec";
      this.xgRebarsTableSpec.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riBool});
      this.xgRebarsTableSpec.Size = new System.Drawing.Size(405, 321);
      this.xgRebarsTableSpec.TabIndex = 7;
      this.xgRebarsTableSpec.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvRebarsTableSpec});
      // 
      // xgvRebarsTableSpec
      // 
      this.xgvRebarsTableSpec.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcPos,
            this.gcDescription,
            this.gcVisible,
            this.gcWidth,
            this.gcDecimalsNo,
            this.gcIsFloat});
      this.xgvRebarsTableSpec.GridControl = this.xgRebarsTableSpec;
      this.xgvRebarsTableSpec.Name = "xgvRebarsTableSpec";
      this.xgvRebarsTableSpec.OptionsCustomization.AllowColumnMoving = false;
      this.xgvRebarsTableSpec.OptionsCustomization.AllowFilter = false;
      this.xgvRebarsTableSpec.OptionsCustomization.AllowGroup = false;
      this.xgvRebarsTableSpec.OptionsCustomization.AllowQuickHideColumns = false;
      this.xgvRebarsTableSpec.OptionsCustomization.AllowSort = false;
      this.xgvRebarsTableSpec.OptionsView.ShowGroupPanel = false;
      this.xgvRebarsTableSpec.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.xgvRebarsTableSpec_CustomDrawCell);
      this.xgvRebarsTableSpec.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.xgvRebarsTableSpec_ShowingEditor);
      this.xgvRebarsTableSpec.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.xgvRebarsTableSpec_CellValueChanged);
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
      this.pgcParams.Cursor = System.Windows.Forms.Cursors.SizeNS;
      this.pgcParams.Location = new System.Drawing.Point(15, 6);
      this.pgcParams.Name = "pgcParams";
      this.pgcParams.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcParams.RecordWidth = 89;
      this.pgcParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riColorEdit,
            this.riCheckEdit});
      this.pgcParams.RowHeaderWidth = 111;
      this.pgcParams.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral,
            this.crColors});
      this.pgcParams.Size = new System.Drawing.Size(374, 258);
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
      // crGeneral
      // 
      this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erCode,
            this.erDescription,
            this.erTextHeight,
            this.erDimensionsTextHeight,
            this.erRowHeight,
            this.erShowTotals,
            this.erShowDimensions});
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
      // erTextHeight
      // 
      this.erTextHeight.Height = 16;
      this.erTextHeight.Name = "erTextHeight";
      this.erTextHeight.Properties.Caption = "Text Height";
      this.erTextHeight.Properties.FieldName = "TextHeight";
      // 
      // erDimensionsTextHeight
      // 
      this.erDimensionsTextHeight.Name = "erDimensionsTextHeight";
      this.erDimensionsTextHeight.Properties.Caption = "Dimensions Text Height";
      this.erDimensionsTextHeight.Properties.FieldName = "DimensionsTextHeight";
      // 
      // erRowHeight
      // 
      this.erRowHeight.Name = "erRowHeight";
      this.erRowHeight.Properties.Caption = "Row Height";
      this.erRowHeight.Properties.FieldName = "RowHeight";
      // 
      // erShowTotals
      // 
      this.erShowTotals.Name = "erShowTotals";
      this.erShowTotals.Properties.Caption = "Show Totals";
      this.erShowTotals.Properties.FieldName = "ShowTotals";
      this.erShowTotals.Properties.RowEdit = this.riCheckEdit;
      // 
      // erShowDimensions
      // 
      this.erShowDimensions.Name = "erShowDimensions";
      this.erShowDimensions.Properties.Caption = "Show Dimensions";
      this.erShowDimensions.Properties.FieldName = "ShowDimensions";
      this.erShowDimensions.Properties.RowEdit = this.riCheckEdit;
      // 
      // crColors
      // 
      this.crColors.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erShapeColor,
            this.erTextColor,
            this.erDimensionsColor,
            this.erFrameColor,
            this.erBackgroundColor});
      this.crColors.Name = "crColors";
      this.crColors.Properties.Caption = "Colors";
      // 
      // erShapeColor
      // 
      this.erShapeColor.Height = 18;
      this.erShapeColor.Name = "erShapeColor";
      this.erShapeColor.Properties.Caption = "Shape Color";
      this.erShapeColor.Properties.FieldName = "ShapeColor";
      this.erShapeColor.Properties.RowEdit = this.riColorEdit;
      // 
      // erTextColor
      // 
      this.erTextColor.Name = "erTextColor";
      this.erTextColor.Properties.Caption = "Text Color";
      this.erTextColor.Properties.FieldName = "TextColor";
      this.erTextColor.Properties.RowEdit = this.riColorEdit;
      // 
      // erDimensionsColor
      // 
      this.erDimensionsColor.Name = "erDimensionsColor";
      this.erDimensionsColor.Properties.Caption = "Dimensions Color";
      this.erDimensionsColor.Properties.FieldName = "DimensionsColor";
      this.erDimensionsColor.Properties.RowEdit = this.riColorEdit;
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
      // RebarsTableSpecFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(405, 689);
      this.Controls.Add(this.xgRebarsTableSpec);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "RebarsTableSpecFrm";
      this.ShowInTaskbar = false;
      this.Text = "RebarsTableSpecFrm";
      this.Load += new System.EventHandler(this.RebarsTableSpecFrm_Load);
      this.Controls.SetChildIndex(this.barDockControlTop, 0);
      this.Controls.SetChildIndex(this.barDockControlBottom, 0);
      this.Controls.SetChildIndex(this.barDockControlRight, 0);
      this.Controls.SetChildIndex(this.barDockControlLeft, 0);
      this.Controls.SetChildIndex(this.pcDialog, 0);
      this.Controls.SetChildIndex(this.xgRebarsTableSpec, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
      this.pcDialog.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.bmRebarsTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgRebarsTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xgvRebarsTableSpec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riBool)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcParams)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColorEdit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riCheckEdit)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
