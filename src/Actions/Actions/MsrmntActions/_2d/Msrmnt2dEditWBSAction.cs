/*
 * Inherits Msrmnt2dEditAction unchanged; undo restores the recorded measurement state.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dEditWBSAction : Msrmnt2dEditAction
    {
        public Msrmnt2dEditWBSAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
