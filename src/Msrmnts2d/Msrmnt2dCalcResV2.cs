/*
 * Holds the totals of a 2D measurement calculation together with its list of per-instance results,
 * and the constructor creates each of them empty.
 */
using System;
using System.Collections.Generic;

namespace ObroRel.Msrmnts2d
{
    public class Msrmnt2dCalcResV2
    {
        public Double[] MsrmntResult { get; set; }
        public string[] MsrmntExpr { get; set; }

        public Double[] MsrmntLength { get; set; }

        public Double[] MsrmntArea { get; set; }
        
        public int MsrmntCount { get; set; }

        public List<Msrmnt2dInstncCalcResV2> MsrmntInstncs { get; set; }

        public Msrmnt2dCalcResV2()
        {
            // Every array gets exactly three slots of zero or empty string, so indexes 0 to 2 are
            // valid straight after construction.
            MsrmntResult = new Double[3];
            MsrmntExpr = new string[] { string.Empty, string.Empty, string.Empty};
            MsrmntLength = new Double[3];
            MsrmntArea = new Double[3];
            MsrmntCount = 0;
            MsrmntInstncs = new List<Msrmnt2dInstncCalcResV2>();
        }
    }
}
