/*
 * Behaves exactly like DrngAction: Redo stays empty and Undo restores layers.
 */
namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngRotateFiguresAction : DrngAction
    {
        public DrngRotateFiguresAction (DrngActionParams prms)
            : base (prms)
        {
        }
    }
}
