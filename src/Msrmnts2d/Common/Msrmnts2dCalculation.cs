/*
 * Recalculation steps for MsrmntsCalculation. For each sheet it recalculates every 2d measurement
 * on that sheet's owned layers and stores the document. For a run with no drawing id, it reloads
 * and saves each non-drawing measurement.
 */
using System;
using System.Data;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using HostServices;

namespace ObroRel.Msrmnts2d.Common
{
    // Recalculates the 2d measurements of a drawing's sheets (or of every sheet), and, for the whole project, saves the
    // non-drawing measurements again so that their work item values follow the current formulae and parameters
    public class Msrmnts2dCalculation : MsrmntsCalculation
    {
        public Msrmnts2dCalculation(Guid operationId, ProjectDomain proj, Guid drawingId) : base(operationId, proj, drawingId) { }

        protected override int CalcSheet(Guid sheetId, vdDocument aDoc)
        {
            // A missing document, or a sheet in rebar mode, counts as zero measurements and is not
            // written back.
            if (aDoc == null || aDoc.OperationMode() == DrawingOperationMode.Rebars)
                return 0;

            int count = 0;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                foreach (vdLayer layer in aDoc.Layers)
                {
                    if (layer.Deleted || !layer.IsMeasurementLayer() || !m_Proj.ProjectDrawingsManagement.BelongsToOwner(layer)) continue;

                    // Layers whose measurement is not a Msrmnt2d are skipped and not counted.
                    Msrmnt2d msrmnt = layer.GetMeasurement(m_OperationId, m_Proj) as Msrmnt2d;
                    if (msrmnt == null) continue;

                    Msrmnt2d.Calc2d(msrmnt, false, false, true, true);
                    count++;
                }

                // The document is written back even when no measurement was recalculated, and the
                // finally block restores the cursor if any step throws.
                m_Proj.ProjectDrawingsManagement.DocToDB(sheetId, aDoc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return count;
        }

        protected override int DoNonDrawingCalc()
        {
            // Only a run with no drawing id, that is over the whole project, touches non-drawing
            // measurements.
            if (m_DrawingId != Guid.Empty)
                return 0;

            int count = 0;
            foreach (DataRow dr in m_Proj.Measurements.Select("MSRMNTType = 0"))
            {
                Msrmnt2d msrmnt = MsrmntBase.LoadMeasurement(m_OperationId, m_Proj, new Guid(dr["MSRMNTGID"].ToString()), MsrmntClassType.mctMsrmnt2d, null) as Msrmnt2d;
                if (msrmnt == null) continue;

                msrmnt.Save(new MsrmntSaveParams());
                count++;
            }
            // Only this step adds to m_CalcNo here; CalcSheet returns its count without adding it.
            m_CalcNo += count;
            return count;
        }
    }
}
