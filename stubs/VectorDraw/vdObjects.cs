// Stands in for VectorDraw (VectorDraw.Professional.vdObjects): the base objects, colours, handles, document
// settings, printing and the small helper types of the document model. vdDocument is in vdDocument.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace VectorDraw.Professional.vdObjects
{
    public delegate void ProgressEventHandler(object sender, long percent, string jobDescription);

    public class vdBaseObject
    {
        internal vdDocument mDocument;

        public vdDocument Document { get { return mDocument; } }

        public virtual void SetUnRegisterDocument(vdDocument document)
        {
            bool changed = mDocument != document;
            mDocument = document;
            vdPrimary p = this as vdPrimary;
            if (changed && p != null && document != null) p.CallDocumentSelected(document);
        }

        /// <summary>Called by property setters before a change. The stand-in keeps no undo history: nothing in
        /// the program undoes the document's edits (the events of RaiseOnBefore/AfterModify carry the edits).</summary>
        public void AddHistory(string propName, object newValue) { }

        public bool RaiseOnBeforeModify(string propName, object newValue)
        {
            return mDocument == null || mDocument.RaiseBeforeModify(this, propName, newValue);
        }
        public void RaiseOnAfterModify(string propName)
        {
            if (mDocument != null) mDocument.RaiseAfterModify(this, propName);
        }

        public virtual void GetTableDependecies(vdTableDependeciesArgs args) { }
        public virtual bool IsTableObjectDependOn(vdPrimary table) { return false; }

        // set a property through the modify events; false when a handler cancelled it
        internal bool SetValue<T>(ref T field, T value, string propName)
        {
            if (!RaiseOnBeforeModify(propName, value)) return false;
            field = value;
            OnChanged();
            RaiseOnAfterModify(propName);
            return true;
        }
        internal virtual void OnChanged() { }
    }

    public class vdObject : vdBaseObject
    {
    }

    public class vdPrimary : vdObject, IDisposable
    {
        internal vdHandle mHandle;
        bool mDeleted;
        vdXProperties mXProperties;

        public bool Deleted { get { return mDeleted; } set { if (mDeleted != value) SetValue(ref mDeleted, value, "Deleted"); } }
        public vdHandle Handle { get { if (mHandle == null) mHandle = new vdHandle(); return mHandle; } }
        public int Id { get { return (int)Handle.Value; } }
        public bool IsDocumentRegister { get { return mDocument != null && mHandle != null && mHandle.Value != 0 && mDocument.FindHandle(mHandle.Value) == this; } }
        public vdXProperties XProperties { get { if (mXProperties == null) mXProperties = new vdXProperties(); return mXProperties; } }
        internal bool HasXProperties { get { return mXProperties != null && mXProperties.Count > 0; } }

        /// <summary>Gives the object a handle of its document.</summary>
        public void Register() { if (mDocument != null && (mHandle == null || mHandle.Value == 0 || mDocument.FindHandle(mHandle.Value) != this)) mDocument.RegisterHandle(this, 0); }

        public virtual void setDocumentDefaults() { }
        public virtual void InitializeProperties() { }
        public virtual void Update() { }
        public virtual void Invalidate() { if (mDocument != null) mDocument.InvalidatePicture(); }
        public virtual void MatchProperties(vdPrimary from, vdDocument document) { }
        public virtual void Serialize(Serializer serializer)
        {
            serializer.Serialize((long)Handle.Value, "Handle");
            if (mDeleted) serializer.Serialize(true, "Deleted");
            if (HasXProperties) foreach (vdXProperty x in XProperties) serializer.Serialize(x, "XProperty");
        }
        public virtual bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            switch (fieldname)
            {
                case "Handle": deserializer.SetHandle(this, (ulong)(long)value); return true;
                case "Deleted": mDeleted = (bool)value; return true;
                case "XProperty": XProperties.AddItem((vdXProperty)value); return true;
            }
            return false;
        }
        /// <summary>A copy of the object for the given document (made through the object's own Serialize/DeSerialize).</summary>
        public virtual vdPrimary Clone(vdDocument document)
        {
            return (vdPrimary)DeSerializer.CopyObject(this, document ?? mDocument);
        }
        protected virtual void OnDocumentSelected(vdDocument document) { }
        internal void CallDocumentSelected(vdDocument document) { OnDocumentSelected(document); }
        public void Dispose() { }
    }

    public class vdColor : vdBaseObject
    {
        public enum ColorType { ByColor = 0, ByLayer = 1, ByBlock = 2, LTGRAY = 3 }

        ColorType mFlag = ColorType.ByColor;
        Color mColor = Color.White;

        public vdColor() { }
        public vdColor(Color color) { mColor = color; }
        public vdColor(ColorType type) { mFlag = type; if (type == ColorType.LTGRAY) mColor = Color.LightGray; }
        public vdColor(vdColor color) { CopyFrom(color); }

        public ColorType ColorFlag { get { return mFlag; } set { mFlag = value; if (value == ColorType.LTGRAY) mColor = Color.LightGray; } }
        public bool ByLayer { get { return mFlag == ColorType.ByLayer; } set { mFlag = value ? ColorType.ByLayer : ColorType.ByColor; } }
        public bool ByBlock { get { return mFlag == ColorType.ByBlock; } }
        public Color SystemColor { get { return mColor; } set { mColor = value; if (mFlag != ColorType.ByColor && mFlag != ColorType.LTGRAY) mFlag = ColorType.ByColor; } }
        public int AlphaBlending { get { return mColor.A; } set { mColor = Color.FromArgb(Math.Max(0, Math.Min(255, value)), mColor); } }

        public Color AsSystemColor() { return mColor; }
        public void CopyFrom(vdColor c) { if (c == null) return; mFlag = c.mFlag; mColor = c.mColor; }
        internal void Set(ColorType flag, Color c) { mFlag = flag; mColor = c; }
    }

    /// <summary>A stack of settings: Push keeps the current value and sets a new one; Pop brings the kept value back.</summary>
    public class vdStack<T>
    {
        readonly Stack<T> mKept = new Stack<T>();
        readonly Func<T> mGet;
        readonly Action<T> mSet;

        internal vdStack(Func<T> get, Action<T> set) { mGet = get; mSet = set; }
        public void Push(T value) { mKept.Push(mGet()); mSet(value); }
        public void Pop() { if (mKept.Count > 0) mSet(mKept.Pop()); }
    }

    /// <summary>Undo switches and groups. The stand-in records no undo steps (see vdBaseObject.AddHistory);
    /// it keeps the enable stack and the group nesting that the program sets.</summary>
    public class vdUndoHistory
    {
        readonly Stack<bool> mEnable = new Stack<bool>();
        readonly Stack<string> mGroups = new Stack<string>();
        bool mEnabled = true;

        public void PushEnable(bool enable) { mEnable.Push(mEnabled); mEnabled = enable; }
        public void PopEnable() { if (mEnable.Count > 0) mEnabled = mEnable.Pop(); }
        public void StoreUndoGroup(bool begin) { StoreUndoGroup(begin, ""); }
        public void StoreUndoGroup(bool begin, string name)
        {
            if (begin) mGroups.Push(name);
            else if (mGroups.Count > 0) mGroups.Pop();
        }
    }

    /// <summary>The document's colours: the background and the 256 indexed colours.</summary>
    public class vdPalette
    {
        readonly vdColor[] mColors = new vdColor[256];

        public vdPalette()
        {
            Color[] basic = { Color.Black, Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta, Color.White, Color.Gray, Color.LightGray };
            for (int i = 0; i < 256; i++)
                mColors[i] = new vdColor(i < basic.Length ? basic[i] : Color.FromArgb((i * 53) % 256, (i * 97) % 256, (i * 151) % 256));
            Background = Color.Black;
        }

        public Color Background { get; set; }
        public vdColor this[int index] { get { return mColors[index]; } }

        public vdPalette AsSystemPalette()
        {
            vdPalette p = new vdPalette();
            p.Background = Background;
            for (int i = 0; i < 256; i++) p.mColors[i].CopyFrom(mColors[i]);
            return p;
        }
    }

    public class vdHatchProperties : vdBaseObject
    {
        vdColor mFillColor = new vdColor(Color.Black);

        public vdHatchProperties() { }
        public vdHatchProperties(VdConstFill mode) { FillMode = mode; }

        public vdColor FillColor { get { return mFillColor; } set { mFillColor = value ?? new vdColor(); } }
        public VdConstFill FillMode { get; set; }
        /// <summary>Transparency of a solid fill, 0 (opaque) to 255.</summary>
        public int Solid2dTransparency { get; set; }

        internal void CopyFrom(vdHatchProperties h)
        {
            mFillColor = new vdColor(h.mFillColor); FillMode = h.FillMode; Solid2dTransparency = h.Solid2dTransparency;
        }
    }

    public class vdRenderGlobalProperties
    {
        public enum SelectionPreviewFlags { On = 1, SelectionOnly = 2, ObjectsUnderCursor = 4, Style3DVisibility = 8 }

        public vdRenderGlobalProperties() { CurveResolution = 360; GripColor = Color.Blue; GripSize = 9; PickSize = 5; AxisSize = 20; CursorPickColor = Color.White; CursorAxisColor = Color.White; PickAdd = true; SelectionPreviewColor = Color.Orange; }

        public int CurveResolution { get; set; }
        public string CustomRenderTypeName { get; set; }
        public Color GripColor { get; internal set; }
        public int GripSize { get; internal set; }
        public bool PickAdd { get; internal set; }
        /// <summary>Size in pixels of the pick box drawn at the cursor and used for picking.</summary>
        public int PickSize { get; set; }
        /// <summary>Length in pixels of the cursor's cross hairs.</summary>
        public int AxisSize { get; set; }
        public Color CursorPickColor { get; set; }
        public Color CursorAxisColor { get; set; }
        public SelectionPreviewFlags SelectionPreview { get; set; }
        public Color SelectionPreviewColor { get; set; }

        /// <summary>A render for drawing into a bitmap: set its graphics, size and view, then Init and StartDraw.</summary>
        public static vdRender CreateFormsPreviewRender() { return new vdRender(); }
    }

    public class vdHandle
    {
        public vdHandle() { }
        public vdHandle(ulong value) { Value = value; }

        public ulong Value { get; internal set; }
        public void SetValueFromString(string s) { Value = Convert.ToUInt64(s.Trim(), 16); }
        public string ToStringValue() { return Value.ToString("X"); }
    }

    public class vdFileProperties
    {
        public enum FilePermissionsEnum { NONE, Allowed, NoPermission, NoRightsToChange, ReadOnly, ReadWrite, SpecialUser1 }
        public enum Compression { GZip, Custom }
        public enum DWGImportFlags { Versions = 1, BlocksInvisible = 2, OnlyEntitiesInCurrentLayOut = 4, OnlyEntitiesInCurrentLayOutFast = 8 }

        public vdFileProperties() { DoublePrecision = 17; FilePermissions = FilePermissionsEnum.Allowed; }

        public Compression CompressionMethod { get; set; }
        /// <summary>Significant digits of the numbers written to a saved drawing.</summary>
        public int DoublePrecision { get; set; }
        public FilePermissionsEnum FilePermissions { get; set; }
        public DWGImportFlags ImportDWGFlags { get; set; }
    }

    public class vdXProperty : vdPrimary
    {
        public string Name { get; set; }
        public object PropValue { get; set; }

        public override void Serialize(Serializer serializer)
        {
            serializer.Serialize(Name, "Name");
            serializer.Serialize(PropValue, "PropValue");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (fieldname == "Name") Name = (string)value;
            else if (fieldname == "PropValue") PropValue = value;
            else return false;
            return true;
        }
    }

    public class TransformedFigure
    {
        internal TransformedFigure(vdFigure fig, Matrix m) { Entity = fig; ObjectToWorldMatrix = m; }
        public vdFigure Entity { get; private set; }
        public Matrix ObjectToWorldMatrix { get; private set; }
    }

    public class SelectedObject
    {
        public TransformedFigure SelectedEntity { get; internal set; }
        public vdArray<TransformedFigure> Owners { get; internal set; }
    }

    public class SelectedObjectArray : vdArray<SelectedObject> { }

    public class TableCellID
    {
        public TableCellID(int row, int column) { Row = row; Column = column; }
        public int Row { get; private set; }
        public int Column { get; private set; }
    }

    public interface IvdHatchFigure
    {
        vdHatchProperties HatchProperties { get; set; }
    }

    public interface IAlignToView
    {
        bool AlignToView { get; set; }
        int AlignToViewSize { get; set; }
    }

    public class vdGdiPenStyle
    {
        public Color color { get; set; }
        /// <summary>The dash pattern (a float[] from vdLineType.GetgrLineType), null for solid.</summary>
        public object LineType { get; set; }
        internal float Width = 1;

        public void CopyFrom(vdGdiPenStyle p) { color = p.color; LineType = p.LineType; Width = p.Width; }
    }

    public class vdDispProps
    {
        internal Point Offset;
        public void SetOffsetXY(int x, int y) { Offset = new Point(x, y); }
    }

    /// <summary>Progress of a long job: raises the document's OnProgress.</summary>
    public class vdMeterProgress
    {
        readonly vdDocument mDoc;
        string mJob;
        internal vdMeterProgress(vdDocument doc) { mDoc = doc; }

        public bool RaiseOnPaint { get; set; }
        public void start(string job, long total) { mJob = job; mDoc.RaiseProgress(0, job); }
        public void stop() { mDoc.RaiseProgress(100, mJob); }
    }

    public struct MARGINS
    {
        public int Left, Top, Right, Bottom;
        public MARGINS(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class vdFilterObject
    {
        public delegate void FilterPropertyEventHandler(vdFilterObject sender, vdFigure fig, ref bool pass);
        public event FilterPropertyEventHandler FilterProperty;

        internal bool Pass(vdFigure fig)
        {
            bool pass = true;
            if (FilterProperty != null) FilterProperty(this, fig, ref pass);
            return pass;
        }
    }

    /// <summary>Types that the document may create when it reads a drawing.</summary>
    public class vdActivator
    {
        internal readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        public void AddType(Type type) { Types[type.FullName] = type; }
    }

    public class PrinterScale
    {
        public PrinterScale(double paperUnits, double drawingUnits) { PaperUnits = paperUnits; DrawingUnits = drawingUnits; }
        internal double PaperUnits, DrawingUnits;
    }

    /// <summary>Prints a window of a layout on one page through System.Drawing.Printing.</summary>
    public class vdPrint : vdBaseObject
    {
        readonly PrintDocument mPrinter = new PrintDocument();
        bool mFit = true;
        bool mCenter;

        public vdRender.ColorDisplay ColorPalette { get; set; }
        public vdLayout Layout { get; private set; }
        public MARGINS margins { get; set; }
        public PrinterScale PrintScale { get; set; }
        public Box PrintWindow { get; set; }

        public void SetLayout(vdLayout layout) { Layout = layout; }
        public DialogResult PrinterSetup()
        {
            using (PrintDialog d = new PrintDialog()) { d.Document = mPrinter; d.UseEXDialog = true; return d.ShowDialog(); }
        }
        public PrintDocument UpdatePrinterFromProperties()
        {
            MARGINS m = margins;
            mPrinter.DefaultPageSettings.Margins = new Margins(m.Left, m.Right, m.Top, m.Bottom);
            return mPrinter;
        }
        public void UpdatePropertiesFromPrinter(PrintDocument printer)
        {
            Margins m = printer.DefaultPageSettings.Margins;
            margins = new MARGINS(m.Left, m.Top, m.Right, m.Bottom);
            mPrinter.PrinterSettings = printer.PrinterSettings;
            mPrinter.DefaultPageSettings = printer.DefaultPageSettings;
        }
        public void PrintExtents() { if (Layout != null) PrintWindow = Layout.Entities.GetBoundingBox(true, true); }
        public void PrintScaleToFit() { mFit = true; }
        public void CenterDrawingToPaper() { mCenter = true; }
        public void Update() { UpdatePrinterFromProperties(); }
        public void PrintOutPage()
        {
            if (Layout == null) return;
            if (PrintWindow == null || PrintWindow.IsEmpty) PrintExtents();
            PrintPageEventHandler h = (s, e) =>
            {
                Rectangle area = e.MarginBounds;
                Box w = PrintWindow;
                double scale = mFit || PrintScale == null ? Math.Min(area.Width / w.Width, area.Height / w.Height)
                    : PrintScale.PaperUnits / PrintScale.DrawingUnits * 100 / 25.4;
                int pw = (int)(w.Width * scale), ph = (int)(w.Height * scale);
                int x = mCenter ? area.Left + (area.Width - pw) / 2 : area.Left, y = mCenter ? area.Top + (area.Height - ph) / 2 : area.Top;
                e.Graphics.TranslateTransform(x, y);
                Layout.RenderToGraphics(e.Graphics, w, pw, ph, ColorPalette, Color.White);
                e.HasMorePages = false;
            };
            mPrinter.PrintPage += h;
            try { mPrinter.Print(); }
            finally { mPrinter.PrintPage -= h; }
        }
    }
}
