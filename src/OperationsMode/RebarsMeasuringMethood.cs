/*
 * Lists rebar measuring methods, with rmmNone at -1 so that rmmDrawingLine starts at 0 and
 * rmmMarkBars is 5.
 */
namespace ObroRel.OperationsMode
{
    public enum RebarsMeasuringMethood
    {
        rmmNone = -1
        , rmmDrawingLine
        , rmmSelectingFigure
        , rmmLibraryFigure
        , rmmSubStructuralElement
        , rmmAllocationLength
        , rmmMarkBars
    }
}
