/*
 * Hosts a VectorDraw framed control that shows one project drawing and lets the user select
 * polylines and drag their grips when they lie on a dedicated measurements layer. The constructor
 * wires the mouse, key and document lifecycle events, and AfterLoad must then be called to load
 * the drawing, scale its main insert, set object snap and attach the context menu. Hovering stores
 * the figure under the cursor in m_FigureOnMouse and shows its rounded area or length as a
 * tooltip. A mouse press first tries a grip move and otherwise selects the hovered figure and
 * makes it the current polyline that Value reads. The owning form's Recording flag suppresses
 * hover tracking and right clicks.
 */
using DevExpress.XtraBars;
using ObroRel.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.WinMessages;

namespace ObroRel.Project.Drawing
{
	public class DrawingAuxCtrl : DrngBaseUserControl
    {
		/// <summary>
		/// Default layer name for GetLayer; only polylines on this layer get tooltips and can have
		/// their grips moved.
		/// </summary>
		const string MsrmntsLayer = "MsrmntsLayer";
		private ProjectDomain m_Proj;
        private Guid m_DrawingId;

        public override string FrmCode
		{
			get
			{
				return m_DrawingId.ToString();
			}
		}

        public vdDocument vdDoc
		{
			get
			{
				return vdfcDrng.BaseControl.ActiveDocument;
			}
		}
        /// <summary>
        /// Returns -1 when no polyline is current, the area when its flag is PlFlagCLOSE, and the
        /// length otherwise; a closed 2 by 3 rectangle gives 6, while the same outline left open
        /// gives 10.
        /// </summary>
        public double Value
        {
            get
            {
                if (m_CurPolyline == null)
                    return -1;
                else
                    return m_CurPolyline.Flag == VdConstPlineFlag.PlFlagCLOSE ? ((vdCurve)m_CurPolyline).Area() : ((vdCurve)m_CurPolyline).Length();
            }
        }

        /// <summary>
        /// Decimal places taken from the sheet properties, used to round the hover tooltip.
        /// </summary>
        int decNo { get { return vdDoc.DrawingPropsOfSheet(m_Proj).DecimalsNo; } }

        private vdPolyline m_CurPolyline = null;
        private DrawingsAuxFrm m_DrawingsAuxFrm = null;
        private vdFigure m_FigureOnMouse = null;
        /// <summary>
        /// Passed by ref to SetOsnap on F3 and seeded from the document in AfterLoad.
        /// </summary>
        public OsnapMode m_CurOsnapMode = OsnapMode.DISABLE;

        private vdControls.vdFramedControl vdfcDrng;
        private BarManager bmDrawingAuxCtrl;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private System.ComponentModel.IContainer components = null;


		public DrawingAuxCtrl()
		{
			InitializeComponent();
        }

        /// <summary>
        /// Only this constructor subscribes the drawing events; the parameterless one leaves the
        /// control inert.
        /// </summary>
        public DrawingAuxCtrl(ProjectDomain proj, Guid drawingId, DrawingsAuxFrm drawingsAuxFrm) 
        {
            InitializeComponent();

            m_Proj = proj; m_DrawingId = drawingId; m_DrawingsAuxFrm = drawingsAuxFrm;

            vdfcDrng.BaseControl.vdMouseDown += new VectorDraw.Professional.Control.MouseDownEventHandler(BaseControl_vdMouseDown);
            vdfcDrng.BaseControl.InitializeDocument += new VectorDraw.Professional.Control.InitializeDocumentEventHandler(BaseControl_InitializeDocument);
            vdfcDrng.BaseControl.UnInitializeDocument += new VectorDraw.Professional.Control.UnInitializeDocumentEventHandler(BaseControl_UnInitializeDocument);
            vdfcDrng.BaseControl.vdKeyDown += new VectorDraw.Professional.Control.KeyDownEventHandler(BaseControl_vdKeyDown);


            vdfcDrng.HideStyles(false);
        }

