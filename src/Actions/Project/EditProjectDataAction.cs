/*
 * Edits the project's general data, held in the first table of the dataset, through ProjInfoFrm.
 * On OK it saves and asks the project domain to refresh the project. Locks are released on both OK
 * and cancel.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Licensing;
using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Project
{
    public class EditProjectDataAction : ProjectAction
    {
        public DataTable ProjectData
        {
            get
            {
                return m_Dataset.Tables[0];
            }
        }

        public EditProjectDataAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
        {
        }

        public override bool PerformAction(object prms)
        {
            LoadData();

            // The form receives the operation id as well as this action, and edits ProjectData
            // through the action.
            using (ProjInfoFrm f = new ProjInfoFrm(OperationId, this))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    SaveChanges();
                    // Sent only after SaveChanges, so the refresh reads the stored values.
                    NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.RefreshPrjDomainProj, Proj.ProjGID));
                }

                ReleaseLocks();
            }

            return true;
        }

        public override DataItem[] ActionItems
        {
            get
            {
                return new DataItem[] {HostServices.DataItem.ProjectData};
            }
        }

        public override string[] ItemsCode
        {
            get
            {
                return new string[] { Proj.ProjGID.ToString() };
            }
        }
    }
}
