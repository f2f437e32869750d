using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ILVSLib;

namespace ObroRel.Project.PanelControls
{
    // Shows the text (html) of the focused MuM work item: its text read-only, a line for each heading, paragraph and line
    // break (Mono's WebBrowser has no engine to show html)
    public class BrowserCtrl : ilUserControl
    {
        private TextBox teText;

        public MuMWBSTreeCtrl m_MuMWBSTreeCtrl;

        public BrowserCtrl()
        {
            teText = new TextBox { Name = "teText", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            Controls.Add(teText);
        }

        // a blank page
        public void Navigate(string url)
        {
            teText.Text = "";
        }

        public void UpdateBrowser(string htmlSource)
        {
            // Null becomes empty. "<h1>A</h1><p>B &amp; C</p>" becomes "A", a line break, then "B
            // & C".
            string text = Regex.Replace(htmlSource ?? "", @"<br\s*/?>|</(p|h\d)>", "\r\n", RegexOptions.IgnoreCase);
            teText.Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
        }
    }

    // The text of the MuM work items in a window of its own; closing it brings the text back into the panel
    public class MuMTextFrm : ilForm
    {
        private MuMWBSTreeCtrl m_MuMWBSTreeCtrl;

        public BrowserCtrl BrowserCtrl { get; private set; }

        // the tree keeps the focus when the window shows
        public bool FocusTreeCtrl { get; set; }

        public MuMTextFrm(MuMWBSTreeCtrl muMWBSTreeCtrl)
        {
            m_MuMWBSTreeCtrl = muMWBSTreeCtrl;
            Name = "MuMTextFrm";
            Text = muMWBSTreeCtrl.Parent == null ? "" : muMWBSTreeCtrl.Parent.Text;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Size = new System.Drawing.Size(600, 500);
            BrowserCtrl = new BrowserCtrl { Dock = DockStyle.Fill, m_MuMWBSTreeCtrl = muMWBSTreeCtrl };
            Controls.Add(BrowserCtrl);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            if (FocusTreeCtrl)
                m_MuMWBSTreeCtrl.TreeList.Focus();
            // Reset after every show, so only the next show keeps the focus on the tree.
            FocusTreeCtrl = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When the user closes the window it is hidden through SetTextView instead, which
            // keeps this same form for reuse and puts the panel back. Other close reasons close
            // it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                m_MuMWBSTreeCtrl.SetTextView();
            }
            base.OnFormClosing(e);
        }
    }
}
