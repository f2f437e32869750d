/*
 * Manages a rebar measurement kept in a dataset: a root measurement row, child measurement rows,
 * rebar element rows, and the parameter and formula rows keyed either to a measurement or to a
 * rebar element. Loading first resolves the root id through the project's rebars tree, then fills
 * the dataset from project services or from a copy of a supplied dataset, and loads the current
 * measurement's parameters and formulae into binding lists. Before a save, rebar weights are
 * summed into measurement values and tree positions are renumbered; after a successful save, the
 * shared tree is refreshed. Deletion, undo hooks and duplication all work on these same tables and
 * on the drawing figures tied to each element.
 */
using System;
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using HostServices;
using ILVSLib;
using ampIntfc;
using System.Linq;
using ampSSHost;
using ampSASSHost;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Data.Rebars;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using System.ComponentModel;
using DevExpress.Data.Extensions;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Msrmnts2d.OperationsMode.Rebars;
using ObroRel.Measurements.Common;
using System.Data;
using VectorDraw.Professional.PrdData;
using VectorDraw.Professional.Utilities;
using System.Data.SqlClient;
using VectorDraw.Professional.DatabaseConnection;
using System.IO.Compression;
using VectorDraw.Generics;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Geometry;
using VectorDraw.Actions;
using VectorDraw.Serialize;
using VectorDraw.Professional.ConstantValues;
using VectorDraw.Professional.ConstantData;
using VectorDraw.Professional.vdExcel;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions.Rebars;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Common;

namespace ObroRel
{
	//ObjLoad
	#region ObjLoad
	#region MsrmntRebars
	public class MsrmntRebars : MsrmntBase
	{
		/// <summary>
		/// Values compared with MsrmntTreeNode.NodeType: type 3 marks a measurement node that can
		/// act as root and whose children are renumbered recursively, and type 4 marks a rebar
		/// element leaf.
		/// </summary>
		private const int NodeTypeRebars = 3;
		private const int NodeTypeRebarElmnt = 4;
		/// <summary>
		/// The measurement this instance edits; RootMsrmntId differs from it only when this
		/// measurement sits directly under a type 3 tree node.
		/// </summary>
		private Guid m_MsrmntId;
		/// <summary>
		/// Cached by the MsrmntRow getter and not re-resolved afterwards.
		/// </summary>
		private DataRow m_MsrmntRow;
		public override MsrmntClassType MsrmntClassType
		{
			get { return MsrmntClassType.mctRebars; }
		}
		/// <summary>
		/// Id of the measurement whose whole subtree is loaded and saved together; calculation and
		/// renumbering start from it.
		/// </summary>
		public Guid RootMsrmntId { get; set; }
		public DataTable TblMsrmntRebarElements
		{
			get { return MsrmntDataset.Tables[DataItem.MsrmntRebarElmnts.ToString()]; }
		}
		public String MSRMNTStrcrlElmntLibId
		{
			get { return MsrmntRow["MSRMNTStrcrlElmntLibId"].ToString(); }
			// Any value that ilLIB.IsGuid rejects is stored as the empty Guid string.
			set { MsrmntRow["MSRMNTStrcrlElmntLibId"] = ilLIB.IsGuid(value) ? value : Guid.Empty.ToString(); }
		}
		public override DataRowState RootMsrmntRowState
		{
			get
			{
				// A child measurement looks up the root's row by ObjGID; rows[0] requires that the
				// root row is present in the loaded table.
				if (RootMsrmntId == m_MsrmntId)
					return MsrmntRowState;
				else
				{
					DataRow[] rows = TblMsrmnt.Select(String.Format("ObjGID = '{0}'", RootMsrmntId));
					return rows[0].RowState;
				}
			}
		}
		public override DataRow MsrmntRow
		{
			get
			{
				// With one row in the table, that row is the measurement; with several, the row
				// whose MSRMNTGID is m_MsrmntId is used; with none, the getter returns null.
				if (m_MsrmntRow == null)
				{
					if (TblMsrmnt == null) ilLIB.ThrowExceptionSNH("Measurement table not found-1");
					if (TblMsrmnt.Rows.Count == 1) m_MsrmntRow = TblMsrmnt.Rows[0];
					else if (TblMsrmnt.Rows.Count > 1) m_MsrmntRow = TblMsrmnt.Select(String.Format("MSRMNTGID = '{0}'", m_MsrmntId))[0];
				}
				return m_MsrmntRow;
			}
		}
		private RebarsTree m_RebarsTree
		{
			get { return Proj.RebarsTree; }
		}
		/// <summary>
		/// Editable parameters and formulae of the current measurement (keyed by MSRMNTGID). They
		/// stay null until Load and are written back in UpdateMeasurementChildren.
		/// </summary>
		public BindingList<MsrmntParam> BLstMsrmntParams = null;
		public BindingList<MsrmntFormula> BLstMsrmntFormulae = null;

