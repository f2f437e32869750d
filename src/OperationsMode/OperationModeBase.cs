/*
 * Serves as the shared base for an operation mode bound to a DocCtrl and its VectorDraw document.
 * The control forwards mouse, key, double-click and document events to the virtual handlers, which
 * track the main figure under the cursor in m_FigureOnMouse. DoSelect and GetPopupFigure later
 * read that figure to choose between single-figure and window selection. Grip drawing, grip
 * dragging, move, rotate, mirror, deletion and polyline node editing are built on the grips
 * collection. Move, rotate and mirror create an undo action through ActionsList.CreateAction, run
 * the library command, then add the action with its layer names. DisableCalc and EnableCalc must
 * always be called in pairs.
 */
using ObroRel.Main;
using System;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using DevExpress.XtraBars;
using ObroRel.Actions.Actions;
using VectorDraw.Actions;
using System.Collections.Generic;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.CommandActions;
using VectorDraw.Generics;
using HostServices;
using HostServices.Notifications;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using AlcMultilineAct = ObroRel.Measurements.OperationsMode2d.Actions.AlcMultilineAction;
using ObroRel.Actions.Actions.DrngActions;
using ILVSLib;
using RsrcMngr;
using VectorDraw.WinMessages;

namespace ObroRel.OperationsMode;

public class OperationModeBase : INotificationClient
{
    /// <summary>
    /// A counter rather than a flag, so nested DisableCalc/EnableCalc pairs work: CalcEnabled is
    /// true only once every increment has been matched. For example, a DisableCalc at depth 1
    /// followed by GetTempPoint goes to 2 and returns to 1. The counter is not clamped, so an extra
    /// EnableCalc pushes it below zero and CalcEnabled reads false.
    /// </summary>
    private int m_DisableCalc = 0;
    /// <summary>
    /// Set by StartRecording and cleared by StopRecording; HideLayer reads it to leave the DocAL
    /// layer visible while recording.
    /// </summary>
    private bool m_Recording = false;
    protected vdFigure m_FigureOnMouseInPopup = null;
    protected vdFigure m_FigureOnMouseInPopup2 = null;
    /// <summary>
    /// Holds the main figure found under the cursor on the last hover over an unlocked layer, and
    /// is cleared on mouse leave. DoSelect uses it to choose a single-figure pick over a window
    /// selection.
    /// </summary>
    protected vdFigure m_FigureOnMouse = null;
    protected gPoint m_PointOnFigure = null;
    /// <summary>
    /// Maps bar items to their click handlers; HandleButton dispatches through this table and
    /// throws for any item that has no entry.
    /// </summary>
    public Dictionary<BarItem, ItemClickEventHandler> Buttons = new Dictionary<BarItem, 
        ItemClickEventHandler>();
    protected IAction m_ActionItem = null;
    public DocCtrl m_DocCtrl;
    /// <summary>
    /// Each of these wrappers reads through m_DocCtrl on every access, so it always reflects the
    /// control's current document. vdDocId parses SheetGID anew on each call, and the Guid
    /// constructor throws if the string is not in Guid format.
    /// </summary>
    public vdDocument vdDoc { get { return m_DocCtrl.vdDoc; } }
    protected Guid vdDocId { get { return new Guid(m_DocCtrl.SheetGID); } }
    protected PopupMenu ppRightClick { get { return m_DocCtrl.ppRightClick; } }
    /// <summary>
    /// The value lives on DocCtrl, so it is shared with the control. MoveSelection and
    /// RotateSelection set it false while they run so that hover events do not overwrite their
    /// prompt tooltips.
    /// </summary>
    public bool m_ControlTooltipInEvent
    {
        get => m_DocCtrl.m_ControlTooltipInEvent;
        set => m_DocCtrl.m_ControlTooltipInEvent = value;
    }
    public bool CalcEnabled { get { return m_DisableCalc == 0; } }
    public bool Recording { get { return m_Recording; } }

    public ProjectDomain Proj { get { return m_DocCtrl.Proj; } }
    public OperationModeBase(DocCtrl docCtrl) { m_DocCtrl = docCtrl; }

    /// <summary>
    /// Public switches that all default to false; nothing in this class reads them.
    /// </summary>
    public bool Disable_BaseControl_vdMouseDown { get; set; }
    public bool Disable_BaseControl_vdKeyDown { get; set; }
    public bool Disable_BaseControl_vdDoubleClick { get; set; }
    public bool Disable_vdDoc_OnFigureMouseOver { get; set; }
    public bool Disable_vdDoc_OnAfterModifyObject { get; set; }
    public bool Disable_vdDoc_OnBeforeModifyObject { get; set; }
    public bool Disable_vdDoc_FilterActionPoint { get; set; }

    public virtual void BaseControl_vdMouseDown(MouseEventArgs e, ref bool cancel) { }
    /// <summary>
    /// Escape is handled in two stages. If the right-click popup is open, Escape only closes it and
    /// cancels further handling. Otherwise Escape clears all grips and makes the document itself
    /// the selected object.
    /// </summary>
    public virtual void BaseControl_vdKeyDown(KeyEventArgs e, ref bool cancel)
    {
        if (e.KeyCode == Keys.Escape)
        {
            if (ppRightClick.Visible)
            {
                ppRightClick.HidePopup();
                cancel = true;
            }
            else
            {
                exnExtensions.ClearAllGrips(vdDoc, exnExtensions.GetGripsCollection(vdDoc, false));
                m_DocCtrl.SetSelectedObject(vdDoc);
            }
        }
    }
    public virtual void BaseControl_vdDoubleClick(EventArgs e, ref bool cancel) { }

