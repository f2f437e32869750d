namespace ObroRel.Msrmnts2d.Common
{
    // Node type of a measurement row in a measurements tree (as ObroRel.Common.MsrmntTreeNodeType.NodeIsMsrmnt)
    public enum MSRMNTROWTYPE
    {
        /// <summary>
        /// Table export keeps only rows whose RowType property reads this value.
        /// </summary>
        RowType_Measurement = 3
    }
}
