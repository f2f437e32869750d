/*
 * Carries the details of one 2D measurement for an action, adding nothing to the base class.
 */
using ObroRel.Project.PanelControls.Actions;
using ObroRel.Utilities;
using mum;

namespace ObroRel.Project.PanelControls.Msrmnts2d.Actions
{
    public class Msrmnt2dActionInfo : MsrmntActionInfo
    {
        public Msrmnt2dActionInfo()
        {

        }
    }
}
