/*
 * Adds nothing to Msrmnt2dEditAction; the parameters are passed straight through.
 */
namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dEditFigureDataAction : Msrmnt2dEditAction
    {
        public Msrmnt2dEditFigureDataAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
