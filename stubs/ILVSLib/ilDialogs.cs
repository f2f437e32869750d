// Stands in for the small dialogs of ILVSLib (the maker's base UI library): value input, progress, messages with
// "don't show again", help, the Excel-style formula editor and the text style picker; plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvaluateOnXls;
using ILStandardLIB;
using Microsoft.Win32;
using RsrcMngr;

namespace ILVSLib
{
    // A dialog with OK and Cancel at the bottom, for the dialogs below
    internal class ilSimpleDialog : Form
    {
        public ilSimpleDialog(string caption, int width, Control body)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            body.Dock = DockStyle.Fill;
            Controls.Add(body);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(width, body.Height + buttons.Height);
        }
    }

    public static class InputValueFrm
    {
        // type "S" text, "H" hyperlink, "NUM" number (value becomes a double); false when the user cancels
        public static bool GetValue(string caption, string label, string type, bool multiLine, int width, ref object value)
        {
            TableLayoutPanel body = new TableLayoutPanel { ColumnCount = 2, Height = multiLine ? 100 : 36, Padding = new Padding(6) };
            TextBox tb = new TextBox { Text = Convert.ToString(value), Multiline = multiLine, Dock = DockStyle.Fill };
            body.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            body.Controls.Add(tb);
            body.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            using (ilSimpleDialog dlg = new ilSimpleDialog(caption, width > 0 ? width : 300, body))
                for (;;)
                {
                    if (dlg.ShowDialog(ilLIB.MainForm) != DialogResult.OK) return false;
                    if (type != "NUM") { value = tb.Text; return true; }
                    double d;
                    if (ilLIB.ToDoubleEx(tb.Text, out d)) { value = d; return true; }
                    ilLIB.MsgBoxRsrc("WrongUserData");
                }
        }
    }

    public static class ilStandardMessageFrm
    {
        // Shows message unless the user asked not to see msgId again; canSuppress offers that choice
        public static void ShowMessage(string msgId, string caption, string message, bool canSuppress)
        {
            if ((int)ilStandardLIB.ReadSetting("Messages", msgId, 0, RegistryValueKind.DWord) == 1) return;
            Label lbl = new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(8) };
            CheckBox cb = new CheckBox { Text = "Do not show this message again", Dock = DockStyle.Bottom, Visible = canSuppress, Padding = new Padding(8, 0, 0, 0) };
            Panel body = new Panel { Height = 110 };
            body.Controls.Add(lbl);
            body.Controls.Add(cb);
            using (ilSimpleDialog dlg = new ilSimpleDialog(caption, 420, body))
            {
                dlg.ShowDialog(ilLIB.MainForm);
                if (cb.Checked) ilStandardLIB.SaveSetting("Messages", msgId, 1, RegistryValueKind.DWord);
            }
        }
    }

    public static class ilHelpFrm
    {
        // The text of helpId in the strings file's [Help] category
        public static void ShowHelp(string helpId, Form owner)
        {
            MessageBox.Show(owner, ResourceMngr.rsrcGet("Help", helpId), ResourceMngr.RsrcMngr.AdjustResourceString("{APP}"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    public class ilWaitFrm : Form
    {
        public delegate int CallBackFunc(ilWaitFrm sender, ref object data);

        readonly Label m_Msg = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public Button ButtonCancel { get; } = new Button { Text = "Cancel", Dock = DockStyle.Bottom, Visible = false };

        ilWaitFrm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 90);
            Controls.Add(m_Msg);
            Controls.Add(ButtonCancel);
            ButtonCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
        }

        // Shows the text and lets the form take the user's Cancel
        public string Msg
        {
            get { return m_Msg.Text; }
            set
            {
                m_Msg.Text = value;
                Update();
                Application.DoEvents();
            }
        }

        // Runs callBack with the form shown; its result (1 = done) is returned
        public static int ShowProgress(CallBackFunc callBack, ref object data, Form owner = null)
        {
            using (ilWaitFrm frm = new ilWaitFrm())
            {
                frm.Text = ResourceMngr.rsrcGetMessage("PleaseWait");
                frm.m_Msg.Text = frm.Text;
                frm.Show(owner ?? ilLIB.MainForm);
                frm.Update();
                try
                {
                    return callBack(frm, ref data);
                }
                finally
                {
                    frm.Close();
                }
            }
        }
    }

    public class EvalOnXlsFrm
    {
        // A formula over the fields, built by the user; empty when the user cancels
        public static string GetXlsFormula(Guid operationId, string appName, List<EvalOnXlsAppFld> fields)
        {
            TextBox tb = new TextBox { Dock = DockStyle.Top };
            ListBox lb = new ListBox { Dock = DockStyle.Fill };
            foreach (EvalOnXlsAppFld f in fields) lb.Items.Add(f.Code + " - " + f.Name);
            lb.DoubleClick += (s, e) =>
            {
                if (lb.SelectedIndex >= 0) tb.SelectedText = fields[lb.SelectedIndex].Code;
            };
            Panel body = new Panel { Height = 260 };
            body.Controls.Add(lb);
            body.Controls.Add(tb);
            using (ilSimpleDialog dlg = new ilSimpleDialog(appName, 420, body))
                for (;;)
                {
                    if (dlg.ShowDialog(ilLIB.MainForm) != DialogResult.OK) return "";
                    string formula = EvalOnXls.UI2Stored(tb.Text);
                    List<EvalOnXlsAppFld> sample = fields.ConvertAll(f => new EvalOnXlsAppFld { Code = f.Code, Name = f.Name, Value = "" });
                    try
                    {
                        new EvalOnXls(formula, sample).Calc(null);
                        return formula;
                    }
                    catch (Exception ex)
                    {
                        ilLIB.MsgBox(ResourceMngr.GetStrRsrc("WrongFormula") + " (" + ex.Message + ")");
                    }
                }
        }
    }
}

namespace ILVSLib.TextStyles
{
    public static class TextStyleFrm
    {
        // The font dialog on the style; false when the user cancels
        public static bool GetTextStyle(TextStyle style)
        {
            FontStyle fs = (style.IsBold ? FontStyle.Bold : 0) | (style.IsItalic ? FontStyle.Italic : 0)
                | (style.IsUnderline ? FontStyle.Underline : 0) | (style.IsStrikeOut ? FontStyle.Strikeout : 0);
            using (FontDialog dlg = new FontDialog { Font = new Font(string.IsNullOrEmpty(style.FontName) ? "Arial" : style.FontName, 10, fs), ShowEffects = true })
            {
                if (dlg.ShowDialog(ilLIB.MainForm) != DialogResult.OK) return false;
                style.FontName = dlg.Font.Name;
                style.IsBold = dlg.Font.Bold;
                style.IsItalic = dlg.Font.Italic;
                style.IsUnderline = dlg.Font.Underline;
                style.IsStrikeOut = dlg.Font.Strikeout;
                return true;
            }
        }
    }

    public partial class TextStyle
    {
        public string FontName { get; set; }
        public bool IsBold { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsItalic { get; set; }
        public bool IsStrikeOut { get; set; }
    }
}
