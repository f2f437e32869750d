// Stands in for DevExpress.XtraEditors.Container (DevExpress WinForms suite): the base of TreeList, GridControl and
// the vertical grids. It shows their rows in an inner DataGridView (read-only, virtual mode) and edits one cell at a
// time by laying the editor of the cell's repository item over it, as DevExpress does.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Container
{
    public class EditorContainer : Control
    {
        internal readonly DataGridView m_View;
        BaseEdit m_Editor;
        Func<object, bool> m_Post;
        bool m_Refused;

        public EditorContainer()
        {
            m_View = new DataGridView
            {
                Dock = DockStyle.Fill, VirtualMode = true, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false, AutoGenerateColumns = false, RowHeadersVisible = false, BorderStyle = BorderStyle.None,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window, StandardTab = true,
                EditMode = DataGridViewEditMode.EditProgrammatically, ShowCellToolTips = false
            };
            m_View.RowTemplate.Height = 20;
            Controls.Add(m_View);
            m_View.MouseDown += (s, e) => OnMouseDown(e);
            m_View.MouseUp += (s, e) => OnMouseUp(e);
            m_View.MouseMove += (s, e) => OnMouseMove(e);
            m_View.MouseClick += (s, e) => OnMouseClick(e);
            m_View.MouseLeave += (s, e) => OnMouseLeave(e);
            m_View.Click += (s, e) => OnClick(e);
            m_View.DoubleClick += (s, e) => OnDoubleClick(e);
            m_View.KeyDown += (s, e) => OnKeyDown(e);
            m_View.KeyUp += (s, e) => OnKeyUp(e);
            m_View.KeyPress += (s, e) => OnKeyPress(e);
            m_View.DragEnter += (s, e) => OnDragEnter(e);
            m_View.DragOver += (s, e) => OnDragOver(e);
            m_View.DragDrop += (s, e) => OnDragDrop(e);
            m_View.DragLeave += (s, e) => OnDragLeave(e);
            m_View.GotFocus += (s, e) => OnGotFocus(e);
            m_View.LostFocus += (s, e) => OnLostFocus(e);
            m_View.Scroll += (s, e) => PostCellEditor();
            m_View.ColumnWidthChanged += (s, e) => PostCellEditor();
        }

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public override bool AllowDrop { get { return base.AllowDrop; } set { base.AllowDrop = value; m_View.AllowDrop = value; } }

        internal BaseEdit CellEditor { get { return m_Editor; } }

        // Lays the editor made from item over bounds; post gets the edited value and returns false to keep editing.
        internal BaseEdit ShowCellEditor(RepositoryItem item, object value, Rectangle bounds, Func<object, bool> post)
        {
            if (!PostCellEditor())
                return null;
            BaseEdit editor = item.CreateEditor();
            editor.PropertiesBase = item;
            editor.LoadValue(value is DBNull ? null : value);
            editor.Bounds = bounds;
            editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                    CancelCellEditor();
                else if (e.KeyCode == Keys.Enter && !(s is MemoEdit) && PostCellEditor())
                    m_View.Focus();
            };
            editor.EditValueChanged += (s, e) => m_Refused = false;
            editor.Leave += (s, e) => { if (s == m_Editor && IsHandleCreated) BeginInvoke(() => { if (s == m_Editor) PostCellEditor(); }); };
            m_Editor = editor;
            m_Post = post;
            m_View.Controls.Add(editor);
            editor.Focus();
            return editor;
        }

        internal bool PostCellEditor()
        {
            if (m_Editor == null)
                return true;
            // a value refused once (its message shown) stays in the editor for the user to change or Escape; it is not posted again
            if (m_Refused)
                return false;
            m_Refused = true;
            if (m_Editor.IsModified && !m_Post(m_Editor.EditValue))
            {
                m_Editor?.Focus();    // after its message the refused value keeps the keyboard (Escape, typing), as in DevExpress
                return false;
            }
            m_Refused = false;
            CancelCellEditor();
            return true;
        }

        internal void CancelCellEditor()
        {
            BaseEdit editor = m_Editor;
            m_Editor = null;
            m_Post = null;
            m_Refused = false;
            if (editor == null)
                return;
            editor.Visible = false;
            m_View.Controls.Remove(editor);
            if (editor.PropertiesBase.Owner == editor)
                editor.PropertiesBase.Owner = null;
            if (IsHandleCreated)
                BeginInvoke(editor.Dispose);
            else
                editor.Dispose();
        }
    }
}
