using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Project.PanelControls;
using ObroRel.Msrmnts2d;
using ObroRel.Drawing;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace ObroRel.Tests
{
    // the WBS, MuM and rebar panels behind the licence check: each added as ProjectUIController adds it when the licence allows
    public class RebarAndMuMTests
    {
        /// <summary>
        /// Instance and static, public and private: the helpers below reach the private members of
        /// the UI classes through reflection.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        static object Call(Type type, object target, string method, params object[] args)
        {
            // GetMethod returns null for a wrong name, so a renamed method fails here with a
            // NullReferenceException. An exception thrown inside the method arrives wrapped in a
            // TargetInvocationException.
            return type.GetMethod(method, Any).Invoke(target, args);
        }

        // the panel docked and made active as ProjectUIController.CreatePanels does when the licence allows it; its control
        static T AddPanel<T>(ProjectDomain proj, ProjectPanel panel) where T : Control
        {
            ProjectUIController ui = proj.UIController;
            // Panels are keyed by the ProjectPanel name, and the new panel is docked against the
            // measurements panel.
            var dp = (DockPanel)Call(typeof(ProjectUIController), ui, "AddPanel", panel.ToString(), ui.m_dmProj.Panels[ProjectPanel.dpMsrmnts.ToString()]);
            Call(typeof(ProjectUIController), ui, "SetActivePanel", dp, true);
            // Lets docking and activation finish before the hosted control is read.
            Application.DoEvents();
            // The panel's control is the first child of the dock panel's container.
            return (T)dp.Controls[0].Controls[0];
        }

        static BarManager Bars(Control ctrl)
        {
            // The field is looked up on MainCtrl, so ctrl must be a MainCtrl or derive from it.
            return (BarManager)typeof(MainCtrl).GetField("bmMain", Any).GetValue(ctrl);
        }

        static void Select(TreeList tree, DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            tree.SetFocusedNode(node);
            tree.Selection.Clear();
            tree.Selection.SelectNode(node);
        }

        // the WBS panel's new measurement on the focused work item: the sheet chosen in NewMsrmnt2dFrm opens, the area the
        // user draws (the item's unit is m2) is measured and saved linked to the work item, which Msrmnt2dFrm got from the
        // panel's selection
        [Fact]
        public void NewMeasurementOnAWorkItemOpensTheSheetAndIsLinkedToIt()
        {
            ProjectDomain proj;
            Guid sheetId;
            Form main = WBSTests.StartWithProject(out proj);
            try
            {
                sheetId = WBSTests.NewSheet(proj, out _);
                WBSTests.AddGroupAndWorkItem(proj);
                MeasurementTests.ShowSignedIn(main);
                var panel = AddPanel<WBSTreeCtrl>(proj, ProjectPanel.dpWBS);
                Select(panel.TreeList, panel.TreeList.Nodes[0].Nodes[0]);
                Guid wp = (Guid)proj.WBS.Select("ObjType = 'EX03'")[0]["WPGID"];
                string linked = null;
                // Three corners of a right triangle, then two empty inputs that end the point
                // prompts.
                var points = new Queue<string>(new[] { "0,0", "3,0", "3,4", "", "" });
                // A WinForms timer ticks on the UI thread while the modal dialogs pump messages,
                // so it plays the user at the sheet during the command.
                var user = new Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    var sheet = proj.UIController.CurDoc;
                    // No sheet is open until NewMsrmnt2dFrm's OK; points go only to a point
                    // prompt, so none are lost to other actions.
                    if (points.Count > 0 && sheet != null && sheet.ActiveLayOut.ActiveAction is VectorDraw.Actions.ActionGetPoint)
                        sheet.SendCommandActionString(points.Dequeue());
                };
                user.Start();
                TestEnv.WithDialogs(() => Bars(panel).Items["bbiMeasurementItem__WPNew"].PerformClick(), f =>
                {
                    if (f is NewMsrmnt2dFrm)
                    {
                        var tl = (TreeList)f.Controls.Find("tlDrawings", true)[0];
                        // The drawings tree is keyed by sheet GUID.
                        tl.FocusedNode = tl.FindNodeByKeyID(sheetId);
                        ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                        return DialogResult.None;
                    }
                    // Any other dialog on the way is answered OK.
                    if (f.Name != "Msrmnt2dFrm")
                        return DialogResult.OK;
                    // Read before OK, while the form still shows the work item it took from the
                    // panel's selection.
                    linked = f.Controls.Find("beWP", true)[0].Text;
                    ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                    return DialogResult.None;
                });
                // Stopped so that leftover points cannot reach later steps.
                user.Stop();

                Assert.Equal(sheetId.ToString(), proj.UIController.CurDocCtrl.SheetGID);
                Assert.Equal("New work item", linked);
                Msrmnt2dTreeNode node = proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId).Single();
                // Exactly one link row is expected; Single fails on none or on duplicates.
                DataRow link = proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("L", "SELECT * FROM alcPMMeasurementWPs").Rows.Cast<DataRow>().Single();
                Assert.Equal(node.Id.ToString(), link["MSRMNTGID"].ToString());
                Assert.Equal(wp.ToString(), link["WPGID"].ToString());
                // Area of the triangle 0,0 / 3,0 / 3,4: 3 x 4 / 2 = 6.
                Assert.Equal(6.0, Convert.ToDouble(link["Value"]));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // the WBS panel's Export work items (bbiExportWPs) opens WPMeasurementsTreeFrm with the work items and their
        // measurements; its budget, detailed, summary and form exports each write their .xlsx
        [Fact]
        public void WBSExportWritesTheWorkItemsAndMeasurementsToExcel()
        {
            ProjectDomain proj;
            Form main = WBSTests.StartWithProject(out proj);
            // Each export item gets its own temporary file. The clicks follow files.Keys and the
            // Save As answers follow files.Values, and one dictionary enumerates both in the same
            // order, so each item's file goes to its own Save As.
            var files = new[] { "bbiExportWPs", "bbiExportWPMeasurements", "bmExportWPMeasurements2", "bbiExportFrm" }.ToDictionary(i => i,
                i => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx"));
            try
            {
                vdDocument doc;
                Guid sheetId = WBSTests.NewSheet(proj, out doc);
                WBSTests.AddGroupAndWorkItem(proj);
                // The counted measurement is recalculated before the panel opens, so the exports
                // carry its quantity.
                WBSTests.CountMeasurement(proj, sheetId, doc, (Guid)proj.WBS.Select("ObjType = 'EX03'")[0]["WPGID"]);
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiRecalc2d"].PerformClick(), f => DialogResult.OK);
                MeasurementTests.ShowSignedIn(main);
                var panel = AddPanel<WBSTreeCtrl>(proj, ProjectPanel.dpWBS);
                var saving = new Queue<string>(files.Values);
                TestEnv.WithDialogs(() => Bars(panel).Items["bbiExportWPs"].PerformClick(), f =>
                {
                    if (f is WPMeasurementsTreeFrm)
                    {
                        var bm = (BarManager)f.GetType().GetField("bmWPMeasurements", Any).GetValue(f);
                        // Posted so the clicks run once the form's modal loop is running; each
                        // click's Save As comes back to this handler.
                        f.BeginInvoke(() =>
                        {
                            foreach (string item in files.Keys)
                                bm.Items[item].PerformClick();
                            f.Close();
                        });
                        return DialogResult.None;
                    }
                    // Any other question is answered No.
                    return f.Text == "Save As" ? MeasurementTests.SaveAs(f, saving.Dequeue()) : DialogResult.No;
                });

                // the budget and the summary list the work items, the detailed and the form exports their measurements too
                Func<string, int, string> rows = (item, col) =>
                {
                    using (var fs = System.IO.File.OpenRead(files[item]))
                    {
                        var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(fs).GetSheetAt(0);
                        // Row 0 holds the headers. LastRowNum is the zero-based index of the last
                        // row, so the range covers the rows 1 to LastRowNum. Empty cells are null
                        // and become "".
                        return string.Join("/", Enumerable.Range(1, sheet.LastRowNum).Select(r => sheet.GetRow(r).GetCell(col) + ""));
                    }
                };
                Assert.Equal("New group/New work item", rows("bbiExportWPs", 1));
                Assert.Equal("New group/New work item", rows("bmExportWPMeasurements2", 1));
                Assert.Equal("New group/New work item/Columns", rows("bbiExportWPMeasurements", 1));
                // The group row has no quantity; the work item and its measurement show 3.
                Assert.Equal("/3/3", rows("bbiExportWPMeasurements", 4));
                Assert.Equal("//3", rows("bbiExportFrm", 15));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // a MuM project (its type set as the MuM import does, ProjectDomain.SetProjType) shows the MuM WBS panel; its text view
        // (bbiDockUndock) opens MuMTextFrm with the focused work item's text; opened again the project is still of MuM type,
        // and the MuM import's Refresh is enabled
        [Fact]
        public void MuMProjectShowsTheWorkItemTextAndKeepsItsType()
        {
            // signed in before the project is made, so that it is the user's when closed and opened again
            TestEnv.StartServices();
            Form main = ProjectTests.StartMain();
            try
            {
                // The new project is made with the MuM type.
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiNewProject"].PerformClick(), f => ProjectTests.NewProjectAnswer(f, "P1", "MuM"));
                ProjectDomain proj = MainFrmOperations.MainFrmOps.Proj;
                WBSTests.AddGroupAndWorkItem(proj);
                // the work item's text, as the MuM import brings it and tells the project
                proj.Services.ProjectsHostServices.Datastore.ExecScript("UPDATE alcPMWBS SET WPUIText = CAST('Excavation in all soils' AS BLOB) WHERE WPUnit = 'm2'");
                // Without this notification the project would not reload the changed WBS.
                HostServices.Notifications.NotificationsManager.SendNotification(new HostServices.ProjectDomainNotificationMessage(HostServices.ProjectDomainNotificationCode.WPSRefreshed, proj.ProjGID, null));
                // The type change switches the panels; DoEvents lets that happen before the MuM
                // panel is read.
                proj.SetProjType(ProjectType.MassUnitManagement);
                Application.DoEvents();
                DockPanel dp = proj.UIController.m_dmProj.Panels[ProjectPanel.dpMuMWBS.ToString()];
                var panel = (MuMWBSTreeCtrl)dp.Controls[0].Controls[0];
                Assert.Equal(dp, proj.UIController.m_dmProj.ActivePanel);
                Select(panel.TreeList, panel.TreeList.Nodes[0].Nodes[0]);
                Bars(panel).Items["bbiDockUndock"].PerformClick();
                MuMTextFrm text = Application.OpenForms.OfType<MuMTextFrm>().Single();
                Assert.True(text.Visible);
                Assert.Equal("1\r\nExcavation in all soils", text.BrowserCtrl.Controls.Find("teText", true)[0].Text);

                // Closing and opening again shows that the type is stored with the project, not
                // only held in memory.
                Assert.True(MainFrmOperations.MainFrmOps.CloseProject());
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiOpenProject"].PerformClick(),
                    f => ProjectTests.ProjectListAnswer(f, "P1"));
                Assert.Equal(ProjectType.MassUnitManagement, MainFrmOperations.MainFrmOps.Proj.ProjType);
                Assert.True(((IMainFrm)main).BarManager.Items["bbiRefresh__MuMWBS"].Enabled);
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // a project (the user signed in first) with a rebar sheet, a structural element and a rebar size in the library, and
        // the rebars panel shown as ProjectUIController shows it when the licence allows rebars
        static Form StartWithRebarSheet(out ProjectDomain proj, out Guid sheetId, out MsrmntsRebarsTreeCtrl panel)
        {
            // Started before the main form, so the project is made by the signed-in user.
            TestEnv.StartServices();
            Form main = ProjectTests.StartMain();
            TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiNewProject"].PerformClick(), f => ProjectTests.NewProjectAnswer(f, "P1", "Rebars"));
            proj = MainFrmOperations.MainFrmOps.Proj;
            // The third column is RSUnitType: D12 is of type 1, #4 of type 2. Only D12 should be
            // offered on the sheet. D12's 0.888 is the weight per unit length used in the weight
            // checks below.
            ObroRel.Utilities.exnServices.ExnAppServices.Lib.LibDatastore.ExecScript("INSERT INTO alcLIBStrctrlElmnts VALUES ('" + Guid.NewGuid() +
                "', 'Beam'); INSERT INTO alcLIBRebarSizes VALUES ('D12', 0.888, 1); INSERT INTO alcLIBRebarSizes VALUES ('#4', 0.668, 2)");
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, "Plan", DrawingsTests.Png(), DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, DrawingType.dtImage);
            props.Save(proj);
            // The sheet is made in rebar-sheet mode.
            sheetId = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 1", drawingId, HostServices.DrawingOperationMode.domImportRebarSheet));
            // Tells the panels to load the new drawing and sheet.
            HostServices.Notifications.NotificationsManager.SendNotification(new HostServices.ProjectDomainNotificationMessage(HostServices.ProjectDomainNotificationCode.RefreshAll, proj.ProjGID, null));
            DockPanel dp = proj.UIController.m_dmProj.Panels[ProjectPanel.dpRebars.ToString()];
            // The rebars panel is only made visible here, not added through AddPanel.
            dp.Visibility = DockVisibility.Visible;
            Call(typeof(ProjectUIController), proj.UIController, "SetActivePanel", dp, true);
            Application.DoEvents();
            panel = (MsrmntsRebarsTreeCtrl)dp.Controls[0].Controls[0];
            return main;
        }

        // the nodes of the rebars tree: description and node type, children in brackets
        static string Tree(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
        {
            // For example "Plan(1)[Sheet 1(2)[Beam(3)]]".
            return string.Join(" ", nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetValue("Descr") + "(" + n.GetValue("NodeType") + ")" +
                (n.Nodes.Count > 0 ? "[" + Tree(n.Nodes) + "]" : "")));
        }

        // the library's structural element (its item under Add structural element) added on the sheet: the sheet opens, its
        // drawing properties asked the first time, StructrlElmntFrm answered
        static void AddBeam(MsrmntsRebarsTreeCtrl panel, Guid sheetId)
        {
            panel.TreeList.SetFocusedNode(panel.TreeList.FindNodeByKeyID(sheetId));
            // Every dialog on the way, such as drawing properties and StructrlElmntFrm, is
            // answered OK.
            TestEnv.WithDialogs(() => Bars(panel).Items["bbiRebarsSE__101"].PerformClick(), f => DialogResult.OK);
        }


        // Measure bar on a new structural element: the bar drawn from 0,0 to 5,0, given D12 and 4 bars as the properties
        // control gives them, and saved; offered gets the rebar sizes the control offers
        static ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms.RebarElmntCtrl MeasureBar(ProjectDomain proj, MsrmntsRebarsTreeCtrl panel, Guid sheetId, Action<DataView> offered)
        {
            AddBeam(panel, sheetId);
            var sheet = proj.UIController.CurDoc;
            // The two ends of the bar, then two empty inputs that end the prompts.
            var points = new Queue<string>(new[] { "0,0", "5,0", "", "" });
            var user = new Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                // Points are sent only while an action other than the idle base action is running.
                if (points.Count > 0 && sheet.ActiveLayOut.ActiveAction.GetType() != typeof(VectorDraw.Actions.BaseAction))
                    sheet.SendCommandActionString(points.Dequeue());
            };
            user.Start();
            TestEnv.WithDialogs(() => Bars(panel).Items["bbiMeasureBar"].PerformClick(), f => DialogResult.OK);
            user.Stop();

            var ctrl = (ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms.RebarElmntCtrl)typeof(MsrmntsRebarsTreeCtrl).GetField("m_RebarElmntCtrl", Any).GetValue(panel);
            Assert.True(ctrl.Visible);
            var sizes = (DataView)((DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit)ctrl.pgcRebarElmnt.Rows["erMRERebarSizeCode"].Properties.RowEdit).DataSource;
            offered(sizes);
            var bar = ObroRel.Msrmnts2d.OperationsMode.Rebars.Data.GlobalRebarElmnt.RebarElmnt;
            // From 0,0 to 5,0.
            Assert.Equal(5, bar.MRELength);
            bar.MRERebarSizeCode = "D12";
            bar.MREBarsNo = 4;
            ctrl.Save(false);
            return ctrl;
        }

        // Measure bar on a structural element: the rebar sizes offered are those of the sheet's units (decimal: RSUnitType 1);
        // the bar 5 long, D12 (0.888) and 4 bars: 17.76 saved
        [Fact]
        public void ARebarIsMeasuredSizedAndSaved()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            try
            {
                MeasureBar(proj, panel, sheetId, sizes =>
                    Assert.Equal(new[] { "D12" }, sizes.Cast<DataRowView>().Select(r => r["RSCode"])));
                DataRow saved = proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("R", "SELECT * FROM alcPMRebarElmnts WHERE MRERebarSizeCode IS NOT NULL").Rows[0];
                // 5 long x 0.888 x 4 bars = 17.76.
                Assert.Equal(17.76, Convert.ToDouble(saved["MREWeight"]));
                Assert.Equal(4, Convert.ToInt32(saved["MREBarsNo"]));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // Delete on a structural element of the rebars tree: confirmed, it leaves the datastore and the tree
        [Fact]
        public void ADeletedStructuralElementLeavesTheRebarsTree()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            try
            {
                AddBeam(panel, sheetId);
                Assert.Equal("Plan(1)[Sheet 1(2)[Beam(3)]]", Tree(panel.TreeList.Nodes));
                // The focused node is the Beam that was just added.
                Select(panel.TreeList, panel.TreeList.FocusedNode);
                var seen = TestEnv.WithDialogs(() => Bars(panel).Items["bbiDeleteX__Measurement"].PerformClick(), f => DialogResult.Yes);
                // The confirmation is the only dialog shown.
                Assert.Equal(new[] { "Confirm deletion: " }, seen);
                Assert.Equal("Plan(1)[Sheet 1(2)]", Tree(panel.TreeList.Nodes));
                Assert.Equal(0, proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("M", "SELECT * FROM alcPMMeasurements").Rows.Count);
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // a bar measured on a work item (its WBS item chosen in the properties control) adds its weight to the work item's
        // quantity; Delete on the bar in the rebars tree, confirmed, takes it off again
        [Fact]
        public void ADeletedRebarTakesItsWeightOffTheWorkItem()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            try
            {
                WBSTests.AddGroupAndWorkItem(proj);
                Guid wp = (Guid)proj.WBS.Select("ObjType = 'EX03'")[0]["WPGID"];
                Func<double> qnt = () => Convert.ToDouble(proj.WBSMeasurementsTree.Select("WPGID = '" + wp + "'")[0]["Qnt"]);
                var ctrl = MeasureBar(proj, panel, sheetId, sizes => { });
                // The work item is set after the first save and saved again, as a second edit of
                // the bar.
                ObroRel.Msrmnts2d.OperationsMode.Rebars.Data.GlobalRebarElmnt.RebarElmnt.MREWBSId = wp;
                ctrl.Save(false);
                // Compared to 6 decimal places, because the quantity is a sum of doubles.
                Assert.Equal(17.76, qnt(), 6);
                Select(panel.TreeList, panel.TreeList.FocusedNode);
                TestEnv.WithDialogs(() => Bars(panel).Items["bbiDeleteX__Measurement"].PerformClick(), f => DialogResult.Yes);
                // The bar is gone and the Beam stays, with no children.
                Assert.Equal("Beam(3)", Tree(panel.TreeList.Nodes[0].Nodes[0].Nodes));
                Assert.Equal(0, qnt(), 6);
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // the sheet's rebar table (bbiRebarTables, a specification of the library): under the headers (from the strings), a row for the bar with
        // its size, number, lengths and weight, and its structural element; Export table to XLS (the table's popup) writes
        // its rows into the shipped template
        [Fact]
        public void TheRebarTableIsDrawnAndExported()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                // The table specification R1 must be in the library before the sheet's rebar table
                // menu can list it.
                TestEnv.WithDialogs(() => new ObroRel.Actions.Library.LibRebarsTableSpecAction(null).PerformAction(null), f =>
                {
                    ((RebarTableParams)((DevExpress.XtraVerticalGrid.PropertyGridControl)f.Controls.Find("pgcParams", true)[0]).SelectedObject).Code = "R1";
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                MeasureBar(proj, panel, sheetId, sizes => { });
                DocCtrl docCtrl = proj.UIController.CurDocCtrl;
                // The menu is opened so its item links exist; the first link is R1.
                Assert.True(MeasurementTests.OpenMenuOf(docCtrl, docCtrl.bbiRebarTables));
                TestEnv.WithDialogs(() => docCtrl.bbiRebarTables.ItemLinks[0].Item.PerformClick());

                var table = docCtrl.vdDoc.ActiveLayOut.Entities.OfType<vdAlcTable>().Single();
                // The drawn table has one more column before Size than the exported sheet, hence
                // 0, 4, 13, 14 here and 0, 3, 12, 13 there.
                Assert.Equal("Code|Size|Weight|Structural element", string.Join("|", new[] { 0, 4, 13, 14 }.Select(c => table.GetCell(0, c).TextString)));
                // Total length 5 x 4 bars = 20.00; 0.888 is shown as 0.89; 20 x 0.888 = 17.76.
                Assert.Equal("S1|||5|D12|0.00|0.00|4|1|4|5.00|20.00|0.89|17.76|Beam",
                    string.Join("|", Enumerable.Range(0, table.Columns).Select(c => table.GetCell(1, c)).Select(c => c == null ? "" : c.TextString)));

                // the right-click on the table: its popup opens with the table under the mouse
                var mode = panel.CurOperationModeBase;
                // Plays the right-click by placing the table under the mouse; BeforePopup then
                // enables the export item for it.
                typeof(ObroRel.OperationsMode.OperationModeBase).GetField("m_FigureOnMouse", Any).SetValue(mode, table);
                Call(mode.GetType(), mode, "ppRightClick_BeforePopup", null, new System.ComponentModel.CancelEventArgs());
                Assert.True(docCtrl.bbiExportTableToXls.Enabled);
                TestEnv.WithDialogs(() => docCtrl.bbiExportTableToXls.PerformClick(), f => f.Text == "Save As" ? MeasurementTests.SaveAs(f, file) : DialogResult.No);
                using (var fs = System.IO.File.OpenRead(file))
                {
                    var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(fs).GetSheetAt(0);
                    Assert.Equal("Code|Size|Weight|Structural element", string.Join("|", new[] { 0, 3, 12, 13 }.Select(c => sheet.GetRow(0).GetCell(c))));
                    Assert.Equal("S1|D12|17.76|Beam", string.Join("|", new[] { 0, 3, 12, 13 }.Select(c => sheet.GetRow(1).GetCell(c))));
                }
            }
            finally
            {
                WBSTests.Close(main);
                System.IO.File.Delete(file);
            }
        }

        // Set side lengths of the measured bar (bbiSetSideLengths): its side typed in ShapeSidesFrm, 6 instead of 5, gives the
        // bar's length and weight again (6 x 0.888 x 4), saved
        [Fact]
        public void SideLengthsTypedGiveTheBarItsLength()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            try
            {
                var ctrl = MeasureBar(proj, panel, sheetId, sizes => { });
                var bm = (BarManager)ctrl.GetType().GetField("bmRebarElmnt", Any).GetValue(ctrl);
                string side = null;
                TestEnv.WithDialogs(() => bm.Items["bbiSetSideLengths"].PerformClick(), f =>
                {
                    // ShapeSidesFrm holds a single TextEdit among its controls' children; Single
                    // fails if there are more.
                    var edit = f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<DevExpress.XtraEditors.TextEdit>().Single();
                    side = edit.EditValue + "";
                    // 6 x 0.888 x 4 = 21.312, which is saved as 21.31.
                    edit.EditValue = "6";
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                Assert.Equal("5", side);
                DataRow saved = proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("R", "SELECT * FROM alcPMRebarElmnts WHERE MRERebarSizeCode IS NOT NULL").Rows[0];
                Assert.Equal(6, Convert.ToDouble(saved["MRELength"]));
                Assert.Equal(21.31, Convert.ToDouble(saved["MREWeight"]));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }

        // Shape from library (bbiShapeFromLibrary): the library's shape S1 (LEN = A+2*B, A = 1, B = 0.5) of the structural
        // element, chosen in ShapeSelectFrm, its parameters accepted, placed at 2,2: the bar is 2 long; its shape parameters
        // (bbiLibShapeParams) with B = 0.25 make it 1.5, saved
        [Fact]
        public void ARebarFromALibraryShapeTakesItsParameters()
        {
            ProjectDomain proj;
            Guid sheetId;
            MsrmntsRebarsTreeCtrl panel;
            Form main = StartWithRebarSheet(out proj, out sheetId, out panel);
            try
            {
                TestEnv.WithDialogs(() => new ObroRel.Actions.Library.LibShapesAction(null).PerformAction(null), f =>
                {
                    if (f is LibShapeFrm)
                        LibraryTests.DrawShape((LibShapeFrm)f, "S1", "A+2*B");
                    else
                        LibraryTests.ThenClose(f, () => LibraryTests.MenuEntry(f, "New").PerformClick());
                    return DialogResult.None;
                });
                var lib = ObroRel.Utilities.exnServices.ExnAppServices.Lib;
                // Links shape S1 to the Beam so that ShapeSelectFrm offers it.
                lib.LibDatastore.ExecScript("INSERT INTO alcLIBShapesInStrctrlElmnts VALUES ('" + lib.StrctrlElmnts.Rows[0]["SEId"] + "', '" + lib.Shapes.Rows[0]["ShpId"] + "')");
                AddBeam(panel, sheetId);
                var sheet = proj.UIController.CurDoc;
                var user = new Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    // The shape needs one insertion point; the timer stops itself once the point
                    // is sent.
                    if (sheet.ActiveLayOut.ActiveAction.GetType() != typeof(VectorDraw.Actions.BaseAction))
                    {
                        user.Stop();
                        sheet.SendCommandActionString("2,2");
                    }
                };
                user.Start();
                // ShapeSelectFrm's OK, then the parameters accepted as they are
                TestEnv.WithDialogs(() => Bars(panel).Items["bbiShapeFromLibrary"].PerformClick(), f =>
                {
                    var ok = f.Name == "ShapeSelectFrm" ? (Button)f.Controls.Find("sbOK", true)[0] : (Button)f.AcceptButton;
                    // Posted so that OK is clicked after the form has shown.
                    f.BeginInvoke(() => ok.PerformClick());
                    return DialogResult.None;
                });
                user.Stop();
                var bar = ObroRel.Msrmnts2d.OperationsMode.Rebars.Data.GlobalRebarElmnt.RebarElmnt;
                // A + 2 x B = 1 + 2 x 0.5 = 2.
                Assert.Equal(2, bar.MRELength);
                Assert.Equal("1+2*0.5", bar.MRELengthAnalysis);

                var ctrl = (ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms.RebarElmntCtrl)typeof(MsrmntsRebarsTreeCtrl).GetField("m_RebarElmntCtrl", Any).GetValue(panel);
                var bm = (BarManager)ctrl.GetType().GetField("bmRebarElmnt", Any).GetValue(ctrl);
                // the bar clicked in the tree again
                var rebar = panel.TreeList.FocusedNode;
                // Focusing the parent and then the bar reloads the bar into the properties
                // control.
                panel.TreeList.SetFocusedNode(rebar.ParentNode);
                panel.TreeList.SetFocusedNode(rebar);
                TestEnv.WithDialogs(() => bm.Items["bbiLibShapeParams"].PerformClick(), f =>
                {
                    // The second TextEdit is B: 1 + 2 x 0.25 = 1.5.
                    f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<DevExpress.XtraEditors.TextEdit>().ElementAt(1).EditValue = "0.25";
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                });
                DataRow saved = proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("R", "SELECT * FROM alcPMRebarElmnts WHERE MRELibShapeId IS NOT NULL").Rows[0];
                Assert.Equal(1.5, Convert.ToDouble(saved["MRELength"]));
            }
            finally
            {
                WBSTests.Close(main);
            }
        }
    }
}
