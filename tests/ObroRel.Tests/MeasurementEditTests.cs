using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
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
        static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in AllControls(x))
                    yield return y;
            }
        }

        static T Field<T>(object o, Type type, string name)
        {
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        // opens the sheet from the panel (its drawing properties are asked for the first time) and returns its view
        static DocCtrl OpenSheet(Form main, Guid sheetId)
        {
            var panel = AllControls(main).OfType<Msrmnts2dTreeCtrl>().Single();
            TreeList tree = AllControls(panel).OfType<TreeList>().First();
            tree.FocusedNode = tree.FindNodeByKeyID(sheetId);
            TestEnv.WithDialogs(() => Field<BarManager>(panel, typeof(MainCtrl), "bmMain").Items["bbiOpenDocument__Sheet"].PerformClick(), f => DialogResult.OK);
            return AllControls(main).OfType<DocCtrl>().Single();
        }

        // runs click while the user types the points asked for ("" is Enter); every dialog goes to answer
        static List<string> Typing(vdDocument sheet, Action click, Func<Form, DialogResult> answer, params string[] points)
        {
            var queue = new Queue<string>(points);
            var user = new Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                if (queue.Count > 0 && sheet.ActiveLayOut.ActiveAction.GetType() != typeof(VectorDraw.Actions.BaseAction))
                    sheet.SendCommandActionString(queue.Dequeue());
            };
            user.Start();
            try { return TestEnv.WithDialogs(click, answer); }
            finally { user.Stop(); }
        }

        // the measurement form continued with OK (its description first, when given); other dialogs OK
        static Func<Form, DialogResult> MsrmntFrmOK(string descr = null)
        {
            return f =>
            {
                if (f.Name != "Msrmnt2dFrm")
                    return DialogResult.OK;
                if (descr != null)
                    f.Controls.Find("teDescr", true)[0].Text = descr;
                ((Button)f.Controls.Find("sbOK", true)[0]).PerformClick();
                return DialogResult.None;
            };
        }

        static List<Msrmnt2d> SheetMeasurements(ProjectDomain proj, Guid sheetId)
        {
            return proj.Msrmnts2dTree.GetSheetMsrmntsTreeNodes(sheetId)
                .Select(n => MsrmntBase.LoadMeasurement(proj.OperationId, proj, n.Id, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d).ToList();
        }

        // a measurement drawn with the sheet's item (count, length, area) at the points, the measurement form continued
        static Msrmnt2d Draw(ProjectDomain proj, DocCtrl docCtrl, BarItem item, params string[] points)
        {
            Guid sheetId = new Guid(docCtrl.SheetGID);
            var before = SheetMeasurements(proj, sheetId).Select(m => m.MSRMNTGID).ToList();
            Typing(docCtrl.vdDoc, () => item.PerformClick(), MsrmntFrmOK(), points);
            return SheetMeasurements(proj, sheetId).Single(m => !before.Contains(m.MSRMNTGID));
        }

        // the user's pointer comes to rest on the sheet at x,y, then the right click opens the sheet's popup there
        static void RightClickAt(DocCtrl docCtrl, double x, double y)
        {
            Control ctrl = docCtrl.vdFrmdCtrl.BaseControl;
            gPoint p = docCtrl.vdDoc.World2PixelMatrix.Transform(new gPoint(x, y, 0));
            foreach (string ev in new[] { "OnMouseMove", "OnMouseUp" })
                typeof(Control).GetMethod(ev, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl,
                    new object[] { new MouseEventArgs(ev == "OnMouseUp" ? MouseButtons.Right : MouseButtons.None, 1, (int)p.x, (int)p.y, 0) });
            Assert.True(docCtrl.ppRightClick.Visible);
            docCtrl.ppRightClick.HidePopup();
        }

        // Count, length and area drawn on the sheet keep the units of their kind (Items, m, m2), not the drawing's "m"
        [Fact]
        public void MeasurementsDrawnHaveTheUnitOfTheirKind()
        {
            ProjectDomain proj;
            Guid sheetId;
            vdDocument doc;
            Form main = MeasurementTests.StartWithSheet(out proj, out sheetId, out doc);
            try
            {
                DocCtrl docCtrl = OpenSheet(main, sheetId);
                Msrmnt2d count = Draw(proj, docCtrl, docCtrl.bbiCount, "1,1", "2,2", "", "");
                Msrmnt2d length = Draw(proj, docCtrl, docCtrl.bbiLinear, "0,0", "3,0", "", "");
                Msrmnt2d area = Draw(proj, docCtrl, docCtrl.bbiArea, "0,0", "3,0", "3,4", "", "");

                Assert.Equal(new[] { "2 Items", "3 m", "6 m2" }, new[] { count, length, area }.Select(m => m.MSRMNTValue + " " + m.MSRMNTUnit));
            }
            finally
            {
                MeasurementTests.Close(main);
            }
        }
    }
}
