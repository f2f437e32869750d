/*
 * Replaces a drawing's stored document with one loaded from a file, records that file's path and
 * saves the row. When the row already held a document, the drawing properties are read before and
 * after the drawing-properties edit action runs. If scale, rotation or origin changed,
 * measurements are recalculated and measurement-layer figures on each sheet of the drawing are
 * shifted by the change in origin. After the early-exit checks pass, a DrawingReloaded
 * notification is sent whether or not anything was adjusted.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ObroRel.Actions.Project;
using ObroRel.Msrmnts2d.Common;
using HostServices;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdXdatas;

namespace ObroRel.Drawing
{
    public class DrawingReplace
    {
        public DrawingReplace()
        {

        }

        public void Execute(ProjectDomain proj, Guid drngId, string xRefName, int pageNo)
        {
            // A missing file returns before anything is loaded, saved or notified.
            if (!File.Exists(xRefName)) return;

            DataTable dt = proj.ProjectDrawingsManagement.LoadDoc(drngId, true);
            // No stored row for drngId means there is nothing to replace, so it returns silently.
            if (dt.Rows.Count == 0) return;

            vdDocument oDoc = null;
            vdDocument oNewDoc = null;
            // Only a row that already holds a document gets the old document kept and the new one
            // loaded; otherwise oDoc stays null, only the path is updated and the adjustment step
            // below is skipped.
            if (dt.Rows[0]["DRNGDoc"] != DBNull.Value)
            {
                // The old document is deserialized before DocToDataRow overwrites the row, so
                // PropsDiffer can still compute the old scale from it.
                oDoc = proj.ProjectDrawingsManagement.m_Drawings.DocFromDataRow(dt.Rows[0], "");

                oNewDoc = exnExtensions.LoadDocument(null, xRefName, pageNo, 200);
                proj.ProjectDrawingsManagement.m_Drawings.DocToDataRow(oNewDoc, dt.Rows[0], "");
            }

            dt.Rows[0]["DRNGOriginalPath"] = xRefName;
            proj.ProjectDrawingsManagement.SaveDoc(dt);

            if (oDoc != null)
            {
                // This snapshot must be taken before the edit action runs, because the action can
                // rewrite the stored properties that are reloaded afterwards.
                DrawingProperties oOldProps = DrawingProperties.Load(proj, drngId.ToString());

                // SkipAdjustingFigures=1 is passed here, and figures are moved below by
                // AdjustMsrmnts only when the properties differ; a false result from the action
                // skips the adjustment.
                if (new ObroRel.Actions.Project.EditDrawingPropertiesAction(proj.OperationId, proj).PerformAction("DrawingGID=" + drngId.ToString() + ";MsgCode=2;SkipAdjustingFigures=1"))
                {
                    DrawingProperties oNewProps = DrawingProperties.Load(proj, drngId.ToString());

                    // A change in any of the five compared values triggers the adjustment, but
                    // only the origin change is applied as a shift.
                    if (PropsDiffer(oDoc, oOldProps, oNewDoc, oNewProps))
                    {
                        gPoint oOldOrg = new gPoint(oOldProps.OriginX, oOldProps.OriginY, 0);
                        gPoint oNewOrg = new gPoint(oNewProps.OriginX, oNewProps.OriginY, 0);

                        // For example, an old origin of (10, 5) and a new one of (12, 3) give a
                        // shift of (2, -2, 0).
                        gPoint oDif = new gPoint(oNewOrg - oOldOrg);

                        AdjustMsrmnts(proj, drngId, oDif);
                    }
                }
            }

            //Send notification than all drawings have to redraw themselves
            HostServices.SheetNotificationMessage sheetMessage = new HostServices.SheetNotificationMessage();
            sheetMessage.Code = HostServices.DrawingNotificationCode.DrawingReloaded;
            sheetMessage.SheetSpec = null;
            sheetMessage.Data = null;
            // SheetSpec and Data are left null, so the notification targets no single sheet.
            sheetMessage.ReplacingDrawing = true;
            HostServices.Notifications.NotificationsManager.SendNotification(sheetMessage);
        }

        /// <summary>
        /// Scale is computed from each document together with its own properties, and each of the
        /// five values is compared with a 1e-09 tolerance; the method returns true if any one
        /// differs.
        /// </summary>
        private bool PropsDiffer(VectorDraw.Professional.vdObjects.vdDocument existingDoc, DrawingProperties existingProps, VectorDraw.Professional.vdObjects.vdDocument newDoc, DrawingProperties newProps)
        {
            return !(exnExtensions.IsEqual(existingProps.ScaleX(existingDoc), newProps.ScaleX(newDoc), 1e-09) &&
                exnExtensions.IsEqual(existingProps.ScaleY(existingDoc), newProps.ScaleY(newDoc), 1e-09) &&
                exnExtensions.IsEqual(existingProps.RotationAngle, newProps.RotationAngle, 1e-09) &&
                exnExtensions.IsEqual(existingProps.OriginX, newProps.OriginX, 1e-09) &&
                exnExtensions.IsEqual(existingProps.OriginY, newProps.OriginY, 1e-09));
        }

        /// <summary>
        /// Measurements are recalculated for the whole drawing first, then each sheet document is
        /// loaded, shifted and saved back in turn. The wait cursor is restored in finally, even
        /// when a step throws.
        /// </summary>
        private void AdjustMsrmnts(ProjectDomain proj, Guid drngId, gPoint dif)
        {
            Cursor oCurr = System.Windows.Forms.Cursor.Current;

            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                ObroRel.Msrmnts2d.Common.MsrmntsCalculation.Calc(proj.OperationId, proj, drngId, ObroRel.Msrmnts2d.Common.MsrmntsCalcuMode.mcmAll);

                //Get all drawing sheets
                DataTable dt = proj.Services.ProjectsHostServices.LoadSheetsOfDrawing(drngId, "DRNGGID");

                foreach (DataRow row in dt.Rows)
                {

                    // The DRNGGID text is parsed into a Guid, which throws if it is not in Guid
                    // format.
                    Guid oDrawingSheetGId = new Guid(row["DRNGGID"].ToString());

                    DataTable _dt = proj.ProjectDrawingsManagement.LoadDoc(oDrawingSheetGId, true);
                    vdDocument _oDoc = proj.ProjectDrawingsManagement.m_Drawings.DocFromDataRow(_dt.Rows[0], "");

                    foreach (VectorDraw.Professional.vdPrimaries.vdLayer l in _oDoc.Layers)
                    {
                        // Deleted layers and non-measurement layers are left where they are.
                        if (!l.Deleted && l.IsMeasurementLayer())
                            proj.ProjectDrawingsManagement.m_Drawings.MoveFigures(l, dif);
                    }

                    // The shifted document is serialized back into the same row before that row is
                    // saved.
                    proj.ProjectDrawingsManagement.m_Drawings.DocToDataRow(_oDoc, _dt.Rows[0], "");
                    proj.ProjectDrawingsManagement.SaveDoc(_dt);
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = oCurr;
            }
        }
    }
}
