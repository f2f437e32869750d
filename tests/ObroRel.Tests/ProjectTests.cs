using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class ProjectTests
    {
        // fills the code and title of ProjInfoFrm and presses its OK button (which checks them)
        static DialogResult NewProjectAnswer(Form f, string code, string title)
        {
            if (f.Name != "ProjInfoFrm")
                return DialogResult.OK;
            f.Controls.Find("teProjCode", true)[0].Text = code;
            f.Controls.Find("teProjTitle", true)[0].Text = title;
            ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
            return DialogResult.None;
        }

        static void Click(Form main, string item)
        {
            ((IMainFrm)main).BarManager.Items[item].PerformClick();
        }

        // bbiNewProject: the code and title asked, the project created in the datastore and opened in the main window with its panels
        [Fact]
        public void NewProjectCreatesTheProjectAndOpensItInTheMainWindow()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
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
                main.Dispose();
                exnServices.Terminate();
            }
        }
    }
}
