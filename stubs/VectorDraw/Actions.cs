// Stands in for VectorDraw (VectorDraw.Actions): the user-input actions. An action waits (pumping the
// Windows Forms message loop) until the user clicks a point, types a value, presses Enter or Escape on the
// document's control; without a control there is no user, and an action ends at once as cancelled.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.WinMessages;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Actions
{
    public enum StatusCode { Success, Cancel, Running }

    public class BaseAction
    {
        internal vdDocument mDoc;
        internal vdLayout mLayout;
        internal StatusCode mStatus = StatusCode.Running;
        internal bool mDone, mHidden;
        internal object mValue;
        internal gPoint mRef;
        internal string[] mAccepted;
        internal string mTyped = "";

        internal BaseAction(gPoint reference, vdLayout layout)
        {
            mRef = reference == null ? null : new gPoint(reference);
            mLayout = layout;
            mDoc = layout == null ? null : layout.Document;
            if (mDoc != null) { mAccepted = mDoc.mAccepted; mDoc.mAccepted = null; }
        }

        public static OsnapPoints.OsnapCrossPointsAddenum OsnapCrossPointsAddvalue { get; set; }
        /// <summary>The mouse position in world coordinates.</summary>
        public gPoint MouseLocation { get; internal set; }
        public virtual bool WaitingPoint { get { return !mDone; } }

        /// <summary>Ends the action as cancelled (it leaves the layout's actions at once).</summary>
        public void CancelAction(BaseAction action)
        {
            action.Finish(StatusCode.Cancel, null);
            if (action.mLayout != null && action != action.mLayout.mIdle) action.mLayout.mActions.Remove(action);
        }
        public string[] GetAcceptedStringValues() { return mAccepted; }
        public void Hide() { mHidden = true; if (mDoc != null) mDoc.InvalidateControl(); }
        /// <summary>
        /// The body is empty, so the given points and modes are ignored. Snapping uses only the
        /// document's snap modes, while VectorDraw adds these points to the action's snaps.
        /// </summary>
        public void SetOsnapPoints(object points, object modes) { }
        /// <summary>Takes typed input: a point "x,y[,z]" in the given user system, or a word.</summary>
        public void Parse(string text, Matrix user2World, LUnits lunits, AUnits aunits)
        {
            // lunits and aunits are ignored: typed numbers are read as plain coordinates and are
            // not converted from the document's length or angle units, as VectorDraw converts
            // them.
            gPoint p = gPoint.Parse(text);
            if (p != null) TakePoint(user2World.Transform(p), false);
            else TakeString(text);
        }

        /// <summary>Waits until the user ends the action (or its control goes).</summary>
        public StatusCode WaitToFinish()
        {
            Control c = mDoc == null ? null : mDoc.mControl;
            if (c == null || c.IsDisposed) { Finish(StatusCode.Cancel, null); return mStatus; }
            if (mLayout.mActions.IndexOf(this) < 0) mLayout.mActions.Add(this);
            // the mouse held by the control whose click started the action (a bar's button) is let go: the next click is the user's point
            if (c.IsHandleCreated) { c.Capture = true; c.Capture = false; }
            c.Focus();  // what is typed (a point, an option) goes to the action waiting, as into VectorDraw's command line
            MessageWatch watch = new MessageWatch();
            Application.AddMessageFilter(watch);
            try
            {
                c.Invalidate();
                while (!mDone)
                {
                    if (c.IsDisposed || !c.Visible && c.IsHandleCreated && !c.FindForm().Visible) { Finish(StatusCode.Cancel, null); break; }
                    Application.DoEvents();
                    if (mDoc.RaiseJobLoop(this, watch.Last)) Finish(StatusCode.Cancel, null);
                    watch.Last = new MessageManager.MSG();
                    if (!mDone) Thread.Sleep(10);
                }
            }
            finally
            {
                Application.RemoveMessageFilter(watch);
                mLayout.mActions.Remove(this);
                if (!c.IsDisposed) c.Invalidate();
            }
            return mStatus;
        }
        class MessageWatch : IMessageFilter
        {
            internal MessageManager.MSG Last;
            public bool PreFilterMessage(ref Message m) { Last = new MessageManager.MSG { hwnd = m.HWnd, message = m.Msg, wParam = m.WParam, lParam = m.LParam }; return false; }
        }

        internal void Finish(StatusCode status, object value) { mStatus = status; mValue = value; mDone = true; }
        internal virtual void OnMouseMove(gPoint world) { MouseLocation = world; }
        /// <summary>A point from the user (world coordinates); snapped and filtered when clicked.</summary>
        internal void TakePoint(gPoint world, bool clicked)
        {
            if (mDone) return;
            if (clicked) world = Snap(world);
            if (mDoc != null) world = mDoc.RaiseFilterPoint(this, world);
            MouseLocation = world;
            OnPoint(world);
        }
        internal virtual void OnPoint(gPoint world) { Finish(StatusCode.Success, world); }
        /// <summary>Typed text: an accepted word (by any of its spellings), a point, or nothing (Enter).</summary>
        internal virtual void TakeString(string text)
        {
            text = (text ?? "").Trim();
            if (text.Length == 0) { OnEnter(); return; }
            if (mAccepted != null)
                foreach (string a in mAccepted)
                    foreach (string spelling in a.Split(';'))
                        if (string.Equals(spelling, text, StringComparison.Ordinal)) { OnWord(a.Split(';')[0]); return; }
            gPoint p = gPoint.Parse(text);
            if (p != null) TakePoint(p, false);
        }
        internal virtual void OnWord(string word) { Finish(StatusCode.Success, word); }
        internal virtual void OnEnter() { Finish(StatusCode.Success, null); }
        internal virtual void OnEscape() { Finish(StatusCode.Cancel, null); }

        /// <summary>Ortho and object snaps of the document applied to a point.</summary>
        internal virtual gPoint Snap(gPoint p)
        {
            if (mDoc.OrthoMode && mRef != null)
                p = Math.Abs(p.x - mRef.x) >= Math.Abs(p.y - mRef.y) ? new gPoint(p.x, mRef.y, p.z) : new gPoint(mRef.x, p.y, p.z);
            else if (mDoc.PolarTrack && mDoc.PolarTrackLock && mDoc.PolarTrackAngle > 0 && mRef != null)
            {
                double a = Math.Round(Globals.GetAngle(mRef, p) / mDoc.PolarTrackAngle) * mDoc.PolarTrackAngle;
                p = gPoint.Polar(mRef, a, mRef.Distance2D(p));
            }
            gPoint s = OsnapPoint(p);
            return s ?? p;
        }
        internal gPoint OsnapPoint(gPoint p)
        {
            OsnapMode mode = mDoc.osnapMode;
            // Only END, CEN and PER give a snap here. VectorDraw also snaps to its other modes,
            // such as midpoints and intersections.
            if ((mode & (OsnapMode.END | OsnapMode.CEN | OsnapMode.PER)) == 0 || (mode & (OsnapMode.DISABLE | OsnapMode.pNoOsnapMode)) != 0) return null;
            vdRender r = mLayout.Render;
            double aperture = r.GlobalProperties.GripSize * r.PixelSize;
            Box near = new Box(p, p);
            near.AddWidth(aperture * 4);
            gPoint best = null;
            double bd = aperture;
            foreach (vdFigure f in mLayout.Entities)
            {
                if (!mLayout.Pickable(f, mDoc.LockLayerMethod | vdDocument.LockLayerMethodEnum.EnableGetObjectSnap) || f is vdImage) continue;
                Box b = f.BoundingBox;
                if (b.IsEmpty || b.Right < near.Left || b.Left > near.Right || b.Top < near.Bottom || b.Bottom > near.Top) continue;
                OsnapPoints o = new OsnapPoints();
                f.getOsnapPoints(mLayout.World2ViewMatrix, mode, p, mRef, 0, o);
                foreach (gPoint q in o.Points) { double d = q.Distance2D(p); if (d < bd) { bd = d; best = q; } }
            }
            return best;
        }

        /// <summary>Draws the action's rubber band over the picture.</summary>
        internal virtual void Paint(Graphics g, vdRender r)
        {
            if (mHidden || MouseLocation == null) return;
            if (mRef != null) using (Pen pen = new Pen(Color.Gray) { DashPattern = new float[] { 4, 3 } }) g.DrawLine(pen, r.ToPixel(mRef), r.ToPixel(MouseLocation));
            gPoint s = mDoc.osnapMode != OsnapMode.NONE ? OsnapPoint(MouseLocation) : null;
            if (s != null) { PointF q = r.ToPixel(s); using (Pen pen = new Pen(Color.Yellow, 2)) g.DrawRectangle(pen, q.X - 5, q.Y - 5, 10, 10); }
        }
        // draws figures through the given matrix for previews
        internal static void PaintFigures(Graphics g, vdRender view, IEnumerable<vdFigure> figs, Matrix m)
        {
            vdRender r = new vdRender { graphics = g, Width = view.Width, Height = view.Height, ViewCenter = view.ViewCenter, ViewSize = view.ViewSize, UpperLeft = view.UpperLeft, GlobalProperties = view.GlobalProperties };
            r.mWorld2View = view.mWorld2View;
            r.Init();
            r.PushBlockMatrix(m);
            r.PushPenstyle(Color.Gray, 1, null);
            foreach (vdFigure f in figs) f.Draw(r);
        }
    }

    /// <summary>Waits for one point (getUserPoint).</summary>
    public class ActionGetPoint : BaseAction
    {
        internal ActionGetPoint(gPoint reference, vdLayout layout) : base(reference, layout) { }
    }

    /// <summary>Waits for a point taken from a reference point (the rubber line drawn from it): a point as getUserPoint's.</summary>
    public class ActionGetRefPoint : ActionGetPoint
    {
        internal ActionGetRefPoint(gPoint reference, vdLayout layout) : base(reference, layout) { }
    }

    /// <summary>Waits for the second point of a move or rotation of figures, showing them moved.</summary>
    public class ActionGetTranfromSelection : ActionGetRefPoint
    {
        readonly IEnumerable<vdFigure> mFigs;
        readonly Func<gPoint, Matrix> mMatrix;
        internal ActionGetTranfromSelection(gPoint reference, vdLayout layout, IEnumerable<vdFigure> figs, Func<gPoint, Matrix> matrix) : base(reference, layout) { mFigs = figs; mMatrix = matrix; }
        internal override void Paint(Graphics g, vdRender r)
        {
            base.Paint(g, r);
            if (MouseLocation != null && !mHidden) PaintFigures(g, r, mFigs, mMatrix(MouseLocation));
        }
    }

    /// <summary>Waits for the second corner of a rectangle (window selection when the first is given).</summary>
    public class ActionGetRectFromPointSelectDCS : BaseAction
    {
        internal ActionGetRectFromPointSelectDCS(gPoint first, vdLayout layout) : base(first, layout) { }
        /// <summary>A window's corner is taken where it is clicked (not snapped).</summary>
        internal override gPoint Snap(gPoint p) { return p; }
        internal override void Paint(Graphics g, vdRender r)
        {
            if (mHidden || MouseLocation == null || mRef == null) return;
            PointF a = r.ToPixel(mRef), b = r.ToPixel(MouseLocation);
            using (Pen pen = new Pen(b.X < a.X ? Color.LimeGreen : Color.DodgerBlue) { DashPattern = b.X < a.X ? new float[] { 4, 3 } : new float[] { 1 } })
                g.DrawRectangle(pen, Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
        }
    }

    /// <summary>An action that shows a figure following the mouse: each click gives a point (the command
    /// goes on, WaitToFinish returns Running), Enter ends (Success), Escape cancels.</summary>
    public class ActionEntity : BaseAction
    {
        public ActionEntity(gPoint reference, vdLayout layout) : base(reference, layout) { }

        public virtual vdFigure Entity { get { return null; } }
        public virtual bool HideRubberLine { get { return false; } }
        public virtual bool needUpdate { get { return false; } }
        protected virtual void OnMyPositionChanged(gPoint newPosition) { }

        internal override void OnMouseMove(gPoint world)
        {
            base.OnMouseMove(world);
            OnMyPositionChanged(world);
            if (needUpdate && Entity != null) Entity.Update();
        }
        internal override void OnPoint(gPoint world)
        {
            OnMyPositionChanged(world);
            if (Entity != null) Entity.Update();
            Finish(StatusCode.Running, world);
        }
        internal override void Paint(Graphics g, vdRender r)
        {
            if (mHidden || MouseLocation == null) return;
            if (!HideRubberLine) base.Paint(g, r);
            if (Entity != null) PaintFigures(g, r, new[] { Entity }, new Matrix());
        }
    }

    /// <summary>Moves grips of figures: the grips of each figure (by index) follow the mouse from the base point.</summary>
    public class CmdMoveGripPoints : BaseAction
    {
        readonly List<vdFigure> mFigs = new List<vdFigure>();
        readonly vdArray<Int32Array> mIndexes;

        public CmdMoveGripPoints(gPoint from, vdLayout layout, vdSelection figures, vdArray<Int32Array> indexes) : base(from, layout)
        {
            mFigs.AddRange(figures);
            mIndexes = indexes;
        }
        internal override void OnPoint(gPoint world)
        {
            double dx = world.x - mRef.x, dy = world.y - mRef.y, dz = world.z - mRef.z;
            for (int i = 0; i < mFigs.Count && i < mIndexes.Count; i++)
            {
                mFigs[i].MoveGripPointsAt(mIndexes[i], dx, dy, dz);
                mFigs[i].Update();
            }
            Finish(StatusCode.Success, world);
            mDoc.Redraw(true);
        }
        internal override void Paint(Graphics g, vdRender r)
        {
            base.Paint(g, r);
            if (MouseLocation == null) return;
            List<vdFigure> copies = new List<vdFigure>();
            for (int i = 0; i < mFigs.Count && i < mIndexes.Count; i++)
            {
                vdFigure c = (vdFigure)mFigs[i].Clone(mDoc);
                c.MoveGripPointsAt(mIndexes[i], MouseLocation.x - mRef.x, MouseLocation.y - mRef.y, MouseLocation.z - mRef.z);
                copies.Add(c);
            }
            PaintFigures(g, r, copies, new Matrix());
        }
    }

    /// <summary>Picks a point through a magnifying glass drawn around the cursor.</summary>
    public class ActionMagnifier : BaseAction
    {
        readonly int mZoom, mSize;
        internal ActionMagnifier(vdLayout layout, int zoom, int size) : base(null, layout) { mZoom = Math.Max(2, zoom); mSize = Math.Max(32, size); }

        /// <summary>
        /// pickSize is ignored in this stub. Only zoom and size shape the glass, and they are
        /// raised to at least 2 and 32.
        /// </summary>
        public static gPoint getUserMagnifierPoint(vdDocument document, int zoom, int size, int pickSize)
        {
            ActionMagnifier a = new ActionMagnifier(document.ActiveLayOut, zoom, size);
            document.ActionAdd(a);
            return a.WaitToFinish() == StatusCode.Success ? a.mValue as gPoint : null;
        }
        internal override void Paint(Graphics g, vdRender r)
        {
            if (MouseLocation == null || r.MemoryBitmap == null) return;
            PointF p = r.ToPixel(MouseLocation);
            float src = mSize / (float)mZoom;
            RectangleF dest = new RectangleF(p.X - mSize / 2f, p.Y - mSize / 2f, mSize, mSize);
            g.DrawImage(r.MemoryBitmap, dest, new RectangleF(p.X - src / 2, p.Y - src / 2, src, src), GraphicsUnit.Pixel);
            g.DrawRectangle(Pens.Gray, dest.X, dest.Y, dest.Width, dest.Height);
            g.DrawLine(Pens.Red, p.X - 6, p.Y, p.X + 6, p.Y);
            g.DrawLine(Pens.Red, p.X, p.Y - 6, p.X, p.Y + 6);
        }
    }
}
