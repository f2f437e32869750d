/*
 * Holds the settings for duplicating a measurement: the source and parent ids, an object position,
 * and whether to add a new layer or keep the source's layer and id.
 */
using System;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Msrmnts2d.Common
{
    public class MsrmntDuplicateInfo
    {
        /// <summary>
        /// Create an instance of Msrmnt duplication info
        /// </summary>
        public MsrmntDuplicateInfo()
        {
            this.ParentId = Guid.Empty;
            this.AddLayer = false;
            this.ObjPos = 0;
            this.NewLayer = null;
            this.SourceMsrmntId = Guid.Empty;
        }

        public Guid ParentId { get; set; }
        public bool AddLayer { get; set; }
        public int ObjPos { get; set; }
        public vdLayer NewLayer { get; set; }
        public Guid SourceMsrmntId { get; set; }
        /// <summary>
        /// The constructor does not set KeepSameLayer and KeepSameId, so they start false like the
        /// other flags.
        /// </summary>
        public bool KeepSameLayer { get; set; }
        public bool KeepSameId { get; set; }
    }
}
