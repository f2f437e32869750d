/*
 * Lets the user view and edit the length of each segment of a line or polyline, stored in the
 * figure's FigData extended property, while marking the chosen segment on the drawing.
 * FigureSegments parses the stored values into SegmentData rows that the grid edits in place, and
 * writes them back as one Length entry. EditFigureData shows the dialog modally with a draw hook
 * attached. Focusing a grid row sets the current segment number, UpdatePolycross forces a redraw,
 * and the hook draws crosses at both ends of that segment. OK reports whether the stored text
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Render;
using VectorDraw.Generics;
using RsrcMngr;
using HostServices;
using ssprc = VectorDraw.Professional.Constants;
using ssgeo = VectorDraw.Geometry;
using ssdbs = VectorDraw.Serialize;
using ObroRel;


namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Contains the length segment data for figure of type line or polyline
    /// </summary>
    public class FigureSegments
    {
        private vdFigure m_Fig = null;
        private ProjectDomain m_Proj = null;
        private Guid m_OperationId = Guid.Empty;

        public FigureSegments(vdFigure fig, Guid operationId, ProjectDomain proj)
        {
            m_OperationId = operationId;
            m_Fig = fig;
            m_Proj = proj;
            GetSegmentsData();
        }

        public List<SegmentData> Segments { get; set; }
        /// <summary>
        /// A line yields one row from the Length token of FigData. Any other figure is cast to
        /// vdPolyline and yields one row per string returned by GetFigureData, numbered from 1 in
        /// that order.
        /// </summary>
        private void GetSegmentsData()
        {
            Segments = new List<SegmentData>();

            string propVals = m_Fig.XPropValStr("FigData");
            propVals = ILVSLib.ilLIB.ReadToken("Length", propVals, ";");
            if (m_Fig is vdLine)
                Segments.Add(new SegmentData(1, ILVSLib.ilLIB.s2d(propVals)));
            else
            {
                vdPolyline pl = m_Fig as vdPolyline;
                string units = null;
                bool isCurved = true;
                string[] vals = pl.GetFigureData(ref units, ref isCurved);
                for (int i = 0; i < vals.Length; i++)
                    Segments.Add(new SegmentData(i+1, ILVSLib.ilLIB.s2d(vals[i])));
            }
        }

        /// <summary>
        /// Joins the values with '/' in row order, each formatted by ToStr, so three rows give
        /// Length=v1/v2/v3, then writes FigData. The result compares the new text with the old
        /// while ignoring case, so OK with unchanged values returns false even though the property
        /// is rewritten.
        /// </summary>
        public bool SetSegmentsData()
        {
            string val = "";
            foreach (SegmentData segVal in Segments)
                val += (val == "" ? (segVal.SegmentVal).ToStr() : ("/" + (segVal.SegmentVal).ToStr()));
            val = string.Format("{0}={1}", "Length", val);
            bool hasChanged = string.Compare(val, m_Fig.GetXPropStr("FigData"), true) != 0;
            m_Fig.SetXProp("FigData", val);
            return hasChanged;
        }
    }

    /// <summary>
    /// Defines the length segment data object
    /// </summary>
    public class SegmentData
    {
        public SegmentData(int no, double val)
        {
            SegmentNo = no;
            SegmentVal = val;
        }

        /// <summary>
        /// SegmentNo is the 1-based position shown in the read-only No column and used to pick the
        /// marker vertices, while SegmentVal is the editable length.
        /// </summary>
        public int SegmentNo { get; set; }
        public double SegmentVal { get; set; }
    }

    /// <summary>
    /// Defines the form to enter/edit the length segment data for figure of type line or polyline
    /// </summary>
    public partial class MsrmntFigDataLineSegmentsFrm : ILVSLib.ilFormDialog
    {
        /// <summary>
        /// Returns true only when the dialog closes with OK and the stored text changed. Draw
        /// events are pushed unfrozen and the hook is attached only while the dialog is open. The
        /// finally block pops the freeze state, detaches the hook and redraws, so the markers are
        /// cleared even on cancel or an exception.
        /// </summary>
        public static bool EditFigureData(Msrmnt2d msrmnt, Main.DocCtrl docCtrl, vdFigure fig)
        {
            using (MsrmntFigDataLineSegmentsFrm dlg = new MsrmntFigDataLineSegmentsFrm(Guid.Empty, msrmnt, docCtrl, fig))
            {
                try
                {
                    fig.Document.FreezeEntityDrawEvents.Push(false);
                    fig.Document.OnDrawFigure += dlg.mDocument_OnDrawFigure;
                    if (dlg.ShowDialog() == DialogResult.Cancel || !dlg.UpdateData) return false;
                }
                finally
                {
                    fig.Document.FreezeEntityDrawEvents.Pop();
                    fig.Document.OnDrawFigure -= dlg.mDocument_OnDrawFigure;
                    dlg.UpdatePolycross();
                }
            }
            return true;
        }

        private vdFigure m_Fig = null;
        /// <summary>
        /// Copies of the figure's vertices taken in Init. Segment n is marked at m_Points[n-1] and
        /// at the index returned by GetNextPoint.
        /// </summary>
        private gPoint[] m_Points = null;
        /// <summary>
        /// The 1-based number of the highlighted segment, where 0 suppresses the markers.
        /// </summary>
        private int m_CurrentSegment = 0;
        private ObroRel.Main.DocCtrl m_DocCtrl = null;
        private FigureSegments m_FigureSegments = null;
        private Msrmnt2d m_Msrmnt = null;

        public bool UpdateData { get; set; }

        public MsrmntFigDataLineSegmentsFrm(Guid operationId, Msrmnt2d msrmnt, ObroRel.Main.DocCtrl docCtrl, vdFigure fig) : base(operationId)
        {
            InitializeComponent();
            AdjustStandardButtonsPositions(false, true);

            // Without a document control the fields stay null, so the draw hook and
            // UpdatePolycross do nothing.
            if (docCtrl == null) return;
            PrepareControls(null);

            m_DocCtrl = docCtrl;
            m_Msrmnt = msrmnt;

            StartPosition = FormStartPosition.Manual;
            Point pos = docCtrl.vdfcDoc.PointToScreen(new Point(docCtrl.vdfcDoc.Left, docCtrl.vdfcDoc.Top));
            Location = new Point(pos.X, pos.Y);

            m_Fig = fig;

            Init();
        }

        private void Init()
        {
            gvLineSegments.FocusedRowChanged += gvLineSegments_FocusedRowChanged;

            m_FigureSegments = new FigureSegments(m_Fig, m_DocCtrl.OperationId, m_DocCtrl.Proj);
            ILVSLib.ilUIUtils.AssignDataSource(gcLineSegments, m_FigureSegments.Segments);

            // the first segment by default
            m_CurrentSegment = 1;

            // stores the points of the polyline/line, eg. the cross position
            if (m_Fig is vdLine)
            {
                vdLine line = m_Fig as vdLine;
                m_Points = new gPoint[2];
                m_Points[0] = line.StartPoint;
                m_Points[1] = line.EndPoint;
            }
            else // polyline
            {
                vdPolyline pl = m_Fig as vdPolyline;
                m_Points = new gPoint[pl.VertexList.Count];
                for (int i = 0; i < pl.VertexList.Count; i++)
                    m_Points[i] = new gPoint(pl.VertexList[i].VertexPoint);
            }
        }

        private void gvLineSegments_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // An invalid row handle carries no SegmentNo, so it leaves the current segment
            // unchanged.
            if (e.FocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                // which segment has the focus, eg. 1st, 2nd, 3rd ...
                m_CurrentSegment = (int)gvLineSegments.GetRowCellValue(e.FocusedRowHandle, gcSegmentNo);
                UpdatePolycross();
            }
        }

        /// <summary>
        /// Draws a plus-shaped marker. The point is moved into view space and offset by the grip
        /// size times the pixel size along view x and y. The four ends are then mapped back to
        /// world space, so the arm length follows the view scale rather than the world geometry.
        /// </summary>
        private void DrawCross(object sender, vdRender render, gPoint point)
        {
            double iconSize = render.GlobalProperties.GripSize * render.PixelSize;

            gPoint ptsc = render.CurrentMatrix.Transform(point);
            gPoint pt1 = new gPoint(ptsc.x, ptsc.y + iconSize, ptsc.z);
            gPoint pt2 = new gPoint(ptsc.x, ptsc.y - iconSize, ptsc.z);

            gPoint pt3 = new gPoint(ptsc.x + iconSize, ptsc.y, ptsc.z);
            gPoint pt4 = new gPoint(ptsc.x - iconSize, ptsc.y, ptsc.z);

            pt1 = render.View2Worldmatrix.Transform(pt1);
            pt3 = render.View2Worldmatrix.Transform(pt3);

            pt2 = render.View2Worldmatrix.Transform(pt2);
            pt4 = render.View2Worldmatrix.Transform(pt4);

            render.DrawLine(sender, pt1, pt2);
            render.DrawLine(sender, pt3, pt4);
        }

        /// <summary>
        /// Gives the index of the segment's end vertex, which for segment n is normally
        /// m_Points[n]. On a closed polyline the last segment wraps, so with 4 vertices segment 4
        /// runs from m_Points[3] back to m_Points[0].
        /// </summary>
        private int GetNextPoint()
        {
            vdPolyline pl = m_Fig as vdPolyline;
            if (pl != null && pl.Flag == VdConstPlineFlag.PlFlagCLOSE && m_CurrentSegment == pl.VertexList.Count)
                return 0;
            else
                return m_CurrentSegment;
        }

        /// <summary>
        /// Runs for every figure drawn while the hook is attached, but marks only vdPolyline
        /// senders and only after a segment has been chosen.
        /// </summary>
        public void mDocument_OnDrawFigure(object sender, VectorDraw.Render.vdRender render, ref bool cancel)
        {
            if (m_Points == null)
                return;
            if (!(sender is vdPolyline))
                return;
            if (m_CurrentSegment == 0)
                return;

            DrawCross(sender, render, m_Points[m_CurrentSegment-1]);
            DrawCross(sender, render, m_Points[GetNextPoint()]);
        }

        /// <summary>
        /// The invalidated area is the bounding box widened by twice the marker arm length, so
        /// crosses at the outermost vertices are erased too. ActionDrawFigure then repaints the
        /// figure, which raises OnDrawFigure while the hook is attached.
        /// </summary>
        public void UpdatePolycross()
        {
            if (m_Fig == null)
                return;
            m_Fig.Document.Invalidate(m_Fig.BoundingBox, m_Fig.Document.GlobalRenderProperties.GripSize * m_Fig.Document.ActiveRender.PixelSize * 2);
            m_Fig.Document.ActionDrawFigure(m_Fig, false);
        }

        /// <summary>
        /// SetSegmentsData writes FigData on every OK, and UpdateData keeps only whether the text
        /// differed.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            UpdateData = m_FigureSegments.SetSegmentsData();
        }


    }
}
