/*
 * Bundles the options and context for saving measurements: flags for notification, document save,
 * value calculation, labelling and instance clearing, plus the action, document, target node and
 * undo info to use.
 */
using System;
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;
using ObroRel.Measurements.Common;
using ObroRel.Actions.Actions;

namespace ObroRel.Msrmnts2d.Common
{
    public class MsrmntSaveParams
    {
        public Boolean NotifyAfterSave { get; set; }
        public Boolean SaveMeasurementDoc { get; set; }
        public Boolean SkipMeasurementValuesCalculation { get; set; }
        public Boolean SkipLabelling { get; set; }
        public Boolean ClearInstances { get; set; }
        public List<MsrmntActionSet> MsrmntsExx { get; set; }
        public Boolean DoSave { get; set; }
        public IAction Action { get; set; }
        public vdDocument Doc { get; set; }
        public Guid FocusToNodeId { get; set; }
        public IUndoInfo UndoInfo { get; set; }

        public MsrmntSaveParams()
        {
            Init();
        }

        /// <summary>
        /// FocusToNodeId and UndoInfo are not set here, so they stay Guid.Empty and null.
        /// </summary>
        void Init()
        {
            NotifyAfterSave = false;
            SaveMeasurementDoc = false;
            SkipMeasurementValuesCalculation = false;
            // Labelling is skipped and saving is on by default; the other flags start false.
            SkipLabelling = true;
            ClearInstances = false;
            DoSave = true;
            Action = null;
            // Starts as an empty list rather than null, so callers can add to it at once.
            MsrmntsExx = new List<MsrmntActionSet>();
            Doc = null;
        }
    }
}
