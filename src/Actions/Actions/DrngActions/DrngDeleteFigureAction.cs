/*
 * Has no members of its own; undo restores saved layers as DrngAction does.
 */
namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngDeleteFigureAction : DrngAction
    {
        public DrngDeleteFigureAction (DrngActionParams prms)
            : base (prms)
        {
        }
    }
}
