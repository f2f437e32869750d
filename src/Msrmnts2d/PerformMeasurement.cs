using System;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using HostServices;
using RsrcMngr;
using ObroRel.Main;
using ObroRel.OperationsMode;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Measurements.Common;

namespace ObroRel.Msrmnts2d
{
    // Measuring on a sheet: a new measurement or a new instance of one (the measurement form, then the figures the user draws:
    // points for a count, an open polyline for a length, closed polylines for an area or a volume), calculated and saved
    // as one action; lengths and polylines asked of the user in the drawing; the figures drawn to give a parameter its value.
    public class PerformMeasurement
    {
        /// <summary>
        /// Each figure's value for this xprop is ParamFigSpec's code_instance, which
        /// DeleteParamFigs matches exactly or by the code's prefix.
        /// </summary>
        const string xpropParamFig = "ParamFig";    // figures drawn to measure a parameter of an instance

        private OperationMode2d m_OpMode;
        private vdColor m_AreaHatchColor = null;
        private gPoints m_Vertexes = new gPoints();

        public PerformMeasurement(OperationMode2d opMode)
        {
            m_OpMode = opMode;
        }

        private DocCtrl DocCtrl { get { return m_OpMode.m_DocCtrl; } }
        private vdDocument Doc { get { return DocCtrl.vdDoc; } }
        private ProjectDomain Proj { get { return DocCtrl.Proj; } }

        // the layer of the measurement being measured (the sheet's active layer)
        public vdLayer DocAL { get { return DocCtrl.DocAL; } }

        public Msrmnt2d ActiveMeasurement { get; private set; }

        public bool InMeasurement { get { return ActiveMeasurement != null; } }

        // while set, a count's figures mark the objects it locates (the auto-count forms) instead of the user's points
        public Func<vdEntities> Locate { get; set; }

        // measurement units per drawing unit
        private double Scale { get { return Doc.DrawingPropsOfSheet(Proj).ScaleX(Doc); } }

        public void DoMeasurement(Type actionType, int msrmntType, string msrmntDescr, vdLayer layer, string msrmntSpecId, int sign)
        {
            Msrmnt2d msrmnt;
            // A null layer starts a new measurement; otherwise the layer's existing measurement
            // gets another instance.
            bool isNew = layer == null;
            if (isNew)
            {
                Guid sheetId = new Guid(DocCtrl.SheetGID);
                msrmnt = MsrmntBase.AddMeasurement(DocCtrl.OperationId, Proj, sheetId, sheetId, MsrmntClassType.mctMsrmnt2d, "B003", null, Doc,
                    msrmntType, Doc.GetLayerName(msrmntDescr)) as Msrmnt2d;
                msrmnt.InitNewMsrmnt(Doc, msrmntType);
                msrmnt.MSRMNTCustomMeasurementGID = msrmntSpecId;
                msrmnt.OperationMode = MeasurementOpMode.momNewMeasurement;
            }
            else
            {
                msrmnt = layer.GetMeasurement(DocCtrl.OperationId, Proj) as Msrmnt2d;
                // A layer without a measurement leaves before any action is created, so nothing is
                // recorded.
                if (msrmnt == null)
                    return;
                msrmnt.OperationMode = MeasurementOpMode.monContinueMeasurement;
            }
            msrmnt.MsrmntDrngOperations = m_OpMode;
            // From here DocAL is the measurement's layer.
            DocCtrl.SetActiveLayer(msrmnt.MSRMNTLayer);
            // the measurement as it is before the user draws (what Undo goes back to); none for a new one, which Undo deletes
            IAction action = ActionsList.CreateAction(actionType, new MsrmntActionParams() { Info = isNew ? null : msrmnt, ParentActionsList = DocCtrl.ActionsList });

            bool done = false;
            // This is set before SetButtons so the buttons see InMeasurement as true.
            ActiveMeasurement = msrmnt;
            HostServices.Notify.SetButtons(Proj.ProjGID);
            try
            {
                using (Msrmnt2dFrm frm = new Msrmnt2dFrm(Proj, msrmnt))
                {
                    // Getting an area or a parameter value reopens the form with the result; only
                    // an accepted instance leaves the loop.
                    while (frm.ShowDialog() == DialogResult.OK)
                    {
                        // This is recomputed on every pass, so the parameter figures and the new
                        // instance share one number.
                        int instanceNo = msrmnt.MsrmntMaxInstncNo + 1;
                        if (frm.GettingArea)
                        {
                            // The flag is cleared first, so the form's next OK does not ask for an
                            // area again.
                            frm.GettingArea = false;
                            vdPolyline pl = GetPolyline(false);
                            if (pl != null)
                                frm.m_Msrmnt2DInputParams.BlockVal2d = Math.Round(pl.Area() * Scale * Scale, msrmnt.DecimalsNo);
                            continue;
                        }
                        if (frm.GettingParamValueInDrawing != "")
                        {
                            // The figures are tagged with the number the instance is about to get,
                            // so DeleteInstance removes them with it.
                            frm.ParamValue = MeasureParam(msrmnt.MSRMNTLayer, ParamFigSpec(frm.GettingParamValueInDrawing, instanceNo), msrmnt.DecimalsNo);
                            continue;
                        }
                        // Only a new count stores its mark on the layer; a continued one keeps the
                        // mark it has.
                        if (isNew && msrmnt.MSRMNTType == MeasurementType.Count)    // the count's mark, as chosen in the form
                        {
                            exnExtensions.UpdateXProp(msrmnt.MSRMNTLayer, "MSRMNTBlock4Count", frm.MeasurmentBlock4Count(null));
                            exnExtensions.UpdateXProp(msrmnt.MSRMNTLayer, "MSRMNTBlock4CountSize", ilLIB.Num2Calc(frm.m_Msrmnt2DInputParams.MarkBlockSize2d.ToString()));
                        }
                        // The instance exists before its figures are drawn, and it is deleted if
                        // none is drawn. Each call makes at most one instance.
                        msrmnt.NewMeasurementInstance(instanceNo, frm.MIJobType, sign, frm.MIData, frm.MeasurementParams, "");
                        done = DrawInstance(msrmnt, instanceNo);
                        if (!done)
                            msrmnt.DeleteInstance(instanceNo);
                        break;
                    }
                }
                if (done)
                    Msrmnt2d.Calc2d(msrmnt, true, true, false, true, action);
            }
            finally
            {
                // This runs on every exit, including an exception, so InMeasurement is false
                // again.
                ActiveMeasurement = null;
                // A new measurement with no figures leaves no layer behind; an existing one keeps
                // its layer.
                if (!done && isNew)
                    msrmnt.DeleteLayer();
                DocCtrl.DocDraw();
                // the buttons of the sheet and of the main window again, as after a rebars operation (OperationModeRebars)
                HostServices.Notify.SetButtons(Proj.ProjGID);
            }
        }

