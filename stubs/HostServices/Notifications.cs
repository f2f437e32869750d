// Stands in for the notification bus of the maker's HostServices library: the messages and codes the program sends,
// and NotificationsManager, which hands each message to every registered client.
using System;
using System.Collections.Generic;

namespace HostServices
{
  public interface INotificationMessage
  {
    object RetData { get; set; }
  }

  public interface INotificationClient
  {
    bool HandleNotification(INotificationMessage message);
  }

  public abstract class NotificationMessage : INotificationMessage
  {
    public object RetData { get; set; }
    public object Data { get; set; }
    public Guid ProjId { get; set; }
  }

  // the project domain tells the views its tables were reloaded (WindowsRefreshed, MeasurementsRefreshed): the code the views read as RefreshAll / WBSUpdate
  public enum ProjectViewNotificationCode
  {
    Warning, UpdatingData, SET_CTRLS_RDONLY, ProjectView_ElementSetVisibility, ProjViewInfoChanged,
    Msrmnts2dTreeFilter, MsrmntViewRefreshed, Busy, BackgroundRendering, pvncSheetsAdded, pvncSetTreeMeasurementVisibility,
    pvncRepositoryUpdated, pvncMeasurementModified, pvncFocusNode, pvncEditorModeChanged, pncUpdateTree, pncUpdateRow,
    pncProjectModeChanged, pncMeasurementVisibility, pncFocusNode, pncDocOperationEnd, pncDocClosed,
    pdncOpenSheetInEditor, openListTab, e_ntfNavigatingViewReloadDrawings, e_ntfExplorerRefreshSheets, dlRefreshLock, WPSelected,
    UpdateReportsMsrmntCategs, UncheckPanelButton, SheetsListChanged, SheetMade, SetMeasurementsColorFilter, SetDrawingNodeVisibility,
    SHEETS_OPENED, RemoveDrngFromDrngsToView, RefreshView, RefreshRepositoryData, RefreshAll, REFRESH, ProjectDataChanged,
    MsrmntChanged, MeasurementLockableStatusChanged, LaunchMeasurementDlg,
    HideButtonsUpdating, GoToRow, FormOnLoad, FocusToNode, FocusNode, FocusMsrmnt, EndEditMeasurements, EditMsrmnt, DrawingSheetModified,
    DrawingSelectedPageChanged, DrawingMsrmntVisibilityChanged, DrawingModelRefresh, CreateMsrmnt, BeginEditMeasurements, BeforePanelDockUndock,
    AfterPanelDockUndock, ActivePanelChanged,
    WindowsRefreshed = RefreshAll, MeasurementsRefreshed = RefreshAll, WBSUpdate = RefreshAll,
    // what a saved measurement tells (MsrmntBase, Msrmnt2d) under the names the measurements panel handles
    TREE_VIEW = pvncFocusNode, MeasurementUpdated = pvncMeasurementModified, MEASUREMENT_FROZ = pvncSetTreeMeasurementVisibility,
    // what the open sheet tells of its layers' visibility ("MSRMNTGID=…;IsVisible=…", "SheetGID=…;IsVisible=…"), to the same panel
    SetMeasurementVisibility = pvncSetTreeMeasurementVisibility,
    // the project's 2d and rebar trees reloaded ("Is2d=1" / "IsRebar=1"), under the names the measurement and rebar panels update on
    pvncMeasurementAdded = Msrmnts2dTreeFilter, pncMsrmntInserted = Msrmnts2dTreeFilter,
    // the sheets just made (AddDrawingExFrm), for the measurement and rebar panels, which open a single one
    NewSheetAdded = pvncSheetsAdded, pncSheetAdded = pvncSheetsAdded,
    // the work items selected in the WBS panel (WPSelected), asked by a new measurement's form to link them to it
    MultipleSelection = WPSelected,
    // the drawings tab changed (MainFormSpecialOperations), under the name the panels refresh on
    ActiveViewChanged = DrawingSelectedPageChanged
  }

