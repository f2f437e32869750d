/*
 * Defines two proxy figures: a line that also draws a set of parallel offset curves joined into
 * one closed, optionally hatched outline, plus a direction arrow, and a polyline built from points
 * the user picks. The line keeps its style in private fields: offset list, line count, colors and
 * fill mode. These are filled by InitializeProperties, the setters, MatchProperties or
 * deserialization. Offsetcurves builds those curves once and caches them until Update clears the
 * cache, so Draw, BoundingBox and Explode all share one computed set. Serialize and DeSerialize
 * must use the same field names, or saved values will not load back.
 */
using ObroRel.Properties;
using ILStandardLIB;
using ILVSLib;
using System;
using System.Drawing;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace ObroRel {
    #region Proxy Classes

    /// <summary>
    /// proxy class
    /// </summary>
    public class vdcoLine : vdLine, IvdProxyFigure, IvdProxySerializer, coUtils.IcovdObject {

        /// <summary>
        /// Comma-separated list of offset distances, one token read per offset line by
        /// Offsetcurves; InitializeProperties sets it to "0.05,-0.5".
        /// </summary>
        private string mLinesDistance;
        private VectorDraw.Professional.Constants.VdConstFill mHatchFillMode;
        private vdColor mHatchColor;
        /// <summary>
        /// Cache of offset curves, built by Offsetcurves and cleared by Update; null means it must
        /// be rebuilt.
        /// </summary>
        private vdArray<vdCurves> mOffsetcurves = null;
        /// <summary>
        /// How many tokens of mLinesDistance Offsetcurves reads, and so the most offset lines
        /// drawn.
        /// </summary>
        private int mNumOfLines = 2;
        private vdColor mLinesColor = null;
        private vdColor mArrowColor = null;

        #region IvdProxyFigure Members
        public vdcoLine() {
            this.PropObject = null;
        }

        /// <summary>
        /// po is only stored in PropObject; nothing else in this class reads it.
        /// </summary>
        public vdcoLine(object po) {
            this.PropObject = po;
        }

        public object PropObject { get; set; }

        /// <summary>
        /// Lookup used by the getters and InitializeProperties; a null result makes them fall back
        /// to the stored field or default, and as shown it returns null for every name.
        /// </summary>
        object GetProperty(string PropName) {
            object d = null;

            return d;
        }

        public int NumOfLines {
            get { return mNumOfLines; }
            set {
                // The change is recorded through AddHistory before the field is overwritten.
                // Because the cache is not cleared here, new offsets appear only after Update.
                this.AddHistory("NumOfLines", value);
                mNumOfLines = value;
            }
        }

        public vdColor LinesColor {
            get {
                // A non-null result from GetProperty replaces the stored color with a new vdColor
                // built from that value; otherwise the field is returned as is, possibly null
                // before initialization.
                object rr = this.GetProperty("LinesColor");
                if (rr != null)
                    mLinesColor = new vdColor((Color) rr);
                return mLinesColor;
            }
            set {
                this.AddHistory("LinesColor", value);
                // The field gets its own instance the first time and then copies the value in, so
                // later changes to the caller's vdColor do not reach this line.
                if (mLinesColor == null)
                    mLinesColor = new vdColor(Color.Red);
                mLinesColor.CopyFrom(value);
            }
        }

        public vdColor ArrowColor {
            get {
                return mArrowColor;
            }
            set {
                // Same pattern as LinesColor: lazily create a private instance, then copy the
                // value into it.
                this.AddHistory("ArrowColor", value);
                if (mArrowColor == null)
                    mArrowColor = new vdColor(Color.Black);
                mArrowColor.CopyFrom(value);
            }
        }


        public string LinesDistance {
            get { return mLinesDistance; }
            set {
                this.AddHistory("LinesDistance", value);
                mLinesDistance = value;
            }
        }

        public vdColor HatchColor {
            get {
                object rr = this.GetProperty("HatchColor");
                if (rr != null)
                    mHatchColor = new vdColor((Color) rr);
                return mHatchColor;
            }
            set {
                this.AddHistory("HatchColor", value);
                if (mHatchColor == null)
                    mHatchColor = new vdColor(Color.Black);
                mHatchColor.CopyFrom(value);
            }
        }

        public VectorDraw.Professional.Constants.VdConstFill HatchFillMode {
            get {
                object rr = this.GetProperty("HatchFillMode");
                // A value from GetProperty wins over the stored fill mode; Draw also reads this
                // getter to decide whether the arrow is filled.
                return (rr == null) ? mHatchFillMode : (VectorDraw.Professional.Constants.VdConstFill) rr;
            }
            set {
                this.AddHistory("HatchFillMode", value);
                mHatchFillMode = value;
            }
        }

        /// <summary>
        /// Read-only; 0 means no arrow, so GetDirectionArrow returns null and Draw skips the arrow.
        /// </summary>
        public int Direction {
            get {
                object rr = this.GetProperty("Direction");
                return (rr == null) ? 0 : (int) rr;
            }
        }
        #endregion

        #region vdLine Overrides
        /// <summary>
        /// Base fields are written first, then the six style fields under the names DeSerialize
        /// matches on.
        /// </summary>
        public override void Serialize(VectorDraw.Serialize.Serializer serializer) {
            base.Serialize(serializer);
            serializer.Serialize(mLinesColor, "LinesColor");
            serializer.Serialize(mLinesDistance, "LinesDistance");
            serializer.Serialize(mNumOfLines, "NumOfLines");
            serializer.Serialize(mHatchColor, "HatchColor");
            serializer.Serialize(mHatchFillMode, "HatchFillMode");
            serializer.Serialize(mArrowColor, "ArrowColor");
        }

        /// <summary>
        /// The base class gets the first chance at each field; only names it rejects are matched
        /// here.
        /// </summary>
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value) {
            if (base.DeSerialize(deserializer, fieldname, value))
                return true;

            // Each name must match the one written by Serialize, and the cast must fit the type
            // stored under it.
            if (fieldname == "LinesColor")
                mLinesColor = (vdColor) value;

            else if (fieldname == "LinesDistance")
                mLinesDistance = (string) value;

            else if (fieldname == "NumOfLines")
                mNumOfLines = (int) value;

            else if (fieldname == "HatchFillMode")
                mHatchFillMode = (VectorDraw.Professional.Constants.VdConstFill) value;

            else if (fieldname == "HatchColor")
                mHatchColor = (vdColor) value;

            else if (fieldname == "ArrowColor")
                mArrowColor = (vdColor) value;

            else
                return false;

            // Returning true tells the caller the field was consumed, while the false branch above
            // leaves unknown names to the caller.
            return true;
        }

        /// <summary>
        /// The box covers the two end points, every sample point of each cached offset curve and
        /// the arrow points, so selection and zoom include the band drawn beside the line.
        /// </summary>
        public override Box BoundingBox {
            get {
                // A non-empty box is reused as is, so the points below are only gathered when
                // mBoundBox is empty.
                if (!mBoundBox.IsEmpty)
                    return mBoundBox;

                mBoundBox = new Box();
                mBoundBox.AddPoint(StartPoint);
                mBoundBox.AddPoint(EndPoint);
                // Offsetcurves may return an empty array when no offset succeeded; the loop then
                // adds nothing.
                VectorDraw.Generics.vdArray<VectorDraw.Professional.vdCollections.vdCurves> curvesarr = Offsetcurves();
                foreach (VectorDraw.Professional.vdCollections.vdCurves curves in curvesarr) {
                    foreach (VectorDraw.Professional.vdFigures.vdCurve curve in curves) {
                        gPoints Pl = curve.GetSamplePoints(0, 0);
                        if (Pl.Count > 0)
                            mBoundBox.AddPoints(Pl);
                    }
                }
                // GetDirectionArrow returns null when Direction is 0, hence the null check before
                // Count.
                gPoints ar = GetDirectionArrow();
                if (ar != null)
                    if (ar.Count > 0)
                        mBoundBox.AddPoints(ar);
                return mBoundBox;
            }
        }

        /// <summary>
        /// transform by matrix
        /// </summary>
        public override void Transformby(Matrix mat) {
            base.Transformby(mat);
        }

        /// <summary>
        /// do Draw
        /// </summary>
        public override vdRender.DrawStatus Draw(vdRender render) {
            // Draw needs mLinesColor and mArrowColor to be non-null, since both are dereferenced
            // below.
            if (ListStart(render))
                return render.StatusDraw;

            vdRender.DrawStatus stat = PrepareBeforeDraw(render);
            if (stat == vdRender.DrawStatus.Successed) {
                // The base line is drawn with the current pen before any pen is pushed for the
                // offset lines.
                render.DrawLine(this, StartPoint, EndPoint);
                // A copy of the current pen with only the color changed is pushed and later
                // popped, so the caller's pen is restored.
                vdGdiPenStyle ps = new vdGdiPenStyle();
                ps.CopyFrom(render.PenStyle);
                ps.color = this.mLinesColor.SystemColor;
                render.PushPenstyle(ps);
                vdPolyline pl = new vdPolyline();
                pl.MatchProperties(this, Document);
                pl.VertexList.RemoveAll();
                pl.SetUnRegisterDocument(Document);
                // Sample points of all offset curves are collected into one temporary polyline
                // that is never added to the document.
                VectorDraw.Generics.vdArray<VectorDraw.Professional.vdCollections.vdCurves> curvesarr = Offsetcurves();
                for (int i = 0; i < curvesarr.Count; i++) {
                    VectorDraw.Professional.vdCollections.vdCurves curves = curvesarr[i];
                    foreach (VectorDraw.Professional.vdFigures.vdCurve curve in curves) {
                        gPoints Pl = curve.GetSamplePoints(0, 0);
                        if (Pl.Count > 0) {
                            // The second curve in the array is reversed so its points run back
                            // toward the start. With the default two offsets on either side,
                            // vertices go out along one side and back along the other, giving a
                            // closed band instead of a crossed outline. Only index 1 is reversed,
                            // and empty offsets are left out of the array, so index 1 is the
                            // second non-empty offset.
                            if (i == 1)
                                Pl.Reverse();
                            pl.VertexList.AddRange(Pl);
                        }
                    }
                }
                // Closing the polyline joins the last point of the reversed curve to the first
                // point of the first curve, which lets the hatch fill the band.
                pl.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                pl.HatchProperties = new vdHatchProperties();
                pl.HatchProperties.FillMode = HatchFillMode;
                pl.HatchProperties.FillColor.CopyFrom(HatchColor);
                // A selection render gets the outline and fill drawn straight as this figure, so
                // picks on the band select the line. A normal render just draws the temporary
                // polyline.
                if (render is VectorDraw.Render.RenderSelect) {
                    render.PushMatrix(ECSMatrix);
                    VectorDraw.Geometry.gPoints pointss = pl.GetSamplePoints(render.CurveResolution, render.PixelSize);
                    // SegmentPoints gets one entry for each sample point, so its length matches
                    // pointss.
                    pointss.SegmentPoints = new Int32Array();
                    foreach (var item in pointss) {
                        pointss.SegmentPoints.AddItem(-1);
                    }
                    render.DrawPLine(this, pointss);
                    if (pl.HatchProperties.FillMode != VectorDraw.Professional.Constants.VdConstFill.VdFillModeNone)
                        render.DrawSolidPolygon(this, pointss);
                    render.PopMatrix();
                }
                else {
                    pl.Draw(render);
                }
                render.PopPenstyle();
                // A second pen with mArrowColor is pushed only around the arrow, then popped
                // before AfterDraw.
                ps = new vdGdiPenStyle();
                ps.CopyFrom(render.PenStyle);
                ps.color = this.mArrowColor.SystemColor;
                render.PushPenstyle(ps);
                // The arrow is filled when any hatch fill mode is set and drawn as an outline when
                // the mode is 0.
                if (Direction != 0)
                    if (HatchFillMode != 0)
                        render.DrawSolidPolygon(this, GetDirectionArrow());
                    else
                        render.DrawPLine(this, GetDirectionArrow());
                render.PopPenstyle();
            }
            // AfterDraw and ListEnd run whether or not PrepareBeforeDraw succeeded; stat keeps the
            // prepare result unless ListEnd replaces it.
            AfterDraw(render);
            if (ListEnd(render))
                stat = render.StatusDraw;
            return stat;
        }

        /// <summary>
        /// Only the two end points are grips; index 0 is StartPoint and index 1 is EndPoint, which
        /// MoveGripPointsAt relies on.
        /// </summary>
        public override gPoints GetGripPoints() {
            gPoints H = new gPoints();
            H.Add(StartPoint);
            H.Add(EndPoint);
            return H;
        }

        /// <summary>
        /// move grip points at desired position
        /// </summary>
        public override void MoveGripPointsAt(VectorDraw.Geometry.Int32Array Indexes, double dx, double dy, double dz) {
            // Nothing happens for no indexes or a zero move, so Update is not called either.
            if (Indexes == null || Indexes.Count == 0 || (dx == 0 && dy == 0 && dz == 0))
                return;
            gPoints P = GetGripPoints();
            // When as many indexes as grips are given, the whole line is translated instead of
            // moving each end. For example, indexes {0,1} with dx=1 move both ends by (1,0,0).
            if (Indexes.Count == P.Count) {
                Matrix T = new Matrix();
                T.TranslateMatrix(dx, dy, dz);
                Transformby(T);
            }
            else {
                // Indexes other than 0 and 1 are ignored. Moving only index 0 by dx=2 turns a
                // start of (0,0,0) into (2,0,0) and leaves the end alone.
                foreach (int i in Indexes) {
                    switch (i) {
                        case 0:
                            this.StartPoint = this.StartPoint + new gPoint(dx, dy, dz);
                            break;
                        case 1:
                            this.EndPoint = this.EndPoint + new gPoint(dx, dy, dz);
                            break;
                    }
                }
            }
            // Update clears the offset-curve cache so the next draw rebuilds the band for the new
            // end points.
            this.Update();
        }

        /// <summary>
        /// Match properties with an other object
        /// </summary>
        public override void MatchProperties(VectorDraw.Professional.vdObjects.vdPrimary _from, vdDocument thisdocument) {
            // Base properties are matched first, and the copy stops there when the source is not a
            // vdcoLine.
            base.MatchProperties(_from, thisdocument);
            vdcoLine poly = _from as vdcoLine;
            if (poly == null)
                return;
            this.StartPoint = poly.StartPoint;
            this.EndPoint = poly.EndPoint;
            // New vdColor instances are created so this line never shares a color object with the
            // source.
            mLinesColor = new vdColor();
            mLinesColor.CopyFrom(poly.LinesColor);
            mLinesDistance = poly.LinesDistance;
            mNumOfLines = poly.NumOfLines;
            mArrowColor = new vdColor();
            mArrowColor.CopyFrom(poly.ArrowColor);
        }
        /// <summary>
        /// Builds a closed four-point triangle. The apex is the midpoint of the line offset by
        /// -0.2, and the base runs along the line from 0.2 before its midpoint to 0.2 after it. For
        /// a line from (0,0) to (10,0), the base points are (5.2,0) and (4.8,0).
        /// </summary>
        gPoints GetDirectionArrow() {
            if (Direction == 0)
                return null;
            gPoints H = new gPoints();
            VectorDraw.Professional.vdCollections.vdCurves offsetcurves = this.getOffsetCurve(-0.2);
            // The arrow is only built when the first offset curve is a vdLine; otherwise an empty
            // point list is returned.
            if (offsetcurves.Count > 0 && offsetcurves[0] is vdLine) {
                gPoint StP = new gPoint(gPoint.MidPoint(((vdLine) offsetcurves[0]).StartPoint, ((vdLine) offsetcurves[0]).EndPoint));
                gPoint EndP = new gPoint(gPoint.MidPoint(this.StartPoint, this.EndPoint));
                Vector V = this.StartPoint.Direction(this.EndPoint);
                //Add StP
                H.Add(new gPoint(StP));
                gPoint Pi = new gPoint();
                // Moving 0.2 from the midpoint along V, then 0.2 against it, gives the two base
                // corners.
                Pi.SetOffsetFrom(EndP, V, 0.2);
                H.Add(new gPoint(Pi));
                Pi.SetOffsetFrom(EndP, V, -0.2);
                H.Add(new gPoint(Pi));
                //Add StP and close it
                H.Add(new gPoint(StP));
            }
            return H;
        }
        /// <summary>
        /// Splits the figure into a plain vdLine with the same properties plus a clone of each
        /// cached offset curve; hatch and arrow are not included.
        /// </summary>
        public override VectorDraw.Professional.vdCollections.vdEntities Explode() {
            vdEntities ents = new vdEntities();
            ents.SetUnRegisterDocument(this.Document);
            // Undo recording is disabled while the parts are built and re-enabled at the end, so
            // building them leaves no undo steps.
            if (Document != null)
                Document.UndoHistory.PushEnable(false);
            vdLine Ln = new vdLine();
            Ln.StartPoint = this.StartPoint;
            Ln.EndPoint = this.EndPoint;
            Ln.MatchProperties(this, Document);
            ents.AddItem(Ln);
            VectorDraw.Generics.vdArray<VectorDraw.Professional.vdCollections.vdCurves> curvesarr = Offsetcurves();
            foreach (VectorDraw.Professional.vdCollections.vdCurves curves in curvesarr) {
                foreach (VectorDraw.Professional.vdFigures.vdCurve curve in curves) {
                    // Clones take the line color, so exploded offset curves keep the color they
                    // were drawn with.
                    curve.PenColor = mLinesColor;
                    ents.AddItem(curve.Clone(Document) as VectorDraw.Professional.vdPrimaries.vdFigure);
                }
            }
            if (Document != null)
                Document.UndoHistory.PopEnable();
            return ents;
        }

        #endregion

        /// <summary>
        /// Sets the defaults: blue offset lines, offsets "0.05,-0.5", solid fill, black hatch, two
        /// lines and a red arrow, unless GetProperty supplies a value.
        /// </summary>
        public override void InitializeProperties() {
            base.InitializeProperties();

            object rr = this.GetProperty("LinesColor");
            mLinesColor = new vdColor();
            mLinesColor.SetUnRegisterDocument(this.Document);
            mLinesColor.SystemColor = (rr == null) ? System.Drawing.Color.Blue : (Color) rr;

            rr = this.GetProperty("LinesDistance");
            mLinesDistance = (rr == null) ? "0.05,-0.5" : (string) rr;

            rr = this.GetProperty("HatchFillMode");
            mHatchFillMode = (rr == null) ? VectorDraw.Professional.Constants.VdConstFill.VdFillModeSolid : (VectorDraw.Professional.Constants.VdConstFill) rr;

            rr = this.GetProperty("HatchColor");
            Color ff = (rr == null) ? System.Drawing.Color.Black : (Color) rr;
            mHatchColor = new vdColor(ff);
            mNumOfLines = 2;

            rr = this.GetProperty("ArrowColor");
            mArrowColor = new vdColor();
            mArrowColor.SetUnRegisterDocument(this.Document);
            mArrowColor.SystemColor = (rr == null) ? System.Drawing.Color.Red : (Color) rr;
        }

        /// <summary>
        /// Any geometry change that goes through Update drops the offset cache, so Offsetcurves
        /// recomputes on next use.
        /// </summary>
        public override void Update() {
            base.Update();
            mOffsetcurves = null;
        }

        /// <summary>
        /// Builds one vdCurves per offset token, skipping offsets that return null or no curves, so
        /// the result can hold fewer than mNumOfLines entries.
        /// </summary>
        private VectorDraw.Generics.vdArray<VectorDraw.Professional.vdCollections.vdCurves> Offsetcurves() {
            if (mOffsetcurves != null)
                return mOffsetcurves;
            mOffsetcurves = new VectorDraw.Generics.vdArray<VectorDraw.Professional.vdCollections.vdCurves>();

            // P is a local copy, so consuming tokens from it leaves LinesDistance unchanged.
            string P = LinesDistance;
            for (int i = 0; i < mNumOfLines; i++) {
                VectorDraw.Professional.vdCollections.vdCurves offsetcurves;
                // Passing P by ref lets StrUpToToken take the next comma-separated token. With
                // "0.05,-0.5", the first pass uses 0.05 and the second uses -0.5.
                double dd = ilLIB.s2d(ilStandardLIB.StrUpToToken(ref P, ","));
                offsetcurves = this.getOffsetCurve(dd);
                if (offsetcurves != null)
                    if (offsetcurves.Count > 0)
                        mOffsetcurves.AddItem(offsetcurves);
            }
            return mOffsetcurves;
        }

        #region "Table Dependencies"

        /// <summary>
        /// Deleted lines depend on nothing; besides the base check, only LinesColor is tested.
        /// </summary>
        public override bool IsTableObjectDependOn(VectorDraw.Professional.vdObjects.vdPrimary table) {
            if (this.Deleted) return false;
            if (base.IsTableObjectDependOn(table)) return true;
            if (LinesColor != null && LinesColor.IsTableObjectDependOn(table)) return true;
            return false;
        }

        /// <summary>
        /// Stops early once a dependency has already been found or the line is deleted; otherwise
        /// it walks the base and then mLinesColor.
        /// </summary>
        public override void GetTableDependecies(VectorDraw.Professional.vdPrimaries.vdTableDependeciesArgs args) {
            if (args.IsObjectFound) return;
            if (this.Deleted) return;

            base.GetTableDependecies(args);

            if (mLinesColor != null)
                mLinesColor.GetTableDependecies(args);
        }

        #endregion

        public override bool getOsnapPoints(VectorDraw.Geometry.Matrix object2viewcs, VectorDraw.Geometry.OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, VectorDraw.Geometry.OsnapPoints osnaps) {
            double d1 = Math.Abs(pickPoi.Distance3D(this.StartPoint));
            double d2 = Math.Abs(pickPoi.Distance3D(this.EndPoint));

            return base.getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
        }

        /// <summary>
        /// Alter Direction
        /// </summary>
        /// <param name="MultiplyBy"></param>
        public void AlterDirection(int MultiplyBy) {
            // Swaps the end points, which reverses the direction vector used by GetDirectionArrow;
            // Update then rebuilds the offsets for the new order.
            gPoint Pt = new gPoint(this.StartPoint);
            this.StartPoint = new gPoint(this.EndPoint);
            this.EndPoint = new gPoint(Pt);
            this.Update();
        }
    }

    /// <summary>
    /// proxy class
    /// </summary>
    public class vdcoPolyline : vdPolyline, IvdProxyFigure, IvdProxySerializer, coUtils.IcovdObject {

        #region IvdProxyFigure Members
        public vdcoPolyline() {
            this.PropObject = null;
        }

        public vdcoPolyline(object po) {
            this.PropObject = po;
        }

        public object PropObject { get; set; }

        #endregion

        /// <summary>
        /// creates a polyline by prompting user to pick points.
        /// </summary>
        /// <param name="document">the document which the instance will creates</param>
        /// <param name="dobj"></param>
        /// <returns>if successfull returns the created instance or else returns null.</returns>
        public static vdcoPolyline CmdPolyline(vdDocument document, object dobj) {
            // A null result ends the command with no figure created and nothing added to the
            // document.
            VectorDraw.Professional.vdFigures.vdPolyline vdPolyline = document.CommandAction.getUserPolyline();
            if (vdPolyline == null)
                return null;

            vdcoPolyline vdcoPoly = new vdcoPolyline(dobj);

            // Undo recording is off while the new figure is set up, so initialization and the
            // transform are not recorded as separate steps.
            document.UndoHistory.PushEnable(false);
            vdcoPoly.SetUnRegisterDocument(document);
            vdcoPoly.InitializeProperties();
            vdcoPoly.setDocumentDefaults();
            // The vertices are copied into a new Vertexes list built from the picked polyline's
            // vertices.
            vdcoPoly.VertexList = new Vertexes(vdPolyline.VertexList);
            // The picked points are converted with the document's user-to-world matrix before the
            // figure is added.
            vdcoPoly.Transformby(document.User2WorldMatrix);
            document.UndoHistory.PopEnable();
            // Adding to the active layout's entities comes after setup, so the figure enters the
            // document fully initialized and is then drawn.
            document.ActionLayout.Entities.AddItem(vdcoPoly);
            document.ActionDrawFigure(vdcoPoly);
            return vdcoPoly;
        }
    }
    #endregion
}
