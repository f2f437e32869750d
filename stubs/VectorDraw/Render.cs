// Stands in for VectorDraw (VectorDraw.Render, VectorDraw.Render.GDIDraw): the render that draws figures with
// GDI+ (System.Drawing) and the selection render that tests the same primitives against a pick point or window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Render
{
    /// <summary>
    /// Mimics the VectorDraw renders on System.Drawing, and vdRenderBase is empty here. vdRender
    /// maps figure coordinates through a stack of pushed matrices and then the view-to-pixel
    /// matrix, and draws lines, polygons, text and images with GDI+. IsWire2d is fixed true and
    /// PerspectiveMod fixed off, so nothing is drawn in perspective. RenderSelect receives the same
    /// draw calls but, instead of drawing, tests their pixel points against a pick aperture or a
    /// window polygon. It records in Hit and AllInside whether the figure counts as selected.
    /// </summary>
    public class vdRenderBase
    {
    }

    /// <summary>Draws into a Graphics (or, without one, only walks the figures). CurrentMatrix maps the
    /// coordinates of the figure being drawn to view coordinates; the view maps to pixels by ViewCenter,
    /// ViewSize (view height in drawing units) and Width/Height (pixels).</summary>
    public class vdRender : vdRenderBase
    {
        public enum DrawStatus { Successed, Passed, Rejected, Stopped, Interupted, Failed }
        public enum ColorDisplay { Normal, BlackAndWhite, BlackWhite, Grayscale }
        public enum PolygonType { Normal, Regular }
        public enum VdConstPerspectiveMod { PerspectOFF, PerspectON }
        public enum MatrixPushFlag { OnlyModelView }

        readonly Stack<Matrix> mMatrices = new Stack<Matrix>();
        readonly Stack<vdGdiPenStyle> mPens = new Stack<vdGdiPenStyle>();
        internal readonly Stack<object> mFigurePens = new Stack<object>();
        internal int mBlockDepth;
        internal bool Nested { get { return mMatrices.Count > mBlockDepth; } }
        internal Matrix mWorld2View = new Matrix();
        // the layout a screen render shows: it is the layout's action render too, which starts from the layout's picture
        internal vdLayout mLayout;
        bool mScreen;

        public vdRender()
        {
            Width = 1024; Height = 768; ViewSize = 100; ViewCenter = new gPoint();
            GlobalProperties = new vdRenderGlobalProperties();
            BkColor = Color.Black;
            mPens.Push(new vdGdiPenStyle { color = Color.White });
        }

        public Color BkColor { get; internal set; }
        public ColorDisplay ColorPalette { get; set; }
        public Control control { get; internal set; }
        public Graphics graphics { get; set; }
        public Bitmap MemoryBitmap { get; set; }
        public vdPalette Palette { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Point UpperLeft { get; set; }
        public gPoint ViewCenter { get; set; }
        public double ViewSize { get; set; }
        public vdRenderGlobalProperties GlobalProperties { get; internal set; }
        public int CurveResolution { get { return GlobalProperties.CurveResolution; } }
        public bool IsWire2d { get { return true; } }
        public VdConstPerspectiveMod PerspectiveMod { get { return VdConstPerspectiveMod.PerspectOFF; } }
        public double PerspectiveViewHeight { get { return ViewSize; } }
        public double PerspectiveViewWidth { get { return ViewSize * Width / Math.Max(1, Height); } }
        public double PixelSize { get { return ViewSize / Math.Max(1, Height); } }
        public bool Started { get; private set; }
        public DrawStatus StatusDraw { get; internal set; }
        public vdGdiPenStyle PenStyle { get { return mPens.Peek(); } }
        public Matrix CurrentMatrix { get { return mMatrices.Count > 0 ? mMatrices.Peek() : mWorld2View; } }
        public Matrix View2Worldmatrix { get { return mWorld2View.GetInvertion(); } }
        public Matrix World2Pixelmatrix { get { return mWorld2View * View2Pixel(); } }

        internal Matrix View2Pixel()
        {
            Matrix m = new Matrix();
            m.TranslateMatrix(-ViewCenter.x, -ViewCenter.y, 0);
            m.ScaleMatrix(1 / PixelSize, -1 / PixelSize, 1);
            m.TranslateMatrix(UpperLeft.X + Width / 2.0, UpperLeft.Y + Height / 2.0, 0);
            return m;
        }
        public gPoint Pixel2View(Point p) { return View2Pixel().GetInvertion().Transform(new gPoint(p.X, p.Y, 0)); }

        public void Init() { mMatrices.Clear(); mFigurePens.Clear(); mBlockDepth = 0; StatusDraw = DrawStatus.Successed; }
        public void StartDraw(bool clear)
        {
            if (graphics == null && MemoryBitmap != null) graphics = Graphics.FromImage(MemoryBitmap);
            if (graphics != null) graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Started = true;
            if (clear) Clear(BkColor);
            if (clear && mLayout != null) mLayout.DrawAll(this);
        }
        public void EndDraw()
        {
            Started = false;
            if (control != null) control.Invalidate();
        }
        public void Clear(Color color) { if (graphics != null) graphics.Clear(color); }
        public bool SetScreenMode(bool screen) { bool old = mScreen; mScreen = screen; return old; }
        public bool IsMessageQueEmpty() { return VectorDraw.WinMessages.MessageManager.IsMessageQueEmpty(IntPtr.Zero, VectorDraw.WinMessages.MessageManager.BreakMessageMethod.PeekMessage); }

        public void PushMatrix(Matrix m) { mMatrices.Push(m * CurrentMatrix); }
        public void PopMatrix() { if (mMatrices.Count > 0) mMatrices.Pop(); }
        // the matrix of a block's insert: figures of the block draw as figures of their own
        internal void PushBlockMatrix(Matrix m) { PushMatrix(m); mBlockDepth++; }
        internal void PopBlockMatrix() { PopMatrix(); mBlockDepth--; }
        /// <summary>Keeps an object facing the view; with a size, scales it about its insertion point so
        /// that its height shows as that many pixels.</summary>
        public bool PushAlignToView(MatrixPushFlag flag, gPoint insertion, Vector extrusion, double size, double height, double rotation)
        {
            Matrix m = new Matrix();
            m.TranslateMatrix(-insertion.x, -insertion.y, -insertion.z);
            if (size > 0 && height > 0) { double s = size * PixelSize / height; m.ScaleMatrix(s, s, s); }
            m.TranslateMatrix(insertion);
            PushMatrix(m);
            return true;
        }
        public void PopAlignToView() { PopMatrix(); }

        public void PushPenstyle(vdGdiPenStyle pen) { vdGdiPenStyle p = new vdGdiPenStyle(); p.CopyFrom(pen); mPens.Push(p); }
        public void PushPenstyle(vdGdiPenStyle pen, bool keepWidth) { PushPenstyle(pen); }
        public void PushPenstyle(Color color, bool keepLineType)
        {
            vdGdiPenStyle p = new vdGdiPenStyle();
            p.CopyFrom(PenStyle);
            p.color = color;
            if (!keepLineType) p.LineType = null;
            mPens.Push(p);
        }
        public void PushPenstyle(Color color, int width, object lineType)
        {
            vdGdiPenStyle p = new vdGdiPenStyle { color = color, LineType = lineType, Width = Math.Max(1, width) };
            mPens.Push(p);
        }
        public void PopPenstyle() { if (mPens.Count > 1) mPens.Pop(); }

        internal PointF ToPixel(gPoint p)
        {
            gPoint v = View2Pixel().Transform(CurrentMatrix.Transform(p));
            return new PointF((float)v.x, (float)v.y);
        }
        internal PointF[] ToPixels(IEnumerable<gPoint> pts)
        {
            Matrix m = CurrentMatrix * View2Pixel();
            List<PointF> r = new List<PointF>();
            foreach (gPoint p in pts) { gPoint v = m.Transform(p); r.Add(new PointF((float)v.x, (float)v.y)); }
            return r.ToArray();
        }
        internal Color DisplayColor(Color c)
        {
            switch (ColorPalette)
            {
                case ColorDisplay.BlackAndWhite:
                case ColorDisplay.BlackWhite:
                    return Color.FromArgb(c.A, BkColor.GetBrightness() > 0.5 ? Color.Black : Color.White);
                case ColorDisplay.Grayscale:
                    int g = (int)(c.R * 0.3 + c.G * 0.59 + c.B * 0.11);
                    return Color.FromArgb(c.A, g, g, g);
            }
            return c;
        }
        Pen MakePen()
        {
            Pen pen = new Pen(DisplayColor(PenStyle.color), PenStyle.Width);
            float[] dash = PenStyle.LineType as float[];
            if (dash != null && dash.Length > 1) pen.DashPattern = dash;
            return pen;
        }

        public virtual void DrawLine(object sender, gPoint p1, gPoint p2)
        {
            if (graphics == null) return;
            using (Pen pen = MakePen()) graphics.DrawLine(pen, ToPixel(p1), ToPixel(p2));
        }
        public virtual void DrawPLine(object sender, gPoints pts)
        {
            if (graphics == null || pts == null || pts.Count < 2) return;
            using (Pen pen = MakePen()) graphics.DrawLines(pen, ToPixels(pts));
        }
        public void DrawSolidPolygon(object sender, gPoints pts) { DrawSolidPolygon(sender, pts, PolygonType.Normal); }
        public virtual void DrawSolidPolygon(object sender, gPoints pts, PolygonType type)
        {
            if (graphics == null || pts == null || pts.Count < 3) return;
            using (Brush b = new SolidBrush(DisplayColor(PenStyle.color))) graphics.FillPolygon(b, ToPixels(pts), FillMode.Alternate);
        }
        /// <summary>Draws a string in text space (baseline at y = 0, style.Ascent units high) through CurrentMatrix.</summary>
        public virtual void DrawString(object sender, grTextStyle style, grTextStyleExtra extra, string text, Box box)
        {
            if (graphics == null || string.IsNullOrEmpty(text)) return;
            PointF o = ToPixel(new gPoint(0, 0, 0)), px = ToPixel(new gPoint(1, 0, 0)), py = ToPixel(new gPoint(0, 1, 0));
            float unit = 100f;
            GraphicsState st = graphics.Save();
            try
            {
                // text space unit square (y down in GDI) onto the pixel parallelogram
                using (System.Drawing.Drawing2D.Matrix tm = new System.Drawing.Drawing2D.Matrix(
                    (px.X - o.X) / unit, (px.Y - o.Y) / unit, -(py.X - o.X) / unit, -(py.Y - o.Y) / unit, o.X, o.Y))
                    graphics.MultiplyTransform(tm);
                using (Font f = style.MakeFont(extra, unit))
                using (Brush b = new SolidBrush(DisplayColor(PenStyle.color)))
                    graphics.DrawString(text, f, b, 0, -style.BaselineOffset(f, unit), StringFormat.GenericTypographic);
            }
            catch (ArgumentException) { }
            finally { graphics.Restore(st); }
        }
        /// <summary>Draws an image over the rectangle (0,0)-(width,height) of the current coordinates.</summary>
        internal virtual void DrawImage(object sender, Image img, double width, double height)
        {
            if (graphics == null || img == null) return;
            PointF[] p = { ToPixel(new gPoint(0, height, 0)), ToPixel(new gPoint(width, height, 0)), ToPixel(new gPoint(0, 0, 0)) };
            try { graphics.DrawImage(img, p); } catch (ArgumentException) { } catch (OutOfMemoryException) { }
        }
    }

    /// <summary>The selection pass: instead of drawing, each primitive is tested against a pick point
    /// (with an aperture in pixels) or a window/crossing polygon in pixels.</summary>
    public class RenderSelect : vdRender
    {
        public enum SelectingMode { vdPointInside, Crossing }

        internal PointF mPick;
        internal float mAperture;
        internal PointF[] mWindow;
        internal SelectingMode mMode;
        internal bool mByPoint;
        internal bool Hit;
        internal bool AllInside = true;

        internal RenderSelect(vdRender view)
        {
            Width = view.Width; Height = view.Height; ViewCenter = view.ViewCenter; ViewSize = view.ViewSize; UpperLeft = view.UpperLeft;
            mWorld2View = view.mWorld2View; GlobalProperties = view.GlobalProperties;
        }

        void Test(PointF[] p, bool closed)
        {
            if (p.Length == 0) return;
            if (mByPoint)
            {
                for (int i = 0; i < p.Length; i++)
                {
                    PointF a = p[i], b = p[i + 1 < p.Length ? i + 1 : (closed ? 0 : i)];
                    if (SegDist(mPick, a, b) <= mAperture) { Hit = true; return; }
                }
                if (closed && Inside(p, mPick)) Hit = true;
                return;
            }
            foreach (PointF q in p)
            {
                if (Inside(mWindow, q)) Hit = true; else AllInside = false;
            }
            if (mMode == SelectingMode.Crossing && !Hit)
            {
                for (int i = 0; i + 1 < p.Length && !Hit; i++)
                    for (int j = 0; j < mWindow.Length && !Hit; j++)
                        if (Cross(p[i], p[i + 1], mWindow[j], mWindow[(j + 1) % mWindow.Length])) Hit = true;
                if (!Hit && closed && p.Length > 2 && Inside(p, mWindow[0])) Hit = true;
            }
        }
        internal bool Selected { get { return mByPoint || mMode == SelectingMode.Crossing ? Hit : Hit && AllInside; } }
        internal void Reset() { Hit = false; AllInside = true; }

        static float SegDist(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y, l = dx * dx + dy * dy;
            float t = l == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / l));
            float x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }
        internal static bool Inside(PointF[] poly, PointF p)
        {
            bool r = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X) r = !r;
            return r;
        }
        static bool Cross(PointF a, PointF b, PointF c, PointF d)
        {
            Func<PointF, PointF, PointF, float> o = (p, q, r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            return o(a, b, c) * o(a, b, d) <= 0 && o(c, d, a) * o(c, d, b) <= 0;
        }

        public override void DrawLine(object sender, gPoint p1, gPoint p2) { Test(new[] { ToPixel(p1), ToPixel(p2) }, false); }
        public override void DrawPLine(object sender, gPoints pts) { if (pts != null) Test(ToPixels(pts), false); }
        public override void DrawSolidPolygon(object sender, gPoints pts, PolygonType type) { if (pts != null) Test(ToPixels(pts), true); }
        public override void DrawString(object sender, grTextStyle style, grTextStyleExtra extra, string text, Box box)
        {
            Box b = style.GetBaseTextBox(text ?? "", extra);
            gPoints c = b.TogPoints();
            Test(ToPixels(c), true);
        }
        internal override void DrawImage(object sender, Image img, double width, double height)
        {
            Test(ToPixels(new[] { new gPoint(), new gPoint(width, 0, 0), new gPoint(width, height, 0), new gPoint(0, height, 0) }), true);
        }
    }

    /// <summary>A text font: glyphs are Ascent (1) unit high above the baseline.</summary>
    public class grTextStyle
    {
        internal string mFamily = "Arial";
        internal bool mItalic;

        public grTextStyle() { Extra = new grTextStyleExtra(); }
        public double Ascent { get { return 1.0; } }
        public grTextStyleExtra Extra { get; internal set; }
        /// <summary>Offset from the top of the text box down to the baseline, in text units.</summary>
        public double TopLeftOffsetY { get { return -Ascent; } }
        public bool IsClear() { return string.IsNullOrEmpty(mFamily); }

        internal Font MakeFont(grTextStyleExtra extra, float unit)
        {
            FontStyle fs = (extra != null && extra.Bold ? FontStyle.Bold : FontStyle.Regular) | (mItalic ? FontStyle.Italic : FontStyle.Regular);
            // the em size whose cap height is one unit
            return new Font(mFamily, unit / 0.716f, fs, GraphicsUnit.Pixel);
        }
        internal float BaselineOffset(Font f, float unit)
        {
            FontFamily ff = f.FontFamily;
            return f.Size * ff.GetCellAscent(f.Style) / ff.GetEmHeight(f.Style);
        }
        /// <summary>The box of a string in text units: from (0, descent) to (width, Ascent).</summary>
        public Box GetBaseTextBox(string text, grTextStyleExtra extra)
        {
            Box b = new Box();
            if (text == null) return b;
            double w = TextWidth(text, extra);
            b.AddPoint(new gPoint(0, -0.25 * Ascent, 0));
            b.AddPoint(new gPoint(w, Ascent, 0));
            return b;
        }
        static Bitmap sMeasure;
        internal double TextWidth(string text, grTextStyleExtra extra)
        {
            if (text.Length == 0) return 0;
            try
            {
                if (sMeasure == null) sMeasure = new Bitmap(1, 1);
                using (Graphics g = Graphics.FromImage(sMeasure))
                using (Font f = MakeFont(extra, 100f))
                    return g.MeasureString(text, f, PointF.Empty, StringFormat.GenericTypographic).Width / 100.0;
            }
            catch (Exception) { return text.Length * 0.8; }
        }
    }

    public class grTextStyleExtra
    {
        public bool Bold { get; set; }
    }

    /// <summary>A polygon region of the xy plane.</summary>
    public class Region
    {
        readonly gPoints mPoints;
        public Region(gPoints points) { mPoints = points; }
        public bool IsPointInside(gPoint p) { return mPoints.IsPointInside(p); }
    }
}

namespace VectorDraw.Render.GDIDraw
{
    /// <summary>Device contexts for metafiles (Windows gdi32).</summary>
    public class GDI
    {
        [DllImport("gdi32.dll", EntryPoint = "CreateDC")]
        static extern IntPtr CreateDCNative(string driver, string device, string output, IntPtr initData);
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        static extern bool DeleteDCNative(IntPtr dc);

        public static IntPtr IntCreateDC(string driver, string device, string output, IntPtr initData)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) throw new PlatformNotSupportedException("Metafile device contexts need Windows (gdi32).");
            return CreateDCNative(driver, device, output, initData);
        }
        public static void DeleteDC(IntPtr dc) { if (dc != IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Win32NT) DeleteDCNative(dc); }
    }
}