        /// <summary>
        /// Registers the figure mouse-over handler each time the control initialises a document.
        /// </summary>
        private void BaseControl_InitializeDocument(vdDocument document)
		{
            if (vdDoc != null)
            {
                vdDoc.PrepareOnFigureMouseOverEvent();
                vdDoc.OnFigureMouseOver += new vdDocument.FigureMouseOverEventHandler(activeDoc_OnFigureMouseOver);
            }
		}

		private void BaseControl_UnInitializeDocument(vdDocument document)
		{
			// Removing a freshly built delegate works because delegates compare equal by target
			// and method.
			if (vdDoc != null) vdDoc.OnFigureMouseOver -= new vdDocument.FigureMouseOverEventHandler(activeDoc_OnFigureMouseOver);
		}

		/// <summary>
		/// Escape is matched on KeyCode and so ignores modifiers, while F3 is matched on KeyData
		/// and so fires only without modifiers; F3 passes whether osnap is currently enabled,
		/// together with m_CurOsnapMode.
		/// </summary>
		private void BaseControl_vdKeyDown(KeyEventArgs e, ref bool cancel)
		{
			if (e.KeyCode == Keys.Escape)
				vdDoc.ClearAllGrips(vdDoc.GetGripsCollection(false));
            else
                if (e.KeyData == Keys.F3) vdDoc.SetOsnap(!(vdDoc.osnapMode == OsnapMode.DISABLE), ref m_CurOsnapMode);
        }

		private void activeDoc_OnFigureMouseOver(object sender, vdFigure.FigureMouseEventArgs args)
		{
			// While recording, m_FigureOnMouse keeps whatever value it last had.
			if (m_DrawingsAuxFrm.Recording) return;

			if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseEnter) m_FigureOnMouse = args.Entity;
			else
				if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave) m_FigureOnMouse = null;

