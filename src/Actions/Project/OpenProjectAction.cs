using System;
using System.Windows.Forms;

using ILVSLib;
using ILVSLib.Projects;
using ILVSLib.Datastores;
using HostServices;
using HostServices.FileSystem;
using HostServices.Notifications;
using Extensions;

namespace ObroRel.Actions.Project
{
	/// <summary>
	/// Opens an existing project and announces it with an OpenProjDomain notification. prms must be
	/// an OpenProjectActionParameters; the project id comes from a selection dialog or from the
	/// data store settings. Any exception is shown in a message box, closes a domain already built,
	/// and turns the result into false.
	/// </summary>
	public class OpenProjectAction : ProjectAction
	{
        public OpenProjectAction(Guid operationId) : base(operationId, null)
		{
        }

		public override bool PerformAction(object prms)
		{
            bool result = true;
            ProjectDomain prjDomain = null;

            try
            {
				OpenProjectActionParameters ioProjParams = prms as OpenProjectActionParameters;

                Guid prjId = Guid.Empty;
                DatastoreSpec dsSpec = null;

                // In selection mode the data store spec is taken from the project services after
                // the user picks, not from the parameters.
                if (ioProjParams.SelectProject)
                {
                    Services projHostServices = new Services(new ExnDataStores() {Proj = ioProjParams.dsSpec });
                    prjId = projHostServices.ProjectsHostServices.SelectProject(OperationId);

                    // An empty id means nothing was selected; the method returns false without
                    // opening anything.
                    if (prjId == Guid.Empty)
                        return false;

                    dsSpec = projHostServices.ProjectsHostServices.dsSpec;
                }
                else
                {
                    dsSpec = ioProjParams.dsSpec;

                    Services projHostServices = new Services(new ExnDataStores() {Proj = ioProjParams.dsSpec });
                    // WS mode reads the project id from the ProjGID token in ServiceSpecificFlags.
                    if (dsSpec.AppMode == ApplicationMode.WS)
                        prjId = projHostServices.ProjectsHostServices.InitProject(OperationId, new Guid(dsSpec.ServiceSpecificFlags.ReadToken("ProjGID", ";")));
                    else if ((dsSpec.AppMode == ApplicationMode.ACE) || (dsSpec.AppMode == ApplicationMode.MMS) || (dsSpec.AppMode == ApplicationMode.PORTIS) || (dsSpec.AppMode == ApplicationMode.REBAR3D) || 
                              (dsSpec.AppMode == ApplicationMode.SERVER) || (dsSpec.AppMode == ApplicationMode.MERC) || 
                              ((dsSpec.AppMode == ApplicationMode.KDA) && !string.IsNullOrEmpty(dsSpec.Filename)))
                    {
                        // For these modes prjId is still Guid.Empty when passed, and InitProject
                        // supplies the id. KDA takes this path only when a file name is set.
                        prjId = projHostServices.ProjectsHostServices.InitProject(OperationId, prjId);
                    }
                    else
                        ilLIB.ThrowExceptionSNH("Project not selected");
                }

                // Called before the domain is built; its return value is not used here.
                dsSpec.MoveDB(true);
                prjDomain = new ProjectDomain(OperationId, dsSpec, prjId, true);
                prjDomain.Services.AppMngmntHostServices.SetObjectsMode(prjDomain.Services.GetObjectIds(new DataItem[] { DataItem.AppMngmntData }, new String[] {prjDomain.ProjGID.ToString()}),
				                       HostServices.ObjectUseMode.PrimaryUse, null);

                result = NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.OpenProjDomain, prjDomain));
            }
            catch (Exception e)
            {
                // prjDomain is null if the failure happened before the domain was built, hence the
                // null-conditional close.
                ilLIB.MsgBox(e.Message);
                prjDomain?.CloseProject();
                result = false;
            }

            return result;
		}
	}

    public class OpenProjectActionParameters
    {
        public bool SelectProject { get; set; }
        public DatastoreSpec dsSpec { get; set; }
	}
}
