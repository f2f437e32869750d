// Stands in for VectorDraw (VectorDraw.Professional.Constants): the constant enumerations the code names,
// under VectorDraw's names.
namespace VectorDraw.Professional.Constants
{
    public enum VdConstPlineFlag
    {
        PlFlagOPEN = 0,
        PlFlagCLOSE = 1,
    }

    /// <summary>Line weights in hundredths of a millimetre.</summary>
    public enum VdConstLineWeight
    {
        Invalid = -4, LW_DEFAULT = -3, LW_BYLAYER = -1,
        LW_5 = 5, LW_15 = 15, LW_30 = 30, LW_50 = 50, LW_60 = 60, LW_70 = 70,
        LW_100 = 100,
    }

    public enum VdConstFill { VdFillModeNone = 0, VdFillModeSolid = 1, VdFillModePattern = 2, VdFillModeHatchPattern = 3 }

    public enum VdConstVerJust { VdTextVerBaseLine = 0, VdTextVerBottom = 1, VdTextVerCen = 2 }

    public enum VdConstHorJust { VdTextHorLeft = 0, VdTextHorCenter = 1, VdTextHorRight = 2, VdTextHorMiddle = 4 }

    public enum VdConstInters { OF_NORMAL = 0, VdIntOnBothOperands = 1 }

    // SFlagSTANDARD: a standard polyline, not a spline (vdMultiLine keeps it; vdALCObject then measures side by side)
    public enum VdConstSplineFlag { SFlagSTANDARD = 0 }

    public enum VdConstDimType { dim_Aligned = 1 }

    public enum VdConstImg { ImgDisplayRotate0 = 0, ImgDisplayMirrorY = 1 }

    public enum VdConstDimTextVerJust { DtvAbove = 1 }

    public enum VdConstCellType { acvCellTypeText = 0, acvCellTypeFloat = 1 }
}
