// Stands in for LibData of the maker's HostServices library: the library data (unit aliases, library measurements,
// parameters, rebars, shapes, table specs) of a datastore, read once and kept until ClearLib or until a library
// notification says the library was changed (then read again, and RsrcChanged tells those who built on it).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ILVSLib.Datastores;
using HostServices.Notifications;

namespace HostServices
{
  public class LibData : INotificationClient
  {
    // the column of a library measurement's parameters that says whether the value is picked on the drawing
    public const string GetValueInDrawing = "GetValueInDrawing";
    // the code of the shape formula that gives the rebar length
    public const string ShapeFormulaLenCode = "LEN";
    // DSCode of the measurement table specs in alcLIBDocSpecs (DocSpecDefinition)
    public const string Msrmnts2dTableSpec = "Msrmnts2dTableSpec";
    const string RebarsTableSpec = "RebarsTableSpec";

    static readonly Dictionary<string, LibData> s_Libs = new Dictionary<string, LibData>(StringComparer.OrdinalIgnoreCase);

    public static LibData GetLib(DatastoreSpec dsSpec)
    {
      var lib = new LibData(dsSpec);
      string key = Datastore.FileOf(lib.LibDatastore.conString);
      LibData ret;
      if (!s_Libs.TryGetValue(key, out ret))
      {
        s_Libs.Add(key, ret = lib);
        NotificationsManager.AddNotificationClient(ret);
      }
      return ret;
    }

    public static void ClearLib()
    {
      foreach (LibData lib in s_Libs.Values)
        NotificationsManager.RemoveNotificationClient(lib);
      s_Libs.Clear();
    }

