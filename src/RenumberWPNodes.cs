using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace ObroRel
{
    /// <summary>
    /// Numbers the WBS nodes 1, 2, ... within each group, in the order they stand in the tree
    /// </summary>
    public class RenumberWPNodes : TreeListOperation
    {
        private WBSEditFrm m_Frm;

        public RenumberWPNodes(WBSEditFrm frm)
        {
            m_Frm = frm;
        }

        public override void Execute(TreeListNode node)
        {
            int pos = m_Frm.tlWPs.GetNodeIndex(node) + 1;
            // Equals compares boxed ints, so a stored value of another numeric type is rewritten;
            // an equal value is left untouched.
            if (!pos.Equals(node.GetValue(m_Frm.tlcObjPos)))
                node.SetValue(m_Frm.tlcObjPos, pos);
        }
    }
}
