/*
 * Keeps a registry of running operations keyed by Guid, each spec holding a data object and a
 * flags set. Callers add a spec when an operation starts, look it up by id while it runs, and
 * remove it at the end. All three calls lock the dictionary, so they may come from different
 * threads.
 */
using System;
using System.Collections.Generic;

namespace ObroRel
{
    // A running operation (a form or a call of the host application) with the data it works on
    public class OperationSpec
    {
        public class OperationFlags
        {
            public bool HideWPsMeasurementFuncs { get; set; }
        }

        public OperationSpec(Guid operationId, string description, object data)
        {
            OperationId = operationId;
            Data = data;
            Flags = new OperationFlags();
        }

        public Guid OperationId { get; private set; }
        public object Data { get; private set; }
        public OperationFlags Flags { get; private set; }
    }

    // The operations that are running, by operation id
    public static class Operations
    {
        static readonly Dictionary<Guid, OperationSpec> m_Operations = new Dictionary<Guid, OperationSpec>();

        public static void AddOperation(OperationSpec operation)
        {
            // Adding an id a second time replaces the earlier spec instead of throwing.
            lock (m_Operations)
                m_Operations[operation.OperationId] = operation;
        }

        public static void RemoveOperation(Guid operationId)
        {
            lock (m_Operations)
                m_Operations.Remove(operationId);
        }

        public static OperationSpec GetOperationData(Guid operationId)
        {
            OperationSpec operation;
            // An unknown id gives null rather than an exception.
            lock (m_Operations)
                return m_Operations.TryGetValue(operationId, out operation) ? operation : null;
        }
    }
}
