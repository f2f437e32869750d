/*
 * Extension helpers for VectorDraw polylines and figures: reading and writing extended properties,
 * measuring sides and areas, recognising rectangles and circles and converting them, building a
 * sloped copy of a polyline, containment tests, attaching calculation objects, and a few image
 * utilities. Per-node or per-side values live in the "FigData" extended property of the main
 * figure as '/'-separated lists, read through FigXProp. GetNodesHeights builds on GetVertexesData,
 * GetInfo on GetPolylineArea, and PolylineToRect on IsRect, which in turn uses
 * RemoveConsecutiveDuplicates. GetPolylineSegmentsNo keeps a vertex limit as a document extended
 * property for its ActionStart handler to read, and AttachCO2Fig keeps the created object's handle
 * on the figure.
 */
using ObroRel;
using ILStandardLIB;
using ILVSLib;
using RsrcMngr;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;


namespace ObroRel
{
    public static partial class exnExtensions
    {
        /// <summary>
        /// Returns an empty string both when the object is null and when the property has no value,
        /// so callers never see null.
        /// </summary>
        public static string XPropValStr(this vdPrimary aObj, string XPropName)
        {
            if (aObj == null) return "";
            var r = exnExtensions.XPropVal(aObj, XPropName);
            if (r == null) return "";
            return r.ToString();
        }


        /// <summary>
        /// Finds the named extended property, creating and adding it if missing, and returns it. A
        /// null aVal leaves the existing or new value untouched, so the call can be used just to
        /// make sure the property exists.
        /// </summary>
        public static vdXProperty UpdateXProp(this vdPrimary aObj, string XPropName, object aVal)
        {
            var r = aObj.XProperties.FindName(XPropName);
            if (r == null)
            {
                r = new vdXProperty();
                r.Name = XPropName;
                aObj.XProperties.AddItem(r);
            }
            if (aVal != null) r.PropValue = aVal;
            return r;
        }


        /// <summary>
        /// Splits FigData into one entry per node or per side and returns null when the count does
        /// not match. Example: "Length=2/3/4" on an open polyline with 4 vertices gives param
        /// "Length", dataPerNode false and 3 side values, matching its 3 sides. On a null polyline,
        /// param and dataPerNode are left as they were.
        /// </summary>
        public static string[] GetFigureData(this vdPolyline sourcePl, ref string param, ref bool dataPerNode)
        {
            if (sourcePl == null) return null;

            // Cleared only after the null check, so a null polyline leaves param untouched.
            param = null;
            var data = sourcePl.FigXProp("FigData");
            if (string.IsNullOrEmpty(data)) return null;

            // param receives the text up to '=' and data is passed by ref so the remainder is what
            // gets split below.
            param = ilStandardLIB.StrUpToToken(ref data, "=");
            if (string.IsNullOrEmpty(param)) return null;
            // Only the name "Length" (any case) marks the values as per side; every other name is
            // treated as per node.
            dataPerNode = string.Compare(param, "Length", true) != 0;

            var figData = data.Split(new[] { '/' });
            var sourceNodesNo = sourcePl.VertexList.Count;
            // A closed polyline has a closing side back to the first vertex, so it has as many
            // sides as vertices; an open one has one fewer.
            var sourceMembersNo = (sourcePl.Flag == VdConstPlineFlag.PlFlagOPEN) ? sourceNodesNo - 1 : sourceNodesNo;
            if ((dataPerNode && figData.Length != sourceNodesNo) || (!dataPerNode && figData.Length != sourceMembersNo)) return null;

            return figData;
        }


        /// <summary>
        /// Reads the token from the main figure returned by AlcMultiline.GetMainFig rather than
        /// from fig itself, trimmed of surrounding whitespace.
        /// </summary>
        public static string FigXProp(this vdFigure fig, string token)
        {
            if (fig == null) return string.Empty;

            var mainFig = AlcMultiline.GetMainFig(fig);
            return exnExtensions.XPropValStr(mainFig, token).Trim();
        }


