/*
 * Three small dialogs built in code: a language picker, a checklist of library tables, and an
 * about form that names the database. The first two add their controls, call
 * AdjustStandardButtonsPositions, and bring their list to the front on load so the docked list is
 * laid out after the other controls. Results are read back from the dialog: from LangSelected, or
 * from the Selected flags written into the caller's LibItem list when OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using ILStandardLIB;
using ILVSLib;
using ILVSLib.Datastores;
using RsrcMngr;
using ObroRel.DataLibrary.LibManagement;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.Main
{
    // The languages the program has texts for and may run in; the one chosen is LangSelected
    public class SelectLangFrm : ilFormDialog
    {
        private ListBox lbLanguages;

        public string LangSelected
        {
            // Null when nothing is selected.
            get { return lbLanguages.SelectedItem == null ? null : (lbLanguages.SelectedItem as CultureInfo).Name; }
        }

        public SelectLangFrm(Guid operationId, string lang) : base(operationId)
        {
            Name = "SelectLangFrm";
            Text = ResourceMngr.GetStrRsrc("SelectLanguage");
            ClientSize = new Size(300, 260);
            lbLanguages = new ListBox { Name = "lbLanguages", Dock = DockStyle.Fill, DisplayMember = "NativeName" };
            Controls.Add(lbLanguages);

            // Lists only neutral cultures that have a text index and that the services accept; the
            // invariant culture, whose name is empty, is skipped. The match is by prefix and
            // ignores case, so a current "de-AT" preselects "de".
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
                if (ci.Name != "" && ilStandardLIB.LangIndex(ci.Name, null) >= 0 && ExnAppServices.LanguageIsValid(ci.Name))
                {
                    lbLanguages.Items.Add(ci);
                    if (!string.IsNullOrEmpty(lang) && lang.StartsWith(ci.Name, StringComparison.OrdinalIgnoreCase))
                        lbLanguages.SelectedItem = ci;
                }
            AdjustStandardButtonsPositions(true, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lbLanguages.BringToFront();
        }
    }

    // Ticks the library tables to clear, export or import
    public class SelLibItemsFrm : ilFormDialog
    {
        private CheckedListBox clbItems;
        private List<LibItem> m_Items;

        public SelLibItemsFrm(List<LibItem> items)
        {
            Name = "SelLibItemsFrm";
            Text = ResourceMngr.GetStrRsrc("Items");
            ClientSize = new Size(320, 320);
            m_Items = items;
            clbItems = new CheckedListBox { Name = "clbItems", Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (LibItem li in items)
                clbItems.Items.Add(li.TableName.Replace("alcLIB", ""), li.Selected);
            Controls.Add(clbItems);
            // The caller's list is changed in place only on OK; cancelling leaves every Selected
            // flag as it was.
            btnOk.Click += (s, e) => { for (int i = 0; i < m_Items.Count; i++) m_Items[i].Selected = clbItems.GetItemChecked(i); };
            AdjustStandardButtonsPositions(true, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            clbItems.BringToFront();
        }
    }

    // The about form, with the database the standalone AMP products work on
    public class ampSAAboutFrm : AboutFrm
    {
        public ampSAAboutFrm(DatastoreSpec dsSpec)
        {
            Label lblDatabase = new Label { Name = "lblDatabase", AutoSize = true, Dock = DockStyle.Bottom, Padding = new Padding(6) };
            // Shows the file name if there is one, otherwise server:database, otherwise the
            // application mode.
            lblDatabase.Text = string.Format("{0}: {1}", ResourceMngr.GetStrRsrc("Database"),
                !string.IsNullOrEmpty(dsSpec.Filename) ? dsSpec.Filename :
                !string.IsNullOrEmpty(dsSpec.ServerName) ? string.Format("{0}:{1}", dsSpec.ServerName, dsSpec.DBName) : dsSpec.AppMode.ToString());
            Controls.Add(lblDatabase);
        }
    }
}
