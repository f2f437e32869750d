/*
 * Being const, these numbers are copied into code that uses them when it compiles, so a changed
 * value reaches other assemblies only once they are rebuilt.
 */
namespace ObroRel.Msrmnts2d.OperationsMode
{
    // Values of MsrmntTreeNode.NodeType (as ObroRel.Common.MsrmntTreeNodeType)
    public static class MsrmntsTreeNodeType
    {
        public const int FOLDER = 0;
        public const int DRAWING = 1;
        public const int SHEET = 2;
        public const int MEASUREMENT = 3;
    }
}
