// Stands in for FlexCel (TMS FlexCel Studio for .NET), namespace FlexCel.Core: the Excel file API the code calls.
// The work is handed on to NPOI (XSSF), which writes and reads real .xlsx files.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.OpenXmlFormats.Dml.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace FlexCel.Core
{
    public enum TFlxFontStyles { None = 0, Bold = 1, Italic = 2 }
    public enum TFlxUnderline { None, Single }
    public enum TFlxPatternStyle { None, Solid }
    public enum THFlxAlignment { general, left, center, right }
    public enum TFlxAnchorType { MoveAndResize, MoveAndDontResize, DontMoveAndDontResize }

    public class TFlxFont
    {
        public TFlxFontStyles Style;
        public Color Color = Color.Black;
        public TFlxUnderline Underline;
    }

    public class TFlxFillPattern
    {
        public TFlxPatternStyle Pattern;
        public Color FgColor = Color.White;
    }

    public class TFlxFormat
    {
        public TFlxFont Font = new TFlxFont();
        public TFlxFillPattern FillPattern = new TFlxFillPattern();
        public string Format = "";
        public THFlxAlignment HAlignment;

        internal TFlxFormat Clone()
        {
            TFlxFormat f = new TFlxFormat();
            f.Font.Style = Font.Style; f.Font.Color = Font.Color; f.Font.Underline = Font.Underline;
            f.FillPattern.Pattern = FillPattern.Pattern; f.FillPattern.FgColor = FillPattern.FgColor;
            f.Format = Format; f.HAlignment = HAlignment;
            return f;
        }

        internal string Key
        {
            get
            {
                return string.Join("|", Font.Style, Font.Color.ToArgb(), Font.Underline, FillPattern.Pattern,
                    FillPattern.FgColor.ToArgb(), Format, HAlignment);
            }
        }
    }

    public class TFormula
    {
        internal readonly string Text;
        public TFormula(string text) { Text = text; }
        /// <summary>
        /// Result is never set in this stub, so it is always null; in FlexCel, a formula read back
        /// from a cell carries its last computed value there.
        /// </summary>
        public object Result { get; }
    }

    public class TCellAddress
    {
        public static string EncodeColumn(int column) { return NPOI.SS.Util.CellReference.ConvertNumToColString(column - 1); }
    }

    public class TClientAnchor
    {
        public TFlxAnchorType AnchorType = TFlxAnchorType.MoveAndResize;
    }

    public class TImageProperties
    {
        public TClientAnchor Anchor = new TClientAnchor();
        public string ShapeName;
        public bool LockAspectRatio;
    }

    public abstract class ExcelFile
    {
        private XSSFWorkbook m_Book;
        private readonly List<TFlxFormat> m_Formats = new List<TFlxFormat>();
        private readonly List<ICellStyle> m_Styles = new List<ICellStyle>();
        private readonly List<CT_TwoCellAnchor> m_Images = new List<CT_TwoCellAnchor>();
        private readonly bool m_AllowOverwriting;

        protected ExcelFile(bool allowOverwritingFiles) { m_AllowOverwriting = allowOverwritingFiles; }

        private ISheet Sheet { get { return m_Book.GetSheetAt(ActiveSheet - 1); } }

        public void NewFile(int sheetCount)
        {
            m_Book = new XSSFWorkbook();
            for (int i = 1; i <= sheetCount; i++)
                m_Book.CreateSheet("Sheet" + i);
            m_Formats.Clear(); m_Styles.Clear(); m_Images.Clear();
            m_Formats.Add(new TFlxFormat());
            m_Styles.Add(m_Book.GetCellStyleAt(0));
            ActiveSheet = 1;
        }

        public int ActiveSheet { get; set; }

        // Pixels in the height of a default row (images are placed at 96 pixels an inch).
        public double XlsInternalUnitsToPoints() { return Sheet.DefaultRowHeightInPoints * 96 / 72; }

        public int RowCount { get { return Sheet.PhysicalNumberOfRows == 0 ? 0 : Sheet.LastRowNum + 1; } }

        private ICell Cell(int row, int col)
        {
            IRow r = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            return r.GetCell(col - 1) ?? r.CreateCell(col - 1);
        }

        public void SetCellValue(int row, int col, object value) { SetCellValue(row, col, value, -1); }

        // XF < 0 keeps the cell's format; null and DBNull leave the cell empty.
        public void SetCellValue(int row, int col, object value, int XF)
        {
            ICell cell = Cell(row, col);
            if (value == null || value is System.DBNull)
                cell.SetBlank();
            else if (value is TFormula)
                cell.SetCellFormula(((TFormula)value).Text.TrimStart('='));
            else if (value is string)
                cell.SetCellValue((string)value);
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else if (value is System.DateTime)
                cell.SetCellValue((System.DateTime)value);
            else if (value is System.IConvertible && !(value is System.Enum) && !(value is char))
                cell.SetCellValue(System.Convert.ToDouble(value));
            else
                cell.SetCellValue(value.ToString());
            if (XF >= 0)
                SetCellFormat(row, col, XF);
        }

        public void SetCellFormat(int row, int col, int XF) { Cell(row, col).CellStyle = m_Styles[XF]; }

        public int FormatCount { get { return m_Formats.Count; } }
        public int DefaultFormatId { get { return 0; } }
        public TFlxFormat GetDefaultFormat { get { return m_Formats[0].Clone(); } }
        public TFlxFormat GetFormat(int XF) { return m_Formats[XF].Clone(); }

        public int AddFormat(TFlxFormat fmt)
        {
            string key = fmt.Key;
            int i = m_Formats.FindIndex(f => f.Key == key);
            if (i >= 0)
                return i;

            XSSFCellStyle style = (XSSFCellStyle)m_Book.CreateCellStyle();
            XSSFFont font = (XSSFFont)m_Book.CreateFont();
            font.IsBold = (fmt.Font.Style & TFlxFontStyles.Bold) != 0;
            font.IsItalic = (fmt.Font.Style & TFlxFontStyles.Italic) != 0;
            font.Underline = fmt.Font.Underline == TFlxUnderline.Single ? FontUnderlineType.Single : FontUnderlineType.None;
            font.SetColor(Rgb(fmt.Font.Color));
            style.SetFont(font);
            if (fmt.FillPattern.Pattern == TFlxPatternStyle.Solid)
            {
                style.FillPattern = FillPattern.SolidForeground;
                style.SetFillForegroundColor(Rgb(fmt.FillPattern.FgColor));
            }
            if (!string.IsNullOrEmpty(fmt.Format))
                style.DataFormat = m_Book.CreateDataFormat().GetFormat(fmt.Format);
            style.Alignment = fmt.HAlignment == THFlxAlignment.left ? HorizontalAlignment.Left :
                fmt.HAlignment == THFlxAlignment.center ? HorizontalAlignment.Center :
                fmt.HAlignment == THFlxAlignment.right ? HorizontalAlignment.Right : HorizontalAlignment.General;

            m_Formats.Add(fmt.Clone());
            m_Styles.Add(style);
            return m_Formats.Count - 1;
        }

        private static XSSFColor Rgb(Color c) { return new XSSFColor(new byte[] { c.R, c.G, c.B }); }

        // Width in 1/256 of a character, as in Excel.
        public void SetColWidth(int col, int width) { Sheet.SetColumnWidth(col - 1, System.Math.Min(width, 255 * 256)); }

        // Fits the column to the longest text shown in it.
        public void AutofitCol(int col, bool ignoreStrings, float adjustment)
        {
            DataFormatter formatter = new DataFormatter();
            int maxChars = 0;
            for (int r = 0; r <= Sheet.LastRowNum; r++)
            {
                ICell cell = Sheet.GetRow(r)?.GetCell(col - 1);
                if (cell == null || (ignoreStrings && cell.CellType == CellType.String))
                    continue;
                maxChars = System.Math.Max(maxChars, formatter.FormatCellValue(cell).Length);
            }
            if (maxChars > 0)
                SetColWidth(col, (int)((maxChars + 1) * 256 * adjustment));
        }

        public void AddImage(int row, int col, Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            int pictureIndex = m_Book.AddPicture(ms.ToArray(), PictureType.PNG);
            XSSFDrawing drawing = (XSSFDrawing)(Sheet.DrawingPatriarch ?? Sheet.CreateDrawingPatriarch());
            IClientAnchor anchor = m_Book.GetCreationHelper().CreateClientAnchor();
            anchor.Row1 = row - 1;
            anchor.Col1 = col - 1;
            drawing.CreatePicture(anchor, pictureIndex).Resize();
            List<IEG_Anchor> anchors = drawing.GetCTDrawing().CellAnchors;
            m_Images.Add((CT_TwoCellAnchor)anchors[anchors.Count - 1]);
        }

        /// <summary>
        /// This counts every image added by AddImage since NewFile, on any sheet, whereas FlexCel
        /// counts the objects of the active sheet.
        /// </summary>
        public int ObjectCount { get { return m_Images.Count; } }

        // Objects are numbered from 1.
        public TImageProperties GetImageProperties(int objectIndex)
        {
            CT_TwoCellAnchor anchor = m_Images[objectIndex - 1];
            CT_PictureNonVisual nv = anchor.picture.nvPicPr;
            TImageProperties ip = new TImageProperties();
            ip.ShapeName = nv.cNvPr.name;
            ip.LockAspectRatio = nv.cNvPicPr.picLocks != null && nv.cNvPicPr.picLocks.noChangeAspect;
            ST_EditAs t = anchor.editAs;
            ip.Anchor.AnchorType = t == ST_EditAs.absolute ? TFlxAnchorType.DontMoveAndDontResize :
                t == ST_EditAs.oneCell ? TFlxAnchorType.MoveAndDontResize : TFlxAnchorType.MoveAndResize;
            return ip;
        }

        public void SetImageProperties(int objectIndex, TImageProperties ip)
        {
            CT_TwoCellAnchor anchor = m_Images[objectIndex - 1];
            CT_PictureNonVisual nv = anchor.picture.nvPicPr;
            nv.cNvPr.name = ip.ShapeName;
            (nv.cNvPicPr.picLocks ?? nv.cNvPicPr.AddNewPicLocks()).noChangeAspect = ip.LockAspectRatio;
            anchor.editAs = ip.Anchor.AnchorType == TFlxAnchorType.DontMoveAndDontResize ? ST_EditAs.absolute :
                ip.Anchor.AnchorType == TFlxAnchorType.MoveAndDontResize ? ST_EditAs.oneCell : ST_EditAs.twoCell;
            anchor.editAsSpecified = true;
        }

        public void Save(string fileName)
        {
            if (!m_AllowOverwriting && File.Exists(fileName))
                throw new IOException("File " + fileName + " already exists.");
            using (FileStream fs = File.Create(fileName))
                m_Book.Write(fs, false);
        }
    }
}

namespace FlexCel.Render { }
namespace FlexCel.Report { }