		#region SchemaBSRSCWC13
		public MsrmntRebars(Guid operationId, ProjectDomain proj, MsrmntCallbackFunc msrmntCallBack): base(operationId, proj, msrmntCallBack)
		{
		}
		#endregion

		/// <summary>
		/// With search4Root, the node's parent in Nodes4View becomes the root when it is a type 3
		/// node. Example: measurement C under rebars node R gives m_MsrmntId C and RootMsrmntId R.
		/// Only one level upward is checked.
		/// </summary>
		private void SetMsrmntIds(Guid msrmntId, Boolean search4Root)
		{
			m_MsrmntId = msrmntId;
			RootMsrmntId = m_MsrmntId;
			if (!search4Root) return;
			int index = m_RebarsTree.Nodes4View.FindIndex(s => s.Id == m_MsrmntId);
			if (index >= 0)
			{
				MsrmntTreeNode node = m_RebarsTree.Nodes4View[index];
				if (node != null)
				{
					index = m_RebarsTree.Nodes4View.FindIndex(s => s.Id == node.ParentId);
					MsrmntTreeNode parentNode = m_RebarsTree.Nodes4View[index];
					if (parentNode.NodeType == NodeTypeRebars) RootMsrmntId = parentNode.Id;
				}
			}
		}
		#region SchemaBSRSCWC13
		protected override void Load(Guid msrmntId, DataSet ds)
		{
			String projGid = Proj.ProjGID.ToString();
			SetMsrmntIds(msrmntId, true);
			// An empty root id, such as for a measurement not yet created, is passed as LoadEmpty
			// to both load parameter objects.
			Boolean loadEmpty = RootMsrmntId == Guid.Empty;

			#region SchemaBSRSCWC13
			// Without a dataset, the four data items are loaded from services for the root's
			// subtree. With one, a copy is kept so later edits do not change the caller's tables.
			if (ds == null) Proj.Services.LoadData(OperationId, MsrmntDataset,
			  new DataItem[] { DataItem.Measurements, DataItem.MsrmntRebarElmnts, DataItem.MeasurementParams, DataItem.MeasurementFormulae },
			  new string[] { projGid, projGid, projGid, projGid },
			  new object[] { new MeasurementsLoadParams { RootMsrmntId = RootMsrmntId, LoadEmpty = loadEmpty },
			    new RebarElmntsLoadParams { RootMsrmntId = RootMsrmntId, LoadEmpty = loadEmpty },
			    new MsrmntParamsFormulaeLoadParams() { LoadChildren = true, MsrmntId = RootMsrmntId},
			    new MsrmntParamsFormulaeLoadParams() { LoadChildren = true, MsrmntId = RootMsrmntId}});
			else m_MsrmntDataset = ds.Copy();
			#endregion

			// The lists are recreated on every load and are filled only when a root exists.
			BLstMsrmntFormulae = new BindingList<MsrmntFormula>();
			BLstMsrmntParams = new BindingList<MsrmntParam>();
			if (RootMsrmntId != Guid.Empty) LoadChildren(TblMsrmntParams, TblMsrmntFormulae);

			AfterLoad();
		}
		#endregion

		#region SchemaBSRSCWC13
		public override void UpdateDBdata()
		{
			// Writes TblMsrmnt back to the project's Measurements rows that match the original
			// measurement id.
			Proj.UpdateTable(Proj.Measurements, Proj.Measurements.Select(String.Format("MSRMNTGID = '{0}'", MsrmntIdOriginal)), TblMsrmnt);
		}
		#endregion

