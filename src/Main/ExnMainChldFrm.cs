/*
 * A form that extends its base form by telling an external service about itself through
 * AppSpec.ExnServiceSendMessage: it sends its caption whenever the caption is set, and it asks the
 * service to close a tree-view node when the form is closing. It also handles two client messages.
 * One exits the application after a successful project close, and the other passes a docked notice
 * on to m_MainFrmOps. Both constructors run InitializeComponent, which adjusts inherited bar, tab
 * and image settings and wires up the closing handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ObroRel.InterfacesToApps;
using ObroRel.Project;

namespace ObroRel.Main
{
    //=================================================================
    /// <summary>
    /// Child form in floating mode  
    /// </summary>
    //=================================================================
    public class ExnMainChildFrm : ExnMainFrm
    {
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        //-----------------------------------------------------------------
        // Constructors
        //-----------------------------------------------------------------
        public ExnMainChildFrm()
        {
            InitializeComponent();
        }

        public ExnMainChildFrm(Guid operationId, ProjectUISpec uiSpec)
            : base(operationId, uiSpec)
        {
            InitializeComponent();
        }

        public override void SetFormCaption(string caption)
        {
            base.SetFormCaption(caption);
            // this.Text is read after the base call, so the message carries whatever caption that
            // call left on the form.
            AppSpec.ExnServiceSendMessage(ExnIPC.tExnMsgType.tprxShowInTreeView, this.Text);
        }

        /// <summary>
        /// These messages are only received in case of client/server.
        /// </summary>
        public override void HandleClientMessage(int msgId, string message)
        {
            // The cast is unchecked; ids matching neither case fall through the switch and are
            // ignored.
            ExnIPC.tExnMsgType msgType = (ExnIPC.tExnMsgType)msgId;
            switch (msgType)
            {
                case ExnIPC.tExnMsgType.tprxSelFromSServerTreeView:
                    {
                        // Close this project in standalone mode
                        if (!m_MainFrmOps.ClosingProjectForm(true))
                            return;
                        // Reached only when ClosingProjectForm(true) returns true; a false result
                        // leaves the application running.
                        Application.Exit();
                    }
                    break;
                case ExnIPC.tExnMsgType.tprxClientDockedInServerFrame_Act:
                    {
                        m_MainFrmOps.MainFrmSpecialOperations.OnClientDocked(message);
                    }
                    break;
            }
        }

        private void ExnMainChildFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Sent on each FormClosing event with a null payload; the handler does not look at
            // e.Cancel.
            AppSpec.ExnServiceSendMessage(ExnIPC.tExnMsgType.tprxCloseTreeViewNode, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// bar3, xtDrawings and the bbi items are inherited, so only the values differing here are
        /// set; each BeginInit and SuspendLayout is paired with EndInit and ResumeLayout at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExnMainChildFrm));
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).BeginInit();
            this.xtDrawings.SuspendLayout();
            this.SuspendLayout();
            // 
            // bar3
            // 
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            // 
            // xtpSplash
            // 
            this.xtpSplash.Appearance.PageClient.BackColor = System.Drawing.Color.Beige;
            this.xtpSplash.Appearance.PageClient.Options.UseBackColor = true;
            this.xtpSplash.Size = new System.Drawing.Size(1008, 452);
            // 
            // xtDrawings
            // 
            this.xtDrawings.AppearancePage.PageClient.BackColor = System.Drawing.Color.Transparent;
            this.xtDrawings.AppearancePage.PageClient.Options.UseBackColor = true;
            this.xtDrawings.Location = new System.Drawing.Point(0, 29);
            this.xtDrawings.SelectedTabPage = this.xtpSplash;
            this.xtDrawings.Size = new System.Drawing.Size(1014, 480);
            // 
            // bbiOpenProject
            // 
            this.bbiOpenProject.ImageOptions.DisabledImageIndex = 62;
            this.bbiOpenProject.ImageOptions.ImageIndex = 63;
            // 
            // bbiNewProject
            // 
            this.bbiNewProject.ImageOptions.DisabledImageIndex = 60;
            this.bbiNewProject.ImageOptions.ImageIndex = 61;
            // 
            // bbiExit
            // 
            this.bbiExit.ImageOptions.DisabledImageIndex = 10;
            this.bbiExit.ImageOptions.ImageIndex = 11;
            // 
            // bbiList__MeasurementCategs
            // 
            this.bbiList__MeasurementCategs.ImageOptions.DisabledImageIndex = 29;
            this.bbiList__MeasurementCategs.ImageOptions.ImageIndex = 30;
            // 
            // bbiWBSEdit
            // 
            this.bbiWBSEdit.ImageOptions.ImageIndex = 71;
            // 
            // bbiProjectMeasurementParameters
            // 
            this.bbiProjectMeasurementParameters.ImageOptions.DisabledImageIndex = 89;
            this.bbiProjectMeasurementParameters.ImageOptions.ImageIndex = 88;
            // 
            // bbiCalculate
            // 
            this.bbiCalculate.ImageOptions.DisabledImageIndex = 27;
            this.bbiCalculate.ImageOptions.ImageIndex = 28;
            // 
            // bbiEdit__ProjectInfo
            // 
            this.bbiEdit__ProjectInfo.ImageOptions.DisabledImageIndex = 16;
            this.bbiEdit__ProjectInfo.ImageOptions.ImageIndex = 17;
            // 
            // bbiDeleteX__Project
            // 
            this.bbiDeleteX__Project.ImageOptions.DisabledImageIndex = 46;
            this.bbiDeleteX__Project.ImageOptions.ImageIndex = 47;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // ExnMainChildFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1014, 532);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ExnMainChildFrm.IconOptions.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(506, 306);
            this.Name = "ExnMainChildFrm";
            this.Text = "ExnMainChildFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExnMainChildFrm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.bmProject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtDrawings)).EndInit();
            this.xtDrawings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
