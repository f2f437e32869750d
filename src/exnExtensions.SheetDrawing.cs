/*
 * Extension methods on vdDocument for sheets whose drawing sits in a block insert marked by an
 * extended property (see MainDrawing), which most helpers use to reach the drawing, its image, its
 * layers or its per-sheet DrawingProperties. Layer helpers gather, freeze or thaw layers across
 * the sheet, its main drawing document and loaded xref documents by recursion, using layer names
 * wrapped in semicolons. DrawingGID reads the drawing id from the main block so
 * DrawingPropsOfSheet can fetch unit, decimals, scale and origin settings from the project, and
 * the scale, origin, unit and formatting helpers build on those properties.
 */
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.ActionJobs;
using VectorDraw.WinMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Constants;
using System.Drawing;
using VectorDraw.Actions;
using ILStandardLIB;
using static ObroRel.Utilities.exnServices;
using VectorDraw.Render;
using PdfToVector;
using VectorDraw.Serialize;

using ILVSLib;
using Activatar;
using ObroRel.Utilities;

using VectorDraw.Professional;
using Extensions;
using System.ServiceModel;
using Newtonsoft.Json;
using VectorDraw.Actions.ActionJob;
using exnGenerateXLS;
using System.Drawing.Imaging;
using VectorDraw.Professional.Interfaces;
using exiCommon;
using System.ServiceModel.Description;
using Newtonsoft.Json.Linq;

using exnMixpInterface;
using exnMixpServicesInterface;
using exnMixpServicesHost;
using exnIOUtils4Host;
using exnMmgmtSpaceInterface;
using exnMmgmtSpaceHost;

using exnCommonServices;
using exnCommonContracts;

using exnScalesInterface;
using exnScalesHost;
using vdOverlayWindow;
using ILImagingLIB;

namespace ObroRel {
	public static partial class exnExtensions {

        /// <summary>
        /// Builds a string in which every unfrozen layer name is wrapped as ;name;, so callers can
        /// test membership with IndexOf(";x;"); layers A and B give ";A;;B;". blocksDone carries
        /// the upper-cased names of xref blocks already visited across the whole recursion, so each
        /// xref is scanned once even when nested xrefs refer to it again.
        /// </summary>
        public static string GetVisibleLayers(this vdDocument doc, ref string blocksDone) {
            // A null document adds nothing, which also ends the recursion for an xref that has no
            // loaded document.
            if (doc == null) return "";
            string s = "";
            foreach (vdLayer lr in doc.Layers) if (!lr.IsFrozen()) s += ";" + lr.Name + ";";
            foreach (vdBlock blk in doc.Blocks) {
                // Only xref blocks with a loaded document are followed; block names are compared
                // upper-cased, while layer names keep their case.
                if (blk.IsXref && blocksDone.IndexOf(";" + blk.Name.ToUpper() + ";") < 0 && blk.ToDocument() != null) {
                    blocksDone += ";" + blk.Name.ToUpper() + ";";
                    s += GetVisibleLayers(blk.ToDocument(), ref blocksDone);
                }
            }
            return s;
        }

        /// <summary>
        /// Vector drawings have the main drawing document recoloured to grey shades and get a white
        /// background; raster drawings have their image thresholded at 210 and swapped in as a
        /// bitmap. Both branches dereference the main drawing insert, so the sheet must have one.
        /// </summary>
        public static void SetToBW(this vdDocument doc) {
            if (doc.DrngOfSheetIsVector()) {
                if (doc.MainDrawing().Block.ToDocument() != null) AllEntitiesToGray(doc.MainDrawing().Block.ToDocument(), Color.Gray, Color.LightGray, false, null);
                doc.Palette.Background = Color.White;
            } else {
                // Reached only when GetImageDrawing found a single image entity in the main block,
                // so the image being filtered is that entity's image.
                Bitmap bmp = ImagingFuncs.ThresholdFilter((Bitmap)doc.GetImageDrawing().ImageDefinition.Image.Image, 210, true);
                ReplaceImage(doc.MainDrawing().Block.ToDocument(), bmp, ImageFormat.Bmp);
            }
        }

        public static bool ViewIs3D(this vdDocument doc) {
            // Any view direction other than straight down the Z axis, (0,0,1), counts as 3D.
            return doc.ActiveLayOut.ViewDir != new gPoint(new Vector(0, 0, 1));
        }

