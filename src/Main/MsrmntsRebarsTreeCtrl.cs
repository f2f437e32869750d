/*
 * Runs the rebar-measurement panel: a tree bound to Proj.RebarsTree.Nodes4View whose nodes, by
 * their NodeType column, are folders (0), drawings (1), sheets (2), structural elements (3) and
 * rebar elements (4), plus toolbar and popup commands and side editors. Focus changes go through
 * DoFocusedNode, which picks a detail tab or the floating RebarElmntExFrm, loads the shared
 * GlobalRebarElmnt and highlights its figure in the open document. Commands that change a sheet
 * first call GoToSheet, which opens the focused node's sheet through HandleTreeClick and checks
 * that it is editable, then hand the work to the current OperationModeRebars or document
 * controller. The docked RebarElmntCtrl and the copy inside the floating form show the same
 * element and are saved, posted and enabled together. Project and sheet notifications refresh the
 * tree, checkboxes and focus, while flags such as m_SkipFocusingNode, m_SavingProject and
 * m_Loading stop nested focus, save and reload passes.
 */
namespace ObroRel.Main
{
  using System;
  using System.Data;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using ampHost;
  using DevExpress.XtraBars;
  using DevExpress.XtraTreeList.Nodes;
  using DevExpress.XtraEditors;
  using DevExpress.XtraTab;
  using DevExpress.XtraTreeList;
  using DevExpress.Data.Extensions;
  using ObroRel;
  using ObroRel.Actions.Actions;
  using ObroRel.Actions.Actions.MsrmntActions;
  using ObroRel.Actions.Actions.MsrmntActions.Rebars;
  using ObroRel.Actions.Project;
  using ObroRel.Drawing;
  using ObroRel.Main;
  using ObroRel.Measurements.OperationsMode.Rebars;
  using ObroRel.Msrmnts2d;
  using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
  using ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms;
  using ObroRel.OperationsMode;
  using ObroRel.Project;
  using ObroRel.Utilities;
  using static ObroRel.Utilities.exnServices;
  using HostServices;
  using ILVSLib;
  using ILVSLib.Args;
  using Licensing;
  using RsrcMngr;
  using VectorDraw.Professional.vdCollections;
  using VectorDraw.Professional.vdFigures;

  /// <summary>
  /// Tree panel for rebar measurements; layout, toolbar and notification plumbing come from
  /// MainTreeCtrl, and this class adds the node-type rules, commands and rebar-element editors.
  /// </summary>
  public class MsrmntsRebarsTreeCtrl : MainTreeCtrl
  {
    #region Controls

    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDescr;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcNodeType;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcId;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentId;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcVisible;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcClr;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcValue;
    private DevExpress.XtraTab.XtraTabControl xtcRebarsTree;
    private DevExpress.XtraTab.XtraTabPage xtpStrctrlElmnt;
    private DevExpress.XtraTab.XtraTabPage xtpDrawing;
    private DevExpress.XtraTab.XtraTabPage xtpSheet;
    private DevExpress.XtraVerticalGrid.PropertyGridControl pgcStrctrlElmnt;
    private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit1;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow categoryRow1;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erDescr;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erColor;
    private DevExpress.XtraVerticalGrid.PropertyGridControl pgcDrawing;
    private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit2;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crDrawing;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erDrawingTitle;
    private DevExpress.XtraVerticalGrid.PropertyGridControl pgcSheet;
    private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit3;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crSheet;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erSheetTitle;
    public PopupMenu ppRebarsSE;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcCode;
    public PopupMenu ppRebarsSubSE;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcPos;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSheetId;
    private DevExpress.XtraTab.XtraTabPage xtpRebarElmnt;
    
    /// <summary>
    /// Created lazily on first read, so every helper that touches it (EnableRebarElmnt, PostEditor,
    /// UpdateRebarElmntsCtrl, DoFocusedNode) may build the form. ClearRebarElmntExFrm only drops
    /// the reference, so the next read builds a fresh form.
    /// </summary>
    public RebarElmntExFrm RebarElmntExFrm
    {
      get
      {
        if (m_RebarElmntExFrm == null)
          m_RebarElmntExFrm = new RebarElmntExFrm(OperationId, this);

        return m_RebarElmntExFrm;
      }
    }

    #endregion

    /// <summary>
    /// Returns the same string as SccAuxName: the shared control prefix followed by the name of the
    /// dpRebars panel.
    /// </summary>
    protected override string TreeAuxName
    {
      get { return ILStandardLIB.ilStandardLIB.CtrlAuxName + Project.ProjectPanel.dpRebars.ToString(); }
    }

    protected override string SccAuxName
    {
      get { return ILStandardLIB.ilStandardLIB.CtrlAuxName + Project.ProjectPanel.dpRebars.ToString(); }
    }

    protected override string LayoutVersion
    {
      get { return "2BE719CC-D754-4060-84E1-FBBDACD12378"; }
    }
    
    /// <summary>
    /// Offset that separates the sub-element buttons from the top-level ones built in AddButtons.
    /// The first library row gets Id 101 and its sub variant Id 1101, and AddStrcrlElmnt treats any
    /// id above 1000 as the sub variant.
    /// </summary>
    private const int m_SubSECntrBase = 1000;
    /// <summary>
    /// Set while SaveProject runs so that a save triggered from inside the save returns at once.
    /// </summary>
    private bool m_SavingProject = false;
    /// <summary>
    /// SetupTree can run more than once, and this flag keeps the tree handlers from being attached
    /// twice.
    /// </summary>
    private bool m_EventRegistered = false;
    /// <summary>
    /// Image indexes stay -1 until SetupImages finds the keys in the bar manager's image list.
    /// </summary>
    private int m_FolderImageId = -1;
    private int m_DrawingImageId = -1;
    private int m_SheetImageId = -1;
    private int m_StructuralElementImageId = -1;
    private int m_ElementImageId = -1;


    #region Rebar element

    /// <summary>
    /// Remembers whether the floating rebar-element form should come back the next time a rebar
    /// element is focused.
    /// </summary>
    private bool m_RebarElmntExFrm_WasOpen = false;
    private RebarElmntCtrl m_RebarElmntCtrl = null;
    private RebarElmntExFrm m_RebarElmntExFrm = null;

    #endregion

    private System.ComponentModel.IContainer components = null;

    #region Constructors

    /// <summary>
    /// Designer constructor: it skips Init, so no docked rebar-element control is created.
    /// </summary>
    public MsrmntsRebarsTreeCtrl()
      : base() 
    {
      InitializeComponent();
    }

    public MsrmntsRebarsTreeCtrl(ProjectUIController projUIController)
      : base(projUIController)
    {
      InitializeComponent();
      Init();
    }

    /// <summary>
    /// Starts with every detail tab hidden and the split showing only the tree; DoFocusedNode
    /// reveals the one page a node needs.
    /// </summary>
    private void Init()
    {
      xtcRebarsTree.Visible = true;
      for (int i = 0; i < xtcRebarsTree.TabPages.Count; i++)
        xtcRebarsTree.TabPages[i].PageVisible = false;

      // The three property grids only display node data.
      pgcStrctrlElmnt.OptionsBehavior.Editable = false;
      pgcDrawing.OptionsBehavior.Editable = false;
      pgcSheet.OptionsBehavior.Editable = false;

      // Docked editor that fills the rebar-element tab; the floating form holds its own
      // RebarElmntCtrl.
      m_RebarElmntCtrl = new RebarElmntCtrl(this, true);
      xtpRebarElmnt.Controls.Add(m_RebarElmntCtrl);
      m_RebarElmntCtrl.Dock = DockStyle.Fill;
      
      sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
    }

    /// <summary>
    /// Toggles the rebar-element editor between the floating form and the docked tab, and stores
    /// the choice in m_RebarElmntExFrm_WasOpen so later focus changes keep it.
    /// </summary>
    public void SetRebarElmntView()
    {
      if (RebarElmntExFrm.Visible)
      {
        // Passing storeState true with isVisible false records the form as closed, so
        // DoFocusedNode docks the editor for the next rebar element too.
        HideRebarElmntExFrm(true, false);
        sccMainTree.PanelVisibility = SplitPanelVisibility.Both;
        xtpRebarElmnt.PageVisible = true;
      }
      else
      {
        ShowRebarElmntExFrm();
        sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
        xtpRebarElmnt.PageVisible = false;
      }
    }

    #endregion

    /// <summary>
    /// The Visible checkbox can take focus only on structural-element nodes whose SheetId equals
    /// the sheet open in the current document; on every other node it stays unfocusable.
    /// </summary>
    protected override void SetVisibilityColumnFocus(TreeListNode node)
    {
      if (node != null)
        tlcVisible.OptionsColumn.AllowFocus = (ilLIB.ToInt(node.GetValue(tlcNodeType), -1) == 3) && 
          ProjUIController.CurDocCtrl != null && 
          node.GetValue(tlcSheetId).ToString() == ProjUIController.CurDocCtrl.SheetGID;
    }

    /// <summary>
    /// Keeps the docked and floating grids in step; both are switched off while a drawing operation
    /// runs.
    /// </summary>
    private void EnableRebarElmnt(bool enable)
    {
      m_RebarElmntCtrl.pgcRebarElmnt.Enabled = enable; 
      RebarElmntExFrm.RebarElmntCtrl.pgcRebarElmnt.Enabled = enable; 
    }

    /// <summary>
    /// Commits any value still being typed in either grid, so it reaches the rebar element before a
    /// drawing operation or save reads it.
    /// </summary>
    private void PostEditor()
    {
      m_RebarElmntCtrl.pgcRebarElmnt.PostEditor();
      RebarElmntExFrm.RebarElmntCtrl.pgcRebarElmnt.PostEditor(); 
    }

    /// <summary>
    /// Pushes the shared GlobalRebarElmnt.RebarElmnt into both editors after it is loaded or its
    /// row changes.
    /// </summary>
    private void UpdateRebarElmntsCtrl()
    {
      m_RebarElmntCtrl.SetRebarElmnt(GlobalRebarElmnt.RebarElmnt);
      RebarElmntExFrm.RebarElmntCtrl.SetRebarElmnt(GlobalRebarElmnt.RebarElmnt);
    }

