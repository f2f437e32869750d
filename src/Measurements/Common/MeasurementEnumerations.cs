/*
 * Declares the numeric codes for measurement kinds and the property keys of measurement figures
 * and labels, split across two namespaces. Only enums live here, and several members carry
 * explicit numbers that differ from their declaration order, so a member's integer comes from its
 * value and not its position.
 */
namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Members are grouped by prefix but numbered out of order: notValid is 0, dsSelectPoints 1 and
    /// dsSelectObjectsVD 2, then explicit values fill 3 to 12 with no gaps or repeats; a new
    /// unnumbered member after dsSelectObjectsVD would get 3 and share it with vdsSelectPoints.
    /// </summary>
    public enum avMeasurementTypes
    {
        notValid
        , dsSelectPoints
        , dsSelectObjectsVD
        , dsPolylineFromPointVD = 8
        , dsPolylineFromRectangle = 11
        , vdsSelectPoints = 3
        , vdsSelectObjectsVD = 4
        , vdsPolylineFromPointVD = 9
        , vdsPolylineFromRectangle = 12
        , coByMarking = 5
        , coBySelectingObjectsVD = 6
        , coByBlock = 7
        , coByLocatingObjectsInImage = 10
    }

    /// <summary>
    /// Starts at 1, so the default value 0 of a SearchLayers variable matches no named member.
    /// </summary>
    public enum SearchLayers
    {
        Objects = 1
        , HiddenObjects
        , SearchArea
        , Template
        , CurrentObject
    }

    /// <summary>
    /// Numbered 0 to 11 without repeats, but the co members here are 8 to 11, not 5, 6, 7 and 10 as
    /// in avMeasurementTypes, so casting between the two enums changes meaning:
    /// avMeasurementTypes.coByMarking (5) becomes lmtSelectPointsAndManualLengthInput.
    /// </summary>
    public enum lenMeasuremenstTypes
    {
        notValid
        , lmtSelectPoints
        , lmtSelectObjects
        , lmtPolylineFromPoint
        , lmtPolylineFromRectangle = 7

        , lmtSelectPointsAndExtraLength = 4
        , lmtSelectPointsAndManualLengthInput = 5
        , lmtSelectObjectsAndManualLengthInput = 6
        , coByMarking = 8
        , coBySelectingObjectsVD = 9
        , coByBlock = 10
        , coByLocatingObjectsInImage = 11
    }
}

namespace ObroRel.Measurements.Common
{
    /// <summary>
    /// No member sets a value: None is 0 and each later member is one more than the one before, so
    /// inserting or reordering a member shifts the number of every member after it.
    /// </summary>
    public enum MsrmntXPropsEnum
    {
        None
        , MSRMNTGID
        , MSRMNTValue
        , MSRMNTBlock4Count
        , MSRMNTBlock4CountSize
        , MSRMNTLineMode
        , MSRMNTLineWidth
        , MSRMNTLinePosition
        , MSRMNTLineColorTransparency

        , FigType
        , FigMINo
        , FigData
        , FigCloned
        , FigExprR
        , FigExprL
        , FigExprA
        , amMainPl
        , amAuxFigType
        , amAuxFigOffset
        , amAuxFigs

        , FigLabelsHandles
        , FigLabelsIds
        , FigLabel
        , FigLabelsCntr

        , LabelFigHandle
        , LabelFigId
        , LabelType
        , LabelFigureSegment
        , LabelCaption
        , LabelValue
        , LabelFigCntr
        , LabelSideCntr

        , MainFigHandleId
        , MainFigId

        , lrFigCounter
        , lrFigId
        , FigIsTemp
    }
}
