/*
 * Declares an empty interface; it requires no members at all.
 */
namespace ObroRel
{
    public interface IMsrmnt2dFigAnalysisV2
    {
    }
}
