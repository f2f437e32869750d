/*
 * Pairs a Guid SEId and its SEDescr text with a UsedIn flag.
 */
using System;

namespace ObroRel
{
    public class ShapesInStrctrlElmnts
    {
        public System.Guid SEId { get; set; }
        public string SEDescr { get; set; }
        public bool UsedIn { get; set; }

        public ShapesInStrctrlElmnts()
        { }
    }
}
