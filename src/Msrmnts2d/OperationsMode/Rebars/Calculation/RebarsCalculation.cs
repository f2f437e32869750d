/*
 * Recalculates the rebar measurements on one drawing sheet and returns how many were processed. A
 * document not in Rebars mode is skipped with a result of zero. Otherwise, each non-deleted
 * measurement layer that the project counts as owned is recalculated, with notification and
 * document saving turned off and labelling skipped. The document is then written to the database
 * once.
 */
using System.Windows.Forms;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using System;
using ObroRel.Msrmnts2d.OperationsMode.Rebars;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars
{
    public class MsrmntsRebarCalculation : MsrmntsCalculation
    {
        public MsrmntsRebarCalculation(Guid operationId, ProjectDomain proj, Guid drawingId) : base(operationId, proj, drawingId) { }

        protected override int CalcSheet(Guid sheetId, vdDocument aDoc)
        {
            if (aDoc.OperationMode() != HostServices.DrawingOperationMode.Rebars)
                return 0;

            int count = 0;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                foreach (vdLayer layer in aDoc.Layers)
                {
                    if (layer.Deleted || !layer.IsMeasurementLayer() || !m_Proj.ProjectDrawingsManagement.BelongsToOwner(layer)) continue;

                    var calcMsrmnt = new RebarCalculation(layer.GetMeasurement(m_OperationId, m_Proj) as MsrmntRebars);
                    calcMsrmnt.Calculate(false, false, true);

                    count++;
                }

                // This runs only after every layer has finished, so a single failed layer keeps
                // the whole sheet from being stored.
                m_Proj.ProjectDrawingsManagement.DocToDB(sheetId, aDoc);
            }
            finally
            {
                // The finally block restores the cursor even when a calculation throws.
                Cursor.Current = Cursors.Default;
            }

            return count;
        }
    }
}
