namespace ObroRel
{
    /// <summary>
    /// Holds only the marker interface; the interface declares no members.
    /// </summary>
    public static class coUtils
    {
        // Marks the custom callout figures (vdcoLine, vdcoPolyline, vdcoMultiLine)
        public interface IcovdObject
        {
        }
    }
}
