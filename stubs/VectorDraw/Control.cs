// Stands in for VectorDraw (VectorDraw.Professional.Control, vdControls, VectorDraw.Professional.Components):
// the drawing control (GDI+ picture of the active layout, zoom with the wheel, pan with the middle button,
// user input for the waiting actions), the framed control with its command line and property grid, and the
// off-screen document component.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.Control
{
    /// <summary>
    /// Draws the active layout from an off-screen bitmap that ScreenRender rebuilds and redraws
    /// when the client size changes or the document is marked stale, then paints the waiting
    /// actions' rubber bands, the cursor and a tooltip on top. Mouse and key input goes to the
    /// layout's waiting action: a left click becomes a snapped point, a right click or Enter ends
    /// the action, Escape calls its OnEscape, and typed characters collect in mTyped until Enter or
    /// Space passes them to TakeString. Dragging with the middle button pans the view, and the
    /// wheel zooms about the pointer by 0.8 or 1.25 of the view size. The framed control docks this
    /// control with a command line, which keeps recent prompts and shows the typed text and
    /// coordinates, and with a property grid that starts hidden.
    /// </summary>
    public delegate void InitializeDocumentEventHandler(vdDocument document);
    public delegate void UnInitializeDocumentEventHandler(vdDocument document);
    public delegate void AfterNewDocumentEventHandler(object sender);
    public delegate void AfterOpenDocumentEventHandler(object sender);
    public delegate void MouseDownEventHandler(MouseEventArgs e, ref bool cancel);
    public delegate void KeyDownEventHandler(KeyEventArgs e, ref bool cancel);
    public delegate void DoubleClickEventHandler(EventArgs e, ref bool cancel);

    public class VDrawBaseControl : UserControl
    {
        readonly vdDocument mDoc = new vdDocument();
        bool mInitialized;
        Point? mPan;
        bool mRightTaken;
        vdFigure mOver;
        string mTip;
        internal string mTyped = "";

        public event InitializeDocumentEventHandler InitializeDocument;
        public event UnInitializeDocumentEventHandler UnInitializeDocument;
        public event AfterNewDocumentEventHandler AfterNewDocument;
        public event AfterOpenDocumentEventHandler AfterOpenDocument;
        public event MouseDownEventHandler vdMouseDown;
        public event KeyDownEventHandler vdKeyDown;
        public event DoubleClickEventHandler vdDoubleClick;

        public VDrawBaseControl()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            mDoc.mControl = this;
        }

        public vdDocument ActiveDocument { get { return mDoc; } }

        internal void RaiseAfterOpen() { if (AfterOpenDocument != null) AfterOpenDocument(this); }
        internal void ShowPrompt(string text)
        {
            vdControls.vdFramedControl f = Parent as vdControls.vdFramedControl;
            if (f != null) f.CommandLine.ShowPrompt(text);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mInitialized) return;
            mInitialized = true;
            if (InitializeDocument != null) InitializeDocument(mDoc);
            if (AfterNewDocument != null) AfterNewDocument(this);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && mInitialized && UnInitializeDocument != null) UnInitializeDocument(mDoc);
            mInitialized = false;
            base.Dispose(disposing);
        }

        vdRender ScreenRender()
        {
            vdRender r = mDoc.ActiveLayOut.Render;
            Size s = new Size(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
            r.control = this;
            if (r.MemoryBitmap == null || r.MemoryBitmap.Size != s)
            {
                if (r.graphics != null) r.graphics.Dispose();
                if (r.MemoryBitmap != null) r.MemoryBitmap.Dispose();
                r.MemoryBitmap = new Bitmap(s.Width, s.Height);
                r.graphics = Graphics.FromImage(r.MemoryBitmap);
                r.Width = s.Width; r.Height = s.Height;
                mDoc.Redraw(false);
            }
            else if (mDoc.mStale) mDoc.Redraw(false);
            return r;
        }
        protected override void OnResize(EventArgs e) { base.OnResize(e); if (ClientSize.Width > 0 && ClientSize.Height > 0) { ScreenRender(); Invalidate(); } }
        protected override void OnPaint(PaintEventArgs e)
        {
            vdRender r = ScreenRender();
            e.Graphics.DrawImageUnscaled(r.MemoryBitmap, 0, 0);
            List<BaseAction> acts = mDoc.ActiveLayOut.mActions;
            for (int i = acts.Count - 1; i >= 1; i--) acts[i].Paint(e.Graphics, r);
            gPoint mouse = mDoc.ActiveLayOut.mIdle.MouseLocation;
            if (mouse != null && ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                vdRenderGlobalProperties gp = mDoc.GlobalRenderProperties;
                PointF m = r.ToPixel(mouse);
                using (Pen ax = new Pen(gp.CursorAxisColor)) { e.Graphics.DrawLine(ax, m.X - gp.AxisSize, m.Y, m.X + gp.AxisSize, m.Y); e.Graphics.DrawLine(ax, m.X, m.Y - gp.AxisSize, m.X, m.Y + gp.AxisSize); }
                using (Pen pk = new Pen(gp.CursorPickColor)) e.Graphics.DrawRectangle(pk, m.X - gp.PickSize / 2f, m.Y - gp.PickSize / 2f, gp.PickSize, gp.PickSize);
            }
            string tip = mTip ?? mDoc.ToolTipText;
            BaseAction act = mDoc.ActiveLayOut.Waiting;
            if (act != null && !string.IsNullOrEmpty(tip) && act.MouseLocation != null)
            {
                PointF p = r.ToPixel(act.MouseLocation);
                using (Brush b = new SolidBrush(Color.LightYellow)) using (Font f = new Font(FontFamily.GenericSansSerif, 8))
                {
                    SizeF sz = e.Graphics.MeasureString(tip, f);
                    float x = p.X + mDoc.ToolTipDispProps.Offset.X + 12, y = p.Y + mDoc.ToolTipDispProps.Offset.Y + 12;
                    e.Graphics.FillRectangle(b, x, y, sz.Width, sz.Height);
                    e.Graphics.DrawString(tip, f, Brushes.Black, x, y);
                }
            }
        }

        gPoint World(Point p) { vdRender r = mDoc.ActiveLayOut.Render; return r.View2Worldmatrix.Transform(r.Pixel2View(p)); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            bool cancel = false;
            if (vdMouseDown != null) vdMouseDown(e, ref cancel);
            mRightTaken = false;
            if (cancel || mDoc.FreezeActions) return;
            BaseAction a = mDoc.ActiveLayOut.Waiting;
            if (e.Button == MouseButtons.Middle) mPan = e.Location;
            else if (a != null && e.Button == MouseButtons.Left) a.TakePoint(World(e.Location), true);
            else if (a != null && e.Button == MouseButtons.Right) { mRightTaken = true; a.OnEnter(); }
            base.OnMouseDown(e);
        }
        /// <summary>A right button taken by a waiting action (its Enter) raises no MouseUp: no context menu.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle) mPan = null;
            if (e.Button == MouseButtons.Right && mRightTaken) { mRightTaken = false; return; }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            vdLayout l = mDoc.ActiveLayOut;
            gPoint w = World(e.Location);
            if (mPan != null)
            {
                double ps = l.PixelSize;
                gPoint c = l.ViewCenter;
                l.ViewCenter = new gPoint(c.x - (e.X - mPan.Value.X) * ps, c.y + (e.Y - mPan.Value.Y) * ps, c.z);
                mPan = e.Location;
                mDoc.Redraw(false);
            }
            foreach (BaseAction a in new List<BaseAction>(l.mActions)) a.OnMouseMove(w);
            BaseAction act = l.Waiting;
            mTip = act != null && act.mRef != null ? mDoc.RaisePolarTrackToolTip(act.mRef, w) : null;
            vdControls.vdFramedControl framed = Parent as vdControls.vdFramedControl;
            if (framed != null && framed.DisplayPolarCoord)
                framed.CommandLine.ShowCoordinates(act != null && act.mRef != null
                    ? string.Format("{0:0.####} < {1:0.##}°", act.mRef.Distance2D(w), Globals.RadiansToDegrees(Globals.GetAngle(act.mRef, w)))
                    : string.Format("{0:0.####}, {1:0.####}", w.x, w.y));
            if (mDoc.HasFigureMouseOver)
            {
                vdFigure f = l.GetEntityFromPoint(e.Location, l.Render.GlobalProperties.PickSize, false, mDoc.LockLayerMethod);
                if (f != mOver)
                {
                    if (mOver != null) mDoc.RaiseFigureMouseOver(mOver, vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave);
                    if (f != null) mDoc.RaiseFigureMouseOver(f, vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseEnter);
                    mOver = f;
                }
                else if (f != null) mDoc.RaiseFigureMouseOver(f, vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseMove);
                // the pointer on the figure: its hover (the sheet's popup works on the figure hovered)
                if (f != null) mDoc.RaiseFigureMouseOver(f, vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseHover);
            }
            Invalidate();
            base.OnMouseMove(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            vdLayout l = mDoc.ActiveLayOut;
            gPoint before = l.Render.Pixel2View(e.Location);
            double f = e.Delta > 0 ? 0.8 : 1.25;
            l.ViewSize = l.ViewSize * f;
            gPoint after = l.Render.Pixel2View(e.Location);
            gPoint c = l.ViewCenter;
            l.ViewCenter = new gPoint(c.x + before.x - after.x, c.y + before.y - after.y, c.z);
            mDoc.Redraw(true);
            base.OnMouseWheel(e);
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            bool cancel = false;
            if (vdDoubleClick != null) vdDoubleClick(e, ref cancel);
            base.OnDoubleClick(e);
        }
        protected override bool IsInputKey(Keys keyData) { return keyData == Keys.Escape || keyData == Keys.Enter || keyData == Keys.Back || base.IsInputKey(keyData); }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool cancel = false;
            if (vdKeyDown != null) vdKeyDown(e, ref cancel);
            BaseAction a = mDoc.ActiveLayOut.Waiting;
            if (!cancel && a != null && !mDoc.FreezeActions)
            {
                if (e.KeyCode == Keys.Escape) { mTyped = ""; a.OnEscape(); }
                else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) { string t = mTyped; mTyped = ""; a.TakeString(t); }
                else if (e.KeyCode == Keys.Back && mTyped.Length > 0) mTyped = mTyped.Substring(0, mTyped.Length - 1);
                ShowPrompt(null);
            }
            base.OnKeyDown(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && e.KeyChar != ' ' && mDoc.ActiveLayOut.Waiting != null)
            {
                mTyped += e.KeyChar;
                vdControls.vdFramedControl f = Parent as vdControls.vdFramedControl;
                if (f != null) f.CommandLine.ShowTyped(mTyped);
            }
            base.OnKeyPress(e);
        }
    }
}

