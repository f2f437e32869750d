/*
 * Copies a whole measurement figure. The source is cloned into the document and placed in the
 * active layout on the source layer. DoCopy then moves the clone to the destination measurement
 * and leaves the source figure in place.
 */
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class CopyFigureAction : CopyAction
    {
        protected override System.Type FigActionType {get { return typeof(Msrmnt2dCopyFigureAction); }}
     
        public CopyFigureAction(ProjectDomain proj, FigureActionInfo figureActionInfo) : base(proj, figureActionInfo) { }

        public override bool Execute()
        {
            if (m_FigureActionInfo.SourceFig == null)
                return false;

            m_FigureActionInfo.Fig2Move = ((vdPrimary)m_FigureActionInfo.SourceFig).Clone(vdDoc) as vdFigure;
            ((vdPrimary)m_FigureActionInfo.Fig2Move).setDocumentDefaults();
            // This is assigned after setDocumentDefaults, so the clone ends up on the source layer
            // until DoCopy moves it.
            m_FigureActionInfo.Fig2Move.Layer = m_FigureActionInfo.SourceFig.Layer;
            vdDoc.ActiveLayOut.Entities.Add(m_FigureActionInfo.Fig2Move);
            DoCopy();
            return true;
        }
    }
}
