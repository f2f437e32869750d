using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using HostServices;
using ObroRel.Actions.Project;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Project;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using Xunit;

namespace ObroRel.Tests
{
    // The drawing view of a sheet (DocCtrl) and the drawings manager, as a user meets them
    public class SheetViewTests
    {
        // A right click on a figure of the sheet (it lands on the framed control's drawing control, the mouse resting on
        // the figure) opens the sheet's popup menu
        [Fact]
        public void ARightClickOnAFigureOpensTheSheetsPopupMenu()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                Control drawing = view.vdfcDoc.BaseControl;
                Point at = new Point(drawing.Width / 2, drawing.Height / 2);
                vdRender r = view.vdDoc.ActiveLayOut.Render;
                // Pixel to view to world, so the line is centred under the mouse, 100 units long.
                gPoint p = r.View2Worldmatrix.Transform(r.Pixel2View(at));
                view.vdDoc.Model.Entities.AddItem(MeasurementTests.Polyline(view.vdDoc, false, p.x - 50, p.y, 0, p.x + 50, p.y, 0));
                foreach (string on in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(drawing, new object[] { new MouseEventArgs(on == "OnMouseMove" ? MouseButtons.None : MouseButtons.Right, 1, at.X, at.Y, 0) });
                Assert.True(view.ppRightClick.Visible);
                // Hidden so the menu does not stay open into the next test.
                view.ppRightClick.HidePopup();
            });
        }

        // Closing the sheet's tab (MainFrmOperations.ClosePage) releases the sheet's lock taken when it opened
        [Fact]
        public void ClosingTheSheetsTabReleasesItsLock()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                // Counts the lock rows whose object id contains the sheet's id.
                Func<int> locks = () => proj.Services.AppMngmntHostServices.Datastore.CreateAndLoadDatatable("t",
                    "SELECT * FROM alcAMObjectsInUse WHERE OIUObjId LIKE '%" + sheetId + "%'").Rows.Count;
                // One lock while the sheet is open, none after its tab is closed.
                Assert.Equal(1, locks());
                Assert.True(MainFrmOperations.MainFrmOps.ClosePage((XtraTabPage)view.Parent));
                Assert.Equal(0, locks());
            });
        }

        // Export drawing (drawings manager) and Export of the sheet (behind the licence's ExportDrgn) write pictures of the
        // drawing, 2048 pixels on its longer side; PDF and SVG are refused with a message
        [Fact]
        public void TheDrawingAndTheSheetExportAsPicturesAndSvgOrPdfIsRefused()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                string png = DrawingsTests.TempFile(".png"), pdf = DrawingsTests.TempFile(".pdf"), bmp = DrawingsTests.TempFile(".bmp"), svg = DrawingsTests.TempFile(".svg");
                Guid drawingId = new Guid(view.vdDoc.DrawingGID());
                string file = png;
                InDrawingsTree(proj, (f, tl) =>
                {
                    tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                    DrawingsTests.Item(f, "bbiExport").PerformClick();
                    // The answer lambda reads file when the save dialog opens, so the second
                    // export is offered the PDF name.
                    file = pdf;
                    Assert.Contains("PDF files is not rebuilt", Assert.Throws<NotSupportedException>(() => DrawingsTests.Item(f, "bbiExport").PerformClick()).Message);
                }, d => MeasurementTests.SaveAs(d, file));
                using (Image picture = Image.FromFile(png))
                {
                    Assert.Equal(ImageFormat.Png, picture.RawFormat);
                    // The longer side is 2048 and the other follows the drawing's shape, here 2:1.
                    Assert.Equal(new Size(2048, 1024), picture.Size);
                }

                TestEnv.WithDialogs(() => view.bbiExport.PerformClick(), d => MeasurementTests.SaveAs(d, bmp));
                using (Image picture = Image.FromFile(bmp))
                {
                    Assert.Equal(ImageFormat.Bmp, picture.RawFormat);
                    Assert.Equal(2048, picture.Width);
                }
                Assert.Contains("SVG files is not rebuilt", Assert.Throws<NotSupportedException>(() =>
                    TestEnv.WithDialogs(() => view.bbiExport.PerformClick(), d => MeasurementTests.SaveAs(d, svg))).Message);
                // Refused formats leave no file behind.
                Assert.False(File.Exists(pdf) || File.Exists(svg));
            });
        }

        // Items whose picture is a blank placeholder (Delete and Export drawing in the drawings manager) show their captions
        [Fact]
        public void ItemsWithBlankPicturesShowTheirCaptions()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                InDrawingsTree(proj, (f, tl) =>
                {
                    foreach (string name in new[] { "bbiDeleteX", "bbiExport" })
                    {
                        BarItem item = DrawingsTests.Item(f, name);
                        // Each bar item is shown as a tool strip item whose Tag is the BarItem
                        // itself.
                        ToolStripItem shown = DrawingsTests.All(f).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Tag == item);
                        Assert.Null(shown.Image);
                        Assert.Equal(ToolStripItemDisplayStyle.ImageAndText, shown.DisplayStyle);
                        Assert.Equal(item.Caption, shown.Text);
                    }
                });
            });
        }

        // Length on the sheet: while the next point is asked, the sides picked so far are drawn (in the document's pen: a
        // figure without a layer would be drawn white)
        [Fact]
        public void TheSidesPickedShowWhileMeasuring()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                Control drawing = view.vdfcDoc.BaseControl;
                vdRender r = view.vdDoc.ActiveLayOut.Render;
                int y = drawing.Height / 2;
                // Invariant culture keeps the decimal point a dot, so the comma only parts x from
                // y whatever the machine's settings are.
                Func<int, string> at = x => { gPoint p = r.View2Worldmatrix.Transform(r.Pixel2View(new Point(x, y))); return FormattableString.Invariant($"{p.x},{p.y}"); };
                // Two points typed. Null marks the tick that moves the mouse and paints instead of
                // typing, then two empty answers end the length.
                var user = new Queue<string>(new[] { at(drawing.Width / 4), at(drawing.Width / 2), null, "", "" });
                Color side = Color.Empty, beside = Color.Empty;
                var t = new Timer { Interval = 50 };
                t.Tick += (s, e) =>
                {
                    // Acts only while a polyline vertex is asked; one queued entry per such tick.
                    if (user.Count == 0 || view.vdDoc.ActiveLayOut.ActiveAction.GetType().Name != "ActionPolyVertex")
                        return;
                    string next = user.Dequeue();
                    if (next != null)
                    {
                        view.vdDoc.SendCommandActionString(next);
                        return;
                    }
                    // The mouse goes to (3/4 width, half of y), so the rubber band from the last
                    // point runs up and away and never crosses x = 3/8 width at row y.
                    typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(drawing, new object[] { new MouseEventArgs(MouseButtons.None, 0, drawing.Width * 3 / 4, y / 2, 0) });
                    using (var bmp = new Bitmap(drawing.Width, drawing.Height))
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // OnPaint is called straight into a bitmap, so what the control draws at
                        // this moment is captured without waiting for Windows.
                        typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(drawing, new object[] { new PaintEventArgs(g, drawing.ClientRectangle) });
                        // 3/8 of the width is the middle of the side picked from 1/4 to 1/2 width.
                        // The pixel 10 below it is the background beside that side.
                        side = bmp.GetPixel(drawing.Width * 3 / 8, y);
                        beside = bmp.GetPixel(drawing.Width * 3 / 8, y + 10);
                    }
                };
                t.Start();
                TestEnv.WithDialogs(() => view.bbiLinear.PerformClick(), MeasurementEditTests.MsrmntFrmOK());
                t.Stop();
                // A colour that is not empty shows that the paint tick ran at all.
                Assert.NotEqual(Color.Empty, beside);
                Assert.NotEqual(beside.ToArgb(), side.ToArgb());
            });
        }

        // Undo after a length drawn on the sheet takes its figure off (the measurement goes back to as it was before drawing):
        // after continuing it (the panel's Continue +) its first figure stays; after the new one, its row goes from the
        // measurements panel and the datastore too
        [Fact]
        public void UndoAfterAMeasurementTakesItsFigureOff()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                Func<Form, DialogResult> form = MeasurementEditTests.MsrmntFrmOK();
                var panel = DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single();
                TreeList tree = DrawingsTests.All(panel).OfType<TreeList>().First();
                Action<Action> draw = click => MeasurementTests.Typing(view.vdDoc, click, form, "0,0", "3,0", "3,4", "", "");
                Func<int> figures = () => view.vdDoc.Model.Entities.OfType<vdPolyline>().Count(p => !p.Deleted);
                Func<int> rows = () => proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("M", "SELECT * FROM alcPMMeasurements").Rows.Count;
                draw(() => view.bbiLinear.PerformClick());
                Assert.Equal(1, tree.FindNodeByKeyID(sheetId).Nodes.Count);
                tree.FocusedNode = tree.FindNodeByKeyID(sheetId).Nodes[0];
                // Continue + adds a second figure to the same measurement.
                draw(() => Field<BarManager>(panel, "bmMain").Items["bbiAdd__ContinuePositive"].PerformClick());
                Assert.Equal(2, figures());
                TestEnv.WithDialogs(() => view.bbiUndo.PerformClick(), f => DialogResult.Yes);
                Assert.Equal(1, figures());
                // The first undo takes only the continued figure off; the measurement's row stays.
                Assert.Equal(1, rows());
                TestEnv.WithDialogs(() => view.bbiUndo.PerformClick(), f => DialogResult.Yes);
                Assert.Equal(0, figures());
                Assert.Equal(0, rows());
                Assert.Equal(0, tree.FindNodeByKeyID(sheetId).Nodes.Count);
            });
        }

        // The sheet's tab page is red (toXtraTab.AddUserControl); the view (an XtraUserControl), its command line and its
        // bars keep the control colour
        [Fact]
        public void NoRedBandUnderTheSheet()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                view.Parent.BackColor = Color.Red; // as toXtraTab.AddUserControl paints it (a skin kept in the settings by an earlier start repaints it)
                Control commandLine = view.vdfcDoc.CommandLine;
                // The command line with all its children, the view itself, and the view's bar
                // docks.
                foreach (Control c in DrawingsTests.All(commandLine).Concat(new[] { commandLine, view }).Concat(DrawingsTests.All(view).OfType<BarDockControl>()))
                    Assert.NotEqual(Color.Red.ToArgb(), c.BackColor.ToArgb());
            });
        }

        // Add drawings: the scale picked in the Scale cell's popup (its ... button) stays in the cell when its editor closes
        [Fact]
        public void TheScalePickedInAddDrawingsIsKept()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                object scale = null;
                Exception failed = null;
                List<string> sheets = null;
                TestEnv.WithDialogs(() => AddDrawingExFrm.AddDrawingsEx(proj, DrawingOperationMode.domImportSheet, Guid.Empty, ref sheets), f =>
                {
                    var frm = f as AddDrawingExFrm;
                    if (frm == null)
                        return DrawingsTests.Adding(DrawingsTests.Png())(f);
                    // The form fills m_Drawings only after it is shown and the file dialog is
                    // answered, so a timer waits for it. Dispose stops the timer, so the body runs
                    // once.
                    var t = new Timer { Interval = 100 };
                    t.Tick += (s, e) =>
                    {
                        if (frm.m_Drawings.Count == 0)
                            return;
                        t.Dispose();
                        try
                        {
                            GridView gv = Field<GridView>(frm, "xgvDrawings");
                            GridColumn column = Field<GridColumn>(frm, "gcScale");
                            DataGridView grid = DrawingsTests.All(frm).OfType<DataGridView>().First();
                            // The cell is chosen by the column's visible index; F2 opens its
                            // editor.
                            grid.CurrentCell = grid.Rows[0].Cells[column.VisibleIndex];
                            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.F2) });
                            DrawingsTests.All(gv.ActiveEditor).OfType<Button>().First().PerformClick();
                            PopupMenu menu = Field<PopupMenu>(frm, "pmSetScale");
                            Assert.True(menu.Visible);
                            menu.ItemLinks.Cast<BarItemLink>().First(l => l.Item.Caption == "1:100").Item.PerformClick();
                            // Closing the editor commits the value, so the cell is read only after
                            // it.
                            gv.CloseEditor();
                            scale = gv.GetRowCellValue(0, column);
                        }
                        catch (Exception ex) { failed = ex; }
                        // Closes the form whether or not the steps threw. The scale was read
                        // before, and a failure is thrown again after WithDialogs returns.
                        frm.DialogResult = DialogResult.Cancel;
                    };
                    t.Start();
                    return DialogResult.None;
                });
                if (failed != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
                Assert.Equal("1:100", scale);
            });
        }

        // Two sheets open: the user clicks the first sheet's tab, then its close button; the tab left shows its sheet
        [Fact]
        public void TheTabLeftAfterAnotherIsClosedShowsItsSheet()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                DocCtrl other = SecondSheet(main, proj, sheetId);
                var first = (XtraTabPage)view.Parent;
                XtraTabControl tabs = first.TabControl;
                // The header is the one child Panel that is not a tab page.
                Control header = tabs.Controls.OfType<Panel>().Single(c => !(c is XtraTabPage));
                foreach (bool close in new[] { false, true })
                {
                    // Refreshed before each click, so m_Tabs holds the rectangles as now drawn
                    // after the first click.
                    header.Refresh(); // the tabs as drawn
                    Rectangle tab = Field<List<KeyValuePair<XtraTabPage, Rectangle>>>(tabs, "m_Tabs").Single(t => t.Key == first).Value;
                    typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(header,
                        new object[] { new MouseEventArgs(MouseButtons.Left, 1, close ? tab.Right - 8 : tab.X + 8, tab.Y + tab.Height / 2, 0) });
                }
                Assert.DoesNotContain(first, tabs.TabPages.Cast<XtraTabPage>());
                // The remaining tab must be selected and its drawing control visible.
                Assert.Same(other.Parent, tabs.SelectedTabPage);
                Assert.True(other.vdfcDoc.BaseControl.Visible);
            });
        }

        // A length measured on the first of two sheets open: the panel shows its Visible tick while the first sheet's tab is
        // shown, and none while the second's is
        [Fact]
        public void ThePanelShowsTheVisibleTicksOfTheSheetShown()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                var walls = MeasurementTests.NewMeasurement(proj, sheetId, view.vdDoc, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "", "");
                MeasurementTests.AddFigure(walls, MeasurementTests.Polyline(view.vdDoc, false, 0, 0, 0, 3, 0, 0), 1);
                TestEnv.WithDialogs(() => Msrmnt2d.Calc2d(walls, true, true, false));
                DocCtrl other = SecondSheet(main, proj, sheetId);
                TreeList tree = DrawingsTests.All(DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single()).OfType<TreeList>().First();
                tree.FindNodeByKeyID(sheetId).Expanded = true;
                bool? ticked = null;
                // A Visible cell left to default drawing counts as ticked; one the panel handled
                // itself counts as not.
                tree.CustomDrawNodeCell += (s, e) => { if (e.Column.FieldName == "Visible" && e.Node == tree.FindNodeByKeyID(walls.MSRMNTGID)) ticked = !e.Handled; };
                foreach (DocCtrl shown in new[] { view, other })
                {
                    // Reset for each tab, so a value left from the previous tab cannot pass.
                    // DoEvents lets the tree repaint after the switch.
                    ticked = null;
                    ((XtraTabPage)view.Parent).TabControl.SelectedTabPage = (XtraTabPage)shown.Parent;
                    Application.DoEvents();
                    // True on the first sheet, false on the second; null, meaning the cell was
                    // never drawn, fails too.
                    Assert.Equal(shown == view, ticked);
                }
            });
        }

        // Two sheets open, the second shown: the first renamed in its properties (the panel's Drawing properties) gets the
        // new title on its own tab; the tab shown keeps its own
        [Fact]
        public void ASheetRenamedWhileAnotherIsShownGetsTheTitleOnItsOwnTab()
        {
            InSheet((main, proj, sheetId, view) =>
            {
                DocCtrl other = SecondSheet(main, proj, sheetId);
                var panel = DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single();
                TreeList tree = DrawingsTests.All(panel).OfType<TreeList>().First();
                tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
                TestEnv.WithDialogs(() => Field<BarManager>(panel, "bmMain").Items["bbiEdit__DrawingProperties"].PerformClick(), f =>
                {
                    if (!(f is DrawingPropertiesFrm))
                        return DialogResult.OK;
                    ((DrawingProperties)((DevExpress.XtraVerticalGrid.PropertyGridControl)f.Controls.Find("pgcDrawingProperties", true)[0]).SelectedObject).SheetTitle = "Roof";
                    ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    return DialogResult.None;
                });
                // The renamed sheet's own tab takes the title even though the other tab is shown.
                Assert.Equal("Roof", view.Parent.Text);
                Assert.Equal("Sheet 2", other.Parent.Text);
            });
        }

        // a second sheet of the sheet's drawing ("Sheet 2"), shown in the panel (Refresh) and opened from it
        static DocCtrl SecondSheet(Form main, ProjectDomain proj, Guid sheetId)
        {
            // The drawing that the first sheet belongs to, so the new sheet sits beside it.
            string drawingId = proj.Sheets.Select("SheetGID = '" + sheetId + "'")[0]["DrawingGID"].ToString();
            Guid sheetB = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 2", drawingId, DrawingOperationMode.domImportSheet));
            // Refresh lets the panel list the new sheet before it is opened.
            TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRefresh__Project"].PerformClick());
            return MeasurementTests.OpenSheet(main, sheetB);
        }

        // a project with an image drawing and its sheet (MeasurementTests.StartWithSheet), the sheet open in its view
        internal static void InSheet(Action<Form, ProjectDomain, Guid, DocCtrl> test)
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                test(main, proj, sheetId, MeasurementTests.OpenSheet(main, sheetId));
            });
        }

        // the drawings manager (as Drawings on the main window opens it): act runs on it once shown, then it closes; the
        // dialogs opened meanwhile go to answer
        static void InDrawingsTree(ProjectDomain proj, Action<Form, TreeList> act, Func<Form, DialogResult> answer = null)
        {
            Exception failed = null;
            TestEnv.WithDialogs(() => new EditDrawingsTreeAction(proj.OperationId, proj, DrawingsTreeMode.dtmDrawings).PerformAction(null), f =>
            {
                if (!(f is DrawingsTreeFrm))
                    return answer != null ? answer(f) : DialogResult.OK;
                // Put off until the dialog is shown; Cancel then closes it.
                f.BeginInvoke(() =>
                {
                    // The exception is kept and thrown again after the dialog closes, with its
                    // stack, so the failure does not die in the form's message loop.
                    try { act(f, DrawingsTests.All(f).OfType<TreeList>().First()); }
                    catch (Exception ex) { failed = ex; }
                    f.DialogResult = DialogResult.Cancel;
                });
                return DialogResult.None;
            });
            if (failed != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
        }

        static T Field<T>(object o, string name)
        {
            // Walks the base types, because GetField does not return a base class's private
            // fields. A name that is never found gives default(T).
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (fi != null)
                    return (T)fi.GetValue(o);
            }
            return default(T);
        }
    }
}
