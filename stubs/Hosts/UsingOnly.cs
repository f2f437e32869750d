// Stands in for pieces of the host applications (AMP, Bizprac, Cxn, server hosts) that the code names only
// in `using` lines: each is an empty namespace.
namespace ampScripting { }
namespace ampServices { }
namespace ampExtensions { }
namespace IServerClass { }
namespace bzprcProcessDataObj { }
namespace bzprcGlobals { }
namespace bzprcBullHorn { }
namespace BzpLIB { }
namespace cxnLIB { }
namespace AxionHostServicesDomain { }
namespace BasesHost.Data { }
namespace HostAdapters.DB { }
namespace telneto.ampIntfc { }
namespace telneto.nmtxPluginDefinitions { }
