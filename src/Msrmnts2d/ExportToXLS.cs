/*
 * Turns a measurements-analysis tree into a spreadsheet as the tree list visits each node. Execute
 * writes a formatted description row for the node, then one row per calculation of the matching
 * figures, and anchors any figure image beside those rows. m_RowCntr is the row cursor shared by
 * every step, and FinalizeOperation saves the workbook once the traversal ends.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Linq;
using HostServices;
using ILVSLib;
using FlexCel.XlsAdapter;
using FlexCel.Core;

namespace ObroRel.Msrmnts2d
{
    public class ExportToXLS : TreeListOperation
    {
        private MeasurementsAnalysis m_MeasurementsAnalysis = null;
        private List<MeasurementsAnalysisRow> m_MeasurementsAnalysisTree = null;
        private string m_XlsFilename;
        /// <summary>
        /// Holds the last row written. Execute increments it before each write, so the first
        /// visited node lands on row 1.
        /// </summary>
        private int m_RowCntr = 0;
        private int m_ImageCntr = 0;
        private ExcelFile m_Xls = null;
        /// <summary>
        /// Divisor that turns an image's pixel height into the number of rows the cursor must skip.
        /// </summary>
        private double m_pixels;

        public ExportToXLS(MeasurementsAnalysis measurementsAnalysis, List<MeasurementsAnalysisRow> measurementsAnalysisTree, string xlsFilename)
        {
            m_MeasurementsAnalysis = measurementsAnalysis;
            m_MeasurementsAnalysisTree = measurementsAnalysisTree;

            m_Xls = new XlsFile(true);
            m_Xls.NewFile(1);
            m_XlsFilename = xlsFilename;
            m_pixels = ilLIB.XlsInternalUnitsToPoints(m_Xls);
        }

        /// <summary>
        /// Anchors the bitmap at column 5 of the given row. The image just added is the last
        /// object, so ObjectCount addresses it when its properties are read and written back.
        /// Shapes are named Image1, Image2 and so on from m_ImageCntr.
        /// </summary>
        private void ExportImage(System.Drawing.Bitmap bmp, int row)
        {
            m_ImageCntr++;
            m_Xls.AddImage(row, 5, bmp);
            TImageProperties ip = m_Xls.GetImageProperties(m_Xls.ObjectCount);
            ip.Anchor.AnchorType = TFlxAnchorType.DontMoveAndDontResize;
            ip.ShapeName = "Image" + m_ImageCntr.ToString();
            ip.LockAspectRatio = true;
            m_Xls.SetImageProperties(m_Xls.ObjectCount, ip);
        }

        /// <summary>
        /// Registers a fixed-decimal number format and returns its index. Precision 2 pads to
        /// "0.00", and precision 0 leaves "0.".
        /// </summary>
        private int GetNumFormat(ExcelFile Xls, Int16 precision)
        {
            string precisionFormat = "0.".PadRight(precision + 2, '0');
            TFlxFormat xlsFormat = Xls.GetDefaultFormat;
            xlsFormat.Format = precisionFormat;
            return Xls.AddFormat(xlsFormat);
        }
        private int GetWPFormat(ExcelFile Xls)
        {
            TFlxFormat xlsFormat = Xls.GetDefaultFormat;
            xlsFormat.Font.Style = TFlxFontStyles.Bold | TFlxFontStyles.Italic;
            return Xls.AddFormat(xlsFormat);
        }
        private int GetMsrmntFormat(ExcelFile Xls)
        {
            TFlxFormat xlsFormat = Xls.GetDefaultFormat;
            xlsFormat.Font.Style = TFlxFontStyles.Bold;
            return Xls.AddFormat(xlsFormat);
        }
        private int GetInstanceFormat(ExcelFile Xls)
        {
            TFlxFormat xlsFormat = Xls.GetDefaultFormat;
            xlsFormat.Font.Style = TFlxFontStyles.Italic;
            xlsFormat.Font.Underline = TFlxUnderline.Single;
            return Xls.AddFormat(xlsFormat);
        }
        /// <summary>
        /// An Instance row is left out when it is its parent's only child. Execute still advances
        /// the cursor for it, so that row's description stays blank.
        /// </summary>
        private bool ExportNode(TreeListNode node)
        {
            MeasurementsAnalysisRow mar = m_MeasurementsAnalysisTree[node.Id];
            if (mar.RowType == MeasurementsAnalysisRowType.Instance && node.ParentNode.Nodes.Count == 1) return false;
            return true;
        }
        public override void Execute(TreeListNode node)
        {
            m_RowCntr++;
            MeasurementsAnalysisRow mar = m_MeasurementsAnalysisTree[node.Id];
            if (ExportNode(node))
            {
                int colFormat = -1;
                switch (mar.RowType)
                {
                    case MeasurementsAnalysisRowType.WP: colFormat = GetWPFormat(m_Xls); break;
                    case MeasurementsAnalysisRowType.Msrmnt: colFormat = GetMsrmntFormat(m_Xls); break;
                    case MeasurementsAnalysisRowType.Instance: colFormat = GetInstanceFormat(m_Xls); break;
                }
                m_Xls.SetCellValue(m_RowCntr, 1, mar.Description, colFormat);
            }
            // Figures are matched on the row's ParentId and InstanceNo.
            var msrmntFigList = from f in m_MeasurementsAnalysis.FiguresList.AsEnumerable()
                                where f.MsrmntId == mar.ParentId && f.InstanceNo == mar.InstanceNo
                                select f;
            foreach (MeasurementFigure mf in msrmntFigList)
            {
                if (mf.FigAnalysis != null)
                {
                    // The first calculation row, where the image is anchored so it sits beside the
                    // calculations.
                    int baseRow = m_RowCntr + 1;
                    foreach (FigureCalculation fc in mf.FigAnalysis.Calcs)
                    {
                        m_RowCntr++;
                        m_Xls.SetCellValue(m_RowCntr, 1, fc.FigType);
                        m_Xls.SetCellValue(m_RowCntr, 2, fc.Expression);
                        int colFormat = GetNumFormat(m_Xls, mf.DecimalsNo);
                        // Rounds the converted expression to the figure's decimals and negates it
                        // when IsNegative. With 2 decimals and IsNegative set, it reads
                        // =-Round(...,2).
                        string calc = string.Format("={0}Round({1},{2})", mf.IsNegative? "-" : "", ilLIB.Func2Calc(fc.Expression), mf.DecimalsNo);
                        m_Xls.SetCellValue(m_RowCntr, 3, new TFormula(calc), colFormat);
                    }
                    if (mf.FigAnalysis.Image != null)
                    {
                        ExportImage(mf.FigAnalysis.Image, baseRow);
                        // Moves the cursor below the image when the image reaches further than the
                        // calculations. For example, height 300, m_pixels 15 and baseRow 10 give
                        // at least row 31, so the next node starts under the image.
                        m_RowCntr = Math.Max(m_RowCntr, baseRow + (int)(mf.FigAnalysis.Image.Height / m_pixels) + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the whole workbook in a single save after all nodes have been executed.
        /// </summary>
        public override void FinalizeOperation()
        {
            m_Xls.Save(m_XlsFilename);
            base.FinalizeOperation();
        }
    }
}
