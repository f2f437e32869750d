/*
 * Bootstraps and tears down the application's global service object, and stores figure-to-figure
 * links inside drawing documents. Initialize replaces any existing exnServices instance, registers
 * it as the global object of both libraries, starts host services for one datastore spec, and
 * starts a UI timer that sends heartbeats or watches a license lock file. GetService maps a host
 * group and type name from a ';'-separated spec to a concrete Service class. DocRelationships
 * keeps per-figure relation lists serialized in a document or block XProp, and uses them to move a
 * dependent text to a polyline segment midpoint or delete it with its partner. Generated resource,
 * settings and panel-flag helpers follow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;

using ILVSLib;
using ILVSLib.Datastores;
using ILStandardLIB;
using HostServices;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;

using ObroRel.UpdateDB;
using Licensing;
using Licensing.RentLicensing;
using ObroRel.Utilities.FigureRelations;
using Guid = System.Guid;

namespace ObroRel.Utilities
{
  /// <summary>
  /// Process-wide application object: Initialize creates one instance, stores it in CommonInfo and
  /// registers it with both libraries, so one live instance at a time is what the static members
  /// assume.
  /// </summary>
  public class exnServices : IHostServices, ILVSLib.IApplicationGlobalObject, ILStandardLIB.IApplicationGlobalObjectMin
  {
    /// <summary>
    /// Static, so the closing state outlives Terminate and Initialize; this class only ever sets it
    /// to true, in UserIsAlive.
    /// </summary>
    static bool isClosing = false;
    /// <summary>
    /// Initial value only; UserIsAlive sets it when the closing state begins, and the two-minute
    /// grace before exit is measured from it.
    /// </summary>
    static DateTime AppCloseStart = new DateTime(1900, 1, 1);
    /// <summary>
    /// Null when nothing has been initialized or when CommonInfo holds an object of another type.
    /// </summary>
    public static exnServices ExnAppServices
    {
      get
      {
        return CommonInfo.exnServices as exnServices; 
      }
    }

    /// <summary>
    /// Returns an empty string on success and the exception message on failure, so callers can test
    /// the result instead of catching; the message box is shown only when showMessage is true.
    /// </summary>
    public static string Initialize(DatastoreSpec dsSpec, bool showMessage = true)
    {
      try
      {
        // Tears down any previous instance first, passing false so that re-initializing keeps the
        // server license lock file in place.
        Terminate(false);

        CommonInfo.exnServices = new exnServices();
        // The same spec serves the project, library and application-management roles.
        ExnAppServices.StartUp(new ExnDataStores { Proj = dsSpec, Lib = dsSpec, AppMngmnt = dsSpec });
      }
      catch (Exception e)
      {
        if (showMessage)
          DevExpress.XtraEditors.XtraMessageBox.Show(e.Message);
        return e.Message;
      }
      return string.Empty;
    }

    /// <summary>
    /// Does nothing unless an instance is initialized; otherwise it writes a license log entry for
    /// two specific application names, shuts the instance down, clears the global reference and, by
    /// default, removes the server license lock file.
    /// </summary>
    public static void Terminate(bool unLockLicense = true)
    {
      if (CommonInfo.exnServicesInitialized)
      {
        if (ilStandardLIB.ApplicationName == "ampSAExtraxion" || ilStandardLIB.ApplicationName == "ampSASSExtraxion")
          Licensing.ampLicensing.StoreLog("O", Licensing.LicenseController.LicenseProductInfo.SerialNumber, true);
        ExnAppServices.ShutDown();
        CommonInfo.exnServices = null;

        if (unLockLicense && LicenseController.LicenseProductInfo != null && LicenseController.LicenseProductInfo.ServerMachineLicensing != null)
          LicenseController.LicenseProductInfo.ServerMachineLicensing.RemoveLockFile();
      }
    }

    /// <summary>
    /// Safe entry point for activity pings: it forwards to the instance only while one is
    /// initialized.
    /// </summary>
    public static void UserIsActive()
    {
      if (CommonInfo.exnServicesInitialized)
        ExnAppServices.UserIsAlive();
    }
    /// <summary>
    /// Created lazily by InstanceServices from ExnDataStores and dropped by ShutDown.
    /// </summary>
    Services m_InstanceServices = null;
    /// <summary>
    /// Created by InitTimer only when heartbeats are enabled or a rent license exists; stays null
    /// otherwise.
    /// </summary>
    System.Windows.Forms.Timer m_UserIsAliveTimer = null;

    /// <summary>
    /// Set in StartUp; a null value makes ShutDown skip license release and heartbeats skip the
    /// rent ping.
    /// </summary>
    RentStandalone m_RentStandalone = null;
    public ExnDataStores ExnDataStores { get; set; }
    /// <summary>
    /// Builds Services on first use from the current ExnDataStores, so ExnDataStores must be set
    /// before the first read; later changes to ExnDataStores do not rebuild it.
    /// </summary>
    public Services InstanceServices
    {
      get
      {
        if (m_InstanceServices == null)
          m_InstanceServices = new Services(ExnDataStores);
        return m_InstanceServices;
      }
    }

    /// <summary>
    /// Looked up through LibData on every read from the library datastore spec.
    /// </summary>
    public LibData Lib
    {
      get
      {
        return LibData.GetLib(ExnDataStores.Lib);
      }
    }
    /// <summary>
    /// Order matters: datastores first, because InstanceServices is built from them; global objects
    /// next, so application-management initialization and the extension call see this instance; the
    /// timer last, because InitTimer reads m_RentStandalone.
    /// </summary>
    public void StartUp(ExnDataStores dsSpecs)
    {
      if (dsSpecs == null)
        ilLIB.ThrowExceptionSNH("dsSpecs is null");

      ExnDataStores = dsSpecs;

      ilLIB.ApplicationGlobalObject = this;
      ilStandardLIB.ApplicationGlobalObject = this;
      InstanceServices.AppMngmntHostServices.Initialize();

      ilLIB.ExtensionServicesCall(extCall.initializeApp);

      m_RentStandalone = RentStandalone.GetRentStandalone();
      InitTimer();
    }
    /// <summary>
    /// Logs the user out, releases any rent license, then clears the host services and the cached
    /// library so a later StartUp builds fresh ones.
    /// </summary>
    public void ShutDown()
    {
      InstanceServices.AppMngmntHostServices.UserLogout();
      if (m_RentStandalone != null)
        m_RentStandalone.ReleaseLicense();
      // The field is non-null here because the InstanceServices read above creates it when
      // missing.
      m_InstanceServices.ClearHostServices();
      m_InstanceServices = null;
      LibData.ClearLib();
    }

    /// <summary>
    /// Runs on each timer tick in one of two modes: with server-machine licensing it watches the
    /// lock file and closes the app, otherwise it sends a heartbeat to application management and,
    /// if present, the rent license.
    /// </summary>
    private void UserIsAlive()
    {
      if (LicenseController.LicenseProductInfo != null && LicenseController.LicenseProductInfo.ServerMachineLicensing != null)
      {
        if (isClosing)
        {
          // Example: if the warning was shown at 10:00, a tick at 10:01 does nothing and the first
          // tick at 10:02 or later exits the application.
          if ((DateTime.Now - AppCloseStart).TotalMinutes >= 2)
            Application.Exit();
        }
        else if (!LicenseController.LicenseProductInfo.ServerMachineLicensing.IsLockFileActive())
        {
          isClosing = true;
          ilLIB.MsgBoxRsrc("AppWillClose", false);
          AppCloseStart = System.DateTime.Now;
        }
      }
      else
      {
        InstanceServices.AppMngmntHostServices.UserIsAlive();
        m_RentStandalone?.AppIsAlive();
      }
    }

    /// <summary>
    /// The timer is created when heartbeats are not disabled, or when a rent license needs them
    /// anyway.
    /// </summary>
    private void InitTimer()
    {
      if (!ilLIB.AppFlags.DisableUserIsAlive || m_RentStandalone != null)
      {
        m_UserIsAliveTimer = new System.Windows.Forms.Timer();
        m_UserIsAliveTimer.Tick += new System.EventHandler(m_Timer_Tick);
        // The setting is in minutes; for example a value of 5 gives 5 * 60 * 1000 = 300000 ms
        // between ticks.
        m_UserIsAliveTimer.Interval = CommonInfo.userIsActiveLogInterval * 60 * 1000; // in miliseconds
        m_UserIsAliveTimer.Enabled = true;
      }
    }

    private void m_Timer_Tick(object sender, System.EventArgs e)
    {
      UserIsAlive();
    }

    /// <summary>
    /// Reads the value stored under typeName in the ';'-separated servicesSpec, splits off the part
    /// before the first '.' as the host group and matches the rest, ignoring case, against the type
    /// names of that group; an unknown group or type gives null.
    /// </summary>
    public Service GetService(string servicesSpec, string typeName, DatastoreSpec dsSpec)
    {
      Service retInstance = null;
      string typeNameSpec = ilLIB.ReadToken(typeName, servicesSpec, ";");
      // The ref call leaves typeNameSpec holding the text after the group, which is why the
      // branches below compare it with the bare class names.
      string secondLevelType = ilStandardLIB.StrUpToToken(ref typeNameSpec, ".");

      if (secondLevelType.Equals("exnServerHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("exnServerProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnServerHost.exnServerProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("exnServerLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnServerHost.exnServerLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("exnServerApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnServerHost.exnServerApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("exnHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("exnProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnHost.exnProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("exnLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnHost.exnLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("exnApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnHost.exnApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("cxnHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("cxnProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new cxnHost.cxnProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("cxnLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new cxnHost.cxnLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("cxnApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new cxnHost.cxnApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("nmtxHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("nmtxProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new nmtxHost.nmtxProjectsHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("nmtxPluginHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("nmtxPluginProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new nmtxPluginHost.nmtxPluginProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("nmtxPluginLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new nmtxPlgInHost.nmtxPluginLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("nmtxPluginApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new nmtxPluginHost.nmtxPluginApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("exnMdbHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("exnMdbProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnMdbHost.exnMdbProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("exnMdbLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new exnMdbHost.exnMdbLibHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("ampHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("ampProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampHost.ampProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampHost.ampLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampHost.ampApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("aceHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("aceProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new aceHost.aceProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("aceLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new aceHost.aceLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("aceApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new aceHost.aceApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("ampSSHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("ampSSProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSSHost.ampSSProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampSSLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSSHost.ampSSLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampSSApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSSHost.ampSSApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("ampSASSHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("ampSASSProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSASSHost.ampSASSProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampSASSLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSASSHost.ampSASSLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("ampSASSApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new ampSASSHost.ampSASSApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("bzprcHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("bzprcProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new bzprcHost.bzprcProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("bzprcLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new bzprcHost.bzprcLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("bzprcApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new bzprcHost.bzprcApplicationManagementHostServices(dsSpec);
      }
      else if (secondLevelType.Equals("prjvHost", StringComparison.InvariantCultureIgnoreCase))
      {
        if (typeNameSpec.Equals("prjvProjectsHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new prjvHost.prjvProjectsHostServices(dsSpec);
        else if (typeNameSpec.Equals("prjvLibHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new prjvHost.prjvLibHostServices(dsSpec);
        else if (typeNameSpec.Equals("prjvApplicationManagementHostServices", StringComparison.InvariantCultureIgnoreCase))
          retInstance = new prjvHost.prjvApplicationManagementHostServices(dsSpec);
      }
      // Null when no branch matched; callers must handle that.
      return retInstance;
    }
    public DataTable UnitAliases()
    {
      return Lib.UnitAliases;
    }

    /// <summary>
    /// Always throws, so any call to it ends the current operation with this message.
    /// </summary>
    public void DisableSplitDrawings()
    {
      ilLIB.ThrowException("You should translate your projects using ExtrAXION version 3 before moving to version 3.5");
    }
    /// <summary>
    /// Replaces ExnDataStores with the argument before running, so the instance keeps using these
    /// datastores afterwards; a non-ExnDataStores argument leaves it null.
    /// </summary>
    public void PassDataFromLayerToMeasurement(object dsSpec)
    {
      ExnDataStores = dsSpec as ExnDataStores;
      try
      {
        // Notifications are switched off while bulk changes run and set back to true in finally,
        // even when the operation throws.
        HostServices.NotificationManager.NotificationManagerEnabled = false;
        new PassDataFromLayerToMeasurement().Execute(ExnDataStores);
      }
      finally
      {
        HostServices.NotificationManager.NotificationManagerEnabled = true;
      }
    }
    /// <summary>
    /// Same notification bracketing as PassDataFromLayerToMeasurement, but on a single datastore
    /// and without touching ExnDataStores.
    /// </summary>
    public void AdjustSheetFigures_AceERP(Datastore datastore)
    {
      try
      {
        HostServices.NotificationManager.NotificationManagerEnabled = false;
        new AdjustSheetFigures_AceERP().Execute(datastore);
      }
      finally
      {
        HostServices.NotificationManager.NotificationManagerEnabled = true;
      }
    }
    /// <summary>
    /// Development mode accepts every language; otherwise an unknown language is rejected, index 0
    /// is allowed only for products that are not AMP products, and any other index follows the
    /// LanguagesActive flag.
    /// </summary>
    public bool LanguageIsValid(string lang)
    {
      if (ilLIB.DevMode)
        return true;
      int idx = ilStandardLIB.LangIndex(lang, lang);
      if (idx < 0)
        return false;
      if (idx == 0)
        return !Licensing.LicenseController.IsAMPProduct;
      return ilStandardLIB.LanguagesActive[idx];
    }

    /// <summary>
    /// Only the code "RefreshLocked", compared ignoring case, sends a notification; any other code
    /// is ignored.
    /// </summary>
    public void SendNotification(string code)
    {
      if (string.Compare(code, "RefreshLocked", true) == 0)
      {
        HostServices.Notifications.NotificationsManager.SendNotification(new HostServices.ProjectViewNotificationMessage(ProjectViewNotificationCode.dlRefreshLock, Guid.Empty, null));
      }
    }

    /// <summary>
    /// Loads the measurement as a Msrmnt2d, records the whole dictionary as WPsToAdd, adds each
    /// work package whose GUID is not yet in TblMeasurementWPs, and saves without recalculating
    /// measurement values.
    /// </summary>
    public void UpdateMeasurementWPs(Guid operationId, object projdomainObject, Guid msrmntId, Dictionary<Guid, string> boqItems)
    {
      var pd = projdomainObject as ProjectDomain;
      var m = ObroRel.MsrmntBase.LoadMeasurement(operationId, pd, msrmntId, MsrmntClassType.mctMeasurement) as ObroRel.Msrmnt2d;

      m.WPsToAdd = boqItems;
      foreach (var kv in boqItems)
      {
        // Filtering by WPGID keeps a second call with the same dictionary from adding duplicate
        // rows.
        var rows = m.TblMeasurementWPs.Select($"WPGID = '{kv.Key}'");
        if (rows.Length == 0)
          m.AddWP(kv.Key.ToString(), true, false, "");
      }
      m.Save(new ObroRel.Msrmnts2d.Common.MsrmntSaveParams { SkipMeasurementValuesCalculation = true } );
    }

    /// <summary>
    /// Each settings call builds a new Services on the current ExnDataStores rather than using the
    /// cached one; with no datastores the call does nothing.
    /// </summary>
    public void SaveSetting(string settingCode, object value)
    {
      if (ExnDataStores == null)
        return;

      var hs = new Services(ExnDataStores);
      hs.AppMngmntHostServices.SaveSetting(settingCode, value);
    }

    /// <summary>
    /// Returns null both when no datastores are set and when application management returns null.
    /// </summary>
    public object ReadSetting(string settingCode)
    {
      if (ExnDataStores == null)
        return null;

      var hs = new Services(ExnDataStores);
      var ret = hs.AppMngmntHostServices.ReadSetting(settingCode);

      return ret;
    }

    /// <summary>
    /// Delegates to DeleteSetting with the subkey; does nothing when no datastores are set.
    /// </summary>
    public void DeleteKeyTree(string subkey)
    {
      if (ExnDataStores == null)
        return;

      var hs = new Services(ExnDataStores);
      hs.AppMngmntHostServices.DeleteSetting(subkey);
    }
    /// <summary>
    /// Classifies every drawing of the project datastore: a drawing whose active layout holds
    /// exactly one entity, a vdImage, becomes an image, and all others, including rows with no
    /// document, become vector.
    /// </summary>
    public void SetDrawingsTypes(DatastoreSpec dsSpec)
    {
      var hs = new Services(new ExnDataStores { Proj = dsSpec });
      var datastore = hs.ProjectsHostServices.Datastore;
      // Resets the column for every row before the loop; this runs outside the try, so the wait
      // cursor is not yet shown.
      datastore.ExecScript("Update alcPMDrawings Set DRNGType = 0");
      try
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        var drngs = hs.ProjectsHostServices.LoadAllDrawings();
        foreach (DataRow rw in drngs.Rows)
        {
          if (rw["DRNGDoc"] != DBNull.Value)
          {
            var d = new Drawings(datastore, new Guid(rw["DRNGProjGID"].ToString()));
            var doc = d.DocFromDataRow(rw);
            rw["DrngType"] = (doc.ActiveLayOut.Entities.Count == 1 && doc.ActiveLayOut.Entities[0] is vdImage) ? DrawingType.dtImage : DrawingType.dtVector;
          }
          else
            rw["DrngType"] = DrawingType.dtVector;
        }
        // Writes back only the DrngType column, with rows matched on project GID and drawing GID.
        datastore.UpdateDB(drngs, "alcPMDrawings", datastore.GetCommands(drngs, "alcPMDrawings", "DRNGProjGID,DRNGGID", "IncludeFields=DrngType"));
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }
    /// <summary>
    /// When garbage collection is disabled here, the plugin's callback runs instead, if one is set;
    /// otherwise a full collection runs and waits for finalizers, then restores the cursor that was
    /// current before.
    /// </summary>
    public void ClearMem()
    {
      if (!ilLIB.EnableGarbageCollection)
      {
        if (InterfacesToApps.nmtxPluginInterface.nmtxPluginInterface.CollectGarbage != null)
          InterfacesToApps.nmtxPluginInterface.nmtxPluginInterface.CollectGarbage();
      }
      else
      {
        var oldCursor = System.Windows.Forms.Cursor.Current;
        try
        {
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
        finally
        {
          System.Windows.Forms.Cursor.Current = oldCursor;
        }
      }
    }
  } // class exnServices
} // namespace ObroRel.Utilities

namespace ObroRel.Utilities.FigureRelations
{
  /// <summary>
  /// Holds, per figure handle, the list of relations to other figures, and is persisted as a
  /// serialized string in the DocRelationships XProp of a vdDocument or vdBlock.
  /// </summary>
  [XmlRoot("DocRelationships")]
  public class DocRelationships
  {
    public static string XpropDocRelationships = "DocRelationships";
    public static string XpropDocFigId = "FigId";

    /// <summary>
    /// Any other object type, a missing XProp or a string that fails to deserialize yields an empty
    /// instance, so callers always get a usable object; the exception text is shown only in
    /// development mode.
    /// </summary>
    public static DocRelationships Load(object obj)
    {
      DocRelationships relation = null;
      string figsRelations = (obj is vdDocument) ? (obj as vdDocument).GetXPropStr(XpropDocRelationships)
        : ((obj is vdBlock) ? (obj as vdBlock).GetXPropStr(XpropDocRelationships) : "");
      if (figsRelations != "")
      {
        try
        {
          // The extra types are passed so the nested relation lists can be deserialized.
          relation = figsRelations.StrToStream().MscDeSerializeObject<DocRelationships>(typeof(FigRelationships), typeof(FigRelationship)) as DocRelationships;
        }
        catch (Exception ex)
        {
          if (ilLIB.DevMode)
            MessageBox.Show(ex.Message);
          relation = null;
        }
      }
      if (relation == null)
        relation = new DocRelationships();
      return relation;
    }
    public DocRelationships()
    {
      FigsRels = new List<FigRelationships>();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlArrayItem(typeof(FigRelationships))]
    public List<FigRelationships> FigsRels { get; set; }

    /// <summary>
    /// An empty list deletes the XProp instead of storing an empty string; any object that is not a
    /// vdDocument is treated as a vdPrimary.
    /// </summary>
    public void Store(object obj)
    {
      if (this.FigsRels.Count == 0)
      {
        if (obj is vdDocument)
          (obj as vdDocument).DeleteXProp(XpropDocRelationships);
        else
          (obj as vdPrimary).DeleteXProp(XpropDocRelationships);
      }
      else
      {
        var strm = this.MscSerializeObject(typeof(FigRelationships), typeof(FigRelationship));
        string strRels = strm.StreamToStr();
        if (obj is vdDocument)
          (obj as vdDocument).SetXProp(XpropDocRelationships, strRels);
        else
          (obj as vdPrimary).SetXProp(XpropDocRelationships, strRels);
      }
    }

    /// <summary>
    /// Appends the relation to every entry whose handle equals masterHandleId, or creates one entry
    /// when none exists.
    /// </summary>
    public void AddRelationship(Guid masterHandleId, Guid dependantHandleId, RelationshipType relType, int polylineVertexNo = -1)
    {
      FigRelationship frel = new FigRelationship();
      frel.FigHandleId = dependantHandleId;
      frel.RelType = (int)relType;
      frel.PolylineVertexNo = polylineVertexNo;
      bool contained = false;
      foreach (FigRelationships fr in FigsRels)
      {
        if (fr.FigHandleId == masterHandleId)
        {
          fr.FigRels.Add(frel);
          contained = true;
        }
      }
      if (!contained)
      {
        FigRelationships fr = new FigRelationships();
        fr.FigHandleId = masterHandleId;
        fr.FigRels.Add(frel);
        FigsRels.Add(fr);
      }
      // A master relation also stores the reverse dependant relation; the recursion stops because
      // that call uses rtDependantFig. Example: AddRelationship(A, B, rtMasterFig) leaves A with
      // {B, rtMasterFig} and B with {A, rtDependantFig}.
      if (relType == RelationshipType.rtMasterFig)
        this.AddRelationship(dependantHandleId, masterHandleId, RelationshipType.rtDependantFig, -1);
    }

    /// <summary>
    /// "VertexList" moves related figures and "Deleted" clears relations, both compared ignoring
    /// case; other values do nothing.
    /// </summary>
    public void UpdateRelated(vdFigure fig, string doWhat)
    {
      if (fig == null || fig == null)
        return;
      if (string.Compare(doWhat, "VertexList", true) == 0
        )
      {
        MoveDependants(fig);
      }
      else if (string.Compare(doWhat, "Deleted", true) == 0)
      {
        this.ClearRelatedFigures(fig);
      }
    }

    /// <summary>
    /// Linear search; returns the first entry for the handle or null.
    /// </summary>
    public FigRelationships FigRelationships(Guid figHandleId)
    {
      foreach(FigRelationships r in FigsRels)
      {
        if (r.FigHandleId == figHandleId)
          return r;
      }
      return null;
    }

    void MoveDependants(vdFigure fig)
    {
      var frs = this.FigRelationships(fig.alcId());
      if (frs != null)
        frs.MoveDependants(fig.Document, fig);
    }

    /// <summary>
    /// Removes the figure's relations one by one, or with a vertex number only those with that
    /// vertex, and deletes each back-reference to the figure. Example: with A {B, rtMasterFig} and
    /// B {A, rtDependantFig}, clearing B removes A's back-reference and, as it is rtMasterFig,
    /// marks figure A deleted.
    /// </summary>
    public void ClearRelatedFigures(vdFigure fig, int polylineVertexNo = -1)
    {
      var frs = this.FigRelationships(fig.alcId());
      if (frs == null)
        return;
      while (true)
      {
        if (frs.FigRels.Count == 0)
          break;

        FigRelationship rel = null;
        // With a vertex number the loop ends as soon as no relation with that vertex remains,
        // leaving the others in place.
        if (polylineVertexNo >= 0)
        {
          foreach (FigRelationship r in frs.FigRels)
            if (r.PolylineVertexNo == polylineVertexNo)
            {
              rel = r;
              break;
            }
        }
        else
          rel = frs.FigRels[0]; 
        if (rel == null)
          break;

        frs.FigRels.Remove(rel);
        // remove reference
        var dependant = this.FigRelationships(rel.FigHandleId);
        if (dependant != null)
        {
          // Breaking right after Remove is required, because changing the list invalidates this
          // enumerator.
          foreach (FigRelationship r in dependant.FigRels)
            if (r.FigHandleId == fig.alcId())
            {
              dependant.FigRels.Remove(r);
              if (r.RelType == (int)RelationshipType.rtMasterFig)
              {
                var frDep = fig.Document.GetFigureByAlcId(rel.FigHandleId);
                if (frDep != null)
                {
                  frDep.Invalidate();
                  frDep.Deleted = true;
                  frDep.UpdateEx();
                }
              }
              break;
            }
        }
      }

      // The figure's own entry is dropped only when it has no relations left.
      if (frs.FigRels.Count == 0)
        FigsRels.Remove(frs);

      fig.Document.ClearEraseItems();
    }
  }

  /// <summary>
  /// One figure handle with its list of relations; the list is created empty so adding never meets
  /// null.
  /// </summary>
  [Serializable]
  public class FigRelationships
  {
    public Guid FigHandleId { get; set; }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlArrayItem(typeof(FigRelationship))]
    public List<FigRelationship> FigRels { get; set; }

    public FigRelationships()
    {
      FigRels = new List<FigRelationship>();
    }

    /// <summary>
    /// Repositions every figure related to fig with rtDependantFig, between Invalidate and Update
    /// of fig.
    /// </summary>
    public void MoveDependants(object obj, vdFigure fig)
    {
      if (fig == null)
        return;
      fig.Invalidate();
      foreach (FigRelationship fr in this.FigRels)
        if( fr.RelType == (int)RelationshipType.rtDependantFig)
          MoveFig(obj, fig, fr);
      fig.Update();
    }

    /// <summary>
    /// Only a polyline can carry related figures, and only vdText targets are moved.
    /// </summary>
    void MoveFig(object obj, vdFigure mfig, FigRelationship df)
    {
      var pol = mfig as vdPolyline;
      if (pol == null)
        return;
      var dfig = obj.GetFigureByAlcId(df.FigHandleId);
      // The vertex and the next one must exist; with 4 vertices, vertex 2 uses the segment 2 to 3,
      // while vertex 3 is skipped.
      if (dfig is vdText && df.PolylineVertexNo >= 0 && df.PolylineVertexNo + 1 < pol.VertexList.Count)
      {
        dfig.Invalidate();
        var ecsMat = pol.ECSMatrix.GetInvertion();
        gPoint pt;
        // The midpoint is computed with the inverse of the polyline's ECS matrix and becomes the
        // text's insertion point.
        double midAngle = pol.VertexList[df.PolylineVertexNo].GetMidPosition(pol.VertexList[df.PolylineVertexNo + 1], out pt, true, pol.IsClockwise(), ecsMat);
        (dfig as vdText).InsertionPoint = new gPoint(pt);

        dfig.UpdateEx();
      }
    }
  }

  /// <summary>
  /// A relation to one figure: its handle, its type as an int, and extra values kept in RelData.
  /// </summary>
  [Serializable]
  public class FigRelationship
  {
    public FigRelationship()
    {
      FigHandleId = Guid.Empty;
      RelType = 0;
      RelData = "";
    }
    public Guid FigHandleId { get; set; }
    public int RelType { get; set; }
    /// <summary>
    /// A ';'-separated token string; each value is stored under "rdc" plus the numeric code, so a
    /// code with value 1 would use the key rdc1.
    /// </summary>
    public string RelData { get; set; }

    /// <summary>
    /// Reads -1 when no vertex is stored, which MoveFig and ClearRelatedFigures treat as no vertex.
    /// </summary>
    public int PolylineVertexNo
    {
      get { return GetRelDataInt(RelationshipDataCode.rdcPolylineVertexNo, -1); }
      set { SetRelData(RelationshipDataCode.rdcPolylineVertexNo, value.ToString()); }
    }

    /// <summary>
    /// Visible unless the stored value is something other than 1; a missing value reads as visible.
    /// </summary>
    public bool IsVisible
    {
      get { return GetRelDataInt(RelationshipDataCode.rdcVisible, 1) == 1; }
      set { SetRelData(RelationshipDataCode.rdcVisible, value ? "1" : "0");}
    }

    public int Rotation
    {
      get { return GetRelDataInt(RelationshipDataCode.rdcRotation, -1); }
      set { SetRelData(RelationshipDataCode.rdcRotation, value.ToString()); }
    }
 
    private string RdcCode(RelationshipDataCode rdc)
    {
      return "rdc" + ((int)rdc).ToString();
    }
    private void SetRelData(RelationshipDataCode rdc, string val)
    {
      this.RelData = ilLIB.WriteToken(RdcCode(rdc), RelData, val, ";");
    }

    /// <summary>
    /// A missing token yields defaultVal through s2i.
    /// </summary>
    private int GetRelDataInt(RelationshipDataCode rdc, int defaultVal = 0)
    {
      return ilLIB.s2i(ilLIB.ReadToken(RdcCode(rdc), RelData, ";"), defaultVal);
    }
  }
}

namespace ObroRel.Properties
{
  using System;

  /// <summary>
  /// Strongly typed access to the embedded resources; each bitmap is read through a lazily created
  /// ResourceManager.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Resources
  {

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources()
    {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        // Created on first read only.
        if ((resourceMan == null))
        {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObroRel.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    /// <summary>
    /// Null, the initial value, makes lookups use the current UI culture.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }
    
    internal static System.Drawing.Bitmap about_KM
    {
      get
      {
        object obj = ResourceManager.GetObject("about_KM", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    internal static System.Drawing.Bitmap dummy
    {
      get
      {
        object obj = ResourceManager.GetObject("dummy", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    internal static System.Drawing.Bitmap Extraxion_MainForm
    {
      get
      {
        object obj = ResourceManager.GetObject("Extraxion_MainForm", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
  }
}

namespace ObroRel.Properties
{
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.3.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    /// <summary>
    /// The shared instance is wrapped by ApplicationSettingsBase.Synchronized so it can be used
    /// from several threads.
    /// </summary>
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

    public static Settings Default
    {
      get
      {
        return defaultInstance;
      }
    }
  }
}

namespace ObroRel.Project
{
  public static class ProjectPanelsLib
  {
    /// <summary>
    /// True when every flag in pnl is set: with A|B set, B gives true and A|C gives false; a zero
    /// pnl always gives true.
    /// </summary>
    public static bool PanelExists(this ProjectPanel projectPanels, ProjectPanel pnl)
    {
      return (projectPanels & pnl) == pnl;
    }
  }
}
