using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using HostServices;
using HostServices.Notifications;
using System.Windows.Forms;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using ILVSLib.Datastores;
using ObroRel.Drawing;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;
using System.Linq;
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObroRel.Msrmnts2d;

namespace ObroRel.Tests
{
    // 2d measurements on a sheet: the figures drawn in code as the figure actions add them, the calculation, the work item values
    public class MeasurementTests
    {
        // The main window, signed in, with a new project that has one drawing (an image, metric units) and a measurement
        // sheet of it, made by the program's own code.
        internal static Form StartWithSheet(out ProjectDomain proj, out Guid sheetId, out vdDocument doc)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            DatastoreSpec dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;
            Guid projId = Guid.NewGuid();
            proj = new ProjectDomain(Guid.NewGuid(), dsSpec, projId, true);
            Assert.True(proj.Services.ProjectsHostServices.SetupNewProject(projId, dsSpec.Filename, "P1", "Project 1", null));
            string png = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new Bitmap(200, 100))
                bmp.Save(png);
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, "Plan", png, DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, DrawingType.dtImage);
            props.Save(proj);
            sheetId = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 1", drawingId, DrawingOperationMode.domImportSheet));
            // The project is made active before its sheet is read and the window is shown.
            NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ActivateProjDomain, proj));
            doc = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
            ShowSignedIn(main);
            return main;
        }

        // a project with a drawing and its sheet (StartWithSheet), closed after the test
        internal static void Sheet(Action<Form, ProjectDomain, Guid, vdDocument> test)
        {
            ProjectDomain proj;
            Guid sheetId;
            vdDocument doc;
            Form main = StartWithSheet(out proj, out sheetId, out doc);
            try { test(main, proj, sheetId, doc); }
            finally { Close(main); }
        }

        // closes the main window as the user does (it closes the project and stops listening to the program's messages)
        internal static void Close(Form main)
        {
            // Any dialog shown on closing, such as a question about the open project, is answered
            // OK.
            TestEnv.WithDialogs(() => main.Close(), f => DialogResult.OK);
            main.Dispose();
            // This ends the services StartServices started, so each test starts with its own.
            exnServices.Terminate();
        }

        // a new measurement of the sheet (type 1 count, 2 length, 3 area) with its layer, as PerformMeasurement starts one
        internal static Msrmnt2d NewMeasurement(ProjectDomain proj, Guid sheetId, vdDocument doc, int type, string descr)
        {
            Msrmnt2d m = MsrmntBase.AddMeasurement(proj.OperationId, proj, sheetId, sheetId, MsrmntClassType.mctMsrmnt2d, "B003", null, doc, type, descr) as Msrmnt2d;
            m.InitNewMsrmnt(doc, type);
            return m;
        }

        // a figure of instance instanceNo on the measurement's layer
        internal static void AddFigure(Msrmnt2d m, vdFigure fig, int instanceNo)
        {
            fig.Layer = m.MSRMNTLayer;
            // FigMINo ties the figure to the measurement instance with that number.
            fig.SetXProp("FigMINo", instanceNo);
            m.MSRMNTLayer.Document.Model.Entities.AddItem(fig);
        }

        // a polyline of (x, y, bulge) vertexes
        internal static vdPolyline Polyline(vdDocument doc, bool closed, params double[] xyb)
        {
            var pl = new vdPolyline(doc);
            // The values come in (x, y, bulge) triples, so their count has to be a multiple of 3.
            for (int i = 0; i < xyb.Length; i += 3)
                pl.VertexList.Add(new Vertex(xyb[i], xyb[i + 1], 0) { Bulge = xyb[i + 2] });
            if (closed)
                pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return pl;
        }

        static Msrmnt2d Reload(ProjectDomain proj, Msrmnt2d m)
        {
            // This is read back from the datastore, so the checks see saved values, not the object
            // in memory.
            return MsrmntBase.LoadMeasurement(proj.OperationId, proj, m.MSRMNTGID, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d;
        }

        // bbiRecalc2d: the project's 2d measurements calculated again from the figures of their sheets (saved with the sheet).
        [Fact]
        public void Recalc2dComputesLengthAreaAndCountFromTheFigures()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                Msrmnt2d walls = NewMeasurement(proj, sheetId, doc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "", "");
                // 3 + 4, then a half circle of radius 1 (bulge 1): 7 + pi
                AddFigure(walls, Polyline(doc, false, 0, 0, 0, 3, 0, 0, 3, 4, 1, 3, 6, 0), 1);
                walls.Save(new MsrmntSaveParams());

                Msrmnt2d floor = NewMeasurement(proj, sheetId, doc, 3, "Floor");
                floor.NewMeasurementInstance(1, 1, 1, "", "", "");
                // Sign -1 makes instance 2 a deduction.
                floor.NewMeasurementInstance(2, 1, -1, "", "", "");
                // 4 x 2 with a half circle of radius 1 out of its right side, less a 1 x 1 square: 8 + pi/2 - 1
                AddFigure(floor, Polyline(doc, true, 0, 0, 0, 4, 0, 1, 4, 2, 0, 0, 2, 0), 1);
                AddFigure(floor, Polyline(doc, true, 1, 1, 0, 2, 1, 0, 2, 2, 0, 1, 2, 0), 2);
                floor.Save(new MsrmntSaveParams());

                Msrmnt2d columns = NewMeasurement(proj, sheetId, doc, 1, "Columns");
                columns.NewMeasurementInstance(1, 1, 1, "", "", "");
                foreach (double x in new[] { 1.0, 2.0, 3.0 })
                    AddFigure(columns, new vdCircle(doc, new gPoint(x, 5, 0), 0.1), 1);
                columns.Save(new MsrmntSaveParams());
                // The recalculation reads the figures from the sheets in the datastore, so the
                // sheet is saved after the figures are added.
                proj.ProjectDrawingsManagement.DocToDB(sheetId, doc);

                // ends with the message that the recalculation is completed
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRecalc2d"].PerformClick(), f => DialogResult.OK);

                // 7 + pi = 10.14159..., kept with two decimals as 10.14
                Assert.Equal(10.14, Reload(proj, walls).MSRMNTValue);
                Assert.Equal(10.14, Reload(proj, walls).MSRMNTLength);
                // 8 + pi/2 - 1 = 8.5708..., kept as 8.57; the square is subtracted because
                // instance 2 has sign -1.
                Assert.Equal(8.57, Reload(proj, floor).MSRMNTValue);
                Assert.Equal(8.57, Reload(proj, floor).MSRMNTArea);
                // A count measurement counts its figures: three circles give 3.
                Assert.Equal(3, Reload(proj, columns).MSRMNTValue);
            });
        }
        // a work item's quantity from the measurement (with formula func, in the work item's unit wpUnit) after Calc2d,
        // as read back from the datastore
        static Msrmnt2d CalcWithWorkItem(ProjectDomain proj, Msrmnt2d m, string func, string wpUnit)
        {
            Guid wp = Guid.NewGuid();
            m.WPsToAdd = new Dictionary<Guid, string> { { wp, wpUnit } };
            m.AddWP(wp.ToString(), false, false, func);
            Msrmnt2d.Calc2d(m, false, false, true);
            return Reload(proj, m);
        }

        static double WorkItemValue(Msrmnt2d m)
        {
            // There is one work item, so its row is the first.
            return Convert.ToDouble(m.TblMeasurementWPs.Rows[0]["Value"]);
        }

        // The work item's formula L*H takes H from each instance's parameters; a deducted instance (sign -1) counts negative
        // in the measurement and in the work item.
        [Fact]
        public void WorkItemFormulaTakesTheInstanceParametersAndSigns()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                Msrmnt2d walls = NewMeasurement(proj, sheetId, doc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "H=2.5", "");
                walls.NewMeasurementInstance(2, 1, -1, "", "H=2", "");
                AddFigure(walls, Polyline(doc, false, 0, 0, 0, 3, 0, 0, 3, 4, 0), 1);
                AddFigure(walls, Polyline(doc, false, 0, 5, 0, 3, 5, 0), 2);

                Msrmnt2d saved = CalcWithWorkItem(proj, walls, "L*H", "m");

                // 3 + 4 for instance 1, less 3 for the deducted instance 2.
                Assert.Equal(7 - 3, saved.MSRMNTValue);
                // The instance's own value has no sign (3); only the measurement's total subtracts
                // it.
                Assert.Equal(3, saved.MIValue(2));
                Assert.Equal(7 * 2.5 - 3 * 2, WorkItemValue(saved));
                Assert.Equal("H=2.5", saved.MeasurementInstanceRow(1)["MIParamsUsed"]);
                // The deducted instance's share of the work item is stored negative: -(3 * 2) = -6
                Assert.Equal(-6.0, saved.TblMeasurementInstancesWPs.Select("InstanceId = 2")[0]["Value"]);
            });
        }

        // A formula that does not evaluate (X is no variable of the measurement) leaves the work item -1; the measurement
        // keeps its value.
        [Fact]
        public void WorkItemFormulaThatDoesNotEvaluateGivesMinusOne()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                Msrmnt2d walls = NewMeasurement(proj, sheetId, doc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "H=2.5", "");
                AddFigure(walls, Polyline(doc, false, 0, 0, 0, 3, 0, 0), 1);

                Msrmnt2d saved = CalcWithWorkItem(proj, walls, "L*X", "m");

                Assert.Equal(3, saved.MSRMNTValue);
                Assert.Equal(-1, WorkItemValue(saved));
            });
        }

        // The quantity of a work item in another unit of the same kind is converted (UnitsLIB): an area in m2 to cm2.
        [Fact]
        public void WorkItemQuantityIsConvertedToTheWorkItemUnit()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                Msrmnt2d floor = NewMeasurement(proj, sheetId, doc, 3, "Floor");
                floor.NewMeasurementInstance(1, 1, 1, "", "", "");
                AddFigure(floor, Polyline(doc, true, 0, 0, 0, 4, 0, 0, 4, 2, 0, 0, 2, 0), 1);

                Msrmnt2d saved = CalcWithWorkItem(proj, floor, "", "cm2");

                Assert.Equal(8, saved.MSRMNTValue);
                // 8 m2 * 10000 cm2 per m2 = 80000
                Assert.Equal(80000, WorkItemValue(saved));
            });
        }
        static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in AllControls(x))
                    yield return y;
            }
        }

        static BarManager BarManagerOf(Control c, Type type, string field)
        {
            // type is the class that declares the field. Reflection on a derived type does not
            // find a base class's private fields, so the declaring class (MainCtrl for the panel)
            // has to be given.
            return (BarManager)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(c);
        }

        // shows the main window and signs in as the new datastore's user (the window asks once it has loaded)
        internal static void ShowSignedIn(Form main)
        {
            TestEnv.WithDialogs(() =>
            {
                main.Show();
                // This waits up to 500 * 20 ms, about 10 s, for the sign-in. Pumping messages lets
                // the window load and ask for it.
                for (int i = 0; i < 500 && !MainFrmOperations.MainFrmOps.UserIsLogged; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            }, SignInAnswer);
        }

        // the sign-in answered as the new datastore's user; other dialogs OK
        internal static DialogResult SignInAnswer(Form f)
        {
            if (f.Name != "SignInFrm")
                return DialogResult.OK;
            f.Controls.Find("teUserId", true)[0].Text = "admin";
            f.Controls.Find("tePassword", true)[0].Text = "admin";
            ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
            // The OK button closes the sign-in form itself, so None is returned here.
            return DialogResult.None;
        }

        // answers the file dialog with file (typed as its file name, then Save)
        internal static DialogResult SaveAs(Form f, string file)
        {
            // Only a plain ComboBox that can be typed into (DropDown style) takes the file name;
            // derived combo boxes are passed over.
            AllControls(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            // Button texts may carry the '&' of a keyboard mnemonic.
            AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            return DialogResult.None;
        }

        // The measurements panel lists the measurement under its sheet; its analysis (bbiSubMeasurements) shows the
        // measurement with its instance, and exports the figures' calculations to Excel (Export figures: ExportToXLS).
        [Fact]
        public void PanelAnalysisExportsTheFigureCalculationsToExcel()
        {
            ProjectDomain proj;
            Guid sheetId;
            vdDocument doc;
            Form main = StartWithSheet(out proj, out sheetId, out doc);
            string file = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                Msrmnt2d walls = NewMeasurement(proj, sheetId, doc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "", "");
                AddFigure(walls, Polyline(doc, false, 0, 0, 0, 3, 0, 0, 3, 4, 0), 1);
                // as PerformMeasurement ends a measurement: calculated, saved, told to the panel
                TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(walls, true, true, false));

                var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
                TreeList tree = AllControls(panel).OfType<TreeList>().First();
                tree.FocusedNode = tree.FindNodeByKeyID(walls.MSRMNTGID);
                Assert.Equal("Sheet 1", tree.FocusedNode.ParentNode.GetValue("Descr"));

                string analysis = null;
                TestEnv.WithDialogs(() => BarManagerOf(panel, typeof(MainCtrl), "bmMain").Items["bbiSubMeasurements"].PerformClick(), f =>
                {
                    if (f is MeasurementAnalysisFrm)
                    {
                        TreeList t = AllControls(f).OfType<TreeList>().First();
                        // The first node's description, its value and its number of child nodes;
                        // "Walls 7 1" means one instance.
                        analysis = t.Nodes[0].GetValue("Description") + " " + t.Nodes[0].GetValue("Value") + " " + t.Nodes[0].Nodes.Count;
                        var ctrl = AllControls(f).OfType<MeasurementAnalysisCtrl>().Single();
                        // clicked once the form runs (the dialogs it opens are answered meanwhile)
                        f.BeginInvoke(() =>
                        {
                            BarManagerOf(ctrl, typeof(MeasurementAnalysisCtrl), "bmMeasurementsAnalysis").Items["bbiExportFigures"].PerformClick();
                            f.DialogResult = DialogResult.OK;
                        });
                        return DialogResult.None;
                    }
                    // the file to save, then no to opening it
                    return f.Text == "Save As" ? SaveAs(f, file) : DialogResult.No;
                });

                Assert.Equal("Walls 7 1", analysis);
                using (var fs = File.OpenRead(file))
                {
                    var book = new XSSFWorkbook(fs);
                    ISheet sheet = book.GetSheetAt(0);
                    // Formula cells are evaluated so that NumericCellValue reads computed results
                    // and not whatever was cached in the file.
                    XSSFFormulaEvaluator.EvaluateAllFormulaCells(book);
                    Assert.Equal("Walls", sheet.GetRow(0).GetCell(0).StringCellValue);
                    // the length of the polyline side by side, and the area it closes as a triangle, with their values
                    Assert.Equal("LEN", sheet.GetRow(2).GetCell(0).StringCellValue);
                    // 3.00 + 4.00 = 7, the two sides of the polyline.
                    Assert.Equal("3.00+4.00", sheet.GetRow(2).GetCell(1).StringCellValue);
                    Assert.Equal(7, sheet.GetRow(2).GetCell(2).NumericCellValue);
                    // The triangle closed by the sides 3 and 4: 1/2 * 3 * 4 = 6
                    Assert.Equal("1/2*3.00*4.00", sheet.GetRow(3).GetCell(1).StringCellValue);
                    Assert.Equal(6, sheet.GetRow(3).GetCell(2).NumericCellValue);
                }
            }
            finally
            {
                Close(main);
                File.Delete(file);
            }
        }
        // Length on the sheet in the drawing view: the sheet opened from the panel, bbiLinear, the measurement form
        // continued, then the points typed as the user would give them (the typed "x,y" of the command line, Enter ends
        // the polyline, Enter on no point ends the measurement); the measurement is calculated, saved and in the panel.
        [Fact]
        public void LinearMeasuresThePolylineTheUserDraws()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
                TreeList tree = AllControls(panel).OfType<TreeList>().First();
                tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
                // the sheet's drawing properties are asked for when it is first opened
                TestEnv.WithDialogs(() => BarManagerOf(panel, typeof(MainCtrl), "bmMain").Items["bbiOpenDocument__Sheet"].PerformClick(), f => DialogResult.OK);
                DocCtrl docCtrl = AllControls(main).OfType<DocCtrl>().Single();
                vdDocument sheet = docCtrl.vdDoc;

                // Three points, then "" ends the polyline and a second "" ends the measurement.
                var points = new Queue<string>(new[] { "0,0", "3,0", "3,4", "", "" });
                // The timer ticks on the UI thread inside the modal loops, so points are typed
                // while bbiLinear's measurement runs.
                var user = new Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    // The strings are sent only while VectorDraw waits for a point. Otherwise the
                    // strings could be consumed before the measurement form has been answered.
                    if (points.Count > 0 && sheet.ActiveLayOut.ActiveAction is VectorDraw.Actions.ActionGetPoint)
                        sheet.SendCommandActionString(points.Dequeue());
                };
                user.Start();
                TestEnv.WithDialogs(() => docCtrl.bbiLinear.PerformClick(), MeasurementEditTests.MsrmntFrmOK());
                user.Stop();

                // Every string was consumed, so the measurement got all its points and both
                // Enters.
                Assert.Empty(points);
                Msrmnt2dTreeNode node = proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId).Single();
                Msrmnt2d saved = MsrmntBase.LoadMeasurement(proj.OperationId, proj, node.Id, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d;
                Assert.Equal(MeasurementType.Length, saved.MSRMNTType);
                Assert.Equal(7, saved.MSRMNTValue);
                // The item is enabled again once the measurement has ended.
                Assert.True(docCtrl.bbiLinear.Enabled);
            });
        }
        // opens the sheet from the panel (its drawing properties are asked for the first time) and returns its view
        internal static DocCtrl OpenSheet(Form main, Guid sheetId)
        {
            var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
            TreeList tree = AllControls(panel).OfType<TreeList>().First();
            tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
            TestEnv.WithDialogs(() => BarManagerOf(panel, typeof(MainCtrl), "bmMain").Items["bbiOpenDocument__Sheet"].PerformClick(), f => DialogResult.OK);
            return MainFrmOperations.MainFrmOps.Proj.UIController.CurDocCtrl;
        }

        // opens the menus of the strips under c until the one that shows item (it is filled as it opens), and closes them again
        internal static bool OpenMenuOf(Control c, BarItem item)
        {
            foreach (Control x in AllControls(c))
                if (x is ToolStrip && OpenMenuOf(((ToolStrip)x).Items, item))
                    return true;
            return false;
        }

        internal static bool OpenMenuOf(ToolStripItemCollection items, BarItem item)
        {
            foreach (ToolStripItem i in items)
            {
                var dd = i as ToolStripDropDownItem;
                if (dd == null || !dd.Available)
                    continue;
                dd.ShowDropDown();
                // The menu items carry their bar item in Tag. A submenu is searched only after its
                // parent's drop-down is shown, because it is filled as it opens.
                bool found = dd.Tag == item || OpenMenuOf(dd.DropDownItems, item);
                dd.HideDropDown();
                if (found)
                    return true;
            }
            return false;
        }

        // Build tables on the sheet: a measurements table of the specification added in the library (bbiAddMsrmnt2dTableSpec)
        // lists the sheet's count measurement with its quantity (a sheet with length or area measurements needs their legend
        // blocks, DWG files of the product that are not here).
        [Fact]
        public void BuildTablesDrawsTheMeasurementsTableOnTheSheet()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                MeasurementReportTests.AddTableSpecT1(main);
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                vdDocument sheet = docCtrl.vdDoc;
                Msrmnt2d columns = NewMeasurement(proj, sheetId, sheet, 1, "Columns");
                columns.NewMeasurementInstance(1, 1, 1, "", "", "");
                foreach (double x in new[] { 1.0, 2.0, 3.0 })
                    AddFigure(columns, new vdCircle(sheet, new gPoint(x, 5, 0), 0.1), 1);
                TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(columns, true, true, false));

                Assert.True(OpenMenuOf(docCtrl, docCtrl.bbiTableV1__Msrmnts2dTables));
                // The first link is the table specification added by AddTableSpecT1.
                TestEnv.WithDialogs(() => docCtrl.bbiTableV1__Msrmnts2dTables.ItemLinks[0].Item.PerformClick());

                // a row for the measurement, its quantity with the specification's decimals
                vdAlcTable table = sheet.ActiveLayOut.Entities.OfType<vdAlcTable>().Single();
                Assert.Equal(1, table.Rows);
                // Columns 0..4 of the single row; empty cells are skipped. 3.00 is three circles
                // with two decimals.
                Assert.Contains("3.00", Enumerable.Range(0, 5).Select(c => table.GetCell(0, c)).Where(c => c != null).Select(c => c.TextString));
            });
        }

        // A drawing added from the panel's drawings tree opens as a sheet while the tree is still open (the dialog turns
        // the main window off meanwhile): once the tree closes, the sheet's view and its toolbar are enabled
        [Fact]
        public void ASheetOpenedFromTheDrawingsTreeHasItsToolbarEnabled()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
                string png = DrawingsTests.Png();
                TestEnv.WithDialogs(() => BarManagerOf(panel, typeof(MainCtrl), "bmMain").Items["bbiFolderDrawing"].PerformClick(), f =>
                {
                    if (!(f is DrawingsTreeFrm))
                        return DrawingsTests.Adding(png)(f);
                    // The folder and drawing are added once the tree form's own loop runs, so
                    // their dialogs are answered by Adding.
                    f.BeginInvoke(() =>
                    {
                        DrawingsTests.Item(f, "bbiAddFolder").PerformClick();
                        DrawingsTests.Item(f, "bbiAddDrawing").PerformClick();
                    });
                    return DialogResult.None;
                });

                DocCtrl docCtrl = proj.UIController.CurDocCtrl;
                Assert.Equal(Path.GetFileNameWithoutExtension(png), docCtrl.Text);
                Assert.True(docCtrl.Enabled);
                Assert.True(docCtrl.bbiCount.Enabled);
            });
        }

        // runs click while the user types the points asked for ("" is Enter), each to a new action (the one typed to
        // ends with it); every dialog goes to answer
        internal static List<string> Typing(vdDocument sheet, Action click, Func<Form, DialogResult> answer, params string[] points)
        {
            var queue = new Queue<string>(points);
            // A WinForms timer ticks on the UI thread, so it keeps typing while the modal dialogs
            // opened by click run their own message loop.
            var user = new Timer { Interval = 50 };
            // The action the last string went to; it is compared by reference.
            object typedTo = null;
            user.Tick += (s, e) =>
            {
                object action = sheet.ActiveLayOut.ActiveAction;
                // A point goes only to an action that asks for input, not the idle BaseAction, and
                // to each action only once. Without this, two strings could reach the same action
                // before it reacts, or a string could reach the sheet while no action asks for it.
                if (queue.Count > 0 && action.GetType() != typeof(VectorDraw.Actions.BaseAction) && action != typedTo)
                {
                    typedTo = action;
                    sheet.SendCommandActionString(queue.Dequeue());
                }
            };
            user.Start();
            try { return TestEnv.WithDialogs(click, answer); }
            finally { user.Stop(); }
        }

        // Information msrmnt, Linear: the polyline the user draws is told in MsrmntInfoFrm (length, segments, nodes), then
        // taken off the sheet
        [Fact]
        public void MeasurementInfoTellsTheLengthsOfThePolylineDrawn()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                string info = null;
                Typing(docCtrl.vdDoc, () => docCtrl.BarManager.Items["bbiMsrmntInfoLinear"].PerformClick(), f =>
                {
                    info = f.Controls.Find("teInfo", true)[0].Text;
                    return DialogResult.OK;
                }, "0,0", "3,0", "3,4", "");

                // The length is the first line of the information.
                Assert.Equal("Length : 7", info.Split('\n')[0].Trim());
                Assert.Contains("1 : 3", info);
                Assert.Contains("2 : 4", info);
                Assert.Contains("3 : 3/4", info);
                // The polyline drawn for the information is deleted; All is also true when there
                // is none.
                Assert.True(docCtrl.vdDoc.Model.Entities.OfType<vdPolyline>().All(p => p.Deleted));
                Assert.True(docCtrl.bbiMsrmntInfo.Enabled);
            });
        }

        // Figure data (sheet popup) on a rectangular wall face measured vertically with a height of 2.5: its nodes left at 2.5
        // (OK) keep the value before (2.5*2*(298.79+249.46)), node 2 set to 4.5 gives the sum of its sides side by side
        // (3.5*298.79 + 3.5*249.46 + 2.5*298.79 + 2.5*249.46, each rounded)
        [Fact]
        public void FigureDataOnARectangleSumsItsSidesSideBySide()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                Typing(docCtrl.vdDoc, () => docCtrl.bbiArea.PerformClick(), MeasurementEditTests.MsrmntFrmOK(f =>
                {
                    ((DevExpress.XtraEditors.RadioGroup)f.Controls.Find("rgAreaDirection", true)[0]).EditValue = 2;
                    f.Controls.Find("teHeightNum", true)[0].Text = "2.5";
                }), "0,0", "298.79,0", "298.79,249.46", "0,249.46", "", "");
                Guid id = proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId).Single().Id;
                Func<double> value = () => ((Msrmnt2d)MsrmntBase.LoadMeasurement(proj.OperationId, proj, id, MsrmntClassType.mctMsrmnt2d)).MSRMNTValue;
                // 2.5 * 2 * (298.79 + 249.46) = 2.5 * 2 * 548.25 = 2741.25
                Assert.Equal(2741.25, value());
                // The second node's value 4.5 gives 3.5*298.79 = 1045.77, 3.5*249.46 = 873.11,
                // 2.5*298.79 = 746.98 and 2.5*249.46 = 623.65, each rounded to two decimals; their
                // sum is 3289.51. Left at 2.5 it keeps 2741.25.
                foreach (var h in new[] { new { node = 2.5, value = 2741.25 }, new { node = 4.5, value = 3289.51 } })
                {
                    MeasurementEditTests.RightClickAt(docCtrl, 1, 0);
                    TestEnv.WithDialogs(() => docCtrl.bbiFigData.PerformClick(), f =>
                    {
                        ((IList<PolylineNode>)DrawingsTests.All(f).OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource)[1].NodeVal = h.node;
                        ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                        return DialogResult.None;
                    });
                    Assert.Equal(h.value, value());
                }
            });
        }

        // Annotations, Mark measured region (its caption from the strings): MeasuredRegionFrm's colour and description, then the region drawn: a closed
        // polyline of that colour and the description at its middle, kept with the sheet
        [Fact]
        public void AMeasuredRegionIsDrawnWithItsDescriptionAndKept()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                Assert.Equal("Mark measured region", docCtrl.bbiMeasurementRegion.Caption);
                Typing(docCtrl.vdDoc, () => docCtrl.bbiMeasurementRegion.PerformClick(), f =>
                {
                    var frm = (MeasuredRegionFrm)f;
                    frm.MeasuredRegionDescr = "Kitchen";
                    frm.MeasuredRegionColor = Color.Green;
                    return DialogResult.OK;
                }, "0,0", "4,0", "4,2", "");

                // The sheet is read back from the datastore, so the region is checked as it was
                // kept.
                vdDocument saved = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
                // The region is picked by the measured-regions layer, apart from any other
                // polyline on the sheet.
                vdPolyline region = saved.Model.Entities.OfType<vdPolyline>().Single(p => p.Layer.Name == docCtrl.vdDoc.GetLayer(SpecialLayers.MeasuredRegions, true).Name);
                vdText text = saved.Model.Entities.OfType<vdText>().Single();
                Assert.Equal(VdConstPlineFlag.PlFlagCLOSE, region.Flag);
                Assert.Equal(Color.Green.ToArgb(), region.PenColor.SystemColor.ToArgb());
                Assert.Equal("Kitchen", text.TextString);
                // The description sits at the middle of the region's extents: x (0+4)/2 = 2, y
                // (0+2)/2 = 1. That is not the triangle's centroid (8/3, 2/3).
                Assert.Equal(2, text.InsertionPoint.x);
                Assert.Equal(1, text.InsertionPoint.y);
            });
        }

        // Add note: the text, height and colour of EditDrawingNoteFrm placed at the point the user picks, on the notes layer;
        // Search label: a label that no figure has is told as not found
        [Fact]
        public void ANoteIsPlacedWhereTheUserPicksAndAMissingLabelIsTold()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                Typing(docCtrl.vdDoc, () => docCtrl.bbiNote__Add.PerformClick(), f =>
                {
                    f.Controls.Find("meComments", true)[0].Text = "Check the beam";
                    return DialogResult.OK;
                }, "5,6");
                // This is read from the stored sheet, so the note was saved and not only drawn.
                vdMText note = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString()).Model.Entities.OfType<vdMText>().Single();
                Assert.Equal("Check the beam", note.TextString);
                Assert.Equal(5, note.InsertionPoint.x);
                Assert.Equal(6, note.InsertionPoint.y);
                Assert.Equal(docCtrl.vdDoc.GetLayer(SpecialLayers.Notes, true).Name, note.Layer.Name);

                string message = null;
                TestEnv.WithDialogs(() => docCtrl.bbiSearchText__Label.PerformClick(), f =>
                {
                    // Only the first text box, if there is one, takes the label.
                    foreach (TextBoxBase label in AllControls(f).OfType<TextBoxBase>().Take(1))
                        label.Text = "W1";
                    // the message box (Mono's draws its text, kept in a field)
                    message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) ?? message;
                    return DialogResult.OK;
                });
                Assert.Equal(RsrcMngr.ResourceMngr.GetStrRsrc("LabelNotFound"), message);
            });
        }

        // ZmIn and ZmOut halve and double the view's size, ZmExtends shows the whole drawing again
        [Fact]
        public void ZoomInOutAndExtentsChangeTheView()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                double whole = docCtrl.vdDoc.ViewSize;
                docCtrl.bbiZoomIn.PerformClick();
                // One zoom in halves the view; two zoom outs then give whole/2 * 2 * 2 = whole *
                // 2.
                Assert.Equal(whole / 2, docCtrl.vdDoc.ViewSize);
                docCtrl.bbiZoomOut.PerformClick();
                docCtrl.bbiZoomOut.PerformClick();
                Assert.Equal(whole * 2, docCtrl.vdDoc.ViewSize);
                docCtrl.bbiZoomExtents.PerformClick();
                Assert.Equal(whole, docCtrl.vdDoc.ViewSize);
            });
        }

        // Closing the sheet's tab (its ×) and opening it again from the panel: the measurement drawn is on the sheet again
        [Fact]
        public void ASheetClosedAndOpenedAgainShowsItsMeasurements()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                Typing(docCtrl.vdDoc, () => docCtrl.bbiLinear.PerformClick(), MeasurementEditTests.MsrmntFrmOK(), "0,0", "3,0", "3,4", "", "");
                // The view sits on a tab page, and the page sits on the tab control.
                var tabs = (DevExpress.XtraTab.XtraTabControl)docCtrl.Parent.Parent;
                // The tab control's close handler is read from its non-public field and called
                // with the event arguments built through their non-public constructor, as a click
                // on the tab's × would call it. The page passed is docCtrl.Parent.
                var close = (EventHandler)typeof(DevExpress.XtraTab.XtraTabControl).GetField("CloseButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabs);
                close(tabs, (EventArgs)Activator.CreateInstance(typeof(DevExpress.XtraTab.ViewInfo.ClosePageButtonEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { docCtrl.Parent }, null));
                Assert.True(docCtrl.IsDisposed);
                Assert.Null(proj.UIController.CurDocCtrl);

                vdDocument sheet = OpenSheet(main, sheetId).vdDoc;
                vdPolyline pl = sheet.Model.Entities.OfType<vdPolyline>().Single(p => p.Layer.IsMeasurementLayer());
                Assert.False(pl.Layer.Frozen);
                Assert.Equal(7, pl.Length());
            });
        }

        // Grid (a developer's item, shown in development mode): lines at the steps of GridDimensionsFrm over the rectangle
        // the user picks, kept with the sheet
        [Fact]
        public void TheGridIsDrawnAtItsStepsOverThePickedRectangle()
        {
            ProjectDomain proj;
            Guid sheetId;
            vdDocument doc;
            Form main = StartWithSheet(out proj, out sheetId, out doc);
            // The flag is static, so it is set before the sheet opens (the grid item is shown from
            // it) and turned off again in finally for the tests that follow.
            ILVSLib.ilLIB.AppFlags.Development = true;
            try
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                Assert.Equal(BarItemVisibility.Always, docCtrl.BarManager.Items["bbiDrawingGrid"].Visibility);
                Typing(docCtrl.vdDoc, () => docCtrl.BarManager.Items["bbiDrawingGrid"].PerformClick(), f =>
                {
                    ((NumericUpDown)f.Controls.Find("seXDirLength", true)[0]).Value = 2;
                    return DialogResult.OK;
                }, "0,0", "10,5");

                vdDocument saved = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
                var lines = saved.Model.Entities.OfType<vdLine>().Where(l => l.Layer.Name == docCtrl.vdDoc.GetLayer(SpecialLayers.Grid, true).Name).ToList();
                // Vertical lines have the same x at both ends. With a step of 2 over 0..10 they
                // come at 0, 2, 4, 6, 8 and 10.
                Assert.Equal(new[] { 0.0, 2, 4, 6, 8, 10 }, lines.Where(l => l.StartPoint.x == l.EndPoint.x).Select(l => l.StartPoint.x).OrderBy(x => x));
                // The y step is left as the form has it; lines come at 0..5 by 1.
                Assert.Equal(new[] { 0.0, 1, 2, 3, 4, 5 }, lines.Where(l => l.StartPoint.y == l.EndPoint.y).Select(l => l.StartPoint.y).OrderBy(y => y));
            }
            finally
            {
                ILVSLib.ilLIB.AppFlags.Development = false;
                Close(main);
            }
        }
        // Edit selected measurements (panel): only the measurement selected in the panel is loaded into MsrmntsEditFrm; the
        // description changed there is saved and shows in the panel
        [Fact]
        public void EditSelectedMeasurementsEditsOnlyTheSelectedOne()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                var ms = new[] { "Walls", "Beams" }.Select(d =>
                {
                    Msrmnt2d m = NewMeasurement(proj, sheetId, doc, 2, d);
                    m.NewMeasurementInstance(1, 1, 1, "", "", "");
                    AddFigure(m, Polyline(doc, false, 0, 0, 0, 3, 0, 0), 1);
                    // Saved with the notification, so the panel gets the measurements that are
                    // found below by id.
                    m.Save(new MsrmntSaveParams { NotifyAfterSave = true });
                    return m;
                }).ToList();
                // The figures are kept with the sheet in the datastore.
                proj.ProjectDrawingsManagement.DocToDB(sheetId, doc);
                var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
                TreeList tree = AllControls(panel).OfType<TreeList>().First();
                tree.FocusedNode = tree.FindNodeByKeyID(ms[1].MSRMNTGID);
                // Focus alone does not select; bbiEditSelectedMsrmnts acts on the selection.
                tree.Selection.SelectNode(tree.FocusedNode);

                bool[] inForm = null;
                TestEnv.WithDialogs(() => BarManagerOf(panel, typeof(MainCtrl), "bmMain").Items["bbiEditSelectedMsrmnts"].PerformClick(), f =>
                {
                    // the form's tree: the selected measurement's row edited in place, then Save and close
                    TreeList edit = (TreeList)f.Controls.Find("tlMsrmntsEdit", true)[0];
                    inForm = ms.Select(m => edit.FindNodeByKeyID(m.MSRMNTGID) != null).ToArray();
                    edit.FindNodeByKeyID(ms[1].MSRMNTGID).SetValue(edit.Columns.ColumnByName("tlcDescr"), "Lintels");
                    BarManagerOf(f, f.GetType(), "bmMsrmntsEdit").Items["bbiSave__AndClose"].PerformClick();
                    return DialogResult.None;
                });

                Assert.Equal(new[] { false, true }, inForm);
                Assert.Equal("Lintels", Reload(proj, ms[1]).MSRMNTDescr);
                Assert.Equal("Walls", Reload(proj, ms[0]).MSRMNTDescr);
                Assert.Equal("Lintels", tree.FindNodeByKeyID(ms[1].MSRMNTGID).GetValue("Descr"));
            });
        }
        // Compare (drawing view): a second image chosen in SelectDrawingToCompareFrm is laid over the sheet, and
        // ShowDrawingsComparison shows it in DrawingsCompareFrm: its red square, missing on the sheet, marked blue in the
        // overlay. (The answer opens the file dialog with BeginInvoke: a modal form opened inside the answer itself is not
        // answered, as the answering timer does not tick again until its tick returns.)
        [Fact]
        public void ComparingWithAnotherImageShowsTheComparison()
        {
            Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                string png = DrawingsTests.Png();
                TestEnv.WithDialogs(() => docCtrl.bbiCompare.PerformClick(), f =>
                {
                    if (!(f is SelectDrawingToCompareFrm))
                        return DrawingsTests.Adding(png)(f);
                    // The file dialog is opened from BeginInvoke, so the answering timer can tick
                    // again and answer it.
                    f.BeginInvoke(() =>
                    {
                        ((Button)f.Controls.Find("sbSelectFromFolder", true)[0]).PerformClick();
                        ((Button)f.AcceptButton).PerformClick();
                    });
                    return DialogResult.None;
                });
                Assert.True(docCtrl.bbiCompare.Down);

                Bitmap overlay = null;
                TestEnv.WithDialogs(() => docCtrl.bbiBinoculars__ShowDrawingsComparison.PerformClick(), f =>
                {
                    // new Bitmap copies the overlay's image, so it can still be read after the
                    // form is cancelled.
                    overlay = new Bitmap(((DrawingsCompareFrm)f).Overlay.Model.Entities.OfType<vdImage>().Single().ImageDefinition.Image.Image);
                    return DialogResult.Cancel;
                });
                // Every pixel of the overlay: the added red square must show as blue only.
                var pixels = Enumerable.Range(0, overlay.Width).SelectMany(x => Enumerable.Range(0, overlay.Height).Select(y => overlay.GetPixel(x, y).ToArgb()));
                Assert.Contains(Color.Blue.ToArgb(), pixels);
                Assert.DoesNotContain(Color.Red.ToArgb(), pixels);
            });
        }
    }
}
