/*
 * A resizable dialog that shows the licence agreement text from the resources in a read-only,
 * scrolling text box that fills the form.
 */
using System.Drawing;
using System.Windows.Forms;

using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
    // The end-user licence agreement, read only
    public class exnLicenseAgreementFrm : ilFormDialog
    {
        public exnLicenseAgreementFrm()
        {
            Name = "exnLicenseAgreementFrm";
            Text = ResourceMngr.GetStrRsrc("LicenseAgreement");
            FormBorderStyle = FormBorderStyle.Sizable;
            ClientSize = new Size(600, 480);
            TextBox teAgreement = new TextBox { Name = "teAgreement", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical,
                Text = ResourceMngr.GetStrRsrc("LicenseAgreementText") };
            Controls.Add(teAgreement);
            // Brought to the front so that, docked to fill, it takes only the space the form's
            // other docked controls leave.
            teAgreement.BringToFront();
            AdjustStandardButtonsPositions(true, false);
        }
    }
}
