/*
 * A 2D measurement tree action for editing that adds nothing to Msrmnts2dTreeAction beyond passing
 * the project and tree list to it.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Msrmnts2d.OperationsMode;
using ObroRel.Project;
using ObroRel.Project.PanelControls.Actions;


namespace ObroRel.Project.PanelControls.Msrmnts2d.Actions
{
    public class Msrmnts2dEditAction : Msrmnts2dTreeAction
    {
        public Msrmnts2dEditAction(ProjectDomain proj, TreeList treeList)
            : base(proj, treeList)
        {
        }
    }
}
