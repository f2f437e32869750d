// Stands in for the data items of the maker's HostServices library: the DataItem enum, the load and save parameter
// classes, the field-name enums and the other enums of the data layer. Which table and SQL each item reads is in
// ItemSpecs below; the schema is src/Schema/ObroRel.sql.
using System;
using System.Collections.Generic;

namespace HostServices
{
  public enum DataItem
  {
    ProjectData, Project, Prj, PROJECT, Categories, Wbs, WBS, tblWBS, WbsSubset, WpMeasurementsTree, WpMeasurements, UpdMeasurementWPs,
    Sheets, Sheet, diSHEET, Drawings, Drawing, DRAWINGS, U_Drawings, DrawingsFolders, DRAWING_FOLDERS,
    Measurements, tblMeasurements, MeasurementWps, MeasurementWPs, DrawingWorkPackLinks, MeasurementInstances, tblMeasurementInstances,
    MSRMNT_INSTANCE, Instances, MeasurementInstancesWPs, InstancesInWBS, MeasurementFigureAnalysis, MsrmntAnalyzeFigure,
    MeasurementParams, MeasurementFormulae, MsrmntRebarElmnts, rebarElmnts, RebarElements, ProjectsPaths, ExnMsrmntsTreesProj,
    RebarsTree, SheetMeasurementsTree, MeasurementsItem, DocSpecDefinition, AppMngmntData,
    LibShapes, ShapesInSE, StrctrlElmnt_ShapeIds, LibStrctrlElmntsData, LibRebarSizesData, LibRebarTypesData, LibParameters,
    LibMeasurements, LibUnitAliases
  }

  public enum ObjectUseMode
  {
    none = 0, None = 0, Default = 0, Data = 0, ReadOnly = 1, Shared = 2, Update = 3, ReadWrite = 3, Editable = 3, eout_editing = 3, umCheckedOut = 3,
    PrimaryUse = 4, CreateAsColaboration = 5
  }

  public enum DrawingOperationMode
  {
    NotSet = 0, None = 0, NA = 0, Predefined = 0,   // a drawing (its sheets carry the modes below)
    // a measurement sheet (made in the drawings tree as domImportSheet, opened as Measuring, calculated when Running; the WBS
    // panel opens it for a work item's measurements as domWithoutDrawing)
    Measuring = 1, Quantity = 1, DrawingMeasurements2D = 1, domMakeMeasurements = 1, CreateMeasurements = 1,
    domImportSheet = 1, Sheet = 1, Running = 1, domWithoutDrawing = 1,
    // a rebar sheet
    Rebars = 2, Reinforcement = 2, domRebars = 2, domImportRebarSheet = 2, Layout = 2,
    Schematic = 4, Vector = 6, Viewing = 7, Review = 8, CompareVersions = 9, Online = 11,
    domImportDrawing = 16, ValidForAll = 99
  }

  public enum MsrmntClassType
  {
    // a measurement of a sheet's layer (Measurement): its class told by its type, 2d or rebars, as for mctUnknown
    mctUnknown = 0, Measurement = 0,
    mctMsrmnt2d = 1, Msrmnt2d = 1, ctMeasurement2D = 1, msmMeasurement = 1, mctMeasurement = 1, Msrmnts2d = 1,
    _2D = 1, MeasurementClassOperationStructure2d = 1, OperationMeasurement = 1, mctShape2d = 1,
    mctRebars = 2, Rebar = 2, mcMsrmntStrctrlElmnt = 2,
    MsrmntClassType_CustomTypes = 4, MeasurementRev = 5
  }

