/*
 * Base class for work-item tree actions on measurements. SelectedWBSMsrmnts turns the tree
 * selection into action entries. ConvertList turns those entries into the base form that
 * LoadSheets takes.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using exnDALSchema;
using ObroRel.Main;
using ObroRel.Project.PanelControls.Actions;
using ObroRel.Utilities;
using ILVSLib;
using DevExpress.XtraTreeList.Data;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class WbsTreeAction : TreeAction
	{
		public WbsTreeAction(ProjectDomain proj, TreeList treeList)
			: base(proj, treeList)
		{

		}

		/// <summary>
		/// Reads only measurement rows from the selection. Each row's id, sheet, parent work item,
		/// description and type come from the columns named in prms. The first parent's unit
		/// becomes WIUnit. The cell values must be Guid strings, or the Guid constructor throws.
		/// </summary>
		public SelectedWBSMsrmnts SelectedWBSMsrmnts(SelectWBSMsrmntsParams prms)
		{
			SelectedWBSMsrmnts selWBSMsrmnts = new SelectedWBSMsrmnts();
			selWBSMsrmnts.WIUnit = null;

			foreach (TreeListNode node in m_TreeList.Selection)
			{
				if (ObjType(node, prms.NodeTypeClmn).IsMeasurementRow())
				{
					if (selWBSMsrmnts.WIUnit == null)
						selWBSMsrmnts.WIUnit = ilLIB.o2s(node.ParentNode.GetValue(prms.WPUnitClmn));

					// The unit comparison ignores case, so "M2" and "m2" match.
					if (prms.CheckUnits && string.Compare(selWBSMsrmnts.WIUnit, ilLIB.o2s(node.ParentNode.GetValue(prms.WPUnitClmn)), true) != 0)
						ilLIB.MessageExceptionRsrc("WorkItemsUnitsDiffer"); // Όλα τα items που θα τοποθετηθούν στο ίδιο send, πρέπει να έχουν τις ίδιες μονάδες. Διαφορετικές όχι!

					Guid curMsrmntGId = new Guid(node.GetValue(prms.MsrmntIdClmn).ToString());
					Guid keyId = new Guid(node[m_TreeList.KeyFieldName].ToString());
					selWBSMsrmnts.Selected.Add(new WBSMsrmntActionInfo()
					{
						KeyId = keyId,
						SheetId = new Guid(node.GetValue(prms.SheetIdClmn).ToString()),
						WBSItemId = new Guid(node.GetValue(prms.MsrmntParentId).ToString()),																					//ParentWorkItemId
						MsrmntId = curMsrmntGId,																																//MSRMNTGID
						MsrmntDescr = node.GetValue(prms.DescrClmn).ToString(),																									//DescrClmn
						MsrmntType = Convert.ToInt32(node.GetValue(prms.MsrmntTypeClmn).ToString())																				//MsrmntTypeClmn
					});
				}
			}

			if (prms.ClearMultiple)
				ClearInMultipleItems(selWBSMsrmnts);

			return selWBSMsrmnts;
		}

		/// <summary>
		/// A measurement selected under more than one work item is recorded once in
		/// InMultipleWorkItems, and all of its entries are removed. The search restarts after each
		/// removal because the list has changed. For example, A under wi1, A under wi2 and B leave
		/// InMultipleWorkItems = [A] and Selected = [B].
		/// </summary>
		private void ClearInMultipleItems(SelectedWBSMsrmnts items)
		{
			if (items.Selected == null && items.Selected.Count == 0)
				return;

			while (true)
			{
				bool found = false;
				Guid curId = Guid.Empty;
				foreach (WBSMsrmntActionInfo rec in items.Selected)
				{
					curId = rec.MsrmntId;
					if (items.Selected.FindAll(msrmnt => msrmnt.MsrmntId == curId).Count > 1)
					{
						items.InMultipleWorkItems.Add(curId);
						found = true;
						break;
					}
				}

				if (!found)
					return;
				else
					items.Selected.RemoveAll(msrmnt => msrmnt.MsrmntId == curId);
			}
		}

		/// <summary>
		/// Drops KeyId and WBSItemId and keeps only the fields the base action takes.
		/// </summary>
		public List<MsrmntActionInfo> ConvertList(List<WBSMsrmntActionInfo> msrmntsWbs)
		{
			List<MsrmntActionInfo> msrmnts = new List<MsrmntActionInfo>();

			foreach (WBSMsrmntActionInfo msrmn in msrmntsWbs)
				msrmnts.Add(new MsrmntActionInfo() { SheetId = msrmn.SheetId, MsrmntDescr = msrmn.MsrmntDescr, MsrmntId = msrmn.MsrmntId, MsrmntType = msrmn.MsrmntType });

			return msrmnts;
		}
	}
}
