/*
 * Adds no behaviour; undo restores state exactly as MsrmntAction does.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dMoveFigureSideAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dMoveFigureSideAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
