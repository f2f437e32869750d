/*
 * Adapts the shared drawing operation mode to rebar measurements by hiding unrelated toolbar
 * buttons, wiring the remaining ones and gating figure selection, edits and deletion by rebar
 * element and table ids. Move, rotate and mirror run in the base class, and each figure they
 * return is then recomputed through GlobalRebarElmnt.UpdateFig_OnAfterModify before the document
 * is saved and redrawn. A rebar figure is captured in a recorded session: DrawingOperation saves
 * the element, starts recording, gathers a figure by the chosen RebarsMeasuringMethood, saves
 * again under an undo action and stops recording in a finally block. While recording in selecting
 * mode, mouse clicks merge picked lines into m_SelectionPln. vdDoc_OnBeforeModifyObject leaves an
 * edit action in m_ActionItem, which vdDoc_OnAfterModifyObject passes on for one update and then
 * clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using DevExpress.XtraGrid.Views.Grid;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.ControlUtilities;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdTables;
using VectorDraw.Professional.Generics;
using ILVSLib;
using ILStandardLIB;
using RsrcMngr;
using DevExpress.XtraEditors;
using HostServices;
using ObroRel.Main;
using ObroRel.Utilities;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Tables;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ObroRel.Msrmnts2d.Rebars;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Rebars;
using ObroRel.Measurements.OperationsMode.Rebars;
using ObroRel.Measurements.Common;

namespace ObroRel.OperationsMode
	{
	public class OperationModeRebars : OperationModeBase
		{
		/// <summary>
		/// Figure-gathering method of the running DrawingOperation; it is rmmNone outside that
		/// method, and BaseControl_vdMouseDown only merges picked figures when it is
		/// rmmSelectingFigure.
		/// </summary>
		RebarsMeasuringMethood m_RebarsMeasuringMethood = RebarsMeasuringMethood.rmmNone;
		/// <summary>
		/// Polyline built from figures picked in selecting mode; DoSelectObject grows it, and
		/// DrawingOperation resets it to null both before and after a session.
		/// </summary>
		vdPolyline m_SelectionPln = null;
		/// <summary>
		/// Mirrors Recording, so edits and mouse clicks are treated as part of a drawing session
		/// exactly while recording is on.
		/// </summary>
		public override bool InMeasurement
			{
			get { return Recording; }
			}

		/// <summary>
		/// Every name is wrapped in semicolons so FigIsModified can search for ";Name;" and match
		/// whole names only; for example "Point" is not found although "StartPoint" contains it.
		/// </summary>
		string m_ModificationValidProperties
			{
			get { return ";VertexList;StartPoint;EndPoint;InsertionPoint;"; }
			}
		public OperationModeRebars(DocCtrl docCtrl) : base(docCtrl)
			{
			Init();
			}


		#region Init
		/// <summary>
		/// Must run once from the constructor, because each run would attach the item click
		/// handlers again.
		/// </summary>
		void Init()
			{
			m_DocCtrl.bbiCount.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiLinear.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiArea.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiVolume.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiExtraMeasurement.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiEditMeasurement.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiFigData.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiEditNote.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiSplitterHor__Table.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiRebuildTable.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiDuplicate__Selection.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiDefineRegion.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiAnnotations.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiView3d.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiDrawRegions.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiEditHyperlink.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiHyperlink.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiMsrmntFigure_CopyMove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiSplitMsrmntFigures.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiChangeDirection__Polyline.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiChangeOffsetSide__Polyline.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			m_DocCtrl.bbiSearchText__Label.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;


			// Each entry pairs a button with its handler; a null handler registers the button
			// without attaching a click hook, as for the rotate menu and the rebar tables
			// dropdown.
			Buttons.Add(m_DocCtrl.bbiAddNodeToPolyline, PopupOnFigure_ItemClick);
			Buttons.Add(m_DocCtrl.bbiDeleteNodeFromPolyline, PopupOnFigure_ItemClick);
			Buttons.Add(m_DocCtrl.bbiFigLayerNonVis, PopupOnFigure_ItemClick);
			Buttons.Add(m_DocCtrl.bbiFigLayerVisOnly, PopupOnFigure_ItemClick);
			Buttons.Add(m_DocCtrl.bbiShowAllLayers, PopupOnFigure_ItemClick);
			Buttons.Add(m_DocCtrl.bbiDrawingArc, bbiDrawingArc_ItemClick);
			Buttons.Add(m_DocCtrl.bbiMove__Selection, bbiMove__Selection_ItemClick);
			Buttons.Add(m_DocCtrl.bbiDeleteX__Selected, bbiDeleteX__Selected_ItemClick);
			Buttons.Add(m_DocCtrl.bbiRotate, null);
			Buttons.Add(m_DocCtrl.bbiRotate__Selection, m_DocCtrl.bbiRotate__Selection_ItemClick);
			Buttons.Add(m_DocCtrl.bbiRotate_Anticlockwise90, m_DocCtrl.bbiRotate_90_ItemClick);
			Buttons.Add(m_DocCtrl.bbiRotate_Clockwise90, m_DocCtrl.bbiRotate_90_ItemClick);
			Buttons.Add(m_DocCtrl.bbiMirrorHorizontally, m_DocCtrl.bbiMirror_ItemClick);
			Buttons.Add(m_DocCtrl.bbiMirrorVertically, m_DocCtrl.bbiMirror_ItemClick);
			Buttons.Add(m_DocCtrl.bbiRebarTables, null);
			Buttons.Add(m_DocCtrl.bbiExportTableToXls, bbiExportTableToXls_ItemClick);
			Buttons.Add(m_DocCtrl.bbiUndo, bbiUndo_ItemClick);

			// Every registered button moves into the "Assigned" category, and only buttons with a
			// non-null handler get the shared dispatcher of the document control.
			foreach (BarItem bbi in Buttons.Keys)
				{
				bbi.Category = m_DocCtrl.bmDoc.Categories["Assigned"];
				ItemClickEventHandler evh;
				if ((Buttons.TryGetValue(bbi, out evh)) && (evh != null))
					bbi.ItemClick += m_DocCtrl.HandleOperationModeButton_ItemClick;
				}

			// These two are moved to "DrawingPolyline" after the loop, because
			// ppRightClick_BeforePopup skips items of that category when it disables the popup.
			m_DocCtrl.bbiDrawingArc.Category = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];
			m_DocCtrl.bbiUndo.Category = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];
			ppRightClick.BeforePopup += ppRightClick_BeforePopup;
			// The rebar tables dropdown is filled on demand from the library specs rather than
			// once here.
			m_DocCtrl.bbiRebarTables.GetItemData += bbiRebarTables_GetItemData;
			}

		#endregion

		#region Methods
		/// <summary>
		/// A null or empty selection returns at once without saving or redrawing; otherwise each
		/// figure is recomputed with an empty property name, then the document is saved, drawn and
		/// its buttons refreshed once.
		/// </summary>
		void UpdateDoc(vdSelection sel)
			{
			if ((sel == null) || (sel.Count == 0))
				return;

			foreach (vdFigure fig in sel)
				GlobalRebarElmnt.UpdateFig_OnAfterModify(Proj, fig, "");
			m_DocCtrl.SaveDoc();
			m_DocCtrl.DocDraw();
			m_DocCtrl.SetButtons();
			}

		/// <summary>
		/// Always returns null, because UpdateDoc has already consumed the moved figures.
		/// </summary>
		protected override vdSelection MoveSelection()
			{
			UpdateDoc(base.MoveSelection());
			return null;
			}

		void bbiMove__Selection_ItemClick(object sender, ItemClickEventArgs e)
			{
			MoveSelection();
			}

		public override vdSelection RotateSelection()
			{
			UpdateDoc(base.RotateSelection());
			return null;
			}

		public override vdSelection Rotate90(bool clockwise)
			{
			UpdateDoc(base.Rotate90(clockwise));
			return null;
			}

		public override vdSelection Mirror(bool horizontally)
			{
			UpdateDoc(base.Mirror(horizontally));
			return null;
			}


		/// <summary>
		/// While recording it returns true at once, so figures that are still being drawn reach
		/// neither the base handler nor the rebar recalculation.
		/// </summary>
		public override bool vdDoc_OnAfterModifyObject(object sender, string propertyname)
			{
			if (Recording)
				return true;
			else if (!base.vdDoc_OnAfterModifyObject(sender, propertyname))
				return false;

			vdFigure fig = sender as vdFigure;
			// Only registered figures (HandleId above zero) that carry an MREId, with a property
			// from the geometry list, are recomputed; m_ActionItem is cleared afterwards so one
			// edit action serves one modification.
			if ((fig != null) && (fig.HandleId > 0 ) && FigIsModified(fig, propertyname))
				if (!string.IsNullOrEmpty(fig.GetXPropStr("MREId")))
					{
					GlobalRebarElmnt.UpdateFig_OnAfterModify(Proj, fig, propertyname, m_ActionItem, null, true);
					m_ActionItem = null;
					}
			return true;
			}

		public override bool vdDoc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
			{
			if (!base.vdDoc_OnBeforeModifyObject(sender, propertyname, newvalue, ref cancel))
				return false;

			// Runs only when calculation is enabled and no drawing session is recording.
			if ((sender is vdFigure) && CalcEnabled && !InMeasurement)
				{
				try
					{
					// Calculation stays disabled for the whole block, and the finally block
					// enables it again even on the early return for unregistered figures.
					DisableCalc();
					m_ActionItem = null;

					vdFigure myFigure = sender as vdFigure;
					if (myFigure != null)
						{
						if (!myFigure.IsDocumentRegister)
							return false;

						// A figure on a locked layer, or one moving onto a locked layer, has its
						// change cancelled.
						if (myFigure.Layer.Lock)
							cancel = true;
						else if ((propertyname.IsEqual("Layer")) && (newvalue is vdLayer) && ((newvalue as vdLayer).Lock))
							cancel = true;
						// Figures on a measurement layer get an edit action bound to that layer's
						// measurement GID, which the matching after-modify call then consumes.
						if (myFigure.Layer.IsMeasurementLayer())
							{
							var info = new ObroRel.Actions.Actions.MsrmntActions.MsrmntActionState(Proj, new System.Guid(myFigure.Layer.MeasurementGID()), myFigure.Document, typeof(MsrmntRebars));
							m_ActionItem = ActionsList.CreateAction(typeof(MsrmntRebarsEditFigureAction),
								new MsrmntActionParams()
									{ Info = info, ParentActionsList = m_DocCtrl.ActionsList });
							}
						}
					}
				finally
					{
					EnableCalc();
					}
				}
			
			return true;
			}

		/// <summary>
		/// The button's Down state picks which of two command strings is sent to the running
		/// drawing command.
		/// </summary>
		void bbiDrawingArc_ItemClick(object sender, ItemClickEventArgs e)
			{
			if (m_DocCtrl.bbiDrawingArc.Down)
				vdDoc.SendCommandActionString("A");
			else
				vdDoc.SendCommandActionString("L");
			}

		public override void BaseControl_vdMouseDown(System.Windows.Forms.MouseEventArgs e, ref bool cancel)
			{
			if (vdDoc == null)
				return;
			// In a selecting session a click is consumed here and always sets cancel, even when no
			// figure lies under the cursor.
			if ((m_RebarsMeasuringMethood == RebarsMeasuringMethood.rmmSelectingFigure ) && InMeasurement)
				{
				if (!vdDoc.HandleMouseDown(e))
					return;
				// Pushes a temporary lock-layer method: DisableAll, combined with EveryLayer when
				// the current method has any MeasurementLayers bit set; the Pop right after the
				// pick restores the document's setting.
				vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Push(vdDocument.LockLayerMethodEnum.DisableAll | ((vdDoc.ActiveLayOut.Document.LockLayerMethod & vdDocument.LockLayerMethodEnum.MeasurementLayers) > 0 ? vdDocument.LockLayerMethodEnum.EveryLayer : vdDocument.LockLayerMethodEnum.DisableAll));
				TransformedFigure fig = vdDoc.GetFigureOnMouse(true);
				vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Pop();
				if (fig != null)
					DoSelectObject(fig);
				cancel = true;
				}
			else
				{
				// Outside selecting sessions the click goes through the ordinary selection
				// handling.
				HandleSelect(e, ref cancel);
				}
			}

		void bbiExportTableToXls_ItemClick(object sender, EventArgs e)
			{
			// Works only when the popup was opened over a vdAlcTable, which
			// ppRightClick_BeforePopup stores only when it is not recording.
			vdAlcTable tbl = m_FigureOnMouseInPopup as vdAlcTable;
			if (tbl == null)
				return;

			MsrmntsTables msTbl = new MsrmntsTables();
			msTbl.ExportToXls(Proj, tbl, "RE", null);
			}

		void bbiRebarTables_GetItemData(object sender, System.EventArgs e)
			{
			// Builds one dropdown entry per spec row; a row with DSId 7 and description "Slab"
			// becomes "Tag=7;Caption=Slab", and that Tag is what the item click receives.
			var tags = from d in exnServices.ExnAppServices.Lib.RebarTablesSpecs.AsEnumerable()
					   select $"Tag={d["DSId"].ToString()};Caption=" + d["DSDescription"].ToString();
			List<string> tagList = new List<string>(tags);
			m_DocCtrl.bbiRebarTables.FillDropDown(tagList, bbiRebarTables_ItemClick, m_DocCtrl.bmDoc.Categories["Assigned"]);
			}

		void bbiRebarTables_ItemClick(object sender, ItemClickEventArgs e)
			{
			// The pending rebar element is saved before the table is built.
			GlobalRebarElmnt.Save(false);
			// The spec is built from the clicked item's Tag, which holds the DSId set in
			// bbiRebarTables_GetItemData.
			var rbTableSpec = new ObroRel.RebarsTableSpec(e.Item.Tag.ToString());
			var reTable = new ObroRel.Msrmnts2d.OperationsMode.Rebars.Tables.RebarsTable(Proj);
			reTable.BuildTable(vdDoc, vdDocId, rbTableSpec);
			m_DocCtrl.SaveDoc();
			}

		void PopupOnFigure_ItemClick(object sender, ItemClickEventArgs e)
			{
			// Both popup figures are read and cleared before dispatch, so a later click cannot act
			// on a stale figure; node commands use the first one and layer commands the second.
			vdFigure fig = m_FigureOnMouseInPopup;
			m_FigureOnMouseInPopup = null;
			vdFigure fig2 = m_FigureOnMouseInPopup2;
			m_FigureOnMouseInPopup2 = null;
			if (e.Item == m_DocCtrl.bbiAddNodeToPolyline)
				AddNodeToPolyline(fig as vdPolyline);
			else if (e.Item == m_DocCtrl.bbiDeleteNodeFromPolyline)
				DeleteNodeFromPolyline(fig as vdPolyline);
			else if (e.Item == m_DocCtrl.bbiFigLayerNonVis)
				HideLayer(fig2);
			else if (e.Item == m_DocCtrl.bbiFigLayerVisOnly)
				ShowThisLayerOnly(fig2, false);
			else if (e.Item == m_DocCtrl.bbiShowAllLayers)
				ShowThisLayerOnly(null, true);
			}

		void ppRightClick_BeforePopup(object sender, CancelEventArgs e)
			{
			// Saves the pending rebar element before the menu is shown.
			GlobalRebarElmnt.Save(true);
			BarManagerCategory drawingPolylineCategory = m_DocCtrl.bmDoc.Categories["DrawingPolyline"];
			// Every visible item outside the DrawingPolyline category is disabled first, and the
			// lines below enable only what fits the current state.
			for (int I = 0; I < ppRightClick.ItemLinks.Count; I++)
				{
				BarItem bbi = ppRightClick.ItemLinks[I].Item;
				if ((bbi.Category != drawingPolylineCategory) && (bbi.Visibility == BarItemVisibility.Always))
					bbi.Enabled = false;
				}
			m_FigureOnMouseInPopup = null;
			m_FigureOnMouseInPopup2 = GetPopupFigure();
			m_DocCtrl.bbiFigLayerNonVis.Enabled = m_FigureOnMouseInPopup2 != null;
			m_DocCtrl.bbiFigLayerVisOnly.Enabled = m_DocCtrl.bbiFigLayerNonVis.Enabled;
			m_DocCtrl.bbiShowAllLayers.Enabled = true;
			m_DocCtrl.bbiDisableOsnaps.Enabled = true;
			// While recording, apart from the layer and snap items, only the terminate command is
			// enabled.
			if (Recording)
				m_DocCtrl.bbiTerminateJob.Enabled = true;
			else
				{
				// Undo needs recorded actions and no drawing command running in the document.
				m_DocCtrl.bbiUndo.Enabled = m_DocCtrl.ActionsList.HasItems && !vdDoc.InAction();

				if (m_FigureOnMouse != null)
					{
					// A figure counts as editable only on an unlocked measurement layer.
					bool isEditable = (m_FigureOnMouse.Layer.IsMeasurementLayer() && !m_FigureOnMouse.Layer.Lock);
					m_DocCtrl.bbiEditMeasurement.Enabled = isEditable;
					m_DocCtrl.bbiFigData.Enabled = isEditable && !string.IsNullOrEmpty(ObroRel.Msrmnt2d.GetFigureData(m_DocCtrl.OperationId, Proj, m_FigureOnMouse, true));
					// A polyline with MREFigType 1 allows node editing; a missing or non-numeric
					// type parses as 0 and does not.
					if (isEditable && (m_FigureOnMouse is vdPolyline) && (((string)m_FigureOnMouse.GetXPropStr("MREFigType")).ToInt(0) == 1))
						{
						m_DocCtrl.bbiAddNodeToPolyline.Enabled = true;
						m_DocCtrl.bbiDeleteNodeFromPolyline.Enabled = true;
						}
					else if ((m_FigureOnMouse is vdAlcTable) && (m_FigureOnMouse.Layer == exnExtensions.GetLayer(vdDoc, SpecialLayers.RebarTables)))
						{
						// A table on the rebar tables layer enables its commands only when its
						// RebarsTableId parses as a GUID; all three items share that state.
						m_DocCtrl.bbiSplitterHor__Table.Enabled = ((string)m_FigureOnMouse.GetXPropStr("RebarsTableId")).IsGuid();
						m_DocCtrl.bbiRebuildTable.Enabled = m_DocCtrl.bbiSplitterHor__Table.Enabled;
						m_DocCtrl.bbiExportTableToXls.Enabled = m_DocCtrl.bbiSplitterHor__Table.Enabled;
						}

					// The figure is stored for the node and export handlers only when not
					// recording and a figure lies under the mouse.
					m_FigureOnMouseInPopup = m_FigureOnMouse;
					}
				}
			}
		#endregion

		#region Creating new measurement
		public void EditMsrmnt(MsrmntRebars msrmnt, bool isNewStrctrlElmnt)
			{
			if (msrmnt == null)
				ilLIB.ThrowExceptionSNH("Measurement should not be null");

			// A new element gets the new-element action with no Info, while an existing one gets
			// the edit action bound to the measurement.
			Type msrmntActionType = isNewStrctrlElmnt ? typeof(MsrmntRebarsNewStrctrlElmntAction) : typeof(MsrmntRebarsEditStrctrlElmntAction);
			IAction action = ActionsList.CreateAction(msrmntActionType,
				new MsrmntActionParams()
				{ Info = isNewStrctrlElmnt ? null : msrmnt, ParentActionsList = m_DocCtrl.ActionsList });

			// The form edits a StrctrlElmnt copy, which is written back into the measurement only
			// when the dialog returns OK.
			var se = new StrctrlElmnt();
			se.FromMsrmnt(msrmnt);

			using (StrctrlElmntFrm frm = new StrctrlElmntFrm(this, se))
				{
				if (frm.ShowDialog(ilLIB.MainForm) == System.Windows.Forms.DialogResult.OK)
					{
					se.ToMsrmnt(msrmnt);
					// Saving skips recalculation of measurement values and records the change
					// under the action created above.
					msrmnt.Save(new MsrmntSaveParams()
						{
						NotifyAfterSave = true,
						SaveMeasurementDoc = true,
						SkipMeasurementValuesCalculation = true,
						Action = action
						});
					m_DocCtrl.DocDraw(true);
					}
				else
					if (isNewStrctrlElmnt)
						{
						msrmnt.MSRMNTLayer.Delete();
						vdDoc.ClearEraseItems();
						}
				}
			}

		public override bool EditMeasurement(string flag, ActionsList actionsList = null)
			{
			// Returns false without loading anything when the flag does not resolve to a
			// measurement layer.
			vdLayer msrmntLayer = Proj.ProjGlobals.GetMeasurementLayer(vdDoc, flag);
			if (!msrmntLayer.IsMeasurementLayer())
				return false;
			m_DocCtrl.SetActiveLayer(msrmntLayer);

			MsrmntRebars msrmnt = MsrmntBase.LoadMeasurement(m_DocCtrl.OperationId, Proj, new System.Guid(msrmntLayer.MeasurementGID()), 
				MsrmntClassType.mcMsrmntStrctrlElmnt, vdDoc, null, null) as MsrmntRebars;
			msrmnt.MsrmntDrngOperations = this;
			msrmnt.MSRMNTLayer = msrmntLayer;
			EditMsrmnt(msrmnt, false);
			return true;
			}

		/// <summary>
		/// Finds the layer named after the measurement description, or creates it with the
		/// measurement's pen colour and its MSRMNTGID and MSRMNTType properties; either way it is
		/// unfrozen and made the active layer.
		/// </summary>
		vdLayer GetLayer(MsrmntRebars msrmnt)
			{
			vdLayer ml = vdDoc.Layers.FindName(msrmnt.MSRMNTDescr);
			if (ml == null)
				{
				ml = new vdLayer();
				ml.Name = msrmnt.MSRMNTDescr;
				ml.SetUnRegisterDocument(vdDoc);
				ml.setDocumentDefaults();
				ml.LineWeight = VectorDraw.Professional.Constants.VdConstLineWeight.LW_DEFAULT;
				ml.PenColor = new vdColor(msrmnt.MSRMNTColorClr);
				vdDoc.Layers.AddItem(ml);
				ml.SetXProp("MSRMNTGID", msrmnt.MSRMNTGID);
				ml.SetXProp("MSRMNTType", msrmnt.MSRMNTType);
				}
			ml.SetFrozen(false);
			vdDoc.ActiveLayer = ml;
			return ml;
			}

		public override MsrmntBase AddMeasurement(int msrmntType, System.Guid msrmntSpecId, System.Guid msrmntParentId, string msrmntDescr = "")
			{
			var msrmnt = MsrmntBase.AddMeasurement(m_DocCtrl.OperationId, Proj, new System.Guid(m_DocCtrl.SheetGID),
				msrmntParentId, MsrmntClassType.mcMsrmntStrctrlElmnt, "B004", null, m_DocCtrl.vdDoc, msrmntType,
				m_DocCtrl.vdDoc.GetLayerName(m_DocCtrl.vdDoc.GetLayerName(msrmntDescr))) as MsrmntRebars;
			// The spec id is stored as text, and AddRebarFromLibrary later parses it back into a
			// GUID for the shape dialog.
			msrmnt.MSRMNTStrcrlElmntLibId = msrmntSpecId.ToString();
			msrmnt.MsrmntDrngOperations = this;
			msrmnt.OperationMode = MeasurementOpMode.momNewMeasurement;
			return msrmnt;
			}
		#endregion

		#region New Rebar Element
		public Guid AddBar(Guid msrmntId, ActionsList actionsList)
			{
			// GlobalRebarElmnt holds the new element after this call, and the lines below read its
			// measurement from there.
			Guid result = GlobalRebarElmnt.New(m_DocCtrl.OperationId, Proj, msrmntId, vdDoc);
			GlobalRebarElmnt.RebarElmnt.Msrmnt.MSRMNTLayer = GetLayer(GlobalRebarElmnt.RebarElmnt.Msrmnt);
			IAction action = ActionsList.CreateAction(typeof(MsrmntRebarsNewRebarElmntAction), 
				new MsrmntActionParams() 
					{ Info = GlobalRebarElmnt.RebarElmnt.Msrmnt, ParentActionsList = actionsList });
			GlobalRebarElmnt.RebarElmnt.Msrmnt.Save(new MsrmntSaveParams() { NotifyAfterSave = true, Action = action });
			vdDoc.IsModified(false);
			return result;
			}

		public void DrawingOperation(RebarElmnt re, RebarsMeasuringMethood rebarsMeasuringMethood, ActionsList actionsList)
			{
			// Saves the element before the session starts, and again at the end with the action.
			re.Save(true, null, true);
			// Falls back to the document control's action list when no parent list is given.
			IAction action = ActionsList.CreateAction(typeof(MsrmntRebarsNewFigureAction),
				new MsrmntActionParams() 
					{ Info = re.Msrmnt, ParentActionsList = actionsList == null ? m_DocCtrl.ActionsList : actionsList });
		
			try
				{
				m_RebarsMeasuringMethood = rebarsMeasuringMethood;
				m_ControlTooltipInEvent = false;
				// Recording makes InMeasurement true, which changes mouse handling and makes
				// vdDoc_OnAfterModifyObject skip updates until the finally block stops it.
				StartRecording(true);
				m_SelectionPln = null;
				HostServices.Notify.SetButtons(Proj.ProjGID);
				GetLayer(re.Msrmnt);
				switch (m_RebarsMeasuringMethood)
					{
					case RebarsMeasuringMethood.rmmSelectingFigure:
						vdDoc.ToolTipText = "SelectBar".rsrcGetMessage();
						// The assigned figure is m_SelectionPln, which mouse clicks build through
						// DoSelectObject while this mode is active.
						vdDoc.CommandAction.CmdSelect("USER");
						re.AssignFigure(m_SelectionPln, 1, Guid.Empty);
						break;
					case RebarsMeasuringMethood.rmmDrawingLine:
						if (vdDoc.CommandAction.CmdPolyLine(null))
							re.AssignFigure(vdDoc.ActiveLayOut.Entities.Last, 1, Guid.Empty);
						break;
					case RebarsMeasuringMethood.rmmLibraryFigure:
						AddRebarFromLibrary(re);
						break;
					case RebarsMeasuringMethood.rmmAllocationLength:
						vdDoc.ToolTipText = "GetAllocationLength".rsrcGetMessage();
						// The polyline picked here is assigned with figure index 2, while the bar
						// figures of the other methods use index 1.
						re.AssignFigure(vdDoc.GetPolylineSegmentsNo(1), 2, Guid.Empty);
						break;
					case RebarsMeasuringMethood.rmmMarkBars:
						vdDoc.ToolTipText = "MarkBars".rsrcGetMessage();
						// Old marking inserts are deleted before new ones are placed; MarkBars
						// returns null when the marking block is missing.
						re.DeleteMarkingFigures();
						re.SetMarkingFigures(MarkBars(re));
						break;
					}

				re.Save(true, action, true);
				}
			finally
				{
				// Restores tooltip handling, recording, the selection polyline and the method, and
				// refreshes buttons even when a step above throws.
				m_ControlTooltipInEvent = true;
				StopRecording(true);
				vdDoc.ToolTipText = "";
				m_SelectionPln = null;
				m_RebarsMeasuringMethood = RebarsMeasuringMethood.rmmNone;
				HostServices.Notify.SetButtons(Proj.ProjGID);
				}
			}

		List<vdInsert> MarkBars(RebarElmnt re)
			{
			double w = 0;
			double h = 0;
			// The block's width and height come back through the ref arguments and size each
			// insert.
			vdBlock mb = exnExtensions.GetBlock4Mark(vdDoc, Proj, re.MREMarkingFig, re.MREMarkingFigSize, ref w, ref h);
			if (mb == null)
				{
				"MarkingFigureNotFound".MsgBoxRsrc(false);
				return null;
				}
			var result = new List<vdInsert>();
			// Inserts the block again and again until CmdInsert fails or recording stops, so the
			// result can be empty; each insert is set to the BYLAYER line type.
			while (Recording)
				{
				if (!vdDoc.CommandAction.CmdInsert(mb.Name, "USER", w, h, 0d))
					{
					break;
					}
				vdInsert ins = vdDoc.ActiveLayOut.Entities.Last as vdInsert;
				if (ins != null)
					{
					ins.LineType = vdDoc.LineTypes.FindName("BYLAYER");
					ins.UpdateEx();
					result.Add(ins);
					}
				}
			return result;
			}

		bool AddRebarFromLibrary(RebarElmnt re)
			{
			using (ShapeSelectFrm frm = new ShapeSelectFrm(Proj, vdDoc, new System.Guid(re.Msrmnt.MSRMNTStrcrlElmntLibId)))
				{
				// Returns false on cancel, before any block is created.
				if (frm.ShowDialog(ilLIB.MainForm) == System.Windows.Forms.DialogResult.Cancel)
					return false;
				bool created = false;
				vdBlock blk = null;
				try
					{
					// A fresh GUID in the block name keeps each library instance in its own block.
					string libShapeBlockName = LibShape.LibShpInstanceLeading + System.Guid.NewGuid().ToString();
					blk = REShapeUtils.GetLibShapeBlock(vdDoc, frm.LibShape.LibShpDoc, libShapeBlockName, null, true);
					// Text height is the application setting multiplied by the unit coefficient
					// from "m" to the drawing unit, rounded to two decimals; a product of 12.3456
					// becomes 12.35.
					blk.Entities.AdjustTexts(Math.Round(ilAppSettings.AppSettings.RebarElmntDimTextHeight * UnitsLIB.UnitToUnitCoef(exnServices.ExnAppServices.Lib.UnitAliases, "m", vdDoc.DrngUnit(Proj)), 2));
					REShapeUtils.UpdateSideLengths(blk, frm.LibShape.GetParams(), true);
					vdDoc.ToolTipText = "AddShape".rsrcGetMessage();
					// If the insert fails, the method returns false and the finally block deletes
					// the block that was just created.
					if (!vdDoc.CommandAction.CmdInsert( blk.Name, "USER", 1d, 1d, 0d))
						return false;

					re.ShapeFromLib(frm.LibShape, vdDoc.ActiveLayOut.Entities.Last);
					created = true;
					}
				finally
					{
					// The created flag ensures the temporary block is removed on every path except
					// a successful insert.
					if (!created)
						{
						blk.Delete();
						}
					}
				return true;
				}
			}
		#endregion

		void DoSelectObject(object curFig)
			{
			// Accepts plain figures and transformed figures, and uses the underlying entity of the
			// latter.
			if (!(curFig is vdFigure) && !(curFig is TransformedFigure))
				return;

			vdFigure fig = (curFig is vdFigure) ? curFig as vdFigure : (curFig as TransformedFigure).Entity;
			if (fig == null)
				return;
			// Only lines and polylines that are not on a measurement layer can become part of a
			// bar.
			if (fig.Layer.IsMeasurementLayer())
				return;
			if (!(fig is vdLine) && (!(fig is vdPolyline)))
				return;
			// Works on a temporary clone so the picked source figure is left untouched.
			vdFigure tempFig = fig.Clone(vdDoc) as vdFigure;
			try
				{
				vdDoc.ActiveLayOut.Entities.Add(tempFig);
				// Removes the clone's own ECS matrix and, for a transformed figure, applies its
				// object-to-world matrix before merging it into the selection polyline.
				tempFig.Transformby(fig.ECSMatrix.GetInvertion());
				if (curFig is TransformedFigure)
					tempFig.Transformby((curFig as TransformedFigure).ObjectToWorldMatrix);
				// Beeps when the clone cannot be joined or the accumulated polyline is already
				// closed.
				if ((!(tempFig as vdCurve).AddToPolyline(vdDoc, ref m_SelectionPln)) || (m_SelectionPln.Flag == VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE) )
					System.Media.SystemSounds.Beep.Play();
				}
			finally
				{
				// The clone is always deleted and erased, and the selection polyline is moved to
				// the active layer with ByLayer colour.
				if (tempFig != null)
					{
					tempFig.Delete();
					vdDoc.ClearEraseItems();
					}
				if (m_SelectionPln != null)
					{
					m_SelectionPln.Layer = vdDoc.ActiveLayer;
					m_SelectionPln.PenColor.ByLayer = true;
					m_SelectionPln.UpdateEx();
					}
				}
			}

		public override void EnableButtons(HostServices.DrawingOperationMode dom, bool enable)
			{
			vdSelection selection = exnExtensions.GetGripsCollection(vdDoc);
			bool hasSelection = selection.Count > 0;
			// Each state is ANDed with having grips, so these buttons can only be disabled here
			// and never enabled.
			m_DocCtrl.bbiDeleteX__Selected.Enabled = m_DocCtrl.bbiDeleteX__Selected.Enabled & hasSelection;
			m_DocCtrl.bbiMove__Selection.Enabled = m_DocCtrl.bbiMove__Selection.Enabled & hasSelection;
			m_DocCtrl.bbiRotate.Enabled = m_DocCtrl.bbiRotate.Enabled & hasSelection;
			}


		protected override bool SelectFigure(vdSelection gripEntities, vdFigure fig)
			{
			// The main drawing is selectable only in developer mode.
			if (fig == vdDoc.MainDrawing() && ilLIB.DevMode)
				return base.SelectFigure(gripEntities, fig);

			string reId = fig.GetXPropStr("MREId");
			string tblId = fig.GetXPropStr("RebarsTableId");
			// Figures with neither a rebar element id nor a table id cannot be selected.
			if (string.IsNullOrEmpty(reId) && string.IsNullOrEmpty(tblId))
				return false;
			if (!string.IsNullOrEmpty(reId))
				{
				// The new figure must belong to the same rebar element as the existing grips (ids
				// compared case-insensitively), so figures of different elements are never
				// selected together.
				if ((gripEntities.Count > 0) && (string.Compare(gripEntities[0].GetXPropStr("MREId"), reId, true) != 0))
					return false;
				// A figure that points to a main figure is swapped for that figure on the same
				// layer, and selection fails when it is missing.
				string mainFigId = fig.GetMsrmntXPropStr(MsrmntXPropsEnum.MainFigId);
				if (!string.IsNullOrEmpty(mainFigId))
					{
					fig = fig.Layer.GetFigByLrFigId(((string)mainFigId).ToULong(0));
					if (fig == null)
						return false;
					}
				}
			else
				{
				// A table clears all other grips first, so it is always selected on its own.
				vdDoc.ClearAllGrips(gripEntities);
				}
			if (!base.SelectFigure(gripEntities, fig))
				return false;
			// When exactly one rebar figure is selected, the project view is told to focus that
			// element's node.
			if (!string.IsNullOrEmpty(reId) && (gripEntities.Count == 1))
				HostServices.Notifications.NotificationsManager.SendNotification(new HostServices.ProjectViewNotificationMessage(HostServices.ProjectViewNotificationCode.FocusToNode, Proj.ProjGID, new HostServices.pncFocusNodeInfo() { FocusToNodeId = new System.Guid(reId) }));
			return true;
			}


		public override System.Guid GetFigureFocusId(vdFigure fig)
			{
			// Returns an empty GUID for null figures and for figures off measurement layers;
			// otherwise it uses the MREId, falling back to the layer's measurement GID.
			if ((fig == null) || (!fig.Layer.IsMeasurementLayer()))
				return System.Guid.Empty;
			System.Guid result = ilLIB.GetGuid(fig.GetXPropStr("MREId"));
			return result == System.Guid.Empty ? ilLIB.GetGuid(fig.Layer.MeasurementGID()) : result;
			}

		protected override void UpdateFigureOnNodeChange(vdPolyline pl, int nodeNo, bool isAdd)
			{
			// Node number and direction are ignored; the whole polyline is recomputed.
			GlobalRebarElmnt.UpdateFig_OnAfterModify(Proj, pl, "");
			}

		void DeleteBlocksOfTableImages(string tblId)
			{
			if (string.IsNullOrEmpty(tblId))
				return;
			List<vdBlock> blcksToDlt = new List<vdBlock>();
			// Blocks are collected first and marked deleted afterwards; a name matches only when
			// the table id occurs after its first character, as in "img" followed by the id.
			foreach (vdBlock blck in vdDoc.Blocks)
				if (blck.Name.IndexOf(tblId) > 0)
					blcksToDlt.Add(blck);
			foreach (vdBlock blck in blcksToDlt)
				blck.Deleted = true;
			vdDoc.ClearEraseItems();
			}


		public override void DeleteFigure(vdFigure fig, ActionsList actionsList)
			{
			// The layer is read before the figure is marked deleted, and the delete action is
			// created before the figure changes.
			vdLayer layer = fig.Layer;
			IAction action = ObroRel.Actions.Actions.ActionsList.CreateAction(typeof(ObroRel.Actions.Actions.DrngActions.DrngDeleteFigureAction), 
				new ObroRel.Actions.Actions.DrngActions.DrngActionParams()
					{
					ParentActionsList = actionsList,
					Proj = Proj,
					Fig = fig,
					DocId = new System.Guid(m_DocCtrl.SheetGID)
				});
			fig.ShowGrips = false;
			fig.Deleted = true;

			// Deleting a table also deletes the image blocks named after its RebarsTableId.
			if (fig is vdAlcTable)
				{
				DeleteBlocksOfTableImages(fig.GetXPropStr("RebarsTableId"));
				}

			action.Actions.Add(action, layer);
			}

		public override void DeleteMsrmntFigures(KeyValuePair<vdLayer, List<vdFigure>> msrmntFigs, ActionsList actionsList)
			{
			var msrmnt = msrmntFigs.Key.GetMeasurement(m_DocCtrl.OperationId, Proj) as MsrmntRebars;
			foreach (vdFigure fig in msrmntFigs.Value)
				{
				// Only figures with a positive MREFigType and an MREId are deleted through their
				// rebar element; the figure type is passed on as the tag.
				int figTag = ((string)fig.GetXPropStr("MREFigType")).ToInt(0);
				if (figTag > 0)
					{
					string reId = fig.GetXPropStr("MREId");
					if (!string.IsNullOrEmpty(reId))
						{
						var re = new RebarElmnt(msrmnt, new System.Guid(reId));
						re.DeleteFigure(fig, figTag, actionsList);
						}
					}
				}
			}

		#region Deleting

		void bbiDeleteX__Selected_ItemClick(object sender, ItemClickEventArgs e)
			{
			DeleteSelection();
			}
		#endregion

		/// <summary>
		/// Subsequent to modification of a figure, determines if a modification requires an autocalc
		/// </summary>
		public override bool FigIsModified(vdFigure fig, string propertyName)
			{
			// For example "vertexlist" matches ";VertexList;" case-insensitively, while "Layer"
			// does not, so layer changes trigger no recalculation.
			return m_ModificationValidProperties.IndexOf(";" + propertyName + ";", StringComparison.InvariantCultureIgnoreCase) >= 0;
			}

		public override void HandleUndo(IUndoInfo undoInfo)
			{
			// Saves the pending element first; the incoming undoInfo is replaced by RebarsUndoInfo
			// carrying the current element's id, or an empty GUID when no element is active.
			GlobalRebarElmnt.Save(true);
			base.HandleUndo(new RebarsUndoInfo() { REId = (GlobalRebarElmnt.RebarElmnt == null) ? System.Guid.Empty : GlobalRebarElmnt.RebarElmnt.MREId });
			}
		}
	}
