/*
 * Copies one column's value from a chosen value node onto the measurement rows that follow it, and
 * checks measurement names on a sheet for clashes. FillDownValues is a stateful tree operation: it
 * leaves nodes alone until it meets the value node, and from then on writes that node's value into
 * every measurement-type node it is handed, so the result depends on the order the nodes are
 * visited. CheckMsrmntNames acts only on sheet nodes. It compares the measurements being edited on
 * that sheet against the sheet's other measurements and raises an exception on the first name that
 * matches, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using ObroRel.Msrmnts2d;
using ObroRel.Drawing;
using ObroRel.MeasurementsLabelling;
using HostServices;
using ILVSLib;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;

namespace ObroRel.Project.PanelControls.Actions
{
    public class FillDownValues : TreeListOperation
    {
        /// <summary>
        /// Form that supplies NodeType for classifying nodes.
        /// </summary>
        private MsrmntsEditFrm m_MsrmntsEditFrm;
        /// <summary>
        /// Source node: its value in m_UpdateClmn is copied onto later nodes. It is never
        /// overwritten itself.
        /// </summary>
        private TreeListNode m_ValueNode;
        private TreeListColumn m_UpdateClmn;
        /// <summary>
        /// Stays false until the value node has been visited, so nodes visited before it keep their
        /// values.
        /// </summary>
        private bool doUpdate = false;

        public FillDownValues(MsrmntsEditFrm frm, TreeListNode valueNode, TreeListColumn updateClmn)
        {
            m_MsrmntsEditFrm = frm;
            m_ValueNode = valueNode;
            m_UpdateClmn = updateClmn;
        }

        public override void Execute(TreeListNode node)
        {
            if (doUpdate)
            {
                // Only measurement nodes are written, so sheet or group nodes after the value node
                // are skipped while filling continues past them.
                if (m_MsrmntsEditFrm.NodeType(node) == (int)MsrmTreeNodeTypes.ntMsrmnt)
                    node.SetValue(m_UpdateClmn, m_ValueNode.GetValue(m_UpdateClmn));
            }
            else
                doUpdate = (node == m_ValueNode);

            // Runs for every visited node, whether or not it was changed.
            node.TreeList.EndCurrentEdit();
        }
    }

    /// <summary>
    /// Provjera da li dvije mjere imaju isti naziv
    /// </summary>
    public class CheckMsrmntNames : TreeListOperation
    {
        /// <summary>
        /// Supplies the node type, the id column, the edit tree and the project.
        /// </summary>
        MsrmntsEditFrm m_MsrmntsEditFrm;

        public CheckMsrmntNames(MsrmntsEditFrm frm)
        {
            m_MsrmntsEditFrm = frm;
        }

        public override void Execute(TreeListNode node)
        {
            // Only sheet nodes are checked; a single pass over the tree covers each sheet once.
            if (m_MsrmntsEditFrm.NodeType(node) != (int)MsrmTreeNodeTypes.ntSheet)
                return;

            // The node's id column must hold text in Guid format, or the Guid constructor throws.
            Guid sheetId = new Guid(node.GetValue(m_MsrmntsEditFrm.tlcId).ToString());

            // Measurements under this sheet that are taken from the edit tree, which holds the
            // rows being changed together.
            List<Msrmnt2dTreeNode> editedMsrmnts = m_MsrmntsEditFrm.m_Msrmnts2dEditTree.MsrmntsTreeNodes.ToList().FindAll(msrmnt =>
                            msrmnt.NodeType == (int)MsrmTreeNodeTypes.ntMsrmnt && msrmnt.ParentId == sheetId);

            // The sheet's measurements from the project tree, minus those with the same Id in the
            // edit set, leaving only untouched ones. Edited measurements are therefore never
            // compared with each other.
            List<Msrmnt2dTreeNode> sheetMsrmnts = m_MsrmntsEditFrm.m_Proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId).FindAll(msrmnt =>
                    editedMsrmnts.Find(mm => msrmnt.Id == mm.Id) == null);

            //Ako postoji mjera u stablu koja nije visestruko selektovana a ima isti naziv kao jedna od selektovanih mjera, onda generisati izuzetak
            foreach(Msrmnt2dTreeNode nd in editedMsrmnts)
            {
                // Case-insensitive match on Descr, so "Wall" and "WALL" clash.
                List<Msrmnt2dTreeNode> lstMsrmnt = sheetMsrmnts.ToList().FindAll(msrmnt => nd.Id != msrmnt.Id && String.Compare(nd.Descr, msrmnt.Descr, true) == 0) ;
                if (lstMsrmnt.Count > 0)
                    ilLIB.ThrowException(nd.Descr);
            }
        }
    }
}
