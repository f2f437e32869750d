/*
 * Process-wide application settings kept in static state: the interface of the hosting
 * application, a single flags object, and a service client for messages to the host that is
 * created when first needed. Intfc is assigned from outside; cxnInterfaceV2.test, for one, sets it
 * to itself. Every reader of Flags gets the same instance, so a setting made anywhere is seen
 * everywhere.
 */
using System.Collections.Generic;
using ILStandardLIB;

namespace ObroRel.InterfacesToApps
{
    /// <summary>
    /// Application specification: the interface to the hosting application and the flags it sets
    /// </summary>
    public static class AppSpec
    {
        #region  private data
        /// <summary>
        /// Created by the first message and reused after that. While CreateExnServiceClient gives
        /// null, the message is dropped and the next message tries to create the client again.
        /// </summary>
        private static ExnServiceClient m_ExnServiceClient = null;
        #endregion
        #region public properties
        /// <summary>
        /// Get-only, so the flags object is never replaced; only its properties are set.
        /// </summary>
        public static AppSpecFlags Flags { get; } = new AppSpecFlags();

        public static IAppInterface Intfc { get; set; }
        #endregion
        #region public methods
        /// <summary>
        /// Passes a message to the hosting application through the Extraxion service
        /// </summary>
        public static void ExnServiceSendMessage(int msgId, string message)
        {
            if (m_ExnServiceClient == null)
                m_ExnServiceClient = ExnServiceClient.CreateExnServiceClient();

            if (m_ExnServiceClient != null)
                m_ExnServiceClient.ExnService.SendMessage(msgId, message);
        }

        /// <summary>
        /// Typed overload: the numeric value of the message type is sent as the message id.
        /// </summary>
        public static void ExnServiceSendMessage(ExnIPC.tExnMsgType msgType, string message)
        {
            ExnServiceSendMessage((int)msgType, message);
        }
        #endregion

        /// <summary>
        /// What the hosting application shows, hides and presets
        /// </summary>
        public class AppSpecFlags
        {
            public bool HideDBOps { get; set; }
            public bool HideNewProject { get; set; }
            public bool HideOpenProject { get; set; }
            public bool HideEditProjectInfo { get; set; }
            public bool HideSelectLanguage { get; set; }
            public bool HideWPsEdit { get; set; }
            public bool HideWPsEditInselection { get; set; }
            public bool HideHelp { get; set; }
            public bool HideManual { get; set; }
            public bool HideMeasurementFactor { get; set; }
            public bool WBSHyperlinkAvailable { get; set; } = true;
            public bool DrawingBackgroundColorIsBlack { get; set; } = true;
            public bool AllowResetUnitsSystem { get; set; } = true;
            public bool EnableMeasurementFigureAnalysis { get; set; } = true;
            public bool Preserve3dRotateAction { get; set; }
            public int MessageToCancelDocActions { get; set; } = -1;
            public string ProjectCode { get; set; }
            public string SelectWBSItemsText { get; set; }
            public Dictionary<string, string> DockPanelText { get; set; }
            /// <summary>
            /// Kept as text. GetUnitsSystem converts it back through UnitsLIB.UnitsSystemInt, so
            /// setting another UnitsLIB string changes the number that readers get.
            /// </summary>
            public string UnitsSystem { get; set; } = UnitsLIB.UnitsSystemStr(2);

            public int GetUnitsSystem()
            {
                return UnitsLIB.UnitsSystemInt(UnitsSystem);
            }
        }
    }
}
