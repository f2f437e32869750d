// Stands in for the control helpers of ILVSLib.ilLIB (the maker's base UI library) over the DevExpress stand-in:
// layouts of trees and grids kept in the settings, lookups, column helpers, captions and Excel exports.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Export;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using ILStandardLIB;
using Microsoft.Win32;
using RsrcMngr;

namespace ILVSLib
{
    public static partial class ilLIB
    {
        #region Layouts

        // "FieldName/VisibleIndex/Width," for each column of a tree or of a grid's main view; null for other controls
        internal static string LayoutOf(Control c)
        {
            if (c is TreeList)
                return string.Concat(((TreeList)c).Columns.Cast<TreeListColumn>().Select(col => string.Format("{0}/{1}/{2},", col.FieldName, col.Visible ? col.VisibleIndex : -1, col.Width)));
            GridView v = (c as GridControl)?.MainView as GridView;
            if (v != null)
                return string.Concat(v.Columns.Cast<GridColumn>().Select(col => string.Format("{0}/{1}/{2},", col.FieldName, col.Visible ? col.VisibleIndex : -1, col.Width)));
            return null;
        }

        internal static void ApplyLayout(Control c, string layout)
        {
            foreach (string item in layout.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = item.Split('/');
                if (p.Length != 3) continue;
                int index = int.Parse(p[1]), width = int.Parse(p[2]);
                if (c is TreeList)
                {
                    TreeListColumn col = ((TreeList)c).Columns.Cast<TreeListColumn>().FirstOrDefault(x => x.FieldName == p[0]);
                    if (col == null) continue;
                    col.Width = width;
                    col.Visible = index >= 0;
                    if (index >= 0) col.VisibleIndex = index;
                }
                else
                {
                    GridColumn col = ((GridView)((GridControl)c).MainView).Columns[p[0]];
                    if (col == null) continue;
                    col.Width = width;
                    col.VisibleIndex = index;
                }
            }
        }

        static IEnumerable<Control> WithChildren(Control c)
        {
            yield return c;
            foreach (Control child in c.Controls)
                foreach (Control d in WithChildren(child)) yield return d;
        }

        static string LayoutKey(Control root, string app)
        {
            return root.CtrlRegKey(app);
        }

        // Keeps the bounds of a form and the column layouts of its trees and grids
        public static void SaveControlLayout(Control root, string app, object options = null)
        {
            string key = LayoutKey(root, app);
            ilForm f = root as ilForm;
            f?.SetControlsLayoutVersion();
            ilStandardLIB.SaveSetting(key, "$Version", f?.FrmLayoutVersion ?? "", RegistryValueKind.String);
            f?.StoreLocation();
            foreach (Control c in WithChildren(root))
            {
                string layout = LayoutOf(c);
                if (layout != null && c.Name != "") ilStandardLIB.SaveSetting(key, c.Name, layout, RegistryValueKind.String);
            }
        }

        // False when no layout was kept, or the form's layout version changed since
        public static bool RestoreControlLayout(Control root, string app)
        {
            string key = LayoutKey(root, app);
            ilForm f = root as ilForm;
            f?.SetControlsLayoutVersion();
            string version = (string)ilStandardLIB.ReadSetting(key, "$Version", "\u0001", RegistryValueKind.String);
            if (version != (f?.FrmLayoutVersion ?? "")) return false;
            foreach (Control c in WithChildren(root))
            {
                if (c.Name == "" || LayoutOf(c) == null) continue;
                string layout = (string)ilStandardLIB.ReadSetting(key, c.Name, "", RegistryValueKind.String);
                if (layout != "") ApplyLayout(c, layout);
            }
            if (f != null)
            {
                f.SetLocation();
                f.LayoutRestoredFromRegistry = true;
            }
            return true;
        }

        // The control whose "reset layout" menu item was clicked
        public static Control GetClickedControl(Form form, object sender)
        {
            return (sender as ToolStripItem)?.Tag as Control;
        }

        #endregion

        #region Trees, grids and editors

        public static RepositoryItemLookUpEdit CreateLookupRepositoryItem(object dataSource, string valueField, string displayField, string[] columns)
        {
            RepositoryItemLookUpEdit ri = new RepositoryItemLookUpEdit { DataSource = dataSource, ValueMember = valueField, DisplayMember = displayField, ShowHeader = false, ShowFooter = false };
            foreach (string c in columns) ri.Columns.Add(new LookUpColumnInfo(c));
            return ri;
        }

