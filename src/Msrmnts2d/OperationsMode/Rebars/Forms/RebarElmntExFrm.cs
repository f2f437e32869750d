/*
 * Two small forms of the rebars panel. The floating editor hosts a RebarElmntCtrl that fills its
 * client area. When the user closes it, it stays open and hands over to the tree control. Other
 * close reasons, such as the application ending, pass through. The structural-element dialog
 * copies the element's description and colour into its fields and writes them back to the same
 * element object only when OK is clicked, so Cancel leaves it unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ILVSLib;
using RsrcMngr;
using ObroRel.Main;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ObroRel.OperationsMode;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms
{
    /// <summary>
    /// The rebar element editor undocked from the rebars panel: closing it docks the editor back
    /// </summary>
    public class RebarElmntExFrm : ilForm
    {
        private MsrmntsRebarsTreeCtrl m_MsrmntsRebarsTreeCtrl;

        public RebarElmntCtrl RebarElmntCtrl { get; private set; }

        public RebarElmntExFrm(Guid operationId, MsrmntsRebarsTreeCtrl msrmntsRebarsTreeCtrl) : base(operationId)
        {
            m_MsrmntsRebarsTreeCtrl = msrmntsRebarsTreeCtrl;
            Name = "RebarElmntExFrm";
            Text = ResourceMngr.GetStrRsrc("RebarElement");
            ClientSize = new Size(360, 560);
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            RebarElmntCtrl = new RebarElmntCtrl(msrmntsRebarsTreeCtrl, false) { Dock = DockStyle.Fill };
            Controls.Add(RebarElmntCtrl);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps the window and its RebarElmntCtrl alive; the tree control's
                // SetRebarElmntView then decides how the editor is shown.
                e.Cancel = true;
                m_MsrmntsRebarsTreeCtrl.SetRebarElmntView();
            }
            base.OnFormClosing(e);
        }
    }

    // The description and the colour of a structural element
    public class StrctrlElmntFrm : ilFormDialog
    {
        private StrctrlElmnt m_StrctrlElmnt;
        private TextBox teDescr;
        private Button sbColor;

        public StrctrlElmntFrm(OperationModeRebars operationMode, StrctrlElmnt strctrlElmnt)
        {
            m_StrctrlElmnt = strctrlElmnt;
            Name = "StrctrlElmntFrm";
            Text = ResourceMngr.GetStrRsrc("StructuralElement");
            ClientSize = new Size(360, 110);
            teDescr = new TextBox { Name = "teDescr", Location = new Point(110, 12), Width = 230, Text = strctrlElmnt.Descr };
            // The element's colour is held as an ARGB int; the button's back colour carries the
            // chosen colour until OK converts it back with ToArgb.
            sbColor = new Button { Name = "sbColor", Location = new Point(110, 42), Width = 60, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(strctrlElmnt.Clr) };
            sbColor.Click += (s, e) =>
            {
                using (ColorDialog cd = new ColorDialog { Color = sbColor.BackColor })
                    if (cd.ShowDialog(this) == DialogResult.OK)
                        sbColor.BackColor = cd.Color;
            };
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc("Descr"), Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc("Clr"), Location = new Point(12, 45), AutoSize = true });
            Controls.Add(teDescr);
            Controls.Add(sbColor);
            // Only OK writes to the element, and the description loses its surrounding spaces;
            // closing any other way leaves the element as it was.
            btnOk.Click += (s, e) => { m_StrctrlElmnt.Descr = teDescr.Text.Trim(); m_StrctrlElmnt.Clr = sbColor.BackColor.ToArgb(); };
            AdjustStandardButtonsPositions(true, true);
        }
    }
}
