/*
 * Collects the measurements that belong to one undo step, in the order they are added.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Components;

namespace ObroRel.Measurements.Common.Undo
{
    public class MsrmntsUndoItemNU
    {
        #region ---------------------------------------------------  Properties

        public List<MsrmntBase> Msrmnts { get; set; }

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Constructors

        public MsrmntsUndoItemNU()
        {
            // The list starts empty, so Add works right after construction; Add accepts duplicates
            // and nulls without checks.
            Msrmnts = new List<MsrmntBase>();
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        /// <summary>
        /// Appends at the end; this class never removes items.
        /// </summary>
        public void Add(MsrmntBase msrmnt)
        {
            Msrmnts.Add(msrmnt);
        }

        #endregion ------------------------------------------------  Public methods
    }
}
