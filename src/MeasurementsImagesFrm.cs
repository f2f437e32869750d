/*
 * Shows measurement drawings in a form whose tabs each stand for one page number, with tab 0 as
 * the view of all pages. A single VectorDraw framed control is moved from tab to tab, and layer
 * freezing decides which page's content is visible. Form load is deferred through BeginInvoke to
 * PreparePages, which builds tab 0, calls MeasurementsToXLS.GlobalDocToFormEx with the form
 * (closing it on false), then applies the show-all-pages toggle. Toolbar handlers export to a
 * spreadsheet, save or print the drawing, and edit a page image through LoadDrawing and
 * SaveDrawing, which copy the selected tab's page object out to another document and back.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using System.Drawing.Drawing2D;
using WinMsg = VectorDraw.WinMessages.MessageManager;

using vdControls;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using ILVSLib;
using System.Drawing.Printing;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using RsrcMngr;
using DevExpress.XtraEditors;

namespace ObroRel
{
    /// <summary>
    /// LoadDrawing and SaveDrawing always act on the page of the currently selected tab, so they
    /// need a page tab to be selected.
    /// </summary>
    public class MeasurementsImagesFrm : ilForm, IDrawingIO
	{
        private DevExpress.XtraTab.XtraTabControl xtc;
        private DevExpress.XtraBars.BarManager bmMeasurementImages;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem bbiXLS;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiTest;
        /// <summary>
        /// Set by the constructor and used for page lookup, export, printing and template
        /// parameters without a null check, so callers must pass a non-null instance.
        /// </summary>
        private MeasurementsToXLS m_MeasurementsToXLS = null;
        private DevExpress.XtraBars.BarButtonItem bbiPrint;
        private DevExpress.XtraBars.BarButtonItem bbiPlot;
        private DevExpress.XtraBars.BarButtonItem bbiShowAllPages;
        private DevExpress.XtraBars.BarButtonItem bbiEdit__Image;
        private DevExpress.XtraBars.BarButtonItem bbiEdit2__Params;
        private DevExpress.XtraBars.BarButtonItem bbiExport;
        private DevExpress.XtraBars.BarButtonItem bbiExit;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Order matters: the bar manager must exist before PrepareControls runs, and
        /// CreateVDFControl sets bbiTest's visibility, so it must run after InitializeComponent.
        /// </summary>
        public MeasurementsImagesFrm(ProjectDomain proj, MeasurementsToXLS aMeasurementsToXLS) : base(proj.OperationId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.m_Proj = proj;
            this.PrepareControls(this.bmMeasurementImages);
            this.m_MeasurementsToXLS = aMeasurementsToXLS;
            CreateVDFControl();  
		}

        public override void ExportFormToXLS(string XLSFilename)
        {
            ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, this.bmMeasurementImages);
        }

        /// <summary>
        /// The one drawing control shared by every tab; ChengePage re-parents it into whichever
        /// page is shown.
        /// </summary>
        vdFramedControl m_VDFControl = null;
        ProjectDomain m_Proj = null;

		/// <summary>
		/// Creates the control only once and hooks document initialization; the control is not
		/// placed on any page here, which happens in ChengePage.
		/// </summary>
		private void CreateVDFControl()
		{
            if (m_VDFControl == null)
            {
                m_VDFControl = new vdFramedControl();
                m_VDFControl.BaseControl.InitializeDocument += new VectorDraw.Professional.Control.InitializeDocumentEventHandler(BaseControl_InitializeDocument);
                m_VDFControl.HideStyles(false);
                if (!ilLIB.DevMode) bbiTest.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
		}
        
		/// <summary>
		/// Runs for each document the control initializes, giving it a white background and routing
		/// its action loop to the shared extension handler.
		/// </summary>
		private void BaseControl_InitializeDocument(VectorDraw.Professional.vdObjects.vdDocument document)
		{
			if (document != null)
			{
				document.Palette.Background = Color.White;
                document.OnActionJobLoopEx += new VectorDraw.Professional.vdObjects.vdDocument.ActionJobLoopExEventHandler(Doc_OnActionJobLoopEx);
            }
		}

        private void Doc_OnActionJobLoopEx(object sender, object action, VectorDraw.WinMessages.MessageManager.MSG msg, ref bool cancel)
        {
            exnExtensions.HandleDocOnActionJobLoopExEvent(sender, action, msg, ref cancel, "");
        }

        /// <summary>
        /// Thaws layer "0", "LR_PAGE_0", the layer named exactly Name and any layer starting with
        /// Name plus "_". It freezes the measurement, region, auxiliary, measured-region and legend
        /// layers and every other "LR_PAGE_" layer unless show-all is down, and thaws the rest.
        /// Example with Name "LR_PAGE_3": "LR_PAGE_3_A" is thawed, but "LR_PAGE_30" is not, because
        /// the prefix tested is "LR_PAGE_3_".
        /// </summary>
        private void SetLayer(string Name)
		{
            vdDocument doc = m_VDFControl.BaseControl.ActiveDocument;
            try
            {
                // The wait cursor is reset in the finally block even if a layer call throws.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                doc.Layers[0].SetFrozen(false);
                doc.ActiveLayer = doc.Layers[0];
                foreach (vdLayer lr in doc.Layers)
                    if (lr.Name == "0" || lr.Name == "LR_PAGE_0" || lr.Name.IndexOf(Name + "_") == 0 || lr.Name == Name || (lr.Name.IndexOf("LR_PAGE_") == 0 && bbiShowAllPages.Down)) lr.SetFrozen(false);
                    else if (lr.IsMeasurementLayer() || lr.LayerIs(SpecialLayers.Regions) || lr.LayerIs(SpecialLayers.Auxiliary) || lr.LayerIs(SpecialLayers.MeasuredRegions) || lr.LayerIs(SpecialLayers.Legends) ||
                        lr.Name.IndexOf("LR_PAGE_") == 0) lr.SetFrozen(true);
                    else lr.SetFrozen(false);
                doc.ZoomExtents();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
		}

        /// <summary>
        /// User tab switches and programmatic changes of SelectedTabPage both end up in ChengePage.
        /// </summary>
        private void xtc_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            ChengePage(e.Page);
        }

        /// <summary>
        /// Return vector drawing
        /// </summary>
        public vdDocument MeasurementsDoc
        {
            get
            {
                // Null only before CreateVDFControl has run; the constructor creates the control,
                // so afterwards this returns the control's active document.
                if (m_VDFControl == null) return null;
                return m_VDFControl.BaseControl.ActiveDocument;
            }
        }

        /// <summary>
        /// Returns the first tab whose Tag converts to PageNo, or null. A tab with a null Tag
        /// converts to 0 and so matches page 0.
        /// </summary>
        private DevExpress.XtraTab.XtraTabPage GetMeasurementPage(int PageNo)
        {
            foreach (DevExpress.XtraTab.XtraTabPage pg in xtc.TabPages)
                if (Convert.ToInt32(pg.Tag) == PageNo)
                    return pg;
            return null;
        }

        private void ChengePage(DevExpress.XtraTab.XtraTabPage pg)
        {
            // Grips are cleared before the null checks, so this needs MeasurementsDoc to exist
            // even when pg is null.
            MeasurementsDoc.ClearAllGrips(MeasurementsDoc.GetGripsCollection(false));
            if (pg == null || pg.Name == string.Empty) return;
            if (m_VDFControl == null) return;
            // If setting the selection raises SelectedPageChanged, the nested call does the
            // re-parenting, and this call then finds the control already on pg and skips it.
            if (xtc.SelectedTabPage != pg)
                xtc.SelectedTabPage = pg;

            // Tab 0 is the all-pages view, shown without tab headers. Any other page shows the
            // headers and hides tab 0 unless show-all is down.
            if (Convert.ToInt32(pg.Tag) == 0)
                xtc.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            else
            {
                foreach (DevExpress.XtraTab.XtraTabPage ptg in xtc.TabPages)
                    if (Convert.ToInt32(ptg.Tag) == 0)
                    {
                        ptg.PageVisible = bbiShowAllPages.Down;
                        break;
                    }
                xtc.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            }


            // Re-parents only on a real change. It removes the first child of the old parent,
            // which is the drawing control because the pages created here hold no other control.
            // It then sets layers from the page name, so "LR_PAGE_2" shows page 2's layers.
            if (m_VDFControl.Parent != pg)
            {
                if (m_VDFControl.Parent != null && m_VDFControl.Parent.Controls.Count > 0)
                {
                    m_VDFControl.Parent.Controls.RemoveAt(0);
                    m_VDFControl.Parent = null;
                }
                pg.Controls.Add(m_VDFControl);
                m_VDFControl.Dock = DockStyle.Fill; 

                SetLayer(pg.Name);
            }
        }

        /// <summary>
        /// Setting graphyc view for measurements
        /// </summary>
        /// <param name="PageNo"></param>
        public DevExpress.XtraTab.XtraTabPage MeasurementToForm(int PageNo)
        {
            DevExpress.XtraTab.XtraTabPage pg = GetMeasurementPage(PageNo);
            if (pg == null)
            {
                pg = xtc.TabPages.Add();
                pg.Name = "LR_PAGE_" + PageNo.ToString();
                pg.Text = string.Format("{0} {1}", ResourceMngr.GetStrRsrc("Page"), PageNo);
                pg.Tag = PageNo;
            }

            ChengePage(pg);
  
            return pg;
        }

        /// <summary>
        /// BeginInvoke queues PreparePages to run after the Load handler has returned, so page
        /// setup and a possible Close happen outside Load.
        /// </summary>
        private void MeasurementsImagesFrm_Load(object sender, EventArgs e)
        {
            this.BeginInvoke(new MethodInvoker(PreparePages));
        }
        
        private void PreparePages()
        {
            AdjustScreenSize(0);
            // Tab 0 is created before the drawing is filled, so the all-pages view always exists.
            MeasurementToForm(0);

            if (!m_MeasurementsToXLS.GlobalDocToFormEx(this))
            {
                Cursor.Current = Cursors.Default;
                this.Close();
            }
            
            SetPagesMode();
            // Two tabs or fewer means tab 0 plus at most one page, so the show-all toggle is
            // hidden and the whole drawing is zoomed into view.
            if (xtc.TabPages.Count <= 2)
            {
                bbiShowAllPages.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                MeasurementsDoc.ZoomExtents();
                MeasurementsDoc.Redraw(true);
            }
        }

        /// <summary>
        /// An empty file name means the save dialog was cancelled. An existing file that is open
        /// elsewhere is refused. An export exception is shown, and the offer to open the file is
        /// not made.
        /// </summary>
        private void bbiExportToXLS_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string FileName = ilLIB.GetFileToSave(exnConsts.XLSFileFilter, ilLIB.DevMode == true ? @"c:\0_c\Msrmnts.xlsx" : string.Empty);
            if (FileName == string.Empty) return;
            if (System.IO.File.Exists(FileName) && ilLIB.IsFileOpen(FileName))
            {
                ilLIB.MsgBoxRsrc("FileIsOpen");
                return;
            }
            try
            {
                m_MeasurementsToXLS.XLSFlexCell(MeasurementsDoc, FileName);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ResourceMngr.GetStrRsrc("ProblemCreatingDocument") + string.Format("\n{0}", ex.Message));
                return;
            }

            if (XtraMessageBox.Show(ResourceMngr.GetStrRsrc("AskOpenXLS"), ResourceMngr.GetStrRsrc("OpenXLS"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ilLIB.OpenFile(FileName);
        }

        private void bbiTest_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

		/// <summary>
		/// After the printer setup dialog (cancel returns), the PrintDocument comes from the print
		/// object's properties. A non-colour default page switches the palette to grayscale.
		/// OnStartPrint and OnEndPrint bracket the loop, which prints each visible page rectangle
		/// in ascending key order as its own print window.
		/// </summary>
		private void bbiPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			vdPrint pp = new vdPrint();

			pp.SetUnRegisterDocument(MeasurementsDoc);

			if (pp.PrinterSetup() != System.Windows.Forms.DialogResult.OK) return;
			PrintDocument pd = new PrintDocument();
			pd = pp.UpdatePrinterFromProperties();
			PrintEventArgs printOutArgs = new PrintEventArgs();
			pd.DocumentName = "Measurements";
			pp.UpdatePropertiesFromPrinter(pd);
			if (!pd.DefaultPageSettings.Color)
			{
				pp.ColorPalette = VectorDraw.Render.vdRender.ColorDisplay.Grayscale;
				pp.Update();
			}
			pd.PrintController = new StandardPrintController();
			pd.PrintController.OnStartPrint(pd, printOutArgs);
			pp.SetLayout(MeasurementsDoc.ActiveLayOut);

            Dictionary<int, VectorDraw.Professional.vdFigures.vdRect> PagesOnScreen = m_MeasurementsToXLS.GetVisiblePages(MeasurementsDoc);
            List<int> pageOrder = PagesOnScreen.Keys.ToList();
            pageOrder.Sort();

            pp.PrintScale = new VectorDraw.Professional.vdObjects.PrinterScale(1, 0.1);

            foreach (int key in pageOrder)
            {
                VectorDraw.Professional.vdFigures.vdRect pgRect = PagesOnScreen[key] as VectorDraw.Professional.vdFigures.vdRect;
                // A rectangle counts as portrait here unless its "IsPortrait" extended property is
                // exactly "1".
                bool isPortrait = pgRect.XPropValStr("IsPortrait") != "1";

                vdInsert selPages = null;
                // For such pages with an "InsId", the rectangle and the insert with that id are
                // turned by π/2 before the bounding box is taken, then set back to rotation 0
                // after the page is printed.
                if (isPortrait && pgRect.XPropValStr("InsId") != string.Empty)
                {
                    pgRect.Rotation = Math.PI / 2;                           
                    selPages = MeasurementsDoc.ActiveLayOut.Entities.FindFromId(Convert.ToInt32(pgRect.XPropValStr("InsId"))) as vdInsert;
                    selPages.Rotation = Math.PI/2;
                }

               Box printBox = pgRect.BoundingBox;
               pp.PrintWindow = new Box(printBox);
               pp.PrintOutPage();

               if (isPortrait && selPages != null)
               {
                   pgRect.Rotation = 0;
                   selPages.Rotation = 0;
               }             
            }
            pd.PrintController.OnEndPrint(pd, printOutArgs);
        }

        /// <summary>
        /// Hands the whole document to the library's own print command.
        /// </summary>
        private void bbiPlot_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (MeasurementsDoc != null)
                VectorDraw.Professional.ActionUtilities.vdCommandAction.PrintEx(MeasurementsDoc);
        }

        /// <summary>
        /// Cancels the running command, then cancels the active action repeatedly until no open
        /// loop remains, so no drawing command is left running when the form closes.
        /// </summary>
        private void MeasurementsImagesFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MeasurementsDoc == null) return;
            MeasurementsDoc.CommandAction.Cancel();
            while (MeasurementsDoc.CommandAction.OpenLoops > 0)
            {
                MeasurementsDoc.ActiveLayOut.ActiveAction.CancelAction(MeasurementsDoc.ActiveLayOut.ActiveAction);
            }
        }

        /// <summary>
        /// With show-all down, only tab 0 is visible and selected; otherwise every other tab is
        /// visible and page 1 is selected. If no page 1 exists, ChengePage gets null and returns
        /// after clearing grips. Image editing is disabled in all-pages mode because LoadDrawing
        /// and SaveDrawing need a single page tab.
        /// </summary>
        private void SetPagesMode()
        {

            // Set Tabs

            foreach (DevExpress.XtraTab.XtraTabPage ptg in xtc.TabPages)
                if (Convert.ToInt32(ptg.Tag) == 0)
                    ptg.PageVisible = bbiShowAllPages.Down;
                else
                    ptg.PageVisible = !bbiShowAllPages.Down;

            // Set Layers
            if (bbiShowAllPages.Down)
                ChengePage(GetMeasurementPage(0));
            else
                ChengePage(GetMeasurementPage(1));

            // Set edit menu
            bbiEdit__Image.Enabled = !bbiShowAllPages.Down;
        }

        private void bbiAllPages_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SetPagesMode();
        }

        /// <summary>
        /// Clears grips, then opens the edit dialog modally with this form passed in.
        /// </summary>
        private void bbiEditImage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            MeasurementsDoc.ClearAllGrips(MeasurementsDoc.GetGripsCollection(false));
            using (EditDrawingFrm frm = new EditDrawingFrm(this.OperationId, m_Proj, this))
            {
                frm.ShowDialog();
            }   
        }

        /// <summary>
        /// Setting image from drawing
        /// </summary>
        /// <param name="doc"></param>
        public void LoadDrawing(vdDocument doc)
        {
            if (xtc.SelectedTabPage == null) return;
            vdInsert xFig = m_MeasurementsToXLS.GetPageObject(MeasurementsDoc, Convert.ToInt32(xtc.SelectedTabPage.Tag), string.Empty);
            if (xFig == null) return;

            vdLayer xLr = doc.Layers.FindName(xFig.Layer.Name);
            if (xLr == null)
            {
                xLr = doc.GetLayer(xFig.Layer.Name, true);
                xLr.PenColor = new vdColor(xFig.Layer.PenColor.SystemColor);
            }
            vdInsert xIns = xFig.Clone(doc) as vdInsert;
            xIns.Xscale = 1;
            xIns.Yscale = 1;


            vdBlock xBlock = xIns.Block;
            vdEntities xEties = xIns.Explode();

            foreach (vdFigure xFig1 in xEties)
            {
                if (xFig1 is vdALCObject)
                {
                    (xFig1 as vdALCObject).AdjustReferenceFigure(xEties);
                    vdEntities xEties2 = (xFig1 as vdALCObject).Explode();
                    foreach (vdFigure xFig2 in xEties2)
                    {
                        xFig2.setDocumentDefaults();
                        xFig2.Layer = xLr;
                        m_MeasurementsToXLS.TemplateSetupParams.SetColor(xFig2);
                        doc.ActiveLayOut.Entities.AddItem(xFig2); 
                    }
                }
                else
                {
                    xFig1.setDocumentDefaults();
                    xFig1.Layer = xLr;
                    m_MeasurementsToXLS.TemplateSetupParams.SetColor(xFig1);
                    // Images go to the front of the entity list when the measurement model already
                    // has entities; everything else is appended.
                    if (!(xFig1 is vdImage) || MeasurementsDoc.Model.Entities.Count == 0) doc.ActiveLayOut.Entities.AddItem(xFig1);
                    else doc.ActiveLayOut.Entities.InsertAt(0, xFig1);
                }
            }
            
            
            // The clone's block is deleted after the explode, so only the loose entities remain in
            // doc.
            xBlock.DeleteBlock(true);
            doc.Palette.Background = Color.White;
            doc.ZoomExtents();
            doc.Redraw(true);
        }

        /// <summary>
        /// Returns the bounding box of the first rectangle on the layer carrying labelName, or null
        /// when none has it.
        /// </summary>
        private Box GetPageBox(vdLayer lr, string labelName)
        {
            vdEntities xEties = lr.GetReferenceObjects();
            foreach (vdFigure xFig in xEties)
                if (xFig is vdRect && xFig.exnLabel() == labelName) return xFig.BoundingBox;
            return null;
        }

        /// <summary>
        /// Save image to drawing
        /// </summary>
        /// <param name="doc"></param>
        public void SaveDrawing(vdDocument doc)
        {
            if (xtc.SelectedTabPage == null) return;
            vdInsert xFig = m_MeasurementsToXLS.GetPageObject(MeasurementsDoc, Convert.ToInt32(xtc.SelectedTabPage.Tag), string.Empty);
            if (xFig == null) return;
            vdLayer xLr = xFig.Layer;
            string xBlockName = xFig.Block.Name;
            // The old block is deleted before a new one is added under the same name.
            xFig.Deleted = true;
            xFig.Block.DeleteBlock(true);

            vdBlock xBlock = MeasurementsDoc.Blocks.AddFromDocument(xBlockName, doc, true);
            xBlock.Origin = new gPoint(xBlock.BoundingBox().Left, xBlock.BoundingBox().Bottom);
            m_MeasurementsToXLS.BlockToRect(MeasurementsDoc, GetPageBox(xLr, "IMAGE"), xBlock, true, 0, Convert.ToInt32(xtc.SelectedTabPage.Tag.ToString()));

            MeasurementsDoc.ZoomExtents();
            MeasurementsDoc.Redraw(true);
        }

        /// <summary>
        /// Only on OK are the parameters saved through the project services and reapplied to the
        /// drawing; the cursor is restored even if either step throws.
        /// </summary>
        private void bbiEditParams_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (MeasurementDrngParamsFrm frm = new MeasurementDrngParamsFrm(this.OperationId, m_MeasurementsToXLS.TemplateSetupParams, true))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        m_MeasurementsToXLS.TemplateSetupParams.SaveParams(m_Proj.Services);
                        m_MeasurementsToXLS.SetDocProps(MeasurementsDoc);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }   
        }

        /// <summary>
        /// An empty name from GetDocName means no file was chosen, so nothing is saved.
        /// </summary>
        private void bbiExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string dName = this.Text.GetDocName(false, this, false);
            if (dName != "")
                MeasurementsDoc.SaveAsEx(dName);
        }

        private void bbiExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// bbiShowAllPages is a check button, and its Down state drives SetPagesMode, SetLayer and
        /// ChengePage.
        /// </summary>
        private void InitializeComponent()
        {
            this.xtc = new DevExpress.XtraTab.XtraTabControl();
            this.bmMeasurementImages = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiXLS = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPrint = new DevExpress.XtraBars.BarButtonItem();
            this.bbiPlot = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit__Image = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit2__Params = new DevExpress.XtraBars.BarButtonItem();
            this.bbiShowAllPages = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTest = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.xtc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementImages)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // xtc
            // 
            this.xtc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtc.Location = new System.Drawing.Point(0, 49);
            this.xtc.Name = "xtc";
            this.xtc.Size = new System.Drawing.Size(954, 496);
            this.xtc.TabIndex = 10;
            this.xtc.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtc_SelectedPageChanged);
            // 
            // bmMeasurementImages
            // 
            this.bmMeasurementImages.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmMeasurementImages.DockControls.Add(this.barDockControlTop);
            this.bmMeasurementImages.DockControls.Add(this.barDockControlBottom);
            this.bmMeasurementImages.DockControls.Add(this.barDockControlLeft);
            this.bmMeasurementImages.DockControls.Add(this.barDockControlRight);
            this.bmMeasurementImages.Form = this;
            this.bmMeasurementImages.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiXLS,
            this.bbiTest,
            this.bbiPrint,
            this.bbiPlot,
            this.bbiShowAllPages,
            this.bbiEdit__Image,
            this.bbiEdit2__Params,
            this.bbiExport,
            this.bbiExit});
            this.bmMeasurementImages.MainMenu = this.bar2;
            this.bmMeasurementImages.MaxItemId = 12;
            this.bmMeasurementImages.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiXLS),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPrint),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPlot),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEdit__Image, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEdit2__Params),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiShowAllPages, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTest)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiXLS
            // 
            this.bbiXLS.Caption = "Export to XLS";
            this.bbiXLS.Id = 0;
            this.bbiXLS.Name = "bbiXLS";
            this.bbiXLS.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExportToXLS_ItemClick);
            // 
            // bbiExport
            // 
            this.bbiExport.Caption = "Export";
            this.bbiExport.Id = 10;
            this.bbiExport.Name = "bbiExport";
            this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExport_ItemClick);
            // 
            // bbiPrint
            // 
            this.bbiPrint.Caption = "Print";
            this.bbiPrint.Id = 3;
            this.bbiPrint.Name = "bbiPrint";
            this.bbiPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPrint_ItemClick);
            // 
            // bbiPlot
            // 
            this.bbiPlot.Caption = "Plot";
            this.bbiPlot.Id = 4;
            this.bbiPlot.Name = "bbiPlot";
            this.bbiPlot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPlot_ItemClick);
            // 
            // bbiEdit__Image
            // 
            this.bbiEdit__Image.Caption = "Edit image";
            this.bbiEdit__Image.Id = 8;
            this.bbiEdit__Image.Name = "bbiEdit__Image";
            this.bbiEdit__Image.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiEditImage_ItemClick);
            // 
            // bbiEdit2__Params
            // 
            this.bbiEdit2__Params.Caption = "Edit params";
            this.bbiEdit2__Params.Id = 9;
            this.bbiEdit2__Params.Name = "bbiEdit2__Params";
            this.bbiEdit2__Params.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiEditParams_ItemClick);
            // 
            // bbiShowAllPages
            // 
            this.bbiShowAllPages.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiShowAllPages.Caption = "Show all pages";
            this.bbiShowAllPages.Id = 7;
            this.bbiShowAllPages.Name = "bbiShowAllPages";
            this.bbiShowAllPages.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAllPages_ItemClick);
            // 
            // bbiTest
            // 
            this.bbiTest.Caption = "Test";
            this.bbiTest.Id = 2;
            this.bbiTest.Name = "bbiTest";
            this.bbiTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiTest_ItemClick);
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
            this.barDockControlTop.Size = new System.Drawing.Size(954, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 545);
            this.barDockControlBottom.Size = new System.Drawing.Size(954, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 496);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(954, 49);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 496);
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "Exit";
            this.bbiExit.Id = 11;
            this.bbiExit.Name = "bbiExit";
            this.bbiExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExit_ItemClick);
            // 
            // MeasurementsImagesFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(954, 568);
            this.Controls.Add(this.xtc);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MeasurementsImagesFrm";
            this.ShowInTaskbar = false;
            this.Text = "MeasurementsImagesFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasurementsImagesFrm_FormClosing);
            this.Load += new System.EventHandler(this.MeasurementsImagesFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMeasurementImages)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
