namespace ObroRel
{
    public interface IProjectDomain
    {
    }
}
