/*
 * Lists the library shapes in a read-only grid; New, Edit, Delete and double-click go through the
 * LibShapesAction. After each change the grid is rebound to the action's LibShapes.
 * InitializeComponent builds the toolbar items and the OK, Cancel and None buttons in code. The
 * action constructor then sets None's visibility and binds the grid. With the parameterless
 * constructor, or a null action, the grid stays unbound and double-click does nothing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using ILVSLib;
using RsrcMngr;
using ObroRel.Actions.Library;

namespace ObroRel
{
	/// <summary>
	/// The shapes of the library: new, edit and delete each through the action; a shape selection form builds on it
	/// </summary>
	public class LibShapesFrm : ilForm
	{
		private LibShapesAction m_Action;
		private System.ComponentModel.IContainer components = null;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private Bar bar1;
		private PanelControl pcButtons;
		protected BarManager bmLibShapes;
		protected GridControl xgLibShapes;
		protected GridView xgvLibShapes;
		protected GridColumn gcShpId;
		protected SimpleButton sbOK;
		protected SimpleButton sbCancel;
		protected SimpleButton sbNone;

		public LibShapesFrm()
		{
			InitializeComponent();
		}

		public LibShapesFrm(LibShapesAction action, bool enableNone)
		{
			InitializeComponent();
			m_Action = action;
			// Init is virtual so derived selection forms can adjust the buttons; it runs before
			// the grid is bound.
			Init(enableNone);
			if (m_Action != null)
			{
				PrepareControls(bmLibShapes);
				ilUIUtils.AssignDataSource(xgLibShapes, m_Action.LibShapes);
			}
		}

		protected virtual void Init(bool enableNone)
		{
			// None has DialogResult.None, so clicking it does not close the form by itself.
			sbNone.Visible = enableNone;
		}

		private Guid FocusedShapeId()
		{
			object id = xgvLibShapes.GetFocusedRowCellValue(gcShpId);
			// The id comes from the hidden ShpId column; a null cell value gives Guid.Empty.
			return id == null ? Guid.Empty : new Guid(id.ToString());
		}

		private void EditShape(Guid shpId)
		{
			// An empty returned id leaves the grid as it is. Otherwise the grid is rebound and the
			// row holding the returned id is focused.
			Guid id = m_Action.EditShape(shpId);
			if (id == Guid.Empty)
				return;
			ilUIUtils.AssignDataSource(xgLibShapes, m_Action.LibShapes);
			xgvLibShapes.FocusedRowHandle = xgvLibShapes.LocateByValue(0, gcShpId, id);
		}

		private void bbiNew_ItemClick(object sender, ItemClickEventArgs e)
		{
			// New passes Guid.Empty as the shape id.
			EditShape(Guid.Empty);
		}

		private void bbiEdit_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (FocusedShapeId() != Guid.Empty)
				EditShape(FocusedShapeId());
		}

		private void bbiDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Nothing is deleted unless a row is focused and the user answers Yes.
			if (FocusedShapeId() == Guid.Empty ||
				XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			m_Action.DeleteShape(FocusedShapeId());
			ilUIUtils.AssignDataSource(xgLibShapes, m_Action.LibShapes);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private SimpleButton AddButton(string name, string caption, DialogResult result, int right)
		{
			// Buttons are 75 wide and placed from the panel's right edge: Cancel at width-85, None
			// at width-168, OK at width-250. The right anchor keeps them there when the form is
			// resized.
			SimpleButton sb = new SimpleButton { Name = name, Text = ResourceMngr.GetStrRsrc(caption), DialogResult = result, Size = new Size(75, 23),
				Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(pcButtons.Width - right, 10) };
			pcButtons.Controls.Add(sb);
			return sb;
		}

		private BarButtonItem AddItem(string name, string caption, ItemClickEventHandler click)
		{
			// Ids follow the order items are added: 1 for New, 2 for Edit, 3 for Delete.
			BarButtonItem bbi = new BarButtonItem { Name = name, Caption = ResourceMngr.GetStrRsrc(caption), Id = bmLibShapes.Items.Count + 1 };
			bbi.ItemClick += click;
			bmLibShapes.Items.Add(bbi);
			bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(bbi) });
			return bbi;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.bmLibShapes = new BarManager(this.components);
			this.bar1 = new Bar();
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.xgLibShapes = new GridControl();
			this.xgvLibShapes = new GridView();
			this.gcShpId = new GridColumn();
			this.pcButtons = new PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.bmLibShapes)).BeginInit();
			this.SuspendLayout();
			// 
			// bmLibShapes
			// 
			this.bmLibShapes.Bars.AddRange(new Bar[] { this.bar1 });
			this.bmLibShapes.DockControls.Add(this.barDockControlTop);
			this.bmLibShapes.DockControls.Add(this.barDockControlBottom);
			this.bmLibShapes.DockControls.Add(this.barDockControlLeft);
			this.bmLibShapes.DockControls.Add(this.barDockControlRight);
			this.bmLibShapes.Form = this;
			this.bar1.BarName = "Tools";
			this.barDockControlTop.Dock = DockStyle.Top;
			this.barDockControlBottom.Dock = DockStyle.Bottom;
			this.barDockControlLeft.Dock = DockStyle.Left;
			this.barDockControlRight.Dock = DockStyle.Right;
			AddItem("bbiNew", "New", bbiNew_ItemClick);
			AddItem("bbiEdit", "Edit", bbiEdit_ItemClick);
			AddItem("bbiDeleteX", "Delete", bbiDelete_ItemClick);
			// 
			// xgLibShapes, xgvLibShapes
			// 
			this.xgLibShapes.Dock = DockStyle.Fill;
			this.xgLibShapes.Name = "xgLibShapes";
			this.xgLibShapes.MainView = this.xgvLibShapes;
			this.xgvLibShapes.Name = "xgvLibShapes";
			this.xgvLibShapes.OptionsBehavior.Editable = false;
			this.gcShpId.FieldName = "ShpId";
			this.gcShpId.Name = "gcShpId";
			this.xgvLibShapes.Columns.AddRange(new GridColumn[] { this.gcShpId,
				new GridColumn { FieldName = "ShpCode", Caption = ResourceMngr.GetStrRsrc("Code"), Visible = true, Width = 120 },
				new GridColumn { FieldName = "ShpDescr", Caption = ResourceMngr.GetStrRsrc("Description"), Visible = true, Width = 400 } });
			this.xgvLibShapes.DoubleClick += (s, e) => { if (m_Action != null) bbiEdit_ItemClick(s, null); };
			// 
			// pcButtons
			// 
			this.pcButtons.Dock = DockStyle.Bottom;
			this.pcButtons.Height = 43;
			this.sbOK = AddButton("sbOK", "OK", DialogResult.OK, 250);
			this.sbCancel = AddButton("sbCancel", "Cancel", DialogResult.Cancel, 85);
			this.sbNone = AddButton("sbNone", "None", DialogResult.None, 168);
			// 
			// LibShapesFrm
			// 
			this.ClientSize = new Size(918, 544);
			this.Controls.Add(this.xgLibShapes);
			this.Controls.Add(this.pcButtons);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "LibShapesFrm";
			this.Text = ResourceMngr.GetStrRsrc("Shapes");
			((System.ComponentModel.ISupportInitialize)(this.bmLibShapes)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
