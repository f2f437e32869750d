using System;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.XtraGrid;
using System.Windows.Forms;
using HostServices;
using ILVSLib.Datastores;
using DevExpress.XtraBars;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class ProjectTests
    {
        // fills the code and title of ProjInfoFrm and presses its OK button (which checks them); cancels the form when it stays open
        internal static DialogResult NewProjectAnswer(Form f, string code, string title)
        {
            // Every form other than ProjInfoFrm that opens during the command is answered OK, so
            // only the project form gets the code and title.
            if (f.Name != "ProjInfoFrm")
                return DialogResult.OK;
            f.Controls.Find("teProjCode", true)[0].Text = code;
            f.Controls.Find("teProjTitle", true)[0].Text = title;
            Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
            // None leaves the form open so the posted click can run; the form then closes on the
            // result of its own OK handler.
            return DialogResult.None;
        }

        // presses the button once the answer has returned (the message boxes it opens get answered too); the form is cancelled if it stays open
        internal static void Press(Form f, Button b)
        {
            // The click is posted rather than run here, so it happens once the form's modal loop
            // is running. The message boxes its handler opens then reach the same answer function.
            f.BeginInvoke(new Action(() =>
            {
                b.PerformClick();
                // When the OK handler refuses the input, the form stays visible with no result.
                // Cancelling it ends the modal loop so the caller gets control back instead of
                // waiting.
                if (f.Visible && f.DialogResult == DialogResult.None)
                    f.DialogResult = DialogResult.Cancel;
            }));
        }

        // the text of a message box (Mono's keeps it in a field of its form), null for other forms
        static string MessageOf(Form f)
        {
            // This reads a non-public field by reflection. Forms without that field give null,
            // which is how a message box is told from other forms.
            var fi = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return fi == null ? null : (string)fi.GetValue(f);
        }

        // answers the message boxes Yes (an OK box closes on it too), keeping their texts, and the other forms by answer
        internal static Func<Form, DialogResult> Answers(System.Collections.Generic.List<string> messages, Func<Form, DialogResult> answer)
        {
            return f =>
            {
                string m = MessageOf(f);
                if (m == null)
                    return answer(f);
                messages.Add(m);
                return DialogResult.Yes;
            };
        }

        // the main window as the program shows it: made, shown, signed in as admin when it has loaded (MainFrmOperations.AfterLoad)
        internal static Form StartMain()
        {
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            TestEnv.WithDialogs(() =>
            {
                main.Show();
                // Messages are pumped so the load and its sign-in dialog can run. The loop stops
                // once signed in, or after 20 seconds.
                for (DateTime end = DateTime.Now.AddSeconds(20); !MainFrmOperations.MainFrmOps.UserIsLogged && DateTime.Now < end; )
                    Application.DoEvents();
            }, f =>
            {
                f.Controls.Find("teUserId", true)[0].Text = "admin";
                f.Controls.Find("tePassword", true)[0].Text = "admin";
                Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
                // The sign-in form closes on its own OK result.
                return DialogResult.None;
            });
            // This fails when the 20 seconds ran out before the sign-in finished.
            Assert.True(MainFrmOperations.MainFrmOps.UserIsLogged);
            return main;
        }

        // the main window closed as the user closes it (the project closes with it), and the services ended as Program ends them
        internal static void CloseMain(Form main)
        {
            // The window is closed before the services end, so closing the project still has
            // services to release its data through.
            main.Close();
            main.Dispose();
            // After this, the next start needs StartServices or exnServices.Initialize again.
            exnServices.Terminate();
        }

        internal static void Click(Form main, string item)
        {
            ((IMainFrm)main).BarManager.Items[item].PerformClick();
        }

        // bbiNewProject: the code and title asked, the project created in the datastore and opened in the main window with its panels
        [Fact]
        public void NewProjectCreatesTheProjectAndOpensItInTheMainWindow()
        {
            TestEnv.StartServices();
            Form main = StartMain();
            try
            {
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, "P001", "First project"));
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                Assert.NotNull(proj);
                Assert.Equal("P001", proj.ProjCode);
                Assert.NotNull(proj.UIController);
                Assert.Contains("First project", main.Text);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // picks the project of that code in the project list of the datastore
        internal static DialogResult ProjectListAnswer(Form f, string code)
        {
            ListBox lb = FindList(f);
            // FindString matches the start of an item, ignoring case, so "P001" would also match a
            // longer code listed earlier. When nothing matches it returns -1, which leaves no item
            // selected.
            lb.SelectedIndex = lb.FindString(code);
            return DialogResult.OK;
        }

        static ListBox FindList(Control c)
        {
            // Only the form's direct children are searched. The result is null when no ListBox
            // sits at that level.
            foreach (Control child in c.Controls)
                if (child is ListBox)
                    return (ListBox)child;
            return null;
        }

        // The data layer: a project made by bbiNewProject, a drawing and a measurement saved through its services,
        // the project closed, the datastore opened again by the start of the program, the project opened by bbiOpenProject, both read back
        [Fact]
        public void ADrawingAndAMeasurementSavedAreReadBackAfterTheDatastoreIsOpenedAgain()
        {
            DatastoreSpec dsSpec = TestEnv.StartServices();
            Form main = StartMain();
            // The ids are made here so the second half, after the restart, looks up the same rows.
            Guid projId, drngId = Guid.NewGuid(), msrmntId = Guid.NewGuid();
            try
            {
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, "P001", "First project"));
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                projId = proj.ProjGID;
                // The three arrays pair by index: each DataItem goes with the project id at the
                // same place and its load parameters.
                DataSet ds = proj.Services.LoadData(proj.OperationId, null, new[] { DataItem.Drawings, DataItem.Measurements }, new[] { projId.ToString(), projId.ToString() },
                    new object[] { new DrawingsLoadParams { LoadEmpty = true }, new MeasurementsLoadParams { LoadEmpty = true } }, ObjectUseMode.Update);
                DataRow drng = ds.Tables["Drawings"].NewRow();
                drng["DRNGGID"] = drngId; drng["DRNGProjGID"] = projId; drng["DRNGDrawingGID"] = Guid.Empty; drng["DRNGTitle"] = "Ground floor";
                ds.Tables["Drawings"].Rows.Add(drng);
                DataRow m = ds.Tables["Measurements"].NewRow();
                m["MSRMNTGID"] = msrmntId; m["MSRMNTProjGID"] = projId; m["MSRMNTDRNGGID"] = drngId; m["MSRMNTDescr"] = "Walls"; m["MSRMNTValue"] = 12.5;
                ds.Tables["Measurements"].Rows.Add(m);
                proj.Services.SaveData(proj.OperationId, ds);
                // The project is closed before the window, so the restart finds no project open.
                Assert.True(MainFrmOperations.MainFrmOps.CloseProject());
                Assert.Null(MainFrmOperations.MainFrmOps.Proj);
            }
            finally
            {
                CloseMain(main);
            }

            // An empty string from Initialize means the datastore opened again; any other text
            // fails the test.
            Assert.Equal(string.Empty, exnServices.Initialize(SQLServerDBSpecFrm.GetDBSpec(true), false));
            main = StartMain();
            try
            {
                TestEnv.WithDialogs(() => Click(main, "bbiOpenProject"), f => ProjectListAnswer(f, "P001"));
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                Assert.Equal(projId, proj.ProjGID);
                Assert.Equal("Ground floor", proj.Services.ProjectsHostServices.LoadDrawing(drngId, "DRNGTitle").Rows[0]["DRNGTitle"]);
                // Select throws nothing when no row matches, but the [0] index then throws.
                DataRow m = proj.Measurements.Select("MSRMNTGID = '" + msrmntId + "'")[0];
                Assert.Equal("Walls", m["MSRMNTDescr"]);
                // The expected value is a boxed double, so a column of another numeric type would
                // compare unequal even at 12.5.
                Assert.Equal(12.5, m["MSRMNTValue"]);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // a main window with a new project of that code open in it
        internal static Form MainWithNewProject(string code)
        {
            Form main = StartMain();
            TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, code, code + " title"));
            return main;
        }


        internal static DataTable Query(string sql)
        {
            // With a project open, the query goes through its services. Without one, a Services
            // object is built over the same project datastore of the application services.
            return MainFrmOperations.MainFrmOps.Proj != null ? MainFrmOperations.MainFrmOps.Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t", sql)
                : new Services(new ExnDataStores { Proj = exnServices.ExnAppServices.ExnDataStores.Proj }).ProjectsHostServices.Datastore.CreateAndLoadDatatable("t", sql);
        }

        // a user maria, signed in at another station, holds the object objId in an operation of hers, in that mode
        static void HeldByMaria(string objId, Guid operationId, int mode)
        {
            // The user row is inserted first, because the second statement takes maria's UserGID
            // by her UserId.
            new Services(new ExnDataStores { Proj = exnServices.ExnAppServices.ExnDataStores.Proj }).AppMngmntHostServices.ExecScript(
                "INSERT INTO alcAMUsers (UserGID, UserId) VALUES ('" + Guid.NewGuid() + "', 'maria');" +
                "INSERT INTO alcAMObjectsInUse (OIUObjId, OIUOperationId, OIUUserGID, OIUMode) SELECT '" + objId + "', '" + operationId +
                "', UserGID, " + mode + " FROM alcAMUsers WHERE UserId = 'maria'");
        }

        // answers Mono's file dialog with a path (typed in the file name box, then its Open/Save button)
        internal static DialogResult FileAnswer(Form f, string path)
        {
            // The file name box is taken to be the only editable drop-down combo. Forms without
            // one are answered OK.
            ComboBox name = AllControls(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null)
                return DialogResult.OK;
            name.Text = path;
            // The ampersand of a mnemonic is stripped before comparing. First throws when the form
            // has neither an Open nor a Save button.
            Press(f, AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save"));
            return DialogResult.None;
        }

        static System.Collections.Generic.IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                // This walks depth first, yielding each control before its descendants.
                yield return child;
                foreach (Control x in AllControls(child))
                    yield return x;
            }
        }

        // ProjInfoFrm refuses an empty code and one the datastore has already: the message, and no project made
        [Fact]
        public void NewProjectRefusesAnEmptyOrExistingCode()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), Answers(msgs, f => NewProjectAnswer(f, "", "No code")));
                Assert.Contains(msgs, d => d.Contains("The code is empty"));
                msgs.Clear();
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), Answers(msgs, f => NewProjectAnswer(f, "P001", "Again")));
                Assert.Contains(msgs, d => d.Contains("the code already exists"));
                // The one row is the P001 made by MainWithNewProject; neither refused attempt
                // added a row.
                Assert.Equal(1, Query("SELECT * FROM alcPMProjects").Rows.Count);
                // Starting bbiNewProject closes the open project, so after the refusals none is
                // open.
                Assert.Null(MainFrmOperations.MainFrmOps.Proj);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiEdit__ProjectInfo: the new title saved, the project row reloaded and shown in the caption
        [Fact]
        public void EditProjectInfoSavesTheTitleAndTheCaptionShowsIt()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                TestEnv.WithDialogs(() => Click(main, "bbiEdit__ProjectInfo"), f => NewProjectAnswer(f, "P001", "Renamed"));
                Assert.Equal("Renamed", Query("SELECT ProjTitle FROM alcPMProjects").Rows[0][0]);
                Assert.Equal("Renamed", MainFrmOperations.MainFrmOps.Proj.ProjectData.Rows[0]["ProjTitle"]);
                Assert.Contains("Renamed", main.Text);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiEdit__ProjectInfo refuses the code of another project of the datastore
        [Fact]
        public void EditProjectInfoRefusesTheCodeOfAnotherProject()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                // P002 is now the open project, so the edit below tries to give it P001's code.
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, "P002", "Second"));
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiEdit__ProjectInfo"), Answers(msgs, f => NewProjectAnswer(f, "P001", "Second")));
                Assert.Contains(msgs, d => d.Contains("the code already exists"));
                // Only the original P001 row carries that code.
                Assert.Single(Query("SELECT * FROM alcPMProjects WHERE ProjCode = 'P001'").Rows);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // a project another station holds opens read-only in bbiEdit__ProjectInfo, with the holder named
        [Fact]
        public void AProjectLockedByAnotherStationOpensReadOnly()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                // The lock uses a new operation id, so it belongs to none of this station's
                // operations.
                HeldByMaria("ProjectData:" + MainFrmOperations.MainFrmOps.Proj.ProjGID, Guid.NewGuid(), 3);
                bool readOnly = false;
                TestEnv.WithDialogs(() => Click(main, "bbiEdit__ProjectInfo"), f =>
                {
                    readOnly = ((TextBox)f.Controls.Find("teProjTitle", true)[0]).ReadOnly;
                    // The read-only flag is read before cancelling, so nothing is saved.
                    return DialogResult.Cancel;
                });
                Assert.True(readOnly);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // a project another station has open is not opened by bbiOpenProject: the holder is named; the refused open leaves no
        // project behind: the station's own project is edited and refreshed with no message, and no lock of the refused one is taken
        [Fact]
        public void AProjectOpenOnAnotherStationIsNotOpened()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                Guid projId = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                Assert.True(MainFrmOperations.MainFrmOps.CloseProject());
                // This is the project-level lock, taken with an empty operation id, unlike the
                // ProjectData lock used in other tests.
                HeldByMaria("AppMngmntData:" + projId, Guid.Empty, 4);
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiOpenProject"), Answers(msgs, f => ProjectListAnswer(f, "P001")));
                Assert.Contains(msgs, d => d.Contains("in use by maria"));
                Assert.Null(MainFrmOperations.MainFrmOps.Proj);
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, "P002", "Second"));
                TestEnv.WithDialogs(() => Click(main, "bbiEdit__ProjectInfo"), Answers(msgs, f => NewProjectAnswer(f, "P002", "Renamed")));
                // Messages keep collecting across all three commands; the next line checks that
                // only the refusal of the open is among them.
                TestEnv.WithDialogs(() => Click(main, "bbiRefresh__Project"), Answers(msgs, f => DialogResult.OK));
                Assert.Contains("in use by maria", Assert.Single(msgs));
                Assert.Contains("Renamed", main.Text);
                // LIKE matches both lock prefixes. The single row is maria's, so the refused open
                // took no lock of its own.
                Assert.Single(Query("SELECT * FROM alcAMObjectsInUse WHERE OIUObjId LIKE '%" + projId + "%'").Rows);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // while another station holds the project data, bbiEdit__ProjectInfo's OK (read-only) and bbiRefresh__Project save nothing
        // and show no error box; her lock stays
        [Fact]
        public void EditAndRefreshOfProjectDataHeldByAnotherStationGoOnReadOnly()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                Guid projId = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                HeldByMaria("ProjectData:" + projId, Guid.NewGuid(), 3);
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiEdit__ProjectInfo"), Answers(msgs, f => NewProjectAnswer(f, "P001", "Renamed")));
                TestEnv.WithDialogs(() => Click(main, "bbiRefresh__Project"), Answers(msgs, f => DialogResult.OK));
                // Exactly one message across both commands: the read-only notice from the edit,
                // with none from the refresh.
                Assert.Equal(new[] { "The data are locked by maria; they open read-only." }, msgs);
                // "P001 title" is the title MainWithNewProject gave: the code plus " title".
                Assert.Equal("P001 title", Query("SELECT ProjTitle FROM alcPMProjects").Rows[0][0]);
                Assert.Single(Query("SELECT * FROM alcAMObjectsInUse WHERE OIUObjId = 'ProjectData:" + projId + "'").Rows);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiList__MeasurementCategs: the project starts with a default category; one added in the grid is saved and reloaded in the project
        [Fact]
        public void CategoriesAddedInTheGridAreSavedAndReloaded()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                Assert.Equal("Category 1", proj.Categories.Rows[0]["MCDescr"]);
                TestEnv.WithDialogs(() => Click(main, "bbiList__MeasurementCategs"), f =>
                {
                    // The row is added straight to the grid's DataTable; returning OK then saves
                    // it.
                    DataTable dt = (DataTable)((GridControl)f.Controls.Find("xgProject", true)[0]).DataSource;
                    DataRow r = dt.NewRow();
                    r["MCDescr"] = "Concrete";
                    dt.Rows.Add(r);
                    return DialogResult.OK;
                });
                // Two rows: the default category and "Concrete".
                Assert.Equal(2, Query("SELECT * FROM alcPMCategories WHERE MCProjGID = '" + proj.ProjGID + "'").Rows.Count);
                Assert.Single(proj.Categories.Select("MCDescr = 'Concrete'"));
            }
            finally
            {
                CloseMain(main);
            }
        }

        // the project's measurement parameters are a licensed feature: the licence refuses, the bar item stays hidden
        [Fact]
        public void ProjectMeasurementParametersStayHiddenWithoutLicence()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                Assert.Equal(BarItemVisibility.Never, ((IMainFrm)main).BarManager.Items["bbiProjectMeasurementParameters"].Visibility);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiRefresh__Project reloads the project: a category another station added shows
        [Fact]
        public void RefreshReloadsWhatAnotherStationSaved()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                Assert.Single(proj.Categories.Rows);
                proj.Services.ProjectsHostServices.ExecScript("INSERT INTO alcPMCategories (MCGID, MCProjGID, MCDescr) VALUES ('" + Guid.NewGuid() + "', '" + proj.ProjGID + "', 'Steel')");
                TestEnv.WithDialogs(() => Click(main, "bbiRefresh__Project"));
                Assert.Equal(2, proj.Categories.Rows.Count);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiDeleteX__Project: the open project is refused; another one, once confirmed, leaves the datastore with its rows
        [Fact]
        public void DeleteProjectRemovesAnotherProjectButNotTheOpenOne()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                Guid p1 = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                Assert.Single(MainFrmOperations.MainFrmOps.Proj.Categories.Rows);
                TestEnv.WithDialogs(() => Click(main, "bbiNewProject"), f => NewProjectAnswer(f, "P002", "Second"));
                Guid p2 = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                var msgs = new System.Collections.Generic.List<string>();
                // Message boxes are answered Yes by Answers before this runs. The "Projects" list
                // gets the pick, and any other form is cancelled.
                TestEnv.WithDialogs(() => Click(main, "bbiDeleteX__Project"), Answers(msgs, f => f.Text == "Projects" ? ProjectListAnswer(f, "P002") : DialogResult.Cancel));
                Assert.Contains(msgs, d => d.Contains("The project is open"));
                Assert.Equal(2, Query("SELECT * FROM alcPMProjects").Rows.Count);
                msgs.Clear();
                // P002 is the open project now, so deleting P001 goes ahead once confirmed.
                TestEnv.WithDialogs(() => Click(main, "bbiDeleteX__Project"), Answers(msgs, f => f.Text == "Projects" ? ProjectListAnswer(f, "P001") : DialogResult.Cancel));
                // Single throws unless exactly one project row is left.
                Assert.Equal(p2, (Guid)Query("SELECT ProjGID FROM alcPMProjects").Rows.Cast<DataRow>().Single()[0]);
                Assert.Empty(Query("SELECT * FROM alcPMCategories WHERE MCProjGID = '" + p1 + "'").Rows);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiDeleteX__Project of a project another station has open (its open-project lock, which outlasts her dialogs) is refused with
        // the holder named: the project and the holder's lock stay, no lock of this station
        [Fact]
        public void DeleteProjectOfAProjectOpenOnAnotherStationIsRefused()
        {
            TestEnv.StartServices();
            Form main = MainWithNewProject("P001");
            try
            {
                Guid projId = MainFrmOperations.MainFrmOps.Proj.ProjGID;
                Assert.True(MainFrmOperations.MainFrmOps.CloseProject());
                HeldByMaria("AppMngmntData:" + projId, Guid.Empty, 4);
                var msgs = new System.Collections.Generic.List<string>();
                // The refusal comes out of WithDialogs as a TargetInvocationException; the message
                // naming the holder is on its inner exception.
                Assert.Contains("in use by maria", Assert.Throws<System.Reflection.TargetInvocationException>(() => TestEnv.WithDialogs(() => Click(main, "bbiDeleteX__Project"),
                    Answers(msgs, f => ProjectListAnswer(f, "P001")))).InnerException.Message);
                Assert.Single(Query("SELECT * FROM alcPMProjects").Rows);
                Assert.Single(Query("SELECT * FROM alcAMObjectsInUse WHERE OIUObjId LIKE '%" + projId + "%'").Rows);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiExport__Project writes the project to a file that bbiImport__Project of another datastore adds, once
        [Fact]
        public void AnExportedProjectIsImportedIntoAnotherDatastoreOnce()
        {
            TestEnv.StartServices();
            // A new name per run keeps runs from reading each other's export.
            string file = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid() + ".xml");
            Form main = MainWithNewProject("P001");
            ProjectDomain exported = MainFrmOperations.MainFrmOps.Proj;
            Guid projId = exported.ProjGID, drngId = Guid.NewGuid();
            try
            {
                DataSet ds = exported.Services.LoadData(exported.OperationId, null, new[] { DataItem.Drawings }, new[] { projId.ToString() },
                    new object[] { new DrawingsLoadParams { LoadEmpty = true, SelectAllFields = true } }, ObjectUseMode.Update);
                // The values go in the column order of the table loaded with SelectAllFields, with
                // the document bytes last.
                ds.Tables[0].Rows.Add(drngId, projId, Guid.Empty, "Ground floor", new byte[] { 1, 2, 3 });
                exported.Services.SaveData(exported.OperationId, ds);
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiExport__Project"), Answers(msgs, f => FileAnswer(f, file)));
                Assert.Contains(msgs, d => d.Contains("export has been completed"));
            }
            finally
            {
                CloseMain(main);
            }

            // A second StartServices gives the datastore the project is imported into.
            TestEnv.StartServices();
            main = StartMain();
            try
            {
                var msgs = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Click(main, "bbiImport__Project"), Answers(msgs, f => FileAnswer(f, file)));
                Assert.Contains(msgs, d => d.Contains("import has been completed"));
                msgs.Clear();
                // The second import of the same file is refused because the code already exists.
                TestEnv.WithDialogs(() => Click(main, "bbiImport__Project"), Answers(msgs, f => FileAnswer(f, file)));
                Assert.Contains(msgs, d => d.Contains("the code already exists"));
                TestEnv.WithDialogs(() => Click(main, "bbiOpenProject"), f => ProjectListAnswer(f, "P001"));
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                Assert.Equal(projId, proj.ProjGID);
                Assert.Equal("P001 title", proj.ProjectData.Rows[0]["ProjTitle"]);
                // One category, the default, shows the import added it once.
                Assert.Single(proj.Categories.Rows);
                // "*" loads every field, so the document bytes are read back after the round trip
                // through the file.
                Assert.Equal(new byte[] { 1, 2, 3 }, proj.Services.ProjectsHostServices.LoadDrawing(drngId, "*").Rows[0]["DRNGDoc"]);
            }
            finally
            {
                CloseMain(main);
            }
        }

        // bbiExportA__Measurements of the measurements panel: MeasurementsFrm lists the project's measurements, and its
        // Export to Excel (bbiXLS) writes them with the captions of the grid and the titles of the sheet and category
        [Fact]
        public void ExportMeasurementsWritesTheListToExcel()
        {
            ProjectDomain proj;
            Guid sheetId;
            VectorDraw.Professional.vdObjects.vdDocument doc;
            Form main = MeasurementTests.StartWithSheet(out proj, out sheetId, out doc);
            string file = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                Msrmnt2d walls = MeasurementTests.NewMeasurement(proj, sheetId, doc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "", "");
                // The open polyline runs (0,0) to (3,0) to (3,4), so its length is 3 + 4 = 7; this
                // is the quantity checked below.
                MeasurementTests.AddFigure(walls, MeasurementTests.Polyline(doc, false, 0, 0, 0, 3, 0, 0, 3, 4, 0), 1);
                TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(walls, true, true, false));
                MainCtrl panel = AllControls(main).OfType<MainCtrl>().Single();
                // The panel's bar manager is a private field and is read by reflection.
                var bm = (BarManager)typeof(MainCtrl).GetField("bmMain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
                TestEnv.WithDialogs(() => bm.Items["bbiExportA__Measurements"].PerformClick(), f =>
                {
                    if (f is MeasurementsFrm)
                    {
                        var fbm = (BarManager)typeof(MeasurementsFrm).GetField("bmMeasurements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                        // PerformClick runs the export, with its Save As and message boxes, before
                        // the form's result is set and it closes.
                        f.BeginInvoke(new Action(() => { fbm.Items["bbiXLS"].PerformClick(); f.DialogResult = DialogResult.OK; }));
                        return DialogResult.None;
                    }
                    // the file to save, then no to opening it
                    return f.Text == "Save As" ? MeasurementTests.SaveAs(f, file) : DialogResult.No;
                });
                using (var fs = File.OpenRead(file))
                {
                    var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(fs).GetSheetAt(0);
                    // The header's first six cells are the grid captions, in order.
                    Assert.Equal("Drawing Sheet Category Description Unit Quantity", string.Join(" ", sheet.GetRow(0).Cells.Take(6).Select(c => c.StringCellValue)));
                    Assert.Equal("Plan Sheet 1 Category 1 Walls m", string.Join(" ", sheet.GetRow(1).Cells.Take(5).Select(c => c.StringCellValue)));
                    // Cell 5 is the quantity, 7 from the polyline above.
                    Assert.Equal(7, sheet.GetRow(1).GetCell(5).NumericCellValue);
                }
            }
            finally
            {
                MeasurementTests.Close(main);
                // The file is deleted after the window closes, whether or not the asserts passed.
                File.Delete(file);
            }
        }
    }
}
