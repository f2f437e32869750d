/*
 * A member-less Msrmnt2dBaseAction subtype; parameters pass to the base.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
	public class Msrmnt2dMoveFigures : Msrmnt2dBaseAction
    {
        public Msrmnt2dMoveFigures (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
