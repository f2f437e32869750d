/*
 * Eight values with no numbers given, so each takes its position from zero: mljtMeasurement is 0
 * and mljtDimensionDimension is 7.
 */
namespace ObroRel.MeasurementsSheetsView
{
    public enum MeasurementLabelJobType
    {
        mljtMeasurement,
        mljtMeasurementAndCaption,
        mljtMeasurementValueOnly,
        mljtMeasurementValue,
        mljtParallelDistToAxis,
        mljtPerpendicularDistToAxis,
        mljtLabelDimension,
        mljtDimensionDimension
    }
}
