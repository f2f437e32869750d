using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ObroRel.Actions.Project;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace ObroRel.Tests
{
    // The drawing view's tools and the drawings tree: what the user edits or draws stays, the bar items follow it
    public class SheetToolsTests
    {
        // Drawing properties from the drawings tree: the title changed there is what the tree's OK keeps
        [Fact]
        public void ATitleChangedInDrawingPropertiesIsKeptByTheTreesOk()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                Guid drawingId = new Guid(doc.DrawingGID());
                TestEnv.WithDialogs(() => new EditDrawingsTreeAction(proj.OperationId, proj, DrawingsTreeMode.dtmDrawings).PerformAction(null), f =>
                {
                    // The handler is called for each dialog. The tree's clicks are put off with
                    // BeginInvoke until its dialog is shown, and the properties dialog opened by
                    // them comes back here.
                    if (f is DrawingsTreeFrm)
                        f.BeginInvoke(() =>
                        {
                            var tl = f.Controls.Find("tlDrawings", true).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                            tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                            DrawingsTests.Item(f, "bbiEdit__DrawingProperties").PerformClick();
                            ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                        });
                    else if (f is DrawingPropertiesFrm)
                    {
                        ((DrawingProperties)((DevExpress.XtraVerticalGrid.PropertyGridControl)f.Controls.Find("pgcDrawingProperties", true)[0]).SelectedObject).Title = "Ground floor";
                        ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    }
                    else
                        return DialogResult.OK;
                    return DialogResult.None;
                });
                // Read from the datastore, so the title must have gone through the tree's OK.
                Assert.Equal("Ground floor", proj.Services.ProjectsHostServices.LoadDrawing(drawingId, "DRNGTitle").Rows[0][0]);
            });
        }

        // Length on the sheet: the magnifier is there while the points are asked, and the sheet has the keyboard (points are
        // typed); once the measurement is made the bar's Undo is enabled, until it has undone it
        [Fact]
        public void MagnifierWhileMeasuringAndUndoOnceMeasured()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                vdDocument sheet = docCtrl.vdDoc;
                bool magnifier = false, keyboard = false;
                var watch = new Timer { Interval = 20 };
                watch.Tick += (s, e) =>
                {
                    // Only sampled while a point is asked; before and after, the magnifier is
                    // meant to be off.
                    if (!(sheet.ActiveLayOut.ActiveAction is VectorDraw.Actions.ActionGetPoint)) return;
                    // Or-ed over the ticks, so one tick with the point being asked is enough.
                    magnifier |= docCtrl.bbiMagnifier.Enabled;
                    keyboard |= docCtrl.vdFrmdCtrl.BaseControl.Focused;
                };
                watch.Start();
                // Three points typed, then two empty answers to end the input.
                MeasurementTests.Typing(sheet, () => docCtrl.bbiLinear.PerformClick(), MeasurementEditTests.MsrmntFrmOK(), "0,0", "3,0", "3,4", "", "");
                watch.Stop();

                Assert.True(magnifier);
                Assert.True(keyboard);
                Assert.False(docCtrl.bbiMagnifier.Enabled);
                Assert.Single(proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId));
                Assert.True(docCtrl.bbiUndo.Enabled);
                // Undo asks to confirm; Yes lets it go on.
                TestEnv.WithDialogs(() => docCtrl.bbiUndo.PerformClick(), f => DialogResult.Yes);
                Assert.False(docCtrl.bbiUndo.Enabled);
            });
        }

        // Object snaps (shown when the licence allows the drawing tools): OSnapsFrm opens with the sheet's snaps and sets those checked
        [Fact]
        public void ObjectSnapsOpenAndSetTheSnapsChecked()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                docCtrl.bbiOsnaps.Visibility = BarItemVisibility.Always; // as DocCtrl shows it behind the licence check
                // Only END is set, so a ticked END box shows that the form reads the sheet's
                // snaps.
                docCtrl.vdDoc.osnapMode = OsnapMode.END;
                bool endShown = false;
                TestEnv.WithDialogs(() => docCtrl.bbiOsnaps.PerformClick(), f =>
                {
                    endShown = ((CheckEdit)f.Controls.Find("cbEND", true)[0]).Checked;
                    ((CheckEdit)f.Controls.Find("cbCEN", true)[0]).Checked = true;
                    ((SimpleButton)f.Controls.Find("sbOk", true)[0]).PerformClick();
                    // None leaves the dialog open until its own OK button closes it, so the form's
                    // OK handling runs.
                    return DialogResult.None;
                });
                Assert.True(endShown);
                Assert.Equal(OsnapMode.END | OsnapMode.CEN, docCtrl.vdDoc.osnapMode);
            });
        }

        // A window selection on the sheet (the mouse pressed on no figure, the other corner given) shows the figures
        // selected with their grips, the drawing still drawn
        [Fact]
        public void AWindowSelectionKeepsTheDrawingDrawn()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                vdDocument sheet = docCtrl.vdDoc;
                var line = MeasurementTests.Polyline(sheet, false, 20, 50, 0, 180, 50, 0);
                line.PenColor = new vdColor(Color.Red);
                var walls = MeasurementTests.NewMeasurement(proj, sheetId, sheet, 2, "Walls");
                walls.NewMeasurementInstance(1, 1, 1, "", "", "");
                MeasurementTests.AddFigure(walls, line, 1);
                sheet.ActiveLayOut.ViewSize *= 4; // the corner pressed out of the drawing
                sheet.Redraw(true);
                VectorDraw.Render.vdRender r = sheet.ActiveLayOut.Render;
                // World (100, 50) is the middle of the line from x=20 to x=180. Its pixel is read
                // before the selection so it can be compared after.
                gPoint mid = r.World2Pixelmatrix.Transform(new gPoint(100, 50, 0));
                Color drawn = r.MemoryBitmap.GetPixel((int)mid.x, (int)mid.y);
                Assert.NotEqual(sheet.Palette.Background.ToArgb(), drawn.ToArgb());

                Control view = DrawingsTests.All(docCtrl).OfType<VectorDraw.Professional.Control.VDrawBaseControl>().Single();
                Application.DoEvents(); // what the new measurement told the sheet is done before the user starts
                var corner = new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0);
                Call(view, "OnMouseMove", corner);
                // The first corner is the mouse down at pixel (2, 2), out of the drawing. The
                // second is typed far off, so the window covers every figure.
                MeasurementTests.Typing(sheet, () => Call(view, "OnMouseDown", corner), f => DialogResult.OK, "100000,-100000");

                Assert.True(line.ShowGrips);
                // The same colour after the selection shows the drawing was not wiped when the
                // grips were drawn.
                Assert.Equal(drawn.ToArgb(), r.MemoryBitmap.GetPixel((int)mid.x, (int)mid.y).ToArgb());
            });
        }

        // Move (base point, end point), Rotate (centre, angle point) and Duplicate (from, to) of the figures selected by a
        // window selection, each point one mouse click: the figures moved are saved with the sheet, the copy made
        [Fact]
        public void MoveRotateAndDuplicateOfTheSelectionTakeOneClickEachPoint()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                vdDocument sheet = docCtrl.vdDoc;
                vdPolyline line = Wall(proj, sheetId, sheet);
                Control view = docCtrl.vdfcDoc.BaseControl;
                // The window from (-30, 130) to (100, -30) holds the whole line, x 20 to 60 at y
                // 50.
                Clicks(sheet, view, null, new gPoint(-30, 130), new gPoint(100, -30));
                Assert.True(line.ShowGrips);

                Clicks(sheet, view, docCtrl.bbiMove__Selection.PerformClick, new gPoint(20, 50), new gPoint(30, 40));
                double px = sheet.ActiveLayOut.PixelSize; // the clicks land on whole pixels
                // Base (20, 50) to (30, 40) moves by (10, -10): (20, 50) becomes (30, 40) and (60,
                // 50) becomes (70, 40).
                Assert.True(line.VertexList[0].Distance2D(new gPoint(30, 40)) < 2 * px && line.VertexList[1].Distance2D(new gPoint(70, 40)) < 2 * px);
                vdDocument saved = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
                // Read back from the datastore, so the move must have been saved and not only
                // drawn.
                Assert.Contains(saved.Model.Entities.OfType<VectorDraw.Professional.vdFigures.vdPolyline>(), f => f.VertexList[0].Distance2D(line.VertexList[0]) < 1e-6);

                Clicks(sheet, view, docCtrl.bbiRotate__Selection.PerformClick, line.VertexList[0], new gPoint(line.VertexList[0].x, 140));
                // Rotating about (30, 40) with the angle point straight above it turns 90 degrees,
                // so (70, 40), 40 to the right of the centre, goes to (30, 80).
                Assert.True(line.VertexList[1].Distance2D(new gPoint(30, 80)) < 3 * px);

                Clicks(sheet, view, docCtrl.bbiDuplicate__Selection.PerformClick, new gPoint(30, 40), new gPoint(50, 40));
                // The original and its copy on the line's layer; deleted figures are not counted.
                Assert.Equal(2, sheet.Model.Entities.OfType<VectorDraw.Professional.vdFigures.vdPolyline>().Count(f => f.Layer == line.Layer && !f.Deleted));
            });
        }

        // With Polar track on (as on an image sheet), a window's second corner is taken where it is clicked: a window drawn
        // round a figure at an angle that Polar track would turn (-55 degrees to -60) selects it
        [Fact]
        public void AWindowDrawnRoundAFigureSelectsItWithPolarTrackOn()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                vdPolyline line = Wall(proj, sheetId, docCtrl.vdDoc);
                Assert.True(docCtrl.vdDoc.PolarTrack);
                // From (-30, 130) to (68, -10) is 98 across and 140 down, about 55 degrees below
                // the horizontal. The corner at x=68 only just clears the line's end at x=60, so a
                // corner moved off the click could leave the line outside the window.
                Clicks(docCtrl.vdDoc, docCtrl.vdfcDoc.BaseControl, null, new gPoint(-30, 130), new gPoint(68, -10));
                Assert.True(line.ShowGrips);
            });
        }

        // Duplicate of the figures selected: while its points are asked, they stay drawn (red, the line's colour)
        [Fact]
        public void TheFiguresDuplicatedStayDrawnWhileItsPointsAreAsked()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                vdDocument sheet = docCtrl.vdDoc;
                vdPolyline line = Wall(proj, sheetId, sheet);
                line.PenColor = new vdColor(Color.Red);
                Control view = docCtrl.vdfcDoc.BaseControl;
                Clicks(sheet, view, null, new gPoint(-30, 130), new gPoint(100, -30));
                VectorDraw.Render.vdRender r = sheet.ActiveLayOut.Render;
                gPoint a = r.World2Pixelmatrix.Transform(line.VertexList[0]), b = r.World2Pixelmatrix.Transform(line.VertexList[1]);
                int red = 0;
                var look = new Timer { Interval = 20 };
                look.Tick += (s, e) =>
                {
                    if (sheet.ActiveLayOut.ActiveAction is VectorDraw.Actions.ActionGetPoint)
                        red = Math.Max(red, Enumerable.Range((int)a.x, (int)(b.x - a.x)).Count(x => r.MemoryBitmap.GetPixel(x, (int)a.y).ToArgb() == Color.Red.ToArgb()));
                };
                look.Start();
                Clicks(sheet, view, docCtrl.bbiDuplicate__Selection.PerformClick, new gPoint(30, 40), new gPoint(50, 40));
                look.Stop();
                Assert.True(red > 0);
            });
        }

        // a length measurement of the sheet with a line from (20, 50) to (60, 50), saved; the sheet zoomed out (the corners
        // of a window pressed out of the drawing)
        static vdPolyline Wall(ProjectDomain proj, Guid sheetId, vdDocument sheet)
        {
            var walls = MeasurementTests.NewMeasurement(proj, sheetId, sheet, 2, "Walls");
            walls.NewMeasurementInstance(1, 1, 1, "", "", "");
            var line = MeasurementTests.Polyline(sheet, false, 20, 50, 0, 60, 50, 0);
            MeasurementTests.AddFigure(walls, line, 1);
            // Saved, so a sheet read back from the datastore holds the measurement. DoEvents lets
            // the redraw finish before any click.
            walls.Save(new MsrmntSaveParams());
            sheet.ActiveLayOut.ViewSize *= 4;
            sheet.Redraw(true);
            Application.DoEvents();
            return line;
        }

        // the user's clicks on the drawing at the points given (world), the first one starting the command when start is
        // null, each next one when the command waits anew; a command still waiting after them gets Escape
        static void Clicks(vdDocument sheet, Control view, Action start, params gPoint[] points)
        {
            var queue = new Queue<gPoint>(points);
            Action<MouseButtons, gPoint> click = (button, at) =>
            {
                // Worked out at each click from the current render, so a view that earlier clicks
                // changed is still hit.
                gPoint px = sheet.ActiveLayOut.Render.World2Pixelmatrix.Transform(at);
                foreach (string on in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    Call(view, on, new MouseEventArgs(on == "OnMouseMove" ? MouseButtons.None : button, 1, (int)Math.Round(px.x), (int)Math.Round(px.y), 0));
            };
            object clicked = null;
            var user = new Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                object action = sheet.ActiveLayOut.ActiveAction;
                // A layout whose action is exactly BaseAction, and no type derived from it, is
                // taken as no command waiting, so the tick neither clicks nor sends Escape; point
                // requests and other commands derive from it and pass.
                if (action.GetType() == typeof(VectorDraw.Actions.BaseAction))
                    return;
                // All points are used but a command still waits, so Escape ends it; otherwise the
                // command started never returns.
                if (queue.Count == 0)
                    Call(view, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                else if (action != clicked)
                {
                    clicked = action;
                    gPoint at = queue.Dequeue();
                    view.BeginInvoke(() => click(MouseButtons.Left, at)); // the timer ticks on while the click waits
                }
            };
            user.Start();
            // With no start, the first point itself is the click that starts the command, and the
            // queue keeps the rest. The timer is stopped even when a dialog throws, so it cannot
            // click into the next test.
            try { TestEnv.WithDialogs(start ?? (() => click(MouseButtons.Left, queue.Dequeue())), f => DialogResult.OK); }
            finally { user.Stop(); }
        }

        // Measurement categories: a click on a row's header focuses that row, and Ctrl+Delete deletes it
        [Fact]
        public void CtrlDeleteDeletesTheRowWhoseHeaderWasClicked()
        {
            ProjectDomain proj;
            Form main = WBSTests.StartWithProject(out proj);
            try
            {
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiList__MeasurementCategs"].PerformClick(), f =>
                {
                    GridControl grid = DrawingsTests.All(f).OfType<GridControl>().Single();
                    DataTable categories = (DataTable)grid.DataSource;
                    foreach (string name in new[] { "Concrete", "Steel" })
                    {
                        DataRow r = categories.NewRow();
                        r["MCDescr"] = name;
                        categories.Rows.Add(r);
                    }
                    ((GridView)grid.MainView).FocusedRowHandle = 1;
                    DataGridView rows = DrawingsTests.All(grid).OfType<DataGridView>().Single();
                    // Column -1 is the row header; 5 pixels in lands inside it.
                    Rectangle header = rows.GetCellDisplayRectangle(-1, 0, false);
                    var click = new MouseEventArgs(MouseButtons.Left, 1, header.X + 5, header.Y + header.Height / 2, 0);
                    Call(rows, "OnMouseDown", click);
                    Call(rows, "OnMouseUp", click);
                    Call(rows, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Delete));
                    return DialogResult.OK;
                });
                Assert.Equal(new object[] { "Steel" }, proj.Categories.Select("MCDescr IN ('Concrete', 'Steel')").Select(r => r["MCDescr"]));
            }
            finally { MeasurementTests.Close(main); }
        }

        static void Call(Control c, string method, EventArgs e)
        {
            // GetMethod finds Control's protected handler, and Invoke runs the control's own
            // override of it, as if Windows had sent the event.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }
    }
}
