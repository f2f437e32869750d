/*
 * A member-less DrngAction subtype; parameters pass straight to the base constructor.
 */
namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngMoveFiguresAction : DrngAction
    {
        public DrngMoveFiguresAction (DrngActionParams prms)
            : base (prms)
        {
        }
    }
}
