/*
 * Closes a project only after the CloseProject notification is accepted. A refusal returns false
 * and leaves the project open, and a null project counts as done.
 */
using System;

using HostServices;
using HostServices.Notifications;

namespace ObroRel.Actions.Project
{
	public class CloseProjectAction : ProjectAction
	{
		public CloseProjectAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			// The parameter must be a CloseProjectActionParameters; any other object leaves
			// nothing to read Proj from.
			ProjectDomain proj = (prms as CloseProjectActionParameters).Proj;
			if (proj == null)
				return true;

			// the project view closes first; it refuses while a drawing command runs
			if (!NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.CloseProject, proj)))
				return false;

			proj.CloseProject();
			return true;
		}
	}

	public class CloseProjectActionParameters
	{
		public ProjectDomain Proj { get; set; }
	}
}
