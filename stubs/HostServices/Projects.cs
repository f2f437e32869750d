// Stands in for the project data service of the maker's HostServices library (ProjectsService) and for the way it
// reads and writes data items (Loader): SQL over the SQLite datastore, tree columns kept in alcPMTrees.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ILVSLib.Datastores;
using Mono.Data.Sqlite;

namespace HostServices
{
  static class Loader
  {
    static readonly string[] TreeColumns = { "ObjGID", "ObjParentGID", "ObjPos", "ObjType", "ObjTreeRootGID", "ObjTreeModificationCntr" };

    static string Col(ItemSpec s, string c)
    {
      return s.Select == null && c.IndexOf('.') < 0 ? "t." + c : c;
    }

    static Guid? AsGuid(object o)
    {
      if (o is Guid)
        return (Guid)o;
      Guid g;
      return o is string && Guid.TryParse((string)o, out g) ? g : null;
    }

    // the tables that one item gives: one, named after the item, or for a library item the tables of its records
    public static List<DataTable> Load(Datastore ds, DataItem item, string key, object prm)
    {
      var ret = new List<DataTable>();
      ItemSpec s = ItemSpec.Of(item);
      string name = (int)item == ItemSpec.MeasurementDetailsForWP ? "MeasurementDetailsForWP" : item.ToString().StartsWith("Lib") ? s.Table : item.ToString();
      if (item == DataItem.LibShapes)
      {
        ret.Add(Load(ds, s, "alcLIBShapes", null, prm));
        foreach (string t in new[] { "alcLIBShapeParams", "alcLIBShapeFormulae", "alcLIBShapesInStrctrlElmnts" })
          ret.Add(Load(ds, ItemSpec.OfTable(t), t, null, prm));
        return ret;
      }
      ret.Add(Load(ds, s, name, key, prm));
      return ret;
    }

