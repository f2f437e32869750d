/*
 * An nmtx main form opened with the assembly UI spec that also carries a selected parameter, which
 * it hands to the project's assembly UI controller after the project opens.
 */
using System;

using ObroRel.Project;

namespace ObroRel.InterfacesToApps
{
    // The measurements of an assembly of the nmtx host, with the assembly's parameter to focus on
    public class nmtxMeasurementsOfAssemblyFrm : nmtxExnMainFrm
    {
        private string m_SelectedParameter;

        public nmtxMeasurementsOfAssemblyFrm(Guid operationId,
                                             nmtx.nmtxFormParams formParams,
                                             nmtxPluginInterface.OnClosingForm closingForm,
                                             nmtxPluginDefinitions.WindowEventsCallback wdwEvents,
                                             string sheetsToOpen,
                                             string selectedParameter,
                                             string param) : base(operationId, formParams, closingForm, wdwEvents, sheetsToOpen, param, ProjectUISpec.uiNmtxAssembly)
        {
            m_SelectedParameter = selectedParameter;
        }

        /// <summary>
        /// The base opens the project first, so Proj and its controller exist when this runs. The
        /// controller must be an nmtxAssemblyProjectUIController, which ProjectBuildUI creates for
        /// uiNmtxAssembly; any other type makes the cast give null and the assignment throw.
        /// </summary>
        protected override void OnOpenProject4Nmtx(ProjectDomain proj)
        {
            base.OnOpenProject4Nmtx(proj);

            (Proj.UIController as nmtx.nmtxAssemblyProjectUIController).m_SelectedParameter = m_SelectedParameter;
        }
    }
}
