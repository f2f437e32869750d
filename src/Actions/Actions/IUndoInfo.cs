/*
 * Declares a public interface that has no members.
 */
namespace ObroRel.Actions.Actions
{
    public interface IUndoInfo
    {
    }
}
