namespace ObroRel.View3d
{
    partial class SheetView3dFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bmSheetView3d = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bbiPlot = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExport = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DRotate = new DevExpress.XtraBars.BarButtonItem();
            this.bbiViewsX = new DevExpress.XtraBars.BarSubItem();
            this.bbi3DVTop = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVBottom = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVLeft = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVRight = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVFront = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVBack = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVINE = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVINW = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVISE = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DVISW = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DRender = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DShade = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DShadeOn = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DHide = new DevExpress.XtraBars.BarButtonItem();
            this.bbi3DWire = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
            this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLayers = new DevExpress.XtraBars.BarButtonItem();
            this.bbiBW = new DevExpress.XtraBars.BarButtonItem();
            this.bbiExit = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.vdfcView3D = new vdControls.vdFramedControl();
            ((System.ComponentModel.ISupportInitialize)(this.bmSheetView3d)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // bmSheetView3d
            // 
            this.bmSheetView3d.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.bmSheetView3d.DockControls.Add(this.barDockControlTop);
            this.bmSheetView3d.DockControls.Add(this.barDockControlBottom);
            this.bmSheetView3d.DockControls.Add(this.barDockControlLeft);
            this.bmSheetView3d.DockControls.Add(this.barDockControlRight);
            this.bmSheetView3d.Form = this;
            this.bmSheetView3d.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbi3DRotate,
            this.bbi3DRender,
            this.bbi3DWire,
            this.bbi3DVTop,
            this.bbi3DVBottom,
            this.bbi3DVLeft,
            this.bbi3DVRight,
            this.bbi3DVFront,
            this.bbi3DVBack,
            this.bbi3DVINE,
            this.bbi3DVINW,
            this.bbi3DVISE,
            this.bbi3DVISW,
            this.bbiViewsX,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiRefresh,
            this.bbiLayers,
            this.bbiBW,
            this.bbi3DShade,
            this.bbi3DShadeOn,
            this.bbi3DHide,
            this.bbiPlot,
            this.bbiExport,
            this.bbiExit});
            this.bmSheetView3d.MainMenu = this.bar2;
            this.bmSheetView3d.MaxItemId = 28;
            this.bmSheetView3d.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPlot),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DRotate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiViewsX),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DRender, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DShade),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DShadeOn),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DHide),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DWire),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRefresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLayers, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiBW),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiExit, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bbiPlot
            // 
            this.bbiPlot.Caption = "Plot";
            this.bbiPlot.Id = 25;
            this.bbiPlot.Name = "bbiPlot";
            this.bbiPlot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPlot_ItemClick);
            // 
            // bbiExport
            // 
            this.bbiExport.Caption = "Export";
            this.bbiExport.Id = 26;
            this.bbiExport.Name = "bbiExport";
            this.bbiExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExport_ItemClick);
            // 
            // bbi3DRotate
            // 
            this.bbi3DRotate.Caption = "Rotate 3D";
            this.bbi3DRotate.Id = 0;
            this.bbi3DRotate.Name = "bbi3DRotate";
            this.bbi3DRotate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbiViewsX
            // 
            this.bbiViewsX.Caption = "Views";
            this.bbiViewsX.Id = 14;
            this.bbiViewsX.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVTop),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVBottom),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVLeft),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVRight),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVFront),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVINE),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVINW),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVISE),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbi3DVISW)});
            this.bbiViewsX.Name = "bbiViewsX";
            // 
            // bbi3DVTop
            // 
            this.bbi3DVTop.Caption = "Top";
            this.bbi3DVTop.Id = 4;
            this.bbi3DVTop.Name = "bbi3DVTop";
            this.bbi3DVTop.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVTop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVBottom
            // 
            this.bbi3DVBottom.Caption = "Bottom";
            this.bbi3DVBottom.Id = 5;
            this.bbi3DVBottom.Name = "bbi3DVBottom";
            this.bbi3DVBottom.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVBottom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVLeft
            // 
            this.bbi3DVLeft.Caption = "Left";
            this.bbi3DVLeft.Id = 6;
            this.bbi3DVLeft.Name = "bbi3DVLeft";
            this.bbi3DVLeft.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVRight
            // 
            this.bbi3DVRight.Caption = "Right";
            this.bbi3DVRight.Id = 7;
            this.bbi3DVRight.Name = "bbi3DVRight";
            this.bbi3DVRight.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVFront
            // 
            this.bbi3DVFront.Caption = "Front";
            this.bbi3DVFront.Id = 8;
            this.bbi3DVFront.Name = "bbi3DVFront";
            this.bbi3DVFront.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVFront.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVBack
            // 
            this.bbi3DVBack.Caption = "Back";
            this.bbi3DVBack.Id = 9;
            this.bbi3DVBack.Name = "bbi3DVBack";
            this.bbi3DVBack.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVINE
            // 
            this.bbi3DVINE.Caption = "NE";
            this.bbi3DVINE.Id = 10;
            this.bbi3DVINE.Name = "bbi3DVINE";
            this.bbi3DVINE.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVINE.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVINW
            // 
            this.bbi3DVINW.Caption = "NW";
            this.bbi3DVINW.Id = 11;
            this.bbi3DVINW.Name = "bbi3DVINW";
            this.bbi3DVINW.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVINW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVISE
            // 
            this.bbi3DVISE.Caption = "SE";
            this.bbi3DVISE.Id = 12;
            this.bbi3DVISE.Name = "bbi3DVISE";
            this.bbi3DVISE.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVISE.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DVISW
            // 
            this.bbi3DVISW.Caption = "SW";
            this.bbi3DVISW.Id = 13;
            this.bbi3DVISW.Name = "bbi3DVISW";
            this.bbi3DVISW.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.bbi3DVISW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DRender
            // 
            this.bbi3DRender.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DRender.Caption = "Render";
            this.bbi3DRender.GroupIndex = 1;
            this.bbi3DRender.Id = 1;
            this.bbi3DRender.Name = "bbi3DRender";
            this.bbi3DRender.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DShade
            // 
            this.bbi3DShade.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DShade.Caption = "Shade";
            this.bbi3DShade.GroupIndex = 1;
            this.bbi3DShade.Id = 22;
            this.bbi3DShade.Name = "bbi3DShade";
            this.bbi3DShade.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DShadeOn
            // 
            this.bbi3DShadeOn.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DShadeOn.Caption = "Shade on";
            this.bbi3DShadeOn.GroupIndex = 1;
            this.bbi3DShadeOn.Id = 23;
            this.bbi3DShadeOn.Name = "bbi3DShadeOn";
            this.bbi3DShadeOn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DHide
            // 
            this.bbi3DHide.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DHide.Caption = "Hide";
            this.bbi3DHide.GroupIndex = 1;
            this.bbi3DHide.Id = 24;
            this.bbi3DHide.Name = "bbi3DHide";
            this.bbi3DHide.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbi3DWire
            // 
            this.bbi3DWire.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbi3DWire.Caption = "Wire";
            this.bbi3DWire.GroupIndex = 1;
            this.bbi3DWire.Id = 2;
            this.bbi3DWire.Name = "bbi3DWire";
            this.bbi3DWire.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbi_3D_ItemClick);
            // 
            // bbiZoomIn
            // 
            this.bbiZoomIn.Caption = "Zoom in";
            this.bbiZoomIn.Id = 15;
            this.bbiZoomIn.Name = "bbiZoomIn";
            this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomIn_ItemClick);
            // 
            // bbiZoomOut
            // 
            this.bbiZoomOut.Caption = "Zoom out";
            this.bbiZoomOut.Id = 16;
            this.bbiZoomOut.Name = "bbiZoomOut";
            this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOut_ItemClick);
            // 
            // bbiZoomExtents
            // 
            this.bbiZoomExtents.Caption = "Zoom extents";
            this.bbiZoomExtents.Id = 17;
            this.bbiZoomExtents.Name = "bbiZoomExtents";
            this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomExtents_ItemClick);
            // 
            // bbiZoomWindow
            // 
            this.bbiZoomWindow.Caption = "Zoom window";
            this.bbiZoomWindow.Id = 18;
            this.bbiZoomWindow.Name = "bbiZoomWindow";
            this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomWindow_ItemClick);
            // 
            // bbiRefresh
            // 
            this.bbiRefresh.Caption = "Refresh";
            this.bbiRefresh.Id = 19;
            this.bbiRefresh.Name = "bbiRefresh";
            this.bbiRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiRefresh_ItemClick);
            // 
            // bbiLayers
            // 
            this.bbiLayers.Caption = "Layers";
            this.bbiLayers.Id = 20;
            this.bbiLayers.Name = "bbiLayers";
            this.bbiLayers.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLayers_ItemClick);
            // 
            // bbiBW
            // 
            this.bbiBW.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.bbiBW.Caption = "Black and White";
            this.bbiBW.Id = 21;
            this.bbiBW.Name = "bbiBW";
            this.bbiBW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiBW_ItemClick);
            // 
            // bbiExit
            // 
            this.bbiExit.Caption = "Exit";
            this.bbiExit.Id = 27;
            this.bbiExit.Name = "bbiExit";
            this.bbiExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiExit_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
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
            this.barDockControlTop.Size = new System.Drawing.Size(1003, 49);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 592);
            this.barDockControlBottom.Size = new System.Drawing.Size(1003, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 49);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 543);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1003, 49);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 543);
            // 
            // vdfcView3D
            // 
            this.vdfcView3D.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
            this.vdfcView3D.DisplayPolarCoord = false;
            this.vdfcView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vdfcView3D.HistoryLines = ((uint)(3u));
            this.vdfcView3D.Location = new System.Drawing.Point(0, 49);
            this.vdfcView3D.Name = "vdfcView3D";
            this.vdfcView3D.PropertyGridWidth = ((uint)(300u));
            this.vdfcView3D.Size = new System.Drawing.Size(1003, 543);
            this.vdfcView3D.TabIndex = 4;
            // 
            // SheetView3dFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(1003, 615);
            this.Controls.Add(this.vdfcView3D);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SheetView3dFrm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SheetView3dFrm_FormClosing);
            this.Load += new System.EventHandler(this.SheetView3dFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmSheetView3d)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.BarManager bmSheetView3d;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem bbi3DRotate;
        private DevExpress.XtraBars.BarButtonItem bbi3DRender;
        private DevExpress.XtraBars.BarButtonItem bbi3DWire;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem bbi3DVTop;
        private DevExpress.XtraBars.BarButtonItem bbi3DVBottom;
        private DevExpress.XtraBars.BarButtonItem bbi3DVLeft;
        private DevExpress.XtraBars.BarButtonItem bbi3DVRight;
        private DevExpress.XtraBars.BarButtonItem bbi3DVFront;
        private DevExpress.XtraBars.BarButtonItem bbi3DVBack;
        private DevExpress.XtraBars.BarButtonItem bbi3DVINE;
        private DevExpress.XtraBars.BarButtonItem bbi3DVINW;
        private DevExpress.XtraBars.BarButtonItem bbi3DVISE;
        private DevExpress.XtraBars.BarButtonItem bbi3DVISW;
        private DevExpress.XtraBars.BarSubItem bbiViewsX;
        private vdControls.vdFramedControl vdfcView3D;
        private DevExpress.XtraBars.BarButtonItem bbiZoomIn;
        private DevExpress.XtraBars.BarButtonItem bbiZoomOut;
        private DevExpress.XtraBars.BarButtonItem bbiZoomExtents;
        private DevExpress.XtraBars.BarButtonItem bbiZoomWindow;
        private DevExpress.XtraBars.BarButtonItem bbiRefresh;
        private DevExpress.XtraBars.BarButtonItem bbiLayers;
        private DevExpress.XtraBars.BarButtonItem bbiBW;
        private DevExpress.XtraBars.BarButtonItem bbi3DShade;
        private DevExpress.XtraBars.BarButtonItem bbi3DShadeOn;
        private DevExpress.XtraBars.BarButtonItem bbi3DHide;
        private DevExpress.XtraBars.BarButtonItem bbiPlot;
        private DevExpress.XtraBars.BarButtonItem bbiExport;
        private DevExpress.XtraBars.BarButtonItem bbiExit;
    }
}
