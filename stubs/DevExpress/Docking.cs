// Stands in for DevExpress.XtraBars.Docking (DevExpress WinForms suite), built on System.Windows.Forms: dock panels
// docked to a side of the form (or floating in a small form), with a caption bar, a close button, a size grip, and
// tab containers made by DockAsTab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    public enum DockVisibility { Visible, Hidden, AutoHide }
    public enum DockManagerStringId { FloatMenuItem, DockMenuItem, HideMenuItem }

    public class DockPanelEventArgs : EventArgs
    {
        internal DockPanelEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }
    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

    public class DockPanelCancelEventArgs : DockPanelEventArgs
    {
        internal DockPanelCancelEventArgs(DockPanel panel) : base(panel) { }
        public bool Cancel { get; set; }
    }
    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

    public class EndDockingEventArgs : DockPanelEventArgs
    {
        internal EndDockingEventArgs(DockPanel panel) : base(panel) { }
    }
    public delegate void EndDockingEventHandler(object sender, EndDockingEventArgs e);

    public class EndSizingEventArgs : DockPanelEventArgs
    {
        internal EndSizingEventArgs(DockPanel panel) : base(panel) { }
    }
    public delegate void EndSizingEventHandler(object sender, EndSizingEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        internal PopupMenuShowingEventArgs(DXPopupMenu menu) { Menu = menu; }
        public DXPopupMenu Menu { get; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class DockManagerLocalizer
    {
        public virtual string GetLocalizedString(DockManagerStringId id)
        {
            return id == DockManagerStringId.FloatMenuItem ? "Float" : id == DockManagerStringId.DockMenuItem ? "Dock" : "Hide";
        }
    }

    /// <summary>
    /// Adds nothing, so it gives the fixed English texts above; the DevExpress class reads its
    /// texts from resources, so they can be localized.
    /// </summary>
    public class DockManagerResXLocalizer : DockManagerLocalizer
    {
    }

    public class DockPanelOptions
    {
        readonly DockPanel m_Panel;
        bool m_ShowCloseButton = true;
        internal DockPanelOptions(DockPanel panel) { m_Panel = panel; }
        public bool AllowFloating { get; set; } = true;
        /// <summary>
        /// Stored only: no auto-hide button exists in this stub, whereas DevExpress shows one in
        /// the panel's caption when this is true.
        /// </summary>
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowCloseButton { get { return m_ShowCloseButton; } set { m_ShowCloseButton = value; m_Panel.UpdateHeader(); } }
    }

    public class DockPanelCollection : IEnumerable
    {
        internal readonly List<DockPanel> m_List = new List<DockPanel>();
        public int Count { get { return m_List.Count; } }
        public DockPanel this[int index] { get { return m_List[index]; } }
        public DockPanel this[string name] { get { return m_List.FirstOrDefault(p => p.Name == name); } }
        public IEnumerator GetEnumerator() { return m_List.ToArray().GetEnumerator(); }
    }

    // The panel: Controls[0] is its inner container; controls added to the panel go into that container.
    public class DockPanel : Control
    {
        class PanelControls : ControlCollection
        {
            readonly DockPanel m_Panel;
            public PanelControls(DockPanel owner) : base(owner) { m_Panel = owner; }
            public override void Add(Control value)
            {
                if (value != m_Panel.m_Inner && value != m_Panel.m_Header && value != m_Panel.m_Grip)
                    m_Panel.m_Inner.Controls.Add(value);
                else
                    base.Add(value);
            }
        }

        internal readonly DockManager m_Manager;
        internal readonly Panel m_Inner = new Panel { Dock = DockStyle.Fill };
        readonly Panel m_Header = new Panel { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.ActiveCaption };
        readonly Label m_Caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = SystemColors.ActiveCaptionText };
        readonly Button m_Close = new Button { Dock = DockStyle.Right, Width = 20, Text = "X", FlatStyle = FlatStyle.Flat, TabStop = false, BackColor = SystemColors.Control };
        readonly Panel m_Grip = new Panel { Width = 4, Height = 4, Cursor = Cursors.SizeWE, BackColor = SystemColors.ControlDark };
        internal readonly List<DockPanel> m_Children = new List<DockPanel>();
        TabControl m_Tabs;
        DockingStyle m_Dock = DockingStyle.Float;
        DockVisibility m_Visibility = DockVisibility.Visible;
        DockPanel m_ActiveChild;
        int m_GripStart = -1;

        internal DockPanel(DockManager manager)
        {
            m_Manager = manager;
            Options = new DockPanelOptions(this);
            Controls.Add(m_Inner);
            m_Header.Controls.Add(m_Caption);
            m_Header.Controls.Add(m_Close);
            Controls.Add(m_Header);
            Controls.Add(m_Grip);
            m_Inner.BringToFront();
            // Hides the panel at once; DevExpress first raises DockManager.ClosingPanel, which can
            // cancel, and ClosedPanel afterwards, events this stub does not have.
            m_Close.Click += (s, e) => Visibility = DockVisibility.Hidden;
            m_Caption.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowMenu(m_Caption.PointToScreen(e.Location)); };
            m_Grip.MouseDown += (s, e) => m_GripStart = IsVertical ? Control.MousePosition.X : Control.MousePosition.Y;
            m_Grip.MouseMove += Grip_MouseMove;
            m_Grip.MouseUp += (s, e) => { if (m_GripStart >= 0) { m_GripStart = -1; m_Manager.RaiseEndSizing(this); } };
            Size = new Size(200, 200);
        }

        protected override ControlCollection CreateControlsInstance() { return new PanelControls(this); }

        public DockPanelOptions Options { get; }
        public DockPanel ParentPanel { get; private set; }
        public bool IsTab { get { return ParentPanel != null; } }
        public int Count { get { return m_Children.Count; } }
        public DockPanel this[int index] { get { return m_Children[index]; } }
        public Form FloatForm { get; private set; }
        public Size FloatSize { get { return FloatForm?.Size ?? m_FloatSize; } }
        Size m_FloatSize = new Size(250, 400);

        public event DockPanelEventHandler ActiveChildChanged;

        bool IsVertical { get { return m_Dock == DockingStyle.Left || m_Dock == DockingStyle.Right; } }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            m_Caption.Text = Text;
            if (ParentPanel?.m_Tabs != null)
                foreach (TabPage p in ParentPanel.m_Tabs.TabPages)
                    if (p.Tag == this)
                        p.Text = Text;
        }

        internal void UpdateHeader()
        {
            m_Header.Visible = ParentPanel == null;
            m_Close.Visible = Options.ShowCloseButton;
            bool grip = ParentPanel == null && m_Dock != DockingStyle.Float && m_Dock != DockingStyle.Fill;
            m_Grip.Visible = grip;
            if (!grip)
                return;
            m_Grip.Cursor = IsVertical ? Cursors.SizeWE : Cursors.SizeNS;
            m_Grip.Dock = m_Dock == DockingStyle.Left ? DockStyle.Right : m_Dock == DockingStyle.Right ? DockStyle.Left : m_Dock == DockingStyle.Top ? DockStyle.Bottom : DockStyle.Top;
            m_Grip.SendToBack();
        }

        void Grip_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_GripStart < 0)
                return;
            int now = IsVertical ? Control.MousePosition.X : Control.MousePosition.Y;
            int delta = now - m_GripStart;
            m_GripStart = now;
            if (m_Dock == DockingStyle.Left) Width = Math.Max(30, Width + delta);
            else if (m_Dock == DockingStyle.Right) Width = Math.Max(30, Width - delta);
            else if (m_Dock == DockingStyle.Top) Height = Math.Max(30, Height + delta);
            else if (m_Dock == DockingStyle.Bottom) Height = Math.Max(30, Height - delta);
        }

        public new DockingStyle Dock
        {
            get { return ParentPanel?.Dock ?? m_Dock; }
            set
            {
                if (ParentPanel != null)
                {
                    ParentPanel.Dock = value;
                    return;
                }
                m_Dock = value;
                if (value == DockingStyle.Float)
                    MakeFloat();
                else
                {
                    if (FloatForm != null)
                    {
                        m_FloatSize = FloatForm.Size;
                        Form f = FloatForm;
                        FloatForm = null;
                        f.Controls.Remove(this);
                        f.Dispose();
                    }
                    base.Dock = value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right : value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom : DockStyle.Fill;
                    m_Manager.PlaceOnForm(this);
                }
                UpdateHeader();
            }
        }

        void MakeFloat()
        {
            if (FloatForm != null)
                return;
            Parent?.Controls.Remove(this);
            FloatForm = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, Text = Text, ShowInTaskbar = false, Size = m_FloatSize, StartPosition = FormStartPosition.CenterParent };
            base.Dock = DockStyle.Fill;
            FloatForm.Controls.Add(this);
            FloatForm.ResizeEnd += (s, e) => m_Manager.RaiseEndSizing(this);
            FloatForm.FormClosing += (s, e) => { e.Cancel = true; Visibility = DockVisibility.Hidden; };
            Form owner = m_Manager.Form as Form;
            if (Visible && m_Visibility != DockVisibility.Hidden)
                FloatForm.Show(owner);
        }

        public DockVisibility Visibility
        {
            get { return m_Visibility; }
            set
            {
                m_Visibility = value;
                // AutoHide counts as shown here, so the panel stays open; in DevExpress an
                // auto-hidden panel collapses to a tab on the form's edge and slides out when
                // pointed at.
                bool show = value != DockVisibility.Hidden;
                if (ParentPanel != null)
                    ParentPanel.ShowTabs();
                else if (FloatForm != null)
                    FloatForm.Visible = show;
                else
                    Visible = show;
            }
        }

        public int Index
        {
            get { return ParentPanel == null ? 0 : ParentPanel.m_Children.IndexOf(this); }
            set
            {
                if (ParentPanel == null)
                    return;
                List<DockPanel> list = ParentPanel.m_Children;
                list.Remove(this);
                list.Insert(Math.Max(0, Math.Min(value, list.Count)), this);
                ParentPanel.ShowTabs();
            }
        }

        public DockPanel ActiveChild
        {
            get { return m_ActiveChild; }
            set
            {
                if (m_Tabs == null || value == null)
                    return;
                foreach (TabPage p in m_Tabs.TabPages)
                    if (p.Tag == value)
                        m_Tabs.SelectedTab = p;
            }
        }

        // Docks this panel as a tab beside panel: both become children of one tab container.
        public void DockAsTab(DockPanel panel)
        {
            if (panel == null || panel == this)
                return;
            DockPanel container = panel.ParentPanel ?? (panel.m_Tabs != null ? panel : null);
            if (container == null)
            {
                container = m_Manager.CreatePanel();
                container.Text = panel.Text;
                container.Size = panel.Size;
                // A floating target gives a container docked on the left in this stub; in
                // DevExpress the new tab container floats where the target did.
                container.Dock = panel.m_Dock == DockingStyle.Float ? DockingStyle.Left : panel.m_Dock;
                container.m_Tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom };
                container.m_Tabs.SelectedIndexChanged += (s, e) => container.TabChanged();
                container.m_Inner.Controls.Add(container.m_Tabs);
                container.AddChild(panel);
            }
            container.AddChild(this);
        }

        void AddChild(DockPanel child)
        {
            child.Parent?.Controls.Remove(child);
            child.ParentPanel = this;
            child.m_Dock = DockingStyle.Fill;
            child.UpdateHeader();
            m_Children.Add(child);
            ShowTabs();
        }

        void ShowTabs()
        {
            m_Tabs.SuspendLayout();
            DockPanel active = m_ActiveChild;
            m_Updating = true;
            try
            {
                foreach (TabPage p in m_Tabs.TabPages.Cast<TabPage>().ToArray())
                {
                    p.Controls.Clear();
                    m_Tabs.TabPages.Remove(p);
                    p.Dispose();
                }
                foreach (DockPanel c in m_Children)
                {
                    if (c.m_Visibility == DockVisibility.Hidden)
                        continue;
                    var page = new TabPage(c.Text) { Tag = c };
                    c.SetDockFill();
                    page.Controls.Add(c);
                    c.Visible = true;
                    m_Tabs.TabPages.Add(page);
                    if (c == active)
                        m_Tabs.SelectedTab = page;
                }
            }
            finally { m_Updating = false; }
            m_Tabs.ResumeLayout();
            TabChanged();
        }

        bool m_Updating;

        void SetDockFill() { base.Dock = DockStyle.Fill; }

        void TabChanged()
        {
            if (m_Updating)
                return;
            DockPanel now = m_Tabs.SelectedTab?.Tag as DockPanel;
            if (now == m_ActiveChild)
                return;
            m_ActiveChild = now;
            ActiveChildChanged?.Invoke(this, new DockPanelEventArgs(this));
        }

        // The caption bar's menu: the DockManager's PopupMenuShowing may remove items before it shows.
        void ShowMenu(Point screen)
        {
            var menu = new DXPopupMenu();
            var loc = new DockManagerResXLocalizer();
            if (Options.AllowFloating)
                menu.Items.Add(new DXMenuItem(m_Dock == DockingStyle.Float ? loc.GetLocalizedString(DockManagerStringId.DockMenuItem) : loc.GetLocalizedString(DockManagerStringId.FloatMenuItem)));
            if (Options.ShowCloseButton)
                menu.Items.Add(new DXMenuItem(loc.GetLocalizedString(DockManagerStringId.HideMenuItem)));
            m_Manager.RaisePopupMenuShowing(menu);
            if (menu.Items.Count == 0)
                return;
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem item in menu.Items)
            {
                string caption = item.Caption;
                strip.Items.Add(caption, null, (s, e) =>
                {
                    if (caption == loc.GetLocalizedString(DockManagerStringId.HideMenuItem))
                        Visibility = DockVisibility.Hidden;
                    else
                        m_Manager.Redock(this, m_Dock == DockingStyle.Float ? DockingStyle.Left : DockingStyle.Float);
                });
            }
            strip.Show(screen);
        }
    }

    // Creates the dock panels of a form.
    public class DockManager : Component
    {
        internal DockPanel m_Active;
        readonly ContainerControl m_Form;

        public DockManager(ContainerControl form) { m_Form = form; }

        internal Control Form { get { return m_Form; } }
        public DockPanelCollection Panels { get; } = new DockPanelCollection();

        public DockPanel ActivePanel
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                if (value?.ParentPanel != null)
                    value.ParentPanel.ActiveChild = value;
                value?.Focus();
            }
        }

        public event DockPanelCancelEventHandler StartDocking;
        public event EndDockingEventHandler EndDocking;
        public event EndSizingEventHandler EndSizing;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        internal DockPanel CreatePanel()
        {
            var panel = new DockPanel(this);
            Panels.m_List.Add(panel);
            return panel;
        }

        public DockPanel AddPanel(DockingStyle dock)
        {
            DockPanel panel = CreatePanel();
            panel.Dock = dock;
            return panel;
        }

        // Adds a docked panel to the form so that it docks inside the bars and beside the filled area.
        internal void PlaceOnForm(DockPanel panel)
        {
            if (m_Form == null || panel.Parent == m_Form)
                return;
            m_Form.Controls.Add(panel);
            foreach (Control c in m_Form.Controls.Cast<Control>().ToArray())
                if (c.Dock == DockStyle.Fill && !(c is DockPanel))
                    c.BringToFront();
            foreach (Control c in m_Form.Controls.Cast<Control>().ToArray())
                if (c is BarDockControl)
                    c.SendToBack();
        }

        /// <summary>
        /// StartDocking, which can cancel, and EndDocking fire here only for moves picked from the
        /// caption menu, as this stub has no dragging; DevExpress raises them as the user drags a
        /// panel to dock it.
        /// </summary>
        internal void Redock(DockPanel panel, DockingStyle dock)
        {
            var e = new DockPanelCancelEventArgs(panel);
            StartDocking?.Invoke(this, e);
            if (e.Cancel)
                return;
            panel.Dock = dock;
            EndDocking?.Invoke(this, new EndDockingEventArgs(panel));
        }

        internal void RaiseEndSizing(DockPanel panel) { EndSizing?.Invoke(this, new EndSizingEventArgs(panel)); }
        internal void RaisePopupMenuShowing(DXPopupMenu menu) { PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(menu)); }

        public void BeginUpdate() { m_Form?.SuspendLayout(); }
        public void EndUpdate() { m_Form?.ResumeLayout(true); }

        public void Clear()
        {
            foreach (DockPanel p in Panels.m_List.ToArray())
            {
                p.FloatForm?.Dispose();
                p.Parent?.Controls.Remove(p);
                p.Dispose();
            }
            Panels.m_List.Clear();
            m_Active = null;
        }
    }
}
