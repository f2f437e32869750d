/*
 * Holds drawing-import settings and persists them either as a file in the application data folder
 * or as a named setting of the application global object, depending on one application flag. The
 * same flag picks the storage key in Code, so Save and Load meet in the same place only while the
 * flag is unchanged. Load falls back to default values when nothing is stored, and CloneGlobal
 * copies the stored values into an existing instance.
 */
using ILVSLib;
using System;
using System.IO;
using System.Reflection;
using ILStandardLIB;

namespace ObroRel
{
    /// <summary>
    /// Save passes the whole object to ilLIB.SerializeObject.
    /// </summary>
    [Serializable]
    public class ImportDrawingParams
    {
        public static ImportDrawingParams Load()
        {
            ImportDrawingParams obj = null;
            MemoryStream ms = null;
            if (ilLIB.AppFlags.ImportDrawingParamsInFile)
            {
                // A missing file is not an error; ms stays null and defaults are used.
                if (File.Exists(Code))
                    ms = ilLIB.StreamFromFile(Code);
            }
            else
            {
                if (ilLIB.ApplicationGlobalObject != null)
                    ms = ilLIB.ApplicationGlobalObject.ReadSetting(Code) as MemoryStream;
            }
            if (ms == null)
            {
                obj = new ImportDrawingParams();
                obj.SetDefaults();
            }
            else
            {
                // The deserializer is given the executing assembly's name; if the result is not an
                // ImportDrawingParams, the as cast makes the method return null.
                ObjectSerialization.ObjectDeserializer od =
                      new ObjectSerialization.ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
                obj = od.Deserialize(ms) as ImportDrawingParams;
            }

            return obj;
        }

        private static string Code
        {
            get
            {
                // With the flag set, the key is the app data folder path followed by this name;
                // otherwise the application name is the prefix.
                var key = "\\ImportDrawingParams.xml";
                if (ilLIB.AppFlags.ImportDrawingParamsInFile)
                    return ilStandardLIB.AppDataFolder + key;
                else
                    return ilStandardLIB.ApplicationName + key;
            }
        }

        public ImportDrawingParams()
        {
            // Defaults are set in the constructor, so a new instance is usable without calling
            // Load.
            SetDefaults();
        }

        private void SetDefaults()
        {
            Pln2PointDist = 0.1;
            TextWidthFactor = 0.8;
            TextHeightFactor = 0.8;
            CheckWithPreviousNo = 10;
            MaxEntitiesNo = 300000;
            IgnorePoints = true;
            Dpi = 200;
            ConvertWhiteElements = true;
        }

        public void Save()
        {
            MemoryStream ms = ilLIB.SerializeObject(this);
            // The store is chosen by the same flag as Code; nothing is saved when the flag is off
            // and there is no application global object.
            if (ilLIB.AppFlags.ImportDrawingParamsInFile)
                ilLIB.StreamToFile(ms, Code);
            else
                if (ilLIB.ApplicationGlobalObject != null)
                ilLIB.ApplicationGlobalObject.SaveSetting(Code, ms);
        }

        public void CloneGlobal()
        {
            // Reads the stored settings, or defaults, and copies each value over this instance;
            // any new property has to be copied here too.
            ImportDrawingParams obj = Load();
            Pln2PointDist = obj.Pln2PointDist;
            TextWidthFactor = obj.TextWidthFactor;
            TextHeightFactor = obj.TextHeightFactor;
            CheckWithPreviousNo = obj.CheckWithPreviousNo;
            MaxEntitiesNo = obj.MaxEntitiesNo;
            IgnorePoints = obj.IgnorePoints;
            Dpi = obj.Dpi;
            ConvertWhiteElements = obj.ConvertWhiteElements;
        }

        /// <summary>
        /// Each description is looked up by the property's own name.
        /// </summary>
        [LocalizedDescription(typeof(ImportDrawingParams), "Pln2PointDist")]
        public double Pln2PointDist { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "TextWidthFactor")]
        public double TextWidthFactor { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "TextHeightFactor")]
        public double TextHeightFactor { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "CheckWithPreviousNo")]
        public int CheckWithPreviousNo { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "MaxEntitiesNo")]
        public int MaxEntitiesNo { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "IgnorePoints")]
        public bool IgnorePoints { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "Dpi")]
        public int Dpi { get; set; }

        [LocalizedDescription(typeof(ImportDrawingParams), "ConvertWhiteElements")]
        public bool ConvertWhiteElements { get; set; }
    }
}
