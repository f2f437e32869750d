namespace ObroRel.Project.PanelControls.Actions
{
    // Values of MsrmntTreeNode.NodeType (as ObroRel.Common.MsrmntTreeNodeType)
    public enum MsrmTreeNodeTypes
    {
        /// <summary>
        /// Same numbers as MsrmntTreeNodeType, so changing one means changing both.
        /// </summary>
        ntSection = 0,
        ntDrawing = 1,
        ntSheet = 2,
        ntMsrmnt = 3
    }
}