    public static DataTable Load(Datastore ds, ItemSpec s, string name, string key, object prm)
    {
      var args = new List<object>();
      var w = new System.Text.StringBuilder();
      Func<object, string> arg = v => { args.Add(v is Guid ? v.ToString() : v); return "@p" + (args.Count - 1); };
      string fields = null;
      bool allFields = true;
      if (key != null && s.ProjCol != null)
        w.Append(" AND " + Col(s, s.ProjCol) + " = " + arg(key));
      Guid? g = AsGuid(prm);
      if (g != null && s.ParamCol != null)
        w.Append(" AND " + Col(s, s.ParamCol) + " = " + arg(g.Value));
      // a filter text "WPGID=…;MSRMNTGID=…" (empty ids filter nothing): the rows of the measurement, of the work item's measurements
      if (prm is string && s.ParamCol != null)
        foreach (string token in ((string)prm).Split(';'))
        {
          Guid? v = AsGuid(token.Substring(token.IndexOf('=') + 1));
          if (v == null || v == Guid.Empty) continue;
          if (token.StartsWith("MSRMNTGID=")) w.Append(" AND " + Col(s, s.ParamCol) + " = " + arg(v.Value));
          else if (token.StartsWith("WPGID=")) w.Append(" AND " + Col(s, s.ParamCol) + " IN (SELECT MSRMNTGID FROM alcPMMeasurementWPs WHERE WPGID = " + arg(v.Value) + ")");
        }
      var mp = prm as MeasurementsLoadParams;
      if (mp != null)
      {
        if (mp.MsrmntId != Guid.Empty) w.Append(" AND t.MSRMNTGID = " + arg(mp.MsrmntId));
        if (mp.RootMsrmntId != Guid.Empty) w.Append(string.Format(" AND (t.MSRMNTGID = {0} OR o.ObjParentGID = {0})", arg(mp.RootMsrmntId)));
        if (mp.WPId != Guid.Empty) w.Append(" AND t.MSRMNTGID IN (SELECT MSRMNTGID FROM alcPMMeasurementWPs WHERE WPGID = " + arg(mp.WPId) + ")");
        if (mp.MsrmntsGroupId != 0) w.Append(" AND t.MSRMNTGID IN (SELECT GIItemGID FROM alcPMGroupItems WHERE GIGroupId = " + arg(mp.MsrmntsGroupId) + ")");
        if (mp.MsrmntType != null) w.Append(" AND t.MSRMNTType IN (" + string.Join(",", mp.MsrmntType.Select(i => i.ToString())) + ")");
        if (mp.LoadEmpty) w.Append(" AND 1 = 0");
        fields = mp.FieldsToLoad;
      }
      var dp = prm as DrawingsLoadParams;
      if (dp != null)
      {
        if (key == null && dp.ProjGID != Guid.Empty) w.Append(" AND t.DRNGProjGID = " + arg(dp.ProjGID));
        if (dp.DrngId != Guid.Empty) w.Append(" AND t.DRNGGID = " + arg(dp.DrngId));
        if (dp.OperationMode != null) w.Append(" AND t.DRNGOperationMode IN (" + string.Join(",", dp.OperationMode.Select(i => i.ToString())) + ")");
        if (dp.LoadEmpty) w.Append(" AND 1 = 0");
        fields = dp.FieldsToLoad;
        allFields = dp.SelectAllFields;
      }
      else if (s.Table == "alcPMDrawings")
        allFields = false;
      var rp = prm as RebarElmntsLoadParams;
      if (rp != null)
      {
        if (rp.SheetId != Guid.Empty) w.Append(" AND t.MREMsrmntId IN (SELECT MSRMNTGID FROM alcPMMeasurements WHERE MSRMNTDRNGGID = " + arg(rp.SheetId) + ")");
        if (rp.RootMsrmntId != Guid.Empty) w.Append(string.Format(" AND (t.MREMsrmntId = {0} OR t.MREMsrmntId IN (SELECT ObjGID FROM alcPMTrees WHERE ObjParentGID = {0}))", arg(rp.RootMsrmntId)));
        if (rp.LoadEmpty) w.Append(" AND 1 = 0");
      }
      var wp = prm as WBSLoadParams;
      if (wp != null && wp.WPId != Guid.Empty) w.Append(" AND t.WPGID = " + arg(wp.WPId));
      var tp = prm as TreesLoadParams;
      if (tp != null) w.Append(" AND t.ObjParentGID = " + arg(tp.ParentId));
      var sp = prm as ShapesInStrctrlElmntsLoadParams;
      if (sp != null) w.Append(" AND t.SEId = " + arg(sp.SEId));
      var dsp = prm as DocSpecsParams;
      if (dsp != null) w.Append(dsp.LoadEmpty ? " AND 1 = 0" : " AND t.DSId = " + arg(dsp.Id));
      var cp = prm as CustomMsrmntsParams;
      if (cp != null && cp.VisibleOnly) w.Append(" AND COALESCE(t.MSRMNTVisible, 1) = 1");
      var fp = prm as MsrmntParamsFormulaeLoadParams;
      if (fp != null)
        w.Append(string.Format(fp.LoadChildren ? " AND ({0} = {1} OR {0} IN (SELECT ObjGID FROM alcPMTrees WHERE ObjParentGID = {1}))" : " AND {0} = {1}",
          Col(s, s.ParamCol), arg(fp.MsrmntId)));
      string sql = s.SelectSql.Replace("{W}", w.ToString());
      DataTable dt = null;
      ds.Run((con, txn) =>
      {
        if ((fields != null || !allFields) && s.Table != null)
        {
          var cols = fields != null ? fields.Split(',').Select(f => f.Trim()).Union(s.Keys.Split(',')).ToList()
            : Datastore.TableColumns(con, txn, s.Table).Where(c => !c.Equals("DRNGDoc", StringComparison.OrdinalIgnoreCase)).ToList();
          string list = string.Join(", ", cols.Select(c => "t." + c));
          sql = sql.Replace("SELECT t.*", "SELECT " + list);
        }
        dt = Datastore.Query(con, txn, name, sql, args.ToArray());
      });
      return dt;
    }

