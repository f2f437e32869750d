/*
 * Presents a modal editor for the measurement tree held by a Msrmnts2dEditTree, binding its
 * MsrmntsTreeNodes to a DevExpress TreeList by Id and ParentId with Guid.Empty as the root. Only
 * rows of Measurement node type can be edited; folder, drawing and worksheet rows get a blanking
 * editor, a default background and a cancelled editor, and Enter on them jumps to the next cell.
 * The toolbar buttons act on the tree through NodesIterator operations: fill down, renumber by a
 * spreadsheet formula, and save, which closes with OK only after the descriptions pass
 * CheckDescriptions. EditMsrmnts builds the form with the data-carrying constructor and shows it.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using EvaluateOnXls;
using ObroRel.Msrmnts2d;
using ILVSLib;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars.Docking;
using System.Resources;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using static ILVSLib.EvalOnXlsFrm;

namespace ObroRel.Project.PanelControls.Actions
{
	public partial class MsrmntsEditFrm : ilForm
	{
		#region Members
		/// <summary>
		/// The tree being edited; RefreshTree binds its MsrmntsTreeNodes and CheckDescriptions
		/// groups the same collection.
		/// </summary>
		public Msrmnts2dEditTree m_Msrmnts2dEditTree;

		/// <summary>
		/// Image indexes stay -1 until SetupImages looks them up in the bar manager's image list
		/// during Load.
		/// </summary>
		private int m_FolderImageId = -1;
		private int m_DrawingImageId = -1;
		private int m_MeasurementImageId = -1;
		private int m_MeasurementsSheetImageId = -1;

		public ProjectDomain m_Proj;

		#endregion

		/// <summary>
		/// Returns true only when the dialog closes with OK, which only a save that passes
		/// CheckDescriptions sets; the form is disposed before returning.
		/// </summary>
		public static bool EditMsrmnts(ProjectDomain proj, Msrmnts2dEditTree msrmnts2dEditTree)
		{
			using (MsrmntsEditFrm msrmntsEditDlg = new MsrmntsEditFrm(proj,msrmnts2dEditTree))
			{
                return (msrmntsEditDlg.ShowDialog(ilLIB.MainForm) == DialogResult.OK);
			}
		}

		/// <summary>
		/// Leaves m_Proj and m_Msrmnts2dEditTree null, while Load dereferences the tree, so showing
		/// the form needs the other constructor.
		/// </summary>
		public MsrmntsEditFrm()
		{
			InitializeComponent();
		}

		public MsrmntsEditFrm(ProjectDomain proj, Msrmnts2dEditTree msrmnts2dTree) : base(proj.OperationId)
        {
            InitializeComponent();

			m_Proj = proj;
			m_Msrmnts2dEditTree = msrmnts2dTree;

			// Clicks on this popup item reach HandleDXItemOnClick, which rebinds the tree
			// afterwards.
			PrepareDXPopupMenuItem(tlMsrmntsEdit, "ResetLayout");
		}

		public override void SetControlsLayoutVersion()
		{
			base.SetControlsLayoutVersion();
			FrmLayoutVersion = "109FFF88-FAD1-446F-A444-CAD3A3FE7645";
		}

		protected override void HandleDXItemOnClick(object sender, EventArgs args)
		{
			base.HandleDXItemOnClick(sender, args);
			// Rebinding after the base handles a popup item restores the data, the ascending Pos
			// sort and the fully expanded nodes.
			RefreshTree();
		}

		/// <summary>
		/// True only for a Measurement row focused in the LineWeight or Color column; a null
		/// focused node gives node type 0.
		/// </summary>
		private bool m_EnableFillDown => NodeType(tlMsrmntsEdit.FocusedNode)==(int)MsrmntTreeNodeType.Measurement && (tlMsrmntsEdit.FocusedColumn == tlcLineWeight || tlMsrmntsEdit.FocusedColumn == tlcClr);

		private void MsrmntsEditFrm_Load(object sender, EventArgs e)
		{
			// The layout is saved under the same "Extraxion" key in MsrmntsEditFrm_FormClosing.
			ilLIB.RestoreControlLayout(this, "Extraxion");
			PrepareControls(bmMsrmntsEdit,null,null,false);
			tlMsrmntsEdit.OptionsMenu.ShowExpandCollapseItems = false;
			tlMsrmntsEdit.KeyDown += TlMsrmntsEdit_KeyDown;
			
			// Fills the line weight combo items before the tree is bound, so the LineWeight column
			// can show them.
			MeasurementSettings.BuildLineWeights(riLineWeights);

			SetupImages();
			SetupTree();
			RefreshTree();
		}

		/// <summary>
		/// Enter on a read-only row moves to the next visible column; with four visible columns,
		/// Enter on index 3 moves to the next row and back to column 0.
		/// </summary>
		private void TlMsrmntsEdit_KeyDown(object sender, KeyEventArgs e)
		{
			TreeList tl = sender as TreeList;
			if(e.KeyData == Keys.Return)
			{
				if(CellIsReadOnly(tl.FocusedNode))
				{
					int ndx = tl.FocusedColumn.VisibleIndex;
					if (ndx == tl.VisibleColumns.Count - 1)
					{
						tl.MoveNext();
                        tl.FocusedColumn = tl.VisibleColumns[0];
                    }
					else
                        tl.FocusedColumn = tl.VisibleColumns[ndx + 1];

                }
			}

        }

        private void MsrmntsEditFrm_FormClosing(object sender, FormClosingEventArgs e)
		{
			ilLIB.SaveControlLayout(this, "Extraxion");
		}
		private void SetupImages()
		{
			ImageList imgList = bmMsrmntsEdit.Images as ImageList;
			// Loads the four keyed images; the indexes below are found by key, so their order in
			// this list does not matter.
			ResourceMngr.RsrcMngr.LoadImages(imgList, "FolderDrawing_16;MeasurementItem_16;SheetNode_16;DrawingNode_16");
			m_FolderImageId = imgList.Images.IndexOfKey("FolderDrawing_16");
			m_DrawingImageId = imgList.Images.IndexOfKey("DrawingNode_16");
			m_MeasurementsSheetImageId = imgList.Images.IndexOfKey("SheetNode_16");
			m_MeasurementImageId = imgList.Images.IndexOfKey("MeasurementItem_16");
		}
		private void SetupTree()
		{
			// RefreshTree sets the same keys again whenever it rebinds.
			tlMsrmntsEdit.KeyFieldName = "Id";
			tlMsrmntsEdit.ParentFieldName = "ParentId";
            tlMsrmntsEdit.RootValue = Guid.Empty;
            tlMsrmntsEdit.GetSelectImage += new GetSelectImageEventHandler(tlMsrmntsEdit_GetSelectImage);
			tlMsrmntsEdit.CustomNodeCellEdit += TlMsrmntsEdit_CustomNodeCellEdit;
			tlMsrmntsEdit.NodeCellStyle += tlMsrmntsEdit_NodeCellStyle;
			tlMsrmntsEdit.ShowingEditor += tlMsrmntsEdit_ShowingEditor;
			tlMsrmntsEdit.FocusedNodeChanged += tlMsrmntsEdit_FocusedNodeChanged;
			tlMsrmntsEdit.FocusedColumnChanged += tlMsrmntsEdit_FocusedColumnChanged;
		}

		private void tlMsrmntsEdit_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			SetButtons();
		}

		private void tlMsrmntsEdit_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			SetButtons();
		}

		/// <summary>
		/// Every non-Measurement row is read-only; a null node counts as editable.
		/// </summary>
		bool CellIsReadOnly(TreeListNode nd)
		{
			if (nd!=null)
			return (NodeType(nd) != (int)MsrmntTreeNodeType.Measurement);
			return false;
		}

		/// <summary>
		/// Read-only rows show every column except Descr through riDisabledCell, which blanks the
		/// text.
		/// </summary>
		private void TlMsrmntsEdit_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
		{
			if (CellIsReadOnly(e.Node))
			{
				if(e.Column.FieldName!=@"Descr")
					e.RepositoryItem = riDisabledCell;
			}
		}

		private void tlMsrmntsEdit_ShowingEditor(object sender, CancelEventArgs e)
		{
			// Cancels editing on read-only rows for all columns, Descr included, so their
			// description shows but cannot be changed.
			e.Cancel = CellIsReadOnly(tlMsrmntsEdit.FocusedNode);
		}

		private void tlMsrmntsEdit_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			if (CellIsReadOnly(e.Node))
				e.Appearance.BackColor = ilLIB.MainFrmIntfc.DefAppearance.BackColor;
		}

        private void riDisabledCell_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
            // Any value shown through this editor appears as empty text.
            e.DisplayText = string.Empty;
        }

        private void RefreshTree()
		{
 			try
			{
				tlMsrmntsEdit.BeginUpdate();
				// Detaching the source and clearing nodes before rebinding makes the tree rebuild
				// its nodes from the current collection.
				ilUIUtils.AssignDataSource(tlMsrmntsEdit, null);
				tlMsrmntsEdit.ClearNodes();
			    tlMsrmntsEdit.KeyFieldName = "Id";
			    tlMsrmntsEdit.ParentFieldName = "ParentId";
                tlMsrmntsEdit.RootValue = Guid.Empty;
                ilUIUtils.AssignDataSource(tlMsrmntsEdit,m_Msrmnts2dEditTree.MsrmntsTreeNodes);
                tlcPos.SortOrder = System.Windows.Forms.SortOrder.Ascending;
                tlMsrmntsEdit.ForceInitialize();
				tlMsrmntsEdit.ExpandAll();
				tlMsrmntsEdit.EndUpdate();
			    // These navigation options are set after EndUpdate, so each rebind reapplies them.
			    tlMsrmntsEdit.OptionsNavigation.EnterMovesNextColumn = true;
			    tlMsrmntsEdit.OptionsNavigation.AutoMoveRowFocus = true;
			    tlMsrmntsEdit.OptionsNavigation.UseTabKey = true;
                tlMsrmntsEdit.OptionsSelection.InvertSelection = true;
                tlcNodeType.OptionsColumn.ShowInCustomizationForm = false;
                tlcMsrmntType.OptionsColumn.ShowInCustomizationForm = false;
			}
			finally
			{
			}
		}

		private void tlMsrmntsEdit_GetSelectImage(object sender, GetSelectImageEventArgs e)
		{
			if (e.Node != null)
			{
				// A missing node type becomes -1, which matches no case, so no image is assigned.
				MsrmntTreeNodeType nt = (MsrmntTreeNodeType)e.Node.GetValue(tlcNodeType).ToInt(-1);
				switch (nt)
				{
					case MsrmntTreeNodeType.Folder:
						e.NodeImageIndex = m_FolderImageId;
						break;
					case MsrmntTreeNodeType.Drawing:
						e.NodeImageIndex = m_DrawingImageId;
						break;
					case MsrmntTreeNodeType.Worksheet:
						e.NodeImageIndex = m_MeasurementsSheetImageId;
						break;
					case MsrmntTreeNodeType.Measurement:
						MsrmntType mT = (MsrmntType)e.Node.GetValue(tlcMsrmntType).ToInt(0);
						// Only measurement types from Length to Angle inclusive, in enum order,
						// get the measurement image.
						if (mT >= MsrmntType.Length && mT <= MsrmntType.Angle)
							e.NodeImageIndex = m_MeasurementImageId;
                        break;
				}
			}
		}

		public int NodeType(TreeListNode nd)
		{
			if (nd != null)
			{
				return nd.GetValue(tlcNodeType).ToInt(0);
			}
            return 0;
        }

		/// <summary>
		/// For example, two measurements both described "Wall" under the same ParentId make strTest
		/// "Wall" and fail; the same text under different parents passes. CheckMsrmntNames runs
		/// only when no duplicate is found, and the message of any exception it throws becomes the
		/// shown text.
		/// </summary>
		private bool CheckDescriptions()
		{
			string strTest = string.Empty;
			var grouped = m_Msrmnts2dEditTree.MsrmntsTreeNodes.ToList().FindAll(msrmnt => msrmnt.NodeType == (int)MsrmntTreeNodeType.Measurement).GroupBy(x => new { x.Descr, x.ParentId }).Select(g => new { g.Key.Descr, g.Key.ParentId, Count = g.Count() });
			foreach (var group in grouped)
			{
				if (group.Count > 1)
				{
					strTest = group.Descr;
					break;
				}
			}

			if (string.IsNullOrEmpty(strTest))
			{
				try
				{
					tlMsrmntsEdit.BeginUpdate();
					Cursor.Current = Cursors.WaitCursor;
					CheckMsrmntNames msrmntNamesChecking = new CheckMsrmntNames(this);
					tlMsrmntsEdit.NodesIterator.DoOperation(msrmntNamesChecking);
				}
				catch (Exception ex)
				{
					strTest = ex.Message;
				}
				finally
				{
					Cursor.Current = Cursors.Default;
					tlMsrmntsEdit.EndUpdate();
				}
			}

			if (!string.IsNullOrEmpty(strTest))
			{
				ilLIB.MsgBox(ResourceMngr.GetStrRsrc("SameMsrmntsDescription") + @" (" + strTest + @")");
				return false;
			}

			return true;
		}

		private void bbiSave_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Writes a cell still being edited into the node before validation reads the
			// collection.
			tlMsrmntsEdit.PostEditor();
			tlMsrmntsEdit.CloseEditor();
			// Setting DialogResult closes the modal form; a failed check leaves it open after the
			// message.
			if (CheckDescriptions())
				DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		void bbiFillDown_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Repeats the condition SetButtons uses to enable the button, checked at click time.
			if (!m_EnableFillDown)
				return;

			tlMsrmntsEdit.PostEditor();
			tlMsrmntsEdit.CloseEditor();
            try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The operation gets the focused node and column as they are before iteration
				// starts.
				FillDownValues fillDownValOp = new FillDownValues(this,tlMsrmntsEdit.FocusedNode, tlMsrmntsEdit.FocusedColumn);
				tlMsrmntsEdit.BeginUpdate();
				tlMsrmntsEdit.NodesIterator.DoOperation(fillDownValOp);
				tlMsrmntsEdit.EndUpdate();
			}
			finally
            {
                Cursor.Current = Cursors.Default;
			}
        }

		void SetButtons()
		{
			bbiFillDown.Enabled = m_EnableFillDown;
		}

        private void bbiRenumber_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A null or empty formula leaves the tree unchanged.
            string strXlsFormula = GetXlsFormula(Guid.Empty, "Extraxion",Fields);
			if (!string.IsNullOrEmpty(strXlsFormula))
			{
                // Drops the Pos sort before renumbering; the next RefreshTree restores it.
                tlMsrmntsEdit.ClearSorting();
                MsrmntEditRenumber renumber = new MsrmntEditRenumber(this, tlcDescr, strXlsFormula);
                tlMsrmntsEdit.BeginUpdate();
                tlMsrmntsEdit.NodesIterator.DoOperation(renumber);
                tlMsrmntsEdit.EndUpdate();

            }
        }

        private List<EvalOnXlsAppFld> m_Fields = null;
        /// <summary>
        /// Built once and cached from resource rows of category Fields, ordered by Name: Code is
        /// the row's Name and Name its resource text.
        /// </summary>
        public List<EvalOnXlsAppFld> Fields
        {
            get
            {
                if (m_Fields == null)
                {
                    m_Fields = new List<EvalOnXlsAppFld>();
                    var fldRows = ResourceMngr.RsrcMngr.ResourceStrings.Select(@"Categ = 'Fields'", "Name Asc");
                    foreach (var fldRow in fldRows)
                        m_Fields.Add(new EvalOnXlsAppFld() { Code = fldRow["Name"].ToString(), Name = ResourceMngr.rsrcGetFromRow(fldRow) });
                }
                return m_Fields;
            }
        }
    }
}