    /// <summary>
    /// Loads measurement msrmntId's rebar element reId into the shared GlobalRebarElmnt for the
    /// current document; saveExisting is passed through to Load, then both editors are refreshed.
    /// </summary>
    public void LoadRebarElmnt(Guid msrmntId, Guid reId, bool saveExisting)
    {
      GlobalRebarElmnt.Load(OperationId, Proj, msrmntId, reId, ProjUIController.CurDoc, false, saveExisting);
      UpdateRebarElmntsCtrl();
    }

    private void tlMain_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      DoFocusedNode(e.Node);
    }

    /// <summary>
    /// storeState decides whether isVisible is written to m_RebarElmntExFrm_WasOpen; calls that
    /// pass false only hide the form and keep the stored choice.
    /// </summary>
    private void HideRebarElmntExFrm(bool storeState, bool isVisible = true)
    {
      if (storeState) m_RebarElmntExFrm_WasOpen = isVisible;
      if (RebarElmntExFrm.Visible) RebarElmntExFrm.Hide();
    }

    /// <summary>
    /// Records the choice before showing, so the form reappears on later rebar-element focus even
    /// if it is hidden meanwhile.
    /// </summary>
    private void ShowRebarElmntExFrm()
    {
      m_RebarElmntExFrm_WasOpen = true;
      if (!RebarElmntExFrm.Visible)
      {
        // Shown owned by the main form, which is then activated again so keyboard focus stays
        // there rather than on the floating form.
        RebarElmntExFrm.Show(ilLIB.MainForm);
        ilLIB.MainForm.Activate();
      }
    }

