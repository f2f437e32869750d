using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraVerticalGrid;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class LibraryTests
    {
        // The main window as Program makes it and shows it, signed in; the test runs with it, then it is closed.
        static void WithMainForm(Action<IMainFrm> test)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                // shown, the main window asks to sign in: admin signs in, and the buttons are set then
                TestEnv.WithDialogs(() =>
                {
                    main.Show();
                    for (int i = 0; i < 100 && !MainFrmOperations.MainFrmOps.UserIsLogged; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                }, f =>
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

        // The menu entry of that caption, its drop-down (and those it is under) opened as a click opens them
        static ToolStripItem MenuEntry(ToolStripItemCollection items, string caption)
        {
            foreach (ToolStripItem i in items)
            {
                if (i.Text == caption)
                    return i;
                ToolStripDropDownItem dd = i as ToolStripDropDownItem;
                if (dd != null && dd.Available && dd.HasDropDownItems)
                {
                    dd.ShowDropDown();
                    ToolStripItem found = MenuEntry(dd.DropDownItems, caption);
                    if (found != null)
                        return found;
                    dd.HideDropDown();
                }
            }
            return null;
        }

        static ToolStripItem MenuEntry(Control main, string caption)
        {
            foreach (Control c in main.Controls)
            {
                if (c is TabPage)
                    ((TabControl)main).SelectedTab = (TabPage)c;
                ToolStripItem found = c is ToolStrip ? MenuEntry(((ToolStrip)c).Items, caption) : MenuEntry(c, caption);
                if (found != null)
                    return found;
            }
            return null;
        }

        // The row of the specification form's columns grid for that field
        static Msrmnts2dTableColumn SpecColumn(Form f, string field)
        {
            var columns = (System.Collections.Generic.IEnumerable<Msrmnts2dTableColumn>)((GridControl)f.Controls.Find("xgMsrmnts2dTableSpec", true)[0]).DataSource;
            return columns.First(c => c.FieldName == field);
        }

        // Library > Tables spec > Msrmnt2d table spec > Add: the specification filled in and saved is listed in that menu then,
        // and opens from it with what was saved
        [Fact]
        public void Msrmnt2dTableSpecSavedIsListedAndOpensAgain()
        {
            WithMainForm(mainFrm =>
            {
                Form main = (Form)mainFrm;
                TestEnv.WithDialogs(() => MenuEntry(main, mainFrm.BarManager.Items["bbiAddMsrmnt2dTableSpec"].Caption).PerformClick(), f =>
                {
                    ((Msrmnts2dTableParams)((PropertyGridControl)f.Controls.Find("pgcParams", true)[0]).SelectedObject).Code = "T1";
                    SpecColumn(f, "Value").Width = 123;
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                ToolStripItem listed = MenuEntry(main, "T1");
                Assert.NotNull(listed);
                int width = 0;
                TestEnv.WithDialogs(() => listed.PerformClick(), f =>
                {
                    width = SpecColumn(f, "Value").Width;
                    return DialogResult.Cancel;
                });
                Assert.Equal(123, width);
            });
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