        // the figures of the instance, drawn by the user; false when none was drawn
        private bool DrawInstance(Msrmnt2d msrmnt, int instanceNo)
        {
            // A Locate that returns null counts as nothing located, so no figures are made and the
            // result is false.
            vdEntities located = Locate == null ? null : Locate() ?? new vdEntities();
            int figs = 0;
            while (true)
            {
                vdFigure fig;
                if (located != null)
                    fig = figs < located.Count ? CountMark(msrmnt, located[figs].BoundingBox.MidPoint) : null;
                else if (msrmnt.MSRMNTType == MeasurementType.Count)
                {
                    gPoint pt = Doc.ActionUtility.getUserPoint() as gPoint;
                    fig = pt == null ? null : CountMark(msrmnt, pt);
                }
                else
                {
                    vdPolyline pl = GetPolyline(false);
                    // Areas and volumes need a closed outline; only a length stays open.
                    if (pl != null && msrmnt.MSRMNTType != MeasurementType.Length)
                        pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
                    fig = pl;
                }
                // Cancelling ends the instance, which succeeds only if at least one figure was
                // drawn.
                if (fig == null)
                    return figs > 0;
                fig.Layer = msrmnt.MSRMNTLayer;
                // The figure is tied to its instance by number.
                fig.SetXProp("FigMINo", instanceNo);
                Doc.Model.Entities.AddItem(fig);
                Measurements.OperationsMode2d.Actions.AlcMultilineAction.DoExpand(Proj, msrmnt, fig);    // a width's offset lines
                fig.Update();
                DocCtrl.DocDraw();
                figs++;
            }
        }

        // the layer's count block, or a small circle, at the point
        private vdFigure CountMark(Msrmnt2d msrmnt, gPoint pt)
        {
            // These are defaults; GetBlock4Mark may replace them.
            double scaleX = 1, scaleY = 1;
            vdBlock blk = msrmnt.MSRMNTLayer.GetBlock4Mark(Proj, ref scaleX, ref scaleY);
            if (blk != null)
                return new vdInsert(Doc, blk, pt, 0, scaleX, scaleY, 1);
            vdCircle c = new vdCircle();
            c.SetUnRegisterDocument(Doc);
            c.setDocumentDefaults();
            c.Center = pt;
            // The radius is 1/400 of the layout's extent width, so a width of 40000 gives 100.
            c.Radius = Doc.ActiveLayOut.Entities.GetBoundingBox(true).Width / 400;
            return c;
        }

        // the length the user draws to measure the parameter: kept on the layer as a dimension per side (tagged with spec,
        // as GetInstanceParamValue sums them when they are edited) and its length returned
        private double MeasureParam(vdLayer layer, string spec, int decimalsNo)
        {
            vdPolyline pl = Doc.CommandAction.getUserPolyline();
            // Cancelling returns 0 and keeps the earlier figures, because they are deleted only
            // after a polyline is drawn.
            if (pl == null)
                return 0;
            DeleteParamFigs(layer, spec, false);
            double length = 0;
            // There is one dimension per segment, so a single-vertex polyline measures 0.
            for (int i = 1; i < pl.VertexList.Count; i++)
            {
                vdDimension dim = Doc.LineDim4Scale(pl.VertexList[i - 1], pl.VertexList[i]);
                dim.Layer = layer;
                dim.SetXProp(xpropParamFig, spec);
                Doc.Model.Entities.AddItem(dim);
                // Each side is adjusted separately; the sum is rounded once at the end.
                length += exnExtensions.AdjustMeasurement(Doc, dim.DimLength, Proj);
            }
            return Math.Round(length, decimalsNo);
        }

