using System;
using System.Data;

using HostServices;
using HostServices.Notifications;
using ILVSLib;
using RsrcMngr;
using ObroRel.Main;
using ObroRel.Project;

namespace ObroRel
{
	// Main form operations of the MuM products: their projects keep the WBS of the mass unit management
	public class mumAppOperations : MainFrmOperations
	{
		public mumAppOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec) : base(operationId, mainFrm, uiSpec)
		{
		}

		// Import adds the work items of an Excel file to the WBS; both import and refresh reload the project's WBS
		public override void ImportUpdateWBS(bool isImport)
		{
			// Without an open project nothing is imported and no refresh notification goes out.
			if (Proj == null)
				return;

			if (isImport)
			{
				string xlsFilename = ilLIB.GetFileToOpen(exnConsts.XLSFileFilter);
				// An empty file name leaves before any load, so a cancelled import also skips the
				// refresh.
				if (xlsFilename == "")
					return;

				// Loads only this project's WBS table, in update mode. The import edits
				// ds.Tables[0] in place, so SaveData must follow it.
				DataSet ds = Proj.Services.LoadData(Proj.OperationId, null, new DataItem[] { DataItem.WBS }, new string[] { Proj.ProjGID.ToString() }, null, ObjectUseMode.Update, null);
				new WBSImportFromXLS(Proj.Services, ds.Tables[0]).Import(xlsFilename);
				Proj.Services.SaveData(Proj.OperationId, ds);
			}

			NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.WPSRefreshed, Proj.ProjGID, null));
			Notify.SetButtons(Proj.ProjGID);
		}
	}
}
