/*
 * Declares an empty interface; implementers take on no members.
 */
namespace ObroRel
{
  public interface IMeasurement
  {
  }
}
