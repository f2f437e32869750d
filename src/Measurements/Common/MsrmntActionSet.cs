/*
 * Pairs a measurement with the undoable action recorded for it, so callers can pass both together
 * in one list.
 */
using System;

using ObroRel.Actions.Actions;


namespace ObroRel.Measurements.Common
{
    public class MsrmntActionSet
    {
        #region ---------------------------------------------------  Properties

        public MsrmntBase Msrmnt { get; set; }

        public IAction Action { get; set; }

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Constructors

        /// <summary>
        /// Stores both references as given; neither is checked for null.
        /// </summary>
        public MsrmntActionSet(MsrmntBase msrmnt, IAction action)
        {
            Msrmnt = msrmnt;
            Action = action;
        }

        #endregion ------------------------------------------------  Constructors
    }
}
