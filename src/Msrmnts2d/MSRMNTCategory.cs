/*
 * Numbers one to four name the count, length, area and volume categories.
 */
namespace ObroRel.Msrmnts2d
{
    // Values of MSRMNTType
    public enum MSRMNTCategory
    {
        MC_Count = 1,
        MC_Length = 2,
        MC_Area = 3,
        MC_Volume = 4
    }
}
