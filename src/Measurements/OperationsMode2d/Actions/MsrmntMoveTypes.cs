/*
 * FigureActionInfo carries the state of one figure move between the caller, MoveAction.DoMove and
 * the subclasses, which fill in the source measurement, its action and the figure actually moved.
 * MoveFigureAction moves the source figure as it is. MoveFigureSideAction first turns the source
 * into a polyline and splits it, then adds every piece to the drawing and moves only the chosen
 * piece. Both run DoMove from Execute and differ only in SetFig2Move and the action type they
 * report.
 */
using System;
using System.Collections.Generic;

using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Main;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions._2d;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class FigureActionInfo
    {
        #region ---------------------------------------------------  Properties

        public DocCtrl DocCtrl { get; set; }

        public FigureActionType ActionType { get; set; }

        /// <summary>
        /// SourceFig is the figure that was picked and Fig2Move is what actually moves. Fig2Move
        /// equals SourceFig for a whole-figure move and is a split piece for a side move.
        /// UpdateSourceMsrmnt deletes SourceFig only when the two differ.
        /// </summary>
        public vdFigure SourceFig { get; set; }
        public vdFigure Fig2Move { get; set; }

        public gPoint Pt { get; set; }

        /// <summary>
        /// Set by DoMove, not by the caller: the measurement that owns SourceFig and the modify
        /// action created on it.
        /// </summary>
        public Msrmnt2d SourceMsrmnt { get; set; }
        public IAction SourceMsrmntAction { get; set; }

        /// <summary>
        /// MSRMNTGID (önmagától való elhatárolására szolgálhat)
        /// </summary>
        public Guid DestinationMsrmntId { get; set; }

        /// <summary>
        /// Tagja (vagy nem) az aktuális 2d-nek
        /// </summary>
        public bool DestinationMsrmntIsNew { get; set; }

        public bool DestinationMsrmntCompatibleWithSource { get; set; }

        public Msrmnt2d DestinationMsrmnt { get; set; }
        public IAction DestinationMsrmntAction { get; set; }

        /// <summary>
        /// Új mérés esetén ez kell
        /// </summary>
        public Guid SheetId { get; set; }

        public ActionsList Actions { get; set; }

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Constructors

        public FigureActionInfo()
        {
        }

        #endregion ------------------------------------------------  Constructors
    }

    public class MoveFigureAction : MoveAction
    {
        #region ---------------------------------------------------  Overriden properties

        /// <summary>
        /// Reports the whole-figure modify action type; DoMove itself picks the action type from
        /// ActionType.
        /// </summary>
        protected override Type FigActionType { get { return typeof(Msrmnt2dMoveFigureAction); } }

        #endregion ------------------------------------------------  Overriden properties


        #region ---------------------------------------------------  Constructors

        public MoveFigureAction(ProjectDomain proj, FigureActionInfo figureActionInfo)
            : base(proj, figureActionInfo)
        {
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        /// <summary>
        /// Returns true once DoMove has run, including when SetFig2Move stopped it early.
        /// </summary>
        public override bool Execute()
        {
            DoMove();

            return true;
        }

        #endregion ------------------------------------------------  Public methods


        #region ---------------------------------------------------  Overriden methods

        protected override bool SetFig2Move()
        {
            // The source figure is moved as it is, so a null SourceFig is the only case that stops
            // the move.
            m_FigureActionInfo.Fig2Move = m_FigureActionInfo.SourceFig;
            if (m_FigureActionInfo.Fig2Move == null) return false;

            return true;
        }

        #endregion ------------------------------------------------  Overriden methods
    }

    public class MoveFigureSideAction : MoveAction
    {
        #region ---------------------------------------------------  Overriden properties

        protected override Type FigActionType { get { return typeof(Msrmnt2dMoveFigureSideAction); } }

        #endregion ------------------------------------------------  Overriden properties


        #region ---------------------------------------------------  Constructors

        public MoveFigureSideAction(ProjectDomain proj, FigureActionInfo figureActionInfo)
            : base(proj, figureActionInfo)
        {
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        public override bool Execute()
        {
            // If SourceFigToPolyline(true) fails, Execute returns false and DoMove never runs, so
            // no action is created.
            if (!SourceFigToPolyline(true)) return false;
            DoMove();

            return true;
        }

        #endregion ------------------------------------------------  Public methods


        #region ---------------------------------------------------  Overriden methods

        protected override bool SetFig2Move()
        {
            int objPos = -1;
            // SplitPolyline returns the pieces and sets objPos to the index of the piece to move.
            // A null list, or an index still at -1, aborts before anything is added.
            List<vdPolyline> newPolylines = SplitPolyline(ref objPos);
            if (newPolylines == null || objPos < 0) return false;

            // Felvétel a rajzra
            for (int i = 0; i < newPolylines.Count; i++)
                if (newPolylines[i] != null)
                    AlcMultiline.AddFigure(m_Proj, vdDoc, newPolylines[i]);

            // Mozgatni kívánt szálkeret
            m_FigureActionInfo.Fig2Move = newPolylines[objPos];

            // By now every non-null piece is on the drawing; with three pieces and objPos 1, the
            // middle one is Fig2Move.
            return true;
        }

        #endregion ------------------------------------------------  Overriden methods
    }
}
