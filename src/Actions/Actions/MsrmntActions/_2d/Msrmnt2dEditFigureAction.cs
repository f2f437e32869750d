/*
 * A Msrmnt2dEditAction subtype with no members; undo works as in MsrmntAction.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dEditFigureAction : Msrmnt2dEditAction
    {
        public Msrmnt2dEditFigureAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