  // column names of a measurement row: each name stands for the column it is written to (the names of the second
  // calculation, MSRMNTTotal..., and the other names the callers use, are those of the same columns)
  public sealed class MsrmntFields
  {
    public const string None = "", MSRMNTResultNone = "", MSRMNTGID = "MSRMNTGID", MeasurementGID = MSRMNTGID, MSRMNTType = "MSRMNTType",
      MSRMNTDescr = "MSRMNTDescr", MEASUREMENTDESCR = MSRMNTDescr, MSRMNTUnit = "MSRMNTUnit", MSRMNTDRNGGID = "MSRMNTDRNGGID",
      MSRMNTExpr = "MSRMNTExpr", MSRMNTResultExpr = MSRMNTExpr,
      MSRMNTValue = "MSRMNTValue", MSRMNTValueL = "MSRMNTValueL", MSRMNTValueR = "MSRMNTValueR", MSRMNTCount = "MSRMNTCount",
      MSRMNTLength = "MSRMNTLength", MSRMNTLengthL = "MSRMNTLengthL", MSRMNTLengthR = "MSRMNTLengthR",
      MSRMNTArea = "MSRMNTArea", MSRMNTAreaL = "MSRMNTAreaL", MSRMNTAreaR = "MSRMNTAreaR",
      MSRMNTTotalResult = MSRMNTValue, MSRMNTTotalHorResult = MSRMNTValueL, MSRMNTTotalVertResult = MSRMNTValueR, MSRMNTTotalCount = MSRMNTCount,
      MSRMNTTotalLength = MSRMNTLength, MSRMNTTotalHorLength = MSRMNTLengthL, MSRMNTTotalVertLength = MSRMNTLengthR,
      MSRMNTTotalArea = MSRMNTArea, MSRMNTTotalHorArea = MSRMNTAreaL, MSRMNTTotalVertArea = MSRMNTAreaR,
      MSRMNTLineWidth = "MSRMNTLineWidth", MSRMNTLinePosition = "MSRMNTLinePosition", MSRMNTLineMode = "MSRMNTLineMode",
      MSRMNTAnalysisInTriangles = "MSRMNTAnalysisInTriangles";

    readonly string m_Column;
    MsrmntFields(string column) { m_Column = column; }
    public static implicit operator MsrmntFields(string column) { return new MsrmntFields(column); }
    public static implicit operator string(MsrmntFields field) { return field.m_Column; }
    public override string ToString() { return m_Column; }
  }

  // column names of a measurement instance row, in the same way (MITotal..., Count, InstanceValue, ... are the columns they fill)
  public sealed class MsrmntInstncFields
  {
    public const string None = "", MIResultNone = "", MIId = "MIId", ID = MIId, MIInstanceId = MIId, InstanceId = MIId, MsrmntInstncId = MIId,
      MIMeasurementGID = "MIMeasurementGID", MIDescr = "MIDescr", MIJobType = "MIJobType", MIData = "MIData", MIParams = "MIParams",
      MISign = "MISign", MICount = "MICount", MIValue = "MIValue", MIValueL = "MIValueL", MIValueR = "MIValueR",
      MILength = "MILength", MILengthL = "MILengthL", MILengthR = "MILengthR", MIArea = "MIArea", MIAreaL = "MIAreaL", MIAreaR = "MIAreaR",
      MIExpr = "MIExpr", MILExpr = "MILExpr", MIRExpr = "MIRExpr", MILengthExpr = "MILengthExpr", MILengthLExpr = "MILengthLExpr",
      MILengthRExpr = "MILengthRExpr", MIAreaExpr = "MIAreaExpr", MIAreaLExpr = "MIAreaLExpr", MIAreaRExpr = "MIAreaRExpr",
      MIResultExpr = MIExpr, MIResultHorExpr = MILExpr, MIResultVertExpr = MIRExpr,
      MILengthResultExpr = MILengthExpr, MILengthHorResultExpr = MILengthLExpr, MILengthVertResultExpr = MILengthRExpr,
      MIAreaResultExpr = MIAreaExpr, MIAreaHorResultExpr = MIAreaLExpr, MIAreaVertResultExpr = MIAreaRExpr,
      MITotalResult = MIValue, MITotalHorResult = MIValueL, MITotalVertResult = MIValueR, MITotalCount = MICount,
      MITotalLength = MILength, MITotalHorLength = MILengthL, MITotalVertLength = MILengthR,
      MITotalArea = MIArea, MITotalHorArea = MIAreaL, MITotalVertArea = MIAreaR,
      Count = MICount, Length = MILength, LengthLeft = MILengthL, LengthRight = MILengthR, Area = MIArea, AreaLeft = MIAreaL,
      AreaRight = MIAreaR, InstanceValue = MIValue, InstanceLeftValue = MIValueL, InstanceRightValue = MIValueR;

