using System;
using System.Collections.Generic;
using System.Data;
using ILVSLib;
using ObroRel.Utilities;

namespace ObroRel
{
    public partial class EvaluateMeasurementExpr
    {
        // Checks a work item formula of a measurement: with useParams its variables (the instance values R, C, L, A, ...,
        // V, VL, VR, MFactor, the library parameters P1.. and the parameters of the custom measurement) stand for their values
        // (1 for the instance values), without useParams any variable makes it fail. The result as Calculate gives it.
        public string CheckFormula(string formula, string customMsrmntGID, int msrmntType, string projParameters, bool useParams)
        {
            if (string.IsNullOrWhiteSpace(formula))
                return "NAN";
            List<MsrmntFuncVar> vars = new List<MsrmntFuncVar>();
            if (useParams)
            {
                foreach (string name in Enum.GetNames(typeof(Msrmnt2dRes)))
                    vars.Add(new MsrmntFuncVar(name, 1, true));
                foreach (string name in new string[] { "V", "VL", "VR" })
                    vars.Add(new MsrmntFuncVar(name, 1, true));
                vars.Add(new MsrmntFuncVar(Msrmnt2d.MsrmntFactor, 1));
                foreach (DataRow dr in exnServices.ExnAppServices.Lib.MeasurementsParams.Rows)
                    vars.Add(new MsrmntFuncVar(string.Format("P{0}", dr["MPNo"]), Msrmnt2d.GetParamValue(dr, projParameters ?? "")));
                if (!string.IsNullOrEmpty(customMsrmntGID) && customMsrmntGID != Guid.Empty.ToString())
                    foreach (DataRow dr in exnServices.ExnAppServices.Lib.CustomMeasurementTable(customMsrmntGID, "MSRMNTParams", "").Rows)
                        vars.Add(new MsrmntFuncVar(dr["Code"].ToString(), dr["Value"] == DBNull.Value ? 1 : Convert.ToDouble(dr["Value"])));
            }
            string prms = "";
            MeasurementsAnalysis.ReplaceVariables(vars, ref formula, ref prms);
            return Calculate(ilLIB.Func2Calc(formula), 9);
        }
    }
}
