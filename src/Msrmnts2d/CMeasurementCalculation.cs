/*
 * Computes the values of one drawing measurement (a count, length, area or volume) from the
 * layer's reference figures, along with a formula string that reproduces each total. Calculate is
 * the entry point. It runs PerformCalculation, which goes through CalcInstances and DoCalc to
 * Calc2Fig or Calc34Fig and the geometry helpers below them. It then runs CalcExtraResults for
 * each instance and saves through the Msrmnt2d. Each result has three slots: index 0 for the main
 * figure, and 1 and 2 for the left and right auxiliary polylines. All methods share the Msrmnt2d
 * held in m_Msrmnt, which Calculate clears when it finishes, so an instance works for one
 * calculation only.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using FlexCel.Core;

using ILVSLib;
using ILStandardLIB;

using DevExpress.XtraEditors;

using HostServices;

using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdTables;
using VectorDraw.Professional.vdUtilities;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.Actions;

using VectorDraw.Geometry;

using ampSASSHost;

using ObroRel.Msrmnts2d.Common;
using ObroRel.Measurements.Common;
using ObroRel.Actions.Actions;

using ampIntfc;

namespace ObroRel.Msrmnts2d
  {
  /// <summary>
  /// Calculates one Msrmnt2d. The constructor stores it and Calculate does the whole run, so create
  /// a new instance for each calculation.
  /// </summary>
  public class MeasurementCalculation
    {
    /// <summary>
    /// The number of value slots in the result arrays: 0 holds the main figure, and 1 and 2 hold
    /// the auxiliary polylines that are stored as the left and right values.
    /// </summary>
    private const int ValuesCount = 3;

    /// <summary>
    /// Job types that Calc2Fig checks when the measurement type is length. Any job type not listed
    /// here falls to the default branch, which takes the plain curve length.
    /// </summary>
    private enum LengthJobType
      {
      ManualCurve = 1,
      LineCalcInsert = 4,
      ManualBlock = 5,
      ManualLine = 6,
      ElementHeight = 8,
      ElementDepth = 9,
      ElementBottomDepth = 10,
      ElementStepDepth = 11
      }

    /// <summary>
    /// Job types that Calc34Fig checks for area and volume measurements. The numbers overlap with
    /// LengthJobType, and MSRMNTType decides which enum applies to an instance's MIJobType.
    /// </summary>
    private enum AreaJobType
      {
      ManualBlock = 1,
      ElementAreaW = 2,
      Formwork = 3,
      LineCalc = 4,
      ManualLine = 5,
      ElementWidth = 6,
      ElementThickness = 7,
      Bdy = 8,
      ElementPerimW = 9,
      ElementHeight = 10,
      Panel = 11,
      VerticalSurface = 12
      }

    /// <summary>
    /// Read through m_Msrmnt on each access, so it cannot be used after Calculate has cleared that
    /// field.
    /// </summary>
    private VectorDraw.Professional.vdPrimaries.vdLayer m_MeasurementLayer
      {
      get { return m_Msrmnt.MSRMNTLayer; }
      }

    #region Debug
    /// <summary>
    /// When set, GetPolylineArea appends one row per polyline with comparison columns for that
    /// polyline's area.
    /// </summary>
    public FlexCel.Core.ExcelFile XlsForDebug { get; set; }
    #endregion Debug

    /// <summary>
    /// Read from the sheet's drawing properties for the measurement's project each time. It sets
    /// the precision of every Rnd call and of every ROUND formula written into the expressions.
    /// </summary>
    private Int16 DecimalPlaces
      {
      get { return m_MeasurementLayer.Document.DrawingPropsOfSheet(m_Msrmnt.Proj).DecimalsNo; }
      }

    private Msrmnt2d m_Msrmnt = null;

    public MeasurementCalculation(Msrmnt2d msrmnt)
      {
      m_Msrmnt = msrmnt;
      }

    /// <summary>
    /// Does nothing, and saves nothing, unless the drawing is online and the layer is a measurement
    /// layer. An exception during calculation is only shown in a message box, and Save still runs
    /// with whatever values had been set by then. The finally block nulls m_Msrmnt, so this
    /// instance cannot be used for a second call.
    /// </summary>
    public void Calculate(Boolean notifyAfterSave, Boolean saveDoc, Boolean skipLabelling, Boolean doSave = true, IAction action = null)
      {
      if (m_MeasurementLayer.Document.OperationMode() != DrawingOperationMode.Online) return;
      if (!m_MeasurementLayer.IsMeasurementLayer()) return;

      #region Debug
      XlsForDebug = XlsForDebug;
      #endregion Debug

      // Saved here so the finally block can restore the cursor even if Save throws.
      Cursor oldCursor = Cursor.Current;
      try
        {
        Cursor.Current = Cursors.WaitCursor;
        try
          {
          PerformCalculation();
          // Extra results run after the main totals and once per live instance row. Deleted rows
          // are skipped because their fields can no longer be read.
          foreach (DataRow rw in m_Msrmnt.TblMeasurementInstances.Rows)
            if (rw.RowState != DataRowState.Deleted)
              CalcExtraResults(rw[HostServices.MsrmntInstncFields.MIId.ToString()].ToInt(0));
          }
        catch (Exception ex)
          {
          XtraMessageBox.Show(String.Format("Problem in calculation({0}/{1}) (SNH)",
            m_MeasurementLayer.Name,
            ex.Message));
          }

        // The save runs even after a calculation error, so values that were set before the failure
        // are still saved.
        m_Msrmnt.Save(new MsrmntSaveParams()
          {
            NotifyAfterSave = notifyAfterSave,
            SaveMeasurementDoc = saveDoc,
            SkipLabelling = skipLabelling,
            ClearInstances = true,
            Action = action,
            DoSave=doSave
          });
        }
      finally
        {
        m_Msrmnt = null;
        Cursor.Current = oldCursor;
        }
      }

    /// <summary>
    /// Adds the signed area and length of each auxiliary polyline into the slot with the same index
    /// (0 left, 1 right) of the caller's arrays. Both arrays have two elements, so the index of a
    /// polyline is also its slot. Both quantities are always added, whichever field the caller is
    /// computing, and the expression strings are thrown away.
    /// </summary>
    private vdPolyline[] CalcAuxLines(int instanceNo, vdFigure fig, Decimal[] areas, Decimal[] lengths, int fs)
      {
      vdPolyline[] auxPls;
      auxPls = AlcMultiline.GetAuxPolylines(m_Msrmnt.MSRMNTLinePosition, fig);
      if (auxPls != null)
        {
        String aExpr = String.Empty;

        for (int ii = 0; ii < auxPls.Length; ii++)
          if (auxPls[ii] != null)
            {
            areas[ii] += fs * GetCurveArea(instanceNo, auxPls[ii], false, ref aExpr);
            lengths[ii] += fs * GetCurveLength(auxPls[ii], ref aExpr);
            }
        }
      return auxPls;
      }

    /// <summary>
    /// Computes one instance field by summing over the figures that belong to the instance, then
    /// stores it together with its left and right variants. A left or right total that is near zero
    /// falls back to the main total. For example, a length instance with sign -1 and two lines of 3
    /// and 4 and no auxiliary polylines stores -7 as Length, LengthLeft and LengthRight.
    /// </summary>
    private void CalcExtraResult(HostServices.MsrmntInstncFields fld, int instanceNo)
      {
      Decimal areaMainLine = 0, lengthMainLine = 0;
      Decimal[] areas = new Decimal[2];
      Decimal[] lengths = new Decimal[2];

      vdEntities etts = m_MeasurementLayer.GetReferenceObjects();
      int fs = m_Msrmnt.MISign(instanceNo);
      int jt = m_Msrmnt.MIJobType(instanceNo);
      vdPolyline[] auxPls = null;
      foreach (vdFigure fig in etts)
        {
        // CalcFig selects only the figures assigned to this instance.
        if (!fig.CalcFig(instanceNo)) continue;
        
        Decimal len = 0;
        String aExpr = "";
        switch (fld)
          {
          case HostServices.MsrmntInstncFields.Count:
            // Count adds one per figure only for a positive sign, so an instance with sign -1
            // counts 0. The count shares the areaMainLine accumulator.
            if (fs == 1) areaMainLine += 1;
            break;
          case HostServices.MsrmntInstncFields.Length:
            len = GetCurveLength(fig as vdCurve, ref aExpr);
            lengthMainLine += fs * len;
            // The returned polylines are not used again; the left and right sums grow in the
            // arrays across all figures.
            auxPls = CalcAuxLines(instanceNo, fig, areas, lengths, fs);
            break;
          case HostServices.MsrmntInstncFields.Area:
            len = GetCurveArea(instanceNo, fig, false, ref aExpr);
            areaMainLine += fs * len;
            auxPls = CalcAuxLines(instanceNo, fig, areas, lengths, fs);
            break;
          }
        }
      // Both Count and Area are written from areaMainLine. Each is computed in its own call, so
      // they do not mix.
      m_Msrmnt.SetInstanceValue(fld, fld == HostServices.MsrmntInstncFields.Length ? lengthMainLine : areaMainLine, null ,instanceNo);
      switch (fld)
        {
        case HostServices.MsrmntInstncFields.Length:
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.LengthLeft, (lengths[0].IsZero(0.000000001M) ? lengthMainLine : lengths[0]), null, instanceNo);
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.LengthRight, (lengths[1].IsZero(0.000000001M) ? lengthMainLine : lengths[1]), null, instanceNo);
          break;
        case HostServices.MsrmntInstncFields.Area:
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.AreaLeft, (areas[0].IsZero(0.000000001M) ? areaMainLine : areas[0]), null, instanceNo);
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.AreaRight, (areas[1].IsZero(0.000000001M) ? areaMainLine : areas[1]), null, instanceNo);
          break;
        }
      }

    /// <summary>
    /// Runs only for measurement types above MC_Count. Each of the three fields walks all reference
    /// objects again.
    /// </summary>
    private void CalcExtraResults(int instanceNo)
      {
      int jt = m_Msrmnt.MSRMNTType;
      if (jt <= (int)MSRMNTCategory.MC_Count) return;

      CalcExtraResult(HostServices.MsrmntInstncFields.Count, instanceNo);
      CalcExtraResult(HostServices.MsrmntInstncFields.Length, instanceNo);
      CalcExtraResult(HostServices.MsrmntInstncFields.Area, instanceNo);
      }

    /// <summary>
    /// Computes each live instance, stores its main, left and right values, and adds them into the
    /// measurement totals. A left or right value near zero is replaced by the main value before it
    /// is stored and summed. For example, main 10, left 0 and right 12 store 10/10/12 and add 10,
    /// 10 and 12 to the three totals. Any failure is rethrown with the instance description in
    /// front of the message.
    /// </summary>
    private Msrmnt2dCalcRes CalcInstances()
      {
      Msrmnt2dCalcRes msrmntCalcRes = new Msrmnt2dCalcRes();
      vdEntities ents = m_MeasurementLayer.GetReferenceObjects();
      foreach (DataRow rw in m_Msrmnt.TblMeasurementInstances.Rows)
        {
        if (rw.RowState == DataRowState.Deleted) continue;

        Int32 instanceId = rw[HostServices.MsrmntInstncFields.MIId.ToString()].ToInt(0);
        try
          {
          MsrmntInstncCalcRes instanceCalcRes = null;
          switch (m_Msrmnt.MSRMNTType)
            {
            case (int)MSRMNTCategory.MC_Count:
              instanceCalcRes = new MsrmntInstncCalcRes();
              // In count mode the instance value is the number of its figures, and its expression
              // is that number as text.
              instanceCalcRes.InstncValue[0] = Calc1(instanceId, ents);
              instanceCalcRes.InstncExpr[0] = instanceCalcRes.InstncValue[0].ToString();
              break;
            case (int)MSRMNTCategory.MC_Length:
            case (int)MSRMNTCategory.MC_Area:
            case (int)MSRMNTCategory.MC_Volume:
              // DoCalc also appends to the measurement-level expressions in msrmntCalcRes as it
              // goes, so the totals' expressions are ready when the loop ends.
              instanceCalcRes = DoCalc(instanceId, ents, msrmntCalcRes);
              break;
            }
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.InstanceValue, instanceCalcRes.InstncValue[0], instanceCalcRes.InstncExpr[0], instanceId);
          instanceCalcRes.InstncValue[1] = instanceCalcRes.InstncValue[1].IsZero(0.000000001M) ? instanceCalcRes.InstncValue[0] : instanceCalcRes.InstncValue[1];
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.InstanceLeftValue, instanceCalcRes.InstncValue[1], null, instanceId);
          instanceCalcRes.InstncValue[2] = instanceCalcRes.InstncValue[2].IsZero(0.000000001M) ? instanceCalcRes.InstncValue[0] : instanceCalcRes.InstncValue[2];
          m_Msrmnt.SetInstanceValue(HostServices.MsrmntInstncFields.InstanceRightValue, instanceCalcRes.InstncValue[2], null, instanceId);
          for (int ii = 0; ii < ValuesCount; ii++)
            msrmntCalcRes.MsrmntValue[ii] += instanceCalcRes.InstncValue[ii];
          }
        catch(Exception ex)
          {
          throw new Exception(String.Format("{0}/{1}", m_Msrmnt.MIDescr(instanceId), ex.Message));
          }
        }

      // Only count mode builds the measurement expression from the total, and only when the total
      // is positive. For the other types DoCalc has already built it.
      switch (m_Msrmnt.MSRMNTType)
        {
        case (int)MSRMNTCategory.MC_Count:
          if ( msrmntCalcRes.MsrmntValue[0] > 0)
          msrmntCalcRes.MsrmntExpr[0] = msrmntCalcRes.MsrmntValue[0].ToString();
          break;
        case (int)MSRMNTCategory.MC_Length:
        case (int)MSRMNTCategory.MC_Area:
        case (int)MSRMNTCategory.MC_Volume:
          break;
        }
      return msrmntCalcRes;
      }

    /// <summary>
    /// Recomputes the totals and writes them into the measurement and the layer. Any exception from
    /// here is absorbed: the layer's value property is set to 0, the Msrmnt2d values keep what they
    /// held, and Calculate's message box never sees the error.
    /// </summary>
    private void PerformCalculation()
      {
      Msrmnt2dCalcRes msrmntCalcRes;

      if (!m_MeasurementLayer.IsMeasurementLayer()) return;

      try
        {
        // With no instances the method returns before clearing the analysis rows, so both the
        // previous values and the analysis rows stay as they were.
        if (m_Msrmnt.TblMeasurementInstances.Rows.Count == 0)
          return;

        // The old figure-analysis rows are removed first so that the rows SetAreaAnalysis adds in
        // this run replace them instead of piling up.
        foreach (DataRow rwMFA in m_Msrmnt.TblMeasurementFigureAnalysis.Rows)
          rwMFA.Delete();

        msrmntCalcRes = CalcInstances();
        #region Adjust accordingly to sheet scale
        // Scales the three totals by the sheet coefficient and rounds them to DecimalPlaces. For
        // example, coef 0.5 turns 12.34 into 6.17. The expression is put in parentheses unless it
        // parses as a plain number, so "a+b" becomes "0.5*(a+b)" and not "0.5*a+b".
        Decimal  coef = (Decimal)m_Msrmnt.MSRMNTCoef;
        if(coef != 1)
          {
          Decimal val;
          for (int ii = 0; ii < ValuesCount; ii++)
            msrmntCalcRes.MsrmntValue[ii] = (msrmntCalcRes.MsrmntValue[ii] * coef).Rnd((int)DecimalPlaces);
          if (!Decimal.TryParse(msrmntCalcRes.MsrmntExpr[0],out val))
            msrmntCalcRes.MsrmntExpr[0] = String.Format("({0})",msrmntCalcRes.MsrmntExpr[0]);
          msrmntCalcRes.MsrmntExpr[0] = String.Format("{0}*{1}", coef.ToString().Num2Calc(), msrmntCalcRes.MsrmntExpr[0]);
          }
        #endregion Adjust accordingly to sheet scale

        // All three totals go to the Msrmnt2d, but only the main value is mirrored to the layer
        // property.
        m_Msrmnt.MSRMNTValue = (double)msrmntCalcRes.MsrmntValue[0];
        m_Msrmnt.MSRMNTValueL = (double)msrmntCalcRes.MsrmntValue[1];
        m_Msrmnt.MSRMNTValueR = (double)msrmntCalcRes.MsrmntValue[2];
        m_Msrmnt.MSRMNTExpr = msrmntCalcRes.MsrmntExpr[0].Num2Calc();
        m_MeasurementLayer.SetMsrmntXProp(MsrmntXPropsEnum.MSRMNTValue, m_Msrmnt.MSRMNTValue, null);
        }
      catch
        {
        m_MeasurementLayer.SetMsrmntXProp(MsrmntXPropsEnum.MSRMNTValue, 0, null);
        }
      }

    /// <summary>
    /// Formats one term of an expression. A value near zero gives "" so the term drops out, and a
    /// negative value is put in parentheses, so -2.5 with "+" gives "+(-2.5)".
    /// </summary>
    private String Val2Expr(Decimal val, String charInFront)
      {
      if (val.IsZero(0.000000001M)) return "";

      String sVal = val.ToString();
      if (val < 0) sVal = "(" + sVal + ")";

      return charInFront + sVal;
      }

    /// <summary>
    /// Heights are spaced evenly from the start height to the end height. For example, 5 nodes from
    /// 0 to 2 give 0, 0.5, 1, 1.5, 2. The step divides by nodesNo - 1, and CalcArcArea calls this
    /// only when it has more than one point.
    /// </summary>
    public static Double[] GetArcHeights(int nodesNo, double startNodeHeight, double endNodeHeight)
      {
      Double[] heights = new Double[nodesNo];

      double delta = (endNodeHeight - startNodeHeight) / (double)(nodesNo - 1);

      for (int ii = 0; ii < nodesNo; ii++) heights[ii] = startNodeHeight + ii * delta;

      return heights;
      }

    /// <summary>
    /// A closed polyline with n vertices has n sides, and an open one has n - 1.
    /// </summary>
    private Int32 SidesNo(vdPolyline pl)
      {
      int sidesNo = pl.VertexList.Count;
      if (pl.Flag != VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE) sidesNo--;
      return sidesNo;
      }

    /// <summary>
    /// True when every pair of neighbouring values differs by less than 1e-9, including for an
    /// empty or one-element array. Null gives false, so callers treat missing data as not common.
    /// </summary>
    private bool CommonHeightInArea(double[] VertexData)
      {
      if (VertexData == null) return false;
      for (int ii = 0; ii < VertexData.Length - 1; ii++)
        if (!(VertexData[ii] - VertexData[ii + 1]).IsZero(1.0E-9)) return false;
      return true;
      }

    /// <summary>
    /// Measures the surface of a strip that rises along the arc. Sample points are moved from the
    /// arc's ECS to world and then to view coordinates, a polyface is built on them with heights
    /// interpolated from start to end, and its adjusted area is taken. The temporary polyface is
    /// then marked deleted and erased so the drawing keeps nothing from this call.
    /// </summary>
    private Decimal CalcArcArea(vdArc arc, double startNodeHeight, double endNodeHeight)
      {
      Decimal area = 0;

      gPoints pnts = arc.GetSamplePoints(0, 0);
      if (pnts.Count > 1)
        {//pnts should be in WCS
        arc.ECSMatrix.Transform(pnts);
        arc.Document.World2ViewMatrix.Transform(pnts);
        vdPolyface polyface = arc.Document.AddPolyface( arc.Layer, pnts, GetArcHeights(pnts.Count, startNodeHeight, endNodeHeight), 0);
        area = m_MeasurementLayer.Document.AdjustMeasurement((Decimal)polyface.Area(), m_Msrmnt.Proj);
        polyface.Deleted = true;
        arc.Document.ClearEraseItems();
        }

      return area;
      }

    /// <summary>
    /// Appends a value as a "+" term. The separator is omitted on an empty expression, and a zero
    /// value adds nothing.
    /// </summary>
    private void PrepExpr(Decimal val, ref String aExpr)
      {
      aExpr = aExpr + Val2Expr(val, aExpr == "" ? "" : "+");
      }

    /// <summary>
    /// Walks the polyline side by side, counting only line and arc segments. With "ExtraLen" it
    /// sums each side's start vertex value plus the side length, and adds the last vertex value for
    /// an open polyline. For example, values 0.2, 0.3 and 0.1 with sides 4 and 5 give 9.6. With
    /// other vertex data that varies by vertex it returns the wall area of each side. Without such
    /// data it returns the plain length.
    /// </summary>
    private Decimal GetPolylineMeasurement(vdPolyline pl, String param, ref string aExpr)
      {
      aExpr = "";
      if (pl == null) return 0;

      bool doCalcExtraLen = String.Compare(param, "ExtraLen", true) == 0;

      double[] VertexData = pl.GetVertexesData(param);
      Decimal measurement = 0;

      // Uniform heights are dropped so that the plain length comes back, and Calc34Fig multiplies
      // it by one height afterwards. ExtraLen keeps its data even when all values are equal,
      // because those values are added and not multiplied.
      if (!doCalcExtraLen && CommonHeightInArea(VertexData)) VertexData = null;

      int sidesNo = SidesNo(pl);
      for (int ii = 0; ii < sidesNo; ii++)
        {
        vdFigure anotherFig = pl.GetFigureAtSegmentIndex(ii);
        if (anotherFig is vdLine || anotherFig is vdArc)
          {
          double segmentLength = (anotherFig as vdCurve).Length();
          // A NaN length becomes 0, and the length > 0 test below then skips the side completely,
          // expression term included.
          if (double.IsNaN(segmentLength)) segmentLength = 0;
          Decimal length = m_MeasurementLayer.Document.AdjustMeasurement((Decimal)segmentLength, m_Msrmnt.Proj);
          if (length > 0)
            if (VertexData != null)
              {
              Decimal heightStart = (Decimal)VertexData[ii];
              Decimal heightEnd;
              // The last side of a closed polyline ends at vertex 0. For every other side the end
              // is the next vertex.
              if (ii == sidesNo - 1 && pl.Flag == VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE)
                heightEnd = (Decimal)VertexData[0]; else heightEnd = (Decimal)VertexData[ii + 1];
              
              if (doCalcExtraLen)
                {
                measurement = measurement + (heightStart + length);
                PrepExpr(heightStart, ref aExpr);
                PrepExpr(length, ref aExpr);
                // Only an open polyline adds its final vertex, because for a closed polyline that
                // vertex was already counted as the start of the first side.
                if (ii == sidesNo - 1 && pl.Flag == VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagOPEN)
                  {
                  measurement = measurement + heightEnd;
                  PrepExpr(heightEnd, ref aExpr);
                  }
                }
              else
                {
                Decimal area = 0;
                String sExpr = "";
                // Equal heights give a rectangle (height × length). Unequal heights on a line give
                // a trapezoid, for example heights 2 and 3 over length 4 give (2+3)*4/2 = 10.
                // Unequal heights on an arc go to CalcArcArea.
                if ((heightStart - heightEnd).IsZero(0.000000001M))
                  {
                  area = (heightStart * length).Rnd((int)DecimalPlaces);
                  sExpr = String.Format("{0}*{1}", ((Double)heightStart).d2s(), ((Double)length).d2s());
                  }
                else
                  {
                  if (anotherFig is vdArc)
                    {
                    area = CalcArcArea(anotherFig as vdArc, (Double)heightStart, (Double)heightEnd);
                    sExpr = area.ToString();
                    }
                  else
                    {
                    area = ((heightStart + heightEnd) * length / 2).Rnd((int)DecimalPlaces);
                    sExpr = ilLIB.Func2Store(String.Format("ROUND(({0}+{1})*{2}/2;{3})", Val2Expr(heightStart, ""), Val2Expr(heightEnd, ""), length.ToString(), DecimalPlaces));
                    }
                  }
                measurement = measurement + area;
                aExpr = aExpr + (aExpr == "" ? "" : "+") + sExpr;
                }
              }
            else
              {
              measurement = measurement + length;
              PrepExpr(length, ref aExpr);
              }
          }
        }
      // The whole sum is put in parentheses so callers can multiply it or put a sign in front of
      // it.
      if (aExpr != "") aExpr = "(" + aExpr + ")";
      return measurement;
      }

    /// <summary>
    /// Splined polylines are measured along points sampled at the app's curve resolution, and other
    /// curves use their exact Length. A non-positive or NaN result returns 0 with an empty
    /// expression, which callers take to mean "no contribution".
    /// </summary>
    private Decimal GetCurveLength(vdCurve crv, ref string aExpr)
      {
      aExpr = "";
      if (crv == null) return 0;

      double segmentLength = 0;
      if (crv is vdPolyline && (crv as vdPolyline).SPlineFlag != VectorDraw.Professional.Constants.VdConstSplineFlag.SFlagSTANDARD)
        segmentLength = crv.GetSamplePoints(ILVSLib.ilAppSettings.AppSettings.CurveResolution, 0).Length();
      else
        segmentLength = crv.Length();

      if (double.IsNaN(segmentLength)) segmentLength = 0;
      Decimal length = m_MeasurementLayer.Document.AdjustMeasurement((Decimal)segmentLength, m_Msrmnt.Proj);
      if (length > 0)
        {
        aExpr = length.ToString();
        return length;
        }
      return 0;
      }

    /// <summary>
    /// Adds one analysis row per shape that the area object broke the figure into, numbered 1..n on
    /// each call and keyed by project, measurement, drawing handle and instance. Nothing is written
    /// unless the application flag enables it.
    /// </summary>
    private void SetAreaAnalysis(Int32 instanceId, vdALCObject obj)
      {
      if (!ObroRel.InterfacesToApps.AppSpec.Flags.EnableMeasurementFigureAnalysis) return;

      Int32 figId = 0;
      foreach (ShapeParameters shp in obj.ShapeParameters )
        {
        figId++;
        DataRow rw = m_Msrmnt.TblMeasurementFigureAnalysis.NewRow();
        rw["MFAProjGID"] = m_Msrmnt.MSRMNTProjGID;
        rw["MFAMeasurementGID"] = m_Msrmnt.MSRMNTGID;
        rw["MFADrawingHandle"] = obj.ReferenceFigure.HandleId;
        rw["MFAFigureId"] = figId;
        rw["MFAInstanceId"] = instanceId;
        rw["MFAType"] = shp.FigType;
        rw["MFAAnalysisMethod"] = m_Msrmnt.MSRMNTAnalysisInTriangles;
        rw["MFADim1"] = shp.Dim1;
        rw["MFADim2"] = shp.Dim2;
        rw["MFADim3"] = shp.Dim3;
        m_Msrmnt.TblMeasurementFigureAnalysis.Rows.Add(rw);
        }
      }

    /// <summary>
    /// Gets the area from a temporary vdALCObject that refers to the figure. The figure carries the
    /// AnalysisInTriangles property only during the call, and the finally block removes it and
    /// disposes the object even on failure. When the object shows its calculation, the expression
    /// is built from its area text: each non-empty line goes through StrUpToToken on "=" and loses
    /// its spaces, then is wrapped in ROUND to the decimal places and joined with "+".
    /// </summary>
    private Decimal GetPolylineArea(Int32 instanceId, vdFigure pl, Boolean storeShapes, ref String expr)
      {
      Decimal area = 0;
      vdALCObject obj = new vdALCObject();
      try
        {
        pl.SetXProp("AnalysisInTriangles", m_Msrmnt.MSRMNTAnalysisInTriangles);
        obj.ReferenceFigure = pl;
        obj.SetUnRegisterDocument(m_MeasurementLayer.Document);
        obj.setDocumentDefaults();
        Int16 decimalPlaces = DecimalPlaces;
        // Length texts use the sheet's precision, and ScaleLengths is 1, so the area text matches
        // the rounding used elsewhere in the expressions.
        obj.LengthTextsLinearUnits.Precision = decimalPlaces;
        obj.ScaleLengths = 1;
        obj.AdjustTextPosition = false;
        area = obj.GetArea2(-1);
        if (obj.ShowAreaCalculation)
          {
          String[] sStr = obj.GetAreaString(1, true).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
          expr = "";
          for (int ii = 0; ii < sStr.Length; ii++)
            {
            String s = sStr[ii];
            ILStandardLIB.ilStandardLIB.StrUpToToken(ref s, "=");
            s = s.Replace(" ", "");
            s = ilLIB.Func2Store(String.Format("ROUND({0};{1})", s, decimalPlaces));
            expr = expr + (ii == 0 ? "" : "+") + s;
            }
          if (expr != "") expr = "(" + expr + ")";
          }
        else expr = area.ToString();

        // storeShapes is true only on the Calc34Fig path (calcR), so analysis rows are never
        // written by CalcExtraResult.
        if (storeShapes)
          SetAreaAnalysis(instanceId, obj);

        #region Debug
        if (XlsForDebug != null)
          {
          if (pl is vdPolyline)
            {
            Int32 rowNo = XlsForDebug.RowCount + 1;
            XlsForDebug.SetCellValue(rowNo, 1, Math.Abs((pl as vdPolyline).Area()));
            double areaOfShapes = 0;
            XlsForDebug.SetCellValue(rowNo, 2, obj.GetAreaOfShapes(1, ref areaOfShapes));
            if (!(pl as vdPolyline).HasBulges())
              XlsForDebug.SetCellValue(rowNo, 3, obj.GetAreaOfTriangles(1, ref areaOfShapes));
            else
              XlsForDebug.SetCellValue(rowNo, 3, 9999.0);
            }
          }
        #endregion Debug
        }
      finally
        {
        pl.DeleteXProp("AnalysisInTriangles");
        obj.ReferenceFigure = null;
        obj.Dispose();
        }
      return area;
      }

    /// <summary>
    /// Turns a plan area into the true area of a slope by dividing by the cosine of the slope in
    /// degrees. For example, slope 60 gives cos = 0.5, so a plan area of 10 becomes 20. The
    /// expression applies the same formula with ROUND. A plan area of zero or less gives 0 and an
    /// empty expression.
    /// </summary>
    private Decimal CalcAreaInSlope(Int32 instanceNo, vdFigure fig, Double slope, Boolean storeShapes, ref string aExpr)
      {
      Decimal area = 0;
      area = GetPolylineArea(instanceNo, fig, storeShapes, ref aExpr);
      if (area > 0)
        {
        aExpr = ilLIB.Func2Store(String.Format("ROUND(({0})*(1/COS(RADIANS({1})));{2})", aExpr, slope.ToString(), DecimalPlaces));
        area = (area * 1 / (Decimal)Math.Cos(Globals.DegreesToRadians(slope))).Rnd((int)DecimalPlaces);
        }
      else
        aExpr = "";
      return area;
      }
    
    /// <summary>
    /// Reads the instance's Slope token only when calcR is set. CalcExtraResult passes false, so
    /// the extra results ignore slope and store no analysis rows. A non-positive area comes back
    /// with an empty expression.
    /// </summary>
    private Decimal GetCurveArea(Int32 instanceNo, vdFigure fig, Boolean calcR, ref string aExpr)
      {
      aExpr = "";
      if (fig == null) return 0;

      Decimal area = 0;

      String valSlope = ilLIB.ReadToken("Slope", m_Msrmnt.MIData(instanceNo), ";");
      double slope = calcR ? valSlope.GetSlope() : 0;

      if (!slope.IsZero(1.0E-9))
        area = CalcAreaInSlope(instanceNo, fig, slope, calcR, ref aExpr);
      else
        {
        area = GetPolylineArea(instanceNo, fig, calcR, ref aExpr);
        if (area <= 0) aExpr = "";
        }

      return area;
      }

    /// <summary>
    /// Looks up a numeric parameter in the figure's FigData first. When it is missing there, or
    /// holds a '/' list, the lookup uses the data of the instance named by FigMINo; with no such
    /// instance the lookup gives nothing. An empty value or "?" returns 0 with found = false.
    /// </summary>
    private Decimal GetFigVal(vdFigure fig, String ParamName, out Boolean found)
      {
      found = false;
      string fidt = fig.FigXProp("FigData");
      string fdata = ilLIB.ReadToken(ParamName, fidt, ";");
      if (String.IsNullOrEmpty(fdata) || fdata.IndexOf('/') >= 0)
        {
        Int32 instanceNo = fig.FigXProp("FigMINo").ToInt(0);
        if (instanceNo > 0)
          fdata = ilLIB.ReadToken(ParamName, m_Msrmnt.MIData(instanceNo), ";");
        else
          fdata = string.Empty;
        }

      if (string.IsNullOrEmpty(fdata) || (fdata == "?")) return 0;
      found = true;
      return (Decimal)fdata.s2d();
      }

    /// <summary>
    /// Counts the instance's figures whatever their sign; the sign is applied elsewhere.
    /// </summary>
    private Decimal Calc1(Int32 instanceId, vdEntities ents)
      {
      Decimal area = 0;
      foreach (vdFigure fig in ents)
        {
        if (fig.CalcFig(instanceId))
          area++;
        }
      return area;
      }

    /// <summary>
    /// Appends a term with its sign. A negative sign always gives a leading "-", even on an empty
    /// expression, while a positive term gets "+" only after existing text. For example, "3" with
    /// "(2*4)" and sign -1 gives "3-(2*4)". An empty term leaves the expression unchanged, and any
    /// sign other than -1 counts as positive.
    /// </summary>
    private String AppendExpr(String aStr, Int32 fs, String inExpr)
      {
      String ret = inExpr;
      if (aStr != "")
        {
        if (fs == -1) aStr = "-" + aStr;
        else if (inExpr != "") aStr = "+" + aStr;
        ret = ret + aStr;
        }
      return ret;
      }

    /// <summary>
    /// Sums the lengths typed for the figure, stored '/'-separated in the Length token of FigData,
    /// one per side. A line has one side, a polyline has its vertex count (less one when open), and
    /// other figures have none. For example, "2/3.5/1" on an open three-vertex polyline uses two
    /// values, giving 5.5 and "(2+3.5)".
    /// </summary>
    private Decimal GetManualFigureLength(vdFigure fig, ref String expr)
      {
      Double val = 0;
      expr = "";
      String strData = ilLIB.ReadToken("Length", fig.GetXPropStr("FigData").Trim(), ";");
      Int32 figCount = 0;
      if (fig is vdLine) figCount = 1;
      else if (fig is vdPolyline)
        {
        figCount = (fig as vdPolyline).VertexList.Count;
        if ((fig as vdPolyline).Flag == VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagOPEN) figCount -= 1;
        }
      String[] sLens = strData.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
      if (figCount > sLens.Length) figCount = sLens.Length;
      for (int ii = 0; ii < figCount; ii++)
        {
        Double l = ilLIB.s2d(sLens[ii]);
        val += l;
        if (ii > 0) expr = expr + "+";
        expr = expr + l.ToString();
        }
      if (expr != "") expr = "(" + expr + ")";
      return (Decimal)val;
      }

    /// <summary>
    /// Adds one figure's length to the slot valueId of the instance and appends its signed
    /// expression both to the instance and to the measurement.
    /// </summary>
    private void Calc2Fig(Msrmnt2dCalcRes msrmnt2DCalcRes, MsrmntInstncCalcRes msrmntInstncCalcRes, vdFigure fig, int valueId)
      {
      if (fig == null) return;

      String expr = "";
      Decimal val = 0;
      switch (msrmntInstncCalcRes.InstncJt)
        {
        case (int)LengthJobType.ManualCurve:
        case (int)LengthJobType.LineCalcInsert:
          val = GetPolylineMeasurement(fig as vdPolyline, "ExtraLen", ref expr);
          break;
        case (int)LengthJobType.ManualBlock:
        case (int)LengthJobType.ManualLine:
          val = GetManualFigureLength(fig, ref expr);
          break;
        case (int)LengthJobType.ElementHeight:
        case (int)LengthJobType.ElementDepth:
        case (int)LengthJobType.ElementBottomDepth:
        case (int)LengthJobType.ElementStepDepth:
          // For element inserts there are two cases. When each insert carries its own value (the
          // instance data contains "?"), that value is added here right away. Otherwise the
          // inserts are only counted and the value is read from the first one, and CountAdjustment
          // later adds count × value.
          if (fig is vdInsert)
            {
            if (!msrmntInstncCalcRes.InstncSameParam)
              {
              msrmntInstncCalcRes.InstncParamVal = (Decimal)ilLIB.s2d(ilLIB.ReadToken("Length", fig.FigXProp("FigData"), ";"));
              msrmntInstncCalcRes.InstncValue[valueId] += msrmntInstncCalcRes.InstncFs * msrmntInstncCalcRes.InstncParamVal;
              expr = ((Double)msrmntInstncCalcRes.InstncParamVal).d2s();
              }
            else
              {
              msrmntInstncCalcRes.InstncCount++;
              if (msrmntInstncCalcRes.InstncCount == 1)
                {
                Boolean lf;
                msrmntInstncCalcRes.InstncParamVal = GetFigVal(fig, "Length", out lf);
                }
              }
            }
          break;
        default:
          val = GetCurveLength(fig as vdCurve, ref expr);
          break;
        }

      // Only figures that produced an expression contribute. In the per-insert case val is still
      // 0, so this adds only the expression; the value was added above.
      if (expr != "")
        {
        msrmntInstncCalcRes.InstncValue[valueId] += msrmntInstncCalcRes.InstncFs * val;
        msrmnt2DCalcRes.MsrmntExpr[valueId] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmnt2DCalcRes.MsrmntExpr[valueId]);
        msrmntInstncCalcRes.InstncExpr[valueId] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmntInstncCalcRes.InstncExpr[valueId]);
        }
      }

    /// <summary>
    /// Builds one instance's result. InstncSameParam is true when the instance data contains no
    /// "?". Each figure of the instance is processed as up to three figures: the figure itself,
    /// plus its left and right auxiliary polylines when the line mode is user-defined variable.
    /// Null entries are skipped by the per-figure methods.
    /// </summary>
    private MsrmntInstncCalcRes DoCalc(int instanceId, vdEntities ents, Msrmnt2dCalcRes msrmnt2DCalcRes)
      {
      MsrmntInstncCalcRes msrmntInstncCalcRes = new MsrmntInstncCalcRes();
      msrmntInstncCalcRes.InstncSameParam = m_Msrmnt.MIData(instanceId).IndexOf("?") < 0;
      msrmntInstncCalcRes.InstncFs = m_Msrmnt.MISign(instanceId);
      msrmntInstncCalcRes.InstncJt = m_Msrmnt.MIJobType(instanceId);
      foreach (vdFigure fig in ents)
        {
        if (fig.CalcFig(instanceId))
          {
          vdFigure[] figs = new vdFigure[3];
          figs[0] = fig;
          figs[1] = null;
          figs[2] = null;
          if (m_Msrmnt.MSRMNTLineMode == LineMode.UserDefinedVariable )
            {
            vdPolyline[] auxPls =AlcMultiline.GetAuxPolylines(m_Msrmnt.MSRMNTLinePosition, fig);
            if (auxPls != null)
              {
              figs[1] = auxPls[0];
              figs[2] = auxPls[1];
              }
            }
          for (int ii = 0; ii < figs.Length; ii++)
            {
            if (m_Msrmnt.MSRMNTType == (int)MSRMNTCategory.MC_Length)
              Calc2Fig(msrmnt2DCalcRes, msrmntInstncCalcRes, figs[ii], ii);
            else
              Calc34Fig(msrmnt2DCalcRes, msrmntInstncCalcRes, instanceId, figs[ii], ii);
            }
          }
        }

      // Runs once after all figures, so that the count of shared-value inserts is complete before
      // it is multiplied.
      CountAdjustment(msrmnt2DCalcRes, msrmntInstncCalcRes);

      return msrmntInstncCalcRes;
      }

    /// <summary>
    /// For inserts that share one value, adds sign × count × value to all three slots but writes
    /// the expression only into slot 0. For example, 4 inserts at 2.5 with sign -1 add -10 to each
    /// slot and append "-(4*2.5)".
    /// </summary>
    private void CountAdjustment(Msrmnt2dCalcRes msrmnt2DCalcRes, MsrmntInstncCalcRes msrmntInstncCalcRes)
      {
      #region Count Element Case
      if (msrmntInstncCalcRes.InstncCount > 0)
        {
        for (int ii = 0; ii < ValuesCount; ii++)
          {
          msrmntInstncCalcRes.InstncValue[ii] += msrmntInstncCalcRes.InstncFs * msrmntInstncCalcRes.InstncCount * msrmntInstncCalcRes.InstncParamVal;
          }
        string sval = ilLIB.d2s((Double)msrmntInstncCalcRes.InstncParamVal);
        if (msrmntInstncCalcRes.InstncParamVal < 0) sval = "(" + sval + ")";
        string expr = String.Format("({0}*{1})", msrmntInstncCalcRes.InstncCount.ToString(), sval);
        msrmnt2DCalcRes.MsrmntExpr[0] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmnt2DCalcRes.MsrmntExpr[0]);
        msrmntInstncCalcRes.InstncExpr[0] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmntInstncCalcRes.InstncExpr[0]);
        }
      #endregion Count Element Case
      }

    /// <summary>
    /// Adds one figure's area or volume to the slot valueId. The parameter name follows the type:
    /// Volume for volume measurements, Area for the rest. The figure's expression is always
    /// appended, and an empty one changes nothing.
    /// </summary>
    private void Calc34Fig(Msrmnt2dCalcRes msrmnt2DCalcRes, MsrmntInstncCalcRes msrmntInstncCalcRes, int instanceId, vdFigure fig, int valueId)
      {
      if (fig == null) return;

      String parName = m_Msrmnt.MSRMNTType == (int)MSRMNTCategory.MC_Volume ? "Volume" : "Area";
      String expr = "";
      Decimal mes;
      Boolean found = true;

      Decimal val = 0;
      Boolean sameVertexHeight;
      switch (msrmntInstncCalcRes.InstncJt)
        {
        case (int)AreaJobType.ManualBlock:
        case (int)AreaJobType.ElementAreaW:
        case (int)AreaJobType.Bdy:
        case (int)AreaJobType.Panel:
          // Plan or sloped area, with analysis rows stored. A volume multiplies it by the figure's
          // Height and rounds to the decimal places.
          mes = GetCurveArea(instanceId, fig as vdCurve, true, ref expr);
          if (m_Msrmnt.MSRMNTType == (int)MSRMNTCategory.MC_Volume)
            {
            Decimal h = GetFigVal(fig, "Height", out found);
            expr = String.Format("{0}*{1}", ((Double)h).d2s(), expr);
            val = msrmntInstncCalcRes.InstncFs * ((mes * h).Rnd((int)DecimalPlaces));
            msrmntInstncCalcRes.InstncValue[valueId] += val;
            }
          else
            {
            val = msrmntInstncCalcRes.InstncFs * mes;
            msrmntInstncCalcRes.InstncValue[valueId] += val;
            }
          break;
        case (int)AreaJobType.Formwork:
        case (int)AreaJobType.LineCalc:
        case (int)AreaJobType.ElementPerimW:
        case (int)AreaJobType.VerticalSurface:
          // Wall-like surfaces. A polyline whose vertex heights vary already yields an area from
          // GetPolylineMeasurement. Otherwise the length is multiplied by one height, taken from
          // the Height parameter or, when none is found, from the polyline's first vertex height.
          // For example, a length of 10 and a height of 2.5 give 25, and a volume then multiplies
          // by Width: 0.2 gives 5.
          sameVertexHeight = true;
          if (fig is vdPolyline)
            {
            mes = GetPolylineMeasurement(fig as vdPolyline, "Height", ref expr);

            double[] VertexDataHeight = (fig as vdPolyline).GetVertexesData("Height");
            sameVertexHeight = VertexDataHeight == null || CommonHeightInArea(VertexDataHeight);
            }
          else
            mes = GetCurveLength(fig as vdCurve, ref expr);

          if (expr != "" & sameVertexHeight)
            {
            Decimal h = GetFigVal(fig, "Height", out found);
            if(!found && fig is vdPolyline)
              {
              double[] VertexDataHeight = (fig as vdPolyline).GetVertexesData("Height");
              if (VertexDataHeight != null) h = (Decimal)VertexDataHeight[0];
              }
            // When no height is found and the figure is not a polyline, h stays 0 and so does the
            // measurement.
            expr = String.Format("{0}*{1}", ((Double)h).d2s(), expr);
            mes = (mes * h).Rnd((int)DecimalPlaces);
            }

          if (m_Msrmnt.MSRMNTType == (int)MSRMNTCategory.MC_Volume)
            {
            Decimal w = GetFigVal(fig, "Width", out found);
            expr = String.Format("{0}*{1}", ((Double)w).d2s(), expr);
            val = msrmntInstncCalcRes.InstncFs * ((mes * w).Rnd((int)DecimalPlaces));
            msrmntInstncCalcRes.InstncValue[valueId] += val;
            }
          else
            {
            val = msrmntInstncCalcRes.InstncFs * mes;
            msrmntInstncCalcRes.InstncValue[valueId] += val;
            }
          break;
        case (int)AreaJobType.ManualLine:
        case (int)AreaJobType.ElementWidth:
        case (int)AreaJobType.ElementThickness:
        case (int)AreaJobType.ElementHeight:
          // Same two insert cases as in Calc2Fig, reading the Area or Volume token instead of
          // Length.
          if (fig is vdInsert)
            {
            if (!msrmntInstncCalcRes.InstncSameParam)
              {
              msrmntInstncCalcRes.InstncParamVal = (Decimal)ilLIB.s2d(ilLIB.ReadToken(parName, fig.FigXProp("FigData"), ";"));
              val = msrmntInstncCalcRes.InstncFs * msrmntInstncCalcRes.InstncParamVal;
              msrmntInstncCalcRes.InstncValue[valueId] += val;
              expr = ((Double)msrmntInstncCalcRes.InstncParamVal).d2s();
              }
            else
              {
              msrmntInstncCalcRes.InstncCount++;
              if (msrmntInstncCalcRes.InstncCount == 1)
                msrmntInstncCalcRes.InstncParamVal = GetFigVal(fig, parName, out found);
              }
            }
          break;
        }
      msrmnt2DCalcRes.MsrmntExpr[valueId] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmnt2DCalcRes.MsrmntExpr[valueId]);
      msrmntInstncCalcRes.InstncExpr[valueId] = AppendExpr(expr, msrmntInstncCalcRes.InstncFs, msrmntInstncCalcRes.InstncExpr[valueId]);
      }
    }
  }
