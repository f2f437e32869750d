/*
 * Measurement action details plus the tree row key and the parent work item.
 */
using System;
using ObroRel.Project.PanelControls.Actions;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class WBSMsrmntActionInfo : MsrmntActionInfo
	{
		public Guid KeyId { get; set; }
		public Guid WBSItemId { get; set; }
	}
}