    // writes the changes of one loaded table back: the entity table, and alcPMTrees for the tree columns
    public static void Save(SqliteConnection con, SqliteTransaction txn, DataTable dt, string[] exclude)
    {
      if (dt.GetChanges() == null)
        return;
      ItemSpec s = ItemSpec.OfTable(dt.TableName);
      if (s == null || s.Table == null)
        return;
      string[] keys = s.Keys.Split(',');
      if (s.Tree && dt.Columns.Contains("ObjGID"))
      {
        foreach (DataRow r in dt.Rows)
          if (r.RowState == DataRowState.Added && r["ObjGID"] == DBNull.Value)
            r["ObjGID"] = r[keys[0]];
        Datastore.WriteRows(con, txn, dt, "alcPMTrees", new[] { "ObjGID" }, TreeColumns, null);
      }
      Datastore.WriteRows(con, txn, dt, s.Table, keys, null, s.Tree ? exclude == null ? TreeColumns : exclude.Concat(TreeColumns).ToArray() : exclude);
    }
  }

  public class ProjectsService : Service
  {
    public ProjectsService(DatastoreSpec dsSpec) : base(dsSpec) { }

    Guid m_ProjGID = Guid.Empty;
    int m_ProjType = 0;

    // the two letters that begin the ObjType of the work items tree rows ("02" group, "03" work item, "MM" measurement)
    public string Module { get { return "EX"; } }
    public Guid MSRMNTOwnerGID { get { return Guid.Empty; } }
    public int ProjType { get { return m_ProjType; } }
    public object WBSRootGID { get { return m_ProjGID; } }

    // the project's type read back from its row (0 while the project has none)
    public void SetProjGID(Guid projGID)
    {
      m_ProjGID = projGID;
      object t = null;
      Datastore.Run((con, txn) => t = Datastore.Command(con, txn, "SELECT ProjType FROM alcPMProjects WHERE ProjGID = @p0", projGID).ExecuteScalar());
      m_ProjType = t == null || t == DBNull.Value ? 0 : Convert.ToInt32(t);
    }

    public void SetProjType(int projType)
    {
      m_ProjType = projType;
      Datastore.Run((con, txn) => Datastore.Exec(con, txn, "UPDATE alcPMProjects SET ProjType = @p1 WHERE ProjGID = @p0", m_ProjGID, projType));
    }

    public bool ConnectionIsValid()
    {
      string file = Datastore.FileOf(Datastore.conString);
      if (!string.IsNullOrEmpty(dsSpec.DBName) && !File.Exists(file))
      {
        MessageBox.Show("The database " + dsSpec.DBName + " does not exist");
        return false;
      }
      return true;
    }

    public void InitializeProjectsDatabase(Datastore datastore)
    {
      datastore.Run((con, txn) => Datastore.Exec(con, txn, "UPDATE alcDBStatus SET DBApp = @p0", (int)dsSpec.AppMode));
    }

    DataTable Projects()
    {
      return Datastore.CreateAndLoadDatatable("Projects", "SELECT ProjGID, ProjCode, ProjTitle FROM alcPMProjects ORDER BY ProjCode");
    }

    // the project of the datastore: the one asked for, or the only one there is
    public Guid InitProject(Guid operationId, Guid projId)
    {
      DataTable dt = Projects();
      if (projId == Guid.Empty && dt.Rows.Count == 1)
        projId = (Guid)dt.Rows[0]["ProjGID"];
      if (projId == Guid.Empty || dt.Select("ProjGID = '" + projId + "'").Length == 0)
        throw new InvalidOperationException("Project not found in " + Datastore.FileOf(Datastore.conString));
      SetProjGID(projId);
      return projId;
    }

