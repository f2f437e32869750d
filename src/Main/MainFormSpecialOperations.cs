/*
 * Connects the main window's lifecycle and its document tab container to one shared
 * MainFrmOperations instance. OnCreate sets the caption and icon, sends a create notification and
 * subscribes the form's Load, Activated, Deactivate, FormClosing and KeyDown handlers. The Load
 * handler then runs InitForm, which hooks the tab container events, before it initializes the
 * library and project and queues AfterLoad. Activation and tab handlers switch the selected page's
 * header font, and page changes and closes are refused while IsDrawing holds. Closing first asks
 * ClosingProjectForm and, only if that allows it, saves the layout and closes the project.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using HostServices;
using HostServices.Notifications;
using Licensing;
using ILVSLib;

namespace ObroRel.Main
{
    public class MainFrmSpecialOperations
    {
        /// <summary>
        /// Shared operations object through which the form and all project actions are reached, so
        /// it must be set before OnCreate runs.
        /// </summary>
        protected MainFrmOperations m_MainFrmOps;
        private IMainFrm m_MainFrm { get { return m_MainFrmOps.MainFrm; } }
        /// <summary>
        /// The as-cast gives null if the MainFrm implementation is not a Form, and OnCreate and
        /// every handler dereference this.
        /// </summary>
        private Form m_Form { get { return m_MainFrm as Form; } }
        /// <summary>
        /// Guards the Load handler so initialization runs once even if Load fires again.
        /// </summary>
        protected bool m_SkipLoad = false;

        public MainFrmSpecialOperations(MainFrmOperations mainFrmOps) { m_MainFrmOps = mainFrmOps; }

        public virtual void OnCreate()
        {
            m_MainFrm.SetFormCaption(m_MainFrmOps.PrepareFormCaption(""));
            m_MainFrm.SetFormIcon(m_MainFrmOps.SetBackgroundAndIcon(m_MainFrm.PictureEdit, m_Form.Icon));
            NotificationsManager.SendNotification(new HostAppNotificationMessage(HostAppNotificationCode.MainFrmCreate, this));
            m_Form.Activated += new System.EventHandler(ExnMainFrm_Activated);
            m_Form.Deactivate += new System.EventHandler(ExnMainFrm_Deactivate);
            m_Form.FormClosing += new FormClosingEventHandler(ExnMainFrm_FormClosing);
            m_Form.Load += new System.EventHandler(ExnMainFrm_Load);
            m_Form.KeyDown += new KeyEventHandler(ExnMainFrm_KeyDown);
        }

        private void ExnMainFrm_Load(object sender, System.EventArgs e)
        {
            if (m_SkipLoad) return;
            m_SkipLoad = true;
            InitForm();
            exnExtensions.ClearDBXRefs("");
            m_MainFrm.DocsContainer.ShowTabHeader = DefaultBoolean.True;
            m_MainFrm.SetFormPicture(ilLIB.AppFlags.IsStandAlone);
            m_MainFrmOps.InitLibrary();
            m_MainFrmOps.InitProject();
            // BeginInvoke posts AfterLoad to the message queue, so it runs only after this Load
            // handler has returned.
            m_Form.BeginInvoke(new MethodInvoker(m_MainFrmOps.AfterLoad));
        }

        protected virtual void SetupForm()
        {
            // Maximizes if the saved layout cannot be restored or did not come from the registry;
            // when RestoreControlLayout returns false the second check is skipped.
            if (!ilLIB.RestoreControlLayout(m_Form, "Extraxion") || !m_MainFrm.LayoutRestoredFromRegistry)
                m_Form.WindowState = FormWindowState.Maximized;
        }

        protected virtual void InitForm()
        {
            SetupForm();
            m_MainFrm.PrepareControls(m_MainFrm.BarManager, null, ViewMode.RsrcMainFrmName,
                                                                  ViewMode.ViewModeId == ViewModeEnum.Ribbon);
            m_MainFrm.DocsContainer.SelectedPageChanged += new TabPageChangedEventHandler(xtDrawings_SelectedPageChanged);
            m_MainFrm.DocsContainer.SelectedPageChanging += new TabPageChangingEventHandler(xtProject_SelectedPageChanging);
            m_MainFrm.DocsContainer.CloseButtonClick += new System.EventHandler(xtDrawings_CloseButtonClick);
            m_MainFrm.DocsContainer.Enter += new System.EventHandler(xtDrawings_Enter);
            m_MainFrm.DocsContainer.Leave += new System.EventHandler(XtDrawings_Leave);
            m_MainFrm.DocsContainer.Visible = true;
        }

        private void ExnMainFrm_Activated(object sender, System.EventArgs e)
        {
            // Bolds the header only when the focused control is the current document.
            if (m_Form.ActiveControl == m_MainFrm.CurDocCtrl)
                m_MainFrmOps.SetPageHeaderFont(m_MainFrm.DocsContainer.SelectedTabPage, true);
        }

        private void ExnMainFrm_Deactivate(object sender, System.EventArgs e)
        {
            m_MainFrmOps.SetPageHeaderFont(m_MainFrm.DocsContainer.SelectedTabPage, false);
        }


        private void ExnMainFrm_KeyDown(object sender, KeyEventArgs e)
        {
            // The key counts as handled only when a current document exists and its DoDocEvent
            // returns true; otherwise default processing continues.
            e.Handled = m_MainFrm.CurDocCtrl != null && m_MainFrm.CurDocCtrl.DoDocEvent(e);
        }

        private void ExnMainFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled when ClosingProjectForm(false) returns false, and cleanup with
            // layout saving runs only when closing proceeds.
            e.Cancel = !m_MainFrmOps.ClosingProjectForm(false);
            if (!e.Cancel) CloseExnMainFrm(true);
        }

        protected virtual void CloseExnMainFrm(bool saveLayout)
        {
            if (saveLayout) ilLIB.SaveControlLayout(m_Form, "Extraxion", null);
            m_MainFrmOps.CloseProject();
            // Clears the global main form reference only when it still points to this form,
            // leaving any other registered form in place.
            if (ilLIB.MainForm == m_Form) ilLIB.MainForm = null;
        }

        private void xtDrawings_Enter(object sender, System.EventArgs e)
        {
            m_MainFrmOps.SetPageHeaderFont(m_MainFrm.DocsContainer.SelectedTabPage, true);
        }

        private void XtDrawings_Leave(object sender, System.EventArgs e)
        {
            m_MainFrmOps.SetPageHeaderFont(m_MainFrm.DocsContainer.SelectedTabPage, false);
        }

        private void xtProject_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
        {
            // A running drawing command blocks tab switches, with a resource message shown to the
            // user.
            if (m_MainFrmOps.IsDrawing)
            {
                ilLIB.MsgBoxRsrc("NoPageChangeDuringCommandExecution", false);
                e.Cancel = true;
            }
        }

        private void xtDrawings_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Without a project nothing happens, not even the header font switch.
            if (m_MainFrmOps.Proj == null) return;
            if (e.PrevPage != null) m_MainFrmOps.SetPageHeaderFont(e.PrevPage, false);
            // The new page's header is bolded only if the current document control is the active
            // control.
            if (e.Page != null) m_MainFrmOps.SetPageHeaderFont(e.Page, ilLIB.IsActiveControl(m_MainFrm.CurDocCtrl, m_Form));
            Notify.SetButtons(m_MainFrmOps.Proj.ProjGID);
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.ActiveViewChanged, m_MainFrmOps.Proj.ProjGID, null));
        }

        private void xtDrawings_CloseButtonClick(object sender, System.EventArgs e)
        {
            if (m_MainFrmOps.IsDrawing)
            {
                ilLIB.MsgBoxRsrc("TerminateCommandBeforeClosingDrawing", false);
                return;
            }
            ClosePageButtonEventArgs closePageButtonEventArgs = e as ClosePageButtonEventArgs;
            m_MainFrmOps.ClosePage(closePageButtonEventArgs.Page as XtraTabPage);
        }

        public virtual void ExitApp()
        {
            // A false result from OnProjectClosing aborts the exit entirely.
            if (!m_MainFrmOps.OnProjectClosing()) return;
            if (ilLIB.AppFlags.IsStandAlone) Application.Exit();
            // Hosted use with the WPs feature licensed and enabled ends by setting DialogResult to
            // OK instead of exiting the application.
            if (!ilLIB.AppFlags.IsStandAlone && LicenseController.FeatureSupported(LicenseController.WPs) && ilLIB.AppFlags.EnableWPs)
                m_Form.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Empty virtual hooks that derived classes can override.
        /// </summary>
        public virtual void OnClientDocked(string message)
        {
        }

        public virtual void HostFrmSizeChanged(string message)
        {
        }
    }
}
