/*
 * A Msrmnt2dBaseAction subtype without members; its parameters go to the base.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dContinueAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dContinueAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
