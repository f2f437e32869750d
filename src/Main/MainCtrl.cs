/*
 * Base user control for the project's tree panels. It owns a DevExpress bar manager with one top
 * bar and a popup menu, and subclasses fill them by overriding the button hooks. On the first load
 * with a controller, AddButtons, SetButtonsVisibility and SetButtons run in that order, and later
 * SetButtons notifications repeat the last two once buttons exist. Button state follows the
 * project UI controller through its IsDrawing flag and whether a project is open. The control
 * registers for notifications when built with a controller and unregisters on dispose.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using HostServices;
using HostServices.Notifications;
using ILVSLib;
using ObroRel.OperationsMode;
using ObroRel.Utilities;

namespace ObroRel.Main
{
    /// <summary>
    /// Base of the project's tree panels: the panel's bar manager with its "Tools" bar and popup menu,
    /// the buttons it adds there, and the project UI controller it works for
    /// </summary>
    public class MainCtrl : ilUserControl, INotificationClient
    {
        private System.ComponentModel.IContainer components = null;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        protected BarManager bmMain;
        protected Bar bar1;
        protected PopupMenu ppMain;

        /// <summary>
        /// Null with the parameterless constructor, where Proj, OperationId and
        /// CurOperationModeBase fall back to null, Guid.Empty and null, and OnLoad adds no buttons.
        /// </summary>
        public ProjectUIController ProjUIController { get; private set; }

        public ProjectDomain Proj
        {
            get { return ProjUIController == null ? null : ProjUIController.Proj; }
        }

        public override Guid OperationId
        {
            get { return ProjUIController == null ? Guid.Empty : ProjUIController.OperationId; }
        }

        // the operations of the sheet in the current tab
        public OperationModeBase CurOperationModeBase
        {
            get { return ProjUIController == null || ProjUIController.CurDocCtrl == null ? null : ProjUIController.CurDocCtrl.DrngOperations; }
        }

        // the panel's buttons are in its bar manager once AddButtons has run
        protected bool ButtonsInitialized
        {
            // Counts any item in the manager, so a panel that adds no buttons never counts as
            // initialized and SetButtons notifications are ignored for it.
            get { return bmMain.Items.Count > 0; }
        }

        protected bool IsInitialized { get; set; }

        protected virtual string LayoutVersion
        {
            get { return ""; }
        }

        public MainCtrl()
        {
            InitializeComponent();
        }

        public MainCtrl(ProjectUIController projUIController)
            : this()
        {
            ProjUIController = projUIController;
            NotificationsManager.AddNotificationClient(this);
        }

        #region Buttons
        public virtual void AddButtons()
        {
        }

        protected virtual void SetButtonsVisibility()
        {
        }

        // Enables the buttons by their category: nothing but EnableAlways while a drawing command runs
        protected virtual void SetButtons(object prms = null)
        {
            // Items in other categories keep their state when no drawing runs, and items without a
            // category are never touched. Example: with no drawing running and no project open, an
            // EnableAlways item is enabled and a ProjectIsOpen item is disabled.
            bool isDrawing = ProjUIController != null && ProjUIController.IsDrawing;
            foreach (BarItem item in bmMain.Items)
                if (item.Category != null)
                    if (item.Category.Name == BarMngrCateg.EnableAlways.ToString())
                        item.Enabled = true;
                    else if (isDrawing)
                        item.Enabled = false;
                    else if (item.Category.Name == BarMngrCateg.ProjectIsOpen.ToString())
                        item.Enabled = Proj != null;
        }

        protected BarItem GetButton(string name)
        {
            // The setters below treat a null result as a missing button and do nothing.
            return bmMain.Items[name];
        }

        protected BarItem GetButton(BarMngrItem item)
        {
            // The enum member's name must equal the item's Name.
            return GetButton(item.ToString());
        }

        protected void SetBtnAbility(string name, bool enabled)
        {
            BarItem item = GetButton(name);
            if (item != null)
                item.Enabled = enabled;
        }

        protected void SetBtnAbility(BarMngrItem item, bool enabled)
        {
            SetBtnAbility(item.ToString(), enabled);
        }

        protected void SetBtnVisibility(string name, bool visible)
        {
            BarItem item = GetButton(name);
            if (item != null)
                item.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        protected void SetBtnVisibility(BarMngrItem item, bool visible)
        {
            SetBtnVisibility(item.ToString(), visible);
        }
        #endregion

        #region Virtuals of the panels
        /// <summary>
        /// Returning true tells ProcessCmdKey that the panel handled Delete.
        /// </summary>
        protected virtual bool HandleDelete()
        {
            return false;
        }

        protected virtual void UpdateRepositoryItems(bool updateDataSource)
        {
        }

        protected virtual void FixColmnsVisibility()
        {
        }

        // after the "reset layout" item of a tree's context menu has put the tree's first layout back
        protected virtual void HandleDXItemOnClick(object sender, EventArgs args)
        {
        }

        protected virtual Control GetClickedControl(object sender)
        {
            return ilLIB.GetClickedControl(FindForm(), sender);
        }

        public void PrepareDXPopupMenuItem(TreeList tree, string captionKey)
        {
            ilLIB.PrepareDXPopupMenuItem(tree, captionKey, HandleDXItemOnClick);
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            if (ProjUIController != null && !ButtonsInitialized)
            {
                AddButtons();
                SetButtonsVisibility();
                SetButtons(null);
            }
            base.OnLoad(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // When HandleDelete returns true the key is consumed; otherwise it goes on to the base
            // handling.
            if (keyData == Keys.Delete && HandleDelete())
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        public virtual bool HandleNotification(INotificationMessage message)
        {
            ApplicationNotificationMessage msg = message as ApplicationNotificationMessage;
            // Only SetButtons notifications are acted on, yet true is returned for every message.
            if (msg != null && msg.Code == ApplicationNotificationCode.SetButtons && ButtonsInitialized)
            {
                SetButtonsVisibility();
                SetButtons(null);
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregistering keeps the notifications manager from calling a disposed control.
                NotificationsManager.RemoveNotificationClient(this);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ppMain is attached to bmMain, so the items that ButtonLink.AddToPopup looks up for it
        /// come from the same manager as the Tools bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmMain = new BarManager(this.components);
            this.bar1 = new Bar();
            this.ppMain = new PopupMenu(this.components);
            this.barDockControlTop = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlLeft = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            this.SuspendLayout();
            // 
            // bmMain
            // 
            this.bmMain.Bars.AddRange(new Bar[] { this.bar1 });
            this.bmMain.DockControls.Add(this.barDockControlTop);
            this.bmMain.DockControls.Add(this.barDockControlBottom);
            this.bmMain.DockControls.Add(this.barDockControlLeft);
            this.bmMain.DockControls.Add(this.barDockControlRight);
            this.bmMain.Form = this;
            this.bmMain.Images = new ImageList(this.components);
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockStyle = BarDockStyle.Top;
            this.bar1.Text = "Tools";
            // 
            // ppMain
            // 
            this.ppMain.Manager = this.bmMain;
            this.ppMain.Name = "ppMain";
            // 
            // barDockControls
            // 
            this.barDockControlTop.Dock = DockStyle.Top;
            this.barDockControlBottom.Dock = DockStyle.Bottom;
            this.barDockControlLeft.Dock = DockStyle.Left;
            this.barDockControlRight.Dock = DockStyle.Right;
            // 
            // MainCtrl
            // 
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MainCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
