/*
 * Exposes a dual COM interface. COM clients bind by the fixed interface GUID and by member order,
 * so changing either breaks compiled clients.
 */
using System;
using ObroRel.InterfacesToApps;
using ObroRel.Project;
using HostServices.ExceptionManagement;
using ExtrAXIONDocAndProjProps;

namespace ObroRel
{
    [System.Runtime.InteropServices.ComVisible (true)]
    [System.Runtime.InteropServices.Guid ("89A30E0B-C0ED-4980-AC1F-978D7D3C5C57")]
    [System.Runtime.InteropServices.InterfaceType (System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IcxnInterface
    {
		bool test(string param);
        bool PrepareMeasurements(string param);
		string flag { get; set; }
	}
}
