/*
 * Computes the totals of a 2D measurement from the drawing figures assigned to each of its
 * instances, and writes them back to the instance rows, the measurement totals and the figures'
 * extended properties. Calculate checks the document mode and the layer, then PerformCalculation
 * runs DoCalc, which calls CalcInstance once for each live instance row. CalcInstance filters the
 * layer's reference figures and builds a set of up to three figures for each: the main figure plus
 * two aux polylines. It analyses each figure and dispatches on measure type and job type to the
 * length, area, vertical-area, volume, slope or count helpers. Every value is carried both as a
 * number and as a text expression evaluated by Eval, in three slots (0 main, 1 and 2 aux) that are
 * stored as total, horizontal and vertical; ApplyCoef then scales the totals before UpdateMsrmnt
 * writes them.
 */
using System;
using System.Collections.Generic;

using System.Data;

using System.Linq;
using System.Windows.Forms;
using ILVSLib;
using DevExpress.XtraEditors;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using HostServices;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Actions;
using ILVSLib.Logging;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Measurements.Common;

namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Pairs a counted figure with a point; Object4Mark is not set by the constructor and stays
    /// null until assigned.
    /// </summary>
    public class acvInsertInfo
    {
        public acvInsertInfo(vdFigure fig, gPoint pt)
        {
            this.ObjectCounted= fig;
            this.pt= pt;
        } 
        public vdFigure ObjectCounted { get; set; }
        public vdInsert Object4Mark { get; set; }
        public gPoint pt { get; set; }
        /// <summary>
        /// Computed on every read from pt as the 2D distance to (0,0,0), so it follows later
        /// changes to pt.
        /// </summary>
        public double DistanceFromOrigin
        {
            get
            {
                return this.pt.Distance2D(new gPoint(0, 0, 0));
            }
        }
    }
    /// <summary>
    /// One figure of a set, with its role and, once CalcInstance has analysed it, its analysis.
    /// </summary>
    public class Msrmnt2dFig
    {
        public vdFigure Fig { get; set; }
        public Msrmnt2dFigType FigType { get; set; }
        public FigureAnalysis FigAnal { get; set; }
    }
    public class Msrmnt2dFigSet
    {
        public Msrmnt2dFig[] Figs { get; set; } 
        /// <summary>
        /// Slot 0 always holds the main figure as ftMain; slots 1 and 2 start null and are filled
        /// only by GetFigs when aux polylines exist, so every loop over Figs checks for null.
        /// </summary>
        public Msrmnt2dFigSet(vdFigure mainFig)
        {
            Figs= new Msrmnt2dFig[3] { new Msrmnt2dFig() { Fig= mainFig, FigType= Msrmnt2dFigType.ftMain }, null, null };
        }

    }
    public class Msrmnt2dCalcV2
    {
        /// <summary>
        /// Set by PerformCalculation to the coefficient-scaled totals; it keeps its earlier value
        /// if the calculation stops before DoCalc returns.
        /// </summary>
        public Msrmnt2dCalcResV2 CalcRes { get; set; }
        /// <summary>
        /// An empty term leaves existingExpr unchanged. An fs of -1 prefixes "-" even at the very
        /// start, while any other fs prefixes "+" only when something precedes it. inBrackets wraps
        /// terms that ilLIB.IsNumeric rejects, so "2*3" plus term "4*5" with fs -1 gives
        /// "2*3-(4*5)".
        /// </summary>
        public static string AppendExpr(string expr2Add, int fs, string existingExpr, bool inBrackets)
        {
            string res= existingExpr;
            if (!string.IsNullOrEmpty(expr2Add))
            {
                expr2Add= (inBrackets && !ilLIB.IsNumeric(expr2Add)) ? "(" + expr2Add + ")" : expr2Add ?? "";
                if (fs == -1) expr2Add= "-" + expr2Add; 
                else if (!string.IsNullOrEmpty(existingExpr)) expr2Add= "+" + expr2Add;
                res+= expr2Add;
            }

            return res;
        }
        /// <summary>
        /// Expressions with no '*' or '/' character, and lengths of vdRect figures, are returned
        /// unrounded; any other expression is wrapped, so "2.5*4" with 2 places becomes
        /// "ROUND(2.5*4;2)".
        /// </summary>
        public static string RoundExpr(string expr, vdFigure fig, bool isLen, int decPlaces)
        {
            if (isLen && fig is vdRect) return expr; 
            else if (expr.IndexOf('*') < 0 && expr.IndexOf('/') < 0) return expr;
            else return string.Format("ROUND({0};{1})", expr, decPlaces);
        }
        /// <summary>
        /// Number of result slots: 0 for the main figure and 1, 2 for the aux figures, stored as
        /// total, horizontal and vertical values.
        /// </summary>
        private const int ValuesCount= 3;
        private vdLayer m_MeasurementLayer
        {
            get
            {
                return m_Msrmnt.MSRMNTLayer;
            }
        }
        /// <summary>
        /// Cleared in Calculate's finally block once its two guards pass, so an instance serves a
        /// single Calculate run; m_MeasurementLayer and DecimalPlaces both read through this field.
        /// </summary>
        private Msrmnt2d m_Msrmnt= null;
        private int DecimalPlaces
        {
            get
            {
                return m_Msrmnt.DecimalsNo;
            }
        }
        public Msrmnt2dCalcV2(Msrmnt2d msrmnt)
        {
            this.m_Msrmnt= msrmnt;
        }
        /// <summary>
        /// Returns without saving unless the document is in Running mode and the layer is a
        /// measurement layer. A failure inside PerformCalculation is shown in a message box and
        /// swallowed, so Save runs after both success and failure, with ClearInstances set and the
        /// caller's flags passed through.
        /// </summary>
        public void Calculate(bool notifyAfterSave, bool saveDoc, bool skipLabelling, bool doSave = true, ObroRel.Actions.Actions.IAction action = null)
        {
            if (m_MeasurementLayer.Document.OperationMode() != DrawingOperationMode.Running) return;
            if (!m_MeasurementLayer.IsMeasurementLayer()) return;
            // Kept so the finally block restores the caller's cursor even when Save throws.
            Cursor cur= Cursor.Current;
            try
            {
                Cursor.Current= Cursors.WaitCursor;
                try
                {
                    this.PerformCalculation();
                }
                catch (Exception e)
                {
                    XtraMessageBox.Show(string.Format("Problem in calculation({0}/{1}) (SNH)", this.m_MeasurementLayer.Name, e.Message));
                }
                this.m_Msrmnt.Save(new MsrmntSaveParams()
                {
                    NotifyAfterSave= notifyAfterSave,
                    SaveMeasurementDoc= saveDoc,
                    SkipLabelling= skipLabelling,
                    ClearInstances= true,
                    Action= action,
                    DoSave= doSave
                });
            }
            finally
            {
                this.m_Msrmnt= null;
                Cursor.Current= cur;
            }
        }
        /// <summary>
        /// The steps run in a fixed order: old figure-analysis rows are deleted, DoCalc builds raw
        /// totals, ApplyCoef scales them, and only then does UpdateMsrmnt write them, so stored
        /// totals always include the coefficient.
        /// </summary>
        private void PerformCalculation()
        {
            if (!this.m_MeasurementLayer.IsMeasurementLayer()) return;
            try
            {
                // An empty instance table leaves the existing totals and layer value as they were;
                // nothing is reset.
                if (this.m_Msrmnt.TblMeasurementInstances.Rows.Count == 0) return;          //Nothing to calculate

                // Every analysis row is marked for deletion before the new calculation runs.
                foreach (DataRow dr in this.m_Msrmnt.TblMeasurementFigureAnalysis.Rows) dr.Delete();
                this.CalcRes= this.DoCalc();
                this.ApplyCoef(this.CalcRes);
                this.UpdateMsrmnt();
            }
            catch
            {
                // On any failure the layer value is zeroed before rethrowing, so no earlier value
                // stays on the layer; Calculate catches the rethrown exception.
                this.m_MeasurementLayer.SetMsrmntXProp(MsrmntXPropsEnum.MSRMNTValue, 0);
                throw;
            }
        }
        /// <summary>
        /// Only the main result carries an expression; the horizontal and vertical results, count,
        /// lengths and areas are stored with an empty expression.
        /// </summary>
        private void UpdateMsrmnt()
        {
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalResult, MsrmntFields.MSRMNTResultExpr, this.CalcRes.MsrmntResult[0], this.CalcRes.MsrmntExpr[0]);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalHorResult, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntResult[1], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalVertResult, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntResult[2], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalCount, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntCount, string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalLength, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntLength[0], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalHorLength, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntLength[1], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalVertLength, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntLength[2], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalArea, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntArea[0], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalHorArea, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntArea[1], string.Empty);
            this.m_Msrmnt.SetMsrmntValueV2(MsrmntFields.MSRMNTTotalVertArea, MsrmntFields.MSRMNTResultNone, this.CalcRes.MsrmntArea[2], string.Empty);
            // Copies the measurement's MSRMNTValue onto the layer after all totals are set.
            this.m_MeasurementLayer.SetMsrmntXProp(MsrmntXPropsEnum.MSRMNTValue, this.m_Msrmnt.MSRMNTValue);
        }
        /// <summary>
        /// Reference figures are fetched once and shared by every CalcInstance call. Rows marked
        /// deleted are skipped, and a missing instance id reads as 0.
        /// </summary>
        private Msrmnt2dCalcResV2 DoCalc()
        {
            Msrmnt2dCalcResV2 res= new Msrmnt2dCalcResV2();
            vdEntities ents= this.m_MeasurementLayer.GetReferenceObjects();

            foreach(DataRow dr in this.m_Msrmnt.TblMeasurementInstances.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                int miId= ilLIB.ToInt(dr[MsrmntInstncFields.MIInstanceId.ToString()], 0);
                try
                {
                    Msrmnt2dInstncCalcResV2 instncCalcRes= this.CalcInstance(miId, ents);
                    res.MsrmntInstncs.Add(instncCalcRes);
                    // Count measurements add the main count to all three slots with no sign and no
                    // rounding, and each slot's expression is just the running main total as text;
                    // instances counting 3 and 2 give 5 in each slot with expression "5".
                    if (this.m_Msrmnt.MSRMNTType == MeasureType.Count)
                    {
                        for (int i= 0; i < ValuesCount; i++)    
                        {
                            res.MsrmntResult[i]+= instncCalcRes.InstncResult[0];
                            res.MsrmntExpr[i]= res.MsrmntResult[0].ToString();
                        }
                        res.MsrmntCount+= instncCalcRes.InstncCount;
                    }
                    else
                    {
                        // Other types add each slot times the instance sign and round after every
                        // addition, so rounding happens step by step. The expression gets the
                        // instance term with "+" or "-"; results 6 with sign 1 and 1.5 with sign
                        // -1 leave the slot at 4.5.
                        for (int i= 0; i < ValuesCount; i++)
                        {
                            res.MsrmntResult[i]= (res.MsrmntResult[i] + instncCalcRes.InstncFs*instncCalcRes.InstncResult[i]).Rnd(this.DecimalPlaces);
                            res.MsrmntExpr[i]= AppendExpr(instncCalcRes.InstncResultExpr[i], instncCalcRes.InstncFs, res.MsrmntExpr[i], true);
                            res.MsrmntLength[i]= (res.MsrmntLength[i] + instncCalcRes.InstncFs*instncCalcRes.InstncLength[i]).Rnd(this.DecimalPlaces);
                            res.MsrmntArea[i]= (res.MsrmntArea[i] + instncCalcRes.InstncFs*instncCalcRes.InstncArea[i]).Rnd(this.DecimalPlaces);    
                        }
                        res.MsrmntCount+= instncCalcRes.InstncCount;
                    }
                }
                catch (Exception ex1)
                {
                    // Prefixes the instance description to the message so the user sees which
                    // instance failed; the original exception type becomes a plain Exception.
                    throw new Exception(string.Format("{0}/{1}", this.m_Msrmnt.MIDescr(miId), ex1.Message));
                }
            }

            return res;
        }
        /// <summary>
        /// Each reference figure that CalcFig accepts for miId is counted. Count measurements stop
        /// there; other types build, adjust and analyse the figure set slot by slot, accumulating
        /// length, area and result values and expressions. Afterwards empty aux slots fall back to
        /// the main values, count-based results are applied, and all ten instance values are
        /// written.
        /// </summary>
        private Msrmnt2dInstncCalcResV2 CalcInstance(int miId, vdEntities ents)
        {
            Msrmnt2dInstncCalcResV2 instncCalcRes= new Msrmnt2dInstncCalcResV2(miId);
            // A "?" anywhere in the instance data makes InstncSameParam false, so
            // CalcFigureByCount takes the value from each figure instead of once per instance.
            instncCalcRes.InstncSameParam= this.m_Msrmnt.MIData(miId).IndexOf("?") < 0; 

            instncCalcRes.InstncFs= this.m_Msrmnt.MISign(miId);
            instncCalcRes.InstncJt= this.m_Msrmnt.MIJobType(miId);
            // A new analysis object is created per instance, and all of them share the static
            // m_TemplateParams.
            Msrmnt2dFigsAnalysis figsAnalysis= new Msrmnt2dFigsAnalysis(this.m_Msrmnt.Proj, m_TemplateParams, (short)this.m_Msrmnt.DecimalsNo, (short)this.m_Msrmnt.MSRMNTAnalysisInTriangles, false);
            foreach (vdFigure fig in ents)
            {
                if (!fig.CalcFig(miId)) continue;
                instncCalcRes.InstncCount++;
                // Count measurements skip figure analysis, so their figure expression properties
                // are neither cleared nor rewritten.
                if (this.m_Msrmnt.MSRMNTType == MeasureType.Count)
                {
                    instncCalcRes.InstncResult[0]= instncCalcRes.InstncCount;
                    instncCalcRes.InstncResultExpr[0]= instncCalcRes.InstncCount.ToString();
                    continue;
                }

                Msrmnt2dFigSet figSet= this.GetFigs(fig);
                this.AdjustFigs(figSet);
                instncCalcRes.InstnceFigsSets.Add(figSet);

                for (int figSetIndex= 0; figSetIndex < 3; figSetIndex++)
                {
                    string figSetFigIndStr= figSetIndex.ToString();
                    // Old expressions for this slot are removed before the null check, so a slot
                    // that now has no figure does not keep an expression from an earlier run.
                    fig.DeleteMsrmntXProp(MsrmntXPropsEnum.FigExprR, figSetFigIndStr);
                    fig.DeleteMsrmntXProp(MsrmntXPropsEnum.FigExprL, figSetFigIndStr);
                    fig.DeleteMsrmntXProp(MsrmntXPropsEnum.FigExprA, figSetFigIndStr);
                    if (figSet.Figs[figSetIndex] == null || figSet.Figs[figSetIndex].Fig == null) continue;
                    figSet.Figs[figSetIndex].FigAnal= figsAnalysis.GetFigureAnalysis(figSet.Figs[figSetIndex].Fig);
                    double figLenVal= 0, figAreaVal= 0;
                    string figLenExpr= string.Empty, figAreaExpr= string.Empty;
                    // Each calculation goes to length or area by FigIsLen, and terms are joined
                    // with "+" after RoundExpr; length terms "3" and "2*4" with 2 places end as
                    // "(3+ROUND(2*4;2))". RoundExpr is given the main figure even for aux slots.
                    foreach(FigureCalculation fc in figSet.Figs[figSetIndex].FigAnal.Calcs)
                    {
                        if (fc.FigIsLen)
                        {
                            figLenVal+= fc.Value;
                            figLenExpr= AppendExpr(RoundExpr(fc.Expression, fig, true, this.DecimalPlaces), 1, figLenExpr, false);
                        }
                        else
                        {
                            figAreaVal+= fc.Value;
                            figAreaExpr= AppendExpr(RoundExpr(fc.Expression, fig, false, this.DecimalPlaces), 1, figAreaExpr, false);
                        }
                    }
                    if (!string.IsNullOrEmpty(figLenExpr)) figLenExpr= "(" + figLenExpr + ")";
                    if (!string.IsNullOrEmpty(figAreaExpr)) figAreaExpr= "(" + figAreaExpr + ")";

                    //long polylines can make formula expressions to calculte to 0 even if they are not 
                    //that's why answer is calculated direktly if figure is a polyline with many edges
                    bool calcByExpr= !(figSet.Figs[figSetIndex].Fig is vdPolyline) || (figSet.Figs[figSetIndex].Fig as vdPolyline).VertexList.Count <= ilAppSettings.AppSettings.MaxPolylineNodes; 

                    // Values always accumulate exactly; calcByExpr only decides whether the
                    // instance expression gets the figure expression or the number as text. The
                    // figure properties written below always get the full expressions.
                    instncCalcRes.InstncLength[figSetIndex]+= figLenVal;
                    instncCalcRes.InstncLengthExpr[figSetIndex]= AppendExpr(calcByExpr ? figLenExpr : ilLIB.Num2Calc(figLenVal.ToString()), 1, instncCalcRes.InstncLengthExpr[figSetIndex], false);
                    instncCalcRes.InstncArea[figSetIndex]+= figAreaVal;
                    instncCalcRes.InstncAreaExpr[figSetIndex]= AppendExpr(calcByExpr ? figAreaExpr : ilLIB.Num2Calc(figAreaVal.ToString()), 1, instncCalcRes.InstncAreaExpr[figSetIndex], false);

                    double figResultVal= 0;
                    string figResultExpr= string.Empty; 
                    string figResultByCountExpr= string.Empty; 
                    // Length goes to CalcLength; every other non-Count type, Area and Volume
                    // included, goes to CalcAreaVolume.
                    if (this.m_Msrmnt.MSRMNTType == MeasureType.Length) CalcLength(instncCalcRes, fig, figSet.Figs[figSetIndex].Fig, figLenExpr, ref figResultVal, ref figResultExpr, ref figResultByCountExpr);
                    else this.CalcAreaVolume(instncCalcRes, fig, figSet.Figs[figSetIndex].Fig, figLenExpr, figAreaExpr, ref figResultVal, ref figResultExpr, ref figResultByCountExpr);
                    instncCalcRes.InstncResult[figSetIndex]+= figResultVal;
                    instncCalcRes.InstncResultExpr[figSetIndex]= AppendExpr(calcByExpr ? figResultExpr : ilLIB.Num2Calc(figResultVal.ToString()), 1, instncCalcRes.InstncResultExpr[figSetIndex], false);
     
                    // When the result expression is empty, as for count-based inserts, the
                    // by-count expression is stored instead.
                    fig.SetMsrmntXProp(MsrmntXPropsEnum.FigExprR, !string.IsNullOrEmpty(figResultExpr) ? figResultExpr : figResultByCountExpr, figSetFigIndStr);
                    fig.SetMsrmntXProp(MsrmntXPropsEnum.FigExprL, figLenExpr, figSetFigIndStr);
                    fig.SetMsrmntXProp(MsrmntXPropsEnum.FigExprA, figAreaExpr, figSetFigIndStr);
                }
            }

            for(int iRes= 1; iRes <= 2; iRes++)
            {
                //Aux figures do not have binding parameter, so calculation is not for this figure
                //but for aux figures (Vertical or Horizontal)
                if (instncCalcRes.InstncResult[iRes].IsZero()) instncCalcRes.InstncResult[iRes]= instncCalcRes.InstncResult[0];
                if (instncCalcRes.InstncLength[iRes].IsZero()) instncCalcRes.InstncLength[iRes]= instncCalcRes.InstncLength[0];
                if (instncCalcRes.InstncArea[iRes].IsZero()) instncCalcRes.InstncArea[iRes]= instncCalcRes.InstncArea[0];
            }
            // Runs after the fallback, so for count-based instances all three slots are
            // overwritten with count times parameter.
            CountAdjustment(instncCalcRes);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalResult, MsrmntInstncFields.MIResultExpr, instncCalcRes.InstncResult[0], instncCalcRes.InstncResultExpr[0], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalHorResult, MsrmntInstncFields.MIResultHorExpr, instncCalcRes.InstncResult[1], instncCalcRes.InstncResultExpr[1], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalVertResult, MsrmntInstncFields.MIResultVertExpr, instncCalcRes.InstncResult[2], instncCalcRes.InstncResultExpr[2], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalCount, MsrmntInstncFields.MIResultNone, instncCalcRes.InstncCount, instncCalcRes.InstncCount.ToString(), miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalLength, MsrmntInstncFields.MILengthResultExpr, instncCalcRes.InstncLength[0], instncCalcRes.InstncLengthExpr[0], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalHorLength, MsrmntInstncFields.MILengthHorResultExpr, instncCalcRes.InstncLength[1], instncCalcRes.InstncLengthExpr[1], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalVertLength, MsrmntInstncFields.MILengthVertResultExpr, instncCalcRes.InstncLength[2], instncCalcRes.InstncLengthExpr[2], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalArea, MsrmntInstncFields.MIAreaResultExpr, instncCalcRes.InstncArea[0], instncCalcRes.InstncAreaExpr[0], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalHorArea, MsrmntInstncFields.MIAreaHorResultExpr, instncCalcRes.InstncArea[1], instncCalcRes.InstncAreaExpr[1], miId);
            this.m_Msrmnt.SetInstanceValueV2(MsrmntInstncFields.MITotalVertArea, MsrmntInstncFields.MIAreaVertResultExpr, instncCalcRes.InstncArea[2], instncCalcRes.InstncAreaExpr[2], miId);
     
            return instncCalcRes;
        }
        /// <summary>
        /// Job types 1–4 and 7 measure figure geometry, 5 and 6 use lengths typed into the figure
        /// data, and 8–11 count figures; any other type raises an exception through
        /// ThrowExceptionSNH. These numbers group differently in CalcAreaVolume.
        /// </summary>
        private void CalcLength(Msrmnt2dInstncCalcResV2 res, vdFigure mainFig, vdFigure fig, string figLenExpr, ref double value, ref string expr, ref string figResultByCountExpr )
        {
            switch (res.InstncJt)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 7:
                    this.CalcFigureLength(mainFig, fig, figLenExpr, ref value, ref expr);
                    break;
                case 5:
                case 6:
                    this.CalcUserInputLength(mainFig, ref value, ref expr);
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    this.CalcFigureByCount(res, mainFig, ref value, ref expr, ref figResultByCountExpr);
                    break;
                default:
                    ilLIB.ThrowExceptionSNH(string.Format("Instance type not implmented (length) ({0})", res.InstncJt));
                    break;
            }
        }
        /// <summary>
        /// Types 1, 2, 8 and 11 evaluate the area, then multiply by Height for Volume or apply the
        /// instance slope. Types 3, 4, 9 and 12 turn the length into a vertical area and multiply
        /// by Width for Volume. Types 5, 6, 7 and 10 count figures.
        /// </summary>
        private void CalcAreaVolume(Msrmnt2dInstncCalcResV2 res, vdFigure mainFig, vdFigure fig, string figLenExpr, string figAreaExpr, ref double value, ref string expr, ref string figResultByCountExpr)
        {
            switch (res.InstncJt)
            {
                case 1:
                case 2:
                case 8:
                case 11:
                    expr= figAreaExpr;
                    // Evaluated here because CalcFigureSlope keeps this value when the slope angle
                    // is zero.
                    value= this.Eval(expr);
                    if (this.m_Msrmnt.MSRMNTType == MeasureType.Volume) this.CalcFigureVolume("Height", mainFig, ref value, ref expr);
                    else this.CalcFigureSlope(res.InstncId, ref value, ref expr);
                    break;
                case 3:
                case 4:
                case 9:
                case 12:
                    // The vertical-area helper receives the length expression through expr and
                    // sets value itself.
                    expr= figLenExpr;
                    this.CalcFigureVerticalArea(res, mainFig, fig, ref value, ref expr);
                    if (this.m_Msrmnt.MSRMNTType == MeasureType.Volume) this.CalcFigureVolume("Width", mainFig, ref value, ref expr);
                    break;
                case 5:
                case 6:
                case 7:
                case 10:
                    this.CalcFigureByCount(res, mainFig, ref value, ref expr, ref figResultByCountExpr);
                    break;
                default:
                    ilLIB.ThrowExceptionSNH(string.Format("Instance type not implmented (area/volume) ({0})", res.InstncJt));
                    break;
            }
        }
        /// <summary>
        /// Only inserts contribute; other figures leave value at 0 and expr empty. With "?" in the
        /// instance data, the figure's own FigData token becomes value and expr. Otherwise value
        /// stays 0, the instance is flagged for CountAdjustment, and the parameter is read only
        /// while InstncCount is 1, so the first counted figure supplies it for the rest.
        /// </summary>
        private void CalcFigureByCount(Msrmnt2dInstncCalcResV2 res, vdFigure mainFig, ref double value, ref string expr, ref string figResultByCountExpr)
        {
            if (mainFig is vdInsert)
            {
                // Any measure type other than Length and Area reads the Volume parameter.
                string measureParamName= this.m_Msrmnt.MSRMNTType == MeasureType.Length ? "Length" : this.m_Msrmnt.MSRMNTType == MeasureType.Area ? "Area" : "Volume";
                if (!res.InstncSameParam)
                {    
                    value= ilLIB.s2d(ilLIB.ReadToken(measureParamName, mainFig.FigXProp("FigData"), ";"));
                    expr= value.d2s();
                }
                else
                {
                    res.InstncMeasureByCountingFigs = true;
                    if (res.InstncCount == 1) res.InstncParamVal= GetFigVal(mainFig, measureParamName); 
                    figResultByCountExpr= res.InstncParamVal.ToString().Func2Store();
                }
            }
        }
        /// <summary>
        /// An empty length expression yields 0. Per-vertex extra lengths under "ExtraLen" are added
        /// only when both main and current figure are polylines; for slot 0 both are the main
        /// polyline.
        /// </summary>
        private void CalcFigureLength(vdFigure mainFig, vdFigure fig, string figLenExpr, ref double value, ref string expr)
        {
            expr= figLenExpr;
            if (string.IsNullOrEmpty(expr))
            {
                expr= string.Empty;
                value= 0;
            }   
            else
            {
                vdPolyline mainPline= mainFig as vdPolyline, auxPline= fig as vdPolyline;
                if (mainPline != null && auxPline != null)
                {
                    double[] extra= mainPline.GetVertexesData("ExtraLen");
                    if (extra != null)
                    {
                        // Equal vertex counts pair extra[i] with the i-th term, and an open
                        // polyline folds its last vertex's extra into the last pair: "(3+4)" with
                        // extras 0.5, 0.2, 0.1 gives "((0.5+3)+(0.2+4+0.1))". Terms come from
                        // splitting on '+', so the pairing holds only while no single term
                        // contains '+'.
                        if (mainPline.VertexList.Count == auxPline.VertexList.Count)
                        {
                            //Length for Aux PLines (extra data is added)
                            figLenExpr= figLenExpr.Substring(1, figLenExpr.Length - 2); //Remove brackets
                            string[] arrExpr= figLenExpr.Split('+');
                            expr= string.Empty;
                            int minLen= Math.Min(arrExpr.Length, extra.Length);
                            for (int i= 0; i < minLen; i++) expr+= (string.IsNullOrEmpty(expr) ? string.Empty : "+") + string.Format("({0}+{1})", extra[i], arrExpr[i]);
                            if (mainPline.Flag == VdConstPlineFlag.PlFlagOPEN)
                            {
                                expr= expr.Remove(expr.Length - 1, 1);  //Remove last bracket
                                expr+= string.Format("+{0})", extra[minLen]);
                            }
                            expr= "(" + expr + ")";
                        }
                        else
                        {
                            // Different vertex counts cannot be paired, so all extras are summed
                            // into one bracketed term added to the whole length.
                            string xtraStr= "";
                            foreach(double e in extra) xtraStr+= (string.IsNullOrEmpty(xtraStr) ? string.Empty : "+") + string.Format("{0}", e);
                            expr+= "+(" + xtraStr + ")";
                        }
                    }
                }
                value= this.Eval(expr);
            }
        }
        /// <summary>
        /// Multiplies the horizontal lengths in expr by a height. A height from the figure or
        /// instance is used first; without one, main and current figures must both be polylines
        /// with "Height" vertex data, otherwise the area is "0".
        /// </summary>
        private void CalcFigureVerticalArea(Msrmnt2dInstncCalcResV2 res, vdFigure mainFig, vdFigure fig, ref double value, ref string expr)
        {
            if (string.IsNullOrEmpty(expr))
            {
                expr= string.Empty;
                value= 0;
                return;
            } 
            
            double height= this.GetFigVal(mainFig, "Height");
            double[] heightArr= null;
            if (height.IsZero())
            {
                vdPolyline polyline= mainFig as vdPolyline, polylineAux= fig as vdPolyline;
                if (polyline == null || polylineAux == null) { expr= "0"; value= 0; return; }
                heightArr= polyline.GetVertexesData("Height");
                if (heightArr == null || heightArr.Length == 0) { expr= "0"; value= 0; return; }
                // One shared height collapses to a single value. Mismatched vertex counts fall
                // back to the rounded average, so per-vertex heights are used only when the counts
                // match.
                if (heightArr.All(z => z.IsEqual(heightArr[0]))) height= heightArr[0];   //One height on all nodes
                if (polyline.VertexList.Count != polylineAux.VertexList.Count)
                {   //different number of nodes in main and vert. aux. curveds. Calculate average height
                    double heightArrSum= 0;
                    foreach(double z in heightArr) heightArrSum+= z;
                    heightArrSum/= heightArr.Length;
                    height= heightArrSum.Rnd(this.DecimalPlaces);
                }
            }
        
            // A rectangular polyline takes this branch only with a nonzero height; with height
            // zero it goes to the per-term branch below.
            if (mainFig is vdLine || mainFig is vdCircle || mainFig is vdEllipse || mainFig is vdArc || (mainFig is vdPolyline && (mainFig as vdPolyline).IsRect() && !height.IsZero()) || mainFig is vdRect) expr = string.Format("ROUND({0}*{1};{2})", height, expr, this.DecimalPlaces);   //If main fig is curved or linear then height is simply multiplied by horizontal distances
            else
            {
                if (mainFig is vdPolyline && (mainFig as vdPolyline).IsRect()) expr = System.Text.RegularExpressions.Regex.Replace(expr, @"^\(ROUND\(2\*\((.+)\);\d+\)\)$", "($1+$1)");   //A rectangle's 2*(a+b) as its sides a+b+a+b
                // Removes the outer brackets added in CalcInstance, then treats each '+' term as
                // one side.
                expr = expr.Substring(1, expr.Length - 2);
                string[] exprArr = expr.Split('+');
                expr = string.Empty;
                for (int i= 0; i < exprArr.Length; i++)
                {
                    string vertAreaCalcExpr;
                    if (!height.IsZero()) vertAreaCalcExpr = string.Format("{0}*{1}", height, exprArr[i]);
                    else
                    {
                        // Reaching here with height zero means mainFig is a polyline, since other
                        // figures returned earlier. prevIndex holds i+1 and wraps to 0 only after
                        // the last term of a closed polyline; the open-polyline adjustment keeps
                        // it from wrapping. Equal heights give h*side, unequal ones the trapezoid
                        // 1/2*(h1+h2)*side, so heights 2 and 3 over side 4 give 10.
                        int prevIndex= i + 1;
                        if (prevIndex == exprArr.Length + ((mainFig as vdPolyline).Flag == VdConstPlineFlag.PlFlagOPEN ? 1 : 0)) prevIndex= 0;
                        if (heightArr[i].IsEqual(heightArr[prevIndex])) vertAreaCalcExpr = string.Format("{0}*{1}", heightArr[i], exprArr[i]);
                        else vertAreaCalcExpr = string.Format("1/2*({0}+{1})*{2}", heightArr[i], heightArr[prevIndex], exprArr[i]);
                    }
                
                    // Each term is rounded on its own before the terms are summed.
                    vertAreaCalcExpr = string.Format("ROUND({0};{1})", vertAreaCalcExpr, this.DecimalPlaces);
                    expr+= (string.IsNullOrEmpty(expr) ? string.Empty : "+") + vertAreaCalcExpr;
                }
            }
            value = this.Eval(expr); 
        }
        /// <summary>
        /// Reads the '/'-separated "Length" token of the figure data and sums as many entries as
        /// the figure has segments: 1 for a line, the vertex count for a closed polyline, one less
        /// for an open one, and 0 for anything else. "2/3/4" on an open polyline with 3 vertices
        /// gives 5 and "(2+3)".
        /// </summary>
        private void CalcUserInputLength(vdFigure mainFig, ref double value, ref string expr)
        {
            value= 0;
            expr = string.Empty;
            
            string fdLenStr= ilLIB.ReadToken("Length", mainFig.GetXPropStr("FigData").Trim(), ";");
            int figNodesCount= 0;
            if (mainFig is vdLine) figNodesCount= 1; 
            else if (mainFig is vdPolyline) 
            {
                figNodesCount= (mainFig as vdPolyline).VertexList.Count - ((mainFig as vdPolyline).Flag == VdConstPlineFlag.PlFlagOPEN ? 1 : 0);
            }
            string[] lenArr= fdLenStr.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
            if (figNodesCount > lenArr.Length) figNodesCount= lenArr.Length;
            for (int i= 0; i < figNodesCount; i++)
            {   //Calculate value: MAIN PLINE NODES COUNT must be greater or equal to LEN ARRAY
                double addValue = ilLIB.s2d(lenArr[i]);
                value += addValue;
                if (i > 0) expr += "+";
                expr +=  addValue.ToString();
            }
            if (expr != "") expr= "(" + expr + ")";
        }
        /// <summary>
        /// The angle goes through RADIANS, so it is in degrees; dividing by its cosine turns a plan
        /// area into a sloped one, e.g. 60 degrees doubles an area of 5 to 10. A zero angle leaves
        /// value and expr unchanged.
        /// </summary>
        private void CalcFigureSlope(int instncId, ref double value, ref string expr)
        {
            string slopeParamValue= ilLIB.ReadToken("Slope", this.m_Msrmnt.MIData(instncId), ";");
            double angl= slopeParamValue.GetSlope();
            if (!angl.IsZero())
            {
                expr = string.Format("ROUND(1/COS(RADIANS({0}))*({1});{2})", angl, expr, this.DecimalPlaces);
                value= Eval(expr);
            }
        }
        /// <summary>
        /// A missing parameter reads as 0 from GetFigVal, which makes the volume 0.
        /// </summary>
        private void CalcFigureVolume(string paramName, vdFigure mainFig, ref double value, ref string expr)
        {
            double paramVal= this.GetFigVal(mainFig, paramName);
            expr = string.Format("({0}*({1}))", paramVal, expr);
            value= Eval(expr);
        }
        /// <summary>
        /// For instances flagged by CalcFigureByCount, overwrites all three slot values with count
        /// times parameter and appends that product to each expression. A negative parameter is
        /// bracketed: 4 figures at -2.5 give -10 and "(4*(-2.5))".
        /// </summary>
        private void CountAdjustment(Msrmnt2dInstncCalcResV2 instncCalcRes)
        {
            if (instncCalcRes.InstncMeasureByCountingFigs)
            {
                string paramVal= instncCalcRes.InstncParamVal.d2s();
                if (instncCalcRes.InstncParamVal < 0) paramVal = "(" + paramVal + ")";
                string valExpr= string.Format("({0}*{1})", instncCalcRes.InstncCount, paramVal);
                for(int i= 0; i < 3; i++)    //For all types (Main, Hor and Vert)
                {
                    instncCalcRes.InstncResult[i]= instncCalcRes.InstncCount * instncCalcRes.InstncParamVal;
                    instncCalcRes.InstncResultExpr[i]= AppendExpr(valExpr, 1, instncCalcRes.InstncResultExpr[i], false);
                }
            }
        }
        /// <summary>
        /// An empty or multi-valued ('/') token in the figure's FigData falls back to the data of
        /// the instance named by FigMINo; an empty or "?" value gives 0.
        /// </summary>
        private double GetFigVal(vdFigure fig, string ParamName)
        {
            string valStr=  ilLIB.ReadToken(ParamName, fig.FigXProp("FigData"), ";");
            if (string.IsNullOrEmpty(valStr) || valStr.IndexOf('/') >= 0) 
            {   //Value is not set or have multiple values -> get value from Measure Instance
                int miId= ilLIB.ToInt(fig.FigXProp("FigMINo"), 0);
                if (miId > 0) valStr= ilLIB.ReadToken(ParamName, this.m_Msrmnt.MIData(miId), ";");
                else valStr= string.Empty;
            }
            if (string.IsNullOrEmpty(valStr) || valStr == "?") return 0; else return ilLIB.s2d(valStr);
        }
        /// <summary>
        /// Aux polylines are looked up only in UserDefinedVariable line mode; otherwise, or when
        /// none are found, slots 1 and 2 stay null and later take the main values.
        /// </summary>
        private Msrmnt2dFigSet GetFigs(vdFigure mainFig)
        {
            Msrmnt2dFigSet figSet= new Msrmnt2dFigSet(mainFig);
            if (this.m_Msrmnt.MSRMNTLineMode == LineMode.UserDefinedVariable)
            {
                vdPolyline[] vl= AlcMultiline.GetAuxPolylines(this.m_Msrmnt.MSRMNTLinePosition, mainFig);
                if (vl != null)
                {
                    figSet.Figs[1]= new Msrmnt2dFig(){Fig= vl[0], FigType= Msrmnt2dFigType.ftLeft};
                    figSet.Figs[2]= new Msrmnt2dFig(){Fig= vl[1], FigType= Msrmnt2dFigType.ftRight};
                }
            }
            return figSet;
        }
        /// <summary>
        /// Scales only the results and their expressions; lengths, areas and count stay unscaled,
        /// and a coefficient equal to 1 skips the work.
        /// </summary>
        private void ApplyCoef(Msrmnt2dCalcResV2 res)
        {
            double coef= this.m_Msrmnt.MSRMNTCoef;
            if (!coef.IsEqual(1))
            {
                for (int i= 0; i < ValuesCount; i++)
                {
                    res.MsrmntResult[i]*= coef;
                    res.MsrmntResult[i]= res.MsrmntResult[i].Rnd(this.DecimalPlaces);
                    res.MsrmntExpr[i]= this.m_Msrmnt.ApplyCoefToExpr(res.MsrmntExpr[i]);
                }
            }
        }
        private double Eval(string expr)
        {
            string sRes= new EvaluateMeasurementExpr().Calculate(expr.Num2Calc(), this.m_Msrmnt.DecimalsNo);
            if (sRes == "NAN") return -1; else return Convert.ToDouble(sRes);
        }
        private void AdjustFigs(Msrmnt2dFigSet fs)
        {   //Function adjust MIN and MAX figures
            // For circle and ellipse main figures, each aux figure is replaced by an offset curve
            // of the main figure using the offset stored on that aux figure; only the first curve
            // returned is kept.
            if (fs.Figs[0].Fig is vdCircle || fs.Figs[0].Fig is vdEllipse)
            {
                for (int i= 1; i <= 2; i++)
                {
                    if (fs.Figs[i]== null || fs.Figs[i].Fig == null) continue;
                    double offset = fs.Figs[i].Fig.GetMsrmntXPropDouble(MsrmntXPropsEnum.amAuxFigOffset, null);
                    fs.Figs[i].Fig = (fs.Figs[0].Fig as vdCurve).getOffsetCurve(offset)[0];
                }
            }
        }
        /// <summary>
        /// Shared by every calculator instance and by each Msrmnt2dFigsAnalysis created in
        /// CalcInstance.
        /// </summary>
        static TemplateParams m_TemplateParams = new TemplateParams();

    }
}
