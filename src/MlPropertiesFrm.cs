/*
 * Shows a dialog where the user edits labelling settings in a property grid bound to an
 * MlProperties object, and saves them when OK is clicked. The constructor builds the designer
 * controls before Init, because Init uses the repository items and rows they create. Init loads
 * the settings, binds them to the grid, and fills three label combo boxes from image file names.
 * Ticking the measurement-label check disables the label-number prefix row. OK writes any pending
 * cell edit into the bound object before saving it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using ILStandardLIB;
using ILVSLib;

namespace ObroRel
{
    public class MlPropertiesFrm : ILVSLib.ilFormDialog
    {
        public MlPropertiesFrm(Guid operationId) : base(operationId)
        {
            InitializeComponent();

            PrepareControls(null, null, null, false);

            AdjustStandardButtonsPositions(true, true);

            Init();
        }

        private void Init()
        {
            riUseMsrmntLabel.EditValueChanged += riUseMsrmntLabel_EditValueChanged;

            // Item values are 1, 2 and 3, so subtracting one gives indices 0 to 2 into
            // QntDisplayMode. For example, "Quantities" has value 2 and takes its caption from
            // QntDisplayMode[1].
            foreach (DevExpress.XtraEditors.Controls.ImageComboBoxItem imageComboBoxItem in riQuantitiesDisplayMode.Items)
                imageComboBoxItem.Description = MlProperties.QntDisplayMode[ilLIB.o2i(imageComboBoxItem.Value) - 1];

            m_MIProperties = MlProperties.Load();
            pgcMlProperties.SelectedObject = m_MIProperties;
            // Sets the prefix row's starting state with the same rule the check-box handler
            // applies later, so the row is correct before any toggle.
            erLabelNoPrefix.Enabled = !m_MIProperties.UseMsrmntLabel;

            GetLabels(riCountLabel, "CountLabel");
            GetLabels(riLengthLabel, "LengthLabel");
            GetLabels(riAreaLabel, "AreaLabel");

            pdcMIProperties.AutoHeight = true;
        }

        /// <summary>
        /// Lists every file in the Labels image folder and adds the name, without extension, of
        /// each file that starts with labelType. For example, CountLabel_Red.png adds
        /// "CountLabel_Red". Items are appended, so calling this twice on one editor duplicates
        /// them.
        /// </summary>
        public void GetLabels(RepositoryItemComboBox ri, string labelType)
        {
            string[] directories = Directory.GetFiles(ilStandardLIB.exnFolder + @"\Images\Labels");

            foreach (string directory in directories)
            {
                string labelName = Path.GetFileNameWithoutExtension(directory);
                if (labelName.StartsWith(labelType)) ri.Items.Add(labelName);
            }

            ri.Sorted = true;
            // With the text editor disabled, the user can pick only names found on disk.
            ri.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // If no file matches, the editor is disabled, so that row cannot be changed.
            if (ri.Items.Count == 0)
                ri.Enabled = false;
            else
                ri.Sorted = true;

        }

        private void riUseMsrmntLabel_EditValueChanged(object sender, System.EventArgs e)
        {
            CheckEdit edit = sender as CheckEdit;
            // Ignores events where the value did not change.
            if (edit == null || edit.EditValue == edit.OldEditValue) return;
            pgcMlProperties.CloseEditor();
            // The prefix row is editable only while the measurement label is not used.
            erLabelNoPrefix.Enabled = !edit.Checked;
        }

        /// <summary>
        /// Holds the settings the grid edits in place; Save on OK persists this same instance.
        /// </summary>
        private MlProperties m_MIProperties;

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this);
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Posting pushes the value still in the active cell editor into m_MIProperties;
            // without it, the last change made would not be saved.
            pgcMlProperties.PostEditor();
            pgcMlProperties.CloseEditor();
            m_MIProperties.Save();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pdcMIProperties = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.pgcMlProperties = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.riLabelColor = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.riShowAreaDimensions = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.riLabelNoPrefix = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.riUseMsrmntLabel = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.riQuantitiesDisplayMode = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.riCountLabel = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.riLengthLabel = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.riAreaLabel = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.crGeneral = new DevExpress.XtraVerticalGrid.Rows.CategoryRow();
            this.erLabelColor = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erLabelSize = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erUseMsrmntLabel = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erLabelNoPrefix = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erLabelNoStart = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erQuantitiesDisplayMode = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erLabelsForExtraResults = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erShowAreaDimensions = new DevExpress.XtraVerticalGrid.Rows.PGridEditorRow();
            this.erHideSideCntr = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erCountLabel = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erLengthLabel = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.erAreaLabel = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgcMlProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLabelColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riShowAreaDimensions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLabelNoPrefix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUseMsrmntLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riQuantitiesDisplayMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCountLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLengthLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riAreaLabel)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 311);
            this.pcDialog.Size = new System.Drawing.Size(519, 47);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(-313, 12);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(-214, 12);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pdcMIProperties
            // 
            this.pdcMIProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pdcMIProperties.Location = new System.Drawing.Point(0, 246);
            this.pdcMIProperties.Name = "pdcMIProperties";
            this.pdcMIProperties.PropertyGrid = this.pgcMlProperties;
            this.pdcMIProperties.Size = new System.Drawing.Size(519, 65);
            this.pdcMIProperties.TabIndex = 10;
            this.pdcMIProperties.TabStop = false;
            // 
            // pgcMlProperties
            // 
            this.pgcMlProperties.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.pgcMlProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgcMlProperties.Location = new System.Drawing.Point(0, 0);
            this.pgcMlProperties.Name = "pgcMlProperties";
            this.pgcMlProperties.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgcMlProperties.RecordWidth = 74;
            this.pgcMlProperties.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riLabelColor,
            this.riShowAreaDimensions,
            this.riLabelNoPrefix,
            this.riUseMsrmntLabel,
            this.riQuantitiesDisplayMode,
            this.riCountLabel,
            this.riLengthLabel,
            this.riAreaLabel});
            this.pgcMlProperties.RowHeaderWidth = 126;
            this.pgcMlProperties.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.crGeneral});
            this.pgcMlProperties.Size = new System.Drawing.Size(519, 246);
            this.pgcMlProperties.TabIndex = 11;
            // 
            // riLabelColor
            // 
            this.riLabelColor.AutoHeight = false;
            this.riLabelColor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riLabelColor.Name = "riLabelColor";
            // 
            // riShowAreaDimensions
            // 
            this.riShowAreaDimensions.AutoHeight = false;
            this.riShowAreaDimensions.Name = "riShowAreaDimensions";
            // 
            // riLabelNoPrefix
            // 
            this.riLabelNoPrefix.AutoHeight = false;
            this.riLabelNoPrefix.MaxLength = 4;
            this.riLabelNoPrefix.Name = "riLabelNoPrefix";
            // 
            // riUseMsrmntLabel
            // 
            this.riUseMsrmntLabel.AutoHeight = false;
            this.riUseMsrmntLabel.Name = "riUseMsrmntLabel";
            // 
            // riQuantitiesDisplayMode
            // 
            this.riQuantitiesDisplayMode.AutoHeight = false;
            this.riQuantitiesDisplayMode.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riQuantitiesDisplayMode.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("NoQuantities", 1, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Quantities", 2, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("QuantitiesWithUnit", 3, -1)});
            this.riQuantitiesDisplayMode.Name = "riQuantitiesDisplayMode";
            // 
            // riCountLabel
            // 
            this.riCountLabel.AutoHeight = false;
            this.riCountLabel.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riCountLabel.Name = "riCountLabel";
            // 
            // riLengthLabel
            // 
            this.riLengthLabel.AutoHeight = false;
            this.riLengthLabel.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riLengthLabel.Name = "riLengthLabel";
            // 
            // riAreaLabel
            // 
            this.riAreaLabel.AutoHeight = false;
            this.riAreaLabel.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riAreaLabel.Name = "riAreaLabel";
            // 
            // crGeneral
            // 
            this.crGeneral.ChildRows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.erLabelColor,
            this.erLabelSize,
            this.erUseMsrmntLabel,
            this.erLabelNoPrefix,
            this.erLabelNoStart,
            this.erQuantitiesDisplayMode,
            this.erLabelsForExtraResults,
            this.erShowAreaDimensions,
            this.erHideSideCntr,
            this.erCountLabel,
            this.erLengthLabel,
            this.erAreaLabel});
            this.crGeneral.Name = "crGeneral";
            this.crGeneral.Properties.Caption = "Labelling parameters";
            // 
            // erLabelColor
            // 
            this.erLabelColor.Height = 17;
            this.erLabelColor.IsChildRowsLoaded = true;
            this.erLabelColor.Name = "erLabelColor";
            this.erLabelColor.Properties.Caption = "LabelColor";
            this.erLabelColor.Properties.FieldName = "LabelColor";
            this.erLabelColor.Properties.RowEdit = this.riLabelColor;
            // 
            // erLabelSize
            // 
            this.erLabelSize.Height = 16;
            this.erLabelSize.IsChildRowsLoaded = true;
            this.erLabelSize.Name = "erLabelSize";
            this.erLabelSize.Properties.Caption = "LabelSize";
            this.erLabelSize.Properties.FieldName = "LabelSize";
            // 
            // erUseMsrmntLabel
            // 
            this.erUseMsrmntLabel.Name = "erUseMsrmntLabel";
            this.erUseMsrmntLabel.Properties.Caption = "UseMsrmntLabel";
            this.erUseMsrmntLabel.Properties.FieldName = "UseMsrmntLabel";
            this.erUseMsrmntLabel.Properties.RowEdit = this.riUseMsrmntLabel;
            // 
            // erLabelNoPrefix
            // 
            this.erLabelNoPrefix.Height = 16;
            this.erLabelNoPrefix.IsChildRowsLoaded = true;
            this.erLabelNoPrefix.Name = "erLabelNoPrefix";
            this.erLabelNoPrefix.Properties.Caption = "LabelNoPrefix";
            this.erLabelNoPrefix.Properties.FieldName = "LabelNoPrefix";
            this.erLabelNoPrefix.Properties.RowEdit = this.riLabelNoPrefix;
            // 
            // erLabelNoStart
            // 
            this.erLabelNoStart.Height = 16;
            this.erLabelNoStart.IsChildRowsLoaded = true;
            this.erLabelNoStart.Name = "erLabelNoStart";
            this.erLabelNoStart.Properties.Caption = "LabelNoStart";
            this.erLabelNoStart.Properties.FieldName = "LabelNoStart";
            // 
            // erQuantitiesDisplayMode
            // 
            this.erQuantitiesDisplayMode.Name = "erQuantitiesDisplayMode";
            this.erQuantitiesDisplayMode.Properties.Caption = "QuantitiesDisplayMode";
            this.erQuantitiesDisplayMode.Properties.FieldName = "QuantitiesDisplayMode";
            this.erQuantitiesDisplayMode.Properties.RowEdit = this.riQuantitiesDisplayMode;
            // 
            // erLabelsForExtraResults
            // 
            this.erLabelsForExtraResults.Name = "erLabelsForExtraResults";
            this.erLabelsForExtraResults.Properties.Caption = "LabelsForExtraResults";
            this.erLabelsForExtraResults.Properties.FieldName = "LabelsForExtraResults";
            this.erLabelsForExtraResults.Properties.RowEdit = this.riShowAreaDimensions;
            // 
            // erShowAreaDimensions
            // 
            this.erShowAreaDimensions.Height = 17;
            this.erShowAreaDimensions.IsChildRowsLoaded = true;
            this.erShowAreaDimensions.Name = "erShowAreaDimensions";
            this.erShowAreaDimensions.Properties.Caption = "ShowAreaDimensions";
            this.erShowAreaDimensions.Properties.FieldName = "ShowAreaDimensions";
            this.erShowAreaDimensions.Properties.RowEdit = this.riShowAreaDimensions;
            // 
            // erHideSideCntr
            // 
            this.erHideSideCntr.Name = "erHideSideCntr";
            this.erHideSideCntr.Properties.Caption = "HideSideCntr";
            this.erHideSideCntr.Properties.FieldName = "HideSideCntr";
            this.erHideSideCntr.Properties.RowEdit = this.riShowAreaDimensions;
            // 
            // erCountLabel
            // 
            this.erCountLabel.Name = "erCountLabel";
            this.erCountLabel.Properties.Caption = "CountLabel";
            this.erCountLabel.Properties.FieldName = "CountLabel";
            this.erCountLabel.Properties.RowEdit = this.riCountLabel;
            // 
            // erLengthLabel
            // 
            this.erLengthLabel.Name = "erLengthLabel";
            this.erLengthLabel.Properties.Caption = "LengthLabel";
            this.erLengthLabel.Properties.FieldName = "LengthLabel";
            this.erLengthLabel.Properties.RowEdit = this.riLengthLabel;
            // 
            // erAreaLabel
            // 
            this.erAreaLabel.Name = "erAreaLabel";
            this.erAreaLabel.Properties.Caption = "AreaLabel";
            this.erAreaLabel.Properties.FieldName = "AreaLabel";
            this.erAreaLabel.Properties.RowEdit = this.riAreaLabel;
            // 
            // MlPropertiesFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(519, 358);
            this.Controls.Add(this.pgcMlProperties);
            this.Controls.Add(this.pdcMIProperties);
            this.Name = "MlPropertiesFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Labelling properties";
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.pdcMIProperties, 0);
            this.Controls.SetChildIndex(this.pgcMlProperties, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pgcMlProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLabelColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riShowAreaDimensions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLabelNoPrefix)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUseMsrmntLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riQuantitiesDisplayMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCountLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riLengthLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riAreaLabel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PropertyDescriptionControl pdcMIProperties;
        private PropertyGridControl pgcMlProperties;
        private CategoryRow crGeneral;
        private PGridEditorRow erLabelNoStart;
        private PGridEditorRow erLabelNoPrefix;
        private PGridEditorRow erLabelColor;
        private PGridEditorRow erLabelSize;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit riLabelColor;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riShowAreaDimensions;
        private PGridEditorRow erShowAreaDimensions;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit riLabelNoPrefix;
        private EditorRow erQuantitiesDisplayMode;
        /// <summary>
        /// This row, erShowAreaDimensions and erHideSideCntr all use the riShowAreaDimensions check
        /// editor.
        /// </summary>
        private EditorRow erLabelsForExtraResults;
        private EditorRow erUseMsrmntLabel;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riUseMsrmntLabel;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riQuantitiesDisplayMode;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riCountLabel;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riLengthLabel;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riAreaLabel;
        private EditorRow erCountLabel;
        private EditorRow erLengthLabel;
        private EditorRow erAreaLabel;
        private EditorRow erHideSideCntr;
    }
}
