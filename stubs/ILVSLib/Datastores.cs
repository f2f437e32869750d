// Stands in for ILVSLib.Datastores (the maker's database connection library, SQL Server or a local .sdf file in the original).
// Here every datastore is a SQLite file opened through Mono.Data.Sqlite: a spec with a file name is that file, one with a
// server and a database name is the file of that name in the program's data folder. A new file gets the schema of
// src/Schema/ObroRel.sql (embedded in the assembly). SQL Server's N'...' prefix is accepted.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace ILVSLib.Datastores
{
  public enum ApplicationMode
  {
    NotRecognized = 0, exnSingleUser = 1, exnClient = 2, SERVER = 3, Professional = 4, CostOS = 5, Project = 6, KDA = 7, ACE = 8, AMP = 9,
    MMS = 10, MERC = 11, PORTIS = 12, REBAR3D = 13, WS = 14, nmtxBulkPrint = 18,
    // the modes the hosted interfaces name for their host's datastore: ace's client is ACE; Bizprac's estimate database and the
    // nmtx host's (amHost) are SERVER ones
    amExtraxionClient = ACE, amBizpracExtraxion = SERVER, amHost = SERVER
  }

  public enum ConnectionType { ctServer, SqlServer = ctServer }

  public enum SQLServerAuthenticationMode
  {
    Windows, samWindowsAuthentication = Windows, AutenticaciónWindows = Windows,
    SqlServer, samSQLAccount = SqlServer, UsuarioBD = SqlServer
  }

  public class DatastoreSpec
  {
    public ApplicationMode AppMode { get; set; }
    public string ServerName { get; set; } = "";
    public string DBName { get; set; } = "";
    public string ServerUserId { get; set; } = "";
    public string ServerPassword { get; set; } = "";
    public int Port { get; set; }
    public string Filename { get; set; } = "";
    public string ServiceSpecificFlags { get; set; } = "";
    public SQLServerAuthenticationMode SQLServerAuthentication { get; set; }

    public bool IsSingleUser
    {
      get { return AppMode == ApplicationMode.exnSingleUser || string.IsNullOrEmpty(ServerName); }
    }

    public bool IsSame(DatastoreSpec other)
    {
      return other != null && string.Equals(Datastore.FileOf(SQLServerDatastore.PrepareConnectionString(this)),
        Datastore.FileOf(SQLServerDatastore.PrepareConnectionString(other)), StringComparison.OrdinalIgnoreCase);
    }

    // A SQLite file is used where it lies: there is no working copy to move, so nothing is ever moved.
    public bool MoveDB(bool toWorkingFolder)
    {
      return false;
    }
  }

  public static class Datastores
  {
    public static Datastore CreateDatastore(string connectionString, ConnectionType connectionType)
    {
      var ds = new Datastore();
      ds.SetConnectionString(connectionString);
      return ds;
    }
  }

  public static class SQLServerDatastore
  {
    public static string PrepareConnectionString(DatastoreSpec spec)
    {
      if (!string.IsNullOrEmpty(spec.Filename))
        return "Data Source=" + Path.GetFullPath(spec.Filename);
      string conStr = string.Format("Data Source={0};Initial catalog={1}", spec.ServerName, string.IsNullOrEmpty(spec.DBName) ? Datastore.LocalDBName : spec.DBName);
      if (spec.SQLServerAuthentication == SQLServerAuthenticationMode.Windows)
        return conStr + ";Trusted_Connection=True";
      return conStr + string.Format(";User Id={0};Password={1}", spec.ServerUserId, spec.ServerPassword);
    }
  }

  public class Datastore
  {
    internal const string LocalDBName = "ExtrAXION";
    internal const string SchemaResource = "ObroRel.Schema.sql";

    public string conString { get; private set; } = "";

    // the prefix SQL Server puts before unicode string literals; accepted (and dropped) by this datastore
    public string StrProthema { get { return "N"; } }

    public void SetConnectionString(string connectionString)
    {
      conString = connectionString ?? "";
    }

    internal static string DataFolder
    {
      get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExtrAXION"); }
    }

    static string Token(string key, string source)
    {
      foreach (string part in source.Split(';'))
      {
        int i = part.IndexOf('=');
        if (i > 0 && string.Equals(part.Substring(0, i).Trim(), key, StringComparison.OrdinalIgnoreCase))
          return part.Substring(i + 1).Trim();
      }
      return "";
    }

    static string DBFile(string dbName)
    {
      return Path.Combine(DataFolder, dbName + ".db");
    }

    // the SQLite file a connection string names: "Initial catalog" is a file of the data folder, else "Data Source" is a path
    internal static string FileOf(string connectionString)
    {
      string db = Token("Initial catalog", connectionString);
      if (db != "")
        return DBFile(db);
      string src = Token("Data Source", connectionString);
      return Path.IsPathRooted(src) ? src : "";
    }

    string FilePath
    {
      get
      {
        string f = FileOf(conString);
        if (f == "")
          throw new InvalidOperationException("The connection names no database: " + conString);
        return f;
      }
    }

    // the database of that name, or with no name the one the connection names; a connection that names none has none
    public bool DBExists(string dbName)
    {
      string file = string.IsNullOrEmpty(dbName) ? FileOf(conString) : DBFile(dbName);
      return file != "" && File.Exists(file);
    }

    public void CreateDB()
    {
      if (File.Exists(FilePath))
        throw new InvalidOperationException("Database already exists: " + FilePath);
      using (Open()) { }
    }

    public List<string> GetDatabases(string sql)
    {
      var ret = new List<string>();
      if (!Directory.Exists(DataFolder))
        return ret;
      foreach (string f in Directory.GetFiles(DataFolder, "*.db"))
      {
        var ds = new Datastore();
        ds.SetConnectionString("Data Source=" + f);
        try
        {
          if (ds.CreateAndLoadDatatable("temp", sql).Rows.Count > 0)
            ret.Add(Path.GetFileNameWithoutExtension(f));
        }
        catch (SqliteException)
        {
          // not a database of this program
        }
      }
      ret.Sort(StringComparer.OrdinalIgnoreCase);
      return ret;
    }

    // opens the file, creating it with the schema when it does not exist yet
    internal SqliteConnection Open()
    {
      string file = FilePath;
      bool isNew = !File.Exists(file);
      if (isNew)
        Directory.CreateDirectory(Path.GetDirectoryName(file));
      var con = new SqliteConnection("Data Source=" + file + ";BinaryGUID=False");
      con.Open();
      if (isNew)
      {
        try
        {
          using (var s = typeof(Datastore).Assembly.GetManifestResourceStream(SchemaResource))
          using (var r = new StreamReader(s))
            Exec(con, null, r.ReadToEnd());
        }
        catch
        {
          con.Dispose();
          SqliteConnection.ClearAllPools();
          File.Delete(file);
          throw;
        }
      }
      return con;
    }

    // SQL Server's N'...' prefix is dropped outside string literals
    internal static string ToSqlite(string sql)
    {
      var sb = new StringBuilder(sql.Length);
      bool inStr = false;
      for (int i = 0; i < sql.Length; i++)
      {
        char c = sql[i];
        if (c == '\'')
          inStr = !inStr;
        else if (!inStr && (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' &&
          (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_')))
          continue;
        sb.Append(c);
      }
      return sb.ToString();
    }

    internal static SqliteCommand Command(SqliteConnection con, SqliteTransaction txn, string sql, params object[] args)
    {
      var cmd = con.CreateCommand();
      cmd.Transaction = txn;
      cmd.CommandText = ToSqlite(sql);
      for (int i = 0; i < args.Length; i++)
        cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
      return cmd;
    }

    internal static void Exec(SqliteConnection con, SqliteTransaction txn, string sql, params object[] args)
    {
      using (var cmd = Command(con, txn, sql, args))
        cmd.ExecuteNonQuery();
    }

    internal static DataTable Query(SqliteConnection con, SqliteTransaction txn, string tableName, string sql, params object[] args)
    {
      var dt = new DataTable(tableName);
      var schema = new DataTable();
      using (var cmd = Command(con, txn, sql, args))
      using (var da = new SqliteDataAdapter(cmd))
      {
        da.FillSchema(schema, SchemaType.Source);
        da.Fill(dt);
      }
      // text columns keep the length the schema declares (callers cut values to MaxLength)
      foreach (DataColumn c in schema.Columns)
        if (c.DataType == typeof(string) && dt.Columns.Contains(c.ColumnName))
          dt.Columns[c.ColumnName].MaxLength = c.MaxLength;
      return dt;
    }

    public DataTable CreateAndLoadDatatable(string tableName, string sql)
    {
      DataTable dt = null;
      Run((con, txn) => dt = Query(con, txn, tableName, sql));
      return dt;
    }

    public void ExecScript(string sql)
    {
      Run((con, txn) => Exec(con, txn, sql));
    }

    // the transaction that RunInTransaction keeps open on this thread; work on the same file joins it
    [ThreadStatic] static SqliteConnection s_Con;
    [ThreadStatic] static SqliteTransaction s_Txn;
    [ThreadStatic] static string s_File;

    // runs work in a transaction of its own, or in the open one of this file
    internal void Run(Action<SqliteConnection, SqliteTransaction> work)
    {
      if (s_Txn != null && string.Equals(s_File, FilePath, StringComparison.OrdinalIgnoreCase))
      {
        work(s_Con, s_Txn);
        return;
      }
      using (var con = Open())
      using (var txn = con.BeginTransaction())
      {
        work(con, txn);
        txn.Commit();
      }
    }

    // runs work in one transaction that every Run on this file joins until it ends; committed when work ends without an exception
    internal void RunInTransaction(Action<SqliteConnection, SqliteTransaction> work)
    {
      if (s_Txn != null)
      {
        Run(work);
        return;
      }
      using (var con = Open())
      using (var txn = con.BeginTransaction())
      {
        s_Con = con;
        s_Txn = txn;
        s_File = FilePath;
        try
        {
          work(con, txn);
          txn.Commit();
        }
        finally
        {
          s_Con = null;
          s_Txn = null;
          s_File = null;
        }
      }
    }

    // what GetCommands hands to UpdateDB: the table, its key fields and the fields to write (null: every field of the table)
    class TableCommands
    {
      public string DbTable;
      public string[] Keys;
      public string[] Fields;
    }

    public object GetCommands(DataTable dt, string dbTable, string keyFields, string flags)
    {
      string incl = Token("IncludeFields", flags ?? "");
      return new TableCommands { DbTable = dbTable, Keys = keyFields.Split(','), Fields = incl == "" ? null : incl.Split(',') };
    }

    public void UpdateDB(DataTable dt, string dbTable, object commands)
    {
      var tc = commands as TableCommands ?? new TableCommands { DbTable = dbTable, Keys = new string[] { dt.Columns[0].ColumnName } };
      Run((con, txn) => WriteRows(con, txn, dt, dbTable, tc.Keys, tc.Fields, null));
      dt.AcceptChanges();
    }

    internal static List<string> TableColumns(SqliteConnection con, SqliteTransaction txn, string dbTable)
    {
      var cols = new List<string>();
      using (var cmd = Command(con, txn, "PRAGMA table_info(" + dbTable + ")"))
      using (var r = cmd.ExecuteReader())
        while (r.Read())
          cols.Add(r.GetString(1));
      return cols;
    }

    // writes the added, changed and deleted rows of dt to dbTable: the columns both have, less those excluded, or only those included
    internal static void WriteRows(SqliteConnection con, SqliteTransaction txn, DataTable dt, string dbTable, string[] keys, string[] include, string[] exclude)
    {
      var dbCols = TableColumns(con, txn, dbTable);
      var cols = new List<string>();
      foreach (string c in dbCols)
        if (dt.Columns.Contains(c) && (include == null || Array.Exists(include, x => x.Trim().Equals(c, StringComparison.OrdinalIgnoreCase) || Array.Exists(keys, k => k.Trim().Equals(c, StringComparison.OrdinalIgnoreCase))))
          && (exclude == null || !Array.Exists(exclude, x => x.Trim().Equals(c, StringComparison.OrdinalIgnoreCase))))
          cols.Add(c);
      var keyCols = new List<string>();
      foreach (string k in keys)
        keyCols.Add(k.Trim());
      string where = string.Join(" AND ", keyCols.ConvertAll(k => k + " = @k_" + k));
      foreach (DataRow row in dt.Rows)
      {
        if (row.RowState == DataRowState.Unchanged || row.RowState == DataRowState.Detached)
          continue;
        var version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
        if (!keyCols.TrueForAll(k => dt.Columns.Contains(k) && row[k, version] != DBNull.Value))
          continue;
        using (var cmd = con.CreateCommand())
        {
          cmd.Transaction = txn;
          foreach (string k in keyCols)
            cmd.Parameters.AddWithValue("@k_" + k, DbValue(row[k, row.RowState == DataRowState.Added ? DataRowVersion.Current : DataRowVersion.Original]));
          if (row.RowState == DataRowState.Deleted)
            cmd.CommandText = "DELETE FROM " + dbTable + " WHERE " + where;
          else
          {
            for (int i = 0; i < cols.Count; i++)
              cmd.Parameters.AddWithValue("@c" + i, DbValue(row[cols[i]]));
            if (row.RowState == DataRowState.Added)
              cmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", dbTable, string.Join(", ", cols),
                string.Join(", ", cols.ConvertAll(c => "@c" + cols.IndexOf(c))));
            else
              cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}", dbTable,
                string.Join(", ", cols.ConvertAll(c => c + " = @c" + cols.IndexOf(c))), where);
          }
          cmd.ExecuteNonQuery();
        }
      }
    }

    // values kept as the schema's column types expect them: GUIDs as text, enums as numbers, streams as bytes
    internal static object DbValue(object v)
    {
      if (v == null || v == DBNull.Value)
        return DBNull.Value;
      if (v is Guid)
        return v.ToString();
      if (v is Enum)
        return Convert.ToInt64(v);
      if (v is MemoryStream)
        return ((MemoryStream)v).ToArray();
      return v;
    }
  }
}
