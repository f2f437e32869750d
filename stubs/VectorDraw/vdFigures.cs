// Stands in for VectorDraw (VectorDraw.Professional.vdFigures): the figure kinds with their geometry
// (lengths and areas exact for straight and bulged sides), drawing, editing and saving.
using System;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;
using Matrix = VectorDraw.Geometry.Matrix;

namespace VectorDraw.Professional.vdFigures
{
    public enum Draw3DFlagEnum { DRAW_3D_FULL }

    /// <summary>A curve: its outline is a chain of vertices with bulges in object coordinates.</summary>
    public class vdCurve : vdFigure, IvdHatchFigure
    {
        Vector mExtrusion = new Vector(0, 0, 1);
        vdHatchProperties mHatch;

        public Vector ExtrusionVector { get { return mExtrusion; } set { SetValue(ref mExtrusion, value ?? new Vector(0, 0, 1), "ExtrusionVector"); } }
        public vdHatchProperties HatchProperties { get { return mHatch; } set { SetValue(ref mHatch, value, "HatchProperties"); } }

        internal override Matrix MakeEcs() { Matrix m = new Matrix(); m.ApplyECS2WCS(mExtrusion); return m; }
        internal virtual Vertexes Outline(out bool closed) { closed = false; return new Vertexes(); }
        internal virtual gPoints Samples(int res) { bool c; return vdGeom.Samples(Outline(out c), c, res); }
        internal override gPoints OutlinePoints() { return Samples(0); }
        internal override gPoints GripsInObject() { gPoints g = new gPoints(); foreach (Vertex v in Outline(out _)) g.Add(new gPoint(v)); return g; }

        /// <summary>Points along the curve in object coordinates (res: segments of a full circle, 0 for the default).</summary>
        public gPoints GetSamplePoints() { return Samples(0); }
        public gPoints GetSamplePoints(int res, double pixelSize) { return Samples(res); }

        public virtual double Length()
        {
            bool closed;
            Vertexes v = Outline(out closed);
            double l = 0;
            int n = closed ? v.Count : v.Count - 1;
            for (int i = 0; i < n; i++) l += vdGeom.SideLength(v[i], v[(i + 1) % v.Count]);
            return l;
        }
        /// <summary>Area enclosed by the curve (closed by its chord when open).</summary>
        public virtual double Area() { return Math.Abs(vdGeom.SignedArea(Outline(out _))); }

        public gPoint getStartPoint() { gPoints s = Samples(0); return s.Count == 0 ? null : ECSMatrix.Transform(s[0]); }
        public gPoint getEndPoint() { gPoints s = Samples(0); return s.Count == 0 ? null : ECSMatrix.Transform(s[s.Count - 1]); }
        /// <summary>The point at the given distance along the curve from its start (world coordinates).</summary>
        public gPoint getPointAtDist(double dist)
        {
            gPoints s = Samples(0);
            ECSMatrix.Transform(s);
            for (int i = 1; i < s.Count; i++)
            {
                double l = s[i - 1].Distance3D(s[i]);
                if (dist <= l || i == s.Count - 1)
                {
                    double t = l == 0 ? 0 : Math.Min(1, dist / l);
                    return new gPoint(s[i - 1].x + (s[i].x - s[i - 1].x) * t, s[i - 1].y + (s[i].y - s[i - 1].y) * t, s[i - 1].z + (s[i].z - s[i - 1].z) * t);
                }
                dist -= l;
            }
            return s.Count > 0 ? s[0] : null;
        }
        public bool PointOnCurve(gPoint pt) { return PointOnCurve(pt, false); }
        /// <summary>True when the world point lies on the curve (on the extension too, for lines, when extend is set).</summary>
        public bool PointOnCurve(gPoint pt, bool extend)
        {
            gPoint p = ECSMatrix.GetInvertion().Transform(pt);
            double tol = Math.Max(1e-9, Globals.DefaultPointEquality * 1000);
            bool closed;
            Vertexes v = Outline(out closed);
            int n = closed ? v.Count : v.Count - 1;
            for (int i = 0; i < n; i++)
            {
                Vertex a = v[i]; gPoint b = v[(i + 1) % v.Count];
                gPoint c; double r, sa, ea;
                if (Globals.Bulge2Arc(a, new Vertex(b), out c, out r, out sa, out ea))
                {
                    if (Math.Abs(c.Distance2D(p) - r) > tol) continue;
                    double ang = Globals.FixAngle(Globals.GetAngle(c, p) - sa);
                    if (ang <= Globals.FixAngle(ea - sa) + 1e-9) return true;
                }
                else if (extend && this is vdLine ? p.DistanceFromLine(a, b) <= tol : vdGeom.Foot(p, a, b).Distance2D(p) <= tol) return true;
            }
            return false;
        }
        /// <summary>The curve as a polyline in world coordinates.</summary>
        public vdPolyline AsPolyline()
        {
            bool closed;
            vdPolyline pl = new vdPolyline();
            pl.SetUnRegisterDocument(Document);
            pl.MatchProperties(this, Document);
            pl.VertexList = new Vertexes(Outline(out closed));
            pl.Flag = closed ? VdConstPlineFlag.PlFlagCLOSE : VdConstPlineFlag.PlFlagOPEN;
            if (mHatch != null) { pl.HatchProperties = new vdHatchProperties(); pl.HatchProperties.CopyFrom(mHatch); }
            pl.Transformby(ECSMatrix);
            return pl;
        }
        /// <summary>The curve moved sideways by dist (positive to the left of its direction), in world coordinates.</summary>
        public virtual vdCurves getOffsetCurve(double dist)
        {
            vdCurves r = new vdCurves();
            bool closed;
            Vertexes off = vdGeom.Offset(Outline(out closed), closed, dist);
            if (off.Count < 2) return r;
            vdCurve c;
            if (this is vdLine) c = new vdLine(off[0], off[1]);    // a line's offset is a line, a polyline's a polyline
            else c = new vdPolyline { VertexList = off, Flag = closed ? VdConstPlineFlag.PlFlagCLOSE : VdConstPlineFlag.PlFlagOPEN };
            c.SetUnRegisterDocument(Document);
            c.MatchProperties(this, Document);
            c.Transformby(ECSMatrix);
            r.AddItem(c);
            return r;
        }
        /// <summary>Cuts away the part of the curve around the pick point between the crossings with the
        /// selection's figures. Rebuilt for circles, arcs and ellipses: the curve becomes the arc that is kept.</summary>
        public void Trim(vdSelection edges, gPoint pick, out vdCurve rest)
        {
            rest = null;
            gPoint center = this is vdEllipse ? ((vdEllipse)this).Center : this is vdCircle ? ((vdCircle)this).Center : null;
            if (center == null) throw new NotSupportedException("Trim is rebuilt for circles, arcs and ellipses only.");
            gPoints cuts = new gPoints();
            foreach (vdFigure f in edges) IntersectWith(f, VdConstInters.VdIntOnBothOperands, cuts);
            if (cuts.Count == 0) return;
            double pa = Globals.GetAngle(center, pick);
            double lo = double.NaN, hi = double.NaN, dlo = double.MaxValue, dhi = double.MaxValue;
            foreach (gPoint c in cuts)
            {
                double a = Globals.GetAngle(center, c);
                double up = Globals.FixAngle(a - pa), down = Globals.FixAngle(pa - a);
                if (up < dhi) { dhi = up; hi = a; }
                if (down < dlo) { dlo = down; lo = a; }
            }
            // keep from hi round to lo
            vdEllipse e = this as vdEllipse;
            if (e != null)
            {
                double s = e.ParamOfAngle(hi), t = e.ParamOfAngle(lo);
                if (!e.IsFull && !(e.InSweep(s) && e.InSweep(t))) { Deleted = true; return; }
                e.StartAngle = s; e.EndAngle = t;
                e.Update();
                return;
            }
            vdArc arc = this as vdArc;
            if (arc == null) { Deleted = true; return; }
            arc.StartAngle = hi; arc.EndAngle = lo;
        }

