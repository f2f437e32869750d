/*
 * Derives from MsrmntAction directly, not from Msrmnt2dBaseAction, and adds nothing.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dDuplicateFiguresAction : MsrmntAction
    {
        public Msrmnt2dDuplicateFiguresAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
