/*
 * Defines project panels as bit values that can be combined, and the UI variants numbered 0 to 9.
 */
using System.Windows.Forms;
using ObroRel.Utilities;
using ObroRel.Measurements.Common;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Project
{
    /// <summary>
    /// Each single panel has its own bit (1, 2, 4, 8, 16, 32), so the combined members are unions:
    /// Project is 1|2|4|8 = 15, ppSECTIONS is 1|4 = 5 and ppAMP is 1|2|4 = 7, and a test such as
    /// (value &amp; dpRebars) != 0 holds for all three, while Library and Defaults belong to none
    /// of them.
    /// </summary>
    public enum ProjectPanel
    {
        dpNone = 0
        , dpMsrmnts = 1
        , dpWBS = 2
        , dpRebars = 4
        , dpMuMWBS = 8
        , Library = 16
        , Defaults = 32
        , Project = dpMsrmnts | dpWBS | dpRebars | dpMuMWBS
        , ppSECTIONS = dpMsrmnts | dpRebars
        , ppAMP = dpMsrmnts | dpWBS | dpRebars
    }
    public enum ProjectUISpec
    {
        uiNone = 0
        , uiExn = 1
        , uiAmp = 2
        , uiAce = 3
        , uiCxn = 4
        , uiNmtxBoqItems = 5
        , uiNmtxMsrmnts = 6
        , uiNmtxAssembly = 7
        , uiBzprc = 8
        , uiPrjv = 9
    }
}
