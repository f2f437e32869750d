/*
 * Lets the user edit a project's work breakdown structure in a modal DevExpress tree. The rows
 * come from the DataTable m_Action.WBS and are linked into a hierarchy by WPGID and ObjParentGID.
 * On load the form restores its layout, loads the node icons, binds and sorts the data in
 * RefreshTree, and then focuses the first node. Toolbar commands add groups or work items, delete
 * rows, move groups left or right, or import from Excel, and drag-and-drop moves nodes between
 * parents. Moves and deletes rewrite ObjPos and then call Renumber, and PostChanges commits any
 * open cell edit before each structural change. Save and close sets DialogResult to OK, which
 * makes EditWPs return true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Columns;

using RsrcMngr;
using ILVSLib;
using exnServerHost;
using ObroRel.Actions.Project;

namespace ObroRel
{
    /// <summary>
    /// Summary description for WBSEditFrm.
    /// </summary>
    public class WBSEditFrm : ilForm
    {
        /// <summary>
        /// Besides the toolbar, its Images list supplies the node icons, because the load handler
        /// assigns it to tlWPs.SelectImageList.
        /// </summary>
        private DevExpress.XtraBars.BarManager bmWPs;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        public TreeList tlWPs;
        private TreeListColumn tlcWPDescr, tlcObjType, tlcUnit, tlcPrice;
        private BarButtonItem bbiAddNode;
        private BarButtonItem bbiAddGroup;
        private BarButtonItem bbiAddWP;
        private BarButtonItem bbiDeleteNode;
        private BarButtonItem bbiMoveLeft;
        private BarButtonItem bbiMoveRight;
        private PopupMenu ppmWPsAdd;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcObjParentGID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWPGID;

        // Private variables
        private int fWPImageId = -1;
        /// <summary>
        /// Like fWPImageId, this holds the group icon's index in bmWPs.Images, looked up by key on
        /// load. It stays -1 until then, and IndexOfKey also gives -1 when the key is missing.
        /// </summary>
        private int fGroupImageId = -1;
        private BarButtonItem bbiSave;
        private BarButtonItem bbiXLS;
        private BarButtonItem bbiCollapse__Tree;
        private BarButtonItem bbiExpand__Tree;

        private TreeListColumn tlcWPCode;
        private TreeListColumn tlcWPId;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Creates the form without an action, so m_Action stays null.
        /// </summary>
        public WBSEditFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The action's OperationId goes to the base form, and the form is read-only unless the
        /// action reports DataLocked.
        /// </summary>
        public WBSEditFrm(EditWBSAction action) : base(action.OperationId)
        {
            InitializeComponent();

            m_Action = action;
            if (m_Action != null)
                FrmIsReadOnly = !m_Action.DataLocked;
        }

        /// <summary>
        /// Shows or hides the code and Id columns according to the application flags.
        /// </summary>
        protected override void FixColmnsVisibility()
        {
            ilLIB.SetColumnVisibility(tlcWPCode, ilLIB.AppFlags.ShowWPCode);
            ilLIB.SetColumnVisibility(tlcWPId, ilLIB.AppFlags.ShowWPId);
        }

        private EditWBSAction m_Action { get; set; }

        /// <summary>
        /// Exports the form's controls, including the bars managed by bmWPs, to the given workbook
        /// file.
        /// </summary>
        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmWPs);
        }

        /// <summary>
        /// The order matters here. The image keys can only be resolved after LoadImages has run,
        /// and the columns must be set up before RefreshTree binds and sorts the data.
        /// </summary>
        private void WPsEditFrm_Load(object sender, EventArgs e)
        {
            if (m_Action != null)
                m_Action.WarnIfDataNotEditable();

            ilLIB.RestoreControlLayout(this, "Extraxion");
            PrepareControls(bmWPs, null, null, false);
            ilLIB.SetupTreeListColumns(tlWPs);

            FixColmnsVisibility();

            tlWPs.OptionsMenu.ShowExpandCollapseItems = false;
            tlWPs.OptionsSelection.MultiSelect = true;

            // Prepare particular controls
            ResourceMngr.RsrcMngr.LoadImages(bmWPs.Images as ImageList, "WorkItem_16;GroupItem_16");

            // Both lookups use the same keys that LoadImages was just given.
            fWPImageId = (bmWPs.Images as ImageList).Images.IndexOfKey("WorkItem_16");
            fGroupImageId = (bmWPs.Images as ImageList).Images.IndexOfKey("GroupItem_16");

            tlWPs.SelectImageList = bmWPs.Images;

            PrepareDXPopupMenuItem(tlWPs, "ResetLayout");

            RefreshTree();

            // BeginInvoke defers the focus change until the Load handler has returned and the tree
            // is populated.
            BeginInvoke(new MethodInvoker(AfterLoad));
        }

        private void AfterLoad()
        {
            tlWPs.SetFocusedNode(tlWPs.GetNodeByVisibleIndex(0));
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();

            FrmLayoutVersion = "91A2A6BE-F1CD-47DE-8E32-F889866E2845";
            tlWPs.OptionsLayout.LayoutVersion = "35960351-F415-4565-8944-B1CE74F9130A";
        }

        /// <summary>
        /// Shows the form modally and returns true only for DialogResult.OK, which in this code is
        /// set only by the save-and-close button.
        /// </summary>
        public bool EditWPs()
        {
            return (ShowDialog() == DialogResult.OK);
        }

        /// <summary>
        /// Rebinds the tree to a view of m_Action.WBS and makes ObjPos the only sortable column, so
        /// siblings appear in ObjPos order. It then expands every node. BeginUpdate/EndUpdate and
        /// the cursor change are paired in try/finally, so they are undone even if binding throws.
        /// </summary>
        private void RefreshTree()
        {
            Cursor old = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                tlWPs.BeginUpdate();

                tlWPs.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single;
                tlWPs.OptionsNavigation.EnterMovesNextColumn = true;
                tlWPs.OptionsNavigation.AutoMoveRowFocus = true;
                tlWPs.OptionsNavigation.UseTabKey = true;

                tlWPs.KeyFieldName = "WPGID";
                tlWPs.ParentFieldName = "ObjParentGID";
                // Rows whose ObjParentGID equals this root value are shown as top-level nodes.
                tlWPs.RootValue = m_Action.Services.ProjectsHostServices.WBSRootGID;

                ilUIUtils.AssignDataSource(tlWPs, m_Action.WBS.AsDataView());
                // Forces the columns to be created from the data source now, so the loop below can
                // reach them.
                tlWPs.ForceInitialize();

                // No sort of these columns
                foreach (TreeListColumn aColumn in tlWPs.Columns)
                    aColumn.OptionsColumn.AllowSort = false;

                // This is the one sortable column; SortTree sorts on it ascending.
                tlcObjPos.OptionsColumn.AllowSort = true;

                SortTree();

                tlWPs.ExpandAll();
            }
            finally
            {
                tlWPs.EndUpdate();
                Cursor.Current = old;
            }
        }

        private void SortTree()
        {
            tlWPs.BeginSort();

            tlcObjPos.SortOrder = SortOrder.Ascending;

            tlWPs.EndSort();
        }

        /// <summary>
        /// Any row that is not a work item, including one with an empty type, gets the group icon.
        /// </summary>
        private void tlWPs_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            if (e.Node != null)
            {
                if (ObjType(e.Node).IsWIRow())
                    e.NodeImageIndex = fWPImageId;
                else
                    e.NodeImageIndex = fGroupImageId;
            }
        }

        /// <summary>
        /// Chooses the parent for a new work item from the focused node. A focused work item gives
        /// its own parent, so the new item becomes a sibling. A focused group is used only if none
        /// of its direct children is a group. In any other case a message box is shown and null is
        /// returned, which makes AddNode give up.
        /// </summary>
        private TreeListNode GetWPParent()
        {
            string aObjType = "";
            if (tlWPs.FocusedNode != null)
                aObjType = ObjType(tlWPs.FocusedNode);

            if (!aObjType.IsGroupRow() && !aObjType.IsWIRow())
            {
                ilLIB.MsgBoxRsrc("GroupNotFound", false);
                return null;
            }

            if (aObjType.IsWIRow())
                return tlWPs.FocusedNode.ParentNode;

            foreach (TreeListNode aNode in tlWPs.FocusedNode.Nodes)
            {
                if (ObjType(aNode).IsGroupRow())
                {
                    ilLIB.MsgBoxRsrc("WorksUnderGroupNotAllowed", false);
                    return null;
                }
            }

            return tlWPs.FocusedNode;
        }

        /// <summary>
        /// Computes the next ObjPos under a parent (the top level when parentNode is null). With no
        /// children it returns 1; otherwise it returns the last child's ObjPos plus 1. For example,
        /// if the last child has ObjPos 4 the result is 5. This relies on the tree being sorted by
        /// ObjPos, so the last child holds the largest value.
        /// </summary>
        private int GetPos(TreeList tl, TreeListNode parentNode)
        {
            TreeListNodes aNodes = parentNode == null ? tl.Nodes : parentNode.Nodes;
            if (aNodes.Count == 0)
                return 1;
            else
                return Convert.ToInt32(aNodes.LastNode.GetValue(tlcObjPos).ToString()) + 1;
        }

        /// <summary>
        /// Adds a row to m_Action.WBS, and the bound tree shows it. A group's parent GID comes from
        /// the host services, while a work item's parent comes from GetWPParent. A group's ObjPos
        /// is calculated against the top-level nodes, and a work item's against its parent's
        /// children.
        /// </summary>
        private void AddNode(bool IsGroup)
        {
            // Commits any open cell edit before a new row changes the table.
            PostChanges();

            TreeListNode parentNode = null;
            object parentGID;

            if (IsGroup)
                parentGID = m_Action.Services.ProjectsHostServices.GetGroupParent(m_Action.WBS);
            else
            {
                parentNode = GetWPParent();
                if (parentNode == null)
                    return;

                parentGID = parentNode.GetValue(tlcWPGID);
            }

            // The key is created before the try block so that the finally block can find and focus
            // the new node.
            Guid newGID = Guid.NewGuid();

            try
            {
                tlWPs.BeginUpdate();

                DataRow aRow = m_Action.WBS.NewRow();
                aRow["WPGID"] = newGID;
                aRow["ObjParentGID"] = parentGID;

                if (IsGroup)
                {
                    aRow["ObjType"] = m_Action.Proj.Services.ProjectsHostServices.Module + "02";
                    aRow["WPDescr"] = ResourceMngr.GetStrRsrc("NewGroup");
                }
                else
                {
                    aRow["ObjType"] = m_Action.Proj.Services.ProjectsHostServices.Module + "03";
                    aRow["WPDescr"] = ResourceMngr.GetStrRsrc("NewWork");
                }

                aRow["ObjPos"] = GetPos(tlWPs, (IsGroup ? null : parentNode));
                // Lets the host services adjust the new row before it is added to the table.
                m_Action.Services.ProjectsHostServices.AddingWP(aRow);

                m_Action.WBS.Rows.Add(aRow);
            }
            finally
            {
                // Focuses the new node's Description cell so it can be renamed straight away; this
                // also runs if adding the row threw.
                tlWPs.EndUpdate();
                tlWPs.SetFocusedNode(tlWPs.FindNodeByKeyID(newGID));
                tlWPs.FocusedColumn = tlcWPDescr;
            }
        }

        private void bbiAddGroup_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddNode(true);
        }

        private void bbiAddWP_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddNode(false);
        }

        /// <summary>
        /// Deletes the node through the tree and then renumbers the whole tree after every single
        /// deletion.
        /// </summary>
        private void DeleteNode(TreeListNode node)
        {
            if (node != null)
            {
                tlWPs.DeleteNode(node);

                Renumber();
            }
        }

        /// <summary>
        /// Asks for confirmation once and then deletes every selected node.
        /// </summary>
        private void bbiDeleteWP_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            if (tlWPs.Selection == null || tlWPs.Selection.Count == 0)
                return;

            DialogResult diagResult = DevExpress.XtraEditors.XtraMessageBox.Show(
                ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (diagResult == DialogResult.No)
                return;

            // The selection is copied first, because deleting nodes changes the collection being
            // looped over.
            List<TreeListNode> nodes = new List<TreeListNode>();
            foreach (TreeListNode aNode in tlWPs.Selection)
                nodes.Add(aNode);

            foreach (TreeListNode aNode in nodes)
                DeleteNode(aNode);

            tlWPs.Selection.Clear();
        }

        /// <summary>
        /// Moves a group one level up in the tree. It is placed in its grandparent's children just
        /// after its former parent. For example, if the former parent has ObjPos 3, the group gets
        /// 4, and the grandparent's children at position 4 and later are shifted down. Work items,
        /// nodes at level 0 and moves that AllowMoveLeft refuses are ignored.
        /// </summary>
        private void MoveLeft(TreeListNode node)
        {
            if (node != null && node.ParentNode != null && ObjType(node).IsGroupRow())
            {
                if (node.Level == 0 || !m_Action.Services.ProjectsHostServices.AllowMoveLeft(m_Action.WBS, node.GetValue(tlcWPGID)))
                    return;

                MoveNode(tlWPs, node, node.ParentNode, node.ParentNode.ParentNode, true);
            }
        }

        /// <summary>
        /// Applies MoveLeft to a copy of the selection, one node at a time.
        /// </summary>
        private void bbiMoveLeft_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            if (tlWPs.Selection == null || tlWPs.Selection.Count == 0)
                return;

            List<TreeListNode> nodes = new List<TreeListNode>();
            foreach (TreeListNode aNode in tlWPs.Selection)
                nodes.Add(aNode);

            foreach (TreeListNode aNode in nodes)
            {
                MoveLeft(aNode);
            }
        }

        /// <summary>
        /// Moves a group one level down, making it the last child of the sibling just above it. It
        /// needs that sibling to be a group with no children whose type has "03" at index 2, the
        /// code AddNode gives work items. If the sibling has 2 children, the group gets ObjPos 3.
        /// </summary>
        private void MoveRight(TreeListNode node)
        {
            if (node == null || !ObjType(node).IsGroupRow()) return;

            TreeListNode prevNode = node.PrevNode;
            if (prevNode == null || !ObjType(prevNode).IsGroupRow() || HasChildrenOfType(prevNode, "03"))
                return;

            object nodeGID = node.GetValue(tlcWPGID);

            MoveNode(tlWPs, node, null, prevNode);
            // The moved node is looked up again by its key, because MoveNode refreshes the tree's
            // data source.
            tlWPs.SetFocusedNode(tlWPs.FindNodeByKeyID(nodeGID));
        }

        /// <summary>
        /// Applies MoveRight to a copy of the selection, one node at a time.
        /// </summary>
        private void bbiMoveRight_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            if (tlWPs.Selection == null || tlWPs.Selection.Count == 0)
                return;

            List<TreeListNode> nodes = new List<TreeListNode>();
            foreach (TreeListNode aNode in tlWPs.Selection)
                nodes.Add(aNode);

            foreach (TreeListNode aNode in nodes)
            {
                MoveRight(aNode);
            }
        }

        /// <summary>
        /// Returns true if any direct child's ObjType contains aObjType starting at index 2. For
        /// example, "03" matches a type whose third and fourth characters are "03".
        /// </summary>
        private bool HasChildrenOfType(TreeListNode aNode, string aObjType)
        {
            foreach (TreeListNode aChild in aNode.Nodes)
                if (ObjType(aChild).IndexOf(aObjType) == 2)
                    return true;

            return false;
        }

        /// <summary>
        /// Decides the drag cursor for the node under the mouse. It is None when there is no
        /// dragged node or target, or when both are the same node. It is also None when a work item
        /// is dragged onto a node that has group children, or a group onto a work item. Every other
        /// case gives Move. The two-character type code is read from index 2 of ObjType.
        /// </summary>
        private DragDropEffects GetDragDropEffect(TreeList tl, TreeListNode dragNode)
        {
            Point pt = tl.PointToClient(Control.MousePosition);
            TreeListNode targetNode = tl.CalcHitInfo(pt).Node;

            if (dragNode == null || targetNode == null || dragNode == targetNode)
                return DragDropEffects.None;

            string aDragType, aTargetType;
            aDragType = ObjType(dragNode).Substring(2, 2);
            aTargetType = ObjType(targetNode).Substring(2, 2);

            if (aDragType.IsWIRow() && HasChildrenOfType(targetNode, "02"))
                return DragDropEffects.None;

            if (aDragType.IsGroupRow() && aTargetType.IsWIRow())
                return DragDropEffects.None;

            return DragDropEffects.Move;
        }

        /// <summary>
        /// Takes a snapshot of a parent's children, or of the top-level nodes when parentNode is
        /// null, so they can be changed while the list is walked.
        /// </summary>
        private List<TreeListNode> GetNodes(TreeList tl, TreeListNode parentNode)
        {
            List<TreeListNode> nodes = new List<TreeListNode>();

            if (parentNode == null)
            {
                foreach (TreeListNode aNode in tl.Nodes)
                    nodes.Add(aNode);
            }
            else
            {
                foreach (TreeListNode aNode in parentNode.Nodes)
                    nodes.Add(aNode);
            }

            return nodes;
        }

        /// <summary>
        /// Puts dragNode at a position among parentNode's children. The new position is the
        /// target's ObjPos, plus 1 when belowTargetNode is set. With no target it is the parent's
        /// child count plus 1, or 1 when there is no parent either. After making room, the node is
        /// reparented if needed, given newPos, re-sorted through RefreshDataSource, and the whole
        /// tree is renumbered.
        /// </summary>
        public void MoveNode(TreeList tl, TreeListNode dragNode, TreeListNode targetNode, TreeListNode parentNode, 
            bool belowTargetNode = false)
        {
            // New ObjPos of the dragged node
            int newPos = targetNode != null ? 
                (int)targetNode.GetValue(tlcObjPos) + (belowTargetNode ? 1 : 0) : 
                parentNode != null ? parentNode.Nodes.Count + 1 : 1;

            // Opens a slot at newPos by adding 1 to the ObjPos of every child from the end back to
            // newPos.
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                tlWPs.BeginUpdate();

                // Mover de abajo hacia arriba todos los objetos del parentNode entre el targetNode y el final
                List<TreeListNode> nodes = GetNodes(tl, parentNode);
                // The loop uses the 1-based list index i as the position, so it assumes sibling
                // ObjPos values run 1, 2, 3 in order. For example, with 5 children and newPos 3,
                // the children at indices 5, 4 and 3 become 6, 5 and 4, which leaves 3 free.
                for(int i = nodes.Count; i > 0; i--)
                {
                    if (i < newPos)
                        break;

                    nodes[i - 1].SetValue(tlcObjPos, Convert.ToInt32(nodes[i - 1].GetValue(tlcObjPos)) + 1);
                }
            }
            finally
            {
                // The cursor is reset to Default here, not to whatever cursor was set before.
                tlWPs.EndUpdate();
                Cursor.Current = Cursors.Default;
            }

            // Actualizar la tabla de origen
            if (dragNode.ParentNode != parentNode)
                tl.MoveNode(dragNode, parentNode, true);

            // Set position in the source node
            dragNode.SetValue(tlcObjPos, newPos);

            // Renumerar la tabla de origen y refrescar los datos
            tl.RefreshDataSource();

            // Runs after the data source refresh, so renumbering sees the re-sorted tree.
            Renumber();
        }

        /// <summary>
        /// Handles a drop. When the dragged node and the target have the same parent, the dragged
        /// node takes the target's position and the siblings from the target onward shift down by
        /// one. When the parents differ, the outcome depends on the two type codes. A work item
        /// dropped on a work item takes the target's position in the target's parent. A work item
        /// dropped on a group becomes that group's last child. A group dropped on a group takes the
        /// target's position, unless the target has work-item children. Any other pairing changes
        /// nothing.
        /// </summary>
        private void tlWPs_DragDrop(object sender, DragEventArgs e)
        {
            TreeList tl = sender as TreeList;

            Point pt = tl.PointToClient(new Point(e.X, e.Y));
            TreeListNode dragNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            TreeListNode targetNode = tl.CalcHitInfo(pt).Node;

            // Moving within the same parent
            if (dragNode.ParentNode == targetNode.ParentNode)
            {
                MoveNode(tl, dragNode, targetNode, dragNode.ParentNode);
            }
            else
            {
                // Moving between different parent
                string aDragType, aTargetType;
                aDragType = ObjType(dragNode).Substring(2, 2);
                aTargetType = ObjType(targetNode).Substring(2, 2);

                if (aDragType.IsWIRow() && aDragType == aTargetType)
                {
                    // WI to a WI: drag node goes under the target's parent
                    MoveNode(tl, dragNode, targetNode, targetNode.ParentNode);
                }
                else if (aDragType.IsWIRow() && aTargetType.IsGroupRow())
                {
                    // WI to a Group: drag node becomes target child
                    MoveNode(tl, dragNode, null, targetNode);
                }
                else if (aDragType.IsGroupRow() && aDragType == aTargetType)
                {
                    // Group to a Group: drag node goes under the target's parent
                    if (aDragType.IsGroupRow() && aDragType == aTargetType && HasChildrenOfType(targetNode, "03"))
                    {
                        // A group may not be placed beside a group that directly holds work items.
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    MoveNode(tl, dragNode, targetNode, targetNode.ParentNode);
                }
            }

            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Sets the drag effect for each mouse move from GetDragDropEffect.
        /// </summary>
        private void tlWPs_DragOver(object sender, DragEventArgs e)
        {
            TreeListNode dragNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            e.Effect = GetDragDropEffect(sender as TreeList, dragNode);
        }

        /// <summary>
        /// Runs a RenumberWPNodes operation, built with this form, over all the tree's nodes inside
        /// one BeginUpdate/EndUpdate pair.
        /// </summary>
        private void Renumber()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                RenumberWPNodes nodesRenum = new RenumberWPNodes(this);
                tlWPs.BeginUpdate();
                tlWPs.NodesIterator.DoOperation(nodesRenum);
                tlWPs.EndUpdate();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Commits the open edit and sets DialogResult to OK, which closes the modal dialog so
        /// EditWPs returns true.
        /// </summary>
        private void bbiSaveAndClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes the active cell editor and ends the current edit, so the value typed last is
        /// written to the data row.
        /// </summary>
        private void PostChanges()
        {
            tlWPs.CloseEditor();
            tlWPs.EndCurrentEdit();
        }

        /// <summary>
        /// Stops the editor from opening on cells that CellIsReadOnly marks as read-only.
        /// </summary>
        private void tlWPs_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = CellIsReadOnly(tlWPs.FocusedNode, tlWPs.FocusedColumn);
        }

        /// <summary>
        /// Paints read-only cells with the application's default background colour, except the
        /// focused cell, which keeps its own appearance.
        /// </summary>
        private void tlWPs_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (CellIsReadOnly(e.Node, e.Column))
            {
                if (e.Node != tlWPs.FocusedNode || e.Column != tlWPs.FocusedColumn)
                    e.Appearance.BackColor = ilLIB.MainFrmIntfc.DefAppearance.BackColor;
            }
        }

        /// <summary>
        /// A cell is read-only only when it is in the Unit or Price column and its row has a
        /// non-null ObjType that is not a work item. For example, a group's Price cell is
        /// read-only, while a row whose ObjType is null stays editable.
        /// </summary>
        private bool CellIsReadOnly(TreeListNode aNode, TreeListColumn aColumn)
        {
            return (aNode != null && aNode.GetValue(tlcObjType) != null && ObjType(aNode).IsWIRow() == false &&
                (aColumn == tlcUnit || aColumn == tlcPrice));
        }

        /// <summary>
        /// When Enter is pressed on a read-only cell, focus moves to the next visible column and
        /// its editor opens. From the last visible column it moves to the first column of the next
        /// visible node. If neither exists, e.Handled stays false and the tree's own Enter handling
        /// applies.
        /// </summary>
        private void tlWPs_KeyDown(object sender, KeyEventArgs e)
        {
            // Simulate TAB key to go from an editable column to other one
            if (e.KeyData == Keys.Return)
            {
                if (CellIsReadOnly(tlWPs.FocusedNode, tlWPs.FocusedColumn))
                {
                    // The column's VisibleIndex doubles as its index in VisibleColumns.
                    int aNextColumnIndex = tlWPs.FocusedColumn.VisibleIndex;
                    if (aNextColumnIndex < tlWPs.VisibleColumns.Count - 1)
                    {
                        aNextColumnIndex++;
                        e.Handled = true;
                    }
                    else if (tlWPs.FocusedNode.NextVisibleNode != null)
                    {
                        tlWPs.FocusedNode = tlWPs.FocusedNode.NextVisibleNode;
                        aNextColumnIndex = 0;
                        e.Handled = true;
                    }

                    if (e.Handled)
                    {
                        tlWPs.FocusedColumn = tlWPs.VisibleColumns[aNextColumnIndex];
                        tlWPs.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node's ObjType as text, or an empty string when the node or its value is
        /// null.
        /// </summary>
        private string ObjType(TreeListNode nd)
        {
            if (nd != null && nd.GetValue(tlcObjType) != null)
                return (nd.GetValue(tlcObjType)).ToString();
            else
                return "";
        }

        /// <summary>
        /// Does nothing when no node is focused or the form is read-only, so the buttons keep their
        /// current state. Otherwise move left and move right are enabled only for groups, and
        /// delete for groups and work items.
        /// </summary>
        private void SetButtons()
        {
            if (tlWPs.FocusedNode == null || FrmIsReadOnly)
                return;

            bool isGroup = ObjType(tlWPs.FocusedNode).IsGroupRow();
            bool isWI = ObjType(tlWPs.FocusedNode).IsWIRow();

            bbiMoveLeft.Enabled = isGroup;
            bbiMoveRight.Enabled = isGroup;
            bbiDeleteNode.Enabled = (isGroup || isWI);
        }

        private void tlWPs_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            SetButtons();
        }

        /// <summary>
        /// Imports rows from a workbook into m_Action.WBS. An empty file name means the user
        /// cancelled. An exception is shown as a message box and skips the expand step and the
        /// completion message.
        /// </summary>
        private void bbiImportFromXLS_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            string aXLSFilename = ilLIB.GetFileToOpen(exnConsts.XLSFileFilter);
            if (aXLSFilename == "")
                return;

            bool importOk = true;

            try
            {
                tlWPs.BeginUpdate();

                WBSImportFromXLS importTool = new WBSImportFromXLS(m_Action.Services, m_Action.WBS);
                importTool.Import(aXLSFilename);
            }
            catch (Exception ex)
            {
                importOk = false;
                ilLIB.MsgBox(ex.Message);
            }
            finally
            {
                tlWPs.EndUpdate();
            }

            if (importOk)
            {
                tlWPs.ExpandAll();

                ilLIB.MsgBoxRsrc("ImportHasBeenFinished", false);
            }
        }

        /// <summary>
        /// Changes only the text drawn in Price cells through Double2Str; the stored value is left
        /// as it is.
        /// </summary>
        private void tlWPs_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Column == tlcPrice)
                e.CellText = ilLIB.Double2Str(e.Node.GetValue(tlcPrice), "F=n2");
        }

        private void bbiExpandTree_ItemClick(object sender, ItemClickEventArgs e)
        {
            tlWPs.ExpandAll();
        }

        private void bbiCollapseTree_ItemClick(object sender, ItemClickEventArgs e)
        {
            tlWPs.CollapseAll();
        }

        /// <summary>
        /// After the base class has handled a popup item, RefreshTree rebinds the data, re-sorts it
        /// by ObjPos and expands every node.
        /// </summary>
        protected override void HandleDXItemOnClick(object sender, EventArgs args)
        {
            base.HandleDXItemOnClick(sender, args);

            RefreshTree();
        }

        /// <summary>
        /// Saves the layout under the same "Extraxion" key that the load handler restores it from.
        /// </summary>
        private void WBSEditFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the ObjPos column that sorting, GetPos, MoveNode and the drag handlers all read
        /// and write.
        /// </summary>
        public TreeListColumn tlcObjPos;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmWPs = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiSave = new DevExpress.XtraBars.BarButtonItem();
            this.bbiXLS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddNode = new DevExpress.XtraBars.BarButtonItem();
            this.ppmWPsAdd = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bbiAddGroup = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAddWP = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteNode = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveLeft = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMoveRight = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCollapse__Tree = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExpand__Tree = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tlWPs = new DevExpress.XtraTreeList.TreeList();
            this.tlcWPDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcPrice = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjParentGID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPGID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcWPId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.bmWPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmWPsAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmWPs
            // 
            this.bmWPs.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmWPs.DockControls.Add(this.barDockControlTop);
            this.bmWPs.DockControls.Add(this.barDockControlBottom);
            this.bmWPs.DockControls.Add(this.barDockControlLeft);
            this.bmWPs.DockControls.Add(this.barDockControlRight);
            this.bmWPs.Form = this;
            this.bmWPs.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiAddNode,
            this.bbiAddGroup,
            this.bbiAddWP,
            this.bbiDeleteNode,
            this.bbiMoveLeft,
            this.bbiMoveRight,
            this.bbiSave,
            this.bbiXLS,
            this.bbiCollapse__Tree,
            this.bbiExpand__Tree});
            this.bmWPs.MainMenu = this.bar2;
            this.bmWPs.MaxItemId = 11;
            this.bmWPs.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiXLS),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveLeft),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMoveRight),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCollapse__Tree, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExpand__Tree)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiSave
            // 
            this.bbiSave.Caption = "Save and close";
            this.bbiSave.Hint = "Close window";
            this.bbiSave.Id = 6;
            this.bbiSave.ImageOptions.ImageIndex = 10;
            this.bbiSave.Name = "bbiSave";
            this.bbiSave.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.bbiSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveAndClose_ItemClick);
            // 
            // bbiXLS
            // 
            this.bbiXLS.Caption = "Import WBS from Excel";
            this.bbiXLS.Hint = "Import WBS from Excel";
            this.bbiXLS.Id = 7;
            this.bbiXLS.ImageOptions.ImageIndex = 9;
            this.bbiXLS.Name = "bbiXLS";
            this.bbiXLS.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiImportFromXLS_ItemClick);
            // 
            // bbiAddNode
            // 
            this.bbiAddNode.ActAsDropDown = true;
            this.bbiAddNode.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.bbiAddNode.Caption = "New group/work item";
            this.bbiAddNode.DropDownControl = this.ppmWPsAdd;
            this.bbiAddNode.Hint = "New group/work item";
            this.bbiAddNode.Id = 0;
            this.bbiAddNode.ImageOptions.ImageIndex = 2;
            this.bbiAddNode.Name = "bbiAddNode";
            // 
            // ppmWPsAdd
            // 
            this.ppmWPsAdd.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddWP)});
            this.ppmWPsAdd.Manager = this.bmWPs;
            this.ppmWPsAdd.Name = "ppmWPsAdd";
            // 
            // bbiAddGroup
            // 
            this.bbiAddGroup.Caption = "New group";
            this.bbiAddGroup.Hint = "New group";
            this.bbiAddGroup.Id = 1;
            this.bbiAddGroup.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G));
            this.bbiAddGroup.Name = "bbiAddGroup";
            this.bbiAddGroup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddGroup_ItemClick);
            // 
            // bbiAddWP
            // 
            this.bbiAddWP.Caption = "New work item";
            this.bbiAddWP.Id = 2;
            this.bbiAddWP.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H));
            this.bbiAddWP.Name = "bbiAddWP";
            this.bbiAddWP.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddWP_ItemClick);
            // 
            // bbiDeleteNode
            // 
            this.bbiDeleteNode.Caption = "Delete";
            this.bbiDeleteNode.Hint = "Delete";
            this.bbiDeleteNode.Id = 3;
            this.bbiDeleteNode.ImageOptions.ImageIndex = 3;
            this.bbiDeleteNode.Name = "bbiDeleteNode";
            this.bbiDeleteNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteWP_ItemClick);
            // 
            // bbiMoveLeft
            // 
            this.bbiMoveLeft.Caption = "Move left";
            this.bbiMoveLeft.Hint = "Move left";
            this.bbiMoveLeft.Id = 4;
            this.bbiMoveLeft.ImageOptions.DisabledImageIndex = 8;
            this.bbiMoveLeft.ImageOptions.ImageIndex = 4;
            this.bbiMoveLeft.Name = "bbiMoveLeft";
            this.bbiMoveLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveLeft_ItemClick);
            // 
            // bbiMoveRight
            // 
            this.bbiMoveRight.Caption = "Move right";
            this.bbiMoveRight.Hint = "Move right";
            this.bbiMoveRight.Id = 5;
            this.bbiMoveRight.ImageOptions.DisabledImageIndex = 7;
            this.bbiMoveRight.ImageOptions.ImageIndex = 5;
            this.bbiMoveRight.Name = "bbiMoveRight";
            this.bbiMoveRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMoveRight_ItemClick);
            // 
            // bbiCollapse__Tree
            // 
            this.bbiCollapse__Tree.Caption = "CollapseTree";
            this.bbiCollapse__Tree.Id = 8;
            this.bbiCollapse__Tree.Name = "bbiCollapse__Tree";
            this.bbiCollapse__Tree.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiCollapseTree_ItemClick);
            // 
            // bbiExpand__Tree
            // 
            this.bbiExpand__Tree.Caption = "ExpandTree";
            this.bbiExpand__Tree.Id = 9;
            this.bbiExpand__Tree.Name = "bbiExpand__Tree";
            this.bbiExpand__Tree.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExpandTree_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 1;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.bmWPs;
            this.barDockControlTop.Size = new System.Drawing.Size(852, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 533);
            this.barDockControlBottom.Manager = this.bmWPs;
            this.barDockControlBottom.Size = new System.Drawing.Size(852, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmWPs;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 484);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(852, 49);
            this.barDockControlRight.Manager = this.bmWPs;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 484);
            // 
            // tlWPs
            // 
            this.tlWPs.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcWPDescr,
            this.tlcObjType,
            this.tlcUnit,
            this.tlcPrice,
            this.tlcObjPos,
            this.tlcObjParentGID,
            this.tlcWPGID,
            this.tlcWPCode,
            this.tlcWPId});
            this.tlWPs.Cursor = System.Windows.Forms.Cursors.Default;
            this.tlWPs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlWPs.KeyFieldName = "WPGID";
            this.tlWPs.Location = new System.Drawing.Point(0, 49);
            this.tlWPs.Name = "tlWPs";
            this.tlWPs.OptionsSelection.InvertSelection = true;
            this.tlWPs.OptionsSelection.UseIndicatorForSelection = true;
            this.tlWPs.ParentFieldName = "ObjParentGID";
            this.tlWPs.Size = new System.Drawing.Size(852, 484);
            this.tlWPs.TabIndex = 4;
            this.tlWPs.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(this.tlWPs_GetSelectImage);
            this.tlWPs.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.tlWPs_NodeCellStyle);
            this.tlWPs.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.tlWPs_FocusedNodeChanged);
            this.tlWPs.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.tlWPs_CustomDrawNodeCell);
            this.tlWPs.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.tlWPs_ShowingEditor);
            this.tlWPs.DragDrop += new System.Windows.Forms.DragEventHandler(this.tlWPs_DragDrop);
            this.tlWPs.DragOver += new System.Windows.Forms.DragEventHandler(this.tlWPs_DragOver);
            this.tlWPs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tlWPs_KeyDown);
            // 
            // tlcWPDescr
            // 
            this.tlcWPDescr.Caption = "Description";
            this.tlcWPDescr.FieldName = "WPDescr";
            this.tlcWPDescr.MinWidth = 33;
            this.tlcWPDescr.Name = "tlcWPDescr";
            this.tlcWPDescr.OptionsColumn.AllowSort = false;
            this.tlcWPDescr.Visible = true;
            this.tlcWPDescr.VisibleIndex = 0;
            this.tlcWPDescr.Width = 633;
            // 
            // tlcObjType
            // 
            this.tlcObjType.Caption = "ObjType";
            this.tlcObjType.FieldName = "ObjType";
            this.tlcObjType.Name = "tlcObjType";
            this.tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcUnit
            // 
            this.tlcUnit.Caption = "Unit";
            this.tlcUnit.FieldName = "WPUnit";
            this.tlcUnit.Name = "tlcUnit";
            this.tlcUnit.OptionsColumn.AllowSort = false;
            this.tlcUnit.Visible = true;
            this.tlcUnit.VisibleIndex = 1;
            this.tlcUnit.Width = 88;
            // 
            // tlcPrice
            // 
            this.tlcPrice.Caption = "Price";
            this.tlcPrice.FieldName = "WPPrice";
            this.tlcPrice.Name = "tlcPrice";
            this.tlcPrice.OptionsColumn.AllowSort = false;
            this.tlcPrice.Visible = true;
            this.tlcPrice.VisibleIndex = 2;
            this.tlcPrice.Width = 110;
            // 
            // tlcObjPos
            // 
            this.tlcObjPos.Caption = "ObjPos";
            this.tlcObjPos.FieldName = "ObjPos";
            this.tlcObjPos.Name = "tlcObjPos";
            this.tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcObjParentGID
            // 
            this.tlcObjParentGID.Caption = "ObjParentGID";
            this.tlcObjParentGID.FieldName = "ObjParentGID";
            this.tlcObjParentGID.Name = "tlcObjParentGID";
            this.tlcObjParentGID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcWPGID
            // 
            this.tlcWPGID.Caption = "WPGID";
            this.tlcWPGID.FieldName = "WPGID";
            this.tlcWPGID.Name = "tlcWPGID";
            this.tlcWPGID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcWPCode
            // 
            this.tlcWPCode.Caption = "WPCode";
            this.tlcWPCode.FieldName = "WPCode";
            this.tlcWPCode.Name = "tlcWPCode";
            this.tlcWPCode.Visible = true;
            this.tlcWPCode.VisibleIndex = 3;
            // 
            // tlcWPId
            // 
            this.tlcWPId.Caption = "Id";
            this.tlcWPId.FieldName = "WPId";
            this.tlcWPId.Name = "tlcWPId";
            this.tlcWPId.Visible = true;
            this.tlcWPId.VisibleIndex = 4;
            // 
            // WBSEditFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(852, 556);
            this.Controls.Add(this.tlWPs);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "WBSEditFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit project work items";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WBSEditFrm_FormClosing);
            this.Load += new System.EventHandler(this.WPsEditFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmWPs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmWPsAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
