/*
 * MlProperties holds the settings for measurement labels: size, colour, number prefix and start,
 * how quantities are shown, and the count, length and area label texts. An application flag
 * decides where they are stored. When the flag is set they go to an XML file in the application
 * data folder; otherwise they go to an application-global setting. Load and Save both use that
 * flag and the same Code key, so what Save writes is what Load reads back. When nothing is stored,
 * Load returns defaults. QntDisplayMode supplies localized names for the three quantity display
 * choices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraBars;

using ObroRel.InterfacesToApps;
using RsrcMngr;
using ILStandardLIB;
using ILVSLib;
using ObjectSerialization;

namespace ObroRel
{
    /// <summary>
    /// Marked serializable so that Save can turn an instance into a stream and Load can rebuild it
    /// from one.
    /// </summary>
    [Serializable]
    public class MlProperties
    {
        public MlProperties()
        {
            SetDefaults();
        }

        /// <summary>
        /// Load reads the file only if it exists, and reads the global setting only if the global
        /// object is present. In either store, if nothing usable is found, the stream stays null
        /// and defaults are returned. Because the result is cast with "as", callers get null when
        /// the stored object is not an MlProperties.
        /// </summary>
        public static MlProperties Load()
        {
            MlProperties mlProps = null;

            MemoryStream mlStream = null;
            if (ilLIB.AppFlags.MeasurementsLabellingPropertiesInFile)
            {
                // A missing file is treated the same as an empty store, so the first run falls
                // back to defaults.
                if (File.Exists(Code))
                    mlStream = ilLIB.StreamFromFile(Code);
            }
            else
                if (ilLIB.ApplicationGlobalObject != null)
                    mlStream = ilLIB.ApplicationGlobalObject.ReadSetting(Code) as MemoryStream;

            if (mlStream == null)
            {
                mlProps = new MlProperties();
                mlProps.SetDefaults();
                return mlProps;
            }

            ObjectDeserializer des = new ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
            mlProps = des.Deserialize(mlStream) as MlProperties;

            return mlProps;
        }

        /// <summary>
        /// The list is built on first access and kept in a static field, so the resource messages
        /// are looked up only once per process.
        /// </summary>
        static List<string> m_QntDisplayMode = null;
        public static List<string> QntDisplayMode
        {
            get
            {
                if (m_QntDisplayMode == null)
                {
                    m_QntDisplayMode = new List<string>();
                    m_QntDisplayMode.Add(ResourceMngr.rsrcGetMessage("qdmNoQuantities"));
                    m_QntDisplayMode.Add(ResourceMngr.rsrcGetMessage("qdmQuantities"));
                    m_QntDisplayMode.Add(ResourceMngr.rsrcGetMessage("qdmQuantitiesWithUnit"));
                }

                return m_QntDisplayMode;
            }
        }

        /// <summary>
        /// Both stores use the same suffix but a different prefix. With the file flag set, the
        /// prefix is the application data folder, giving a full file path. Without it, the prefix
        /// is the application name, giving a setting key.
        /// </summary>
        private static string Code
        {
            get
            {
                string cde = "\\MeasurementsLabellingProperties.xml";
                if (ilLIB.AppFlags.MeasurementsLabellingPropertiesInFile)
                    return ILStandardLIB.ilStandardLIB.AppDataFolder + cde;
                else
                    return ILStandardLIB.ilStandardLIB.ApplicationName + cde;
            }
        }

        /// <summary>
        /// Numbering starts at 1 with no prefix. Each label text defaults to its own property name.
        /// </summary>
        private void SetDefaults()
        {
            LabelSize = 1.0d;
            LabelColor = Color.Black;
            LabelNoPrefix = "";
            LabelNoStart = 1;
            ShowAreaDimensions = false;
            QuantitiesDisplayMode = 1;
            LabelsForExtraResults = false;
            UseMsrmntLabel = false;
            HideSideCntr = false;

            CountLabel = "CountLabel";
            LengthLabel = "LengthLabel";
            AreaLabel = "AreaLabel";
        }

        /// <summary>
        /// Copies every stored property one by one, so source must not be null. Any property added
        /// later has to be added here as well as to SetDefaults.
        /// </summary>
        public void CopyFrom(MlProperties source)
        {
            LabelSize = source.LabelSize;
            LabelColor = source.LabelColor;
            LabelNoPrefix = source.LabelNoPrefix;
            LabelNoStart = source.LabelNoStart;
            ShowAreaDimensions = source.ShowAreaDimensions;
            QuantitiesDisplayMode = source.QuantitiesDisplayMode;
            LabelsForExtraResults = source.LabelsForExtraResults;
            UseMsrmntLabel = source.UseMsrmntLabel;
            HideSideCntr = source.HideSideCntr;

            CountLabel = source.CountLabel;
            LengthLabel = source.LengthLabel;
            AreaLabel = source.AreaLabel;
        }

        /// <summary>
        /// With the file flag clear and no global object, nothing is written and no error is
        /// raised.
        /// </summary>
        public void Save()
        {
            MemoryStream memStr = ilLIB.SerializeObject(this);
            if (ilLIB.AppFlags.MeasurementsLabellingPropertiesInFile)
                ilLIB.StreamToFile(memStr, Code);
            else
                if (ilLIB.ApplicationGlobalObject != null)
                    ilLIB.ApplicationGlobalObject.SaveSetting(Code, memStr);
        }

        [LocalizedDescription(typeof(MlProperties), "LabelSize")]
        public double LabelSize { get; set; }

        [LocalizedDescription(typeof(MlProperties), "LabelColor")]
        public Color LabelColor { get; set; }

        [LocalizedDescription(typeof(MlProperties), "LabelNoPrefix")]
        public string LabelNoPrefix { get; set; }

        [LocalizedDescription(typeof(MlProperties), "LabelNoStart")]
        public int LabelNoStart { get; set; }

        [LocalizedDescription(typeof(MlProperties), "ShowAreaDimensions")]
        public bool ShowAreaDimensions { get; set; }

        [LocalizedDescription(typeof(MlProperties), "QuantitiesDisplayMode")]
        public int QuantitiesDisplayMode { get; set; }

        [LocalizedDescription(typeof(MlProperties), "LabelsForExtraResults")]
        public bool LabelsForExtraResults { get; set; }

        [LocalizedDescription(typeof(MlProperties), "UseMsrmntLabel")]
        public bool UseMsrmntLabel { get; set; }

        [LocalizedDescription(typeof(MlProperties), "HideSideCntr")]
        public bool HideSideCntr { get; set; }

        [LocalizedDescription(typeof(MlProperties), "CountLabel")]
        public string CountLabel { get; set; }

        [LocalizedDescription(typeof(MlProperties), "LengthLabel")]
        public string LengthLabel { get; set; }

        [LocalizedDescription(typeof(MlProperties), "AreaLabel")]
        public string AreaLabel { get; set; }
    }
}
