/*
 * Shows one sheet of a project as a 3D view inside a framed VectorDraw control. The constructor
 * stores the project, the source document and the sheet id. On Load the sheet is loaded from the
 * project into the control's active document and given the source document's visible layers. It is
 * then converted to 3D objects, legend inserts are aligned to the view, every other layer is
 * locked, and a rotate command is queued. Toolbar handlers all work on that same active document
 * through Doc: view and render modes, zoom, a layers dialog, plot, export, and a black-and-white
 * toggle that reruns the drawing setup when switched off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using ILVSLib;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.ActionUtilities;
using ObroRel.Drawing;

namespace ObroRel.View3d {
    public partial class SheetView3dFrm : ilForm
   {
      private vdDocument m_SourceDoc = null;
      private ProjectDomain m_Proj = null;
      private string m_SheetGID;

      public SheetView3dFrm(ProjectDomain proj, vdDocument sourceDoc, string SheetGID) : base(proj.OperationId)
      {
         InitializeComponent();
         PrepareControls(bmSheetView3d);

         m_Proj = proj;
         m_SourceDoc = sourceDoc; 
         m_SheetGID = SheetGID;
         // Init reads m_SourceDoc, so it must run after the fields are assigned.
         Init();
      }

      private void Init()
      {
         bbi3DShade.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
         // Black and white is offered only when the source sheet's drawing is a vector drawing.
         bbiBW.Enabled = m_SourceDoc.DrngOfSheetIsVector();
         // Render starts pressed, matching the RENDER mode that Prepare3dObjects applies; the
         // shading buttons share GroupIndex 1, so only one of them is down at a time.
         bbi3DRender.Down = true;

         vdfcView3D.HideStyles(false);
      }

      /// <summary>
      /// Export to xls
      /// </summary>
      public override void ExportFormToXLS(string XLSFilename)
      {
         ILVSLib.ilLIB.ExportFormControls(XLSFilename, this, bmSheetView3d);
      }

      /// <summary>
      /// Read on every access from the control, so it always refers to the document that
      /// InitDrawing loaded.
      /// </summary>
      private vdDocument Doc
      {
         get
         {
            return vdfcView3D.BaseControl.ActiveDocument;
         }
      }

      private void bbi_3D_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         if (e.Item is DevExpress.XtraBars.BarButtonItem)
         {
            DevExpress.XtraBars.BarButtonItem item = e.Item as DevExpress.XtraBars.BarButtonItem;
            // Rotation is queued with BeginInvoke, so it starts after this click handler has
            // returned.
            if (item == bbi3DRotate)
               BeginInvoke(new MethodInvoker(Rotate3d));
            else
            {
               // The command is the item name without its first five characters: "bbi3DVTop" gives
               // "VTop" and "bbi3DWire" gives "Wire", so renaming a button changes the command it
               // sends. Names starting with 'V' are view changes, and these cancel any running
               // action first.
               string commandName = item.Name.Substring(5, item.Name.Length - 5);
               if (commandName[0] == 'V')
                  Doc.CancelAllActions();
               Doc.CommandAction.View3D(commandName);
            }
         }
      }

      private void Rotate3d()
      {
         Doc.CommandAction.View3D("VRot");
      }

      /// <summary>
      /// Align legends buble to view
      /// </summary>
      private void AlignToView()
      {
         vdLayer legendsLayer = Doc.Layers.FindName(SpecialLayers.Legends.ToString());
         if (legendsLayer != null)
         {
            // Only vdInsert figures on the legends layer get AlignToView; other figures are left
            // as they are, and a missing layer is skipped.
            vdEntities entsOfLegendsLayer = legendsLayer.GetReferenceObjects();
            foreach (vdFigure fig in entsOfLegendsLayer)
               if (fig is vdInsert)
                  (fig as vdInsert).AlignToView = true;
         }
      }

      /// <summary>
      /// Lock layers
      /// </summary>
      private void LockLayers()
      {
         // Every layer except the legends layer is locked, so only legends stay editable.
         foreach (vdLayer l in Doc.Layers)
            if (l.Name != SpecialLayers.Legends.ToString())
               l.Lock = true;
      }

      /// <summary>
      /// Initialize drawing 
      /// </summary>
      private void InitDrawing(bool reload)
      {
         // Loads the sheet into Doc; a null result is reported with the "SheetNotFound" resource
         // message.
         if (m_Proj.ProjectDrawingsManagement.SheetFromDB(Doc, m_SheetGID, false, true) == null)
            ilLIB.MessageExceptionRsrc("SheetNotFound");

         // For an image (non-vector) drawing, the main drawing is moved to the z level that
         // ConvertTo3D.ImageDrawingZ gives.
         if (!Doc.DrngOfSheetIsVector())
            Doc.MainDrawing().InsertionPoint.z = ConvertTo3D.ImageDrawingZ;
         
         Doc.Palette.Background = Doc.DrawingPropsOfSheet(m_Proj).BackgroundColor;
         Doc.ActivePenColor.ByLayer = true;
         // get layers to activate
         string combinedCode = "";
         // Layer visibility is copied from the source document, so the 3D view shows the same
         // layers.
         Doc.SetLayersVisibility(m_SourceDoc.GetVisibleLayers(ref combinedCode), true, null, false);

         // Alignment and locking come after the 3D objects are built, so they act on the converted
         // entities.
         Prepare3dObjects();
         AlignToView();
         Doc.PolarTrack = false;
         Doc.PolarTrackLock = false;
         LockLayers();
         vdfcView3D.HideStyles(false);
         // A reload from the black-and-white toggle skips the automatic rotation.
         if (!reload)
            BeginInvoke(new MethodInvoker(Rotate3d));
      }

      private void SheetView3dFrm_Load(object sender, EventArgs e)
      {
         ilLIB.RestoreControlLayout(this, "Obletix");
         PrepareControls(bmSheetView3d);
         AdjustScreenSize(0d);
         DoInit();
      }

      private void DoInit()
      {
         // Paints the form before the drawing is loaded.
         this.Update();
         InitDrawing(false);
      }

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

      private void bbiRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         Doc.Redraw(true);
      }

      private void SheetView3dFrm_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Cancels the running command, such as a rotation, before the form closes.
         Doc.CommandAction.Cancel();
      }

      private List<vdLayer> GetFacesLayers()
      {
         List<vdLayer> fl = new List<vdLayer>();
         foreach (vdLayer l in Doc.Layers)
            if (l.Name.IndexOf("FacesLayer_") == 0)
               fl.Add(l);
         return fl;
      }

      private void bbiBW_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         Cursor cur = Cursor.Current;
         try
         {
            Cursor.Current = Cursors.WaitCursor;
            // Down: entities turn gray on a white background. Up: the sheet is fully reloaded,
            // which restores colors, layers and background.
            if (bbiBW.Down)
            {
               Doc.AllEntitiesToGray(Color.Gray, Color.LightGray, false, GetFacesLayers());
               Doc.Palette.Background = Color.White;
               Doc.Redraw(true);
            }
            else
               InitDrawing(true);
         }
         finally
         {
            Cursor.Current = cur;
         }
      }

      /// <summary>
      /// Show layers
      /// </summary>
      private void bbiLayers_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         using (LayersFrm form = new LayersFrm(base.OperationId, null, Doc, System.Guid.Empty, null, false, false))
         {
            form.ShowDialog();
            // Regenerates after the dialog so that layer changes made in it are shown.
            Doc.CommandAction.RegenAll();
         }
      }

      /// <summary>
      /// Print current sheet 3d
      /// </summary>
      private void bbiPlot_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         vdCommandAction.PrintEx(Doc);
      }

      /// <summary>
      /// Export sheet
      /// </summary>
      private void bbiExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         string Filename = exnExtensions.GetDocName(Text, false, this, false);
         // An empty name means no file was chosen, so nothing is exported.
         if (Filename != "")
            m_Proj.ProjectDrawingsManagement.ExportSheet(Doc, Guid.Empty, Filename, null);
      }

      /// <summary>
      /// Prepare objects for 3d display
      /// </summary>
      private void Prepare3dObjects()
      {
         ConvertTo3D dataCtrl = new ConvertTo3D(m_Proj);
         // After conversion the drawing is zoomed to its extents, then switched to the south-west
         // isometric view and render mode.
         dataCtrl.Prepare3dObjects(Doc);
         Doc.ZoomExtents();
         Doc.CommandAction.View3D("VISW");
         Doc.CommandAction.View3D("RENDER");
      }

      private void bbiExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
      {
         base.Close();
      }

   }
}
