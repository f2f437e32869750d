/*
 * Intermediate base for the 2D edit actions; it adds no members itself.
 */
using ObroRel.Msrmnts2d.Common;

namespace ObroRel.Actions.Actions.MsrmntActions._2d
{
    public class Msrmnt2dEditAction : Msrmnt2dBaseAction
    {
        public Msrmnt2dEditAction (MsrmntActionParams prms)
            : base (prms)
        {
        }
    }
}
