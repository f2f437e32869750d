/*
 * Builds preview blocks for rebar element shapes in VectorDraw documents. GetRebarElmntFigBlock
 * finds or receives the element figure and turns it into a working polyline. It swaps in the
 * library shape's polyline when vertex counts match, then rotates it and scales it into a target
 * box. It labels each side with its length and wraps everything into a named block tagged with a
 * "BlockRect" size. Intermediate entities are added to the drawing's active layout or model, moved
 * into blocks, and removed with Delete plus ClearEraseItems, so the order of these steps matters.
 * Further helpers load library shape blocks from stored document bytes, normalize them to the
 * origin, and rewrite parameter texts and side lengths inside a block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;

using ILVSLib;
using ILStandardLIB;
using VectorDraw.Geometry;
using VectorDraw.Serialize;
using VectorDraw.Professional.Controls;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Actions;

using ObroRel.Utilities;
using ObroRel.Measurements.Common;
using ObroRel.Utilities.FigureRelations;
using static ObroRel.Utilities.exnServices;
using AppSettings = ILVSLib.ilAppSettings.AppSettings;

namespace ObroRel
{
    public static class REShapeUtils
    {
        /// <summary>
        /// Looks up the layer whose "MSRMNTGID" xprop equals msrmntId and scans the objects that
        /// reference it. It returns the first figure whose "MREFigType" equals "1"
        /// (case-insensitive) and whose "MREId" matches exactly, or null when none does.
        /// </summary>
        public static vdFigure GetRebarElmntFig(vdDocument doc, string msrmntId, string mreId)
        {
            vdLayer lr = doc.GetLayerOnXProp("MSRMNTGID", msrmntId);
            vdEntities ents = lr.GetReferenceObjects();
            if (ents == null || ents.Count == 0) return null;
            foreach(vdFigure fig in ents)
            {
                if (string.Compare(fig.GetXPropStr("MREFigType"), 1.ToString(), true) != 0) continue;
                if (fig.GetXPropStr("MREId") != mreId) continue;
                return fig;
            }
            return null;
        }
        /// <summary>
        /// Resolves the library block by name, trying libShapeId before tblLibShapeId. If neither
        /// block exists, it queries the library Shapes table in the same order and builds a block
        /// only when exactly one row matches. The result is a temporary insert at the origin in
        /// model space; the caller owns it and must delete it, as GetRebarElmntFigBlock does.
        /// </summary>
        private static vdInsert GetLibShape(vdDocument drawingDoc, Guid libShapeId, Guid tblLibShapeId)
        {
            vdBlock blk = drawingDoc.Blocks.FindName(LibShape.LibShpLeading + libShapeId.ToString());
            if (blk == null) blk = drawingDoc.Blocks.FindName(LibShape.LibShpLeading + tblLibShapeId.ToString());
            if (blk == null)
            {
                Guid tmp = libShapeId;
                var drs = ExnAppServices.Lib.Shapes.Select(string.Format("ShpId = '{0}'", tmp));
                if (drs.Length == 0)
                {
                    tmp = tblLibShapeId;
                    drs = ExnAppServices.Lib.Shapes.Select(string.Format("ShpId = '{0}'", tmp));
                }
                if (drs.Length == 1) blk = GetLibShapeBlock(drawingDoc, null, LibShape.LibShpLeading + drs[0]["ShpId"].ToString(), drs[0], false);
            }
            if (blk == null) return null;
            vdInsert insr = new vdInsert();
            insr.SetUnRegisterDocument(drawingDoc);
            insr.setDocumentDefaults();
            insr.Block = blk;
            insr.InsertionPoint = new gPoint(0, 0, 0);
            drawingDoc.Model.Entities.AddItem(insr);
            return insr; 
        }
        /// <summary>
        /// Returns the finished vdBlock when returnBlock is true, otherwise an insert of it added
        /// to the drawing. Null is returned when fig is null or no polyline can be obtained.
        /// </summary>
        public static object GetRebarElmntFigBlock(ProjectDomain proj, Guid mreId, vdFigure fig, 
            Guid libShapeId, Guid tblLibShapeId, string shpBlockName, int rotation, vdLayer lr, bool returnBlock, double dimHeight, bool showDomensions,
            bool useColors, Color shapeColor, Color dimColor, Box bx)
        {
            if (fig == null) return null;
            vdDocument drawingDoc = fig.Document;
            vdPolyline pl = null;
            // An insert is exploded into a standalone polyline copy. Any other figure is cloned,
            // and the clone keeps only its "SideLengths" xprop; it is added to the active layout
            // so the later rotate and move commands can act on it.
            if (fig is vdInsert) pl = GetPolylineFromBlock(fig as vdInsert);
            else
            {
                pl = fig.Clone(drawingDoc) as vdPolyline;
                pl.LineWeight = VdConstLineWeight.LW_15;
                string strSideLengths = pl.GetXPropStr("SideLengths");
                pl.XProperties.RemoveAll();
                pl.SetXProp("SideLengths", strSideLengths);
                drawingDoc.ActiveLayOut.Entities.Add(pl);
            }
            if (pl == null) return null;
            // Lengths are taken before any library swap, so they come from the element itself: its
            // "SideLengths" list, or measured lengths rounded to the sheet's decimals. This call
            // may also reverse or open pl.
            double[] sideLengths = GetSegmentLengths(pl, drawingDoc.DrawingPropsOfSheet(proj).DecimalsNo);
            #region For lib based shapes, the resulting shape must be the lib shape
            vdInsert libIns = GetLibShape(drawingDoc, libShapeId, tblLibShapeId);
            if (libIns != null)
            {
                vdPolyline libPl = GetPolylineFromBlock(libIns);
                if (libPl != null)
                {
	                // The library polyline replaces the element's only when vertex counts match.
	                // Each length is then multiplied by that side's 0/1 parameter flag, so
	                // unflagged sides become 0 and get no label. Example: {1.2, 0.5, 1.2} with
	                // flags {1, 0, 1} gives {1.2, 0, 1.2}.
	                if (pl.VertexList.Count == libPl.VertexList.Count)
	                {
	                    pl.Delete();
	                    pl = libPl;
	                    int[] sidesWithParameters = GetSidesWithParameters(libIns.Block);
	                    for (int i = 0; i < sidesWithParameters.Length; i++)
	                    sideLengths[i] *= sidesWithParameters[i];
	                }
	                else libPl.Delete();
                }
                // The temporary library insert is removed whether or not its polyline was used,
                // and the erase list is purged.
                libIns.Delete();
                drawingDoc.ClearEraseItems();
            }
            #endregion
            // Rotation is in degrees, converted to radians with its sign negated, and applied
            // about the bounding box centre.
            if (rotation != 0)
                drawingDoc.CommandAction.CmdRotate(pl, pl.BoundingBox.MidPoint, -Globals.DegreesToRadians(rotation));
            // FitFigureInBox returns a new exploded entity; the previous pl reference is no longer
            // in the layout.
            pl = FitFigureInBox(pl, bx) as vdPolyline;
            if (useColors)
            {
                pl.PenColor = new vdColor(shapeColor);
                pl.Update();
            }
            if (lr != null) pl.Layer = lr;
            // An unregistered collection gathers the polyline and, later, its dimension texts so
            // they can be moved into one block.
            vdEntities ents = new vdEntities();
            ents.SetUnRegisterDocument(pl.Document);
            ents.AddItem(pl);
            if (showDomensions) DrawFigureDimensions(ents, proj, mreId, pl, sideLengths, dimHeight, useColors, dimColor);
            #region GET BOUNDINGBOX
            // AddBlock moves every collected entity out of the active layout into the named block.
            vdBlock blk = AddBlock(shpBlockName, ents);
            double xLength = 0, yLength = 0;
            // With defaults of 3.2 x 0.72 and entities measuring 3.0 x 0.8, the height reaches the
            // default, so BlockRect gets W=3.0 and H=0.8.
            GetRectDimensions(ents.GetBoundingBox(true, true), ref xLength, ref yLength);
            blk.SetXProp("BlockRect", ilLIB.Num2Calc(string.Format("W={0};H={1};ScaleAdjustment={2}", xLength, yLength, 0.9)));
            #endregion
            if (returnBlock) return blk;
            vdInsert insert = drawingDoc.AddInsert(shpBlockName, null);
            return insert;
        }
        /// <summary>
        /// Moves the figure so its bounding box's bottom-left corner is at the origin and wraps it
        /// in a temporary "temp" block and insert. It scales that insert uniformly to fit the
        /// target size, then explodes it to get the scaled copy. The layer is unfrozen for the work
        /// and refrozen in the finally block, even on failure.
        /// </summary>
        private static vdFigure FitFigureInBox(vdFigure fig, Box bx)
        {
            vdDocument drawingDoc = fig.Document;
            vdLayer lr = fig.Layer;
            bool isFrozen = lr.IsFrozen();
            try
            {
                #region Step 0) Unfreeze the layer
                if (isFrozen) lr.SetFrozen(false, false, false);
                #endregion
                #region Step 1) Translate Figure
                double xLength = 0, yLength = 0;
                // With no box, the target is 95% of the default rectangle from GetRectDimensions.
                if (bx == null)
                {
                    GetRectDimensions(null, ref xLength, ref yLength);
                    xLength *= 0.95;
                    yLength *= 0.95;
                }
                else
                {
                    xLength = bx.Width;
                    yLength = bx.Height;
                }
                drawingDoc.CommandAction.CmdMove(fig,
                    new gPoint(fig.BoundingBox.Left, fig.BoundingBox.Bottom, 0), 
                    new gPoint(0, 0, 0));
                vdBlock blk = drawingDoc.Blocks.Add("temp");
                drawingDoc.ActiveLayOut.Entities.RemoveItem(fig);
                blk.Entities.AddItem(fig);
                blk.Origin = new gPoint(0, 0, 0);
                blk.Update();
                vdInsert ins = new vdInsert();
                ins.SetUnRegisterDocument(drawingDoc);
                ins.setDocumentDefaults();
                ins.Block = blk;
                ins.InsertionPoint = new gPoint(0, 0, 0);
                drawingDoc.Model.Entities.AddItem(ins);
                Box boundingBox = new Box(new gPoint(0,0), new gPoint(ins.BoundingBox.Width, ins.BoundingBox.Height));
                // An all-zero bounding box would yield a zero ratio and an infinite scale, so
                // scaling is skipped for degenerate figures.
                if (!(boundingBox.Left.IsZero() && boundingBox.Bottom.IsZero() && boundingBox.Right.IsZero() && boundingBox.Top.IsZero()))
                {
                    // Dividing by the larger ratio makes both sides fit. Example: a 6 x 1 figure
                    // against a 3.04 x 0.684 target gives ratios 1.97 and 1.46, so the scale is
                    // about 0.507 and the result is about 3.04 x 0.51.
                    double widthScale = boundingBox.Width / xLength;
                    double heightScale = boundingBox.Height / yLength;
                    ins.Xscale = 1 / Math.Max(widthScale, heightScale);
                    ins.Yscale = ins.Xscale;
                    ins.Update();
                }
                // The block holds only the moved figure, so the first exploded entity is its
                // scaled copy.
                vdEntities ents = ins.Explode();
                fig = ents[0];
                fig.setDocumentDefaults();
                drawingDoc.ActiveLayOut.Entities.AddItem(fig);
                ins.Delete();
                drawingDoc.Blocks.RemoveItem(blk);
                drawingDoc.ClearEraseItems();
                #endregion
            }
            finally
            {
                #region Step 0) Restore frozen setting of the layer
                if (isFrozen) lr.SetFrozen(true, true, false);
                #endregion
            }
            return fig;
        }
        /// <summary>
        /// Creates a block with its origin at zero and moves each entity from the active layout
        /// into it.
        /// </summary>
        private static vdBlock AddBlock(string blkName, vdEntities ents)
        {
            vdDocument drawingDoc = ents.Document;
            vdBlock blk = drawingDoc.Blocks.Add(blkName);
            blk.Origin = new gPoint(0, 0, 0);
            foreach (vdFigure fig in ents)
            {
                drawingDoc.ActiveLayOut.Entities.RemoveItem(fig);
                blk.Entities.Add(fig);
            }
            blk.Update();
            return blk;
        }
        /// <summary>
        /// Starts from the app settings, replacing a zero width or height with 3.2 or 0.72. If a
        /// box is given and either of its sides reaches the default, both outputs take the box's
        /// size; a smaller box leaves the defaults in place.
        /// </summary>
        private static void GetRectDimensions(Box bx, ref double w, ref double h)
        {
            w = AppSettings.ShapeWidth;
            w = w.IsZero() ? 3.2 : w;
            h = AppSettings.ShapeHeight;
            h = h.IsZero() ? 0.72 : h;
            if (bx != null)
            if (bx.Width >= w || bx.Height >= h)
            {
                w = bx.Width;
                h = bx.Height;
            }
        }
        /// <summary>
        /// First removes earlier texts tied to pl (the polyline itself is kept). It then adds one
        /// centred, bottom-justified text at the midpoint of each segment whose length is non-zero.
        /// sideLengths needs at least VertexList.Count - 1 entries. Modify events stay frozen until
        /// the finally block pops them.
        /// </summary>
        public static void DrawFigureDimensions(vdEntities ents, ProjectDomain proj, Guid mreId,
            vdPolyline pl, double[] sideLengths, double dimHeight, bool useColor, Color dimColor)
        {
            if (ents == null)
            {
                ents = new vdEntities();
                ents.SetUnRegisterDocument(pl.Document);
                ents.AddItem(pl);
            }
            ClearFigure(pl, false);
            try
            {
                pl.Document.FreezeModifyEvents.Push(true);
                // A zero dimHeight means the setting, which is in metres, is converted to drawing
                // units and rounded to 6 decimals. Example: 0.05 m in a millimetre drawing gives
                // 50.
                double height = dimHeight.IsZero() ? Math.Round(AppSettings.RebarElmntDimTextHeight * UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "m", pl.Document.DrngUnit(proj)), 6) : dimHeight;
                double drwngToM = UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, pl.Document.DrngUnit(proj), "m");
                Matrix workingMatrix = pl.ECSMatrix.GetInvertion();
                for (int i = 0; i < pl.VertexList.Count - 1; i++)
                {
                    Vertex v1 = pl.VertexList[i];
                    Vertex v2 = pl.VertexList[i + 1];
                    double sideLength = sideLengths[i];
                    if (!sideLength.IsZero())
                    {
                        gPoint mid = null;
                        // Puts the segment midpoint in mid and returns the text angle, taking the
                        // polyline's winding and the inverted ECS matrix into account.
                        double rotation = v1.GetMidPosition(v2, out mid, true, pl.IsClockwise(), workingMatrix);
                        vdText text = new vdText();
                        text.SetUnRegisterDocument(pl.Document);
                        text.setDocumentDefaults();
                        text.Layer = pl.Layer;
                        text.HorJustify = VdConstHorJust.VdTextHorCenter;
                        text.VerJustify = VdConstVerJust.VdTextVerBottom;
                        text.Rotation = rotation;
                        if (useColor)
                            text.PenColor = new vdColor(dimColor);
                        text.InsertionPoint = new gPoint(mid);
                        text.TextString = sideLength.ToString().Num2View();
                        text.Height = height;
                        // Segments shorter than 0.3 m in real length get 65% text height. Example:
                        // height 50 on a 0.2 m side gives 32.5.
                        if (((gPoint)v1).Distance2D(v2) * drwngToM < 0.3) text.Height = Math.Round(height * 65 / 100, 6);
                        // The MREId and MainFigId tags are what ClearFigure matches on to delete
                        // these texts on the next redraw.
                        text.SetXProp("MREId", mreId);
                        MsrmntXProps.SetMsrmntXProp(text, MsrmntXPropsEnum.MainFigId, pl.LrFigId(), null);
                        pl.Document.ActiveLayOut.Entities.Add(text);
                        text.UpdateEx();
                        ents.AddItem(text);
                    }
                }
            }
            finally
            {
                pl.Document.FreezeModifyEvents.Pop();
            }
        }
        /// <summary>
        /// Copies the insert and its block into a fresh standalone document by merging a selection
        /// while undo and actions are disabled. It recolours that document to gray, then deletes
        /// the insert and its block from the source document. It returns the first active-layout
        /// entity of the new document as an insert.
        /// </summary>
        public static vdInsert MoveToDoc(vdInsert ins)
        {
            vdDocument doc = new vdDocumentComponent().Document;
            doc.UndoHistory.PushEnable(false);
            doc.ClearAll();
            doc.FreezeActions = true;

            vdSelection sel = new vdSelection("temp");
            sel.SetUnRegisterDocument(doc);
            sel.Add(ins);
            doc.MergeSelection(sel);
            doc.EnsureDefaults();
            doc.FreezeActions = false;
            doc.UndoHistory.PopEnable();
            doc.AllEntitiesToGray(Color.Black, Color.White, true, (List<vdLayer>)null);
            vdDocument oldDoc = ins.Document;
            vdBlock oldBlock = ins.Block;
            ins.Delete();
            oldBlock.Delete();
            oldDoc.ClearEraseItems();
            return doc.ActiveLayOut.Entities[0] as vdInsert;
        }
        /// <summary>
        /// Reuses a block of that name unless isInstanceShape is true, in which case a new one is
        /// always built. When building, the library document is loaded from the row's "ShpFigure"
        /// bytes if none is passed in. Its entities are shifted in place so the bounding box's
        /// bottom-left sits at the origin, and are then copied into the block.
        /// </summary>
        public static vdBlock GetLibShapeBlock(vdDocument drawingDoc, vdDocument libShpDoc, string libShpCode, DataRow dr, bool isInstanceShape)
        {
            #region 1. Get Figure from Library
            string blockName = libShpCode;
            vdBlock blk = isInstanceShape ? null : drawingDoc.Blocks.FindName(blockName);
            if (blk == null)
            {
                if (libShpDoc == null)
                {
                    MemoryStream ms = new MemoryStream((byte[])dr["ShpFigure"]); ms.Position = 0;
                    libShpDoc = new vdDocumentComponent().Document;
                    libShpDoc.LoadFromMemory(ms, true);
                }
                Box bx = libShpDoc.ActiveLayOut.Entities.GetBoundingBox(false, true);
                gPoint offset = new gPoint(bx.Left, bx.Bottom, 0);
                Matrix mt = new Matrix();
                mt.TranslateMatrix(- offset.x, - offset.y, - offset.z);
                libShpDoc.ActiveLayOut.Entities.Transformby(mt);
                blk = drawingDoc.Blocks.AddFromDocument(blockName, libShpDoc, true);
                blk.Origin = new gPoint(0, 0, 0);
                // Copying the relationships xprop lets GetSidesWithParameters and
                // UpdateSideLengths find the parameter texts inside the block.
                if (libShpDoc.GetXPropStr(DocRelationships.XpropDocRelationships) != "")
                    blk.SetXProp(DocRelationships.XpropDocRelationships, libShpDoc.GetXPropStr(DocRelationships.XpropDocRelationships));
                // For instance shapes, only the first vdRect found is removed from the block.
                if (isInstanceShape)
                {
                    foreach(vdFigure figr in blk.Entities)
                    {
                        if (figr is vdRect)
                        {
                            figr.Delete();
                            break;
                        }
                    }
                }
                blk.Update();
            }
            #endregion
            return blk;
        }
        /// <summary>
        /// True when the first vertex's x is at most the last vertex's x, so equal x counts as left
        /// to right.
        /// </summary>
        private static bool IsLeft2Right(vdPolyline pl)
        {
            return ((gPoint)pl.VertexList[0]).x <= ((gPoint)pl.VertexList[pl.VertexList.Count - 1]).x;
        }
        /// <summary>
        /// Clones the insert at scale 1 so the exploded geometry is unscaled. It takes the first
        /// polyline only, orients it left to right, and adds it alone to the active layout. It
        /// returns null when the block holds no polyline.
        /// </summary>
        public static vdPolyline GetPolylineFromBlock(vdInsert sourceIns)
        {
            if (sourceIns == null) return null;
            vdInsert ins = sourceIns.Clone(sourceIns.Document) as vdInsert;
            ins.Xscale = 1;
            ins.Yscale = 1;
            vdEntities ents = ins.Explode();
            vdPolyline pl = null;
            foreach(vdFigure figr in ents)
            {
                if (figr is vdPolyline)
                {
                    pl = figr as vdPolyline;
                    if (!IsLeft2Right(pl)) pl.ReversePolylineVertexes();
                    sourceIns.Document.ActiveLayOut.Entities.Add(figr);
                    break;
                }
            }
            return pl;
        }
        /// <summary>
        /// Orients pl left to right and opens it if closed, so the side count is the vertex count
        /// minus one. A "SideLengths" list is read in order, separated by semicolons: missing
        /// entries stay 0 and extras are ignored. For example, "1.2;0.5" on a 4-vertex polyline
        /// gives {1.2, 0.5, 0}. Without that xprop, each side is measured and rounded to
        /// decimalsNo.
        /// </summary>
        public static double[] GetSegmentLengths(vdPolyline pl, int decimalsNo)
        {
            if (pl == null) return null;
            if (!IsLeft2Right(pl)) pl.ReversePolylineVertexes();
            int noOfSides = GetNoOfSides(pl);
            if (noOfSides == 0) return null;
            double[] sidesParameters = new double[noOfSides];
            string strParams = pl.GetXPropStr("SideLengths");
            if (!string.IsNullOrEmpty(strParams))
            {
                int cnt = 0;
                while (strParams != "" && cnt < sidesParameters.Length)
                {
                    sidesParameters[cnt] = ilLIB.s2d(ilStandardLIB.StrUpToToken(ref strParams, ";"));
                    cnt++;
                }
            }
            else
            {
                for (int i = 0; i < pl.VertexList.Count - 1; i++)
                    sidesParameters[i] = Math.Round(pl.SideLength(pl.VertexList[i], pl.VertexList[i + 1]), decimalsNo);
            }
            return sidesParameters;
        }
        /// <summary>
        /// A closed polyline is converted to open as a side effect, so the closing segment is never
        /// counted.
        /// </summary>
        private static int GetNoOfSides(vdPolyline pl)
        {
            if (pl == null) return 0;
            if (pl.Flag == VdConstPlineFlag.PlFlagCLOSE)
            {
                pl.Flag = VdConstPlineFlag.PlFlagOPEN;
                pl.UpdateEx();
            }
           return pl.VertexList.Count - 1;
        }
        /// <summary>
        /// Works on the first polyline in the block and returns null if there is none. For each
        /// related text, the point on the polyline closest to the text's insertion point marks with
        /// 1 every segment it lies on. A closest point at a shared vertex can therefore flag both
        /// neighbouring sides.
        /// </summary>
        public static int[] GetSidesWithParameters(vdBlock blk)
        {
            int[] sidesWithParameters = null;
            DocRelationships drs = DocRelationships.Load(blk);
            foreach(vdFigure figr in blk.Entities)
            {
                if (figr is vdPolyline)
                {
                    vdPolyline pl = figr as vdPolyline;
                    sidesWithParameters = new int[GetNoOfSides(figr as vdPolyline)];
                    FigRelationships frs = drs.FigRelationships(figr.alcId());
                    if (frs != null)
                    {
                        foreach (FigRelationship fr in frs.FigRels)
                        {
                            vdText txt = blk.GetFigureByAlcId(fr.FigHandleId) as vdText;
                            if (txt != null)
                            {
                                gPoint pt = pl.getClosestPointTo(txt.InsertionPoint);
                                for (int i = 0; i < pl.VertexList.Count - 1; ++i)
                                {
                                    vdCurve segment = pl.GetFigureAtSegmentIndex(i);
                                    if (segment != null)
                                        if (segment.PointOnCurve(pt, false)) sidesWithParameters[i] = 1;
                                }
                            }
                        }
                    }
                    break;
                }
            }
            return sidesWithParameters;
        }
        /// <summary>
        /// Marks every figure on the layer that carries a non-empty MainFigHandleId xprop as
        /// deleted, then purges them all in one ClearEraseItems call.
        /// </summary>
        public static void ClearFigsV0(vdLayer lr)
        {
            if (lr == null) return;
            vdEntities ents = lr.GetReferenceObjects();
            foreach (vdFigure figr in ents)
                if (!string.IsNullOrEmpty(MsrmntXProps.GetMsrmntXPropStr(figr, MsrmntXPropsEnum.MainFigHandleId, null))) figr.Deleted = true;
            lr.Document.ClearEraseItems();
        }
        /// <summary>
        /// Deletes other live figures on the layer whose MainFigId matches figr's id, compared
        /// case-insensitively; these are the texts that DrawFigureDimensions tags. With delFigure
        /// it also deletes figr and, for an insert, its block. The document is flagged modified and
        /// purged only when something was deleted.
        /// </summary>
        public static void ClearFigure(vdFigure figr, bool delFigure = true)
        {
            if (figr != null)
            {
                ClearFigsV0(figr.Layer);
                string id = figr.LrFigId().ToString();
                bool ret = false;
                vdEntities ents = figr.Layer.GetReferenceObjects();
                foreach (vdFigure fig in ents)
                    if (!fig.Deleted && fig != figr && string.Compare(MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.MainFigId, null), id, true) == 0)
                    {
                        ret = true;
                        fig.Delete();
                    }
                if (delFigure)
                {
                    ret = true;
                    figr.Delete();
                    if (figr is vdInsert) (figr as vdInsert).Block.Delete();
                }
                if (ret)
                {
                    figr.Document.IsModified(true);
                    figr.Document.ClearEraseItems();
                }
            }
        }
        /// <summary>
        /// For each polyline in the block that has relationships, each related text whose
        /// "ShapeParam" matches a parameter name sets the side at the relationship's vertex index
        /// to that value. The text shows the value, or stays empty when "ShapeParamHidden" is "1".
        /// An index outside the side array changes nothing.
        /// </summary>
        public static void UpdateSideLengths(vdBlock blk, List<ilNameValue> prms, bool adjustSides)
        {
            DocRelationships drs = DocRelationships.Load(blk);
            foreach (vdFigure figr in blk.Entities)
                if (figr is vdPolyline)
                {
                    FigRelationships frs = drs.FigRelationships(figr.alcId());
                    if (frs != null)
                    {
                        vdPolyline pl = figr as vdPolyline;
                        double[] sdLengths = pl.GetSideLengths();
                        foreach (FigRelationship fr in frs.FigRels)
                        {
                            vdText txt = blk.GetFigureByAlcId(fr.FigHandleId) as vdText;
                            if (txt != null)
                            {
                                string param = txt.GetXPropStr("ShapeParam");
                                foreach (ilNameValue prm in prms)
                                    if (param == prm.Name)
                                    {
                                        for (int i = 0; i < sdLengths.Length; i++)
                                            if (fr.PolylineVertexNo == i)
                                            {
                                                sdLengths[i] = prm.Value;
                                                txt.TextString = txt.GetXPropStr("ShapeParamHidden") == "1" ? "" : prm.Value.ToString().Num2View();
                                                break;
                                            }
                                    }
                                // A relationship marked not visible blanks its text even after a
                                // parameter was written to it.
                                if (!fr.IsVisible) txt.TextString = "";
                            }
                        }
                        // New lengths are applied before dependants are moved, so related figures
                        // follow the reshaped polyline.
                        pl.SetSideLengths(sdLengths);
                        frs.MoveDependants(blk, figr);
                    }
                }
            // Resized sides can shift the geometry, so the block's contents are translated back
            // until their bottom-left corner is at the origin, as GetLibShapeBlock also does.
            Box bx = blk.Entities.GetBoundingBox(false, true);
            gPoint offset = new gPoint(bx.Left, bx.Bottom, 0);
            Matrix mt = new Matrix();
            mt.TranslateMatrix(-offset.x, -offset.y, -offset.z);
            blk.Entities.Transformby(mt);
            blk.Update();
        }
    }
}
