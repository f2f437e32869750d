using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using HostServices;
using ILVSLib;
using ILVSLib.docbox;
using nmtxPluginDefinitions;
using nmtxHost;
using nmtxPluginHost;
using mum;
using ObroRel.Project;
using ObroRel.XtraTab;
using ObroRel.InterfacesToApps.nmtx.PanelControls;
using ObroRel.Main;
using PdfPrintingNet;

namespace ObroRel.InterfacesToApps.nmtx
{
    /// <summary>
    /// Project UI controller to service Measurements to BOQ 1-pane (tree 'panel') UI
    /// Manages host of panels docked into project tab
    /// </summary>
    public class nmtxMsrmntsToBOQProjectUIController : nmtxProjectUIController
    {
        private nmtxMsrmntToBOQMsrmntsTreeCtrl m_tlMsrmnts = null;

        /// <summary>
        /// Callback function to get the boqs related to a list of measurements
        /// </summary>
		public CreateBOQsFromMeasurementsCallback m_GetMeasurementBOQs = null;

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
        public nmtxMsrmntsToBOQProjectUIController(Guid operationId, ProjectDomain proj, toXtraTab docsContainer, ProjectPanel projPanels)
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
            m_tlMsrmnts = new nmtxMsrmntToBOQMsrmntsTreeCtrl(this);

            DockPanel msrmntsPanel = ((ProjectPanelsLib.PanelExists(projPanels, ProjectPanel.dpMsrmnts)) ?
                AddPanel(ProjectPanel.dpMsrmnts.ToString(), null) : null);
            m_tlMsrmnts.Dock = DockStyle.Fill;
            msrmntsPanel?.Controls.Add(m_tlMsrmnts);
            DockPanel wpPanel = null;
            DockPanel docPanel = null;

            SetActivePanel(wpPanel != null ? wpPanel : msrmntsPanel != null ?
                msrmntsPanel : docPanel, true);
        }

        /// <summary>
        /// True if msrmtn is in WBS (Assembly) tree grid
        /// </summary>
        /// <param name="msrmntGID">Msrmnt GID</param>
        /// <returns>True iff msrmtn is in WBS (Assembly) tree grid</returns>
        public override bool MeasurementIsLocked(Guid msrmntGID)
        {
            return msrmntGID != Guid.Empty ? MeasurementAssignedToItems(msrmntGID) : false;
        }

        /// <summary>
        /// Update BOQ Item of selected measurements
        /// </summary>
        public void UpdateBOQItem()
        {
            Guid[] msrmntGIDs = m_tlMsrmnts.GetSelectedMeasurements();
            if (msrmntGIDs.Length > 0)
            {
                List<MeasurementData> msrmntsData = new List<MeasurementData>();
                for (int i = 0; i < msrmntGIDs.Length; i++)
                {
                    MeasurementData msrmData = new MeasurementData();
					
					Msrmnt2d wMsrmnt = MsrmntBase.LoadMeasurement(this.OperationId, this.Proj, msrmntGIDs[i], HostServices.MsrmntClassType.Measurement, null, null, null) as Msrmnt2d;
                    DataRow wMsrmntRow = wMsrmnt.TblMsrmnt.Rows[0];
                    msrmData.ProjCode = this.Proj.ProjCode;
                    msrmData.Operation = 2;
                    msrmData.Id = new Guid(wMsrmntRow["MSRMNTGID"].ToString());
                    msrmData.Description = wMsrmntRow["MSRMNTDescr"].ToString();
                    msrmData.Quantity = wMsrmntRow["MSRMNTValue"] != DBNull.Value ? Convert.ToDouble(wMsrmntRow["MSRMNTValue"].ToString()) : 0.0;
                    nmtxPluginOps.SetUnits(msrmData, wMsrmntRow["MSRMNTUnit"].ToString());
                    msrmData.Notes = wMsrmntRow["MSRMNTComments"] == DBNull.Value ? "" : wMsrmntRow["MSRMNTComments"].ToString();
                    msrmData.Category = wMsrmnt.MeasurementCategDescr;
                    for (int j = 0; j < 4; j++) msrmData.Qnts[j] = ilLIB.s2d(wMsrmntRow["MSRMNT" + (j == 0 ? "Count" : j == 1 ? "Length" : j == 2 ? "Area" : "Volume")].ToString());
                    (Proj.Services.ProjectsHostServices as nmtxPluginProjectsHostServices).SynchronizeMsrmntQuantity(msrmData, wMsrmntRow);
                    msrmntsData.Add(msrmData);
                }
                string[] boqNos = m_GetMeasurementBOQs(msrmntsData.ToArray());
                (Proj.Services.ProjectsHostServices as nmtxPluginProjectsHostServices).RelateMeasurementsToBOQItem(this.OperationId, this.Proj, msrmntGIDs, boqNos, false);
            }
        }
    }
}
