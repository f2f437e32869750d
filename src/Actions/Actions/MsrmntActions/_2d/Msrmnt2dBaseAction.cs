/*
 * Base of most 2D measurement actions; adds nothing to MsrmntAction.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dBaseAction : MsrmntAction
    {
        public Msrmnt2dBaseAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