        /// <summary>
        /// Reads paramName from the ';'-separated FigData and parses its '/'-separated values into
        /// doubles, dropping empty entries. Returns null when the token is empty.
        /// </summary>
        public static double[] GetVertexesData(this vdPolyline pl, string paramName)
        {
            if (pl == null) return null;

            var data = ilLIB.ReadToken(paramName, pl.FigXProp("FigData"), ";");
            if (data != "")
            {
                var arrayVals = data.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                var output = new double[arrayVals.Length];
                for (int i = 0; i < arrayVals.Length; i++) output[i] = ilLIB.s2d(arrayVals[i]);

                // When fewer values than vertices were stored, the array is padded by repeating
                // the last value. Example: "1/2" on 4 vertices gives 1, 2, 2, 2. Extra values are
                // kept as they are.
                if (output.Length < pl.VertexList.Count) //Arithmitiko sfalma. Exoun meinei 1 h 2 era
                {
                    var tmpArr = output;
                    output = new double[pl.VertexList.Count];
                    for (int i = 0; i < tmpArr.Length; i++) output[i] = tmpArr[i];
                    for (int i = tmpArr.Length; i < output.Length; i++) output[i] = tmpArr[tmpArr.Length - 1];
                }

                return output;
            }

            return null;
        }


        /// <summary>
        /// Builds display lines: length, area, each segment length, then each vertex coordinate,
        /// with labels taken from the resource manager.
        /// </summary>
        public static System.Collections.Generic.List<string> GetInfo(this vdPolyline pl, int decNo)
        {
            var nfo = new System.Collections.Generic.List<string>();

            nfo.Add(string.Format("{0} : {1}", ResourceMngr.rsrcGetMessage("Length"), Math.Round(pl.Length(), decNo)));
            nfo.Add(string.Format("{0} : {1}", ResourceMngr.rsrcGetMessage("Area"), pl.GetPolylineArea(decNo, 0)));

            // Example: an open polyline with 4 vertices gives sideCount 4 and the loop lists 3
            // segments; a closed one gives 5 and lists 4, including the closing segment.
            var sideCount = pl.Flag == VdConstPlineFlag.PlFlagOPEN ? pl.VertexList.Count : pl.VertexList.Count + 1;

            nfo.Add(string.Format("{0} :", (object)ResourceMngr.rsrcGetMessage("SegmentLengths")));
            for (int i = 0; i < sideCount - 1; i++)
            {
                vdCurve fig = pl.GetFigureAtSegmentIndex(i);
                // Segments with no figure are skipped, so the numbering can have gaps.
                if (fig != null) nfo.Add(string.Format("{0} : {1}", (object)(i + 1), (object)Math.Round(fig.Length(), decNo)));
            }

            nfo.Add(string.Format("{0} :", (object)ResourceMngr.rsrcGetMessage("NodeCoordinates")));
            for (int i = 0; i < pl.VertexList.Count; i++)
            {
                Vertex v = pl.VertexList[i];
                // Coordinates are always rounded to 4 decimals, independent of decNo.
                nfo.Add(string.Format("{0} : {1}/{2}", (object)(i + 1), (object)Math.Round(v.x, 4), (object)Math.Round(v.y, 4)));
            }

            return nfo;
        }


        /// <summary>
        /// The function will have control before the doc.ActionStart occur for examining the vertices No
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="segementsNo"> for rect, circ is mandatory otherwise in point mode 3 vertices and +3 in draw mode will be created</param>
        /// <returns></returns>
        public static vdPolyline GetPolylineSegmentsNo(this vdDocument doc, int segementsNo)
        {
            try
            {
                SetXProp(doc, xpropPlSegmentsNo, (object)segementsNo);
                doc.ActionStart += new vdDocument.ActionStartEventHandler(doc_GetPolylineSegmentsNo_ActionStart);

                if (doc.CommandAction.CmdPolyLine(null)) return doc.ActiveLayOut.Entities.Last as vdPolyline;
            }
            finally
            {
                doc.ToolTipText = string.Empty; //Clear the text
                DeleteXProp(doc, xpropPlSegmentsNo);
                doc.ActionStart -= new vdDocument.ActionStartEventHandler(doc_GetPolylineSegmentsNo_ActionStart);
            }

            return null;
        }

        /// <summary>
        /// Runs before each document action. During the polyline command it cancels picking a new
        /// vertex once the current polyline already has more vertices than the limit stored on the
        /// document, falling back to 0 when the property can't be read as a number.
        /// </summary>
        private static void doc_GetPolylineSegmentsNo_ActionStart(object sender, string actionName, ref bool cancel)
        {
            if (string.Compare(actionName, "BaseAction_ActionPolyLine", true) == 0)
            {
                var pl = (sender as vdDocument).ActiveLayOut.Entities.Last as vdPolyline;
                if (pl != null && pl.VertexList != null)
                {
                    var vIndex = pl.VertexList.Count;
                    if (vIndex > ilLIB.ToInt(exnExtensions.GetXPropStr(sender as vdDocument, xpropPlSegmentsNo), 0)) cancel = true; //Cancel the pointing of a new vertex
                }
            }
        }

