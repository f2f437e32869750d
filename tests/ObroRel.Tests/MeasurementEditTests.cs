using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using HostServices;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace ObroRel.Tests
{
    // Measurements drawn on the sheet and edited there: their units, the sheet's popup (edit, copy, add node), the panel's
    // sum of the visible ones and the sheet's measurements analysis
    public class MeasurementEditTests
    {
        static T Field<T>(object o, Type type, string name)
        {
            // The field is looked up on the given type, not on o's runtime type, because a private
            // field declared on a base class (bmMain, ppMain on MainCtrl) is not found through a
            // derived type. A misspelt name fails with a NullReferenceException.
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        // the measurement form continued with OK once fill has filled it in; other dialogs OK
        internal static Func<Form, DialogResult> MsrmntFrmOK(Action<Form> fill)
        {
            return f =>
            {
                // Any other dialog shown meanwhile is answered OK without being filled.
                if (f.Name != "Msrmnt2dFrm")
                    return DialogResult.OK;
                fill(f);
                ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                // None leaves closing to the sbOK click, so the form's own OK handling decides the
                // result.
                return DialogResult.None;
            };
        }

        // the measurement form continued with OK (its description and height first, when given); other dialogs OK
        internal static Func<Form, DialogResult> MsrmntFrmOK(string descr = null, string height = null)
        {
            return MsrmntFrmOK(f =>
            {
                if (descr != null)
                    Field<Control>(f, f.GetType(), "teDescr").Text = descr;
                if (height != null)
                    Field<Control>(f, f.GetType(), "teHeightNum").Text = height;
            });
        }

        // the measurement form's Line type drop-down opened, set and closed
        static void InLineType(Form f, Action<LineTypeCtrl> set)
        {
            var lineType = Field<DevExpress.XtraEditors.PopupContainerEdit>(f, f.GetType(), "ppceLineType");
            lineType.Controls.OfType<Button>().Single().PerformClick();
            var ctrl = DrawingsTests.All(lineType.Properties.PopupControl).OfType<LineTypeCtrl>().Single();
            set(ctrl);
            ((ToolStripDropDown)ctrl.Parent.Parent).Close();
        }

        // the line type the form keeps for the next measurement (a static of the process) back to none kept
        static void ForgetLineType()
        {
            // The kept line type outlives each test, so every test that picks a line type clears
            // it in a finally. Otherwise later forms would start with that line type instead of
            // their defaults.
            typeof(Msrmnt2dInputParams).GetField("m_Msrmnt2DInputParams", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static List<Msrmnt2d> SheetMeasurements(ProjectDomain proj, Guid sheetId)
        {
            // Each measurement is loaded again from the project, so assertions see what was saved,
            // not the form's copy. A node of another class would load as null.
            return proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId)
                .Select(n => MsrmntBase.LoadMeasurement(proj.OperationId, proj, n.Id, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d).ToList();
        }

        // a measurement drawn with the sheet's item (count, length, area) at the points, the measurement form continued
        internal static Msrmnt2d Draw(ProjectDomain proj, DocCtrl docCtrl, BarItem item, params string[] points)
        {
            Guid sheetId = new Guid(docCtrl.SheetGID);
            // The ids taken before drawing let Single pick out the one new measurement; it throws
            // if the drawing added none or more than one.
            var before = SheetMeasurements(proj, sheetId).Select(m => m.MSRMNTGID).ToList();
            MeasurementTests.Typing(docCtrl.vdDoc, () => item.PerformClick(), MsrmntFrmOK(), points);
            return SheetMeasurements(proj, sheetId).Single(m => !before.Contains(m.MSRMNTGID));
        }

        // the user's pointer comes to rest on the sheet at x,y, then the right click opens the sheet's popup there
        internal static void RightClickAt(DocCtrl docCtrl, double x, double y)
        {
            Control ctrl = docCtrl.vdFrmdCtrl.BaseControl;
            // World to pixel, so the mouse events land on the figure at x,y.
            gPoint p = docCtrl.vdDoc.World2PixelMatrix.Transform(new gPoint(x, y, 0));
            // The move comes first with no button, then the right button's release, as a user
            // would do it. Both handlers are protected and are reached by reflection.
            foreach (string ev in new[] { "OnMouseMove", "OnMouseUp" })
                typeof(Control).GetMethod(ev, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl,
                    new object[] { new MouseEventArgs(ev == "OnMouseUp" ? MouseButtons.Right : MouseButtons.None, 1, (int)p.x, (int)p.y, 0) });
            Assert.True(docCtrl.ppRightClick.Visible);
            // Only the popup being shown is checked. Its items are then clicked directly and act
            // on the figure picked here.
            docCtrl.ppRightClick.HidePopup();
        }

        // Count, length and area drawn on the sheet keep the units of their kind (Items, m, m2), not the drawing's "m"
        [Fact]
        public void MeasurementsDrawnHaveTheUnitOfTheirKind()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Msrmnt2d count = Draw(proj, docCtrl, docCtrl.bbiCount, "1,1", "2,2", "", "");
                Msrmnt2d length = Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "", "");
                Msrmnt2d area = Draw(proj, docCtrl, docCtrl.bbiArea, "0,0", "3,0", "3,4", "", "");

                // A count of the two points is 2, the length 0,0-3,0 is 3, the triangle 0,0 3,0
                // 3,4 has area 3*4/2 = 6.
                Assert.Equal(new[] { "2 Items", "3 m", "6 m2" }, new[] { count, length, area }.Select(m => m.MSRMNTValue + " " + m.MSRMNTUnit));
            });
        }
        // The sheet's popup on a measurement's figure: Edit measurement opens its measurement form, and the description
        // changed there is saved; Add node to polyline puts the node picked on a side between that side's ends
        [Fact]
        public void TheSheetPopupEditsTheMeasurementAndAddsANodeOnTheSide()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Msrmnt2d walls = Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "3,4", "", "");

                // 1,0 lies on the first side 0,0-3,0.
                RightClickAt(docCtrl, 1, 0);
                Assert.True(docCtrl.bbiEditMeasurement.Enabled);
                TestEnv.WithDialogs(() => docCtrl.bbiEditMeasurement.PerformClick(), MsrmntFrmOK("Lintels"));
                Assert.Equal("Lintels", SheetMeasurements(proj, sheetId).Single().MSRMNTDescr);

                RightClickAt(docCtrl, 1, 0);
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiAddNodeToPolyline.PerformClick(), f => DialogResult.OK, "1.5,0");
                // Deleted entities stay in Entities, so they are filtered out together with
                // figures off the measurement layers.
                vdPolyline pl = docCtrl.vdDoc.Model.Entities.OfType<vdPolyline>().Single(p => !p.Deleted && p.Layer.IsMeasurementLayer());
                Assert.Equal("0,0 1.5,0 3,0 3,4", string.Join(" ", pl.VertexList.Cast<Vertex>().Select(v => v.x + "," + v.y)));
                // The added node 1.5,0 splits the side 3 into 1.5+1.5, so the length stays 3+4 =
                // 7.
                Assert.Equal(7, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
            });
        }

        // The panel's Sum visible (on its bar and its popup, beside Calculate) tells the total of the measurements shown
        // on the sheet
        [Fact]
        public void SumVisibleTellsTheTotalOfTheVisibleMeasurements()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                // The count of three points, 3, plus the length 3+4 = 7 gives the expected total
                // of 10.
                Draw(proj, docCtrl, docCtrl.bbiCount, "1,1", "2,2", "3,3", "", "");
                Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "3,4", "", "");
                var panel = DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single();
                // bmMain and ppMain are declared on MainCtrl, hence the lookup through that type.
                BarManager bm = Field<BarManager>(panel, typeof(MainCtrl), "bmMain");
                BarItem sum = bm.Items["bbiSumVisibleMeasurements__Drawings"];
                // The toolbar's items carry their BarItem in Tag.
                Assert.Contains(sum, DrawingsTests.All(panel).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Select(i => i.Tag));
                Assert.Contains(sum, Field<PopupMenu>(panel, typeof(MainCtrl), "ppMain").ItemLinks.Cast<BarItemLink>().Select(l => l.Item));

                string message = null;
                TestEnv.WithDialogs(() => sum.PerformClick(), f =>
                {
                    // Only a dialog with a msgbox_text field yields the message; for any other,
                    // the null-conditional gives null.
                    message = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                    return DialogResult.OK;
                });
                Assert.Equal("Total=10", message);
            });
        }

        // The sheet's Measurements analysis (a developer's item, shown in development mode) shows, for each measurement
        // chosen, that measurement alone with its instances (a volume with its volume)
        [Fact]
        public void TheSheetAnalysisShowsOnlyTheChosenMeasurement()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "", "");
                Draw(proj, docCtrl, docCtrl.bbiArea, "0,0", "3,0", "3,4", "", "");
                // The area 6 at a height of 2 gives a volume of 12.
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiVolume.PerformClick(), MsrmntFrmOK(height: "2"), "0,0", "3,0", "3,4", "", "");

                var shown = new List<string>();
                TestEnv.WithDialogs(() => docCtrl.bbiMeasurementsAnalysis.PerformClick(), f =>
                {
                    var list = (ListBox)f.Controls.Find("lbMeasurements", true)[0];
                    TreeList t = DrawingsTests.All(f).OfType<TreeList>().First();
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        // Selecting a measurement refills the tree for it alone.
                        list.SelectedIndex = i;
                        shown.Add(string.Join(" ", t.Nodes.Cast<TreeListNode>().Select(n => n.GetValue("R") + "/" + n.Nodes.Count)));
                    }
                    return DialogResult.OK;
                });
                // Each row is value R / its instances: the length 3, the area 6 and the volume 12,
                // each with one instance.
                Assert.Equal(new[] { "3/1", "6/1", "12/1" }, shown);
            });
        }

        // Figure data (sheet popup) on an area measured in the vertical direction with a height of 2: its dialog lists the
        // heights of the figure's nodes, and a height changed there (OK) changes the area
        [Fact]
        public void FigureDataChangesTheHeightsOfAVerticalArea()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = VerticalAreaRightClicked(main, sheetId);
                // The triangle's perimeter 3+4+5 = 12 at a height of 2 gives 24.
                Assert.Equal(24, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
                Assert.True(docCtrl.bbiFigData.Enabled);
                var heights = new List<double>();
                TestEnv.WithDialogs(() => docCtrl.bbiFigData.PerformClick(), f =>
                {
                    var nodes = (IList<PolylineNode>)DrawingsTests.All(f).OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource;
                    heights.AddRange(nodes.Select(n => n.NodeVal));
                    // Node 1's height changed through the grid's data source before OK.
                    nodes[0].NodeVal = 4;
                    ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    return DialogResult.None;
                });
                Assert.Equal(new[] { 2.0, 2.0, 2.0 }, heights);
                // With node 1 at 4: side 3 at (4+2)/2 = 3 is 9, side 4 at 2 is 8, the closing side
                // 5 at 3 is 15, 32 in all.
                Assert.Equal(32, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
            });
        }

        // Delete node (sheet popup) on a vertical area whose figure keeps one height for all its nodes (Height=2.5): node 1
        // goes, the one height stays and the area is calculated with it (sides 4 and 4 at 2.5)
        [Fact]
        public void DeleteNodeKeepsTheOneHeightOfAVerticalArea()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = VerticalAreaRightClicked(main, sheetId);
                vdPolyline pl = docCtrl.vdDoc.Model.Entities.OfType<vdPolyline>().Single(p => !p.Deleted && p.Layer.IsMeasurementLayer());
                // One height for the whole figure, instead of one for each node.
                pl.SetXProp("FigData", "Height=2.5");
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiDeleteNodeFromPolyline.PerformClick(), f => DialogResult.OK, "0,0");
                Assert.Equal("Height=2.5", pl.GetXPropStr("FigData"));
                // With node 0,0 gone, the sides 3,0-3,4 and the closing 3,4-3,0 are 4 each, so 8
                // at 2.5 gives 20.
                Assert.Equal(20, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
            });
        }

        // A volume measured in the vertical direction with a width of 0.5 and no height (0) is 0, and so is its formula
        [Fact]
        public void AVerticalVolumeWithoutAHeightIsZero()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiVolume.PerformClick(), MsrmntFrmOK(f =>
                {
                    Field<DevExpress.XtraEditors.RadioGroup>(f, f.GetType(), "rgVolumeDirection").EditValue = 2;
                    Field<Control>(f, f.GetType(), "teWidthNum").Text = "0.5";
                    Field<Control>(f, f.GetType(), "teHeightNum").Text = "0";
                }), "0,0", "3,0", "3,4", "", "");
                Msrmnt2d volume = SheetMeasurements(proj, sheetId).Single();
                Assert.Equal(0, volume.MSRMNTValue);
                // The formula keeps the width times the bracketed height, so a height of 0 gives
                // 0.
                Assert.Equal("(0.5*(0))", volume.MeasurementInstanceRow(1)["MIExpr"]);
            });
        }

        // the sheet opened, an area measured on it vertically with a height of 2 (the triangle of sides 3, 4, 5), right-clicked
        // on its first side
        static DocCtrl VerticalAreaRightClicked(Form main, Guid sheetId)
        {
            DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
            MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiArea.PerformClick(), MsrmntFrmOK(f =>
            {
                Field<DevExpress.XtraEditors.RadioGroup>(f, f.GetType(), "rgAreaDirection").EditValue = 2;
                Field<Control>(f, f.GetType(), "teHeightNum").Text = "2";
            }), "0,0", "3,0", "3,4", "", "");
            // On the first side 0,0-3,0.
            RightClickAt(docCtrl, 1, 0);
            return docCtrl;
        }

        // Figure data: "abc" typed as node 3's height, Return: refused with its message once, and the dialog stays (the
        // program usable); 4.5 typed then, Return, is taken and OK changes the area (sides 3 at 2, 4 and 5 at 3.25)
        [Fact]
        public void AHeightThatIsNoNumberIsRefusedAndFigureDataStays()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                bool stayed = false;
                List<string> messages = Node3HeightEdited(main, sheetId, (f, editor, grid) =>
                {
                    foreach (string text in new[] { "abc", "4.5" })
                    {
                        editor.Text = text;
                        // Return given to the editor as a dialog key; the first text is refused,
                        // the second taken.
                        typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { Keys.Enter });
                        // Set when the dialog is still shown after either Return.
                        stayed |= f.Visible;
                    }
                });
                // Only "abc" raises a message; its text is that of the FormatException a number
                // parse throws.
                Assert.Equal(new[] { "Input string was not in a correct format." }, messages);
                Assert.True(stayed && main.Enabled);
                // Each side is taken at the mean of its end heights: side 3 at 2 is 6, side 4 at
                // (2+4.5)/2 = 3.25 is 13, side 5 at 3.25 is 16.25, 35.25 in all.
                Assert.Equal(35.25, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
            });
        }

        // Figure data: "abc" typed as node 3's height, Return: after its message the refused value keeps the keyboard, so
        // Escape (given to the control that has it) brings back the stored height and the dialog stays; OK keeps the area
        [Fact]
        public void EscapeAfterARefusedHeightBringsBackTheStoredOne()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                bool stayed = false;
                object shown = null;
                List<string> messages = Node3HeightEdited(main, sheetId, (f, editor, grid) =>
                {
                    editor.Text = "abc";
                    typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { Keys.Enter });
                    // After the refusal the keyboard stays with the control holding the refused
                    // value; the Escape goes there.
                    Control focused = DrawingsTests.All(f).First(c => c.Focused);
                    Message m = Message.Create(focused.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);    // WM_KEYDOWN, as the message loop gives it
                    // Pre-processing first and the window procedure only if that did not take the
                    // key, in the order the message loop uses, so the dialog's key handling sees
                    // the Escape.
                    if (!focused.PreProcessMessage(ref m))
                        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, new object[] { m });
                    // The editor gone from the grid means the cell's edit ended; DialogResult
                    // still None means Escape did not close the dialog.
                    stayed = f.Visible && f.DialogResult == DialogResult.None && !grid.Controls.Contains(editor);
                    // Row 2 is node 3, cell 1 its height: the stored 2 is shown again.
                    shown = grid.Rows[2].Cells[1].FormattedValue;
                });
                Assert.Equal(new[] { "Input string was not in a correct format." }, messages);
                Assert.True(stayed);
                Assert.Equal("2", shown);
                // The stored heights are unchanged, so the area stays 24.
                Assert.Equal(24, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
            });
        }

        // Figure data on the vertical area: node 3's height cell edited (F2), edit done with the dialog, the cell's editor and
        // the grid, then OK; the messages shown meanwhile
        static List<string> Node3HeightEdited(Form main, Guid sheetId, Action<Form, DevExpress.XtraEditors.BaseEdit, DataGridView> edit)
        {
            DocCtrl docCtrl = VerticalAreaRightClicked(main, sheetId);
            var messages = new List<string>();
            Exception failed = null;
            TestEnv.WithDialogs(() => docCtrl.bbiFigData.PerformClick(), f =>
            {
                // Forms other than the nodes dialog are the messages shown meanwhile.
                if (!(f is MsrmntFigDataNodesFrm))
                {
                    messages.Add(DrawingsTests.MessageOf(f));
                    return DialogResult.OK;
                }
                // BeginInvoke runs the edit only once the dialog's own modal loop is pumping, so
                // the grid, its editor and the message boxes behave as for a user. Returning None
                // leaves the dialog open for it. Any exception is kept and the dialog cancelled,
                // so a failure ends the modal loop instead of hanging the test, and is reported
                // after the loop.
                f.BeginInvoke(() =>
                {
                    try
                    {
                        DataGridView grid = DrawingsTests.All(f).OfType<DataGridView>().First();
                        // Node 3's height cell made current before F2 starts its edit.
                        grid.CurrentCell = grid.Rows[2].Cells[1];
                        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.F2) });
                        edit(f, Field<DevExpress.XtraGrid.Views.Grid.GridView>(f, f.GetType(), "gvNodes").ActiveEditor, grid);
                        ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    }
                    catch (Exception ex) { failed = ex; f.DialogResult = DialogResult.Cancel; }
                });
                return DialogResult.None;
            });
            // A failure inside the BeginInvoke is reported here, after the dialog closed.
            Assert.Null(failed);
            return messages;
        }

        // A length drawn with a width chosen in the form's Line type drop-down (user defined, variable) is drawn with the
        // offset line of its width; the popup's Change direction and Change offset side are enabled on it: Change offset side
        // puts the offset line on the other side, Change direction turns the line round and keeps its offset side
        [Fact]
        public void ALengthWithAWidthIsDrawnWithItsOffsetLine()
        {
            ProjectDomain proj;
            Guid sheetId;
            vdDocument doc;
            Form main = MeasurementTests.StartWithSheet(out proj, out sheetId, out doc);
            try
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                // Width 0.5, position 1 (left).
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiLinear.PerformClick(), LineOf(0.5, 1), "0,0", "3,0", "", "");    // left
                Func<IEnumerable<vdPolyline>> plines = () => docCtrl.vdDoc.Model.Entities.OfType<vdPolyline>().Where(p => !p.Deleted && p.Layer.IsMeasurementLayer());
                // The auxiliary figures are the offset lines; their y values locate the offset
                // side.
                Func<IEnumerable<double>> offsetYs = () => plines().Where(AlcMultiline.FigIsAux).SelectMany(p => p.VertexList.Cast<Vertex>()).Select(v => v.y);
                Assert.Equal(-0.5, offsetYs().Min());

                RightClickAt(docCtrl, 1, 0);
                Assert.True(docCtrl.bbiChangeDirection__Polyline.Enabled && docCtrl.bbiChangeOffsetSide__Polyline.Enabled);
                TestEnv.WithDialogs(() => docCtrl.bbiChangeOffsetSide__Polyline.PerformClick());
                // The offset line now lies at +0.5, on the other side.
                Assert.Equal(0.5, offsetYs().Max());
                RightClickAt(docCtrl, 1, 0);
                TestEnv.WithDialogs(() => docCtrl.bbiChangeDirection__Polyline.PerformClick());
                // The main line's vertices are now reversed.
                Assert.Equal("3,0 0,0", string.Join(" ", plines().Single(p => !AlcMultiline.FigIsAux(p)).VertexList.Cast<Vertex>().Select(v => v.x + "," + v.y)));
                // Turned round, the line keeps its offset line at +0.5.
                Assert.Equal(0.5, offsetYs().Max());
            }
            finally
            {
                // Closing comes before forgetting the kept line type, so the form cannot keep it
                // again once it is cleared.
                MeasurementTests.Close(main);
                ForgetLineType();
            }
        }

        // the measurement form continued with a user defined line of the width and position (1 left, 3 middle)
        static Func<Form, DialogResult> LineOf(double width, int position)
        {
            return MsrmntFrmOK(f => InLineType(f, ctrl =>
            {
                Field<DevExpress.XtraEditors.BaseEdit>(ctrl, typeof(LineTypeCtrl), "luLineTypeMode").EditValue = LineMode.UserDefinedVariable;
                Field<DevExpress.XtraEditors.BaseEdit>(ctrl, typeof(LineTypeCtrl), "teLineWidthNum").EditValue = width;
                Field<DevExpress.XtraEditors.BaseEdit>(ctrl, typeof(LineTypeCtrl), "luLinePosition").EditValue = position;
            }));
        }

        // Edit measurement of a length with a width draws its band again: a new width (0.5 -> 1) widens it, a new position
        // (left -> middle) moves the line into the middle of its band; the quantity is calculated again
        [Fact]
        public void EditMeasurementOfALengthDrawsItsBandAgain()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Func<bool, IEnumerable<double>> ys = aux => docCtrl.vdDoc.Model.Entities.OfType<vdPolyline>()
                    .Where(p => !p.Deleted && p.Layer.IsMeasurementLayer() && AlcMultiline.FigIsAux(p) == aux).SelectMany(p => p.VertexList.Cast<Vertex>()).Select(v => v.y);
                try
                {
                    MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiLinear.PerformClick(), LineOf(0.5, 1), "0,0", "3,0", "", "");
                    RightClickAt(docCtrl, 1, 0);
                    TestEnv.WithDialogs(() => docCtrl.bbiEditMeasurement.PerformClick(), LineOf(1, 1));
                    // The new width 1 moves the band's far edge to -1; compared to 6 decimals.
                    Assert.Equal(-1, ys(true).Min(), 6);
                    RightClickAt(docCtrl, 1, 0);
                    TestEnv.WithDialogs(() => docCtrl.bbiEditMeasurement.PerformClick(), LineOf(1, 3));
                    // Middle position: the line lies at -0.5, in the middle of the band -1..0.
                    Assert.Equal(new[] { -0.5 }, ys(false).Distinct());
                    Assert.Equal(new[] { -1.0, 0.0 }, new[] { ys(true).Min(), ys(true).Max() });
                    // The length 0,0-3,0 stays 3.
                    Assert.Equal(3, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
                }
                finally { ForgetLineType(); }
            });
        }

        // The Length form's Line type drop-down shows the line type and the line weight the form starts with (set before
        // their lists are filled)
        [Fact]
        public void TheLineTypeDropDownShowsItsLineTypeAndWeight()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                string[] shown = null;
                TestEnv.WithDialogs(() => docCtrl.bbiLinear.PerformClick(), f =>
                {
                    // Each DevExpress lookup holds an inner ComboBox whose text is what is shown.
                    InLineType(f, ctrl => shown = new[] { "luLineTypeMode", "icbLineWeight" }.Select(n => Field<Control>(ctrl, typeof(LineTypeCtrl), n).Controls.OfType<ComboBox>().Single().Text).ToArray());
                    return DialogResult.Cancel;
                });
                Assert.Equal(new[] { "Predefined, fixed", "0.25 mm" }, shown);
            });
        }

        // The Line type drop-down's Transparency (a spin box bound to its text) shows the 70 a user defined length starts
        // with, and 30 typed into it (not yet validated by the box) is saved with the measurement
        [Fact]
        public void ATransparencyTypedInTheLineTypeDropDownIsSaved()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                string shown = null;
                ForgetLineType();    // a new form starts with 70 when no line type is kept
                try
                {
                    MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiLinear.PerformClick(), MsrmntFrmOK(f => InLineType(f, ctrl =>
                    {
                        Field<DevExpress.XtraEditors.BaseEdit>(ctrl, typeof(LineTypeCtrl), "luLineTypeMode").EditValue = LineMode.UserDefinedVariable;
                        // The spin box's inner NumericUpDown; its text is set without its own
                        // validation running.
                        var box = Field<Control>(ctrl, typeof(LineTypeCtrl), "seTransparencyNum").Controls.OfType<NumericUpDown>().Single();
                        shown = box.Text;
                        box.Text = "30";
                    })), "0,0", "3,0", "", "");
                }
                finally { ForgetLineType(); }
                // Asserted after the finally, so the kept line type is cleared even when these
                // assertions fail.
                Assert.Equal("70", shown);
                Assert.Equal(30, SheetMeasurements(proj, sheetId).Single().MSRMNTLineColorTransparency);
            });
        }

        // Copy figure (sheet popup): OK in SelectMsrmntFrm as it opens copies the figure to a new measurement (its first
        // choice), which is then in the panel
        [Fact]
        public void CopyFigureToTheFirstChoiceMakesANewMeasurement()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "", "");

                RightClickAt(docCtrl, 1, 0);
                // The copy is placed displaced by 0,0 to 0,5; the form that follows is continued
                // with OK.
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiCopyFigure.PerformClick(), MsrmntFrmOK(), "0,0", "0,5");

                // The copy of the length 3 is a second measurement of 3.
                Assert.Equal(new[] { 3.0, 3.0 }, SheetMeasurements(proj, sheetId).Select(m => m.MSRMNTValue));
            });
        }

        // The measurement form's Notes and Factor: a note typed in the Notes drop-down (at least as wide as its box) and a
        // factor of 2 are saved with the measurement and shown again (Edit measurement); a new measurement's Factor shows 1
        [Fact]
        public void TheNotesAndFactorOfTheMeasurementFormAreSavedAndShownAgain()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                var shown = new List<string>();
                // The same answer serves both forms: the new measurement shows "/1", the edited
                // one "Beam/2".
                Func<Form, DialogResult> answer = MsrmntFrmOK(f =>
                {
                    var notes = Field<DevExpress.XtraEditors.PopupContainerEdit>(f, f.GetType(), "ppceNotes");
                    Control factor = Field<Control>(f, f.GetType(), "teCoefNum");
                    shown.Add(notes.Controls.OfType<TextBox>().Single().Text + "/" + factor.Text);
                    notes.Controls.OfType<Button>().Single().PerformClick();
                    Control popup = notes.Properties.PopupControl;
                    // The drop-down must be at least as wide as its box.
                    Assert.True(popup.Width >= notes.Width);
                    DrawingsTests.All(popup).OfType<TextBox>().Single().Text = "Beam";
                    ((ToolStripDropDown)popup.Parent).Close();
                    factor.Text = "2";
                });
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiLinear.PerformClick(), answer, "0,0", "3,0", "", "");
                Assert.Equal("Beam", SheetMeasurements(proj, sheetId).Single().MSRMNTComments);
                RightClickAt(docCtrl, 1, 0);
                TestEnv.WithDialogs(() => docCtrl.bbiEditMeasurement.PerformClick(), answer);
                Assert.Equal(new[] { "/1", "Beam/2" }, shown);
            });
        }

        // Escape with the measurement form's Category list dropped down closes the list only, not the form
        [Fact]
        public void EscapeClosesTheDroppedDownCategoryListOnly()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                bool listOnly = false;
                TestEnv.WithDialogs(() => docCtrl.bbiLinear.PerformClick(), f =>
                {
                    var list = Field<Control>(f, f.GetType(), "luMeasurementCateg").Controls.OfType<ComboBox>().Single();
                    // Escape is sent while the list is dropped down.
                    list.DroppedDown = true;
                    Message m = Message.Create(list.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);    // WM_KEYDOWN, as the message loop gives it
                    if (!list.PreProcessMessage(ref m))
                        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { m });
                    // The list closed while the form's result stayed None, so the form itself was
                    // not closed.
                    listOnly = !list.DroppedDown && f.DialogResult == DialogResult.None;
                    return DialogResult.Cancel;
                });
                Assert.True(listOnly);
            });
        }

        // Edit measurement of a count shows its mark in the Mark box, and continued with factor 2 its marks keep their block
        [Fact]
        public void EditMeasurementOfACountKeepsItsMark()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                var shown = new List<string>();
                Func<Form, DialogResult> answer = MsrmntFrmOK(f =>
                {
                    // More than one control has this name; the visible one is the Mark box.
                    var image = f.Controls.Find("cbImageName", true).Cast<DevExpress.XtraEditors.ComboBoxEdit>().First(c => c.Visible);
                    // The first call is the new count's form, the second the Edit measurement
                    // form.
                    if (shown.Count == 0)
                        image.SelectedIndex = 0;    // a new count's mark
                    else
                        Field<Control>(f, f.GetType(), "teCoefNum").Text = "2";
                    shown.Add(image.Text);
                });
                MeasurementTests.Typing(docCtrl.vdDoc, () => docCtrl.bbiCount.PerformClick(), answer, "1,1", "2,2", "", "");
                RightClickAt(docCtrl, 1, 1);
                TestEnv.WithDialogs(() => docCtrl.bbiEditMeasurement.PerformClick(), answer);
                Assert.Equal(new[] { "Circle", "Circle" }, shown);
                // Two marks at factor 2 give 4.
                Assert.Equal(4, SheetMeasurements(proj, sheetId).Single().MSRMNTValue);
                var marks = docCtrl.vdDoc.Model.Entities.OfType<vdInsert>().Where(i => !i.Deleted && i.Layer.IsMeasurementLayer()).ToList();
                Assert.Equal(2, marks.Count);
                // Each mark's block and the layer's recorded block must both still be the chosen
                // mark.
                Assert.All(marks, i => Assert.Equal("Circle/Circle", i.Block?.Name + "/" + i.Layer.XPropValStr("MSRMNTBlock4Count")));
            });
        }
    }
}
