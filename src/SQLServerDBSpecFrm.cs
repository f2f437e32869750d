/*
 * Lets the user pick or create a SQL Server projects database and stores the chosen connection in
 * the application settings. GetDBSpec first tries the saved connection without showing anything,
 * through GetSQLServerDB. The dialog opens only when that database is missing or was built for
 * another application mode; when localIfNotFound is set it is never shown and a single-user spec
 * is returned instead. Inside the dialog, SelectedDbConStr builds a connection string from the
 * controls and pushes it into the shared, lazily created ProjectsDatastore before each server
 * call. OK either creates and initializes a new database or checks that an existing one is there,
 * then saves the connection string. GetDatastoreSpec finally turns the datastore's connection
 * string into a DatastoreSpec.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;
using static ILVSLib.ilAppSettings;
using ILVSLib.Datastores;
using ILStandardLIB;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using HostServices;
using Licensing;
using nmtxHost;
using exnServerHost;

#endregion

namespace ObroRel
    {
    public class SQLServerDBSpecFrm : ILVSLib.ilForm
        {
        #region VDRAWControls

        private DevExpress.XtraEditors.LabelControl lblDBName;
        private DevExpress.XtraEditors.LabelControl lblUser;
        private DevExpress.XtraEditors.LabelControl lblPassword;
        private DevExpress.XtraEditors.TextEdit teDBName;
        private DevExpress.XtraEditors.TextEdit teDBUser;
        private DevExpress.XtraEditors.TextEdit teDBUserPassword;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOK;
        /// <summary>
        /// Holds the databases found on the server; LoadDatabases fills it, and its text becomes
        /// dbName when rgSelectDBMode is on its second item.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cbDatabases;
        /// <summary>
        /// Index 0 means create a new database named in teDBName; index 1 means use an existing one
        /// from cbDatabases.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup rgSelectDBMode;
        private DevExpress.XtraEditors.SimpleButton sbGetDBs;
        private DevExpress.XtraEditors.TextEdit teServerName;
        private DevExpress.XtraEditors.LabelControl lblServername;
        private DevExpress.XtraEditors.GroupControl gcSelectDB;
        private DevExpress.XtraEditors.SimpleButton sbToSingleUser;
        /// <summary>
        /// Index 0 is Windows (trusted) authentication and index 1 is SQL Server login;
        /// TrustedConnection and SetControls depend on this order.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup rgAuthentication;

        #endregion

        /// <summary>
        /// System.Windows.Forms interface for establishing the database connection in SqlServer servers.
        /// An attempt is made to connect to the localhost and load the current database if found - if hidden
        /// and no connection is established, prompt the user to enter the connection parameters
        /// </summary>
        /// <param name="localIfNotFound"></param>
        /// <returns></returns>
        public static DatastoreSpec GetDBSpec(bool localIfNotFound)
            {
            // Passing true allows the switch-to-local button. The spec is read inside the using
            // block because GetDatastoreSpec needs the form's ProjectsDatastore before the form is
            // disposed.
            using (SQLServerDBSpecFrm frmDBSP = new SQLServerDBSpecFrm(true))
                {
                frmDBSP.ShowInTaskbar = true;
                // True means the saved connection was valid or the user confirmed the dialog with
                // OK. An empty argument makes GetDatastoreSpec read the datastore's current
                // connection string.
                if (frmDBSP.GetSQLServerDB(localIfNotFound))
                    return frmDBSP.GetDatastoreSpec("");
                else if (localIfNotFound)   // we are here if the does not exist and we can create it
                    {
                    // Reached only when the saved connection failed and localIfNotFound is set, so
                    // no dialog was shown. Only AppMode is filled, and Datastore is set to 2, the
                    // same value the switch-to-local button writes.
                    DatastoreSpec myDBS = new DatastoreSpec();
                    myDBS.AppMode = ApplicationMode.exnSingleUser;
                    AppSettings.Datastore = 2;
                    AppSettings.Save();
                    return myDBS;
                    }
                }

            // Null results when localIfNotFound is false and the dialog was closed without OK.
            return null;
            }

        //creates an instance for the class for creating projects database and tables on SQLServer
        private Datastore m_ProjectsDatastore = null;

        /// Data access layer private members

        #region DataObjects


        private System.ComponentModel.IContainer components = null;


        #endregion

        public SQLServerDBSpecFrm(bool enableSwitchToSingleUser)
            {
            InitializeComponent();
            PrepareControls(null, null, null, false);

            //enable switching to local usage if the liecense is single user
            sbToSingleUser.Visible = enableSwitchToSingleUser && LicenseController.LicenseProductInfo.GetDBServerName() == "" && !LicenseController.IsCxnProduct;
            // Stays false unless sbToSingleUser is clicked, so GetDatastoreSpec normally reads the
            // connection string.
            SwitchToSingleUserMode = false;
            }


        /// <summary>
        /// Accessor for the instance of the datastore class for creating projects database and tables on SQLServer
        /// </summary>
        private Datastore ProjectsDatastore
            {
            get
                {
                // Created once with only the server part. Every later use first calls
                // SetConnectionString, so the server name read here does not stay fixed.
                if (m_ProjectsDatastore == null)
                    m_ProjectsDatastore = Datastores.CreateDatastore("Data Source=" + serverName + ";", ConnectionType.SqlServer);
                return m_ProjectsDatastore;
                }
            }

        /// <summary>
        /// Gets the SQLServer server name - loaded from license takes precedence over user entered
        /// </summary>
        /// <returns></returns>
        private String serverName
            {
            get
                {

                // The server comes first from the license, then from the text box, then from the
                // saved Data Source. For example, with no license server and " SRV1 " typed in the
                // box, the result is "SRV1".
                if (LicenseController.LicenseProductInfo.GetDBServerName() != "")
                    return LicenseController.LicenseProductInfo.GetDBServerName();
                else if (teServerName.Text.Trim() != "")
                    return teServerName.Text.Trim();
                else
                    return ilLIB.ReadToken("Data Source", AppSettings.ConnectionString, ";");
                }
            }

        /// <summary>
        /// Gets the dbName of the selected database either directly from the user, or from the combo box
        /// </summary>
        /// <returns></returns>
        private String dbName
            {
            get
                {
                // Follows rgSelectDBMode: the free text box for a new database, the combo for an
                // existing one.
                if (rgSelectDBMode.SelectedIndex == 0)
                    return teDBName.Text.Trim();
                else
                    return cbDatabases.Text.Trim();
                }
            }

        /// <summary>
        /// Returns the UserId user entered
        /// </summary>
        /// <returns></returns>
        private String UserId
            {
            get
                { return teDBUser.Text.Trim(); }
            }

        /// <summary>
        /// Returns the Password as user entered
        /// </summary>
        /// <returns></returns>
        private String Password
            {
            get
                { return teDBUserPassword.Text.Trim(); }
            }

        /// <summary>
        /// The first radio item is Windows authentication, so no user or password is needed.
        /// </summary>
        private bool TrustedConnection
            {
            get
                { return this.rgAuthentication.SelectedIndex == 0; }
            }

        /// <summary>
        /// Create a connection string for a BuildProjectStructure new database, existing database or server databases. 
        /// </summary>
        /// <returns></returns>
        private String SelectedDbConStr
            {
            get
                {
                string retval;

                // For example, server SRV1 and database Proj give "Data Source=SRV1;Initial
                // Catalog=Proj;Trusted_Connection=True".
                if (this.TrustedConnection)
                    {
                    retval = String.Format("Data Source={0};Initial Catalog={1};Trusted_Connection=True",
                        serverName, dbName);
                    }
                else
                    {
                    StringBuilder conStr = new StringBuilder(String.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2}",
                        serverName, dbName, UserId));
                    // AppendKeyValuePair quotes the value when needed, so a password containing
                    // ';' or '=' cannot split the connection string.
                    DbConnectionStringBuilder.AppendKeyValuePair(conStr, "Password", Password);
                    retval = conStr.ToString();
                    }

                return retval;
                }
            }

        private ApplicationMode GetApplicationMode()
            {
            ApplicationMode retval = LicenseController.GetAppModeOnLicense();
            // A license that maps to no known mode is treated as client mode, both for
            // initializing tables and for filtering the database list.
            if (retval == ApplicationMode.NotRecognized)
                retval = ApplicationMode.exnClient;
            return retval;
            }
        /// <summary>
        /// Create a projects database using the selected connection - according to license 
        /// (single user, server client, server) use XXXProjectsHostServices class to create the tables
        /// </summary>
        /// <param name="dstr"></param>
        /// <returns></returns>
        private bool InitializeProjectsDatabase(Datastore dstr)

            {
            ProjectsService ps = null;
            ApplicationMode appMod = GetApplicationMode();
            // Only the bulk-print mode uses the nmtx services; every other mode uses the exn
            // server services. Both receive a spec built from the datastore's own connection
            // string.
            if (appMod == ApplicationMode.nmtxBulkPrint)
                ps = new nmtxProjectsHostServices(GetDatastoreSpec(dstr.conString));
            else
                ps = new exnServerProjectsHostServices(GetDatastoreSpec(dstr.conString));
            

            ps.InitializeProjectsDatabase(dstr);

            // Returns true whenever InitializeProjectsDatabase returns; any failure comes from
            // that call rather than from a false result.
            return true;
            }

        /// <summary>
        /// Create a brand new database
        /// </summary>
        /// <returns></returns>
        private bool NewDatabase()
            {
            //validate the name of the database
            if (this.dbName == "")
                ilLIB.MessageException("Empty db name");
            // Only ASCII letters, digits, '-' and '_' pass. For example, "Proj_1" passes, while
            // "Proj 1" is reported at the space.
            for (int i = 0; i < dbName.Length; i++)
                {
                if (!ilLIB.IsASCIILetter(dbName[i]) && !Char.IsDigit(dbName[i]) && dbName[i] != '-' && dbName[i] != '_')
                    ilLIB.MessageException("Wrong name");
                }
            // The datastore must point at the server with the new catalog name before DBExists can
            // check for a duplicate.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);

            if (ProjectsDatastore.DBExists(this.dbName))
                ilLIB.MessageException("db exists");

            return this.InitializeProjectsDatabase(ProjectsDatastore);
            }

        /// <summary>
        /// Set when the user chose to switch to the local database
        /// </summary>
        private bool SwitchToSingleUserMode
            {
            get;
            set;
            }

        private void ok_Click(object sender, System.EventArgs e)
            {
            // SQL login needs both a user and a password; Windows authentication needs neither.
            if ((UserId == "" || Password == "") && !TrustedConnection)
                ilLIB.MessageExceptionRsrc("WrongUserData");

            bool isDbOk = false;

            // create a new db with info from the form
            if (rgSelectDBMode.SelectedIndex == 0)
                isDbOk = NewDatabase();

            // else (when user choose the existing option) is assumed that user chosed from the combo projectDbConStr what he wanted
            // if errors later the old connectionString is used
            else
                isDbOk = ProjectsDatastore.DBExists(this.dbName);

            // Returning without setting DialogResult keeps the modal dialog open so the user can
            // correct the input.
            if (!isDbOk) return;

            // if everything is OK

            // set connection string by the form
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);

            // update settings, save the setting and set DialogResult to OK
            GetAppMode();

            // The datastore keeps the plain password, but the settings get it encrypted.
            // GetPassword decrypts it on the next run unless the string carries KeepPassword=1.
            if (this.TrustedConnection)
                {
                AppSettings.ConnectionString = String.Format("Data Source={0};Initial catalog={1};Trusted_Connection=True",
                serverName, dbName);
                }
            else
                {
                AppSettings.ConnectionString = String.Format("Data Source={0};Initial catalog={1};User Id={2};Password={3}",
                serverName, dbName, UserId, ILStandardLIB.ilStandardLIB.Encrypt(Password, ilLIB.pswrdEncryptionKey));
                }

            AppSettings.Datastore = 1;
            AppSettings.Save();
            // Setting DialogResult closes the modal dialog, and ShowDialog in GetSQLServerDB then
            // returns OK.
            this.DialogResult = DialogResult.OK;
            }

        /// <summary>
        /// Identify the type of the database - find which type of the database that is.
        /// Normaly should be the same as the application application
        /// </summary>
        /// <returns></returns>
        private ApplicationMode GetAppMode()
            {
            // here we are sure that the projectDbConStr is OK - an exception
            // will be thrown if not e.g. in tableexists and dbexists functions
            //Declare and return default.

            ApplicationMode retval = ApplicationMode.exnClient;
            // The catalog name comes from the datastore's current connection string, so
            // SetConnectionString must already have been called.
            if (ProjectsDatastore.DBExists(ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";")))
                {
                DataTable dt = null;
                // SQL Query here and Identify DBApp flag value
                try
                    {
                    // If alcDBStatus cannot be read, for example because the table is missing, the
                    // default client mode is returned instead of an error.
                    dt = ProjectsDatastore.CreateAndLoadDatatable("temp", "Select DBApp From alcDBStatus");
                    }
                catch
                    {
                    return retval;
                    }
                // alcDBStatus must hold exactly one row; zero or several rows are treated as
                // corrupt.
                if (dt.Rows.Count != 1)
                    ilLIB.ThrowExceptionSNH("DBApp record not found");
                int i = Convert.ToInt32(dt.Rows[0]["DBApp"].ToString());
                // The stored number must be a defined ApplicationMode member before it is cast.
                if (!Enum.IsDefined(typeof(ApplicationMode), i))
                    ilLIB.ThrowExceptionSNH("DBApp wrong"); ;
                retval = (ApplicationMode)i;
                }
            return retval;
            }

        /// <summary>
        /// Loads the databases of the server into the combo box
        /// </summary>
        /// <returns>false when no credentials are given or, without a message, the server could not be accessed</returns>
        private bool LoadDatabases(bool showMessage)
            {
            cbDatabases.Properties.Items.Clear();
            // Credentials come from the datastore's connection string, not from the controls, so
            // callers set it first. Without a user and password, and without
            // Trusted_Connection=True, the server is not contacted.
            if ((ilLIB.ReadToken("User Id", ProjectsDatastore.conString, ";") == "" || ilLIB.ReadToken("Password", ProjectsDatastore.conString, ";") == "")
                && String.Compare(ilLIB.ReadToken("Trusted_Connection", ProjectsDatastore.conString, ";"), "True", true) != 0)
                return false;

            try
                {
                Cursor.Current = Cursors.WaitCursor;

                // Only databases whose alcDBStatus row has DBApp equal to the current license mode
                // are listed.
                List<string> dBs = ProjectsDatastore.GetDatabases(String.Format("Select * From alcDBStatus Where DBApp = {0}", (int)GetApplicationMode()));

                foreach (string s in dBs)
                    {
                    cbDatabases.Properties.Items.Add(s);
                    }

                // An empty list switches to new-database mode; otherwise the first database found
                // is preselected in existing mode. Changing the radio index also triggers
                // SetControls through its event.
                if (cbDatabases.Properties.Items.Count == 0)
                    this.rgSelectDBMode.SelectedIndex = 0;
                else
                    {
                    this.rgSelectDBMode.SelectedIndex = 1;
                    cbDatabases.SelectedIndex = 0;
                    }
                }
            catch (Exception e)
                {
                // With showMessage the error is displayed and the method still returns true;
                // without it, the method returns false so the caller can reset the fields.
                if (showMessage)
                    ilLIB.MsgBox(String.Format("Problem accessing the server ({0}) \n\r{1}", ilLIB.ReadToken("Data Source", ProjectsDatastore.conString, ";"), e.Message));
                else
                    return false;
                }
            finally
                {
                // Runs on every exit path, including the early return in the catch block, so the
                // wait cursor is always restored.
                Cursor.Current = Cursors.Default;
                }
            return true;
            }

        /// <summary>
        /// Receives the database connection string and initializes the form
        /// </summary>
        private void SQLServerDBSpecFrm_Load(object sender, System.EventArgs e)
            {
            ////  Load last projectDbConStr
            string DbConStr = AppSettings.ConnectionString;

            // Server name
            this.teServerName.Text = serverName;
            // A server fixed by the license is shown read-only; otherwise the box shows the saved
            // Data Source.
            if (serverName != "" && String.Compare(serverName, LicenseController.LicenseProductInfo.GetDBServerName(), System.StringComparison.OrdinalIgnoreCase) == 0)
                this.teServerName.Enabled = false;
            else
                this.teServerName.Text = ilLIB.ReadToken("Data Source", DbConStr, ";");

            // UserId
            this.teDBUser.Text = ilLIB.ReadToken("User ID", DbConStr, ";");

            // Password
            this.teDBUserPassword.Text = GetPassword();

            // Cobox List Location
            this.teDBName.Location = new System.Drawing.Point(this.cbDatabases.Location.X, this.cbDatabases.Location.Y);

            //rbAuthentication
            rgAuthentication.SelectedIndex = String.Compare(ilLIB.ReadToken("Trusted_Connection", DbConStr, ";"), "True", true) == 0 ? 0 : 1;

            // validations and call it to init the form
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);

            // If the saved values cannot reach the server quietly, they are cleared so the user
            // starts from empty fields.
            if (!LoadDatabases(false))
                {
                teServerName.Text = String.Empty;
                teDBUser.Text = String.Empty;
                teDBUserPassword.Text = String.Empty;
                }

            // Runs last, because enabling depends on the credentials, authentication and mode that
            // were just loaded.
            SetControls();
            }

        /// <summary>
        /// Set the controls - according to the choice of the user
        /// </summary>
        private void SetControls()
            {
            rgSelectDBMode.Enabled = true;
            // Counts as usable only when both fields are non-empty after trimming.
            bool SQLAuthOK = Password != "" && UserId != "";
            bool TrustedAuthOK = TrustedConnection;

            teDBUser.Enabled = rgAuthentication.SelectedIndex == 1;
            teDBUserPassword.Enabled = rgAuthentication.SelectedIndex == 1;

            // Without usable credentials the database choice is locked, since no server query
            // could succeed.
            if (!(SQLAuthOK || TrustedAuthOK))
                {
                rgSelectDBMode.Enabled = false;
                teDBName.Enabled = false;
                cbDatabases.Enabled = false;
                sbGetDBs.Enabled = false;
                }
            // For this product type the mode is forced to existing database, so a new database
            // cannot be created here.
            if (LicenseController.IsCxnProduct)
                {
                rgSelectDBMode.Enabled = false;
                rgSelectDBMode.SelectedIndex = 1;
                }
            // For example, index 0 with Windows authentication shows the name box and hides the
            // combo and refresh button; index 1 does the reverse.
            bool isNew = rgSelectDBMode.SelectedIndex == 0 && (SQLAuthOK || TrustedAuthOK);

            teDBName.Visible = isNew;
            teDBName.Enabled = isNew;

            cbDatabases.Enabled = !isNew && (SQLAuthOK || TrustedAuthOK);
            cbDatabases.Visible = !isNew;

            sbGetDBs.Enabled = !isNew && (SQLAuthOK || TrustedAuthOK);
            sbGetDBs.Visible = !isNew;
            }

        private void rgSelectDBMode_SelectedIndexChanged(object sender, System.EventArgs e)
            {
            SetControls();
            }



        /// <summary>
        /// Gets the password from the connection string and encryption key
        /// </summary>
        /// <returns></returns>
        private String GetPassword()
            {
            // The saved password is returned as stored when KeepPassword is "1"; otherwise it is
            // decrypted with the application key.
            String password = ilLIB.ReadToken("Password", AppSettings.ConnectionString, ";");

            if (ilLIB.ReadToken("KeepPassword", AppSettings.ConnectionString, ";") != "1")
                //  decrypt the password stored in the application settings with the key
                password = ILStandardLIB.ilStandardLIB.Decrypt(password, ilLIB.pswrdEncryptionKey);

            return password;
            }

        /// <summary>
        /// Gets the SQL Server Database connection string from the application settings,
        /// If the database exists and matches the application mode it is used
        /// If localifNotFound is set, false is returned when it is not found, else
        /// the SQLServerDBSpecFrm form is shown
        /// </summary>
        private bool GetSQLServerDB(bool localIfNotFound)
            {
            String DbConStr = AppSettings.ConnectionString;

            // The silent attempt runs only when a connection string was saved and the saved
            // Datastore setting equals the SQL Server value.
            if (DbConStr != "" && AppSettings.Datastore == (int)Db.SQLDbServer)
                {
                // The saved server is overwritten by serverName, so a server set in the license
                // wins over the saved one.
                DbConStr = ilLIB.WriteToken("Data Source", DbConStr, this.serverName, ";");
                // The stored password is removed and appended again in decrypted form before
                // connecting.
                StringBuilder conStr = new StringBuilder(ilStandardLIB.RemoveToken("Password", DbConStr, ";"));
                DbConnectionStringBuilder.AppendKeyValuePair(conStr, "Password", GetPassword());
                ProjectsDatastore.SetConnectionString(conStr.ToString());
                if (ProjectsDatastore.DBExists(ilLIB.ReadToken("Initial catalog", ProjectsDatastore.conString, ";")))
                    {
                    // The database must exist and its DBApp must match the license mode; otherwise
                    // control falls through to the local return or the dialog.
                    if (GetAppMode() == GetApplicationMode())
                        return true;
                    }
                }
            //Connect to local SQLServer
            if (localIfNotFound)
                return false;
            //Else - show connection dialog

            if (this.ShowDialog() != DialogResult.OK)
                return false;
            return true;
            }



        /// <summary>
        /// The settings are taken from conStr, or from the datastore's string when conStr is empty.
        /// AppMode is always queried through ProjectsDatastore. After the switch-to-local button,
        /// only AppMode is set.
        /// </summary>
        public DatastoreSpec GetDatastoreSpec(string conStr)
            {
            DatastoreSpec myDBS = new DatastoreSpec();
            if (SwitchToSingleUserMode)
                {
                myDBS.AppMode = ApplicationMode.exnSingleUser;
                }
            else
                {
                String myDb = conStr == "" ? ProjectsDatastore.conString : conStr;
                myDBS.AppMode = GetAppMode();
                myDBS.ServerName = ilLIB.ReadToken("Data Source", myDb, ";");
                myDBS.DBName = ilLIB.ReadToken("Initial catalog", myDb, ";");
                myDBS.ServerUserId = ilLIB.ReadToken("User Id", myDb, ";");
                // The builder parses the string, so a quoted password written by
                // AppendKeyValuePair comes back unquoted.
                new DbConnectionStringBuilder { ConnectionString = myDb }.TryGetValue("Password", out object password);
                myDBS.ServerPassword = ilLIB.o2s(password);
                myDBS.SQLServerAuthentication =
                    String.Compare(ilLIB.ReadToken("Trusted_Connection", myDb, ";"), "True", true) == 0 ?
                    SQLServerAuthenticationMode.Windows : SQLServerAuthenticationMode.SqlServer;
                }
            return myDBS;
            }


        private void sbGetDBs_Click(object sender, System.EventArgs e)
            {
            if ((UserId == "" || Password == "") && !TrustedConnection)
                ilLIB.MessageExceptionRsrc("WrongUserData");

            // Refresh uses the values currently in the controls rather than the saved settings.
            ProjectsDatastore.SetConnectionString(SelectedDbConStr);

            // showMessage is true so that server errors are shown to the user instead of being
            // reported by the return value.
            LoadDatabases(true);
            }

        /// <summary>
        /// Enabling depends on both credential fields, so each edit re-evaluates the controls.
        /// </summary>
        private void teDBUser_EditValueChanged(object sender, EventArgs e)
            {
            SetControls();
            }

        private void teDBUserPassword_EditValueChanged(object sender, EventArgs e)
            {
            SetControls();
            }

        /// <summary>
        /// Marks single-user mode so GetDatastoreSpec returns only AppMode. It stores Datastore 2
        /// and closes the dialog with OK, which skips the database checks.
        /// </summary>
        private void sbToSingleUser_Click(object sender, EventArgs e)
            {
            SwitchToSingleUserMode = true;
            AppSettings.Datastore = 2;
            AppSettings.Save();
            this.DialogResult = DialogResult.OK;
            }

        /// <summary>
        /// Switching authentication turns the user and password boxes on or off and recomputes
        /// whether a database can be chosen.
        /// </summary>
        private void rgAuthentication_SelectedIndexChanged(object sender, EventArgs e)
            {
            SetControls();
            }

        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerDBSpecFrm));
            this.lblDBName = new DevExpress.XtraEditors.LabelControl();
            this.lblUser = new DevExpress.XtraEditors.LabelControl();
            this.lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.teDBName = new DevExpress.XtraEditors.TextEdit();
            this.teDBUser = new DevExpress.XtraEditors.TextEdit();
            this.teDBUserPassword = new DevExpress.XtraEditors.TextEdit();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOK = new DevExpress.XtraEditors.SimpleButton();
            this.cbDatabases = new DevExpress.XtraEditors.ComboBoxEdit();
            this.rgSelectDBMode = new DevExpress.XtraEditors.RadioGroup();
            this.sbGetDBs = new DevExpress.XtraEditors.SimpleButton();
            this.teServerName = new DevExpress.XtraEditors.TextEdit();
            this.lblServername = new DevExpress.XtraEditors.LabelControl();
            this.gcSelectDB = new DevExpress.XtraEditors.GroupControl();
            this.sbToSingleUser = new DevExpress.XtraEditors.SimpleButton();
            this.rgAuthentication = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.teDBName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUserPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgSelectDBMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teServerName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSelectDB)).BeginInit();
            this.gcSelectDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgAuthentication.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // lblDBName
            // 
            this.lblDBName.Location = new System.Drawing.Point(5, 56);
            this.lblDBName.Name = "lblDBName";
            this.lblDBName.Size = new System.Drawing.Size(48, 13);
            this.lblDBName.TabIndex = 0;
            this.lblDBName.Text = "Ονομα ΒΔ";
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(14, 85);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(40, 13);
            this.lblUser.TabIndex = 1;
            this.lblUser.Text = "Χρήστης";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(14, 108);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(77, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Κωδικός χρήστη";
            // 
            // teDBName
            // 
            this.teDBName.Location = new System.Drawing.Point(92, 53);
            this.teDBName.Name = "teDBName";
            this.teDBName.Size = new System.Drawing.Size(181, 20);
            this.teDBName.TabIndex = 3;
            // 
            // teDBUser
            // 
            this.teDBUser.Location = new System.Drawing.Point(106, 82);
            this.teDBUser.Name = "teDBUser";
            this.teDBUser.Size = new System.Drawing.Size(139, 20);
            this.teDBUser.TabIndex = 2;
            this.teDBUser.EditValueChanged += new System.EventHandler(this.teDBUser_EditValueChanged);
            // 
            // teDBUserPassword
            // 
            this.teDBUserPassword.Location = new System.Drawing.Point(106, 108);
            this.teDBUserPassword.Name = "teDBUserPassword";
            this.teDBUserPassword.Size = new System.Drawing.Size(139, 20);
            this.teDBUserPassword.TabIndex = 3;
            this.teDBUserPassword.EditValueChanged += new System.EventHandler(this.teDBUserPassword_EditValueChanged);
            // 
            // sbCancel
            // 
            this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(320, 260);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(75, 23);
            this.sbCancel.TabIndex = 9;
            this.sbCancel.Text = "Άκυρο";
            // 
            // sbOK
            // 
            this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbOK.Location = new System.Drawing.Point(239, 260);
            this.sbOK.Name = "sbOK";
            this.sbOK.Size = new System.Drawing.Size(75, 23);
            this.sbOK.TabIndex = 8;
            this.sbOK.Text = "OK";
            this.sbOK.Click += new System.EventHandler(this.ok_Click);
            // 
            // cbDatabases
            // 
            this.cbDatabases.Location = new System.Drawing.Point(5, 75);
            this.cbDatabases.Name = "cbDatabases";
            this.cbDatabases.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDatabases.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDatabases.Size = new System.Drawing.Size(181, 20);
            this.cbDatabases.TabIndex = 2;
            // 
            // rgSelectDBMode
            // 
            this.rgSelectDBMode.Location = new System.Drawing.Point(5, 24);
            this.rgSelectDBMode.Name = "rgSelectDBMode";
            this.rgSelectDBMode.Properties.Columns = 2;
            this.rgSelectDBMode.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((short)(1)), "Νέα"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((short)(2)), "Υπάρχουσα")});
            this.rgSelectDBMode.Size = new System.Drawing.Size(233, 26);
            this.rgSelectDBMode.TabIndex = 1;
            this.rgSelectDBMode.SelectedIndexChanged += new System.EventHandler(this.rgSelectDBMode_SelectedIndexChanged);
            // 
            // sbGetDBs
            // 
            this.sbGetDBs.Image = ((System.Drawing.Image)(resources.GetObject("sbGetDBs.Image")));
            this.sbGetDBs.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.sbGetDBs.Location = new System.Drawing.Point(192, 73);
            this.sbGetDBs.Name = "sbGetDBs";
            this.sbGetDBs.Size = new System.Drawing.Size(25, 25);
            this.sbGetDBs.TabIndex = 10;
            this.sbGetDBs.Text = "Refresh databases";
            this.sbGetDBs.Click += new System.EventHandler(this.sbGetDBs_Click);
            // 
            // teServerName
            // 
            this.teServerName.Location = new System.Drawing.Point(106, 12);
            this.teServerName.Name = "teServerName";
            this.teServerName.Size = new System.Drawing.Size(233, 20);
            this.teServerName.TabIndex = 1;
            // 
            // lblServername
            // 
            this.lblServername.Location = new System.Drawing.Point(14, 15);
            this.lblServername.Name = "lblServername";
            this.lblServername.Size = new System.Drawing.Size(32, 13);
            this.lblServername.TabIndex = 11;
            this.lblServername.Text = "Server";
            // 
            // gcSelectDB
            // 
            this.gcSelectDB.Controls.Add(this.rgSelectDBMode);
            this.gcSelectDB.Controls.Add(this.teDBName);
            this.gcSelectDB.Controls.Add(this.lblDBName);
            this.gcSelectDB.Controls.Add(this.sbGetDBs);
            this.gcSelectDB.Controls.Add(this.cbDatabases);
            this.gcSelectDB.Location = new System.Drawing.Point(14, 134);
            this.gcSelectDB.Name = "gcSelectDB";
            this.gcSelectDB.Size = new System.Drawing.Size(381, 108);
            this.gcSelectDB.TabIndex = 4;
            this.gcSelectDB.Text = "Select database";
            // 
            // sbToSingleUser
            // 
            this.sbToSingleUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbToSingleUser.Location = new System.Drawing.Point(12, 260);
            this.sbToSingleUser.Name = "sbToSingleUser";
            this.sbToSingleUser.Size = new System.Drawing.Size(219, 23);
            this.sbToSingleUser.TabIndex = 7;
            this.sbToSingleUser.Text = "Switch to local database";
            this.sbToSingleUser.Click += new System.EventHandler(this.sbToSingleUser_Click);
            // 
            // rgAuthentication
            // 
            this.rgAuthentication.Location = new System.Drawing.Point(14, 44);
            this.rgAuthentication.Name = "rgAuthentication";
            this.rgAuthentication.Properties.Columns = 2;
            this.rgAuthentication.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "Windows authentication"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "SQL Server authentication")});
            this.rgAuthentication.Size = new System.Drawing.Size(324, 26);
            this.rgAuthentication.TabIndex = 13;
            this.rgAuthentication.SelectedIndexChanged += new System.EventHandler(this.rgAuthentication_SelectedIndexChanged);
            // 
            // SQLServerDBSpecFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(406, 295);
            this.Controls.Add(this.rgAuthentication);
            this.Controls.Add(this.sbToSingleUser);
            this.Controls.Add(this.gcSelectDB);
            this.Controls.Add(this.teServerName);
            this.Controls.Add(this.lblServername);
            this.Controls.Add(this.sbCancel);
            this.Controls.Add(this.sbOK);
            this.Controls.Add(this.teDBUserPassword);
            this.Controls.Add(this.teDBUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SQLServerDBSpecFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Βάση δεδομένων έργων";
            this.Load += new System.EventHandler(this.SQLServerDBSpecFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.teDBName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDBUserPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabases.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgSelectDBMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teServerName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSelectDB)).EndInit();
            this.gcSelectDB.ResumeLayout(false);
            this.gcSelectDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgAuthentication.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

            }
        #endregion
        }
    }
