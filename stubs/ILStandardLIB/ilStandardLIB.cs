// Stands in for ILStandardLIB.ilStandardLIB (the maker's low-level helper library): tokens, settings, encryption, folders.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace ILStandardLIB
{
    /// <summary>
    /// Gives the program its helpers for folders, number separators, "Key=Value" token strings,
    /// per-user settings, text encryption and conversions. The token functions share FindToken,
    /// which walks the source one separator-delimited entry at a time and matches the name before
    /// "=" case-insensitively, ignoring surrounding spaces; RemoveToken also drops at most one
    /// adjoining separator. Settings are escaped "key\name=value" lines in Settings.txt under the
    /// per-user application data folder, and each save reads the whole file, sets one entry and
    /// rewrites it. Encrypt and Decrypt take the AES key and IV from SHA-256 hashes of the given
    /// key.
    /// </summary>
    public interface IApplicationGlobalObjectMin
    {
    }

    public static class ilStandardLIB
    {
        public static string ApplicationName { get; set; } = "Extraxion";
        public static IApplicationGlobalObjectMin ApplicationGlobalObject { get; set; }
        public static readonly Guid NullGuid = Guid.Empty;
        public const string CtrlAuxName = "Ctrl_";
        public static bool[] LanguagesActive = { true };
        static readonly string[] Languages = { "en" };

        public static string ApplicationFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static string exnFolder
        {
            get { return ApplicationFolder; }
        }

        // Ends with a separator: callers append a file name to it
        public static string AppDataFolder
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationName);
                Directory.CreateDirectory(dir);
                return dir + Path.DirectorySeparatorChar;
            }
        }

        public static string DecPt4View
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        public static string DecPt4Calc
        {
            get { return "."; }
        }

        public static bool Is64BitMode
        {
            get { return Environment.Is64BitProcess; }
        }

        // Returns the part of s before sep and removes it, with the separator, from s
        public static string StrUpToToken(ref string s, string sep)
        {
            if (s == null) { s = ""; return ""; }
            int i = s.IndexOf(sep, StringComparison.Ordinal);
            if (i < 0) { string all = s; s = ""; return all; }
            string res = s.Substring(0, i);
            s = s.Substring(i + sep.Length);
            return res;
        }

        // Reads the value of key in "Key=Value<sep>Key=Value"; empty when the key is absent
        public static string ReadToken(string key, string source, string sep)
        {
            int start, end;
            return FindToken(key, source, sep, out start, out end) ? source.Substring(start, end - start) : "";
        }

        public static string RemoveToken(string key, string source, string sep)
        {
            int start, end;
            if (!FindToken(key, source, sep, out start, out end)) return source;
            int from = start - key.Length - 1;
            if (end < source.Length) end += sep.Length;
            else if (from >= sep.Length) from -= sep.Length;
            return source.Remove(from, end - from);
        }

        internal static bool FindToken(string key, string source, string sep, out int start, out int end)
        {
            start = end = -1;
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(key)) return false;
            int pos = 0;
            while (pos <= source.Length)
            {
                int next = source.IndexOf(sep, pos, StringComparison.Ordinal);
                if (next < 0) next = source.Length;
                int eq = source.IndexOf('=', pos);
                if (eq >= 0 && eq < next && string.Compare(source.Substring(pos, eq - pos).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    start = eq + 1;
                    end = next;
                    return true;
                }
                pos = next + sep.Length;
            }
            return false;
        }

        // The user's settings ("key\name=value" lines, escaped) in the application's data folder, as the registry
        // keeps them on Windows; Mono's registry would keep them in the home folder, outside the data folder.
        static string SettingsFile { get { return AppDataFolder + "Settings.txt"; } }

        static Dictionary<string, string> LoadSettings()
        {
            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(SettingsFile))
                foreach (string line in File.ReadAllLines(SettingsFile))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) settings[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                }
            return settings;
        }

        static string Escape(string s)
        {
            return s.Replace("%", "%25").Replace("=", "%3D").Replace("\r", "%0D").Replace("\n", "%0A");
        }

        public static void SaveSetting(string regKey, string name, object value, RegistryValueKind kind)
        {
            Dictionary<string, string> settings = LoadSettings();
            settings[regKey + "\\" + name] = Convert.ToString(value, CultureInfo.InvariantCulture);
            File.WriteAllLines(SettingsFile, settings.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }

        public static object ReadSetting(string regKey, string name, object defaultValue, RegistryValueKind kind)
        {
            string val;
            if (!LoadSettings().TryGetValue(regKey + "\\" + name, out val))
                return kind == RegistryValueKind.DWord ? Convert.ToInt32(defaultValue) : kind == RegistryValueKind.String ? Convert.ToString(defaultValue) : defaultValue;
            return kind == RegistryValueKind.DWord ? Convert.ToInt32(val, CultureInfo.InvariantCulture) : val;
        }

        static byte[] KeyBytes(string key, int len)
        {
            using (var sha = SHA256.Create())
            {
                byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
                Array.Resize(ref h, len);
                return h;
            }
        }

        public static string Encrypt(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes(key, 32);
                aes.IV = KeyBytes("iv" + key, 16);
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text)) return "";
            using (var aes = Aes.Create())
            {
                aes.Key = KeyBytes(key, 32);
                aes.IV = KeyBytes("iv" + key, 16);
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static void OpenUri(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
                Process.Start(uri);
        }

        public static MemoryStream StrToStream(string s)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(s ?? ""));
        }

        public static string StreamToStr(MemoryStream stream)
        {
            return stream == null ? "" : Encoding.UTF8.GetString(stream.ToArray());
        }

        public static string ByteArrToStr(byte[] arr)
        {
            return arr == null ? "" : Encoding.UTF8.GetString(arr);
        }

        public static T ObjectToEnum<T>(object value)
        {
            if (value is string)
            {
                int n;
                if (!int.TryParse((string)value, out n)) return (T)Enum.Parse(typeof(T), (string)value, true);
                value = n;
            }
            return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
        }

        // Index of a language ("en", "English" ...) in the languages list, else of the default one, else -1
        public static int LangIndex(string lang, string defaultLang)
        {
            foreach (string l in new[] { lang, defaultLang })
                for (int i = 0; i < Languages.Length; i++)
                    if (!string.IsNullOrEmpty(l) && l.StartsWith(Languages[i], StringComparison.OrdinalIgnoreCase))
                        return i;
            return -1;
        }

        // Handles held by the process (the GDI/USER handle count of the original)
        public static int GetResourcesHandles()
        {
            return Process.GetCurrentProcess().HandleCount;
        }
    }
}
