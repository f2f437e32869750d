using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using HostServices;
using HostServices.Notifications;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    // Auto-count on a sheet (vector blocks, image templates) and the main window's look: the skins of Appearance, the
    // About window's licence agreement link
    public class AutoCountTests
    {
        static IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in All(x))
                    yield return y;
            }
        }

        // The main window signed in, with a project whose one drawing (file, of the type given) has a sheet, open in the
        // drawing view: as MeasurementTests.StartWithSheet makes them, with the drawing given
        static Form StartWithSheet(string file, DrawingType type, out ProjectDomain proj, out DocCtrl docCtrl)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            var dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;
            Guid projId = Guid.NewGuid();
            proj = new ProjectDomain(Guid.NewGuid(), dsSpec, projId, true);
            Assert.True(proj.Services.ProjectsHostServices.SetupNewProject(projId, dsSpec.Filename, "P1", "Project 1", null));
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, "Plan", file, DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, type);
            props.Save(proj);
            Guid sheetId = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 1", drawingId, DrawingOperationMode.domImportSheet));
            NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ActivateProjDomain, proj));
            MeasurementTests.ShowSignedIn(main);
            var panel = All(main).OfType<Msrmnts2dTreeCtrl>().Single();
            var tree = All(panel).OfType<DevExpress.XtraTreeList.TreeList>().First();
            tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
            TestEnv.WithDialogs(() => MainCtrlItem(panel, "bbiOpenDocument__Sheet").PerformClick(), f => DialogResult.OK);
            docCtrl = All(main).OfType<DocCtrl>().Single();
            return main;
        }

        static BarItem MainCtrlItem(Control panel, string name)
        {
            return ((BarManager)typeof(MainCtrl).GetField("bmMain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).Items[name];
        }

        // the count measurement that the auto-count item (its name) saves on the sheet: the measurement form confirmed, then
        // the auto-count form, which drive presses the items of once its drawing is loaded, saved and closed; other dialogs go to answer
        static Msrmnt2d AutoCount(ProjectDomain proj, DocCtrl docCtrl, string item, Action<Form> drive, Func<Form, DialogResult> answer)
        {
            Exception failed = null;
            TestEnv.WithDialogs(() => docCtrl.bmDoc.Items[item].PerformClick(), f =>
            {
                if (f.Name == "Msrmnt2dFrm")
                {
                    ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                    return DialogResult.None;
                }
                if (!f.Name.StartsWith("AutoCount"))
                    return answer(f);
                // once its drawing is loaded
                var loaded = new Timer { Interval = 100 };
                loaded.Tick += (s, e) =>
                {
                    if (!All(f).OfType<vdControls.vdFramedControl>().Any(c => c.BaseControl.ActiveDocument.ActiveLayOut.Entities.Count > 0))
                        return;
                    loaded.Dispose();
                    try { drive(f); DrawingsTests.Item(f, "bbiSave__AndClose").PerformClick(); }
                    catch (Exception ex) { failed = ex; f.DialogResult = DialogResult.Cancel; }
                };
                loaded.Start();
                return DialogResult.None;
            });
            if (failed != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
            Msrmnt2dTreeNode node = proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(new Guid(docCtrl.SheetGID)).Single();
            return MsrmntBase.LoadMeasurement(proj.OperationId, proj, node.Id, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d;
        }

        static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ext);
        }

        // Auto count (image) on an image sheet with two identical marks: the template (one mark, loaded from a file) is
        // searched for, both marks are found and saved as the count measurement's two figures
        [Fact]
        public void ImageAutoCountFindsBothMarksAndSavesThem()
        {
            string png = TempFile(".png"), template = TempFile(".png");
            using (var bmp = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(Brushes.Black, 30, 30, 20, 20);
                    g.FillEllipse(Brushes.Black, 140, 50, 20, 20);
                }
                bmp.Save(png);
                bmp.Clone(new Rectangle(26, 26, 28, 28), bmp.PixelFormat).Save(template);
            }
            ProjectDomain proj;
            DocCtrl docCtrl;
            Form main = StartWithSheet(png, DrawingType.dtImage, out proj, out docCtrl);
            try
            {
                Msrmnt2d saved = AutoCount(proj, docCtrl, "bbiAutoCountImage", f =>
                {
                    DrawingsTests.Item(f, "bbiLoad__Template").PerformClick();
                    DrawingsTests.Item(f, "bbiBinocularsX__Objects").PerformClick();
                }, DrawingsTests.Adding(template));
                Assert.Equal(MeasurementType.Count, saved.MSRMNTType);
                Assert.Equal(2, saved.MSRMNTValue);
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }

        // Appearance on the ribbon's header: each of its five skins colours the window, its panels and its bars apart
        [Fact]
        public void EachSkinGivesTheWindowItsOwnColours()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                MeasurementTests.ShowSignedIn(main);
                var appearance = (BarSubItem)((IMainFrm)main).BarManager.Items["bbiAppearance"];
                ToolStrip header = All(main).OfType<ToolStrip>().First(s => s.Items.Cast<ToolStripItem>().Any(i => i.Tag == appearance));
                var view = (ToolStripDropDownItem)header.Items.Cast<ToolStripItem>().First(i => i.Tag == appearance);
                view.ShowDropDown();
                view.HideDropDown();
                Panel panel = All(main).OfType<Panel>().First();
                var looks = new List<string>();
                foreach (BarItemLink link in appearance.ItemLinks)
                {
                    link.Item.PerformClick();
                    looks.Add(string.Join(" ", main.BackColor, panel.BackColor, header.BackColor, header.ForeColor));
                }
                Assert.Equal(5, looks.Distinct().Count());
                Assert.Equal(main.BackColor, panel.BackColor);
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }

        // Help › About: the licence agreement link lies whole inside its panel (the window keeps the client size its
        // caption would take)
        [Fact]
        public void AboutShowsTheLicenceAgreementLinkWhole()
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                MeasurementTests.ShowSignedIn(main);
                Rectangle link = Rectangle.Empty, panel = Rectangle.Empty;
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiAbout"].PerformClick(), f =>
                {
                    Control hle = f.Controls.Find("hleEULA", true)[0];
                    link = hle.Bounds;
                    panel = hle.Parent.ClientRectangle;
                    return DialogResult.OK;
                });
                Assert.True(panel.Contains(link), link + " in " + panel);
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }
    }
}
