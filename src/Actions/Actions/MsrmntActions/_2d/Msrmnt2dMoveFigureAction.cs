/*
 * A Msrmnt2dBaseAction subtype with no members; its constructor only forwards the parameters.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
	public class Msrmnt2dMoveFigureAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dMoveFigureAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
