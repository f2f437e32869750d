using System;

namespace HostServices
{
    // Load parameters of a document specification (DataItem.DocSpecDefinition): the one with the id, or none
    public class DocSpecsParams
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Id is Guid.Empty when not set.
        /// </summary>
        public bool LoadEmpty { get; set; }
    }
}
