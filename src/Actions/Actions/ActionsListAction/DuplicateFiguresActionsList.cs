/*
 * Behaves exactly like ActionsList; its constructor passes the parent list to the base.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class DuplicateFiguresActionsList : ActionsList
    {
        public DuplicateFiguresActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
