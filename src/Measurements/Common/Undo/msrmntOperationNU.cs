/*
 * Names measurement operation kinds, numbered by position from moNone as 0, since no member sets
 * its own value.
 */
namespace ObroRel.Measurements.Common.Undo
{
    public enum msrmntOperationNU
    {
        moNone
        , moAdd
        , moDelete
        , moContinue
        , moEdit
        , moModifyFigure
        , moMoveSide
        , moFigure
        , moCopySide
        , moCopyFigure
        , moSplitMsrmnt
    }
}
