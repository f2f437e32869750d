// Stands in for the maker's HostServices library (the host's data services: project, library and application
// management data by DataItem, object locks, users and settings). Everything is kept in the SQLite datastore of
// ILVSLib.Datastores; the tables are those of src/Schema/ObroRel.sql.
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
  // the host interface the program implements (ObroRel.Utilities.exnServices); CommonInfo.exnServices holds it
  public interface IHostServices { }

  public class ExnDataStores
  {
    public DatastoreSpec Proj { get; set; }
    public DatastoreSpec Lib { get; set; }
    public DatastoreSpec AppMngmnt { get; set; }
  }

  public delegate void AfterSave(Dictionary<int, object> activeTransactions, object txn);

  public static class CommonInfo
  {
    public static object exnServices { get; set; }
    public static bool exnServicesInitialized { get { return exnServices != null; } }
    public static int userIsActiveLogInterval = 5;
    public static string nmtxPluginExnDB = "";

    public static string GetDrawingTreeNodeTypeStr(ObroRel.DrawingTreeNodeType type)
    {
      return "DT" + (int)type;
    }
  }

  public static class Notify
  {
    // the main window, the panels and the sheet in view set their buttons (DocCtrl after loading its drawing, for one)
    public static void SetButtons(Guid projId)
    {
      Notifications.NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.SetButtons, projId));
      Notifications.NotificationsManager.SendNotification(new SheetNotificationMessage(SheetNotificationCode.SetButtons, projId, null));
    }
  }

  public static class ProjectHostServices
  {
    public class ProjectGroupAddParams
    {
      public string Name { get; set; }
      public int GroupType { get; set; }
      public bool IsTemp { get; set; }
    }
  }

  // base of every service: one datastore
  public class Service
  {
    public Service(DatastoreSpec dsSpec)
    {
      this.dsSpec = dsSpec ?? new DatastoreSpec();
      Datastore = Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(this.dsSpec), ConnectionType.ctServer);
    }

    public DatastoreSpec dsSpec { get; set; }
    public Datastore Datastore { get; }

    public string GuidToStr(Guid id)
    {
      return "'" + id + "'";
    }

    public void ExecScript(string sql)
    {
      Datastore.ExecScript(sql);
    }
  }

  public class LibService : Service
  {
    public LibService(DatastoreSpec dsSpec) : base(dsSpec) { }
  }

  public class ApplicationManagementService : Service
  {
    public ApplicationManagementService(DatastoreSpec dsSpec) : base(dsSpec) { }

    static string s_UserGID = "";

    public void Initialize()
    {
      Datastore.Run((con, txn) => { });
    }

    public void RegisterAdmin()
    {
      Datastore.Run((con, txn) =>
      {
        if (Convert.ToInt32(Datastore.Command(con, txn, "SELECT COUNT(*) FROM alcAMUsers WHERE UserIsAdmin = 1").ExecuteScalar()) == 0)
          throw new InvalidOperationException("The database has no administrator");
      });
    }

    public DataTable LoadUsers(string tableName, string sql)
    {
      return Datastore.CreateAndLoadDatatable(tableName, sql);
    }

    public void UserLogin(string userGID, bool single)
    {
      Datastore.Run((con, txn) =>
      {
        // signed in again by this program (another window of the plug-in) is not another station
        if (single && userGID != s_UserGID && Convert.ToInt32(Datastore.Command(con, txn, "SELECT COUNT(*) FROM alcAMUsers WHERE UserGID = @p0 AND UserIsLogged = 1 AND UserLastAlive > @p1",
          userGID, DateTime.Now.AddMinutes(-2 * CommonInfo.userIsActiveLogInterval)).ExecuteScalar()) > 0)
          throw new InvalidOperationException("The user is already signed in on another station");
        Datastore.Exec(con, txn, "UPDATE alcAMUsers SET UserIsLogged = 1, UserLastAlive = @p1 WHERE UserGID = @p0", userGID, DateTime.Now);
        // the signed-in user's rights
        ILVSLib.ilLIB.AppFlags.UserIsAdmin = Convert.ToInt32(Datastore.Command(con, txn, "SELECT UserIsAdmin FROM alcAMUsers WHERE UserGID = @p0", userGID).ExecuteScalar()) != 0;
      });
      s_UserGID = userGID;
    }

    public void UserLogout()
    {
      if (s_UserGID == "")
        return;
      Datastore.Run((con, txn) =>
      {
        Datastore.Exec(con, txn, "UPDATE alcAMUsers SET UserIsLogged = 0 WHERE UserGID = @p0", s_UserGID);
        Datastore.Exec(con, txn, "DELETE FROM alcAMObjectsInUse WHERE OIUUserGID = @p0", s_UserGID);
      });
      s_UserGID = "";
    }

    public void UserIsAlive()
    {
      if (s_UserGID != "")
        Datastore.Run((con, txn) => Datastore.Exec(con, txn, "UPDATE alcAMUsers SET UserLastAlive = @p1 WHERE UserGID = @p0", s_UserGID, DateTime.Now));
    }

    internal static string UserGID { get { return s_UserGID; } }

    public void SaveSetting(string settingCode, object value)
    {
      object v = value is MemoryStream ? ((MemoryStream)value).ToArray() : value is byte[] ? value : value?.ToString();
      Datastore.Run((con, txn) =>
      {
        Datastore.Exec(con, txn, "DELETE FROM alcAMSettings WHERE SetCode = @p0 AND SetUserGID = @p1", settingCode, s_UserGID);
        Datastore.Exec(con, txn, "INSERT INTO alcAMSettings (SetCode, SetUserGID, SetValue) VALUES (@p0, @p1, @p2)", settingCode, s_UserGID, v);
      });
    }

    public object ReadSetting(string settingCode)
    {
      DataTable dt = null;
      Datastore.Run((con, txn) => dt = Datastore.Query(con, txn, "temp", "SELECT SetValue FROM alcAMSettings WHERE SetCode = @p0 AND SetUserGID = @p1", settingCode, s_UserGID));
      if (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value)
        return null;
      object v = dt.Rows[0][0];
      return v is byte[] ? new MemoryStream((byte[])v) : v;
    }

    // deletes the setting and every setting below it (codes beginning with it and a backslash)
    public void DeleteSetting(string settingCode)
    {
      Datastore.Run((con, txn) => Datastore.Exec(con, txn, "DELETE FROM alcAMSettings WHERE SetUserGID = @p1 AND (SetCode = @p0 OR substr(SetCode, 1, length(@p0) + 1) = @p0 || '\\')",
        settingCode, s_UserGID));
    }

    // object ids are those of Services.GetObjectIds: "item:key"
    // takes the objects for the user in the mode, refused when another user holds one of them
    public void SetObjectsMode(object ids, ObjectUseMode mode, object operation)
    {
      foreach (string id in (IEnumerable<string>)ids)
        if (!Locks.Take(Datastore, Guid.Empty, id, mode))
          throw new InvalidOperationException("The project is in use by " + Locks.Holder(Datastore, Guid.Empty, id, mode));
    }

    public void ClearProjectObjectsInUse(Guid projId)
    {
      Datastore.Run((con, txn) => Datastore.Exec(con, txn, "DELETE FROM alcAMObjectsInUse WHERE OIUUserGID = @p0 AND OIUObjId LIKE @p1", s_UserGID, "%" + projId + "%"));
    }

    public void ClearObjectsInUse(DataItem[] items, string[] keys)
    {
      for (int i = 0; i < items.Length; i++)
        Locks.Release(Datastore, Locks.Id(items[i], keys?[i]));
    }
  }

  // objects in use (alcAMObjectsInUse): one row an object held by an operation of a user in a mode
  static class Locks
  {
    internal static string Id(DataItem item, string key)
    {
      ItemSpec s = ItemSpec.OfTable(item.ToString());
      return (s == null ? item.ToString() : s.Names.Split(',')[0]) + ":" + key;
    }

    static bool Exclusive(ObjectUseMode mode)
    {
      return mode == ObjectUseMode.Update || mode == ObjectUseMode.PrimaryUse;
    }

    // the user holding the object in a way that keeps this operation from taking it (null: nobody)
    internal static string Holder(Datastore ds, Guid operationId, string objId, ObjectUseMode mode)
    {
      string holder = null;
      ds.Run((con, txn) =>
      {
        var dt = Datastore.Query(con, txn, "temp", "SELECT o.OIUMode, o.OIUUserGID, o.OIUOperationId, u.UserId FROM alcAMObjectsInUse o LEFT JOIN alcAMUsers u ON u.UserGID = o.OIUUserGID " +
          "WHERE o.OIUObjId = @p0", objId);
        foreach (DataRow r in dt.Rows)
        {
          bool mine = r["OIUUserGID"].ToString() == ApplicationManagementService.UserGID && (operationId == Guid.Empty || r["OIUOperationId"].ToString() == operationId.ToString());
          if (!mine && (Exclusive(mode) || Exclusive((ObjectUseMode)Convert.ToInt32(r["OIUMode"]))))
            holder = r["UserId"] == DBNull.Value ? r["OIUUserGID"].ToString() : r["UserId"].ToString();
        }
      });
      return holder;
    }

    internal static bool Take(Datastore ds, Guid operationId, string objId, ObjectUseMode mode)
    {
      if (mode == ObjectUseMode.None || mode == ObjectUseMode.ReadOnly || mode == ObjectUseMode.CreateAsColaboration)
        return true;
      if (Holder(ds, operationId, objId, mode) != null)
        return false;
      ds.Run((con, txn) =>
      {
        Datastore.Exec(con, txn, "DELETE FROM alcAMObjectsInUse WHERE OIUObjId = @p0 AND OIUOperationId = @p1 AND OIUUserGID = @p2", objId, operationId, ApplicationManagementService.UserGID);
        Datastore.Exec(con, txn, "INSERT INTO alcAMObjectsInUse (OIUObjId, OIUOperationId, OIUUserGID, OIUMode) VALUES (@p0, @p1, @p2, @p3)", objId, operationId,
          ApplicationManagementService.UserGID, (int)mode);
      });
      return true;
    }

    internal static void Release(Datastore ds, string objId, Guid? operationId = null)
    {
      ds.Run((con, txn) => Datastore.Exec(con, txn, "DELETE FROM alcAMObjectsInUse WHERE OIUUserGID = @p0 AND (@p1 IS NULL OR OIUObjId = @p1) AND (@p2 IS NULL OR OIUOperationId = @p2)",
        ApplicationManagementService.UserGID, objId, operationId?.ToString()));
    }
  }

  public class Services
  {
    ExnDataStores m_DataStores;
    ProjectsService m_Projects;
    LibService m_Lib;
    ApplicationManagementService m_AppMngmnt;
    readonly List<Guid> m_Operations = new List<Guid>();

    public Services(ExnDataStores dataStores)
    {
      m_DataStores = dataStores ?? new ExnDataStores();
    }

    public ProjectsService ProjectsHostServices
    {
      get { return m_Projects ?? (m_Projects = new ProjectsService(m_DataStores.Proj)); }
    }

    public LibService LibHostServices
    {
      get { return m_Lib ?? (m_Lib = new LibService(m_DataStores.Lib ?? m_DataStores.Proj)); }
    }

    public ApplicationManagementService AppMngmntHostServices
    {
      get { return m_AppMngmnt ?? (m_AppMngmnt = new ApplicationManagementService(m_DataStores.AppMngmnt ?? m_DataStores.Proj)); }
    }

    static bool IsLibItem(DataItem item)
    {
      return item.ToString().StartsWith("Lib") || item == DataItem.ShapesInSE || item == DataItem.StrctrlElmnt_ShapeIds || item == DataItem.DocSpecDefinition;
    }

    Datastore DatastoreOf(DataItem item)
    {
      return IsLibItem(item) ? LibHostServices.Datastore : ProjectsHostServices.Datastore;
    }

    public DataSet LoadData(Guid operationId, DataSet target, DataItem[] items, string[] keys, object[] loadParams, ObjectUseMode mode = ObjectUseMode.None, object lockItems = null)
    {
      DataSet ds = target ?? new DataSet();
      for (int i = 0; i < items.Length; i++)
      {
        string key = keys == null ? null : keys[i];
        object prm = loadParams == null ? null : loadParams[i];
        if (mode != ObjectUseMode.None && operationId != Guid.Empty)
          TakeLock(operationId, items[i], key, mode);
        foreach (DataTable dt in Loader.Load(DatastoreOf(items[i]), items[i], key, prm))
        {
          DataTable old = ds.Tables[dt.TableName];
          if (old != null)
            ds.Tables.Remove(old);
          ds.Tables.Add(dt);
        }
      }
      DataItem[] li = lockItems as DataItem[];
      if (li != null && operationId != Guid.Empty && mode != ObjectUseMode.None)
        for (int i = 0; i < li.Length; i++)
          TakeLock(operationId, li[i], keys != null && i < keys.Length ? keys[i] : null, mode);
      return ds;
    }

    // held by another, the object loads without the lock (read-only); only SetObjectsMode refuses
    void TakeLock(Guid operationId, DataItem item, string key, ObjectUseMode mode)
    {
      if (Locks.Take(AppMngmntHostServices.Datastore, operationId, Locks.Id(item, key), mode) && !m_Operations.Contains(operationId))
        m_Operations.Add(operationId);
    }

    public void SaveData(Guid operationId, DataSet ds, object[] saveParams = null, object lockItems = null, AfterSave afterSave = null, bool inTransaction = false, bool updateObjsInUse = false)
    {
      Datastore store = ProjectsHostServices.Datastore;
      foreach (DataTable dt in ds.Tables)
        if (dt.GetChanges() != null)
        {
          DataItem item;
          if (Enum.TryParse(dt.TableName, out item) && IsLibItem(item))
            store = LibHostServices.Datastore;
        }
      store.RunInTransaction((con, txn) =>
      {
        for (int i = 0; i < ds.Tables.Count; i++)
        {
          var sp = saveParams != null && i < saveParams.Length ? saveParams[i] as DrawingsSaveParams : null;
          Loader.Save(con, txn, ds.Tables[i], sp == null || sp.ExcludeFields == null ? null : sp.ExcludeFields.Split(','));
        }
        afterSave?.Invoke(new Dictionary<int, object> { { 0, txn } }, txn);
      });
      ds.AcceptChanges();
    }

    // runs execSave (which saves through this data layer) in one transaction of the project datastore
    public void SaveData(Action<object> execSave, object saveParams)
    {
      ProjectsHostServices.Datastore.RunInTransaction((con, txn) => execSave(saveParams));
    }

    public object GetTransactionOnDB(DataItem item, Dictionary<int, object> activeTransactions, bool create = true)
    {
      object txn;
      if (activeTransactions != null && activeTransactions.TryGetValue(0, out txn))
        return txn;
      return null;
    }

    public string DocCode(Guid projId, Guid drawingId, Guid sheetId)
    {
      return string.Format("{0}/{1}/{2}", projId, drawingId, sheetId);
    }

    public bool CanLockData(DataItem item, string docCode, ref string userEditing)
    {
      string holder = Locks.Holder(AppMngmntHostServices.Datastore, Guid.Empty, Locks.Id(item, docCode), ObjectUseMode.Update);
      userEditing = holder ?? "";
      return holder == null;
    }

    // Editable (checked out for editing) while no other user holds the object, else ReadOnly
    public ObjectUseMode GetObjectMode(DataItem item, string docCode)
    {
      return CanLockData(item, docCode, ref docCode) ? ObjectUseMode.Editable : ObjectUseMode.ReadOnly;
    }

    public object GetObjectIds(DataItem[] items, string[] keys)
    {
      var ids = new List<string>();
      for (int i = 0; i < items.Length; i++)
        ids.Add(Locks.Id(items[i], keys[i]));
      return ids;
    }

    public bool LockDrawing(Guid projId, Guid drawingId, bool lockIt, bool showMessage)
    {
      string objId = Locks.Id(DataItem.Drawing, DocCode(projId, drawingId, Guid.Empty));
      if (!lockIt)
      {
        Locks.Release(AppMngmntHostServices.Datastore, objId);
        return true;
      }
      if (Locks.Take(AppMngmntHostServices.Datastore, Guid.Empty, objId, ObjectUseMode.Update))
        return true;
      if (showMessage)
        MessageBox.Show("The drawing is being edited by " + Locks.Holder(AppMngmntHostServices.Datastore, Guid.Empty, objId, ObjectUseMode.Update));
      return false;
    }

    public bool LockDrawings(Guid projId, bool lockIt)
    {
      return LockDrawing(projId, Guid.Empty, lockIt, false);
    }

    public void LockSheet(Guid projId, Guid drawingId, Guid sheetId, bool lockIt)
    {
      string objId = Locks.Id(DataItem.Sheet, DocCode(projId, drawingId, sheetId));
      if (lockIt)
        Locks.Take(AppMngmntHostServices.Datastore, Guid.Empty, objId, ObjectUseMode.Update);
      else
        Locks.Release(AppMngmntHostServices.Datastore, objId);
    }

    public void UnLockSheet(Guid projId, Guid drawingId, Guid sheetId)
    {
      LockSheet(projId, drawingId, sheetId, false);
    }

    // releases what the operations of this instance took
    public void ReleaseLocks(Guid operationId)
    {
      Locks.Release(AppMngmntHostServices.Datastore, null, operationId);
      m_Operations.Remove(operationId);
    }

    public void ClearHostServices()
    {
      foreach (Guid op in m_Operations.ToArray())
        ReleaseLocks(op);
      m_Projects = null;
      m_Lib = null;
      m_AppMngmnt = null;
      // the host's services end with the session's main window: what listened to their messages (the windows of this session)
      // is told nothing more; another datastore chosen in the main window keeps its listeners
      if (ILVSLib.ilLIB.MainForm == null || ILVSLib.ilLIB.MainForm.IsDisposed)
        Notifications.NotificationsManager.RemoveAllNotificationClients();
    }
  }
}
