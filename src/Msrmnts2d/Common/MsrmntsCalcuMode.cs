/*
 * Defines calculation modes, where mcmBoth equals mcmAll (0) and mcmMsmnts equals mcm2d (1), and
 * tree kinds starting at 1.
 */
namespace ObroRel.Msrmnts2d.Common
{
   public enum MsrmntsCalcuMode
    {
        mcmAll
        , mcm2d
        , mcmRebars
        , mcmBoth = mcmAll
        , mcmMsmnts = mcm2d
    }

    public enum MsrmntsTreeType
    {
        mttMsrmnts2d = 1
        , mttRebars = 2
    }
}
