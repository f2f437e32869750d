// Stands in for DevExpress.XtraEditors (DevExpress WinForms suite), built on System.Windows.Forms:
// forms, message box, buttons, labels, panels, split containers and the editors with EditValue.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Windows Forms controls that take the DevExpress editor names and members. Every editor
    /// derives from BaseEdit, which hosts one inner control and keeps EditValue. A user's change in
    /// the inner control goes through SetValueFromUser, where EditValueChanging can cancel it.
    /// ShowValue writes the value back to the inner control, and in most editors an m_Showing flag
    /// keeps that write from being taken as a user's change. Settings live in a RepositoryItem that
    /// CreateProperties makes on first use, and OnPropertiesChanged applies them to the inner
    /// control.
    /// </summary>
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public class FormIconOptions
    {
        readonly Form m_Form;
        internal FormIconOptions(Form form) { m_Form = form; }
        public Icon Icon { get { return m_Form.Icon; } set { m_Form.Icon = value; } }
        public bool ShowIcon { get { return m_Form.ShowIcon; } set { m_Form.ShowIcon = value; } }
    }

    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); LookAndFeel = new UserLookAndFeel(this); }
        public UserLookAndFeel LookAndFeel { get; }
        public FormIconOptions IconOptions { get; }

        // as on Windows, a caption that the text brings (ControlBox off) keeps the client size (Mono keeps the window's size)
        public override string Text { get { return base.Text; } set { Size client = ClientSize; base.Text = value; if (!ControlBox) ClientSize = client; } }

        // as on .NET, what a delegate run by BeginInvoke throws reaches Application.ThreadException (Mono keeps it for an EndInvoke)
        public new IAsyncResult BeginInvoke(Delegate method) { return BeginInvoke(method, null); }
        public new IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            return base.BeginInvoke((MethodInvoker)(() =>
            {
                try { method.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException ex) { Application.OnThreadException(ex.InnerException); }
            }));
        }
    }

    public class XtraUserControl : UserControl
    {
        // painted in the skin's control colour, not in its parent's (a sheet's tab page is red)
        public XtraUserControl() { BackColor = SystemColors.Control; }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Each overload shows the standard Windows Forms message box, unlike DevExpress, whose
        /// XtraMessageBox draws its own skinned dialog.
        /// </summary>
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(text, caption, buttons); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { return MessageBox.Show(text, caption, buttons, icon, defaultButton); }
    }

    internal static class Appear
    {
        // Applies the colours and font that an AppearanceObject sets to a control, now and whenever they change.
        internal static void Bind(AppearanceObject a, Control c)
        {
            a.Changed += (s, e) =>
            {
                if (!a.BackColor.IsEmpty) c.BackColor = a.BackColor;
                if (!a.ForeColor.IsEmpty) c.ForeColor = a.ForeColor;
                if (a.HasFont) c.Font = a.Font;
            };
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            Appear.Bind(Appearance, this);
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        BorderStyles m_BorderStyle = BorderStyles.Default;
        public new BorderStyles BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    // A panel with its Text drawn as a caption bar on top.
    public class GroupControl : PanelControl
    {
        public GroupControl() { Padding = new Padding(2, Font.Height + 6, 2, 2); ResizeRedraw = true; }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var r = new Rectangle(0, 0, ClientSize.Width, Font.Height + 4);
            e.Graphics.FillRectangle(SystemBrushes.Control, r);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, r.Bottom, r.Right, r.Bottom);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 2, r.Width - 8, r.Height - 2), ForeColor, TextFormatFlags.Left);
        }
    }

    public class PopupContainerControl : PanelControl
    {
    }

    public class SimpleButton : Button
    {
        ImageLocation m_ImageLocation;
        readonly ToolTip m_Tip = new ToolTip();
        public new Image Image { get { return base.Image; } set { base.Image = value; ApplyImageLocation(); } }
        public ImageLocation ImageLocation { get { return m_ImageLocation; } set { m_ImageLocation = value; ApplyImageLocation(); } }
        public string ToolTip { get { return m_Tip.GetToolTip(this); } set { m_Tip.SetToolTip(this, value); } }
        /// <summary>
        /// Only MiddleCenter and TopCenter place the image as their names say. Every other
        /// location, such as MiddleRight or BottomCenter, puts the image before the text, whereas
        /// DevExpress places it at the location named.
        /// </summary>
        void ApplyImageLocation()
        {
            if (base.Image == null)
                return;
            if (m_ImageLocation == ImageLocation.MiddleCenter)
            {
                ImageAlign = ContentAlignment.MiddleCenter;
                TextImageRelation = TextImageRelation.Overlay;
            }
            else if (m_ImageLocation == ImageLocation.TopCenter)
            {
                ImageAlign = ContentAlignment.TopCenter;
                TextImageRelation = TextImageRelation.ImageAboveText;
            }
            else
                TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    // A button that opens its PopupMenu when clicked.
    public class DropDownButton : SimpleButton
    {
        public PopupControl DropDownControl { get; set; }
        public IDXMenuManager MenuManager { get; set; }
        public void HideDropDown() { (DropDownControl as PopupMenu)?.HidePopup(); }
        /// <summary>
        /// A click anywhere on the button opens the menu, and only a PopupMenu is opened. In
        /// DevExpress, by default, only the arrow part opens the drop-down and a click on the rest
        /// is a plain click.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            (DropDownControl as PopupMenu)?.ShowPopup(PointToScreen(new Point(0, Height)));
        }
    }

    public class LabelControl : Label
    {
        LabelAutoSizeMode m_AutoSizeMode = LabelAutoSizeMode.Default;
        readonly ToolTip m_Tip = new ToolTip();
        public LabelControl() { AutoSize = true; Appear.Bind(Appearance, this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return m_AutoSizeMode; }
            // Vertical turns AutoSize off just as None does, so the label keeps its set height. In
            // DevExpress, Vertical wraps the text to the width and grows the height to fit it.
            set { m_AutoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; }
        }
        public string ToolTip { get { return m_Tip.GetToolTip(this); } set { m_Tip.SetToolTip(this, value); } }
    }

    public class SplitterControl : Splitter
    {
    }

    public class SplitGroupPanel : Panel, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    // Two panels side by side (Horizontal) or one above the other, with a splitter the user drags.
    public class SplitContainerControl : Control, ISupportInitialize
    {
        const int SplitterSize = 5;
        bool m_Horizontal = true;
        int m_SplitterPosition = 100;
        SplitPanelVisibility m_PanelVisibility;
        SplitFixedPanel m_FixedPanel = SplitFixedPanel.Panel1;
        int m_DragStart = -1;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel();
            Panel2 = new SplitGroupPanel();
            Controls.Add(Panel1);
            Controls.Add(Panel2);
            Cursor = Cursors.VSplit;
        }

        public SplitGroupPanel Panel1 { get; }
        public SplitGroupPanel Panel2 { get; }
        public bool Horizontal { get { return m_Horizontal; } set { m_Horizontal = value; Cursor = value ? Cursors.VSplit : Cursors.HSplit; PerformLayout(); } }
        public int SplitterPosition { get { return m_SplitterPosition; } set { m_SplitterPosition = Math.Max(0, value); PerformLayout(); } }
        public SplitPanelVisibility PanelVisibility { get { return m_PanelVisibility; } set { m_PanelVisibility = value; PerformLayout(); } }
        public SplitFixedPanel FixedPanel { get { return m_FixedPanel; } set { m_FixedPanel = value; PerformLayout(); } }

        int Extent { get { return m_Horizontal ? ClientSize.Width : ClientSize.Height; } }

        int Panel1Size
        {
            get
            {
                int p = m_FixedPanel == SplitFixedPanel.Panel2 ? Extent - m_SplitterPosition - SplitterSize : m_SplitterPosition;
                return Math.Max(0, Math.Min(p, Extent - SplitterSize));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Size cs = ClientSize;
            Panel1.Visible = m_PanelVisibility != SplitPanelVisibility.Panel2;
            Panel2.Visible = m_PanelVisibility != SplitPanelVisibility.Panel1;
            if (m_PanelVisibility == SplitPanelVisibility.Panel1)
                Panel1.Bounds = new Rectangle(Point.Empty, cs);
            else if (m_PanelVisibility == SplitPanelVisibility.Panel2)
                Panel2.Bounds = new Rectangle(Point.Empty, cs);
            else if (m_Horizontal)
            {
                int p = Panel1Size;
                Panel1.Bounds = new Rectangle(0, 0, p, cs.Height);
                Panel2.Bounds = new Rectangle(p + SplitterSize, 0, Math.Max(0, cs.Width - p - SplitterSize), cs.Height);
            }
            else
            {
                int p = Panel1Size;
                Panel1.Bounds = new Rectangle(0, 0, cs.Width, p);
                Panel2.Bounds = new Rectangle(0, p + SplitterSize, cs.Width, Math.Max(0, cs.Height - p - SplitterSize));
            }
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); PerformLayout(); }
        // the panels are laid out once the container is shown: sized in InitializeComponent (layout suspended) in a form that
        // keeps its size, they were still 1 x 1 at the form's Load
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); PerformLayout(); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && m_PanelVisibility == SplitPanelVisibility.Both)
                m_DragStart = m_Horizontal ? e.X : e.Y;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_DragStart < 0)
                return;
            int p = Math.Max(0, Math.Min(m_Horizontal ? e.X : e.Y, Extent - SplitterSize));
            SplitterPosition = m_FixedPanel == SplitFixedPanel.Panel2 ? Extent - p - SplitterSize : p;
        }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); m_DragStart = -1; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { PerformLayout(); }
    }

    // Base of the editors: a control that hosts one inner Windows Forms control and keeps an EditValue.
    public class BaseEdit : Control
    {
        object m_EditValue;
        bool m_Setting;
        internal bool m_Loading;
        RepositoryItem m_Properties;
        internal Control m_Inner;

        public BaseEdit()
        {
            SetStyle(ControlStyles.Selectable, true);
            Size = new Size(100, 20);
            DataBindings.CollectionChanged += (s, e) =>
            {
                var source = (e.Element as Binding)?.DataSource as INotifyPropertyChanged;
                if (source != null)
                {
                    source.PropertyChanged -= ReadBindings;    // Mono tells an added binding twice
                    source.PropertyChanged += ReadBindings;
                }
            };
        }

        // a value changed in the bound source (INotifyPropertyChanged, an empty name for all) shows, as under .NET; Mono's bindings miss it
        void ReadBindings(object source, PropertyChangedEventArgs e)
        {
            foreach (Binding b in DataBindings)
                if (b.DataSource == source && b.IsBinding && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == b.BindingMemberInfo.BindingField))
                    b.ReadValue();
        }

        internal RepositoryItem PropertiesBase
        {
            get
            {
                if (m_Properties == null)
                {
                    m_Properties = CreateProperties();
                    m_Properties.Owner = this;
                }
                return m_Properties;
            }
            set { m_Properties = value; m_Properties.Owner = this; OnPropertiesChanged(); }
        }

        internal virtual RepositoryItem CreateProperties() { return new RepositoryItem(); }
        internal virtual void OnPropertiesChanged() { }

        protected void SetInner(Control inner)
        {
            m_Inner = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.MouseDown += (s, e) => OnMouseDown(e);
            inner.MouseUp += (s, e) => OnMouseUp(e);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); m_Inner?.Focus(); }

        // a grid's cell editor takes Enter and Escape itself (Mono gives them to the grid and to the form's buttons)
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (!(Parent is DataGridView) || keyData != Keys.Enter && keyData != Keys.Escape)
                return base.ProcessDialogKey(keyData);
            OnKeyDown(new KeyEventArgs(keyData));
            return true;
        }
        // laid out again once made: Mono gives a multiline box back its first height when its window is made
        protected override void OnCreateControl() { base.OnCreateControl(); OnPropertiesChanged(); ShowValue(); PerformLayout(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); ShowValue(); }

        public IDXMenuManager MenuManager { get; set; }
        public object OldEditValue { get; private set; }
        // the value changed since the editor was loaded (a grid posts a cell's editor only then)
        public bool IsModified { get; set; }

        public virtual object EditValue
        {
            get { return m_EditValue; }
            set
            {
                if (Equals(m_EditValue, value))
                    return;
                OldEditValue = m_EditValue;
                m_EditValue = value;
                if (!m_Setting)
                    ShowValue();
                if (!m_Loading)
                    OnEditValueChanged();
            }
        }

        // Sets the value an editor starts with, without change events.
        internal void LoadValue(object value)
        {
            m_Loading = true;
            try { EditValue = value; }
            finally { m_Loading = false; }
        }

        // Called by the inner control when the user changes the value.
        internal void SetValueFromUser(object value)
        {
            if (Equals(m_EditValue, value))
                return;
            var changing = new ChangingEventArgs(m_EditValue, value);
            PropertiesBase.RaiseEditValueChanging(this, changing);
            if (changing.Cancel)
            {
                ShowValue();
                return;
            }
            m_Setting = true;
            try { EditValue = value; }
            finally { m_Setting = false; }
        }

        internal virtual void ShowValue() { }

        internal virtual string GetDisplayText() { return PropertiesBase.GetDisplayText(m_EditValue); }

        protected virtual void OnEditValueChanged()
        {
            IsModified = true;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            PropertiesBase.RaiseEditValueChanged(this);
            // DevExpress writes an OnValidation binding when the editor is validated; Mono's PerformClick (and so AcceptButton)
            // validates nothing, so each change the binding takes is written at once, and a text it can't take waits for validation
            foreach (Binding b in DataBindings)
                if (b.DataSourceUpdateMode != DataSourceUpdateMode.Never && b.IsBinding)
                    try { b.WriteValue(); }
                    catch (Exception) when (b.DataSourceUpdateMode == DataSourceUpdateMode.OnValidation) { }
        }

        public event EventHandler EditValueChanged;

        public bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (e.Cancel)
                return false;
            foreach (Binding b in DataBindings)
                if (b.IsBinding)
                    b.WriteValue();
            OnValidated(EventArgs.Empty);
            return true;
        }
    }

    public class TextEdit : BaseEdit
    {
        internal readonly TextBox m_Box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };

        public TextEdit()
        {
            SetInner(m_Box);
            m_Box.TextChanged += (s, e) => { if (!m_Showing) SetValueFromUser(m_Box.Text); };
            Height = m_Box.PreferredHeight;
        }

        bool m_Showing;

        public RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemTextEdit(); }

        internal override void OnPropertiesChanged()
        {
            var p = Properties;
            m_Box.ReadOnly = p.ReadOnly || p.TextEditStyleOf == TextEditStyles.DisableTextEditor;
            m_Box.Visible = p.TextEditStyleOf != TextEditStyles.HideTextEditor;
            if (p.MaxLength > 0)
                m_Box.MaxLength = p.MaxLength;
            if (!p.Appearance.BackColor.IsEmpty)
                m_Box.BackColor = p.Appearance.BackColor;
            if (!p.Appearance.ForeColor.IsEmpty)
                m_Box.ForeColor = p.Appearance.ForeColor;
            if (p.Appearance.Options.UseTextOptions)
                m_Box.TextAlign = p.Appearance.TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : p.Appearance.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try
            {
                string text = m_Box.Focused ? Convert.ToString(EditValue) : GetDisplayText();
                if (m_Box.Text != text)
                    m_Box.Text = text;
            }
            finally { m_Showing = false; }
        }

        public override string Text
        {
            get { return m_Box == null ? base.Text : m_Box.Text; }
            set { if (m_Box == null) base.Text = value; else EditValue = value; }
        }

        protected override void OnEditValueChanged()
        {
            OnTextChanged(EventArgs.Empty);
            base.OnEditValueChanged();
        }

        public void SelectAll() { m_Box.SelectAll(); }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { m_Box.Multiline = true; m_Box.ScrollBars = ScrollBars.Vertical; m_Box.AcceptsReturn = true; }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemMemoEdit(); }
        public string[] Lines { get { return m_Box.Lines; } }
    }

    // A text box with the Properties.Buttons beside it; a click on one raises ButtonClick.
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = Padding.Empty };

        public ButtonEdit()
        {
            Controls.Add(m_Buttons);
            m_Buttons.SendToBack();
            m_Box.BringToFront();
        }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemButtonEdit(); }

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            m_Buttons.Controls.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                if (!eb.Visible)
                    continue;
                var b = new Button { Text = eb.Caption.Length > 0 ? eb.Caption : eb.Kind == ButtonPredefines.Ellipsis ? "..." : "\u25BE", Width = Math.Max(22, TextRenderer.MeasureText(eb.Caption, Font).Width + 10), Height = m_Box.PreferredHeight, Margin = Padding.Empty, Tag = eb };
                b.Click += (s, e) => OnButtonClick(new ButtonPressedEventArgs((EditorButton)((Control)s).Tag));
                m_Buttons.Controls.Add(b);
            }
        }


        internal virtual void OnButtonClick(ButtonPressedEventArgs e)
        {
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
        }

        public event ButtonPressedEventHandler ButtonClick;
    }

    public class HyperLinkEdit : ButtonEdit
    {
        /// <summary>
        /// A click on the underlined text opens nothing here, unlike DevExpress, which raises
        /// OpenLink and then starts the link.
        /// </summary>
        public HyperLinkEdit() { m_Box.ReadOnly = true; m_Box.Cursor = Cursors.Hand; m_Box.ForeColor = Color.Blue; m_Box.Font = new Font(m_Box.Font, FontStyle.Underline); }
        public new RepositoryItemHyperLinkEdit Properties { get { return (RepositoryItemHyperLinkEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemHyperLinkEdit(); }
    }

    public class PopupBaseEdit : BaseEdit
    {
    }

    // Escape closes the list dropped down, not the form (as .NET's ComboBox; Mono's gives it to the form's Cancel button)
    class DropDownCombo : ComboBox
    {
        protected override bool IsInputKey(Keys keyData) { return keyData == Keys.Escape && DroppedDown || base.IsInputKey(keyData); }
    }

    // Text box + drop-down list of Properties.Items.
    public class ComboBoxEdit : PopupBaseEdit
    {
        internal readonly ComboBox m_Combo = new DropDownCombo { FlatStyle = FlatStyle.Flat, FormattingEnabled = true };
        bool m_Showing;

        public ComboBoxEdit()
        {
            SetInner(m_Combo);
            Height = m_Combo.PreferredHeight;
            m_Combo.DropDown += (s, e) => FillList();
            m_Combo.SelectedIndexChanged += (s, e) => { if (!m_Showing) { SetValueFromUser(ItemValue(m_Combo.SelectedItem)); } };
            m_Combo.TextChanged += (s, e) => { if (!m_Showing && m_Combo.DropDownStyle == ComboBoxStyle.DropDown && m_Combo.SelectedIndex < 0) SetValueFromUser(m_Combo.Text); };
            m_Combo.Format += (s, e) => e.Value = Properties.GetDisplayText(ItemValue(e.ListItem), this);
        }

        public RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemComboBox(); }

        internal virtual object ItemValue(object item) { return item; }
        internal virtual IList ItemList() { return Properties.Items; }

        internal override void OnPropertiesChanged()
        {
            m_Showing = true;   // the inner list's settings (Sorted clears its selection) are no choice of the user's
            try
            {
                m_Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                if (Properties.DropDownRows > 0)
                    m_Combo.MaxDropDownItems = Properties.DropDownRows;
                m_Combo.Sorted = Properties.Sorted;
                m_Combo.Enabled = Properties.Enabled && !Properties.ReadOnly;
            }
            finally { m_Showing = false; }
            ShowValue();
        }

        void FillList()
        {
            IList items = ItemList();
            bool same = m_Combo.Items.Count == items.Count;
            for (int i = 0; same && i < items.Count; i++)
                same = ReferenceEquals(m_Combo.Items[i], items[i]);
            if (same)
                return;
            m_Showing = true;
            try
            {
                m_Combo.Items.Clear();
                foreach (object o in items)
                    m_Combo.Items.Add(o);
            }
            finally { m_Showing = false; }
            ShowValue();
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try
            {
                FillList();
                int index = -1;
                for (int i = 0; i < m_Combo.Items.Count && index < 0; i++)
                    if (Equals(ItemValue(m_Combo.Items[i]), EditValue))
                        index = i;
                m_Combo.SelectedIndex = index;
                if (index < 0 && m_Combo.DropDownStyle == ComboBoxStyle.DropDown)
                    m_Combo.Text = Properties.GetDisplayText(EditValue, this);
            }
            finally { m_Showing = false; }
        }

        public int SelectedIndex
        {
            get
            {
                IList items = ItemList();
                for (int i = 0; i < items.Count; i++)
                    if (Equals(ItemValue(items[i]), EditValue))
                        return i;
                return -1;
            }
            set
            {
                IList items = ItemList();
                EditValue = value >= 0 && value < items.Count ? ItemValue(items[value]) : null;
            }
        }

        public override string Text { get { return m_Combo == null ? base.Text : m_Combo.Text; } set { if (m_Combo == null) base.Text = value; else EditValue = value; } }

        protected override void OnEditValueChanged()
        {
            OnTextChanged(EventArgs.Empty);
            base.OnEditValueChanged();
        }

        public event CustomDisplayTextEventHandler CustomDisplayText
        {
            add { Properties.CustomDisplayText += value; }
            remove { Properties.CustomDisplayText -= value; }
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemImageComboBox(); }
        /// <summary>
        /// Items are listed by their text only, without the images that DevExpress draws beside
        /// each item.
        /// </summary>
        internal override object ItemValue(object item) { return (item as ImageComboBoxItem)?.Value; }
        internal override IList ItemList() { return Properties.Items; }
        // the Value of the item chosen (the property that callers bind)
        public object Value { get { return EditValue; } set { EditValue = value; } }
    }

    // A drop-down list of the rows of Properties.DataSource; EditValue is the ValueMember of the chosen row.
    public class LookUpEdit : PopupBaseEdit
    {
        /// <summary>
        /// Only the text of each row is listed, in a plain drop-down list, whereas the DevExpress
        /// LookUpEdit drops down a grid with columns and a header.
        /// </summary>
        readonly ComboBox m_Combo = new DropDownCombo { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
        bool m_Showing;

        public LookUpEdit()
        {
            SetInner(m_Combo);
            Height = m_Combo.PreferredHeight;
            m_Combo.DropDown += (s, e) => ShowValue();
            m_Combo.SelectedIndexChanged += (s, e) => { if (!m_Showing && m_Combo.SelectedIndex >= 0) SetValueFromUser(Properties.ValueOf(Properties.Rows()[m_Combo.SelectedIndex])); };
        }

        public RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemLookUpEdit(); }
        internal override void OnPropertiesChanged() { ShowValue(); }

        void Fill()
        {
            m_Showing = true;
            try
            {
                m_Combo.Items.Clear();
                foreach (object row in Properties.Rows())
                    m_Combo.Items.Add(Properties.TextOf(row));
            }
            finally { m_Showing = false; }
        }

        internal override void ShowValue()
        {
            Fill();
            m_Showing = true;
            try { m_Combo.SelectedIndex = Properties.IndexOf(EditValue); }
            finally { m_Showing = false; }
        }
    }

    public class BaseCheckEdit : BaseEdit
    {
    }

    public class CheckEdit : BaseCheckEdit
    {
        readonly CheckBox m_Box = new CheckBox();
        bool m_Showing;

        public CheckEdit()
        {
            SetInner(m_Box);
            base.EditValue = false;
            m_Box.CheckedChanged += (s, e) => { if (!m_Showing) SetValueFromUser(Properties.ValueOf(m_Box.Checked)); };
        }

        public RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemCheckEdit(); }

        internal override void OnPropertiesChanged()
        {
            m_Box.Text = Properties.Caption;
            m_Box.AutoCheck = !Properties.ReadOnly;
            if (Properties.GlyphAlignment == HorzAlignment.Center)
                m_Box.CheckAlign = ContentAlignment.MiddleCenter;
            LoadValue(Properties.ValueOf(Properties.IsChecked(EditValue)));
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try { m_Box.Checked = Properties.IsChecked(EditValue); }
            finally { m_Showing = false; }
        }

        public override string Text { get { return m_Box == null ? base.Text : m_Box.Text; } set { if (m_Box == null) base.Text = value; else Properties.Caption = value; } }

        public bool Checked { get { return Properties.IsChecked(EditValue); } set { EditValue = Properties.ValueOf(value); } }

        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                bool was = Checked;
                base.EditValue = value;
                if (was != Checked && !m_Loading)
                {
                    CheckStateChanged?.Invoke(this, EventArgs.Empty);
                    Properties.RaiseCheckedChanged(this);
                }
            }
        }

        public event EventHandler CheckStateChanged;
    }

    public class BaseSpinEdit : BaseEdit
    {
    }

    public class SpinEdit : BaseSpinEdit
    {
        readonly NumericUpDown m_Num = new NumBox { Minimum = decimal.MinValue, Maximum = decimal.MaxValue, DecimalPlaces = 2 };
        bool m_Showing;

        public SpinEdit()
        {
            SetInner(m_Num);
            Height = m_Num.PreferredHeight;
            base.EditValue = 0m;
            m_Num.ValueChanged += (s, e) => { if (!m_Showing) SetValueFromUser(m_Num.Value); };
            // the number is taken as it is typed (Mono's box takes it only when it validates its text)
            m_Num.TextChanged += (s, e) => { if (!m_Showing && decimal.TryParse(m_Num.Text, out decimal d)) SetValueFromUser(Within(d)); };
        }

        public RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemSpinEdit(); }

        internal override void OnPropertiesChanged()
        {
            var p = Properties;
            m_Showing = true;
            try
            {
                bool limits = p.MinValue != 0 || p.MaxValue != 0;
                m_Num.Minimum = limits ? p.MinValue : decimal.MinValue;
                m_Num.Maximum = limits ? p.MaxValue : decimal.MaxValue;
                m_Num.DecimalPlaces = p.IsFloatValue ? p.Decimals : 0;
                m_Num.ReadOnly = p.ReadOnly;
            }
            finally { m_Showing = false; }
            ShowValue();
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try { m_Num.Value = Within(Value); }
            finally { m_Showing = false; }
        }

        decimal Within(decimal value) { return Math.Max(m_Num.Minimum, Math.Min(m_Num.Maximum, value)); }

        // Mono's box stays "changing its text" when it shows its text again unchanged, and so misses the next number typed
        class NumBox : NumericUpDown { protected override void UpdateEditText() { base.UpdateEditText(); ChangingText = false; } }

        public decimal Value
        {
            get { try { return Convert.ToDecimal(EditValue ?? 0m); } catch (Exception) { return 0m; } }
            set { EditValue = value; }
        }

        // the value as text (what a binding to "Text" reads and writes)
        public override string Text
        {
            get { return m_Num == null ? base.Text : Value.ToString(); }
            set { if (m_Num == null) base.Text = value; else Value = decimal.TryParse(value, out decimal d) ? d : 0m; }
        }

        protected override void OnEditValueChanged()
        {
            OnTextChanged(EventArgs.Empty);
            base.OnEditValueChanged();
        }
    }

    // A colour swatch; a click opens the colour dialog.
    public class ColorEdit : PopupBaseEdit
    {
        readonly Button m_Button = new Button { FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft };

        public ColorEdit()
        {
            SetInner(m_Button);
            base.EditValue = Color.Empty;
            // A click opens the standard Windows colour dialog, whereas the DevExpress ColorEdit
            // drops down its own colour palette under the editor.
            m_Button.Click += (s, e) =>
            {
                if (Properties.ReadOnly)
                    return;
                using (var dlg = new ColorDialog { Color = Color, FullOpen = true })
                    if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                        SetValueFromUser(Properties.StoreColorAsInteger ? dlg.Color.ToArgb() : dlg.Color);
            };
        }

        public RepositoryItemColorEdit Properties { get { return (RepositoryItemColorEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemColorEdit(); }

        public Color Color { get { return RepositoryItemColorEdit.ToColor(EditValue); } set { EditValue = Properties.StoreColorAsInteger ? value.ToArgb() : value; } }

        internal override void ShowValue()
        {
            m_Button.BackColor = Color.IsEmpty ? SystemColors.Window : Color.FromArgb(255, Color);
            m_Button.ForeColor = Color.GetBrightness() < 0.5f ? Color.White : Color.Black;
            m_Button.Text = GetDisplayText();
        }
    }

    public class PictureEdit : BaseEdit
    {
        readonly PictureBox m_Picture = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom };
        public PictureEdit() { SetInner(m_Picture); }
        public RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemPictureEdit(); }
        internal override void OnPropertiesChanged()
        {
            m_Picture.SizeMode = Properties.SizeMode == PictureSizeMode.Clip ? PictureBoxSizeMode.Normal : Properties.SizeMode == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Zoom;
            if (!Properties.Appearance.BackColor.IsEmpty)
                m_Picture.BackColor = Properties.Appearance.BackColor;
        }
        public Image Image { get { return EditValue as Image; } set { EditValue = value; } }
        internal override void ShowValue() { m_Picture.Image = EditValue as Image; }
    }

    // One radio button for each of Properties.Items, laid out in Properties.Columns columns.
    public class RadioGroup : BaseEdit
    {
        readonly TableLayoutPanel m_Table = new TableLayoutPanel();
        bool m_Showing;

        public RadioGroup()
        {
            SetInner(m_Table);
            Properties.Items.Changed += Rebuild;
        }

        public RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemRadioGroup(); }
        internal override void OnPropertiesChanged() { Rebuild(); }

        void Rebuild()
        {
            m_Table.SuspendLayout();
            m_Table.Controls.Clear();
            int n = Properties.Items.Count;
            int cols = Properties.Columns > 0 ? Properties.Columns : Math.Max(1, n);
            m_Table.ColumnCount = cols;
            m_Table.RowCount = Math.Max(1, (n + cols - 1) / cols);
            m_Table.ColumnStyles.Clear();
            for (int c = 0; c < cols; c++)
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / cols));
            for (int i = 0; i < n; i++)
            {
                RadioGroupItem item = Properties.Items[i];
                var rb = new RadioButton { Text = item.Description, Enabled = item.Enabled, AutoSize = true, Tag = i };
                item.Changed = () => rb.Enabled = item.Enabled;
                rb.CheckedChanged += (s, e) =>
                {
                    var r = (RadioButton)s;
                    if (!m_Showing && r.Checked)
                        SetValueFromUser(Properties.Items[(int)r.Tag].Value);
                };
                m_Table.Controls.Add(rb, i % cols, i / cols);
            }
            m_Table.ResumeLayout();
            ShowValue();
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try
            {
                int index = SelectedIndex;
                foreach (RadioButton rb in m_Table.Controls)
                    rb.Checked = (int)rb.Tag == index;
            }
            finally { m_Showing = false; }
        }

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOfValue(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null; }
        }

        protected override void OnEditValueChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            base.OnEditValueChanged();
        }

        public event EventHandler SelectedIndexChanged;
    }

    public class TrackBarControl : BaseEdit, ISupportInitialize
    {
        readonly TrackBar m_Track = new TrackBar { AutoSize = false };
        bool m_Showing;

        public TrackBarControl()
        {
            SetInner(m_Track);
            base.EditValue = 0;
            m_Track.ValueChanged += (s, e) => { if (!m_Showing) SetValueFromUser(m_Track.Value); };
        }

        public RepositoryItemTrackBar Properties { get { return (RepositoryItemTrackBar)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemTrackBar(); }

        internal override void OnPropertiesChanged()
        {
            m_Showing = true;
            try
            {
                m_Track.Minimum = Math.Min(Properties.Minimum, Properties.Maximum);
                m_Track.Maximum = Properties.Maximum;
                m_Track.TickStyle = Properties.TickStyle;
            }
            finally { m_Showing = false; }
            ShowValue();
        }

        internal override void ShowValue()
        {
            m_Showing = true;
            try { m_Track.Value = Math.Max(m_Track.Minimum, Math.Min(m_Track.Maximum, Value)); }
            finally { m_Showing = false; }
        }

        public int Value { get { try { return Convert.ToInt32(EditValue ?? 0); } catch (Exception) { return 0; } } set { EditValue = value; } }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { OnPropertiesChanged(); }
    }

    // a list bound to its data selects its first item, as the DevExpress list does (Mono's list clears the selection
    // again when the display member is set after the data)
    public class BaseListBoxControl : ListBox
    {
        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            SelectFirst();
        }

        protected override void OnDisplayMemberChanged(EventArgs e)
        {
            base.OnDisplayMemberChanged(e);
            SelectFirst();
        }

        void SelectFirst()
        {
            if (DataSource != null && SelectedIndex < 0 && Items.Count > 0)
                SelectedIndex = 0;
        }
    }

    public class ListBoxControl : BaseListBoxControl, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    // A text box whose button opens Properties.PopupControl under it.
    public class PopupContainerEdit : PopupBaseEdit
    {
        readonly Button m_Button = new Button { Dock = DockStyle.Right, Width = 22, Text = "\u25BE", FlatStyle = FlatStyle.Flat };
        readonly TextBox m_Box = new TextBox { ReadOnly = true };
        ToolStripDropDown m_DropDown;

        public PopupContainerEdit()
        {
            SetInner(m_Box);
            Controls.Add(m_Button);
            m_Button.Click += (s, e) => ShowPopup();
            Height = m_Box.PreferredHeight;
        }

        public RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)PropertiesBase; } }
        internal override RepositoryItem CreateProperties() { return new RepositoryItemPopupContainerEdit(); }

        void ShowPopup()
        {
            Control popup = Properties.PopupControl;
            if (popup == null)
                return;
            if (m_DropDown != null)
            {
                m_DropDown.Items.Clear();    // the popup control goes on to the new drop-down
                m_DropDown.Dispose();
            }
            m_DropDown = new PopupDropDown { AutoClose = true, Padding = Padding.Empty, Popup = popup };
            popup.Visible = true;
            // at least as wide as the editor, as DevExpress shows it
            var host = new ToolStripControlHost(popup) { AutoSize = false, Size = new Size(Math.Max(popup.Width, Width), popup.Height), Margin = Padding.Empty, Padding = Padding.Empty };
            m_DropDown.Items.Add(host);
            m_DropDown.Closed += (s, e) =>
            {
                CloseUp?.Invoke(this, new CloseUpEventArgs());
                Closed?.Invoke(this, new ClosedEventArgs());
            };
            m_DropDown.Show(this, new Point(0, Height));
            if (popup.AutoSize)    // an auto-sized control takes the size of its controls, as they are laid out once shown
                host.Size = popup.PreferredSize;
        }

        // Mono's drop-down takes Tab for its items: it goes round the popup control's controls, as in a form of its own
        class PopupDropDown : ToolStripDropDown
        {
            internal Control Popup;
            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & ~Keys.Shift) != Keys.Tab)
                    return base.ProcessDialogKey(keyData);
                Control focused = Popup;
                while (focused.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus) is Control inner)
                    focused = inner;
                return Popup.SelectNextControl(focused, keyData == Keys.Tab, true, true, true);
            }
        }

        internal override void ShowValue() { m_Box.Text = GetDisplayText(); }

        public override string Text { get { return m_Box == null ? base.Text : m_Box.Text; } set { if (m_Box == null) base.Text = value; else EditValue = value; } }

        // the drop-down goes with the editor (and the popup control it holds, made for this editor)
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_DropDown != null)
                m_DropDown.Dispose();
            base.Dispose(disposing);
        }

        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
    }
}
