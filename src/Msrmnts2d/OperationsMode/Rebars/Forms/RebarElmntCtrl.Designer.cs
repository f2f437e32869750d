using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using ObroRel.Main;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using static ObroRel.Utilities.exnServices;
using RsrcMngr;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms
{
  public class RebarElmntCtrl : ILVSLib.ilUserControl
  {
    #region Class vars
    private ObroRel.Main.MsrmntsRebarsTreeCtrl m_MsrmntsRebarsTreeCtrl;
    public static string btnGetShape="btnGetShape";
    public static string btnGetAllocationLength = "btnGetAllocationLength";
    public static string btnMarkBars = "btnMarkBars";
    public static string btnSelectWBS = "btnSelectWBS";
    #endregion\


    #region Class properties
    public RebarElmnt m_RebarElmnt
    {
      get
      {
        return ObroRel.Msrmnts2d.OperationsMode.Rebars.Data.GlobalRebarElmnt.RebarElmnt;
      }
    }

    private ObroRel.OperationsMode.OperationModeRebars m_DrngFuncsRebars 
    {
      get
      {
        return m_MsrmntsRebarsTreeCtrl.CurOperationModeBase as ObroRel.OperationsMode.OperationModeRebars;
      }
    }

    private VectorDraw.Professional.vdObjects.vdDocument m_Doc
    {
      get
      {
        return m_DrngFuncsRebars == null ? null : m_DrngFuncsRebars.vdDoc;
      }
    }

    private ObroRel.Main.IMainFrmOperations m_MainFrmOps
    {
      get
      {
        return ObroRel.Main.MainFrmOperations.MainFrmOps;
      }
    }







    #endregion


    #region Class constructor
    public RebarElmntCtrl()
    {
      InitializeComponent();
    }

    public RebarElmntCtrl(ObroRel.Main.MsrmntsRebarsTreeCtrl msrmntsRebarsTreeCtrl, bool isDocked) : this()
    {
      PrepareControls(this.bmRebarElmnt, null, "", false);
      m_MsrmntsRebarsTreeCtrl = msrmntsRebarsTreeCtrl;
      SetupEditors(this.pgcRebarElmnt);
      pgcRebarElmnt.ShowButtonMode = ShowButtonModeEnum.Default;
      pdcRebarElmnt.Visible = !isDocked;
      pdcRebarElmnt.AutoHeight = true;
      peRebarElmnt.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
    }
    #endregion



    #region Other
    public override void ExportFormToXLS(string XLSFilename)
    {
      ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, this.bmRebarElmnt);
    }
    private void SetupEditors(PropertyGridControl pgc)
    {
      DataTable dt; RepositoryItemLookUpEdit riLookUpEdit;

      dt = ExnAppServices.Lib.RebarTypes;
      riLookUpEdit = ILVSLib.ilLIB.CreateLookupRepositoryItem(dt, "RTId", "RTDescr", new string[] { "RTDescr" });
      riLookUpEdit.ShowHeader = false;
      riLookUpEdit.ShowFooter = false;
      riLookUpEdit.DropDownRows = dt.Rows.Count;
      riLookUpEdit.PopupFormMinSize = new Size(50, 0);
      riLookUpEdit.EditValueChanged += new System.EventHandler(this.ri_EditValueChanged);
      pgc.RepositoryItems.Add(riLookUpEdit);
      pgc.Rows["erMRERebarTypeId"].Properties.RowEdit = riLookUpEdit;

      List<MRESelectionItem> loMREVisibilityItems = new List<MRESelectionItem>();
      loMREVisibilityItems.Add(new MRESelectionItem() { Id = (int)RebarVisibilityMode.rvmShow, Descr = ResourceMngr.rsrcGetMessage("ShowBar") });
      loMREVisibilityItems.Add(new MRESelectionItem() { Id = (int)RebarVisibilityMode.rvmHide, Descr = ResourceMngr.rsrcGetMessage("HideBar") });
      riLookUpEdit = ILVSLib.ilLIB.CreateLookupRepositoryItem(loMREVisibilityItems, "Id", "Descr", new string[] { "Descr" });
      riLookUpEdit.ShowHeader = false;
      riLookUpEdit.ShowFooter = false;
      riLookUpEdit.DropDownRows = loMREVisibilityItems.Count;
      riLookUpEdit.PopupFormMinSize = new Size(50, 0);
      riLookUpEdit.EditValueChanged += new System.EventHandler(this.ri_EditValueChanged);
      riLookUpEdit.Name = "riVisibility";
      pgc.RepositoryItems.Add(riLookUpEdit);
      pgc.Rows["erMREVisibilityMode"].Properties.RowEdit = riLookUpEdit;

      DataView dv = new DataView(ExnAppServices.Lib.RebarSizes);
      riLookUpEdit = ILVSLib.ilLIB.CreateLookupRepositoryItem(dv,"RSCode", "RSCode", new string[] { "RSCode" });
      riLookUpEdit.ShowHeader = false;
      riLookUpEdit.ShowFooter = false;
      riLookUpEdit.DropDownRows = dv.Count;
      riLookUpEdit.PopupFormMinSize = new Size(50, 0);
      riLookUpEdit.EditValueChanged += new System.EventHandler(this.ri_EditValueChanged);
      pgc.RepositoryItems.Add(riLookUpEdit);
      pgc.Rows["erMRERebarSizeCode"].Properties.RowEdit = riLookUpEdit;

      List<MRESelectionItem> loMREMarkingFigItems = new List<MRESelectionItem>();
      foreach (string s in RebarElmntUtil.MarkingFigures)
        loMREMarkingFigItems.Add(new MRESelectionItem() { Id = 0, Descr = s });
      riLookUpEdit = ILVSLib.ilLIB.CreateLookupRepositoryItem(loMREMarkingFigItems, "Descr", "Descr", new string[] { "Descr" });
      riLookUpEdit.ShowHeader = false;
      riLookUpEdit.ShowFooter = false;
      riLookUpEdit.DropDownRows = loMREMarkingFigItems.Count;
      riLookUpEdit.PopupFormMinSize = new Size(50, 0);
      riLookUpEdit.EditValueChanged += new System.EventHandler(this.ri_EditValueChanged);
      pgc.RepositoryItems.Add(riLookUpEdit);
      pgc.Rows["erMREMarkingFig"].Properties.RowEdit = riLookUpEdit;


      RepositoryItemButtonEdit rbutteShape = new RepositoryItemButtonEdit();
      rbutteShape.AutoHeight = false;
      SerializableAppearanceObject appearanceObject1 = new SerializableAppearanceObject();
      string toolTip = ResourceMngr.rsrcGetMessage("GetShape");
      rbutteShape.Buttons.Clear();
      EditorButton btnGetShape = new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Down, "",
        -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null,
        new KeyShortcut(Keys.None), appearanceObject1, toolTip, null, null, true);
      btnGetShape.Tag = RebarElmntCtrl.btnGetShape;
      rbutteShape.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { btnGetShape });
      rbutteShape.Name = "riMeasureInDrng";
      rbutteShape.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribe_ButtonClick);
      rbutteShape.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      pgc.RepositoryItems.Add(rbutteShape);
      pgc.Rows["erMRELength"].Properties.RowEdit = rbutteShape;

      RepositoryItemButtonEdit rbuttealloctnLen = new RepositoryItemButtonEdit();
      rbuttealloctnLen.AutoHeight = false;
      SerializableAppearanceObject appearanceObject3 = new SerializableAppearanceObject();
      toolTip = ResourceMngr.rsrcGetMessage("GetAllocationLength");
      rbuttealloctnLen.Buttons.Clear();
      btnGetShape = new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Ellipsis, "",
        -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null,
        new KeyShortcut(Keys.None), appearanceObject3, toolTip, null, null, true);
      btnGetShape.Tag = RebarElmntCtrl.btnGetAllocationLength;
      rbuttealloctnLen.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { btnGetShape });
      rbuttealloctnLen.Name = "riGetAllocationLengthInDrng";
      rbuttealloctnLen.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribe_ButtonClick);
      pgc.RepositoryItems.Add(rbuttealloctnLen);
      pgc.Rows["erMREAllctnLen"].Properties.RowEdit = rbuttealloctnLen;

      RepositoryItemButtonEdit rbuttemarkBars = new RepositoryItemButtonEdit();
      rbuttemarkBars.AutoHeight = false;
      SerializableAppearanceObject appearanceObject4 = new SerializableAppearanceObject();
      toolTip = ResourceMngr.rsrcGetMessage("MarkBars");
      rbuttemarkBars.Buttons.Clear();
      btnGetShape = new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Ellipsis, "",
        -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null,
        new KeyShortcut(Keys.None), appearanceObject4, toolTip, null, null, true);
      btnGetShape.Tag = RebarElmntCtrl.btnMarkBars;
      rbuttemarkBars.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { btnGetShape});
      rbuttemarkBars.Name = "riMarkBars";
      rbuttemarkBars.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribe_ButtonClick);
      pgc.RepositoryItems.Add(rbuttemarkBars);
      pgc.Rows["erMREElmntsNo"].Properties.RowEdit = rbuttemarkBars;

      RepositoryItemButtonEdit rbutteWBS = new RepositoryItemButtonEdit();
      rbutteWBS.AutoHeight = false;
      SerializableAppearanceObject appearanceObjectWBS = new SerializableAppearanceObject();
      rbutteWBS.Buttons.Clear();
      if (m_MainFrmOps.RebarEnableWBSItem)
      {
        toolTip = ResourceMngr.rsrcGetMessage(m_MainFrmOps.RebarSelectWBSMsg);
        EditorButton btnSelectWBS= new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Ellipsis, "",
          -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null,
          new KeyShortcut(Keys.None), appearanceObjectWBS, toolTip, null, null, true);
        btnSelectWBS.Tag = RebarElmntCtrl.btnSelectWBS;
        rbutteWBS.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { btnSelectWBS });
      }
      rbutteWBS.Name = "riSelectWBS";
      rbutteWBS.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ribe_ButtonClick);
      rbutteWBS.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      rbutteWBS.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.ri_CustomDisplayText);
      pgc.RepositoryItems.Add(rbutteWBS);
      erMREWBSId.Properties.RowEdit = rbutteWBS;
      if (!string.IsNullOrEmpty(m_MainFrmOps.RebarElmntWBSCaption))
        erMREWBSId.Properties.Caption = ResourceMngr.rsrcGetMessage(m_MainFrmOps.RebarElmntWBSCaption);
      erMREWBSId.Properties.ReadOnly = !m_MainFrmOps.RebarEnableWBSItem;


      RepositoryItemSpinEdit riSpin = new RepositoryItemSpinEdit();
      riSpin.IsFloatValue = false;
      riSpin.MinValue = 0;
      riSpin.MaxValue = 360;
      pgc.RepositoryItems.Add(riSpin);
      pgc.Rows["erMRERotation"].Properties.RowEdit = riSpin;
    }
    #endregion Other

    #region Events
    private void ri_CustomDisplayText(object sender,DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
    {
      if (e.Value == null)
        return;

      e.DisplayText = GetWBSDescr(e.Value);
    }

    private string GetWBSDescr(object val)
    {
      var wbsGID = val.o2g();
      if (wbsGID != Guid.Empty)
        if (m_RebarElmnt.Proj.WBS.Select($"WPGID = '{wbsGID}'") is DataRow[] rows)
          if (rows.Length == 1)
            return rows[0]["WPDescr"].ToString();

      return " ";
    }

    private void ri_EditValueChanged(object sender, EventArgs e)
    {
      this.pgcRebarElmnt.PostEditor();
    }

    private void ribe_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      var s = (sender as DevExpress.XtraEditors.ButtonEdit).Properties.Buttons[0].Tag.ToString();
      if (s == btnGetShape)
      {
        DevExpress.XtraEditors.ButtonEdit be = (sender as DevExpress.XtraEditors.ButtonEdit);
        int panelX = be.Right - 50;
        int panelY = be.Top + be.Height + 27;
        Control parent = be.Parent;
        while (true)
        {
          panelX += parent.Location.X;
          panelY += parent.Location.Y;
          if ((parent as Form) != null)
            break;
          parent = parent.Parent;
        }
        Point pt = new Point(panelX, panelY);
        this.pmAddElmnt.ShowPopup(pt);
      }
      else if(s == btnGetAllocationLength)
        ExecOnDrng(ObroRel.OperationsMode.RebarsMeasuringMethood.rmmAllocationLength);
      else if (s == btnMarkBars)
      {
        #region btnMarkBars
        if (string.IsNullOrEmpty(m_RebarElmnt.MREMarkingFig))
        {
          ILVSLib.ilLIB.MsgBoxRsrc("MarkingFigureNotGiven", false);
          return;
        }
        double blockLen = 0, blockId = 0; 
        vdBlock blck = ObroRel.exnExtensions.GetBlock4Mark(m_Doc, m_RebarElmnt.Proj, 
          m_RebarElmnt.MREMarkingFig, m_RebarElmnt.MREMarkingFigSize, ref blockLen, ref blockId);

        if (blck == null)
          ILVSLib.ilLIB.MsgBoxRsrc(string.Format("MarkingFigureNotFound", m_RebarElmnt.MREMarkingFig), false);
        else
          ExecOnDrng(ObroRel.OperationsMode.RebarsMeasuringMethood.rmmMarkBars);
        #endregion
      }
      else if (s == btnSelectWBS)
      {
        var wpsForm = m_RebarElmnt.Proj.ProjGlobals.WBSSelRebarsFrm;

        var selWbs = "";
        var selItemGID = Guid.Empty;
        selWbs = wpsForm.GetWPs(selItemGID.ToString(), false, true);
        if (!string.IsNullOrEmpty(selWbs))
        {
          m_RebarElmnt.MREWBSId = new Guid(selWbs);
          pgcRebarElmnt.PostEditor();
          pgcRebarElmnt.CloseEditor();
        }
      }
    }

    private void bbiAddBar_ItemClick(object sender, ItemClickEventArgs e)
    {
      ObroRel.OperationsMode.RebarsMeasuringMethood rebarsMeasuringMethood = ObroRel.OperationsMode.RebarsMeasuringMethood.rmmNone;
      if (e.Item == this.bbiMeasureBar)
        rebarsMeasuringMethood = ObroRel.OperationsMode.RebarsMeasuringMethood.rmmDrawingLine;
      else if (e.Item == this.bbiSelectBar)
        rebarsMeasuringMethood = ObroRel.OperationsMode.RebarsMeasuringMethood.rmmSelectingFigure;
      else if (e.Item == this.bbiShapeFromLibrary)
        rebarsMeasuringMethood = ObroRel.OperationsMode.RebarsMeasuringMethood.rmmLibraryFigure;
      ExecOnDrng(rebarsMeasuringMethood);
    }
    #endregion



    #region Methods
    private void SetButtons()
    {
      bool bEditable = pgcRebarElmnt.OptionsBehavior.Editable;
      bool bShapeInLib = m_RebarElmnt.MRELibShapeId != Guid.Empty;
      this.bbiSetSideLengths.Enabled = bEditable && !bShapeInLib;
      this.bbiLibShapeParams.Enabled = bEditable && bShapeInLib;
      this.bbiReload.Enabled = bEditable;
      this.bbiLinkToLibFig.Enabled = bEditable && !bShapeInLib;
      this.bbiDockUndock.Enabled = true;
    }

    private void SetRebarSizeItems()
    {
      if (m_RebarElmnt.Msrmnt == null)
        return;

      DataView dv = new DataView(ExnAppServices.Lib.RebarSizes);
      if ((m_Doc != null) && (m_MsrmntsRebarsTreeCtrl.ProjUIController.CurDocCtrl != null) &&
        (m_RebarElmnt.Msrmnt.MSRMNTDRNGGID == new Guid( m_MsrmntsRebarsTreeCtrl.ProjUIController.CurDocCtrl.SheetGID)))
        dv.RowFilter = $"RSUnitType = {(m_Doc.DrawingPropsOfSheet(m_DrngFuncsRebars.Proj).UnitsType == 2 ? 1 : 2)}";
      dv.Sort = "RSWeight";
      RepositoryItemLookUpEdit riLookUpEdit = pgcRebarElmnt.Rows["erMRERebarSizeCode"].Properties.RowEdit as RepositoryItemLookUpEdit;
      riLookUpEdit.AssignDataSource(dv);
      riLookUpEdit.DropDownRows = dv.Count;
      pgcRebarElmnt.Refresh();
    }

    public void SetRebarElmnt(RebarElmnt rebarElmnt)
    {
      this.pgcRebarElmnt.SelectedObject = rebarElmnt;
      this.pgcRebarElmnt.UpdateData();
      this.pgcRebarElmnt.OptionsBehavior.Editable = (rebarElmnt.Msrmnt != null) && (rebarElmnt.Msrmnt.MSRMNTLayer != null);
      this.peRebarElmnt.Image = rebarElmnt.ShpImage;
      SetButtons();      
      SetRebarSizeItems();
    }

    private void bbiSetSideLengths_ItemClick(object sender, ItemClickEventArgs e)
    {
      if ((m_RebarElmnt == null) || (m_RebarElmnt.MRELibShapeId != Guid.Empty))
        return;

      Shape shp = m_RebarElmnt.GetShape();
      if (!(shp is ShapeInDrawing))
        return;

      List<ILVSLib.ilNameValue> values = shp.GetValues();
      using (ObroRel.Msrmnts2d.Rebars.ShapeSidesFrm shapeSidesFrm = new ObroRel.Msrmnts2d.Rebars.ShapeSidesFrm(Guid.Empty, values, string.IsNullOrEmpty((shp as ShapeInDrawing).
        Figure.GetXPropStr("SideLengths"))))
      {
        if (shapeSidesFrm.ShowDialog(this) == DialogResult.OK)
        {
          ObroRel.Actions.Actions.IAction action = ObroRel.Actions.Actions.ActionsList.CreateAction(
            typeof(ObroRel.Actions.Actions.MsrmntActions.Rebars.MsrmntRebarsSetSideLengthsAction),
            new ObroRel.Actions.Actions.MsrmntActions.MsrmntActionParams() { ParentActionsList = m_RebarElmnt.Proj.UIController.CurDocCtrl.ActionsList, Info = m_RebarElmnt.Msrmnt });
          shp.StoreValues(values, shapeSidesFrm.AdjustSides);
          m_RebarElmnt.Save(true, action, true);
        }
      }
    }

    private void bbiLibShapeParams_ItemClick(object sender, ItemClickEventArgs e)
    {
      if ((m_RebarElmnt == null) || (m_RebarElmnt.MRELibShapeId == Guid.Empty))
        return;

      Shape shrIL = m_RebarElmnt.GetShape();
      if (!(shrIL is ShapeInLib))
        return;

      var ilInsert = shrIL.Figure as VectorDraw.Professional.vdFigures.vdInsert;

      if (ilInsert == null)
        return;
      
      List<ILVSLib.ilNameValue> values = shrIL.GetValues();
      using (ShapeParamsFrm shapeParamsFrm = new ShapeParamsFrm(Guid.Empty, values,
        (shrIL as ShapeInLib).GetLibShape()))
      {
        if (shapeParamsFrm.ShowDialog(this) == DialogResult.OK)
        {
          ObroRel.Actions.Actions.IAction action = ObroRel.Actions.Actions.ActionsList.CreateAction(
            typeof(ObroRel.Actions.Actions.MsrmntActions.Rebars.MsrmntRebarsSetShapesParamsAction),
            new ObroRel.Actions.Actions.MsrmntActions.MsrmntActionParams() { ParentActionsList = m_RebarElmnt.Proj.UIController.CurDocCtrl.ActionsList, Info = m_RebarElmnt.Msrmnt });
          ilInsert.Invalidate();
          shrIL.StoreValues(values, true);
          ilInsert.UpdateEx();
          m_RebarElmnt.Save(true, action, true);
        }
      }
    }

    

    private void ExecOnDrng(ObroRel.OperationsMode.RebarsMeasuringMethood rebarsMeasuringMethood)
    {
      try
      {
        this.pgcRebarElmnt.Enabled = false;
        m_DrngFuncsRebars.DrawingOperation(m_RebarElmnt, rebarsMeasuringMethood, null);
        this.pgcRebarElmnt.CloseEditor();
      }
      finally
      {
        this.pgcRebarElmnt.Enabled = true;
      }
    }

    public void Save(bool focusNode)
    {
      this.pgcRebarElmnt.PostEditor();
      if (m_RebarElmnt.Enabled)
        GlobalRebarElmnt.Save(focusNode);
    }

    private void Reload()
    {
      if (!m_RebarElmnt.Modified)
        return;
      m_RebarElmnt.SetModified(false);
      if (m_Doc != null)
        HostServices.Notifications.NotificationsManager.SendNotification(
        new HostServices.SheetNotificationMessage(HostServices.DrawingNotificationCode.DrngSpecEditStarted, m_RebarElmnt.Proj.ProjGID,
          new ObroRel.Drawing.SheetSpecNtfMsg() { SheetDoc = m_Doc }
          ));
      m_MsrmntsRebarsTreeCtrl.LoadRebarElmnt(m_RebarElmnt.Msrmnt.MSRMNTGID, m_RebarElmnt.MREId, false);
      m_MsrmntsRebarsTreeCtrl.ProjUIController.Proj.RebarsTree.UpdateNode(m_RebarElmnt);
    }
    #endregion



    #region Events
    private void bbiReload_ItemClick(object sender, ItemClickEventArgs e)
    {
      pgcRebarElmnt.PostEditor();
      if (!m_RebarElmnt.Modified)
        return;
      Reload();
    }

    

    private void pgcRebarElmnt_Paint(object sender, PaintEventArgs e)
    {
      Color c;
      if(!this.pgcRebarElmnt.OptionsBehavior.Editable)
      {
        c = Color.FromArgb(100, ILVSLib.ilLIB.MainFrmIntfc.DefAppearance.BackColor);
        Brush b = new SolidBrush(c);
        e.Graphics.FillRectangle(b, e.ClipRectangle);
      }
      else
        c = Color.White;

      this.pdcRebarElmnt.Appearance.Panel.BackColor = c;
      this.pdcRebarElmnt.Appearance.Panel.BorderColor = c;
    }

    public void SetRebarElmntView()
    {
      m_MsrmntsRebarsTreeCtrl.SetRebarElmntView();
    }
    
    private void bbiDocUndock_ItemClick(object sender, ItemClickEventArgs e)
    {
      SetRebarElmntView();
    }

    private void bbiLinkToLibFig_ItemClick(object sender, ItemClickEventArgs e)
    {
      if ((m_RebarElmnt == null) || (m_RebarElmnt.MRELibShapeId != Guid.Empty))
        return;

      Shape shrDrng = m_RebarElmnt.GetShape();
      if (!(shrDrng is ShapeInDrawing))
        return;

      int maxNoFigPoints = (shrDrng.Figure is VectorDraw.Professional.vdFigures.vdPolyline) ?  (shrDrng.Figure as VectorDraw.Professional.vdFigures.vdPolyline).VertexList.Count - 1 : 0;
      using (ObroRel.Msrmnts2d.Rebars.ShapeSelectFrm shapeSelectFrm = new ObroRel.Msrmnts2d.Rebars.ShapeSelectFrm(m_RebarElmnt.Proj, m_Doc,
        new Guid(m_RebarElmnt.Msrmnt.MSRMNTStrcrlElmntLibId), true, maxNoFigPoints, m_RebarElmnt.MRETblLibShapeId))
      {
        DialogResult dlgres = shapeSelectFrm.ShowDialog(ILVSLib.ilLIB.MainForm);
        if (dlgres == DialogResult.Cancel)
          return;

        if (dlgres == DialogResult.OK)
        {
          m_RebarElmnt.MRETblLibShapeId = shapeSelectFrm.LibShape.ShpId;
        }
        else
          m_RebarElmnt.MRETblLibShapeId = Guid.Empty;
        shrDrng.UpdateElement();
      }
    }

    #endregion


    #region Component Designer generated code
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.bmRebarElmnt = new DevExpress.XtraBars.BarManager(this.components);
      this.bar1 = new DevExpress.XtraBars.Bar();
      this.bbiSetSideLengths = new DevExpress.XtraBars.BarButtonItem();
      this.bbiLibShapeParams = new DevExpress.XtraBars.BarButtonItem();
      this.bbiReload = new DevExpress.XtraBars.BarButtonItem();
      this.bbiLinkToLibFig = new DevExpress.XtraBars.BarButtonItem();
      this.bbiDockUndock = new DevExpress.XtraBars.BarButtonItem();
      this.bar2 = new DevExpress.XtraBars.Bar();
      this.bar3 = new DevExpress.XtraBars.Bar();
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.bbiMeasureBar = new DevExpress.XtraBars.BarButtonItem();
      this.bbiSelectBar = new DevExpress.XtraBars.BarButtonItem();
      this.bbiShapeFromLibrary = new DevExpress.XtraBars.BarButtonItem();
      this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.pmAddElmnt = new DevExpress.XtraBars.PopupMenu(this.components);
      this.peRebarElmnt = new DevExpress.XtraEditors.PictureEdit();
      this.pdcRebarElmnt = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
      this.pgcRebarElmnt = new DevExpress.XtraVerticalGrid.PropertyGridControl();
      this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erMRELength = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMRECode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMRERebarTypeId = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMREWBSId = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMREDescr = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMRERebarSizeCode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.crBarDetails = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erMREVisibilityMode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMREMarkingFig = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.erMREMarkingFigSize = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMREElmntsNo = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.erMRERotation = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.crNoOfBars = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erMREBarsNo = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.erMRESpacing = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.erMREAllctnLen = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
      this.crQuantities = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
      this.erMREWeight = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      this.erMRETotalBarsNo = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
      ((System.ComponentModel.ISupportInitialize)(this.bmRebarElmnt)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAddElmnt)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.peRebarElmnt.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcRebarElmnt)).BeginInit();
      this.SuspendLayout();
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // bmRebarElmnt
      // 
      this.bmRebarElmnt.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
      this.bmRebarElmnt.DockControls.Add(this.barDockControlTop);
      this.bmRebarElmnt.DockControls.Add(this.barDockControlBottom);
      this.bmRebarElmnt.DockControls.Add(this.barDockControlLeft);
      this.bmRebarElmnt.DockControls.Add(this.barDockControlRight);
      this.bmRebarElmnt.Form = this;
      this.bmRebarElmnt.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiSetSideLengths,
            this.bbiLibShapeParams,
            this.bbiMeasureBar,
            this.bbiSelectBar,
            this.bbiShapeFromLibrary,
            this.bbiDockUndock,
            this.bbiReload,
            this.bbiLinkToLibFig});
      this.bmRebarElmnt.MainMenu = this.bar2;
      this.bmRebarElmnt.MaxItemId = 12;
      this.bmRebarElmnt.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1});
      this.bmRebarElmnt.StatusBar = this.bar3;
      // 
      // bar1
      // 
      this.bar1.BarName = "Tools";
      this.bar1.DockCol = 0;
      this.bar1.DockRow = 0;
      this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSetSideLengths),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLibShapeParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiReload),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLinkToLibFig),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDockUndock)});
      this.bar1.OptionsBar.DrawBorder = false;
      this.bar1.OptionsBar.MultiLine = true;
      this.bar1.OptionsBar.UseWholeRow = true;
      this.bar1.Text = "Tools";
      // 
      // bbiSetSideLengths
      // 
      this.bbiSetSideLengths.Caption = "Set side length";
      this.bbiSetSideLengths.Id = 4;
      this.bbiSetSideLengths.Name = "bbiSetSideLengths";
      this.bbiSetSideLengths.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSetSideLengths_ItemClick);
      // 
      // bbiLibShapeParams
      // 
      this.bbiLibShapeParams.Caption = "Shape parameters";
      this.bbiLibShapeParams.Id = 5;
      this.bbiLibShapeParams.Name = "bbiLibShapeParams";
      this.bbiLibShapeParams.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLibShapeParams_ItemClick);
      // 
      // bbiReload
      // 
      this.bbiReload.Caption = "Reload";
      this.bbiReload.Id = 10;
      this.bbiReload.Name = "bbiReload";
      this.bbiReload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiReload_ItemClick);
      // 
      // bbiLinkToLibFig
      // 
      this.bbiLinkToLibFig.Caption = "Link to lib figure";
      this.bbiLinkToLibFig.Id = 11;
      this.bbiLinkToLibFig.Name = "bbiLinkToLibFig";
      this.bbiLinkToLibFig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLinkToLibFig_ItemClick);
      // 
      // bbiDockUndock
      // 
      this.bbiDockUndock.Caption = "Dock-Undock";
      this.bbiDockUndock.Id = 9;
      this.bbiDockUndock.Name = "bbiDockUndock";
      this.bbiDockUndock.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDocUndock_ItemClick);
      // 
      // bar2
      // 
      this.bar2.BarName = "Main menu";
      this.bar2.DockCol = 0;
      this.bar2.DockRow = 1;
      this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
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
      this.barDockControlTop.Manager = this.bmRebarElmnt;
      this.barDockControlTop.Size = new System.Drawing.Size(420, 49);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 525);
      this.barDockControlBottom.Manager = this.bmRebarElmnt;
      this.barDockControlBottom.Size = new System.Drawing.Size(420, 23);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
      this.barDockControlLeft.Manager = this.bmRebarElmnt;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 476);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(420, 49);
      this.barDockControlRight.Manager = this.bmRebarElmnt;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 476);
      // 
      // bbiMeasureBar
      // 
      this.bbiMeasureBar.Caption = "Measure bar";
      this.bbiMeasureBar.Id = 6;
      this.bbiMeasureBar.Name = "bbiMeasureBar";
      this.bbiMeasureBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddBar_ItemClick);
      // 
      // bbiSelectBar
      // 
      this.bbiSelectBar.Caption = "Select bar";
      this.bbiSelectBar.Id = 7;
      this.bbiSelectBar.Name = "bbiSelectBar";
      this.bbiSelectBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddBar_ItemClick);
      // 
      // bbiShapeFromLibrary
      // 
      this.bbiShapeFromLibrary.Caption = "Shape from library";
      this.bbiShapeFromLibrary.Id = 8;
      this.bbiShapeFromLibrary.Name = "bbiShapeFromLibrary";
      this.bbiShapeFromLibrary.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddBar_ItemClick);
      // 
      // repositoryItemComboBox1
      // 
      this.repositoryItemComboBox1.AutoHeight = false;
      this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
      // 
      // pmAddElmnt
      // 
      this.pmAddElmnt.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiMeasureBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSelectBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShapeFromLibrary)});
      this.pmAddElmnt.Manager = this.bmRebarElmnt;
      this.pmAddElmnt.Name = "pmAddElmnt";
      // 
      // peRebarElmnt
      // 
      this.peRebarElmnt.Cursor = System.Windows.Forms.Cursors.Default;
      this.peRebarElmnt.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.peRebarElmnt.Location = new System.Drawing.Point(0, 399);
      this.peRebarElmnt.Name = "peRebarElmnt";
      this.peRebarElmnt.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
      this.peRebarElmnt.Size = new System.Drawing.Size(420, 73);
      this.peRebarElmnt.TabIndex = 31;
      // 
      // pdcRebarElmnt
      // 
      this.pdcRebarElmnt.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pdcRebarElmnt.Location = new System.Drawing.Point(0, 472);
      this.pdcRebarElmnt.Name = "pdcRebarElmnt";
      this.pdcRebarElmnt.PropertyGrid = this.pgcRebarElmnt;
      this.pdcRebarElmnt.Size = new System.Drawing.Size(420, 53);
      this.pdcRebarElmnt.TabIndex = 32;
      this.pdcRebarElmnt.TabStop = false;
      // 
      // pgcRebarElmnt
      // 
      this.pgcRebarElmnt.Cursor = System.Windows.Forms.Cursors.Default;
      this.pgcRebarElmnt.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pgcRebarElmnt.Location = new System.Drawing.Point(0, 49);
      this.pgcRebarElmnt.LookAndFeel.SkinMaskColor = System.Drawing.Color.White;
      this.pgcRebarElmnt.Name = "pgcRebarElmnt";
      this.pgcRebarElmnt.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.pgcRebarElmnt.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral,
            this.crBarDetails,
            this.crNoOfBars,
            this.crQuantities});
      this.pgcRebarElmnt.Size = new System.Drawing.Size(420, 350);
      this.pgcRebarElmnt.TabIndex = 33;
      this.pgcRebarElmnt.Paint += new System.Windows.Forms.PaintEventHandler(this.pgcRebarElmnt_Paint);
      // 
      // crGeneral
      // 
      this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erMRELength,
            this.erMRECode,
            this.erMRERebarTypeId,
            this.erMREWBSId,
            this.erMREDescr,
            this.erMRERebarSizeCode});
      this.crGeneral.Name = "crGeneral";
      this.crGeneral.Properties.Caption = "General";
      // 
      // erMRELength
      // 
      this.erMRELength.Height = 16;
      this.erMRELength.Name = "erMRELength";
      this.erMRELength.Properties.Caption = "Bar specification";
      this.erMRELength.Properties.FieldName = "MRELength";
      // 
      // erMRECode
      // 
      this.erMRECode.Name = "erMRECode";
      this.erMRECode.Properties.Caption = "Code";
      this.erMRECode.Properties.FieldName = "MRECode";
      // 
      // erMRERebarTypeId
      // 
      this.erMRERebarTypeId.Name = "erMRERebarTypeId";
      this.erMRERebarTypeId.Properties.Caption = "Type";
      this.erMRERebarTypeId.Properties.FieldName = "MRERebarTypeId";
      // 
      // erMREWBSId
      // 
      this.erMREWBSId.Name = "erMREWBSId";
      this.erMREWBSId.Properties.Caption = "WBS Item";
      this.erMREWBSId.Properties.FieldName = "MREWBSId";
      this.erMREWBSId.Properties.ReadOnly = false;
      // 
      // erMREDescr
      // 
      this.erMREDescr.Height = 15;
      this.erMREDescr.Name = "erMREDescr";
      this.erMREDescr.Properties.Caption = "Description";
      this.erMREDescr.Properties.FieldName = "MREDescr";
      // 
      // erMRERebarSizeCode
      // 
      this.erMRERebarSizeCode.Height = 16;
      this.erMRERebarSizeCode.Name = "erMRERebarSizeCode";
      this.erMRERebarSizeCode.Properties.Caption = "Size";
      this.erMRERebarSizeCode.Properties.FieldName = "MRERebarSizeCode";
      // 
      // crBarDetails
      // 
      this.crBarDetails.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erMREVisibilityMode,
            this.erMREMarkingFig,
            this.erMREMarkingFigSize,
            this.erMREElmntsNo,
            this.erMRERotation});
      this.crBarDetails.Name = "crBarDetails";
      this.crBarDetails.Properties.Caption = "Bar details";
      // 
      // erMREVisibilityMode
      // 
      this.erMREVisibilityMode.Height = 18;
      this.erMREVisibilityMode.Name = "erMREVisibilityMode";
      this.erMREVisibilityMode.Properties.Caption = "Bar visibility";
      this.erMREVisibilityMode.Properties.FieldName = "MREVisibilityMode";
      // 
      // erMREMarkingFig
      // 
      this.erMREMarkingFig.Height = 16;
      this.erMREMarkingFig.Name = "erMREMarkingFig";
      this.erMREMarkingFig.Properties.Caption = "Marking figure";
      this.erMREMarkingFig.Properties.FieldName = "MREMarkingFig";
      // 
      // erMREMarkingFigSize
      // 
      this.erMREMarkingFigSize.Height = 16;
      this.erMREMarkingFigSize.Name = "erMREMarkingFigSize";
      this.erMREMarkingFigSize.Properties.Caption = "Marking figure size";
      this.erMREMarkingFigSize.Properties.FieldName = "MREMarkingFigSize";
      // 
      // erMREElmntsNo
      // 
      this.erMREElmntsNo.Name = "erMREElmntsNo";
      this.erMREElmntsNo.Properties.Caption = "Same elemtnts no";
      this.erMREElmntsNo.Properties.FieldName = "MREElmntsNo";
      // 
      // erMRERotation
      // 
      this.erMRERotation.Name = "erMRERotation";
      this.erMRERotation.Properties.Caption = "Rotation";
      this.erMRERotation.Properties.FieldName = "MRERotation";
      // 
      // crNoOfBars
      // 
      this.crNoOfBars.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erMREBarsNo,
            this.erMRESpacing,
            this.erMREAllctnLen});
      this.crNoOfBars.Name = "crNoOfBars";
      this.crNoOfBars.Properties.Caption = "No of bars";
      // 
      // erMREBarsNo
      // 
      this.erMREBarsNo.Name = "erMREBarsNo";
      this.erMREBarsNo.Properties.Caption = "No of bars";
      this.erMREBarsNo.Properties.FieldName = "MREBarsNo";
      // 
      // erMRESpacing
      // 
      this.erMRESpacing.Name = "erMRESpacing";
      this.erMRESpacing.Properties.Caption = "Spacing";
      this.erMRESpacing.Properties.FieldName = "MRESpacing";
      // 
      // erMREAllctnLen
      // 
      this.erMREAllctnLen.Name = "erMREAllctnLen";
      this.erMREAllctnLen.Properties.Caption = "Allocation length";
      this.erMREAllctnLen.Properties.FieldName = "MREAllctnLen";
      // 
      // crQuantities
      // 
      this.crQuantities.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erMREWeight,
            this.erMRETotalBarsNo});
      this.crQuantities.Height = 17;
      this.crQuantities.Name = "crQuantities";
      this.crQuantities.Properties.Caption = "Quantities";
      // 
      // erMREWeight
      // 
      this.erMREWeight.Name = "erMREWeight";
      this.erMREWeight.OptionsRow.AllowFocus = false;
      this.erMREWeight.Properties.Caption = "Weight";
      this.erMREWeight.Properties.FieldName = "MREWeight";
      this.erMREWeight.Properties.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
      this.erMREWeight.Properties.ReadOnly = false;
      // 
      // erMRETotalBarsNo
      // 
      this.erMRETotalBarsNo.Height = 16;
      this.erMRETotalBarsNo.Name = "erMRETotalBarsNo";
      this.erMRETotalBarsNo.OptionsRow.AllowFocus = false;
      this.erMRETotalBarsNo.Properties.Caption = "Total bars no";
      this.erMRETotalBarsNo.Properties.FieldName = "MRETotalBarsNo";
      this.erMRETotalBarsNo.Properties.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
      this.erMRETotalBarsNo.Properties.ReadOnly = false;
      // 
      // RebarElmntCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pgcRebarElmnt);
      this.Controls.Add(this.peRebarElmnt);
      this.Controls.Add(this.pdcRebarElmnt);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "RebarElmntCtrl";
      this.Size = new System.Drawing.Size(420, 548);
      ((System.ComponentModel.ISupportInitialize)(this.bmRebarElmnt)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pmAddElmnt)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.peRebarElmnt.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pgcRebarElmnt)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private DevExpress.XtraBars.BarManager bmRebarElmnt;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.BarButtonItem bbiSetSideLengths;
    private DevExpress.XtraBars.BarButtonItem bbiLibShapeParams;
    private DevExpress.XtraBars.Bar bar2;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem bbiMeasureBar;
    private DevExpress.XtraBars.BarButtonItem bbiSelectBar;
    private DevExpress.XtraBars.BarButtonItem bbiShapeFromLibrary;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
    private DevExpress.XtraBars.PopupMenu pmAddElmnt;
    private DevExpress.XtraBars.BarButtonItem bbiDockUndock;
    private DevExpress.XtraBars.BarButtonItem bbiReload;
    public DevExpress.XtraVerticalGrid.PropertyGridControl pgcRebarElmnt;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crGeneral;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRERebarTypeId;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRECode;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRELength;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMREVisibilityMode;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMREMarkingFig;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMREMarkingFigSize;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMREDescr;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRERebarSizeCode;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMREElmntsNo;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMREWBSId;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crNoOfBars;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMREBarsNo;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRESpacing;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMREAllctnLen;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crQuantities;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMREWeight;
    private DevExpress.XtraVerticalGrid.Rows.PGridEditorRow erMRETotalBarsNo;
    private DevExpress.XtraVerticalGrid.PropertyDescriptionControl pdcRebarElmnt;
    private DevExpress.XtraEditors.PictureEdit peRebarElmnt;
    private DevExpress.XtraVerticalGrid.Rows.EditorRow erMRERotation;
    private DevExpress.XtraVerticalGrid.Rows.CategoryRow crBarDetails;
    private DevExpress.XtraBars.BarButtonItem bbiLinkToLibFig;
  }
}
