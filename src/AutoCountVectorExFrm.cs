/*
 * Counts where a chosen block occurs in a sheet's drawing and places a marker insert on each hit.
 * On load, the sheet's main drawing is copied into the right-hand viewer and exploded, and its
 * layers take the sheet's freeze states. The blocks found in it fill a list with a preview, and an
 * acvBlocks search mode is created. Choosing a block, drawing a search region or pressing search
 * clears the old markers and reruns the mode's search. Results live in the mode's m_Inserts,
 * sorted by distance, and the one-based m_CurrentIns drives Prev/Next navigation, the highlight
 * and the zoom. Layers named after SearchLayers values hold the region, the markers and the
 * current highlight.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ILVSLib;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.WinMessages;
using vdControls;

namespace ObroRel.Msrmnts2d
{
    public class AutoCountVectorExFrm : ilForm
    {
        private ProjectDomain m_Proj;
        private List<acvBlockInfo> m_Blocks;        
        private PerformMeasurement m_prfmMeasurement;
        private BarManager bmAutoCountVector;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl sccAutoCountVector;
        private vdFramedControl vfcAutoCountVector;
        private BarButtonItem bbiSave__AndClose;
        private BarButtonItem bbiBinocularsX__Objects;
        private BarButtonItem bbiDefineRegion;
        private BarButtonItem bbiZoomIn;
        private BarButtonItem bbiZoomOut;
        private BarButtonItem bbiZoomExtents;
        private BarButtonItem bbiZoomWindow;
        private BarButtonItem bbiErase__SearchRegion;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private RepositoryItemComboBox repositoryItemComboBox2;
        private BarButtonItem bbiAutoSearch;
        private BarStaticItem bsiCount;
        private DevExpress.XtraTab.XtraTabControl xtcParams;
        private DevExpress.XtraTab.XtraTabPage xtpBlocks;
        private DevExpress.XtraEditors.SplitContainerControl sccParams;
        private vdFramedControl vdfcBlock;
        public DevExpress.XtraEditors.ListBoxControl lbBlocks;
        private BarButtonItem bbiDeleteX__Selected;
        private RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private BarButtonItem bbiPrevious;
        private BarButtonItem bbiNext;
        private DevExpress.XtraEditors.GroupControl gcTextInfo;
        private DevExpress.XtraEditors.CheckEdit cbAllText;
        private DevExpress.XtraEditors.CheckEdit cbMatchCase;
        private DevExpress.XtraEditors.TextEdit teSearchText;
        private DevExpress.XtraEditors.LabelControl lblSearchText;
        private BarEditItem beiFigureZoomSize;
        private RepositoryItemComboBox repositoryItemComboBox3;
        private RepositoryItemColorPickEdit repositoryItemColorPickEdit1;
        private BarEditItem beiFigureColor;
        private RepositoryItemColorEdit repositoryItemColorEdit1;
        /// <summary>
        /// Extended-property key under which each marker insert stores its zero-based position in
        /// the sorted result list.
        /// </summary>
        private static string ListId = "ListId";
        public Color Color4Mark { get { return (Color)beiFigureColor.EditValue; } }
        /// <summary>
        /// Returns the search text trimmed, or an empty string when the box is null or empty.
        /// </summary>
        public string SearchText { get { return String.IsNullOrEmpty(teSearchText.Text) ? "" : teSearchText.Text.Trim(); } }
        public bool MatchWholeWord { get { return cbAllText.Checked; } }
        public bool MatchCase { get { return cbMatchCase.Checked; } }
        private vdRect SearchRegion { get; set; }
        /// <summary>
        /// True only when the list has a selection, the block list is non-empty and the selected
        /// entry carries a block.
        /// </summary>
        private bool BlockSelected
        {
            get
            {
                if (lbBlocks.SelectedIndex < 0 || m_Blocks == null || m_Blocks.Count == 0) return false;
                else if (m_Blocks[lbBlocks.SelectedIndex].Block == null) return false;
                else return true;
            }
        }
        public acvBlockInfo BlockInfo { get { return BlockSelected ? m_Blocks[lbBlocks.SelectedIndex] : null; } }
        private vdDocument SheetDoc { get; set; }
        private vdDocument Doc { get { return vfcAutoCountVector.BaseControl.ActiveDocument; } }
        /// <summary>
        /// All entities on the Objects layer, which holds the marker inserts that DoSearch creates.
        /// </summary>
        public vdEntities ObjectsLocated { get { return Layer(SearchLayers.Objects).GetReferenceObjects(); } }             
        /// <summary>
        /// While true, SetButtons disables the search, region and clear buttons so a second action
        /// cannot start during rectangle picking.
        /// </summary>
        private bool m_SpecifyingRect = false;
        public vdBlock m_Block4Mark = null;
        /// <summary>
        /// Scales filled by GetBlock4Mark through ref parameters and applied to every marker
        /// insert.
        /// </summary>
        private double m_BlockScaleX = 0;
        private double m_BlockScaleY = 0;
        /// <summary>
        /// One-based index into the mode's m_Inserts of the focused result; 0 means nothing is
        /// focused.
        /// </summary>
        private int m_CurrentIns = 0;
        /// <summary>
        /// Current search mode; every search, highlight and region call goes through it, so most
        /// handlers do nothing while it is null.
        /// </summary>
        private acvBase m_acvMode = null;       
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The zoom combo's first entry is localized text that is not an integer, so with it
        /// selected ResizeFigure leaves the view size alone. The other entries are target heights
        /// in pixels for the focused figure.
        /// </summary>
        public AutoCountVectorExFrm(ProjectDomain proj, PerformMeasurement prfmMeasurement, vdDocument sheetDoc, Color color4Mark) : base(proj.OperationId)
        {
            InitializeComponent();            
            if (proj == null) return;            
            m_prfmMeasurement = prfmMeasurement;
            m_Proj = proj;
            SheetDoc = sheetDoc;
            beiFigureColor.EditValue = color4Mark;
            SetButtons();
            vfcAutoCountVector.BaseControl.InitializeDocument += BaseControl_InitializeDocument;
            vfcAutoCountVector.BaseControl.UnInitializeDocument += BaseControl_UnInitializeDocument;
            vfcAutoCountVector.BaseControl.vdMouseDown += BaseControl_vdMouseDownSelectingObjects;
            RepositoryItemComboBox combo = beiFigureZoomSize.Edit as RepositoryItemComboBox;
            combo.Items.Add(RsrcMngr.ResourceMngr.rsrcGetMessage("NoZoom"));
            combo.Items.Add("10");
            combo.Items.Add("20");
            combo.Items.Add("30");
            combo.Items.Add("40");
            combo.Items.Add("50");
            combo.Items.Add("100");
            beiFigureZoomSize.EditValue = combo.Items[0];
        }                
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Sets a fixed layout version string after the base version logic has run.
            base.FrmLayoutVersion = "4ABD0150-1748-4B00-ABBD-3B038FD66B8D";
        }
        public override void ExportFormToXLS(string XLSFilename)
        {
            ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, bmAutoCountVector);
        }
        /// <summary>
        /// Subscribes to the viewer's document changes and turns on preview highlighting of objects
        /// under the cursor.
        /// </summary>
        private void BaseControl_InitializeDocument(vdDocument document)
        {
            if (Doc != null)
            {
                Doc.OnBeforeModifyObject += Doc_OnBeforeModifyObject;
                Doc.GlobalRenderProperties.SelectionPreview = vdRenderGlobalProperties.SelectionPreviewFlags.ObjectsUnderCursor;
            }
        }
        private void BaseControl_UnInitializeDocument(vdDocument document)
        {
            if (Doc != null)
            {
                Doc.OnBeforeModifyObject -= Doc_OnBeforeModifyObject;
            }
        }
        /// <summary>
        /// Passes modification events to the search mode unless the mode has asked for them to be
        /// skipped.
        /// </summary>
        private void Doc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
        {
            if (m_acvMode != null && !m_acvMode.SkipModifyingObjectEvent) m_acvMode.OnBeforeModifyObject(sender, propertyname, newvalue, ref cancel);
        }
        /// <summary>
        /// Passes every mouse-down in the main viewer to the mode's object selection; the cancel
        /// flag is never set here.
        /// </summary>
        private void BaseControl_vdMouseDownSelectingObjects(MouseEventArgs e, ref bool cancel)
        {
            if (m_acvMode != null) m_acvMode.SelectingObjects(e);
        }
        /// <summary>
        /// Saves the layout under the same key that Load restores from, then cancels any command
        /// still running in the viewer.
        /// </summary>
        private void AutoCountVectorFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, "Extraxion", null);
            Doc.CommandAction.Cancel();
        }  
        /// <summary>
        /// Moves focus to result newInsIdx, wrapping around: 0 goes to the last result, and
        /// anything negative or past the end goes to the first. With 5 results, Prev from 1 passes
        /// 0 and lands on 5, and Next from 5 passes 6 and lands on 1. The old highlight is cleared,
        /// the count caption updated, the figure zoomed, centred if off screen, and marked. Redraw
        /// happens in finally, only when something changed.
        /// </summary>
        private void FocusItem(int newInsIdx, bool resetZoom)
        {
            if (m_acvMode == null) return;
            bool modified = false;
            try
            {
                modified = m_acvMode.ClearFigureMark();
                bbiPrevious.Enabled = m_acvMode.m_TotalIns > 1;
                bbiNext.Enabled = m_acvMode.m_TotalIns > 1;
                if (m_acvMode.m_TotalIns == 0)
                {
                    m_CurrentIns = 0;
                    bsiCount.Caption = String.Format("{0} : {1}", RsrcMngr.ResourceMngr.rsrcGetMessage("Objects"), m_acvMode.m_TotalIns);
                }
                else
                {
                    if (newInsIdx > 0 && newInsIdx <= m_acvMode.m_TotalIns) m_CurrentIns = newInsIdx;
                    else if (newInsIdx == 0) m_CurrentIns = m_acvMode.m_TotalIns;
                    else m_CurrentIns = 1;
                    bsiCount.Caption = String.Format("{0} : {1}/{2}", RsrcMngr.ResourceMngr.rsrcGetMessage("Objects"), m_CurrentIns, m_acvMode.m_TotalIns);
                }
                // Leaves before indexing when there are no results, so m_Inserts is only read at a
                // valid one-based position.
                if (m_CurrentIns <= 0 || m_CurrentIns > m_acvMode.m_TotalIns) return;
                acvInsertInfo ins = m_acvMode.m_Inserts[m_CurrentIns - 1];
                vdFigure fig = ins.ObjectCounted;
                if (fig != null)
                {
                    // If the counted figure's box lies inside the marker's box, the marker is
                    // framed instead, so the highlight covers both.
                    if (fig.BoundingBox.BoxInBox(((vdFigure)ins.Object4Mark).BoundingBox)) fig = ins.Object4Mark;
                    ResizeFigure(fig, resetZoom);
                    if (!fig.InVisibleArea()) Doc.ActiveLayOut.ViewCenter = new gPoint(fig.BoundingBox.MidPoint);
                    MarkFigure(fig);                    
                    modified = true;
                }
            }
            finally { if (modified) Doc.Redraw(true); }
        }
        /// <summary>
        /// Zooms so that the figure is about size pixels tall. With DisplayHeight 600 and size 20,
        /// vs is 30 and ViewSize becomes 30 times the figure height. Unless resetZoom is set, a
        /// figure already at least size pixels tall keeps the current zoom. Returns false when no
        /// zoom was applied, including when the combo shows the non-numeric entry.
        /// </summary>
        private bool ResizeFigure(vdFigure fig, bool resetZoom)
        {
            int size;
            if (!Int32.TryParse(beiFigureZoomSize.EditValue.ToString(), out size)) return false;
            int s = size;
            if (!resetZoom && (fig.BoundingBox.Height / Doc.ActiveLayOut.PixelSize) >= s) return false;
            int vs = Doc.ActiveLayOut.DisplayHeight / s;
            // Keeps the multiplier at 1 or more when the chosen size is larger than the display
            // height.
            vs = vs == 0 ? 1 : vs;
            Doc.ViewSize = vs * fig.BoundingBox.Height;
            return true;
        }
        /// <summary>
        /// Draws the highlight on the CurrentObject layer as a semi-transparent solid rectangle
        /// over the figure's box and two diagonals forming an X. The diagonals are white when the
        /// layer pen is black and black otherwise, so they contrast with the fill. Inserts use
        /// GetBoundingBox instead of the BoundingBox property.
        /// </summary>
        private void MarkFigure(vdFigure fig)
        {
            if (m_acvMode != null) m_acvMode.ClearFigureMark();            
            vdLayer layer = Layer(SearchLayers.CurrentObject);
            Box box = fig is vdInsert ? (fig as vdInsert).GetBoundingBox() : fig.BoundingBox;
            VectorDraw.Professional.vdFigures.vdRect rect = 
                new VectorDraw.Professional.vdFigures.vdRect(Doc, 
                new gPoint(box.Left, box.Bottom), 
                box.Width,
                box.Height, 
                0);
            rect.setDocumentDefaults();
            rect.Layer = layer;
            rect.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
            rect.HatchProperties.Solid2dTransparency = 120;
            Doc.Model.Entities.Add(rect);
            Doc.Model.Entities.ChangeOrder(rect, true);
            VectorDraw.Professional.vdFigures.vdLine line = new VectorDraw.Professional.vdFigures.vdLine(Doc, new gPoint(box.Left, box.Bottom), new gPoint(box.Right, box.Top));            
            line.setDocumentDefaults();
            line.Layer = layer;          
            line.PenColor = new vdColor(layer.PenColor.AsSystemColor() == Color.Black ? Color.White : Color.Black);
            Doc.Model.Entities.Add(line);
            line = new VectorDraw.Professional.vdFigures.vdLine(Doc, new gPoint(box.Left, box.Top), new gPoint(box.Right, box.Bottom));
            line.setDocumentDefaults();
            line.Layer = layer;
            line.PenColor = new vdColor(layer.PenColor.AsSystemColor() == Color.Black ? Color.White : Color.Black);
            Doc.Model.Entities.Add(line);
        }
        /// <summary>
        /// Returns the layer named after lrCode, creating and styling it on first use. Later colour
        /// changes come only from the colour editor handler. The code's numeric value minus one
        /// selects one of the five colours, and the marker colour is used for the first and last
        /// slots.
        /// </summary>
        private vdLayer Layer(SearchLayers lrCode)
        {
            vdLayer layer = Doc.Layers.FindName(lrCode.ToString());
            if (layer == null)
            {
                layer = Doc.GetLayer(lrCode.ToString(), true);
                Color[] colors = { Color4Mark, Color.Blue, Color.Red, Color.DeepSkyBlue, Color4Mark };
                layer.PenColor = new vdColor(colors[(int)lrCode - 1]);
                switch (lrCode)
                {
                    case SearchLayers.SearchArea:
                        layer.LineWeight = VdConstLineWeight.LW_100;
                        layer.LineType = Doc.LineTypes.FindName("DASHED0");
                        break;
                    case SearchLayers.CurrentObject:
                        layer.LineWeight = VdConstLineWeight.LW_50;
                        break;
                }
            }
            return layer;
        }
        /// <summary>
        /// Thaws layer 0 and makes it active, then copies the frozen state of each other layer from
        /// the sheet document by name. Layers missing from the sheet are left as they are.
        /// </summary>
        private void SetLayersVisibility()
        {
            Doc.Layer0().SetFrozen(false, false, false);
            Doc.ActiveLayer = Doc.Layer0();
            Dictionary<string, vdLayer> sLayers = SheetDoc.GetLayers(null);
            Dictionary<string, vdLayer> layers = Doc.GetLayers(null);
            foreach (KeyValuePair<string, vdLayer> lKvp in layers)
            {
                if (lKvp.Key != "0" && sLayers.ContainsKey(lKvp.Key))
                {
                    vdLayer sLayer = sLayers[lKvp.Key];
                    lKvp.Value.SetFrozen(sLayer.IsFrozen(), false, false);
                }
            }
        }       
        /// <summary>
        /// Runs only while the viewer's layout is empty, so the drawing is loaded once. It fetches
        /// the main drawing, scales and rotates the insert like the sheet's, and records each block
        /// entity's handle under OriginalHandleId. It then explodes the insert into the layout and
        /// deletes the insert itself.
        /// </summary>
        private void LoadDrawing()
        {
            if (Doc == null || Doc.ActiveLayOut.Entities.Count > 0) return;
            Cursor currentCursor = Cursor;
            m_Proj.ProjectDrawingsManagement.GetMainDrawing(Doc, SheetDoc.DrawingGID(), false, false, 0);
            Doc.ShowUCSAxis = false;
            Doc.OnActionJobLoopEx += Doc_OnActionJobLoopEx;
            Cursor = currentCursor;
            vdInsert mainDrw = Doc.MainDrawing();
            mainDrw.Setup(SheetDoc.MainDrawing().Xscale, SheetDoc.MainDrawing().Yscale, SheetDoc.DrawingPropsOfSheet(m_Proj).RotationAngle);
            foreach (vdFigure fig in mainDrw.Block.Entities) fig.SetXProp("OriginalHandleId", fig.HandleId);
            Doc.CommandAction.CmdXref("B", mainDrw.Block.ExternalReferencePath, mainDrw.InsertionPoint, new double[] { 1.0, 1.0 }, 0, 0);
            vdEntities explodedEntities = mainDrw.Explode();
            foreach (vdFigure fig in explodedEntities)
            {
                vdLayer layer = fig.Layer;
                // setDocumentDefaults would overwrite the layer, so the original layer is saved
                // first and put back afterwards.
                fig.setDocumentDefaults();
                fig.Layer = layer;
                Doc.ActiveLayOut.Entities.AddItem(fig);
            }
            mainDrw.Deleted = true;
            Doc.ClearEraseItems();
            SetLayersVisibility();
            Doc.CommandAction.RegenAll();
            Doc.ZoomExtents();
            Doc.Redraw(true);
        }
        private void Doc_OnActionJobLoopEx(object sender, object action, MessageManager.MSG msg, ref bool cancel)
        {
            exnExtensions.HandleDocOnActionJobLoopExEvent(sender, action, msg, ref cancel, "");
        }
        /// <summary>
        /// The search button also stays disabled while auto search is on.
        /// </summary>
        private void SetButtons()
        {
            bool btnsEnabled = !m_SpecifyingRect;
            bbiBinocularsX__Objects.Enabled = btnsEnabled && !bbiAutoSearch.Down;
            bbiDefineRegion.Enabled = btnsEnabled;
            bbiErase__SearchRegion.Enabled = btnsEnabled;
        }
        /// <summary>
        /// Lets the user draw a rectangle on the active layer, which DefineRegion sets to
        /// SearchArea. The modify handler is detached meanwhile and reattached in finally. After a
        /// successful pick, the previous first object on that layer is deleted, so only the new
        /// region remains. Returns null if the pick is cancelled; otherwise it returns the last
        /// entity in the layout, taken as the new rectangle.
        /// </summary>
        private vdRect GetRect()
        {
            try
            {
                Doc.OnBeforeModifyObject -= Doc_OnBeforeModifyObject;
                vdFigure fig = null;
                if (Doc.ActiveLayer.GetReferenceObjects().Count > 0) fig = Doc.ActiveLayer.GetReferenceObjects()[0];
                if (!Doc.CommandAction.CmdRect(null, null)) return null;
                if (fig != null)
                {
                    fig.Deleted = true;
                    Doc.ClearEraseItems();
                    Doc.Redraw(true);
                }
            }
            finally { Doc.OnBeforeModifyObject += Doc_OnBeforeModifyObject; }
            return (vdRect)Doc.ActiveLayOut.Entities[Doc.ActiveLayOut.Entities.Count - 1];
        }
        /// <summary>
        /// Resets the results: clears the highlight and the Objects layer, makes that layer active
        /// and thawed, zeroes the caption and index, empties m_Inserts and drops grips. Does
        /// nothing before a search mode exists.
        /// </summary>
        private void ClearObjects()
        {
            if (m_acvMode == null) return;
            m_acvMode.ClearFigureMark();
            vdLayer objectsLayer = Layer(SearchLayers.Objects);
            if (objectsLayer.Clear()) Doc.Redraw(true);
            objectsLayer.SetFrozen(false, false, false);
            Doc.ActiveLayer = objectsLayer;
            bsiCount.Caption = String.Format("{0} : {1}", RsrcMngr.ResourceMngr.rsrcGetMessage("Objects"), 0);
            if (m_acvMode.m_Inserts == null) m_acvMode.m_Inserts = new List<acvInsertInfo>();
            else m_acvMode.m_Inserts.Clear();
            m_CurrentIns = 0;
            Doc.GetGripsCollection(false).RemoveAllElements();
        }
        /// <summary>
        /// Always clears old results first, so an auto search that is switched off or a missing
        /// marker block leaves the result list empty. Results are sorted by DistanceFromOrigin, and
        /// each gets a marker insert at its point converted from view to world coordinates. The
        /// finally block focuses the previously selected figure if it is still found, else the
        /// first result. It also restores the cursor even when the method returns early.
        /// </summary>
        public void DoSearch(bool autoSearch)
        {
            Cursor currentCursor = Cursor;
            int idxSelected = -1;
            try
            {
                ClearObjects();
                if (autoSearch && !bbiAutoSearch.Down) return;
                if (m_Block4Mark == null) return;
                Cursor = Cursors.WaitCursor;
                m_acvMode.PerformSearch();                
                List<acvInsertInfo> acvIns = m_acvMode.m_Inserts.OrderBy(o => o.DistanceFromOrigin).ToList();
                m_acvMode.m_Inserts.Clear();
                m_acvMode.m_Inserts = acvIns;
                for (int i = 0; i < m_acvMode.m_Inserts.Count; i++)
                {
                    acvInsertInfo ins_Info = m_acvMode.m_Inserts[i];
                    // idxSelected is one-based to match m_CurrentIns, while ListId stores the
                    // zero-based i.
                    if (m_acvMode.m_SelectedFigure == ins_Info.ObjectCounted) idxSelected = i + 1;
                    gPoint insPoint = ins_Info.pt;
                    insPoint = Doc.View2WorldMatrix.Transform(insPoint);
                    vdInsert newIns = new vdInsert(Doc, m_Block4Mark, insPoint, 0.0, 1.0, 1.0, 1.0);
                    newIns.Layer = Layer(SearchLayers.Objects);
                    newIns.Xscale = m_BlockScaleX;
                    newIns.Yscale = m_BlockScaleY;
                    newIns.PenColor.ByLayer = true;
                    Doc.Model.Entities.AddItem(newIns);
                    newIns.SetXProp(ListId, i);
                    newIns.SetXProp("OriginalHandleId", ins_Info.ObjectCounted.HandleId);
                    newIns.Invalidate();
                    ins_Info.Object4Mark = newIns;
                }
                if (idxSelected == -1) idxSelected = m_acvMode.m_TotalIns > 0 ? 1 : 0;
            }
            finally { FocusItem(idxSelected, false); Cursor = currentCursor; }
        }
        /// <summary>
        /// Disables conflicting buttons and shows a tooltip while the region is drawn, then
        /// searches without the auto-search check. The finally block restores the buttons and
        /// clears the tooltip even if picking or searching throws.
        /// </summary>
        private void DefineRegion()
        {
            if (m_acvMode != null) m_acvMode.ClearFigureMark();
            try
            {
                m_SpecifyingRect = true;
                Doc.ToolTipText = RsrcMngr.ResourceMngr.GetStrRsrc("DefineRegion");
                SetButtons();
                Doc.ActiveLayer = Layer(SearchLayers.SearchArea);
                GetRect();
                DoSearch(false);
            }
            finally
            {
                m_SpecifyingRect = false;
                Doc.ToolTipText = "";
                SetButtons();
            }
        }
        /// <summary>
        /// Rebuilds the preview from the selected block with undo and actions suspended during the
        /// copy. The attribute tag strings are blanked on the block's own definitions first. The
        /// preview is left on its model layout and ends with an auto search, so changing the list
        /// selection reruns the count.
        /// </summary>
        public void SetImage()
        {
            vdDocument doc = vdfcBlock.BaseControl.ActiveDocument;
            if (doc != null)
            {
                doc.UndoHistory.PushEnable(false);                
                doc.ClearAll();
                doc.FreezeActionsStack.Push(true);
                if (BlockSelected == true)
                {
                    acvBlockInfo bInfo = m_Blocks[lbBlocks.SelectedIndex];
                    vdBlock block = bInfo.Block;
                    foreach (vdFigure entity in block.Entities)
                        if (entity is vdAttribDef) (entity as vdAttribDef).TagString = "";
                    doc.CopyDocument(block.ToDocument(), false);
                }
                doc.EnsureDefaults();
                doc.FreezeActionsStack.Pop();
                doc.UndoHistory.PopEnable();
                doc.ShowUCSAxis = false;
                doc.ZoomExtents();
                doc.Redraw(true);
                if (doc.ActiveLayOut != doc.Model) doc.ActiveLayOut = doc.Model;
                DoSearch(true);
            }
        }
        /// <summary>
        /// Deletes only selected markers on the Objects layer and removes their entries from
        /// m_Inserts. Other selected figures are just deselected. Focus then goes to the first
        /// remaining result.
        /// </summary>
        private void DeleteSelection()
        {
            vdSelection selection = Doc.GetGripsCollection(false);
            if (selection.Count > 0)
            {
                foreach (vdFigure fig in selection)
                {
                    if (fig.Deleted) continue;
                    if (fig.Layer == Layer(SearchLayers.Objects))
                    {
                        fig.ShowGrips = false;
                        fig.Deleted = true;
                        acvInsertInfo ins_Info = m_acvMode.m_Inserts.Find(o => o.Object4Mark == fig);
                        m_acvMode.m_Inserts.Remove(ins_Info);
                    }
                }
                selection.RemoveAllElements();
                Doc.ClearEraseItems();
                Doc.Redraw(true);
                FocusItem(m_acvMode.m_TotalIns > 0 ? 1 : 0, false);
            }
        }        
        /// <summary>
        /// Order matters. The drawing must load before blocks are read from it, and the marker
        /// block's name and size come from extended properties on the measurement layer. Auto
        /// search is switched on only after InitSearch has created the mode, and the following
        /// SetImage then runs the first search. DoEvents lets the form paint before the slow load.
        /// </summary>
        private void Init()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                vdfcBlock.HideStyles(true);
                vdfcBlock.SetLayoutStyle(vdFramedControl.LayoutStyle.Commands, false);
                vdfcBlock.SetLayoutStyle(vdFramedControl.LayoutStyle.Properties, false);
                vfcAutoCountVector.HideStyles(false);
                Application.DoEvents();
                LoadDrawing();
                m_Blocks = acvBlockInfo.InitBlocks(Doc);                
                lbBlocks.DataSource = m_Blocks;
                lbBlocks.DisplayMember = "Name";
                vdLayer measurementLayer = m_prfmMeasurement.DocAL;
                m_Block4Mark = Doc.GetBlock4Mark(m_Proj, measurementLayer.XPropValStr("MSRMNTBlock4Count"), ilLIB.s2d(measurementLayer.XPropValStr("MSRMNTBlock4CountSize")), ref m_BlockScaleX, ref m_BlockScaleY, "");
                InitSearch();
                bsiCount.Caption = String.Format("{0} : {1}", RsrcMngr.ResourceMngr.rsrcGetMessage("Objects"), 0);
                bbiPrevious.Enabled = m_acvMode.m_TotalIns > 1;
                bbiNext.Enabled = bbiPrevious.Enabled;
                bbiAutoSearch.Down = true;
                SetButtons();
                SetImage();
                cbAllText.Checked = false;
                cbMatchCase.Checked = false;
            }
            finally { Cursor = Cursors.Default; }
        }        
        /// <summary>
        /// Typing search text switches auto search off and clears the results, while an empty box
        /// leaves it on. The search button is re-enabled so a text search can be started by hand.
        /// </summary>
        private void teSearchText_EditValueChanged(object sender, EventArgs e)
        {
            if (bbiAutoSearch.Down)
            {
                bbiAutoSearch.Down = String.IsNullOrEmpty(teSearchText.Text);
                bbiBinocularsX__Objects.Enabled = true;
                ClearObjects();
            }
        }
        /// <summary>
        /// Restores the saved layout before the base preparation and sizing, and initializes last
        /// so the drawing loads with the final control sizes.
        /// </summary>
        private void AutoCountVectorFrm_Load(object sender, EventArgs e)
        {
            ilLIB.RestoreControlLayout(this, "Extraxion");
            xtcParams.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            PrepareControls(bmAutoCountVector, null, null, false);
            AdjustScreenSize(0);
            Init();
        }      
        private void beiFigureZoomSize_EditValueChanged(object sender, EventArgs e)
        {
            if (Doc == null) return;
            FocusItem(m_CurrentIns, true);
        }
        /// <summary>
        /// Recolours both marker layers; the SearchArea layer keeps the colour it was created with.
        /// </summary>
        private void beiFigureColor_EditValueChanged(object sender, EventArgs e)
        {
            if (Doc == null) return;
            Layer(SearchLayers.CurrentObject).PenColor = new vdColor(Color4Mark);
            Layer(SearchLayers.Objects).PenColor = new vdColor(Color4Mark);
            Doc.Redraw(true);
        }
        private void lbBlocks_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetImage();
        }
        /// <summary>
        /// Cancels any running viewer command before returning OK, which closes the dialog.
        /// </summary>
        private void bbiUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            Doc.CommandAction.Cancel();
            this.DialogResult = DialogResult.OK;
        }
        private void bbiFindObjects_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoSearch(false);
        }
        private void bbiDefineRegion_ItemClick(object sender, ItemClickEventArgs e)
        {
            DefineRegion();
        }
        private void bbiZoomIn_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomIn_Ex(Doc);
        }
        private void bbiZoomOut_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomOut_Ex(Doc);
        }
        private void bbiZoomExtents_ItemClick(object sender, ItemClickEventArgs e)
        {
            vdCommandAction.ZoomE_Ex(Doc);
        }
        private void bbiZoomWindow_ItemClick(object sender, ItemClickEventArgs e)
        {
            Doc.ZoomW();
        }
        private void bbiClear__SearchRegion_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (m_acvMode != null) m_acvMode.DeleteSearchRegion();
        }
        /// <summary>
        /// Clears the text first; with an empty box the text handler keeps auto search on.
        /// </summary>
        private void bbiAutoSearch_ItemClick(object sender, ItemClickEventArgs e)
        {
            teSearchText.Text = string.Empty;
            DoSearch(true);
            SetButtons();
        }
        private void bbiDeleteX__Selected_ItemClick(object sender, ItemClickEventArgs e)
        {
            DeleteSelection();
        }
        private void bbiPrevious_ItemClick(object sender, ItemClickEventArgs e)
        {
            FocusItem(m_CurrentIns - 1, false);
        }
        private void bbiNext_ItemClick(object sender, ItemClickEventArgs e)
        {
            FocusItem(m_CurrentIns + 1, false);
        }             
        /// <summary>
        /// Clears results and rebuilds the preview with the old mode, or with none, before
        /// replacing the mode with a new acvBlocks bound to this form and the viewer document.
        /// </summary>
        private void InitSearch()
        {
            ClearObjects();
            SetImage();
            if (m_acvMode != null) m_acvMode.Clear();
            m_acvMode = new acvBlocks(this, Doc);
            SetButtons();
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
        /// Builds the toolbar, the hidden main menu and status bars, and the two split containers.
        /// The left side holds the block preview above the block list and text options; the right
        /// side holds the drawing viewer. It also wires the Load, FormClosing, button click and
        /// edit-value handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bmAutoCountVector = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiSave__AndClose = new DevExpress.XtraBars.BarButtonItem();
            this.bbiBinocularsX__Objects = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAutoSearch = new DevExpress.XtraBars.BarButtonItem();
            this.bsiCount = new DevExpress.XtraBars.BarStaticItem();
            this.bbiPrevious = new DevExpress.XtraBars.BarButtonItem();
            this.bbiNext = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeleteX__Selected = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDefineRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiErase__SearchRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
            this.beiFigureZoomSize = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.beiFigureColor = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemColorPickEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit();
            this.sccAutoCountVector = new DevExpress.XtraEditors.SplitContainerControl();
            this.xtcParams = new DevExpress.XtraTab.XtraTabControl();
            this.xtpBlocks = new DevExpress.XtraTab.XtraTabPage();
            this.sccParams = new DevExpress.XtraEditors.SplitContainerControl();
            this.vdfcBlock = new vdControls.vdFramedControl();
            this.lbBlocks = new DevExpress.XtraEditors.ListBoxControl();
            this.gcTextInfo = new DevExpress.XtraEditors.GroupControl();
            this.cbAllText = new DevExpress.XtraEditors.CheckEdit();
            this.cbMatchCase = new DevExpress.XtraEditors.CheckEdit();
            this.teSearchText = new DevExpress.XtraEditors.TextEdit();
            this.lblSearchText = new DevExpress.XtraEditors.LabelControl();
            this.vfcAutoCountVector = new vdControls.vdFramedControl();
            ((System.ComponentModel.ISupportInitialize)(this.bmAutoCountVector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorPickEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccAutoCountVector)).BeginInit();
            this.sccAutoCountVector.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtcParams)).BeginInit();
            this.xtcParams.SuspendLayout();
            this.xtpBlocks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccParams)).BeginInit();
            this.sccParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcTextInfo)).BeginInit();
            this.gcTextInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbAllText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMatchCase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSearchText.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmAutoCountVector
            // 
            this.bmAutoCountVector.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmAutoCountVector.DockControls.Add(this.barDockControlTop);
            this.bmAutoCountVector.DockControls.Add(this.barDockControlBottom);
            this.bmAutoCountVector.DockControls.Add(this.barDockControlLeft);
            this.bmAutoCountVector.DockControls.Add(this.barDockControlRight);
            this.bmAutoCountVector.Form = this;
            this.bmAutoCountVector.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiSave__AndClose,
            this.bbiBinocularsX__Objects,
            this.bbiDefineRegion,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiErase__SearchRegion,
            this.bbiAutoSearch,
            this.bsiCount,
            this.bbiDeleteX__Selected,
            this.bbiPrevious,
            this.bbiNext,
            this.beiFigureZoomSize,
            this.beiFigureColor});
            this.bmAutoCountVector.MainMenu = this.bar2;
            this.bmAutoCountVector.MaxItemId = 33;
            this.bmAutoCountVector.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2,
            this.repositoryItemSpinEdit1,
            this.repositoryItemComboBox3,
            this.repositoryItemColorPickEdit1,
            this.repositoryItemColorEdit1});
            this.bmAutoCountVector.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSave__AndClose),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBinocularsX__Objects),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAutoSearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.bsiCount, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrevious),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiNext),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__Selected, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDefineRegion, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiErase__SearchRegion),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.beiFigureZoomSize, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.beiFigureColor)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.Text = "Tools";
            // 
            // bbiSave__AndClose
            // 
            this.bbiSave__AndClose.Caption = "Update and close";
            this.bbiSave__AndClose.Hint = "Update and close";
            this.bbiSave__AndClose.Id = 4;
            this.bbiSave__AndClose.Name = "bbiSave__AndClose";
            this.bbiSave__AndClose.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbiSave__AndClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiUpdate_ItemClick);
            // 
            // bbiBinocularsX__Objects
            // 
            this.bbiBinocularsX__Objects.Caption = "Search objects";
            this.bbiBinocularsX__Objects.Hint = "Search objects";
            this.bbiBinocularsX__Objects.Id = 5;
            this.bbiBinocularsX__Objects.Name = "bbiBinocularsX__Objects";
            this.bbiBinocularsX__Objects.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiFindObjects_ItemClick);
            // 
            // bbiAutoSearch
            // 
            this.bbiAutoSearch.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiAutoSearch.Caption = "Auto search";
            this.bbiAutoSearch.Id = 18;
            this.bbiAutoSearch.Name = "bbiAutoSearch";
            this.bbiAutoSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAutoSearch_ItemClick);
            // 
            // bsiCount
            // 
            this.bsiCount.Caption = "Objects";
            this.bsiCount.Id = 19;
            this.bsiCount.Name = "bsiCount";
            // 
            // bbiPrevious
            // 
            this.bbiPrevious.Caption = "Prev";
            this.bbiPrevious.Id = 23;
            this.bbiPrevious.Name = "bbiPrevious";
            this.bbiPrevious.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPrevious_ItemClick);
            // 
            // bbiNext
            // 
            this.bbiNext.Caption = "Next";
            this.bbiNext.Id = 24;
            this.bbiNext.Name = "bbiNext";
            this.bbiNext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNext_ItemClick);
            // 
            // bbiDeleteX__Selected
            // 
            this.bbiDeleteX__Selected.Caption = "Delete selected";
            this.bbiDeleteX__Selected.Id = 21;
            this.bbiDeleteX__Selected.Name = "bbiDeleteX__Selected";
            this.bbiDeleteX__Selected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteX__Selected_ItemClick);
            // 
            // bbiDefineRegion
            // 
            this.bbiDefineRegion.Caption = "Define search region";
            this.bbiDefineRegion.Hint = "Define search region";
            this.bbiDefineRegion.Id = 6;
            this.bbiDefineRegion.Name = "bbiDefineRegion";
            this.bbiDefineRegion.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDefineRegion_ItemClick);
            // 
            // bbiErase__SearchRegion
            // 
            this.bbiErase__SearchRegion.Caption = "Clear search region";
            this.bbiErase__SearchRegion.Hint = "Clear search region";
            this.bbiErase__SearchRegion.Id = 11;
            this.bbiErase__SearchRegion.Name = "bbiErase__SearchRegion";
            this.bbiErase__SearchRegion.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiClear__SearchRegion_ItemClick);
            // 
            // bbiZoomIn
            // 
            this.bbiZoomIn.Caption = "Zoom in";
            this.bbiZoomIn.Hint = "Zoom in";
            this.bbiZoomIn.Id = 7;
            this.bbiZoomIn.Name = "bbiZoomIn";
            this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomIn_ItemClick);
            // 
            // bbiZoomOut
            // 
            this.bbiZoomOut.Caption = "Zoom Out";
            this.bbiZoomOut.Hint = "Zoom Out";
            this.bbiZoomOut.Id = 8;
            this.bbiZoomOut.Name = "bbiZoomOut";
            this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOut_ItemClick);
            // 
            // bbiZoomExtents
            // 
            this.bbiZoomExtents.Caption = "Zoom Extents";
            this.bbiZoomExtents.Hint = "Zoom Extents";
            this.bbiZoomExtents.Id = 9;
            this.bbiZoomExtents.Name = "bbiZoomExtents";
            this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomExtents_ItemClick);
            // 
            // bbiZoomWindow
            // 
            this.bbiZoomWindow.Caption = "Zoom Window";
            this.bbiZoomWindow.Hint = "Zoom Window";
            this.bbiZoomWindow.Id = 10;
            this.bbiZoomWindow.Name = "bbiZoomWindow";
            this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomWindow_ItemClick);
            // 
            // beiFigureZoomSize
            // 
            this.beiFigureZoomSize.Caption = "Figure zoom size";
            this.beiFigureZoomSize.Edit = this.repositoryItemComboBox3;
            this.beiFigureZoomSize.EditWidth = 88;
            this.beiFigureZoomSize.Id = 25;
            this.beiFigureZoomSize.Name = "beiFigureZoomSize";
            this.beiFigureZoomSize.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.beiFigureZoomSize.EditValueChanged += new System.EventHandler(this.beiFigureZoomSize_EditValueChanged);
            // 
            // repositoryItemComboBox3
            // 
            this.repositoryItemComboBox3.AutoHeight = false;
            this.repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            this.repositoryItemComboBox3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // beiFigureColor
            // 
            this.beiFigureColor.Caption = "Figure color";
            this.beiFigureColor.Edit = this.repositoryItemColorEdit1;
            this.beiFigureColor.Id = 27;
            this.beiFigureColor.Name = "beiFigureColor";
            this.beiFigureColor.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.beiFigureColor.EditValueChanged += new System.EventHandler(this.beiFigureColor_EditValueChanged);
            // 
            // repositoryItemColorEdit1
            // 
            this.repositoryItemColorEdit1.AutoHeight = false;
            this.repositoryItemColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.DrawDragBorder = false;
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
            this.barDockControlTop.Manager = this.bmAutoCountVector;
            this.barDockControlTop.Size = new System.Drawing.Size(1304, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 583);
            this.barDockControlBottom.Manager = this.bmAutoCountVector;
            this.barDockControlBottom.Size = new System.Drawing.Size(1304, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Manager = this.bmAutoCountVector;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 534);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1304, 49);
            this.barDockControlRight.Manager = this.bmAutoCountVector;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 534);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // repositoryItemComboBox2
            // 
            this.repositoryItemComboBox2.AutoHeight = false;
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            // 
            // repositoryItemSpinEdit1
            // 
            this.repositoryItemSpinEdit1.AutoHeight = false;
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSpinEdit1.IsFloatValue = false;
            this.repositoryItemSpinEdit1.Mask.EditMask = "N00";
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            this.repositoryItemSpinEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemColorPickEdit1
            // 
            this.repositoryItemColorPickEdit1.AutoHeight = false;
            this.repositoryItemColorPickEdit1.AutomaticColor = System.Drawing.Color.Black;
            this.repositoryItemColorPickEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorPickEdit1.Name = "repositoryItemColorPickEdit1";
            // 
            // sccAutoCountVector
            // 
            this.sccAutoCountVector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccAutoCountVector.Location = new System.Drawing.Point(0, 49);
            this.sccAutoCountVector.Name = "sccAutoCountVector";
            this.sccAutoCountVector.Panel1.Controls.Add(this.xtcParams);
            this.sccAutoCountVector.Panel1.Text = "Panel1";
            this.sccAutoCountVector.Panel2.Controls.Add(this.vfcAutoCountVector);
            this.sccAutoCountVector.Panel2.Text = "Panel2";
            this.sccAutoCountVector.Size = new System.Drawing.Size(1304, 534);
            this.sccAutoCountVector.SplitterPosition = 221;
            this.sccAutoCountVector.TabIndex = 5;
            this.sccAutoCountVector.Text = "splitContainerControl1";
            // 
            // xtcParams
            // 
            this.xtcParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcParams.Location = new System.Drawing.Point(0, 0);
            this.xtcParams.Name = "xtcParams";
            this.xtcParams.SelectedTabPage = this.xtpBlocks;
            this.xtcParams.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            this.xtcParams.Size = new System.Drawing.Size(221, 534);
            this.xtcParams.TabIndex = 0;
            this.xtcParams.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpBlocks});
            // 
            // xtpBlocks
            // 
            this.xtpBlocks.Controls.Add(this.sccParams);
            this.xtpBlocks.Name = "xtpBlocks";
            this.xtpBlocks.Size = new System.Drawing.Size(215, 506);
            this.xtpBlocks.Text = "Blocks";
            // 
            // sccParams
            // 
            this.sccParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccParams.Horizontal = false;
            this.sccParams.Location = new System.Drawing.Point(0, 0);
            this.sccParams.Name = "sccParams";
            this.sccParams.Panel1.Controls.Add(this.vdfcBlock);
            this.sccParams.Panel1.Text = "Panel1";
            this.sccParams.Panel2.Controls.Add(this.lbBlocks);
            this.sccParams.Panel2.Controls.Add(this.gcTextInfo);
            this.sccParams.Panel2.Text = "Panel2";
            this.sccParams.Size = new System.Drawing.Size(215, 506);
            this.sccParams.SplitterPosition = 208;
            this.sccParams.TabIndex = 1;
            this.sccParams.Text = "splitContainerControl1";
            // 
            // vdfcBlock
            // 
            this.vdfcBlock.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vdfcBlock.DisplayPolarCoord = false;
            this.vdfcBlock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vdfcBlock.HistoryLines = ((uint)(3u));
            this.vdfcBlock.Location = new System.Drawing.Point(0, 0);
            this.vdfcBlock.Name = "vdfcBlock";
            this.vdfcBlock.PropertyGridWidth = ((uint)(300u));
            this.vdfcBlock.Size = new System.Drawing.Size(215, 208);
            this.vdfcBlock.TabIndex = 1;
            // 
            // lbBlocks
            // 
            this.lbBlocks.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbBlocks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbBlocks.Location = new System.Drawing.Point(0, 0);
            this.lbBlocks.Name = "lbBlocks";
            this.lbBlocks.Size = new System.Drawing.Size(215, 171);
            this.lbBlocks.TabIndex = 0;
            this.lbBlocks.SelectedIndexChanged += new System.EventHandler(this.lbBlocks_SelectedIndexChanged);
            // 
            // gcTextInfo
            // 
            this.gcTextInfo.Controls.Add(this.cbAllText);
            this.gcTextInfo.Controls.Add(this.cbMatchCase);
            this.gcTextInfo.Controls.Add(this.teSearchText);
            this.gcTextInfo.Controls.Add(this.lblSearchText);
            this.gcTextInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gcTextInfo.Location = new System.Drawing.Point(0, 171);
            this.gcTextInfo.Name = "gcTextInfo";
            this.gcTextInfo.Size = new System.Drawing.Size(215, 122);
            this.gcTextInfo.TabIndex = 1;
            this.gcTextInfo.Text = "Text";
            // 
            // cbAllText
            // 
            this.cbAllText.Location = new System.Drawing.Point(11, 93);
            this.cbAllText.MenuManager = this.bmAutoCountVector;
            this.cbAllText.Name = "cbAllText";
            this.cbAllText.Properties.AutoWidth = true;
            this.cbAllText.Properties.Caption = "Find whole words only";
            this.cbAllText.Size = new System.Drawing.Size(128, 19);
            this.cbAllText.TabIndex = 6;
            // 
            // cbMatchCase
            // 
            this.cbMatchCase.Location = new System.Drawing.Point(11, 68);
            this.cbMatchCase.MenuManager = this.bmAutoCountVector;
            this.cbMatchCase.Name = "cbMatchCase";
            this.cbMatchCase.Properties.AutoWidth = true;
            this.cbMatchCase.Properties.Caption = "Match case";
            this.cbMatchCase.Size = new System.Drawing.Size(76, 19);
            this.cbMatchCase.TabIndex = 5;
            // 
            // teSearchText
            // 
            this.teSearchText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.teSearchText.Location = new System.Drawing.Point(11, 42);
            this.teSearchText.MenuManager = this.bmAutoCountVector;
            this.teSearchText.Name = "teSearchText";
            this.teSearchText.Size = new System.Drawing.Size(181, 20);
            this.teSearchText.TabIndex = 4;
            this.teSearchText.EditValueChanged += new System.EventHandler(this.teSearchText_EditValueChanged);
            // 
            // lblSearchText
            // 
            this.lblSearchText.Location = new System.Drawing.Point(11, 23);
            this.lblSearchText.Name = "lblSearchText";
            this.lblSearchText.Size = new System.Drawing.Size(56, 13);
            this.lblSearchText.TabIndex = 1;
            this.lblSearchText.Text = "Search text";
            // 
            // vfcAutoCountVector
            // 
            this.vfcAutoCountVector.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vfcAutoCountVector.DisplayPolarCoord = false;
            this.vfcAutoCountVector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vfcAutoCountVector.HistoryLines = ((uint)(3u));
            this.vfcAutoCountVector.Location = new System.Drawing.Point(0, 0);
            this.vfcAutoCountVector.Name = "vfcAutoCountVector";
            this.vfcAutoCountVector.PropertyGridWidth = ((uint)(300u));
            this.vfcAutoCountVector.Size = new System.Drawing.Size(1078, 534);
            this.vfcAutoCountVector.TabIndex = 0;
            // 
            // AutoCountVectorExFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1304, 606);
            this.Controls.Add(this.sccAutoCountVector);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "AutoCountVectorExFrm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoCountVectorFrm_FormClosing);
            this.Load += new System.EventHandler(this.AutoCountVectorFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmAutoCountVector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorPickEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccAutoCountVector)).EndInit();
            this.sccAutoCountVector.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtcParams)).EndInit();
            this.xtcParams.ResumeLayout(false);
            this.xtpBlocks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccParams)).EndInit();
            this.sccParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcTextInfo)).EndInit();
            this.gcTextInfo.ResumeLayout(false);
            this.gcTextInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbAllText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMatchCase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSearchText.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
