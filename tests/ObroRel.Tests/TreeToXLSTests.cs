/*
 * Builds a two-node tree, a work-package row with one measurement under it, and runs TreeToXLS
 * over it through the TreeList's node iterator. It then opens the written .xlsx with NPOI and
 * checks, cell by cell, where each value landed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraTreeList;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObroRel;
using ObroRel.Msrmnts2d;
using Xunit;

namespace ObroRel.Tests
{
    public class TreeToXLSTests
    {
        // The measurement analysis tree exported the way MeasurementAnalysisCtrl.ToXLS does it, read back from the .xlsx.
        [Fact]
        public void AnalysisTreeIsWrittenToXlsx()
        {
            Guid wp = Guid.NewGuid(), msrmnt = Guid.NewGuid();
            // The first row's ParentId equals RootValue (Guid.Empty), which makes it the root; the
            // second row hangs under it through wp.
            var rows = new List<MeasurementsAnalysisRow>
            {
                new MeasurementsAnalysisRow { Id = wp, ParentId = Guid.Empty, RowType = MeasurementsAnalysisRowType.WP, Description = "Walls", Unit = "m2", WPValue = 12.5 },
                new MeasurementsAnalysisRow { Id = msrmnt, ParentId = wp, RowType = MeasurementsAnalysisRowType.Msrmnt, Description = "Wall A", Unit = "m2",
                    MsrmntType = MeasurementType.Volume, Expression = "2.5*5", Value = 12.5, A = 12.5, InstanceParams = "H=2.5" },
            };
            string file = Path.Combine(Path.GetTempPath(), "TreeToXLS_" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (var tree = new TreeList())
                {
                    tree.KeyFieldName = "Id";
                    tree.ParentFieldName = "ParentId";
                    tree.RootValue = Guid.Empty;
                    tree.DataSource = rows;
                    // The iterator hands each node to TreeToXLS; the file is read back only after
                    // the tree is disposed.
                    tree.NodesIterator.DoOperation(new TreeToXLS(rows, file));
                }

                using (var fs = File.OpenRead(file))
                {
                    ISheet sheet = new XSSFWorkbook(fs).GetSheetAt(0);
                    IRow r1 = sheet.GetRow(0), r2 = sheet.GetRow(1);
                    Assert.Equal("Walls", r1.GetCell(0).StringCellValue);
                    Assert.Equal("m2", r1.GetCell(1).StringCellValue);
                    // The work-package row expects an empty string in column 2 but a blank cell in
                    // column 3, so the two are asserted differently.
                    Assert.Equal("", r1.GetCell(2).StringCellValue);
                    Assert.Equal(NPOI.SS.UserModel.CellType.Blank, r1.GetCell(3).CellType);
                    Assert.Equal(12.5, r1.GetCell(11).NumericCellValue);
                    Assert.Equal("Wall A", r2.GetCell(0).StringCellValue);
                    // A Volume measurement is expected to appear as "V" in the type column.
                    Assert.Equal("V", r2.GetCell(2).StringCellValue);
                    Assert.Equal(12.5, r2.GetCell(4).NumericCellValue);
                    Assert.Equal("H=2.5", r2.GetCell(6).StringCellValue);
                    Assert.Equal(12.5, r2.GetCell(9).NumericCellValue);
                    // Exactly two physical rows means the sheet is expected to have no header row.
                    Assert.Equal(2, sheet.PhysicalNumberOfRows);
                }
            }
            finally
            {
                // Runs even when an assert fails, so test files don't pile up in the temp folder.
                File.Delete(file);
            }
        }
    }
}
