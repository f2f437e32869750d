using System;
using System.Data;

namespace ObroRel
{
    // A work item whose value a measurement changes on save (MsrmntBase.WBSItemsAffected)
    public class MsrmntWBSItem
    {
        /// <summary>
        /// For a rebar element row, Id and Value are empty and 0 when State is Deleted; OriginalId
        /// is set only for Deleted or Modified rows.
        /// </summary>
        public Guid OriginalId { get; set; }
        public Guid Id { get; set; }
        public double OriginalValue { get; set; }
        public double Value { get; set; }
        public DataRowState State { get; set; }
    }
}
