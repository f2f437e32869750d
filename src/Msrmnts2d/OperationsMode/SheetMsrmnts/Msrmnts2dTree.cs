/*
 * Builds and maintains a flat, bindable list of tree nodes for 2D measurements: drawing folders,
 * drawings or sheets, and the door, window and opening measurements of one group. Load fetches
 * three tables in one service call, maps each table to nodes, merges them and then prunes entries
 * through the base class's ClearEmptyEntries. Update keeps that list in step with one edited
 * measurement by removing, refreshing or adding its node. GetSheetMsrmntsTreeNodes returns the
 * measurement nodes under one sheet. Load must run before the other two methods, since both read
 * MsrmntsTreeNodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObroRel.Msrmnts2d.Common;
using HostServices;
using VectorDraw.Professional.vdObjects;

namespace ObroRel.Msrmnts2d.OperationsMode
{
    public class Msrmnts2dTree : MsrmntsTree
    {
    #region Fields

        /// <summary>
        /// Null until Load runs, and each Load replaces it with a new list, so anything still
        /// holding the previous instance stops seeing changes.
        /// </summary>
        public BindingList<Msrmnt2dTreeNode> MsrmntsTreeNodes;

    #endregion Fields

    #region Constructors

        public Msrmnts2dTree(ProjectDomain proj) : base(proj) { }

    #endregion Constructors

    #region MsrmntsTree

        public override void Load(int groupId, bool clearSheets)
        {
            // Saved so the caller's cursor is restored in the finally block even if loading
            // throws.
            Cursor cursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The items, conditions and parameters arrays are parallel: index 0 yields
                // Tables[0] (folders), index 1 drawings and index 2 measurements, matching the
                // table reads below.
                DataItem[] items = new DataItem[] { DataItem.DrawingsFolders, DataItem.Drawings, DataItem.Measurements };

                string[] sExtrConds = new string[] { Proj.ProjGID.ToString(), Proj.ProjGID.ToString(), Proj.ProjGID.ToString() };

                // Folders take no parameters, drawings are limited to the Predefined and
                // CreateMeasurements modes, and measurements to the given group and the door,
                // window, horizontal and vertical opening types.
                object[] oParams = new object[] { null, new DrawingsLoadParams { OperationMode = new int[] { (int) DrawingOperationMode.Predefined, (int) DrawingOperationMode.CreateMeasurements } }, new MeasurementsLoadParams { MsrmntsGroupId = groupId, MsrmntType = new[] { (int)MsrmntType.Door, (int)MsrmntType.Window, (int)MsrmntType.HorzOpening, (int)MsrmntType.VertOpening } } };

                DataSet res = Proj.Services.LoadData(Guid.Empty, null, items, sExtrConds, oParams);

                IEnumerable<Msrmnt2dTreeNode> drNodes = from folder in res.Tables[0].AsEnumerable() select new Msrmnt2dTreeNode()
                {
                     Id = folder.Field<Guid>("ObjGID")
                    ,ParentId = folder.Field<Guid>("ObjParentGID")
                    ,Code = ""
                    ,Descr = folder.Field<string>("FldrDescr")
                    ,Pos = folder.Field<int>("ObjPos")
                    ,NodeType = MsrmntsTreeNodeType.FOLDER
                };

                // A drawing row whose ObjType matches the drawing type string becomes a DRAWING
                // node, and every other row becomes a SHEET.
                IEnumerable<Msrmnt2dTreeNode> fNodes = from drawing in res.Tables[1].AsEnumerable() select new Msrmnt2dTreeNode()
                {
                    Id = drawing.Field<Guid>("ObjGID")
                    , ParentId = drawing.Field<Guid>("ObjParentGID")
                    , Code = ""
                    , Descr = drawing.Field<string>("DRNGTitle")
                    , Pos = drawing.Field<int>("ObjPos")
                    , NodeType = drawing.Field<string>("ObjType") == CommonInfo.GetDrawingTreeNodeTypeStr(DrawingTreeNodeType.DRAWING) ? MsrmntsTreeNodeType.DRAWING : MsrmntsTreeNodeType.SHEET
                };

                // Query Measurements DataTable

                IEnumerable<Msrmnt2dTreeNode> mNodes = from msrmnt in res.Tables[2].AsEnumerable() select new Msrmnt2dTreeNode(msrmnt);

                // Union drops duplicates by the node type's equality and keeps this order: folders
                // first, then drawings and sheets, then measurements.
                MsrmntsTreeNodes = new BindingList<Msrmnt2dTreeNode>(drNodes.Union(fNodes).Union(mNodes).ToList());

                ClearEmptyEntries<Msrmnt2dTreeNode>(MsrmntsTreeNodes, clearSheets);
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

        public void Update(MsrmntBase msrmnt)
        {
            // This is a deferred query, so it is re-evaluated each time it is enumerated, and
            // Count and First below see the list as it stands at that moment.
            var sMsrmnts = MsrmntsTreeNodes.Where(s => s.Id == msrmnt.MsrmntIdOriginal);

            // Only a single-row measurement table is handled, and with zero or several rows the
            // tree is left unchanged.
            if (msrmnt.TblMsrmnt.Rows.Count == 1)
            {
                // A deleted measurement removes its node. If no node matched, FirstOrDefault
                // yields null and Remove finds nothing to remove.
                if (msrmnt.TblMsrmnt.Rows[0].RowState == DataRowState.Deleted)
                    MsrmntsTreeNodes.Remove(sMsrmnts.FirstOrDefault());
                else
                {
                    if (sMsrmnts.Count() > 0)
                    {
                        sMsrmnts.First().UpdateNode(msrmnt as Msrmnt2d);
                    }
                    else
                    {
                        // No node carries the original id yet, so a new node is filled from the
                        // measurement and appended.
                        Msrmnt2dTreeNode newMsrmnt2dTreeNode = new Msrmnt2dTreeNode();
                        newMsrmnt2dTreeNode.UpdateNode(msrmnt as Msrmnt2d);

                        MsrmntsTreeNodes.Add(newMsrmnt2dTreeNode);
                    }
                }
            }
        }

        public List<Msrmnt2dTreeNode> GetSheetMsrmntsTreeNodes(Guid sheetId)
        {
            // Keeps only MEASUREMENT nodes whose parent is the sheet itself, and yields an empty
            // list when none match.
            List<Msrmnt2dTreeNode> l = MsrmntsTreeNodes.ToList().FindAll(delegate(Msrmnt2dTreeNode node)
            {
                return (node.NodeType == MsrmntsTreeNodeType.MEASUREMENT && node.ParentId == sheetId);
            });

            return l.ToList();
        }

        #endregion MsrmntsTree
    }
}
