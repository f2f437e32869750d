using ObroRel.InterfacesToApps.nmtx.PanelControls;
using ObroRel.Project;
using ObroRel.XtraTab;
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.docbox;
using nmtxHost;
using nmtxPluginHost;

namespace ObroRel.InterfacesToApps.nmtx
{
    /// <summary>
    /// Project UI controller to service Assembly 2-pane UI
    /// </summary>
    public class nmtxAssemblyProjectUIController : nmtxProjectUIController
    {
        /// <summary>
        /// Selected parameter						
        /// </summary>
        public string m_SelectedParameter = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationId">Plugin operation id</param>
        /// <param name="proj">The project</param>
        /// <param name="docsContainer">Host XtraTab</param>
        /// <param name="projPanels">Project panels specification</param>
        public nmtxAssemblyProjectUIController(Guid operationId, ProjectDomain proj, toXtraTab docsContainer, ProjectPanel projPanels)
            : base(operationId, proj, docsContainer, projPanels)
        {
        }

        /// <summary>
        /// True if, here, Msmnts panel has a lock column
        /// </summary>
        public override bool EnableMeasurementsLock { get { return true; } }

        /// <summary>
        /// Adds all panels to project form
        /// </summary>
        protected override void CreatePanels(ProjectPanel projPanels)
        {
            DockPanel msrmntsPanel = ((ProjectPanelsLib.PanelExists(projPanels, ProjectPanel.dpMsrmnts)) ?
                AddPanel(ProjectPanel.dpMsrmnts.ToString(), null) : null);
            DockPanel wpPanel = ((projPanels & ProjectPanel.dpWBS) == ProjectPanel.dpWBS ?
                AddPanel(ProjectPanel.dpWBS.ToString(), msrmntsPanel) : null);
            DockPanel docPanel = null;
            msrmntsPanel?.Controls.Add(new nmtxMsrmntsTreeCtrl(this) { Dock = DockStyle.Fill });
            wpPanel?.Controls.Add(new nmtxAssemblyWBSTreeCtrl(this) { Dock = DockStyle.Fill });

            SetTabtexts();
            SetActivePanel(wpPanel != null ? wpPanel : msrmntsPanel != null ?
                msrmntsPanel : docPanel, true);
        }

        /// <summary>
        /// Sets panel names
        /// </summary>
        public void SetTabtexts()
        {
            WBS.Text = (Proj.Services.ProjectsHostServices as nmtxPluginProjectsHostServices).AssemblyName(OperationId);
            if (WBS.Text == "") WBS.Text = "Assembly";
        }

        /// <summary>
        /// True if not in WBS (Assembly)
        ///  tree grid
        /// </summary>
        /// <param name="msrmntGID">Msrmnt GID</param>
        /// <returns>True iff msrmnt is not in WBS (Assembly)
        ///  tree grid</returns>
        public override bool MeasurementIsLocked(Guid msrmntGID)
        {
            bool res = false;
            if (msrmntGID != Guid.Empty)
                res = MeasurementAssignedToItems(msrmntGID) && tlWBS.FindNodeByFieldValue("MSRMNTGID", msrmntGID) == null;
            return res;
        }
    }
}
