// Stands in for DevExpress.XtraVerticalGrid, .Rows and .Events (DevExpress WinForms suite): a property grid that
// shows the rows (category rows and editor rows bound by FieldName to the SelectedObject's properties) as a
// two-column grid of captions and values, edited in place through the rows' repository items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// Imitates the DevExpress property grid on a DataGridView of caption and value columns. Rows
    /// come from the Rows collection, or from the selected object's browsable properties grouped by
    /// category when that collection is empty. Visible rows are flattened into one list that feeds
    /// cell values, painting and in-place editors, and edited values are written back through
    /// property descriptors.
    /// </summary>
    public enum PropertySort { NoSort, Alphabetical, Categorized }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowOnlyInEditor }

    public class PGridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public PropertySort PropertySort { get; set; } = PropertySort.Categorized;
    }

    public class VGridControlBase : EditorContainer, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { RefreshRows(); }
        internal virtual void RefreshRows() { }
    }

    public class PropertyGridControl : VGridControlBase
    {
        object m_SelectedObject;
        readonly List<BaseRow> m_Shown = new List<BaseRow>();
        readonly List<BaseRow> m_AutoRows = new List<BaseRow>();
        int m_RowHeaderWidth = 120;

        public PropertyGridControl()
        {
            Rows = new VGridRows(this);
            m_View.ColumnHeadersVisible = false;
            m_View.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_View.Columns.Add(new DataGridViewTextBoxColumn { Width = m_RowHeaderWidth, SortMode = DataGridViewColumnSortMode.NotSortable });
            m_View.Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, SortMode = DataGridViewColumnSortMode.NotSortable });
            m_View.CellValueNeeded += (s, e) => e.Value = e.RowIndex < m_Shown.Count ? (e.ColumnIndex == 0 ? m_Shown[e.RowIndex].Properties.Caption : ValueText(m_Shown[e.RowIndex])) : null;
            m_View.CellPainting += View_CellPainting;
            m_View.CellMouseClick += (s, e) => { if (e.ColumnIndex == 1 && e.RowIndex >= 0 && e.Button == MouseButtons.Left) ShowEditorAt(e.RowIndex, true); };
            m_View.CurrentCellChanged += (s, e) => FocusedRowChanged?.Invoke(this, EventArgs.Empty);
            m_View.KeyDown += (s, e) => { if ((e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter) && m_View.CurrentCell != null) ShowEditorAt(m_View.CurrentCell.RowIndex, false); };
        }

        public VGridRows Rows { get; }
        public PGridOptionsBehavior OptionsBehavior { get; } = new PGridOptionsBehavior();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>
        /// RecordWidth is stored but never read in this stub, so it does not change the value
        /// column, unlike DevExpress, where it sets the width of the record value cells.
        /// </summary>
        public int RecordWidth { get; set; }
        public int RowHeaderWidth { get { return m_RowHeaderWidth; } set { m_RowHeaderWidth = value; m_View.Columns[0].Width = value; } }
        /// <summary>
        /// ShowButtonMode is stored but never read here, unlike DevExpress, where it decides when
        /// editor buttons are shown in value cells.
        /// </summary>
        public ShowButtonModeEnum ShowButtonMode { get; set; }

        public object SelectedObject
        {
            get { return m_SelectedObject; }
            set { CancelCellEditor(); m_SelectedObject = value; RefreshRows(); }
        }

        public event CustomDrawRowValueCellEventHandler CustomDrawRowValueCell;
        internal event EventHandler FocusedRowChanged;

        internal BaseRow FocusedRow { get { return m_View.CurrentCell != null && m_View.CurrentCell.RowIndex < m_Shown.Count ? m_Shown[m_View.CurrentCell.RowIndex] : null; } }

        #region rows and values

        // Rows made from the selected object's properties when the designer gave none.
        void MakeAutoRows()
        {
            m_AutoRows.Clear();
            if (m_SelectedObject == null)
                return;
            var props = TypeDescriptor.GetProperties(m_SelectedObject).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable);
            if (OptionsBehavior.PropertySort == PropertySort.Alphabetical)
                props = props.OrderBy(p => p.DisplayName);
            foreach (var group in props.GroupBy(p => p.Category ?? "Misc"))
            {
                var cat = new CategoryRow();
                cat.Properties.Caption = group.Key;
                foreach (PropertyDescriptor p in group)
                {
                    var row = new EditorRow();
                    row.Properties.FieldName = p.Name;
                    row.Properties.Caption = p.DisplayName;
                    cat.ChildRows.AddRange(new BaseRow[] { row });
                }
                m_AutoRows.Add(cat);
            }
        }

        void AddShown(IEnumerable rows)
        {
            foreach (BaseRow r in rows)
            {
                if (!r.Visible)
                    continue;
                m_Shown.Add(r);
                AddShown(r.ChildRows);
            }
        }

        internal override void RefreshRows()
        {
            m_Shown.Clear();
            if (Rows.Count == 0)
                MakeAutoRows();
            AddShown(Rows.Count == 0 ? m_AutoRows : Rows);
            m_View.RowCount = 0;
            m_View.RowCount = m_Shown.Count;
            for (int i = 0; i < m_Shown.Count; i++)
                if (m_Shown[i].Height > 0)
                    m_View.Rows[i].Height = m_Shown[i].Height;
            m_View.Invalidate();
        }

        internal int Level(BaseRow row) { int l = 0; for (BaseRow p = row.ParentRow; p != null; p = p.ParentRow) l++; return l; }

        // Finds the property of a (dotted) field name and the object that owns it.
        internal PropertyDescriptor Descriptor(string field, out object owner)
        {
            owner = m_SelectedObject;
            if (owner == null || string.IsNullOrEmpty(field))
                return null;
            string[] parts = field.Split('.');
            PropertyDescriptor pd = null;
            for (int i = 0; i < parts.Length; i++)
            {
                pd = TypeDescriptor.GetProperties(owner).Find(parts[i], true);
                if (pd == null)
                    return null;
                if (i < parts.Length - 1)
                {
                    owner = pd.GetValue(owner);
                    if (owner == null)
                        return null;
                }
            }
            return pd;
        }

        internal object GetRowValue(BaseRow row)
        {
            PropertyDescriptor pd = Descriptor(row.Properties.FieldName, out object owner);
            return pd?.GetValue(owner);
        }

        bool IsReadOnly(BaseRow row)
        {
            PropertyDescriptor pd = Descriptor(row.Properties.FieldName, out _);
            return !OptionsBehavior.Editable || pd == null || pd.IsReadOnly || row.Properties.ReadOnly == true || row is PGridEditorRow pr && !pr.Enabled;
        }

        internal RepositoryItem EditorOf(BaseRow row)
        {
            if (row.Properties.RowEdit != null)
                return row.Properties.RowEdit;
            Type t = row.Properties.RowType;
            t = t == null ? null : Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(bool))
                return new RepositoryItemCheckEdit();
            if (t == typeof(Color))
                return new RepositoryItemColorEdit();
            if (t != null && t.IsEnum)
            {
                var combo = new RepositoryItemComboBox { TextEditStyle = TextEditStyles.DisableTextEditor };
                combo.Items.AddRange(Enum.GetValues(t).Cast<object>().ToArray());
                return combo;
            }
            return new RepositoryItemTextEdit();
        }

        string ValueText(BaseRow row)
        {
            if (row is CategoryRow || string.IsNullOrEmpty(row.Properties.FieldName))
                return "";
            object value = GetRowValue(row);
            string text = EditorOf(row).GetDisplayText(value, this);
            if (!string.IsNullOrEmpty(row.Properties.Format.FormatString) && value is IFormattable f)
                text = f.ToString(row.Properties.Format.FormatString, null);
            return text;
        }

        void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_Shown.Count || e.ColumnIndex < 0)
                return;
            BaseRow row = m_Shown[e.RowIndex];
            bool category = row is CategoryRow;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var appearance = new AppearanceObject { BackColor = category ? SystemColors.Control : e.ColumnIndex == 0 ? SystemColors.ControlLight : SystemColors.Window, ForeColor = SystemColors.WindowText };
            if (selected && e.ColumnIndex == 0)
                appearance.BackColor = SystemColors.Highlight;
            if (selected && e.ColumnIndex == 0)
                appearance.ForeColor = SystemColors.HighlightText;
            if (row is PGridEditorRow pr && !pr.Enabled || IsReadOnly(row) && e.ColumnIndex == 1 && !category)
                appearance.ForeColor = SystemColors.GrayText;
            using (var b = new SolidBrush(appearance.BackColor))
                e.Graphics.FillRectangle(b, e.CellBounds);
            Rectangle r = e.CellBounds;
            if (e.ColumnIndex == 0)
            {
                int indent = 4 + Level(row) * 12;
                Font font = category ? new Font(Font, FontStyle.Bold) : Font;
                TextRenderer.DrawText(e.Graphics, row.Properties.Caption, font, new Rectangle(r.X + indent, r.Y, Math.Max(0, r.Width - indent), r.Height), appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            else if (!category && m_SelectedObject != null)
            {
                string text = ValueText(row);
                if (CustomDrawRowValueCell != null)
                {
                    var ce = new CustomDrawRowValueCellEventArgs(row, text);
                    CustomDrawRowValueCell(this, ce);
                    text = ce.CellText;
                }
                TreeList.PaintCell(e.Graphics, r, EditorOf(row), GetRowValue(row), text, appearance, HorzAlignment.Near);
            }
            using (var grid = new Pen(m_View.GridColor))
            {
                e.Graphics.DrawLine(grid, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                e.Graphics.DrawLine(grid, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            }
            e.Handled = true;
        }

        void ShowEditorAt(int index, bool byMouse)
        {
            if (index < 0 || index >= m_Shown.Count)
                return;
            BaseRow row = m_Shown[index];
            // a read-only value keeps the buttons of its button editor (they take the value by other means)
            if (row is CategoryRow || IsReadOnly(row) && EditorOf(row).GetType() != typeof(RepositoryItemButtonEdit))
                return;
            Rectangle r = m_View.GetCellDisplayRectangle(1, index, true);
            RepositoryItem item = EditorOf(row);
            BaseEdit editor = ShowCellEditor(item, GetRowValue(row), r, v => PostValue(row, v));
            if (byMouse && editor is CheckEdit check && !item.ReadOnly)
                check.Checked = !check.Checked;
        }

        // Writes an edited value into the selected object's property, converting it to the property's type.
        bool PostValue(BaseRow row, object value)
        {
            PropertyDescriptor pd = Descriptor(row.Properties.FieldName, out object owner);
            if (pd == null || pd.IsReadOnly)
                return true;
            Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
            try
            {
                if (value is DBNull)
                    value = null;
                if (value != null && !t.IsInstanceOfType(value))
                {
                    if (t == typeof(Color))
                        value = RepositoryItemColorEdit.ToColor(value);
                    else if (value is string s)
                        value = pd.Converter.ConvertFromString(s);
                    else
                        value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t);
                }
                if (!Equals(pd.GetValue(owner), value))
                    pd.SetValue(owner, value);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, row.Properties.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            m_View.Invalidate();
            return true;
        }

        #endregion

        public void CloseEditor() { PostCellEditor(); }
        public bool PostEditor() { return PostCellEditor(); }
        public void UpdateData() { PostCellEditor(); m_View.Invalidate(); }
    }

    public class PropertyDescriptionAppearance
    {
        public AppearanceObject Panel { get; } = new AppearanceObject();
    }

    // Shows the caption and description of the focused row of its PropertyGrid.
    public class PropertyDescriptionControl : Control
    {
        readonly Label m_Label = new Label { Dock = DockStyle.Fill, Padding = new Padding(4) };
        PropertyGridControl m_Grid;

        public PropertyDescriptionControl()
        {
            Controls.Add(m_Label);
            Height = 60;
            Appearance.Panel.Changed += (s, e) => { if (Appearance.Panel.Options.UseBackColor) m_Label.BackColor = Appearance.Panel.BackColor; };
        }

        public PropertyDescriptionAppearance Appearance { get; } = new PropertyDescriptionAppearance();
        public bool AutoHeight { get; set; }

        public PropertyGridControl PropertyGrid
        {
            get { return m_Grid; }
            set
            {
                if (m_Grid != null)
                    m_Grid.FocusedRowChanged -= Grid_FocusedRowChanged;
                m_Grid = value;
                if (m_Grid != null)
                    m_Grid.FocusedRowChanged += Grid_FocusedRowChanged;
            }
        }

        void Grid_FocusedRowChanged(object sender, EventArgs e)
        {
            BaseRow row = m_Grid.FocusedRow;
            PropertyDescriptor pd = row == null ? null : m_Grid.Descriptor(row.Properties.FieldName, out _);
            m_Label.Text = row == null ? "" : row.Properties.Caption + Environment.NewLine + (pd?.Description ?? "");
        }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        readonly BaseRow m_Row;
        internal RowProperties(BaseRow row) { m_Row = row; }
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public FormatInfo Format { get; } = new FormatInfo();
        public bool? ReadOnly { get; set; }
        public RepositoryItem RowEdit { get; set; }
        public Type RowType
        {
            get
            {
                PropertyGridControl grid = m_Row.Grid;
                if (grid == null)
                    return null;
                return grid.Descriptor(FieldName, out _)?.PropertyType;
            }
        }
        public object Value { get { return m_Row.Grid?.GetRowValue(m_Row); } }
    }

    public class VGridRows : CollectionBase
    {
        readonly PropertyGridControl m_Grid;
        readonly BaseRow m_Parent;
        internal VGridRows(PropertyGridControl grid) { m_Grid = grid; }
        internal VGridRows(BaseRow parent) { m_Parent = parent; }
        public BaseRow this[string name]
        {
            get
            {
                foreach (BaseRow r in List)
                {
                    if (r.Name == name)
                        return r;
                    BaseRow c = r.ChildRows[name];
                    if (c != null)
                        return c;
                }
                return null;
            }
        }
        public void AddRange(BaseRow[] rows)
        {
            foreach (BaseRow r in rows)
            {
                r.ParentRow = m_Parent;
                r.m_Grid = m_Grid;
                List.Add(r);
            }
            Root?.RefreshRows();
        }
        PropertyGridControl Root { get { return m_Grid ?? m_Parent?.Grid; } }
    }

    public class BaseRow
    {
        internal PropertyGridControl m_Grid;
        bool m_Visible = true;
        public BaseRow() { Properties = new RowProperties(this); ChildRows = new VGridRows(this); }
        public RowProperties Properties { get; }
        public VGridRows ChildRows { get; }
        public string Name { get; set; }
        public int Height { get; set; }
        public bool Visible { get { return m_Visible; } set { m_Visible = value; Grid?.RefreshRows(); } }
        internal BaseRow ParentRow { get; set; }
        internal PropertyGridControl Grid { get { return m_Grid ?? ParentRow?.Grid; } }
    }

    public class CategoryRow : BaseRow
    {
    }

    public class EditorRow : BaseRow
    {
    }

    public class PGridOptionsRow
    {
        /// <summary>
        /// AllowFocus is never read in this stub, so every row can still take focus, unlike
        /// DevExpress, where false keeps the row from being focused.
        /// </summary>
        public bool AllowFocus { get; set; } = true;
    }

    public class PGridEditorRow : EditorRow
    {
        public bool Enabled { get; set; } = true;
        public bool IsChildRowsLoaded { get; set; }
        public PGridOptionsRow OptionsRow { get; } = new PGridOptionsRow();
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CustomDrawRowValueCellEventArgs : EventArgs
    {
        internal CustomDrawRowValueCellEventArgs(BaseRow row, string text) { Row = row; CellText = text; }
        public BaseRow Row { get; }
        public string CellText { get; set; }
    }
    public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);
}
