using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using HostServices;
using ObroRel.Main;
using ObroRel.MeasurementsLabelling;
using ObroRel.Msrmnts2d;
using ObroRel.Project;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using Xunit;
using static ObroRel.Tests.MeasurementTests;

namespace ObroRel.Tests
{
    // What the sheet makes of its measurements: labels, legend tables, reports, copies to other sheets, the panel's ticks
    public class MeasurementReportTests
    {
        // the item of the measurements panel's bar, with the node of id focused
        static BarItem PanelItem(Form main, Guid id, string name)
        {
            var panel = DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single();
            TreeList tree = DrawingsTests.All(panel).OfType<TreeList>().First();
            // The node is focused first because the returned item acts on the focused node.
            tree.FocusedNode = tree.FindNodeByKeyID(id);
            // bmMain is a non-public field, read by reflection from the panel as a MainCtrl.
            return ((BarManager)typeof(MainCtrl).GetField("bmMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).Items[name];
        }

        // a measurement of the sheet with one instance and its figure, calculated and saved as PerformMeasurement ends one
        static Msrmnt2d Measured(ProjectDomain proj, Guid sheetId, vdDocument sheet, int type, string descr, params vdFigure[] figs)
        {
            Msrmnt2d m = NewMeasurement(proj, sheetId, sheet, type, descr);
            m.NewMeasurementInstance(1, 1, 1, "", "", "");
            foreach (vdFigure fig in figs)
                AddFigure(m, fig, 1);
            // Calc2d runs inside WithDialogs so any dialog it raises is answered rather than
            // blocking.
            TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(m, true, true, false));
            return m;
        }

        // adds the table specification T1 from the main bar (Library), of the report type given, if any
        internal static void AddTableSpecT1(Form main, string reportType = null)
        {
            TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiAddMsrmnt2dTableSpec"].PerformClick(), f =>
            {
                var spec = (Msrmnts2dTableParams)((DevExpress.XtraVerticalGrid.PropertyGridControl)f.Controls.Find("pgcParams", true)[0]).SelectedObject;
                spec.Code = "T1";
                if (reportType != null) spec.ReportTypeStr = reportType;
                ((Button)f.AcceptButton).PerformClick();
                return DialogResult.None;
            });
        }

        // Build tables on a sheet with length, area and volume measurements: a row for each, with its legend block
        // (Images/DrawingTable/MsrmntBlockL|A|V.dwg) drawn in the table.
        [Fact]
        public void BuildTablesListsLengthAreaAndVolumeWithTheirLegendBlocks()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                AddTableSpecT1(main);
                vdDocument sheet = docCtrl.vdDoc;
                // An open polyline 3 + 4 = 7 long, a closed 2 by 2 area, and a 1 by 1 area, all on
                // the sheet.
                Measured(proj, sheetId, sheet, 2, "Walls", Polyline(sheet, false, 0, 0, 0, 3, 0, 0, 3, 4, 0));
                Measured(proj, sheetId, sheet, 3, "Floors", Polyline(sheet, true, 5, 0, 0, 7, 0, 0, 7, 2, 0, 5, 2, 0));
                Measured(proj, sheetId, sheet, 4, "Slabs", Polyline(sheet, true, 9, 0, 0, 10, 0, 0, 10, 1, 0, 9, 1, 0));

                Assert.True(DrawingsTests.All(docCtrl).OfType<ToolStrip>().Any(s => OpenMenuOf(s.Items, docCtrl.bbiTableV1__Msrmnts2dTables)));
                TestEnv.WithDialogs(() => docCtrl.bbiTableV1__Msrmnts2dTables.ItemLinks[0].Item.PerformClick());

