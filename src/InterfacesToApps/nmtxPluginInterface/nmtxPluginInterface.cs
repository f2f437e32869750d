/*
 * Connects an external host application to the measurement and drawing engine through the
 * INotificationClient interface. The host calls InitPlugin first, then OpenProject for a project
 * code. After that it makes view, form, import/export and measurement calls keyed by that code,
 * and ends with CloseProject and ClosingServer. Each open project is an nmtxProjectSpec in
 * m_OpenProjects, holding its datastore spec, live forms and embedded measurements view. Most
 * calls register a temporary operation in the shared Operations registry so lower layers can find
 * the call's parameters by Guid, do the work through a host-services object, then remove the
 * operation. Results come back as a bool or window handle, and the reason for a failure is left in
 * the public flag string for the host to read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ILStandardLIB;
using ILVSLib.Datastores;
using ILVSLib;
using ampSASSHost;
using nmtxPluginHost;
using HostServices;
using exnServerHost;
using nmtxPluginDefinitions;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ObroRel;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using ObroRel.InterfacesToApps.nmtx;
using ObroRel.Msrmnts2d;
using Notifications = HostServices.Notifications;

namespace ObroRel.InterfacesToApps.nmtxPluginInterface
{
    /// <summary>
    /// Receives application notifications through HandleNotification and exposes the host-callable
    /// plugin API; a single instance can be published through the static Intfc property.
    /// </summary>
    public class nmtxPluginInterface : INotificationClient
    {
        /// <summary>
        /// Token name read from the OpenProject parameter string to set the project's default units
        /// system.
        /// </summary>
        private const string UnitsSystem = @"UnitsSystem";
        /// <summary>
        /// File name joined to the export or import folder, so folder c:\x\b maps to c:\x\b\2d.xml.
        /// </summary>
        private const string ProjectFilename = @"2d.xml";

        /// <summary>
        /// Resolved on every access, so m_MainFrmOps and Proj reflect whatever project the shared
        /// main form holds at that moment, not a per-project value.
        /// </summary>
        private IMainFrmOperations m_MainFrmOps { get { return MainFrmOperations.MainFrmOps; } }
        private ProjectDomain Proj { get { return m_MainFrmOps.Proj; } }
        /// <summary>
        /// One record per opened project code: OpenProject adds, CloseProject removes, and
        /// GetProjectSpec searches it linearly with the first match winning.
        /// </summary>
        private List<nmtxProjectSpec> m_OpenProjects = new List<nmtxProjectSpec>();
        /// <summary>
        /// Win32 SetParent embeds the measurements view control in a host window and detaches it
        /// again (parent 0) before disposal.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)] private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        /// <summary>
        /// Operation description shared by the embedded measurements view and the BOQ measuring
        /// dialog.
        /// </summary>
        private const string MeasurementsView = "MeasurementsView";
        /// <summary>
        /// Delegate handed over by the host in InitPlugin and kept statically for the rest of the
        /// session.
        /// </summary>
        public static nmtxPluginDefinitions.GarbageCollect CollectGarbage = null;
        public static nmtxPluginInterface Intfc { get { return m_Intfc; } set { m_Intfc = value; } }
        private static nmtxPluginInterface m_Intfc = null;
        /// <summary>
        /// Message id stored in AppSpec.Flags.MessageToCancelDocActions by InitAppFlags.
        /// </summary>
        private static int WM_USER_INVOKE_LATER = 0x822;

        /// <summary>
        /// Sets the application name before anything else, because nmtxCheckLicense builds its
        /// license request from ilStandardLIB.ApplicationName when InitPlugin runs.
        /// </summary>
        public nmtxPluginInterface()
        {
            ilStandardLIB.ApplicationName = @"nmtxPluginExtraxion";
            InitAppFlags();
            ilLIB.EnableGarbageCollection = false;
        }

        /// <summary>
        /// Writes process-wide AppSpec flags that every form opened later reads. It hides database,
        /// help, manual, new/open/edit-project and WP editing commands, and blocks resetting the
        /// units system.
        /// </summary>
        private void InitAppFlags()
        {
            AppSpec.Flags.MessageToCancelDocActions = WM_USER_INVOKE_LATER;
            AppSpec.Flags.HideDBOps = true;
            AppSpec.Flags.HideHelp = true;
            AppSpec.Flags.HideManual = true;
            AppSpec.Flags.DrawingBackgroundColorIsBlack = false;
            AppSpec.Flags.AllowResetUnitsSystem = false;
            AppSpec.Flags.HideWPsEdit = true;
            AppSpec.Flags.HideWPsEditInselection = true;
            AppSpec.Flags.HideNewProject = true;
            AppSpec.Flags.HideOpenProject = true;
            AppSpec.Flags.HideEditProjectInfo = true;
            AppSpec.Flags.WBSHyperlinkAvailable = false;
            ilLIB.AppFlags.ShowWPCodeOnMainForm = true;
        }

        /// <summary>
        /// Creates a fresh Guid and registers the description and parameters under it. Short calls
        /// remove it in a finally block; the measurements view and forms keep it until they close.
        /// </summary>
        private Guid InitOperation(string description, nmtxPluginParams data)
        {
            Guid OpId = Guid.NewGuid();
            Operations.AddOperation(new OperationSpec(OpId, description, data));
            return OpId;
        }

        private void DebugMessage(string msg) {  }

        /// <summary>
        /// Opens a server-level connection and creates dsSpec.DBName only when that database is
        /// absent. It runs on every GetDsSpec call, including read-only ones.
        /// </summary>
        private void PrepareDB(DatastoreSpec dsSpec)
        {
            Datastore dstore = Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(dsSpec), ConnectionType.ctServer);
            if (dstore.DBExists(dsSpec.DBName)) return;
            dstore.CreateDB();
        }

        public string flag { get; set; }

        /// <summary>
        /// Overwrites flag on every lookup, empty on a hit and an error text on a miss, so an
        /// earlier message is lost once another lookup runs.
        /// </summary>
        private nmtxProjectSpec GetProjectSpec(string projectCode)
        {
            flag = "";
            foreach (nmtxProjectSpec p in m_OpenProjects)
                if (projectCode == p.ProjCode) return p;
            flag = "Project has not been opened";
            return null;
        }
        
        /// <summary>
        /// Sends a request of the form ApplicationName=&lt;name&gt; to the licensing component and
        /// returns its verdict.
        /// </summary>
        private bool nmtxCheckLicense()
        {
            Licensing.LicenseIntf lIntf = new Licensing.LicenseIntf();
            return lIntf.CheckLicense(String.Format("ApplicationName={0}", ilStandardLIB.ApplicationName));
        }

        /// <summary>
        /// Registered in InitPlugin; passes unhandled UI-thread exceptions to
        /// ilLIB.HandleExceptions.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ilLIB.HandleExceptions(e.Exception,true,true);
        }

        /// <summary>
        /// Only ProjectSaved is acted on: it stores the saved domain in the matching record so
        /// later calls use it. The method returns false only when that project code is not open,
        /// and true for every other message.
        /// </summary>
        public bool HandleNotification(INotificationMessage message)
        {
            if (message is ApplicationNotificationMessage)
            {
                ApplicationNotificationMessage arg = message as ApplicationNotificationMessage;
                switch (arg.Code)
                {
                    case ApplicationNotificationCode.ProjectSaved:
                        ProjectDomain proj = arg.Data as ProjectDomain;
                        nmtxProjectSpec pSpec = GetProjectSpec(proj.ProjCode);
                        if (pSpec == null) return false;
                        pSpec.Proj = proj;
                        break;
                    default: break;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Writes the executing assembly's directory into the current-user registry value ddroot
        /// only when that value is missing or empty. Any exception is swallowed so registry
        /// problems do not stop InitPlugin.
        /// </summary>
        private void SetTDDROOTLocation()
        {
            try
            {
                String ddroot = VectorDraw.Serialize.Activator.getuservalue(Microsoft.Win32.Registry.CurrentUser, "ddroot","");
                if (string.IsNullOrEmpty(ddroot)) 
                    VectorDraw.Serialize.Activator.writeuservalue(Microsoft.Win32.Registry.CurrentUser, "ddroot", Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            }
            catch { }
        }
        
        /// <summary>
        /// A failed license check returns false with flag set before any state changes. After that
        /// the callback, registry value, user code and ilLIB initialization are set up in order,
        /// and the thread-exception handler is hooked last.
        /// </summary>
        public bool InitPlugin(string userCode, GarbageCollect garbageCollect)
        {
            if (!nmtxCheckLicense()) 
            {
                flag = "Licensing problem";
                return false;
            }
            CollectGarbage = garbageCollect;
            SetTDDROOTLocation();
            nmtxPluginApplicationManagementHostServices.UserCode = userCode;
            ilLIB.InitializeApplication(true, "", -1);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            return true;
        }
        
        /// <summary>
        /// Always terminates exn services. It returns false, with flag explaining why, when
        /// projects are still open, even though termination has already happened.
        /// </summary>
        public bool ClosingServer()
        {
            DebugMessage("Closing server");
            flag = "";
            if (m_OpenProjects.Count > 0) flag = "There are open projects";
            exnServices.Terminate(true);
            return flag == "";
        }
        
        /// <summary>
        /// Returns the control's window handle, or -1 when the project is not open. The control and
        /// its operation are created once per project and reused until CloseMeasurementsView; later
        /// calls only return the existing handle.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public int InitMeasurementsView(string projectCode, int parentHandle, int ownerHandle, FocusMainFormCallback focusMainForm)
        {
            DebugMessage("InitMeasurementsView="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return -1;
            if (pSpec.MeasurementsViewCtrl == null)
            {
                Guid mViewId = InitOperation(MeasurementsView, new nmtxPluginParams(projectCode, nmtxOperationType.otMeasurementsView, null, null, null, null));
                pSpec.MeasurementsViewCtrl = new MeasurementsViewCtrl(mViewId,focusMainForm);
                // Reparents the new control into the host-supplied window so it draws inside the
                // host's UI.
                SetParent(pSpec.MeasurementsViewCtrl.Handle, (IntPtr)parentHandle);
            }
            // Converts the handle to int, falling back to -1 if the conversion fails.
            return ilLIB.ToInt(pSpec.MeasurementsViewCtrl.Handle,-1);
        }

        /// <summary>
        /// Requires InitMeasurementsView to have run. The items are stored in the view's operation
        /// parameters, where the control finds them through its OperationId, and the control is
        /// then asked to reload from the project's datastore.
        /// </summary>
        public bool ViewMeasurements(string projectCode, BOQItem[] items, int ownerHandle)
        {
            DebugMessage("ViewMeasurements="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;

            if (pSpec.MeasurementsViewCtrl == null) return false;
            bool retVal = false;
            try
            {
                OperationSpec opSpec = Operations.GetOperationData((pSpec.MeasurementsViewCtrl as MeasurementsViewCtrl).OperationId);
                (opSpec.Data as nmtxPluginParams).Items = items;
                retVal = (pSpec.MeasurementsViewCtrl as MeasurementsViewCtrl).UpdateMeasurements(pSpec.dsSpec);
            }
            catch (Exception ex) {flag = ex.Message; return false;}
            finally {}
            return retVal;
        }

        /// <summary>
        /// The order is: drop the operation, hide the control, detach it from the host window,
        /// dispose it, then null the field so InitMeasurementsView will create a new one. A dispose
        /// failure is ignored.
        /// </summary>
        public bool CloseMeasurementsView(string projectCode)
        {
            DebugMessage("CloseMeasurementsView="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;

            if (pSpec.MeasurementsViewCtrl == null) 
            {
                flag = "Measurements view form is closed";
                return false;
            }
            Operations.RemoveOperation((pSpec.MeasurementsViewCtrl as MeasurementsViewCtrl).OperationId);
            pSpec.MeasurementsViewCtrl.Visible = false;
            SetParent(pSpec.MeasurementsViewCtrl.Handle, (IntPtr)0);
            try{pSpec.MeasurementsViewCtrl.Dispose();}
            catch {}
            pSpec.MeasurementsViewCtrl = null;
            return true;
        }

        /// <summary>
        /// A missing view is not an error and returns true. Otherwise the control is pinned to the
        /// parent's top-left and sized to the given width and height.
        /// </summary>
        public bool SetSizeMeasurementsView(string projectCode, int width, int height)
        {
            DebugMessage("SetSizeMeasurementsView="+projectCode+"/"+width.ToString()+"/"+height.ToString());
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            if (pSpec.MeasurementsViewCtrl != null)
            {
                pSpec.MeasurementsViewCtrl.Location = new Point(0, 0);
                pSpec.MeasurementsViewCtrl.Size = new Size(width, height);
            }
            return true;
        }

        /// <summary>
        /// Returns true when no view exists. The action code is passed unchanged to the control,
        /// and exceptions become flag text with a false result.
        /// </summary>
        public bool ViewZoomAction(string projectCode, int action)
        {
            DebugMessage("ViewZoomAction="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;

            if (pSpec.MeasurementsViewCtrl == null) return true;
            try
            {
                (pSpec.MeasurementsViewCtrl as MeasurementsViewCtrl).ViewAction(action);
            }
            catch (Exception ex) { flag = ex.Message; return false; }
            return true;
        }

        /// <summary>
        /// Idempotent: an already open code returns true without reading param. Otherwise param is
        /// read as semicolon-separated named tokens for the server, credentials, database and units
        /// system.
        /// </summary>
        public bool OpenProject(string projectCode, string param)
        {
            DebugMessage("OpenProject="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec != null) return true;
            flag = "";
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Development mode depends only on whether a fixed marker file exists on the local
                // disk.
                ilLIB.AppFlags.Development = File.Exists("c:\\0_c\\CostOS_EXN_Develpment.txt");
                pSpec = new nmtxProjectSpec();
                pSpec.ProjCode = projectCode;
                // Building the datastore spec may create the database on the server.
                pSpec.dsSpec = GetDsSpec(param);
                // exn services are initialized only once, with the first opened project's
                // datastore spec. A non-empty result message is left in flag and the project is
                // not added; when services are already initialized, flag stays empty.
                if ((!CommonInfo.exnServicesInitialized)&&(!string.IsNullOrEmpty(flag = exnServices.Initialize(pSpec.dsSpec, false))))
                    return false;
                m_OpenProjects.Add(pSpec);
                // Stored per project and copied into AppSpec.Flags.UnitsSystem just before each
                // form of this project is shown.
                if (ilLIB.TokenExists(UnitsSystem,param,@";")) pSpec.DefaultUnitsSystem = ilLIB.ReadToken(UnitsSystem,param,@";");
            }
            finally { Cursor.Current = Cursors.Default; }
            return true;
        }
 
        /// <summary>
        /// Forms are closed first because their closing callback looks the project up in
        /// m_OpenProjects. The record is removed only after the view is closed and the project's
        /// objects in use are released.
        /// </summary>
        public bool CloseProject(string projectCode)
        {
            DebugMessage("CloseProject="+projectCode);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            CloseProjectOpenForms(projectCode);
            if (pSpec.MeasurementsViewCtrl != null) CloseMeasurementsView(projectCode);
            if (pSpec.Proj != null) pSpec.Proj.Services.AppMngmntHostServices.ClearProjectObjectsInUse(pSpec.Proj.ProjGID);
            m_OpenProjects.Remove(pSpec);
            return true;
        }

        /// <summary>
        /// Registers one operation per project code so host services can resolve both source and
        /// target. Exceptions are not caught here; they reach the host after the finally block
        /// removes both operations and resets the cursor.
        /// </summary>
        public bool DuplicateProject(string projectCode, string newProjectCode, BOQItemUpdate[] itemsToUpdate)
        {
            string desc = String.Format("DuplicateProject '{0}' -> '{1}'", projectCode, newProjectCode);
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            Guid OpId = Guid.Empty;
            Guid NewOpId = Guid.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.otNotSpecified, null, null, null, null));
                NewOpId = InitOperation(desc, new nmtxPluginParams(newProjectCode, nmtxOperationType.otNotSpecified, null, null, null, null));
                nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(pSpec.dsSpec);
                // Loads the source project under OpId so GetProjGID returns its id for the
                // duplication call.
                opSrvc.InitProject(OpId, Guid.Empty);
                opSrvc.DuplicateProject(OpId, NewOpId, opSrvc.GetProjGID(), newProjectCode, itemsToUpdate);
            }
            finally
            {
                Operations.RemoveOperation(OpId);
                Operations.RemoveOperation(NewOpId);                
                Cursor.Current = Cursors.Default;
            }
            return true;
        }
        
        /// <summary>
        /// Appends the host-services flag to flag unless it is already contained, separated by ';'.
        /// For example, "" plus A gives A, then B gives A;B. Errors are appended on a new line
        /// rather than thrown, and the work is skipped when the main form has no project services.
        /// </summary>
        private bool BeforeCloseForm(nmtxExnMainFrm frm)
        {
            DebugMessage("BeforeCloseForm="+((frm==null)?"null":frm.Name));
            if (frm == null) return true;
            if ((Proj != null) && (Proj.Services != null) && (Proj.Services.ProjectsHostServices != null))
            {
                try
                {
                    string f = Proj.Services.ProjectsHostServices.ReturnFlagToHost();
                    if ((f !="")&&(flag.IndexOf(f)<0)) flag += (flag==""?f:";"+f);
                    Proj.Services.ClearHostServices();                                        
                    m_MainFrmOps.CloseProject();
                    Operations.RemoveOperation(frm.OperationId);
                }
                catch (Exception ex) { flag += (flag == "" ? "" : "\r\n") + ex.Message; }
            }
            return true;
        }
        
        /// <summary>
        /// Closes and disposes each of the project's three possible forms. Closing triggers
        /// OnClosingExnMainFrm, which clears the matching record field, and memory is cleared once
        /// at the end.
        /// </summary>
        private bool CloseProjectOpenForms(string projectCode)
        {
            string desc = "CloseProjectOpenForms=" + projectCode;
            DebugMessage(desc);
            string flgs = flag;
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            nmtxExnMainFrm[] samples  = new nmtxExnMainFrm[] {pSpec.ExnMainFrm,pSpec.MeasurementsToBOQTableFrm,pSpec.MeasurementsOfAssemblyFrm};

            for (int i = 0; i < samples.Length; i++)
                if (samples[i] != null)
                {
                    samples[i].Close();
                    samples[i].Dispose();
                }
            ilLIB.ClearMem();
            return true;
        }
 
        /// <summary>
        /// A null code closes forms for every open project, and the result is then always true.
        /// </summary>
        public bool CloseOpenForms(string projectCode)
        {
            string desc = "CloseOpenForms="+projectCode;
            DebugMessage(desc);
            if (projectCode!=null) return CloseProjectOpenForms(projectCode);
            foreach (nmtxProjectSpec pSpec in m_OpenProjects) CloseProjectOpenForms(pSpec.ProjCode);
            return true;
        }

        public bool IsProjectOpen(string projectCode)
        {
            return GetProjectSpec(projectCode)!=null;
        }

        /// <summary>
        /// Starts from a fixed default database name. Only when a Database token is present and the
        /// default database does not exist on the server does it switch to the token's value. With
        /// no token the default is kept and PrepareDB creates it if needed.
        /// </summary>
        private void GetDBName(DatastoreSpec dsSpec, string param)
        {
            string toCheck = ilLIB.ReadToken("Database", param, ";");
            CommonInfo.nmtxPluginExnDB = "exnCostosDB";
            dsSpec.DBName = CommonInfo.nmtxPluginExnDB;
            if (string.IsNullOrEmpty(toCheck)) return;
            Datastore dstore = Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(dsSpec), ConnectionType.ctServer);
            if (!dstore.DBExists(CommonInfo.nmtxPluginExnDB))
            {
                CommonInfo.nmtxPluginExnDB = toCheck;
                dsSpec.DBName = CommonInfo.nmtxPluginExnDB;
            }
        }

        /// <summary>
        /// Uses SQL Server login authentication when the User Id token is non-empty and Windows
        /// authentication otherwise. Because PrepareDB runs here, even ProjectExists can create a
        /// database.
        /// </summary>
        private DatastoreSpec GetDsSpec(string param)
        {
            DatastoreSpec dsSpec = new DatastoreSpec();
            dsSpec.AppMode = ApplicationMode.amHost;
            dsSpec.ServerName = ilLIB.ReadToken("Data Source", param, ";");
            dsSpec.ServerUserId = ilLIB.ReadToken("User Id", param, ";");
            dsSpec.ServerPassword = ilLIB.ReadToken("Password", param, ";");
            dsSpec.SQLServerAuthentication = (dsSpec.ServerUserId != "") ? SQLServerAuthenticationMode.UsuarioBD : SQLServerAuthenticationMode.AutenticaciónWindows;
            GetDBName(dsSpec, param);
            PrepareDB(dsSpec);
            return dsSpec;
        }
        
        public bool ExportProject(string projectCode, string param, string destinationFolder)
        {
            string desc = "ExportProject";
            DebugMessage(desc+"="+projectCode+"/"+param);
            // ... ....\a\b\ c:\....\a\b\. EXN exported to c:\......\a\b\2d.xml
            destinationFolder = destinationFolder.Replace(@"\.\", @"\");
            Guid OpId = Guid.Empty;
            try
            {
                // Export does not require the project to be open; the datastore comes from param,
                // not from an nmtxProjectSpec.
                OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.ExportProject, null, null, null, null));
                DatastoreSpec dsSpec = GetDsSpec(param);
                nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(dsSpec);
                opSrvc.ExportProject(OpId, opSrvc.ProjCodeId(projectCode), destinationFolder + @"\" + ProjectFilename);
            }
            catch (Exception ex){ flag = ex.Message; return false; }
            finally { Operations.RemoveOperation(OpId); }
            return true;
        }

        /// <summary>
        /// A missing file raises through MessageException, which the catch turns into flag text and
        /// false. The operation carries an empty project code because the project is not in the
        /// datastore yet.
        /// </summary>
        public bool ImportProject(string projectCode, string param, string sourceFolder)
        {
            string desc = "ImportProject";
            DebugMessage(desc+"="+param);
            // ... ....\a\b\ c:\....\a\b\2d.xml should exist to be imported
            sourceFolder = sourceFolder.Replace(@"\.\", @"\");
            string fileName = sourceFolder + @"\" + ProjectFilename;
            Guid OpId = Guid.Empty;
            try
            {
                if (!File.Exists(fileName)) ilLIB.MessageException(String.Format("Exn project file to import not found ({0})",fileName));
                OpId = InitOperation(desc, new nmtxPluginParams("", nmtxOperationType.ImportProject, null, null, null, null));
                DatastoreSpec dsSpec = GetDsSpec(param);
                nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(dsSpec);
                opSrvc.ImportProject(OpId, projectCode, fileName);
            }
            catch (Exception ex) { flag = ex.Message; return false; }
            finally { Operations.RemoveOperation(OpId); }
            return true;
        }

        /// <summary>
        /// Exceptions from datastore setup or the lookup are not caught and reach the host
        /// directly.
        /// </summary>
        public bool ProjectExists(string projectCode, string param)
        {
            DebugMessage("ProjectExists="+projectCode+"/"+param);
            DatastoreSpec dsSpec = GetDsSpec(param);
            nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(dsSpec);
            return opSrvc.ProjCodeExists(Guid.Empty, projectCode);
        }

        /// <summary>
        /// Rebuilds pSpec.Proj from the datastore on every call, so relations are applied to fresh
        /// data. flag is empty, and the result true, only when no exception occurred.
        /// </summary>
        public bool MeasurementsToBOQItems(string projectCode, Guid[] measurementsGIDs, string[] boqItemId, bool removeRelation)
        {
            string desc = "MeasurementsToBOQItems="+projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            flag = "";
            Guid OpId = Guid.Empty;
            try
            {
                OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.otMeasurementsToBOQItems, null, null, null, null));
                nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(pSpec.dsSpec);
                pSpec.Proj = new ProjectDomain(OpId, pSpec.dsSpec, opSrvc.InitProject(OpId, Guid.Empty), false);
                opSrvc.RelateMeasurementsToBOQItem(OpId, pSpec.Proj, measurementsGIDs, boqItemId, removeRelation);
            }
            catch (Exception ex) { flag = ex.Message; }
            finally { Operations.RemoveOperation(OpId); }
            return flag=="";
        }

        /// <summary>
        /// Registers no operation and returns results only through the callback; the callback is
        /// not invoked when the project is not open.
        /// </summary>
        public void FindMeasurements(string projectCode, string measurementsIds, CreateBOQsFromMeasurementsCallback msrmntDataCallBack)
        {
            string desc = "FindMeasurements=" + projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return;
            nmtxPluginProjectsHostServices srvc = new nmtxPluginProjectsHostServices(pSpec.dsSpec);
            MeasurementData[] msrmntData = srvc.GetMeasurements(projectCode, measurementsIds);
            msrmntDataCallBack(msrmntData);
        }

        /// <summary>
        /// The project is loaded under the operation before synchronizing. Progress and
        /// per-measurement updates go back to the host through the two callbacks.
        /// </summary>
        public bool SynchronizeMeasurements(string projectCode, MeasurementData[] msrmntData, bool ClearNonExistingRelations, 
            UpdateMeasurementCallback updtMeasurement, TrackSyncProgressCallback lpEvent)
        {
            string desc = "SynchronizeMeasurements=" + projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            flag = "";
            Guid OpId = Guid.Empty;
            try
            {
                OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.otSynchronizeMeasurements, null, null, null, null));
                nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(pSpec.dsSpec);
                opSrvc.InitProject(OpId, Guid.Empty);
                opSrvc.SynchronizeMeasurements(msrmntData, ClearNonExistingRelations, updtMeasurement, lpEvent);
            }
            catch (Exception ex) { flag = ex.Message; }
            finally { Operations.RemoveOperation(OpId); }
            return flag == "";
        }

        /// <summary>
        /// Reports activity to exn services and keeps the 3D rotate action preserved.
        /// </summary>
        public void UserIsActive()
        {
            DebugMessage("UserIsActive="+System.DateTime.Now.ToString());
            exnServices.UserIsActive();
            AppSpec.Flags.Preserve3dRotateAction = true;
        }

        /// <summary>
        /// Modal: ShowDialog blocks until the form closes, and the using block then disposes it.
        /// The operation is not removed here; BeforeCloseForm removes it through the form's
        /// OperationId when the form closes.
        /// </summary>
        public bool MeasureQunatitiesOnBOQItems(string projectCode, int ownerHandle, string param, BOQItem[] items, int[] selectedBOQItems, 
            WindowSpec wdwSpec, UpdateMeasurementCallback updtMeasurement, WindowEventsCallback wdwEvents)
        {
            string desc = "MeasureQunatitiesOnBOQItems="+projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            flag = "";
            // At most one form per project is kept, so any earlier one is closed first.
            CloseProjectOpenForms(projectCode);
            Guid OpId = Guid.Empty;
            try
            {
                OpId = InitOperation(MeasurementsView, new nmtxPluginParams(projectCode, nmtxOperationType.otBoq2d, items, updtMeasurement, null, null));
                nmtxFormParams formParams = new nmtxFormParams();
                formParams.SelectedItems = selectedBOQItems;
                formParams.Title = wdwSpec.WdwTitle;
                formParams.WPsViewName = ilLIB.ReadToken("ViewName", param, ";");
                using (nmtxExnMainFrm qForm = new nmtxExnMainFrm(OpId, formParams, OnClosingExnMainFrm, wdwEvents, string.Empty, param, 
                    ObroRel.Project.ProjectUISpec.uiNmtxBoqItems))
                {
                    pSpec.ExnMainFrm = qForm;
                    qForm.InitMainFrm(ObroRel.Project.ProjectUISpec.uiNmtxBoqItems);
                    qForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    qForm.StartPosition = FormStartPosition.Manual;
                    // The units flag is process-wide, so the project whose form is shown last
                    // decides it.
                    AppSpec.Flags.UnitsSystem = pSpec.DefaultUnitsSystem;
                    // Event 0 is sent before the dialog appears; OnClosingExnMainFrm sends event 1
                    // when it closes.
                    wdwEvents("", 0, new WindowSpec());
                    qForm.ShowDialog(new WindowWrapperEx(new IntPtr(ownerHandle)));
                }
            }
            catch (Exception ex) { flag = ex.Message; return false; }
            finally {}
            return true;
        }
        
        /// <summary>
        /// Finds the project through the project code in the form's operation data and throws if
        /// that operation is gone. The open-sheet list of the assembly and BOQ-table forms is saved
        /// so reopening restores it. The matching record field is then cleared by reference
        /// comparison.
        /// </summary>
        private void OnClosingExnMainFrm(ilForm frm) //instance of nmtxExnMainFrm
        {
            DebugMessage("OnClosingExnMainFrm="+frm.Name);
            OperationSpec opData = Operations.GetOperationData(frm.OperationId);
            if (opData == null) ilLIB.ThrowExceptionSNH(string.Format("In OnClosingExnMainFrm OperationSpec null ({0})", frm.OperationId));
            nmtxProjectSpec pSpec = GetProjectSpec((opData.Data as nmtxPluginParams).ProjectCode);
            (frm as nmtxExnMainFrm).WdwEvents("",1,new WindowSpec());
            string sheets = (frm as nmtxExnMainFrm).StoreOpenSheets;
            BeforeCloseForm(frm as nmtxExnMainFrm);
            if (frm == pSpec.ExnMainFrm) pSpec.ExnMainFrm = null;
            else if (frm == pSpec.MeasurementsOfAssemblyFrm)
            {
                pSpec.MeasurementsOfAssemblyFrmOpenSheets = sheets;
                pSpec.MeasurementsOfAssemblyFrm = null;
            }
            else if (frm == pSpec.MeasurementsToBOQTableFrm)
            {
                pSpec.MeasurementsToBOQTableFrmOpenSheets = sheets;
                pSpec.MeasurementsToBOQTableFrm = null;
            }
        }

        /// <summary>
        /// Non-modal: Show returns at once and the form stays in pSpec.MeasurementsToBOQTableFrm
        /// until closed. Here event 0 is sent after showing, and the previously saved sheets are
        /// passed in.
        /// </summary>
        public bool AddMeasurementsToBOQTable(string projectCode, int ownerHandle, string param, WindowSpec wdwSpec, WindowEventsCallback wdwEvents, 
            CreateBOQsFromMeasurementsCallback getMeasurementBOQs, UpdateMeasurementCallback updtMeasurement, bool isAssign)
        {
            string desc = "AddMeasurementsToBOQTable="+projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            flag = "";
            CloseProjectOpenForms(projectCode);
            try
            {
                nmtxFormParams formParams = new nmtxFormParams();
                formParams.Title = wdwSpec.WdwTitle;
                formParams.WPsViewName = ilLIB.ReadToken("ViewName",param,";");
                // This operation stays registered for the form's lifetime, until BeforeCloseForm
                // removes it.
                Guid OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.otAddMeasurementsToBOQTable, null, updtMeasurement, null, null));                
                pSpec.MeasurementsToBOQTableFrm = new nmtxMeasurementsToBOQTableFrm(OpId, formParams, getMeasurementBOQs, OnClosingExnMainFrm, wdwEvents, isAssign, pSpec.MeasurementsToBOQTableFrmOpenSheets, param);
                pSpec.MeasurementsToBOQTableFrm.InitMainFrm(ObroRel.Project.ProjectUISpec.uiNmtxMsrmnts);
                pSpec.MeasurementsToBOQTableFrm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                pSpec.MeasurementsToBOQTableFrm.StartPosition = FormStartPosition.Manual;
                AppSpec.Flags.UnitsSystem = pSpec.DefaultUnitsSystem;
                pSpec.MeasurementsToBOQTableFrm.Show(new WindowWrapperEx(new IntPtr(ownerHandle)));
                wdwEvents("",0,new WindowSpec());
            }
            catch (Exception ex) { flag = ex.Message; return false; }
            return true;
        }

        private void DebugShowParameters(AssemblySpec assembly)
        {
        }

        /// <summary>
        /// Keeps parameter ids stable by name for the project. The first id seen for a name is
        /// recorded, and later assemblies reuse it; if Length first arrives with id A and later
        /// with B, B is replaced by A. The data is then written to the datastore.
        /// </summary>
        private void UpdateMeasurementData(nmtxProjectSpec pSpec, AssemblySpec assembly)
        {
            foreach (AssemblyParameter x in assembly.Parameters)
            {
                Guid guid;
                if (pSpec.AssemblyParametersIds.TryGetValue(x.Name, out guid)) x.Id = guid;
                else pSpec.AssemblyParametersIds.Add(x.Name, x.Id);
            }
            nmtxPluginProjectsHostServices opSrvc = new nmtxPluginProjectsHostServices(pSpec.dsSpec);
            opSrvc.UpdateMeasurementData(pSpec.ProjCode, assembly);
        }

        public bool OpenMeasurementsOfAssembly(string projectCode, int ownerHandle, string param, WindowSpec wdwSpec, WindowEventsCallback wdwEvents,
            AssemblySpec assembly, string selectedParameter, UpdateAssemblyParametersValuesCallback updateParameters)
        {
            DebugShowParameters(assembly);
            string desc = "OpenMeasurementsOfAssembly=" + projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;
            flag = "";
            CloseProjectOpenForms(projectCode);
            try
            {
                nmtxFormParams formParams = new nmtxFormParams();
                formParams.Title = wdwSpec.WdwTitle;
                formParams.WPsViewName = ilLIB.ReadToken("ViewName", param, ";");
                nmtxPluginParams pluginParams = new nmtxPluginParams(projectCode, nmtxOperationType.otMeasurementsOfAssembly, null, null, assembly, updateParameters);
                Guid OpId = InitOperation(desc, pluginParams);
                OperationSpec opData = Operations.GetOperationData(OpId);
                // The assembly view hides WP measurement functions for this operation only.
                opData.Flags.HideWPsMeasurementFuncs = true;
                pSpec.MeasurementsOfAssemblyFrm = new nmtxMeasurementsOfAssemblyFrm(OpId, formParams, OnClosingExnMainFrm, wdwEvents, pSpec.MeasurementsOfAssemblyFrmOpenSheets, selectedParameter, param);
                pSpec.MeasurementsOfAssemblyFrm.InitMainFrm(ObroRel.Project.ProjectUISpec.uiNmtxAssembly);
                pSpec.MeasurementsOfAssemblyFrm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                pSpec.MeasurementsOfAssemblyFrm.StartPosition = FormStartPosition.Manual;
                AppSpec.Flags.UnitsSystem = pSpec.DefaultUnitsSystem;
                // Ids are reconciled and stored before the dialog opens, so the form reads the
                // reconciled data.
                UpdateMeasurementData(pSpec, assembly);
                wdwEvents("",0,new WindowSpec());
                pSpec.MeasurementsOfAssemblyFrm.ShowDialog(new WindowWrapperEx(new IntPtr(ownerHandle)));
            }
            catch (Exception ex) { flag = ex.Message; return false; }
            return true;
        }

        /// <summary>
        /// Does nothing unless the assembly form is open. It replaces the assembly in that form's
        /// operation data, reconciles ids, stores them, and sends UpdateAssemblyParameters for
        /// pSpec.Proj or, failing that, the main form's project.
        /// </summary>
        public void UpdateMeasurementsOfAssembly(string projectCode, AssemblySpec assembly)
        {
            DebugShowParameters(assembly);
            string desc = "UpdateMeasurementsOfAssembly=" + projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return;
            if (pSpec.MeasurementsOfAssemblyFrm == null) return;
            OperationSpec opSpec = Operations.GetOperationData(pSpec.MeasurementsOfAssemblyFrm.OperationId);
            if ((opSpec == null)||(!(opSpec.Data is nmtxPluginParams))) ilLIB.ThrowExceptionSNH("No nmtxPluginParams in UpdateMeasurementsOfAssembly");
            nmtxPluginParams nParams = opSpec.Data as nmtxPluginParams;
            nParams.Assembly = assembly;
            UpdateMeasurementData(pSpec, nParams.Assembly);
            ProjectDomain proj = pSpec.Proj ?? Proj;
            if (proj == null) return;
            Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(
                ProjectDomainNotificationCode.UpdateAssemblyParameters,proj.ProjGID,null),true);
        }

        /// <summary>
        /// True when any open project holds an assembly form or a BOQ-table form.
        /// </summary>
        public bool IsNonModalFormOpen()
        {
            foreach (nmtxProjectSpec pSpec in m_OpenProjects)
                if ((pSpec.MeasurementsOfAssemblyFrm != null) || (pSpec.MeasurementsToBOQTableFrm != null))
                    return true;
            return false;
        }

        /// <summary>
        /// The selection is a semicolon-separated list; an empty result returns without calling the
        /// callback.
        /// </summary>
        public void GetDrawings(GetSelectedDrawingsCallback getSelectedDrawingsCallback)
        {
            string desc = "GetDrawings";
            DebugMessage(desc);
            string selection = "";
            if ((selection = exnExtensions.GetDocName("", true, null, true)) == "") return;
            string[] selectedDrawings = selection.Split(';');
            getSelectedDrawingsCallback(selectedDrawings);
        }

        /// <summary>
        /// Blank entries are dropped and the rest joined with ';', so a.dwg, a blank entry and
        /// b.dwg become a.dwg;b.dwg. With nothing left it returns true without resetting flag.
        /// </summary>
        public bool AddDrawings(string projectCode, string[] drawings)
        {
            string desc = "AddDrawings="+projectCode;
            DebugMessage(desc);
            nmtxProjectSpec pSpec = GetProjectSpec(projectCode);
            if (pSpec == null) return false;

            string dwgNames = "";
            foreach (string dwg in drawings) 
                if (dwg.Trim()!="") dwgNames+=(dwgNames==""?"":";")+dwg;
            if (dwgNames=="") return true;

            flag = "";
            Guid OpId = Guid.Empty;
            try
            {
                OpId = InitOperation(desc, new nmtxPluginParams(projectCode, nmtxOperationType.otSynchronizeMeasurements, null, null, null, null));
                Services Srvcs = new Services(new ExnDataStores() { Proj = pSpec.dsSpec });
                // Rebuilds pSpec.Proj from the datastore under this operation before adding the
                // drawings.
                pSpec.Proj = new ProjectDomain(OpId, pSpec.dsSpec, Srvcs.ProjectsHostServices.InitProject(OpId, Guid.Empty), false);
                List<string> dwgsNotAdded = new List<string>();
                pSpec.Proj.ProjectDrawingsManagement.AddDrawings(dwgNames, true, dwgsNotAdded);
            }
            catch (Exception ex) { flag = ex.Message; }
            finally { Operations.RemoveOperation(OpId); }
            return flag == "";
        }
    }
}
