/*
 * Has no members of its own; undo and trimming work exactly as in the base ActionsList.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class DuplicateMsrmntActionsList : ActionsList
    {
        public DuplicateMsrmntActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
