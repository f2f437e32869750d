using System;
using HostServices;

namespace ObroRel
{
    // A figure of a measurement instance with its analysis (MeasurementsAnalysis.FiguresList)
    public class MeasurementFigure
    {
        /// <summary>
        /// Figures of one measurement share MsrmntId; InstanceNo tells the instances apart.
        /// </summary>
        public Guid MsrmntId { get; set; }
        public int InstanceNo { get; set; }
        public ulong Handle { get; set; }
        public short DecimalsNo { get; set; }
        public bool IsNegative { get; set; }
        public FigureAnalysis FigAnalysis { get; set; }
    }
}
