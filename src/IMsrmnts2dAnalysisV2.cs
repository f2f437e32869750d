/*
 * Declares an empty interface; implementers need provide no members.
 */
namespace ObroRel
{
  public interface IMsrmnts2dAnalysisV2
  {
  }
}
