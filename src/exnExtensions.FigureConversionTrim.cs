/*
 * Extension methods for VectorDraw figures that convert curves to polylines, classify figures,
 * flatten Z coordinates, delete or highlight figures, and cut figures against a rectangle.
 * Trimming starts in DoTrim2, which picks a type-specific Trim2 for the figure. Most Trim2 methods
 * first call CanTrimCurve to get the crossings with the rectangle. They then build the pieces that
 * lie inside it (new lines, arcs through AddArc, or an image clip boundary) and mark the original
 * Deleted. Each new figure is bound to the source document, given document defaults and the source
 * layer, and then added to an entity collection; ToPolyline and AddToPolyline chain sampled curve
 * points end to end into one polyline.
 */
using System;
using System.Collections.Generic;
using ILVSLib;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using System.Linq;
using VectorDraw.Professional.vdTables;


namespace ObroRel
    {
    /// <summary>
    /// Προσθήκη νέων μεθόδων σε Vectordraw objects για διευκόλυνση προγραμματισμού
    /// </summary>
    public static partial class exnExtensions
        {
        /// <summary>
        /// convert different figure types to vdPolyline
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static vdPolyline ToPolyline(this vdFigure fig)
            {
            // Null gives null, and a polyline is returned as the same object, so no new entity is
            // added in either case.
            if (fig == null) return null;
            if (fig is vdPolyline) return fig as vdPolyline;

            vdPolyline pline = null;
            if (fig is vdLine)
                pline = (fig as vdLine).AsPolyline();
            else if (fig is vdArc)
                pline = (fig as vdArc).AsPolyline();
            else if (fig is vdRect)
                pline = (fig as vdRect).AsPolyline();
            else if (fig is vdCircle)
                pline = (fig as vdCircle).AsPolyline();
            else if (fig is vdEllipse)
                {
                // Ellipses are sampled rather than converted directly; the samples are in the
                // ellipse's own coordinate system and are moved to world space with its ECS matrix
                // before becoming vertices.
                gPoints pts = ((vdCurve)(fig as vdEllipse)).GetSamplePoints(0, 0);
                // An ellipse that yields no sample points leaves pline null, so null is returned
                // for it.
                if (pts.Count>0)
                    {
                    pline = new vdPolyline(fig.Document);
                    fig.ECSMatrix.Transform(pts);
                    pline.VertexList.AddRange(pts);
                    CopyXProps(pline, fig, false);
                    }
                }
            // A converted figure is added to the active layout beside the original, which is not
            // removed, so each conversion adds one new entity.
            if (pline != null)
                {
                pline.SetUnRegisterDocument(fig.Document);
                pline.setDocumentDefaults();
                pline.Layer = fig.Layer;
                fig.Document.ActiveLayOut.Entities.AddItem(pline);
                }

            return pline;
            }

        /// <summary>
        /// Ελέγχει αν ένα αντικείμενο είναι πράγματι γραμμή (segment or polyline)
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static bool IsLine(this vdFigure fig)
            {
            // Each type accepted here has a branch in ToPolyline, so curves and closed shapes
            // count as lines too, not only segments.
            if (fig is vdLine) return true;
            if (fig is vdPolyline) return true;
            if (fig is vdArc) return true;
            if (fig is vdRect) return true;
            if (fig is vdCircle) return true;
            if (fig is vdEllipse) return true;
            return false;
            }

        /// <summary>
        /// Ελέγχει αν ένα αντικείμενο είναι πράγματι περίγραμμα
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static bool HasSides(this vdFigure fig)
            {
            // Only polylines and rectangles count as outlines with sides; circles, arcs and
            // ellipses return false.
            if (fig is vdPolyline) return true;
            if (fig is vdRect) return true;
            return false;
            }

        /// <summary>
        /// Βρίσκει το πλήθος των πλευρών ενός σχεδίου που έχει πλευρές. Αν δε διαθέτει επιστρέφει 0
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static int SidesNo(this vdFigure fig)
            {
            if (fig is vdPolyline) // polyline
                {
                // An open polyline with n vertices has n-1 sides, and any other flag is counted as
                // closed with n sides, e.g. 4 vertices give 3 open or 4 closed.
                if ((fig as vdPolyline).Flag== VdConstPlineFlag.PlFlagOPEN)
                    return (fig as vdPolyline).VertexList.Count-1;
                else
                    return (fig as vdPolyline).VertexList.Count;
                }
            if (fig is vdRect) return 4;
            return 0;
            }


        /// <summary>
        /// Διαγραφή σχεδίου
        /// </summary>
        /// <param name="fig"></param>
        public static void Delete(this vdFigure fig)
            {
            // Null or already deleted figures are skipped, so a second call does nothing.
            if (fig == null || fig.Deleted) return;
            // The layer lock is remembered so a locked layer can be unlocked just long enough to
            // flag the figure, and the finally block restores the lock even if a step throws.
            bool lck = fig.Layer.Lock;
            try
                {
                if (lck) fig.Layer.Lock = false;
                // Invalidating before flagging Deleted marks the area the figure occupied for
                // redraw; UpdateEx then recalculates and invalidates again.
                fig.Invalidate();
                fig.Deleted = true;
                fig.UpdateEx();
                }
            finally
                {
                if (lck) fig.Layer.Lock = true;
                }                
            }

        /// <summary>
        /// Ανανεώνει τις ιδιότητες του σχεδίου και επανασχεδιάζει
        /// </summary>
        /// <param name="fig"></param>
        public static void UpdateEx(this vdFigure fig)
            {
            // Update recalculates the figure and Invalidate requests its redraw; Delete and
            // SetHighlight use this pair after changing state.
            fig.Update();
            fig.Invalidate();
            }

        /// <summary>
        /// Ελέγχει αν το σχέδιο είναι σχέδιο μέτρησης Ελέγχοντας αν έχει το x-prop με το Mino
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static bool IsMeasurementFigure(this vdFigure fig)
            {
            if (fig == null) return false;
            // A figure counts as a measurement figure when its FigMINo extended property is a
            // non-empty string; CalcFig reads the same property as a number.
            return GetXPropStr(fig, "FigMINo") != "";
            }

        /// <summary>
        /// Ελέγχει αν το σχέδιο είναι στην οθόνη αυτή την στιγμή.
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static bool InVisibleArea(this vdFigure fig)
            {
            var doc = fig.Document;

            // The visible box in drawing units is the display size in pixels times PixelSize,
            // centred on ViewCenter, e.g. 800x600 pixels at 0.5 around (100,50) gives a 400x300
            // box from (-100,-100) to (300,200).
            double ScreenHeight = doc.ActiveLayOut.DisplayHeight * doc.ActiveLayOut.PixelSize;
            double ScreenWidth = doc.ActiveLayOut.DisplayWidth * doc.ActiveLayOut.PixelSize;
            double ScreenCornerX = doc.ActiveLayOut.ViewCenter.x - (ScreenWidth / 2);
            double ScreenCornerY = doc.ActiveLayOut.ViewCenter.y - (ScreenHeight / 2);
            Box VisibleArea = new Box(new gPoint(ScreenCornerX,ScreenCornerY),
                    new gPoint(ScreenCornerX + ScreenWidth, ScreenCornerY + ScreenHeight));

            if (fig.BoundingBox.BoxInBox(VisibleArea)) return true;
            return false;
            }

        /// <summary>
        /// Sets Z to 0 on the defining points of each listed figure type, and any other type is
        /// left unchanged; blocks recurse into their entities and hatches into their boundary
        /// curves.
        /// </summary>
        public static void ZCoordToZero(this vdFigure fig)
            {
            if (fig is vdPolyline)
                {
                var p = fig as vdPolyline;
                foreach (var ip in p.VertexList)
                    ip.z = 0;
                }
            else if (fig is vdLine)
                {
                (fig as vdLine).StartPoint.z = 0;
                (fig as vdLine).EndPoint.z = 0;
                }
            else if (fig is vdText)
                (fig as vdText).InsertionPoint.z = 0;
            else if (fig is vdInsert)
                {
                var i = fig as vdInsert;
                i.InsertionPoint.z = 0;
                // For a block reference, the entities of the document obtained from its block are
                // flattened as well, and RegenAll is then called on that document so the geometry
                // is rebuilt.
                vdDocument doc = i.Block.ToDocument();
                if (doc != null)
                    {
                    foreach (var item in (doc.ActiveLayOut.Entities))
                        (item as vdFigure).ZCoordToZero();
                    doc.CommandAction.RegenAll();
                    }
                }
            // polyhatches
            else if (fig is vdPolyhatch)
                {
                var ph = fig as vdPolyhatch;
                // Hatch boundaries go through this same method curve by curve, so each curve type
                // handled above also applies inside a hatch.
                foreach (vdCurves cs in ph.PolyCurves)
                    {
                    foreach (vdCurve c in cs.Items)
                        (c as vdFigure).ZCoordToZero();
                    }
                }
            else if (fig is vdCircle)
                (fig as vdCircle).Center.z = 0;
            else if (fig is vdMText)
                (fig as vdMText).InsertionPoint.z = 0;
            else if (fig is vdDimension)
                {
                var d = fig as vdDimension;
                d.DefPoint1.z = 0;
                d.DefPoint2.z = 0;
                d.DefPoint3.z = 0;
                d.DefPoint4.z = 0;
                d.LinePosition.z = 0;
                d.TextPosition.z = 0;
                }
            else if (fig is vdAttribDef)
                (fig as vdAttribDef).AlignmentPoint.z = 0;
            else if (fig is vdEllipse)
                (fig as vdEllipse).Center.z = 0;
            else if (fig is vdLeader)
                {
                foreach (var ip in (fig as vdLeader).VertexList)
                    ip.z = 0;
                }
            else if (fig is vdArc)
                {
                (fig as vdArc).Center.z = 0;
                }
            else if (fig is vdRect)
                (fig as vdRect).InsertionPoint.z = 0;
            }

        /// <summary>
        /// Αν το σχέδιο περιλαμβάνει έναν ΙΝx-prop με τιμή όσο η δοσμένη.
        /// </summary>
        /// <param name="fig"></param>
        /// <param name="MINo"></param>
        /// <returns></returns>
        public static bool CalcFig(this vdFigure fig, int MINo)
            {
            // Deleted figures and polylines with an empty bounding box never match, whatever their
            // property holds.
            if (fig.Deleted || (fig is vdPolyline && (fig as vdPolyline).BoundingBox.IsEmpty))
                return false;
            // The FigMINo string goes through s2i with 0 as the second argument, and the result
            // must equal MINo exactly.
            int xpropMINo = ilLIB.s2i(fig.GetXPropStr("FigMINo"), 0);
            if (xpropMINo == MINo) return true;
            return false;
            }


        /// <summary>
        /// Returns true when the figure is handled, is already deleted, or is the cutting rectangle
        /// itself, which is never trimmed against itself. It returns false for other types, which
        /// are left unchanged. Inserts are exploded and their pieces are passed to
        /// TrimEntitiesFromExplode2 together with the insert, and then the insert is deleted;
        /// polyhatches are deleted outright rather than clipped.
        /// </summary>
        private static bool DoTrim2(this vdFigure fig, vdRect rect)
            {
            bool rs = true;
            if (fig.Deleted || fig == rect)
                return true;
            if (fig is vdLine) (fig as vdLine).Trim2(rect, true);
            else if (fig is vdArc) (fig as vdArc).Trim2(rect, true);
            else if (fig is vdPolyline) (fig as vdPolyline).Trim2(rect, true);
            else if (fig is vdImage) (fig as vdImage).Trim2(rect, true);
            else if (fig is vdRect) (fig as vdRect).Trim2(rect, true);
            else if (fig is vdCircle) (fig as vdCircle).Trim2(rect, true);
            else if (fig is vdEllipse) (fig as vdEllipse).Trim2(rect, true);
            else if (fig is vdInsert)
                {
                (fig as vdInsert).Explode().TrimEntitiesFromExplode2(rect, fig);
                fig.Deleted = true;
                }
            else if (fig is vdPolyhatch) fig.Deleted = true;
            else if (fig is vdDimension) (fig as vdDimension).Trim2(rect, true);
            else rs = false;
            return rs;
            }

        /// <summary>
        /// Προσθήκη νέου καμπυλλυλλου
        /// </summary>
        /// <param name="OriginalFig"></param>
        /// <param name="StartAngle"></param>
        /// <param name="EndAngle"></param>
        /// <returns></returns>
        public static vdArc AddArc(this vdFigure OriginalFig, double StartAngle, double EndAngle)
            {
            // An arc source has all its properties copied, and a circle source also gives its
            // radius and centre. Other sources get only defaults and the layer, so centre and
            // radius keep their defaults. The new arc goes to Model.Entities, unlike the
            // active-layout additions elsewhere.
            vdArc arc = new vdArc();
            arc.SetUnRegisterDocument(OriginalFig.Document);
            arc.setDocumentDefaults();
            arc.Layer = OriginalFig.Layer;
            if (OriginalFig is vdArc)
                arc.MatchProperties(OriginalFig, OriginalFig.Document);
            else if (OriginalFig is vdCircle)
                {
                arc.MatchProperties(OriginalFig, OriginalFig.Document);
                arc.Radius = (OriginalFig as vdCircle).Radius;
                arc.Center = (OriginalFig as vdCircle).Center;
                }
            arc.StartAngle = StartAngle;
            arc.EndAngle = EndAngle;
            OriginalFig.Document.Model.Entities.AddItem(arc);
            return arc;
            }

        /// <summary>
        /// πλαισίωση οντότητας
        /// </summary>
        /// <param name="fig"></param>
        /// <param name="set2on"></param>
        public static void SetHighlight(this vdFigure fig, bool set2on, bool doRedraw = false)
            {
            // Asking for the state the figure already has returns at once, so no update or redraw
            // is triggered.
            if (fig.HighLight == set2on)
                return; // already highlighted
            fig.HighLight = set2on;
            fig.UpdateEx();
            // A full document redraw happens only on request; otherwise only the figure's own
            // invalidation from UpdateEx applies.
            if (doRedraw)
                fig.Document.Redraw(true);
            }


        static void Trim2(this vdImage img, vdRect rect, bool DeleteIfOutside)
            {
            // polyline του κουτιού...
            vdPolyline poly = rect.AsPolyline();
            // rat converts image pixels to drawing units: the displayed height divided by the
            // image definition's pixel height, e.g. 10 units over 500 pixels gives 0.02.
            double FigImageH = img.Height;
            double rat = FigImageH / img.ImageDefinition.Height;
            // The rectangle's outline is sampled so its corners can be carried into the image's
            // pixel space as the clip boundary.
            gPoints p = poly.GetSamplePoints(0, 0);
            // απο το WCS στο ECS του φορέα.
            poly.ECSMatrix.Transform(p);
            // The rectangle's ECS moves the samples to world space, and the inverse of the image's
            // ECS then brings them into the image's local space.
            img.ECSMatrix.GetInvertion().Transform(p);
            // πίνακας για την μετακίνηση και αλλαγή σε ImageSpace
            Matrix mtx = new Matrix();
            // The matrix describes the pixel-to-local mapping, which scales by rat with Y flipped
            // (pixel rows run downward) and shifts by the displayed height. Inverting it turns the
            // local corner points into pixel coordinates for ClipBoundary.
            mtx.ScaleMatrix(rat, -rat, 1);
            mtx.TranslateMatrix(0, FigImageH, 0);
            mtx.Invert();
            mtx.Transform(p);
            img.ClipBoundary = p;
            img.Update();
            }

        /// <summary>
        /// Βρίσκει αν και ποια είναι σημεία τομής καμπύλης με δοθέν κουτί
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="rect"></param>
        /// <param name="DeleteIfOutside"></param>
        /// <returns></returns>
        public static gPoints CanTrimCurve(this vdCurve curve, vdRect rect, bool DeleteIfOutside)
            {
            // An empty result means no crossing. In that case the curve is marked deleted only
            // when DeleteIfOutside is set and its bounding-box midpoint lies outside the
            // rectangle. A null rect gives an empty list and changes nothing, and the Trim2
            // callers return on an empty list.
            gPoints rs = new gPoints();
            if (rect != null)
                {
                if (!curve.IntersectWith(rect, VdConstInters.OF_NORMAL, rs))
                    if (!rect.BoundingBox.PointInBox(curve.BoundingBox.MidPoint) & DeleteIfOutside)
                        curve.Deleted = true;
                }
            return rs;
            }

        /// <summary>
        /// With no polyline passed in, a new one is built with the curve's layer, line type, weight
        /// and colour, given its extended properties and added to the active layout. When
        /// appending, only the vertices are added, and registering the polyline stays with the
        /// caller.
        /// </summary>
        public static vdPolyline ToPolyline(this vdCurve curve, vdDocument doc , vdPolyline appendToPolyline = null)
            {
            vdPolyline p = appendToPolyline;
            if (p == null)
                {
                p = new vdPolyline();
                p.SetUnRegisterDocument(doc);
                p.setDocumentDefaults();
                p.Layer = curve.Layer;
                p.LineType = curve.LineType;
                p.LineWeight = curve.LineWeight;
                p.PenColor = curve.PenColor;
                }

            gPoints ips = curve.GetSamplePoints(0, 0);
            foreach (var pt in ips)
                p.VertexList.Add(new gPoint(pt));
            // More than two samples whose first and last coincide, as from a circle, mark the
            // polyline closed; the count check keeps a two-point curve from counting as closed.
            if (ips.Count > 2 && IsEqual(ips[0], ips[ips.Count - 1], vdEpsilonDouble))
                p.Flag = VdConstPlineFlag.PlFlagCLOSE;
            if (appendToPolyline == null)
                {
                CopyXProps(p, curve, false);
                doc.ActiveLayOut.Entities.Add(p);
                }
            return p;
            }


        /// <summary>
        /// The ends are tried in order: curve start at polyline end, curve end at polyline end,
        /// curve start at polyline start, curve end at polyline start. The shared point is dropped
        /// so it is not duplicated. If no end matches within EpsilonDouble, the result is false and
        /// pl is untouched. A null pl becomes a new polyline from ToPolyline, which also adds it to
        /// the layout.
        /// </summary>
        public static bool AddToPolyline(this vdCurve crv, vdDocument doc, ref vdPolyline pl)
            {
            if (pl == null)
                pl = crv.ToPolyline(doc,pl);
            else
                {
                gPoints ips = crv.GetSamplePoints(0, 0);
                // A curve with at most one sample adds nothing but still counts as joined.
                if (ips.Count <=1) return true;
                if (IsEqual(ips[0], pl.VertexList[pl.VertexList.Count - 1],EpsilonDouble))
                    {
                    ips.RemoveAt(0);
                    pl.VertexList.AddRange(ips);
                    }
                else if (IsEqual(ips[ips.Count-1], pl.VertexList[pl.VertexList.Count - 1],EpsilonDouble))
                    {
                    ips.Reverse();
                    ips.RemoveAt(0);
                    pl.VertexList.AddRange(ips);
                    }
                else if (IsEqual(ips[0], pl.VertexList[0],EpsilonDouble))
                    {
                    // Inserting each point at index 0 reverses them, which is what this case
                    // needs, e.g. polyline A,X and curve samples A,B,C: drop A, insert B then C,
                    // giving C,B,A,X.
                    ips.RemoveAt(0);
                    foreach (var pt in ips)
                        pl.VertexList.InsertAt(0, new Vertex(pt));
                    }
                else if (IsEqual(ips[ips.Count-1], pl.VertexList[0],EpsilonDouble))
                    {
                    // Reversing first makes the shared point lead, e.g. samples C,B,A with A the
                    // polyline start become A,B,C, drop A, and front inserts give C,B,A,X.
                    ips.Reverse();
                    ips.RemoveAt(0);
                    foreach (var pt in ips)
                        pl.VertexList.InsertAt(0, new Vertex(pt));
                    }
                else
                    return false;
                }
            return true;
            }

        /// <summary>
        /// With one crossing the kept piece runs from the endpoint inside the rectangle to the
        /// crossing; with two or more it runs between the first two crossings. The original line is
        /// deleted even when no piece is made, e.g. one crossing with neither endpoint inside, or a
        /// piece no longer than EpsilonDouble.
        /// </summary>
        private static void Trim2(this vdLine ln, vdRect rect, bool DeleteIfOutside)
            {
            gPoints rs = ln.CanTrimCurve(rect, DeleteIfOutside);
            // Without crossings the line stays as it is, unless CanTrimCurve already deleted it.
            if (rs.Count == 0)
                return;
            gPoint p1 = null;
            gPoint p2 = null;

            if (rs.Count == 1)
                {
                if (rect.BoundingBox.PointInBox(ln.StartPoint))
                    {
                    p1 = new gPoint(ln.StartPoint);
                    p2 = new gPoint(rs[0]);
                    }
                else if (rect.BoundingBox.PointInBox(ln.EndPoint))
                    {
                    p1 = new gPoint(rs[0]);
                    p2 = new gPoint(ln.EndPoint);
                    }
                }
            else
                {
                p1 = new gPoint(rs[0]);
                p2 = new gPoint(rs[1]);
                }
            if (p1 != null && p2 != null && !IsEqual(p1, p2, EpsilonDouble))
                {
                vdLine newLn = new vdLine(p1, p2);
                newLn.SetUnRegisterDocument(ln.Document);
                newLn.setDocumentDefaults();
                ln.Document.ActionLayout.Entities.AddItem(newLn);
                newLn.Layer = ln.Layer;
                newLn.LineType = ln.LineType;
                newLn.LineWeight = ln.LineWeight;
                newLn.PenColor = ln.PenColor;
                }
            ln.Deleted = true;
            }


        
        /// <summary>
        /// Every text in the collection gets the same height and is updated so its bounding box
        /// follows; other entity types are skipped.
        /// </summary>
        public static void AdjustTexts(this vdEntities ents, double txtHeight)
            {
            foreach (vdFigure item in ents)
                {
                if (item is vdText)
                    {
                    (item as vdText).Height = txtHeight;
                    item.Update();
                    }
                }
            }


        /// <summary>
        /// Removes the last character until the text's bounding width is at most width within
        /// EpsilonDouble, or the string is empty, e.g. five characters at 2.4 units each with width
        /// 10 stop after one removal at 9.6. A negative width counts by its absolute value, and
        /// zero returns at once instead of emptying the text. Update after each removal makes the
        /// next width check see the shorter string.
        /// </summary>
        public static void FitText(this vdText txt, double width)
            {
            width = Math.Abs(width);
            if (IsZero(width, EpsilonDouble)) return;
            while (true)
                {
                if (txt.TextString == string.Empty)
                    return;
                if (Math.Abs(txt.BoundingBox.Width) < width || IsZero(txt.BoundingBox.Width - width, EpsilonDouble))
                    return;
                txt.TextString = txt.TextString.Remove(txt.TextString.Length - 1, 1);
                txt.Update();
                }
            }

     



        /// <summary>
        /// Angles are measured from StartAngle into [0, 2π). They include 0 when the start point is
        /// inside, the sweep when the end point is inside, and every crossing. Each sorted
        /// neighbouring pair bounds a piece, kept as a new arc if its middle point is inside, e.g.
        /// arc 0..π with start inside and a crossing at π/2 gives 0 and π/2, midpoint π/4 inside,
        /// new arc 0..π/2. The original is then deleted.
        /// </summary>
        private static void Trim2(this vdArc arc, vdRect rect, bool DeleteIfOutside)
            {
            gPoints trimPts = arc.CanTrimCurve(rect, DeleteIfOutside);
            if (trimPts.Count == 0)
                return;
            List<double> aAngles = new List<double>();
            if (rect.BoundingBox.PointInBox(
                new gPoint(arc.Center.Polar(arc.StartAngle, arc.Radius))))
                aAngles.Add(0.0);
            if (rect.BoundingBox.PointInBox(
                new gPoint(arc.Center.Polar(arc.EndAngle, arc.Radius))))
                aAngles.Add(RelAngle(arc.EndAngle, arc.StartAngle));
            for (int i = 0; i < trimPts.Count; i++)
                aAngles.Add(RelAngle(new Vector(arc.Center, trimPts[i]).Angle2DDirection(), arc.StartAngle));
            aAngles.Sort();
            for (int i = 0; i < aAngles.Count - 1; i++)
                {
                gPoint p1 = arc.Center.Polar(arc.StartAngle + aAngles[i] + ((aAngles[i + 1] - aAngles[i]) / 2), arc.Radius);
                if (rect.BoundingBox.PointInBox(p1))
                    arc.AddArc(arc.StartAngle + aAngles[i], arc.StartAngle + aAngles[i + 1]);
                }
            arc.Deleted = true;
            }

        /// <summary>
        /// C# % keeps the dividend's sign, so a negative remainder is shifted up, e.g. angle 0.5
        /// and start 6.0 give -5.5, then 0.783.
        /// </summary>
        private static double RelAngle(double angle, double start)
            {
            double r = (angle - start) % (2 * Math.PI);
            if (r < 0) r += 2 * Math.PI;
            return r;
            }

        /// <summary>
        /// A circle has no ends, so pieces run between sorted crossing angles and the last one
        /// wraps from the largest to the smallest. For that wrap the midpoint sAngl + π − (sAngl −
        /// eAngle)/2 lies halfway across the gap, e.g. crossings 1 and 5 give pieces 1..5 (mid 3)
        /// and 5..1 (mid 3+π ≈ 6.14).
        /// </summary>
        private static void Trim2(this vdCircle circle, vdRect rect, bool DeleteIfOutside)
            {
            gPoints trimPts = circle.CanTrimCurve(rect, DeleteIfOutside);
            if (trimPts.Count == 0)
                return;
            List<double> angls = new List<double>();
            for (int i = 0; i < trimPts.Count; i++)
                angls.Add(new Vector(circle.Center, trimPts[i]).Angle2DDirection());
            angls.Sort();
            for (int i = 0; i < angls.Count; i++)
                {
                double sAngl = angls[i];
                double eAngle = angls[i < angls.Count - 1 ? i + 1 : 0];
                // With a single crossing, sAngl equals eAngle and the midpoint is opposite it, so
                // the piece tested is the whole circle.
                double avAngle = i < angls.Count - 1 ? sAngl + ((eAngle - sAngl) / 2) : sAngl + Math.PI - ((sAngl - eAngle) / 2);
                gPoint p1 = circle.Center.Polar(avAngle, circle.Radius);
                if (rect.BoundingBox.PointInBox(p1))
                    circle.AddArc(sAngl, eAngle);
                }
            circle.Deleted = true;
            }

      

        /// <summary>
        /// The ellipse is cut in place with the library Trim. For each span between sorted angles,
        /// which also include the start and end angles of an elliptical arc, a ray from the centre
        /// through the span's middle finds a point on the ellipse. If that point is outside the
        /// rectangle, that part is trimmed with the rectangle as the cutting edge. For an
        /// elliptical arc, the piece returned by Trim is trimmed again, and the loop stops once the
        /// ellipse itself is deleted.
        /// </summary>
        private static void Trim2(this vdEllipse ellipse, vdRect rect, bool DeleteIfOutside)
            {
            if (ellipse.Deleted)
                return;
            gPoints trimPts = ellipse.CanTrimCurve(rect, DeleteIfOutside);
            if (trimPts.Count == 0)
                return;
            List<double> angls = new List<double>();
            bool isArc = false;
            // Differing start and end angles mean the ellipse is a partial arc whose end
            // directions must bound spans as well.
            if (ellipse.StartAngle != ellipse.EndAngle)
                {
                isArc = true;
                angls.Add(new Vector(ellipse.Center, ellipse.getStartPoint()).Angle2DDirection());
                angls.Add(new Vector(ellipse.Center, ellipse.getEndPoint()).Angle2DDirection());
                }
            for (int i = 0; i < trimPts.Count; i++)
                angls.Add(new Vector(ellipse.Center, trimPts[i]).Angle2DDirection());
            angls.Sort();

            // This selection holds only the rectangle and serves as the cutting boundary for Trim.
            vdSelection sel = new vdSelection();
            sel.AddItem(rect, false, vdSelection.AddItemCheck.Nochecking);

            for (int i = 0; i < angls.Count; i++)
                {
                double ang_Correction = 0;
                double sAngl = angls[i] + ang_Correction;
                double eAngle = angls[i < angls.Count - 1 ? i + 1 : 0] + ang_Correction;
                double avAngle = i < angls.Count - 1 ? sAngl + ((eAngle - sAngl) / 2) : sAngl + Math.PI - ((sAngl - eAngle) / 2);
                // The wrapped midpoint can pass 2π and is brought back, e.g. sAngl 6.2 and eAngle
                // 0.1 give 6.29, then about 0.007.
                if (avAngle >= Math.PI * 2)
                    avAngle -= Math.PI * 2;
                // The ray is 10000 units long and must reach past the ellipse to meet it.
                vdLine ln = new vdLine(ellipse.Center, ellipse.Center.Polar(avAngle, 10000));
                gPoints ips = new gPoints();
                ln.IntersectWith(ellipse, VdConstInters.OF_NORMAL, ips);
                if (ips.Count > 0)
                    if (!rect.BoundingBox.PointInBox(ips[0]))
                        {
                        vdCurve rt = null;
                        (ellipse as vdCurve).Trim(sel, ips[0], out rt);
                        if (isArc && rt != null)
                            (rt as vdEllipse).Trim2(rect, DeleteIfOutside);
                        if (ellipse.Deleted)
                            return;
                        }
                }
            }

        /// <summary>
        /// Dimensions are never cut: one that crosses the rectangle, or has any grip point outside
        /// it, is deleted; otherwise it stays whole.
        /// </summary>
        private static void Trim2(this vdDimension dim, vdRect rect, bool DeleteIfOutside)
            {
            gPoints p = new gPoints();
            if (dim.IntersectWith(rect, VdConstInters.OF_NORMAL, p))
                dim.Deleted = true;
            else
                {
                p = dim.GetGripPoints();
                foreach (var item in p)
                    if (!rect.BoundingBox.PointInBox(item))
                        {
                        dim.Deleted = true;
                        break;
                        }
                }
            }

        /// <summary>
        /// A rectangle that crosses the cutting rectangle is exploded, its pieces are handed to
        /// TrimEntitiesFromExplode2, and the original is deleted.
        /// </summary>
        private static void Trim2(this vdRect r, vdRect rect, bool DeleteIfOutside)
            {
            if (r.CanTrimCurve(rect, DeleteIfOutside).Count == 0)
                return;
            r.Explode().TrimEntitiesFromExplode2(rect, r);
            r.Deleted = true;
            }

        }

    }
