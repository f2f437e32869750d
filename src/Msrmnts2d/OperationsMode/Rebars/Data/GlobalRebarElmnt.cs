using System;
using ILVSLib;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using HostServices;
using HostServices.Notifications;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Rebars;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Data
{
    // The rebar element being edited (in the rebar element control and on the sheet); an element without a measurement
    // (RebarElmnt.Enabled false) when none is
    public static class GlobalRebarElmnt
    {
        /// <summary>
        /// Starts as an element without a measurement, so Enabled is false and Save does nothing
        /// until one is loaded.
        /// </summary>
        private static RebarElmnt m_RebarElmnt = new RebarElmnt();

        public static RebarElmnt RebarElmnt { get { return m_RebarElmnt; } }

        // a new element of the rebar measurement, which becomes the one edited
        public static Guid New(Guid operationId, ProjectDomain proj, Guid msrmntId, vdDocument doc)
        {
            // Pending changes of the element edited so far are written before it is replaced.
            Save(false);
            MsrmntRebars msrmnt = MsrmntBase.LoadMeasurement(operationId, proj, msrmntId, MsrmntClassType.mctRebars, doc) as MsrmntRebars;
            if (msrmnt == null)
                ilLIB.ThrowExceptionSNH(string.Format("Rebar measurement not found ({0})", msrmntId));
            m_RebarElmnt = new RebarElmnt();
            return m_RebarElmnt.Add(msrmnt);
        }

        // the element reId of the measurement becomes the one edited (loaded again with reload, else kept when it is already)
        public static void Load(Guid operationId, ProjectDomain proj, Guid msrmntId, Guid reId, vdDocument doc, bool reload, bool saveExisting)
        {
            if (saveExisting)
                Save(false);
            // If either id is empty, no element is edited and the measurement is not loaded.
            if (msrmntId == Guid.Empty || reId == Guid.Empty)
            {
                m_RebarElmnt = new RebarElmnt();
                return;
            }
            // Without reload, the element already being edited is kept with its unsaved values.
            if (!reload && m_RebarElmnt.Enabled && m_RebarElmnt.MREId == reId)
                return;
            MsrmntBase msrmnt = MsrmntBase.LoadMeasurement(operationId, proj, msrmntId, MsrmntClassType.mctRebars, doc);
            m_RebarElmnt = new RebarElmnt(msrmnt, reId);
        }

        // saves the element when it was changed; with focusNode the rebars tree shows it
        public static void Save(bool focusNode)
        {
            if (!m_RebarElmnt.Enabled)
                return;
            m_RebarElmnt.Save(true, null);
            if (focusNode)
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.pncFocusNode, m_RebarElmnt.Proj.ProjGID,
                    new pncFocusNodeInfo() { FocusToNodeId = m_RebarElmnt.MREId }));
        }

        // a figure of a rebar element was changed on the sheet: the element follows it and is saved (an action of actionsList,
        // when no action is given)
        public static void UpdateFig_OnAfterModify(ProjectDomain proj, vdFigure fig, string propertyName, IAction action = null, ActionsList actionsList = null, bool saveMsrmnt = true)
        {
            if (fig == null || fig.Deleted)
                return;
            Guid reId = ilLIB.GetGuid(fig.GetXPropStr(RebarElmnt.xpropMREId));
            if (reId == Guid.Empty)
                return;
            // The figure belongs to another element, so the current one is saved before switching.
            // When the layer's measurement is not a rebar measurement, the current element stays
            // the edited one.
            if (!m_RebarElmnt.Enabled || m_RebarElmnt.MREId != reId)
            {
                Save(false);
                MsrmntBase msrmnt = fig.Layer.GetMeasurement(proj.OperationId, proj);
                if (!(msrmnt is MsrmntRebars))
                    return;
                m_RebarElmnt = new RebarElmnt(msrmnt, reId);
            }
            // A missing figure type reads as 0, which UpdateFigure handles as no type.
            m_RebarElmnt.UpdateFigure(fig, ilLIB.ToInt(fig.GetXPropStr(RebarElmnt.xpropMREFigType), 0));
            m_RebarElmnt.SetModified(true);
            // An action is made only when none is given, a list is given, and the measurement is
            // to be saved.
            if (action == null && actionsList != null && saveMsrmnt)
                action = ActionsList.CreateAction(typeof(MsrmntRebarsEditRebarElmntAction), new MsrmntActionParams() { Info = m_RebarElmnt.Msrmnt, ParentActionsList = actionsList });
            m_RebarElmnt.Save(saveMsrmnt, action);
        }
    }
}