			if(args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseEnter)
			{
				vdPolyline pl = m_FigureOnMouse as vdPolyline;
				// GetLayer creates the measurements layer if it is missing, so hovering can add
				// it; an area of 12.3456 with decNo 2 shows "12.35".
				if (pl != null && pl.Layer == GetLayer(MsrmntsLayer))
					vdDoc.ToolTipText = (pl.Flag == VdConstPlineFlag.PlFlagCLOSE ? Math.Round(((vdCurve)pl).Area(), decNo) : Math.Round(((vdCurve)pl).Length(), decNo)).ToString();
				else 
					vdDoc.ToolTipText = "";
			}
			else
				if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave) vdDoc.ToolTipText = "";
		}

        /// <summary>
        /// Returns true only when the figure was not already in the selection and AddItem
        /// succeeded, so a duplicate yields false.
        /// </summary>
        protected bool SelectFigure(vdSelection gripEntities, vdFigure fig)
        {
            if (!gripEntities.FindItem(fig))
            {
                fig.ShowGrips = true;
                return gripEntities.AddItem(fig, false);
            }
            return false;
        }

        /// <summary>
        /// Does nothing for an empty selection; it remembers the screen mode and whether rendering
        /// had already started, so it only ends a draw it began itself and then restores the mode.
        /// </summary>
        protected void DrawGrips(vdSelection GripSelection)
        {
            if (GripSelection.Count == 0) return;
            vdDocument doc = vdDoc;
            bool _screen = doc.ActiveLayOut.ActiveActionRender.SetScreenMode(true);
            bool _started = doc.ActiveLayOut.ActiveActionRender.Started;

            if (!_started) doc.ActiveLayOut.ActiveActionRender.StartDraw(true);
            doc.ActiveLayOut.ActiveActionRender.PushPenstyle(doc.ActiveLayOut.ActiveActionRender.GlobalProperties.GripColor, 0, null);

            int i = 0;
            foreach (vdFigure objEnt in GripSelection)
            {
                objEnt.DrawGrips(doc.ActiveLayOut.ActiveActionRender);
                i++;
                // Stops early when window messages are pending, leaving the rest of the grips
                // undrawn in this pass.
                if (!MessageManager.IsMessageQueEmpty(IntPtr.Zero, MessageManager.BreakMessageMethod.PeekMessage)) break;
            }

            doc.ActiveLayOut.ActiveActionRender.PopPenstyle();
            if (!_started) doc.ActiveLayOut.ActiveActionRender.EndDraw();
            doc.ActiveLayOut.ActiveActionRender.SetScreenMode(_screen);
        }

        /// <summary>
        /// Without Shift the old grips are cleared and the figure is added; with Shift an already
        /// selected figure is toggled off and the view is refreshed before the remaining grips are
        /// redrawn. cancel is set only when the selection changed.
        /// </summary>
        protected void DoSelectFigure(vdFigure fig, ref bool cancel)
        {
            vdSelection _GripSelection = vdDoc.GetGripsCollection(false);

            bool doShift = ((ModifierKeys & Keys.Shift) == Keys.Shift);
            if (!doShift) vdDoc.ClearAllGrips(_GripSelection);

            if ((doShift) && (_GripSelection.FindItem(fig)))
            {
                _GripSelection.RemoveItem(fig);
                fig.ShowGrips = false;

                vdDoc.ActiveLayOut.RefreshGraphicsControl(vdDoc.ActiveLayOut.ActiveActionRender.control);
                DrawGrips(_GripSelection);
                cancel = true;
            }
            else
                if (SelectFigure(_GripSelection, fig))
            {
                DrawGrips(_GripSelection);
                cancel = true;
            }

        }

        /// <summary>
        /// Cancels when there is no document; otherwise it works on the hovered figure rather than
        /// the click position.
        /// </summary>
        protected void DoSelect(MouseEventArgs e, ref bool cancel)
        {
            if (vdDoc == null)
            {
                cancel = true;
                return;
            }

            // Pushes EnableGetObjectSnap when llmWorkWithVisibleLayers is set and 0 otherwise; the
            // matching Pop below must run, so an early return must not be added in between.
            vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Push(0 |
                (((vdDoc.ActiveLayOut.Document.LockLayerMethod &
                vdDocument.LockLayerMethodEnum.llmWorkWithVisibleLayers) == vdDocument.LockLayerMethodEnum.llmWorkWithVisibleLayers) ?
                vdDocument.LockLayerMethodEnum.EnableGetObjectSnap : 0));

            vdFigure objEnt;
            if ((objEnt = m_FigureOnMouse) != null) 
            {
                // A hovered figure that is not a polyline becomes null here, which clears the
                // current polyline.
                SetCurFigure(objEnt as vdPolyline, true);
                DoSelectFigure(objEnt, ref cancel);
            }

            vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Pop();
        }

        /// <summary>
        /// Grips may be moved only on figures that sit on the measurements layer.
        /// </summary>
        private bool CanModifyFigure(vdFigure fig)
        {
            if (fig == null || fig.Layer == null) return false;

            return fig.Layer == GetLayer(MsrmntsLayer);
        }

        /// <summary>
        /// Returns false when a grip move ran or the mouse location is unknown, telling the caller
        /// to cancel; it returns true to let selection proceed. Grip moves are tried only when no
        /// modifier key is held.
        /// </summary>
        protected bool DoGripMove()
        {
            vdDocument doc = vdDoc;

            if (doc.ActiveLayOut.OverAllActiveAction.MouseLocation == null)
                return false;

            if (ModifierKeys == Keys.None)
            {
                gPoint gpLocal = doc.ActiveLayOut.ActiveActionRender.CurrentMatrix.Transform(doc.ActiveLayOut.OverAllActiveAction.MouseLocation);
                // set a box around the mouse points. To do this 
                // we first set the center(with addpoint) and then 
                // set the box(with add width).
                Box _selbox = new Box();
                _selbox.AddPoint(gpLocal);
                // The box half-size is half a grip in drawing units: GripSize 10 with PixelSize
                // 0.5 adds 2.5.
                _selbox.AddWidth(doc.ActiveLayOut.ActiveActionRender.GlobalProperties.GripSize * doc.ActiveLayOut.ActiveActionRender.PixelSize / 2);

                //the entities that will be affected
                vdSelection _GripEntities = new vdSelection();
                // an array to save the affected vdPoints and their indexes
                vdArray<Int32Array> _GripPointIndexes = new vdArray<Int32Array>();
                // translate the axis to the current Coordinate system
                gPoint gpWorld = doc.ActiveLayOut.Document.World2UserMatrix.Transform(doc.ActiveLayOut.OverAllActiveAction.MouseLocation);

                vdSelection _GripSelection = vdDoc.GetGripsCollection(false);
                foreach (vdFigure obj in _GripSelection)
                {
                    // find the selected grips
                    try
                    {
                        // Exceptions for a single figure are swallowed so that the remaining
                        // selected figures are still checked.
                        Int32Array _indexes = doc.ActiveLayOut.getGripIndexes(obj, _selbox);
                        //if we find any add them to the _GripPointIndexes
                        if (_indexes.Count > 0) // for auxiliary drawings
                            if (CanModifyFigure(obj))
                            {
                                // Entities and index arrays are added in step so position n of
                                // each belongs together; allowing duplicates keeps that alignment.
                                _GripEntities.AddItem(obj, false, vdSelection.AddItemCheck.acAllowDuplicates);
                                _GripPointIndexes.AddItem(_indexes);
                            }
                    }
                    catch { }
                }
                if (_GripEntities.Count > 0)
                {
                    try
                    {
                        CmdMoveGripPoints _cmdMove;
                        _cmdMove = new CmdMoveGripPoints(gpWorld, doc.ActiveLayOut, _GripEntities, _GripPointIndexes);
                        doc.ActiveLayOut.ActionAdd(_cmdMove);
                        // Blocks until the move command finishes before the mouse handler returns.
                        StatusCode _statusCode = _cmdMove.WaitToFinish();
                    }
                    finally
                    {
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Auto grips are turned off so selection goes only through DoSelect. The order is: cancel
        /// a right click while recording, let the document handle the press, attempt a grip move,
        /// then select.
        /// </summary>
        private void BaseControl_vdMouseDown(MouseEventArgs e, ref bool cancel)
		{
            if (vdDoc == null) return;
            vdDoc.EnableAutoGripOn = false;

			if (e.Button == MouseButtons.Right && m_DrawingsAuxFrm.Recording) { cancel = true; return; }

            if (!vdDoc.HandleMouseDown(e)) return;

            if (!DoGripMove())
            {
                cancel = true;
                return;
            }

            DoSelect(e, ref cancel);

            return;
        }

		/// <summary>
		/// Loads the drawing into the document, applies the sheet's X and Y scale and rotation to
		/// the main insert, restores the stored osnap mode and zooms to extents. DoEvents lets the
		/// wait cursor appear, and the finally block restores the previous cursor even if loading
		/// fails.
		/// </summary>
		public void AfterLoad()
		{
			var _cur = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Application.DoEvents();
				m_Proj.ProjectDrawingsManagement.GetMainDrawing(vdDoc, m_DrawingId.ToString(), false);
                vdInsert ins = vdDoc.MainDrawing();
                ins.Setup(vdDoc.DrawingPropsOfSheet(m_Proj).ScaleX(vdDoc), vdDoc.DrawingPropsOfSheet(m_Proj).ScaleY(vdDoc), vdDoc.DrawingPropsOfSheet(m_Proj).RotationAngle);

                vdDoc.osnapMode = (OsnapMode)vdDoc.GetOsnapMode();
                m_CurOsnapMode = vdDoc.osnapMode; vdDoc.OsnapModePreserve = true;

                vdDoc.OsnapDialogKey = Keys.None; vdDoc.OrthoMode = false;
                vdDoc.ZoomExtents(); 
                vdDoc.Redraw(true); 
                vdDoc.OrthoMode = false;

                bmDrawingAuxCtrl.SetPopupContextMenu(vdfcDrng, m_DrawingsAuxFrm.ppRightClick);
            }
			finally
			{
				Cursor.Current = _cur;
			}
		}

		/// <summary>
		/// Finds the layer by name or creates it as red with line weight LW_100 and adds it to the
		/// document, so the result is never null for a loaded document.
		/// </summary>
		public vdLayer GetLayer(string layerName = MsrmntsLayer)
        {
            vdLayer la = vdDoc.Layers.FindName(layerName);
            if (la == null)
            {
                la = new vdLayer();
                la.Name = layerName;
                la.SetUnRegisterDocument(vdDoc);
                la.setDocumentDefaults();
                la.PenColor = new vdColor(Color.Red);
                la.LineWeight = VdConstLineWeight.LW_100;
                vdDoc.Layers.Add(la);
            }
            return la;
        }


        /// <summary>
        /// Clears grips and highlight on the previous polyline and flattens the new one to Z = 0;
        /// with highlight false the current polyline becomes null and Value returns -1.
        /// </summary>
        public void SetCurFigure(vdPolyline pl, bool highlight)
        {
            if (m_CurPolyline != null) { m_CurPolyline.ShowGrips = false; m_CurPolyline.HighLight = false; }

            if (pl != null) pl.ZCoordToZero();

            m_CurPolyline = highlight ? pl : null;
            if (pl != null) pl.HighLight = highlight;

            vdDoc.Redraw(true);
        }

        /// <summary>
        /// Disposes only the designer container; the drawing event handlers are not unsubscribed
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the framed control fills the area below a top dock strip, and all three
        /// bars are hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            vdfcDrng = new vdControls.vdFramedControl();
            bmDrawingAuxCtrl = new BarManager(components);
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            bar1 = new Bar();
            bar2 = new Bar();
            bar3 = new Bar();
            ((System.ComponentModel.ISupportInitialize)bmDrawingAuxCtrl).BeginInit();
            SuspendLayout();
            // 
            // ttcCommon
            // 
            ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            ttcCommon.Appearance.Options.UseFont = true;
            // 
            // vdfcDrng
            // 
            vdfcDrng.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            vdfcDrng.DisplayPolarCoord = false;
            vdfcDrng.Dock = System.Windows.Forms.DockStyle.Fill;
            vdfcDrng.HistoryLines = ((uint)(2u));
            vdfcDrng.Location = new System.Drawing.Point(0, 49);
            vdfcDrng.Name = "vdfcDrng";
            vdfcDrng.PropertyGridWidth = ((uint)(300u));
            vdfcDrng.Size = new System.Drawing.Size(924, 505);
            vdfcDrng.TabIndex = 0;
            // 
            // bmDrawingAuxCtrl
            // 
            bmDrawingAuxCtrl.Bars.AddRange(new Bar[] {
            bar1,
            bar2,
            bar3});
            bmDrawingAuxCtrl.DockControls.Add(barDockControlTop);
            bmDrawingAuxCtrl.DockControls.Add(barDockControlBottom);
            bmDrawingAuxCtrl.DockControls.Add(barDockControlLeft);
            bmDrawingAuxCtrl.DockControls.Add(barDockControlRight);
            bmDrawingAuxCtrl.Form = this;
            bmDrawingAuxCtrl.MainMenu = bar2;
            bmDrawingAuxCtrl.MaxItemId = 0;
            bmDrawingAuxCtrl.StatusBar = bar3;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = bmDrawingAuxCtrl;
            barDockControlTop.Size = new System.Drawing.Size(924, 49);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 554);
            barDockControlBottom.Manager = bmDrawingAuxCtrl;
            barDockControlBottom.Size = new System.Drawing.Size(924, 23);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            barDockControlLeft.Manager = bmDrawingAuxCtrl;
            barDockControlLeft.Size = new System.Drawing.Size(0, 505);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(924, 49);
            barDockControlRight.Manager = bmDrawingAuxCtrl;
            barDockControlRight.Size = new System.Drawing.Size(0, 505);
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 1;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.Text = "Tools";
            bar1.Visible = false;
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.DockCol = 0;
            bar2.DockRow = 0;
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
            // DrawingAuxCtrl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(vdfcDrng);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "DrawingAuxCtrl";
            Size = new System.Drawing.Size(924, 577);
            ((System.ComponentModel.ISupportInitialize)bmDrawingAuxCtrl).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
