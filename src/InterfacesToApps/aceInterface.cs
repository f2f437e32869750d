/*
 * Sets up the application for the Ace host. It hides the project, database, language and
 * work-package editing commands and checks the license under the aceExtraxion name. It builds the
 * datastore spec from connection tokens in Param. GetDsSpec also applies the flags and initializes
 * the library with the Lang token, so it must run before anything that depends on them. After a
 * measurement is saved, each affected work item's value is sent to the host, keyed by the host's
 * own work-package id.
 */
using System;
using ILStandardLIB;
using ILVSLib;
using ObroRel.Project;
using HostServices;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using ILVSLib.Datastores;
using ObroRel.Main;


namespace ObroRel.InterfacesToApps
{
    public class aceInterfaceV2 : AppInterfaceBase
    {

        #region  private data

        #endregion
        #region public properties

        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiAce; } }

        #endregion
        #region constructors
        /// <summary>
        /// Both constructors set the application name, so it is in place before any license or
        /// datastore call.
        /// </summary>
        public aceInterfaceV2() { ilStandardLIB.ApplicationName = "aceExtraxion"; }
        public aceInterfaceV2(string param) : base(param) { ilStandardLIB.ApplicationName = "aceExtraxion"; }
        #endregion

        #region public methods

        public override void InitAppFlags()
        {
            AppSpec.Flags.HideDBOps = true;
            AppSpec.Flags.HideSelectLanguage = true;
            AppSpec.Flags.HideWPsEdit = true;
            AppSpec.Flags.HideWPsEditInselection = true;
            AppSpec.Flags.HideNewProject = true;
            AppSpec.Flags.HideOpenProject = true;
            AppSpec.Flags.HideEditProjectInfo = true;
            AppSpec.Flags.WBSHyperlinkAvailable = false;
        }


        /// <summary>
        /// Adds ApplicationName to the parameter string for the check. On failure it tells the host
        /// through message 4 and returns false without running the base module lookup.
        /// </summary>
        public override bool CheckLicense()
        {
            var license = new Licensing.LicenseIntf();
            if (!license.CheckLicense(AppSpec.Intfc.Param + string.Format(";ApplicationName={0}", "aceExtraxion")))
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

            try
            {
                // The wait cursor is reset in finally, even when initialization throws.
                Cursor.Current = Cursors.WaitCursor;

                
                // Passing "alcdev" as a command-line argument turns on development mode.
                if (Environment.GetCommandLineArgs().Contains("alcdev")) ilLIB.AppFlags.Development = true;

                dsSpec.AppMode = ApplicationMode.amExtraxionClient;
                dsSpec.ServerName = ilLIB.ReadToken("Data Source", theParam, ";");
                dsSpec.DBName = ilLIB.ReadToken("Initial catalog", theParam, ";");
                dsSpec.ServerUserId = ilLIB.ReadToken("User Id", theParam, ";");
                dsSpec.ServerPassword = ilLIB.ReadToken("Password", theParam, ";");
                // An empty User Id selects Windows authentication; any other value selects a SQL
                // account with the given password.
                dsSpec.SQLServerAuthentication = dsSpec.ServerUserId != "" ? SQLServerAuthenticationMode.samSQLAccount : SQLServerAuthenticationMode.samWindowsAuthentication;
                dsSpec.ServiceSpecificFlags = theParam;


                // The flags are set here because the Ace host reaches the UI through this call.
                InitAppFlags();


               // this sets DB contex (classification type)
                ilStandardLIB.ApplicationName = "aceExtraxion";
                ilLIB.InitializeApplication(false, ilLIB.ReadToken("Lang", theParam, ";"));

            }

            finally { Cursor.Current = Cursors.Default; }

            return dsSpec;
        }


        /// <summary>
        /// Looks up the link rows for the affected items and sends the host one message with id 10
        /// for each row.
        /// </summary>
        public override void MsrmntSaved(MsrmntBase msrmnt)
        {
            // With no affected items there is nothing to report.
            if (msrmnt.WBSItemsAffected == null || msrmnt.WBSItemsAffected.Count == 0) return;

            var wbsitems = new WBSItems();
            foreach (MsrmntWBSItem m in msrmnt.WBSItemsAffected)
            {
                // Both the current and the original id are collected, so a link row stored under
                // either one is found; empty Guids are skipped.
                if (m.Id != Guid.Empty) wbsitems.WorkItems.Add(m.Id);
                if (m.OriginalId != Guid.Empty) wbsitems.WorkItems.Add(m.OriginalId);
            }
            if (wbsitems.WorkItems.Count == 0) return;


            // Loads the rows that map each work item's WPGID to the host's aceWPId, limited to the
            // collected ids.
            var table = msrmnt.Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("temp", string.Format("Select * From alcPMWPsInterfaceToACE Where WPGID in ({0})", msrmnt.Proj.Services.ProjectsHostServices.GetWorkItemsFilter(wbsitems)));
            var msrmnts = msrmnt.Proj.Services.ProjectsHostServices.LoadWBSMsrmntValues(Guid.Empty, wbsitems);

            foreach (DataRow dr in table.Rows)
            {
                var mr = msrmnts.Select(string.Format("Id = '{0}'", dr["WPGID"]));
                // If exactly one measurement row matches, its Value goes through Num2Calc; if none
                // or several match, "0" is sent. For example, aceWPId 17 with no row sends "17=0".
                var val = mr.Length == 1 ? mr[0]["Value"].ToString().Num2Calc() : "0";
                AppSpec.ExnServiceSendMessage(10, string.Format("{0}={1}", dr["aceWPId"], val));
            }



        }
        #endregion
    }

}
