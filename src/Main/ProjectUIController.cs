/*
 * Builds the docked side panels of a project view and ties them to the tabbed drawing documents.
 * The constructor creates a DockManager on the main form and adds the panels as tabs of one
 * top-level container. It then restores the last active tab from saved settings and registers for
 * notifications; SetPanels later shows or hides panels for a project type. Activating a tab builds
 * its tree control on first use, broadcasts the change and hides document tabs whose operation
 * mode does not suit the panel. The class also saves panel sizes and the active tab, opens sheets
 * into tabs, marks one document as the source for pasting measurements and sums values over
 * visible measurement layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using HostServices;
using HostServices.Notifications;
using System.Data;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using ILStandardLIB;
using ObroRel.Data;
using System.Linq;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Actions;
using Microsoft.Win32;
using ILVSLib;
using ObroRel.OperationsMode;
using Licensing;
using RsrcMngr;
using DevExpress.Utils.Menu;
using Extensions;
using ObroRel.InterfacesToApps;
using ObroRel.Project.PanelControls;
using ObroRel.Project;
using ObroRel.Drawing;
using DevExpress.XtraTab;
using System.ServiceModel;
using ObroRel.XtraTab;

namespace ObroRel.Main
{
    public class ProjectUIController : INotificationClient
    {
        /// <summary>
        /// Setting value name that SetActivePanel writes the active tab's panel name under and that
        /// CreatePanels reads back at startup.
        /// </summary>
        private const string DockPanelActiveChild = "DockPanelActiveChild";

        /// <summary>
        /// The constructor assigns this before Init runs, and every loop over open documents reads
        /// through it.
        /// </summary>
        public toXtraTab DocsContainer { get; set; }

        public bool IsDrawing
        {
            // True only while a document is current and its control reports a running drawing
            // command. Tab switching and project closing are refused in that state.
            get { return CurDocCtrl != null && CurDocCtrl.IsDrawing; }
        }

        public vdDocument CurDoc
        {
            get { return CurDocCtrl == null ? null : CurDocCtrl.vdDoc; }
        }

        public DocCtrl CurDocCtrl
        {
            // The current document is the control in the selected tab; the cast yields null when
            // that control is not a DocCtrl.
            get { return DocsContainer.FormInTabPage(DocsContainer.SelectedTabPage) as DocCtrl; }
        }

        public bool CurDocIsEditable
        {
            // With no current document this reports editable, so callers that need a document must
            // also check CurDoc, as CanPaste does.
            get { return CurDocCtrl == null || !CurDocCtrl.FrmIsReadOnly; }
        }

        public ProjectDomain Proj
        {
            get { return m_Proj; }
        }

        private OperationModeBase CurOperationModeBase
        {
            get { return CurDocCtrl == null ? null : CurDocCtrl.DrngOperations; }
        }

        public Guid OperationId
        {
            get { return this.m_OperationId; }
        }

        public bool CanPaste
        {
            get
            {
                // Pasting needs a marked source document, a current target document and a target
                // that is not read-only.
                if (CopyMeasurementsFrom == null || CurDoc == null || !CurDocIsEditable)
                    return false;

                DrawingOperationMode fromDom = CopyMeasurementsFrom.vdDoc.OperationMode();
                // The source mode must suit the active panel. Quantity measurements cannot be
                // pasted while the rebars panel is active, and Reinforcement measurements only
                // while it is.
                if ((fromDom == DrawingOperationMode.Quantity && (ActivePanel == ProjectPanel.dpRebars)) || (fromDom == DrawingOperationMode.Reinforcement && (ActivePanel != ProjectPanel.dpRebars)))
                    return false;

                // Source and target must be different documents with the same operation mode; for
                // example, a Quantity source with a Reinforcement target yields false.
                return CopyMeasurementsFrom != CurDocCtrl  && fromDom == CurDoc.OperationMode();
            }
        }


        protected ProjectDomain m_Proj = null;
        /// <summary>
        /// Owns every project panel; created in Init and cleared in OnCloseProject.
        /// </summary>
        public DockManager m_dmProj = null;
        private Guid m_OperationId = Guid.Empty;
        /// <summary>
        /// Cache behind the Container property. It is set back to null whenever the panel layout
        /// changes, so the top-level panel is looked up again.
        /// </summary>
        private DockPanel m_Container = null;
        /// <summary>
        /// Last panel made active; its name is sent to uncheck its button, and it is reselected
        /// when a tab switch is refused during drawing.
        /// </summary>
        private DockPanel m_PrevPanel = null;
        private ProjectPanel m_ProjPanels = ProjectPanel.dpNone;

        /********************************************************************************************************************************/
        public ProjectUIController(Guid operationId, ProjectDomain proj, toXtraTab docsContainer, ProjectPanel projPanels)
        {
            // Proj must be set before Init, because CreatePanels reads Proj.ProjType and
            // SetActivePanel reads Proj.ProjGID. The client registers only after the panels exist.
            this.m_OperationId = operationId;
            this.m_Proj = proj;
            m_ProjPanels = projPanels;
            DocsContainer = docsContainer;
            Init(projPanels);
            NotificationsManager.AddNotificationClient(this);
        }

        /********************************************************************************************************************************/
        private void Init(ProjectPanel projPanels)
        {
            m_dmProj = new DockManager(ilLIB.MainForm);

            // The context menu of every panel is filtered so it never offers the float command.
            m_dmProj.PopupMenuShowing += M_dmProj_PopupMenuShowing;

            // Updates are suspended while panels are added and the saved width is applied, then
            // resumed together.
            m_dmProj.BeginUpdate();
            CreatePanels(projPanels);
            SetContainerWidth();
            m_dmProj.EndUpdate();
            // Docking and sizing handlers are attached after the layout is built. ResetContainer
            // then drops the cached container and wires ActiveChildChanged to whichever top-level
            // panel now holds the tabs.
            m_dmProj.StartDocking += dmexn_StartDocking;
            m_dmProj.EndDocking += M_dmProj_EndDocking;
            m_dmProj.EndSizing += dmexn_EndSizing;
            ResetContainer();
        }

        private void M_dmProj_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            var locRes = new DevExpress.XtraBars.Docking.DockManagerResXLocalizer();
            // The float item is matched by the localized caption from the DevExpress resource
            // localizer, so the match follows the current UI language; mi stays null when the item
            // is absent.
            DXMenuItem mi = (e.Menu as DXSubMenuItem).Items.Where(x => x.Caption == locRes.GetLocalizedString(DevExpress.XtraBars.Docking.DockManagerStringId.FloatMenuItem)).FirstOrDefault();
            if (mi != null)
                (e.Menu as DXSubMenuItem).Items.Remove(mi);
        }

        /********************************************************************************************************************************/
        private void ResetContainer()
        {
            // Removing the handler before adding it keeps it from being attached twice when this
            // runs more than once on the same panel.
            m_Container = null;
            Container.Options.ShowAutoHideButton = ilLIB.AppFlags.ShowAutoHideButton;
            Container.ActiveChildChanged -= dpexn_ActiveChildChanged;
            Container.ActiveChildChanged += dpexn_ActiveChildChanged;
        }

        /********************************************************************************************************************************/
        public void SetContainerWidth()
        {
            // The width is stored as a DWord with default 0, meaning none saved; only a positive
            // value is applied, otherwise the size set when the panels were created stays.
            int width = (int)ILStandardLIB.ilStandardLIB.ReadSetting(Container.CtrlRegKey("Extraxion"), ilLIB.DockPanelWidth, 0, RegistryValueKind.DWord);
            if (width > 0)
                Container.Width = width;
        }

        /********************************************************************************************************************************/
        private void SetContainerFloatSize()
        {
            // Nothing to size while the container is docked.
            if (Container.FloatForm == null)
                return;

            // Any failure while reading or parsing leaves the float form size as it was, because
            // the catch swallows it.
            try
            {
                string floatSize = (string)ILStandardLIB.ilStandardLIB.ReadSetting(Container.CtrlRegKey("Extraxion"), ilLIB.FloatSize, "", RegistryValueKind.String);
                if (!string.IsNullOrEmpty(floatSize))
                {
                    // The saved text is a Size string written by dmexn_EndSizing, such as
                    // "{Width=300, Height=200}". Stripping spaces and braces and turning commas
                    // into semicolons gives "Width=300;Height=200", and the Width and Height
                    // tokens are then read from that list.
                    floatSize = floatSize.Replace(" ", "").Replace("{", "").Replace("}", "").Replace(",", ";");
                    Container.FloatForm.Width = floatSize.ReadToken("Width", ";").toInt();
                    Container.FloatForm.Height = floatSize.ReadToken("Height", ";").toInt();
                }
            }
            catch { }
        }

        /********************************************************************************************************************************/
        protected bool SetActivePanel(DockPanel panel, bool setActive = true)
        {
            // A missing or hidden panel cannot become active. Returning false lets CreatePanels
            // try the next candidate in its fallback chain.
            if (panel == null || (panel.Visibility == DockVisibility.Hidden))
                return false;

            // Tells listeners to uncheck the previous panel's button; the name is empty when no
            // panel was active before.
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.UncheckPanelButton, m_Proj.ProjGID, m_PrevPanel == null ? "" : m_PrevPanel.Name));
            // A panel's first child holds nothing until a tree control is added, so each tree is
            // built only on first activation. The panel name selects the tree type.
            if (panel.Controls[0].Controls.Count == 0)
            {
                UserControl ctrl = null;
                if (panel.Name == ProjectPanel.dpMsrmnts.ToString())
                    ctrl = new Msrmnts2dTreeCtrl(this);
                else if (panel.Name == ProjectPanel.dpWBS.ToString())
                    ctrl = new WBSTreeCtrl(this);
                else if (panel.Name == ProjectPanel.dpRebars.ToString())
                    ctrl = new MsrmntsRebarsTreeCtrl(this);
                else if (panel.Name == ProjectPanel.dpMuMWBS.ToString())
                    ctrl = new MuMWBSTreeCtrl(this);
                else
                    ilLIB.ThrowExceptionSNH("Wrong panel");


                // Listeners are told that hide buttons are updating before the new tree is added
                // to the panel.
                NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.HideButtonsUpdating, Proj.ProjGID, null));
                ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
                panel.Controls.Add(ctrl);
            }

            // Broadcasts the new active panel name, scoped to this project's GID.
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.ActivePanelChanged, m_Proj.ProjGID, panel.Name));


            // dpexn_ActiveChildChanged passes false because the dock manager has already switched
            // the tab itself.
            if (setActive)
                m_dmProj.ActivePanel = panel;

            m_PrevPanel = panel;
            // The name is saved so CreatePanels can reopen the same tab next time.
            if (panel != null)
                ILStandardLIB.ilStandardLIB.SaveSetting(Container.CtrlRegKey("Extraxion"), DockPanelActiveChild, panel.Name, RegistryValueKind.String);

            return true;
        }

        /********************************************************************************************************************************/
        protected virtual void CreatePanels(ProjectPanel projPanels)
        {
            // The measurements panel is created first and docks on the left; the other panels join
            // it as tabs. The WBS panel also needs the licensed feature and the application flag.
            DockPanel panelMeasurements = (projPanels.PanelExists(ProjectPanel.dpMsrmnts)) ? AddPanel(ProjectPanel.dpMsrmnts.ToString(), null) : null;
            DockPanel panelWBS = (Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.WPs) && ilLIB.AppFlags.EnableWPs && projPanels.PanelExists(ProjectPanel.dpWBS)) ? AddPanel(ProjectPanel.dpWBS.ToString(), panelMeasurements) : null;
            DockPanel panelMuMWBS = (projPanels.PanelExists(ProjectPanel.dpMuMWBS)) ? AddPanel(ProjectPanel.dpMuMWBS.ToString(), panelMeasurements) : null;
            // Rebars tabs onto measurements or, without it, onto WBS; if neither exists, AddPanel
            // docks it on its own at the left.
            DockPanel panelRebars = (projPanels.PanelExists(ProjectPanel.dpRebars)) ? AddPanel(ProjectPanel.dpRebars.ToString(), (panelMeasurements != null) ? panelMeasurements : panelWBS) : null;

            // No panel was created, so there is nothing to order, show or activate.
            if (Container == null)
                return;

            // Records each tab's creation index in its Tag so that SetPanels can restore the order
            // through RestoreOrder.
            SaveOrder(Container);

            // The WBS panel shows only for ExtrAXIONManagement projects, MuMWBS only for
            // MassUnitManagement, and rebars only when the rebars module is licensed.
            if (panelWBS != null)
                panelWBS.Visibility = (Proj.ProjType == ProjectType.ExtrAXIONManagement) ? DockVisibility.Visible : DockVisibility.Hidden;

            if (panelMuMWBS != null)
                panelMuMWBS.Visibility = (Proj.ProjType == ProjectType.MassUnitManagement) ? DockVisibility.Visible : DockVisibility.Hidden;

            if (panelRebars != null)
                panelRebars.Visibility = (LicenseController.RebarsModuleActive) ? DockVisibility.Visible : DockVisibility.Hidden;

            // Restores the saved active tab. An empty or unknown name leaves dp null, and
            // SetActivePanel then returns false.
            var activeChild = (string)ILStandardLIB.ilStandardLIB.ReadSetting(Container.CtrlRegKey("Extraxion"), DockPanelActiveChild, "", RegistryValueKind.String);

            if (!string.IsNullOrEmpty(activeChild))
            {
                DockPanel dp = null;
                if (activeChild == ProjectPanel.dpWBS.ToString())
                    dp = panelWBS;
                else if (activeChild == ProjectPanel.dpMsrmnts.ToString())
                    dp = panelMeasurements;
                else if (activeChild == ProjectPanel.dpRebars.ToString())
                    dp = panelRebars;
                else if(activeChild == ProjectPanel.dpMuMWBS.ToString())
                    dp = panelMuMWBS;
                SetActivePanel(dp);
            }

            // Fallback order when nothing became active: WBS, then MuMWBS, then measurements, then
            // rebars. Each is skipped when missing or hidden.
            if (m_dmProj.ActivePanel == null)
                if (!SetActivePanel(panelWBS))
                    if (!SetActivePanel(panelMuMWBS))
                        if (!SetActivePanel(panelMeasurements))
                            SetActivePanel(panelRebars);
        }
        // ***************************************************************************************************************
        private void SaveOrder(DockPanel parentPanel)
        {
            // Tag holds the child index; for example, three tabs get tags 0, 1 and 2.
            for (int i = 0; i < parentPanel.Count; i++)
            {
                DockPanel dockPanel = parentPanel[i];
                dockPanel.Tag = i;
            }
        }
        // ***************************************************************************************************************
        private void RestoreOrder(DockPanel parentPanel)
        {
            // Получить все дочерние панели
            List<DockPanel> dockPanels = new List<DockPanel>();
            for (int i = 0; i < parentPanel.Count; i++)
            {
                DockPanel dockPanel = parentPanel[i];
                dockPanels.Add(dockPanel);
            }

            // отсортировать по индексу их
            dockPanels.Sort((d1, d2) => Comparer.Default.Compare(d1.Tag, d2.Tag));
            // Comparer.Default compares the boxed ints stored by SaveOrder, so every child must
            // carry such a Tag for the cast to work. For example, tags 2, 0, 1 sort to 0, 1, 2 and
            // each Index is reassigned to its recorded slot.
            dockPanels.ForEach(d => d.Index = (int)d.Tag);
        }
        /********************************************************************************************************************************/
        private void dpexn_ActiveChildChanged(object sender, DockPanelEventArgs e)
        {
            // While a drawing command runs, the switch is undone by reselecting the previous panel
            // and showing a warning. Otherwise the new tab is made current, document tabs are
            // filtered for it and the project buttons are refreshed.
            if (m_PrevPanel != e.Panel.ActiveChild && this.IsDrawing)
            {
                m_dmProj.ActivePanel = m_PrevPanel;
                ilLIB.MsgBoxRsrc("NoPageChangeDuringCommandExecution", false);
                return;
            }
            SetActivePanel(e.Panel.ActiveChild, false);
            SetDrawingsVisibility();
            HostServices.Notify.SetButtons(Proj.ProjGID);
        }

        /********************************************************************************************************************************/
        private void dmexn_EndSizing(object sender, EndSizingEventArgs e)
        {
            // Persists size by dock style: a floating panel saves its Size text, a left or right
            // dock saves its width, and a top or bottom dock saves its height, each under its own
            // value name.
            if (e.Panel.Dock == DockingStyle.Float)
                ILStandardLIB.ilStandardLIB.SaveSetting(Container.CtrlRegKey("Extraxion"), ilLIB.FloatSize, e.Panel.FloatSize.ToString(), RegistryValueKind.String);
            else if (e.Panel.Dock == DockingStyle.Left || e.Panel.Dock == DockingStyle.Right)
                ILStandardLIB.ilStandardLIB.SaveSetting(Container.CtrlRegKey("Extraxion"), ilLIB.DockPanelWidth, e.Panel.Width, RegistryValueKind.DWord);
            else if (e.Panel.Dock == DockingStyle.Top || e.Panel.Dock == DockingStyle.Bottom)
                ILStandardLIB.ilStandardLIB.SaveSetting(Container.CtrlRegKey("Extraxion"), ilLIB.DockPanelHeight, e.Panel.Height, RegistryValueKind.DWord);
        }

        /********************************************************************************************************************************/
        private void dmexn_StartDocking(object sender, DockPanelCancelEventArgs e)
        {
            // A tab cannot be dragged out on its own, so docking is cancelled. An auto-hidden
            // panel is made visible first; a drag that is not cancelled reapplies the saved float
            // size.
            if (e.Panel.IsTab)
                e.Cancel = true;
            else if (e.Panel.Visibility == DockVisibility.AutoHide)
                e.Panel.Visibility = DockVisibility.Visible;

            if (!e.Cancel)
                SetContainerFloatSize();
        }

        /********************************************************************************************************************************/
        private void M_dmProj_EndDocking(object sender, EndDockingEventArgs e)
        {
            // Reapplies the saved float size after docking; SetContainerFloatSize returns at once
            // when the container is not floating.
            SetContainerFloatSize();
        }

        /********************************************************************************************************************************/
        protected DockPanel AddPanel(string name, DockPanel containerPanel)
        {
            // Every panel starts docked left, and its Name is the ProjectPanel value's name that
            // GetPanel looks up later.
            DockPanel dockPanel = m_dmProj.AddPanel(DockingStyle.Left);
            dockPanel.Name = name;
            // The caption comes from the resource key name + ".Text" and falls back to the name.
            // An entry in the application's DockPanelText map overrides both.
            dockPanel.Text = ResourceMngr.rsrcGet(ViewMode.RsrcMainFrmName, dockPanel.Name + ".Text");
            if (string.IsNullOrEmpty(dockPanel.Text))
                dockPanel.Text = name;

            string texto = "";
            if (AppSpec.Flags.DockPanelText != null && AppSpec.Flags.DockPanelText.TryGetValue(name, out texto))
                dockPanel.Text = texto;

            dockPanel.Options.AllowFloating = false;
            dockPanel.Options.ShowCloseButton = false;

            // With a container the panel joins it as a tab; otherwise it becomes the standalone
            // left panel, 550 wide.
            if (containerPanel != null)
                dockPanel.DockAsTab(containerPanel);
            else
            {
                dockPanel.Dock = DockingStyle.Left;
                dockPanel.Size = new System.Drawing.Size(550, 50);
            }

            return dockPanel;
        }

        /********************************************************************************************************************************/
        private List<ProjectPanel> GetProjTypePanels(int projType, ref ProjectPanel activePanel)
        {
            // Builds the panel list for a project type and sets activePanel to that type's main
            // tree. An unknown type adds only rebars, when licensed, and leaves activePanel
            // unchanged. For example, MassUnitManagement with rebars licensed gives dpMsrmnts,
            // dpMuMWBS and dpRebars, with dpMuMWBS active.
            List<ProjectPanel> projectPanels = new List<ProjectPanel>();
            switch (projType)
            {
                case ProjectType.ExtrAXIONManagement:
                    projectPanels.Add(ProjectPanel.dpMsrmnts);
                    projectPanels.Add(ProjectPanel.dpWBS);
                    activePanel = ProjectPanel.dpWBS;
                    break;
                case ProjectType.MassUnitManagement:
                    projectPanels.Add(ProjectPanel.dpMsrmnts);
                    projectPanels.Add(ProjectPanel.dpMuMWBS);
                    activePanel = ProjectPanel.dpMuMWBS;
                    break;
            }

            if (LicenseController.RebarsModuleActive)
                projectPanels.Add(ProjectPanel.dpRebars);
            return projectPanels;
        }

        /********************************************************************************************************************************/
        public void SetPanels(int projType)
        {
            ProjectPanel activePanel = ProjectPanel.dpNone;
            var pp = GetProjTypePanels(projType, ref activePanel);


            // The handler is detached from the current container and the cache dropped, so the
            // visibility changes below do not run dpexn_ActiveChildChanged.
            m_dmProj.BeginUpdate();
            Container.ActiveChildChanged -= dpexn_ActiveChildChanged;
            m_Container = null;

            // дабы панели открывались в том же порядке, что и созданы
            foreach(ProjectPanel pg in Enum.GetValues(typeof(ProjectPanel)))
            {
                // Walks the panels in enum order; panels that were never created, such as WBS
                // without its license, are skipped by the null lookup.
                if (pg == ProjectPanel.dpNone || GetPanel(pg) == null)
                    continue;

                if (pp.IndexOf(pg) >= 0)
                {
                    var dp = GetPanel(pg);
                    dp.Visibility = DockVisibility.Visible;
                }
                else
                    GetPanel(pg).Visibility = DockVisibility.Hidden;
            }

            // Container is resolved again after the visibility changes, and its tabs are put back
            // in the order recorded by SaveOrder.
            RestoreOrder(Container);
            
            Container.Options.ShowAutoHideButton = ilLIB.AppFlags.ShowAutoHideButton;

            Container.ActiveChildChanged += dpexn_ActiveChildChanged;
            SetContainerWidth();
            m_dmProj.EndUpdate();
            // Activation runs after EndUpdate. For an unknown type activePanel stays dpNone, no
            // panel has that name, and nothing is activated.
            SetActivePanel(GetPanel(activePanel));
        }

        /********************************************************************************************************************************/
        private DockPanel GetPanel(ProjectPanel dp)
        {
            // Looks up by the enum name that AddPanel gave the panel; SetPanels relies on a null
            // result for panels never created.
            return m_dmProj.Panels[dp.ToString()];
        }

        /********************************************************************************************************************************/
        protected MainCtrl GetPanelControl(ProjectPanel dp)
        {
            // The cast yields null when the panel's first child is not a MainCtrl.
            return GetPanel(dp).Controls[0] as MainCtrl;
        }


        public void OnCloseProject()
        {
            if (m_dmProj != null)
            {
                // Removes every panel, then processes pending window messages before the caller
                // continues.
                m_dmProj.Clear();
                System.Windows.Forms.Application.DoEvents();
            }
        }

                
        public bool OnProjectClosing()
        {
            // With no project, closing is allowed. While a drawing command runs, closing is
            // refused with a message.
            if (Proj == null)
                return true;

            if (IsDrawing)
            {                
                ilLIB.MsgBoxRsrc("TerminateMeasurementCommandBeforeExecutingCommand", false);
                return false;
            }

            return true;
        }


        /********************************************************************************************************************************/
        public bool IsOnActivePanel(Control ctrl)
        {
            // Walks up the parents to the nearest dock panel and is true only when that panel is
            // the container's active tab. It returns false when there is no dock panel ancestor.
            while (ctrl != null)
            {
                if (ctrl is DockPanel)
                    return Container.ActiveChild == (ctrl as DockPanel);
                ctrl = ctrl.Parent;
            }
            return false;
        }

        /********************************************************************************************************************************/
        private void SetDocCtrl4CopyMeasurements()
        {
            // Makes the current document the only copy source: its flag is set true and every
            // other DocCtrl tab's flag is set false.
            for (int i = 0; i < DocsContainer.TabPages.Count; i++)
            {
                var ctrlFrame = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]);
                if (ctrlFrame is DocCtrl)
                    (ctrlFrame as DocCtrl).CopyFormVisibleMeasurements = (ctrlFrame == CurDocCtrl);
            }
        }

        /********************************************************************************************************************************/
        public DocCtrl CopyMeasurementsFrom
        {
            get
            {
                // The first flagged tab is the source; null means nothing is marked, which makes
                // CanPaste false.
                for (int i = 0; i < DocsContainer.TabPages.Count; i++)
                {
                    var ctrlFrame = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]);
                    if (ctrlFrame is DocCtrl && (ctrlFrame as DocCtrl).CopyFormVisibleMeasurements)
                        return ctrlFrame as DocCtrl;
                }
                return null;
            }
        }

        /********************************************************************************************************************************/
        public void PasteMeasurements(bool clearMsrmntFigures)
        {
            // The project's drawings management copies from the marked source into the current
            // document; clearMsrmntFigures is passed through unchanged.
            if (CurDocCtrl != null)
                Proj.ProjectDrawingsManagement.PasteMeasurements(CopyMeasurementsFrom, CurDocCtrl, clearMsrmntFigures);
        }

        /********************************************************************************************************************************/
        public void CopyVisible()
        {
            // Buttons are refreshed after marking so that the paste state reflects the new source.
            if (CurDocCtrl != null)
            {
                SetDocCtrl4CopyMeasurements();
                HostServices.Notify.SetButtons(Proj.ProjGID);
            }
        }

        /********************************************************************************************************************************/
        public void SumVisibleMeasurements(DataTable msrmntsTable, string valueField)
        {
            // Adds valueField over the rows whose MSRMNTGID matches a non-frozen measurement
            // layer; for example, visible layers with values 2.5 and 4 show Total=6.5. The message
            // is shown after the finally, so it reads 0 when no document is open.
            double total = 0;
            var actualCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (CurDoc != null)
                {
                    foreach (vdLayer lay in CurDoc.Layers)
                    {
                        if (!lay.IsFrozen() && lay.IsMeasurementLayer())
                        {
                            DataRow[] msrmntRows = msrmntsTable.Select(string.Format("MSRMNTGID = '{0}'", lay.MeasurementGID()));
                            foreach (DataRow msrmntRow in msrmntRows)
                                total += msrmntRow[valueField].ToString().ToDoubleV2();
                        }
                    }
                }
            }
            finally
            {
                Cursor.Current = actualCursor;
            }

            MessageBox.Show(string.Format("Total={0}", total));
        }

        /********************************************************************************************************************************/
        public void ClearUndoLists(Guid drawingId)
        {
            for (int i = 0; i < DocsContainer.TabPages.Count; i++)
            {
                var ctrlFrame = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]) as DocCtrl;
                // Guid.Empty clears the undo lists of every open drawing; any other id clears only
                // the tabs whose drawing GID matches.
                if (ctrlFrame != null && (drawingId == Guid.Empty || drawingId == new Guid(ctrlFrame.vdDoc.DrawingGID())))
                    ctrlFrame.ActionsList.Clear();
            }
        }

        /********************************************************************************************************************************/
        public OpeningSheetResult OpenSheet(string sheetGID, bool IsNew = false, DrawingOperationMode dom = DrawingOperationMode.None)
        {
            OpeningSheetResult retVal;

            // The empty-GUID string never opens anything.
            if (sheetGID == Guid.Empty.ToString())
                return OpeningSheetResult.osrNotOpened;

            // A sheet already in a tab is only brought forward; otherwise it is loaded into a new
            // tab.
            DevExpress.XtraTab.XtraTabPage xPage = DocsContainer.FormIsOpen(sheetGID);
            if (xPage == null)
            {
                // Subclasses can override this hook, which runs before loading; the base version
                // does nothing.
                CheckResources();
                DocCtrl docCtrl = null;
                string drawingGID = "";
                var actualCursor = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Exactly one sheet row must match; anything else throws and falls into the
                    // cleanup below.
                    DataRow[] rows = Proj.Sheets.Select(string.Format("{0} = '{1}'", SheetDataNames.SheetGID, sheetGID));

                    if (rows.Length != 1)
                        ilLIB.ThrowExceptionSNH("Doc not found -1");

                    // When a mode is requested and the sheet has another mode, it is not opened;
                    // the finally still restores the cursor.
                    if (dom != DrawingOperationMode.None && Convert.ToInt32(rows[0][SheetDataNames.DRNGOperationMode]) != (int)dom)
                        return OpeningSheetResult.osrNotOpened;

                    // The drawing GID is read before the control is built, so that the catch can
                    // unlock the sheet only once the GID is known.
                    drawingGID = rows[0][SheetDataNames.DrawingGID].ToString();

                    // Order: create the control, set its title and operation mode, add it as a
                    // tab, then call AfterLoad before announcing SheetOpened.
                    docCtrl = new DocCtrl(Proj, sheetGID, IsNew);
                    docCtrl.Text = rows[0][SheetDataNames.SheetTitle].ToString();
                    docCtrl.InitOperationMode(rows[0][SheetDataNames.DRNGOperationMode].ToString().ObjectToEnum<DrawingOperationMode>());
                    xPage = DocsContainer.AddUserControl(docCtrl, "");
                    docCtrl.AfterLoad();

                    xPage.ShowCloseButton = DevExpress.Utils.DefaultBoolean.True;

                    retVal = OpeningSheetResult.osrOpened;
                    NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.SheetOpened, Proj.ProjGID, new SheetSpecNtfMsg() { DocCtrl = docCtrl }));
                }
                catch (Exception Ex)
                {
                    // On failure the sheet is unlocked if its drawing GID was read, any partly
                    // added tab is removed, the control is disposed and the error is reported.
                    if (drawingGID != "")
                        Proj.Services.UnLockSheet(Proj.ProjGID, new Guid(drawingGID), new Guid(sheetGID));

                    if ((xPage = DocsContainer.FormIsOpen(sheetGID)) != null)
                    {
                        ContainerControl ctrlFrame = DocsContainer.FormInTabPage(xPage);
                        if (ctrlFrame != null)
                        {
                            xPage.Controls.Remove(ctrlFrame);
                            DocsContainer.TabPages.Remove(xPage);
                        }
                    }
                    if (docCtrl != null)
                        docCtrl.Dispose();
                    ilLIB.HandleExceptions(Ex, true, true);
                    retVal = OpeningSheetResult.osrNotOpened;
                }
                finally
                {
                    Cursor.Current = actualCursor;
                }
            }
            else
            {
                // An already current sheet returns osrIsCurrent. Otherwise its tab is shown, and
                // the notification carries the selected tab's control when that tab holds exactly
                // one control.
                if (DocsContainer.FormInTabPage(xPage) == CurDocCtrl)
                    retVal = OpeningSheetResult.osrIsCurrent;
                else
                {
                    DocsContainer.ShowPage(sheetGID);
                    retVal = OpeningSheetResult.osrMadeCurrent;
                    DocCtrl dc = null;
                    if (DocsContainer.SelectedTabPage != null && DocsContainer.SelectedTabPage.Controls.Count == 1)
                        dc = DocsContainer.SelectedTabPage.Controls[0] as DocCtrl;
                    NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.SheetMadeCurrent, Proj.ProjGID, new SheetSpecNtfMsg() { DocCtrl = dc }));
                }
            }

            return retVal;
        }

        // **********************************************************************************
        public virtual bool MeasurementIsLocked(Guid msrmntGID) 
        {
            // In the base class no measurement is locked; subclasses override this to supply lock
            // state.
            return false;
        }
        
        // **********************************************************************************
        private void SetLockedMeasurementLayers(vdDocument doc)
        {
            // Sets each measurement layer's Lock flag from MeasurementIsLocked, using the layer's
            // measurement GID.
            if (doc == null)
                return;
            foreach (vdLayer lay in doc.Layers)
            {
                if (lay.IsMeasurementLayer())
                {
                    lay.Lock = MeasurementIsLocked(new Guid(lay.MeasurementGID()));
                }
            }
        }
        
        /********************************************************************************************************************************/
        protected virtual void RefreshLocked(bool updateDocs)
        {
            // With updateDocs false the base does nothing; MsrmntChanged passes false, so only
            // overrides react to it.
            if (updateDocs)
            {
                foreach (XtraTabPage xtp in DocsContainer.TabPages)
                {
                    ContainerControl ctrlFrame = DocsContainer.FormInTabPage(xtp);
                    if (ctrlFrame is DocCtrl)
                        SetLockedMeasurementLayers((ctrlFrame as DocCtrl).vdDoc);
                }
            }
        }

        /********************************************************************************************************************************/
        protected virtual void CheckResources()
        {

        }


        
        /********************************************************************************************************************************/
        private void SetDrawingsVisibility()
        {
            // The measurements panel shows only Quantity drawings, the rebars panel only
            // Reinforcement drawings, and other panels show every drawing; updates are batched
            // between Begin and EndUpdate.
            DocsContainer.BeginUpdate();
            for (int i = 0; i < DocsContainer.TabPages.Count; i++)
            {
                ContainerControl ctrlFrame = DocsContainer.FormInTabPage(DocsContainer.TabPages[i]);
                if (ctrlFrame is DocCtrl)
                {
                    vdDocument doc = (ctrlFrame as DocCtrl).vdDoc;
                    if (ActivePanel == ProjectPanel.dpMsrmnts)
                        DocsContainer.TabPages[i].PageVisible = doc.OperationMode() == DrawingOperationMode.Quantity;
                    else if (ActivePanel == ProjectPanel.dpRebars)
                        DocsContainer.TabPages[i].PageVisible = doc.OperationMode() == DrawingOperationMode.Reinforcement;
                    else
                        DocsContainer.TabPages[i].PageVisible = true;
                }
            }
            DocsContainer.EndUpdate();
        }

        public ProjectPanel ActivePanel
        {
            get
            {
                // Maps the active tab's name back to the enum value with the same name; dpNone
                // when no tab is active or no name matches.
                var ap = Container.ActiveChild;
                if (ap != null)
                {
                    string panelName = ap.Name;
                    foreach (ProjectPanel dp in Enum.GetValues(typeof(ProjectPanel)))
                        if (dp.ToString() == panelName)
                            return dp;
                }
                return ProjectPanel.dpNone;
            }
        }

        private DockPanel Container
        {
            get
            {
                // With a single panel, that panel is the container; otherwise the first visible
                // panel without a parent is used. If none is found the cache stays null and the
                // lookup repeats on the next access.
                if (m_Container == null)
                {
                    if (m_dmProj.Panels.Count==1)
                        m_Container = m_dmProj.Panels[0];
                    else
                        foreach (DockPanel dp in m_dmProj.Panels)
                            if (dp.ParentPanel == null && dp.Visibility == DockVisibility.Visible)
                            {
                                m_Container = dp;
                                break;
                            }
                }
                return m_Container;
            }
        }
        #region INotificationClient Members

        public bool HandleNotification(INotificationMessage message)
        {
            // A RequestClose from the project domain unregisters this client; view messages are
            // handled only when they carry this project's GID.
            if (message is ProjectDomainNotificationMessage)
            {
                if ((message as ProjectDomainNotificationMessage).Code == ProjectDomainNotificationCode.RequestClose)
                        NotificationsManager.RemoveNotificationClient(this);
            }
            else if (message is ProjectViewNotificationMessage)
            {
                var pvNotificationMessage = message as ProjectViewNotificationMessage;
                if (pvNotificationMessage.ProjId == this.Proj.ProjGID)
                {
                    switch (pvNotificationMessage.Code)
                    {
                        // Both codes open the measurement editor of the current document's
                        // operation mode, using Data as the measurement id text.
                        case ProjectViewNotificationCode.LaunchMeasurementDlg:
                        case ProjectViewNotificationCode.EditMsrmnt:
                            if (CurOperationModeBase != null)
                                CurOperationModeBase.EditMeasurement(pvNotificationMessage.Data.ToString(), null);
                            break;
                        // A newly made sheet gets its measurement layer locks applied.
                        case ProjectViewNotificationCode.SheetMade:
                            if (pvNotificationMessage.Data is DocCtrl)
                                SetLockedMeasurementLayers((pvNotificationMessage.Data as DocCtrl).vdDoc);
                            break;
                        case ProjectViewNotificationCode.MsrmntChanged:
                            RefreshLocked(false);
                            break;
                        // The sheet is opened with IsNew set to true.
                        case ProjectViewNotificationCode.pdncOpenSheetInEditor:
                            OpenSheet(pvNotificationMessage.Data.ToString(), true);
                            break;
                    }
                }
            }
            // Every message reports true, whether or not it was handled.
            return true;
        }

        #endregion
    }
}
