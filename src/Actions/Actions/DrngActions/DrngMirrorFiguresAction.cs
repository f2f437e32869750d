/*
 * Same layer-restoring undo as DrngAction; adds no members of its own.
 */
namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngMirrorFiguresAction : DrngAction
    {
        public DrngMirrorFiguresAction (DrngActionParams prms)
            : base (prms)
        {
        }
    }
}