    readonly string m_Column;
    MsrmntInstncFields(string column) { m_Column = column; }
    public static implicit operator MsrmntInstncFields(string column) { return new MsrmntInstncFields(column); }
    public static implicit operator string(MsrmntInstncFields field) { return field.m_Column; }
    public override string ToString() { return m_Column; }
  }

  // column names of a measurement - work item row, and of an instance - work item row
  public enum MsrmntWPFields { WPGID, MSRMNTGID, WPDescr, WPUnit, Value, Func }
  public enum MsrmntInstncWPFields { InstanceId, Value, Func, Params }

  public class MeasurementsLoadParams
  {
    public Guid MsrmntId { get; set; }
    public Guid RootMsrmntId { get; set; }
    public Guid WPId { get; set; }
    public int MsrmntsGroupId { get; set; }
    public int[] MsrmntType { get; set; }
    public string FieldsToLoad { get; set; }
    public bool LoadEmpty { get; set; }
  }

  public class DrawingsLoadParams
  {
    public Guid ProjGID { get; set; }
    public Guid DrngId { get; set; }
    public bool SelectAllFields { get; set; }
    public bool SkipTreeEx { get; set; }
    public bool LoadEmpty { get; set; }
    public string FieldsToLoad { get; set; }
    public int[] OperationMode { get; set; }
  }

  public class DrawingsSaveParams
  {
    public string ExcludeFields { get; set; }
  }

  public class RebarElmntsLoadParams
  {
    public Guid SheetId { get; set; }
    public Guid RootMsrmntId { get; set; }
    public bool LoadEmpty { get; set; }
  }

  public class WBSLoadParams
  {
    public Guid WPId { get; set; }
  }

  public class TreesLoadParams
  {
    public Guid ParentId { get; set; }
  }

  public class ShapesInStrctrlElmntsLoadParams
  {
    public Guid SEId { get; set; }
  }

  public class MsrmntParamsFormulaeLoadParams
  {
    public Guid MsrmntId { get; set; }
    public bool LoadChildren { get; set; }
  }

  public class CustomMsrmntsParams
  {
    public bool VisibleOnly { get; set; }
  }

  // the work items whose measured values are asked for (LoadWBSMsrmntValues, GetWorkItemsFilter)
  public class WBSItems
  {
    public List<Guid> WorkItems { get; } = new List<Guid>();
  }

  // the columns of an item's table, as DataItem.X.TableDefinition().Column
  public class CategoriesTableDefinition
  {
    public string MCGID { get { return "MCGID"; } }
    public string MCDescr { get { return "MCDescr"; } }
    public string MCProjGID { get { return "MCProjGID"; } }
  }

  public static class DataItemExtensions
  {
    public static CategoriesTableDefinition TableDefinition(this DataItem item)
    {
      if (item != DataItem.Categories)
        throw new NotSupportedException("No table definition for " + item);
      return new CategoriesTableDefinition();
    }
  }

  // how a data item is read and written: Table is saved to (null: read only) with the key columns Keys; Select reads it,
  // "{W}" standing for the conditions LoadData adds; Tree items carry the tree columns of alcPMTrees (ObjGID = first key)
  class ItemSpec
  {
    public string Names, Table, Keys, Select, ProjCol, ParamCol;
    public bool Tree;

    public static ItemSpec Of(DataItem item)
    {
      string name = item.ToString();
      if ((int)item == MeasurementDetailsForWP)
        name = "MeasurementDetailsForWP";
      foreach (ItemSpec s in All)
        if (Array.IndexOf(s.Names.Split(','), name) >= 0)
          return s;
      throw new NotSupportedException("The data layer does not serve " + name);
    }

    public static ItemSpec OfTable(string tableName)
    {
      foreach (ItemSpec s in All)
        if (Array.IndexOf(s.Names.Split(','), tableName) >= 0 || string.Equals(s.Table, tableName, StringComparison.OrdinalIgnoreCase))
          return s;
      return null;
    }

