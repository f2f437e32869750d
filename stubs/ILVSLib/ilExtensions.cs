// Stands in for the extension methods of ILVSLib (the maker's base UI library) on strings, objects, numbers and data.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ILStandardLIB;
using RsrcMngr;

namespace ILVSLib
{
    public static class ilExtensions
    {
        public static string ReadToken(this string source, string key, string sep) { return ilLIB.ReadToken(key, source, sep); }
        public static string WriteToken(this string source, string key, string value, string sep) { return ilLIB.WriteToken(key, source, value, sep); }
        public static bool TokenExists(this string source, string key, string sep) { return ilLIB.TokenExists(key, source, sep); }
        public static string Num2Calc(this string s) { return ilLIB.Num2Calc(s); }
        public static string Num2View(this string s) { return ilLIB.Num2View(s); }
        public static string Func2Calc(this string s) { return ilLIB.Func2Calc(s); }
        public static string Func2View(this string s) { return ilLIB.Func2View(s); }
        public static string Func2Store(this string s) { return ilLIB.Func2Store(s); }
        public static bool IsEqual(this string a, string b) { return ilLIB.IsEqual(a, b); }
        public static double s2d(this string s) { return ilLIB.s2d(s); }
        public static int s2i(this string s, int def) { return ilLIB.s2i(s, def); }
        public static int ToInt(this object o, int def = 0) { return ilLIB.ToInt(o, def); }
        public static ulong ToULong(this string s, ulong def = 0) { return ilLIB.ToULong(s, def); }
        public static bool ToDoubleEx(this string s, out double d) { return ilLIB.ToDoubleEx(s, out d); }
        public static bool IsNumeric(this string s) { return ilLIB.IsNumeric(s); }
        public static bool IsGuid(this string s) { return ilLIB.IsGuid(s); }
        public static MemoryStream StrToStream(this string s) { return ilStandardLIB.StrToStream(s); }
        public static string StreamToStr(this MemoryStream stream) { return ilStandardLIB.StreamToStr(stream); }

        // The settings key that keeps the control's layout for the application app
        public static string CtrlRegKey(this Control c, string app) { return @"Layout\" + app + @"\" + c.Name; }

        // Integer value; with raiseError false an invalid text gives 0
        public static int toInt(this string s, bool raiseError = true)
        {
            int i;
            if (int.TryParse((s ?? "").Trim(), out i)) return i;
            if (raiseError) throw new FormatException(string.Format("'{0}' is not an integer", s));
            return 0;
        }

        public static bool IsInteger(this string s)
        {
            return int.TryParse((s ?? "").Trim(), out _);
        }

        public static string ReverseStr(this string s)
        {
            char[] c = (s ?? "").ToCharArray();
            Array.Reverse(c);
            return new string(c);
        }

        // The part of s before sep (all of s when sep is absent)
        public static string StrUpToToken(this string s, string sep)
        {
            return ilStandardLIB.StrUpToToken(ref s, sep);
        }

        public static bool In(this string s, bool ignoreCase, params string[] values)
        {
            return values.Any(v => string.Compare(s, v, ignoreCase) == 0);
        }

        public static void MsgBoxRsrc(this string key, bool warning = true) { ilLIB.MsgBoxRsrc(key, warning); }
        public static string rsrcGetMessage(this string key) { return ResourceMngr.rsrcGetMessage(key); }
        public static void OpenFile(this string file) { ilLIB.OpenFile(file); }

        public static T ObjectToEnum<T>(this object o) { return ilStandardLIB.ObjectToEnum<T>(o); }
        public static double o2d(this object o) { return ilLIB.o2d(o); }
        public static Guid o2g(this object o) { return ilLIB.o2g(o); }
        public static int o2i(this object o, int def = 0) { return ilLIB.o2i(o, def); }
        public static string o2s(this object o) { return ilLIB.o2s(o); }
        public static Guid GetGuid(this object o) { return ilLIB.GetGuid(o); }
        public static bool IsNumber(this object o) { return o is double || o is float || o is decimal || o is int || o is long || o is short; }
        public static string d2s(this double d) { return ilLIB.d2s(d); }

        public static void DeleteRows(this DataTable t)
        {
            foreach (DataRow r in t.Rows.Cast<DataRow>().ToList())
                if (r.RowState != DataRowState.Deleted) r.Delete();
        }

        public static void DeleteRows(this DataRow[] rows)
        {
            foreach (DataRow r in rows)
                if (r.RowState != DataRowState.Deleted) r.Delete();
        }

        // True when a table, other than those listed ("," or ";" separated), has changes
        public static bool IsModified(this DataSet ds, string tablesToIgnore)
        {
            string[] ignore = (tablesToIgnore ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            return ds.Tables.Cast<DataTable>().Any(t => !ignore.Contains(t.TableName, StringComparer.OrdinalIgnoreCase) && t.GetChanges() != null);
        }

        public static MemoryStream MscSerializeObject<T>(this T obj, params Type[] extraTypes) { return ilLIB.MscSerializeObject(obj, extraTypes); }
        public static T MscDeSerializeObject<T>(this MemoryStream stream, params Type[] extraTypes) { return ilLIB.MscDeSerializeObject<T>(stream, extraTypes); }
    }
}
