/*
 * Inherits DrngAction unchanged; its constructor only forwards the parameters.
 */
namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngDuplicateFigureAction : DrngAction
    {
        public DrngDuplicateFigureAction (DrngActionParams prms)
            : base (prms)
        {
        }
    }
}
