/*
 * Shows a project's drawings as a tree of folders, drawings and sheets, bound to
 * m_DrawingsTree.BindingNodes through the Id and ParentId columns, and either lets the user pick
 * one drawing or edit the structure. The constructor builds the tree model and sets read-only
 * state from the action's lock, and Load wires images, layout and the binding through RefreshTree
 * before PrepareForm applies the mode. Toolbar handlers first call PostChanges to commit in-cell
 * edits. Most then save the model, run a project action, and reload both the model and the tree.
 * Drag-drop and the move buttons reposition nodes locally and then call Renumber. OK either
 * records the chosen drawing's id on the action or saves the model.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using HostServices;
using ILVSLib;
using ObroRel.Actions.Project;
using VectorDraw.Professional.vdObjects;
using RsrcMngr;
using DevExpress.XtraEditors;
using ObroRel.Main;

namespace ObroRel.Drawing
{
    public partial class DrawingsTreeFrm : ilFormDialog
    {
        /// <summary>
        /// Image indices into the bar manager's image list; they stay 0 until Load looks them up by
        /// key, and IndexOfKey gives -1 for a key that is not in the list.
        /// </summary>
        private int m_FolderImgId = 0;
        private int m_DrawingImgId = 0;
        private int m_SheetImgId = 0;
        /// <summary>
        /// Supplies the project, the tree mode and the lock state, and receives the chosen
        /// DrawingId when the dialog runs in selection mode.
        /// </summary>
        private EditDrawingsTreeAction m_Action;
        private DrawingsTreeMode m_DrawingsTreeMode;
        /// <summary>
        /// Model whose BindingNodes list is the tree's data source; Save and Refresh on it are
        /// paired with RefreshTree throughout the handlers.
        /// </summary>
        public DrawingsTree m_DrawingsTree;
        /// <summary>
        /// Expression-bodied, so MainFrmOperations.MainFrmOps is read again on every access rather
        /// than captured once.
        /// </summary>
        private IMainFrmOperations m_MainFrmOps => MainFrmOperations.MainFrmOps;


        /// <summary>
        /// Only builds the controls; m_Action and m_DrawingsTree stay unset.
        /// </summary>
        public DrawingsTreeFrm()
        {
            InitializeComponent();
        }

        public DrawingsTreeFrm(EditDrawingsTreeAction action, DrawingsTreeMode drawingsTreeMode)
            : base(action.OperationId)
        {
            InitializeComponent();

            m_Action = action;
            m_DrawingsTreeMode = drawingsTreeMode;

            m_DrawingsTree = new DrawingsTree(m_Action.Proj, m_DrawingsTreeMode);

            if (m_Action != null)
            {
                // Locking info is passed only when the tree is being edited; selection mode does
                // not hand the model's editing data to the action.
                if (m_DrawingsTreeMode != DrawingsTreeMode.dtmSelectDrawing)
                    m_Action.PassLockingInfo(m_DrawingsTree.UserEditingData);

                // Without the data lock the form is read-only, and SetButtons then disables every
                // bar item.
                FrmIsReadOnly = !m_Action.DataLocked;
            }

            AdjustStandardButtonsPositions(true, true);
            // Registers drag-drop, image and focus handlers once, before the form is loaded.
            init();
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "D44B3B70-368D-47CB-9C93-A9DECD4907F4";
            tlDrawings.OptionsLayout.LayoutVersion = "C17DE7E7-4CFC-4C90-8B3A-162206DD0202";
        }

        /// <summary>
        /// Exports the form's controls, using the bar manager as well, to the given spreadsheet
        /// file.
        /// </summary>
        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, bmDrawingsTree);
        }

        //..........................................

        private void PrepareForm()
        {
            // Selection mode hides the Tools bar, makes double-click pick the focused node, locks
            // cells and enables OK. Runs at the end of Load, so the double-click handler is
            // attached there.
            if (m_Action.DrawingsTreeMode == DrawingsTreeMode.dtmSelectDrawing)
            {
                bmDrawingsTree.Bars["Tools"].Visible = false;
                tlDrawings.DoubleClick += new System.EventHandler(this.tlDrawings_DoubleClick);
                tlDrawings.OptionsBehavior.Editable = false;
                btnOk.Enabled = true;
            }
            else
            {
                tlDrawings.OptionsBehavior.Editable = true;
                // With no CancelButton, pressing Esc no longer triggers the cancel button while
                // the tree is being edited.
                CancelButton = null;
            }
        }

        private void init()
        {
            // The previous cursor is kept so the finally block can restore it even if wiring
            // throws.
            Cursor cr = System.Windows.Forms.Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // drag and drop
                tlDrawings.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single; // not Multiple : rearranging root nodes is not motivated at all since they are real folders !
                // in edit mode (the few fields that are editable), relocate automatically to next column/row, and move to the next row (wrapping around)
                tlDrawings.OptionsNavigation.EnterMovesNextColumn = true;
                // Together with EnterMovesNextColumn, Enter and Tab move focus across cells and on
                // to following rows during editing.
                tlDrawings.OptionsNavigation.AutoMoveRowFocus = true;
                tlDrawings.OptionsNavigation.UseTabKey = true;

                // events
                tlDrawings.DragDrop += new DragEventHandler(TlDrawings_DragDrop);
                tlDrawings.DragOver += new DragEventHandler(TlDrawings_DragOver);
                tlDrawings.GetSelectImage += new GetSelectImageEventHandler(TlDrawings_GetSelectImage);

                tlDrawings.FocusedNodeChanged += new FocusedNodeChangedEventHandler(TlDrawings_FocusedNodeChanged);
            }
            finally { Cursor.Current = cr; }
        }

        private void TlDrawings_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            SetButtons();
        }

        /// <summary>
        /// Read-only forms get every bar item disabled. Otherwise buttons follow the focused node's
        /// type. A focused drawing in dtmRebarSheets mode enables export, replace, edit and add
        /// sheet but not the move buttons. A focused sheet disables all four. With no focus only
        /// add folder stays on, plus add drawing and delete when there are rows.
        /// </summary>
        private void SetButtons()
        {
            if (FrmIsReadOnly)
                foreach (BarItem i in bmDrawingsTree.Items) 
                    i.Enabled = false;
            else
            {
                bool bHasRows = m_DrawingsTree.BindingNodes.Count > 0;
                DrawingTreeNodeType fType = GetNodeType(tlDrawings.FocusedNode);

                bbiAddFolder.Enabled = true; // always true
                bbiMoveLeft.Enabled = ((fType == DrawingTreeNodeType.dtntDirectory));
                bbiMoveRight.Enabled = ((fType == DrawingTreeNodeType.dtntDirectory));
                bbiAddDrawing.Enabled = bHasRows;

                bbiExport.Enabled = fType == DrawingTreeNodeType.dtntDrawing;
                bbiReplace.Enabled = bbiExport.Enabled;
                bbiEdit__DrawingProperties.Enabled = bbiExport.Enabled;
                // Add sheet needs a focused drawing and one of the two sheet modes; in any other
                // mode it stays disabled.
                bbiAddSheet.Enabled = bbiEdit__DrawingProperties.Enabled && (m_DrawingsTreeMode == DrawingsTreeMode.dtmMsrmntSheets || m_DrawingsTreeMode == DrawingsTreeMode.dtmRebarSheets);

                bbiDeleteX.Enabled = bHasRows;
            }
        }
        
        /// <summary>
        /// Reads the type cell of the node and casts it to the enum; a null node yields -1 cast to
        /// the enum, which matches none of the cases this form tests.
        /// </summary>
        private DrawingTreeNodeType GetNodeType(TreeListNode node)
        {
            if (node != null)
                return (DrawingTreeNodeType)node.GetValue(tlcType);
            else
                return (DrawingTreeNodeType)(-1);
        }

        /// <summary>
        /// Chooses the node icon by type, with both sheet types sharing one image; other types keep
        /// the tree's default image index.
        /// </summary>
        private void TlDrawings_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            switch (GetNodeType(e.Node))
            {
                case DrawingTreeNodeType.dtntDrawing: e.NodeImageIndex = m_DrawingImgId; break;
                case DrawingTreeNodeType.dtntMeasurementSheet:
                case DrawingTreeNodeType.dtntRebarSheet: e.NodeImageIndex = m_SheetImgId; break;
                case DrawingTreeNodeType.dtntDirectory: e.NodeImageIndex = m_FolderImgId; break;
                default: break;
            }
        }

        /// <summary>
        /// Uses the live mouse position, so the effect follows whichever node the cursor is over;
        /// Move is offered only over a different node than the one being dragged.
        /// </summary>
        private DragDropEffects GetDragDropEffect(TreeList tl, TreeListNode dragNode)
        {
            Point pt = tl.PointToClient(Control.MousePosition);
            TreeListNode dropNode = tl.CalcHitInfo(pt).Node;

            if (dragNode!=null && dropNode!=null && dragNode!=dropNode)
                return DragDropEffects.Move;
            else
                return DragDropEffects.None;
        }

        private void TlDrawings_DragOver(object sender, DragEventArgs e)
        {
            TreeListNode dragNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            e.Effect = GetDragDropEffect(sender as TreeList, dragNode);
        }
        
        private void TlDrawings_DragDrop(object sender, DragEventArgs e)
        {
            // Clearing the Pos sort first keeps the explicit SetNodeIndex and MoveNode positions
            // below from being reordered by sorting.
            tlDrawings.ClearSorting();

            TreeListNode dragNode, dropNode;
            TreeList tl = sender as TreeList;
            Point pt = tl.PointToClient(new Point(e.X, e.Y));
            
            dragNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            dropNode = tl.CalcHitInfo(pt).Node;

            bool bRenumber = true; // by default

            // Siblings simply swap into the drop node's index; for example, dropping the third
            // child onto the first puts it at index 0.
            if (dragNode.ParentNode == dropNode.ParentNode)
                tl.SetNodeIndex(dragNode, tl.GetNodeIndex(dropNode));
            else
            {
                DrawingTreeNodeType dragNodeType = GetNodeType(dragNode);
                DrawingTreeNodeType dropNodeType = GetNodeType(dropNode);

                // When either end is a sheet and the parents differ, nothing moves and no
                // renumbering happens, so sheets never change their parent drawing by dragging.
                if (dragNodeType == DrawingTreeNodeType.dtntMeasurementSheet ||
                    dragNodeType == DrawingTreeNodeType.dtntRebarSheet ||
                    dropNodeType == DrawingTreeNodeType.dtntMeasurementSheet ||
                    dropNodeType == DrawingTreeNodeType.dtntRebarSheet)
                {
                    bRenumber = false; // avoid restructuring 
                }
                else if (dragNodeType == dropNodeType)
                {
                    // Same-type nodes under different parents: the dragged node joins the drop
                    // node's parent at the drop node's index.
                    tl.MoveNode(dragNode, dropNode.ParentNode, true);
                    tl.SetNodeIndex(dragNode, tl.GetNodeIndex(dropNode));
                }
                // a drawing can be moved into a folder, but nothing else
                else if (dragNodeType == DrawingTreeNodeType.dtntDrawing && dropNodeType == DrawingTreeNodeType.dtntDirectory)
                {
                    // A drawing dropped on a folder becomes that folder's first child.
                    tl.MoveNode(dragNode, dropNode, true);
                    tl.SetNodeIndex(dragNode, 0);
                }
                else
                    bRenumber = false;
            }

            // Marking the drop as handled keeps the tree's own drop processing from moving the
            // node a second time.
            e.Effect = DragDropEffects.None;

            // Renumbering runs only after one of the moves above actually happened.
            if (bRenumber)
                Renumber();
        }

        private void RefreshTree()
        {
            Cursor cr = System.Windows.Forms.Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                tlDrawings.BeginUpdate();
                // Unbinding and clearing before rebinding makes the tree rebuild every node from
                // the refreshed BindingNodes list.
                ilUIUtils.AssignDataSource(tlDrawings, null);
                tlDrawings.ClearNodes();

                tlDrawings.KeyFieldName = "Id";
                tlDrawings.ParentFieldName = "ParentId";
                // Nodes whose ParentId equals the project GID become root nodes.
                tlDrawings.RootValue = m_Action.Proj.ProjGID;

                ilUIUtils.AssignDataSource(tlDrawings, m_DrawingsTree.BindingNodes);
                // Forces nodes to be created now so sorting and ExpandAll work on the full set.
                tlDrawings.ForceInitialize();

                SortTree();

                tlDrawings.ExpandAll();
            }
            finally { tlDrawings.EndUpdate(); Cursor.Current = cr; SetButtons(); }
        }

        /// <summary>
        /// Orders siblings by the Pos column ascending; the drag-drop and move handlers clear this
        /// sort before repositioning nodes.
        /// </summary>
        private void SortTree()
        {
            tlDrawings.BeginSort();
            tlcPos.SortOrder = SortOrder.Ascending;
            tlDrawings.EndSort();
        }

        //..........................................

        private void DrawingsTreeFrm_Shown(object sender, EventArgs e)
        {
            // Focuses the first node once the form is visible, so the buttons reflect a real
            // selection.
            tlDrawings.MoveFirst();
            SetButtons();
        }

        private void DrawingsTreeFrm_Load(object sender, EventArgs e)
        {
            // Restores the saved layout under the same key that FormClosing uses to save it.
            ilLIB.RestoreControlLayout(this, "Extraxion");
            tlDrawings.OptionsMenu.ShowExpandCollapseItems = false;
            PrepareControls(bmDrawingsTree);
            ResourceMngr.RsrcMngr.LoadImages(this.bmDrawingsTree.Images as ImageList, "FolderDrawing_16;DrawingNode_16;SheetNode_16");
            // Images are looked up by key after loading, so the indices stay correct whatever
            // order the list holds them in.
            m_FolderImgId = (this.bmDrawingsTree.Images as ImageList).Images.IndexOfKey("FolderDrawing_16");
            m_DrawingImgId = (this.bmDrawingsTree.Images as ImageList).Images.IndexOfKey("DrawingNode_16");
            m_SheetImgId = (this.bmDrawingsTree.Images as ImageList).Images.IndexOfKey("SheetNode_16");
            tlDrawings.SelectImageList = bmDrawingsTree.Images;
            // Binding happens only after the image indices are known, because GetSelectImage uses
            // them as nodes are drawn.
            RefreshTree();
            FormBorderStyle = FormBorderStyle.Sizable;

            // hide internal columns
            tlcId.OptionsColumn.ShowInCustomizationForm = false;
            tlcOriginalPath.OptionsColumn.ShowInCustomizationForm = false;
            tlcParentId.OptionsColumn.ShowInCustomizationForm = false;
            tlcPos.OptionsColumn.ShowInCustomizationForm = false;
            tlcType.OptionsColumn.ShowInCustomizationForm = false;

            // The warning is shown only in editing modes, where a missing lock matters.
            if (this.m_Action != null && m_Action.DrawingsTreeMode != DrawingsTreeMode.dtmSelectDrawing)
                m_Action.WarnIfDataNotEditable();

            PrepareForm();
        }

        private void DrawingsTreeFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        //..........................................

        private void Renumber()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                RenumberDrawingsNodes o = new RenumberDrawingsNodes(this);
                tlDrawings.BeginUpdate();
                tlDrawings.NodesIterator.DoOperation(o);
                tlDrawings.EndUpdate();
            }
            finally { Cursor.Current = Cursors.Default; }
        }

        private void PostChanges()
        {
            // Closing the editor and ending the current edit pushes typed text into the bound
            // node. Save, the action calls and the id reads that follow then see the committed
            // values.
            tlDrawings.CloseEditor();
            tlDrawings.EndCurrentEdit();
            SetButtons();
        }

        /// <summary>
        /// Only a drawing node can be selected. Its Id cell is parsed through its string form into
        /// a Guid for the action, and setting DialogResult closes the dialog.
        /// </summary>
        private void GetSelection()
        {
            TreeListNode node = tlDrawings.FocusedNode;

            if (node != null && GetNodeType(node) == DrawingTreeNodeType.dtntDrawing)
            {
                m_Action.DrawingId = new Guid(node.GetValue(tlcId).ToString());
                DialogResult = DialogResult.OK;
            }
            else
                ilLIB.MsgBoxRsrc("NoSelectedDrawing");
        }

        /// <summary>
        /// btnOk has DialogResult None, so the dialog closes only when one of these branches sets
        /// DialogResult itself.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (m_Action.DrawingsTreeMode == DrawingsTreeMode.dtmSelectDrawing)
                GetSelection();
            else
            {
                // Pending cell edits are committed before the model is saved, so the last typed
                // description is included.
                PostChanges();
                m_DrawingsTree.Save();
                DialogResult = DialogResult.OK;
            }
        }

        //..........................................

        private void bbiAddFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            // The folder is added at root level and its description comes from the message
            // resources.
            DrawingTreeNode node = m_DrawingsTree.AddNode(DrawingTreeNodeType.dtntDirectory, m_Action.Proj.ProjGID);
            node.Descr = ResourceMngr.rsrcGetMessage("NewFolder");
            // display the newly created folder even if closes to the end of the browsed set
            tlDrawings.FocusedNode = tlDrawings.FindNodeByKeyID(node.Id);

            // Commits the new node so it is in place before later edits or saves.
            PostChanges();
        }

        private void bbiMoveLeft_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();
            TreeListNode node = tlDrawings.FocusedNode;

            // Only folders below root level can move left.
            if (!(node != null && GetNodeType(node) == DrawingTreeNodeType.dtntDirectory &&
                node.Level > 0))
                return;

            // The new parent is the grandparent; it is null when the old parent is a root node,
            // and the folder then moves to root level.
            TreeListNode parentNode = node.ParentNode.ParentNode;
            // Example: folder C in B in A moves into A with ParentId set to A's Id. If B is a root
            // node, C takes B's ParentId, which is the project root value.
            object parentOfParentNodeGid = parentNode != null ? parentNode.GetValue(tlcId) : node.ParentNode.GetValue(tlcParentId);
            // The folder lands right after its old parent among the new siblings.
            int position = tlDrawings.GetNodeIndex(node.ParentNode) + 1; // I want to ensure it goes as next sibling

            tlDrawings.ClearSorting();
            tlDrawings.MoveNode(node, parentNode, true, position);
            node.SetValue(tlcParentId, parentOfParentNodeGid);
            Renumber();
        }

        private void bbiMoveRight_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();
            TreeListNode node = tlDrawings.FocusedNode;
            
            // Only folders move right; a missing preceding sibling reads as -1 from GetNodeType
            // and stops at the next check.
            if (GetNodeType(node) != DrawingTreeNodeType.dtntDirectory) return;

            // The folder moves into the folder directly above it at the same level. ParentId is
            // rewritten to keep the bound data consistent with the move, and the target is
            // expanded so the moved folder stays visible.
            if (GetNodeType(node.PrevNode) == DrawingTreeNodeType.dtntDirectory)
            {
                TreeListNode prevNode = node.PrevNode;
                object prevNodeGid = prevNode.GetValue(tlcId);
                tlDrawings.ClearSorting();
                tlDrawings.MoveNode(node, prevNode, true);
                node.SetValue(tlcParentId, prevNodeGid);
                prevNode.Expand();
                Renumber();
            }
        }

        private void bbiAddDrawing_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();
            TreeListNode node = tlDrawings.FocusedNode;

            if (node == null) return;

            // Works out the target folder: a drawing's parent, a sheet's grandparent, or the
            // focused folder itself.
            switch (GetNodeType(node))
            {
                case DrawingTreeNodeType.dtntDrawing: node = node.ParentNode; break;
                case DrawingTreeNodeType.dtntMeasurementSheet:
                case DrawingTreeNodeType.dtntRebarSheet: node = node.ParentNode.ParentNode; break;
                default: break; 
            }

            // The model is saved before the import dialog opens, so pending structure edits are
            // stored first.
            m_DrawingsTree.Save();

            // The tree mode picks the import kind; any mode other than the two sheet modes imports
            // drawings.
            DrawingOperationMode mode = DrawingOperationMode.domImportDrawing;
            if (m_DrawingsTreeMode == DrawingsTreeMode.dtmMsrmntSheets)
                mode = DrawingOperationMode.domImportSheet;
            else if (m_DrawingsTreeMode == DrawingsTreeMode.dtmRebarSheets)
                mode = DrawingOperationMode.domImportRebarSheet;

            List<string> drwgErrors = null;
            if (AddDrawingExFrm.AddDrawingsEx(m_Action.Proj, mode, new Guid(node.GetValue(tlcId).ToString()), ref drwgErrors))
            {
                // An error list with exactly one entry closes this dialog with OK; otherwise the
                // model and tree are reloaded to show the imported items.
                if (drwgErrors != null && drwgErrors.Count == 1)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    m_DrawingsTree.Refresh(m_DrawingsTreeMode, false);
                    RefreshTree();
                }
            }

            SetButtons();
        }

        private void bbiExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            if (GetNodeType(tlDrawings.FocusedNode) != DrawingTreeNodeType.dtntDrawing) return;

            // The focused drawing's Id is converted through ilLIB.o2g before it is used to load
            // the stored document row.
            Guid drawingGID = ilLIB.o2g(tlDrawings.FocusedNode.GetValue(tlcId));
            DataTable dt = m_Action.Proj.ProjectDrawingsManagement.LoadDoc(drawingGID, true);

            if (dt.Rows.Count == 0)
                ilLIB.ThrowExceptionSNH("Drawing to export not found");

            // An empty DRNGDoc column means no stored document to export, and the user is told so
            // through the DrawingIsExternalReference message.
            if (dt.Rows[0]["DRNGDoc"] == DBNull.Value)
                ilLIB.MessageExceptionRsrc("DrawingIsExternalReference");

            // The node's description is offered as the file name; an empty result means the user
            // cancelled.
            string sFName = (tlDrawings.FocusedNode.GetValue(tlcDescr)).ToString().GetDocName(false, this);

            if (sFName == "")
                return;

            vdDocument doc = m_Action.Proj.ProjectDrawingsManagement.DocFromDB(drawingGID);
            doc.SaveAsEx(sFName);
        }

        private void bbiEdit__DrawingProperties_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();
            DrawingTreeNodeType type = GetNodeType(tlDrawings.FocusedNode);

            if (type != DrawingTreeNodeType.dtntDrawing &&
                type != DrawingTreeNodeType.dtntMeasurementSheet &&
                type != DrawingTreeNodeType.dtntRebarSheet) return;

            // For a sheet the parent drawing's id is used, so properties are always edited at
            // drawing level.
            Guid drawingOrSheetGID = new Guid(tlDrawings.FocusedNode.GetValue(tlcId).ToString());
            if (type != DrawingTreeNodeType.dtntDrawing)
                drawingOrSheetGID = new Guid(tlDrawings.FocusedNode.ParentNode.GetValue(tlcId).ToString());

            string actionParams = string.Format("DrawingGID={0}", drawingOrSheetGID.ToString());
            // Saves first so the properties action sees current data, then reloads the model and
            // the tree to show its changes.
            m_DrawingsTree.Save();
            EditDrawingPropertiesAction action = new EditDrawingPropertiesAction(OperationId, m_Action.Proj);
            action.PerformAction(actionParams);
            m_DrawingsTree.Refresh(m_DrawingsTreeMode, false);
            RefreshTree();
        }

        private void bbiReplace_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            DrawingTreeNodeType type = GetNodeType(tlDrawings.FocusedNode);

            if (type != DrawingTreeNodeType.dtntDrawing) return;
            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("ReplaceDocMsg"), ResourceMngr.GetStrRsrc("ReplaceDrawing"), System.Windows.Forms.MessageBoxButtons.OKCancel) ==
                System.Windows.Forms.DialogResult.Cancel) return;

            string selectedFileName = ilLIB.o2s(tlDrawings.FocusedNode.GetValue(tlcOriginalPath));
            string replacingFileName;
            // An empty file name from the picker means cancel.
            if ((replacingFileName = "".GetDocName(true, this)) == "")
                return;

            // The replacement must have the same file type as the original path stored on the
            // node.
            if (!(selectedFileName.GetFileType() == replacingFileName.GetFileType()))
                ilLIB.MessageException(string.Format(ResourceMngr.GetStrRsrc("SelectedFileTypeDiffersFromOriginal"), selectedFileName, replacingFileName));

            // For PDFs the user picks a page, and a value of 0 or less counts as cancelled; other
            // files always use page 1.
            int anImportPdfPageNumber = replacingFileName.FileIsPDF() ? SelectPDFPageFrm.GetPDFPage(replacingFileName) : 1;
            if (anImportPdfPageNumber <= 0)
                return;
            new DrawingReplace().Execute(m_Action.Proj, ilLIB.o2g(tlDrawings.FocusedNode.GetValue(tlcId)), replacingFileName, anImportPdfPageNumber);
        }

        private void bbiAddSheet_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            DrawingTreeNodeType type = GetNodeType(tlDrawings.FocusedNode);

            // Sheets are also accepted here; their parent drawing receives the new sheet.
            if (type != DrawingTreeNodeType.dtntDrawing &&
                type != DrawingTreeNodeType.dtntMeasurementSheet &&
                type != DrawingTreeNodeType.dtntRebarSheet) return;

            Guid drawingOrSheetGID = new Guid(tlDrawings.FocusedNode.GetValue(tlcId).ToString());
            if (type != DrawingTreeNodeType.dtntDrawing)
                drawingOrSheetGID = new Guid(tlDrawings.FocusedNode.ParentNode.GetValue(tlcId).ToString());

            PostChanges();
            m_DrawingsTree.Save();

            // dtmMsrmntSheets gets measurement sheets, and every other mode, including
            // dtmRebarSheets, gets rebar sheets.
            DrawingOperationMode me = (m_DrawingsTreeMode == DrawingsTreeMode.dtmMsrmntSheets ? DrawingOperationMode.domImportSheet : DrawingOperationMode.domImportRebarSheet);
            string sSheetName = m_Action.Proj.ProjectDrawingsManagement.AddSheet(ResourceMngr.rsrcGetMessage("NewSheet"),
                drawingOrSheetGID.ToString(), me, true);

            // The structure-changed notice is sent first, then a request to open the new sheet,
            // named by the returned sSheetName, in the editor.
            HostServices.Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(
                    ProjectDomainNotificationCode.pdncProjStructModified, m_Action.Proj.ProjGID, null));

            HostServices.Notifications.NotificationsManager.SendNotification(new ProjectViewNotificationMessage(
                    ProjectViewNotificationCode.pdncOpenSheetInEditor, m_Action.Proj.ProjGID, sSheetName));

            // Reloads the model and the tree so the new sheet node appears.
            m_DrawingsTree.Refresh(m_DrawingsTreeMode, false);
            RefreshTree();
            SetButtons();
        }

        private void bbiDeleteX_ItemClick(object sender, ItemClickEventArgs e)
        {
            PostChanges();

            TreeListNode node = tlDrawings.FocusedNode;
            if (node == null) return;

            Guid nodeGid = new Guid(node.GetValue(tlcId).ToString());
            // Nodes unknown to the model are ignored.
            DrawingTreeNode drawingNode = m_DrawingsTree.GetNodeOnId(nodeGid);
            if (drawingNode == null) return;

            // Pending edits are saved before any delete action runs.
            m_DrawingsTree.Save();

            switch (GetNodeType(node))
            {
                case DrawingTreeNodeType.dtntDrawing:
                    // If the drawing delete action reports false, the handler returns without
                    // reloading the tree.
                    if (!new ObroRel.Actions.Project.DeleteDrawingAction(OperationId, m_Action.Proj).PerformAction(string.Format("DrawingGID={0}", nodeGid)))
                        return;
                    break;
                case DrawingTreeNodeType.dtntMeasurementSheet:
                case DrawingTreeNodeType.dtntRebarSheet:
                    // Closes any open editor page for the sheet before the sheet itself is
                    // deleted.
                    m_MainFrmOps.ClosePage(m_MainFrmOps.DocsContainer.FormIsOpen(nodeGid.ToString()));
                    new ObroRel.Actions.Project.DeleteSheetAction(OperationId, m_Action.Proj).PerformAction(string.Format("SheetGID={0}", nodeGid));
                    break;
                case DrawingTreeNodeType.dtntDirectory:
                    // A folder whose GetMaxBranchPos is above 0 triggers the FolderCannotBeDeleted
                    // message before the delete call.
                    if (m_Action.Proj.Services.ProjectsHostServices.GetMaxBranchPos(nodeGid) > 0)
                        ilLIB.MessageExceptionRsrc("FolderCannotBeDeleted");

                    m_Action.Proj.Services.ProjectsHostServices.DeleteFolder(nodeGid);
                    break;
                default: break;
            }

            // Reloads the model and rebinds the tree so deleted nodes disappear.
            m_DrawingsTree.Refresh(m_DrawingsTreeMode, false);
            RefreshTree();
            SetButtons();
        }

        /// <summary>
        /// Attached only in selection mode by PrepareForm; double-click behaves like OK.
        /// </summary>
        private void tlDrawings_DoubleClick(object sender, System.EventArgs e)
        {
            GetSelection();
        }
    }


}
