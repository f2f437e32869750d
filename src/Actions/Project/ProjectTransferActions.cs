/*
 * Moves whole projects in and out of a datastore. ExportProjectAction.LoadProject loads the same
 * set of items for every project, and both export and delete use it. Export writes that data set
 * with its schema to an XML file, and import reads such a file back and saves it. Delete loads the
 * set for update, marks every row deleted and saves. Without an open project, prms must be a
 * DatastoreSpec, and the actions build their own Services over it.
 */
using System;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using ILVSLib;
using ILVSLib.Datastores;
using RsrcMngr;
using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Project
{
	// Saves every row of a project (the project, its categories, WBS, drawings, measurements and their parts) to an XML file
	public class ExportProjectAction : ProjectAction
	{
		// the data items that hold the rows of a project
		internal static readonly DataItem[] ProjectItems = { DataItem.ProjectData, DataItem.Categories, DataItem.Wbs, DataItem.DrawingsFolders, DataItem.Drawings,
			DataItem.Measurements, DataItem.MeasurementWps, DataItem.MeasurementInstances, DataItem.MeasurementInstancesWPs, DataItem.MeasurementFigureAnalysis,
			DataItem.MeasurementParams, DataItem.MeasurementFormulae, DataItem.MsrmntRebarElmnts };

		public ExportProjectAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		// the project's rows, the drawings with their documents
		internal static DataSet LoadProject(Guid operationId, Services services, Guid projId, ObjectUseMode mode)
		{
			// Every item is keyed by the project id. Only Drawings gets load parameters; the other
			// slots stay null.
			string[] keys = new string[ProjectItems.Length];
			object[] prms = new object[ProjectItems.Length];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = projId.ToString();
			// IndexOf finds the slot of Drawings, so the order of ProjectItems can change without
			// breaking this.
			prms[Array.IndexOf(ProjectItems, DataItem.Drawings)] = new DrawingsLoadParams { ProjGID = projId, SelectAllFields = true };
			return services.LoadData(operationId, null, ProjectItems, keys, prms, mode, null);
		}

		public override bool PerformAction(object prms)
		{
			// An open project supplies its services and id; otherwise the user picks a project,
			// and Guid.Empty means none was picked.
			Services services = Proj != null ? Proj.Services : new Services(new ExnDataStores { Proj = prms as DatastoreSpec });
			Guid projId = Proj != null ? Proj.ProjGID : services.ProjectsHostServices.SelectProject(OperationId);
			if (projId == Guid.Empty)
				return false;

			string fileName = ilLIB.GetFileToSave("XML (*.xml)|*.xml", string.Empty, null);
			if (string.IsNullOrEmpty(fileName))
				return false;

			// The schema is written so that the import's ReadSchema restores the same tables and
			// columns.
			LoadProject(OperationId, services, projId, ObjectUseMode.ReadOnly).WriteXml(fileName, XmlWriteMode.WriteSchema);
			return true;
		}
	}

	// Adds to the datastore a project that ExportProjectAction saved, unless the datastore holds it already
	public class ImportProjectAction : ProjectAction
	{
		public ImportProjectAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			string fileName = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
			if (string.IsNullOrEmpty(fileName))
				return false;

			DataSet ds = new DataSet();
			ds.ReadXml(fileName, XmlReadMode.ReadSchema);
			// Tables are named after their DataItem, so the project rows are in the table named
			// ProjectData.
			DataTable project = ds.Tables[DataItem.ProjectData.ToString()];
			if (project == null || project.Rows.Count != 1)
				ilLIB.MessageExceptionRsrc("NotAProjectExport");

			Services services = new Services(new ExnDataStores { Proj = prms as DatastoreSpec });
			// Looks for the file's project by the ProjGID of its single project row; any match
			// stops the import before anything is saved.
			if (services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("temp",
				string.Format("Select ProjGID From alcPMProjects Where ProjGID = '{0}'", new Guid(project.Rows[0]["ProjGID"].ToString()))).Rows.Count > 0)
			{
				ilLIB.MsgBoxRsrc("CodeExists", false);
				return false;
			}

			services.SaveData(OperationId, ds);
			return true;
		}
	}

	// Deletes a project of the datastore, after the user confirms; not the one that is open
	public class DeleteProjectAction : ProjectAction
	{
		public DeleteProjectAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			Services services = new Services(new ExnDataStores { Proj = prms as DatastoreSpec });
			Guid projId = services.ProjectsHostServices.SelectProject(OperationId);
			if (projId == Guid.Empty)
				return false;
			// The open project cannot be deleted from under itself.
			if (Proj != null && Proj.ProjGID == projId)
			{
				ilLIB.MsgBoxRsrc("ProjectIsOpen", false);
				return false;
			}
			if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return false;

			// The project's application-management objects are set to PrimaryUse before its rows
			// are loaded for update.
			services.AppMngmntHostServices.SetObjectsMode(services.GetObjectIds(new DataItem[] { DataItem.AppMngmntData }, new string[] { projId.ToString() }), ObjectUseMode.PrimaryUse, null);
			DataSet ds = ExportProjectAction.LoadProject(OperationId, services, projId, ObjectUseMode.Update);
			// Every row of every loaded table is marked deleted, so one SaveData removes the whole
			// project.
			foreach (DataTable dt in ds.Tables)
				foreach (DataRow row in dt.Rows)
					row.Delete();
			services.SaveData(OperationId, ds);
			// Runs after the save; the project's objects in use are then cleared.
			services.AppMngmntHostServices.ClearProjectObjectsInUse(projId);

			NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectDeleted, projId, null));
			return true;
		}
	}
}
