/*
 * Runs an interactive polyline pick on a drawing, shows its measured info in a dialog, then
 * deletes the polyline. For "AREA" the line is closed and area hatching is shown during picking.
 * While the pick runs, the drawing control switches to an auxiliary, recording state on the
 * MsrmntInfo layer with its own context menu, and the finally block restores the previous menu and
 * turns those modes off. Right mouse presses are cancelled while the action is active.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using HostServices;
using ObroRel.Project;
using ObroRel.Utilities;
using ObroRel.Common;
using ILVSLib;
using RsrcMngr;
using ObroRel.Data.Rebars;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.OperationsMode.Rebars;

namespace ObroRel.Project.Drawing
{
    /// <summary>
    /// Drawing action driven through IDrngAction; it keeps only the control, its menu and the last
    /// picked polyline.
    /// </summary>
    public class MsrmntInfo : IDrngAction
    {
        private IDrngControl m_DrngControl;
        private PopupMenu m_PopupMenu;
        public vdDocument vdDoc
        {
            get
            {
                return m_DrngControl.vdFrmdCtrl.BaseControl.ActiveDocument;
            }
        }
        /// <summary>
        /// Holds the polyline picked by the latest Execute; it is deleted once the info dialog
        /// closes.
        /// </summary>
        private vdPolyline m_Pl = null;
        public MsrmntInfo(IDrngControl drngControl)
        {
            m_DrngControl = drngControl;
            Init();
        }
        /// <summary>
        /// Builds the context menu of terminate, undo and arc commands, the arc item beginning a
        /// new group.
        /// </summary>
        private void Init()
        {
            m_PopupMenu = new PopupMenu(m_DrngControl.BarManager);
            m_PopupMenu.AddItem(BarMngr.GetItem(m_DrngControl.BarManager, BarMngrItem.bbiTerminateJob));
            m_PopupMenu.AddItem(BarMngr.GetItem(m_DrngControl.BarManager, BarMngrItem.bbiUndo));
            m_PopupMenu.AddItem(BarMngr.GetItem(m_DrngControl.BarManager, BarMngrItem.bbiDrawingArc)).BeginGroup = true;
            m_PopupMenu.BeforePopup += M_PopupMenu_BeforePopup;
        }
        /// <summary>
        /// Enables terminate job and show all layers each time the menu opens.
        /// </summary>
        private void M_PopupMenu_BeforePopup(object sender, CancelEventArgs e)
        {
            BarMngr.GetItem(m_DrngControl.BarManager, BarMngrItem.bbiTerminateJob).Enabled = true;
            BarMngr.GetItem(m_DrngControl.BarManager, BarMngrItem.bbiShowAllLayers).Enabled = true;
        }
        /// <summary>
        /// Returns false without showing a dialog when the polyline command fails; the finally
        /// block still restores the previous state.
        /// </summary>
        public bool Execute(string doWhat)
        {
            bool measureArea = doWhat == "AREA";

            PopupMenuBase popupMenu = m_DrngControl.BarManager.GetPopupContextMenu(m_DrngControl.vdFrmdCtrl);
            try
            {
                m_DrngControl.SetAuxAction(true);
                m_DrngControl.SetActiveLayer(vdDoc.GetLayer(SpecialLayers.MsrmntInfo, true));
                m_DrngControl.SetRecording(true);
                m_DrngControl.BarManager.SetPopupContextMenu(m_DrngControl.vdFrmdCtrl, m_PopupMenu);

                if (measureArea)
                    vdDoc.SetAreaHatch(vdDoc.ActiveLayer.PenColor, true);

                if (!vdDoc.CommandAction.CmdPolyLine(null))
                    return false;
                // The picked polyline is taken as the last entity added to the active layout.
                m_Pl = vdDoc.ActiveLayOut.Entities.Last as vdPolyline;
                if (measureArea)
                {
                    // Closing the polyline makes its info cover the enclosed area, not just an
                    // open path.
                    m_Pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
                    m_Pl.Update();
                    vdDoc.Redraw(true);
                }
            }
            finally
            {
                m_DrngControl.BarManager.SetPopupContextMenu(m_DrngControl.vdFrmdCtrl, popupMenu);
                m_DrngControl.SetRecording(false);
                m_DrngControl.SetAuxAction(false);
                if (measureArea)
                    vdDoc.ResetAreaHatch();
            }
            // Info is formatted with the sheet's decimal count; the polyline is deleted after the
            // modal dialog closes, leaving no temporary geometry.
            using (MsrmntInfoFrm msrmntInfoFrm = new MsrmntInfoFrm(Guid.Empty, m_Pl.GetInfo(vdDoc.DrawingPropsOfSheet(m_DrngControl.Proj).DecimalsNo)))
            {
                msrmntInfoFrm.ShowDialog();
                m_Pl.Delete();
            }
            return true;
        }
        
        /// <summary>
        /// Marks right presses as cancelled so they are not handled further, and returns true for
        /// every press.
        /// </summary>
        public bool HandleMouseDown(MouseEventArgs e, ref bool cancel)
        {
            if (e.Button == MouseButtons.Right)
                cancel = true;

            return true;
        }
    }
}
