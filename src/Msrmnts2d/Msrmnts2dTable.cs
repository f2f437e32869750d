/*
 * Builds a VectorDraw table of 2D measurements from a table spec and puts it on the legends layer.
 * BuildTable collects the measurements into a legends tree. PrepareTable then creates and styles
 * the table, replacing an existing one in place if one is given. BuildItem adds one row per legend
 * node, depth-first, and SetValues fills that row's cells according to each column's kind. Hidden
 * columns get no width, cell or value, and every loop over columns must skip them in the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObroRel.MeasurementsSheetsView;
using ObroRel.Msrmnts2d.Common;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.TextStyles;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Msrmnts2d
{
    public class Msrmnts2dTable : MsrmntsTable
    {
        public MsvLegends Legends { get; set; }
        /// <summary>
        /// Extended-property key stored on the first cell of a row; the four constants below are
        /// its possible values, though SetValues only writes DetailRow.
        /// </summary>
        public const string xpropRowType = "RowType";
        public const int TitleRow = 1;
        public const int HeaderRow = 2;
        public const int DetailRow = 3;
        public const int SumRow = 4;


        public Msrmnts2dTable(ProjectDomain proj) : base(proj)
        {
        }

        /// <summary>
        /// PrepareTable sizes the width array from this count, so it must agree with the way the
        /// other column loops skip hidden columns.
        /// </summary>
        private int VisibleColumns(List<Msrmnts2dTableColumn> clmns)
        {
            int len = 0;
            foreach (var clmn in clmns)
                if (clmn.Visible) len++;
            return len;
        }

        /// <summary>
        /// Turns the spec's font name and its 0/1 flags into a text style, where only 1 counts as
        /// on, and returns the name GetVdTextStyle gives back for the fixed style name; existingTbl
        /// is not read.
        /// </summary>
        private string GetTextStyleName(vdDocument doc, vdAlcTable existingTbl, Msrmnts2dTableSpec mts)
        {
            TextStyle ts = new TextStyle()
            {
                FontName = mts.Params.TextStyle,
                IsBold = mts.Params.IsBold == 1,
                IsUnderline = mts.Params.IsUnderline == 1,
                IsItalic = mts.Params.IsItalic == 1,
                IsStrikeOut = mts.Params.IsStrikeOut == 1
            };
            return ts.GetVdTextStyle(doc.Document, "M2dTblTextStyle");
        }

        private vdAlcTable PrepareTable(vdDocument doc, BuildMode mode, vdAlcTable existingTbl, Msrmnts2dTableSpec mts, ref StringArray sr)
        {
            // get (or create) legends layer;
            vdLayer lay = doc.GetLayer(SpecialLayers.Legends, true);

            // insertion point och legend property in 1st figure  is user's or writing point choice;
            gPoint pt;
            // A new table asks GetInsPoint for its position. A rebuild first copies the old
            // table's insertion point, then marks the old table deleted and clears erased items,
            // so the new table takes its place.
            if (existingTbl == null)
                pt = GetInsPoint(doc, lay, false);
            else
            {
                pt = new gPoint(existingTbl.InsertionPoint);
                existingTbl.Deleted = true;
                doc.ClearEraseItems();
            }

            lay.SetFrozen(false, false, false);

            doc.ActiveLayer = lay;

            vdAlcTable alc = new vdAlcTable(doc);

            alc.SetXProp("M2dTblId", Guid.NewGuid().ToString());
            alc.SetXProp("M2dTblSpecCode", mts.Params.Code);

            alc.Layer = lay;
            alc.PenColor = new vdColor(mts.Params.FrameColor);
            alc.TextColor = mts.Params.TextColor;
            alc.InsertionPoint = pt;
            alc.LineWeight = VdConstLineWeight.LW_15;
            alc.TextHeight = cmTodu(doc, mts.Params.TextHeight);
            alc.CellHeight = cmTodu(doc, mts.Params.RowHeight);
            alc.CellMargin = ILVSLib.ilAppSettings.AppSettings.CellMargin;

            int visibleColmns = VisibleColumns(mts.ColumnsSorted);
            alc.CellWidthsArray = new DoubleArray(visibleColmns);
            // sr is the template passed to AddRow for every row: one empty string per visible
            // column, so each row matches the width array.
            sr = new StringArray();
            for (int i = 0; i < mts.ColumnsSorted.Count; i++)
                if (mts.ColumnsSorted[i].Visible) sr.AddItem("");

            // k counts visible columns only, while i1 tracks the position in ColumnsSorted; with
            // columns [visible, hidden, visible], widths go to slots 0 and 1 from columns 0 and 2.
            int k = -1;
            int i1 = -1;
            string clmnFields = "";
            foreach (Msrmnts2dTableColumn clmn in mts.ColumnsSorted)
            {
                i1++;
                if (!clmn.Visible) continue;
                k++;
                alc.CellWidthsArray[k] = cmTodu(alc.Document, mts.ColumnsSorted[i1].Width);
                // Fields are joined one per line as Name=...;Type=...;Length=..., using
                // AuxFieldName when it is set and FieldName otherwise.
                clmnFields += (string.IsNullOrEmpty(clmnFields) ? "" : "\n");
                string fld = (!string.IsNullOrEmpty(clmn.AuxFieldName) ? clmn.AuxFieldName : clmn.FieldName);
                clmnFields += string.Format("Name={0};Type={1};Length={2}", fld, clmn.Type, clmn.MaxLength);
            }
            alc.SetXProp("TableClmnFields", clmnFields);
            alc.SetXProp("M2dTbl", "1");
            alc.SetXProp("M2dTblMode", (int)mode);

            alc.TxtStyleName = GetTextStyleName(doc, existingTbl, mts);

            return alc;
        }

        private vdTextstyle HeaderStyle(vdDocument doc)
        {
            string styleName = "alcMsrmnts2dTableHeaderStyle";
            vdTextstyle txtstyl = doc.TextStyles.FindName(styleName);

            if (txtstyl == null) 
            {
                txtstyl = doc.TextStyles.Add(styleName);
                txtstyl.Extra.Bold = true;
                txtstyl.IsItalic = true;
            }

            return txtstyl;
        }

        /// <summary>
        /// k advances only on visible columns so that it matches the cell index, and the first
        /// visible cell of the row is tagged as a detail row.
        /// </summary>
        private void SetValues(vdDocument doc, vdAlcTable tbl, int row, Msrmnts2dTableSpec mts, MsvLegendNode ln)
        {
            int k = -1;
            foreach (Msrmnts2dTableColumn clmn in mts.ColumnsSorted)
            {
                if (clmn.Visible)
                {
                    k++;
                    vdAlcCell cell = tbl.GetCell(row, k);

                    if(k==0)  //1st clmn
                        cell.SetXProp(xpropRowType, DetailRow);

                    object v = null;
                    // lbl is null unless the node is a label; a label shows its caption and
                    // formatted value under Description and leaves Unit and Value blank.
                    MsvLabel lbl = ln as MsvLabel;
                    switch (clmn.Clmn.ObjectToEnum<Msrmnts2dTableColumns>())
                    {
                        case Msrmnts2dTableColumns.Color:
                            if (ln is MsvMeasurement)
                            {
                                cell.CustomBlock = (ln as MsvMeasurement).Block;
                                cell.SetBlockProperties(null, (ln as MsvMeasurement).Color);
                            }
                            break;
                        case Msrmnts2dTableColumns.Description:
                            if (lbl != null)
                            {
                                v = lbl.Caption + " : " + lbl.LabelValue.Num2View();
                                cell.SetXProp("M2dTblLabelId", lbl.LabelId);
                                cell.SetXProp("M2dTblLabelMsrmntId", lbl.Id);
                            }
                            else v = ln.Description;
                            break;
                        case Msrmnts2dTableColumns.Unit:
                            if (lbl == null)
                                v = ln.Unit;
                            break;
                        case Msrmnts2dTableColumns.Value:
                            if (lbl == null)
                                v = ln.Value;
                            break;
                        case Msrmnts2dTableColumns.MsrmntLabel:
                            if (ln is MsvMeasurement)
                                v = (ln as MsvMeasurement).MsrmntLabel;
                            break;
                        default: break;
                    }
                    if (v != null)
                    {
                        string txt = v.ToString();
                        Double num = 0;
                        // Float columns are rounded and formatted to DecimalsNo places, so 3.14159
                        // with 2 decimals becomes 3.14; other columns keep ToString's text and are
                        // typed as text.
                        if (clmn.IsFloat)
                        {
                            num = Math.Round(v.o2d(), clmn.DecimalsNo);
                            txt = num.ToString("F" + clmn.DecimalsNo);

                            cell.SetXProp("CellType", (int)VdConstCellType.acvCellTypeFloat);
                        }
                        else
                            cell.SetXProp("CellType", (int)VdConstCellType.acvCellTypeText);

                        cell.TextString = txt;
                    }
                    cell.HorAlignment = (HorizontalAlignmentConstants)clmn.HorAlignment;
                }
            }
        }

        public void BuildTable(vdDocument doc, Msrmnts2dTableSpec mts, vdAlcTable existingTbl)
        {
            // The spec's report type sets the build mode, which is used both for building the
            // legend items and for the mode stamped on the table.
            BuildMode mode = mts.Params.ReportType.ObjectToEnum<BuildMode>();
            Legends = new MsvLegends(this.Proj);
            // The third argument is true whenever ShowZeroQuantities is anything other than 1.
            Msrmnts2dTables.CollectMsrmnts(doc, Legends, mts.Params.ShowZeroQuantities != 1);
            Legends.BuildItems(doc, mode, mts);

            StringArray sr = null;
            vdAlcTable tbl = PrepareTable(doc, mode, existingTbl, mts, ref sr);
            tbl.SetXProp("M2dTblSpecId", mts.Id);

            // row counts the rows added so far and is passed by reference through the recursion,
            // so each node gets the next index.
            int row = 0;
            for (int i = 0; i < Legends.Items.Count; i++)
                BuildItem(doc, mts, tbl, sr, Legends.Items[i], ref row);

            tbl.UseDifferentCells = true;    
            tbl.BackGroundColor = mts.Params.BackgroundColor;         
            tbl.FillWithBkColor = mts.Params.BackgroundVisible == 1;
            // The table goes into the layout only after every row is filled; the view is then
            // zoomed to extents and redrawn.
            doc.ActiveLayOut.Entities.Add(tbl);
            doc.ZoomExtents();
            doc.Redraw(true);
        }

        /// <summary>
        /// Adds the node's own row before recursing into its children, so rows come out in
        /// pre-order: a parent, then each child subtree in turn.
        /// </summary>
        private void BuildItem(vdDocument doc, Msrmnts2dTableSpec mts, vdAlcTable tbl, StringArray sr, MsvLegendNode node, ref int row)
        {
            tbl.AddRow(sr);

            MsvLegendNode nd = node;
            SetValues(doc, tbl, row, mts, nd);
            row++;

            foreach (MsvLegendNode ch in node.Children)             
                BuildItem(doc, mts, tbl, sr, ch, ref row);
        }
    }
}
