/*
 * Deletes a drawing once the user confirms. It locks the drawing, deletes each of its sheets after
 * closing that sheet's page, and removes the drawing's own rows. It then unlocks the drawing and
 * tells listeners that the project structure changed.
 */
using System;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using ILVSLib;
using RsrcMngr;
using HostServices;
using HostServices.Notifications;
using ObroRel.Main;

namespace ObroRel.Actions.Project
{
	public class DeleteDrawingAction : ProjectAction
	{
		private Guid m_DrawingGID;

		public DeleteDrawingAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			// The id comes from the "DrawingGID" token of prms's ';'-separated string; a token
			// that is not a Guid throws before the user is asked.
			m_DrawingGID = new Guid(ilLIB.ReadToken("DrawingGID", prms.ToString(), ";"));

			if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return false;

			// If the drawing cannot be locked, nothing is deleted and false is returned.
			if (!Services.LockDrawing(Proj.ProjGID, m_DrawingGID, true, true))
				return false;

			try
			{
				// the sheets of the drawing go with it, closed first in the view as the drawings tree closes a sheet it deletes
				foreach (DataRow sheet in Services.ProjectsHostServices.LoadSheetsOfDrawing(m_DrawingGID, "DRNGGID,DRNGTitle").Rows)
				{
					// Only a page that is open is closed; FormIsOpen finds it by the sheet's id.
					MainFrmOperations.MainFrmOps.ClosePage(MainFrmOperations.MainFrmOps.DocsContainer.FormIsOpen(sheet["DRNGGID"].ToString()));
					Services.ProjectsHostServices.DeleteSheet(OperationId, new Guid(sheet["DRNGGID"].ToString()), null, null);
				}

				DataTable drawing = Proj.ProjectDrawingsManagement.LoadDoc(m_DrawingGID, false);
				// Delete marks each row, and SaveDoc then writes those deletions.
				foreach (DataRow row in drawing.Rows)
					row.Delete();
				Proj.ProjectDrawingsManagement.SaveDoc(drawing);
			}
			finally
			{
				// Unlocking sits in finally, so a failure while deleting still frees the drawing,
				// but the structure notification is then skipped.
				Services.LockDrawing(Proj.ProjGID, m_DrawingGID, false, false);
			}

			NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.pdncProjStructModified, Proj.ProjGID, null));
			return true;
		}
	}
}
