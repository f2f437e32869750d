using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObroRel.Actions.Project;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace ObroRel.Tests
{
    /// <summary>
    /// Drives the WBS through the program's own forms and buttons, answering each dialog in code,
    /// then checks the datastore and the trees.
    /// </summary>
    public class WBSTests
    {
        // a new project through bbiNewProject, as the user makes it
        internal static Form StartWithProject(out ProjectDomain proj)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            // ProjInfoFrm returns None because its own btnOk has already been pressed; every other
            // dialog is answered OK.
            TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiNewProject"].PerformClick(), f =>
            {
                if (f.Name != "ProjInfoFrm")
                    return DialogResult.OK;
                f.Controls.Find("teProjCode", true)[0].Text = "P1";
                ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                return DialogResult.None;
            });
            proj = MainFrmOperations.MainFrmOps.Proj;
            Assert.NotNull(proj);
            return main;
        }

        // the answer to the file dialog (Mono's): the file name typed in and Open pressed
        static DialogResult OpenFile(Form f, string file)
        {
            // The file name goes into the editable combo box in a first pass, so it is there
            // before Open is pressed in the second.
            foreach (Control c in f.Controls)
                if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                    c.Text = file;
            foreach (Control c in f.Controls)
                if (c is Button && c.Text == "Open")
                    ((Button)c).PerformClick();
            return DialogResult.None;
        }

        // the project closed and the main window closed as its FormClosing closes it (no longer told of anything), gone
        // with the services, and with them the owner the library's dialogs take
        internal static void Close(Form main)
        {
            // Any question CloseProject asks is answered No.
            TestEnv.WithDialogs(() => MainFrmOperations.MainFrmOps.CloseProject(), f => DialogResult.No);
            MainFrmOperations.MainFrmOps.ClosingProjectForm(false);
            main.Dispose();
            ILVSLib.ilLIB.MainForm = null;
            exnServices.Terminate();
        }

        // the WBS in the datastore, with each item's position and the code and description of its parent
        static DataTable Saved(ProjectDomain proj)
        {
            // The LEFT JOIN leaves ParentCode and Parent null for top-level groups. The ORDER BY
            // fixes the row order the asserts index into.
            return proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("WBS", "SELECT w.WPCode, w.WPDescr, w.WPUnit, w.WPPrice, t.ObjPos, " +
                "p.WPCode AS ParentCode, p.WPDescr AS Parent FROM alcPMWBS w JOIN alcPMTrees t ON t.ObjGID = w.WPGID LEFT JOIN alcPMWBS p ON p.WPGID = t.ObjParentGID ORDER BY w.WPCode, w.WPDescr");
        }

        static void Click(Form f, string item)
        {
            // bmWPs is a private field of the form, reached by reflection, so renaming it breaks
            // these tests.
            var bm = (BarManager)f.GetType().GetField("bmWPs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            bm.Items[item].PerformClick();
        }

        // WBSEditFrm's "Import WBS from Excel": groups and their work items from the rows of an .xlsx, saved with the WBS
        [Fact]
        public void ImportFromXlsxAddsGroupsAndWorkItems()
        {
            string file = Path.Combine(Path.GetTempPath(), "WBS_" + Guid.NewGuid().ToString("N") + ".xlsx");
            var book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("WBS");
            // The first row is a header. Empty strings create no cell at all, and "=" marks a
            // formula.
            string[][] rows = { new[] { "Code", "Description", "Unit", "Price" }, new[] { "A", "Concrete", "", "" },
                new[] { "A.1", "Slabs", "m3", "95.5" }, new[] { "A.2", "Columns", "m3", "=100+10" }, new[] { "B", "Masonry", "", "" }, new[] { "B.1", "Walls", "m2", "" } };
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < 4; c++)
                    if (rows[r][c].StartsWith("="))
                        row.CreateCell(c).SetCellFormula(rows[r][c].Substring(1));
                    else if (rows[r][c] != "")
                        row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            // Evaluating stores the formula's cached result (110) in the file next to the formula.
            XSSFFormulaEvaluator.EvaluateAllFormulaCells(book);
            using (var fs = File.Create(file))
                book.Write(fs);

            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            try
            {
                // The file dialog is recognised by its "Open" caption; any other dialog except the
                // editor is answered OK.
                TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
                {
                    var wf = f as WBSEditFrm;
                    if (wf == null)
                        return f.Text == "Open" ? OpenFile(f, file) : DialogResult.OK;
                    // BeginInvoke runs the clicks once the form's message loop is running,
                    // importing before saving.
                    wf.BeginInvoke(() => { Click(wf, "bbiXLS"); Click(wf, "bbiSave"); });
                    return DialogResult.None;
                });
                DataTable wbs = Saved(proj);
                // Each entry is code/unit/position/parent. Groups have no unit and no parent, and
                // positions restart at 1 under each parent.
                Assert.Equal(new[] { "A//1/", "A.1/m3/1/A", "A.2/m3/2/A", "B//2/", "B.1/m2/1/B" },
                    wbs.Rows.Cast<DataRow>().Select(r => r["WPCode"] + "/" + r["WPUnit"] + "/" + r["ObjPos"] + "/" + r["ParentCode"]));
                Assert.Equal(95.5, Convert.ToDouble(wbs.Rows[1]["WPPrice"]));
                // The formula cell's price is checked as its text, 110 = 100+10.
                Assert.Equal("110", wbs.Rows[2]["WPPrice"].ToString());
            }
            finally
            {
                Close(main);
                File.Delete(file);
            }
        }

        // the WBS panel: the project has none, the licence refusing the WPs feature. Behind it, WBSTreeCtrl shows the work
        // items as a tree, refreshed after the WBS is edited, with the buttons the licence allows
        [Fact]
        public void WBSPanelShowsTheWorkItemsAndFollowsTheEdits()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            var host = new Form();
            try
            {
                // The licence leaves the project without a docked WBS panel, so the test builds
                // one by hand.
                Assert.Null(proj.UIController.m_dmProj.Panels[ProjectPanel.dpWBS.ToString()]);
                WBSTreeCtrl ctrl = Panel(proj, host);
                Assert.Equal(0, ctrl.TreeList.Nodes.Count);
                // its buttons: those the licence refuses hidden (WPs, NonDrgnMeasurement), the others shown
                Assert.Equal(BarItemVisibility.Never, Bars(ctrl).Items["bbiAssignMeasurementToItems"].Visibility);
                Assert.Equal(BarItemVisibility.Never, Bars(ctrl).Items["bbiNew__NonDrawingMeasurement"].Visibility);
                Assert.Equal(BarItemVisibility.Always, Bars(ctrl).Items["bbiMoveSelectedMsrmnts"].Visibility);
                AddGroupAndWorkItem(proj);
                // With no measurements, nodes show an empty quantity.
                Assert.Equal("New group=[New work item=]", Quantities(ctrl.TreeList.Nodes));
            }
            finally
            {
                host.Dispose();
                Close(main);
            }
        }

        // bbiWBSEdit is hidden: the licence refuses the WPs feature. Behind it, EditWBSAction (the generic one for this
        // licence) opens WBSEditFrm: a group and a work item added, saved, and shown again when the form opens again
        [Fact]
        public void EditWBSAddsGroupAndWorkItemAndSavesThem()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            try
            {
                Assert.Equal(BarItemVisibility.Never, ((IMainFrm)main).BarManager.Items["bbiWBSEdit"].Visibility);
                AddGroupAndWorkItem(proj);
                // opened again, the form shows the group with its work item under it
                string shown = null;
                TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
                {
                    var wf = f as WBSEditFrm;
                    // Only WBSEditFrm is expected here. Any other dialog makes wf null and fails
                    // the test.
                    var group = wf.tlWPs.Nodes[0];
                    Func<string, DevExpress.XtraTreeList.Columns.TreeListColumn> col = c => wf.tlWPs.Columns.ColumnByName(c);
                    shown = group.GetValue(col("tlcWPDescr")) + "/" + group.Nodes[0].GetValue(col("tlcWPDescr")) + " " + group.Nodes[0].GetValue(col("tlcUnit"));
                    // Cancel closes the editor without saving anything more.
                    return DialogResult.Cancel;
                });
                Assert.Equal("New group/New work item m2", shown);
            }
            finally
            {
                Close(main);
            }
        }

        // the WBS as the tree shows it: description and position of each node, children in brackets
        static string Tree(WBSEditFrm wf, DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
        {
            return string.Join(" ", nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetValue(wf.tlcObjPos) + ":" +
                n.GetValue(wf.tlWPs.Columns.ColumnByName("tlcWPDescr")) + (n.Nodes.Count > 0 ? "[" + Tree(wf, n.Nodes) + "]" : "")));
        }

        // the node focused and selected alone, as a click on it leaves it
        static void Focus(WBSEditFrm wf, DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // The selection is cleared first so that only this node is acted on.
            wf.tlWPs.SetFocusedNode(node);
            wf.tlWPs.Selection.Clear();
            wf.tlWPs.Selection.SelectNode(node);
        }

        // the rules of the WBS editor: a group moves right under the group before it and left back after it, the positions
        // renumbered each time; no work item under a group that holds groups, no group moved under one that holds work items;
        // a deleted node renumbers those after it
        [Fact]
        public void EditorKeepsGroupsAndWorkItemsApartAndRenumbers()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            try
            {
                var trees = new System.Collections.Generic.List<string>();
                // seen holds what WithDialogs reports of the dialogs shown; the refusal is checked
                // in it below.
                var seen = TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
                {
                    var wf = f as WBSEditFrm;
                    if (wf == null)
                        return DialogResult.OK;
                    wf.BeginInvoke(() =>
                    {
                        var nodes = wf.tlWPs.Nodes;
                        // The group just added is the focused node, so each name lands on its own
                        // group.
                        foreach (string g in new[] { "G1", "G2", "G3" })
                        {
                            Click(wf, "bbiAddGroup");
                            wf.tlWPs.FocusedNode.SetValue(wf.tlWPs.Columns.ColumnByName("tlcWPDescr"), g);
                        }
                        // nodes[1] is G2, which goes under G1; G3 becomes position 2.
                        Focus(wf, nodes[1]);
                        Click(wf, "bbiMoveRight");
                        trees.Add(Tree(wf, nodes));
                        // G1 now holds a group, so the work item is refused. nodes[1] is G3, which
                        // takes the work item.
                        Focus(wf, nodes[0]);
                        Click(wf, "bbiAddWP");
                        Focus(wf, nodes[1]);
                        Click(wf, "bbiAddWP");
                        trees.Add(Tree(wf, nodes));
                        // G2 comes back after G1, at position 2, and G3 becomes 3.
                        Focus(wf, nodes[0].Nodes[0]);
                        Click(wf, "bbiMoveLeft");
                        trees.Add(Tree(wf, nodes));
                        // The new group lands at the end (position 4). Moving it right would put
                        // it under G3, which holds a work item, so the tree stays unchanged.
                        Click(wf, "bbiAddGroup");
                        Focus(wf, nodes[3]);
                        Click(wf, "bbiMoveRight");
                        trees.Add(Tree(wf, nodes));
                        // Deleting G1 renumbers the groups after it from 1.
                        Focus(wf, nodes[0]);
                        Click(wf, "bbiDeleteNode");
                        trees.Add(Tree(wf, nodes));
                        Click(wf, "bbiSave");
                    });
                    return DialogResult.None;
                });
                Assert.Equal(new[] { "1:G1[1:G2] 2:G3", "1:G1[1:G2] 2:G3[1:New work item]", "1:G1 2:G2 3:G3[1:New work item]",
                    "1:G1 2:G2 3:G3[1:New work item] 4:New group", "1:G2 2:G3[1:New work item] 3:New group" }, trees);
                // the work item refused under G1 was told
                Assert.Contains(seen, d => d.StartsWith("ExtrAXION"));
                Assert.Equal(new[] { "G2/1/", "G3/2/", "New group/3/", "New work item/1/G3" },
                    Saved(proj).Rows.Cast<DataRow>().Select(r => r["WPDescr"] + "/" + r["ObjPos"] + "/" + r["Parent"]));
            }
            finally
            {
                Close(main);
            }
        }

        // a WBS of one group with one work item (unit m2), made in WBSEditFrm
        internal static void AddGroupAndWorkItem(ProjectDomain proj)
        {
            TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
            {
                var wf = f as WBSEditFrm;
                if (wf == null)
                    return DialogResult.OK;
                Click(wf, "bbiAddGroup");
                Click(wf, "bbiAddWP");
                // The focused node is the work item just added, so m2 is its unit.
                wf.tlWPs.FocusedNode.SetValue(wf.tlWPs.Columns.ColumnByName("tlcUnit"), "m2");
                Click(wf, "bbiSave");
                return DialogResult.None;
            });
        }

        // a sheet of a new drawing (an image), as the drawings manager adds them
        internal static Guid NewSheet(ProjectDomain proj, out VectorDraw.Professional.vdObjects.vdDocument doc)
        {
            string png = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new System.Drawing.Bitmap(200, 100))
                bmp.Save(png);
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, "Plan", png, DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, DrawingType.dtImage);
            props.Save(proj);
            // AddSheet returns the sheet id as a string.
            Guid sheetId = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 1", drawingId, HostServices.DrawingOperationMode.domImportSheet));
            doc = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
            return sheetId;
        }

        // a count measurement of three columns on the sheet, linked to work item wp and saved as the sheet's editor saves it
        internal static Msrmnt2d CountMeasurement(ProjectDomain proj, Guid sheetId, VectorDraw.Professional.vdObjects.vdDocument doc, Guid wp)
        {
            Msrmnt2d columns = MeasurementTests.NewMeasurement(proj, sheetId, doc, 1, "Columns");
            columns.NewMeasurementInstance(1, 1, 1, "", "", "");
            foreach (double x in new[] { 1.0, 2.0, 3.0 })
                MeasurementTests.AddFigure(columns, new VectorDraw.Professional.vdFigures.vdCircle(doc, new VectorDraw.Geometry.gPoint(x, 5, 0), 0.1), 1);
            columns.AddWP(wp.ToString(), false, false);
            columns.Save(new ObroRel.Msrmnts2d.Common.MsrmntSaveParams { NotifyAfterSave = true });
            // DocToDB writes the drawing with its figures after the measurement is saved.
            proj.ProjectDrawingsManagement.DocToDB(sheetId, doc);
            return columns;
        }

        // the WBS panel of the project, as ProjectUIController docks it (the licence leaves the project without it)
        static WBSTreeCtrl Panel(ProjectDomain proj, Form host)
        {
            var ctrl = new WBSTreeCtrl(proj.UIController) { Dock = DockStyle.Fill };
            host.Controls.Add(ctrl);
            host.Show();
            // DoEvents lets the shown control load before its nodes are read.
            Application.DoEvents();
            return ctrl;
        }

        static BarManager Bars(WBSTreeCtrl ctrl)
        {
            // bmMain is declared on MainCtrl. Reflection does not return a base class's private
            // fields from the derived type, so typeof(MainCtrl) is used instead of ctrl.GetType().
            return (BarManager)typeof(MainCtrl).GetField("bmMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ctrl);
        }

        // the tree as it shows: description and quantity of each node, children in brackets
        static string Quantities(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
        {
            // Nodes are read by field name; Qnt is empty where nothing has been measured.
            return string.Join(" ", nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetValue("WPDescr") + "=" + n.GetValue("Qnt") +
                (n.Nodes.Count > 0 ? "[" + Quantities(n.Nodes) + "]" : "")));
        }

        // the answer to WPsSelFrm: the node chosen and Select pressed
        static DialogResult Choose(WPsSelFrm sf, Func<DevExpress.XtraTreeList.Nodes.TreeListNodes, DevExpress.XtraTreeList.Nodes.TreeListNode> node)
        {
            var n = node(sf.tlWPs.Nodes);
            sf.tlWPs.SetFocusedNode(n);
            sf.tlWPs.Selection.Clear();
            sf.tlWPs.Selection.SelectNode(n);
            ((Button)sf.Controls.Find("sbSelect", true)[0]).PerformClick();
            return DialogResult.None;
        }

        // a measurement linked to a work item: Recalculate (bbiRecalc2d) gives it its value, and the WBS panel shows it
        // under the work item, whose quantity is the sum of its measurements
        [Fact]
        public void WorkItemQuantityComesFromTheLinkedMeasurements()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            var host = new Form();
            try
            {
                VectorDraw.Professional.vdObjects.vdDocument doc;
                Guid sheetId = NewSheet(proj, out doc);
                AddGroupAndWorkItem(proj);
                // The measurement is linked to the first WBS row whose ObjType matches. Every
                // dialog of the recalculation is answered OK.
                CountMeasurement(proj, sheetId, doc, (Guid)proj.WBS.Select("ObjType = 'EX03'")[0]["WPGID"]);
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRecalc2d"].PerformClick(), f => DialogResult.OK);
                // The 3 comes from the three circles and adds up into the work item's quantity.
                Assert.Equal("New group=[New work item=3[Columns=3]]", Quantities(Panel(proj, host).TreeList.Nodes));
                // Only one work item has unit m2 here, so Rows[0] is that item.
                Assert.Equal(3.0, proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("WBS", "SELECT WPValue FROM alcPMWBS WHERE WPUnit = 'm2'").Rows[0][0]);
            }
            finally
            {
                host.Dispose();
                Close(main);
            }
        }

        // the work items of a measurement chosen in WPsSelFrm: the WBS panel moves the selected measurement to the work
        // item chosen (bbiMoveSelectedMsrmnts); MeasurementWPsFrm (behind the licence's WPs feature) links it to one more
        [Fact]
        public void MeasurementGoesToTheWorkItemsChosen()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            var host = new Form();
            try
            {
                VectorDraw.Professional.vdObjects.vdDocument doc;
                Guid sheetId = NewSheet(proj, out doc);
                AddGroupAndWorkItem(proj);
                // Two groups with one m2 work item each; the measurement goes to the first work
                // item.
                AddGroupAndWorkItem(proj);
                Msrmnt2d columns = CountMeasurement(proj, sheetId, doc, (Guid)proj.WBS.Select("ObjType = 'EX03'")[0]["WPGID"]);
                WBSTreeCtrl ctrl = Panel(proj, host);
                // The path is group, then work item, then measurement.
                var node = ctrl.TreeList.Nodes[0].Nodes[0].Nodes[0];
                ctrl.TreeList.SetFocusedNode(node);
                ctrl.TreeList.Selection.Clear();
                ctrl.TreeList.Selection.SelectNode(node);
                // Without a Recalculate the measurement shows 0 and its work item has no quantity.
                TestEnv.WithDialogs(() => Bars(ctrl).Items["bbiMoveSelectedMsrmnts"].PerformClick(), f => Choose((WPsSelFrm)f, nodes => nodes[1].Nodes[0]));
                Assert.Equal("New group=[New work item=] New group=[New work item=[Columns=0]]", Quantities(ctrl.TreeList.Nodes));

                // Forms other than WPsSelFrm are MeasurementWPsFrm. There, bbiLinkToWorkItem opens
                // WPsSelFrm, which this same handler answers with the first work item before OK.
                TestEnv.WithDialogs(() => Msrmnts2dTreeCtrl.AssignMsrmntToItems(proj.OperationId, ctrl, columns.MSRMNTGID), f =>
                {
                    if (f is WPsSelFrm)
                        return Choose((WPsSelFrm)f, nodes => nodes[0].Nodes[0]);
                    f.BeginInvoke(() =>
                    {
                        var bmf = (BarManager)f.GetType().GetField("bmMeasurementWPs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        bmf.Items["bbiLinkToWorkItem"].PerformClick();
                        ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    });
                    return DialogResult.None;
                });
                // The measurement now sits under both work items.
                Assert.Equal("New group=[New work item=[Columns=0]] New group=[New work item=[Columns=0]]", Quantities(ctrl.TreeList.Nodes));
            }
            finally
            {
                host.Dispose();
                Close(main);
            }
        }
    }
}
