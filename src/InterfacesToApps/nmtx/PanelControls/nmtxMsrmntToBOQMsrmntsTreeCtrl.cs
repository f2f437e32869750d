/*
 * Shows the measurements tree for the measurements-to-BOQ view with multi-select, a Locked check
 * column and drag of the selected measurements. A left-button press records what was hit, and a
 * later move while the button is held starts a copy drag. The drag carries the text "EXN="
 * followed by the comma-joined GIDs from GetSelectedMeasurements. GetSelectedMeasurements collects
 * the measurement nodes from the selection and the focused node. A lockable-status notification
 * for this project shows or hides the Locked column according to the controller's
 * EnableMeasurementsLock.
 */
using ObroRel.Main;
using ObroRel.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using mum;
using mum.Properties;
using nmtxHost;

namespace ObroRel.InterfacesToApps.nmtx.PanelControls
{
    /// <summary>
    /// Measurements grid
    /// </summary>
    public class nmtxMsrmntToBOQMsrmntsTreeCtrl : Msrmnts2dTreeCtrl
    {
        /// <summary>
        /// Check column bound to the Locked field; HandleNotification sets both its visibility and
        /// its presence in the customization form.
        /// </summary>
        protected TreeListColumn tlcLocked;
        RepositoryItemCheckEdit riLocked;

