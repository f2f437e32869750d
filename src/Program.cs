/*
 * Starts the application: sets up WinForms and the library, routes unhandled UI-thread exceptions
 * to ilLIB.HandleExceptions, and takes the hosted path when AppInterfaceBase.InitAppInterface
 * returns true for an argument, tried in order until one does. A hosted start ends on a failed
 * license check or when NonUICall returns true. The datastore spec comes from the host, or else
 * from SQLServerDBSpecFrm.GetDBSpec.
 */
using System;
using System.Windows.Forms;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.InterfacesToApps;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;

namespace ObroRel
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ilLIB.InitializeApplication(false, ilAppSettings.AppSettings.Lang);
            Application.ThreadException += (s, e) => ilLIB.HandleExceptions(e.Exception, true, true);

            // a host starts the program with its parameter string ("Host=Ace;Data Source=…"): the hosted sequence
            bool isHosted = Array.Exists(args, AppInterfaceBase.InitAppInterface);
            if (isHosted)
            {
                if (!AppSpec.Intfc.CheckLicense())
                    return;
                AppSpec.Intfc.InitAppFlags();
                if (AppSpec.Intfc.NonUICall())
                    return;
            }

            DatastoreSpec dsSpec = isHosted ? AppSpec.Intfc.GetDsSpec() : SQLServerDBSpecFrm.GetDBSpec(true);
            // Any text other than an empty string from Initialize ends the program before a view
            // is made, and Terminate is then not called.
            if (dsSpec == null || exnServices.Initialize(dsSpec) != string.Empty)
                return;
            try
            {
                Application.Run(ViewMode.Init(Guid.NewGuid(), isHosted ? AppSpec.Intfc.ProjectUISpec : ProjectUISpec.uiNone, isHosted));
            }
            finally
            {
                exnServices.Terminate();
            }
        }
    }
}
