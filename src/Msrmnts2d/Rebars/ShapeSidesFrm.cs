/*
 * Value-input dialog that adds an Adjust sides check box to the shared input form. The constructor
 * passes the values to the base form, moves the box to the left edge and sets its initial state,
 * and AdjustSides reports whether the box is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;

namespace ObroRel.Msrmnts2d.Rebars
{
    public class ShapeSidesFrm : ilInputValuesFrm
    {
    #region Constructors

        public ShapeSidesFrm()
        {
            InitializeComponent();
        }

        public ShapeSidesFrm(Guid operationId, List<ilNameValue> vals, bool adjustSidesInitialValue)
            : base(operationId, vals)
        {
            InitializeComponent();

            base.PrepareControls(null, null, null, false);

            // Only the X coordinate changes, to 5, and the designer's Y is kept.
            ceAdjustSides.Location = new System.Drawing.Point(5, ceAdjustSides.Location.Y);
            ceAdjustSides.Checked = adjustSidesInitialValue;
        }

        /// <summary>
        /// Reads the check box at the time of the call, so it reflects the user's last choice.
        /// </summary>
        public bool AdjustSides
        {
            get { return ceAdjustSides.Checked; }
        }


    #endregion Constructors

    #region Windows Form Designer generated code

        private DevExpress.XtraEditors.CheckEdit ceAdjustSides;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ceAdjustSides = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ceAdjustSides.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Controls.Add(this.ceAdjustSides);
            this.pcDialog.Size = new System.Drawing.Size(317, 43);
            this.pcDialog.Controls.SetChildIndex(this.btnOk, 0);
            this.pcDialog.Controls.SetChildIndex(this.btnCancel, 0);
            this.pcDialog.Controls.SetChildIndex(this.ceAdjustSides, 0);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(141, 10);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(222, 10);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // ceAdjustSides
            // 
            this.ceAdjustSides.Location = new System.Drawing.Point(12, 12);
            this.ceAdjustSides.Name = "ceAdjustSides";
            this.ceAdjustSides.Properties.Caption = "Adjust sides";
            this.ceAdjustSides.Size = new System.Drawing.Size(123, 19);
            this.ceAdjustSides.TabIndex = 11;
            // 
            // ShapeSidesFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(317, 310);
            this.Name = "ShapeSidesFrm";
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ceAdjustSides.Properties)).EndInit();
            this.ResumeLayout(false);
        }

    #endregion Windows Form Designer generated code
    }
}
