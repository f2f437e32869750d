/*
 * Keeps the layout of a measurements table, its parameters and an ordered column list, and stores
 * it as an XML definition in a document specification record. The constructor runs Load, which
 * reads the record for the given id, parses its DataSet (table 0 parameters, table 1 columns),
 * passes the columns through AdjustColumns and falls back to SetDefaults when no definition
 * exists. Save writes the same two tables back with their schema, and Delete removes the record;
 * both send a library change notification. RebarsTableSpec reuses this flow through the virtual
 * SpecKind, SpecCode, ParamsTable, LoadOtherParams, SetDefaults and AdjustColumns members.
 */
using static ObroRel.Utilities.exnServices;
using HostServices;
using HostServices.Notifications;
using ILVSLib;
using ILStandardLIB;
using ObjectSerialization;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

namespace ObroRel
{
    /// <summary>
    /// Display and sorting settings of one table; ParamsTable turns an instance into the one-row
    /// parameters table that Save stores and Load reads back field by field.
    /// </summary>
    public class Msrmnts2dTableParams
    {
        /// <summary>
        /// These values stand for a new specification, and for a stored one whose parameters table
        /// doesn't have exactly one row, since Load then keeps them.
        /// </summary>
        public Msrmnts2dTableParams()
        {
            TextHeight = 30;
            RowHeight = 45;
            Code = "";
            TextColor = System.Drawing.Color.Green;
            FrameColor = System.Drawing.Color.Gray;
            BackgroundColor = System.Drawing.Color.Transparent; ;
            BackgroundVisible = 0;
            ShowZeroQuantities = 1;
            ReportType = 0;
            TextStyle = "Arial";
            SortingField = 0;
            SortDescending = 0;
        }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "Code")]
        public string   Code { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "Description")]
        public string Description { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "ReportType")]
        public string ReportTypeStr { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "SortingField")]
        public string SortingFieldStr { get; set; }

        [LocalizedDescription("RebarsTableSpecFrm", "SortDescending")]
        public int SortDescending { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "TextStyle")]
        public string TextStyle { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "TextHeight")]
        public double TextHeight { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "RowHeight")]
        public double RowHeight { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "TextColor")]
        public System.Drawing.Color TextColor { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "FrameColor")]
        public System.Drawing.Color FrameColor { get; set; }

        [LocalizedDescription("Msrmnts2dTableSpecFrm", "ShowZeroQuantities")]
        public int ShowZeroQuantities { get; set; }

        [LocalizedDescription("RebarsTableSpecFrm", "BackgroundColor")]
        public System.Drawing.Color BackgroundColor { get; set; }

        [LocalizedDescription("RebarsTableSpecFrm", "BackgroundVisible")]
        public int BackgroundVisible { get; set; }

        /// <summary>
        /// ReportType and SortingField are the numeric values Load reads back; Load does not read
        /// the Str properties beside them.
        /// </summary>
        public int ReportType { get; set; }

        public int SortingField { get; set; }

        /// <summary>
        /// Load reads these four flags without checking that their columns exist, unlike
        /// SortingField, BackgroundColor or BackgroundVisible.
        /// </summary>
        public int IsBold { get; set; }

        public int IsItalic { get; set; }

        public int IsUnderline { get; set; }

        public int IsStrikeOut { get; set; }
    }

    public class Msrmnts2dTableSpec : INotifyPropertyChanged
    {
        /// <summary>
        /// Resource category used to look up the column descriptions of measurement tables.
        /// </summary>
        public const string Categ = "Msrmnts2dTableSpecFrm";

        private Guid    m_Id;

        [IncludeInTableIgnore]
        public BindingList<Msrmnts2dTableColumn> Columns { get; set; }

        /// <summary>
        /// Cache behind ColumnsSorted; it is filled on first read and is not reset when Columns is
        /// replaced or positions change.
        /// </summary>
        [IncludeInTableIgnore]
        public List<Msrmnts2dTableColumn> m_ColumnsSorted = null; 

        [IncludeInTableIgnore]
        public List<Msrmnts2dTableColumn> ColumnsSorted
        {
            get
            {
                // Example: columns at Pos 3, 1, 2 come back in the order 1, 2, 3, and stay in that
                // order until the field is set back to null.
                if (m_ColumnsSorted == null)
                    m_ColumnsSorted = Columns.OrderBy(x => x.Pos).ToList();
                return m_ColumnsSorted;
            }
        }

        /// <summary>
        /// True only when the record lookup returned exactly one row, even if that row had no
        /// definition and defaults were used.
        /// </summary>
        [IncludeInTableIgnore]
        public bool TableSpecExists { get; set; }

        public Msrmnts2dTableParams Params { get; set; }

        /// <summary>
        /// A null or empty id loads an empty record and so ends in the defaults; any other id must
        /// parse as a Guid or the constructor throws.
        /// </summary>
        public Msrmnts2dTableSpec(string id)
        {
            m_Id = String.IsNullOrEmpty(id) ? Guid.Empty : new Guid(id);
            Load();
        }

        public Guid Id
        {
            get
            {
                return m_Id;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Five standard columns at Pos 1 to 5, with empty descriptions that
        /// AdjustFieldDescriptions then fills from resources.
        /// </summary>
        public virtual void SetDefaults()
        {
            Columns = new BindingList<Msrmnts2dTableColumn>();
            Columns.Add(new Msrmnts2dTableColumn(){ Pos = 1, Clmn = (int)Msrmnts2dTableColumns.Label, Description = "", Visible = true, Width = 350, HorAlignment = 0, Type = typeof(string), MaxLength = 255 });
            Columns.Add(new Msrmnts2dTableColumn() { Pos = 2, Clmn = (int)Msrmnts2dTableColumns.MsrmntType, Description = "", Visible = true, Width = 80, HorAlignment = 2, Type = typeof(string), MaxLength = 20 });
            Columns.Add(new Msrmnts2dTableColumn() { Pos = 3, Clmn = (int)Msrmnts2dTableColumns.Value, Description = "", Visible = true, Width = 150, HorAlignment = 1, DecimalsNo = 2, Type = typeof(double) });
            Columns.Add(new Msrmnts2dTableColumn() { Pos = 4, Clmn = (int)Msrmnts2dTableColumns.Quantity, Description = "", Visible = true, Width = 45, HorAlignment = 2, Type = typeof(byte[]) });
            Columns.Add(new Msrmnts2dTableColumn() { Pos = 5, Clmn = (int)Msrmnts2dTableColumns.MsrmntLabel, Description = "", Visible = true, Width = 100, HorAlignment = 0, Type = typeof(string), MaxLength = 100 });
            AdjustFieldDescriptions();
        }

        /// <summary>
        /// Document specification code under which records of this kind are stored and checked for
        /// duplicate names.
        /// </summary>
        protected virtual string SpecKind { get { return LibData.Msrmnts2dTableSpec; } }

        /// <summary>
        /// The name that Save requires and checks for uniqueness within SpecKind.
        /// </summary>
        protected virtual string SpecCode { get { return Params.Code; } }

        protected virtual DataTable ParamsTable()
        {
            var parsList = new List<Msrmnts2dTableParams>();
            parsList.Add(Params);
            return ilLIB.ToDataTable(parsList, "Msrmnts2dTableSpec");
        }

        // true when a derived specification has read its own parameters from the row
        protected virtual bool LoadOtherParams(DataRow row)
        {
            return false;
        }

        /// <summary>
        /// Builds the lookup argument for LoadData: an empty id asks for an empty record, any other
        /// id for that record.
        /// </summary>
        private DocSpecsParams GetDocSpecParams()
        {
            var docParams = new DocSpecsParams();
            if (m_Id == Guid.Empty)
                docParams.LoadEmpty = true;
            else
                docParams.Id = m_Id;
            return docParams;
        }

        public bool Save()
        {
            // An empty name is refused before anything is written.
            if ( String.IsNullOrEmpty(SpecCode) )
            {
                ilLIB.MsgBoxRsrc("EmptyDescription", false);
                return false;
            }

            // Looks up a record of the same kind and name; quotes in the name are doubled to fit
            // the literal.
            var desc = ExnAppServices.InstanceServices.LibHostServices.Datastore.CreateAndLoadDatatable("temp", $"Select DSId From alcLIBDocSpecs Where (DSCode = '{SpecKind}') and (DSDescription = '{SpecCode.Replace("'", "''")}')");
            // A match that belongs to another id blocks the save. For a new specification Id is
            // Guid.Empty, so any existing record with that name blocks it.
            if (desc.Rows.Count == 1 && Id != new Guid(desc.Rows[0]["DSId"].ToString()))
            {
                ilLIB.MsgBoxRsrc("DescriptionExists", false);
                return false;
            }

            DataSet dSet = new DataSet("Msrmnts2dTableSpec");

            // Table order matters: Load reads table 0 as parameters and table 1 as columns.
            DataTable dtbl = ParamsTable();
            dSet.Tables.Add(dtbl);

            dtbl = ilLIB.ToDataTable(Columns, "Msrmnts2dTableColumns");
            dSet.Tables.Add(dtbl);

            MemoryStream memoryStream = new MemoryStream();
            // The schema is written with the data, so Load can read it back with
            // XmlReadMode.ReadSchema and keep the column types.
            dSet.WriteXml(memoryStream, XmlWriteMode.WriteSchema);

            var dataSHET = ExnAppServices.InstanceServices.LoadData(Guid.Empty,
                             null,
                             new DataItem[] { DataItem.DocSpecDefinition },
                             new string[] { null },
                             new object[] { GetDocSpecParams() });

            DataRow docSpecRow;
            // With no record for this id, a new row is made with a fresh DSId and this SpecKind.
            if (dataSHET.Tables[0].Rows.Count == 0)
            {
                docSpecRow = dataSHET.Tables[0].NewRow();
                docSpecRow["DSId"] = Guid.NewGuid();
                docSpecRow["DSCode"] = SpecKind;
                docSpecRow["DSDescription"] = "";
                dataSHET.Tables[0].Rows.Add(docSpecRow);
            }
            else
                docSpecRow = dataSHET.Tables[0].Rows[0];

            // Name and definition are set on new and existing rows alike.
            docSpecRow["DSDescription"] = SpecCode;
            docSpecRow["DSDefinition"] = memoryStream.ToArray();

            ExnAppServices.InstanceServices.SaveData(Guid.Empty, dataSHET,
                                                      null, null, null, false, false);

            // Listeners are told the library changed only after the data is saved.
            NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.ObjectChanged, null));
            return true;
        }

        public bool Delete()
        {
            // An unsaved specification, or a record that is no longer found, returns false without
            // saving.
            if (m_Id == Guid.Empty)
                return false;

            var dataSHET = ExnAppServices.InstanceServices.LoadData(Guid.Empty, 
                                                                    null, 
                                                                    new DataItem[] {DataItem.DocSpecDefinition }, 
                                                                    new string[] { null }, 
                                                                    new object[] { GetDocSpecParams() });
            if (dataSHET.Tables[0].Rows.Count == 0)
                return false;

            // The row is only marked deleted here; SaveData carries out the removal.
            dataSHET.Tables[0].Rows[0].Delete();
            ExnAppServices.InstanceServices.SaveData(Guid.Empty, dataSHET,
                                                 null, null, null, false, false);
            NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.ObjectChanged, null));
            return true;
        }

        /// <summary>
        /// Fills only empty descriptions, using the resource key FieldName + ".Description";
        /// descriptions that are not empty are kept.
        /// </summary>
        private void AdjustFieldDescriptions()
        {
            foreach (var clm in Columns)
            {
                if (clm.Description == "")
                    clm.Description = ResourceMngr.rsrcGet(Categ, clm.FieldName + ".Description");
            }
        }

        /// <summary>
        /// Normalises loaded columns: it drops the Label column, adds a hidden MsrmntLabel column
        /// when missing, sorts by Pos and renumbers from 1. Example: stored Label 1, MsrmntType 2,
        /// Value 3 and Quantity 4 lose Label, gain MsrmntLabel at 5, and end as MsrmntType 1, Value
        /// 2, Quantity 3, MsrmntLabel 4.
        /// </summary>
        protected virtual void AdjustColumns(List<Msrmnts2dTableColumn> clmns)
        {
            var labelColumn = clmns.FirstOrDefault(lbl => lbl.FieldName == "Label");
            if (labelColumn != null) clmns.Remove(labelColumn);

            if (clmns.FirstOrDefault(lbl => lbl.FieldName == Msrmnts2dTableColumns.MsrmntLabel.ToString()) == null)
            {
                var msrLabelColumn = new Msrmnts2dTableColumn() { Pos = 5, Clmn = (int)Msrmnts2dTableColumns.MsrmntLabel, Description = "", Visible = true, Width = 100, HorAlignment = 0, Type = typeof(string), MaxLength = 100 };   //MsrmntLabel
                msrLabelColumn.Description = ResourceMngr.rsrcGet(Categ, msrLabelColumn.FieldName + ".Description");
                msrLabelColumn.Visible = false;
                clmns.Add(msrLabelColumn);
            }

            // Columns with the same Pos keep their input order, because OrderBy is stable.
            Columns = new BindingList<Msrmnts2dTableColumn>(clmns.OrderBy(cl => cl.Pos).ToList());

            var idx = 1;
            foreach (var clmn in Columns)
                clmn.Pos = idx++;
        }

        private void Load()
        {
            var dataSHET = ExnAppServices.InstanceServices.LoadData(Guid.Empty,
                                             null,
                                             new DataItem[] { DataItem.DocSpecDefinition },
                                             new string[] { null },
                                             new object[] { GetDocSpecParams() });

            // Defaults are needed when there is no record or its definition is null; an empty byte
            // array is caught further down.
            var extSpec = dataSHET.Tables[0].Rows.Count == 0 || dataSHET.Tables[0].Rows[0]["DSDefinition"] == DBNull.Value;
            TableSpecExists = dataSHET.Tables[0].Rows.Count == 1;

            Params = new Msrmnts2dTableParams();
            if ( !extSpec )
            {
                byte[] emp_byte = (byte[])dataSHET.Tables[0].Rows[0]["DSDefinition"];
                var memStream = new MemoryStream(emp_byte);
                if (memStream == null || memStream.Length == 0)
                    extSpec = true;
                else
                {
                    var dSet = new DataSet("Msrmnts2dTableSpec");
                    memStream.Position = 0;
                    // ReadSchema restores the column types that Save wrote.
                    dSet.ReadXml(memStream, XmlReadMode.ReadSchema);
                    var columnsTbl = dSet.Tables[1];
                    // Older column tables may lack some fields: Clmn falls back to Pos, DecimalsNo
                    // to 2, MaxLength to Width and AuxFieldName to null. Type is rebuilt from its
                    // stored name with Type.GetType.
                    var cols = columnsTbl.AsEnumerable()
                               .Select(tbl => new Msrmnts2dTableColumn()
                               {
                                   Pos = Convert.ToInt32(tbl["Pos"]),
                                   Clmn = columnsTbl.Columns.Contains("Clmn") ? Convert.ToInt32(tbl["Clmn"]) : Convert.ToInt32(tbl["Pos"]),
                                   Description = tbl["Description"].ToString(),
                                   Visible = Convert.ToBoolean(tbl["Visible"]),
                                   Width = Convert.ToInt32(tbl["Width"]),
                                   HorAlignment = Convert.ToInt32(tbl["HorAlignment"]),
                                   DecimalsNo = columnsTbl.Columns["DecimalsNo"] != null ? Convert.ToInt32(tbl["DecimalsNo"]) : 2,
                                   AuxFieldName = columnsTbl.Columns["AuxFieldName"] == null ? null : tbl["AuxFieldName"].ToString(),
                                   MaxLength = columnsTbl.Columns["MaxLength"] != null ? Convert.ToInt32(tbl["MaxLength"]) : Convert.ToInt32(tbl["Width"]),
                                   Type = Type.GetType(tbl["Type"].ToString())
                               });

                    // AdjustColumns sets Columns itself, before any parameters are read, so a
                    // derived override decides the final column list.
                    AdjustColumns(cols.ToList());
                    var prms_tbl = dSet.Tables[0];
                    // Parameters are read only from a single-row table. A derived class that reads
                    // them in LoadOtherParams returns true and skips the reads below; with any
                    // other row count Params keeps its constructor defaults.
                    if(prms_tbl.Rows.Count == 1 && !LoadOtherParams(prms_tbl.Rows[0]))
                    {
                        // Accepts the sort column under either name, SortDesending or
                        // SortDescending, and prefers the first when it is present.
                        var clmnName = prms_tbl.Columns.IndexOf("SortDesending") < 0 ? "SortDescending": "SortDesending";
                        Params.Code = prms_tbl.Rows[0]["Code"].ToString();
                        Params.Description = prms_tbl.Rows[0]["Description"].ToString();
                        Params.ReportType = Convert.ToInt32(prms_tbl.Rows[0]["ReportType"]);
                        Params.TextStyle = prms_tbl.Rows[0]["TextStyle"].ToString();
                        Params.TextHeight = Convert.ToDouble(prms_tbl.Rows[0]["TextHeight"]);
                        Params.RowHeight = Convert.ToDouble(prms_tbl.Rows[0]["RowHeight"]);
                        Params.ShowZeroQuantities = Convert.ToInt32(prms_tbl.Rows[0]["ShowZeroQuantities"]);
                        Params.SortingField = prms_tbl.Columns["SortingField"] != null ? Convert.ToInt32(prms_tbl.Rows[0]["SortingField"]) : 0;
                        Params.SortDescending = prms_tbl.Columns[clmnName] != null ? Convert.ToInt32(prms_tbl.Rows[0][clmnName]) : 0;
                        // Colors are stored as ARGB integers and rebuilt with Color.FromArgb.
                        Params.FrameColor = System.Drawing.Color.FromArgb(Convert.ToInt32(prms_tbl.Rows[0]["FrameColor"]));
                        Params.TextColor = System.Drawing.Color.FromArgb(Convert.ToInt32(prms_tbl.Rows[0]["TextColor"]));
                        Params.BackgroundColor = prms_tbl.Columns["BackgroundColor"] != null ? System.Drawing.Color.FromArgb(Convert.ToInt32(prms_tbl.Rows[0]["BackgroundColor"])) : System.Drawing.Color.Transparent;  ;
                        Params.BackgroundVisible = prms_tbl.Columns["BackgroundVisible"] != null ? Convert.ToInt32(prms_tbl.Rows[0]["BackgroundVisible"]) : 0;

                        Params.IsBold = Convert.ToInt32(prms_tbl.Rows[0]["IsBold"]);
                        Params.IsUnderline = Convert.ToInt32(prms_tbl.Rows[0]["IsUnderline"]);
                        Params.IsItalic = Convert.ToInt32(prms_tbl.Rows[0]["IsItalic"]);
                        Params.IsStrikeOut = Convert.ToInt32(prms_tbl.Rows[0]["IsStrikeOut"]);
                    }
                }
            }
            // Runs for no record, a null definition or an empty one; SetDefaults replaces Columns
            // but leaves Params at its defaults.
            if (extSpec)
                SetDefaults();
        }
    }

    /// <summary>
    /// One column of a table: its place (Pos), the enum value that names it (Clmn) and how it is
    /// shown.
    /// </summary>
    public class Msrmnts2dTableColumn
    {
        // the enum that names the column (Clmn): Msrmnts2dTableColumns, or RebarsTableColumns in a rebars table
        internal Type ClmnsType = typeof(Msrmnts2dTableColumns);

        public int Pos { get; set; }

        public int Clmn { get; set; }

        /// <summary>
        /// Name of the Clmn value in ClmnsType; a number not defined in that enum comes back as its
        /// digits.
        /// </summary>
        public string FieldName
        {
            get
            {
                return Enum.ToObject(ClmnsType, Clmn).ToString();
            }
        }
    
        public string AuxFieldName { get; set; }

        public string Description { get; set; }

        public bool Visible { get; set; }

        public int Width { get; set; }

        public int HorAlignment { get; set; }

        public int DecimalsNo { get; set; }

        public Type Type { get; set; }

        public int MaxLength { get; set; }

        [SerializeIgnore]
        public bool IsFloat
        {
            get
            {
                // Rebars columns count as float by their Type, measurement columns only when they
                // are the Value column.
                if (ClmnsType != typeof(Msrmnts2dTableColumns))
                    return Type == typeof(double);
                var fld = ILStandardLIB.ilStandardLIB.ObjectToEnum<Msrmnts2dTableColumns>(Clmn);
                return  (fld == Msrmnts2dTableColumns.Value);
            }
        }

        public Msrmnts2dTableColumn()
        {
            Description = string.Empty;
        }
    }
    
    // A rebars table specification: a Msrmnts2dTableSpec whose parameters are RebarTableParams and whose columns are named by RebarsTableColumns
    public class RebarsTableSpec : Msrmnts2dTableSpec
    {
        /// <summary>
        /// Stored as SpecKind for rebars records, which keeps them apart from measurement table
        /// records in lookups.
        /// </summary>
        public const string DSCode = "RebarsTableSpec";

        /// <summary>
        /// Hides the base Params. Field initializers run before the base constructor, so this
        /// instance already exists when the base Load calls LoadOtherParams, and it is the one that
        /// receives the stored values.
        /// </summary>
        public new RebarTableParams Params { get; set; } = new RebarTableParams();

        public RebarsTableSpec(string id) : base(id)
        {
        }

        protected override string SpecKind { get { return DSCode; } }

        /// <summary>
        /// Reads the code from the hiding Params, so Save checks and stores the rebars name rather
        /// than the base one.
        /// </summary>
        protected override string SpecCode { get { return Params.Code; } }

        protected override DataTable ParamsTable()
        {
            return ilLIB.ToDataTable(new List<RebarTableParams>() { Params }, "RebarsTableSpec");
        }

        /// <summary>
        /// Copies each public RebarTableParams property that has a non-null column in the row,
        /// converting colors from ARGB integers and everything else with Convert.ChangeType. It
        /// always returns true, so the base field reads never run for rebars tables.
        /// </summary>
        protected override bool LoadOtherParams(DataRow row)
        {
            foreach (var p in typeof(RebarTableParams).GetProperties())
                if (row.Table.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value)
                    p.SetValue(Params, p.PropertyType == typeof(System.Drawing.Color) ? System.Drawing.Color.FromArgb(Convert.ToInt32(row[p.Name])) : Convert.ChangeType(row[p.Name], p.PropertyType), null);
            return true;
        }

        /// <summary>
        /// One column per RebarsTableColumns value, in enum order, with Pos from 1 upward. The six
        /// columns tested in isFloat are doubles with HorAlignment 1, the rest are strings with 0,
        /// and MREDescr and MREShpImage get width 300 instead of 150.
        /// </summary>
        public override void SetDefaults()
        {
            Columns = new BindingList<Msrmnts2dTableColumn>();
            foreach (RebarsTableColumns c in Enum.GetValues(typeof(RebarsTableColumns)))
            {
                bool isFloat = c == RebarsTableColumns.MRESpacing || c == RebarsTableColumns.MREAllctnLen || c == RebarsTableColumns.MRELength ||
                               c == RebarsTableColumns.MRETotalLen || c == RebarsTableColumns.MRERebarSizeWeight || c == RebarsTableColumns.MREWeight;
                Columns.Add(new Msrmnts2dTableColumn() { ClmnsType = typeof(RebarsTableColumns), Pos = Columns.Count + 1, Clmn = (int)c, Visible = true,
                                                         Width = (c == RebarsTableColumns.MREDescr || c == RebarsTableColumns.MREShpImage) ? 300 : 150,
                                                         HorAlignment = isFloat ? 1 : 0, DecimalsNo = 2, Type = isFloat ? typeof(double) : typeof(string),
                                                         Description = ResourceMngr.rsrcGet("RebarsTableSpecFrm", c + ".Description") });
            }
        }

        /// <summary>
        /// Only retags the columns so FieldName and IsFloat use RebarsTableColumns, then sorts them
        /// by Pos; unlike the base, it neither removes, adds nor renumbers columns.
        /// </summary>
        protected override void AdjustColumns(List<Msrmnts2dTableColumn> clmns)
        {
            clmns.ForEach(c => c.ClmnsType = typeof(RebarsTableColumns));
            Columns = new BindingList<Msrmnts2dTableColumn>(clmns.OrderBy(cl => cl.Pos).ToList());
        }
    }
}
