// Stands in for VectorDraw (VectorDraw.Professional.vdObjects.vdDocument): the drawing document with its
// tables, layouts, view, events, commands, and its one file format (GZip-compressed XML ending in </Begin>).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;
using VectorDraw.WinMessages;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Professional.vdObjects
{
    using Control = System.Windows.Forms.Control;
    using ActionUtility = VectorDraw.Professional.ActionUtilities.ActionUtility;

    public enum lineWeightDisplay { DisplayOff, DisplayOn }

    public class vdDocument : vdPrimary
    {
        [Flags]
        public enum LockLayerMethodEnum
        {
            DisableAll = 0,
            EnableGetObjectsAtPoint = 1, EnableAddToSelections = 2, EnableGetObjectSnap = 4,
            EveryLayer = 8, llmWorkWithVisibleLayers = 16, dvnKeepFrozenLayersVisible = 32, MeasurementLayers = 64,
            StopEntityStackLogic = 128, StopLayerStackLogic = 256, StopBothStackLogic = 384,
        }
        [Flags]
        public enum OpenFlagsEnum { None = 0, SILENTOPEN = 1, KEEPREALALWAYS = 2 }

        public delegate void ActionEndEventHandler(object sender, string actionName);
        public delegate void ActionFinishEventHandler(object sender, object action);
        public delegate void ActionStartEventHandler(object sender, string actionName, ref bool cancel);
        public delegate void FilterActionPointEventHandler(object sender, object action, ref gPoint pt);
        public delegate void GenericErrorEventHandler(object sender, string Membername, string errormessage);
        public delegate void ActionJobLoopEventHandler(object sender, object action, ref bool cancel);
        public delegate void ActionJobLoopExEventHandler(object sender, object action, MessageManager.MSG msg, ref bool cancel);
        public delegate void AfterModifyObjectEventHandler(object sender, string propertyname);
        public delegate void BeforeModifyObjectEventHandler(object sender, string propertyname, object newvalue, ref bool cancel);
        public delegate void DrawFigureEventHandler(object sender, vdRender render, ref bool cancel);
        public delegate void FigureMouseOverEventHandler(object sender, vdFigure.FigureMouseEventArgs args);
        public delegate void GetFileImagePreviewEventHandler(object sender, string Filename, out Image img);
        public delegate void GetOpenFileFilterFormatEventHandler(ref string openFilter);
        public delegate void GetSaveFileFilterFormatEventHandler(ref string saveFilter);
        public delegate void IsValidOpenFormatEventHandler(object sender, string extension, ref bool success);
        public delegate void LoadUnknownFileName(object sender, string fileName, out bool success);
        public delegate void SaveUnknownFileName(object sender, string fileName, out bool success);
        public delegate void PolarTrackToolTipEventHandler(object sender, gPoint referencePoint, gPoint currentPoint, ref string tooltipText, ref bool cancel);
        public delegate void PromptEventHandler(object sender, ref string promptstr);

        public event ActionEndEventHandler ActionEnd;
        public event ActionFinishEventHandler ActionFinish;
        public event ActionStartEventHandler ActionStart;
        public event FilterActionPointEventHandler FilterActionPoint;
        public event GenericErrorEventHandler GenericError;
        public event ActionJobLoopEventHandler OnActionJobLoop;
        public event ActionJobLoopExEventHandler OnActionJobLoopEx;
        public event AfterModifyObjectEventHandler OnAfterModifyObject;
        public event BeforeModifyObjectEventHandler OnBeforeModifyObject;
        public event DrawFigureEventHandler OnDrawFigure;
        public event FigureMouseOverEventHandler OnFigureMouseOver;
        /// <summary>Raised for a preview of the file chosen in the open dialog (the plain dialog has no preview pane).</summary>
        public event GetFileImagePreviewEventHandler OnGetFileImagePreview;
        public event GetOpenFileFilterFormatEventHandler OnGetOpenFileFilterFormat;
        public event GetSaveFileFilterFormatEventHandler OnGetSaveFileFilterFormat;
        public event IsValidOpenFormatEventHandler OnIsValidOpenFormat;
        public event LoadUnknownFileName OnLoadUnknownFileName;
        public event PolarTrackToolTipEventHandler OnPolarTrackToolTip;
        public event ProgressEventHandler OnProgress;
        public event PromptEventHandler OnPrompt;
        public event SaveUnknownFileName OnSaveUnknownFileName;

        public static int ImageSaveSize = 2048;

        readonly vdLayers mLayers = new vdLayers();
        readonly vdBlocks mBlocks = new vdBlocks();
        readonly vdLineTypes mLineTypes = new vdLineTypes();
        readonly vdTextstyles mTextStyles = new vdTextstyles();
        readonly vdDimstyles mDimStyles = new vdDimstyles();
        readonly vdImages mImages = new vdImages();
        readonly vdLayouts mLayouts = new vdLayouts();
        readonly vdSelections mSelections = new vdSelections();
        readonly List<vdDocument> mXrefs = new List<vdDocument>();
        readonly Dictionary<ulong, vdPrimary> mHandles = new Dictionary<ulong, vdPrimary>();
        ulong mNextHandle = 1;
        vdLayout mModel;
        vdLayout mActiveLayout;
        vdLayer mActiveLayer;
        bool mFreezeModify, mFreezeDraw, mFreezeActions;
        internal Control mControl;
        internal bool mStale;
        internal string mPrompt;
        internal string[] mAccepted;

        public vdDocument()
        {
            mDocument = this;
            mLayers.mDoc = this; mBlocks.mDoc = this; mLineTypes.mDoc = this; mTextStyles.mDoc = this; mDimStyles.mDoc = this; mImages.mDoc = this; mLayouts.mDoc = this; mSelections.mDoc = this;
            FreezeModifyEvents = new vdStack<bool>(() => mFreezeModify, v => mFreezeModify = v);
            FreezeEntityDrawEvents = new vdStack<bool>(() => mFreezeDraw, v => mFreezeDraw = v);
            FreezeActionsStack = new vdStack<bool>(() => mFreezeActions, v => mFreezeActions = v);
            LockLayerMethodStack = new vdStack<LockLayerMethodEnum>(() => LockLayerMethod, v => LockLayerMethod = v);
            UndoHistory = new vdUndoHistory();
            Palette = new vdPalette();
            GlobalRenderProperties = new vdRenderGlobalProperties();
            FileProperties = new vdFileProperties();
            Activator = new vdActivator();
            CommandAction = new vdCommandAction(this);
            MeterProgress = new vdMeterProgress(this);
            PolarTrackDispProps = new vdDispProps();
            ToolTipDispProps = new vdDispProps();
            lunits = new LUnits();
            aunits = new AUnits();
            ActivePenColor = new vdColor(vdColor.ColorType.ByLayer);
            ActiveHatchProperties = new vdHatchProperties();
            BasePoint = new gPoint();
            OsnapDialogKey = Keys.F3;
            osnapMode = OsnapMode.END;
            LockLayerMethod = LockLayerMethodEnum.EnableGetObjectSnap;
            SupportPath = "";
            NewModel();
            EnsureDefaults();
        }

        void NewModel()
        {
            mModel = new vdLayout { Name = "Model" };
            mModel.SetUnRegisterDocument(this);
            mActiveLayout = mModel;
        }

        #region tables and settings
        public vdLayers Layers { get { return mLayers; } }
        public vdBlocks Blocks { get { return mBlocks; } }
        public vdLineTypes LineTypes { get { return mLineTypes; } }
        public vdTextstyles TextStyles { get { return mTextStyles; } }
        public vdDimstyles DimStyles { get { return mDimStyles; } }
        public vdImages Images { get { return mImages; } }
        public vdLayouts LayOuts { get { return mLayouts; } }
        public vdSelections Selections { get { return mSelections; } }
        public vdLayout Model { get { return mModel; } }
        public vdDocuments ExternalReferences { get { return new vdDocuments(mXrefs); } }
        public vdLayout ActiveLayOut
        {
            get { return mActiveLayout; }
            set { if (value != null && RaiseBeforeModify(this, "ActiveLayOut", value)) { mActiveLayout = value; RaiseAfterModify(this, "ActiveLayOut"); } }
        }
        public vdLayout ActionLayout { get { return mActiveLayout; } }
        public vdLayer ActiveLayer
        {
            get { return mActiveLayer; }
            set { if (value != null && value != mActiveLayer && RaiseBeforeModify(this, "ActiveLayer", value)) { mActiveLayer = value; RaiseAfterModify(this, "ActiveLayer"); } }
        }
        public void SetActiveLayer(vdLayer layer) { ActiveLayer = layer; }
        public vdTextstyle ActiveTextStyle { get; private set; }
        public vdDimstyle ActiveDimStyle { get; set; }
        public vdHatchProperties ActiveHatchProperties { get; set; }
        public vdColor ActivePenColor { get; private set; }
        public vdPalette Palette { get; private set; }
        public vdRenderGlobalProperties GlobalRenderProperties { get; private set; }
        public vdFileProperties FileProperties { get; private set; }
        public vdUndoHistory UndoHistory { get; private set; }
        public vdActivator Activator { get; private set; }
        public vdCommandAction CommandAction { get; private set; }
        public ActionUtility ActionUtility { get { return new ActionUtility(this, mActiveLayout); } }
        public vdMeterProgress MeterProgress { get; private set; }
        public vdDispProps PolarTrackDispProps { get; private set; }
        public vdDispProps ToolTipDispProps { get; private set; }
        public vdRender ActiveRender { get { return mActiveLayout.Render; } }
        public LUnits lunits { get; private set; }
        public AUnits aunits { get; private set; }
        public string FileName { get; private set; }
        public string SupportPath { get; set; }
        public gPoint BasePoint { get; set; }
        public OpenFlagsEnum Openflags { get; set; }
        public lineWeightDisplay LineWeightDisplay { get; set; }
        public bool DisableShowPrinterPaper { get; set; }
        public bool EnableAutoGripOn { get; set; }
        public bool OrthoMode { get; set; }
        public OsnapMode osnapMode { get; set; }
        public bool OsnapModePreserve { get; set; }
        public Keys OsnapDialogKey { get; set; }
        public bool PenCapsSquare { get; set; }
        public bool PolarTrack { get; set; }
        /// <summary>With PolarTrack and PolarTrackLock, picked directions snap to multiples of this angle (radians).</summary>
        public double PolarTrackAngle { get; set; }
        public bool PolarTrackLock { get; set; }
        public bool ShowUCSAxis { get; set; }
        public string ToolTipText { get; set; }
        /// <summary>While set, the control gives the user's clicks and keys to no action.</summary>
        public bool FreezeActions { get { return mFreezeActions; } set { mFreezeActions = value; } }
        public vdStack<bool> FreezeActionsStack { get; private set; }
        public vdStack<bool> FreezeEntityDrawEvents { get; private set; }
        public vdStack<bool> FreezeModifyEvents { get; private set; }
        public LockLayerMethodEnum LockLayerMethod { get; set; }
        public vdStack<LockLayerMethodEnum> LockLayerMethodStack { get; private set; }

        /// <summary>Adds what every document has: layer "0", the line types Solid, ByLayer, ByBlock and Dash,
        /// the text and dimension style "Standard", and the active layer.</summary>
        public void EnsureDefaults()
        {
            mLineTypes.Add("Solid", null);
            mLineTypes.Add("ByLayer", null);
            mLineTypes.Add("ByBlock", null);
            mLineTypes.Add("Dash", new float[] { 6, 3 });
            vdLayer zero = mLayers.Add("0");
            if (zero.LineType == null) zero.LineType = mLineTypes.Solid;
            if (mActiveLayer == null || mActiveLayer.Deleted) mActiveLayer = zero;
            ActiveTextStyle = mTextStyles.FindName("Standard") ?? mTextStyles.Add("Standard");
            if (ActiveDimStyle == null) ActiveDimStyle = mDimStyles.Add("Standard");
            if (mActiveLayout == null) mActiveLayout = mModel;
        }
        /// <summary>Empties the document: figures, tables, layouts, references.</summary>
        public void ClearAll()
        {
            mLayers.RemoveAll(); mBlocks.RemoveAll(); mLineTypes.RemoveAll(); mTextStyles.RemoveAll(); mDimStyles.RemoveAll();
            mImages.RemoveAll(); mLayouts.RemoveAll(); mSelections.RemoveAll(); mXrefs.Clear(); mHandles.Clear();
            mNextHandle = 1;
            mActiveLayer = null; ActiveDimStyle = null; ActiveTextStyle = null;
            XProperties.RemoveAll();
            Control c = mControl;
            NewModel();
            mModel.Render.Width = c != null ? c.ClientSize.Width : mModel.Render.Width;
            mModel.Render.Height = c != null ? c.ClientSize.Height : mModel.Render.Height;
            mModel.Render.control = c;
            FileName = "";
        }
        public void New() { ClearAll(); EnsureDefaults(); Redraw(true); }
        /// <summary>Removes the figures and table objects marked Deleted.</summary>
        public void ClearEraseItems()
        {
            foreach (vdEntities ents in AllEntityLists()) ents.mList.RemoveAll(f => f.Deleted);
            foreach (vdBlock b in mBlocks) if (b.Deleted) mBlocks.RemoveItem(b);
            foreach (vdImageDef d in mImages) if (d.Deleted) mImages.RemoveItem(d);
            foreach (vdLayer l in mLayers) if (l.Deleted && l != mActiveLayer) mLayers.RemoveItem(l);
            foreach (ulong h in new List<ulong>(mHandles.Keys)) if (mHandles[h].Deleted) mHandles.Remove(h);
        }
        public void ClearLayoutEntities(vdLayout layout) { layout.Entities.RemoveAll(); }

        internal IEnumerable<vdLayout> AllLayouts() { yield return mModel; foreach (vdLayout l in mLayouts) yield return l; }
        internal IEnumerable<vdEntities> AllEntityLists()
        {
            foreach (vdLayout l in AllLayouts()) yield return l.Entities;
            foreach (vdBlock b in mBlocks) yield return b.Entities;
        }
        #endregion

        #region handles
        internal vdPrimary FindHandle(ulong h) { vdPrimary p; return mHandles.TryGetValue(h, out p) ? p : null; }
        internal void RegisterHandle(vdPrimary p, ulong h)
        {
            if (h == 0 || (mHandles.ContainsKey(h) && mHandles[h] != p)) h = mNextHandle;
            if (p.mHandle != null && p.mHandle.Value != 0 && FindHandle(p.mHandle.Value) == p) mHandles.Remove(p.mHandle.Value);
            p.mHandle = new vdHandle(h);
            mHandles[h] = p;
            if (h >= mNextHandle) mNextHandle = h + 1;
        }
        public void RegisterObjectHandle(vdFigure figure, vdHandle handle) { figure.SetUnRegisterDocument(this); RegisterHandle(figure, handle.Value); }
        /// <summary>The object of this document with the handle, when it is of the given type.</summary>
        public vdPrimary FindFromHandle(vdHandle handle, Type type)
        {
            vdPrimary p = handle == null ? null : FindHandle(handle.Value);
            return p != null && (type == null || type.IsInstanceOfType(p)) ? p : null;
        }
        public vdPrimariesList GetPrimaries(bool onlyRegistered)
        {
            vdPrimariesList r = new vdPrimariesList();
            foreach (vdPrimary p in mHandles.Values) if (!p.Deleted) r.AddItem(p);
            return r;
        }
        #endregion

        #region events
        internal bool RaiseBeforeModify(object sender, string prop, object value)
        {
            if (mFreezeModify || OnBeforeModifyObject == null) return true;
            bool cancel = false;
            OnBeforeModifyObject(sender, prop, value, ref cancel);
            return !cancel;
        }
        internal void RaiseAfterModify(object sender, string prop)
        {
            if (!mFreezeModify && OnAfterModifyObject != null) OnAfterModifyObject(sender, prop);
        }
        internal bool RaiseDrawFigure(vdFigure fig, vdRender render)
        {
            if (mFreezeDraw || OnDrawFigure == null) return false;
            bool cancel = false;
            OnDrawFigure(fig, render, ref cancel);
            return cancel;
        }
        internal bool HasFigureMouseOver { get { return OnFigureMouseOver != null; } }
        internal void RaiseProgress(long percent, string job) { if (OnProgress != null) OnProgress(this, percent, job); }
        internal void RaiseError(string member, string message) { if (GenericError != null) GenericError(this, member, message); }
        internal void RaiseFigureMouseOver(vdFigure fig, vdFigure.FigureMouseEventArgs.FigureMouseAction action)
        {
            if (OnFigureMouseOver != null) OnFigureMouseOver(this, new vdFigure.FigureMouseEventArgs(fig, action));
        }
        internal string RaisePolarTrackToolTip(gPoint reference, gPoint current)
        {
            if (!PolarTrack || OnPolarTrackToolTip == null) return null;
            string text = reference.Distance2D(current).ToString();
            bool cancel = false;
            OnPolarTrackToolTip(this, reference, current, ref text, ref cancel);
            return cancel ? null : text;
        }
        internal bool RaiseActionStart(string name)
        {
            bool cancel = false;
            if (ActionStart != null) ActionStart(this, name, ref cancel);
            return !cancel;
        }
        internal void RaiseActionEnd(BaseAction action, string name)
        {
            if (ActionFinish != null) ActionFinish(this, action);
            if (ActionEnd != null) ActionEnd(this, name);
        }
        internal gPoint RaiseFilterPoint(BaseAction action, gPoint p)
        {
            if (FilterActionPoint != null) FilterActionPoint(this, action, ref p);
            return p;
        }
        internal bool RaiseJobLoop(BaseAction action, MessageManager.MSG msg)
        {
            bool cancel = false;
            if (OnActionJobLoop != null) OnActionJobLoop(this, action, ref cancel);
            if (OnActionJobLoopEx != null) OnActionJobLoopEx(this, action, msg, ref cancel);
            return cancel;
        }
        #endregion

        #region view
        public gPoint ViewCenter { get { return mActiveLayout.ViewCenter; } set { mActiveLayout.ViewCenter = value; } }
        public double ViewSize { get { return mActiveLayout.ViewSize; } set { mActiveLayout.ViewSize = value; } }
        public Matrix World2ViewMatrix { get { return mActiveLayout.World2ViewMatrix; } }
        public Matrix View2WorldMatrix { get { return mActiveLayout.World2ViewMatrix.GetInvertion(); } }
        public Matrix World2PixelMatrix { get { return mActiveLayout.Render.World2Pixelmatrix; } }
        /// <summary>The user coordinate system is the world's.</summary>
        public Matrix User2WorldMatrix { get { return new Matrix(); } }
        /// <summary>
        /// In this stub, World2UserMatrix is also always the identity, whereas VectorDraw's follows
        /// the document's active user coordinate system.
        /// </summary>
        public Matrix World2UserMatrix { get { return new Matrix(); } }

        public void ZoomExtents() { mActiveLayout.ZoomExtents(); }
        public void ZoomWindow(gPoint p1, gPoint p2) { mActiveLayout.ZoomWindow(p1, p2); }
        public void ZoomPrevious()
        {
            if (mActiveLayout.mPreviousViews.Count == 0) return;
            KeyValuePair<gPoint, double> v = mActiveLayout.mPreviousViews.Pop();
            mActiveLayout.ViewCenter = v.Key;
            mActiveLayout.ViewSize = v.Value;
        }
        /// <summary>Draws the active layout again (into the control's picture when there is one) and shows it.</summary>
        public void Redraw(bool now)
        {
            vdRender r = mActiveLayout.Render;
            r.BkColor = Palette.Background;
            mStale = false;
            r.StartDraw(true);
            r.EndDraw();
            if (now && mControl != null) mControl.Update();
        }
        internal void InvalidateControl() { if (mControl != null) mControl.Invalidate(); }
        // an object changed: the picture is drawn again before it is next shown
        internal void InvalidatePicture() { mStale = true; InvalidateControl(); }
        public void Invalidate(Rectangle rect) { if (mControl != null) mControl.Invalidate(rect); }
        public void Invalidate(Box box, double margin) { Redraw(false); }
        /// <summary>Draws a figure now over the picture (while an action runs).</summary>
        public void ActionDrawFigure(vdFigure figure) { ActionDrawFigure(figure, false); }
        public void ActionDrawFigure(vdFigure figure, bool erase)
        {
            vdRender r = mActiveLayout.Render;
            if (r.graphics == null) return;
            r.Init();
            figure.Draw(r);
            InvalidateControl();
        }
        #endregion

        #region commands
        public void Prompt(string text)
        {
            string s = text;
            if (OnPrompt != null && s != null) OnPrompt(this, ref s); // null puts back the command line's own prompt: no message
            mPrompt = s;
            VectorDraw.Professional.Control.VDrawBaseControl c = mControl as VectorDraw.Professional.Control.VDrawBaseControl;
            if (c != null) c.ShowPrompt(s);
        }
        /// <summary>Gives the text to the running action as if typed (a point "x,y[,z]", or a word).</summary>
        public void SendCommandActionString(string text)
        {
            BaseAction a = mActiveLayout.Waiting;
            if (a != null) a.TakeString(text);
        }
        public void ActionAdd(BaseAction action)
        {
            action.mDoc = this;
            if (action.mLayout == null) action.mLayout = mActiveLayout;
            action.mLayout.mActions.Add(action);
        }
        public void MergeSelection(vdSelection selection)
        {
            foreach (vdFigure f in selection)
            {
                vdFigure c = f.Document == this ? f : (vdFigure)f.Clone(this);
                if (!mActiveLayout.Entities.FindItem(c)) mActiveLayout.Entities.AddItem(c);
            }
        }
        #endregion

        #region files
        /// <summary>The document in its file format: GZip-compressed XML whose text ends with "&lt;/Begin&gt;".</summary>
        public MemoryStream ToStream(bool forSave)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true))
            using (XmlWriter w = XmlWriter.Create(gz, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = false }))
            {
                w.WriteStartElement("Begin");
                w.WriteAttributeString("version", "1");
                Serializer s = new Serializer(w, this);
                s.WriteFull(this, "Document");
                w.WriteEndElement();
            }
            ms.Position = 0;
            return ms;
        }
        /// <summary>Replaces the document's content with the drawing held in the stream.</summary>
        public bool LoadFromMemory(MemoryStream stream, bool forOpen)
        {
            XElement root;
            try
            {
                stream.Position = 0;
                using (GZipStream gz = new GZipStream(stream, CompressionMode.Decompress, true)) root = XElement.Load(gz);
            }
            catch (Exception e) when (e is InvalidDataException || e is XmlException)
            {
                RaiseError("LoadFromMemory", "The data is not a drawing of this program: " + e.Message);
                return false;
            }
            XElement docEl = root.Element("F");
            if (root.Name != "Begin" || docEl == null) { RaiseError("LoadFromMemory", "The data holds no drawing."); return false; }
            Control c = mControl;
            ClearAll();
            DeSerializer d = new DeSerializer(this, null);
            d.ReadInto(this, docEl);
            EnsureDefaults();
            foreach (vdBlock b in d.Xrefs) LoadXref(b);
            mModel.Render.control = c;
            if (forOpen) RaiseAfterOpen();
            return true;
        }
        static readonly string[] sRaster = { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tiff", ".gif" };
        /// <summary>Opens a .vdcl/.vdml drawing (or a file of any other name in that form, as the blocks and templates the
        /// program ships under .dwg names), or a raster image as an image drawing; other formats go to
        /// OnIsValidOpenFormat/OnLoadUnknownFileName.</summary>
        public bool Open(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            if (!File.Exists(fileName)) { RaiseError("Open", "File not found: " + fileName); return false; }
            bool ok;
            byte[] head = File.ReadAllBytes(fileName);
            if (ext == ".vdcl" || ext == ".vdml" || (head.Length > 2 && head[0] == 0x1f && head[1] == 0x8b)) ok = LoadFromMemory(new MemoryStream(head), true);
            else if (Array.IndexOf(sRaster, ext) >= 0) ok = OpenImage(fileName);
            else
            {
                bool valid = false;
                if (OnIsValidOpenFormat != null) OnIsValidOpenFormat(this, ext, ref valid);
                ok = false;
                if (valid && OnLoadUnknownFileName != null) OnLoadUnknownFileName(this, fileName, out ok);
                else RaiseError("Open", "Opening " + ext + " files is not rebuilt in this program; .vdcl, .vdml and raster images open.");
            }
            if (ok) { FileName = fileName; RaiseAfterOpen(); }
            return ok;
        }
        void RaiseAfterOpen() { VectorDraw.Professional.Control.VDrawBaseControl c = mControl as VectorDraw.Professional.Control.VDrawBaseControl; if (c != null) c.RaiseAfterOpen(); }
        bool OpenImage(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            ClearAll();
            EnsureDefaults();
            vdImageDef def = mImages.Add(Path.GetFileNameWithoutExtension(fileName));
            def.FileName = fileName;
            def.InternalSetBytes(new ByteArray(bytes));
            if (def.Image == null) { RaiseError("Open", "Not a readable image: " + fileName); return false; }
            vdImage img = new vdImage(this, def, new gPoint(), def.Width, 0);
            mModel.Entities.AddItem(img);
            ZoomExtents();
            return true;
        }
        static readonly string[] sPictures = { ".bmp", ".gif", ".jpg", ".jpeg", ".tif", ".tiff", ".png", ".ico" };
        /// <summary>Saves as .vdcl/.vdml, or as a picture of the drawing (BMP, GIF, JPG, TIF, PNG, ICO); SVG and PDF are
        /// refused; other formats go to OnSaveUnknownFileName.</summary>
        public bool SaveAs(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            bool ok = false;
            if (ext == ".vdcl" || ext == ".vdml")
            {
                using (MemoryStream ms = ToStream(true)) File.WriteAllBytes(fileName, ms.ToArray());
                ok = true;
            }
            else if (Array.IndexOf(sPictures, ext) >= 0) ok = SavePicture(fileName, ext);
            else if (ext == ".svg" || ext == ".pdf")
                throw new NotSupportedException("Writing " + ext.Substring(1).ToUpperInvariant() + " files is not rebuilt in this program; the drawing saves as a picture (BMP, GIF, JPG, TIF, PNG, ICO): " + fileName);
            else if (OnSaveUnknownFileName != null) OnSaveUnknownFileName(this, fileName, out ok);
            else RaiseError("SaveAs", "Saving " + ext + " files is not rebuilt in this program; .vdcl and .vdml save.");
            if (ok) FileName = fileName;
            return ok;
        }
        /// <summary>The active layout's figures drawn on the background colour, ImageSaveSize pixels on the longer side
        /// (an icon: 256, kept as PNG inside the .ico).</summary>
        bool SavePicture(string fileName, string ext)
        {
            vdLayout l = ActiveLayOut;
            Box b = l.Entities.GetBoundingBox(true, true);
            if (b.IsEmpty) b = new Box(new gPoint(), new gPoint(1, 1, 0));
            b.TransformBy(l.World2ViewMatrix);
            int max = ext == ".ico" ? 256 : ImageSaveSize;
            double w = Math.Max(b.Width, 1e-9), h = Math.Max(b.Height, 1e-9);
            int pw = w >= h ? max : Math.Max(1, (int)(max * w / h)), ph = h >= w ? max : Math.Max(1, (int)(max * h / w));
            using (Bitmap bmp = new Bitmap(pw, ph))
            {
                using (Graphics g = Graphics.FromImage(bmp)) l.RenderToGraphics(g, b, pw, ph);
                if (ext != ".ico")
                {
                    System.Drawing.Imaging.ImageFormat[] formats = { System.Drawing.Imaging.ImageFormat.Bmp, System.Drawing.Imaging.ImageFormat.Gif, System.Drawing.Imaging.ImageFormat.Jpeg,
                        System.Drawing.Imaging.ImageFormat.Jpeg, System.Drawing.Imaging.ImageFormat.Tiff, System.Drawing.Imaging.ImageFormat.Tiff, System.Drawing.Imaging.ImageFormat.Png };
                    bmp.Save(fileName, formats[Array.IndexOf(sPictures, ext)]);
                    return true;
                }
                using (MemoryStream png = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(File.Create(fileName)))
                {
                    bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    bw.Write((short)0); bw.Write((short)1); bw.Write((short)1);
                    bw.Write((byte)(pw % 256)); bw.Write((byte)(ph % 256)); bw.Write((short)0); bw.Write((short)1); bw.Write((short)32);
                    bw.Write((int)png.Length); bw.Write(22);
                    bw.Write(png.ToArray());
                }
            }
            return true;
        }
        /// <summary>Opens the external reference's drawing (its path as given, or found in the support path).</summary>
        internal void LoadXref(vdBlock b)
        {
            string path = b.ExternalReferencePath;
            List<string> dirs = new List<string>();
            if (!string.IsNullOrEmpty(FileName)) dirs.Add(Path.GetDirectoryName(FileName));
            dirs.AddRange((SupportPath ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            string found = File.Exists(path) ? path : null;
            foreach (string d in dirs) if (found == null && File.Exists(Path.Combine(d.Trim(), Path.GetFileName(path)))) found = Path.Combine(d.Trim(), Path.GetFileName(path));
            if (found == null) { RaiseError("ReloadExternalReferences", "External reference not found: " + path); return; }
            vdDocument x = new vdDocument { SupportPath = SupportPath };
            if (!x.Open(found)) return;
            if (b.mXref != null) mXrefs.Remove(b.mXref);
            b.mXref = x;
            mXrefs.Add(x);
        }
        public void ReloadExternalReferences()
        {
            mXrefs.Clear();
            foreach (vdBlock b in mBlocks) if (b.IsXref) LoadXref(b);
        }
        /// <summary>Asks for a drawing to open: a string, or a string[] when multiselect is set; null when cancelled.</summary>
        public object GetOpenFileNameDlg(int flags, string initialDir, short multiselect, Control owner)
        {
            string filter = "Drawings (*.vdcl;*.vdml)|*.vdcl;*.vdml|Images (*.png;*.jpg;*.bmp;*.tif)|*.png;*.jpg;*.jpeg;*.bmp;*.tif;*.tiff|All files (*.*)|*.*";
            if (OnGetOpenFileFilterFormat != null) OnGetOpenFileFilterFormat(ref filter);
            using (OpenFileDialog d = new OpenFileDialog { Filter = filter.TrimEnd('|'), InitialDirectory = initialDir ?? "", Multiselect = multiselect != 0 })
            {
                if (d.ShowDialog(owner) != DialogResult.OK) return null;
                if (multiselect != 0) return d.FileNames;
                return d.FileName;
            }
        }
        /// <summary>Asks for a file name to save to (also returned in path).</summary>
        public object GetSaveFileNameDlg(string fileName, out string path)
        {
            path = null;
            string filter = "Drawings (*.vdcl)|*.vdcl|Drawings (*.vdml)|*.vdml";
            if (OnGetSaveFileFilterFormat != null) OnGetSaveFileFilterFormat(ref filter);
            using (SaveFileDialog d = new SaveFileDialog { Filter = filter.TrimEnd('|'), FileName = fileName ?? "" })
            {
                if (d.ShowDialog() != DialogResult.OK) return null;
                path = d.FileName;
                return path;
            }
        }
        #endregion

        #region saving
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            foreach (vdLineType l in mLineTypes) serializer.WriteFull(l, "LineType");
            foreach (vdTextstyle t in mTextStyles) serializer.WriteFull(t, "TextStyle");
            foreach (vdLayer l in mLayers) serializer.WriteFull(l, "Layer");
            foreach (vdImageDef i in mImages) serializer.WriteFull(i, "Image");
            foreach (vdBlock b in mBlocks) serializer.WriteFull(b, "Block");
            foreach (vdDimstyle d in mDimStyles) serializer.WriteFull(d, "DimStyle");
            serializer.WriteFull(mModel, "Model");
            foreach (vdLayout l in mLayouts) serializer.WriteFull(l, "Layout");
            serializer.Serialize(mActiveLayer, "ActiveLayer");
            serializer.Serialize(ActiveTextStyle, "ActiveTextStyle");
            serializer.Serialize(Palette.Background, "Background");
            serializer.Serialize(BasePoint, "BasePoint");
            serializer.Serialize(lunits, "lunits");
            serializer.Serialize(osnapMode, "osnapMode");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "LineType": mLineTypes.AddItem((vdLineType)value); break;
                case "TextStyle": mTextStyles.AddItem((vdTextstyle)value); break;
                case "Layer": mLayers.AddItem((vdLayer)value); break;
                case "Image": mImages.AddItem((vdImageDef)value); break;
                case "Block": mBlocks.AddItem((vdBlock)value); break;
                case "DimStyle": mDimStyles.AddItem((vdDimstyle)value); break;
                case "Model": break;
                case "Layout": mLayouts.AddItem((vdLayout)value); break;
                case "ActiveLayer": mActiveLayer = (vdLayer)value; break;
                case "ActiveTextStyle": ActiveTextStyle = (vdTextstyle)value; break;
                case "Background": Palette.Background = (Color)value; break;
                case "BasePoint": BasePoint = (gPoint)value; break;
                case "lunits": lunits = (LUnits)value; break;
                case "osnapMode": osnapMode = (OsnapMode)value; break;
                default: return false;
            }
            return true;
        }
        #endregion
    }
}
