/*
 * Writes a measurements-analysis tree as a flat sheet, one row per visited node with its fields
 * across columns 1 to 12. FinalizeOperation saves the workbook after the traversal.
 */
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using HostServices;
using ILVSLib;
using FlexCel.XlsAdapter;

namespace ObroRel.Msrmnts2d
{
    public class TreeToXLS : TreeListOperation
    {
        private string m_XlsFilename;
        private List<MeasurementsAnalysisRow> m_MeasurementsAnalysisTree = null;
        private FlexCel.Core.ExcelFile m_Xls = null;
        private int m_RowCntr = 0;

        public TreeToXLS(List<MeasurementsAnalysisRow> measurementsAnalysisTree, string xlsFilename)
        {
            m_MeasurementsAnalysisTree = measurementsAnalysisTree;
            m_Xls = new XlsFile(true);
            m_Xls.NewFile(1);
            m_XlsFilename = xlsFilename;
        }

        public override void Execute(TreeListNode node)
        {
            // The cursor advances before writing, so the first visited node fills row 1 and rows
            // follow the traversal order.
            m_RowCntr++;
            MeasurementsAnalysisRow mar = m_MeasurementsAnalysisTree[node.Id];
            m_Xls.SetCellValue(m_RowCntr, 1, mar.Description);
            m_Xls.SetCellValue(m_RowCntr, 2, mar.Unit);
            // Only Msrmnt rows get a letter. MsrmntType 1 picks the first character of the
            // four-letter string and 4 picks the last, while any value outside 1 to 4 makes
            // Substring throw.
            m_Xls.SetCellValue(m_RowCntr, 3, mar.RowType != MeasurementsAnalysisRowType.Msrmnt? "" : "CLAV".Substring(mar.MsrmntType - 1, 1));
            // Empty expressions become empty cells rather than empty strings. Non-empty ones go
            // through Func2View, as the formulas in columns 6 and 11 do.
            m_Xls.SetCellValue(m_RowCntr, 4, string.IsNullOrEmpty(mar.Expression)? (object)null : ilLIB.Func2View(mar.Expression));
            m_Xls.SetCellValue(m_RowCntr, 5, mar.Value);
            m_Xls.SetCellValue(m_RowCntr, 6, string.IsNullOrEmpty(mar.Formula)? (object)null : ilLIB.Func2View(mar.Formula));
            m_Xls.SetCellValue(m_RowCntr, 7, mar.InstanceParams);
            m_Xls.SetCellValue(m_RowCntr, 8, mar.R);
            m_Xls.SetCellValue(m_RowCntr, 9, mar.L);
            m_Xls.SetCellValue(m_RowCntr, 10, mar.A);
            m_Xls.SetCellValue(m_RowCntr, 11, string.IsNullOrEmpty(mar.FormulaNoSymbols)? (object)null : ilLIB.Func2View(mar.FormulaNoSymbols));
            m_Xls.SetCellValue(m_RowCntr, 12, mar.WPValue);
        }
        public override void FinalizeOperation()
        {
            m_Xls.Save(m_XlsFilename);
            base.FinalizeOperation();
        }
    }
}
