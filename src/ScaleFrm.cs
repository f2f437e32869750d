/*
 * Shows a dialog that asks for a positive length in the drawing's unit style: decimal, US
 * architectural (feet, inches and a fraction) or US engineering (feet and decimal inches). The
 * constructor reads the unit type and decimal count from the drawing properties and leaves only
 * the matching tab page visible. On load, each editor is data-bound to a public auto-property, and
 * ScaleLength reads those properties. For decimal units it returns the typed value; for the other
 * styles it builds a feet-inch string, parses it with LUnits and divides the result by 12.
 * btnOk_Click calls ilLIB.MessageExceptionRsrc for a zero or negative length before setting the OK
 * result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;
using VectorDraw.Geometry;

namespace ObroRel
{
    /// <summary>
    /// (AIR.01)
    /// </summary>
    public class ScaleFrm : ILVSLib.ilFormDialog
    {
        /// <summary>
        /// Keeps its default enum value when drngProps is null; it picks the visible page, the
        /// focused editor and how ScaleLength computes its result.
        /// </summary>
        private LUnits.LUnitType fUnitType;
        /// <summary>
        /// Passed to LUnits only when parsing architectural or engineering strings.
        /// </summary>
        private short fDecimalPlaces;

        private DevExpress.XtraTab.XtraTabControl xtcLength;
        private DevExpress.XtraTab.XtraTabPage tpMetric;
        private DevExpress.XtraTab.XtraTabPage tpUSArchitectural;
        private DevExpress.XtraEditors.LabelControl lblMeters;
        private DevExpress.XtraEditors.SpinEdit seFeet;
        private DevExpress.XtraEditors.LabelControl lblFeet;
        private DevExpress.XtraEditors.SpinEdit seInches;
        private DevExpress.XtraEditors.LabelControl lblInches;
        private DevExpress.XtraEditors.SpinEdit seInchesDenominator;
        private DevExpress.XtraEditors.LabelControl lblDash;
        private DevExpress.XtraEditors.SpinEdit seInchesNominator;
        private DevExpress.XtraEditors.LabelControl lblFraction;
        private DevExpress.XtraTab.XtraTabPage tpUSEngineering;
        private DevExpress.XtraEditors.SpinEdit seInchesEng;
        private DevExpress.XtraEditors.LabelControl lblInchesEng;
        private DevExpress.XtraEditors.SpinEdit seFeetEng;
        private DevExpress.XtraEditors.LabelControl lblFeetEng;
        private DevExpress.XtraEditors.TextEdit teMeters;
        private IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScaleFrm(Guid operationId, DrawingProperties drngProps)
            : base(operationId)
        {
            InitializeComponent();
            PrepareControls(null, null, null, false);

            if (drngProps != null)
            {
                fUnitType = (LUnits.LUnitType)drngProps.UnitsType;

                fDecimalPlaces = drngProps.ScaleDecimalsNo;
            }

            // Every page is hidden first so that only the one matching page is shown; a unit type
            // outside the three cases leaves no page visible.
            foreach (DevExpress.XtraTab.XtraTabPage page in xtcLength.TabPages)
                page.PageVisible = false;
            switch (fUnitType)
            {
                case LUnits.LUnitType.luDecimal:
                    this.tpMetric.PageVisible = true;
                    break;
                case LUnits.LUnitType.luArchitectural:
                    this.tpUSArchitectural.PageVisible = true;
                    break;
                case LUnits.LUnitType.luEngineering:
                    this.tpUSEngineering.PageVisible = true;
                    break;
            }
            // The drawing's own unit name replaces the default "m" label, but only for decimal
            // units.
            if ((drngProps != null) && fUnitType == LUnits.LUnitType.luDecimal)
                lblMeters.Text = drngProps.Unit;
            AdjustStandardButtonsPositions(true, true);
        }

        /// <summary>
        /// Returns the selected user input length
        /// </summary>
        public double ScaleLength
        {
            get
            {
                // Decimal units need no parsing and are returned as typed, with no division by 12.
                if (fUnitType == LUnits.LUnitType.luDecimal)
                    return this.m_Meters; /* Inputed Meters */
                else
                {
                    LUnits lUnits = new LUnits(fUnitType, fDecimalPlaces, LUnits.LZeroSuppression.Zero);
                    string s;
                    // For example, feet 5, inches 3 and fraction 1/2 give the string 5'-3 1/2".
                    if (fUnitType == LUnits.LUnitType.luArchitectural)
                        s = string.Format("{0}'-{1} {2}/{3}\"", m_Feet, m_Inches, m_InchesNominator, m_InchesDenominator);
                    else
                        s = string.Format("{0}'-{1}", this.m_FeetEng, ilLIB.Num2Calc(this.m_InchesEng.ToString()));

                    // Both string forms go through the same parser, and its result is divided by
                    // 12.
                    return lUnits.LengthFromString(s) / 12;
                }
            }
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            // The 1e-09 tolerance treats tiny values as zero. ScaleLength is evaluated twice here,
            // and each read rebuilds and re-parses the string.
            if (ScaleLength.IsZero(1e-09) || (ScaleLength < 0))
                ilLIB.MessageExceptionRsrc("LengthShouldBeGreaterThanZero");
            // The designer sets btnOk.DialogResult to None, so this assignment is what closes the
            // dialog with OK.
            this.DialogResult = DialogResult.OK;
        }

        private void ScaleFrm_Load(object sender, EventArgs e)
        {
            // Bindings are added in Load, after the constructor has run. Each property name is
            // matched as a string, so renaming an auto-property below breaks its binding.
            teMeters.DataBindings.Add("Text", this, "m_Meters");
            seFeet.DataBindings.Add("Value", this, "m_Feet");
            seInches.DataBindings.Add("Value", this, "m_Inches");
            seInchesNominator.DataBindings.Add("Value", this, "m_InchesNominator");
            seInchesDenominator.DataBindings.Add("Value", this, "m_InchesDenominator");
            seFeetEng.DataBindings.Add("Value", this, "m_FeetEng");
            seInchesEng.DataBindings.Add("Value", this, "m_InchesEng");

            // Focus goes to the first editor on the visible page.
            switch (fUnitType)
            {
                case LUnits.LUnitType.luDecimal:
                    this.ActiveControl = teMeters;
                    break;
                case LUnits.LUnitType.luArchitectural:
                    this.ActiveControl = seFeet;
                    break;
                case LUnits.LUnitType.luEngineering:
                    this.ActiveControl = seFeetEng;
                    break;
            }

            // The is-check matches any editor derived from TextEdit; selecting its text lets
            // typing replace the current value.
            if (this.ActiveControl is DevExpress.XtraEditors.TextEdit)
                (this.ActiveControl as DevExpress.XtraEditors.TextEdit).SelectAll();
        }

        /// <summary>
        /// These auto-properties are the binding targets and hold the values that ScaleLength
        /// reads.
        /// </summary>
        public double m_Meters { get; set; }

        public int m_Feet { get; set; }

        public int m_Inches { get; set; }

        public int m_InchesNominator { get; set; }

        public int m_InchesDenominator { get; set; }

        public int m_FeetEng { get; set; }

        /// <summary>
        /// This is a double because seInchesEng, unlike the other spin editors, has no integer
        /// mask, so decimal inches can be entered.
        /// </summary>
        public double m_InchesEng { get; set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.xtcLength = new DevExpress.XtraTab.XtraTabControl();
            this.tpMetric = new DevExpress.XtraTab.XtraTabPage();
            this.teMeters = new DevExpress.XtraEditors.TextEdit();
            this.lblMeters = new DevExpress.XtraEditors.LabelControl();
            this.tpUSArchitectural = new DevExpress.XtraTab.XtraTabPage();
            this.seInchesDenominator = new DevExpress.XtraEditors.SpinEdit();
            this.lblDash = new DevExpress.XtraEditors.LabelControl();
            this.seInchesNominator = new DevExpress.XtraEditors.SpinEdit();
            this.lblFraction = new DevExpress.XtraEditors.LabelControl();
            this.seInches = new DevExpress.XtraEditors.SpinEdit();
            this.lblInches = new DevExpress.XtraEditors.LabelControl();
            this.seFeet = new DevExpress.XtraEditors.SpinEdit();
            this.lblFeet = new DevExpress.XtraEditors.LabelControl();
            this.tpUSEngineering = new DevExpress.XtraTab.XtraTabPage();
            this.seInchesEng = new DevExpress.XtraEditors.SpinEdit();
            this.lblInchesEng = new DevExpress.XtraEditors.LabelControl();
            this.seFeetEng = new DevExpress.XtraEditors.SpinEdit();
            this.lblFeetEng = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtcLength)).BeginInit();
            this.xtcLength.SuspendLayout();
            this.tpMetric.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMeters.Properties)).BeginInit();
            this.tpUSArchitectural.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesDenominator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesNominator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seInches.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seFeet.Properties)).BeginInit();
            this.tpUSEngineering.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesEng.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seFeetEng.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 88);
            this.pcDialog.Size = new System.Drawing.Size(329, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(150, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(240, 8);
            // 
            // xtcLength
            // 
            this.xtcLength.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcLength.Location = new System.Drawing.Point(0, 0);
            this.xtcLength.Name = "xtcLength";
            this.xtcLength.SelectedTabPage = this.tpMetric;
            this.xtcLength.Size = new System.Drawing.Size(329, 131);
            this.xtcLength.TabIndex = 1;
            this.xtcLength.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpMetric,
            this.tpUSArchitectural,
            this.tpUSEngineering});
            // 
            // tpMetric
            // 
            this.tpMetric.Controls.Add(this.teMeters);
            this.tpMetric.Controls.Add(this.lblMeters);
            this.tpMetric.Name = "tpMetric";
            this.tpMetric.Size = new System.Drawing.Size(323, 103);
            this.tpMetric.Text = "Metric";
            // 
            // teMeters
            // 
            this.teMeters.Location = new System.Drawing.Point(51, 18);
            this.teMeters.Name = "teMeters";
            this.teMeters.Properties.Appearance.Options.UseTextOptions = true;
            this.teMeters.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.teMeters.Size = new System.Drawing.Size(48, 20);
            this.teMeters.TabIndex = 2;
            // 
            // lblMeters
            // 
            this.lblMeters.Location = new System.Drawing.Point(28, 21);
            this.lblMeters.Name = "lblMeters";
            this.lblMeters.Size = new System.Drawing.Size(8, 13);
            this.lblMeters.TabIndex = 0;
            this.lblMeters.Text = "m";
            // 
            // tpUSArchitectural
            // 
            this.tpUSArchitectural.Controls.Add(this.seInchesDenominator);
            this.tpUSArchitectural.Controls.Add(this.lblDash);
            this.tpUSArchitectural.Controls.Add(this.seInchesNominator);
            this.tpUSArchitectural.Controls.Add(this.lblFraction);
            this.tpUSArchitectural.Controls.Add(this.seInches);
            this.tpUSArchitectural.Controls.Add(this.lblInches);
            this.tpUSArchitectural.Controls.Add(this.seFeet);
            this.tpUSArchitectural.Controls.Add(this.lblFeet);
            this.tpUSArchitectural.Name = "tpUSArchitectural";
            this.tpUSArchitectural.Size = new System.Drawing.Size(323, 103);
            this.tpUSArchitectural.Text = "US Architectural";
            // 
            // seInchesDenominator
            // 
            this.seInchesDenominator.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seInchesDenominator.Location = new System.Drawing.Point(160, 34);
            this.seInchesDenominator.Name = "seInchesDenominator";
            this.seInchesDenominator.Properties.IsFloatValue = false;
            this.seInchesDenominator.Properties.Mask.EditMask = "N00";
            this.seInchesDenominator.Size = new System.Drawing.Size(40, 20);
            this.seInchesDenominator.TabIndex = 9;
            // 
            // lblDash
            // 
            this.lblDash.Location = new System.Drawing.Point(150, 37);
            this.lblDash.Name = "lblDash";
            this.lblDash.Size = new System.Drawing.Size(4, 13);
            this.lblDash.TabIndex = 8;
            this.lblDash.Text = "/";
            // 
            // seInchesNominator
            // 
            this.seInchesNominator.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seInchesNominator.Location = new System.Drawing.Point(103, 34);
            this.seInchesNominator.Name = "seInchesNominator";
            this.seInchesNominator.Properties.IsFloatValue = false;
            this.seInchesNominator.Properties.Mask.EditMask = "N00";
            this.seInchesNominator.Size = new System.Drawing.Size(40, 20);
            this.seInchesNominator.TabIndex = 7;
            // 
            // lblFraction
            // 
            this.lblFraction.Location = new System.Drawing.Point(130, 15);
            this.lblFraction.Name = "lblFraction";
            this.lblFraction.Size = new System.Drawing.Size(39, 13);
            this.lblFraction.TabIndex = 6;
            this.lblFraction.Text = "Fraction";
            // 
            // seInches
            // 
            this.seInches.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seInches.Location = new System.Drawing.Point(57, 34);
            this.seInches.Name = "seInches";
            this.seInches.Properties.IsFloatValue = false;
            this.seInches.Properties.Mask.EditMask = "N00";
            this.seInches.Size = new System.Drawing.Size(40, 20);
            this.seInches.TabIndex = 5;
            // 
            // lblInches
            // 
            this.lblInches.Location = new System.Drawing.Point(57, 15);
            this.lblInches.Name = "lblInches";
            this.lblInches.Size = new System.Drawing.Size(32, 13);
            this.lblInches.TabIndex = 4;
            this.lblInches.Text = "Inches";
            // 
            // seFeet
            // 
            this.seFeet.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seFeet.Location = new System.Drawing.Point(11, 34);
            this.seFeet.Name = "seFeet";
            this.seFeet.Properties.IsFloatValue = false;
            this.seFeet.Properties.Mask.EditMask = "N00";
            this.seFeet.Size = new System.Drawing.Size(40, 20);
            this.seFeet.TabIndex = 3;
            // 
            // lblFeet
            // 
            this.lblFeet.Location = new System.Drawing.Point(11, 15);
            this.lblFeet.Name = "lblFeet";
            this.lblFeet.Size = new System.Drawing.Size(22, 13);
            this.lblFeet.TabIndex = 2;
            this.lblFeet.Text = "Feet";
            // 
            // tpUSEngineering
            // 
            this.tpUSEngineering.Controls.Add(this.seInchesEng);
            this.tpUSEngineering.Controls.Add(this.lblInchesEng);
            this.tpUSEngineering.Controls.Add(this.seFeetEng);
            this.tpUSEngineering.Controls.Add(this.lblFeetEng);
            this.tpUSEngineering.Name = "tpUSEngineering";
            this.tpUSEngineering.Size = new System.Drawing.Size(323, 103);
            this.tpUSEngineering.Text = "US Engineering";
            // 
            // seInchesEng
            // 
            this.seInchesEng.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seInchesEng.Location = new System.Drawing.Point(59, 34);
            this.seInchesEng.Name = "seInchesEng";
            this.seInchesEng.Size = new System.Drawing.Size(65, 20);
            this.seInchesEng.TabIndex = 9;
            // 
            // lblInchesEng
            // 
            this.lblInchesEng.Location = new System.Drawing.Point(67, 15);
            this.lblInchesEng.Name = "lblInchesEng";
            this.lblInchesEng.Size = new System.Drawing.Size(32, 13);
            this.lblInchesEng.TabIndex = 8;
            this.lblInchesEng.Text = "Inches";
            // 
            // seFeetEng
            // 
            this.seFeetEng.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seFeetEng.Location = new System.Drawing.Point(13, 34);
            this.seFeetEng.Name = "seFeetEng";
            this.seFeetEng.Properties.IsFloatValue = false;
            this.seFeetEng.Properties.Mask.EditMask = "N00";
            this.seFeetEng.Size = new System.Drawing.Size(40, 20);
            this.seFeetEng.TabIndex = 7;
            // 
            // lblFeetEng
            // 
            this.lblFeetEng.Location = new System.Drawing.Point(22, 15);
            this.lblFeetEng.Name = "lblFeetEng";
            this.lblFeetEng.Size = new System.Drawing.Size(22, 13);
            this.lblFeetEng.TabIndex = 6;
            this.lblFeetEng.Text = "Feet";
            // 
            // ScaleFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 131);
            this.Controls.Add(this.xtcLength);
            this.Name = "ScaleFrm";
            this.Text = "ScaleFrm";
            this.Load += new System.EventHandler(this.ScaleFrm_Load);
            this.Controls.SetChildIndex(this.xtcLength, 0);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtcLength)).EndInit();
            this.xtcLength.ResumeLayout(false);
            this.tpMetric.ResumeLayout(false);
            this.tpMetric.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMeters.Properties)).EndInit();
            this.tpUSArchitectural.ResumeLayout(false);
            this.tpUSArchitectural.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesDenominator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesNominator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seInches.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seFeet.Properties)).EndInit();
            this.tpUSEngineering.ResumeLayout(false);
            this.tpUSEngineering.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInchesEng.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seFeetEng.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