        public static void ViewTo2D(this vdDocument doc) {
            // Returns for a view already looking down Z, so no running command is cancelled in
            // that case.
            if (!doc.ViewIs3D()) return;
            doc.CommandAction.Cancel();
            doc.CommandAction.View3D("VTop"); //Set view back to 2D
        }

        /// <summary>
        /// Shaped as the document's action-loop callback with an extra param; with the default
        /// empty param it returns at once, so it acts only when a caller passes a non-empty value.
        /// A sender that is not a document is raised as a should-not-happen error, and the app's
        /// cancel message cancels the document's current command.
        /// </summary>
        public static void HandleDocOnActionJobLoopExEvent(object sender, object action, MessageManager.MSG msg, ref bool cancel, string param = "") {
            if (param == "") return;
            if (!(sender is vdDocument)) ilLIB.ThrowExceptionSNH("Sender in 'OnActionJobLoopEx' is NOT vdDocument");
            if (msg.message == ObroRel.InterfacesToApps.AppSpec.Flags.MessageToCancelDocActions) (sender as vdDocument).CommandAction.Cancel();
        }

        /// <summary>
        /// Collects layers by name into one dictionary, creating it when null; the first layer seen
        /// with a name is kept, so the sheet's own layers win over same-named layers of the main
        /// drawing or xrefs. Xref documents are searched only when there is no main drawing
        /// document to descend into.
        /// </summary>
        public static Dictionary<string, vdLayer> GetLayers(this vdDocument doc, Dictionary<string, vdLayer> layers) {
            if (layers == null) layers = new Dictionary<string, vdLayer>();
            foreach (vdLayer lr in doc.Layers) if (!layers.ContainsKey(lr.Name)) layers.Add(lr.Name, lr);
            vdInsert insert = MainDrawing(doc);
            if (insert != null && insert.Block.ToDocument() != null) GetLayers(insert.Block.ToDocument(), layers);
            else {
                foreach (vdDocument d in doc.ExternalReferences) {
                    if (d == null) continue;
                    foreach (vdLayer lr in d.Layers) GetLayers(d, layers);
                    if (d.ExternalReferences != null) GetLayers(d, layers);
                }
            }
            return layers;
        }

        /// <summary>
        /// Looks at the document's own layers only, with no descent into the main drawing; with
        /// onlyVisible false, frozen layers are kept too. Each kept layer must also pass the
        /// project's BelongsToOwner check.
        /// </summary>
        public static List<vdLayer> GetMsrmntLayers(this vdDocument doc, ProjectDomain proj, bool onlyVisible) {
            List<vdLayer> lrs = new List<vdLayer>();
            foreach (vdLayer lr in doc.Layers)
                if (lr.IsMeasurementLayer() && (!onlyVisible || !lr.IsFrozen()) && proj.ProjectDrawingsManagement.BelongsToOwner(lr)) lrs.Add(lr);
            return lrs;
        }

        /// <summary>
        /// Layer 0 is thawed first. A null list thaws every measurement layer; otherwise a
        /// measurement layer stays visible only when its exact name is in the list. The zoom and
        /// redraw make the new visibility show at once.
        /// </summary>
        public static void SetMsrmntLayers(this vdDocument doc, List<string> visibleLayers) {
            Layer0(doc).SetFrozen(false, false, false);
            foreach (vdLayer lr in doc.Layers) if (lr.IsMeasurementLayer()) lr.SetFrozen(visibleLayers != null && visibleLayers.IndexOf(lr.Name) < 0, false, false);
            doc.ZoomExtents(); doc.Redraw(true);
        }

        /// <summary>
        /// Appends to the caller's list without a duplicate check, unlike GetLayers, so a layer
        /// reached twice is listed twice. With a main drawing insert only its document is followed;
        /// with none, each loaded xref document is.
        /// </summary>
        public static void GetLayersList(this vdDocument doc, List<vdLayer> layers) {
            foreach (vdLayer lr in doc.Layers) layers.Add(lr);
            vdInsert insert = MainDrawing(doc);
            if (insert != null) {
                if (insert.Block.ToDocument() != null) GetLayersList(insert.Block.ToDocument(), layers);
            } else {
                foreach (vdDocument d in doc.ExternalReferences) if (d != null) {
                    GetLayersList(d, layers);
                }
            }
        }

