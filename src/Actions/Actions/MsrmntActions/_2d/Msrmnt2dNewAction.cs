/*
 * Adds nothing to Msrmnt2dBaseAction; its constructor forwards the parameters.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dNewAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dNewAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