namespace VectorDraw.Professional.Components
{
    /// <summary>Holds a document without a control (nothing is shown; actions end at once).</summary>
    public class vdDocumentComponent : Component
    {
        public vdDocumentComponent() { Document = new vdDocument(); }
        public vdDocument Document { get; private set; }
    }
}

namespace vdControls
{
    /// <summary>The command line: the prompts (HistoryLines of them) and the text being typed; commands posted
    /// with PostExecuteCommand come back through CommandExecute.</summary>
    public class vdCommandLine : UserControl
    {
        public delegate void CommandExecuteEventHandler(string commandname, bool isDefaultImplemented, ref bool success);
        public event CommandExecuteEventHandler CommandExecute;

        readonly ListBox mHistory = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BorderStyle = BorderStyle.None };
        readonly Label mInput = new Label { Dock = DockStyle.Bottom, Height = 18 };
        readonly Label mCoords = new Label { Dock = DockStyle.Right, Width = 160, TextAlign = ContentAlignment.MiddleRight };
        string mPrompt = "";
        internal int mLines = 3;

        public vdCommandLine()
        {
            Controls.Add(mHistory);
            Controls.Add(mInput);
            Controls.Add(mCoords);
            Height = 18 * (mLines + 1);
        }
        public void PostExecuteCommand(string command)
        {
            MethodInvoker run = () => { bool ok = false; if (CommandExecute != null) CommandExecute(command, false, ref ok); };
            if (IsHandleCreated) BeginInvoke(run); else run();
        }
        internal void ShowPrompt(string text)
        {
            if (!string.IsNullOrEmpty(mPrompt)) { mHistory.Items.Add(mPrompt); while (mHistory.Items.Count > Math.Max(1, mLines)) mHistory.Items.RemoveAt(0); }
            mPrompt = text ?? "";
            mInput.Text = mPrompt;
        }
        internal void ShowCoordinates(string text) { mCoords.Text = text; }
        internal void ShowTyped(string typed) { mInput.Text = mPrompt + " " + typed; }
    }

    /// <summary>The property grid of the framed control.</summary>
    public class vdGridControl : PropertyGrid
    {
        public delegate void PropertyValueChangedEventHandler(string propertyName, ref object OldValue);
        public new event PropertyValueChangedEventHandler PropertyValueChanged;

        public vdGridControl()
        {
            base.PropertyValueChanged += (s, e) =>
            {
                object old = e.OldValue;
                if (PropertyValueChanged != null) PropertyValueChanged(e.ChangedItem.PropertyDescriptor != null ? e.ChangedItem.PropertyDescriptor.Name : e.ChangedItem.Label, ref old);
            };
        }
    }

    /// <summary>The drawing control with a command line below and a property grid at the right.</summary>
    public class vdFramedControl : UserControl
    {
        public enum LayoutStyle { Draw, Modify, View, Text, LayoutView, Properties, PropertyGrid, Commands }

        readonly VectorDraw.Professional.Control.VDrawBaseControl mBase = new VectorDraw.Professional.Control.VDrawBaseControl { Dock = DockStyle.Fill };
        readonly vdCommandLine mCommand = new vdCommandLine { Dock = DockStyle.Bottom };
        readonly vdGridControl mGrid = new vdGridControl { Dock = DockStyle.Right, Width = 300, Visible = false };

        public vdFramedControl()
        {
            Controls.Add(mBase);
            Controls.Add(mGrid);
            Controls.Add(mCommand);
        }

        public VectorDraw.Professional.Control.VDrawBaseControl BaseControl { get { return mBase; } }
        public vdCommandLine CommandLine { get { return mCommand; } }
        public vdGridControl vdGrid { get { return mGrid; } }
        /// <summary>Shows the cursor's polar coordinates (from the last point) in the command line.</summary>
        public bool DisplayPolarCoord { get; set; }
        public uint HistoryLines { get { return (uint)mCommand.mLines; } set { mCommand.mLines = (int)value; mCommand.Height = 18 * ((int)value + 1); } }
        public uint PropertyGridWidth { get { return (uint)mGrid.Width; } set { mGrid.Width = (int)value; } }

        /// <summary>Shows or hides a part: the property grid and the command line; the stand-in has no toolbars.</summary>
        public void SetLayoutStyle(LayoutStyle style, bool visible)
        {
            if (style == LayoutStyle.PropertyGrid) mGrid.Visible = visible;
            else if (style == LayoutStyle.Commands) mCommand.Visible = visible;
        }
    }
}
