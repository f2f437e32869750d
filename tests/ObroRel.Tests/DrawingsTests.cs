using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using HostServices;
using HostServices.Notifications;
using ILVSLib;
using ILVSLib.Datastores;
using RsrcMngr;
using ObroRel.Actions.Project;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Project;
using ObroRel.Utilities;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace ObroRel.Tests
{
    // The drawings of a project: the drawings tree, drawings added from files, their sheets, deletion, properties
    public class DrawingsTests
    {
        // Drawings manager from the main form's bar item: a new folder, a PNG added into it through AddDrawingExFrm;
        // then the measurement sheets tree makes a sheet of it, which opens in the drawing view and reads back from the
        // datastore with the image.
        [Fact]
        public void ImageDrawingGetsASheetThatReadsBackWithTheImage()
        {
            Run((main, proj) =>
            {
                string png = Png();
                AddDrawing(main, png);
                DataRow drawing = Drawings(proj).Single();
                Assert.Equal(Path.GetFileNameWithoutExtension(png), drawing["DRNGTitle"]);
                Assert.Equal((int)DrawingType.dtImage, Convert.ToInt32(drawing["DRNGType"]));

                Guid drawingId = new Guid(drawing["DRNGGID"].ToString());
                AddSheet(proj, drawingId);
                // After the sheet is added, the drawings table holds the image drawing and one
                // sheet row that points back at it.
                DataRow sheet = Drawings(proj).Single(r => Convert.ToInt32(r["DRNGType"]) == (int)DrawingType.dtSheet);
                Assert.Equal(drawingId.ToString(), sheet["DRNGDrawingGID"].ToString());
                Assert.Equal((int)DrawingOperationMode.Measuring, Convert.ToInt32(sheet["DRNGOperationMode"]));
                // Adding the sheet also opens it in the drawing view.
                Assert.Equal(sheet["DRNGGID"].ToString(), proj.UIController.CurDocCtrl.SheetGID);

                vdDocument doc = proj.ProjectDrawingsManagement.SheetFromDB(null, sheet["DRNGGID"].ToString());
                vdImage img = Assert.IsType<vdImage>(doc.MainDrawing().Block.Entities[0]);
                // 40 x 30 is the bitmap that Png writes.
                Assert.Equal(new Size(40, 30), img.ImageDefinition.Image.Image.Size);
                Assert.False(doc.DrngOfSheetIsVector());
            });
        }

        // Drawings added from the measurement sheets tree get their sheets; a single one opens in the drawing view
        // (DocCtrl), which asks the new drawing's properties, and shows in the measurements panel
        [Fact]
        public void ADrawingAddedFromTheSheetsTreeOpensAsASheetInTheDrawingView()
        {
            Run((main, proj) =>
            {
                string png = Png();
                var seen = InTree(proj, DrawingsTreeMode.dtmMsrmntSheets, (f, tl) =>
                {
                    Item(f, "bbiAddFolder").PerformClick();
                    Item(f, "bbiAddDrawing").PerformClick();
                    Assert.Equal(DialogResult.OK, f.DialogResult); // closed by the single sheet added
                }, Adding(png));
                Assert.Contains(seen, x => x.StartsWith("DrawingPropertiesFrm"));
                Assert.Contains(seen, x => x.Contains(ResourceMngr.GetStrRsrc("NewImageDocMsg")));
                DataRow sheet = Drawings(proj).Single(r => Convert.ToInt32(r["DRNGType"]) == (int)DrawingType.dtSheet);
                Assert.Equal((int)DrawingOperationMode.Measuring, Convert.ToInt32(sheet["DRNGOperationMode"]));

                DocCtrl view = proj.UIController.CurDocCtrl;
                Assert.Equal(sheet["DRNGGID"].ToString(), view.SheetGID);
                Assert.Equal(Path.GetFileNameWithoutExtension(png), view.Text);
                Assert.IsType<vdImage>(view.vdDoc.MainDrawing().Block.Entities[0]);
                Assert.True(DrawingProperties.AreSet(proj, sheet["DRNGDrawingGID"].ToString()));
                // and the measurements panel lists it, as the project's reload tells it
                TreeList panel = All((Control)main).OfType<Msrmnts2dTreeCtrl>().Single().Controls.Find("tlMain", true).OfType<TreeList>().Single();
                Assert.NotNull(panel.FindNodeByKeyID(new Guid(sheet["DRNGGID"].ToString())));
            });
        }

        // Deleting from the drawings tree: a folder that holds a drawing is refused; a drawing goes with its sheets, once confirmed
        [Fact]
        public void ADrawingIsDeletedWithItsSheetsAndOnlyAnEmptyFolderIsDeleted()
        {
            Run((main, proj) =>
            {
                AddDrawing(main, Png());
                DataRow drawing = Drawings(proj).Single();
                // The new folder is the project's only one, so the first row is taken.
                Guid drawingId = new Guid(drawing["DRNGGID"].ToString()), folderId = new Guid(proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t",
                    string.Format("SELECT FldrId FROM alcPMDrawingFolders WHERE FldrProjId = '{0}'", proj.ProjGID)).Rows[0][0].ToString());
                AddSheet(proj, drawingId);
                // The drawing and its sheet.
                Assert.Equal(2, Drawings(proj).Length);

                string refused = null;
                var seen = InTree(proj, DrawingsTreeMode.dtmDrawings, (f, tl) =>
                {
                    tl.FocusedNode = tl.FindNodeByKeyID(folderId);
                    // PerformClick runs the delete synchronously, so the refusal reaches the test
                    // as an exception instead of a message box.
                    refused = Assert.Throws<ApplicationException>(() => Item(f, "bbiDeleteX").PerformClick()).Message;
                    tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                    Item(f, "bbiDeleteX").PerformClick();
                    Assert.Null(tl.FindNodeByKeyID(drawingId));
                    tl.FocusedNode = tl.FindNodeByKeyID(folderId);
                    Item(f, "bbiDeleteX").PerformClick();
                    Assert.Null(tl.FindNodeByKeyID(folderId));
                }, f => DialogResult.Yes);
                Assert.Equal(ResourceMngr.GetStrRsrc("FolderCannotBeDeleted"), refused);
                // Exactly one confirmation is asked, for the drawing; the refusal and the deletion
                // of the emptied folder ask none.
                Assert.Single(seen, x => x.StartsWith(ResourceMngr.GetStrRsrc("ConfirmDelete")));
                Assert.Empty(Drawings(proj));
                // No drawing or folder entries of the project remain in the tree table.
                Assert.Equal(0, Convert.ToInt32(proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t",
                    string.Format("SELECT COUNT(*) FROM alcPMTrees WHERE ObjTreeRootGID = '{0}' AND ObjType LIKE 'DT%'", proj.ProjGID)).Rows[0][0]));
            });
        }

        // Drawing properties from the drawings tree: the scale from two points picked on the drawing (DrawingOpFrm) and the
        // real length between them, kept with the drawing
        [Fact]
        public void TheScaleIsTakenFromTwoPickedPointsAndTheirRealLength()
        {
            Run((main, proj) =>
            {
                AddDrawing(main, Png());
                Guid drawingId = new Guid(Drawings(proj).Single()["DRNGGID"].ToString());
                SetScaleOnDrawing(proj, drawingId, "12");

                DrawingProperties props = DrawingProperties.Load(proj, drawingId.ToString());
                double picked = props.ScaleSpecItem(ScaleSpecItems.XDimEndXCoord);
                Assert.Equal(12, props.ScaleSpecItem(ScaleSpecItems.XDimLen));
                Assert.True(picked > 0);
                // The scale is the real length over the picked span, rounded to 4 places.
                Assert.Equal(Math.Round(12 / picked, 4), props.ScaleX(proj.ProjectDrawingsManagement.DocFromDB(drawingId)));
            });
        }

        // Set scale on the drawing of a drawing in Engineering units (ft): ScaleFrm asks feet and inches, 20' 6" are 20.5 ft
        [Fact]
        public void AnEngineeringDrawingsScaleIsGivenInFeetAndInches()
        {
            Run((main, proj) =>
            {
                AddDrawing(main, Png());
                Guid drawingId = new Guid(Drawings(proj).Single()["DRNGGID"].ToString());
                SetScaleOnDrawing(proj, drawingId, "20 6", p => { p.UnitsType = 3; p.Unit = "ft"; });
                // 20 ft and 6 in are 20 + 6/12 = 20.5 ft.
                Assert.Equal(20.5, DrawingProperties.Load(proj, drawingId.ToString()).ScaleSpecItem(ScaleSpecItems.XDimLen));
            });
        }

        // Set scale on the drawing while its sheet is open with a length drawn on it: the measurement is recalculated to the
        // new scale and its figure stays on the picture, rescaled with it, also when the sheet is opened again
        [Fact]
        public void ANewScaleRecalculatesTheSheetsMeasurementsAndKeepsItsFiguresOnThePicture()
        {
            MeasurementTests.Sheet((main, proj, sheetId, doc) =>
            {
                DocCtrl docCtrl = MeasurementTests.OpenSheet(main, sheetId);
                Msrmnt2d length = MeasurementEditTests.Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "100,0", "", "");
                Guid drawingId = new Guid(docCtrl.vdDoc.DrawingGID());
                Func<Msrmnt2d> saved = () => (Msrmnt2d)MsrmntBase.LoadMeasurement(proj.OperationId, proj, length.MSRMNTGID, MsrmntClassType.mctMsrmnt2d);
                Assert.Equal(100, saved().MSRMNTValue);

                SetScaleOnDrawing(proj, drawingId, "12");
                double scale = DrawingProperties.Load(proj, drawingId.ToString()).ScaleX(proj.ProjectDrawingsManagement.DocFromDB(drawingId));
                // A scale of 1 would leave the value at 100, and the recalculation would go
                // unchecked.
                Assert.NotEqual(1, scale);
                Assert.Equal(100 * scale, saved().MSRMNTValue, 2);
                Assert.Equal(100 * scale, (double)proj.Measurements.Select("MSRMNTGID = '" + length.MSRMNTGID + "'")[0]["MSRMNTValue"], 2); // as the measurements list shows it
                vdDocument kept = proj.ProjectDrawingsManagement.DocFromDB(sheetId);
                Assert.Equal(scale, kept.MainDrawing().Xscale);
                // the figure on the open sheet and on the one kept stays over the same 100 pixels of the picture
                foreach (vdDocument d in new[] { docCtrl.vdDoc, kept })
                    Assert.Equal(100, d.Model.Entities.OfType<vdPolyline>().Single(p => p.Layer.IsMeasurementLayer()).Length() / d.MainDrawing().Xscale, 6);
            });
        }

        // Add drawings with the Scale popup's 1:100: on the sheet of a picture at 100 dpi, 500 pixels (5 in on paper) are 12.7 m
        [Fact]
        public void AGlobalScaleMeasuresAPictureAtItsResolution()
        {
            Run((main, proj) =>
            {
                AddSheet(proj, AddScaled(main, proj, Jpg100Dpi(1000, 700), "1:100"));
                // 500 px at 100 dpi is 5 in, or 0.127 m on paper; at 1:100 that is 12.7 m, so
                // Xscale is 0.0254 per pixel.
                Assert.Equal(12.7, 500 * proj.UIController.CurDocCtrl.vdDoc.MainDrawing().Xscale, 6);
            });
        }

        // Compare on the sheet of a drawing at 1:100, the picture to compare calibrated by Calibrate > Set scale > Set scale on
        // the drawing: the overlay follows the length typed (10 for the picked line), not the sheet's 1:100
        [Fact]
        public void ACalibrationOnTheDrawingToCompareOverridesTheSheetsScale()
        {
            Run((main, proj) =>
            {
                AddSheet(proj, AddScaled(main, proj, Png100Dpi(1000, 700), "1:100"));
                DocCtrl docCtrl = proj.UIController.CurDocCtrl;
                string cmp = Png100Dpi(1000, 700);
                SelectDrawingToCompareFrm select = null;
                Exception failed = null;
                TestEnv.WithDialogs(() => docCtrl.bbiCompare.PerformClick(), f =>
                {
                    if (!(f is SelectDrawingToCompareFrm))
                        return Adding(cmp, x => x is ScaleFrm ? TypingLength(x, "10") : DialogResult.OK)(f);
                    select = (SelectDrawingToCompareFrm)f;
                    f.BeginInvoke(() =>
                    {
                        ((Button)f.Controls.Find("sbSelectFromFolder", true)[0]).PerformClick();
                        failed = ScaleOnDrawingAndOk(f);
                    });
                    return DialogResult.None;
                });
                Assert.Null(failed);
                Assert.True(docCtrl.bbiCompare.Down);
                DrawingsComparisonParams prms = select.DrawingComparisonParameters;
                // The 1000 px picture takes 10 units per picked span, so its width is 1000 · 10 /
                // span and not the width the sheet's 1:100 would give.
                Assert.Equal(1000 * 10 / prms.StartPt.Distance2D(prms.EndPt), docCtrl.vdDoc.MainDrawing().BoundingBox.Width, 1);
            });
        }

        // Drawing properties' Rotation angle 90 on an image drawing added at 1:100: the 800 x 500 picture turned is 800 units
        // high (a unit a pixel, as before) and keeps its scale (a 100 dpi PNG's resolution is read back as 99.9998 dpi)
        [Fact]
        public void AnImageDrawingTurnedKeepsItsSizeAndScale()
        {
            Run((main, proj) =>
            {
                Guid drawingId = AddScaled(main, proj, Png100Dpi(800, 500), "1:100");
                InTree(proj, DrawingsTreeMode.dtmDrawings, (f, tl) =>
                {
                    tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                    Item(f, "bbiEdit__DrawingProperties").PerformClick();
                }, f =>
                {
                    if (f is DrawingPropertiesFrm)
                        ((DrawingProperties)All(f).OfType<DevExpress.XtraVerticalGrid.PropertyGridControl>().Single().SelectedObject).RotationAngle = 90;
                    return DialogResult.OK;
                });
                vdDocument doc = proj.ProjectDrawingsManagement.DocFromDB(drawingId);
                // Turned by 90°, the image's height is the picture's former width.
                Assert.Equal(800, ((vdImage)doc.Model.Entities[0]).Height, 6);
                // 1 px at 100 dpi is 0.01 in, or 0.000254 m; at 1:100 that is 0.0254.
                Assert.Equal(0.0254, DrawingProperties.Load(proj, drawingId.ToString()).ScaleX(doc), 6);
            });
        }

        // A one-page PDF becomes an image drawing of its page (pdftoppm).
        [Fact]
        public void PdfPageIsAddedAsAnImageDrawing()
        {
            Run((main, proj) =>
            {
                string pdf = TempFile(".pdf");
                File.WriteAllBytes(pdf, OnePagePdf());
                AddDrawing(main, pdf);
                DataRow drawing = Drawings(proj).Single();
                Assert.Equal((int)DrawingType.dtPdfImage, Convert.ToInt32(drawing["DRNGType"]));
                vdDocument doc = proj.ProjectDrawingsManagement.DocFromDB(new Guid(drawing["DRNGGID"].ToString()));
                vdImage img = Assert.IsType<vdImage>(doc.Model.Entities[0]);
                Assert.True(img.ImageDefinition.Image.Image.Width > 100);
            });
        }

        // DWG, DGN and DWF files need the licence's dwg feature, which it refuses; DXF files are not read (the VectorDraw stand-in's message)
        [Fact]
        public void CadFilesAreRefusedWithAMessage()
        {
            Run((main, proj) =>
            {
                string dwg = TempFile(".dwg"), dxf = TempFile(".dxf");
                File.WriteAllText(dwg, "AC1015");
                File.WriteAllText(dxf, "0\nEOF\n");
                string message = null;
                AddDrawing(main, dwg, f =>
                {
                    if (f is AddDrawingExFrm)
                        When(() => message != null, () => f.DialogResult = DialogResult.Cancel);
                    else
                        message = MessageOf(f);
                    // AddDrawingExFrm stays open (None) until the refusal has been read; the
                    // message box is answered OK.
                    return f is AddDrawingExFrm ? DialogResult.None : DialogResult.OK;
                });
                Assert.Equal(ResourceMngr.GetStrRsrc("DocNotAvailableInVersion"), message);

                AddDrawing(main, dxf, f =>
                {
                    var drawings = ((AddDrawingExFrm)f).m_Drawings;
                    // OK leaves the drawing that does not open in the list, with the reason
                    When(() => drawings.Count > 0 && drawings[0].Message != "", () => { message = drawings[0].Message; f.DialogResult = DialogResult.Cancel; });
                    return DialogResult.None;
                });
                Assert.StartsWith("Reading DXF files is not rebuilt", message);
                Assert.Empty(Drawings(proj));
            });
        }

        static void Run(Action<IMainFrm, ProjectDomain> test)
        {
            // as Program: what goes wrong in a form is shown to the user
            ThreadExceptionEventHandler handler = (s, e) => ilLIB.HandleExceptions(e.Exception, true, false);
            // The handler is removed in finally so that it does not reach other tests.
            Application.ThreadException += handler;
            ProjectDomain proj;
            Form main = WBSTests.StartWithProject(out proj);
            try
            {
                test((IMainFrm)main, proj);
            }
            finally
            {
                Application.ThreadException -= handler;
                // Closing may ask questions; OK answers all of them, and the services are ended
                // only after the main form is gone.
                TestEnv.WithDialogs(() => main.Close(), f => DialogResult.OK); // as the user closes it: the project and its sheets close
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // The drawings manager of the main form: a new folder and the file added into it; other forms go to answer
        static List<string> AddDrawing(IMainFrm main, string file, Func<Form, DialogResult> answer = null)
        {
            return TestEnv.WithDialogs(() => main.BarManager.Items["bbiFolderDrawing__DrawingsManagement"].PerformClick(), f =>
            {
                if (!(f is DrawingsTreeFrm))
                    return Adding(file, answer)(f);
                // Posted so that it runs once the tree is shown. The folder is added first, so the
                // drawing goes into it.
                f.BeginInvoke(() =>
                {
                    Item(f, "bbiAddFolder").PerformClick();
                    Item(f, "bbiAddDrawing").PerformClick();
                    ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick();
                });
                return DialogResult.None;
            });
        }

        // AddDrawingExFrm takes the file from the file dialog and stores it (OK); other forms go to answer
        internal static Func<Form, DialogResult> Adding(string file, Func<Form, DialogResult> answer = null)
        {
            return f =>
            {
                if (f is AddDrawingExFrm)
                {
                    // OK is pressed only when the file dialog has filled the list, which is then
                    // stored.
                    When(() => ((AddDrawingExFrm)f).m_Drawings.Count > 0, () => ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick());
                    return answer != null ? answer(f) : DialogResult.None;
                }
                // A file dialog, either a CommonDialog or a form of the type named DialogForm.
                if (f is CommonDialog || f.GetType().Name == "DialogForm")
                {
                    // The file-name box is the plain ComboBox that can be typed into; the exact
                    // type check passes over controls derived from ComboBox.
                    All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    ((Button)All(f).First(c => c.Text == "Open")).PerformClick();
                    return DialogResult.None;
                }
                return answer != null ? answer(f) : DialogResult.OK;
            };
        }

        // The drawings tree of the project in the given mode: act runs on it once shown, then it closes
        static List<string> InTree(ProjectDomain proj, DrawingsTreeMode mode, Action<Form, TreeList> act, Func<Form, DialogResult> answer = null)
        {
            Exception failed = null;
            // What act throws inside the posted call would go to Application.ThreadException, so
            // it is kept and thrown again here.
            var seen = TestEnv.WithDialogs(() => new EditDrawingsTreeAction(proj.OperationId, proj, mode).PerformAction(null), f =>
            {
                if (!(f is DrawingsTreeFrm))
                    return answer != null ? answer(f) : DialogResult.OK;
                f.BeginInvoke(() =>
                {
                    try { act(f, All(f).OfType<TreeList>().First()); }
                    catch (Exception ex) { failed = ex; }
                    // The tree is always cancelled, even after a failure, so that the modal call
                    // returns.
                    f.DialogResult = DialogResult.Cancel;
                });
                return DialogResult.None;
            });
            if (failed != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
            return seen;
        }

        // Drawing properties of the drawing from the drawings tree (set by props first), "Set scale on the drawing": two points
        // picked 200 pixels apart on the drawing shown (DrawingOpFrm), the real length between them given in ScaleFrm, OK
        static void SetScaleOnDrawing(ProjectDomain proj, Guid drawingId, string length, Action<DrawingProperties> props = null)
        {
            Exception failed = null;
            InTree(proj, DrawingsTreeMode.dtmDrawings, (f, tl) =>
            {
                tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                Item(f, "bbiEdit__DrawingProperties").PerformClick();
            }, f =>
            {
                if (!(f is DrawingPropertiesFrm))
                    return TypingLength(f, length);
                // Properties are set before the scale is picked, so the units they give decide
                // what ScaleFrm asks.
                props?.Invoke((DrawingProperties)All(f).OfType<DevExpress.XtraVerticalGrid.PropertyGridControl>().Single().SelectedObject);
                f.BeginInvoke((Action)(() => failed = ScaleOnDrawingAndOk(f)));
                return DialogResult.None;
            });
            // A failure while picking is reported here, after the tree has closed.
            Assert.Null(failed);
        }

        // "Set scale on the drawing" of the form f (its bar item tagged -1), two points picked 200 pixels apart on the drawing
        // shown (DrawingOpFrm), then f's OK; what failed (f cancelled), if anything
        static Exception ScaleOnDrawingAndOk(Form f)
        {
            try
            {
                // the user picks two points 200 pixels apart on the drawing shown, one after the other
                When(() => Application.OpenForms.OfType<DrawingOpFrm>().Any(x => x.Visible), () =>
                {
                    var vd = (VectorDraw.Professional.Control.VDrawBaseControl)All(Application.OpenForms.OfType<DrawingOpFrm>().First(x => x.Visible)).First(c => c is VectorDraw.Professional.Control.VDrawBaseControl);
                    // OnMouseDown is protected; it is called through reflection to send the clicks
                    // to the VectorDraw control.
                    var mouseDown = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // each point clicked once the action that asks for it waits
                    Func<object, bool> asks = done => vd.ActiveDocument.ActiveLayOut.ActiveAction.GetType() != typeof(VectorDraw.Actions.BaseAction) && vd.ActiveDocument.ActiveLayOut.ActiveAction != done;
                    When(() => asks(null), () =>
                    {
                        object first = vd.ActiveDocument.ActiveLayOut.ActiveAction;
                        // (50,100) and (250,100) are 200 px apart in the control.
                        mouseDown.Invoke(vd, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 50, 100, 0) });
                        When(() => asks(first), () => mouseDown.Invoke(vd, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 250, 100, 0) }));
                    });
                });
                // i.Tag holds a boxed -1; int.Equals(object) is true only for a boxed int of -1.
                Items(f).Single(i => (-1).Equals(i.Tag)).PerformClick(); // SetScaleOnDrawing
                ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick();
                return null;
            }
            catch (Exception ex) { f.DialogResult = DialogResult.Cancel; return ex; }
        }

        // ScaleFrm: the real length between the points, its numbers typed into the boxes of the page shown, left to right, OK
        static DialogResult TypingLength(Form f, string length)
        {
            // Numbers are separated by single spaces: "20 6" gives 20 for the left box and 6 for
            // the next.
            string[] numbers = length.Split(' ');
            // Only the visible editors of the page shown, ordered left to right.
            var boxes = All(f).OfType<DevExpress.XtraEditors.BaseEdit>().Where(c => c.Visible).OrderBy(c => c.Left).ToList();
            for (int i = 0; i < numbers.Length; i++)
                boxes[i].Text = numbers[i];
            ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick();
            // None leaves ScaleFrm to be closed by its own OK.
            return DialogResult.None;
        }

        // the text of a message box (Mono's draws it, kept in a field)
        internal static string MessageOf(Form f)
        {
            // Null when the form has no such field.
            return (string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f);
        }

        // the measurement sheets tree makes a sheet of the drawing
        static void AddSheet(ProjectDomain proj, Guid drawingId)
        {
            InTree(proj, DrawingsTreeMode.dtmMsrmntSheets, (f, tl) =>
            {
                tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                Item(f, "bbiAddSheet").PerformClick();
            });
        }

        internal static string Png()
        {
            string png = TempFile(".png");
            using (var bmp = new Bitmap(40, 30))
            {
                using (var g = Graphics.FromImage(bmp)) g.FillRectangle(Brushes.Red, 5, 5, 10, 10);
                bmp.Save(png);
            }
            return png;
        }

        // the picture added through the drawings manager with the scale picked in Add drawings' Scale column; its drawing's id
        static Guid AddScaled(IMainFrm main, ProjectDomain proj, string file, string scale)
        {
            AddDrawing(main, file, f =>
            {
                var drawings = (f as AddDrawingExFrm)?.m_Drawings;
                // Only AddDrawingExFrm gets None, which leaves Adding's watch to press OK; other
                // forms get OK.
                if (drawings != null)
                    drawings.ListChanged += (s, e) => drawings[0].Scale = scale;
                return drawings != null ? DialogResult.None : DialogResult.OK;
            });
            return new Guid(Drawings(proj).Single()["DRNGGID"].ToString());
        }

        // a JPEG of w x h pixels at 100 dpi (Mono's System.Drawing writes no resolution: it is put in the JFIF header)
        static string Jpg100Dpi(int w, int h)
        {
            string jpg = TempFile(".jpg");
            using (var bmp = new Bitmap(w, h))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] b = ms.ToArray();
                // Assumes the encoder begins with the JFIF APP0 segment. Byte 13 is the density
                // unit (1 = dots per inch), and bytes 15 and 17 are the low bytes of the
                // horizontal and vertical density.
                b[13] = 1; b[15] = b[17] = 100;
                File.WriteAllBytes(jpg, b);
            }
            return jpg;
        }

        // a PNG keeps its resolution in dots per metre (libgdiplus writes none)
        static string Png100Dpi(int w, int h)
        {
            string png = TempFile(".png");
            using (var img = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(w, h))
            {
                // PNG stores dots per metre. 100 dpi becomes 3937 /m, which reads back as 3937 ·
                // 0.0254 = 99.9998 dpi.
                img.Metadata.ResolutionUnits = SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch;
                img.Metadata.HorizontalResolution = img.Metadata.VerticalResolution = 100;
                SixLabors.ImageSharp.ImageExtensions.SaveAsPng(img, png);
            }
            return png;
        }

        static DataRow[] Drawings(ProjectDomain proj)
        {
            return proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t",
                string.Format("SELECT * FROM alcPMDrawings WHERE DRNGProjGID = '{0}'", proj.ProjGID)).Select();
        }

        internal static string TempFile(string ext)
        {
            // CreateDirectory does nothing if the folder exists. Eight hex digits of a new Guid
            // keep the names apart.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ObroRelTests")).FullName;
            return Path.Combine(dir, "plan" + Guid.NewGuid().ToString("N").Substring(0, 8) + ext);
        }

        // A PDF of one A6 page with a filled square
        static byte[] OnePagePdf()
        {
            // A blue 100 x 100 square at (50,50). The MediaBox of 298 x 420 points is A6.
            string content = "0 0 1 rg 50 50 100 100 re f";
            string[] objs =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 298 420] /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++)
            {
                // Xref offsets are byte offsets. The text is all ASCII, so the builder's length is
                // the byte count, and the same holds for the stream's /Length.
                offsets.Add(pdf.Length);
                // Objects are numbered from 1, matching the 2 0 R, 3 0 R and 4 0 R references and
                // /Root 1 0 R.
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Each xref entry is exactly 20 bytes: 10 digits, a space, 5 digits, a space, the
            // type, a space and a newline. Entry 0 is the free head, so /Size is 5.
            pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        // runs act once ready() holds, polled on the UI thread
        static void When(Func<bool> ready, Action act)
        {
            // A Windows Forms timer ticks on the UI thread, also inside modal loops.
            var t = new System.Windows.Forms.Timer { Interval = 150 };
            // It is stopped and disposed before act, so act runs only once even if act itself
            // pumps messages.
            t.Tick += (s, e) => { if (ready()) { t.Stop(); t.Dispose(); act(); } };
            t.Start();
        }

        // a bar item of a form's bar manager
        internal static BarItem Item(Form f, string name)
        {
            // The first BarManager field found is used; null if the form has none.
            foreach (var fi in f.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                if (fi.FieldType == typeof(BarManager))
                    return ((BarManager)fi.GetValue(f)).Items[name];
            return null;
        }

        /// <summary>
        /// Every item of every BarManager field of the form.
        /// </summary>
        static IEnumerable<BarItem> Items(Form f)
        {
            foreach (var fi in f.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                if (fi.FieldType == typeof(BarManager))
                    foreach (BarItem i in ((BarManager)fi.GetValue(f)).Items)
                        yield return i;
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        internal static IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (var y in All(x)) yield return y;
            }
        }
    }
}