    // the value the program gives its own exnDataItem.MeasurementDetailsForWP, cast to DataItem
    public const int MeasurementDetailsForWP = 1000;

    const string TreeCols = ", o.ObjGID, o.ObjParentGID, o.ObjPos, o.ObjType, o.ObjTreeRootGID, o.ObjTreeModificationCntr";

    public string SelectSql
    {
      get
      {
        if (Select != null)
          return Select;
        string key = Keys.Split(',')[0];
        return Tree ? "SELECT t.*" + TreeCols + " FROM " + Table + " t LEFT JOIN alcPMTrees o ON o.ObjGID = t." + key + " WHERE 1=1{W}"
          : "SELECT t.* FROM " + Table + " t WHERE 1=1{W}";
      }
    }

    public static readonly ItemSpec[] All =
    {
      new ItemSpec { Names = "ProjectData,Prj,PROJECT", Table = "alcPMProjects", Keys = "ProjGID", ProjCol = "ProjGID" },
      new ItemSpec { Names = "Categories,Project", Table = "alcPMCategories", Keys = "MCGID", ProjCol = "MCProjGID" },
      new ItemSpec { Names = "Wbs,WBS,tblWBS,WbsSubset", Table = "alcPMWBS", Keys = "WPGID", ProjCol = "WPProjGID", ParamCol = "WPGID", Tree = true },
      // the rebars tree loads the folders as Drawing and the drawings and sheets as Sheet
      new ItemSpec { Names = "Drawings,DRAWINGS,U_Drawings,Sheet", Table = "alcPMDrawings", Keys = "DRNGGID", ProjCol = "DRNGProjGID", ParamCol = "DRNGGID", Tree = true },
      new ItemSpec { Names = "DrawingsFolders,DRAWING_FOLDERS,Drawing", Table = "alcPMDrawingFolders", Keys = "FldrId", ProjCol = "FldrProjId", Tree = true },
      new ItemSpec { Names = "Sheets,diSHEET", Keys = "SheetGID", ProjCol = "t.DRNGProjGID", ParamCol = "t.DRNGDrawingGID",
        Select = "SELECT t.DRNGGID AS SheetGID, t.DRNGGID AS SheetId, t.DRNGTitle AS SheetTitle, t.DRNGDrawingGID AS DrawingGID, t.DRNGOperationMode, t.DRNGType" +
          ", (SELECT d.DRNGTitle FROM alcPMDrawings d WHERE d.DRNGGID = t.DRNGDrawingGID) AS DRNGTitle" + TreeCols +
          " FROM alcPMDrawings t LEFT JOIN alcPMTrees o ON o.ObjGID = t.DRNGGID WHERE t.DRNGDrawingGID <> '" + Guid.Empty + "'{W}" },
      new ItemSpec { Names = "Measurements,tblMeasurements", Table = "alcPMMeasurements", Keys = "MSRMNTGID", ProjCol = "MSRMNTProjGID", ParamCol = "MSRMNTGID", Tree = true },
      new ItemSpec { Names = "MeasurementWps,MeasurementWPs,DrawingWorkPackLinks", Table = "alcPMMeasurementWPs", Keys = "MSRMNTGID,WPGID", ProjCol = "t.ProjGID", ParamCol = "t.MSRMNTGID",
        Select = "SELECT t.*, m.MSRMNTOwnerGID, m.MSRMNTDRNGGID, w.WPDescr, w.WPUnit FROM alcPMMeasurementWPs t LEFT JOIN alcPMMeasurements m ON m.MSRMNTGID = t.MSRMNTGID" +
          " LEFT JOIN alcPMWBS w ON w.WPGID = t.WPGID WHERE 1=1{W}" },
      new ItemSpec { Names = "MeasurementInstances,tblMeasurementInstances,MSRMNT_INSTANCE,Instances", Table = "alcPMMeasurementInstances", Keys = "MIMeasurementGID,MIId", ProjCol = "MIProjGID", ParamCol = "MIMeasurementGID" },
      new ItemSpec { Names = "MeasurementInstancesWPs,InstancesInWBS", Table = "alcPMMeasurementInstancesWPs", Keys = "MSRMNTGID,InstanceId,WPGID", ProjCol = "ProjGID", ParamCol = "MSRMNTGID" },
      new ItemSpec { Names = "MeasurementFigureAnalysis,MsrmntAnalyzeFigure", Table = "alcPMMeasurementFigureAnalysis", Keys = "MFAMeasurementGID,MFAInstanceId,MFAFigureId", ProjCol = "MFAProjGID", ParamCol = "MFAMeasurementGID" },
      new ItemSpec { Names = "MeasurementParams", Table = "alcPMMeasurementParams", Keys = "MPId,MPCode", ProjCol = "MPProjGID", ParamCol = "MPMsrmntGID" },
      new ItemSpec { Names = "MeasurementFormulae", Table = "alcPMMeasurementFormulae", Keys = "MFId,MFCode", ProjCol = "MFProjGID", ParamCol = "MFMsrmntGID" },
      new ItemSpec { Names = "MsrmntRebarElmnts,rebarElmnts,RebarElements", Table = "alcPMRebarElmnts", Keys = "MREId", ProjCol = "MREProjId", ParamCol = "MREMsrmntId", Tree = true },
      new ItemSpec { Names = "ProjectsPaths,ExnMsrmntsTreesProj", Table = "alcPMTrees", Keys = "ObjGID", ProjCol = "t.ObjTreeRootGID", ParamCol = "t.ObjParentGID",
        Select = "SELECT t.*, m.MSRMNTType FROM alcPMTrees t LEFT JOIN alcPMMeasurements m ON m.MSRMNTGID = t.ObjGID WHERE 1=1{W}" },
      new ItemSpec { Names = "WpMeasurementsTree", ProjCol = "WPProjGID", Keys = "ObjGID",
        Select = "SELECT * FROM (" + WPMsrmntRows + " UNION ALL SELECT w.WPGID, w.WPProjGID, w.WPId, w.WPCode, w.WPDescr, w.WPUnit, w.WPUIText, w.WPPrice," +
          " (SELECT SUM(x.Value) FROM alcPMMeasurementWPs x WHERE x.WPGID = w.WPGID), NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL" + TreeCols + " FROM alcPMWBS w LEFT JOIN alcPMTrees o ON o.ObjGID = w.WPGID" + WPMsrmntTypes + ") WHERE 1=1{W}" },
      new ItemSpec { Names = "UpdMeasurementWPs", ProjCol = "WPProjGID", ParamCol = "MSRMNTGID", Keys = "ObjGID", Select = "SELECT * FROM (" + WPMsrmntRows + WPMsrmntTypes + ") WHERE 1=1{W}" },
      new ItemSpec { Names = "WpMeasurements", ProjCol = "MREProjId", Keys = "MREWBSId",
        Select = "SELECT MREWBSId, SUM(MREWeight) AS Qnt FROM alcPMRebarElmnts WHERE MREWBSId IS NOT NULL{W} GROUP BY MREWBSId" },
      new ItemSpec { Names = "MeasurementsItem", Keys = "MIId", ProjCol = "i.MIProjGID",
        Select = "SELECT i.MIId, i.MIJobType, i.MIMeasurementGID, i.MIProjGID, m.MSRMNTGID, m.MSRMNTType FROM alcPMMeasurementInstances i" +
          " JOIN alcPMMeasurements m ON m.MSRMNTGID = i.MIMeasurementGID WHERE 1=1{W}" },
      new ItemSpec { Names = "MeasurementDetailsForWP", Keys = "MSRMNTGID", ParamCol = "l.WPGID",
        Select = "SELECT m.*, l.WPGID, l.Func, l.Value, l.Comments FROM alcPMMeasurementWPs l JOIN alcPMMeasurements m ON m.MSRMNTGID = l.MSRMNTGID WHERE 1=1{W}" },
      new ItemSpec { Names = "DocSpecDefinition", Table = "alcLIBDocSpecs", Keys = "DSId", ProjCol = "DSCode", ParamCol = "DSId" },
      new ItemSpec { Names = "LibShapes", Table = "alcLIBShapes", Keys = "ShpId", ParamCol = "ShpId" },
      new ItemSpec { Names = "ShapesInSE,StrctrlElmnt_ShapeIds", Table = "alcLIBShapesInStrctrlElmnts", Keys = "SEId,ShpId", ParamCol = "SEId" },
      new ItemSpec { Names = "LibStrctrlElmntsData", Table = "alcLIBStrctrlElmnts", Keys = "SEId", ParamCol = "SEId" },
      new ItemSpec { Names = "LibRebarSizesData", Table = "alcLIBRebarSizes", Keys = "RSCode" },
      new ItemSpec { Names = "LibRebarTypesData", Table = "alcLIBRebarTypes", Keys = "RTId" },
      new ItemSpec { Names = "LibParameters", Table = "alcLIBMeasurementParams", Keys = "MPNo" },
      new ItemSpec { Names = "LibMeasurements", Table = "alcLIBMeasurements", Keys = "MSRMNTGID", ParamCol = "MSRMNTGID" },
      new ItemSpec { Names = "LibUnitAliases", Table = "alcLIBUnitAliases", Keys = "Unit" },
      new ItemSpec { Names = "alcLIBShapeParams", Table = "alcLIBShapeParams", Keys = "SPId", ParamCol = "SPShpId" },
      new ItemSpec { Names = "alcLIBShapeFormulae", Table = "alcLIBShapeFormulae", Keys = "SFId", ParamCol = "SFShpId" },
      new ItemSpec { Names = "alcLIBShapesInStrctrlElmnts", Table = "alcLIBShapesInStrctrlElmnts", Keys = "SEId,ShpId", ParamCol = "ShpId" },
      new ItemSpec { Names = "alcLIBDocSpecs", Table = "alcLIBDocSpecs", Keys = "DSId" },
      new ItemSpec { Names = "alcAMUsers", Table = "alcAMUsers", Keys = "UserGID" },
    };

