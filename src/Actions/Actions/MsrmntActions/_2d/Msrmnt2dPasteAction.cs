/*
 * A Msrmnt2dBaseAction subtype without members; undo follows the MsrmntAction logic.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dPasteAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dPasteAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