                vdAlcTable table = sheet.ActiveLayOut.Entities.OfType<vdAlcTable>().Single();
                // One row per measurement: length, area and volume.
                Assert.Equal(3, table.Rows);
                foreach (string block in new[] { "MsrmntBlockL", "MsrmntBlockA", "MsrmntBlockV" })
                    Assert.NotEmpty(sheet.Blocks.FindName(block).Entities.Cast<vdFigure>());
            });
        }

        // Build tables in work item measurements mode, on a length of 7 linked to two work items, the second by the formula
        // 2*L: the row of each work item and the row of the measurement under it show that work item's quantity
        [Fact]
        public void AWorkItemMeasurementsTableShowsEachWorkItemsQuantityOfTheMeasurement()
        {
            ProjectDomain proj;
            Form main = WBSTests.StartWithProject(out proj);
            try
            {
                Guid sheetId = WBSTests.NewSheet(proj, out _);
                WBSTests.AddGroupAndWorkItem(proj);
                WBSTests.AddGroupAndWorkItem(proj);
                ShowSignedIn(main);
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                AddTableSpecT1(main, "Work item measurements");
                vdDocument sheet = docCtrl.vdDoc;
                Msrmnt2d walls = Measured(proj, sheetId, sheet, 2, "Walls", Polyline(sheet, false, 0, 0, 0, 3, 0, 0, 3, 4, 0));
                var wps = proj.WBS.Select("ObjType = 'EX03'");
                walls.AddWP(wps[0]["WPGID"].ToString(), false, false);
                walls.AddWP(wps[1]["WPGID"].ToString(), false, false, "2*L");
                // Measured calculated the walls before they had any work items, so they are
                // calculated again for the two links to get their quantities.
                TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(walls, true, true, false));

                Assert.True(DrawingsTests.All(docCtrl).OfType<ToolStrip>().Any(s => OpenMenuOf(s.Items, docCtrl.bbiTableV1__Msrmnts2dTables)));
                TestEnv.WithDialogs(() => docCtrl.bbiTableV1__Msrmnts2dTables.ItemLinks[0].Item.PerformClick());
                vdAlcTable table = sheet.ActiveLayOut.Entities.OfType<vdAlcTable>().Single();
                // Walls is 3 + 4 = 7 long, and the 2*L link gives 14. That makes two work item
                // rows and two measurement rows. Their texts are sorted so the row order in the
                // table doesn't matter, and "14.00" sorts before "7.00".
                Assert.Equal(new[] { "14.00", "14.00", "7.00", "7.00" }, Enumerable.Range(0, table.Rows).Select(r => table.GetCell(r, 1).TextString).OrderBy(t => t));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // Label figures (behind its licence check) on the selected polyline: its sides get the labels of the
        // Images/Labels blocks numbered 1.1 and 1.2, the area not selected gets none; Clear labels removes them.
        [Fact]
        public void LabelFiguresLabelsTheSelectionAndClearLabelsRemovesThem()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                vdDocument sheet = docCtrl.vdDoc;
                vdPolyline wall = Polyline(sheet, false, 0, 0, 0, 3, 0, 0, 3, 4, 0);
                Measured(proj, sheetId, sheet, 2, "Walls", wall);
                Measured(proj, sheetId, sheet, 3, "Floors", Polyline(sheet, true, 5, 0, 0, 7, 0, 0, 7, 2, 0, 5, 2, 0));
                Func<IEnumerable<vdInsert>> labels = () => sheet.Model.Entities.OfType<vdInsert>().Where(i => !i.Deleted && MlLabelSheet.FigLabelType(i) != 0);
                // Only the wall is selected, so only its two sides get labels (1.1 and 1.2) and
                // the floors get none.
                sheet.GetGripsCollection().AddItem(wall, true, vdSelection.AddItemCheck.Nochecking);

                // as SetButtons leaves the items when the licence allows them
                docCtrl.bbiLabelFigures.Enabled = docCtrl.bbiClearLabels.Enabled = true;
                TestEnv.WithDialogs(() => docCtrl.bbiLabelFigures.PerformClick(), f => DialogResult.OK);
                Assert.Equal(new[] { "1.1", "1.2" }, labels().Select(l => l.Attributes.FindTagName("No").ValueString).OrderBy(s => s));

                TestEnv.WithDialogs(() => docCtrl.bbiClearLabels.PerformClick());
                Assert.Empty(labels());
            });
        }

        // Refresh on the main bar reloads the project: the panel's Visible ticks stay as the open sheet shows its layers
        [Fact]
        public void RefreshKeepsTheVisibleTicksOfTheOpenSheet()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                Msrmnt2d walls = Measured(proj, sheetId, docCtrl.vdDoc, 2, "Walls", Polyline(docCtrl.vdDoc, false, 0, 0, 0, 3, 0, 0));
                TreeList tree = DrawingsTests.All(DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single()).OfType<TreeList>().First();
                Func<object> tick = () => tree.FindNodeByKeyID(walls.MSRMNTGID).GetValue("Visible");
                // A tick of 1 means the measurement is shown on the open sheet.
                Assert.Equal(1, Convert.ToInt32(tick()));

                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRefresh__Project"].PerformClick());
                Assert.Equal(1, Convert.ToInt32(tick()));
                // After the reload the measurement's layer must still not be frozen, matching the
                // tick.
                Assert.False(walls.MSRMNTLayer.Frozen);
            });
        }

        // Copy visible (behind its licence check) on sheet A, then sheet B of the same drawing (the panel shows it after
        // Refresh) opened from the panel: B can paste, and Paste adds A's measurement to B
        [Fact]
        public void VisibleMeasurementsCopiedFromOneSheetArePastedIntoAnother()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                Measured(proj, sheetId, docCtrl.vdDoc, 2, "Walls", Polyline(docCtrl.vdDoc, false, 0, 0, 0, 3, 0, 0));
                // The sheet's DrawingGID puts sheet B in the same drawing as A.
                string drawingId = proj.Sheets.Select("SheetGID = '" + sheetId + "'")[0]["DrawingGID"].ToString();
                Guid sheetB = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 2", drawingId, DrawingOperationMode.domImportSheet));
                // The refresh makes the panel show sheet B.
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRefresh__Project"].PerformClick());
                // the actions of bbiCopy__Visible and bbiPaste__Measurements, shown when the licence allows them
                proj.UIController.CopyVisible();
                OpenSheet(main, sheetB);
                Assert.True(proj.UIController.CanPaste);
                TestEnv.WithDialogs(() => proj.UIController.PasteMeasurements(false), f => DialogResult.OK);
                Assert.Equal("Walls", proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetB).Single().Descr);
            });
        }

        // the report's pages (MeasurementsImagesFrm) exported to file (bbiXLS), not opened; the first sheet of the workbook
        static NPOI.SS.UserModel.ISheet Report(Action run)
        {
            // Each call gets a new file name, so reports of one test or of several tests never
            // overwrite or read one another's file.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx");
            List<string> seen = TestEnv.WithDialogs(run, f =>
            {
                if (f is MeasurementsImagesFrm)
                {
                    // once the form has shown its pages (its wait form closed): Show all pages, then Export to XLS
                    var shown = new Timer { Interval = 100 };
                    // The timer polls every 100 ms until no ilWaitFrm is open. Clicking before
                    // then would act on pages the form hasn't shown yet.
                    shown.Tick += (s, e) =>
                    {
                        if (Application.OpenForms.OfType<ILVSLib.ilWaitFrm>().Any())
                            return;
                        // The timer is disposed before the clicks so a later tick can't click
                        // twice.
                        shown.Dispose();
                        try { DrawingsTests.Item(f, "bbiShowAllPages").PerformClick(); DrawingsTests.Item(f, "bbiXLS").PerformClick(); }
                        finally { f.DialogResult = DialogResult.OK; }
                    };
                    shown.Start();
                    // None keeps the form open until the timer has done its work.
                    return DialogResult.None;
                }
                if (f is MeasurementsFrm)
                {
                    // The click is deferred with BeginInvoke until the form's own message loop
                    // runs, so its menu opens on a shown form.
                    f.BeginInvoke(() =>
                    {
                        try { Template(DrawingsTests.All(f), (BarSubItem)DrawingsTests.Item(f, "bbiDrawRegions__Measuremets")).PerformClick(); }
                        finally { f.DialogResult = DialogResult.OK; }
                    });
                    return DialogResult.None;
                }
                // Only Save As gets the file name. Every other dialog is answered No.
                return f.Text == "Save As" ? SaveAs(f, file) : DialogResult.No;
            });
            // Without a Save As dialog the file below was never written, so this is checked before
            // opening it.
            Assert.Contains(seen, t => t.StartsWith("Save As"));
            // Any dialog whose title holds "Problem" means the export failed, even if a file was
            // written.
            Assert.DoesNotContain(seen, t => t.Contains("Problem"));
            using (var fs = System.IO.File.OpenRead(file))
                return new NPOI.XSSF.UserModel.XSSFWorkbook(fs).GetSheetAt(0);
        }

        // the template items of a templates menu (filled as it opens from Templates/2d/en)
        static BarItem Template(IEnumerable<Control> strips, BarSubItem menu)
        {
            Assert.True(strips.OfType<ToolStrip>().Any(s => OpenMenuOf(s.Items, menu)));
            // The first template of the menu must be A4.dwg, the shipped one.
            Assert.Equal("A4.dwg", System.IO.Path.GetFileName(menu.ItemLinks[0].Item.Tag.ToString()));
            return menu.ItemLinks[0].Item;
        }

        // the sheet's rows, each its cells' texts joined by |
        static IEnumerable<string> Rows(NPOI.SS.UserModel.ISheet sheet)
        {
            // LastRowNum is zero-based, hence the +1. A row the sheet lacks gives an empty string,
            // so row positions are kept.
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => string.Join("|", sheet.GetRow(r)?.Cells.Select(c => c.ToString().Trim()) ?? new string[0]));
        }

        // the report's pages in the workbook: each measurement's title row, and a picture for each page
        static void AssertPages(NPOI.SS.UserModel.ISheet sheet, params string[] titles)
        {
            var col = Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)?.GetCell(0)?.ToString() ?? "");
            // Title rows are told apart by the three spaces and bracket before the unit, as in
            // "Floors   (m2)". Titles must match in order and number.
            Assert.Equal(titles, col.Where(t => t.Contains("   (")));
            // One picture per page, so the picture count must equal the number of titles.
            Assert.Equal(titles.Length, sheet.Workbook.GetAllPictures().Count);
        }

        // floors and slabs (areas) and walls (a length) measured on the sheet
        static void FloorsSlabsWalls(ProjectDomain proj, Guid sheetId, vdDocument sheet)
        {
            Measured(proj, sheetId, sheet, 3, "Floors", Polyline(sheet, true, 5, 0, 0, 7, 0, 0, 7, 2, 0, 5, 2, 0));
            Measured(proj, sheetId, sheet, 3, "Slabs", Polyline(sheet, true, 9, 0, 0, 10, 0, 0, 10, 1, 0, 9, 1, 0));
            Measured(proj, sheetId, sheet, 2, "Walls", Polyline(sheet, false, 0, 0, 0, 3, 0, 0));
        }

        // Regions report of the sheet (bbiDrawRegions) with the shipped template, on two regions (as Define region
        // leaves them, saved) round the floors and the slabs: a page for each region, with its area's calculation and its
        // picture; the walls, in no region, are left out
        [Fact]
        public void RegionsReportRunsWithTheShippedTemplateToExcel()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                vdDocument sheet = docCtrl.vdDoc;
                FloorsSlabsWalls(proj, sheetId, sheet);
                foreach (double x in new[] { 4.5, 8.5 })
                {
                    // Each 3 by 3 rect starts at y -0.5. The one at x 4.5 spans 4.5 to 7.5 and
                    // holds the floors (5 to 7). The one at 8.5 spans 8.5 to 11.5 and holds the
                    // slabs (9 to 10). The walls, at x 0 to 3, are in neither.
                    var region = new vdRect(sheet, new VectorDraw.Geometry.gPoint(x, -0.5), 3, 3, 0);
                    region.setDocumentDefaults();
                    // The rect counts as a region only through its layer, SpecialLayers.Regions,
                    // made if missing.
                    region.Layer = sheet.GetLayer(SpecialLayers.Regions, true);
                    sheet.Model.Entities.AddItem(region);
                }
                // The regions are saved before the report runs.
                docCtrl.SaveDoc();
                BarItem template = Template(DrawingsTests.All(docCtrl), docCtrl.bbiDrawRegions);
                AssertPages(Report(() => template.PerformClick()), "Floors   (m2)", "Slabs   (m2)");
            });
        }

        // Measurements with images (the panel's Export › MeasurementsFrm) with the shipped template: a page for each
        // area measurement, with its calculation and its picture, for the length with its length, and for the count (shown
        // when the drawing parameters ask for counts) with its count
        [Fact]
        public void MeasurementsWithImagesRunsWithTheShippedTemplateToExcel()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                FloorsSlabsWalls(proj, sheetId, docCtrl.vdDoc);
                Measured(proj, sheetId, docCtrl.vdDoc, 1, "Posts", new vdCircle(docCtrl.vdDoc, new VectorDraw.Geometry.gPoint(1, 5), 0.1));
                TemplateParams setup = TemplateParams.GetParams(proj.Services);    // as the drawing parameters form keeps them
                // The count page only appears when ShowCount is saved in the parameters before the
                // report runs.
                setup.ShowCount = true;
                setup.SaveParams(proj.Services);
                var sheet = Report(() => PanelItem(main, sheetId, "bbiExportA__Measurements").PerformClick());
                // The Posts title ends in a space after its bracket.
                AssertPages(sheet, "Floors   (m2)", "Slabs   (m2)", "Walls   (m)", "Posts   (Items) ");
                var rows = Rows(sheet);
                // The walls' one figure runs from 0,0 to 3,0, so its length is 3.
                Assert.Contains("Figure 1||3", rows);    // the walls' length
                // The single circle counts as 1 item.
                Assert.Contains("Posts   (Items)||1", rows);
            });
        }

        // Both reports (the regions report on a region round them, and Measurements with images) of a length of two figures
        // and one of one figure: a Total row for the length of two figures only
        [Fact]
        public void ALengthOfTwoFiguresGetsItsTotalInBothReports()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                vdDocument sheet = docCtrl.vdDoc;
                Measured(proj, sheetId, sheet, 2, "Walls", Polyline(sheet, false, 0, 0, 0, 3, 0, 0), Polyline(sheet, false, 0, 1, 0, 2, 1, 0));
                Measured(proj, sheetId, sheet, 2, "Beams", Polyline(sheet, false, 0, 2, 0, 4, 2, 0));
                // This rect spans x -0.5 to 4.5 and y -0.5 to 2.5. It holds both walls polylines
                // (y 0 and 1) and the beams (y 2, x up to 4).
                var region = new vdRect(sheet, new VectorDraw.Geometry.gPoint(-0.5, -0.5), 5, 3, 0);
                region.setDocumentDefaults();
                region.Layer = sheet.GetLayer(SpecialLayers.Regions, true);
                sheet.Model.Entities.AddItem(region);
                docCtrl.SaveDoc();
                BarItem template = Template(DrawingsTests.All(docCtrl), docCtrl.bbiDrawRegions);
                foreach (Action run in new Action[] { () => template.PerformClick(), () => PanelItem(main, sheetId, "bbiExportA__Measurements").PerformClick() })
                    Assert.Single(Rows(Report(run)), r => r.Contains("Total"));
            });
        }

        // Measurements with images of a length of fifteen figures (its table taller than its picture) and of another
        // length: the second page starts below the first one's Total row
        [Fact]
        public void APageWhoseTableIsTallerThanItsPictureKeepsItsTotalBeforeTheNextPage()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                vdDocument sheet = docCtrl.vdDoc;
                // Fifteen polylines, each 3 long, at y 0 to 14. Each gives a table row, so the
                // table runs past the picture's height.
                Measured(proj, sheetId, sheet, 2, "Walls", Enumerable.Range(0, 15).Select(y => (vdFigure)Polyline(sheet, false, 0, y, 0, 3, y, 0)).ToArray());
                Measured(proj, sheetId, sheet, 2, "Beams", Polyline(sheet, false, 5, 0, 0, 7, 0, 0));
                var report = Report(() => PanelItem(main, sheetId, "bbiExportA__Measurements").PerformClick());
                AssertPages(report, "Walls   (m)", "Beams   (m)");
                // If the second page overlapped the first one's table, its Total row would be
                // overwritten or lost, so exactly one must remain.
                Assert.Single(Rows(report), r => r.Contains("Total"));
            });
        }

        // Analysis (behind its licence check) of a measurement drawn on the sheet › Export figures writes its figures'
        // calculations, under the measurement's own row (the analysis holds that measurement's instances only)
        [Fact]
        public void ExportFiguresOfAMeasurementDrawnOnTheSheetWritesTheWorkbook()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                Measured(proj, sheetId, docCtrl.vdDoc, 3, "Floors", Polyline(docCtrl.vdDoc, true, 5, 0, 0, 7, 0, 0, 7, 2, 0, 5, 2, 0));
                Msrmnt2d walls = MeasurementEditTests.Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "3,4", "", "");
                // The workbook's first cell holds the measurement's description, above its
                // figures' rows.
                Assert.Equal(walls.MSRMNTDescr, ExportFigures(main, walls).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
            });
        }

        // the measurement's analysis (the panel's bbiSubMeasurements) › Export figures, written to file: the workbook
        static NPOI.XSSF.UserModel.XSSFWorkbook ExportFigures(Form main, Msrmnt2d m)
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx");
            List<string> seen = TestEnv.WithDialogs(() => PanelItem(main, m.MSRMNTGID, "bbiSubMeasurements").PerformClick(), f =>
            {
                if (f is MeasurementAnalysisFrm)
                {
                    var ctrl = DrawingsTests.All(f).OfType<MeasurementAnalysisCtrl>().Single();
                    // bmMeasurementsAnalysis is a non-public field of the control, read by
                    // reflection.
                    var bm = (BarManager)typeof(MeasurementAnalysisCtrl).GetField("bmMeasurementsAnalysis", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl);
                    // The click is deferred with BeginInvoke until the analysis form runs, then
                    // the form is closed.
                    f.BeginInvoke(() => { bm.Items["bbiExportFigures"].PerformClick(); f.DialogResult = DialogResult.OK; });
                    return DialogResult.None;
                }
                return f.Text == "Save As" ? SaveAs(f, file) : DialogResult.No;
            });
            Assert.DoesNotContain(seen, t => t.Contains("Problem"));
            using (var fs = System.IO.File.OpenRead(file))
                return new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
        }

        // Export figures of a length of horizontal lines (60 and 30 long) and of a single vertical line (30 long): the
        // workbook is written with a picture of normal size for each figure (a flat one's was thousands of pixels wide and
        // ended the program, a vertical one was 6 wide)
        [Fact]
        public void ExportFiguresOfHorizontalAndVerticalLinesWritesPicturesOfNormalSize()
        {
            SheetViewTests.InSheet((main, proj, sheetId, docCtrl) =>
            {
                vdDocument sheet = docCtrl.vdDoc;
                Msrmnt2d flat = Measured(proj, sheetId, sheet, 2, "Walls", Polyline(sheet, false, 0, 0, 0, 60, 0, 0), Polyline(sheet, false, 0, 5, 0, 30, 5, 0));
                Msrmnt2d thin = Measured(proj, sheetId, sheet, 2, "Posts", Polyline(sheet, false, 70, 0, 0, 70, 30, 0));
                var widths = new List<int>();
                foreach (Msrmnt2d m in new[] { flat, thin })
                    foreach (NPOI.XSSF.UserModel.XSSFPictureData pic in ExportFigures(main, m).GetAllPictures())
                        using (var img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(pic.Data)))
                            widths.Add(img.Width);
                // Three pictures: two for the flat measurement's figures and one for the thin
                // one's.
                Assert.Equal(3, widths.Count);
                // The range rejects both earlier failures: a picture thousands of pixels wide and
                // one 6 wide.
                Assert.All(widths, w => Assert.InRange(w, 25, 2500));    // the pictures are 250 high
            });
        }
    }
}
