using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class StartTests
    {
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
                main.Dispose();
                exnServices.Terminate();
            }
        }
    }
}
