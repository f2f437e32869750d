/*
 * Hosts ilUserControl instances as pages of a DevExpress tab control, keyed by a form id string.
 * Each page's Tag holds that id, and the hosted control's Tag is set to the same object.
 * FormIsOpen uses this to find a page by id, and FormInTabPage uses it to find the control on a
 * page. Controls are registered with the notifications manager when they are added, and on removal
 * they are unregistered and disposed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab;
using ILVSLib;

namespace ObroRel.XtraTab
{
    public class toXtraTab : DevExpress.XtraTab.XtraTabControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public toXtraTab()
        {
            InitializeComponent();
        }
        
        public ContainerControl FormInTabPage(XtraTabPage aTabPage)
        {
            if (aTabPage == null) return null;
            ContainerControl    vForm = null;
            for (int i = 0; i < aTabPage.Controls.Count; i++) {
                // Tag is an object, so == compares references. The match depends on AddUserControl
                // and ControlToTab giving the control the page's own Tag instance.
                if ((aTabPage.Controls[i] is ilUserControl) && (aTabPage.Controls[i].Tag == aTabPage.Tag)) {
                    vForm = (ContainerControl)aTabPage.Controls[i];
                    break;
                }
            }
            return vForm;
        }

        public XtraTabPage FormIsOpen(string aFormId)
        {
            XtraTabPage vTabPage = null;
            for(int i = 0; i < TabPages.Count; i++) {
                // Compares the string form of the Tag with the id, and the first matching page
                // wins.
                if((TabPages[i].Tag != null) && (TabPages[i].Tag.ToString() == aFormId))  {
                    vTabPage = TabPages[i];
                    break;
                }
            }
            return vTabPage;
        }

        public bool ShowPage(string FrmId)
        {
            XtraTabPage vTabPage = FormIsOpen(FrmId);
            if(vTabPage != null) {
                SelectedTabPage = vTabPage;
            }
            return (vTabPage != null);
        }

        public XtraTabPage AddUserControl(ilUserControl aUserCtrl, string aUsrCtrlId)
        {
            XtraTabPage vTabPage;

            string FormId = aUsrCtrlId;
            // An empty id falls back to the control's FrmCode.
            if((FormId == "") && (aUserCtrl != null)) FormId = aUserCtrl.FrmCode;

            // If a page is already open under this id, it is selected and returned instead of a
            // duplicate being added.
            if((vTabPage = FormIsOpen(FormId)) != null) {
                SelectedTabPage = vTabPage;
                return vTabPage;
            }

            bool OldEnabled = Enabled;
            try {
                // A disabled control is enabled for the add, and the finally block disables it
                // again even if adding throws.
                if(!OldEnabled) {
                    SelectedTabPage = null;
                    Enabled = true;
                }

                vTabPage = new XtraTabPage();
                int NumPages = TabPages.Count + 1;
                vTabPage.Tag = FormId;
                // With a null control the page keeps this placeholder text. For example, it reads
                // Temp3 when two pages already exist.
                vTabPage.Text = "Temp" + NumPages.ToString();
                vTabPage.BackColor = Color.Red;
                TabPages.Add(vTabPage);
                if(aUserCtrl != null) 
                {
                    try {
                        // The page stays hidden while the control is attached, and the finally
                        // block shows it again even on failure.
                        vTabPage.PageVisible = false;
                        aUserCtrl.Tag = FormId;
                        vTabPage.Controls.Add(aUserCtrl);
                        vTabPage.Text = aUserCtrl.Text;
                        aUserCtrl.Dock = DockStyle.Fill;
                        HostServices.Notifications.NotificationsManager.AddNotificationClient(aUserCtrl as HostServices.INotificationClient);
                    } finally {
                        vTabPage.PageVisible = true;
                    }
                }
                SelectedTabPage = vTabPage;
            } finally {
                if (!OldEnabled) Enabled = false;
            }
            return vTabPage;
        }

        public void ControlToTab(XtraTabPage tp, ilUserControl aUserCtrl)
        {
            // Repeats the attach steps of AddUserControl for an existing page, without the
            // duplicate check and without hiding the page.
            aUserCtrl.Tag = tp.Tag;
            tp.Controls.Add(aUserCtrl);
            tp.Text = aUserCtrl.Text;
            aUserCtrl.Dock = DockStyle.Fill;
            HostServices.Notifications.NotificationsManager.AddNotificationClient(aUserCtrl as HostServices.INotificationClient);
        }

        public void RemovePage(XtraTabPage aTabPage)
        {
            if(aTabPage != null) {
                // Only pages of this control are handled, and only when they host an
                // ilUserControl, because FormInTabPage returns nothing else. Other pages stay.
                if(aTabPage.TabControl == this) {
                    int SelectedTabPageIndex = this.SelectedTabPageIndex;
                    bool FormIsDerivedFromILUserControl = false;
                    ContainerControl aForm = FormInTabPage(aTabPage);
                    if(aForm != null) {
                        HostServices.Notifications.NotificationsManager.RemoveNotificationClient(aForm as HostServices.INotificationClient);
                        FormIsDerivedFromILUserControl = aForm is ilUserControl;
                    }
                    if(FormIsDerivedFromILUserControl)  {
                        // Removing the selected page moves the saved index back by one, for
                        // example from 2 to 1, so the page before it becomes selected.
                        if(aTabPage == SelectedTabPage) SelectedTabPageIndex--;
                        aTabPage.Controls.Remove(aForm);
                        aForm.Dispose();
                        TabPages.Remove(aTabPage);
                        this.SelectedTabPageIndex = SelectedTabPageIndex;
                    }
                }
            }
        }
        
        public void CloseForm(XtraTabPage aTabPage)
        {
            ContainerControl aForm = FormInTabPage(aTabPage);
            // Nothing is removed unless the page hosts a matching control.
            if(aForm != null) if(aForm != null) RemovePage(aTabPage);
        }
        
        public XtraTabPage GetPageByName(string name)
        {
            // Matches the page Name rather than the Tag id, and returns null when no page matches.
            for(int i = 0; i < TabPages.Count; i++) if(TabPages[i].Name == name) return TabPages[i];
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
