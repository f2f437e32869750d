namespace ObroRel.Msrmnts2d
{
    // Values of MSRMNTType
    public static class MsrmntTypeEnum
    {
        /// <summary>
        /// Same numbers as MSRMNTCategory and MeasureType; change all three together.
        /// </summary>
        public const int BOUNDARY = 1;
        public const int LENGTH = 2;
        public const int CROSS = 3;
        public const int VOLUME = 4;
    }

    // Values of MIJobType of a curve measurement instance
    public enum CurveType
    {
        /// <summary>
        /// The later members count up from 1 (2..10), so inserting one renumbers those after it.
        /// </summary>
        ctHorizontal = 1,
        ctDoubleWidth,
        ctCross,
        ctEffArea,
        ctAreaRatio,
        ctContourCross,
        ctVolume,
        ctMass,
        ctGrade,
        ctVolumeRatio
    }
}
