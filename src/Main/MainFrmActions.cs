/*
 * Turns ribbon and menu clicks into application commands. Init attaches ItemClick to every bar
 * item and GetItemData to three sub-menus. Both handlers use reflection to find the public method
 * whose name matches the clicked item's Name and invoke it with the event's sender and arguments.
 * Most commands then build a project or library action with the stored operation id, or call the
 * shared main-form operations. The current project is read fresh from those operations on every
 * access, so each handler sees whichever project is open at click time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ILStandardLIB;
using ILVSLib;
using Licensing;
using System.IO;
using ObroRel.Utilities;
using RsrcMngr;
using System.Data;
using HostServices;
using HostServices.Notifications;
using ObroRel.DataLibrary;
using ObroRel.DataLibrary.LibManagement;
using DevExpress.XtraEditors;
using ObroRel.Drawing;
using System.Diagnostics;
using ObroRel.InterfacesToApps;
using ObroRel.Actions.Project;
using ObroRel.Actions.Library;
using ILVSLib.Datastores;
using ILVSLib.ImportExport;
using ILVSCore;
using ObroRel.Actions;
using static ObroRel.Utilities.exnServices;
using ObroRel.Msrmnts2d.Common;
using ILVSLib.SqlCe;
using CloudServices;
using ILVSLib.ilExceptionHandler;

namespace ObroRel.Main
{
    /// <summary>
    /// Its public methods are named after bar items, so a method's name is its binding: renaming
    /// one detaches it from its menu entry without any compile error.
    /// </summary>
    public class MainFrmActions : IMainFrmActions
    {
        /// <summary>
        /// The caller's operation id, passed unchanged to every action and dialog these handlers
        /// create.
        /// </summary>
        private Guid m_OperationId;
        /// <summary>
        /// Used only during Init, to reach the form's bar manager.
        /// </summary>
        private IMainFrm m_MainFrm;
        private IMainFrmOperations m_MainFrmOps
        {
            get
            {
                // Reads the static instance on every access instead of caching it, so these
                // handlers always use the current main-form operations.
                return MainFrmOperations.MainFrmOps;
            }
        }
        private ProjectDomain m_Proj
        {
            get
            {
                // May be null when no project is open. Only bbiMeasurementDrngParams checks for
                // this; the other project commands dereference it directly.
                return m_MainFrmOps.Proj;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationId">calling domain operation id</param>
        /// <param name="mainFrm">main form</param>
        public MainFrmActions(Guid operationId, IMainFrm mainFrm)
        {
            m_OperationId = operationId;
            m_MainFrm = mainFrm;
            // Event wiring happens here, so the handlers below are live as soon as the constructor
            // returns.
            Init();
        }
        #region calls by reflection
        /// <summary>
        /// Makes GetItemData fire for the given sub-menu so its drop-down can be built on demand.
        /// Items that are missing or are not sub-menus are silently skipped.
        /// </summary>
        private void SetBarSubItemGetData(BarMngrItem item)
        {
            // The `as` cast returns null both when the item is absent and when it is some other
            // BarItem type.
            BarSubItem bsub = m_MainFrmOps.GetBarItem(item) as BarSubItem;
            if (bsub != null)
                bsub.GetItemData += GetItemData;
        }
        /// <summary>
        /// Init actions
        /// </summary>
        private void Init()
        {
            // Without a bar manager nothing is wired and no command in this class can be reached.
            if (m_MainFrm.BarManager != null)
            {
                // Every item is subscribed, sub-menus included, which is why ItemClick filters
                // sub-menus out.
                foreach (BarItem barItem in m_MainFrm.BarManager.Items)
                    barItem.ItemClick += ItemClick;

                // These three enum values share their names with the GetItemData handlers below
                // (bbiRebarTablesSpec, bbiMsrmnt2dTablesSpec, bbiAppearance), which is how the
                // dispatcher finds them.
                SetBarSubItemGetData(BarMngrItem.bbiRebarTablesSpec);
                SetBarSubItemGetData(BarMngrItem.bbiMsrmnt2dTablesSpec);
                SetBarSubItemGetData(BarMngrItem.bbiAppearance);

                // If the exit item is missing, Init stops here; the handlers wired above stay
                // attached.
                BarItem bI = m_MainFrmOps.GetBarItem(BarMngrItem.bbiExit);
                if (bI == null)
                    return;
                // Exit shows the Exit caption with its glyph only when the license supports the
                // WPs feature and the application flag enables it; otherwise the same item is
                // captioned as saving measurements.
                if (LicenseController.FeatureSupported(LicenseController.WPs) && ilLIB.AppFlags.EnableWPs)
                {
                    bI.Caption = ResourceMngr.GetStrRsrc("Exit");
                    bI.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                }
                else
                    bI.Caption = ResourceMngr.GetStrRsrc("SaveMeasurements");
                // The tooltip is copied from whichever caption was chosen, so the two always
                // agree.
                bI.Hint = bI.Caption;
            }
        }
        /// <summary>
        /// Calls external event defined on this file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ItemClick(object sender, ItemClickEventArgs e)
        {
            #region GetItemData
            // Sub-menus only open drop-downs; their content is supplied through GetItemData, not
            // through a click command.
            if (e.Item is BarSubItem)
                return;
            #endregion
            // Type.GetMethod(string) searches public members only, so a private handler such as
            // bbiRecalculate_ItemClick can never be reached this way. That is why thin public
            // wrappers exist for it.
            MethodInfo m = typeof(MainFrmActions).GetMethod(e.Item.Name);
            // The target must take exactly two parameters that accept the sender and the
            // ItemClickEventArgs; a parameter typed EventArgs also works, as in bbiQtoElearning.
            // Items with an empty Name are ignored quietly, and an unmatched name only raises a
            // message box in developer mode.
            if (m != null)
                m.Invoke(this, new object[] { sender, e });
            else if (!string.IsNullOrEmpty(e.Item.Name) && ilLIB.DevMode)
                System.Windows.Forms.MessageBox.Show($"ItemClick event not found {e.Item.Name}. Check if not public");
        }
        public void bbiTest(object sender, ItemClickEventArgs e)
        {
            WebSrvc.GetWebSrvc().IsServerAvailable();
        }
        /// <summary>
        /// Creates new project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiNewProject(object sender, ItemClickEventArgs e)
        {
            m_MainFrmOps.NewProject();
        }
        /// <summary>
        /// Open project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiOpenProject(object sender, ItemClickEventArgs e)
        {
            m_MainFrmOps.OpenProject(null);
        }
        /// <summary>
        /// Import project into a new project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiImport__Project(object sender, ItemClickEventArgs e)
        {
            // Passes no current project: the import goes into a new project rather than the open
            // one.
            ImportProjectAction action = new ImportProjectAction(m_OperationId, null);
            // The completion message appears only when the action reports success; a cancelled or
            // failed import stays silent.
            if (action.PerformAction(exnServices.ExnAppServices.ExnDataStores.Proj))
                ilLIB.MsgBoxRsrc("ProjectImportCompleted", false);
        }
        /// <summary>
        /// Project export 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiExport__Project(object sender, ItemClickEventArgs e)
        {
            // Unlike import, export works from the open project.
            ExportProjectAction action = new ExportProjectAction(m_OperationId, m_Proj);
            if (action.PerformAction(exnServices.ExnAppServices.ExnDataStores.Proj))
                ilLIB.MsgBoxRsrc("ProjectExportCompleted", false);
        }
        /// <summary>
        /// Edit project properties
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiEdit__ProjectInfo(object sender, ItemClickEventArgs e)
        {
            EditProjectDataAction action = new EditProjectDataAction(m_OperationId, m_Proj);
            action.PerformAction(null);
        }
        /// <summary>
        /// Delete project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiDeleteX__Project(object sender, ItemClickEventArgs e)
        {
            // Receives the project datastore as its argument, as the import and export commands
            // do.
            DeleteProjectAction action = new DeleteProjectAction(m_OperationId, m_Proj);
            action.PerformAction(exnServices.ExnAppServices.ExnDataStores.Proj);
        }
        /// <summary>
        /// Refresh project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRefresh__Project(object sender, ItemClickEventArgs e)
        {
            // Refreshing only broadcasts a state-changed notification for the current project;
            // listeners do the actual reload.
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectStateChanged, m_Proj.ProjGID, null));
        }
        /// <summary>
        /// Edit drawings manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiFolderDrawing__DrawingsManagement(object sender, ItemClickEventArgs e)
        {
            EditDrawingsTreeAction action = new EditDrawingsTreeAction(m_OperationId, m_Proj, DrawingsTreeMode.dtmDrawings);
            action.PerformAction(null);
        }
        /// <summary>
        /// Edit categories management
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiList__MeasurementCategs(object sender, ItemClickEventArgs e)
        {
            EditProjectCategoriesAction action = new EditProjectCategoriesAction(m_OperationId, m_Proj);
            action.PerformAction(null);
        }
        /// <summary>
        /// Edit measurement parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiProjectMeasurementParameters(object sender, ItemClickEventArgs e)
        {
            EditProjectParametersAction action = new EditProjectParametersAction(m_OperationId, m_Proj);
            action.PerformAction(null);
        }
        /// <summary>
        /// Recalculates measurements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiRecalculate_ItemClick(object sender, ItemClickEventArgs e, bool isRebars)
        {
            // Listeners are told the project state changed before the drawings are locked, and
            // again after a calculation that changes something.
            NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectStateChanged, m_Proj.ProjGID, null));
            try
            {
                // If the lock cannot be taken, the user is told and the method returns. The
                // finally block below still runs in that case.
                if (!m_Proj.Services.LockDrawings(m_Proj.ProjGID, true))
                {
                    ilLIB.MsgBoxRsrc("CannotLockDrawings", false);
                    return;
                }
                // The mode follows the flag: true gives mcmRebars and false gives mcmMsmnts.
                // Guid.Empty is passed for the third argument. Only a positive return value
                // triggers the refresh, the undo reset and the completion message; zero ends
                // silently.
                if ((MsrmntsCalculation.Calc(m_OperationId, m_Proj, Guid.Empty, isRebars ? MsrmntsCalcuMode.mcmRebars : MsrmntsCalcuMode.mcmMsmnts) > 0))
                {
                    NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.ProjectStateChanged, m_Proj.ProjGID, null));
                    // Recalculated data makes earlier undo steps stale, so the undo lists are
                    // cleared with Guid.Empty.
                    m_Proj.UIController.ClearUndoLists(Guid.Empty);
                    ilLIB.MsgBoxRsrc("RecalculationCompleted", false);
                }
            }
            finally
            {
                // Releases the in-use drawing entry for this project's document code on every exit
                // path: after a failed lock, after a calculation, or after an exception.
                m_Proj.Services.AppMngmntHostServices.ClearObjectsInUse(new DataItem[] { DataItem.Drawing }, new string[] { m_Proj.Services.DocCode(m_Proj.ProjGID, Guid.Empty, Guid.Empty) });
            }
        }
        /// <summary>
        /// Recalculate operation 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiCalculate(object sender, ItemClickEventArgs e)
        {
            // Runs the measurement mode (false), the same as bbiRecalc2d; the two differ only in
            // which bar item triggers them.
            bbiRecalculate_ItemClick(sender, e, false);
        }
        /// <summary>
        /// Recalculate operation 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRecalc2d(object sender, ItemClickEventArgs e)
        {
            // Also uses the measurement mode, for the 2d recalculation item.
            bbiRecalculate_ItemClick(sender, e, false);
        }
        /// <summary>
        /// Recalculate operation 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRecalcRebars(object sender, ItemClickEventArgs e)
        {
            // The only entry point that recalculates in rebar mode.
            bbiRecalculate_ItemClick(sender, e, true);
        }
        /// <summary>
        /// Edit wps
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiWPsEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            // No action object is kept here; the static helper does the whole edit.
            EditWBSAction.EditWBS(m_OperationId, m_Proj, null);
        }
        /// <summary>
        /// Edit wps
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiWBSEdit(object sender, ItemClickEventArgs e)
        {
            // The reflection dispatcher reaches only public methods, so this public wrapper, and
            // bbiWBSEdit__MuM below, give two bar items access to the private WBS editor.
            bbiWPsEdit_ItemClick(sender, e);
        }
        /// <summary>
        /// Edit wps
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiWBSEdit__MuM(object sender, ItemClickEventArgs e)
        {
            bbiWPsEdit_ItemClick(sender, e);
        }
        /// <summary>
        /// Import WBS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiImport__MuMWBS(object sender, ItemClickEventArgs e)
        {
            //re-import wp and consolidates structure 
            m_MainFrmOps.ImportUpdateWBS(true);
        }
        /// <summary>
        /// Refresh WBS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRefresh__MuMWBS(object sender, ItemClickEventArgs e)
        {
            //re-import wp and consolidates structure 
            m_MainFrmOps.ImportUpdateWBS(false);
        }
        /// <summary>
        /// Open site QS e-Learning
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiQtoElearning(object sender, EventArgs e)
        {
            // Process.Start with an address opens it in the system's default handler.
            Process.Start("https://learning.qto.example");
        }
        /// <summary>
        /// Open site to download QTO Booster
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiQtoDownload(object sender, EventArgs e)
        {
            // Opens the download page the same way, through the default handler.
            Process.Start("https://download.qto.example/qto-booster/QTO_Booster_v6.html");
        }
        /// <summary>
        /// Library measurements parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiLIBMeasurementsParams(object sender, ItemClickEventArgs e)
        {
            // The library commands from here down construct their action with null and perform it
            // with null; none of them depends on the open project.
            LibParamsAction action = new LibParamsAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Library Measurements management (records)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiLIBMeasurements(object sender, ItemClickEventArgs e)
        {
            LibCustomMeasurementsAction action = new LibCustomMeasurementsAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Library Unit aliases
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiUnitAliases(object sender, ItemClickEventArgs e)
        {
            LibUnitAliasesAction action = new LibUnitAliasesAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Library shapes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiLibShapes(object sender, ItemClickEventArgs e)
        {
            LibShapesAction action = new LibShapesAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Library rebar sizes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRebarSizes(object sender, ItemClickEventArgs e)
        {
            LibRebarSizesAction action = new LibRebarSizesAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Library rebar data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRebarData(object sender, ItemClickEventArgs e)
        {
            LibRebarDataAction action = new LibRebarDataAction(null);
            action.PerformAction(null);
        }
        /// <summary>
        /// Shows the library-item picker and returns the whole item list, each item carrying its
        /// Selected flag, if the user confirms with at least one item checked. It returns null on
        /// cancel or an empty selection. Callers receive the unselected items too and rely on that
        /// flag.
        /// </summary>
        private List<LibItem> GetLibItems(DataSet items)
        {
            // A null DataSet is passed when the list should describe the current library rather
            // than a file.
            LibItems selLibItems = new LibItems(items, false);
            // The form works directly on selLibItems.Items, so the checkboxes the user sets are
            // read back from the same objects after it closes.
            using (SelLibItemsFrm selFrm = new SelLibItemsFrm(selLibItems.Items))
                if (selFrm.ShowDialog() == DialogResult.OK)
                {
                    // Stops at the first selected item; one checked item is enough to return the
                    // full list.
                    foreach (LibItem li in selLibItems.Items)
                        if (li.Selected)
                            return selLibItems.Items.ToList();
                    // Confirming with nothing checked is treated the same as cancelling.
                    return null;
                }
            return null;
        }
        public void bbiLibraryClear(object sender, ItemClickEventArgs e)
        {
            // Null means cancel or no selection, and nothing is cleared.
            List<LibItem> selLibItems = GetLibItems(null);
            if (selLibItems != null)
            {
                // Clearing runs only after an explicit Yes in this second confirmation.
                if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("ClearTables"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                LibDataClear ldc = new LibDataClear();
                // Clears the library datastore for the chosen items.
                ldc.Clear(exnServices.ExnAppServices.Lib.LibDatastore, selLibItems);
                ilLIB.MsgBoxRsrc("ClearTablesHasBeenCompleted", false);
            }
        }
        public void bbiLibraryExport(object sender, ItemClickEventArgs e)
        {
            List<LibItem> selLibItems = GetLibItems(null);
            if (selLibItems != null)
            {
                LibDataExport lex = new LibDataExport();
                // The (List<Guid>)null cast selects an Export overload. A null result ends the
                // command before any file dialog appears.
                DataSet ds = lex.Export(exnServices.ExnAppServices.ExnDataStores.Lib, selLibItems, (List<Guid>)null);
                if (ds != null)
                {
                    // The file is asked for only after the data has been gathered; an empty name
                    // means the user cancelled and nothing is written.
                    string fileName = ilLIB.GetFileToSave(string.Format("XML (*.xml)|*.xml"), string.Empty, null);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The schema is written along with the data, so bbiLibraryImport's ReadXml
                        // can rebuild the table structure from the file alone.
                        ds.WriteXml(fileName, XmlWriteMode.WriteSchema);
                        ilLIB.MsgBoxRsrc("ExportHasBeenFinished", false);
                    }
                }
            }
        }
        public void bbiLibraryImport(object sender, ItemClickEventArgs e)
        {
            // The picker comes after the file is read, so it lists what the file contains, not
            // what the library holds.
            string fileName = ilLIB.GetFileToOpen("XML (*.xml)|*.xml");
            // An empty string from the open dialog means cancel.
            if (fileName == "")
                return;
            DataSet ds = new DataSet();
            // A file that is not valid DataSet XML throws here, before any selection is made.
            ds.ReadXml(fileName);
            // The picker is built from the file's DataSet.
            List<LibItem> selLibItems = GetLibItems(ds);
            if (selLibItems != null)
            {
                LibDataImport di = new LibDataImport();
                di.Import(exnServices.ExnAppServices.ExnDataStores.Lib, selLibItems, ds);
                // The LibModified broadcast lets open views reload library data that the import
                // changed.
                NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.LibModified, null));
                ilLIB.MsgBoxRsrc("ImportHasBeenFinished", false);
            }
        }
        /// <summary>
        /// Graphics parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiMeasurementDrngParams(object sender, ItemClickEventArgs e)
        {
            Services services;
            // Without an open project, the application-wide instance services supply and store the
            // graphics parameters; with a project, its own services do.
            if (m_Proj == null)
                services = exnServices.ExnAppServices.InstanceServices;
            else
                services = m_Proj.Services;
            // The dialog edits actParams in place, so the same object is saved after OK.
            TemplateParams actParams = TemplateParams.GetParams(services);
            using (MeasurementDrngParamsFrm frm = new MeasurementDrngParamsFrm(m_OperationId, actParams, false))
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The wait cursor is reset in finally, so a failing save does not leave it
                        // showing.
                        Cursor.Current = Cursors.WaitCursor;
                        actParams.SaveParams(services);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
        }
        /// <summary>
        /// Library database description
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiSpecifyDB(object sender, ItemClickEventArgs e)
        {
            // The open project must close first; if closing is refused or fails, the database
            // setting is left unchanged.
            if (!m_MainFrmOps.CloseProject())
                return;

            DatastoreSpec dbSpec = null;


            // An extension gets the first chance to supply the datastore spec. A false result
            // aborts the whole command.
            ExtensionOpResult res = ilLIB.ExtensionServicesCall(extCall.ecGetSpecDBFromActions, null);
            if (!res.Res)
                return;
            dbSpec = res.Value as DatastoreSpec;
            // When the extension succeeds but returns no DatastoreSpec, the SQL Server dialog is
            // shown instead. Its argument is true when the project datastore is not single-user.
            if (dbSpec == null)
                using (SQLServerDBSpecFrm frm = new SQLServerDBSpecFrm(!exnServices.ExnAppServices.ExnDataStores.Proj.IsSingleUser))
                {
                    if (frm.ShowDialog() != DialogResult.OK)
                        return;
                    // Reached only after OK; cancelling the dialog returns without changing
                    // anything.
                    dbSpec = frm.GetDatastoreSpec("");
                }
            // The new spec is applied before the UpdateDatabaseSpec broadcast, so listeners see
            // the updated database.
            m_MainFrmOps.InitSpec(dbSpec);
            NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.UpdateDatabaseSpec, null));
        }
        /// <summary>
        /// Users management
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiUsers(object sender, ItemClickEventArgs e)
        {
            using (UsersFrm frm = new UsersFrm())
            {
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// Edit user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiUserEdit(object sender, ItemClickEventArgs e)
        {
            // Opens the profile of the logged-in user, found by the user GID in the application
            // flags.
            using (UserInfoFrm frm = new UserInfoFrm(ilLIB.AppFlags.UserGID))
            {
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// Manage user groups
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiUserGroups(object sender, ItemClickEventArgs e)
        {
            // The extension's result is not inspected; the button refresh below runs whatever it
            // returns.
            ExtensionOpResult res = ilLIB.ExtensionServicesCall(extCall.ecManageUserGroups, null);
            // Refreshes button states after group changes, with Guid.Empty as the argument.
            Notify.SetButtons(Guid.Empty);
        }
        /// <summary>
        /// Select language
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiSelectLanguage(object sender, ItemClickEventArgs e)
        {
            using (SelectLangFrm f = new SelectLangFrm(m_OperationId, ilAppSettings.AppSettings.Lang))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // Only the saved settings take the new language: the running session's value
                    // is put back right after the save, and the message then tells the user about
                    // the change.
                    string lang = ilAppSettings.AppSettings.Lang;
                    ilAppSettings.AppSettings.Lang = f.LangSelected;
                    ilAppSettings.AppSettings.Save();
                    ilAppSettings.AppSettings.Lang = lang;
                    ilLIB.MsgBoxRsrc("LanguageChange", false);
                }
            }
        }
        /// <summary>
        /// returns document name and patch
        /// </summary>
        /// <param name="fileCode"></param>
        /// <returns></returns>
        private string DocNamePath(string fileCode)
        {
            // The resource lookup returns the file name to search for, not a path.
            string name = ResourceMngr.GetStrRsrc(fileCode);
            string path = "";
            //searchs for the resource file in every drive containing the directory (NOT RECOMMENDETD IN FROMT OF SECURITY AND NETWORK DRIVES)
            DriveInfo[] drives = DriveInfo.GetDrives();
            string folderHelp = "ExtrAXIONHELP\\Documentation";
            // Only fixed drives are checked, and the first drive that has the help folder ends the
            // search, even if the document is missing there.
            foreach (DriveInfo d in drives)
            {
                if (d.DriveType == DriveType.Fixed && Directory.Exists(string.Format("{0}{1}", d.Name, folderHelp)))
                {
                    //The first match on a localized folder and en are the ones searched
                    path = string.Format("{0}{1}\\{2}\\{3}", d.Name, folderHelp, ilLIB.LanguageTwoLetters, name);
                    // On the chosen drive, the localized folder is tried before English. For
                    // example, with LanguageTwoLetters "fr" it tries
                    // `<drive>ExtrAXIONHELP\Documentation\fr\<name>`, and if that file is missing,
                    // the same path with "en".
                    if (!File.Exists(path))
                        path = string.Format("{0}{1}\\{2}\\{3}", d.Name, folderHelp, "en", name);
                    break;
                }
            }
            // An empty path means no fixed drive had the folder, so the application folder's
            // Documentation directory is used with the same language fallback.
            if (path == "")
            {
                path = string.Format("{0}\\Documentation\\{1}\\{2}", ilStandardLIB.exnFolder, ilLIB.LanguageTwoLetters, name);
                if (!File.Exists(path))
                    path = string.Format("{0}\\Documentation\\{1}\\{2}", ilStandardLIB.exnFolder, "en", name);
            }
            // The English path is returned without checking that it exists, so callers may receive
            // a path to a missing file.
            return path;
        }
        /// <summary>
        /// Open html help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiHelp(object sender, ItemClickEventArgs e)
        {
            // Passes the main form as the help window's parent, with the path resolved by
            // DocNamePath.
            System.Windows.Forms.Help.ShowHelp(ilLIB.MainForm, DocNamePath("HelpManual"));
        }
        /// <summary>
        /// Open pdf manual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiManual(object sender, ItemClickEventArgs e)
        {
            // Opens the manual through the library's file opener, using the path from DocNamePath.
            ilLIB.OpenFile(DocNamePath("UserManual"));
        }
        /// <summary>
        /// Export log file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiExportExnLog(object sender, ItemClickEventArgs e)
        {
            // The confirmation appears only when ExportLog reports success.
            if (ilLIB.ExportLog())
                ilLIB.MsgBoxRsrc("LogFileExported", false);
        }
        /// <summary>
        /// Show about form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiAbout(object sender, ItemClickEventArgs e)
        {
            // For two specific application names, the about form built from the project datastore
            // is shown, and no product activation is offered.
            if (ilStandardLIB.ApplicationName == "ampSAExtraxion" || ilStandardLIB.ApplicationName == "ampSASSExtraxion")
            {
                using (ampSAAboutFrm frm = new ampSAAboutFrm(exnServices.ExnAppServices.ExnDataStores.Proj))
                    frm.ShowDialog();
            }
            else
            {
                using (AboutFrm frm = new AboutFrm())
                {
                    frm.ShowDialog();
                    // Activation goes ahead only if the user requested it in the about form and
                    // the open project closes.
                    if (frm.ActivateProduct && m_MainFrmOps.CloseProject())
                    {
                        LicenseController lc = new LicenseController();
                        // When GetLicense succeeds, the application is shut down after the
                        // message; when it fails, the application keeps running.
                        if (lc.GetLicense())
                        {
                            ilLIB.MsgBoxRsrc("AppWillCloseAfterProductActivation", false);
                            Application.Exit();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Close application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiExit(object sender, ItemClickEventArgs e)
        {
            // Shutdown is handed to the main form's special operations.
            m_MainFrmOps.MainFrmSpecialOperations.ExitApp();
        }
        /// <summary>
        /// Rebars table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRebarTableSpec(object sender, ItemClickEventArgs e)
        {
            LibRebarsTableSpecAction action = new LibRebarsTableSpecAction(null);
            // For items generated by FillTablesSpec, the tag carries the spec's DSId from the
            // "Tag=" part of the entry; the add item forwards whatever tag it has.
            action.PerformAction(e.Item.Tag);
        }
        /// <summary>
        /// Rebars table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiAddRebarTableSpec(object sender, ItemClickEventArgs e)
        {
            // Public entry for the add item, which shares the same action.
            bbiRebarTableSpec(sender, e); //added rebars table specification
        }
        /// <summary>
        /// 2d measurement table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiMsrmnt2dTableSpec(object sender, ItemClickEventArgs e)
        {
            LibMsrmnts2dTableSpecAction action = new LibMsrmnts2dTableSpecAction(null);
            action.PerformAction(e.Item.Tag);
        }
        /// <summary>
        /// 2d measurement table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiAddMsrmnt2dTableSpec(object sender, ItemClickEventArgs e)
        {
            bbiMsrmnt2dTableSpec(sender, e);
        }
        /// <summary>
        /// Set window appearance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiSetSkin(object sender, ItemClickEventArgs e)
        {
             // The tag holds the skin name set by bbiAppearance. An item with no tag would make
             // ToString throw.
             ilForm.SetSkin(e.Item.Tag.ToString());
        }
        #endregion
        #region GetItemData
        /// <summary>
        /// Calls item data event to update information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetItemData(object sender, EventArgs e)
        {
            // Dispatches by the sub-menu's Name to the handler of the same name, the same way
            // ItemClick does. A missing handler always shows a message, not only in developer
            // mode.
            MethodInfo m = typeof(MainFrmActions).GetMethod((sender as BarItem).Name);
            if (m != null)
                m.Invoke(this, new object[] { sender, e });
            else
                System.Windows.Forms.MessageBox.Show($"GetItemData event not found {(sender as BarItem).Name}. Check if not public");
        }
        /// <summary>
        /// Fill table spec info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="is2d"></param>
        private void FillTablesSpec(object sender, bool is2d)
        {
            // Fills a table-spec sub-menu the first time it opens. Once it has links it is left as
            // is, so specs added to the library later do not appear in a menu that was already
            // filled.
            BarSubItem bsub = sender as BarSubItem;
            // This early return is what makes the fill happen only once.
            if (bsub.ItemLinks.Count > 0)
                return;
            bsub.ItemLinks.Clear();
            IEnumerable<string> tables = null;
            // Each spec row becomes a "Tag=<DSId>;Caption=<DSDescription>" entry for FillDropDown,
            // so a click passes the DSId to the table-spec handler through the item's Tag.
            if (is2d)
                tables = exnServices.ExnAppServices.Lib.Msrmnt2dTablesSpecs.AsEnumerable().Select(d => string.Format("Tag={0};Caption={1}", d["DSId"].ToString(), d["DSDescription"].ToString()));
            else
                tables = exnServices.ExnAppServices.Lib.RebarTablesSpecs.AsEnumerable().Select(d => string.Format("Tag={0};Caption={1}", d["DSId"].ToString(), d["DSDescription"].ToString()));
            // Materializes the query once, so Count and FillDropDown work on the same entries.
            List<string> tablesSpecs = new List<string>(tables);
            // When the add item cannot be found, the method returns with the menu still empty, so
            // the next open tries again.
            BarItem bI = m_MainFrmOps.GetBarItem(is2d ? BarMngrItem.bbiAddMsrmnt2dTableSpec : BarMngrItem.bbiAddRebarTableSpec);
            if (bI == null)
                return;
            // With specs present, the add entry is placed ahead of them; with none, it is the
            // menu's only entry.
            if (tablesSpecs.Count > 0)
            {
                if (is2d)
                    bsub.FillDropDown(tablesSpecs, bbiMsrmnt2dTableSpec);
                else
                    bsub.FillDropDown(tablesSpecs, bbiRebarTableSpec);
                // Marks the first spec entry as the start of a group, separating it from the add
                // item inserted in front of it.
                bsub.ItemLinks[0].BeginGroup = true;
                // Inserts the add item before the first spec link, putting it at the top of the
                // menu.
                bsub.InsertItem(bsub.ItemLinks[0], bI);
            }
            else
                bsub.AddItem(bI);
        }
        /// <summary>
        /// Called by GetItemData event to fill rebar table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiRebarTablesSpec(object sender, EventArgs e)
        {
            // False selects the rebar tables and the rebar add item.
            FillTablesSpec(sender, false);
        }
        /// <summary>
        /// Called by GetItemData event to fill 2d measurements table specification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiMsrmnt2dTablesSpec(object sender, EventArgs e)
        {
            FillTablesSpec(sender, true);
        }
        /// <summary>
        /// Called by GetItemData event to fill appearance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void bbiAppearance(object sender, EventArgs e)
        {
            BarSubItem bsub = sender as BarSubItem;
            if (bsub.ItemLinks.Count > 0)
                return;
            bsub.ItemLinks.Clear();
            // Each entry's Tag is a skin name passed unchanged to ilForm.SetSkin, and its Caption
            // comes from a localized resource. As with the table specs, the list is built only on
            // the first open.
            List<string> skinNames = new List<string>()
            {
                $"Tag=DevExpress Style;Caption={ResourceMngr.rsrcGetMessage("StyleGray")}",
                $"Tag=Office 2019 Dark Gray;Caption={ResourceMngr.rsrcGetMessage("StyleDarkGray")}",
                $"Tag=Office 2019 Black;Caption={ResourceMngr.rsrcGetMessage("StyleBlack")}",
                $"Tag=Office 2019 Colorful;Caption={ResourceMngr.rsrcGetMessage("StyleColorful")}",
                $"Tag=Basic;Caption={ResourceMngr.rsrcGetMessage("StyleBasic")}",
            };
            // Clicking an entry calls bbiSetSkin directly, without going through ItemClick's
            // reflection.
            bsub.FillDropDown(skinNames, bbiSetSkin);
        }
        #endregion
    }
}
