/*
 * A member-less ActionsList subtype whose constructor forwards the parent list unchanged.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class PasteMsrmntsActionsList : ActionsList
    {
        public PasteMsrmntsActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