        /// <summary>
        /// Returns one entry per vertex pair (Count - 1 entries), so a closed polyline's closing
        /// side is not included. Arc segments, or any segment that is not a line, get -1.
        /// </summary>
        public static double[] GetSideLengths(this vdPolyline pl)
        {
            var lengths = new double[pl.VertexList.Count - 1];
            for (int i = 0; i < pl.VertexList.Count - 1; i++)
            {
                var fig = pl.GetFigureAtSegmentIndex(i) as vdLine;
                if (fig != null) lengths[i] = fig.Length();
                else lengths[i] = -1;
            }
            return lengths;
        }


        /// <summary>
        /// Resizes each straight side to the given length while keeping its direction. sideLengths
        /// needs at least Count - 1 entries.
        /// </summary>
        public static void SetSideLengths(this vdPolyline pl, double[] sideLengths)
        {
            // Directions are captured before any vertex moves, because moving vertex i changes the
            // direction of the side that ends at it.
            var angles = new double[pl.VertexList.Count - 1];
            for (int i = 0; i < pl.VertexList.Count - 1; i++)
            {
                var fig = pl.GetFigureAtSegmentIndex(i) as vdLine;
                if (fig != null) angles[i] = fig.StartPoint.GetAngle(fig.EndPoint);
                else angles[i] = 999;
            }

            double dX = 0, dY = 0;
            pl.Invalidate();
            for (int i = 1; i < pl.VertexList.Count; i++)
            {
                var fig = pl.GetFigureAtSegmentIndex(i - 1);
                if (fig is vdLine)
                {
                    // Places vertex i at the previous vertex plus the new length along the
                    // original direction, with angles fed to Math.Cos and Math.Sin. Example: (0,0)
                    // to (3,0) with length 5 and angle 0 gives dX = 0 + 5 - 3 = 2, so the vertex
                    // moves to (5,0).
                    dX = pl.VertexList[i - 1].x + sideLengths[i - 1] * Math.Cos(angles[i - 1]) - pl.VertexList[i].x;
                    dY = pl.VertexList[i - 1].y + sideLengths[i - 1] * Math.Sin(angles[i - 1]) - pl.VertexList[i].y;
                    pl.VertexList[i].x += dX; pl.VertexList[i].y += dY;
                }
                else { pl.VertexList[i].x += dX; pl.VertexList[i].y += dY; }
            }
            exnExtensions.UpdateEx(pl);
        }


        /// <summary>
        /// Computes the midpoint of the segment from pt1 to pt2, on the arc when the segment has a
        /// bulge, and returns the segment angle measured after transforming through ecs.
        /// </summary>
        public static double GetMidPosition(this Vertex pt1, Vertex pt2, out gPoint pt, bool clockwise, bool useclock, Matrix ecs)
        {
            Double MyAngle = Globals.GetAngle(pt1, pt2);
            var pp1 = ecs.Transform(pt1);
            var pp2 = ecs.Transform(pt2);

            Boolean MyClockW = clockwise;
            Double MyAngleM = Globals.GetAngle(pp1, pp2);
            // Angles between 90° and 270° are turned by 180° so text along the segment doesn't
            // read upside down. Example: 120° becomes 300°. With useclock set, the side flag is
            // flipped to match.
            if ((MyAngleM > 0.5 * Math.PI) && (MyAngleM < 1.5 * Math.PI))
            {
                MyAngleM = MyAngleM + Math.PI;
                if (useclock) MyClockW = !MyClockW;
            }

            gPoint pt3;
            double radius, startangle, endangle;
            if (!Globals.Bulge2Arc(pt1, pt2, out pt3, out radius, out startangle, out endangle))
                pt = gPoint.MidPoint(pt1, pt2);
            else
                pt = gPoint.Polar(pt3, startangle + Globals.FixAngle(endangle - startangle) / 2, radius);


            if (MyClockW)
                pt = pt.Polar(MyAngle + 0.5f * Math.PI, 0.0);
            else
                pt = pt.Polar(MyAngle - 0.5f * Math.PI, 0.0);

            return MyAngleM;
        }


