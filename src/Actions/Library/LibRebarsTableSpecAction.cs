/*
 * Shows the rebars table spec form modally with prms as a string (null if it is not one) and
 * always returns true.
 */
using HostServices;

namespace ObroRel.Actions.Library
{
    public class LibRebarsTableSpecAction : LibraryAction
    {
		public LibRebarsTableSpecAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			using (RebarsTableSpecFrm f = new RebarsTableSpecFrm(prms as string))
			{
				f.ShowDialog();
			}

			return true;
		}

    }
}
