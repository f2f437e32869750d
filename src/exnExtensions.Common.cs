/*
 * Extension helpers for VectorDraw figures, documents, blocks and actions. FigIsSame checks that
 * two figures share a runtime type, then passes them to a type-specific IsSame overload. The
 * leader overload compares text and then grip points. AddPolyface builds a wall-like polyface in
 * three steps: AddVertexes lays down a base ring, then a raised ring, and AddFace joins the two
 * rings by vertex index. AddFace therefore depends on both rings being added in that order and
 * having the same size. The remaining helpers hide ribbon styles, set block flags and colors,
 * delete blocks, pick a temporary point, and list an action's accepted values.
 */
using System;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using vdControls;
using vdFigures = VectorDraw.Professional.vdFigures;

namespace ObroRel
{
    public static partial class exnExtensions
    {
		/// <summary>
		/// Default snap combines end, center and perpendicular modes; it is a public mutable
		/// static, so assigning it changes the mode for every caller.
		/// </summary>
		public static VectorDraw.Geometry.OsnapMode DefaultOsnapMode = VectorDraw.Geometry.OsnapMode.END | VectorDraw.Geometry.OsnapMode.CEN | VectorDraw.Geometry.OsnapMode.PER;
        public delegate void LayerVisibilitySet(vdLayer lr, bool hideLayer);
		public static exnExtensionSingleton singleton = new exnExtensionSingleton();

        #region Compare Entities