        /// <summary>
        /// Returns 0 for a polyline that is not 2D. A straight segment gives the chord distance; a
        /// bulged one gives radius times swept angle. Example: bulge 1 between (0,0) and (2,0) is a
        /// half circle of radius 1, so the length is about 3.14.
        /// </summary>
        public static double SideLength(this vdPolyline pl, Vertex p1, Vertex p2)
        {
            var sLength = 0.0;
            if (pl.Is2D())
            {
                gPoint pt3;
                double radius, startangle, endangle;
                var hasBulge = Globals.Bulge2Arc(p1, p2, out pt3, out radius, out startangle, out endangle);
                if (!hasBulge) sLength = ((gPoint)p1).Distance3D(p2);
                else sLength = radius * Globals.FixAngle(endangle - startangle);
            }

            return sLength;
        }


        /// <summary>
        /// True when every sample point of pl lies inside, or on the outline of, the sampled
        /// outline of plReference. A polyline with no sample points is reported as inside.
        /// </summary>
        public static bool IsInside(this vdPolyline pl, vdPolyline plReference)
        {
            var samplesRef = ((vdCurve)plReference).GetSamplePoints(0, 0.0);
            var sample = ((vdCurve)pl).GetSamplePoints(0, 0.0);

            foreach (var pt in sample)
                if (!samplesRef.IsPointInside(pt) && !(samplesRef.PointOnThis2d(pt))) return false;

            return true;
        }


        /// <summary>
        /// Prefers per-vertex "Height" values from FigData. Otherwise it reads one "Height" from
        /// miData and applies it to every vertex, with "?" meaning 0.
        /// </summary>
        public static double[] GetNodesHeights(this vdPolyline pl, string miData)
        {
            // Find nodes heights
            var heightsMTEXT = pl.GetVertexesData("Height");
            if (heightsMTEXT == null || heightsMTEXT.Length == 0)
            {
                var tmpS = Extensions.StringExtensions.ReadToken(miData, "Height", ";");
                var MpHeight = (tmpS != "?") ? Extensions.StringExtensions.ToDoubleV2(tmpS) : 0.0;

                heightsMTEXT = new double[pl.VertexList.Count];
                for (int i = 0; i < heightsMTEXT.Length; i++) heightsMTEXT[i] = MpHeight;
            }

            return heightsMTEXT;
        }


