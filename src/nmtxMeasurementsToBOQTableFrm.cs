/*
 * This form specializes nmtxExnMainFrm for turning measurements into estimate items. The
 * constructor keeps a callback and passes the measurement UI spec to the base form. When a project
 * opens, the callback is handed to the project's nmtxMsrmntsToBOQProjectUIController. Both toolbar
 * buttons call that controller's UpdateBOQItem, and one of them then closes the form. If the base
 * form agrees to close the project, a ProjectClosing notification is broadcast.
 */
using System;
using System.Windows.Forms;

// Refer to Developer Express Components
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

using nmtxPluginDefinitions;
using ILVSLib;
using ObroRel.InterfacesToApps;
using HostServices;
using HostServices.Notifications;
using ObroRel.Project;
using nmtx = ObroRel.InterfacesToApps.nmtx;
using nmtxPluginInterface = ObroRel.InterfacesToApps.nmtxPluginInterface;

namespace ObroRel
{
    public partial class nmtxMeasurementsToBOQTableFrm : nmtxExnMainFrm
    {
        bool m_IsAssign;

        /// <summary>
        /// Held until OnOpenProject4Nmtx hands it to the project's UI controller.
        /// </summary>
        private nmtxPluginDefinitions.CreateBOQsFromMeasurementsCallback m_GetMeasurementBOQs = null;

        public nmtxMeasurementsToBOQTableFrm()
        {
            InitializeComponent();
        }

        public nmtxMeasurementsToBOQTableFrm(Guid operationId, nmtx.nmtxFormParams formParams, nmtxPluginDefinitions.CreateBOQsFromMeasurementsCallback getMeasurementBOQs, nmtxPluginInterface.OnClosingForm closingForm, nmtxPluginDefinitions.WindowEventsCallback wdwEvents, bool isAssign, string sheetToOpen, string param):
            base (operationId, formParams, closingForm, wdwEvents, sheetToOpen, param, ProjectUISpec.uiNmtxMsrmnts)
        {
            InitializeComponent();
            m_GetMeasurementBOQs = getMeasurementBOQs;
            m_IsAssign = isAssign;
            // This changes a shared application flag, so it affects all code that reads
            // ilLIB.AppFlags, not just this form.
            ilLIB.AppFlags.EnableWPs = false;
        }

        /// <summary>
        /// The base call runs first so Proj is set. Proj.UIController must be an
        /// nmtxMsrmntsToBOQProjectUIController, or the cast yields null and the assignment throws.
        /// </summary>
        protected override void OnOpenProject4Nmtx(ProjectDomain proj)
        {
            base.OnOpenProject4Nmtx(proj);

            (Proj.UIController as nmtx.nmtxMsrmntsToBOQProjectUIController).m_GetMeasurementBOQs = m_GetMeasurementBOQs;
        }

        protected override void SetButtons4Nmtx()
        {
            base.SetButtons4Nmtx();

            // Guards against calls made before InitializeComponent has created the buttons.
            if (bbiAddBOQItemAndClose == null)
                return;

            // The buttons are enabled only outside drawing mode; in drawing mode this method
            // leaves their state as it is.
            if (!IsDrawingNmtx)
            {
                bbiAddBOQItemAndClose.Enabled = true;
                bbiAddBOQItemAndContinue.Enabled = true;
            }
        }

        private void bbiAddBOQItemAndClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            (Proj.UIController as nmtx.nmtxMsrmntsToBOQProjectUIController).UpdateBOQItem();

            // On a modal form, setting DialogResult ends ShowDialog with OK. A modeless form has
            // to be closed explicitly.
            if (Modal)
                DialogResult = DialogResult.OK;
            else
                Close();
        }

        /// <summary>
        /// Same update as the close button, but the form stays open so more items can be added.
        /// </summary>
        private void bbiAddBOQItemAndContinue_ItemClick(object sender, ItemClickEventArgs e)
        {
            (Proj.UIController as nmtx.nmtxMsrmntsToBOQProjectUIController).UpdateBOQItem();
        }

        protected override bool OnProjectClosing4Nmts()
        {
            bool val = base.OnProjectClosing4Nmts();

            // The notification is sent only when the base form allows closing, and it carries the
            // project's GID.
            if (val)
                NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.ProjectClosing, Proj.ProjGID, null));

            return val;
        }
    }
}