        private bool m_EventRegistered = false;
        /// <summary>
        /// Hit info of the last left-button press, which MouseMove reads to decide whether the drag
        /// began on a cell.
        /// </summary>
        private TreeListHitInfo m_DragStartHitInfo = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public nmtxMsrmntToBOQMsrmntsTreeCtrl()
        {
            // Skips PrepareControls, so the bar manager is not prepared through this constructor.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projUIController">parent project UIController</param>
        public nmtxMsrmntToBOQMsrmntsTreeCtrl(ProjectUIController projUIController)
            : base(projUIController)
        {
            InitializeComponent();
            base.PrepareControls(bmMain, null, ViewMode.RsrcMainFrmName, false);
        }

        /// <summary>
        /// Setup the tree
        /// </summary>
        protected override void SetupTree()
        {
            base.SetupTree();
            // Multi-select is turned on every time the tree is set up, so that Selection can hold
            // several measurements for one drag or BOQ update.
            tlMain.OptionsSelection.MultiSelect = true;
            if (!m_EventRegistered)
            {
                tlMain.MouseDown += new MouseEventHandler(tlMeasurements_MouseDown);
                tlMain.MouseMove += new MouseEventHandler(tlMeasurements_MouseMove);
                m_EventRegistered = true;
            }
        }

        /// <summary>
        /// Set  buttons
        /// </summary>
        /// <param name="prms">not used</param>
        protected override void SetButtons(object prms = null)
        {
            // Returns early until the buttons exist. Otherwise the base sets each button's state
            // first and this line then overrides one of them.
            if (!ButtonsInitialized) return;
            base.SetButtons(prms);
            // The assign-to-items button is always disabled here, whatever state the base gave it.
            SetBtnAbility("bbiAssignMeasurementToItems", false);
        }

        /// <summary>
        /// Record positional data
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Mouse event specification</param>
        private void tlMeasurements_MouseDown(object sender, MouseEventArgs e)
        {
            // Only left presses are recorded; other buttons leave the earlier hit info in place.
            if (e.Button == MouseButtons.Left)
                m_DragStartHitInfo = (sender as TreeList).CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
        }

        /// <summary>
        /// Initiate selected measurements drag
        /// </summary>
        /// <param name="sender">Event sender (TreeList)</param>
        /// <param name="e">Mouse event specification</param>
        private void tlMeasurements_MouseMove(object sender, MouseEventArgs e)
        {
            // The drag starts on the first move with the left button held, as long as the recorded
            // press landed on a cell.
            if (e.Button == MouseButtons.Left && m_DragStartHitInfo != null &&
                m_DragStartHitInfo.HitInfoType == HitInfoType.Cell)
            {
                Guid[] msrmntGIDs = GetSelectedMeasurements();
                String selectedMeasurements = "";
                // For example, two selected GIDs g1 and g2 give "g1,g2" and then "EXN=g1,g2". With
                // no measurements selected the payload is just "EXN=".
                foreach (Guid gid in msrmntGIDs) selectedMeasurements += 
					(selectedMeasurements == "" ? "" : ",") + gid.ToString();
                String fmt = "EXN=" + selectedMeasurements;
                (sender as TreeList).DoDragDrop(fmt, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// GIDs of selected meastements
        /// </summary>
        /// <returns>GIDs of selected meastements</returns>
        public Guid[] GetSelectedMeasurements()
        {
            List<Guid> msrmntGIDs = new List<Guid>();
            bool focusedNodeAdded = false;
            foreach (TreeListNode node in tlMain.Selection)
            {
                focusedNodeAdded = focusedNodeAdded || node == tlMain.FocusedNode;
                // Only nodes whose node type converts to 3 (0 is passed as the fallback) count as
                // measurements. new Guid throws FormatException if the id text is not in GUID
                // form.
                if (ilLIB.ToInt(node.GetValue(tlcNodeType), 0) == 3)
                    msrmntGIDs.Add(new Guid(node.GetValue(tlcId).ToString()));
            }
            // The focused node is added when it is a measurement but not part of Selection. The
            // flag set above keeps it from being added a second time.
            if (!focusedNodeAdded && tlMain.FocusedNode != null
                && ilLIB.ToInt(tlMain.FocusedNode.GetValue(tlcNodeType), 0) == 3)
                msrmntGIDs.Add(new Guid(tlMain.FocusedNode.GetValue(tlcId).ToString()));
            return msrmntGIDs.ToArray();
        }

        #region IProjectView implementation

        /// <summary>
        /// Handles notification - message may be ignored
        /// </summary>
        /// <param name="message">Notification message</param>
        /// <returns>True iff message process as intended</returns>
        public override bool HandleNotification(INotificationMessage message)
        {
            // The base handles the message first; its result is ignored, and this method returns
            // true in every case.
            base.HandleNotification(message);
            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage nMsg = message as ProjectViewNotificationMessage;
                // Notifications for other projects are ignored.
                if (nMsg.ProjId == Proj.ProjGID)
                    switch (nMsg.Code)
                    {
                        case ProjectViewNotificationCode.MeasurementLockableStatusChanged:
                            // Assumes the controller is an nmtxProjectUIController; the column's
                            // visibility follows the same flag as its presence in the
                            // customization form.
                            tlcLocked.OptionsColumn.ShowInCustomizationForm = (ProjUIController as nmtxProjectUIController).EnableMeasurementsLock;
                            tlcLocked.Visible = tlcLocked.OptionsColumn.ShowInCustomizationForm;
                            break;
                        default: break;
                    }
            }
            return true;
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlcLocked = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.riLocked = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLocked)).BeginInit();
            this.SuspendLayout();
            // 
            // tlcDescr
            // 
            this.tlcDescr.OptionsColumn.AllowEdit = false;
            this.tlcDescr.OptionsColumn.ReadOnly = true;
            // 
            // tlcValue
            // 
            this.tlcValue.OptionsColumn.AllowEdit = false;
            this.tlcValue.OptionsColumn.ReadOnly = true;
            // 
            // tlcClr
            // 
            this.tlcClr.OptionsColumn.AllowEdit = false;
            this.tlcClr.OptionsColumn.ReadOnly = true;
            // 
            // tlcNodeType
            // 
            this.tlcNodeType.OptionsColumn.AllowEdit = false;
            this.tlcNodeType.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcNodeType.OptionsColumn.ReadOnly = true;
            this.tlcNodeType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcParentId
            // 
            this.tlcParentId.OptionsColumn.AllowEdit = false;
            this.tlcParentId.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcParentId.OptionsColumn.ReadOnly = true;
            this.tlcParentId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcMsrmntType
            // 
            this.tlcMsrmntType.OptionsColumn.AllowEdit = false;
            this.tlcMsrmntType.OptionsColumn.ReadOnly = true;
            this.tlcMsrmntType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcUnit
            // 
            this.tlcUnit.OptionsColumn.AllowEdit = false;
            this.tlcUnit.OptionsColumn.ReadOnly = true;
            // 
            // tlcCategId
            // 
            this.tlcCategId.OptionsColumn.AllowEdit = false;
            this.tlcCategId.OptionsColumn.ReadOnly = true;
            // 
            // tlcCount
            // 
            this.tlcCount.OptionsColumn.AllowEdit = false;
            this.tlcCount.OptionsColumn.ReadOnly = true;
            // 
            // tlcLength
            // 
            this.tlcLength.OptionsColumn.AllowEdit = false;
            this.tlcLength.OptionsColumn.ReadOnly = true;
            // 
            // tlcArea
            // 
            this.tlcArea.OptionsColumn.AllowEdit = false;
            this.tlcArea.OptionsColumn.ReadOnly = true;
            // 
            // tlcVolume
            // 
            this.tlcVolume.OptionsColumn.AllowEdit = false;
            this.tlcVolume.OptionsColumn.ReadOnly = true;
            // 
            // tlcExpression
            // 
            this.tlcExpression.OptionsColumn.AllowEdit = false;
            this.tlcExpression.OptionsColumn.ReadOnly = true;
            // 
            // tlcComments
            // 
            this.tlcComments.OptionsColumn.AllowEdit = false;
            this.tlcComments.OptionsColumn.ReadOnly = true;
            // 
            // tlMain
            // 
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcLocked});
            this.tlMain.Location = new System.Drawing.Point(0, 29);
            this.tlMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riLocked});
            this.tlMain.Size = new System.Drawing.Size(366, 390);
            // 
            // bar1
            // 
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.RotateWhenVertical = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // tlcLocked
            // 
            this.tlcLocked.Caption = "Locked";
            this.tlcLocked.ColumnEdit = this.riLocked;
            this.tlcLocked.FieldName = "Locked";
            this.tlcLocked.Name = "tlcLocked";
            this.tlcLocked.Visible = true;
            this.tlcLocked.VisibleIndex = 5;
            // 
            // riLocked
            // 
            this.riLocked.AutoHeight = false;
            this.riLocked.Name = "riLocked";
            // 
            // nmtxMsrmntToBOQMsrmntsTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "nmtxMsrmntToBOQMsrmntsTreeCtrl";
            this.Size = new System.Drawing.Size(366, 419);
            ((System.ComponentModel.ISupportInitialize)(this.tlMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riVisible)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLocked)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
