// Stands in for ILVSLib.ilLIB (the maker's base UI library helper): tokens, conversions, expression text,
// messages, files, serialization and the application's state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using ILStandardLIB;
using RsrcMngr;

namespace ILVSLib
{
    public static partial class ilLIB
    {
        #region Application state

        public static class AppFlags
        {
            public static bool IsStandAlone { get; set; } = true;
            public static bool EnableWPs { get; set; } = true;
            public static bool ShowWPId { get; set; }
            public static bool ShowWPCode { get; set; } = true;
            public static bool ShowWPCodeOnMainForm { get; set; }
            public static string UserGID { get; set; } = Guid.Empty.ToString();
            public static bool UserIsAdmin { get; set; } = true;
            public static bool DisableUsersEdit { get; set; }
            public static int AppTitleId { get; set; }
            public static bool FilterWPNodes { get; set; }
            public static bool Development { get; set; }
            public static bool ShowAutoHideButton { get; set; } = true;
            public static bool EnableExit { get; set; } = true;
            public static bool DisableNewProject { get; set; }
            public static bool DisableDeleteProject { get; set; }
            public static bool DisableImportProject { get; set; }
            public static bool DisableExportProject { get; set; }
            public static bool ShowAboutForm { get; set; } = true;
            public static bool ShowServerName { get; set; }
            public static bool DisableUserIsAlive { get; set; }
            public static bool CalcInTrees { get; set; } = true;
            public static bool MeasurementsLabellingPropertiesInFile { get; set; }
            public static bool ImportDrawingParamsInFile { get; set; }
        }

        public const string pswrdEncryptionKey = "ExtrAXION.pswrd";
        public const string ColorFields = "ColorFields";
        public const string ExpressionFields = "ExpressionFields";
        public const string DockPanelWidth = "DockPanelWidth";
        public const string DockPanelHeight = "DockPanelHeight";
        public const string FloatSize = "FloatSize";

        public static bool DevMode { get { return AppFlags.Development; } }
        public static Form MainForm { get; set; }
        public static ilForm MainFrmIntfc { get { return MainForm as ilForm; } }
        public static IApplicationGlobalObject ApplicationGlobalObject { get; set; }
        public static string LanguageTwoLetters { get; private set; } = "en";
        public static string RunId { get; private set; } = Guid.NewGuid().ToString();
        public static bool EnableGarbageCollection { get; set; } = true;
        public static List<string> UnitTypes { get; } = new List<string> { UnitsLIB.UnitsSystemStr(2), UnitsLIB.UnitsSystemStr(3), UnitsLIB.UnitsSystemStr(4) };

        static string LogFile { get { return ilStandardLIB.AppDataFolder + "exn.log"; } }

        public static void InitializeApplication(bool hosted, string lang, int langIndex = -1)
        {
            if (string.IsNullOrEmpty(lang)) lang = ilAppSettings.AppSettings.Lang;
            LanguageTwoLetters = string.IsNullOrEmpty(lang) ? "en" : lang.Substring(0, Math.Min(2, lang.Length)).ToLowerInvariant();
            RunId = Guid.NewGuid().ToString();
        }

        // No extension assemblies are installed here: the calls succeed with no value, so the program goes its own way
        public static ExtensionOpResult ExtensionServicesCall(extCall call, object data = null)
        {
            return new ExtensionOpResult { Res = true, Value = null };
        }

        public static bool ExtensionServicesExtEnabled(string extName, string extId)
        {
            return false;
        }

