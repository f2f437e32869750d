/*
 * Builds a fixed-size About dialog that shows the product name, product key, edition and licence
 * status read from the licence controller, and lets the user open the licence agreement or ask for
 * activation. The constructor lays out the controls, picks the side image, clears ActivateProduct
 * and then fills in the licence details. At most one of the activation link, the remaining-days
 * label or the licence-mode text is shown, checked in that order. Clicking the activation link
 * sets ActivateProduct and closes the dialog with OK, so a caller reads that property after
 * ShowDialog to tell it apart from the OK button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ILVSLib;
using ILVSLib.Datastores;
using RsrcMngr;

namespace ObroRel
{
    public class AboutFrm : ilForm
    {
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private System.Windows.Forms.PictureBox pbSideImage;
        private DevExpress.XtraEditors.LabelControl lblProduct;
        private DevExpress.XtraEditors.TextEdit teLicense;
        private DevExpress.XtraEditors.LabelControl lblProductCode;
        private DevExpress.XtraEditors.LabelControl lblRights;
        private DevExpress.XtraEditors.LabelControl lblNotes;
        private DevExpress.XtraEditors.SimpleButton sbOK;
        private DevExpress.XtraEditors.HyperLinkEdit hleEULA;
        private DevExpress.XtraEditors.TextEdit teVersion;
        private DevExpress.XtraEditors.LabelControl lblVersion;
        private DevExpress.XtraEditors.HyperLinkEdit hleActivateProduct;
        private LabelControl lblRentRemainingDaysLeft;
        private LabelControl lblLicenseMode;
        private System.ComponentModel.IContainer components = null;

        public AboutFrm()
        {
            InitializeComponent();

            SetSideImage();

            PrepareControls(null, null, null, false);

            ActivateProduct = false;

            SetProductDetails();
        }

        // Side image

        private void SetSideImage()
        {
            // The "as Image" cast leaves the picture empty if the resource is missing or is not an
            // Image.
            if (Licensing.LicenseController.IsMuMProduct)
                pbSideImage.Image = ResourceMngr.RsrcMngr.RsrcManager.GetObject("QTOBooster_About") as Image;
            else
                pbSideImage.Image = ResourceMngr.RsrcMngr.RsrcManager.GetObject("Extraxion_About") as Image;
        }


        // Product Version Related

        private string PrdctVersion
        {
            // Professional mode on the licence wins over the product flags; otherwise a MuM
            // product shows its product name and any other product shows its family.
            get
            {
                string			s1						= "";

                if ( Licensing.LicenseController.GetAppModeOnLicense() == ApplicationMode.Professional )
                    s1			= "ExtrAXION Professional";
                else
                {
                    if ( Licensing.LicenseController.IsMuMProduct )
                        s1		= Licensing.LicenseController.LicenseProductInfo.Product;
                    else
                        s1		= Licensing.LicenseController.LicenseProductInfo.ProductFamily;
                }

                return s1;
            }
        }
        
        private void SetProductDetails()
        {
            lblProduct.Text			= ResourceMngr.RsrcMngr.AdjustResourceString( "{APP}" ) + " 6.2.402.21";
            teLicense.Text			= Licensing.LicenseController.SerialNo;
			
            int						index;

            // Cuts the serial at the first "__LCL", ignoring case; because the test is > 0, a
            // serial that starts with the marker is shown whole. For example, "ABC__LCLx" gives
            // index 3 and shows "ABC".
            if ( ( index = teLicense.Text.IndexOf( "__LCL", StringComparison.OrdinalIgnoreCase ) ) > 0 )
                teLicense.Text		= teLicense.Text.Substring( 0, index );

            teVersion.Text			= PrdctVersion;

            // Moves the rent label onto the link's column, so whichever of the two is shown sits
            // in the same place.
            lblRentRemainingDaysLeft.Left	= hleActivateProduct.Left;
            lblRentRemainingDaysLeft.Visible = false;

            // The status items are hidden or cleared first, so nothing from the designer text
            // shows when the method returns early.
            hleActivateProduct.Visible		= false;
            lblLicenseMode.Text		= string.Empty;

            // With no licence status, only the product, key and version are shown.
            if ( Licensing.LicenseController.LicStatus.HasValue == false )
                return;

            // Pending activation wins over rent and licence mode; the link shows the status reason
            // followed by the activation resource string.
            if ( Licensing.LicenseController.LicStatus == Activatar.LicenseStatus.ActivationPending )
            {
                hleActivateProduct.Text		= Licensing.LicenseController.StatusReason + " " + 
                                              ResourceMngr.GetStrRsrc( "ActivateProduct" );

                hleActivateProduct.Visible	= true;

            }
            else
            if ( Licensing.LicenseController.LicenseProductInfo.IsRentLic )
            {
                lblRentRemainingDaysLeft.Text	= Licensing.LicenseController.StatusReason;
                lblRentRemainingDaysLeft.Visible = true;
            }
            else
            {
                // ForIndia is tested before NFR, so if both modes hold, only the India text
                // appears.
                if ( Licensing.LicenseController.IsLicenseMode( Licensing.LicenseMode.ForIndia ) )
                    lblLicenseMode.Text	= "For Distribution in India only";
                else
                if ( Licensing.LicenseController.IsLicenseMode( Licensing.LicenseMode.NFR ) )
                    lblLicenseMode.Text	= "NFR (Not For Resale) Software License";
            }
        }

        private void hyperLinkEdit1_Click(object sender,EventArgs e)
        {
            // The using block disposes the agreement form once its modal dialog closes.
            using ( exnLicenseAgreementFrm form = new exnLicenseAgreementFrm() )
            {
                form.ShowDialog();

            }
        }

        public bool ActivateProduct { get; set; }
        
        private void hleActivateProduct_Click( object sender,EventArgs e )
        {
            ActivateProduct				= true;

            // Gives the same result as the OK button, so only ActivateProduct tells the caller the
            // link was used.
            DialogResult				= DialogResult.OK;
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The OK button closes the dialog through its DialogResult, without a click handler; the
        /// bottom panel docks below the fill panel that holds the labels.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager( typeof( AboutFrm ) );
            
            this.panelControl1	= new DevExpress.XtraEditors.PanelControl();
            this.sbOK			= new DevExpress.XtraEditors.SimpleButton();
            this.lblNotes		= new DevExpress.XtraEditors.LabelControl();
            this.panelControl2	= new DevExpress.XtraEditors.PanelControl();
            this.lblRentRemainingDaysLeft = new DevExpress.XtraEditors.LabelControl();
            this.hleActivateProduct = new DevExpress.XtraEditors.HyperLinkEdit();
            this.lblVersion		= new DevExpress.XtraEditors.LabelControl();
            this.teVersion		= new DevExpress.XtraEditors.TextEdit();
            this.hleEULA		= new DevExpress.XtraEditors.HyperLinkEdit();
            this.teLicense		= new DevExpress.XtraEditors.TextEdit();
            this.lblProductCode	= new DevExpress.XtraEditors.LabelControl();
            this.lblRights		= new DevExpress.XtraEditors.LabelControl();
            this.lblProduct		= new DevExpress.XtraEditors.LabelControl();
            this.pbSideImage	= new System.Windows.Forms.PictureBox();
            this.lblLicenseMode = new DevExpress.XtraEditors.LabelControl();
            ( (System.ComponentModel.ISupportInitialize)( this.panelControl1 ) ).BeginInit();
            this.panelControl1.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.panelControl2 ) ).BeginInit();
            this.panelControl2.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.hleActivateProduct.Properties ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.teVersion.Properties ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.hleEULA.Properties ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.teLicense.Properties ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pbSideImage ) ).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.sbOK);
            this.panelControl1.Controls.Add(this.lblNotes);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 236);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(570, 90);
            this.panelControl1.TabIndex = 2;
            // 
            // sbOK
            // 
            this.sbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.sbOK.Location = new System.Drawing.Point(483, 55);
            this.sbOK.Name = "sbOK";
            this.sbOK.Size = new System.Drawing.Size(75, 23);
            this.sbOK.TabIndex = 1;
            this.sbOK.Text = "OK";
            // 
            // lblNotes
            // 
            this.lblNotes.AutoSizeMode = ( (DevExpress.XtraEditors.LabelAutoSizeMode)( ( DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal | DevExpress.XtraEditors.LabelAutoSizeMode.Vertical ) ) );
            this.lblNotes.Location = new System.Drawing.Point(12, 15);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(350, 65);
            this.lblNotes.TabIndex = 0;
            this.lblNotes.Text = resources.GetString("lblNotes.Text");
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.lblLicenseMode);
            this.panelControl2.Controls.Add(this.lblRentRemainingDaysLeft);
            this.panelControl2.Controls.Add(this.hleActivateProduct);
            this.panelControl2.Controls.Add(this.lblVersion);
            this.panelControl2.Controls.Add(this.teVersion);
            this.panelControl2.Controls.Add(this.hleEULA);
            this.panelControl2.Controls.Add(this.teLicense);
            this.panelControl2.Controls.Add(this.lblProductCode);
            this.panelControl2.Controls.Add(this.lblRights);
            this.panelControl2.Controls.Add(this.lblProduct);
            this.panelControl2.Controls.Add(this.pbSideImage);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(570, 236);
            this.panelControl2.TabIndex = 3;
            // 
            // lblRentRemainingDaysLeft
            // 
            this.lblRentRemainingDaysLeft.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lblRentRemainingDaysLeft.Appearance.Options.UseForeColor = true;
            this.lblRentRemainingDaysLeft.Location = new System.Drawing.Point(191, 168);
            this.lblRentRemainingDaysLeft.Name = "lblRentRemainingDaysLeft";
            this.lblRentRemainingDaysLeft.Size = new System.Drawing.Size(94, 13);
            this.lblRentRemainingDaysLeft.TabIndex = 12;
            this.lblRentRemainingDaysLeft.Text = "Remaining days left";
            // 
            // hleActivateProduct
            // 
            this.hleActivateProduct.EditValue = "Activate product";
            this.hleActivateProduct.Location = new System.Drawing.Point(85, 166);
            this.hleActivateProduct.Name = "hleActivateProduct";
            this.hleActivateProduct.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 235 ) ) ) ), ( (int)( ( (byte)( 236 ) ) ) ), ( (int)( ( (byte)( 239 ) ) ) ) );
            this.hleActivateProduct.Properties.Appearance.ForeColor = System.Drawing.Color.Red;
            this.hleActivateProduct.Properties.Appearance.Options.UseBackColor = true;
            this.hleActivateProduct.Properties.Appearance.Options.UseForeColor = true;
            this.hleActivateProduct.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.hleActivateProduct.Properties.ReadOnly = true;
            this.hleActivateProduct.Size = new System.Drawing.Size(193, 18);
            this.hleActivateProduct.TabIndex = 11;
            this.hleActivateProduct.Click += new System.EventHandler(this.hleActivateProduct_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(85, 116);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(35, 13);
            this.lblVersion.TabIndex = 10;
            this.lblVersion.Text = "Version";
            // 
            // teVersion
            // 
            this.teVersion.Location = new System.Drawing.Point(230, 113);
            this.teVersion.Name = "teVersion";
            this.teVersion.Properties.ReadOnly = true;
            this.teVersion.Size = new System.Drawing.Size(312, 20);
            this.teVersion.TabIndex = 9;
            // 
            // hleEULA
            // 
            this.hleEULA.EditValue = "End user license agreement";
            this.hleEULA.Location = new System.Drawing.Point(85, 212);
            this.hleEULA.Name = "hleEULA";
            this.hleEULA.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 235 ) ) ) ), ( (int)( ( (byte)( 236 ) ) ) ), ( (int)( ( (byte)( 239 ) ) ) ) );
            this.hleEULA.Properties.Appearance.Options.UseBackColor = true;
            this.hleEULA.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.hleEULA.Properties.ReadOnly = true;
            this.hleEULA.Size = new System.Drawing.Size(193, 18);
            this.hleEULA.TabIndex = 7;
            this.hleEULA.Click += new System.EventHandler(this.hyperLinkEdit1_Click);
            // 
            // teLicense
            // 
            this.teLicense.Location = new System.Drawing.Point(230, 87);
            this.teLicense.Name = "teLicense";
            this.teLicense.Properties.ReadOnly = true;
            this.teLicense.Size = new System.Drawing.Size(312, 20);
            this.teLicense.TabIndex = 6;
            // 
            // lblProductCode
            // 
            this.lblProductCode.Location = new System.Drawing.Point(85, 87);
            this.lblProductCode.Name = "lblProductCode";
            this.lblProductCode.Size = new System.Drawing.Size(57, 13);
            this.lblProductCode.TabIndex = 5;
            this.lblProductCode.Text = "Product key";
            // 
            // lblRights
            // 
            this.lblRights.Location = new System.Drawing.Point(85, 46);
            this.lblRights.Name = "lblRights";
            this.lblRights.Size = new System.Drawing.Size(190, 13);
            this.lblRights.TabIndex = 4;
            this.lblRights.Text = "2010-2021 Syberel All rights reserved";
            // 
            // lblProduct
            // 
            this.lblProduct.Location = new System.Drawing.Point(85, 13);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(52, 13);
            this.lblProduct.TabIndex = 3;
            this.lblProduct.Text = "ExtrAXION";
            // 
            // pbSideImage
            // 
            this.pbSideImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbSideImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbSideImage.Location = new System.Drawing.Point(2, 2);
            this.pbSideImage.Name = "pbSideImage";
            this.pbSideImage.Size = new System.Drawing.Size(566, 232);
            this.pbSideImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbSideImage.TabIndex = 2;
            this.pbSideImage.TabStop = false;
            // 
            // lblLicenseMode
            // 
            this.lblLicenseMode.Location = new System.Drawing.Point(298, 215);
            this.lblLicenseMode.Name = "lblLicenseMode";
            this.lblLicenseMode.Size = new System.Drawing.Size(64, 13);
            this.lblLicenseMode.TabIndex = 13;
            this.lblLicenseMode.Text = "License mode";
            // 
            // AboutFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(570, 326);
            this.ControlBox = false;
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.Name = "AboutFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About ExtrAXION";
            ( (System.ComponentModel.ISupportInitialize)( this.panelControl1 ) ).EndInit();
            this.panelControl1.ResumeLayout(false);
            ( (System.ComponentModel.ISupportInitialize)( this.panelControl2 ) ).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.hleActivateProduct.Properties ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.teVersion.Properties ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.hleEULA.Properties ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.teLicense.Properties ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.pbSideImage ) ).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
