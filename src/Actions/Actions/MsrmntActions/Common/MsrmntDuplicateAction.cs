/*
 * Inherits MsrmntAction unchanged; the parameters go straight to the base constructor.
 */
namespace ObroRel.Actions.Actions.MsrmntActions.Common
{
    // used by QTO
    public class MsrmntDuplicateAction : MsrmntAction
    {
        public MsrmntDuplicateAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
