/*
 * Wraps a NodeValid delegate as a tree list operation so that each node the tree list visits is
 * passed to it.
 */
using DevExpress.XtraTreeList.Nodes.Operations;

namespace ObroRel.Main
{
    public class FilterWPNodes : TreeListOperation
    {

        NodeValid m_NodeValidFunc;
        public FilterWPNodes(NodeValid nodeValidFunc)
        {
            m_NodeValidFunc = nodeValidFunc;
        }

        public override void Execute(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            m_NodeValidFunc(node);
        }

    }
}