  // the codes the senders name for what ProjectDomain does: reload all (ProjectStateChanged, pdncSheetsChanged with "StoreSheets=0",
  // the WBS editor's RefreshDrawingTree
  // are RefreshAll), the project row (RefreshPrjDomainProj is ProjectDataRefreshed), the categories (UpdatePrjDomainProject is ProjectGroupRefreshed);
  // the project view leaves on RequestClose, which is the ProjectClosing the main window sends
  public enum ProjectDomainNotificationCode
  {
    ProjectOpened, ProjectClosing, pdncProjectExportBegin,
    e_ntfExplorerSetDrawingSize, WPSRefreshed, UpdateAssemblyParameters, StatusChanging,
    SheetsRefreshed, RefreshAll, RebarsRefreshedFromClient, ProjectSaved, ProjectGroupRefreshed, ProjectDeleted,
    ProjectDataRefreshed, DrawingProperties, CloseProject, CheckPruneAllMeasurements, BackgroundRenderingCanceled,
    AnalyzeMSRMNTForXLS,
    ProjectStateChanged = RefreshAll, pdncSheetsChanged = RefreshAll, RefreshPrjDomainProj = ProjectDataRefreshed, UpdatePrjDomainProject = ProjectGroupRefreshed,
    RequestClose = ProjectClosing, RefreshDrawingTree = RefreshAll,
    // drawings or sheets added or deleted (drawings tree, AddDrawingExFrm): the project reloads its data
    pdncProjStructModified = RefreshAll, Altered = RefreshAll,
    // a drawing or sheet renamed in its properties ("Title=…;Id=…"): the project updates its title as on DrawingProperties
    e_ntfExplorerRefreshDrawing = DrawingProperties,
    // the measurements of a drawing's sheets rescaled and recalculated (AdjustDrawingFiguresToScale): the project reloads its sheets' trees
    PdNotifyScale = SheetsRefreshed
  }

  // one bit a code, so that a receiver can test a message's code against several (SheetNotificationCode); the e_Ntf_DrngProp…
  // codes that the drawing properties dialog tests are the …Chg codes that DrawingProperties.GetPropsChanges reports; a sheet
  // changed in the datastore (AdjustDrawingFiguresToScale: DrngNotifySheetChanged) or a drawing's image rotated there
  // (DrawingPropertiesFrm: e_ntfDrng_ImageRotated) is reloaded by its open view as on DrawingReloaded
  [Flags]
  public enum DrawingNotificationCode : long
  {
    e_Ntf_DrngPropUnits = UnitViewChg, e_Ntf_DrngPropTitle = TitlesChg, e_Ntf_DrngPropScales = ScaleSpecChg, e_Ntf_DrngPropRotation = RotationAngleChg,
    UnitViewChg = 1L << 4, Refresh = 1L << 5, ChangeObject = 1L << 6, e_ntfDrng_ImageRotated = DrawingReloaded, dncPEReconstructed = 1L << 8,
    dncPECreated = 1L << 9, dncChangesToSheetMade = 1L << 10, TitlesChg = 1L << 11, SheetStoreAll = 1L << 12, SheetSPecChanged = 1L << 13,
    SheetOpened = 1L << 14, SheetMadeCurrent = 1L << 15, SheetClosed = 1L << 16, SetFigureExtendedData = 1L << 17, ScaleSpecChg = 1L << 18,
    SAVE_FAULTED = 1L << 19, RotationAngleChg = 1L << 20, RequireSaveAllSheets = 1L << 21, ProjectClosing = 1L << 22, OriginChg = 1L << 23,
    MeasurementsSettingsChanged = 1L << 24, MeasurementSetInstanceFigures = 1L << 25, MeasurementFig2Data = 1L << 26, DrngSpecEditStarted = 1L << 27,
    DrngNotifySheetChanged = DrawingReloaded, DrawingReloaded = 1L << 29, DeleteSheet = 1L << 30 | CloseSheet, DecPlacesChg = 1L << 31, CloseSheet = 1L << 32,
    CloseDependantOperations = 1L << 33, BackgroundColorChg = 1L << 34
  }

