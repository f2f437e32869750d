#region Usings

// System
using System;
using System.Data;
using System.ComponentModel;

// VectorDraw
using VectorDraw.Actions;

using ILVSLib;

#endregion
namespace ObroRel.Msrmnts2d
{
  public class Instance : INotifyPropertyChanged
  {
    /// <summary>
    /// These names serve both as the property names raised in PropertyChanged and as token keys
    /// looked up in the ";"-separated Data string, so changing one affects both.
    /// </summary>
    public const string DescrStr = "Descr";
    public const string HeightStr = "Height";
    public const string BlockValStr = "BlockVal";
    public const string WidthStr = "Width";
    public const string SlopeAngleStr = "SlopeAngle";
    public const string BaseOffsetStr = "BaseOffset";

    public event PropertyChangedEventHandler PropertyChanged;
        
    /// <summary>
    /// The owning measurement supplies the measurement type, per-instance job type and data, and
    /// the params table conversions, so EnableParam, BlockValDescr, GetInstanceValues and
    /// SetInstanceValues all depend on it.
    /// </summary>
    private Msrmnt2d m_Measurement = null;

    private string m_Descr = "";
    private double m_Height = 0;
    private double m_BlockVal = 0;
    private double m_Width = 0;
    private string m_SlopeAngle = "";
    private double m_BaseOffset = 0;

    public Instance(Msrmnt2d msrmnt)
    {
      m_Measurement = msrmnt;
    }

    /// <summary>
    /// ParamsTbl is left as is. Only the properties with backing fields raise PropertyChanged, and
    /// only when their value actually changes.
    /// </summary>
    public void ClearInstance()
    {
      Id = 0;
      Descr = "";
      Sign = 0;
      Data = "";
      Params = "";
      Height = 0;
      Width = 0;
      BlockVal = 0;
      SlopeAngle = "";
      BaseOffset = 0;
    }

    public int Id { get; set; }

    public string Descr
    {
      get { return m_Descr; }
      set
      {
        if (value != m_Descr)
        {
          m_Descr = value;
          NotifyPropertyChanged(DescrStr);
        }
      }
    }

    public int Sign { get; set; }

    /// <summary>
    /// Only a Sign of exactly 1 gives "(+)"; 0 or any other value gives "(-)". For example, Sign 1
    /// and Descr "Pit" give "(+)Pit".
    /// </summary>
    public string DescrSign
    {
      get { return (Sign == 1 ? "(+)" : "(-)") + Descr; }
    }

    public double Height
    {
      get { return m_Height; }
      set
      {
        if (value != m_Height)
        {
          m_Height = value;
          NotifyPropertyChanged(HeightStr);
        }
      }
    }

    public double BlockVal
    {
      get { return m_BlockVal; }
      set
      {
        if (value != m_BlockVal)
        {
          m_BlockVal = value;
          NotifyPropertyChanged(BlockValStr);
        }
      }
    }

    public double Width
    {
      get { return m_Width; }
      set
      {
        if (value != m_Width)
        {
          m_Width = value;
          NotifyPropertyChanged(WidthStr);
        }
      }
    }

    public string SlopeAngle
    {
      get { return m_SlopeAngle; }
      set
      {
        if (value != m_SlopeAngle)
        {
          m_SlopeAngle = value;
          NotifyPropertyChanged(SlopeAngleStr);
        }
      }
    }

    public double BaseOffset
    {
      get { return m_BaseOffset; }
      set
      {
        if (value != m_BaseOffset)
        {
          m_BaseOffset = value;
          NotifyPropertyChanged(BaseOffsetStr);
        }
      }
    }

    public string Data { get; set; }

    public string Params { get; set; }

    public DataTable ParamsTbl { get; set; }

    /// <summary>
    /// Each setter calls this only after the value has changed, so assigning the same value again
    /// raises no event.
    /// </summary>
    private void NotifyPropertyChanged(String propertyName = "")
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Compares a new number with a token parsed from Data using a 1e-09 tolerance, so small
    /// floating-point drift is not treated as an edit. For example, 2.5 against "2.5" gives a
    /// difference of 0, so the result is false.
    /// </summary>
    private bool ValsDiffer(double valNew, string valOriginal)
    {
      return !(valNew - ilLIB.s2d(valOriginal)).IsZero(1e-09);
    }

    /// <summary>
    /// Picks the Data token that holds the block value: "Length" for LENGTH, "Volume" for VOLUME,
    /// and "Area" for every other measurement type.
    /// </summary>
    private string BlockValDescr
    {
      get { return m_Measurement.MSRMNTType == MsrmntTypeEnum.LENGTH ? "Length" : m_Measurement.MSRMNTType == MsrmntTypeEnum.VOLUME ? "Volume" : "Area"; }
    }

