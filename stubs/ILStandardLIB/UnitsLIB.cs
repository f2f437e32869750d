// Stands in for ILStandardLIB.UnitsLIB (the maker's unit conversion over the library's unit tables).
// UnitAliases columns: UAAlias (name as typed), UAUnit (base unit), UAType (2 length, 3 area, 4 volume),
// UACoef (size of one UAUnit in m, m2 or m3), UALinearUnit (the length unit of UAUnit's family).
// BaseToDisplayUnit columns: BDUnit (base unit), BDDisplayUnit, BDUnitsSystem (2 decimal, 3 engineering ...),
// BDUnitType (as UAType), BDDefault (1 for the default unit of its system and type).
using System;
using System.Collections.Generic;
using System.Data;

namespace ILStandardLIB
{
    public static class UnitsLIB
    {
        static readonly string[] UnitsSystems = { "Decimal", "Engineering", "Architectural", "Fractional" };

        static DataRow AliasRow(DataTable unitAliases, string unit)
        {
            if (unitAliases == null || string.IsNullOrEmpty(unit)) return null;
            foreach (DataRow r in unitAliases.Rows)
                if (r.RowState != DataRowState.Deleted && string.Compare(r["UAAlias"].ToString(), unit.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                    return r;
            return null;
        }

        static IEnumerable<DataRow> DisplayRows(object baseToDisplay)
        {
            DataTable t = baseToDisplay as DataTable;
            if (t == null) yield break;
            foreach (DataRow r in t.Rows)
                if (r.RowState != DataRowState.Deleted) yield return r;
        }

        public static string GetBaseUnit(DataTable unitAliases, string unit)
        {
            DataRow r = AliasRow(unitAliases, unit);
            return r == null ? unit : r["UAUnit"].ToString();
        }

        public static string GetDisplayUnit(object baseToDisplay, string unit)
        {
            foreach (DataRow r in DisplayRows(baseToDisplay))
                if (string.Compare(r["BDUnit"].ToString(), unit, StringComparison.OrdinalIgnoreCase) == 0)
                    return r["BDDisplayUnit"].ToString();
            return unit;
        }

        public static int UnitType(DataTable unitAliases, string unit)
        {
            DataRow r = AliasRow(unitAliases, unit);
            return r == null ? 0 : Convert.ToInt32(r["UAType"]);
        }

        // Factor that turns a quantity in unit "from" into one in unit "to" (m -> cm = 100)
        public static double UnitToUnitCoef(DataTable unitAliases, string from, string to)
        {
            DataRow f = AliasRow(unitAliases, from), t = AliasRow(unitAliases, to);
            if (f == null || t == null)
            {
                if (string.Compare(from, to, StringComparison.OrdinalIgnoreCase) == 0) return 1;
                throw new ArgumentException(string.Format("Unknown unit: {0}", f == null ? from : to));
            }
            if (Convert.ToInt32(f["UAType"]) != Convert.ToInt32(t["UAType"]))
                throw new ArgumentException(string.Format("Units {0} and {1} are not of the same kind", from, to));
            return Convert.ToDouble(f["UACoef"]) / Convert.ToDouble(t["UACoef"]);
        }

        // The unit of the given type (2 length, 3 area ...) in the family of unit, in display form
        public static string UnitOfType(DataTable unitAliases, string unit, int type)
        {
            DataRow r = AliasRow(unitAliases, unit);
            if (r == null) return unit;
            string linear = r["UALinearUnit"].ToString();
            foreach (DataRow a in unitAliases.Rows)
                if (a.RowState != DataRowState.Deleted && Convert.ToInt32(a["UAType"]) == type
                    && string.Compare(a["UALinearUnit"].ToString(), linear, StringComparison.OrdinalIgnoreCase) == 0
                    && string.Compare(a["UAAlias"].ToString(), a["UAUnit"].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    return a["UAUnit"].ToString();
            return unit;
        }

        // Unit of a measurement of msrmntType made on a drawing in drawingUnit, in display form
        public static string StandardUnit(DataTable unitAliases, object baseToDisplay, int unitsSystem, string drawingUnit, int msrmntType)
        {
            string unit = GetBaseUnit(unitAliases, drawingUnit);
            if (string.IsNullOrEmpty(unit)) unit = DefaultLinearUnit(baseToDisplay, unitsSystem);
            return GetDisplayUnit(baseToDisplay, UnitOfType(unitAliases, unit, msrmntType));
        }

        // The linear units of a units system, in display form, separated by ";"
        public static string StandardUnits(object baseToDisplay, int unitsSystem)
        {
            List<string> units = new List<string>();
            foreach (DataRow r in DisplayRows(baseToDisplay))
                if (Convert.ToInt32(r["BDUnitsSystem"]) == unitsSystem && Convert.ToInt32(r["BDUnitType"]) == 2)
                    units.Add(r["BDDisplayUnit"].ToString());
            return string.Join(";", units);
        }

        public static string DefaultLinearUnit(object baseToDisplay, int unitsSystem)
        {
            string first = null;
            foreach (DataRow r in DisplayRows(baseToDisplay))
                if (Convert.ToInt32(r["BDUnitsSystem"]) == unitsSystem && Convert.ToInt32(r["BDUnitType"]) == 2)
                {
                    if (Convert.ToInt32(r["BDDefault"]) == 1) return r["BDUnit"].ToString();
                    if (first == null) first = r["BDUnit"].ToString();
                }
            return first ?? "m";
        }

        public static int UnitsSystemInt(string unitsSystem)
        {
            int n;
            if (int.TryParse(unitsSystem, out n)) return n;
            int i = Array.FindIndex(UnitsSystems, s => string.Compare(s, unitsSystem, StringComparison.OrdinalIgnoreCase) == 0);
            return i < 0 ? 2 : i + 2;
        }

        public static string UnitsSystemStr(int unitsSystem)
        {
            return unitsSystem >= 2 && unitsSystem - 2 < UnitsSystems.Length ? UnitsSystems[unitsSystem - 2] : UnitsSystems[0];
        }
    }
}
