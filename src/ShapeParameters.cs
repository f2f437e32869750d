namespace ObroRel
{
    // Kind and dimensions of one simple shape into which vdALCObject splits a figure (stored as a figure analysis row)
    public class ShapeParameters
    {
        public FigureTypes FigType { get; set; }
        /// <summary>
        /// Dimensions that are not set stay 0, the decimal default.
        /// </summary>
        public decimal Dim1 { get; set; }
        public decimal Dim2 { get; set; }
        public decimal Dim3 { get; set; }
    }
}
