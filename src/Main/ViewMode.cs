/*
 * Chooses a classic or ribbon main window from the UseBarForm app setting and the hosted flag,
 * then creates it. The new window is registered as ilLIB.MainForm, MainFrmOperations is
 * initialized with it, and OnCreate is called last so it finds the operations already set up.
 */
using System;
using System.Windows.Forms;
using ILVSLib;
using DevExpress.XtraEditors;
using ObroRel.Project;
using ObroRel.Main.Ribbon;

namespace ObroRel.Main
{
    public static class ViewMode
    {
        private const string m_Msg = "MainFrm not defined";
        public static string RsrcMainFrmName { get { return "ExnMainFrm"; } }
        public static ViewModeEnum ViewModeId { get; set; }

        public static Form Init(Guid operationId, ProjectUISpec projectUISpec, bool isHosted)
        {
            Form mainFrm = null;
            // Stored in ViewModeId because InitForm reads it later when preparing controls.
            ViewModeId = GetViewMode();
            if (ViewModeId == ViewModeEnum.Classic)
            {
                // Hosted child forms receive Guid.Empty instead of the operation id.
                if (!isHosted) mainFrm = new ExnMainFrm(operationId, projectUISpec);
                else mainFrm = new ExnMainChildFrm(Guid.Empty, projectUISpec);
            }
            else if (ViewModeId == ViewModeEnum.Ribbon)
            {
                if (!isHosted) mainFrm = new ExnMainRBFrm(operationId, projectUISpec);
                else mainFrm = new ExnMainRBChildFrm(Guid.Empty, projectUISpec);
            }
            else ilLIB.ThrowExceptionSNH("MainFrm not defined-1");
            // The as-cast stores null if the created form is not an XtraForm.
            ilLIB.MainForm = mainFrm as XtraForm;
            MainFrmOperations.Init(operationId, mainFrm as IMainFrm, projectUISpec);
            MainFrmOperations.MainFrmOps.MainFrmSpecialOperations.OnCreate();
            return mainFrm;
        }

        private static ViewModeEnum GetViewMode()
        {
            string viewMode = ilLIB.ConfigAppSetting("UseBarForm");
            // A missing, empty or "0" value selects Ribbon, and any other value such as "1"
            // selects Classic.
            if (string.IsNullOrEmpty(viewMode) || viewMode == "0") return ViewModeEnum.Ribbon;
            else return ViewModeEnum.Classic;
        }
    }
}
