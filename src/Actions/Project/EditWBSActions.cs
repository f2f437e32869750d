using System;

using HostServices;

namespace ObroRel.Actions.Project
{
	// AMP products: the WBS items come from the host; the host services give them their codes and order
	public class AMPEditWBSAction : EditWBSAction
	{
		/// <summary>
		/// Adds nothing to EditWBSAction.
		/// </summary>
		public AMPEditWBSAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}
	}

	// Bizprac: the cost center the items go to travels in the datastore's service flags
	public class bzprcEditWBSAction : EditWBSAction
	{
		/// <summary>
		/// Adds nothing to EditWBSAction.
		/// </summary>
		public bzprcEditWBSAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
		}
	}
}
