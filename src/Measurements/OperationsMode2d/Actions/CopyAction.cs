/*
 * Shared copy step: finds the source measurement from the source figure's layer, then places
 * Fig2Move into a new or an existing destination measurement.
 */
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class CopyAction : FigureAction
    {
        public CopyAction(ProjectDomain proj, FigureActionInfo figureActionInfo) : base(proj, figureActionInfo) { }

        protected void DoCopy()
        {
            m_FigureActionInfo.SourceMsrmnt = m_FigureActionInfo.SourceFig.Layer.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;
            // Fig2Move must already be set by the subclass, because both paths move that figure.
            if (m_FigureActionInfo.DestinationMsrmntIsNew)
                ToNewMsrmnt();
            else
                ToExistingMsrmnt();
        }
    }
}
