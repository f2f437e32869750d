/*
 * Dialogs that host a MeasurementAnalysisCtrl. One loads a single measurement, optionally within a
 * work item. The other lists the measurements of a sheet and reloads the control with each one the
 * user picks.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using RsrcMngr;
using ObroRel.Msrmnts2d;

namespace ObroRel
{
    // The analysis of a measurement, or of its part in a work item
    public class MeasurementAnalysisFrm : ilFormDialog
    {
        public MeasurementAnalysisFrm(ProjectDomain proj, Guid wpGID, Guid msrmntGID) : base(proj.OperationId)
        {
            Name = "MeasurementAnalysisFrm";
            Text = ResourceMngr.GetStrRsrc("MeasurementAnalysis");
            FormBorderStyle = FormBorderStyle.Sizable;
            ClientSize = new Size(900, 600);
            MeasurementAnalysisCtrl ctrl = new MeasurementAnalysisCtrl { Name = "MeasurementAnalysisCtrl", Dock = DockStyle.Fill };
            Controls.Add(ctrl);
            ctrl.BringToFront();
            ctrl.LoadData(proj, wpGID, msrmntGID);
            AdjustStandardButtonsPositions(true, false);
        }
    }

    // The analysis of each measurement of a sheet: the measurements on the left, the analysis of the chosen one on the right
    public class MeasurementsAnalysisFrm : ilFormDialog
    {
        public MeasurementsAnalysisFrm(ProjectDomain proj, vdDocument doc) : base(proj.OperationId)
        {
            Name = "MeasurementsAnalysisFrm";
            Text = ResourceMngr.GetStrRsrc("MeasurementsAnalysis");
            FormBorderStyle = FormBorderStyle.Sizable;
            ClientSize = new Size(1100, 640);

            MeasurementAnalysisCtrl ctrl = new MeasurementAnalysisCtrl { Name = "MeasurementAnalysisCtrl", Dock = DockStyle.Fill };
            ListBox lbMeasurements = new ListBox { Name = "lbMeasurements", Dock = DockStyle.Left, Width = 240, DisplayMember = "Value", ValueMember = "Key" };
            foreach (vdLayer layer in doc.Layers)
                if (layer.IsMeasurementLayer())
                {
                    DataRow[] rows = proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", layer.MeasurementGID()));
                    // Only layers whose MSRMNTGID matches exactly one measurement row are listed;
                    // the item text is that row's MSRMNTDescr.
                    if (rows.Length == 1)
                        lbMeasurements.Items.Add(new System.Collections.Generic.KeyValuePair<Guid, string>(new Guid(layer.MeasurementGID()), rows[0]["MSRMNTDescr"].ToString()));
                }
            lbMeasurements.SelectedIndexChanged += (s, e) =>
                ctrl.LoadData(proj, Guid.Empty, ((System.Collections.Generic.KeyValuePair<Guid, string>)lbMeasurements.SelectedItem).Key);

            Controls.Add(ctrl);
            Controls.Add(lbMeasurements);
            // Docking is laid out from the back of the z-order. Bringing the fill control to the
            // front lets the list take its 240 pixels on the left first, and the control then
            // fills the rest.
            ctrl.BringToFront();
            // Setting the index after the handler is attached loads the first listed measurement;
            // with an empty list the control is left unloaded.
            if (lbMeasurements.Items.Count > 0)
                lbMeasurements.SelectedIndex = 0;
            AdjustStandardButtonsPositions(true, false);
        }
    }
}
