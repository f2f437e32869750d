/*
 * Extension methods store and read measurement values as extended properties on drawing
 * primitives, naming each property after a MsrmntXPropsEnum member plus an optional suffix. Values
 * are saved as trimmed strings. They are read back as text and converted to int, ulong or double.
 * FigType and FigIsTemp read two figure-level flags with their own defaults.
 */
using System;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

using ILVSLib;


namespace ObroRel.Measurements.Common
{
    public static class MsrmntXProps
    {
        #region ---------------------------------------------------  Private methods

        /// <summary>
        /// The suffix is appended as is and a null suffix adds nothing, so FigType with ext "_2"
        /// gives the name "FigType_2".
        /// </summary>
        private static string XPropName(MsrmntXPropsEnum xprop, string ext) { return xprop.ToString() + (ext == null ? string.Empty : ext); }

        #endregion ------------------------------------------------  Private methods


        #region ---------------------------------------------------  Public methods

        public static void SetMsrmntXProp(this vdPrimary pm, MsrmntXPropsEnum xprop, Object value, string ext = null)
        {
            // An empty ToString() result is stored as an empty string; any other result is trimmed
            // first.
            string s = string.IsNullOrEmpty(value.ToString()) ? string.Empty : value.ToString().Trim();
            // Numeric values are also passed through Num2Calc before they are stored.
            if (value.IsNumber()) s = s.Num2Calc();
            pm.SetXProp(XPropName(xprop, ext), s);
        }

        public static void DeleteMsrmntXProp(this vdPrimary pm, MsrmntXPropsEnum xprop, string ext = null)
        {
            // Deleting a property that is not present does nothing.
            vdXProperty res = pm.XProperties.FindName(XPropName(xprop, ext));
            if (res != null) pm.XProperties.RemoveItem(res);
        }

        public static string GetMsrmntXPropStr(this vdPrimary pm, MsrmntXPropsEnum xprop, string ext = null)
        { return pm.GetXPropStr(XPropName(xprop, ext)); }

        public static int GetMsrmntXPropInt(this vdPrimary pm, MsrmntXPropsEnum xprop, string ext = null)
        { return pm.GetXPropStr(XPropName(xprop, ext)).ToInt(0); }

        public static ulong GetMsrmntXPropLong(this vdPrimary pm, MsrmntXPropsEnum xprop, string ext = null)
        { return pm.GetXPropStr(XPropName(xprop, ext)).ToULong(0); }

        public static double GetMsrmntXPropDouble(this vdPrimary pm, MsrmntXPropsEnum xprop, string ext = null)
        { return pm.GetXPropStr(XPropName(xprop, ext)).s2d(); }

        #endregion ------------------------------------------------  Public methods


        #region ---------------------------------------------------  Static methods

        /// <summary>
        /// A figura tipusa (ha nincs beállítva, akkor 1)
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static int FigType(this vdFigure fig)
        {
            // A null figure yields 0. A figure whose FigType property is missing or empty yields
            // 1. Otherwise the stored text is parsed with s2i(0).
            if (fig == null) return 0;
            string fs = fig.GetXPropStr(MsrmntXPropsEnum.FigType.ToString());
            if (!string.IsNullOrEmpty(fs))
                return fs.s2i(0);
            return 1;
        }

        /// <summary>
        /// A figura ideiglenes-e (ha nincs beállítva, akkor hamis)
        /// </summary>
        /// <param name="fig"></param>
        /// <returns></returns>
        public static bool FigIsTemp(this vdFigure fig)
        {
            if (fig == null) return false;
            // True only when the stored FigIsTemp text converts through ToInt(0) to 1; a null
            // figure gives false.
            return fig.GetMsrmntXPropInt(MsrmntXPropsEnum.FigIsTemp) == 1;
        }

        #endregion ------------------------------------------------  Static methods
    }
}
