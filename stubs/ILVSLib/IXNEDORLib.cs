// Stands in for IXNEDORLib, the second copy of ILVSLib's names (the maker's base UI library) that some files name.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace IXNEDORLib
{
    public class ilFormDialog : ILVSLib.ilFormDialog
    {
        public ilFormDialog()
        {
        }

        public ilFormDialog(Guid operationId) : base(operationId)
        {
        }
    }

    public static class ilLIB
    {
        public static List<string> UnitTypes { get { return ILVSLib.ilLIB.UnitTypes; } }
        public static int o2i(object o, int def = 0) { return ILVSLib.ilLIB.o2i(o, def); }
        public static void ExportFormControls(string xlsFile, Control form, BarManager bm) { ILVSLib.ilLIB.ExportFormControls(xlsFile, form, bm); }
    }
}