    // in the modes that keep a project a file (as NewProjectAction does) the project file is asked for (taken once its project opened), else one of the projects of the database
    public Guid SelectProject(Guid operationId)
    {
      if (dsSpec.AppMode == ApplicationMode.KDA || dsSpec.AppMode == ApplicationMode.AMP || dsSpec.AppMode == ApplicationMode.ACE)
      {
        using (var dlg = new OpenFileDialog { Filter = "SDF files (*.SDF)|*.SDF|MDB files (*.MDB)|*.MDB|All files (*.*)|*.*" })
        {
          if (dlg.ShowDialog() != DialogResult.OK)
            return Guid.Empty;
          Guid projId = new ProjectsService(new DatastoreSpec { AppMode = dsSpec.AppMode, Filename = dlg.FileName }).InitProject(operationId, Guid.Empty);
          dsSpec.Filename = dlg.FileName;
          return projId;
        }
      }
      DataTable dt = Projects();
      using (var f = new Form { Text = "Projects", Width = 420, Height = 360, StartPosition = FormStartPosition.CenterParent })
      {
        var lb = new ListBox { Dock = DockStyle.Fill };
        foreach (DataRow r in dt.Rows)
          lb.Items.Add(r["ProjCode"] + " - " + r["ProjTitle"]);
        var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
        var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
        f.Controls.Add(lb);
        f.Controls.Add(ok);
        f.Controls.Add(cancel);
        f.AcceptButton = ok;
        f.CancelButton = cancel;
        lb.DoubleClick += (o, e) => f.DialogResult = DialogResult.OK;
        if (f.ShowDialog() != DialogResult.OK || lb.SelectedIndex < 0)
          return Guid.Empty;
        return InitProject(operationId, (Guid)dt.Rows[lb.SelectedIndex]["ProjGID"]);
      }
    }

    // a new project file replaces the file of that name (the file dialog has asked about overwriting it)
    public bool SetupNewProject(Guid projId, string filename, string code, string title, object prms)
    {
      if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
      {
        Mono.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(filename);
      }
      Datastore.Run((con, txn) => Datastore.Exec(con, txn, "INSERT INTO alcPMProjects (ProjGID, ProjCode, ProjTitle, ProjMeasurementParams, ProjType) VALUES (@p0, @p1, @p2, '', 0)",
        projId, code, title));
      SetProjGID(projId);
      return true;
    }

    public void CloseProject()
    {
      m_ProjGID = Guid.Empty;
    }

    public int GetMaxBranchPos(Guid parentId)
    {
      object v = null;
      Datastore.Run((con, txn) => v = Datastore.Command(con, txn, "SELECT MAX(ObjPos) FROM alcPMTrees WHERE ObjParentGID = @p0", parentId).ExecuteScalar());
      return v == null || v == DBNull.Value ? 0 : Convert.ToInt32(v);
    }

    // fields: "*" every field, "FieldsSpecId=1" every field but the drawing itself, else a list of fields
    public DataTable LoadDrawing(Guid drawingId, string fields)
    {
      bool all = fields == "*";
      var prm = new DrawingsLoadParams { DrngId = drawingId, SelectAllFields = all, FieldsToLoad = all || fields.StartsWith("FieldsSpecId") ? null : fields };
      return Loader.Load(Datastore, ItemSpec.Of(DataItem.Drawings), "Drawing", null, prm);
    }

    public DataTable LoadSheetsOfDrawing(Guid drawingId, string fields)
    {
      DataTable dt = null;
      Datastore.Run((con, txn) => dt = Datastore.Query(con, txn, "Sheets", "SELECT " + fields + " FROM alcPMDrawings WHERE DRNGDrawingGID = @p0 ORDER BY DRNGAddedDate", drawingId));
      return dt;
    }

    public DataTable LoadAllDrawings()
    {
      return Datastore.CreateAndLoadDatatable("Drawings", "SELECT * FROM alcPMDrawings");
    }

    public DataTable LoadDrawingsEx(string tableName, int fieldsSpec, DrawingOperationMode mode)
    {
      var prm = mode == DrawingOperationMode.ValidForAll ? null : (object)new DrawingsLoadParams { OperationMode = new[] { (int)mode } };
      return Loader.Load(Datastore, ItemSpec.Of(DataItem.Sheets), tableName, m_ProjGID.ToString(), prm);
    }

    public DataTable LoadSheets(Guid operationId, object filter, object prms)
    {
      return Loader.Load(Datastore, ItemSpec.Of(DataItem.Sheets), "Sheets", m_ProjGID.ToString(), null);
    }

