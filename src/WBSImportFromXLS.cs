/*
 * Reads the first sheet of an Excel workbook with NPOI and appends its rows to a WBS DataTable as
 * groups and work items. Import walks the rows after the title row and turns each into a new row
 * with a fresh id, a position and a parent. It lets the host adjust the row through AddingWP, then
 * adds it to the table. Cell gives every cell as trimmed text. Nothing is saved here.
 */
using System;
using System.Data;
using System.IO;

using NPOI.SS.UserModel;

using HostServices;

namespace ObroRel
{
    /// <summary>
    /// Adds to the WBS the items of the first sheet of an Excel file: one row an item with
    /// code, description, unit and price in its first four columns. A row without a unit is a group;
    /// the work items that follow it go under it. The first row holds the column titles.
    /// </summary>
    public class WBSImportFromXLS
    {
        private Services m_Services;
        private DataTable m_WBS;

        public WBSImportFromXLS(Services services, DataTable wbs)
        {
            m_Services = services;
            m_WBS = wbs;
        }

        public void Import(string xlsFilename)
        {
            IWorkbook book;
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using (FileStream fs = new FileStream(xlsFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                book = WorkbookFactory.Create(fs);
            ISheet sheet = book.GetSheetAt(0);

            object groupParentGID = m_Services.ProjectsHostServices.GetGroupParent(m_WBS);
            object groupGID = null;
            // New groups are numbered after the groups already under the group parent: with 3
            // there, the first imported group gets ObjPos 4.
            int groupPos = m_WBS.Select(string.Format("ObjParentGID = '{0}'", groupParentGID)).Length;
            int itemPos = 0;

            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                string code = Cell(sheet, r, 0), descr = Cell(sheet, r, 1), unit = Cell(sheet, r, 2), price = Cell(sheet, r, 3);
                // A row with neither code nor description is skipped, so blank lines between items
                // change nothing.
                if (code == "" && descr == "")
                    continue;

                bool isGroup = unit == "";
                // Uses r + 1 so that the message gives the row number Excel shows.
                if (!isGroup && groupGID == null)
                    throw new Exception(string.Format("Row {0}: a work item comes before any group", r + 1));

                DataRow aRow = m_WBS.NewRow();
                aRow["WPGID"] = Guid.NewGuid();
                aRow["WPCode"] = code;
                aRow["WPDescr"] = descr;
                // The object type is the host module's code followed by 02 for a group or 03 for a
                // work item.
                aRow["ObjType"] = m_Services.ProjectsHostServices.Module + (isGroup ? "02" : "03");
                if (isGroup)
                {
                    aRow["ObjParentGID"] = groupParentGID;
                    aRow["ObjPos"] = ++groupPos;
                    groupGID = aRow["WPGID"];
                    // Item positions restart at 1 under each new group.
                    itemPos = 0;
                }
                else
                {
                    aRow["ObjParentGID"] = groupGID;
                    aRow["ObjPos"] = ++itemPos;
                    aRow["WPUnit"] = unit;
                    double value;
                    // A price that does not parse in the current culture leaves WPPrice unset
                    // rather than failing the import.
                    if (double.TryParse(price, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out value))
                        aRow["WPPrice"] = value;
                }

                m_Services.ProjectsHostServices.AddingWP(aRow);
                m_WBS.Rows.Add(aRow);
            }
        }

        private static string Cell(ISheet sheet, int row, int col)
        {
            IRow r = sheet.GetRow(row);
            ICell c = r == null ? null : r.GetCell(col);
            if (c == null)
                return "";
            // A formula cell is read by the type of its cached result, so it gives its last
            // computed value.
            NPOI.SS.UserModel.CellType t = c.CellType == NPOI.SS.UserModel.CellType.Formula ? c.CachedFormulaResultType : c.CellType;
            if (t == NPOI.SS.UserModel.CellType.String)
                return c.StringCellValue.Trim();
            // Numbers are written in the current culture, which is the culture the price's
            // TryParse reads back.
            return (t == NPOI.SS.UserModel.CellType.Numeric ? c.NumericCellValue.ToString() : c.ToString()).Trim();
        }
    }
}
