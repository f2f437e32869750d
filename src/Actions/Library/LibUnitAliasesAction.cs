/*
 * Edits the library unit aliases held in the first table of the dataset through a modal form. It
 * saves only on OK, and releases locks and broadcasts a library refresh whichever way the dialog
 * closes.
 */
using System.Windows.Forms;
using System.Data;

using HostServices;
using HostServices.Notifications;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.Actions.Library
{
	public class LibUnitAliasesAction : LibraryAction
	{
		public DataTable UnitAliases
		{
			get
			{
				return m_Dataset.Tables[0];
			}
		}

		public LibUnitAliasesAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibUnitAliasesFrm f = new LibUnitAliasesFrm(this))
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
				return new DataItem[] {DataItem.LibUnitAliases};
			}
		}
    }
}
