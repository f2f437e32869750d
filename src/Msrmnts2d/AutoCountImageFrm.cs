using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ILVSLib;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.Utils.Frames;
using DevExpress.XtraEditors.DXErrorProvider;
using RsrcMngr;
using ActivatarNS;

using VectorDraw.Actions;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraBars;
using System.Drawing.Imaging;
using DevExpress.XtraEditors.Repository;
using ILImagingLIB;
using AForge.Imaging;


namespace ObroRel.Msrmnts2d
    {
    public class AutoCountImageFrm : ilForm
        {
        /// <summary>
        /// Project that supplies the operation id and the drawings manager used to load the sheet's
        /// main drawing.
        /// </summary>
        private ProjectDomain  m_Proj;

        private DevExpress.XtraBars.BarManager bmAutoCountImage;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbiLoad__Template;
        private DevExpress.XtraBars.BarButtonItem bbiTemplate__Define;
        private DevExpress.XtraBars.BarButtonItem bbiSaveImage__Template;
        private DevExpress.XtraEditors.SplitContainerControl sccAutoCountImage;
        private vdControls.vdFramedControl vfcAutoCountImage;
        private DevExpress.XtraBars.BarButtonItem bbiSave__AndClose;
        private DevExpress.XtraBars.BarButtonItem bbiBinocularsX__Objects;
        private DevExpress.XtraBars.BarButtonItem bbiDefineRegion;
        private DevExpress.XtraBars.BarButtonItem bbiZoomIn;
        private DevExpress.XtraBars.BarButtonItem bbiZoomOut;
        private DevExpress.XtraBars.BarButtonItem bbiZoomExtents;
        private DevExpress.XtraBars.BarButtonItem bbiZoomWindow;
        private DevExpress.XtraEditors.SplitContainerControl sccParams;
        private DevExpress.XtraGrid.GridControl xgSearchDirections;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvSearchDirections;
        private DevExpress.XtraGrid.Columns.GridColumn gcSearchImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gcSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.LabelControl lblTemplate;
        private DevExpress.XtraEditors.TrackBarControl tbcSensitivity;
        private DevExpress.XtraEditors.LabelControl lblSensitivity;
        private DevExpress.XtraGrid.GridControl xgObjectsLocated;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvObjectsLocated;
        private DevExpress.XtraGrid.Columns.GridColumn gcHandle;
        private DevExpress.XtraGrid.Columns.GridColumn gcNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcObjImage;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit riTemplate;
        private DevExpress.XtraGrid.Columns.GridColumn gcKeep;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riKeep;
        private DevExpress.XtraBars.BarButtonItem bbiErase__SearchRegion;
        private DevExpress.XtraEditors.TrackBarControl tbcThreshold;
        private DevExpress.XtraEditors.LabelControl lblThreshold;
        private DevExpress.XtraBars.BarButtonItem bbiEdit__Template;
        private DevExpress.XtraEditors.TrackBarControl tbcSearchScale;
        private DevExpress.XtraEditors.LabelControl lblSearchScale;
        private DevExpress.XtraEditors.LabelControl lblSearchScaleHelp;
        private DevExpress.XtraBars.BarButtonItem bbiImageWidth;

        /// <summary>
        /// Set by LoadDrawing from the loaded document; when true the drawing is rasterized by
        /// VectorToImage, and in dev mode the image-width button is shown.
        /// </summary>
        public bool SourceIsVector { get; set; } = false;


        /// <summary>
        /// True while the user is dragging out a template or search-region rectangle; SetButtons
        /// disables the other tools during that time.
        /// </summary>
        private bool m_SpecifyingRect = false;
        /// <summary>
        /// Merged matches of the last search, in pixel coordinates of the scaled image; filled by
        /// CheckForCrossOver and drawn by ShowLocatedObjects.
        /// </summary>
        private List<TemplateMatch> m_MatchingsList = new List<TemplateMatch>();

        /// <summary>
        /// Grid rows for the located objects, rebuilt on each ShowLocatedObjects; each row carries
        /// the handle of its drawn rectangle.
        /// </summary>
        private List<ObjectLocated> m_ObjectsLocated = new List<ObjectLocated>();
        /// <summary>
        /// The eight orientations of the current template bound to the search-direction grid; the
        /// grid's check boxes write SearchInDirection back into these items.
        /// </summary>
        private List<SearchDirection> m_SearchDirections = new List<SearchDirection>();
        

        /// <summary>
        /// Current template after thresholding; null until one is defined, which keeps the search,
        /// edit and save buttons disabled.
        /// </summary>
        private Bitmap m_Template = null;
        /// <summary>
        /// Unthresholded 24-bit copy of the drawing's image, the source every thresholded or scaled
        /// display image is made from.
        /// </summary>
        private Bitmap m_OriginalImage = null;

        /// <summary>
        /// Base captions of the three sliders, captured once so the current value can be appended
        /// without repeating it.
        /// </summary>
        private string m_SensitivityLabel = "";
        private string m_ThresholdLabel = "";
        private string m_SearchScaleLabel = "";


        /// <summary>
        /// Gray-level cutoff handed to ImagingFuncs.ThresholdFilter; the slider's 0 to 255 range
        /// fits the byte.
        /// </summary>
        private byte m_Threshold = 210;

        private VectorDraw.Professional.vdObjects.vdDocument m_SheetDoc = null;

        /// <summary>
        /// Pixel width used when a vector drawing is rasterized; changeable only through the
        /// dev-mode image-width button.
        /// </summary>
        private int m_ImageWidth = 2048;

        /// <summary>
        /// Progress form of the running search; it is non-null only inside cbLocateObjects, so
        /// callbacks outside a search skip all progress updates.
        /// </summary>
        private ilWaitFrm m_WaitFrm = null;
        private String m_PleaseWait = ResourceMngr.rsrcGetMessage("PleaseWait");

        /// <summary>
        /// Number of the search direction being processed, shown in the progress text.
        /// </summary>
        private int SearchCounter = 0;

        private System.ComponentModel.IContainer components = null;
        

        /// <summary>
        /// Slider values are set after InitializeComponent so they replace the designer's value of
        /// 10: sensitivity 70 (0.70), scale 100 (1.0) and threshold 210. The document event
        /// handlers attach the edit guard whenever the control initializes a document.
        /// </summary>
        public AutoCountImageFrm(ProjectDomain proj, VectorDraw.Professional.vdObjects.vdDocument sheetDoc) : base(proj.OperationId)
            {
            InitializeComponent();
            m_Proj = proj;
            m_SheetDoc = sheetDoc;


            tbcSensitivity.Value = 70;

            tbcSearchScale.Value = 100;

         

            tbcThreshold.Value = m_Threshold;


            xgObjectsLocated.Visible = false;


            vfcAutoCountImage.BaseControl.InitializeDocument += new VectorDraw.Professional.Control.InitializeDocumentEventHandler(BaseControl_InitializeDocument);
            vfcAutoCountImage.BaseControl.UnInitializeDocument += new VectorDraw.Professional.Control.UnInitializeDocumentEventHandler(BaseControl_UnInitializeDocument);

            bbiImageWidth.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            }


        ////------------------------------------------------------------------------------------
        public override void SetControlsLayoutVersion()
            {
            // Layout version key used by the base form when saving and restoring control layouts.
            base.SetControlsLayoutVersion();
            this.FrmLayoutVersion = "A0981801-B9C9-41D8-9C29-5916C0CC78E0";
            }


        public override void ExportFormToXLS(string XLSFilename)
            {
            ilLIB.ExportFormControls(XLSFilename, this, this.bmAutoCountImage);
            }


     
        /// <summary>
        /// Hooks the edit guard onto the active document when the control initializes it; the
        /// handler uses Doc rather than the passed document.
        /// </summary>
        private void BaseControl_InitializeDocument(VectorDraw.Professional.vdObjects.vdDocument document)
            {
            if (Doc != null)
                {
                Doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                }
            }

        /// <summary>
        /// Detaches the guard when the document is uninitialized, so a later initialization does
        /// not register it twice.
        /// </summary>
        private void BaseControl_UnInitializeDocument(VectorDraw.Professional.vdObjects.vdDocument document)
            {
            if (Doc != null)
                {
                Doc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                }
            }

        /// <summary>
        /// Because the else binds to the inner if, a rectangle on the SearchArea layer may only
        /// change Width, Height or InsertionPoint, while a rectangle on any other layer has every
        /// change cancelled. HatchProperties and Layer changes always pass, which lets
        /// SetFigureMode highlight rows and riKeep move rectangles between layers; other entity
        /// types are never blocked.
        /// </summary>
        private void Doc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
            {
            if (sender is vdRect && !ILVSLib.ilLIB.IsEqual(propertyname, "HatchProperties") && !ILVSLib.ilLIB.IsEqual(propertyname, "Layer"))
                if ( (sender as vdRect).Layer.Name == SearchLayers.SearchArea.ToString())
                    cancel = (!ILVSLib.ilLIB.IsEqual(propertyname, "Width") && !ILVSLib.ilLIB.IsEqual(propertyname, "Height") && !ILVSLib.ilLIB.IsEqual(propertyname, "InsertionPoint"));
            else
                    cancel = true;
                    
            }



        /// <summary>
        /// Returns the named layer, creating it on first use with a pen color picked by the enum
        /// value minus one, so only codes 1 to 5 index the five-color array. Only the SearchArea
        /// layer gets the heavy line weight.
        /// </summary>
        vdLayer Layer(SearchLayers lrCode)
            {
            vdLayer layer = Doc.Layers.FindName(lrCode.ToString());
            if (layer == null)
                {
                layer = Doc.GetLayer(lrCode.ToString(), true);

                Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.DeepSkyBlue, Color.Red };

                layer.PenColor = new vdColor(colors[(int)lrCode - 1]);


                switch (lrCode)
                    {
                    case SearchLayers.SearchArea:
                        layer.LineWeight = VdConstLineWeight.LW_100;
                        break;

                    default:
                        break;
                    }
                }
            return layer;
            }

        /// <summary>
        /// Stores a thresholded template and rebuilds the eight search directions; a null bitmap,
        /// such as a failed crop from GetImage, returns false and leaves the previous template
        /// unchanged. When prepareImage is false, a same-size clone with the same pixel format is
        /// filtered instead of bmp itself.
        /// </summary>
        bool SetTemplate(Bitmap bmp, bool prepareImage)
            {
            if (bmp == null)
                return false;

            if (prepareImage)
                m_Template = ImagingFuncs.ThresholdFilter(bmp, m_Threshold);
            else
                m_Template = ImagingFuncs.ThresholdFilter(bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), bmp.PixelFormat), m_Threshold);

            SetupSearchDirections();

            return true;

            }
        private void AutoCountImageFrm_Load(object sender, EventArgs e)
            {
            // Layout, controls and slider labels are set up before the drawing loads;
            // SetSlidersLabels(true) must run here while the labels still hold their plain
            // designer captions.
            ilLIB.RestoreControlLayout(this, "Obletix");
            PrepareControls(bmAutoCountImage);
            AdjustScreenSize(0);
            SetSlidersLabels(true);

            // With no template yet this only hides the template label and grid.
            SetupSearchDirections();


            vfcAutoCountImage.HideStyles(false);


            Doc.Palette.Background = Color.White;



            // Pumps pending messages so the form paints, then queues LoadDrawing to run after Load
            // returns instead of inside it.
            Application.DoEvents();
            this.BeginInvoke(new MethodInvoker(LoadDrawing));

            }
        //----------------------------------------------------------------------------------------
        public VectorDraw.Professional.vdObjects.vdDocument Doc
            {
            // Read from the control on every access rather than cached.
            get { return vfcAutoCountImage.BaseControl.ActiveDocument; }
            }
        //----------------------------------------------------------------------------------------

        //-----------------------------------------------------------------------------------------------------
        private Bitmap ScaleImage(Bitmap bmp, bool applyThreshhold)
            {
            // At a scale of 1 (slider at 100) the input bitmap itself is returned unchanged.
            // Otherwise it is cloned as 8-bit indexed and resized, for example 1000 x 800 at scale
            // 0.5 becomes 500 x 400, and thresholded when applyThreshhold is set.
            Bitmap bmpResized = bmp;

            if (!ilLIB.IsZero(this.SearchScale - 1))
                {
                try
                    {
                    Cursor = Cursors.WaitCursor;
                    bmpResized = bmpResized.Clone(new Rectangle(0, 0, bmpResized.Width, bmpResized.Height), System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    float w = (float)(bmpResized.Width * SearchScale);
                    float h = (float)(bmpResized.Height * SearchScale);
                    bmpResized = bmpResized.ResizeImage(new RectangleF(0, 0, w, h));
                    if (applyThreshhold)
                        bmpResized = ImagingFuncs.ThresholdFilter(bmpResized, m_Threshold, true);
                    }
                finally
                    {
                    Cursor = Cursors.Default;
                    }
                }
            return bmpResized;
            }



        /// <summary>
        /// Thresholds bmp and swaps it in as the image of the main drawing's block, so the display
        /// and every later crop show the thresholded pixels; the previous cursor is restored even
        /// if the swap throws.
        /// </summary>
        private void PrepareImage(Bitmap bmp)
            {
            if (bmp == null)
                return;

            Cursor cr = Cursor;
            try
                {
                Cursor = Cursors.WaitCursor;
                Bitmap bmpResized = ImagingFuncs.ThresholdFilter(bmp, m_Threshold, true);

                vdDocument doc = Doc.MainDrawing().Block.ToDocument();
                doc.ReplaceImage(bmpResized, ImageFormat.Bmp);
                }
            finally
                {
                Cursor = cr;
                }
            }



        /// <summary>
        /// Renders the active layout's entities, over their bounding box, into one raster image
        /// m_ImageWidth pixels wide. The block's model entities and image definitions are then
        /// erased and replaced by a single vdImage at the origin with scale 1 and no rotation, so
        /// the rest of the form can treat vector and raster sheets alike.
        /// </summary>
        private void VectorToImage()
            {

            vdImageDef id = Doc.GetRegionImageDefinitionFromVector( null, "CountImage", this.Doc.ActiveLayOut.Entities.GetBoundingBox(true, true),this.m_ImageWidth, -1); 



            vdBlock block = Doc.MainDrawing().Block;
            vdDocument doc = block.ToDocument();
            doc.ClearLayoutEntities(block.ToDocument().Model);

            foreach (vdImageDef imDef in doc.Images)
                imDef.Deleted = true;
            doc.ClearEraseItems();

            vdImage img = new vdImage(this.Doc, id, new gPoint(0, 0, 0), 1.0, 0.0);
            block.Entities.Add(img);
            block.Update();

            }



        /// <summary>
        /// Runs only while the document is still empty, which makes it a one-time load unless
        /// bbiImageWidth_ItemClick calls Doc.New first.
        /// </summary>
        private void LoadDrawing()
            {

            if (Doc == null || Doc.ActiveLayOut.Entities.Count > 0)
                return;

            try
                {
                this.Cursor = Cursors.WaitCursor;
                m_Proj.ProjectDrawingsManagement.GetMainDrawing(Doc, m_SheetDoc.DrawingGID(), false);


                // Must be known before SetButtons and before deciding whether to rasterize.
                this.SourceIsVector = Doc.DrngOfSheetIsVector();

                SetButtons();

                if (this.SourceIsVector)
                    VectorToImage();
                   

                Doc.ZoomExtents();
                Doc.Redraw(true);

                Doc.OnActionJobLoopEx += new vdDocument.ActionJobLoopExEventHandler(Doc_OnActionJobLoopEx);


                // Whole turns are removed before the check, so 720 passes as 0 while 450 (90) or
                // any negative angle aborts the load with an exception.
                double ang = m_SheetDoc.DrawingPropsOfSheet(m_Proj).RotationAngle;
                while (ang >= 360)
                    ang -= 360;
                
                if (!exnExtensions.IsZero(ang, 1e-9)) ilLIB.ThrowExceptionSNH( "Cannot perform count if rotated in previous version drawing");


                Doc.ShowUCSAxis = false;




                // The image is exported as 24-bit BMP into memory and reloaded as m_OriginalImage,
                // so later threshold changes always start from the untouched pixels.
                MemoryStream ms = new MemoryStream();
                Doc.GetImageDrawing().ImageDefinition.Image.Export(ms, System.Drawing.Imaging.ImageFormat.Bmp, PixelFormat.Format24bppRgb, Color.Empty);

                m_OriginalImage = new System.Drawing.Bitmap(ms);


                // Applies the default threshold to the displayed image and pushes it into the
                // slider and its label.
                tbcThreshold.Value = m_Threshold;
                SetThreshold((byte)tbcThreshold.Value);




                VectorDraw.Professional.vdFigures.vdInsert main = Doc.MainDrawing();
                // Gives the main insert the same X and Y scales as the sheet's main drawing, which
                // DrawSquareInImage relies on when turning pixels into drawing units.
                main.Setup(m_SheetDoc.MainDrawing().Xscale, m_SheetDoc.MainDrawing().Yscale);
           


                Doc.CommandAction.RegenAll();

                Doc.ZoomExtents();
                Doc.Redraw(true);


                }
            finally
                {
                this.Cursor = Cursors.Default;
                }

            }




        /// <summary>
        /// Passes the document's action-loop messages to the shared handler in exnExtensions.
        /// </summary>
        private void Doc_OnActionJobLoopEx(object sender, object action, VectorDraw.WinMessages.MessageManager.MSG msg, ref bool cancel)
            {
            exnExtensions.HandleDocOnActionJobLoopExEvent(sender, action, msg, ref cancel, "");
            }


        /// <summary>
        /// Loading, defining and region tools are enabled only while no rectangle is being picked;
        /// search, save and edit also need a template.
        /// </summary>
        void SetButtons()
            {
            bool tmplate = !m_SpecifyingRect && m_Template != null;
            bbiLoad__Template   .Enabled = !m_SpecifyingRect;
            bbiTemplate__Define .Enabled = !m_SpecifyingRect;
            bbiSaveImage__Template.Enabled = tmplate;
            bbiBinocularsX__Objects.Enabled = tmplate;
            bbiEdit__Template.Enabled = tmplate;


            bbiDefineRegion.Enabled = !m_SpecifyingRect;
            bbiErase__SearchRegion.Enabled = !m_SpecifyingRect;


            if (ilLIB.DevMode)
                bbiImageWidth.Visibility = this.SourceIsVector ?  DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            }


        /// <summary>
        /// Crops a pixel rectangle from the currently displayed image and returns null on any
        /// failure, which makes SetTemplate return false.
        /// </summary>
        Bitmap GetImage(Rectangle rect)
            {
            try
                {
                return Doc.GetImageDrawing().ImageDefinition.Image.Crop(rect);
                }
            catch
                {
                return null;
                }
            }

        /// <summary>
        /// Multiplies the pixel-to-ECS, image and insert matrices into one pixel-to-world transform
        /// and inverts it, so the rectangle's world bounding box comes out in image pixels.
        /// </summary>
        Rectangle Rect2Rectangle(vdRect rect)
            {

            vdInsert ins = Doc.MainDrawing();
            vdImage img = Doc.GetImageDrawing();
            Matrix mx = (img.PixelToECSMatrix() * img.ECSMatrix  * ins.ECSMatrix).GetInvertion();
            Rectangle r = rect.BoundingBox.GetTransformRectangle(mx);
            return r;
            }




        /// <summary>
        /// The edit guard is detached while the rectangle command runs and is restored in finally,
        /// including on the early null return when the user cancels. After a rectangle is drawn,
        /// the first figure that was already on the active layer is erased, so each pick layer
        /// holds one current rectangle.
        /// </summary>
        vdRect GetRect()
            {
            try
                {
                vdCommandAction command = Doc.CommandAction;
                Doc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                vdFigure figDefault = null;
                if (Doc.ActiveLayer.GetReferenceObjects().Count > 0)
                    {
                    figDefault = Doc.ActiveLayer.GetReferenceObjects()[0];
                    }
                if (!command.CmdRect(null, null))
                    return null;

                if (figDefault != null)
                    {
                    figDefault.Deleted = true;
                    Doc.ClearEraseItems();

                    Doc.Redraw(true);
                    }
                }
            finally
                {
                Doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);
                }

            // Takes the last entity of the layout as the new rectangle, relying on CmdRect having
            // appended it last.
            return (vdRect)Doc.ActiveLayOut.Entities[Doc.ActiveLayOut.Entities.Count - 1];


            }

        /// <summary>
        /// Draws the template rectangle on the Template layer and crops its pixels from the
        /// displayed, thresholded image. A cancelled pick or a width or height within 1e-9 of zero
        /// leaves the old template in place; finally always clears the tooltip and picking state.
        /// </summary>
        private void bbiSpecifyTemplateFromImage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            try
                {
                m_SpecifyingRect = true;
                Doc.ToolTipText = ResourceMngr.rsrcGetMessage("SpecifyTemplate");

                SetButtons();
                this.Doc.ActiveLayer = Layer(SearchLayers.Template);
                vdRect rc = GetRect();
                if (rc == null || exnExtensions.IsZero(rc.Width, 1e-9) || exnExtensions.IsZero(rc.Height, 1e-9))
                    return;

                if (!SetTemplate(GetImage(Rect2Rectangle(rc)), false))
                    return;

                // Results of an earlier search refer to the old template, so their grid is hidden.
                xgObjectsLocated.Visible = false;

                }
            finally
                {
                Doc.ToolTipText = "";

                m_SpecifyingRect = false;
                SetButtons();
                }
            }

        /// <summary>
        /// Slider 0 to 100 mapped to a 0 to 1 fraction, for example 70 gives 0.70.
        /// </summary>
        float Sensitivity { get { return ((float)(tbcSensitivity.Value) / 100); } }

        /// <summary>
        /// Slider 1 to 100 mapped to 0.01 to 1.0; 100 means no scaling.
        /// </summary>
        double SearchScale { get { return ((double)(tbcSearchScale.Value) / 100); } }


        /// <summary>
        /// Returns false once the progress form's Cancel has been pressed, otherwise updates its
        /// text and pumps messages so the dialog stays responsive; outside a search it just returns
        /// true.
        /// </summary>
        bool ShowWaitMsg(String msg)
            {
            if (m_WaitFrm != null)
                {
                if (m_WaitFrm.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    return false;

                m_WaitFrm.Msg = msg;
                Application.DoEvents();
                }

            return true;
            }



        /// <summary>
        /// Progress callback for TemplateMatching: 1 continues and 0 asks it to stop. With
        /// direction 2 at 45 percent and 3 matches the text gains "  2 : 45%     (3)".
        /// </summary>
        int SearchCallBack(object cbData)
            {
            if (m_WaitFrm == null)
                return 1;

            SearchCallBackInfo info = cbData as SearchCallBackInfo;
            return ShowWaitMsg(m_PleaseWait + string.Format("  {0} : {1}%", SearchCounter, info.PcntCompleted) + (info.MatchCount > 0 ? string.Format("     ({0})", info.MatchCount) : "")) ? 1 : 0;
            }

        /// <summary>
        /// Merges one direction's matches into m_MatchingsList. Each new match is compared only
        /// with the first stored match it overlaps: if more similar it replaces that one, otherwise
        /// (equal included) it is dropped; with no overlap it is simply added. For example a stored
        /// match of 0.80 overlapped by a new 0.90 is swapped out.
        /// </summary>
        void CheckForCrossOver(TemplateMatch[] matchings)
            {


            for (int i = 0, len = matchings.Length; i < len; i++)
                {
                
                // Progress is refreshed every 100 matches; a cancel there returns with the list
                // only partly merged.
                if (i % 100 == 0)
                    if (!ShowWaitMsg(m_PleaseWait + string.Format("  {0} : {1}/{2}", SearchCounter, i, len)))
                        return;

                bool canAdd = true;
                TemplateMatch tmReplace = null;
                foreach (TemplateMatch tm in m_MatchingsList)
                    if (matchings[i].Rectangle.IntersectsWith(tm.Rectangle))
                        {
                        //Find the one which is closer to the template
                        if ( matchings[i].Similarity > tm.Similarity)
                            tmReplace = tm;
                        else
                            canAdd = false;
                        // Stops at the first overlap, so other stored matches overlapping the same
                        // new match are not compared.
                        break;
                        }

                if (canAdd)
                    {
                    if (tmReplace != null)
                        m_MatchingsList.Remove(tmReplace);
                    m_MatchingsList.Add(matchings[i]);
                    }
                }
            }




        /// <summary>
        /// Returns the drawn template re-cut from the scaled image, or null when no template
        /// rectangle exists. The rectangle itself is moved and resized by the scale, for example at
        /// 0.5 a 40 x 30 rectangle at (200, 100) becomes 20 x 15 at (100, 50), matching the scaled
        /// image PrepareImage has just put in the document.
        /// </summary>
        Bitmap GetTemplate()
            {
            vdRect rc = GetDrawingTemplate();
            if (rc == null)
                return null;

            rc.InsertionPoint = new gPoint(rc.InsertionPoint.x * this.SearchScale, rc.InsertionPoint.y * this.SearchScale);
            rc.Width  *= this.SearchScale;
            rc.Height *= this.SearchScale;

            Bitmap bmp = GetImage( Rect2Rectangle(rc));

            return ImagingFuncs.ThresholdFilter(bmp, m_Threshold);
            }



        /// <summary>
        /// Runs inside the progress form. The displayed image is replaced by a scaled copy for
        /// matching and restored to the full-size thresholded original in finally; m_WaitFrm is
        /// cleared there too, so later callbacks stop updating progress.
        /// </summary>
        int cbLocateObjects(ilWaitFrm Sender, ref object cbData)
            {
            if (m_Template == null)
                ilLIB.MessageExceptionRsrc( "TemplateNotDefined");

            try
                {
                m_WaitFrm = Sender;
                m_WaitFrm.ButtonCancel.Visible = true;

                ShowWaitMsg(m_PleaseWait);
                PrepareImage(ScaleImage(m_OriginalImage, false));

                Bitmap bmp = (Bitmap) Doc.GetImageDrawing().ImageDefinition.Image.Image;


                // At scale 1 the grid's own directions are searched; otherwise a scaled set is
                // built and the check boxes are copied by index, which relies on both lists coming
                // from PrepareSearchDirections in the same eight-entry order.
                List<SearchDirection> searchDirections = m_SearchDirections;
                if (!ilLIB.IsZero(SearchScale - 1))
                    {
                    searchDirections = new List<SearchDirection>();
                    PrepareSearchDirections(searchDirections, GetTemplate() ?? ScaleImage(m_Template, true));

                    for (int i = 0; i < searchDirections.Count; i++)
                        searchDirections[i].SearchInDirection = m_SearchDirections[i].SearchInDirection;
                    }

                // All directions share one pixel count taken from the first, since rotation and
                // mirroring keep the number of pixels.
                int totalPixelsInSearchImg = ImagingFuncs.CountTotalPixels((Bitmap)searchDirections[0].SearchImage);



                // The search is limited to the search-region rectangle only when that layer holds
                // exactly one vdRect; otherwise the whole image is searched.
                vdEntities entities = Layer(SearchLayers.SearchArea).GetReferenceObjects();
                Rectangle rc;
                if (entities.Count == 1 && entities[0] is vdRect)
                    rc = Rect2Rectangle(entities[0] as vdRect);
                else
                    rc = new Rectangle(0, 0, bmp.Width, bmp.Height);




                // Matches from an earlier search are discarded before the checked directions are
                // run.
                m_MatchingsList.Clear();
                SearchCounter = 0;
                foreach (SearchDirection sd in searchDirections)
                    if (sd.SearchInDirection)
                        {
                        SearchCounter++;
                        TemplateMatching tm_Match = new TemplateMatching(Sensitivity, totalPixelsInSearchImg);
                        tm_Match.CallBackFunction = SearchCallBack;
                        Bitmap b = null;
                        // Each direction image is cloned into the pixel format of the searched
                        // bitmap before matching.
                        b = ((Bitmap)sd.SearchImage).Clone(new Rectangle(0, 0, sd.SearchImage.Width, sd.SearchImage.Height), bmp.PixelFormat);
                        TemplateMatch[] tm = tm_Match.ProcessImage(bmp, b, rc);
                        CheckForCrossOver(tm);
                        }
                }
            finally
                {
                PrepareImage(m_OriginalImage);
                m_WaitFrm = null;
                }

            return 1;
            }



        /// <summary>
        /// Rectangles that are still on the Objects layer, that is the located objects whose Keep
        /// box is still ticked.
        /// </summary>
        public vdEntities ObjectsLocated {get  { return Layer(SearchLayers.Objects).GetReferenceObjects(); } }



        /// <summary>
        /// Converts a match from scaled pixels back to original pixels, for example X 100 at scale
        /// 0.5 becomes 200, then to drawing units by image width per pixel and the insert scale. Y
        /// is flipped because pixel rows run downward: with an image 1000 high, y 200 and h 50, the
        /// rectangle's bottom sits 750 pixels up.
        /// </summary>
        void DrawSquareInImage(TemplateMatch match)
            {

            if (Doc == null) return;
            vdImage img = Doc.GetImageDrawing();
            if (img == null) return;

            int imgWidth = img.ImageDefinition.Width;
            int imgHeight = img.ImageDefinition.Height;

            double x = match.Rectangle.X / SearchScale;
            double y = match.Rectangle.Y / SearchScale;
            double w = match.Rectangle.Width / SearchScale;
            double h = match.Rectangle.Height / SearchScale;


            Box box = img.BoundingBox;

            vdInsert insert = Doc.MainDrawing();
            double x1 = box.Width * x / imgWidth * insert.Xscale;
            double y1 = box.Height * (imgHeight - (y + h)) / imgHeight * insert.Yscale;

            vdRect rc = new vdRect(Doc, new gPoint(x1, y1), w * box.Width / imgWidth * insert.Xscale, h * box.Height / imgHeight * insert.Yscale, 0.0);
            rc.setDocumentDefaults();
            rc.Layer = Layer(SearchLayers.Objects);


            Doc.Model.Entities.Add(rc);


            // Row numbers start at 1; the handle links the grid row back to its rectangle, and the
            // thumbnail is cropped from the image restored after the search.
            ObjectLocated objInfo = new ObjectLocated();
            objInfo.No = m_ObjectsLocated.Count + 1;
            objInfo.Handle = rc.Handle;
            objInfo.ObjImage = GetImage(new Rectangle((int)x,(int)y,(int)w,(int)h)); 




            m_ObjectsLocated.Add(objInfo);
            }


        /// <summary>
        /// The guard is detached while old results are cleared from both layers and new rectangles
        /// added, then reattached before redraw; the grid is shown only when at least one match
        /// exists.
        /// </summary>
        private void ShowLocatedObjects()
            {
            try
                {
                this.Doc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);


                xgObjectsLocated.Visible = false;
                xgObjectsLocated.AssignDataSource(null);
                m_ObjectsLocated.Clear();

                Layer(SearchLayers.Objects).Clear();
                Layer(SearchLayers.HiddenObjects).Clear();

                foreach (TemplateMatch tm in m_MatchingsList)
                    DrawSquareInImage(tm);
                }
            finally
                {
                this.Doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Doc_OnBeforeModifyObject);           
                }

            Doc.Redraw(true);
            xgObjectsLocated.AssignDataSource(m_ObjectsLocated);
            xgObjectsLocated.Visible = m_MatchingsList.Count > 0;



            vdCommandAction.ZoomE_Ex(Doc);

            }




        /// <summary>
        /// Erases the first figure on the Template layer with the guard detached so the erase is
        /// not cancelled.
        /// </summary>
        void DeleteDrawingTemplate()
            {
            if (Layer(SearchLayers.Template).GetReferenceObjects().Count > 0)
                {
                try
                {
                    Doc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(this.Doc_OnBeforeModifyObject);
                    //if there is a template rectangle in the doc delete it.
                    vdFigure figRect = Layer(SearchLayers.Template).GetReferenceObjects()[0];
                    figRect.Deleted = true;
                    Doc.ClearEraseItems();
                    Doc.Redraw(true);
                }
                finally
        {
                    Doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(this.Doc_OnBeforeModifyObject);
                }
            }
            }


        /// <summary>
        /// A loaded file becomes the template as it is, and any drawn template rectangle is erased,
        /// since GetTemplate and SetThreshold would otherwise rebuild the template from that
        /// rectangle.
        /// </summary>
        private void bbiLoadTemplate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Image files (*.jpg,*.png,*.tif,*.bmp,*.gif)|*.jpg;*.png;*.tif;*.bmp;*.gif|JPG files (*.jpg)|*.jpg"
                                        + "|PNG files (*.png)|*.png"
                                        + "|TIF files (*.tif)|*.tif"
                                        + "|BMP files (*.bmp)|*.bmp"
                                        + "|GIF files (*.gif)|*.gif";

            if (ofd.ShowDialog() == DialogResult.OK)
                {
                if (!SetTemplate((Bitmap)System.Drawing.Image.FromFile(ofd.FileName), true))
                    return;
                DeleteDrawingTemplate();
                SetButtons();

                xgObjectsLocated.Visible = false;

                }
            }

        /// <summary>
        /// An existing file is deleted before writing. The format follows the chosen filter index:
        /// 1 BMP, 2 GIF, 4 PNG, anything else JPEG; errors appear in a message box and the stream
        /// is closed in finally.
        /// </summary>
        private void bbiSaveTemplate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = DevExpress.XtraEditors.Controls.Localizer.Active.GetLocalizedString(DevExpress.XtraEditors.Controls.StringId.FileFilterAllPictures);
            if (sfd.ShowDialog() == DialogResult.OK)
                {
                FileInfo fi = new FileInfo(sfd.FileName);
                FileStream fs = null;
                ImageFormat imgFormat = null;
                try
                    {
                    if (fi.Exists)
                        fi.Delete();

                    fs = new FileStream(sfd.FileName, FileMode.Create);
                    switch (sfd.FilterIndex)
                        {
                        case 1: imgFormat = ImageFormat.Bmp; break;
                        case 2: imgFormat = ImageFormat.Gif; break;
                        case 4: imgFormat = ImageFormat.Png; break;
                        default: imgFormat = ImageFormat.Jpeg; break;
                        }
                    m_Template.Save(fs, imgFormat);
                    }
                catch (Exception ex)
                    {
                    XtraMessageBox.Show( ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                finally
                    {
                    if (fs != null)
                        fs.Close();
                    }
                }
            }






        /// <summary>
        /// Highlights or clears a located rectangle with a 70-transparency solid fill, then zooms
        /// to a window 15 times its size. With pcnt2 = 6.5 the window starts 6.5 widths left of and
        /// 6.5 heights below the rectangle, so the rectangle sits in its middle.
        /// </summary>
        void SetFigureMode(vdHandle fighandle, bool highlight)
            {
            vdRect rc = (vdRect)Doc.FindFromHandle(fighandle, typeof(vdFigure));
            if (rc != null)
                {
                if (highlight)
                    {
                    rc.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
                    rc.HatchProperties.Solid2dTransparency = 70;
                    }
                else
                    rc.HatchProperties = null;
                rc.UpdateEx();
                double pcnt = 15 ;
                double pcnt2 = pcnt / 2 - 1;
                double x1 = rc.BoundingBox.Left - pcnt2 * rc.BoundingBox.Width;
                double y1 = rc.BoundingBox.Bottom - pcnt2 * rc.BoundingBox.Height;
                Doc.CommandAction.Zoom("W", new gPoint(x1, y1), new gPoint(x1 + pcnt * rc.BoundingBox.Width, y1 + pcnt * rc.BoundingBox.Height));
                }
            }


        /// <summary>
        /// Clears the highlight of the previously focused row before highlighting the new one, so
        /// only one rectangle is filled at a time.
        /// </summary>
        private void gcvObjectsLocated_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
            {
            if (e.PrevFocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
                {
                vdHandle fighandle = (vdHandle)xgvObjectsLocated.GetRowCellValue(e.PrevFocusedRowHandle, gcHandle);
                SetFigureMode(fighandle, false);
                }

            if (e.FocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
                {
                vdHandle fighandle = (vdHandle)xgvObjectsLocated.GetRowCellValue(e.FocusedRowHandle, gcHandle);
                SetFigureMode(fighandle, true);
                }
            }

        private void bbiUpdate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            // Setting DialogResult closes the modal form with OK; the caller reads the results
            // through ObjectsLocated.
            this.DialogResult = DialogResult.OK;
            }

        private void bbiFindObjects_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            // Posts any pending check-box edit into m_SearchDirections, since the search reads
            // SearchInDirection directly.
            xgvSearchDirections.PostEditor();
            xgvSearchDirections.CloseEditor();

            object cbData = null;
            ilWaitFrm.ShowProgress( new ilWaitFrm.CallBackFunc(this.cbLocateObjects), ref cbData, this);


            ShowLocatedObjects();

            }

        /// <summary>
        /// Toolbar entry for DefineRegion.
        /// </summary>
        private void bbiDefineRegion_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            DefineRegion();
            }




        /// <summary>
        /// Acts on the focused row: unticking moves its rectangle to HiddenObjects and ticking
        /// moves it back, and the guard lets Layer changes through.
        /// </summary>
        private void riKeep_CheckedChanged(object sender, EventArgs e)
            {
            if (xgvObjectsLocated.FocusedRowHandle == DevExpress.XtraGrid.GridControl.InvalidRowHandle)
                return;

            DevExpress.XtraEditors.CheckEdit ce = sender as DevExpress.XtraEditors.CheckEdit;

            bool OnOff = ce.Checked;
            vdHandle fighandle = (vdHandle)xgvObjectsLocated.GetRowCellValue(xgvObjectsLocated.FocusedRowHandle, gcHandle);
            
            vdFigure fig = (vdFigure)Doc.FindFromHandle(fighandle, typeof(vdFigure));
            if (fig != null)
                {
                fig.Layer = OnOff ? Layer(SearchLayers.Objects) : Layer(SearchLayers.HiddenObjects);
                fig.UpdateEx();
                }
            }




        /// <summary>
        /// Draws the search-region rectangle on the SearchArea layer; GetRect erases the previous
        /// one, leaving the single rectangle cbLocateObjects looks for.
        /// </summary>
        void DefineRegion()
            {
            try
                {
                m_SpecifyingRect = true;
                Doc.ToolTipText = ResourceMngr.GetStrRsrc("DefineRegion");

                SetButtons();
                this.Doc.ActiveLayer = Layer(SearchLayers.SearchArea);
                GetRect();
                }
            finally
                {
                m_SpecifyingRect = false;
                Doc.ToolTipText = "";

                SetButtons();
                }
            }



        /// <summary>
        /// Zoom buttons pass straight to the document's zoom commands.
        /// </summary>
        private void bbiZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            vdCommandAction.ZoomIn_Ex(Doc);
            }

        private void bbiZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            vdCommandAction.ZoomOut_Ex(Doc);

            }

        private void bbiZoomExtents_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            vdCommandAction.ZoomE_Ex(Doc);
            }

        private void bbiZoomWindow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            Doc.ZoomW();
            }





        /// <summary>
        /// Stores a clone, so later flips or rotations of bmp leave this entry unchanged.
        /// </summary>
        private SearchDirection AddSearchDir(Bitmap bmp, List<SearchDirection> searchDirs)
            {
            SearchDirection searchDir = new SearchDirection();

            searchDir.SearchImage = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), bmp.PixelFormat);
            searchDirs.Add(searchDir);
            return searchDir;
            }

        /// <summary>
        /// Builds eight entries from four 90-degree turns: each turn adds the current orientation
        /// and then its mirror, flipped horizontally on turns 1 and 3 and vertically
        /// (Rotate180FlipX) on turns 2 and 4. Only the first, unchanged orientation starts checked.
        /// The template passed in is rotated in place and ends back at its starting orientation
        /// after four turns. The return value sums each height plus a 5-pixel gap, so a 40 x 20
        /// template gives 280.
        /// </summary>
        int PrepareSearchDirections(List<SearchDirection> searchDirs, Bitmap template)
            {
            int totalHeight = 0;
            for (int i = 1; i <= 4; i++)
                {
                Bitmap bmp_1 = template.Clone(new Rectangle(0, 0, template.Width, template.Height), template.PixelFormat);

                SearchDirection searchDir_1 = AddSearchDir(bmp_1, searchDirs);

                //The top one is always is to be searched, so this is 
                //needed to be done before they change
                if (searchDir_1 != null)
                    {
                    searchDir_1.SearchInDirection = i == 1;
                    totalHeight += bmp_1.Height + 5;
                    }

                if (i == 1 || i == 3)
                    bmp_1.RotateFlip(RotateFlipType.RotateNoneFlipX);
                else
                    bmp_1.RotateFlip(RotateFlipType.Rotate180FlipX);

                SearchDirection searchDir_2 = AddSearchDir(bmp_1, searchDirs);

                if (searchDir_2 != null)
                    totalHeight += bmp_1.Height + 5;

                template.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
            return totalHeight;
            }




        /// <summary>
        /// The grid is unbound before the list is cleared, then rebound to the rebuilt list. The
        /// splitter is moved to fit all eight images, but to at most half of the panel height.
        /// </summary>
        void SetupSearchDirections()
            {


            xgSearchDirections.AssignDataSource(null);
            m_SearchDirections.Clear();

            if (m_Template == null)
                {
                this.lblTemplate.Visible = false;
                xgSearchDirections.Visible = false;
                return;
                }


            int totalHeight = PrepareSearchDirections(m_SearchDirections, m_Template);



            this.lblTemplate.Visible = true;
            xgSearchDirections.Visible = true;

            xgSearchDirections.AssignDataSource(m_SearchDirections);

            this.sccParams.SplitterPosition = Math.Min(this.sccAutoCountImage.Panel1.ClientSize.Height / 2, xgSearchDirections.Top + totalHeight + 10);

            }




        /// <summary>
        /// Erases the search-region rectangle with the guard detached, so later searches cover the
        /// whole image.
        /// </summary>
        private void bbiClear__SearchRegion_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            if (Layer(SearchLayers.SearchArea).GetReferenceObjects().Count > 0)
                {
                try
                {
                    Doc.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(this.Doc_OnBeforeModifyObject);
                    //if there is a search region rectangle in the doc delete it.
                    vdFigure figRect = Layer(SearchLayers.SearchArea).GetReferenceObjects()[0];
                    figRect.Deleted = true;
                    Doc.ClearEraseItems();
                    Doc.Redraw(true);
                }
                finally
        {
                    Doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(this.Doc_OnBeforeModifyObject);
                }
            }
            }




        /// <summary>
        /// Appends each slider's value to its cached base caption, for example "Sensitivity : 70".
        /// setDefaults recaptures the captions from the labels, so it must only be used while they
        /// hold plain designer text. Focus is handed back to the drawing control.
        /// </summary>
        void SetSlidersLabels(bool setDefaults = false)
            {
            if (setDefaults || this.m_SensitivityLabel == "")
                this.m_SensitivityLabel = this.lblSensitivity.Text;
            this.lblSensitivity.Text = string.Format("{0} : {1}", m_SensitivityLabel, (int)( Sensitivity * 100));

            if (setDefaults || this.m_SearchScaleLabel == "")
                this.m_SearchScaleLabel = this.lblSearchScale.Text;
            this.lblSearchScale.Text = string.Format("{0} : {1}", m_SearchScaleLabel, (int)(SearchScale * 100));

            if (setDefaults || this.m_ThresholdLabel == "")
                this.m_ThresholdLabel = this.lblThreshold.Text;
            this.lblThreshold.Text = string.Format("{0} : {1}", m_ThresholdLabel, (int)(m_Threshold));

        
            this.ActiveControl = vfcAutoCountImage.BaseControl;
            }




        private void tbcSensitivity_EditValueChanged(object sender, EventArgs e)
            {
            }

        private void tbcSearchScale_EditValueChanged(object sender, EventArgs e)
            {
            }

        /// <summary>
        /// Returns the first figure on the Template layer when it is a vdRect that is not deleted,
        /// otherwise null.
        /// </summary>
        VectorDraw.Professional.vdFigures.vdRect GetDrawingTemplate()
            {
            if (Layer(SearchLayers.Template).GetReferenceObjects().Count > 0)
                {
                vdFigure fig = Layer(SearchLayers.Template).GetReferenceObjects()[0];
                if (!fig.Deleted && fig is vdRect)
                    return fig as vdRect;
                }
            return null;
            }



        /// <summary>
        /// Re-thresholds the displayed image from m_OriginalImage and, when a drawn template
        /// rectangle exists, cuts the template again from the new pixels. A template loaded from
        /// file or edited has no rectangle and keeps its pixels.
        /// </summary>
        private void SetThreshold(byte val)
            {
            m_Threshold = val;
            SetSlidersLabels(false);
           

            if (Doc != null)
                {
                PrepareImage(m_OriginalImage);
                Doc.Redraw(true);
                vdRect rc = this.GetDrawingTemplate();
                if (rc != null)
                    SetTemplate(GetImage(Rect2Rectangle(rc)), false);

                }
            }


        /// <summary>
        /// The threshold is applied only when the mouse is released, not while the slider is being
        /// dragged.
        /// </summary>
        private void tbcThreshold_MouseUp(object sender, MouseEventArgs e)
            {
            SetThreshold((byte)tbcThreshold.Value);
            }


        /// <summary>
        /// Opens the template in the modal editor and adopts its image only when the editor returns
        /// OK.
        /// </summary>
        private void bbiEdit__Template_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
            if (this.m_Template == null)
                return;

            using (EditTemplateFrm edtFrm = new EditTemplateFrm(base.OperationId, this.m_Template))
                {
                if (edtFrm.ShowDialog() != DialogResult.OK)
                    return;
                SetTemplate(edtFrm.Image, true);
                }

            }

        /// <summary>
        /// Cancels any running drawing command, such as an unfinished rectangle pick, as the form
        /// closes.
        /// </summary>
        private void AutoCountImageFrm_FormClosing(object sender, FormClosingEventArgs e)
            {
            ilLIB.SaveControlLayout(this, "Obletix", null);

            Doc.CommandAction.Cancel();
            }


        /// <summary>
        /// Opens the help topic for the search-scale setting.
        /// </summary>
        private void labelControl1_Click(object sender, EventArgs e)
            {
            ilHelpFrm.ShowHelp( "AutoCountImageFrm_1",this);
            }

        private void tbcSensitivity_MouseUp(object sender, MouseEventArgs e)
            {
            SetSlidersLabels(false);
            }

        /// <summary>
        /// Edit and load template are enabled only while the search scale is 100 percent.
        /// </summary>
        private void tbcSearchScale_MouseUp(object sender, MouseEventArgs e)
            {
            this.SetSlidersLabels(false);

            bbiEdit__Template.Enabled = ilLIB.IsZero(this.SearchScale - 1);
            this.bbiLoad__Template.Enabled = bbiEdit__Template.Enabled;
            }

        /// <summary>
        /// Rasterizes the vector drawing again at a new width: Doc.New empties the document so that
        /// LoadDrawing's empty-document check lets it reload.
        /// </summary>
        private void bbiImageWidth_ItemClick(object sender, ItemClickEventArgs e)
            {
            object val = m_ImageWidth;
            if (!ilLIB.InputValue("Input width", "width", "NUM", false, -1,ref val))
                    return;
            m_ImageWidth = Convert.ToInt32( val);

            Doc.New();
            LoadDrawing();
            }

        /// <summary>
        /// Disposes the designer components before the base form.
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
        /// Builds the designer layout: the toolbar, the split panels with sliders and both grids,
        /// and the VectorDraw control. Slider ranges are threshold 0 to 255, search scale 1 to 100
        /// and sensitivity 0 to 100; the designer value of 10 is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
            this.bmAutoCountImage = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiSave__AndClose = new DevExpress.XtraBars.BarButtonItem();
            this.bbiBinocularsX__Objects = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTemplate__Define = new DevExpress.XtraBars.BarButtonItem();
            this.bbiEdit__Template = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLoad__Template = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSaveImage__Template = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDefineRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiErase__SearchRegion = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
            this.bbiImageWidth = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sccAutoCountImage = new DevExpress.XtraEditors.SplitContainerControl();
            this.sccParams = new DevExpress.XtraEditors.SplitContainerControl();
            this.lblSearchScaleHelp = new DevExpress.XtraEditors.LabelControl();
            this.tbcSearchScale = new DevExpress.XtraEditors.TrackBarControl();
            this.lblSearchScale = new DevExpress.XtraEditors.LabelControl();
            this.tbcThreshold = new DevExpress.XtraEditors.TrackBarControl();
            this.lblThreshold = new DevExpress.XtraEditors.LabelControl();
            this.xgSearchDirections = new DevExpress.XtraGrid.GridControl();
            this.xgvSearchDirections = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSearchImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gcSearch = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.lblTemplate = new DevExpress.XtraEditors.LabelControl();
            this.tbcSensitivity = new DevExpress.XtraEditors.TrackBarControl();
            this.lblSensitivity = new DevExpress.XtraEditors.LabelControl();
            this.xgObjectsLocated = new DevExpress.XtraGrid.GridControl();
            this.xgvObjectsLocated = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcHandle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcObjImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riTemplate = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gcKeep = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riKeep = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.vfcAutoCountImage = new vdControls.vdFramedControl();
            ((System.ComponentModel.ISupportInitialize)(this.bmAutoCountImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccAutoCountImage)).BeginInit();
            this.sccAutoCountImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccParams)).BeginInit();
            this.sccParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSearchScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSearchScale.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcThreshold.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgSearchDirections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvSearchDirections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgObjectsLocated)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvObjectsLocated)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riKeep)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmAutoCountImage
            // 
            this.bmAutoCountImage.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmAutoCountImage.DockControls.Add(this.barDockControlTop);
            this.bmAutoCountImage.DockControls.Add(this.barDockControlBottom);
            this.bmAutoCountImage.DockControls.Add(this.barDockControlLeft);
            this.bmAutoCountImage.DockControls.Add(this.barDockControlRight);
            this.bmAutoCountImage.Form = this;
            this.bmAutoCountImage.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiLoad__Template,
            this.bbiTemplate__Define,
            this.bbiSaveImage__Template,
            this.bbiSave__AndClose,
            this.bbiBinocularsX__Objects,
            this.bbiDefineRegion,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiErase__SearchRegion,
            this.bbiEdit__Template,
            this.bbiImageWidth});
            this.bmAutoCountImage.MainMenu = this.bar2;
            this.bmAutoCountImage.MaxItemId = 15;
            this.bmAutoCountImage.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSave__AndClose),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBinocularsX__Objects, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiTemplate__Define, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiEdit__Template),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLoad__Template),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSaveImage__Template),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDefineRegion, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiErase__SearchRegion),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiImageWidth)});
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
            // bbiTemplate__Define
            // 
            this.bbiTemplate__Define.Caption = "Specify template on image";
            this.bbiTemplate__Define.Hint = "Specify template on image";
            this.bbiTemplate__Define.Id = 1;
            this.bbiTemplate__Define.Name = "bbiTemplate__Define";
            this.bbiTemplate__Define.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSpecifyTemplateFromImage_ItemClick);
            // 
            // bbiEdit__Template
            // 
            this.bbiEdit__Template.Caption = "Edit template";
            this.bbiEdit__Template.Id = 13;
            this.bbiEdit__Template.Name = "bbiEdit__Template";
            this.bbiEdit__Template.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiEdit__Template_ItemClick);
            // 
            // bbiLoad__Template
            // 
            this.bbiLoad__Template.Caption = "Load template";
            this.bbiLoad__Template.Hint = "Load template";
            this.bbiLoad__Template.Id = 0;
            this.bbiLoad__Template.Name = "bbiLoad__Template";
            this.bbiLoad__Template.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLoadTemplate_ItemClick);
            // 
            // bbiSaveImage__Template
            // 
            this.bbiSaveImage__Template.Caption = "Save template";
            this.bbiSaveImage__Template.Hint = "Save template";
            this.bbiSaveImage__Template.Id = 2;
            this.bbiSaveImage__Template.Name = "bbiSaveImage__Template";
            this.bbiSaveImage__Template.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveTemplate_ItemClick);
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
            // bbiImageWidth
            // 
            this.bbiImageWidth.Caption = "Image width";
            this.bbiImageWidth.Id = 14;
            this.bbiImageWidth.Name = "bbiImageWidth";
            this.bbiImageWidth.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiImageWidth_ItemClick);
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
            this.barDockControlTop.Size = new System.Drawing.Size(1143, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 583);
            this.barDockControlBottom.Size = new System.Drawing.Size(1143, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 534);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1143, 49);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 534);
            // 
            // sccAutoCountImage
            // 
            this.sccAutoCountImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccAutoCountImage.Location = new System.Drawing.Point(0, 49);
            this.sccAutoCountImage.Name = "sccAutoCountImage";
            this.sccAutoCountImage.Panel1.Controls.Add(this.sccParams);
            this.sccAutoCountImage.Panel1.Text = "Panel1";
            this.sccAutoCountImage.Panel2.Controls.Add(this.vfcAutoCountImage);
            this.sccAutoCountImage.Panel2.Text = "Panel2";
            this.sccAutoCountImage.Size = new System.Drawing.Size(1143, 534);
            this.sccAutoCountImage.SplitterPosition = 195;
            this.sccAutoCountImage.TabIndex = 5;
            this.sccAutoCountImage.Text = "splitContainerControl1";
            // 
            // sccParams
            // 
            this.sccParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccParams.Horizontal = false;
            this.sccParams.Location = new System.Drawing.Point(0, 0);
            this.sccParams.Name = "sccParams";
            this.sccParams.Panel1.Controls.Add(this.lblSearchScaleHelp);
            this.sccParams.Panel1.Controls.Add(this.tbcSearchScale);
            this.sccParams.Panel1.Controls.Add(this.lblSearchScale);
            this.sccParams.Panel1.Controls.Add(this.tbcThreshold);
            this.sccParams.Panel1.Controls.Add(this.lblThreshold);
            this.sccParams.Panel1.Controls.Add(this.xgSearchDirections);
            this.sccParams.Panel1.Controls.Add(this.lblTemplate);
            this.sccParams.Panel1.Controls.Add(this.tbcSensitivity);
            this.sccParams.Panel1.Controls.Add(this.lblSensitivity);
            this.sccParams.Panel1.Text = "Panel1";
            this.sccParams.Panel2.Controls.Add(this.xgObjectsLocated);
            this.sccParams.Panel2.Text = "Panel2";
            this.sccParams.Size = new System.Drawing.Size(195, 534);
            this.sccParams.SplitterPosition = 342;
            this.sccParams.TabIndex = 0;
            this.sccParams.Text = "splitContainerControl1";
            // 
            // lblSearchScaleHelp
            // 
            this.lblSearchScaleHelp.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblSearchScaleHelp.Appearance.Options.UseFont = true;
            this.lblSearchScaleHelp.Location = new System.Drawing.Point(180, 65);
            this.lblSearchScaleHelp.Name = "lblSearchScaleHelp";
            this.lblSearchScaleHelp.Size = new System.Drawing.Size(6, 16);
            this.lblSearchScaleHelp.TabIndex = 27;
            this.lblSearchScaleHelp.Text = "?";
            this.lblSearchScaleHelp.ToolTip = "Click for help";
            this.lblSearchScaleHelp.Click += new System.EventHandler(this.labelControl1_Click);
            // 
            // tbcSearchScale
            // 
            this.tbcSearchScale.EditValue = 10;
            this.tbcSearchScale.Location = new System.Drawing.Point(5, 65);
            this.tbcSearchScale.Name = "tbcSearchScale";
            this.tbcSearchScale.Properties.AutoSize = false;
            this.tbcSearchScale.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.tbcSearchScale.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.tbcSearchScale.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tbcSearchScale.Properties.Maximum = 100;
            this.tbcSearchScale.Properties.Minimum = 1;
            this.tbcSearchScale.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbcSearchScale.Size = new System.Drawing.Size(169, 25);
            this.tbcSearchScale.TabIndex = 26;
            this.tbcSearchScale.Value = 10;
            this.tbcSearchScale.EditValueChanged += new System.EventHandler(this.tbcSearchScale_EditValueChanged);
            this.tbcSearchScale.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbcSearchScale_MouseUp);
            // 
            // lblSearchScale
            // 
            this.lblSearchScale.Location = new System.Drawing.Point(5, 50);
            this.lblSearchScale.Name = "lblSearchScale";
            this.lblSearchScale.Size = new System.Drawing.Size(60, 13);
            this.lblSearchScale.TabIndex = 25;
            this.lblSearchScale.Text = "Search scale";
            // 
            // tbcThreshold
            // 
            this.tbcThreshold.EditValue = 10;
            this.tbcThreshold.Location = new System.Drawing.Point(5, 110);
            this.tbcThreshold.Name = "tbcThreshold";
            this.tbcThreshold.Properties.AutoSize = false;
            this.tbcThreshold.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.tbcThreshold.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.tbcThreshold.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tbcThreshold.Properties.Maximum = 255;
            this.tbcThreshold.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbcThreshold.Size = new System.Drawing.Size(169, 25);
            this.tbcThreshold.TabIndex = 24;
            this.tbcThreshold.Value = 10;
            this.tbcThreshold.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbcThreshold_MouseUp);
            // 
            // lblThreshold
            // 
            this.lblThreshold.Location = new System.Drawing.Point(5, 95);
            this.lblThreshold.Name = "lblThreshold";
            this.lblThreshold.Size = new System.Drawing.Size(47, 13);
            this.lblThreshold.TabIndex = 23;
            this.lblThreshold.Text = "Threshold";
            // 
            // xgSearchDirections
            // 
            this.xgSearchDirections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.xgSearchDirections.Location = new System.Drawing.Point(5, 160);
            this.xgSearchDirections.MainView = this.xgvSearchDirections;
            this.xgSearchDirections.MenuManager = this.bmAutoCountImage;
            this.xgSearchDirections.Name = "xgSearchDirections";
            this.xgSearchDirections.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1,
            this.repositoryItemCheckEdit1});
            this.xgSearchDirections.Size = new System.Drawing.Size(185, 181);
            this.xgSearchDirections.TabIndex = 22;
            this.xgSearchDirections.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvSearchDirections});
            // 
            // xgvSearchDirections
            // 
            this.xgvSearchDirections.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.xgvSearchDirections.Appearance.FocusedRow.Options.UseBackColor = true;
            this.xgvSearchDirections.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSearchImage,
            this.gcSearch});
            this.xgvSearchDirections.GridControl = this.xgSearchDirections;
            this.xgvSearchDirections.Name = "xgvSearchDirections";
            this.xgvSearchDirections.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvSearchDirections.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvSearchDirections.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.xgvSearchDirections.OptionsView.RowAutoHeight = true;
            this.xgvSearchDirections.OptionsView.ShowColumnHeaders = false;
            this.xgvSearchDirections.OptionsView.ShowGroupPanel = false;
            this.xgvSearchDirections.OptionsView.ShowIndicator = false;
            // 
            // gcSearchImage
            // 
            this.gcSearchImage.Caption = "Image";
            this.gcSearchImage.ColumnEdit = this.repositoryItemPictureEdit1;
            this.gcSearchImage.FieldName = "SearchImage";
            this.gcSearchImage.Name = "gcSearchImage";
            this.gcSearchImage.OptionsColumn.ReadOnly = true;
            this.gcSearchImage.Visible = true;
            this.gcSearchImage.VisibleIndex = 0;
            this.gcSearchImage.Width = 499;
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            this.repositoryItemPictureEdit1.ShowMenu = false;
            this.repositoryItemPictureEdit1.ZoomAccelerationFactor = 1D;
            // 
            // gcSearch
            // 
            this.gcSearch.Caption = "Search";
            this.gcSearch.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gcSearch.FieldName = "SearchInDirection";
            this.gcSearch.Name = "gcSearch";
            this.gcSearch.Visible = true;
            this.gcSearch.VisibleIndex = 1;
            this.gcSearch.Width = 184;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // lblTemplate
            // 
            this.lblTemplate.Location = new System.Drawing.Point(5, 140);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(44, 13);
            this.lblTemplate.TabIndex = 21;
            this.lblTemplate.Text = "Template";
            // 
            // tbcSensitivity
            // 
            this.tbcSensitivity.EditValue = 10;
            this.tbcSensitivity.Location = new System.Drawing.Point(5, 20);
            this.tbcSensitivity.Name = "tbcSensitivity";
            this.tbcSensitivity.Properties.AutoSize = false;
            this.tbcSensitivity.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.tbcSensitivity.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.tbcSensitivity.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tbcSensitivity.Properties.Maximum = 100;
            this.tbcSensitivity.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbcSensitivity.Size = new System.Drawing.Size(169, 25);
            this.tbcSensitivity.TabIndex = 19;
            this.tbcSensitivity.Value = 10;
            this.tbcSensitivity.EditValueChanged += new System.EventHandler(this.tbcSensitivity_EditValueChanged);
            this.tbcSensitivity.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbcSensitivity_MouseUp);
            // 
            // lblSensitivity
            // 
            this.lblSensitivity.Location = new System.Drawing.Point(5, 5);
            this.lblSensitivity.Name = "lblSensitivity";
            this.lblSensitivity.Size = new System.Drawing.Size(49, 13);
            this.lblSensitivity.TabIndex = 18;
            this.lblSensitivity.Text = "Sensitivity";
            // 
            // xgObjectsLocated
            // 
            this.xgObjectsLocated.Dock = System.Windows.Forms.DockStyle.Fill;
            gridLevelNode1.RelationName = "Level1";
            gridLevelNode2.RelationName = "Level2";
            this.xgObjectsLocated.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1,
            gridLevelNode2});
            this.xgObjectsLocated.Location = new System.Drawing.Point(0, 0);
            this.xgObjectsLocated.MainView = this.xgvObjectsLocated;
            this.xgObjectsLocated.MenuManager = this.bmAutoCountImage;
            this.xgObjectsLocated.Name = "xgObjectsLocated";
            this.xgObjectsLocated.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riTemplate,
            this.riKeep});
            this.xgObjectsLocated.Size = new System.Drawing.Size(195, 187);
            this.xgObjectsLocated.TabIndex = 21;
            this.xgObjectsLocated.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvObjectsLocated});
            // 
            // xgvObjectsLocated
            // 
            this.xgvObjectsLocated.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.xgvObjectsLocated.Appearance.FocusedRow.Options.UseBackColor = true;
            this.xgvObjectsLocated.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcHandle,
            this.gcNo,
            this.gcObjImage,
            this.gcKeep});
            this.xgvObjectsLocated.GridControl = this.xgObjectsLocated;
            this.xgvObjectsLocated.Name = "xgvObjectsLocated";
            this.xgvObjectsLocated.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvObjectsLocated.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvObjectsLocated.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.xgvObjectsLocated.OptionsView.RowAutoHeight = true;
            this.xgvObjectsLocated.OptionsView.ShowGroupPanel = false;
            this.xgvObjectsLocated.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gcvObjectsLocated_FocusedRowChanged);
            // 
            // gcHandle
            // 
            this.gcHandle.Caption = "Handle";
            this.gcHandle.FieldName = "Handle";
            this.gcHandle.Name = "gcHandle";
            // 
            // gcNo
            // 
            this.gcNo.Caption = "No";
            this.gcNo.FieldName = "No";
            this.gcNo.Name = "gcNo";
            this.gcNo.OptionsColumn.AllowEdit = false;
            this.gcNo.OptionsColumn.AllowFocus = false;
            this.gcNo.OptionsColumn.ReadOnly = true;
            this.gcNo.Visible = true;
            this.gcNo.VisibleIndex = 0;
            // 
            // gcObjImage
            // 
            this.gcObjImage.Caption = "Image";
            this.gcObjImage.ColumnEdit = this.riTemplate;
            this.gcObjImage.FieldName = "ObjImage";
            this.gcObjImage.Name = "gcObjImage";
            this.gcObjImage.OptionsColumn.AllowEdit = false;
            this.gcObjImage.OptionsColumn.AllowFocus = false;
            this.gcObjImage.OptionsColumn.ReadOnly = true;
            this.gcObjImage.Visible = true;
            this.gcObjImage.VisibleIndex = 1;
            this.gcObjImage.Width = 499;
            // 
            // riTemplate
            // 
            this.riTemplate.Name = "riTemplate";
            this.riTemplate.ZoomAccelerationFactor = 1D;
            // 
            // gcKeep
            // 
            this.gcKeep.Caption = "Keep";
            this.gcKeep.ColumnEdit = this.riKeep;
            this.gcKeep.FieldName = "Keep";
            this.gcKeep.Name = "gcKeep";
            this.gcKeep.Visible = true;
            this.gcKeep.VisibleIndex = 2;
            this.gcKeep.Width = 184;
            // 
            // riKeep
            // 
            this.riKeep.AutoHeight = false;
            this.riKeep.Name = "riKeep";
            this.riKeep.CheckedChanged += new System.EventHandler(this.riKeep_CheckedChanged);
            // 
            // vfcAutoCountImage
            // 
            this.vfcAutoCountImage.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vfcAutoCountImage.DisplayPolarCoord = false;
            this.vfcAutoCountImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vfcAutoCountImage.HistoryLines = ((uint)(3u));
            this.vfcAutoCountImage.Location = new System.Drawing.Point(0, 0);
            this.vfcAutoCountImage.Name = "vfcAutoCountImage";
            this.vfcAutoCountImage.PropertyGridWidth = ((uint)(300u));
            this.vfcAutoCountImage.Size = new System.Drawing.Size(943, 534);
            this.vfcAutoCountImage.TabIndex = 0;
            // 
            // AutoCountImageFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1143, 606);
            this.Controls.Add(this.sccAutoCountImage);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "AutoCountImageFrm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoCountImageFrm_FormClosing);
            this.Load += new System.EventHandler(this.AutoCountImageFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmAutoCountImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sccAutoCountImage)).EndInit();
            this.sccAutoCountImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccParams)).EndInit();
            this.sccParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbcSearchScale.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSearchScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcThreshold.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgSearchDirections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvSearchDirections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbcSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgObjectsLocated)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvObjectsLocated)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riKeep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

            }
        }
    }
