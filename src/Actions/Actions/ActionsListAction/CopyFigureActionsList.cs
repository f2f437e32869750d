/*
 * Adds nothing to ActionsList; only its own type sets it apart.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class CopyFigureActionsList : ActionsList
    {
        public CopyFigureActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
