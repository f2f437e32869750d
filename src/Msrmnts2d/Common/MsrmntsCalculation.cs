/*
 * Recalculates measurement values across the sheets of a project. The static Calc runs the 2d
 * calculation, the rebar calculation or both, and adds up the counts they return. The static
 * CalcSheet recalculates every measurement layer of one open document and writes the document back
 * to the database. An instance call to Execute shows a progress form that visits each project
 * sheet, optionally limited to one drawing. It loads a sheet from the database if it is not open,
 * passes it to the overridable CalcSheet, then runs DoNonDrawingCalc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using VectorDraw.Professional.vdObjects;
using ILVSLib;
using System.Data;
using Activatar.Common.mum;
using VectorDraw.Professional.vdPrimaries;
using RsrcMngr;

namespace ObroRel.Msrmnts2d.Common
{
    public class MsrmntsCalculation
    {
        /// <summary>
        /// Created only when the command line contains "debugMeasurements", and saved and cleared
        /// in Calc's finally block.
        /// </summary>
        protected FlexCel.Core.ExcelFile debugXls = null;

        protected ProjectDomain m_Proj = null;
        protected Guid m_OperationId = Guid.Empty;
        protected Guid m_DrawingId = Guid.Empty;
        protected List<Guid> m_SheetIds = null;
        /// <summary>
        /// Reset at the start of Calc, increased by each sheet's result, and read by Execute.
        /// </summary>
        protected int m_CalcNo = 0;

        public static int Calc(Guid operationId, 
            ProjectDomain proj, 
            Guid drawingId,
            MsrmntsCalcuMode mcm)
        {
            int i = 0;

            // With mcmBoth the counts are added: 3 from the 2d run and 2 from the rebar run give
            // 5.
            if (mcm == MsrmntsCalcuMode.mcmBoth || mcm == MsrmntsCalcuMode.mcm2d)
            {
                Msrmnts2dCalculation msrmnt2dcalc = new Msrmnts2dCalculation(operationId, proj, drawingId);
                i = msrmnt2dcalc.Execute();
            }

            if (mcm == MsrmntsCalcuMode.mcmBoth || mcm == MsrmntsCalcuMode.mcmRebars)
            {
                ObroRel.Msrmnts2d.OperationsMode.Rebars.MsrmntsRebarCalculation msrmntrebarcalc = new
                          ObroRel.Msrmnts2d.OperationsMode.Rebars.MsrmntsRebarCalculation(operationId, proj, drawingId);
                i += msrmntrebarcalc.Execute();
            }

            return i;
        }

        public static void CalcSheet(Guid operationId,
                                ProjectDomain proj,
                                Guid sheetId,
                                vdDocument doc, bool recalcCount)
        {
            foreach (vdLayer lr in doc.Layers)
                if (lr.IsMeasurementLayer())
                {
                    MsrmntBase msrmnt = lr.GetMeasurement(operationId, proj);
                    if (msrmnt is Msrmnt2d)
                    {
                        // Measurements of MSRMNTType 1 are recalculated only when recalcCount is
                        // true; other types are recalculated every time.
                        if (msrmnt.MSRMNTType != 1 || recalcCount)
                        {
                            Msrmnt2d.Calc2d(msrmnt as Msrmnt2d, false, false, true, true);
                        }
                    }
                    else
                        if (msrmnt is MsrmntRebars)
                        {
                            ObroRel.Msrmnts2d.OperationsMode.Rebars.RebarCalculation rbc
                                = new ObroRel.Msrmnts2d.OperationsMode.Rebars.RebarCalculation(msrmnt as MsrmntRebars);
                            rbc.Calculate(false, false, true);
                        }
                }

            // The document is written back even when it has no measurement layers.
            proj.ProjectDrawingsManagement.DocToDB(sheetId, doc);
        }

        public MsrmntsCalculation(Guid operationId, ProjectDomain proj, Guid drawingId)
        {
            m_Proj = proj;
            m_OperationId = operationId;
            m_DrawingId = drawingId;
            Init();
        }

        void Init()
        {
            // With an empty drawing id m_SheetIds stays null, and Calc then processes every sheet
            // of the project.
            if (m_DrawingId == Guid.Empty)
                return;

            m_SheetIds = new List<Guid>();
            DataTable dt = m_Proj.Services.ProjectsHostServices.
                            LoadSheetsOfDrawing(m_DrawingId, "DRNGGID");
            // Each DRNGGID value is parsed as a Guid; a value that is not in Guid form throws.
            foreach (DataRow dr in dt.Rows)
                m_SheetIds.Add(new Guid(dr["DRNGGID"].ToString()));
        }

        protected virtual int CalcSheet(Guid sheetId, vdDocument aDoc) { return 0; }
        protected virtual int DoNonDrawingCalc() { return 0; }

        /// <summary>
        /// Returns 1 when every sheet has been visited and 0 on cancel; per-sheet counts go to
        /// m_CalcNo.
        /// </summary>
        protected int Calc(ilWaitFrm Sender, ref object cbData)
        {
            m_CalcNo = 0;
            Sender.ButtonCancel.Visible = true;
            try
            {
                if (Environment.GetCommandLineArgs().Contains<String>("debugMeasurements"))
                {
                    debugXls = new FlexCel.XlsAdapter.XlsFile(true);
                    debugXls.NewFile(1);
                }
                int recCnt = m_Proj.Sheets.Rows.Count;
                int cntrec = 0;

                #region calculate measurements in drawing

                foreach (DataRow dr in m_Proj.Sheets.Rows)
                {
                    // Deleted and filtered rows are counted too, so the progress text shows the
                    // row position out of recCnt.
                    cntrec += 1;

                    if (dr.RowState == DataRowState.Deleted)
                        continue;

                    Guid sheetGId = new Guid(dr["SheetGID"].ToString());
                    if (m_SheetIds != null)
                        if (m_SheetIds.IndexOf(sheetGId) < 0)
                            continue;

                    Sender.Msg = String.Format("{0} : ({1}/{2}) {3}", ResourceMngr.GetStrRsrc("Recalculate"),
                        cntrec, recCnt, dr["SheetTitle"].ToString());
                    // Cancelling returns 0, so Execute reports 0 even if some sheets were already
                    // calculated; the finally block still saves the debug workbook.
                    if (Sender.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                        return 0;

                    // An open document is used as it stands; otherwise the sheet is loaded from
                    // the database.
                    vdDocument doc = m_Proj.ProjGlobals.GetOpenDoc(sheetGId.ToString());
                    if (doc != null)
                        m_CalcNo += CalcSheet(sheetGId, doc);
                    else
                    {
                        vdDocument aDoc = m_Proj.ProjectDrawingsManagement.SheetFromDB(null, sheetGId.ToString(), false, false);
                        m_CalcNo += CalcSheet(sheetGId, aDoc);
                    }
                }

                DoNonDrawingCalc();
                #endregion
            }
            finally
            {
                if (debugXls != null)
                {
                    String s = ILStandardLIB.ilStandardLIB.exnFolder + "\\DebugMeasurements.xlsx";
                    debugXls.Save(s);
                    debugXls = null;
                    XtraMessageBox.Show("Area different calcs saved in " + s);
                }
            }
            return 1;
        }

        public int Execute()
        {
            object cbData = null;
            int res = ilWaitFrm.ShowProgress(Calc, ref cbData);
            // Returns the number of sheets calculated only when Calc ran to the end; otherwise it
            // returns 0.
            return res == 1 ? m_CalcNo : 0;
        }
    }
}