        public static void ClearMem()
        {
            if (EnableGarbageCollection)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        public static string ConfigAppSetting(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        public static string EncryptPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? ""))).Replace("-", "");
        }

        public static bool ExportLog()
        {
            if (!File.Exists(LogFile)) File.WriteAllText(LogFile, "");
            string file = GetFileToSave("Log (*.log)|*.log", "exn.log");
            if (file == "") return false;
            File.Copy(LogFile, file, true);
            return true;
        }

        public static bool InputValue(string caption, string label, string type, bool allowEmpty, int width, ref object value)
        {
            return InputValueFrm.GetValue(caption, label, type, allowEmpty, width, ref value);
        }

        #endregion

        #region Tokens

        public static string ReadToken(string key, string source, string sep)
        {
            return ilStandardLIB.ReadToken(key, source, sep);
        }

        public static bool TokenExists(string key, string source, string sep)
        {
            return ilStandardLIB.FindToken(key, source, sep, out _, out _);
        }

        // Sets key to value in "Key=Value<sep>…", adding the token when absent
        public static string WriteToken(string key, string source, string value, string sep)
        {
            int start, end;
            if (ilStandardLIB.FindToken(key, source, sep, out start, out end))
                return source.Substring(0, start) + value + source.Substring(end);
            return string.IsNullOrEmpty(source) ? key + "=" + value : source + (source.EndsWith(sep) ? "" : sep) + key + "=" + value;
        }

        #endregion

        #region Conversions

        public static bool IsNull(object o)
        {
            return o == null || o == DBNull.Value;
        }

        public static string o2s(object o)
        {
            return IsNull(o) ? "" : o.ToString();
        }

        public static double s2d(string s)
        {
            double d;
            return ToDoubleEx(s, out d) ? d : 0;
        }

        public static double o2d(object o)
        {
            if (IsNull(o)) return 0;
            if (o is string) return s2d((string)o);
            return Convert.ToDouble(o, CultureInfo.InvariantCulture);
        }

        public static int s2i(string s, int def)
        {
            int i;
            if (int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            double d;
            return ToDoubleEx(s, out d) ? (int)Math.Round(d) : def;
        }

        public static int o2i(object o, int def = 0)
        {
            if (IsNull(o)) return def;
            if (o is string) return s2i((string)o, def);
            try { return Convert.ToInt32(o, CultureInfo.InvariantCulture); }
            catch (Exception) { return def; }
        }

        public static int ToInt(object o, int def = 0)
        {
            return o2i(o, def);
        }

        public static ulong ToULong(string s, ulong def)
        {
            ulong u;
            return ulong.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out u) ? u : def;
        }

        // Number in the calculation form ("." decimal point) or in the user's form
        public static bool ToDoubleEx(string s, out double d)
        {
            s = (s ?? "").Trim();
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
        }

        public static string d2s(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        // fmt "" gives the number as it is shown; "F=<format>" formats it, e.g. "F=n2"
        public static string Double2Str(object o, string fmt)
        {
            if (IsNull(o)) return "";
            string f = ReadToken("F", fmt, ";");
            return o2d(o).ToString(f == "" ? "G" : f, CultureInfo.CurrentCulture);
        }

        public static Guid GetGuid(object o)
        {
            if (o is Guid) return (Guid)o;
            Guid g;
            return Guid.TryParse(o2s(o), out g) ? g : Guid.Empty;
        }

        public static Guid o2g(object o)
        {
            return GetGuid(o);
        }

        public static bool IsGuid(string s)
        {
            return Guid.TryParse(s, out _);
        }

        public static bool IsZero(double d)
        {
            return Math.Abs(d) < 1e-9;
        }

        public static bool IsNumeric(string s)
        {
            return ToDoubleEx(s, out _);
        }

        public static bool IsASCIILetter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        public static bool IsEqual(string a, string b)
        {
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool ValueModified(DataRow row, string column)
        {
            if (row.RowState == DataRowState.Added) return true;
            if (row.RowState != DataRowState.Modified) return false;
            return !Equals(row[column, DataRowVersion.Original], row[column, DataRowVersion.Current]);
        }

        #endregion

        #region Expression text (the user's form <-> the calculation form)

        public static string Num2Calc(string s)
        {
            return ilStandardLIB.DecPt4View == "." || s == null ? s : s.Replace(ilStandardLIB.DecPt4View, ".");
        }

        public static string Num2View(string s)
        {
            return ilStandardLIB.DecPt4View == "." || s == null ? s : s.Replace(".", ilStandardLIB.DecPt4View);
        }

        // Formulas keep ";" between function arguments in both forms
        public static string Func2Calc(string s)
        {
            return Num2Calc(s);
        }

        public static string Func2Store(string s)
        {
            return Func2Calc(s);
        }

        public static string Func2View(string s)
        {
            if (ilStandardLIB.DecPt4View == "." || s == null) return s;
            return Num2View(s.Replace(",", ";"));
        }

        #endregion

        #region Messages and exceptions

        static string Caption { get { return ResourceMngr.RsrcMngr.AdjustResourceString("{APP}"); } }

        public static void MsgBox(string msg)
        {
            MessageBox.Show(MainForm, msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void MsgBoxRsrc(string key, bool warning = true)
        {
            MessageBox.Show(MainForm, ResourceMngr.GetStrRsrc(key), Caption, MessageBoxButtons.OK, warning ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
        }

        // A message for the user, not an error: HandleExceptions shows it as it is
        public static void MessageException(string msg)
        {
            throw new ApplicationException(msg);
        }

        public static void MessageExceptionRsrc(string key)
        {
            throw new ApplicationException(ResourceMngr.GetStrRsrc(key));
        }

        public static void ThrowException(string msg)
        {
            throw new Exception(msg);
        }

        public static void ThrowExceptionSNH(string msg)
        {
            throw new Exception("Should not happen: " + msg);
        }

        public static void ThrowExceptionNIY(string msg)
        {
            throw new NotImplementedException("Not implemented yet: " + msg);
        }

        public static void HandleExceptions(Exception ex, bool showMessage = true, bool log = true)
        {
            // the fault itself, not the wrapper of the reflection call (MainFrmActions.ItemClick) that met it
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            if (log)
                File.AppendAllText(LogFile, string.Format("{0:u} {1}{2}", DateTime.Now, ex, Environment.NewLine));
            if (!showMessage) return;
            if (ex is ApplicationException)
                MessageBox.Show(MainForm, ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(MainForm, ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Files

        // the file in the program the system opens it with; a file that is not here is refused with its name
        public static void OpenFile(string file)
        {
            if (!File.Exists(file))
            {
                MsgBox(string.Format(ResourceMngr.GetStrRsrc("FileNotFound"), file));
                return;
            }
            Process.Start(file);
        }

        // "" when the user cancels or the file is open in another program (msgKey is then shown)
        public static string GetFileToSave(string filter, string defaultName, string msgKey = null)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = filter, FileName = defaultName ?? "" })
            {
                if (dlg.ShowDialog(MainForm) != DialogResult.OK) return "";
                if (File.Exists(dlg.FileName) && IsFileOpen(dlg.FileName))
                {
                    MsgBoxRsrc(msgKey ?? "FileIsOpen");
                    return "";
                }
                return dlg.FileName;
            }
        }

        public static string GetFileToOpen(string filter)
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = filter })
                return dlg.ShowDialog(MainForm) == DialogResult.OK ? dlg.FileName : "";
        }

        static readonly char[] IllegalFileNameChars = "\\/:*?\"<>|".ToCharArray();

        public static bool IsValidFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(IllegalFileNameChars) < 0;
        }

        public static string SubstituteIllegalChars(string name)
        {
            foreach (char c in IllegalFileNameChars) name = name.Replace(c, '_');
            return name;
        }

        public static bool IsFileOpen(string file)
        {
            try
            {
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) return false;
            }
            catch (IOException) { return true; }
        }

        public static void StreamToFile(MemoryStream stream, string file)
        {
            File.WriteAllBytes(file, stream.ToArray());
        }

        public static MemoryStream StreamFromFile(string file)
        {
            return File.Exists(file) ? new MemoryStream(File.ReadAllBytes(file)) : null;
        }

        public static void DeleteEmptyDirs(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (string d in Directory.GetDirectories(dir)) DeleteEmptyDirs(d);
            if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
        }

        #endregion

        #region Serialization

        // <Object Type="…"><Property Name="…">invariant text</Property>…</Object>, read by ObjectSerialization.ObjectDeserializer
        public static MemoryStream SerializeObject(object obj)
        {
            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { CloseOutput = false }))
            {
                w.WriteStartElement("Object");
                w.WriteAttributeString("Type", obj.GetType().FullName);
                foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 || p.IsDefined(typeof(ObjectSerialization.SerializeIgnore), true)) continue;
                    TypeConverter tc = TypeDescriptor.GetConverter(p.PropertyType);
                    if (!tc.CanConvertFrom(typeof(string))) continue;
                    object v = p.GetValue(obj, null);
                    if (v == null) continue;
                    w.WriteStartElement("Property");
                    w.WriteAttributeString("Name", p.Name);
                    w.WriteString(tc.ConvertToInvariantString(v));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            ms.Position = 0;
            return ms;
        }

        public static MemoryStream MscSerializeObject<T>(T obj, Type[] extraTypes)
        {
            MemoryStream ms = new MemoryStream();
            new XmlSerializer(typeof(T), extraTypes ?? new Type[0]).Serialize(ms, obj);
            ms.Position = 0;
            return ms;
        }

        public static T MscDeSerializeObject<T>(MemoryStream stream, Type[] extraTypes)
        {
            stream.Position = 0;
            return (T)new XmlSerializer(typeof(T), extraTypes ?? new Type[0]).Deserialize(stream);
        }

        // One column per public property of T, except those marked [IncludeInTableIgnore]; a colour is kept as its ARGB number
        public static DataTable ToDataTable<T>(this IEnumerable<T> items, string tableName)
        {
            DataTable t = new DataTable(tableName);
            List<PropertyInfo> props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(IncludeInTableIgnore), true)).ToList();
            foreach (PropertyInfo p in props)
            {
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                t.Columns.Add(p.Name, type == typeof(System.Drawing.Color) ? typeof(int) : type);
            }
            foreach (T item in items)
                t.Rows.Add(props.Select(p => p.GetValue(item, null)).Select(v => v is System.Drawing.Color ? ((System.Drawing.Color)v).ToArgb() : v ?? DBNull.Value).ToArray());
            return t;
        }

        #endregion

        #region Controls

        public static bool InDesignMode(Control ctrl)
        {
            for (Control c = ctrl; c != null; c = c.Parent)
                if (c.Site != null && c.Site.DesignMode) return true;
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }

        // True when ctrl is, or holds, the form's active control
        public static bool IsActiveControl(Control ctrl, Form form)
        {
            if (ctrl == null || form == null) return false;
            for (Control c = form.ActiveControl; c != null; c = (c as ContainerControl)?.ActiveControl)
                if (c == ctrl || ctrl.Contains(c)) return true;
            return false;
        }

        #endregion
    }
}
