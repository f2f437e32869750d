/*
 * Ids of the bar commands, starting at 1 so that none is 0; every later member takes the previous
 * value plus one.
 */
namespace ObroRel.Main
{
    // Ids of the buttons of WBSTreeCtrl
    public enum BarMngrId
    {
        /// <summary>
        /// Inserting a member before the end shifts every id after it; as listed, ZoomOnMsrmnt is
        /// 27.
        /// </summary>
        NewNonDrawingMeasurement = 1,
        NewWorkItemMeasurement,
        ReportsMenu,
        ReportWorkItems,
        ReportMeasurements,
        EditMeasurement,
        AnalyseMeasurements,
        DuplicateMeasurement,
        DeleteMeasurement,
        ContinueMeasurementPositive,
        ContinueMeasurementNegative,
        CheckAll,
        UncheckAll,
        CopyVisible,
        PasteMeasurements,
        PasteMeasurementsDefinitions,
        Calculate,
        SumVisible,
        ExpandTree,
        CollapseTree,
        AssignMeasurementToItems,
        EditHyperlink,
        OpenHyperlink,
        CopyMsrmnts,
        MoveMsrmnts,
        EditMsrmnts,
        ZoomOnMsrmnt
    }
}
