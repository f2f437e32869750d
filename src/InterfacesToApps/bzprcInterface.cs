/*
 * Sets up the application for the Bizprac host. It hides the project and database commands and
 * renames the WBS panel in WBS mode. It checks the license under bzprcExtraxion and builds the
 * datastore spec, including a port. A call without UI where CopyProject is 1 imports a project
 * under a new estimate id. It starts the shared services only if they were not already running,
 * and sends message 8 when the import is done.
 */
using ILVSLib;
using HostServices;
using ILStandardLIB;
using ILVSLib.Datastores;
using ObroRel.Project;
using System;
using System.Security;


namespace ObroRel.InterfacesToApps
{
    [SecuritySafeCritical]
    public class bzprcInterface : AppInterfaceBase
    {


        #region  private data

        #endregion
        #region public properties
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiBzprc; } }

        /// <summary>
        /// True only for the exact string "1".
        /// </summary>
        bool CopyProject { get { return ilLIB.ReadToken("CopyProject", AppSpec.Intfc.Param, ";") == "1"; } }

        #endregion
        #region constructors
        public bzprcInterface() { ilStandardLIB.ApplicationName = "bzprcExtraxion"; }
        public bzprcInterface(string param) : base(param) { ilStandardLIB.ApplicationName = "bzprcExtraxion"; }
        #endregion

        #region public methods

        public override void InitAppFlags()
        {
            // The WBSMode token is parsed as an integer with 0 as the fallback; only 1 turns the
            // mode on, so "WBSMode=2" leaves it off.
            var wbsMode = ilLIB.s2i(ilLIB.ReadToken("WBSMode", AppSpec.Intfc.Param, ";"), 0) == 1;

            AppSpec.Flags.HideDBOps = true;
            AppSpec.Flags.HideNewProject = true;
            AppSpec.Flags.HideOpenProject = true;
            AppSpec.Flags.HideEditProjectInfo = true;
            AppSpec.Flags.HideWPsEdit = true;
            // Editing work packages in the selection is hidden only in WBS mode; plain editing is
            // always hidden.
            AppSpec.Flags.HideWPsEditInselection = wbsMode;
            AppSpec.Flags.ProjectCode = ilStandardLIB.ReadToken("EstimateCode", AppSpec.Intfc.Param, ";");

            if (wbsMode)
            {
                // A new dictionary is created on each call, so any earlier panel captions are
                // replaced, not merged.
                AppSpec.Flags.DockPanelText = new System.Collections.Generic.Dictionary<string, string>();
                AppSpec.Flags.DockPanelText.Add(ProjectPanel.dpWBS.ToString(), "Global Structures");
            }

            AppSpec.Flags.SelectWBSItemsText = wbsMode ? "Select Global Structures" : "";           
            AppSpec.Flags.WBSHyperlinkAvailable = false;
        }


        /// <summary>
        /// Same pattern as the other hosts: a failed license sends "Licensing problem" with id 4
        /// and skips the base module lookup.
        /// </summary>
        public override bool CheckLicense()
        {
            var license = new Licensing.LicenseIntf();
            if (!license.CheckLicense(AppSpec.Intfc.Param + string.Format(";ApplicationName={0}", "bzprcExtraxion")))
            {
                this.PassMessageToHost("Licensing problem");
                return false;
            }
            else return base.CheckLicense();
        }

        public override DatastoreSpec GetDsSpec()
        {
            var theParam = AppSpec.Intfc.Param;
            var dsSpec = new DatastoreSpec();

            dsSpec.AppMode = ApplicationMode.amBizpracExtraxion;
            dsSpec.ServerName = ilLIB.ReadToken("Data Source", theParam, ";");
            dsSpec.DBName = ilLIB.ReadToken("Initial catalog", theParam, ";");
            // Port is parsed with 0 as the fallback when the token is missing or not numeric.
            dsSpec.Port = ilLIB.s2i(ilLIB.ReadToken("Port", theParam, ";"), 0);
            dsSpec.ServerUserId = ilLIB.ReadToken("User Id", theParam, ";");
            dsSpec.ServerPassword = ilLIB.ReadToken("Password", theParam, ";");
            dsSpec.ServiceSpecificFlags = theParam;

            return dsSpec;
        }


        #endregion

        private bool DoCopyProject()
        {
            var orgId = ilLIB.s2i(ilLIB.ReadToken("OriginalId", AppSpec.Intfc.Param, ";"), 0);
            var newId = ilLIB.s2i(ilLIB.ReadToken("NewId", AppSpec.Intfc.Param, ";"), 0);

            // The product is zero when either id is zero; for example, OriginalId=5 with no NewId
            // gives 5*0=0 and stops here.
            if (orgId * newId == 0)
            {
                ilLIB.MsgBox("OriginalId and/or NewId not given");
                return false;
            }
                


            var ds = GetDsSpec();
            // Sets EstimateId to the new id in the spec's flags before the services and the host
            // services read them.
            ds.ServiceSpecificFlags = ilLIB.WriteToken("EstimateId", ds.ServiceSpecificFlags, newId.ToString(), ";");

            // Remembers whether this call starts the services, so it stops only what it started
            // and leaves an existing session running.
            var initializeServices = !HostServices.CommonInfo.exnServicesInitialized;
           
            if (initializeServices)
            {
                var errorMsg = ObroRel.Utilities.exnServices.Initialize(ds, true);
                if (errorMsg != "") ilLIB.MessageException(errorMsg);              
            }

            bzprcHost.bzprcProjectsHostServices proj = new bzprcHost.bzprcProjectsHostServices(ds);
            // The import runs with Guid.Empty against the spec pointing at the new estimate.
            proj.ImportProject(System.Guid.Empty);

            if (initializeServices) Utilities.exnServices.Terminate(true);
            // Message 8 is sent after the import and after any shutdown of the services.
            AppSpec.ExnServiceSendMessage(8, null);

            return true;
        }


        /// <summary>
        /// Returns false when CopyProject is not set, because no other call without UI is handled.
        /// </summary>
        public override bool NonUICall()
        {
            if (CopyProject) return DoCopyProject();
            else return false;
        }

    }

}
