/*
 * Named integer project kinds, plus a separate two-member enum numbered from 1.
 */
namespace ObroRel.Main
{
    // Values of ProjectDomain.ProjType
    public static class ProjectType
    {
        public const int ExtrAXIONManagement = 0;
        public const int MassUnitManagement = 1;
    }

    public enum eProjType
    {
        MuM_QS = 1,
        MuM_EST = 2
    }
}
