/*
 * Same behaviour as ActionsList; the parent list is handed straight to the base constructor.
 */
namespace ObroRel.Actions.Actions.ActionsListAction
{
    public class SplitMsrmntFiguresActionsList : ActionsList
    {
        public SplitMsrmntFiguresActionsList (ActionsList parentActionsList)
            : base (parentActionsList)
        {
        }
    }
}
