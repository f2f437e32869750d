/*
 * Dialog for starting a measurement. The user focuses a sheet in a drawings tree and picks a
 * measurement type, and after OK the caller reads MeasurementType, SheetGID, DrawingGID and
 * CustomMeasurementGID. The tree is bound to the project's DrawingsTree nodes and is rebuilt by
 * RefreshTree at construction and after the add-drawing action. OK is enabled only while a sheet
 * node has focus. sbOK_Click then checks the sheet lock and the type before setting DialogResult.
 * Radio value 5 enables a combo of library measurements, and the chosen entry is mapped back to a
 * GID and a type.
 */
using BaseControlsLib;

using ObroRel.Actions.Project;
using ObroRel.Drawing;
using static ObroRel.Utilities.exnServices;

using ILLIB.Resources;
using ILStandardLIB;

using ILVSLib;

using RsrcMngr.ExnResourceManager;
using static RsrcMngr.ResourceMngr;


using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;

using HostServices;

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;

namespace ObroRel
{
   public class NewMsrmnt2dFrm : ilForm
   {
      public int MeasurementType { get; set; }
      public Guid CustomMeasurementGID { get; set; }

      /// <summary>
      /// Computed from the current focus on each read, not stored. It is Guid.Empty unless the
      /// focused node is a sheet.
      /// </summary>
      public Guid SheetGID
      {
         get
         {
            return (GetNodeType(tlDrawings.FocusedNode) == DrawingTreeNodeType.dtnSheet) ? new Guid(tlDrawings.FocusedNode.GetValue(tlcId).ToString()) : Guid.Empty;
         }
      }
      /// <summary>
      /// Reloads the project's sheet table on every read and looks up the focused sheet. Zero or
      /// several matches give Guid.Empty, as does having no sheet focused.
      /// </summary>
      public Guid DrawingGID
      {
         get
         {
            if (SheetGID == Guid.Empty) return Guid.Empty;

            DataTable dtSheets = m_Proj.Services.ProjectsHostServices.LoadSheets(OperationId, null, null); 
            DataRow[] aRows = dtSheets.Select(String.Format("SheetGID = '{0}'", SheetGID));
            if (aRows.Length == 1) return new Guid(aRows[0]["DrawingGID"].ToString());
            else return Guid.Empty;
         }
      }

      //Private Variables
      private ProjectDomain m_Proj = null;
      private DrawingOperationMode m_Dom;
      private ObroRel.Drawing.DrawingsTree m_DrawingsTree;

      //ImageList   
      private ImageList m_Images;
      private int m_FolderImgId;
      private int m_DrawingImgId;
      private int m_SheetImgId;

      private System.ComponentModel.IContainer components = null;
      private SimpleButton sbCancel;
      private SimpleButton sbOK;
      private RadioGroup rbMeasurementType;
      private LabelControl lblDrawings;
      private LabelControl labelControl2;
      private ComboBoxEdit cbCustomMeasurements;
      private SimpleButton sbAddDrawing;
      private TreeList tlDrawings;
      private TreeListColumn tlcDescr;
      private TreeListColumn tlcPos;
      private TreeListColumn tlcType;
      private TreeListColumn tlcId;
      private TreeListColumn tlcParentId;
      private TreeListColumn tlcOriginalPath;

      //Constructor
      public NewMsrmnt2dFrm(ProjectDomain proj, Int32 msrmntType, DrawingOperationMode dom):base(proj.OperationId)
      {
         InitializeComponent();

         m_Proj = proj;
         m_Dom = dom;

         PrepareControls(null, null, null, false);
         rbMeasurementType.EditValue = msrmntType;

         //The drawings tree
         RefreshTree();

         //The custom measurements
         CustomMeasurementGID = Guid.Empty;
         cbCustomMeasurements.Properties.Items.Clear();
         // Only descriptions are listed. sbOK_Click maps the chosen text back to a row, so
         // duplicate descriptions resolve to the first matching row.
         foreach (DataRow rMeasurement in ExnAppServices.Lib.Measurements.Rows) cbCustomMeasurements.Properties.Items.Add(rMeasurement["MSRMNTDescr"].ToString());
         // The combo starts disabled whatever type was passed in. Only a later radio change
         // re-evaluates it.
         cbCustomMeasurements.Enabled = false;

         //Images
         m_Images = RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(null, "FolderDrawing_16;DrawingNode_16;SheetNode_16"); 
         // IndexOfKey returns -1 for a key that did not load, and that -1 then becomes the node
         // image index.
         m_FolderImgId  = m_Images.Images.IndexOfKey("FolderDrawing_16");
         m_DrawingImgId = m_Images.Images.IndexOfKey("DrawingNode_16");
         m_SheetImgId   = m_Images.Images.IndexOfKey("SheetNode_16");
         tlDrawings.SelectImageList = m_Images;
         tlDrawings.GetSelectImage += new GetSelectImageEventHandler(TlDrawings_GetSelectImage);

         tlDrawings.FocusedNodeChanged += new FocusedNodeChangedEventHandler(TlDrawings_FocusedNodeChanged);

         // Sets the initial OK state for whatever node has focus after the tree was built.
         SetButtons();
      }

