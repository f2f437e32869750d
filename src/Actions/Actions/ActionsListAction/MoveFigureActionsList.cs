/*
 * Inherits all behaviour from ActionsList; the constructor only passes the parent on.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class MoveFigureActionsList : ActionsList
    {
        public MoveFigureActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
