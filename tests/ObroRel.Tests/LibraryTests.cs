using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class LibraryTests
    {
        // The main window as Program makes it, signed in; the test runs with it, then it is closed.
        static void WithMainForm(Action<IMainFrm> test)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                // sign-in as admin, as the main window does after it loads; the buttons are set then
                TestEnv.WithDialogs(() => MainFrmOperations.MainFrmOps.AfterLoad(), f =>
                {
                    f.Controls["teUserId"].Text = "admin";
                    f.Controls["tePassword"].Text = "admin";
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                test((IMainFrm)main);
            }
            finally
            {
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // The table of the form's grid on the tab of that caption (the first grid when none is given)
        static DataTable GridTable(Control form, string name = null)
        {
            foreach (Control c in form.Controls)
            {
                if (c is GridControl && (name == null || c.Name == name))
                    return (DataTable)((GridControl)c).DataSource;
                DataTable t = GridTable(c, name);
                if (t != null)
                    return t;
            }
            return null;
        }

        // Library > Unit aliases: a new alias added in the form's grid is saved, and the library reads it at once
        [Fact]
        public void UnitAliasAddedInTheFormIsInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                BarItem item = mainFrm.BarManager.Items["bbiUnitAliases"];
                Assert.Equal(BarItemVisibility.Always, item.Visibility);
                Assert.Null(exnServices.ExnAppServices.Lib.UnitAliases.Select("Unit = 'dm'").FirstOrDefault());
                TestEnv.WithDialogs(() => item.PerformClick(), f =>
                {
                    GridTable(f).Rows.Add("dm", "m", 0.1, 2);
                    return DialogResult.OK;
                });
                DataRow dm = exnServices.ExnAppServices.Lib.UnitAliases.Select("Unit = 'dm'").Single();
                Assert.Equal(0.1, Convert.ToDouble(dm["Factor"]));
            });
        }
    }
}
