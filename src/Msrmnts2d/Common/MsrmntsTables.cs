/*
 * Exports a drawing table (vdAlcTable) to an Excel workbook in one of two ways, chosen by
 * ExportToXls. When a data-table name is given, the table's data rows become an ADO.NET DataTable
 * that ReportToXLS merges into an .xlsx template, and images are supplied on demand through the
 * OnGetCellValue callback. Otherwise every cell is written directly into a new FlexCel workbook.
 * Both paths read each cell's CellType and CellTypeInfo extended properties to decide whether it
 * becomes text, a signed number, a rounded formula, a column sum or an embedded picture. The table
 * being exported is kept in m_Tbl, which ExportToXls sets before either path runs and which all
 * the private helpers read.
 */
using System;
using System.Data;
using System.Windows.Forms;

using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

using DevExpress.XtraEditors;

using FlexCel.Core;
using FlexCel.XlsAdapter;

using ilDrawingVSLib;
using ILStandardLIB;
using ILVSLib;

using exnGenerateXLS;

using RsrcMngr;

namespace ObroRel.Msrmnts2d.Common
    {
    public class MsrmntsTables
        {
        /// <summary>
        /// Names of extended properties. CellType holds the numeric CellType value and ColCharsNo
        /// the column width in characters on a first-row cell. TableClmnFields is set on the table
        /// itself and holds the newline-separated column definitions used to build the DataTable.
        /// </summary>
        public const String XPROP_CELL_TYPE = "CellType";
        public const String XPROP_CELL_XTRA_INFO = "CellTypeInfo"; // Usage is determined by the CellType. Could be number of decimal digits in case of number, or sign in case of formula
        public const String XPROP_COL_CHARS_NO = "ColCharsNo";
        public const String xpropTableClmnFields = "TableClmnFields";

        /// <summary>
        /// Table currently being exported. ExportToXls assigns it before calling either TableToXls
        /// overload, so the private helpers depend on that call having happened first.
        /// </summary>
        private vdAlcTable m_Tbl = null;

        /// <summary>
        /// Asks for a target file when none is passed and returns if the user cancels. A non-empty
        /// dataTableName selects the template path; otherwise the direct FlexCel path is used.
        /// </summary>
        public void ExportToXls(ProjectDomain proj, vdAlcTable tbl, String dataTableName = null, String fileName = null)
            {
            if (String.IsNullOrEmpty(fileName))
                fileName = ilLIB.GetFileToSave(exnConsts.XLSFileFilter, ilLIB.DevMode ? @"c:\0_c\RebarTable.xlsx" : String.Empty, @"FileIsOpen");

            if (String.IsNullOrEmpty(fileName))
                return;

            // An existing file at the target is deleted before writing, so after a failed export
            // no older workbook remains under that name.
            if (System.IO.File.Exists(fileName))
                System.IO.File.Delete(fileName);

            var oldCursor = Cursor.Current;
            try
                {
                Cursor.Current = Cursors.WaitCursor;
                m_Tbl = tbl;
                if (String.IsNullOrEmpty(dataTableName))
                    TableToXls(proj, fileName);
                else
                    TableToXls(proj, dataTableName, fileName);
                }
            catch (Exception exc)
                {
                // Any exception during export is shown to the user and the method returns without
                // offering to open the file; the finally block still restores the cursor.
                XtraMessageBox.Show(ResourceMngr.GetStrRsrc(@"ProblemCreatingDocument") + String.Format("\n{0}", exc.Message));
                return;
                }
            finally
                {
                Cursor.Current = oldCursor;
                }

            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc(@"AskOpenXLS"), ResourceMngr.GetStrRsrc(@"OpenXLS"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ilLIB.OpenFile(fileName);
            }

        /// <summary>
        /// Builds the DataTable used by the template report. It has one column per entry of the
        /// table's TableClmnFields property plus a trailing Img column, and one row per table row
        /// whose first cell has RowType 3.
        /// </summary>
        private DataTable DrngTblToDataTbl(String tblName)
            {
            DataSet ds = new DataSet(@"temp");
            DataTable dt = new DataTable(tblName);
            ds.Tables.Add(dt);

            String allClmnFields = m_Tbl.GetXPropStr(xpropTableClmnFields);
            // Each line holds Name, Type and Length tokens separated by ';'. Type must be a name
            // Type.GetType can resolve, and the order must match the drawing table's columns,
            // because rows are filled by column index below.
            String[] ClmnFieldsLst = allClmnFields.Split(new char[] { '\n' });
            DataColumn dc;
            foreach (String clmnFields in ClmnFieldsLst)
                {
                String clmnName = ilStandardLIB.ReadToken(@"Name", clmnFields, @";");
                String clmnType = ilStandardLIB.ReadToken(@"Type", clmnFields, @";");
                String clmnLen = ilStandardLIB.ReadToken(@"Length", clmnFields, @";");
                dc = new DataColumn(clmnName, Type.GetType(clmnType));
                dc.MaxLength = Convert.ToInt32(clmnLen);
                dt.Columns.Add(dc);
                }

            // Extra column that carries the location of an image cell, because the image itself is
            // produced later by the report callback; its index comes after all defined columns.
            dc = new DataColumn(@"Img", typeof(String));
            dc.MaxLength = 100;
            dt.Columns.Add(dc);

            for (int row = 0; row < m_Tbl.Rows; row++)
                {
                // The RowType marker is compared as a string; rows not marked 3 are left out of
                // the report data.
                if (m_Tbl.GetCell(row, 0).GetXPropStr(@"RowType") != 3.ToString())
                    continue;

                DataRow dr = dt.NewRow();
                for (int clmn = 0; clmn < m_Tbl.Columns; clmn++)
                    {
                    vdAlcCell cell = m_Tbl.GetCell(row, clmn);
                    String cellTypeS = cell.GetXPropStr(XPROP_CELL_TYPE);
                    // An empty CellType property falls back to enum value 1.
                    CellType propCellType = (CellType)(cellTypeS == String.Empty ? 1 : Convert.ToInt32(cellTypeS));
                    String propCellTypeInfo = cell.GetXPropStr(XPROP_CELL_XTRA_INFO);
                    String cellValue = cell.TextString;
                    // Text that parses as a number is exported as a number so the spreadsheet can
                    // calculate with it.
                    if (propCellType == CellType.ctText && ilLIB.IsNumeric(cellValue))
                        propCellType = CellType.ctNumber;

                    if (propCellType == CellType.ctText)
                        dr[clmn] = cellValue;
                    else if (propCellType == CellType.ctNumber)
                        dr[clmn] = ((propCellTypeInfo != String.Empty) && (propCellTypeInfo[0] == '-') ? -1 : 1) * Convert.ToDouble(cellValue);
                    else if (propCellType == CellType.ctExpression)
                        dr[clmn] = cellValue;
                    else if (propCellType == CellType.ctFormula && propCellTypeInfo != String.Empty)
                        {
                        // For a negated formula, the first two characters and the last one are
                        // stripped, so "-(A+B)" becomes "A+B", and the minus is put back in front
                        // of Round. This path always rounds to 2 decimals.
                        bool negate = propCellTypeInfo[0] == '-';
                        if (negate)
                            {
                            propCellTypeInfo = propCellTypeInfo.Remove(0, 2);
                            propCellTypeInfo = propCellTypeInfo.Remove(propCellTypeInfo.Length - 1, 1);
                            }
                        dr[clmn] = String.Format(@"={0}Round({1},{2})", negate ? "-" : "", ilLIB.Num2Calc(propCellTypeInfo), 2);
                        }
                    else if (propCellType == CellType.ctImage)
                        {
                        // Only the row and column are stored, and GetCellImage parses them back
                        // when the report asks for the image. If a row has several image cells,
                        // the last one written is kept.
                        dr[@"Img"] = String.Format(@"Row={0};Col={1}", row, clmn);
                        }
                    }

                dt.Rows.Add(dr);
                }

            return dt;
            }

        /// <summary>
        /// Rasterizes a cell's custom block to BMP bytes at the requested pixel size, or returns
        /// null when the cell has no block. The block is inserted briefly into its own document
        /// next to a frame rectangle, copied with the frame into a scratch document, set to black
        /// and rendered there.
        /// </summary>
        private Byte[] BlockToBitmap(vdAlcCell cell, int imgWidth, int imgHeight)
            {
            vdBlock blk = cell.CustomBlock;
            if (blk == null)
                return null;

            vdInsert insrt = null;
            vdRect rct = null;
            try
                {
                insrt = new vdInsert(blk.Document, blk, new gPoint(0, 0, 0), 0, 1, 1, 1);
                blk.Document.ActiveLayOut.Entities.Add(insrt);
                // Frame of imgWidth by imgHeight drawing units, placed at the lower-left corner of
                // the unscaled insert; it defines the area the image covers.
                rct = new vdRect(blk.Document, new gPoint(insrt.BoundingBox.Left, insrt.BoundingBox.Bottom, 0), imgWidth, imgHeight, 0);

                blk.Document.ActiveLayOut.Entities.Add(rct);


                // Scales the block to fit both sides of the frame with a 10% margin. A 100x40
                // block in a 200x20 frame gives fitX 2, fitY 0.5 and scale 0.45, so the block ends
                // up 45x18.
                double scalePercent = 0.9;
                double fitX = rct.Width / insrt.BoundingBox.Width;
                double fitY = rct.Height / insrt.BoundingBox.Height;
                double fitToBoth = Math.Min(fitX, fitY);
                double scale = fitToBoth * scalePercent;
                // Update after scaling is needed so that BoundingBox below reports the scaled
                // size.
                insrt.Xscale = scale; insrt.Yscale = scale;
                insrt.Update();

                // Centres the scaled insert in the frame; with the example above its corner moves
                // to an offset of (77.5, 1) from the frame corner.
                insrt.InsertionPoint = new gPoint(rct.InsertionPoint.x + (rct.Width - insrt.BoundingBox.Width) / 2, rct.InsertionPoint.y + (rct.Height - insrt.BoundingBox.Height) / 2, 0);
                insrt.Update();

                // Scratch document that receives the frame and the insert, so the recolouring
                // below is applied to the block copy found there by name.
                var doc = new vdDocumentComponent().Document;
                vdSelection sel = new vdSelection();
                sel.SetUnRegisterDocument(doc);

                sel.Name = @"temp";
                sel.Add(rct);
                sel.Add(insrt);

                doc.MergeSelection(sel);

                // The merged block is looked up by name in the scratch document and all its
                // entities get a black pen.
                var tempBlk = doc.Blocks.FindName(blk.Name);
                foreach (vdFigure ent in tempBlk.Entities)
                    ent.PenColor = new vdColor(System.Drawing.Color.Black);

                vdEntities extractedEnts = new vdEntities(new vdFigure[] { doc.ActiveLayOut.Entities[0] });
                extractedEnts.SetUnRegisterDocument(doc);

                // The first entity of the scratch layout is rendered inside the bounding box of
                // all its entities, imgHeight pixels high; the Guid keeps the image name unique.
                vdImageDef imgDef = doc.GetRegionImageDefinitionFromVector(extractedEnts, @"row" + Guid.NewGuid().ToString(), doc.ActiveLayOut.Entities.GetBoundingBox(false, true, false), 0, imgHeight);

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                imgDef.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                ms.Position = 0;
                return ms.ToArray();
                }
            finally
                {
                // Cleanup in the source document: the temporary insert and frame are marked
                // deleted and erased whether or not rendering succeeded.
                if (insrt != null)
                    {
                    insrt.Deleted = true;
                    rct.Deleted = true;
                    blk.Document.ClearEraseItems();
                    }
                }
            }

        /// <summary>
        /// Reads the "Row=..;Col=.." text stored by DrngTblToDataTbl and renders that cell's block
        /// at the size the report asks for into cvInfo.value. A missing or unparsable location
        /// (parsed as -1), or a cell without a block, leaves the value unset.
        /// </summary>
        private void GetCellImage(CellValueInfo cvInfo)
            {
            String clmnValue = cvInfo.TableRow[@"Img"] == DBNull.Value ? "" : cvInfo.TableRow[@"Img"].ToString();
            int row = ilLIB.s2i(ilStandardLIB.ReadToken(@"Row", clmnValue, @";"), -1);
            int clmn = ilLIB.s2i(ilStandardLIB.ReadToken(@"Col", clmnValue, @";"), -1);

            if ((row < 0) || (clmn < 0))
                return;

            vdAlcCell cell = m_Tbl.GetCell(row, clmn);
            Object objImg = BlockToBitmap(cell, cvInfo.WidthInPixels, cvInfo.HeightInPixels);
            if (objImg != null)
                {
                Byte[] imgB = (Byte[])objImg;
                System.IO.MemoryStream ms = new System.IO.MemoryStream(imgB);
                ms.Position = 0;
                // The returned Bitmap is a new image built from the stream-backed one.
                cvInfo.value = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms));
                }
            }
        /// <summary>
        /// Passed to ReportToXLS. Only image requests are answered here; every other value type is
        /// left untouched.
        /// </summary>
        private void OnGetCellValue(CellValueInfo cvInfo)
            {
            switch (cvInfo.CellValueType)
                {
                case CellValueType.Image:
                    GetCellImage(cvInfo);
                    break;
                }
            }

        /// <summary>
        /// Template export. The template is chosen by the table's RebarsTableSpecCode property and
        /// falls back to DefaultTemplate.xlsx in the same folder when no file exists for that code.
        /// </summary>
        private void TableToXls(ProjectDomain proj, String tblName, String fileName)
            {
            // init
            String tmplDir = ilStandardLIB.exnFolder + @"\Templates\RebarTables\";
            String templatePath = tmplDir + m_Tbl.GetXPropStr(@"RebarsTableSpecCode") + ".xlsx";
            if (!System.IO.File.Exists(templatePath))
                templatePath = tmplDir + "\\DefaultTemplate.xlsx";
            if (!System.IO.File.Exists(templatePath))
                ilLIB.MessageExceptionRsrc(@"TemplateNotFound");

            DataTable dt = DrngTblToDataTbl(tblName);

            // The DataTable's DataSet is the report source. OnGetCellValue reads m_Tbl for images,
            // so m_Tbl must stay set until CreateXLS returns.
            ReportToXLS report = new ReportToXLS(dt.DataSet, templatePath, null, OnGetCellValue);
            report.CreateXLS(fileName);
            }

        /// <summary>
        /// Direct export: writes every table row and column, the first row included, into the
        /// single sheet of a new workbook. Number precision is taken from the sheet's drawing
        /// settings.
        /// </summary>
        private void TableToXls(ProjectDomain proj, String fileName)
            {
            // init
            ExcelFile Xls = new XlsFile(true);
            Xls.NewFile(1);
            short precision = m_Tbl.Document.DrawingPropsOfSheet(proj).DecimalsNo;

            int strFormat = SetStrFormat(Xls);
            int numFormat = SetNumFormat(Xls, precision);
            int strCenterFormat = SetStrCenterFormat(Xls);

            // column widths
            SetColumnWidths(Xls);

            // data
            for (int k = 1; k <= m_Tbl.Rows; ++k)
                {
                for (int j = 1; j <= m_Tbl.Columns; ++j)
                    {
                    // FlexCel rows and columns are 1-based, so k and j are one more than the
                    // drawing table's zero-based indices.
                    vdAlcCell cell = m_Tbl.GetCell(k - 1, j - 1);
                    String cellTypeS = cell.GetXPropStr(XPROP_CELL_TYPE);
                    CellType propCellType = (CellType)(cellTypeS == String.Empty ? 1 : Convert.ToInt32(cellTypeS));
                    String propCellTypeInfo = cell.GetXPropStr(XPROP_CELL_XTRA_INFO);
                    String cellValue = cell.TextString;
                    if (propCellType == CellType.ctText && ilLIB.IsNumeric(cellValue))
                        propCellType = CellType.ctNumber;

                    // Text in the first row is centred; all other text uses the default format.
                    if (propCellType == CellType.ctText)
                        Xls.SetCellValue(k, j, cellValue, k == 1 ? strCenterFormat : Xls.DefaultFormatId);
                    else if (propCellType == CellType.ctNumber)
                        Xls.SetCellValue(k, j, ((propCellTypeInfo != String.Empty) && (propCellTypeInfo[0] == '-') ? -1 : 1) * Convert.ToDouble(cellValue), numFormat);
                    else if (propCellType == CellType.ctExpression)
                        Xls.SetCellValue(k, j, ilLIB.Num2View(cellValue));
                    else if (propCellType == CellType.ctFormula && propCellTypeInfo != String.Empty)
                        {
                        // Unlike the template path, the formula here rounds to the sheet's
                        // precision.
                        bool negate = propCellTypeInfo[0] == '-';
                        if (negate)
                            {
                            propCellTypeInfo = propCellTypeInfo.Remove(0, 2);
                            propCellTypeInfo = propCellTypeInfo.Remove(propCellTypeInfo.Length - 1, 1);
                            }
                        Xls.SetCellValue(k, j, new TFormula(String.Format(@"={0}Round({1},{2})", negate ? "-" : "", ilLIB.Num2Calc(propCellTypeInfo), precision)), numFormat);
                        }
                    else if (propCellType == CellType.ctSum)
                        {
                        // Take the previous n cells of the column, at least one
                        int rowsCount = Math.Max(Convert.ToInt32(propCellTypeInfo), 1);
                        // For k=10, info "3" and column 2 this gives SUM(B7:B9), written as
                        // =Round(SUM(B7:B9),precision). Info below 1 is raised to 1.
                        String range = String.Format(@"SUM({2}{0}:{2}{1})", k - rowsCount, k - 1, TCellAddress.EncodeColumn(j));
                        Xls.SetCellValue(k, j, new TFormula(String.Format(@"=Round({0},{1})", range, precision)), numFormat);
                        }
                    else if (propCellType == CellType.ctImage)
                        AddMeasurementImage(Xls, cell);
                    }
                }

            Xls.Save(fileName);
            }

        /// <summary>
        /// Renders a block straight into a 24-bit bitmap with a preview renderer, black on white,
        /// without adding anything to the document. The view is 1.25 times the larger side of the
        /// block's bounds and is centred on its midpoint, so the whole block fits with a margin.
        /// </summary>
        private System.Drawing.Bitmap GetBlockImage(vdBlock blk, int bmpWidth, int bmpHeight)
            {
            if (blk == null)
                return null;

            vdDocument doc = blk.Document;
            System.Drawing.Bitmap bm = new System.Drawing.Bitmap(bmpWidth, bmpHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            vdRender renderer = vdRenderGlobalProperties.CreateFormsPreviewRender();
            renderer.MemoryBitmap = bm;
            renderer.graphics = System.Drawing.Graphics.FromImage(bm);

            renderer.UpperLeft = new System.Drawing.Point(0, 0);
            renderer.Width = bmpWidth;
            renderer.Height = bmpHeight;
            renderer.ViewSize = bmpHeight;
            renderer.ViewCenter = new gPoint(renderer.Width / 2.0, renderer.Height / 2.0);

            renderer.Palette = doc.Palette.AsSystemPalette(); ;
            renderer.Init();
            renderer.StartDraw(false);

            // The palette background is white only while drawing and is restored before returning.
            System.Drawing.Color origBackColor = doc.Palette.Background;
            doc.Palette.Background = System.Drawing.Color.White;

            if (renderer.Started)
                {
                renderer.Clear(doc.Palette.Background);
                vdGdiPenStyle pStyle = new vdGdiPenStyle();
                pStyle.LineType = doc.LineTypes.Solid.GetgrLineType();
                pStyle.color = System.Drawing.Color.Black;
                renderer.PushPenstyle(pStyle);

                // Unregistered insert used only to draw the block; it is not added to the
                // document's entities.
                vdInsert insrt = new vdInsert();
                insrt.SetUnRegisterDocument(doc);
                insrt.setDocumentDefaults();
                insrt.Block = blk;
                double insHeight = insrt.BoundingBox.Height;
                double insWidth = insrt.BoundingBox.Width;
                double max = Math.Max(insHeight, insWidth);
                double min = Math.Min(insHeight, insWidth);
                insrt.InsertionPoint = new gPoint(0, 0, 0);
                renderer.ViewSize = max * 5 / 4;
                renderer.ViewCenter = new gPoint(insrt.BoundingBox.MidPoint);
                insrt.Update();

                // The insert's layer is forced on and unfrozen so the block draws even on a hidden
                // layer. Modify events are frozen around this toggle, and the original layer state
                // is restored afterwards.
                doc.FreezeModifyEvents.Push(true);
                bool lyOn = insrt.Layer.On;
                bool lyFrozen = insrt.Layer.Frozen;
                insrt.Layer.On = true;
                insrt.Layer.Frozen = false;
                insrt.Draw(renderer);
                insrt.Layer.On = lyOn;
                insrt.Layer.Frozen = lyFrozen;
                doc.FreezeModifyEvents.Pop();
                renderer.PopPenstyle();
                renderer.EndDraw();
                }

            // The Graphics is disposed and detached from the renderer; only the bitmap is handed
            // to the caller.
            renderer.graphics.Dispose();
            renderer.graphics = null;
            renderer.MemoryBitmap = null;
            doc.Palette.Background = origBackColor;

            return bm;
            }

        /// <summary>
        /// Embeds a cell's block as a 20-pixel-high picture anchored at that cell, with width taken
        /// from the cell's aspect ratio: a cell 60 wide and 15 high gives 80 pixels. Cells without
        /// a block are skipped and return 0.
        /// </summary>
        private Int32 AddMeasurementImage(ExcelFile xls, vdAlcCell cell)
            {
            const int ImgHeight = 20;
            if (cell == null || cell.CustomBlock == null)
                return 0;

            Box bp2B = new Box(new gPoint(cell.BoundingBox.Left, cell.BoundingBox.Bottom), new gPoint(cell.BoundingBox.Right, cell.BoundingBox.Top));
            int imgWidth = (int)Math.Round(ImgHeight * bp2B.Width / bp2B.Height);
            // A rounded width of 0 is raised to 1 so the bitmap gets a positive size.
            imgWidth = imgWidth == 0 ? 1 : imgWidth;
            var bp2Img = GetBlockImage(cell.CustomBlock, imgWidth, ImgHeight);

            xls.AddImage(cell.CellID.Row + 1, cell.CellID.Column + 1, bp2Img);
            // ObjectCount is used as the index of the image just added, so the anchor, name and
            // aspect settings apply to that image.
            TImageProperties imgProps = xls.GetImageProperties(xls.ObjectCount);
            imgProps.Anchor.AnchorType = TFlxAnchorType.DontMoveAndDontResize;
            imgProps.ShapeName = cell.CustomBlock.Name;
            imgProps.LockAspectRatio = false;
            xls.SetImageProperties(xls.ObjectCount, imgProps);

            return bp2Img.Height;
            }

        /// <summary>
        /// Each column's width comes from the ColCharsNo property of its first-row cell: 12
        /// characters give 78*12*10 = 9360, and a missing value gives 0.
        /// </summary>
        private void SetColumnWidths(ExcelFile xls)
            {
            const int AverageCharWidth = 10;
            for (int k = 1; k <= m_Tbl.Columns; ++k)
                {
                vdAlcCell cell = m_Tbl.GetCell(0, k - 1);
                int colCharsNo = ilLIB.s2i(cell.GetXPropStr(XPROP_COL_CHARS_NO), 0);
                xls.SetColWidth(k, 78 * colCharsNo * AverageCharWidth);
                }
            }

        private int SetStrFormat(ExcelFile xls)
            {
            return xls.AddFormat(xls.GetDefaultFormat);
            }

        /// <summary>
        /// Builds a fixed-decimal format: precision 3 gives "0.000", while precision 0 leaves "0.".
        /// </summary>
        private int SetNumFormat(ExcelFile Xls, short precision)
            {
            TFlxFormat format = Xls.GetDefaultFormat;
            format.Format = @"0.".PadRight(precision + 2, '0');
            return Xls.AddFormat(format);
            }
        /// <summary>
        /// Centred variant of the default format, used for first-row text.
        /// </summary>
        private int SetStrCenterFormat(ExcelFile Xls)
            {
            TFlxFormat format = Xls.GetDefaultFormat;
            format.HAlignment = THFlxAlignment.center;
            return Xls.AddFormat(format);
            }
        }
    }
