/*
 * Adds a browser pane below the tree list of the work-package selection form, showing the focused
 * node's stored text as HTML. A focus change goes from tlWPs through DoFocusedNode, which looks
 * the node up in Proj.WBSSubset and passes the converted HTML to UpdateBrowser. Base work-package
 * nodes with an empty unit value are treated as text nodes: they stop counting as work packages
 * and lose their tree image.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System.Data;
using System.Windows.Forms;
using System;

namespace ObroRel.WBS
{
    using ILStandardLIB;

    public class mumWPsSelFrm : WPsSelFrm
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private WebBrowser wbWBS;
        private global::DevExpress.XtraEditors.SplitterControl splitterControl1;

        public mumWPsSelFrm()
        {
            InitializeComponent();
        }

        public mumWPsSelFrm(ProjectDomain proj)
            : base(proj)
        {
            InitializeComponent();

            // The handler is subscribed here and not in the designer, so the parameterless
            // constructor gets no browser updates.
            tlWPs.FocusedNodeChanged += tlWBS_FocusedNodeChanged;

            bmWPs.Bars["Tools"].Visible = false;

            wbWBS.Navigate("about:blank");
            UpdateBrowser(null);

            //Dos opciones distintas para WPsSelDialog (Complentos, Old WP) y WBSSelDialog (COAD, New WBS). Aqui solo dejamos "Select" y borramos el otro
            sbSelect.Location = new System.Drawing.Point(sbSelectNone.Location.X, sbSelectNone.Location.Y);
            sbSelectNone.Visible = false;
        }

        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Set after the base call, so these identifiers replace the layout versions the base
            // form set.
            FrmLayoutVersion = "68E7C244-FD82-44BC-B817-535B0172295F";
            tlWPs.OptionsLayout.LayoutVersion = "918F05C2-D07D-4FB8-A3FE-8E14643867E2";
        }

        private bool IsTextNode(TreeListNode node)
        {
            if (base.IsWP(node))
            {
                var unitName = node.GetValue(tlcWPUnit);
                return (unitName == null || string.IsNullOrEmpty(unitName.ToString()));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Text nodes return -1 in place of the base image index.
        /// </summary>
        protected override int GetNodeImage(TreeListNode node)
        {
            if (IsTextNode(node))
                return -1;
            else
                return base.GetNodeImage(node);
        }

        /// <summary>
        /// With no document yet, the text is assigned through DocumentText. Otherwise the existing
        /// document is reopened and rewritten. Null or empty input is replaced by HTML converted
        /// from an empty byte array.
        /// </summary>
        private void UpdateBrowser(string htmlSource)
        {
            if (string.IsNullOrEmpty(htmlSource))
                htmlSource = mum.mumUtils.Convert_TextLongXML2HTML(ilStandardLIB.ByteArrToStr(new byte[0]), "0");

            if (wbWBS.Document == null)
            {
                wbWBS.DocumentText = htmlSource;
            }
            else
            {
                wbWBS.Document.OpenNew(true);
                wbWBS.Document.Write(htmlSource);
            }
        }

        private void DoFocusedNode(TreeListNode node)
        {
            if (node == null) UpdateBrowser(null);
            else
            {
                object WBSGID = node.GetValue("WPGID");
                // Single quotes in the id are doubled so the DataTable filter stays a valid
                // literal. For example, a'b becomes 'a''b'.
                DataRow[] wbsRows = Proj.WBSSubset.Select(string.Format("WPGID = '{0}'", Convert.ToString(WBSGID).Replace("'", "''")));

                // Only the first matching row is read. A DBNull WPUIText shows the empty-input
                // page.
                if (wbsRows[0]["WPUIText"] != System.DBNull.Value) UpdateBrowser(mum.mumUtils.Convert_TextLongXML2HTML(ilStandardLIB.ByteArrToStr((byte[])wbsRows[0]["WPUIText"]), wbsRows[0]["ObjPos"].ToString()));
                else UpdateBrowser(null);
            }
        }

        private void tlWBS_FocusedNodeChanged(object sender, global::DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            DoFocusedNode(e.Node);
        }

        /// <summary>
        /// A base work package counts only when its unit is null or non-empty. One whose unit is ""
        /// is a text node for IsTextNode.
        /// </summary>
        protected override bool IsWP(TreeListNode node)
        {
            if (base.IsWP(node))
            {
                var unitName = node.GetValue(tlcWPUnit);
                return (unitName == null || !string.IsNullOrEmpty(unitName.ToString()));
            }
            else
            {
                return false;
            }
        }


		/// <summary>
        /// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.wbWBS = new System.Windows.Forms.WebBrowser();
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmWPs)).BeginInit();
            this.SuspendLayout();
            // 
            // tlWPs
            // 
            this.tlWPs.Location = new System.Drawing.Point(0, 29);
            this.tlWPs.OptionsBehavior.Editable = false;
            this.tlWPs.OptionsSelection.InvertSelection = true;
            this.tlWPs.OptionsSelection.UseIndicatorForSelection = true;
            this.tlWPs.Size = new System.Drawing.Size(707, 251);
            // 
            // bar1
            // 
            this.bar1.DockRow = 0;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            // 
            // tlcObjType
            // 
            this.tlcObjType.OptionsColumn.ShowInCustomizationForm = false;
            this.tlcObjType.OptionsColumn.ShowInExpressionEditor = false;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // wbWBS
            // 
            this.wbWBS.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.wbWBS.Location = new System.Drawing.Point(0, 285);
            this.wbWBS.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbWBS.Name = "wbWBS";
            this.wbWBS.Size = new System.Drawing.Size(707, 114);
            this.wbWBS.TabIndex = 8;
            // 
            // splitterControl1
            // 
            this.splitterControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitterControl1.Location = new System.Drawing.Point(0, 280);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(707, 5);
            this.splitterControl1.TabIndex = 9;
            this.splitterControl1.TabStop = false;
            // 
            // mumWPsSelFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(707, 442);
            this.Controls.Add(this.splitterControl1);
            this.Controls.Add(this.wbWBS);
            this.Name = "mumWPsSelFrm";
            this.Controls.SetChildIndex(this.wbWBS, 0);
            this.Controls.SetChildIndex(this.splitterControl1, 0);
            this.Controls.SetChildIndex(this.tlWPs, 0);
            ((System.ComponentModel.ISupportInitialize)(this.tlWPs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bmWPs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
