/*
 * Clears, exports and imports the library tables the user selects. LibItems turns a fixed list of
 * table names into LibItem entries, each with a selection flag. Given a data set, it keeps only
 * the tables that the data set holds. LibDataClear, LibDataExport and LibDataImport each act only
 * on the selected entries. Export and import open a server datastore from a DatastoreSpec through
 * GetDatastore, while clear takes an open datastore. Export gathers rows into a new data set, and
 * import replaces a table's rows with those of a data set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ILVSLib.Datastores;
using HostServices;
using HostServices.Notifications;

namespace ObroRel.DataLibrary.LibManagement
{
    // A table of the library that the user may select to clear, export or import
    public class LibItem
    {
        public LibItem(string tableName, bool selected)
        {
            TableName = tableName;
            Selected = selected;
        }

        public string TableName { get; private set; }
        public bool Selected { get; set; }
    }

    // The library's tables, or those of them that an exported data set holds
    public class LibItems
    {
        /// <summary>
        /// This order is also the order of Items and so the order in which tables are cleared,
        /// exported and imported.
        /// </summary>
        static readonly string[] m_LibTables = {
            "alcLIBUnitAliases", "alcLIBBaseToDisplayUnits", "alcLIBMeasurements", "alcLIBMeasurementParams",
            "alcLIBRebarSizes", "alcLIBRebarTypes", "alcLIBStrctrlElmnts", "alcLIBShapes", "alcLIBShapeParams",
            "alcLIBShapeFormulae", "alcLIBShapesInStrctrlElmnts", "alcLIBDocSpecs" };

        public LibItems(DataSet items, bool selected)
        {
            // A null data set lists every table. A data set holding only alcLIBShapes and
            // alcLIBRebarSizes gives two items: alcLIBRebarSizes, then alcLIBShapes.
            Items = m_LibTables.Where(t => items == null || items.Tables.Contains(t)).Select(t => new LibItem(t, selected)).ToList();
        }

        public List<LibItem> Items { get; private set; }

        internal static IEnumerable<string> SelectedTables(List<LibItem> items)
        {
            // Evaluated lazily, so the selection is read when the caller's loop runs.
            return items.Where(i => i.Selected).Select(i => i.TableName);
        }

        internal static Datastore GetDatastore(DatastoreSpec spec)
        {
            return Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(spec), ConnectionType.ctServer);
        }
    }

    public class LibDataClear
    {
        // the selected tables emptied; the library is read anew
        public void Clear(Datastore datastore, List<LibItem> items)
        {
            // Tables are emptied one statement at a time; the notification follows only after all
            // of them.
            foreach (string table in LibItems.SelectedTables(items))
                datastore.ExecScript("DELETE FROM " + table);
            NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.LibModified, null));
        }
    }

    public class LibDataExport
    {
        // every row of the selected tables, or with ids those whose key (first column) is one of them
        public DataSet Export(DatastoreSpec spec, List<LibItem> items, List<Guid> ids)
        {
            Datastore datastore = LibItems.GetDatastore(spec);
            DataSet ds = new DataSet("ExtrAXIONLibrary");
            foreach (string table in LibItems.SelectedTables(items))
            {
                // The whole table is loaded and then filtered in memory.
                DataTable dt = datastore.CreateAndLoadDatatable(table, "SELECT * FROM " + table);
                if (ids != null)
                    foreach (DataRow dr in dt.Select())
                        if (!(dr[0] is Guid) || !ids.Contains((Guid)dr[0]))
                            dt.Rows.Remove(dr);
                ds.Tables.Add(dt);
            }
            return ds;
        }
    }

    public class LibDataImport
    {
        // the selected tables of the library take the rows of the same tables of ds
        public void Import(DatastoreSpec spec, List<LibItem> items, DataSet ds)
        {
            Datastore datastore = LibItems.GetDatastore(spec);
            foreach (string table in LibItems.SelectedTables(items))
            {
                // A selected table that ds lacks keeps its rows.
                if (!ds.Tables.Contains(table))
                    continue;
                // The table is emptied first, so the import replaces its rows rather than merging
                // with them.
                datastore.ExecScript("DELETE FROM " + table);
                // Loaded after the delete, so it is empty and serves only for its columns.
                DataTable dt = datastore.CreateAndLoadDatatable(table, "SELECT * FROM " + table);
                foreach (DataRow src in ds.Tables[table].Rows)
                {
                    DataRow dr = dt.NewRow();
                    // Only columns found in both tables are copied; the others keep the new row's
                    // defaults.
                    foreach (DataColumn c in dt.Columns)
                        if (src.Table.Columns.Contains(c.ColumnName))
                            dr[c] = src[c.ColumnName];
                    dt.Rows.Add(dr);
                }
                // Update commands are keyed on the table's first column.
                datastore.UpdateDB(dt, table, datastore.GetCommands(dt, table, dt.Columns[0].ColumnName, ""));
            }
        }
    }
}
