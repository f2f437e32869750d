/*
 * Keeps one open project in memory. A static list registers every live instance, so static lookups
 * can find a project by its GID. Project tables live in one DataSet and are loaded lazily. Each
 * table property calls Tbl, which runs the loader registered for that DataItem when the table is
 * missing. ExecuteLoadMethod frees the old table first, so every load replaces it.
 * HandleNotification turns incoming notification codes into reloads of selected items or of
 * everything, and sends view notifications only when notifications are enabled. The constructor
 * registers the instance; CloseProject releases host objects and deregisters it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using RsrcMngr;
using ILVSLib;
using ILVSLib.DXF;
using ILVSLib.Datastores;
using ILVSLib.Colors;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;
using DevExpress.XtraTab;
using HostServices.Notifications;
using HostServices;
using ProjAttach;
using ObroRel.Msrmnts2d.OperationsMode;
using ObroRel.Data.Rebars;
using ObroRel.Msrmnts2d;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Project.Drawing;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Actions;
using VectorDraw.Serialize;
using VectorDraw.Geometry.Snapping;

namespace ObroRel
{
    public class ProjectDomain : INotificationClient, IProjectDomain
    {
        //***************** CLASS STATIC MANAGEMENT START *********************
        static List<ProjectDomain> ActiveProjects = new List<ProjectDomain>();

        /// <summary>
        /// Registers a project in the static list; a duplicate is reported through
        /// ilLIB.ThrowExceptionSNH before it is added.
        /// </summary>
        static void AddToActiveProjects(ProjectDomain proj)
        {
            if (ActiveProjects.Contains(proj))
                ilLIB.ThrowExceptionSNH("Project is already added to active projects list");

            ActiveProjects.Add(proj);
         }

        /// <summary>
        /// The counterpart of AddToActiveProjects: a project that is not in the list is reported,
        /// so a second CloseProject on the same instance reaches that report.
        /// </summary>
        static void RemoveFromActiveProjects(ProjectDomain proj)
        {
            if (!ActiveProjects.Contains(proj))
                ilLIB.ThrowExceptionSNH("Project not found in acive projects list");

            ActiveProjects.Remove(proj);
        }

        /// <summary>
        /// Finds the first active project with a matching GID and returns that project's cached
        /// drawing properties, without forcing a reload.
        /// </summary>
        public static DrawingProperties GetDrawingProperties(Guid projGID, string DrawingGID)
        {
            foreach (ProjectDomain proj in ActiveProjects)
                if (proj.ProjGID.Equals(projGID))
                    return proj.GetDrawingProperties(DrawingGID, false);

            ilLIB.ThrowExceptionSNH("Properties of drawing not found");
            return null;
        }

        /// <summary>
        /// Returns the registered project for the GID if there is one. Otherwise it builds a new
        /// one with an empty operation id and notifications off. That constructor registers itself,
        /// so a later call with the same GID returns the same instance.
        /// </summary>
        public static ProjectDomain GetProject(DatastoreSpec dsSpec, Guid projGID)
        {
            foreach (ProjectDomain proj in ActiveProjects)
                if (proj.ProjGID.Equals(projGID))
                    return proj;

            return new ProjectDomain(Guid.Empty, dsSpec, projGID, false);// Creating EMPTY project, with no further actions, just persisting to active project list
        }
        public static void CloseAllProjects()
        {
            // The loop ends only because CloseProject removes the project from ActiveProjects;
            // closing index 0 each time shrinks the list by one per pass.
            while(ActiveProjects.Count>0)
            {
                var proj = ActiveProjects[0];
                proj.CloseProject();
            }
        }
        //***************** CLASS STATIC MANAGEMENT END *********************
        //***************** CLASS SERVICES / INTERFACE DEPENDENCIES *******
        public Services Services { get; set;}

        //***************** CLASS PROPERTIES START **************************
        Guid m_ProjGID = Guid.Empty;
        public Guid ProjGID { get {return m_ProjGID; } }
        public bool EnableNotifications { get { return m_EnableNotifications; } }
        public Guid OperationId { get { return m_OperationId; } }
        public Guid MSRMNTOwnerGID { get { return Services.ProjectsHostServices.MSRMNTOwnerGID; } }
        /// <summary>
        /// Both read the first row of ProjectData, which loads the table on first use. They assume
        /// the project row exists; an empty table fails at Rows[0].
        /// </summary>
        public string ProjParameters { get { return ProjectData.Rows[0]["ProjMeasurementParams"].ToString(); } }
        public string ProjCode { get { return ProjectData.Rows[0]["ProjCode"].ToString(); } }
        public ProjectGlobals ProjGlobals { get; set; }
        RebarsTree m_RebarTree = null;
        Msrmnts2dTree m_Msrmnts2dTree = null;
        /// <summary>
        /// Maps each DataItem to the method that fills its table or tree; it is filled by
        /// InitLoadProjectDataMethods and enumerated by RefreshAll.
        /// </summary>
        Dictionary<DataItem, LoadProjectData> m_LoadProjectDataMethods = null;
        public DataTable ProjectData{get { return Tbl(DataItem.ProjectData); } }
        public ProjectUIController UIController { get; set; }
        public DrawingsAuxFrm DrngsAuxFrm { get; set; }
        /// <summary>
        /// Reading WBS here loads the Wbs table if it is not cached yet.
        /// </summary>
        public bool EmptyWBS { get { return WBS.Rows.Count == 0; } }
        /// <summary>
        /// A project with no WBS rows reports type 0 whatever the host holds; otherwise the host
        /// services value is returned.
        /// </summary>
        public int ProjType
        {
            get
            {
                if (WBS.Rows.Count == 0)
                    return 0;
                return Services.ProjectsHostServices.ProjType;
            }
        }

        ProjectGroup m_ProjectGroup = null;
        public ProjectGroup ProjectGroup
        {
            get
            {
                // Created on first access as a temporary group with a random GUID name and group
                // type 0.
                if (m_ProjectGroup == null)
                    m_ProjectGroup = new ProjectGroup(this, new HostServices.ProjectHostServices.ProjectGroupAddParams() { Name = Guid.NewGuid().ToString(), GroupType = 0, IsTemp = true });
                return m_ProjectGroup;
            }
        }

        public IMainFrmOperations m_MainFrmOps { get { return MainFrmOperations.MainFrmOps; } }

        //***************** CLASS PROPERTIES END *************************
        //***************** CLASS LOCAL AND CONSTRUCTOR METHODS START ****
        DataSet m_DataSet = null;
        bool m_EnableNotifications = true;
        Guid m_OperationId = Guid.Empty;

        /// <summary>
        /// Services must be built first because SetProjGID forwards the GID to
        /// Services.ProjectsHostServices. The DataSet, the drawing-properties cache and the loader
        /// map exist before the instance is registered. A project built with enableNotifications
        /// false is never added as a notification client.
        /// </summary>
        public ProjectDomain(Guid operationId, DatastoreSpec dsSpec, Guid projGID, bool enableNotifications)
        {
            Services = new Services(new ExnDataStores() { Proj = dsSpec });
            m_OperationId = operationId;
            SetProjGID(projGID);
            m_DataSet = new DataSet();
            DrawingsProperties = new Dictionary<Guid, DrawingProperties>();

            InitLoadProjectDataMethods();
            AddToActiveProjects(this);
            ProjGlobals = new ProjectGlobals(this);
            DrngsAuxFrm = new DrawingsAuxFrm(this);
            m_EnableNotifications = enableNotifications;
            if (m_EnableNotifications)
                NotificationsManager.AddNotificationClient(this);
        }

        /// <summary>
        /// Registers ten loaders. WpMeasurements has no entry, because GetWBSMeasurementsTree loads
        /// it alongside the tree and removes it again.
        /// </summary>
        void InitLoadProjectDataMethods()
        {
            m_LoadProjectDataMethods = new Dictionary<DataItem, LoadProjectData>();
            m_LoadProjectDataMethods.Add(DataItem.ProjectData, GetProjectData);
            m_LoadProjectDataMethods.Add(DataItem.Categories, GetCategories);
            m_LoadProjectDataMethods.Add(DataItem.Wbs, GetWBS);
            m_LoadProjectDataMethods.Add(DataItem.WbsSubset, GetWBSSubset);
            m_LoadProjectDataMethods.Add(DataItem.Sheets, GetSheets);
            m_LoadProjectDataMethods.Add(DataItem.Measurements, GetMeasurements);
            m_LoadProjectDataMethods.Add(DataItem.MeasurementWps, GetMeasurementWPs);
            m_LoadProjectDataMethods.Add(DataItem.RebarsTree, GetRebarsTree);
            m_LoadProjectDataMethods.Add(DataItem.WpMeasurementsTree, GetWBSMeasurementsTree);
            m_LoadProjectDataMethods.Add(DataItem.SheetMeasurementsTree, GetSheetsMeasurementsTree);
        }

        /// <summary>
        /// Runs the loader for one item under a wait cursor and restores the previous cursor even
        /// when the loader throws. An item with no registered loader is reported before anything is
        /// freed.
        /// </summary>
        void ExecuteLoadMethod(DataItem di)
        {
            if (!m_LoadProjectDataMethods.ContainsKey(di))
                ilLIB.ThrowExceptionSNH("Load method not found " + di.ToString());

            Cursor save = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                FreeTable(di);//force refresh data    
                m_LoadProjectDataMethods[di]();
            }
            finally
            {
                Cursor.Current = save;
            }
        }

        //***************** CLASS LOCAL AND CONSTRUCTOR METHODS END ****
        //***************** CLASS MEMBERS START *************************

        ProjectDrawingsManagement m_ProjectDrawingsManagement = null;
        public ProjectDrawingsManagement ProjectDrawingsManagement 
        { 
            get 
            { 
                if (m_ProjectDrawingsManagement == null) 
                    m_ProjectDrawingsManagement = new ProjectDrawingsManagement(this); 
                return m_ProjectDrawingsManagement; 
            } 
        }

        /// <summary>
        /// Stores the GID locally and in the host services, so later host calls and the static
        /// lookups use the same project.
        /// </summary>
        public void SetProjGID(Guid projGID)
        {
            m_ProjGID = projGID;
            Services.ProjectsHostServices.SetProjGID(ProjGID);    
        }

        /// <summary>
        /// Does nothing when the type is unchanged (ProjType reads 0 for an empty WBS). Otherwise
        /// it updates the host and rebuilds the panels, so UIController must already be assigned.
        /// </summary>
        public void SetProjType(int projType)
        {
            if(projType == this.ProjType)
                return;

            Services.ProjectsHostServices.SetProjType(projType);
            UIController.SetPanels(projType); 
        }

        /// <summary>
        /// Lazy cache by table name. The first read of, say, Sheets runs GetSheets; later reads
        /// return the same DataTable until FreeTable or a reload replaces it.
        /// </summary>
        DataTable Tbl(DataItem di)
        {
            if (m_DataSet.Tables[di.ToString()] == null)
                ExecuteLoadMethod(di);

            return m_DataSet.Tables[di.ToString()];
        }

        /// <summary>
        /// Removes and disposes the named table; a missing table is a no-op. Any reference a caller
        /// still holds to the old table points to a disposed object.
        /// </summary>
        public void FreeTable(DataItem di)
        {
            DataTable dt = m_DataSet.Tables[di.ToString()];
            if (dt != null)
            {
                m_DataSet.Tables.Remove(dt);
                dt.Dispose();
            }
        }

        /// <summary>
        /// Tears down in order: host objects in use, host project, DB xrefs for this GID, cached
        /// drawing properties, registry entry, WBS selection forms and finally this notification
        /// client. The registry step reports an error if the project was already closed.
        /// </summary>
        public void CloseProject()
        {
            Services.AppMngmntHostServices.ClearProjectObjectsInUse(ProjGID);
            Services.ProjectsHostServices.CloseProject();
            exnExtensions.ClearDBXRefs(ProjGID.ToString());
            ResetDrawingsProperties();
            RemoveFromActiveProjects(this);
            ProjGlobals.CloseProject();
            NotificationsManager.RemoveNotificationClient(this);
        }

        /// <summary>
        /// Fetched from the host on every call and not kept in m_DataSet.
        /// </summary>
        public DataTable GetDrawings()
        {
            return Services.ProjectsHostServices.LoadDrawingsEx("Drawings", 2, DrawingOperationMode.ValidForAll);
        }

        /// <summary>
        /// Returns the hyperlink only when exactly one measurement row matches; no match or
        /// duplicates give an empty string.
        /// </summary>
        public string GetMsrmntHyperlink(Guid msrmntId)
        {
            DataRow[] rows = Measurements.Select(String.Format("MSRMNTGID = '{0}'", msrmntId));
            if (rows.Length == 1)
                return rows[0]["MSRMNTHyperlink"].ToString();
            else
                return "";
        }

        /// <summary>
        /// Updates the cached row and accepts the change, so the cached table does not show it as
        /// pending. It then loads that single measurement with ObjectUseMode.Update and saves it.
        /// The save happens only when the load returns exactly one row, even if the cached row was
        /// not found.
        /// </summary>
        public void StoreMsrmntHyperlink(Guid msrmntId, string hyperlink)
        {
            DataRow[] rows = Measurements.Select(String.Format("MSRMNTGID = '{0}'", msrmntId));
            if (rows.Length == 1)
            {
                rows[0]["MSRMNTHyperlink"] = hyperlink;
                Measurements.AcceptChanges();
            }

            // On client side, measurements data are loaded in client side in a seperate dataset 
            // (see Msrmnts2dFrm.LoadProjectMeasurements) thus it is not affected by Measurements.AcceptChanges()
            // and hence need to be reloaded and updated 

            DataSet ds = Services.LoadData(OperationId, null, new DataItem[] { DataItem.Measurements }, null, new object[] { 
                new MeasurementsLoadParams() { MsrmntId = msrmntId } }, ObjectUseMode.Update, null);

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 1)
            {
                dt.Rows[0]["MSRMNTHyperlink"] = hyperlink;
                Services.SaveData(OperationId, ds, null, null, null, inTransaction: false, updateObjsInUse: false);
            }
        }

        /// <summary>
        /// Same exactly-one-row rule as GetMsrmntHyperlink, applied to the WBS table by WPGID.
        /// </summary>
        public string GetWBSHyperlink(Guid wbsId)
        {
            DataRow[] rows = WBS.Select(String.Format("WPGID = '{0}'", wbsId));
            if (rows.Length == 1)
                return rows[0]["WPHyperlink"].ToString();
            else
                return "";
        }

        /// <summary>
        /// Writes the hyperlink to the cached WBS row, then persists it through a single-row Wbs
        /// load and save, under the same one-row condition as StoreMsrmntHyperlink.
        /// </summary>
        public void StoreWBSHyperlink(Guid wbsId, string hyperlink)
        {
            DataRow[] rows = WBS.Select(String.Format("WPGID = '{0}'", wbsId));
            if (rows.Length == 1)
            {
                rows[0]["WPHyperlink"] = hyperlink;
                Measurements.AcceptChanges();
            }

            // On client side, measurements data are loaded in client side in a seperate dataset 
            // (see Msrmnts2dFrm.LoadProjectMeasurements) thus it is not affected by Measurements.AcceptChanges()
            // and hence need to be reloaded and updated 

            DataSet ds = Services.LoadData(OperationId, null, new DataItem[] { DataItem.Wbs }, null, new object[] { 
                new WBSLoadParams() { WPId = wbsId } }, ObjectUseMode.Update, null);

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 1)
            {
                dt.Rows[0]["WPHyperlink"] = hyperlink;
                Services.SaveData(OperationId, ds, null, null, null, inTransaction: false, updateObjsInUse: false);
            }
        }

        /// <summary>
        /// Data is a ";"-separated token string read with ilLIB.ReadToken for Title and Id. A null
        /// Data or a blank title stops the update. Id must be a GUID string, because it is passed
        /// to new Guid for the tree updates.
        /// </summary>
        void UpdateTitle(Object Data)
        {
            if(Data == null)
                return;
            
            string title = ilLIB.ReadToken("Title", Data.ToString(), ";");
            string _this = ilLIB.ReadToken("Id", Data.ToString(), ";");

            if (title.Trim() == "")
                return;

            //sheets data - used by text marking component
            DataRow[] rows = Sheets.Select( String.Format("{0} = '{1}'", DrawingData.SheetGID.ToString(),_this));
            if (rows.Length == 1)
                rows[0]["SheetTitle"] = title;

            //mesaurements tree - used in the device position pool defaults
            try
            {
                // The START/END warnings bracket the tree updates. END is sent from finally, so
                // the view receives it even when an update throws.
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Warning, ProjGID, "START"));
                Msrmnts2dTree.UpdateDescr<ObroRel.Msrmnts2d.Msrmnt2dTreeNode>(Msrmnts2dTree.MsrmntsTreeNodes, new Guid(_this), title);
                RebarsTree.UpdateDescr<ObroRel.Msrmnts2d.MsrmntRebarsTreeNode>(RebarsTree.Nodes4View, new Guid(_this), title);
            }
            finally
            {
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Warning, ProjGID, "END"));
            }
            // Single quotes in the title are doubled before the SQL is built, so a title such as
            // Level 'A' becomes Level ''A''. The datastore's StrProthema value is placed directly
            // before the literal.
            Services.ProjectsHostServices.ExecScript(String.Format("Update alcPMDrawings set DRNGTitle = {2}'{0}' where DRNGGID = '{1}'", title.Replace("'", "''"), _this, ((Service)Services.ProjectsHostServices).Datastore.StrProthema));
        }

        /// <summary>
        /// Commits the deletions before merging, so merged rows meet only the remaining rows. The
        /// second AcceptChanges leaves the merged rows Unchanged. Neither RowsToDelete nor
        /// TableToMerge may be null.
        /// </summary>
        public void UpdateTable(DataTable dt, DataRow[] RowsToDelete, DataTable TableToMerge)
        {
            //Delete
            foreach (DataRow row in RowsToDelete)
                row.Delete();
            //-Note: Attention:The datarow is not yet deleted, deleting is occurring after calling acceptchanges

            //calling acceptchanges
            dt.AcceptChanges();

            //Adding Modified rows
            if (TableToMerge.Rows.Count > 0)
                dt.Merge(TableToMerge);

            //calling acceptchanges - after deleting
            dt.AcceptChanges();
        }

        /// <summary>
        /// Open sheets are optionally asked to store themselves before any data is dropped. The
        /// drawing-properties cache is cleared, then every registered item is reloaded.
        /// WindowsRefreshed is sent only when all loads succeed, while END is always sent from
        /// finally.
        /// </summary>
        void RefreshAll(bool storeSheetsBeforeRefresh)
        {
            Cursor save = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (m_EnableNotifications)
                {
                    if (storeSheetsBeforeRefresh)
                        NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.SheetStoreAll, ProjGID, null));

                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Warning, ProjGID, "START"));
                }

                ResetDrawingsProperties();
                foreach (KeyValuePair<DataItem, LoadProjectData> kvp in m_LoadProjectDataMethods)
                    ExecuteLoadMethod(kvp.Key);

                if (m_EnableNotifications)
                {
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.WindowsRefreshed, ProjGID, null));
                }
            }
            finally
            {
                if (m_EnableNotifications)
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Warning, ProjGID, "END"));

                Cursor.Current = save;
            }
        }

        /// <summary>
        /// Messages that are not ProjectDomainNotificationMessage are ignored, as are codes not
        /// listed in the switch.
        /// </summary>
        public bool HandleNotification(INotificationMessage message) /*bool in this component actually is an artefact*/
        {
            ProjectDomainNotificationMessage notificationMessage = message as ProjectDomainNotificationMessage; 
            if (notificationMessage == null)
                return true;

            switch (notificationMessage.Code)
            {
                case ProjectDomainNotificationCode.ProjectGroupRefreshed:
                    ExecuteLoadMethod(DataItem.Categories);
                    break;
                case ProjectDomainNotificationCode.ProjectDataRefreshed:
                    ExecuteLoadMethod(DataItem.ProjectData);
                    break;
                // Sheets, measurements, the sheet measurements tree and the rebars tree are
                // reloaded in this order, then the windows are told to refresh.
                case ProjectDomainNotificationCode.SheetsRefreshed:
                    ExecuteLoadMethod(DataItem.Sheets);
                    ExecuteLoadMethod(DataItem.Measurements);
                    ExecuteLoadMethod(DataItem.SheetMeasurementsTree);
                    ExecuteLoadMethod(DataItem.RebarsTree);
                    if (m_EnableNotifications)
                    {
                        NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.WindowsRefreshed, ProjGID, null));
                    }
                    break;
                case ProjectDomainNotificationCode.DrawingProperties:
                    UpdateTitle(notificationMessage.Data);
                    break;
                case ProjectDomainNotificationCode.CloseProject:
                    CloseProject();
                    break;
                // Sheets are stored first unless Data carries a StoreSheets token equal to "0"; a
                // null Data means store.
                case ProjectDomainNotificationCode.RefreshAll:
                    if(m_EnableNotifications)
                        NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.StatusChanging, ProjGID, null));
                    RefreshAll(notificationMessage.Data == null || ilLIB.ReadToken("StoreSheets", notificationMessage.Data.ToString(), ";") != "0");
                    break;
                // The WBS and its measurement tree are reloaded together, and views are told that
                // measurements changed.
                case ProjectDomainNotificationCode.WPSRefreshed:
                    ExecuteLoadMethod(DataItem.Wbs);
                    ExecuteLoadMethod(DataItem.WpMeasurementsTree);
                    if (m_EnableNotifications)
                    {
                        NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.MeasurementsRefreshed, ProjGID, null));
                    }
                    break;
                case ProjectDomainNotificationCode.RebarsRefreshedFromClient:
                    ExecuteLoadMethod(DataItem.RebarsTree);
                    break;
            }

            return true;
        }
        //***************** CLASS MEMBERS END *************************
        //***************** GET-XXX METHODS START *********************
        void GetProjectData()
        {
            // Runs on every reload of ProjectData, so ProjectOpened is also sent on refreshes when
            // notifications are enabled.
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.ProjectData }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);
            if (m_EnableNotifications)
                NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ProjectOpened, null));
        }

        /// <summary>
        /// When the project has no categories, the empty table is replaced by one loaded in
        /// CreateAsColaboration mode. One default category is added, named from the DefaultCateg
        /// resource formatted with 1, and saved. The objects-in-use entry for the project's
        /// categories is then cleared in finally, whether or not the save succeeded.
        /// </summary>
        public void GetCategories()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.Categories}, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);

            //If there are no measurement categories add the default row - #languages
            if (Tbl(DataItem.Categories).Rows.Count == 0)
            {
                try
                {
                    // The Update-mode table is dropped so the second LoadData fills a fresh
                    // Categories table; Tbl then finds it without running the loader again.
                    m_DataSet.Tables.Remove(m_DataSet.Tables[DataItem.Categories.ToString()]);
                    Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.Categories }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.CreateAsColaboration, null);

                    DataRow dr = Tbl(DataItem.Categories).NewRow();

                    dr[DataItem.Categories.TableDefinition().MCDescr.ToString()] = String.Format(ResourceMngr.GetStrRsrc("DefaultCateg"), 1);
                    dr[DataItem.Categories.TableDefinition().MCGID.ToString()] = Guid.NewGuid();
                    dr[DataItem.Categories.TableDefinition().MCProjGID.ToString()] = ProjGID;
                    Tbl(DataItem.Categories).Rows.Add(dr);

                    Services.SaveData(m_OperationId, m_DataSet, null, null, null, inTransaction: false, updateObjsInUse: false);
                }
                finally
                {
                    // Normally there would need to be update statement here, but due to problems with unmanaged code we will clean up with new operation
                    Services.AppMngmntHostServices.ClearObjectsInUse(new DataItem[] { DataItem.Categories }, new string[] { ProjGID.ToString() });
                }
            }
        }
        public DataTable Categories { get { return Tbl(DataItem.Categories); } }

        //MeasurementTree
        void GetWBSMeasurementsTree()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.WpMeasurementsTree, DataItem.WpMeasurements }, new string[] { ProjGID.ToString() , ProjGID.ToString()}, null, ObjectUseMode.Update, null);
            DataTable dt = m_DataSet.Tables[DataItem.WpMeasurementsTree.ToString()];
            // Cost is a computed column, so it follows later changes to WPPrice or Qnt without
            // being stored.
            dt.Columns.Add("Cost", typeof(double));
            dt.Columns["Cost"].Expression = "WPPrice * Qnt";
            dt.Columns.Add("Locked", typeof(bool));

            foreach(DataRow row in m_DataSet.Tables[DataItem.WpMeasurements.ToString()].Rows)
            {
                DataRow[] rows = dt.Select(String.Format("WPGID = '{0}'", row["MREWBSId"]));
                if (rows.Length == 1)
                    rows[0]["Qnt"] = ilLIB.o2d(rows[0]["Qnt"]) + ilLIB.o2d(row["Qnt"]);
            }

            // Removing the helper table keeps m_DataSet holding only items with loaders; FreeTable
            // never clears WpMeasurements, so a leftover copy would remain between loads.
            m_DataSet.Tables.Remove(m_DataSet.Tables[DataItem.WpMeasurements.ToString()]);

            if (m_EnableNotifications)
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.MeasurementsRefreshed, ProjGID, null));
        }
        public DataTable WBSMeasurementsTree {get { return Tbl(DataItem.WpMeasurementsTree); }}

        /// <summary>
        /// The tree object is created once and reloaded in place, so references taken from
        /// Msrmnts2dTree stay valid across refreshes.
        /// </summary>
        void GetSheetsMeasurementsTree()
        {
            if(m_Msrmnts2dTree == null)
                m_Msrmnts2dTree = new Msrmnts2dTree(this);

            m_Msrmnts2dTree.Load(0, false);

            if (m_EnableNotifications)
            {
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Msrmnts2dTreeFilter, ProjGID, "Is2d=1"));
                NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.CloseDependantOperations, ProjGID, null));
            }
        }
        /// <summary>
        /// The first read runs the loader through Tbl, which creates m_Msrmnts2dTree; RebarsTree
        /// uses the same pattern.
        /// </summary>
        public Msrmnts2dTree Msrmnts2dTree { get { if (m_Msrmnts2dTree == null) Tbl(DataItem.SheetMeasurementsTree); return m_Msrmnts2dTree; } }

        //WBS
        void GetWBS()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.Wbs }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);
        }
        public DataTable WBS { get { return Tbl(DataItem.Wbs); } }

        //WBS SUBSET
        void GetWBSSubset()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.WbsSubset }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);
        }
        public DataTable WBSSubset { get { return Tbl(DataItem.WbsSubset); } }

        //SHEETS
        void GetSheets()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.Sheets }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);
        }
        public DataTable Sheets { get { return Tbl(DataItem.Sheets); } }

        /// <summary>
        /// A deleted sheet triggers a full refresh that stores open sheets first.
        /// </summary>
        public void DeleteSheet(Guid operationId, Guid sheetGID)
        {
            Services.ProjectsHostServices.DeleteSheet(operationId, sheetGID, null, null);
            RefreshAll(true);
        }

        //MEASUREMENTS
        void GetMeasurements()
        {
            // Uses default MeasurementsLoadParams, unlike the single-measurement load in
            // StoreMsrmntHyperlink, which sets MsrmntId.
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.Measurements }, new string[] { ProjGID.ToString() }, new object[] { new MeasurementsLoadParams() }, ObjectUseMode.Update, null);
        }
        public DataTable Measurements { get { return Tbl(DataItem.Measurements); } } 

        //MEASUREMENTS WPS
        void GetMeasurementWPs()
        {
            Services.LoadData(m_OperationId, m_DataSet, new DataItem[] { DataItem.MeasurementWps }, new string[] { ProjGID.ToString() }, null, ObjectUseMode.Update, null);
        }
        public DataTable MeasurementWPs { get { return Tbl(DataItem.MeasurementWps); } }

        void GetRebarsTree()
        {
            if (m_RebarTree == null)
                m_RebarTree = new RebarsTree(this);

            m_RebarTree.Load(0, false);

            if (m_EnableNotifications)
            {
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.Msrmnts2dTreeFilter, ProjGID, "IsRebar=1"));
            }
        }
        public RebarsTree RebarsTree { get { if (m_RebarTree == null) Tbl(DataItem.RebarsTree);  return m_RebarTree; } }
        //***************** GET-XXX METHODS END *******************
        //***************** ATTACH FRM OPERATIONS START ***********
        public void ResetDrawingsProperties()
        {
            DrawingsProperties.Clear();
        }
        /// <summary>
        /// Cache of loaded DrawingProperties keyed by drawing GUID. It is cleared by
        /// ResetDrawingsProperties, RefreshAll and CloseProject.
        /// </summary>
        Dictionary<Guid, DrawingProperties> DrawingsProperties { get; set; }

        /// <summary>
        /// DrawingGID must be a GUID string. The first request loads and caches the properties;
        /// later requests return the cached object unless resetProperties first empties the whole
        /// cache.
        /// </summary>
        public DrawingProperties GetDrawingProperties(string DrawingGID, bool resetProperties)
        {
            if (resetProperties)
                ResetDrawingsProperties();

            Guid _DrawingGID = new Guid(DrawingGID);
            if (DrawingsProperties.ContainsKey(_DrawingGID))
                return DrawingsProperties[_DrawingGID];

            DrawingProperties drngProperties = DrawingProperties.Load(this,DrawingGID);
            DrawingsProperties.Add(_DrawingGID, drngProperties);
            return drngProperties;
        }

        /// <summary>
        /// Builds a new analysis for each call under this project's operation id; nothing is
        /// cached.
        /// </summary>
        public IMeasurementsAnalysis GetMeasurementAnalysis(Guid wpGID, IMeasurement msrmnt)
        {
            MeasurementsAnalysis ma = new MeasurementsAnalysis(OperationId);
            ma.Build(msrmnt, wpGID, false);
            return ma;
        }
        //***************** ATTACH FRM OPERATIONS END ***********
    }
}
