/*
 * Creates, renumbers and removes label block inserts attached to measurement figures in a drawing
 * document. A label is a vdInsert tagged with extended properties for its label type, owning
 * figure id, side counter and caption, and each owning figure keeps a semicolon-separated list of
 * its label ids. SetDocLabels runs cbSetLabels under a progress form, which walks unfrozen
 * measurement layers through SetMsrmntLabels and SetFigLabels into a shape-specific Update method
 * that clears that figure's old labels and calls AddLabel. m_FigureSelection and m_WaitFrm are set
 * only while SetDocLabels runs and are reset in its finally block. Older handle-based links are
 * turned into layer figure ids by ReplaceFigureLabelIds before any id list is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FlexCel.Render;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using RsrcMngr;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Interface;
using VectorDraw.Professional.PrdUtilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;
using ObroRel.MeasurementsLabelling;
using ObroRel.Measurements.Common;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.MeasurementsLabelling
{
    public class MlLabelSheet
    {
        /// <summary>
        /// Reads the LabelType extended property as an int. Callers pass `fig as vdInsert`, so any
        /// figure that is not an insert arrives as null and yields 0.
        /// </summary>
        public static FigDtlType FigLabelType(vdInsert label)
        {
            if (label == null)
                return 0;

            int lt = MsrmntXProps.GetMsrmntXPropStr(label, MsrmntXPropsEnum.LabelType).ToInt();
            
            return (FigDtlType)lt;
        }

        /// <summary>
        /// Resolves a label's owning figure through LabelFigId on the label's layer. A stored id of
        /// 0 returns null. When getLabelSide is set, the owner is a polyline and LabelSideCntr is
        /// 1-based and above 0, the result is a new two-vertex polyline for that one side, flagged
        /// FigIsTemp and not added to any entity collection here.
        /// </summary>
        public static vdFigure GetLabelFigure(vdInsert label, bool getLabelSide)
        {
            if (label == null)
                return null;

            vdFigure retFig = null;
            ulong refFigId = MsrmntXProps.GetMsrmntXPropLong(label, MsrmntXPropsEnum.LabelFigId);
            if (refFigId != 0)
            {
                retFig = label.Layer.GetFigByLrFigId(refFigId);
                vdPolyline pl = retFig as vdPolyline;
                if (getLabelSide && pl != null)
                {
                    int refSideCntr = MsrmntXProps.GetMsrmntXPropInt(label, MsrmntXPropsEnum.LabelSideCntr);
                    if (refSideCntr > 0)
                    {
                        vdPolyline auxPl = new vdPolyline(pl.Document);
                        // Number of sides. For example, a closed 4-vertex polyline has 4 sides and
                        // side counter 4 gives segIndStart 3 == segNo - 1, so segIndEnd wraps to
                        // vertex 0, which is the closing side. An open polyline never wraps.
                        int segNo = pl.Flag == VdConstPlineFlag.PlFlagOPEN ? pl.VertexList.Count - 1 : pl.VertexList.Count;
                        int segIndStart = refSideCntr - 1;
                        int segIndEnd;
                        if (pl.Flag == VdConstPlineFlag.PlFlagOPEN)
                            segIndEnd = segIndStart + 1;
                        else
                            if (segIndStart == segNo - 1)
                                segIndEnd = 0;
                            else
                                segIndEnd = segIndStart + 1;

                        auxPl.VertexList.Add(pl.VertexList[segIndStart]);
                        gPoint ptRef;
                        double rad, startAng, endAng;
                        // The arc centre, radius and angles are discarded; the result only decides
                        // whether the start vertex's bulge is copied, so a curved side keeps its
                        // curvature.
                        bool isArc = Globals.Bulge2Arc(pl.VertexList[segIndStart], pl.VertexList[segIndEnd], out ptRef, out rad, out startAng, out endAng);
                        if (isArc)
                            auxPl.VertexList[auxPl.VertexList.Count - 1].Bulge = pl.VertexList[segIndStart].Bulge;

                        auxPl.VertexList.Add(pl.VertexList[segIndEnd]);
                        MsrmntXProps.SetMsrmntXProp(auxPl, MsrmntXPropsEnum.FigIsTemp, 1);
                        return auxPl;
                    }
                }
            }
            return retFig;
        }

        /// <summary>
        /// Loaded at construction and reloaded at the start of each SetDocLabels, so settings
        /// changed in between take effect on the next full labelling run.
        /// </summary>
        MlProperties m_MIProperties = MlProperties.Load();
        ProjectDomain m_Proj = null;
        /// <summary>
        /// Progress form and figure total used by SetMsrmntLabels for its "n/total" message; both
        /// matter only while cbSetLabels runs.
        /// </summary>
        ilWaitFrm m_WaitFrm = null;
        int m_FiguresNo = 0;
        /// <summary>
        /// Figures to restrict labelling to during SetDocLabels; null or empty means every figure
        /// is eligible (see LabelFigure).
        /// </summary>
        vdSelection m_FigureSelection = null;


        public MlLabelSheet(ProjectDomain proj)
        {
            m_Proj = proj;
        }

        /// <summary>
        /// Block name comes from the label type; any type other than area, length or count, such as
        /// PolyLabel, uses the fixed "DimensionLabel". An existing block of that name is reused, so
        /// the .dwg in the Labels folder is loaded only when the document lacks it.
        /// </summary>
        private vdBlock LabelBlock(vdDocument doc, FigDtlType lt)
        {
            string lbFldr = ilStandardLIB.exnFolder + "\\Images\\Labels\\";
            string lblName = lt == FigDtlType.AreaLabel ? 
                                m_MIProperties.AreaLabel : 
                                lt == FigDtlType.LengthLabel ? 
                                    m_MIProperties.LengthLabel : 
                                    lt == FigDtlType.countLabel ?
                                        m_MIProperties.CountLabel :
                                        "DimensionLabel";
            vdBlock block = doc.Blocks.FindName(lblName);
            if (block == null)
                block = doc.Blocks.AddFromFile(lbFldr + lblName + ".dwg", true);

            if (block != null)
            {
                // Setting every block entity to ByBlock makes the insert's own PenColor, set from
                // LabelColor in AddLabel, decide the colour. This runs on every call, including
                // for blocks already in the document.
                foreach (vdFigure fig in block.Entities)
                    fig.PenColor = new vdColor(vdColor.ColorType.ByBlock);

            }

            return block;
        }

        private void LoadMIProperties()
        {
            m_MIProperties = MlProperties.Load();
        }

        /// <summary>
        /// Clears labels on every unfrozen measurement layer, then purges erased items. The drawing
        /// is saved only when some label was deleted, under the drawing GUID of the first layer
        /// that lost labels.
        /// </summary>
        public void ClearDocLabels(vdDocument doc)
        {
            Guid drngGID = Guid.Empty;
            foreach (vdLayer lr in doc.Layers)
                if (!lr.IsFrozen() && lr.IsMeasurementLayer())
                {
                    if (ClearLayerLabels(lr))
                        if(drngGID == Guid.Empty)
                        {
                            Msrmnt2d msrmnt = lr.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;
                            drngGID = msrmnt.MSRMNTDRNGGID;
                        }
                }
            doc.ClearEraseItems();
            if(drngGID != Guid.Empty)
                m_Proj.ProjectDrawingsManagement.DocToDB(drngGID, doc);
        }

        /// <summary>
        /// Label inserts are marked deleted and every other figure loses its four label-link
        /// properties, so no owner keeps pointing at a removed label. Deleted items are not purged
        /// here; ClearDocLabels does that afterwards.
        /// </summary>
        public bool ClearLayerLabels(vdLayer lr)
        {
            bool ret = false;
            try
            {
                // Modify events stay frozen during the bulk edit, and the Pop in finally keeps the
                // push and pop balanced even if a deletion throws.
                lr.Document.FreezeModifyEvents.Push(true);
                vdEntities ents = lr.GetReferenceObjects();
                foreach (vdFigure fig in ents)
                    if (MlLabelSheet.FigLabelType(fig as vdInsert) != 0)
                    {
                        fig.Deleted = true;
                        ret = true;
                    }
                    else
                    {
                        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsHandles);
                        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsIds);
                        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabel);
                        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsCntr);
                    }
            }
            finally
            {
                lr.Document.FreezeModifyEvents.Pop();
            }
            return ret;
        }

        /// <summary>
        /// Besides answering the question, this migrates handle-based label links on each figure it
        /// visits. It stops at the first label found, so figures enumerated after that one are not
        /// migrated by this call.
        /// </summary>
        public bool MsrmntHasLabels(vdLayer lr)
        {
            if (lr == null)
                return false;

            vdEntities ents = lr.GetReferenceObjects();
            foreach (vdFigure fig in ents)
            {
                ReplaceFigureLabelIds(fig);
                if (MlLabelSheet.FigLabelType(fig as vdInsert) != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the figure has no id list at all, and a possibly empty list when ids
        /// exist but none resolve or match. lt 0 accepts every label type.
        /// </summary>
        private List<vdFigure> GetFigureLabels(vdFigure fig, FigDtlType lt)
        {
            ReplaceFigureLabelIds(fig);
            string lblsIds = MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.FigLabelsIds);
            if (string.IsNullOrEmpty(lblsIds))
                return null;

            List<vdFigure> lst = new List<vdFigure>();
            while (lblsIds != "")
            {
                // StrUpToToken consumes the string up to and including the next ";", so "12;15"
                // yields 12, then 15, and then the loop ends on the empty string.
                ulong lblId = ilStandardLIB.StrUpToToken(ref lblsIds, ";").ToULong();
                vdInsert lbl = fig.Layer.GetFigByLrFigId(lblId) as vdInsert;
                if(lbl != null)
                    if (lt == 0 || MlLabelSheet.FigLabelType(lbl) == lt)
                        lst.Add(lbl);
            }
            return lst;
        }

        /// <summary>
        /// FigLabelsHandles holds document handles. Each label found by handle that still carries
        /// LabelFigHandle is re-pointed to the figure's layer id, and its own id is appended to the
        /// figure's FigLabelsIds. Deleting the handle list at the end makes this a one-time
        /// conversion per figure.
        /// </summary>
        private void ReplaceFigureLabelIds(vdFigure fig)
        {
            string lblsIds = MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.FigLabelsHandles);
            if (string.IsNullOrEmpty(lblsIds))
                return;

            ulong newlblId = fig.LrFigId();
            while (lblsIds != "")
            {
                ulong lblId = ilStandardLIB.StrUpToToken(ref lblsIds, ";").ToULong();
                vdInsert lbl = fig.Document.FindFromHandle(new vdHandle(lblId), typeof(vdInsert)) as vdInsert;
                if (lbl != null)
                    if (!string.IsNullOrEmpty(MsrmntXProps.GetMsrmntXPropStr(lbl, MsrmntXPropsEnum.LabelFigHandle)))
                    {
                        MsrmntXProps.DeleteMsrmntXProp(lbl, MsrmntXPropsEnum.LabelFigHandle);
                        MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelFigId, newlblId);
                        lbl.Update();
                        SetFigLabelsHandles(fig, lbl.LrFigId());
                    }
            }
            MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsHandles);
        }

        /// <summary>
        /// Deletes the figure's labels of one type, or of all types when lt is 0, and rewrites the
        /// id list to match. The figure's handle links are migrated first so the id list is
        /// complete.
        /// </summary>
        public void ClearFigureLabels(vdFigure fig, FigDtlType lt)
        {
            ReplaceFigureLabelIds(fig);
            List<vdFigure> lblsLst = GetFigureLabels(fig, lt);
            if (lblsLst == null || lblsLst.Count == 0)
                return;

            // Wrapping the list in ";" lets every id be matched as a whole token, so removing 1
            // never touches 12. With lt 0 every label goes and the string stays empty, which
            // deletes the property below.
            string lblsIdsStr = lt == 0 ? "" : ";" + MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.FigLabelsIds).Trim() + ";";
            foreach (vdFigure fig1 in lblsLst)
            {
                if (lblsIdsStr != "")
                {
                    string lblTkn = ";" + fig1.LrFigId().ToString() + ";";
                    // Removes the token minus its last character so the next separator stays in
                    // place. Example: ";12;15;20;" with token ";15;" at index 3 loses 3 characters
                    // and becomes ";12;20;". Removing every id in this way leaves a lone ";".
                    if (lblsIdsStr.IndexOf(lblTkn) >= 0)
                        lblsIdsStr = lblsIdsStr.Remove(lblsIdsStr.IndexOf(lblTkn), lblTkn.Length - 1).Trim();
                }
                fig1.Deleted = true;
            }
            if (lblsIdsStr == "" || lblsIdsStr == ";")
                MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsIds);
            else
            {
                // Strips the wrapping separators, so ";12;20;" is stored back as "12;20".
                lblsIdsStr = lblsIdsStr.Remove(lblsIdsStr.Length - 1, 1).Remove(0, 1);
                MsrmntXProps.SetMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsIds, lblsIdsStr);
            }

            fig.UpdateEx();
            // Purges the labels just marked deleted from the document.
            fig.Document.ClearEraseItems();
        }

        /// <summary>
        /// Total for the progress message: non-deleted, non-label polylines and inserts on unfrozen
        /// measurement layers. Other shapes and the selection filter are not counted.
        /// </summary>
        private int CountFigures(vdDocument doc)
        {
            int cnt = 0;
            foreach (vdLayer lr in doc.Layers)
                if (!lr.IsFrozen() && lr.IsMeasurementLayer())
                {
                    vdEntities ents = lr.GetReferenceObjects();
                    foreach (vdFigure fig in ents)
                        if (!fig.Deleted && MlLabelSheet.FigLabelType(fig as vdInsert) == FigDtlType.None)
                            if (fig is vdPolyline || fig is vdInsert)
                                cnt++;
                }

            return cnt;
        }

        /// <summary>
        /// Progress-form callback. The counter starts at LabelNoStart - 1, so with LabelNoStart 1
        /// the first labelled figure gets 1. With UseMsrmntLabel the counter restarts on each
        /// layer; otherwise numbering continues across layers. The document is saved once at the
        /// end, under the drawing GUID of the last measurement layer processed.
        /// </summary>
        private int cbSetLabels(ilWaitFrm sender, ref object cbData)
        {
            vdDocument doc = cbData as vdDocument;
            m_WaitFrm = sender;
            m_FiguresNo = CountFigures(doc);
            Guid drngGId = Guid.Empty;
            int figCntr = m_MIProperties.LabelNoStart - 1;
            foreach (vdLayer lr in doc.Layers)
                if (!lr.IsFrozen() && lr.IsMeasurementLayer())
                {
                    if (m_MIProperties.UseMsrmntLabel)
                        figCntr = m_MIProperties.LabelNoStart - 1;

                    Msrmnt2d msrmnt = lr.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;
                    drngGId = msrmnt.MSRMNTDRNGGID;
                    SetMsrmntLabels(msrmnt, false, false, ref figCntr);
                }
            if (drngGId != Guid.Empty)
                m_Proj.ProjectDrawingsManagement.DocToDB(drngGId,doc);

            return 1;
        }

        /// <summary>
        /// Removes, in place, selected figures on frozen or non-measurement layers. After each
        /// removal the scan restarts from the beginning rather than continuing an enumeration of a
        /// collection that has just changed. It stops when a full pass removes nothing.
        /// </summary>
        private vdSelection SetSelection(vdSelection sel)
        {
            if (sel != null)
            {
                bool removeDone = true;
                while (removeDone)
                {
                    removeDone = false;
                    foreach (vdFigure fig in sel)
                        if (fig.Layer.IsFrozen() || !fig.Layer.IsMeasurementLayer())
                        {
                            sel.RemoveItem(fig);
                            removeDone = true;
                            break;
                        }
                }
            }

            return sel;
        }

        /// <summary>
        /// The finally block clears the run-only state and the document selection even when
        /// labelling throws, so later calls such as ModifySelectionLabels see no selection filter.
        /// </summary>
        public void SetDocLabels(vdDocument doc, vdSelection sel)
        {
            LoadMIProperties();
            try
            {
                m_FigureSelection = SetSelection(sel);
                object objData = doc;
                ilWaitFrm.ShowProgress(cbSetLabels, ref objData);
            }
            finally
            {
                m_FigureSelection = null;
                m_WaitFrm = null;
                doc.ClearSelection();
            }
        }
        
        private bool LabelFigure(vdFigure fig)
        {
            if (m_FigureSelection == null || m_FigureSelection.Count == 0)
                return true;

            return m_FigureSelection.FindItem(fig);
        }

        /// <summary>
        /// Collects each distinct layer that has a measurement GID among the selected figures and
        /// relabels those layers in modify mode. Modify mode takes each figure's stored counter, so
        /// the shared figCntr of 0 is not used for numbering. Every labelled figure on those layers
        /// is refreshed, not only the selected ones.
        /// </summary>
        public void ModifySelectionLabels(vdSelection sel)
        {
            List<vdLayer> updLst = new List<vdLayer>();
            foreach (vdFigure fig in sel)
            {
                vdLayer lr = fig.Layer;
                if (!String.IsNullOrEmpty(lr.MeasurementGID()))
                    if (updLst.IndexOf(lr) == -1)
                        updLst.Add(lr);
            }
            int figCntr = 0;
            foreach (vdLayer lr in updLst)
            {
                Msrmnt2d msrmnt = lr.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;
                SetMsrmntLabels(msrmnt, true, false, ref figCntr);
            }
        }

        /// <summary>
        /// In modify mode without buildLabels, a layer with no labels is left untouched. The
        /// progress message is updated only for figures that actually got labels, showing the
        /// running counter against m_FiguresNo.
        /// </summary>
        public void SetMsrmntLabels(MsrmntBase msrmntBase, bool isModify, bool buildLabels, ref int figCntr)
        {
            Msrmnt2d msrmnt = msrmntBase as Msrmnt2d;
            vdLayer msrmntLr = msrmnt.MSRMNTLayer;
            if (msrmntLr == null)
                return;
            if (isModify && !MsrmntHasLabels(msrmnt.MSRMNTLayer) && !buildLabels)
                return;

            try
            {
                string pleaseWaitMsg = ResourceMngr.rsrcGetMessage("PleaseWait");
                msrmntLr.Document.FreezeModifyEvents.Push(true);
                vdEntities ents = msrmntLr.GetReferenceObjects();
                foreach (vdFigure fig in ents)
                    if (SetFigLabels(msrmnt, fig, isModify, buildLabels, ref figCntr))
                        if (m_WaitFrm != null)
                            m_WaitFrm.Msg = pleaseWaitMsg + String.Format("  {0}/{1}", figCntr, m_FiguresNo);
            }
            finally
            {
                msrmnt.MSRMNTLayer.Document.FreezeModifyEvents.Pop();
            }
        }

        /// <summary>
        /// Returns true when a label set was produced for the figure. Deleted figures, auxiliary
        /// figures, figures outside the selection and label inserts themselves are skipped. In
        /// modify-only mode, figures that have no labels yet are also skipped.
        /// </summary>
        private bool SetFigLabels(Msrmnt2d msrmnt, vdFigure fig, bool isModify, bool buildLabels, ref int figCntr)
        {
            if (fig.Deleted || AlcMultiline.FigIsAux(fig) || !LabelFigure(fig) || MlLabelSheet.FigLabelType(fig as vdInsert) != FigDtlType.None)
                return false;
            if (isModify && !buildLabels)
            {
                List<vdFigure> lblsLst = GetFigureLabels(fig, FigDtlType.None);
                if (lblsLst == null || lblsLst.Count == 0)
                    return false;
            } 

            // Modify mode keeps the number stored in FigLabelsCntr. A new run takes the next
            // number, which is committed to figCntr only if a label type matched, so unsupported
            // shapes do not consume numbers.
            int figCntr1 = isModify ?  
                MsrmntXProps.GetMsrmntXPropInt(fig, MsrmntXPropsEnum.FigLabelsCntr) : figCntr + 1;

            bool labelAdded = true;
            if (fig is vdPolyline)
                UpdatePolyline(msrmnt, fig as vdPolyline, isModify, figCntr1);
            else
                if (fig is vdInsert)
                    UpdateCount(msrmnt, fig as vdInsert, isModify, figCntr1);
                else
                    if (fig is vdLine)
                        UpdateLine(msrmnt, fig as vdLine, isModify, figCntr1);
                    else
                        if (fig is vdArc)
                            UpdateArc(msrmnt, fig as vdArc, isModify, figCntr1);
                        else
                            if (fig is vdRect)
                                UpdateRect(msrmnt, fig as vdRect, isModify, figCntr1);
                            else
                                if (fig is vdCircle)
                                    UpdateCircle(msrmnt, fig as vdCircle, isModify, figCntr1);
                                else
                                    if (fig is vdEllipse)
                                        UpdateEllipse(msrmnt, fig as vdEllipse, isModify, figCntr1);
                                    else
                                        labelAdded = false;

            if (labelAdded)
            {
                if (!isModify)
                {
                    figCntr = figCntr1;
                    MsrmntXProps.SetMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsCntr, figCntr1);
                }
                // The caption stored on the figure uses the new number on a fresh run, but 0 in
                // modify mode.
                MsrmntXProps.SetMsrmntXProp(fig, MsrmntXPropsEnum.FigLabel,
                    GetFigLabel(msrmnt, fig, isModify ? 0 : figCntr1));
            }

            return labelAdded;
        }

        /// <summary>
        /// An open polyline gets side length labels only; a closed one gets an area label and,
        /// optionally, side labels.
        /// </summary>
        private void UpdatePolyline(Msrmnt2d msrmnt, vdPolyline pl, bool isModify, int figCntr)
        {
            if (pl.Flag == VdConstPlineFlag.PlFlagOPEN)
                UpdatePolylineSides(msrmnt, pl, FigDtlType.LengthLabel, isModify, figCntr);
            else
                UpdatePolylineArea(msrmnt, pl, isModify, figCntr);
        }

        /// <summary>
        /// A count label goes at the top centre of the bounding box with an empty value; AddLabel
        /// accepts an empty value only for this type.
        /// </summary>
        private void UpdateCount(Msrmnt2d msrmnt, vdInsert ins, bool isModify, int figCntr)
        {
            ClearFigureLabels(ins, FigDtlType.countLabel);
            gPoint insPosition = new gPoint(ins.BoundingBox.MidPoint.x, ins.BoundingBox.Top);
            AddLabel(ins, msrmnt, isModify, FigDtlType.countLabel, 
                insPosition, "", figCntr);
        }

        /// <summary>
        /// GetMidPosition returns the rotation for the text and sets midPoint, using the inverted
        /// ECS matrix. Rotation is applied after AddLabel has already updated the insert, so
        /// UpdateEx runs again.
        /// </summary>
        private void UpdateLine(Msrmnt2d msrmnt, vdLine ln, bool isModify, int figCntr)
        {
            double length = Math.Round(ln.Length(), msrmnt.DecimalsNo);
            Matrix inverseMatrix = ln.ECSMatrix.GetInvertion();
            gPoint midPoint = null;
            double finalAngle = new Vertex(ln.StartPoint).GetMidPosition(new Vertex(ln.EndPoint), out midPoint, true, true, inverseMatrix);
            ClearFigureLabels(ln, FigDtlType.LengthLabel);
            vdInsert lbl = AddLabel(ln, msrmnt, isModify, FigDtlType.LengthLabel,
                midPoint, GetValue(msrmnt, ln, FigDtlType.LengthLabel, length.ToString()), figCntr);
            if (lbl != null)
            {
                lbl.Rotation = finalAngle;
                lbl.UpdateEx();
            }
        }

        private void UpdateArc(Msrmnt2d msrmnt, vdArc arc, bool isModify, int figCntr)
        {
            double length = Math.Round(arc.Length(), msrmnt.DecimalsNo);
            Matrix inverseMatrix = arc.ECSMatrix.GetInvertion();
            gPoint midPoint = null;
            double finalAngle = arc.AsPolyline().VertexList[0].GetMidPosition(arc.AsPolyline().VertexList[1], out midPoint, true, true, inverseMatrix);
            ClearFigureLabels(arc, FigDtlType.LengthLabel);
            vdInsert lbl = AddLabel(arc, msrmnt, isModify, FigDtlType.LengthLabel,
                midPoint, GetValue(msrmnt, arc, FigDtlType.LengthLabel, length.ToString()), figCntr);
            if (lbl != null)
            {
                lbl.Rotation = finalAngle;
                lbl.UpdateEx();
            }
        }

        /// <summary>
        /// A circle shows its rounded radius at the centre, with no side counter.
        /// </summary>
        private void UpdateCircle(Msrmnt2d msrmnt, vdCircle circle, bool isModify, int figCntr)
        {
            ClearFigureLabels(circle, FigDtlType.LengthLabel);
            AddLabel(circle, msrmnt, isModify, FigDtlType.LengthLabel,
                circle.Center, GetValue(msrmnt, circle, FigDtlType.LengthLabel, Math.Round(circle.Radius, msrmnt.DecimalsNo).ToString()), figCntr);
        }

        /// <summary>
        /// Area label at the bounding box centre, then length labels for two adjacent sides
        /// (vertices 0 to 1 and 1 to 2), captioned ".1" and ".2". Measurement types 3 and 4 get no
        /// side labels unless ShowAreaDimensions is set.
        /// </summary>
        private void UpdateRect(Msrmnt2d msrmnt, vdRect rect, bool isModify, int figCntr)
        {
            vdPolyline rectPl = rect.AsPolyline();
            Matrix inverseMatrix = rectPl.ECSMatrix.GetInvertion();
            gPoint midPoint = null;
            ClearFigureLabels(rect, FigDtlType.LengthLabel);
            ClearFigureLabels(rect, FigDtlType.PolyLabel);
            ClearFigureLabels(rect, FigDtlType.AreaLabel);
            string area = rectPl.GetPolylineArea(msrmnt.DecimalsNo, msrmnt.MSRMNTAnalysisInTriangles).ToString();
            AddLabel(rect, msrmnt, isModify, FigDtlType.AreaLabel,
               rectPl.BoundingBox.MidPoint, GetValue(msrmnt, rectPl, FigDtlType.AreaLabel, area), figCntr);
            if ((msrmnt.MSRMNTType == 3 || msrmnt.MSRMNTType == 4) && !m_MIProperties.ShowAreaDimensions)
                return;
            int sideCntr = 0;
            for (int i = 0; i <= 1; i++)
            {
                double length = Math.Round(rectPl.VertexList[i].Distance3D(rectPl.VertexList[i + 1]), msrmnt.DecimalsNo);
                double finalAngle = rectPl.VertexList[i].GetMidPosition(rectPl.VertexList[i + 1], out midPoint, true, true, inverseMatrix);
                sideCntr++;
                vdInsert lbl = AddLabel(rect, msrmnt, isModify, FigDtlType.LengthLabel,
                    midPoint, GetValue(msrmnt, rect, FigDtlType.LengthLabel, length.ToString()), figCntr, sideCntr);
                if (lbl != null)
                {
                    lbl.Rotation = finalAngle;
                    lbl.UpdateEx();
                }
            }
        }

        /// <summary>
        /// A single label of the form "minor/major". GetValue returns empty for a rounded value of
        /// "0", so a zero axis leaves only the other value beside the slash.
        /// </summary>
        private void UpdateEllipse(Msrmnt2d msrmnt, vdEllipse ellipse, bool isModify, int figCntr)
        {
            ClearFigureLabels(ellipse, FigDtlType.LengthLabel);
            string dim = GetValue(msrmnt, ellipse, FigDtlType.LengthLabel, Math.Round(ellipse.MinorLength, msrmnt.DecimalsNo).ToString()) +
                "/" + GetValue(msrmnt, ellipse, FigDtlType.LengthLabel, Math.Round(ellipse.MajorLength, msrmnt.DecimalsNo).ToString());
            AddLabel(ellipse, msrmnt, isModify, FigDtlType.LengthLabel,
                ellipse.Center, dim, figCntr);
        }

        /// <summary>
        /// All three label types are cleared first, so a re-run does not leave stale side or area
        /// labels when ShowAreaDimensions has since been turned off.
        /// </summary>
        private void UpdatePolylineArea(Msrmnt2d msrmnt, vdPolyline pl, bool isModify, int figCntr)
        {
            ClearFigureLabels(pl, FigDtlType.LengthLabel);
            ClearFigureLabels(pl, FigDtlType.PolyLabel);
            ClearFigureLabels(pl, FigDtlType.AreaLabel);
            string area = pl.GetPolylineArea(msrmnt.DecimalsNo, msrmnt.MSRMNTAnalysisInTriangles).ToString();
            AddLabel(pl, msrmnt, isModify, FigDtlType.AreaLabel, 
                pl.BoundingBox.MidPoint, GetValue(msrmnt, pl, FigDtlType.AreaLabel, area), figCntr);
            if (m_MIProperties.ShowAreaDimensions)
                UpdatePolylineSides(msrmnt, pl, FigDtlType.LengthLabel, isModify, figCntr);
        }

        /// <summary>
        /// Labels each side of the main polyline and, when LabelsForExtraResults yields auxiliary
        /// polylines, of those two as well. Every label is attached to mainPl, and the side counter
        /// runs on across all of them; for example, a closed 4-sided main polyline gives .1 to .4
        /// and the first aux side becomes .5.
        /// </summary>
        private void UpdatePolylineSides(Msrmnt2d msrmnt, vdPolyline mainPl, FigDtlType lt, bool isModify, int figCntr)
        {
            if (mainPl == null)
                return;

            vdPolyline[] auxPlLst = m_MIProperties.LabelsForExtraResults ?
                AlcMultiline.GetAuxPolylines(msrmnt.MSRMNTLinePosition, mainPl) : null;

            List<vdPolyline> plLst = new List<vdPolyline>();
            plLst.Add(mainPl);
            if (auxPlLst != null)
            {
                plLst.Add(auxPlLst[0]);
                plLst.Add(auxPlLst[1]);
            }

            int sideCntr = 0;
            foreach (vdPolyline pl in plLst)
            {
                if (pl == null)
                    continue;

                Matrix inverseMatrix = pl.ECSMatrix.GetInvertion();
                ClearFigureLabels(pl, lt);
                for (int i = 0; i < pl.VertexList.Count; i++)
                {
                    Vertex StartVertex = pl.VertexList[i];
                    Vertex EndVertex = null;
                    // The last vertex closes back to vertex 0 on a closed polyline; on an open one
                    // there is no side after it.
                    if (i == pl.VertexList.Count - 1)
                    {
                        if (pl.Flag == VdConstPlineFlag.PlFlagOPEN)
                            continue;
                        else
                            EndVertex = pl.VertexList[0];
                    }
                    else
                        EndVertex = pl.VertexList[i + 1];

                    double length = Math.Round(pl.SideLength(StartVertex, EndVertex), msrmnt.DecimalsNo);
                    gPoint midPoint = null;
                    double finalAngle = StartVertex.GetMidPosition(EndVertex, out midPoint, true, pl.IsClockwise(), inverseMatrix);
                    sideCntr++;
                    vdInsert lbl = AddLabel(mainPl, msrmnt, isModify, lt,
                        midPoint, GetValue(msrmnt, pl, lt, length.ToString()), figCntr, sideCntr);
                    if (lbl != null)
                    {
                        lbl.Rotation = finalAngle;
                        MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelFigureSegment, sideCntr);
                        lbl.Update();
                    }
                    else
                        sideCntr--;
                }
            }
        }

        /// <summary>
        /// Returns empty for a null, empty or "0" value, which makes AddLabel skip that label. Area
        /// and length values pass through unchanged; any other type yields empty.
        /// </summary>
        private string GetValue(Msrmnt2d msrmnt, vdFigure fig, FigDtlType lt, string value)
        {
            if (String.IsNullOrEmpty(value) || value.Trim() == "0")
                return String.Empty;

            string res = "";
            if(lt == FigDtlType.AreaLabel)
                res = value ?? "";
            else
                if(lt == FigDtlType.LengthLabel)
                    res = value ?? "";

            return res;
        }

        /// <summary>
        /// Caption is the measurement's label or the trimmed LabelNoPrefix, followed by the number.
        /// For example, prefix "A" and counter 3 give "A3".
        /// </summary>
        private string GetFigLabel(Msrmnt2d msrmnt, vdFigure fig, int figCntr)
        {
            return (m_MIProperties.UseMsrmntLabel ? msrmnt.MSRMNTLabel : m_MIProperties.LabelNoPrefix.Trim()) + figCntr.ToString();
        }

        /// <summary>
        /// Appends ".side" only for a non-zero side, so "A3" with side 2 becomes "A3.2".
        /// </summary>
        private string GetFigLabel(Msrmnt2d msrmnt, vdFigure fig, int figCntr, int sideCntr)
        {
            return GetFigLabel(msrmnt, fig, figCntr) + (sideCntr == 0 ? String.Empty : "." + sideCntr.ToString());
        }

        /// <summary>
        /// The Value attribute is cleared first, so only area labels end with a value there.
        /// Display mode 1 shows numbering only. A length label either becomes "A3.2 : 4.5" or, with
        /// HideSideCntr, just "4.5". Mode 3 appends the unit alias for kind 2 on lengths and kind 3
        /// on areas. PolyLabel always shows "NU".
        /// </summary>
        private void UpdateLabelAttributes(Msrmnt2d msrmnt, vdFigure fig, vdInsert lbl, bool isModify,  
            string val, FigDtlType lt, int figCntr, int sideCntr)
        {
            if (lbl != null)
            {
                lbl.AssignAttribute(LabelAttributte.Value.ToString(), String.Empty);
                string lblStr = GetFigLabel(msrmnt, fig, figCntr, sideCntr);
                switch (lt)
                {
                    case FigDtlType.LengthLabel:
                        if (m_MIProperties.QuantitiesDisplayMode != 1)
                        {
                            if (m_MIProperties.HideSideCntr)
                                lblStr = val ?? "";
                            else
                                lblStr += " : " + val;

                            if (m_MIProperties.QuantitiesDisplayMode == 3)
                                lblStr += ILStandardLIB.UnitsLIB.UnitOfType(ExnAppServices.Lib.UnitAliases, msrmnt.MSRMNTUnit, 2);
                        }

                        break;

                    case FigDtlType.AreaLabel:
                        lbl.AssignAttribute(LabelAttributte.Description.ToString(), msrmnt.MSRMNTDescr);
                        string valStr = String.Empty;
                        if (m_MIProperties.QuantitiesDisplayMode != 1)
                        {
                            valStr = val ?? "";
                            if (m_MIProperties.QuantitiesDisplayMode == 3)
                                valStr += ILStandardLIB.UnitsLIB.UnitOfType(ExnAppServices.Lib.UnitAliases, msrmnt.MSRMNTUnit, 3);
                        }
                        lbl.AssignAttribute(LabelAttributte.Value.ToString(), valStr);
                       
                        break;

                    case FigDtlType.countLabel:
                        break;

                    case FigDtlType.PolyLabel:
                        lblStr = "NU";
                        break;
                }
                lbl.AssignAttribute(LabelAttributte.No.ToString(), lblStr);
                lbl.AssignAttribute(LabelAttributte.Cntr.ToString(), figCntr);
                lbl.Update();
            }
        }

        /// <summary>
        /// Appends the id to FigLabelsIds with a ";" separator. An id already in the list is added
        /// again.
        /// </summary>
        private void SetFigLabelsHandles(vdFigure fig, ulong id)
        {
            string handles = MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.FigLabelsIds);
            MsrmntXProps.SetMsrmntXProp(fig, MsrmntXPropsEnum.FigLabelsIds, String.IsNullOrEmpty(handles) ? id.ToString() : handles + ";" + id);
        }

        /// <summary>
        /// Builds one label insert and links it both ways: the insert records its owner's layer id,
        /// and the owner's id list gains the insert's id. Document, layer and owner come from
        /// mainFig, which defaults to fig, while the caption is built from fig. Null is returned
        /// for a null figure or an empty value, except for count labels.
        /// </summary>
        private vdInsert AddLabel(vdFigure fig, Msrmnt2d msrmnt, bool isModify, FigDtlType lt,
            gPoint insertionPoint, string val, int figCntr, int sideCntr = 0, vdFigure mainFig = null)
        {
            if (fig == null || (string.IsNullOrEmpty(val) && lt != FigDtlType.countLabel))
                return null;

            if (mainFig == null)
                mainFig = fig;

            vdInsert lbl = new vdInsert();
            lbl.SetUnRegisterDocument(mainFig.Document);
            lbl.setDocumentDefaults();
            lbl.Block = LabelBlock(mainFig.Document, lt);
            lbl.InsertionPoint = new gPoint(insertionPoint);
            lbl.Xscale = m_MIProperties.LabelSize;
            lbl.Yscale = m_MIProperties.LabelSize;
            lbl.PenColor = new vdColor(m_MIProperties.LabelColor);
            lbl.Zscale = 1.0;
            lbl.Rotation = 0;
            lbl.Layer = mainFig.Layer;
            // Attributes are created from the block after the block is assigned, so
            // UpdateLabelAttributes has No, Value and Cntr attributes to fill.
            lbl.CreateDefaultAttributes();

            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelFigId, mainFig.LrFigId());
            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelType, (int)lt);
            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelFigCntr, figCntr);
            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelSideCntr, sideCntr);
            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelValue, val.Num2Calc());
            MsrmntXProps.SetMsrmntXProp(lbl, MsrmntXPropsEnum.LabelCaption, GetFigLabel(msrmnt, fig, figCntr, sideCntr));

            // The label's layer id is read only after it is added to the layout, and that id is
            // what the owner's list stores.
            mainFig.Document.ActiveLayOut.Entities.AddItem(lbl);
            SetFigLabelsHandles(mainFig, lbl.LrFigId());
            UpdateLabelAttributes(msrmnt, mainFig, lbl, isModify, val, lt, figCntr, sideCntr);
            lbl.UpdateEx();

            return lbl;
        }

    }              
}
