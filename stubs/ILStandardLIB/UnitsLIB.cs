// Stands in for ILStandardLIB.UnitsLIB (the maker's unit conversion over the library's unit tables).
// UnitAliases columns: Unit (a unit's name), BaseUnit (the unit of its type that Factor refers to: m, m2, m3 ...),
// Factor (size of one Unit in BaseUnit), UnitType (1 count, 2 length, 3 area, 4 volume, 5 weight).
// BaseToDisplayUnit columns: UnitsSystem (0 metric, 1 imperial), UnitType, BaseUnit (a unit as stored),
// DisplayUnit (as shown), IsDefault. The program's units systems are VectorDraw's: 2 decimal (metric),
// 3 engineering, 4 architectural (imperial); it has scales and a scale page for these three only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ILStandardLIB
{
    public static class UnitsLIB
    {
        static readonly string[] UnitsSystems = { "Decimal", "Engineering", "Architectural" };

        static IEnumerable<DataRow> Rows(object table)
        {
            DataTable t = table as DataTable;
            return t == null ? Enumerable.Empty<DataRow>() : t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
        }

        static bool Same(object a, string b)
        {
            return string.Compare(Convert.ToString(a), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase) == 0;
        }

        static DataRow AliasRow(DataTable unitAliases, string unit)
        {
            return Rows(unitAliases).FirstOrDefault(r => Same(r["Unit"], unit));
        }

        static IEnumerable<DataRow> SystemRows(object baseToDisplay, int unitsSystem, int unitType)
        {
            int system = unitsSystem == 2 ? 0 : 1;
            return Rows(baseToDisplay).Where(r => Convert.ToInt32(r["UnitsSystem"]) == system && Convert.ToInt32(r["UnitType"]) == unitType);
        }

        // The unit as stored: another name of a unit (factor 1 to its base unit) gives that unit
        public static string GetBaseUnit(DataTable unitAliases, string unit)
        {
            DataRow r = AliasRow(unitAliases, unit);
            if (r == null) return unit;
            return Convert.ToDouble(r["Factor"]) == 1 ? r["BaseUnit"].ToString() : r["Unit"].ToString();
        }

        public static string GetDisplayUnit(object baseToDisplay, string unit)
        {
            DataRow r = Rows(baseToDisplay).FirstOrDefault(x => Same(x["BaseUnit"], unit));
            return r == null ? unit : r["DisplayUnit"].ToString();
        }

        public static int UnitType(DataTable unitAliases, string unit)
        {
            DataRow r = AliasRow(unitAliases, unit);
            return r == null ? 0 : Convert.ToInt32(r["UnitType"]);
        }

        // The length of the base length unit that a unit of length, area or volume is made of (cm2 -> 0.01);
        // the factor itself for a unit of another kind
        static double LinearFactor(DataRow r)
        {
            int type = Convert.ToInt32(r["UnitType"]);
            double factor = Convert.ToDouble(r["Factor"]);
            return type >= 2 && type <= 4 ? System.Math.Pow(factor, 1.0 / (type - 1)) : factor;
        }

        // Factor between the lengths that the units are made of: m -> cm = 100, and m2 -> cm2 = 100 too; the callers
        // raise it to the power of the measurement type less one (m2 -> cm2: 100^2 = 10000)
        public static double UnitToUnitCoef(DataTable unitAliases, string from, string to)
        {
            DataRow f = AliasRow(unitAliases, from), t = AliasRow(unitAliases, to);
            if (f == null || t == null)
            {
                if (Same(from, to)) return 1;
                throw new ArgumentException(string.Format("Unknown unit: {0}", f == null ? from : to));
            }
            int fType = Convert.ToInt32(f["UnitType"]), tType = Convert.ToInt32(t["UnitType"]);
            if (fType != tType && !(fType >= 2 && fType <= 4 && tType >= 2 && tType <= 4))
                throw new ArgumentException(string.Format("Units {0} and {1} are not of the same kind", from, to));
            return LinearFactor(f) / LinearFactor(t);
        }

        // The unit of the given type (2 length, 3 area, 4 volume) made of the same length as unit: cm -> cm2 for 3
        public static string UnitOfType(DataTable unitAliases, string unit, int type)
        {
            DataRow r = AliasRow(unitAliases, unit);
            int unitType = r == null ? 0 : Convert.ToInt32(r["UnitType"]);
            if (unitType < 2 || unitType > 4 || type < 2 || type > 4) return unit;
            double factor = System.Math.Pow(Convert.ToDouble(r["Factor"]), (type - 1) / (double)(unitType - 1));
            DataRow match = Rows(unitAliases).FirstOrDefault(x => Convert.ToInt32(x["UnitType"]) == type
                && System.Math.Abs(Convert.ToDouble(x["Factor"]) - factor) <= 1e-9 * factor);
            return match == null ? unit : GetBaseUnit(unitAliases, match["Unit"].ToString());
        }

        // Unit of a measurement of msrmntType made on a drawing in drawingUnit, in display form
        public static string StandardUnit(DataTable unitAliases, object baseToDisplay, int unitsSystem, string drawingUnit, int msrmntType)
        {
            string unit = string.IsNullOrEmpty(drawingUnit) ? DefaultLinearUnit(baseToDisplay, unitsSystem) : GetBaseUnit(unitAliases, drawingUnit);
            return GetDisplayUnit(baseToDisplay, UnitOfType(unitAliases, unit, msrmntType));
        }

        // The length units of a units system, in display form, separated by ";"
        public static string StandardUnits(object baseToDisplay, int unitsSystem)
        {
            return string.Join(";", SystemRows(baseToDisplay, unitsSystem, 2).Select(r => r["DisplayUnit"].ToString()));
        }

        public static string DefaultLinearUnit(object baseToDisplay, int unitsSystem)
        {
            List<DataRow> rows = SystemRows(baseToDisplay, unitsSystem, 2).ToList();
            DataRow r = rows.FirstOrDefault(x => Convert.ToBoolean(x["IsDefault"])) ?? rows.FirstOrDefault();
            if (r == null) throw new InvalidOperationException(string.Format("No length unit for units system {0}", unitsSystem));
            return r["BaseUnit"].ToString();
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
