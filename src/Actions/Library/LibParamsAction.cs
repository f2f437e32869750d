/*
 * Edits the library measurement parameters held in the first table of the dataset through a modal
 * form. Changes are saved only on OK, while locks are released and a library refresh is broadcast
 * either way. LoadData attaches a new-row handler that numbers each new parameter and sets its
 * value to 0.
 */
using System.Windows.Forms;
using System.Data;

using ILStandardLIB;
using ILVSLib;

using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Library
{
	public class LibParamsAction : LibraryAction
	{
		public System.Data.DataTable LibraryParameters
		{
			get
			{
				return m_Dataset.Tables[0];
			}
		}

		public LibParamsAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibMeasurementsParamsFrm f = new LibMeasurementsParamsFrm(this))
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
				return new DataItem[] {DataItem.LibParameters};
			}
		}

        private void MeasurementsParams_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            DataRow newRow = e.Row;
            // The number is one past the current row count, not the highest existing MPNo.
            // Example: a table holding 3 rows gives the new row MPNo 4.
            newRow["MPNo"] = LibraryParameters.Rows.Count + 1;
            newRow["MPValue"] = 0;
        }

        public override void LoadData()
        {
            // Loads only when no dataset is held yet, so the handler is attached once and repeated
            // calls keep the current data.
            if (m_Dataset == null)
            {
				base.LoadData();
				m_Dataset.Tables[0].TableNewRow += new DataTableNewRowEventHandler(MeasurementsParams_TableNewRow);
            }
        }
    }
}
