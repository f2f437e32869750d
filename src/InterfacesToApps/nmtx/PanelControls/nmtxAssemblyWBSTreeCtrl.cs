/*
 * Shows the assembly tree, a variant of the WBS tree control, with its own row icons, blank unit
 * cells on measurement rows and focus that survives a reload. SetupImages loads two images and
 * keeps their indices, which SetNodeImage then hands out by row type. SetupTree hooks the
 * cell-drawing handler only once. UpdateTree notes the focused node, lets the base reload the tree
 * and then refocuses the same row. If nothing was focused, it focuses the parameter that the
 * assembly project controller holds in m_SelectedParameter, then clears it. UpdateTree depends on
 * the controller being an nmtxAssemblyProjectUIController.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ObroRel.Main;
using ObroRel.Project;
using mum;
using mum.Properties;
using nmtxHost;
using nmtxPluginHost;
using RsrcMngr;

namespace ObroRel.InterfacesToApps.nmtx.PanelControls
{
    /// <summary>
    /// Work package items grid.Displays param nmtxAssembly tree
    /// </summary>
    public class nmtxAssemblyWBSTreeCtrl : nmtxWBSTreeCtrl
    {
        /// <summary>
        /// Set once the CustomDrawNodeCell handler is attached, so calling SetupTree again does not
        /// attach it twice and blank cells twice.
        /// </summary>
        private bool m_EventRegistered = false;
        /// <summary>
        /// Image list indices of the two loaded images; they stay -1 until SetupImages runs, and
        /// IndexOfKey also gives -1 if a key was not loaded.
        /// </summary>
        private int m_nmtxAssParameter = -1;
        private int m_nmtxAssPackage = -1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public nmtxAssemblyWBSTreeCtrl()
        {
            // Unlike the controller constructor, this one skips AddButtons and PrepareControls, so
            // the control has no toolbar buttons and no prepared bar manager.
            InitializeComponent();
        }

        /// <summary>
        /// Preferred constructor
        /// </summary>
        /// <param name="projUIController">Project's user interface controller</param>
        public nmtxAssemblyWBSTreeCtrl(ProjectUIController projUIController)
            : base(projUIController)
        {
            InitializeComponent();
            // Buttons are added before PrepareControls so that the bar manager already holds them
            // when it is prepared.
            AddButtons();
            base.PrepareControls(bmMain, null, "nmtxExnMainFrm", false);
        }

        /// <summary>
        /// Add changed operation images
        /// </summary>
        protected override void SetupImages()
        {
            base.SetupImages();
            ImageList il = bmMain.Images as ImageList;
            // Both images are loaded into the bar manager's shared list, so the indices read below
            // point into the same list the tree uses for node icons.
            RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(il, "nmtxTakeoff_16;nmtxPackage_16");
            this.m_nmtxAssParameter = il.Images.IndexOfKey("nmtxTakeoff_16");
            this.m_nmtxAssPackage = il.Images.IndexOfKey("nmtxPackage_16");
        }

        /// <summary>
        /// Row icon specification
        /// </summary>
        /// <param name="e">Event specification</param>
        protected override void SetNodeImage(GetSelectImageEventArgs e)
        {
            // The else branches belong to the inner if, so a null node gets no icon change. A
            // measurement row whose type is outside 1 to 4 keeps whatever index it already had.
            if (e.Node != null)
                if (e.Node[tlcObjType].ToString().IsMeasurementRow())
                {
                    int msrmntType = ilLIB.ToInt(e.Node[tlcMSRMNTType], 0);
                    if (msrmntType >= 1 && msrmntType <= 4) e.NodeImageIndex = m_MeasurementImageId;
                }
                else if(e.Node[tlcObjType].ToString().IsWIRow())
                    e.NodeImageIndex = m_nmtxAssParameter;
                else
                    e.NodeImageIndex = m_nmtxAssPackage;
        }

        /// <summary>
        /// Sets up the tree
        /// </summary>
        protected override void SetupTree()
        {
            base.SetupTree();
            if (!m_EventRegistered)
            {
                tlMain.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(tlWPs_CustomDrawNodeCell);
                m_EventRegistered = true;
            }
        }

        /// <summary>
        /// Blank txt of measurent value cells
        /// </summary>
        /// <param name="sender">Parameter ignored</param>
        /// <param name="e">Cell drawn event specification</param>
        private void tlWPs_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Only the displayed text is blanked, and only in the unit column of measurement rows;
            // the bound value stays unchanged.
            if (e.Node.GetValue(tlcObjType).ToString().IsMeasurementRow() && e.Column == tlcWPUnit)
                e.CellText = "";
        }

        /// <summary>
        /// Update grids
        /// </summary>
        protected override void UpdateTree(bool focusToTop)
        {
            // m_Loading works as a re-entrancy counter, so an update started while another is
            // running does nothing.
            if (m_Loading > 0) return;
            try
            {
                m_Loading++;
                bool focusedIsMsrmnt = false;
                Object focusedNodeId = null;
                Object focusedNodeParentId = null;
                if (tlMain.FocusedNode != null)
                {
                    // Measurement rows are matched here by their exact type code, and their focus
                    // is kept as parent id plus measurement GID. Other rows keep focus by their
                    // WPCode.
                    focusedIsMsrmnt = (tlMain.FocusedNode[tlcObjType]).ToString() == "00MM";
                    if (focusedIsMsrmnt)
                    {
                        focusedNodeParentId = tlMain.FocusedNode[tlMain.ParentFieldName];
                        focusedNodeId = tlMain.FocusedNode[tlcMSRMNTGID];
                    }
                    else focusedNodeId = tlMain.FocusedNode[tlcWPCode];
                }
                // The base reload rebuilds the nodes, so any node reference held from before would
                // be stale; only field values are kept across it.
                base.UpdateTree(focusToTop);
                if (focusedNodeId != null)
                {
                    if (!focusedIsMsrmnt)
                        tlMain.SetFocusedNode(tlMain.FindNodeByFieldValue("WPCode", focusedNodeId));
                    else
                    {
                        // A measurement node is found again by scanning the children of its former
                        // parent, comparing the GIDs as strings. If the parent is gone, focus is
                        // not restored.
                        TreeListNode parentNode = tlMain.FindNodeByKeyID(focusedNodeParentId);
                        if (parentNode != null)
                        {
                            foreach (TreeListNode node in parentNode.Nodes)
                                if (node[tlcMSRMNTGID].ToString() == focusedNodeId.ToString())
                                {
                                    tlMain.SetFocusedNode(node);
                                    break;
                                }
                        }
                    }
                }
                else if ((Proj.UIController as nmtxAssemblyProjectUIController).m_SelectedParameter != "")
                {
                    // This runs only when no node was focused before the update. It focuses the
                    // row whose WPCode equals the controller's selected parameter, then clears
                    // that value so the next update will not apply it again.
                    tlMain.SetFocusedNode(tlMain.FindNodeByFieldValue
                        ("WPCode", (Proj.UIController as nmtxAssemblyProjectUIController).m_SelectedParameter));
                    (Proj.UIController as nmtxAssemblyProjectUIController).m_SelectedParameter = "";
                    if(tlMain.FocusedNode != null)
					{
						// If the focused row is a work item with no children, NewMeasurement is
						// posted with BeginInvoke. It therefore runs after this update finishes
						// and m_Loading is back to zero.
						if (tlMain.FocusedNode[tlcObjType].ToString().IsWIRow() && tlMain.FocusedNode.Nodes.Count == 0)
							this.BeginInvoke(new MethodInvoker(NewMeasurement));
					}
                }
                // Measurement visibility is reapplied after every reload, while still inside the
                // loading guard.
                SetMsrmntVisibility(null, true);
            }
            finally
            {
                // The decrement is in finally so that an exception during the reload cannot leave
                // m_Loading above zero, which would block all later updates.
                m_Loading--;
            }
            (Proj.UIController as nmtxAssemblyProjectUIController).SetTabtexts();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // nmtxAssemblyWBSTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "nmtxAssemblyWBSTreeCtrl";
            this.Size = new System.Drawing.Size(286, 373);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
