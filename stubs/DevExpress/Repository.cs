// Stands in for DevExpress.XtraEditors.Repository, DevExpress.XtraEditors.Controls and DevExpress.XtraRichEdit.Design (DevExpress WinForms suite): the editor settings ("repository items") shared by
// stand-alone editors and by the cells of TreeList, GridView and PropertyGridControl, which edit through them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Undo, Redo, Delete, Search, Clear, SpinUp, SpinDown, SpinLeft, SpinRight, Ellipsis, DropDown, Combo }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum ColorText { Native, Integer, Hex }
    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }
    public enum CameraMenuItemVisibility { Auto, Always, Never }
    public enum ProgressViewStyle { Solid, Broken }
    public enum ShowDropDown { SingleClick, DoubleClick, Never }
    public enum StringId { FileFilterAllPictures }

    public class EditorButtonImageOptions
    {
    }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions, KeyShortcut shortcut,
            SerializableAppearanceObject appearance, SerializableAppearanceObject appearanceHovered, SerializableAppearanceObject appearancePressed, SerializableAppearanceObject appearanceDisabled,
            string toolTip, object tag, object superTip, ToolTipAnchor toolTipAnchor)
        {
            // Only kind, caption, visibility and tag are kept; width, enabled state, left
            // placement, image, shortcut, appearances and tooltips are dropped, where DevExpress
            // applies them to the button. The next constructor drops its extra arguments the same
            // way.
            Kind = kind; Caption = caption ?? ""; Visible = visible; Tag = tag;
        }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image, KeyShortcut shortcut,
            SerializableAppearanceObject appearance, string toolTip, object tag, object superTip, bool enableImageTransparency)
        {
            Kind = kind; Caption = caption ?? ""; Visible = visible; Tag = tag;
        }

        /// <summary>
        /// Kind, Caption and Visible cannot be read or set from outside here; in DevExpress they
        /// are public properties with setters.
        /// </summary>
        internal ButtonPredefines Kind { get; }
        internal string Caption { get; } = "";
        internal bool Visible { get; } = true;
        public object Tag { get; set; }
    }

    public class EditorButtonCollection : CollectionBase
    {
        public EditorButton this[int index] { get { return (EditorButton)List[index]; } }
        public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) List.Add(b); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        internal ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        internal CustomDisplayTextEventArgs(object value, string text) { Value = value; DisplayText = text; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        internal ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        /// <summary>
        /// Internal here, so handlers cannot read the old value; DevExpress makes OldValue public.
        /// </summary>
        internal object OldValue { get; }
        public object NewValue { get; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class BaseContainerValidateEditorEventArgs : CancelEventArgs
    {
        internal BaseContainerValidateEditorEventArgs(object value) { Value = value; }
        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        /// <summary>
        /// Internal here, so a handler cannot set the error text it reports; in DevExpress
        /// ErrorText is public and settable.
        /// </summary>
        internal string ErrorText { get; set; }
    }
    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

    public class InvalidValueExceptionEventArgs : EventArgs
    {
        internal InvalidValueExceptionEventArgs(string errorText) { ErrorText = errorText; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
        public string WindowCaption { get; set; } = "Error";
    }
    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

    public class CloseUpEventArgs : EventArgs { }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);
    public class ClosedEventArgs : EventArgs { }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
        public string Description { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// Internal and read-only here; in DevExpress ImageIndex is a public property that can be
        /// changed after construction.
        /// </summary>
        internal int ImageIndex { get; }
        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : CollectionBase
    {
        // the editor shows its value again as items come and go (a value set before the items shows once they hold it)
        internal event Action Changed;
        protected override void OnClearComplete() { Changed?.Invoke(); }
        protected override void OnInsertComplete(int index, object value) { Changed?.Invoke(); }
        public ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)List[index]; } }
        public int Add(ImageComboBoxItem item) { return List.Add(item); }
        public void AddRange(ImageComboBoxItem[] items) { foreach (ImageComboBoxItem i in items) List.Add(i); }
    }

    public class ComboBoxItemCollection : CollectionBase
    {
        public object this[int index] { get { return List[index]; } set { List[index] = value; } }
        public int Add(object item) { return List.Add(item); }
        public void AddRange(object[] items) { foreach (object i in items) List.Add(i); }
        public int IndexOf(object item) { return List.IndexOf(item); }
    }

    public class RadioGroupItem
    {
        bool m_Enabled = true;
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        /// <summary>
        /// The tag is dropped in this stub, and Value and Description below are internal;
        /// DevExpress keeps the tag on the item and exposes all three publicly.
        /// </summary>
        public RadioGroupItem(object value, string description, bool enabled, object tag) : this(value, description) { m_Enabled = enabled; }
        internal object Value { get; }
        internal string Description { get; set; }
        internal Action Changed;
        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; Changed?.Invoke(); } }
    }

    public class RadioGroupItemCollection : CollectionBase
    {
        internal event Action Changed;
        public RadioGroupItem this[int index] { get { return (RadioGroupItem)List[index]; } }
        public void AddRange(RadioGroupItem[] items) { foreach (RadioGroupItem i in items) List.Add(i); }
        protected override void OnClearComplete() { Changed?.Invoke(); }
        protected override void OnInsertComplete(int index, object value) { Changed?.Invoke(); }
        protected override void OnRemoveComplete(int index, object value) { Changed?.Invoke(); }

        internal int IndexOfValue(object value)
        {
            for (int i = 0; i < Count; i++)
                if (RepositoryItem.SameValue(this[i].Value, value))
                    return i;
            return -1;
        }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName) : this(fieldName, fieldName) { }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        /// <summary>
        /// FieldName and Caption are internal and read-only here; DevExpress exposes them as public
        /// properties.
        /// </summary>
        internal string FieldName { get; }
        internal string Caption { get; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
    }

    public class LookUpColumnInfoCollection : CollectionBase
    {
        public LookUpColumnInfo this[int index] { get { return (LookUpColumnInfo)List[index]; } }
        public int Add(LookUpColumnInfo column) { return List.Add(column); }
        public void AddRange(LookUpColumnInfo[] columns) { foreach (LookUpColumnInfo c in columns) List.Add(c); }
    }

    public class Localizer
    {
        public static Localizer Active { get; } = new Localizer();
        public string GetLocalizedString(StringId id)
        {
            return "All Pictures (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff";
        }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; } = "";
        public bool ShowPlaceHolders { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class TrackBarLabel
    {
        public string Label { get; set; }
        public int Value { get; set; }
    }

    public class TrackBarLabelCollection : CollectionBase
    {
        public void AddRange(TrackBarLabel[] labels) { foreach (TrackBarLabel l in labels) List.Add(l); }
    }

    // Settings of one kind of editor; also knows how to show a value as text and how to make an editor for a cell.
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool m_ReadOnly;
        internal BaseEdit Owner;

        public string Name { get; set; }
        public bool AllowFocused { get; set; } = true;
        public string NullText { get; set; } = "";
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; Owner?.OnPropertiesChanged(); } }

        public event ChangingEventHandler EditValueChanging;
        internal event EventHandler EditValueChangedCore;

        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); }
        internal void RaiseEditValueChanged(object sender) { EditValueChangedCore?.Invoke(sender, EventArgs.Empty); }

        internal virtual BaseEdit CreateEditor() { return new TextEdit(); }

        internal string GetDisplayText(object value) { return GetDisplayText(value, Owner); }
        internal virtual string GetDisplayText(object value, object sender)
        {
            return value == null || value is DBNull ? NullText ?? "" : Convert.ToString(value);
        }

        // Compares values of editors and data rows, letting 1, (short)1 and 1L be equal.
        internal static bool SameValue(object a, object b)
        {
            if (Equals(a, b))
                return true;
            if (a == null || b == null || a is DBNull || b is DBNull || a is string || b is string || a is bool || b is bool)
                return false;
            if (a is IConvertible && b is IConvertible)
            {
                try { return Convert.ToDecimal(a) == Convert.ToDecimal(b); }
                catch (Exception) { return false; }
            }
            return false;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Owner?.OnPropertiesChanged(); }
    }

    public class RepositoryItemCollection : CollectionBase
    {
        public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
        public int Add(RepositoryItem item) { return List.Add(item); }
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) List.Add(i); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        internal TextEditStyles TextEditStyleOf = TextEditStyles.Standard;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public MaskProperties Mask { get; } = new MaskProperties();
        public int MaxLength { get; set; }
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler EditValueChanged { add { EditValueChangedCore += value; } remove { EditValueChangedCore -= value; } }

        internal override BaseEdit CreateEditor() { return new TextEdit(); }

        internal override string GetDisplayText(object value, object sender)
        {
            string text = base.GetDisplayText(value, sender);
            if (value is IFormattable f && DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(DisplayFormat.FormatString))
            {
                string fmt = DisplayFormat.FormatString;
                text = fmt.Contains("{0") ? string.Format(fmt, value) : f.ToString(fmt, null);
            }
            if (CustomDisplayText == null)
                return text;
            var e = new CustomDisplayTextEventArgs(value, text);
            CustomDisplayText(sender ?? this, e);
            return e.DisplayText;
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        internal override BaseEdit CreateEditor() { return new MemoEdit(); }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return TextEditStyleOf; } set { TextEditStyleOf = value; Owner?.OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }
        internal override BaseEdit CreateEditor() { return new ButtonEdit(); }
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public BorderStyles BorderStyle { get; set; }
        internal override BaseEdit CreateEditor() { return new HyperLinkEdit(); }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
        public bool PopupSizeable { get; set; }
        internal override BaseEdit CreateEditor() { return new PopupContainerEdit(); }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        bool m_Enabled = true;
        public RepositoryItemComboBox() { TextEditStyleOf = TextEditStyles.Standard; }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
        public bool Sorted { get; set; }
        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; Owner?.OnPropertiesChanged(); } }
        internal override BaseEdit CreateEditor() { return new ComboBoxEdit(); }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public RepositoryItemImageComboBox() { TextEditStyleOf = TextEditStyles.DisableTextEditor; Items.Changed += () => Owner?.ShowValue(); }
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public HorzAlignment GlyphAlignment { get; set; }
        internal override BaseEdit CreateEditor() { return new ImageComboBoxEdit(); }

        internal override string GetDisplayText(object value, object sender)
        {
            foreach (ImageComboBoxItem item in Items)
                if (SameValue(item.Value, value))
                    return item.Description;
            return base.GetDisplayText(value, sender);
        }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public DefaultBoolean AllowNullInput { get; set; }
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        object m_DataSource;
        string m_DisplayMember = "", m_ValueMember = "";
        // the editor shows its value again as its list or members change (a value set before the list shows once it holds it)
        public object DataSource { get { return m_DataSource; } set { m_DataSource = value; Owner?.OnPropertiesChanged(); } }
        public string DisplayMember { get { return m_DisplayMember; } set { m_DisplayMember = value; Owner?.OnPropertiesChanged(); } }
        public string ValueMember { get { return m_ValueMember; } set { m_ValueMember = value; Owner?.OnPropertiesChanged(); } }
        public string KeyMember { get; set; } = "";
        public int DropDownRows { get; set; } = 7;
        public Size PopupFormMinSize { get; set; }
        public bool ShowFooter { get; set; } = true;
        public bool ShowHeader { get; set; } = true;
        public int SortColumnIndex { get; set; }
        internal override BaseEdit CreateEditor() { return new LookUpEdit(); }

        internal IList Rows()
        {
            return DataSource == null ? new object[0] : ListBindingHelper.GetList(DataSource) as IList ?? new object[0];
        }

        static object Field(object row, string member)
        {
            if (string.IsNullOrEmpty(member))
                return row;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row)[member];
            return pd == null ? row : pd.GetValue(row);
        }

        internal object ValueOf(object row) { return Field(row, ValueMember); }
        internal string TextOf(object row)
        {
            string member = string.IsNullOrEmpty(DisplayMember) && Columns.Count > 0 ? Columns[0].FieldName : DisplayMember;
            return Convert.ToString(Field(row, member));
        }

        internal int IndexOf(object value)
        {
            IList rows = Rows();
            for (int i = 0; i < rows.Count; i++)
                if (SameValue(ValueOf(rows[i]), value))
                    return i;
            return -1;
        }

        internal override string GetDisplayText(object value, object sender)
        {
            int i = IndexOf(value);
            return i < 0 ? NullText ?? "" : TextOf(Rows()[i]);
        }
    }

    public class RepositoryItemBaseSpinEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemSpinEdit : RepositoryItemBaseSpinEdit
    {
        public bool IsFloatValue { get; set; } = true;
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        internal override BaseEdit CreateEditor() { return new SpinEdit(); }

        // Decimal places from the edit mask ("n2", "f3", "0.000"), two by default.
        internal int Decimals
        {
            get
            {
                string m = Mask.EditMask ?? "";
                if (m.Length > 1 && "nNfF".IndexOf(m[0]) >= 0 && int.TryParse(m.Substring(1), out int d))
                    return d;
                int dot = m.IndexOf('.');
                return dot >= 0 ? m.Length - dot - 1 : 2;
            }
        }
    }

    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public HorzAlignment ColorAlignment { get; set; }
        public ColorText ColorText { get; set; }
        public ShowDropDown ShowDropDown { get; set; }
        public bool StoreColorAsInteger { get; set; }
        internal override BaseEdit CreateEditor() { return new ColorEdit(); }

        internal static Color ToColor(object value)
        {
            if (value is Color c)
                return c;
            if (value == null || value is DBNull)
                return Color.Empty;
            try { return Color.FromArgb(Convert.ToInt32(value)); }
            catch (Exception) { return Color.Empty; }
        }

        internal override string GetDisplayText(object value, object sender)
        {
            Color c = ToColor(value);
            string text = c.IsEmpty ? NullText ?? "" : ColorText == ColorText.Hex ? "#" + c.ToArgb().ToString("X8") : ColorText == ColorText.Integer ? c.ToArgb().ToString() : c.IsNamedColor ? c.Name : c.R + "," + c.G + "," + c.B;
            return base.GetDisplayText(text, sender);
        }
    }

    public class RepositoryItemColorPickEdit : RepositoryItemColorEdit
    {
        public Color AutomaticColor { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public bool AutoWidth { get; set; }
        string m_Caption = "";
        public string Caption { get { return m_Caption; } set { m_Caption = value ?? ""; Owner?.OnPropertiesChanged(); } }
        public string DisplayValueChecked { get; set; }
        public string DisplayValueGrayed { get; set; }
        public string DisplayValueUnchecked { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public event EventHandler CheckedChanged;
        public event EventHandler EditValueChanged { add { EditValueChangedCore += value; } remove { EditValueChangedCore -= value; } }
        internal void RaiseCheckedChanged(object sender) { CheckedChanged?.Invoke(sender, EventArgs.Empty); }
        internal override BaseEdit CreateEditor() { return new CheckEdit(); }

        internal bool IsChecked(object value)
        {
            if (value is bool b && !(ValueChecked is bool) && SameValue(ValueChecked, b ? 1 : 0))
                return true;
            return SameValue(value, ValueChecked) || (value is bool v && v && ValueChecked is bool);
        }

        internal object ValueOf(bool check) { return check ? ValueChecked : ValueUnchecked; }

        internal override string GetDisplayText(object value, object sender)
        {
            bool c = IsChecked(value);
            return (c ? DisplayValueChecked : DisplayValueUnchecked) ?? (c ? "Checked" : "Unchecked");
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public ContentAlignment PictureAlignment { get; set; }
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
        public bool ShowMenu { get; set; }
        public bool ShowScrollBars { get; set; }
        public PictureSizeMode SizeMode { get; set; }
        public double ZoomAccelerationFactor { get; set; }
        internal override BaseEdit CreateEditor() { return new PictureEdit(); }
        internal override string GetDisplayText(object value, object sender) { return ""; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public int Columns { get; set; }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        internal override BaseEdit CreateEditor() { return new RadioGroup(); }
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        public bool AutoSize { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject LabelAppearance { get; } = new AppearanceObject();
        public TrackBarLabelCollection Labels { get; } = new TrackBarLabelCollection();
        public int Maximum { get; set; } = 10;
        public int Minimum { get; set; }
        public bool ShowLabels { get; set; }
        public bool ShowValueToolTip { get; set; }
        public TickStyle TickStyle { get; set; } = TickStyle.BottomRight;
        internal override BaseEdit CreateEditor() { return new TrackBarControl(); }
    }

    public class RepositoryItemZoomTrackBar : RepositoryItemTrackBar
    {
        public int Middle { get; set; }
    }

    /// <summary>
    /// Without a CreateEditor of its own it gets a TextEdit from the base class; DevExpress edits
    /// this item with a ProgressBarControl that draws a bar.
    /// </summary>
    public class RepositoryItemProgressBar : RepositoryItem
    {
        public Color EndColor { get; set; }
        public Color StartColor { get; set; }
        public ProgressViewStyle ProgressViewStyle { get; set; }
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    // A picker of paragraph alignments.
    public class RepositoryItemAlignment : RepositoryItemImageComboBox
    {
        public RepositoryItemAlignment()
        {
            Items.AddRange(new[] { new ImageComboBoxItem("Left", 0, -1), new ImageComboBoxItem("Center", 1, -1), new ImageComboBoxItem("Right", 2, -1), new ImageComboBoxItem("Justify", 3, -1) });
        }
        public bool HasArabic { get; set; }
        public bool HasDistribute { get; set; }
        public bool HasThaiDistribute { get; set; }
    }
}
