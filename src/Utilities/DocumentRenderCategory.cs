/*
 * Declares the categories and item identifiers used with the bar manager, plus two interfaces, one
 * for a drawing host and one for a drawing action. The enums are numbered only by position, so
 * their integers depend on member order. The interfaces only set contracts: they hold no state and
 * require no order of calls.
 */
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ObroRel.Utilities;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Utilities
{
    #region bar manager item/category
    /// <summary>
    /// Numbered by position from EnableAlways at 0 to FocusedWPNodeIsNotGroup at 6; adding a member
    /// anywhere but at the end changes the numbers of the members after it.
    /// </summary>
    public enum BarMngrCateg
    {
        EnableAlways
        , ProjectIsOpen
        , FocusedNodeIsSheet
        , FocusedNodeIsMeasurement
        , SheetIsOpen
        , UserLogged
        , FocusedWPNodeIsNotGroup
    }

    /// <summary>
    /// Only bbiNone has an explicit value (0), and every other member counts on by one straight
    /// through all the section comments, so bbiTerminateJob is 1, bbiUndo 2 and bbiDrawingArc 3; a
    /// member added in an early section renumbers every item in the sections below it.
    /// </summary>
    public enum BarMngrItem
    {
        // GENERALNO
        bbiNone = 0
        , bbiTerminateJob
        , bbiUndo

        // DOC RENDER GENERAL .........................
        , bbiDrawingArc
        , bbiShowAllLayers

        // DOC RENDER MATRIXPRO ..............
        , bbiNew__NonDrawingMeasurement
        , bbiMeasurementItem__WPNew
        , bbiExportA__WBS
        , bbiExportWPs
        , bbiWPMeasurementsTable
        , bbiEdit2__Measurement
        , bbiSubMeasurements
        , bbiDuplicateMeasurement
        , bbiDeleteX__Measurement
        , bbiAdd__ContinuePositive
        , bbiSubtract__ContinueNegative
        , bbiCheckAll
        , bbiUnCheckAll
        , bbiCopy__Visible
        , bbiPaste__Measurements
        , bbiPaste__MeasurementsDefinitions
        , bbiCalculate__WBS
        , bbiSumVisibleMeasurements__WBS
        , bbiExpand__Tree
        , bbiCollapse__Tree
        , bbiAssignMeasurementToItems
        , bbiEditHyperlink
        , bbiHyperlink
        , bbiCopySelectedMsrmnts
        , bbiMoveSelectedMsrmnts
        , bbiEditSelectedMsrmnts
        , bbiMsrmnt2dSplitLinear


        // DOC RENDER EXTRAXION ...............................
        , bbiFolderDrawing
        , bbiEdit__DrawingProperties
        , bbiOpenDocument__Sheet
        , bbiExportA__Measurements
        , bbiCalculate__Drawings
        , bbiSumVisibleMeasurements__Drawings

        // REBARS DOC RENDER MATRIXPRO ..............
        , bbiAddRebar
        , bbiMeasureBar
        , bbiSelectBar
        , bbiShapeFromLibrary
        , bbiSubStrcrlElmnt
        , bbiAddStrctrlElmnt
        , bbiMoveUp
        , bbiMoveDown
        , bbiRebuildCodes
        , bbiTest
        , bbiZoom__OnMsrmnt

        // TablesSpec
        , bbiAddMsrmnt2dTableSpec
        , bbiAddRebarTableSpec
        , bbiRebarTablesSpec
        , bbiMsrmnt2dTablesSpec

        // WBS EBrowser .....................................
        , bbiNewProject
        , bbiOpenProject
        , bbiDeleteX__Project
        , bbiImport__Project
        , bbiImport__MuMWBS
        , bbiRefresh__MuMWBS
        , bbiWBSEdit__MuM
        , bbiExit
        , bbiLIBMeasurements
        , bbiLIBMeasurementsParams
        , bbiProjectMeasurementParameters
        , bbiSpecifyDB
        , bbiUsers
        , bbiUserEdit
        , bbiExport__Project
        , bbiAbout
        , bbiEdit__ProjectInfo
        , bbiSelectLanguage
        , bbiWBSEdit
        , bbiTreeview__MuMWBS
        , bbiUserGroups
        , bbiHelp__HelpAbout
        , bbiManual
        , bbiLibShapes
        , bbiRebarSizes
        , bbiRebarData
        , bbiTablesSpec
        , bbiCalculate
        , bbiCalculate__Modules
        , bbiProjects__mum
        , bbiNewProject__mum
        , bbiOpenProject__mum
        , bbiRefresh__Project
        , bbiRecalc2d
        , bbiRecalcRebars
        , bbiAppearance

        // WBS EBrowser v2...................................
        , bbiFolderDrawing__DrawingsManagement
        , bbiQtoElearning
        , bbiQtoDownload
    }
    #endregion

    #region drawing preview  interface
    /// <summary>
    /// The read-only properties give access to the project, the framed VectorDraw control and the
    /// DevExpress bar manager, while the void methods pass a flag or layer to the implementer,
    /// whose effect this contract does not define.
    /// </summary>
    public interface IDrngControl
    {
        ProjectDomain Proj { get; }
        void SetAuxAction(bool val);
        vdControls.vdFramedControl vdFrmdCtrl { get; }
        void SetActiveLayer(vdLayer lr);
        void SetRecording(bool IsOn);
        DevExpress.XtraBars.BarManager BarManager { get; }

    }
    #endregion

    #region Drawing control
    public interface IDrngAction
    {
        /// <summary>
        /// cancel is passed by reference, so an implementation can change it and the caller sees
        /// the new value after the call, apart from the bool that the method returns.
        /// </summary>
        bool HandleMouseDown(MouseEventArgs e, ref bool cancel);
        /// <summary>
        /// Receives the command to run as a string and reports the outcome as a bool.
        /// </summary>
        bool Execute(string doWhat);
    }
    #endregion
}
