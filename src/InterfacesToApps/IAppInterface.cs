/*
 * Contract an application plugs in with: start-up and shut-down, datastore spec, licence check,
 * flags, UI spec, and a callback after a measurement is saved.
 */
using ObroRel.Main;
using HostServices;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.Project;
using exnmdbDLL;

namespace ObroRel.InterfacesToApps
{
	public interface IAppInterface
	{
		bool InitApp (object prm);
		void CloseApp (object prm);
		DatastoreSpec GetDsSpec ();
		bool CheckLicense ();
		void InitAppFlags ();
		bool NonUICall ();

		string Param { get; set; }
		ProjectUISpec ProjectUISpec { get; }

		void MsrmntSaved (MsrmntBase msrmnt);
	}
}
