using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraVerticalGrid;
using ObroRel.Actions.Library;
using ObroRel.Main;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ObroRel.Project;
using ObroRel.Utilities;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace ObroRel.Tests
{
    /// <summary>
    /// Each test drives the main window signed in as admin, through its menus, bar items and the
    /// library forms they open.
    /// </summary>
    public class LibraryTests
    {
        // The main window as Program makes it and shows it, signed in; the test runs with it, then it is closed.
        static void WithMainForm(Action<IMainFrm> test)
        {
            TestEnv.StartServices();
            // uiNone and false: a stand-alone window, not a hosted one.
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                // shown, the main window asks to sign in: admin signs in, and the buttons are set then
                TestEnv.WithDialogs(() =>
                {
                    main.Show();
                    // The loop waits up to 100 × 20 ms, about 2 s, for the sign-in. It does not
                    // fail on its own when the sign-in never comes.
                    for (int i = 0; i < 100 && !MainFrmOperations.MainFrmOps.UserIsLogged; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                }, f =>
                {
                    // The form's own OK button signs in and sets its result, so the answer
                    // returned is None.
                    f.Controls["teUserId"].Text = "admin";
                    f.Controls["tePassword"].Text = "admin";
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                test((IMainFrm)main);
            }
            finally
            {
                // closed as the user closes it: it leaves the notifications then
                main.Close();
                // The window is disposed before the services it used are stopped.
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // The table of the form's grid on the tab of that caption (the first grid when none is given)
        static DataTable GridTable(Control form, string name = null)
        {
            // Depth first: the first grid whose Name matches wins. The match is on the control's
            // Name, not a tab caption. null when there is none. A grid bound to anything other
            // than a DataTable throws on the cast.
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
        internal static ToolStripItem MenuEntry(ToolStripItemCollection items, string caption)
        {
            foreach (ToolStripItem i in items)
            {
                if (i.Text == caption)
                    return i;
                ToolStripDropDownItem dd = i as ToolStripDropDownItem;
                // Hidden entries are skipped. Opening a drop-down the way a click does makes its
                // entries reachable. It is closed again when the caption is not under it, so only
                // the path to the entry found stays open.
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

        internal static ToolStripItem MenuEntry(Control main, string caption)
        {
            foreach (Control c in main.Controls)
            {
                // A TabPage's parent is a TabControl: each page is selected before it is searched,
                // so the page holding the entry is the one shown.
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
            // Searches all levels down. Indexing [0] throws when no grid has that name, and First
            // throws when no column has that field.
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
                // The entry is found by the bar item's caption, so the test follows whatever
                // language the captions are in.
                TestEnv.WithDialogs(() => MenuEntry(main, mainFrm.BarManager.Items["bbiAddMsrmnt2dTableSpec"].Caption).PerformClick(), f =>
                {
                    ((Msrmnts2dTableParams)((PropertyGridControl)f.Controls.Find("pgcParams", true)[0]).SelectedObject).Code = "T1";
                    // 123 is only a marker, to see that the saved spec reopens with it.
                    SpecColumn(f, "Value").Width = 123;
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                // The saved spec is listed under its code.
                ToolStripItem listed = MenuEntry(main, "T1");
                Assert.NotNull(listed);
                int width = 0;
                // Cancel, so reopening does not save again.
                TestEnv.WithDialogs(() => listed.PerformClick(), f =>
                {
                    width = SpecColumn(f, "Value").Width;
                    return DialogResult.Cancel;
                });
                Assert.Equal(123, width);
            });
        }

        // Library > Tables spec > Rebars table spec (hidden: the licence refuses the rebars module); past that check, the
        // specification filled in and saved is in the library and opens with what was saved
        [Fact]
        public void RebarsTableSpecSavedOpensAgain()
        {
            WithMainForm(mainFrm =>
            {
                // The bar item is hidden, so the action is made directly to get past that check.
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiRebarTablesSpec"].Visibility);
                TestEnv.WithDialogs(() => new LibRebarsTableSpecAction(null).PerformAction(null), f =>
                {
                    ((RebarTableParams)((PropertyGridControl)Find(f, "pgcParams")).SelectedObject).Code = "R1";
                    ((System.Collections.Generic.IEnumerable<Msrmnts2dTableColumn>)((GridControl)Find(f, "xgRebarsTableSpec")).DataSource).First().Width = 77;
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                // Single: the library holds exactly this one spec.
                DataRow spec = exnServices.ExnAppServices.Lib.RebarTablesSpecs.Rows.Cast<DataRow>().Single();
                Assert.Equal("R1", spec["DSDescription"]);
                int width = 0;
                TestEnv.WithDialogs(() => new LibRebarsTableSpecAction(null).PerformAction(spec["DSId"].ToString()), f =>
                {
                    width = ((System.Collections.Generic.IEnumerable<Msrmnts2dTableColumn>)((GridControl)Find(f, "xgRebarsTableSpec")).DataSource).First().Width;
                    return DialogResult.Cancel;
                });
                Assert.Equal(77, width);
            });
        }

        // Library > Shapes (hidden: the licence refuses the rebars module); past that check, a new shape drawn in the shape
        // form with its parameters and length formula is saved, listed in the shapes form, and loads with them
        [Fact]
        public void LibraryShapeDrawnWithParametersAndFormulaIsInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiLibShapes"].Visibility);
                int listed = 0;
                TestEnv.WithDialogs(() => new LibShapesAction(null).PerformAction(null), f =>
                {
                    if (f is LibShapeFrm)
                    {
                        DrawShape((LibShapeFrm)f, "S1", "A+2*B");
                        return DialogResult.None;
                    }
                    // New opens LibShapeFrm, answered above, while this form waits. The rows are
                    // counted once it is closed.
                    ThenClose(f, () =>
                    {
                        MenuEntry(f, "New").PerformClick();
                        listed = ((DataTable)((GridControl)Find(f, "xgLibShapes")).DataSource).Rows.Count;
                    });
                    return DialogResult.None;
                });
                Assert.Equal(1, listed);
                LibShape shape = new LibShape(new Guid(exnServices.ExnAppServices.Lib.Shapes.Rows.Cast<DataRow>().Single(r => r["ShpCode"].ToString() == "S1")["ShpId"].ToString()));
                // Sorted, so the order the parameters are stored in does not matter. The values
                // are turned into text with the current culture, so "0.5" needs a "." separator.
                Assert.Equal(new[] { "A 1", "B 0.5" }, shape.Parameters.Select(p => p.Code + " " + p.Value).OrderBy(x => x));
                Assert.Equal("LEN A+2*B", shape.Formulae.Select(x => x.Code + " " + ILVSLib.ilLIB.Func2View(x.Formula)).Single());
                // Three vertices make two sides.
                Assert.Equal(2, shape.LibShpDoc.ActiveLayOut.Entities.Cast<vdFigure>().OfType<vdPolyline>().Single().VertexList.Count - 1);
            });
        }

        // A rebar element of a library shape (as the rebars sheet makes it from the shape chosen; the rebars module is refused
        // by the licence): its length is the shape's LEN formula on its parameters, its weight the length of all its bars
        // times the weight of its size
        [Fact]
        public void RebarElementLengthAndWeightComeFromTheShapeFormulaAndSize()
        {
            WithMainForm(mainFrm =>
            {
                // D12 weighs 0.888 per unit of length.
                exnServices.ExnAppServices.Lib.LibDatastore.ExecScript("INSERT INTO alcLIBRebarSizes (RSCode, RSWeight) VALUES ('D12', 0.888)");
                TestEnv.WithDialogs(() => new LibShapesAction(null).PerformAction(null), f =>
                {
                    if (f is LibShapeFrm)
                        DrawShape((LibShapeFrm)f, "S1", "A+2*B");
                    else
                        ThenClose(f, () => MenuEntry(f, "New").PerformClick());
                    return DialogResult.None;
                });
                LibShape shape = new LibShape(new Guid(exnServices.ExnAppServices.Lib.Shapes.Rows[0]["ShpId"].ToString()));
                // Only B is stored, as 0.25 in place of 0.5; A stays 1.
                shape.StoreParamValues(new System.Collections.Generic.List<ILVSLib.ilNameValue> { new ILVSLib.ilNameValue { Name = "B", Value = 0.25 } });
                RebarElmnt re = new RebarElmnt();
                re.ShapeFromLib(shape, null);
                new ShapeInLib(re, null).CalcLength();
                // A+2*B = 1 + 2 × 0.25 = 1.5.
                Assert.Equal(1.5, re.MRELength);
                Assert.Equal("1+2*0.25", re.MRELengthAnalysis);
                re.MRERebarSizeCode = "D12";
                re.MREBarsNo = 4;
                Assert.Equal(4, re.MRETotalBarsNo);
                // 1.5 × 4 × 0.888 = 5.328, kept to two places as 5.33.
                Assert.Equal(5.33, re.MREWeight);
            });
        }

        // In the shape form: a polyline of two sides, parameters A = 1 and B = 0.5, the length formula LEN; then Save and close
        internal static void DrawShape(LibShapeFrm f, string code, string formula)
        {
            vdPolyline pl = new vdPolyline(f.vdDoc);
            // (0,0) to (1,0) to (1,0.5): sides of 1 and 0.5, the values given to A and B.
            pl.VertexList.AddRange(new VectorDraw.Geometry.gPoints { new VectorDraw.Geometry.gPoint(0, 0), new VectorDraw.Geometry.gPoint(1, 0), new VectorDraw.Geometry.gPoint(1, 0.5) });
            f.vdDoc.ActiveLayOut.Entities.AddItem(pl);
            Find(f, "teCode").Text = code;
            Find(f, "teDescr").Text = "Hook";
            LibShapeCtrl ctrl = (LibShapeCtrl)Find(f, "libShapeCtrl");
            foreach (var p in new[] { Tuple.Create("A", 1.0), Tuple.Create("B", 0.5) })
                ctrl.ShapeParams.Rows.Add(Guid.NewGuid(), ctrl.ShapeId, p.Item1, 2, p.Item2);
            DataTable funcs = (DataTable)((GridControl)Find(f, "xgFuncs")).DataSource;
            DataRow fr = funcs.NewRow();
            fr["SFId"] = Guid.NewGuid();
            fr["SFShpId"] = ctrl.ShapeId;
            fr["SFCode"] = "LEN";
            fr["SFDescr"] = "Length";
            fr["SFFormula"] = formula;
            funcs.Rows.Add(fr);
            // Saved through the form's own menu, as a user saves it.
            MenuEntry(f, "Save and close").PerformClick();
        }

        static Control Find(Control f, string name)
        {
            // Throws when no control of that name is found at any level.
            return f.Controls.Find(name, true)[0];
        }

        // Runs what opens another dialog once the answer to this one is given (the dialogs are answered one at a time),
        // then closes this one with OK
        internal static void ThenClose(Form f, Action open)
        {
            // BeginInvoke queues the action, so it runs after this handler has returned and
            // WithDialogs can answer the next dialog. This form then closes with OK.
            f.BeginInvoke(() =>
            {
                open();
                f.DialogResult = DialogResult.OK;
            });
        }

        static void Click(Control f, string text)
        {
            // Only the buttons placed directly in the pcTools panel are searched.
            f.Controls.Find("pcTools", true)[0].Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        // Library > Measurements (hidden: the licence refuses custom measurements); past that check, the action makes a new
        // measurement with its parameters and functions in its form, and the library has it
        [Fact]
        public void LibraryMeasurementMadeInItsFormIsInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiLIBMeasurements"].Visibility);
                TestEnv.WithDialogs(() => new LibCustomMeasurementsAction(null).PerformAction(null), f =>
                {
                    if (f is LibMeasurementFrm)
                    {
                        Find(f, "teDescr").Text = "Wall plaster";
                        ((DevExpress.XtraEditors.RadioGroup)Find(f, "rbMeasurementType")).SelectedIndex = 2;
                        ((DataTable)((GridControl)Find(f, "xgParams")).DataSource).Rows.Add("H", "Height", 2.5, 0);
                        ((DataTable)((GridControl)Find(f, "xgFuncs")).DataSource).Rows.Add("Plaster", "L*H");
                        ((Button)Find(f, "sbOK")).PerformClick();
                        return DialogResult.None;
                    }
                    ThenClose(f, () => Click(f, "New"));
                    return DialogResult.None;
                });
                var lib = exnServices.ExnAppServices.Lib;
                DataRow m = lib.Measurements.Select("MSRMNTDescr = 'Wall plaster'").Single();
                // The radio group's third entry, index 2, is stored as type 2.
                Assert.Equal(2, Convert.ToInt32(m["MSRMNTType"]));
                DataRow h = lib.CustomMeasurementTable(m["MSRMNTGID"], "MSRMNTParams", "").Rows[0];
                Assert.Equal("H", h["Code"]);
                Assert.Equal(2.5, Convert.ToDouble(h["Value"]));
                // Func2View gives the stored formula as shown, to compare it with what was typed.
                Assert.Equal("L*H", ILVSLib.ilLIB.Func2View(lib.CustomMeasurementTable(m["MSRMNTGID"], "MSRMNTFuncs", "").Rows[0]["Func"].ToString()));
            });
        }

        // Library > Parameters (hidden: the licence refuses custom measurements); past that check, parameters added in the
        // form's grid are numbered in turn, saved, and given to the library measurements' formulae as P1, P2
        [Fact]
        public void LibraryParametersAddedInTheFormAreNumberedAndInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiLIBMeasurementsParams"].Visibility);
                TestEnv.WithDialogs(() => new LibParamsAction(null).PerformAction(null), f =>
                {
                    // The rows are added without MPNo; saving numbers them 1 and 2 in the order
                    // they were added.
                    DataTable t = GridTable(f);
                    foreach (double v in new[] { 0.2, 0.25 })
                    {
                        DataRow r = t.NewRow();
                        r["MPDescr"] = "Thickness";
                        r["MPValue"] = v;
                        t.Rows.Add(r);
                    }
                    return DialogResult.OK;
                });
                Assert.Equal(new[] { "1 0.2", "2 0.25" }, exnServices.ExnAppServices.Lib.MeasurementsParams.Rows.Cast<DataRow>().Select(r => r["MPNo"] + " " + r["MPValue"]));
                // The second parameter goes to the formulae as P2.
                Assert.Contains("P2 = 0.25", exnServices.ExnAppServices.Lib.GetParamsHelp(3, null));
            });
        }

        // Library > Rebar sizes (hidden: the licence refuses the rebars module); past that check, a size added in the form is saved
        [Fact]
        public void RebarSizeAddedInTheFormIsInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiRebarSizes"].Visibility);
                TestEnv.WithDialogs(() => new LibRebarSizesAction(null).PerformAction(null), f =>
                {
                    GridTable(f).Rows.Add("D12", 0.888);
                    return DialogResult.OK;
                });
                Assert.Equal(0.888, Convert.ToDouble(exnServices.ExnAppServices.Lib.RebarSizes.Select("RSCode = 'D12'").Single()["RSWeight"]));
            });
        }

        // Library > Rebar data (hidden: the licence refuses the rebars module); past that check, a rebar type and a structural
        // element added in the form get ids of their own and are saved
        [Fact]
        public void RebarTypeAndStructuralElementAddedInTheFormAreInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                Assert.Equal(BarItemVisibility.Never, mainFrm.BarManager.Items["bbiRebarData"].Visibility);
                TestEnv.WithDialogs(() => new LibRebarDataAction(null).PerformAction(null), f =>
                {
                    foreach (string grid in new[] { "xgalcLIBRebarTypes", "xgalcLIBStrctrlElmnts" })
                    {
                        DataTable t = GridTable(f, grid);
                        DataRow r = t.NewRow();
                        // Column 1 is used by position in both grids. The grid's name keeps the
                        // two rows apart.
                        r[1] = "B500C " + grid;
                        t.Rows.Add(r);
                    }
                    return DialogResult.OK;
                });
                var lib = exnServices.ExnAppServices.Lib;
                // The row was added without an id, so a non-empty one was given on save.
                Assert.NotEqual(Guid.Empty, new Guid(lib.RebarTypes.Rows.Cast<DataRow>().Single()["RTId"].ToString()));
                Assert.Equal("B500C xgalcLIBStrctrlElmnts", lib.StrctrlElmnts.Rows.Cast<DataRow>().Single()["SEDescr"]);
            });
        }

        // Answers the dialogs of the library operations: every table selected, the file given in the file dialog, OK to the rest
        static DialogResult LibOpAnswer(Form f, string file, string table = null)
        {
            if (f is SelLibItemsFrm)
            {
                CheckedListBox clb = (CheckedListBox)Find(f, "clbItems");
                // With no table given, every item is checked. Otherwise only the item that,
                // prefixed with "alcLIB", matches the table is checked.
                for (int i = 0; i < clb.Items.Count; i++)
                    clb.SetItemChecked(i, table == null || "alcLIB" + clb.Items[i] == table);
                ((Button)f.AcceptButton).PerformClick();
                return DialogResult.None;
            }
            // File dialogs are told apart by their English captions. The name goes into the plain
            // ComboBox that is not the one listing XML.
            if (f.Text == "Save As" || f.Text == "Open")
            {
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.StartsWith("XML")).Text = file;
                f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                return DialogResult.None;
            }
            // Yes for a question dialog, found by a "Yes" button one level down; OK for every
            // other dialog.
            return f.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()).Any(b => b.Text == "Yes") ? DialogResult.Yes : DialogResult.OK;
        }

        // Library > Library operations > Clear, with the rebar sizes selected and the question answered Yes: the library has
        // no rebar sizes then, and the tables not selected are kept
        [Fact]
        public void LibraryClearEmptiesTheSelectedTables()
        {
            WithMainForm(mainFrm =>
            {
                // A size put in by SQL gives Clear something to empty. Single shows the library
                // reads it.
                exnServices.ExnAppServices.Lib.LibDatastore.ExecScript("INSERT INTO alcLIBRebarSizes (RSCode, RSWeight) VALUES ('D16', 1.58)");
                Assert.Single(exnServices.ExnAppServices.Lib.RebarSizes.Rows);
                TestEnv.WithDialogs(() => mainFrm.BarManager.Items["bbiLibraryClear"].PerformClick(), f => LibOpAnswer(f, null, "alcLIBRebarSizes"));
                Assert.Empty(exnServices.ExnAppServices.Lib.RebarSizes.Rows);
                // The unit aliases were not selected and keep their 24 rows.
                Assert.Equal(24, exnServices.ExnAppServices.Lib.UnitAliases.Rows.Count);
            });
        }

        // Library > Library operations > Export, then Import on a new datastore: the rows exported are in its library
        [Fact]
        public void LibraryExportedIsImportedIntoAnotherDatastore()
        {
            // A unique name, so runs don't share a file. It is deleted in finally even when an
            // assertion fails.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Lib_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                WithMainForm(mainFrm =>
                {
                    exnServices.ExnAppServices.Lib.LibDatastore.ExecScript("INSERT INTO alcLIBRebarSizes (RSCode, RSWeight) VALUES ('D16', 1.58)");
                    TestEnv.WithDialogs(() => mainFrm.BarManager.Items["bbiLibraryExport"].PerformClick(), f => LibOpAnswer(f, file));
                });
                WithMainForm(mainFrm =>
                {
                    // Empty here shows this library is not the one exported from.
                    Assert.Empty(exnServices.ExnAppServices.Lib.RebarSizes.Rows);
                    TestEnv.WithDialogs(() => mainFrm.BarManager.Items["bbiLibraryImport"].PerformClick(), f => LibOpAnswer(f, file));
                    Assert.Equal(1.58, Convert.ToDouble(exnServices.ExnAppServices.Lib.RebarSizes.Select("RSCode = 'D16'").Single()["RSWeight"]));
                    // The import leaves the aliases at 24 rows.
                    Assert.Equal(24, exnServices.ExnAppServices.Lib.UnitAliases.Rows.Count);
                });
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        // Library > Unit aliases: a new alias added in the form's grid is saved, and the library reads it at once
        [Fact]
        public void UnitAliasAddedInTheFormIsInTheLibrary()
        {
            WithMainForm(mainFrm =>
            {
                BarItem item = mainFrm.BarManager.Items["bbiUnitAliases"];
                // This item is shown, unlike the licence-refused ones, so it is clicked from the
                // bar.
                Assert.Equal(BarItemVisibility.Always, item.Visibility);
                // Absent before, so the row found below was added through the form.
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
