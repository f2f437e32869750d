/*
 * A MsrmntAction subtype with no members; its constructor only forwards the parameters.
 */
namespace ObroRel.Actions.Actions.MsrmntActions.Common
{
    public class MsrmntDeleteFiguresAction : MsrmntAction
    {
        public MsrmntDeleteFiguresAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
