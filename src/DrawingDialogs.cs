/*
 * Three dialogs built in code on ilFormDialog; each adds its controls and then lets the base place
 * its standard buttons. GridDimensionsFrm reads two grid steps, and callers take XDirLength and
 * YDirLength after it closes. MeasuredRegionFrm edits a description and a colour held in its
 * colour button, both set and read through its properties. MsrmntInfoFrm shows the lines it is
 * given, read-only and sizable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
    // The steps of a drawing grid in the X and Y directions
    public class GridDimensionsFrm : ilFormDialog
    {
        private NumericUpDown seXDirLength, seYDirLength;

        /// <summary>
        /// NumericUpDown keeps a decimal; it is converted to double here.
        /// </summary>
        public double XDirLength { get { return (double)seXDirLength.Value; } }
        public double YDirLength { get { return (double)seYDirLength.Value; } }

        public GridDimensionsFrm(Guid operationId) : base(operationId)
        {
            Name = "GridDimensionsFrm";
            Text = ResourceMngr.GetStrRsrc("Grid");
            ClientSize = new Size(300, 110);
            // The caption is both the label's resource key and the control's name suffix; tops of
            // 12 and 42 put the rows 30 pixels apart.
            seXDirLength = AddLength("XDirLength", 12);
            seYDirLength = AddLength("YDirLength", 42);
            AdjustStandardButtonsPositions(true, true);
        }

        private NumericUpDown AddLength(string caption, int top)
        {
            // Three decimals between 0.001 and 1,000,000, starting at 1, so a step of zero or less
            // cannot be entered.
            NumericUpDown se = new NumericUpDown { Name = "se" + caption, Location = new Point(150, top), Width = 130, DecimalPlaces = 3,
                Minimum = 0.001m, Maximum = 1000000m, Value = 1m };
            // The label sits 3 pixels lower than its input so the texts line up.
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc(caption), Location = new Point(12, top + 3), AutoSize = true });
            Controls.Add(se);
            return se;
        }
    }

    // The colour and the description of a measured region
    public class MeasuredRegionFrm : ilFormDialog
    {
        private TextBox teDescr;
        private Button sbColor;

        /// <summary>
        /// The colour lives in the button's BackColor, so setting it before showing the dialog also
        /// preselects it in the colour picker.
        /// </summary>
        public Color MeasuredRegionColor { get { return sbColor.BackColor; } set { sbColor.BackColor = value; } }
        public string MeasuredRegionDescr { get { return teDescr.Text; } set { teDescr.Text = value; } }

        public MeasuredRegionFrm(Guid operationId) : base(operationId)
        {
            Name = "MeasuredRegionFrm";
            Text = ResourceMngr.GetStrRsrc("MeasuredRegion");
            ClientSize = new Size(360, 110);
            teDescr = new TextBox { Name = "teDescr", Location = new Point(110, 12), Width = 230 };
            sbColor = new Button { Name = "sbColor", Location = new Point(110, 42), Width = 60, FlatStyle = FlatStyle.Flat };
            sbColor.Click += (s, e) =>
            {
                // The picker opens on the current colour, and Cancel leaves it unchanged.
                using (ColorDialog cd = new ColorDialog { Color = sbColor.BackColor })
                    if (cd.ShowDialog(this) == DialogResult.OK)
                        sbColor.BackColor = cd.Color;
            };
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc("Description"), Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc("Color"), Location = new Point(12, 45), AutoSize = true });
            Controls.Add(teDescr);
            Controls.Add(sbColor);
            AdjustStandardButtonsPositions(true, true);
        }
    }

    // What a figure measures, one line a quantity
    public class MsrmntInfoFrm : ilFormDialog
    {
        public MsrmntInfoFrm(Guid operationId, List<string> info) : base(operationId)
        {
            Name = "MsrmntInfoFrm";
            Text = ResourceMngr.GetStrRsrc("MeasurementInfo");
            ClientSize = new Size(360, 220);
            FormBorderStyle = FormBorderStyle.Sizable;
            // Each string of info becomes one line of the box.
            TextBox teInfo = new TextBox { Name = "teInfo", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical,
                Lines = info.ToArray() };
            Controls.Add(teInfo);
            // Brought to the front so that, among docked controls, it docks last and fills only
            // the space the others leave.
            teInfo.BringToFront();
            AdjustStandardButtonsPositions(true, false);
        }
    }
}