    /// <summary>
    /// Decides whether a parameter of the given instance may be edited. BOUNDARY measurements, and
    /// parameters whose token reads "?" in the instance data, are never editable. The rest depends
    /// on the measurement type and the job type.
    /// </summary>
    public bool EnableParam(int instanceNo, string param)
    {
      if (m_Measurement.MSRMNTType == MsrmntTypeEnum.BOUNDARY) return false;
      int jobType = m_Measurement.MIJobType(instanceNo);
      string data = m_Measurement.MIData(instanceNo);
      if (ilLIB.ReadToken(param, data, ";") == "?") return false;

      if (m_Measurement.MSRMNTType == MsrmntTypeEnum.LENGTH)
      {
        // For LENGTH, only "Length" is editable, and only for job types from ctHorizontal through
        // ctDoubleWidth in enum order.
        return param == "Length" && jobType >= (int) CurveType.ctHorizontal && jobType <= (int) CurveType.ctDoubleWidth;
      }

      #region Modify Base Parameters

      bool crossVals = jobType == (int) CurveType.ctCross || jobType == (int) CurveType.ctEffArea || jobType == (int) CurveType.ctAreaRatio || jobType == (int) CurveType.ctContourCross;
      bool volumeVals = jobType == (int) CurveType.ctVolume || jobType == (int) CurveType.ctMass || jobType == (int) CurveType.ctGrade || jobType == (int) CurveType.ctVolumeRatio;

      if (m_Measurement.MSRMNTType == MsrmntTypeEnum.CROSS)
      {
        // For a CROSS measurement with a cross-style job, Height is editable only when its token
        // is present in the data, while BaseOffset is always editable.
        if (crossVals) return (param == HeightStr && ilLIB.TokenExists(param, data, ";")) || param == BaseOffsetStr;
        if (volumeVals) return param == "Area";
        return param == "Slope" || param == BaseOffsetStr; // Levels
      }

      // For the remaining measurement types, volume-style jobs expose only Volume, and cross-style
      // jobs expose Width, Height and BaseOffset.
      if (volumeVals) return param == "Volume";
      if (crossVals) return param == WidthStr || param == HeightStr || param == BaseOffsetStr;
      return param == HeightStr || param == BaseOffsetStr;

      #endregion
    }

    /// <summary>
    /// Copies identity fields from the source, then parses the numeric fields out of its Data
    /// tokens. Height and BlockVal keep their previous values when the token reads "?", while
    /// Width, SlopeAngle and BaseOffset are always reassigned.
    /// </summary>
    public void GetInstanceValues(Instance inst)
    {
      Descr = inst.Descr;
      Sign = inst.Sign;
      Data = inst.Data;
      Params = inst.Params;
      Id = inst.Id;

      string dataLoc = Data;
      string hVal;

      if ((hVal = ilLIB.ReadToken(HeightStr, dataLoc, ";")) != "?") Height = ilLIB.s2d(hVal);
      if ((hVal = ilLIB.ReadToken(BlockValDescr, dataLoc, ";")) != "?") BlockVal = ilLIB.s2d(hVal);

      Width = ilLIB.s2d(ilLIB.ReadToken(WidthStr, dataLoc, ";"));
      SlopeAngle = ilLIB.Num2View(ilLIB.ReadToken("Slope", dataLoc, ";"));
      BaseOffset = ilLIB.s2d(ilLIB.ReadToken(BaseOffsetStr, dataLoc, ";"));
      ParamsTbl = m_Measurement.LoadMeasurementParams(0, inst.Params);
    }

    /// <summary>
    /// Takes the edited values from inst, then writes each one back into this instance's Data, but
    /// only when EnableParam allows it and the value differs from the stored token. Id comes from
    /// this instance, not from inst.
    /// </summary>
    public bool SetInstanceValues(Instance inst)
    {
      inst.SlopeAngle.GetSlope();

      bool paramsDiffer = false;
      Descr = inst.Descr;
      Height = inst.Height;
      BlockVal = inst.BlockVal;
      Width = inst.Width;
      SlopeAngle = inst.SlopeAngle;
      BaseOffset = inst.BaseOffset;
      Params = m_Measurement.PrepareMeasurementParams(inst.ParamsTbl);

      string dataLocal = Data;

      if (EnableParam(Id, HeightStr))
        if (ValsDiffer(Height, ilLIB.ReadToken(HeightStr, dataLocal, ";")))
          dataLocal = ilLIB.WriteToken(HeightStr, dataLocal, Height.ToStr(), ";");

      if (EnableParam(Id, "Length") ||
        EnableParam(Id, "Area") ||
        EnableParam(Id, "Volume"))
        if (ValsDiffer(BlockVal, ilLIB.ReadToken(BlockValDescr, dataLocal, ";")))
          dataLocal = ilLIB.WriteToken(BlockValDescr, dataLocal, BlockVal.ToStr(), ";");

      if (EnableParam(Id, WidthStr))
        if (ValsDiffer(Width, ilLIB.ReadToken(WidthStr, dataLocal, ";")))
          dataLocal = ilLIB.WriteToken(WidthStr, dataLocal, Width.ToStr(), ";");

      // Slope is compared as text against the raw token but written in the form returned by
      // Num2Calc.
      if (EnableParam(Id, "Slope"))
        if (String.Compare(SlopeAngle, ilLIB.ReadToken("Slope", dataLocal, ";")) != 0)
          dataLocal = ilLIB.WriteToken("Slope", dataLocal, ilLIB.Num2Calc(SlopeAngle), ";");

      if (EnableParam(Id, BaseOffsetStr))
        if (ValsDiffer(BaseOffset, ilLIB.ReadToken(BaseOffsetStr, dataLocal, ";")))
          dataLocal = ilLIB.WriteToken(BaseOffsetStr, dataLocal, BaseOffset.ToStr(), ";");

      // The result reports only whether Data changed, not whether Params was changed.
      if (dataLocal != Data)
      {
        paramsDiffer = true;
        Data = dataLocal;
      }

      return paramsDiffer;
    }
  }
}
