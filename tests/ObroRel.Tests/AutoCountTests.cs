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
        // The main window signed in, with a project whose one drawing (an image file) has a sheet, open in the drawing view:
        // as MeasurementTests.StartWithSheet makes them, with the image given
        static Form StartWithSheet(string png, out ProjectDomain proj, out DocCtrl docCtrl)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            var dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;
            Guid projId = Guid.NewGuid();
            proj = new ProjectDomain(Guid.NewGuid(), dsSpec, projId, true);
            Assert.True(proj.Services.ProjectsHostServices.SetupNewProject(projId, dsSpec.Filename, "P1", "Project 1", null));
            Guid sheetId = NewSheet(proj, png, DrawingType.dtImage);
            NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ActivateProjDomain, proj));
            MeasurementTests.ShowSignedIn(main);
            var panel = DrawingsTests.All(main).OfType<Msrmnts2dTreeCtrl>().Single();
            var tree = DrawingsTests.All(panel).OfType<DevExpress.XtraTreeList.TreeList>().First();
            tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
            TestEnv.WithDialogs(() => MainCtrlItem(panel, "bbiOpenDocument__Sheet").PerformClick(), f => DialogResult.OK);
            docCtrl = DrawingsTests.All(main).OfType<DocCtrl>().Single();
            return main;
        }

        // a drawing of the file (its type given) and a sheet of it
        static Guid NewSheet(ProjectDomain proj, string file, DrawingType type)
        {
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, Path.GetFileName(file), file, DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, type);
            props.Save(proj);
            // AddSheet's result must be a GUID string, or new Guid throws.
            return new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet of " + Path.GetFileName(file), drawingId, DrawingOperationMode.domImportSheet));
        }

        static BarItem MainCtrlItem(Control panel, string name)
        {
            // Reads MainCtrl's private bmMain by reflection, so panel must be a MainCtrl and a
            // renamed field fails only at run time.
            return ((BarManager)typeof(MainCtrl).GetField("bmMain", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).Items[name];
        }

        // the count measurement that the auto-count item (its name) saves on the sheet: the measurement form confirmed with a
        // mark, then
        // the auto-count form, which drive presses the items of once its drawing is loaded, saved and closed; other dialogs go to answer
        static Msrmnt2d AutoCount(ProjectDomain proj, DocCtrl docCtrl, string item, Action<Form> drive, Func<Form, DialogResult> answer)
        {
            Exception failed = null;
            TestEnv.WithDialogs(() => docCtrl.bmDoc.Items[item].PerformClick(), f =>
            {
                if (f.Name == "Msrmnt2dFrm")
                {
                    // Does nothing when the form has no image combo.
                    foreach (Control image in f.Controls.Find("cbImageName", true))    // the mark: the first count block
                        ((DevExpress.XtraEditors.ComboBoxEdit)image).SelectedIndex = 0;
                    ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                    // The OK click above is what confirms this form, so the answer itself is None.
                    return DialogResult.None;
                }
                if (!f.Name.StartsWith("AutoCount"))
                    return answer(f);
                // once its drawing is loaded
                var loaded = new Timer { Interval = 100 };
                loaded.Tick += (s, e) =>
                {
                    // Polls every 100 ms on the UI thread (a WinForms timer), because the form's
                    // message loop is still running while the dialog is open, and the form is not
                    // driven until one of its framed views has at least one entity.
                    if (!DrawingsTests.All(f).OfType<vdControls.vdFramedControl>().Any(c => c.BaseControl.ActiveDocument.ActiveLayOut.Entities.Count > 0))
                        return;
                    // Disposed before drive runs, because drive can pump messages (the Define
                    // click waits for points fed by another timer), and a live timer would tick
                    // into it again.
                    loaded.Dispose();
                    try { drive(f); DrawingsTests.Item(f, "bbiSave__AndClose").PerformClick(); }
                    catch (Exception ex) { failed = ex; f.DialogResult = DialogResult.Cancel; }
                };
                loaded.Start();
                return DialogResult.None;
            });
            if (failed != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
            // Throws if the sheet holds more than one measurement; gives null when nothing was
            // saved, which the image-sheet test relies on.
            Msrmnt2dTreeNode node = proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(new Guid(docCtrl.SheetGID)).SingleOrDefault();
            return node == null ? null : MsrmntBase.LoadMeasurement(proj.OperationId, proj, node.Id, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d;
        }

        // Auto count (image) on an image sheet with two identical marks: the template (drawn round one mark: Specify
        // template on image) is searched for; both marks are found and saved as the count's two figures, where they are
        [Fact]
        public void ImageAutoCountFindsBothMarksAndSavesThem()
        {
            string png = DrawingsTests.TempFile(".png");
            using (var bmp = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    // In pixels, y down: circles of diameter 20 centred at (40,40) and (150,60).
                    // In the drawing, y up over 100 units, these become (40,60) and (150,40).
                    g.FillEllipse(Brushes.Black, 30, 30, 20, 20);
                    g.FillEllipse(Brushes.Black, 140, 50, 20, 20);
                }
                bmp.Save(png);
            }
            ProjectDomain proj;
            DocCtrl docCtrl;
            Form main = StartWithSheet(png, out proj, out docCtrl);
            try
            {
                Msrmnt2d saved = AutoCount(proj, docCtrl, "bbiAutoCountImage", f =>
                {
                    // the template: the rectangle round the first mark, its corners typed as the user picks them
                    var doc = ((AutoCountImageFrm)f).Doc;
                    // The first circle spans x 30..50 and y 50..70 in drawing units, so these
                    // corners enclose it with a margin of 4.
                    var pts = new Queue<string>(new[] { "26,74", "54,46" });
                    var user = new Timer { Interval = 50 };
                    // A point is sent only while an action other than the idle BaseAction waits
                    // for a pick, and at most the two queued corners are sent.
                    user.Tick += (s, e) => { if (pts.Count > 0 && doc.ActiveLayOut.ActiveAction.GetType() != typeof(VectorDraw.Actions.BaseAction)) doc.SendCommandActionString(pts.Dequeue()); };
                    user.Start();
                    DrawingsTests.Item(f, "bbiTemplate__Define").PerformClick();
                    // Stopped once Define returns, so no leftover point reaches the search.
                    user.Stop();
                    DrawingsTests.Item(f, "bbiBinocularsX__Objects").PerformClick();
                }, d => DialogResult.OK);
                Assert.Equal(MeasurementType.Count, saved.MSRMNTType);
                Assert.Equal(2, saved.MSRMNTValue);
                // the marks at the centres of the image's two circles (the image: 200 x 100 units from the origin, y up)
                Assert.Equal(new[] { "150,40,0", "40,60,0" }, docCtrl.vdDoc.Model.Entities.Cast<VectorDraw.Professional.vdPrimaries.vdFigure>()
                    .Where(fig => fig.Layer.IsMeasurementLayer()).Select(fig => fig.BoundingBox.MidPoint.ToString()).OrderBy(p => p));
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }

        // Auto count (blocks) on a drawing in the VectorDraw stand-in's own format with two inserts of one block (and a
        // line): the block chosen in the form's list is searched for; both inserts are found and saved as the count's
        // figures, at the inserts' places
        [Fact]
        public void VectorAutoCountFindsBothInsertsOfTheBlockAndSavesThem()
        {
            string vdml = DrawingsTests.TempFile(".vdml");
            var doc = new VectorDraw.Professional.Components.vdDocumentComponent().Document;
            doc.New();
            var block = new VectorDraw.Professional.vdPrimaries.vdBlock(doc, "Lamp");
            block.Entities.AddItem(new VectorDraw.Professional.vdFigures.vdCircle(doc, new VectorDraw.Geometry.gPoint(0, 0), 1));
            doc.Blocks.AddItem(block);
            foreach (var pt in new[] { new VectorDraw.Geometry.gPoint(10, 10), new VectorDraw.Geometry.gPoint(40, 20) })
                doc.Model.Entities.AddItem(new VectorDraw.Professional.vdFigures.vdInsert(doc, block, pt, 0, 1, 1, 1));
            // A plain line, not an insert of the block, so it must not add to the count of 2.
            doc.Model.Entities.AddItem(new VectorDraw.Professional.vdFigures.vdLine(doc, new VectorDraw.Geometry.gPoint(0, 0), new VectorDraw.Geometry.gPoint(50, 30)));
            // The sheet is built from this file, so the save must succeed first.
            Assert.True(doc.SaveAs(vdml));
            ProjectDomain proj;
            DocCtrl docCtrl;
            Form main = StartWithSheet(DrawingsTests.Png(), out proj, out docCtrl);
            try
            {
                // behind the licence check (a vector sheet opens with the DWG feature only): the view shows the vector
                // drawing's sheet, loaded as ProjectDrawingsManagement.SheetFromDB loads it before the check
                docCtrl.SheetGID = NewSheet(proj, vdml, DrawingType.dtVector).ToString();
                proj.ProjectDrawingsManagement.m_Drawings.DocFromDataRow(proj.ProjectDrawingsManagement.LoadDoc(new Guid(docCtrl.SheetGID)).Rows[0],
                    docCtrl.vdDoc, docCtrl.SheetGID, "DRNGDoc", "DRNGOriginalPath");
                Msrmnt2d saved = AutoCount(proj, docCtrl, "bbiAutoCountVector", f =>
                {
                    var blocks = (DevExpress.XtraEditors.ListBoxControl)f.Controls.Find("lbBlocks", true)[0];
                    blocks.SelectedIndex = blocks.FindString("Lamp");
                }, d => DialogResult.OK);
                Assert.Equal(MeasurementType.Count, saved.MSRMNTType);
                Assert.Equal(2, saved.MSRMNTValue);
                // The block's circle is centred on its base point, so each insert's bounding-box
                // midpoint is its insertion point.
                Assert.Equal(new[] { "10,10,0", "40,20,0" }, docCtrl.vdDoc.Model.Entities.Cast<VectorDraw.Professional.vdPrimaries.vdFigure>()
                    .Where(fig => fig.Layer.IsMeasurementLayer()).Select(fig => fig.BoundingBox.MidPoint.ToString()).OrderBy(p => p));
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }

        // Auto count (blocks) on an image sheet (no blocks): the form opens without an error box, its list shows "<None>"
        // alone and its counter 0 objects; Save & close counts nothing
        [Fact]
        public void VectorAutoCountOnAnImageSheetListsNoneAndSavesNothing()
        {
            ProjectDomain proj;
            DocCtrl docCtrl;
            Form main = StartWithSheet(DrawingsTests.Png(), out proj, out docCtrl);
            try
            {
                var shown = new List<string>();
                Msrmnt2d saved = AutoCount(proj, docCtrl, "bbiAutoCountVector", f =>
                {
                    var blocks = (DevExpress.XtraEditors.ListBoxControl)f.Controls.Find("lbBlocks", true)[0];
                    shown.AddRange(blocks.Items.Cast<object>().Select(blocks.GetItemText));
                    shown.Add(DrawingsTests.Item(f, "bsiCount").Caption);
                }, box => { shown.Add("box " + box.Text); return DialogResult.OK; });
                Assert.Equal(new[] { "<None>", "Objects : 0" }, shown);
                // Nothing was counted, so no measurement node exists on the sheet.
                Assert.Null(saved);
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
                // The header item is the one whose Tag is the Appearance bar item.
                ToolStrip header = DrawingsTests.All(main).OfType<ToolStrip>().First(s => s.Items.Cast<ToolStripItem>().Any(i => i.Tag == appearance));
                var view = (ToolStripDropDownItem)header.Items.Cast<ToolStripItem>().First(i => i.Tag == appearance);
                view.ShowDropDown();
                view.HideDropDown();
                Panel panel = DrawingsTests.All(main).OfType<Panel>().First();
                var looks = new List<string>();
                foreach (BarItemLink link in appearance.ItemLinks)
                {
                    link.Item.PerformClick();
                    looks.Add(string.Join(" ", main.BackColor, panel.BackColor, header.BackColor, header.ForeColor));
                }
                // Five distinct strings mean no two skins give the same four colours.
                Assert.Equal(5, looks.Distinct().Count());
                // Checked only for the skin applied last.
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
                // Bounds are in the parent's client coordinates, the same space as
                // ClientRectangle; the message shows both rectangles on failure.
                Assert.True(panel.Contains(link), link + " in " + panel);
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }
    }
}