    // the measurement rows of the work items tree, under the work item they are linked to; a measurement is their key
    // (WPGID, ObjGID), since it is linked to one work item unless the licence allows more. First in the union, so that the
    // columns take their types from these.
    static string WPMsrmntRows { get { return WPMsrmnts(false); } }
    // the columns of a subquery take their types from its last SELECT: one of the measurement rows that yields none, so that
    // the tree has the same column types with or without measurements (the rows of a saved measurement merge into it)
    static string WPMsrmntTypes { get { return " UNION ALL " + WPMsrmnts(true); } }

    static string WPMsrmnts(bool typesOnly)
    {
      return "SELECT m.MSRMNTGID AS WPGID, w.WPProjGID, w.WPId, w.WPCode, m.MSRMNTDescr AS WPDescr, w.WPUnit, w.WPUIText, w.WPPrice, l.Value AS Qnt," +
        " m.MSRMNTGID, m.MSRMNTDescr, m.MSRMNTLabel, m.MSRMNTColor, m.MSRMNTType, m.MSRMNTUnit, m.MSRMNTDRNGGID AS SheetGID, NULL AS MREId," +
        " m.MSRMNTMCGID, " + (typesOnly ? "m.MSRMNTType" : "0") + " AS MeasurementVisible, NULL AS WIType, m.MSRMNTGID AS ObjGID, l.WPGID AS ObjParentGID, o.ObjPos, " +
        (typesOnly ? "o.ObjType" : "'EXMM'") + " AS ObjType, w.WPProjGID AS ObjTreeRootGID, o.ObjTreeModificationCntr" +
        " FROM alcPMMeasurementWPs l JOIN alcPMMeasurements m ON m.MSRMNTGID = l.MSRMNTGID JOIN alcPMWBS w ON w.WPGID = l.WPGID LEFT JOIN alcPMTrees o ON o.ObjGID = m.MSRMNTGID" +
        (typesOnly ? " WHERE 0" : "");
    }
  }
}