        /// <summary>
        /// More than one action on the action layout counts as a command in progress. The one
        /// exception is exactly two actions where the first is a point/rect selection: that
        /// selection is cancelled and false is returned, so calling this can change state.
        /// </summary>
        public static bool InAction(this vdDocument doc) {
            bool inAction = false;
            if(doc.ActionLayout.Actions!=null && doc.ActionLayout.Actions.Count > 1) { 
                inAction = true;

                if (doc.ActionLayout.Actions.Count == 2)
                    if (doc.ActionLayout.Actions.ToArray()[0] is ActionGetRectFromPointSelectDCS) {
                        doc.CommandAction.Cancel(); inAction = false;
                    }
            }
            return inAction;
        }

        //Layers
        public static void SetLayersVisibility(this vdDocument doc, string layersToShow,bool isMainDoc=true, LayerVisibilitySet setLrVisFunc= null, bool skipMsrmntLayers=false) {
            // A null document ends the call, which also covers a main drawing block with no loaded
            // document in the recursive call.
            if (doc == null) return;
            doc.EmptyLayer();
            // Saved so the finally block can restore it; it is restored only if it is still
            // visible after the loop, otherwise the empty layer stays active.
            vdLayer prevActiveLayer = null;
            try {
                prevActiveLayer = doc.ActiveLayer;
                doc.EmptyLayer().SetFrozen(false, false, false); //Ensure empty layer is visible or doc.ActionLayout.Regen crashes
                // Making the always-shown empty layer active first means the active layer is never
                // one that the loop freezes.
                doc.ActiveLayer = doc.EmptyLayer();

                foreach (vdLayer lr in doc.Layers) {
                    if (skipMsrmntLayers && lr.IsMeasurementLayer()) continue;
                    // layersToShow is a ;-separated name list wrapped in ; at both ends so that
                    // each name matches whole and case-sensitively: "A;B" becomes ";A;B;", which
                    // contains ";B;" but not ";AB;". The ;;-joined output of GetVisibleLayers also
                    // works, since ";;A;;B;;" contains ";A;". "ALL" shows every layer.
                    bool shw = layersToShow == "ALL" || lr == doc.EmptyLayer() || (";" + layersToShow + ";").IndexOf(";" + lr.Name + ";") >= 0;
                    // When a setLrVisFunc is supplied it receives the layer and its frozen flag,
                    // and SetFrozen is not called.
                    if (setLrVisFunc != null) setLrVisFunc(lr, !shw); else lr.SetFrozen(!shw, false, false);
                }
                // For the sheet, the call recurses once into the main drawing document with
                // isMainDoc false; without a main drawing it runs again on the sheet itself with
                // isMainDoc false, which takes the xref branch below.
                if (isMainDoc) {
                    vdInsert mainDrngInsert = doc.MainDrawing();
                    if (mainDrngInsert != null) SetLayersVisibility(mainDrngInsert.Block.ToDocument(), layersToShow, false, setLrVisFunc);
                    else SetLayersVisibility(doc, layersToShow, false, setLrVisFunc);
                } else {
                    // For documents other than the sheet, the same list is applied to each loaded
                    // xref document.
                    foreach (vdDocument d in doc.ExternalReferences) {
                        if (d == null) continue;
                        foreach (vdLayer lr in d.Layers) SetLayersVisibility(d, layersToShow, false);
                        SetLayersVisibility(d, layersToShow, false);
                    }
                }
            } finally {
                if (prevActiveLayer!=null && !prevActiveLayer.IsFrozen()) doc.ActiveLayer = prevActiveLayer;
            }
        }

        /// <summary>
        /// Cancels the current command, then keeps cancelling the active layout's active action;
        /// the loop ends only when OpenLoops reaches zero.
        /// </summary>
        public static void CancelAllActions(this vdDocument doc) {
            doc.CommandAction.Cancel();
            while (doc.CommandAction.OpenLoops > 0) {
                doc.ActiveLayOut.ActiveAction.CancelAction(doc.ActiveLayOut.ActiveAction);
            }
        }

        public static vdLayer Layer0(this vdDocument doc) {
            return doc.Layers.FindName("0");
        }
        //End Layers

