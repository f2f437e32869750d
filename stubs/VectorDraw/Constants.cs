// Stands in for VectorDraw (VectorDraw.Professional.Constants): the constant enumerations the code names,
// with every spelling the code uses (aliases share one value).
namespace VectorDraw.Professional.Constants
{
    public enum VdConstPlineFlag
    {
        PlFlagOPEN = 0, PlFlagOpen = 0, PlineOpen = 0, OPEN = 0, OpenEntity = 0,
        PlFlagCLOSE = 1, PlFlagClosed = 1, PlineClose = 1, CLOSED = 1,
    }

    /// <summary>Line weights in hundredths of a millimetre.</summary>
    public enum VdConstLineWeight
    {
        Invalid = -4, LW_DEFAULT = -3, kLnWtByLwDefault = -3, LW_BYLAYER = -1,
        LW_5 = 5, LW_15 = 15, veLnWt015 = 15, LW_30 = 30, LW_50 = 50, v50 = 50, LW_60 = 60, LW_70 = 70,
        LW_100 = 100, LnWt100 = 100, cvLnWt100 = 100, v100 = 100,
    }

    public enum VdConstFill { VdFillModeNone = 0, VdFillModeSolid = 1, VdFillModePattern = 2, VdFillModeHatchPattern = 3 }

    public enum VdConstVerJust { VerBaseLine = 0, VdTextVerBottom = 1, VcBottom = 1, VdTextVerJustBNumeric = 1, vdTextVerMid = 2, Middle = 2 }

    public enum VdConstHorJust { VdTextHorLeft = 0, VdTextHorJustLeft = 0, Left = 0, VdTextHorCenter = 1, HcCenter = 1, Centre = 1, Right = 2, vdTextHorMid = 4 }

    public enum VdConstInters { OF_NORMAL = 0, VdIntOnBothOperands = 1 }

    // SFlagSTANDARD: a standard polyline, not a spline (vdMultiLine keeps it; vdALCObject then measures side by side)
    public enum VdConstSplineFlag { SFlagNONE = 0, SFlagSTANDARD = 0 }

    public enum VdConstDimType { DimAligned = 1, dim_Aligned = 1 }

    public enum VdConstImg { ImgDisplayRotate0 = 0, ImgDisplayMirrorY = 1 }

    public enum VdConstDimTextVerJust { DtvAbove = 1 }

    public enum VdConstCellType { acvCellTypeText = 0, acvCellTypeFloat = 1 }
}
