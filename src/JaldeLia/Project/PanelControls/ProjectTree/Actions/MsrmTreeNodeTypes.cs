namespace ObroRel.Project.PanelControls.Actions
{
    // Values of MsrmntTreeNode.NodeType (as ObroRel.Common.MsrmntTreeNodeType)
    public enum MsrmTreeNodeTypes
    {
        ntSheet = 2,
        ntMsrmnt = 3
    }
}
