/*
 * Count, length, area and volume as plain ints, one to four, for code that keeps the kind as an
 * int.
 */
namespace ObroRel.Msrmnts2d
{
    // Values of MSRMNTType
    public static class MeasureType
    {
        public const int Count = 1;
        public const int Length = 2;
        public const int Area = 3;
        public const int Volume = 4;
    }
}
