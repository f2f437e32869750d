using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObroRel.Main;
using ObroRel.Project;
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
