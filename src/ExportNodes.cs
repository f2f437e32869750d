/*
 * Writes the visible nodes of a DevExpress tree list into a FlexCel workbook, one spreadsheet row
 * per node. Each call to Execute gets one node. The constructor supplies four things: the form,
 * whose columns mark the object type, colour, expression, unit and position; the target workbook;
 * the columns to export, in order; and an export mode. Every written node advances a shared row
 * counter. The measurement-row and group-row cell formats are added to the workbook once per
 * instance and then reused.
 */
using ILStandardLIB;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlClient;
using System.Data;
using DevExpress.XtraEditors.Repository;

using ILLIB.Resources;

using VectorDraw.Geometry;
using VectorDraw.Render;
using VectorDraw.Actions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.ControlUtilities;
using System;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Nodes;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using DevExpress.Data;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Controls;
using ILVSLib;


namespace ObroRel
{
   public class ExportNodes : TreeListOperation
   {
      private WPMeasurementsTreeFrm m_Frm;
      private ExcelFile m_XLS;
      private TreeListColumn[] m_Cols;

      /// <summary>
      /// Incremented before each written row, so the first exported node lands on row 2 and row 1
      /// is never written here.
      /// </summary>
      private int m_RowCntr = 1;
      /// <summary>
      /// A value of -1 means the format has not been added yet. After first use it holds the index
      /// that AddFormat returned.
      /// </summary>
      private int m_MeasurementRowfmt = -1;
      private int m_GroupRowfmt = -1;
      private int m_What2Export = -1;

      public ExportNodes(WPMeasurementsTreeFrm frm, ExcelFile aXLS, TreeListColumn[] Cols, int What2Export)
      {
         m_Frm = frm;
         m_XLS = aXLS;
         m_Cols = Cols;
         m_What2Export = What2Export;
      }

      public override void Execute(TreeListNode node)
      {
         // Hidden nodes are skipped without consuming a row.
         if (!node.Visible) return;

         string strObjType = ((node.GetValue(m_Frm.tlcObjType) == null) ? "" : node.GetValue(m_Frm.tlcObjType).ToString());

         // In modes 1 and 4, a node whose object type ends in "MM" (for example "XMM") is skipped
         // entirely and also uses no row.
         if (((m_What2Export == 1) || (m_What2Export == 4)) && (strObjType.EndsWith("MM"))) return;

         m_RowCntr++;
         // Spreadsheet columns are 1-based, so sheet column iCol takes m_Cols[iCol - 1]. For
         // example, the third exported column is m_Cols[2], written to column 3.
         for (int iCol = 1; iCol <= m_Cols.Length; iCol++)
         {
            // Measurement rows leave the position cell empty.
            if ((m_Cols[iCol - 1] == m_Frm.tlcObjPos) && (strObjType.IsMeasurementRow())) continue;

            // This column gets no value, only a solid fill built from the stored ARGB integer. A
            // new format is added for every measurement row, unlike the cached formats below.
            // Other rows leave it blank.
            if (m_Cols[iCol - 1] == m_Frm.tlcColor)
            {
               if (strObjType.IsMeasurementRow()) m_XLS.SetCellFormat(m_RowCntr, iCol, CreateFormat(Color.FromArgb((Int32)node.GetValue(m_Cols[iCol -1])), 1));
            }
            else if (m_Cols[iCol - 1] == m_Frm.tlcExpr)
            {
               if (strObjType.IsMeasurementRow()) m_XLS.SetCellValue(m_RowCntr, iCol,     ilLIB.Func2View(node.GetDisplayText(m_Cols[iCol - 1]).ToString()));
            }
            else if (m_Cols[iCol - 1] == m_Frm.tlcUnit)
            {
               // Measurement rows show their parent node's unit text, and other rows show their
               // own.
               if (strObjType.IsMeasurementRow()) m_XLS.SetCellValue(m_RowCntr, iCol,     node.ParentNode.GetDisplayText(m_Cols[iCol - 1]));
               else                               m_XLS.SetCellValue(m_RowCntr, iCol,     node.GetDisplayText(m_Cols[iCol - 1]));
            }
            else 
            {
               // A null value leaves the cell blank and unformatted.
               if (node.GetValue(m_Cols[iCol - 1]) != null)
               {
                  string strDisplayText = node.GetDisplayText(m_Cols[iCol - 1]).ToString();
                  // Lookup columns export the shown text instead of the underlying key. All other
                  // columns write the raw value.
                  if (m_Cols[iCol - 1].ColumnEdit is RepositoryItemLookUpEdit) m_XLS.SetCellValue(m_RowCntr, iCol, strDisplayText);
                  else                                                         m_XLS.SetCellValue(m_RowCntr, iCol, node.GetValue(m_Cols[iCol - 1]));
                  if (strObjType.IsMeasurementRow())
                  {
                     if (m_MeasurementRowfmt == -1) m_MeasurementRowfmt = CreateFormat(Color.Blue, 2);
                     m_XLS.SetCellFormat(m_RowCntr, iCol, m_MeasurementRowfmt);
                  }
                  else if (strObjType.IsGroupRow())
                  {
                     if (m_GroupRowfmt == -1) m_GroupRowfmt = CreateFormat(Color.Empty, 3);
                     m_XLS.SetCellFormat(m_RowCntr, iCol, m_GroupRowfmt);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Starts from the workbook's default format and changes one aspect chosen by DoWhat: 1 gives
      /// a solid fill of aColor, 2 gives font colour aColor, and 3 gives bold and ignores aColor.
      /// It then registers the result and returns its index for SetCellFormat. Any other DoWhat
      /// registers the default unchanged.
      /// </summary>
      private int CreateFormat(Color aColor, int DoWhat)
      {
         TFlxFormat fmt = m_XLS.GetDefaultFormat;
         switch (DoWhat)
         {
            case 1:
               fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
               fmt.FillPattern.FgColor = aColor;
               break;
            case 2:
               fmt.Font.Color = aColor;
               break;
            case 3:
               fmt.Font.Style = TFlxFontStyles.Bold;
               break;
         }

         return m_XLS.AddFormat(fmt);
      }
   }
}
