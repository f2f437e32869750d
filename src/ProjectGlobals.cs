/*
 * Per-project helpers for the open drawing tabs and the WBS selection forms. Open documents are
 * found through the UI controller's DocsContainer, which reads as null while no UIController is
 * assigned. Through it the class retitles tabs, returns an editable document or collects open
 * sheets whose operation mode matches. The two WBS selection forms are obtained lazily from the
 * main-form operations and removed as notification clients when the project closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.Constants;
using VectorDraw.Geometry;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Utility;
using RsrcMngr;
using ILVSLib;
using ILVSLib.Colors;
using ilvsvdr;
using ILVSLib.DXF;
using HostServices;
using HostServices.Notifications;
using ExnXRefAttachFrmsIntrct;
using ObroRel.XtraTab;
using ObroRel.Project.Drawing;
using ObroRel.Main;
using ObroRel.Project;
using VectorDraw.Geometry.Snapping;
using MLAI;

namespace ObroRel
{
    public class ProjectGlobals
    {
        ProjectDomain m_Proj = null;

        public ProjectGlobals(ProjectDomain proj)
        {
            m_Proj = proj;
        }

        /// <summary>
        /// Null until the project has a UIController. UpdateDrawingTitle and GetOpenDoc check for
        /// that; GetOpenSheets requires it.
        /// </summary>
        XtraTab.toXtraTab DocsContainer { get { return m_Proj.UIController == null ? null : m_Proj.UIController.DocsContainer; } }
        WPsSelFrm m_WBSSel2dFrm = null;//Duplication WBS Control serves as a container with data to transfer for wpChecked event processing (the event processed for 2d and rebars sep)
        WPsSelFrm m_WBSSelRebarsFrm = null;
        /// <summary>
        /// Both forms are fetched once from the main-form operations and reused; a returned object
        /// that is not a WPsSelFrm leaves the field null.
        /// </summary>
        public WPsSelFrm WBSSel2dFrm { get { if (m_WBSSel2dFrm == null) m_WBSSel2dFrm = m_Proj.m_MainFrmOps.GetWBSSel2dFrm(m_Proj) as WPsSelFrm; return m_WBSSel2dFrm; } }
        public WPsSelFrm WBSSelRebarsFrm { get { if (m_WBSSelRebarsFrm == null) m_WBSSelRebarsFrm = m_Proj.m_MainFrmOps.GetWBSSelRebarsFrm(m_Proj) as WPsSelFrm; return m_WBSSelRebarsFrm; } }

        public void CloseProject()
        {
            NotificationsManager.RemoveNotificationClient(m_WBSSel2dFrm);
            NotificationsManager.RemoveNotificationClient(m_WBSSelRebarsFrm);
        }

        /// <summary>
        /// flag is either a ";"-separated token string carrying MeasurementGid or a bare GID. When
        /// neither yields a non-empty GID, null is returned; otherwise the layer is found by its
        /// MSRMNTGID extended property.
        /// </summary>
        public vdLayer GetMeasurementLayer(vdDocument doc, string flag)
        {
            Guid msrmntgid = ilLIB.GetGuid(ilLIB.ReadToken("MeasurementGid", flag, ";"));
            if (msrmntgid == Guid.Empty) msrmntgid = ilLIB.GetGuid(flag);
            if (msrmntgid == Guid.Empty) return null;

            vdLayer layer = doc.GetLayerOnXProp(MeasurementLayerData.MSRMNTGID.ToString(), msrmntgid.ToString());
            return layer;
        }
        /// <summary>
        /// An empty title or a sheet without an open tab changes nothing.
        /// </summary>
        public void UpdateDrawingTitle(string title, string sheetGID)
        {
            if (DocsContainer == null || title == "") return;
            XtraTabPage page = DocsContainer.FormIsOpen(sheetGID);
            if (page != null) page.Text = title;
        }
        /// <summary>
        /// Returns the document only when its tab is open and the form is not read-only; otherwise
        /// it returns null.
        /// </summary>
        public vdDocument GetOpenDoc(string docGID)
        {
            XtraTabPage page = DocsContainer==null ? null: DocsContainer.FormIsOpen(docGID);

            if (page != null)
            {
                ContainerControl cc = DocsContainer.FormInTabPage(page);
                if (cc is DocCtrl && !(cc as DocCtrl).FrmIsReadOnly)
                    return (cc as DocCtrl).vdDoc;
            }
            return null;
        }

        /// <summary>
        /// Document modes are compared as bit flags. A document is included when its mode shares
        /// any bit with dm: with dm 0b011, a document at 0b010 is kept and one at 0b100 is skipped.
        /// With lockedSheetsOnly set, read-only forms are excluded.
        /// </summary>
        public List<vdDocument> GetOpenSheets(DrawingOperationMode dm, bool lockedSheetsOnly = false)
        {
            List<vdDocument> docs = new List<vdDocument>();
            for (int i = 0; i< DocsContainer.TabPages.Count; i++)
            {
                ContainerControl cc = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]);
                if (cc is DocCtrl && (!lockedSheetsOnly || !(cc as DocCtrl).FrmIsReadOnly))
                {
                    //it is improtant to differentiate between this dm as knowen in UI and the real in database:
                    //drawing closing is caused by confirned dm change event induced from compoenet controlling toolbar panes, so
                    //doc containing measurements of dm type shall be closed aswell
                    DrawingOperationMode currDm = (cc as DocCtrl).vdDoc.OperationMode();
                    if ((currDm & dm) != 0)
                        docs.Add((cc as DocCtrl).vdDoc);
                }
            }
            return docs;
        }
    }
}
