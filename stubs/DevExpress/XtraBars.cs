// Stands in for DevExpress.XtraBars and DevExpress.XtraBars.Ribbon (DevExpress WinForms suite), built on
// System.Windows.Forms tool strips: bars become MenuStrip/ToolStrip/StatusStrip rows inside the BarDockControls,
// bar items become strip items, a click raises ItemClick with the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Each BarItem keeps the strip items made for its links and rewrites them when one of its
    /// settings changes. Bars, sub-menus, popup menus and the page header rebuild their strip items
    /// from their link lists through BarManager.FillItems. Bars are built once, after BarManager's
    /// EndInit, with the main menu first and then in DockRow and DockCol order. Sub-menus and
    /// drop-downs fill themselves each time they open, and item shortcuts are matched through the
    /// form's KeyDown with key preview on.
    /// </summary>
    public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8 }

    public class ItemClickEventArgs : EventArgs
    {
        internal ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        internal BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; }
        internal Guid Guid { get; }
        public override string ToString() { return Name; }
        // the category of the items that were given none
        internal static readonly BarManagerCategory DefaultCategory = new BarManagerCategory("(Default)", Guid.Empty);
    }

    public class BarManagerCategoryCollection : CollectionBase
    {
        public BarManagerCategory this[string name]
        {
            get
            {
                foreach (BarManagerCategory c in List)
                    if (c.Name == name)
                        return c;
                return null;
            }
        }
        public void AddRange(BarManagerCategory[] categories) { foreach (BarManagerCategory c in categories) List.Add(c); }
        internal BarManagerCategory ByGuid(Guid guid)
        {
            foreach (BarManagerCategory c in List)
                if (c.Guid == guid)
                    return c;
            return null;
        }
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public static BarShortcut Empty { get; } = new BarShortcut(Keys.None);
        internal Keys Key { get; }
        public override bool Equals(object obj) { return obj is BarShortcut s && s.Key == Key; }
        public override int GetHashCode() { return (int)Key; }
    }

    public class BarItemImageOptions
    {
        readonly BarItem m_Item;
        int m_ImageIndex = -1, m_DisabledImageIndex = -1;
        internal BarItemImageOptions(BarItem item) { m_Item = item; }
        public int ImageIndex { get { return m_ImageIndex; } set { m_ImageIndex = value; m_Item.UpdateViews(); } }
        public int DisabledImageIndex { get { return m_DisabledImageIndex; } set { m_DisabledImageIndex = value; m_Item.UpdateViews(); } }
    }

    public class BarItemAppearance
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
    }

    // A command shown by every link to it; keeps the strip items made for those links in step with its settings.
    public class BarItem : Component
    {
        string m_Caption = "";
        bool m_Enabled = true;
        BarItemVisibility m_Visibility;
        BarManagerCategory m_Category;
        Guid m_CategoryGuid;
        string m_Hint;
        internal readonly List<ToolStripItem> m_Views = new List<ToolStripItem>();
        internal BarManager m_Manager;

        public BarItem() { ImageOptions = new BarItemImageOptions(this); }

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public int Id { get; set; }
        public BarShortcut ItemShortcut { get; set; } = BarShortcut.Empty;
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarItemImageOptions ImageOptions { get; }
        public int ImageIndex { get { return ImageOptions.ImageIndex; } set { ImageOptions.ImageIndex = value; } }
        public int ImageIndexDisabled { get { return ImageOptions.DisabledImageIndex; } set { ImageOptions.DisabledImageIndex = value; } }
        public RibbonItemStyles RibbonStyle { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarManager Manager { get { return m_Manager; } }

        public string Caption { get { return m_Caption; } set { m_Caption = value ?? ""; UpdateViews(); } }
        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; UpdateViews(); } }
        public string Hint { get { return m_Hint; } set { m_Hint = value; UpdateViews(); } }
        public BarItemVisibility Visibility { get { return m_Visibility; } set { m_Visibility = value; UpdateViews(); } }
        public Guid CategoryGuid { get { return m_Category?.Guid ?? m_CategoryGuid; } set { m_CategoryGuid = value; m_Category = null; } }

        public BarManagerCategory Category
        {
            get { return m_Category ?? m_Manager?.Categories.ByGuid(m_CategoryGuid) ?? BarManagerCategory.DefaultCategory; }
            set { m_Category = value; }
        }

        public event ItemClickEventHandler ItemClick;

        public void PerformClick() { OnClick(null); }

        internal virtual void OnClick(BarItemLink link)
        {
            if (!m_Enabled)
                return;
            var e = new ItemClickEventArgs(this, link);
            ItemClick?.Invoke(this, e);
        }

        internal Image Glyph(bool enabled)
        {
            int index = !enabled && ImageOptions.DisabledImageIndex >= 0 ? ImageOptions.DisabledImageIndex : ImageOptions.ImageIndex;
            Image image = m_Manager?.ImageAt(index);
            return image != null && !IsBlank(image) ? image : null;
        }

        // a blank placeholder (one colour all over) shows nothing: the item is shown by its caption instead
        static bool IsBlank(Image image)
        {
            Bitmap bmp = image as Bitmap;
            if (bmp == null)
                return false;
            Color first = bmp.GetPixel(0, 0);
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, y).ToArgb() != first.ToArgb())
                        return false;
            return true;
        }

        // Makes the strip item for one link, in a menu (drop-down) or on a bar.
        internal virtual ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = inMenu ? new ToolStripMenuItem() : new ToolStripButton();
            view.Click += (s, e) => OnClick(link);
            return view;
        }

        internal ToolStripItem MakeView(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = CreateView(link, inMenu);
            view.Tag = this;
            view.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            m_Views.Add(view);
            view.Disposed += (s, e) => m_Views.Remove((ToolStripItem)s);
            UpdateView(view, inMenu);
            return view;
        }

        internal void UpdateViews()
        {
            foreach (ToolStripItem v in m_Views.ToArray())
                UpdateView(v, v.IsOnDropDown);
        }

        internal virtual void UpdateView(ToolStripItem view, bool inMenu)
        {
            view.Text = m_Caption;
            view.Enabled = m_Enabled;
            view.Available = m_Visibility != BarItemVisibility.Never && m_Visibility != BarItemVisibility.OnlyInCustomizing;
            view.ToolTipText = string.IsNullOrEmpty(m_Hint) ? m_Caption : m_Hint;
            view.Image = Glyph(m_Enabled);
            view.DisplayStyle = !inMenu && view.Image != null && (PaintStyle == BarItemPaintStyle.Standard || PaintStyle == BarItemPaintStyle.CaptionInMenu)
                ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            if (view is ToolStripMenuItem mi && ItemShortcut.Key != Keys.None)
                mi.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(ItemShortcut.Key);
        }
    }

    public class BarBaseButtonItem : BarItem
    {
        bool m_Down;
        public BarButtonStyle ButtonStyle { get; set; }
        public int GroupIndex { get; set; }
        public bool Down
        {
            get { return m_Down; }
            set
            {
                m_Down = value;
                if (value && GroupIndex != 0 && m_Manager != null)
                    foreach (BarItem i in m_Manager.Items)
                        if (i != this && i is BarBaseButtonItem b && b.GroupIndex == GroupIndex && b.Down)
                            b.Down = false;
                UpdateViews();
            }
        }

        internal override void OnClick(BarItemLink link)
        {
            if (Enabled && (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown))
                Down = GroupIndex != 0 || !Down;
            base.OnClick(link);
        }

        internal override void UpdateView(ToolStripItem view, bool inMenu)
        {
            base.UpdateView(view, inMenu);
            if (view is ToolStripButton b)
                b.Checked = m_Down;
            else if (view is ToolStripMenuItem m)
                m.Checked = m_Down;
        }
    }

    public class BarButtonItem : BarBaseButtonItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; manager?.Items.Add(this); }

        public bool ActAsDropDown { get; set; }
        public BorderStyles Border { get; set; }
        public PopupControl DropDownControl { get; set; }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            var menu = DropDownControl as PopupMenu;
            if (ButtonStyle != BarButtonStyle.DropDown || menu == null || inMenu)
                return base.CreateView(link, inMenu);
            ToolStripDropDownItem view;
            if (ActAsDropDown)
                view = new ToolStripDropDownButton();
            else
            {
                var split = new ToolStripSplitButton();
                split.ButtonClick += (s, e) => OnClick(link);
                view = split;
            }
            view.DropDownItems.Add(new ToolStripMenuItem());
            view.DropDownOpening += (s, e) => menu.Fill(view.DropDownItems);
            return view;
        }
    }

    public class BarCheckItem : BarBaseButtonItem
    {
        public BarCheckItem() { ButtonStyle = BarButtonStyle.Check; }
    }

    public class BarStaticItem : BarItem
    {
        public BarItemAppearance ItemAppearance { get; } = new BarItemAppearance();
        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            var label = new ToolStripLabel();
            AppearanceObject a = ItemAppearance.Normal;
            if (a.Options.UseFont)
                label.Font = a.Font;
            if (a.Options.UseForeColor)
                label.ForeColor = a.ForeColor;
            return label;
        }
    }

    // A progress bar editor for BarEditItem links whose Edit is a RepositoryItemProgressBar.
    internal class ProgressEdit : BaseEdit
    {
        readonly ProgressBar m_Bar = new ProgressBar();
        public ProgressEdit() { SetInner(m_Bar); }
        internal override void ShowValue()
        {
            int v = 0;
            try { v = Convert.ToInt32(EditValue ?? 0); } catch (Exception) { }
            m_Bar.Value = Math.Max(m_Bar.Minimum, Math.Min(m_Bar.Maximum, v));
        }
    }

    // Hosts an editor made from its repository item; EditValue is shared by all its links.
    public class BarEditItem : BarItem
    {
        object m_EditValue;
        RepositoryItem m_Edit;
        int m_EditWidth = 100;
        readonly List<BaseEdit> m_Editors = new List<BaseEdit>();

        /// <summary>
        /// Setting Edit here leaves the editors already made for existing links as they were.
        /// DevExpress updates the editor of each link when Edit changes.
        /// </summary>
        public RepositoryItem Edit { get { return m_Edit; } set { m_Edit = value; } }
        public int EditWidth { get { return m_EditWidth; } set { m_EditWidth = value; foreach (BaseEdit e in m_Editors) e.Width = value; } }

        public object EditValue
        {
            get { return m_EditValue; }
            set
            {
                if (Equals(m_EditValue, value))
                    return;
                m_EditValue = value;
                foreach (BaseEdit e in m_Editors)
                    e.EditValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        public void Refresh() { foreach (BaseEdit e in m_Editors) { e.ShowValue(); e.Invalidate(); } }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            BaseEdit editor = m_Edit is RepositoryItemProgressBar ? new ProgressEdit() : m_Edit?.CreateEditor() ?? new TextEdit();
            if (m_Edit != null && !(m_Edit is RepositoryItemProgressBar))
                editor.PropertiesBase = m_Edit;
            editor.Width = link?.Width > 0 ? link.Width : m_EditWidth;
            editor.LoadValue(m_EditValue);
            editor.EditValueChanged += (s, e) => EditValue = ((BaseEdit)s).EditValue;
            m_Editors.Add(editor);
            editor.Disposed += (s, e) => m_Editors.Remove((BaseEdit)s);
            editor.Height = 20;
            if (string.IsNullOrEmpty(Caption))
                return new ToolStripControlHost(editor) { AutoSize = false, Width = editor.Width, Height = 22 };
            var label = new Label { Text = Caption, AutoSize = true, Location = new Point(2, 3) };
            int lw = TextRenderer.MeasureText(Caption, label.Font).Width + 4;
            editor.Location = new Point(lw + 2, 1);
            var panel = new Panel { Size = new Size(lw + editor.Width + 4, 22) };
            panel.Controls.Add(label);
            panel.Controls.Add(editor);
            return new ToolStripControlHost(panel) { AutoSize = false, Size = panel.Size };
        }

        /// <summary>
        /// In this stub, a caption change after the view exists is not shown, and OnlyInCustomizing
        /// items stay visible. In DevExpress, the link follows the new caption and
        /// OnlyInCustomizing items are hidden outside customization.
        /// </summary>
        internal override void UpdateView(ToolStripItem view, bool inMenu)
        {
            view.Enabled = Enabled;
            view.Available = Visibility != BarItemVisibility.Never;
            view.ToolTipText = Hint;
        }
    }

    // The base of items that hold links to other items.
    public class BarCustomContainerItem : BarItem
    {
    }

    // A sub-menu: its links are (re)shown each time it opens, after GetItemData.
    public class BarSubItem : BarCustomContainerItem
    {
        public BarSubItem()
        {
            ItemLinks = new BarItemLinkCollection();
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public event EventHandler GetItemData;

        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return ItemLinks.Insert(beforeLink, item); }
        public void ClearLinks() { ItemLinks.Clear(); }

        internal override void OnClick(BarItemLink link) { }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem view = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton { ShowDropDownArrow = true };
            view.DropDownItems.Add(new ToolStripMenuItem());
            view.DropDownOpening += (s, e) =>
            {
                GetItemData?.Invoke(this, EventArgs.Empty);
                BarManager.FillItems(view.DropDownItems, ItemLinks, m_Manager, true);
            };
            return view;
        }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        internal int Width { get; set; }
        internal string UserCaption { get; set; }
    }

    public class BarItemLinkCollection : CollectionBase
    {
        internal event Action Changed;
        public BarItemLink this[int index] { get { return (BarItemLink)List[index]; } }
        public BarItemLink Add(BarItem item) { var link = new BarItemLink(item); List.Add(link); return link; }
        internal BarItemLink Insert(BarItemLink before, BarItem item)
        {
            var link = new BarItemLink(item);
            int i = before == null ? -1 : List.IndexOf(before);
            List.Insert(i < 0 ? Count : i, link);
            return link;
        }
        internal void AddLink(BarItemLink link) { List.Add(link); }
        protected override void OnClearComplete() { Changed?.Invoke(); }
        protected override void OnInsertComplete(int index, object value) { Changed?.Invoke(); }
        protected override void OnRemoveComplete(int index, object value) { Changed?.Invoke(); }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string customCaption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
        {
            Item = item; BeginGroup = beginGroup;
            if ((userDefines & BarLinkUserDefines.Width) != 0)
                Width = width;
            if ((userDefines & BarLinkUserDefines.Caption) != 0)
                Caption = customCaption;
        }
        internal BarItem Item { get; }
        internal bool BeginGroup { get; }
        internal int Width { get; }
        internal string Caption { get; }
    }

    // Designer form of a link list: each LinkPersistInfo becomes a link of the owner.
    public class LinksInfo : CollectionBase
    {
        readonly BarItemLinkCollection m_Links;
        internal LinksInfo(BarItemLinkCollection links) { m_Links = links; }
        public void AddRange(LinkPersistInfo[] infos)
        {
            foreach (LinkPersistInfo info in infos)
            {
                List.Add(info);
                m_Links.AddLink(new BarItemLink(info.Item) { BeginGroup = info.BeginGroup, Width = info.Width, UserCaption = info.Caption });
            }
        }
    }

    public class Bar
    {
        bool m_Visible = true;
        internal BarManager m_Manager;
        internal ToolStrip m_Strip;

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection();
            LinksPersistInfo = new LinksInfo(ItemLinks);
            ItemLinks.Changed += () => { if (m_Strip != null) Fill(); };
        }

        internal BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public string BarName { get; set; } = "";
        public string Text { get; set; } = "";
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
        public bool Visible { get { return m_Visible; } set { m_Visible = value; if (m_Strip != null) m_Strip.Visible = value; } }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }

        internal void Fill()
        {
            m_Strip.SuspendLayout();
            foreach (ToolStripItem old in new ArrayList(m_Strip.Items))
                old.Dispose();
            m_Strip.Items.Clear();
            BarManager.FillItems(m_Strip.Items, ItemLinks, m_Manager, m_Strip is MenuStrip);
            m_Strip.ResumeLayout();
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawBorder { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool MultiLine { get; set; }
        public bool RotateWhenVertical { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bars : CollectionBase
    {
        readonly BarManager m_Manager;
        internal Bars(BarManager manager) { m_Manager = manager; }
        public Bar this[int index] { get { return (Bar)List[index]; } }
        public Bar this[string name]
        {
            get
            {
                foreach (Bar b in List)
                    if (b.BarName == name)
                        return b;
                return null;
            }
        }
        public void AddRange(Bar[] bars) { foreach (Bar b in bars) { b.m_Manager = m_Manager; List.Add(b); } }
    }

    public class BarItems : CollectionBase
    {
        readonly BarManager m_Manager;
        internal BarItems(BarManager manager) { m_Manager = manager; }
        public BarItem this[int index] { get { return (BarItem)List[index]; } }
        public BarItem this[string name]
        {
            get
            {
                foreach (BarItem i in List)
                    if (i.Name == name)
                        return i;
                return null;
            }
        }
        public int Add(BarItem item) { item.m_Manager = m_Manager; return List.Contains(item) ? List.IndexOf(item) : List.Add(item); }
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
    }

    public class BarDockControlCollection : CollectionBase
    {
        readonly BarManager m_Manager;
        internal BarDockControlCollection(BarManager manager) { m_Manager = manager; }
        public BarDockControl this[int index] { get { return (BarDockControl)List[index]; } }
        public int Add(BarDockControl control) { control.Manager = m_Manager; return List.Add(control); }
    }

    // The strip area on one side of the form (or a stand-alone place) where the manager's bars are shown.
    public class BarDockControl : Control
    {
        public BarDockControl() { TabStop = false; }
        public BarManager Manager { get; set; }

        internal void AddStrip(ToolStrip strip)
        {
            strip.Dock = Dock == DockStyle.Bottom ? DockStyle.Bottom : Dock == DockStyle.Left ? DockStyle.Left : Dock == DockStyle.Right ? DockStyle.Right : DockStyle.Top;
            strip.VisibleChanged += (s, e) => FitToStrips();
            strip.SizeChanged += (s, e) => FitToStrips();
            Controls.Add(strip);
            strip.BringToFront();
            FitToStrips();
        }

        // the strips count as visible only once the form is shown: they are fitted then
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            FitToStrips();
        }

        void FitToStrips()
        {
            if (!Visible)
                return;
            int size = 0;
            foreach (Control c in Controls)
                if (c.Visible)
                    size += Dock == DockStyle.Left || Dock == DockStyle.Right ? c.Width : c.Height;
            if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                Width = size;
            else if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
                Height = size;
        }
    }

    public class StandaloneBarDockControl : BarDockControl
    {
        public StandaloneBarDockControl() { Dock = DockStyle.Top; }
    }

    public class PopupControl : Component
    {
    }

    public class PopupMenuBase : PopupControl
    {
    }

    // A context menu built from its links each time it is shown.
    public class PopupMenu : PopupMenuBase, ISupportInitialize
    {
        ContextMenuStrip m_Strip;

        public PopupMenu() { ItemLinks = new BarItemLinkCollection(); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }

        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public bool Visible { get { return m_Strip != null && m_Strip.Visible; } }
        public event CancelEventHandler BeforePopup;

        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }

        internal void Fill(ToolStripItemCollection items) { BarManager.FillItems(items, ItemLinks, Manager, true); }

        public void ShowPopup(Point screenPoint)
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel)
                return;
            HidePopup();
            m_Strip = new ContextMenuStrip();
            Fill(m_Strip.Items);
            if (m_Strip.Items.Count > 0)
                m_Strip.Show(screenPoint);
        }

        public void HidePopup() { m_Strip?.Close(); }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    // Holds the bars, items and categories of a form and builds their strips when initialisation ends.
    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        readonly Dictionary<Control, PopupMenuBase> m_ContextMenus = new Dictionary<Control, PopupMenuBase>();
        bool m_Built;

        public BarManager() { Bars = new Bars(this); Items = new BarItems(this); DockControls = new BarDockControlCollection(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        /// <summary>
        /// These customization switches are only stored in this stub and change nothing. In
        /// DevExpress they allow or forbid customizing bars and items at runtime.
        /// </summary>
        public bool AllowCustomization { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool AllowShowToolbarsPopup { get; set; }
        public Bars Bars { get; }
        public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
        public BarDockControlCollection DockControls { get; }
        public Control Form { get; set; }
        public object Images { get; set; } = new ImageList();
        public BarItems Items { get; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ToolTipController ToolTipController { get; set; }

        internal Image ImageAt(int index)
        {
            if (index < 0)
                return null;
            if (Images is ImageList il && index < il.Images.Count)
                return il.Images[index];
            if (Images is ImageCollection ic && index < ic.Images.Count)
                return ic.Images[index];
            return null;
        }

        public void SetPopupContextMenu(Control control, PopupMenuBase menu)
        {
            if (control == null)
                return;
            if (!m_ContextMenus.ContainsKey(control))
                HookRightClick(control, control);
            m_ContextMenus[control] = menu;
        }

        // a right click on the control or on a child of it without a menu of its own (the context menu message goes up
        // to the parents on Windows) shows the control's menu
        void HookRightClick(Control control, Control clicked)
        {
            clicked.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right && m_ContextMenus.TryGetValue(control, out PopupMenuBase m))
                    (m as PopupMenu)?.ShowPopup(clicked.PointToScreen(e.Location));
            };
            foreach (Control child in clicked.Controls)
                if (child.ContextMenuStrip == null)
                    HookRightClick(control, child);
        }

        public PopupMenuBase GetPopupContextMenu(Control control)
        {
            return control != null && m_ContextMenus.TryGetValue(control, out PopupMenuBase m) ? m : null;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Build(); }

        internal void Build()
        {
            if (m_Built)
                return;
            m_Built = true;
            if (Form is Form form)
            {
                form.KeyPreview = true;
                form.KeyDown += Form_KeyDown;
            }
            var bars = new List<Bar>();
            foreach (Bar b in Bars)
                bars.Add(b);
            bars.Sort((a, b) => a == MainMenu ? (b == MainMenu ? 0 : -1) : b == MainMenu ? 1 : a.DockRow != b.DockRow ? a.DockRow.CompareTo(b.DockRow) : a.DockCol.CompareTo(b.DockCol));
            foreach (Bar bar in bars)
            {
                // Every plain bar here hides its grip and wraps its items, whatever
                // OptionsBar.DrawDragBorder and MultiLine say. In DevExpress those options decide
                // whether the drag border is drawn and whether the bar wraps.
                ToolStrip strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip { SizingGrip = false } : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
                strip.Text = bar.Text;
                strip.Visible = bar.Visible;
                if (!(strip is StatusStrip))
                    strip.ShowItemToolTips = true;
                bar.m_Strip = strip;
                bar.Fill();
                BarDockControl place = bar.DockStyle == BarDockStyle.Standalone ? bar.StandaloneBarDockControl : DockControlFor(bar.DockStyle);
                if (place != null)
                    place.AddStrip(strip);
                else if (Form != null)
                {
                    strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
                    Form.Controls.Add(strip);
                }
            }
        }

        // The shortcuts of the items, as the form receives the keys.
        void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || e.KeyData == Keys.None)
                return;
            foreach (BarItem item in Items)
                if (item.ItemShortcut.Key == e.KeyData && item.Enabled && item.Visibility != BarItemVisibility.Never)
                {
                    e.Handled = true;
                    item.PerformClick();
                    return;
                }
        }

        BarDockControl DockControlFor(BarDockStyle style)
        {
            DockStyle want = style == BarDockStyle.Bottom ? DockStyle.Bottom : style == BarDockStyle.Left ? DockStyle.Left : style == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
            foreach (BarDockControl c in DockControls)
                if (!(c is StandaloneBarDockControl) && c.Dock == want)
                    return c;
            return null;
        }

        // Puts one strip item for each link into items, with separators for BeginGroup.
        internal static void FillItems(ToolStripItemCollection items, BarItemLinkCollection links, BarManager manager, bool inMenu)
        {
            foreach (ToolStripItem old in new ArrayList(items))
                old.Dispose();
            items.Clear();
            foreach (BarItemLink link in links)
            {
                if (link.Item.m_Manager == null && manager != null)
                    link.Item.m_Manager = manager;
                if (link.BeginGroup && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                ToolStripItem view = link.Item.MakeView(link, inMenu);
                if (link.UserCaption != null)
                    view.Text = link.UserCaption;
                items.Add(view);
            }
            if (inMenu && items.Count == 0)
                items.Add(new ToolStripMenuItem("") { Enabled = false });
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

    public class RibbonPageGroup : Component
    {
        bool m_Visible = true;
        internal RibbonControl m_Ribbon;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public bool Visible { get { return m_Visible; } set { if (m_Visible == value) return; m_Visible = value; m_Ribbon?.Build(); } }
    }

    public class RibbonPageGroupCollection : CollectionBase
    {
        readonly RibbonPage m_Page;
        internal RibbonPageGroupCollection(RibbonPage page) { m_Page = page; }
        public RibbonPageGroup this[int index] { get { return (RibbonPageGroup)List[index]; } }
        public void AddRange(RibbonPageGroup[] groups) { foreach (RibbonPageGroup g in groups) { g.m_Ribbon = m_Page.m_Ribbon; List.Add(g); } }
    }

    public class RibbonPage : Component
    {
        bool m_Visible = true;
        internal RibbonControl m_Ribbon;
        public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
        public RibbonPageGroupCollection Groups { get; }
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public bool Visible { get { return m_Visible; } set { if (m_Visible == value) return; m_Visible = value; m_Ribbon?.Build(); } }
    }

    public class RibbonPageCollection : CollectionBase
    {
        readonly RibbonControl m_Ribbon;
        internal RibbonPageCollection(RibbonControl ribbon) { m_Ribbon = ribbon; }
        public RibbonPage this[int index] { get { return (RibbonPage)List[index]; } }
        public void AddRange(RibbonPage[] pages)
        {
            foreach (RibbonPage p in pages)
            {
                p.m_Ribbon = m_Ribbon;
                foreach (RibbonPageGroup g in p.Groups)
                    g.m_Ribbon = m_Ribbon;
                List.Add(p);
            }
        }
    }

    public class RibbonBarManager : BarManager
    {
        internal RibbonBarManager(RibbonControl ribbon) { Form = ribbon; }
    }

    // The ribbon: a tab for each visible page, holding a tool strip with the items of its visible groups; the page
    // header items stand at the right of the tabs' row.
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly TabControl m_Tabs = new TabControl { Dock = DockStyle.Fill };
        readonly ToolStrip m_Header = new ToolStrip { Dock = DockStyle.None, AutoSize = false, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
        bool m_Initialized;

        public RibbonControl()
        {
            Manager = new RibbonBarManager(this);
            Pages = new RibbonPageCollection(this);
            Dock = DockStyle.Top;
            Height = 100;
            Controls.Add(m_Tabs);
            Controls.Add(m_Header);
            m_Header.BringToFront();
            m_Header.Layout += (s, e) => PlaceHeader();
            Resize += (s, e) => PlaceHeader();
        }

        // the header items' strip as wide as they are, at the right
        void PlaceHeader()
        {
            Size size = m_Header.GetPreferredSize(Size.Empty);
            m_Header.SetBounds(Math.Max(0, ClientSize.Width - size.Width), 0, size.Width, size.Height);
        }

        public RibbonBarManager Manager { get; }
        public BarItems Items { get { return Manager.Items; } }
        public BarManagerCategoryCollection Categories { get { return Manager.Categories; } }
        public BarItemLinkCollection CaptionBarItemLinks { get; } = new BarItemLinkCollection();
        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection();
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
        public BarItem SearchEditItem { get; } = new BarButtonItem();
        public int MaxItemId { get; set; }
        public RibbonPageCollection Pages { get; }
        /// <summary>
        /// ShowApplicationButton and ToolbarLocation are only stored, and CaptionBarItemLinks are
        /// never shown by this stub. DevExpress uses them to show the application button, place the
        /// quick access toolbar and show caption bar items.
        /// </summary>
        public DefaultBoolean ShowApplicationButton { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }

        // (nothing to show once the ribbon is disposed with its form)
        internal void Build()
        {
            if (!m_Initialized || IsDisposed)
                return;
            m_Tabs.TabPages.Clear();
            BarManager.FillItems(m_Header.Items, PageHeaderItemLinks, Manager, false);
            foreach (RibbonPage page in Pages)
            {
                if (!page.Visible)
                    continue;
                // Each item here is drawn with a 32-pixel image above its text, whatever its
                // RibbonStyle, and groups are split by plain separators without their Text. In
                // DevExpress, RibbonStyle chooses large or small items, and each group shows its
                // caption.
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(32, 32) };
                foreach (RibbonPageGroup group in page.Groups)
                {
                    if (!group.Visible)
                        continue;
                    if (strip.Items.Count > 0)
                        strip.Items.Add(new ToolStripSeparator());
                    foreach (BarItemLink link in group.ItemLinks)
                    {
                        if (link.Item.m_Manager == null)
                            link.Item.m_Manager = Manager;
                        ToolStripItem view = link.Item.MakeView(link, false);
                        view.TextImageRelation = TextImageRelation.ImageAboveText;
                        strip.Items.Add(view);
                    }
                }
                var tab = new TabPage(page.Text);
                tab.Controls.Add(strip);
                m_Tabs.TabPages.Add(tab);
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { m_Initialized = true; Build(); }
    }
}