        public static void SetColumnVisibility(TreeListColumn column, bool visible)
        {
            column.Visible = visible;
        }

        public static void SetColumnVisibility(GridColumn column, bool visible)
        {
            column.Visible = visible;
        }

        // Column captions from the strings file's [Columns] category, by field name, where it has one
        public static void SetupGridColumns(GridView view)
        {
            foreach (GridColumn c in view.Columns)
                c.Caption = ResourceMngr.RsrcMngr.Find("Columns", c.FieldName) ?? c.Caption;
        }

        public static void SetupTreeListColumns(TreeList tree)
        {
            foreach (TreeListColumn c in tree.Columns)
                c.Caption = ResourceMngr.RsrcMngr.Find("Columns", c.FieldName) ?? c.Caption;
        }

        // Marks the row invalid when the column is empty, adding the text of msgKey to the error
        public static bool IsColumnValueNonEmpty(GridColumn column, string msgKey, ValidateRowEventArgs e)
        {
            object v = (e.Row as DataRowView)?[column.FieldName];
            if (!IsNull(v) && v.ToString().Trim() != "") return true;
            e.Valid = false;
            e.ErrorText += ResourceMngr.GetStrRsrc(msgKey) + "\r\n";
            return false;
        }

        public static List<object> StoreSelected(TreeList tree)
        {
            List<object> keys = new List<object>();
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in tree.Selection) keys.Add(n.GetValue(tree.KeyFieldName));
            return keys;
        }

        public static void RestoreSelected(TreeList tree, List<object> keys)
        {
            tree.Selection.UnselectAll();
            foreach (object k in keys) tree.Selection.SelectNode(tree.FindNodeByKeyID(k));
        }

        // The text editors named "…Num" take numbers only (regEx, or a signed decimal when empty); handler sees each change too
        public static void SetNumRegEx(Control container, string regEx, ChangingEventHandler handler)
        {
            Regex rx = new Regex(regEx == "" ? @"^-?\d*([.,]\d*)?$" : regEx);
            foreach (TextEdit te in WithChildren(container).OfType<TextEdit>().Where(t => t.Name.EndsWith("Num")))
            {
                te.Properties.Mask.EditMask = rx.ToString();
                te.Properties.EditValueChanging += (s, e) => e.Cancel = !rx.IsMatch(Convert.ToString(e.NewValue));
                if (handler != null) te.Properties.EditValueChanging += handler;
            }
        }

