namespace ObroRel.Msrmnts2d.Common
{
   public enum MsrmntsCalcuMode
    {
        mcmAll
        , mcm2d
        , mcmRebars
    }

    public enum MsrmntsTreeType
    {
        mttMsrmnts2d = 1
        , mttRebars = 2
    }
}
