/*
 * Lets the user pick one page of a PDF. GetPDFPage counts pages through the PagesInPDF extension;
 * for exactly one page it returns 1 without showing anything, otherwise it shows this dialog with
 * the spin editor bounded to 1..page count and returns the chosen page on OK, or 0 on any other
 * result. The preview button opens the same file through the OpenFile extension.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;
using DevExpress.XtraEditors;

using vdDocument = VectorDraw.Professional.vdObjects.vdDocument;
using VectorDraw.Render;
using VectorDraw.Generics;
using exnGenerateXLS;
using ILVSLib.NET;

namespace ObroRel
{
    public class SelectPDFPageFrm : ilFormDialog
    {
        private string m_Fname;
        private DevExpress.XtraEditors.SpinEdit sePageNo;
        private DevExpress.XtraEditors.LabelControl lblPageNo;
        private DevExpress.XtraEditors.SimpleButton sbOpenPDF;
        public static int GetPDFPage(string fname)
        {
            int nPages = fname.PagesInPDF();
            if (nPages == 1) return 1;
            else
            {
                using (SelectPDFPageFrm s = new SelectPDFPageFrm(Guid.Empty, nPages, fname))
                    if (s.ShowDialog() == DialogResult.OK) return s.PageNoSelected;
            }
            return 0;
        }
        private System.ComponentModel.IContainer components = null;
        public SelectPDFPageFrm(Guid operationId, int totalPages, string fname) : base(operationId)
        {
            InitializeComponent();

            this.PrepareControls(null, null, null, false);
            m_Fname = fname;
            sePageNo.Properties.MinValue = 1;
            sePageNo.Properties.MaxValue = totalPages;
            sePageNo.Value = 1;
            this.AdjustStandardButtonsPositions(true, true);
        }

        /// <summary>
        /// The cast drops nothing, since IsFloatValue is false and the mask allows no decimals.
        /// </summary>
        public int PageNoSelected { get { return (int)sePageNo.Value; } }

        private void sbOpenPDF_Click(object sender, EventArgs e)
        {
            m_Fname.OpenFile();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.sePageNo = new DevExpress.XtraEditors.SpinEdit();
            this.lblPageNo = new DevExpress.XtraEditors.LabelControl();
            this.sbOpenPDF = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sePageNo.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 124);
            this.pcDialog.Size = new System.Drawing.Size(232, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(64, 8);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(145, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // sePageNo
            // 
            this.sePageNo.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.sePageNo.Location = new System.Drawing.Point(118, 27);
            this.sePageNo.Name = "sePageNo";
            this.sePageNo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sePageNo.Properties.IsFloatValue = false;
            this.sePageNo.Properties.Mask.EditMask = "N00";
            this.sePageNo.Size = new System.Drawing.Size(47, 20);
            this.sePageNo.TabIndex = 1;
            // 
            // lblPageNo
            // 
            this.lblPageNo.Location = new System.Drawing.Point(25, 30);
            this.lblPageNo.Name = "lblPageNo";
            this.lblPageNo.Size = new System.Drawing.Size(63, 13);
            this.lblPageNo.TabIndex = 2;
            this.lblPageNo.Text = "Page number";
            // 
            // sbOpenPDF
            // 
            this.sbOpenPDF.Location = new System.Drawing.Point(25, 66);
            this.sbOpenPDF.Name = "sbOpenPDF";
            this.sbOpenPDF.Size = new System.Drawing.Size(156, 23);
            this.sbOpenPDF.TabIndex = 3;
            this.sbOpenPDF.Text = "Preview PDF file";
            this.sbOpenPDF.Click += new System.EventHandler(this.sbOpenPDF_Click);
            // 
            // SelectPDFPageFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(232, 167);
            this.Controls.Add(this.lblPageNo);
            this.Controls.Add(this.sbOpenPDF);
            this.Controls.Add(this.sePageNo);
            this.Name = "SelectPDFPageFrm";
            this.Text = "Select page";
            this.Controls.SetChildIndex(this.sePageNo, 0);
            this.Controls.SetChildIndex(this.sbOpenPDF, 0);
            this.Controls.SetChildIndex(this.lblPageNo, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sePageNo.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
