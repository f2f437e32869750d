/*
 * Edits the properties of one drawing while holding a lock on it, and returns the result of the
 * properties form.
 */
using System;

using ampSSHost;
using ILVSLib;

using ObroRel;
using HostServices;

namespace ObroRel.Actions.Project
{
	public class EditDrawingPropertiesAction : ProjectAction
	{
		Guid m_DrawingGID;
		public EditDrawingPropertiesAction(Guid operationId, ProjectDomain proj): base(operationId, proj)
		{
		}

		public override bool PerformAction(object prms)
		{
			// prms must be a string holding a DrawingGID token separated by ";". A missing or
			// malformed GUID throws here, before any lock is taken.
			m_DrawingGID = new System.Guid(ILVSLib.ilLIB.ReadToken("DrawingGID", prms.ToString(), ";"));
			try
			{
                // The lock state goes into m_DataLocked, and the finally block releases it even if
                // the form throws.
                m_DataLocked = Services.LockDrawing(Proj.ProjGID, m_DrawingGID, true, true);
                return DrawingPropertiesFrm.EditDrawingProperties(this, prms.ToString());
            }
			finally
			{
                ReleaseLocks();
            }
        }

		public override HostServices.DataItem[] ActionItems
		{
			get
			{
				return new HostServices.DataItem[] {HostServices.DataItem.Drawing};
			}
		}

		public override string[] ItemsCode
		{
			get 
			{
				// Depends on m_DrawingGID, which is set only once PerformAction has run.
				return new string[] {Services.DocCode(Proj.ProjGID, m_DrawingGID, System.Guid.Empty)};
			}
		}
	}
}