        private static string m_OpeningDwgError = "";
        /// <summary>
        /// Decimal tolerance of one billionth.
        /// </summary>
        private static readonly decimal EpsilonDecimal = 0.000000001m;
        /// <summary>
        /// Leaders match when their texts are equal ignoring case under the invariant culture and
        /// their grip points agree within the given accuracy.
        /// </summary>
        private static bool IsSame(this VectorDraw.Professional.vdFigures.vdLeader fig, VectorDraw.Professional.vdFigures.vdLeader fig2, int accuracy)
        {
            if (fig.LeaderMText != null && fig2.LeaderMText != null)
            {
                if (string.Compare(fig.LeaderMText.TextString, fig2.LeaderMText.TextString, System.StringComparison.InvariantCultureIgnoreCase) != 0)
                    return false;
            }
            else
            {
                // Reached when at least one text is null: exactly one null means no match, while
                // both null falls through to the grip comparison.
                if ((fig.LeaderMText == null && fig2.LeaderMText != null) || (fig.LeaderMText != null && fig2.LeaderMText == null))
                    return false;
            }
            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        /// <summary>
        /// The exact runtime types must match first; a null fig2 throws on GetType. The first
        /// listed type that fig is, or derives from, picks the overload, so the order of these
        /// checks matters for types that derive from another listed type. Types not listed here
        /// return false.
        /// </summary>
        public static bool FigIsSame(this vdFigure fig, vdFigure fig2, int accuracy)
        {
            if (fig2.GetType() != fig.GetType())
                return false;
            if (fig is VectorDraw.Professional.vdFigures.vdPoint) return IsSame(fig as VectorDraw.Professional.vdFigures.vdPoint, fig2 as VectorDraw.Professional.vdFigures.vdPoint, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdLine) return IsSame(fig as VectorDraw.Professional.vdFigures.vdLine, fig2 as VectorDraw.Professional.vdFigures.vdLine, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdArc) return IsSame(fig as VectorDraw.Professional.vdFigures.vdArc, fig2 as VectorDraw.Professional.vdFigures.vdArc, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdPolyline) return IsSame(fig as VectorDraw.Professional.vdFigures.vdPolyline, fig2 as VectorDraw.Professional.vdFigures.vdPolyline, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdImage) return IsSame(fig as VectorDraw.Professional.vdFigures.vdImage, fig2 as VectorDraw.Professional.vdFigures.vdImage, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdRect) return IsSame(fig as VectorDraw.Professional.vdFigures.vdRect, fig2 as VectorDraw.Professional.vdFigures.vdRect, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdCircle) return IsSame(fig as VectorDraw.Professional.vdFigures.vdCircle, fig2 as VectorDraw.Professional.vdFigures.vdCircle, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdEllipse) return IsSame(fig as VectorDraw.Professional.vdFigures.vdEllipse, fig2 as VectorDraw.Professional.vdFigures.vdEllipse, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdInsert) return IsSame(fig as VectorDraw.Professional.vdFigures.vdInsert, fig2 as VectorDraw.Professional.vdFigures.vdInsert, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdPolyhatch) return IsSame(fig as VectorDraw.Professional.vdFigures.vdPolyhatch, fig2 as VectorDraw.Professional.vdFigures.vdPolyhatch, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdDimension) return IsSame(fig as VectorDraw.Professional.vdFigures.vdDimension, fig2 as VectorDraw.Professional.vdFigures.vdDimension, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdText) return IsSame(fig as VectorDraw.Professional.vdFigures.vdText, fig2 as VectorDraw.Professional.vdFigures.vdText, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdMText) return IsSame(fig as VectorDraw.Professional.vdFigures.vdMText, fig2 as VectorDraw.Professional.vdFigures.vdMText, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vd3DFace) return IsSame(fig as VectorDraw.Professional.vdFigures.vd3DFace, fig2 as VectorDraw.Professional.vdFigures.vd3DFace, accuracy);
            if (fig is VectorDraw.Professional.vdFigures.vdLeader) return IsSame(fig as VectorDraw.Professional.vdFigures.vdLeader, fig2 as VectorDraw.Professional.vdFigures.vdLeader, accuracy);
            // Two polyfaces count as the same without any geometry comparison.
            if (fig is VectorDraw.Professional.vdFigures.vdPolyface) return true;
            return false;
        }
        #endregion

        #region helper polyfaces
        /// <summary>
        /// For a closed list the last point repeats the first and is skipped. Each point is added
        /// at xyLevelHeight plus its optional height, so vertexHeights needs at least as many
        /// entries as points used. A positive width also adds an offset point at 90 degrees left of
        /// the segment direction, but for open lists only at interior points.
        /// </summary>
        private static void AddVertexes(VectorDraw.Geometry.gPoints pts, vdFigures.vdPolyface pf, double[] vertexHeights, double width, bool isClosed, double xyLevelHeight )
        {
            for (int i = 0, j = pts.Count - (isClosed ? 1 : 0); i < j; i++)
            {
                pf.VertexList.Add(new VectorDraw.Geometry.gPoint(pts[i].x, pts[i].y, xyLevelHeight + (vertexHeights == null ? 0 : vertexHeights[i])));
                if (width > 0 && (isClosed || (i > 0 && i < j - 1)))
                {
                    // Uses the direction of the next segment, or of the previous segment for the
                    // last point.
                    double angle = i < pts.Count - 1 ? pts[i].GetAngle(pts[i + 1]) : pts[i - 1].GetAngle(pts[i]);
                    VectorDraw.Geometry.gPoint outerPoint = pts[i].Polar(angle + Math.PI / 2, width);
                    pf.VertexList.Add(new VectorDraw.Geometry.gPoint(outerPoint.x, outerPoint.y, xyLevelHeight + (vertexHeights == null ? 0 : vertexHeights[i])));
                }
            }
        }

        /// <summary>
        /// Vertex indices are 1-based: the base ring is 1..n and the raised ring is n+1..2n.
        /// Example with n=4 and a closed outline: faces (1,5,6,2), (2,6,7,3), (3,7,8,4), then the
        /// closing face (4,8,5,1).
        /// </summary>
        private static void AddFace(vdFigures.vdPolyface pf, int nodesNo, bool isClosed)
        {
            for (int i = 1; i < nodesNo; i++)
                pf.AddFaceItem(i, i + nodesNo, i + nodesNo + 1, i + 1, -1);
            if(isClosed)
                pf.AddFaceItem(nodesNo, 2 * nodesNo, nodesNo + 1, 1, -1);
        }

        /// <summary>
        /// Example: 5 points whose last equals the first give 4 nodes, 8 vertices and 4 faces,
        /// while 4 open points give 4 nodes, 8 vertices and 3 faces. pts must hold at least one
        /// point. The result is added to the active layout.
        /// </summary>
        public static vdFigures.vdPolyface AddPolyface(this vdDocument doc, vdLayer lr, VectorDraw.Geometry.gPoints pts, double[] vertexHeights, double xyLevelHeight)
        {
            VectorDraw.Professional.vdFigures.vdPolyface pf = new vdFigures.vdPolyface();            
            pf.SetUnRegisterDocument(doc);
            pf.setDocumentDefaults();
            pf.Layer = lr;
            bool isClosed = pts[0] == pts[pts.Count - 1];
            int nodesNo = isClosed ? pts.Count - 1 : pts.Count;
            // The first ring is flat at xyLevelHeight and the second is raised by vertexHeights.
            // Width 0 adds no offset points, so each ring holds exactly nodesNo vertices as
            // AddFace expects.
            AddVertexes(pts, pf, null, 0, isClosed, xyLevelHeight);
            AddVertexes(pts, pf, vertexHeights, 0, isClosed, xyLevelHeight);
            AddFace(pf, nodesNo, isClosed);
            doc.ActiveLayOut.Entities.AddItem(pf);
            return pf;
        }

        /// <summary>
        /// A bulge stored on vertex i describes the arc from i to i+1. After reversal, new segment
        /// i is old segment L-2-i, whose bulge sits in revBulges[i+1], and its sign flips because
        /// the direction is reversed. Example with three vertices and bulges b0,b1,b2: new vertex 0
        /// gets -b1, new vertex 1 gets -b0, and the last vertex gets none.
        /// </summary>
        public static void ReversePolylineVertexes(this vdFigures.vdPolyline pl)
        {
            var revPoints = new VectorDraw.Geometry.gPoint[pl.VertexList.Count];
            var revBulges = new double[pl.VertexList.Count];
            for (int i = 0; i < revPoints.Length; i++)
            {
                revPoints[revPoints.Length - 1 - i] = new VectorDraw.Geometry.gPoint(pl.VertexList[i]);
                revBulges[revPoints.Length - 1 - i] = pl.VertexList[i].Bulge;
            }
            for (int i = 0; i < revPoints.Length; i++)
            {
                pl.VertexList[i] = new VectorDraw.Geometry.Vertex(new VectorDraw.Geometry.gPoint(revPoints[i]));
                // Near-zero bulges are not assigned, leaving the fresh vertex's default.
                if(i < revPoints.Length - 1 && !IsZero(revBulges[i + 1], EpsilonDouble))
                    pl.VertexList[i].Bulge = -revBulges[i + 1];
            }
            pl.Update();
        }
        #endregion

        #region Other helpers
        /// <summary>
        /// Hides styles from ribbons that are not needed... Like new layouts etc.
        /// </summary>
        /// <param name="vfc">vdFramedControl</param>
        /// <param name="hideAlways">If true will not care about the parameter DevMode</param>
		public static void HideStyles(this vdFramedControl vfc, bool hideAlways = false)
		{
			// Hides the styles only outside dev mode, unless hideAlways forces it.
			if (!ILVSLib.ilLIB.DevMode || hideAlways)
			{
				vfc.SetLayoutStyle(vdFramedControl.LayoutStyle.Draw, false);
				vfc.SetLayoutStyle(vdFramedControl.LayoutStyle.Text, false);
				vfc.SetLayoutStyle(vdFramedControl.LayoutStyle.Modify, false);
				vfc.SetLayoutStyle(vdFramedControl.LayoutStyle.View, false);                
				vfc.SetLayoutStyle(vdFramedControl.LayoutStyle.LayoutView, false);
            }
		}

        /// <summary>
        /// Sets the keep color flag on all block entities that do not have it yet.
        /// </summary>
        public static void SetKeepColor(this vdBlock blk)
        {
            // Update runs only if at least one flag was added; a null or empty flag counts as not
            // set.
            bool updatefigures = false;
            foreach (vdFigure fig in blk.Entities)
                if (string.IsNullOrEmpty(fig.GetXPropStr(KeepColorFlag)))
                {
                    fig.SetXProp(KeepColorFlag, "1");
                    updatefigures = true;
                }
            if (updatefigures)
                blk.Update();
        }

        /// <summary>
        /// mark figures colortype to ByBlock
        /// </summary>
        /// <param name="blk">vdBlock to change colors</param>
        public static void SetBlock4MarkEntitiesColor(this vdBlock blk)
        {
            if (blk == null)
                return;
            string flag = blk.XPropValStr(IsBlock4Mark);
            // Only the exact string "1" recolors the block's entities.
            if (flag == "1")
            {
                foreach (vdFigure fg in blk.Entities)
                    fg.PenColor.ColorFlag = VectorDraw.Professional.vdObjects.vdColor.ColorType.ByBlock;
                blk.Update();
            }
        }

        public static bool DeleteBlock(this vdBlock blk, bool clearItems = true)
        {
            // Any exception while deleting or clearing erased items is swallowed and reported as
            // false.
            try
            {
                blk.Deleted = true;
                // Calls the document's ClearEraseItems, not something scoped to this block.
                if (clearItems)
                    blk.Document.ClearEraseItems();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets temporary point and deletes it off screen.
        /// </summary>
        /// <param name="doc">VectorDraw document</param>
        /// <param name="toolTip">Optional temporary tooltip</param>
		public static VectorDraw.Geometry.gPoint GetTempPoint(this vdDocument doc, string toolTip = null)
        {
            // After a successful USER point command, the new point is taken to be the last entity
            // of the active layout. It is invalidated, marked deleted, and only its insertion
            // point is returned. A failed or cancelled command returns null.
            try
            {
                if (!string.IsNullOrEmpty(toolTip)) doc.ToolTipText = toolTip;
                if (doc.CommandAction.CmdPoint("USER"))
                {
                    vdFigures.vdPoint pnt = (vdFigures.vdPoint)doc.ActiveLayOut.Entities[doc.ActiveLayOut.Entities.Count - 1];
                    pnt.Invalidate();
                    pnt.Deleted = true;
                    pnt.UpdateEx();
                    return pnt.InsertionPoint;
                }
            }
            finally
            {
                // The tooltip is reset only when one was set, even if the command throws.
                if (!string.IsNullOrEmpty(toolTip)) doc.ToolTipText = "";
            }
            return null;
        }

        /// <summary>
        /// Creates string separated by ; for all accepted values of this action.
        /// </summary>
        public static string GetAcceptedActions(this VectorDraw.Actions.BaseAction action)
        {
            // Builds a list from the second semicolon-separated field of each accepted value and
            // skips entries with fewer than two fields. Example: "Yes;Y" and "No;N" give ";Y;N;".
            // The leading and trailing separators let a value be matched as ";Y;". A null action
            // or no usable entries gives an empty string.
            if (action == null) return "";
            string temp = ";";
            var arr = action.GetAcceptedStringValues();
            if (arr != null)
                foreach (string str in arr)
                {
                    string[] vals = str.Split(';');
                    if (vals.Length < 2) //Should not happen but lets stay safe
                        continue;
                    temp += vals[1] + ";";
                }
            if (temp == ";") temp = "";
            return temp;
        }
        #endregion
    }
}
