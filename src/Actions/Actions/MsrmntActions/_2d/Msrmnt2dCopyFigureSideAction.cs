/*
 * A member-less Msrmnt2dBaseAction subtype whose constructor only forwards the parameters.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dCopyFigureSideAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dCopyFigureSideAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
