// Stands in for RsrcMngr (the maker's resource manager): texts from the English strings file embedded from
// src/Resources/Strings.txt ("Key=Text" lines, "[Category]" sections, "\n" for a line break); images are blank placeholders.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace RsrcMngr
{
    /// <summary>
    /// Texts are found by category and key in an index built once, on first use, from the embedded
    /// file, and an unknown key falls back to the key itself. Image requests get placeholder
    /// images.
    /// </summary>
    public static class exnConsts
    {
        public const string XLSFileFilter = "Excel (*.xlsx)|*.xlsx";
    }

    public static class ResourceMngr
    {
        public static ExnRsrcMngr RsrcMngr { get; } = new ExnRsrcMngr();

        public static string GetStrRsrc(string key)
        {
            return rsrcGet("", key);
        }

        public static string rsrcGetMessage(string key)
        {
            return rsrcGet("", key);
        }

        public static string rsrcGet(string category, string key)
        {
            return RsrcMngr.Find(category, key) ?? key ?? "";
        }

        public static string rsrcGetFromRow(DataRow row)
        {
            return row["Text"].ToString();
        }
    }

    public class ExnRsrcMngr
    {
        DataTable m_Strings;
        readonly Dictionary<string, string> m_Index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ResourceManager RsrcManager { get; } = new PlaceholderResourceManager();

        // Columns Categ, Name, Text; the general strings have Categ ""
        public DataTable ResourceStrings
        {
            get
            {
                if (m_Strings == null) Load();
                return m_Strings;
            }
        }

        void Load()
        {
            DataTable t = new DataTable("ResourceStrings");
            t.Columns.Add("Categ");
            t.Columns.Add("Name");
            t.Columns.Add("Text");
            string categ = "";
            using (Stream s = typeof(ExnRsrcMngr).Assembly.GetManifestResourceStream("ObroRel.Strings.txt"))
            using (StreamReader r = new StreamReader(s))
                for (string line = r.ReadLine(); line != null; line = r.ReadLine())
                {
                    if (line.StartsWith("[") && line.EndsWith("]")) categ = line.Substring(1, line.Length - 2);
                    else if (line.Length > 0 && !line.StartsWith("#") && line.IndexOf('=') > 0)
                    {
                        int i = line.IndexOf('=');
                        string text = line.Substring(i + 1).Replace("\\n", "\n");
                        t.Rows.Add(categ, line.Substring(0, i), text);
                        m_Index[categ + "|" + line.Substring(0, i)] = text;
                    }
                }
            m_Strings = t;
        }

        // The text of key in category, null when the file has none
        internal string Find(string category, string key)
        {
            if (m_Strings == null) Load();
            string text;
            return m_Index.TryGetValue((category ?? "") + "|" + key, out text) ? AdjustResourceString(text) : null;
        }

        public string AdjustResourceString(string s)
        {
            return s.Replace("{APP}", "ExtrAXION");
        }

        // Adds a blank 16x16 image, keyed by name, for each ";"-separated name
        public ImageList LoadImages(ImageList target, string names)
        {
            if (target == null) target = new ImageList();
            foreach (string name in names.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (!target.Images.ContainsKey(name))
                    target.Images.Add(name, new Bitmap(16, 16));
            return target;
        }

        class PlaceholderResourceManager : ResourceManager
        {
            static readonly HashSet<string> Icons = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "costos2d", "Extraxion", "KM", "QTOBooster" };

            public override object GetObject(string name)
            {
                return GetObject(name, null);
            }

            /// <summary>
            /// System.Resources.ResourceManager.GetObject returns null for a name it has no
            /// resource for. This stub never does: it returns an application icon for the four
            /// listed names and a new blank 16x16 bitmap for any other name.
            /// </summary>
            public override object GetObject(string name, CultureInfo culture)
            {
                if (Icons.Contains(name)) return new Icon(SystemIcons.Application, 32, 32);
                return new Bitmap(16, 16);
            }
        }
    }
}
namespace RsrcMngr.ExnResourceManager { }
