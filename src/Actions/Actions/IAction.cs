/*
 * Contract for undo entries in ActionsList; Add calls StoreActionInfo with isSource false before
 * storing the entry.
 */
using HostServices;

namespace ObroRel.Actions.Actions
{
    public interface IAction
    {
        ActionsList Actions { get; set; }
        bool HasChanges { get; set; }

        void StoreActionInfo (object info, bool isSource);
        void Undo (IUndoInfo undoInfo);
        void Redo ();
    }
}
