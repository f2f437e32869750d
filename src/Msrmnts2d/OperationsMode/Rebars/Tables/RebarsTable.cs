/*
 * Builds a drawing table entity that lists a sheet's rebar elements and adds it to the active
 * layout. BuildTable drives the process: it loads the sheet's rows, orders them with DoSort,
 * creates the table frame in PrepareTable, then appends title, header, detail and optional totals
 * rows in that order. Each part of the table is counted only over visible columns, so positions in
 * the sorted column list and cell indices in the table differ whenever a column is hidden.
 * SetValues adds to the length and weight sums for each detail row, and SetTotals later writes
 * those sums into the totals row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObroRel.Msrmnts2d.Common;
using ILStandardLIB;
using ILVSLib;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Tables
{
    public class RebarsTable : MsrmntsTable
    {
        /// <summary>
        /// Keys for extended properties stored on the table and on cells; the id gives each table a
        /// unique GUID, which BlockName uses.
        /// </summary>
        public const string xpropRebarsTableId = "RebarsTableId";
        public const string xpropRebarsTableSpecCode = "RebarsTableSpecCode";
        public const string xpropRowType = "RowType";

        /// <summary>
        /// Row kinds stored under xpropRowType on the first cell of each row, so a row's role can
        /// be read back from the drawing.
        /// </summary>
        public const int TitleRow = 1;
        public const int HeaderRow = 2;
        public const int DetailRow = 3;
        public const int SumRow = 4;

        /// <summary>
        /// Running sums filled by SetValues while detail rows are written and read by SetTotals, so
        /// totals must be written after all details.
        /// </summary>
        double m_SumTotalLen = 0;
        double m_SumWeight = 0;

        public RebarsTable(ProjectDomain proj) : base(proj)
        {
        }

        private int VisibleColumns(List<Msrmnts2dTableColumn> clmns)
        {
            int lnVisibleColumns = 0;
            foreach (Msrmnts2dTableColumn tblClmn in clmns)
                if (tblClmn.Visible)
                    lnVisibleColumns++;
            return lnVisibleColumns;
        }
        private string BlockName(vdAlcTable tbl, TableCellID cellId)
        {
            // Uses 1-based column and row, e.g. cell column 0, row 3 gives "RebarTable_<id>_1_4";
            // the table id xprop must already be set, as PrepareTable does.
            return $"RebarTable_{tbl.GetXPropStr(xpropRebarsTableId)}_{cellId.Column + 1}_{cellId.Row + 1}";
        }

        private void AddFigure(vdDocument doc, RebarsTableSpec rts, vdAlcCell cl, DataRow dr)
        {
            vdEntities figEnts = new vdEntities();
            figEnts.SetUnRegisterDocument(doc);
            vdFigure fig = REShapeUtils.GetRebarElmntFig(doc, dr["MREMsrmntId"].ToString(), dr["MREId"].ToString());
            // No figure for this measurement/element pair leaves the cell without a custom block.
            if (fig == null)
                return;
            // The Guid constructors throw a FormatException when these columns don't hold GUID
            // text; the cell's bounding box is passed in so the block is fitted to the cell.
            vdBlock tblFigBlk = REShapeUtils.GetRebarElmntFigBlock(Proj, new Guid(dr["MREId"].ToString()), fig, new Guid(dr["MRELibShapeId"].ToString()),
                                                                   new Guid(dr["MRETblLibShapeId"].ToString()), BlockName(cl.TableOwner, cl.CellID), ilLIB.o2i(dr["MRERotation"], 0),
                                                                   cl.TableOwner.Layer, true, cmTodu(doc, rts.Params.DimensionsTextHeight),
                                                                   rts.Params.ShowDimensions == 1, true, rts.Params.ShapeColor, rts.Params.DimensionsColor, cl.BoundingBox) as vdBlock;
            cl.CustomBlock = tblFigBlk;
        }

        private void SetValues(vdDocument doc, vdAlcTable tbl, int row, RebarsTableSpec rts, DataRow dr)
        {
            // Counts only visible columns, so lnCol is the table column index even when hidden
            // columns sit between visible ones.
            int lnCol = -1;

            foreach (Msrmnts2dTableColumn tblClmn in rts.ColumnsSorted)
            {
                if (!tblClmn.Visible)
                    continue;

                lnCol++;

                vdAlcCell vdCl = tbl.GetCell(row, lnCol);

                if (lnCol == 0)
                    vdCl.SetXProp(xpropRowType, DetailRow);

                object value = dr[tblClmn.FieldName];
                // Shape image columns draw a figure block instead of text.
                if (value != null)
                {
                    if (String.Compare(tblClmn.FieldName, "MREShpImage", true) == 0)
                    {
                        AddFigure(doc, rts, vdCl, dr);
                        vdCl.SetXProp("CellType", (int)CellType.CustomXDraw);
                    }
                    else
                    {
                        // val stays 0 for non-float columns, so the sums below grow only when the
                        // length or weight column is marked IsFloat.
                        double val = 0;
                        string lsValue = value.ToString();
                        RebarsTableColumns clmName = (RebarsTableColumns)tblClmn.Clmn.ObjectToEnum<RebarsTableColumns>();

                        if (tblClmn.IsFloat)
                        {
                            // Rounds and formats to the column's decimals, e.g. 3.14159 with
                            // DecimalsNo 2 gives val 3.14 and text "3.14"; the rounded value is
                            // what goes into the sums, so totals match the shown figures.
                            val = Math.Round(ilLIB.o2d(dr[tblClmn.FieldName]), tblClmn.DecimalsNo);
                            lsValue = val.ToString(String.Format("F{0}", tblClmn.DecimalsNo));
                            vdCl.SetXProp("CellType", (int)CellType.NumberByTextStyle);
                        }
                        else vdCl.SetXProp("CellType", (int)CellType.TextedByTextStyle);

                        switch (clmName)
                        {
                            case RebarsTableColumns.MRETotalLen:
                                m_SumTotalLen += val;
                                break;

                            case RebarsTableColumns.MREWeight:
                                m_SumWeight += val;
                                break;

                            case RebarsTableColumns.MRELengthAnalysis:
                                lsValue = ilLIB.Func2View(lsValue);
                                break;

                            // Shows the measurement's description in place of its id.
                            case RebarsTableColumns.MREMsrmntId:
                                lsValue = dr["MSRMNTDescr"].ToString();
                                break;

                            case RebarsTableColumns.MRERebarSizeWeight:
                                break;
                        }

                        vdCl.TextString = lsValue;
                    }
                }
                vdCl.HorAlignment = (HorizontalAlignmentConstants)tblClmn.HorAlignment;
                vdCl.TxtStyle = DetailStyle(tbl.Document);
            }
        }

        private vdTextstyle HeaderStyle(vdDocument doc)
        {
            string txtStyle = "alcRebarTableHeaderStyle";
            // Finds or creates the style by name, so every header cell shares one style; bold and
            // italic are set only when the style is first created, so an existing style with this
            // name keeps its own settings.
            vdTextstyle vtxt = doc.TextStyles.FindName(txtStyle);
            if (vtxt == null)
            {
                vtxt = doc.TextStyles.Add(txtStyle);
                vtxt.Extra.Bold = true;
                vtxt.IsItalic = true;
            }
            return vtxt;
        }

        private vdTextstyle DetailStyle(vdDocument doc)
        {
            string txtStyle = "alcRebarTableDetailStyle";
            // Same find-or-create pattern as HeaderStyle, with default style settings.
            vdTextstyle vtxt = doc.TextStyles.FindName(txtStyle);
            if (vtxt == null)
            {
                vtxt = doc.TextStyles.Add(txtStyle);
            }
            return vtxt;
        }

        private void SetHeaders(vdAlcTable tbl, List<Msrmnts2dTableColumn> clmns, int row)
        {
            int lnCol = -1;
            // lnWid is the index in the full column list, hidden columns included, while lnCol is
            // the table column.
            int lnWid = -1;
            foreach (Msrmnts2dTableColumn tblClmn in clmns)
            {
                lnWid++;
                if (!tblClmn.Visible)
                    continue;

                lnCol++;

                vdAlcCell vdCl = tbl.GetCell(row, lnCol);
                vdCl.TextString = tblClmn.Description;
                vdCl.HorAlignment = HorizontalAlignmentConstants.Center;
                // Header text is 10% larger than the table's text height.
                vdCl.TextHeight = tbl.TextHeight * 1.1;
                vdCl.TxtStyle = HeaderStyle(tbl.Document);
                // Stores the column's width from the spec on the header cell under ColCharsNo.
                vdCl.SetXProp("ColCharsNo", clmns[lnWid].Width);
                if (lnCol == 0)
                    vdCl.SetXProp(xpropRowType, HeaderRow);
            }
        }

        private void SetTotals(vdAlcTable tbl, List<Msrmnts2dTableColumn> clmns, int row)
        {
            int lnCol = -1;
            int lnWid = -1;
            foreach (Msrmnts2dTableColumn tblClmn in clmns)
            {
                lnWid++;
                if (!tblClmn.Visible)
                    continue;

                lnCol++;

                vdAlcCell vdCl = tbl.GetCell(row, lnCol);
                // Only the total length and weight columns get text; all other totals cells stay
                // blank. Each sum is formatted with its own column's decimals.
                RebarsTableColumns clmName = (RebarsTableColumns)tblClmn.Clmn.ObjectToEnum<RebarsTableColumns>();
                switch (clmName)
                {
                    case RebarsTableColumns.MRETotalLen:
                        vdCl.TextString = m_SumTotalLen.ToString(String.Format("F{0}", tblClmn.DecimalsNo));
                        break;
                    case RebarsTableColumns.MREWeight:
                        vdCl.TextString = m_SumWeight.ToString(String.Format("F{0}", tblClmn.DecimalsNo));
                        break;
                }
                if (lnCol == 0)
                    vdCl.SetXProp(xpropRowType, SumRow);
            }
        }

        private void SetTitle(vdAlcTable tbl, RebarsTableSpec rts, int row)
        {
            vdAlcCell vdCl = tbl.GetCell(row, 0);
            // Passes Columns - 1 to Merge so the title cell covers the row's width; the title uses
            // 1.3 times the table text height.
            tbl.Merge(vdCl, tbl.Columns - 1, true);
            vdCl.TextString = rts.Params.Description;
            vdCl.HorAlignment = HorizontalAlignmentConstants.Center;
            vdCl.TextHeight = tbl.TextHeight * 1.3;
            vdCl.TxtStyle = HeaderStyle(tbl.Document);
            vdCl.SetXProp(xpropRowType, TitleRow);
        }

        private vdAlcTable PrepareTable(vdDocument doc, DataTable sourceDt, RebarsTableSpec rts, ref StringArray sr)
        {
            // Gets the rebar tables layer, creating it if needed. The insertion point is computed
            // before the layer is unfrozen and made active, and new entities then go to that
            // layer.
            vdLayer lay = doc.GetLayer(SpecialLayers.RebarTables, true);
            gPoint insPt = GetInsPoint(doc, lay, false);
            lay.SetFrozen(false, false, false);
            doc.ActiveLayer = lay;
            vdAlcTable alctbl = new vdAlcTable(doc);
            // A new GUID per table keeps figure block names from different tables apart.
            alctbl.SetXProp(xpropRebarsTableId, Guid.NewGuid().ToString());
            alctbl.SetXProp(xpropRebarsTableSpecCode, rts.Params.Code);
            alctbl.Layer = lay;
            alctbl.PenColor = new vdColor(rts.Params.FrameColor);
            alctbl.TextColor = rts.Params.TextColor;
            alctbl.InsertionPoint = insPt;
            alctbl.LineWeight = VdConstLineWeight.LW_15;
            alctbl.TextHeight = cmTodu(doc, rts.Params.TextHeight);
            alctbl.CellHeight = cmTodu(doc, rts.Params.RowHeight);
            alctbl.CellMargin = ilAppSettings.AppSettings.CellMargin;
            int llVisibleColumns = VisibleColumns(rts.ColumnsSorted);

            // One width per visible column, converted from the spec's centimetres to drawing
            // units.
            alctbl.CellWidthsArray = new DoubleArray(llVisibleColumns);
            // sr is a row template with one empty string per visible column; every AddRow in
            // BuildTable uses it, so all rows have the same cell count.
            sr = new StringArray();
            for (int i = 0; i < rts.ColumnsSorted.Count; i++)
                if (rts.ColumnsSorted[i].Visible)
                    sr.AddItem("");
            int tblClNo = -1;
            int tblColNo = -1;
            string fieldsDefs = "";
            // tblColNo indexes ColumnsSorted, hidden columns included; tblClNo indexes the table's
            // visible columns.
            foreach (Msrmnts2dTableColumn tblClmn in rts.ColumnsSorted)
            {
                tblColNo++;
                if (!tblClmn.Visible)
                    continue;
                tblClNo++;
                alctbl.CellWidthsArray[tblClNo] = cmTodu(alctbl.Document, rts.ColumnsSorted[tblColNo].Width);
                // The auxiliary field name, when set, replaces the field name in the definitions;
                // that name must exist in sourceDt or the Columns lookup returns null and the
                // access throws.
                string name = String.IsNullOrEmpty(tblClmn.AuxFieldName) ? tblClmn.FieldName : tblClmn.AuxFieldName;
                // Builds one line per visible column, joined with newlines; for a non-string
                // column DataColumn.MaxLength is -1, e.g. "Type=System.Double;Length=-1".
                fieldsDefs += (String.IsNullOrEmpty(fieldsDefs) ? "" : "\n") + $"Name={name};Type={sourceDt.Columns[name].DataType};Length={sourceDt.Columns[name].MaxLength}";
            }
            alctbl.SetXProp("TableClmnFields", fieldsDefs);

            return alctbl;
        }

        private DataRow[] DoSort(DataTable dt)
        {
            // limited to sorting rebar codes so sample is like 5.10, 5.16, 5.2, 5.22, 5.3, 5.4, 5.5, 5.6, 5.7, 5.8, 5.9a, 5.9b.
            dt.Columns.Add("SortFldstr1", typeof(string)).MaxLength = 10;
            dt.Columns.Add("SortFldstr2", typeof(string)).MaxLength = 10;
            dt.Columns.Add("SortFldint1", typeof(int));
            dt.Columns.Add("SortFldint2", typeof(int));

            bool isInteger1st = true;
            bool isInteger2nd = true;
            foreach (DataRow dr in dt.Rows)
            {
                string str = dr["MRECode"].ToString();
                // str1 is the text up to the dot; str, passed by ref, then supplies the second
                // part. For "5.9a" this gives "5" and "9a".
                string str1 = ilStandardLIB.StrUpToToken(ref str, ".").Trim();
                string str2 = str.Trim();
                // A single non-integer part in any row switches that key to string order for all
                // rows. With "9a" present, the second key sorts as text, giving 5.10 before 5.2;
                // with only integers, 5.2 comes before 5.10.
                if (!str1.IsInteger())
                    isInteger1st = false;
                else
                    dr["SortFldint1"] = str1;
                if (!str2.IsInteger())
                    isInteger2nd = false;
                else
                    dr["SortFldint2"] = str2;

                dr["SortFldstr1"] = str1;
                dr["SortFldstr2"] = str2;
            }
            // An empty filter selects all rows, ordered by the first key and then the second.
            DataRow[] foundRows = dt.Select("", String.Format("{0} Asc, {1} Asc", (isInteger1st ? "SortFldint1" : "SortFldstr1"), (isInteger2nd ? "SortFldint2" : "SortFldstr2")));
            return foundRows;
        }

        public void BuildTable(vdDocument doc, Guid docId, RebarsTableSpec rts)
        {
            // The current cursor is saved so the finally block restores it even if loading or
            // building throws.
            Cursor tmpCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                DataTable dt = Proj.Services.ProjectsHostServices.GetSheetRebarElements(docId);
                DataRow[] srows = DoSort(dt);
                StringArray sr = null;
                vdAlcTable alctbl = PrepareTable(doc, dt, rts, ref sr);
                // Incremented before each AddRow, so llCurrRow always points at the row just
                // added; with no description the header row is row 0.
                int llCurrRow = -1;
                // Title
                if (!String.IsNullOrEmpty(rts.Params.Description))
                {
                    llCurrRow++;
                    alctbl.AddRow(sr);
                    SetTitle(alctbl, rts, llCurrRow);
                }

                // Headers
                llCurrRow++;
                alctbl.AddRow(sr);
                SetHeaders(alctbl, rts.ColumnsSorted, llCurrRow);

                // Details
                foreach (DataRow dr in srows)
                {
                    // Detail rows whose measurement layer is frozen are skipped, so the table
                    // lists only elements on visible measurement layers.
                    if (doc.GetLayerOnXProp("MSRMNTGID", dr["MREMsrmntId"].ToString()).IsFrozen())
                        continue;
                    llCurrRow++;
                    alctbl.AddRow(sr);
                    SetValues(doc, alctbl, llCurrRow, rts, dr);
                }

                // Total
                if (rts.Params.ShowTotals == 1)
                {
                    llCurrRow++;
                    alctbl.AddRow(sr);
                    SetTotals(alctbl, rts.m_ColumnsSorted, llCurrRow);
                }

                alctbl.UseDifferentCells = true;
                alctbl.BackGroundColor = rts.Params.BackgroundColor;
                alctbl.FillWithBkColor = rts.Params.BackgroundVisible == 1;

                // The table is added only after all rows are filled, then the view zooms to the
                // drawing's extents.
                doc.ActiveLayOut.Entities.Add(alctbl);

                doc.ZoomExtents();
                doc.Redraw(true);
            }
            finally
            {
                Cursor.Current = tmpCursor;
            }
        }

    }

}
