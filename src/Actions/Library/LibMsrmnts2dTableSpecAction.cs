/*
 * Shows the 2D measurements table spec form modally with prms as a string (null if it is not one)
 * and always returns true.
 */
using HostServices;

namespace ObroRel.Actions.Library
{
    public class LibMsrmnts2dTableSpecAction : LibraryAction
    {
		public LibMsrmnts2dTableSpecAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			using (Msrmnts2dTableSpecFrm f = new Msrmnts2dTableSpecFrm(prms as string))
			{
				f.ShowDialog();
			}

			return true;
		}

    }
}
