namespace ObroRel
{
	partial class LibShapeFrm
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
			this.components = new System.ComponentModel.Container();
			this.bbiAddRebar__Polyline = new DevExpress.XtraBars.BarButtonItem();
			this.bbiDeleteX__Selected = new DevExpress.XtraBars.BarButtonItem();
			this.bbiZoomIn = new DevExpress.XtraBars.BarButtonItem();
			this.bbiZoomOut = new DevExpress.XtraBars.BarButtonItem();
			this.bbiZoomExtents = new DevExpress.XtraBars.BarButtonItem();
			this.bbiZoomWindow = new DevExpress.XtraBars.BarButtonItem();
			this.bbiPolarTrackLock = new DevExpress.XtraBars.BarButtonItem();
			this.ppRightClick = new DevExpress.XtraBars.PopupMenu(this.components);
			this.bbiDrawingArc = new DevExpress.XtraBars.BarButtonItem();
			this.bbiParamHidden = new DevExpress.XtraBars.BarButtonItem();
			this.bbiUndo = new DevExpress.XtraBars.BarButtonItem();
			this.bbiParams__ParamToSide = new DevExpress.XtraBars.BarSubItem();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.libShapeCtrl = new ObroRel.LibShapeCtrl  ();
			((System.ComponentModel.ISupportInitialize)(this.bmDrawing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sccDrawing)).BeginInit();
			this.sccDrawing.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// bmDrawing
			// 
			this.bmDrawing.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiAddRebar__Polyline,
            this.bbiDeleteX__Selected,
            this.bbiZoomIn,
            this.bbiZoomOut,
            this.bbiZoomExtents,
            this.bbiZoomWindow,
            this.bbiPolarTrackLock,
            this.bbiDrawingArc,
            this.bbiParamHidden,
            this.bbiParams__ParamToSide,
            this.bbiUndo});
			this.bmDrawing.MaxItemId = 21;
			// 
			// bar1
			// 
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiAddRebar__Polyline, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiParams__ParamToSide),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDeleteX__Selected),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomIn, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomExtents),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiZoomWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiPolarTrackLock, true)});
			this.bar1.OptionsBar.AllowQuickCustomization = false;
			this.bar1.OptionsBar.DisableCustomization = true;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.OptionsBar.UseWholeRow = true;
			// 
			// bar2
			// 
			this.bar2.OptionsBar.MultiLine = true;
			this.bar2.OptionsBar.UseWholeRow = true;
			// 
			// bar3
			// 
			this.bar3.OptionsBar.AllowQuickCustomization = false;
			this.bar3.OptionsBar.DrawDragBorder = false;
			this.bar3.OptionsBar.UseWholeRow = true;
			// 
			// bbiSave__AndClose
			// 
			this.bbiSave__AndClose.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			// 
			// vdfcDrawing
			// 
			this.bmDrawing.SetPopupContextMenu(this.vdfcDrawing, this.ppRightClick);
			this.vdfcDrawing.Size = new System.Drawing.Size(580, 491);
			// 
			// sccDrawing
			// 
			this.sccDrawing.Location = new System.Drawing.Point(0, 49);					
			this.sccDrawing.Panel1.Controls.Add(this.panelControl1);					
			this.sccDrawing.Size = new System.Drawing.Size(893, 491);					
			this.sccDrawing.SplitterPosition = 308;										
			// 
			// ttcCommon
			// 
			this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.ttcCommon.Appearance.Options.UseFont = true;
			// 
			// bbiAddRebar__Polyline
			// 
			this.bbiAddRebar__Polyline.Caption = "Add polyline";
			this.bbiAddRebar__Polyline.Id = 9;
			this.bbiAddRebar__Polyline.Name = "bbiAddRebar__Polyline";
			this.bbiAddRebar__Polyline.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAddPolyline_ItemClick);
			// 
			// bbiDeleteX__Selected
			// 
			this.bbiDeleteX__Selected.Caption = "Delete selected";
			this.bbiDeleteX__Selected.Id = 10;
			this.bbiDeleteX__Selected.Name = "bbiDeleteX__Selected";																   
            this.bbiDeleteX__Selected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeleteSelected_ItemClick); 															
			//
            // bbiZoomIn
			// 
			this.bbiZoomIn.Caption = "bbiZoomIn";
			this.bbiZoomIn.Id = 11;
			this.bbiZoomIn.Name = "bbiZoomIn";
			this.bbiZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOp_ItemClick);
			// 
			// bbiZoomOut
			// 
			this.bbiZoomOut.Caption = "bbiZoomOut";
			this.bbiZoomOut.Id = 12;
			this.bbiZoomOut.Name = "bbiZoomOut";
			this.bbiZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOp_ItemClick);
			// 
			// bbiZoomExtents
			// 
			this.bbiZoomExtents.Caption = "bbiZoomExtents";
			this.bbiZoomExtents.Id = 13;
			this.bbiZoomExtents.Name = "bbiZoomExtents";
			this.bbiZoomExtents.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOp_ItemClick);
			// 
			// bbiZoomWindow
			// 
			this.bbiZoomWindow.Caption = "bbiZoomWindow";
			this.bbiZoomWindow.Id = 14;
			this.bbiZoomWindow.Name = "bbiZoomWindow";
			this.bbiZoomWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiZoomOp_ItemClick);
			// 
			// bbiPolarTrackLock
			// 
			this.bbiPolarTrackLock.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.bbiPolarTrackLock.Caption = "bbiPolarTrackLock";
			this.bbiPolarTrackLock.Id = 15;
			this.bbiPolarTrackLock.Name = "bbiPolarTrackLock";
			this.bbiPolarTrackLock.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiPolarTrackLock_ItemClick);
			// 
			// ppRightClick
			// 
			this.ppRightClick.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiDrawingArc),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiParamHidden),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiUndo)});
			this.ppRightClick.Manager = this.bmDrawing;
			this.ppRightClick.Name = "ppRightClick";
			// 
			// bbiDrawingArc
			// 
			this.bbiDrawingArc.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.bbiDrawingArc.Caption = "bbiDrawingArc";
			this.bbiDrawingArc.Id = 16;
			this.bbiDrawingArc.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F10));
			this.bbiDrawingArc.Name = "bbiDrawingArc";
			this.bbiDrawingArc.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDrawingArc_ItemClick);
			// 
			// bbiParamHidden
			// 
			this.bbiParamHidden.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.bbiParamHidden.Caption = "Param hidden";
			this.bbiParamHidden.Id = 17;
			this.bbiParamHidden.Name = "bbiParamHidden";
			this.bbiParamHidden.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiParamHidden_ItemClick);
            // 
            // bbiUndo
            // 
            this.bbiUndo.Caption = "Undo";
			this.bbiUndo.Id = 20;
            this.bbiUndo.Name = "bbiUndo";
            this.bbiUndo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiUndo_ItemClick);
			// 
			// bbiParams__ParamToSide
			// 
			this.bbiParams__ParamToSide.Caption = "Param To Side";
			this.bbiParams__ParamToSide.Id = 18;
			this.bbiParams__ParamToSide.Name = "bbiParams__ParamToSide";
			this.bbiParams__ParamToSide.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			//
            // panelControl1
			// 
			this.panelControl1.Controls.Add(this.libShapeCtrl);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(308, 491);
			this.panelControl1.TabIndex = 0;							  
			// 
			// libShapeCtrl
			// 
			this.libShapeCtrl.AssociatedForm = null;
			this.libShapeCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.libShapeCtrl.FrmCode = "";
			this.libShapeCtrl.FrmDataSet = null;
			this.libShapeCtrl.FrmIsReadOnly = false;
			this.libShapeCtrl.Location = new System.Drawing.Point(2, 2);
			this.libShapeCtrl.m_ShapesInStrctrlElmnts = null;
			this.libShapeCtrl.Name = "libShapeCtrl";
			this.libShapeCtrl.RsrcAuxContainers = null;
			this.libShapeCtrl.Size = new System.Drawing.Size(304, 487);
			this.libShapeCtrl.TabIndex = 0;
            // 
            // LibShapeFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);							  
			this.ClientSize = new System.Drawing.Size(893, 563);
			this.Name = "LibShapeFrm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LibShapeFrm_FormClosing);
			this.Load += new System.EventHandler(this.LibShapeFrm_Load);
			((System.ComponentModel.ISupportInitialize)(this.bmDrawing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sccDrawing)).EndInit();
			this.sccDrawing.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ppRightClick)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
