/*
 * Holds one instance's share of a 2D measurement calculation: three-slot result, length and area
 * arrays, each paired with a parallel array of expression strings. It also carries a count, a
 * parameter value with its flags, and the figure sets that belong to the instance.
 */
using System;
using System.Collections.Generic;
using VectorDraw.Professional.PrimaryObjects;

namespace ObroRel.Msrmnts2d
{
    public class Msrmnt2dInstncCalcResV2
    {
        public int InstncId { get; set; }
        public Double[] InstncResult { get; set; }
        public string[] InstncResultExpr { get; set; }
        public Double[] InstncLength { get; set; }
        public string[] InstncLengthExpr { get; set; }
        public Double[] InstncArea { get; set; }
        public string[] InstncAreaExpr { get; set; }
        public int InstncJt { get; set; }
        public int InstncFs { get; set; }
        public int InstncCount { get; set; }
        public Boolean InstncSameParam { get; set; }
        public Double InstncParamVal { get; set; }
        public Boolean InstncMeasureByCountingFigs { get; set; }
        public List<Msrmnt2dFigSet> InstnceFigsSets { get; set; }

        /// <summary>
        /// Only the id comes from the caller; every array gets three slots of zero or empty string,
        /// the flags start false and the figure-set list starts empty, while InstncJt and InstncFs
        /// keep the int default of zero.
        /// </summary>
        public Msrmnt2dInstncCalcResV2(int instnceId)
        {
            InstncId = instnceId;
            InstncResultExpr = new string[] { string.Empty, string.Empty, string.Empty };
            InstncResult = new Double[3];
            InstncLengthExpr = new string[] { string.Empty, string.Empty, string.Empty };
            InstncLength = new Double[3];
            InstncAreaExpr = new string[] { string.Empty, string.Empty, string.Empty };
            InstncArea = new Double[3];
            InstncParamVal = 0;
            InstncSameParam = false;
            InstncMeasureByCountingFigs = false;
            InstncCount = 0;
            InstnceFigsSets = new List<Msrmnt2dFigSet>();
        }
    }
}
