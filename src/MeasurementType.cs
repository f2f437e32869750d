/*
 * Integer constants for measurement types, several of them under two names with the same value.
 */
namespace ObroRel
{
    // Values of MSRMNTType (0 = non-drawing measurement)
    public static class MeasurementType
    {
        public const int Text = 0;
        public const int Count = 1;
        public const int Length = 2;
        public const int mstLine = 2;
        public const int Area = 3;
        public const int mstArea = 3;
        public const int Volume = 4;
        public const int mstVolume = 4;
        /// <summary>
        /// duct and piping alias Count (1) and Length (2), so they match the same rows as those
        /// names.
        /// </summary>
        public const int duct = Count;
        public const int piping = Length;
        public const int openingW = 7;
        public const int openingH = 8;
        public const int _100_RebarMeasurement = 100;
    }

    public enum WIQuantityTakeOffType
    {
        qtoSimple = 0
    }
}
