using ILStandardLIB;
using ObroRel.Project;

namespace ObroRel.InterfacesToApps
{
    public class ampInterfaceV2 : AppInterfaceBase
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiAmp; } }

        public ampInterfaceV2(string param) : base(param) { ilStandardLIB.ApplicationName = "ampExtraxion"; }
    }

    public class cxnInterfaceV2 : AppInterfaceBase
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiCxn; } }

        public cxnInterfaceV2(string param) : base(param) { ilStandardLIB.ApplicationName = "cxnExtraxion"; }
    }

    public class prjvInterface : AppInterfaceBase
    {
        public override ProjectUISpec ProjectUISpec { get { return ProjectUISpec.uiPrjv; } }

        public prjvInterface(string param) : base(param) { ilStandardLIB.ApplicationName = "prjvExtraxion"; }
    }
}
