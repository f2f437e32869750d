// Stands in for VectorDraw (VectorDraw.Professional.vdPrimaries): the figure base class with its draw protocol,
// and the table objects (layers, layouts, blocks, images, text styles, line types, dimension styles).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using VectorDraw.Serialize;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Professional.vdPrimaries
{
    using Control = System.Windows.Forms.Control;
    using ActionUtility = VectorDraw.Professional.ActionUtilities.ActionUtility;

    public class vdFigure : vdPrimary
    {
        public enum VisibilityEnum { Visible = 0, Invisible = 1 }

        public class FigureMouseEventArgs : EventArgs
        {
            public enum FigureMouseAction { MouseEnter, MouseLeave, MouseHover, MouseMove }
            internal FigureMouseEventArgs(vdFigure fig, FigureMouseAction action) { Entity = fig; MouseAction = action; }
            public vdFigure Entity { get; private set; }
            public FigureMouseAction MouseAction { get; private set; }
        }

        protected Box mBoundBox = new Box();
        protected Matrix mEcsMatrix;
        protected gPoints mGipPoints;

        vdLayer mLayer;
        vdColor mPenColor = new vdColor(vdColor.ColorType.ByLayer);
        vdLineType mLineType;
        double mLineTypeScale = 1;
        VdConstLineWeight mLineWeight = VdConstLineWeight.LW_BYLAYER;
        double mPenWidth;
        bool mHighLight, mShowGrips;
        VisibilityEnum mVisibility;

        public vdFigure() { }

        public ulong HandleId { get { return Handle.Value; } }
        public vdLayer Layer { get { return mLayer; } set { if (mLayer != value) SetValue(ref mLayer, value, "Layer"); } }
        public vdColor PenColor { get { return mPenColor; } set { SetValue(ref mPenColor, value ?? new vdColor(vdColor.ColorType.ByLayer), "PenColor"); } }
        public vdLineType LineType { get { return mLineType; } set { SetValue(ref mLineType, value, "LineType"); } }
        public double LineTypeScale { get { return mLineTypeScale; } set { SetValue(ref mLineTypeScale, value, "LineTypeScale"); } }
        public VdConstLineWeight LineWeight { get { return mLineWeight; } set { SetValue(ref mLineWeight, value, "LineWeight"); } }
        /// <summary>Pen width in drawing units (0: thin).</summary>
        public double PenWidth { get { return mPenWidth; } set { SetValue(ref mPenWidth, value, "PenWidth"); } }
        public bool HighLight { get { return mHighLight; } set { if (mHighLight != value) SetValue(ref mHighLight, value, "HighLight"); } }
        public bool ShowGrips { get { return mShowGrips; } set { if (mShowGrips != value) SetValue(ref mShowGrips, value, "ShowGrips"); } }
        public VisibilityEnum visibility { get { return mVisibility; } set { SetValue(ref mVisibility, value, "visibility"); } }

        internal override void OnChanged() { Update(); }
        public override void Update() { mBoundBox = new Box(); mEcsMatrix = null; mGipPoints = null; }

        /// <summary>Object to world matrix.</summary>
        public virtual Matrix ECSMatrix { get { if (mEcsMatrix == null) mEcsMatrix = MakeEcs(); return mEcsMatrix; } }
        internal virtual Matrix MakeEcs() { return new Matrix(); }

        /// <summary>Bounding box in world coordinates.</summary>
        public virtual Box BoundingBox
        {
            get
            {
                if (mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();
                    gPoints pts = OutlinePoints();
                    if (pts != null && pts.Count > 0)
                    {
                        ECSMatrix.Transform(pts);
                        mBoundBox.AddPoints(pts);
                    }
                }
                return mBoundBox;
            }
        }
        // points in object coordinates that outline the figure (boxes, picking, snapping)
        internal virtual gPoints OutlinePoints() { return new gPoints(); }
        // the figure's own primitives, drawn with its ECS pushed
        internal virtual void DrawPrimitives(vdRender render) { }

        public override void setDocumentDefaults()
        {
            if (Document == null) return;
            mLayer = Document.ActiveLayer;
            mPenColor = new vdColor(Document.ActivePenColor);
            mLineType = Document.LineTypes.FindName("ByLayer");
            mLineWeight = VdConstLineWeight.LW_BYLAYER;
            Update();
        }
        public override void MatchProperties(vdPrimary from, vdDocument document)
        {
            vdFigure f = from as vdFigure;
            if (f == null) return;
            if (document != null && f.Document != document && f.mLayer != null) mLayer = document.Layers.FindName(f.mLayer.Name) ?? document.Layers.Add(f.mLayer.Name);
            else mLayer = f.mLayer;
            mPenColor = new vdColor(f.mPenColor);
            mLineType = f.mLineType;
            mLineTypeScale = f.mLineTypeScale;
            mLineWeight = f.mLineWeight;
            mPenWidth = f.mPenWidth;
            mVisibility = f.mVisibility;
            Update();
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mLayer, "Layer");
            serializer.Serialize(mPenColor, "PenColor");
            if (mLineType != null) serializer.Serialize(mLineType, "LineType");
            if (mLineTypeScale != 1) serializer.Serialize(mLineTypeScale, "LineTypeScale");
            serializer.Serialize(mLineWeight, "LineWeight");
            if (mPenWidth != 0) serializer.Serialize(mPenWidth, "PenWidth");
            if (mVisibility != VisibilityEnum.Visible) serializer.Serialize(mVisibility, "visibility");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Layer": mLayer = (vdLayer)value; break;
                case "PenColor": mPenColor = (vdColor)value; break;
                case "LineType": mLineType = (vdLineType)value; break;
                case "LineTypeScale": mLineTypeScale = (double)value; break;
                case "LineWeight": mLineWeight = (VdConstLineWeight)value; break;
                case "PenWidth": mPenWidth = (double)value; break;
                case "visibility": mVisibility = (VisibilityEnum)value; break;
                default: return false;
            }
            return true;
        }
        public override void GetTableDependecies(vdTableDependeciesArgs args)
        {
            if (mLineType != null) args.AddItem(mLineType);
            if (mLayer != null) args.AddObject(mLayer);
        }
        public override bool IsTableObjectDependOn(vdPrimary table)
        {
            return table != null && (table == mLayer || table == mLineType);
        }

        #region drawing
        public virtual vdRender.DrawStatus Draw(vdRender render)
        {
            if (ListStart(render)) return render.StatusDraw;
            vdRender.DrawStatus st = PrepareBeforeDraw(render);
            if (st == vdRender.DrawStatus.Successed)
            {
                // Passed: drawn as a part of an owner figure (a table's cell, say)
                if (render.Nested) st = vdRender.DrawStatus.Passed;
                render.PushMatrix(ECSMatrix);
                DrawPrimitives(render);
                render.PopMatrix();
            }
            AfterDraw(render);
            if (ListEnd(render)) st = render.StatusDraw;
            return st;
        }
        /// <summary>Display lists are not kept: always false (draw now).</summary>
        public bool ListStart(vdRender render) { return false; }
        public bool ListEnd(vdRender render) { return false; }
        /// <summary>Rejects hidden figures, raises the document's OnDrawFigure and sets the figure's pen.</summary>
        public vdRender.DrawStatus PrepareBeforeDraw(vdRender render)
        {
            if (Deleted || mVisibility == VisibilityEnum.Invisible) return vdRender.DrawStatus.Rejected;
            if (mLayer != null && (!mLayer.On || mLayer.Frozen)) return vdRender.DrawStatus.Rejected;
            if (Document != null && Document.RaiseDrawFigure(this, render)) return vdRender.DrawStatus.Rejected;
            render.PushPenstyle(GetRenderColor(render));
            render.mFigurePens.Push(this);
            return vdRender.DrawStatus.Successed;
        }
        public void AfterDraw(vdRender render)
        {
            if (render.mFigurePens.Count == 0 || render.mFigurePens.Peek() != this) return;
            render.mFigurePens.Pop();
            render.PopPenstyle();
            if (mShowGrips && !(render is RenderSelect)) DrawGrips(render);
        }
        public vdGdiPenStyle GetRenderColor(vdRender render)
        {
            vdGdiPenStyle p = new vdGdiPenStyle();
            Color c = mPenColor.SystemColor;
            if (mPenColor.ByLayer) c = mLayer != null ? mLayer.PenColor.SystemColor : Color.White;
            else if (mPenColor.ByBlock) c = render.PenStyle.color;
            p.color = c;
            vdLineType lt = mLineType;
            if (lt != null && lt.Name == "ByLayer" && mLayer != null) lt = mLayer.LineType;
            else if (lt != null && lt.Name == "ByBlock") lt = null;
            p.LineType = lt != null ? lt.GetgrLineType() : (mPenColor.ByBlock ? render.PenStyle.LineType : null);
            if (mHighLight) p.LineType = new float[] { 4, 3 };
            p.Width = mPenWidth > 0 && render.PixelSize > 0 ? (float)Math.Max(1, mPenWidth / render.PixelSize) : 1;
            return p;
        }
        public void DrawGrips(vdRender render)
        {
            gPoints g = GetGripPoints();
            if (g == null || render.graphics == null) return;
            float s = render.GlobalProperties.GripSize;
            using (Pen pen = new Pen(render.GlobalProperties.GripColor))
                foreach (gPoint p in g)
                {
                    PointF q = render.ToPixel(p);
                    render.graphics.DrawRectangle(pen, q.X - s / 2, q.Y - s / 2, s, s);
                }
        }
        public virtual bool Is3dSectionVisible(Matrix section) { return true; }
        #endregion

        #region editing
        /// <summary>Grip points in world coordinates.</summary>
        public virtual gPoints GetGripPoints()
        {
            gPoints g = new gPoints();
            g.AddRange(GripsInObject());
            ECSMatrix.Transform(g);
            return g;
        }
        internal virtual gPoints GripsInObject() { return new gPoints(); }
        public virtual void MoveGripPointsAt(Int32Array indexes, double dx, double dy, double dz)
        {
            if (indexes == null || indexes.Count == 0) return;
            Matrix m = new Matrix();
            m.TranslateMatrix(dx, dy, dz);
            Transformby(m);
        }
        public virtual void Transformby(Matrix mat)
        {
            TransformGeometry(mat);
            Update();
        }
        internal virtual void TransformGeometry(Matrix mat) { }
        public virtual vdEntities Explode() { vdEntities e = new vdEntities(); e.SetUnRegisterDocument(Document); return e; }
        public virtual bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            gPoints outline = OutlinePoints();
            ECSMatrix.Transform(outline);
            if ((mode & OsnapMode.END) != 0) foreach (gPoint p in GetGripPoints()) osnaps.Add(p);
            if ((mode & OsnapMode.CEN) != 0)
            {
                gPoint c = OsnapCenter();
                if (c != null) osnaps.Add(ECSMatrix.Transform(c));
            }
            if ((mode & OsnapMode.PER) != 0 && LastPoi != null)
                for (int i = 1; i < outline.Count; i++) osnaps.Add(vdGeom.Foot(LastPoi, outline[i - 1], outline[i]));
            return osnaps.Count > 0;
        }
        internal virtual gPoint OsnapCenter() { return null; }
        /// <summary>The point of the figure nearest to the given world point.</summary>
        public gPoint getClosestPointTo(gPoint pt)
        {
            gPoints o = OutlinePoints();
            ECSMatrix.Transform(o);
            gPoint best = null;
            double bd = double.MaxValue;
            for (int i = 0; i < o.Count; i++)
            {
                gPoint f = i == 0 ? o[0] : vdGeom.Foot(pt, o[i - 1], o[i]);
                double d = f.Distance3D(pt);
                if (d < bd) { bd = d; best = f; }
            }
            return best;
        }
        /// <summary>Intersections of the outlines of the two figures (world coordinates). OF_NORMAL also
        /// counts points on the extension of straight lines.</summary>
        public bool IntersectWith(vdFigure other, VdConstInters mode, gPoints points)
        {
            gPoints a = OutlinePoints(), b = other.OutlinePoints();
            ECSMatrix.Transform(a);
            other.ECSMatrix.Transform(b);
            bool extA = mode == VdConstInters.OF_NORMAL && this is vdLine, extB = mode == VdConstInters.OF_NORMAL && other is vdLine;
            int n = points.Count;
            for (int i = 1; i < a.Count; i++)
                for (int j = 1; j < b.Count; j++)
                {
                    gPoint p = vdGeom.SegCross(a[i - 1], a[i], b[j - 1], b[j], extA, extB);
                    if (p != null && points.FindPoint(p) < 0) points.Add(p);
                }
            return points.Count > n;
        }
        #endregion
    }

    public class vdLayer : vdPrimary
    {
        bool mFrozen, mLock, mOn = true;
        string mName = "";
        vdColor mPenColor = new vdColor(Color.White);
        VdConstLineWeight mLineWeight = VdConstLineWeight.LW_DEFAULT;
        vdLineType mLineType;

        public vdLayer() { }

        public string Name { get { return mName; } set { SetValue(ref mName, value, "Name"); } }
        public bool Frozen { get { return mFrozen; } set { SetValue(ref mFrozen, value, "Frozen"); } }
        public bool Lock { get { return mLock; } set { SetValue(ref mLock, value, "Lock"); } }
        public bool On { get { return mOn; } set { SetValue(ref mOn, value, "On"); } }
        public vdColor PenColor { get { return mPenColor; } set { SetValue(ref mPenColor, value ?? new vdColor(), "PenColor"); } }
        public VdConstLineWeight LineWeight { get { return mLineWeight; } set { SetValue(ref mLineWeight, value, "LineWeight"); } }
        public vdLineType LineType { get { return mLineType; } set { SetValue(ref mLineType, value, "LineType"); } }

        /// <summary>The figures of the document's layouts and blocks (or of the given layout only) that lie on this layer.</summary>
        public vdEntities GetReferenceObjects() { return GetReferenceObjects(null); }
        public vdEntities GetReferenceObjects(vdLayout layout)
        {
            vdEntities r = new vdEntities();
            r.SetUnRegisterDocument(Document);
            if (Document == null) return r;
            foreach (vdEntities ents in layout == null ? Document.AllEntityLists() : new[] { layout.Entities })
                foreach (vdFigure f in ents) if (f.Layer == this && !f.Deleted) r.AddFigure(f);
            return r;
        }

        public override void MatchProperties(vdPrimary from, vdDocument document)
        {
            vdLayer l = from as vdLayer;
            if (l == null) return;
            mFrozen = l.mFrozen; mLock = l.mLock; mOn = l.mOn; mPenColor = new vdColor(l.mPenColor); mLineWeight = l.mLineWeight;
            mLineType = l.mLineType == null || document == null ? l.mLineType : document.LineTypes.FindName(l.mLineType.Name);
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mName, "Name");
            serializer.Serialize(mFrozen, "Frozen");
            serializer.Serialize(mLock, "Lock");
            serializer.Serialize(mOn, "On");
            serializer.Serialize(mPenColor, "PenColor");
            serializer.Serialize(mLineWeight, "LineWeight");
            if (mLineType != null) serializer.Serialize(mLineType, "LineType");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": mName = (string)value; break;
                case "Frozen": mFrozen = (bool)value; break;
                case "Lock": mLock = (bool)value; break;
                case "On": mOn = (bool)value; break;
                case "PenColor": mPenColor = (vdColor)value; break;
                case "LineWeight": mLineWeight = (VdConstLineWeight)value; break;
                case "LineType": mLineType = (vdLineType)value; break;
                default: return false;
            }
            return true;
        }
    }

    /// <summary>A space of figures with its own view: the Model or a paper layout.</summary>
    public class vdLayout : vdPrimary
    {
        readonly vdEntities mEntities = new vdEntities();
        internal readonly vdRender mRender = new vdRender();
        // the idle action (always first) and the actions waiting for the user, innermost last
        internal readonly List<BaseAction> mActions = new List<BaseAction>();
        internal BaseAction mIdle;
        internal Stack<KeyValuePair<gPoint, double>> mPreviousViews = new Stack<KeyValuePair<gPoint, double>>();

        public vdLayout() { mEntities.mOwner = this; mIdle = new BaseAction(null, this); mActions.Add(mIdle); mRender.mLayout = this; }

        public string Name { get; set; }
        public vdEntities Entities { get { return mEntities; } }
        public vdRender Render { get { return mRender; } }
        public vdRender ActiveActionRender { get { return mRender; } }
        public vdActions Actions { get { return new vdActions(mActions); } }
        public BaseAction ActiveAction { get { return mActions.FindLast(a => !a.mDone); } }
        public BaseAction OverAllActiveAction { get { return mActions[mActions.Count - 1]; } }
        /// <summary>The innermost action waiting for the user, null when only the idle one runs.</summary>
        internal BaseAction Waiting { get { BaseAction a = ActiveAction; return a == mIdle ? null : a; } }
        public ActionUtility ActionUtility { get { return Document == null ? null : new ActionUtility(Document, this); } }
        /// <summary>
        /// Fixed to null in this stub, so callers here never get an active viewport; in VectorDraw,
        /// a paper layout can have an active viewport, and this property returns it.
        /// </summary>
        public vdPrimary ActiveViewPort { get { return null; } }
        public int DisplayWidth { get { return mRender.Width; } }
        public int DisplayHeight { get { return mRender.Height; } }
        public double PixelSize { get { return mRender.PixelSize; } }
        public gPoint ViewDir { get { return new gPoint(mRender.View2Worldmatrix.TransformVector(new Vector(0, 0, 1))); } }
        public Matrix World2ViewMatrix { get { return mRender.mWorld2View; } }
        public gPoint ViewCenter
        {
            get { return mRender.ViewCenter; }
            set { if (Document == null || Document.RaiseBeforeModify(this, "ViewCenter", value)) { mRender.ViewCenter = new gPoint(value); RaiseOnAfterModify("ViewCenter"); } }
        }
        public double ViewSize
        {
            get { return mRender.ViewSize; }
            set { if (value > 0 && (Document == null || Document.RaiseBeforeModify(this, "ViewSize", value))) { mRender.ViewSize = value; RaiseOnAfterModify("ViewSize"); } }
        }

        public override void SetUnRegisterDocument(vdDocument document)
        {
            base.SetUnRegisterDocument(document);
            mEntities.SetUnRegisterDocument(document);
            mIdle.mDoc = document;
            if (document != null) mRender.GlobalProperties = document.GlobalRenderProperties;
        }

        internal void SetView(gPoint center, double size, bool remember)
        {
            if (remember) mPreviousViews.Push(new KeyValuePair<gPoint, double>(new gPoint(ViewCenter), ViewSize));
            ViewCenter = center;
            ViewSize = size;
        }
        public void ZoomExtents()
        {
            Box b = mEntities.GetBoundingBox(true, true);
            if (b.IsEmpty) return;
            b.TransformBy(World2ViewMatrix);
            double aspect = mRender.Width / (double)Math.Max(1, mRender.Height);
            double size = Math.Max(b.Height, b.Width / aspect) * 1.05;
            SetView(b.MidPoint, size > 0 ? size : 1, true);
        }
        internal void ZoomWindow(gPoint p1, gPoint p2)
        {
            Box b = new Box(World2ViewMatrix.Transform(p1), World2ViewMatrix.Transform(p2));
            double aspect = mRender.Width / (double)Math.Max(1, mRender.Height);
            double size = Math.Max(b.Height, b.Width / aspect);
            if (size > 0) SetView(b.MidPoint, size, true);
        }

        /// <summary>Draws the layout's figures into the graphics, showing the box (view coordinates) over width x height pixels.</summary>
        public void RenderToGraphics(Graphics g, Box box, int width, int height)
        {
            RenderToGraphics(g, box, width, height, mRender.ColorPalette, Document != null ? Document.Palette.Background : Color.Black);
        }
        internal void RenderToGraphics(Graphics g, Box box, int width, int height, vdRender.ColorDisplay palette, Color background)
        {
            vdRender r = new vdRender { graphics = g, Width = width, Height = height, ColorPalette = palette, BkColor = background };
            r.mWorld2View = mRender.mWorld2View;
            r.GlobalProperties = mRender.GlobalProperties;
            r.ViewCenter = box.MidPoint;
            r.ViewSize = Math.Max(box.Height, box.Width * height / Math.Max(1, width));
            r.Init();
            r.StartDraw(true);
            DrawAll(r);
            r.EndDraw();
        }
        internal void DrawAll(vdRender r)
        {
            r.Init();
            foreach (vdFigure f in mEntities) f.Draw(r);
        }
        /// <summary>Draws the picture again (the grips and highlights the figures have now) and shows it.</summary>
        public void RefreshGraphicsControl(Control control) { if (control == null) return; if (Document != null) Document.mStale = true; control.Refresh(); }

        public void ActionAdd(CmdMoveGripPoints action) { if (Document != null) Document.ActionAdd(action); }

        internal RenderSelect PickRender(Point p, int pickSize)
        {
            RenderSelect rs = new RenderSelect(mRender);
            rs.mByPoint = true; rs.mPick = p; rs.mAperture = Math.Max(1, pickSize);
            return rs;
        }
        internal bool Pickable(vdFigure f, vdDocument.LockLayerMethodEnum method)
        {
            if (f.Deleted || f.visibility == vdFigure.VisibilityEnum.Invisible) return false;
            if (f.Layer != null && (!f.Layer.On || f.Layer.Frozen)) return false;
            if (f.Layer != null && f.Layer.Lock && (method & (vdDocument.LockLayerMethodEnum.EnableGetObjectsAtPoint | vdDocument.LockLayerMethodEnum.EveryLayer)) == 0) return false;
            return true;
        }
        /// <summary>The topmost figure under the pixel point.</summary>
        public vdFigure GetEntityFromPoint(Point p, int pickSize, bool ignoreLockLayers, vdDocument.LockLayerMethodEnum method)
        {
            RenderSelect rs = PickRender(p, pickSize);
            List<vdFigure> l = new List<vdFigure>(mEntities);
            for (int i = l.Count - 1; i >= 0; i--)
            {
                if (!Pickable(l[i], ignoreLockLayers ? vdDocument.LockLayerMethodEnum.EveryLayer : method)) continue;
                rs.Reset(); rs.Init();
                l[i].Draw(rs);
                if (rs.Hit) return l[i];
            }
            return null;
        }
        /// <summary>The innermost figures under the pixel point (going into inserts), with their object-to-world matrices.</summary>
        public void GetInnerEntitiesListFromPoint(vdEntities ents, Point p, int pickSize, out vdArray<vdFigure> figs, out vdArray<Matrix> matrices, bool ignoreLockLayers)
        {
            figs = new vdArray<vdFigure>();
            matrices = new vdArray<Matrix>();
            List<KeyValuePair<vdFigure, Matrix>> found = new List<KeyValuePair<vdFigure, Matrix>>();
            CollectInner(ents, new Matrix(), PickRender(p, pickSize), null, found, null);
            foreach (KeyValuePair<vdFigure, Matrix> kv in found) { figs.AddItem(kv.Key); matrices.AddItem(kv.Value); }
        }
        void CollectInner(vdEntities ents, Matrix toWorld, RenderSelect rs, List<TransformedFigure> owners, List<KeyValuePair<vdFigure, Matrix>> found, SelectedObjectArray sel)
        {
            List<vdFigure> l = new List<vdFigure>(ents);
            for (int i = l.Count - 1; i >= 0; i--)
            {
                vdFigure f = l[i];
                if (!Pickable(f, vdDocument.LockLayerMethodEnum.EveryLayer)) continue;
                rs.Reset(); rs.Init(); rs.PushBlockMatrix(toWorld);
                bool hit;
                vdInsert ins = f as vdInsert;
                if (ins != null && ins.Block != null)
                {
                    f.Draw(rs);
                    hit = rs.Hit;
                    if (!hit) continue;
                    List<TransformedFigure> o = new List<TransformedFigure>(owners ?? new List<TransformedFigure>());
                    o.Add(new TransformedFigure(ins, toWorld));
                    CollectInner(ins.BlockEntities(), ins.ECSMatrix * toWorld, rs, o, found, sel);
                    continue;
                }
                f.Draw(rs);
                if (!rs.Selected) continue;
                found.Add(new KeyValuePair<vdFigure, Matrix>(f, toWorld));
                if (sel != null)
                {
                    SelectedObject so = new SelectedObject { SelectedEntity = new TransformedFigure(f, f.ECSMatrix * toWorld), Owners = new vdArray<TransformedFigure>() };
                    if (owners != null) foreach (TransformedFigure t in owners) so.Owners.AddItem(t);
                    sel.AddItem(so);
                }
            }
        }
        /// <summary>The innermost figures crossing the window given by points in view coordinates.</summary>
        public SelectedObjectArray GetTransformedSelectedObjects(gPoints viewPoints, bool crossing)
        {
            SelectedObjectArray r = new SelectedObjectArray();
            Box b = new Box();
            b.AddPoints(viewPoints);
            Matrix v2p = mRender.View2Pixel();
            List<PointF> poly = new List<PointF>();
            foreach (gPoint p in b.TogPoints()) { gPoint q = v2p.Transform(p); poly.Add(new PointF((float)q.x, (float)q.y)); }
            RenderSelect rs = new RenderSelect(mRender) { mWindow = poly.ToArray(), mMode = crossing ? RenderSelect.SelectingMode.Crossing : RenderSelect.SelectingMode.vdPointInside };
            CollectInner(mEntities, new Matrix(), rs, null, new List<KeyValuePair<vdFigure, Matrix>>(), r);
            return r;
        }
        /// <summary>Indexes of the figure's grips that lie in the box (view coordinates).</summary>
        public Int32Array getGripIndexes(vdFigure fig, Box box)
        {
            Int32Array r = new Int32Array();
            gPoints g = fig.GetGripPoints();
            for (int i = 0; g != null && i < g.Count; i++)
                if (box.PointInBox(World2ViewMatrix.Transform(g[i]))) r.AddItem(i);
            return r;
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(ViewCenter, "ViewCenter");
            serializer.Serialize(ViewSize, "ViewSize");
            foreach (vdFigure f in mEntities) serializer.Serialize(f, "Entity");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; break;
                case "ViewCenter": mRender.ViewCenter = (gPoint)value; break;
                case "ViewSize": mRender.ViewSize = (double)value; break;
                case "Entity": if (value != null) mEntities.AddItem((vdFigure)value); break;
                default: return false;
            }
            return true;
        }
    }

    public class vdActions
    {
        readonly List<BaseAction> mList;
        internal vdActions(List<BaseAction> l) { mList = l; }
        public int Count { get { return mList.Count; } }
        /// <summary>The actions, innermost first (the idle action last).</summary>
        public BaseAction[] ToArray() { BaseAction[] a = mList.ToArray(); Array.Reverse(a); return a; }
    }

    public class vdBlock : vdPrimary
    {
        readonly vdEntities mEntities = new vdEntities();
        gPoint mOrigin = new gPoint();
        string mXrefPath;
        internal vdDocument mXref;

        public vdBlock() { mEntities.mOwner = this; }
        public vdBlock(vdDocument document, string name) : this() { SetUnRegisterDocument(document); Name = name; }

        public string Name { get; set; }
        /// <summary>The block's figures; for a loaded external reference, those of its model.</summary>
        public vdEntities Entities { get { return mXref != null ? mXref.Model.Entities : mEntities; } }
        public gPoint Origin { get { return mOrigin; } set { SetValue(ref mOrigin, new gPoint(value), "Origin"); } }
        public bool IsXref { get { return !string.IsNullOrEmpty(mXrefPath); } }
        public string ExternalReferencePath { get { return mXrefPath; } set { mXrefPath = value; mXref = null; if (Document != null && IsXref) Document.LoadXref(this); } }
        public vdDocument ExternalReference { get { return mXref; } }

        public override void SetUnRegisterDocument(vdDocument document)
        {
            base.SetUnRegisterDocument(document);
            mEntities.SetUnRegisterDocument(document);
        }
        /// <summary>The document of an external reference; for a block of this document, a new document with copies of its figures.</summary>
        public vdDocument ToDocument()
        {
            if (IsXref) return mXref;
            vdDocument doc = new vdDocument();
            doc.New();
            foreach (vdFigure f in mEntities) if (!f.Deleted) doc.Model.Entities.AddItem((vdFigure)f.Clone(doc));
            return doc;
        }
        /// <summary>Bounding box of the block's figures (for an external reference, of its model).</summary>
        public Box BoundingBox()
        {
            if (mXref != null) return mXref.Model.Entities.GetBoundingBox(true, true);
            return mEntities.GetBoundingBox(true, true);
        }
        /// <summary>The inserts of this block in the document.</summary>
        public vdPrimary[] GetReferenceObjects()
        {
            List<vdPrimary> r = new List<vdPrimary>();
            if (Document == null) return r.ToArray();
            foreach (vdEntities ents in Document.AllEntityLists())
                foreach (vdFigure f in ents)
                {
                    vdInsert i = f as vdInsert;
                    if (i != null && i.Block == this && !i.Deleted) r.Add(i);
                }
            return r.ToArray();
        }
        public override void GetTableDependecies(vdTableDependeciesArgs args)
        {
            foreach (vdFigure f in mEntities) f.GetTableDependecies(args);
        }
        public override bool IsTableObjectDependOn(vdPrimary table)
        {
            foreach (vdFigure f in mEntities) if (f.IsTableObjectDependOn(table)) return true;
            return false;
        }
        public override void Update() { foreach (vdFigure f in mEntities) f.Update(); }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(mOrigin, "Origin");
            if (IsXref) serializer.Serialize(mXrefPath, "ExternalReferencePath");
            else foreach (vdFigure f in mEntities) serializer.Serialize(f, "Entity");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; break;
                case "Origin": mOrigin = (gPoint)value; break;
                case "ExternalReferencePath": mXrefPath = (string)value; deserializer.Xrefs.Add(this); break;
                case "Entity": if (value != null) mEntities.AddItem((vdFigure)value); break;
                default: return false;
            }
            return true;
        }
    }

    public class vdImageDef : vdPrimary
    {
        byte[] mBytes;
        Image mImage;

        public vdImageDef() { }

        public string Name { get; set; }
        public string FileName { get; set; }
        /// <summary>How the picture is resampled when drawn.</summary>
        public ImageBind.ImageInterpolationMode InterpolationMode { get; set; }
        public bool IsEmbeded { get { return mBytes != null; } }
        public ImageBind Image { get { return Picture == null ? null : new ImageBind(Picture); } }
        Image Picture
        {
            get
            {
                if (mImage == null)
                {
                    try
                    {
                        if (mBytes != null) mImage = System.Drawing.Image.FromStream(new MemoryStream(mBytes));
                        else if (!string.IsNullOrEmpty(FileName) && File.Exists(FindFile())) mImage = System.Drawing.Image.FromFile(FindFile());
                    }
                    catch (Exception) { mImage = null; }
                }
                return mImage;
            }
        }
        public int Width { get { return Picture == null ? 0 : Picture.Width; } }
        public int Height { get { return Picture == null ? 0 : Picture.Height; } }

        string FindFile()
        {
            if (File.Exists(FileName) || Document == null || string.IsNullOrEmpty(Document.SupportPath)) return FileName;
            foreach (string dir in Document.SupportPath.Split(';'))
            {
                string p = Path.Combine(dir.Trim(), Path.GetFileName(FileName));
                if (File.Exists(p)) return p;
            }
            return FileName;
        }
        /// <summary>Keeps the image's bytes in the document (from its file).</summary>
        public void EmbedImage()
        {
            if (mBytes == null && !string.IsNullOrEmpty(FileName) && File.Exists(FindFile())) mBytes = File.ReadAllBytes(FindFile());
        }
        public void InternalSetBytes(ByteArray bytes)
        {
            mBytes = bytes.ToArray();
            if (mImage != null) mImage.Dispose();
            mImage = null;
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(FileName, "FileName");
            serializer.Serialize(InterpolationMode, "InterpolationMode");
            if (mBytes != null) serializer.Serialize(mBytes, "Bytes");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; break;
                case "FileName": FileName = (string)value; break;
                case "InterpolationMode": InterpolationMode = (ImageBind.ImageInterpolationMode)value; break;
                case "Bytes": mBytes = (byte[])value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdTextstyle : vdPrimary
    {
        readonly grTextStyle mGr = new grTextStyle();
        double mObliqueAngle;

        internal string Name { get; set; }
        internal string FontFile { get { return mGr.mFamily; } set { mGr.mFamily = value; } }
        public double Height { get; set; }
        public bool IsItalic { get { return mGr.mItalic; } set { mGr.mItalic = value; } }
        /// <summary>Slant of italic text, degrees.</summary>
        public double ObliqueAngle { get { return mObliqueAngle; } internal set { mObliqueAngle = value; } }
        public grTextStyleExtra Extra { get { return mGr.Extra; } }
        public grTextStyle GrTextStyle { get { return mGr; } }

        internal void CopyFrom(vdTextstyle s) { FontFile = s.FontFile; Height = s.Height; IsItalic = s.IsItalic; mObliqueAngle = s.mObliqueAngle; Extra.Bold = s.Extra.Bold; }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(FontFile, "FontFile");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(IsItalic, "IsItalic");
            serializer.Serialize(Extra.Bold, "Bold");
            serializer.Serialize(mObliqueAngle, "ObliqueAngle");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; break;
                case "FontFile": FontFile = (string)value; break;
                case "Height": Height = (double)value; break;
                case "IsItalic": IsItalic = (bool)value; break;
                case "Bold": Extra.Bold = (bool)value; break;
                case "ObliqueAngle": mObliqueAngle = (double)value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdLineType : vdPrimary
    {
        internal string Name { get; set; }
        internal float[] Dashes;

        /// <summary>The dash pattern (in pen widths) for a GDI pen, or null for a continuous line.</summary>
        public object GetgrLineType() { return Dashes; }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            if (Dashes != null) serializer.Serialize(string.Join(" ", Array.ConvertAll(Dashes, d => d.ToString(CultureInfo.InvariantCulture))), "Dashes");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "Name") Name = (string)value;
            else if (fieldname == "Dashes") Dashes = Array.ConvertAll(((string)value).Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
            else return false;
            return true;
        }
    }

    public class vdDimstyle : vdPrimary
    {
        public vdDimstyle() { DecimalPrecision = 2; TextHeight = 0.18; ExtLineDist1 = 0.0625; ExtLineDist2 = 0.18; DimLineColor = new vdColor(vdColor.ColorType.ByLayer); ExtLineColor = new vdColor(vdColor.ColorType.ByLayer); TextColor = new vdColor(vdColor.ColorType.ByLayer); }

        public string Name { get; internal set; }
        public vdBlock ArrowBlock { get; internal set; }
        public int DecimalPrecision { get; set; }
        public vdColor DimLineColor { get; set; }
        public vdColor ExtLineColor { get; set; }
        public vdColor TextColor { get; set; }
        public double ExtLineDist1 { get; internal set; }
        public double ExtLineDist2 { get; set; }
        public double TextHeight { get; set; }
        public vdTextstyle TextStyle { get; set; }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(DecimalPrecision, "DecimalPrecision");
            serializer.Serialize(DimLineColor, "DimLineColor");
            serializer.Serialize(ExtLineColor, "ExtLineColor");
            serializer.Serialize(TextColor, "TextColor");
            serializer.Serialize(ExtLineDist1, "ExtLineDist1");
            serializer.Serialize(ExtLineDist2, "ExtLineDist2");
            serializer.Serialize(TextHeight, "TextHeight");
            if (TextStyle != null) serializer.Serialize(TextStyle, "TextStyle");
            if (ArrowBlock != null) serializer.Serialize(ArrowBlock, "ArrowBlock");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; break;
                case "DecimalPrecision": DecimalPrecision = (int)value; break;
                case "DimLineColor": DimLineColor = (vdColor)value; break;
                case "ExtLineColor": ExtLineColor = (vdColor)value; break;
                case "TextColor": TextColor = (vdColor)value; break;
                case "ExtLineDist1": ExtLineDist1 = (double)value; break;
                case "ExtLineDist2": ExtLineDist2 = (double)value; break;
                case "TextHeight": TextHeight = (double)value; break;
                case "TextStyle": TextStyle = (vdTextstyle)value; break;
                case "ArrowBlock": ArrowBlock = (vdBlock)value; break;
                default: return false;
            }
            return true;
        }
    }

    /// <summary>Collects the table objects (blocks, line types, text styles) that objects use; IsObjectFound
    /// tells whether a searched one was met.</summary>
    public class vdTableDependeciesArgs : EventArgs
    {
        internal vdPrimary mSearched;
        internal readonly List<vdPrimary> mItems = new List<vdPrimary>();

        public bool IsObjectFound { get; private set; }
        public void AddItem(vdBlock block) { AddObject(block); }
        public void AddItem(vdLineType lineType) { AddObject(lineType); }
        public void AddItem(vdTextstyle style) { AddObject(style); }
        internal void AddObject(vdPrimary p)
        {
            if (p == null) return;
            if (p == mSearched) IsObjectFound = true;
            if (!mItems.Contains(p)) mItems.Add(p);
        }
    }

    /// <summary>Shows a line type by its name in property grids.</summary>
    public class LineTypeConverterNoExpand : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            vdLineType lt = value as vdLineType;
            if (destinationType == typeof(string) && lt != null) return lt.Name;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