  // what a sheet does on a drawing notification: each is the drawing code that asks for it
  public static class SheetNotificationCode
  {
    public const DrawingNotificationCode MeasurementSettings = DrawingNotificationCode.MeasurementsSettingsChanged;
    public const DrawingNotificationCode Abort = DrawingNotificationCode.CloseDependantOperations;
    // a sheet closed or deleted (DeleteSheet holds CloseSheet's bit) is taken off the view and unlocked
    public const DrawingNotificationCode RemoveSheet = DrawingNotificationCode.CloseSheet;
    public const DrawingNotificationCode Save = DrawingNotificationCode.SheetStoreAll;
    public const DrawingNotificationCode SetButtons = DrawingNotificationCode.SheetMadeCurrent;
    public const DrawingNotificationCode NewBW = DrawingNotificationCode.DrawingReloaded;
    public const DrawingNotificationCode HighlightMsrmntInstance = DrawingNotificationCode.MeasurementSetInstanceFigures;
    public const DrawingNotificationCode HighlightFigure = DrawingNotificationCode.SetFigureExtendedData;
    public const DrawingNotificationCode Scale = DrawingNotificationCode.ScaleSpecChg;
    public const DrawingNotificationCode Rotate = DrawingNotificationCode.RotationAngleChg;
    public const DrawingNotificationCode OriginAxes = DrawingNotificationCode.OriginChg;
    // the scale dimensions shown or not (ShowScale) or a new scale: DrawingProperties.GetPropsChanges reports both as UnitViewChg
    public const DrawingNotificationCode ScaleDimensions = DrawingNotificationCode.UnitViewChg;
    public const DrawingNotificationCode BackgroundColor = DrawingNotificationCode.BackgroundColorChg;
    public const DrawingNotificationCode BWColor = DrawingNotificationCode.SheetSPecChanged;
    public const DrawingNotificationCode Title = DrawingNotificationCode.TitlesChg;
    public const DrawingNotificationCode Regen = DrawingNotificationCode.Refresh;
  }

  public enum LibraryNotificationCode { RefreshLibData, ObjectChanged, RsrcChanged, LibModified }

  // the actions hand the project they made to the host as OpenProjDomain / ActivateProjDomain, the codes the host reads as OpenProject / NewProject;
  // an undo list tells its changes as reeApplicationUpdateActionsList, the code the sheet reads as CanUndoRedo
  public enum ApplicationNotificationCode
  {
    reeApplicationUpdateActionsList, ProjectOpened, ancExtranetUploadRequested, UpdateDatabaseSpec, SetButtons, ProjectSaved, OpenProject,
    OpenProjDomain = OpenProject, NewProject, MemoryLow, ExitApp, CloseProject, CanUndoRedo = reeApplicationUpdateActionsList, ActivateProjDomain = NewProject
  }

  public enum NotificationManagerNotificationCode { SenderRemoved, SenderAdded, RemoveFormAndData }

  public enum MeasurementNotificationCode { SAVE }

  public enum HostAppNotificationCode { MainFrmCreate, ExitingApp }

  public class ProjectViewNotificationMessage : NotificationMessage
  {
    public ProjectViewNotificationMessage(ProjectViewNotificationCode code, Guid projId, object data = null)
    {
      Code = code;
      ProjId = projId;
      Data = data;
    }
    public ProjectViewNotificationCode Code { get; set; }
  }

  public class ProjectDomainNotificationMessage : NotificationMessage
  {
    public ProjectDomainNotificationMessage(ProjectDomainNotificationCode code, Guid projId, object data = null)
    {
      Code = code;
      ProjId = projId;
      Data = data;
    }
    public ProjectDomainNotificationCode Code { get; set; }
  }