    // the library was changed (its tables saved, an object of it added or deleted): read anew
    public bool HandleNotification(INotificationMessage message)
    {
      LibraryNotificationMessage msg = message as LibraryNotificationMessage;
      if (msg != null && msg.Code != LibraryNotificationCode.RsrcChanged)
      {
        m_Tables.Clear();
        NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.RsrcChanged, null));
      }
      return true;
    }

    readonly Dictionary<string, DataTable> m_Tables = new Dictionary<string, DataTable>();

    LibData(DatastoreSpec dsSpec)
    {
      LibDatastore = Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(dsSpec ?? new DatastoreSpec()), ConnectionType.ctServer);
    }

    public Datastore LibDatastore { get; }

    DataTable Tbl(string name, string sql)
    {
      DataTable dt;
      if (!m_Tables.TryGetValue(name, out dt))
        m_Tables.Add(name, dt = LibDatastore.CreateAndLoadDatatable(name, sql));
      return dt;
    }

    public DataTable UnitAliases { get { return Tbl("alcLIBUnitAliases", "SELECT * FROM alcLIBUnitAliases"); } }
    public object BaseToDisplayUnit { get { return Tbl("alcLIBBaseToDisplayUnits", "SELECT * FROM alcLIBBaseToDisplayUnits"); } }
    public DataTable Measurements { get { return Tbl("alcLIBMeasurements", "SELECT * FROM alcLIBMeasurements"); } }
    public DataTable MeasurementsParams { get { return Tbl("alcLIBMeasurementParams", "SELECT * FROM alcLIBMeasurementParams ORDER BY MPNo"); } }
    public DataTable RebarSizes { get { return Tbl("alcLIBRebarSizes", "SELECT * FROM alcLIBRebarSizes ORDER BY RSCode"); } }
    public DataTable RebarTypes { get { return Tbl("alcLIBRebarTypes", "SELECT * FROM alcLIBRebarTypes ORDER BY RTDescr"); } }
    public DataTable StrctrlElmnts { get { return Tbl("alcLIBStrctrlElmnts", "SELECT * FROM alcLIBStrctrlElmnts ORDER BY SEDescr"); } }
    public DataTable Shapes { get { return Tbl("alcLIBShapes", "SELECT * FROM alcLIBShapes ORDER BY ShpCode"); } }

    public DataTable Msrmnt2dTablesSpecs
    {
      get { return Tbl(Msrmnts2dTableSpec, "SELECT * FROM alcLIBDocSpecs WHERE DSCode = '" + Msrmnts2dTableSpec + "'"); }
    }

    public DataTable RebarTablesSpecs
    {
      get { return Tbl(RebarsTableSpec, "SELECT * FROM alcLIBDocSpecs WHERE DSCode = '" + RebarsTableSpec + "'"); }
    }

    // the parameters ("MSRMNTParams": Code, Descr, Value, GetValueInDrawing) or functions ("MSRMNTFuncs": Descr, Func) of a
    // library measurement, kept as XML in its row; data, when given, is that XML
    public DataTable CustomMeasurementTable(object customMsrmntGID, string getWhat, string data)
    {
      var ret = new DataTable(getWhat);
      if (getWhat == "MSRMNTParams")
      {
        ret.Columns.Add("Code", typeof(string));
        ret.Columns.Add("Descr", typeof(string));
        ret.Columns.Add("Value", typeof(double));
        ret.Columns.Add(GetValueInDrawing, typeof(int));
      }
      else
      {
        ret.Columns.Add("Descr", typeof(string));
        ret.Columns.Add("Func", typeof(string));
      }
      if (string.IsNullOrEmpty(data))
      {
        DataRow[] rows = Measurements.Select(string.Format("MSRMNTGID = '{0}'", customMsrmntGID));
        data = rows.Length == 1 ? rows[0][getWhat].ToString() : "";
      }
      if (data != "")
        using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(data)))
          ret.ReadXml(ms);
      return ret;
    }

    // the parameters a formula of a measurement of this type may use, one a line
    public string GetParamsHelp(int msrmntType, object customMsrmntGID)
    {
      var sb = new StringBuilder();
      foreach (DataRow r in MeasurementsParams.Rows)
        sb.AppendLine(string.Format("P{0} = {1}", r["MPNo"], r["MPValue"]));
      if (customMsrmntGID != null && customMsrmntGID.ToString() != Guid.Empty.ToString() && customMsrmntGID.ToString() != "")
        foreach (DataRow r in CustomMeasurementTable(customMsrmntGID, "MSRMNTParams", "").Rows)
          sb.AppendLine(string.Format("{0} = {1}", r["Code"], r["Descr"]));
      return sb.ToString();
    }

    // the shapes asked for (all when the list is empty) with their parameters, formulae and structural elements
    public DataSet LoadShapes(List<Guid> shapes)
    {
      var ds = new DataSet();
      string ids = string.Join(",", shapes.Select(g => "'" + g + "'"));
      string where = shapes.Count == 0 ? "" : " WHERE {0} IN (" + ids + ")";
      ds.Tables.Add(LibDatastore.CreateAndLoadDatatable("alcLIBShapes", "SELECT * FROM alcLIBShapes" + string.Format(where, "ShpId")));
      ds.Tables.Add(LibDatastore.CreateAndLoadDatatable("alcLIBShapeParams", "SELECT * FROM alcLIBShapeParams" + string.Format(where, "SPShpId")));
      ds.Tables.Add(LibDatastore.CreateAndLoadDatatable("alcLIBShapeFormulae", "SELECT * FROM alcLIBShapeFormulae" + string.Format(where, "SFShpId")));
      ds.Tables.Add(LibDatastore.CreateAndLoadDatatable("alcLIBShapesInStrctrlElmnts", "SELECT * FROM alcLIBShapesInStrctrlElmnts" + string.Format(where, "ShpId")));
      return ds;
    }

    public void SaveData(DataSet ds)
    {
      LibDatastore.RunInTransaction((con, txn) =>
      {
        // children before parents when deleting, parents before children when adding
        foreach (DataTable dt in ds.Tables.Cast<DataTable>().Reverse())
          Loader.Save(con, txn, dt.GetChanges(DataRowState.Deleted) ?? new DataTable(dt.TableName), null);
        foreach (DataTable dt in ds.Tables)
          Loader.Save(con, txn, dt.GetChanges(DataRowState.Added | DataRowState.Modified) ?? new DataTable(dt.TableName), null);
      });
      ds.AcceptChanges();
      m_Tables.Clear();
    }
  }
}
