/*
 * SplitMsrmntFigures turns one 2D measurement into one new measurement per wireframe figure, each
 * identified by a FigMINo property. Execute loads the source, records a delete action for it and
 * rejects a source with a single figure. It then builds a duplicate for each live figure, moving
 * the figure and its matching parameter figures onto the duplicate's layer. The new measurements
 * and the deleted source are stored in one SaveData call and the sheet is renumbered. Afterwards
 * each measurement is recalculated, views are refreshed and the nested action list joins the
 * document's list as one undo step.
 */
using System;
using System.Collections.Generic;
using HostAdapters.DB;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Components;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;


using ilLibDB;

using ILVSLib;

using HostServices;
using static HostServices.Services;
using HostServices.Notifications;
using ILStandardLIB.Projects;
using DevExpress.XtraEditors;

using ObroRel.Main;
using ObroRel.Drawing;
using ObroRel.Measurements.Common;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.ActionsListAction;
using ObroRel.Actions.Actions.MsrmntActions;
using ObroRel.Actions.Actions.MsrmntActions.Common;
using ObroRel.Actions.Actions.MsrmntActions._2d;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    /// <summary>
    /// Transform a selected measurement into several measurement according to the number of figures.
    /// Only the enclosed figures are taken into consideration
    /// </summary>
    public class SplitMsrmntFigures: DocAction
    {
        #region ---------------------------------------------------  Fields

        /// <summary>
        /// Identifier of the measurement to split; Execute loads it fresh from storage.
        /// </summary>
        private Guid m_MsrmntId;
        /// <summary>
        /// Supplies the parent action list that the split's nested list is attached to.
        /// </summary>
        private DocCtrl m_DocCtrl;

        #endregion ------------------------------------------------  Fields


        #region ---------------------------------------------------  Constructors

        public SplitMsrmntFigures(ProjectDomain proj, DocCtrl docCtrl, Guid msrmntId)
            : base(proj)
        {
            m_DocCtrl = docCtrl;
            m_MsrmntId = msrmntId;
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        public override bool Execute()
        {
            // Every action created below is a child of this list. The list joins the parent list
            // only at the end, and only if it holds items.
            ActionsList actionsList = ActionsList.CreateActionList(typeof(SplitMsrmntFiguresActionsList), m_DocCtrl.ActionsList);

            // Collects measurement/action pairs for the single save: the source with its delete
            // action first, then each new measurement with its new action.
            MsrmntSaveParams msrmntSaveParams = new MsrmntSaveParams();

            // A forrás figyelése
            Msrmnt2d sourceMsrmnt = MsrmntBase.LoadMeasurement(
                                                    m_Proj.OperationId,
                                                    m_Proj,
                                                    m_MsrmntId,
                                                    MsrmntClassType._2D,
                                                    vdDoc,
                                                    null,
                                                    null) as Msrmnt2d;
            IAction sourceMsrmntAction = ActionsList.CreateAction(typeof(MsrmntDeleteAction), new MsrmntActionParams() { Info = sourceMsrmnt, ParentActionsList = actionsList });
            msrmntSaveParams.MsrmntsExx.Add(new MsrmntActionSet(sourceMsrmnt, sourceMsrmntAction));

            // The sheet id is read before the source is deleted because the renumbering after the
            // save still needs it.
            Guid drngGID = sourceMsrmnt.MSRMNTDRNGGID;
            vdEntities sourceFigs = null;
            vdEntities sourceParams = null;
            GetMsrmntFigures(sourceMsrmnt, ref sourceFigs, ref sourceParams);
            // A source with exactly one wireframe figure cannot be split: a message is shown, and
            // nothing has been deleted or saved yet.
            if (sourceFigs.Count == 1)
            {
                ilLIB.MsgBoxRsrc("CannotSplitSingleFigure", false);
                return false;
            }

            // Mérések létrehozása a forrás mentén és az új indexszel
            int i = m_Proj.Services.ProjectsHostServices.GetMaxBranchPos(sourceMsrmnt.MSRMNTDRNGGID);
            // Numbers continue after the sheet's current highest branch position; for example, a
            // maximum of 4 and three live figures give ObjPos 5, 6 and 7.
            foreach (vdFigure fig in sourceFigs)
            {
                // Deleted figures are skipped before the increment, so they use up no number.
                if (fig.Deleted) continue;
                i++;

                Msrmnt2d newMsrmnt = BuildMsrmnt(sourceMsrmnt, fig, i, sourceParams);
                // Only a non-null result gets a save entry, created with a Msrmnt2dNewAction in
                // the nested list.
                if (newMsrmnt != null)
                {
                    IAction newMsrmntAction = ActionsList.CreateAction(typeof(Msrmnt2dNewAction), new MsrmntActionParams() { ParentActionsList = actionsList });
                    msrmntSaveParams.MsrmntsExx.Add(new MsrmntActionSet(newMsrmnt, newMsrmntAction));
                }
            }

            // Forrás törlése
            vdDocument doc = sourceMsrmnt.Document;
            // The source is prepared for deletion and erased from the document only after every
            // new measurement has received its figure.
            sourceMsrmnt.PrepareDelete();
            doc.ClearEraseItems();

            try
            {
                // The source deletion and all new measurements are saved through
                // MsrmntBase.ExecSave in one call, then the sheet's measurements are renumbered.
                m_Proj.Services.SaveData(MsrmntBase.ExecSave, msrmntSaveParams);

                // Sorszámozás az új mérések tekintetében
                MsrmntBase.RenumberSheetMsrmnts(m_Proj, drngGID);
            }
            catch
            {
                // Sheet törlése
                SheetNotificationMessage notification = new SheetNotificationMessage()
                {
                    Code = DrawingNotificationCode.DeleteSheet,
                    ProjId = m_Proj.ProjGID,
                    SheetSpec = new SheetSpecNtfMsg() { SheetDoc = sourceMsrmnt.Document },
                    Data = null

                };

                // Submit notification

                NotificationsManager.SendNotification(notification);

                //message preparing for event handler, eliminate the inconveniently double generated message
                ProjectViewNotificationMessage projectViewNotification1 =
                    new ProjectViewNotificationMessage(ProjectViewNotificationCode.MsrmntViewRefreshed,
                                                       m_Proj.ProjGID, 
                                                       string.Format("MSRMNTGID={0};IsVisible=1", sourceMsrmnt.MsrmntIdOriginal));
                // Marks the source measurement, by its original id, as visible again in the
                // project view.
                NotificationsManager.SendNotification(projectViewNotification1);
                    
                //If m_Proj is the active project
                m_Proj.UIController.CurDocCtrl.SetLayerVisibility(sourceMsrmnt.MsrmntIdOriginal.ToString(), true);
                // After the notifications above the original exception is rethrown, so the
                // calculations, refreshes and undo registration below do not run.
                throw;
            }

            // Calculations
            foreach (MsrmntActionSet msrmntAction in msrmntSaveParams.MsrmntsExx)
                msrmntAction.Msrmnt.UpdateAux(Guid.Empty, null);


            // Only measurements whose TblMsrmnt still has rows get a refresh notification, and
            // each is sent separately.
            foreach (MsrmntActionSet msrmntAction in msrmntSaveParams.MsrmntsExx)
                if (msrmntAction.Msrmnt.TblMsrmnt.Rows.Count > 0)
                {
                    //message preparing for event handler, eliminate the inconveniently double generated message
                    ProjectViewNotificationMessage projectViewNotification =
                        new ProjectViewNotificationMessage(ProjectViewNotificationCode.MsrmntViewRefreshed,
                                                           m_Proj.ProjGID, 
                                                           string.Format("MSRMNTGID={0};IsVisible=1", msrmntAction.Msrmnt.MSRMNTGID));
                    NotificationsManager.SendNotification(projectViewNotification);
                }

            // UndoItem
            if (actionsList.Items.Count > 0)
                actionsList.ParentActionsList.Add(actionsList, null, false);

            // Reaching here means the save succeeded; the nested list was added to the parent only
            // if it recorded actions.
            return true;
        }

        #endregion ------------------------------------------------  Public methods


        #region ---------------------------------------------------  Private methods

        /// <summary>
        /// Sorts the source layer's referenced figures into wireframe figures (non-empty FigMINo)
        /// and parameter figures (non-empty ParamFig). FigMINo wins when both are set, and figures
        /// with neither are ignored.
        /// </summary>
        private void GetMsrmntFigures(Msrmnt2d sourceMsrmnt, ref vdEntities msrmntFigs, ref vdEntities paramFigs)
        {
            vdEntities refObjs = sourceMsrmnt.MSRMNTLayer.GetReferenceObjects();
            msrmntFigs = new vdEntities();
            paramFigs = new vdEntities();

            foreach (vdFigure fig in refObjs)
                if (!string.IsNullOrEmpty(fig.GetXPropStr("FigMINo"))) msrmntFigs.Add(fig);
                else if (!string.IsNullOrEmpty(fig.GetXPropStr("ParamFig"))) paramFigs.Add(fig);
        }

        /// <summary>
        /// The duplicate keeps the sheet as parent and takes objPos for its number. Its figure
        /// analysis and instance tables and its layer are emptied, so only the moved figure and its
        /// parameter figures end up in it.
        /// </summary>
        private Msrmnt2d BuildMsrmnt(Msrmnt2d sourceMsrmnt, vdFigure fig, int objPos, vdEntities paramFigs)
        {
            // Duplikáció (MSRMNTGID,MSRMNTNo csak objPos alapján módosul)
            Msrmnt2d msrmnt = sourceMsrmnt.Duplicate(
                            new MsrmntDuplicateInfo()
                                    {
                                        ParentId = sourceMsrmnt.MSRMNTDRNGGID,
                                        AddLayer = true,
                                        ObjPos = objPos
                                    }
                            ) as Msrmnt2d;
            msrmnt.TblMeasurementFigureAnalysis.Clear();
            msrmnt.TblMeasurementInstances.Clear();
            msrmnt.TblMeasurementInstancesWPs.Clear();
            msrmnt.MSRMNTLayer.Clear();

            // A figura áthelyezése
            MoveFigure(sourceMsrmnt, msrmnt, fig, paramFigs);

            return msrmnt;
        }

        /// <summary>
        /// The wireframe's source instance number is read from FigMINo. That instance's job type,
        /// sign, data and parameters are copied into instance 1 of the new measurement, together
        /// with the duplicate's description.
        /// </summary>
        protected void AddInstance(Msrmnt2d sourceMsrmnt, Msrmnt2d msrmnt, vdFigure fig, vdEntities paramFigs)
        {
            // Szálkeret figura ForIMNo értéke alapján lementi az instance-ot
            int instNo_1 = fig.GetXPropStr("FigMINo").ToInt(0);
            // Every new measurement has a single instance, so it is always numbered 1.
            int instNo_2 = 1;
            msrmnt.NewMeasurementInstance(
                                          instNo_2,
                                          sourceMsrmnt.MIJobType(instNo_1),
                                          sourceMsrmnt.MISign(instNo_1),
                                          sourceMsrmnt.MIData(instNo_1),
                                          sourceMsrmnt.MIParams(instNo_1),
                                          msrmnt.MSRMNTDescr);

            // Figyelőet is el a szálkeretretől a továbbiakhoz (MoveAppropVecLabel használhatónak bizonyul így, csak az azonosítóját csere kell)
            fig.SetXProp("FigMINo", instNo_2.ToString());

            // ParamFig (ha van)
            foreach (vdFigure figParam in paramFigs)
            {
                string xPropParamFig = figParam.GetXPropStr("ParamFig");
                // A parameter figure belongs to the instance when its ParamFig ends with "_" plus
                // the source number, ignoring case; for example, source instance 3 matches "P_3",
                // and the clone is tagged "P_1".
                string suffix = "_" + instNo_1.ToString();
                if (xPropParamFig.EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The original parameter figure stays with the source; a clone is added to the
                    // active layout of the same document and then moved onto the new layer.
                    vdFigure fig_clone = figParam.Clone(figParam.Document) as vdFigure;
                    fig_clone.setDocumentDefaults();
                    fig_clone.Layer = figParam.Layer;
                    figParam.Document.ActiveLayOut.Entities.Add(fig_clone);

                    xPropParamFig = xPropParamFig.Remove(xPropParamFig.Length - suffix.Length, suffix.Length);
                    fig_clone.SetXProp("ParamFig", xPropParamFig + "_" + instNo_2.ToString());
                    FigToLayer(fig_clone, msrmnt.MSRMNTLayer);
                    // LineWeight is copied over after setDocumentDefaults has run on the clone.
                    fig_clone.LineWeight = figParam.LineWeight;

                    // Relációs dolgokra nem kell hivatkotni
                }
            }
        }

        /// <summary>
        /// The figure is moved onto the new layer before AddInstance renumbers it, and Calc2d runs
        /// last, once the figure and its instance are in place.
        /// </summary>
        private void MoveFigure(Msrmnt2d sourceMsrmnt, Msrmnt2d msrmnt, vdFigure fig, vdEntities paramFigs)
        {
            FigToLayer(fig, msrmnt.MSRMNTLayer);
            AddInstance(sourceMsrmnt, msrmnt, fig, paramFigs);

            Msrmnt2d.Calc2d(msrmnt, false, false, true, false, null);
        }

        #endregion ------------------------------------------------  Private methods
    }
}
