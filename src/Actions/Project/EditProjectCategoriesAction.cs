/*
 * Edits the project's measurement categories, held in the first table of the dataset, through a
 * modal form. On OK it saves and then sends two notifications for the project: one updates the
 * project domain, the other updates the reports' measurement categories. Locks are released in
 * either case.
 */
using System;
using System.Data;
using System.Windows.Forms;

using VectorDraw.Actions;

using Licensing;
using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Project
{
	public class EditProjectCategoriesAction : ProjectAction
	{
		public DataTable Categories
		{
			get
			{
				return m_Dataset.Tables[0];
			}
		}

		public EditProjectCategoriesAction(Guid operationId, ProjectDomain proj) : base (operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (MeasurementCategsFrm f = new MeasurementCategsFrm(this))
			{
				if (f.ShowDialog() == DialogResult.OK)
				{
					SaveChanges();
					// Notifications go out only after a successful save, so listeners reload data
					// already stored.
					NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.UpdatePrjDomainProject, Proj.ProjGID));
					NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.UpdateReportsMsrmntCategs, Proj.ProjGID));
				}

				ReleaseLocks();
			}

			return true;
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {HostServices.DataItem.Project};
			}
		}

		public override string[] ItemsCode
		{
			get 
			{
				return new string[] {Proj.ProjGID.ToString()};
			}
		}
	}
}
