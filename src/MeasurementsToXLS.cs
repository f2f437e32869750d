/*
 * Builds measurement report pages from project drawings and exports them to an Excel workbook.
 * AnalyzeMeasurements walks measurement rows and their layers, and AnalyzeRegions walks rectangles
 * on a regions layer. Each run resets fPages and collects page descriptions. BuildPages then
 * copies each page's figures into a shared in-memory global document and annotates them with
 * length or area expressions. CreateBlocks moves every page's entities into a block and lays the
 * pages out left to right, either as plain pages or by filling a loaded template with the image,
 * calculation table, plan thumbnail and work-package table. XLSFlexCell reads those tables and
 * page images back from the global document and writes cells, formulas and pictures to a FlexCel
 * workbook. fOpenDocs caches loaded documents by GID, with the empty GUID reserved for the global
 * document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using exnGenerateXLS;
using FlexCel.Core;
using DevExpress.XtraEditors;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using ExnIPC;
using ILStandardLIB;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using Extensions;
using Licensing;
using Activatar;

namespace ObroRel
{
    /// <summary>
    /// Instances are stateful: fPages, ftbParams and fWaitFrm are shared by the analysis, layout
    /// and export steps. An export or form transfer therefore relies on a previous
    /// AnalyzeMeasurements or AnalyzeRegions call on the same object.
    /// </summary>
    public class MeasurementsToXLS
    {
        /// <summary>
        /// A4 sizes, used by PageHeight and PageWidth whenever no template block can be loaded.
        /// </summary>
        private const double A4Height = 29.7;
        private const double A4Width = 21.0;
        /// <summary>
        /// Extended-property names written onto copied figures and page objects, and read back
        /// later. For example, GetPageFigures and GetMeasurementsText read EXPR, FigLabel and
        /// MeasurementInstanceType, which AnalyseFigureOfPage writes. Changing a value breaks that
        /// round trip.
        /// </summary>
        private const string XPROP_FIG_EXPR = "EXPR";
        private const string XPROP_TOTAL_AREA = "TotalArea";
        public const string XPROP_IS_PAGE_RECT = "IsPageRect";
        private const string XPROP_FIG_LABEL = "FigLabel";
        public const string XPROP_PAGE_NO = "PageNo";
        private const string XPROP_MSRMNT_INSTANCE_NO = "MeasurementInstanceNo";
        private const string XPROP_FIG_MSRMNT_INSTANCE_TYPE = "MeasurementInstanceType";
        private const string XPROP_FIG_SOURCE_FIG_ID = "SourceFigId";
        public const string XPROP_IS_PORTRAIT = "IsPortrait";
        public const string XPROP_FIG_IS_POSITIVE = "IsPositive";
        public const string XPROP_INS_ID = "InsId";
        public const string XPROP_ROW_NO = "RowNo";
        public const string XPROP_COLUMN_NO = "ColumnNo";
        private const string CELLS_XTRA_INFO = "CellsXtraInfo";
        private const string XPROP_TEXT_ROWS = "TextRows";
        public const string REGIONS_DOC_BLOCK = "RegionsDocBlock";
        private const string PAGE_FIGS = "PageFigs";
        private const string SOURCE_DOC_GID = "SourceDocGID";
        /// <summary>
        /// Prefix of every per-page layer name. Examples are LR_PAGE_3 for figures, and
        /// LR_PAGE_3_PageTemplate, LR_PAGE_3_TEXTS, LR_PAGE_3_THUMBNAIL and
        /// LR_PAGE_3_PageBackground. PrepareBlock gathers every layer that starts with LR_PAGE_3_
        /// into page 3.
        /// </summary>
        public const string LR_PAGE_PROTHEMA = "LR_PAGE_";
        public const string PAGE_TEMPLATE = "PageTemplate";
        public const string PAGE_BACKGROUND = "PageBackground";
        public const string PAGE_TEMPLATE_BLOCK_NAME = "PageTemplateBlock";
        private const string PAGE_TEXTS = "TEXTS";
        private const string PAGE_THUMBNAIL = "THUMBNAIL";
        private const string PAGE_THUMBNAIL_FIGURES = "THUMBNAIL_FIGURES";
        private const string FIGURES_SEPARATOR = "$$";
        private const string PAGE_BACKGROUND_BOUNDING_BOX = "PageBackgroundBoundingBox";
        public const string LABEL_IMAGE = "IMAGE";
        private const string LABEL_CALCULATIONS = "CALCULATIONS";
        private const string LABEL_PLAN = "PLAN";
        private const string LABEL_WPS = "WPS";
        private const string LABEL_PAGE_NO = "PageNo";

        /// <summary>
        /// Document cache keyed by GID string, created lazily by GetDoc. The key
        /// Guid.Empty.ToString() holds the blank global document that receives all generated pages.
        /// </summary>
        private Dictionary<string, vdDocument> fOpenDocs = null;
        /// <summary>
        /// Page number to page description. Each value is a semicolon-separated token string with
        /// SourceDocGID, MSRMNTGID, PageBackgroundBoundingBox and PageFigs. InitFigsPage numbers
        /// pages Count+1, so the keys run 1..Count without gaps.
        /// </summary>
        private Dictionary<int, String> fPages = null;
        private TemplateParams fTemplateSetupParams = null;
        private string fTemplateFilename = string.Empty;
        /// <summary>
        /// Table-building state, created at the start of GetMeasurementsText and GetWPTexts and
        /// nulled in their finally blocks. AddMeasurementTableRow and HandleHeaderFooterEx
        /// dereference it, so they work only inside those calls.
        /// </summary>
        private TextBuilderParams ftbParams = null;
        /// <summary>
        /// Set only while a progress callback runs. Outside that window ShowWaitMsg does nothing
        /// and never reports a cancel.
        /// </summary>
        private ilWaitFrm fWaitFrm = null;
        private DataTable m_MeasurementInstances = null;

        /// <summary>
        /// Layer visibility list set by AnalyzeRegions. GetDoc applies it to source documents when
        /// they are first loaded, so documents already in the cache keep their earlier visibility.
        /// </summary>
        private string m_VisibleLayers = "";

        public MeasurementsToXLS(ProjectDomain Proj, string TemplateFilename, bool RegionsPrinting)
        {
            this.Proj = Proj;
            this.RegionsPrinting = RegionsPrinting;
            fTemplateFilename = TemplateFilename;
        }

        /// <summary>
        /// Loads the measurement-instance table from the host services on first access and keeps it
        /// for the lifetime of this object. Later changes in the host are not seen.
        /// </summary>
        private DataTable MeasurementInstances
        {
            get
            {
                if (m_MeasurementInstances == null)
                {
                    m_MeasurementInstances = Proj.Services.LoadData(Proj.OperationId,
                                                                null,
                                                                new HostServices.DataItem[] { HostServices.DataItem.MSRMNT_INSTANCE },
                                                                null,
                                                                null,
                                                                HostServices.ObjectUseMode.ReadOnly,
                                                                null).Tables[0];
                }
                return m_MeasurementInstances;
            }
        }

        /// <summary>
        /// Filters the cached instance table by measurement GID and instance id. Any result other
        /// than exactly one row goes to ilLIB.ThrowExceptionSNH. The GID is placed inside quotes in
        /// the filter expression.
        /// </summary>
        private DataRow MeasurementInstanceRow(string msrmntGID, int miId)
        {
            DataRow[] rows = MeasurementInstances.Select(string.Format("(MIMeasurementGID = '{0}') and (MIId = {1})", msrmntGID, miId));
            if (rows.Length != 1)
            {
                ilLIB.ThrowExceptionSNH("Measurement instance not found");
            }
            return rows[0];
        }

        /// <summary>
        /// The empty GUID is never loaded from the database by GetDoc, so this is a blank document
        /// that holds copied figures, page blocks and layout.
        /// </summary>
        private vdDocument GlobalDoc
        {
            get
            {
                Guid globalDocGID = Guid.Empty;
                return GetDoc(globalDocGID.ToString());
            }
        }

        /// <summary>
        /// Returns a cached document, or creates, loads and caches a new one. Loading runs with
        /// undo disabled and the action stack frozen, and the two are pushed and popped in mirrored
        /// order. If SheetFromDB throws, nothing is added to the cache, so the next call with that
        /// GID tries again.
        /// </summary>
        private vdDocument GetDoc(string docGID)
        {
            if (this.fOpenDocs == null)
            {
                fOpenDocs = new Dictionary<string, vdDocument>();
            }
            vdDocument ret;
            if (!this.fOpenDocs.TryGetValue(docGID, out ret))
            {
                vdDocumentComponent doc = new vdDocumentComponent();
                ret = doc.Document;
                ret.UndoHistory.PushEnable(false);
                ret.ClearAll();
                ret.FreezeActionsStack.Push(true);
                if (docGID != Guid.Empty.ToString())
                {
                    try
                    {
                        // The DWG handlers are attached only for the duration of SheetFromDB, and
                        // the finally block detaches them even when loading throws.
                        ret.OnIsValidOpenFormat += new vdDocument.IsValidOpenFormatEventHandler(doc_OnIsValidOpenFormat);
                        ret.OnLoadUnknownFileName += new vdDocument.LoadUnknownFileName(doc_OnLoadUnknownFileName);

                        Proj.ProjectDrawingsManagement.SheetFromDB(ret, docGID.ToString(), true, true);
                    }
                    finally
                    {
                        // A new delegate instance detaches the handler because delegate equality
                        // compares target and method.
                        ret.OnIsValidOpenFormat -= new vdDocument.IsValidOpenFormatEventHandler(doc_OnIsValidOpenFormat);
                        ret.OnLoadUnknownFileName -= new vdDocument.LoadUnknownFileName(doc_OnLoadUnknownFileName);
                    }
                }
                ret.EnsureDefaults();
                ret.FreezeActionsStack.Pop();
                ret.UndoHistory.PopEnable();
                // Visibility is applied after EnsureDefaults and after the undo state is restored,
                // and only to real source documents.
                if (m_VisibleLayers != "" && docGID != Guid.Empty.ToString() && ret != null)
                    ret.SetLayersVisibility(m_VisibleLayers, true, null, false);

                this.fOpenDocs.Add(docGID, ret);
            }
            return ret;
        }

        /// <summary>
        /// Accepts unknown .dwg files only when the DWG licence feature is present. It opens the
        /// file with undo disabled and actions frozen, and reports success as OpenDwg's result. Any
        /// other file leaves success false.
        /// </summary>
        private void doc_OnLoadUnknownFileName(object sender, string fileName, out bool success)
        {
            vdDocument doc = sender as vdDocument;
            success = false;
            if ((fileName.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase)) && LicenseController.FeatureSupported(LicenseController.dwg))
            {
                doc.UndoHistory.PushEnable(false);
                doc.FreezeActionsStack.Push(true);

                success = doc.OpenDwg(fileName);
                       
                doc.FreezeActionsStack.Pop();
                doc.UndoHistory.PopEnable();
            }
        }

        /// <summary>
        /// Marks only extensions ending in .dwg, in any letter case, as valid to open.
        /// </summary>
        private void doc_OnIsValidOpenFormat(object sender, string extension, ref bool success)
        {
            success = extension.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collects the page rectangles on the active layout that BlockToPage flagged with
        /// IsPageRect=1 and that sit on unfrozen layers, keyed by their PageNo. Two visible
        /// rectangles with the same PageNo make Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, vdRect> GetVisiblePages(vdDocument doc)
        {
            Dictionary<int, vdRect> ret = new Dictionary<int, vdRect>();
            foreach (vdFigure fig in doc.ActiveLayOut.Entities)
                if ((fig is vdRect) && (fig.GetXPropStr(XPROP_IS_PAGE_RECT) == "1") && (!fig.Layer.IsFrozen()))
                    ret.Add(Convert.ToInt32(fig.GetXPropStr(XPROP_PAGE_NO)), fig as vdRect);
            return ret;
        }

        /// <summary>
        /// The main layer of a page, e.g. LR_PAGE_4_PageTemplate for page 4. BlockToPage,
        /// BlockToRect and FillTemplate put page content here, and XLSFlexCell skips a page whose
        /// layer is frozen.
        /// </summary>
        private vdLayer MainPageLayer(vdDocument doc, int pageNo)
        {
            return doc.GetLayer(LR_PAGE_PROTHEMA + pageNo.ToString() + "_PageTemplate", false);
        }

        private bool RegionsPrinting
        {
            get;set;
        }

        /// <summary>
        /// Loaded on first read. AddWPTableRow, AddMeasurementTableRow, AdjustBlockTextSize,
        /// PrepareBlock and AddScale read fTemplateSetupParams directly. They depend on this
        /// property having been read earlier in the run, which IncludeMeasurement and CopyFigure
        /// do.
        /// </summary>
        public TemplateParams TemplateSetupParams
        {
            get
            {
                if (fTemplateSetupParams == null)
                    fTemplateSetupParams = TemplateParams.GetParams(Proj.Services);
                return fTemplateSetupParams;
            }
        }

        private ProjectDomain Proj
        {
            get;set;
        }

        private bool TemplatePrinting
        {
            get { return fTemplateFilename != string.Empty; }
        }

 
        /// <summary>
        /// Called at the start of each analysis callback so page numbering restarts at 1.
        /// </summary>
        private void ResetPages()
        {
            if (fPages == null)
                fPages = new Dictionary<int, string>();
            else
                fPages.Clear();
        }

        /// <summary>
        /// Uniform fit factor for a block inside a box, keeping the aspect ratio. A block
        /// relatively wider than the box is limited by width, otherwise by height. Example: block
        /// 10x5 into box 20x20 gives 10/5=2 &gt;= 20/20=1, so the result is 20/10=2.
        /// </summary>
        private double CalcScale(vdBlock blk, Box bx)
        {
            double widthSides = Math.Abs(bx.Width);
            double heightSides = Math.Abs(bx.Height);
            double blkWidth = blk.BoundingBox().Width;
            double blkHeight = blk.BoundingBox().Height;
            double ret;
            if (blkWidth / blkHeight >= widthSides / heightSides)
                ret = widthSides / blkWidth;
            else
                ret = heightSides / blkHeight;
            return ret;
        }

        /// <summary>
        /// Scales an insert uniformly to fit width x height. Without ScaleAlways, an insert that
        /// already fits is left unchanged and 1 is returned. The size is measured from the current
        /// bounding box and assigned as an absolute scale, so the insert is expected to start at
        /// scale 1. Example: insert 42x10 into 21x29.7 gives 4.2 &gt;= 0.707, so the scale is
        /// 21/42=0.5.
        /// </summary>
        private double ScaleBlock(vdInsert ins, double width, double height, bool ScaleAlways)
        {
            width = Math.Abs(width);
            height = Math.Abs(height);
            double widthIns = ins.BoundingBox.Width;
            double heightIns = ins.BoundingBox.Height;
            if (!ScaleAlways && width >= widthIns && height >= heightIns)
                return 1;
            if (widthIns / heightIns >= width / height)
                ins.Xscale = width / widthIns;
            else
                ins.Xscale = height / heightIns;
            ins.Yscale = ins.Xscale;
            ins.Update();
            return ins.Xscale;
        }

        /// <summary>
        /// Lays a block out as one page. It adds a page rectangle at x=Width tagged with page
        /// number and orientation, and a scaled insert whose top meets the page top. It then
        /// advances Width past the page so the next page sits to the right. A null block returns
        /// null and leaves Width unchanged.
        /// </summary>
        private vdInsert BlockToPage(vdDocument dc, vdBlock blk, bool isPortrait, bool ScaleAlways, ref double Width, int pageNo)
        {
            if (blk == null)
                return null;

            // Landscape swaps the dimensions: with no template, a landscape page is 29.7 wide and
            // 21.0 high.
            double pageWidth = isPortrait ? PageWidth : PageHeight;
            double pageHeight = isPortrait ? PageHeight : PageWidth;

            vdRect page = new vdRect(dc, new gPoint(Width, 0), pageWidth, pageHeight, 0);
            page.setDocumentDefaults();
            page.Layer = MainPageLayer(dc, pageNo);
            page.UpdateXProp(XPROP_IS_PAGE_RECT, "1");
            page.UpdateXProp(XPROP_PAGE_NO, pageNo);
            page.UpdateXProp(XPROP_IS_PORTRAIT, isPortrait ? "1" : "0");
            dc.Model.Entities.AddItem(page);

            vdInsert ins = new vdInsert(dc);
            ins.SetUnRegisterDocument(dc);
            ins.setDocumentDefaults();
            ins.Layer = page.Layer;
            ins.Block = blk;
            ScaleBlock(ins, pageWidth, pageHeight, ScaleAlways);
            // Blocks built by PrepareBlock have their origin at the bottom-left, so an insertion y
            // of pageHeight minus the insert height puts the top edge on the top of the page.
            ins.InsertionPoint = new gPoint(Width, pageHeight - ins.BoundingBox.Height);
            // Links the page rectangle to its insert by id.
            page.UpdateXProp(XPROP_INS_ID, ins.Id.ToString());
            dc.ActiveLayOut.Entities.AddItem(ins);

            // Example: an A4 portrait page at Width 0 leaves Width at 21.5, where the next page
            // starts.
            Width += pageWidth + 0.5; // 0.5 can be margin
            return ins;
        }

        /// <summary>
        /// Runs two passes. Custom objects go to the back first, then inserts of PageBackground
        /// blocks (named PageBackground_n by AddPageBackground). This leaves the backgrounds
        /// furthest back, behind the custom objects.
        /// </summary>
        private void SendCustomObjectsToBack(vdEntities ents)
        {
            // send custom objects to back
            foreach (vdFigure fig in ents)
                if (fig is vdALCObject)
                    ents.ChangeOrder(fig, true);

            foreach (vdFigure fig in ents)
                if (fig is vdInsert)
                    if ((fig as vdInsert).Block.Name.IndexOf(PAGE_BACKGROUND) == 0)
                        ents.ChangeOrder(fig, true);
        }

        /// <summary>
        /// Rounds, then formats with exactly decimalPlaces digits in the current culture. Example:
        /// 3.14159 with 2 gives "3.14", and 2 with 2 gives "2.00".
        /// </summary>
        private string Num2Str(double val, short decimalPlaces)
        {
            return Math.Round(val, decimalPlaces).ToString(string.Format("F{0}", decimalPlaces));
        }

        /// <summary>
        /// Returns the non-deleted figures with an EXPR property on the page's LR_PAGE_n layer,
        /// keyed for sorting. Null means the block has no page number or the layer is missing.
        /// </summary>
        private Dictionary<string, vdFigure> GetPageFigures(vdDocument doc, vdBlock blk)
        {
            int pageNo;
            if (!int.TryParse(blk.GetXPropStr(XPROP_PAGE_NO), out pageNo))
                return null;

            vdLayer layer = doc.Layers.FindName(LR_PAGE_PROTHEMA + pageNo.ToString());
            if (layer == null)
                return null;

            Dictionary<string, vdFigure> ret = new Dictionary<string, vdFigure>();

            vdEntities ents = layer.GetReferenceObjects();
            foreach (vdFigure fig in ents)
            {
                if (fig.Deleted)
                    continue;
                string txt = fig.GetXPropStr(XPROP_FIG_EXPR);
                if (txt == string.Empty)
                    continue;

                // Storing 3 minus the instance type makes area figures (type 3, key 0) sort before
                // length (2, key 1) and count (1, key 2) within a measurement.
                int miType = 3 - Convert.ToInt32(fig.GetXPropStr(XPROP_FIG_MSRMNT_INSTANCE_TYPE));
                // Labels are zero-padded to ten digits so string order matches numeric order.
                // Example: label 7 gives "<gid>_0_0000000007", which sorts before label 12. A
                // duplicate key throws on Add.
                string key = string.Format("{0}_{1}_{2}",
                                            fig.GetXPropStr("MSRMNTGID"),
                                            miType,
                                            fig.GetXPropStr(XPROP_FIG_LABEL).PadLeft(10, '0'));
                ret.Add(key, fig);
            }
            return ret;
        }

        /// <summary>
        /// Returns the work-package GIDs linked to a measurement as a semicolon-joined string,
        /// skipping deleted rows and empty or empty-GUID values. Returns an empty string when none
        /// match.
        /// </summary>
        private string GetMeasurementWPs(string MSRMNTGID)
        {
            string ret = "";
            DataRow[] rows = Proj.MeasurementWPs.Select(string.Format("MSRMNTGID = '{0}'", MSRMNTGID));
            foreach (DataRow row in rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                string wpGID = row["WPGID"].ToString();
                if ((wpGID != string.Empty) && (wpGID != Guid.Empty.ToString()))
                    ret = ret == string.Empty ? wpGID : ret + ";" + wpGID;
            }
            return ret;
        }

        /// <summary>
        /// Formats the last row of the table. Align tokens are "column/letter" pairs with 1-based
        /// columns, e.g. "Align=1/L,3/R". Merge tokens are "column/count" pairs whose count goes to
        /// tbl.Merge. Each token list is consumed piece by piece through StrUpToToken.
        /// </summary>
        private void FormatTableRow(vdAlcTable tbl, string flags, vdTextstyle txtStyle)
        {
            if (txtStyle != null)
                for (int c = 0; c < tbl.Columns; c++)
                    tbl.GetCell(tbl.Rows - 1, c).TxtStyle = txtStyle;

            string flag = ilLIB.ReadToken("Align", flags, ";");
            while (flag != string.Empty)
            {
                string col = ilStandardLIB.StrUpToToken(ref flag, ",");
                vdAlcCell cell = tbl.GetCell(tbl.Rows - 1, Convert.ToInt32(ilStandardLIB.StrUpToToken(ref col, "/")) - 1);
                if (col == "C")
                    cell.HorAlignment = HorizontalAlignmentConstants.Center;
                else if (col == "R")
                    cell.HorAlignment = HorizontalAlignmentConstants.Right;
                else if (col == "L")
                    cell.HorAlignment = HorizontalAlignmentConstants.Left;
            }

            flag = ilLIB.ReadToken("Merge", flags, ";");
            while (flag != string.Empty)
            {
                string col = ilStandardLIB.StrUpToToken(ref flag, ",");
                vdAlcCell cell = tbl.GetCell(tbl.Rows - 1, Convert.ToInt32(ilStandardLIB.StrUpToToken(ref col, "/")) - 1);
                tbl.Merge(cell, Convert.ToInt32(col), true);
            }
        }

        /// <summary>
        /// Column widths come from a semicolon list and are applied only while the table has its
        /// first row, so each table sets them once.
        /// </summary>
        private void SetColsWidth(vdAlcTable tbl, string colWidths)
        {
            if (tbl.Rows == 1)
            {
                DoubleArray colWidthsArray = new DoubleArray();
                while (colWidths != string.Empty)
                    colWidthsArray.Add(ilStandardLIB.StrUpToToken(ref colWidths, ";").s2d());
                tbl.CellWidthsArray = colWidthsArray;
                tbl.UseDifferentCells  = true;
            }
        }

        /// <summary>
        /// Copies CellsXtraInfo entries onto cells of the last row as CellType and CellTypeInfo
        /// properties, which XLSFlexCell reads back. An entry is "column/type/info". Everything
        /// after the second slash stays in the info, so formula text may contain further slashes.
        /// </summary>
        private void SetRowExtraInfo(vdAlcTable tbl, string flags)
        {
            string cellInfo = flags.ReadToken(CELLS_XTRA_INFO, ";");
            while (cellInfo != string.Empty)
            {
                string infoItem = ilStandardLIB.StrUpToToken(ref cellInfo, ",");
                vdAlcCell cell = tbl.GetCell(tbl.Rows - 1, Convert.ToInt32(ilStandardLIB.StrUpToToken(ref infoItem, "/")) - 1);
                cell.SetXProp("CellType", ilStandardLIB.StrUpToToken(ref infoItem, "/"));
                cell.SetXProp("CellTypeInfo", infoItem);
            }
        }

        /// <summary>
        /// Adds a two-column work-package row. Unless the flags already carry an Align token,
        /// column 1 is left-aligned and column 2 right-aligned.
        /// </summary>
        private void AddWPTableRow(vdAlcTable tbl, string col1, string col2, string flags, vdTextstyle txtStyle)
        {
            StringArray cols = new StringArray();
            cols.AddItem(col1);
            cols.AddItem(col2);
            tbl.AddRow(cols);
            SetColsWidth(tbl, fTemplateSetupParams.WPsTableColumnWidths);
            if (flags.ReadToken("Align", ";") == string.Empty)
                flags = flags.WriteToken("Align", "1/L,2/R", ";");
            SetRowExtraInfo(tbl, flags);
            FormatTableRow(tbl, flags, txtStyle);
        }

        /// <summary>
        /// Adds a three-column row, aligned left, left, right by default. It counts the row in
        /// PageMeasurementRowCount, which HandleHeaderFooterEx writes into sum cells as the number
        /// of rows to add up.
        /// </summary>
        private void AddMeasurementTableRow(vdAlcTable tbl, string col1, string col2, string col3, string flags, vdTextstyle txtStyle)
        {
            StringArray cols = new StringArray();
            cols.AddItem(col1);
            cols.AddItem(col2);
            cols.AddItem(col3);
            tbl.AddRow(cols);
            SetColsWidth(tbl, fTemplateSetupParams.MeasuremntsTableColumnWidths);
            if (flags.ReadToken("Align", ";") == string.Empty)
                flags = flags.WriteToken("Align", "1/L,2/L,3/R", ";");
            SetRowExtraInfo(tbl, flags);
            FormatTableRow(tbl, flags, txtStyle);
            ftbParams.PageMeasurementRowCount++;
        }

        /// <summary>
        /// Runs before each figure row and once with null after the last. When the measurement GID
        /// changes, it first writes a footer for the previous measurement, then a header for the
        /// new one, and resets the running totals. The totals also reset when the instance type
        /// changes without a GID change.
        /// </summary>
        private void HandleHeaderFooterEx(vdAlcTable tbl, vdFigure fig)
        {
            int msrmntType = 0;
            string msrmntGID = "";
            if (fig != null)
            {
                msrmntType = Convert.ToInt32(fig.GetXPropStr(XPROP_FIG_MSRMNT_INSTANCE_TYPE));
                msrmntGID = fig.GetXPropStr("MSRMNTGID");
            }

            // prevGroup above zero means an earlier figure has been handled, so a different
            // instance type starts a new group.
            bool gotNewTable = (ftbParams.prevGroup > 0) && (ftbParams.prevGroup != msrmntType);

            if (msrmntGID != ftbParams.prevMsrmntGID)
            {
                // A footer is written only when an earlier measurement exists. The footer's form
                // follows the measurement's MSRMNTType, not the figure's instance type.
                if (ftbParams.prevGroup > 0)
                {
                    DataRow row = MeasurementRowByGID(ftbParams.prevMsrmntGID);
                    vdTextstyle txtStyle = tbl.Document.alcTextDimStyle();
                    string flags;
                    switch (Convert.ToInt32(row["MSRMNTType"].ToString()))
                    {
                        case 1:
                            // Count footer: description and unit merged in column 1, and the count
                            // in column 3 typed as a number.
                            flags = string.Format("Merge=1/1;{0}=3/{1}", CELLS_XTRA_INFO, (int)CellType.ctNumber);
                            AddMeasurementTableRow(tbl, string.Format("{0}   ({1}) ", row["MSRMNTDescr"].ToString(), row["MSRMNTUnit"].ToString()),
                                                         string.Empty, ftbParams.MeasurementTotCount.ToString(), flags, txtStyle);
                            break;
                        case 2:
                            // With a single length figure, its own row already shows the total, so
                            // the Total row is added only for two or more figures.
                            if (ftbParams.MeasurementFigsCntr > 1)
                            {
                                // The sum cell's info is the number of rows written since the
                                // header. Example: three rows give ctSum with info 3, and
                                // XLSFlexCell then sums the three cells directly above.
                                flags = string.Format("Align=1/L,2/R,3/R;{0}=3/{1}/{2}", CELLS_XTRA_INFO, (int)CellType.ctSum, ftbParams.PageMeasurementRowCount);
                                AddMeasurementTableRow(tbl, "", RsrcMngr.ResourceMngr.GetStrRsrc("Total"), Num2Str(ftbParams.MeasurementTotLength, ftbParams.prc), flags, txtStyle);
                            }
                            break;
                        case 3:
                        case 4:
                            flags = string.Format("Align=1/L,2/R,3/R;{0}=3/{1}/{2}", CELLS_XTRA_INFO, (int)CellType.ctSum, ftbParams.PageMeasurementRowCount);
                            AddMeasurementTableRow(tbl, "", RsrcMngr.ResourceMngr.GetStrRsrc("Total"), Num2Str(ftbParams.MeasurementTotArea, ftbParams.prc), flags, txtStyle);
                            break;
                    }
                }
                
                // The final null call gives an empty GID, which writes only the footer.
                if (msrmntGID != string.Empty)
                {
                    ftbParams.prevMsrmntGID = msrmntGID;
                    DataRow row = MeasurementRowByGID(ftbParams.prevMsrmntGID);
                    string title = string.Format("{0}   ({1})", row["MSRMNTDescr"].ToString(), row["MSRMNTUnit"].ToString());
                    switch (Convert.ToInt32(row["MSRMNTType"].ToString()))
                    {
                        case 2:
                        case 3:                        
                        case 4:
                            // Length, area and volume measurements get a title row merged across
                            // two columns. Count measurements get their title in the footer
                            // instead.
                            AddMeasurementTableRow(tbl, title, string.Empty, string.Empty, "Merge=1/2", tbl.Document.alcTextDimStyle());
                            break;
                    }
                        
                    // Reset after the header row is added, so the footer's sum span covers only
                    // the rows beneath the header.
                    ftbParams.PageMeasurementRowCount = 0;
                }
                gotNewTable = true;
            }

            if (gotNewTable)
            {
                ftbParams.prevGroup = msrmntType;

                ftbParams.MeasurementTotCount = 0;
                ftbParams.MeasurementTotLength = 0;
                ftbParams.MeasurementTotArea = 0;
                ftbParams.MeasurementFigsCntr = 0;
            }
        }

        /// <summary>
        /// Builds the block "&lt;page block&gt;_TEXTS" holding one calculation table for a page.
        /// Figures are sorted by GetPageFigures keys, and each adds rows according to its instance
        /// type, with headers and footers between measurements. The table is added unexploded so
        /// XLSFlexCell can find it through GetTable.
        /// </summary>
        private vdBlock GetMeasurementsText(vdDocument doc, vdBlock blk, Box bx, int pgNo)
        {
            Dictionary<string, vdFigure> figs = GetPageFigures(doc, blk);
            if (figs == null)
                return null;

            List<string> keys = figs.Keys.ToList();
            keys.Sort();

            vdTextstyle txtStyle = doc.alcTextDimStyle();

            // With page block BLK_PAGE_5 this makes BLK_PAGE_5_TEXTS, the name GetPageObject
            // builds for label TEXTS.
            vdBlock ret = doc.Blocks.Add(blk.Name + "_TEXTS");
            ftbParams = new TextBuilderParams();
            try
            {
                // The page number comes from the block's PageNo property, which PrepareBlock
                // copied from the layer. The source document is looked up through that page's
                // SourceDocGID so its decimal places set the precision, with 2 as the fallback.
                vdDocument fromDoc = GetDoc(fPages[Convert.ToInt32(blk.GetXPropStr(XPROP_PAGE_NO))].ReadToken(SOURCE_DOC_GID, ";"));
                ftbParams.prc = fromDoc != null ? (short)fromDoc.DrawingPropsOfSheet(Proj).DecimalsNo : (short)2;

                ftbParams.blkTexts = ret;
                ftbParams.PageNo = pgNo;

                vdAlcTable tbl = new vdAlcTable(doc);
                tbl.Layer = doc.GetLayer(LR_PAGE_PROTHEMA + ftbParams.PageNo.ToString() + "_TEXTS", true);
                tbl.InsertionPoint = new gPoint(0, 0, 0);
                tbl.TextHeight = fTemplateSetupParams.duTextHeight;
                tbl.TextColor = System.Drawing.Color.Gray;
                tbl.CellHeight = tbl.TextHeight + 0.05;

                foreach(string key in keys)
                {
                    vdFigure fig = figs[key];

                    HandleHeaderFooterEx(tbl, fig);

                    ftbParams.MeasurementFigsCntr++;

                    // AnalyseFigureOfPage stores IsPositive as 1 or 0, so anything other than "1"
                    // counts as negative.
                    bool LineIsNegative = fig.GetXPropStr(XPROP_FIG_IS_POSITIVE) != "1";
                    switch (Convert.ToInt32(fig.GetXPropStr(XPROP_FIG_MSRMNT_INSTANCE_TYPE)))
                    {
                        // Count figures only raise the counter, which the footer shows. They add
                        // no row of their own.
                        case 1: // Count
                            ftbParams.MeasurementTotCount++;
                            break;

                        case 2: // Length
                            // Length: the stored expression is evaluated and its value added to
                            // the total with the figure's sign. The "-" in the cell info makes
                            // XLSFlexCell negate the number.
                            EvalExp.Expression exp = new EvalExp.Expression(fig.GetXPropStr(XPROP_FIG_EXPR).Num2Calc(), true, true);
                            double val = (double)exp.Eval();
                            ftbParams.MeasurementTotLength += (LineIsNegative ? -1 : 1) * val;
                            string flags = string.Format("Merge=1/1;{0}=3/{1}/{2}", CELLS_XTRA_INFO, (int)CellType.ctNumber, LineIsNegative ? "-" : "");
                            AddMeasurementTableRow(tbl, string.Format("{0} {1} {2}", RsrcMngr.ResourceMngr.GetStrRsrc("Figure"), fig.GetXPropStr(XPROP_FIG_LABEL),
                                                          LineIsNegative ? "(-)" : string.Empty),
                                                          string.Empty, val.ToString(), flags, txtStyle);
                            break;

                        // Area: a figure label row comes first, then one row per newline-separated
                        // line of EXPR. Each line is split at "=" into a label and an expression,
                        // e.g. "A1 = 2*3" gives label A1, expression 2*3 and value 6.00 at two
                        // decimals.
                        case 3:
                            AddMeasurementTableRow(tbl, string.Format("{0} {1} {2}",RsrcMngr.ResourceMngr.GetStrRsrc("Figure"), fig.GetXPropStr(XPROP_FIG_LABEL),
                                                          LineIsNegative ? "(-)" :string.Empty),
                                                          string.Empty, string.Empty, "Merge=1/2", txtStyle);

                            string[] exprs = fig.GetXPropStr(XPROP_FIG_EXPR).Split(new char[]{'\n'},StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < exprs.Length; i++)
                                if (exprs[i] != string.Empty)
                                {
                                    string multiplicand = exprs[i];
                                    string multiplyByLabel = ilStandardLIB.StrUpToToken(ref multiplicand, "=").Trim();
                                    string expTxt = multiplicand.Trim().Num2Calc();
                                    EvalExp.Expression exp1 = new EvalExp.Expression(expTxt, true, true);
                                    // Each value is rounded to the sheet precision before being
                                    // added, so the running area total is a sum of rounded values.
                                    double val1 = (double)Convert.ToDecimal(exp1.Eval()).Rnd(ftbParams.prc);
                                    ftbParams.MeasurementTotArea += (LineIsNegative ? -1 : 1) * val1;
                                    // Negative figures wrap the formula as "-(...)", a shape
                                    // XLSFlexCell strips and turns into a leading minus on Round.
                                    string calc = LineIsNegative ? "-(" + expTxt + ")" : expTxt;
                                    flags = string.Format("{0}=2/{1},3/{2}/{3}", CELLS_XTRA_INFO, (int)CellType.ctExpression, (int)CellType.ctFormula, calc);
                                    AddMeasurementTableRow(tbl, multiplyByLabel,
                                                      expTxt.Num2View(), Num2Str(val1, ftbParams.prc), flags, null);
                                }
                            break;
                    }
                }

                // Flushes the footer of the last measurement.
                HandleHeaderFooterEx(tbl, null);

                ret.Entities.AddItem(tbl);
            }
            finally
            {
                // Cleared even on failure. The block origin is set only when the table was built
                // without an exception.
                ftbParams = null;
            }
            ret.Origin = new gPoint(ret.BoundingBox().Left, ret.BoundingBox().Bottom);
            return ret;
        }

        /// <summary>
        /// Builds the block "&lt;page block&gt;_WPS". It first maps each work-package GID on the
        /// page to the measurement GIDs that feed it, then writes one row per work package.
        /// Packages with several measurements get a header row followed by one row per measurement.
        /// The table is exploded into plain entities, so GetTable does not find it in this block.
        /// </summary>
        private vdBlock GetWPTexts(vdDocument doc, vdBlock blk, Box bx, int PageNo)
        {
            Dictionary<string, vdFigure> figs = GetPageFigures(doc, blk);
            if (figs == null)
                return null;
            vdBlock ret = doc.Blocks.Add(blk.Name + "_WPS");
            ftbParams = new TextBuilderParams();
            try
            {
                ftbParams.blkTexts = ret;
                ftbParams.PageNo = PageNo;            
                Dictionary<string, string> wps = new Dictionary<string, string>();
                foreach (KeyValuePair<string, vdFigure> fig in figs)
                {
                    vdFigure figCopy = fig.Value;
                    DataRow row = MeasurementRowByGID(figCopy.GetXPropStr("MSRMNTGID"));
                    if (row == null)
                        continue;
                    string val = row["MSRMNTGID"].ToString();
                    string wpGIDs = GetMeasurementWPs(val);
                    while (wpGIDs != string.Empty)
                    {
                        string wpGID = ilStandardLIB.StrUpToToken(ref wpGIDs, ";");
                        if (!wps.ContainsKey(wpGID))
                            wps.Add(wpGID, val);
                        else if (wps[wpGID].IndexOf(val) < 0)
                            wps[wpGID] += ";" + val;
                    }
                }
                vdTextstyle txtStyle = doc.alcTextDimStyle();

                vdAlcTable tblData = new vdAlcTable(doc);
                tblData.Layer = doc.GetLayer(LR_PAGE_PROTHEMA + ftbParams.PageNo.ToString() + "_TEXTS", true);

                tblData.InsertionPoint = new gPoint(0, 0, 0);
                tblData.TextHeight = fTemplateSetupParams.duTextHeight;
                tblData.TextColor = System.Drawing.Color.Gray;
                tblData.CellHeight = tblData.TextHeight + 0.05;

                foreach (KeyValuePair<string, string> wp in wps)
                {
                    DataRow wpRow = WPRow(wp.Key);
                    if (wpRow == null)
                        continue;
                    string measurementGIDs = wp.Value;
                    // A lone measurement GID contains no semicolon. Its value goes straight onto
                    // the package row.
                    if (measurementGIDs.IndexOf(";") < 0)
                    {
                        DataRow wpMeasurementRow = MeasurementWPRow(measurementGIDs, wp.Key);
                        AddWPTableRow(tblData, string.Format("{0}   ({1})",wpRow["WPDescr"].ToString(), wpRow["WPUnit"].ToString()), wpMeasurementRow["Value"].ToString(), string.Empty, txtStyle);
                    }
                    else
                    {
                        AddWPTableRow(tblData, string.Format("{0}   ({1})", wpRow["WPDescr"].ToString(), wpRow["WPUnit"].ToString()), string.Empty, string.Empty,txtStyle);
                        // Rows is read after the header row is added, so firstRow-1 addresses the
                        // header. Example: values 2.5 and 4 from two measurements put 6.5 in the
                        // header's second cell.
                        int firstRow = tblData.Rows;
                        double Total = 0;
                        while (measurementGIDs != string.Empty)
                        {
                            string measurumGID = ilStandardLIB.StrUpToToken(ref measurementGIDs, ";");
                            DataRow measurementranslationRow = MeasurementRow(measurumGID);
                            DataRow wpMeasurementRow = MeasurementWPRow(measurumGID, wp.Key);
                            Total += ilLIB.s2d(wpMeasurementRow["Value"].ToString());
                            AddWPTableRow(tblData, measurementranslationRow["MSRMNTDescr"].ToString(), wpMeasurementRow["Value"].ToString(),"Align=1/R",null);
                        }
                        vdAlcCell total = tblData.GetCell(firstRow - 1, 1);
                        total.TextString = Total.ToString();
                    }
                }
                vdEntities explodedEnts = tblData.Explode();
                foreach (vdFigure ent in explodedEnts)
                    ret.Entities.AddItem(ent);
            }
            finally
            {
                ftbParams = null;
            }
            ret.Origin = new gPoint(ret.BoundingBox().Left, ret.BoundingBox().Bottom);
            return ret;
        }

        /// <summary>
        /// Places a block inside a box, inset by margin on every side, with its top-left corner at
        /// the inset top-left. It returns the applied scale, or 1 when the block or box is null.
        /// Example: a 10x8 box with margin 0.1 leaves 9.8x7.8 to fit into.
        /// </summary>
        public double BlockToRect(vdDocument doc, Box bx, vdBlock blk, bool ScaleAlways, double margin, int pageNo)
        {
            if (blk == null || bx == null)
                return 1;

            vdInsert ins = new vdInsert();
            ins.SetUnRegisterDocument(doc);
            ins.setDocumentDefaults();
            ins.Layer = MainPageLayer(doc, pageNo);
            ins.Block = blk;
            double ret = ScaleBlock(ins, bx.Width-2*margin, bx.Height - 2 * margin, ScaleAlways);
            ins.InsertionPoint = new gPoint(bx.Left + margin, bx.Top - ins.BoundingBox.Height - margin);
            doc.ActiveLayOut.Entities.AddItem(ins);
            return ret;
        }
          
        /// <summary>
        /// Gives the thumbnail background colours to every layer of the block's document except
        /// layer "0", LR_ layers and the special-blocks layer. It also sets the fill colour of
        /// those layers' figures.
        /// </summary>
        private void SetThumbnailBackgroundColor(vdBlock blk)
        {
            foreach (vdLayer lr in blk.Document.Layers)
                if (lr.Name != "0" && lr.Name.IndexOf("LR_") != 0 && lr.Name != SpecialLayers.SpecialBlocks.ToString())
                {
                    TemplateSetupParams.DefineColor(lr, TemplateColors.clrThumbnailBackgroundFigures, TemplateColors.clrNone);
                    vdEntities ents = lr.GetReferenceObjects();
                    foreach (vdFigure fig in ents)
                        TemplateSetupParams.DefineColor(fig, TemplateColors.clrByLayer, TemplateColors.clrThumbnailBackgroundFill);
                }
        }

        /// <summary>
        /// In template mode, builds once per source document the block
        /// "RegionsDocBlock_&lt;gid&gt;_0", copied from that whole document. Page numbers start at
        /// 1, so page 0 marks this document-wide block, which every page thumbnail of that document
        /// inserts.
        /// </summary>
        private void CreateDocThumbnailBlock(vdDocument doc, vdDocument SourceDoc, string SourceDocGID)
        {
            if (!TemplatePrinting)
                return;
            string blkName = ThumbnailBlockName(0, SourceDocGID);
            vdBlock blk = doc.Blocks.FindName(blkName) as vdBlock;
            if (blk == null)
            {
                // Layer 0 of the source is unfrozen and made active before AddFromDocument copies
                // the document.
                if (SourceDoc.Layers[0].IsFrozen())
                    SourceDoc.Layers[0].SetFrozen(false, false, false);
                SourceDoc.ActiveLayer = SourceDoc.Layers[0];
                blk = doc.Blocks.AddFromDocument(blkName, SourceDoc, true);
                ClearDoc(blk.Document);
                SetThumbnailBackgroundColor(blk);
                blk.Origin = new gPoint(blk.BoundingBox().Left, blk.BoundingBox().Bottom);
            }
        }

        /// <summary>
        /// Example: page 3 gives "RegionsDocBlock_&lt;gid&gt;_3".
        /// </summary>
        private string ThumbnailBlockName(int PageNo, string SourceDocGID)
        {
            return string.Format("{0}_{1}_{2}", REGIONS_DOC_BLOCK, SourceDocGID, PageNo);
        }

        /// <summary>
        /// Clones the page's measured figures from the source document into a thumbnail block. The
        /// ids come from PageFigs entries such as "[12/1/1/0][15/1/0/1]", which give ids 12 and 15.
        /// Ids no longer found in the source are skipped.
        /// </summary>
        private void DrawMeasuredFigures(vdBlock blk, int PageNo, vdDocument SourceDoc)
        {
            vdLayer lrMeasuredFigs = blk.Document.GetLayer(LR_PAGE_PROTHEMA + PageNo.ToString() + "_THUMBNAIL_FIGURES", true);
            TemplateSetupParams.DefineColor(lrMeasuredFigs, TemplateColors.clrThumbnailFigures, TemplateColors.clrNone);
            string figs = fPages[PageNo].ReadToken(PAGE_FIGS, ";");
            while (figs != string.Empty)
            {
                figs = figs.Remove(0, 1);  // remove "["
                string fig = ilStandardLIB.StrUpToToken(ref figs, "]");
                vdFigure fn = SourceDoc.ActiveLayOut.Entities.FindFromId(Convert.ToInt32(ilStandardLIB.StrUpToToken(ref fig, "/")));
                if (fn != null)
                {
                    vdFigure fnCopy = fn.Clone(blk.Document) as vdFigure;
                    fnCopy.setDocumentDefaults();
                    fnCopy.Layer = lrMeasuredFigs;
                    TemplateSetupParams.DefineColor(fnCopy, TemplateColors.clrByLayer, TemplateColors.clrByLayer);
                    blk.Entities.AddItem(fnCopy);
                }
            }
        }

        /// <summary>
        /// Rebuilds a page's thumbnail block as an insert of the document-wide block plus copies of
        /// the measured figures, replacing any earlier block of that name. The insert reads the
        /// page-0 block without a null check, so it depends on CreateDocThumbnailBlock having run
        /// first, which CreateBlocks does.
        /// </summary>
        private void CreatePageThumbnailBlock(vdDocument doc, int PageNo, string SourceDocGID)
        {
            vdDocument SourceDoc = GetDoc(SourceDocGID);
            if (SourceDoc == null)
                return;
            vdBlock blk = doc.Blocks.FindName(ThumbnailBlockName(PageNo, SourceDocGID)) as vdBlock;
            if (blk != null)
                blk.DeleteBlock(true);

            vdInsert ins = new vdInsert(doc);
            ins.setDocumentDefaults();
            ins.Block = doc.Blocks.FindName(ThumbnailBlockName(0, SourceDocGID)) as vdBlock;
            ins.InsertionPoint = new gPoint(ins.Block.Origin);
            ins.Layer = doc.GetLayer(LR_PAGE_PROTHEMA + PageNo.ToString() + "_THUMBNAIL", true);
            TemplateSetupParams.DefineColor(ins.Layer, TemplateColors.clrThumbnailBackgroundFigures, TemplateColors.clrNone);
            blk = doc.Blocks.Add(ThumbnailBlockName(PageNo, SourceDocGID));
            blk.Entities.AddItem(ins);
           
            DrawMeasuredFigures(blk, PageNo, SourceDoc);

            blk.Origin = new gPoint(blk.BoundingBox().Left, blk.BoundingBox().Bottom);
        }

        /// <summary>
        /// Bounding box of the first template entity with the given label, or null when there is no
        /// template or no such entity.
        /// </summary>
        private Box GetTemplateBox(string label)
        {
            if (TemplateBlock == null)
                return null;
            foreach (vdFigure fig in TemplateBlock.Entities)
                if (fig.exnLabel() == label)
                    return fig.BoundingBox;
            return null;
        }

        /// <summary>
        /// A scale within 1e-9 of zero is treated as 1. Custom objects either receive the scale as
        /// HeightScale and adjust their text positions, or have it passed to DefineTextHeight.
        /// Other figures are resized only when they carry a TextHeightId property.
        /// </summary>
        private void AdjustBlockTextSize(vdBlock blk, double scale, bool fixTextPositions)
        {
            if (scale.IsZero(1.0e-9))
                scale = 1;
            foreach (vdFigure fig in blk.Entities)
                if (fig is vdALCObject)
                {
                    if (fixTextPositions)
                    {
                        (fig as vdALCObject).HeightScale = scale;
                        (fig as vdALCObject).AdjustTextPosition = true;
                        (fig as vdALCObject).Update();
                    }
                    else
                        fTemplateSetupParams.DefineTextHeight(fig, scale);
                }
                else if (fig.GetXPropStr("TextHeightId") != string.Empty)
                    fTemplateSetupParams.DefineTextHeight(fig, scale);
        }

        /// <summary>
        /// Fills one template page. The template is placed through BlockToPage, which advances
        /// Width, then exploded onto the page layer. Each labelled placeholder receives its
        /// content: IMAGE gets the page block with a scale bar, CALCULATIONS the measurement table,
        /// PLAN the thumbnail, WPS the work-package table, and a PageNo text gets the page number.
        /// The placeholders themselves stay on the page.
        /// </summary>
        private void FillTemplate(vdDocument doc, vdBlock ImageBlock, ref double Width, int PageNo, string SourceDocGID)
        {
            if (TemplateBlock == null)
                return;

            vdInsert insTemplate = BlockToPage(doc, TemplateBlock, true, true, ref Width, PageNo);
            if (insTemplate == null)
                return;

            insTemplate.Layer = doc.Layers[0];
            vdEntities ents = insTemplate.Explode();
            // The template insert is marked deleted and purged, so only its exploded parts remain.
            insTemplate.Deleted = true;
            doc.ClearEraseItems();

            foreach (vdFigure fig in ents)
            {
                if (fig.Deleted)
                    continue;
                fig.Layer = MainPageLayer(doc, PageNo);
                TemplateSetupParams.DefineColor(fig, TemplateColors.clrByLayer, TemplateColors.clrNone);
                doc.ActiveLayOut.Entities.AddItem(fig);
                if (fig.exnLabel() == LABEL_IMAGE)
                {
                    // The scale bar is added before fitting, so it is scaled with the image.
                    // AddScale sizes it from the template's IMAGE box.
                    AddScale(ImageBlock, PageNo, SourceDocGID);
                    double blockScale = BlockToRect(doc, fig.BoundingBox, ImageBlock, true, 0.1, PageNo);
                    // The fit factor returned by BlockToRect is passed on so text heights can take
                    // it into account.
                    AdjustBlockTextSize(ImageBlock, blockScale, false);
                    SetEntitiesProps(ImageBlock.Entities);
                }
                else if (fig.exnLabel() == LABEL_CALCULATIONS)
                    BlockToRect(doc, fig.BoundingBox, GetMeasurementsText(doc, ImageBlock, fig.BoundingBox, PageNo), false, 0.1, PageNo);
                else if (fig.exnLabel() == LABEL_PLAN)
                    BlockToRect(doc, fig.BoundingBox, doc.Blocks.FindName(ThumbnailBlockName(PageNo, SourceDocGID)), true, 0.1, PageNo);
                else if (fig.exnLabel() == LABEL_WPS)
                    BlockToRect(doc, fig.BoundingBox, GetWPTexts(doc, ImageBlock, fig.BoundingBox, PageNo), false, 0.1, PageNo);
                else if (fig is vdText)
                {
                    if (fig.exnLabel() == "PageNo")
                        (fig as vdText).TextString = PageNo.ToString();
                }
            }
            doc.ClearEraseItems();
        }

        /// <summary>
        /// Turns page n into a block. It gathers the entities of LR_PAGE_n and of every LR_PAGE_n_
        /// layer that are on the active layout, moves the visible, non-deleted ones into a new
        /// block, and lays the block out. The layout is a template page when a template is loaded,
        /// otherwise a plain page, plus a table page in template mode without a template block.
        /// </summary>
        private void PrepareBlock(vdLayer lrSource, ref double Width, int PageNo, string SourceDocGID)
        {
            vdDocument doc = lrSource.Document;
            vdEntities ents = lrSource.GetReferenceObjects();
            foreach (vdLayer lrTarget in doc.Layers)
                if (lrTarget != lrSource && lrTarget.Name.IndexOf(LR_PAGE_PROTHEMA + PageNo.ToString() + "_") == 0)
                {
                    vdEntities lrTargetEnts = lrTarget.GetReferenceObjects();
                    foreach (vdFigure entity in lrTargetEnts)
                        if (doc.ActiveLayOut.Entities.FindItem(entity))
                            ents.AddItem(entity);
                }
 
            vdBlock blk = null;
            foreach (vdFigure fig in ents)
            {
                if (!doc.ActiveLayOut.Entities.FindItem(fig))
                    continue;

                if (fig.Deleted || fig.visibility == vdFigure.VisibilityEnum.Invisible)
                    continue;

                if (blk == null)
                {
                    // "LR_PAGE_5" minus its first two characters gives "_PAGE_5", so the block is
                    // named BLK_PAGE_5, the name GetPageObject looks for. The layer's properties,
                    // including PageNo, are copied onto the block.
                    blk = doc.Blocks.Add("BLK" + lrSource.Name.Remove(0, 2));
                    blk.CopyXProps(lrSource,true);
                }
                if (fig.XProperties.FindName("MSRMNTGID") != null)
                    fTemplateSetupParams.DefineColor(fig, TemplateColors.clrMeasurements, TemplateColors.clrNone);
                // Entities are moved rather than copied: removed from the layout and added to the
                // block.
                doc.ActiveLayOut.Entities.RemoveItem(fig);
                blk.Entities.AddItem(fig);
            }

            if (blk != null)
            {
                AdjustCustomObjectsReferenceFigure(blk.Entities);
                SendCustomObjectsToBack(blk.Entities);
                // A bottom-left origin makes BlockToPage and BlockToRect place inserts by their
                // bounding-box corner.
                blk.Origin = new gPoint(blk.BoundingBox().Left, blk.BoundingBox().Bottom);
                if (!TemplatePrinting || TemplateBlock == null)
                {
                    BlockToPage(doc, blk, blk.XPropValStr(XPROP_IS_PORTRAIT) == "1", true, ref Width, PageNo);
                    if (TemplatePrinting)
                        BlockToPage(doc, GetMeasurementsText(doc,blk,new Box(new gPoint(0,0),new gPoint(PageWidth,PageHeight)),PageNo), true, false, ref Width, PageNo);
                }
                else
                    FillTemplate(doc, blk, ref Width, PageNo, SourceDocGID);
            }
            doc.ClearEraseItems();
        }

        /// <summary>
        /// Creates the LR_PAGE_n layer in the global document on first use, with line weight,
        /// colour and a PageNo property. PrepareBlock later copies that property onto the page
        /// block.
        /// </summary>
        private vdLayer GetPageFigLayer(int PageNo)
        {
            string name = LR_PAGE_PROTHEMA + PageNo.ToString();
            vdLayer ret = GlobalDoc.Layers.FindName(name);
            if (ret == null)
            {
                ret = GlobalDoc.Layers.Add(name);
                ret.LineWeight = VdConstLineWeight.LW_30;
                TemplateSetupParams.DefineColor(ret, TemplateColors.clrMeasurements, TemplateColors.clrNone);
                ret.UpdateXProp(XPROP_PAGE_NO, PageNo);
            }
            return ret;
        }

        /// <summary>
        /// Only polylines, circles, inserts, ellipses, lines and rectangles are cloned. Any other
        /// figure returns null and is skipped by the caller. The clone goes onto the global
        /// document's active layer, which AnalyzePage sets to the page layer.
        /// </summary>
        private vdFigure CopyFigure(vdFigure fig, string miData)
        {
            vdFigure fnCopy = (fig is vdPolyline || fig is vdCircle || fig is vdInsert || fig is vdEllipse || fig is vdLine || fig is vdRect) ?
                fig.Clone(GlobalDoc) as vdFigure : null;

            if (fnCopy == null)
                return null;

            GlobalDoc.ActiveLayOut.Entities.AddItem(fnCopy);
            fnCopy.Layer = GlobalDoc.ActiveLayer;
            fnCopy.LineWeight = VdConstLineWeight.LW_BYLAYER;
            TemplateSetupParams.DefineColor(fig, TemplateColors.clrByLayer, TemplateColors.clrNone);
            return fnCopy;
        }

        /// <summary>
        /// Returns null for an empty GID, and also when no row or more than one row matches.
        /// </summary>
        private DataRow MeasurementRowByGID(string MeasurementLayerGID)
        {
            if (MeasurementLayerGID == "")
                return null;
            DataRow[] rows = Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", MeasurementLayerGID));
            if (rows.Length == 1)
                return rows[0];
            else
                return null;
        }

        /// <summary>
        /// Same lookup with no empty-GID check. Null unless exactly one row matches.
        /// </summary>
        private DataRow MeasurementRow(string MeasurementGID)
        {
            DataRow[] rows = Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", MeasurementGID));
            if (rows.Length == 1)
                return rows[0];
            else
                return null;
        }

        /// <summary>
        /// Work-package row by GID. Null unless exactly one row matches.
        /// </summary>
        private DataRow WPRow(string WPGID)
        {
            DataRow[] rows = Proj.WBS.Select(string.Format("WPGID = '{0}'", WPGID));
            if (rows.Length == 1)
                return rows[0];
            else
                return null;
        }

        /// <summary>
        /// Returns the first link row for the pair. When no row matches, rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        private DataRow MeasurementWPRow(string MSRMNTGID, string WPGID)
        {
            DataRow[] rows = Proj.MeasurementWPs.Select(string.Format("WPGID = '{0}' AND MSRMNTGID = '{1}'",WPGID, MSRMNTGID));
            return rows[0];
        }

        /// <summary>
        /// Custom objects update themselves from the template parameters. Every other entity gets
        /// its colour and text height set from them.
        /// </summary>
        private void SetEntitiesProps(vdEntities ents)
        {
            foreach (vdFigure ent in ents)
                if (ent is vdALCObject)
                    (ent as vdALCObject).UpdateParams(TemplateSetupParams);
                else
                {
                    TemplateSetupParams.SetColor(ent);
                    TemplateSetupParams.SetTextHeight(ent);
                }
        }
        /// <summary>
        /// Applies the template parameters to every layer, to the entities of every block and to
        /// the active layout, then redraws.
        /// </summary>
        public void SetDocProps(vdDocument doc)
        {
            foreach (vdLayer lr in doc.Layers)
                TemplateSetupParams.SetColor(lr);
            foreach (vdBlock blk in doc.Blocks)
                SetEntitiesProps(blk.Entities);
            SetEntitiesProps(doc.ActiveLayOut.Entities);
            doc.Redraw(true);
        }

        /// <summary>
        /// Runs after all page entities have been moved into the block, passing each custom object
        /// the block's full entity collection.
        /// </summary>
        private void AdjustCustomObjectsReferenceFigure(vdEntities ents)
        {
            foreach (vdFigure fig in ents)
                if (fig is vdALCObject)
                    (fig as vdALCObject).AdjustReferenceFigure(ents);
        }

        /// <summary>
        /// Page 0 uses the plain LR_PAGE_0 layer name, and other pages their PageTemplate layer.
        /// The layer is copied into the form's document after MeasurementToForm is called for that
        /// page. Returns false when the layer is missing.
        /// </summary>
        private bool GlobalDocPageToFormPage(MeasurementsImagesFrm imagesFrm,int pageNo)
        {
            vdLayer lr = GlobalDoc.Layers.FindName(LR_PAGE_PROTHEMA + pageNo.ToString() + (pageNo == 0 ? string.Empty : "_PageTemplate"));
            if (lr != null)
            {
                imagesFrm.MeasurementToForm(pageNo);
                imagesFrm.MeasurementsDoc.CopyLayer(lr, "", false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Progress callback that shows pages on the form in ascending order and redraws after each
        /// copied page. A cancel stops the loop but still returns 1. An exception is shown in a
        /// message box and returns 0.
        /// </summary>
        private int cbGlobalDocToFormEx(ilWaitFrm Sender, ref object cbData)
        {
            int ret = 0;
            try
            {
                fWaitFrm = Sender;

                Sender.ButtonCancel.Visible = true;

                List<int> pages = fPages.Keys.ToList();
                pages.Sort();
                MeasurementsImagesFrm imagesFrm = cbData as MeasurementsImagesFrm;
                foreach (int iIn in pages)
                {
                    int i=Convert.ToInt32(iIn);
                    if (GlobalDocPageToFormPage(imagesFrm, i))
                    {
                        imagesFrm.MeasurementsDoc.ZoomExtents();
                        imagesFrm.MeasurementsDoc.Redraw(true);
                    }
                    if (!ShowWaitMsg(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("DisplayingPage"), i, pages.Count)))
                        break;

                }
                ret = 1;
            }
            catch(Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
            finally
            {
                fWaitFrm = null;
            }
            return ret;
        }

        /// <summary>
        /// Runs the form transfer inside the progress window. It needs fPages from an earlier
        /// analysis run on this object.
        /// </summary>
        public bool GlobalDocToFormEx(MeasurementsImagesFrm imagesFrm)
        {
            object cbData = imagesFrm;
            return ilWaitFrm.ShowProgress(cbGlobalDocToFormEx, ref cbData, null) == 1;
        }

        /// <summary>
        /// Returns false once the progress window reports Cancel. Otherwise it updates the message
        /// and returns true, and it also returns true when no window is attached.
        /// </summary>
        private bool ShowWaitMsg(string msg)
        {
            if (fWaitFrm != null)
            {
                if (fWaitFrm.DialogResult == DialogResult.Cancel)
                    return false;
                fWaitFrm.Msg = msg;
            }
            return true;
        }

        /// <summary>
        /// Template mode first builds a document-wide thumbnail block for each loaded source
        /// document other than the global one. Each page then gets its own thumbnail and block.
        /// Width carries across pages, so the pages line up from left to right. A cancel returns
        /// false, and the cursor is restored in every case.
        /// </summary>
        private bool CreateBlocks(vdDocument doc)
        {
            if (doc == null)
                return false;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // if this is TemplatePrinting, more work is needed...
                if (TemplatePrinting)
                    foreach (KeyValuePair<string,vdDocument> el in fOpenDocs)
                    {
                        if (el.Key != Guid.Empty.ToString())
                            CreateDocThumbnailBlock(doc, el.Value, el.Key);
                    }

                double Width = 0;
                List<int> pages = fPages.Keys.ToList();
                pages.Sort();
                foreach (int i in pages)
                {
                    if (!ShowWaitMsg(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("CreatingPage"), i, pages.Count)))
                        return false;
                    // Pages that never got an LR_PAGE_n layer are skipped. This covers count pages
                    // that BuildPages skipped outside template mode, and pages none of whose
                    // figures were found.
                    vdLayer lrSource = doc.Layers.FindName(LR_PAGE_PROTHEMA + i.ToString());
                    if (lrSource == null)
                        continue;

                    string SourceDocGID = fPages[i].ReadToken(SOURCE_DOC_GID, ";");

                    if (TemplatePrinting)
                        CreatePageThumbnailBlock(doc, i, SourceDocGID);

                    PrepareBlock(lrSource, ref Width, i, SourceDocGID);

                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// The number the next page would receive. CurPage-1 is therefore the most recently added
        /// page.
        /// </summary>
        private int CurPage
        {
            get { return fPages.Count + 1; }
        }

        /// <summary>
        /// Adds the next page. An optional box is stored as left/bottom/width/height, e.g.
        /// "SourceDocGID=&lt;gid&gt;;MSRMNTGID=&lt;gid&gt;;PageBackgroundBoundingBox=0/0/10/5". The
        /// box is run through Num2Calc before storing.
        /// </summary>
        private void InitFigsPage(string SourceDocGID, string MsrmntGID, Box bx)
        {
            string bxData = string.Empty;
            if (bx != null)
                bxData = string.Format("{0}/{1}/{2}/{3}", bx.Left, bx.Bottom, bx.Width, bx.Height).Num2Calc();
            fPages.Add(fPages.Count + 1, string.Format("{0}={1};{2}={3};{4}={5}", SOURCE_DOC_GID, SourceDocGID, "MSRMNTGID", MsrmntGID,PAGE_BACKGROUND_BOUNDING_BOX,bxData));
        }

        /// <summary>
        /// Appends "[id/instance/positive/hole]" to the latest page's PageFigs, with the booleans
        /// as 1 or 0. Example: figure 12, instance 1, positive, not a hole gives "[12/1/1/0]".
        /// InitFigsPage must have run first.
        /// </summary>
        private void FigToPage(vdFigure fig, int MeasurementInstance,bool IsPstv, bool IsHole)
        {
            string pageData = fPages[CurPage - 1];
            pageData = pageData.WriteToken(PAGE_FIGS, pageData.ReadToken(PAGE_FIGS, ";") + string.Format("[{0}/{1}/{2}/{3}]", fig.Id, MeasurementInstance, Convert.ToInt32(IsPstv), Convert.ToInt32(IsHole)), ";");
            fPages[CurPage - 1] = pageData;
        }

        /// <summary>
        /// For area measurements, a polyline with one vertex, or an open polyline with two
        /// vertices, is rejected. Every other figure is accepted.
        /// </summary>
        private bool FigIsValid(vdFigure fig, bool IsArea)
        {
            vdPolyline pl = fig as vdPolyline;
            if (pl != null && IsArea && (pl.VertexList.Count == 1 || (pl.VertexList.Count == 2 && pl.Flag == VdConstPlineFlag.PlFlagOPEN)))
                return false;
            return true;
        }

        /// <summary>
        /// Copies one source figure into the global document and annotates it. The copy gets the
        /// next label, tags for source id, sign, measurement, type and triangle analysis, and an
        /// EXPR expression that GetMeasurementsText later evaluates. Figures without a numeric
        /// FigMINo, invalid area figures and uncopyable types are skipped without using a label.
        /// </summary>
        private void AnalyseFigureOfPage(vdFigure sourceFig, bool IsPositive, bool IsHole, ref int StartingCounter, ref int figLabel)
        {
            int figNo;
            if (!int.TryParse(sourceFig.GetXPropStr("FigMINo"), out figNo))
                return;

            string msrmntGID = sourceFig.Layer.MeasurementGID();
            // The primary type comes from the measurement's type combined with the instance's job
            // type. 3 is treated as area and 1 as count.
            int MIType = MeasurementRow(msrmntGID)["MSRMNTType"].ToString().ToIntegerV2().MIPrimaryMeasurementType(MeasurementInstanceRow(msrmntGID, figNo)["MIJobType"].ToString().ToIntegerV2());

            bool IsArea = MIType == 3;
            if (!FigIsValid(sourceFig, IsArea))
                return;

            vdFigure fnCopy = CopyFigure(sourceFig,(MeasurementInstanceRow(msrmntGID, figNo)["MIData"].ToString()));
            if (fnCopy == null)
                return;

            figLabel++;
            fnCopy.SetXProp(XPROP_FIG_LABEL, figLabel);
            fnCopy.SetXProp(XPROP_FIG_SOURCE_FIG_ID, sourceFig.Id);
            fnCopy.SetXProp(XPROP_FIG_IS_POSITIVE, IsPositive ? 1 : 0);
            fnCopy.SetXProp("MSRMNTGID", sourceFig.Layer.MeasurementGID());
            fnCopy.SetXProp(XPROP_FIG_MSRMNT_INSTANCE_TYPE, MIType);
            fnCopy.SetXProp("AnalysisInTriangles", MeasurementRow(msrmntGID)["MSRMNTAnalysisInTriangles"].ToString());

            // For a hole, a second clone stays at the original position inside its outline, while
            // the labelled copy is moved aside below (except for count measurements).
            if (IsHole)
            {
                vdFigure HoleAtOrigin = fnCopy.Clone(GlobalDoc) as vdFigure;
                GlobalDoc.ActiveLayOut.Entities.AddItem(HoleAtOrigin);
            }

            string expTxt = "";
            if (MIType == 1)
                expTxt = "1";
            else
            {
                if (IsHole)
                {
                    vdEntities ents = GlobalDoc.ActiveLayer.GetReferenceObjects();
                    // Moves the hole copy so its upper-left corner sits at the right edge of
                    // everything on the active layer, at the same height.
                    GlobalDoc.CommandAction.CmdMove(fnCopy, fnCopy.BoundingBox.UpperLeft, new gPoint(ents.GetBoundingBox(false, false).Right, fnCopy.BoundingBox.UpperLeft.y));
                }

                // Visible figure labels are passed only in template mode. StartingCounter is
                // shared by reference, and AnalyzePage sets up the page layer while it is still 0.
                vdALCObject fv = fnCopy.AttachCO2Fig(TemplateSetupParams, IsArea, 1, sourceFig.Document.DrawingPropsOfSheet(Proj).DecimalsNo, 
                                                                                        TemplatePrinting ? figLabel.ToString() : string.Empty, ref StartingCounter, Proj);
                expTxt = IsArea ? fv.GetAreaString(1, true) : fv.GetLengthString(true);
                // The "AREA=" prefix gives the row label when GetMeasurementsText splits each line
                // at "=".
                if (IsArea && !fv.ShowAreaCalculation)
                    expTxt = "AREA=" + expTxt;
            }
            fnCopy.SetXProp(XPROP_FIG_EXPR, expTxt);
        }

        /// <summary>
        /// Deletes measurement, regions, auxiliary, measured-regions and legends layers and every
        /// frozen layer, then purges erased items. The names are collected first so the layer
        /// collection is not changed while it is being enumerated.
        /// </summary>
        private void ClearDoc(vdDocument doc)
        {
            List<string> layerNames = new List<string>();
            foreach (vdLayer lr in doc.Layers)
                if ((lr.IsMeasurementLayer() || lr.LayerIs(SpecialLayers.Regions) || 
                            lr.LayerIs(SpecialLayers.Auxiliary) || lr.LayerIs(SpecialLayers.MeasuredRegions) || lr.LayerIs(SpecialLayers.Legends))
                              || lr.IsFrozen())
                        layerNames.Add(lr.Name);
            foreach (string name in layerNames)
                doc.Layers.FindName(name).Delete();
            doc.ClearEraseItems();
        }

        /// <summary>
        /// Draws a scale bar into the page image block. The bar length in drawing units is
        /// ScaleLineWidth/sc, where sc is the fit factor into the template IMAGE box. A power of
        /// ten, mul, brings mul times that length into the range 1 to 10. The bar then gets t whole
        /// segments, each 1/mul drawing units long.
        /// </summary>
        private void AddScale(vdBlock blk, int pageNo, string SourceDocGID)
        {
            Box bx = GetTemplateBox(LABEL_IMAGE);
            if (bx == null)
                return;

            vdDocument srcDoc = GetDoc(SourceDocGID);
            double minScaleLength = 1;
            string unit = srcDoc.DrngUnit(Proj);

            double sc = CalcScale(blk, bx);

            double scLineWidth = fTemplateSetupParams.ScaleLineWidth / sc;
            // Dividing by sc makes tick and label offsets come out at about 0.2 and 0.1 once the
            // block is scaled by the fit factor.
            double scTicLength = 0.2 / sc;
            double scTicShift = 0.1 / sc;

            double scX = blk.Origin.x + scTicLength;
            double scY = blk.Origin.y + scTicLength;

            double mul = 1;
            // Example: ScaleLineWidth 5 and sc 0.02 give a length of 250. mul stays 1 here, then
            // the loop below divides it to 0.01, at which point 250 times mul is 2.5. That yields
            // t=2 and segments of 100 units.
            while (mul * scLineWidth / minScaleLength < 1)
                mul *= 10;
            if (mul == 1)
                while (mul * scLineWidth / minScaleLength > 10)
                    mul /= 10;

            double t = Math.Truncate(mul * scLineWidth / minScaleLength);

            double parsWidth = t * minScaleLength / mul;
            double parsLength = parsWidth / t;
            vdLayer lrScale = blk.Document.Layers.FindName(LR_PAGE_PROTHEMA + pageNo.ToString());
            // Each segment is a polyline with a tick at its start and a label equal to its index.
            // The last segment also gets an end tick and a label t, so the example gives labels 0,
            // 1 and 2.
            for (int i = 0; i < t; i++)
            {
                bool last = (i == t - 1);
                vdPolyline scl = new vdPolyline(blk.Document);
                scl.setDocumentDefaults();
                scl.VertexList.Add(new gPoint(scX + parsLength * i, scY + scTicShift));
                scl.VertexList.Add(new gPoint(scX + parsLength * i, scY));
                scl.VertexList.Add(new gPoint(scX + parsLength * (i + 1), scY));
                if (last)
                    scl.VertexList.Add(new gPoint(scX + parsLength * (i + 1), scY + scTicShift));
                scl.Layer = lrScale;
                scl.PenColor = new vdColor(System.Drawing.Color.Gray);
                scl.LineWeight = VdConstLineWeight.LW_60;
                blk.Entities.AddItem(scl);

                vdText txt = new vdText(blk.Document);
                txt.setDocumentDefaults();
                txt.InsertionPoint = new gPoint(scX + parsLength * i, scY + scTicShift);
                fTemplateSetupParams.DefineTextHeight(txt, 1);
                txt.TextString = i.ToString();
                txt.Layer = lrScale;
                txt.PenColor = new vdColor(System.Drawing.Color.Gray);
                txt.HorJustify = VdConstHorJust.VdTextHorCenter;
                blk.Entities.AddItem(txt);

                if (last)
                {
                    txt = new vdText(blk.Document);
                    txt.setDocumentDefaults();
                    txt.InsertionPoint = new gPoint(scX + parsLength * (i + 1), scY + scTicShift);
                    fTemplateSetupParams.DefineTextHeight(txt, 1);
                    txt.TextString = (i + 1).ToString();
                    txt.Layer = lrScale;
                    txt.PenColor = new vdColor(System.Drawing.Color.Gray);
                    txt.HorJustify = VdConstHorJust.VdTextHorCenter;
                    blk.Entities.AddItem(txt);
                }
            }
            vdText unt = new vdText(blk.Document);
            unt.setDocumentDefaults();
            unt.InsertionPoint = new gPoint(scX + parsWidth + 0.1 / sc, scY);
            fTemplateSetupParams.DefineTextHeight(unt, 1);
            string txtRatio;
            // mul at or above 1 prints "1 : mul". Below 1, the text is the reciprocal followed by
            // ": 1".
            if (mul >= 1)
                txtRatio = string.Format("1 : {0}", (int)mul);
            else
                txtRatio = string.Format("{0} : 1", (int)(1 / mul));
            unt.TextString = unit + " (" + txtRatio + ")";
            unt.Layer = lrScale;
            unt.PenColor = new vdColor(System.Drawing.Color.Gray);
            unt.HorJustify = VdConstHorJust.VdTextHorLeft;
            blk.Entities.AddItem(unt);
        }

        /// <summary>
        /// Freezes every unfrozen measurement or special layer except XRefs, and returns them so
        /// the caller can unfreeze them. Layer 0 is unfrozen and made active first, so the active
        /// layer is never one being frozen.
        /// </summary>
        private List<vdLayer> HideApplicationLayers(vdDocument doc)
        {
            List<vdLayer> ret = new List<vdLayer>();
            doc.Layers[0].SetFrozen(false, false, false);
            doc.ActiveLayer = doc.Layers[0];
            foreach (vdLayer lr in doc.Layers)
                if (!lr.IsFrozen() && (!lr.LayerIs(SpecialLayers.XRefs)) && (lr.IsMeasurementLayer() || lr.LayerIsSpecial()))
                {
                    lr.SetFrozen(true, false, false);
                    ret.Add(lr);
                }
            return ret;
        }

        /// <summary>
        /// Adds a background picture of the drawing under a page. The area is the stored page box
        /// from a region, or else the extents of the page's figures. A zero-width or zero-height
        /// area adds nothing. The insert goes on LR_PAGE_n_PageBackground and at position 0 of the
        /// layout, so PrepareBlock collects it and it sits behind the page figures.
        /// </summary>
        private void AddPageBackground(vdEntities ents, int pageNo)
        {
            string sBbox = fPages[pageNo].ReadToken(PAGE_BACKGROUND_BOUNDING_BOX, ";").Num2View();
            Box bxOrigial;
            if (sBbox != string.Empty)
            {
                double left = ilStandardLIB.StrUpToToken(ref sBbox, "/").s2d();
                double bottom = ilStandardLIB.StrUpToToken(ref sBbox, "/").s2d();
                // The box was stored as left/bottom/width/height, so right and top are rebuilt by
                // adding width and height.
                double right = left + ilStandardLIB.StrUpToToken(ref sBbox, "/").s2d();
                double top = bottom + sBbox.s2d();
                bxOrigial = new Box(new gPoint(left, bottom), new gPoint(right, top));
            }
            else
                bxOrigial = ents.GetBoundingBox(false, false);

            if (bxOrigial.Width.IsZero(1.0e-9) || bxOrigial.Height.IsZero(1.0e-9))
                return;

            string lrName = LR_PAGE_PROTHEMA + pageNo.ToString() + "_" + PAGE_BACKGROUND;
            // Named PageBackground_n so SendCustomObjectsToBack recognises it by its prefix.
            string blkBgName = string.Format("{0}_{1}", PAGE_BACKGROUND, pageNo);
            vdBlock bgBlk = null;
            // With vector trimming enabled and a vector sheet, the region is copied, cleared of
            // application layers and turned grey. Otherwise a picture is rendered with application
            // layers frozen, and those layers are unfrozen again in finally even if rendering
            // fails.
            if (ilAppSettings.AppSettings.TrimVectorForBackground && ents.Document.DrngOfSheetIsVector())
            {
                vdDocument doc = ents.Document.GetRegion(bxOrigial);
                ClearDoc(doc);
                vdLayer newLayer = doc.AllEntitiesToGray(lrName, null);

                newLayer.LineWeight = VdConstLineWeight.LW_30;

                bgBlk = GlobalDoc.Blocks.AddFromDocument(blkBgName, doc, true);
                bgBlk.Origin = new gPoint(bxOrigial.Left, bxOrigial.Bottom);
            }
            else
            {
                List<vdLayer> invisibles = null;
                try
                {
                    invisibles = HideApplicationLayers(ents.Document);

                    bgBlk = GlobalDoc.GetRegionImageFromVector(ents, blkBgName, bxOrigial);
                    if (bgBlk == null)
                        return;
                }
                finally
                {
                    if (invisibles != null)
                    {
                        foreach (vdLayer el in invisibles)
                            el.SetFrozen(false, false, false);
                    }
                }
            }
            vdInsert ins = new vdInsert(GlobalDoc);
            ins.setDocumentDefaults();
            ins.Block = bgBlk;
            ins.InsertionPoint = new gPoint(bxOrigial.Left, bxOrigial.Bottom);
            ins.Layer = GlobalDoc.GetLayer(lrName, true);
            if (GlobalDoc.ActiveLayOut.Entities.Count == 0)
                GlobalDoc.ActiveLayOut.Entities.AddItem(ins);
            else
                GlobalDoc.ActiveLayOut.Entities.InsertAt(0, ins);
        }

        /// <summary>
        /// Parses the page's PageFigs entries, resolves each id in the source document and analyses
        /// the figure into the global document. Ids not found are skipped. In template mode the
        /// collected source figures also define the background area. ClearDoc then removes
        /// measurement, special and frozen layers from the global document.
        /// </summary>
        private void AnalyzePage(int pageNo, string SourceDocGID, string figs)
        {
            vdDocument doc = GetDoc(SourceDocGID);
            int StartingCounter = 0;
            int figLabel = 0;
            vdEntities ents = new vdEntities();
            ents.SetUnRegisterDocument(doc);
            while (figs != string.Empty)
            {
                figs = figs.Remove(0, 1);  // remove "["
                string fld = ilStandardLIB.StrUpToToken(ref figs, "]");
                int id = Convert.ToInt32(ilStandardLIB.StrUpToToken(ref fld, "/"));
                int msrmInstNo = Convert.ToInt32(ilStandardLIB.StrUpToToken(ref fld, "/"));
                bool IsPstv = ilStandardLIB.StrUpToToken(ref fld, "/") == "1";
                bool IsHole = ilStandardLIB.StrUpToToken(ref fld, "/") == "1";
                vdFigure fig = doc.ActiveLayOut.Entities.FindFromId(id);
                if (fig == null)
                    continue;
                ents.AddItem(fig);
                // Before the first figure is analysed, the global document's active layer becomes
                // the page layer, tagged portrait and with the first entry's instance number, so
                // copies land on it.
                if (StartingCounter == 0)
                {
                    GlobalDoc.ActiveLayer = GetPageFigLayer(pageNo);
                    GlobalDoc.ActiveLayer.UpdateXProp(XPROP_IS_PORTRAIT, "1");
                    GlobalDoc.ActiveLayer.UpdateXProp(XPROP_MSRMNT_INSTANCE_NO, msrmInstNo);
                }
                AnalyseFigureOfPage(fig, IsPstv, IsHole, ref StartingCounter, ref figLabel);
            }

            if (TemplatePrinting)
                AddPageBackground(ents, pageNo);

            ClearDoc(GlobalDoc);
        }

        /// <summary>
        /// Analyses pages in ascending order. Outside template mode, pages whose measurement is of
        /// type 1 (count) are skipped. Region pages store the empty GUID as MSRMNTGID, find no row,
        /// get type 0 and are kept. An exception on one page is swallowed, and shown only in
        /// DevMode, so the remaining pages still build.
        /// </summary>
        private bool BuildPages()
        {
            List<int> pages = fPages.Keys.ToList();
            pages.Sort();
            foreach (int i in pages)
            {
                if (!ShowWaitMsg(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("PreparingPage"), i, pages.Count)))
                    return false;

                DataRow msrmntRow = MeasurementRowByGID(fPages[i].ReadToken("MSRMNTGID",";"));
                int msrmnType = msrmntRow == null ? 0 : Convert.ToInt32(msrmntRow["MSRMNTType"].ToString());
                if (msrmnType == 1 && !TemplatePrinting) // dont create page for count measurements
                    continue;

                try
                {
                    AnalyzePage(i, fPages[i].ReadToken(SOURCE_DOC_GID, ";"), fPages[i].ReadToken(PAGE_FIGS, ";"));
                }
                catch (Exception ex)
                {
                    if (ilLIB.DevMode)
                        MessageBox.Show(ex.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces each labelled rectangular polyline in the block with a vdRect carrying the same
        /// label and extents. The search restarts after every replacement because adding to the
        /// collection during enumeration is not allowed. Replaced polylines are marked deleted, so
        /// they are not found again and the loop ends.
        /// </summary>
        private void PolylinesToRects(vdBlock blk)
        {
            while (true)
            {
                vdPolyline pln = null;
                foreach (vdFigure fig in blk.Entities)
                    if ((!fig.Deleted) && (fig is vdPolyline))
                        if ((fig.exnLabel() != string.Empty) && (fig as vdPolyline).IsRect())
                        {
                            pln = fig as vdPolyline;
                            break;
                        }
                if (pln == null)
                    break;
                vdRect rect = new vdRect();
                rect.SetUnRegisterDocument(blk.Document);
                rect.setDocumentDefaults();
                rect.Layer = pln.Layer;
                rect.SetXProp("EXN_LABEL", pln.exnLabel());
                rect.InsertionPoint = new gPoint(pln.BoundingBox.Left, pln.BoundingBox.Bottom);
                rect.Width = pln.BoundingBox.Width;
                rect.Height = pln.BoundingBox.Height;
                blk.Entities.AddItem(rect);
                pln.Deleted = true;
            }
            if (blk.Document != null)
                blk.Document.ClearEraseItems();
        }

        /// <summary>
        /// Template page width, or A4 width with no template.
        /// </summary>
        private double PageWidth
        {
            get
            {
                return TemplateBlock != null ? Math.Abs(TemplateBlock.BoundingBox().Width) : A4Width;
            }
        }

        /// <summary>
        /// Template page height, or A4 height with no template.
        /// </summary>
        private double PageHeight
        {
            get
            {
                return TemplateBlock != null ? Math.Abs(TemplateBlock.BoundingBox().Height) : A4Height;
            }
        }

        /// <summary>
        /// Null without a template file name. Otherwise the file is loaded once as
        /// PageTemplateBlock into the global document and reused on later reads. A missing file
        /// returns null and is checked again on every read. Labelled polylines become rectangles so
        /// placeholders have plain boxes.
        /// </summary>
        private vdBlock TemplateBlock
        {
            get
            {
                if (fTemplateFilename == string.Empty)
                    return null;
                vdBlock blk = GlobalDoc.Blocks.FindName(PAGE_TEMPLATE_BLOCK_NAME) as vdBlock;
                if (blk == null)
                {
                    GlobalDoc.ActiveLayer = GlobalDoc.Layers[0];
                    if (File.Exists(fTemplateFilename))
                    {
                        blk = GlobalDoc.LoadBlock(PAGE_TEMPLATE_BLOCK_NAME, fTemplateFilename);
                        PolylinesToRects(blk);
                    }
                }
                return blk;
            }
        }

        /// <summary>
        /// For each negative instance of the measurement, every other figure on the measurement
        /// layer that lies within the closed polyline and is calculated for that instance is added
        /// to the current page as a non-positive hole. A failure on one candidate shows its handle
        /// id and moves on to the next.
        /// </summary>
        private void HandleHolesInPolylineEx(Msrmnt2d msrmnt, vdFigure fig)
        {
            if (!(fig is vdPolyline))
                return;

            vdEntities ents = msrmnt.MSRMNTLayer.GetReferenceObjects();
            foreach (DataRow msrmntInstance in msrmnt.TblMeasurementInstances.Rows)
            {
                if (msrmntInstance.RowState == DataRowState.Deleted)
                    continue;

                int MsrmntInstanceId = ilLIB.ToInt(msrmntInstance[HostServices.MsrmntInstncFields.MsrmntInstncId.ToString()],0);
                if (msrmnt.MISign(MsrmntInstanceId) < 0)
                {
                    foreach (vdFigure hole in ents)
                    {
                        try
                        {
                            if (fig.HandleId != hole.HandleId && (fig as vdPolyline).ContainsClosedPolyline(hole as vdPolyline) &&
                                                                        hole.CalcFig(MsrmntInstanceId))
                                FigToPage(hole, MsrmntInstanceId, false, true);
                        }
                        catch
                        {
                            MessageBox.Show(hole.HandleId.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any page already lists the figure id as "[id/". This keeps one figure from
        /// being placed on two pages.
        /// </summary>
        private bool FigExists(vdFigure fig)
        {
            foreach (KeyValuePair<int, string> el in fPages)
                if (el.Value.IndexOf(string.Format("[{0}/", fig.Id)) > 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Called twice per measurement, for positive and then negative instances. Each figure of a
        /// matching instance that is not yet on a page is added. Area instances open a new page for
        /// every figure, other types one page per instance. Example: a length instance with three
        /// figures gives one page, and an area instance with three figures gives three.
        /// </summary>
        private void PerformDocMeasurementsAnalysis(string SourceDocGID, Msrmnt2d msrmnt, bool PstvFigs)
        {
            vdEntities ents = msrmnt.MSRMNTLayer.GetReferenceObjects();

            foreach (DataRow msrmntInstance in msrmnt.TblMeasurementInstances.Rows)
            {
                if (msrmntInstance.RowState == DataRowState.Deleted)
                    continue;

                int MsrmntInstanceId = ilLIB.ToInt(msrmntInstance[HostServices.MsrmntInstncFields.MsrmntInstncId.ToString()],0);
                bool isNewPage = false;
                bool IsArea = msrmnt.MSRMNTType.MIPrimaryMeasurementType(msrmnt.MIJobType(MsrmntInstanceId)) == 3;
                if (((PstvFigs && (msrmnt.MISign(MsrmntInstanceId) > 0)) || (!PstvFigs && (msrmnt.MISign(MsrmntInstanceId) < 0))))
                    foreach (vdFigure fig in ents)
                        if (fig.CalcFig(MsrmntInstanceId) && !FigExists(fig))
                        {
                            if (!isNewPage || IsArea)
                            {
                                isNewPage = true;
                                InitFigsPage(SourceDocGID, msrmnt.MSRMNTLayer.MeasurementGID(), null);
                            }
                            FigToPage(fig, MsrmntInstanceId, PstvFigs, false);

                            // Holes are gathered right after their positive outline so they land
                            // on the same page, except when printing regions.
                            if (PstvFigs && IsArea && (!this.RegionsPrinting))
                                HandleHolesInPolylineEx(msrmnt, fig);
                        }
            }
        }

        /// <summary>
        /// Template switches for each measurement type. Any other type is excluded.
        /// </summary>
        private bool IncludeMeasurement(int MsrmntType)
        {
            switch (MsrmntType)
            {
                case (int)MeasurementType.Count:
                    return TemplateSetupParams.ShowCount;

                case (int)MeasurementType.Length:
                    return TemplateSetupParams.ShowLength;

                case (int)MeasurementType.Area:
                    return TemplateSetupParams.ShowArea;

                case (int)MeasurementType.Volume:
                    return TemplateSetupParams.ShowVolume;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Scans non-deleted measurement rows that pass the filter (null means all) and the type
        /// switches. For each one it loads the source document, finds the layer tagged with the
        /// measurement's GID and adds its pages. Measurements without such a layer are skipped. A
        /// cancel returns false.
        /// </summary>
        private bool CollectMeasurementsPages(List<string> MeasurementsFilter)
        {
            int i = 0;
            foreach (DataRow measurementRow in Proj.Measurements.Rows)
            {
                if (measurementRow.RowState == DataRowState.Deleted ||
                      (MeasurementsFilter != null && MeasurementsFilter.IndexOf(measurementRow["MSRMNTGID"].ToString()) < 0))
                        continue;

                if (measurementRow["MSRMNTType"] == DBNull.Value ||
                        !IncludeMeasurement(Convert.ToInt32(measurementRow["MSRMNTType"].ToString())))
                        continue;

                string sourceDocGID = measurementRow["MSRMNTDRNGGID"].ToString();
                vdDocument doc = GetDoc(sourceDocGID);
              
                vdLayer layer = doc.GetLayerOnXProp("MSRMNTGID", measurementRow["MSRMNTGID"].ToString());
                if (layer == null)
                    continue;

                if (!ShowWaitMsg(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("CollectingMeasurementsPages"), i++)))
                    return false;

                Msrmnt2d msrmnt = layer.GetMeasurement(Proj.OperationId, Proj) as Msrmnt2d;
                PerformDocMeasurementsAnalysis(sourceDocGID, msrmnt, true);
                PerformDocMeasurementsAnalysis(sourceDocGID, msrmnt, false);
            }
            return true;
        }

        /// <summary>
        /// Runs reset, collect, build and layout in that order, inside the progress window. The
        /// &amp;&amp; chain stops at the first false, e.g. a cancel, and leaves the result 0.
        /// </summary>
        private int cbAnalyzeMeasurements(ilWaitFrm Sender, ref object cbData)
        {
            int ret = 0;
            try
            {
                fWaitFrm = Sender;
                ResetPages();
                Sender.ButtonCancel.Visible = true;
                if (CollectMeasurementsPages(cbData as List<string>) &&
                             BuildPages() &&
                             CreateBlocks(GlobalDoc))
                    ret = 1;
            }
            finally
            {
                fWaitFrm = null;
            }
            return ret;
        }

        /// <summary>
        /// Public entry for measurement-based pages. Returns true when every step finished.
        /// </summary>
        public bool AnalyzeMeasurements(List<string> MeasurementsFilter)
        {
            object cbData = MeasurementsFilter;
            return ilWaitFrm.ShowProgress(cbAnalyzeMeasurements, ref cbData, null) == 1;
        }

        /// <summary>
        /// Creates at most one page per region rectangle, and only when an enclosed figure
        /// qualifies. A figure qualifies when it has a FigMINo, a measurement GID and an included
        /// type. The page keeps the rectangle's box for the background. Each figure is recorded
        /// with instance number 1 and a sign read from its instance row's MISign.
        /// </summary>
        private void AnalyzeFiguresInRegion(string SourceDocGID, vdRect rect)
        {
            bool pageCreated = false;
            vdSelection enclosedFigs = rect.AsPolyline().GetFiguresEnclosed();
            enclosedFigs.Reverse();
            foreach (vdFigure fig in enclosedFigs)
            {
                if (fig.Deleted)
                    continue;

                string figMINo = fig.XPropValStr("FigMINo");
                if (figMINo == "")
                    continue;

                string msrmntGID = fig.Layer.MeasurementGID();
                if (msrmntGID == "")
                    continue;

                if (!IncludeMeasurement(Convert.ToInt32(MeasurementRowByGID(msrmntGID)["MSRMNTType"].ToString())))
                    continue;

                if (!pageCreated)
                {
                    InitFigsPage(SourceDocGID, Guid.Empty.ToString(), rect.BoundingBox);
                    pageCreated = true;
                }
                FigToPage(fig, 1, MeasurementInstanceRow(fig.Layer.MeasurementGID(), figMINo.ToIntegerV2())["MISign"].ToString().ToIntegerV2() > 0, false);
            }
        }

        /// <summary>
        /// True when any non-deleted rectangle is present.
        /// </summary>
        private bool RegionFound(vdEntities ents)
        {
            foreach (vdFigure fig in ents)
                if (!fig.Deleted && fig is vdRect)
                    return true;
            return false;
        }

        /// <summary>
        /// Treats every rectangle on the regions layer as one page. When that layer is frozen or
        /// has no rectangle, a temporary frame around all layout entities, 0.1 larger on each side,
        /// serves as the single region and is deleted afterwards. Example: extents 100x50 at (0,0)
        /// give a 100.2x50.2 frame at (-0.1,-0.1).
        /// </summary>
        private bool CollectRegionsPages( string SourceDocGID)
        {
            vdDocument doc = GetDoc(SourceDocGID);
            vdLayer lrRegions = doc.GetLayer(SpecialLayers.Regions, true);
            vdEntities ents = lrRegions.GetReferenceObjects();

            vdRect tempAreaFrame = null;
            if (lrRegions.Frozen || !RegionFound(ents))
            {
                tempAreaFrame = new vdRect();
                tempAreaFrame.SetUnRegisterDocument(doc);
                tempAreaFrame.setDocumentDefaults();
                Box lrBox = doc.ActiveLayOut.Entities.GetBoundingBox(true, true);
                double offset = 0.1;
                tempAreaFrame.Height = lrBox.Height + 2 * offset;
                tempAreaFrame.Width = lrBox.Width + 2 * offset;
                tempAreaFrame.InsertionPoint = new gPoint(lrBox.Left - offset, lrBox.Bottom - offset);
                tempAreaFrame.Layer = lrRegions;
                doc.ActiveLayOut.Entities.AddItem(tempAreaFrame);
                // The collection iterated below is emptied and holds only the temporary frame.
                ents.RemoveAll();
                ents.Add(tempAreaFrame);
            }

            int counter = 0;
            foreach (vdFigure fig in ents)
                if (!fig.Deleted)
                    if (fig is vdRect)
                    {
                        if (!ShowWaitMsg(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("CollectingRegionPages") + " : {0}", counter++)))
                            return false;

                        AnalyzeFiguresInRegion(SourceDocGID,fig as vdRect);
                    }

            if (tempAreaFrame != null)
            {
                tempAreaFrame.Deleted = true;
                doc.ClearEraseItems();
            }

            return true;
        }

        /// <summary>
        /// Same sequence as cbAnalyzeMeasurements, but pages come from regions of one source
        /// document.
        /// </summary>
        private int cbAnalyzeRegions(ilWaitFrm Sender, ref object cbData)
        {
            int ret = 0;
            try
            {
                fWaitFrm = Sender;

                ResetPages();
                Sender.ButtonCancel.Visible = true;
                if (CollectRegionsPages(cbData as string) &&
                             BuildPages() &&
                             CreateBlocks(GlobalDoc))
                    ret = 1;
            }
            finally
            {
                fWaitFrm = null;
            }
            return ret;
        }

        public bool AnalyzeRegions(string SourceDocGID, string visibleLayers)
        {
            // Stored before the progress run so GetDoc can apply it when the source document is
            // first loaded.
            m_VisibleLayers = visibleLayers;
            object cbData = SourceDocGID;
            return ilWaitFrm.ShowProgress(cbAnalyzeRegions, ref cbData, null) == 1;
        }

        /// <summary>
        /// Renders the area under a page insert to a bitmap through a temporary rectangle and
        /// places it at the given row in column 5. The picture is fixed in place, with its aspect
        /// ratio locked and named after the block. The newest image is addressed as index
        /// ObjectCount. Returns the bitmap height, which the caller uses to leave room below.
        /// </summary>
        private int AddMeasurementImage(FlexCel.Core.ExcelFile Xls, int row, vdInsert ins)
        {
            vdDocument doc = ins.Document;
            vdRect vdRct = new vdRect();
            vdRct.SetUnRegisterDocument(doc);
            vdRct.setDocumentDefaults();
            vdRct.Height = ins.BoundingBox.Height;
            vdRct.Width = ins.BoundingBox.Width;
            vdRct.InsertionPoint = new gPoint(ins.InsertionPoint);
            vdRct.Layer = ins.Layer;
            doc.ActiveLayOut.Entities.AddItem(vdRct);
            System.Drawing.Bitmap bmp = doc.GetBMPOfRect(vdRct.BoundingBox, TemplateSetupParams.XLSImageHeight, System.Drawing.Color.White, 2);

            vdRct.Deleted = true;

            Xls.AddImage(row, 5, bmp);
            FlexCel.Core.TImageProperties ip = Xls.GetImageProperties(Xls.ObjectCount);
            ip.Anchor.AnchorType = TFlxAnchorType.DontMoveAndDontResize;
            ip.ShapeName = ins.Block.Name;
            ip.LockAspectRatio = true;
            Xls.SetImageProperties(Xls.ObjectCount, ip);

            vdRct.Deleted = true;
            return bmp.Height;
        }

        /// <summary>
        /// Page rectangles are hidden during export so they are not drawn into the page pictures,
        /// and are made visible again afterwards.
        /// </summary>
        private void SetPageRectsVisibility(vdDocument dc, vdFigure.VisibilityEnum visibilityFlag)
        {
            foreach (vdFigure ent in dc.Model.Entities)
                if (!ent.Deleted && ent.XPropValStr(XPROP_IS_PAGE_RECT) == "1")
                    ent.visibility = visibilityFlag;
        }

        /// <summary>
        /// Returns the index of a number format with the given decimals, reusing an existing one
        /// when its text matches. Example: precision 2 pads "0." to four characters, giving "0.00".
        /// </summary>
        private int FigFormat(FlexCel.Core.ExcelFile Xls, short precision)
        {
            string format = "0.".PadRight(precision + 2, '0');
            for (int i = 0; i < Xls.FormatCount; i++)
            {
                FlexCel.Core.TFlxFormat tmp = Xls.GetFormat(i);
                if (tmp.Format == format)
                    return i;
            }
            FlexCel.Core.TFlxFormat tFormat = Xls.GetDefaultFormat;
            tFormat.Format = format;
            return Xls.AddFormat(tFormat);
        }

        /// <summary>
        /// Finds the first non-deleted insert of "BLK_PAGE_&lt;n&gt;", or of
        /// "BLK_PAGE_&lt;n&gt;_&lt;label&gt;" when a label is given. Example: page 3 with TEXTS
        /// gives BLK_PAGE_3_TEXTS.
        /// </summary>
        public vdInsert GetPageObject(vdDocument doc,int pageNo, string label)
        {
            string blockName = "BLK_PAGE_" + pageNo.ToString();
            if (label != string.Empty)
                blockName = blockName + "_" + label;
            foreach (vdFigure fig in doc.ActiveLayOut.Entities)
                if (!fig.Deleted && fig is vdInsert && (fig as vdInsert).Block.Name == blockName)
                    return fig as vdInsert;
            return null;
        }

        /// <summary>
        /// Text figures with a ColumnNo property, keyed by zero-padded row and column so the keys
        /// sort in table order. A duplicate row and column pair throws on Add.
        /// </summary>
        private Dictionary<string, vdText> GetCells(vdInsert ins)
        {
            Dictionary<string, vdText> ret = new Dictionary<string, vdText>();
            foreach (vdFigure fig in ins.Block.Entities)
                if ((fig is vdText) && fig.GetXPropStr(XPROP_COLUMN_NO) != string.Empty)
                {
                    string key = string.Format("{0}_{1}", fig.GetXPropStr(XPROP_ROW_NO).PadLeft(10, '0'), fig.GetXPropStr(XPROP_COLUMN_NO).PadLeft(10, '0'));
                    ret.Add(key, fig as vdText);
                }
            return ret;
        }

        /// <summary>
        /// First table in the insert's block, or null for a missing insert or table.
        /// </summary>
        private vdAlcTable GetTable(vdInsert ins)
        {
            if (ins == null)
                return null;
            foreach (vdFigure fig in ins.Block.Entities)
                if (fig is vdAlcTable)
                    return fig as vdAlcTable;
            return null;
        }

        /// <summary>
        /// Writes each laid-out page to one worksheet, falling back to the global document when dc
        /// is null. Pages go in ascending order, skipping those whose main layer is frozen or that
        /// have no table. Table cells fill rows from the current row, the page picture sits in
        /// column 5 beside the table, and the next page starts below whichever of the two ends
        /// lower.
        /// </summary>
        public void XLSFlexCell(vdDocument dc, string FileName)
        {
            if (dc == null)
                dc = GlobalDoc;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                FlexCel.Core.ExcelFile Xls = new FlexCel.XlsAdapter.XlsFile(true);
                Xls.NewFile(1);

                SetPageRectsVisibility(dc, vdFigure.VisibilityEnum.Invisible);
               
                int row = 1;
                double internalUnits = Xls.XlsInternalUnitsToPoints();

                Xls.SetColWidth(2, 7800);
                List<int> pages = fPages.Keys.ToList();
                pages.Sort();
                foreach (int iIn in pages)
                {
                    int i= Convert.ToInt32(iIn);
                    if (MainPageLayer(dc, i).IsFrozen())
                        continue;
                    vdDocument doc = GetDoc(fPages[i].ReadToken(SOURCE_DOC_GID, ";"));
                    // Precision comes from the page's source sheet, with 2 as the fallback. It is
                    // used for the number format and the Round formulas.
                    short precision = doc != null ? (short)doc.DrawingPropsOfSheet(Proj).DecimalsNo : (short)2;
                    int fFormat = FigFormat(Xls, precision);
                    int prevRow = row;

                    vdInsert ins = GetPageObject(dc, i, PAGE_TEXTS);
                    vdAlcTable tblData = GetTable(ins);
                    if (tblData == null)
                        continue;

                    for (int r = 0; r < tblData.Rows; r++)
                    {
                        for (int c = 0; c < tblData.Columns; c++)
                        {
                            vdAlcCell cell = tblData.GetCell(r, c);
                            string strTpe = cell.GetXPropStr("CellType");
                            // Cells without a CellType property are written as text.
                            CellType tp = strTpe == string.Empty ? CellType.ctText : (CellType)Convert.ToInt32(strTpe);
                            string tpInfo = cell.GetXPropStr("CellTypeInfo");

                            // Each table row maps to one sheet row, and column c to sheet column
                            // c+1 because FlexCel columns are 1-based.
                            row = prevRow + r;
                            string s = cell.TextString;
                            if (tp == CellType.ctText)
                                Xls.SetCellValue(row, c + 1, s);
                            else if (tp == CellType.ctNumber)
                                Xls.SetCellValue(row, c + 1, ((tpInfo != string.Empty && tpInfo[0] == '-') ? -1 : 1) * Convert.ToDouble(s), fFormat);
                            else if (tp == CellType.ctExpression)
                                Xls.SetCellValue(row, c + 1, s.Num2View());
                            else if ((tp == CellType.ctFormula) && tpInfo != string.Empty)
                            {
                                bool negative = tpInfo[0] == '-';
                                if (negative)
                                {
                                    // Removes the "-(" and ")" wrapper written by
                                    // GetMeasurementsText. Example: "-(2*3)" becomes
                                    // "=-Round(2*3,2)" at precision 2.
                                    tpInfo = tpInfo.Remove(0, 2);
                                    tpInfo = tpInfo.Remove(tpInfo.Length - 1, 1);
                                }
                                Xls.SetCellValue(row, c + 1, new FlexCel.Core.TFormula("=" + (negative ? "-" : "") + "Round(" + tpInfo.Num2Calc() + "," + precision + ")"), fFormat);
                            }
                            else if (tp == CellType.ctSum)
                            {
                                // The info holds the number of rows above to add, with a minimum
                                // of 1. Example: at row 10 in column 3 with info 3, the formula is
                                // Round(SUM(C7:C9),precision).
                                int r1 = Math.Max(Convert.ToInt32(tpInfo), 1);
                                string startCell = FlexCel.Core.TCellAddress.EncodeColumn(c + 1) + (row - r1);
                                string EndCell = FlexCel.Core.TCellAddress.EncodeColumn(c + 1) + (row - 1);
                                string calc = string.Format("SUM({0}:{1})", startCell, EndCell);
                                Xls.SetCellValue(row, c + 1, new FlexCel.Core.TFormula("=" + string.Format("Round({0},{1})", calc, precision)), fFormat);
                            }
                        }
                    }
                    int picHeight = AddMeasurementImage(Xls, prevRow, GetPageObject(dc,i,string.Empty));
                    // The picture height is converted with the sheet's internal-units factor, so
                    // the next page starts below both the table and the picture.
                    row = Math.Max(row + 1, prevRow + (int)(picHeight / internalUnits) + 1);
                    
                }
                // Purges the temporary rectangles left by AddMeasurementImage before the page
                // rectangles are shown again and the document is redrawn.
                dc.ClearEraseItems();
                SetPageRectsVisibility(dc, vdFigure.VisibilityEnum.Visible);
                dc.Redraw(true);
                Xls.Save(FileName);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #region language independent templates
        /// <summary>
        /// Lists the template files from Templates\2d\&lt;language&gt; under the application
        /// folder, falling back to "en" when the language folder is missing. DevMode lists every
        /// file, otherwise only .dwg files. When nothing is found, the list holds a single "&lt;No
        /// templates found&gt;" entry.
        /// </summary>
        public static List<string> GetTemplates()
        {
            List<string> ret = null;
            string root = ilStandardLIB.exnFolder + "\\Templates\\2d\\";
            string language = root + ilLIB.LanguageTwoLetters;
            if (!Directory.Exists(language))
                language = root + "en";
            if (Directory.Exists(language))
            {
                if (ilLIB.DevMode)
                    ret = Directory.GetFiles(language, "*.*").ToList<string>();
                else
                    ret = Directory.GetFiles(language, "*.dwg").ToList<string>();
                ret.Sort();
            }
            else
                ret = new List<string>();
           
            if (ret.Count == 0)
                ret.Add("<No templates found>");
            ret.Sort();
            return ret;
        }

        #endregion
    }
}
