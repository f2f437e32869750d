using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using HostServices;
using HostServices.Notifications;
using ILVSLib.Datastores;
using ObroRel.Actions.Project;
using ObroRel.Drawing;
using ObroRel.Main;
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
        // then the measurement sheets tree makes a sheet of it, which reads back from the datastore with the image.
        [Fact]
        public void ImageDrawingGetsASheetThatReadsBackWithTheImage()
        {
            Run((main, proj) =>
            {
                string png = TempFile(".png");
                using (var bmp = new Bitmap(40, 30))
                {
                    using (var g = Graphics.FromImage(bmp)) g.FillRectangle(Brushes.Red, 5, 5, 10, 10);
                    bmp.Save(png);
                }
                AddDrawing(main, png);
                DataRow drawing = Drawings(proj).Single();
                Assert.Equal(Path.GetFileNameWithoutExtension(png), drawing["DRNGTitle"]);
                Assert.Equal((int)DrawingType.dtImage, Convert.ToInt32(drawing["DRNGType"]));

                Guid drawingId = new Guid(drawing["DRNGGID"].ToString());
                InTree(proj, DrawingsTreeMode.dtmMsrmntSheets, (f, tl) =>
                {
                    tl.FocusedNode = tl.FindNodeByKeyID(drawingId);
                    Item(f, "bbiAddSheet").PerformClick();
                });
                DataRow sheet = Drawings(proj).Single(r => Convert.ToInt32(r["DRNGType"]) == (int)DrawingType.dtSheet);
                Assert.Equal(drawingId.ToString(), sheet["DRNGDrawingGID"].ToString());
                Assert.Equal((int)DrawingOperationMode.Measuring, Convert.ToInt32(sheet["DRNGOperationMode"]));

                vdDocument doc = proj.ProjectDrawingsManagement.SheetFromDB(null, sheet["DRNGGID"].ToString());
                vdImage img = Assert.IsType<vdImage>(doc.MainDrawing().Block.Entities[0]);
                Assert.Equal(new Size(40, 30), img.ImageDefinition.Image.Image.Size);
                Assert.False(doc.DrngOfSheetIsVector());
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

        static void Run(Action<IMainFrm, ProjectDomain> test)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            try
            {
                TestEnv.WithDialogs(() => ((IMainFrm)main).BarManager.Items["bbiNewProject"].PerformClick(), f =>
                {
                    if (f.Name != "ProjInfoFrm")
                        return DialogResult.OK;
                    f.Controls.Find("teProjCode", true)[0].Text = "P1";
                    ((Button)f.Controls.Find("btnOk", true)[0]).PerformClick();
                    return DialogResult.None;
                });
                test((IMainFrm)main, MainFrmOperations.MainFrmOps.Proj);
            }
            finally
            {
                main.Dispose();
                exnServices.Terminate();
            }
        }

        // The drawings manager of the main form: a new folder and the file added into it; other forms go to answer
        static List<string> AddDrawing(IMainFrm main, string file, Func<Form, DialogResult> answer = null)
        {
            return TestEnv.WithDialogs(() => main.BarManager.Items["bbiFolderDrawing__DrawingsManagement"].PerformClick(), f =>
            {
                if (f is DrawingsTreeFrm)
                {
                    f.BeginInvoke((Action)(() =>
                    {
                        Item(f, "bbiAddFolder").PerformClick();
                        Item(f, "bbiAddDrawing").PerformClick();
                        ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick();
                    }));
                    return DialogResult.None;
                }
                if (f is AddDrawingExFrm)
                {
                    When(() => ((AddDrawingExFrm)f).m_Drawings.Count > 0, () => ((IButtonControl)All(f).First(c => c.Name == "btnOk")).PerformClick());
                    return answer != null ? answer(f) : DialogResult.None;
                }
                if (f is CommonDialog || f.GetType().Name == "DialogForm")
                {
                    All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    ((Button)All(f).First(c => c.Text == "Open")).PerformClick();
                    return DialogResult.None;
                }
                return answer != null ? answer(f) : DialogResult.OK;
            });
        }

        // The drawings tree of the project in the given mode: act runs on it once shown, then it closes
        static List<string> InTree(ProjectDomain proj, DrawingsTreeMode mode, Action<Form, TreeList> act, Func<Form, DialogResult> answer = null)
        {
            return TestEnv.WithDialogs(() => new EditDrawingsTreeAction(proj.OperationId, proj, mode).PerformAction(null), f =>
            {
                if (!(f is DrawingsTreeFrm))
                    return answer != null ? answer(f) : DialogResult.OK;
                f.BeginInvoke((Action)(() =>
                {
                    act(f, All(f).OfType<TreeList>().First());
                    f.DialogResult = DialogResult.Cancel;
                }));
                return DialogResult.None;
            });
        }

        static DataRow[] Drawings(ProjectDomain proj)
        {
            return proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t",
                string.Format("SELECT * FROM alcPMDrawings WHERE DRNGProjGID = '{0}'", proj.ProjGID)).Select();
        }

        static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "ObroRelTests", "plan" + Guid.NewGuid().ToString("N").Substring(0, 8) + ext);
        }

        // A PDF of one A6 page with a filled square
        static byte[] OnePagePdf()
        {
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
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        // runs act once ready() holds, polled on the UI thread
        static void When(Func<bool> ready, Action act)
        {
            var t = new Timer { Interval = 150 };
            t.Tick += (s, e) => { if (ready()) { t.Stop(); t.Dispose(); act(); } };
            t.Start();
        }

        // a bar item of a form's bar manager
        static BarItem Item(Form f, string name)
        {
            foreach (var fi in f.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                if (fi.FieldType == typeof(BarManager))
                    return ((BarManager)fi.GetValue(f)).Items[name];
            return null;
        }

        static IEnumerable<Control> All(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (var y in All(x)) yield return y;
            }
        }
    }
}
