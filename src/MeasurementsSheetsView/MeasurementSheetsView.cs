/*
 * Defines the build modes and legend kinds of the measurement sheets view; both enums set explicit
 * numbers that decide where counting starts.
 */
using System.Windows.Forms;
using ObroRel.Utilities;
using VectorDraw.Generics;
using VectorDraw.Professional.PrimaryObjects;
using VectorDraw.Actions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraPrinting;

namespace ObroRel.MeasurementsSheetsView
{
    /// <summary>
    /// bmNone is -1 so that bmMeasurements can be 0; the unnumbered members after it continue as 1,
    /// 2 and 3.
    /// </summary>
    public enum BuildMode
    {
        bmNone = -1
        , bmMeasurements = 0
        , bmMeasurementLabels
        , bmItemMeasurements
        , bmItems
    }

    /// <summary>
    /// Measurement legends start at 100, so ltCountMeasurement is 100 and ltLabel 104, a range kept
    /// apart from ltNone (0) and ltWorkItem (1).
    /// </summary>
    public enum LegendType
    {
        ltNone = 0
        , ltWorkItem = 1
        , ltCountMeasurement = 100
        , ltLengthMeasurement
        , ltAreaMeasurement
        , ltVolumeMeasurement
        , ltLabel
    }
}
