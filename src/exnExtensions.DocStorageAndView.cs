/*
 * Moves VectorDraw documents between live objects and byte fields of DataRows, builds the layer
 * list shown to users, and handles viewing, picking, snapping and printing for sheets. Saving
 * writes the document to a stream and checks that the decompressed tail ends with the "</Begin>"
 * marker before copying the bytes into the row. Loading wraps the row's bytes in a stream and
 * loads them, with a temporarily widened support path and an error handler attached. The layer
 * list walks the document, then the main drawing's block document and its external references
 * recursively, dropping entries whose description is already present. The modified flag, operation
 * mode and osnap mode are kept as extended properties on the document, and printing sends a list
 * of sheets through one printer setup.
 */
using Extensions;
using ObroRel.Drawing;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace ObroRel
{
    public static partial class exnExtensions
    {
        /// <summary>
        /// Name of a placeholder layer; EmptyLayer creates it on demand and AddLayer leaves it out
        /// of the user layer list.
        /// </summary>
        public const string EmptyLayerName = "EMPTY_LAYER_240B15FB_A247_4E68_840B_9D51EC735CBE";
        public const string xpropDrngInDB = "DrngInDB";                        // drawing itself is stored in DB
        public const string xpropXRefIsMain = "XRefIsMain";             // indicates that this XRef is the one representing the sheet
        public const string xpropSheetDrawingGID = "SheetDrawingGID";          // stores GID of drawing that had been loaded in this sheet
        /// <summary>
        /// Holds the sheet's DrawingOperationMode as text; OperationMode falls back to Vector when
        /// it is missing or empty.
        /// </summary>
        public const string xpropSheetOperationMode = "xpropSheetOperationMode";
        public const string xpropMeasuredRegionTextHandle = "MeasuredRegionTextHandle";  // owner text element of measurement
        public const string xpropMeasuredRegionPolylineHandle = "MeasuredRegionPolylineHandle";
        public const string xpropExnLabel = "EXN_LABEL";                       // user`s label for a specific sheet and drawing
        public const string xpropAlcId = "AlcId";                              // user`s id for a specific drawing

        /// <summary>
        /// Extended-property key for the saved osnap mode; GetOsnapMode parses its value as an
        /// integer and StoreOsnapMode writes it.
        /// </summary>
        const string OsnapModeStr = "OsnapMode";
        const string xpropDocIsModified = "DocIsModified";                   // doc is modified
        const string xpropPlSegmentsNo = "PlSegmentsNo";                      // Number of polyline segments
        public const string DrawingCursorParams = "DrawingCursorParams";
        public const string PickSize = "PickSize";
        public const string AxisSize = "AxisSize";
        public const string PickColor = "PickColor";
        public const string AxisColor = "AxisColor";
        public const string KeepColorFlag = "KeepColor";
        public const string LineNonVisible = "LineNonVisible";

        public const string FacesLayer = "FacesLayer";
        /// <summary>
        /// Block property key; SetBlock4MarkEntitiesColor treats blocks whose value is "1" as
        /// marked.
        /// </summary>
        public const string IsBlock4Mark = "Block4Mark";
        public const string Block4CountName = "MSRMNTBlock4Count";
        public const string Block4CountSize = "MSRMNTBlock4CountSize";

        const double EpsilonDouble = 1e-09;
        public const double vdEpsilonDouble = 1e-06;

        static string m_ModifiedBlocks;
        static string m_SameBlocks;

        //-------------------------------------------------------------------
        public static void ZoomOnBox(this vdDocument doc, Box bx, double factor)
        {
            //-------------------------------------------------------------------
            double bw = factor * bx.Width;
            // The window is the box grown by half of factor times its size on each side. A 10 × 4
            // box with factor 0.2 gives bw = 2 and bh = 0.8, so each side moves out by 1
            // horizontally and by 0.4 vertically. A factor of 0 zooms exactly onto the box.
            double bh = factor * bx.Height;
            double bwm = bw / 2;
            double bhm = bh / 2;

            // The two points are opposite corners of the enlarged box, left-top and right-bottom,
            // which ZoomWindow takes as the area to fit.
            gPoint LLpt = new gPoint(bx.Left - bwm, bx.Top + bhm);
            gPoint URpt = new gPoint(bx.Right + bwm, bx.Bottom - bhm);

            doc.ZoomWindow(LLpt, URpt);
            doc.Redraw(true);
        }

        
        /// <summary>
        /// Appends one layer to the user layer list. A layer is skipped if it is deleted, a
        /// measurement, xref or temporary layer, layer "0", the placeholder layer, or if its
        /// description is already in the list. Values saved in sheetFlags for that description take
        /// precedence over the layer's own colour and frozen state.
        /// </summary>
        static void AddLayer(vdLayer lr, List<alcLayer> layers, SheetFlags sheetFlags, string XREFName)
        {
            //-------------------------------------------------------------------
            // EMPTY_LAYER and EXN_ keys are not necessary and should be hidden
            //-------------------------------------------------------------------
            if (!lr.Deleted && !lr.IsMeasurementLayer() && !lr.LayerIs(SpecialLayers.XRefs) && lr.Name != "0" && lr.Name != EmptyLayerName &&
                !lr.LayerIs(SpecialLayers.Temp_CB0D4185_AD5E_45AE_95BE_701C36E7D56B))
            {
                // A layer from an external reference gets the reference name appended, so layer
                // Walls from plan.dwg becomes "Walls (XREF plan.dwg)". An XREFName of "" keeps the
                // plain layer name.
                string descr = lr.Name + (XREFName != "" ? string.Format(" (XREF {0})", XREFName) : "");
                // For example, A'B becomes A''B. Escaping happens before the duplicate check, so
                // descriptions are compared in escaped form, which is also the form used to query
                // sheetFlags.
                descr = descr.Replace("'", "''");   // EScape ' because of DB stored procedure requirements
                //-------------------------------------------------------------------
                // if layer is not already added
                //-------------------------------------------------------------------
                var alcLayer = layers.ToList().Find(p => p.Descr == descr);
                // A later layer with the same description is skipped, so the first one found keeps
                // its handle and DocName.
                if (alcLayer == null)
                {
                    // sheetFlags may be null, in which case every value comes from the layer
                    // itself.
                    alcLayer drLayer = sheetFlags == null ? null : sheetFlags.GetLayerProps(descr);
                    // Without saved props, a frozen layer starts hidden (Visible 0) and any other
                    // layer starts visible. VisibleBW starts at 1 and ColorBW takes
                    // alcLayer.BWLayerColor. DocName keeps only the file name without its
                    // directory.
                    alcLayer = new alcLayer() { Handle = lr.Handle.Value, 
                                                Descr = descr, 
                                                Color = drLayer == null ? lr.PenColor.SystemColor : drLayer.Color, 
                                                ColorBW = drLayer == null ? alcLayer.BWLayerColor : drLayer.ColorBW,
                                                Visible = drLayer == null ? (lr.IsFrozen()?0:1) : drLayer.Visible, 
                                                VisibleBW = drLayer == null ? 1 : drLayer.VisibleBW, 
                                                DocName = System.IO.Path.GetFileName(lr.Document.FileName) };  //  for xref layers
                    layers.Add(alcLayer);
                }
            }
        }

        
        /// <summary>
        /// Adds every layer of aDoc under parentName, then recurses into each external reference.
        /// The layers of each reference are labelled with that reference's own FileName, not with
        /// the chain of parents. A null document ends the branch.
        /// </summary>
        static void AddXRefLayers(vdDocument aDoc, List<alcLayer> layers, SheetFlags sheetFlags, string parentName)
        {
            if (aDoc == null)
                return;
            //-------------------------------------------------------------------
            foreach (vdLayer lr in aDoc.Layers)
            {
                AddLayer(lr, layers, sheetFlags, parentName);
            }
            //-------------------------------------------------------------------
            foreach (vdDocument aExfRefDoc in aDoc.ExternalReferences)
            {
                // Through this recursion, a reference nested inside another reference contributes
                // its layers too.
                AddXRefLayers(aExfRefDoc, layers, sheetFlags, aExfRefDoc?.FileName);
            }
        }

        
        /// <summary>
        /// Builds the layer list for a sheet: first the document's own layers with no XREF suffix,
        /// then the layers reached from the main drawing or from the document.
        /// </summary>
        public static List<alcLayer> GetAlcLayers(this vdDocument doc, SheetFlags sheetFlags)
        {
            //-------------------------------------------------------------------
            // Fill ALCLayers
            //-------------------------------------------------------------------
            var layers = new List<alcLayer>();
            foreach (vdLayer lr in doc.Layers)
            {
                AddLayer(lr, layers, sheetFlags, string.Empty);
            }
            //-------------------------------------------------------------------
            // Fill ALCLayers + XREFS
            //-------------------------------------------------------------------
            vdInsert mainDrawing = doc.MainDrawing();
            // With no main drawing insert, the document itself is walked again. Its own layers are
            // then dropped as duplicates by AddLayer, and only its external references add
            // entries.
            AddXRefLayers(mainDrawing != null ? mainDrawing.Block.ToDocument() : doc, layers, sheetFlags, string.Empty);
            return layers;
        }


        /// <summary>
        /// Writes the document as bytes into a field of dr, "DRNGDoc" unless docFieldName is given;
        /// a null document leaves the row untouched. Any failed check throws, and a failure before
        /// the assignment leaves the field unchanged.
        /// </summary>
        public static void DocToDataRow(vdDocument aDoc, DataRow dr, string docFieldName = "")
        {
            //-------------------------------------------------------------------
            if (aDoc == null)
                return;
            //-------------------------------------------------------------------
            try
            {
                // Modify events are frozen while the file properties are changed for saving, so
                // these changes raise no modify events. The finally block pops the freeze even
                // when a check throws.
                aDoc.FreezeModifyEvents.Push(true);
                // Custom compression and Allowed permissions are applied before saving and stay
                // set on the document after this method returns.
                aDoc.FileProperties.CompressionMethod = vdFileProperties.Compression.Custom;
                aDoc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.Allowed;
                // The test below reads this stream through GZipStream, so it expects the save with
                // the settings above to produce gzip data.
                MemoryStream mos = aDoc.ToStream(true);
                if(mos == null)
                    ilLIB.ThrowExceptionSNH("Doc is empty");
                //-------------------------------------------------------------------
                bool test = TestCompressStreamBytes(mos, Encoding.ASCII.GetBytes("</Begin>"));
                if (!test)
                    ilLIB.ThrowExceptionSNH("Doc XML not closing properly");

                // seen a drastic reduction if zero memory after this operation - DO it before saving to DB
                ilLIB.ClearMem();
                // ToArray copies the whole stream regardless of the position the test left it at,
                // so the earlier Seek does not shorten the buffer.
                byte[] buffer = mos.ToArray();
                long istreamLen = mos.Length;
                mos.Dispose();
                //-------------------------------------------------------------------
                string fieldname = string.IsNullOrEmpty(docFieldName) ? "DRNGDoc" : docFieldName;
                dr[fieldname] = buffer;
                buffer = null;
                // Reading the field back and comparing its length with the stream length confirms
                // the row holds every byte. A mismatch throws after the field has already been
                // set.
                if (dr.Field<byte[]>(fieldname).Length != istreamLen)
                    ilLIB.ThrowExceptionSNH(string.Format("Problem storing doc to datarow ({0}) ({1})",
                                            dr.Field<byte[]>(fieldname).Length, istreamLen));
                //-------------------------------------------------------------------

                ilLIB.ClearMem();
            }
            finally
            {
                aDoc.FreezeModifyEvents.Pop();
            }
        }


        /// <summary>
        /// Decompresses aStream from its start and reports whether the last testbytes.Length bytes
        /// of the output equal testbytes. A null or empty stream returns false.
        /// </summary>
        private static bool TestCompressStreamBytes(MemoryStream aStream, byte[] testbytes)
        {
            //-------------------------------------------------------------------
            if (aStream == null || aStream.Length == 0)
                return false;
            //-------------------------------------------------------------------
            aStream.Seek(0, SeekOrigin.Begin);
            //-------------------------------------------------------------------
            byte[] buffer = new byte[4096];
            // pool is a sliding window holding the most recent decompressed bytes, right-aligned.
            // It starts zero-filled, so output shorter than testbytes leaves leading zeros in it.
            byte[] pool = new byte[testbytes.Length];
            int read;
            bool found = true;
            // leaveOpen is true, so closing the GZipStream leaves aStream open for the caller's
            // ToArray.
            Stream gZipStream = new GZipStream(aStream, CompressionMode.Decompress, true);
            while ((read = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                // When a read is shorter than the window, older bytes shift left by read places to
                // make room. For the 8-byte marker and a final read of 3, the previous last 5
                // bytes move to positions 0 to 4 and the 3 new bytes fill positions 5 to 7.
                if (read < pool.Length)
                {
                    Array.Copy(pool, read, pool, 0, pool.Length - read);
                }
                // Copies up to testbytes.Length bytes, walking backwards from the end of buffer
                // into the end of pool. A read of at least pool.Length bytes overwrites the whole
                // window, which is why no shift is needed in that case.
                int n = 0;
                do
                    pool[pool.Length - 1 - n] = buffer[read - 1 - n];
                while (++n < testbytes.Length && n < read);
            }
            //-------------------------------------------------------------------
            gZipStream.Close();
            //-------------------------------------------------------------------
            // Compare for equality
            for (int i = 0; i < pool.Length; i++)
            {
                if (pool[i] != testbytes[i])
                {
                    found = false;
                    break;
                }
            }
            return found;
            //-------------------------------------------------------------------
        }

        //-------------------------------------------------------------------
        public static void DocFromDataRow(DataRow dr, vdDocument aDoc, string aDocGID, string docFieldName, string originalPathField = "DRNGOriginalPath")
        {
            //-------------------------------------------------------------------
            if (dr[docFieldName] == DBNull.Value)
                ilLIB.ThrowExceptionSNH("Doc from data row is null-1");
            // A DBNull field has already thrown. The MemoryStream wraps the row's array without
            // copying it, and the local reference is then cleared.
            byte[] buffer = (byte[])dr[docFieldName];
            MemoryStream mos = new MemoryStream(buffer);
            buffer = null;
            //-------------------------------------------------------------------
            mos.Position = 0;
            //-------------------------------------------------------------------
            try
            {
                // The error text is reset before each load, and the GenericError handler is
                // attached only for this load. Any text left in m_OpeningDwgError after a failed
                // load therefore comes from this attempt.
                m_OpeningDwgError = "";
                aDoc.GenericError += aDoc_GenericError;
                bool loaded = false;
                // For the load, the support path is extended with the directory of the path stored
                // in originalPathField. The inner finally restores it whether or not the load
                // succeeds.
                string savedSupportPath = aDoc.SupportPath;
                try
                {
                    // An empty originalPathField skips the lookup. Otherwise the row must have
                    // that column, and an empty value adds nothing to the path.
                    string orPath = string.IsNullOrEmpty(originalPathField) ? "" : dr[originalPathField].ToString();
                    if (orPath != "")
                        aDoc.SupportPath = aDoc.SupportPath + ";" + Path.GetDirectoryName(orPath);

                    // The post-load steps run only on success: marked blocks are recoloured, file
                    // permissions are set to Allowed and images are prepared.
                    loaded = aDoc.LoadFromMemory(mos, true);
                    if(loaded)
                    {
                        aDoc.SetBlock4MarkEntitiesColor();
                        aDoc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.Allowed;
                        aDoc.PrepareImages();
                    }
                }
                finally
                {
                    aDoc.SupportPath = savedSupportPath;
                }
                //-------------------------------------------------------------------
                if (!loaded) 
                {
                    // The failure message is the localized "DocCannotBeLoaded" text, followed on a
                    // new line by any collected load error. It is thrown after the support path
                    // has been restored.
                    string errStr = ResourceMngr.GetStrRsrc("DocCannotBeLoaded");
                    if (m_OpeningDwgError != "")
                        errStr += "\r\n" + m_OpeningDwgError;
                    ilLIB.ThrowException(errStr);
                }
            }
            finally
            {
                // The handler is detached in finally, so it does not stay subscribed to this
                // document after a throw.
                aDoc.GenericError -= aDoc_GenericError;
            }
            //-------------------------------------------------------------------
            mos.Dispose();
            mos = null;
            //-------------------------------------------------------------------
            ilLIB.ClearMem();
        }
            
        /// <summary>
        /// Creates a fresh document, loads it from the row and returns it. The row must contain a
        /// DRNGGID column and, through the default originalPathField, a DRNGOriginalPath column.
        /// </summary>
        public static vdDocument DocFromDataRow(DataRow dr, string docFieldName = "")
        {
            //-------------------------------------------------------------------
            string fieldname = string.IsNullOrEmpty(docFieldName) ? "DRNGDoc" : docFieldName;
            if (dr[fieldname] == DBNull.Value)
                ilLIB.ThrowExceptionSNH("Doc from data row is null-2");
            vdDocumentComponent doc = new vdDocumentComponent();
            // Undo is disabled and actions are frozen while loading, so the load is not recorded
            // in the undo history. Both are switched back after EnsureDefaults, in reverse order.
            doc.Document.UndoHistory.PushEnable(false);
            doc.Document.ClearAll();
            doc.Document.FreezeActions = true;
            DocFromDataRow(dr, doc.Document, dr["DRNGGID"].ToString(), fieldname);
            doc.Document.EnsureDefaults();
            doc.Document.FreezeActions = false;
            doc.Document.UndoHistory.PopEnable();
            //-------------------------------------------------------------------
            return doc.Document;
        }


        public static vdXProperty DocXProp(vdDocument aDoc, string XPropName)
        {
            //-------------------------------------------------------------------
            return aDoc.Model.UpdateXProp(XPropName, null);
        }

        /// <summary>
        /// Only blocks whose IsBlock4Mark property reads "1" are passed to the vdBlock overload; a
        /// null document does nothing.
        /// </summary>
        public static void SetBlock4MarkEntitiesColor(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc == null)
                return;
            //-------------------------------------------------------------------
            foreach (vdBlock bl in doc.Blocks)
                if(bl.XPropValStr(IsBlock4Mark) == "1")
                    bl.SetBlock4MarkEntitiesColor();
        }

        //-------------------------------------------------------------------
        private static vdSelection GetHighLighted(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc == null)
                return null;
            //-------------------------------------------------------------------
            vdSelection sel = new vdSelection("highlight");
            // The selection is bound to the document without being registered in it.
            sel.SetUnRegisterDocument(doc);
            vdFilterObject filter = new vdFilterObject();
            // FilterSelect asks Filter_HighLighted about each figure and keeps only the figures
            // that have HighLight set.
            filter.FilterProperty += Filter_HighLighted;
            sel.FilterSelect(filter);
            return sel;
        }

        private static void Filter_HighLighted(vdFilterObject sender, vdFigure fig, ref bool AddTo)
        {
            //-------------------------------------------------------------------
            AddTo = fig.HighLight;
        }

        /// <summary>
        /// Turns off highlighting on every figure found by GetHighLighted. UpdateEx refreshes each
        /// figure so the change is drawn.
        /// </summary>
        public static void ClearHighlighted(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc == null)
                return;
            //-------------------------------------------------------------------            
            vdSelection sel = doc.GetHighLighted();
            foreach (vdFigure fig in sel)
            {
                fig.HighLight = false;
                fig.UpdateEx();
            }
        }
        //-------------------------------------------------------------------
        public static void IsModified(this vdDocument doc, bool isModified)
        {
            //-------------------------------------------------------------------
            doc.SetXProp(xpropDocIsModified, isModified ? 1 : 0);
        }
        /// <summary>
        /// Reads the flag written by the setter above; any stored value other than "1" counts as
        /// unmodified.
        /// </summary>
        public static bool IsModified(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            return doc.GetXPropStr(xpropDocIsModified) == "1";
        }

        //-------------------------------------------------------------------
        public static void DrawScale(this vdDocument doc, ProjectDomain proj)
        {
            //-------------------------------------------------------------------
            Box bx = doc.ActiveLayOut.Entities.GetBoundingBox(false, true);
            // Places a scale bar near the lower left of the layout extents. The bar is one tenth
            // of the extents' width long and starts one hundredth of that width in from the left.
            // For extents 1000 wide and 500 high, boundWidth is 100, x is Left + 10 and y is
            // Bottom + 5.
            double boundWidth = bx.Width / 10;
            double boundHeight = bx.Height;
            double x = bx.Left + boundWidth / 10;
            double y = bx.Bottom + boundHeight / 100;
            gPoint st = new gPoint(x, y);
            gPoint ed = new gPoint(x + boundWidth, y);
            vdLine line = new vdLine(doc, st, ed);
            line.setDocumentDefaults();
            line.PenColor = new vdColor(Color.Black);
            line.Layer = doc.GetLayer(SpecialLayers.Notes, true);
            doc.ActiveLayOut.Entities.AddItem(line);
            vdText scaleText = new vdText();
            scaleText.SetUnRegisterDocument(doc);
            scaleText.setDocumentDefaults();
            scaleText.Layer = doc.GetLayer(SpecialLayers.Notes, true);
            // The label uses the GlobalScale token of the sheet's ScaleSpec first, then the whole
            // ScaleSpec, then "1:1", followed by the unit in brackets, for example "Scale 1:50
            // (m)".
            string scaleStr = doc.DrawingPropsOfSheet(proj).ScaleSpec;                                             // "" in activate exn unflagged drawings
            string scaleStr2 = scaleStr.ReadToken(ScaleSpecItems.GlobalScale.ToString(),";");
            scaleText.TextString = "Scale " + (scaleStr2 != "" ? scaleStr2 : scaleStr != "" ? scaleStr : "1:1") + "  (" +
                           doc.DrawingPropsOfSheet(proj).Unit + ")";
            // The text starts at one hundredth of the extents' height and shrinks by 10% per pass
            // until its width is at most a third of the bar. With the numbers above, it starts at
            // height 5 and must fit within about 33.3.
            scaleText.Height = boundHeight / 100;
            while (true)
            {
                scaleText.Update();
                if (scaleText.BoundingBox.Width <= boundWidth / 3)
                {
                    break;
                }
                scaleText.Height = scaleText.Height - scaleText.Height / 10;
            }
            // The label begins one third of the way along the bar and sits just below it on its
            // baseline, lowered by two thousandths of the extents' height (1 unit for a height of
            // 500).
            scaleText.InsertionPoint = new gPoint(x + boundWidth / 3, y - 2 * (boundHeight / 1000));
            scaleText.PenColor = new vdColor(Color.Black);
            scaleText.VerJustify = VdConstVerJust.VdTextVerBaseLine;
            doc.ActiveLayOut.Entities.AddItem(scaleText);
            doc.Redraw(true);
        }
        //-------------------------------------------------------------------
        public static DrawingOperationMode OperationMode(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            string omStr = doc.GetXPropStr(xpropSheetOperationMode);
            //-------------------------------------------------------------------
            // Activated Drawing -> Vector Mode
            //-------------------------------------------------------------------
            if (string.IsNullOrEmpty(omStr))
                return DrawingOperationMode.Vector;
            //-------------------------------------------------------------------
            return omStr.ObjectToEnum<DrawingOperationMode>();
        }
        
        /// <summary>
        /// Replaces the current selection with fig, or only clears it when fig is null.
        /// </summary>
        public static void SelectFigure(this vdDocument doc, vdFigure fig)
        {
            //-------------------------------------------------------------------
            // Select figure
            //-------------------------------------------------------------------
            ClearSelection(doc);
            if (fig != null)
                AddToSelection(fig, null);
        }

        /// <summary>
        /// Returns true only for a left-button press while the active action is not a rectangle
        /// pick, point pick or grip move. In those three cases, and for any other button, it
        /// returns false.
        /// </summary>
        public static bool HandleMouseDown(this vdDocument doc, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return false;
            //-------------------------------------------------------------------
            BaseAction ba = doc.ActiveLayOut.ActiveAction;
            //-------------------------------------------------------------------
            if (ba is ActionGetRectFromPointSelectDCS)
                return false;
            //-------------------------------------------------------------------
            if (ba is ActionGetPoint)
                return false;
            //-------------------------------------------------------------------
            if (ba is CmdMoveGripPoints)
                return false;
            //-------------------------------------------------------------------
            return true;
        }

        /// <summary>
        /// Lets the user drag a rectangle starting at the current mouse position and returns the
        /// objects inside it, or null if no rectangle was given.
        /// </summary>
        public static SelectedObjectArray DoWindowSelectionEx(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            Box bounds = null;
            bool pointCaptured = false;
            // The mouse location is converted from world to view coordinates because
            // getUserRectViewCS works in the view system.
            gPoint pnt = doc.World2ViewMatrix.Transform(doc.ActiveLayOut.OverAllActiveAction.MouseLocation);
            doc.ActionUtility.getUserRectViewCS(pnt, true, ref bounds, ref pointCaptured);
            //-------------------------------------------------------------------
            if (bounds != null)
            {
                try
                {
                    // The wait cursor is reset to the default in finally, even if the selection
                    // throws.
                    Cursor.Current = Cursors.WaitCursor;
                    return doc.ActiveLayOut.GetTransformedSelectedObjects(bounds.TogPoints(), true);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the active hatch with a solid or pattern fill, sets Solid2dTransparency to 100
        /// and copies aColor into the fill colour. Later hatches use these settings.
        /// </summary>
        public static void SetAreaHatch(this vdDocument doc, vdColor aColor, bool isSolid)
        {
            //-------------------------------------------------------------------
            if (isSolid)
                doc.ActiveHatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
            else
                doc.ActiveHatchProperties = new vdHatchProperties(VdConstFill.VdFillModePattern);
            doc.ActiveHatchProperties.Solid2dTransparency = 100;
            doc.ActiveHatchProperties.FillColor.CopyFrom(aColor);
        }

        /// <summary>
        /// A new no-fill hatch is created only when a fill is active, so repeated calls keep the
        /// same object.
        /// </summary>
        public static void ResetAreaHatch(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc.ActiveHatchProperties.FillMode != VdConstFill.VdFillModeNone)
                doc.ActiveHatchProperties = new vdHatchProperties(VdConstFill.VdFillModeNone);
        }
        
        /// <summary>
        /// Chooses the zoom by a case-insensitive substring of the bar item's name. The tests run
        /// in order, so a name containing both "ZoomIn" and "ZoomWindow" zooms in, and a name
        /// matching none of the four does nothing.
        /// </summary>
        public static void ZoomAction(this vdDocument doc, DevExpress.XtraBars.BarItem bi)
        {
            //-------------------------------------------------------------------
            if (bi.Name.IndexOf("ZoomIn", StringComparison.InvariantCultureIgnoreCase) >= 0)
                vdCommandAction.ZoomIn_Ex(doc);
            else if (bi.Name.IndexOf("ZoomOut", StringComparison.InvariantCultureIgnoreCase) >= 0)
                vdCommandAction.ZoomOut_Ex(doc);
            else if (bi.Name.IndexOf("ZoomWindow", StringComparison.InvariantCultureIgnoreCase) >= 0)
                doc.ZoomW();
            else if (bi.Name.IndexOf("ZoomExtents", StringComparison.InvariantCultureIgnoreCase) >= 0)
                vdCommandAction.ZoomE_Ex(doc);
        }

        /// <summary>
        /// Shows the printer setup dialog for doc and returns null unless it is confirmed with OK.
        /// </summary>
        static vdPrint GetPrinter(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            vdPrint vPrint = new VectorDraw.Professional.vdObjects.vdPrint();
            vPrint.SetUnRegisterDocument(doc);
            if (vPrint.PrinterSetup() != DialogResult.OK)
                return null;
            //-------------------------------------------------------------------
            return vPrint;
        }

        /// <summary>
        /// Prints all sheets using the printer chosen for the first sheet. An empty list or a
        /// cancelled setup prints nothing.
        /// </summary>
        public static void DoPrint(List<vdDocument> sheets)
        {
            //-------------------------------------------------------------------
            if (sheets.Count == 0)
                return;
            vdPrint vPrint = GetPrinter(sheets[0]);
            if (vPrint == null)
                return;
            PrintDocument pr = new PrintDocument();
            // The print document comes from the printer's properties. OnStartPrint and OnEndPrint
            // are each called once around the whole sheet loop rather than once per sheet.
            pr = vPrint.UpdatePrinterFromProperties();
            PrintEventArgs e = new PrintEventArgs();
            pr.DocumentName = "Measurements";
            // If the printer's default page settings are not colour, the palette switches to black
            // and white.
            if (!pr.DefaultPageSettings.Color)
            {
                vPrint.ColorPalette = vdRender.ColorDisplay.BlackWhite;
                vPrint.Update();
            }
            pr.PrintController = new StandardPrintController();
            pr.PrintController.OnStartPrint(pr, e);
            //-------------------------------------------------------------------
            foreach (vdDocument ddoc in sheets)
            {
                // visibleSaved holds the IsFrozen result for the Regions layer. The finally block
                // passes it back to SetFrozen, so the layer returns to that state even if printing
                // throws.
                bool visibleSaved = IsFrozen(ddoc.GetLayer(SpecialLayers.Regions, true));
                try
                {
                    //-------------------------------------------------------------------
                    // hide measurement regions if there are any
                    //-------------------------------------------------------------------
                    SetFrozen(ddoc.GetLayer(SpecialLayers.Regions, true), true, true, false);
                    //-------------------------------------------------------------------
                    ddoc.Print(vPrint);
                }
                finally
                {
                    //-------------------------------------------------------------------
                    SetFrozen(ddoc.GetLayer(SpecialLayers.Regions, true), visibleSaved, false, false);
                    //-------------------------------------------------------------------
                }
            }
            pr.PrintController.OnEndPrint(pr, e);
        }

        /// <summary>
        /// Prints one page per rectangle on the Regions layer, each page framed to that rectangle,
        /// or a single page of the drawing extents when there is no rectangle. DoPrint freezes that
        /// layer beforehand, so the rectangles set the print windows while being hidden.
        /// </summary>
        public static void Print(this vdDocument doc, vdPrint printer)
        {
            //-------------------------------------------------------------------
            // top - bottom - left right
            //-------------------------------------------------------------------
            int[] aMarginMods = new int[] {
                                                20, 20, 20, 20
                                          };
            //-------------------------------------------------------------------
            printer.SetLayout(doc.Model);
            bool hasBounderies = false;
            vdLayer rlr = doc.GetLayer(SpecialLayers.Regions, true);
            if (rlr != null)
            {
                vdEntities rEnts = rlr.GetReferenceObjects();
                foreach (vdFigure ent in rEnts)
                {
                    //-------------------------------------------------------------------
                    // measurement regions
                    //-------------------------------------------------------------------
                    if (ent is vdRect)
                    {
                        hasBounderies = true;
                        //-------------------------------------------------------------------
                        printer.margins = new MARGINS(aMarginMods[0], aMarginMods[1], aMarginMods[2], aMarginMods[3]);
                        gPoints gpts = new gPoints();
                        // Sample points are taken in the rectangle's own coordinate system and
                        // moved to world coordinates by its ECS matrix. Points 0 and 2, converted
                        // to the layout's view system, become the corners of the print window.
                        gpts.AddRange((ent as vdRect).GetSamplePoints(0, 0));
                        (ent as vdRect).ECSMatrix.Transform(gpts);
                        gPoint st = printer.Layout.World2ViewMatrix.Transform(new gPoint(gpts[0]));
                        gPoint ed = printer.Layout.World2ViewMatrix.Transform(new gPoint(gpts[2]));
                        printer.PrintWindow = new Box(st, ed);
                        // Each window is scaled to fit and centred before its page is sent, with
                        // margins of 20 on every side.
                        printer.PrintScaleToFit();
                        printer.CenterDrawingToPaper();
                        printer.Update();
                        printer.PrintOutPage();
                    }
                }
            }
            //-------------------------------------------------------------------
            // no measurement region --> Print extents
            //-------------------------------------------------------------------
            if (!hasBounderies)
            {
                // For extents, the top margin keeps the larger of 20 and the printer's current top
                // margin, and the other sides are set to 20.
                printer.margins = new MARGINS(aMarginMods[0],
                                              Math.Max(aMarginMods[1], printer.margins.Top),
                                              aMarginMods[2], aMarginMods[3]);
                printer.PrintExtents();
                printer.PrintScaleToFit();
                printer.CenterDrawingToPaper();
                printer.Update();
                printer.PrintOutPage();
            }
        }
        //-------------------------------------------------------------------
        // OnFigureMousemove works only when SelectionPreview is true
        //-------------------------------------------------------------------
        public static void PrepareOnFigureMouseOverEvent(this vdDocument doc)
        {
            // Turns on selection preview so figure mouse-over events fire, limited to selection
            // with 3D-style visibility. The preview colour is fully transparent.
            doc.GlobalRenderProperties.SelectionPreview = vdRenderGlobalProperties.SelectionPreviewFlags.On |
                                                          vdRenderGlobalProperties.SelectionPreviewFlags.SelectionOnly |
                                                          vdRenderGlobalProperties.SelectionPreviewFlags.Style3DVisibility;
            doc.GlobalRenderProperties.SelectionPreviewColor = Color.FromArgb(0, 0, 0, 0);
        }

        /// <summary>
        /// Returns the placeholder layer, adding it with document defaults on first use, so later
        /// calls find and return the same layer.
        /// </summary>
        public static vdLayer EmptyLayer(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            vdLayer res = doc.Layers.FindName(EmptyLayerName);
            if (res == null)
            {
                res = new vdLayer();
                res.Name = EmptyLayerName;
                res.SetUnRegisterDocument(doc);
                res.setDocumentDefaults();
                doc.Layers.AddItem(res);
            }
            return res;
        }

        /// <summary>
        /// Returns the figure under the mouse that lies directly in the main drawing block. Hits
        /// with no owner, such as regions or rulers, and hits inside more than one insert are
        /// skipped. With returnFirst, the first hit is returned whatever its owners.
        /// </summary>
        public static TransformedFigure GetFigureOnMouse(this vdDocument doc, bool returnFirst = false)
        {
            //-------------------------------------------------------------------
            SelectedObjectArray soa = doc.GetObjectsArray();
            if (soa == null)
                return null;
            //-------------------------------------------------------------------
            vdInsert md = doc.MainDrawing();
            //-------------------------------------------------------------------
            foreach (SelectedObject so in soa)
            {
                if (returnFirst)
                    return so.SelectedEntity;
                // a measurement region or a ruler
                if (so.Owners == null || so.Owners.Count == 0 || so.Owners.Count > 1)
                    continue;
                // owner --> insert
                vdInsert ins = so.Owners[0].Entity as vdInsert;
                // Only an owner that is the main drawing insert counts, so a null main drawing
                // rejects every hit that has an owner.
                if (ins == null || ins != md)
                    continue;
                return so.SelectedEntity;
            }
            return null;
        }

        /// <summary>
        /// Returns the top-level item of the main drawing under the mouse. The last owner must be
        /// the main drawing insert; the owner just before it is returned, or the entity itself when
        /// that insert is its only owner. With owners [a, b, main] the result is b; with [main] it
        /// is the entity.
        /// </summary>
        public static TransformedFigure GetMainDrawingFigureOnMouse(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            SelectedObjectArray soa = doc.GetObjectsArray();
            if (soa == null)
                return null;
            //-------------------------------------------------------------------
            vdInsert mr = doc.MainDrawing();
            foreach (SelectedObject so in soa)
            {
                //-------------------------------------------------------------------
                if (so.Owners == null || so.Owners.Count == 0)
                    continue;
                vdInsert ins = so.Owners[so.Owners.Count - 1].Entity as vdInsert;       //between block (=>insert) and entity
                if (ins == null || ins != mr)
                    continue;
                if (so.Owners.Count > 1)
                    return so.Owners[so.Owners.Count - 2];
                else
                    return so.SelectedEntity;
            }
            return null;
        }

        /// <summary>
        /// Collects the objects inside a square pick box around the mouse. Returns null when there
        /// is no active layout, action or mouse location.
        /// </summary>
        static SelectedObjectArray GetObjectsArray(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc.ActiveLayOut == null)
                return null;
            //-------------------------------------------------------------------
            if (doc.ActiveLayOut.OverAllActiveAction == null)
                return null;
            //-------------------------------------------------------------------
            gPoint actLocation = doc.ActiveLayOut.OverAllActiveAction.MouseLocation;
            //-------------------------------------------------------------------
            if (actLocation != null)
            {
                gPoint px = doc.World2PixelMatrix.Transform(actLocation);
                int pickSize = doc.ActiveLayOut.Render.GlobalProperties.PickSize;
                // The box is PickSize pixels wide and centred on the mouse: PickSize 10 at pixel
                // (200, 150) gives corners (195, 145) and (205, 155). Integer halving makes an odd
                // size one pixel smaller, so 7 gives a box 6 wide.
                Point pnt1 = new Point((int)px.x - pickSize/2, (int)px.y - pickSize/2);
                Point pnt2 = new Point((int)px.x + pickSize/2, (int)px.y + pickSize/2);
                gPoints pnts = new gPoints();
                // The pixel corners are converted to view coordinates, the system in which they
                // are passed to GetTransformedSelectedObjects.
                pnts.Add(doc.ActiveLayOut.Render.Pixel2View(pnt1));
                pnts.Add(doc.ActiveLayOut.Render.Pixel2View(pnt2));
                return doc.ActiveLayOut.GetTransformedSelectedObjects(pnts, true);
            }
            return null;
        }

        /// <summary>
        /// Returns the stored osnap mode as an integer. When none is stored, vector drawings get
        /// DefaultOsnapMode and others get 0. A stored value that is not an integer makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public static int GetOsnapMode(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            string s = doc.GetXPropStr(OsnapModeStr);
            return s != "" ? Convert.ToInt32(s) : doc.DrngOfSheetIsVector() ? (int)DefaultOsnapMode : 0;
        }

        /// <summary>
        /// Writes the current osnap mode to the document. Only when nothing is stored yet and osnap
        /// is off does it store the default for the drawing type instead; once a value exists, an
        /// off state is saved as it is.
        /// </summary>
        public static void StoreOsnapMode(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            if (doc.Model.XProperties.FindName(OsnapModeStr) == null &&
                doc.osnapMode == OsnapMode.pNoOsnapMode)
                doc.SetXProp(OsnapModeStr, doc.DrngOfSheetIsVector() ? (int)DefaultOsnapMode : 0);
            else
                doc.SetXProp(OsnapModeStr, (int)doc.osnapMode);
        }

        /// <summary>
        /// Applies or suspends osnap, using storedOsnapMode to carry the mode across calls. An
        /// empty stored mode is replaced by DefaultOsnapMode and applied, even when disableOsnaps
        /// is true. Otherwise, enabling restores the stored mode, and disabling saves the current
        /// mode into it before switching to pNonePointMode.
        /// </summary>
        public static void SetOsnap(this vdDocument doc, bool disableOsnaps, ref OsnapMode storedOsnapMode)
        {
            //-------------------------------------------------------------------
            if (storedOsnapMode == OsnapMode.pNonePointMode || storedOsnapMode == OsnapMode.pNoOsnapMode)
            {
                storedOsnapMode = DefaultOsnapMode;
                doc.osnapMode = storedOsnapMode;
            }
            else if (!disableOsnaps)
                doc.osnapMode = storedOsnapMode;
            else
            {
                //-------------------------------------------------------------------
                // Not putting dbOsnapWhenCommandRunning on MouseMove parameters
                // leaves osnap on but does not show osnap point
                //-------------------------------------------------------------------
                storedOsnapMode = doc.osnapMode;
                // The mode in effect before this call is what a later enabling call restores
                // through storedOsnapMode.
                doc.osnapMode = OsnapMode.pNonePointMode;
                //-------------------------------------------------------------------
                // Hide Osnap points on active layout
                //-------------------------------------------------------------------
                BaseAction ba = doc.ActiveLayOut.OverAllActiveAction;
                if (ba != null)
                {
                    // clear all osnapPoints from memory
                    ba.SetOsnapPoints(null, null);
                    ba.Hide();
                }
            }
        }

        /// <summary>
        /// Runs the zoom-window command with file permissions set to Allowed. The finally block
        /// restores the previous permissions, even if the command throws.
        /// </summary>
        public static void ZoomW(this vdDocument doc)
        {
            //-------------------------------------------------------------------
            vdFileProperties.FilePermissionsEnum savedPermissions = doc.FileProperties.FilePermissions;
            try
            {
                doc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.Allowed;
                vdCommandAction.ZoomW_Ex(doc);
            }
            finally
            {
                doc.FileProperties.FilePermissions = savedPermissions;
            }
        }
    }
}
