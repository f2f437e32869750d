namespace ObroRel.Project.PanelControls.Actions
{
    // Values of MsrmntTreeNode.NodeType (as ObroRel.Common.MsrmntTreeNodeType)
    public enum MsrmntTreeNodeType
    {
        /// <summary>
        /// NodeType reads a null node as 0, which is Folder.
        /// </summary>
        Folder = 0,
        Drawing = 1,
        Worksheet = 2,
        Measurement = 3
    }
}
