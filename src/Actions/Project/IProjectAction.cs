/*
 * Declares a public interface that has no members.
 */
namespace ObroRel.Actions.Project
{
	public interface IProjectAction
	{
	}
}
