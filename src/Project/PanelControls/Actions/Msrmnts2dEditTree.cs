/*
 * A 2D measurement tree used for editing. After each load it resets every node's modified flag, so
 * edits are tracked only from that point onward.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Msrmnts2d.OperationsMode;
using ObroRel.Msrmnts2d;

namespace ObroRel.Project.PanelControls.Actions
{
    public class Msrmnts2dEditTree : Msrmnts2dTree
    {
        public Msrmnts2dEditTree(ProjectDomain proj) : base(proj)
        {
        }

        public override void Load(int groupId, bool clearSheets)
        {
            base.Load(groupId, clearSheets);
            // Runs after the base load, so the freshly loaded nodes do not start out flagged as
            // modified.
            ClearChanges();
        }

        public void ClearChanges()
        {
            foreach (Msrmnt2dTreeNode node in MsrmntsTreeNodes) node.IsModified = false;
        }
    }
}
