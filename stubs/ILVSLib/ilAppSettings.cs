// Stands in for ILVSLib.ilAppSettings and ILVSLib.ilAppSettingsGlobal (the maker's persisted user settings),
// kept as "Name=Value" lines in AppSettings.txt in the user's data folder. The code names them as types
// (ilAppSettings.AppSettings.X under "using ILVSLib"), so they are static classes holding the settings' classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ILStandardLIB;

namespace ILVSLib
{
    public static class ilAppSettings
    {
        public enum Db { SQLDbServer = 1, sdfDB = 2 }

        public static class AppSettings
        {
            static Dictionary<string, string> m_Values;

            static string FileName { get { return ilStandardLIB.AppDataFolder + "AppSettings.txt"; } }

            static Dictionary<string, string> Values
            {
                get
                {
                    if (m_Values == null)
                    {
                        m_Values = new Dictionary<string, string>();
                        if (File.Exists(FileName))
                            foreach (string line in File.ReadAllLines(FileName))
                            {
                                int i = line.IndexOf('=');
                                if (i > 0) m_Values[line.Substring(0, i)] = line.Substring(i + 1);
                            }
                    }
                    return m_Values;
                }
            }

            static string Get(string name, string def)
            {
                string v;
                return Values.TryGetValue(name, out v) ? v : def;
            }

            internal static double GetD(string name, double def)
            {
                return double.Parse(Get(name, def.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }

            static void Set(string name, object value)
            {
                Values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            public static void Save()
            {
                List<string> lines = new List<string>();
                foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(FileName, lines);
            }

            public static string ConnectionString { get { return Get("ConnectionString", ""); } set { Set("ConnectionString", value); } }
            public static int Datastore { get { return (int)GetD("Datastore", (int)Db.sdfDB); } set { Set("Datastore", value); } }
            public static string Lang { get { return Get("Lang", "en"); } set { Set("Lang", value); } }
            public static string LoadDrawingInitialDirectory { get { return Get("LoadDrawingInitialDirectory", ""); } set { Set("LoadDrawingInitialDirectory", value); } }
            public static string JobColor { get { return Get("JobColor", ""); } }
            public static double CellMargin { get { return GetD("CellMargin", 0.1); } }
            public static double LineWidth { get { return GetD("LineWidth", 0.01); } }
            public static double RebarElmntDimTextHeight { get { return GetD("RebarElmntDimTextHeight", 0.1); } }
            public static double RebarElmntLabelScale { get { return GetD("RebarElmntLabelScale", 1); } }
            public static double ShapeWidth { get { return GetD("ShapeWidth", 1); } }
            public static double ShapeHeight { get { return GetD("ShapeHeight", 1); } }
            public static double CompareAreasFactor { get { return GetD("CompareAreasFactor", 0.001); } }
            public static int CurveResolution { get { return (int)GetD("CurveResolution", 100); } }
            public static int MaxPolylineNodes { get { return (int)GetD("MaxPolylineNodes", 1000); } }
            public static int ImageInterpolationMode { get { return (int)GetD("ImageInterpolationMode", 0); } }
            public static bool ShowMeasurementHint { get { return Get("ShowMeasurementHint", "1") == "1"; } }
            public static bool Build2dTableInOpenDocs { get { return Get("Build2dTableInOpenDocs", "0") == "1"; } }
            public static bool TrimVectorForBackground { get { return Get("TrimVectorForBackground", "0") == "1"; } }
        }
    }

    public static class ilAppSettingsGlobal
    {
        public static class AppSettingsGlobal
        {
            public static int UseMFactor { get { return (int)ilAppSettings.AppSettings.GetD("UseMFactor", 0); } }
        }
    }
}
