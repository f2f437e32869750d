/*
 * Runs the main window's application-level operations. It picks a product-specific operations
 * object once at startup, keeps the open project, and drives the toolbar or ribbon state, the
 * window caption and the document tabs from that project. Project new, open and close requests run
 * through action objects, and HandleNotification routes incoming notifications to OnOpenProject,
 * SetProjData, CloseProjectView or SetButtons. The instance registers with the notification
 * manager when constructed and unregisters only when ClosingProjectForm succeeds. SetButtons first
 * sets item visibility, then enables the visible items from the drawing, sign-in and project
 * state.
 */
#region Globals

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Activatar;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using Extraxion.dataobjects.ndom;
using ObroRel.Project;
using ObroRel.XtraTab;
using FlexCel.Report;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.Datastores;
using ObroRel.InterfacesToApps;
using ObroRel.Utilities;
using ObroRel.Drawing;
using Licensing;
using RsrcMngr;

using HostServices.AddIns;


using HostServices.UndoServices;
using ObroRel.Actions.Project;

using ampIntfc;
using ampSSHost;
using mum;
using ObroRel.Main.Ribbon;
using ObroRel.Main.Classic;
using DevExpress.XtraEditors.Controls;
using Notifications = HostServices.Notifications;

#endregion // Globals

namespace ObroRel.Main
{
  #region Interface and class declarations

