/*
 * A dialog lists a "new measurement" entry followed by the given candidate measurements and
 * returns the id of the one picked. SelectMsrmnt shows the form modally and returns false on
 * Cancel. Otherwise it writes the selection's id, which is Guid.Empty for the first entry. The
 * list is built in the Load handler from the project's Measurements table, and the layout is
 * restored on load and saved on closing under the same key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;
using DevExpress.XtraBars;


namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class SelectMsrmntFrm : ilFormDialog
    {
        #region ---------------------------------------------------  Fields

        /// <summary>
        /// The project whose Measurements table supplies the descriptions.
        /// </summary>
        private ProjectDomain m_Proj;

        /// <summary>
        /// Lista élőket a mérésekből, amelyek desination lehetnek
        /// </summary>
        private List<Guid> m_Msrmnts;

        /// <summary>
        /// Rendezett lista a kiválasztható mérések metaadatairól
        /// </summary>
        private List<SelMsrmnt> m_SelMsrmnts;

        private DevExpress.XtraEditors.ListBoxControl lbMsrmnts;

        private System.ComponentModel.IContainer components = null;

        #endregion ------------------------------------------------  Fields


        #region ---------------------------------------------------  Static

        /// <summary>
        /// The form is created with an empty operation id and disposed when the using block ends,
        /// after the id has been read.
        /// </summary>
        public static bool SelectMsrmnt(ProjectDomain proj, List<Guid> msrmnts, ref Guid msrmntId)
        {
            using (SelectMsrmntFrm frmSelMsrmnt = new SelectMsrmntFrm(Guid.Empty, proj, msrmnts))
            {
                // Only Cancel counts as a refusal; any other result reads the current selection.
                if (frmSelMsrmnt.ShowDialog() == DialogResult.Cancel) return false;

                msrmntId = frmSelMsrmnt.Msrmnt.Id;
            }
            return true;
        }

        #endregion ------------------------------------------------  Static


        #region ---------------------------------------------------  Properties

        /// <summary>
        /// The list box is bound to m_SelMsrmnts, so its selected index addresses the same entry;
        /// index 0 is the new-measurement placeholder.
        /// </summary>
        public SelMsrmnt Msrmnt { get { return m_SelMsrmnts[lbMsrmnts.SelectedIndex]; } }

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Constructors

        public SelectMsrmntFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The candidate ids are only stored here; the list is built when the form loads.
        /// </summary>
        public SelectMsrmntFrm(
                            Guid operationId,
                            ProjectDomain proj,
                            List<Guid> msrmnts)
            : base(operationId)
        {
            InitializeComponent();
            m_Proj = proj;
            m_Msrmnts = msrmnts;
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            FrmLayoutVersion = "B5504FEC-2249-47DF-8E82-BD2833D796AF";
        }



        #endregion ------------------------------------------------  Public methods


        #region ---------------------------------------------------  Event handling

        private void SelectMsrmntFrm_Load(object sender, EventArgs e)
        {
            ilLIB.RestoreControlLayout(this, "Extraxion");

            FormBorderStyle = FormBorderStyle.Sizable;

            PrepareControls(null, null, null, false);
            AdjustStandardButtonsPositions(true, true);

            // The list is rebuilt on each load with the placeholder first, so choosing that entry
            // yields Guid.Empty.
            m_SelMsrmnts = new List<SelMsrmnt>();

            // Üres elem
            m_SelMsrmnts.Add(
                new SelMsrmnt()
                {
                    Id = Guid.Empty,
                    Descr = "<" + RsrcMngr.ResourceMngr.GetStrRsrc("NewMsrmnt") + ">"
                }
                );

            // Meglévők
            foreach (Guid msrmntId in m_Msrmnts)
            {
                // Each candidate is looked up by MSRMNTGID, and its first matching row gives the
                // id and description, so the order follows the given list.
                DataRow[] rows = m_Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", msrmntId));
                m_SelMsrmnts.Add(
                    new SelMsrmnt()
                    {
                        Id = ilLIB.GetGuid(rows[0]["MSRMNTGID"]),
                        Descr = rows[0]["MSRMNTDescr"].ToString()
                    }
                    );
            }

            // Binding after the list is complete shows each entry by its Descr.
            lbMsrmnts.DataSource = m_SelMsrmnts;
            lbMsrmnts.DisplayMember = "Descr";
        }

        /// <summary>
        /// Saves the layout under the same key used when restoring it on load.
        /// </summary>
        private void SelectMsrmntFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ilLIB.SaveControlLayout(this, "Extraxion", null);
        }

        #endregion ------------------------------------------------  Event handling


        #region ---------------------------------------------------  Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box is anchored on all four sides, so it grows with the form above the button
        /// panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbMsrmnts = new DevExpress.XtraEditors.ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbMsrmnts)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 407);
            this.pcDialog.Size = new System.Drawing.Size(363, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(18, 8);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(117, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // lbMsrmnts
            // 
            this.lbMsrmnts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbMsrmnts.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbMsrmnts.Location = new System.Drawing.Point(13, 13);
            this.lbMsrmnts.Name = "lbMsrmnts";
            this.lbMsrmnts.Size = new System.Drawing.Size(333, 376);
            this.lbMsrmnts.TabIndex = 1;
            // 
            // SelectMsrmntFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 450);
            this.Controls.Add(this.lbMsrmnts);
            this.Name = "SelectMsrmntFrm";
            this.Text = "SelectMsrmntFrm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectMsrmntFrm_FormClosing);
            this.Load += new System.EventHandler(this.SelectMsrmntFrm_Load);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.lbMsrmnts, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbMsrmnts)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion ------------------------------------------------  Designer
    }


    /// <summary>
    /// Adat osztály a kombo megjelenítéséhez
    /// </summary>
    public class SelMsrmnt
    {
        /// <summary>
        /// Guid.Empty marks the placeholder entry; Descr is the text the list box displays.
        /// </summary>
        public Guid Id { get; set; }
        public string Descr { get; set; }
    }
}
