/*
 * Edits one library shape on a VectorDraw canvas, with a LibShapeCtrl panel beside it that holds
 * the shape's data and parameters. On load it restores the saved layout, sets up polar tracking
 * and adds a rectangle on its own layer to mark the shape region, and document events keep that
 * rectangle from being deleted. Action start and end events track whether the polyline command is
 * running. That flag decides which right-click menu items are enabled and whether right-clicks
 * reach the canvas. Picking a parameter asks for a polyline side and places a text label linked to
 * that side's segment index. Loading, saving and checks are passed on to LibShapeCtrl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.ActionUtilities;
using ILVSLib;
using gPoint = VectorDraw.Geometry.gPoint;
using VectorDraw.Professional.Constants;
using RsrcMngr;
using ObroRel.Utilities;
using static ILVSLib.ilAppSettings;
using VectorDraw.Geometry;

namespace ObroRel
{
	#region class LibShapeFrm

	public partial class LibShapeFrm : DrawingFrm
	{
		#region members

		/// <summary>
		/// Set by the constructor and replaced by the id that LibShapeCtrl.DoSave returns in
		/// StoreDrawing.
		/// </summary>
		private Guid m_ShapeId;

		/// <summary>
		/// Layer holding the region rectangle; VdDoc_OnBeforeModifyObject and
		/// bbiDeleteSelected_ItemClick use this name to keep that rectangle from being deleted.
		/// </summary>
		private const string ShapeRegionLayer = "ShapeRegionLayer";
		/// <summary>
		/// Used when AppSettings.ShapeWidth or ShapeHeight is zero; a width of 0 and a height of
		/// 1.5 give a 3.2 by 1.5 region.
		/// </summary>
		public const double defaultShapeWidth = 3.2;
		public const double defaultShapeHeight = 0.72;
		/// <summary>
		/// Text height of the parameter labels placed by bbiSetParam_ItemClick.
		/// </summary>
		private const double LabelHeight = 0.06;
		/// <summary>
		/// Extended property on each label holding the parameter code it shows.
		/// </summary>
		public const string xpropShapeParam = "ShapeParam";
		/// <summary>
		/// Set to 1 or 0 from the popup menu; ppRightClick_BeforePopup shows the toggle as pressed
		/// only when the stored string is "1".
		/// </summary>
		public const string xpropShapeParamHidden = "ShapeParamHidden";

        private BarButtonItem bbiAddRebar__Polyline;
		private BarButtonItem bbiDeleteX__Selected;
		private BarButtonItem bbiZoomIn;
		private BarButtonItem bbiZoomOut;
		private BarButtonItem bbiZoomExtents;
		private BarButtonItem bbiZoomWindow;
		private BarButtonItem bbiPolarTrackLock;
		private PopupMenu ppRightClick;
		private BarButtonItem bbiDrawingArc;
		private BarButtonItem bbiParamHidden;
		private BarSubItem bbiParams__ParamToSide;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private LibShapeCtrl libShapeCtrl;
        private BarButtonItem bbiUndo;

        #endregion

        #region properties

        public Guid ShapeId
        {
            get { return m_ShapeId; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Only builds the designer controls; no document, menu or mouse handlers are attached and
        /// libShapeCtrl is not prepared.
        /// </summary>
        public LibShapeFrm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handlers are attached after InitializeComponent because the controls must exist first,
		/// and libShapeCtrl is then prepared with the given id.
		/// </summary>
		public LibShapeFrm(Guid shapeId)
		{
			InitializeComponent();
			vdfcDrawing.BaseControl.InitializeDocument += new VectorDraw.Professional.Control.InitializeDocumentEventHandler(BaseControl_InitializeDocument);
			vdfcDrawing.BaseControl.UnInitializeDocument += new VectorDraw.Professional.Control.UnInitializeDocumentEventHandler(BaseControl_UnInitializeDocument);
			ppRightClick.BeforePopup += new System.ComponentModel.CancelEventHandler(ppRightClick_BeforePopup);
			vdfcDrawing.BaseControl.vdMouseDown += new VectorDraw.Professional.Control.MouseDownEventHandler(BaseControl_vdMouseDown);
			bbiParams__ParamToSide.GetItemData += new EventHandler(bbiParamToSide_GetItemData);

			m_ShapeId = shapeId;
			libShapeCtrl.Prepare(m_ShapeId);
		}

		#endregion

		#region form methods

		public override void SetControlsLayoutVersion()
		{
			base.SetControlsLayoutVersion();
			FrmLayoutVersion = "9BCB2FF7-F789-4648-B389-7A879D2A34B4";
		}

		/// <summary>
		/// The region is drawn before ZoomExtents so that the zoom takes in the region rectangle
		/// even when the drawing is otherwise empty.
		/// </summary>
		private void LibShapeFrm_Load(object sender, EventArgs e)
		{
			ilLIB.RestoreControlLayout(this, "Extraxion");
			PrepareControls(bmDrawing);
			libShapeCtrl.PrepareControls(null, null, "", false);
			AdjustScreenSize(0.5);
			SetPolarTrackMode(true);
            libShapeCtrl.PrepareGrids();
			DrawShapeRegion();
			vdDoc.ZoomExtents();
			vdDoc.Redraw(true);
		}

		/// <summary>
		/// Returns early when the region layer exists and exactly one object references it, so
		/// repeated calls do not stack rectangles. Otherwise it adds a rectangle at the origin
		/// sized from settings or the defaults.
		/// </summary>
		private void DrawShapeRegion()
		{
			vdLayer regionLayer = vdDoc.Layers.FindName(ShapeRegionLayer);
			if (regionLayer != null && regionLayer.GetReferenceObjects().Count == 1)
				return;

			double width = AppSettings.ShapeWidth;
			double height = AppSettings.ShapeHeight;
			vdRect region = new vdRect(vdDoc, new gPoint(0, 0, 0), ilLIB.IsZero(width) ? defaultShapeWidth : width, ilLIB.IsZero(height) ? defaultShapeHeight : height, 0);
			region.setDocumentDefaults();
			region.Layer = vdDoc.GetLayer(ShapeRegionLayer, true);
			vdDoc.Model.Entities.Add(region);
			vdDoc.Redraw(true);
		}

		private void LibShapeFrm_FormClosing(object sender, FormClosingEventArgs e)
		{
			ilLIB.SaveControlLayout(this, "Extraxion");
		}

		#endregion

		#region document methods

		public override void ExportFormToXLS(string XLSFilename)
		{
			ilLIB.ExportFormControls(XLSFilename, this, bmDrawing);
		}

		/// <summary>
		/// Each handler attached here is removed in BaseControl_UnInitializeDocument, so the two
		/// lists must be changed together.
		/// </summary>
		void BaseControl_InitializeDocument(vdDocument document)
		{
			if (vdDoc != null)
			{
				vdDoc.OnBeforeModifyObject += VdDoc_OnBeforeModifyObject;
				vdDoc.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(vdDoc_OnAfterModifyObject);

				vdDoc.ActionStart += new vdDocument.ActionStartEventHandler(VdDoc_ActionStart);
				vdDoc.ActionEnd += new vdDocument.ActionEndEventHandler(VdDoc_ActionEnd);
				vdDoc.OnPrompt += new vdDocument.PromptEventHandler(VdDoc_OnPrompt);
				
				vdDoc.PrepareOnFigureMouseOverEvent();
				vdDoc.ToolTipDispProps.SetOffsetXY(10, 10);
			}
		}

        /// <summary>
        /// Both items are disabled on every prompt and enabled again only while a polyline is being
        /// drawn and the prompt lists the option. Because the test is IndexOf &gt; 0, a match at
        /// the very start of the prompt does not count.
        /// </summary>
        private void VdDoc_OnPrompt(object sender, ref string promptstr)
        {
			bbiDrawingArc.Enabled = false;
            bbiUndo.Enabled = false;
            if (m_DrawingPolyline)
            {
                if (promptstr.IndexOf("Arc,", StringComparison.InvariantCultureIgnoreCase) > 0 || promptstr.IndexOf(",Line,", StringComparison.InvariantCultureIgnoreCase) > 0)
					bbiDrawingArc.Enabled = true;
				if (promptstr.IndexOf("Undo", StringComparison.InvariantCultureIgnoreCase) > 0)
                    bbiUndo.Enabled = true;
			}
        }

        private void VdDoc_ActionEnd(object sender, string actionName)
        {
			if (String.Compare(actionName, "CmdPolyLine", true) == 0)
				m_DrawingPolyline = false;
		}

        private void VdDoc_ActionStart(object sender, string actionName, ref bool cancel)
        {
			if (String.Compare(actionName, "CmdPolyLine", true) == 0)
				m_DrawingPolyline = true;
		}

        /// <summary>
        /// Cancels any attempt to set Deleted on the rectangle in the region layer, so the region
        /// survives delete commands.
        /// </summary>
        private void VdDoc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
		{
			if (sender is vdRect && (sender as vdRect).Layer.Name == ShapeRegionLayer && propertyname == "Deleted")
				cancel = true;
		}

		/// <summary>
		/// Passes each change on to the figures related to the sender, such as labels tied to a
		/// polyline side.
		/// </summary>
		private void vdDoc_OnAfterModifyObject(object sender, string propertyname)
		{
			vdDocRelationships.UpdateRelated(sender as vdFigure, propertyname);
		}

		private void BaseControl_UnInitializeDocument(vdDocument document)
		{
			if (vdDoc != null)
			{
				vdDoc.OnBeforeModifyObject -= VdDoc_OnBeforeModifyObject;
				vdDoc.OnAfterModifyObject -= new vdDocument.AfterModifyObjectEventHandler(vdDoc_OnAfterModifyObject);

				vdDoc.ActionStart -= new vdDocument.ActionStartEventHandler(VdDoc_ActionStart);
				vdDoc.ActionEnd -= new vdDocument.ActionEndEventHandler(VdDoc_ActionEnd);
				vdDoc.OnPrompt -= new vdDocument.PromptEventHandler(VdDoc_OnPrompt);
			}
		}

		/// <summary>
		/// Cancels right mouse down while the polyline command runs, so the canvas does not act on
		/// that click mid-command.
		/// </summary>
		private void BaseControl_vdMouseDown(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				if (m_DrawingPolyline)
				{
					cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// The clicked caption is the parameter code, and an empty code does nothing. The method
		/// waits for a point; if the figure there is a polyline, it snaps the point to it and finds
		/// the segment containing it. It then places a rotated label at that segment's midpoint and
		/// makes it the only related figure for side i. The tooltip is cleared in finally even if
		/// point picking throws.
		/// </summary>
		private void bbiSetParam_ItemClick(object sender, ItemClickEventArgs e)
		{
			string paramCode = e.Item.Caption;
			if (paramCode == "") return;

			try
			{
				vdDoc.ToolTipText = ResourceMngr.rsrcGetMessage("SelectSide");
				gPoint pt = vdDoc.GetTempPoint(null);
				vdPolyline poly = vdDoc.GetFigureAtPoint(pt) as vdPolyline;
				if (poly != null)
				{
					pt = poly.getClosestPointTo(pt);
					// Segment i runs from vertex i to vertex i + 1, so 4 vertices give segments 0,
					// 1 and 2.
					for (int i = 0; i < poly.VertexList.Count - 1; i++)
					{
						vdCurve c = poly.GetFigureAtSegmentIndex(i);
						if (c != null && c.PointOnCurve(pt, false))
						{
							Matrix eCS_Ink = poly.ECSMatrix.GetInvertion();
							pt = null;
							double ang = exnExtensions.GetMidPosition(poly.VertexList[i], poly.VertexList[i + 1], out pt, true, poly.IsClockwise(), eCS_Ink);
							vdText txt = new vdText(vdDoc, paramCode, pt, LabelHeight);
							txt.SetXProp(xpropShapeParam, paramCode);
							txt.Rotation = ang;
							txt.HorJustify = VdConstHorJust.VdTextHorLeft;
							txt.VerJustify = VdConstVerJust.VdTextVerBottom;
							vdDoc.ActiveLayOut.Entities.Add(txt);
							txt.UpdateEx();
							// Relationships are cleared per side index, so a side keeps at most
							// the label added last.
							vdDocRelationships.ClearRelatedFigures(poly, i); // clear existing param relationships with side
							vdDocRelationships.AddRelationship(poly.alcId(true), txt.alcId(true), ObroRel.Utilities.FigureRelations.RelationshipType.rtMasterFig, i);
							break;
						}
					}
				}
			}
			finally
			{
				vdDoc.ToolTipText = "";
			}
		}

		/// <summary>
		/// Reports "ShapeExists" once for each polyline already present, then starts the
		/// interactive polyline command.
		/// </summary>
		private void bbiAddPolyline_ItemClick(object sender, ItemClickEventArgs e)
		{
			foreach (vdFigure fig in vdDoc.ActiveLayOut.Entities)
				if (fig is vdPolyline) ilLIB.MessageExceptionRsrc("ShapeExists");

			vdDoc.CommandAction.CmdPolyLine(null);
		}
		
		/// <summary>
		/// Deletes the selected figures except the region rectangle. If a polyline was among them,
		/// all layout entities are cleared, labels included, and the region rectangle is drawn
		/// again.
		/// </summary>
		private void bbiDeleteSelected_ItemClick(object sender, ItemClickEventArgs e)
		{
			vdSelection sel = vdDoc.GetGripsCollection(false);
			if (sel.Count > 0)
			{
				bool polylineDeleted = false;
				foreach (vdFigure fig in sel)
				{
					if (fig is vdRect && (fig as vdRect).Layer.Name == ShapeRegionLayer)
						;
					else
					{
						if (fig is vdPolyline)
							polylineDeleted = true;
						fig.Delete();
					}
				}
				if (polylineDeleted)
				{
					vdDoc.ClearLayoutEntities(vdDoc.ActiveLayOut);
					DrawShapeRegion();
				}
				vdDoc.ClearSelection();
				vdDoc.ClearEraseItems();
				vdDoc.Redraw(true);
			}
		}

		/// <summary>
		/// When on, the angle comes from the measurement settings; when off, a very small angle is
		/// used instead. With the default disable = false, polar tracking and its lock both stay
		/// on.
		/// </summary>
		private void SetPolarTrackMode(bool isOn, bool disable = false)
		{
			if (!bbiPolarTrackLock.Down == isOn) bbiPolarTrackLock.Down = isOn;
			vdDoc.PolarTrack = !disable;
			vdDoc.PolarTrackLock = vdDoc.PolarTrack;
			vdDoc.PolarTrackDispProps.SetOffsetXY(10, 30);
			double degrees = isOn ? MeasurementSettings.MsrmntSettings.PolarTrackAngle : 0.0002777777777777778;
			vdDoc.PolarTrackAngle = Globals.DegreesToRadians(degrees);
		}

		/// <summary>
		/// Buttons other than the four zoom items do nothing.
		/// </summary>
		private void ZoomOp(BarButtonItem bi)
		{
			if (bi == bbiZoomIn) vdCommandAction.ZoomIn_Ex(vdDoc);
			else if (bi == bbiZoomOut) vdCommandAction.ZoomOut_Ex(vdDoc);
			else if (bi == bbiZoomExtents) vdCommandAction.ZoomE_Ex(vdDoc);
			else if (bi == bbiZoomWindow) vdDoc.ZoomW();
		}
        
        private void bbiZoomOp_ItemClick(object sender, ItemClickEventArgs e)
		{
			ZoomOp(e.Item as BarButtonItem);
		}

		private void bbiPolarTrackLock_ItemClick(object sender, ItemClickEventArgs e)
		{
			SetPolarTrackMode(bbiPolarTrackLock.Down);
		}

		/// <summary>
		/// Sends "A" or "L" to the running polyline command to switch to arc or line segments,
		/// following the button's checked state.
		/// </summary>
		private void bbiDrawingArc_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (bbiDrawingArc.Down)
				vdDoc.SendCommandActionString("A");
			else
				vdDoc.SendCommandActionString("L");
		}

		/// <summary>
		/// All popup items are disabled and m_Text is reset first. Arc and undo are then enabled
		/// only during polyline drawing; otherwise the hidden toggle is enabled only for a text
		/// under the mouse.
		/// </summary>
		private void ppRightClick_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			for (int i = 0; i < ppRightClick.ItemLinks.Count; i++)
				ppRightClick.ItemLinks[i].Item.Enabled = false;

            bbiParamHidden.Down = false;
			m_Text = null;

			if (m_DrawingPolyline)
			{
				bbiDrawingArc.Enabled = true;
                bbiUndo.Enabled = true;
			}
			else
			{
				TransformedFigure tFig = vdDoc.GetFigureOnMouse(true);
				if (tFig == null) return;
				vdFigure fig = tFig.Entity;
				if (fig is vdText)
				{
					m_Text = fig as vdText;
                    bbiParamHidden.Down = m_Text.GetXPropStr(xpropShapeParamHidden) == "1";
					bbiParamHidden.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Rebuilt each time the drop-down is opened, so it shows the current ShapeParams rows.
		/// </summary>
		private void bbiParamToSide_GetItemData(object sender, EventArgs e)
		{
			List<string> data = LoadParams();
			bbiParams__ParamToSide.FillDropDown(data, bbiSetParam_ItemClick, null);
		}

		private void bbiParamHidden_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (m_Text != null)
                m_Text.SetXProp(xpropShapeParamHidden, bbiParamHidden.Down ? 1 : 0);
		}

		/// <summary>
		/// Deleted rows are skipped because their values can no longer be read. Each entry uses the
		/// Caption=...;Tag=... form, and the caption becomes paramCode in bbiSetParam_ItemClick.
		/// Since every entry starts with "Caption=", the sort orders them by code.
		/// </summary>
		private List<string> LoadParams()
        {
            List<string> result = new List<string>();

			foreach (DataRow dr in libShapeCtrl.ShapeParams.Rows)
            {
				if (dr.RowState != DataRowState.Deleted)
					result.Add(String.Format("Caption={0};Tag={1}", dr["SPCode"].ToString(), dr["SPId"].ToString()));
            }
            result.Sort();
		
			return result;
		}
        #endregion

        #region document events

        /// <summary>
        /// The text under the mouse when the popup opened; bbiParamHidden_ItemClick writes the
        /// hidden flag to it.
        /// </summary>
        private vdText m_Text = null;

		/// <summary>
		/// True from the start to the end of the CmdPolyLine action.
		/// </summary>
		private bool m_DrawingPolyline = false;

        #endregion

		protected override void LoadDrawing()
		{
			libShapeCtrl.LoadDrawing(vdDoc);
		}

		/// <summary>
		/// ShapeId takes the id returned by the save.
		/// </summary>
		protected override void StoreDrawing()
		{
			m_ShapeId = libShapeCtrl.DoSave(vdDoc);
		}

		protected override bool DoChecks()
		{
			return libShapeCtrl.DoChecks();
		}

		/// <summary>
		/// Sends "U" to the running command to undo its last step.
		/// </summary>
		private void bbiUndo_ItemClick(object sender, ItemClickEventArgs e)
		{
			vdDoc.SendCommandActionString("U");
		}
	}
	#endregion
}
