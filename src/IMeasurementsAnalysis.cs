/*
 * Declares an empty interface with nothing for implementers to provide.
 */
namespace ObroRel
{
    public interface IMeasurementsAnalysis
    {
    }
}
