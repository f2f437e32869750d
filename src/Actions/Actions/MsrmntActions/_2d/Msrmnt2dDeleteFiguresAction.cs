/*
 * Declares Msrmnt2dDeleteFiguresActionNU, a Msrmnt2dBaseAction subtype that adds no behaviour.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dDeleteFiguresActionNU : Msrmnt2dBaseAction
    {
        public Msrmnt2dDeleteFiguresActionNU (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