  /// <summary>
  /// Base operations object behind the main form. Init may create a product-specific subclass
  /// instead, and the virtual members give such subclasses hooks whose bodies here are empty or
  /// return defaults.
  /// </summary>
  public class MainFrmOperations:
	  IMainFrmOperations,
    INotificationClient
    {
    #region Initialize

    /// <summary>
    /// Joined with the product title to build the default window caption in PrepareFormCaption.
    /// </summary>
    public const string AppVersion = "6.2.402.21";
    public const string ReleaseDate = "yyyymmdd";

    /// <summary>
    /// Resource key read with the main frame's resource name to build the caption for the AMP
    /// product family.
    /// </summary>
    private const string tr_en_FormCaption = "ExnMainFrm.Text__TR_EN";

    /// <summary>
    /// Process-wide instance set by Init. Reading it before Init runs raises the should-not-happen
    /// exception instead of returning null.
    /// </summary>
    public static MainFrmOperations MainFrmOps
      {
      get
        {
        if (m_MainFrmOperations == null)
          ilLIB.ThrowExceptionSNH("MainFrmOperations is null");

        return m_MainFrmOperations;
        }
      }
    private static MainFrmOperations m_MainFrmOperations;

    /// <summary>
    /// Must run before MainFrmOps is read. The license picks the concrete class: MuM, either AMP
    /// HYM variant, or this base class. SetEventHandlers then runs on it. The view mode and form
    /// type pick the special-operations helper: child frames get the classic child helper and main
    /// frames get the main helper, in both Classic and Ribbon modes. Any other form type or view
    /// mode leaves MainFrmSpecialOperations null.
    /// </summary>
    public static void Init(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec)
      {
      if (Licensing.LicenseController.IsMuMProduct)
        m_MainFrmOperations = new mumAppOperations(operationId, mainFrm, uiSpec);
      else if (Licensing.LicenseController.IsAMPHYMProduct || Licensing.LicenseController.IsAMPKHYMProduct)
        m_MainFrmOperations = new ampAppOperations(operationId, mainFrm, uiSpec);
      else
        m_MainFrmOperations = new MainFrmOperations(operationId, mainFrm, uiSpec);

      // Runs before the special-operations helper is assigned, so an override of SetEventHandlers
      // cannot rely on MainFrmSpecialOperations.
      m_MainFrmOperations.SetEventHandlers();

      if (ViewMode.ViewModeId == ViewModeEnum.Classic)
        {
        if (mainFrm is ExnMainChildFrm)
          m_MainFrmOperations.MainFrmSpecialOperations = new Classic.MainChildFrmSpecialOperations(m_MainFrmOperations);
        else if (mainFrm is ExnMainFrm)
          m_MainFrmOperations.MainFrmSpecialOperations = new MainFrmSpecialOperations(m_MainFrmOperations);
        }
      else if (ViewMode.ViewModeId == ViewModeEnum.Ribbon)
        {
        if (mainFrm is ExnMainRBChildFrm)
          m_MainFrmOperations.MainFrmSpecialOperations = new Classic.MainChildFrmSpecialOperations(m_MainFrmOperations);
        else if (mainFrm is ExnMainRBFrm)
          m_MainFrmOperations.MainFrmSpecialOperations = new MainFrmSpecialOperations(m_MainFrmOperations);
        }

      new MainFrmActions(operationId, mainFrm);
      }

    #endregion // Initialize

    #region Public properties.

    public toXtraTab DocsContainer
      {
      get { return MainFrm.DocsContainer; }
      }

    public ProjectDomain Proj
      {
      get { return m_Proj; }
      }

    public IMainFrm MainFrm
      {
      get;
      set;
      }

    /// <summary>
    /// Null when MainFrm is not a WinForms Form. CloseMainFrm dereferences it.
    /// </summary>
    private System.Windows.Forms.Form m_Form
      {
      get { return MainFrm as System.Windows.Forms.Form; }
      }

    public MainFrmSpecialOperations MainFrmSpecialOperations
      {
      get;
      set;
      }

    /// <summary>
    /// False when there is no project or no UI controller, so the button logic treats a closed
    /// project as not drawing.
    /// </summary>
    public bool IsDrawing
      {
      get { return Proj != null && Proj.UIController != null && Proj.UIController.IsDrawing; }
      }

    public bool UserIsLogged
      {
      get;
      set;
      }

    /// <summary>
    /// True unless a datastore spec names a server but no database. For example, ServerName set
    /// with DBName empty gives false, while a null spec or an empty ServerName gives true.
    /// SetButtons uses it to gate the project buttons.
    /// </summary>
    public bool DBDefined
      {
      get
        {
        DatastoreSpec dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;

        if (dsSpec != null)
          if (!string.IsNullOrEmpty(dsSpec.ServerName))
            if (string.IsNullOrEmpty(dsSpec.DBName))
              return false;

        return true;
        }
      }

    /// <summary>
    /// Default rebar work-breakdown settings that subclasses can override: here the item is
    /// enabled, has no caption and has an empty id.
    /// </summary>
    public virtual bool RebarEnableWBSItem
      {
      get { return true; }
      }

    public virtual string RebarSelectWBSMsg
      {
      get { return "SelectWBSItem"; }
      }

    public virtual string RebarElmntWBSCaption
      {
      get { return null; }
      }

    public virtual Guid RebarElmntNewWBSId
      {
      get { return Guid.Empty; }
      }

    /// <summary>
    /// The Library, Defaults and Project panels are all shown by default.
    /// </summary>
    public virtual ProjectPanel Panels
      {
      get { return ProjectPanel.Library | ProjectPanel.Defaults | ProjectPanel.Project; }
      }

    #endregion // Public properties.

    #region Private data members

    /// <summary>
    /// Regular-style copy of the header font of the first page passed to SetPageHeaderFont as
    /// active. It is created lazily and reused to build the bold and regular variants.
    /// </summary>
    private Font tabPageHeaderFont = null;
    private     ProjectUISpec    m_ProjectUiSpec = ProjectUISpec.uiNone;
    /// <summary>
    /// Open project, or null when none is open. It changes only through SetProj.
    /// </summary>
    private ProjectDomain m_Proj = null;

    #endregion //Private data members

    #region Construction

    /// <summary>
    /// Stores the form, UI spec and operation id, then registers for notifications, so
    /// HandleNotification can be called as soon as the constructor returns.
    /// </summary>
    public MainFrmOperations
    (
    Guid operationId,
    IMainFrm         mainFrm,
    ProjectUISpec uiSpec
    )
      {
      MainFrm = mainFrm;
      m_ProjectUiSpec = uiSpec;

      m_OperationId = operationId;

      Notifications.NotificationsManager.AddNotificationClient(this);
      }

    public void SetProj(ProjectDomain proj)
      {
      m_Proj = proj;
      }
  
    #endregion

    #region Operation functions

    /// <summary>
    /// Compares each item's name with the enum member's name, ignoring case, and returns the first
    /// match. Returns null when the form has no bar items or none matches.
    /// </summary>
    public BarItem GetBarItem(BarMngrItem item)
      {
      if (MainFrm.BarItems != null)
        foreach (BarItem barItem in MainFrm.BarItems)
          if (string.Compare(barItem.Name, item.ToString(), true) == 0)
            return barItem;

      return null;
      }

    /// <summary>
    /// Ribbon mode only. Hides every group that has no always-visible item and every page with no
    /// such item in any group, so items hidden by SetButtonsVisibility leave no empty groups or
    /// pages behind.
    /// </summary>
    private void SetPagesGroupsVisibility()
      {
      if (ViewMode.ViewModeId == ViewModeEnum.Classic)
        return;

      foreach (RibbonPage page in (MainFrm as ExnMainRBFrm).rbn.Pages)
        {
        bool pageHidden = true;

        foreach (RibbonPageGroup group in page.Groups)
          {
          bool groupHidden = true;

          // One visible item is enough to keep both its group and its page, so the scan of that
          // group stops there.
          foreach (BarItemLink link in group.ItemLinks)
            if (link.Item.Visibility == BarItemVisibility.Always)
              {
              groupHidden = false;
              pageHidden = false;

              break;
              }

          group.Visible = !groupHidden;
          }

        page.Visible = !pageHidden;
        }
      }

    public virtual void PrepareButtons(object sender, BarManager bm)
      {
      }

    /// <summary>
    /// Sets each item's visibility from license features, app flags and the product. SetButtons
    /// calls this before enabling items, because the enabling pass only touches visible items.
    /// </summary>
    public virtual void SetButtonsVisibility()
      {
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiExit, !(ilLIB.AppFlags.IsStandAlone && ViewMode.ViewModeId == ViewModeEnum.Classic) && ilLIB.AppFlags.EnableExit);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiLIBMeasurements, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiLIBMeasurementsParams, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiProjectMeasurementParameters, LicenseController.FeatureSupported(LicenseController.CustomMeasurements));

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiSpecifyDB, !AppSpec.Flags.HideDBOps && ilLIB.AppFlags.IsStandAlone);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiNewProject, !AppSpec.Flags.HideNewProject && ilLIB.AppFlags.IsStandAlone && !ilLIB.AppFlags.DisableNewProject);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiDeleteX__Project, !ilLIB.AppFlags.DisableDeleteProject && ilLIB.AppFlags.IsStandAlone);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiOpenProject, !AppSpec.Flags.HideOpenProject && ilLIB.AppFlags.IsStandAlone);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiUsers, !ilLIB.AppFlags.DisableUsersEdit && ilLIB.AppFlags.UserIsAdmin);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiUserEdit, !ilLIB.AppFlags.DisableUsersEdit);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiImport__Project, !exnServices.ExnAppServices.ExnDataStores.Proj.IsSingleUser && !ilLIB.AppFlags.DisableImportProject);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiExport__Project, !exnServices.ExnAppServices.ExnDataStores.Proj.IsSingleUser && !ilLIB.AppFlags.DisableExportProject);
      
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiAbout, ilLIB.AppFlags.ShowAboutForm);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiEdit__ProjectInfo, !ObroRel.InterfacesToApps.AppSpec.Flags.HideEditProjectInfo);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiSelectLanguage, !ObroRel.InterfacesToApps.AppSpec.Flags.HideSelectLanguage);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiWBSEdit, LicenseController.FeatureSupported(LicenseController.WPs) && !ObroRel.InterfacesToApps.AppSpec.Flags.HideWPsEdit && !LicenseController.IsMuMProduct);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiWBSEdit__MuM, LicenseController.IsMuMProduct);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiImport__MuMWBS, LicenseController.IsMuMProduct);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiRefresh__MuMWBS, LicenseController.IsMuMProduct);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiTreeview__MuMWBS, LicenseController.IsMuMProduct);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiUserGroups, ilLIB.ExtensionServicesExtEnabled("NU_elktrExtId", "NU_9B4194A9-1632-48A6-B434-D422DBA81CC9") && ilLIB.AppFlags.UserIsAdmin);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiHelp__HelpAbout, !ObroRel.InterfacesToApps.AppSpec.Flags.HideHelp);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiManual, !ObroRel.InterfacesToApps.AppSpec.Flags.HideManual);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiLibShapes, LicenseController.RebarsModuleActive);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiRebarSizes, LicenseController.RebarsModuleActive);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiRebarData, LicenseController.RebarsModuleActive);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiRebarTablesSpec, LicenseController.RebarsModuleActive);
      // Depends on the rebar tables item set just above and on the measurement tables item's
      // current state, so this line must stay after those settings.
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiTablesSpec, BarMngr.IsVisible(BarMngrItem.bbiMsrmnt2dTablesSpec) ||
        BarMngr.IsVisible(BarMngrItem.bbiRebarTablesSpec));
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiCalculate, !LicenseController.RebarsModuleActive);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiCalculate__Modules, LicenseController.RebarsModuleActive);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiRecalcRebars, LicenseController.RebarsModuleActive);

      // This base version hides the MuM project items and the two QTO items unconditionally.
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiProjects__mum, false);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiNewProject__mum, false);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiOpenProject__mum, false);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiQtoElearning, false);
      BarMngr.SetBarItemVisibility(BarMngrItem.bbiQtoDownload, false);

      BarMngr.SetBarItemVisibility(BarMngrItem.bbiTest, ilLIB.DevMode);

      // Runs last so the page and group pass sees the final item visibility.
      SetPagesGroupsVisibility();
      }

    /// <summary>
    /// Does nothing when the form has no bar items. While drawing, every visible item is disabled
    /// except those in the EnableAlways category, and Exit is disabled as well. Otherwise, visible
    /// items in the UserLogged category follow the sign-in flag, and those in ProjectIsOpen follow
    /// whether a project is open.
    /// </summary>
    public virtual void SetButtons()
      {
      if (MainFrm.BarItems == null)
        return;

      SetButtonsVisibility();

      foreach (BarItem barItem in MainFrm.BarItems)
        if (barItem.Visibility == BarItemVisibility.Always)
          barItem.Enabled = (!IsDrawing) || (barItem.Category.Name == BarMngrCateg.EnableAlways.ToString());
        
      BarMngr.SetBarItemEnabled(BarMngrItem.bbiExit, !IsDrawing);

      if (!IsDrawing)
        {
        foreach (BarMngrCateg categ in Enum.GetValues(typeof(BarMngrCateg)))
          foreach (BarItem barItem in MainFrm.BarItems)
            if (barItem.Visibility == BarItemVisibility.Always)
              if (barItem.Category.ToString() == categ.ToString())
                if (categ.ToString() == BarMngrCateg.UserLogged.ToString())
                  barItem.Enabled = UserIsLogged;
                else if (categ.ToString() == BarMngrCateg.ProjectIsOpen.ToString())
                  barItem.Enabled = m_Proj != null;

        // Reads the New Project state just computed by the category pass and combines it with
        // DBDefined. The result drives all four project items: for example, a server with no
        // database name disables New, Open, Delete and Import together.
        bool newProj = BarMngr.IsEnabled(BarMngrItem.bbiNewProject) && DBDefined;

        BarMngr.SetBarItemEnabled(BarMngrItem.bbiNewProject, newProj);
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiOpenProject, newProj);
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiDeleteX__Project, newProj);
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiImport__Project, newProj);

        // MuM WBS import is allowed for a MuM_QS project or for one with an empty WBS. Refresh
        // copies the Import state, so its line must follow this one.
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiImport__MuMWBS, m_Proj != null && (m_Proj.ProjType == (int)eProjType.MuM_QS || m_Proj.EmptyWBS));
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiRefresh__MuMWBS, BarMngr.IsEnabled(BarMngrItem.bbiImport__MuMWBS));
        BarMngr.SetBarItemEnabled(BarMngrItem.bbiWBSEdit__MuM, m_Proj != null && m_Proj.ProjType == (int)eProjType.MuM_EST);
        }
      }

    /// <summary>
    /// Saves the datastore choice in the app settings. A multi-user spec writes a SQL Server
    /// connection string and selects the SQL server datastore; the string uses either integrated
    /// security or a user id with the password encrypted by ilStandardLIB. A single-user spec
    /// selects the local database file store and leaves the connection string unchanged.
    /// </summary>
    private void StoreConnection(DatastoreSpec dsSpec)
      {
      if (!dsSpec.IsSingleUser)
        {
        if (dsSpec.SQLServerAuthentication == SQLServerAuthenticationMode.Windows)
          ilAppSettings.AppSettings.ConnectionString = string.Format(
            "Data Source={0};Initial catalog={1};Trusted_Connection=True",
            dsSpec.ServerName, dsSpec.DBName);
        else
          ilAppSettings.AppSettings.ConnectionString = string.Format(
            "Data Source={0};Initial catalog={1};User Id={2};Password={3}",
            dsSpec.ServerName, dsSpec.DBName, dsSpec.ServerUserId,
            ilStandardLIB.Encrypt(dsSpec.ServerPassword, ilLIB.pswrdEncryptionKey));

        ilAppSettings.AppSettings.Datastore = (int)ilAppSettings.Db.SQLDbServer;
        }
      else
        ilAppSettings.AppSettings.Datastore = (int)ilAppSettings.Db.sdfDB;

      ilAppSettings.AppSettings.Save();
      }

    /// <summary>
    /// A null spec is ignored, and a spec equal to the current one only refreshes the buttons and
    /// caption. Otherwise the connection is tested through a temporary Services object under a wait
    /// cursor, and a failed test returns early, skipping the refresh. After initializing, the spec
    /// is saved, the user id is cleared and the user must sign in again, or the application exits.
    /// </summary>
    public void InitSpec(DatastoreSpec dsSpec)
      {
      if (dsSpec == null)
        return;

      if (!dsSpec.IsSame(exnServices.ExnAppServices.ExnDataStores.Proj))
        {
        ExnDataStores dataStores = new ExnDataStores();
        dataStores.Proj = dsSpec;

        HostServices.Services hostServices = new Services(dataStores);

        System.Windows.Forms.Cursor saveCursor = System.Windows.Forms.Cursor.Current;

        try
          {
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

          if (!hostServices.ProjectsHostServices.ConnectionIsValid())
            return;
          }
        finally
          {
          System.Windows.Forms.Cursor.Current = saveCursor;
          }

        // A non-empty message from Initialize is reported but does not stop the switch.
        string msg = exnServices.Initialize(dsSpec, true);

        if (msg != "")
          ILVSLib.ilLIB.MessageException(msg);

        StoreConnection(dsSpec);

        ilLIB.AppFlags.UserGID = Guid.Empty.ToString();

        if (!(UserIsLogged = SignInFrm.SignIn(MainFrm)))
          System.Windows.Forms.Application.Exit();
        }

      SetButtons();
      MainFrm.SetFormCaption(PrepareFormCaption(""));
      }

    /// <summary>
    /// If closing the current project is refused, this returns false before the library is loaded.
    /// A failed new-project action refreshes the buttons with an empty project id. Project setup is
    /// done by OnOpenProject, which HandleNotification calls on the NewProject and OpenProject
    /// codes.
    /// </summary>
    public bool NewProject()
      {
      if (!CloseProject())
        return false;

      InitLibrary();

      NewProjectActionParameters actParams = new NewProjectActionParameters();

      actParams.dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;

      if (!new NewProjectAction(m_OperationId).PerformAction(actParams))
        {
        Notify.SetButtons(Guid.Empty);
        return false;
        }

      return true;
      }

    /// <summary>
    /// A null or empty filename makes the action ask the user to select a project. Otherwise the
    /// name is written into the datastore spec's Filename before the action runs.
    /// </summary>
    public bool OpenProject(string filename)
      {
      if (!CloseProject())
        return false;

      InitLibrary();

      OpenProjectActionParameters actParams = new OpenProjectActionParameters();

      actParams.SelectProject = string.IsNullOrEmpty(filename);
      actParams.dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;
      actParams.dsSpec.Filename = filename;

      if (!new OpenProjectAction(m_OperationId).PerformAction(actParams))
        {
        Notify.SetButtons(Guid.Empty);
        return false;
        }

      return true;
      }

    /// <summary>
    /// Stores the project first, because the UI build and InitProject read Proj. The wait cursor is
    /// restored even if building the UI throws.
    /// </summary>
    protected virtual void OnOpenProject(ProjectDomain proj)
      {
      SetProj(proj);

      System.Windows.Forms.Cursor saveCursor = System.Windows.Forms.Cursor.Current;

      try
        {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        Proj.UIController = ProjectBuildUI.Create(m_OperationId, Proj, DocsContainer, m_ProjectUiSpec);
        InitProject();
        }
      finally
        {
        System.Windows.Forms.Cursor.Current = saveCursor;
        }
      }

    /// <summary>
    /// Signs the user in after the form loads. On failure the application is asked to exit;
    /// otherwise the buttons and caption are refreshed. With HideOpenProject set, the project opens
    /// without a selection dialog, and if that fails the main form closes.
    /// </summary>
    public void AfterLoad()
      {
      if (!(UserIsLogged = SignInFrm.SignIn(MainFrm)))
        System.Windows.Forms.Application.Exit();
      else
        {
        Notify.SetButtons(Proj != null ? Proj.ProjGID : Guid.Empty);
        MainFrm.SetFormCaption(PrepareFormCaption(""));
        }

      if (AppSpec.Flags.HideOpenProject)
        {
        OpenProjectActionParameters actParams = new OpenProjectActionParameters();

        actParams.SelectProject = false;
        actParams.dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;

        if (!new OpenProjectAction(m_OperationId).PerformAction(actParams))
          CloseMainFrm(false);
        }
      }

    /// <summary>
    /// Returns false, leaving the project in place, when the close action refuses. Otherwise it
    /// clears the project on the shared instance, refreshes the buttons with an empty id and calls
    /// DeleteTempPath.
    /// </summary>
    public bool CloseProject()
      {
      CloseProjectActionParameters actParams = new CloseProjectActionParameters();
      actParams.Proj = Proj;

      if (!new CloseProjectAction(m_OperationId, null).PerformAction(actParams))
        return false;

      MainFrmOps.SetProj(null);
      Notify.SetButtons(Guid.Empty);

      DeleteTempPath();

      return true;
      }

    /// <summary>
    /// Called by CloseProject after a successful close; empty here.
    /// </summary>
    public virtual void DeleteTempPath()
      {
      }

    /// <summary>
    /// Called by Init right after construction; empty here.
    /// </summary>
    public virtual void SetEventHandlers()
      {
      }

    public virtual void ImportUpdateWBS(bool isImport)
      {
      }

    /// <summary>
    /// The base version reports that no illegal login was handled.
    /// </summary>
    public virtual bool HandleIllegalLogin()
      {
      return false;
      }

    /// <summary>
    /// Both WBS selectors return the same selection form by default.
    /// </summary>
    public virtual ilForm GetWBSSel2dFrm(ProjectDomain proj)
      {
      return new WPsSelFrm(proj);
      }

    public virtual ilForm GetWBSSelRebarsFrm(ProjectDomain proj)
      {
      return new WPsSelFrm(proj);
      }

    /// <summary>
    /// Reads the library's unit aliases table under a wait cursor before a project is created or
    /// opened. The cursor is restored even when the read throws.
    /// </summary>
    public void InitLibrary()
      {
      System.Windows.Forms.Cursor saveCursor = System.Windows.Forms.Cursor.Current;

      try
        {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        DataTable libanm = exnServices.ExnAppServices.Lib.UnitAliases;
        }
      finally
        {
        System.Windows.Forms.Cursor.Current = saveCursor;
        }
      }

    /// <summary>
    /// Clears the picture first, then picks the picture and icon by product. CostOS keeps the icon
    /// passed in, AMP hides the picture, and MuM and the default product choose classic or splash
    /// images by view mode. The default product's ribbon image also varies with the Internal or NFR
    /// license mode. Returns the passed icon unless a branch replaced it.
    /// </summary>
    public Icon SetBackgroundAndIcon(PictureEdit backgroundImage, Icon icon)
      {
      backgroundImage.Image = null;

      if (LicenseController.GetAppModeOnLicense() == ApplicationMode.CostOS)
        {
        backgroundImage.Image = (Bitmap)Properties.Resources.ResourceManager.GetObject("corner_CostOS2D");

        if(ViewMode.ViewModeId == ViewModeEnum.Classic)
          backgroundImage.BackColor = Color.Transparent;
        }
      else if (LicenseController.IsAMPProduct)
        {
        icon = (Icon)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("KM");
        backgroundImage.Visible = false;
        }
      else if (LicenseController.IsMuMProduct)
        {
        icon = (Icon)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("QTOBooster");

        if (ViewMode.ViewModeId == ViewModeEnum.Classic)
          {
          backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("QTOBooster_MainForm");
          backgroundImage.BackColor = Color.Transparent;
          }
        else
          backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("QTOBooster_SplashScreen");
        }
      else
        {
        icon = (Icon)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion");

        if (ViewMode.ViewModeId == ViewModeEnum.Classic)
          {
          backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion_MainForm");
          backgroundImage.BackColor = Color.WhiteSmoke;
          }
        else
          {
          if (LicenseController.IsLicenseMode(LicenseMode.Internal))
            backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion_SplashScreen_IN");
          else if (LicenseController.IsLicenseMode(LicenseMode.NFR))
            backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion_SplashScreen_NFR");
          else            
            backgroundImage.Image = (Bitmap)RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion_SplashScreen");
          }
        }

      // In Ribbon mode the picture fills the form and is clipped around its centre instead of
      // being scaled.
      if (ViewMode.ViewModeId == ViewModeEnum.Ribbon)
        {
        backgroundImage.Dock = System.Windows.Forms.DockStyle.Fill;
        backgroundImage.Properties.SizeMode = PictureSizeMode.Clip;
        backgroundImage.Properties.PictureAlignment = ContentAlignment.MiddleCenter;
        }

      return icon;
    }

    /// <summary>
    /// Appends optional suffixes to txt in a fixed order. First the database server and name when
    /// ShowServerName is set. Then the user id, when UserGID is non-empty and exactly one row
    /// matches it. Last the project code or, without one, the project name. For example, with only
    /// a project name Bridge, the result is txt followed by " (Bridge)".
    /// </summary>
    private string AdjustFormCaption(string projectName, string txt)
      {
      string formCaption = txt;

      if (ilLIB.AppFlags.ShowServerName)
        formCaption += string.Format(" ({0}={1}:{2})",
          ResourceMngr.GetStrRsrc("Database"),
          exnServices.ExnAppServices.ExnDataStores.Proj.ServerName,
          exnServices.ExnAppServices.ExnDataStores.Proj.DBName);

      if (ilLIB.AppFlags.UserGID != "")
        {
        // Single quotes in the id are doubled so the value stays inside the SQL string literal.
        DataTable user = exnServices.ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User",
          string.Format("Select * From alcAMUsers Where UserGID = '{0}'", (ilLIB.AppFlags.UserGID ?? "").Replace("'", "''")));

        if (user != null && user.Rows.Count == 1)
          formCaption += string.Format(" ({0}={1})",
            ResourceMngr.GetStrRsrc("User"),
            user.Rows[0]["UserId"].ToString());
        }

      if (!string.IsNullOrEmpty(projectName) || !string.IsNullOrEmpty(AppSpec.Flags.ProjectCode))
        formCaption += string.Format(" ({0})", !string.IsNullOrEmpty(AppSpec.Flags.ProjectCode) ?
          AppSpec.Flags.ProjectCode : projectName);

      return formCaption;
      }

    /// <summary>
    /// AMP uses a resource caption, adjusted only for the SASS variant. MuM expands the {APP} token
    /// and adjusts it. A positive AppTitleId picks a numbered title message with no suffixes.
    /// Otherwise the product title, AppVersion and an optional trial label are adjusted. Dev mode
    /// adds the process bitness, such as " (64bit)", in every case.
    /// </summary>
    public string PrepareFormCaption(string projectName)
      {
      string formCaption = "";

      if (LicenseController.IsAMPProduct)
        {
        formCaption = ResourceMngr.rsrcGet(ViewMode.RsrcMainFrmName, tr_en_FormCaption);

        if (LicenseController.IsAMPSASSProduct)
          formCaption = AdjustFormCaption(projectName, formCaption);
        }
      else if (LicenseController.IsMuMProduct)
        {
        formCaption = ResourceMngr.RsrcMngr.AdjustResourceString("{APP}");
        formCaption = AdjustFormCaption(projectName, formCaption);
        }
      else if (ilLIB.AppFlags.AppTitleId > 0)
        formCaption = ResourceMngr.rsrcGetMessage("AppTitle" + ilLIB.AppFlags.AppTitleId.ToString());
      else
        {
        formCaption = string.Format("{0} {1}",
          LicenseController.ProductTitle,
          MainFrmOperations.AppVersion);

        if (LicenseController.IsTrial)
          formCaption += string.Format(" ({0})", ResourceMngr.GetStrRsrc("TrialVersionLabel"));

        formCaption = AdjustFormCaption(projectName, formCaption);
        }

      if (ilLIB.DevMode)
        formCaption += string.Format(" ({0}bit)", ilStandardLIB.Is64BitMode ? "64": "32");

      return formCaption;
      }

    /// <summary>
    /// Ignores a null page. Activating bolds whichever page the tab control has selected, which may
    /// not be pg. Deactivating resets pg to regular, but only once a page has been activated and
    /// the cached font exists.
    /// </summary>
    public void SetPageHeaderFont(XtraTabPage pg, bool isActive)
      {
      if (pg == null)
        return;

      if (isActive)
        {
        if (tabPageHeaderFont == null)
          tabPageHeaderFont = new Font(pg.Appearance.Header.Font, FontStyle.Regular);

        if (pg.TabControl.SelectedTabPage != null)
          pg.TabControl.SelectedTabPage.Appearance.Header.Font = new Font(tabPageHeaderFont, FontStyle.Bold);
        }
      else
        if (tabPageHeaderFont != null)
          {
          pg.Appearance.Header.Font = new Font(tabPageHeaderFont, FontStyle.Regular);
          }
      }

    /// <summary>
    /// Takes the title from the first ProjectData row, so an open project needs at least one row
    /// there. With no project, the caption carries no project name.
    /// </summary>
    private void SetProjData()
      {
      string projTitle = "";

      if (Proj != null)
        projTitle = Proj.ProjectData.Rows[0]["ProjTitle"].ToString();

      MainFrm.SetFormCaption(PrepareFormCaption(projTitle));
      }

    /// <summary>
    /// For an open project, resets the form picture and shows the tab headers. Then the caption and
    /// buttons are refreshed with the project's id, or with an empty id when none is open.
    /// </summary>
    public void InitProject()
      {
      //force setting the form backimage anew.
      if (Proj != null)
        {
        MainFrm.SetFormPicture(false);
        DocsContainer.ShowTabHeader = DefaultBoolean.True;
        }

      SetProjData();

      Notify.SetButtons(Proj != null ? Proj.ProjGID : Guid.Empty);
      }

    /// <summary>
    /// Allows closing when no project is open and refuses with a message while a drawing command
    /// runs. Otherwise it notifies listeners that the project is closing and allows it.
    /// </summary>
    public virtual bool OnProjectClosing()
      {
      if (Proj == null)
        return true;
      else if (IsDrawing)
        {
        ilLIB.MsgBoxRsrc("TerminateMeasurementCommandBeforeExecutingCommand", false);
        return false;
        }
      else
        {
        Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(
          ProjectDomainNotificationCode.ProjectClosing, Proj.ProjGID, null));

        return true;
        }
      }

    /// <summary>
    /// Closes every tab holding a DocCtrl and leaves the others. After each close the index is set
    /// to -1 and the increment makes it 0, so the scan starts over on the shortened page list.
    /// </summary>
    private void CloseDocTabs()
      {
      int index = 0;

      while (index < DocsContainer.TabPages.Count)
        {
        ContainerControl frm = DocsContainer.FormInTabPage(DocsContainer.TabPages[index]);

        if (frm is DocCtrl)
          {
          DocsContainer.CloseForm(DocsContainer.TabPages[index]);

          index = -1;      //rev lostss since one oof the tab pages has been removed
          }

        index++;
        }
      }

    /// <summary>
    /// Used on exit. Refuses if OnProjectClosing refuses; otherwise it optionally broadcasts
    /// ExitingApp, closes the document tabs and clears cross references. An exception is reported
    /// and the user decides, with No, the default button, cancelling. Only a successful result
    /// unregisters this client, so a cancelled exit keeps receiving notifications.
    /// </summary>
    public bool ClosingProjectForm(bool sendMessage)
      {
      bool ret = true;

      try
        {
        if (!OnProjectClosing())
          ret = false;
        else
          {
          if (sendMessage)
            Notifications.NotificationsManager.SendNotification(new HostAppNotificationMessage(
              HostAppNotificationCode.ExitingApp, this));

          CloseDocTabs();
          exnExtensions.ClearDBXRefs("");
          }
        }
      catch (Exception ex)
        {
        ilLIB.HandleExceptions(ex, true, true);

        if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("ConfirmExit"),
          ResourceMngr.GetStrRsrc("ConfirmExit"),
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2) == DialogResult.No)
          ret = false;
        }
      finally
        {
        if (ret)
          Notifications.NotificationsManager.RemoveNotificationClient(this);
        }

      return ret;
      }

    /// <summary>
    /// Runs on the CloseProject notification, and its result becomes HandleNotification's answer,
    /// so a refusal from OnProjectClosing can stop the close.
    /// </summary>
    private bool CloseProjectView()
      {
      if (!OnProjectClosing())
        return false;

      //Close the tabs.
      CloseDocTabs();

      // Lets pending window messages from the closed tabs run before the UI controller is told the
      // project closed.
      System.Windows.Forms.Application.DoEvents();

      if (Proj != null && Proj.UIController != null)
        Proj.UIController.OnCloseProject();

      MainFrm.SetFormCaption(PrepareFormCaption(""));

      return true;
      }

    /// <summary>
    /// Closes only pages holding a DocCtrl; any other page returns false untouched. Listeners get
    /// CloseSheet before the form closes and SheetClosed after, both carrying the project id, so a
    /// project must be open.
    /// </summary>
    public bool ClosePage(XtraTabPage tp)
      {
      if (tp == null)
        return false;

      ContainerControl frm = DocsContainer.FormInTabPage(tp);

      if (frm is DocCtrl)
        {
        Notifications.NotificationsManager.SendNotification(new SheetNotificationMessage(
          DrawingNotificationCode.CloseSheet,
          Proj.ProjGID,
          new SheetSpecNtfMsg { DocCtrl = frm as DocCtrl }));

        DocsContainer.CloseForm(tp);

        Notifications.NotificationsManager.SendNotification(new SheetNotificationMessage(
          DrawingNotificationCode.SheetClosed,
          Proj.ProjGID,
          new SheetSpecNtfMsg { DocCtrl = frm as DocCtrl }));

        Notify.SetButtons(Guid.Empty);

        return true;
        }

      return false;
      }

    /// <summary>
    /// For a form shown modally, setting DialogResult ends the dialog; otherwise the form is closed
    /// directly. HandleNotification takes the first path on ExitApp, and AfterLoad takes the
    /// second.
    /// </summary>
    public void CloseMainFrm(bool setDialogResult)
      {
      if (setDialogResult)
        m_Form.DialogResult = DialogResult.OK;
      else
        m_Form.Close();
      }

    /// <summary>
    /// Empties the item links of the rebar and measurement table submenus on MemoryLow and
    /// RsrcChanged. Each of these items must be a BarSubItem when present.
    /// </summary>
    private void ClearLibRelatedObjects()
      {
      BarItem bItem = GetBarItem(BarMngrItem.bbiRebarTablesSpec);

      if (bItem != null)
        (bItem as BarSubItem).ItemLinks.Clear();

      bItem = GetBarItem(BarMngrItem.bbiMsrmnt2dTablesSpec);

      if (bItem != null)
        (bItem as BarSubItem).ItemLinks.Clear();
      }

    #endregion //Operation functions

    #region Notifications

    /// <summary>
    /// Returns true for every message except CloseProject, whose result comes from
    /// CloseProjectView. Unlisted codes and message types are ignored.
    /// </summary>
    public bool HandleNotification(INotificationMessage message)
      {
      if (message is ApplicationNotificationMessage)
        {
        ApplicationNotificationMessage msg = message as ApplicationNotificationMessage;

        switch (msg.Code)
          {
          case ApplicationNotificationCode.CloseProject:
            return CloseProjectView();
          case ApplicationNotificationCode.NewProject:
          case ApplicationNotificationCode.OpenProject:
            OnOpenProject(msg.Data as ProjectDomain);
            break;
          case ApplicationNotificationCode.ProjectOpened:
            SetProjData();
            break;
          case ApplicationNotificationCode.SetButtons:
            SetButtons();
            break;
          case ApplicationNotificationCode.ExitApp:
            CloseMainFrm(true);
            break;
          case ApplicationNotificationCode.MemoryLow:
            ClearLibRelatedObjects();
            break;
          }
        }
      else if (message is LibraryNotificationMessage)
        {
        switch ((message as LibraryNotificationMessage).Code)
          {
          case LibraryNotificationCode.RsrcChanged:
            ClearLibRelatedObjects();
            break;
          }
        }

      return true;
      }

    #endregion //Notifications

    /// <summary>
    /// Id passed to every project action and to the UI build; it is set at construction.
    /// </summary>
    private Guid m_OperationId;
    }

  #endregion //Interface and class declarations
  }

#region Emacs Local Variables

// Local Variables:
// mode: c++
// c-basic-offset: 2
// tab-width: 8
// fill-column: 78
// c-file-offsets: ((innamespace . 0))
// End:

#endregion
