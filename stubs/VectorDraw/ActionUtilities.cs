// Stands in for VectorDraw (VectorDraw.Professional.ActionUtilities): the document's commands (draw, edit,
// zoom, views, external references, print) and the user-input calls (points, rectangles, window selections).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Professional.ActionUtilities
{
    using Control = System.Windows.Forms.Control;

    /// <summary>User input calls of a document's layout.</summary>
    public class ActionUtility
    {
        readonly vdDocument mDoc;
        readonly vdLayout mLayout;
        internal ActionUtility(vdDocument doc, vdLayout layout) { mDoc = doc; mLayout = layout; }

        internal static object Run(vdDocument doc, BaseAction a)
        {
            doc.ActionAdd(a);
            StatusCode s = a.WaitToFinish();
            return s == StatusCode.Cancel ? null : a.mValue;
        }
        /// <summary>Words the next input call accepts ("Word;W;w": the word and its spellings).</summary>
        public void SetAcceptedStringValues(string[] values, object defaultValue) { mDoc.mAccepted = values; }
        /// <summary>A point (user coordinates), an accepted word, or null when cancelled.</summary>
        public object getUserPoint() { return Run(mDoc, new ActionGetPoint(null, mLayout)); }
        /// <summary>Runs the action: a point, an accepted word, or null when ended or cancelled.</summary>
        public object getUserActionEntity(ActionEntity action)
        {
            mDoc.ActionAdd(action);
            StatusCode s = action.WaitToFinish();
            return s == StatusCode.Running || action.mValue is string ? action.mValue : null;
        }
        /// <summary>A rectangle in view coordinates from the given view point to the one the user picks.</summary>
        public void getUserRectViewCS(gPoint viewPoint, bool useGivenPoint, ref Box box, ref bool pointCaptured)
        {
            Matrix v2w = mLayout.World2ViewMatrix.GetInvertion();
            gPoint first = useGivenPoint && viewPoint != null ? v2w.Transform(viewPoint) : Run(mDoc, new ActionGetPoint(null, mLayout)) as gPoint;
            if (first == null) { box = null; return; }
            gPoint second = Run(mDoc, new ActionGetRectFromPointSelectDCS(first, mLayout)) as gPoint;
            pointCaptured = second != null;
            if (second == null) { box = null; return; }
            box = new Box(mLayout.World2ViewMatrix.Transform(first), mLayout.World2ViewMatrix.Transform(second));
        }
        /// <summary>A window from the pixel point to the point the user picks: figures wholly inside when dragged to
        /// the right, figures crossing it when dragged to the left.</summary>
        public StatusCode getUserStartWindowSelection(Point start, out vdSelection selection)
        {
            selection = null;
            vdRender r = mLayout.Render;
            gPoint first = r.View2Worldmatrix.Transform(r.Pixel2View(start));
            gPoint second = Run(mDoc, new ActionGetRectFromPointSelectDCS(first, mLayout)) as gPoint;
            if (second == null) return StatusCode.Cancel;
            selection = new vdSelection();
            selection.SetUnRegisterDocument(mDoc);
            gPoints win = new Box(first, second).TogPoints();
            selection.Select(second.x < first.x ? RenderSelect.SelectingMode.Crossing : RenderSelect.SelectingMode.vdPointInside, win);
            return StatusCode.Success;
        }
    }

    /// <summary>The polyline command's vertex input: rubber side (an arc tangent to the last side in arc mode). A point
    /// action, as the program's mouse handling tells it from a click that selects (exnExtensions.HandleMouseDown).</summary>
    class ActionPolyVertex : ActionGetPoint
    {
        readonly vdPolyline mPl;
        readonly bool mArc;
        internal ActionPolyVertex(vdPolyline pl, bool arc, vdLayout layout) : base(pl.VertexList.Count > 0 ? pl.VertexList.Last() : null, layout) { mPl = pl; mArc = arc; }
        internal override void Paint(Graphics g, vdRender r)
        {
            if (MouseLocation == null) return;
            vdPolyline p = new vdPolyline(mPl.Document) { VertexList = new Vertexes(mPl.VertexList), Flag = VdConstPlineFlag.PlFlagOPEN }; // in the document's pen, as the figure will be
            if (p.VertexList.Count > 0)
            {
                if (mArc) p.VertexList.Last().Bulge = vdCommandAction.TangentBulge(p.VertexList, MouseLocation);
                p.VertexList.Add(MouseLocation);
            }
            BaseAction.PaintFigures(g, r, new[] { p }, new Matrix());
            base.Paint(g, r);
        }
    }

    /// <summary>Picks figures one by one into a selection until Enter or Escape.</summary>
    class ActionSelect : BaseAction
    {
        internal readonly vdSelection Picked;
        internal ActionSelect(vdLayout layout, vdSelection sel) : base(null, layout) { Picked = sel; }
        internal override void OnPoint(gPoint world)
        {
            gPoint px = mLayout.Render.World2Pixelmatrix.Transform(world);
            vdFigure f = mLayout.GetEntityFromPoint(new Point((int)px.x, (int)px.y), mLayout.Render.GlobalProperties.PickSize, false, mDoc.LockLayerMethod);
            if (f != null && Picked.AddItem(f, true, vdSelection.AddItemCheck.Layer)) { f.HighLight = true; mDoc.Redraw(true); }
        }
    }

    /// <summary>Rotates the view about its centre as the mouse moves with the left button down.</summary>
    class ActionViewRotate : BaseAction
    {
        gPoint mLast;
        internal ActionViewRotate(vdLayout layout) : base(null, layout) { }
        internal override void OnMouseMove(gPoint world)
        {
            base.OnMouseMove(world);
            if (Control.MouseButtons != MouseButtons.Left) { mLast = null; return; }
            gPoint v = mLayout.World2ViewMatrix.Transform(world);
            gPoint px = new gPoint(v.x / mLayout.PixelSize, v.y / mLayout.PixelSize, 0);
            if (mLast != null)
            {
                Matrix m = new Matrix();
                m.m = (double[,])mLayout.Render.mWorld2View.m.Clone();
                m.RotateAboutAxis(new Vector(0, 1, 0), (px.x - mLast.x) * 0.01);
                m.RotateAboutAxis(new Vector(1, 0, 0), -(px.y - mLast.y) * 0.01);
                mLayout.Render.mWorld2View = m;
                mDoc.Redraw(true);
                px = new gPoint(mLayout.World2ViewMatrix.Transform(world).x / mLayout.PixelSize, mLayout.World2ViewMatrix.Transform(world).y / mLayout.PixelSize, 0);
            }
            mLast = px;
        }
        internal override void OnPoint(gPoint world) { }
    }

    public class vdCommandAction
    {
        readonly vdDocument mDoc;
        internal vdCommandAction(vdDocument doc) { mDoc = doc; }

        /// <summary>Actions waiting for the user now.</summary>
        public int OpenLoops { get { return mDoc.ActiveLayOut.mActions.Count - 1; } }
        /// <summary>Cancels the innermost waiting action.</summary>
        public void Cancel()
        {
            BaseAction a = mDoc.ActiveLayOut.Waiting;
            if (a != null) a.CancelAction(a);
        }

        gPoint GetPoint(gPoint reference, string prompt)
        {
            mDoc.Prompt(prompt);
            try { return ActionUtility.Run(mDoc, new ActionGetPoint(reference, mDoc.ActiveLayOut)) as gPoint; }
            finally { mDoc.Prompt(null); }
        }
        void AddFigure(vdFigure f)
        {
            mDoc.ActiveLayOut.Entities.AddItem(f);
            mDoc.Redraw(true);
        }

        #region drawing
        /// <summary>Bulge of an arc from the last vertex to p, tangent to the side before it.</summary>
        internal static double TangentBulge(Vertexes v, gPoint p)
        {
            int n = v.Count;
            if (n < 2) return 0;
            Vertex a = v[n - 2], b = v[n - 1];
            double dir = Globals.GetAngle(a, b) + 2 * Math.Atan(a.Bulge);
            double phi = Globals.GetAngle(b, p) - dir;
            phi = Math.Atan2(Math.Sin(phi), Math.Cos(phi));
            return Math.Tan(phi / 2);
        }
        internal vdPolyline RunPolyline(bool addToLayout)
        {
            vdPolyline pl = new vdPolyline(mDoc);
            bool arc = false, added = false;
            string[] words = { "Arc;A;a", "Line;L;l", "Undo;U;u", "Close;C;c" };
            while (true)
            {
                if (pl.VertexList.Count > 0 && !mDoc.RaiseActionStart("BaseAction_ActionPolyLine")) break;
                mDoc.Prompt(pl.VertexList.Count == 0 ? "Start point:" : "Next point or [Arc,Line,Undo,Close]:");
                mDoc.mAccepted = pl.VertexList.Count == 0 ? null : words;
                ActionPolyVertex a = new ActionPolyVertex(pl, arc, mDoc.ActiveLayOut);
                object v = ActionUtility.Run(mDoc, a);
                mDoc.RaiseActionEnd(a, "BaseAction_ActionPolyLine");
                gPoint p = v as gPoint;
                if (p != null)
                {
                    if (arc && pl.VertexList.Count > 0) pl.VertexList.Last().Bulge = TangentBulge(pl.VertexList, p);
                    pl.VertexList.Add(p);
                    pl.Update();
                    if (addToLayout && !added) { mDoc.ActiveLayOut.Entities.AddItem(pl); added = true; }
                    mDoc.Redraw(true);
                    continue;
                }
                string w = v as string;
                if (w == "Arc") arc = true;
                else if (w == "Line") arc = false;
                else if (w == "Undo" && pl.VertexList.Count > 0) { pl.VertexList.RemoveAt(pl.VertexList.Count - 1); if (pl.VertexList.Count > 0) pl.VertexList.Last().Bulge = 0; pl.Update(); mDoc.Redraw(true); }
                else if (w == "Close") { pl.Flag = VdConstPlineFlag.PlFlagCLOSE; break; }
                else break;
            }
            mDoc.Prompt(null);
            if (pl.VertexList.Count < 2)
            {
                if (added) mDoc.ActiveLayOut.Entities.RemoveItem(pl);
                mDoc.Redraw(true);
                return null;
            }
            mDoc.Redraw(true);
            return pl;
        }
        /// <summary>Draws a polyline from the user's points into the active layout.</summary>
        public bool CmdPolyLine(object points)
        {
            // The points argument is ignored in this stub, so every vertex is asked of the user;
            // in VectorDraw, points given here are drawn without asking, and only null (or "USER")
            // asks for them.
            if (!mDoc.RaiseActionStart("CmdPolyLine")) return false;
            try { return RunPolyline(true) != null; }
            finally { mDoc.RaiseActionEnd(null, "CmdPolyLine"); }
        }
        /// <summary>A polyline from the user's points (not added to the document).</summary>
        public vdPolyline getUserPolyline() { return RunPolyline(false); }
        public bool CmdRect(object first, object second)
        {
            gPoint a = first as gPoint ?? GetPoint(null, "First corner:");
            if (a == null) return false;
            mDoc.Prompt("Other corner:");
            gPoint b = second as gPoint ?? ActionUtility.Run(mDoc, new ActionGetRectFromPointSelectDCS(a, mDoc.ActiveLayOut)) as gPoint;
            mDoc.Prompt(null);
            if (b == null) return false;
            vdRect r = new vdRect(mDoc, new gPoint(Math.Min(a.x, b.x), Math.Min(a.y, b.y), a.z), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y), 0);
            AddFigure(r);
            return true;
        }
        public bool CmdPoint(object where)
        {
            gPoint p = where as gPoint ?? GetPoint(null, "Point:");
            if (p == null) return false;
            vdPoint pt = new vdPoint(mDoc);
            pt.InsertionPoint = p;
            AddFigure(pt);
            return true;
        }
        public bool CmdInsert(string blockName, object where, double xscale, double yscale, double rotation)
        {
            vdBlock b = mDoc.Blocks.FindName(blockName);
            if (b == null) return false;
            vdInsert ins = new vdInsert(mDoc, b, new gPoint(), rotation, xscale, yscale, 1);
            gPoint p = where as gPoint;
            if (p == null)
            {
                mDoc.Prompt("Insertion point:");
                p = ActionUtility.Run(mDoc, new ActionGetTranfromSelection(null, mDoc.ActiveLayOut, new[] { ins }, q => { Matrix m = new Matrix(); m.TranslateMatrix(q); return m; })) as gPoint;
                mDoc.Prompt(null);
            }
            if (p == null) return false;
            ins.InsertionPoint = p;
            AddFigure(ins);
            return true;
        }
        #endregion

        #region editing
        static List<vdFigure> Figures(object what)
        {
            List<vdFigure> l = new List<vdFigure>();
            if (what is vdFigure) l.Add((vdFigure)what);
            else if (what is vdEntities) l.AddRange((vdEntities)what);
            return l;
        }
        /// <summary>Picks figures until Enter; they stay in the selection "VDRAW_PREVIOUS_SELSET".</summary>
        public bool CmdSelect(string how)
        {
            vdSelection sel = mDoc.Selections.Add("VDRAW_PREVIOUS_SELSET");
            foreach (vdFigure f in sel) f.HighLight = false;
            sel.RemoveAll();
            mDoc.Prompt("Select objects:");
            ActionUtility.Run(mDoc, new ActionSelect(mDoc.ActiveLayOut, sel));
            mDoc.Prompt(null);
            foreach (vdFigure f in sel) f.HighLight = false;
            mDoc.Redraw(true);
            return sel.Count > 0;
        }
        public bool CmdMove(object what, object from, object to)
        {
            List<vdFigure> figs = Figures(what);
            if (figs.Count == 0) return false;
            gPoint a = from as gPoint;
            if (a == null) { mDoc.Prompt("Base point:"); a = ActionUtility.Run(mDoc, new ActionGetPoint(null, mDoc.ActiveLayOut)) as gPoint; mDoc.Prompt(null); }
            if (a == null) return false;
            gPoint b = to as gPoint;
            Func<gPoint, Matrix> move = q => { Matrix m = new Matrix(); m.TranslateMatrix(q.x - a.x, q.y - a.y, q.z - a.z); return m; };
            if (b == null) { mDoc.Prompt("Second point:"); b = ActionUtility.Run(mDoc, new ActionGetTranfromSelection(a, mDoc.ActiveLayOut, figs, move)) as gPoint; mDoc.Prompt(null); }
            if (b == null) return false;
            Matrix mm = move(b);
            foreach (vdFigure f in figs) f.Transformby(mm);
            mDoc.Redraw(true);
            return true;
        }
        /// <summary>Rotates about the centre by the angle (radians), or by the direction the user picks.</summary>
        public bool CmdRotate(object what, object center, object angle)
        {
            List<vdFigure> figs = Figures(what);
            if (figs.Count == 0) return false;
            gPoint c = center as gPoint;
            if (c == null) { mDoc.Prompt("Center point:"); c = ActionUtility.Run(mDoc, new ActionGetPoint(null, mDoc.ActiveLayOut)) as gPoint; mDoc.Prompt(null); }
            if (c == null) return false;
            Func<double, Matrix> rot = a => { Matrix m = new Matrix(); m.TranslateMatrix(-c.x, -c.y, -c.z); m.RotateZMatrix(a); m.TranslateMatrix(c); return m; };
            double ang;
            if (angle is double) ang = (double)angle;
            else
            {
                mDoc.Prompt("Rotation angle:");
                gPoint p = ActionUtility.Run(mDoc, new ActionGetTranfromSelection(c, mDoc.ActiveLayOut, figs, q => rot(Globals.GetAngle(c, q)))) as gPoint;
                mDoc.Prompt(null);
                if (p == null) return false;
                ang = Globals.GetAngle(c, p);
            }
            Matrix mm = rot(ang);
            foreach (vdFigure f in figs) f.Transformby(mm);
            mDoc.Redraw(true);
            return true;
        }
        /// <summary>Mirrors the figures in place about the line p1-p2.</summary>
        public bool CmdMirror(vdSelection figures, gPoint p1, gPoint p2, string keepSource)
        {
            double a = Globals.GetAngle(p1, p2);
            Matrix m = new Matrix();
            m.TranslateMatrix(-p1.x, -p1.y, 0);
            m.RotateZMatrix(-a);
            m.ScaleMatrix(1, -1, 1);
            m.RotateZMatrix(a);
            m.TranslateMatrix(p1.x, p1.y, 0);
            foreach (vdFigure f in figures) f.Transformby(m);
            mDoc.Redraw(true);
            return true;
        }
        /// <summary>Erases every figure of the active layout ("ALL").</summary>
        public bool CmdErase(string what)
        {
            if (!string.Equals(what, "ALL", StringComparison.OrdinalIgnoreCase)) return false;
            foreach (vdFigure f in mDoc.ActiveLayOut.Entities) f.Deleted = true;
            mDoc.ClearEraseItems();
            mDoc.Redraw(true);
            return true;
        }
        public bool CmdExplode(vdFigure figure)
        {
            vdEntities parts = figure.Explode();
            if (parts == null || parts.Count == 0) return false;
            foreach (vdFigure f in parts) mDoc.ActiveLayOut.Entities.AddItem(f);
            figure.Deleted = true;
            mDoc.ClearEraseItems();
            mDoc.Redraw(true);
            return true;
        }
        #endregion

        #region external references
        /// <summary>"D": detaches the reference of that file; returns false when there is none.</summary>
        public bool CmdXref(string option, string fileName)
        {
            if (!string.Equals(option, "D", StringComparison.OrdinalIgnoreCase)) return false;
            bool found = false;
            foreach (vdBlock b in mDoc.Blocks)
            {
                if (!b.IsXref || !(string.Equals(b.ExternalReferencePath, fileName, StringComparison.OrdinalIgnoreCase) || (b.ExternalReference != null && string.Equals(b.ExternalReference.FileName, fileName, StringComparison.OrdinalIgnoreCase)))) continue;
                foreach (vdPrimary p in b.GetReferenceObjects()) p.Deleted = true;
                b.Deleted = true;
                found = true;
            }
            mDoc.ClearEraseItems();
            mDoc.ReloadExternalReferences();
            return found;
        }
        /// <summary>"B": attaches the drawing file as a block and inserts it.</summary>
        public bool CmdXref(string option, string fileName, gPoint insertion, double[] scales, double rotation, double unused)
        {
            if (!string.Equals(option, "B", StringComparison.OrdinalIgnoreCase)) return false;
            string name = Path.GetFileNameWithoutExtension(fileName);
            vdBlock b = mDoc.Blocks.FindName(name) ?? mDoc.Blocks.Add(name);
            b.ExternalReferencePath = fileName;
            if (b.ExternalReference == null) return false;
            vdInsert ins = new vdInsert(mDoc, b, insertion, rotation, scales != null && scales.Length > 0 ? scales[0] : 1, scales != null && scales.Length > 1 ? scales[1] : 1, 1);
            mDoc.Model.Entities.AddItem(ins);
            return true;
        }
        #endregion

        #region views
        public void RegenAll()
        {
            foreach (vdEntities ents in mDoc.AllEntityLists()) foreach (vdFigure f in ents) f.Update();
            mDoc.Redraw(true);
        }
        public void Zoom(string how, gPoint p1, gPoint p2)
        {
            if (string.Equals(how, "W", StringComparison.OrdinalIgnoreCase)) mDoc.ZoomWindow(p1, p2);
            else if (string.Equals(how, "E", StringComparison.OrdinalIgnoreCase)) mDoc.ZoomExtents();
            mDoc.Redraw(true);
        }
        /// <summary>VTop, VBottom, VFront, VBack, VLeft, VRight, VISW, VISE, VINE, VINW: standard views; VRot: turn
        /// the view with the mouse. Shaded display (RENDER, SHADE) is not rebuilt: figures show as wires.</summary>
        public void View3D(string view)
        {
            Dictionary<string, Vector> dirs = new Dictionary<string, Vector>(StringComparer.OrdinalIgnoreCase)
            {
                { "VTop", new Vector(0, 0, 1) }, { "VBottom", new Vector(0, 0, -1) }, { "VFront", new Vector(0, -1, 0) }, { "VBack", new Vector(0, 1, 0) },
                { "VLeft", new Vector(-1, 0, 0) }, { "VRight", new Vector(1, 0, 0) }, { "VISW", new Vector(-1, -1, 1) }, { "VISE", new Vector(1, -1, 1) },
                { "VINE", new Vector(1, 1, 1) }, { "VINW", new Vector(-1, 1, 1) },
            };
            vdLayout l = mDoc.ActiveLayOut;
            Vector d;
            if (dirs.TryGetValue(view, out d))
            {
                Matrix m = new Matrix();
                m.ApplyWCS2ECS(d);
                l.Render.mWorld2View = m;
                l.ZoomExtents();
                mDoc.Redraw(true);
            }
            else if (string.Equals(view, "VRot", StringComparison.OrdinalIgnoreCase)) ActionUtility.Run(mDoc, new ActionViewRotate(l));
            else mDoc.RaiseError("View3D", view + ": shaded display is not rebuilt in this program; figures show as wires.");
        }
        public static void ZoomE_Ex(vdDocument doc) { doc.ZoomExtents(); doc.Redraw(true); }
        public static void ZoomIn_Ex(vdDocument doc) { doc.ViewSize = doc.ViewSize / 2; doc.Redraw(true); }
        public static void ZoomOut_Ex(vdDocument doc) { doc.ViewSize = doc.ViewSize * 2; doc.Redraw(true); }
        public static void ZoomW_Ex(vdDocument doc)
        {
            Box b = null;
            bool captured = false;
            doc.ActionUtility.getUserRectViewCS(null, false, ref b, ref captured);
            if (b == null) return;
            Matrix v2w = doc.World2ViewMatrix.GetInvertion();
            doc.ZoomWindow(v2w.Transform(b.UpperLeft), v2w.Transform(b.LowerRight));
            doc.Redraw(true);
        }
        /// <summary>Prints the active layout's extents on one page (after the print dialog).</summary>
        public static void PrintEx(vdDocument doc)
        {
            vdPrint p = new vdPrint();
            p.SetUnRegisterDocument(doc);
            p.SetLayout(doc.ActiveLayOut);
            if (p.PrinterSetup() != DialogResult.OK) return;
            p.PrintExtents();
            p.PrintScaleToFit();
            p.CenterDrawingToPaper();
            p.PrintOutPage();
        }
        #endregion
    }
}
