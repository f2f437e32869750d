/*
 * Base for library actions: it runs under Guid.Empty as operation id and uses the given Services,
 * or the application's instance services when null is passed.
 */
using System;

using ILVSLib;

using HostServices;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.Actions.Library
{
    public class LibraryAction : BaseAction
    {
		public LibraryAction(Services services) : base (Guid.Empty)
		{
            Services = services == null ? ExnAppServices.InstanceServices : services;
        }

        public override Services Services { get; set; }
    }
}