		/// <summary>
		/// Copies only rows whose MFId or MPId equals MSRMNTGID, the measurement's own entries
		/// rather than those keyed by a rebar element's MREId. A DBNull MFDescr becomes an empty
		/// string, and mctLoad is raised after both lists are filled.
		/// </summary>
		private void LoadChildren(DataTable prmsTbl, DataTable formulaeTbl)
		{
			foreach (DataRow dataRow in formulaeTbl.Rows)
				if (dataRow["MFId"].ToString() == MSRMNTGID.ToString())
				{
					MsrmntFormula mf = new MsrmntFormula();
					mf.Code = dataRow["MFCode"].ToString();
					mf.Descr = dataRow["MFDescr"] == DBNull.Value ? "" : dataRow["MFDescr"].ToString();
					mf.Formula = dataRow["MFFormula"].ToString();
					mf.Value = Convert.ToDouble(dataRow["MFValue"]);
					BLstMsrmntFormulae.Add(mf);
				}

			#region SchemaBSRSCWC13
			foreach (DataRow dataRow in prmsTbl.Rows)
				if (dataRow["MPId"].ToString() == MSRMNTGID.ToString())
				{
					MsrmntParam mp = new MsrmntParam();
					mp.Type = Convert.ToInt32(dataRow["MPType"]);
					mp.Code = dataRow["MPCode"].ToString();
					mp.Value = Convert.ToDouble(dataRow["MPValue"]);
					BLstMsrmntParams.Add(mp);
				}
			#endregion
			DoCallBack(MsrmntCallbackType.mctLoad);
		}

