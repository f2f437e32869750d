/*
 * Defines figure action kinds as four base members numbered 0 to 3, plus alias names that reuse
 * those values, so MoveSideWall and MoveFigSide both equal fatMoveFigureSide (0) and compare equal
 * to it.
 */
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Professional.PrimaryObjects;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using ObroRel.Utilities;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public enum FigureActionType
    {
        fatMoveFigureSide
        , fatMoveFigure
        , fatCopyFigureSide
        , fatCopyFigure
        , MoveFigSide = fatMoveFigureSide
        , MoveFig = fatMoveFigure
        , CopyFigSide = fatCopyFigureSide
        , CopyFig = fatCopyFigure
        , MoveSideWall = fatMoveFigureSide
    }
}