        /// <summary>
        /// Builds a closed copy of pl tilted about the line through its first two vertices. Each
        /// vertex gets z = xyLevelHeight + distance from that line × tan(slope in degrees).
        /// Example: slope 45° and distance 2 give z = xyLevelHeight + 2.
        /// </summary>
        public static vdPolyline GetPolylineInSlope(this vdPolyline pl, double slope, double xyLevelHeight, bool addToDoc)
        {
            gPoint startingPt = pl.VertexList[0].VertexPoint;
            gPoint EndPT = pl.VertexList[1].VertexPoint;
            double angleRad = Globals.DegreesToRadians(slope);

            vdPolyline pOut = new vdPolyline();
            // The copy is tied to the document for its defaults but stays out of the entity list
            // unless addToDoc is set.
            pOut.SetUnRegisterDocument(pl.Document);
            pOut.setDocumentDefaults();
            pOut.Layer = pl.Layer;
            var tt = 0;
            foreach (VectorDraw.Geometry.Vertex v in pl.VertexList)
            {
                gPoint vPT = v.VertexPoint;
                double dPT = vPT.DistanceFromLine(startingPt, EndPT);

                // Vertices on the hinge line stay at the base height.
                if (IsZero(dPT))
                    pOut.VertexList.Add(v.x, v.y, xyLevelHeight, v.Bulge);
                else
                {
                    if (Equals(v.Bulge, 0.0))
                        pOut.VertexList.Add(v.x, v.y, xyLevelHeight + (dPT * Math.Tan(angleRad)), v.Bulge);
                    else
                    {
                        // For bulged vertices the arc is rebuilt in the tilted plane. Its start,
                        // its end (the next vertex, wrapping to the first for the closing segment)
                        // and its centre are all lifted by the same rule. The base height is left
                        // out here because a common z offset does not change the angles used
                        // below.
                        Vertex p0 = new Vertex(v.x, v.y, dPT * Math.Tan(angleRad));
                        Vertex pm1 = pl.VertexList[(tt + 1) % pl.VertexList.Count];
                        var distM1 = ((gPoint)pm1).DistanceFromLine(startingPt, EndPT);
                        Vertex p1 = new Vertex(((gPoint)pm1).x, ((gPoint)pm1).y, distM1 * Math.Tan(angleRad));

                        gPoint center;
                        double radius, startangle, endangle;
                        bool convertToBulge = Globals.Bulge2Arc(v, pm1, out center, out radius, out startangle, out endangle);
                        if (convertToBulge)
                        {
                            double distC = center.DistanceFromLine(startingPt, EndPT);
                            gPoint pc = new gPoint(center.x, center.y, distC * Math.Tan(angleRad));

                            Matrix m = new Matrix();
                            Vector normal;
                            // The plane through start, centre and end defines a local system in
                            // which the included angle can be measured as a flat angle.
                            VectorDraw.Geometry.Vector.CalculateNormal3P(p0, (gPoint)pc, (gPoint)p1, out normal);
                            m.ApplyWCS2ECS(normal);

                            gPoint t0 = m.Transform(p0);
                            gPoint tc = m.Transform(pc);
                            gPoint t1 = m.Transform(p1.VertexPoint);

                            double inc = Globals.IncludedAngle(t1, tc, t0); ;
                            var finalBulge = Globals.Arc2BulgeChord(pc, (double)((gPoint)pc).Distance3D((gPoint)p1), (double)((gPoint)p0).Distance3D((gPoint)p1), inc);
                            // When the bulge cannot be computed it falls back to 1, and the
                            // original bulge's sign is then reapplied so the arc keeps its turning
                            // direction.
                            if (double.IsNaN(finalBulge)) finalBulge = 1;
                            finalBulge *= Math.Abs(v.Bulge) / v.Bulge;

                            pOut.VertexList.Add(v.x, v.y, xyLevelHeight + (dPT * Math.Tan(angleRad)), finalBulge);
                        }
                    }
                }

                tt++;
            }

            pOut.Flag = VdConstPlineFlag.PlFlagCLOSE;

            // Uses the vertex normal, or +Z if none can be found, and flips it when the sampled
            // outline has negative area along it, so the extrusion direction agrees with the
            // outline's winding.
            Vector vNormal = pOut.VertexList.GetNormal();
            if ((gPoint)vNormal == null) vNormal = new Vector(0, 0, 1);

            var pPoints = ((vdCurve)(pOut)).GetSamplePoints(0, 0.0);
            if ((double)pPoints.Area3D(vNormal) < 0) vNormal *= -1;

            ((vdCurve)pOut).ExtrusionVector = vNormal;

            if (addToDoc) pl.Document.ActiveLayOut.Entities.AddItem(pOut);

            return pOut;
        }


        /// <summary>
        /// Adds the polyline to the active layout only when it is not already there, so repeated
        /// calls do not duplicate it.
        /// </summary>
        public static void AddToDoc(this vdPolyline pl, vdDocument doc)
        {
            if (!doc.ActiveLayOut.Entities.FindItem(pl))
                doc.ActiveLayOut.Entities.AddItem(pl);
        }


        /// <summary>
        /// Converts a polyline that passes IsRect into a vdRect anchored at vertex 0, with width
        /// from side 0–1, height from side 1–2 and the angle of the first side.
        /// </summary>
        public static vdRect PolylineToRect(this vdPolyline pl)
        {
            if (pl == null) return null;
            if (!pl.IsRect()) return null;

            double angle = pl.VertexList[0].GetAngle(pl.VertexList[1]);
            double width = pl.VertexList[0].Distance3D(pl.VertexList[1]);
            double height = pl.VertexList[1].Distance3D(pl.VertexList[2]);

            var p0 = new gPoints();
            p0.Add(pl.VertexList[0]);
            p0.Add(pl.VertexList[1]);
            p0.Add(pl.VertexList[2]);
            double area = p0.Area();
            // The sign of the area of the first three vertices shows which way the outline winds,
            // and that decides the sign of the height.
            if (area > 0) height *= -1; //To make the height positive along the "Y" axis of the rectangle

            vdRect pOut = new vdRect(pl.Document, pl.VertexList[0], width, height, angle);
            return pOut;
        }

