/*
 * Mutable holder of two Guid identifiers, an integer type code and two strings, with no logic or
 * validation.
 */
using System;

namespace ObroRel.Project.PanelControls.Actions
{
    public class MsrmntActionInfo
    {
        public Guid SheetId { get; set; }
        public Guid MsrmntId { get; set; }
        public int MsrmntType { get; set; }
        public string  MsrmntDescr { get; set; }
        public string MsrmntLabel { get; set; }
    }
}