        internal override void DrawPrimitives(vdRender render)
        {
            gPoints s = Samples(render.CurveResolution);
            if (mHatch != null && mHatch.FillMode != VdConstFill.VdFillModeNone && s.Count > 2)
            {
                Color c = mHatch.FillColor.ByLayer && Layer != null ? Layer.PenColor.SystemColor : mHatch.FillColor.ByBlock ? render.PenStyle.color : mHatch.FillColor.SystemColor;
                render.PushPenstyle(Color.FromArgb(Math.Max(0, Math.Min(c.A, 255 - mHatch.Solid2dTransparency)), c), true);
                render.DrawSolidPolygon(this, s, vdRender.PolygonType.Normal);
                render.PopPenstyle();
            }
            render.DrawPLine(this, s);
        }
        internal override void TransformGeometry(Matrix mat)
        {
            Matrix rot = new Matrix(mat); rot.A03 = 0; rot.A13 = 0; rot.m[2, 3] = 0;
            Vector n = rot.TransformVector(mExtrusion);
            if (n.Normalize()) mExtrusion = n;
        }
        public override void MatchProperties(vdPrimary from, vdDocument document)
        {
            base.MatchProperties(from, document);
            vdCurve c = from as vdCurve;
            if (c != null && c.mHatch != null) { mHatch = new vdHatchProperties(); mHatch.CopyFrom(c.mHatch); }
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            if (!mExtrusion.Is001()) serializer.Serialize(mExtrusion, "ExtrusionVector");
            if (mHatch != null) serializer.Serialize(mHatch, "HatchProperties");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "ExtrusionVector") mExtrusion = (Vector)value;
            else if (fieldname == "HatchProperties") mHatch = (vdHatchProperties)value;
            else return false;
            return true;
        }
    }

    public class vdLine : vdCurve
    {
        gPoint mStart = new gPoint(), mEnd = new gPoint();

        public vdLine() { }
        public vdLine(gPoint start, gPoint end) { mStart = new gPoint(start); mEnd = new gPoint(end); }
        public vdLine(vdDocument document, gPoint start, gPoint end) : this(start, end) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public gPoint StartPoint { get { return mStart; } set { SetValue(ref mStart, new gPoint(value), "StartPoint"); } }
        public gPoint EndPoint { get { return mEnd; } set { SetValue(ref mEnd, new gPoint(value), "EndPoint"); } }

        internal override Matrix MakeEcs() { return new Matrix(); }
        internal override Vertexes Outline(out bool closed) { closed = false; Vertexes v = new Vertexes(); v.Add(mStart); v.Add(mEnd); return v; }
        internal override void TransformGeometry(Matrix mat) { StartPoint = mat.Transform(mStart); EndPoint = mat.Transform(mEnd); }
        public override vdCurves getOffsetCurve(double dist) { return base.getOffsetCurve(dist); }
        public override void MoveGripPointsAt(Int32Array indexes, double dx, double dy, double dz)
        {
            gPoint d = new gPoint(dx, dy, dz);
            foreach (int i in indexes) { if (i == 0) StartPoint = mStart + d; else if (i == 1) EndPoint = mEnd + d; }
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mStart, "StartPoint");
            serializer.Serialize(mEnd, "EndPoint");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "StartPoint") mStart = (gPoint)value;
            else if (fieldname == "EndPoint") mEnd = (gPoint)value;
            else return false;
            return true;
        }
    }

    public class vdPolyline : vdCurve
    {
        Vertexes mVertexes = new Vertexes();
        VdConstPlineFlag mFlag;
        VdConstSplineFlag mSpline;

        public vdPolyline() { }
        public vdPolyline(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public Vertexes VertexList { get { return mVertexes; } set { SetValue(ref mVertexes, value ?? new Vertexes(), "VertexList"); } }
        public VdConstPlineFlag Flag { get { return mFlag; } set { SetValue(ref mFlag, value, "Flag"); } }
        public virtual VdConstSplineFlag SPlineFlag { get { return mSpline; } set { SetValue(ref mSpline, value, "SPlineFlag"); } }

        internal override Vertexes Outline(out bool closed) { closed = mFlag == VdConstPlineFlag.PlFlagCLOSE; return mVertexes; }
        internal override gPoints Samples(int res)
        {
            bool closed;
            Vertexes v = Outline(out closed);
            return SPlineFlag != VdConstSplineFlag.SFlagSTANDARD ? vdGeom.Spline(v, closed, res <= 0 ? 360 : res) : vdGeom.Samples(v, closed, res);
        }
        public override double Length() { return SPlineFlag != VdConstSplineFlag.SFlagSTANDARD ? Samples(0).Length() : base.Length(); }
        public override double Area() { return SPlineFlag != VdConstSplineFlag.SFlagSTANDARD ? Math.Abs(Samples(0).Area()) : base.Area(); }

        public bool HasBulges() { foreach (Vertex v in mVertexes) if (v.Bulge != 0) return true; return false; }
        public bool Is2D()
        {
            for (int i = 1; i < mVertexes.Count; i++) if (Math.Abs(mVertexes[i].z - mVertexes[0].z) > Globals.DefaultPointEquality) return false;
            return true;
        }
        public bool IsClockwise() { return vdGeom.SignedArea(mVertexes) < 0; }
        /// <summary>Inserts v after vertex index (on side index), as VectorDraw does.</summary>
        public void InsertVertex(int index, Vertex v) { mVertexes.InsertAt(index + 1, v); Update(); }

        /// <summary>Side i (from vertex i to the next) as a vdLine or a vdArc, in world coordinates.</summary>
        public vdCurve GetFigureAtSegmentIndex(int i)
        {
            if (i < 0 || i >= mVertexes.Count || (i == mVertexes.Count - 1 && mFlag != VdConstPlineFlag.PlFlagCLOSE)) return null;
            Vertex a = mVertexes[i], b = mVertexes[(i + 1) % mVertexes.Count];
            gPoint c; double r, sa, ea;
            vdCurve f;
            if (Globals.Bulge2Arc(a, new Vertex(b), out c, out r, out sa, out ea)) f = new vdArc { Center = c, Radius = r, StartAngle = sa, EndAngle = ea };
            else f = new vdLine(a, b);
            f.SetUnRegisterDocument(Document);
            f.MatchProperties(this, Document);
            f.Transformby(ECSMatrix);
            return f;
        }
        /// <summary>The sides as lines and arcs.</summary>
        public override vdEntities Explode()
        {
            vdEntities r = base.Explode();
            int n = mFlag == VdConstPlineFlag.PlFlagCLOSE ? mVertexes.Count : mVertexes.Count - 1;
            for (int i = 0; i < n; i++)
            {
                vdCurve c = GetFigureAtSegmentIndex(i);
                if (c != null) r.AddFigure(c);
            }
            return r;
        }
        /// <summary>The area as triangles (fan from the first vertex; a triangle against the outline's turn
        /// is subtracted) and circular segments of the bulged sides. ShapeLines of a triangle: its base
        /// (the side nearest to the given direction) and its height; of a segment: centre to arc start and end.</summary>
        public vdArray<SimplePolygonSegment> GetPolygonsAreas(double angle)
        {
            vdArray<SimplePolygonSegment> r = new vdArray<SimplePolygonSegment>();
            Vertexes v = mVertexes;
            if (v.Count < 2) return r;
            double sign = vdGeom.SignedArea(v) >= 0 ? 1 : -1;
            for (int i = 1; i + 1 < v.Count; i++)
            {
                gPoint[] t = { v[0], v[i], v[i + 1] };
                double cr = (t[1].x - t[0].x) * (t[2].y - t[0].y) - (t[1].y - t[0].y) * (t[2].x - t[0].x);
                if (Math.Abs(cr) < 1e-12) continue;
                int bi = 0; double best = double.MaxValue;
                for (int k = 0; k < 3; k++)
                {
                    double d = Math.Abs(Math.Sin(Globals.GetAngle(t[k], t[(k + 1) % 3]) - angle));
                    if (d < best) { best = d; bi = k; }
                }
                gPoint a = t[bi], b = t[(bi + 1) % 3], apex = t[(bi + 2) % 3];
                SimplePolygonSegment s = new SimplePolygonSegment { SegmentType = SimplePolygonSegment.GeometryType.TRIANGLE, EcsMatrix = new Matrix(), IsValid = true, IsSubtructed = Math.Sign(cr) != sign, ShapeLines = new linesegments() };
                s.ShapeLines.AddItem(new linesegment(new gPoint(a), new gPoint(b)));
                s.ShapeLines.AddItem(new linesegment(vdGeom.FootOnLine(apex, a, b), new gPoint(apex)));
                foreach (gPoint p in t) s.mOutline.Add(new Vertex(p.x, p.y, p.z));
                s.mOutline.Add(new Vertex(t[0].x, t[0].y, t[0].z));
                r.AddItem(s);
            }
            int n = mFlag == VdConstPlineFlag.PlFlagCLOSE ? v.Count : v.Count - 1;
            for (int i = 0; i < n; i++)
            {
                Vertex a = v[i]; Vertex b = v[(i + 1) % v.Count];
                gPoint c; double rad, sa, ea;
                if (!Globals.Bulge2Arc(a, b, out c, out rad, out sa, out ea)) continue;
                SimplePolygonSegment s = new SimplePolygonSegment { SegmentType = SimplePolygonSegment.GeometryType.CHORD, EcsMatrix = new Matrix(), IsValid = true, IsSubtructed = Math.Sign(a.Bulge) != sign, ShapeLines = new linesegments() };
                s.ShapeLines.AddItem(new linesegment(c, gPoint.Polar(c, sa, rad)));
                s.ShapeLines.AddItem(new linesegment(new gPoint(c), gPoint.Polar(c, ea, rad)));
                s.mOutline.Add(new Vertex(a.x, a.y, a.z, a.Bulge));
                s.mOutline.Add(new Vertex(b.x, b.y, b.z));
                s.mOutline.Add(new Vertex(a.x, a.y, a.z));
                r.AddItem(s);
            }
            return r;
        }
        /// <summary>The enclosed area as a mesh of triangles (world coordinates).</summary>
        public vdPolyface ToMesh(double thickness)
        {
            gPoints pts = GetSamplePoints();
            ECSMatrix.Transform(pts);
            Vector n = pts.GetNormal();
            if (n == null) return null;
            vdPolyface pf = new vdPolyface();
            pf.SetUnRegisterDocument(Document);
            pf.MatchProperties(this, Document);
            foreach (gTriangle t in pts.Triangulate(n))
            {
                int b = pf.VertexList.Count;
                pf.VertexList.Add(new gPoint(t.mp1)); pf.VertexList.Add(new gPoint(t.mp2)); pf.VertexList.Add(new gPoint(t.mp3));
                pf.AddFaceItem(b + 1, b + 2, b + 3, b + 3, -1);
            }
            return pf;
        }

        internal override void TransformGeometry(Matrix mat)
        {
            Matrix m = ECSMatrix * mat * ECSMatrix.GetInvertion();
            bool mirror = mat.m[0, 0] * mat.m[1, 1] - mat.m[0, 1] * mat.m[1, 0] < 0;
            Vertexes nv = new Vertexes();
            foreach (Vertex v in mVertexes)
            {
                gPoint p = m.Transform(v);
                nv.Add(new Vertex(p.x, p.y, p.z, mirror ? -v.Bulge : v.Bulge));
            }
            VertexList = nv;
        }
        public override void MoveGripPointsAt(Int32Array indexes, double dx, double dy, double dz)
        {
            Vector d = ECSMatrix.GetInvertion().TransformVector(new Vector(dx, dy, dz));
            foreach (int i in indexes)
                if (i >= 0 && i < mVertexes.Count) { mVertexes[i].x += d.x; mVertexes[i].y += d.y; mVertexes[i].z += d.z; }
            Update();
        }
        public override void MatchProperties(vdPrimary from, vdDocument document)
        {
            base.MatchProperties(from, document);
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mVertexes, "VertexList");
            serializer.Serialize(mFlag, "Flag");
            if (mSpline != VdConstSplineFlag.SFlagSTANDARD) serializer.Serialize(mSpline, "SPlineFlag");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "VertexList") mVertexes = (Vertexes)value;
            else if (fieldname == "Flag") mFlag = (VdConstPlineFlag)value;
            else if (fieldname == "SPlineFlag") mSpline = (VdConstSplineFlag)value;
            else return false;
            return true;
        }
    }

    public class vdRect : vdCurve
    {
        gPoint mIns = new gPoint();
        double mWidth, mHeight, mRotation;

        public vdRect() { }
        public vdRect(vdDocument document, gPoint insertion, double width, double height, double rotation)
        {
            SetUnRegisterDocument(document); setDocumentDefaults();
            mIns = new gPoint(insertion); mWidth = width; mHeight = height; mRotation = rotation;
        }

        public gPoint InsertionPoint { get { return mIns; } set { SetValue(ref mIns, new gPoint(value), "InsertionPoint"); } }
        public double Width { get { return mWidth; } set { SetValue(ref mWidth, value, "Width"); } }
        public double Height { get { return mHeight; } set { SetValue(ref mHeight, value, "Height"); } }
        /// <summary>Rotation about the insertion point, radians.</summary>
        public double Rotation { get { return mRotation; } set { SetValue(ref mRotation, value, "Rotation"); } }

        internal override Matrix MakeEcs()
        {
            Matrix m = new Matrix();
            m.RotateZMatrix(mRotation);
            m.ApplyECS2WCS(ExtrusionVector);
            m.TranslateMatrix(mIns);
            return m;
        }
        internal override Vertexes Outline(out bool closed)
        {
            closed = true;
            Vertexes v = new Vertexes();
            v.Add(new gPoint(0, 0, 0)); v.Add(new gPoint(mWidth, 0, 0)); v.Add(new gPoint(mWidth, mHeight, 0)); v.Add(new gPoint(0, mHeight, 0));
            return v;
        }
        internal override void TransformGeometry(Matrix mat)
        {
            Matrix m = ECSMatrix * mat;
            MatrixProperties p = m.Properties;
            InsertionPoint = mat.Transform(mIns);
            Width = mWidth * p.Scales.x;
            Height = mHeight * p.Scales.y;
            Rotation = p.Zangle;
        }
        /// <summary>The four sides as lines.</summary>
        public override vdEntities Explode()
        {
            vdEntities r = base.Explode();
            gPoints c = GetSamplePoints();
            ECSMatrix.Transform(c);
            for (int i = 0; i + 1 < c.Count; i++)
            {
                vdLine l = new vdLine(c[i], c[i + 1]);
                l.SetUnRegisterDocument(Document);
                l.MatchProperties(this, Document);
                r.AddFigure(l);
            }
            return r;
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(mWidth, "Width");
            serializer.Serialize(mHeight, "Height");
            serializer.Serialize(mRotation, "Rotation");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "InsertionPoint": mIns = (gPoint)value; break;
                case "Width": mWidth = (double)value; break;
                case "Height": mHeight = (double)value; break;
                case "Rotation": mRotation = (double)value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdCircle : vdCurve
    {
        gPoint mCenter = new gPoint();
        double mRadius;

        public vdCircle() { }
        public vdCircle(vdDocument document, gPoint center, double radius) { SetUnRegisterDocument(document); setDocumentDefaults(); mCenter = new gPoint(center); mRadius = radius; }

        public gPoint Center { get { return mCenter; } set { SetValue(ref mCenter, new gPoint(value), "Center"); } }
        public double Radius { get { return mRadius; } set { SetValue(ref mRadius, value, "Radius"); } }

        internal override Matrix MakeEcs()
        {
            Matrix m = new Matrix();
            m.ApplyECS2WCS(ExtrusionVector);
            m.TranslateMatrix(mCenter);
            return m;
        }
        internal override Vertexes Outline(out bool closed)
        {
            closed = true;
            Vertexes v = new Vertexes();
            v.Add(mRadius, 0, 0, 1); v.Add(-mRadius, 0, 0, 1);
            return v;
        }
        internal override gPoint OsnapCenter() { return new gPoint(); }
        public override double Area() { return Math.PI * mRadius * mRadius; }
        public override double Length() { return 2 * Math.PI * mRadius; }
        internal override void TransformGeometry(Matrix mat)
        {
            double s = (ECSMatrix * mat).Properties.Scales.x;
            base.TransformGeometry(mat);
            Center = mat.Transform(mCenter);
            Radius = mRadius * Math.Abs(s);
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mCenter, "Center");
            serializer.Serialize(mRadius, "Radius");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "Center") mCenter = (gPoint)value;
            else if (fieldname == "Radius") mRadius = (double)value;
            else return false;
            return true;
        }
    }

    public class vdArc : vdCircle
    {
        double mStart, mEnd;

        public vdArc() { }
        public vdArc(vdDocument document, gPoint center, double radius, double startAngle, double endAngle) : base(document, center, radius) { mStart = startAngle; mEnd = endAngle; }

        /// <summary>Counter-clockwise from StartAngle to EndAngle, radians.</summary>
        public double StartAngle { get { return mStart; } set { SetValue(ref mStart, value, "StartAngle"); } }
        public double EndAngle { get { return mEnd; } set { SetValue(ref mEnd, value, "EndAngle"); } }
        double Sweep { get { double s = Globals.FixAngle(mEnd - mStart); return s == 0 ? 2 * Math.PI : s; } }

        internal override Vertexes Outline(out bool closed)
        {
            closed = false;
            Vertexes v = new Vertexes();
            double sw = Sweep;
            if (sw > Math.PI)
            {
                // two halves keep every bulge within a half circle
                v.Add(Radius * Math.Cos(mStart), Radius * Math.Sin(mStart), 0, Math.Tan(sw / 8));
                v.Add(Radius * Math.Cos(mStart + sw / 2), Radius * Math.Sin(mStart + sw / 2), 0, Math.Tan(sw / 8));
            }
            else v.Add(Radius * Math.Cos(mStart), Radius * Math.Sin(mStart), 0, Math.Tan(sw / 4));
            v.Add(Radius * Math.Cos(mStart + sw), Radius * Math.Sin(mStart + sw), 0, 0);
            return v;
        }
        public override double Length() { return Radius * Sweep; }
        /// <summary>The area between the arc and its chord.</summary>
        public override double Area() { double s = Sweep; return Radius * Radius * (s - Math.Sin(s)) / 2; }
        internal override void TransformGeometry(Matrix mat)
        {
            gPoint s = ECSMatrix.Transform(gPoint.Polar(new gPoint(), mStart, Radius)), e = ECSMatrix.Transform(gPoint.Polar(new gPoint(), mEnd, Radius));
            bool mirror = mat.m[0, 0] * mat.m[1, 1] - mat.m[0, 1] * mat.m[1, 0] < 0;
            base.TransformGeometry(mat);
            Matrix inv = ECSMatrix.GetInvertion();
            double a1 = Globals.GetAngle(new gPoint(), inv.Transform(mat.Transform(s))), a2 = Globals.GetAngle(new gPoint(), inv.Transform(mat.Transform(e)));
            StartAngle = mirror ? a2 : a1;
            EndAngle = mirror ? a1 : a2;
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mStart, "StartAngle");
            serializer.Serialize(mEnd, "EndAngle");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "StartAngle") mStart = (double)value;
            else if (fieldname == "EndAngle") mEnd = (double)value;
            else return false;
            return true;
        }
    }

    /// <summary>An ellipse (or elliptic arc): semi-axes MajorLength and MinorLength, parameters StartAngle to EndAngle.</summary>
    public class vdEllipse : vdCurve
    {
        public gPoint Center { get; internal set; }
        public double MajorAngle { get; internal set; }
        public double MajorLength { get; internal set; }
        public double MinorLength { get; internal set; }
        public double StartAngle { get; internal set; }
        public double EndAngle { get; internal set; }

        public vdEllipse() { Center = new gPoint(); }

        internal bool IsFull { get { return Globals.FixAngle(EndAngle - StartAngle) == 0; } }
        double Sweep { get { double s = Globals.FixAngle(EndAngle - StartAngle); return s == 0 ? 2 * Math.PI : s; } }
        internal bool InSweep(double t) { return IsFull || Globals.FixAngle(t - StartAngle) <= Sweep + 1e-9; }
        /// <summary>The parameter of the ellipse's point in the given direction from its centre.</summary>
        internal double ParamOfAngle(double a)
        {
            double l = a - MajorAngle;
            return Globals.FixAngle(Math.Atan2(Math.Sin(l) * MajorLength, Math.Cos(l) * MinorLength));
        }

        internal override Matrix MakeEcs()
        {
            Matrix m = new Matrix();
            m.RotateZMatrix(MajorAngle);
            m.ApplyECS2WCS(ExtrusionVector);
            m.TranslateMatrix(Center);
            return m;
        }
        internal override gPoints Samples(int res)
        {
            gPoints r = new gPoints();
            if (res <= 0) res = 360;
            double sw = Sweep;
            int k = Math.Max(8, (int)Math.Ceiling(sw / (2 * Math.PI) * res));
            for (int i = 0; i <= k; i++)
            {
                double t = StartAngle + sw * i / k;
                r.Add(new gPoint(MajorLength * Math.Cos(t), MinorLength * Math.Sin(t), 0));
            }
            return r;
        }
        internal override Vertexes Outline(out bool closed) { closed = IsFull; Vertexes v = new Vertexes(); v.AddRange(Samples(0)); return v; }
        internal override gPoint OsnapCenter() { return new gPoint(); }
        public override double Length() { return Samples(0).Length(); }
        /// <summary>pi a b for the whole ellipse; the area between arc and chord for an arc.</summary>
        public override double Area() { return IsFull ? Math.PI * MajorLength * MinorLength : Math.Abs(Samples(0).Area()); }
        /// <summary>Makes MajorLength the longer semi-axis.</summary>
        public void fixMajorMinorLength()
        {
            if (MinorLength <= MajorLength) return;
            double t = MajorLength; MajorLength = MinorLength; MinorLength = t;
            MajorAngle = Globals.FixAngle(MajorAngle + Math.PI / 2);
            if (!IsFull) { StartAngle = Globals.FixAngle(StartAngle - Math.PI / 2); EndAngle = Globals.FixAngle(EndAngle - Math.PI / 2); }
            Update();
        }
        internal override void TransformGeometry(Matrix mat)
        {
            Matrix m = ECSMatrix * mat;
            gPoint c = m.Transform(new gPoint()), a = m.Transform(new gPoint(MajorLength, 0, 0)), b = m.Transform(new gPoint(0, MinorLength, 0));
            base.TransformGeometry(mat);
            Center = c; MajorLength = c.Distance3D(a); MinorLength = c.Distance3D(b);
            MajorAngle = Globals.GetAngle(c, a);
            RaiseOnAfterModify("Center");
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Center, "Center");
            serializer.Serialize(MajorAngle, "MajorAngle");
            serializer.Serialize(MajorLength, "MajorLength");
            serializer.Serialize(MinorLength, "MinorLength");
            serializer.Serialize(StartAngle, "StartAngle");
            serializer.Serialize(EndAngle, "EndAngle");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Center": Center = (gPoint)value; break;
                case "MajorAngle": MajorAngle = (double)value; break;
                case "MajorLength": MajorLength = (double)value; break;
                case "MinorLength": MinorLength = (double)value; break;
                case "StartAngle": StartAngle = (double)value; break;
                case "EndAngle": EndAngle = (double)value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdText : vdFigure
    {
        string mText = "";
        gPoint mIns = new gPoint();
        double mHeight = 1, mRotation;
        VdConstHorJust mHor;
        VdConstVerJust mVer;
        vdTextstyle mStyle;

        public vdText() { }
        public vdText(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public vdText(vdDocument document, string text, gPoint insertion, double height) : this(document) { mText = text ?? ""; mIns = new gPoint(insertion); mHeight = height; }

        public string TextString { get { return mText; } set { SetValue(ref mText, value ?? "", "TextString"); } }
        public gPoint InsertionPoint { get { return mIns; } set { SetValue(ref mIns, new gPoint(value), "InsertionPoint"); } }
        public double Height { get { return mHeight; } set { SetValue(ref mHeight, value, "Height"); } }
        public double Rotation { get { return mRotation; } set { SetValue(ref mRotation, value, "Rotation"); } }
        public VdConstHorJust HorJustify { get { return mHor; } set { SetValue(ref mHor, value, "HorJustify"); } }
        public VdConstVerJust VerJustify { get { return mVer; } set { SetValue(ref mVer, value, "VerJustify"); } }
        public vdTextstyle Style { get { return mStyle; } set { SetValue(ref mStyle, value, "Style"); } }

        public grTextStyleExtra CreateExtra() { return new grTextStyleExtra { Bold = mStyle != null && mStyle.Extra.Bold }; }
        internal virtual string Shown { get { return mText; } }
        grTextStyle Gr { get { return mStyle != null ? mStyle.GrTextStyle : new grTextStyle(); } }

        public override void setDocumentDefaults()
        {
            base.setDocumentDefaults();
            if (Document != null) { mStyle = Document.ActiveTextStyle; if (mStyle != null && mStyle.Height > 0) mHeight = mStyle.Height; }
        }
        internal override Matrix MakeEcs()
        {
            Matrix m = new Matrix();
            Box b = Gr.GetBaseTextBox(Shown, CreateExtra());
            double w = b.Width, dx = mHor == VdConstHorJust.VdTextHorRight ? -w : (mHor == VdConstHorJust.VdTextHorCenter || mHor == VdConstHorJust.VdTextHorMiddle) ? -w / 2 : 0;
            double dy = mVer == VdConstVerJust.VdTextVerBottom ? 0.25 : (mVer == VdConstVerJust.VdTextVerCen || mHor == VdConstHorJust.VdTextHorMiddle) ? -0.5 : 0;
            m.TranslateMatrix(dx, dy, 0);
            m.ScaleMatrix(mHeight, mHeight, 1);
            if (mStyle != null && mStyle.IsItalic && mStyle.ObliqueAngle != 0) m.Shear(Globals.DegreesToRadians(mStyle.ObliqueAngle), 0);
            m.RotateZMatrix(mRotation);
            m.TranslateMatrix(mIns);
            return m;
        }
        internal override gPoints OutlinePoints() { gPoints p = Gr.GetBaseTextBox(Shown, CreateExtra()).TogPoints(); p.makeClosed(); return p; }
        internal override gPoints GripsInObject() { gPoints g = new gPoints(); g.Add(ECSMatrix.GetInvertion().Transform(mIns)); return g; }
        internal override void DrawPrimitives(vdRender render)
        {
            if (this is vdAttribDef && !(this is vdAttrib) && render.mBlockDepth > 0) return;
            render.DrawString(this, Gr, CreateExtra(), Shown, null);
        }
        internal override void TransformGeometry(Matrix mat)
        {
            Matrix m = new Matrix();
            m.RotateZMatrix(mRotation);
            m.TranslateMatrix(mIns);
            MatrixProperties p = (m * mat).Properties;
            InsertionPoint = mat.Transform(mIns);
            Height = mHeight * Math.Abs(p.Scales.y);
            Rotation = p.Zangle;
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mText, "TextString");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(mHeight, "Height");
            serializer.Serialize(mRotation, "Rotation");
            serializer.Serialize(mHor, "HorJustify");
            serializer.Serialize(mVer, "VerJustify");
            if (mStyle != null) serializer.Serialize(mStyle, "Style");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "TextString": mText = (string)value; break;
                case "InsertionPoint": mIns = (gPoint)value; break;
                case "Height": mHeight = (double)value; break;
                case "Rotation": mRotation = (double)value; break;
                case "HorJustify": mHor = (VdConstHorJust)value; break;
                case "VerJustify": mVer = (VdConstVerJust)value; break;
                case "Style": mStyle = (vdTextstyle)value; break;
                default: return false;
            }
            return true;
        }
        public override bool IsTableObjectDependOn(vdPrimary table) { return base.IsTableObjectDependOn(table) || table == mStyle; }
        public override void GetTableDependecies(vdTableDependeciesArgs args) { base.GetTableDependecies(args); if (mStyle != null) args.AddItem(mStyle); }
    }

    public class vdAttribDef : vdText
    {
        public string TagString { get; set; }
        public gPoint AlignmentPoint { get { return InsertionPoint; } }
        internal override string Shown { get { return TagString ?? TextString; } }

        public override void Serialize(Serializer serializer) { base.Serialize(serializer); serializer.Serialize(TagString, "TagString"); }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname != "TagString") return false;
            TagString = (string)value;
            return true;
        }
    }

    public class vdAttrib : vdAttribDef
    {
        public string ValueString { get; set; }
        public bool InVisibleMode { get { return visibility == VisibilityEnum.Invisible; } }
        internal override string Shown { get { return ValueString ?? ""; } }

        public override void Serialize(Serializer serializer) { base.Serialize(serializer); serializer.Serialize(ValueString, "ValueString"); }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname != "ValueString") return false;
            ValueString = (string)value;
            return true;
        }
    }

    /// <summary>Text of several lines (separated by \P or new lines), lines 5/3 of the height apart.</summary>
    public class vdMText : vdFigure
    {
        string mText = "";
        gPoint mIns = new gPoint();
        double mHeight = 1, mRotation, mBoxWidth;
        VdConstHorJust mHor;
        VdConstVerJust mVer;

        public vdMText() { }

        public string TextString { get { return mText; } set { SetValue(ref mText, value ?? "", "TextString"); } }
        public gPoint InsertionPoint { get { return mIns; } set { SetValue(ref mIns, new gPoint(value), "InsertionPoint"); } }
        public double Height { get { return mHeight; } set { SetValue(ref mHeight, value, "Height"); } }
        public double Rotation { get { return mRotation; } set { SetValue(ref mRotation, value, "Rotation"); } }
        public double BoxWidth { get { return mBoxWidth; } set { SetValue(ref mBoxWidth, value, "BoxWidth"); } }
        public VdConstHorJust HorJustify { get { return mHor; } set { SetValue(ref mHor, value, "HorJustify"); } }
        public VdConstVerJust VerJustify { get { return mVer; } set { SetValue(ref mVer, value, "VerJustify"); } }
        /// <summary>The box of the text in object coordinates.</summary>
        public Box TextBox { get { Box b = new Box(); b.AddPoints(OutlinePoints()); return b; } }

        public vdArray<string> GetActualStringArray()
        {
            vdArray<string> r = new vdArray<string>();
            // This stub splits lines only at \P and at line breaks. It does not wrap at BoxWidth,
            // and any other format codes stay in the text as written. VectorDraw's vdMText, by
            // contrast, wraps to BoxWidth and interprets its formatting codes.
            foreach (string s in mText.Replace("\\P", "\n").Replace("\r", "").Split('\n')) r.AddItem(s);
            return r;
        }
        static readonly grTextStyle sGr = new grTextStyle();
        double LineWidth(string s) { return sGr.TextWidth(s, null) * mHeight; }
        // origin of line i (object coordinates, before rotation)
        gPoint LineOrigin(int i, int count, string s)
        {
            double total = mHeight + (count - 1) * mHeight * 5 / 3;
            double top = mVer == VdConstVerJust.VdTextVerBottom ? total : (mVer == VdConstVerJust.VdTextVerCen ? total / 2 : 0);
            double w = LineWidth(s), x = mHor == VdConstHorJust.VdTextHorRight ? -w : (mHor == VdConstHorJust.VdTextHorCenter || mHor == VdConstHorJust.VdTextHorMiddle) ? -w / 2 : 0;
            return new gPoint(x, top - mHeight - i * mHeight * 5 / 3, 0);
        }
        internal override Matrix MakeEcs() { Matrix m = new Matrix(); m.RotateZMatrix(mRotation); m.TranslateMatrix(mIns); return m; }
        internal override gPoints OutlinePoints()
        {
            gPoints r = new gPoints();
            vdArray<string> lines = GetActualStringArray();
            for (int i = 0; i < lines.Count; i++)
            {
                gPoint o = LineOrigin(i, lines.Count, lines[i]);
                r.Add(new gPoint(o.x, o.y - mHeight / 4, 0)); r.Add(new gPoint(o.x + LineWidth(lines[i]), o.y + mHeight, 0));
            }
            return r;
        }
        internal override gPoints GripsInObject() { gPoints g = new gPoints(); g.Add(new gPoint()); return g; }
        internal override void DrawPrimitives(vdRender render)
        {
            vdArray<string> lines = GetActualStringArray();
            for (int i = 0; i < lines.Count; i++)
            {
                Matrix m = new Matrix();
                m.ScaleMatrix(mHeight, mHeight, 1);
                m.TranslateMatrix(LineOrigin(i, lines.Count, lines[i]));
                render.PushMatrix(m);
                render.DrawString(this, sGr, null, lines[i], null);
                render.PopMatrix();
            }
        }
        internal override void TransformGeometry(Matrix mat)
        {
            MatrixProperties p = (ECSMatrix * mat).Properties;
            InsertionPoint = mat.Transform(mIns);
            Height = mHeight * Math.Abs(p.Scales.y);
            Rotation = p.Zangle;
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mText, "TextString");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(mHeight, "Height");
            serializer.Serialize(mRotation, "Rotation");
            serializer.Serialize(mBoxWidth, "BoxWidth");
            serializer.Serialize(mHor, "HorJustify");
            serializer.Serialize(mVer, "VerJustify");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "TextString": mText = (string)value; break;
                case "InsertionPoint": mIns = (gPoint)value; break;
                case "Height": mHeight = (double)value; break;
                case "Rotation": mRotation = (double)value; break;
                case "BoxWidth": mBoxWidth = (double)value; break;
                case "HorJustify": mHor = (VdConstHorJust)value; break;
                case "VerJustify": mVer = (VdConstVerJust)value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdImage : vdFigure
    {
        vdImageDef mDef;
        gPoint mIns = new gPoint();
        double mWidth = 1, mRotation;
        VdConstImg mDisplay;
        gPoints mClip;

        public vdImage() { }
        /// <summary>An image of the given width (its height follows the picture's proportions).</summary>
        public vdImage(vdDocument document, vdImageDef def, gPoint insertion, double width, double rotation)
        {
            SetUnRegisterDocument(document); setDocumentDefaults();
            mDef = def; mIns = new gPoint(insertion); mWidth = width; mRotation = rotation;
        }

        public vdImageDef ImageDefinition { get { return mDef; } set { SetValue(ref mDef, value, "ImageDefinition"); } }
        public double Rotation { get { return mRotation; } set { SetValue(ref mRotation, value, "Rotation"); } }
        public VdConstImg Display { get { return mDisplay; } set { SetValue(ref mDisplay, value, "Display"); } }
        public gPoints ClipBoundary { get { return mClip; } set { SetValue(ref mClip, value, "ClipBoundary"); } }
        public double Width { get { return mWidth; } set { SetValue(ref mWidth, value, "Width"); } }
        public double Height { get { return mDef == null || mDef.Width == 0 ? mWidth : mWidth * mDef.Height / mDef.Width; } }

        internal override Matrix MakeEcs() { Matrix m = new Matrix(); m.RotateZMatrix(mRotation); m.TranslateMatrix(mIns); return m; }
        /// <summary>Maps picture pixels (x right, y down from the top left) to the image's coordinates.</summary>
        public Matrix PixelToECSMatrix()
        {
            Matrix m = new Matrix();
            if (mDef == null || mDef.Width == 0 || mDef.Height == 0) return m;
            double s = mWidth / mDef.Width;
            if ((mDisplay & VdConstImg.ImgDisplayMirrorY) != 0) m.ScaleMatrix(s, s, 1);
            else { m.ScaleMatrix(s, -s, 1); m.TranslateMatrix(0, Height, 0); }
            return m;
        }
        // the clip boundary (picture pixels) in the image's coordinates, or null
        gPoints Clip()
        {
            if (mClip == null || mClip.Count < 3) return null;
            gPoints c = new gPoints();
            foreach (gPoint p in mClip) c.Add(new gPoint(p));
            PixelToECSMatrix().Transform(c);
            c.makeClosed();
            return c;
        }
        internal override gPoints OutlinePoints()
        {
            gPoints r = Clip();
            if (r != null) return r;
            r = new gPoints();
            r.Add(new gPoint()); r.Add(new gPoint(mWidth, 0, 0)); r.Add(new gPoint(mWidth, Height, 0)); r.Add(new gPoint(0, Height, 0)); r.Add(new gPoint());
            return r;
        }
        internal override gPoints GripsInObject() { gPoints g = OutlinePoints(); g.RemoveAt(4); return g; }
        internal override void DrawPrimitives(vdRender render)
        {
            Image img = mDef == null || mDef.Image == null ? null : mDef.Image.Image;
            if (img == null) { render.DrawPLine(this, OutlinePoints()); return; }
            gPoints clip = Clip();
            if (clip != null && render is RenderSelect) { render.DrawSolidPolygon(this, clip, vdRender.PolygonType.Normal); return; }
            System.Drawing.Drawing2D.GraphicsState st = null;
            if (clip != null && render.graphics != null)
            {
                st = render.graphics.Save();
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    path.AddPolygon(render.ToPixels(clip));
                    render.graphics.SetClip(path, System.Drawing.Drawing2D.CombineMode.Intersect);
                }
            }
            DrawPicture(render, img);
            if (st != null) render.graphics.Restore(st);
        }
        void DrawPicture(vdRender render, Image img)
        {
            if (render.graphics != null)
                render.graphics.InterpolationMode = mDef.InterpolationMode == ImageBind.ImageInterpolationMode.HighQualityBicubic
                    ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic : System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            if ((mDisplay & VdConstImg.ImgDisplayMirrorY) != 0)
            {
                Matrix m = new Matrix(); m.ScaleMatrix(1, -1, 1); m.TranslateMatrix(0, Height, 0);
                render.PushMatrix(m);
                render.DrawImage(this, img, mWidth, Height);
                render.PopMatrix();
            }
            else render.DrawImage(this, img, mWidth, Height);
        }
        internal override void TransformGeometry(Matrix mat)
        {
            MatrixProperties p = (ECSMatrix * mat).Properties;
            mIns = mat.Transform(mIns);
            mWidth *= Math.Abs(p.Scales.x);
            mRotation = p.Zangle;
            RaiseOnAfterModify("InsertionPoint");
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mDef, "ImageDefinition");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(mWidth, "Width");
            serializer.Serialize(mRotation, "Rotation");
            serializer.Serialize(mDisplay, "Display");
            if (mClip != null) serializer.Serialize(mClip, "ClipBoundary");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "ImageDefinition": mDef = (vdImageDef)value; break;
                case "InsertionPoint": mIns = (gPoint)value; break;
                case "Width": mWidth = (double)value; break;
                case "Rotation": mRotation = (double)value; break;
                case "Display": mDisplay = (VdConstImg)value; break;
                case "ClipBoundary": mClip = (gPoints)value; break;
                default: return false;
            }
            return true;
        }
    }

    public class vdPoint : vdFigure
    {
        public vdPoint() { InsertionPoint = new gPoint(); }
        public vdPoint(vdDocument document) : this() { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public gPoint InsertionPoint { get; internal set; }

        internal override gPoints OutlinePoints() { gPoints r = new gPoints(); r.Add(new gPoint(InsertionPoint)); return r; }
        internal override gPoints GripsInObject() { return OutlinePoints(); }
        internal override void DrawPrimitives(vdRender render)
        {
            double d = 3 * render.PixelSize;
            gPoint p = InsertionPoint;
            render.DrawLine(this, new gPoint(p.x - d, p.y, p.z), new gPoint(p.x + d, p.y, p.z));
            render.DrawLine(this, new gPoint(p.x, p.y - d, p.z), new gPoint(p.x, p.y + d, p.z));
        }
        internal override void TransformGeometry(Matrix mat) { InsertionPoint = mat.Transform(InsertionPoint); RaiseOnAfterModify("InsertionPoint"); }
        public override void Serialize(Serializer serializer) { base.Serialize(serializer); serializer.Serialize(InsertionPoint, "InsertionPoint"); }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname != "InsertionPoint") return false;
            InsertionPoint = (gPoint)value;
            return true;
        }
    }

    /// <summary>Filled areas bounded by loops of curves (each vdCurves is one loop).</summary>
    public class vdPolyhatch : vdFigure
    {
        public vdPolyhatch() { PolyCurves = new vdCurvesCollection(); }
        public vdCurvesCollection PolyCurves { get; private set; }

        gPoints Loop(vdCurves loop)
        {
            gPoints r = new gPoints();
            foreach (vdCurve c in loop) { gPoints s = c.GetSamplePoints(); c.ECSMatrix.Transform(s); r.AddRange(s); }
            return r;
        }
        internal override gPoints OutlinePoints() { gPoints r = new gPoints(); foreach (vdCurves l in PolyCurves) r.AddRange(Loop(l)); return r; }
        internal override void DrawPrimitives(vdRender render) { foreach (vdCurves l in PolyCurves) render.DrawSolidPolygon(this, Loop(l), vdRender.PolygonType.Normal); }
        internal override void TransformGeometry(Matrix mat) { foreach (vdCurves l in PolyCurves) foreach (vdCurve c in l) c.Transformby(mat); }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            foreach (vdCurves l in PolyCurves) { serializer.Serialize(l.Count, "LoopCount"); foreach (vdCurve c in l) serializer.Serialize(c, "Curve"); }
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "LoopCount") PolyCurves.AddItem(new vdCurves());
            else if (fieldname == "Curve") PolyCurves.Last().AddItem((vdCurve)value);
            else return false;
            return true;
        }
    }

    /// <summary>A mesh: vertices and faces of four 1-based vertex indexes (a negative index hides the edge
    /// that starts there) and a colour index.</summary>
    public class vdPolyface : vdFigure
    {
        public vdPolyface() { VertexList = new gPoints(); FaceList = new Int32Array(); }
        public vdPolyface(vdDocument document) : this() { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public gPoints VertexList { get; private set; }
        public Int32Array FaceList { get; private set; }

        public void AddFaceItem(int v1, int v2, int v3, int v4, int color)
        {
            FaceList.AddItem(v1); FaceList.AddItem(v2); FaceList.AddItem(v3); FaceList.AddItem(v4); FaceList.AddItem(color);
            Update();
        }
        IEnumerable<gPoints> Faces()
        {
            for (int f = 0; f + 4 < FaceList.Count; f += 5)
            {
                gPoints p = new gPoints();
                for (int k = 0; k < 4; k++)
                {
                    int i = Math.Abs(FaceList[f + k]) - 1;
                    if (i >= 0 && i < VertexList.Count && (p.Count == 0 || p[p.Count - 1] != VertexList[i])) p.Add(VertexList[i]);
                }
                if (p.Count > 1 && p[0] == p[p.Count - 1]) p.RemoveAt(p.Count - 1);
                yield return p;
            }
        }
        /// <summary>Surface area: the sum of the faces' areas in 3D.</summary>
        public double Area()
        {
            double a = 0;
            foreach (gPoints f in Faces()) { Vector n = f.GetNormal(); if (n != null) a += Math.Abs(f.Area3D(n)); }
            return a;
        }
        internal override gPoints OutlinePoints() { gPoints r = new gPoints(); foreach (gPoint p in VertexList) r.Add(new gPoint(p)); return r; }
        internal override void DrawPrimitives(vdRender render)
        {
            foreach (gPoints f in Faces()) { f.makeClosed(); render.DrawPLine(this, f); }
        }
        internal override void TransformGeometry(Matrix mat) { mat.Transform(VertexList); RaiseOnAfterModify("VertexList"); }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(VertexList, "VertexList");
            DoubleArray f = new DoubleArray();
            foreach (int i in FaceList) f.Add(i);
            serializer.Serialize(f, "FaceList");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "VertexList") VertexList = (gPoints)value;
            else if (fieldname == "FaceList") foreach (double d in (DoubleArray)value) FaceList.AddItem((int)d);
            else return false;
            return true;
        }
    }

    /// <summary>A 3D face (four corners).</summary>
    public class vd3DFace : vdFigure
    {
    }

    /// <summary>An aligned dimension: the distance of DefPoint1 and DefPoint2, its line through LinePosition.</summary>
    public class vdDimension : vdFigure
    {
        gPoint mP1 = new gPoint(), mP2 = new gPoint(), mLine = new gPoint();

        public vdDimension() { ArrowSize = 0.18; TextHeight = 0.18; TextDist = 0.09; ExtLineDist1 = 0.0625; ExtLineDist2 = 0.18; DimLineColor = new vdColor(vdColor.ColorType.ByLayer); ExtLineColor = new vdColor(vdColor.ColorType.ByLayer); TextColor = new vdColor(vdColor.ColorType.ByLayer); }

        public gPoint DefPoint1 { get { return mP1; } set { SetValue(ref mP1, new gPoint(value), "DefPoint1"); } }
        public gPoint DefPoint2 { get { return mP2; } set { SetValue(ref mP2, new gPoint(value), "DefPoint2"); } }
        public gPoint LinePosition { get { return mLine; } set { SetValue(ref mLine, new gPoint(value), "LinePosition"); } }
        public VdConstDimType dimType { get; set; }
        public string dimText { get; set; }
        public vdDimstyle Style { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public double ArrowSize { get; set; }
        public double TextHeight { get; set; }
        public double TextDist { get; set; }
        public double ExtLineDist1 { get; set; }
        public double ExtLineDist2 { get; set; }
        public double Rotation { get; set; }
        public double HorizontalRotation { get; set; }
        public vdColor DimLineColor { get; set; }
        public vdColor ExtLineColor { get; set; }
        public vdColor TextColor { get; set; }

        Vector Normal
        {
            get
            {
                double l = mP1.Distance2D(mP2);
                return l == 0 ? new Vector(0, 1, 0) : new Vector(-(mP2.y - mP1.y) / l, (mP2.x - mP1.x) / l, 0);
            }
        }
        double Offset { get { Vector n = Normal; return (mLine.x - mP1.x) * n.x + (mLine.y - mP1.y) * n.y; } }
        /// <summary>Ends of the dimension line.</summary>
        public gPoint DefPoint3 { get { Vector n = Normal; double d = Offset; return new gPoint(mP1.x + n.x * d, mP1.y + n.y * d, mP1.z); } }
        public gPoint DefPoint4 { get { Vector n = Normal; double d = Offset; return new gPoint(mP2.x + n.x * d, mP2.y + n.y * d, mP2.z); } }
        /// <summary>
        /// This stub measures every dimension as the straight distance between its two points and
        /// never reads dimType or Rotation. In VectorDraw, a rotated dimension measures along its
        /// Rotation direction instead.
        /// </summary>
        public double Measurement { get { return mP1.Distance2D(mP2); } }
        public double DimLength { get { return Measurement; } }
        public gPoint TextPosition { get { Vector n = Normal; double s = Offset >= 0 ? 1 : -1; gPoint m = gPoint.MidPoint(DefPoint3, DefPoint4); return new gPoint(m.x + n.x * TextDist * s, m.y + n.y * TextDist * s, m.z); } }
        string Text
        {
            get
            {
                int prec = Style != null ? Style.DecimalPrecision : 2;
                string m = Measurement.ToString("F" + prec, System.Globalization.CultureInfo.InvariantCulture);
                return string.IsNullOrEmpty(dimText) ? m : dimText.Replace("<>", m);
            }
        }
        vdText TextFigure()
        {
            vdText t = new vdText { TextString = Text, Height = TextHeight, HorJustify = VdConstHorJust.VdTextHorCenter, InsertionPoint = TextPosition };
            t.SetUnRegisterDocument(Document);
            double a = Globals.GetAngle(DefPoint3, DefPoint4);
            if (a > Math.PI / 2 && a <= 3 * Math.PI / 2) a += Math.PI;
            t.Rotation = Globals.FixAngle(a);
            return t;
        }
        internal override gPoints OutlinePoints()
        {
            gPoints r = new gPoints();
            r.Add(mP1); r.Add(DefPoint3); r.Add(DefPoint4); r.Add(mP2);
            vdText t = TextFigure();
            r.AddRange(t.BoundingBox.TogPoints());
            return r;
        }
        internal override gPoints GripsInObject() { gPoints g = new gPoints(); g.Add(mP1); g.Add(mP2); g.Add(mLine); return g; }
        public override gPoints GetGripPoints() { return GripsInObject(); }
        internal override void DrawPrimitives(vdRender render)
        {
            gPoint p3 = DefPoint3, p4 = DefPoint4;
            Vector n = Normal; double s = Offset >= 0 ? 1 : -1;
            render.PushPenstyle(DimColor(ExtLineColor, render), true);
            render.DrawLine(this, new gPoint(mP1.x + n.x * ExtLineDist1 * s, mP1.y + n.y * ExtLineDist1 * s, mP1.z), new gPoint(p3.x + n.x * ExtLineDist2 * s, p3.y + n.y * ExtLineDist2 * s, p3.z));
            render.DrawLine(this, new gPoint(mP2.x + n.x * ExtLineDist1 * s, mP2.y + n.y * ExtLineDist1 * s, mP2.z), new gPoint(p4.x + n.x * ExtLineDist2 * s, p4.y + n.y * ExtLineDist2 * s, p4.z));
            render.PopPenstyle();
            render.PushPenstyle(DimColor(DimLineColor, render), true);
            render.DrawLine(this, p3, p4);
            double l = p3.Distance2D(p4);
            if (l > 0)
                foreach (gPoint[] e in new[] { new[] { p3, p4 }, new[] { p4, p3 } })
                {
                    double ux = (e[1].x - e[0].x) / l, uy = (e[1].y - e[0].y) / l, a = ArrowSize;
                    gPoints tri = new gPoints();
                    tri.Add(e[0]); tri.Add(new gPoint(e[0].x + ux * a - uy * a / 6, e[0].y + uy * a + ux * a / 6, e[0].z)); tri.Add(new gPoint(e[0].x + ux * a + uy * a / 6, e[0].y + uy * a - ux * a / 6, e[0].z));
                    render.DrawSolidPolygon(this, tri, vdRender.PolygonType.Normal);
                }
            render.PopPenstyle();
            render.PushPenstyle(DimColor(TextColor, render), true);
            vdText t = TextFigure();
            render.PushMatrix(t.ECSMatrix);
            render.DrawString(this, Style != null && Style.TextStyle != null ? Style.TextStyle.GrTextStyle : new grTextStyle(), null, t.TextString, null);
            render.PopMatrix();
            render.PopPenstyle();
        }
        Color DimColor(vdColor c, vdRender render) { return c == null || c.ByLayer || c.ByBlock ? render.PenStyle.color : c.SystemColor; }
        internal override void TransformGeometry(Matrix mat) { DefPoint1 = mat.Transform(mP1); DefPoint2 = mat.Transform(mP2); LinePosition = mat.Transform(mLine); }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mP1, "DefPoint1");
            serializer.Serialize(mP2, "DefPoint2");
            serializer.Serialize(mLine, "LinePosition");
            serializer.Serialize(dimText, "dimText");
            serializer.Serialize(ArrowSize, "ArrowSize");
            serializer.Serialize(TextHeight, "TextHeight");
            serializer.Serialize(TextDist, "TextDist");
            serializer.Serialize(ExtLineDist1, "ExtLineDist1");
            serializer.Serialize(ExtLineDist2, "ExtLineDist2");
            serializer.Serialize(DimLineColor, "DimLineColor");
            serializer.Serialize(ExtLineColor, "ExtLineColor");
            serializer.Serialize(TextColor, "TextColor");
            if (Style != null) serializer.Serialize(Style, "Style");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "DefPoint1": mP1 = (gPoint)value; break;
                case "DefPoint2": mP2 = (gPoint)value; break;
                case "LinePosition": mLine = (gPoint)value; break;
                case "dimText": dimText = (string)value; break;
                case "ArrowSize": ArrowSize = (double)value; break;
                case "TextHeight": TextHeight = (double)value; break;
                case "TextDist": TextDist = (double)value; break;
                case "ExtLineDist1": ExtLineDist1 = (double)value; break;
                case "ExtLineDist2": ExtLineDist2 = (double)value; break;
                case "DimLineColor": DimLineColor = (vdColor)value; break;
                case "ExtLineColor": ExtLineColor = (vdColor)value; break;
                case "TextColor": TextColor = (vdColor)value; break;
                case "Style": Style = (vdDimstyle)value; break;
                default: return false;
            }
            return true;
        }
    }

    /// <summary>A leader: a line through its vertices with an arrow at the first and its text at the last.</summary>
    public class vdLeader : vdFigure
    {
        public enum DimLeaderType { MText }

        public vdLeader() { VertexList = new Vertexes(); ArrowSize = 0.18; }

        public Vertexes VertexList { get; private set; }
        public vdMText LeaderMText { get; set; }
        public DimLeaderType LeaderType { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public double ArrowSize { get; set; }
        public VdConstDimTextVerJust TextIsAbove { get; set; }
        public double TextOffset { get; set; }

        internal override gPoints OutlinePoints()
        {
            gPoints r = new gPoints();
            foreach (Vertex v in VertexList) r.Add(new gPoint(v));
            if (LeaderMText != null) r.AddRange(LeaderMText.BoundingBox.TogPoints());
            return r;
        }
        internal override gPoints GripsInObject() { gPoints g = new gPoints(); foreach (Vertex v in VertexList) g.Add(new gPoint(v)); return g; }
        internal override void DrawPrimitives(vdRender render)
        {
            gPoints p = new gPoints();
            foreach (Vertex v in VertexList) p.Add(v);
            render.DrawPLine(this, p);
            if (p.Count > 1)
            {
                double l = p[0].Distance2D(p[1]), a = ArrowSize;
                if (l > 0)
                {
                    double ux = (p[1].x - p[0].x) / l, uy = (p[1].y - p[0].y) / l;
                    gPoints tri = new gPoints();
                    tri.Add(p[0]); tri.Add(new gPoint(p[0].x + ux * a - uy * a / 6, p[0].y + uy * a + ux * a / 6, p[0].z)); tri.Add(new gPoint(p[0].x + ux * a + uy * a / 6, p[0].y + uy * a - ux * a / 6, p[0].z));
                    render.DrawSolidPolygon(this, tri, vdRender.PolygonType.Normal);
                }
            }
            if (LeaderMText != null) LeaderMText.Draw(render);
        }
        internal override void TransformGeometry(Matrix mat)
        {
            foreach (Vertex v in VertexList) v.CopyFrom(mat.Transform(v));
            if (LeaderMText != null) LeaderMText.Transformby(mat);
            RaiseOnAfterModify("VertexList");
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(VertexList, "VertexList");
            serializer.Serialize(ArrowSize, "ArrowSize");
            serializer.Serialize(TextOffset, "TextOffset");
            if (LeaderMText != null) serializer.Serialize(LeaderMText, "LeaderMText");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "VertexList": VertexList = (Vertexes)value; break;
                case "ArrowSize": ArrowSize = (double)value; break;
                case "TextOffset": TextOffset = (double)value; break;
                case "LeaderMText": LeaderMText = (vdMText)value; break;
                default: return false;
            }
            return true;
        }
    }

    /// <summary>A placed block: the block's figures moved from its Origin to InsertionPoint, scaled and rotated.</summary>
    public class vdInsert : vdFigure
    {
        vdBlock mBlock;
        gPoint mIns = new gPoint();
        double mX = 1, mY = 1, mZ = 1, mRotation;
        readonly vdAttributes mAttributes = new vdAttributes();

        public vdInsert() { }
        public vdInsert(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public vdInsert(vdDocument document, vdBlock block, gPoint insertion, double rotation, double xscale, double yscale, double zscale) : this(document)
        {
            mBlock = block; mIns = new gPoint(insertion); mRotation = rotation; mX = xscale; mY = yscale; mZ = zscale;
        }

        public vdBlock Block { get { return mBlock; } set { SetValue(ref mBlock, value, "Block"); } }
        public gPoint InsertionPoint { get { return mIns; } set { SetValue(ref mIns, new gPoint(value), "InsertionPoint"); } }
        public double Rotation { get { return mRotation; } set { SetValue(ref mRotation, value, "Rotation"); } }
        public double Xscale { get { return mX; } set { SetValue(ref mX, value, "Xscale"); } }
        public double Yscale { get { return mY; } set { SetValue(ref mY, value, "Yscale"); } }
        public double Zscale { get { return mZ; } set { SetValue(ref mZ, value, "Zscale"); } }
        public vdAttributes Attributes { get { return mAttributes; } }
        public bool AlignToView { get; set; }
        public double AlignToViewSize { get; set; }
        public Draw3DFlagEnum Draw3DFlag { get; set; }
        public vdPolyline ClipBoundary { get { return null; } }

        internal vdEntities BlockEntities()
        {
            if (mBlock == null) return new vdEntities();
            return mBlock.ExternalReference != null ? mBlock.ExternalReference.Model.Entities : mBlock.Entities;
        }
        internal override Matrix MakeEcs()
        {
            Matrix m = new Matrix();
            if (mBlock != null) m.TranslateMatrix(-mBlock.Origin.x, -mBlock.Origin.y, -mBlock.Origin.z);
            m.ScaleMatrix(mX, mY, mZ);
            m.RotateZMatrix(mRotation);
            m.TranslateMatrix(mIns);
            return m;
        }
        public override Box BoundingBox
        {
            get
            {
                if (mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();
                    foreach (vdFigure f in BlockEntities())
                    {
                        if (f.Deleted || f is vdAttribDef) continue;
                        Box b = new Box(f.BoundingBox);
                        b.TransformBy(ECSMatrix);
                        mBoundBox.AddBox(b);
                    }
                    foreach (vdAttrib a in mAttributes) { Box b = new Box(a.BoundingBox); b.TransformBy(ECSMatrix); mBoundBox.AddBox(b); }
                    if (mBoundBox.IsEmpty) mBoundBox.AddPoint(mIns);
                }
                return mBoundBox;
            }
        }
        internal override gPoints OutlinePoints() { Box b = new Box(BoundingBox); b.TransformBy(ECSMatrix.GetInvertion()); gPoints p = b.TogPoints(); p.makeClosed(); return p; }
        public override gPoints GetGripPoints() { gPoints g = new gPoints(); g.Add(new gPoint(mIns)); return g; }
        public override void Update()
        {
            base.Update();
            foreach (vdAttrib a in mAttributes) a.Update();
        }
        internal override void DrawPrimitives(vdRender render)
        {
            render.mBlockDepth++;
            foreach (vdFigure f in BlockEntities()) f.Draw(render);
            foreach (vdAttrib a in mAttributes) a.Draw(render);
            render.mBlockDepth--;
        }
        /// <summary>Copies of the block's figures placed as this insert shows them.</summary>
        public override vdEntities Explode()
        {
            vdEntities r = base.Explode();
            foreach (vdFigure f in BlockEntities())
            {
                if (f.Deleted || f is vdAttribDef) continue;
                vdFigure c = (vdFigure)f.Clone(Document);
                if (c.PenColor.ByBlock) c.PenColor = new vdColor(PenColor);
                if (c.Layer != null && c.Layer.Name == "0" && Layer != null) c.Layer = Layer;
                c.Transformby(ECSMatrix);
                r.AddFigure(c);
            }
            foreach (vdAttrib a in mAttributes) { vdFigure c = (vdFigure)a.Clone(Document); c.Transformby(ECSMatrix); r.AddFigure(c); }
            return r;
        }
        /// <summary>Attributes from the block's attribute definitions, holding their default texts.</summary>
        public void CreateDefaultAttributes()
        {
            mAttributes.RemoveAll();
            if (mBlock == null) return;
            foreach (vdFigure f in mBlock.Entities)
            {
                vdAttribDef d = f as vdAttribDef;
                if (d == null || d is vdAttrib) continue;
                vdAttrib a = new vdAttrib();
                a.SetUnRegisterDocument(Document);
                a.MatchProperties(d, Document);
                a.TagString = d.TagString; a.ValueString = d.TextString; a.TextString = d.TextString;
                a.InsertionPoint = d.InsertionPoint; a.Height = d.Height; a.Rotation = d.Rotation; a.Style = d.Style;
                a.HorJustify = d.HorJustify; a.VerJustify = d.VerJustify;
                mAttributes.AddItem(a);
            }
        }
        internal override void TransformGeometry(Matrix mat)
        {
            MatrixProperties p = (ECSMatrix * mat).Properties;
            gPoint ins = mat.Transform(mIns);
            InsertionPoint = ins;
            Xscale = p.Scales.x;
            Yscale = p.Scales.y;
            Rotation = p.Zangle;
        }
        public override void GetTableDependecies(vdTableDependeciesArgs args) { base.GetTableDependecies(args); if (mBlock != null) args.AddItem(mBlock); }
        public override bool IsTableObjectDependOn(vdPrimary table) { return base.IsTableObjectDependOn(table) || table == mBlock; }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mBlock, "Block");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(mX, "Xscale");
            serializer.Serialize(mY, "Yscale");
            serializer.Serialize(mZ, "Zscale");
            serializer.Serialize(mRotation, "Rotation");
            foreach (vdAttrib a in mAttributes) serializer.Serialize(a, "Attrib");
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Block": mBlock = (vdBlock)value; break;
                case "InsertionPoint": mIns = (gPoint)value; break;
                case "Xscale": mX = (double)value; break;
                case "Yscale": mY = (double)value; break;
                case "Zscale": mZ = (double)value; break;
                case "Rotation": mRotation = (double)value; break;
                case "Attrib": mAttributes.AddItem((vdAttrib)value); break;
                default: return false;
            }
            return true;
        }
    }
}
