using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;

using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
	/// <summary>
	/// A dialog that edits the tables of an action in grids, one tab a table; OK returns for the action to save.
	/// Read-only when the action could not lock its data.
	/// </summary>
	public class TablesFrm : ilFormDialog
	{
		protected XtraTabControl tcTables;
		protected PanelControl pcTools;

		public TablesFrm(Guid operationId, bool readOnly) : base(operationId)
		{
			FrmIsReadOnly = readOnly;
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(720, 440);
			tcTables = new XtraTabControl { Name = "tcTables", Dock = DockStyle.Fill };
			pcTools = new PanelControl { Name = "pcTools", Dock = DockStyle.Top, Height = 36, Visible = false };
			Controls.Add(tcTables);
			Controls.Add(pcTools);
		}

		// A grid of the table in a tab of its own, a column for each field given (every field but the ids when none)
		protected GridView AddGrid(string caption, DataTable table, bool allowAddDelete, params string[] fields)
		{
			XtraTabPage page = tcTables.TabPages.Add();
			page.Text = ResourceMngr.GetStrRsrc(caption);

			GridControl grid = new GridControl { Name = "xg" + table.TableName, Dock = DockStyle.Fill };
			GridView view = new GridView { Name = "xgv" + table.TableName };
			grid.MainView = view;
			// With no fields given, every non-Guid column is shown. With fields, only those are
			// shown, in the table's column order rather than the order of fields.
			foreach (DataColumn dc in table.Columns)
				if (fields.Length == 0 ? dc.DataType != typeof(Guid) : Array.IndexOf(fields, dc.ColumnName) >= 0)
					view.Columns.AddRange(new GridColumn[] { new GridColumn { FieldName = dc.ColumnName, Caption = ResourceMngr.GetStrRsrc(dc.ColumnName), Width = 150, Visible = true } });

			view.OptionsBehavior.Editable = !FrmIsReadOnly;
			view.OptionsBehavior.AllowDeleteRows = allowAddDelete ? DefaultBoolean.True : DefaultBoolean.False;
			// A new-item row appears only when adding is allowed and the form is editable.
			view.OptionsView.NewItemRowPosition = allowAddDelete && !FrmIsReadOnly ? NewItemRowPosition.Bottom : NewItemRowPosition.None;
			ilUIUtils.AssignDataSource(grid, table);
			page.Controls.Add(grid);
			return view;
		}

		// A button on the tools panel above the tables
		protected SimpleButton AddButton(string caption, EventHandler click)
		{
			// Buttons go left to right, 106 apart (100 wide plus a 6 gap), so the third starts at
			// x = 218.
			SimpleButton sb = new SimpleButton { Text = ResourceMngr.GetStrRsrc(caption), Width = 100, Location = new Point(6 + pcTools.Controls.Count * 106, 6) };
			sb.Click += click;
			pcTools.Controls.Add(sb);
			pcTools.Visible = true;
			return sb;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Docked controls are laid out in reverse z-order. Bringing the fill-docked tabs to
			// the front makes them take only the space the tools panel and button panel leave.
			tcTables.BringToFront();
			AdjustStandardButtonsPositions(!FrmIsReadOnly, true);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Commits the row being edited to its DataTable, so the last cell edit is not lost
			// when the form closes.
			foreach (XtraTabPage page in tcTables.TabPages)
				foreach (Control c in page.Controls)
					if (c is GridControl)
						((c as GridControl).MainView as GridView).UpdateCurrentRow();
			base.OnFormClosing(e);
		}
	}
}
