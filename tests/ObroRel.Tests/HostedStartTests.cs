using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.InterfacesToApps;
using ObroRel.InterfacesToApps.nmtxPluginInterface;
using ObroRel.Main;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    // The program started by a host: the hosted window (Program.Main with the host's parameter string, AppInterfaceBase)
    public class HostedStartTests
    {
        // the text of a message box (Mono's draws it, kept in a field), else the form's caption
        static string MessageOf(Form f)
        {
            // The field is read by reflection because it is not public. A form without it, or with
            // it null, gives its caption instead.
            return (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) ?? f.Text;
        }

        // what a host's start changes for the whole program put back as a stand-alone start has it
        internal static void Unhost()
        {
            // A new AppSpecFlags has the stand-alone defaults. Only writable properties are
            // copied, and into the object AppSpec.Flags already holds, so that object stays the
            // same one.
            var fresh = new AppSpec.AppSpecFlags();
            foreach (PropertyInfo p in typeof(AppSpec.AppSpecFlags).GetProperties().Where(p => p.CanWrite))
                p.SetValue(AppSpec.Flags, p.GetValue(fresh));
            // Without this, the next test would find the host's interface still set.
            AppSpec.Intfc = null;
            ilStandardLIB.ApplicationName = "Extraxion";
            ilLIB.EnableGarbageCollection = true;
            ilLIB.AppFlags.EnableWPs = true;
            ilLIB.AppFlags.ShowWPCodeOnMainForm = false;
        }

        // a project made in the host's datastore, as the host keeps one there for the program to open
        static void HostProject(DatastoreSpec ds, string code)
        {
            // The project is stored under its own new id. The test fails here when the host's
            // datastore can't take it.
            Assert.True(new Services(new ExnDataStores { Proj = ds }).ProjectsHostServices.SetupNewProject(Guid.NewGuid(), "", code, "Host's project", null));
        }

        // Program.Main with ace's parameter string goes the hosted way and ends at the licence check (the stand-in
        // refuses): "Licensing problem" goes to the host through the named pipe, whose error Mono's WCF shows; no window
        [Fact]
        public void AceStartEndsAtTheLicenceCheck()
        {
            TestEnv.NewDataFolder();
            // The services of an earlier test are stopped, so the start below begins from none.
            exnServices.Terminate(false);
            try
            {
                string message = null;
                // Main is non-public and static, so it is reached by name. Renaming Program or
                // Main breaks this lookup, not the build.
                MethodInfo main = typeof(MainFrmOperations).Assembly.GetType("ObroRel.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                // The string array is wrapped in an object array so Invoke hands it over as Main's
                // single argument, not as separate arguments.
                var seen = TestEnv.WithDialogs(() => main.Invoke(null, new object[] { new[] { "Host=Ace;Data Source=localhost;Initial catalog=AceTry;User Id=u;Password=p" } }),
                    f => { message = MessageOf(f); return DialogResult.OK; });
                // The host's interface is already set when the start stops, so it is made before
                // the licence check.
                Assert.IsType<aceInterfaceV2>(AppSpec.Intfc);
                Assert.StartsWith("CreateExnServiceClient error", message);
                // The only dialog is the pipe's error; no main window was shown.
                Assert.Single(seen);
                // The stop comes before the services start.
                Assert.False(CommonInfo.exnServicesInitialized);
            }
            finally { Unhost(); }
        }

        // Behind the licence check, Program.Main's hosted sequence for ace and Bizprac: flags, no non-UI call, the host's
        // datastore, and the hosted window, which opens the host's project once signed in (the pipe's errors answered)
        [Theory]
        [InlineData("Host=Ace;Data Source=localhost;Initial catalog=AceTry;Lang=en")]
        [InlineData("Host=Bizprac;Data Source=localhost;Initial catalog=BzTry;EstimateCode=E7")]
        public void HostedWindowOpensTheHostsProject(string prm)
        {
            TestEnv.NewDataFolder();
            exnServices.Terminate(false);
            // Cleared here and again in finally, so no window of another test carries over.
            ilLIB.MainForm = null;
            Form main = null;
            try
            {
                // These steps run in the order Program.Main runs them: interface, flags, non-UI
                // call, datastore, services. The project is made before the services start on that
                // datastore.
                Assert.True(AppInterfaceBase.InitAppInterface(prm));
                AppSpec.Intfc.InitAppFlags();
                Assert.False(AppSpec.Intfc.NonUICall());
                DatastoreSpec ds = AppSpec.Intfc.GetDsSpec();
                HostProject(ds, "H1");
                // An empty string is Initialize's answer when the start went through.
                Assert.Equal(string.Empty, exnServices.Initialize(ds, false));
                TestEnv.WithDialogs(() => main = ViewMode.Init(Guid.NewGuid(), AppSpec.Intfc.ProjectUISpec, true), f => DialogResult.OK);
                MeasurementTests.ShowSignedIn(main);
                // Twenty rounds of the message loop let the queued opening of the project run. The
                // pipe's errors show as dialogs, answered OK.
                TestEnv.WithDialogs(() => { for (int i = 0; i < 20; i++) Application.DoEvents(); }, f => DialogResult.OK);
                Assert.False(main.IsDisposed);
                Assert.Equal("H1", MainFrmOperations.MainFrmOps.Proj.ProjCode);
            }
            finally
            {
                // Closing may raise dialogs, so it runs inside WithDialogs. main stays null when
                // Init failed.
                TestEnv.WithDialogs(() => { main?.Close(); main?.Dispose(); }, f => DialogResult.OK);
                ilLIB.MainForm = null;
                exnServices.Terminate();
                Unhost();
            }
        }

        // cxn, amp and prjv hand their datastore in the parameter string: GetDsSpec gives it, and the services start on it
        [Theory]
        [InlineData("Host=Cxn;Data Source=localhost;Initial catalog=CxnTry")]
        [InlineData("Host=Amp;Data Source=localhost;Initial catalog=AmpTry")]
        [InlineData("Host=Prjv;Data Source=localhost;Initial catalog=PrjvTry")]
        public void HostsGiveTheirDatastore(string prm)
        {
            TestEnv.NewDataFolder();
            try
            {
                Assert.True(AppInterfaceBase.InitAppInterface(prm));
                Assert.Equal(string.Empty, exnServices.Initialize(AppSpec.Intfc.GetDsSpec(), false));
                // The expected name is read from the same parameter string, so each row checks its
                // own catalog.
                Assert.Equal(ilLIB.ReadToken("Initial catalog", prm, ";"), exnServices.ExnAppServices.ExnDataStores.Proj.DBName);
            }
            finally
            {
                exnServices.Terminate();
                Unhost();
            }
        }

        // the cxn host's calls through IcxnInterface: PrepareMeasurements starts the services on the host's datastore
        [Fact]
        public void CxnPreparesTheMeasurements()
        {
            TestEnv.NewDataFolder();
            try
            {
                IcxnInterface cxn = new cxnInterfaceV2();
                Assert.True(cxn.PrepareMeasurements("Host=Cxn;Data Source=localhost;Initial catalog=CxnHost"));
                // An empty flag means no error was reported.
                Assert.Equal("", cxn.flag);
                Assert.Equal("CxnHost", exnServices.ExnAppServices.ExnDataStores.Proj.DBName);
            }
            finally
            {
                exnServices.Terminate();
                Unhost();
            }
        }

        // Bizprac's non-UI call CopyProject without OriginalId/NewId says so and stops (no import is tried)
        [Fact]
        public void BizpracCopyWithoutIdsStops()
        {
            TestEnv.NewDataFolder();
            exnServices.Terminate(false);
            try
            {
                Assert.True(AppInterfaceBase.InitAppInterface("Host=Bizprac;Data Source=localhost;Initial catalog=BzTry;CopyProject=1;NewId=5"));
                var seen = new System.Collections.Generic.List<string>();
                TestEnv.WithDialogs(() => Assert.False(AppSpec.Intfc.NonUICall()), f => { seen.Add(MessageOf(f)); return DialogResult.OK; });
                Assert.Equal(new[] { "OriginalId and/or NewId not given" }, seen);
            }
            finally { Unhost(); }
        }

        // The nmtx host's start of the plug-in: InitPlugin refuses (the licence stand-in); behind the check, as InitPlugin
        // goes on when the licence allows, the host's project (made here in the plug-in's datastore) is opened by its code
        static nmtxPluginInterface NmtxWithProject(string code)
        {
            TestEnv.NewDataFolder();
            exnServices.Terminate(false);
            ilLIB.MainForm = null;
            var plugin = new nmtxPluginInterface();
            // InitPlugin stops at the licence. InitializeApplication below does by hand what it
            // does once the licence allows.
            Assert.False(plugin.InitPlugin("admin", null));
            Assert.Equal("Licensing problem", plugin.flag);
            ilLIB.InitializeApplication(true, "", -1);
            // Checked before the project is made, so the next check shows ProjectExists sees the
            // new one.
            Assert.False(plugin.ProjectExists(code, "Data Source=localhost"));
            HostProject(new DatastoreSpec { AppMode = ApplicationMode.amHost, ServerName = "localhost", DBName = "exnCostosDB" }, code);
            Assert.True(plugin.ProjectExists(code, "Data Source=localhost"));
            Assert.True(plugin.OpenProject(code, "Data Source=localhost"));
            Assert.True(plugin.IsProjectOpen(code));
            return plugin;
        }

        static void CloseNmtx(nmtxPluginInterface plugin, string code)
        {
            // The project is closed before the services it runs on are stopped.
            Assert.True(plugin.CloseProject(code));
            Assert.False(plugin.IsProjectOpen(code));
            exnServices.Terminate();
            Unhost();
        }

        // nmtx's AddDrawings adds the host's files to its project, into the project's folder (a new one when it has none)
        [Fact]
        public void NmtxAddsDrawings()
        {
            nmtxPluginInterface plugin = NmtxWithProject("N1");
            try
            {
                string png = DrawingsTests.Png(), png2 = DrawingsTests.Png();
                // The blank entry between the two files adds nothing: only two titles come back.
                // plugin.flag is the message shown when the call fails.
                Assert.True(plugin.AddDrawings("N1", new[] { png, " ", png2 }), plugin.flag);
                // Each drawing is joined to its tree entry, its folder, and the folder's own tree
                // entry. ObjPos orders the rows as the files were added.
                System.Data.DataTable dt = new Services(new ExnDataStores { Proj = exnServices.ExnAppServices.ExnDataStores.Proj }).ProjectsHostServices.Datastore
                    .CreateAndLoadDatatable("d", "SELECT d.DRNGTitle, f.FldrId, f.FldrDescr, ft.ObjParentGID, d.DRNGProjGID FROM alcPMDrawings d JOIN alcPMTrees t ON t.ObjGID = d.DRNGGID " +
                    "JOIN alcPMDrawingFolders f ON f.FldrId = t.ObjParentGID JOIN alcPMTrees ft ON ft.ObjGID = f.FldrId ORDER BY t.ObjPos");
                Assert.Equal(new[] { png, png2 }.Select(System.IO.Path.GetFileNameWithoutExtension), dt.Rows.Cast<System.Data.DataRow>().Select(r => r["DRNGTitle"].ToString()));
                // The folder's parent is the project itself, so the folder sits at the top level.
                Assert.All(dt.Rows.Cast<System.Data.DataRow>(), r => Assert.Equal(r["DRNGProjGID"].ToString(), r["ObjParentGID"].ToString()));
                Assert.Single(dt.Rows.Cast<System.Data.DataRow>().Select(r => r["FldrId"].ToString()).Distinct());
                // The folder's name comes from the resources, so it follows their language.
                Assert.Equal(RsrcMngr.ResourceMngr.rsrcGetMessage("NewFolder"), dt.Rows[0]["FldrDescr"]);
            }
            finally { CloseNmtx(plugin, "N1"); }
        }

        // the controls of c, all levels down
        static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            // Depth first, with each control listed before its children.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        // nmtx's measuring windows, MeasureQunatitiesOnBOQItems (modal) and AddMeasurementsToBOQTable, open the host's project
        // with their nmtx panels under the host's title once signed in; closed, they hand themselves to the host's closing
        [Fact]
        public void NmtxWindowsShowTheHostsProject()
        {
            nmtxPluginInterface plugin = NmtxWithProject("N2");
            var host = new Form { Text = "nmtx host" };
            try
            {
                host.Show();
                var seen = new System.Collections.Generic.List<string>();
                var events = new System.Collections.Generic.List<int>();
                nmtxPluginDefinitions.WindowEventsCallback wdwEvents = (id, ev, spec) => events.Add(ev);
                // The first window is modal, so the test can't act on it after the call. Every 100
                // ms the timer looks for a visible window with the project opened, records it and
                // closes it.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var f = Application.OpenForms.OfType<nmtxExnMainFrm>().FirstOrDefault(x => x.Visible);
                    if (f == null || MainFrmOperations.MainFrmOps.Proj?.UIController == null)
                        return;
                    seen.Add(f.GetType().Name + ": " + f.Text + ", " + MainFrmOperations.MainFrmOps.Proj.ProjCode + ", " +
                        string.Join(" ", All(f).Select(c => c.GetType().Name).Where(n => n.StartsWith("nmtx"))));
                    f.Close();
                };
                timer.Start();
                // nmtxExnMainFrm gets None, so WithDialogs leaves it open for the timer. Every
                // other dialog gets the sign-in answer.
                TestEnv.WithDialogs(() =>
                {
                    Assert.True(plugin.MeasureQunatitiesOnBOQItems("N2", (int)host.Handle, "ViewName=Items", new nmtxPluginDefinitions.BOQItem[0], new int[0],
                        new nmtxPluginDefinitions.WindowSpec { WdwTitle = "Measure N2" }, null, wdwEvents), plugin.flag);
                    Assert.True(plugin.AddMeasurementsToBOQTable("N2", (int)host.Handle, "ViewName=Items", new nmtxPluginDefinitions.WindowSpec { WdwTitle = "To BOQ N2" },
                        wdwEvents, null, null, false), plugin.flag);
                    // The second window is not modal: the loop waits up to 200 × 20 ms, about 4 s,
                    // for it.
                    for (int i = 0; i < 200 && seen.Count < 2; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                }, f => f is nmtxExnMainFrm ? DialogResult.None : MeasurementTests.SignInAnswer(f));
                timer.Dispose();
                Assert.Equal(new[] { "nmtxExnMainFrm: Measure N2, N2, nmtxMsrmntsTreeCtrl nmtxWBSTreeCtrl", "nmtxMeasurementsToBOQTableFrm: To BOQ N2, N2, nmtxMsrmntToBOQMsrmntsTreeCtrl" }, seen);
                // Each window reports 0 then 1, the first window's pair before the second's.
                Assert.Equal(new[] { 0, 1, 0, 1 }, events);
            }
            finally
            {
                // The host form goes before the project is closed and the program is put back.
                host.Dispose();
                CloseNmtx(plugin, "N2");
            }
        }
    }
}