        /// <summary>
        /// Recognises a full circle stored as two equal bulged arcs: three vertices with the last
        /// equal to the first, a non-zero bulge equal on both arcs, and a square bounding box.
        /// Example: bulges 1 and 1 give two half circles.
        /// </summary>
        public static bool IsCircle(this vdPolyline pl)
        {
            if (pl == null) return false;
            if (pl.VertexList.Count != 3) return false;
            if (!((gPoint)(Vertex)pl.VertexList[0]).IsEqual(pl.VertexList[2])) return false;
            if (IsZero(pl.VertexList[0].Bulge) || !IsZero(pl.VertexList[0].Bulge - pl.VertexList[1].Bulge)) return false;

            var bBox = pl.BoundingBox;
            if (!IsZero(bBox.Width - bBox.Height)) return false;
            return true;
        }

        /// <summary>
        /// Centre and radius come from the bounding box: half its width, measured from its
        /// bottom-left corner.
        /// </summary>
        public static vdCircle PolylineToCircle(this vdPolyline pl)
        {
            if (!pl.IsCircle()) return null;

            var bBox = pl.BoundingBox;
            var r = bBox.Width / 2;
            vdCircle pOut = new vdCircle(pl.Document, new VectorDraw.Geometry.gPoint(bBox.Left + r, bBox.Bottom + r), r);

            return pOut;
        }

        /// <summary>
        /// Removes each point equal to the one before it, restarting the scan after every removal,
        /// and changes and returns the same collection. Example: A, A, A, B becomes A, B. Equal
        /// points that are not next to each other, such as a closing point equal to the first, are
        /// kept.
        /// </summary>
        public static gPoints RemoveConsecutiveDuplicates(this gPoints pts)
        {
            bool hasDubs = true;

            while (hasDubs)
            {
                hasDubs = false;
                for (int i = 1; i < pts.Count; i++)
                {
                    if (((gPoint)pts[i]).IsEqual(pts[i - 1]))
                    {
                        pts.RemoveAt(i);
                        hasDubs = true;
                        break;
                    }
                }
            }
            return pts;
        }


        /// <summary>
        /// Treats the polyline as a rectangle when its sampled outline is closed and has exactly
        /// four corners plus the closing point, with opposite sides equal and equal diagonals.
        /// Equal opposite sides alone would also accept a parallelogram; the diagonal check rules
        /// that out. Example: a 4×2 box has diagonals of √20 on both sides.
        /// </summary>
        public static bool IsRect(this vdPolyline pl)
        {
            if (pl == null) return false;

            var pts0 = new gPoints(); pts0.AddRange(((vdCurve)pl).GetSamplePoints(0, 0.0));
            if (!pts0.IsClosed()) return false; //not closed

            //remove the last "consecutive duplicates"
            pts0 = pts0.RemoveConsecutiveDuplicates();
            if (pts0.Count != 5) return false;//not closed, not four sides!!

            if (!VectorDraw.Geometry.Globals.AreEqual(pts0[0].Distance3D(pts0[1]), pts0[2].Distance3D(pts0[3]), VectorDraw.Geometry.Globals.DefaultPointEquality))
                return false;//rotated and non-square
            else if (!VectorDraw.Geometry.Globals.AreEqual(pts0[1].Distance3D(pts0[2]), pts0[3].Distance3D(pts0[0]), VectorDraw.Geometry.Globals.DefaultPointEquality))
                return false;//rotated 45 and non-square
            else if (!VectorDraw.Geometry.Globals.AreEqual(pts0[0].Distance3D(pts0[2]), pts0[3].Distance3D(pts0[1]), VectorDraw.Geometry.Globals.DefaultPointEquality))
                return false;//rotated and non-rectangle

            return true;
        }


        /// <summary>
        /// Drops Z, then returns if CanTrimCurve reports nothing to trim. Otherwise the hatch is
        /// removed, the exploded pieces are trimmed against rect with the polyline as reference,
        /// and the original is marked deleted.
        /// </summary>
        private static void Trim2(this vdPolyline pl, vdRect rect, bool DeleteIfOutside)
        {
            pl.ZCoordToZero();

            if (pl.CanTrimCurve(rect, DeleteIfOutside).Count == 0) return;

            //fix hatch
            if (pl.HatchProperties != null)
            {
                pl.HatchProperties = null;
            }

            TrimEntitiesFromExplode2(pl.Explode(), rect, pl);
            pl.Deleted = true;
        }


