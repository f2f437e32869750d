/*
 * Undo information that carries one Guid identifier, REId.
 */
using System;
using ObroRel.Actions.Actions;

namespace ObroRel.Measurements.OperationsMode.Rebars
{
    public class RebarsUndoInfo : IUndoInfo
    {
        public Guid REId { get; set; }
    }


}
