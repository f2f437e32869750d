// Stands in for the maker's product-activation library (Activatar), as far as the code names it.
namespace Activatar
{
    public enum LicenseStatus
    {
        ActivationPending
    }
}

namespace Activatar.Common.mum { }
namespace Activatar.ApplicationShellLibrary.BusinessClasses { }
namespace Activatar.Workbench.Navigators { }
namespace ActivatarNS { }
namespace telneto.Activatar { }
