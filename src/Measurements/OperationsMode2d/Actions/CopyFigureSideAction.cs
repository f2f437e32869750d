/*
 * Copies one side of a rectangle or polyline. The source is turned into a polyline if needed and
 * split into pieces around the picked point. Only the piece holding the picked segment is added to
 * the layout and handed to DoCopy.
 */
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class CopyFigureSideAction : CopyAction
    {
        protected override System.Type FigActionType {get { return typeof(Msrmnt2dCopyFigureSideAction); }}
     

        public CopyFigureSideAction(ProjectDomain proj, FigureActionInfo figureActionInfo) 
        : base(proj, figureActionInfo) { }

        public override bool Execute()
        {
            bool wasRect = m_FigureActionInfo.SourceFig is vdRect;
            if (!SourceFigToPolyline(false))
                return false;
            int destIdx = -1;
            System.Collections.Generic.List<vdPolyline> figs = SplitPolyline(ref destIdx);
            // destIdx stays -1 when no segment contains the point closest to the pick.
            if (figs == null || destIdx < 0)
                return false;
            vdDoc.ActiveLayOut.Entities.Add(figs[destIdx]);
            m_FigureActionInfo.Fig2Move = figs[destIdx];
            DoCopy();
            if (wasRect)
            {
                // SourceFig now refers to the polyline that SourceFigToPolyline added for the
                // rectangle, so this removes that temporary polyline and leaves the rectangle
                // itself.
                m_FigureActionInfo.SourceFig.Delete();
                vdDoc.ClearEraseItems();
            }
            return true;
        }
    }
}
