using System;
using System.Windows.Forms;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;

namespace ObroRel
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ilLIB.InitializeApplication(false, ilAppSettings.AppSettings.Lang);
            Application.ThreadException += (s, e) => ilLIB.HandleExceptions(e.Exception, true, true);

            DatastoreSpec dsSpec = SQLServerDBSpecFrm.GetDBSpec(true);
            if (dsSpec == null || exnServices.Initialize(dsSpec) != string.Empty)
                return;
            try
            {
                Application.Run(ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false));
            }
            finally
            {
                exnServices.Terminate();
            }
        }
    }
}
