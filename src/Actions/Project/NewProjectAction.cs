/*
 * Creates a new project and hands it to the application. prms must be a
 * NewProjectActionParameters, or the first access to npap throws. KDA, AMP and ACE modes ask for a
 * database file, while other modes ask for a code and title through ProjInfoFrm. The project is
 * then set up, rebuilt if the data store moved, marked for primary use, and activated through a
 * notification whose result is returned.
 */
using System;
using System.Windows.Forms;

using ILVSLib;
using ILVSLib.IPC;
using ILVSLib.Datastores;

using ObroRel.Properties;
using RsrcMngr;
using HostServices;
using HostServices.Notifications;
using Extensions;

namespace ObroRel.Actions.Project
{
	public class NewProjectAction : ProjectAction
	{
        public NewProjectAction(Guid operationId) : base(operationId, null)
		{
        }

		public override bool PerformAction(object prms)
		{
            NewProjectActionParameters npap = prms as NewProjectActionParameters;
			string prjCode = "";
			string prjTitle = "";
			string fn = "";
			ProjectDomain proj = null;

			// File-based modes: KDA gets an SDF filter, AMP and ACE an MDB filter. The title is
			// taken from the chosen file name and the code from a resource string.
			if ((npap.dsSpec.AppMode == ApplicationMode.KDA) || (npap.dsSpec.AppMode == ApplicationMode.AMP) || (npap.dsSpec.AppMode == ApplicationMode.ACE))
			{
				SaveFileDialog sf = new SaveFileDialog();
                sf.Filter = npap.dsSpec.AppMode == ApplicationMode.KDA ? string.Format("SDF {0} (*.SDF)|*.SDF|{1} (*.*)|*.*", ResourceMngr.rsrcGetMessage("Files"), ResourceMngr.rsrcGetMessage("AllFiles")) : "MDB files (*.MDB)|*.MDB";
				sf.Title = ResourceMngr.GetStrRsrc("NewProject");

				// Cancelling or entering an illegal file name returns false before anything is
				// created.
				if (sf.ShowDialog() != DialogResult.OK)
					return false;

				if (!ilLIB.IsValidFileName(System.IO.Path.GetFileNameWithoutExtension(sf.FileName)))
				{
					ilLIB.MsgBoxRsrc("IllegalCharsInFileName", false);
					return false;
				}

				fn = sf.FileName;
				prjTitle = System.IO.Path.GetFileNameWithoutExtension(fn);
				prjCode = ResourceMngr.GetStrRsrc("NewProject");
			}
			else
			{
				// ProjInfoFrm is run against temporary Services built on the requested data store.
				// fn stays empty, so dsSpec.Filename is set to "".
				Guid operationId = this.OperationId;
				ExnDataStores dataStores = new ExnDataStores();
				dataStores.Proj = npap.dsSpec;
                using (ProjInfoFrm p = new ProjInfoFrm(operationId, new Services(dataStores)))
				{
					if (p.ShowDialog() != DialogResult.OK)
						return false;

					prjCode = p.ProjCode;
					prjTitle = p.ProjTitle;
				}
			}

			Guid projectId = Guid.NewGuid();
			
			npap.dsSpec.Filename = fn;
			proj = new ProjectDomain(OperationId, npap.dsSpec, projectId, true);
            // If setup fails, the partly opened project is closed and false is returned.
            if (!proj.Services.ProjectsHostServices.SetupNewProject(projectId, npap.dsSpec.Filename, prjCode, prjTitle, null))
			{
				proj.CloseProject();
				return false;
			}

            // When MoveDB returns true, the domain is rebuilt on the same projectId so it uses the
            // moved store.
            if (npap.dsSpec.MoveDB(true))
                proj = new ProjectDomain(OperationId, npap.dsSpec, projectId, true);

            proj.Services.AppMngmntHostServices.SetObjectsMode(proj.Services.GetObjectIds(new DataItem[] { DataItem.AppMngmntData }, new String[] { proj.ProjGID.ToString() }),
				HostServices.ObjectUseMode.PrimaryUse, null);

            return NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ActivateProjDomain, proj));
 		}
	}

	public class NewProjectActionParameters
    {
        public DatastoreSpec dsSpec { get; set; }
    }
}