        public static void AdjustDrawing(this vdDocument doc, double scaleX, double scaleY, double rotation, gPoint fromPoint, gPoint toPoint, bool redraw) {
            // Needs a main drawing insert. Its scales and rotation are set through Setup before
            // the optional move, so the move shifts the already scaled insert; the move runs only
            // when both points are given.
            vdInsert mainDrawing = doc.MainDrawing(); mainDrawing.Setup(scaleX, scaleY, rotation);
            if (fromPoint!=null && toPoint!=null) {
                vdSelection selMove = new vdSelection("temp");
                selMove.Add(mainDrawing);
                doc.CommandAction.CmdMove(selMove, fromPoint, toPoint);
            }
            if (redraw) {
                doc.ZoomExtents(); doc.Redraw(true);
            }
        }

        /// <summary>
        /// Moves every entity of the active layout, not just the main drawing, by the vector from
        /// fromPoint to toPoint; the selection is filled with no item checks.
        /// </summary>
        public static void MoveDrawing(this vdDocument doc, gPoint fromPoint, gPoint toPoint) {
            vdSelection selMove = new vdSelection("temp");
            selMove.AddRange(doc.ActiveLayOut.Entities,vdSelection.AddItemCheck.Nochecking);
            doc.CommandAction.CmdMove(selMove, fromPoint, toPoint);
        }

        /// <summary>
        /// Drops the sign and passes the value to Rnd with the sheet's DecimalsNo, or with 2 when
        /// there is no document.
        /// </summary>
        public static decimal AdjustMeasurement(this vdDocument aDoc, decimal Val, ProjectDomain proj) {
            decimal absVal = Math.Abs(Val); int dcms;
            if (aDoc != null) dcms = aDoc.DrawingPropsOfSheet(proj).DecimalsNo;
            else dcms = 2;
            return absVal.Rnd(dcms);
        }
        /// <summary>
        /// Double counterpart of the decimal overload, with the same sign and decimals rules.
        /// </summary>
        public static double AdjustMeasurement(this vdDocument aDoc, double Val, ProjectDomain proj) {
            double absVal = Math.Abs(Val); int dcms;
            if (aDoc != null) dcms = aDoc.DrawingPropsOfSheet(proj).DecimalsNo;
            else dcms = 2;
            return absVal.Rnd(dcms);
        }

        /// <summary>
        /// Returns the GID text stored on the main drawing block, or the empty-Guid text when there
        /// is no main drawing or the property is empty; DrawingPropsOfSheet passes this string to
        /// the project lookup.
        /// </summary>
        public static string DrawingGID(this vdDocument SheetDoc) {
            vdInsert Main = MainDrawing(SheetDoc);
            if (Main == null) return Guid.Empty.ToString();
            string s = Main.Block.GetXPropStr(exnExtensions.xpropSheetDrawingGID);
            if (s == "") return Guid.Empty.ToString();
            else return s;
        }

        public static DrawingProperties DrawingPropsOfSheet(this vdDocument SheetDoc, ProjectDomain proj) {
            return proj.GetDrawingProperties(SheetDoc.DrawingGID(), false);
        }
        public static DrawingProperties DrawingPropsOfSheet(this vdDocument SheetDoc, Guid projGID) {
            return ProjectDomain.GetDrawingProperties(projGID, SheetDoc.DrawingGID());
        }

        /// <summary>
        /// Creates the named model property on first use and overwrites its value afterwards, so
        /// each name maps to one property.
        /// </summary>
        public static void SetXProp(this vdDocument doc, string XPropName, object XPropValue) {
            vdXProperty p = doc.Model.XProperties.FindName(XPropName);
            if (p == null) {
                p = new vdXProperty(); p.Name = XPropName;
                doc.Model.XProperties.AddItem(p);
            }
            p.PropValue = XPropValue;
        }
        /// <summary>
        /// A missing, null-valued or deleted property all read as an empty string, so callers
        /// cannot tell an unset property from an empty value.
        /// </summary>
        public static string GetXPropStr(this vdDocument doc, string XPropName) {
            vdXProperty p = doc.Model.XProperties.FindName(XPropName);
            if (p != null && p.PropValue != null && !p.Deleted) return p.PropValue.ToString(); else return string.Empty;
        }
        /// <summary>
        /// Deleting a name that is not present does nothing.
        /// </summary>
        public static void DeleteXProp(this vdDocument doc, string XPropName) {
            vdXProperty p = doc.Model.XProperties.FindName(XPropName);
            if (p != null) doc.Model.XProperties.RemoveItem(p);
        }