		//Saving data
		#region Saving data
		#region SaveDBdata
		#region GetWBSItemsAffected
		protected override void GetWBSItemsAffected()
		{
			// Builds one entry per rebar element row, deleted rows included. The current id and
			// weight come from the current version unless the row is deleted. The original id is
			// read for deleted or modified rows, and the original weight only for deleted ones.
			// Example: a modified row moved from WBS A to B with weight 10 gives OriginalId A, Id
			// B, OriginalValue 0, Value 10.
			WBSItemsAffected = new List<MsrmntWBSItem>();
			foreach (DataRow dataRow in TblMsrmntRebarElements.Rows)
			{
				Guid newId = dataRow.RowState != DataRowState.Deleted ? ilLIB.o2g(dataRow["MREWBSId"]) : Guid.Empty;
				Guid originalId = (dataRow.RowState == DataRowState.Deleted || dataRow.RowState == DataRowState.Modified) ? ilLIB.o2g(dataRow["MREWBSId", DataRowVersion.Original]) : Guid.Empty;
				WBSItemsAffected.Add(new MsrmntWBSItem()
				{
					OriginalId = originalId, Id = newId,
					OriginalValue = dataRow.RowState == DataRowState.Deleted ? ilLIB.o2d(dataRow["MREWeight", DataRowVersion.Original]): 0,
					Value = dataRow.RowState != DataRowState.Deleted ? ilLIB.o2d(dataRow["MREWeight"]) : 0, State = dataRow.RowState
				});
			}
		}
		#endregion
		#endregion
		#region NewMeasurement
		protected override Guid NewMeasurement(Guid sheetId, Guid parentId, string objType, vdDocument doc, int msrmntType, string msrmntDescr)
		{
			Guid msrmntId = base.NewMeasurement(sheetId, parentId, objType, doc, msrmntType, msrmntDescr);
			// The base creates the row; the root is then resolved as for a load.
			SetMsrmntIds(msrmntId, true);
			return msrmntId;
		}
		#endregion
		#region Delete/undelete methods
		/// <summary>
		/// An undo action is created only when an actions list is given. If no row matches the id,
		/// nothing is deleted or saved. Formula and parameter rows are matched to the element's
		/// MREId case-insensitively and collected before Delete is called, so the Rows collection
		/// is not modified while it is enumerated. The save then records the action.
		/// </summary>
		public void DeleteRebarElement(Guid id, ObroRel.Actions.Actions.ActionsList actionsList)
  {
			IAction action = null;
			if (actionsList != null) action =
					ObroRel.Actions.Actions.ActionsList.CreateAction(typeof(MsrmntRebarsDeleteRebarElmntAction),
					new MsrmntActionParams() { Info = this, ParentActionsList = actionsList });

			DataRow[] rows = TblMsrmntRebarElements.Select(String.Format("ObjGID = '{0}'", id));
			if (rows.Length == 0) return;
			RebarElmnt rebarElmnt = new RebarElmnt(this, id);
			rebarElmnt.DeleteFigures(); //Delete the rebar element figures
			List<DataRow> rowsToDelete = new List<DataRow>(); //Delete formulae
			foreach (DataRow row in TblMsrmntFormulae.Rows)
				if (string.Compare(row["MFId"].ToString(), rebarElmnt.MREId.ToString(), true) == 0) rowsToDelete.Add(row);
			foreach (DataRow row in rowsToDelete) row.Delete();
			rowsToDelete.Clear();
			foreach (DataRow row in TblMsrmntParams.Rows) //Delete params
				if (string.Compare(row["MPId"].ToString(), rebarElmnt.MREId.ToString(), true) == 0) rowsToDelete.Add(row);
			foreach (DataRow row in rowsToDelete) row.Delete();
			rows[0].Delete(); //Delete the rebar element row
			Save(new MsrmntSaveParams() { NotifyAfterSave = true, SaveMeasurementDoc = true, Action = action });
  }
		#endregion
		protected override void RenumberSheetMsrmnts()
		{
			// Sheet renumbering is needed only when the root measurement itself is deleted.
			if (MsrmntRowState == DataRowState.Deleted && RootMsrmntId == MsrmntIdOriginal) base.RenumberSheetMsrmnts();
		}
		#region BeforeSave/AfterSave
		/// <summary>
		/// Each live measurement row gets the sum of non-null weights of its live rebar elements.
		/// The root then adds the values of every other live measurement. Example: root elements
		/// weighing 5, with children valued 3 and 4, give a root value of 12.
		/// </summary>
		private void Calc()
		{
			foreach (DataRow row2 in TblMsrmnt.Rows)
			{
				if (row2.RowState == DataRowState.Deleted) continue;
				double msrmntValue = 0;
				DataRow[] linearFormsRows = TblMsrmntRebarElements.Select(String.Format("MREMsrmntId = '{0}'", row2["MSRMNTGID"]));
				foreach (DataRow row in linearFormsRows)
					if (row.RowState != DataRowState.Deleted && row["MREWeight"] != DBNull.Value) msrmntValue += Convert.ToDouble(row["MREWeight"]);
				row2["MSRMNTValue"] = msrmntValue;
			}
			double rootValue = 0;
			foreach (DataRow row in TblMsrmnt.Rows)
				if (row.RowState != DataRowState.Deleted && ilLIB.o2g(row["MSRMNTGID"]) != RootMsrmntId) rootValue += ilLIB.o2d(row["MSRMNTValue"]);
			DataRow[] rows = TblMsrmnt.Select(String.Format("MSRMNTGID = '{0}'", RootMsrmntId));
			if (rows.Length != 0)
			{
				rootValue += ilLIB.o2d(rows[0]["MSRMNTValue"]);
				rows[0]["MSRMNTValue"] = rootValue;
			}
		}
		protected override void UpdateMeasurementChildren()
		{
			// Deleting the root clears all four tables. Deleting a child removes only the rows
			// keyed to that child's id.
			if (MsrmntRowState == DataRowState.Deleted)
			{
				if (RootMsrmntId == m_MsrmntId)
				{
					TblMsrmnt.DeleteRows();
					TblMsrmntRebarElements.DeleteRows();
					TblMsrmntParams.DeleteRows();
					TblMsrmntFormulae.DeleteRows();
				}
				else
				{
					TblMsrmntRebarElements.Select(string.Format("MREMsrmntId = '{0}'", m_MsrmntId)).DeleteRows();
					TblMsrmntParams.Select(string.Format("MPMsrmntGID = '{0}'", m_MsrmntId)).DeleteRows();
					TblMsrmntFormulae.Select(string.Format("MFMsrmntGID = '{0}'", m_MsrmntId)).DeleteRows();
				}
			}
			else
			{
				// Lists that were never loaded leave the stored parameters and formulae untouched.
				if (BLstMsrmntParams != null && BLstMsrmntFormulae != null) UpdateMeasurementCalculationData(TblMsrmntParams, TblMsrmntFormulae,
					BLstMsrmntParams.ToList(), BLstMsrmntFormulae.ToList(), MSRMNTGID);
				DoCallBack(MsrmntCallbackType.mctUpdateMsrmntChildren);
      }
		}
		/// <summary>
		/// Marks the parameter and formula rows keyed by id as deleted, skipping rows that are
		/// already deleted.
		/// </summary>
		private void ClearCalculationData(DataTable prmsTbl, DataTable formulaeTbl, Guid id)
		{
			//Clear old entries
			DataRow[] rows = prmsTbl.Select(String.Format("MPId = '{0}'", id));
			foreach (DataRow row in rows) if (row.RowState != DataRowState.Deleted) row.Delete();
			rows = formulaeTbl.Select(String.Format("MFId = '{0}'", id));
			foreach (DataRow row in rows) if (row.RowState != DataRowState.Deleted) row.Delete();
		}