    /// <summary>
    /// Central handler for focus changes: hides the detail area when nothing is focused, otherwise
    /// picks the detail page for the node type, loads the rebar element when needed, places its
    /// editor and highlights the figure. BeginUpdate/EndUpdate in try/finally keeps the tab control
    /// from repainting halfway, including on the early returns.
    /// </summary>
    private void DoFocusedNode(TreeListNode node)
    {
      // Set while LoadRebarElmnt and the refocus below run, so focus events they raise do not
      // start a second pass.
      if (m_SkipFocusingNode) return;

      if (node == null) xtcRebarsTree.Visible = false;
      else
      {
        this.SetVisibilityColumnFocus(node);
        try
        {
          xtcRebarsTree.BeginUpdate();

          xtcRebarsTree.Visible = true;
          XtraTabPage xtpNew = null;
          XtraTabPage xtpCur = xtcRebarsTree.SelectedTabPage;

          // Root nodes have no parent, so parentId stays Guid.Empty; a rebar element with an empty
          // parent is then skipped.
          Guid id = new Guid(node.GetValue(tlcId).ToString()),
               parentId = node.ParentNode != null ? new Guid(node.GetValue(tlcParentId).ToString()) : Guid.Empty;

          // Leaving the rebar-element page saves its pending edits before another element can
          // replace the shared GlobalRebarElmnt.
          if (xtpCur == xtpRebarElmnt) SaveProject();

          // A node that is not in Nodes4View leaves the current page as it was.
          int i = Proj.RebarsTree.Nodes4View.FindIndex(s => s.Id == id);
          if (i < 0) return;

          MsrmntRebarsTreeNode rn = Proj.RebarsTree.Nodes4View[i];
          switch (rn.NodeType)
          {
            // Structural element: its tree node object is shown in the read-only grid.
            case 3:
              xtpNew = xtpStrctrlElmnt;
              pgcStrctrlElmnt.SelectedObject = rn;
              break;
            case 4:
              if (parentId == Guid.Empty) return;
              xtpNew = xtpRebarElmnt;
              
              try
              {
                // LoadRebarElmnt can cause tree focus events; with the flag set they return at
                // once from this method.
                m_SkipFocusingNode = true;
                LoadRebarElmnt(parentId, id, true);

                // The node is looked up again by key and refocused if needed, so the highlight
                // below uses the node now in the tree.
                node = tlMain.FindNodeByKeyID(id);
                if (node != tlMain.FocusedNode) 
                  tlMain.SetFocusedNode(node);
              }
              finally { m_SkipFocusingNode = false; }
              
              break;
          }

          if (xtpNew != null)
          {
            if (xtpNew == xtpRebarElmnt)
            {
              // The floating form is reused when it is already up or was open last time; the split
              // then shows only the tree, otherwise the element is edited in the docked tab.
              if (RebarElmntExFrm.Visible || m_RebarElmntExFrm_WasOpen)
              {
                sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
                ShowRebarElmntExFrm();
              }
              else
                sccMainTree.PanelVisibility = SplitPanelVisibility.Both;

              // The docked tab is hidden whenever the floating form is visible, so the element is
              // never edited in both places at once.
              xtpNew.PageVisible = !RebarElmntExFrm.Visible;
            }
            else
            {
              sccMainTree.PanelVisibility = SplitPanelVisibility.Both;
              xtpNew.PageVisible = true;
              
              // Other pages hide the floating form without changing m_RebarElmntExFrm_WasOpen, so
              // it returns on the next rebar element.
              HideRebarElmntExFrm(false, true);
            }
          }
          else
          {
            // Node types with no detail page (folders, drawings, sheets) show just the tree.
            sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
            HideRebarElmntExFrm(false, true);
          }

          // Hidden after the new page is made visible, so the tab control always has a page to
          // select.
          if ((xtpCur != null) && (xtpCur != xtpNew)) 
            xtpCur.PageVisible = false;

          HighLightFigure(node);
        }
        finally
        {
          xtcRebarsTree.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Clears any earlier highlight in the current document; for a rebar-element node it then finds
    /// the layer whose MSRMNTGID XProp equals the node's ParentId and highlights the first figure
    /// on it whose MREId matches the node Id (ignoring case) and whose MREFigType is "1".
    /// </summary>
    private void HighLightFigure(TreeListNode node)
    {
      if (ProjUIController.CurDocCtrl == null) return;

      exnExtensions.ClearHighlighted(ProjUIController.CurDoc);
      if (node == null) return;

      int nodeType = ilLIB.ToInt(node.GetValue(tlcNodeType), -1);
      if (nodeType == 4)
      {
        VectorDraw.Professional.vdPrimaries.vdLayer layer = exnExtensions.GetLayerOnXProp(ProjUIController.CurDoc, "MSRMNTGID", node.GetValue(tlcParentId).ToString());
        if (layer == null) return;

        Guid _MREId = new Guid(node.GetValue(tlcId).ToString());
        vdEntities vdFigures = layer.GetReferenceObjects();
        foreach (VectorDraw.Professional.vdPrimaries.vdFigure fig in vdFigures)
          if (String.Compare(_MREId.ToString(), exnExtensions.GetXPropStr(fig, "MREId"), true) == 0 && exnExtensions.GetXPropStr(fig, "MREFigType") == "1")
          {
            ProjUIController.CurDocCtrl.HighlightFigure(fig.Id, true);
            break;
          }
      }
    }

    /// <summary>
    /// Registers every command with bmMain, fills the two structural-element popups from the
    /// library table, then builds the Tools toolbar and the tree's context menu from the same
    /// ButtonLink list.
    /// </summary>
    public override void AddButtons()
    {
      List<BarButton> buttons = new List<BarButton>
      {
        new BarButtonExn{ Id = 1, Item = BarMngrItem.bbiFolderDrawing, Category = BarMngrCateg.ProjectIsOpen.ToString() },
        new BarButtonExn{ Id = 2, Item = BarMngrItem.bbiEdit__DrawingProperties, Category = BarMngrCateg.ProjectIsOpen.ToString() },
        
        new BarButtonExn{ Id = 4, Item = BarMngrItem.bbiOpenDocument__Sheet, Category = BarMngrCateg.FocusedNodeIsSheet.ToString() },
        
        new BarButtonExn{ Id = 7, Item = BarMngrItem.bbiEdit2__Measurement, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new BarButton{ Id = 9, Name = "bbiDuplicateMeasurement", Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        new BarButtonExn{ Id = 10, Item = BarMngrItem.bbiDeleteX__Measurement, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
  
        new BarButtonExn{ Id = 13, Item = BarMngrItem.bbiCheckAll, Category = BarMngrCateg.SheetIsOpen.ToString() },
        new BarButtonExn{ Id = 14, Item = BarMngrItem.bbiUnCheckAll, Category = BarMngrCateg.SheetIsOpen.ToString() },
        
        new BarButtonExn{ Id = 19, Item = BarMngrItem.bbiExpand__Tree, Category = BarMngrCateg.ProjectIsOpen.ToString()},
        new BarButtonExn{ Id = 20, Item = BarMngrItem.bbiCollapse__Tree, Category = BarMngrCateg.ProjectIsOpen.ToString() },
  
        new BarButtonExn{ Id = 21, Item = BarMngrItem.bbiAssignMeasurementToItems, Category = BarMngrCateg.FocusedNodeIsMeasurement.ToString() },
        
        new BarButtonExn{ Id = 22, Item = BarMngrItem.bbiAddRebar, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Caption, Type = bbType.SplitDropDown },
        new BarButtonExn{ Id = 31, Item = BarMngrItem.bbiMeasureBar, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Caption },
        new BarButtonExn{ Id = 32, Item = BarMngrItem.bbiSelectBar, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Caption },
        new BarButtonExn{ Id = 33, Item = BarMngrItem.bbiShapeFromLibrary, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Caption },
        
        new BarButtonExn{ Id = 24, Item = BarMngrItem.bbiSubStrcrlElmnt, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Standard},
        new BarButtonExn{ Id = 25, Item = BarMngrItem.bbiAddStrctrlElmnt, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Standard },

        new BarButtonExn{ Id = 26, Item = BarMngrItem.bbiMoveUp, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Standard },
        new BarButtonExn{ Id = 27, Item = BarMngrItem.bbiMoveDown, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Standard },

        new BarButtonExn{ Id = 28, Item = BarMngrItem.bbiRebuildCodes, Category = BarMngrCateg.ProjectIsOpen.ToString(), PaintStyle = bbPaintStyle.Standard },
        
        new BarButtonExn{ Id = 29, Item = BarMngrItem.bbiTest, Category = BarMngrCateg.ProjectIsOpen.ToString() }
      };

      // Library buttons are numbered from 101, so bb_ItemClick can route every Id above 100 to
      // AddStrcrlElmnt. Each row gives two buttons with the same caption and SEId tag: Id 101 for
      // a top-level element and 1101 (m_SubSECntrBase + 101) for a sub-element.
      int id = 100;
      foreach (System.Data.DataRow row in ObroRel.Utilities.exnServices.ExnAppServices.Lib.StrctrlElmnts.Rows)
      {
        id++;
        buttons.Add(new BarButton
        {
          Id = id,
          Name = "bbiRebarsSE__" + id.ToString(),
          Category = BarMngrCateg.ProjectIsOpen.ToString(),
          PaintStyle = bbPaintStyle.Standard,
          Caption = row["SEDescr"].ToString(),
          Tag = new Guid(row["SEId"].ToString())
        });
        buttons.Add(new BarButton
        {
          Id = m_SubSECntrBase + id,
          Name = "bbiRebarsSubSE__" + id.ToString(),
          Category = BarMngrCateg.ProjectIsOpen.ToString(),
          PaintStyle = bbPaintStyle.Standard,
          Caption = row["SEDescr"].ToString(),
          Tag = new Guid(row["SEId"].ToString())
        });
      }

      // All buttons share bb_ItemClick, which switches on the Id set in the list above.
      BarButton.AddToBarManager(bmMain, buttons.ToArray(), bb_ItemClick);
      this.ppRebarsSE.Manager = this.bmMain;
      this.ppRebarsSubSE.Manager = this.bmMain;
      // The popups are filled by name prefix, so only the library buttons land in them.
      foreach (BarItem bi in bmMain.Items)
        if (bi.Name.StartsWith("bbiRebarsSE__")) ppRebarsSE.AddItem(bi);
        else if (bi.Name.StartsWith("bbiRebarsSubSE__")) ppRebarsSubSE.AddItem(bi);

      //Set as drop down buttons
      foreach (string s in new string[] { "bbiAddStrctrlElmnt", "bbiSubStrcrlElmnt" })
      {
        // The two add buttons open the popups instead of running a command, which is why their Ids
        // 24 and 25 do nothing in bb_ItemClick.
        BarButtonItem bb = GetButton(s) as BarButtonItem;
        bb.ActAsDropDown = true;
        bb.ButtonStyle = BarButtonStyle.DropDown;
        if (s == "bbiAddStrctrlElmnt") bb.DropDownControl = ppRebarsSE;
        else bb.DropDownControl = ppRebarsSubSE;
      }    
      
      // The sub-element button is also the last group of the top-level popup, so sub-elements can
      // be reached from there.
      ppRebarsSE.AddItem(GetButton("bbiSubStrcrlElmnt")).BeginGroup = true;
      
      // Order of this list is the toolbar order; BeginGroup draws a separator before a link, and
      // ButtonId 22 carries the three add-bar methods as its drop-down items.
      List<ButtonLink> blinks = new List<ButtonLink>
      {
        new ButtonLink { ButtonId = 1 },
        new ButtonLink { ButtonId = 2 },
        new ButtonLink { ButtonId = 4 },
        
        new ButtonLink { ButtonId = 7, BeginGroup = true },
        new ButtonLink { ButtonId = 9},
        new ButtonLink { ButtonId = 25, BeginGroup = true },
        
        new ButtonLink { ButtonId = 22, BeginGroup = true, Items = new ButtonLink[] { new ButtonLink { ButtonId = 31 }, new ButtonLink { ButtonId = 32 }, new ButtonLink { ButtonId = 33 } } },
        
        new ButtonLink { ButtonId = 26 },
        new ButtonLink { ButtonId = 27 },
        new ButtonLink { ButtonId = 28 },
        
        new ButtonLink { ButtonId = 10, BeginGroup = true },
        new ButtonLink { ButtonId = 13, BeginGroup = true },
        new ButtonLink { ButtonId = 14 },
        new ButtonLink { ButtonId = 29 }
      };

      // The toolbar gets the list as it stands here; the inserts below change only the popup.
      ButtonLink.AddToBar(bmMain.Bars["Tools"], blinks, null);

      // The list then holds 14 links, so index 12 is ButtonId 14 and the assign command is placed
      // just before it in the popup.
      blinks.Insert(12, new ButtonLink { ButtonId = 21 });
      blinks[0].BeginGroup = true;
      // Expand and Collapse head the popup, and the separator set on the former first link keeps
      // them apart from the rest.
      blinks.Insert(0, new ButtonLink { ButtonId = 19 });
      blinks.Insert(1, new ButtonLink { ButtonId = 20 });
      ButtonLink.AddToPopup(ppMain, blinks);
     
      // The test command is only shown in developer mode.
      bmMain.Items["bbiTest"].Visibility = ilLIB.DevMode ? BarItemVisibility.Always : BarItemVisibility.Never;
    }

    /// <summary>
    /// Saves the docked rebar-element editor before any command, so the command sees its latest
    /// values.
    /// </summary>
    private void bb_ItemClick(object sender, ItemClickEventArgs e)
    {
      m_RebarElmntCtrl.Save(false);

      // Library structural-element buttons: Id 101 and up adds a top-level element, above 1000 a
      // sub-element; the Tag holds the library SEId.
      if (e.Item.Id > 100)
      {
        if (e.Item.Tag != null)  AddStrcrlElmnt(new Guid(e.Item.Tag.ToString()), e.Item.Id);
      }
      else
        switch (e.Item.Id)
        {
          //DrawingMngmt
          case 1: new EditDrawingsTreeAction(OperationId, Proj, DrawingsTreeMode.dtmRebarSheets).PerformAction(null); break; 
          
          case 2: EditDrawingProperties(); break;
          case 4: GoToSheet(false); break;
          
          case 7: EditMeasurement(); break;
          case 9: DuplicateMeasurement(CurId(tlMain.FocusedNode, 3)); break;
          case 10: DeleteMeasurement(); break;

          case 13: SetMsrmntsSelection(true); break;
          case 14: SetMsrmntsSelection(false); break;

          case 19: tlMain.ExpandAll(); break;
          case 20: tlMain.CollapseAll(); break;
          // Ids 22, 24 and 25 only open their drop-downs.
          case 22: break;
          
          case 31: this.AddBar(RebarsMeasuringMethood.rmmDrawingLine); break;
          case 32: this.AddBar(RebarsMeasuringMethood.rmmSelectingFigure); break;
          case 33: this.AddBar(RebarsMeasuringMethood.rmmLibraryFigure); break;

          case 24: break;
          case 25: break;

          case 26: 
          case 27: 
            MoveNode(e.Item.Id == 26); 
            break;        

          case 28: RebuildCodes(); break;
          
          case 29: Test(); break;

          // Any other Id goes to ilLIB.ThrowExceptionNIY.
          default: ilLIB.ThrowExceptionNIY(""); break;
        }
    }

    /// <summary>
    /// Developer command: appends a suffix to the Descr of the focused node's data item in
    /// Nodes4View.
    /// </summary>
    private void Test()
    {
      string s = tlMain.FocusedNode.GetValue(tlcDescr).ToString();
      MsrmntRebarsTreeNode n = Proj.RebarsTree.Nodes4View.Where(t => t.Id == new Guid(tlMain.FocusedNode.GetValue(tlcId).ToString())).First();
      n.Descr = s + "12345";      
    }

    /// <summary>
    /// The id comes from CurId(..., 3), so duplicating from a rebar-element node duplicates its
    /// structural element.
    /// </summary>
    private void DuplicateMeasurement(Guid msrmntId)
    {
      if (!GoToSheet(true)) return;
      if (ProjUIController.CurDocCtrl != null) ProjUIController.CurDocCtrl.DuplicateMsrmnt(msrmntId);
    }

    /// <summary>
    /// Renumbers rebar codes below the focused sheet or structural element; drawing nodes are
    /// refused.
    /// </summary>
    private void RebuildCodes()
    {
      if (tlMain.FocusedNode == null) return;

      int t = ilLIB.ToInt(tlMain.FocusedNode.GetValue(tlcNodeType), -1);
      if (t == 1) return;                 

      if (!GoToSheet(true)) return;
      if (ProjUIController.CurDocCtrl == null) return;

      object prefix = "";
      // Asks for the first code; a cancelled prompt ends the command.
      if (!InputValueFrm.GetValue(ResourceMngr.rsrcGetMessage("FirstCode"), ResourceMngr.rsrcGetMessage("FirstCode"), "S", false, -1, ref prefix)) return;
      
      string s = prefix.ToString().Trim(),
             p = "";
      int n = 1;
      // IsRebarCodeFormatValid splits the input into a prefix p and a start number n; a format it
      // rejects, or a start of zero or less, goes to the WrongRebarCodeFormat message.
      if (!MeasurementSettings.IsRebarCodeFormatValid(s, true, ref p, ref n) || n <= 0)
        ilLIB.MessageExceptionRsrc("WrongRebarCodeFormat");

      try
      {
        Cursor.Current = Cursors.WaitCursor;
        
        List<TreeListNode> ss = new List<TreeListNode>();
        ss.Add(tlMain.FocusedNode);
        // Node type 2 resolves to the sheet itself, and a structural element resolves to the sheet
        // above it.
        Guid sheetId = CurId(tlMain.FocusedNode, 2);
        try
        {
          // The last argument tells RebuildCodes whether a single structural element (type 3) was
          // chosen rather than a whole sheet.
          Proj.RebarsTree.RebuildCodes(OperationId, sheetId, List.GetNodes(tlMain, ss), p, n, t == 3);
          // Other views are told that this project's sheets changed; StoreSheets=0 is passed as
          // the notification data.
          HostServices.Notifications.NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.pdncSheetsChanged, Proj.ProjGID, "StoreSheets=0"));
        }
        catch (Exception ex) { ilLIB.MsgBox(ex.Message); }
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Sorting is reset to the Pos column first, so the tree order matches the positions Move
    /// changes.
    /// </summary>
    private void MoveNode(bool moveUp)
    {
      tlMain.ClearSorting();
      tlcPos.SortOrder = SortOrder.Ascending;

      if (tlMain.FocusedNode == null) return;

      int ntype = ilLIB.ToInt(tlMain.FocusedNode.GetValue(tlcNodeType), -1);
      // Only structural elements and rebar elements can be moved.
      if ((ntype != 4) && (ntype != 3)) return;

      if (!GoToSheet(true)) return;

      Guid id = new Guid(tlMain.FocusedNode.GetValue(tlcId).ToString());
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        // Move reorders Nodes4View; the tree is rebuilt from it and focus restored by key, since
        // rebuilding replaces the nodes.
        Proj.RebarsTree.Move(Proj.RebarsTree.Nodes4View, id, moveUp);

        UpdateTree(false);
        tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(id));
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Adds a measurement for library structural element libSEId on the open sheet, either at top
    /// level or under the focused structural element, then opens it for editing and focuses its
    /// node.
    /// </summary>
    private void AddStrcrlElmnt(Guid libSEId, int id)
    {
      if (!GoToSheet(true)) return;
      if (ProjUIController.CurDocCtrl == null) return;

      // Exactly one library row must match the SEId; any other count goes to ThrowExceptionSNH.
      DataRow[] r = ExnAppServices.Lib.StrctrlElmnts.Select(string.Format("SEId = '{0}'", libSEId));
      if (r.Length != 1) ilLIB.ThrowExceptionSNH("Lib SE not found");

      m_RebarElmntCtrl.Save(false);

      Guid reId = Guid.Empty;
      // Sub-element: the parent is the structural element at or above the focused node. If that
      // element is itself nested (its ParentId is not its SheetId), its own parent element is
      // used, and if that parent is not a structural element CurId gives Guid.Empty and nothing is
      // added.
      if (id > m_SubSECntrBase)
      {
        reId = this.CurId(tlMain.FocusedNode, 3);
        TreeListNode n = tlMain.FindNodeByKeyID(reId);
        if (n.GetValue(tlcParentId).ToString() != n.GetValue(tlcSheetId).ToString())
          reId = this.CurId(n.ParentNode, 3);
        if (reId == Guid.Empty) return;
      }
      else 
        reId = new Guid(CurOperationModeBase.m_DocCtrl.SheetGID);

      // The new measurement takes the library description as its text; the 100 is passed to
      // AddMeasurement as it stands.
      MsrmntRebars msrmnt = (CurOperationModeBase as OperationModeRebars).
        AddMeasurement(100, libSEId, reId, r[0]["SEDescr"].ToString()) as MsrmntRebars;
      
      (CurOperationModeBase as OperationModeRebars).EditMsrmnt(msrmnt, true);
      tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(msrmnt.MSRMNTGID));
    }

    /// <summary>
    /// Commits editor input and locks both grids while the interactive drawing operation runs; the
    /// finally block unlocks them even if it fails.
    /// </summary>
    private void ExecOnDrng(RebarsMeasuringMethood rebarsMeasuringMethood, ActionsList actionsList)
    {
      try
      {
        this.PostEditor();
        this.EnableRebarElmnt(false);

        (CurOperationModeBase as OperationModeRebars).DrawingOperation(GlobalRebarElmnt.RebarElmnt, rebarsMeasuringMethood, actionsList);
      }
      finally { this.EnableRebarElmnt(true); }
    }

    /// <summary>
    /// Adds a new bar under the structural element at or above the focused node, then lets the user
    /// draw, pick or load its shape with the chosen method.
    /// </summary>
    private void AddBar(RebarsMeasuringMethood rmm)
    {
      this.PostEditor();

      Guid reId = this.CurId(tlMain.FocusedNode, 3);
      if (reId == Guid.Empty) return;
      if (!GoToSheet(true)) return;
      if (ProjUIController.CurDocCtrl == null) return;

      // A separate actions list wrapped around the document's list collects the steps of this
      // addition.
      ActionsList actionsList = new MsrmntRebarsNewRebarElmntActionsList(ProjUIController.CurDocCtrl.ActionsList);

      // Focus moves to the new bar first, so DoFocusedNode loads it into GlobalRebarElmnt, the
      // element ExecOnDrng hands to DrawingOperation.
      Guid rebarId = (CurOperationModeBase as OperationModeRebars).AddBar(reId, actionsList);
      tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(rebarId));

      ExecOnDrng(rmm, actionsList);
      // Only after the drawing operation ends is the collected list added to its parent list.
      actionsList.ParentActionsList.Add(actionsList, null, false);
    }

    /// <summary>
    /// Deletes the focused structural element or rebar element and moves focus to the previous
    /// sibling or else the parent; when neither exists nothing is deleted.
    /// </summary>
    private void DeleteMeasurement()
    {
      if (tlMain.FocusedNode == null) return;

      int t = Convert.ToInt32(tlMain.FocusedNode.GetValue(tlcNodeType));
      if ((t != 3) && (t != 4)) return;  
      
      if (!GoToSheet(true)) return;
      if (ProjUIController.CurDocCtrl == null) return;

      TreeListNode nd = tlMain.FocusedNode.PrevNode;
      if (nd == null) nd = tlMain.FocusedNode.ParentNode;
      if (nd != null)
      {
        // Pending edits are saved before the delete.
        this.SaveProject();

        // For a rebar-element node this resolves to its structural element; the element's own Id
        // is read again below.
        Guid id = CurId(tlMain.FocusedNode, 3);
        if (t == 3)
        {
          // The document controller asks for confirmation itself and returns false when the user
          // declines.
          if (!ProjUIController.CurDocCtrl.DeleteMeasurement(id, "DeleteStructuralElement")) return;
        }
        else
        {
          if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRebarElement"), ResourceMngr.GetStrRsrc("ConfirmDelete"),
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
          
          // Rebar element: the owning measurement is loaded and asked to delete the element,
          // recording the step in the document's actions list.
          MsrmntRebars msrmnt = MsrmntBase.LoadMeasurement(this.OperationId, Proj, id, MsrmntClassType.Rebar, ProjUIController.CurDoc, null, null) as MsrmntRebars;
          msrmnt.DeleteRebarElement(ilLIB.o2g(tlMain.FocusedNode.GetValue(tlcId)), ProjUIController.CurDocCtrl.ActionsList);
        }
        
        // The neighbour is used only if it is still in this tree after the delete; it is refocused
        // by key and DoFocusedNode is run directly.
        if (nd.TreeList == tlMain)
        {
          tlMain.SetFocusedNode(tlMain.FindNodeByKeyID(nd.GetValue(tlcId)));
          DoFocusedNode(tlMain.FocusedNode);
        }
      }
    }

    /// <summary>
    /// Edits the structural element at or above the focused node; nothing happens above that level
    /// because CurId returns Guid.Empty.
    /// </summary>
    private void EditMeasurement()
    {
      Guid id = CurId(tlMain.FocusedNode, 3);
      if (!GoToSheet(true)) return;

      if (id != Guid.Empty)
        if (this.CurOperationModeBase != null) 
          this.CurOperationModeBase.EditMeasurement(id.ToString(), null);
    }

    private void EditDrawingProperties()
    {
      if (ProjUIController.IsDrawing) return;
      if (tlMain.FocusedNode == null) return;
      
      // CurId gives Guid.Empty for a level above the focused node, so a drawing node sends an
      // empty SheetGID.
      string prmtrs = string.Format("DrawingGID={0};SheetGID={1}", 
        this.CurId(tlMain.FocusedNode, 1).ToString(), 
        this.CurId(tlMain.FocusedNode, 2).ToString());

      new EditDrawingPropertiesAction(OperationId, Proj).PerformAction(prmtrs);
    }

    /// <summary>
    /// Opens the focused node's sheet and reports whether work can go on. With checkIfLocked true a
    /// sheet that is not editable refreshes the buttons and returns false; with false only a
    /// missing document fails.
    /// </summary>
    public bool GoToSheet(bool checkIfLocked)
    {
      if (ProjUIController.IsDrawing) return false;
      if (tlMain.FocusedNode == null) return false;
      this.HandleTreeClick(true);
      if (ProjUIController.CurDocCtrl == null) return false;

      // Editability is read from the project services for the sheet identified by project, drawing
      // and sheet GIDs.
      bool b = Proj.Services.GetObjectMode(DataItem.Sheet, Proj.Services.DocCode(Proj.ProjGID, new Guid(exnExtensions.DrawingGID(ProjUIController.CurDoc)), new Guid(ProjUIController.CurDocCtrl.SheetGID))) == ObjectUseMode.Editable;
      if (!b && checkIfLocked) { SetButtons(null); return false; }
      return true;
    }

    /// <summary>
    /// The next read of RebarElmntExFrm creates a new form.
    /// </summary>
    public void ClearRebarElmntExFrm()
    {
      m_RebarElmntExFrm = null;
    }

    /// <summary>
    /// Saves the docked editor, then closes the floating form and drops it so a later project gets
    /// a new one.
    /// </summary>
    protected override void ProjectClosing()
    {
      base.ProjectClosing();
      this.m_RebarElmntCtrl.Save(false);

      RebarElmntExFrm.Close();
      ClearRebarElmntExFrm();
    }

    /// <summary>
    /// Base save first, then the docked rebar-element editor; the flag turns a nested call into a
    /// no-op.
    /// </summary>
    protected override void SaveProject()
    {
      if (m_SavingProject) return;
      try
      {
        m_SavingProject = true;
        base.SaveProject();

        this.m_RebarElmntCtrl.Save(false);
      }
      finally { m_SavingProject = false; }
    }

    /// <summary>
    /// Walks from aNode (or the focused node) up to the nearest ancestor of the given node type,
    /// relying on types growing with depth. A rebar element (4) asked for 3 returns its parent
    /// element, asked for 2 it climbs through elements to the sheet; a structural element (3) asked
    /// for 4 returns Guid.Empty at once.
    /// </summary>
    private Guid CurId(TreeListNode aNode, int nodeType)
    {
      TreeListNode nn = aNode == null ? tlMain.FocusedNode : aNode;
      int ntype = nn == null ? 0 : ilLIB.ToInt(nn.GetValue(tlcNodeType), 0);

      while (ntype >= nodeType)
      {
        if (ntype == nodeType) return new Guid(nn.GetValue(tlcId).ToString());
        nn = nn.ParentNode;
        if (nn == null) break;
        ntype = ilLIB.ToInt(nn.GetValue(tlcNodeType), 0);
      }
      return Guid.Empty;
    }

    #region Handle tree
    
    /// <summary>
    /// Loads the five node images into the bar manager's image list and keeps their indexes for
    /// SetNodeImage; a key that is not found leaves -1.
    /// </summary>
    protected override void SetupImages()
    {
      ImageList il = bmMain.Images as ImageList;
      ResourceMngr.RsrcMngr.LoadImages(il, "Folder_16;StrcrlElmnt_16;SheetNode_16;DrawingNode_16;Rebar_16");
      m_FolderImageId = il.Images.IndexOfKey("Folder_16");
      m_DrawingImageId = il.Images.IndexOfKey("DrawingNode_16");
      m_StructuralElementImageId = il.Images.IndexOfKey("StrcrlElmnt_16");
      m_SheetImageId = il.Images.IndexOfKey("SheetNode_16");
      m_ElementImageId = il.Images.IndexOfKey("Rebar_16");
    }

    /// <summary>
    /// Binds nodes by Id and ParentId with Guid.Empty as the root value, so nodes whose ParentId is
    /// empty are top-level.
    /// </summary>
    protected override void SetupTree()
    {
      base.SetupTree();

      tlMain.KeyFieldName = "Id";
      tlMain.ParentFieldName = "ParentId";
      tlMain.RootValue = Guid.Empty;

      if (!m_EventRegistered)
      {
        this.tlMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeList_MouseDown);
        tlMain.DoubleClick += new EventHandler(tlMain_DoubleClick);
        tlMain.GetSelectImage += new GetSelectImageEventHandler(tlMain_GetSelectImage);
        tlMain.BeforeFocusNode += new BeforeFocusNodeEventHandler(tlMain_BeforeFocusNode);
        tlMain.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(tlMain_CustomDrawNodeCell);
        tlMain.AfterFocusNode += new NodeEventHandler(tlMain_AfterFocusNode);
        tlMain.FocusedNodeChanged += new FocusedNodeChangedEventHandler(tlMain_FocusedNodeChanged);
        
        riVisible.CheckedChanged += new EventHandler(riVisible_CheckedChanged);
        tlMain.CompareNodeValues += new CompareNodeValuesEventHandler(tlMain_CompareNodeValues);

        m_EventRegistered = true;
      }

      tlcVisible.OptionsColumn.ReadOnly = false;
      tlcVisible.OptionsColumn.AllowEdit = true;

      // Multi-select lets RebuildCodes hand several focused nodes to List.GetNodes.
      tlMain.OptionsSelection.MultiSelect = true;
    }

    /// <summary>
    /// Under the Descr column two rebar elements are ordered by Pos instead of text; equal Pos
    /// counts as smaller. Any other pair keeps the default comparison.
    /// </summary>
    private void tlMain_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
    {
      if (e.Column == tlcDescr)
      {
        int nt1 = Convert.ToInt32(e.Node1.GetValue(this.tlcNodeType));
        int nt2 = Convert.ToInt32(e.Node2.GetValue(this.tlcNodeType));
        if (nt1 == 4 && nt2 == 4)
          if (Convert.ToInt32(e.Node1.GetValue(this.tlcPos)) > Convert.ToInt32(e.Node2.GetValue(this.tlcPos)))
            e.Result = e.SortOrder == SortOrder.Ascending ? 1 : -1;
          else
            e.Result = e.SortOrder == SortOrder.Ascending ? -1 : 1;
      }
    }

    /// <summary>
    /// Rebuilds the tree from Proj.RebarsTree.Nodes4View. m_Loading blocks a rebuild started while
    /// one is running and is decremented in finally even on failure.
    /// </summary>
    protected override void UpdateTree(bool focusToTop)
    {
      if (m_Loading > 0) return;
      
      base.UpdateTree(focusToTop);

      try
      {
        m_Loading++;
        tlMain.BeginUpdate();
        // The data source is detached and nodes cleared before rebinding, so stale nodes are not
        // kept.
        ilUIUtils.AssignDataSource(tlMain, null);
        tlMain.ClearNodes();
        tlMain.KeyFieldName = "Id";
        tlMain.ParentFieldName = "ParentId";
        tlMain.RootValue = Guid.Empty;

        ilUIUtils.AssignDataSource(tlMain, Proj.RebarsTree.Nodes4View);

        // Sorting by Pos keeps siblings in their stored order.
        tlcPos.SortOrder = SortOrder.Ascending;

        tlMain.ForceInitialize();
        tlMain.ExpandAll();
        tlMain.EndUpdate();
        TreeListSorted = false;

        GoToFirstNode();

        // Columns that only carry keys and node types stay out of the column customization form.
        tlcId.OptionsColumn.ShowInCustomizationForm = false;
        tlcNodeType.OptionsColumn.ShowInCustomizationForm = false;
        tlcParentId.OptionsColumn.ShowInCustomizationForm = false;
        tlcPos.OptionsColumn.ShowInCustomizationForm = false;
        tlcSheetId.OptionsColumn.ShowInCustomizationForm = false;

        tlMain.OptionsSelection.InvertSelection = false;
      }
      finally
      {
        // After a rebuild only the tree is shown until a node is focused again.
        sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
        m_Loading--;
      }
    }

    /// <summary>
    /// Opens the sheet of the focused node and applies visibility to it; Set2Visible is the state
    /// wanted for a structural element. Returns false only when drawing or nothing is focused.
    /// </summary>
    private bool HandleTreeClick(bool Set2Visible)
    {
      if (ProjUIController.IsDrawing) return false;

      TreeListNode node = tlMain.FocusedNode;
      if (node == null) return false;
      
      int nodeType = ilLIB.ToInt(node.GetValue(tlcNodeType), -1);
      // Folders and drawings open no sheet and only get the highlight.
      if (nodeType > 1)
      {
        Cursor c = Cursor.Current;
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          m_CurFocusedNode = node;
          // The sheet id is the node's own Id for a sheet, its SheetId for a structural element
          // and its parent's SheetId for a rebar element.
          string sheetId = nodeType == 2 ? node.GetValue(tlcId).ToString() : nodeType == 3 ? node.GetValue(tlcSheetId).ToString() : node.ParentNode.GetValue(tlcSheetId).ToString();
          OpeningSheetResult rslt = this.ProjUIController.OpenSheet(sheetId, false, DrawingOperationMode.domRebars);
          // A sheet that could not be opened ends here without highlighting.
          if (rslt == OpeningSheetResult.osrNotOpened) return true;

          //Strcrl element Visibility
          if (nodeType != 2)
          {
            // The structural element whose layer is shown: the node itself, or a rebar element's
            // parent.
            string parentId = nodeType == 3 ? node.GetValue(tlcId).ToString() : node.GetValue(tlcParentId).ToString();

            // A sheet that was newly opened shows that measurement and reapplies every checkbox
            // state; on a sheet already open only the layer is toggled, and the checkbox is
            // updated directly when no layer changed.
            if (rslt == OpeningSheetResult.osrOpened)
            {
              this.ProjUIController.CurDocCtrl.ShowMeasurements(parentId);
              this.SetSheetMeasurementsVisibility(this.ProjUIController.CurDoc);
            }
            else
            {
              if (!this.ProjUIController.CurDocCtrl.SetLayerVisibility(parentId, Set2Visible))
                SetMeasurementVisibility(parentId, Set2Visible);
            }
          }
          else SetSheetMeasurementsVisibility(this.ProjUIController.CurDoc);
        }
        finally
        {
          m_CurFocusedNode = null;
          Cursor.Current = c;
        }
      }

      // A failed sheet opening has already returned, so the highlight follows a successful one.
      HighLightFigure(node);
      return true;
    }

    /// <summary>
    /// Writes 1 or 0 into the Visible cell of the node keyed by Id; the guard stops the write from
    /// reentering through visibility events.
    /// </summary>
    protected override void SetMeasurementVisibility(string Id, bool Set2Visible)
    {
      if (m_SettingMeasurementVisibility) return;
      try
      {
        int v = Set2Visible ? 1 : 0;
        m_SettingMeasurementVisibility = true;
        // The string id is converted to a Guid so it matches the tree's Guid keys.
        TreeListNode node = tlMain.FindNodeByKeyID(System.ComponentModel.TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(Id));
        if (node != null) node.SetValue(tlcVisible, v);
      }
      finally { m_SettingMeasurementVisibility = false; }
    }

    /// <summary>
    /// Switching drawing pages saves the project and the docked editor.
    /// </summary>
    protected override void DrawingSelectedPageChanged()
    {
      base.DrawingSelectedPageChanged();
      SaveProject();
    }

    protected override void SetNodeImage(DevExpress.XtraTreeList.GetSelectImageEventArgs e)
    {
      if (e.Node != null)
        switch (ilLIB.ToInt(e.Node.GetValue(tlcNodeType), -1))
        {
          case 0: e.NodeImageIndex = m_FolderImageId; break;
          case 1: e.NodeImageIndex = m_DrawingImageId; break;
          case 2: e.NodeImageIndex = m_SheetImageId; break;
          case 3: e.NodeImageIndex = m_StructuralElementImageId; break;
          case 4: e.NodeImageIndex = m_ElementImageId; break;
        }
    }

    /// <summary>
    /// Reads the focused node's type into msrmntNodeType (0 when none); only a structural element
    /// returns its Id and sets msrmntType to 101, every other type gives -1 and Guid.Empty.
    /// </summary>
    private Guid GetNodeSpec(ref int msrmntNodeType, ref int msrmntType)
    {
      msrmntType = -1;
      TreeListNode node = tlMain.FocusedNode;
      msrmntNodeType = (node == null) ? 0 : ilLIB.ToInt(node.GetValue(tlcNodeType), 0);

      if (msrmntNodeType == 3)
      {
        msrmntType = 101;
        return new Guid(node.GetValue(tlcId).ToString());
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Licence features decide whether duplicate, check-all and uncheck-all are shown; the assign
    /// command stays hidden.
    /// </summary>
    protected override void SetButtonsVisibility()
    {
      if (!ButtonsInitialized) return;
      base.SetButtonsVisibility();

      SetBtnVisibility("bbiDuplicateMeasurement", Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.CopyMsrmnt));
      SetBtnVisibility("bbiCheckAll", Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools));
      SetBtnVisibility("bbiUnCheckAll", Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.DrgnTools));
      SetBtnVisibility("bbiAssignMeasurementToItems", false);
    }

    /// <summary>
    /// Enables commands for the focused node. Category rules run first, and each later rule also
    /// needs the button's current Enabled state, so it can only narrow what the categories allowed.
    /// </summary>
    protected override void SetButtons(object prms = null)
    {
      if (!ButtonsInitialized) return;
      base.SetButtons(prms);

      if (!ProjUIController.IsDrawing)
      {
        // A node passed in prms is used only for the drawing-properties rule; the other rules read
        // the focused node through GetNodeSpec.
        TreeListNode node = !(prms is TreeListNode) ? tlMain.FocusedNode : prms as TreeListNode;

        int msrmntNodeType = 0, msrmntType = -1;
        Guid id = this.GetNodeSpec(ref msrmntNodeType, ref msrmntType);

        //Enable/Disable
        foreach (DevExpress.XtraBars.BarManagerCategory bc in this.bmMain.Categories)
        {
          foreach (BarItem bi in this.bmMain.Items)
          {
            // Only items visible at this point are enabled or disabled by category.
            if (bi.Visibility == BarItemVisibility.Always && bi.Category == bc)
              if (bc.Name == BarMngrCateg.SheetIsOpen.ToString())
                bi.Enabled = ProjUIController.CurDocCtrl != null;
              else if (bc.Name == BarMngrCateg.FocusedNodeIsMeasurement.ToString())
                bi.Enabled = msrmntNodeType >= 3;
              else if (bc.Name == BarMngrCateg.FocusedNodeIsSheet.ToString())
                bi.Enabled = msrmntNodeType == 2;
          }
        }

        //DrawingManagement
        SetBtnAbility("bbiEdit__DrawingProperties", node != null && msrmntNodeType != 0);
        SetBtnAbility("bbiOpenDocument__Sheet", msrmntNodeType >= 2);
        
        // Since only structural elements get a positive msrmntType, the tests msrmntType > 0 below
        // mean a type-3 node.
        SetBtnAbility("bbiEdit2__Measurement", GetButton("bbiEdit2__Measurement").Enabled && msrmntNodeType >= 3 &&
          !ProjUIController.MeasurementIsLocked(id));

        SetBtnAbility("bbiAssignMeasurementToItems", GetButton("bbiAssignMeasurementToItems").Enabled && ((msrmntType > 0 && ProjUIController.CurDocIsEditable) || (msrmntType == 0 && msrmntNodeType == 3)));
        SetBtnAbility("bbiDeleteX__Measurement", GetButton("bbiDeleteX__Measurement").Enabled && ((msrmntType > 0 || msrmntNodeType == 4)) && ProjUIController.CurDocIsEditable &&
          !ProjUIController.MeasurementIsLocked(id));

        SetBtnAbility("bbiDuplicateMeasurement", GetButton("bbiDuplicateMeasurement").Enabled && (msrmntType > 0 || msrmntNodeType == 4) && ProjUIController.CurDocIsEditable);
        SetBtnAbility("bbiRebuildCodes", GetButton("bbiRebuildCodes").Enabled && (msrmntNodeType == 2 || msrmntNodeType == 3) && ProjUIController.CurDocIsEditable);

        //Operations
        bool b = (msrmntNodeType == 4) || (msrmntNodeType == 3);

        // With & the button state is still evaluated on bools, giving the same result as &&.
        SetBtnAbility("bbiMoveUp", GetButton("bbiMoveUp").Enabled & b && ProjUIController.CurDocIsEditable);
        SetBtnAbility("bbiMoveDown", GetButton("bbiMoveDown").Enabled & b && ProjUIController.CurDocIsEditable);
        
        SetBtnAbility("bbiAddRebar", GetButton("bbiAddRebar").Enabled & b && ProjUIController.CurDocIsEditable);

        SetBtnAbility("bbiSubStrcrlElmnt", GetButton("bbiSubStrcrlElmnt").Enabled & b && ProjUIController.CurDocIsEditable);
        // A structural element can be added under a sheet as well as next to an element.
        SetBtnAbility("bbiAddStrctrlElmnt", GetButton("bbiAddStrctrlElmnt").Enabled && ((msrmntNodeType == 2) | b) && ProjUIController.CurDocIsEditable);
      }
    }

    #endregion

    #region Handle controls

    private void tlMain_GetSelectImage(object sender, GetSelectImageEventArgs e)
    {
      SetNodeImage(e);
    }

    private void tlMain_DoubleClick(object sender, EventArgs e)
    {
      HandleTreeClick(true);
    }

    /// <summary>
    /// Paints nodes of the sheet open in the current document with a lighter row colour and hides
    /// cells a node type does not use. Setting e.Handled true skips the default drawing of that
    /// cell.
    /// </summary>
    private void tlMain_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
      int nodeType = ilLIB.ToInt(e.Node.GetValue(tlcNodeType), -1);
      bool selectedNode = false;

      if (nodeType == 2 || nodeType == 3 || nodeType == 4)
      {
        string sheetId = nodeType == 2 ? e.Node.GetValue(tlcId).ToString() : nodeType == 3 ? e.Node.GetValue(tlcSheetId).ToString() : e.Node.ParentNode != null ? e.Node.ParentNode.GetValue(tlcSheetId).ToString() : "";
        // A rebar element without a parent node is painted with the defaults.
        if (sheetId == "") return;
        if (ProjUIController.CurDocCtrl != null && sheetId == ProjUIController.CurDocCtrl.SheetGID) selectedNode = true;
      }

      // Selected rows keep the selection colour.
      if (!e.Node.IsSelected && selectedNode)
      {
        //back color
        Color c = this.tlMain.ViewInfo.PaintAppearance.Row.BackColor;
        double d = 1.3;
        // Each channel is raised by 1.3 and capped at 230: a value of 100 becomes 130, while 200
        // would be 260 and is capped to 230.
        c = Color.FromArgb(Math.Min(230, (int)Math.Round(c.R * d)), Math.Min(230, (int)Math.Round(c.G * d)), Math.Min(230, (int)Math.Round(c.B * d)));
        e.Graphics.FillRectangle(new LinearGradientBrush(e.Bounds, c, c, LinearGradientMode.Horizontal), e.Bounds);
      }

      if (nodeType == 3)
      {
        if (e.Column == tlcValue)
        {
          object o = e.Node.GetValue(tlcValue);
          // Values of structural elements are formatted for display; a null value shows as empty
          // text.
          e.CellText = o == null ? "" : ilLIB.Num2View(o.ToString());
        }

        // A structural element shows its checkbox only when its sheet is open; rebar elements show
        // Descr, Value, Code and Pos, other nodes only Descr, Code and Pos.
        e.Handled = ((!selectedNode) && (e.Column == tlcVisible));
      }
      else if (nodeType == 4)
        e.Handled = ((e.Column != tlcDescr) && (e.Column != tlcValue) && (e.Column != tlcCode) && (e.Column != tlcPos));  
      else e.Handled = ((e.Column != tlcDescr) && (e.Column != tlcCode) && (e.Column != tlcPos));
    }

