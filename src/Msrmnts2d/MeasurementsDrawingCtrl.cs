/*
 * Hosts a VectorDraw framed control that shows a measurements sheet loaded from the project
 * database and reports back to the owning MeasurementsViewCtrl. Each document the control
 * initializes gets an ActionFinish handler, and the mouse and key handlers set a flag when a
 * dynamic rotation is cancelled with right-click or Escape. When that rotation action finishes,
 * the parent's Rotate3d is posted through BeginInvoke. Hovering a figure on a measurement layer
 * shows its layer name and result as a tooltip. Leaving the control calls the document's InAction
 * and returns focus to the parent.
 */
using System;
using ILVSLib;
using System.Windows.Forms;
using ObroRel.InterfacesToApps;
using exnSrvrLIB;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;

namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Pairs an image with a flag saying whether searching in that direction is enabled.
    /// </summary>
    public class SearchDirection
    {
        public System.Drawing.Image SearchImage
        {
            get;
            set;
        }

        public bool SearchInDirection
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes one located drawing object by number, VectorDraw handle and image.
    /// </summary>
    public class ObjectLocated
    {
        public ObjectLocated()
        {
            // New entries start marked to be kept.
            Keep = true;
        }

        public int No
        {
            get;
            set;
        }

        public vdHandle Handle
        {
            get;
            set;
        }

        public System.Drawing.Image ObjImage
        {
            get;
            set;
        }

        public bool Keep
        {
            get;
            set;
        }
    }

    public partial class MeasurementsDrawingCtrl : ilUserControl
    {
        /// <summary>
        /// The parent view is stored so finished rotations and mouse-leave can call back into it.
        /// Document events are wired here so that each document the base control initializes gets
        /// the ActionFinish handler.
        /// </summary>
        public MeasurementsDrawingCtrl(MeasurementsViewCtrl  measurementsViewCtrl)
        {
            InitializeComponent();
            m_MeasurementsViewCtrl = measurementsViewCtrl;
            View3d = false;
            vfcMeasurementsDrawing.BaseControl.InitializeDocument += new VectorDraw.Professional.Control.InitializeDocumentEventHandler(BaseControl_InitializeDocument);
            vfcMeasurementsDrawing.BaseControl.UnInitializeDocument += new VectorDraw.Professional.Control.UnInitializeDocumentEventHandler(BaseControl_UnInitializeDocument);
            vfcMeasurementsDrawing.BaseControl.KeyDown += new System.Windows.Forms.KeyEventHandler(BaseControl_KeyDown);
            vfcMeasurementsDrawing.BaseControl.MouseDown += new System.Windows.Forms.MouseEventHandler(BaseControl_MouseDown);
            vfcMeasurementsDrawing.HideStyles(false);
        }

        private MeasurementsViewCtrl m_MeasurementsViewCtrl = null;

        /// <summary>
        /// Reflects only the most recent mouse press or key press: any other button or key clears
        /// it again.
        /// </summary>
        private bool m_CancelingRotate = false;
        
        private void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            m_CancelingRotate = e.Button == MouseButtons.Right;
        }

        private void BaseControl_KeyDown(object sender, KeyEventArgs e)
        {
            m_CancelingRotate = e.KeyCode == Keys.Escape;
        }

        void BaseControl_UnInitializeDocument(vdDocument document)
        {
            // Unsubscribing mirrors the subscription in BaseControl_InitializeDocument.
            if (document != null)
                document.ActionFinish -= new vdDocument.ActionFinishEventHandler(document_ActionFinish);
        }

        void BaseControl_InitializeDocument(vdDocument document)
        {
            if (document != null)
                document.ActionFinish += new vdDocument.ActionFinishEventHandler(document_ActionFinish);
        }

        void document_ActionFinish(object sender, object action)
        {
            // Matches the action by its type name string; Rotate3d is posted with BeginInvoke so
            // it runs after the current action handling returns.
            if ((m_CancelingRotate || AppSpec.Flags.Preserve3dRotateAction) &&
                action.ToString() == "VectorDraw.Professional.ActionUtility.ActionUserDynamicRot")
                this.BeginInvoke(new System.Windows.Forms.MethodInvoker(m_MeasurementsViewCtrl.Rotate3d));
            // Both flags are reset after every finished action, whether or not it was a rotation,
            // so each one affects only a single action.
            m_CancelingRotate = false;
            AppSpec.Flags.Preserve3dRotateAction = false;
        }

        /// <summary>
        /// Always the base control's current active document, so it follows any change of document.
        /// </summary>
        public vdDocument Doc
        {
            get { return vfcMeasurementsDrawing.BaseControl.ActiveDocument; }
        }

        public vdControls.vdFramedControl vdfc
        {
            get
            {
                return vfcMeasurementsDrawing;
            }
        }

        public bool View3d
        {
            get;
            set;
        }

        /// <summary>
        /// Loads the sheet with the given GID into the active document and reports a resource
        /// message when none is found. It then hooks figure hover tooltips, applies the document
        /// mode for the current dev-mode setting, and resets the view to 2d.
        /// </summary>
        public void LoadSheet(ProjectDomain proj, string sheetGID)
        {
            if (proj.ProjectDrawingsManagement.SheetFromDB(Doc, sheetGID, false, true) == null)
                ilLIB.MessageExceptionRsrc("SheetNotFound");
            Doc.OnFigureMouseOver += new vdDocument.FigureMouseOverEventHandler(Doc_OnFigureMouseOver);
            proj.ProjectDrawingsManagement.m_Drawings.SetDocMode(Doc, ilLIB.DevMode);
            View3d = false;    //  Default to 2d
        }

        void Doc_OnFigureMouseOver(object sender, vdFigure.FigureMouseEventArgs args)
        {
            if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseMove)
            {
                vdFigure fig = args.Entity;
                // Figures with no measurement layer clear the tooltip, so a stale value is not
                // left showing.
                if (fig != null && fig.Layer.IsMeasurementLayer())
                    Doc.ToolTipText = string.Format("{0} : {1}", fig.Layer.Name, fig.Layer.MeasurementRes());
                else
                    Doc.ToolTipText = "";
            }
            else if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave)
                Doc.ToolTipText = "";
        }

        private void vfcMeasurementsDrawing_Leave(object sender, EventArgs e)
        {
            // Called on mouse leave from either this control or the inner base control.
            Doc.InAction();
            if (m_MeasurementsViewCtrl != null)
                m_MeasurementsViewCtrl.FocusParent();
        }

        private void MeasurementsDrawingCtrl_Load(object sender, EventArgs e)
        {
            // Auto grips are enabled only in dev mode.
            Doc.EnableAutoGripOn = ilLIB.DevMode;
            Doc.OnActionJobLoopEx += new vdDocument.ActionJobLoopExEventHandler(Doc_OnActionJobLoopEx);
            this.MouseLeave += new System.EventHandler(this.vfcMeasurementsDrawing_Leave);
            vfcMeasurementsDrawing.BaseControl.MouseLeave += new System.EventHandler(this.vfcMeasurementsDrawing_Leave);
        }

        private void Doc_OnActionJobLoopEx(object sender, object action, VectorDraw.WinMessages.MessageManager.MSG msg, ref bool cancel)
        {
            // Passes every action loop message to the shared extension handler with the "View"
            // context, which may set cancel.
            exnExtensions.HandleDocOnActionJobLoopExEvent(sender, action, msg, ref cancel, "View");
        }
    }
}
