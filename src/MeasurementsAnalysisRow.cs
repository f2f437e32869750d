/*
 * A tree row kind whose names share three values, and a flat row class that carries the data of
 * any of those kinds in one set of properties.
 */
using System;

namespace ObroRel
{
    // Kind of a row of the measurement analysis tree: work item, measurement, instance
    public enum MeasurementsAnalysisRowType
    {
        /// <summary>
        /// WBS, WP and workpackage are all 0, and the names for 1 and 2 are likewise shared. The
        /// names are therefore interchangeable in comparisons, a switch cannot list two names of
        /// one value as separate cases, and ToString of a value gives only one of its names.
        /// </summary>
        WBS = 0,
        WP = 0,
        workpackage = 0,
        Measurement = 1,
        Msrmnt = 1,
        instanceParams = 1,
        Instance = 2,
        instance = 2,
        group = 3
    }

    // A row of the measurement analysis tree (MeasurementsAnalysis.WBSList/MeasurementsList/InstancesList)
    public class MeasurementsAnalysisRow
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public MeasurementsAnalysisRowType RowType { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double WPValue { get; set; }
        public int WIType { get; set; }
        public Guid DrngGID { get; set; }
        public short MsrmntAnalysisInTriangles { get; set; }
        public int MsrmntType { get; set; }
        public int MsrmntInstancesNo { get; set; }
        public double Value { get; set; }
        public double R { get; set; }
        public double C { get; set; }
        public double L { get; set; }
        public double A { get; set; }
        public string Expression { get; set; }
        public string Formula { get; set; }
        public string FormulaNoSymbols { get; set; }
        public int InstanceType { get; set; }
        public int InstanceNo { get; set; }
        public int InstanceSign { get; set; }
        public string InstanceParams { get; set; }
        public string InstanceData { get; set; }
    }
}
