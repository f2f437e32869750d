using ObroRel.InterfacesToApps.nmtx.PanelControls;
using ObroRel.Project;
using ObroRel.XtraTab;
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.docbox;
using nmtxPluginDefinitions;
using nmtxHost;
using System.Data;
using nmtxPluginHost;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Main;

namespace ObroRel.InterfacesToApps.nmtx
{
    /// <summary>
    /// Project UI controller to service measurements 1-pane (tree 'panel') UI
    /// Manages host of panels docked into project tab
    /// </summary>
    public class nmtxProjectUIController : ProjectUIController
    {
        private DataTable m_WPMeasurements = null;

        /// <summary>
        /// Form help data
        /// </summary>
		public nmtxFormParams m_FormParams = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationId">Plugin operation id</param>
        /// <param name="proj">The project</param>
        /// <param name="docsContainer">Host XtraTab</param>
        /// <param name="projPanels">Project panels specification</param>
        public nmtxProjectUIController(Guid operationId, ProjectDomain proj, toXtraTab docsContainer, ProjectPanel projPanels)
            : base(operationId, proj, docsContainer, projPanels)
        {
        }

        /// <summary>
        /// WBS panel
        /// </summary>
        protected DockPanel WBS { get { return m_dmProj.Panels[ProjectPanel.dpWBS.ToString()]; } }

        /// <summary>
        /// Assembly tree panel tree list control
        /// </summary>
        protected TreeList tlWBS
        {
            get
            {
                return (GetPanelControl(ProjectPanel.dpWBS) as MainTreeCtrl).TreeList;
            }
        }

        /// <summary>
        /// Measurements tree panel tree list control
        /// </summary>
        protected TreeList tlMsrmnts
        {
            get
            {
                return (m_dmProj.Panels[ProjectPanel.dpMsrmnts.ToString()].Controls[0].Controls[0] as TreeList);
            }
        }

        /// <summary>
        /// True if Msmnts panel has a lock column
        /// </summary>
        public virtual bool EnableMeasurementsLock { get { return false; } }

        /// <summary>
        /// Adds all panels to project form
        /// </summary>
        protected override void CreatePanels(ProjectPanel projPanels)
        {
            DockPanel msrmntsPanel = ((ProjectPanelsLib.PanelExists(projPanels, ProjectPanel.dpMsrmnts)) ?
                AddPanel(ProjectPanel.dpMsrmnts.ToString(), null) : null);
            DockPanel wpPanel = ((ProjectPanelsLib.PanelExists(projPanels, ProjectPanel.dpWBS)) ?
                AddPanel(ProjectPanel.dpWBS.ToString(), msrmntsPanel) : null);
            DockPanel docPanel = null;
            // the nmtx controls in the panels (SetActivePanel makes the standard ones for an empty panel only)
            msrmntsPanel?.Controls.Add(new nmtxMsrmntsTreeCtrl(this) { Dock = DockStyle.Fill });
            wpPanel?.Controls.Add(new nmtxWBSTreeCtrl(this) { Dock = DockStyle.Fill });
            SetActivePanel(wpPanel != null ? wpPanel : msrmntsPanel != null ?
                msrmntsPanel : docPanel, true);
        }

        /// <summary>
        /// Sets texts of tabs to txt in form params
        /// containing the codes and names of related
        /// workpacks
        /// </summary>
        private void SetPagesText()
        {
            if (m_FormParams != null && m_FormParams.WPsViewName != "")
                WBS.Text = m_FormParams.WPsViewName;
        }

        /// <summary>
        /// Refreshes panel(s)
        /// </summary>
		protected override void RefreshLocked(bool updateDocs)
        {
			m_WPMeasurements = null;
			tlMsrmnts.Refresh();
			base.RefreshLocked(true);
        }

        /// <summary>
        /// Unit alias for the quantities of measurements selected
        /// for positions
        /// </summary>
        public string m_UnitAlias { get; set; }

        /// <summary>
        /// WP measurements table
        /// </summary>
        private DataTable WPMeasurements
        {
            get
            {
                if (m_WPMeasurements == null) m_WPMeasurements = Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("temp",
                    String.Format("Select MSRMNTGID From alcPMMeasurementWPs Where ProjGID = '{0}'", Proj.ProjGID.ToString()));
                return m_WPMeasurements;
            }
        }

        /// <summary>
        /// True if msrmnt is locked on Assembly
        /// </summary>
        /// <param name="msrmntGID">Msmnt GID</param>
        /// <returns>True if msrmnt is locked on Assembly</returns>
        public bool MeasurementAssignedToItems(Guid msrmntGID)
        {
            return WPMeasurements.Select(String.Format("MSRMNTGID = '{0}'", msrmntGID)).Length > 0;
        }

        /// <summary>
        /// Focuse to preselected items
        /// </summary>
        public void FocuseSelecteditems()
        {
            if (m_FormParams != null && m_FormParams.SelectedItems != null &&
                m_FormParams.SelectedItems.Length > 0)
            {
                if (this.WBS != null) // i.e. if WBS panel was created
                {
                    DataRow[] rws = Proj.WBSMeasurementsTree.Select(String.Format("Id = {0}", m_FormParams.SelectedItems[0].ToString()));
                    if (rws.Length == 1)
                    {
                        TreeListNode node = tlWBS.FindNodeByKeyID(rws[0]["WPGID"]);
                        if (node != null)
                        {
                            tlWBS.SetFocusedNode(node);
                            (GetPanelControl(ProjectPanel.dpWBS) as WBSTreeCtrl).OpenNodeSheets(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Thorws exception if drawing resources are close to exhaustion
        /// </summary>
        protected override void CheckResources()
        {
            if (ilStandardLIB.GetResourcesHandles() > 8000)
                ilLIB.ThrowException("Drawing resources have been exhausted. Close and re-open current form");
        }
    }
}
