/*
 * Hosts a DevExpress tree list in the top panel of a split container and ties it to a project's
 * notifications. Loading posts AfterLoad, which restores the saved layout and then runs
 * PrepareControls, SetupImages, SetupTree and UpdateTree in that order; popup item clicks run
 * SetupTree and UpdateTree again. HandleNotification passes messages for this control's project to
 * the overridable hooks, to measurement-visibility syncing and to a two-phase model refresh. The
 * two refresh phases share m_CurFocusedNodeKey and m_SkipFocusingNode so the focused node can be
 * found again once the tree reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using ILVSLib;


namespace ObroRel.Main
{
    public partial class MainTreeCtrl: MainCtrl, HostServices.INotificationClient
    {
        #region Variables
        /// <summary>
        /// Key-field value of the focused node, saved when a refresh starts and used to find that
        /// node again when it ends; reset to null afterwards.
        /// </summary>
        private object m_CurFocusedNodeKey = null;

        protected DevExpress.XtraTreeList.TreeList tlMain;
        protected DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riColor;
        protected DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riVisible;
        #endregion

        public DevExpress.XtraTreeList.TreeList TreeList
        {
            get { return tlMain; }
        }



        // Stores the value, when the TreeList has been previously sorted.
        protected bool TreeListSorted {
            get;
            set;
        }

        /// <summary>
        /// Written to tlMain.Tag by the controller constructor; with this null base value the tag
        /// stays null unless a derived class overrides it.
        /// </summary>
        protected virtual string TreeAuxName
        {
            get { return null; }
        }


        protected virtual string SccAuxName
        {
            get { return null; }
        }

        /// <summary>
        /// When set, DrawingSelectedPageChanged refocuses this node instead of looking up the
        /// current sheet.
        /// </summary>
        protected DevExpress.XtraTreeList.Nodes.TreeListNode m_CurFocusedNode = null;

        protected bool m_SettingMeasurementVisibility = false;

        protected DevExpress.XtraEditors.SplitContainerControl sccMainTree;

        protected int m_Loading = 0;

        /// <summary>
        /// True from the START of a model refresh until its end phase.
        /// </summary>
        protected bool m_SkipFocusingNode = false;

        #region Constructors
        /// <summary>
        /// Unlike the controller constructor, this one leaves the Tag values of the tree and the
        /// split container unset.
        /// </summary>
        public MainTreeCtrl()
        {
            InitializeComponent();
        }

        public MainTreeCtrl(ProjectUIController projUIController): base(projUIController)
        {
            InitializeComponent();
            // Virtual properties read in a constructor dispatch to the derived override before the
            // derived constructor body runs, so overrides must not rely on fields that constructor
            // sets.
            tlMain.Tag = TreeAuxName;
            sccMainTree.Tag = SccAuxName;
        }
        #endregion

        #region Methods
        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmMain);
        }

        /// <summary>
        /// The tree is reported as the clicked control whatever the sender is.
        /// </summary>
        protected override Control GetClickedControl(object sender)
        {
            return tlMain;
        }

        /// <summary>
        /// After the base handling the tree is configured again and UpdateTree gets true, asking
        /// for focus at the top.
        /// </summary>
        protected override void HandleDXItemOnClick(object sender, EventArgs args)
        {
            base.HandleDXItemOnClick(sender, args);
            SetupTree();
            UpdateTree(true);
        }

        void MainTreeCtrl_Load(object sender, EventArgs e)
        {
            // Only the tree panel is shown; the second panel is hidden.
            sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            // BeginInvoke posts AfterLoad to the message queue, so it runs after this Load handler
            // has returned.
            BeginInvoke(new MethodInvoker(AfterLoad));
        }

        protected virtual void AfterLoad()
        {
            if (ilLIB.InDesignMode(this)) return;

            // ProjectClosing saves under the same key, built from this prefix and the form name,
            // so the two must stay in step.
            ilLIB.RestoreControlLayout(this, "Extraxion\\" + FindForm().Name);

            PrepareControls(null);
            SetupImages();
            SetupTree();
            UpdateTree(true);
            // Subscribed here once per load, after the tree has been set up.
            ppMain.BeforePopup += ppMain_BeforePopup;
            tlMain.OptionsMenu.ShowExpandCollapseItems = false;

        }

        protected virtual void BeforePopup()
        {

        }

        void ppMain_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            BeforePopup();
        }

        /// <summary>
        /// On a right-click on an unselected node while two other nodes are selected, the selection
        /// is cleared and only the clicked node is focused and selected; on a right-click on an
        /// already selected node the multi-selection is kept. A click outside any row refocuses and
        /// selects the previously focused node.
        /// </summary>
        protected void TreeList_MouseDown(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tl;
            tl = sender as DevExpress.XtraTreeList.TreeList;

            if (e.Button == MouseButtons.Right)
            {
                DevExpress.XtraTreeList.TreeListHitInfo info;
                info = tl.CalcHitInfo(e.Location);

                // Performs outside row click: unselects all and focuses the current node once again
                if (info.Node == null || !tl.Selection.Contains(info.Node))
                {
                    DevExpress.XtraTreeList.Nodes.TreeListNode prevNode = tl.FocusedNode;
                    tl.Selection.UnselectAll();
                    if (info.Node != null)
                        tl.SetFocusedNode(info.Node);
                    else tl.SetFocusedNode(prevNode);

                    tl.Selection.SelectNode(tl.FocusedNode);
                }

                // Show popup manu if layout cell is not pressed (in the top-left corner)
                if (info.HitInfoType != HitInfoType.LayoutCell)
                    ppMain.ShowPopup(Control.MousePosition);
            }
            else
            {
                // With Shift or Control held, focus is not moved here.
                bool shift = (ModifierKeys & Keys.Shift) == Keys.Shift;
                bool control = (ModifierKeys & Keys.Control) == Keys.Control;
                if (!shift && !control)
                {
                    DevExpress.XtraTreeList.TreeListHitInfo info;
                    info = tl.CalcHitInfo(e.Location);
                    if (info.Node != null)
                        tl.FocusedNode = info.Node;
                }
            }
        }

        /// <summary>
        /// Focuses the first visible node on the first call only; afterwards TreeListSorted blocks
        /// the call until something resets it to false.
        /// </summary>
        protected void GoToFirstNode()
        {
            // Ensures, that the sorting is performed once.
            if (!TreeListSorted)
            {
                tlMain.SetFocusedNode(tlMain.GetNodeByVisibleIndex(0));
                TreeListSorted = true;
            }
        }

        protected virtual void SetMeasurementVisibility(string Id, bool Set2Visible) {}


        /// <summary>
        /// Each measurement layer is reported as visible unless it is frozen. BeginUpdate and
        /// EndUpdate in try/finally hold back repaints while the layers are walked and let updates
        /// resume even if a call throws.
        /// </summary>
        protected void SetSheetMeasurementsVisibility(VectorDraw.Professional.vdObjects.vdDocument doc)
        {
            if (doc == null) return;                        

            try
            {
                tlMain.BeginUpdate();
                foreach (vdLayer layer in doc.Layers)
                    if (exnExtensions.IsMeasurementLayer(layer))
                        SetMsrmntVisibility(exnExtensions.MeasurementGID(layer), ( exnExtensions.IsFrozen(layer) ? false: true ) );
            }
            finally
            {
                tlMain.EndUpdate();
            }
        }


        protected virtual void DrawingSelectedPageChanged()
        {
            // Ensures that visibility column is up to date
            tlMain.Refresh();
            // A stored node takes priority; otherwise the current sheet's GUID string is converted
            // to a Guid through its type converter and used as the key to find the node.
            if (m_CurFocusedNode != null)
                tlMain.SetFocusedNode(m_CurFocusedNode);
            else if (ProjUIController.CurDocCtrl != null)
                tlMain.FocusedNode = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(ProjUIController.CurDocCtrl.SheetGID));
        }

        /// <summary>
        /// Making every column read-only, non-editable and non-focusable turns the tree into a
        /// display-only list.
        /// </summary>
        protected virtual void SetupTree()
        {
            tlMain.SelectImageList = bmMain.Images;
            tlMain.OptionsNavigation.AutoFocusNewNode = true;
            foreach (TreeListColumn col in tlMain.Columns)
            {
                col.OptionsColumn.ReadOnly = true;
                col.OptionsColumn.AllowEdit = false;
                col.OptionsColumn.AllowFocus = false;
            }
        }

        /// <summary>
        /// The base version only sets how selection is drawn; focusToTop is not used here and is
        /// left to overrides.
        /// </summary>
        protected virtual void UpdateTree(bool focusToTop)
        {
            tlMain.OptionsSelection.EnableAppearanceFocusedCell = false;
            tlMain.OptionsSelection.InvertSelection = true;
            tlMain.OptionsSelection.UseIndicatorForSelection = true;
        }

        protected virtual void RefreshTree()
        {
            tlMain.Refresh();
        }

        protected virtual void SetupImages()
        {
        }

        protected virtual void SetNodeImage(DevExpress.XtraTreeList.GetSelectImageEventArgs e)
        {
        }

        /// <summary>
        /// The layout is saved only while the control is visible and hosted on a form.
        /// </summary>
        protected virtual void ProjectClosing()
        {
            if (Visible && FindForm() != null)
                ilLIB.SaveControlLayout(this, "Extraxion\\" + FindForm().Name);
        }

        protected virtual void SaveProject()
        {
        }

        /// <summary>
        /// data must be a non-empty list of sheet id strings; anything else does nothing. A single
        /// sheet is opened; with three sheets none is opened, but the first still gets focus.
        /// </summary>
        protected void SheetsAdded(object data, HostServices.DrawingOperationMode drawingOperationMode)
        {
            List<string> sheets = data as List<string>;

            if (sheets != null && sheets.Count > 0) {
                // Open the story, if there is only one
                if (sheets.Count == 1)
                    ProjUIController.OpenSheet(sheets[0], true, drawingOperationMode);

                // Focus the first added node
                tlMain.FocusedNode = tlMain.FindNodeByKeyID(TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(sheets[0]));
            }
        }

        /// <summary>
        /// The current document gets !select, so select = true sets every measurement to hidden.
        /// </summary>
        protected void SetMsrmntsSelection(bool select)
        {
            if ( ProjUIController.CurDocCtrl != null)
            {
                try
                {
                    tlMain.BeginUpdate();
                    ProjUIController.CurDocCtrl.SetAllMeasurementsVisibility(!select);
                }
                finally
                {
                    tlMain.EndUpdate();
                }

            }

        }


        /// <summary>
        /// Defaults to a null id and visible; nothing happens when no document is open.
        /// </summary>
        public void SetMsrmntVisibility(string msrmntId=null, bool set2Visible = true)
        {
            if (ProjUIController.CurDocCtrl != null)
                ProjUIController.CurDocCtrl.MsrmntVisibilityNotification(msrmntId, set2Visible);          
        }


        private void SynchronizeMeasurementsVisibility(Object data)
        {
            // Sets the value for all sheets, if data is null
            // otherwise only for the sheet, that has been sent via data

            for (int tabnum = 0; tabnum < ProjUIController.DocsContainer.TabPages.Count; tabnum++)
            {
                // Tabs whose form is not a DocCtrl are skipped.
                DocCtrl dCtrl = ProjUIController.DocsContainer.FormInTabPage(ProjUIController.DocsContainer.TabPages[tabnum]) as DocCtrl;

                // A tab matches when data is that DocCtrl itself or its vdDocument.
                if (dCtrl != null && (data == null || (data as DocCtrl) == dCtrl || (data as vdDocument) == dCtrl.vdDoc))
                    SetSheetMeasurementsVisibility(dCtrl.vdDoc);
            }
        }




        /// <summary>
        /// "START" saves the focus key and suspends tree updates; any other code resumes updates,
        /// refreshes the repository items and restores focus. For example, START followed by "END"
        /// puts focus back on the same keyed node if it still exists after the reload.
        /// </summary>
        void RefreshOperation(string code)
        {
            bool begin = code == "START";

            if (begin)
            {
                 m_SkipFocusingNode = true;
                m_CurFocusedNodeKey = tlMain.FocusedNode != null ? tlMain.FocusedNode[tlMain.KeyFieldName] : null;
                tlMain.BeginUpdate();
            } 
            else
            {
                tlMain.EndUpdate();
                UpdateRepositoryItems(true);
                 m_SkipFocusingNode = false;
                TreeListNode currentNode;
                if ((currentNode = tlMain.FindNodeByKeyID(m_CurFocusedNodeKey)) != null)
                    tlMain.SetFocusedNode(currentNode);
                else
                    tlMain.SetFocusedNode(tlMain.GetNodeByVisibleIndex(0));
                m_CurFocusedNodeKey = null;
            }
        }
        #endregion

        protected virtual void SetVisibilityColumnFocus(TreeListNode node)
        {
        }

        #region Notifications

        /// <summary>
        /// Base handling always runs first; messages for other projects are ignored, and true is
        /// returned in every case.
        /// </summary>
        public override bool HandleNotification(HostServices.INotificationMessage message)
        {
            base.HandleNotification(message);

            if (message is HostServices.ProjectDomainNotificationMessage)
            {
                // Project domain notifications
                HostServices.ProjectDomainNotificationMessage pd = message as HostServices.ProjectDomainNotificationMessage;
                if (pd.ProjId == Proj.ProjGID)
                    switch (pd.Code)
                    {
                        case HostServices.ProjectDomainNotificationCode.ProjectDeleted:
                            // Once the project is deleted the control unregisters, so it gets no
                            // more notifications.
                            HostServices.Notifications.NotificationsManager.RemoveNotificationClient(this);
                            break;
                        case HostServices.ProjectDomainNotificationCode.ProjectClosing:
                            ProjectClosing();
                            break;
                        case HostServices.ProjectDomainNotificationCode.ProjectSaved:
                            SaveProject();
                            break;
                    }

            }
            else if (message is HostServices.ProjectViewNotificationMessage)
            {
                // Project view notifications
                HostServices.ProjectViewNotificationMessage pv = message as HostServices.ProjectViewNotificationMessage;
                if (pv.ProjId == Proj.ProjGID)
                    switch (pv.Code)
                    {
                        case HostServices.ProjectViewNotificationCode.DrawingSelectedPageChanged:
                            DrawingSelectedPageChanged();
                            // The node focused after the page change is passed on to the
                            // visibility-column hook.
                            SetVisibilityColumnFocus(tlMain.FocusedNode);
                            break;
                        case HostServices.ProjectViewNotificationCode.DrawingSheetModified:
                            SynchronizeMeasurementsVisibility(pv.Data);
                            break;
                        case HostServices.ProjectViewNotificationCode.DrawingModelRefresh:
                            RefreshOperation(pv.Data.ToString());
                            break;
                        case HostServices.ProjectViewNotificationCode.FormOnLoad:
                            // IsInitialized keeps the layout version and the reset-layout menu
                            // item from being set up more than once.
                            if (Visible && !IsInitialized)  // do it only once
                            {
                                tlMain.OptionsLayout.LayoutVersion = LayoutVersion;

                                PrepareDXPopupMenuItem(tlMain, "ResetLayout");
                                IsInitialized = true;
                            }
                            break;
                        case HostServices.ProjectViewNotificationCode.DrawingMsrmntVisibilityChanged:
                            // A Boolean true suspends tree updates and false resumes them, so the
                            // senders must send them in matching pairs; data of any other type is
                            // ignored.
                            if (pv.Data is Boolean) 
                                if ( ((Boolean)(pv.Data)))
                                    tlMain.BeginUpdate();
                                else
                                    tlMain.EndUpdate();

                            break;
                    }

            }
            return true;
        }
        #endregion
    }
}
