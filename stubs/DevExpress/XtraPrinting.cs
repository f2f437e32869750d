// Stands in for DevExpress.XtraPrinting (DevExpress WinForms suite): a link that prints a GridControl's rows
// through a System.Drawing.Printing print preview.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    public interface IPrintable
    {
    }

    public class SheetExportOptions
    {
        public string SheetName { get; set; } = "Sheet";
    }

    public class ExportOptions
    {
        public SheetExportOptions Xls { get; } = new SheetExportOptions();
        public SheetExportOptions Xlsx { get; } = new SheetExportOptions();
    }

    public class LinkCollection : CollectionBase
    {
        public void AddRange(object[] links) { foreach (object l in links) List.Add(l); }
    }

    public class PrintingSystemBase : Component
    {
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public LinkCollection Links { get; } = new LinkCollection();
    }

    public class PrintingSystem : PrintingSystemBase, ISupportInitialize
    {
        public PrintingSystem() { }
        public PrintingSystem(IContainer container) { container?.Add(this); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class PrintableComponentLinkBase : Component
    {
        public IPrintable Component { get; set; }
        public PrintingSystemBase PrintingSystemBase { get; set; }
    }

    public class PrintableComponentLink : PrintableComponentLinkBase
    {
        /// <summary>
        /// Previews only a GridControl whose main view is a GridView, drawing its cell texts as
        /// plain text through a System.Drawing print preview dialog and ignoring
        /// PrintingSystemBase, unlike DevExpress, whose link builds its document through its
        /// printing system from any IPrintable component and shows the DevExpress preview.
        /// </summary>
        public void ShowPreview()
        {
            var grid = Component as XtraGrid.GridControl;
            var view = grid?.MainView as XtraGrid.Views.Grid.GridView;
            if (view == null)
                throw new InvalidOperationException("Only a GridControl with a GridView can be previewed.");
            PrintTable.Preview(view.TextTable(), grid);
        }
    }

    // Prints a table of texts (first row = column captions) page by page in a print preview dialog.
    internal static class PrintTable
    {
        internal static void Preview(List<string[]> table, Control owner)
        {
            int next = 1;
            var doc = new PrintDocument();
            doc.PrintPage += (s, e) =>
            {
                Font font = owner.Font;
                using (var bold = new Font(font, FontStyle.Bold))
                {
                    float y = e.MarginBounds.Top, lh = font.GetHeight(e.Graphics) + 2;
                    int cols = Math.Max(1, table[0].Length);
                    float w = e.MarginBounds.Width / (float)cols;
                    for (int c = 0; c < table[0].Length; c++)
                        e.Graphics.DrawString(table[0][c], bold, Brushes.Black, new RectangleF(e.MarginBounds.Left + c * w, y, w, lh));
                    y += lh;
                    for (; next < table.Count && y + lh < e.MarginBounds.Bottom; next++, y += lh)
                        for (int c = 0; c < table[next].Length; c++)
                            e.Graphics.DrawString(table[next][c], font, Brushes.Black, new RectangleF(e.MarginBounds.Left + c * w, y, w, lh));
                }
                e.HasMorePages = next < table.Count;
            };
            using (var dlg = new PrintPreviewDialog { Document = doc, Width = 900, Height = 700 })
                dlg.ShowDialog(owner.FindForm());
        }
    }
}
