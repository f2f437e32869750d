/*
 * A dialog that collects drawing files into an editable grid, lets the user set name, scale, DPI
 * and storage options per row, and then stores them into a project. Picking files splits
 * multi-page PDFs into one row per page and DWF files into one row per layout, each row being a
 * DrawingToOpen that shares this form's PDF and DWF caches. Preview, analyse and OK all load row
 * documents on demand, and OK runs cbStoreDrawings inside a progress window, removing each stored
 * row from the list. The dialog closes only once every row has been stored; rows that failed stay
 * with their error in the Message column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraVerticalGrid;

using VectorDraw.Professional.vdObjects;

using ILStandardLIB;
using ILVSLib;
using HostServices;
using ObroRel;
using ObroRel.InterfacesToApps;
using static ObroRel.Utilities.exnServices;
using RsrcMngr;
using HostServices.Notifications;

namespace ObroRel
{
  public class AddDrawingExFrm : ilFormDialog
  {
    /// <summary>
    /// Project the drawings are added to; also supplies the operation id passed to the base dialog
    /// and the drawings-management service used when storing.
    /// </summary>
    private ProjectDomain m_Proj;
    private PreviewDrawingFrm m_PreviewDrawingFrm;
    /// <summary>
    /// Decides in cbStoreDrawings whether each stored drawing also gets a sheet: only for Sheet or
    /// Layout modes.
    /// </summary>
    private DrawingOperationMode m_Dom;
    private System.Guid m_FolderId;
    private DevExpress.XtraBars.BarManager bmAddDrawingsEx;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.BarButtonItem bbiAddDrawing;
    private DevExpress.XtraBars.Bar bar2;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem bbiDeleteX__Drawing;
    private DevExpress.XtraBars.BarButtonItem bbiPdfView;
    private DevExpress.XtraGrid.GridControl xgDrawings;
    private DevExpress.XtraGrid.Views.Grid.GridView xgvDrawings;
    private DevExpress.XtraGrid.Columns.GridColumn gcFile;
    private DevExpress.XtraGrid.Columns.GridColumn gcName;
    private DevExpress.XtraGrid.Columns.GridColumn gcScale;
    private DevExpress.XtraBars.BarButtonItem bbiPreview;
    private DevExpress.XtraGrid.Columns.GridColumn gcId;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit riGetScale;
    private DevExpress.XtraBars.PopupMenu pmSetScale;
    private DevExpress.XtraBars.BarButtonItem bbiFillDown;
    private DevExpress.XtraBars.BarEditItem btnUnitsType;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
    private DevExpress.XtraBars.BarButtonItem bbiDrawingsAnalysis;
    private DevExpress.XtraBars.BarButtonItem bbiSettings__ImportDrawingParams;
    private DevExpress.XtraGrid.Columns.GridColumn gcDpi;
    private DevExpress.XtraGrid.Columns.GridColumn gcConvertToVector;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit tiConvertToVector;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riSaveToDB;
    private DevExpress.XtraGrid.Columns.GridColumn gcMessage;
    private DevExpress.XtraGrid.Columns.GridColumn gcSaveToDB;
    private DevExpress.XtraBars.BarSubItem bbiPreviewDrawing;
    private DevExpress.XtraBars.BarButtonItem bbiPreviewDrawing__AndLoadCurrent;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riSaveToDBReadOnly;

    /// <summary>
    /// Grid data source; each row is matched back to its object through the hidden Id column, so
    /// rows must keep unique Ids.
    /// </summary>
    public BindingList<DrawingToOpen> m_Drawings { get; set; }
    /// <summary>
    /// Ids of the sheets created by the last store run; stays null when OK is pressed with an empty
    /// list.
    /// </summary>
    public List<string> SheetsAdded { get; set; } = null;

    /// <summary>
    /// Shows the dialog modally and returns true only on OK, then broadcasts the new sheet ids and
    /// shows the global-scale warning if any row had a scale. On cancel, sheets is left null.
    /// </summary>
    public static bool AddDrawingsEx(ProjectDomain proj, DrawingOperationMode dom, System.Guid folderId, ref List<string> sheets)
    {
      sheets = null;
      bool ret = false;
      using (AddDrawingExFrm frm = new AddDrawingExFrm(proj, dom, folderId))
      {
        if (frm.ShowDialog() == DialogResult.OK)
        {
          ret = true;
          sheets = frm.SheetsAdded;
          NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.NewSheetAdded, proj.ProjGID, frm.SheetsAdded));
          if (frm.ScaleSet)
            ilStandardMessageFrm.ShowMessage("GlobalScaleWarningFlag", ResourceMngr.GetStrRsrc("GlobalScaleWarningFrmText"), ResourceMngr.GetStrRsrc("GlobalScaleWarning"), true);
        }
      }
      return ret;
    }

    /// <summary>
    /// Shared by every DrawingToOpen created in AddItem, so pages of one PDF and layouts of one DWF
    /// reuse the same loaded file.
    /// </summary>
    private PdfDrawings m_PdfDrawings = new PdfDrawings();
    DwfDrawings m_DwfDrawings = new DwfDrawings();
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Parameterless constructor without a project; the project fields stay unset, so only the
    /// other constructor gives a working dialog.
    /// </summary>
    public AddDrawingExFrm()
    {
      InitializeComponent();
    }

    public AddDrawingExFrm(ProjectDomain proj, DrawingOperationMode dom, System.Guid folderId) : base(proj.OperationId)
    {
      InitializeComponent();
      m_Proj = proj;
      m_PreviewDrawingFrm = new PreviewDrawingFrm(m_Proj);
      ScaleSet = false;
      m_Dom = dom;
      m_FolderId = folderId;
      m_Drawings = new BindingList<DrawingToOpen>();
    }

    /// <summary>
    /// Fixed identifiers for the saved form and grid layouts; changing them makes previously saved
    /// layouts count as a different version.
    /// </summary>
    public override void SetControlsLayoutVersion()
    {
      base.SetControlsLayoutVersion();
      FrmLayoutVersion = "951ABB74-1085-458A-922C-E0B1BC07BF79";
      xgDrawings.MainView.OptionsLayout.LayoutVersion = "05C61812-48AC-425C-90A2-EB9D184C0A5A";
    }

    public bool ScaleSet { get; set; }

    public override void ExportFormToXLS(string XLSFilename)
    {
      ilLIB.ExportFormControls(XLSFilename, this, bmAddDrawingsEx);
    }

    /// <summary>
    /// Restores the saved layout, enables the convert-to-vector checkbox only for the licence types
    /// checked below, and fills the units combo. The combo index is the units system minus 2, the
    /// inverse of GetUnitsSystem, so units system 2 selects the first entry.
    /// </summary>
    private void AddDrawingExFrm_Load(object sender, EventArgs e)
    {
      ilLIB.RestoreControlLayout(this, "Extraxion");

      PrepareControls(bmAddDrawingsEx, null, null, false);
      FormBorderStyle = FormBorderStyle.Sizable;

      AdjustStandardButtonsPositions(true, true);

      gcConvertToVector.ColumnEdit.ReadOnly = !(Licensing.LicenseController.IsExnPro || Licensing.LicenseController.IsTrial);

      RepositoryItemComboBox cb = btnUnitsType.Edit as RepositoryItemComboBox;
      cb.Items.Clear();
      foreach (string str in ilLIB.UnitTypes)
        cb.Items.Add(str);
      btnUnitsType.EditValue = cb.Items[UnitsLIB.UnitsSystemInt(AppSpec.Flags.UnitsSystem) - 2];

      FillBarManager();
      Init();

      PrepareDXPopupMenuItem(xgDrawings, "ResetLayout");
      xgvDrawings.OptionsSelection.MultiSelect = true;

      // Queued with BeginInvoke so the file picker opens after the form is shown rather than
      // during Load.
      BeginInvoke((MethodInvoker)AddDrawings);
    }

    private void AddDrawingExFrm_FormClosing(object sender, FormClosingEventArgs e)
    {
      ilLIB.SaveControlLayout(this, "Extraxion", null);
      // Removes the images folder PdfLoad uses, since the rendered pages are no longer needed once
      // the dialog closes.
      PdfLoad.DeleteImagesPath();
    }

    /// <summary>
    /// Unbinds then rebinds the list so the grid rebuilds its rows after items were added or
    /// removed, then refreshes the toolbar state.
    /// </summary>
    private void Init()
    {
      ilUIUtils.AssignDataSource(xgDrawings, null);
      ilUIUtils.AssignDataSource(xgDrawings, m_Drawings);

      UpdateRowView();
    }

    /// <summary>
    /// Enables the row buttons only when a row is focused; Open Pdf also requires the row to be a
    /// PDF. The scale menu is filtered for the new row as well.
    /// </summary>
    private void UpdateRowView()
    {
      DrawingToOpen drng = CurrentDrawing;
      bool enable = drng != null;
      bbiDeleteX__Drawing.Enabled = enable;
      bbiPreview.Enabled = enable;
      bbiPdfView.Enabled = enable && drng.IsPdf;
      bbiFillDown.Enabled = enable;

      FillScalesList();
    }

    /// <summary>
    /// The unit type is kept in Tag so FillScalesList can hide buttons that do not match the
    /// focused row.
    /// </summary>
    private void AddButton(int unitType, string description)
    {
      BarButtonItem bbi = new BarButtonItem(bmAddDrawingsEx, description);
      bbi.ItemClick += new ItemClickEventHandler(bbiSetScale_EditValueChanged);
      bbi.Tag = unitType;
      pmSetScale.ItemLinks.Add(bbi);
    }

    /// <summary>
    /// Builds one scale menu button per named scale of unit types 0, 2, 4 and 3; the button caption
    /// is the scale key later written into the Scale cell.
    /// </summary>
    private void FillBarManager()
    {
      pmSetScale.ItemLinks.Clear();

      int[] unitTypes = new int[] { 0, 2, 4, 3 };
      foreach (var unitType in unitTypes)
      {
        Dictionary<string, double> scales = DrawingProperties.GetUnitTypeScales(unitType);
        foreach (var scale in scales)
          AddButton(unitType, scale.Key);
      }
    }

    /// <summary>
    /// Maps the combo text to a units system by its position in ilLIB.UnitTypes plus 2; text not in
    /// the list falls back to index 0, giving 2.
    /// </summary>
    private int GetUnitsSystem()
    {
      int ix = ilLIB.UnitTypes.IndexOf(btnUnitsType.EditValue.ToString());
      if (ix < 0)
        ix = 0;
      return ix + 2;
    }

    /// <summary>
    /// Shows only scale buttons whose unit type matches the focused row: vector files use unit type
    /// 0, other files use the selected units system. For example with units system 3 and a PDF row,
    /// only buttons tagged 3 stay visible.
    /// </summary>
    private void FillScalesList()
    {
      DrawingToOpen drng = CurrentDrawing;
      if (drng == null)
        return;

      int us = 0;
      if (!exnExtensions.FileIsVector(drng.File))
        us = GetUnitsSystem();

      for (int i = 0; i < pmSetScale.ItemLinks.Count; i++)
      {
        var bbi = pmSetScale.ItemLinks[i].Item;
        if (bbi.Tag != null)
        {
          Int32 scaleType = Convert.ToInt32(bbi.Tag.ToString());
          if (scaleType != us && scaleType >= 0)
            bbi.Visibility = BarItemVisibility.Never;
          else
            bbi.Visibility = BarItemVisibility.Always;
        }
      }
    }

    /// <summary>
    /// Builds the row name from the file name without extension. A multi-page PDF gets its page
    /// number padded to the digit count of the page total, so page 3 of 12 becomes "name-03"; a
    /// layout name is appended only when the file has more than one layout. PageNo is stored as 1
    /// when no page is given.
    /// </summary>
    private void AddItem(string drngName, int pagesNo, int pageNo, string layoutName)
    {
      string name = System.IO.Path.GetFileNameWithoutExtension(drngName);
      if (layoutName != "")
      {
        if (pagesNo > 1)
          name = name + "-" + layoutName;
      }
      else if (pageNo > 0)
        name = name + "-" + (pageNo.ToString("D" + pagesNo.ToString().Length.ToString()));
      DrawingToOpen drng = new DrawingToOpen(m_PdfDrawings, m_DwfDrawings) { File = drngName, Name = name, LayoutName = layoutName, PageNo = pageNo > 0 ? pageNo : 1 };
      m_Drawings.Add(drng);
    }

    /// <summary>
    /// Writes the clicked menu caption into the focused row's Scale cell; does nothing when no row
    /// is focused.
    /// </summary>
    private void bbiSetScale_EditValueChanged(object sender, ItemClickEventArgs e)
    {
      pmSetScale.HidePopup();
      DrawingToOpen drng = CurrentDrawing;
      if (drng == null)
        return;
      xgvDrawings.SetRowCellValue(xgvDrawings.FocusedRowHandle, gcScale, e.Item.Caption);
    }

    /// <summary>
    /// Reads a ";"-separated list of chosen files and adds rows for each file not already in the
    /// list, so picking the same file twice does nothing. PDFs are counted for pages and DWFs are
    /// loaded for their layouts before rows are created.
    /// </summary>
    private void AddDrawings()
    {
      xgvDrawings.ClearSelection();
      try
      {
        string names = "";
        if ((names = exnExtensions.GetDocName("", true, this, true)) == "")
          return;

        string lst = names;
        while (lst != "")
        {
          string drngName = ilStandardLIB.StrUpToToken(ref lst, ";");
          if (m_Drawings.ToList().Find((x) => x.File == drngName) == null)
          {
            if (exnExtensions.FileIsPDF(drngName))
            {
              int pagesNo = PdfLoad.PagesNo(drngName);
              if (pagesNo == 1)
                AddItem(drngName, 0, 0, "");
              else
              {
                for (int pageNo = 1; pageNo <= pagesNo; pageNo++)
                  AddItem(drngName, pagesNo, pageNo, "");
              }
            }
            else if (exnExtensions.FileIsDWF(drngName))
            {
              var dwf = m_DwfDrawings.Load(drngName);
              foreach (var l in dwf.Layouts)
                AddItem(drngName, dwf.Layouts.Count, 0, l);
            }
            else
              AddItem(drngName, 0, 0, "");
          }
        }

        Init();
      }
      finally
      {
        // Brings the dialog back to the front after the file picker closes, even when nothing was
        // chosen.
        this.Activate();
      }
    }

    private void bbiAddDrawing_ItemClick(object sender, ItemClickEventArgs e)
    {
      AddDrawings();
    }

    /// <summary>
    /// Resolves the focused grid row to its list object through the Id column; Int32.MinValue is
    /// the grid's invalid row handle, so no focus returns null.
    /// </summary>
    private DrawingToOpen CurrentDrawing
    {
      get
      {
        if (xgDrawings.DataSource == null || xgvDrawings.FocusedRowHandle == Int32.MinValue)
          return null;

        System.Guid id = new Guid(xgvDrawings.GetRowCellValue(xgvDrawings.FocusedRowHandle, gcId).ToString());
        return m_Drawings.ToList().Find((x) => x.Id == id);
      }
    }

    /// <summary>
    /// Posts pending edits first so the drawing is built from the current cell values; any error is
    /// shown in the row's Message column instead of being thrown.
    /// </summary>
    private void PreviewCurrentDrawing()
    {
      PrepGrid();
      DrawingToOpen drng = CurrentDrawing;
      try
      {
        if ((drng != null) && (drng.Drawing != null))
        {
          m_PreviewDrawingFrm.SourceDrawing = drng.Drawing;
          PrepGrid();
          m_PreviewDrawingFrm.ShowDialog(this);
        }
      }
      catch (Exception ex)
      {
        drng.Message = ex.Message;
      }
    }

    private void bbiPreview_ItemClick(object sender, ItemClickEventArgs e)
    {
      PreviewCurrentDrawing();
    }

    /// <summary>
    /// Clears the row's message and cached document before loading, so the preview reflects the
    /// current DPI and conversion settings; the grid is refreshed afterwards to show any new
    /// message.
    /// </summary>
    private void bbiLoadAndPreviewCurrent_ItemClick(object sender, ItemClickEventArgs e)
    {
      DrawingToOpen drng = CurrentDrawing;
      if (drng != null)
      {
        try
        {
          drng.Message = "";
          PrepGrid();
          drng.SetDoc(null);
          drng.LoadDrawing(true);
          if (drng.Doc != null)
            PreviewCurrentDrawing();
        }
        catch (Exception ex)
        {
          drng.Message = ex.Message;
        }
        finally
        {
          PrepGrid();
        }
      }
    }

    /// <summary>
    /// Row ids are collected before any removal because removing items changes the grid's row
    /// handles. Without a selection, the focused row is removed instead.
    /// </summary>
    private void bbiDeleteX_Drawing_ItemClick(object sender, ItemClickEventArgs e)
    {
      DrawingToOpen drng = null;

      if (xgvDrawings.SelectedRowsCount > 0)
      {
        Guid[] rows = new System.Guid[xgvDrawings.SelectedRowsCount];
        for (int i = 0; i < xgvDrawings.SelectedRowsCount; i++)
          rows[i] = new System.Guid(xgvDrawings.GetRowCellValue(xgvDrawings.GetSelectedRows()[i], gcId).ToString());

        for (int i = 0; i < rows.Length; i++)
        {
          drng = m_Drawings.ToList().Find((x) => x.Id == rows[i]);
          if (drng != null)
            m_Drawings.Remove(drng);
        }
        Init();
      }
      else
      {
        drng = CurrentDrawing;
        if (drng != null)
        {
          m_Drawings.Remove(drng);
          Init();
        }
      }
    }

    private void xgvDrawings_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      UpdateRowView();
    }

    private void bbiView__Pdf_ItemClick(object sender, ItemClickEventArgs e)
    {
      DrawingToOpen drng = CurrentDrawing;
      if (drng != null)
        ilLIB.OpenFile(drng.File);
    }

    /// <summary>
    /// Progress callback run by ilWaitFrm.ShowProgress. Each row is checked for a valid name, its
    /// document loaded, added to the project under a unique name, given drawing properties and, for
    /// Sheet or Layout mode, a sheet. Rows that fail keep their error in Message; rows with no
    /// document are skipped.
    /// </summary>
    public int cbStoreDrawings(ilWaitFrm sender, ref object cbData)
    {
      sender.ButtonCancel.Visible = true;
      sender.Update();
      PrepGrid();

      int unitsSystem = GetUnitsSystem();
      ScaleSet = false;
      SheetsAdded = new List<string>();
      List<DrawingToOpen> drngsProcessed = new List<DrawingToOpen>();
      try
      {
        string pwait = ResourceMngr.rsrcGetMessage("PleaseWait");
        int drngs = 0;
        foreach (DrawingToOpen drng in m_Drawings)
        {
          // Lets the progress window handle its Cancel button between rows; cancelling stops
          // before the next row and keeps the rows already stored.
          Application.DoEvents();
          if (sender.DialogResult == DialogResult.Cancel)
            break;
          drngs++;
          sender.Msg = pwait + string.Format("  {0}/{1}  {2}", drngs, m_Drawings.Count, (ilLIB.DevMode ? drng.Name : ""));
          try
          {
            if (!ilLIB.IsValidFileName(drng.Name))
              ilLIB.MessageException(ResourceMngr.GetStrRsrc("IllegalCharsInDrawingTitle") + string.Format("  ({0})", drng.Name));

            vdDocument Doc = drng.Drawing;
            if (Doc == null)
              continue;

            string drngId = m_Proj.ProjectDrawingsManagement.GetDrawingUniqueName(drng.Name);
            string id = m_Proj.ProjectDrawingsManagement.AddDrawing(m_FolderId, drngId, drng.File, drng.DrngType, drng.SaveToDB, 0, Doc, drng.ImportParams);

            var drngprops = new DrawingProperties(id);
            drngprops.SetDefaultValues(m_Proj, drng.DrngType);
            drngprops.UnitsType = unitsSystem;
            drngprops.Unit = UnitsLIB.DefaultLinearUnit(ExnAppServices.Lib.BaseToDisplayUnit, unitsSystem);
            // A non-empty scale marks the properties as set and raises ScaleSet, which later
            // triggers the global-scale warning.
            if (drng.Scale != "")
            {
              if (!drng.StoreAsVector)
                drngprops.Unit = UnitsLIB.DefaultLinearUnit(ExnAppServices.Lib.BaseToDisplayUnit, unitsSystem);
              drngprops.ScaleSpec = drngprops.GlobalScale(drng.Scale);
              drngprops.PropsAreSet = 1;
              ScaleSet = true;
            }
            drngprops.Save(m_Proj);

            if (m_Dom == DrawingOperationMode.Sheet || m_Dom == DrawingOperationMode.Layout)
            {
              string sId = m_Proj.ProjectDrawingsManagement.AddSheet(drngId, id, m_Dom, false);
              SheetsAdded.Add(sId);
            }
            drngsProcessed.Add(drng);
          }
          catch (Exception ex)
          {
            drng.Message = ex.Message;
          }
          finally
          {
            // Releases each row's document after storing or failing, so memory does not grow with
            // the number of rows.
            drng.SetDoc(null);
          }
        }
      }
      finally
      {
        // Stored rows are removed only after the loop, because removing from m_Drawings while
        // enumerating it would break the foreach.
        foreach (var drng in drngsProcessed)
          m_Drawings.Remove(drng);

        PrepGrid();
      }
      return 1;
    }

    /// <summary>
    /// The OK button's own DialogResult is None, so this handler decides whether to close:
    /// immediately when the list is empty, otherwise only when every row was stored by
    /// cbStoreDrawings.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
      if (m_Drawings.Count == 0)
        DialogResult = DialogResult.OK;
      else
      {
        try
        {
          object cbdata = null;
          ilWaitFrm.ShowProgress(cbStoreDrawings, ref cbdata, this);
          ProjectDomainNotificationMessage msg = new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.Altered, m_Proj.ProjGID, null);
          NotificationsManager.SendNotification(msg);

          DialogResult =
            (m_Drawings.Count == 0) ?
              DialogResult.OK :
              DialogResult.None;
        }
        finally
        {
          Init();
        }
      }
    }

    /// <summary>
    /// Converts the button edit's position to screen coordinates for the scale popup. xborders is
    /// half the width the frame adds, and yborders is the height the frame adds minus one side
    /// border; for example Width 786 with client width 770 gives 8, and Height 583 with client
    /// height 544 gives 31.
    /// </summary>
    private void riGetScale_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      int xborders = (Width - ClientSize.Width) / 2;
      int yborders = Height - ClientSize.Height - xborders;
      Point pop = new Point((((ButtonEdit)sender).Right + Left - 100), ((ButtonEdit)sender).Bottom + Top + yborders + 30);
      pmSetScale.ShowPopup(pop);
    }

    /// <summary>
    /// Copies the focused cell's value to every row below it. Name gets a running suffix ("A"
    /// becomes "A_1", "A_2", ...); Scale is copied only to rows of the same drawing type, Dpi and
    /// ConvertToVector only to PDFs, and SaveToDB only to vector rows.
    /// </summary>
    private void FillDown()
    { 
      xgvDrawings.ClearSelection();
      PrepGrid();
      DrawingToOpen drng = CurrentDrawing;
      if (drng == null)
        return;

      GridColumn col = xgvDrawings.FocusedColumn;
      if (col == null)
        return;

      int currentRow = xgvDrawings.FocusedRowHandle;
      try
      {
        object val = xgvDrawings.GetRowCellValue(xgvDrawings.FocusedRowHandle, col);

        bool currentRowFile = exnExtensions.FileIsVector(drng.File);


        // Walks from the first row because the grid offers no way to start at an arbitrary row;
        // started turns true at the originally focused row, so only later rows are changed.
        xgvDrawings.MoveFirst();
        int n = 0;
        bool started = false;
        xgvDrawings.BeginDataUpdate();
        while (true)
        {
          if (started)
          {
            DrawingToOpen drng2 = CurrentDrawing;
            if (col == gcName)
            {
              n++;
              xgvDrawings.SetRowCellValue(xgvDrawings.FocusedRowHandle, col, (col == gcScale ? val : (val != null ? val.ToString() : null)) + "_" + n.ToString());
            }
            else if ((col == gcScale && drng.DrngType == drng2.DrngType) ||
              (col == gcDpi && drng2.IsPdf) ||
              (col == gcConvertToVector && drng2.IsPdf) ||
              (col == gcSaveToDB && drng2.IsVector))
              xgvDrawings.SetRowCellValue(xgvDrawings.FocusedRowHandle, col, val);
          }
          else
            started = started || xgvDrawings.FocusedRowHandle == currentRow;

          if (xgvDrawings.IsLastRow)
            break;
          xgvDrawings.MoveNext();
        }
      }
      finally
      {
        xgvDrawings.EndDataUpdate();
      }
      // Focus moved while walking the rows, so it is restored to the row the user started from.
      xgvDrawings.FocusedRowHandle = currentRow;
    }

    private void bbiFillDown_ItemClick(object sender, ItemClickEventArgs e)
    {
      FillDown();
    }

    /// <summary>
    /// Scales of non-vector rows depend on the units system, so they are cleared whenever it
    /// changes; vector rows keep theirs.
    /// </summary>
    private void ResetScales()
    {  
      foreach (var i in m_Drawings)
        if (!i.IsVector)
          i.Scale = "";
    }

    private void btnUnitsType_EditValueChanged(object sender, EventArgs e)
    {
      ResetScales();
      Init();
    }

    /// <summary>
    /// Progress callback that loads every row's drawing with IsAnalysing set around the load. Load
    /// exceptions are ignored so one bad file does not stop the rest.
    /// </summary>
    public int cbAnalysePdfDrawings(ilWaitFrm sender, ref object cbData)
    {
      sender.ButtonCancel.Visible = true;
      sender.Update();

      cbData = null;
      string pwait = ResourceMngr.rsrcGetMessage("PleaseWait");
      int drngs = 0;
      foreach (DrawingToOpen drng in m_Drawings)
      {
        Application.DoEvents();
        if (sender.DialogResult == DialogResult.Cancel)
          break;
        drngs++;
        sender.Msg = pwait + string.Format("  {0}/{1}", drngs, m_Drawings.Count);
        try
        {
          drng.IsAnalysing = true;
          drng.LoadDrawing(true);
        }
        catch
        {
        }
        finally
        {
          drng.IsAnalysing = false;
        }
      }
      PrepGrid();
      return 1;
    }

    /// <summary>
    /// Clears every row's message and cached document first, so analysis reloads all drawings with
    /// the current settings.
    /// </summary>
    private void bbiAnalyseDrawings_ItemClick(object sender, ItemClickEventArgs e)
    {
      xgvDrawings.ClearSelection();

      object o = true;
      foreach (DrawingToOpen drng in m_Drawings)
      {
        drng.Message = "";
        drng.SetDoc(null);
      }
      PrepGrid();
      int res = ilWaitFrm.ShowProgress(cbAnalysePdfDrawings, ref o, null);
      UpdateRowView();
    }

    /// <summary>
    /// Commits the open cell editor and refreshes rows, so values typed but not yet posted are read
    /// and messages set on objects become visible. Update repaints immediately, which matters while
    /// a progress or preview window is running.
    /// </summary>
    private void PrepGrid()
    {
      xgvDrawings.PostEditor();
      xgvDrawings.CloseEditor();
      xgvDrawings.UpdateCurrentRow();
      xgvDrawings.RefreshData();
      xgDrawings.Update();
    }

    private void bbiImportDrawingParams_ItemClick(object sender, ItemClickEventArgs e)
    {
      using (ImportDrawingParamsFrm frm = new ImportDrawingParamsFrm(OperationId))
        frm.ShowDialog();
    }

    /// <summary>
    /// Paints the Dpi and ConvertToVector cells of vector and image rows as plain background, so
    /// those settings appear empty where they do not apply.
    /// </summary>
    private void xgvDrawings_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      if (e.RowHandle == Int32.MinValue)
        return;

      if ((e.Column == gcConvertToVector) ||
        (e.Column == gcDpi))
      {
        object file = xgvDrawings.GetRowCellValue(e.RowHandle, gcFile);
        if (file == null)
          return;

        if ((exnExtensions.FileIsVector(file.ToString())) ||
          exnExtensions.FileIsImage(file.ToString()))
        {
          Color c = Color.White;
          if (e.RowHandle == xgvDrawings.FocusedRowHandle)
            c = this.xgvDrawings.Appearance.SelectedRow.BackColor;
          else
            c = ilLIB.MainFrmIntfc.DefAppearance.BackColor;

          Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, c, c, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
          e.Graphics.FillRectangle(brush, e.Bounds);
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Blocks editing of cells that do not apply to the row's file type, matching what
    /// CustomDrawCell hides.
    /// </summary>
    private void xgvDrawings_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GridView view = sender as GridView;
      if (view == null)
        return;

      if (view.FocusedRowHandle == Int32.MinValue)
        return;

      object file = xgvDrawings.GetRowCellValue(view.FocusedRowHandle, gcFile);
      if (file == null)
        return;

      string s = file.ToString();
      if ((view.FocusedColumn == gcConvertToVector) || (view.FocusedColumn == gcDpi))
        e.Cancel = exnExtensions.FileIsVector(s) || exnExtensions.FileIsImage(s);

      else if (view.FocusedColumn == gcSaveToDB)
        // PDFs and images may be stored as drawings only
        e.Cancel = exnExtensions.FileIsPDF(s) || exnExtensions.FileIsImage(s) || exnExtensions.FileIsDWF(s);
    }

    /// <summary>
    /// Gives the SaveToDB cell of PDF and image rows the row background colour, matching the
    /// read-only editor chosen in CustomRowCellEdit.
    /// </summary>
    private void xgvDrawings_RowCellStyle(object sender, RowCellStyleEventArgs e)
    {
      if (e.RowHandle == Int32.MinValue)
        return;


      if (e.Column == gcSaveToDB)
      {
        object file = xgvDrawings.GetRowCellValue(e.RowHandle, gcFile);
        if (file == null)
          return;

        if ((exnExtensions.FileIsPDF(file.ToString())) ||
          exnExtensions.FileIsImage(file.ToString()))
        {
          Color c = Color.White;
          if (e.RowHandle == xgvDrawings.FocusedRowHandle)
            c = this.xgvDrawings.Appearance.SelectedRow.BackColor;
          else
            c = ilLIB.MainFrmIntfc.DefAppearance.BackColor;
          e.Appearance.BackColor = c;
        }
      }
    }

    /// <summary>
    /// PDF and image rows get the read-only checkbox so SaveToDB cannot be toggled for them; other
    /// rows get the editable one.
    /// </summary>
    private void xgvDrawings_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
    {
      if (e.RowHandle == Int32.MinValue)
        return;

      if (e.Column == gcSaveToDB)
      {
        object file = xgvDrawings.GetRowCellValue(e.RowHandle, gcFile);
        if (file == null)
          return;

        if ((exnExtensions.FileIsPDF(file.ToString())) ||
          exnExtensions.FileIsImage(file.ToString()))
          e.RepositoryItem = riSaveToDBReadOnly;
        else
          e.RepositoryItem = riSaveToDB;
      }
    }

    /// <summary>
    /// A new DPI or conversion choice drops the row's loaded document so the next preview or store
    /// builds it again. It acts on the focused row, which is the row being edited.
    /// </summary>
    private void xgvDrawings_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      if (e.RowHandle == Int32.MinValue)
        return;

      if ((e.Column == gcDpi) || (e.Column == gcConvertToVector))
      {
        DrawingToOpen drng = CurrentDrawing;
        if (drng != null)
        {
          drng.SetDoc(null);
          if (e.Column == gcDpi)
            // draw at a different resolution
            m_PdfDrawings.ClearPdf(drng);
        }
      }
    }

    #region Designer
    /// <summary>
    /// Designer layout. The OK button is set to DialogResult None so btnOk_Click alone decides when
    /// the dialog closes, and the hidden Id column is what CurrentDrawing reads to find row
    /// objects.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            this.bmAddDrawingsEx = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiAddDrawing = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPreviewDrawing = new DevExpress.XtraBars.BarSubItem();
            this.bbiPreview = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPreviewDrawing__AndLoadCurrent = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPdfView = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDrawingsAnalysis = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX__Drawing = new DevExpress.XtraBars.BarButtonItem();
            this.bbiFillDown = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSettings__ImportDrawingParams = new DevExpress.XtraBars.BarButtonItem();
            this.btnUnitsType = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.xgDrawings = new DevExpress.XtraGrid.GridControl();
            this.xgvDrawings = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcFile = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSaveToDB = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riSaveToDB = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcScale = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riGetScale = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcDpi = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcConvertToVector = new DevExpress.XtraGrid.Columns.GridColumn();
            this.tiConvertToVector = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcMessage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riSaveToDBReadOnly = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.pmSetScale = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmAddDrawingsEx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgDrawings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvDrawings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSaveToDB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riGetScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tiConvertToVector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSaveToDBReadOnly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmSetScale)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 478);
            this.pcDialog.Size = new System.Drawing.Size(770, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(5456, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(5548, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmAddDrawingsEx
            // 
            this.bmAddDrawingsEx.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmAddDrawingsEx.DockControls.Add(this.barDockControlTop);
            this.bmAddDrawingsEx.DockControls.Add(this.barDockControlBottom);
            this.bmAddDrawingsEx.DockControls.Add(this.barDockControlLeft);
            this.bmAddDrawingsEx.DockControls.Add(this.barDockControlRight);
            this.bmAddDrawingsEx.Form = this;
            this.bmAddDrawingsEx.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiAddDrawing,
            this.bbiDeleteX__Drawing,
            this.bbiPdfView,
            this.bbiPreview,
            this.bbiFillDown,
            this.btnUnitsType,
            this.bbiDrawingsAnalysis,
            this.bbiSettings__ImportDrawingParams,
            this.bbiPreviewDrawing,
            this.bbiPreviewDrawing__AndLoadCurrent});
            this.bmAddDrawingsEx.MainMenu = this.bar2;
            this.bmAddDrawingsEx.MaxItemId = 12;
            this.bmAddDrawingsEx.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1});
            this.bmAddDrawingsEx.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddDrawing),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPreviewDrawing, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingsAnalysis),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__Drawing),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFillDown, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSettings__ImportDrawingParams, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUnitsType)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiAddDrawing
            // 
            this.bbiAddDrawing.Caption = "Add drawings";
            this.bbiAddDrawing.Id = 0;
            this.bbiAddDrawing.Name = "bbiAddDrawing";
            this.bbiAddDrawing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddDrawing_ItemClick);
            // 
            // bbiPreviewDrawing
            // 
            this.bbiPreviewDrawing.Caption = "Preview";
            this.bbiPreviewDrawing.Id = 10;
            this.bbiPreviewDrawing.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPreview),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPreviewDrawing__AndLoadCurrent),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPdfView, true)});
            this.bbiPreviewDrawing.Name = "bbiPreviewDrawing";
            this.bbiPreviewDrawing.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bbiPreview
            // 
            this.bbiPreview.Caption = "Preview";
            this.bbiPreview.Id = 3;
            this.bbiPreview.Name = "bbiPreview";
            this.bbiPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPreview_ItemClick);
            // 
            // bbiPreviewDrawing__AndLoadCurrent
            // 
            this.bbiPreviewDrawing__AndLoadCurrent.Caption = "Load and preview current";
            this.bbiPreviewDrawing__AndLoadCurrent.Id = 11;
            this.bbiPreviewDrawing__AndLoadCurrent.Name = "bbiPreviewDrawing__AndLoadCurrent";
            this.bbiPreviewDrawing__AndLoadCurrent.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLoadAndPreviewCurrent_ItemClick);
            // 
            // bbiPdfView
            // 
            this.bbiPdfView.Caption = "Open Pdf";
            this.bbiPdfView.Id = 2;
            this.bbiPdfView.Name = "bbiPdfView";
            this.bbiPdfView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiView__Pdf_ItemClick);
            // 
            // bbiDrawingsAnalysis
            // 
            this.bbiDrawingsAnalysis.Caption = "Analyse";
            this.bbiDrawingsAnalysis.Id = 7;
            this.bbiDrawingsAnalysis.Name = "bbiDrawingsAnalysis";
            this.bbiDrawingsAnalysis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAnalyseDrawings_ItemClick);
            // 
            // bbiDeleteX__Drawing
            // 
            this.bbiDeleteX__Drawing.Caption = "Delete drawing";
            this.bbiDeleteX__Drawing.Id = 1;
            this.bbiDeleteX__Drawing.Name = "bbiDeleteX__Drawing";
            this.bbiDeleteX__Drawing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteX_Drawing_ItemClick);
            // 
            // bbiFillDown
            // 
            this.bbiFillDown.Caption = "Fill down";
            this.bbiFillDown.Id = 5;
            this.bbiFillDown.Name = "bbiFillDown";
            this.bbiFillDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiFillDown_ItemClick);
            // 
            // bbiSettings__ImportDrawingParams
            // 
            this.bbiSettings__ImportDrawingParams.Caption = "Import Drawing Params";
            this.bbiSettings__ImportDrawingParams.Id = 9;
            this.bbiSettings__ImportDrawingParams.Name = "bbiSettings__ImportDrawingParams";
            this.bbiSettings__ImportDrawingParams.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiImportDrawingParams_ItemClick);
            // 
            // btnUnitsType
            // 
            this.btnUnitsType.Caption = "Units type";
            this.btnUnitsType.Edit = this.repositoryItemComboBox1;
            this.btnUnitsType.EditWidth = 122;
            this.btnUnitsType.Id = 6;
            this.btnUnitsType.Name = "btnUnitsType";
            this.btnUnitsType.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            this.btnUnitsType.EditValueChanged += new System.EventHandler(this.btnUnitsType_EditValueChanged);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Items.AddRange(new object[] {
            "Metric (Decimal)",
            "US Engineering",
            "US Architecture"});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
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
            this.barDockControlTop.Manager = this.bmAddDrawingsEx;
            this.barDockControlTop.Size = new System.Drawing.Size(770, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 521);
            this.barDockControlBottom.Manager = this.bmAddDrawingsEx;
            this.barDockControlBottom.Size = new System.Drawing.Size(770, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmAddDrawingsEx;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 472);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(770, 49);
            this.barDockControlRight.Manager = this.bmAddDrawingsEx;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 472);
            // 
            // xgDrawings
            // 
            this.xgDrawings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgDrawings.Location = new System.Drawing.Point(0, 49);
            this.xgDrawings.MainView = this.xgvDrawings;
            this.xgDrawings.MenuManager = this.bmAddDrawingsEx;
            this.xgDrawings.Name = "xgDrawings";
            this.xgDrawings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riGetScale,
            this.tiConvertToVector,
            this.riSaveToDB,
            this.riSaveToDBReadOnly});
            this.xgDrawings.Size = new System.Drawing.Size(770, 429);
            this.xgDrawings.TabIndex = 5;
            this.xgDrawings.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvDrawings});
            // 
            // xgvDrawings
            // 
            this.xgvDrawings.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcFile,
            this.gcName,
            this.gcSaveToDB,
            this.gcScale,
            this.gcDpi,
            this.gcConvertToVector,
            this.gcMessage,
            this.gcId});
            this.xgvDrawings.GridControl = this.xgDrawings;
            this.xgvDrawings.Name = "xgvDrawings";
            this.xgvDrawings.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvDrawings.OptionsFilter.AllowFilterEditor = false;
            this.xgvDrawings.OptionsView.ShowGroupPanel = false;
            this.xgvDrawings.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.xgvDrawings_CustomDrawCell);
            this.xgvDrawings.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.xgvDrawings_RowCellStyle);
            this.xgvDrawings.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.xgvDrawings_CustomRowCellEdit);
            this.xgvDrawings.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.xgvDrawings_ShowingEditor);
            this.xgvDrawings.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.xgvDrawings_FocusedRowChanged);
            this.xgvDrawings.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.xgvDrawings_CellValueChanged);
            // 
            // gcFile
            // 
            this.gcFile.Caption = "File";
            this.gcFile.FieldName = "File";
            this.gcFile.Name = "gcFile";
            this.gcFile.OptionsColumn.AllowEdit = false;
            this.gcFile.OptionsColumn.AllowFocus = false;
            this.gcFile.Visible = true;
            this.gcFile.VisibleIndex = 0;
            this.gcFile.Width = 155;
            // 
            // gcName
            // 
            this.gcName.Caption = "Name";
            this.gcName.FieldName = "Name";
            this.gcName.Name = "gcName";
            this.gcName.Visible = true;
            this.gcName.VisibleIndex = 1;
            this.gcName.Width = 124;
            // 
            // gcSaveToDB
            // 
            this.gcSaveToDB.Caption = "SaveToDB";
            this.gcSaveToDB.ColumnEdit = this.riSaveToDB;
            this.gcSaveToDB.FieldName = "SaveToDB";
            this.gcSaveToDB.Name = "gcSaveToDB";
            this.gcSaveToDB.Visible = true;
            this.gcSaveToDB.VisibleIndex = 2;
            // 
            // riSaveToDB
            // 
            this.riSaveToDB.AutoHeight = false;
            this.riSaveToDB.Name = "riSaveToDB";
            // 
            // gcScale
            // 
            this.gcScale.Caption = "Scale";
            this.gcScale.ColumnEdit = this.riGetScale;
            this.gcScale.FieldName = "Scale";
            this.gcScale.Name = "gcScale";
            this.gcScale.Visible = true;
            this.gcScale.VisibleIndex = 3;
            this.gcScale.Width = 80;
            // 
            // riGetScale
            // 
            this.riGetScale.AutoHeight = false;
            this.riGetScale.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
            this.riGetScale.Name = "riGetScale";
            this.riGetScale.ReadOnly = true;
            this.riGetScale.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.riGetScale_ButtonClick);
            // 
            // gcDpi
            // 
            this.gcDpi.Caption = "Dpi";
            this.gcDpi.FieldName = "Dpi";
            this.gcDpi.Name = "gcDpi";
            this.gcDpi.Visible = true;
            this.gcDpi.VisibleIndex = 4;
            this.gcDpi.Width = 34;
            // 
            // gcConvertToVector
            // 
            this.gcConvertToVector.Caption = "ConvertToVector";
            this.gcConvertToVector.ColumnEdit = this.tiConvertToVector;
            this.gcConvertToVector.FieldName = "ConvertToVector";
            this.gcConvertToVector.Name = "gcConvertToVector";
            this.gcConvertToVector.Visible = true;
            this.gcConvertToVector.VisibleIndex = 5;
            this.gcConvertToVector.Width = 38;
            // 
            // tiConvertToVector
            // 
            this.tiConvertToVector.AutoHeight = false;
            this.tiConvertToVector.Name = "tiConvertToVector";
            // 
            // gcMessage
            // 
            this.gcMessage.Caption = "Message";
            this.gcMessage.FieldName = "Message";
            this.gcMessage.Name = "gcMessage";
            this.gcMessage.OptionsColumn.ReadOnly = true;
            this.gcMessage.Visible = true;
            this.gcMessage.VisibleIndex = 6;
            this.gcMessage.Width = 142;
            // 
            // gcId
            // 
            this.gcId.Caption = "Id";
            this.gcId.FieldName = "Id";
            this.gcId.Name = "gcId";
            this.gcId.OptionsColumn.ShowInCustomizationForm = false;
            this.gcId.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // riSaveToDBReadOnly
            // 
            this.riSaveToDBReadOnly.AutoHeight = false;
            this.riSaveToDBReadOnly.Name = "riSaveToDBReadOnly";
            this.riSaveToDBReadOnly.ReadOnly = true;
            // 
            // pmSetScale
            // 
            this.pmSetScale.Manager = this.bmAddDrawingsEx;
            this.pmSetScale.Name = "pmSetScale";
            // 
            // AddDrawingExFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(770, 544);
            this.Controls.Add(this.xgDrawings);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "AddDrawingExFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddDrawingExFrm_FormClosing);
            this.Load += new System.EventHandler(this.AddDrawingExFrm_Load);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.xgDrawings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmAddDrawingsEx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgDrawings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvDrawings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSaveToDB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riGetScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tiConvertToVector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSaveToDBReadOnly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmSetScale)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion 
  }
}
