/*
 * Moves the given measurements from their current work item to a target work item by rewriting
 * their link rows. DoExecute locks the measurements' sheets and passes each item whose sheet opens
 * for editing to MoveMsrmnt2d. It unlocks the sheets in finally and returns one message per
 * failure.
 */
using System;
using System.Collections.Generic;
using ObroRel.Drawing;
using exnDALSchema;
using ObroRel.Main;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using RsrcMngr;
using VectorDraw.Professional.vdObjects;
using HostServices;
using DevExpress.XtraTreeList;
using System.Data;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class WbsMoveMsrmnts : WbsTreeAction
	{
		public WbsMoveMsrmnts(ProjectDomain proj, TreeList treeList)
			: base(proj, treeList)
		{

		}

		public List<string> DoExecute(List<WBSMsrmntActionInfo> msrmnts, Guid workItemId)
		{
			List<string> failed = new List<string>();

			SheetsOperations sheetOps = null;

			try
			{
				// 1. Open sheets for edit
				sheetOps = LoadSheets(base.ConvertList(msrmnts));

				List<Guid> modifiedMeasurements = new List<Guid>();

				foreach (WBSMsrmntActionInfo item in msrmnts)
				{
					SheetOperationRes res = sheetOps.GetEditableSheet(item.SheetId);

					if (res.SheetOpRes == SheetOpRes.sorOK)
					{
						string errorMsg = null;

						if (item.MsrmntType < 100)
							errorMsg = MoveMsrmnt2d(item, workItemId);
						else
						{
						}

						if (string.IsNullOrEmpty(errorMsg))
							modifiedMeasurements.Add(item.MsrmntId);
						else
							failed.Add(errorMsg + " (" + item.MsrmntDescr + ")");
					}
					else
						failed.Add(res.GetSheetOpResMsg() + " (" + item.MsrmntDescr + ")");
				}
			}
			finally
			{
				if (sheetOps != null) sheetOps.UnlockSheets();
			}

			return failed;
		}

		/// <summary>
		/// The measurement is loaded without a document, because only its link tables change.
		/// </summary>
		private string MoveMsrmnt2d(WBSMsrmntActionInfo item, Guid workItemId)
		{
            Msrmnt2d origMsrmnt = MsrmntBase.LoadMeasurement(m_Proj.OperationId, m_Proj, item.MsrmntId, MsrmntClassType.msmMeasurement,
						null, null, null) as Msrmnt2d;

			DataRow[] newMsrmntWpRow = origMsrmnt.TblMeasurementWPs.Select(string.Format("WPGID = '{0}'", workItemId));
			// Refuses when the measurement is already linked to the target, so the same work item
			// never gets two links.
			if (newMsrmntWpRow.Length == 1) return ResourceMngr.GetStrRsrc("MsrmntAlreadyInWotkItem") + " (" + item.MsrmntDescr + ")";

			newMsrmntWpRow = origMsrmnt.TblMeasurementWPs.Select(string.Format("WPGID = '{0}'", item.WBSItemId));
			if (newMsrmntWpRow.Length != 1) return ResourceMngr.GetStrRsrc("MeasurementWorkItemNotFound");

			// Editing the existing row in place moves the link rather than adding a new one.
			newMsrmntWpRow[0]["WPGID"] = workItemId;

			foreach (DataRow row in origMsrmnt.TblMeasurementInstances.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
                    continue;
				int instanceId = Convert.ToInt32(row[(HostServices.MsrmntInstncFields.InstanceId).ToString()].ToString());
				newMsrmntWpRow = origMsrmnt.TblMeasurementInstancesWPs.Select(string.Format("(InstanceId = {0}) and (WPGID = '{1}')",
					instanceId, item.WBSItemId));

				// An instance with no link to the source work item gets a new link to the target,
				// valued from MIValue with empty Params and Func. An existing link is repointed
				// instead.
				if (newMsrmntWpRow.Length != 1)
				{
                    DataRow newRow = origMsrmnt.TblMeasurementInstancesWPs.NewRow();
                    
					newRow["ProjGID"] = origMsrmnt.MSRMNTProjGID;
					newRow["MSRMNTGID"] = origMsrmnt.MSRMNTGID;
					newRow["InstanceId"] = row[(HostServices.MsrmntInstncFields.InstanceId).ToString()];
					newRow["WPGID"] = workItemId;
					newRow["Value"] = row["MIValue"];
					newRow["Params"] = string.Empty;
					newRow["Func"] = string.Empty;

					origMsrmnt.TblMeasurementInstancesWPs.Rows.Add(newRow);
				}
				else
					newMsrmntWpRow[0]["WPGID"] = workItemId;
			}

			// Unlike the copy action, this save does not ask for the measurement document to be
			// saved.
			origMsrmnt.Save(new MsrmntSaveParams()
			{
				NotifyAfterSave = true
			});

			return null;
		}
	}
}
