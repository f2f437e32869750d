/*
 * Lets the user pick one or more drawing files, name a single drawing, and add them through
 * Proj.ProjectDrawingsManagement.AddDrawings. The chosen paths are kept in a read-only text box,
 * joined by ';' when there are several, and the computed properties re-read that text each time
 * they are used. After a successful OK the caller reads DrawingGIDs and DrawingsTitles.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DevExpress.Utils;
using DevExpress.XtraEditors;

using ILStandardLIB;
using ILVSLib;

namespace ObroRel
{
    public class AddDrawingFrm : ilFormDialog
    {
        private DevExpress.XtraEditors.SimpleButton sbSelectFromFolder;
        private DevExpress.XtraEditors.CheckEdit ceSaveToDB;
        private DevExpress.XtraEditors.TextEdit teDrawingSelected;
        private DevExpress.XtraEditors.LabelControl lblDrawingTitle;
        private DevExpress.XtraEditors.TextEdit teTitle;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Properties
        private ProjectDomain Proj { get; set; }
        public List<string> DrawingGIDs { get; set; }
        public List<string> DrawingsTitles { get; set; }
        /// <summary>
        /// The trimmed title with every single quote removed, so "it's plan" becomes "its plan".
        /// </summary>
        private string DrawingTitle => teTitle.Text.Trim().Replace("'", "");
        private string DrawingSelected
        {
            get { return teDrawingSelected.Text.Trim(); }
            set { teDrawingSelected.Text = value.Trim(); }
        }
        /// <summary>
        /// True when every ';'-separated path is an image or a PDF. StrUpToToken consumes only the
        /// local copy, so the text box is not changed. An empty selection yields true.
        /// </summary>
        private bool AllImageDrawings
        {
            get
            {
                string FileNames = DrawingSelected;
                while(FileNames != "")
                {
                    string FileName = ilStandardLIB.StrUpToToken(ref FileNames, ";");
                    if(!FileName.FileIsImage() && !FileName.FileIsPDF()) return false;
                }
                return true;
            }
        }
        /// <summary>
        /// "a.png" counts as one drawing and "a.png;b.pdf" does not. An empty selection also counts
        /// as one drawing.
        /// </summary>
        private bool SingleDrawing
        {
            get
            {
                return DrawingSelected.IndexOf(";") < 0;
            }
        }
        #endregion Properties

        #region Methods
        public AddDrawingFrm(Guid operationId, ProjectDomain proj)
                            : base(operationId)
        {
            InitializeComponent();
            this.Proj = proj;

            // Set localizable literals
            PrepareControls(null, null, null, false);

            DrawingGIDs = null;
            ceSaveToDB.Checked = true;
            AdjustStandardButtonsPositions(true, true);
        }
        #endregion Methods


        #region Events
        private void sbSelectFromFolder_Click(object sender, EventArgs e)
        {
            string FileName = "";
            // An empty result returns early and leaves the selection, the title and the check box
            // unchanged.
            if((FileName = exnExtensions.GetDocName("", true, this, true)) == "") return;
            DrawingSelected = FileName;
            // With several files the title is cleared and disabled.
            teTitle.Enabled = SingleDrawing;
            lblDrawingTitle.Enabled = SingleDrawing;
            if(SingleDrawing) teTitle.Text = Path.GetFileNameWithoutExtension(FileName);
            else teTitle.Text = "";

            SetXRefControls(FileName);
        }
        /// <summary>
        /// Forces saving into the database when every selected file is an image or a PDF. Checked
        /// is set before Enabled is cleared because setting Checked can raise CheckStateChanged,
        /// and that handler re-enables the box. The later Enabled = false then wins.
        /// </summary>
        private void SetXRefControls(string filename)
        {
            ceSaveToDB.Enabled = true;
            if(filename != "" && AllImageDrawings) 
            {
                ceSaveToDB.Checked = true;
                ceSaveToDB.Enabled = false;
            }

        }

		/// <summary>
		/// btnOk has DialogResult None in the designer, so the dialog closes only when this handler
		/// sets DialogResult to OK at its end.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
        {
            if(SingleDrawing)
            {
                if(DrawingTitle == "") ilLIB.MessageExceptionRsrc("EmptyDrawingName");
                if(!ilLIB.IsValidFileName(DrawingTitle)) ilLIB.MessageExceptionRsrc("IllegalCharsInDrawingTitle");
            }
            if(DrawingSelected == "") ilLIB.MessageExceptionRsrc("DrawingNotSelected");

            if(DrawingsTitles != null) DrawingsTitles.Clear();
            else DrawingsTitles = new List<string>();
            if(SingleDrawing)
            {
                // A PDF asks the user for a page, and other files use page 1. A page of 0 or less
                // returns before anything is added, which leaves the dialog open.
                int PageNumber = DrawingSelected.FileIsPDF() ? SelectPDFPageFrm.GetPDFPage(DrawingSelected) : 1;
                if(PageNumber <= 0) return;
                DrawingGIDs = Proj.ProjectDrawingsManagement.AddDrawings(DrawingTitle, DrawingSelected, ceSaveToDB.Checked, PageNumber);
                DrawingsTitles.Add(DrawingTitle);
            }
            else
            {
                // Several files are passed as the same ';'-joined string, and the empty titles
                // list is handed to AddDrawings instead of being filled here.
                DrawingGIDs = Proj.ProjectDrawingsManagement.AddDrawings(DrawingSelected, ceSaveToDB.Checked, DrawingsTitles);
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void ceSaveToDB_CheckStateChanged(object sender, EventArgs e)
        {
            SetXRefControls("");
        }
        #endregion Events

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sbSelectFromFolder = new DevExpress.XtraEditors.SimpleButton();
            this.ceSaveToDB = new DevExpress.XtraEditors.CheckEdit();
            this.teDrawingSelected = new DevExpress.XtraEditors.TextEdit();
            this.lblDrawingTitle = new DevExpress.XtraEditors.LabelControl();
            this.teTitle = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveToDB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDrawingSelected.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teTitle.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 94);
            this.pcDialog.Size = new System.Drawing.Size(459, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(267, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(366, 8);
            // 
            // sbSelectFromFolder
            // 
            this.sbSelectFromFolder.Location = new System.Drawing.Point(13, 12);
            this.sbSelectFromFolder.Name = "sbSelectFromFolder";
            this.sbSelectFromFolder.Size = new System.Drawing.Size(118, 20);
            this.sbSelectFromFolder.TabIndex = 6;
            this.sbSelectFromFolder.Text = "Select drawing";
            this.sbSelectFromFolder.Click += new System.EventHandler(this.sbSelectFromFolder_Click);
            // 
            // ceSaveToDB
            // 
            this.ceSaveToDB.Location = new System.Drawing.Point(12, 64);
            this.ceSaveToDB.Name = "ceSaveToDB";
            this.ceSaveToDB.Properties.Caption = "Save drawing in project database";
            this.ceSaveToDB.Size = new System.Drawing.Size(397, 19);
            this.ceSaveToDB.TabIndex = 8;
            this.ceSaveToDB.CheckStateChanged += new System.EventHandler(this.ceSaveToDB_CheckStateChanged);
            // 
            // teDrawingSelected
            // 
            this.teDrawingSelected.Enabled = false;
            this.teDrawingSelected.Location = new System.Drawing.Point(137, 12);
            this.teDrawingSelected.Name = "teDrawingSelected";
            this.teDrawingSelected.Properties.ReadOnly = true;
            this.teDrawingSelected.Size = new System.Drawing.Size(308, 20);
            this.teDrawingSelected.TabIndex = 10;
            // 
            // lblDrawingTitle
            // 
            this.lblDrawingTitle.Location = new System.Drawing.Point(13, 41);
            this.lblDrawingTitle.Name = "lblDrawingTitle";
            this.lblDrawingTitle.Size = new System.Drawing.Size(68, 13);
            this.lblDrawingTitle.TabIndex = 11;
            this.lblDrawingTitle.Text = "Drawing name";
            // 
            // teTitle
            // 
            this.teTitle.Location = new System.Drawing.Point(137, 38);
            this.teTitle.Name = "teTitle";
            this.teTitle.Size = new System.Drawing.Size(308, 20);
            this.teTitle.TabIndex = 12;
            // 
            // AddDrawingFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 137);
            this.Controls.Add(this.lblDrawingTitle);
            this.Controls.Add(this.teTitle);
            this.Controls.Add(this.ceSaveToDB);
            this.Controls.Add(this.sbSelectFromFolder);
            this.Controls.Add(this.teDrawingSelected);
            this.Name = "AddDrawingFrm";
            this.Text = "Select drawing";
            this.Controls.SetChildIndex(this.teDrawingSelected, 0);
            this.Controls.SetChildIndex(this.sbSelectFromFolder, 0);
            this.Controls.SetChildIndex(this.ceSaveToDB, 0);
            this.Controls.SetChildIndex(this.teTitle, 0);
            this.Controls.SetChildIndex(this.lblDrawingTitle, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveToDB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDrawingSelected.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teTitle.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
