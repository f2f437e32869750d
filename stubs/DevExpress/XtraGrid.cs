// Stands in for DevExpress.XtraGrid and its Columns, Views.Base, Views.Grid and Views.Grid.ViewInfo namespaces
// (DevExpress WinForms suite): a GridControl whose GridView shows the rows of the bound list (DataTable, DataView,
// List<T>) in a DataGridView; row handles are row positions in display order; cells edit in place through the
// columns' repository items and write back into the bound rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class GridLevelNode
    {
        public string RelationName { get; set; }
    }

    public class GridLevelNodeCollection : CollectionBase
    {
        public void AddRange(GridLevelNode[] nodes) { foreach (GridLevelNode n in nodes) List.Add(n); }
    }

    /// <summary>
    /// Level nodes are only stored in this stub, so no detail view is ever shown; DevExpress builds
    /// master-detail levels from these nodes and their relation names.
    /// </summary>
    public class GridLevelTree
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class NavigatorButton
    {
        public bool Visible { get; set; } = true;
    }

    public class NavigatorButtons
    {
        public NavigatorButton Append { get; } = new NavigatorButton();
        public NavigatorButton CancelEdit { get; } = new NavigatorButton();
        public NavigatorButton Edit { get; } = new NavigatorButton();
        public NavigatorButton EndEdit { get; } = new NavigatorButton();
    }

    public class ControlNavigator
    {
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
    }

    public class ViewRepositoryCollection : CollectionBase
    {
        readonly GridControl m_Grid;
        internal ViewRepositoryCollection(GridControl grid) { m_Grid = grid; }
        public void AddRange(BaseView[] views) { foreach (BaseView v in views) { v.GridControl = m_Grid; List.Add(v); } }
    }

    public class GridControl : EditorContainer, ISupportInitialize, XtraPrinting.IPrintable
    {
        public const int InvalidRowHandle = int.MinValue;
        internal const int NewItemRowHandle = int.MinValue + 1;
        object m_DataSource;
        BaseView m_MainView;
        ToolTipController m_ToolTipController;

        public GridControl() { ViewCollection = new ViewRepositoryCollection(this); }

        public object DataSource { get { return m_DataSource; } set { m_DataSource = value; (m_MainView as GridView)?.DataSourceChanged(); } }
        public BaseView MainView
        {
            get { return m_MainView; }
            set { m_MainView = value; if (value != null) value.GridControl = this; (value as GridView)?.DataSourceChanged(); }
        }
        public ViewRepositoryCollection ViewCollection { get; }
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        /// <summary>
        /// This flag and the navigator buttons are only stored in this stub, so no navigator
        /// appears; in DevExpress, setting UseEmbeddedNavigator to true shows a data navigator at
        /// the bottom of the grid.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }
        public IDXMenuManager MenuManager { get; set; }
        public ToolTipController ToolTipController { get { return m_ToolTipController; } set { m_ToolTipController = value; value?.Attach(this); } }

        /// <summary>
        /// Returns the main view for any point in this stub; DevExpress returns the view under the
        /// point, which can be a detail view.
        /// </summary>
        public BaseView GetViewAt(Point pt) { return m_MainView; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { (m_MainView as GridView)?.DataSourceChanged(); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
    }

    public class GridColumn : Component
    {
        internal GridView m_View;
        bool m_Visible;
        int m_VisibleIndex = -1, m_Width = 75;
        string m_Caption = "", m_FieldName = "";
        ColumnSortOrder m_SortOrder;

        public string Name { get; set; } = "";
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public ColumnSortMode SortMode { get; set; }
        public string ToolTip { get; set; }
        public UnboundColumnType UnboundType { get; set; }

        public string Caption { get { return m_Caption; } set { m_Caption = value ?? ""; m_View?.ColumnsChanged(); } }
        public string FieldName { get { return m_FieldName; } set { m_FieldName = value ?? ""; m_View?.ColumnsChanged(); } }
        public int Width { get { return m_Width; } set { m_Width = value; m_View?.ColumnsChanged(); } }
        public ColumnSortOrder SortOrder { get { return m_SortOrder; } set { m_SortOrder = value; m_View?.RefreshData(); } }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                if (value && m_VisibleIndex < 0)
                    m_VisibleIndex = m_View == null ? 0 : m_View.Columns.Cast<GridColumn>().Max(c => c.m_VisibleIndex) + 1;
                if (!value)
                    m_VisibleIndex = -1;
                m_View?.ColumnsChanged();
            }
        }

        public int VisibleIndex { get { return m_VisibleIndex; } set { m_VisibleIndex = value; m_Visible = value >= 0; m_View?.ColumnsChanged(); } }
    }

    public class GridColumnCollection : CollectionBase
    {
        readonly GridView m_View;
        internal GridColumnCollection(GridView view) { m_View = view; }
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }
        internal GridColumn this[string fieldName] { get { return List.Cast<GridColumn>().FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)); } }
        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) { c.m_View = m_View; List.Add(c); } m_View.ColumnsChanged(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class ViewOptionsLayout
    {
        public string LayoutVersion { get; set; }
    }

    public class BaseView : Component, ISupportInitialize
    {
        GridControl m_Grid;
        public ViewOptionsLayout OptionsLayout { get; } = new ViewOptionsLayout();
        public GridControl GridControl { get { return m_Grid; } set { if (m_Grid != value) { m_Grid = value; OnGridControlChanged(); } } }
        internal virtual void OnGridControlChanged() { }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { OnGridControlChanged(); }
    }

    public class ColumnView : BaseView
    {
        internal GridColumn m_FocusedColumn;
        /// <summary>
        /// This property can only be read in this stub; DevExpress also lets code set FocusedColumn
        /// to move focus to another column.
        /// </summary>
        public GridColumn FocusedColumn { get { return m_FocusedColumn; } }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        internal FocusedRowChangedEventArgs(int prev, int focused) { PrevFocusedRowHandle = prev; FocusedRowHandle = focused; }
        public int FocusedRowHandle { get; }
        public int PrevFocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        internal RowCellCustomDrawEventArgs(Graphics g, Rectangle bounds, int rowHandle, GridColumn column, string text) { Graphics = g; Bounds = bounds; RowHandle = rowHandle; Column = column; DisplayText = text; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        internal CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        internal object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        internal CustomColumnDataEventArgs(GridColumn column, int listSourceRow, object value, bool isGet) { Column = column; ListSourceRowIndex = listSourceRow; Value = value; IsGetData = isGet; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public bool IsGetData { get; }
        public object Value { get; set; }
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        internal CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRow, object value, string text) { Column = column; ListSourceRowIndex = listSourceRow; Value = value; DisplayText = text; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        internal object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        internal CustomColumnSortEventArgs(GridColumn column, object row1, object row2) { Column = column; RowObject1 = row1; RowObject2 = row2; }
        public GridColumn Column { get; }
        public object RowObject1 { get; }
        public object RowObject2 { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class InitNewRowEventArgs : EventArgs
    {
        internal InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }
    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class ValidateRowEventArgs : EventArgs
    {
        internal ValidateRowEventArgs(object row) { Row = row; }
        public object Row { get; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }
    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        internal InvalidRowExceptionEventArgs(string errorText) { ErrorText = errorText; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class RowFilterEventArgs : EventArgs
    {
        internal RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }
        public int ListSourceRow { get; }
        public bool Visible { get; set; } = true;
        public bool Handled { get; set; }
    }
    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, RowCell, Column, EmptyRow }

    public class GridHitInfo
    {
        internal GridHitInfo(GridHitTest hit, int rowHandle, GridColumn column) { HitTest = hit; RowHandle = rowHandle; Column = column; }
        public GridHitTest HitTest { get; }
        internal int RowHandle { get; }
        public GridColumn Column { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class RowCellStyleEventArgs : EventArgs
    {
        internal RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        internal CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class EditFormValidateEditorEventArgs : BaseContainerValidateEditorEventArgs
    {
        internal EditFormValidateEditorEventArgs(GridColumn column, object value) : base(value) { Column = column; }
        public GridColumn Column { get; }
    }

    public class RowCellClickEventArgs : MouseEventArgs
    {
        internal RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column, object value) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; Column = column; CellValue = value; }
        internal int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
    }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public class GridViewAppearances
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
    }

    public class GridOptionsSelection
    {
        readonly GridView m_View;
        bool m_MultiSelect;
        internal GridOptionsSelection(GridView view) { m_View = view; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool MultiSelect { get { return m_MultiSelect; } set { m_MultiSelect = value; if (m_View.GridControl != null) m_View.GridControl.m_View.MultiSelect = value; } }
    }

    public class GridOptionsView
    {
        readonly GridView m_View;
        NewItemRowPosition m_NewItemRowPosition;
        bool m_ShowColumnHeaders = true;
        internal GridOptionsView(GridView view) { m_View = view; }
        public NewItemRowPosition NewItemRowPosition { get { return m_NewItemRowPosition; } set { m_NewItemRowPosition = value; m_View.RefreshData(); } }
        public bool RowAutoHeight { get; set; }
        public bool ShowColumnHeaders { get { return m_ShowColumnHeaders; } set { m_ShowColumnHeaders = value; m_View.ColumnsChanged(); } }
        /// <summary>
        /// RowAutoHeight and ShowGroupPanel are only stored in this stub: rows keep a fixed height
        /// and no group panel is drawn, unlike DevExpress, which shows the group panel by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    // The table view of a GridControl.
    public class GridView : ColumnView
    {
        IList m_List;
        readonly List<int> m_Rows = new List<int>();
        readonly List<GridColumn> m_VisibleColumns = new List<GridColumn>();
        readonly Dictionary<object, Dictionary<GridColumn, object>> m_Unbound = new Dictionary<object, Dictionary<GridColumn, object>>();
        int m_Focused = GridControl.InvalidRowHandle;
        int m_Update;
        bool m_ToView, m_Modified, m_ColumnsDirty = true;
        string m_Filter;
        DataGridView m_Shown;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            OptionsSelection = new GridOptionsSelection(this);
            OptionsView = new GridOptionsView(this);
        }

        public GridColumnCollection Columns { get; }
        public string Name { get; set; }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsSelection OptionsSelection { get; }
        public GridOptionsView OptionsView { get; }
        public object DataSource { get { return GridControl?.DataSource; } }
        public BaseEdit ActiveEditor { get { return GridControl?.CellEditor; } }
        public int RowCount { get { return m_Rows.Count; } }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
        public bool IsLastRow { get { return m_Focused >= 0 && m_Focused == m_Rows.Count - 1; } }
        public string ActiveFilterString { get { return m_Filter; } set { m_Filter = value; RefreshData(); } }

        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event RowFilterEventHandler CustomRowFilter;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event EventHandler DoubleClick;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event InitNewRowEventHandler InitNewRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event InvalidValueExceptionEventHandler InvalidValueException;
        public event RowCellClickEventHandler RowCellClick;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event ValidateRowEventHandler ValidateRow;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;

        bool AllowAdd { get { return OptionsBehavior.AllowAddRows == DefaultBoolean.True || OptionsBehavior.AllowAddRows == DefaultBoolean.Default && OptionsView.NewItemRowPosition != NewItemRowPosition.None; } }
        bool ShowNewRow { get { return OptionsView.NewItemRowPosition != NewItemRowPosition.None && OptionsBehavior.Editable && AllowAdd && m_List != null && !m_List.IsFixedSize && !m_List.IsReadOnly; } }

        #region data

        internal override void OnGridControlChanged()
        {
            DataGridView v = GridControl?.m_View;
            if (v == null || v == m_Shown)
                return;
            m_Shown = v;
            v.MultiSelect = OptionsSelection.MultiSelect;
            v.CellValueNeeded += (s, e) => { if (GridControl?.MainView == this) e.Value = CellText(e.RowIndex, e.ColumnIndex); };
            v.CellPainting += View_CellPainting;
            v.CurrentCellChanged += View_CurrentCellChanged;
            v.CellMouseClick += View_CellMouseClick;
            v.CellMouseDoubleClick += (s, e) => { if (GridControl?.MainView == this && e.RowIndex >= 0) DoubleClick?.Invoke(this, EventArgs.Empty); };
            v.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            v.MouseDown += View_MouseDown;
            v.KeyDown += View_KeyDown;
            DataSourceChanged();
        }

        internal void DataSourceChanged()
        {
            if (m_List is IBindingList old)
                old.ListChanged -= List_ListChanged;
            object ds = GridControl?.DataSource;
            m_List = ds == null ? null : ListBindingHelper.GetList(ds) as IList;
            if (m_List is IBindingList bl)
                bl.ListChanged += List_ListChanged;
            m_Unbound.Clear();
            RefreshData();
        }

        void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged)
                GridControl?.m_View.Invalidate();
            else
                RefreshData();
        }

        static object Field(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field))
                return null;
            if (row is DataRowView drv)
                return drv.Row.Table.Columns.Contains(field) && drv.Row.RowState != DataRowState.Deleted && drv.Row.RowState != DataRowState.Detached ? drv[field] : null;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(field, true);
            return pd?.GetValue(row);
        }

        object ListRow(int listIndex) { return m_List != null && listIndex >= 0 && listIndex < m_List.Count ? m_List[listIndex] : null; }
        int ListIndex(int rowHandle) { return rowHandle >= 0 && rowHandle < m_Rows.Count ? m_Rows[rowHandle] : -1; }

        object GetListValue(int listIndex, GridColumn column)
        {
            object row = ListRow(listIndex);
            if (row == null || column == null)
                return null;
            if (column.UnboundType == UnboundColumnType.Bound && !string.IsNullOrEmpty(column.FieldName))
                return Field(row, column.FieldName);
            object stored = m_Unbound.TryGetValue(row, out var values) && values.TryGetValue(column, out object v) ? v : null;
            if (CustomUnboundColumnData == null)
                return stored;
            var e = new CustomColumnDataEventArgs(column, listIndex, stored, true);
            CustomUnboundColumnData(this, e);
            return e.Value;
        }

        void SetListValue(int listIndex, GridColumn column, object value)
        {
            object row = ListRow(listIndex);
            if (row == null || column == null)
                return;
            if (column.UnboundType != UnboundColumnType.Bound || string.IsNullOrEmpty(column.FieldName))
            {
                if (!m_Unbound.TryGetValue(row, out var values))
                    m_Unbound[row] = values = new Dictionary<GridColumn, object>();
                values[column] = value;
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, listIndex, value, false));
                return;
            }
            if (row is DataRowView drv)
            {
                if (drv.Row.Table.Columns.Contains(column.FieldName))
                    drv[column.FieldName] = value ?? DBNull.Value;
            }
            else
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(column.FieldName, true);
                if (pd != null && !pd.IsReadOnly)
                {
                    Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                    pd.SetValue(row, value == null || value is DBNull || t.IsInstanceOfType(value) ? value : Convert.ChangeType(value, t));
                }
            }
        }

        // Rebuilds the displayed row order: filter (ActiveFilterString, CustomRowFilter), then sort.
        public void RefreshData()
        {
            if (m_Update > 0)
                return;
            m_Rows.Clear();
            if (m_List != null)
            {
                HashSet<DataRow> passing = null;
                // ActiveFilterString is applied here only when the list holds DataRowView items,
                // and it is parsed with DataTable.Select expression syntax; a string that fails to
                // parse shows every row. DevExpress filters any list with its own criteria
                // language.
                if (!string.IsNullOrEmpty(m_Filter) && m_List.Count > 0 && m_List[0] is DataRowView first)
                {
                    try { passing = new HashSet<DataRow>(first.Row.Table.Select(m_Filter)); }
                    catch (Exception) { passing = null; }
                }
                for (int i = 0; i < m_List.Count; i++)
                {
                    bool visible = passing == null || passing.Contains(((DataRowView)m_List[i]).Row);
                    if (CustomRowFilter != null)
                    {
                        var e = new RowFilterEventArgs(i) { Visible = visible };
                        CustomRowFilter(this, e);
                        if (e.Handled)
                            visible = e.Visible;
                    }
                    if (visible)
                        m_Rows.Add(i);
                }
                // Sorted columns are compared in the order they appear in the collection, as this
                // stub has no SortIndex; DevExpress orders multi-column sorting by each column's
                // SortIndex.
                List<GridColumn> sorted = Columns.Cast<GridColumn>().Where(c => c.SortOrder != ColumnSortOrder.None).ToList();
                if (sorted.Count > 0)
                {
                    var order = m_Rows.ToList();
                    order.Sort((a, b) =>
                    {
                        foreach (GridColumn c in sorted)
                        {
                            int r = CompareRows(a, b, c);
                            if (r != 0)
                                return c.SortOrder == ColumnSortOrder.Descending ? -r : r;
                        }
                        return a.CompareTo(b);
                    });
                    m_Rows.Clear();
                    m_Rows.AddRange(order);
                }
            }
            ShowRows();
        }

        int CompareRows(int a, int b, GridColumn c)
        {
            if (c.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
            {
                var e = new CustomColumnSortEventArgs(c, ListRow(a), ListRow(b));
                CustomColumnSort(this, e);
                if (e.Handled)
                    return e.Result;
            }
            if (c.SortMode == ColumnSortMode.DisplayText)
                return string.Compare(DisplayText(a, c), DisplayText(b, c), StringComparison.CurrentCulture);
            object va = GetListValue(a, c), vb = GetListValue(b, c);
            if (va == null || va is DBNull)
                return vb == null || vb is DBNull ? 0 : -1;
            if (vb == null || vb is DBNull)
                return 1;
            return va is IComparable ca && va.GetType() == vb.GetType() ? ca.CompareTo(vb) : string.Compare(Convert.ToString(va), Convert.ToString(vb), StringComparison.CurrentCulture);
        }

        #endregion

        #region display

        internal void ColumnsChanged()
        {
            m_ColumnsDirty = true;
            ShowRows();
        }

        void ShowRows()
        {
            DataGridView v = GridControl?.m_View;
            if (v == null || GridControl.MainView != this)
                return;
            GridControl.CancelCellEditor();
            m_ToView = true;
            try
            {
                if (m_ColumnsDirty)
                {
                    m_ColumnsDirty = false;
                    m_VisibleColumns.Clear();
                    m_VisibleColumns.AddRange(Columns.Cast<GridColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex));
                    v.RowCount = 0;
                    v.Columns.Clear();
                    foreach (GridColumn c in m_VisibleColumns)
                        v.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = c.Caption, Width = c.Width, SortMode = DataGridViewColumnSortMode.Programmatic, ToolTipText = c.ToolTip ?? "", Tag = c });
                    if (v.Columns.Count > 0)
                        v.Columns[v.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    v.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
                    v.RowHeadersVisible = OptionsView.ShowIndicator;
                }
                v.RowCount = 0;
                if (v.Columns.Count > 0)
                    v.RowCount = m_Rows.Count + (ShowNewRow ? 1 : 0);
                if (m_Focused >= m_Rows.Count)
                    m_Focused = m_Rows.Count > 0 ? m_Rows.Count - 1 : GridControl.InvalidRowHandle;
                if (m_Focused < 0 && m_Rows.Count > 0)
                    m_Focused = 0;
                if (m_Focused >= 0 && v.Columns.Count > 0)
                    v.CurrentCell = v.Rows[m_Focused].Cells[Math.Max(0, m_VisibleColumns.IndexOf(m_FocusedColumn))];
            }
            catch (InvalidOperationException) { }
            finally { m_ToView = false; }
        }

        RepositoryItem EditorOf(int rowHandle, GridColumn column)
        {
            RepositoryItem item = column.ColumnEdit;
            if (CustomRowCellEdit != null)
            {
                var e = new CustomRowCellEditEventArgs(rowHandle, column, item);
                CustomRowCellEdit(this, e);
                item = e.RepositoryItem;
            }
            if (item == null && GetRowCellValue(rowHandle, column) is bool)
                item = s_CheckItem;
            return item ?? s_TextItem;
        }

        static readonly RepositoryItemTextEdit s_TextItem = new RepositoryItemTextEdit();
        static readonly RepositoryItemCheckEdit s_CheckItem = new RepositoryItemCheckEdit();

        string DisplayText(int listIndex, GridColumn column)
        {
            object value = GetListValue(listIndex, column);
            int handle = m_Rows.IndexOf(listIndex);
            string text = EditorOf(handle, column).GetDisplayText(value, this);
            if (CustomColumnDisplayText == null)
                return text;
            var e = new CustomColumnDisplayTextEventArgs(column, listIndex, value, text);
            CustomColumnDisplayText(this, e);
            return e.DisplayText;
        }

        object CellText(int row, int col)
        {
            if (row < 0 || row >= m_Rows.Count || col < 0 || col >= m_VisibleColumns.Count)
                return null;
            return DisplayText(m_Rows[row], m_VisibleColumns[col]);
        }

        void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (GridControl?.MainView != this || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count)
                return;
            GridColumn column = m_VisibleColumns[e.ColumnIndex];
            bool newRow = e.RowIndex >= m_Rows.Count;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var appearance = new AppearanceObject
            {
                BackColor = newRow ? SystemColors.Info : selected ? (Appearance.FocusedRow.Options.UseBackColor ? Appearance.FocusedRow.BackColor : SystemColors.Highlight) : SystemColors.Window,
                ForeColor = selected && !Appearance.FocusedRow.Options.UseBackColor ? SystemColors.HighlightText : SystemColors.WindowText
            };
            if (!newRow)
                RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(e.RowIndex, column, appearance));
            using (var b = new SolidBrush(appearance.BackColor))
                e.Graphics.FillRectangle(b, e.CellBounds);
            if (!newRow)
            {
                object value = GetListValue(m_Rows[e.RowIndex], column);
                string text = DisplayText(m_Rows[e.RowIndex], column);
                bool handled = false;
                if (CustomDrawCell != null)
                {
                    var ce = new RowCellCustomDrawEventArgs(e.Graphics, e.CellBounds, e.RowIndex, column, text);
                    CustomDrawCell(this, ce);
                    handled = ce.Handled;
                    text = ce.DisplayText;
                }
                if (!handled)
                    TreeList.PaintCell(e.Graphics, e.CellBounds, EditorOf(e.RowIndex, column), value, text, appearance, HorzAlignment.Default);
            }
            using (var grid = new Pen(GridControl.m_View.GridColor))
            {
                e.Graphics.DrawLine(grid, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                e.Graphics.DrawLine(grid, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
            }
            e.Handled = true;
        }

        #endregion

        #region focus and editing

        void View_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell cell = GridControl?.m_View.CurrentCell;
            if (m_ToView || GridControl?.MainView != this || cell == null)
                return;
            if (cell.ColumnIndex < m_VisibleColumns.Count)
                m_FocusedColumn = m_VisibleColumns[cell.ColumnIndex];
            int handle = cell.RowIndex < m_Rows.Count ? cell.RowIndex : GridControl.NewItemRowHandle;
            if (handle != m_Focused)
                SetFocus(handle, false);
        }

        void SetFocus(int handle, bool toView)
        {
            if (handle == m_Focused)
                return;
            if (m_Modified && !UpdateCurrentRow())
                return;
            int prev = m_Focused;
            m_Focused = handle;
            if (toView && GridControl != null && handle >= 0 && handle < m_Rows.Count && GridControl.m_View.Columns.Count > 0)
            {
                m_ToView = true;
                try { GridControl.m_View.CurrentCell = GridControl.m_View.Rows[handle].Cells[Math.Max(0, m_VisibleColumns.IndexOf(m_FocusedColumn))]; }
                catch (InvalidOperationException) { }
                finally { m_ToView = false; }
            }
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
        }

        void View_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (GridControl?.MainView != this || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count)
                return;
            GridColumn column = m_VisibleColumns[e.ColumnIndex];
            if (e.RowIndex < m_Rows.Count)
                RowCellClick?.Invoke(this, new RowCellClickEventArgs(e, e.RowIndex, column, GetRowCellValue(e.RowIndex, column)));
            if (e.Button == MouseButtons.Left)
                ShowEditorAt(e.RowIndex, column, true);
        }

        // a row's header focuses its row (Mono's grid only selects it)
        void View_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = GridControl?.MainView == this ? GridControl.m_View.HitTest(e.X, e.Y) : DataGridView.HitTestInfo.Nowhere;
            if (hit.Type == DataGridViewHitTestType.RowHeader && hit.RowIndex < m_Rows.Count)
                SetFocus(hit.RowIndex, true);
        }

        void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (GridControl?.MainView != this)
                return;
            DataGridViewCell cell = GridControl.m_View.CurrentCell;
            if (cell != null && cell.ColumnIndex < m_VisibleColumns.Count && (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter))
            {
                ShowEditorAt(cell.RowIndex, m_VisibleColumns[cell.ColumnIndex], false);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete && e.Control && OptionsBehavior.AllowDeleteRows == DefaultBoolean.True && m_Focused >= 0)
                DeleteRow(m_Focused);
        }

        void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (GridControl?.MainView != this || e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count || !OptionsCustomization.AllowSort)
                return;
            GridColumn column = m_VisibleColumns[e.ColumnIndex];
            if (column.OptionsColumn.AllowSort == DefaultBoolean.False)
                return;
            // A header click always leaves only this one column sorted; the Shift-click of
            // DevExpress, which adds a column to the current sort, and the Ctrl-click, which
            // clears it, are not offered here.
            ColumnSortOrder next = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            BeginDataUpdate();
            foreach (GridColumn c in Columns)
                c.SortOrder = ColumnSortOrder.None;
            column.SortOrder = next;
            EndDataUpdate();
        }

        void ShowEditorAt(int row, GridColumn column, bool byMouse)
        {
            if (!OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly || GridControl == null)
                return;
            bool newRow = row >= m_Rows.Count;
            if (newRow && !ShowNewRow)
                return;
            if (!newRow && row != m_Focused)
                return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel)
                return;
            int col = m_VisibleColumns.IndexOf(column);
            Rectangle r = GridControl.m_View.GetCellDisplayRectangle(col, row, true);
            RepositoryItem item = EditorOf(newRow ? GridControl.InvalidRowHandle : row, column);
            BaseEdit editor = GridControl.ShowCellEditor(item, newRow ? null : GetRowCellValue(row, column), r, v => PostValue(newRow ? GridControl.NewItemRowHandle : row, column, v));
            if (editor == null)
                return;
            ShownEditor?.Invoke(this, EventArgs.Empty);
            if (byMouse && editor is CheckEdit check && !item.ReadOnly)
                check.Checked = !check.Checked;
        }

        // Validates the edited value (ValidatingEditor / InvalidValueException) and writes it; a new row is added first.
        bool PostValue(int handle, GridColumn column, object value)
        {
            if (ValidatingEditor != null)
            {
                var e = new EditFormValidateEditorEventArgs(column, value);
                ValidatingEditor(this, e);
                if (!e.Valid || e.Cancel)
                    return Refuse(string.IsNullOrEmpty(e.ErrorText) ? "Invalid value" : e.ErrorText);
                value = e.Value;
            }
            if (handle == GridControl.NewItemRowHandle)
            {
                if (value == null || value is string s && s.Length == 0)
                    return true;
                // a value its column can't take is refused before the row is added
                Type t = ListBindingHelper.GetListItemProperties(m_List).Find(column.FieldName, true)?.PropertyType;
                try { if (t != null) Convert.ChangeType(value, Nullable.GetUnderlyingType(t) ?? t); }
                catch (Exception ex) when (IsConversionError(ex)) { return Refuse(ex.Message); }
                handle = AddNewRow();
                if (handle < 0)
                    return true;
            }
            try
            {
                if (!RepositoryItem.SameValue(value, GetRowCellValue(handle, column)))
                    SetRowCellValue(handle, column, value);
            }
            catch (Exception ex) when (IsConversionError(ex is ArgumentException ? ex.InnerException : ex)) // a DataRow wraps it
            {
                // a value its column can't take is refused as an invalid one; the editor keeps it
                return Refuse(ex.Message);
            }
            return true;
        }

        static bool IsConversionError(Exception ex) { return ex is FormatException || ex is InvalidCastException || ex is OverflowException; }

        /// <summary>
        /// Only DisplayError and Ignore have an effect here: ExceptionMode.ThrowException acts like
        /// NoAction and nothing is thrown, whereas DevExpress raises the exception in that mode.
        /// </summary>
        bool Refuse(string errorText)
        {
            var ie = new InvalidValueExceptionEventArgs(errorText);
            InvalidValueException?.Invoke(this, ie);
            if (ie.ExceptionMode == ExceptionMode.DisplayError)
                XtraMessageBox.Show(ie.ErrorText, ie.WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ie.ExceptionMode == ExceptionMode.Ignore;
        }

        int AddNewRow()
        {
            if (!(m_List is IBindingList bl) || !bl.AllowNew)
                return GridControl.InvalidRowHandle;
            object row = bl.AddNew();
            RefreshData();
            int listIndex = m_List.IndexOf(row);
            int handle = m_Rows.IndexOf(listIndex);
            if (handle < 0)
            {
                m_Rows.Add(listIndex);
                handle = m_Rows.Count - 1;
                ShowRows();
            }
            SetFocus(handle, true);
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(handle));
            m_Modified = true;
            return handle;
        }

        #endregion

        #region public methods

        public void BeginDataUpdate() { m_Update++; }
        public void EndDataUpdate() { if (m_Update > 0 && --m_Update == 0) RefreshData(); }
        /// <summary>
        /// Does nothing in this stub, because rows are never grouped; in DevExpress this call
        /// expands every group row.
        /// </summary>
        public void ExpandAllGroups() { }

        public int FocusedRowHandle
        {
            get { return m_Focused; }
            // Any handle outside 0 to RowCount - 1, including GridControl.NewItemRowHandle,
            // becomes InvalidRowHandle here; DevExpress accepts NewItemRowHandle and focuses the
            // new item row with it.
            set { SetFocus(value >= 0 && value < m_Rows.Count ? value : GridControl.InvalidRowHandle, true); }
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            DataGridView v = GridControl?.m_View;
            if (v == null)
                return new GridHitInfo(GridHitTest.None, GridControl.InvalidRowHandle, null);
            DataGridView.HitTestInfo hit = v.HitTest(pt.X, pt.Y);
            GridColumn column = hit.ColumnIndex >= 0 && hit.ColumnIndex < m_VisibleColumns.Count ? m_VisibleColumns[hit.ColumnIndex] : null;
            if (hit.Type == DataGridViewHitTestType.Cell && hit.RowIndex < m_Rows.Count)
                return new GridHitInfo(GridHitTest.RowCell, hit.RowIndex, column);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                return new GridHitInfo(GridHitTest.Column, GridControl.InvalidRowHandle, column);
            return new GridHitInfo(GridHitTest.EmptyRow, GridControl.InvalidRowHandle, null);
        }

        public void ClearSelection() { GridControl?.m_View.ClearSelection(); }

        public int[] GetSelectedRows()
        {
            DataGridView v = GridControl?.m_View;
            if (v == null)
                return new int[0];
            int[] rows = v.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Where(i => i < m_Rows.Count).OrderBy(i => i).ToArray();
            return rows.Length == 0 && m_Focused >= 0 ? new[] { m_Focused } : rows;
        }

        public bool PostEditor() { return GridControl == null || GridControl.PostCellEditor(); }
        public void CloseEditor() { PostEditor(); GridControl?.CancelCellEditor(); }

        // Validates the focused row (ValidateRow / InvalidRowException) and commits its edit.
        public bool UpdateCurrentRow()
        {
            if (!PostEditor())
                return false;
            object row = GetRow(m_Focused);
            if (m_Modified && row != null && ValidateRow != null)
            {
                var e = new ValidateRowEventArgs(row);
                ValidateRow(this, e);
                if (!e.Valid)
                {
                    var ie = new InvalidRowExceptionEventArgs(e.ErrorText);
                    InvalidRowException?.Invoke(this, ie);
                    // As in Refuse, ExceptionMode.ThrowException is treated here like NoAction:
                    // the row stays invalid and nothing is thrown, unlike DevExpress, which throws
                    // in that mode.
                    if (ie.ExceptionMode == ExceptionMode.DisplayError)
                        XtraMessageBox.Show(ie.ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (ie.ExceptionMode == ExceptionMode.Ignore && row is DataRowView cancel)
                    {
                        m_Modified = false;
                        cancel.CancelEdit();
                        return true;
                    }
                    return false;
                }
            }
            m_Modified = false;
            if (row is DataRowView drv && drv.IsEdit)
                drv.EndEdit();
            else if (row is IEditableObject eo)
                eo.EndEdit();
            return true;
        }

        public void DeleteRow(int rowHandle)
        {
            int i = ListIndex(rowHandle);
            if (i < 0)
                return;
            m_Modified = false;
            if (m_List[i] is DataRowView drv)
                drv.Delete();
            else if (!m_List.IsFixedSize && !m_List.IsReadOnly)
                m_List.RemoveAt(i);
            RefreshData();
        }

        public object GetRow(int rowHandle) { return ListRow(ListIndex(rowHandle)); }
        public DataRow GetDataRow(int rowHandle) { return (GetRow(rowHandle) as DataRowView)?.Row; }
        public DataRow GetFocusedDataRow() { return GetDataRow(m_Focused); }
        public object GetRowCellValue(int rowHandle, GridColumn column) { return GetListValue(ListIndex(rowHandle), column); }
        public object GetRowCellValue(int rowHandle, string fieldName) { return GetRowCellValue(rowHandle, ColumnOf(fieldName)); }
        public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(m_Focused, column); }
        public object GetFocusedRowCellValue(string fieldName) { return GetRowCellValue(m_Focused, fieldName); }
        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName) { return GetListValue(listSourceRowIndex, ColumnOf(fieldName)); }

        GridColumn ColumnOf(string fieldName) { return Columns[fieldName] ?? new GridColumn { FieldName = fieldName }; }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            int i = ListIndex(rowHandle);
            if (i < 0)
                return;
            SetListValue(i, column, value);
            if (rowHandle == m_Focused)
                m_Modified = true;
            // the cell being edited shows the new value, which its editor then posts
            if (rowHandle == m_Focused && column == m_FocusedColumn && ActiveEditor != null)
                ActiveEditor.LoadValue(value);
            GridControl?.m_View.InvalidateRow(rowHandle);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }

        public void SetFocusedRowCellValue(GridColumn column, object value) { SetRowCellValue(m_Focused, column, value); }

        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int h = Math.Max(0, startRowHandle); h < m_Rows.Count; h++)
            {
                object v = GetRowCellValue(h, column);
                if (RepositoryItem.SameValue(v, value) || v != null && value != null && v.ToString() == value.ToString())
                    return h;
            }
            return GridControl.InvalidRowHandle;
        }

        internal List<string[]> TextTable()
        {
            var table = new List<string[]> { m_VisibleColumns.Select(c => c.Caption).ToArray() };
            foreach (int i in m_Rows)
                table.Add(m_VisibleColumns.Select(c => DisplayText(i, c)).ToArray());
            return table;
        }

        public void MoveFirst() { FocusedRowHandle = 0; }
        public void MoveNext() { if (m_Focused + 1 < m_Rows.Count) FocusedRowHandle = m_Focused + 1; }

        #endregion
    }
}