        // Captions and hints of the controls, tree columns and bar items from the strings file: category is the form's or
        // control's name, plus the ";"-separated auxContainers; keys "<name>.Text", "<name>.Caption", "<name>.Hint",
        // and "<name>.Items<index>.Text" for the items of a radio group
        internal static void PrepareControls(Control root, BarManager bm, string auxContainers)
        {
            List<string> categs = new List<string> { root.Name };
            if (!string.IsNullOrEmpty(auxContainers)) categs.AddRange(auxContainers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            Func<string, string> find = key => categs.Select(c => ResourceMngr.RsrcMngr.Find(c, key)).FirstOrDefault(t => t != null);
            string text;
            foreach (Control c in WithChildren(root))
            {
                if ((text = find((c == root ? "$this" : c.Name) + ".Text")) != null) c.Text = text;
                if (c is RadioGroup rg)
                    for (int i = 0; i < rg.Properties.Items.Count; i++)
                        if ((text = find(rg.Name + ".Items" + i + ".Text")) != null) rg.Properties.Items[i].Description = text;
            }
            foreach (TreeList tl in WithChildren(root).OfType<TreeList>())
                foreach (TreeListColumn col in tl.Columns)
                    if ((text = find(col.Name + ".Caption")) != null) col.Caption = text;
            foreach (GridControl g in WithChildren(root).OfType<GridControl>())
                if (g.MainView is GridView gv)
                    foreach (GridColumn col in gv.Columns)
                        if ((text = find(col.Name + ".Caption")) != null) col.Caption = text;
            if (bm == null) return;
            // the bar manager gets the library's image list (the forms add their own images to it)
            if (bm.Images == null) bm.Images = new ImageList();
            foreach (BarItem item in bm.Items)
            {
                if ((text = find(item.Name + ".Caption")) != null) item.Caption = text;
                if ((text = find(item.Name + ".Hint")) != null) item.Hint = text;
            }
        }

        // A "reset layout" item in the control's context menu: it puts back the layout the control has now
        internal static void PrepareDXPopupMenuItem(Control c, string captionKey, EventHandler onClick)
        {
            string layout = LayoutOf(c);
            if (c.ContextMenuStrip == null) c.ContextMenuStrip = new ContextMenuStrip();
            ToolStripItem item = c.ContextMenuStrip.Items.Add(ResourceMngr.rsrcGetMessage(captionKey));
            item.Tag = c;
            item.Click += (s, e) =>
            {
                if (layout != null) ApplyLayout(c, layout);
                onClick(s, e);
            };
        }

        #endregion

        #region Excel

        // Names and texts of the form's controls and bar items, one a row (for translating them)
        public static void ExportFormControls(string xlsFile, Control form, BarManager bm = null)
        {
            ExcelFile xls = new XlsFile(true);
            xls.NewFile(1);
            int row = 1;
            foreach (Control c in WithChildren(form))
                if (c.Name != "" && !string.IsNullOrEmpty(c.Text)) WriteRow(xls, row++, form.Name, (c == form ? "$this" : c.Name) + ".Text", c.Text);
            if (bm != null)
                foreach (BarItem item in bm.Items)
                    if (item.Caption != "") WriteRow(xls, row++, form.Name, item.Name + ".Caption", item.Caption);
            xls.Save(xlsFile);
        }

        // Pixels in the height of a row of a new sheet: 15 points (Excel's default) at the 96 pixels an inch images are placed at
        public static double XlsInternalUnitsToPoints(ExcelFile xls)
        {
            return 15.0 * 96 / 72;
        }

        static void WriteRow(ExcelFile xls, int row, params string[] values)
        {
            for (int i = 0; i < values.Length; i++) xls.SetCellValue(row, i + 1, values[i]);
        }

        // The visible columns and rows of the grid's view; flags "ColorFields=f;ExpressionFields=f" leave out the
        // colour column and show the expression column in the user's form
        public static void ExportGridToExcelEx(GridControl grid, string xlsFile, string flags, ExportType type)
        {
            GridView v = (GridView)grid.MainView;
            string colorField = ReadToken(ColorFields, flags, ";"), exprField = ReadToken(ExpressionFields, flags, ";");
            List<GridColumn> cols = v.Columns.Cast<GridColumn>().Where(c => c.Visible && !IsEqual(c.FieldName, colorField)).OrderBy(c => c.VisibleIndex).ToList();
            ExcelFile xls = new XlsFile(true);
            xls.NewFile(1);
            for (int i = 0; i < cols.Count; i++) xls.SetCellValue(1, i + 1, cols[i].Caption);
            for (int r = 0; r < v.RowCount; r++)
                for (int i = 0; i < cols.Count; i++)
                {
                    object val = v.GetRowCellValue(r, cols[i]);
                    if (IsNull(val)) continue;
                    // a lookup column as the grid shows it (its display member)
                    if (cols[i].ColumnEdit is RepositoryItemLookUpEditBase) val = cols[i].ColumnEdit.GetDisplayText(val);
                    xls.SetCellValue(r + 2, i + 1, IsEqual(cols[i].FieldName, exprField) ? Func2View(val.ToString()) : val);
                }
            xls.Save(xlsFile);
        }

        #endregion
    }

    public static class ilUIUtils
    {
        public static void AssignDataSource(this TreeList tree, object dataSource)
        {
            tree.BeginUpdate();
            try { tree.DataSource = dataSource; }
            finally { tree.EndUpdate(); }
        }

        public static void AssignDataSource(this GridControl grid, object dataSource)
        {
            grid.DataSource = dataSource;
        }

        public static void AssignDataSource(this RepositoryItemLookUpEdit lookUp, object dataSource)
        {
            lookUp.DataSource = dataSource;
        }

        // Rebuilds the tree from dataSource with the key and parent fields the tree has now
        public static void AssignKeyParent(TreeList tree, object dataSource)
        {
            AssignDataSource(tree, null);
            AssignDataSource(tree, dataSource);
        }
    }
}
