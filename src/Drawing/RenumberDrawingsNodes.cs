using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace ObroRel.Drawing
{
    /// <summary>
    /// Gives every node of the drawings tree its position among its siblings
    /// </summary>
    public class RenumberDrawingsNodes : TreeListOperation
    {
        private DrawingsTreeFrm m_DrawingsTreeFrm;

        public RenumberDrawingsNodes(DrawingsTreeFrm drawingsTreeFrm)
        {
            m_DrawingsTreeFrm = drawingsTreeFrm;
        }

        public override void Execute(TreeListNode node)
        {
            // Positions are 1-based, so the first sibling gets 1.
            node.SetValue(m_DrawingsTreeFrm.tlcPos, node.TreeList.GetNodeIndex(node) + 1);
        }
    }
}
