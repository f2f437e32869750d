// Stands in for DataTableExtensions.AsDataView of System.Data.DataSetExtensions, which Mono leaves unimplemented
// (it throws PlatformNotSupportedException). Declared in the program's namespace, so its calls bind here first.
using System.Data;

namespace ObroRel
{
    public static class MonoDataSetExtensions
    {
        // a view of all the rows of the table, as the framework's
        public static DataView AsDataView(this DataTable table)
        {
            return new DataView(table);
        }
    }
}
