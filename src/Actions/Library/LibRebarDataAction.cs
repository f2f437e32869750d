/*
 * Edits rebar data from two tables of one dataset in a modal form. It saves on OK, releases locks
 * and broadcasts a library refresh either way. LoadData attaches new-row handlers that give each
 * new row of table 0 a fresh RTId and each new row of table 1 a fresh SEId.
 */
using System;
using System.Windows.Forms;
using System.Data;

using ILStandardLIB;
using ILVSLib;

using HostServices;
using HostServices.Notifications;
using ObroRel.DataLibrary;

namespace ObroRel.Actions.Library
{
    public class LibRebarDataAction : LibraryAction
    {
		public LibRebarDataAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibRebarDataFrm f = new LibRebarDataFrm(this))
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
				return new DataItem[] {DataItem.LibRebarTypesData, DataItem.LibStrctrlElmntsData};
			}
		}

        private void LibRebarTypesAction_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            e.Row["RTId"] = Guid.NewGuid();
        }

        private void LibStrctrlElmntsAction_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            e.Row["SEId"] = Guid.NewGuid();
        }

        public override void LoadData()
        {
            // The guard keeps both handlers from being attached twice when LoadData is called
            // again.
            if (m_Dataset == null)
            {
				base.LoadData();
				m_Dataset.Tables[0].TableNewRow += new DataTableNewRowEventHandler(LibRebarTypesAction_TableNewRow);
				m_Dataset.Tables[1].TableNewRow += new DataTableNewRowEventHandler(LibStrctrlElmntsAction_TableNewRow);
            }
        }
    }
}
