/*
 * Edits the project's work breakdown structure, held in the first table of the dataset. The static
 * EditWBS picks the action class from the licensed product and runs it. The edit runs through
 * WBSEditFrm.EditWPs, and on success the action saves, asks for the drawing tree to refresh and
 * updates buttons. Locks are released either way.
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
    public class EditWBSAction : ProjectAction
    {
        /// <summary>
        /// AMPHYM and AMPKHYM products use AMPEditWBSAction, and Bzprc products use
        /// bzprcEditWBSAction, the only variant given prms. Every other product uses this class.
        /// The AMP variant and this class are both run with null params.
        /// </summary>
        public static bool EditWBS(Guid operationId, ProjectDomain proj, object prms)
        {
            if(LicenseController.IsAMPHYMProduct || LicenseController.IsAMPKHYMProduct)
                return new AMPEditWBSAction(operationId, proj).PerformAction(null);
            if(LicenseController.IsBzprcProduct)
                return new bzprcEditWBSAction(operationId, proj).PerformAction(prms);
            else
                return new EditWBSAction(operationId, proj).PerformAction(null);
        }

		public EditWBSAction(Guid operationId, ProjectDomain proj) : base (operationId, proj)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (WBSEditFrm f = new WBSEditFrm(this))
			{
				// EditWPs stands in for ShowDialog here, and a true result counts as accepted.
				if (f.EditWPs())
				{
					SaveChanges();
					NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.RefreshDrawingTree, Proj.ProjGID));
					Notify.SetButtons(Proj.ProjGID);
				}

				ReleaseLocks();
            }

			return true;
		}

		public DataTable WBS
		{
			get
			{
				return m_Dataset.Tables[0];
			}
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {HostServices.DataItem.WBS};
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
