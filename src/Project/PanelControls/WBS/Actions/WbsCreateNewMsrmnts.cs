/*
 * Makes a copy of each given measurement, linked to a target work item. DoExecute locks the
 * measurements' sheets, gets each editable sheet and passes types below 100 to NewMsrmnt2d. It
 * unlocks the sheets in finally, even if something throws. It returns one message per failure,
 * ending in the measurement description, so an empty list means every copy was made.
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
using System.Data;
using DevExpress.XtraTreeList;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class WbsCreateNewMsrmnts : WbsTreeAction
	{
		public WbsCreateNewMsrmnts(ProjectDomain proj, TreeList treeList)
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
					// A sheet that cannot be opened for editing fails only this item, and the loop
					// continues with the rest.
					SheetOperationRes res = sheetOps.GetEditableSheet(item.SheetId);

					if (res.SheetOpRes == SheetOpRes.sorOK)
					{
						string errorMsg = null;

						if (item.MsrmntType < 100)
							errorMsg = NewMsrmnt2d(item, workItemId, res.Document);
						else
						{
						}

						if (string.IsNullOrEmpty(errorMsg))
							modifiedMeasurements.Add(item.MsrmntId);
						else
							failed.Add(errorMsg + " (" + item.MsrmntDescr + ")");
					}
					else
						failed.Add(res.GetSheetOpResMsg() + "(" + item.MsrmntDescr + ")");
				}
			}
			finally
			{
				if (sheetOps != null) sheetOps.UnlockSheets();
			}

			return failed;
		}

		/// <summary>
		/// Returns null on success or a resource message on failure. A type above 0 is tied to a
		/// sheet, so it needs the sheet document and its copy gets a layer. Otherwise the
		/// measurement is loaded without a document and the copy's description gets "_1" appended.
		/// </summary>
		private string NewMsrmnt2d(WBSMsrmntActionInfo item, Guid workItemId, vdDocument doc)
		{
			if (item.MsrmntType > 0 && doc == null) return ResourceMngr.GetStrRsrc("SheetNotFound");

			bool sheet = item.MsrmntType > 0;

			Msrmnt2d origMsrmnt;

			if (sheet)
				origMsrmnt = MsrmntBase.LoadMeasurement(m_Proj.OperationId, m_Proj, item.MsrmntId, MsrmntClassType.msmMeasurement,
						doc, null, null) as Msrmnt2d;
			else
                origMsrmnt = MsrmntBase.LoadMeasurement(m_Proj.OperationId, m_Proj, item.MsrmntId, MsrmntClassType.msmMeasurement,
						null, null, null) as Msrmnt2d;

            DataRow[] MWprs = origMsrmnt.TblMeasurementWPs.Select(string.Format("WPGID = '{0}'", item.WBSItemId));
			// Exactly one link to the source work item is required, because its Func, Value and
			// ConvertToWPUnit are copied.
			if (MWprs.Length != 1) return ResourceMngr.GetStrRsrc("MeasurementWorkItemNotFound");

            Msrmnt2d newMsrmnt = origMsrmnt.Duplicate(new MsrmntDuplicateInfo()
			{
				ParentId = item.SheetId,
				AddLayer = sheet
			}) as Msrmnt2d;

			if (!sheet)
				newMsrmnt.MSRMNTDescr = newMsrmnt.MSRMNTDescr + "_1";

			// The copy keeps only one work-item link, the one pointing at workItemId.
			newMsrmnt.TblMeasurementWPs.Clear();

			DataRow newMsrmntWpRow = newMsrmnt.TblMeasurementWPs.NewRow();
			newMsrmntWpRow["ProjGID"] = newMsrmnt.MSRMNTProjGID;
			newMsrmntWpRow["MSRMNTGID"] = newMsrmnt.MSRMNTGID;
			newMsrmntWpRow["WPGID"] = workItemId;
			newMsrmntWpRow["Func"] = MWprs[0]["Func"];
			newMsrmntWpRow["Value"] = MWprs[0]["Value"];
			newMsrmntWpRow["ConvertToWPUnit"] = MWprs[0]["ConvertToWPUnit"];

			newMsrmnt.TblMeasurementWPs.Rows.Add(newMsrmntWpRow);

			newMsrmnt.TblMeasurementInstancesWPs.Clear();

			// Rebuilds one link per non-deleted instance of the copy, with its value taken from
			// MIValue. Params and Func come from the original's link for the same InstanceId and
			// source work item when there is exactly one such link, and are empty otherwise.
			foreach (DataRow row in newMsrmnt.TblMeasurementInstances.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				int instanceId = Convert.ToInt32(row[(HostServices.MsrmntInstncFields.InstanceId).ToString()].ToString());
				MWprs = origMsrmnt.TblMeasurementInstancesWPs.Select(string.Format("(InstanceId = {0}) and (WPGID = '{1}')",
					instanceId, item.WBSItemId));

				newMsrmntWpRow = newMsrmnt.TblMeasurementInstancesWPs.NewRow();
				newMsrmntWpRow["ProjGID"] = newMsrmnt.MSRMNTProjGID;
				newMsrmntWpRow["MSRMNTGID"] = newMsrmnt.MSRMNTGID;
				newMsrmntWpRow["InstanceId"] = row[(HostServices.MsrmntInstncFields.InstanceId).ToString()];
				newMsrmntWpRow["WPGID"] = workItemId;
				newMsrmntWpRow["Value"] = row["MIValue"];
				newMsrmntWpRow["Params"] = MWprs.Length == 1 ? MWprs[0]["Params"] : string.Empty;
				newMsrmntWpRow["Func"] = MWprs.Length == 1 ? MWprs[0]["Func"] : string.Empty;

				newMsrmnt.TblMeasurementInstancesWPs.Rows.Add(newMsrmntWpRow);
			}

			// SaveMeasurementDoc also saves the copy's drawing document.
			newMsrmnt.Save(new MsrmntSaveParams()
			{
				NotifyAfterSave = true,
				SaveMeasurementDoc = true
			});

			return null;
		}
	}
}
