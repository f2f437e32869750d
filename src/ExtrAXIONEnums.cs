/*
 * Shared enumerations and one internal delegate. Several enums carry explicit values or aliases,
 * so their numbers matter wherever they are stored or used as indexes.
 */
namespace ObroRel
{
    internal delegate void LoadProjectData ();

    // values are used as indexes in grid control for colors
    // do NOT change the order!
	public enum TemplateColors
    {
        /// <summary>
        /// clrNone is -1, outside the index range that starts at clrByLayer = 0.
        /// </summary>
        clrNone = -1,

        clrByLayer = 0,
        clrMeasurements = 1,
        clrThumbnailFigures = 2,
        clrAreaSegmentsColor = 3,
        clrDimensionsColor = 4,
        clrThumbnailBackgroundFigures = 5,
        clrThumbnailBackgroundFill = 6
    }

    // values must reflect column indices!
    public enum Msrmnts2dTableColumns
    {
        /// <summary>
        /// Counting on from 1, Description is 2 and Quantity is 8.
        /// </summary>
        Color = 1,
        Description,
        Label,
        Unit,
        Value,
        MsrmntLabel,
        MsrmntType,
        Quantity
    }

    public enum MsrmntCallbackType
    {
        mctUpdateMsrmntChildren = 1,
        mctLoad,
        mctNew
    }

	// values must reflect field indices! (ExnTableField.Field_Index)
	public enum RebarsTableColumns
    {
		/// <summary>
		/// Counting on from 1, MREDescr is 2 and MREMsrmntId is 15.
		/// </summary>
		MRECode = 1,
		MREDescr,
		MREShpImage,
		MRELengthAnalysis,
		MRERebarSizeCode,
		MRESpacing,
		MREAllctnLen,
		MREBarsNo,
		MREElmntsNo,
		MRETotalBarsNo,
		MRELength,
		MRETotalLen,
		MRERebarSizeWeight,
		MREWeight,
		MREMsrmntId
	}

    public enum SpecialLayers
    {
        Auxiliary = 0,
        XRefs = 1,
        SpecialBlocks = 2,
        Regions = 3,
        MeasuredRegions = 4,
        Scale = 5,
        Notes = 6,
        Legends = 7,
        RebarTables = 8,
        Grid = 9,
        MsrmntInfo = 10,
        Temp_CB0D4185_AD5E_45AE_95BE_701C36E7D56B = 11
    }

	public enum DrawingType
	{
		dtNone = 0,
		dtImage,
		dtVector,
		dtPdfImage,
		dtPdfVector,
		dtDwfVector,
		dtDwfImage,
		dtSheet,
		/// <summary>
		/// Aliases share numbers: dtDWF is 5, dtPdf is 3 and dtPdfConvertToVector is 4, so ToString
		/// on such a value may give either name.
		/// </summary>
		dtDWF = dtDwfVector,
		dtPdf = dtPdfImage,
		dtPdfConvertToVector = dtPdfVector
	}

	public enum DrawingFilesTypes
	{
		None = 0,
		Image,
		PDF,
		Vector
	}

	public enum DrawingOps
	{
		doGetScale=1,
		doRotate,
		doGetOrigin
	}

    public enum ScaleSpecItems
    {
		XDimStartXCoord=1,
		XDimEndXCoord,
		XDimYCoord,
		XDimLen,

		YDimStartYCoord,
		YDimEndYCoord,
		YDimXCoord,
		YDimLen,

		/// <summary>
		/// By continued counting, GlobalScale is 9 and dimEndY is 14.
		/// </summary>
		GlobalScale ,
	
		dimLen,
		dimStartX,
        dimStartY,
        dimEndX,
        dimEndY
    }

	public enum ScaleDir
	{
		XDir = 1,
		YDir,
		XYDir
	}

	public enum ScaleDirection
	{
		sdInBothDirection = 0,
		sdXAxis,
		sdYAxis
	}

    public enum RowType
    {
        rtEmpty,
        rtMeasurementHeader,
        rtMeasurementDetail,
        rtMeasurementFooter,
        rtFigureHeader
    }

	public enum CellType
	{
		ctNone = 0,
		ctText,
		ctExpression,
		ctNumber,
		ctFormula,
		ctSum,
		ctImage,
		/// <summary>
		/// CustomXDraw, NumberByTextStyle and TextedByTextStyle reuse the values 6, 3 and 1 of
		/// ctImage, ctNumber and ctText.
		/// </summary>
		CustomXDraw = ctImage,
		NumberByTextStyle = ctNumber,
		TextedByTextStyle = ctText
	}

	public enum HorizontalAlignmentConstants
	{
		Left = 0,
		Right,
		Center,
		Table
	}

	public enum LinePos
	{
		lpLeft = 1,
		lpRight,
		lpMiddle
	}

	public enum MeasurementOpMode
	{
		momNewMeasurement,
		monContinueMeasurement,
		momEditMeasurement,
		/// <summary>
		/// momDeleteMeasurement is set by MsrmntAction's undo when no before state exists.
		/// </summary>
		momDeleteMeasurement
	}

	public enum Msrmnt2dRes
	{
		R = 0,
		RL,
		RR,
		C,
		L,
		LL,
		LR,
		A,
		AL,
		AR
	}

	public enum FigureTypes
	{
		/// <summary>
		/// The values start at 1, so default(FigureTypes), which is 0, names no figure.
		/// </summary>
		triangle = 1,
		trapezium,
		chord,
		parallelogram,
		rectangle,
		circle,
		ellipse,
		line
	}
}
