// Stands in for the base forms and controls of ILVSLib (the maker's base UI library), on the DevExpress stand-in's
// XtraForm and XtraUserControl.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ILStandardLIB;
using Microsoft.Win32;

namespace ILVSLib
{
    public class ilForm : XtraForm
    {
        readonly Guid m_OperationId;

        public ilForm() : this(Guid.Empty)
        {
        }

        public ilForm(Guid operationId)
        {
            m_OperationId = operationId;
        }

        public Guid OperationId { get { return m_OperationId; } }

        // Version of the controls' layout: a stored layout of another version is not restored
        public string FrmLayoutVersion { get; set; }
        public bool FrmIsReadOnly { get; set; }
        public bool LayoutRestoredFromRegistry { get; set; }

        public virtual void SetControlsLayoutVersion()
        {
        }

        public virtual void ExportFormToXLS(string xlsFilename)
        {
        }

        // A message from the server frame, when this form runs as its client
        public virtual void HandleClientMessage(int msgId, string message)
        {
        }

        protected virtual void FixColmnsVisibility()
        {
        }

        protected virtual void HandleDXItemOnClick(object sender, EventArgs args)
        {
        }

        // Fits the form in the screen's working area; with pcnt > 0 it also takes that share of the area
        public void AdjustScreenSize(double pcnt = 0.8)
        {
            Rectangle area = Screen.FromControl(this).WorkingArea;
            Size size = pcnt > 0 ? new Size((int)(area.Width * pcnt), (int)(area.Height * pcnt)) : Size;
            Size = new Size(Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
            Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
        }

        public void SetLocation()
        {
            string s = (string)ilStandardLIB.ReadSetting(@"Forms\" + Name, "Bounds", "", RegistryValueKind.String);
            string[] v = s.Split(';');
            if (v.Length != 4) return;
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(int.Parse(v[0]), int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]));
        }

        public void StoreLocation()
        {
            Rectangle b = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            ilStandardLIB.SaveSetting(@"Forms\" + Name, "Bounds", string.Format("{0};{1};{2};{3}", b.X, b.Y, b.Width, b.Height), RegistryValueKind.String);
        }
    }

    public class ilUserControl : XtraUserControl
    {
        public Form AssociatedForm { get; set; }
        public virtual string FrmCode { get; set; }
        public DataSet FrmDataSet { get; set; }
        public bool FrmIsReadOnly { get; set; }
        public string RsrcAuxContainers { get; set; }

        // The operation of the form that holds the control
        public virtual Guid OperationId
        {
            get
            {
                ilForm f = (AssociatedForm ?? FindForm()) as ilForm;
                return f == null ? Guid.Empty : f.OperationId;
            }
        }

        public virtual void ExportFormToXLS(string xlsFilename)
        {
        }
    }
}
