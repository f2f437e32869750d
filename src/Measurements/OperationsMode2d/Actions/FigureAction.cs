/*
 * Moves or copies a figure, or one side of it, from one 2D measurement to another on the same
 * sheet. DoAction lets the user pick a destination among the candidates from GetCompatibleMsrmnts
 * and builds the subclass for the action type. It runs Execute inside a new actions list, then
 * saves through DoSave and opens the destination for editing. One FigureActionInfo carries the
 * figures, measurements, recorded actions and sheet id through every step. ToNewMsrmnt or
 * ToExistingMsrmnt prepares the destination, and both end in MoveFigure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.ActionsListAction;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions._2d;
using HostServices;
using HostServices.Notifications;
using static HostServices.Services;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using ILVSLib;
using ObroRel.Drawing;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Measurements.Common;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class FigureAction : DocAction
    {
        /// <summary>
        /// State shared by the whole operation: subclasses write Fig2Move, and this class fills in
        /// the destination fields.
        /// </summary>
        protected FigureActionInfo m_FigureActionInfo;

        /// <summary>
        /// Returns false when the source is not on a measurement layer, when destination selection
        /// is cancelled, or when no action fits. Otherwise it returns true once an action object
        /// exists, even if Execute returns false and nothing was saved.
        /// </summary>
        public static bool DoAction(ProjectDomain proj, FigureActionInfo figureActionInfo)
        {
            if (figureActionInfo.SourceFig == null || !figureActionInfo.SourceFig.Layer.IsMeasurementLayer())
                return false;
            if (!SelectDestinationMsrmnt(proj, figureActionInfo))
                return false;

            FigureAction figAction = null;
            System.Type figActionsList = null;
            switch (figureActionInfo.ActionType)
            {
                // A side can be moved only from an open polyline with three or more vertices or
                // from a rectangle. In every other case figAction stays null: a two-vertex
                // polyline gets one message, other shapes with sides get the closed-polyline
                // message, and shapes without sides get none.
                case FigureActionType.fatMoveFigureSide:
                    if (figureActionInfo.SourceFig.HasSides())
                    {
                        bool wasRect = figureActionInfo.SourceFig is vdRect;
                        bool wasPolyline = figureActionInfo.SourceFig is vdPolyline && (figureActionInfo.SourceFig as vdPolyline).Flag == VdConstPlineFlag.PlFlagOPEN;
                        if (wasPolyline || wasRect)
                        {
                            if (wasPolyline && !((figureActionInfo.SourceFig as vdPolyline).VertexList.Count > 2))
                                ilLIB.MsgBoxRsrc("CannotSplitOneSide");
                            else
                                figAction = new MoveFigureSideAction(proj, figureActionInfo);
                        }
                        else
                            ilLIB.MsgBoxRsrc("CannotSplitClosedPolyline");

                    }
                    figActionsList = typeof(MoveFigureActionsList);
                    break;
                case FigureActionType.fatMoveFigure:
                    figAction = new MoveFigureAction(proj, figureActionInfo);
                    figActionsList = typeof(MoveFigureActionsList);
                    break;
                case FigureActionType.fatCopyFigureSide:
                    figAction = new CopyFigureSideAction(proj, figureActionInfo);
                    figActionsList = typeof(CopyFigureActionsList);
                    break;
                case FigureActionType.fatCopyFigure:
                    figAction = new CopyFigureAction(proj, figureActionInfo);
                    figActionsList = typeof(CopyFigureActionsList);
                    break;
                default:
                    break;
            }

            if(figAction != null)
            {
                try
                {
                    // The Add to the parent list below runs only after Execute returns true and
                    // DoSave completes without throwing.
                    figureActionInfo.Actions = ActionsList.CreateActionList(figActionsList, figureActionInfo.DocCtrl.ActionsList);
                    if (figAction.Execute())
                    {
                        figAction.DoSave(proj, figureActionInfo);
                        // Opens the destination for editing at its highest instance number and
                        // passes the same actions list.
                        proj.UIController.CurDocCtrl.DrngOperations.EditMeasurement(string.Format("MeasurementGid={0};InstanceNo={1}", figureActionInfo.DestinationMsrmnt.MSRMNTGID.ToString(), figureActionInfo.DestinationMsrmnt.MsrmntMaxInstncNo), figureActionInfo.Actions);
                        figureActionInfo.Actions.ParentActionsList.Add(figureActionInfo.Actions);
                    }
                }
                catch
                {
                    // Any exception from execute, save or edit triggers a refresh request for the
                    // current sheet drawing before the original exception is rethrown.
                    SheetNotificationMessage ntfMsg = new SheetNotificationMessage
                    {
                        Code = DrawingNotificationCode.Refresh,
                        ProjId = proj.ProjGID,
                        SheetSpec = new SheetSpecNtfMsg { SheetDoc = proj.UIController.CurDoc },
                        Data = null
                    };
                    NotificationsManager.SendNotification(ntfMsg);
                    throw;
                }
            }
            return figAction != null;
        }

        /// <summary>
        /// If the dialog leaves the id at Guid.Empty, a new measurement is created. A false return
        /// from the dialog cancels the whole action.
        /// </summary>
        private static bool SelectDestinationMsrmnt(ProjectDomain proj, FigureActionInfo figureActionInfo)
        {
            List<Guid> compatibleMsrmnts = GetCompatibleMsrmnts(proj, figureActionInfo);
            Guid msrmntId = Guid.Empty;
            if (!SelectMsrmntFrm.SelectMsrmnt(proj, compatibleMsrmnts, ref msrmntId))
                return false;

            figureActionInfo.DestinationMsrmntId = msrmntId;
            figureActionInfo.DestinationMsrmntIsNew = msrmntId == Guid.Empty;
            return true;
        }

        /// <summary>
        /// The source row must exist in proj.Measurements, because rows[0] is read without a check.
        /// Candidates are limited to the source's sheet, and the source measurement itself is left
        /// out.
        /// </summary>
        private static List<Guid> GetCompatibleMsrmnts(ProjectDomain proj, FigureActionInfo figureActionInfo)
        {
            Guid curMsrmntId = new Guid(figureActionInfo.SourceFig.Layer.MeasurementGID());
            DataRow[] rows = proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", curMsrmntId));
            figureActionInfo.SheetId = rows[0]["MSRMNTDRNGGID"].GetGuid();
            // The source kind is kept (same custom measurement, or the same MSRMNTType without
            // one) for whole-figure moves and copies and for anything taken from an open polyline.
            // Example: copying one side of a rectangle meets none of these, so the flag is false
            // and only type 2 measurements are offered.
            figureActionInfo.DestinationMsrmntCompatibleWithSource = (figureActionInfo.SourceFig is vdPolyline && (figureActionInfo.SourceFig as vdPolyline).Flag == VdConstPlineFlag.PlFlagOPEN) || figureActionInfo.ActionType == FigureActionType.fatCopyFigure || figureActionInfo.ActionType == FigureActionType.fatMoveFigure;
            string filterExpr = "";
            if (figureActionInfo.DestinationMsrmntCompatibleWithSource)
            {
                Guid customMsrmntId = rows[0]["MSRMNTCustomMeasurementGID"].GetGuid();
                if (customMsrmntId == Guid.Empty)
                    filterExpr = string.Format("(MSRMNTType = {0}) and (MSRMNTCustomMeasurementGID = '{1}')", ilLIB.ToInt(rows[0]["MSRMNTType"]), Guid.Empty);
                else
                    filterExpr = string.Format("(MSRMNTCustomMeasurementGID = '{0}')", customMsrmntId);
            }
            else
            {
                filterExpr = string.Format("(MSRMNTType = {0})", 2); // only for area measurements
            }

            List<Guid> msrmntIds = new List<Guid>();
            // filterExpr is never empty here, so rows is always replaced by the sheet-filtered
            // result.
            if (!string.IsNullOrEmpty(filterExpr))
                rows = proj.Measurements.Select(filterExpr + string.Format(" and (MSRMNTDRNGGID = '{0}')", figureActionInfo.SheetId));

            foreach (DataRow r in rows)
            {
                Guid msrmntId = r["MSRMNTGID"].GetGuid();
                if (msrmntId != curMsrmntId)
                    msrmntIds.Add(msrmntId);
            }
            return msrmntIds;
        }

        public FigureAction(ProjectDomain proj, FigureActionInfo figureActionInfo) : base(proj) { m_FigureActionInfo = figureActionInfo; }

        /// <summary>
        /// Cuts the source polyline around the segment nearest the picked point. Segments before it
        /// form one piece, the picked segment forms its own piece, and segments after it form
        /// another. Returns null for a non-polyline source. The pieces are not added to the
        /// document here.
        /// </summary>
        protected System.Collections.Generic.List<vdPolyline> SplitPolyline(ref int plSelectedId)
        {
            if (!(m_FigureActionInfo.SourceFig is vdPolyline))
                return null;
            vdPolyline srcPl = m_FigureActionInfo.SourceFig as vdPolyline;
            string data1 = null;
            bool dataIsSI = true;
            string[] figData = srcPl.GetFigureData(ref data1, ref dataIsSI);

            gPoint closestPt = srcPl.getClosestPointTo(m_FigureActionInfo.Pt);
            System.Collections.Generic.List<vdPolyline> figs = new System.Collections.Generic.List<vdPolyline>();
            System.Collections.Generic.List<string> data = new System.Collections.Generic.List<string>();
            plSelectedId = -1;
            vdPolyline curPl = null;
            // An open polyline with n vertices has n-1 segments. A closed one has n segments, and
            // for the last of them j wraps back to vertex 0.
            int curPlSize = srcPl.Flag == VdConstPlineFlag.PlFlagOPEN ? srcPl.VertexList.Count - 1 : srcPl.VertexList.Count;
            for (int i = 0; i < curPlSize; i++)
            {
                int j = srcPl.Flag == VdConstPlineFlag.PlFlagOPEN ? i + 1 : i == curPlSize - 1 ? 0 : i + 1;
                vdCurve curve = srcPl.GetFigureAtSegmentIndex(i);
                bool foundSelectedPl = curve.PointOnCurve(closestPt, false);
                // Example: an open polyline v0..v3 picked on its middle segment gives [v0,v1],
                // [v1,v2] and [v2,v3], with plSelectedId 1. If two adjacent segments both contain
                // the nearest point, each starts its own piece and the later one is selected.
                if (foundSelectedPl || curPl == null)
                {
                    curPl = new vdPolyline(vdDoc);
                    curPl.Layer = srcPl.Layer;
                    curPl.LineType = srcPl.LineType;
                    curPl.CopyXProps(srcPl, false);
                    curPl.VertexList.Add(srcPl.VertexList[i]);
                    if (figData != null) data.Add(figData[i]);
                    figs.Add(curPl);
                    if(foundSelectedPl)
                        plSelectedId = figs.Count - 1;
                }
                gPoint arcCenter; double arcRadius, arcStartAngle, arcEndAngle;
                bool isArc = Globals.Bulge2Arc(srcPl.VertexList[i], srcPl.VertexList[j], out arcCenter, out arcRadius, out arcStartAngle, out arcEndAngle);
                // Segment i's bulge sits on its start vertex, which is always the current piece's
                // last vertex at this point, so arcs keep their shape in the piece.
                if (isArc)
                    curPl.VertexList[curPl.VertexList.Count - 1].Bulge = srcPl.VertexList[i].Bulge;
                curPl.VertexList.Add(srcPl.VertexList[j]);
                // When dataIsSI is true, each vertex entry is joined with '/', so a piece over
                // three vertices holds "a/b/c"; otherwise only the piece's first vertex entry is
                // kept.
                if (figData != null)
                    if (dataIsSI)
                        data[data.Count - 1] += "/" + figData[j];
                if (foundSelectedPl)
                    curPl = null;
            }
            for (int i = 0; i < figs.Count; i++)
            {
                string figDat = "";
                // FigData becomes data1, "=", then the piece's entries. It is an empty string when
                // both parts are empty or when the source had no figure data.
                if (data.Count > i && (!string.IsNullOrEmpty(data1) || !string.IsNullOrEmpty(data[i])))
                    figDat = data1 + "=" + data[i];
                figs[i].SetXProp("FigData", figDat);
            }
            return figs;
        }

        /// <summary>
        /// A polyline is kept as is. A rectangle is replaced by its polyline form, which is added
        /// to the active layout. Any other figure returns false. The rectangle is deleted only when
        /// delOriginal is true; otherwise both shapes stay in the document.
        /// </summary>
        protected bool SourceFigToPolyline(bool delOriginal)
        {
            if (m_FigureActionInfo.SourceFig is vdPolyline)
                return true;

            if (m_FigureActionInfo.SourceFig is vdRect)
            {
                vdRect rect = m_FigureActionInfo.SourceFig as vdRect;
                m_FigureActionInfo.SourceFig = rect.AsPolyline();
                vdDoc.ActiveLayOut.Entities.Add(m_FigureActionInfo.SourceFig);
                if (delOriginal)
                {
                    rect.Delete();
                    vdDoc.ClearEraseItems();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The recalculation runs last, so it sees the figure on the destination layer with its new
        /// instance number.
        /// </summary>
        private void MoveFigure()
        {
            FigToLayer(m_FigureActionInfo.Fig2Move, m_FigureActionInfo.DestinationMsrmnt.MSRMNTLayer);
            AddInstance();
            Msrmnt2d.Calc2d(m_FigureActionInfo.DestinationMsrmnt, false, false, true, false);
        }

        /// <summary>
        /// Adds an instance numbered one past the destination's highest. A FigMINo above 0 copies
        /// that source instance's job type, sign, data and params, which needs SourceMsrmnt;
        /// otherwise 1, 1 and empty strings are used. Example: destination max 2 with FigMINo 1
        /// creates instance 3 from source instance 1, described as Descr_3.
        /// </summary>
        protected void AddInstance()
        {
            int curInstncNo = ilLIB.ToInt(m_FigureActionInfo.Fig2Move.GetXPropStr("FigMINo"));
            int destInstncNo = m_FigureActionInfo.DestinationMsrmnt.MsrmntMaxInstncNo + 1;
            if(curInstncNo > 0)
                m_FigureActionInfo.DestinationMsrmnt.NewMeasurementInstance(destInstncNo, m_FigureActionInfo.SourceMsrmnt.MIJobType(curInstncNo), 
                    m_FigureActionInfo.SourceMsrmnt.MISign(curInstncNo), m_FigureActionInfo.SourceMsrmnt.MIData(curInstncNo), 
                    m_FigureActionInfo.SourceMsrmnt.MIParams(curInstncNo), 
                    m_FigureActionInfo.DestinationMsrmnt.MSRMNTDescr + (destInstncNo == 1 ? "" : "_" + destInstncNo));
            else
                m_FigureActionInfo.DestinationMsrmnt.NewMeasurementInstance(destInstncNo, 1, 1, string.Empty, string.Empty, m_FigureActionInfo.DestinationMsrmnt.MSRMNTDescr);
            m_FigureActionInfo.Fig2Move.SetXProp("FigMINo", destInstncNo);
        }

        /// <summary>
        /// Subclasses return the action type recorded for the destination measurement; the base
        /// returns null.
        /// </summary>
        protected virtual System.Type FigActionType { get { return null; } }

        /// <summary>
        /// A compatible destination is a duplicate of the source on the source's sheet with a new
        /// layer, emptied so that only the moved figure and its new instance remain. An
        /// incompatible one is a new area measurement on the figure's sheet. Removing FigMINo makes
        /// AddInstance use a default instance instead of copying one from the source.
        /// </summary>
        protected void ToNewMsrmnt()
        {

            m_FigureActionInfo.DestinationMsrmntAction = ActionsList.CreateAction(FigActionType, new MsrmntActionParams());
            if (m_FigureActionInfo.DestinationMsrmntCompatibleWithSource)
            {
                m_FigureActionInfo.DestinationMsrmnt = m_FigureActionInfo.SourceMsrmnt.Duplicate(new MsrmntDuplicateInfo
                {
                    ParentId = m_FigureActionInfo.SourceMsrmnt.MSRMNTDRNGGID,
                    AddLayer = true
                }) as Msrmnt2d;
                m_FigureActionInfo.DestinationMsrmnt.TblMeasurementFigureAnalysis.Clear();
                m_FigureActionInfo.DestinationMsrmnt.TblMeasurementInstances.Clear();
                m_FigureActionInfo.DestinationMsrmnt.TblMeasurementInstancesWPs.Clear();
                // This clearing must come before MoveFigure, which puts the figure on this layer.
                m_FigureActionInfo.DestinationMsrmnt.MSRMNTLayer.Clear();
            }
            else
            {
                m_FigureActionInfo.DestinationMsrmnt = MsrmntBase.AddMeasurement(m_Proj.OperationId, m_Proj, m_FigureActionInfo.SheetId, m_FigureActionInfo.SheetId, HostServices.MsrmntClassType.MeasurementClassOperationStructure2d, "B003", null, vdDoc, MeasurementType.Area, vdDoc.GetLayerName()) as Msrmnt2d;
                m_FigureActionInfo.DestinationMsrmnt.InitNewMsrmnt(vdDoc, MeasurementType.Area);

                // The line weight is read from the figure's current layer before MoveFigure moves
                // the figure away.
                m_FigureActionInfo.DestinationMsrmnt.MSRMNTLayer.LineWeight = m_FigureActionInfo.Fig2Move.Layer.LineWeight;
                m_FigureActionInfo.Fig2Move.DeleteXProp("FigMINo");
            }
            MoveFigure();
        }

        /// <summary>
        /// Loads the chosen measurement by DestinationMsrmntId and records the action with that
        /// measurement as its Info before moving the figure into it.
        /// </summary>
        protected void ToExistingMsrmnt()
        {
            m_FigureActionInfo.DestinationMsrmnt = MsrmntBase.LoadMeasurement(m_Proj.OperationId, m_Proj, m_FigureActionInfo.DestinationMsrmntId, HostServices.MsrmntClassType.MeasurementClassOperationStructure2d, vdDoc, null, null) as Msrmnt2d;
            m_FigureActionInfo.DestinationMsrmntAction = ActionsList.CreateAction(FigActionType, new MsrmntActionParams { Info = m_FigureActionInfo.DestinationMsrmnt });
            MoveFigure();
        }

        /// <summary>
        /// Saves the destination in one SaveData call, together with the source when a source
        /// action exists; both actions are attached to the operation's actions list. The source
        /// row's deleted state is checked before the save, and when it is set, the sheet's
        /// measurements are renumbered afterwards.
        /// </summary>
        private void DoSave(ProjectDomain proj, FigureActionInfo figureActionInfo)
        {
            bool srcDeleted = figureActionInfo.SourceMsrmnt.MsrmntRowState == DataRowState.Deleted;
            MsrmntSaveParams difo = new MsrmntSaveParams();
            if(figureActionInfo.SourceMsrmntAction != null)
            {
                figureActionInfo.SourceMsrmntAction.Actions = figureActionInfo.Actions;
                difo.MsrmntsExx.Add(new MsrmntActionSet(figureActionInfo.SourceMsrmnt, figureActionInfo.SourceMsrmntAction));
            }
            figureActionInfo.DestinationMsrmntAction.Actions = figureActionInfo.Actions;
            difo.MsrmntsExx.Add(new MsrmntActionSet(figureActionInfo.DestinationMsrmnt, figureActionInfo.DestinationMsrmntAction));

            try
            {
                proj.Services.SaveData(MsrmntBase.ExecSave, difo);
                if (srcDeleted)
                    MsrmntBase.RenumberSheetMsrmnts(proj, figureActionInfo.SheetId);
            }
            catch
            {
                // On a failed save, the source sheet is refreshed and the source measurement, by
                // its original id, is made visible again in the project view and on its layer
                // before the exception is rethrown.
                SheetNotificationMessage ntfMsg = new SheetNotificationMessage {
                    Code = DrawingNotificationCode.Refresh,
                    ProjId = proj.ProjGID,
                    SheetSpec = new SheetSpecNtfMsg { SheetDoc = figureActionInfo.SourceMsrmnt.Document },
                    Data = null };
                NotificationsManager.SendNotification(ntfMsg);
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.ProjectView_ElementSetVisibility, proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible=1", figureActionInfo.SourceMsrmnt.MsrmntIdOriginal)));
                proj.UIController.CurDocCtrl.SetLayerVisibility(figureActionInfo.SourceMsrmnt.MsrmntIdOriginal.ToString(), true);

                throw;
            }
            // After a successful save, each saved measurement updates its auxiliary data. Then
            // each one that still has a row is shown in the project view; one whose rows are gone
            // gets no visibility message.
            foreach (MsrmntActionSet act in difo.MsrmntsExx)
                act.Msrmnt.UpdateAux(Guid.Empty);

            foreach (MsrmntActionSet act in difo.MsrmntsExx)
                if (act.Msrmnt.TblMsrmnt.Rows.Count > 0)
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.ProjectView_ElementSetVisibility, proj.ProjGID, string.Format("MSRMNTGID={0};IsVisible=1", act.Msrmnt.MSRMNTGID)));
        }

    }
}
