/*
 * A dialog that searches the Bizprac database for price-list products or master structures and
 * returns the rows the user selects. A key press in the search box starts a 150 ms timer, and its
 * tick runs the query and binds up to 20 rows. Changing the source reloads at once. OK fills Items
 * from the selected rows, and ItemsType tells which source they came from.
 */
using System;
using ObroRel.Project;
using HostServices;
using ILVSLib;


namespace ObroRel.InterfacesToApps
{

    /// <summary>
    /// Id holds the product code or structure id; InfoId holds the supplier code, or 0 for master
    /// structures.
    /// </summary>
    public class bzprcItemToAdd
    {
        public int Id { get; set; }
        public int InfoId { get; set; }
    }

    public class bzprcSelectItemsFrm : ILVSLib.ilFormDialog
    {
        #region private data
        private ProjectDomain m_Proj;
        #endregion


        #region public properties
        /// <summary>
        /// Maps index 0 to 1 and index 1 to 2, the same values the two queries return as ItemType.
        /// </summary>
        public int ItemsType
        {
            get { return rgSource.SelectedIndex + 1; }
        }
        /// <summary>
        /// Stays null until OK is clicked.
        /// </summary>
        public System.Collections.Generic.List<bzprcItemToAdd> Items { get; set; }
        #endregion


        #region constructors
        public bzprcSelectItemsFrm(ProjectDomain proj) : base(System.Guid.Empty)
        {
            InitializeComponent();
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            m_Proj = proj;
            Init();
        }
      
        #endregion



        #region public methods

        #endregion


        #region private methods

        private void Init()
        {
            m_LoadDataTimer = new System.Windows.Forms.Timer();
            m_LoadDataTimer.Tick += new EventHandler(M_LoadDataTimer_Tick);
            m_LoadDataTimer.Interval = 150;
            m_LoadDataTimer.Enabled = false;

            // Columns can't take cell focus, so the grid works by whole rows, which suits its
            // multi-row selection.
            foreach (DevExpress.XtraGrid.Columns.GridColumn c in xgvItems.Columns) c.OptionsColumn.AllowFocus = false;

            // Starts on the price list, with the Info column captioned Supplier to match.
            rgSource.SelectedIndex = 0;
            gcInfo.Caption = "Supplier";
            
        }

        private void bzprcSelectItemsFrm_Load(object sender, EventArgs e)
        {
            AdjustStandardButtonsPositions(true, true);
        }

        #endregion


        private System.Windows.Forms.Timer m_LoadDataTimer = null;

        /// <summary>
        /// Runs the search for the current text and binds the result to the grid.
        /// </summary>
        private void M_LoadDataTimer_Tick(object sender, EventArgs e)
        {
            ilUIUtils.AssignDataSource(xgcItems, LoadData());
        }

        private System.Data.DataTable LoadData()
        {
            var searchPattern = teSearch.Text.Trim();
            // Blank or empty text returns null without running a query.
            if (string.IsNullOrEmpty(searchPattern)) return null;
            // Quotes are doubled so the text fits inside the SQL string literal; for example,
            // O'Neil becomes O''Neil.
            searchPattern = searchPattern.Replace("'", "''");

            string sQuery = "";
            if (rgSource.SelectedIndex == 0)
            {
                // Joins each product to its supplier prices and suppliers, so one product can
                // appear once for each supplier. At most 20 rows are returned, matched on name or
                // description.
                sQuery = string.Format("select first 20 1 as ItemType, lst_productcode as Id, lst_name as Name, "
                        + "lst_description as Description, slp_supplierprice_1 as Cost, Trim(sul_supplier_name) as Info, "
                        + "sul_supplier_code as InfoCode "
                        + "from file36 join file49 on slp_productcode = lst_productcode "
                        + "join file48 on sul_supplier_code = slp_supplier "
                        + "where lst_name containing '{0}' or lst_description containing '{0}' ", searchPattern);
            }
            else
            {
                // Only top-level structures (stv_level = 0) are searched; InfoCode is always 0
                // here.
                sQuery = string.Format("select first 20 2 as ItemType, stv_id as Id, stv_name as Name, "
                        + "stv_description as Description, stv_cost as Cost, Trim(stv_pricing) as Info, 0 as InfoCode "
                        + "from master_structure_view where stv_level = 0 and (stv_name containing '{0}' or stv_description containing '{0}') ", searchPattern);
            }

            // The timer is switched off after each query, even one that fails, so one keystroke
            // burst gives one search.
            try
            {
                return m_Proj.Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("Items", sQuery);
            }
            finally { m_LoadDataTimer.Enabled = false; }
        }