      private void TlDrawings_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
      {
         SetButtons();
      }

      private void SetButtons()
      {
         sbOK.Enabled = (GetNodeType(tlDrawings.FocusedNode) == DrawingTreeNodeType.dtnSheet);
      }

      private DrawingTreeNodeType GetNodeType(TreeListNode node)
      {
         // The Type column value is cast directly, so bound nodes must store a DrawingTreeNodeType
         // there. A null node maps to dtnInvalidNode, so callers need no null check.
         if (node != null)    return (DrawingTreeNodeType)node.GetValue(tlcType);
         else                 return DrawingTreeNodeType.dtnInvalidNode;
      }

      private void TlDrawings_GetSelectImage(object sender, GetSelectImageEventArgs e)
      {
         // Any other node type keeps the default image index.
         switch(GetNodeType(e.Node))
         {
            case DrawingTreeNodeType.dtnDrawing:
               e.NodeImageIndex = m_DrawingImgId;
               break;

            case DrawingTreeNodeType.dtnSheet:
            case DrawingTreeNodeType.dtnConstructionProposal:
               e.NodeImageIndex = m_SheetImgId;
               break;

            case DrawingTreeNodeType.dtnGroup:
               e.NodeImageIndex = m_FolderImgId;
               break;
         }
      }

      /// <summary>
      /// Unbinds and clears the tree and sets Id/ParentId as key and parent fields, with the
      /// project GID as the root value. It then binds a freshly built DrawingsTree in
      /// measurement-sheets mode, sorts by Pos and expands everything. The finally block ends the
      /// update and restores the cursor even if loading throws.
      /// </summary>
      private void RefreshTree()
      {
         Cursor crsBackup = Cursor.Current;
         try
         {
            Cursor.Current = Cursors.WaitCursor;
            tlDrawings.BeginUpdate();
            tlDrawings.AssignDataSource(null);
            tlDrawings.ClearNodes();
            tlDrawings.KeyFieldName = "Id";
            tlDrawings.ParentFieldName = "ParentId";
            tlDrawings.RootValue = m_Proj.ProjGID;

            m_DrawingsTree = new DrawingsTree(m_Proj, DrawingsTreeMode.dtmMsrmntSheets);
            tlDrawings.AssignDataSource(m_DrawingsTree.BindingNodes);
            tlDrawings.ForceInitialize();
            tlcPos.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            tlDrawings.ExpandAll();
         }
         finally
         {
            tlDrawings.EndUpdate();
            Cursor.Current = crsBackup;
         }
      }

      /// <summary>
      /// Checks run in order: a sheet has focus, the sheet can be locked, then the type is valid.
      /// Each later check runs only while Msg is still empty, so only the first failure is shown.
      /// </summary>
      private void sbOK_Click(object sender, EventArgs e)
      {
         string Msg = "";

         Int32 msrmntType = (Int32)rbMeasurementType.EditValue;

         if (GetNodeType(tlDrawings.FocusedNode) != DrawingTreeNodeType.dtnSheet)
         {
            Msg = RsrcMngr.ResourceMngr.GetStrRsrc("NoDrawingSelected");
         }
         else
         {
            string sDocLockingMsg = ""; 
            // CanLockData returning false means the sheet is locked. Its ref message is inserted
            // into the error text. Building the document code reads DrawingGID, which reloads the
            // sheet table.
            Boolean bSheetLocked = (!m_Proj.Services.CanLockData(DataItem.diSHEET, m_Proj.Services.DocCode(m_Proj.ProjGID, DrawingGID, SheetGID), ref sDocLockingMsg));
            if (bSheetLocked) Msg = String.Format(RsrcMngr.ResourceMngr.GetStrRsrc("DataAreLocked"), sDocLockingMsg);
         }

         if (Msg == "")
         {
            // For a custom measurement, the library type is shifted by one. For example,
            // MSRMNTType 2 yields msrmntType 3, and an unparsable value gives 0 + 1 = 1.
            if (msrmntType == 5)
            {
               if (cbCustomMeasurements.EditValue == null) Msg = RsrcMngr.ResourceMngr.GetStrRsrc("CustomeMeasurementNotSelected");
               else
               {
                  // Apostrophes are doubled so the description forms a valid DataTable.Select
                  // string literal.
                  DataRow[] rMeasurements = ExnAppServices.Lib.Measurements.Select(String.Format("MSRMNTDescr = '{0}'", cbCustomMeasurements.EditValue.ToString().Replace("'", "''")));
                  if (rMeasurements.Length > 0)
                  {
                     CustomMeasurementGID = new Guid(rMeasurements[0]["MSRMNTGID"].ToString());
                     msrmntType = ilLIB.ToInt(rMeasurements[0]["MSRMNTType"].ToString(), 0) + 1;
                  }
                  else Msg = RsrcMngr.ResourceMngr.GetStrRsrc("CustomeMeasurementNotSelected");
               }
            }
            else if ((msrmntType < 1) || (msrmntType > 4)) Msg = RsrcMngr.ResourceMngr.GetStrRsrc("MeasurementTypeNotDefined");
         }

         // On failure the dialog stays open. On success MeasurementType is set before
         // DialogResult, so it is ready when the modal dialog closes.
         if (Msg != "") MessageBox.Show(Msg);
         else
         {
            MeasurementType = msrmntType;
            DialogResult = DialogResult.OK;
         }
      }

