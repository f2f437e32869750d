/*
 * Shows the project's work breakdown rows in a DevExpress tree as a modal dialog and returns the
 * work items the user picks. Callers use GetWPs, which stores the initial GUID and the
 * multi-select and "none" options before ShowDialog. Load then applies those options, loads the
 * node images, places the buttons and fills the tree through RefreshTree, and Shown focuses the
 * initial node. Selecting yields the semicolon-joined WPGID keys of work-item rows only, "none"
 * yields the empty Guid string, and cancelling yields an empty string. WBS update notifications
 * rebuild the tree at once while the form is visible; otherwise m_Refresh defers the rebuild to
 * the next show or edit.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

using AxionHostServicesDomain;
using HostServices;
using HostServices.Notifications;
using ILVSLib;
using ObroRel;
using ObroRel.Actions.Project;

#endregion

namespace ObroRel
{
	/// <summary> Φόρμα επιλογής Εργασίας από το ΕΣΕ. </summary>
	public class WPsSelFrm: ilForm, INotificationClient
	{
		#region Private Members

		/// <summary>
		/// Result of looking up fInitialGID in the tree during Shown; null when that GUID is empty
		/// or not found.
		/// </summary>
		private TreeListNode	fInitialNode = null;				// node που επιλέχθηκε
		private Guid			fInitialGID = Guid.Empty;			// GID του node που επιλέχθηκε
		/// <summary>
		/// Filled in Load in a fixed order (WorkItem_16, bzprcITEM16, bzprcPROD16, bzprcSTRUC16),
		/// and GetNodeImage indexes it by the WIType value, so the order must not change.
		/// </summary>
		private List<int>       m_WPImageIDs = new List<int>();		// ιmageIds για τα WIs/Products
		private int				fWPImageId = -1;                    // Key στην ImageIDs για Εργασία
		private int				fGroupImageId = -1;                 // Key στην ImageIDs για ομάδα
        /// <summary>
        /// Set by HandleNotification when a WBS update arrives while the form is hidden, and
        /// cleared at the start of every RefreshTree.
        /// </summary>
        private bool            m_Refresh = false; // αν μνημονεύονται ενημερώσεις στοιχείων ΕΣΕ
		private bool            m_NoneVisible = false; // αν το sbSelectNone είναι ορατό
		/// <summary>
		/// Copied to the tree in Load, so GetWPs must set it before ShowDialog for it to take
		/// effect.
		/// </summary>
		private bool            m_MultiSelect = false; // αν έχει γίνει πολλαπλή επιλογή
		private IContainer components = null;
		private BarButtonItem bbiNew;
		public DevExpress.XtraTreeList.TreeList tlWPs;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private Bar bar2;
		private Bar bar3;
		protected Bar bar1;
		protected DevExpress.XtraBars.BarManager bmWPs;
		protected TreeListColumn tlcObjType;
		protected TreeListColumn tlcWPUnit;
		protected SimpleButton sbSelectNone;
		protected SimpleButton sbSelect;
		protected SimpleButton sbCancel;
		protected TreeListColumn tlcWPDescr;
		protected TreeListColumn tlcObjPos;
		protected TreeListColumn tlcWPPrice;
        protected TreeListColumn tlcWPCode;
        protected TreeListColumn tlcWPId;
        protected TreeListColumn tlcWIType;
        protected PanelControl pcWBSSel;

        #endregion Private Members

        #region Protected & Public Properties

        /// <summary>
        /// Semicolon-separated WPGID keys written by SetSelection; GetWPs clears it before each
        /// show and returns it only on OK.
        /// </summary>
        protected string m_Selection = "";

        protected ProjectDomain Proj { get; set; }

		/// <summary>
		/// Row filter for the WBSSubset view in RefreshTree; an empty string keeps every row, and
		/// derived forms can override it to narrow the list.
		/// </summary>
		protected virtual string WBSFilter
		{
		    get { return string.Empty; }
		}

		#endregion Protected & Public Properties

		#region Construction

		public WPsSelFrm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Registers the form as a notification client so that HandleNotification receives project
		/// messages, then wires the tree events through Init.
		/// </summary>
		public WPsSelFrm(ProjectDomain proj): base(proj.OperationId)
		{
			InitializeComponent();
            if (proj == null)
                return;

            Proj = proj;
            NotificationsManager.AddNotificationClient(this);
            // Init form
            Init();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Initializations

		/// <summary>
		/// Hides the bookkeeping columns from the column customization list and hooks the image and
		/// double-click handlers.
		/// </summary>
		void Init()
		{
			PrepareDXPopupMenuItem(tlWPs, "ResetLayout");
			// Column visibility
			tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
			tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
			tlcWIType.OptionsColumn.ShowInCustomizationForm = false;
            // εδώ γίνεται η επιλογή εικονιδίου για το node, αν είναι εργασία
			tlWPs.GetSelectImage += tlWPs_GetSelectImage;
			tlWPs.DoubleClick += tlWPs_DoubleClick;
		}

		public override void SetControlsLayoutVersion()
		{
			base.SetControlsLayoutVersion();
			FrmLayoutVersion = "E0451E6B-67EE-405D-A607-44FD8F33E39E";
			tlWPs.OptionsLayout.LayoutVersion = "907C94CC-A627-414B-A551-80FF93C1AC46";
		}

		protected override void FixColmnsVisibility()
		{
			// Whether the code and Id columns show depends on application flags; RefreshTree calls
			// this after every rebuild.
			ilLIB.SetColumnVisibility(tlcWPCode, ilLIB.AppFlags.ShowWPCode);
			ilLIB.SetColumnVisibility(tlcWPId, ilLIB.AppFlags.ShowWPId);
		}

		#endregion Initializations

		#region WPs selection

		/// <summary> Θέτει τις Εργασίες από το ΕΣΕ της κατασκευής και επιστρέφει την επιλογή του χρήστη.<br />
		/// Άν ακυρώσει την επιλογή, επιστρέφει κενό.</summary>
		/// <param name="CurWPGID">Η τρέχουσα Εργασία από το ΕΣΕ.</param>
		/// <param name="multiSelect">Αν μπορεί να γίνει επιλογή περισσοτέρων της μιας Εργασίας από το ΕΣΕ.</param>
		/// <param name="noneVisible">Αν επιτρέπεται να οριστεί κανένα WorkPackageGID, στο οποίο ανήκει η Εργασία, που επεξεργαζόμαστε.</param>
		public string GetWPs(string CurWPGID, bool multiSelect = true, bool noneVisible = false)
		{
			string retValue = "";
			// An empty string means no initial node; any other value must parse as a GUID, or the
			// Guid constructor throws.
			fInitialGID = CurWPGID == "" ? Guid.Empty : new Guid(CurWPGID);
			m_MultiSelect = multiSelect;
            m_NoneVisible = noneVisible;
            m_Selection = "";
            // Επαναφορά της επιλογής
            tlWPs.Selection.Clear();

            // OK comes from sbSelect only after SetSelection succeeds, No from sbSelectNone, and
            // Cancel from sbCancel or Escape, which leaves the empty string.
            DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
				retValue = m_Selection;
			else if (result == DialogResult.No) // "καμία" ΕΣΕ 
				retValue = Guid.Empty.ToString();
			return retValue;
		}

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmWPs);
        }

        #endregion WPs selection

        #region TreeList

        /// <summary>
        /// Rebuilds the tree from scratch: it detaches the old data, sets the key and parent fields
        /// and the WBS root, binds the filtered view, then sorts and expands. The finally block
        /// makes sure EndUpdate and the saved cursor are restored even if binding throws.
        /// </summary>
        private void RefreshTree()
		{
            m_Refresh = false;
			var savedCursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				tlWPs.BeginUpdate();
                tlWPs.AssignDataSource(null);
				tlWPs.ClearNodes();
				tlWPs.KeyFieldName = "WPGID";
				tlWPs.ParentFieldName = "ObjParentGID";
                tlWPs.RootValue = Proj.Services.ProjectsHostServices.WBSRootGID;
                var view = Proj.WBSSubset.AsDataView();
				view.RowFilter = WBSFilter;
				tlWPs.AssignDataSource(view);
				// Builds the nodes now, so that the sort, ExpandAll and later FindNodeByKeyID
				// calls work on the new data.
				tlWPs.ForceInitialize();
				// Sorting
				if (Licensing.LicenseController.IsAMPHYMProduct ||
                    Licensing.LicenseController.IsAMPKHYMProduct)
                    tlcWPDescr.SortOrder = SortOrder.Ascending;
				else
					tlcObjPos.SortOrder = SortOrder.Ascending;
				// Column visibility
				FixColmnsVisibility();
				// Expand all nodes
				tlWPs.ExpandAll();
			}
			finally
			{
                tlWPs.EndUpdate();
				Cursor.Current = savedCursor;
			}
		}

        protected virtual bool IsWP(TreeListNode node)
        {
            // A row counts as a work item when its ObjType text passes IsWIRow; group rows return
            // false.
            return (node.GetValue(tlcObjType).ToString()).IsWIRow();
        }

        /// <summary>
        /// Single-select mode uses only the focused node, while multi-select mode walks the whole
        /// selection and skips group rows. For example, selecting a group plus work items with keys
        /// A and B gives "A;B". When no work item qualifies, it shows the NoWorkSelected message
        /// and returns false, so the dialog stays open.
        /// </summary>
        protected virtual bool SetSelection()
        {
            m_Selection = "";
            if (!tlWPs.OptionsSelection.MultiSelect)
            {
                if (tlWPs.FocusedNode != null && IsWP(tlWPs.FocusedNode))
                    m_Selection = tlWPs.FocusedNode[tlWPs.KeyFieldName].ToString();
            }
            else
            {
                foreach (TreeListNode node in tlWPs.Selection)
                {
                    if (IsWP(node))
                    {
                        string key = node[tlWPs.KeyFieldName].ToString();
                        // The first key goes in without a separator; each later key gets a leading
                        // ";".
                        m_Selection += m_Selection == "" ? key : ";" + key;
                    }
                }
            }
            if (m_Selection == "")
            {
                ilLIB.MsgBoxRsrc("NoWorkSelected", false);
                return false;
            }
            return true;
        }

		private void sbSelect_Click(object sender, EventArgs e)
		{
            if(SetSelection())
			    DialogResult = DialogResult.OK;
		}

		private void sbSelectNone_Click(object sender, EventArgs e)
		{
			// Closes the dialog with No, which GetWPs turns into the empty Guid string.
			DialogResult = DialogResult.No;
        }

        private void tlWPs_DoubleClick(object sender, EventArgs e) // Double click on treenode
        {
            // Reuses the Select path, so the same validation and the whole current multi-selection
            // apply.
            sbSelect_Click(null, e); // "ίσως" έχουν επιλεγεί "κι άλλα" κομμάτια, ανάμεσα στο πρώτο click του διπλού click και στο double click !
        }

        /// <summary> Επιστρέφει το εικονίδιο του node. </summary> 
        protected virtual int GetNodeImage(TreeListNode node)
        {
            // A work row with a null WIType gets WorkItem_16 (entry 0), WIType 10 gets entry 3
            // (bzprcSTRUC16), and any other WIType is used directly as the index, so 1 gives
            // bzprcITEM16 and 2 gives bzprcPROD16. Group rows get the group image, and a null node
            // stays at -1.
            int imgIdx = -1; // κανόνας εύρεσης εικονιδίου
            if (node != null)
                if ((node.GetValue(tlcObjType).ToString()).IsWIRow()) // Εργασία
                {
                    object WIType = node.GetValue(tlcWIType);
                    if (WIType == DBNull.Value)
                        imgIdx = m_WPImageIDs[0];
                    else
                    {
                        int type = ilLIB.o2i(WIType, 0);// ο τύπος της Εργασίας
                        imgIdx = type == 10 ? m_WPImageIDs[3] : m_WPImageIDs[type];
                    }
                }
                else // Κόμβος ομάδας
                    imgIdx = fGroupImageId;
            return imgIdx;
        }

        // ανάθεση εικονιδίου στο node
        private void tlWPs_GetSelectImage(object sender, GetSelectImageEventArgs e)
		{
            // The tree calls this for each node it draws.
            e.NodeImageIndex = GetNodeImage(e.Node);
		}
        private void WPsSelFrm_Shown(object sender, EventArgs e)
        {
            // Applies a rebuild deferred by a WBS update that arrived while the form was hidden,
            // before searching for the initial node.
            if (m_Refresh)
                RefreshTree();
            // When the initial GUID is empty or not in the tree, focus falls back to the first
            // node.
            fInitialNode = fInitialGID == Guid.Empty ? null : tlWPs.FindNodeByKeyID(fInitialGID);
            if(fInitialNode == null)
                tlWPs.MoveFirst();
            else
                tlWPs.SetFocusedNode(fInitialNode);
        }
        #endregion TreeList

        /// <summary>
        /// For the Bzprc product, it first writes CostCenterId and ItemsInCostCenter into the
        /// service flags, then opens the WBS editor with a null template. Afterwards it rebuilds
        /// the tree if an update was recorded while the form was not visible.
        /// </summary>
        private void bbiEditWPs_ItemClick(object sender, ItemClickEventArgs e)
        {
            object templateWP = null;
            // Για την μεταφορά ΕΣΕ (BUZPRC)
            if (Licensing.LicenseController.IsBzprcProduct)
            {
                if (tlWPs.FocusedNode != null)
                {
                    // A focused work item is replaced by its parent group, so the cost centre is
                    // always a group node, and its child count is what gets stored.
                    var tmpNode = tlWPs.FocusedNode.GetValue(tlcObjType).ToString().IsWIRow() ? tlWPs.FocusedNode.ParentNode : tlWPs.FocusedNode;
                    var srvFlags = Proj.Services.ProjectsHostServices.dsSpec.ServiceSpecificFlags;
                    srvFlags = ilLIB.WriteToken("CostCenterId", srvFlags, tmpNode[tlWPs.KeyFieldName].ToString(), ";");
                    srvFlags = ilLIB.WriteToken("ItemsInCostCenter", srvFlags, tmpNode.Nodes.Count.ToString(), ";");
                    Proj.Services.ProjectsHostServices.dsSpec.ServiceSpecificFlags = srvFlags;
                }
            }
            EditWBSAction.EditWBS(OperationId, Proj, templateWP);
            if (m_Refresh)
                RefreshTree();
        }

        private void FocusNode(object id)
        {
            // Only a pncFocusNodeInfo payload carries a WP id; any other payload, an empty id or
            // an id not in the tree leaves the focus as it is.
            Guid wPId = id is pncFocusNodeInfo ? (id as pncFocusNodeInfo).WPId : Guid.Empty;
            if (wPId == Guid.Empty)
                return;
            TreeListNode node = tlWPs.FindNodeByKeyID(wPId);
            if (node != null)
                tlWPs.FocusedNode = node;
        }

        public bool HandleNotification(INotificationMessage message)
        {
            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage specMessage = message as ProjectViewNotificationMessage;
                // Messages for other projects are ignored, and the method returns true for every
                // message it receives.
                if (specMessage.ProjId == Proj.ProjGID)
                     switch (specMessage.Code)
                    {
                        case ProjectViewNotificationCode.WBSUpdate:
                            // Rebuilds at once while the form is on screen; otherwise it only
                            // marks the tree as stale.
                            if (Visible)
                                RefreshTree();
                            else
                                m_Refresh = true;
                            break;
                        case ProjectViewNotificationCode.FocusNode:
                            FocusNode(specMessage.Data);
                            break;
                    }
            }
            return true;
        }

        private void WPsSelFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves under the same "Extraxion" key that Load restores from.
            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        private void WPsSelFrm_Load(object sender, EventArgs e)
        {
            // A form built without a project gets no setup at all. The order matters: layout,
            // controls, images, selection mode and buttons all come before the first RefreshTree.
            if (Proj == null)
                return;
            // Restore layouts
            ilLIB.RestoreControlLayout(this, "Extraxion");
            // init ili stuff
            PrepareControls(bmWPs, null, null, false);
            tlWPs.OptionsMenu.ShowExpandCollapseItems = false;
            if (!String.IsNullOrEmpty(ObroRel.InterfacesToApps.AppSpec.Flags.SelectWBSItemsText))
                Text = ObroRel.InterfacesToApps.AppSpec.Flags.SelectWBSItemsText;
            // ImageList
            var il = bmWPs.Images as ImageList;
            // Indexes are looked up by key after loading, rather than assumed from the load order.
            RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(il, "WorkItem_16;GroupItem_16;bzprcITEM16;bzprcPROD16;bzprcSTRUC16");
            m_WPImageIDs.Add(il.Images.IndexOfKey("WorkItem_16"));
            m_WPImageIDs.Add(il.Images.IndexOfKey("bzprcITEM16"));
            m_WPImageIDs.Add(il.Images.IndexOfKey("bzprcPROD16"));
            m_WPImageIDs.Add(il.Images.IndexOfKey("bzprcSTRUC16"));
            fWPImageId = (bmWPs.Images as ImageList).Images.IndexOfKey("WorkItem_16");
            fGroupImageId = (bmWPs.Images as ImageList).Images.IndexOfKey("GroupItem_16");
            tlWPs.SelectImageList = bmWPs.Images;
            // An application flag can hide the button that opens the WBS editor.
            bbiNew.Visibility = ObroRel.InterfacesToApps.AppSpec.Flags.HideWPsEditInselection ? BarItemVisibility.Never : BarItemVisibility.Always;
            tlWPs.OptionsSelection.MultiSelect = m_MultiSelect;
            PrepareButtons();
            RefreshTree();
        }

        /// <summary>
        /// Lays out the buttons from the right edge. Cancel sits at Width − 75 − 15 − 10 = Width −
        /// 100, and with the designer's 43-pixel panel its top is at 43 − 23 − 10 = 10. Select
        /// takes the "none" slot 80 pixels further left when "none" is hidden, or moves another 80
        /// pixels left when it is shown.
        /// </summary>
        private void PrepareButtons()
        {
            const int diffx = 5;
            const int diffy = 10;
            int xpos = Width - sbCancel.Width - 3*diffx - diffy;
            int ypos = pcWBSSel.Height - sbCancel.Height - diffy;
            sbCancel.Location = new System.Drawing.Point(xpos, ypos);
            sbSelectNone.Location = new System.Drawing.Point(xpos - sbSelectNone.Width - diffx, ypos);
            sbSelect.Location = new System.Drawing.Point(xpos - sbSelect.Width - diffx, ypos);
            if (!m_NoneVisible)
                sbSelect.Location = new System.Drawing.Point(sbSelectNone.Location.X, sbSelectNone.Location.Y);
            else
                sbSelect.Location = new System.Drawing.Point(sbSelectNone.Location.X - sbSelectNone.Width - diffx, sbSelectNone.Location.Y);
            sbSelectNone.Visible = m_NoneVisible;
        }

        protected override void HandleDXItemOnClick(object sender, EventArgs args)
        {
            // Rebuilds the tree after the base handler processes any popup menu item, including
            // the ResetLayout item added in Init.
            base.HandleDXItemOnClick(sender, args);
            RefreshTree();
        }

        #region Designer

        /// <summary>
        /// Builds the controls. The tree starts with no data source, and RefreshTree sets its key
        /// and parent fields again. CancelButton = sbCancel lets Escape close the dialog with
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            pcWBSSel = new PanelControl();
            sbSelectNone = new SimpleButton();
            sbSelect = new SimpleButton();
            sbCancel = new SimpleButton();
            bmWPs = new BarManager(components);
            bar1 = new Bar();
            bbiNew = new BarButtonItem();
            bar2 = new Bar();
            bar3 = new Bar();
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            tlWPs = new TreeList();
            tlcWPDescr = new TreeListColumn();
            tlcObjType = new TreeListColumn();
            tlcObjPos = new TreeListColumn();
            tlcWPUnit = new TreeListColumn();
            tlcWPPrice = new TreeListColumn();
            tlcWPCode = new TreeListColumn();
            tlcWPId = new TreeListColumn();
            tlcWIType = new TreeListColumn();
            ((ISupportInitialize)pcWBSSel).BeginInit();
            pcWBSSel.SuspendLayout();
            ((ISupportInitialize)bmWPs).BeginInit();
            ((ISupportInitialize)tlWPs).BeginInit();
            SuspendLayout();
            // 
            // ttcCommon
            // 
            ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pcWBSSel
            // 
            pcWBSSel.Controls.Add(sbSelectNone);
            pcWBSSel.Controls.Add(sbSelect);
            pcWBSSel.Controls.Add(sbCancel);
            pcWBSSel.Dock = DockStyle.Bottom;
            pcWBSSel.Location = new System.Drawing.Point(0, 452);
            pcWBSSel.Name = "pcWBSSel";
            pcWBSSel.Size = new System.Drawing.Size(707, 43);
            pcWBSSel.TabIndex = 1;
            // 
            // sbSelectNone
            // 
            sbSelectNone.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbSelectNone.Location = new System.Drawing.Point(539, 14);
            sbSelectNone.Name = "sbSelectNone";
            sbSelectNone.Size = new System.Drawing.Size(75, 23);
            sbSelectNone.TabIndex = 2;
            sbSelectNone.Text = "ÊáíÝíá";
            sbSelectNone.Click += sbSelectNone_Click;
            // 
            // sbSelect
            // 
            sbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbSelect.Location = new System.Drawing.Point(458, 14);
            sbSelect.Name = "sbSelect";
            sbSelect.Size = new System.Drawing.Size(75, 23);
            sbSelect.TabIndex = 1;
            sbSelect.Text = "ÅðéëïãÞ";
            sbSelect.Click += sbSelect_Click;
            // 
            // sbCancel
            // 
            sbCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbCancel.DialogResult = DialogResult.Cancel;
            sbCancel.Location = new System.Drawing.Point(620, 14);
            sbCancel.Name = "sbCancel";
            sbCancel.Size = new System.Drawing.Size(75, 23);
            sbCancel.TabIndex = 0;
            sbCancel.Text = "Áêýñùóç";
            // 
            // bmWPs
            // 
            bmWPs.Bars.AddRange(new Bar[] { bar1, bar2, bar3 });
            bmWPs.DockControls.Add(barDockControlTop);
            bmWPs.DockControls.Add(barDockControlBottom);
            bmWPs.DockControls.Add(barDockControlLeft);
            bmWPs.DockControls.Add(barDockControlRight);
            bmWPs.Form = this;
            bmWPs.Items.AddRange(new BarItem[] { bbiNew });
            bmWPs.MainMenu = bar2;
            bmWPs.MaxItemId = 1;
            bmWPs.StatusBar = bar3;
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 1;
            bar1.DockStyle = BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(bbiNew) });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.OptionsBar.UseWholeRow = true;
            bar1.Text = "Tools";
            // 
            // bbiNew
            // 
            bbiNew.Caption = "ÍÝá åñãáóßá";
            bbiNew.Hint = "h_NewWP";
            bbiNew.Id = 0;
            bbiNew.ImageOptions.ImageIndex = 2;
            bbiNew.Name = "bbiNew";
            bbiNew.ItemClick += bbiEditWPs_ItemClick;
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = BarDockStyle.Top;
            bar2.OptionsBar.MultiLine = true;
            bar2.OptionsBar.UseWholeRow = true;
            bar2.Text = "Main menu";
            bar2.Visible = false;
            // 
            // bar3
            // 
            bar3.BarName = "Status bar";
            bar3.CanDockStyle = BarCanDockStyle.Bottom;
            bar3.DockCol = 0;
            bar3.DockRow = 0;
            bar3.DockStyle = BarDockStyle.Bottom;
            bar3.OptionsBar.AllowQuickCustomization = false;
            bar3.OptionsBar.DrawDragBorder = false;
            bar3.OptionsBar.UseWholeRow = true;
            bar3.Text = "Status bar";
            bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = bmWPs;
            barDockControlTop.Size = new System.Drawing.Size(707, 49);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 495);
            barDockControlBottom.Manager = bmWPs;
            barDockControlBottom.Size = new System.Drawing.Size(707, 23);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            barDockControlLeft.Manager = bmWPs;
            barDockControlLeft.Size = new System.Drawing.Size(0, 446);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(707, 49);
            barDockControlRight.Manager = bmWPs;
            barDockControlRight.Size = new System.Drawing.Size(0, 446);
            // 
            // tlWPs
            // 
            tlWPs.Columns.AddRange(new TreeListColumn[] { tlcWPDescr, tlcObjType, tlcObjPos, tlcWPUnit, tlcWPPrice, tlcWPCode, tlcWPId, tlcWIType });
            tlWPs.Cursor = Cursors.Default;
            tlWPs.DataSource = null;
            tlWPs.Dock = DockStyle.Fill;
            tlWPs.KeyFieldName = "WPGID";
            tlWPs.Location = new System.Drawing.Point(0, 49);
            tlWPs.Name = "tlWPs";
            tlWPs.OptionsBehavior.Editable = false;
            tlWPs.OptionsSelection.InvertSelection = true;
            tlWPs.OptionsSelection.UseIndicatorForSelection = true;
            tlWPs.ParentFieldName = "ObjParentGID";
            tlWPs.Size = new System.Drawing.Size(707, 403);
            tlWPs.TabIndex = 7;
            // 
            // tlcWPDescr
            // 
            tlcWPDescr.Caption = "ÐåñéãñáöÞ";
            tlcWPDescr.FieldName = "WPDescr";
            tlcWPDescr.MinWidth = 33;
            tlcWPDescr.Name = "tlcWPDescr";
            tlcWPDescr.OptionsColumn.AllowSort = false;
            tlcWPDescr.Visible = true;
            tlcWPDescr.VisibleIndex = 0;
            tlcWPDescr.Width = 364;
            // 
            // tlcObjType
            // 
            tlcObjType.Caption = "ObjType";
            tlcObjType.FieldName = "ObjType";
            tlcObjType.Name = "tlcObjType";
            tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            tlcObjType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcObjPos
            // 
            tlcObjPos.Caption = "ObjPos";
            tlcObjPos.FieldName = "ObjPos";
            tlcObjPos.Name = "tlcObjPos";
            tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
            tlcObjPos.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // tlcWPUnit
            // 
            tlcWPUnit.Caption = "ÌÌ";
            tlcWPUnit.FieldName = "WPUnit";
            tlcWPUnit.Name = "tlcWPUnit";
            tlcWPUnit.Visible = true;
            tlcWPUnit.VisibleIndex = 2;
            tlcWPUnit.Width = 64;
            // 
            // tlcWPPrice
            // 
            tlcWPPrice.Caption = "ÔéìÞ";
            tlcWPPrice.FieldName = "WPPrice";
            tlcWPPrice.Name = "tlcWPPrice";
            tlcWPPrice.Visible = true;
            tlcWPPrice.VisibleIndex = 3;
            tlcWPPrice.Width = 65;
            // 
            // tlcWPCode
            // 
            tlcWPCode.Caption = "Êùäéêüò";
            tlcWPCode.FieldName = "WPCode";
            tlcWPCode.Name = "tlcWPCode";
            tlcWPCode.Visible = true;
            tlcWPCode.VisibleIndex = 1;
            tlcWPCode.Width = 129;
            // 
            // tlcWPId
            // 
            tlcWPId.Caption = "ÁÔ";
            tlcWPId.FieldName = "WPId";
            tlcWPId.Name = "tlcWPId";
            tlcWPId.Width = 64;
            // 
            // tlcWIType
            // 
            tlcWIType.Caption = "WIType";
            tlcWIType.FieldName = "WIType";
            tlcWIType.Name = "tlcWIType";
            // 
            // WPsSelFrm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = sbCancel;
            ClientSize = new System.Drawing.Size(707, 518);
            Controls.Add(tlWPs);
            Controls.Add(pcWBSSel);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "WPsSelFrm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "ÅðéëïãÞ åñãáóßáò";
            FormClosing += WPsSelFrm_FormClosing;
            Load += WPsSelFrm_Load;
            Shown += WPsSelFrm_Shown;
            ((ISupportInitialize)pcWBSSel).EndInit();
            pcWBSSel.ResumeLayout(false);
            ((ISupportInitialize)bmWPs).EndInit();
            ((ISupportInitialize)tlWPs).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer
    }
}