        /// <summary>
        /// Builds an aligned dimension between the two points flattened to z=0, bound to the
        /// document but not added to any layout; the caller adds it. Text height equals the arrow
        /// size and text distance is a tenth of it, so all of them scale with the drawing extents
        /// through ArrowSize.
        /// </summary>
        public static vdDimension LineDim4Scale(this vdDocument Doc, gPoint StartPoint, gPoint EndPoint) {
            vdDimension d = new vdDimension();
            d.SetUnRegisterDocument(Doc);
            d.setDocumentDefaults();
            d.Style = alcDimStyle(Doc);
            d.dimType = VdConstDimType.dim_Aligned;
            //Must create new gPoints, because Dim following rubberband crashes
            gPoint Pt = new gPoint(StartPoint.x * 1, StartPoint.y * 1, 0);
            gPoint Pt2 = new gPoint(EndPoint.x * 1, EndPoint.y * 1, 0);
            d.DefPoint1 = new gPoint(Pt);
            d.DefPoint2 = new gPoint(Pt2);
            // Polar with distance 0 returns the start point itself, so the dimension line sits on
            // the measured points.
            d.LinePosition = gPoint.Polar(new gPoint(Pt), Math.PI / 4, 0);
            // 90 degrees in radians, that is π/2.
            d.Rotation = 90 * (Math.PI / 180);
            d.ArrowSize = ArrowSize(Doc);
            d.TextHeight = d.ArrowSize; d.TextDist = d.ArrowSize / 10;
            d.ExtLineDist1 = 0; d.ExtLineDist2 = 0;
            return d;
        }

