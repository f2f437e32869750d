/*
 * Extends the measurements tree with a Locked check-box column whose values are not stored in the
 * tree data. For measurement rows, a display-value handler asks the UI controller whether each
 * measurement is locked. A custom-draw handler suppresses that cell on all other row types. When
 * project view info changes for this project, the column is shown or hidden according to the
 * controller's EnableMeasurementsLock setting. The assign-measurement button is also forced
 * visible.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using HostServices;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using ObroRel;
using ObroRel.Drawing;
using ObroRel.Main;
using ObroRel.Actions.Project;
using DevExpress.XtraTreeList;
using ILVSLib;
using RsrcMngr;
using nmtxPluginDefinitions;
using nmtxPluginHost;

namespace ObroRel.InterfacesToApps.nmtx.PanelControls
{
    public class nmtxMsrmntsTreeCtrl : Msrmnts2dTreeCtrl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This flag stops repeated SetupTree calls from attaching the two tree handlers more than
        /// once, which would otherwise run each handler several times per cell.
        /// </summary>
        bool m_EventRegistered = false;

        /// <summary>
        /// The parameterless constructor only runs designer setup and never calls PrepareControls.
        /// </summary>
        public nmtxMsrmntsTreeCtrl() { InitializeComponent(); }

        public nmtxMsrmntsTreeCtrl(ObroRel.Main.ProjectUIController projUIController)
            : base(projUIController)
        {
            InitializeComponent();
            base.PrepareControls(bmMain, null, "nmtxExnMainFrm", false);
        }

        protected override void SetupTree()
        {
            base.SetupTree();

            if (!m_EventRegistered)
            {

                tlMain.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(tlMeasurements_CustomDrawNodeCell);
                tlMain.GetNodeDisplayValue += new GetNodeDisplayValueEventHandler(tlMeasurements_GetNodeDisplayValue);

                m_EventRegistered = true;
            }
        }

        protected override void SetButtonsVisibility()
        {
            // Until the buttons exist, it returns before the base logic, so SetBtnVisibility is
            // not reached.
            if (!ButtonsInitialized)
                return;

            base.SetButtonsVisibility();
            // This runs after the base sets its own visibility, so it overrides whatever the base
            // decided for this button.
            SetBtnVisibility("bbiAssignMeasurementToItems", true);
        }

        private void tlMeasurements_GetNodeDisplayValue(object sender, DevExpress.XtraTreeList.GetNodeDisplayValueEventArgs e)
        {
            // A node type that is not numeric becomes -1, which never matches the measurement row
            // type, so the cell keeps its value. The row key is parsed as a Guid to look up the
            // lock state.
            if (e.Column == tlcLocked && e.Node.GetValue(tlcNodeType).ToInt(-1) == (int)Msrmnts2d.Common.MSRMNTROWTYPE.RowType_Measurement)
                e.Value = ProjUIController.MeasurementIsLocked(new Guid(e.Node[tlMain.KeyFieldName].ToString()));
        }

        private void tlMeasurements_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            if (e.Column == tlcLocked)
                e.Handled = e.Node.GetValue(tlcNodeType).ToInt(-1) != (int)Msrmnts2d.Common.MSRMNTROWTYPE.RowType_Measurement;
        }

		public override bool HandleNotification(HostServices.INotificationMessage message)
		{
            // The base handles the message first, and this override returns true whatever the
            // message was.
            base.HandleNotification(message);

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage m = message as ProjectViewNotificationMessage;
                // Messages about other projects are ignored.
                if (m.ProjId == Proj.ProjGID)
                {
                    switch (m.Code)
                    {
                        case ProjectViewNotificationCode.ProjViewInfoChanged:
                            tlcLocked.OptionsColumn.ShowInCustomizationForm = ((ProjUIController as nmtxProjectUIController).EnableMeasurementsLock);
                            // Visibility is tied to the customization-form flag, so a disabled
                            // lock both hides the column and keeps it off the customization list.
                            tlcLocked.Visible = tlcLocked.OptionsColumn.ShowInCustomizationForm;

                            break;
                    }
                }
            }

            return true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        /// 

        DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit  riLocked;
        /// <summary>
        /// This is an unbound Boolean column, and its values come only from
        /// tlMeasurements_GetNodeDisplayValue.
        /// </summary>
        protected DevExpress.XtraTreeList.Columns.TreeListColumn tlcLocked;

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
            this.tlMain.Size = new System.Drawing.Size(355, 335);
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
            this.tlcLocked.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            this.tlcLocked.Visible = true;
            this.tlcLocked.VisibleIndex = 5;
            // 
            // riLocked
            // 
            this.riLocked.AutoHeight = false;
            this.riLocked.Name = "riLocked";
            // 
            // nmtxMsrmntsTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "nmtxMsrmntsTreeCtrl";
            this.Size = new System.Drawing.Size(355, 364);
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