    // the rebar elements of the sheet, each with the description of its structural element (MSRMNTDescr), as the rebar table shows them
    // (its structural element column, MREMsrmntId, as text: the table's cells show the description there)
    public DataTable GetSheetRebarElements(Guid sheetId)
    {
      DataTable dt = null;
      Datastore.Run((con, txn) => dt = Datastore.Query(con, txn, "RebarElements", "SELECT " + string.Join(", ", Datastore.TableColumns(con, txn, "alcPMRebarElmnts").Select(c =>
        c == "MREMsrmntId" ? "CAST(t.MREMsrmntId AS TEXT) AS MREMsrmntId" : "t." + c)) + ", m.MSRMNTDescr FROM alcPMRebarElmnts t JOIN alcPMMeasurements m ON m.MSRMNTGID = t.MREMsrmntId " +
        "WHERE t.MREProjId = @p0 AND m.MSRMNTDRNGGID = @p1", m_ProjGID, sheetId));
      return dt;
    }

    // filter: "MSRMNTGID=id" or null for the whole project
    public DataTable LoadMeasurementInstancesWPs(Guid operationId, string filter, object prms)
    {
      string id = filter == null ? null : filter.Substring(filter.IndexOf('=') + 1);
      return Loader.Load(Datastore, ItemSpec.Of(DataItem.MeasurementInstancesWPs), "MeasurementInstancesWPs", m_ProjGID.ToString(), id);
    }

    public string GetWorkItemsFilter(WBSItems items)
    {
      return string.Join(",", items.WorkItems.Select(GuidToStr));
    }

    // the measured value of each work item: Id, Value
    public DataTable LoadWBSMsrmntValues(Guid operationId, WBSItems items)
    {
      return Datastore.CreateAndLoadDatatable("WBSMsrmntValues", "SELECT WPGID AS Id, SUM(Value) AS Value FROM alcPMMeasurementWPs WHERE WPGID IN (" +
        GetWorkItemsFilter(items) + ") GROUP BY WPGID");
    }

    public DataTable DataOp(ampIntfc.ampDataOpParams prms)
    {
      if (prms.OpCode != ampIntfc.ampDataOpCode.dcSelectWPItemInfo)
        throw new NotSupportedException("Data operation " + prms.OpCode + " is not available");
      DataTable dt = null;
      Datastore.Run((con, txn) => dt = Datastore.Query(con, txn, "WBS", "SELECT * FROM alcPMWBS WHERE WPProjGID = @p0 AND WPId = @p1", m_ProjGID, prms.AMPId));
      return dt;
    }

    public int GetDrawingType(Guid drawingId)
    {
      DataTable dt = LoadDrawing(drawingId, "DRNGType");
      return dt.Rows.Count == 1 && dt.Rows[0]["DRNGType"] != DBNull.Value ? Convert.ToInt32(dt.Rows[0]["DRNGType"]) : 0;
    }

    // a drawing has measurements when one of its sheets has
    public bool DrawingHasMeasurements(Guid drawingId)
    {
      object v = null;
      Datastore.Run((con, txn) => v = Datastore.Command(con, txn, "SELECT COUNT(*) FROM alcPMMeasurements WHERE MSRMNTDRNGGID = @p0 OR MSRMNTDRNGGID IN " +
        "(SELECT DRNGGID FROM alcPMDrawings WHERE DRNGDrawingGID = @p0)", drawingId).ExecuteScalar());
      return Convert.ToInt32(v) > 0;
    }

    // another drawing of the project (not drawingId) has this title
    public bool DrawingExistsInProject(string drawingId, string title)
    {
      object v = null;
      Datastore.Run((con, txn) => v = Datastore.Command(con, txn, "SELECT COUNT(*) FROM alcPMDrawings WHERE DRNGProjGID = @p0 AND DRNGGID <> @p1 AND DRNGTitle = @p2 " +
        "AND DRNGDrawingGID = @p3", m_ProjGID, new Guid(drawingId), title, Guid.Empty).ExecuteScalar());
      return Convert.ToInt32(v) > 0;
    }

