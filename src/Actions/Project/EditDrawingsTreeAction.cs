/*
 * Shows the drawings tree dialog in the given mode, owned by prms when that is a window, and
 * returns true only when the dialog closes with OK. Locks held under the operation are released in
 * every case, even if the dialog throws.
 */
using System;
using System.Windows.Forms;

using HostServices;
using ObroRel.Drawing;

namespace ObroRel.Actions.Project
{
	public class EditDrawingsTreeAction : ProjectAction
	{
		public DrawingsTreeMode DrawingsTreeMode { get; private set; }

		public Guid DrawingId { get; set; }

		public EditDrawingsTreeAction(Guid operationId, ProjectDomain proj, DrawingsTreeMode drawingsTreeMode) : base(operationId, proj)
		{
			DrawingsTreeMode = drawingsTreeMode;
		}

		public override bool PerformAction(object prms)
		{
			try
			{
				using (DrawingsTreeFrm f = new DrawingsTreeFrm(this, DrawingsTreeMode))
					return f.ShowDialog(prms as IWin32Window) == DialogResult.OK;
			}
			finally
			{
				ReleaseLocks();
			}
		}

		// the drawings tree locks the drawing folders itself and tells who edits them
		public void PassLockingInfo(string userEditingData)
		{
			m_UserEditingData = userEditingData;
			// An empty or null name means nobody else edits the folders, so the data counts as
			// locked and SaveChanges saves instead of warning.
			m_DataLocked = string.IsNullOrEmpty(userEditingData);
		}
	}
}
