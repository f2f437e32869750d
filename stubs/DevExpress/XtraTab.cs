// Stands in for DevExpress.XtraTab and DevExpress.XtraTab.ViewInfo (DevExpress WinForms suite), built on
// System.Windows.Forms: a tab control whose pages are panels, with a drawn header row of tabs and close buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// Mimics the DevExpress tab control with plain WinForms. Pages are docked panels in one
    /// control, and only the selected page is visible. A header panel paints the tabs and × buttons
    /// itself and maps clicks back to pages. Selection changes all go through the SelectedTabPage
    /// setter, which raises a cancelable Changing event before Changed.
    /// </summary>
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader }

    public class TabPageChangedEventArgs : EventArgs
    {
        internal TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage Page { get; }
        public XtraTabPage PrevPage { get; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        internal TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
        public AppearanceObject PageClient { get; } = new AppearanceObject();
    }

    public class XtraTabPage : Panel
    {
        bool m_PageVisible = true;

        public XtraTabPage()
        {
            Dock = DockStyle.Fill;
            Visible = false;
            Appearance.PageClient.Changed += (s, e) => { if (Appearance.PageClient.Options.UseBackColor) BackColor = Appearance.PageClient.BackColor; };
            Appearance.Header.Changed += (s, e) => TabControl?.Invalidate(true);
        }

        public PageAppearance Appearance { get; } = new PageAppearance();
        public DefaultBoolean ShowCloseButton { get; set; } = DefaultBoolean.Default;
        public XtraTabControl TabControl { get { return Parent as XtraTabControl; } }
        public bool PageVisible
        {
            get { return m_PageVisible; }
            set
            {
                m_PageVisible = value;
                XtraTabControl tc = TabControl;
                if (tc != null)
                    tc.PagesChanged();
            }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); TabControl?.Invalidate(true); }
    }

    public class XtraTabPageCollection : IEnumerable
    {
        readonly XtraTabControl m_Owner;
        internal readonly List<XtraTabPage> m_List = new List<XtraTabPage>();
        internal XtraTabPageCollection(XtraTabControl owner) { m_Owner = owner; }
        public int Count { get { return m_List.Count; } }
        public XtraTabPage this[int index] { get { return m_List[index]; } }
        public IEnumerator GetEnumerator() { return m_List.ToArray().GetEnumerator(); }
        public XtraTabPage Add() { return Add(new XtraTabPage()); }
        public XtraTabPage Add(XtraTabPage page)
        {
            m_List.Add(page);
            m_Owner.Controls.Add(page);
            m_Owner.PagesChanged();
            return page;
        }
        public void AddRange(XtraTabPage[] pages) { foreach (XtraTabPage p in pages) Add(p); }
        public void Remove(XtraTabPage page)
        {
            if (!m_List.Remove(page))
                return;
            m_Owner.Controls.Remove(page);
            m_Owner.PagesChanged();
        }
        public void Clear() { foreach (XtraTabPage p in m_List.ToArray()) Remove(p); }
    }

    // Tabs drawn in a header row; a click selects, the × raises CloseButtonClick with a ClosePageButtonEventArgs.
    public class XtraTabControl : Control, System.ComponentModel.ISupportInitialize
    {
        readonly Panel m_Header = new Panel { Dock = DockStyle.Top, Height = 24 };
        readonly List<KeyValuePair<XtraTabPage, Rectangle>> m_Tabs = new List<KeyValuePair<XtraTabPage, Rectangle>>();
        XtraTabPage m_Selected, m_Pending;
        DefaultBoolean m_ShowTabHeader = DefaultBoolean.Default;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            Controls.Add(m_Header);
            m_Header.Paint += Header_Paint;
            m_Header.MouseClick += Header_MouseClick;
            m_Header.Resize += (s, e) => m_Header.Invalidate();
            AppearancePage.PageClient.Changed += (s, e) => { foreach (XtraTabPage p in TabPages) if (AppearancePage.PageClient.Options.UseBackColor) p.BackColor = AppearancePage.PageClient.BackColor; };
        }

        public XtraTabPageCollection TabPages { get; }
        public PageAppearance AppearancePage { get; } = new PageAppearance();

        // Enabled as on Windows, where a modal dialog leaves the windows behind it enabled: Mono turns their forms off
        // meanwhile, which a caller would read (and keep) as the tab control's own state
        bool m_Enabled = true;
        public new bool Enabled
        {
            get { return base.Enabled || m_Enabled && FindForm() is Form f && !f.Enabled && Application.OpenForms.Cast<Form>().Any(x => x.Modal && x.Visible); }
            set { m_Enabled = value; base.Enabled = value; }
        }
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public DefaultBoolean ShowTabHeader { get { return m_ShowTabHeader; } set { m_ShowTabHeader = value; m_Header.Visible = value != DefaultBoolean.False; } }

        public event EventHandler CloseButtonClick;
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;

        public XtraTabPage SelectedTabPage
        {
            get { return m_Selected; }
            set
            {
                if (value != null && !TabPages.m_List.Contains(value))
                    m_Pending = value;
                if (value == m_Selected || value != null && !TabPages.m_List.Contains(value))
                    return;
                // as DevExpress's: a hidden page is not selected, nor none (an index out of the pages) while a page shows
                if (value != null ? !value.PageVisible : TabPages.m_List.Any(p => p.PageVisible))
                    return;
                XtraTabPage prev = m_Selected;
                var changing = new TabPageChangingEventArgs(prev, value);
                SelectedPageChanging?.Invoke(this, changing);
                if (changing.Cancel)
                    return;
                m_Selected = value;
                foreach (XtraTabPage p in TabPages.m_List)
                    p.Visible = p == value;
                value?.BringToFront();
                m_Header.Invalidate();
                SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, value));
            }
        }

        public int SelectedTabPageIndex
        {
            get { return m_Selected == null ? -1 : TabPages.m_List.IndexOf(m_Selected); }
            set { SelectedTabPage = value >= 0 && value < TabPages.Count ? TabPages[value] : null; }
        }

        internal void PagesChanged()
        {
            if (m_Pending != null && TabPages.m_List.Contains(m_Pending))
            {
                XtraTabPage pending = m_Pending;
                m_Pending = null;
                SelectedTabPage = pending;
            }
            if (m_Selected != null && (!TabPages.m_List.Contains(m_Selected) || !m_Selected.PageVisible))
            {
                XtraTabPage next = TabPages.m_List.FirstOrDefault(p => p.PageVisible);
                XtraTabPage prev = m_Selected;
                m_Selected = null;
                prev.Visible = false;
                if (next != null)
                    SelectedTabPage = next;
                else
                    SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, null));
            }
            else if (m_Selected == null && TabPages.m_List.Any(p => p.PageVisible))
                SelectedTabPage = TabPages.m_List.First(p => p.PageVisible);
            m_Header.Invalidate();
        }

        public void BeginUpdate() { SuspendLayout(); }
        public void EndUpdate() { ResumeLayout(true); m_Header.Invalidate(); }

        bool HasCloseButton(XtraTabPage p)
        {
            if (p.ShowCloseButton == DefaultBoolean.False)
                return false;
            if (p.ShowCloseButton == DefaultBoolean.True)
                return true;
            switch (ClosePageButtonShowMode)
            {
                case ClosePageButtonShowMode.InAllTabPageHeaders:
                case ClosePageButtonShowMode.InAllTabPagesAndTabControlHeader: return true;
                case ClosePageButtonShowMode.InActiveTabPageHeader:
                case ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader: return p == m_Selected;
                default: return false;
            }
        }

        void Header_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(SystemColors.Control);
            m_Tabs.Clear();
            int x = 2;
            foreach (XtraTabPage p in TabPages.m_List)
            {
                if (!p.PageVisible)
                    continue;
                Font font = p.Appearance.Header.HasFont ? p.Appearance.Header.Font : Font;
                int w = TextRenderer.MeasureText(p.Text, font).Width + 16 + (HasCloseButton(p) ? 16 : 0);
                var r = new Rectangle(x, 2, w, m_Header.Height - 2);
                g.FillRectangle(p == m_Selected ? SystemBrushes.Window : SystemBrushes.ControlLight, r);
                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width, r.Height);
                TextRenderer.DrawText(g, p.Text, font, new Rectangle(r.X + 6, r.Y, r.Width - 6, r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                if (HasCloseButton(p))
                    TextRenderer.DrawText(g, "\u00D7", font, new Rectangle(r.Right - 16, r.Y, 14, r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                m_Tabs.Add(new KeyValuePair<XtraTabPage, Rectangle>(p, r));
                x += w + 1;
            }
            g.DrawLine(SystemPens.ControlDark, 0, m_Header.Height - 1, m_Header.Width, m_Header.Height - 1);
        }

        void Header_MouseClick(object sender, MouseEventArgs e)
        {
            foreach (var t in m_Tabs)
            {
                if (!t.Value.Contains(e.Location))
                    continue;
                if (HasCloseButton(t.Key) && e.X >= t.Value.Right - 16)
                    CloseButtonClick?.Invoke(this, new ClosePageButtonEventArgs(t.Key));
                else
                    SelectedTabPage = t.Key;
                return;
            }
        }

        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { PagesChanged(); }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public class ClosePageButtonEventArgs : EventArgs
    {
        internal ClosePageButtonEventArgs(XtraTabPage page) { Page = page; }
        public object Page { get; }
    }
}