        /// <summary>
        /// Reads both end points from the sheet's scale spec. XDir uses one shared Y with start and
        /// end X, YDir uses one shared X with start and end Y, and any other direction uses four
        /// separate coordinates. The X and Y directions return quietly when their length entry is
        /// absent.
        /// </summary>
        static void DrawScaleDimension(this vdDocument Doc, ScaleDir dir, ProjectDomain proj) {
            gPoint Pt;
            gPoint Pt2;
            if (dir == ScaleDir.XDir) {
                if (!ScaleSpecItemExists(Doc, ScaleSpecItems.XDimLen, proj)) return;
                Pt = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.XDimStartXCoord, proj), Doc.ScaleSpecItem(ScaleSpecItems.XDimYCoord, proj), 0);
                Pt2 = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.XDimEndXCoord, proj), Doc.ScaleSpecItem(ScaleSpecItems.XDimYCoord, proj), 0);
            } else if (dir == ScaleDir.YDir) {
                if (!ScaleSpecItemExists(Doc, ScaleSpecItems.YDimLen, proj)) return;
                Pt = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.YDimXCoord, proj), Doc.ScaleSpecItem(ScaleSpecItems.YDimStartYCoord, proj), 0);
                Pt2 = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.YDimXCoord, proj), Doc.ScaleSpecItem(ScaleSpecItems.YDimEndYCoord, proj), 0);
            } else {
                Pt = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.dimStartX, proj), Doc.ScaleSpecItem(ScaleSpecItems.dimStartY, proj), 0);
                Pt2 = new gPoint(Doc.ScaleSpecItem(ScaleSpecItems.dimEndX, proj), Doc.ScaleSpecItem(ScaleSpecItems.dimEndY, proj), 0);
            }
            // The spec points are taken relative to the main drawing's insertion point, scaled by
            // its X and Y scales, then moved back, so they follow the insert's scaling. For
            // example, insertion (10,0), point (12,0) and Xscale 3 turn the offset 2 into 6,
            // giving (16,0).
            gPoints Points = new gPoints();
            vdInsert Main = Doc.MainDrawing();
            gPoint InsPt = Main.InsertionPoint;
            Points.Add(new gPoint(Pt.x - InsPt.x, Pt.y - InsPt.y, 0));
            Points.Add(new gPoint(Pt2.x - InsPt.x, Pt2.y - InsPt.y, 0));
            Points.Scale(Main.Xscale, Main.Yscale, 0);
            Pt = new gPoint(InsPt.x + Points[0].x, InsPt.y + Points[0].y, 0);
            Pt2 = new gPoint(InsPt.x + Points[1].x, InsPt.y + Points[1].y, 0);
            vdDimension d = Doc.LineDim4Scale(Pt, Pt2);
            d.Layer = Doc.GetLayer(SpecialLayers.Scale, true);
            Doc.ActiveLayOut.Entities.AddItem(d);
            // The label is the length stored in the spec, formatted by FormatDim, not the distance
            // between the drawn points.
            d.dimText = Doc.FormatDim(dir== ScaleDir.XDir? Doc.ScaleSpecItem(ScaleSpecItems.XDimLen,proj): dir == ScaleDir.YDir ? Doc.ScaleSpecItem(ScaleSpecItems.YDimLen, proj):Doc.ScaleSpecItem(ScaleSpecItems.dimLen,proj), proj);
        }

        /// <summary>
        /// The scale layer is cleared on every call so dimensions never pile up; nothing is drawn
        /// when ShowScale is off. Sheets without a dimStartX entry use the older separate X and Y
        /// entries, each drawn if present; otherwise one free dimension is drawn. The finally block
        /// either regenerates and zooms to extents or puts back the saved centre and size, so the
        /// view is settled even on early return or exception.
        /// </summary>
        public static void DrawScaleDimensions(this vdDocument Doc,ProjectDomain proj, bool restoreView) {
            gPoint Center = new gPoint(Doc.ViewCenter); double Size = Doc.ViewSize;
            try {
                vdLayer lr = Doc.GetLayer(SpecialLayers.Scale, true);
                lr.Clear();
                if (!Doc.DrawingPropsOfSheet(proj).ShowScale) return;
                lr.SetFrozen(false);
                if (!restoreView) Doc.ZoomExtents();
                if (!ScaleSpecItemExists(Doc, ScaleSpecItems.dimStartX, proj)) {
                    //For backward compatibility
                    if (ScaleSpecItemExists(Doc, ScaleSpecItems.XDimLen, proj)) DrawScaleDimension(Doc, ScaleDir.XDir, proj);
                    if (ScaleSpecItemExists(Doc, ScaleSpecItems.YDimLen, proj)) DrawScaleDimension(Doc, ScaleDir.YDir, proj);
                } else DrawScaleDimension(Doc, ScaleDir.XYDir, proj);
            } finally {
                if (!restoreView) {
                    Doc.CommandAction.RegenAll();
                    Doc.ZoomExtents();
                }
                else {
                    Doc.ViewCenter = new gPoint(Center); Doc.ViewSize = Size;
                }
            }
        }

        /// <summary>
        /// Removes any earlier origin block and its tagged insert, then, when ShowOrigin is set,
        /// builds a block of two red arrows along +X and +Y from the stored origin and inserts it
        /// into the model. The insert is tagged with the XProp Origin=1 so the next call can find
        /// and delete it. The auxiliary layer is made active while the entities are created, and
        /// the previous layer is restored in finally, even on early return.
        /// </summary>
        public static void DrawOriginAxes(this vdDocument doc,ProjectDomain proj) { 
            DrawingProperties props = doc.DrawingPropsOfSheet(proj);
            vdLayer CurLayer = doc.ActiveLayer;
            try {
                string BlkName = "Origin";
                vdLayer AuxLayer = doc.GetLayer(SpecialLayers.Auxiliary, true);
                vdBlock OriginBlk = doc.Blocks.FindName(BlkName);
                if (OriginBlk != null) {
                    AuxLayer.DeleteObjectsInLayer(BlkName, "1");
                    OriginBlk.DeleteBlock(true); doc.CommandAction.RegenAll();
                }
                // The removal above runs whether or not the origin is shown, so turning ShowOrigin
                // off clears an origin drawn earlier.
                if (!doc.DrawingPropsOfSheet(proj).ShowOrigin) return;

                AuxLayer.SetFrozen(false);

                doc.ActiveLayer = AuxLayer;
                gPoint Pt = new gPoint(props.OriginX, props.OriginY, 0);
                Box B = doc.ActiveLayOut.Entities.GetBoundingBox(true);
                // Each arrow is a fifth of the shorter side of the layout's bounding box; extents
                // of 100 by 40 give arrows 8 long.
                double dim = Math.Min(B.Width, B.Height) / 5;
                vdcoArrowLine L1 = new vdcoArrowLine(doc);
                L1.SetUnRegisterDocument(doc);
                L1.setDocumentDefaults();
                L1.StartPoint = new gPoint(Pt);
                L1.EndPoint = new gPoint(Pt.x + dim, Pt.y, Pt.z);
                L1.PenColor = new vdColor(System.Drawing.Color.Red);
                vdcoArrowLine L2 = new vdcoArrowLine(doc);
                L2.SetUnRegisterDocument(doc);
                L2.setDocumentDefaults();
                L2.StartPoint = new gPoint(Pt);
                L2.EndPoint = new gPoint(Pt.x, Pt.y + dim, Pt.z);
                L2.PenColor = new vdColor(System.Drawing.Color.Red);
                OriginBlk = doc.Blocks.Add(BlkName);
                OriginBlk.Entities.AddItem(L1);
                OriginBlk.Entities.AddItem(L2);
                OriginBlk.Origin = new gPoint(Pt);
                OriginBlk.Update();

                vdInsert Mask = new vdInsert();
                Mask.SetUnRegisterDocument(doc);
                Mask.setDocumentDefaults();
                Mask.Block = OriginBlk;
                Mask.InsertionPoint = Pt;
                Mask.Xscale = 1; Mask.Yscale = 1; Mask.Zscale = 1;
                Mask.Rotation = 0;
                Mask.AlignToViewSize = 20;
                Mask.UpdateXProp(BlkName, "1");
                doc.Model.Entities.AddItem(Mask);
            } finally {
                doc.ActiveLayer = CurLayer;
            }
        }

        /// <summary>
        /// A sixtieth of the diagonal of the active layout's entity extents; extents of 300 by 400
        /// give a diagonal of 500 and an arrow size of about 8.33.
        /// </summary>
        public static double ArrowSize(this vdDocument doc) {
            Box DrawArea = doc.ActiveLayOut.Entities.GetBoundingBox(true);
            double diag = Math.Sqrt(DrawArea.Width * DrawArea.Width + DrawArea.Height * DrawArea.Height);
            return diag / 60;
        }

        /// <summary>
        /// The scale spec is read as a ;-separated token string keyed by the enum member's name; an
        /// empty token counts as absent.
        /// </summary>
        public static bool ScaleSpecItemExists(this vdDocument doc, ScaleSpecItems item, ProjectDomain proj) {
            string x = doc.DrawingPropsOfSheet(proj).GetScaleSpec(doc).ReadToken(item.ToString(),";");
            return x != "";
        }

        /// <summary>
        /// Converts the token with s2d; callers check ScaleSpecItemExists first where absence
        /// matters, as DrawScaleDimension does for the length entries.
        /// </summary>
        static double ScaleSpecItem(this vdDocument doc, ScaleSpecItems item, ProjectDomain proj) {
            string x = doc.DrawingPropsOfSheet(proj).GetScaleSpec(doc).ReadToken(item.ToString(), ";");
            return x.s2d();
        }

        /// <summary>
        /// The main drawing is the insert of the block whose xpropXRefIsMain property is "1"; the
        /// result is null when there is no such block or no insert of it.
        /// </summary>
        public static vdInsert MainDrawing(this vdDocument doc) {
            if (doc == null) return null;
            vdBlock blk = GetBlockOnXProp(doc, exnExtensions.xpropXRefIsMain, "1");
            if (blk == null) return null;
            return doc.GetInsertByBlockName(blk.Name);
        }
        /// <summary>
        /// Falls back to the only entity in the layout, if that is an image, when there is no main
        /// drawing.
        /// </summary>
        public static vdImage GetImageDrawingEx(this vdDocument doc) {
            if (doc == null) return null;
            vdImage img = doc.GetImageDrawing();
            if (img == null && doc.MainDrawing() == null && doc.ActiveLayOut.Entities.Count == 1) img = doc.ActiveLayOut.Entities[0] as vdImage;
            return img;
        }
        /// <summary>
        /// An image drawing is a main block whose only entity is a vdImage; any other content gives
        /// null.
        /// </summary>
        public static vdImage GetImageDrawing(this vdDocument doc) {
            vdInsert insert = doc.MainDrawing(); if (insert == null) return null;
            if (insert.Block.Entities.Count == 1 && (insert.Block.Entities[0] is vdImage)) return insert.Block.Entities[0] as vdImage; else return null;
        }

        /// <summary>
        /// Also true when there is no main drawing at all, since GetImageDrawing then returns null.
        /// </summary>
        public static bool DrngOfSheetIsVector(this vdDocument doc) {
            if (doc.GetImageDrawing() == null) return true; else return false;
        }

        /// <summary>
        /// Unlike DrngOfSheetIsVector, this looks at the layout directly: the drawing is raster
        /// only when the layout's sole entity is an image, and a null document counts as vector.
        /// </summary>
        public static bool DrngIsVector(this vdDocument doc) { 
            if (doc == null) return true;
            if (doc.ActiveLayOut.Entities.Count == 1 && doc.ActiveLayOut.Entities[0] is vdImage) return false;
            else return true;
        }

        /// <summary>
        /// Checks only the document's own layers, not those of the main drawing or xrefs.
        /// </summary>
        public static bool HasMeasurements(this vdDocument doc) {
            foreach (vdLayer lr in doc.Layers) if (lr.IsMeasurementLayer()) return true;
            return false;
        }

        //Scale decimal places and dim style name
        public static vdDimstyle alcDimStyle(this vdDocument dc) {
            string style = "alcDimStyle";
            vdDimstyle d = dc.DimStyles.FindName(style);
            if (d == null) {
                d = dc.DimStyles.Add(style);
                d.TextColor = new vdColor(Color.Blue);
                d.DecimalPrecision = 2;
                // Copies the first extension line distance onto the second so that both are equal.
                d.ExtLineDist2 = d.ExtLineDist1;
                d.TextHeight = 0.15;
                d.DimLineColor = new vdColor(Color.Blue);
                d.ExtLineColor = new vdColor(Color.Blue);
                d.TextStyle = dc.alcTextDimStyle();
            }
            return d;
        }

        public static vdTextstyle alcTextDimStyle(this vdDocument dc) {
            string style = "alcTextDimStyle";
            vdTextstyle d = dc.TextStyles.FindName(style);
            if (d == null) {
                d = dc.TextStyles.Add(style);
                d.Extra.Bold = true;
            }
            return d;
        }

        /// <summary>
        /// Same find-or-create pattern as alcTextDimStyle, with a fixed height of 0.15 set only at
        /// creation.
        /// </summary>
        public static vdTextstyle alcMeasuredAreaTextStyle(this vdDocument dc) {
            string style = "alcMeasuredAreaTextStyle";
            vdTextstyle d = dc.TextStyles.FindName(style);
            if (d == null) {
                d = dc.TextStyles.Add(style);
                d.Height = 0.15;
                d.Extra.Bold = true;
            }
            return d;
        }

        public static LUnits.LUnitType UnitType(this vdDocument dc, ProjectDomain proj) {
            // The stored UnitsType number is cast directly to the enum.
            return (LUnits.LUnitType)dc.DrawingPropsOfSheet(proj).UnitsType;
        }

        /// <summary>
        /// Checks the stored unit against UnitsLIB.StandardUnits, passing 2 for decimal unit types
        /// and 3 otherwise, with a case-insensitive match. An empty or unmatched unit is replaced
        /// by the matching default unit and written back to the sheet's properties, so this getter
        /// can change stored data.
        /// </summary>
        public static string DrngUnit(this vdDocument dc, ProjectDomain proj) {
            string RetVal = dc.DrawingPropsOfSheet(proj).Unit;
            int Resp = -1;
            if (dc.UnitType(proj) == LUnits.LUnitType.luDecimal) {
                if (RetVal == "" || UnitsLIB.StandardUnits(exnServices.ExnAppServices.Lib.BaseToDisplayUnit, 2).IndexOf(RetVal, StringComparison.OrdinalIgnoreCase) < 0) Resp = 2;
            } else {
                if (RetVal == "" || UnitsLIB.StandardUnits(exnServices.ExnAppServices.Lib.BaseToDisplayUnit, 3).IndexOf(RetVal, StringComparison.OrdinalIgnoreCase) < 0) Resp = 3;
            }
            if (Resp != -1) dc.DrawingPropsOfSheet(proj).Unit = UnitsLIB.DefaultLinearUnit(exnServices.ExnAppServices.Lib.BaseToDisplayUnit, Convert.ToInt32(Resp));
            return dc.DrawingPropsOfSheet(proj).Unit;
        }

        /// <summary>
        /// Builds an LUnits with the sheet's unit type and DecimalsNo as precision. Non-decimal
        /// unit types multiply the length by 12 before FormatLength, so 2.5 becomes 30.
        /// </summary>
        public static string FormatDim(this vdDocument dc, double len, ProjectDomain proj) {
            LUnits LenUnit = new LUnits();
            LenUnit.UType = dc.UnitType(proj);
            LenUnit.Precision = dc.DrawingPropsOfSheet(proj).DecimalsNo;
            if (LenUnit.UType != LUnits.LUnitType.luDecimal) len *= 12;
            return LenUnit.FormatLength(len);
        }
    }

}
