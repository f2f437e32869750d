/*
 * Hosts the main window and hands its designer-built parts (the drawings tab control, the bar
 * manager and the splash picture) to callers through IMainFrm. Project state is not stored here;
 * it is read through the shared MainFrmOperations.MainFrmOps instance on each access. BarItems
 * takes a one-time snapshot of the bar manager's items. The NMTX members are virtual hooks with
 * fixed defaults for derived forms, and GetOpenSheetsNmtx builds a list of the sheets open in
 * document tabs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using ILVSLib;
using ILStandardLIB;

using ObroRel.Project;
using ObroRel.XtraTab;

namespace ObroRel.Main
{
    // Concrete ExtrAXION main form
    public partial class ExnMainFrm : ILVSLib.ilForm, IMainFrm
    {
        #region ADMINISTRATION

        // Fields
        private List<BarItem> m_BarItems;

        // Properties
        public DocCtrl CurDocCtrl
        {
            get
            {
                object f = DocsContainer.FormInTabPage(DocsContainer.SelectedTabPage);

                // Returns null when the selected tab does not host a DocCtrl, so callers must
                // check before use.
                return f != null && f is DocCtrl ? f as DocCtrl : null;
            }
        }

        protected IMainFrmOperations m_MainFrmOps
        {
            get
            {
                return MainFrmOperations.MainFrmOps;
            }
        }

        protected ProjectDomain Proj
        {
            get
            {
                // Calls into the shared operations object on every read, so the value follows
                // whatever project is currently open there.
                return m_MainFrmOps.Proj;
            }
        }

        public ObroRel.XtraTab.toXtraTab DocsContainer
        {
            get
            {
                return xtDrawings;
            }
        }

        public PictureEdit PictureEdit
        {
            get
            {
                return peBackgroundImage;
            }
        }

        public List<BarItem> BarItems
        {
            get
            {
                // The list is built on the first read and then cached, so items added to the
                // manager later are not included; while BarManager is null nothing is cached and
                // the next read tries again.
                if (BarManager != null && m_BarItems == null)
                {
                    m_BarItems = new List<BarItem>();

                    foreach (BarItem barItem in BarManager.Items)
                        m_BarItems.Add(barItem);
                }

                return m_BarItems;
            }
        }

        public BarManager BarManager
        {
            get
            {
                return bmProject;
            }
        }

        // Ctors
        public ExnMainFrm()
        {
            InitializeComponent();
        }

        public ExnMainFrm(Guid operationId, ProjectUISpec uiSpec)
            : base(operationId)
        {
            InitializeComponent();

            // The form gets a taskbar button only when the library flag reports a stand-alone run.
            ShowInTaskbar = ilLIB.AppFlags.IsStandAlone;
        }

        // Methods
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();

            // Assigned after the base call, so this fixed identifier is the value left in place.
            FrmLayoutVersion = "9CDBD265-6CBE-4A71-BD70-65C32C09E7AB";
        }

        public virtual void SetFormCaption(string caption)
        {
            Text = caption;
        }

        public virtual void SetFormIcon(Icon icon)
        {
            Icon = icon;
        }

        public void SetFormPicture(bool isVisible)
        {
            // Shows or hides the splash page, which the designer selects at start-up.
            xtpSplash.PageVisible = isVisible;
        }

        void IMainFrm.PrepareControls(BarManager bm, ResourceManager RsrcManager, string rsrcAuxContainers, bool loadLargeImages)
        {
            // Explicit interface member: it can only be reached through an IMainFrm reference and
            // forwards its arguments unchanged to the base form.
            base.PrepareControls(bm, RsrcManager, rsrcAuxContainers, loadLargeImages);
        }

        #endregion ADMINISTRATION
       
        #region Methods (NMTX)

        // Properties (NMTX)
        public bool IsDrawingNmtx
        {
            get
            {
                return false;
            }
        }

        public string GetOpenSheetsNmtx
        {
            get
            {
                string openSheets = "";

                // Only tabs hosting a DocCtrl count, and the separator goes before every entry
                // after the first. For example, two such tabs with sheet ids A and B give "A;B",
                // and with none the result is "".
                for (int i = 0; i < DocsContainer.TabPages.Count; i++)
                {
                    object f = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]);

                    if (f is DocCtrl)
                        openSheets += (openSheets == "" ? "" : ";") + (f as DocCtrl).SheetGID;
                }

                return openSheets;
            }
        }

        // Methods (NMTX)
        protected virtual void OnOpenProject4Nmtx(ProjectDomain proj)
        {
        }

        protected virtual void SetButtons4Nmtx()
        {
        }

        protected virtual bool OnProjectClosing4Nmts()
        {
            return true;
        }

        protected virtual bool ClosingProjectForm4Nmtx()
        {
            return true;
        }

        #endregion Methods (NMTX)
    }
}