  public class SheetNotificationMessage : NotificationMessage
  {
    public SheetNotificationMessage() { }
    public SheetNotificationMessage(DrawingNotificationCode code, Guid projId, object sheetSpec)
    {
      Code = code;
      ProjId = projId;
      SheetSpec = sheetSpec;
    }
    public DrawingNotificationCode Code { get; set; }
    public object SheetSpec { get; set; }
    public bool ReplacingDrawing { get; set; }
  }

  public class LibraryNotificationMessage : NotificationMessage
  {
    public LibraryNotificationMessage(LibraryNotificationCode code, object data)
    {
      Code = code;
      Data = data;
    }
    public LibraryNotificationCode Code { get; set; }
  }

  public class ApplicationNotificationMessage : NotificationMessage
  {
    public ApplicationNotificationMessage(ApplicationNotificationCode code, object data = null)
    {
      Code = code;
      Data = data;
    }
    public ApplicationNotificationCode Code { get; set; }
  }

  public class NotificationManagerNotificationMessage : NotificationMessage
  {
    public NotificationManagerNotificationMessage(NotificationManagerNotificationCode code, object data)
    {
      Code = code;
      Data = data;
    }
    public NotificationManagerNotificationCode Code { get; set; }
  }

  public class MeasurementNotificationMessage : NotificationMessage
  {
    public MeasurementNotificationMessage(Guid projId)
    {
      ProjId = projId;
    }
    public MeasurementNotificationCode Code { get; set; }
    public Guid MsrmntGID { get; set; }
  }

  public class HostAppNotificationMessage : NotificationMessage
  {
    public HostAppNotificationMessage(HostAppNotificationCode code, object sender)
    {
      Code = code;
      Data = sender;
    }
    public HostAppNotificationCode Code { get; set; }
  }

  // the payload of FocusNode/FocusMsrmnt messages
  public class pncFocusNodeInfo
  {
    public Guid FocusToNodeId { get; set; }
    public Guid WPId { get; set; }
    public object UndoInfo { get; set; }
  }

  public static class NotificationManager
  {
    public static bool NotificationManagerEnabled { get; set; } = true;
  }
}

namespace HostServices.Notifications
{
  public static class NotificationsManager
  {
    static readonly List<INotificationClient> s_Clients = new List<INotificationClient>();

    public static void AddNotificationClient(INotificationClient client)
    {
      if (s_Clients.Contains(client))
        return;
      s_Clients.Add(client);
      client.HandleNotification(new NotificationManagerNotificationMessage(NotificationManagerNotificationCode.SenderAdded, client));
    }

    public static void RemoveNotificationClient(INotificationClient client)
    {
      if (!s_Clients.Contains(client))
        return;
      client.HandleNotification(new NotificationManagerNotificationMessage(NotificationManagerNotificationCode.SenderRemoved, client));
      s_Clients.Remove(client);
    }

    internal static void RemoveAllNotificationClients()
    {
      s_Clients.Clear();
    }

    // hands the message to every client registered now (clients may come and go meanwhile); true when all of them return true;
    // force delivers it even while the manager is disabled
    public static bool SendNotification(INotificationMessage message, bool force = false)
    {
      if (!NotificationManager.NotificationManagerEnabled && !force)
        return true;
      bool ret = true;
      foreach (INotificationClient c in s_Clients.ToArray())
        if (s_Clients.Contains(c))
          ret &= c.HandleNotification(message);
      return ret;
    }

    // sends the message and returns what a client put in its RetData
    public static object GetData(INotificationMessage message)
    {
      SendNotification(message);
      return message.RetData;
    }
  }
}

namespace HostServices.AddIns { }
namespace HostServices.EventNotification { }
namespace HostServices.Events { }
namespace HostServices.ExceptionManagement { }
namespace HostServices.FileSystem { }
namespace HostServices.Forms { }
namespace HostServices.ProjectConnection { }
namespace HostServices.UndoServices { }
