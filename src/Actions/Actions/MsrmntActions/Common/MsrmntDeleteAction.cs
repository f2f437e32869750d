/*
 * Adds nothing to MsrmntAction; undo works exactly as in the base class.
 */
namespace ObroRel.Actions.Actions.MsrmntActions.Common
{
    // used by QTO
    public class MsrmntDeleteAction : MsrmntAction
    {
        public MsrmntDeleteAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