        // while a figure is drawn: the length so far, from the points the user clicked, in the tooltip
        public void GetVertexData(object action)
        {
            BaseAction act = action as BaseAction;
            if (act == null || act.MouseLocation == null)
                return;
            // Every call appends the mouse point; GetPolyline clears the list at the start of each
            // polyline.
            m_Vertexes.Add(new gPoint(act.MouseLocation));
            Doc.ToolTipText = string.Format("{0}: {1}", ResourceMngr.GetStrRsrc("Length"),
                Math.Round(m_Vertexes.Length() * Scale, ActiveMeasurement == null ? 2 : ActiveMeasurement.DecimalsNo));
        }

        // a length picked in the drawing (a polyline of the user's points), in measurement units
        public bool GetLength(ref double r)
        {
            vdPolyline pl = Doc.CommandAction.getUserPolyline();
            if (pl == null)
                return false;
            // This uses the sheet's decimals, not a measurement's. On cancel, r keeps its value.
            r = Math.Round(pl.Length() * Scale, Doc.DrawingPropsOfSheet(Proj).DecimalsNo);
            return true;
        }

        // edits a measurement (flag: its id, or MeasurementGid=..;InstanceNo=..) with the measurement form
        public bool EditMsrmnt(string flag, ActionsList actionsList)
        {
            // A flag without the MeasurementGid token is taken whole as the id.
            string id = ilLIB.TokenExists("MeasurementGid", flag, ";") ? ilLIB.ReadToken("MeasurementGid", flag, ";") : flag;
            if (!ilLIB.IsGuid(id))
                return false;
            Msrmnt2d msrmnt = MsrmntBase.LoadMeasurement(DocCtrl.OperationId, Proj, new Guid(id), MsrmntClassType.mctMsrmnt2d, Doc) as Msrmnt2d;
            if (msrmnt == null)
                return false;
            msrmnt.MsrmntDrngOperations = m_OpMode;
            msrmnt.OperationMode = MeasurementOpMode.momEditMeasurement;
            using (Msrmnt2dFrm frm = new Msrmnt2dFrm(Proj, msrmnt))
                if (frm.ShowDialog() != DialogResult.OK)
                    return false;
            IAction action = ActionsList.CreateAction(typeof(ObroRel.Actions.Actions.MsrmntActions._2d.Msrmnt2dEditAction),
                new MsrmntActionParams() { Info = msrmnt, ParentActionsList = actionsList ?? DocCtrl.ActionsList });
            // The figures are adjusted to the edited measurement before it is calculated.
            AlcMultiline.AdjustMsrmntFigures(msrmnt);
            Msrmnt2d.Calc2d(msrmnt, true, true, false, true, action);
            DocCtrl.DocDraw();
            return true;
        }

        // polylines the user draws from now on are hatched in the colour (measured regions)
        public void SetAreaHatch(vdColor color)
        {
            m_AreaHatchColor = color;
        }

        public void ResetAreaHatch()
        {
            m_AreaHatchColor = null;
        }

        // a polyline the user draws (hatched, after SetAreaHatch); with addToDoc it is added to the sheet
        public vdPolyline GetPolyline(bool addToDoc)
        {
            // The tooltip's running length starts from zero for every polyline.
            m_Vertexes.Clear();
            vdPolyline pl = Doc.CommandAction.getUserPolyline();
            if (pl == null)
                return null;
            if (m_AreaHatchColor != null)
            {
                pl.HatchProperties = new vdHatchProperties();
                pl.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
                pl.HatchProperties.FillColor = new vdColor(m_AreaHatchColor);
            }
            if (addToDoc)
                pl.AddToDoc(Doc);
            return pl;
        }

        // the spec of a parameter's figure, code_instance, as OperationMode2d.IsParamFig and Msrmnt2d.DeleteInstance read it back
        public string ParamFigSpec(string paramCode, int instanceNo)
        {
            // For example, code H and instance 3 give H_3.
            return string.Format("{0}_{1}", paramCode, instanceNo);
        }

        // deletes the figures drawn to measure a parameter: those of spec, or with allInstances those of its parameter in every instance
        public void DeleteParamFigs(vdLayer layer, string spec, bool allInstances)
        {
            // The code is the text before the last '_': for example, A_B_3 gives A_B. A spec
            // without '_' gives an empty code.
            string code = spec.Substring(0, Math.Max(0, spec.LastIndexOf('_')));
            foreach (vdFigure fig in layer.GetReferenceObjects())
            {
                string figSpec = fig.GetXPropStr(xpropParamFig);
                if (figSpec == spec || (allInstances && figSpec.StartsWith(code + "_")))
                    fig.Deleted = true;
            }
        }
    }
}
