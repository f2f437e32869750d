/*
 * Picks the interface for the calling host application from the "Host" token of a
 * semicolon-separated parameter string and supplies defaults that each host subclass overrides.
 * InitAppInterface stores the chosen instance in AppSpec.Intfc. Later code reads Param back
 * through AppSpec.Intfc rather than through this instance. The parameter constructor appends a
 * module flag and registers for notifications, so it must run before license checks or datastore
 * lookups. Messages to the host go through AppSpec.ExnServiceSendMessage with a numeric id.
 */
using HostServices;
using System.Security.Cryptography;
using ObroRel.Project;
using ILVSLib;
using ILVSLib.Datastores;
using Licensing;
using static Licensing.LicenseController;

namespace ObroRel.InterfacesToApps
{
    public class AppInterfaceBase : IAppInterface, INotificationClient
    {

        #region  private data
        #endregion
        #region public properties
        /// <summary>
        /// The host name is compared without regard to case, so "Host=cxn;..." selects
        /// cxnInterfaceV2. A name that matches none of the five returns false and leaves
        /// AppSpec.Intfc as it was.
        /// </summary>
        public static bool InitAppInterface(string prm)
        {
            var x = ilLIB.ReadToken("Host", prm, ";");
            if (string.Compare(x, "Bizprac", true) == 0) AppSpec.Intfc = new bzprcInterface(prm);
            else if (string.Compare(x, "Cxn", true) == 0) AppSpec.Intfc = new cxnInterfaceV2(prm);
            else if (string.Compare(x, "Amp", true) == 0) AppSpec.Intfc = new ampInterfaceV2(prm);
            else if (string.Compare(x, "Prjv", true) == 0) AppSpec.Intfc = new prjvInterface(prm);
            else if (string.Compare(x, "Ace", true) == 0) AppSpec.Intfc = new aceInterfaceV2(prm);
            else return false;

            return true;
        }

        public virtual ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiNone; } }

        public string Param { get; set; }

        #endregion
        #region constructors
        public AppInterfaceBase() { }
        public AppInterfaceBase(string param)
        {
            // Adds a token named by exnModules.exnModExtraxion with value 1, so every later read
            // of Param sees that module as requested.
            Param = param + string.Format(";{0}=1", exnModules.exnModExtraxion);
            // Only this constructor registers for notifications; the parameterless one neither
            // registers nor sets Param.
            HostServices.Notifications.NotificationsManager.AddNotificationClient(this);
        }
        #endregion
        #region public methods

        /// <summary>
        /// Returns null unless a host subclass builds its own spec.
        /// </summary>
        public virtual DatastoreSpec GetDsSpec() { return null; }

        // the host's datastore as its parameter string names it
        protected DatastoreSpec GetDsSpec(ApplicationMode appMode)
        {
            // Besides the four connection tokens, the whole parameter string is passed on as
            // ServiceSpecificFlags.
            return new DatastoreSpec
            {
                AppMode = appMode,
                ServerName = ilLIB.ReadToken("Data Source", Param, ";"),
                DBName = ilLIB.ReadToken("Initial catalog", Param, ";"),
                ServerUserId = ilLIB.ReadToken("User Id", Param, ";"),
                ServerPassword = ilLIB.ReadToken("Password", Param, ";"),
                ServiceSpecificFlags = Param
            };
        }

        /// <summary>
        /// Reads the available modules from the current interface's Param and always returns true;
        /// subclasses run their own license check first and call this only when it passes.
        /// </summary>
        public virtual bool CheckLicense()
        {
            GetExternalAppAvailableModules(AppSpec.Intfc.Param);
            return true;
        }
        public virtual void InitAppFlags()
        {

        }

        public virtual bool NonUICall() { return false; }


        public virtual bool InitApp(object prm) { return true; }

        public virtual void CloseApp(object prm) { }


        public virtual bool HandleNotification(INotificationMessage message)
        {
            return true;
        }


        public virtual void MsrmntSaved(MsrmntBase msrmnt) { }

        #endregion

        protected void PassMessageToHost(string msg)
        {
            // Id 4 carries text for the host to show; the subclasses use it to report a license
            // failure.
            AppSpec.ExnServiceSendMessage(4, msg);
        }


        protected void NonUIReturn(string msg)
        {
            // Sends the result of a call made without UI under message id 11.
            AppSpec.ExnServiceSendMessage(11, msg);
        }
    }
}