      private void rbMeasurementType_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Only value 5 enables the custom-measurement combo.
         cbCustomMeasurements.Enabled = ((int)rbMeasurementType.EditValue == 5);
      }

      private void cbCustomMeasurements_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
      {
         // A null value is displayed as empty text.
         if (e.Value != null) e.DisplayText = e.Value.ToString();
         else                 e.DisplayText = "";
      }

      private void sbAddDrawing_Click(object sender, EventArgs e)
      {
         EditDrawingsTreeAction drAction = new EditDrawingsTreeAction(OperationId, m_Proj, DrawingsTreeMode.dtmMsrmntSheets);
         drAction.PerformAction(null);

         // Rebuilds the tree so drawings added by the action appear.
         RefreshTree();
      }

      private void NewMsrmnt2dFrm_Load(object sender, EventArgs e)
      {
         tlDrawings.OptionsMenu.ShowExpandCollapseItems = false;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer layout. sbCancel closes the dialog through its DialogResult, while sbOK has none,
      /// so whether the dialog closes is decided in sbOK_Click.
      /// </summary>
      private void InitializeComponent()
      {
         sbCancel = new SimpleButton();
         sbOK = new SimpleButton();
         rbMeasurementType = new RadioGroup();
         lblDrawings = new LabelControl();
         labelControl2 = new LabelControl();
         cbCustomMeasurements = new ComboBoxEdit();
         sbAddDrawing = new SimpleButton();
         tlDrawings = new TreeList();
         tlcDescr = new TreeListColumn();
         tlcPos = new TreeListColumn();
         tlcType = new TreeListColumn();
         tlcId = new TreeListColumn();
         tlcParentId = new TreeListColumn();
         tlcOriginalPath = new TreeListColumn();
         ((System.ComponentModel.ISupportInitialize)rbMeasurementType.Properties).BeginInit();
         ((System.ComponentModel.ISupportInitialize)cbCustomMeasurements.Properties).BeginInit();
         ((System.ComponentModel.ISupportInitialize)tlDrawings).BeginInit();
         SuspendLayout();
         // 
         // ttcCommon
         // 
         ttcCommon.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(161)));
         ttcCommon.Appearance.Options.UseFont = true;
         // 
         // sbCancel
         // 
         sbCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
         sbCancel.DialogResult = DialogResult.Cancel;
         sbCancel.Location = new Point(508, 317);
         sbCancel.Name = "sbCancel";
         sbCancel.Size = new Size(75, 23);
         sbCancel.TabIndex = 9;
         sbCancel.Text = "¢êõñï";
         // 
         // sbOK
         // 
         sbOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
         sbOK.Location = new Point(414, 317);
         sbOK.Name = "sbOK";
         sbOK.Size = new Size(75, 23);
         sbOK.TabIndex = 8;
         sbOK.Text = "OK";
         sbOK.Click += new EventHandler(sbOK_Click);
         // 
         // rbMeasurementType
         // 
         rbMeasurementType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
         rbMeasurementType.Location = new Point(414, 35);
         rbMeasurementType.Name = "rbMeasurementType";
         rbMeasurementType.Properties.Items.AddRange(new RadioGroupItem[] {
            new RadioGroupItem(1, "Tåìá÷ßùí"),
            new RadioGroupItem(2, "ÌÞêïõò"),
            new RadioGroupItem(3, "ÅðéöÜíåéáò"),
            new RadioGroupItem(4, "¼ãêïõ"),
            new RadioGroupItem(5, "ÅéäéêÝò ìåôñÞóåéò")});
         rbMeasurementType.Size = new Size(169, 155);
         rbMeasurementType.TabIndex = 11;
         rbMeasurementType.SelectedIndexChanged += new EventHandler(rbMeasurementType_SelectedIndexChanged);
         // 
         // lblDrawings
         // 
         lblDrawings.Location = new Point(13, 13);
         lblDrawings.Name = "lblDrawings";
         lblDrawings.Size = new Size(31, 13);
         lblDrawings.TabIndex = 12;
         lblDrawings.Text = "Ó÷Ýäéá";
         // 
         // labelControl2
         // 
         labelControl2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
         labelControl2.Location = new Point(414, 16);
         labelControl2.Name = "labelControl2";
         labelControl2.Size = new Size(42, 13);
         labelControl2.TabIndex = 13;
         labelControl2.Text = "ÌÝôñçóç";
         // 
         // cbCustomMeasurements
         // 
         cbCustomMeasurements.Location = new Point(414, 207);
         cbCustomMeasurements.Name = "cbCustomMeasurements";
         cbCustomMeasurements.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
         cbCustomMeasurements.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
         cbCustomMeasurements.Size = new Size(169, 20);
         cbCustomMeasurements.TabIndex = 14;
         cbCustomMeasurements.CustomDisplayText += new CustomDisplayTextEventHandler(cbCustomMeasurements_CustomDisplayText);
         // 
         // sbAddDrawing
         // 
         sbAddDrawing.Location = new Point(245, 9);
         sbAddDrawing.Name = "sbAddDrawing";
         sbAddDrawing.Size = new Size(150, 23);
         sbAddDrawing.TabIndex = 15;
         sbAddDrawing.Text = "Add drawing";
         sbAddDrawing.ToolTip = "Add drawing";
         sbAddDrawing.Click += new EventHandler(sbAddDrawing_Click);
         // 
         // tlDrawings
         // 
         tlDrawings.Columns.AddRange(new TreeListColumn[] {
            tlcDescr,
            tlcPos,
            tlcType,
            tlcId,
            tlcParentId,
            tlcOriginalPath});
         tlDrawings.Cursor = Cursors.Default;
         tlDrawings.Location = new Point(12, 38);
         tlDrawings.Name = "tlDrawings";
         tlDrawings.OptionsBehavior.Editable = false;
         tlDrawings.OptionsSelection.InvertSelection = true;
         tlDrawings.Size = new Size(391, 302);
         tlDrawings.TabIndex = 16;
         // 
         // tlcDescr
         // 
         tlcDescr.Caption = "Description";
         tlcDescr.FieldName = "Descr";
         tlcDescr.Name = "tlcDescr";
         tlcDescr.Visible = true;
         tlcDescr.VisibleIndex = 0;
         tlcDescr.Width = 212;
         // 
         // tlcPos
         // 
         tlcPos.Caption = "Pos";
         tlcPos.FieldName = "Pos";
         tlcPos.Name = "tlcPos";
         tlcPos.Width = 126;
         // 
         // tlcType
         // 
         tlcType.Caption = "Type";
         tlcType.FieldName = "Type";
         tlcType.Name = "tlcType";
         // 
         // tlcId
         // 
         tlcId.Caption = "Id";
         tlcId.FieldName = "Id";
         tlcId.Name = "tlcId";
         // 
         // tlcParentId
         // 
         tlcParentId.Caption = "ParentId";
         tlcParentId.FieldName = "ParentId";
         tlcParentId.Name = "tlcParentId";
         // 
         // tlcOriginalPath
         // 
         tlcOriginalPath.Caption = "OriginalPath";
         tlcOriginalPath.FieldName = "OriginalPath";
         tlcOriginalPath.Name = "tlcOriginalPath";
         // 
         // NewMsrmnt2dFrm
         // 
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new Size(602, 354);
         ControlBox = false;
         Controls.Add(tlDrawings);
         Controls.Add(sbAddDrawing);
         Controls.Add(cbCustomMeasurements);
         Controls.Add(labelControl2);
         Controls.Add(lblDrawings);
         Controls.Add(rbMeasurementType);
         Controls.Add(sbCancel);
         Controls.Add(sbOK);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         Name = "NewMsrmnt2dFrm";
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterScreen;
         Text = "ÍÝá ìÝôñçóç";
         Load += new EventHandler(NewMsrmnt2dFrm_Load);
         ((System.ComponentModel.ISupportInitialize)rbMeasurementType.Properties).EndInit();
         ((System.ComponentModel.ISupportInitialize)cbCustomMeasurements.Properties).EndInit();
         ((System.ComponentModel.ISupportInitialize)tlDrawings).EndInit();
         ResumeLayout(false);
         PerformLayout();
      }
   }
}
