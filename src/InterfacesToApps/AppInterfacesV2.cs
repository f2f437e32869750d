using ILStandardLIB;
using ILVSLib.Datastores;
using ObroRel.Project;
using ObroRel.Utilities;

namespace ObroRel.InterfacesToApps
{
    public class ampInterfaceV2 : AppInterfaceBase
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiAmp; } }

        public ampInterfaceV2(string param) : base(param) { ilStandardLIB.ApplicationName = "ampExtraxion"; }

        public override DatastoreSpec GetDsSpec() { return GetDsSpec(ApplicationMode.AMP); }
    }

    public class cxnInterfaceV2 : AppInterfaceBase, IcxnInterface
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiCxn; } }

        // IcxnInterface: why the host's last call failed ("" when it did not)
        public string flag { get; set; }

        public cxnInterfaceV2() { ilStandardLIB.ApplicationName = "cxnExtraxion"; }
        public cxnInterfaceV2(string param) : base(param) { ilStandardLIB.ApplicationName = "cxnExtraxion"; }

        public override DatastoreSpec GetDsSpec() { return GetDsSpec(ApplicationMode.exnClient); }

        // the host hands its parameter string: this interface is the program's to the host, and the licence's modules are read for it
        public bool test(string param)
        {
            Param = param;
            AppSpec.Intfc = this;
            flag = "";
            return CheckLicense();
        }

        // the host's datastore made ready for the measurements: the services started on it
        public bool PrepareMeasurements(string param)
        {
            test(param);
            flag = exnServices.Initialize(GetDsSpec(), false);
            return flag == "";
        }
    }

    public class prjvInterface : AppInterfaceBase
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiPrjv; } }

        public prjvInterface(string param) : base(param) { ilStandardLIB.ApplicationName = "prjvExtraxion"; }

        public override DatastoreSpec GetDsSpec() { return GetDsSpec(ApplicationMode.exnClient); }
    }
}