        /// <summary>
        /// Selects the entities that lie inside a closed polyline. An open polyline gives an empty
        /// selection.
        /// </summary>
        public static vdSelection GetFiguresEnclosed(this vdPolyline pl)
        {
            var sel = new vdSelection("temp");
            sel.SetUnRegisterDocument(pl.Document);
            if (pl.Flag == VdConstPlineFlag.PlFlagCLOSE)
            {
                var plPts = ((vdCurve)pl).GetSamplePoints(0, 0.0);
                // The sample points go through the polyline's ECS into world space and then into
                // view space, the space in which the point-inside selection is done.
                pl.ECSMatrix.Transform(plPts);
                pl.Document.World2ViewMatrix.Transform(plPts);

                sel.Select(VectorDraw.Render.RenderSelect.SelectingMode.vdPointInside, plPts);
            }
            return sel;
        }

        /// <summary>
        /// Rejects a null, deleted or open plIn, and pl itself. Otherwise each vertex of plIn is
        /// tested against a region built from pl's sampled outline.
        /// </summary>
        public static bool ContainsClosedPolyline(this vdPolyline pl, vdPolyline plIn)
        {
            if (plIn == null || plIn.Deleted || pl == plIn || plIn.Flag != VdConstPlineFlag.PlFlagCLOSE) return false;

            var region = new VectorDraw.Render.Region(((vdCurve)pl).GetSamplePoints(0, 0.0));
            foreach (var pt in plIn.VertexList)
            {
                if (!region.IsPointInside(pt)) return false;
            }

            return true;
        }

        /// <summary>
        /// Attaches a calculation object to fig, or refreshes the one already linked to it, and
        /// moves StartingCounter on to that object's segment counter for the next call. The active
        /// layer is switched to the figure's layer, unfrozen if needed, and is always restored in
        /// finally.
        /// </summary>
        public static vdALCObject AttachCO2Fig(this vdFigure fig, TemplateParams prms, bool IsArea, double Scale, short Precision, string Description,
                                                            ref int StartingCounter, ProjectDomain proj)
        {
            var currLayer = fig.Document.ActiveLayer;
            vdALCObject alc = null;

            try
            {
                if (IsFrozen(fig.Layer))
                    SetFrozen(fig.Layer, false, false, false);
                fig.Document.ActiveLayer = fig.Layer;

                UpdateXProp(fig, "StartingCntr", StartingCounter.ToString());

                //Check if there a ALC already attached. Case of LOAD CO2 where the Handle is stored in the XProperty
                var xpropHandle = "CalcObjHandleId";
                var xprop_handle = fig.XProperties.FindName(xpropHandle);
                // A handle stored earlier as ulong lets a reloaded drawing reuse its existing
                // object instead of creating a second one.
                if (xprop_handle != null && xprop_handle.PropValue != null && xprop_handle.PropValue is ulong)
                {
                    alc = fig.Document.FindFromHandle(new vdHandle(Convert.ToUInt64(xprop_handle.PropValue)), typeof(vdALCObject)) as vdALCObject;
                    if (alc != null && !alc.Deleted)
                    {
                        alc.Update(); //update entity
                        return alc;
                    }
                }

                alc = new vdALCObject();
                alc.ReferenceFigure = fig;  //Set the Reference Figure
                alc.ReferenceFigureGID = Guid.NewGuid();      //Assign Unique ID to relate Reference Figure With ALC Object.
                alc.prms = prms;

                alc.SetUnRegisterDocument(fig.Document);
                alc.setDocumentDefaults(); //Set default properties of the vdALCObject.

                alc.ShowAreaCalculation = IsArea;
                alc.LengthTextsLinearUnits.Precision = Precision;
                alc.LengthTextsLinearUnits.UType = UnitType(fig.Document, proj);
                alc.ScaleLengths = Scale;
                alc.Description = Description;
                alc.AddDescriptionBox = true;
                alc.SetParams(true);

                var itemIndex = fig.Document.Model.Entities.GetObjectRealPosition(fig);
                // Inserted at the figure's index in the model entities, so it comes before the
                // figure in entity order; it is inserted only when the figure is found there.
                if (itemIndex >= 0) fig.Document.Model.Entities.InsertAt(itemIndex, alc);

                // Stores the new handle so a later call with this figure finds and reuses the
                // object.
                if (xprop_handle == null) xprop_handle = fig.XProperties.Add(xpropHandle);
                xprop_handle.PropValue = (ulong)alc.HandleId;

                StartingCounter = alc.SegmentCounter;
            }
            finally
            {
                fig.Document.ActiveLayer = currLayer;
            }

            return alc;
        }


