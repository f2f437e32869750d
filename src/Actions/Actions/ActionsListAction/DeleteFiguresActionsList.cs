/*
 * An ActionsList subtype with no members; its constructor just forwards the parent list.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class DeleteFiguresActionsList : ActionsList
    {
        public DeleteFiguresActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
