/*
 * Rescales a drawing's figures on every sheet when the drawing's scale is changed. Execute stores
 * its arguments in fields, loads the sheets, and compares only the first sheet's main insert scale
 * with the new properties. If the scale differs, cbAdjustMeasurements runs under a progress
 * window; it calls AdjustSheet and sends a sheet-changed notification for each sheet. AdjustSheet
 * scales the main insert and the figures on measurement, auxiliary, region, measured-region and
 * note layers. A project scale notification is sent once all sheets are done.
 */
using System.Collections.Generic;
using System.Data;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using ILVSLib;
using HostServices;
using HostServices.Notifications;
using ObroRel.Msrmnts2d.Common;
using RsrcMngr;

namespace ObroRel.Drawing {
	public class AdjustDrawingFiguresToScale {
		public void Execute(System.Guid operationId, ProjectDomain proj, System.Guid drawingGID, DrawingProperties newProps) {
			m_OperationId = operationId;
			m_Proj = proj;
			m_NewProps = newProps;
			m_DrawingGid = drawingGID;

			DataTable tblSheets = proj.Services.ProjectsHostServices.LoadSheetsOfDrawing(drawingGID, "DRNGGID,DRNGTitle");
			// With no sheets, or an unchanged scale on the first sheet, nothing is modified and no
			// notification is sent.
			if(tblSheets.Rows.Count == 0 || !ScaleAltered(drawingGID, new System.Guid(tblSheets.Rows[0]["DRNGGID"].ToString()))) return;

			object cbData = tblSheets;
			// The sheets table is passed by reference as object, and the progress window hands it
			// to the callback.
			ilWaitFrm.ShowProgress(new ilWaitFrm.CallBackFunc(cbAdjustMeasurements), ref cbData, null);
			NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.PdNotifyScale,
																			  m_Proj.ProjGID, null));
		}
				
		/// <summary>
		/// Loads the drawing document lazily from m_DrawingGid and caches it, because ScaleX and
		/// ScaleY are evaluated against it for every sheet.
		/// </summary>
		VectorDraw.Professional.vdObjects.vdDocument DrawingDoc {
			get {
				if(m_DrawingDoc == null)
					m_DrawingDoc = m_Proj.ProjectDrawingsManagement.DocFromDB(m_DrawingGid);
				return m_DrawingDoc;
			}
		}

		bool ScaleAltered(System.Guid drawingGid, System.Guid sheetGid) {
			VectorDraw.Professional.vdObjects.vdDocument doc = m_Proj.ProjectDrawingsManagement.DocFromDB(sheetGid);
			vdInsert mainDrawing = doc.MainDrawing();
						 
			// Scales within 1e-9 of the new values count as unchanged, so rounding noise does not
			// trigger a full rescale.
			return (!mainDrawing.Xscale.IsEqual(m_NewProps.ScaleX(DrawingDoc), 0.000000001) ||
				    !mainDrawing.Yscale.IsEqual(m_NewProps.ScaleY(DrawingDoc), 0.000000001));
		}
		
		#region Call Back Methods
		/// <summary>
		/// Sheets are handled in table order, and the progress message shows the running count,
		/// such as 2/5, with the sheet title.
		/// </summary>
		int cbAdjustMeasurements(ILVSLib.ilWaitFrm Sender, ref object cbData) {
			DataTable tblSheets = cbData as DataTable;
			int numSheets = tblSheets.Rows.Count;
			int shNo = 0;

			List<System.Guid> doneSheets = new List<System.Guid>();

			foreach(DataRow r in tblSheets.Rows) {
				++shNo;
				Sender.Msg = string.Format("{0} : ({1}/{2}) {3}", ResourceMngr.GetStrRsrc("Recalculate"), shNo, numSheets, r["DRNGTitle"].ToString());

				System.Guid sheetGID = new System.Guid(r["DRNGGID"].ToString());
				if(!doneSheets.Exists(p => p == sheetGID))
					doneSheets.Add(sheetGID);
				AdjustSheet(sheetGID);
				SheetNotificationMessage ntfMsg = new SheetNotificationMessage() {
					Code = DrawingNotificationCode.DrngNotifySheetChanged,
					ProjId = m_Proj.ProjGID,
					SheetSpec = new SheetSpecNtfMsg() { DrawingId = m_DrawingGid, SheetId = sheetGID },
					Data = null
				};
				NotificationsManager.SendNotification(ntfMsg);
			}

			return 0;
		}
		#endregion

		void AdjustSheet(System.Guid sheetGID) {
			VectorDraw.Professional.vdObjects.vdDocument doc = m_Proj.ProjectDrawingsManagement.DocFromDB(sheetGID);
			vdInsert mainDrawing = doc.MainDrawing();
			// The main insert goes first, so the collection always holds at least one item.
			vdEntities figures = new vdEntities();
			figures.Add(mainDrawing);

			foreach(vdLayer lay in doc.Layers) {
				// Layers flagged as deleted are skipped, and their figures keep their old size.
				if(((vdPrimary)lay).Deleted)
					continue;

				if(lay.IsMeasurementLayer() || lay.LayerIs(SpecialLayers.Auxiliary) ||
				  lay.LayerIs(SpecialLayers.Regions) || lay.LayerIs(SpecialLayers.MeasuredRegions) ||
				  lay.LayerIs(SpecialLayers.Notes)) {
					foreach(vdFigure fig in lay.GetReferenceObjects()) {
						figures.AddItem(fig);
					}
				}
			}

			// The factor is the ratio of new scale to current scale: an Xscale of 0.5 moved to 1.0
			// gives 2, doubling every collected figure along X.
			double scaleFactorX = m_NewProps.ScaleX(DrawingDoc) / mainDrawing.Xscale;
			double scaleFactorY = m_NewProps.ScaleY(DrawingDoc) / mainDrawing.Yscale;
			Matrix mat = new Matrix();
			mat.ScaleMatrix(scaleFactorX, scaleFactorY, 0);
			foreach(vdFigure fig in figures) {
				fig.Transformby(mat);
			}

			// Measurements are recalculated only when some figure besides the main insert was
			// transformed.
			if(figures.Count > 1)
				MsrmntsCalculation.CalcSheet(m_OperationId, m_Proj, sheetGID, doc, false);
		}
		
		ProjectDomain m_Proj = null;
		DrawingProperties m_NewProps = null;
		System.Guid m_OperationId = System.Guid.Empty;
		System.Guid m_DrawingGid = System.Guid.Empty;
		VectorDraw.Professional.vdObjects.vdDocument m_DrawingDoc = null;
	}
}
