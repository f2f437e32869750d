/*
 * Builds and maintains a flat, bindable tree of drawing folders, drawings, rebar measurements and
 * rebar elements, with nodes linked by ParentId. Load fills Nodes4View from four data tables.
 * Update merges one saved measurement into the list and corrects WBS quantities by the change in
 * rebar element weights. UpdateNode applies one element's new weight up its chain of measurement
 * ancestors. RebuildCodes renumbers element codes on one sheet, rewrites the matching label
 * attributes in the sheet drawing, and saves both rows and drawing. The sheet document is held in
 * fields from RebuildCodes until the AfterSave callback writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObroRel.Common;
using ObroRel.Project;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using System.Data;
using HostServices;
using DevExpress.XtraTreeList.Nodes;
using RsrcMngr;
using ILVSLib;
using System.Windows.Forms;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using exnHost;

namespace ObroRel.Data.Rebars
{
    /// <summary>
    /// Rebar-measurement variant of MsrmntsTree; the loading, merging and weight propagation all
    /// work on the single Nodes4View list, never on a nested structure.
    /// </summary>
    public class RebarsTree : MsrmntsTree
    {
        /// <summary>
        /// All levels live in one list: NodeType 0 folder, 1 or 2 drawing entry, 3 measurement, 4
        /// rebar element. Lookups use SingleOrDefault on Id, so two nodes sharing an Id make those
        /// lookups throw.
        /// </summary>
        public BindingList<MsrmntRebarsTreeNode> Nodes4View;

        /// <summary>
        /// Set by RebuildCodes before it saves and read by AfterSave, which writes this document
        /// back for m_SheetId.
        /// </summary>
        private vdDocument m_Doc = null;
        private Guid m_SheetId = Guid.Empty;

        public RebarsTree(ProjectDomain proj) : base (proj) { }

        /// <summary>
        /// Reloads the whole list for one measurement group, replacing any earlier Nodes4View
        /// instance, and restores the caller's cursor in the finally block.
        /// </summary>
        public override void Load(int groupId, bool clearSheets)
        {
            Cursor saveCrsr = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The DataItem, project-id and parameter arrays are positional, so Tables[0..3]
                // come back as folders, drawings (operation modes 0 and 2), rebar measurements of
                // groupId, and rebar elements; the projections below depend on that order.
                DataSet ds = Proj.Services.LoadData(Guid.Empty, null, new DataItem[] { DataItem.DrawingsFolders, DataItem.Drawings, DataItem.Measurements, DataItem.RebarElements }, new string[] { Proj.ProjGID.ToString(), Proj.ProjGID.ToString(), Proj.ProjGID.ToString(), Proj.ProjGID.ToString() },
                                       new object[] {
                                                        null,
                                                        new DrawingsLoadParams { OperationMode = new int[] { 0, 2 } },
                                                        new MeasurementsLoadParams { MsrmntsGroupId = groupId, MsrmntType = new int[] { MeasurementType._100_RebarMeasurement } },
                                                        null
                                                    }
                                      );

                var nodesFolders = from folder in ds.Tables[0].AsEnumerable()
                                   select new MsrmntRebarsTreeNode()
                                   {
                                       Id = folder.Field<Guid>("ObjGID"),
                                       ParentId = folder.Field<Guid>("ObjParentGID"),
                                       Code = "",
                                       Descr = folder.Field<string>("FldrDescr"),
                                       Pos = folder.Field<int>("ObjPos"),
                                       NodeType = 0
                                   };
                var nodesDrawings = from drawing in ds.Tables[1].AsEnumerable()
                                    select new MsrmntRebarsTreeNode()
                                    {
                                        Id = drawing.Field<Guid>("ObjGID"),
                                        ParentId = drawing.Field<Guid>("ObjParentGID"),
                                        Code = "",
                                        Descr = drawing.Field<string>("DRNGTitle"),
                                        Pos = drawing.Field<int>("ObjPos"),
                                        NodeType = drawing.Field<string>("ObjType") == CommonInfo.GetDrawingTreeNodeTypeStr(DrawingTreeNodeType.Drawing) ? 1 : 2
                                    };

                var nodesMeasurements = from msrmnt in ds.Tables[2].AsEnumerable()
                                        select new MsrmntRebarsTreeNode()
                                        {
                                            Id = msrmnt.Field<Guid>("ObjGID"),
                                            ParentId = msrmnt.Field<Guid>("ObjParentGID"),
                                            SheetId = msrmnt.Field<Guid>(("MSRMNTDRNGGID")),
                                            Code = "",
                                            Descr = msrmnt.Field<string>("MSRMNTDescr"),
                                            Pos = msrmnt.Field<int>("ObjPos"),
                                            NodeType = 3,
                                            Clr = msrmnt.Field<int>("MSRMNTColor"),
                                            Visible = 0,
                                            MsrmntType = Convert.ToInt32(msrmnt["MSRMNTType"].ToString()),
                                            CategId = msrmnt.Field<Guid>(("MSRMNTMCGID")),
                                            Value = ilLIB.o2d(msrmnt.Field<object>("MSRMNTValue")),
                                            Comments = msrmnt.Field<string>("MSRMNTComments")
                                        };

                // Element nodes are built by the same routine Update uses, so loaded and merged
                // nodes carry identical fields.
                var nodesRebarElmnts = from re in ds.Tables[3].AsEnumerable()
                                       select CreateRebarElmntNode(re);

                Nodes4View = new BindingList<MsrmntRebarsTreeNode>(nodesFolders.Union(nodesDrawings).Union(nodesMeasurements).Union(nodesRebarElmnts).ToList());

                // Pruning of empty entries is left to the base class; clearSheets is passed
                // through unchanged.
                ClearEmptyEntries<MsrmntRebarsTreeNode>(Nodes4View, clearSheets);
            }
            finally
            {
                Cursor.Current = saveCrsr;
            }
        }

        /// <summary>
        /// Merges the saved state of one measurement into Nodes4View. Each WBS package touched by a
        /// rebar element gets old weights subtracted and new weights added, so only the net change
        /// reaches the WBS Qnt column.
        /// </summary>
        public void Update(MsrmntRebars msrmnt)
        {
            try
            {
                // The START and END busy messages bracket the whole merge; the finally block sends
                // END even if the merge throws.
                HostServices.Notifications.NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Busy, Proj.ProjGID, "START"));
                // WBS package id to net weight change for this call.
                Dictionary<Guid, double> WBSNodesUpdatedWithMsrmnts = new Dictionary<Guid, double>();

                //delete measurements
                var msrmntNodes2Del = GetNodes<MsrmntRebarsTreeNode>(Nodes4View, msrmnt.RootMsrmntId);
                // Any node under the measurement root whose Id is in neither the measurement table
                // nor the element table is removed from the list.
                foreach (var msNode in msrmntNodes2Del)
                {
                    bool deleted = false;
                    DataRow[] dra = msrmnt.TblMsrmnt.Select(string.Format("MSRMNTGID = '{0}'", msNode.Id));
                    if (dra.Length == 0) //not found
                    {
                        dra = msrmnt.TblMsrmntRebarElements.Select(string.Format("MREId = '{0}'", msNode.Id));
                        if (dra.Length == 0) //not found
                        {
                            Nodes4View.Remove(msNode as MsrmntRebarsTreeNode);
                            deleted = true;
                        }
                    }

                    // Only element nodes reach the inner block, deleted or not; their previous
                    // weight is subtracted here and the current weight is added back below, so
                    // deleted elements leave a pure negative change.
                    if (!deleted || msNode.NodeType == 4)
                    {
                        if (msNode.NodeType == 4)
                        {
                            Guid wpgid = (msNode as MsrmntRebarsTreeNode).MREWBSId;
                            double upd = 0;
                            if (wpgid != Guid.Empty)
                                if (!WBSNodesUpdatedWithMsrmnts.TryGetValue(wpgid, out upd))
                                    WBSNodesUpdatedWithMsrmnts.Add(wpgid, -msNode.Value);
                                else
                                    WBSNodesUpdatedWithMsrmnts[wpgid] = upd - msNode.Value;
                        }
                    }
                }

                //update units first
                foreach (DataRow dr in msrmnt.TblMsrmnt.Rows)
                {
                    // Measurement rows are applied before element rows, matching the order of the
                    // comment above.
                    MsrmntRebarsTreeNode mtn = Nodes4View.SingleOrDefault(x => x.Id == new Guid(dr["MSRMNTGID"].ToString()));
                    if (mtn == null)
                    {
                    
                        mtn = new MsrmntRebarsTreeNode();
                        mtn.UpdateNode(msrmnt, dr);
                        Nodes4View.Add(mtn);
                    }
                    else
                        mtn.UpdateNode(msrmnt, dr);
                }
                foreach (DataRow dr in msrmnt.TblMsrmntRebarElements.Rows)
                {
                    MsrmntRebarsTreeNode mtn = Nodes4View.SingleOrDefault(x => x.Id == new Guid(dr["MREId"].ToString()));
                    bool add = mtn == null;
                    // Passing the existing node refreshes it in place, so bindings that hold it
                    // see the new values.
                    mtn = CreateRebarElmntNode(dr, mtn);
                    if (add)
                        Nodes4View.Add(mtn);
                    // Example: an element moves from 10 to 12 in package P; the removal pass
                    // stored -10, this adds 12, and P's Qnt grows by 2.
                    if (mtn.MREWBSId != Guid.Empty)
                        if (!WBSNodesUpdatedWithMsrmnts.ContainsKey(mtn.MREWBSId))
                            WBSNodesUpdatedWithMsrmnts.Add(mtn.MREWBSId, mtn.Value);
                        else
                            WBSNodesUpdatedWithMsrmnts[mtn.MREWBSId] += mtn.Value;

                }

                //update WBS tree with all nodes that have been referenced by slave measurements
                foreach (var item in WBSNodesUpdatedWithMsrmnts)
                {
                    DataRow[] dr = Proj.WBSMeasurementsTree.Select(string.Format("WPGID = '{0}'", item.Key));
                    // A package is changed only when exactly one WBS row matches; zero or several
                    // matches leave Qnt as it is.
                    if (dr.Length == 1)
                        dr[0]["Qnt"] = ilLIB.o2d(dr[0]["Qnt"]) + item.Value;
                }
                
                //eventualy renumber if after deletion because measurements on different pages
                if (msrmnt.MsrmntRowStateOriginal == DataRowState.Deleted && msrmnt.RootMsrmntId == msrmnt.MsrmntIdOriginal)
                    Renumber<MsrmntRebarsTreeNode>(Nodes4View, msrmnt.MsrmntSheetIdOriginal);
            }
            finally
            {
                HostServices.Notifications.NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Busy, Proj.ProjGID, "END"));
            }
        }

        /// <summary>
        /// Maps one element row onto a node, new when mtn1 is null, otherwise the given one.
        /// NodeType is always 4, Value is the weight, and Code and Descr are mirrored into MRECode
        /// and MREDescr.
        /// </summary>
        private MsrmntRebarsTreeNode CreateRebarElmntNode(DataRow dr, MsrmntRebarsTreeNode mtn1 = null)
        {
            MsrmntRebarsTreeNode mtn = mtn1 == null ? new MsrmntRebarsTreeNode() : mtn1;
            mtn.Id = new Guid(dr["MREId"].ToString());
            mtn.ParentId = new Guid(dr["MREMsrmntId"].ToString());
            mtn.Descr = dr["MREDescr"].ToString();
            mtn.Code = dr["MRECode"].ToString();
            mtn.NodeType = 4;
            mtn.Value = Convert.ToDouble(dr["MREWeight"].ToString());
            mtn.Pos = Convert.ToInt32(dr["ObjPos"].ToString());
            mtn.MRECode = mtn.Code;
            mtn.MREDescr = mtn.Descr;
            mtn.MREWeight = ilLIB.o2d(dr["MREWeight"]);
            mtn.MRERebarTypeId = new Guid(dr["MRERebarTypeId"].ToString());
            mtn.MRELength = ilLIB.o2d(dr["MRELength"]);
            mtn.MREVisibilityMode = ilLIB.o2i(dr["MREVisibilityMode"], 0);
            mtn.MREMarkingFig = dr["MREMarkingFig"].ToString();
            mtn.MRERebarSizeCode = dr["MRERebarSizeCode"].ToString();
            mtn.MREBarsNo = ilLIB.o2i(dr["MREBarsNo"], 0);
            mtn.MREElmntsNo = ilLIB.o2i(dr["MREElmntsNo"], 0);
            mtn.MRESpacing = ilLIB.o2d(dr["MRESpacing"]);
            mtn.MREAllctnLen = ilLIB.o2d(dr["MREAllctnLen"]);
            // A DBNull shape image becomes null rather than an empty array.
            mtn.MREShpImage = dr["MREShpImage"] == DBNull.Value ? null : (byte[])dr["MREShpImage"];
            mtn.MREWBSId = ilLIB.o2g(dr["MREWBSId"]);
            mtn.MRERotation = ilLIB.o2i(dr["MRERotation"], 0);
            return mtn;
        }
        
        /// <summary>
        /// Save callback. It uses the caller's transaction when given, else the Sheet transaction
        /// from activeTransactions, so the drawing is written alongside the element rows.
        /// </summary>
        private void AfterSave(Dictionary<int, object> activeTransactions, object txn)
        {
            object txn1 = txn != null ? txn : Proj.Services.GetTransactionOnDB(DataItem.Sheet, activeTransactions);
            Proj.ProjectDrawingsManagement.DocToDB(m_SheetId, m_Doc, txn1);
        }

        /// <summary>
        /// Assigns codes lhp+counter to the element nodes in the given order and mirrors each code
        /// onto its drawing label. rhpCntr is a value parameter, so the caller's counter is not
        /// advanced.
        /// </summary>
        public void RebuildCodes(Guid operationId, Guid sheetId, List<TreeListNode> nodes, string lhp, int rhpCntr, bool StrctrlElmntNodes)
        {
            //structure codes duplicates not likely -----------------
            DataSet ds = new DataSet();
            // Only this sheet's rebar elements are loaded; element nodes whose Id is not among
            // them get no code and use no number.
            Proj.Services.LoadData(operationId, ds, new DataItem[] { DataItem.RebarElements },
                                                    new string[] { Proj.ProjGID.ToString() },
                                                    new object[] { new RebarElmntsLoadParams
                                                                    {
                                                                        SheetId = sheetId
                                                                    }
                                                                  }
                                    );
            DataTable dt = ds.Tables[0];

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // These must be set before SaveData, because the AfterSave callback reads them.
                m_SheetId = sheetId;
                m_Doc = Proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());

                foreach (TreeListNode tn in nodes)
                {
                    if(ilLIB.ToInt(tn.GetValue("NodeType"), -1) == 4)
                    {
                        object reId = tn.GetValue("Id");
                        DataRow[] drs = dt.Select(string.Format("MREId = '{0}'", reId));
                        if(drs.Length == 1)
                        {
                            // Example: lhp "R" and rhpCntr 5 give R5, R6, R7 to the first three
                            // matching element nodes.
                            string code = lhp + rhpCntr.ToString();
                            rhpCntr++;
                            if(StrctrlElmntNodes)
                            {
                                //check if code exists ------------------
                                DataRow[] drs1 = dt.Select(string.Format("MRECode = '{0}'", code.Replace("'", "''")));
                                foreach (DataRow dr in drs1)
                                {
                                    List<TreeListNode> reFound = nodes.Where(re => string.Compare(re.GetValue("Id").ToString(), dr["MREId"].ToString(), true) == 0).ToList();
                                    // A row already holding the new code is a conflict only when
                                    // it is outside the nodes being renumbered, because those rows
                                    // receive new codes in this same pass.
                                    if (reFound.Count() == 0)
                                        ilLIB.MessageException(string.Format(ResourceMngr.rsrcGetMessage("CodeExistsEx"), code));
                                }
                                //---------------------------------------
                            }

                            // The element's parent tree node is its measurement; that Id selects
                            // the layer tagged with MSRMNTGID.
                            Guid sheetId1 = new Guid(tn.ParentNode.GetValue("Id").ToString());
                            vdLayer lr = m_Doc.GetLayerOnXProp("MSRMNTGID", sheetId1.ToString());
                            vdEntities ens = lr.GetReferenceObjects();
                            foreach (vdFigure item in ens)
                            {
                                // The first insert on that layer flagged as a label for this
                                // element gets the new No attribute; later matches are left
                                // untouched.
                                if (item is vdInsert && item.GetXPropStr("IsLabel") == "1" && item.GetXPropStr("MREId") == reId.ToString())
                                {
                                    (item as vdInsert).AssignAttribute("No", code);
                                    item.Update();
                                    break;
                                }

                            }

                            // The row is changed in ds, so the SaveData call below persists it.
                            drs[0]["MRECode"] = code;
                        }
                    }  
                }

                Proj.Services.SaveData(operationId, ds, null, null, new AfterSave(AfterSave), false);
            }
            finally
            {
                // The cursor is set to Default rather than restored to what it was before.
                Cursor.Current = Cursors.Default;
            }
        }

        //only instant _MREWeight(s) for rebar element leafs -----------------
        public void UpdateNode(Msrmnts2d.OperationsMode.Rebars.Data.RebarElmnt re)
        {
            // An element with no node in the list changes nothing, including the WBS quantity.
            MsrmntRebarsTreeNode nrtn = Nodes4View.SingleOrDefault(x => x.Id == re.MREId);
            if (nrtn != null)
            {
                nrtn.MREDescr = re.MREDescr;
                nrtn.MRECode = re.MRECode;
                double valOld = nrtn.Value;
                nrtn.Value = re.MREWeight;
                //brunch "leaf": RebarElement -> Measurement
                MsrmntRebarsTreeNode parent = Nodes4View.SingleOrDefault(x => x.Id == nrtn.ParentId);
                // The weight change climbs through consecutive measurement ancestors and stops at
                // the first node of another type. Example: 5 to 8 adds 3 to each. The parent is
                // assumed present; a null one throws.
                while (parent.NodeType == 3)
                {
                    parent.Value += (nrtn.Value - valOld);
                    parent = Nodes4View.SingleOrDefault(x => x.Id == parent.ParentId);
                }
                //-------------------
                //save weight quantification of rebar elements measured
                DataRow[] drWBS = Proj.WBSMeasurementsTree.Select(string.Format("WPGID = '{0}'", re.MREWBSId));
                // Qnt receives the same net change, here +3, only when exactly one WBS row
                // matches.
                if (drWBS.Length == 1)
                {
                    drWBS[0]["Qnt"] = ilLIB.o2d(drWBS[0]["Qnt"]) + re.MREWeight - valOld;
                }
            }
        }
    }
}
