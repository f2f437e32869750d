/*
 * Base class for measurement trees held in a BindingList<T> of MsrmntTreeNode items, linked by Id
 * and ParentId, with siblings ordered by a 1-based Pos. Derived classes fill the list through
 * Load. The helpers here remove childless nodes of low NodeType, renumber and reorder siblings,
 * update descriptions and collect subtrees. Move also writes the new order back through the
 * project's data services, keeping stored ObjPos and in-memory Pos in step. Items are cast with
 * 'as', so every element is expected to be a MsrmntTreeNode.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Extensions;
using ObroRel.Common;

namespace ObroRel.Msrmnts2d.Common
    {
    public class MsrmntsTree
        {
        protected ProjectDomain Proj;
        protected int IsLoading = 0;

        public MsrmntsTree(ProjectDomain proj)
            {
            Proj = proj;
            }

        /// <summary>
        /// Empty here; derived trees override it.
        /// </summary>
        public virtual void Load(int groupId, Boolean clearSheets)
            {

            }

        /// <summary>
        /// Removes nodes whose NodeType is below 2 (below 3 when clearSheets is set) and that have
        /// no children. The scan restarts after each removal, because the list cannot change under
        /// foreach and a removed child can leave its parent empty. It stops after a full pass with
        /// no removal.
        /// </summary>
        protected void ClearEmptyEntries<T>(BindingList<T> nodes, Boolean clearSheets)
            {
            int k = clearSheets ? 3 : 2;
            while (true)
                {
                Boolean found = false;
                foreach (T row in nodes)
                    {
                    MsrmntTreeNode nd = row as MsrmntTreeNode;
                    if (nd.NodeType < k)
                        {
                        int ind1 = nodes.FindIndex(s => (s as MsrmntTreeNode).ParentId == nd.Id);
                        if (ind1 < 0)
                            {
                            nodes.Remove(row);
                            found = true;
                            break;
                            }
                        }
                    }
                if (!found)
                    break;
                }
            }

        /// <summary>
        /// Sets Descr on the first node with the given Id; an unknown Id is ignored.
        /// </summary>
        public void UpdateDescr<T>(BindingList<T> nodes, Guid id, String descr)
            {
            int ind1 = nodes.FindIndex(s => (s as MsrmntTreeNode).Id == id);
            if (ind1 >= 0)
                (nodes[ind1] as MsrmntTreeNode).Descr = descr;
            }

        /// <summary>
        /// Gives the children of parentId positions 1..n in their current Pos order, closing gaps:
        /// positions 2, 5, 9 become 1, 2, 3.
        /// </summary>
        public void Renumber<T>(BindingList<T> nodes, Guid parentId)
            {
            var filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).ParentId == parentId).OrderBy(x => (x as MsrmntTreeNode).Pos);

            int i = 0;
            foreach (T node in filteredNodes)
                (node as MsrmntTreeNode).Pos = ++i;
            }

        /// <summary>
        /// Swaps a node with its previous or next sibling. The first node cannot move up, and the
        /// node whose Pos equals the sibling count cannot move down, which assumes positions run
        /// contiguously from 1 as Renumber leaves them.
        /// </summary>
        public void Move<T>(BindingList<T> nodes, Guid id, Boolean moveUp)
            {
            var filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).Id == id);
            if ((filteredNodes == null) || (filteredNodes.Count() == 0))
                return;

            MsrmntTreeNode nd = filteredNodes.First() as MsrmntTreeNode;
            if ((nd.Pos == 1) & moveUp)
                return;

            filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).ParentId == nd.ParentId);
            if ((nd.Pos == filteredNodes.Count()) & !moveUp)
                return;

            int pos1 = nd.Pos;
            int pos2 = moveUp ? nd.Pos - 1 : nd.Pos + 1;
            filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).ParentId == nd.ParentId & (s as MsrmntTreeNode).Pos == pos2);
            if (filteredNodes.Count() == 0)
                return;

            MsrmntTreeNode nd2 = filteredNodes.First() as MsrmntTreeNode;

            // The siblings' stored rows are loaded by parent, and their ObjPos values are swapped
            // and saved before the in-memory Pos values change, so if SaveData throws the list
            // keeps its old order.
            var ds = Proj.Services.LoadData(Guid.Empty, null, new HostServices.DataItem[] { HostServices.DataItem.ExnMsrmntsTreesProj }, new String[] { Proj.ProjGID.ToString() }, new Object[] { new HostServices.TreesLoadParams() { ParentId = nd.ParentId } });
            var row1 = ds.Tables[0].Select(String.Format(@"ObjPos = {0}", nd.Pos));
            var row2 = ds.Tables[0].Select(String.Format(@"ObjPos = {0}", pos2));
            row1[0][@"ObjPos"] = pos2;
            row2[0][@"ObjPos"] = nd.Pos;
            Proj.Services.SaveData(Guid.Empty, ds);
            nd2.Pos = nd.Pos;
            nd.Pos = pos2;
            }

        /// <summary>
        /// Collects the node with the given Id followed by all its descendants, depth first, into
        /// one shared list. An unknown Id adds nothing and returns the list as passed, or an empty
        /// one.
        /// </summary>
        public List<MsrmntTreeNode> GetNodes<T>(BindingList<T> nodes, Guid id, List<MsrmntTreeNode> nodesLst = null)
            {
            if (nodesLst == null)
                nodesLst = new List<MsrmntTreeNode>();

            var filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).Id == id);
            if (filteredNodes.Count() > 0)
                {
                MsrmntTreeNode nd = filteredNodes.First() as MsrmntTreeNode;
                nodesLst.Add(nd);
                filteredNodes = nodes.Where(s => (s as MsrmntTreeNode).ParentId == id);
                foreach (T node in filteredNodes)
                    {
                    nd = node as MsrmntTreeNode;
                    nodesLst = GetNodes(nodes, nd.Id, nodesLst);
                    }
                }
            return nodesLst;
            }
        }
    }
