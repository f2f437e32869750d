/*
 * Deletes the sheet named by the "SheetGID" token of prms's ';'-separated string, once the user
 * confirms. The project deletes it, and a sheets-changed notification follows. Answering No
 * returns false with nothing deleted.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using ILVSLib;
using RsrcMngr;
using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Project
{
	public class DeleteSheetAction : ProjectAction
	{
		public DeleteSheetAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			Guid sheetGID = new Guid(ilLIB.ReadToken("SheetGID", prms.ToString(), ";"));

			if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return false;

			Proj.DeleteSheet(OperationId, sheetGID);
			NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.pdncSheetsChanged, Proj.ProjGID, null));
			return true;
		}
	}
}
