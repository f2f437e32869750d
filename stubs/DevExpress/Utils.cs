// Stands in for DevExpress.Utils, DevExpress.Utils.Menu, DevExpress.LookAndFeel, DevExpress.Data and the other
// small DevExpress namespaces (DevExpress WinForms suite), built on System.Windows.Forms and System.Drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum ToolTipAnchor { Default, BottomRight, Cursor, Object }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseImage { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
    }

    public class AppearanceObject
    {
        Color m_BackColor = Color.Empty;
        Font m_Font;
        Color m_ForeColor = Color.Empty;

        internal event EventHandler Changed;

        public Color BackColor { get { return m_BackColor; } set { m_BackColor = value; Options.UseBackColor = true; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color BorderColor { get; set; }
        public Font Font { get { return m_Font ?? Control.DefaultFont; } set { m_Font = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color ForeColor { get { return m_ForeColor; } set { m_ForeColor = value; Options.UseForeColor = true; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image Image { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        internal bool HasFont { get { return m_Font != null; } }

        public void FillRectangle(Drawing.GraphicsCache cache, Rectangle bounds)
        {
            using (Brush b = new SolidBrush(m_BackColor.IsEmpty ? SystemColors.Window : m_BackColor))
                cache.Graphics.FillRectangle(b, bounds);
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }
        internal Keys Key { get; }
    }

    public class ImageCollectionStreamer
    {
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection(IContainer container) { container?.Add(this); }
        internal ImageCollection() { }

        public ImageList.ImageCollection Images { get { return m_List.Images; } }
        public Size ImageSize { get { return m_List.ImageSize; } set { m_List.ImageSize = value; } }
        /// <summary>
        /// The streamer is kept but loads no images in this stub, unlike DevExpress, where
        /// ImageStream carries the collection's images.
        /// </summary>
        public ImageCollectionStreamer ImageStream { get; set; }

        readonly ImageList m_List = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        public void AddImage(Image image, string key) { m_List.Images.Add(key, image); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        internal object Object { get; }
        internal string Text { get; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        internal ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point pos) { SelectedControl = control; ControlMousePosition = pos; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
        public Control SelectedControl { get; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    // Shows tool tips for the controls that use it: the GetActiveObjectInfo handler gives the text under the mouse.
    public class ToolTipController : Component
    {
        readonly ToolTip m_Tip = new ToolTip();
        readonly List<Control> m_Controls = new List<Control>();
        object m_LastObject;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        /// <summary>
        /// This stub never uses Appearance to draw the tip; a plain ToolTip shows the text, unlike
        /// DevExpress, which applies the controller's appearance.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        internal void Attach(Control control)
        {
            if (control == null || m_Controls.Contains(control))
                return;
            m_Controls.Add(control);
            control.MouseMove += (s, e) => OnMouseMove(control, e.Location);
            control.MouseLeave += (s, e) => { m_Tip.Hide(control); m_LastObject = null; };
        }

        void OnMouseMove(Control control, Point pos)
        {
            if (GetActiveObjectInfo == null)
                return;
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, pos);
            GetActiveObjectInfo(this, args);
            if (args.Info == null || string.IsNullOrEmpty(args.Info.Text))
            {
                m_Tip.Hide(control);
                m_LastObject = null;
            }
            else if (!Equals(args.Info.Object, m_LastObject))
            {
                m_LastObject = args.Info.Object;
                m_Tip.Show(args.Info.Text, control, pos.X + 12, pos.Y + 18, 5000);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Tip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        internal GraphicsCache(Graphics g) { Graphics = g; }
        internal Graphics Graphics { get; }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        internal DXMenuItem(string caption) { Caption = caption; }
        public string Caption { get; }
    }

    public class DXMenuItemCollection : System.Collections.ObjectModel.Collection<DXMenuItem>
    {
    }

    public interface IDXMenuManager
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        internal DXSubMenuItem(string caption) : base(caption) { }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        internal DXPopupMenu() : base("") { }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    // A skin is a plain colour set: windows and panels, and bars, each a back and a text colour. A form's skin colours
    // the form and what it holds, and what is added to it later; editors and drawings keep their own colours.
    public class UserLookAndFeel
    {
        static readonly Dictionary<string, Color[]> s_Skins = new Dictionary<string, Color[]>
        {
            { "DevExpress Style", new[] { Color.FromArgb(240, 240, 240), Color.Black, Color.FromArgb(214, 219, 233), Color.Black } },
            { "Office 2019 Dark Gray", new[] { Color.FromArgb(102, 102, 102), Color.White, Color.FromArgb(68, 68, 68), Color.White } },
            { "Office 2019 Black", new[] { Color.FromArgb(50, 50, 50), Color.White, Color.FromArgb(20, 20, 20), Color.White } },
            { "Office 2019 Colorful", new[] { Color.FromArgb(243, 243, 243), Color.Black, Color.FromArgb(43, 87, 154), Color.White } },
            { "Basic", new[] { Color.White, Color.Black, Color.FromArgb(225, 225, 225), Color.Black } },
        };
        readonly Control m_Owner;
        string m_SkinName;

        public UserLookAndFeel() { }
        public UserLookAndFeel(Control owner) { m_Owner = owner; }

        public Color SkinMaskColor { get; set; }
        /// <summary>
        /// In this stub a skin name recolours the owner and its controls only from five plain
        /// colour sets; any other name, or a look and feel without an owner, changes nothing.
        /// DevExpress instead paints with its full skins.
        /// </summary>
        public string SkinName { get { return m_SkinName; } set { m_SkinName = value; Apply(m_Owner); } }

        internal void Apply(Control c)
        {
            Color[] colors;
            if (c == null || m_SkinName == null || !s_Skins.TryGetValue(m_SkinName, out colors))
                return;
            ToolStrip strip = c as ToolStrip;
            if (strip != null)
            {
                strip.BackColor = colors[2];    // Mono's ToolStrip keeps colours of its own (new BackColor, ForeColor)
                strip.ForeColor = colors[3];
                strip.Renderer = new SkinRenderer();
            }
            if (strip != null || c is XtraBars.BarDockControl)
            {
                c.BackColor = colors[2];
                c.ForeColor = colors[3];
            }
            else if (c is Form || c is Panel || c is XtraEditors.XtraUserControl || c is XtraBars.Docking.DockPanel
                || c is XtraTab.XtraTabControl || c is XtraEditors.SplitContainerControl || c is XtraBars.Ribbon.RibbonControl)
            {
                c.BackColor = colors[0];
                c.ForeColor = colors[1];
            }
            c.ControlAdded -= Control_ControlAdded;
            c.ControlAdded += Control_ControlAdded;
            foreach (Control child in c.Controls)
                Apply(child);
        }

        void Control_ControlAdded(object sender, ControlEventArgs e)
        {
            Apply(e.Control);
        }

        // a bar drawn plain in its skin's colour
        class SkinRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                using (Brush b = new SolidBrush(e.ToolStrip.BackColor))
                    e.Graphics.FillRectangle(b, e.AffectedBounds);
            }
        }

        /// <summary>
        /// This stub only stores Style and UseDefaultLookAndFeel, like SkinMaskColor, and they
        /// change no painting, unlike DevExpress, where they choose how controls are drawn.
        /// </summary>
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.Data.Extensions
{
    public static class EnumerableExtensions
    {
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int i = 0;
            foreach (T item in source)
            {
                if (match(item))
                    return i;
                i++;
            }
            return -1;
        }
    }
}

namespace DevExpress.Export
{
    public enum ExportType { Default, DataAware, WYSIWYG }
}

namespace DevExpress.XtraLayout { }
namespace DevExpress.XtraWaitForm { }
namespace DevExpress.XtraPrintingLinks { }
namespace DevExpress.XtraBars.Navigation { }
namespace DevExpress.Utils.Svg { }
namespace DevExpress.Utils.Frames { }
namespace DevExpress.Utils.Controls { }
namespace DevExpress.XtraEditors.ViewInfo { }
namespace DevExpress.XtraEditors.Drawing { }
namespace DevExpress.XtraEditors.DXErrorProvider { }
namespace DevExpress.XtraGrid.Repository { }
namespace DevExpress.XtraTreeList.Printing { }
namespace DevExpress.XtraTreeList.StyleFormatConditions { }
namespace DevExpress.XtraTreeList.ViewInfo { }