        /// <summary>
        /// Computes the area through a temporary calculation object that is never added to the
        /// document. The "AnalysisInTriangles" property is set on pl only for the duration of the
        /// call and is removed in finally, even if GetArea2 throws. The reference is detached
        /// before Dispose.
        /// </summary>
        public static double GetPolylineArea(this vdPolyline pl, int decimalPlaces, int analysisInTriangles)
        {
            double area = 0;

            var alc = new vdALCObject();
            try
            {
                exnExtensions.SetXProp(pl, "AnalysisInTriangles", analysisInTriangles);
                alc.ReferenceFigure = pl;
                alc.SetUnRegisterDocument(pl.Document);
                alc.setDocumentDefaults();
                alc.LengthTextsLinearUnits.Precision = (short)decimalPlaces;
                alc.ScaleLengths = 1;
                alc.AdjustTextPosition = false;

                area = (double)alc.GetArea2(-1);
            }
            finally
            {
                exnExtensions.DeleteXProp(pl, "AnalysisInTriangles");
                alc.ReferenceFigure = null;
                alc.Dispose();
            }

            return area;
        }


        /// <summary>
        /// Encodes the image in the given format into memory and returns the bytes.
        /// </summary>
        public static byte[] ToByteArray(this System.Drawing.Image image, ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Fits the source inside the target size, keeping its aspect ratio, centred on a white
        /// background. Example: 200×100 into 100×100 gives scale 0.5, height 50 and a vertical
        /// offset of 25.
        /// </summary>
        public static Bitmap ResizeImage(this Bitmap source, RectangleF destinationBounds)
        {
            var sourceRect = new RectangleF(0, 0, source.Width, source.Height);
            var destImage = new Bitmap((int)destinationBounds.Width, (int)destinationBounds.Height);

            var destGraph = Graphics.FromImage(destImage);
            destGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            destGraph.FillRectangle(new SolidBrush(Color.White), destinationBounds);

            float scale;
            var sourceAR = (float)source.Width / source.Height;
            float newWidth, newHeight;
            if (sourceAR >= 1)
            {
                scale = destinationBounds.Width / sourceRect.Width;
                newWidth = destinationBounds.Width;
                newHeight = sourceRect.Height * scale;
                var remainingHeight = destinationBounds.Height - newHeight;
                destGraph.DrawImage(source, 0, remainingHeight / 2, destinationBounds.Width, newHeight);
            }
            else
            {
                scale = destinationBounds.Height / sourceRect.Height;
                newWidth = sourceRect.Width * scale;
                newHeight = destinationBounds.Height;
                var remainingWidth = destinationBounds.Width - newWidth;
                destGraph.DrawImage(source, remainingWidth / 2, 0, newWidth, destinationBounds.Height);
            }

            return destImage;
        }

        #region Extension methods

        /// <summary>
        /// Points are equal when x, y and z each differ by no more than epsilon.
        /// </summary>
        public static bool IsEqual(this gPoint pt, gPoint pt2, double epsilon = EpsilonDouble)
        {
            if (IsEqual(pt.x, pt2.x, epsilon) && IsEqual(pt.y, pt2.y, epsilon) && IsEqual(pt.z, pt2.z, epsilon)) return true; //found
            return false;
        }

        /// <summary>
        /// Copies the layer's line weight onto the figure; hatched figures on a layer set to the
        /// non-visible value also get the INVISIBLE line type.
        /// </summary>
        public static void SetLineWeight(this vdFigure fig, vdLayer lr)
        {
            fig.LineWeight = lr.LineWeight;
            if (fig.HasHatch() && exnExtensions.GetLineWeight(lr) == MeasurementSettings.NonVisibleLineTypeId) //If the Linetype is set to IVisible then Hatch in that layer will not be visible .
                fig.LineType = lr.Document.LineTypes.FindName("INVISIBLE"); //So set the line type of the hatch of those layers to INVISIBLE.
        }


        /// <summary>
        /// True only for hatch-capable figures that currently have hatch properties.
        /// </summary>
        public static bool HasHatch(this vdFigure fig)
        {
            var t = fig as IvdHatchFigure;
            if (t != null && t.HatchProperties != null) return true;
            return false;
        }

        #endregion Extension methods
    }
}
