// Stands in for Extensions.StringExtensions (the maker's string helpers).
using System.Globalization;

namespace Extensions
{
    public static class StringExtensions
    {
        // Value of key in "Key=Value<sep>Key=Value"; empty when absent
        public static string ReadToken(string data, string key, string sep)
        {
            return ILStandardLIB.ilStandardLIB.ReadToken(key, data, sep);
        }

        // Number written with "." or "," as decimal point; 0 when empty or not a number
        public static double ToDoubleV2(this string s)
        {
            double d;
            return double.TryParse((s ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static int ToIntegerV2(this string s)
        {
            int i;
            return int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)System.Math.Round(s.ToDoubleV2());
        }
    }
}
