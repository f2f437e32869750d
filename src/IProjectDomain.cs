/*
 * Exposes a project's host services and project id, both read-only.
 */
namespace ObroRel
{
    public interface IProjectDomain
    {
        HostServices.Services Services { get; }
        System.Guid ProjGID { get; }
    }
}
