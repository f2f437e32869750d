/*
 * Adds no members; undo restores the measurement state as MsrmntAction does.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dCopyFigureAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dCopyFigureAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