		/// <summary>
		/// Replaces the stored rows instead of comparing them: every old row for id is deleted,
		/// then one new row is added per list item, stamped with the project, the measurement and
		/// id.
		/// </summary>
		private void UpdateMeasurementCalculationData(DataTable prmsTbl, DataTable formulaeTbl, List<MsrmntParam> prms, List<MsrmntFormula> formulae, Guid id)
		{
			ClearCalculationData(prmsTbl, formulaeTbl, id);
			//Create new parameters
			if (prms != null)
				foreach (MsrmntParam param in prms)
				{
					DataRow row = prmsTbl.NewRow();
					row["MPProjGID"] = MSRMNTProjGID;
					row["MPMsrmntGID"] = MSRMNTGID;
					row["MPId"] = id;
					row["MPCode"] = param.Code;
					row["MPValue"] = param.Value;
					row["MPType"] = param.Type;
					prmsTbl.Rows.Add(row);
        }
			//Create new formulae
			if (formulae != null)
				foreach (MsrmntFormula formula in formulae)
				{
					DataRow row = formulaeTbl.NewRow();
					row["MFProjGID"] = MSRMNTProjGID;
					row["MFMsrmntGID"] = MSRMNTGID;
					row["MFId"] = id;
					row["MFCode"] = formula.Code;
					row["MFDescr"] = formula.Descr;
					row["MFFormula"] = formula.Formula;
					row["MFValue"] = formula.Value;
					formulaeTbl.Rows.Add(row);
				}
		}
		/// <summary>
		/// Gives the children of parentId the positions 1..n in their existing Pos order and
		/// recurses into type 3 children. Example: sibling positions 2, 5 and 9 become 1, 2 and 3.
		/// </summary>
		private void RenumberMsrmntParent(List<MsrmntTreeNode> nodes, Guid parentId)
		{
			IEnumerable<MsrmntTreeNode> siblings = nodes.Where(s => s.ParentId == parentId).OrderBy(s => s.Pos);
			int pos = 0;
			foreach (MsrmntTreeNode sibling in siblings)
			{
				sibling.Pos = ++pos;
				if (sibling.NodeType == NodeTypeRebars)
					RenumberMsrmntParent(nodes, sibling.Id);
			}
		}
		private void RenumberMsrmntTree()
		{
			// The root itself is left out, so numbering starts with its children. All measurement
			// rows are treated as type 3 and all element rows as type 4.
			List<MsrmntTreeNode> nodes = new List<MsrmntTreeNode>();
			foreach (DataRow dataRow in TblMsrmnt.Rows)
				if (dataRow.RowState != DataRowState.Deleted && RootMsrmntId != ilLIB.o2g(dataRow["ObjGID"]))
					nodes.Add(new MsrmntTreeNode()
					{
						Id = ilLIB.o2g(dataRow["ObjGID"]), ParentId = ilLIB.o2g(dataRow["ObjParentGID"]),
						NodeType = NodeTypeRebars, Pos = ilLIB.o2i(dataRow["ObjPos"], 0)
					});
			foreach (DataRow dataRow in TblMsrmntRebarElements.Rows)
				if (dataRow.RowState != DataRowState.Deleted)
					nodes.Add(new MsrmntTreeNode()
					{
						Id = ilLIB.o2g(dataRow["ObjGID"]), ParentId = ilLIB.o2g(dataRow["ObjParentGID"]),
						NodeType = NodeTypeRebarElmnt, Pos = ilLIB.o2i(dataRow["ObjPos"], 0)
					});
			RenumberMsrmntParent(nodes, RootMsrmntId);
			// Only changed ObjPos values are written, so unchanged rows are not marked Modified.
			foreach (MsrmntTreeNode node in nodes)
			{
				DataRow[] rows = (node.NodeType == NodeTypeRebarElmnt ? TblMsrmntRebarElements : TblMsrmnt).Select(String.Format("ObjGID = '{0}'", node.Id));
				if (ilLIB.o2i(rows[0]["ObjPos"], 0) != node.Pos) rows[0]["ObjPos"] = node.Pos;
			}
		}
		public override void BeforeUndo(IAction action, MsrmntActionState actionState)
		{
			// For actions in add mode the root search is skipped, and the action state's id
			// becomes both ids.
			if (action is MsrmntAction)
				SetMsrmntIds(actionState.MsrmntId, (action as MsrmntAction).MsrmntActionMode != MsrmntActionMode.mamAdd);
		}
		public override void AfterUndo(IAction action, MsrmntActionState actionState)
		{
			//To be safe, update visibility of all rebars in sheet
			foreach (DataRow dataRow in TblMsrmntRebarElements.Rows)
				if (dataRow.RowState != DataRowState.Deleted)
				{
					RebarElmnt rebarElmnt = new RebarElmnt(this, dataRow);
					rebarElmnt.FigureVisibility();
				}
		}
		protected override bool BeforeSave()
		{
			// Values are calculated and positions renumbered before the base save runs.
			Calc();
			RenumberMsrmntTree();
			return base.BeforeSave();
		}
		protected override void AfterSave(bool saveSuccessful)
		{
			// The shared tree is refreshed only after a successful save.
			if (saveSuccessful) m_RebarsTree.Update(this);
			base.AfterSave(saveSuccessful);
		}
		#endregion
		#endregion

