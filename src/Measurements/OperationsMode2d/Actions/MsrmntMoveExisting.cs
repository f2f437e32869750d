/*
 * MoveAction holds the shared sequence for moving a 2D figure. DoMove resolves the source
 * measurement from the source figure's layer and creates the matching modify action in the
 * document's action list. It then lets a subclass choose the figure to move through SetFig2Move
 * and sends that figure to a new or existing destination measurement. Finally it cleans up the
 * source measurement.
 */
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

using VectorDraw.Geometry;

using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using ILVSLib;
using ObroRel.Measurements.Common;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class MoveAction : FigureAction
    {
        #region ---------------------------------------------------  Constructors

        public MoveAction(ProjectDomain proj, FigureActionInfo figureActionInfo)
            : base(proj, figureActionInfo)
        {
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Overriden methods

        /// <summary>
        /// Returning false here makes DoMove stop right after it creates the source action, so a
        /// subclass must override this to move anything.
        /// </summary>
        protected virtual bool SetFig2Move()
        {
            return false;
        }

        protected void DoMove()
        {
            // SourceMsrmnt is filled here from SourceFig's layer, so SourceFig must already be set
            // when DoMove runs.
            m_FigureActionInfo.SourceMsrmnt = m_FigureActionInfo.SourceFig.Layer.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;



            // 1. Forrás mérésen m:dosító művelet
            m_FigureActionInfo.SourceMsrmntAction =
                ActionsList.CreateAction(
                    m_FigureActionInfo.ActionType == FigureActionType.MoveSideWall ?
                        typeof(Msrmnt2dMoveFigureSideAction) :
                        typeof(Msrmnt2dMoveFigureAction),
                    new MsrmntActionParams()
                    {
                        ParentActionsList = m_FigureActionInfo.DocCtrl.ActionsList,
                        Info = m_FigureActionInfo.SourceMsrmnt
                    }
                    );

            // 2. Forrás figura mozgatása a célra
            if (!SetFig2Move()) return;

            // DestinationMsrmntIsNew picks the route: ToNewMsrmnt when true, ToExistingMsrmnt
            // otherwise; the source cleanup runs afterwards in both cases.
            if (m_FigureActionInfo.DestinationMsrmntIsNew) ToNewMsrmnt();
            else ToExistingMsrmnt();

            UpdateSourceMsrmnt();
        }

        #endregion ------------------------------------------------  Overriden methods


        #region ---------------------------------------------------  Private methods

        /// <summary>
        /// A figura mozgatását követő karbantartás a forrás mérésre
        /// </summary>
        private void UpdateSourceMsrmnt()
        {
            // Delete source figure only if it does not equals with the movable one (it's because it is single figure with closed)
            if (m_FigureActionInfo.Fig2Move != m_FigureActionInfo.SourceFig) AlcMultiline.DeleteFig(m_FigureActionInfo.SourceFig);

            // When no referenced objects remain on the source layer after the move, the whole
            // source measurement is deleted; otherwise it is recalculated with Calc2d.
            if (m_FigureActionInfo.SourceMsrmnt.MSRMNTLayer.GetReferenceObjects().Count == 0)
                m_FigureActionInfo.SourceMsrmnt.Delete(false, null);
            else
            {
                // Átmeneti megoldás, mert pl. MjrMnr mérésnél a hieraritkus fájfa felépítése változik, ha törlünk egy hossz figurát!
                Msrmnt2d.Calc2d(m_FigureActionInfo.SourceMsrmnt, false, false, false, false, null);
            }
        }

        #endregion ------------------------------------------------  Private methods
    }
}