        private void teSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only switches the timer on and never restarts it, so the search runs 150 ms after
            // the first key of a burst and uses whatever text is there by then.
            if (!m_LoadDataTimer.Enabled) m_LoadDataTimer.Enabled = true;
        }

        /// <summary>
        /// Reloads immediately for the new source and changes the Info caption to match its column.
        /// </summary>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ilUIUtils.AssignDataSource(xgcItems, LoadData());
            if (rgSource.SelectedIndex == 0) gcInfo.Caption = "Supplier";
            else gcInfo.Caption = "Priced By";
        }

        /// <summary>
        /// Rebuilds Items on each click from the selected row handles. The designer sets the
        /// button's DialogResult to None, so the dialog closes only when this handler sets OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int[] sel = xgvItems.GetSelectedRows();
            Items = new System.Collections.Generic.List<bzprcItemToAdd>();

            // SelectedRowsCount matches the length of sel, so r stays within the array.
            for (int r = 0; r <= xgvItems.SelectedRowsCount - 1; r++)
                Items.Add(new bzprcItemToAdd()
                {
                    Id = Convert.ToInt32(xgvItems.GetRowCellValue(sel[r], gcId)),
                    InfoId = Convert.ToInt32(xgvItems.GetRowCellValue(sel[r], gcInfoCode))
                });

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }


        #region designer

        private DevExpress.XtraEditors.PanelControl pcFilters;
        private DevExpress.XtraGrid.GridControl xgcItems;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvItems;
        private DevExpress.XtraGrid.Columns.GridColumn gcName;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescription;
        private DevExpress.XtraGrid.Columns.GridColumn gcCost;
        private DevExpress.XtraGrid.Columns.GridColumn gcInfo;
        private DevExpress.XtraEditors.LabelControl lclSearch;
        private DevExpress.XtraEditors.TextEdit teSearch;
        private DevExpress.XtraEditors.RadioGroup rgSource;
        private DevExpress.XtraGrid.Columns.GridColumn gcItemType;
        private DevExpress.XtraGrid.Columns.GridColumn gcId;
        private DevExpress.XtraGrid.Columns.GridColumn gcInfoCode;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The radio items carry the values 1 and 2 for the two sources, and the first one is
        /// selected initially.
        /// </summary>
        private void InitializeComponent()
        {
            this.pcFilters = new DevExpress.XtraEditors.PanelControl();
            this.rgSource = new DevExpress.XtraEditors.RadioGroup();
            this.lclSearch = new DevExpress.XtraEditors.LabelControl();
            this.teSearch = new DevExpress.XtraEditors.TextEdit();
            this.xgcItems = new DevExpress.XtraGrid.GridControl();
            this.xgvItems = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCost = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcInfo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcItemType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcInfoCode = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcFilters)).BeginInit();
            this.pcFilters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgSource.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgcItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvItems)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 517);
            this.pcDialog.Size = new System.Drawing.Size(818, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(722, 6);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(810, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pcFilters
            // 
            this.pcFilters.Controls.Add(this.rgSource);
            this.pcFilters.Controls.Add(this.lclSearch);
            this.pcFilters.Controls.Add(this.teSearch);
            this.pcFilters.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcFilters.Location = new System.Drawing.Point(0, 0);
            this.pcFilters.Name = "pcFilters";
            this.pcFilters.Size = new System.Drawing.Size(818, 41);
            this.pcFilters.TabIndex = 1;
            // 
            // rgSource
            // 
            this.rgSource.EditValue = ((short)(1));
            this.rgSource.Location = new System.Drawing.Point(571, 9);
            this.rgSource.Name = "rgSource";
            this.rgSource.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((short)(1)), "Price List"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Master Structures", true, ((short)(2)))});
            this.rgSource.Size = new System.Drawing.Size(233, 22);
            this.rgSource.TabIndex = 2;
            this.rgSource.SelectedIndexChanged += new System.EventHandler(this.radioGroup1_SelectedIndexChanged);
            // 
            // lclSearch
            // 
            this.lclSearch.Location = new System.Drawing.Point(13, 13);
            this.lclSearch.Name = "lclSearch";
            this.lclSearch.Size = new System.Drawing.Size(33, 13);
            this.lclSearch.TabIndex = 1;
            this.lclSearch.Text = "Search";
            // 
            // teSearch
            // 
            this.teSearch.Location = new System.Drawing.Point(62, 10);
            this.teSearch.Name = "teSearch";
            this.teSearch.Size = new System.Drawing.Size(485, 20);
            this.teSearch.TabIndex = 0;
            this.teSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.teSearch_KeyDown);
            // 
            // xgcItems
            // 
            this.xgcItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgcItems.Location = new System.Drawing.Point(0, 41);
            this.xgcItems.MainView = this.xgvItems;
            this.xgcItems.Name = "xgcItems";
            this.xgcItems.Size = new System.Drawing.Size(818, 476);
            this.xgcItems.TabIndex = 2;
            this.xgcItems.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvItems});
            // 
            // xgvItems
            // 
            this.xgvItems.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcName,
            this.gcDescription,
            this.gcCost,
            this.gcInfo,
            this.gcItemType,
            this.gcId,
            this.gcInfoCode});
            this.xgvItems.GridControl = this.xgcItems;
            this.xgvItems.Name = "xgvItems";
            this.xgvItems.OptionsBehavior.Editable = false;
            this.xgvItems.OptionsCustomization.AllowFilter = false;
            this.xgvItems.OptionsCustomization.AllowGroup = false;
            this.xgvItems.OptionsSelection.MultiSelect = true;
            this.xgvItems.OptionsView.ShowGroupPanel = false;
            // 
            // gcName
            // 
            this.gcName.Caption = "Name";
            this.gcName.FieldName = "Name";
            this.gcName.Name = "gcName";
            this.gcName.Visible = true;
            this.gcName.VisibleIndex = 0;
            this.gcName.Width = 163;
            // 
            // gcDescription
            // 
            this.gcDescription.Caption = "Description";
            this.gcDescription.FieldName = "Description";
            this.gcDescription.Name = "gcDescription";
            this.gcDescription.Visible = true;
            this.gcDescription.VisibleIndex = 1;
            this.gcDescription.Width = 395;
            // 
            // gcCost
            // 
            this.gcCost.Caption = "Cost";
            this.gcCost.FieldName = "Cost";
            this.gcCost.Name = "gcCost";
            this.gcCost.Visible = true;
            this.gcCost.VisibleIndex = 2;
            this.gcCost.Width = 107;
            // 
            // gcInfo
            // 
            this.gcInfo.Caption = "Info";
            this.gcInfo.FieldName = "Info";
            this.gcInfo.Name = "gcInfo";
            this.gcInfo.Visible = true;
            this.gcInfo.VisibleIndex = 3;
            this.gcInfo.Width = 135;
            // 
            // gcItemType
            // 
            this.gcItemType.Caption = "ItemType";
            this.gcItemType.FieldName = "ItemType";
            this.gcItemType.Name = "gcItemType";
            this.gcItemType.Visible = true;
            this.gcItemType.VisibleIndex = 4;
            // 
            // gcId
            // 
            this.gcId.Caption = "Id";
            this.gcId.FieldName = "Id";
            this.gcId.Name = "gcId";
            this.gcId.Visible = true;
            this.gcId.VisibleIndex = 5;
            // 
            // gcInfoCode
            // 
            this.gcInfoCode.Caption = "InfoCode";
            this.gcInfoCode.FieldName = "InfoCode";
            this.gcInfoCode.Name = "gcInfoCode";
            this.gcInfoCode.Visible = true;
            this.gcInfoCode.VisibleIndex = 6;
            // 
            // bzprcSelectItemsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(818, 560);
            this.Controls.Add(this.xgcItems);
            this.Controls.Add(this.pcFilters);
            this.Name = "bzprcSelectItemsFrm";
            this.Text = "Select items";
            this.Load += new System.EventHandler(this.bzprcSelectItemsFrm_Load);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.pcFilters, 0);
            this.Controls.SetChildIndex(this.xgcItems, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcFilters)).EndInit();
            this.pcFilters.ResumeLayout(false);
            this.pcFilters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgSource.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgcItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvItems)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
