// Stands in for the maker's licence module (Licensing) and its licence server.
// No licence can be had here, so this stand-in always refuses: no feature is supported, no product flag is set,
// it is not a trial, licence checks fail and there is no server licence. Nothing can turn a feature on.
namespace Licensing
{
    public enum LicenseMode
    {
        NFR,
        Internal,
        ForIndia
    }

    public class LicenseController
    {
        public const string dwg = "dwg";
        public const string DrgnTools = "DrgnTools";
        public const string WPs = "WPs";
        public const string CopyMsrmnt = "CopyMsrmnt";
        public const string CopyMsrmnts = "CopyMsrmnts";
        public const string CustomMeasurements = "CustomMeasurements";
        public const string ExportDrgn = "ExportDrgn";
        public const string ZoomAndPan = "ZoomAndPan";
        public const string View3d = "View3d";
        public const string AuxiliaryDrawings = "AuxiliaryDrawings";
        public const string NonDrgnMeasurement = "NonDrgnMeasurement";
        public const string MultipleWPsPerMsrmnt = "MultipleWPsPerMsrmnt";

        private static readonly LicenseProductInfo m_ProductInfo = new LicenseProductInfo();

        // No licence: no feature is supported.
        public static bool FeatureSupported(string feature) { return false; }

        public static bool IsTrial { get { return false; } }
        public static bool IsExnTrial { get { return false; } }
        public static bool IsExnPro { get { return false; } }
        public static bool IsMuMProduct { get { return false; } }
        public static bool IsAMPProduct { get { return false; } }
        public static bool IsAMPHYMProduct { get { return false; } }
        public static bool IsAMPKHYMProduct { get { return false; } }
        public static bool IsAMPSASSProduct { get { return false; } }
        public static bool IsBzprcProduct { get { return false; } }
        public static bool IsCxnProduct { get { return false; } }
        public static bool RebarsModuleActive { get { return false; } }

        public static bool IsLicenseMode(LicenseMode mode) { return false; }

        // No licence names an application mode.
        public static ILVSLib.Datastores.ApplicationMode GetAppModeOnLicense() { return ILVSLib.Datastores.ApplicationMode.NotRecognized; }

        public static string ProductTitle { get { return "ExtrAXION"; } }
        public static string SerialNo { get { return string.Empty; } }
        public static string StatusReason { get { return "No licence"; } }

        // Never activated: there is no licence status.
        public static Activatar.LicenseStatus? LicStatus { get { return null; } }

        public static LicenseProductInfo LicenseProductInfo { get { return m_ProductInfo; } }

        // The host's parameter string names modules; none of them is made available.
        public static void GetExternalAppAvailableModules(string param) { }

        // Product activation needs the maker's licence server.
        public bool GetLicense()
        {
            System.Windows.Forms.MessageBox.Show("Product activation is not available: the licence server cannot be reached.", ProductTitle);
            return false;
        }
    }

    public class LicenseProductInfo
    {
        public string SerialNumber { get { return string.Empty; } }
        public string Product { get { return string.Empty; } }
        public string ProductFamily { get { return string.Empty; } }
        public bool IsRentLic { get { return false; } }

        // No licensed database server.
        public string GetDBServerName() { return ""; }

        // No server-machine licence.
        public ServerMachineLicensing ServerMachineLicensing { get { return null; } }
    }

    public class ServerMachineLicensing
    {
        public void RemoveLockFile() { }
        public bool IsLockFileActive() { return false; }
    }

    public class LicenseIntf
    {
        // There is no licence to check against: every check fails.
        public bool CheckLicense(string param) { return false; }
    }

    public static class ampLicensing
    {
        // The usage log goes to the maker's licence server, which is not here.
        public static void StoreLog(string operation, string serialNumber, bool logout) { }
    }
}

namespace Licensing.RentLicensing
{
    public class RentStandalone
    {
        // No rental licence is held.
        public static RentStandalone GetRentStandalone() { return null; }
        public void ReleaseLicense() { }
        public void AppIsAlive() { }
    }
}
