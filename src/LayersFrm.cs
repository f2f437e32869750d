/*
 * Lists the layers of a vector drawing document in a grid and lets the user turn each one on or
 * off, with separate visibility for colour mode and black-and-white (BW) mode. The full
 * constructor stores the document, project and sheet state, then fills the grid from
 * m_Doc.GetAlcLayers. Load hides one of two toolbar sets, and the BW columns, depending on
 * m_BWEnabled. Apply, OK and the BW toggle all run ApplySettings. It reads each row's visible flag
 * from the column for the current mode, finds the layer by handle and document file name, freezes
 * or thaws it, then saves the rows into the sheet flags and redraws. The BW toggle first sends
 * sheet and project-view notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Vdraw = VectorDraw.Professional;
using Vdct = VectorDraw.Actions;
using Vdx = VectorDraw.Geometry;
using System.IO;
using VdObj = VectorDraw.Professional.vdObjects;
using VdPri = VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using HostServices;
using HostServices.Notifications;
using VectorDraw.Serialize;
using VectorDraw.Professional.vdCollections;
using DevExpress.XtraBars.Navigation;
using System.Linq;
using ObroRel.Drawing;

namespace ObroRel
{
	public class LayersFrm : ilForm
	{
		/// <summary>
		/// Sheet identifier sent in the BW notification; only the full constructor sets it.
		/// </summary>
		private Guid m_SheetId;
		/// <summary>
		/// Passed to GetAlcLayers to build the rows, and later given the grid rows by
		/// AdjustSheetFlags, which does nothing when it is null.
		/// </summary>
		private SheetFlags m_SheetFlags;
		/// <summary>
		/// Read in Load to choose which toolbar items and columns are shown.
		/// </summary>
		private bool m_BWEnabled;

		/// <summary>
		/// Grid data source, rebuilt by InitDrawingLayersTable.
		/// </summary>
		public BindingList<alcLayer>	m_Layers { get; set; }
		/// <summary>
		/// Only the full constructor sets this, yet ApplySettings and CellIsReadOnly dereference
		/// it.
		/// </summary>
		private VdObj.vdDocument		m_Doc { get; set; }
		private ProjectDomain			m_Proj = null;

		public LayersFrm()
		{
			InitializeComponent();
		}
		public LayersFrm( Guid operationId ) : base( operationId )
		{
			InitializeComponent();
			PrepareControls( bmLayers, null,null, false);
		}
		public LayersFrm(Guid operationId, ProjectDomain proj, VdObj.vdDocument doc, Guid sheetId, SheetFlags sheetFlags, bool docInBW, bool bwEnabled) : base(operationId)
		{
			InitializeComponent();

			m_Doc = doc;
			m_Proj = proj;
			m_SheetId = sheetId;
			m_SheetFlags = sheetFlags;

			bbiBW.Down = docInBW;
			m_BWEnabled = bwEnabled;

			// Must run after the assignments above, since it reads m_Doc and m_SheetFlags.
			InitDrawingLayersTable();
		}
		private void LayersFrm_Load(object sender, EventArgs e)
		{
			// The "Extraxion" key matches the one used by SaveControlLayout in FormClosing, so the
			// saved layout is the one restored here.
			ilLIB.RestoreControlLayout(this, "Extraxion");

			PrepareControls( bmLayers, null, null, false);
			PrepareDXPopupMenuItem(xgDrawingLayers, "ResetLayout");

			// With BW enabled, the flat no-BW buttons are hidden and the submenus offering colour
			// or BW variants remain. Otherwise those submenus, the BW toggle and both BW columns
			// are hidden.
			if (m_BWEnabled)
			{
				bbiCheckAll__NoBW.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
				bbiUnCheckAll__NoBW.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

				gcColorBW.Visible = true;
				gcVisibleBW.Visible = true;
			}
			else
			{
				bbiCheckAll.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
				bbiUnCheckAll.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
				bbiBW.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

				gcColorBW.Visible = false;
				gcVisibleBW.Visible = false;
			}
		}
		private void LayersFrm_FormClosing(object sender, FormClosingEventArgs e)
		{
			ilLIB.SaveControlLayout(this, "Extraxion", null);
		}
		public override void SetControlsLayoutVersion()
		{
			base.SetControlsLayoutVersion();

			FrmLayoutVersion = "752547FC-AC55-481B-8074-C2CA2DB82FF7";
			xgDrawingLayers.MainView.OptionsLayout.LayoutVersion = "A1FC4CB0-2863-40F3-8F26-55F740D74294";
		}

		public override void ExportFormToXLS(string XLSFilename)
		{
			ilLIB.ExportFormControls(XLSFilename, this, bmLayers);
		}
		private void InitDrawingLayersTable()
		{
			if (m_Layers != null)
				m_Layers.Clear();
			else
				m_Layers = new BindingList<alcLayer>();
			
			// This new list replaces the one cleared or created above, and it is the list bound to
			// the grid.
			m_Layers = new BindingList<alcLayer>(m_Doc.GetAlcLayers(m_SheetFlags));

			ilUIUtils.AssignDataSource(xgDrawingLayers, m_Layers);
			// Every column becomes read-only and uses custom sorting, which routes sorts through
			// xgvDrawingLayers_CustomColumnSort.
			foreach (DevExpress.XtraGrid.Columns.GridColumn c in xgvDrawingLayers.Columns)
			{
				c.OptionsColumn.AllowEdit = false;
				c.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
				c.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			}
			// Only the BW colour column stays editable; visibility cells are flipped by
			// RowCellClick instead of an editor.
			gcColorBW.OptionsColumn.AllowEdit = true;
		}

		private void xgvDrawingLayers_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
		{
			// Visibility cells hold 0 or 1, because riLayerVisible maps checked to 1 and unchecked
			// to 0, and a click flips the value, e.g. 1 becomes 0. The cast needs the cell to hold
			// a boxed int.
			if (e.Column == gcVisible || e.Column == gcVisibleBW)
				xgvDrawingLayers.SetFocusedRowCellValue( e.Column, (int)e.CellValue == 1 ? 0 : 1);
		}
		/// <summary>
		/// Searches depth first through the document and its external references for the one whose
		/// file name without path matches docFname, and looks the handle up only there. A null
		/// result moves the search on to the next reference; if no document matches, the result is
		/// null.
		/// </summary>
		private VdPri.vdLayer GetLayer(VdObj.vdDocument aDoc, ulong aHandle, string docFname)
		{
			if (Path.GetFileName(aDoc.FileName).IsEqual(docFname))
				return (VdPri.vdLayer)aDoc.FindFromHandle(new VdObj.vdHandle(aHandle), typeof(VdPri.vdLayer));
			else
			{
				foreach (VdObj.vdDocument xref in aDoc.ExternalReferences)
				{
					VdPri.vdLayer result = GetLayer(xref, aHandle, docFname);
					if (result != null)
						return result;
				}
				return null;
			}
		}

		private void AdjustSheetFlags()
		{
			// Without sheet flags, nothing is saved and no BW colours are applied.
			if (m_SheetFlags == null)
				return;
			m_SheetFlags.Save(m_Layers.ToList());
			// Layer colours from the sheet flags are written to the document only while BW is
			// down.
			if (bbiBW.Down)
				m_SheetFlags.SetLayersColor(m_Doc);
		}
		private void ApplySettings()
		{
			// The original permissions are kept so that finally can restore them after they are
			// forced to ReadWrite for the edits.
			VdObj.vdFileProperties.FilePermissionsEnum orgPermissions = m_Doc.FileProperties.FilePermissions;
			VdPri.vdLayer  actLayer = null;
			
			try
			{
				m_Doc.FileProperties.FilePermissions = VdObj.vdFileProperties.FilePermissionsEnum.ReadWrite;
				m_Doc.EmptyLayer();
				// The current active layer is remembered while EmptyLayer's layer is thawed and
				// made active; finally restores the remembered layer only if it is not frozen by
				// then.
				actLayer = m_Doc.ActiveLayer;
				m_Doc.EmptyLayer().SetFrozen( false, false, false);
				m_Doc.ActiveLayer = m_Doc.EmptyLayer() ;
				// Visibility comes from gcVisibleBW when BW is down, otherwise from gcVisible. A
				// value of 1 thaws a frozen layer, 0 freezes an unfrozen one, and any other value
				// leaves the layer unchanged.
				for (int i = 0; i < xgvDrawingLayers.RowCount; ++i)
				{
					int   visible = (int)xgvDrawingLayers.GetRowCellValue(i, bbiBW.Down ? gcVisibleBW : gcVisible);
					ulong handle = (ulong)xgvDrawingLayers.GetRowCellValue(i, gcHandle);
					VdPri.vdLayer vdLayer = GetLayer(m_Doc, handle, xgvDrawingLayers.GetRowCellValue(i, gcDocName).ToString());
					
					// A row whose layer cannot be found is passed to ilLIB.ThrowExceptionSNH.
					if (vdLayer == null)
						ilLIB.ThrowExceptionSNH("Layer not found");

					if (visible == 1)
					{
						if (vdLayer.IsFrozen())
						{
							vdLayer.SetFrozen( false, false, false);
						}
					}
					else if (visible == 0)
					{
						if (!vdLayer.IsFrozen())
						{
							// An exception from freezing is caught, so that layer stays unfrozen
							// and the loop continues.
							try
							{
								vdLayer.SetFrozen( true, false, false);
							}
							catch
							{
							}
						}
					}
				}

				// Runs only after every row succeeds; if a row throws, saving and redraw are
				// skipped, but finally still restores the layer and permissions.
				AdjustSheetFlags();
				m_Doc.Redraw(true);
			}
			finally
			{
				if (actLayer != null && !actLayer.IsFrozen())
					m_Doc.ActiveLayer = actLayer;
				m_Doc.FileProperties.FilePermissions = orgPermissions;
			}
		}
		private void sbOK_Click(object sender, EventArgs e)
		{
			ApplySettings();
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Writes 1 into gcVisibleBW on every row when bbiCheckAll_BW is clicked, and into
		/// gcVisible for bbiCheckAll_Color or bbiCheckAll__NoBW. The drawing changes only on Apply
		/// or OK.
		/// </summary>
		private void bbiOnAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			for (int i = 0; i < xgvDrawingLayers.RowCount; ++i)
				xgvDrawingLayers.SetRowCellValue( i, e.Item == bbiCheckAll_BW ? gcVisibleBW : gcVisible, 1);
		}

		/// <summary>
		/// Mirror of bbiOnAll_ItemClick that writes 0; bbiUnCheckAll_BW targets gcVisibleBW and the
		/// other two buttons target gcVisible.
		/// </summary>
		private void bbiOffAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			for (int i = 0; i < xgvDrawingLayers.RowCount; ++i)
				xgvDrawingLayers.SetRowCellValue( i, e.Item == bbiUnCheckAll_BW ? gcVisibleBW : gcVisible, 0);
		}
		private void sbApply_Click(object sender, EventArgs e)
		{
			ApplySettings();
		}

		/// <summary>
		/// Colour columns compare by ARGB value difference, e.g. a smaller ARGB in row 1 gives a
		/// negative result and row 1 sorts first. Other columns leave Handled false and keep
		/// default sorting.
		/// </summary>
		private void xgvDrawingLayers_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
		{
			if (e.Column == gcColor || e.Column == gcColorBW)
			{
				if (e.Column == gcColor)
					e.Result = (e.RowObject1 as alcLayer).Color.ToArgb() - (e.RowObject2 as alcLayer).Color.ToArgb();
				else
					e.Result = (e.RowObject1 as alcLayer).ColorBW.ToArgb() - (e.RowObject2 as alcLayer).ColorBW.ToArgb();
				e.Handled = true;
			}
		}
		/// <summary>
		/// Read-only colour cells are painted as a flat fill in the selected-row or default
		/// background colour, covering the colour swatch.
		/// </summary>
		private void xgvDrawingLayers_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (CellIsReadOnly(e.RowHandle, e.Column))
			{
				Color backColor = e.RowHandle == xgvDrawingLayers.FocusedRowHandle ? xgvDrawingLayers.Appearance.SelectedRow.BackColor : ilLIB.MainFrmIntfc.DefAppearance.BackColor;
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, backColor, backColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				e.Graphics.FillRectangle(brush, e.Bounds);
				e.Handled = true;
			}
		}
		/// <summary>
		/// A colour cell is read-only when the row's description is a string naming a layer in
		/// m_Doc.Layers for which LayerIsSpecial is true. Other columns are never read-only here.
		/// </summary>
		private bool CellIsReadOnly(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn clmn)
		{
			if (clmn == gcColor || clmn == gcColorBW)
			{
				object objDescr = xgvDrawingLayers.GetRowCellValue(rowHandle, gcDescr);
				return objDescr is string && m_Doc.Layers.FindName(objDescr.ToString()).LayerIsSpecial();
			}
			else
				return false;
		}
		private void xgvDrawingLayers_ShowingEditor(object sender, CancelEventArgs e)
		{
			// Blocks editing of the same cells that CustomDrawCell paints over.
			e.Cancel = CellIsReadOnly(xgvDrawingLayers.FocusedRowHandle, xgvDrawingLayers.FocusedColumn);
		}
		private void bbiBW_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Tells listeners the sheet's new BW state, keyed by the project id.
			SheetSpecNtfMsg ssnm = new SheetSpecNtfMsg();
			ssnm.SheetId = m_SheetId;
			ssnm.InBW = bbiBW.Down;
			NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.SheetSPecChanged,
				m_Proj.ProjGID, ssnm));

			if (!bbiBW.Down)	// refresh project view only when "going" to user color
				NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RefreshView,
					m_Proj.ProjGID, m_Doc));

			// Reapplies visibility using the column for the newly chosen mode.
			ApplySettings();
		}

		private DevExpress.XtraBars.BarManager bmLayers;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.Bar bar2;
		private DevExpress.XtraBars.Bar bar3;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.SimpleButton sbOK;
		private DevExpress.XtraEditors.SimpleButton sbCancel;
		private DevExpress.XtraGrid.GridControl xgDrawingLayers;
		private DevExpress.XtraGrid.Views.Grid.GridView xgvDrawingLayers;
		private DevExpress.XtraGrid.Columns.GridColumn gcDescr;
		private DevExpress.XtraGrid.Columns.GridColumn gcHandle;
		private DevExpress.XtraGrid.Columns.GridColumn gcColor;
		private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riLayerColor;
		private DevExpress.XtraGrid.Columns.GridColumn gcVisible;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riLayerVisible;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riLayerType;
		private DevExpress.XtraBars.BarButtonItem bbiCheckAll_Color;
		private DevExpress.XtraBars.BarButtonItem bbiUnCheckAll_Color;
		private DevExpress.XtraEditors.SimpleButton sbApply;
		private DevExpress.XtraGrid.Columns.GridColumn gcDocName;
		private DevExpress.XtraGrid.Columns.GridColumn gcColorBW;
		private DevExpress.XtraGrid.Columns.GridColumn gcVisibleBW;
		/// <summary>
		/// Submenus with the colour and BW variants of check or uncheck all, shown only when BW is
		/// enabled.
		/// </summary>
		private DevExpress.XtraBars.BarSubItem bbiCheckAll;
		private DevExpress.XtraBars.BarSubItem bbiUnCheckAll;
		private DevExpress.XtraBars.BarButtonItem bbiUnCheckAll_BW;
		private DevExpress.XtraBars.BarButtonItem bbiCheckAll_BW;
		private DevExpress.XtraBars.BarButtonItem bbiBW;
		/// <summary>
		/// Flat buttons shown when BW is disabled; both write to the colour visibility column.
		/// </summary>
		private DevExpress.XtraBars.BarButtonItem bbiUnCheckAll__NoBW;
		private DevExpress.XtraBars.BarButtonItem bbiCheckAll__NoBW;
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the toolbars, buttons and grid, and binds columns to alcLayer properties through
		/// FieldName. It also wires the click, draw, editor, sort, load and closing handlers.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			bmLayers = new DevExpress.XtraBars.BarManager(components);
			bar1 = new DevExpress.XtraBars.Bar();
			bbiUnCheckAll__NoBW = new DevExpress.XtraBars.BarButtonItem();
			bbiCheckAll__NoBW = new DevExpress.XtraBars.BarButtonItem();
			bbiCheckAll = new DevExpress.XtraBars.BarSubItem();
			bbiCheckAll_Color = new DevExpress.XtraBars.BarButtonItem();
			bbiCheckAll_BW = new DevExpress.XtraBars.BarButtonItem();
			bbiUnCheckAll = new DevExpress.XtraBars.BarSubItem();
			bbiUnCheckAll_Color = new DevExpress.XtraBars.BarButtonItem();
			bbiUnCheckAll_BW = new DevExpress.XtraBars.BarButtonItem();
			bbiBW = new DevExpress.XtraBars.BarButtonItem();
			bar2 = new DevExpress.XtraBars.Bar();
			bar3 = new DevExpress.XtraBars.Bar();
			barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			panelControl1 = new DevExpress.XtraEditors.PanelControl();
			sbApply = new DevExpress.XtraEditors.SimpleButton();
			sbOK = new DevExpress.XtraEditors.SimpleButton();
			sbCancel = new DevExpress.XtraEditors.SimpleButton();
			xgDrawingLayers = new DevExpress.XtraGrid.GridControl();
			xgvDrawingLayers = new DevExpress.XtraGrid.Views.Grid.GridView();
			gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
			gcHandle = new DevExpress.XtraGrid.Columns.GridColumn();
			gcColor = new DevExpress.XtraGrid.Columns.GridColumn();
			riLayerColor = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
			gcVisible = new DevExpress.XtraGrid.Columns.GridColumn();
			riLayerVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			gcDocName = new DevExpress.XtraGrid.Columns.GridColumn();
			gcColorBW = new DevExpress.XtraGrid.Columns.GridColumn();
			gcVisibleBW = new DevExpress.XtraGrid.Columns.GridColumn();
			riLayerType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			((ISupportInitialize)bmLayers).BeginInit();
			((ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			((ISupportInitialize)xgDrawingLayers).BeginInit();
			((ISupportInitialize)xgvDrawingLayers).BeginInit();
			((ISupportInitialize)riLayerColor).BeginInit();
			((ISupportInitialize)riLayerVisible).BeginInit();
			((ISupportInitialize)riLayerType).BeginInit();
			SuspendLayout();
			// 
			// ttcCommon
			// 
			ttcCommon.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(161)));
			ttcCommon.Appearance.Options.UseFont = true;
			// 
			// bmLayers
			// 
			bmLayers.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1, bar2, bar3 });
			bmLayers.DockControls.Add(barDockControlTop);
			bmLayers.DockControls.Add(barDockControlBottom);
			bmLayers.DockControls.Add(barDockControlLeft);
			bmLayers.DockControls.Add(barDockControlRight);
			bmLayers.Form = this;
			bmLayers.Items.AddRange(new DevExpress.XtraBars.BarItem[] { bbiCheckAll_Color, bbiUnCheckAll_Color, bbiCheckAll_BW, bbiUnCheckAll_BW, bbiCheckAll, bbiUnCheckAll, bbiBW, bbiCheckAll__NoBW, bbiUnCheckAll__NoBW });
			bmLayers.MainMenu = bar2;
			bmLayers.MaxItemId = 10;
			bmLayers.StatusBar = bar3;
			// 
			// bar1
			// 
			bar1.BarName = "Tools";
			bar1.DockCol = 0;
			bar1.DockRow = 0;
			bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(bbiCheckAll__NoBW),
				new DevExpress.XtraBars.LinkPersistInfo(bbiUnCheckAll__NoBW),
				new DevExpress.XtraBars.LinkPersistInfo(bbiCheckAll),
				new DevExpress.XtraBars.LinkPersistInfo(bbiUnCheckAll),
				new DevExpress.XtraBars.LinkPersistInfo(bbiBW) });
			bar1.OptionsBar.AllowQuickCustomization = false;
			bar1.OptionsBar.DisableClose = true;
			bar1.OptionsBar.DrawDragBorder = false;
			bar1.OptionsBar.UseWholeRow = true;
			bar1.Text = "Tools";
			// 
			// bbiUnCheckAll__NoBW
			// 
			bbiUnCheckAll__NoBW.Caption = "Uncheck all - no BW";
			bbiUnCheckAll__NoBW.Id = 9;
			bbiUnCheckAll__NoBW.Name = "bbiUnCheckAll__NoBW";
			bbiUnCheckAll__NoBW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOffAll_ItemClick);
			// 
			// bbiCheckAll__NoBW
			// 
			bbiCheckAll__NoBW.Caption = "Check all - no BW";
			bbiCheckAll__NoBW.Id = 8;
			bbiCheckAll__NoBW.Name = "bbiCheckAll__NoBW";
			bbiCheckAll__NoBW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOnAll_ItemClick);
			// 
			// bbiCheckAll
			// 
			bbiCheckAll.Caption = "Check all";
			bbiCheckAll.Id = 4;
			bbiCheckAll.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(bbiCheckAll_Color),
				new DevExpress.XtraBars.LinkPersistInfo(bbiCheckAll_BW) });
			bbiCheckAll.Name = "bbiCheckAll";
			bbiCheckAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			// 
			// bbiCheckAll_Color
			// 
			bbiCheckAll_Color.Caption = "Check all color";
			bbiCheckAll_Color.Hint = "h_AllLayersVisible";
			bbiCheckAll_Color.Id = 0;
			bbiCheckAll_Color.Name = "bbiCheckAll_Color";
			bbiCheckAll_Color.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOnAll_ItemClick);
			// 
			// bbiCheckAll_BW
			// 
			bbiCheckAll_BW.Caption = "Check all BW";
			bbiCheckAll_BW.Id = 2;
			bbiCheckAll_BW.Name = "bbiCheckAll_BW";
			bbiCheckAll_BW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOnAll_ItemClick);
			// 
			// bbiUnCheckAll
			// 
			bbiUnCheckAll.Caption = "Uncheck all";
			bbiUnCheckAll.Id = 6;
			bbiUnCheckAll.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(bbiUnCheckAll_Color),
				new DevExpress.XtraBars.LinkPersistInfo(bbiUnCheckAll_BW) });
			bbiUnCheckAll.Name = "bbiUnCheckAll";
			bbiUnCheckAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			// 
			// bbiUnCheckAll_Color
			// 
			bbiUnCheckAll_Color.Caption = "Uncheck all color";
			bbiUnCheckAll_Color.Hint = "¼ëá ôá layers áüñáôá";
			bbiUnCheckAll_Color.Id = 1;
			bbiUnCheckAll_Color.Name = "bbiUnCheckAll_Color";
			bbiUnCheckAll_Color.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOffAll_ItemClick);
			// 
			// bbiUnCheckAll_BW
			// 
			bbiUnCheckAll_BW.Caption = "Uncheck all BW";
			bbiUnCheckAll_BW.Id = 3;
			bbiUnCheckAll_BW.Name = "bbiUnCheckAll_BW";
			bbiUnCheckAll_BW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiOffAll_ItemClick);
			// 
			// bbiBW
			// 
			bbiBW.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			bbiBW.Caption = "BW";
			bbiBW.Id = 7;
			bbiBW.Name = "bbiBW";
			bbiBW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiBW_ItemClick);
			// 
			// bar2
			// 
			bar2.BarName = "Main menu";
			bar2.DockCol = 0;
			bar2.DockRow = 1;
			bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			bar2.OptionsBar.MultiLine = true;
			bar2.OptionsBar.UseWholeRow = true;
			bar2.Text = "Main menu";
			bar2.Visible = false;
			// 
			// bar3
			// 
			bar3.BarName = "Status bar";
			bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			bar3.DockCol = 0;
			bar3.DockRow = 0;
			bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			bar3.OptionsBar.AllowQuickCustomization = false;
			bar3.OptionsBar.DrawDragBorder = false;
			bar3.OptionsBar.UseWholeRow = true;
			bar3.Text = "Status bar";
			bar3.Visible = false;
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Location = new Point(0, 0);
			barDockControlTop.Manager = bmLayers;
			barDockControlTop.Size = new Size(477, 49);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = DockStyle.Bottom;
			barDockControlBottom.Location = new Point(0, 447);
			barDockControlBottom.Manager = bmLayers;
			barDockControlBottom.Size = new Size(477, 23);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = DockStyle.Left;
			barDockControlLeft.Location = new Point(0, 49);
			barDockControlLeft.Manager = bmLayers;
			barDockControlLeft.Size = new Size(0, 398);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = DockStyle.Right;
			barDockControlRight.Location = new Point(477, 49);
			barDockControlRight.Manager = bmLayers;
			barDockControlRight.Size = new Size(0, 398);
			// 
			// panelControl1
			// 
			panelControl1.Controls.Add(sbApply);
			panelControl1.Controls.Add(sbOK);
			panelControl1.Controls.Add(sbCancel);
			panelControl1.Dock = DockStyle.Bottom;
			panelControl1.Location = new Point(0, 404);
			panelControl1.Name = "panelControl1";
			panelControl1.Size = new Size(477, 43);
			panelControl1.TabIndex = 5;
			// 
			// sbApply
			// 
			sbApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			sbApply.Location = new Point(228, 8);
			sbApply.Name = "sbApply";
			sbApply.Size = new Size(75, 23);
			sbApply.TabIndex = 2;
			sbApply.Text = "ÅöáñìïãÞ";
			sbApply.Click += new EventHandler(sbApply_Click);
			// 
			// sbOK
			// 
			sbOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			sbOK.DialogResult = DialogResult.OK;
			sbOK.Location = new Point(309, 8);
			sbOK.Name = "sbOK";
			sbOK.Size = new Size(75, 23);
			sbOK.TabIndex = 1;
			sbOK.Text = "ÓõíÝ÷åéá";
			sbOK.Click += new EventHandler(sbOK_Click);
			// 
			// sbCancel
			// 
			sbCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			sbCancel.DialogResult = DialogResult.Cancel;
			sbCancel.Location = new Point(390, 8);
			sbCancel.Name = "sbCancel";
			sbCancel.Size = new Size(75, 23);
			sbCancel.TabIndex = 0;
			sbCancel.Text = "Áêýñùóç";
			// 
			// xgDrawingLayers
			// 
			xgDrawingLayers.Dock = DockStyle.Fill;
			xgDrawingLayers.Location = new Point(0, 49);
			xgDrawingLayers.MainView = xgvDrawingLayers;
			xgDrawingLayers.Name = "xgDrawingLayers";
			xgDrawingLayers.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { riLayerColor, riLayerVisible, riLayerType });
			xgDrawingLayers.Size = new Size(477, 355);
			xgDrawingLayers.TabIndex = 6;
			xgDrawingLayers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { xgvDrawingLayers });
			// 
			// xgvDrawingLayers
			// 
			xgvDrawingLayers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gcDescr, gcHandle, gcColor, gcVisible, gcDocName, gcColorBW, gcVisibleBW });
			xgvDrawingLayers.GridControl = xgDrawingLayers;
			xgvDrawingLayers.Name = "xgvDrawingLayers";
			xgvDrawingLayers.OptionsView.ShowGroupPanel = false;
			xgvDrawingLayers.OptionsView.ShowIndicator = false;
			xgvDrawingLayers.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(xgvDrawingLayers_RowCellClick);
			xgvDrawingLayers.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(xgvDrawingLayers_CustomDrawCell);
			xgvDrawingLayers.ShowingEditor += new CancelEventHandler(xgvDrawingLayers_ShowingEditor);
			xgvDrawingLayers.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(xgvDrawingLayers_CustomColumnSort);
			// 
			// gcDescr
			// 
			gcDescr.Caption = "ÐåñéãñáöÞ";
			gcDescr.FieldName = "Descr";
			gcDescr.Name = "gcDescr";
			gcDescr.Visible = true;
			gcDescr.VisibleIndex = 0;
			gcDescr.Width = 149;
			// 
			// gcHandle
			// 
			gcHandle.Caption = "Handle";
			gcHandle.FieldName = "Handle";
			gcHandle.Name = "gcHandle";
			gcHandle.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// gcColor
			// 
			gcColor.Caption = "×ñþìá";
			gcColor.ColumnEdit = riLayerColor;
			gcColor.FieldName = "Color";
			gcColor.Name = "gcColor";
			gcColor.Visible = true;
			gcColor.VisibleIndex = 1;
			gcColor.Width = 93;
			// 
			// riLayerColor
			// 
			riLayerColor.AutoHeight = false;
			riLayerColor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			riLayerColor.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			riLayerColor.Name = "riLayerColor";
			// 
			// gcVisible
			// 
			gcVisible.Caption = "Ïñáôü";
			gcVisible.ColumnEdit = riLayerVisible;
			gcVisible.FieldName = "Visible";
			gcVisible.Name = "gcVisible";
			gcVisible.Visible = true;
			gcVisible.VisibleIndex = 2;
			gcVisible.Width = 67;
			// 
			// riLayerVisible
			// 
			riLayerVisible.AutoHeight = false;
			riLayerVisible.Name = "riLayerVisible";
			riLayerVisible.ValueChecked = 1;
			riLayerVisible.ValueUnchecked = 0;
			// 
			// gcDocName
			// 
			gcDocName.Caption = "DocName";
			gcDocName.FieldName = "DocName";
			gcDocName.Name = "gcDocName";
			// 
			// gcColorBW
			// 
			gcColorBW.Caption = "Color BW";
			gcColorBW.ColumnEdit = riLayerColor;
			gcColorBW.FieldName = "ColorBW";
			gcColorBW.Name = "gcColorBW";
			gcColorBW.Visible = true;
			gcColorBW.VisibleIndex = 3;
			gcColorBW.Width = 101;
			// 
			// gcVisibleBW
			// 
			gcVisibleBW.Caption = "Visible BW";
			gcVisibleBW.ColumnEdit = riLayerVisible;
			gcVisibleBW.FieldName = "VisibleBW";
			gcVisibleBW.Name = "gcVisibleBW";
			gcVisibleBW.Visible = true;
			gcVisibleBW.VisibleIndex = 4;
			gcVisibleBW.Width = 65;
			// 
			// riLayerType
			// 
			riLayerType.AutoHeight = false;
			riLayerType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			riLayerType.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Âïçèçôéêü", 0, 0),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ÌÝôñçóç", 1, 1),
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Layer", 2, 2) });
			riLayerType.Name = "riLayerType";
			// 
			// LayersFrm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(477, 470);
			Controls.Add(xgDrawingLayers);
			Controls.Add(panelControl1);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			Name = "LayersFrm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Layers";
			FormClosing += new FormClosingEventHandler(LayersFrm_FormClosing);
			Load += new EventHandler(LayersFrm_Load);
			((ISupportInitialize)bmLayers).EndInit();
			((ISupportInitialize)panelControl1).EndInit();
			panelControl1.ResumeLayout(false);
			((ISupportInitialize)xgDrawingLayers).EndInit();
			((ISupportInitialize)xgvDrawingLayers).EndInit();
			((ISupportInitialize)riLayerColor).EndInit();
			((ISupportInitialize)riLayerVisible).EndInit();
			((ISupportInitialize)riLayerType).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
    }
}
