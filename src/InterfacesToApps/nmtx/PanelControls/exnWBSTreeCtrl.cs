/*
 * Extends the WBS tree with a Locked check-box column, changes how unit text is displayed, and
 * adds its own node images. Measurement rows are recognised from the object-type column. Their
 * lock state is read from the UI controller by measurement id, and the Locked cell is not painted
 * on other rows. For WI rows, a unit value holding a token keyed by the controller's unit alias is
 * shown as that token's value. Grouping and BOQ-item images are loaded in SetupImages and then
 * picked per row in SetNodeImage. Handler attachment and the column's visibility on project view
 * changes work the same way as in the measurements tree control.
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
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using DevExpress.XtraTreeList;
using ILVSLib;
using RsrcMngr;
using nmtxPluginDefinitions;
using nmtxPluginHost;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace ObroRel.InterfacesToApps.nmtx.PanelControls
{
    public class nmtxWBSTreeCtrl : WBSTreeCtrl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These image indexes stay -1 until SetupImages looks them up.
        /// </summary>
        int m_nmtxBoqitem = -1;
        int m_nmtxGrouping = -1;
        /// <summary>
        /// This flag keeps repeated SetupTree calls from attaching the handlers more than once.
        /// </summary>
        bool m_EventRegistered = false;

        public nmtxWBSTreeCtrl() { InitializeComponent(); }

        public nmtxWBSTreeCtrl(ObroRel.Main.ProjectUIController projUIController)
            : base(projUIController)
        {
            InitializeComponent();
            // The extra buttons are added before PrepareControls runs with the bar manager.
            AddButtons();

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
            if (!ButtonsInitialized)
                return;

            base.SetButtonsVisibility();
            SetBtnVisibility("bbiAssignMeasurementToItems", true);
        }

        private void tlMeasurements_GetNodeDisplayValue(object sender, DevExpress.XtraTreeList.GetNodeDisplayValueEventArgs e)
        {
            // The lock state is looked up by the Guid parsed from the measurement id column, and
            // not from the tree key.
            if (e.Column == tlcLocked && e.Node.GetValue(tlcObjType).ToString().IsMeasurementRow())
                e.Value = ProjUIController.MeasurementIsLocked(new Guid(e.Node[tlcMSRMNTGID].ToString()));
            else if(e.Column == tlcWPUnit && e.Value != null && e.Value.ToString().TokenExists((ProjUIController as nmtxProjectUIController).m_UnitAlias, ";") && e.Node.GetValue(tlcObjType).ToString().IsWIRow())
                e.Value = e.Value.ToString().ReadToken((ProjUIController as nmtxProjectUIController).m_UnitAlias, ";");
        }

        private void tlMeasurements_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            if (e.Column == tlcLocked)
                e.Handled = !e.Node.GetValue(tlcObjType).ToString().IsMeasurementRow();
        }

        /// <summary>
        /// A null node gets no image. The else branches bind to the inner measurement test, so WI
        /// rows get the BOQ-item image and every other non-measurement row gets the grouping image.
        /// </summary>
        protected override void SetNodeImage(GetSelectImageEventArgs e)
        {
            if (e.Node != null)
                if (e.Node.GetValue(tlcObjType).ToString().IsMeasurementRow())
                {
                    // A type that is not numeric becomes 0, which falls outside 1–4. Measurement
                    // rows outside that range keep whatever image index the event already carried.
                    int type = e.Node.GetValue(tlcMSRMNTType).ToInt(0);
                    if(type >= 1 && type <= 4) e.NodeImageIndex = m_MeasurementImageId;
                }
                else if (e.Node.GetValue(tlcObjType).ToString().IsWIRow())
                    e.NodeImageIndex = m_nmtxBoqitem;
                else
                    e.NodeImageIndex = m_nmtxGrouping;
        }

        protected override void SetupImages()
        {
            base.SetupImages();
            ImageList imgList = bmMain.Images as ImageList;

            // Both images are loaded into the bar manager's image list, and their indexes are then
            // found by key. IndexOfKey returns -1 when a key is absent.
            RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(imgList, "nmtxGrouping_16;nmtxBoqitem_16");

            m_nmtxBoqitem = imgList.Images.IndexOfKey("nmtxBoqitem_16");
            m_nmtxGrouping = imgList.Images.IndexOfKey("nmtxGrouping_16");
        }

		public override bool HandleNotification(HostServices.INotificationMessage message)
		{
            base.HandleNotification(message);

            if (message is ProjectViewNotificationMessage)
            {
                ProjectViewNotificationMessage m = message as ProjectViewNotificationMessage;
                // Messages about other projects are ignored. For this project, the Locked column
                // is shown and offered for customization only when measurement locking is enabled.
                if (m.ProjId == Proj.ProjGID)
                {
                    switch (m.Code)
                    {
                        case ProjectViewNotificationCode.ProjViewInfoChanged:
                            tlcLocked.OptionsColumn.ShowInCustomizationForm = ((ProjUIController as nmtxProjectUIController).EnableMeasurementsLock);
                            tlcLocked.Visible = tlcLocked.OptionsColumn.ShowInCustomizationForm;

                            break;
                    }
                }
            }

            // The result is true whatever the message was, after the base has handled it first.
            return true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        /// 

        DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riLocked;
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
            // tlMain
            // 
            this.tlMain.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcLocked});
            this.tlMain.Location = new System.Drawing.Point(0, 29);
            this.tlMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riLocked});
            this.tlMain.Size = new System.Drawing.Size(343, 316);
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
            // nmtxWBSTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "nmtxWBSTreeCtrl";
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