    /// <summary>
    /// Only a hover over an entity on an unlocked layer updates the tracked figure and point;
    /// MouseLeave clears both. A hover over a locked layer leaves the stored values untouched.
    /// </summary>
    public virtual void vdDoc_OnFigureMouseOver(object sender,
        vdFigure.FigureMouseEventArgs args)
    {
        if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseHover &&
            !args.Entity.Layer.Lock)
        {
            m_FigureOnMouse = AlcMultiline.GetMainFig(args.Entity);
            m_PointOnFigure = new gPoint(vdDoc.ActiveLayOut.OverAllActiveAction.MouseLocation);
        }
        else if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave)
        {
            m_FigureOnMouse = null;
            m_PointOnFigure = null;
        }

        if (m_ControlTooltipInEvent)
        {
            if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseHover)
            {
                // The tooltip is built from the tracked figure's layer only when that layer is a
                // measurement layer. It is the layer name, then " : result" when MeasurementRes is
                // non-empty, then " (Locked)" if the layer is locked. For example, unlocked layer
                // "Wall" with result "12.5" gives "Wall : 12.5".
                vdLayer lr = m_FigureOnMouse?.Layer;
                if (lr != null && lr.IsMeasurementLayer())
                {
                    string measRes = lr.MeasurementRes();
                    vdDoc.ToolTipText = $"{lr.Name}{(string.IsNullOrEmpty(measRes) ? "" : " : " + measRes)}" +
                        (lr.Lock ? " (Locked)" : "");
                }
                else
                    vdDoc.ToolTipText = "";
            }
            else if (args.MouseAction == vdFigure.FigureMouseEventArgs.FigureMouseAction.MouseLeave)
                vdDoc.ToolTipText = "";
        }
    }
    /// <summary>
    /// Returns false for changes to the HighLight or ShowGrips properties and true for every other
    /// property name. The before-modify handler below applies the same split and leaves cancel
    /// untouched.
    /// </summary>
    public virtual bool vdDoc_OnAfterModifyObject(object sender, string propertyname)
    {
        if (ilLIB.IsEqual(propertyname, "HighLight") || ilLIB.IsEqual(propertyname, "ShowGrips"))
            return false;
        else
            return true;
    }
    public virtual bool vdDoc_OnBeforeModifyObject(object sender, string propertyname,
        object newvalue, ref bool cancel)
    {
        if (ilLIB.IsEqual(propertyname, "HighLight") || ilLIB.IsEqual(propertyname, "ShowGrips"))
            return false;
        else
            return true;
    }
    public virtual void vdDoc_FilterActionPoint(object sender, object action, ref gPoint pt)
    {
    }

    /// <summary>
    /// While a command action is running, the undo command string "U" is sent into that command.
    /// Otherwise the mode-level HandleUndo runs with no undo info.
    /// </summary>
    protected void bbiUndo_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (vdDoc.InAction()) vdDoc.SendCommandActionString("U");
        else HandleUndo(null);
    }
    public virtual Guid GetFigureFocusId(vdFigure fig) => Guid.Empty;

    /// <summary>
    /// The default passes undoInfo straight to the control's ActionsList.
    /// </summary>
    public virtual void HandleUndo(IUndoInfo undoInfo) { m_DocCtrl.ActionsList.Undo(undoInfo); }
    /// <summary>
    /// The item is taken from e.Item, and sender is passed on to the handler unchanged.
    /// ThrowExceptionSNH is called in three cases: the item is not a BarItem, the item has no table
    /// entry, or its entry holds a null handler.
    /// </summary>
    public void HandleButton(object sender, ItemClickEventArgs e)
    {
        BarItem bi = e.Item as BarItem;
        if (bi == null) ilLIB.ThrowExceptionSNH("Sender is not BarItem");
        if (Buttons.TryGetValue(bi, out ItemClickEventHandler handler))
        {
            if (handler == null) ilLIB.ThrowExceptionSNH($"Event handler is null ({bi.Name})");
            handler(sender, e);
        }
        else ilLIB.ThrowExceptionSNH("Button not found");
    }

    /// <summary>
    /// These are empty hooks with neutral results (false, null or nothing) that subclasses
    /// override. DeleteSelection calls DeleteFigure and DeleteMsrmntFigures, so with the defaults
    /// it only clears the selection.
    /// </summary>
    public virtual bool GetLength(ref double r) { return false; }
    public virtual void LabelSearch() { }
    public virtual void ZoomOnMsrmnt(Guid msrmntId) { }
    public virtual void ZoomOnLabel(vdInsert label) { }
    public virtual bool EditMeasurement(string flag, ActionsList actionsList = null) { return false; }
    public virtual void ContinueMeasurement(bool IsPlus, Guid msrmntId) { }
    public virtual MsrmntBase AddMeasurement(int msrmntType, Guid msrmntSpecId, Guid msrmntParentId = default(Guid),
        string msrmntDescr = "") { return null; }
    public virtual void EnableButtons(DrawingOperationMode dom, bool enable) { }
    public virtual void DeleteFigure(vdFigure fig, ActionsList actionsList) { }
    public virtual void DeleteMsrmntFigures
        (KeyValuePair<vdLayer, List<vdFigure>> msrmntFigs, ActionsList actionsList) { }
    /// <summary>
    /// Deletes the grips collection in two passes inside a DisableCalc/EnableCalc pair, then
    /// redraws. SetButtons runs even when nothing was selected.
    /// </summary>
    public virtual void DeleteSelection()
    {
        vdSelection coll = exnExtensions.GetGripsCollection(vdDoc, false);
        if (coll.Count > 0)
        {
            try
            {
                // Per-figure deletions are recorded into this list. It is attached to the
                // control's ActionsList only after everything succeeds; an exception skips that
                // step.
                ActionsList actionsList = new ObroRel.Actions.Actions.ActionsListAction.DeleteFiguresActionsList(m_DocCtrl.ActionsList);
                DisableCalc();

                // First pass: figures on the auxiliary, region, measured-region, note, legend,
                // rebar-table and grid layers go to DeleteFigure one at a time. Figures already
                // marked Deleted are skipped.
                foreach (vdFigure fig in coll)
                {
                    if (fig.Deleted) continue;
                    vdLayer lr = fig.Layer;
                    if (lr.LayerIs(SpecialLayers.Auxiliary) || fig.Layer.LayerIs(SpecialLayers.Regions) ||
                        fig.Layer.LayerIs(SpecialLayers.MeasuredRegions) || fig.Layer.LayerIs(SpecialLayers.Notes) ||
                        fig.Layer.LayerIs(SpecialLayers.Legends) || fig.Layer.LayerIs(SpecialLayers.RebarTables) ||
                        fig.Layer.LayerIs(SpecialLayers.Grid))
                        DeleteFigure(fig, actionsList);
                }

                // Second pass: Deleted is checked again because the first pass may have marked
                // figures. The remaining measurement-layer figures are grouped by layer, so
                // DeleteMsrmntFigures runs once per layer with all of that layer's figures.
                Dictionary<vdLayer, List<vdFigure>> LayerFigures = new Dictionary<vdLayer, List<vdFigure>>();
                foreach (vdFigure fig in coll)
                {
                    if (fig.Deleted) continue;
                    if (fig.Layer.IsMeasurementLayer())
                    {
                        List<vdFigure> fl = null;
                        if (!LayerFigures.TryGetValue(fig.Layer, out fl))
                        {
                            fl = new List<vdFigure>();
                            LayerFigures.Add(fig.Layer, fl);
                        }
                        fl.Add(fig);
                    }
                }

                // The selection is emptied and the view refreshed before the measurement deletions
                // run.
                exnExtensions.RemoveAllElements(coll);
                vdDoc.ClearEraseItems();
                vdDoc.ActiveLayOut.RefreshGraphicsControl(vdDoc.ActiveLayOut.ActiveActionRender.control);
                try
                {
                    // START and END UpdatingData notifications bracket the measurement deletions
                    // and the save. END is sent from finally, so it goes out even if a deletion or
                    // SaveDoc throws.
                    NotificationsManager.SendNotification
                        (new ProjectViewNotificationMessage(ProjectViewNotificationCode.UpdatingData,
                        Proj.ProjGID, "START"));
                    foreach (KeyValuePair<vdLayer, List<vdFigure>> LayerFiguresPair in LayerFigures)
                        DeleteMsrmntFigures(LayerFiguresPair, actionsList);
                    m_DocCtrl.SaveDoc();
                }
                finally
                {
                    NotificationsManager.SendNotification
                        (new ProjectViewNotificationMessage(ProjectViewNotificationCode.UpdatingData,
                        Proj.ProjGID, "END"));
                }
                actionsList.ParentActionsList.Add(actionsList, null);
            }
            finally
            {
                EnableCalc();
                m_DocCtrl.DocDraw();
            }
        }
        m_DocCtrl.SetButtons();
    }
    /// <summary>
    /// These calls must be paired, normally with EnableCalc in a finally block, as GetTempPoint and
    /// DeleteSelection do.
    /// </summary>
    public void DisableCalc() { m_DisableCalc++; }
    public void EnableCalc() { m_DisableCalc--; }
    /// <summary>
    /// The recording button state on the control changes only when enableRbutton is true.
    /// </summary>
    public void StartRecording(bool enableRbutton)
    {
        m_Recording = true;
        if (enableRbutton) m_DocCtrl.SetRecording(true);
    }
    /// <summary>
    /// After the command action is cancelled, the active action is cancelled repeatedly until no
    /// open loops remain, and only then is recording marked off.
    /// </summary>
    public void StopRecording(bool disableRbutton)
    {
        vdDoc.CommandAction.Cancel();
        while (vdDoc.CommandAction.OpenLoops > 0)
        {
            vdDoc.ActiveLayOut.ActiveAction.CancelAction(vdDoc.ActiveLayOut.ActiveAction);
        }
        m_Recording = false;
        if (disableRbutton) m_DocCtrl.SetRecording(false);
    }

    #region Selection
    /// <summary>
    /// Selects either the hovered figure or the figures caught by a window, then sets the selected
    /// object to a single figure, the whole grips collection, or the document when nothing is
    /// selected. A null document cancels the event.
    /// </summary>
    protected void DoSelect(MouseEventArgs e, ref bool cancel)
    {
        if (vdDoc == null)
        {
            cancel = true;
            return;
        }
        // The pushed lock method always includes StopEntityStackLogic. It adds StopLayerStackLogic
        // when the current method has any StopBothStackLogic bit that differs from DisableAll, and
        // DisableAll otherwise. Both exit paths below pop it once.
        vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Push(
            vdDocument.LockLayerMethodEnum.StopEntityStackLogic |
            ((vdDoc.ActiveLayOut.Document.LockLayerMethod &
            vdDocument.LockLayerMethodEnum.StopBothStackLogic) !=
            vdDocument.LockLayerMethodEnum.DisableAll ?
            vdDocument.LockLayerMethodEnum.StopLayerStackLogic :
            vdDocument.LockLayerMethodEnum.DisableAll));
        // A failed window selection (status other than Success) pops the lock method, cancels the
        // event and returns before the selected object is updated.
        if (m_FigureOnMouse != null) { DoSelectFigure(m_FigureOnMouse, ref cancel); }
        else if (!DoWindowSelection(e))
        {
            vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Pop();
            cancel = true;
            return;
        }
        vdDoc.ActiveLayOut.Document.LockLayerMethodStack.Pop();
        vdSelection gripCollection = exnExtensions.GetGripsCollection(vdDoc, false);
        if (gripCollection.Count == 1) m_DocCtrl.SetSelectedObject(gripCollection[0]);
        else if (gripCollection.Count > 0) m_DocCtrl.SetSelectedObject(gripCollection);
        else m_DocCtrl.SetSelectedObject(vdDoc);
    }
    /// <summary>
    /// For a right click outside a measurement, selection runs here and the click then still falls
    /// through to the mouse-down, grip and selection steps below. Inside a measurement, a right
    /// click is cancelled.
    /// </summary>
    protected void HandleSelect(MouseEventArgs e, ref bool cancel)
    {
        // Automatic grips are switched off so that grips are added only through SelectFigure in
        // this class.
        vdDoc.EnableAutoGripOn = false;
        if (e.Button == MouseButtons.Right)
        {
            if (InMeasurement) { cancel = true; return; }
            DoSelect(e, ref cancel);
        }
        // If the document does not accept the mouse-down, the method returns with cancel
        // unchanged.
        if (!vdDoc.HandleMouseDown(e)) return;
        // DoGripMove returns false after a grip drag has run or when there is no mouse location;
        // both cases cancel instead of selecting.
        if (!DoGripMove()) { cancel = true; return; }
        //selection
        DoSelect(e, ref cancel);
    }
    /// <summary>
    /// Returns true only when the figure was newly added. A null figure, or one already in the
    /// collection, returns false without changes. ShowGrips is set before the add, which uses the
    /// RemoveInVisibleEntities check.
    /// </summary>
    protected virtual bool SelectFigure(vdSelection gripEntities, vdFigure fig)
    {
        if (fig == null) return false;
        if (gripEntities.FindItem(fig) == false)
        {
            fig.ShowGrips = true;
            return gripEntities.AddItem(fig, false, vdSelection.AddItemCheck.RemoveInVisibleEntities);
        }
        return false;
    }
    /// <summary>
    /// Without Shift, and when PickAdd is off, existing grips are cleared first. With Shift, each
    /// windowed figure is toggled. For example, with A and B selected, a Shift window over B and C
    /// leaves A and C selected. Returns false only when the window selection does not report
    /// Success.
    /// </summary>
    private bool DoWindowSelection(MouseEventArgs e)
    {
        vdDocument vdoc = vdDoc;
        vdSelection gripCollection = exnExtensions.GetGripsCollection(vdDoc, false);
        bool addtogriplist = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
        vdSelection winFigColl = null;
        StatusCode sc = vdoc.ActiveLayOut.ActionUtility.
            getUserStartWindowSelection(new System.Drawing.Point(e.X, e.Y), out winFigColl);
        if (sc != StatusCode.Success)
            return false;
        //deselect list
        if (!addtogriplist && !vdoc.ActiveLayOut.ActiveActionRender.GlobalProperties.PickAdd)
            exnExtensions.ClearAllGrips(vdDoc, gripCollection);
        //fill selection
        gripCollection.FreezeEvents = true;
        foreach (vdFigure fig in winFigColl)
        {
            if (addtogriplist)
            {
                if (gripCollection.FindItem(fig) == true)
                {
                    fig.ShowGrips = false;
                    gripCollection.RemoveItem(fig);
                }
                else
                    SelectFigure(gripCollection, fig);
            }
            else
                SelectFigure(gripCollection, fig);
        }
        gripCollection.FreezeEvents = false;
        exnExtensions.RemoveAllElements(winFigColl);
        //refresh
        vdoc.ActiveLayOut.RefreshGraphicsControl(vdoc.ActiveLayOut.ActiveActionRender.control);
        DrawGrips(gripCollection);
        return true;
    }
    /// <summary>
    /// Without Shift, the selection is replaced by the main figure of the clicked one. With Shift,
    /// an already selected main figure is removed and any other is added. cancel is set only when
    /// the selection actually changed and its grips were redrawn.
    /// </summary>
    protected void DoSelectFigure(vdFigure fig, ref bool cancel)
    {
        vdSelection gripCollection = exnExtensions.GetGripsCollection(vdDoc, false);
        bool addtogriplist = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
        if (!addtogriplist)
            exnExtensions.ClearAllGrips(vdDoc, gripCollection);
        fig = AlcMultiline.GetMainFig(fig);
        if (addtogriplist && gripCollection.FindItem(fig))
        {
            gripCollection.RemoveItem(fig);
            fig.ShowGrips = false;
            vdDoc.ActiveLayOut.RefreshGraphicsControl(vdDoc.ActiveLayOut.ActiveActionRender.control);
            DrawGrips(gripCollection);
            cancel = true;
        }
        else if (SelectFigure(gripCollection, fig) == true)
        {
            DrawGrips(gripCollection);
            cancel = true;
        }
    }
    /// <summary>
    /// Draws grips directly on the active render in screen mode and in the grip colour. It starts a
    /// draw only if none is in progress, and restores the pen, draw state and screen mode
    /// afterwards. The loop stops early when a window message is waiting, leaving the remaining
    /// grips undrawn for that pass.
    /// </summary>
    protected void DrawGrips(vdSelection GripSelection)
    {
        if (GripSelection.Count == 0) return;

        vdDocument doc = vdDoc;
        bool isPrintMode = doc.ActiveLayOut.ActiveActionRender.SetScreenMode(true);
        bool started = doc.ActiveLayOut.ActiveActionRender.Started;
        if (!started)
            doc.ActiveLayOut.ActiveActionRender.StartDraw(true);
        doc.ActiveLayOut.ActiveActionRender.PushPenstyle(doc.ActiveLayOut.ActiveActionRender.
            GlobalProperties.GripColor, 0, null);
        int c = 0;
        foreach (vdFigure fig in GripSelection)
        {
            fig.DrawGrips(doc.ActiveLayOut.ActiveActionRender);
            c++;
            if (!MessageManager.IsMessageQueEmpty(IntPtr.Zero, MessageManager.BreakMessageMethod.ByPeekMessage))
            {
                break;
            }
        }
        doc.ActiveLayOut.ActiveActionRender.PopPenstyle();
        if (!started)
            doc.ActiveLayOut.ActiveActionRender.EndDraw();
        doc.ActiveLayOut.ActiveActionRender.SetScreenMode(isPrintMode);
    }
    /// <summary>
    /// Returns true when no grip drag was started, so the caller goes on to select. It returns
    /// false when the mouse location is missing or after a drag has run. Grips are tested only when
    /// no modifier key is held.
    /// </summary>
    protected bool DoGripMove()
    {
        vdDocument doc = vdDoc;
        if (doc.ActiveLayOut.OverAllActiveAction.MouseLocation == null) return false;
        if (Control.ModifierKeys == Keys.None)
        {
            gPoint mou = doc.ActiveLayOut.ActiveActionRender.CurrentMatrix.
                Transform(doc.ActiveLayOut.OverAllActiveAction.MouseLocation);
            Box bx = new Box(); bx.AddPoint(mou);
            // The pick box around the cursor is widened by half the grip size in world units. For
            // example, a GripSize of 10 with a PixelSize of 0.5 gives AddWidth(2.5).
            bx.AddWidth(doc.ActiveLayOut.ActiveActionRender.GlobalProperties.GripSize *
                doc.ActiveLayOut.ActiveActionRender.PixelSize / 2);
            vdSelection sel = new vdSelection(); vdArray<Int32Array> indexes = new vdArray<Int32Array>();
            gPoint mouInW = doc.ActiveLayOut.Document.World2UserMatrix.Transform(doc.ActiveLayOut.OverAllActiveAction.MouseLocation);
            vdSelection GripSelection = exnExtensions.GetGripsCollection(vdDoc, false);
            foreach (vdFigure fig in GripSelection)
            {
                try
                {
                    // A figure joins the drag only if some of its grips fall inside the box and
                    // CanModifyFigure accepts it; exceptions from a figure are swallowed and that
                    // figure is skipped. indexes stays parallel to sel, one grip array per added
                    // figure.
                    Int32Array arr = doc.ActiveLayOut.getGripIndexes(fig, bx);
                    if (arr.Count == 0) continue;
                    if (!CanModifyFigure(fig)) continue;
                    sel.AddItem(fig, false, vdSelection.AddItemCheck.Nochecking);
                    indexes.AddItem(arr);
                }
                catch
                {
                }
            }
            if (sel.Count > 0)
            {
                // Polar tracking is switched off for the drag and restored afterwards to the
                // earlier button state. WaitToFinish blocks until the grip command ends, and its
                // status is not used.
                bool pt = m_DocCtrl.bbiPolarTrackLock.Down;
                try
                {
                    m_DocCtrl.SetPolarTrackMode(false, true);
                    CmdMoveGripPoints cmdGrip = new CmdMoveGripPoints(mouInW, doc.ActiveLayOut, sel, indexes);
                    doc.ActiveLayOut.ActionAdd(cmdGrip);
                    m_DocCtrl.SetAuxAction(true);
                    StatusCode res = cmdGrip.WaitToFinish();
                }
                finally
                {
                    m_DocCtrl.SetAuxAction(false);
                    m_DocCtrl.SetPolarTrackMode(pt, false);
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// When the hovered main figure is the document's main drawing, the figure under the mouse
    /// inside that drawing is returned instead, or null if there is none. Otherwise the hovered
    /// main figure is returned.
    /// </summary>
    protected vdFigure GetPopupFigure()
    {
        vdFigure fig = AlcMultiline.GetMainFig(m_FigureOnMouse);
        if (fig == vdDoc.MainDrawing())
        {
            TransformedFigure trFig = vdDoc.GetMainDrawingFigureOnMouse();
            if (trFig != null)
            {
                object mouseFig = trFig;
                fig = mouseFig is vdFigure ? mouseFig as vdFigure : (mouseFig as TransformedFigure).Entity;
            }
            else fig = null;
        }
        return fig;
    }
    #endregion
    /// <summary>
    /// The node number comes from the callers. Adding into segment i passes i + 2, so segment 0
    /// gives 2; deleting vertex index r passes r + 1, so index 3 gives 4.
    /// </summary>
    protected virtual void UpdateFigureOnNodeChange(vdPolyline pl, int nodeNo, bool isAdd) { }
    /// <summary>
    /// Works only on measurement-layer polylines. The user picks a point with object snap off, and
    /// the picked figure must be this same polyline. The closest point on it is inserted into the
    /// first line segment that contains it, then DoExpand, the hook and a redraw run. Arc segments
    /// are never matched, and the early returns skip DocDraw but still restore state in finally.
    /// </summary>
    protected void AddNodeToPolyline(vdPolyline pl)
    {
        if (pl == null || !pl.Layer.IsMeasurementLayer())
            return;
        vdDocument vdoc = vdDoc;
        OsnapMode om = vdoc.osnapMode;
        try
        {
            m_DocCtrl.SetAuxAction(true);
            vdDoc.SelectFigure(pl);
            m_DocCtrl.SetToolTip(ResourceMngr.GetStrRsrc("AddNodeToPolyline"));
            vdoc.osnapMode = OsnapMode.NONE;
            gPoint pt = GetTempPoint();
            if (pt == null) return;
            vdFigure fig = vdoc.GetFigureAtPoint(pt);
            if (pl != fig) return;

            gPoint pt3D = fig.getClosestPointTo(pt);
            for (int i = 0; i <= pl.VertexList.Count - 1; i++)
            {
                vdFigure segment = pl.GetFigureAtSegmentIndex(i);
                if (segment is vdLine)
                {
                    if ((segment as vdLine).PointOnCurve(pt3D, false))
                    {
                        Vertex vrx = new Vertex(pt3D);
                        pl.InsertVertex(i, vrx);
                        AlcMultilineAct.DoExpand(Proj, null, pl);
                        UpdateFigureOnNodeChange(pl, i + 2, true);
                        break;
                    }
                }
            }
            m_DocCtrl.DocDraw();
        }
        finally
        {
            m_DocCtrl.SetAuxAction(false);
            m_DocCtrl.ResetToolTip();
            // The object snap mode saved before the prompt is put back even when the pick is
            // abandoned or an exception occurs.
            vdoc.osnapMode = om;
        }
    }
    /// <summary>
    /// Returns the index of the removed vertex, or -1 in these cases: a non-measurement or null
    /// polyline, no point picked, a different figure at the point, or no vertex at the closest
    /// point.
    /// </summary>
    protected virtual int DeleteNodeFromPolyline(vdPolyline pl)
    {
        if (pl == null || !pl.Layer.IsMeasurementLayer())
            return -1;
        vdDocument vdoc = vdDoc;
        int ret = -1;
        try
        {
            m_DocCtrl.SetAuxAction(true);
            m_DocCtrl.SetToolTip(ResourceMngr.GetStrRsrc("DeleteNodeFromPolyline"));
            vdDoc.SelectFigure(pl);
            gPoint pt = GetTempPoint();
            if (pt == null) return -1;
            vdFigure fig = vdoc.GetFigureAtPoint(pt);
            if (pl != fig) return -1;
            gPoint pt3D = fig.getClosestPointTo(pt);
            // FindVertexPoint looks for a vertex at the polyline's closest point to the pick; only
            // a non-negative index leads to removal, UpdateEx, DoExpand and the hook.
            ret = pl.VertexList.FindVertexPoint(pt3D);
            if (ret >= 0)
            {
                pl.VertexList.RemoveAt(ret);
                pl.UpdateEx();
                AlcMultilineAct.DoExpand(Proj, null, pl);
                UpdateFigureOnNodeChange(pl, ret + 1, false);
            }
        }
        finally
        {
            m_DocCtrl.SetAuxAction(false);
            m_DocCtrl.ResetToolTip();
        }
        return ret;
    }
    /// <summary>
    /// Calculation is suspended while the user picks the point, and the counter is restored even if
    /// the prompt throws. Callers in this class treat a null result as no point given.
    /// </summary>
    public gPoint GetTempPoint()
    {
        try
        {
            DisableCalc();
            return vdDoc.GetTempPoint();
        }
        finally
        {
            EnableCalc();
        }
    }
    /// <summary>
    /// Hides the figure's layer and redraws. Nothing happens for a null figure, for the XRefs layer
    /// (matched by name), or for the DocAL layer while recording.
    /// </summary>
    protected void HideLayer(vdFigure fig)
    {
        if (fig == null) return;
        if (Recording && fig.Layer == m_DocCtrl.DocAL) return;
        if (fig.Layer.Name != SpecialLayers.XRefs.ToString())
        {
            m_DocCtrl.HSLayer(fig.Layer, true);
            m_DocCtrl.DocDraw();
        }
    }
    /// <summary>
    /// With showAll the visibility string is "ALL"; otherwise it is the figure's layer name
    /// followed by ";" and the XRefs layer name. A null figure is accepted only with showAll, and
    /// the wait cursor is reset in finally.
    /// </summary>
    protected void ShowThisLayerOnly(vdFigure fig, bool showAll)
    {
        if (fig == null && !showAll) return;
        try
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            vdDoc.SetLayersVisibility(showAll ? "ALL" : fig.Layer.Name + ";" +
                SpecialLayers.XRefs.ToString(), true, m_DocCtrl.HSLayer, true);
            m_DocCtrl.DocDraw();
        }
        finally
        {
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
    }
    /// <summary>
    /// Collects each distinct layer once, in first-seen order, and keeps the names list parallel to
    /// the layers list.
    /// </summary>
    private void GetFiguresLayers(vdSelection sel, List<vdLayer> layersAffected, List<string> LayersNames)
    {
        foreach (vdFigure fig in sel)
            if (!layersAffected.Contains(fig.Layer))
            {
                layersAffected.Add(fig.Layer); LayersNames.Add(fig.Layer.Name);
            }
    }
    /// <summary>
    /// Each removal breaks out of the foreach and restarts the scan, so the collection is never
    /// changed mid-enumeration. The loop ends after a full pass that removes nothing. Deleted
    /// figures, and any figure not on a measurement, note, legend, rebar-table or grid layer, are
    /// dropped, and null is returned if none remain.
    /// </summary>
    protected virtual vdSelection MoveSelection()
    {
        vdSelection GripSelection = exnExtensions.GetGripsCollection(vdDoc, false);
        bool hasDel = false;
        while (!hasDel)
        {
            hasDel = true;
            foreach (vdFigure fig in GripSelection)
                if (fig.Deleted || (!fig.Layer.IsMeasurementLayer() && !fig.Layer.LayerIs(SpecialLayers.Notes) &&
                    !fig.Layer.LayerIs(SpecialLayers.Legends) && !fig.Layer.LayerIs(SpecialLayers.RebarTables) &&
                    !fig.Layer.LayerIs(SpecialLayers.Grid)))
                { GripSelection.RemoveItem(fig); hasDel = false; break; }
        }
        if (GripSelection.Count == 0) return null;
        List<vdLayer> layersAffected = new List<vdLayer>();
        List<string> LayersNames = new List<string>();
        GetFiguresLayers(GripSelection, layersAffected, LayersNames);

        bool ptl = m_DocCtrl.bbiPolarTrackLock.Down;
        try
        {
            m_DocCtrl.SetPolarTrackMode(false, true);
            // Pushed and popped as a pair in finally; the handler added below is removed at the
            // same point.
            vdDoc.FreezeModifyEvents.Push(true);
            m_DocCtrl.SetAuxAction(true);
            // The hover tooltip logic is disabled so the "FromPoint" prompt stays visible.
            // MoveFigures_OnActionJobLoop switches the prompt to "ToPoint" once the library asks
            // for the transform.
            m_ControlTooltipInEvent = false;
            vdDoc.ToolTipText = ResourceMngr.GetStrRsrc("FromPoint");
            vdDoc.OnActionJobLoop += MoveFigures_OnActionJobLoop;
            // The undo action is created with the affected layers before CmdMove runs, and after
            // the move it is added to its own Actions list together with the layer names.
            IAction action = ActionsList.CreateAction(typeof(DrngMoveFiguresAction),
                new DrngActionParams()
                {
                    ParentActionsList = m_DocCtrl.ActionsList,
                    Proj = Proj,
                    DocId = new Guid(m_DocCtrl.SheetGID),
                    Layers = layersAffected
                });
            vdDoc.CommandAction.CmdMove(GripSelection, null, null);
            action.Actions.Add(action, LayersNames);
        }
        finally
        {
            m_DocCtrl.SetPolarTrackMode(ptl, false);
            vdDoc.FreezeModifyEvents.Pop();
            vdDoc.OnActionJobLoop -= MoveFigures_OnActionJobLoop;
            vdDoc.ToolTipText = "";
            m_ControlTooltipInEvent = true;
            m_DocCtrl.SetAuxAction(false);
        }
        vdDoc.ActiveLayOut.RefreshGraphicsControl(vdDoc.ActiveLayOut.ActiveActionRender.control);
        return GripSelection;
    }
    private void MoveFigures_OnActionJobLoop(object sender, object action, ref bool cancel)
    {
        if (action is ActionGetTranfromSelection)
            vdDoc.ToolTipText = ResourceMngr.GetStrRsrc("ToPoint");
    }
    /// <summary>
    /// Filters by a different layer set than MoveSelection: it keeps measured-region figures, drops
    /// grid figures, and does not check Deleted. It returns the collection even when empty, so
    /// callers test Count.
    /// </summary>
    private vdSelection GetSelectionForRotate() // For Rotate and Mirror
    {
        vdSelection GripSelection = exnExtensions.GetGripsCollection(vdDoc, false);
        bool hasDel = false;
        while (!hasDel)
        {
            hasDel = true;
            foreach (vdFigure fig in GripSelection)
                if (!fig.Layer.IsMeasurementLayer() && !fig.Layer.LayerIs(SpecialLayers.Notes) && 
                    !fig.Layer.LayerIs(SpecialLayers.MeasuredRegions) && 
                    !fig.Layer.LayerIs(SpecialLayers.RebarTables) &&
                    !fig.Layer.LayerIs(SpecialLayers.Legends))
                { GripSelection.RemoveItem(fig); hasDel = false; break; }
        }
        return GripSelection;
    }
    /// <summary>
    /// Interactive rotation prompts "BasePoint" and switches to "RotationAngle" when the library
    /// asks for the reference point. Unlike MoveSelection, it leaves polar tracking unchanged.
    /// </summary>
    public virtual vdSelection RotateSelection()
    {
        vdSelection GripSelection = GetSelectionForRotate();
        if (GripSelection.Count == 0) return null;
        List<vdLayer> layersAffected = new List<vdLayer>();
        List<string> LayersNames = new List<string>();
        GetFiguresLayers(GripSelection, layersAffected, LayersNames);
        try
        {
            vdDoc.FreezeModifyEvents.Push(true);
            m_DocCtrl.SetAuxAction(true);
            m_ControlTooltipInEvent = false;
            vdDoc.ToolTipText = ResourceMngr.GetStrRsrc("BasePoint");
            vdDoc.OnActionJobLoop += RotateFigures_OnActionJobLoop;
            IAction action = ActionsList.CreateAction(typeof(DrngRotateFiguresAction), new DrngActionParams()
            {
                ParentActionsList = m_DocCtrl.ActionsList,
                Proj = Proj,
                DocId = new Guid(m_DocCtrl.SheetGID),
                Layers = layersAffected
            });
            vdDoc.CommandAction.CmdRotate(GripSelection, null, null);
            action.Actions.Add(action, LayersNames);
        }
        finally
        {
            vdDoc.FreezeModifyEvents.Pop();
            vdDoc.OnActionJobLoop -= RotateFigures_OnActionJobLoop;
            vdDoc.ToolTipText = "";
            m_ControlTooltipInEvent = true;
            m_DocCtrl.SetAuxAction(false);
        }
        vdDoc.ActiveLayOut.RefreshGraphicsControl(vdDoc.ActiveLayOut.ActiveActionRender.control);
        return GripSelection;
    }
    private void RotateFigures_OnActionJobLoop(object sender, object action, ref bool cancel)
    {
        if (action is ActionGetRefPoint)
            vdDoc.ToolTipText = ResourceMngr.GetStrRsrc("RotationAngle");
    }
    /// <summary>
    /// Rotates about the midpoint of the selection's bounding box, with no user prompt. Clockwise
    /// uses -π/2 and counter-clockwise uses +π/2.
    /// </summary>
    public virtual vdSelection Rotate90(bool clockwise)
    {
        vdSelection GripSelection = GetSelectionForRotate();
        if (GripSelection.Count == 0) return null;
        List<vdLayer> layersAffected = new List<vdLayer>();
        List<string> LayersNames = new List<string>();
        GetFiguresLayers(GripSelection, layersAffected, LayersNames);
        try
        {
            vdDoc.FreezeModifyEvents.Push(true);
            IAction action = ActionsList.CreateAction(typeof(DrngRotateFiguresAction), new DrngActionParams()
            {
                ParentActionsList = m_DocCtrl.ActionsList,
                Proj = Proj,
                DocId = new Guid(m_DocCtrl.SheetGID),
                Layers = layersAffected
            });
            vdDoc.CommandAction.CmdRotate(GripSelection, GripSelection.GetBoundingBox().MidPoint,
                (clockwise ? -1 : 1) * Math.PI / 2);
            action.Actions.Add(action, LayersNames);
        }
        finally { vdDoc.FreezeModifyEvents.Pop(); }
        return GripSelection;
    }
    /// <summary>
    /// The mirror axis runs through the bounding-box midpoint and a second point 1 unit away along
    /// x (horizontally) or along y. For example, midpoint (5,3) with horizontally true gives an
    /// axis through (5,3) and (6,3).
    /// </summary>
    public virtual vdSelection Mirror(bool horizontally)
    {
        vdSelection GripSelection = GetSelectionForRotate();
        if (GripSelection.Count == 0) return null;
        List<vdLayer> layersAffected = new List<vdLayer>();
        List<string> LayersNames = new List<string>();
        GetFiguresLayers(GripSelection, layersAffected, LayersNames);
        try
        {
            vdDoc.FreezeModifyEvents.Push(true);
            gPoint pt = new gPoint(GripSelection.GetBoundingBox().MidPoint);
            if (horizontally) pt.x += 1; else pt.y += 1;
            IAction action = ActionsList.CreateAction(typeof(DrngMirrorFiguresAction), new DrngActionParams()
            {
                ParentActionsList = m_DocCtrl.ActionsList,
                Proj = Proj,
                DocId = new Guid(m_DocCtrl.SheetGID),
                Layers = layersAffected
            });
            vdDoc.CommandAction.CmdMirror(GripSelection, GripSelection.GetBoundingBox().MidPoint, pt, "");
            action.Actions.Add(action, LayersNames);
        }
        finally { vdDoc.FreezeModifyEvents.Pop(); }
        return GripSelection;
    }

    /// <summary>
    /// HandleSelect reads this to block right-click selection while a measurement is in progress.
    /// </summary>
    public virtual bool InMeasurement => false;

    /// <summary>
    /// DoGripMove uses this to decide which figures may have their grips dragged. A null figure or
    /// null layer returns false.
    /// </summary>
    private bool CanModifyFigure(vdFigure fig)
    {
        if (fig == null || fig.Layer == null) return false;
        return fig.Layer.IsMeasurementLayer() || fig.Layer.LayerIs(SpecialLayers.MeasuredRegions) || 
            fig.Layer.LayerIs(SpecialLayers.Regions) || fig.Layer.LayerIs(SpecialLayers.Legends) ||
            fig.Layer.LayerIs(SpecialLayers.Notes) || fig.Layer.LayerIs(SpecialLayers.RebarTables) ||
            fig.Layer.LayerIs(SpecialLayers.Grid);
    }
    public virtual bool FigIsModified(vdFigure fig, string propertyName)
    {
        return false;
    }
    protected virtual void ClientAdded() { }
    protected virtual void RemovingClient() { }

    /// <summary>
    /// Acts only on notification-manager messages whose Data is this instance: SenderAdded calls
    /// ClientAdded and SenderRemoved calls RemovingClient. The method returns true for every
    /// message.
    /// </summary>
    public bool HandleNotification(INotificationMessage message)
    {
        if (message is NotificationManagerNotificationMessage)
        {
            NotificationManagerNotificationMessage nmmessage =
                message as NotificationManagerNotificationMessage;
            if (nmmessage.Data == this) switch (nmmessage.Code)
                {
                    case NotificationManagerNotificationCode.SenderAdded:
                        ClientAdded();
                        break;
                    case NotificationManagerNotificationCode.SenderRemoved:
                        RemovingClient();
                        break;
                    default: break;
                }
            return true;
        }
        return true;
    }
}
