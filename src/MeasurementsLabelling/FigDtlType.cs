namespace ObroRel.MeasurementsLabelling
{
    // Kind of a label figure (XProp LabelType of the label insert; 0 = not a label)
    public enum FigDtlType
    {
        None = 0,
        LengthLabel = 1,
        /// <summary>
        /// Aliases share values; a stored LabelType cannot distinguish them.
        /// </summary>
        Length = 1,
        MType = 1,
        AreaLabel = 2,
        MCaption = 2,
        countLabel = 3,
        Block = 3,
        PolyLabel = 4
    }
}