    private void tlMain_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
    {
      // Focus cannot move while a drawing operation runs.
      if (ProjUIController.IsDrawing) e.CanFocus = false;
    }

    private void tlMain_AfterFocusNode(object sender, NodeEventArgs e)
    {
      SetButtons();
    }

    /// <summary>
    /// Ending the edit commits the checkbox before HandleTreeClick opens the sheet and applies the
    /// checked state.
    /// </summary>
    private void riVisible_CheckedChanged(object sender, EventArgs e)
    {
      if (tlMain.FocusedNode == null) return;
      tlMain.EndCurrentEdit();
      HandleTreeClick((sender as CheckEdit).Checked);
    }

    protected override void AfterLoad()
    {
      base.AfterLoad();
      // Default splitter position is 60 percent of the split height: a 300-pixel split gives 180.
      int pos = Convert.ToInt32(sccMainTree.Height * 1.8 / 3);

      // Without a layout restored from the registry the default is applied; with one, it is used
      // only when the stored position is 0.
      if (!ilLIB.MainFrmIntfc.LayoutRestoredFromRegistry)
      {
        sccMainTree.FixedPanel = SplitFixedPanel.None;
        sccMainTree.SplitterPosition = pos;
      }
      else if (sccMainTree.SplitterPosition == 0)
        sccMainTree.SplitterPosition = pos;

      // Shows the details for whatever node is focused after loading.
      DoFocusedNode(tlMain.FocusedNode);
    }

