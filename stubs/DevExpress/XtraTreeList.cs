// Stands in for DevExpress.XtraTreeList and its Nodes, Nodes.Operations, Columns and Data namespaces (DevExpress
// WinForms suite): a tree of nodes built from a flat bound list (KeyFieldName/ParentFieldName/RootValue), shown as
// indented rows of the visible columns in a DataGridView, edited in place through the columns' repository items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Node objects are kept per row across list changes, so expansion and child order survive a
    /// resync, and a parent key that would make a node its own ancestor sends that node to the
    /// root. BeginInit/BeginUpdate counters hold back rebuilding until the matching End call.
    /// Focus, selection and the grid's current cell are copied both ways, with a flag that stops
    /// the grid's own events from echoing back into the tree.
    /// </summary>
    public enum DragNodesMode { None, Single, Multiple }
    public enum HitInfoType { None, Empty, Cell, Button, SelectImage, Column, LayoutCell }
    public enum TreeListEditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        internal FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
        /// <summary>
        /// Internal in this stub, so code in other assemblies cannot read it, whereas DevExpress
        /// makes OldNode public; the same holds for Node and OldNode of BeforeFocusNodeEventArgs
        /// and for Column and OldColumn of FocusedColumnChangedEventArgs below.
        /// </summary>
        internal TreeListNode OldNode { get; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class BeforeFocusNodeEventArgs : CancelEventArgs
    {
        internal BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        internal TreeListNode OldNode { get; }
        internal TreeListNode Node { get; }
        public bool CanFocus { get { return !Cancel; } set { Cancel = !value; } }
    }
    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);

    public class GetSelectImageEventArgs : NodeEventArgs
    {
        internal GetSelectImageEventArgs(TreeListNode node) : base(node) { }
        public int NodeImageIndex { get; set; } = -1;
    }
    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        internal CustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance)
        {
            Graphics = g; Bounds = bounds; Appearance = appearance; Cache = new GraphicsCache(g);
        }
        public Graphics Graphics { get; }
        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs
    {
        internal CustomDrawNodeCellEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, object value, string text)
            : base(g, bounds, appearance) { Node = node; Column = column; CellValue = value; CellText = text; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public object CellValue { get; }
        public string CellText { get; set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class CompareNodeValuesEventArgs : EventArgs
    {
        internal CompareNodeValuesEventArgs(TreeListNode n1, TreeListNode n2, TreeListColumn column, SortOrder order, int result)
        {
            Node1 = n1; Node2 = n2; Column = column; SortOrder = order; Result = result;
        }
        public TreeListNode Node1 { get; }
        public TreeListNode Node2 { get; }
        public TreeListColumn Column { get; }
        public SortOrder SortOrder { get; }
        public int Result { get; set; }
    }
    public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
    {
        internal GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) : base(node) { Column = column; Appearance = appearance; }
        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class GetNodeDisplayValueEventArgs : NodeEventArgs
    {
        internal GetNodeDisplayValueEventArgs(TreeListNode node, TreeListColumn column, object value) : base(node) { Column = column; Value = value; }
        public TreeListColumn Column { get; }
        public object Value { get; set; }
    }
    public delegate void GetNodeDisplayValueEventHandler(object sender, GetNodeDisplayValueEventArgs e);

    public class FilterNodeEventArgs : NodeEventArgs
    {
        internal FilterNodeEventArgs(TreeListNode node) : base(node) { }
        public bool Handled { get; set; }
    }
    public delegate void FilterNodeEventHandler(object sender, FilterNodeEventArgs e);

    public class FocusedColumnChangedEventArgs : EventArgs
    {
        internal FocusedColumnChangedEventArgs(TreeListColumn oldColumn, TreeListColumn column) { OldColumn = oldColumn; Column = column; }
        internal TreeListColumn OldColumn { get; }
        internal TreeListColumn Column { get; }
    }
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        internal GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column, RepositoryItem item) : base(node) { Column = column; RepositoryItem = item; }
        public TreeListColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    public class TreeListHitInfo
    {
        internal TreeListHitInfo(HitInfoType type, TreeListNode node, TreeListColumn column) { HitInfoType = type; Node = node; Column = column; }
        public HitInfoType HitInfoType { get; }
        public TreeListNode Node { get; }
        /// <summary>
        /// Internal in this stub, unlike DevExpress, where the hit column is public.
        /// </summary>
        internal TreeListColumn Column { get; }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        /// <summary>
        /// Stored only and never read here. An editor opens on F2, on Space or a click in a check
        /// cell, or on a second click on the focused cell. DevExpress instead picks the opening
        /// gesture from this mode.
        /// </summary>
        public TreeListEditorShowMode EditorShowMode { get; set; }
        public bool PopulateServiceColumns { get; set; }
    }

    public class TreeListOptionsDragAndDrop
    {
        readonly TreeList m_Tree;
        DragNodesMode m_Mode;
        internal TreeListOptionsDragAndDrop(TreeList tree) { m_Tree = tree; }
        public DragNodesMode DragNodesMode { get { return m_Mode; } set { m_Mode = value; if (value != DragNodesMode.None) m_Tree.AllowDrop = true; } }
    }

    public class TreeListOptionsLayout
    {
        public string LayoutVersion { get; set; }
    }

    public class TreeListOptionsMenu
    {
        /// <summary>
        /// Stored only. This stub shows no context menu at all, while DevExpress shows expand and
        /// collapse items in its node menu when this is true.
        /// </summary>
        public bool ShowExpandCollapseItems { get; set; } = true;
    }

    /// <summary>
    /// None of these settings is read in this stub, so Enter and Tab act as the DataGridView
    /// handles them. DevExpress applies the column-moving and focus rules these flags name.
    /// </summary>
    public class TreeListOptionsNavigation
    {
        public bool AutoFocusNewNode { get; set; }
        public bool AutoMoveRowFocus { get; set; }
        public bool EnterMovesNextColumn { get; set; }
        public bool UseTabKey { get; set; }
    }

    public class TreeListOptionsSelection
    {
        readonly TreeList m_Tree;
        bool m_MultiSelect;
        internal TreeListOptionsSelection(TreeList tree) { m_Tree = tree; }
        /// <summary>
        /// EnableAppearanceFocusedCell, InvertSelection and UseIndicatorForSelection are stored but
        /// never read. Cells are painted only from the grid's selected state, unlike DevExpress,
        /// where these flags change how the focused cell and the selected rows are drawn.
        /// </summary>
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool InvertSelection { get; set; }
        public bool MultiSelect { get { return m_MultiSelect; } set { m_MultiSelect = value; m_Tree.m_View.MultiSelect = value; } }
        public bool UseIndicatorForSelection { get; set; }
    }

    public class TreeListOptionsView
    {
        /// <summary>
        /// Stored only. Unlike DevExpress, this stub draws no summary footer when it is true, and
        /// the columns' AllNodesSummary flag is likewise never read.
        /// </summary>
        public bool ShowSummaryFooter { get; set; }
    }

    public class TreeListPaintAppearance
    {
        public AppearanceObject Row { get; } = new AppearanceObject { BackColor = SystemColors.Window };
    }

    public class TreeListViewInfo
    {
        public TreeListPaintAppearance PaintAppearance { get; } = new TreeListPaintAppearance();
    }

    public class TreeListColumnCollection : CollectionBase
    {
        readonly TreeList m_Tree;
        internal TreeListColumnCollection(TreeList tree) { m_Tree = tree; }
        public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) { c.m_Tree = m_Tree; List.Add(c); } m_Tree.ColumnsChanged(); }
        public TreeListColumn ColumnByName(string name)
        {
            foreach (TreeListColumn c in List)
                if (c.Name == name)
                    return c;
            return null;
        }
        internal TreeListColumn ByField(string field)
        {
            foreach (TreeListColumn c in List)
                if (string.Equals(c.FieldName, field, StringComparison.OrdinalIgnoreCase))
                    return c;
            return null;
        }
    }

    public class TreeListVisibleColumnCollection
    {
        readonly List<TreeListColumn> m_List;
        internal TreeListVisibleColumnCollection(List<TreeListColumn> list) { m_List = list; }
        public int Count { get { return m_List.Count; } }
        public TreeListColumn this[int index] { get { return m_List[index]; } }
    }

    public class TreeListMultiSelection : IEnumerable
    {
        readonly TreeList m_Tree;
        internal readonly List<TreeListNode> m_List = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeList tree) { m_Tree = tree; }
        public int Count { get { return m_List.Count; } }
        // null past the selected nodes (Selection[0] of an empty selection), as DevExpress answers
        public TreeListNode this[int index] { get { return index >= 0 && index < m_List.Count ? m_List[index] : null; } }
        public IEnumerator GetEnumerator() { return m_List.ToArray().GetEnumerator(); }
        public bool Contains(TreeListNode node) { return m_List.Contains(node); }
        public void Clear() { UnselectAll(); }
        public void UnselectAll() { m_List.Clear(); m_Tree.SelectionToView(); }
        public void SelectNode(TreeListNode node)
        {
            if (node == null || m_List.Contains(node))
                return;
            if (!m_Tree.OptionsSelection.MultiSelect)
                m_List.Clear();
            m_List.Add(node);
            m_Tree.SelectionToView();
        }
    }

    // The tree control.
    public class TreeList : EditorContainer, ISupportInitialize
    {
        object m_DataSource;
        IList m_List;
        string m_KeyFieldName = "ID", m_ParentFieldName = "ParentID";
        object m_RootValue = 0;
        readonly Dictionary<object, TreeListNode> m_NodeOfRow = new Dictionary<object, TreeListNode>();
        readonly List<TreeListNode> m_Visible = new List<TreeListNode>();
        readonly List<TreeListColumn> m_VisibleColumns = new List<TreeListColumn>();
        TreeListNode m_Focused;
        TreeListColumn m_FocusedColumn;
        int m_Update, m_Init, m_Sort;
        bool m_Dirty, m_ColumnsDirty = true, m_Syncing, m_ToView;
        Point m_DragStart = Point.Empty;
        TreeListNode m_DragNode;
        int m_TreeLevelWidth = 18;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            Selection = new TreeListMultiSelection(this);
            OptionsSelection = new TreeListOptionsSelection(this);
            OptionsDragAndDrop = new TreeListOptionsDragAndDrop(this);
            VisibleColumns = new TreeListVisibleColumnCollection(m_VisibleColumns);
            NodesIterator = new TreeListNodesIterator(this);
            m_View.MultiSelect = false;
            m_View.CellValueNeeded += (s, e) => e.Value = CellText(e.RowIndex, e.ColumnIndex);
            m_View.CellPainting += View_CellPainting;
            m_View.CurrentCellChanged += View_CurrentCellChanged;
            m_View.SelectionChanged += (s, e) => ViewToSelection();
            m_View.CellMouseDown += View_CellMouseDown;
            m_View.KeyDown += View_KeyDown;
            m_View.MouseMove += View_MouseMove;
            m_View.MouseUp += (s, e) => m_DragNode = null;
            m_View.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
        }

        public TreeListColumnCollection Columns { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNodesIterator NodesIterator { get; }
        public TreeListMultiSelection Selection { get; }
        public TreeListVisibleColumnCollection VisibleColumns { get; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; }
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsNavigation OptionsNavigation { get; } = new TreeListOptionsNavigation();
        public TreeListOptionsSelection OptionsSelection { get; }
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListViewInfo ViewInfo { get; } = new TreeListViewInfo();
        public object SelectImageList { get; set; }
        public int TreeLevelWidth { get { return m_TreeLevelWidth; } set { m_TreeLevelWidth = value; m_View.Invalidate(); } }

        public string KeyFieldName { get { return m_KeyFieldName; } set { m_KeyFieldName = value; DataChanged(true); } }
        public string ParentFieldName { get { return m_ParentFieldName; } set { m_ParentFieldName = value; DataChanged(true); } }
        public object RootValue { get { return m_RootValue; } set { m_RootValue = value; DataChanged(true); } }

        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                if (m_List is IBindingList old)
                    old.ListChanged -= List_ListChanged;
                m_DataSource = value;
                m_List = value == null ? null : ListBindingHelper.GetList(value) as IList;
                if (m_List is IBindingList bl)
                    bl.ListChanged += List_ListChanged;
                DataChanged(true);
            }
        }

        public TreeListNode FocusedNode { get { return m_Focused; } set { SetFocusedNode(value); } }

        public TreeListColumn FocusedColumn
        {
            get { return m_FocusedColumn; }
            set
            {
                if (value == m_FocusedColumn)
                    return;
                TreeListColumn old = m_FocusedColumn;
                m_FocusedColumn = value;
                int row = m_Focused == null ? -1 : m_Visible.IndexOf(m_Focused);
                int col = m_VisibleColumns.IndexOf(value);
                if (row >= 0 && col >= 0)
                    SetCurrentCell(row, col);
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(old, value));
            }
        }

        public event NodeEventHandler AfterFocusNode;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event CompareNodeValuesEventHandler CompareNodeValues;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event FilterNodeEventHandler FilterNode;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event GetNodeDisplayValueEventHandler GetNodeDisplayValue;
        public event GetSelectImageEventHandler GetSelectImage;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event EventHandler SelectionChanged;
        public event CancelEventHandler ShowingEditor;

        #region building the nodes from the data source

        void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null
                && !string.Equals(e.PropertyDescriptor.Name, m_ParentFieldName, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(e.PropertyDescriptor.Name, m_KeyFieldName, StringComparison.OrdinalIgnoreCase))
            {
                m_View.Invalidate();
                return;
            }
            DataChanged(false);
        }

        void DataChanged(bool reset)
        {
            if (reset)
            {
                m_NodeOfRow.Clear();
                Nodes.m_List.Clear();
            }
            m_Dirty = true;
            if (m_Update == 0 && m_Init == 0)
                Sync();
        }

        static object RowKey(object row) { return row is DataRowView drv ? drv.Row : row; }

        internal object Field(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field))
                return null;
            if (row is DataRowView drv)
                return drv.Row.Table.Columns.Contains(field) && drv.Row.RowState != DataRowState.Deleted && drv.Row.RowState != DataRowState.Detached ? drv.Row[field] : null;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(field, true);
            return pd?.GetValue(row);
        }

        // Brings the nodes in step with the list, keeping the node objects, their order and their expansion.
        void Sync()
        {
            if (m_Syncing)
                return;
            m_Syncing = true;
            try
            {
                m_Dirty = false;
                CancelCellEditor();
                var rows = new List<object>();
                if (m_List != null)
                    foreach (object r in m_List)
                        rows.Add(r);
                var alive = new HashSet<TreeListNode>();
                var byKey = new Dictionary<object, TreeListNode>();
                for (int i = 0; i < rows.Count; i++)
                {
                    object key = RowKey(rows[i]);
                    if (!m_NodeOfRow.TryGetValue(key, out TreeListNode node))
                    {
                        node = new TreeListNode(this);
                        m_NodeOfRow[key] = node;
                    }
                    node.m_Row = rows[i];
                    node.Id = i;
                    alive.Add(node);
                    object k = Field(rows[i], m_KeyFieldName);
                    if (k != null && !(k is DBNull) && !byKey.ContainsKey(k))
                        byKey[k] = node;
                }
                foreach (object key in m_NodeOfRow.Keys.ToArray())
                    if (!alive.Contains(m_NodeOfRow[key]))
                    {
                        TreeListNode gone = m_NodeOfRow[key];
                        m_NodeOfRow.Remove(key);
                        gone.Owner?.m_List.Remove(gone);
                        gone.Owner = null;
                    }
                for (int i = 0; i < rows.Count; i++)
                {
                    TreeListNode node = m_NodeOfRow[RowKey(rows[i])];
                    object pk = Field(rows[i], m_ParentFieldName);
                    TreeListNode parent = null;
                    if (pk != null && !(pk is DBNull) && !RepositoryItem.SameValue(pk, m_RootValue))
                        byKey.TryGetValue(pk, out parent);
                    for (TreeListNode p = parent; p != null; p = p.ParentNode)
                        if (p == node)
                        {
                            parent = null;
                            break;
                        }
                    TreeListNodes want = parent == null ? Nodes : parent.Nodes;
                    if (node.Owner != want)
                    {
                        node.Owner?.m_List.Remove(node);
                        want.m_List.Add(node);
                        node.Owner = want;
                    }
                }
                if (IsSorted)
                    SortNodes(Nodes);
            }
            finally { m_Syncing = false; }
            RefreshView();
        }

        internal bool IsSorted { get { return Columns.Cast<TreeListColumn>().Any(c => c.SortOrder != SortOrder.None); } }

        void SortNodes(TreeListNodes nodes)
        {
            var sorted = nodes.m_List.OrderBy(n => n, Comparer<TreeListNode>.Create(CompareNodes)).ToList();
            nodes.m_List.Clear();
            nodes.m_List.AddRange(sorted);
            foreach (TreeListNode n in nodes.m_List)
                SortNodes(n.Nodes);
        }

        int CompareNodes(TreeListNode a, TreeListNode b)
        {
            foreach (TreeListColumn c in Columns)
            {
                if (c.SortOrder == SortOrder.None)
                    continue;
                object va = a.GetValue(c), vb = b.GetValue(c);
                int r = va == null || va is DBNull ? (vb == null || vb is DBNull ? 0 : -1) : vb == null || vb is DBNull ? 1 : va is IComparable ca && va.GetType() == vb.GetType() ? ca.CompareTo(vb) : string.Compare(Convert.ToString(va), Convert.ToString(vb), StringComparison.CurrentCulture);
                if (c.SortOrder == SortOrder.Descending)
                    r = -r;
                if (CompareNodeValues != null)
                {
                    var e = new CompareNodeValuesEventArgs(a, b, c, c.SortOrder, r);
                    CompareNodeValues(this, e);
                    r = e.Result;
                }
                if (r != 0)
                    return r;
            }
            return a.Id.CompareTo(b.Id);
        }

        internal void SortChanged()
        {
            if (m_Sort == 0 && IsSorted)
            {
                SortNodes(Nodes);
                RefreshView();
            }
        }

        #endregion

        #region showing the rows

        internal void ColumnsChanged()
        {
            m_ColumnsDirty = true;
            if (m_Init == 0 && m_Update == 0)
                RefreshView();
        }

        void BuildColumns()
        {
            m_ColumnsDirty = false;
            m_VisibleColumns.Clear();
            m_VisibleColumns.AddRange(Columns.Cast<TreeListColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex));
            m_View.Columns.Clear();
            foreach (TreeListColumn c in m_VisibleColumns)
            {
                var dc = new DataGridViewTextBoxColumn { HeaderText = c.Caption, Width = Math.Max(c.Width, c.MinWidth), SortMode = DataGridViewColumnSortMode.Programmatic, Tag = c };
                // Only Left is honoured, by freezing the grid column. Right is treated like None,
                // whereas DevExpress keeps such columns pinned at the right edge.
                if (c.Fixed == FixedStyle.Left)
                    dc.Frozen = true;
                m_View.Columns.Add(dc);
            }
            if (m_View.Columns.Count > 0)
                m_View.Columns[m_View.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        bool IsNodeVisible(TreeListNode node)
        {
            if (FilterNode == null)
                return node.Visible;
            var e = new FilterNodeEventArgs(node);
            FilterNode(this, e);
            return node.Visible;
        }

        void AddVisible(TreeListNodes nodes)
        {
            foreach (TreeListNode n in nodes.m_List)
            {
                if (!IsNodeVisible(n))
                    continue;
                m_Visible.Add(n);
                if (n.m_Expanded)
                    AddVisible(n.Nodes);
            }
        }

        internal void RefreshView()
        {
            if (m_Update > 0 || m_Init > 0 || m_Refreshing)
                return;
            m_Refreshing = true;
            try { ShowNodes(); }
            finally { m_Refreshing = false; }
            if (m_Focused != null && (m_Focused.Owner == null || !m_Visible.Contains(m_Focused)) || m_Focused == null && m_Visible.Count > 0)
                ChangeFocus(m_Visible.Count > 0 ? m_Visible[0] : null, false);
        }

        bool m_Refreshing;

        void ShowNodes()
        {
            if (m_ColumnsDirty)
                BuildColumns();
            m_Visible.Clear();
            AddVisible(Nodes);
            m_ToView = true;
            try
            {
                m_View.RowCount = 0;
                if (m_View.Columns.Count > 0)
                    m_View.RowCount = m_Visible.Count;
                m_View.ClearSelection();
                int row = m_Focused == null ? -1 : m_Visible.IndexOf(m_Focused);
                if (m_Focused != null && (m_Focused.TreeList != this || m_Focused.Owner == null))
                    row = -1;
                if (row >= 0 && m_View.Columns.Count > 0)
                    SetCurrentCell(row, Math.Max(0, m_VisibleColumns.IndexOf(m_FocusedColumn)));
                else
                    m_View.CurrentCell = null;
            }
            finally { m_ToView = false; }
            SelectionToView();
        }

        void SetCurrentCell(int row, int col)
        {
            bool was = m_ToView;
            m_ToView = true;
            try { m_View.CurrentCell = m_View.Rows[row].Cells[col]; }
            catch (InvalidOperationException) { }
            finally { m_ToView = was; }
        }

        internal int Indent(TreeListNode node) { return node.Level * m_TreeLevelWidth + 16; }
        int GlyphRight(TreeListNode node) { return Indent(node); }

        Image SelectImage(TreeListNode node)
        {
            if (GetSelectImage == null || SelectImageList == null)
                return null;
            var e = new GetSelectImageEventArgs(node);
            GetSelectImage(this, e);
            if (e.NodeImageIndex < 0)
                return null;
            if (SelectImageList is ImageList il && e.NodeImageIndex < il.Images.Count)
                return il.Images[e.NodeImageIndex];
            if (SelectImageList is ImageCollection ic && e.NodeImageIndex < ic.Images.Count)
                return ic.Images[e.NodeImageIndex];
            return null;
        }

        internal RepositoryItem EditorOf(TreeListNode node, TreeListColumn column)
        {
            RepositoryItem item = column.ColumnEdit;
            if (CustomNodeCellEdit != null)
            {
                var e = new GetCustomNodeCellEditEventArgs(node, column, item);
                CustomNodeCellEdit(this, e);
                item = e.RepositoryItem;
            }
            if (item == null && (column.UnboundType == Data.UnboundColumnType.Boolean || node.GetValue(column) is bool))
                item = s_CheckItem;
            return item ?? s_TextItem;
        }

        static readonly RepositoryItemTextEdit s_TextItem = new RepositoryItemTextEdit();
        static readonly RepositoryItemCheckEdit s_CheckItem = new RepositoryItemCheckEdit();

        internal string DisplayText(TreeListNode node, TreeListColumn column)
        {
            object value = node.GetValue(column);
            if (GetNodeDisplayValue != null)
            {
                var e = new GetNodeDisplayValueEventArgs(node, column, value);
                GetNodeDisplayValue(this, e);
                value = e.Value;
            }
            return EditorOf(node, column).GetDisplayText(value, this);
        }

        object CellText(int row, int col)
        {
            if (row < 0 || row >= m_Visible.Count || col < 0 || col >= m_VisibleColumns.Count)
                return null;
            return DisplayText(m_Visible[row], m_VisibleColumns[col]);
        }

        void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Visible.Count || e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count)
                return;
            TreeListNode node = m_Visible[e.RowIndex];
            TreeListColumn column = m_VisibleColumns[e.ColumnIndex];
            Rectangle cell = e.CellBounds;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var appearance = new AppearanceObject();
            appearance.BackColor = selected ? SystemColors.Highlight : ViewInfo.PaintAppearance.Row.BackColor;
            appearance.ForeColor = selected ? SystemColors.HighlightText : SystemColors.WindowText;
            if (!column.AppearanceCell.BackColor.IsEmpty && !selected)
                appearance.BackColor = column.AppearanceCell.BackColor;
            NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(node, column, appearance));
            if (selected && !appearance.BackColor.IsEmpty && appearance.BackColor != SystemColors.Highlight)
                appearance.BackColor = ControlPaint.Dark(appearance.BackColor, 0.1f);
            Graphics g = e.Graphics;
            Rectangle content = cell;
            using (var back = new SolidBrush(appearance.BackColor))
                g.FillRectangle(back, cell);
            if (e.ColumnIndex == 0)
            {
                int x = cell.X + node.Level * m_TreeLevelWidth;
                if (node.HasChildren)
                {
                    var box = new Rectangle(x + 3, cell.Y + (cell.Height - 9) / 2, 9, 9);
                    g.FillRectangle(Brushes.White, box);
                    g.DrawRectangle(Pens.Gray, box);
                    g.DrawLine(Pens.Black, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                    if (!node.m_Expanded)
                        g.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                }
                x += 16;
                Image img = SelectImage(node);
                if (img != null)
                {
                    int h = Math.Min(16, cell.Height - 2);
                    g.DrawImage(img, new Rectangle(x, cell.Y + (cell.Height - h) / 2, h, h));
                    x += h + 2;
                }
                content = new Rectangle(x, cell.Y, Math.Max(0, cell.Right - x), cell.Height);
            }
            object value = node.GetValue(column);
            string text = DisplayText(node, column);
            RepositoryItem item = EditorOf(node, column);
            bool handled = false;
            if (CustomDrawNodeCell != null)
            {
                var ce = new CustomDrawNodeCellEventArgs(g, content, appearance, node, column, value, text);
                CustomDrawNodeCell(this, ce);
                handled = ce.Handled;
                text = ce.CellText;
            }
            if (!handled)
                PaintCell(g, content, item, value, text, appearance, column.AppearanceCell.TextOptions.HAlignment);
            using (var grid = new Pen(m_View.GridColor))
            {
                g.DrawLine(grid, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
                g.DrawLine(grid, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
            }
            e.Handled = true;
        }

        // Draws a cell as its repository item shows it: a check box, a colour swatch or text.
        internal static void PaintCell(Graphics g, Rectangle r, RepositoryItem item, object value, string text, AppearanceObject appearance, HorzAlignment align)
        {
            if (item is RepositoryItemCheckEdit ce)
            {
                var box = new Rectangle(r.X + (r.Width - 13) / 2, r.Y + (r.Height - 13) / 2, 13, 13);
                ControlPaint.DrawCheckBox(g, box, (ce.IsChecked(value) ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
                return;
            }
            if (item is RepositoryItemColorEdit)
            {
                Color c = RepositoryItemColorEdit.ToColor(value);
                if (!c.IsEmpty)
                {
                    var sw = new Rectangle(r.X + 2, r.Y + 3, Math.Min(24, r.Width - 4), r.Height - 6);
                    using (var b = new SolidBrush(Color.FromArgb(255, c)))
                        g.FillRectangle(b, sw);
                    g.DrawRectangle(Pens.Gray, sw);
                    r = new Rectangle(sw.Right + 3, r.Y, Math.Max(0, r.Right - sw.Right - 3), r.Height);
                }
            }
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            flags |= align == HorzAlignment.Far ? TextFormatFlags.Right : align == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            if (value is IConvertible && !(value is string) && !(value is bool) && !(value is DateTime) && align == HorzAlignment.Default)
                flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(g, text, appearance.HasFont ? appearance.Font : Control.DefaultFont, new Rectangle(r.X + 2, r.Y, Math.Max(0, r.Width - 4), r.Height), appearance.ForeColor, flags);
        }

        #endregion

        #region focus, selection and user input

        void View_CurrentCellChanged(object sender, EventArgs e)
        {
            if (m_ToView)
                return;
            DataGridViewCell cell = m_View.CurrentCell;
            if (cell == null)
                return;
            TreeListNode node = cell.RowIndex < m_Visible.Count ? m_Visible[cell.RowIndex] : null;
            if (node != m_Focused)
                ChangeFocus(node, true);
            if (node == m_Focused && cell.ColumnIndex < m_VisibleColumns.Count && m_VisibleColumns[cell.ColumnIndex] != m_FocusedColumn)
            {
                TreeListColumn old = m_FocusedColumn;
                m_FocusedColumn = m_VisibleColumns[cell.ColumnIndex];
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(old, m_FocusedColumn));
            }
        }

        // Moves the focus with BeforeFocusNode (which may veto), FocusedNodeChanged and AfterFocusNode.
        bool ChangeFocus(TreeListNode node, bool fromView)
        {
            if (node == m_Focused)
                return true;
            if (!PostCellEditor())
                return false;
            TreeListNode old = m_Focused;
            var before = new BeforeFocusNodeEventArgs(old, node);
            BeforeFocusNode?.Invoke(this, before);
            if (!before.CanFocus)
            {
                int back = old == null ? -1 : m_Visible.IndexOf(old);
                if (fromView && back >= 0)
                    BeginInvoke(() => SetCurrentCell(back, Math.Max(0, m_VisibleColumns.IndexOf(m_FocusedColumn))));
                return false;
            }
            m_Focused = node;
            if (m_FocusedColumn == null && m_VisibleColumns.Count > 0)
                m_FocusedColumn = m_VisibleColumns[0];
            if (!fromView && node != null)
            {
                for (TreeListNode p = node.ParentNode; p != null; p = p.ParentNode)
                    if (!p.m_Expanded)
                    {
                        p.m_Expanded = true;
                        m_Dirty = true;
                    }
                if (m_Dirty)
                {
                    m_Dirty = false;
                    RefreshView();
                }
                int row = m_Visible.IndexOf(node);
                if (row >= 0 && m_View.Columns.Count > 0)
                {
                    SetCurrentCell(row, Math.Max(0, m_VisibleColumns.IndexOf(m_FocusedColumn)));
                    if (!OptionsSelection.MultiSelect)
                        SelectOnly(node);
                }
            }
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
            AfterFocusNode?.Invoke(this, new NodeEventArgs(node));
            return true;
        }

        void SelectOnly(TreeListNode node)
        {
            Selection.m_List.Clear();
            if (node != null)
                Selection.m_List.Add(node);
            SelectionToView();
        }

        internal void SelectionToView()
        {
            bool was = m_ToView;
            m_ToView = true;
            try
            {
                m_View.ClearSelection();
                foreach (TreeListNode n in Selection.m_List)
                {
                    int row = m_Visible.IndexOf(n);
                    if (row >= 0)
                        m_View.Rows[row].Selected = true;
                }
            }
            finally { m_ToView = was; }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        void ViewToSelection()
        {
            if (m_ToView)
                return;
            Selection.m_List.Clear();
            foreach (DataGridViewRow r in m_View.SelectedRows)
                if (r.Index < m_Visible.Count)
                    Selection.m_List.Insert(0, m_Visible[r.Index]);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        void View_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Visible.Count || e.Button != MouseButtons.Left)
                return;
            TreeListNode node = m_Visible[e.RowIndex];
            if (e.ColumnIndex == 0 && node.HasChildren && e.X < GlyphRight(node) && e.X >= node.Level * m_TreeLevelWidth)
            {
                node.Expanded = !node.m_Expanded;
                return;
            }
            if (e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count)
                return;
            bool wasFocused = node == m_Focused && m_VisibleColumns[e.ColumnIndex] == m_FocusedColumn;
            bool check = EditorOf(node, m_VisibleColumns[e.ColumnIndex]) is RepositoryItemCheckEdit;
            m_DragStart = e.Location;
            m_DragNode = node;
            if (wasFocused || check)
                BeginInvoke(() =>
                {
                    if (m_Focused == node && m_View.CurrentCell != null && m_View.CurrentCell.ColumnIndex == e.ColumnIndex)
                        ShowEditorAt(node, m_VisibleColumns[e.ColumnIndex], true);
                });
        }

        void View_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_DragNode == null || e.Button != MouseButtons.Left || OptionsDragAndDrop.DragNodesMode == DragNodesMode.None)
                return;
            Size drag = SystemInformation.DragSize;
            if (Math.Abs(e.X - m_DragStart.X) < drag.Width && Math.Abs(e.Y - m_DragStart.Y) < drag.Height)
                return;
            TreeListNode node = m_DragNode;
            m_DragNode = null;
            // Only the drag is started here. The tree handles no drop itself, so nodes move only
            // if DragDrop handlers elsewhere move them, whereas DevExpress moves the dragged nodes
            // on drop when DragNodesMode is set.
            m_View.DoDragDrop(new DataObject(typeof(TreeListNode).FullName, node), DragDropEffects.Move | DragDropEffects.Copy);
        }

        void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_Focused == null)
                return;
            if (e.KeyCode == Keys.F2 || (e.KeyCode == Keys.Space && m_FocusedColumn != null && EditorOf(m_Focused, m_FocusedColumn) is RepositoryItemCheckEdit))
            {
                ShowEditorAt(m_Focused, m_FocusedColumn, e.KeyCode == Keys.Space);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Right && m_View.CurrentCell?.ColumnIndex == 0 && !m_Focused.m_Expanded)
                m_Focused.Expanded = true;
            else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.Left && m_View.CurrentCell?.ColumnIndex == 0 && m_Focused.m_Expanded)
                m_Focused.Expanded = false;
        }

        void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= m_VisibleColumns.Count || !m_VisibleColumns[e.ColumnIndex].OptionsColumn.AllowSort)
                return;
            TreeListColumn column = m_VisibleColumns[e.ColumnIndex];
            SortOrder next = column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            BeginSort();
            foreach (TreeListColumn c in Columns)
                c.SortOrder = SortOrder.None;
            column.SortOrder = next;
            EndSort();
        }

        void ShowEditorAt(TreeListNode node, TreeListColumn column, bool toggle)
        {
            if (node == null || column == null || !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly)
                return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel)
                return;
            int row = m_Visible.IndexOf(node), col = m_VisibleColumns.IndexOf(column);
            if (row < 0 || col < 0)
                return;
            Rectangle r = m_View.GetCellDisplayRectangle(col, row, true);
            if (col == 0)
            {
                int indent = Indent(node);
                r = new Rectangle(r.X + indent, r.Y, Math.Max(20, r.Width - indent), r.Height);
            }
            RepositoryItem item = EditorOf(node, column);
            BaseEdit editor = ShowCellEditor(item, node.GetValue(column), r, v =>
            {
                if (!RepositoryItem.SameValue(v, node.GetValue(column)))
                    node.SetValue(column, v);
                return true;
            });
            if (toggle && editor is CheckEdit check && !item.ReadOnly)
                check.Checked = !check.Checked;
        }

        #endregion

        #region public methods

        public void BeginInit() { m_Init++; }
        public void EndInit() { if (m_Init > 0 && --m_Init == 0) { if (m_Dirty) Sync(); else RefreshView(); } }
        public void BeginUpdate() { m_Update++; }
        public void EndUpdate()
        {
            if (m_Update > 0 && --m_Update == 0)
            {
                if (m_Dirty)
                    Sync();
                else
                    RefreshView();
            }
        }
        public void BeginSort() { m_Sort++; }
        public void EndSort() { if (m_Sort > 0 && --m_Sort == 0) SortChanged(); }
        public void ClearSorting()
        {
            BeginSort();
            foreach (TreeListColumn c in Columns)
                c.SortOrder = SortOrder.None;
            m_Sort--;
        }

        public void ForceInitialize() { if (m_Dirty) Sync(); else RefreshView(); }
        public void RefreshDataSource() { Sync(); }

        public void ClearNodes()
        {
            m_NodeOfRow.Clear();
            Nodes.m_List.Clear();
            Selection.m_List.Clear();
            RefreshView();
        }

        public void ExpandAll() { SetExpanded(Nodes, true); RefreshView(); }
        public void CollapseAll() { SetExpanded(Nodes, false); RefreshView(); }
        void SetExpanded(TreeListNodes nodes, bool expanded)
        {
            foreach (TreeListNode n in nodes.m_List)
            {
                n.m_Expanded = expanded && n.HasChildren;
                SetExpanded(n.Nodes, expanded);
            }
        }

        public void SetFocusedNode(TreeListNode node) { ChangeFocus(node, false); }
        public void MoveFirst() { if (m_Visible.Count > 0) SetFocusedNode(m_Visible[0]); }
        public void MoveNext()
        {
            int i = m_Focused == null ? -1 : m_Visible.IndexOf(m_Focused);
            if (i + 1 < m_Visible.Count)
                SetFocusedNode(m_Visible[i + 1]);
        }

        public TreeListNode GetNodeByVisibleIndex(int index) { return index >= 0 && index < m_Visible.Count ? m_Visible[index] : null; }
        internal int VisibleIndexOf(TreeListNode node) { return m_Visible.IndexOf(node); }

        public TreeListNode FindNodeByKeyID(object key) { return FindNodeByFieldValue(m_KeyFieldName, key); }

        public TreeListNode FindNodeByFieldValue(string fieldName, object value)
        {
            foreach (TreeListNode n in AllNodes(Nodes))
            {
                object v = n.GetValue(fieldName);
                if (RepositoryItem.SameValue(v, value) || v != null && value != null && !(v is DBNull) && v.ToString() == value.ToString() && (v is Guid || value is Guid))
                    return n;
            }
            return null;
        }

        internal IEnumerable<TreeListNode> AllNodes(TreeListNodes nodes)
        {
            foreach (TreeListNode n in nodes.m_List.ToArray())
            {
                yield return n;
                foreach (TreeListNode c in AllNodes(n.Nodes))
                    yield return c;
            }
        }

        public void DeleteNode(TreeListNode node)
        {
            if (node == null)
                return;
            foreach (TreeListNode c in node.Nodes.m_List.ToArray())
                DeleteNode(c);
            if (node.m_Row is DataRowView drv)
                drv.Row.Delete();
            else if (node.m_Row != null && m_List != null && !m_List.IsReadOnly && !m_List.IsFixedSize)
                m_List.Remove(node.m_Row);
            node.Owner?.m_List.Remove(node);
            node.Owner = null;
            Selection.m_List.Remove(node);
            RefreshView();
        }

        public int GetNodeIndex(TreeListNode node) { return node?.Owner == null ? -1 : node.Owner.m_List.IndexOf(node); }

        public void SetNodeIndex(TreeListNode node, int index)
        {
            if (node?.Owner == null)
                return;
            List<TreeListNode> list = node.Owner.m_List;
            list.Remove(node);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), node);
            RefreshView();
        }

        public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource) { return MoveNode(sourceNode, destinationNode, modifySource, -1); }

        // Makes sourceNode a child of destinationNode (root when null) and, when modifySource, writes the new parent key into its row.
        public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode, bool modifySource, int index)
        {
            if (sourceNode == null)
                return false;
            for (TreeListNode p = destinationNode; p != null; p = p.ParentNode)
                if (p == sourceNode)
                    return false;
            TreeListNodes target = destinationNode == null ? Nodes : destinationNode.Nodes;
            sourceNode.Owner?.m_List.Remove(sourceNode);
            if (index < 0 || index > target.m_List.Count)
                index = target.m_List.Count;
            target.m_List.Insert(index, sourceNode);
            sourceNode.Owner = target;
            if (modifySource && sourceNode.m_Row != null && !string.IsNullOrEmpty(m_ParentFieldName))
            {
                object key = destinationNode == null ? m_RootValue : destinationNode.GetValue(m_KeyFieldName);
                m_Syncing = true;
                try { sourceNode.SetValue(m_ParentFieldName, key); }
                finally { m_Syncing = false; }
            }
            RefreshView();
            return true;
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            DataGridView.HitTestInfo hit = m_View.HitTest(pt.X, pt.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                return new TreeListHitInfo(HitInfoType.Column, null, hit.ColumnIndex < m_VisibleColumns.Count && hit.ColumnIndex >= 0 ? m_VisibleColumns[hit.ColumnIndex] : null);
            if (hit.Type != DataGridViewHitTestType.Cell || hit.RowIndex < 0 || hit.RowIndex >= m_Visible.Count)
                return new TreeListHitInfo(HitInfoType.Empty, null, null);
            TreeListNode node = m_Visible[hit.RowIndex];
            TreeListColumn column = m_VisibleColumns[hit.ColumnIndex];
            int x = pt.X - hit.ColumnX;
            // The hit test here gives Button, Empty or Cell. A point over the select image, which
            // is drawn past GlyphRight, comes back as Cell, unlike DevExpress, which reports
            // SelectImage there.
            if (hit.ColumnIndex == 0 && x < GlyphRight(node))
                return new TreeListHitInfo(node.HasChildren && x >= node.Level * m_TreeLevelWidth ? HitInfoType.Button : HitInfoType.Empty, node, column);
            return new TreeListHitInfo(HitInfoType.Cell, node, column);
        }

        public void ShowEditor() { ShowEditorAt(m_Focused, m_FocusedColumn, false); }
        public void CloseEditor() { PostCellEditor(); }
        public void PostEditor() { PostCellEditor(); }
        public void EndCurrentEdit()
        {
            PostCellEditor();
            if (m_Focused?.m_Row is DataRowView drv && drv.IsEdit)
                drv.EndEdit();
        }

        // Prints the visible rows, the first column indented by level, in a print preview.
        public void ShowPrintPreview()
        {
            var table = new List<string[]> { m_VisibleColumns.Select(c => c.Caption).ToArray() };
            foreach (TreeListNode n in m_Visible)
                table.Add(m_VisibleColumns.Select((c, i) => (i == 0 ? new string(' ', n.Level * 4) : "") + DisplayText(n, c)).ToArray());
            XtraPrinting.PrintTable.Preview(table, this);
        }

        #endregion
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable
    {
        internal readonly List<TreeListNode> m_List = new List<TreeListNode>();
        internal TreeListNodes(TreeList tree, TreeListNode parent) { TreeList = tree; ParentNode = parent; }
        internal TreeList TreeList { get; }
        internal TreeListNode ParentNode { get; }
        public int Count { get { return m_List.Count; } }
        public TreeListNode this[int index] { get { return m_List[index]; } }
        public TreeListNode LastNode { get { return m_List.Count == 0 ? null : m_List[m_List.Count - 1]; } }
        public IEnumerator GetEnumerator() { return m_List.ToArray().GetEnumerator(); }
    }

    // One node: the bound row (m_Row) plus values of unbound columns.
    public class TreeListNode
    {
        internal object m_Row;
        internal bool m_Expanded;
        internal TreeListNodes Owner;
        bool m_Visible = true;
        readonly Dictionary<TreeListColumn, object> m_Unbound = new Dictionary<TreeListColumn, object>();

        internal TreeListNode(TreeList tree) { TreeList = tree; Nodes = new TreeListNodes(tree, this); }

        public TreeList TreeList { get; }
        public int Id { get; internal set; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode { get { return Owner?.ParentNode; } }
        public int Level { get { int l = 0; for (TreeListNode p = ParentNode; p != null; p = p.ParentNode) l++; return l; } }
        public bool IsSelected { get { return TreeList.Selection.Contains(this); } }
        internal bool HasChildren { get { return Nodes.Count > 0; } }

        public bool Expanded { get { return m_Expanded; } set { if (m_Expanded != value) { m_Expanded = value; TreeList.RefreshView(); } } }
        public bool Visible { get { return m_Visible; } set { if (m_Visible != value) { m_Visible = value; TreeList.RefreshView(); } } }

        public TreeListNode PrevNode
        {
            get
            {
                if (Owner == null)
                    return null;
                int i = Owner.m_List.IndexOf(this);
                return i > 0 ? Owner.m_List[i - 1] : null;
            }
        }

        public TreeListNode NextVisibleNode
        {
            get
            {
                int i = TreeList.VisibleIndexOf(this);
                return i < 0 ? null : TreeList.GetNodeByVisibleIndex(i + 1);
            }
        }

        public void Expand() { Expanded = true; }

        public object this[string fieldName] { get { return GetValue(fieldName); } set { SetValue(fieldName, value); } }
        public object this[TreeListColumn column] { get { return GetValue(column); } set { SetValue(column, value); } }

        public object GetValue(TreeListColumn column)
        {
            if (column == null)
                return null;
            if (column.UnboundType != Data.UnboundColumnType.Bound || string.IsNullOrEmpty(column.FieldName))
                return m_Unbound.TryGetValue(column, out object v) ? v : null;
            return TreeList.Field(m_Row, column.FieldName);
        }

        public object GetValue(string fieldName)
        {
            TreeListColumn column = TreeList.Columns.ByField(fieldName);
            return column != null && column.UnboundType != Data.UnboundColumnType.Bound ? GetValue(column) : TreeList.Field(m_Row, fieldName);
        }

        public void SetValue(TreeListColumn column, object value)
        {
            if (column == null)
                return;
            if (column.UnboundType != Data.UnboundColumnType.Bound || string.IsNullOrEmpty(column.FieldName))
            {
                m_Unbound[column] = value;
                TreeList.m_View.Invalidate();
                return;
            }
            SetValue(column.FieldName, value);
        }

        internal void SetValue(string fieldName, object value)
        {
            if (m_Row is DataRowView drv)
            {
                if (drv.Row.Table.Columns.Contains(fieldName))
                    drv.Row[fieldName] = value ?? DBNull.Value;
            }
            else if (m_Row != null)
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(m_Row).Find(fieldName, true);
                if (pd != null && !pd.IsReadOnly)
                {
                    Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                    pd.SetValue(m_Row, value == null || value is DBNull || t.IsInstanceOfType(value) ? value : Convert.ChangeType(value, t));
                }
            }
            TreeList.m_View.Invalidate();
        }

        public string GetDisplayText(TreeListColumn column) { return TreeList.DisplayText(this, column); }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
        public virtual void FinalizeOperation() { }
    }

    public class TreeListNodesIterator
    {
        readonly TreeList m_Tree;
        internal TreeListNodesIterator(TreeList tree) { m_Tree = tree; }
        public void DoOperation(TreeListOperation operation)
        {
            foreach (TreeListNode n in m_Tree.AllNodes(m_Tree.Nodes))
                operation.Execute(n);
            operation.FinalizeOperation();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public enum FixedStyle { None, Left, Right }

    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
    }

    public class TreeListColumn
    {
        internal TreeList m_Tree;
        string m_Caption = "", m_FieldName = "";
        bool m_Visible;
        int m_VisibleIndex = -1, m_Width = 75;
        SortOrder m_SortOrder;

        public bool AllNodesSummary { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public RepositoryItem ColumnEdit { get; set; }
        public FixedStyle Fixed { get; set; }
        public int MinWidth { get; set; } = 20;
        public string Name { get; set; } = "";
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public Data.UnboundColumnType UnboundType { get; set; }

        public string Caption { get { return m_Caption; } set { m_Caption = value ?? ""; m_Tree?.ColumnsChanged(); } }
        public string FieldName { get { return m_FieldName; } set { m_FieldName = value ?? ""; m_Tree?.ColumnsChanged(); } }
        public int Width { get { return m_Width; } set { m_Width = value; m_Tree?.ColumnsChanged(); } }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                if (value && m_VisibleIndex < 0)
                    m_VisibleIndex = m_Tree == null ? 0 : m_Tree.Columns.Cast<TreeListColumn>().Max(c => c.m_VisibleIndex) + 1;
                if (!value)
                    m_VisibleIndex = -1;
                m_Tree?.ColumnsChanged();
            }
        }

        public int VisibleIndex
        {
            get { return m_VisibleIndex; }
            set { m_VisibleIndex = value; m_Visible = value >= 0; m_Tree?.ColumnsChanged(); }
        }

        public SortOrder SortOrder { get { return m_SortOrder; } set { m_SortOrder = value; m_Tree?.SortChanged(); } }
    }
}

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