		//Duplicate
		#region Duplicate
		private void ClearExtraMsrmnts(Guid sourceMsrmntId)
		{
			// An empty source id keeps every row. Otherwise rows of other measurements are
			// deleted, and AcceptChanges drops them, so they are not saved as deletions.
			if (sourceMsrmntId == Guid.Empty) return;
			TblMsrmnt.Select(string.Format("MSRMNTGID <> '{0}'", sourceMsrmntId)).DeleteRows();
			TblMsrmnt.AcceptChanges();
			TblMsrmntFormulae.Select(string.Format("MFMsrmntGID <> '{0}'", sourceMsrmntId)).DeleteRows();
			TblMsrmntFormulae.AcceptChanges();
			TblMsrmntParams.Select(string.Format("MPMsrmntGID <> '{0}'", sourceMsrmntId)).DeleteRows();
			TblMsrmntParams.AcceptChanges();
			TblMsrmntRebarElements.Select(string.Format("MREMsrmntId <> '{0}'", sourceMsrmntId)).DeleteRows();
			TblMsrmntRebarElements.AcceptChanges();
		}
		/// <summary>
		/// Builds an independent copy of the source measurement on NewLayer with new ids for the
		/// measurement and for each rebar element. Figure extended properties are repointed, and
		/// every element's code is regenerated and saved.
		/// </summary>
		public override MsrmntBase Duplicate(MsrmntDuplicateInfo msrmntDuplicateInfo)
		{
			//Clear figsV0 from layer
			REShapeUtils.ClearFigsV0(msrmntDuplicateInfo.NewLayer);

			//Get the new msrmnt
			MsrmntRebars newMsrmnt = new MsrmntRebars(OperationId, Proj, m_MsrmntCallBack);
			newMsrmnt.m_MsrmntDataset = MsrmntDataset.Copy(); //Copy data
			newMsrmnt.MSRMNTLayer = msrmntDuplicateInfo.NewLayer;
			newMsrmnt.ClearExtraMsrmnts(msrmntDuplicateInfo.SourceMsrmntId);
			// After ClearExtraMsrmnts and AcceptChanges, this is the source row in the Unchanged
			// state, which SetAdded requires; the row is then saved as a new insert.
			DataRow row = newMsrmnt.TblMsrmnt.Rows[0];
			row.SetAdded();
			newMsrmnt.MSRMNTGID = Guid.NewGuid(); //Change Id
			newMsrmnt.RootMsrmntId = newMsrmnt.MSRMNTGID;

			//MSRMNTDescr
			newMsrmnt.MSRMNTDescr = newMsrmnt.MSRMNTLayer.Name;
			exnExtensions.UpdateXProp(newMsrmnt.MSRMNTLayer, "MSRMNTGID", newMsrmnt.MSRMNTGID.ToString());
			row["ObjGID"] = newMsrmnt.MSRMNTGID;
			row["ObjParentGID"] = msrmntDuplicateInfo.ParentId;
			// An ObjPos of 0 means placement after the highest position under the parent.
			row["ObjPos"] = msrmntDuplicateInfo.ObjPos == 0 ?
				Proj.Services.ProjectsHostServices.GetMaxBranchPos(msrmntDuplicateInfo.ParentId) + 1 : msrmntDuplicateInfo.ObjPos;
			// Each child table is passed with its measurement-id column and the new measurement
			// id.
			DuplicateTable(newMsrmnt.TblMsrmntFormulae, "MFMsrmntGID", newMsrmnt.MSRMNTGID);
			DuplicateTable(newMsrmnt.TblMsrmntParams, "MPMsrmntGID", newMsrmnt.MSRMNTGID);
			DuplicateTable(newMsrmnt.TblMsrmntRebarElements, "MREMsrmntId", newMsrmnt.MSRMNTGID);

			//Update MREId & figures
			vdEntities entities = msrmntDuplicateInfo.NewLayer.GetReferenceObjects();
			DataSet ds = new DataSet();
			// Loads the sheet's existing rebar elements, which GetCode uses when assigning new
			// codes.
			Proj.Services.LoadData(Guid.Empty, ds, new DataItem[] { DataItem.MsrmntRebarElmnts}, new string[] { Proj.ProjGID.ToString() },
				new object[] { new RebarElmntsLoadParams() {SheetId = newMsrmnt.MSRMNTDRNGGID} });
			//Order rows by Code ASC
			DataRow[] rows = newMsrmnt.TblMsrmntRebarElements.Select("", "MRECode Asc");
			foreach (DataRow dataRow in rows)
			{
				string srcMreId = dataRow["MREId"].ToString();
				Guid mreId = Guid.NewGuid();
				dataRow["ObjGID"] = mreId;
				dataRow["MREId"] = mreId;
				// Formula and parameter rows keyed by the old MREId are moved to the new id.
				foreach (DataRow row2 in newMsrmnt.TblMsrmntFormulae.Rows)
					if (string.Compare(row2["MFId"].ToString(), srcMreId, true) == 0) row2["MFId"] = mreId;
				foreach (DataRow row2 in newMsrmnt.TblMsrmntParams.Rows)
					if (string.Compare(row2["MPId"].ToString(), srcMreId, true) == 0) row2["MPId"] = mreId;
				// The main figure is found by type reftMain and the old MREId, and its id is kept.
				// If none is found, mainFigId stays 0.
				ulong mainFigId = 0;
				foreach (vdFigure fig in entities)
				  if (string.Compare(fig.GetXPropStr("MREFigType"), ((int)RebarElmntFigType.reftMain).ToString()) == 0 && string.Compare(fig.GetXPropStr("MREId"), srcMreId) == 0)
				  {
						fig.SetXProp("MREId", mreId);
						mainFigId = fig.LrFigId();
						break;
				  }
				// Auxiliary figures get the new MREId, and their MainFigId is repointed only if
				// they already had one.
				foreach (vdFigure fig in entities) //Update aux figures main figure id
					if (fig.LrFigId() != mainFigId && string.Compare(fig.GetXPropStr("MREId"), srcMreId) == 0)
					{
						fig.SetXProp("MREId", mreId);
						if (!string.IsNullOrEmpty(fig.GetMsrmntXPropStr(MsrmntXPropsEnum.MainFigId)))
							fig.SetMsrmntXProp(MsrmntXPropsEnum.MainFigId, mainFigId);
					}
				RebarElmnt rebarElmnt = new RebarElmnt(newMsrmnt, dataRow);
				rebarElmnt.MRECode = RebarElmnt.GetCode(Proj, msrmntDuplicateInfo.NewLayer.Document, mreId,
					newMsrmnt.MSRMNTDRNGGID, ds.Tables[0], newMsrmnt.TblMsrmntRebarElements);
				rebarElmnt.Save(false, null, true);
			}
			return newMsrmnt;
		}
		#endregion
	}
	#endregion
	#endregion
}
