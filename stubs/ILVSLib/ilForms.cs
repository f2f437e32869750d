// Stands in for the base forms and controls of ILVSLib (the maker's base UI library), on the DevExpress stand-in's
// XtraForm and XtraUserControl.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using ILStandardLIB;
using Microsoft.Win32;

namespace ILVSLib
{
    public class ilForm : XtraForm
    {
        static string s_Skin;
        readonly Guid m_OperationId;
        protected ToolTipController ttcCommon = new ToolTipController();

        public ilForm() : this(Guid.Empty)
        {
        }

        public ilForm(Guid operationId)
        {
            m_OperationId = operationId;
            LookAndFeel.SkinName = s_Skin;
        }

        // The skin of the open forms and of those opened later
        public static void SetSkin(string skinName)
        {
            s_Skin = skinName;
            foreach (Form f in Application.OpenForms)
                if (f is XtraForm) ((XtraForm)f).LookAndFeel.SkinName = skinName;
        }

        public AppearanceObject DefAppearance { get; } = new AppearanceObject { BackColor = SystemColors.Window };

        public Guid OperationId { get { return m_OperationId; } }

        // Version of the controls' layout (set by SetControlsLayoutVersion when a layout is kept or restored): a stored layout of another version is not restored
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

        // Captions from the strings file (see ilLIB.PrepareControls)
        public void PrepareControls(BarManager bm = null, ResourceManager rsrcManager = null, string rsrcAuxContainers = null, bool loadLargeImages = false)
        {
            ilLIB.PrepareControls(this, bm, rsrcAuxContainers);
        }

        public void PrepareDXPopupMenuItem(GridControl grid, string captionKey)
        {
            ilLIB.PrepareDXPopupMenuItem(grid, captionKey, HandleDXItemOnClick);
        }

        public void PrepareDXPopupMenuItem(TreeList tree, string captionKey)
        {
            ilLIB.PrepareDXPopupMenuItem(tree, captionKey, HandleDXItemOnClick);
        }

        // Shows OK, and Cancel when asked for, right-aligned at the bottom of their panel of that height
        // (the middle of a panel of the standard height; below the other controls of a taller one). The first flag hides
        // nothing: the dialogs that pass false (MsrmntFigDataNodesFrm, MsrmntFigDataLineSegmentsFrm, MsvOptionsFrm) take
        // their values on OK.
        public void AdjustStandardButtonsPositions(SimpleButton ok, SimpleButton cancel, int height, bool showOk, bool showCancel)
        {
            cancel.Visible = showCancel;
            int x = ok.Parent.ClientSize.Width - 10;
            if (showCancel)
            {
                cancel.Location = new Point(x - cancel.Width, height - cancel.Height - 10);
                x -= cancel.Width + 6;
            }
            ok.Location = new Point(x - ok.Width, height - ok.Height - 10);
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

    public class ilFormDialog : ilForm
    {
        protected PanelControl pcDialog;
        protected SimpleButton btnOk;
        protected SimpleButton btnCancel;

        public ilFormDialog() : this(Guid.Empty)
        {
        }

        public ilFormDialog(Guid operationId) : base(operationId)
        {
            pcDialog = new PanelControl { Name = "pcDialog", Dock = DockStyle.Bottom, Height = 43 };
            btnOk = new SimpleButton { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btnCancel = new SimpleButton { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            pcDialog.Controls.Add(btnOk);
            pcDialog.Controls.Add(btnCancel);
            Controls.Add(pcDialog);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AdjustStandardButtonsPositions(true, true);    // side by side at the right, for the dialogs whose designers move neither
        }

        // The buttons' panel is laid out before the controls that fill the rest of the form
        protected override void OnLoad(EventArgs e)
        {
            pcDialog.SendToBack();
            base.OnLoad(e);
        }

        // Shows the standard buttons (OK, and Cancel when asked for), right-aligned at the middle of the panel
        public void AdjustStandardButtonsPositions(bool showOk, bool showCancel)
        {
            AdjustStandardButtonsPositions(btnOk, btnCancel, pcDialog.Height, showOk, showCancel);
        }
    }

    // Edits the values of a list of name/value pairs: the list gets the new values when the user presses OK
    public class ilInputValuesFrm : ilFormDialog
    {
        readonly List<ilNameValue> m_Values;
        readonly List<TextEdit> m_Edits = new List<TextEdit>();

        public ilInputValuesFrm()
        {
        }

        public ilInputValuesFrm(Guid operationId, List<ilNameValue> vals) : base(operationId)
        {
            m_Values = vals;
            TableLayoutPanel body = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(6) };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (ilNameValue v in vals)
            {
                TextEdit te = new TextEdit { EditValue = ilLIB.Num2View(ilLIB.d2s(v.Value)), Dock = DockStyle.Fill };
                body.Controls.Add(new Label { Text = v.Name, AutoSize = true, Anchor = AnchorStyles.Left });
                body.Controls.Add(te);
                m_Edits.Add(te);
            }
            Controls.Add(body);
            btnOk.Click += (s, e) =>
            {
                double d;
                for (int i = 0; i < m_Edits.Count; i++)
                    if (!ilLIB.ToDoubleEx(Convert.ToString(m_Edits[i].EditValue), out d))
                    {
                        DialogResult = DialogResult.None;
                        ilLIB.MsgBoxRsrc("WrongUserData");
                        return;
                    }
                for (int i = 0; i < m_Edits.Count; i++)
                {
                    ilLIB.ToDoubleEx(Convert.ToString(m_Edits[i].EditValue), out d);
                    m_Values[i].Value = d;
                }
            };
        }
    }

    public class ilUserControl : XtraUserControl
    {
        protected ToolTipController ttcCommon = new ToolTipController();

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

        // Captions from the strings file: categories the control's name and RsrcAuxContainers or rsrcAuxContainers
        public void PrepareControls(BarManager bm, ResourceManager rsrcManager = null, string rsrcAuxContainers = null, bool loadLargeImages = false)
        {
            ilLIB.PrepareControls(this, bm, string.IsNullOrEmpty(rsrcAuxContainers) ? RsrcAuxContainers : rsrcAuxContainers);
        }
    }
}
