using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using HostServices;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.Main;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    // Projects in a datastore chosen by a server (localhost) and a database name in Settings › Select database, and the locks of a deleted project
    public class DatastoreTests
    {
        /// <summary>
        /// Opens the bar item of the main form; the messages shown while it runs are collected into
        /// the returned list, and answer gives the other forms' results.
        /// </summary>
        static List<string> Click(Form main, string item, Func<Form, DialogResult> answer)
        {
            var msgs = new List<string>();
            TestEnv.WithDialogs(() => ProjectTests.Click(main, item), ProjectTests.Answers(msgs, answer));
            return msgs;
        }

        // bbiSpecifyDB: SQLServerDBSpecFrm with the server localhost and a new database, or (dbName null) Existing with none chosen; then
        // the sign-in. Returns the messages shown and the exceptions OK let out (the form is cancelled if it stays open)
        static List<string> SelectDatabase(Form main, string dbName)
        {
            var errors = new List<string>();
            return Click(main, "bbiSpecifyDB", f =>
            {
                if (f.Name == "SignInFrm")
                {
                    f.Controls.Find("teUserId", true)[0].Text = "admin";
                    f.Controls.Find("tePassword", true)[0].Text = "admin";
                    // The sign-in comes after the specification form and must be answered, or the
                    // selection of the datastore does not finish.
                    ProjectTests.Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
                    // None keeps the sign-in open, so it is closed only by its own OK.
                    return DialogResult.None;
                }
                f.Controls.Find("teServerName", true)[0].Text = "localhost";
                ((RadioGroup)f.Controls.Find("rgAuthentication", true)[0]).SelectedIndex = 0;
                ((RadioGroup)f.Controls.Find("rgSelectDBMode", true)[0]).SelectedIndex = dbName == null ? 1 : 0;
                f.Controls.Find(dbName == null ? "cbDatabases" : "teDBName", true)[0].Text = dbName ?? "";
                // Posted so that OK is pressed only once the form is shown and the answer has
                // returned.
                f.BeginInvoke(new Action(() =>
                {
                    // What OK throws is caught here, because from the posted call it would not
                    // reach the test.
                    try { ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick(); }
                    catch (Exception e) { errors.Add(e.Message); }
                    // A form still open would block the modal call for ever; cancelling it ends
                    // the click, and the caller sees that the datastore stayed the same.
                    if (f.Visible && f.DialogResult == DialogResult.None)
                        f.DialogResult = DialogResult.Cancel;
                }));
                return DialogResult.None;
            }).Concat(errors).ToList();
        }

        // the rows of the project in the datastore of that name
        static string Rows(string dbName, Guid projId)
        {
            // A fresh Services is built on localhost with the given database name, so each
            // datastore is read on its own, apart from the one the application uses.
            var store = new Services(new ExnDataStores { Proj = new DatastoreSpec { ServerName = "localhost", DBName = dbName } }).ProjectsHostServices.Datastore;
            // Each text gets " = '<id>'" appended. The three tables are always read in the same
            // order and each row becomes its values joined by "|", so the texts from two
            // datastores can be compared whole.
            return string.Join("\n", new[] { "alcPMProjects Where ProjGID", "alcPMCategories Where MCProjGID", "alcPMDrawings Where DRNGProjGID" }.SelectMany(t =>
                store.CreateAndLoadDatatable("t", "Select * From " + t + " = '" + projId + "'").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray))));
        }

        // New project and Open project open the project in the window of a server-named datastore, where Export project
        // writes it and Import project brings it into another one with the same rows
        [Fact]
        public void ProjectsOfServerNamedDatastoresOpenAndMoveBetweenThem()
        {
            TestEnv.StartServices();
            string file = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid() + ".xml");
            Form main = ProjectTests.StartMain();
            try
            {
                SelectDatabase(main, "srvdb1");
                // The chosen name becomes the application's project datastore.
                Assert.Equal("srvdb1", exnServices.ExnAppServices.ExnDataStores.Proj.DBName);
                Assert.Equal(BarItemVisibility.Always, ((IMainFrm)main).BarManager.Items["bbiImport__Project"].Visibility);
                Click(main, "bbiNewProject", f => ProjectTests.NewProjectAnswer(f, "P009", "Ninth"));
                Guid projId = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                Assert.Contains("(Ninth)", main.Text);
                Assert.Contains(Click(main, "bbiExport__Project", f => ProjectTests.FileAnswer(f, file)), m => m.Contains("export has been completed"));

                SelectDatabase(main, "srvdb2");
                // Changing the datastore closes the open project.
                Assert.Null(MainFrmOperations.MainFrmOps.Proj);
                Assert.Contains(Click(main, "bbiImport__Project", f => ProjectTests.FileAnswer(f, file)), m => m.Contains("import has been completed"));
                Click(main, "bbiOpenProject", f => ProjectTests.ProjectListAnswer(f, "P009"));
                // The imported project keeps its id, so the id taken in srvdb1 finds it.
                Assert.Equal(projId, MainFrmOperations.MainFrmOps.Proj.ProjGID);
                Assert.NotNull(MainFrmOperations.MainFrmOps.Proj.UIController);
                Assert.Contains("(Ninth)", main.Text);
                // Export and import carry the project, its categories and its drawings row for
                // row.
                Assert.Equal(Rows("srvdb1", projId), Rows("srvdb2", projId));
                Assert.Contains("P009", Rows("srvdb2", projId));
            }
            finally
            {
                ProjectTests.CloseMain(main);
                // Selecting a database sets the application-wide connection string. It is put back
                // so that later tests do not connect to srvdb2.
                ilAppSettings.AppSettings.ConnectionString = "";
            }
        }

        // Select database, OK with Existing and no database chosen: the form stays open, no message, the datastore unchanged
        [Fact]
        public void SelectDatabaseWithoutADatabaseChosenKeepsTheDatastore()
        {
            DatastoreSpec dsSpec = TestEnv.StartServices();
            Form main = ProjectTests.StartMain();
            try
            {
                Assert.Empty(SelectDatabase(main, null));
                // The very same spec object is kept, not only an equal one.
                Assert.Same(dsSpec, exnServices.ExnAppServices.ExnDataStores.Proj);
                Assert.Equal("", ilAppSettings.AppSettings.ConnectionString);
            }
            finally
            {
                ProjectTests.CloseMain(main);
            }
        }

        // Delete project: the deleted project leaves no lock in alcAMObjectsInUse; the open one keeps its own
        [Fact]
        public void DeleteProjectLeavesNoLockOfTheDeletedProject()
        {
            TestEnv.StartServices();
            Form main = ProjectTests.MainWithNewProject("P001");
            try
            {
                Guid p1 = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                Click(main, "bbiNewProject", f => ProjectTests.NewProjectAnswer(f, "P002", "Second"));
                Guid p2 = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                // P002 is open while P001 is picked from the project list; every other prompt is
                // cancelled.
                Click(main, "bbiDeleteX__Project", f => f.Text == "Projects" ? ProjectTests.ProjectListAnswer(f, "P001") : DialogResult.Cancel);
                Assert.Empty(ProjectTests.Query("Select * From alcPMProjects Where ProjGID = '" + p1 + "'").Rows);
                // The id is matched anywhere in OIUObjId.
                Assert.Empty(ProjectTests.Query("Select * From alcAMObjectsInUse Where OIUObjId Like '%" + p1 + "%'").Rows);
                // The open project's lock must survive the other one's deletion.
                Assert.NotEmpty(ProjectTests.Query("Select * From alcAMObjectsInUse Where OIUObjId Like '%" + p2 + "%'").Rows);
            }
            finally
            {
                ProjectTests.CloseMain(main);
            }
        }
    }
}