    public void DeleteSheet(Guid operationId, Guid sheetId, object prms, object callback)
    {
      Datastore.RunInTransaction((con, txn) =>
      {
        const string msrmnts = "(SELECT MSRMNTGID FROM alcPMMeasurements WHERE MSRMNTDRNGGID = @p0)";
        foreach (string sql in new[] {
          "DELETE FROM alcPMMeasurementWPs WHERE MSRMNTGID IN " + msrmnts, "DELETE FROM alcPMMeasurementInstances WHERE MIMeasurementGID IN " + msrmnts,
          "DELETE FROM alcPMMeasurementInstancesWPs WHERE MSRMNTGID IN " + msrmnts, "DELETE FROM alcPMMeasurementFigureAnalysis WHERE MFAMeasurementGID IN " + msrmnts,
          "DELETE FROM alcPMMeasurementParams WHERE MPMsrmntGID IN " + msrmnts, "DELETE FROM alcPMMeasurementFormulae WHERE MFMsrmntGID IN " + msrmnts,
          "DELETE FROM alcPMRebarElmnts WHERE MREMsrmntId IN " + msrmnts, "DELETE FROM alcPMTrees WHERE ObjGID IN " + msrmnts + " OR ObjGID = @p0",
          "DELETE FROM alcPMMeasurements WHERE MSRMNTDRNGGID = @p0", "DELETE FROM alcPMDrawings WHERE DRNGGID = @p0" })
          Datastore.Exec(con, txn, sql, sheetId);
      });
    }

    public void DeleteFolder(Guid folderId)
    {
      Datastore.Run((con, txn) =>
      {
        Datastore.Exec(con, txn, "DELETE FROM alcPMDrawingFolders WHERE FldrId = @p0", folderId);
        Datastore.Exec(con, txn, "DELETE FROM alcPMTrees WHERE ObjGID = @p0", folderId);
      });
    }

    public void ExportMeasurements(DataTable measurements)
    {
      throw new NotSupportedException("Exporting measurements to a host application is not available in this version");
    }

    // the flag this data service hands back to the nmtx host: none is kept here
    public string ReturnFlagToHost()
    {
      return "";
    }

    public MemoryStream LoadTemplateParams()
    {
      DataTable dt = Datastore.CreateAndLoadDatatable("temp", "SELECT ProjTemplateParams FROM alcPMProjects WHERE ProjGID = '" + m_ProjGID + "'");
      return dt.Rows.Count == 1 && dt.Rows[0][0] is byte[] ? new MemoryStream((byte[])dt.Rows[0][0]) : null;
    }

    public void SaveTemplateParams(MemoryStream ms)
    {
      Datastore.Run((con, txn) => Datastore.Exec(con, txn, "UPDATE alcPMProjects SET ProjTemplateParams = @p1 WHERE ProjGID = @p0", m_ProjGID, ms.ToArray()));
    }

    // the parent of a new group of work items: the root of the tree
    public object GetGroupParent(DataTable wbs)
    {
      return WBSRootGID;
    }

    // fills the columns of a new work item that the editor does not set
    public void AddingWP(DataRow row)
    {
      row["ObjGID"] = row["WPGID"];
      row["ObjTreeRootGID"] = m_ProjGID;
      row["ObjTreeModificationCntr"] = 1;
      row["WPProjGID"] = m_ProjGID;
    }

    // a node moves left (to its grandparent) unless its parent is the root
    public bool AllowMoveLeft(DataTable wbs, object nodeId)
    {
      DataRow[] rows = wbs.Select("WPGID = '" + nodeId + "'");
      return rows.Length == 1 && rows[0]["ObjParentGID"].ToString() != WBSRootGID.ToString();
    }

    // hooks around a measurement's save: the work item quantities follow the measurement's value
    public void StartMsrmntSave(object proj, object msrmnt) { }

    public void AfterMeasurementSave(object proj, object msrmnt, object dbTxn)
    {
      var txn = dbTxn as SqliteTransaction;
      Action<SqliteConnection, SqliteTransaction> upd = (con, t) => Datastore.Exec(con, t,
        "UPDATE alcPMWBS SET WPValue = (SELECT SUM(Value) FROM alcPMMeasurementWPs l WHERE l.WPGID = alcPMWBS.WPGID) WHERE WPProjGID = @p0", m_ProjGID);
      if (txn != null)
        upd(txn.Connection, txn);
      else
        Datastore.Run(upd);
    }

    public void EndMeasurementSave(object proj, object msrmnt) { }
  }
}
