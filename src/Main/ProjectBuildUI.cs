/*
 * Picks the UI controller class and the dock panels it shows from the UI spec: the three nmtx
 * specs get their own controllers with a fixed set of panels, and every other spec gets the plain
 * controller with the panels listed by the main form's operations.
 */
using System;

using ObroRel.InterfacesToApps.nmtx;
using ObroRel.Project;
using ObroRel.XtraTab;

namespace ObroRel.Main
{
    /// <summary>
    /// Makes the UI controller of an opened project: its panels docked in the main form and its sheets' tabs
    /// </summary>
    public static class ProjectBuildUI
    {
        public static ProjectUIController Create(Guid operationId, ProjectDomain proj, toXtraTab docsContainer, ProjectUISpec uiSpec)
        {
            switch (uiSpec)
            {
                case ProjectUISpec.uiNmtxBoqItems:
                    return new nmtxProjectUIController(operationId, proj, docsContainer, ProjectPanel.dpMsrmnts | ProjectPanel.dpWBS);
                case ProjectUISpec.uiNmtxMsrmnts:
                    // This controller gets the measurements panel alone, without the WBS panel.
                    return new nmtxMsrmntsToBOQProjectUIController(operationId, proj, docsContainer, ProjectPanel.dpMsrmnts);
                case ProjectUISpec.uiNmtxAssembly:
                    return new nmtxAssemblyProjectUIController(operationId, proj, docsContainer, ProjectPanel.dpMsrmnts | ProjectPanel.dpWBS);
                default:
                    return new ProjectUIController(operationId, proj, docsContainer, MainFrmOperations.MainFrmOps.Panels);
            }
        }
    }
}