    private void xtpRebarElmnt_VisibleChanged(object sender, EventArgs e)
    {
      // Hiding the rebar-element tab saves the docked editor.
      if ((m_RebarElmntCtrl != null) && !xtpRebarElmnt.PageVisible)
        m_RebarElmntCtrl.Save(false);
    }

    #endregion

    #region Handle Global Notifications

    /// <summary>
    /// data is a semicolon-separated token string: an MSRMNTGID token sets one node, otherwise a
    /// SheetGID token sets a sheet's elements, with IsVisible "1" meaning visible.
    /// </summary>
    private void SetMeasurementNodeVisibility(object data)
    {
      if (data == null) return;

      string id = Extensions.StringExtensions.ReadToken(data.ToString(), "MSRMNTGID", ";"),
             sheetId = Extensions.StringExtensions.ReadToken(data.ToString(), "SheetGID", ";");

      bool v = Extensions.StringExtensions.ReadToken(data.ToString(), "IsVisible", ";") == "1";
      if (id != "")
        SetMeasurementVisibility(id, v);
      else if (sheetId != "")
      {
        int i = v ? 1 : 0;
        TreeListNode n = tlMain.FindNodeByKeyID(System.ComponentModel.TypeDescriptor.GetConverter(Guid.Empty).ConvertFrom(sheetId));

        if (n != null)
        {
          tlMain.BeginUpdate();
          // The sheet's direct children and the structural elements one level under them are set;
          // deeper nodes are left as they are.
          for (int j = 0; j < n.Nodes.Count; j++)
          {
            n.Nodes[j].SetValue(tlcVisible, i);

            for (int k = 0; k < n.Nodes[j].Nodes.Count; k++)
            {
              TreeListNode n1 = n.Nodes[j].Nodes[k];
              if (ilLIB.ToInt(n1.GetValue(tlcNodeType), -1) == 3)
                n1.SetValue(tlcVisible, i);
            }
          }
          tlMain.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Focuses the node named by a notification; undo information of type RebarsUndoInfo supplies
    /// the rebar element id instead of FocusToNodeId.
    /// </summary>
    private void FocusNode(pncFocusNodeInfo info)
    {
      if (info == null) return;
      Guid id = !(info.UndoInfo is RebarsUndoInfo) ? info.FocusToNodeId : (info.UndoInfo as RebarsUndoInfo).REId;

      if (id == Guid.Empty) return;
      TreeListNode n = tlMain.FindNodeByKeyID(id);

      // When the node is not in the tree and nothing is focused, the first visible node is focused
      // and the buttons refreshed for it.
      if (n != null)
      { if (tlMain.FocusedNode != n)  tlMain.SetFocusedNode(n); }       
      else if (tlMain.FocusedNode == null)
      {
        n = tlMain.GetNodeByVisibleIndex(0);
        tlMain.SetFocusedNode(n);
        SetButtons(n);
      }
    }

    /// <summary>
    /// Drops the shared rebar element's layer when that layer belongs to the document being closed.
    /// </summary>
    private void ClearRebarElmntDocument(DocCtrl docCtrl)
    {
      if ((docCtrl != null) && 
          (GlobalRebarElmnt.RebarElmnt.Msrmnt != null) && 
          (GlobalRebarElmnt.RebarElmnt.Msrmnt.MSRMNTLayer != null))
      {
        if (GlobalRebarElmnt.RebarElmnt.Msrmnt.MSRMNTLayer.Document == docCtrl.vdDoc)
          GlobalRebarElmnt.RebarElmnt.Msrmnt.MSRMNTLayer = null;
      }
    }

    /// <summary>
    /// Handles only this project's view notifications and sheet notifications, and always returns
    /// true after the base class has seen the message.
    /// </summary>
    public override bool HandleNotification(INotificationMessage message)
    {
      base.HandleNotification(message);

      if (message is ProjectViewNotificationMessage)
      {
        ProjectViewNotificationMessage n = (message as ProjectViewNotificationMessage);
        if (n.ProjId == Proj.ProjGID)
        {
          switch (n.Code)
          {
            case ProjectViewNotificationCode.pncMsrmntInserted:
              // Only insertions flagged IsRebar rebuild this tree.
              if (n.Data != null && Extensions.StringExtensions.ReadToken(n.Data.ToString(), "IsRebar", ";") == "1")
                UpdateTree(true);
              break;

            case ProjectViewNotificationCode.pncMeasurementVisibility: SetMeasurementNodeVisibility(n.Data); break;
            case ProjectViewNotificationCode.pncFocusNode: this.FocusNode(n.Data as pncFocusNodeInfo); break;
            case ProjectViewNotificationCode.pncSheetAdded: this.SheetsAdded(n.Data, DrawingOperationMode.domRebars); break;
            
            // After a document operation, edits are saved and the checkbox focus rule is
            // reapplied.
            case ProjectViewNotificationCode.pncDocOperationEnd:
              SaveProject();
              SetVisibilityColumnFocus(tlMain.FocusedNode);
              break;

            // Saves before the shared rebar element is detached from the closing document.
            case ProjectViewNotificationCode.pncDocClosed:
              this.SaveProject();
 
              ClearRebarElmntDocument(n.Data as DocCtrl);
              break;

            // Only requests aimed at the rebars panel save and hide the floating form, keeping the
            // stored choice.
            case ProjectViewNotificationCode.pncUpdateTree:
              string s = n.Data == null ? "" : n.Data.ToString();
              if (s == Project.ProjectPanel.dpRebars.ToString())
              {
                SaveProject();
                HideRebarElmntExFrm(false, true);
              }
              break;

            case ProjectViewNotificationCode.pncProjectModeChanged:
              s = n.Data == null ? "" : n.Data.ToString();
              if (s == Project.ProjectPanel.dpRebars.ToString())
                DoFocusedNode(tlMain.FocusedNode);
              break;

            // Row updates refresh the editors only while the panel is visible.
            case ProjectViewNotificationCode.pncUpdateRow:
              if (this.Visible)
                this.UpdateRebarElmntsCtrl();
              break;
          }
        }
      }
      else if (message is SheetNotificationMessage)
        switch ((message as SheetNotificationMessage).Code)
        {
          // Sheet changes refresh the details only while the rebars panel is active.
          case DrawingNotificationCode.dncChangesToSheetMade:
          case DrawingNotificationCode.dncPECreated:
          case DrawingNotificationCode.dncPEReconstructed:
            if (ProjUIController.ActivePanel == Project.ProjectPanel.dpRebars)
              DoFocusedNode(tlMain.FocusedNode);
            break;
        }

      return true;
    }

    protected override bool HandleDelete()
    {
      // The Delete key acts only when the delete command is enabled for the focused node.
      if (GetButton("bbiDeleteX__Measurement").Enabled) DeleteMeasurement();
      return true;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup: NodeType, Id, ParentId, Pos and SheetId are data-only columns the code
    /// reads, and riVisible stores 1 and 0, the values SetMeasurementVisibility writes.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tlcDescr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcNodeType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcParentId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcVisible = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcClr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.xtcRebarsTree = new DevExpress.XtraTab.XtraTabControl();
      this.xtpStrctrlElmnt = new DevExpress.XtraTab.XtraTabPage();
      this.pgcStrctrlElmnt = new DevExpress.XtraVerticalGrid.PropertyGridControl();
      this.repositoryItemColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
      this.categoryRow1 = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erDescr = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erColor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.xtpDrawing = new DevExpress.XtraTab.XtraTabPage();
      this.pgcDrawing = new DevExpress.XtraVerticalGrid.PropertyGridControl();
      this.repositoryItemColorEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
      this.crDrawing = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erDrawingTitle = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.xtpSheet = new DevExpress.XtraTab.XtraTabPage();
      this.pgcSheet = new DevExpress.XtraVerticalGrid.PropertyGridControl();
      this.repositoryItemColorEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
      this.crSheet = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erSheetTitle = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.xtpRebarElmnt = new DevExpress.XtraTab.XtraTabPage();
      this.ppRebarsSE = new DevExpress.XtraBars.PopupMenu(this.components);
      this.tlcCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.ppRebarsSubSE = new DevExpress.XtraBars.PopupMenu(this.components);
      this.tlcPos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcSheetId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).BeginInit();
      this.sccMainTree.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.xtcRebarsTree)).BeginInit();
      this.xtcRebarsTree.SuspendLayout();
      this.xtpStrctrlElmnt.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pgcStrctrlElmnt)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).BeginInit();
      this.xtpDrawing.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pgcDrawing)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit2)).BeginInit();
      this.xtpSheet.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pgcSheet)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRebarsSE)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRebarsSubSE)).BeginInit();
      this.SuspendLayout();
      // 
      // tlMain
      // 
      this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
        this.tlcDescr,
        this.tlcCode,
        this.tlcNodeType,
        this.tlcId,
        this.tlcParentId,
        this.tlcVisible,
        this.tlcClr,
        this.tlcValue,
        this.tlcPos,
        this.tlcSheetId});
      this.tlMain.Cursor = System.Windows.Forms.Cursors.Default;
      this.tlMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tlMain.Size = new System.Drawing.Size(420, 322);
      this.tlMain.TreeLevelWidth = 12;
      // 
      // riColor
      // 
      this.riColor.StoreColorAsInteger = true;
      // 
      // riVisible
      // 
      this.riVisible.ValueChecked = 1;
      this.riVisible.ValueUnchecked = 0;
      // 
      // sccMainTree
      // 
      this.sccMainTree.Location = new System.Drawing.Point(0, 29);
      this.sccMainTree.Panel2.Controls.Add(this.xtcRebarsTree);
      this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
      this.sccMainTree.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.sccMainTree.Size = new System.Drawing.Size(420, 322);
      this.sccMainTree.SplitterPosition = 191;
      // 
      // bmMain
      // 
      this.bmMain.AllowCustomization = false;
      this.bmMain.AllowMoveBarOnToolbar = false;
      this.bmMain.AllowQuickCustomization = false;
      this.bmMain.AllowShowToolbarsPopup = false;
      this.bmMain.ToolTipController = this.ttcCommon;
      // 
      // bar1
      // 
      this.bar1.OptionsBar.AllowQuickCustomization = false;
      this.bar1.OptionsBar.DisableCustomization = true;
      this.bar1.OptionsBar.DrawBorder = false;
      this.bar1.OptionsBar.DrawDragBorder = false;
      this.bar1.OptionsBar.RotateWhenVertical = false;
      this.bar1.OptionsBar.UseWholeRow = true;
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // tlcDescr
      // 
      this.tlcDescr.Caption = "Descr";
      this.tlcDescr.FieldName = "Descr";
      this.tlcDescr.Name = "tlcDescr";
      this.tlcDescr.Visible = true;
      this.tlcDescr.VisibleIndex = 0;
      // 
      // tlcNodeType
      // 
      this.tlcNodeType.Caption = "NodeType";
      this.tlcNodeType.FieldName = "NodeType";
      this.tlcNodeType.Name = "tlcNodeType";
      // 
      // tlcId
      // 
      this.tlcId.Caption = "Id";
      this.tlcId.FieldName = "Id";
      this.tlcId.Name = "tlcId";
      // 
      // tlcParentId
      // 
      this.tlcParentId.Caption = "ParentId";
      this.tlcParentId.FieldName = "ParentId";
      this.tlcParentId.Name = "tlcParentId";
      // 
      // tlcVisible
      // 
      this.tlcVisible.Caption = "Visible";
      this.tlcVisible.ColumnEdit = this.riVisible;
      this.tlcVisible.FieldName = "Visible";
      this.tlcVisible.Name = "tlcVisible";
      this.tlcVisible.Visible = true;
      this.tlcVisible.VisibleIndex = 2;
      // 
      // tlcClr
      // 
      this.tlcClr.Caption = "Color";
      this.tlcClr.ColumnEdit = this.riColor;
      this.tlcClr.FieldName = "Clr";
      this.tlcClr.Name = "tlcClr";
      this.tlcClr.Visible = true;
      this.tlcClr.VisibleIndex = 3;
      // 
      // tlcValue
      // 
      this.tlcValue.Caption = "Value";
      this.tlcValue.FieldName = "Value";
      this.tlcValue.Name = "tlcValue";
      this.tlcValue.Visible = true;
      this.tlcValue.VisibleIndex = 4;
      // 
      // xtcRebarsTree
      // 
      this.xtcRebarsTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xtcRebarsTree.Location = new System.Drawing.Point(0, 0);
      this.xtcRebarsTree.Name = "xtcRebarsTree";
      this.xtcRebarsTree.SelectedTabPage = this.xtpStrctrlElmnt;
      this.xtcRebarsTree.Size = new System.Drawing.Size(0, 0);
      this.xtcRebarsTree.TabIndex = 0;
      this.xtcRebarsTree.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
        this.xtpStrctrlElmnt,
        this.xtpDrawing,
        this.xtpSheet,
        this.xtpRebarElmnt});
      // 
      // xtpStrctrlElmnt
      // 
      this.xtpStrctrlElmnt.Controls.Add(this.pgcStrctrlElmnt);
      this.xtpStrctrlElmnt.Name = "xtpStrctrlElmnt";
      this.xtpStrctrlElmnt.Size = new System.Drawing.Size(414, 294);
      this.xtpStrctrlElmnt.Text = "Structural element";
      // 
      // pgcStrctrlElmnt
      // 
      this.pgcStrctrlElmnt.Cursor = System.Windows.Forms.Cursors.SizeNS;
      this.pgcStrctrlElmnt.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pgcStrctrlElmnt.Location = new System.Drawing.Point(0, 0);
      this.pgcStrctrlElmnt.Name = "pgcStrctrlElmnt";
      this.pgcStrctrlElmnt.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcStrctrlElmnt.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        this.repositoryItemColorEdit1});
      this.pgcStrctrlElmnt.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.categoryRow1});
      this.pgcStrctrlElmnt.Size = new System.Drawing.Size(414, 294);
      this.pgcStrctrlElmnt.TabIndex = 26;
      // 
      // repositoryItemColorEdit1
      // 
      this.repositoryItemColorEdit1.AutoHeight = false;
      this.repositoryItemColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemColorEdit1.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";
      this.repositoryItemColorEdit1.StoreColorAsInteger = true;
      // 
      // categoryRow1
      // 
      this.categoryRow1.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.erDescr,
        this.erColor});
      this.categoryRow1.Name = "categoryRow1";
      this.categoryRow1.Properties.Caption = "General";
      // 
      // erDescr
      // 
      this.erDescr.Height = 15;
      this.erDescr.Name = "erDescr";
      this.erDescr.Properties.Caption = "Description";
      this.erDescr.Properties.FieldName = "Descr";
      // 
      // erColor
      // 
      this.erColor.Height = 18;
      this.erColor.Name = "erColor";
      this.erColor.Properties.Caption = "Color";
      this.erColor.Properties.FieldName = "Clr";
      this.erColor.Properties.RowEdit = this.repositoryItemColorEdit1;
      // 
      // xtpDrawing
      // 
      this.xtpDrawing.Controls.Add(this.pgcDrawing);
      this.xtpDrawing.Name = "xtpDrawing";
      this.xtpDrawing.Size = new System.Drawing.Size(0, 0);
      this.xtpDrawing.Text = "Drawing";
      // 
      // pgcDrawing
      // 
      this.pgcDrawing.Cursor = System.Windows.Forms.Cursors.SizeNS;
      this.pgcDrawing.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pgcDrawing.Location = new System.Drawing.Point(0, 0);
      this.pgcDrawing.Name = "pgcDrawing";
      this.pgcDrawing.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcDrawing.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        this.repositoryItemColorEdit2});
      this.pgcDrawing.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.crDrawing});
      this.pgcDrawing.Size = new System.Drawing.Size(0, 0);
      this.pgcDrawing.TabIndex = 27;
      // 
      // repositoryItemColorEdit2
      // 
      this.repositoryItemColorEdit2.AutoHeight = false;
      this.repositoryItemColorEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemColorEdit2.Name = "repositoryItemColorEdit2";
      this.repositoryItemColorEdit2.StoreColorAsInteger = true;
      // 
      // crDrawing
      // 
      this.crDrawing.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.erDrawingTitle});
      this.crDrawing.Name = "crDrawing";
      this.crDrawing.Properties.Caption = "General";
      // 
      // erDrawingTitle
      // 
      this.erDrawingTitle.Height = 15;
      this.erDrawingTitle.Name = "erDrawingTitle";
      this.erDrawingTitle.Properties.Caption = "Title";
      this.erDrawingTitle.Properties.FieldName = "Descr";
      // 
      // xtpSheet
      // 
      this.xtpSheet.Controls.Add(this.pgcSheet);
      this.xtpSheet.Name = "xtpSheet";
      this.xtpSheet.Size = new System.Drawing.Size(0, 0);
      this.xtpSheet.Text = "Sheet";
      // 
      // pgcSheet
      // 
      this.pgcSheet.Cursor = System.Windows.Forms.Cursors.SizeNS;
      this.pgcSheet.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pgcSheet.Location = new System.Drawing.Point(0, 0);
      this.pgcSheet.Name = "pgcSheet";
      this.pgcSheet.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcSheet.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        this.repositoryItemColorEdit3});
      this.pgcSheet.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.crSheet});
      this.pgcSheet.Size = new System.Drawing.Size(0, 0);
      this.pgcSheet.TabIndex = 28;
      // 
      // repositoryItemColorEdit3
      // 
      this.repositoryItemColorEdit3.AutoHeight = false;
      this.repositoryItemColorEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemColorEdit3.Name = "repositoryItemColorEdit3";
      this.repositoryItemColorEdit3.StoreColorAsInteger = true;
      // 
      // crSheet
      // 
      this.crSheet.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
        this.erSheetTitle});
      this.crSheet.Name = "crSheet";
      this.crSheet.Properties.Caption = "General";
      // 
      // erSheetTitle
      // 
      this.erSheetTitle.Height = 16;
      this.erSheetTitle.Name = "erSheetTitle";
      this.erSheetTitle.Properties.Caption = "Sheet title";
      this.erSheetTitle.Properties.FieldName = "Descr";
      // 
      // xtpRebarElmnt
      // 
      this.xtpRebarElmnt.Name = "xtpRebarElmnt";
      this.xtpRebarElmnt.Size = new System.Drawing.Size(0, 0);
      this.xtpRebarElmnt.Text = "Rebar element";
      this.xtpRebarElmnt.VisibleChanged += new System.EventHandler(this.xtpRebarElmnt_VisibleChanged);
      // 
      // ppRebarsSE
      // 
      this.ppRebarsSE.Name = "ppRebarsSE";
      // 
      // tlcCode
      // 
      this.tlcCode.Caption = "Code";
      this.tlcCode.FieldName = "Code";
      this.tlcCode.Name = "tlcCode";
      this.tlcCode.Visible = true;
      this.tlcCode.VisibleIndex = 1;
      // 
      // ppRebarsSubSE
      // 
      this.ppRebarsSubSE.Name = "ppRebarsSubSE";
      // 
      // tlcPos
      // 
      this.tlcPos.Caption = "Pos";
      this.tlcPos.FieldName = "Pos";
      this.tlcPos.Name = "tlcPos";
      // 
      // tlcSheetId
      // 
      this.tlcSheetId.Caption = "SheetId";
      this.tlcSheetId.FieldName = "SheetId";
      this.tlcSheetId.Name = "tlcSheetId";
      // 
      // MsrmntsRebarsTreeCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "MsrmntsRebarsTreeCtrl";
      this.RsrcAuxContainers = "ExnMainFrm";
      this.Size = new System.Drawing.Size(420, 351);
      ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.sccMainTree)).EndInit();
      this.sccMainTree.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.xtcRebarsTree)).EndInit();
      this.xtcRebarsTree.ResumeLayout(false);
      this.xtpStrctrlElmnt.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pgcStrctrlElmnt)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).EndInit();
      this.xtpDrawing.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pgcDrawing)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit2)).EndInit();
      this.xtpSheet.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pgcSheet)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRebarsSE)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ppRebarsSubSE)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
