using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ILStandardLIB;
using ILVSLib;
using ObroRel.Main;
using ObroRel.Main.Ribbon;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class StartTests
    {
        // App.config's UseBarForm as ViewMode.Init reads it (the tests' configuration has none: the ribbon window), set
        // in the configuration that Mono's ConfigurationManager has loaded
        static void UseBarForm(string value)
        {
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var cfg = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            cfg.AppSettings.Settings.Remove("UseBarForm");
            if (value != null)
                cfg.AppSettings.Settings.Add("UseBarForm", value);
        }

        // Program's main window shown: its Load lays it out, prepares the captions and posts AfterLoad, which asks for
        // the sign-in (answered by answer); returns the dialogs seen
        static System.Collections.Generic.List<string> Show(Form main, Func<Form, DialogResult> answer)
        {
            return TestEnv.WithDialogs(() =>
            {
                main.Show();
                for (int i = 0; i < 3; i++)
                    Application.DoEvents();
            }, answer);
        }

        // fills SignInFrm with the user and password and presses its OK button, which signs in or shows the refusal
        static DialogResult SignIn(Form f, string user, string password)
        {
            if (f.Name != "SignInFrm")
                return DialogResult.OK;
            f.Controls.Find("teUserId", true)[0].Text = user;
            f.Controls.Find("tePassword", true)[0].Text = password;
            Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
            return DialogResult.None;
        }

        // presses the button once the dialog's own loop runs (a dialog it opens is then answered too)
        static void Press(Form f, Button b, Action then = null)
        {
            f.BeginInvoke((MethodInvoker)(() => { b.PerformClick(); then?.Invoke(); }));
        }

        static Button ButtonOf(Control c, string text)
        {
            foreach (Control child in c.Controls)
            {
                Button b = child as Button ?? ButtonOf(child, text);
                if (b != null && b.Text == text)
                    return b;
            }
            return null;
        }

        // the main window closed as the user closes it: its operations leave the notifications (another test's window
        // would not be theirs), then disposed
        static void Close(Form main)
        {
            main.Close();
            main.Dispose();
        }

        static DataTable Users(string where)
        {
            return exnServices.ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User", "Select * From alcAMUsers Where " + where);
        }

        // Program's start: datastore from the settings, services, the main window with its bar items routed by MainFrmActions.
        [Fact]
        public void StartMakesTheMainFormWithItsBarItemsRoutedToTheActions()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                IMainFrm mainFrm = (IMainFrm)main;
                Assert.Same(main, ILVSLib.ilLIB.MainForm);
                BarItem newProject = mainFrm.BarManager.Items["bbiNewProject"];
                Assert.NotNull(newProject);
                // the click reaches MainFrmActions.bbiNewProject, which opens the new project's dialog
                var dialogs = TestEnv.WithDialogs(() => newProject.PerformClick());
                Assert.Contains(dialogs, d => d.Contains("Title"));
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }

        // Both main windows (UseBarForm 1: bars, 0: ribbon) load, sign admin in and set their items: captions from the
        // strings file, the licence-gated items hidden, the project's items disabled until a project opens; Exit is
        // shown on the ribbon only
        [Theory]
        [InlineData("1", typeof(ExnMainFrm))]
        [InlineData("0", typeof(ExnMainRBFrm))]
        public void TheMainWindowSignsAdminInAndSetsItsItems(string useBarForm, Type formType)
        {
            TestEnv.StartServices();
            UseBarForm(useBarForm);
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Assert.IsType(formType, main);
                Show(main, f => SignIn(f, "admin", "admin"));
                BarManager bm = ((IMainFrm)main).BarManager;
                Assert.True(MainFrmOperations.MainFrmOps.UserIsLogged);
                Assert.Equal(Users("UserId = 'admin'").Rows[0]["UserGID"].ToString(), ilLIB.AppFlags.UserGID);
                Assert.Equal("ExtrAXION 6.2.402.21 (User=admin)", main.Text);
                Assert.Equal("New project", bm.Items["bbiNewProject"].Caption);
                Assert.True(bm.Items["bbiNewProject"].Enabled);
                Assert.False(bm.Items["bbiEdit__ProjectInfo"].Enabled);
                Assert.Equal(BarItemVisibility.Never, bm.Items["bbiWBSEdit"].Visibility);
                Assert.Equal(BarItemVisibility.Never, bm.Items["bbiLibShapes"].Visibility);
                Assert.Equal(BarItemVisibility.Always, bm.Items["bbiUsers"].Visibility);
                Assert.Equal(useBarForm == "0" ? BarItemVisibility.Always : BarItemVisibility.Never, bm.Items["bbiExit"].Visibility);
            }
            finally
            {
                UseBarForm(null);
                Close(main);
                exnServices.Terminate();
            }
        }

        // A wrong password is refused with WrongUserData; when the user then gives up, the program ends
        [Fact]
        public void AWrongPasswordIsRefusedAndGivingUpEndsTheProgram()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            Form signIn = null;
            try
            {
                string message = null;
                Show(main, f =>
                {
                    if (f.Name == "SignInFrm")
                        return SignIn(signIn = f, "admin", "nimda");
                    // the message box (Mono's draws its text, kept in a field)
                    message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    signIn.DialogResult = DialogResult.Cancel;
                    return DialogResult.OK;
                });
                Assert.Equal("Wrong user data.", message);
                Assert.False(MainFrmOperations.MainFrmOps.UserIsLogged);
                Assert.True(main.IsDisposed);
                Assert.Null(ilLIB.MainForm);
            }
            finally
            {
                Application.DoEvents(); // takes the quit message that Application.Exit posts
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // bbiUsers: a new user added in UserInfoFrm from UsersFrm signs in; not an administrator, the users' item is hidden
        [Fact]
        public void AUserAddedInUsersSignsInWithoutTheAdministratorsItems()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                BarManager bm = ((IMainFrm)main).BarManager;
                TestEnv.WithDialogs(() => bm.Items["bbiUsers"].PerformClick(), f =>
                {
                    if (f.Name == "UsersFrm")
                        Press(f, ButtonOf(f, "New"), () => f.DialogResult = DialogResult.Cancel);
                    else if (f.Name == "UserInfoFrm")
                    {
                        f.Controls.Find("teUserId", true)[0].Text = "maria";
                        f.Controls.Find("teUserName", true)[0].Text = "Maria";
                        f.Controls.Find("tePassword", true)[0].Text = "m1";
                        f.Controls.Find("teConfirmPassword", true)[0].Text = "m1";
                        Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
                    }
                    return DialogResult.None;
                });
                Assert.False((bool)Users("UserId = 'maria'").Rows[0]["UserIsAdmin"]);

                TestEnv.WithDialogs(MainFrmOperations.MainFrmOps.AfterLoad, f => SignIn(f, "maria", "m1"));
                Assert.Equal("ExtrAXION 6.2.402.21 (User=maria)", main.Text);
                Assert.Equal(BarItemVisibility.Never, bm.Items["bbiUsers"].Visibility);
                Assert.Equal(BarItemVisibility.Always, bm.Items["bbiUserEdit"].Visibility);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
                ilLIB.AppFlags.UserIsAdmin = true;
            }
        }

        // Exit (bbiExit on the ribbon): the window closes, keeping its layout; the services' end signs the user out
        [Fact]
        public void ExitClosesTheMainWindowAndTerminateSignsTheUserOut()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                ((IMainFrm)main).BarManager.Items["bbiExit"].PerformClick();
                Assert.True(main.IsDisposed);
                Assert.Null(ilLIB.MainForm);
                Assert.Equal("12D9F546-C048-4D97-A73D-8D163F6DBC98",
                    ilStandardLIB.ReadSetting(@"Layout\Extraxion\ExnMainRBFrm", "$Version", "", Microsoft.Win32.RegistryValueKind.String));
                Assert.True((bool)Users("UserId = 'admin'").Rows[0]["UserIsLogged"]);
                exnServices.Terminate();
                exnServices.Initialize(SQLServerDBSpecFrm.GetDBSpec(true), false);
                Assert.False((bool)Users("UserId = 'admin'").Rows[0]["UserIsLogged"]);
            }
            finally
            {
                Application.DoEvents(); // takes the quit message that Application.Exit posts
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // bbiSpecifyDB: a new database made in SQLServerDBSpecFrm (a server's database: a datastore of that name in the
        // data folder) becomes the datastore, the user signs in to it anew, and the next start opens it; a password that holds
        // a semicolon is kept whole
        [Fact]
        public void ANewDatabaseChosenInSpecifyDBIsSignedInToAndOpensAtTheNextStart()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                var dialogs = SpecifyDB(main, f => ServerDB(f, 0, "projdb", "pa;ss"));
                Assert.Contains(dialogs, d => d.StartsWith("Sign in"));
                Assert.Equal("projdb", exnServices.ExnAppServices.ExnDataStores.Proj.DBName);
                Assert.Equal("pa;ss", exnServices.ExnAppServices.ExnDataStores.Proj.ServerPassword);
                Assert.True(MainFrmOperations.MainFrmOps.UserIsLogged);
                Assert.True((bool)Users("UserId = 'admin'").Rows[0]["UserIsLogged"]);
                var next = SQLServerDBSpecFrm.GetDBSpec(true);
                Assert.Equal("projdb", next.DBName);
                Assert.Equal("pa;ss", next.ServerPassword);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
                ilAppSettings.AppSettings.ConnectionString = "";
            }
        }

        // Settings › Select database (bbiSpecifyDB): fill answers SQLServerDBSpecFrm, then the sign-in to the datastore chosen
        static System.Collections.Generic.List<string> SpecifyDB(Form main, Action<Form> fill)
        {
            return TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiSpecifyDB"].PerformClick(), f =>
            {
                if (f.Name != "SQLServerDBSpecFrm")
                    return SignIn(f, "admin", "admin");
                fill(f);
                return DialogResult.None;
            });
        }

        // server "srv" (Windows authentication, or with a password the user "sa"), a New (mode 0) or an Existing (1) database of
        // that name, OK
        static void ServerDB(Form f, int mode, string name, string password = null)
        {
            f.Controls.Find("teServerName", true)[0].Text = "srv";
            ((RadioGroup)f.Controls.Find("rgAuthentication", true)[0]).SelectedIndex = password == null ? 0 : 1;
            f.Controls.Find("teDBUser", true)[0].Text = password == null ? "" : "sa";
            f.Controls.Find("teDBUserPassword", true)[0].Text = password ?? "";
            ((RadioGroup)f.Controls.Find("rgSelectDBMode", true)[0]).SelectedIndex = mode;
            f.Controls.Find(mode == 0 ? "teDBName" : "cbDatabases", true)[0].Text = name;
            Press(f, (Button)f.Controls.Find("sbOK", true)[0]);
        }

        // bbiSpecifyDB's Switch to the local database is kept: the next start opens the local datastore; a server's
        // database chosen after it opens again at the next start
        [Fact]
        public void TheLocalDatabaseSwitchedToInSpecifyDBOpensAtTheNextStart()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                SpecifyDB(main, f => ServerDB(f, 0, "projdb"));
                SpecifyDB(main, f => Press(f, (Button)f.Controls.Find("sbToSingleUser", true)[0]));
                Assert.True(SQLServerDBSpecFrm.GetDBSpec(true).IsSingleUser);
                SpecifyDB(main, f => ServerDB(f, 1, "projdb"));
                Assert.Equal("projdb", SQLServerDBSpecFrm.GetDBSpec(true).DBName);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
                ilAppSettings.AppSettings.ConnectionString = "";
            }
        }

        // bbiUserEdit: the signed-in user's own data in UserInfoFrm; the new password is the one the next sign-in takes
        [Fact]
        public void TheSignedInUserChangesHisPasswordInUserEdit()
        {
            ILVSLib.Datastores.DatastoreSpec dsSpec = TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                string userId = null;
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiUserEdit"].PerformClick(), f =>
                {
                    userId = f.Controls.Find("teUserId", true)[0].Text;
                    f.Controls.Find("tePassword", true)[0].Text = "s3cret";
                    f.Controls.Find("teConfirmPassword", true)[0].Text = "s3cret";
                    Press(f, (Button)f.Controls.Find("btnOk", true)[0]);
                    return DialogResult.None;
                });
                Assert.Equal("admin", userId);
                exnServices.Terminate();
                exnServices.Initialize(dsSpec, false);
                Assert.Equal(ilLIB.AppFlags.UserGID, Login.DoLogin("admin", "s3cret"));
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }

        // bbiSelectLanguage: the language chosen in SelectLangFrm is kept for the next start (LanguageChange says so)
        [Fact]
        public void TheLanguageChosenIsKeptForTheNextStart()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                string message = null;
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiSelectLanguage"].PerformClick(), f =>
                {
                    if (f.Name == "SelectLangFrm")
                    {
                        ListBox languages = (ListBox)f.Controls.Find("lbLanguages", true)[0];
                        languages.SelectedIndex = languages.FindStringExact("English");
                        return DialogResult.OK;
                    }
                    message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    return DialogResult.OK;
                });
                Assert.Equal("The language will change the next time the application starts.", message);
                Assert.Contains("Lang=en", File.ReadAllLines(ilStandardLIB.AppDataFolder + "AppSettings.txt"));
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }

        // bbiAbout: AboutFrm names the product; the licence refuses, so no product key and no activation; its link opens
        // the licence agreement (exnLicenseAgreementFrm)
        [Fact]
        public void AboutNamesTheProductAndOpensTheLicenceAgreement()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                string product = null, key = null, agreement = null;
                bool activate = true;
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiAbout"].PerformClick(), f =>
                {
                    if (f is AboutFrm)
                    {
                        product = f.Controls.Find("lblProduct", true)[0].Text;
                        key = f.Controls.Find("teLicense", true)[0].Text;
                        Control link = f.Controls.Find("hleEULA", true)[0];
                        activate = f.Controls.Find("hleActivateProduct", true)[0].Visible;
                        // the link clicked once the form runs; the agreement it opens is answered meanwhile
                        f.BeginInvoke((MethodInvoker)(() =>
                        {
                            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { EventArgs.Empty });
                            f.DialogResult = DialogResult.OK;
                        }));
                        return DialogResult.None;
                    }
                    agreement = f.Name + ": " + f.Controls.Find("teAgreement", true)[0].Text;
                    return DialogResult.OK;
                });
                Assert.Equal("ExtrAXION 6.2.402.21", product);
                Assert.Equal("", key);
                Assert.False(activate);
                Assert.StartsWith("exnLicenseAgreementFrm: This program is licensed, not sold.", agreement);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }

        // bbiHelp and bbiManual: the product's help and manual (DocNamePath: Documentation\<language> of the program's
        // folder) are not installed here; each item names the file it looked for
        [Fact]
        public void HelpAndManualNameTheFilesTheyDoNotFind()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                var messages = new System.Collections.Generic.List<string>();
                foreach (string item in new[] { "bbiHelp", "bbiManual" })
                    TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items[item].PerformClick(), f =>
                    {
                        messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        return DialogResult.OK;
                    });
                // the help viewer's own message (Mono's Help.ShowHelp), then the program's
                Assert.Matches(@"Documentation.en.HelpManual\.chm", messages[0]);
                Assert.Matches(@"^The file .*Documentation.en.UserManual\.pdf is not here\.$", messages[1]);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }

        // bbiExportExnLog: the events log, with the fault the program has logged, copied to the file the user names
        [Fact]
        public void ExportEventsLogCopiesTheLoggedFaultsToTheFileChosen()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            string file = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".log");
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                ilLIB.HandleExceptions(new InvalidOperationException("Logged fault"), false);
                string message = null;
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiExportExnLog"].PerformClick(), f =>
                {
                    if (f.Text == "Save As")
                        return MeasurementTests.SaveAs(f, file);
                    message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    return DialogResult.OK;
                });
                Assert.Equal("The log file has been exported.", message);
                Assert.Contains("System.InvalidOperationException: Logged fault", File.ReadAllText(file));
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
                File.Delete(file);
            }
        }

        // The main window keeps its place and size: closed, then started again, it opens where the user left it
        [Fact]
        public void TheMainWindowOpensWhereItWasClosed()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            var bounds = new System.Drawing.Rectangle(40, 30, 900, 650);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                main.WindowState = FormWindowState.Normal;
                main.Bounds = bounds;
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
            Assert.Equal(string.Empty, exnServices.Initialize(SQLServerDBSpecFrm.GetDBSpec(true), false));
            main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                Show(main, f => SignIn(f, "admin", "admin"));
                Assert.Equal(FormWindowState.Normal, main.WindowState);
                Assert.Equal(bounds.Size, main.Size);
            }
            finally
            {
                Close(main);
                exnServices.Terminate();
            }
        }
    }
}
