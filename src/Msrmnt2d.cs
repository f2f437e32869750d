/*
 * Keeps one 2D measurement as a private DataSet that holds one measurement row plus its instance,
 * WP, instance-WP and figure-analysis tables. Nearly every property reads or writes a column of
 * that data through MsrmntRow or MeasurementInstanceRow. Figures on the measurement layer are
 * linked to instances by the FigMINo and ParamFig extended properties. Before a save, BeforeSave
 * prunes instances that have no figures and rebuilds the totals as signed sums over the instances.
 * UpdateMeasurementChildren then evaluates each WP function once per instance, writing instance-WP
 * rows and each WP's total. UpdateDBdata merges the results into the project tables and moves WBS
 * quantities from the old values to the new ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using ILVSLib;
using ILStandardLIB;
using VectorDraw.Professional.vdCollections;
using ObroRel.Measurements.Common;
using RsrcMngr;
using Extensions;
using HostServices;
using HostServices.Notifications;
using ObroRel.Msrmnts2d;
using FlexCel.XlsAdapter;
using static ObroRel.Utilities.exnServices;
using FlexCel.Core;
using VectorDraw.Professional.vdCollections.Legacy;



namespace ObroRel
{
    // This class holds data and methods needed for a 2D Measurement. Any data change should invoke MeasurementUpdated event in
    // order to update measurement references and measurementable elements.
    public class Msrmnt2d : MsrmntBase
	{
        /// <summary>
        /// Name of the expression variable that GetMsrmntFuncParams binds to MSRMNTCoef. AddWP
        /// writes it into default functions as "MFactor*R".
        /// </summary>
        public static string MsrmntFactor = "MFactor";

        /// <summary>
        /// Built on the first read of InstanceValues, then shared by every Msrmnt2d object for the
        /// rest of the process.
        /// </summary>
        static Dictionary<Msrmnt2dRes, MsrmntInstncFields> m_InstanceValues = null;

        /// <summary>
        /// When true, Calc2d runs MeasurementCalculation instead of Msrmnt2dCalcV2. The default
        /// false selects the V2 engine.
        /// </summary>
        public bool UseCalcV1 { get; set; }
        /// <summary>
        /// Maps each result code to the instance column that holds its value. GetInstanceValue uses
        /// it to find the column. GetInstanceValues publishes one expression variable per key,
        /// named by the key text, so adding an entry here adds a variable to every WP formula.
        /// </summary>
        public static Dictionary<Msrmnt2dRes, MsrmntInstncFields> InstanceValues
        {
            get
            {
                if(m_InstanceValues == null)
                {
                    m_InstanceValues = new Dictionary<Msrmnt2dRes, MsrmntInstncFields>();
                    m_InstanceValues.Add(Msrmnt2dRes.R, MsrmntInstncFields.MIValue);
                    m_InstanceValues.Add(Msrmnt2dRes.RL, MsrmntInstncFields.MIValueL);
                    m_InstanceValues.Add(Msrmnt2dRes.RR, MsrmntInstncFields.MIValueR);

                    m_InstanceValues.Add(Msrmnt2dRes.C, MsrmntInstncFields.MICount);

                    m_InstanceValues.Add(Msrmnt2dRes.L, MsrmntInstncFields.MILength);
                    m_InstanceValues.Add(Msrmnt2dRes.LL, MsrmntInstncFields.MILengthL);
                    m_InstanceValues.Add(Msrmnt2dRes.LR, MsrmntInstncFields.MILengthR);

                    m_InstanceValues.Add(Msrmnt2dRes.A, MsrmntInstncFields.MIArea);
                    m_InstanceValues.Add(Msrmnt2dRes.AL, MsrmntInstncFields.MIAreaL);
                    m_InstanceValues.Add(Msrmnt2dRes.AR, MsrmntInstncFields.MIAreaR);
                }

                return m_InstanceValues;
            }
        }

        /// <summary>
        /// Set again by each V2 run of Calc2d, so it holds the engine from the latest V2
        /// calculation. Test reads its CalcRes to write per-figure rows.
        /// </summary>
        public Msrmnt2dCalcV2 Msrmnt2dCalc { get; set; }

        /// <summary>
        /// Runs the measurement calculation with the engine chosen by msrmnt.UseCalcV1, passing
        /// every flag and the action through unchanged.
        /// </summary>
        public static void  Calc2d(Msrmnt2d msrmnt, bool notifyAfterSave, bool saveDoc, bool skipLabelling, bool doSave = true, Actions.Actions.IAction action = null)
        {
            // The V1 engine is created, used and dropped here, so Msrmnt2dCalc keeps whatever a
            // previous V2 run left in it.
            if(msrmnt.UseCalcV1)
                new Msrmnts2d.MeasurementCalculation(msrmnt).Calculate(notifyAfterSave, saveDoc, skipLabelling, doSave, action);
            else
            {
                // A fresh engine is built on every call and stored on the measurement so callers
                // can read its results afterwards.
                msrmnt.Msrmnt2dCalc = new Msrmnt2dCalcV2(msrmnt);
                msrmnt.Msrmnt2dCalc.Calculate(notifyAfterSave, saveDoc, skipLabelling, doSave, action);
            }
        }
       
        /// <summary>
        /// Compares the two engines. For each id, one loaded copy is calculated with V1 and written
        /// to sheet 1, and a second copy is calculated with V2 and written to sheet 2. Each sheet
        /// has its own row counter, so its layout continues across measurements. The calls pass
        /// skipLabelling true and doSave false.
        /// </summary>
        public static  void Test(FlexCel.XlsAdapter.XlsFile xls, 
            ProjectDomain proj, List<Guid> msrmnts, vdDocument doc)
        {
            int rowV1 = 1;
            int rowV2 = 1;

            foreach (Guid g in msrmnts)
            {
                Msrmnt2d measurementV1 = (MsrmntBase.LoadMeasurement(Guid.Empty, proj, g, 
                    MsrmntClassType.ctMeasurement2D, doc) as Msrmnt2d);
                measurementV1.UseCalcV1 = true;
                Msrmnt2d.Calc2d(measurementV1, false, false,
                    true, false, null);
                measurementV1.StoreToXls(xls, 1, null, ref rowV1);

                // A second independent load, so the V2 run starts from the stored data and not
                // from values V1 already wrote into the first copy.
                Msrmnt2d measurementV2 = (MsrmntBase.LoadMeasurement(Guid.Empty, proj, g,
                    MsrmntClassType.ctMeasurement2D, doc) as Msrmnt2d);
                Msrmnt2d.Calc2d(measurementV2, false, false,
                    true, false, null);
                // Only the V2 path leaves a Msrmnt2dCalc behind, so only sheet 2 gets the
                // per-figure rows from CalcRes.
                measurementV2.StoreToXls(xls, 2, measurementV2.Msrmnt2dCalc.CalcRes, ref rowV2);
                

            }
        }

        /// <summary>
        /// Gives the project-level value of a library parameter, falling back to the library's
        /// MPValue. projectParams is a ";"-separated list of name=value tokens. With MPNo "5" and
        /// projectParams "5=2.5;", the token wins and 2.5 is returned. Without a "5" token, MPValue
        /// is parsed instead.
        /// </summary>
        public static double GetParamValue(DataRow libParam, string projectParams)
        {
            string value;

            if (ilLIB.TokenExists(libParam["MPNo"].ToString(), projectParams, ";"))
                value = ilLIB.Num2View(ilLIB.ReadToken(libParam["MPNo"].ToString(), projectParams, ";"));
            else
                value = libParam["MPValue"].ToString();

            return value.ToDoubleV2();
        }

        /// <summary>
        /// Gives a figure's data string. It returns "" for a null figure and null when the figure's
        /// layer is not a measurement layer, so callers can tell the two apart. Otherwise a
        /// non-empty cached FigData property is returned as is. Failing that, the measurement is
        /// loaded from the layer's GID and the data comes from the instance named by FigMINo. It
        /// returns "" for measurement types 1 and 2, non-polylines, a measurement that fails to
        /// load, and some type 4 instances.
        /// </summary>
        public static string GetFigureData(Guid operationId, ProjectDomain proj, vdFigure fig, bool returnValue)
        {
            if (fig == null)
                return "";

            if (exnExtensions.IsMeasurementLayer(fig.Layer) == false)
                return null;

            string data = fig.GetXPropStr("FigData");

            if (data != "")
                return data;

            // new Guid throws FormatException if the layer's measurement GID is not a valid GUID
            // string. This call sits outside the try block below.
            Msrmnt2d msrmnt = (MsrmntBase.LoadMeasurement(operationId, proj, new Guid(exnExtensions.MeasurementGID(fig.Layer)),
                MsrmntClassType.ctMeasurement2D, fig.Document) as Msrmnt2d);

            if (msrmnt == null)
                return "";

            msrmnt.MSRMNTLayer = fig.Layer;

            if (msrmnt.MSRMNTType == 1 || msrmnt.MSRMNTType == 2)
                return "";

            if (!(fig is vdPolyline))
                return "";

            try
            {
                // A missing or non-numeric FigMINo becomes instance 0. A lookup that then fails is
                // swallowed by the empty catch, which leaves data as "" because FigData was empty
                // to reach this point.
                int miNo = ilLIB.ToInt(fig.GetXPropStr("FigMINo"), 0);
                data = msrmnt.MIData(miNo);

                if (msrmnt.MSRMNTType == 4)
                {
                    int jobType = msrmnt.MIJobType(miNo);

                    // For type 4 measurements, job types 8, 2 and 1 never expose data.
                    if (jobType == 8 || jobType == 2 || jobType == 1)
                        return "";

                    // A type 4 instance whose data already has a Height token also returns "".
                    if (StringExtensions.ReadToken(data, "Height", ";") != "")
                        return "";
                }

                // With returnValue set, only the Height token is returned, or "" if the data has
                // none.
                if (returnValue)
                    data = StringExtensions.ReadToken(data, "Height", ";");
            }
            catch
            {
            }

            return data;
        }

        public static DataTable SubMeasurements(Guid msrmntId)
        {
            return null;
        }

        public override MsrmntClassType MsrmntClassType { get{ return MsrmntClassType.ctMeasurement2D; }}

        /// <summary>
        /// Every row-backed property goes through this getter, so each read or write checks that
        /// TblMsrmnt exists and holds exactly one row. Failures are reported through
        /// ThrowExceptionSNH.
        /// </summary>
        public override DataRow MsrmntRow
        {
            get 
            {
                if (TblMsrmnt == null)
                    ilLIB.ThrowExceptionSNH("Measurement table not found");
                else
                    if(TblMsrmnt.Rows.Count != 1)
                        ilLIB.ThrowExceptionSNH(string.Format("Measurement not found ({0})", TblMsrmnt.Rows.Count));
                return TblMsrmnt.Rows[0];
            }
        }

        public int CurInstanceNo { get; set; }
        public Guid MsrmntGID4Save { get; set; }
        public double MSRMNTCoef { get { return MsrmntRow["MSRMNTCoef"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTCoef"] = value; } }
        /// <summary>
        /// Used only for public measurements: UpdateNonMeasurementInstance copies it into
        /// MSRMNTValue and into instance 1.
        /// </summary>
        public double MSRMNTNonDrngValue { get { return MsrmntRow["MSRMNTNonDrngValue"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTNonDrngValue"] = value; } }
        public string MSRMNTParamsDef { get { return MsrmntRow["MSRMNTParamsDef"].ToString(); } set { MsrmntRow["MSRMNTParamsDef"] = value; } }
        /// <summary>
        /// The setter replaces any value that is not a GUID with the empty GUID string. AddWP
        /// compares against that string to decide whether the measurement is custom.
        /// </summary>
        public string MSRMNTCustomMeasurementGID { get { return MsrmntRow["MSRMNTCustomMeasurementGID"].ToString(); } set { MsrmntRow["MSRMNTCustomMeasurementGID"] = ilLIB.IsGuid(value) ? value : Guid.Empty.ToString(); } }
        public int MSRMNTAnalysisInTriangles { get { return MsrmntRow["MSRMNTAnalysisInTriangles"].ToString().ToIntegerV2(); } set { MsrmntRow["MSRMNTAnalysisInTriangles"] = value; } }
        public override double MSRMNTCount { get { return MsrmntRow["MSRMNTCount"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTCount"] = value; } }
        public override double MSRMNTLength { get { return MsrmntRow["MSRMNTLength"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTLength"] = value; } }
        public override double MSRMNTArea { get { return MsrmntRow["MSRMNTArea"].ToString().ToDoubleV2(); } set { MsrmntRow["MSRMNTArea"] = value; } }

        /// <summary>
        /// The L and R result columns are named after MsrmntFields members instead of string
        /// literals.
        /// </summary>
        public override double MSRMNTLengthL { get { return MsrmntRow[MsrmntFields.MSRMNTLengthL.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTLengthL.ToString()] = value; } }
        public override double MSRMNTAreaL { get { return MsrmntRow[MsrmntFields.MSRMNTAreaL.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTAreaL.ToString()] = value; } }
        public override double MSRMNTValueL { get { return MsrmntRow[MsrmntFields.MSRMNTValueL.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTValueL.ToString()] = value; } }

        public override double MSRMNTLengthR { get { return MsrmntRow[MsrmntFields.MSRMNTLengthR.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTLengthR.ToString()] = value; } }
        public override double MSRMNTAreaR { get { return MsrmntRow[MsrmntFields.MSRMNTAreaR.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTAreaR.ToString()] = value; } }
        public override double MSRMNTValueR { get { return MsrmntRow[MsrmntFields.MSRMNTValueR.ToString()].ToString().ToDoubleV2(); } set { MsrmntRow[MsrmntFields.MSRMNTValueR.ToString()] = value; } }
    
        /// <summary>
        /// Writes go through SetExpr, so an expression longer than MaxExpressionLength is stored as
        /// the numeric MSRMNTValue instead.
        /// </summary>
        public string MSRMNTExpr { get { return MsrmntRow[MsrmntFields.MSRMNTExpr.ToString()].ToString(); } set { SetExpr(MsrmntFields.MSRMNTExpr, value); } }
        
        /// <summary>
        /// Looks up the description of the category in MSRMNTMCGID. It returns "" when the column
        /// is null or when the category filter matches zero or several rows.
        /// </summary>
        public override string MeasurementCategDescr
		{ 
			get
			{
				if(MsrmntRow["MSRMNTMCGID"] == DBNull.Value) 
					return ""; 

				DataRow[] drs = Proj.Categories.Select(string.Format("MCGID = '{0}'", MsrmntRow["MSRMNTMCGID"].ToString()));

				if(drs.Length == 1)
					return drs[0]["MCDescr"].ToString();

				else
					return "";
			}
		}

        /// <summary>
        /// Unlike MsrmntRow, this does not raise an error. It reports false when the row count is
        /// not one or the row is deleted or detached.
        /// </summary>
        public bool IsValid
        {
            get { return TblMsrmnt.Rows.Count == 1 && MsrmntRowState != DataRowState.Deleted && MsrmntRowState != DataRowState.Detached; }
        }

        /// <summary>
        /// Returns null if the loaded dataset has no instance table. Most instance members below
        /// use the result without a null check.
        /// </summary>
        public DataTable TblMeasurementInstances
        {
            get
            {
                return MsrmntDataset.Tables[DataItem.MeasurementInstances.ToString()];
            }
        }

        /// <summary>
        /// Unlike the instance table, a missing WP table is reported through ThrowExceptionSNH.
        /// </summary>
        public DataTable TblMeasurementWPs 
        {
            get
            {
                DataTable dt = MsrmntDataset.Tables[DataItem.MeasurementWPs.ToString()];

                if (dt == null)
                    ilLIB.ThrowExceptionSNH("Measurement WPs not found");

                return dt;
            }
        }

        /// <summary>
        /// Highest MIId among all rows, including rows marked deleted. ADO.NET does not allow
        /// reading current values of a deleted row, so the Original version is read for those rows.
        /// With live ids 1 and 2 and a deleted id 5, the result is 5. Returns 0 when the table is
        /// empty.
        /// </summary>
        public int MsrmntMaxInstncNo
        {
            get
            {
                int maxInstanceNo = 0;

                foreach (DataRow dr in TblMeasurementInstances.Rows)
                    maxInstanceNo = Math.Max(maxInstanceNo, ilLIB.o2i(dr.RowState == DataRowState.Deleted ? dr[MsrmntInstncFields.MIId.ToString(), DataRowVersion.Original] : dr[MsrmntInstncFields.MIId.ToString()], 0));

                return maxInstanceNo;
            }
        }

        /// <summary>
        /// DataTable.Select with a filter returns only current rows, so instances already marked
        /// deleted are not found. Zero matches and duplicate ids are handled the same way: null
        /// when returnNull is set, otherwise ThrowExceptionSNH.
        /// </summary>
        public DataRow MeasurementInstanceRow(int MINo, bool returnNull = false)
        {
            DataRow[] drs = TblMeasurementInstances.Select(string.Format("MIId = {0}", MINo));

            if (drs.Length != 1)
            {
                if (returnNull == true)
                    return null;

                ilLIB.ThrowExceptionSNH("Measurement instance not found");
            }

            return drs[0];
        }

        public DataTable TblMeasurementInstancesWPs
        {
            get { return MsrmntDataset.Tables[DataItem.MeasurementInstancesWPs.ToString()]; }
        }

        /// <summary>
        /// Each of these accessors runs its own Select by MIId, so reading many fields of one
        /// instance repeats the lookup each time. A missing instance is reported as in
        /// MeasurementInstanceRow.
        /// </summary>
        public string MIDescr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIDescr.ToString()].ToString(); }
        public int MIJobType(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIJobType.ToString()].ToString().ToIntegerV2(); }
        public int MISign(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MISign.ToString()].ToString().ToIntegerV2(); }
        public string MIData(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIData.ToString()].ToString(); }
        public string MIParams(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIParams.ToString()].ToString(); }
        public string MIExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIExpr.ToString()].ToString(); }

        public double MIValue(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIValue.ToString()].ToString().ToDoubleV2(); }
        public double MIValueL(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIValueL.ToString()].ToString().ToDoubleV2(); }
        public double MIValueR(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIValueR.ToString()].ToString().ToDoubleV2(); }
        public double MICount(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MICount.ToString()].ToString().ToDoubleV2(); }
        public double MILength(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILength.ToString()].ToString().ToDoubleV2(); }
        public double MIArea(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIArea.ToString()].ToString().ToDoubleV2(); }
        public double MILengthL(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILengthL.ToString()].ToString().ToDoubleV2(); }
        public double MILengthR(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILengthR.ToString()].ToString().ToDoubleV2(); }
        public double MIAreaL(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIAreaL.ToString()].ToString().ToDoubleV2(); }
        public double MIAreaR(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIAreaR.ToString()].ToString().ToDoubleV2(); }

        public string MILExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILExpr.ToString()].ToString(); }
        public string MIRExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIRExpr.ToString()].ToString(); }
        public string MILengthExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILengthExpr.ToString()].ToString(); }
        public string MILengthLExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILengthLExpr.ToString()].ToString(); }
        public string MILengthRExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MILengthRExpr.ToString()].ToString(); }
        public string MIAreaExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIAreaExpr.ToString()].ToString(); }
        public string MIAreaLExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIAreaLExpr.ToString()].ToString(); }
        public string MIAreaRExpr(int MINo) { return MeasurementInstanceRow(MINo)[MsrmntInstncFields.MIAreaRExpr.ToString()].ToString(); }

        public DataTable TblMeasurementFigureAnalysis
        {
            get { return MsrmntDataset.Tables[DataItem.MeasurementFigureAnalysis.ToString()]; }
        }

        /// <summary>
        /// Units of WPs not yet present in Proj.WBS, keyed by WP id. GetWPUnit consults it when the
        /// WBS lookup fails.
        /// </summary>
        public Dictionary<Guid, string> WPsToAdd { get; set; }

        public Msrmnt2d(Guid operationId, ProjectDomain proj, MsrmntCallbackFunc msrmntCallBack) : base(operationId, proj, msrmntCallBack)
        {
        }

        /// <summary>
        /// Joins one instance column across all live instances into a single expression, signing
        /// each term with MISign. Sign 1 gives "+" and any other value gives "-". Rows with a null
        /// in the column are skipped. For instance expressions "2*3" (sign 1) and "4" (sign -1),
        /// the result is "+(2*3)-(4)", which becomes "(2*3)-(4)".
        /// </summary>
        string MsrmntValExpr(MsrmntInstncFields fld)
        {
            string res = string.Empty;

            foreach (DataRow dr in TblMeasurementInstances.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                if (dr[fld.ToString()] == DBNull.Value)
                    continue;

                // Convert.ToInt32 on the MISign text throws for an empty or non-numeric value.
                string sign = ((Convert.ToInt32(dr[MsrmntInstncFields.MISign.ToString()].ToString()) == 1) ? "+" : "-");
                res += sign + "(" + dr[fld.ToString()].ToString() + ")";
            }
            
            // Drops only a leading "+". A leading "-" is kept because the first instance really is
            // subtracted.
            if(string.IsNullOrEmpty(res) == false && res[0] == '+')
                res = res.Remove(0, 1);

            // Only the combined L and R value expressions get the measurement coefficient. Length
            // and area expressions are returned unscaled.
            if(fld == MsrmntInstncFields.MILExpr || fld ==  MsrmntInstncFields.MIRExpr)
                res = ApplyCoefToExpr(res);

            return res;
        }

        /// <summary>
        /// Returns expr unchanged when the coefficient is 1 (within 1e-9) or expr is empty.
        /// Otherwise it prefixes the coefficient in calc form, and wraps the result in
        /// ROUND(...;DecimalsNo) if the coefficient has a fractional part. With coef 2 and "a+b"
        /// the result is "2*(a+b)". With coef 1.5 it is "ROUND(1.5*(a+b);DecimalsNo)", with numbers
        /// in Num2Calc form.
        /// </summary>
        public string ApplyCoefToExpr(string expr)
        {
            if (exnExtensions.IsEqual(MSRMNTCoef, 1.0, 1e-9) == false && string.IsNullOrEmpty(expr) == false)
            {
                // Must have "(" ")" around expr, otherwise meeting a simple form like: aaaa we got wrong result while calculating aaaa * 2
                double tmp;

                // Plain numbers skip the parentheses, so "3" with coef 2 becomes "2*3".
                // double.TryParse here uses the current culture.
                if(double.TryParse(expr, out tmp) == false)
                    expr = "(" + expr + ")";
                
                expr = ilLIB.Num2Calc(MSRMNTCoef.ToString()) + "*" + expr;

                // The fractional test uses the remainder modulo 1. Math.Abs covers negative
                // coefficients: -2.5 % 1 is -0.5, so it is rounded, while -2 % 1 is 0, so it is
                // not.
                if (Math.Abs(MSRMNTCoef % 1) >= double.Epsilon)
                    expr = string.Format("ROUND({0};{1})", expr, DecimalsNo); 
            }
            return expr;
        }

        /// <summary>
        /// Stores an expression in calc-store form if it fits MaxExpressionLength. Otherwise it
        /// stores MSRMNTValue as a number in calc form, whatever field is written, so the column
        /// still holds something that can be evaluated.
        /// </summary>
        void SetExpr(MsrmntFields fld, string value)
        {
            if (value.Length <= MaxExpressionLength)
                MsrmntRow[fld.ToString()] = ilLIB.Func2Store(value);
            else
                MsrmntRow[fld.ToString()] = ilLIB.Num2Calc(MSRMNTValue.ToString());
        }

        /// <summary>
        /// Smallest MIId in the instance table, in row order. Returns 0 when the table has no rows.
        /// </summary>
        int GetFirstInstance()
        {
            int instId = 0;

            foreach (DataRow dr in TblMeasurementInstances.Rows)
            {
                int currInstId = ilLIB.o2i(dr[MsrmntInstncFields.MIId.ToString()], 0);

                if (instId == 0)
                    instId = currInstId;
                else
                    instId = Math.Min(instId, currInstId);
            }

            return instId;
        }

        /// <summary>
        /// Builds the parameter table for this measurement's custom definition and fills in saved
        /// values. It returns null when neither a positive instance id nor a parameter string is
        /// given. Supplied prms take priority over instance data. Otherwise the instance's MIParams
        /// are used, always the first instance for type 1. Rows whose Code has no token keep the
        /// library default.
        /// </summary>
        public DataTable LoadMeasurementParams(int instId, string prms)
        {
            if (instId <= 0 && prms == null)
                return null;

            DataTable dt = ExnAppServices.Lib.CustomMeasurementTable(MSRMNTCustomMeasurementGID, "MSRMNTParams",
                        MSRMNTParamsDef);

            string prmsFinal = prms;

            if (prmsFinal == null)
            {
                if (MSRMNTType == 1)
                    instId = GetFirstInstance();

                prmsFinal = MIParams(instId);
            }

            // Stored parameters are in calc form, and the table holds view form.
            prmsFinal = ilLIB.Num2View(prmsFinal);
            
            foreach (DataRow dr in dt.Rows)
            {
                string value = ilLIB.ReadToken(dr["Code"].ToString(), prmsFinal, ";");

                if (value != "")
                    dr["Value"] = value;
            }

            return dt;
        }

        /// <summary>
        /// Reverse of LoadMeasurementParams. Each Code/Value pair is written as a ";" token and the
        /// whole string is converted to calc form for storage. A null table gives "".
        /// </summary>
        public string PrepareMeasurementParams(DataTable dt)
        {
            if (dt == null)
                return "";

            string prms = "";

            foreach (DataRow dr in dt.Rows)
                prms = ilLIB.WriteToken(dr["Code"].ToString(), prms, dr["Value"].ToString(), ";");

            return ilLIB.Num2Calc(prms);
        }

        /// <summary>
        /// Sums the lengths of the live dimension figures on the layer that carry a ParamFig tag
        /// containing "pname_miNo". The match is case-insensitive containment, so for pname "Width"
        /// and miNo 2 a tag containing "width_2" counts. Each length is passed through
        /// AdjustMeasurement. The result is 0 when nothing matches.
        /// </summary>
        public double GetInstanceParamValue(vdLayer lr, string pname, int miNo)
        {
            double pVal = 0;
            vdEntities ents = lr.GetReferenceObjects();
            string to_search = string.Format("{0}_{1}", pname, miNo);


            foreach (vdFigure fig in ents)
            {
                string FigParam = fig.GetXPropStr("ParamFig");

                if (!(fig.Deleted == false && fig is vdDimension) || FigParam.IndexOf(to_search, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;

                pVal += exnExtensions.AdjustMeasurement(lr.Document, (fig as vdDimension).DimLength, Proj);
            }

            return pVal;
        }

        /// <summary>
        /// Writes value in calc form as the name token of the instance's MIParams, adding or
        /// replacing it. An empty name is ignored, and a missing instance is reported by
        /// MeasurementInstanceRow.
        /// </summary>
        public void UpdateParameterValue(string name, double value, int miNo)
        {
            if (name == "")
                return;

            DataRow dr = MeasurementInstanceRow(miNo);
            string prms = dr["MIParams"].ToString();
            dr["MIParams"] = ilLIB.WriteToken(name, prms, ilLIB.Num2Calc(value.ToString()), ";");
        }
        
        /// <summary>
        /// Adds an instance row linked to this measurement's project and GID. The id is used as
        /// given, so callers choose it, for example 1 in UpdateNonMeasurementInstance.
        /// </summary>
        public DataRow NewMeasurementInstance( int id, int jobType, int sign, string data, string prms, string descr)
        {
            DataRow dr = TblMeasurementInstances.NewRow();
            dr["MIProjGID"] = MSRMNTProjGID;
            dr["MIMeasurementGID"] = MSRMNTGID;
            dr[MsrmntInstncFields.MIId.ToString()] = id;
            dr["MIJobType"] = jobType;
            dr["MISign"] = sign;
            dr["MIData"] = data;			// Coordinates
            dr["MIParams"] = prms;
            dr["MIDescr"] = descr;

            TblMeasurementInstances.Rows.Add(dr);

            return dr;
        }

        /// <summary>
        /// Sign 1 stores the value as is. Any other sign stores its absolute value, because
        /// GetResult later multiplies by MISign. A sign -1 instance given -4 stores 4 and so adds
        /// -4 to the total instead of +4. A too-long expression is replaced by the numeric MIValue
        /// column, not by fld.
        /// </summary>
        public void SetInstanceValue(MsrmntInstncFields fld, decimal value, string expr, int miNo)
        {
            DataRow dr = MeasurementInstanceRow(miNo);
			
            if (MISign(miNo) == 1)
                dr[fld.ToString()] = value;
            else
                dr[fld.ToString()] = Math.Abs(value);

            if (expr != null)
                if (expr.Length <= MaxExpressionLength)
                    dr[MsrmntInstncFields.MIExpr.ToString()] = ilLIB.Func2Store(expr);
                else
                    dr[MsrmntInstncFields.MIExpr.ToString()] = ilLIB.Num2Calc(dr[MsrmntInstncFields.MIValue.ToString()].ToString());
        }

        /// <summary>
        /// Writes a measurement-level value. The expression column is written only when one is
        /// named and expr is non-empty; a too-long expression is replaced by the value in calc
        /// form.
        /// </summary>
        public void SetMsrmntValueV2(MsrmntFields valueFld, MsrmntFields exprFld, double value, string expr)
        {
            MsrmntRow[valueFld.ToString()] = value;
           
            if(exprFld != MsrmntFields.None && string.IsNullOrEmpty(expr) == false)
                if (expr.Length <= MaxExpressionLength)
                    MsrmntRow[exprFld.ToString()] = ilLIB.Func2Store(expr);
                else
                    MsrmntRow[exprFld.ToString()] = ilLIB.Num2Calc(value.ToString());
        }

        /// <summary>
        /// Instance version of SetMsrmntValueV2. It uses the same absolute-value rule for non-1
        /// signs as SetInstanceValue, and its fallback for a too-long expression is the value just
        /// passed in.
        /// </summary>
        public void SetInstanceValueV2(MsrmntInstncFields valueFld, MsrmntInstncFields exprFld, double value, string expr, int miNo)
        {
            DataRow dr = MeasurementInstanceRow(miNo);

            if (MISign(miNo) == 1)
                dr[valueFld.ToString()] = value;
            else
                dr[valueFld.ToString()] = Math.Abs(value);

            if(exprFld != MsrmntInstncFields.None && string.IsNullOrEmpty(expr) == false)
                if (expr.Length <= MaxExpressionLength)
                    dr[exprFld.ToString()] = ilLIB.Func2Store(expr);
                else
                    dr[exprFld.ToString()] = ilLIB.Num2Calc(value.ToString());
        }

        /// <summary>
        /// Reads one result of an instance, giving 0 for unmapped codes and null cells. The value
        /// is converted to the WP unit only when conversion is requested, the measurement type is
        /// above 1, the code is not "C", and a WP unit is known. R codes also require the WP unit's
        /// type to equal MSRMNTType. With a unit coefficient of 100, an area of 2.5 becomes
        /// 2.5*100^2 = 25000, rounded to DecimalsNo.
        /// </summary>
        double GetInstanceValue(Msrmnt2dRes entry, int miNo, string wpUnit, bool convertToWPUnit)
        {
            if(InstanceValues.ContainsKey(entry) == false)
                return 0;

            string f = InstanceValues[entry].ToString();
            string e = entry.ToString();

            DataRow MsrmntInstanceRow = MeasurementInstanceRow(miNo);

            if(MsrmntInstanceRow[f] != DBNull.Value)
            {
                double val = MsrmntInstanceRow[f].ToString().ToDoubleV2();

                if(convertToWPUnit && MSRMNTType > 1 && e != "C" && string.IsNullOrEmpty(wpUnit) == false)
                {
                    if(e[0] != 'R' || MSRMNTType == UnitsLIB.UnitType(ExnAppServices.Lib.UnitAliases, wpUnit))
                    {
                        double coef = UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, MSRMNTUnit, wpUnit);

                        if(exnExtensions.IsZero(coef - 1, 1e-9) == false)
                        {
                            // The exponent on the coefficient is the dimension minus one. R uses
                            // the measurement's own type, L uses 1 and A uses 2, so an R value of
                            // a type 3 measurement is scaled by coef squared.
                            int msrmntType = e[0] == 'R' ? MSRMNTType : e[0] == 'L' ? 2 : e[0] == 'A' ? 3 : 4;
                            val = exnExtensions.Rnd(val * Math.Pow(coef, msrmntType - 1), DecimalsNo);
                        }
                    }
                }
                
				return val;
            }

			return 0;
        }
        
        /// <summary>
        /// Replaces the dataset table with the same name by a copy of sourceTable and disposes the
        /// old one. The caller keeps its own table separate. Nothing happens when the dataset has
        /// no table by that name.
        /// </summary>
        public void ReplaceTable(DataTable sourceTable)
		{
			DataTable dt = MsrmntDataset.Tables[sourceTable.TableName];

			if(dt == null)
				return;

			MsrmntDataset.Tables.Remove(dt);
			dt.Dispose();
			dt = sourceTable.Copy();
			MsrmntDataset.Tables.Add(dt);
		}

        /// <summary>
        /// With no dataset supplied, the five measurement tables are loaded from the service. The
        /// item, project-id and parameter arrays are matched by index, and the first item asks for
        /// an empty load when msrmntGID is Guid.Empty. A supplied dataset is deep-copied instead,
        /// so later edits do not reach it. AfterLoad runs in both cases.
        /// </summary>
        protected override void Load(Guid msrmntGID, DataSet ds)
        {
			string projGID = Proj.ProjGID.ToString();

            if (ds == null)
				Proj.Services.LoadData(OperationId, MsrmntDataset, 
					new DataItem[] {DataItem.Measurements, DataItem.MeasurementWPs, DataItem.MeasurementInstances, 
					DataItem.MeasurementInstancesWPs, DataItem.MeasurementFigureAnalysis},
					new string[] { projGID, projGID, projGID, projGID, projGID },
					new object[] {new MeasurementsLoadParams() {MsrmntId = msrmntGID, LoadEmpty = msrmntGID == Guid.Empty}, 
                        msrmntGID, msrmntGID, msrmntGID, msrmntGID } );
            
            else
                m_MsrmntDataset = ds.Copy();

            AfterLoad();
        }
        
        /// <summary>
        /// Active only with FilterWPNodes. It deletes rows whose parent WP is not in Proj.WBS, then
        /// AcceptChanges removes them for good, leaving the remaining rows Unchanged.
        /// </summary>
        void RemoveHiddenWPs(DataTable msrmnts)
        {
            if(ilLIB.AppFlags.FilterWPNodes == false)
                return;

            foreach(DataRow dr in msrmnts.Rows)
            {
                DataRow[] drsWPs = Proj.WBS.Select(string.Format("WPGID = '{0}'", dr["ObjParentGID"].ToString()));

                if(drsWPs.Length == 0)
                    dr.Delete();
            }

            msrmnts.AcceptChanges();
        }

        /// <summary>
        /// Adds or subtracts each row's Qnt to the single WBSMeasurementsTree node whose WPGID
        /// equals the row's ObjParentGID. A result of zero (within 1e-9) is stored as DBNull. For a
        /// node at 10, removing an old 4 gives 6 and adding a new 5 gives 11.
        /// </summary>
        void UpdateWPQnts(DataRow[] drs, bool addQnt)
        {
            double fact = addQnt ?  1 : -1;

            foreach(DataRow dr in drs)
            {
                DataRow[] drs2 = Proj.WBSMeasurementsTree.Select(string.Format("WPGID = '{0}'", dr["ObjParentGID"]));

                if(drs2.Length == 1)
                {
                    double qty = ilLIB.s2d(drs2[0]["Qnt"].ToString()) + fact * ilLIB.s2d(dr["Qnt"].ToString());

                    if(exnExtensions.IsZero(qty, 1e-9))
                        drs2[0]["Qnt"] = DBNull.Value;
                    else
                        drs2[0]["Qnt"] = qty;
                }
            }
        }

        /// <summary>
        /// Pushes this measurement into the project tables. It notifies listeners, then replaces
        /// the project measurement row and swaps this measurement's WBS tree rows, moving
        /// quantities from old to new. Lookups use MsrmntIdOriginal so the old rows are still found
        /// after an id change.
        /// </summary>
        public override void UpdateDBdata()
        {
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.MeasurementUpdated, Proj.ProjGID, this));
            
            // Measurements table
            Proj.UpdateTable(Proj.Measurements, Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", MsrmntIdOriginal)), TblMsrmnt);

            DataRow[] drs = Proj.WBSMeasurementsTree.Select(string.Format("MSRMNTGID = '{0}'", MsrmntIdOriginal));

            // Must run before UpdateTable below replaces drs, since it needs the quantities being
            // removed.
            UpdateWPQnts(drs, false); // Remove old measurement qty

			// Update WPs Qnt
			DataTable dt = Proj.Services.LoadData(OperationId, null, 
                new DataItem[] { DataItem.UpdMeasurementWPs }, 
                new string[] {Proj.ProjGID.ToString()}, 
                new object[] { MsrmntIdOriginal }).Tables[0];

            // Filtering first keeps hidden WPs both out of the tree and out of the quantity added
            // back.
            RemoveHiddenWPs(dt);
            Proj.UpdateTable(Proj.WBSMeasurementsTree, drs, dt);
            UpdateWPQnts(dt.Select(), true); // Add new measurement qty

            Proj.FreeTable(DataItem.MeasurementWPs);
        }

        /// <summary>
        /// Signed sum of one instance column over live rows, skipping nulls. Instances (sign 1, 5)
        /// and (sign -1, 2) give 3.
        /// </summary>
        double GetResult(MsrmntInstncFields fld)
        {
            double res = 0;

            foreach (DataRow dr in TblMeasurementInstances.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                if (dr[fld.ToString()] == DBNull.Value)
                    continue;

                res += Convert.ToInt32(dr[MsrmntInstncFields.MISign.ToString()].ToString()) * dr[fld.ToString()].ToString().ToDoubleV2();
            }
            
            return res;
        }
        
        /// <summary>
        /// Refreshes the unit from the layer's document when a layer is bound, then rebuilds the
        /// count, length and area totals from the instances. The value fields are not recomputed
        /// here, and a volume measurement only copies MSRMNTValue into MSRMNTVolume.
        /// </summary>
        void UpdateMeasurementAuxRes()
        {
            if(MSRMNTLayer != null)
                MSRMNTUnit = MSRMNTType == (int)MsrmntType.mtCount ? ResourceMngr.GetStrRsrc("Items") : UnitsLIB.StandardUnit(ExnAppServices.Lib.UnitAliases, ExnAppServices.Lib.BaseToDisplayUnit, (int)MSRMNTLayer.Document.UnitType(Proj), MSRMNTLayer.Document.DrngUnit(Proj), MSRMNTType);

            MSRMNTCount = GetResult(MsrmntInstncFields.MICount);
            MSRMNTLength = GetResult(MsrmntInstncFields.MILength);
            MSRMNTLengthL = GetResult(MsrmntInstncFields.MILengthL);
            MSRMNTLengthR = GetResult(MsrmntInstncFields.MILengthR);
            
            MSRMNTArea = GetResult(MsrmntInstncFields.MIArea);
            MSRMNTAreaL = GetResult(MsrmntInstncFields.MIAreaL);
            MSRMNTAreaR = GetResult(MsrmntInstncFields.MIAreaR);
            if (MSRMNTType == MeasurementType.Volume) MsrmntRow["MSRMNTVolume"] = MSRMNTValue;
        }

        /// <summary>
        /// Collects the variables a WP formula can use. First come the instance's own parameters,
        /// only when instanceNo is positive. Then come the library parameters as P plus MPNo with
        /// project overrides, and last MFactor bound to MSRMNTCoef. MIParams "W=2;H=3;" with MPNo 5
        /// in the library yields W=2, H=3, P5 and MFactor.
        /// </summary>
        public List<MsrmntFuncVar> GetMsrmntFuncParams(int instanceNo)
        {
            List<MsrmntFuncVar> msrmntFuncVars = new List<MsrmntFuncVar>();
            
            if(instanceNo > 0)
            {
                string prms = MIParams(instanceNo);

                // StrUpToToken consumes prms through ref, so each pass removes one name=value pair
                // until the string is empty.
                while(prms != "")
                {
                    string l = ILStandardLIB.ilStandardLIB.StrUpToToken(ref prms, "=").Trim();
                    string r = ilLIB.Num2View(ilStandardLIB.StrUpToToken(ref prms, ";"));

                    msrmntFuncVars.Add(new MsrmntFuncVar(l, r.ToDoubleV2(), false));
                }
            }

            string ProjParameters = Proj.ProjParameters;

            foreach(DataRow dr in ExnAppServices.Lib.MeasurementsParams.Rows)
                msrmntFuncVars.Add(new MsrmntFuncVar(string.Format("P{0}", dr["MPNo"].ToString()), GetParamValue(dr, ProjParameters), false));
            
            msrmntFuncVars.Add(new MsrmntFuncVar(MsrmntFactor, MSRMNTCoef, false));
            return msrmntFuncVars;
        }

        /// <summary>
        /// Appends one variable per InstanceValues key with the value converted for wpUnit. It then
        /// adds V, VL and VR, all set to the R value when MSRMNTType is 4 and to 0 otherwise. For
        /// type 4 with R = 12, all three are 12.
        /// </summary>
        void GetInstanceValues(List<MsrmntFuncVar> msrmntFuncVars, int instanceNo, string wpUnit, bool convertToWPUnit)
        {
            double val = 0; 
            foreach (var kvp in InstanceValues)
            {
                double value = GetInstanceValue(kvp.Key, instanceNo, wpUnit, convertToWPUnit);
                msrmntFuncVars.Add(new MsrmntFuncVar(kvp.Key.ToString(), value, true));

                if(kvp.Key == Msrmnt2dRes.R && MSRMNTType == 4)
                    val = value;
            }

            msrmntFuncVars.Add(new MsrmntFuncVar("V", val, true));
            msrmntFuncVars.Add(new MsrmntFuncVar("VL", val, true));
            msrmntFuncVars.Add(new MsrmntFuncVar("VR", val, true));
        }

        /// <summary>
        /// Evaluates one WP formula for one instance. Variables are substituted into formula, which
        /// is changed through ref, and the caller stores that result. A minus instance negates the
        /// whole formula, and the result is a string that is "NAN" on failure. With MFactor 2, R 5
        /// and sign -1, "MFactor*R" evaluates as -(2*5), giving "-10". instanceWPParams is cleared
        /// first, so it is "" whenever no parameters were used or evaluation failed.
        /// </summary>
        string GetInstanceWPValue(int instanceNo, bool instanceIsMinus, ref string formula, ref string instanceWPParams, string wpUnit, bool convertToWPUnit)
        {
            instanceWPParams = "";

            List<MsrmntFuncVar> msrmntFuncVars = GetMsrmntFuncParams(instanceNo);
            GetInstanceValues(msrmntFuncVars, instanceNo, wpUnit, convertToWPUnit);

            string usedParams = "";
            MeasurementsAnalysis.ReplaceVariables(msrmntFuncVars, ref formula, ref usedParams);
            formula = formula.Func2Calc();

            if (instanceIsMinus)
                formula = "-(" + formula + ")";
            
            string res = new EvaluateMeasurementExpr().Calculate(formula, DecimalsNo);

            if (res != "NAN")
            {
                DataRow MsrmntInstanceRow = MeasurementInstanceRow(instanceNo);

                // Used parameters come back as id=value tokens. They are merged into the
                // instance's MIParamsUsed, which UpdateMeasurementChildren clears beforehand, and
                // are also returned for the instance-WP row.
                if (usedParams != "")
                {
                    string instanceParams = MsrmntInstanceRow["MIParamsUsed"].ToString();

                    while (usedParams != "")
                    {
                        string oParam = ilStandardLIB.StrUpToToken(ref usedParams, ";");
                        string oParamId = ilStandardLIB.StrUpToToken(ref oParam, "=");

                        instanceParams = ilLIB.WriteToken(oParamId, instanceParams, oParam, ";");
                        instanceWPParams = ilLIB.WriteToken(oParamId, instanceWPParams, oParam, ";");
                    }

                    MsrmntInstanceRow["MIParamsUsed"] = instanceParams.Num2Calc();
                    instanceWPParams = instanceWPParams.Num2Calc();
                }
            }

            return res;
        }

        // Get value according to Msrmnt Type, Msrmnt Expression and Instance Expression
        double GetMSRMNTWPValue(Guid wpId, string wpFunc, bool convertToWPUnit)
        {
            // Sums the signed contribution of each live instance to one WP and records each
            // contribution in MeasurementInstancesWPs. An empty function means a constant per
            // instance, equal to the signed R value.
            double sumValue = MSRMNTValue;
            string wpUnit = GetWPUnit(wpId);

            sumValue = 0;

            foreach (DataRow dr in TblMeasurementInstances.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                int instanceNo = ilLIB.ToInt(dr[MsrmntInstncFields.MIId.ToString()], 0);
                
                // Skips ids that do not resolve to exactly one current row, such as an MIId that
                // parsed to 0 or a duplicated id.
                if (MeasurementInstanceRow(instanceNo, true) == null)
                    continue;

                double instanceWPValue = 0;

                string wpExpr = wpFunc;
                string instanceWPParams = "";

                // Public measurements have no functions. Where there is no function defined , we assume that per instance we have a constant value
                if (wpExpr == "")
                    instanceWPValue = MISign(instanceNo) * GetInstanceValue(Msrmnt2dRes.R, instanceNo, wpUnit, convertToWPUnit);
                else
                {
                    // Type 0 always evaluates the function. Other types evaluate it only for
                    // instances that have their own expression; the rest contribute 0 and store an
                    // empty function.
                    if (MIExpr(instanceNo) != "" || MSRMNTType == 0)
                    {
                        string res = GetInstanceWPValue(instanceNo, MISign(instanceNo) < 0, ref wpExpr, ref instanceWPParams, wpUnit, convertToWPUnit);
                        
                        // A failed evaluation of any instance ends the WP at once with -1.
                        // Instance-WP rows already written for earlier instances stay as they are.
                        if (res == "NAN")
                            return -1;

                        instanceWPValue = Convert.ToDouble(res);
                    }
                    else
                    {
                        wpExpr = "";
                        instanceWPValue = 0;
                    }
                }

                sumValue += instanceWPValue;                
				
                // Instance-WP rows are keyed by instance id and WP id: an existing row is updated,
                // otherwise a new one is added.
                DataRow[] que = TblMeasurementInstancesWPs.Select(string.Format("(InstanceId = {0}) and (WPGID = '{1}')", instanceNo, wpId));

                bool newMIWP = que.Length == 0;
                DataRow drInstancesWP = null;
			  
				if(newMIWP) 
				{
		    		drInstancesWP = TblMeasurementInstancesWPs.NewRow();
		    		drInstancesWP["ProjGID"] = MSRMNTProjGID;
		    		drInstancesWP["MSRMNTGID"] = MSRMNTGID;
		    		drInstancesWP["InstanceId"] = instanceNo;
		    		drInstancesWP["WPGID"] = wpId;
			    	TblMeasurementInstancesWPs.Rows.Add(drInstancesWP);
				}
				else
		    		drInstancesWP = que[0];
					
                // Stores the signed contribution, the parameters used, and the substituted formula
                // in store form.
                drInstancesWP["Value"] = instanceWPValue;
                drInstancesWP["Params"] = instanceWPParams;
                drInstancesWP["Func"] = wpExpr.Func2Store();
            }

            return sumValue;
        }

        /// <summary>
        /// Unit of a WP from the WBS, or from WPsToAdd when the WBS has zero or several matches.
        /// TryGetValue sets wpUnit to null on a miss, so it is reset to "". An empty unit turns off
        /// unit conversion in GetInstanceValue.
        /// </summary>
        string GetWPUnit(Guid wpId)
        {
			string wpUnit = "";
			DataRow[] drs = Proj.WBS.Select(string.Format("WPGID = '{0}'", wpId.ToString()));
			
			if(drs.Length == 1)
				wpUnit = drs[0]["WPUnit"].ToString();
			else
				if(WPsToAdd != null)
					// If WP was not added yet
					if(WPsToAdd.TryGetValue(wpId, out wpUnit) == false)
						wpUnit = "";
						
			return wpUnit;
        }

        protected override String GetTables2Ignore()
        {
            return DataItem.MeasurementInstancesWPs.ToString();
        }

        // Create list of WPItemsAffected (in order to update WBS ...)
        protected override void GetWBSItemsAffected()
        {
            // Rebuilds the list from every WP row. Deleted rows give only OriginalId and
            // OriginalValue from the Original version, since their current values cannot be read.
            // All other rows give only Id and Value. Modified rows therefore carry no original
            // value.
            WBSItemsAffected = new List<MsrmntWBSItem>();

            foreach (DataRow dr in TblMeasurementWPs.Rows)
                WBSItemsAffected.Add(new MsrmntWBSItem()
                {
                    OriginalId = dr.RowState == DataRowState.Deleted ? dr["WPGID", DataRowVersion.Original].o2g() : Guid.Empty,
                    Id = dr.RowState != DataRowState.Deleted ? dr["WPGID"].o2g() : Guid.Empty,
                    OriginalValue = dr.RowState == DataRowState.Deleted ? dr["Value", DataRowVersion.Original].o2d() : 0,
                    Value = dr.RowState != DataRowState.Deleted ? dr["Value"].o2d() : 0,
                    State = dr.RowState
                });
        }

        // Update MeasurementWPs with current value, and update WBSWPs with new (changed) WPs Ids
        protected override void UpdateMeasurementChildren()
        {
            // A deleted measurement marks every child row deleted, so the save removes them along
            // with it.
            if(MsrmntRowState == DataRowState.Deleted)
            { 
                TblMeasurementWPs.DeleteRows();
                TblMeasurementFigureAnalysis.DeleteRows();
                TblMeasurementInstances.DeleteRows();
                TblMeasurementInstancesWPs.DeleteRows();
            }

            else
            {
                // GetInstanceWPValue merges into MIParamsUsed, so clearing it first keeps
                // parameters from a previous save from building up.
                foreach(DataRow dr in TblMeasurementInstances.Rows)
                    if(dr.RowState != DataRowState.Deleted)
                        dr["MIParamsUsed"] = "";

                // Each live WP value is the instance sum for its function. Unit conversion is on
                // only when ConvertToWPUnit reads exactly "1".
                foreach (DataRow dr in TblMeasurementWPs.Rows) // Update MeasurementWPs with new WP value
                {
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        // Store Value
                        dr["Value"] = GetMSRMNTWPValue(new Guid(dr["WPGID"].ToString()), dr["Func"].ToString(), dr["ConvertToWPUnit"].ToString() == "1");
                    }
                }
                DoCallBack(MsrmntCallbackType.mctUpdateMsrmntChildren);
            }
        }

        /// <summary>
        /// Deletes instances that no figure on the layer calculates. It only acts when there is
        /// more than one row, a layer is bound, and ClearInstances is set. Instances 1, 2 and 3
        /// with figures only for 2 lose 1 and 3. If no instance has figures, the first unmatched
        /// one in row order is kept: 1 stays and 2 and 3 go.
        /// </summary>
        void CleanMsrmntInstances()
        {
            // Only one instance
            if (TblMeasurementInstances.Rows.Count == 1)
                return;

            if (MSRMNTLayer == null)
                return;

            if (m_MsrmntSaveParams.ClearInstances == false)
                return;

            vdEntities ents = MSRMNTLayer.GetReferenceObjects();
            List<int> miToDelete = new List<int>();
            bool drngsFound =  false;

            foreach (DataRow dr in TblMeasurementInstances.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                int miId = ilLIB.ToInt(dr[MsrmntInstncFields.MIId.ToString()], 0);
				bool miFound = false;

                foreach(vdFigure fig in ents)
                {
                    if(fig.CalcFig(miId))
                    {
                        drngsFound = true;
                        miFound = true;
                        break;
                    }
                }

                // Mark instance to delete
				if(miFound == false)
					miToDelete.Add(miId);
            }

			// If number of drngs = 0 - do not delete instance 0

            for (int i = 0; i < miToDelete.Count; i++)
			    if(drngsFound || (drngsFound == false && i != 0))
                	DeleteInstance(miToDelete[i]);
        }

        /// <summary>
        /// Public measurements have no drawing. The instance table gets instance 1 if it has no
        /// rows at all. MSRMNTValue and instance 1's MIValue both take the non-drawing value.
        /// Rows.Count also counts rows marked deleted.
        /// </summary>
        void UpdateNonMeasurementInstance()
        {
            if (TblMeasurementInstances.Rows.Count == 0)
                NewMeasurementInstance(1, 0, 1, "", "", MSRMNTDescr);
            
            MSRMNTValue = MSRMNTNonDrngValue;
            MeasurementInstanceRow(1)[MsrmntInstncFields.MIValue.ToString()] = MSRMNTValue;
        }
		
        /// <summary>
        /// Unless calculation is skipped or the measurement is being deleted, instance data is
        /// settled before the base save runs. Drawing-based types prune instances and rebuild
        /// totals, and public ones use the single fixed instance.
        /// </summary>
        protected override bool BeforeSave()
        {
            if (m_MsrmntSaveParams.SkipMeasurementValuesCalculation == false && MsrmntRowState != DataRowState.Deleted)
			{
                if (MSRMNTType != (int)MsrmntType.mtPublic)
                {
                    CleanMsrmntInstances();
                
                    // Returning false stops the save. Rows.Count includes rows marked deleted, so
                    // this happens only when the table has no rows at all.
                    if (TblMeasurementInstances.Rows.Count == 0)
                        return false;

                    if (MsrmntRowState != DataRowState.Deleted)
                        //  Recalc measurement values (Measurement and instances) using instance current expression
                        UpdateMeasurementAuxRes();
                }
                // Public measurements - no calculation based on instances
                else
                    UpdateNonMeasurementInstance();
            }
            
            return base.BeforeSave();
        }

        /// <summary>
        /// Removes an instance together with its drawing. Figures are deleted if their FigMINo
        /// equals the id, or if their ParamFig tag ends in "_" plus the id. Then the instance row
        /// and its instance-WP rows are marked deleted. Modify events stay frozen during figure
        /// deletion, and the finally block pops them even if deletion throws.
        /// </summary>
        public void DeleteInstance(int inst2DelId)
        {
            try 
            {
                MSRMNTLayer.Document.FreezeModifyEvents.Push(true);

                vdEntities ents = MSRMNTLayer.GetReferenceObjects();

                for (int i = 0; i < ents.Count;i++ )
                {
                    vdFigure fig = ents[i];
                    string tag;

                    if ((tag = fig.GetXPropStr("FigMINo")) != "")
                    {
                        int figMINo = tag.toInt();

                        if (figMINo == inst2DelId)
                            AlcMultiline.DeleteFig(fig);
                    }

                    else
                        if ((tag = fig.GetXPropStr("ParamFig")) != "")
                        {
                            // The id is the text after the last "_". Reversing makes it the text
                            // before the first "_": "Width_12" becomes "21_htdiW", giving "21" and
                            // then 12.
                            tag = tag.ReverseStr();
                            int instId = (tag.Substring(0, tag.IndexOf("_"))).ReverseStr().toInt();

                            if (instId == inst2DelId)
                                AlcMultiline.DeleteFig(fig);
                        }
                }

                MSRMNTLayer.Document.ClearEraseItems();
            }

            finally
            {
                MSRMNTLayer.Document.FreezeModifyEvents.Pop();
            }
            
            // returnNull avoids an error when the row is missing or already deleted, since Select
            // only finds current rows.
            DataRow dr = MeasurementInstanceRow(inst2DelId, true);

            if (dr != null && dr.RowState != DataRowState.Deleted)
                dr.Delete();

            DataRow[] drs = TblMeasurementInstancesWPs.Select(string.Format("(InstanceId = {0})", inst2DelId));

            foreach (DataRow dr2Del in drs)
                dr2Del.Delete();
        }
      
        /// <summary>
        /// Clones the whole dataset into a new measurement. The measurement row is marked Added,
        /// and SetAdded requires it to be Unchanged, so the source must have no pending edits on
        /// that row. The new id is a fresh GUID unless KeepSameId is set. An ObjPos of 0 places the
        /// copy after the parent's highest existing position.
        /// </summary>
        public override MsrmntBase Duplicate(Msrmnts2d.Common.MsrmntDuplicateInfo msrmntDuplicateInfo)
        {
            Msrmnt2d msrmnt = new Msrmnt2d(OperationId, Proj, m_MsrmntCallBack);
            msrmnt.m_MsrmntDataset = MsrmntDataset.Copy();

            DataRow dr = msrmnt.TblMsrmnt.Rows[0];
            dr.SetAdded();

            msrmnt.MSRMNTGID = msrmntDuplicateInfo.KeepSameId ? MSRMNTGID : Guid.NewGuid();
            dr["ObjGID"] = msrmnt.MSRMNTGID;
            dr["ObjParentGID"] = msrmntDuplicateInfo.ParentId;
            dr["ObjPos"] = msrmntDuplicateInfo.ObjPos == 0 ?  Proj.Services.ProjectsHostServices.GetMaxBranchPos(msrmntDuplicateInfo.ParentId) + 1 : msrmntDuplicateInfo.ObjPos;

			// Re-points every child table at the new GID through DuplicateTable.
			DuplicateTable(msrmnt.TblMeasurementWPs, "MSRMNTGID", msrmnt.MSRMNTGID);
            DuplicateTable(msrmnt.TblMeasurementFigureAnalysis, "MFAMeasurementGID", msrmnt.MSRMNTGID);
            DuplicateTable(msrmnt.TblMeasurementInstances, "MIMeasurementGID", msrmnt.MSRMNTGID);
            DuplicateTable(msrmnt.TblMeasurementInstancesWPs, "MSRMNTGID", msrmnt.MSRMNTGID);

            // Layer choice goes in priority order: the same layer, then a duplicate of the current
            // layer, then the given NewLayer. Otherwise no layer is bound.
            if (msrmntDuplicateInfo.KeepSameLayer)
                msrmnt.MSRMNTLayer = MSRMNTLayer;
            else
                if (msrmntDuplicateInfo.AddLayer && MSRMNTLayer != null)
                    msrmnt.MSRMNTLayer = MSRMNTLayer.Duplicate();
                else
                    if (msrmntDuplicateInfo.NewLayer != null)
                        msrmnt.MSRMNTLayer = msrmntDuplicateInfo.NewLayer;

            // A bound layer names the measurement and is tagged with its GID. A duplicated or new
            // layer also has its old labels cleared before AlcMultiline.UpdateMsrmnt runs.
            if (msrmnt.MSRMNTLayer != null)
            {
                msrmnt.MSRMNTDescr = msrmnt.MSRMNTLayer.Name;
                msrmnt.MSRMNTLayer.UpdateXProp("MSRMNTGID", msrmnt.MSRMNTGID.ToString());
                if (!msrmntDuplicateInfo.KeepSameLayer)
                    new MeasurementsLabelling.MlLabelSheet(Proj).ClearLayerLabels(msrmnt.MSRMNTLayer);

                AlcMultiline.UpdateMsrmnt(msrmnt);
            }

            return msrmnt;
        }

        /// <summary>
        /// Sets defaults for a new measurement. A positive type needs a document, used to choose
        /// the unit. MSRMNTLayer must already be bound in that case, since its name becomes the
        /// description. Type 0 or lower gets unit "-", a non-drawing value of 0 and no description.
        /// </summary>
        public override void InitNewMsrmnt(vdDocument doc, int msrmntType)
        {
			bool useDoc = msrmntType > 0;

			if(useDoc && doc == null)
                ilLIB.ThrowExceptionSNH("InitNewMsrmnt Document is null");

			MSRMNTType = msrmntType;
            MSRMNTColor = exnExtensions.GetRandomColor().ToArgb();

            // Set up alc properties
            MSRMNTAnalysisInTriangles = 0;  // No alcTriangles

            if (Proj.Categories.Rows.Count > 0)
		    {
			    // Select with an empty filter and sort "MCDescr" returns all categories in
			    // ascending description order, so the first one by description is the default.
			    DataRow[] drs = Proj.Categories.Select("", "MCDescr");
			    MSRMNTMCGID = ilLIB.GetGuid(drs[0]["MCGID"]);
		    }

            else
			    MSRMNTMCGID = Guid.Empty;

			if(useDoc)
			{
		    	if (MSRMNTType == (int)MsrmntType.mtCount)
					MSRMNTUnit = ResourceMngr.GetStrRsrc("Items");
		    	else
					MSRMNTUnit = UnitsLIB.StandardUnit(ExnAppServices.Lib.UnitAliases, ExnAppServices.Lib.BaseToDisplayUnit, (int) doc.UnitType(Proj), doc.DrngUnit(Proj), MSRMNTType);

		    	MSRMNTCoef = 1;
		    	MSRMNTDescr = MSRMNTLayer.Name;
			}

			else
			{
		    	MSRMNTUnit = "-";
		    	MSRMNTNonDrngValue = 0;
		    	MSRMNTDescr = string.Empty;
			}
        }
     
        /// <summary>
        /// Returns a ";" token list that pairs each live WP id with its function in calc form.
        /// </summary>
        public string GetMeasurementWPs()
        {
            string cfgWPs = "";

            foreach (DataRow dr in TblMeasurementWPs.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                cfgWPs = ilLIB.WriteToken(dr["WPGID"].ToString(), cfgWPs, dr["Func"].ToString().Func2Calc(), ";");
            }

            return cfgWPs;
        }

        /// <summary>
        /// Adds a WP link, ignoring a blank or empty-GUID id. An explicit func wins. Otherwise a
        /// custom measurement takes the single function from its library table, converted to calc
        /// form unless fromView is set, and stays empty if that table has zero or several rows.
        /// Other types above mtPublic get "MFactor*R" when useCoef and the global UseMFactor
        /// setting is 1. ConvertToWPUnit always starts at 1.
        /// </summary>
        public void AddWP(string WPGID, bool useCoef, bool fromView, string func = "")
        {
          if (WPGID.Trim() == "" || WPGID == Guid.Empty.ToString())
                return;

            DataRow dr = TblMeasurementWPs.NewRow();
            dr["WPGID"] = WPGID;
            dr["MSRMNTGID"] = MSRMNTGID;

            if (TblMeasurementWPs.Columns["ProjGID"] != null)
                dr["ProjGID"] = Proj.ProjGID.ToString();

            string wpFunc = func;

            if(string.IsNullOrEmpty(wpFunc))
			{
				if(MSRMNTCustomMeasurementGID != Guid.Empty.ToString())
				{
					// Custom measurement have only one function
					System.Data.DataTable dt = ExnAppServices.Lib.CustomMeasurementTable(MSRMNTCustomMeasurementGID.ToString(), "MSRMNTFuncs", "");
		
					if(dt.Rows.Count == 1)
					{
			    		wpFunc = dt.Rows[0]["Func"].ToString();

						if(fromView == false)
							wpFunc = wpFunc.Func2Calc();
					}
				}
		    	else
		    		if(MSRMNTType > (int)MsrmntType.mtPublic & useCoef && ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor == 1)
						// Use MFactor for area, length and count
						wpFunc = string.Format("{0}*R", MsrmntFactor);
			}

            dr["Func"] = wpFunc;
            dr["ConvertToWPUnit"] = 1;
            TblMeasurementWPs.Rows.Add(dr);
        }
		
        /// <summary>
        /// Returns the MISign of the instance named by the figure's FigMINo. It gives 0 for a null
        /// figure or when the lookup throws.
        /// </summary>
        public int FigType(vdFigure fig)
        {
            if (fig == null)
                return 0;

            try
            {
                int msrmntValue = MISign(fig.GetXPropStr("FigMINo").toInt(false));
                return msrmntValue;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes this measurement to one sheet of the workbook. It writes one summary row marked
        /// "&gt;" and one row per live instance marked "&gt;&gt;". When calcRes is given, each
        /// figure adds a "&gt;&gt;&gt;" row and each of its length calculations a
        /// "&gt;&gt;&gt;&gt;" row. row is advanced by ref so later calls continue below.
        /// </summary>
        public void StoreToXls(XlsFile xls, int sheetNo, Msrmnt2dCalcResV2 calcRes, ref int row)
        {
            xls.ActiveSheet = sheetNo;
        
            int col = 1;

            // Only the first call on a sheet writes headers, on row 1. Later calls skip one blank
            // row. Starting from row 4, row 5 stays blank and the summary goes on row 6.
            if(row == 1)
            {
                xls.SetCellValue(row, col++, "");
                xls.SetCellValue(row, col++, "Descr");
                xls.SetCellValue(row, col++, "Result");
                xls.SetCellValue(row, col++, "ResultExpr");

                xls.SetCellValue(row, col++, "ResultL");
                xls.SetCellValue(row, col++, "ResultLExpr");
                xls.SetCellValue(row, col++, "ResultR");
                xls.SetCellValue(row, col++, "ResultRExpr");

                xls.SetCellValue(row, col++, "Count");
                
                xls.SetCellValue(row, col++, "Length");
                xls.SetCellValue(row, col++, "LengthExpr");
                xls.SetCellValue(row, col++, "LengthL");
                xls.SetCellValue(row, col++, "LengthLExpr");
                xls.SetCellValue(row, col++, "LengthR");
                xls.SetCellValue(row, col++, "LengthRExpr");

                xls.SetCellValue(row, col++, "Area");
                xls.SetCellValue(row, col++, "AreaExpr");
                xls.SetCellValue(row, col++, "AreaL");
                xls.SetCellValue(row, col++, "AreaLExpr");
                xls.SetCellValue(row, col++, "AreaR");
                xls.SetCellValue(row, col++, "AreaRExpr");
            }
            else
                row++;

            row++;
            col = 1;
                
            xls.SetCellValue(row, col++, ">");

            xls.SetCellValue(row, col++, MSRMNTDescr);
            xls.SetCellValue(row, col++, MSRMNTValue);
            xls.SetCellValue(row, col++, MSRMNTExpr.Func2View());
            
            xls.SetCellValue(row, col++, MSRMNTValueL);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MILExpr).Func2View());
            xls.SetCellValue(row, col++, MSRMNTValueR);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MIRExpr).Func2View());

            xls.SetCellValue(row, col++, MSRMNTCount);

            xls.SetCellValue(row, col++, MSRMNTLength);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MILengthExpr).Func2View());
            xls.SetCellValue(row, col++, MSRMNTLengthL);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MILengthLExpr).Func2View());
            xls.SetCellValue(row, col++, MSRMNTLengthR);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MILengthRExpr).Func2View());

            xls.SetCellValue(row, col++, MSRMNTArea);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MIAreaExpr).Func2View());
            xls.SetCellValue(row, col++, MSRMNTAreaL);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MIAreaLExpr).Func2View());
            xls.SetCellValue(row, col++, MSRMNTAreaR);
            xls.SetCellValue(row, col++, MsrmntValExpr(MsrmntInstncFields.MIAreaRExpr).Func2View());

            foreach (DataRow drInstnc in TblMeasurementInstances.Rows)
            {
                if(drInstnc.RowState == DataRowState.Deleted) 
                    continue;

                ++row;
                col = 1;

                int miId = ilLIB.ToInt(drInstnc[MsrmntInstncFields.MIId.ToString()], 0);
                
                xls.SetCellValue(row, col++, ">>");

                xls.SetCellValue(row, col++, MIDescr(miId));
                xls.SetCellValue(row, col++, MIValue(miId));
                xls.SetCellValue(row, col++, MIExpr(miId).Func2View());

                xls.SetCellValue(row, col++, MIValueL(miId));
                xls.SetCellValue(row, col++, MILExpr(miId).Func2View());
                xls.SetCellValue(row, col++, MIValueR(miId));
                xls.SetCellValue(row, col++, MIRExpr(miId).Func2View());
            
                xls.SetCellValue(row, col++, MICount(miId));

                xls.SetCellValue(row, col++, MILength(miId));
                xls.SetCellValue(row, col++, MILengthExpr(miId).Func2View());
                xls.SetCellValue(row, col++, MILengthL(miId));
                xls.SetCellValue(row, col++, MILengthLExpr(miId).Func2View());
                xls.SetCellValue(row, col++, MILengthR(miId));
                xls.SetCellValue(row, col++, MILengthRExpr(miId).Func2View());

                xls.SetCellValue(row, col++, MIArea(miId));
                xls.SetCellValue(row, col++, MIAreaExpr(miId).Func2View());
                xls.SetCellValue(row, col++, MIAreaL(miId));
                xls.SetCellValue(row, col++, MIAreaLExpr(miId).Func2View());
                xls.SetCellValue(row, col++, MIAreaR(miId));
                xls.SetCellValue(row, col++, MIAreaRExpr(miId).Func2View());

                if (calcRes != null)
                {
                    // Figure rows are written only when exactly one calculation result matches the
                    // instance id.
                    List<Msrmnt2dInstncCalcResV2> instncCalcRes = calcRes.MsrmntInstncs.Where(p => p.InstncId == miId).ToList();
                    if (instncCalcRes.Count == 1)
                    {
                        foreach (Msrmnt2dFigSet session in instncCalcRes[0].InstnceFigsSets)
                        {
                            string figLabel = string.Empty;

                            foreach (Msrmnt2dFig msrmntFig in session.Figs)
                            {
                                if (msrmntFig == null || msrmntFig.Fig == null)
                                    continue;

                                ++row;
                                col = 1;

                                xls.SetCellValue(row, col++, ">>>");
                                string s = (MsrmntXProps.GetMsrmntXPropStr(msrmntFig.Fig, MsrmntXPropsEnum.FigLabel));
                                // A figure without its own label reuses the last label seen in the
                                // same figure set.
                                figLabel = (string.IsNullOrEmpty(s)) == true ? figLabel : s;
                                xls.SetCellValue(row, col++, msrmntFig.FigType + " : " + figLabel);

                                foreach (FigureCalculation figCalc in msrmntFig.FigAnal.Calcs)
                                {
                                    // Only calculations flagged as lengths get a row.
                                    if (figCalc.FigIsLen)
                                    {
                                        ++row;
                                        col = 1;

                                        xls.SetCellValue(row, col++, ">>>>" + msrmntFig.FigType.ToString());
                                        xls.SetCellValue(row, col++, figCalc.FigType);
                                        xls.SetCellValue(row, col++, figCalc.Value);
                                        xls.SetCellValue(row, col++, figCalc.Expression.Func2View());
                                    }
                                }
                            }
                        }
                    }        
               }
            }
        }
    }
}
