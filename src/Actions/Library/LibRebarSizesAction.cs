/*
 * Edits the library rebar sizes in a modal form: it loads the data, saves on OK, and releases
 * locks and broadcasts a library refresh whichever way the dialog closes.
 */
using System.Windows.Forms;

using ILStandardLIB;
using ILVSLib;

using HostServices;
using HostServices.Notifications;
using ObroRel.DataLibrary;

namespace ObroRel.Actions.Library
{
    public class LibRebarSizesAction : LibraryAction
    {
		public LibRebarSizesAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibRebarSizesFrm f = new LibRebarSizesFrm(this))
			{
				if (f.ShowDialog() == DialogResult.OK)
					SaveChanges();
				ReleaseLocks();
                NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.RefreshLibData, null));
            }

			return true;
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {DataItem.LibRebarSizesData};
			}
		}
    }
}
