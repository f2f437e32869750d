/*
 * Lets the user edit one numeric value per vertex of a measurement polyline, kept in the
 * polyline's FigData extended property as a key=value token whose values are separated by slashes.
 * EditFigureData shows the form while a document draw hook paints a screen-aligned cross on the
 * vertex of the focused grid row, and removes the hook when the dialog closes. PolylineNodes loads
 * the values into PolylineNode rows bound to the grid, falling back to measurement instance data.
 * On OK it writes them back and can spread an instance value to sibling polylines. UpdateNodeData
 * inserts or removes one value at a given node position.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

using RsrcMngr;

using ILVSLib;
using ILStandardLIB;

namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Form to set measurements (normal and parametric) nodes data.
    /// </summary>
    public class MsrmntFigDataNodesFrm : ilFormDialog
    {
        private PanelControl panelControl2;
        private GridControl gcNodes;
        private GridView gvNodes;
        private GridColumn gcNodeNo;
        private GridColumn gcNodeVal;

        /// <summary>
        /// Returns true only when the user confirms and SetNodesData reports that the FigData text
        /// differs from before; Cancel and unchanged data both give false.
        /// </summary>
        public static bool EditFigureData(Msrmnt2d msrmnt, Main.DocCtrl docCtrl, vdPolyline pl)
        {
            using (var frm = new MsrmntFigDataNodesFrm(Guid.Empty, msrmnt, docCtrl, pl))
            {
                try
                {
                    // Pushes false onto the freeze stack so that OnDrawFigure is raised while the
                    // dialog is open; the finally block pops it, so the previous state comes back
                    // even if ShowDialog throws.
                    pl.Document.FreezeEntityDrawEvents.Push(false);
                    pl.Document.OnDrawFigure += frm.mDocument_OnDrawFigure;

                    if (frm.ShowDialog() == DialogResult.Cancel)
                        return false;
                    else if (!frm.UpdateData) // =no, if data is the same...
                        return false; // ...no need to update documents

                    return true;
                }
                finally
                {
                    // pop freeze events
                    //
                    pl.Document.FreezeEntityDrawEvents.Pop();
                    // Remove draw figure event
                    //
                    pl.Document.OnDrawFigure -= frm.mDocument_OnDrawFigure;
                    // Runs after the handler is detached, so this redraw clears the cross from the
                    // screen.
                    frm.UpdatePolycross();
                }
            }
        }

        /// <summary>
        /// Returns or sets if data have been updated and need to be updated in measurements instance and attributes.
        /// </summary>
        public bool UpdateData { get; set; }

        // Local data
        //
        private PolylineNodes m_Nodes = null;
        /// <summary>
        /// The polyline object to get nodes data.
        /// </summary>
        public vdPolyline m_Pl = null;
        /// <summary>
        /// Public so that PolylineNodes can read the operation id and project through the form.
        /// </summary>
        public Main.DocCtrl m_DocCtrl = null;
        /// <summary>
        /// Vertex positions copied once in Init; the draw handler indexes this array with
        /// m_CurrentNode - 1.
        /// </summary>
        private gPoint[] m_Points = null; // Node points
        /// <summary>
        /// Holds the 1-based vertex number that gets the cross; 0 means no cross is drawn.
        /// </summary>
        int m_CurrentNode = 0; // Currently selected node
        private Msrmnt2d m_Msrmnt = null;

        // construction - destruction
        // --------------------------

        public MsrmntFigDataNodesFrm(Guid operationId, Msrmnt2d msrmnt, Main.DocCtrl docCtrl, vdPolyline pl) : base(operationId)
        {
            InitializeComponent();
            AdjustStandardButtonsPositions(false, true);

            // Without a doc control, Init never runs, so m_Pl and m_Points stay null and
            // UpdatePolycross and the draw handler return at once.
            if (docCtrl == null)
                return;

            PrepareControls(null, null, null, false);

            m_DocCtrl = docCtrl;
            m_Msrmnt = msrmnt;

            // The caption is a resource string looked up by the key that Param returns: "Height",
            // "ExtraLen" or "NoParamInFigData".
            this.Text = ResourceMngr.GetStrRsrc(PolylineNodes.Param(m_DocCtrl.OperationId, m_DocCtrl.Proj, pl));

            StartPosition = FormStartPosition.Manual;
            this.Location = docCtrl.vdfcDoc.PointToScreen(new Point(docCtrl.vdfcDoc.Left, docCtrl.vdfcDoc.Top));

            // m_Pl must be set before Init, because the PolylineNodes constructor reads m_Pl and
            // m_DocCtrl through this form.
            m_Pl = pl;

            Init();
        }
        
        // Methods
        // -------
        void Init()
        {
            gvNodes.FocusedRowChanged += gvNodes_FocusedRowChanged;

            m_Nodes = new PolylineNodes(this, m_Msrmnt);

            ilUIUtils.AssignDataSource(gcNodes, m_Nodes.Nodes);
            // Starts the cross on vertex 1, which matches the first grid row.
            m_CurrentNode = 1;

            m_Points = new gPoint[m_Pl.VertexList.Count];
            for (int j = 0; j < m_Pl.VertexList.Count; j++)
            {
                m_Points[j] = new gPoint(m_Pl.VertexList[j].VertexPoint);
            }
            UpdatePolycross();
        }
        private void gvNodes_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Int32.MinValue is the grid's invalid row handle, which is reported when no row is
            // focused.
            if (e.FocusedRowHandle == Int32.MinValue)
                return;

            // NodeNo is 1-based, so it can be stored directly as m_CurrentNode.
            m_CurrentNode = (int)gvNodes.GetRowCellValue(e.FocusedRowHandle, gcNodeNo);

            UpdatePolycross();
        }

        // Event handlers
        // --------------
        private void btnOk_Click(object sender, EventArgs e)
        {
            /* Call PolylineNodes.SetNodesData. False is returned if not changed. */
            UpdateData = m_Nodes.SetNodesData();
        }

        /// <summary>
        /// Draws the cross on the current vertex each time the document draws a figure; the sender
        /// check lets any vdPolyline trigger it.
        /// </summary>
        public void mDocument_OnDrawFigure(object sender, vdRender render, ref bool cancel)
        {
            if (m_Points == null)
                return;
            if (!(sender is vdPolyline))
                return;

            if (m_CurrentNode == 0)
                return;

            gPoint pt = m_Points[m_CurrentNode - 1];

            // Gives the length of one arm in world units. For example, a grip size of 5 pixels and
            // a pixel size of 0.1 give arms of 0.5 on each side of the vertex.
            double AxisCrossSize = render.GlobalProperties.GripSize * render.PixelSize;

            // The vertex is moved into view space and offset there, then each end is mapped back
            // to world space, so the arms stay horizontal and vertical on screen whatever the view
            // rotation.
            gPoint pt1 = render.CurrentMatrix.Transform(pt);

            gPoint uppt = new gPoint(pt1.x, pt1.y + AxisCrossSize, pt1.z);
            gPoint lowpt = new gPoint(pt1.x, pt1.y - AxisCrossSize, pt1.z);
            gPoint rightpt = new gPoint(pt1.x + AxisCrossSize, pt1.y, pt1.z);
            gPoint leftpt = new gPoint(pt1.x - AxisCrossSize, pt1.y, pt1.z);

            uppt = render.View2Worldmatrix.Transform(uppt);
            rightpt = render.View2Worldmatrix.Transform(rightpt);
            lowpt = render.View2Worldmatrix.Transform(lowpt);
            leftpt = render.View2Worldmatrix.Transform(leftpt);

            render.DrawLine(sender, uppt, lowpt);
            render.DrawLine(sender, rightpt, leftpt);
        }

        /// <summary>
        /// Update polycross on screen.
        /// </summary>
        public void UpdatePolycross()
        {
            if (m_Pl == null)
                return;

            // The margin is twice one arm length, so the invalidated area is larger than the
            // bounding box by enough to cover a cross drawn at an edge vertex.
            m_Pl.Document.Invalidate(m_Pl.BoundingBox, m_Pl.Document.GlobalRenderProperties.GripSize * m_Pl.Document.ActiveRender.PixelSize * 2);
            // Redrawing the polyline raises OnDrawFigure, which paints the cross when the handler
            // is attached.
            m_Pl.Document.ActionDrawFigure(m_Pl, false);
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.gcNodes = new DevExpress.XtraGrid.GridControl();
            this.gvNodes = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcNodeNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcNodeVal = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcNodes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvNodes)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 199);
            this.pcDialog.Size = new System.Drawing.Size(194, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(31, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(112, 8);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.gcNodes);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(194, 199);
            this.panelControl2.TabIndex = 6;
            // 
            // gcNodes
            // 
            this.gcNodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcNodes.Location = new System.Drawing.Point(2, 2);
            this.gcNodes.MainView = this.gvNodes;
            this.gcNodes.Name = "gcNodes";
            this.gcNodes.Size = new System.Drawing.Size(190, 195);
            this.gcNodes.TabIndex = 9;
            this.gcNodes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvNodes});
            // 
            // gvNodes
            // 
            this.gvNodes.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcNodeNo,
            this.gcNodeVal});
            this.gvNodes.GridControl = this.gcNodes;
            this.gvNodes.Name = "gvNodes";
            this.gvNodes.OptionsView.ShowGroupPanel = false;
            // 
            // gcNodeNo
            // 
            this.gcNodeNo.Caption = "No";
            this.gcNodeNo.FieldName = "NodeNo";
            this.gcNodeNo.Name = "gcNodeNo";
            this.gcNodeNo.OptionsColumn.AllowEdit = false;
            this.gcNodeNo.OptionsColumn.AllowFocus = false;
            this.gcNodeNo.Visible = true;
            this.gcNodeNo.VisibleIndex = 0;
            this.gcNodeNo.Width = 44;
            // 
            // gcNodeVal
            // 
            this.gcNodeVal.Caption = "Value";
            this.gcNodeVal.FieldName = "NodeVal";
            this.gcNodeVal.Name = "gcNodeVal";
            this.gcNodeVal.Visible = true;
            this.gcNodeVal.VisibleIndex = 1;
            this.gcNodeVal.Width = 149;

            // 
            // MsrmntFigDataNodesFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(194, 242);
            this.Controls.Add(panelControl2);
            this.Name = "MsrmntFigDataNodesFrm";
            this.Controls.SetChildIndex(pcDialog, 0);
            this.Controls.SetChildIndex(panelControl2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcNodes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvNodes)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    public class PolylineNodes
    {
        // NodesData
        // - (Height or ExtraLen)=X, X1/X2/...
        public static string Param(Guid operationId, ProjectDomain proj, vdPolyline pl)
        {
            // Reads the figure data with false as the last argument; GetNodesData calls the same
            // method with true when it falls back to instance data.
            string figData = Msrmnt2d.GetFigureData(operationId, proj, pl, false);

            if (!String.IsNullOrEmpty(figData))
            {
                // Height is checked before ExtraLen, so if both tokens are present the result is
                // "Height".
                string[] ps = { "Height", "ExtraLen" };
                foreach (string p in ps)
                {
                    string s = ilLIB.ReadToken(p, figData, ";");
                    if (s != "")
                        return p;
                }
            }

            return NoParamInFigData;
        }

        /// <summary>
        /// Used as a sentinel by GetNodesData and SetNodesData, and also as a resource key by the
        /// form caption.
        /// </summary>
        private static string NoParamInFigData = "NoParamInFigData";

        /// <summary>
        /// Rebuilds the slash list of the key that Param returns. When adding, the value of node
        /// nodeId - 1 is duplicated in front of node nodeId, so "1/2/3" with nodeId 2 becomes
        /// "1/1/2/3". When removing, node nodeId is dropped, so the same list becomes "1/3".
        /// </summary>
        public static void UpdateNodeData(Guid operationId, ProjectDomain proj, vdPolyline pl, int nodeId, bool isAdd)
        {
            /* nodeId is 1-based */

            var figData = pl.GetXPropStr("FigData");

            figData = ilLIB.ReadToken(PolylineNodes.Param(operationId, proj, pl), figData, ";");
            if (figData == "")
                return;

            // Stays empty on the first pass, so adding at node 1 inserts an empty value in front.
            string lastVal = "";
            int i = 0;
            string newData = "";
            while (figData != "")
            {
                string val = ilStandardLIB.StrUpToToken(ref figData, "/");
                i++;
                if (isAdd)
                {
                    if (i == nodeId)
                        newData += "/" + lastVal;
                    newData += "/" + val;
                }
                else // isRemove
                {
                    if (i != nodeId)
                        newData += "/" + val;
                }

                lastVal = val;
            }

            // Removing the only value leaves newData empty, and FigData is then left unchanged.
            if (newData == "")
                return;
            // Drops the leading slash that each appended value carries.
            newData = newData.Remove(0, 1);

            // Replaces the whole FigData property with this single key=value token.
            pl.SetXProp("FigData", PolylineNodes.Param(operationId, proj, pl) + "=" + newData);
        }

        public List<PolylineNode> Nodes { get; set; }

        // Local data
        //
        MsrmntFigDataNodesFrm m_MsrmntFigDataFrm = null;
        /// <summary>
        /// True when the polyline has no values of its own and the instance data was found instead;
        /// SetNodesData then pushes the instance value out to sibling polylines.
        /// </summary>
        bool m_DataFromInstance = false;
        Msrmnt2d m_Msrmnt = null;

        public PolylineNodes(MsrmntFigDataNodesFrm frm, Msrmnt2d msrmnt)
        {
            m_MsrmntFigDataFrm = frm;
            m_Msrmnt = msrmnt;

            GetNodesData();
        }

        /// <summary>
        /// Fills Nodes with one row per vertex, reading the polyline's own token first and the
        /// instance figure data as a fallback.
        /// </summary>
        private void GetNodesData()
        {
            Nodes = new List<PolylineNode>();

            string adjIgnoringNames = Param(m_MsrmntFigDataFrm.m_DocCtrl.OperationId, m_MsrmntFigDataFrm.m_DocCtrl.Proj, m_MsrmntFigDataFrm.m_Pl);

            string figData = "";
            // With the sentinel key there is no token to read, so figData stays empty and the
            // instance fallback runs.
            if (adjIgnoringNames != NoParamInFigData)
                figData = ilLIB.ReadToken(adjIgnoringNames, m_MsrmntFigDataFrm.m_Pl.GetXPropStr("FigData"), ";");

            if (figData == "")
            {
                figData = Msrmnt2d.GetFigureData(m_MsrmntFigDataFrm.m_DocCtrl.OperationId, m_MsrmntFigDataFrm.m_DocCtrl.Proj, m_MsrmntFigDataFrm.m_Pl, true);
                m_DataFromInstance = !String.IsNullOrEmpty(figData);
            }

            double lastVal = 0.0;
            for (int i = 1; i <= m_MsrmntFigDataFrm.m_Pl.VertexList.Count; i++)
            {
                if (!m_DataFromInstance)
                {
                    double val;
                    if (String.IsNullOrEmpty(figData))
                    {
                        // When there are more vertices than values, the last value is repeated.
                        // For example, "2/3" with four vertices gives 2, 3, 3, 3; with no values
                        // at all, every node gets 0.0.
                        val = lastVal;
                    }
                    else
                    {
                        val = ilLIB.s2d(ilStandardLIB.StrUpToToken(ref figData, "/"));
                        lastVal = val;
                    }

                    Nodes.Add(new PolylineNode(i, val));
                }
                else
                { 
                    // With instance data, the whole string is parsed as one number and every node
                    // gets that same value.
                    Nodes.Add(new PolylineNode(i, ilLIB.s2d(figData)));
                }
            }
        }
        /// <summary>
        /// Writes the edited values to the polyline and, for instance data, moves the instance
        /// value into the other polylines of that instance.
        /// </summary>
        public bool SetNodesData()
        {
            /* Update measurements instance and rest polylines */

            // Construct figure data string
            //
            string figData = "";
            foreach (PolylineNode n in Nodes)
                figData += (figData == "" ? n.NodeVal.ToStr() : "/" + n.NodeVal.ToStr());

            string adjIgnoringNames = Param(m_MsrmntFigDataFrm.m_DocCtrl.OperationId, m_MsrmntFigDataFrm.m_DocCtrl.Proj, m_MsrmntFigDataFrm.m_Pl);
            if (adjIgnoringNames == NoParamInFigData)
                adjIgnoringNames = "Height";

            figData = adjIgnoringNames + "=" + figData;

            // Compares without regard to case and before the write, against the whole current
            // FigData text.
            bool hasChanges = String.Compare(figData, m_MsrmntFigDataFrm.m_Pl.GetXPropStr("FigData"), true) != 0;

            m_MsrmntFigDataFrm.m_Pl.SetXProp("FigData", figData);

            // Update instance measurement figure based on instance figure data changes
            //
            if (m_DataFromInstance)
            {
                // FigMINo names the measurement instance row; a missing or unparsable value gives
                // 0.
                int miNo = ilLIB.ToInt(m_MsrmntFigDataFrm.m_Pl.GetXPropStr("FigMINo"), 0);

                DataRow miRow = m_Msrmnt.MeasurementInstanceRow(miNo, false);

                figData = miRow["MIData"].ToString();
                // Takes the instance's value for this key and then removes the token from MIData,
                // so the value is now kept per polyline instead.
                double height = ilLIB.s2d(ilLIB.ReadToken(adjIgnoringNames, figData, ";"));
                figData = ilStandardLIB.RemoveToken(adjIgnoringNames, figData, ";");
                miRow["MIData"] = figData;

                vdEntities ents = m_Msrmnt.MSRMNTLayer.GetReferenceObjects();
                foreach (vdFigure fig in ents)
                {
                    figData = fig.GetXPropStr("FigMINo");
                    if (figData == "")
                        continue;

                    int miRowNo = ilLIB.ToInt(figData, 0);
                    if (miRowNo != miNo)
                        continue;

                    // Skips non-polylines, deleted figures and the polyline just edited, whose
                    // FigData already holds the user's values.
                    if (!(fig is vdPolyline pl) || fig.Deleted || pl == m_MsrmntFigDataFrm.m_Pl) // prevent same
                        continue;

                    figData = "";
                    // Repeats the instance value once per vertex. For example, a height of 2.5 on
                    // a three-vertex polyline gives "Height=2.5/2.5/2.5".
                    for (int i = 0; i < pl.VertexList.Count; i++)
                        figData += (figData == "" ? height.ToStr() : "/" + height.ToStr());

                    figData = adjIgnoringNames + "=" + figData;

                    pl.SetXProp("FigData", figData);
                }
            }

            // Reflects only whether the edited polyline's FigData changed, not the changes made to
            // the instance or its sibling polylines.
            return hasChanges;
        }
    }

    /// <summary>
    /// A grid row in which NodeNo is the read-only, non-focusable 1-based vertex number and NodeVal
    /// is the editable value.
    /// </summary>
    public class PolylineNode
    {
        public int NodeNo { get; set; }
        public double NodeVal { get; set; }

        // construction - destruction
        // ---------------------------
        public PolylineNode(int no, double val)
        {
            NodeNo = no;
            NodeVal = val;
        }
    }
}
