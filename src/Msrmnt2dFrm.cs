/*
 * Dialog that creates or edits one 2D measurement (count, linear, area, volume, or one not tied to
 * a drawing) and writes the edited settings back into the Msrmnt object. The constructor wires the
 * event handlers, and the first Load runs Init. Init binds the numeric editors to a
 * Msrmnt2dInputParams object, arranges the tab for the measurement type, and fills the controls
 * for a new or an existing measurement. Its last step snapshots those parameters so Recalc can
 * compare against them. The direction and method radio groups are encoded into a numeric job type
 * by MIJobType and m_avJobType, and decoded back from it when an existing measurement is loaded.
 * OK runs DoChecks and then Data2Measurement; two other buttons also save and close with OK, but
 * first set GettingArea or GettingParamValueInDrawing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using ILStandardLIB;
using HostServices;
using HostServices.Notifications;
using ObroRel.Msrmnts2d;
using ObroRel.OperationsMode;
using static ObroRel.Utilities.exnServices;
using ObroRel.InterfacesToApps;
using Licensing;
#endregion

namespace ObroRel
{
    public class Msrmnt2dFrm : ILVSLib.ilForm
    {
        #region Variables Declaration

        /// <summary>
        /// Popup editor for the line settings. It is created in InitLineTypeCtrl only for drawing
        /// measurements, so it stays null for measurements without a drawing.
        /// </summary>
        private LineTypeCtrl m_LineTypeCtrl;
        /// <summary>
        /// Line-weight preview images, keyed "img" plus the weight. The user-defined line image is
        /// added under the key "img0".
        /// </summary>
        private DevExpress.Utils.ImageCollection m_ImageCollection;

        /// <summary>
        /// Number the next instance will get. It is 1 for a new drawing measurement and the stored
        /// maximum plus one for an existing one. ReadValue reads the previous instance, this value
        /// minus one.
        /// </summary>
        private int m_MsrmntNextInstncId = 0;
        /// <summary>
        /// Set by sbGetArea_Click just before the dialog closes with OK, so the GettingArea
        /// property marks that close as a request to measure an area.
        /// </summary>
        private bool m_GettingArea = false;
        private HandleKeyEvents m_HandleKeyEvents = null;
        /// <summary>
        /// Cache for the MSRMNTParams property when no instance control exists; filled on first
        /// access.
        /// </summary>
        private DataTable m_MSRMNTParams = null;
        /// <summary>
        /// Set when a parameter is about to be measured in the drawing; SheetHasChanges combines it
        /// with the layer-count comparison.
        /// </summary>
        private bool m_SheetHasChanges = false;
        /// <summary>
        /// Layer count of the drawing when the form was constructed; SheetHasChanges reports a
        /// change if the count differs later.
        /// </summary>
        private int m_SheetLayersNo = 0;
        /// <summary>
        /// Bound to the numeric editors by SetBindings. It is null until Init runs, so nothing may
        /// read it before the first Load.
        /// </summary>
        public Msrmnt2dInputParams m_Msrmnt2DInputParams = null;
        /// <summary>
        /// Clone taken at the very end of Init. Recalc compares the saved line position and width
        /// with it.
        /// </summary>
        private Msrmnt2dInputParams m_OriginalMsrmnt2DInputParams = null;
        private PopupContainerControl ppccNotes = null;

        /// <summary>
        /// Guards Init so that a repeated Load does not rebuild bindings, popups and control state
        /// a second time.
        /// </summary>
        private bool m_FirstLoad = true;
        /// <summary>
        /// Job type table for area and volume. The row is the direction radio value minus 1, and
        /// the column is the method radio value (or the count type for direction 3) minus 1.
        /// Example: direction 2 with method 3 reads row 1, column 2, giving 9.
        /// SetupExistingMeasurement searches the same table to turn a stored job back into radio
        /// values.
        /// </summary>
        private int[,] m_avJobType = new int[3, 4] {{  1,  2,  8, 11 },
                                                    {  3,  4,  9, 12 },
                                                    {  5,  6,  7, 10 }};

        /// <summary>
        /// These two constants must match the dimensions of m_avJobType, because
        /// SetupExistingMeasurement loops over exactly these bounds.
        /// </summary>
        private const int m_MeasurementDirectionsNo = 3;
        private const int m_MeasurementTypesNo = 4;
        #endregion

        #region Constructors

        /// <summary>
        /// This constructor sets neither Proj nor Msrmnt. Init reads both, so code using this
        /// constructor must assign Msrmnt before the form loads.
        /// </summary>
        public Msrmnt2dFrm(Guid operationId)
            :
            base(operationId)
        {
            InitializeComponent();
            SetEvents();
            PrepareControls();
        }


        /// <summary>
        /// Constructor for a concrete project and measurement. Proj must be set before
        /// PrepareControls, and Msrmnt must be set before the layer count is read. Doc and
        /// DrngMsrmnt both depend on Msrmnt.
        /// </summary>
        public Msrmnt2dFrm(ProjectDomain proj, Msrmnt2d msrmnt)
            :
            base(proj.OperationId)
        {
            InitializeComponent();
            SetEvents();

            Proj = proj;
            PrepareControls();
            Msrmnt = msrmnt;

            // Prepares the parameter grid's columns before the parameter table is bound in Init.
            ILVSLib.ilLIB.SetupGridColumns(xgvMeasurementParams);

            // Hooks Num_EditValueChanging on the numeric editors so that only the base offset
            // accepts a minus sign.
            ILVSLib.ilLIB.SetNumRegEx(this, "", Num_EditValueChanging);

            m_HandleKeyEvents = new HandleKeyEvents(this);

            ActiveControl = sbOK;

            // Captures the drawing's layer count for SheetHasChanges; measurements without a
            // drawing store 0 and never report changes.
            m_SheetLayersNo = DrngMsrmnt ? Doc.Layers.Count : 0;

            // standard
            AdjustStandardButtonsPositions(sbOK, sbCancel, pcButtons.Height, true, true);
        }
        #endregion

        #region Form's Version
        /// <summary>
        /// Sets form layout version
        /// </summary>
        public override void SetControlsLayoutVersion()
        {
            base.SetControlsLayoutVersion();
            // Layout version identifier. Presumably a saved layout is matched against it, so
            // change it only when the control layout changes.
            FrmLayoutVersion = "7794E0F7-5EF1-440A-A5BD-7B497AC2536D";
        }
        #endregion

        #region Event Handlers
        private void MeasurementFrm_Load(object sender, EventArgs e)
        {
            // Enforces a minimum height of 750 before the first Init can shrink the form by hiding
            // panels.
            Height = Math.Max(750, Height);
            if (m_FirstLoad)
            {
                Init();
                m_FirstLoad = false;
            }

            // SetLocation may change the size, so the height computed so far is saved and put back
            // afterwards.
            int height = Height;
            SetLocation();
            Height = height;
        }

        /// <summary>
        /// Builds the line-type popup and the preview image list, then shows the current line type.
        /// It needs m_Msrmnt2DInputParams, so it runs at the end of Init. The control gets a flag
        /// telling it whether the measurement is new.
        /// </summary>
        private void InitLineTypeCtrl()
        {
            PopupContainerControl pcc = new PopupContainerControl();
            pcc.AutoSize = true;
            pcc.AutoSizeMode = AutoSizeMode.GrowOnly;
            m_LineTypeCtrl = new LineTypeCtrl(m_Msrmnt2DInputParams, Msrmnt.OperationMode == MeasurementOpMode.momNewMeasurement);
            pcc.Controls.Add(m_LineTypeCtrl);
            ppceLineType.Properties.PopupControl = pcc;
            ppceLineType.Properties.PopupSizeable = false;
            m_ImageCollection = MeasurementSettings.BuildLineWeights();
            m_ImageCollection.AddImage(RsrcMngr.ResourceMngr.RsrcMngr.RsrcManager.GetObject("UserDefinedLineType") as Image, string.Format("img{0}", 0));

            UpdateLineType();
        }

        /// <summary>
        /// Chooses the preview image for the current line setting. User-defined variable lines use
        /// key "img0"; other modes use "img" plus the line weight.
        /// </summary>
        private void UpdateLineType()
        {
            int index;
            if (m_Msrmnt2DInputParams.LineMode == LineMode.UserDefinedVariable) index = 0;
            else
                index = m_Msrmnt2DInputParams.LineWeight;
            // IndexOf returns -1 when no image exists under the key, and the range check below
            // then applies.
            index = m_ImageCollection.Images.Keys.IndexOf("img" + index.ToString());
            // When no image matches and the index is not the non-visible line id, the weight is
            // reset to the maximum line width and looked up again. This changes the stored input
            // parameter, not just the preview.
            if (((index < 0 || index >= m_ImageCollection.Images.Count)) && (index !=  MeasurementSettings.NonVisibleLineTypeId))
            {
                m_Msrmnt2DInputParams.LineWeight = MeasurementSettings.GetMaxLineWidth();
                index = m_ImageCollection.Images.Keys.IndexOf("img" + m_Msrmnt2DInputParams.LineWeight.ToString());
            }
            peLineType.Image = m_ImageCollection.Images[index];
        }

        /// <summary>
        /// Runs in the constructor, before Init, so handlers may fire while Init sets initial
        /// values. The handlers guard against null edit values for that reason.
        /// </summary>
        private void SetEvents()
        {
            sbOK.Click += new EventHandler(sbOK_Click);
            beWP.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(beWP_ButtonClick);
            sbGetArea.Click += new EventHandler(sbGetArea_Click);
            rgCount.SelectedIndexChanged += new EventHandler(rgCount_SelectedIndexChanged);
            rgLinear.SelectedIndexChanged += new EventHandler(rgLinear_SelectedIndexChanged);
            rgAreaDirection.SelectedIndexChanged += new EventHandler(rgAreaDirection_SelectedIndexChanged);
            rgAreaMeasurementType.SelectedIndexChanged += new EventHandler(rgAreaMeasurementType_SelectedIndexChanged);
            rgVolumeDirection.SelectedIndexChanged += new EventHandler(rgVolumeDirection_SelectedIndexChanged);
            xgvMeasurementParams.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(xgvMeasurementParams_FocusedRowChanged);
            xgvMeasurementParams.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(xgvMeasurementParams_CellValueChanged);
            riMeasureInDrawing.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(riMeasureInDrawing_ButtonClick);
            cbManualLength.CheckStateChanged += new EventHandler(cbManualLength_CheckStateChanged);
            cbExtraLength.CheckStateChanged += new EventHandler(cbExtraLength_CheckStateChanged);
            ppceLineType.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(ppceLineType_CloseUp);

            Activated +=new EventHandler(MeasurementFrm_Activated);
            Load+=new EventHandler(MeasurementFrm_Load);
        }

        /// <summary>
        /// Returns the block name chosen for count marks. With a null argument it reads this form's
        /// combo; UpdateMarkFigure passes the instance control's combo instead. A disabled combo or
        /// one with no selection yields "".
        /// </summary>
        public string MeasurmentBlock4Count(ComboBoxEdit cb)
        {
            if (cb == null) cb = cbImageName;
            return cb.Enabled && cb.SelectedIndex >= 0 ? cb.Properties.Items[cb.SelectedIndex].ToString() : "";
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Analysis-in-triangles flag as it was when the form opened; Recalc compares it with the
        /// current value.
        /// </summary>
        private int InitialAnalysisInTriangles { get; set; }

        /// <summary>
        /// Created in Init only when editing an existing measurement. When set, it supplies the
        /// parameter table, the current instance number and the recalc flag.
        /// </summary>
        private MeasurementInstanceCtrl ctrlMsrmntInstance { get; set; }

        /// <summary>
        /// True when the form edits the measurement itself (new or edit mode). Otherwise it edits
        /// one instance: the description then gets the instance number appended and is not written
        /// back.
        /// </summary>
        private bool IsMeasurementDescr
        {
            get { return Msrmnt.OperationMode == MeasurementOpMode.momNewMeasurement || Msrmnt.OperationMode == MeasurementOpMode.momEditMeasurement; }
        }

        /// <summary>
        /// Count method as the integer value of rgCount (1 to 4). The setter indexes Items with
        /// value minus 1. If that item is disabled it falls back to 1, so a stored method the
        /// drawing cannot support degrades to the first one.
        /// </summary>
        private int CountType
        {
            get { return (int)rgCount.EditValue;}
            set
            {
                if (rgCount.Properties.Items[value - 1].Enabled) rgCount.EditValue = value;
                else rgCount.EditValue = 1;
            }
        }

        private ProjectDomain Proj { get; set; }
        
        private OperationMode2d MsrmntDrngOperations { get { return Msrmnt.MsrmntDrngOperations as OperationMode2d; } }

        /// <summary>
        /// Analysis in triangles applies only to drawing measurements of type 3 (area) or 4
        /// (volume). InitValues uses this to hide the checkbox.
        /// </summary>
        private bool AnalysisInTranglesEnabled{ get { return DrngMsrmnt && (Msrmnt.MSRMNTType == 3 || Msrmnt.MSRMNTType == 4); } }

        private double InitialMeasurementsCoef { get; set; }

        private double InitialMeasurementsNonDrngValue { get; set; }

        private string MeasurementVal { get { return m_Msrmnt2DInputParams.CoefNum2d.ToString(); } }

        /// <summary>
        /// Serializes the parameter table to XML and decodes the bytes as UTF-8. It returns "" for
        /// measurements without a drawing. Data2Measurement stores it only for new measurements.
        /// </summary>
        private string MeasurementParamsDef
        {
            get
            {
                if (!DrngMsrmnt) return "";
                MemoryStream ms = new MemoryStream();
                MSRMNTParams.WriteXml(ms);
                byte[] by = ms.ToArray();
                ms.Dispose();
                UTF8Encoding utf = new UTF8Encoding();
                string text = utf.GetString(by);
                return text;
            }
        }

        /// <summary>
        /// Drawing-based measurement means the measurement has a document control. Doc,
        /// MeasurementHandle-based lookups and many UI branches depend on this flag.
        /// </summary>
        private bool DrngMsrmnt { get { return Msrmnt.MsrmntDocCtrl != null; } }

        private vdDocument Doc { get { return DrngMsrmnt ? Msrmnt.MsrmntDocCtrl.vdDoc : null; } }

        /// <summary>
        /// Handle of the measurement's layer, or 0 when no layer exists yet (a new measurement).
        /// DoChecks compares it with the handle of a same-named layer.
        /// </summary>
        private ulong MeasurementHandle { get { return Msrmnt.MSRMNTLayer != null ? (ulong)Msrmnt.MSRMNTLayer.Handle.Value : 0; } }

        /// <summary>
        /// Library row of the custom measurement this one was created from. It is null for an empty
        /// GUID, and also when the lookup does not find exactly one row.
        /// </summary>
        private DataRow CustomMeasurement
        {
            get
            {
                string d = Msrmnt.MSRMNTCustomMeasurementGID;
                if (d == Guid.Empty.ToString()) return null;
                DataRow[] rows = ExnAppServices.Lib.Measurements.Select(string.Format("MSRMNTGID = '{0}'", Msrmnt.MSRMNTCustomMeasurementGID));
                if (rows.Length == 1) return rows[0];
                return null;
            }
        }

        /// <summary>
        /// Parameter table shown in the grid. The instance control's table wins when present.
        /// Otherwise the table is loaded once and cached: for a new measurement from the custom
        /// measurement library, and for an existing one from the parameters of its highest
        /// instance.
        /// </summary>
        private DataTable MSRMNTParams
        {
            get
            {
                if (ctrlMsrmntInstance != null) return ctrlMsrmntInstance.Params;
                if (m_MSRMNTParams == null)
                {
                    if (Msrmnt.OperationMode != MeasurementOpMode.momNewMeasurement)
                        m_MSRMNTParams = Msrmnt.LoadMeasurementParams(Msrmnt.MsrmntMaxInstncNo, null);
                    else
                        m_MSRMNTParams = ExnAppServices.Lib.CustomMeasurementTable(Msrmnt.MSRMNTCustomMeasurementGID, "MSRMNTParams", "");
                }
                return m_MSRMNTParams;
            }
        }
        #endregion

        #region Public Methods

        public string MeasurementDescr { get { return teDescr.Text.Trim(); } }
        public Msrmnt2d Msrmnt { get; set; }

        public bool GettingArea
        {
            get { return m_GettingArea;}
            set { m_GettingArea = value;}
        }

        public string GettingParamValueInDrawing { get; set; }

        public double ParamValue { get; set; }

        public int LineWeight { get { return m_Msrmnt2DInputParams.LineWeight; } }

        /// <summary>
        /// True only for drawing measurements whose layer count changed since construction, or
        /// after a parameter was sent to be measured in the drawing.
        /// </summary>
        public bool SheetHasChanges
        {
            get{ return DrngMsrmnt ? m_SheetLayersNo != Doc.Layers.Count || m_SheetHasChanges : false;}
        }

        private bool UseExtraLength { get { return cbExtraLength.Checked; } }

        /// <summary>
        /// Direction radio value for the current type: rgAreaDirection for area (type 3),
        /// rgVolumeDirection otherwise. Callers use it only for types 3 and 4.
        /// </summary>
        private int AreaVolumeDirection
        {
            get { return Msrmnt.MSRMNTType == 3 ? (int)rgAreaDirection.EditValue : (int)rgVolumeDirection.EditValue; }
        }

        /// <summary>
        /// Encodes the radio selections into one job number. It returns 0 for measurements without
        /// a drawing and throws if a drawing measurement ends up with 0. Example: linear option 5
        /// with CountType 2 gives 2 + 8 - 1 = 9. SetupExistingMeasurement performs the inverse
        /// mapping.
        /// </summary>
        public int MIJobType
        {
            get
            {
                if (!DrngMsrmnt) return 0;
                int job = 0;
                switch (Msrmnt.MSRMNTType)
                {
                    case 1:
                        // Count measurements use the count method value 1 to 4 directly.
                        job = CountType;//1 rgCount
                        break;
                    case 2:
                        job = (int)rgLinear.EditValue;
                        // Linear option 1 becomes 4 with extra length or 5 with manual length.
                        // Option 2 with manual length becomes 6, option 4 becomes 7, and option 5
                        // maps count types 1 to 4 onto jobs 8 to 11. Options 2 and 3 without
                        // manual length stay as they are.
                        if (job == 1 && UseExtraLength) job = 4;
                        else if (job == 1 && cbManualLength.Checked) job = 5;
                        else if (job == 2 && cbManualLength.Checked) job = 6;
                        else if (job == 4) job = 7;
                        else if(job == 5)job = CountType + 8 - 1;
                        break;
                    case 3:
                    case 4:
                        // Direction 3 (counting pieces) uses the count method as the column
                        // instead of the method radio. Example: area direction 3 with CountType 2
                        // reads m_avJobType[2,1], which is 6.
                        int CountTp = Msrmnt.MSRMNTType == 3 ? (AreaVolumeDirection != 3 ? (int)rgAreaMeasurementType.EditValue : CountType)
                                        : (AreaVolumeDirection != 3 ? (int)rgVolumeMeasurementType.EditValue : CountType);// rgAreaMeasurementType rgVolumeMeasurementType
                        job = m_avJobType[AreaVolumeDirection - 1, CountTp - 1];
                        break;
                }
                if (job == 0) ILVSLib.ilLIB.ThrowExceptionSNH("Job type cannot be 0");
                return job;
            }
        }

        public int MeasurementType { get { return Msrmnt.MSRMNTType; } }

        /// <summary>
        /// Extra data for a new instance as semicolon-separated key=value pairs. Zero values are
        /// written as "?" or left empty by GetVal. Count measurements get "". Example: area
        /// direction 2 with zero base offset gives "Height=" plus the formatted height, then
        /// ";BaseOffset=".
        /// </summary>
        public string MIData
        {
            get
            {
                if (MeasurementType == 1) return "";
                string s = "";
                if (MeasurementType == 2)
                {
                    // Extra length gets the placeholder "ExtraLen=?" instead of a value.
                    if (MIJobType == 4) s = "ExtraLen=?";
                    else if((int)rgLinear.EditValue == 5)
                        s = $"Length={GetVal(m_Msrmnt2DInputParams.BlockVal2d, "?")}";
                }
                else // Area or volume
                {
                    string h = $"Height={GetVal(m_Msrmnt2DInputParams.Height2d, "?")}";
                    string bo = $"BaseOffset={GetVal(m_Msrmnt2DInputParams.BaseOffset2d, "")}";
                    if (MeasurementType == 3)
                    {
                        // Slope is formatted with Num2Calc directly, so unlike the other values it
                        // has no placeholder for zero.
                        if (AreaVolumeDirection == 1) s = $"Slope={ILVSLib.ilLIB.Num2Calc(m_Msrmnt2DInputParams.SlopeAngle2d)};{bo}";
                        else if (AreaVolumeDirection == 2) s = $"{h};{bo}";
                        else if(AreaVolumeDirection==3) s = $"Area={GetVal(m_Msrmnt2DInputParams.BlockVal2d, "?")}";
                    }
                    else if (MeasurementType == 4)
                    {
                        if (AreaVolumeDirection == 1) s = $"{h};{bo}";
                        else if(AreaVolumeDirection==2)
                            s = $"Width={GetVal(m_Msrmnt2DInputParams.Width2d, "")};{h};{bo}";
                        else s = $"Volume={GetVal(m_Msrmnt2DInputParams.BlockVal2d, "?")}";
                    }
                }
                return s;
            }
        }

        /// <summary>
        /// Reports whether the measurement must be recomputed. That is the case when it has no
        /// layer yet, when the instance control requests it, or when the coefficient, non-drawing
        /// value, triangle analysis (area/volume only), line position or line width changed since
        /// the form was set up.
        /// </summary>
        public bool Recalc
        {
            get
            {
                if (Msrmnt.MSRMNTLayer == null) return true;
                if (ctrlMsrmntInstance != null && ctrlMsrmntInstance.Recalc) return true;
                if (((AnalysisInTranglesEnabled && InitialAnalysisInTriangles != Msrmnt.MSRMNTAnalysisInTriangles)
                        || InitialMeasurementsCoef != Msrmnt.MSRMNTCoef || InitialMeasurementsNonDrngValue != Msrmnt.MSRMNTNonDrngValue
                        || Msrmnt.MSRMNTLinePosition != m_OriginalMsrmnt2DInputParams.LinePosition)) return true;
                if (Msrmnt.MSRMNTLineWidth != m_OriginalMsrmnt2DInputParams.LineWidth) return true;
                return false;
            }
        }

        /// <summary>
        /// The instance control's current instance when editing, otherwise the number the next
        /// instance will get.
        /// </summary>
        public int MeasurementCurrentInstanceNo
        { get { return ctrlMsrmntInstance != null ? ctrlMsrmntInstance.CurrentInstanceId : m_MsrmntNextInstncId; } }

        public string MeasurementParams
        {
            get
            {
                return Msrmnt.PrepareMeasurementParams(MSRMNTParams);
            }
        }

        /// <summary>
        /// Returns valueIfZero when val is within 1e-9 of zero, otherwise the value formatted by
        /// Num2Calc. MIData uses "?" for values that must be filled in and "" for optional ones.
        /// </summary>
        private string GetVal(double val, string valueIfZero)
        {
            if (exnExtensions.IsZero(val, 1e-09)) return valueIfZero;
            return ILVSLib.ilLIB.Num2Calc(val.ToString());
        }

        /// <summary>
        /// Rebinds the grid to MSRMNTParams; call it after the parameter source changes, such as
        /// after the instance control is created.
        /// </summary>
        public void UpdateMeasurementParams()
        {
            ILVSLib.ilUIUtils.AssignDataSource(xgMeasurementParams, MSRMNTParams);
        }

        /// <summary>
        /// Fills the combo with the names, without extension, of the files in the count-blocks
        /// folder. .dwg files are left out when the licence lacks DWG support.
        /// </summary>
        public void GetImages(ComboBoxEdit cb)
        {
            //
            // images
            //
            string[] files = Directory.GetFiles(exnExtensions.CountBlocksPath);
            foreach(string file in files)
            {
                string ext = Path.GetExtension(file);
                if (string.Compare(ext, ".dwg", true) == 0 && !LicenseController.FeatureSupported(LicenseController.dwg))
                {
                    continue;
                }
                cb.Properties.Items.Add(Path.GetFileNameWithoutExtension(file));
            }
            cb.Properties.Sorted = true;
            // With no block files both the combo and its label are disabled, so
            // MeasurmentBlock4Count then returns "".
            if (cb.Properties.Items.Count == 0)
            {
                cb.Enabled = false;
                lblImageName.Enabled = false;
            }
            else
            {
                cb.SelectedIndex = 0;
                cb.Properties.Sorted = true;
            }
        }

        /// <summary>
        /// Reads one numeric field from the extra data of the previous instance (next id minus 1).
        /// It returns 0 when there is no drawing or no previous instance (next id is 1).
        /// </summary>
        public double ReadValue(string fieldName)
        {
            if (!DrngMsrmnt || m_MsrmntNextInstncId == 1) return 0.0;
            return ILVSLib.ilLIB.s2d(ILVSLib.ilLIB.ReadToken(fieldName, Msrmnt.MIData(m_MsrmntNextInstncId - 1), ";"));
        }

        /// <summary>
        /// Default values for a new measurement. The random colour may be replaced by SetWPDescr
        /// with the colour of a measurement already linked to the first work package. Line settings
        /// come from the stored defaults, or from fixed values when loading them fails.
        /// </summary>
        private void SetupNewMeasurement()
        {
            ctrlMsrmntInstance = null;
            InitialMeasurementsCoef = 0.0;
            InitialMeasurementsNonDrngValue = 0.0;
            InitialAnalysisInTriangles = 0;
            GetImages(cbImageName);
            if (DrngMsrmnt)
            {
                m_MsrmntNextInstncId = 1;
                // A drawing measurement's default description is derived from the layer name for
                // the measurement's default description in this document.
                teDescr.Text = exnExtensions.GetLayerName(Doc, Msrmnt.MSRMNTDescr);
            }
            else teDescr.Text = "";

            meComments.Text = "";
            ceColor.Color = exnExtensions.GetRandomColor();
            // Picks the category that sorts first by description as the default.
            if ((luMeasurementCateg.Properties.DataSource as DataTable).Rows.Count > 0)
            {
                DataRow[] rows = (luMeasurementCateg.Properties.DataSource as DataTable).Select("", "MCDescr");
                luMeasurementCateg.EditValue = rows[0]["MCGID"];
            }
            m_Msrmnt2DInputParams.CoefNum2d = 1.0;
            m_Msrmnt2DInputParams.BlockVal2d = 0.0;
            // Load returns false when no stored settings exist. The fallback line width converts
            // the application setting from metres into the drawing unit and rounds it to the
            // measurement's decimal count.
            if (!m_Msrmnt2DInputParams.Load(exnExtensions.DrngUnit(Doc, Msrmnt.Proj), Msrmnt.DecimalsNo))
            {
                m_Msrmnt2DInputParams.LineMode=LineMode.PredefinedFixed;
                m_Msrmnt2DInputParams.LinePosition = 1;
                m_Msrmnt2DInputParams.LineColorTransparency = 70;
                m_Msrmnt2DInputParams.LineWeight =  MeasurementSettings.MsrmntSettings.LineWeight;
                m_Msrmnt2DInputParams.LineWidth = Math.Round(ILVSLib.ilAppSettings.AppSettings.LineWidth * ILStandardLIB.UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "m", exnExtensions.DrngUnit(Doc, Msrmnt.Proj)), Msrmnt.DecimalsNo);
            }
            cbAnalysisInTriangles.Checked = false;
            if (Msrmnt.MSRMNTType == 1) teUnit.Text = RsrcMngr.ResourceMngr.GetStrRsrc("Items");
            else
                teUnit.Text = DrngMsrmnt ? ILStandardLIB.UnitsLIB.StandardUnit(ExnAppServices.Lib.UnitAliases
                    , ExnAppServices.Lib.BaseToDisplayUnit, (int)exnExtensions.UnitType(Doc, Msrmnt.Proj), exnExtensions.DrngUnit(Doc, Msrmnt.Proj), Msrmnt.MSRMNTType) : "-";
            // Adds the work packages selected in the project view before SetWPDescr builds their
            // display text.
            AddPreSelectedItems();
            SetWPDescr(true);
            if (!DrngMsrmnt)
            {
                lblCoefNum.Text = RsrcMngr.ResourceMngr.GetStrRsrc("Quantity");
                // A measurement without a drawing starts with quantity 0, so DoChecks rejects it
                // until the user enters a quantity.
                m_Msrmnt2DInputParams.CoefNum2d = 0.0;
            }
        }

        /// <summary>
        /// Fills the controls from a stored measurement and decodes its last job type back into the
        /// radio groups. A measurement with a positive type but no document control throws.
        /// </summary>
        private void SetupExistingMeasurement()
        {
            if (!DrngMsrmnt && Msrmnt.MSRMNTType > 0) ILVSLib.ilLIB.ThrowExceptionSNH("DocCtrl is null");
            InitialMeasurementsCoef = Msrmnt.MSRMNTCoef;
            InitialMeasurementsNonDrngValue = Msrmnt.MSRMNTNonDrngValue;
            InitialAnalysisInTriangles = Msrmnt.MSRMNTAnalysisInTriangles;
            m_MsrmntNextInstncId = Msrmnt.MsrmntMaxInstncNo + 1;
            if (IsMeasurementDescr) teDescr.Text = Msrmnt.MSRMNTDescr;
            else teDescr.Text = Msrmnt.MSRMNTDescr + " - " + MeasurementCurrentInstanceNo.ToString();
            teLabel.Text = Msrmnt.MSRMNTLabel;
            meComments.EditValue = Msrmnt.MSRMNTComments;
            // Called with null arguments only to refresh the notes summary from the loaded
            // comments.
            ppceNotes_Closed(null, null);
            ceColor.Color = System.Drawing.Color.FromArgb(Msrmnt.MSRMNTColor);
            luMeasurementCateg.EditValue = Msrmnt.MSRMNTMCGID;
            m_Msrmnt2DInputParams.CoefNum2d = Msrmnt.MSRMNTType > 0 ? Msrmnt.MSRMNTCoef : Msrmnt.MSRMNTNonDrngValue;
            teUnit.EditValue = Msrmnt.MSRMNTUnit;
            cbAnalysisInTriangles.Checked = Msrmnt.MSRMNTAnalysisInTriangles == 1;
            cbImageName.Text = DrngMsrmnt  ? exnExtensions.XPropValStr(Msrmnt.MSRMNTLayer, "MSRMNTBlock4Count") : "";
            // The mark block and its size come from extended properties of the measurement layer.
            // They are locked below because they belong to the existing measurement.
            m_Msrmnt2DInputParams.MarkBlockSize2d = DrngMsrmnt ? ILVSLib.ilLIB.s2d(exnExtensions.XPropValStr(Msrmnt.MSRMNTLayer, "MSRMNTBlock4CountSize")) : 0.0;

            //enable false
            cbImageName.Enabled = false;
            lblImageName.Enabled = false;
            teMarkBlockSizeNum.Enabled = false;
            lblMarkBlockSize.Enabled = false;
            //
            SetWPDescr(false);
            m_Msrmnt2DInputParams.LineColorTransparency = DrngMsrmnt ? Msrmnt.MSRMNTLineColorTransparency : 0;
            m_Msrmnt2DInputParams.LineMode = DrngMsrmnt ? Msrmnt.MSRMNTLineMode : 0;
            m_Msrmnt2DInputParams.LinePosition = DrngMsrmnt ? Msrmnt.MSRMNTLinePosition : 0;
            m_Msrmnt2DInputParams.LineWidth = DrngMsrmnt ? Msrmnt.MSRMNTLineWidth : 0;
            m_Msrmnt2DInputParams.LineWeight = DrngMsrmnt ? exnExtensions.GetLineWeight(Msrmnt.MSRMNTLayer) : 0;

            if (DrngMsrmnt)
            {
                // Job type of the last stored instance, which decides the initial radio
                // selections.
                int JobType = Msrmnt.MIJobType(m_MsrmntNextInstncId - 1);
                switch (Msrmnt.MSRMNTType)
                {
                    case 1:
                        CountType = JobType; // 1 rgCount
                        break;
                    case 2:
                        // Inverse of MIJobType for linear measurements. Jobs 4 and 5 select option
                        // 1 (extra or manual length), 6 selects option 2, and 7 selects option 4.
                        // Jobs 8 to 11 select option 5 with count type job - 7; for example job 10
                        // gives count type 3.
                        if (JobType == 4 || JobType == 5) rgLinear.EditValue = 1;
                        else if (JobType == 6) rgLinear.EditValue = 2;
                        else if (JobType == 7) rgLinear.EditValue = 4;
                        else if (JobType >= 8 && JobType <= 8 + 3) { rgLinear.EditValue = 5; CountType = JobType - 8 + 1; }
                        else rgLinear.EditValue = JobType;  
                        cbExtraLength.Enabled = (int)rgLinear.EditValue == 1;
                        cbExtraLength.Checked = JobType == 4;
                        cbManualLength.Checked = JobType == 5 || JobType == 6;
                        break;
                    case 3:
                    case 4:
                        // initial values
                        m_Msrmnt2DInputParams.BaseOffset2d = ReadValue("BaseOffset");
                        if (Msrmnt.MSRMNTType == 3)
                        {
                            m_Msrmnt2DInputParams.Height2d = ReadValue("Height");
                            // The slope is kept as the raw token text, unlike the numeric fields
                            // read through ReadValue.
                            m_Msrmnt2DInputParams.SlopeAngle2d = ILVSLib.ilLIB.ReadToken("Slope", Msrmnt.MIData(m_MsrmntNextInstncId - 1), ";");
                        }
                        else
                        {
                            m_Msrmnt2DInputParams.Height2d = ReadValue("Height");
                            m_Msrmnt2DInputParams.Width2d = ReadValue("Width");
                        }
                        //
                        for (int i = 0; i < m_MeasurementDirectionsNo; i++)
                        {
                            // Finds the job in m_avJobType and sets direction i + 1. For direction
                            // 3 the column becomes the count type and the method radio is reset to
                            // 1. Example: job 7 is at [2,2], giving direction 3 and count type 3.
                            for(int j =0; j< m_MeasurementTypesNo; j++)
                                if (JobType == m_avJobType[i, j])
                                    if (Msrmnt.MSRMNTType == 3)
                                    {
                                        rgAreaDirection.EditValue = i + 1;
                                        if ((int)rgAreaDirection.EditValue == 3) { rgAreaMeasurementType.EditValue = 1; CountType = j + 1; }
                                        else rgAreaMeasurementType.EditValue = j + 1;
                                    }
                                    else
                                    {
                                        rgVolumeDirection.EditValue = i + 1;
                                        if ((int)rgVolumeDirection.EditValue == 3) { rgVolumeMeasurementType.EditValue = 1; CountType = j + 1; }
                                        else rgVolumeMeasurementType.EditValue = j + 1;
                                    }
                        }
                        break;
                }

                if (Msrmnt.OperationMode == MeasurementOpMode.momEditMeasurement)
                {
                    // Edit mode hosts the instance control on the instances tab. When parameters
                    // exist, the parameter grid moves inside that control and the control grows by
                    // the grid height plus 2.
                    this.xtpInstances.Controls.Add(this.ctrlMsrmntInstance);
                    if (MSRMNTParams.Rows.Count > 0)
                    {
                        this.ctrlMsrmntInstance.Height += this.gcMeasurementParams.Height + 2;
                        this.pcMeasurementInstance.Controls.Remove(gcMeasurementParams);
                        this.ctrlMsrmntInstance.Controls.Add(gcMeasurementParams);
                        this.gcMeasurementParams.Dock = DockStyle.Bottom;
                    }
                    // The form height is rebuilt from the caption, the data panel, the instance
                    // control and the button panel, plus a fixed margin of 55.
                    this.Height = SystemInformation.CaptionHeight + this.pcMeasurementData.Height + this.ctrlMsrmntInstance.Height + this.pcButtons.Height + 55;
                }
            }
            else lblCoefNum.Text = RsrcMngr.ResourceMngr.GetStrRsrc("Quantity");
        }

        /// <summary>
        /// Category lookup shows MCDescr and stores MCGID, sorted ascending, with null input
        /// disallowed so DoChecks sees a category once one is chosen.
        /// </summary>
        private void SetupCategs()
        {
            luMeasurementCateg.Properties.ValueMember = "MCGID";
            luMeasurementCateg.Properties.DisplayMember = "MCDescr";
            luMeasurementCateg.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("MCDescr"));
            luMeasurementCateg.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            luMeasurementCateg.Properties.Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            luMeasurementCateg.Properties.SortColumnIndex = 0;
            ILVSLib.ilUIUtils.AssignDataSource(luMeasurementCateg.Properties, Proj.Categories);
        }

        private void SetFormCaption()
        {
            if (DrngMsrmnt)
            {
                string[] captions = new string[] { "Count", "Linear", "Area", "Volume" };
                // Caption resource chosen by MSRMNTType - 1, so drawing measurements must have a
                // type from 1 to 4. A custom measurement prefixes its library description.
                Text = RsrcMngr.ResourceMngr.GetStrRsrc(captions[Msrmnt.MSRMNTType - 1]);
                DataRow row = CustomMeasurement;
                if (CustomMeasurement != null)
                    Text = string.Format("{0} ({1})", row["MSRMNTDescr"].ToString(), Text);
            }
            else
                Text = RsrcMngr.ResourceMngr.GetStrRsrc("NonDrawingMeasurement");
        }

        /// <summary>
        /// Resets all radio groups and checkboxes to their first option before the setup methods
        /// apply the stored or default values.
        /// </summary>
        private void InitValues()
        {
            rgLinear.EditValue = 1;
            CountType = 1;

            rgAreaDirection.EditValue = 1;
            rgAreaMeasurementType.EditValue = 1;

            rgVolumeDirection.EditValue = 1;
            rgVolumeMeasurementType.EditValue = 1;

            cbExtraLength.Checked = false;
            cbManualLength.Checked = false;

            cbAnalysisInTriangles.Visible = AnalysisInTranglesEnabled;

            //Licenses
            lblWP.Enabled = LicenseController.FeatureSupported(LicenseController.WPs) && ILVSLib.ilLIB.AppFlags.EnableWPs;
            beWP.Enabled = lblWP.Enabled;

            GettingParamValueInDrawing = "";
        }

        /// <summary>
        /// Creates the input-parameter object and binds each numeric editor's Text to one of its
        /// properties. Init must call this before any method that reads m_Msrmnt2DInputParams.
        /// </summary>
        private void SetBindings()
        {
            m_Msrmnt2DInputParams = new Msrmnt2dInputParams();
            m_Msrmnt2DInputParams.PropertyChanged += new PropertyChangedEventHandler(m_Msrmnt2DInputParams_PropertyChanged);
            //Height
            this.teHeightNum.Properties.Mask.ShowPlaceHolders = false;
            teHeightNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "Height2d");
            //Width
            this.teWidthNum.Properties.Mask.ShowPlaceHolders = false;
            teWidthNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "Width2d");
            // Common area
            teBlockValNum.Properties.Mask.ShowPlaceHolders = false;
            teBlockValNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "BlockVal2d");
            // Quantity
            this.teCoefNum.Properties.Mask.ShowPlaceHolders = false;
            teCoefNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "CoefNum2d");
            // Slope
            this.teSlope.Properties.Mask.ShowPlaceHolders = false;
            teSlope.DataBindings.Add("Text", m_Msrmnt2DInputParams, "SlopeAngle2d");
            //BaseOffse
            this.teBaseOffsetNum.Properties.Mask.ShowPlaceHolders = false;
            teBaseOffsetNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "BaseOffset2d");
            // Block size
            this.teMarkBlockSizeNum.Properties.Mask.ShowPlaceHolders = false;
            teMarkBlockSizeNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "MarkBlockSize2d");
        }

        void m_Msrmnt2DInputParams_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cancels any edit whose new text contains a minus sign, except in the base offset editor,
        /// so only the base offset can be negative.
        /// </summary>
        private void Num_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            e.Cancel = sender != teBaseOffsetNum && e.NewValue.ToString().Contains("-");
        }

        #region PopupContainerControl Notes

        /// <summary>
        /// Moves the comments memo into a popup so the notes field takes one line on the form. The
        /// memo fills the popup, which starts 150 pixels tall.
        /// </summary>
        private void InitNotesControl()
        {
            ppccNotes = new PopupContainerControl();
            ppccNotes.Name = "popupContainerControl1";
            ppccNotes.MinimumSize = new Size(10, 10);
            ppccNotes.Size = new System.Drawing.Size(10, 150);

            meComments.Dock = DockStyle.Fill;
            ppccNotes.Controls.Add(meComments);
            this.Controls.Add(ppccNotes);
            ppceNotes.Properties.PopupControl = ppccNotes;
            ppceNotes.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(ppceNotes_Closed);
        }

        /// <summary>
        /// ppceNotes_Closed  Updates text on popupcontainer's control
        /// </summary>
        private void ppceNotes_Closed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
            // The closed popup editor shows only the first line of the comments, or nothing when
            // the memo is empty.
            ppceNotes.Text = meComments.Lines.Length == 0 ? "" : meComments.Lines[0];
        }
        #endregion
        /// <summary>
        /// One-time setup that runs on the first Load. Its order matters: bindings before any
        /// parameter access, and the instance control before the grid is bound. The new or existing
        /// setup runs before the visibility methods. The snapshot of the input parameters is taken
        /// last, so Recalc sees only the user's later edits.
        /// </summary>
        private void Init()
        {
            //initialize
            InitNotesControl();
            SetBindings();
            xtcMeasurementType.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            // Tab headers are hidden; edit mode shows the instances tab (index 4), and otherwise
            // the tab matching the type.
            xtcMeasurementType.SelectedTabPageIndex = Msrmnt.OperationMode == MeasurementOpMode.momEditMeasurement ? 4 : Msrmnt.MSRMNTType - 1;
            if (DrngMsrmnt)
            {
                m_Msrmnt2DInputParams.MarkBlockSize2d = exnExtensions.GetDefaultBlockMarkSize(exnExtensions.DrngUnit(Doc, Proj));
                m_Msrmnt2DInputParams.Unit = exnExtensions.DrngUnit(Doc, Msrmnt.Proj);
                if (Msrmnt.OperationMode == MeasurementOpMode.momEditMeasurement)
                    ctrlMsrmntInstance = new MeasurementInstanceCtrl(this, Msrmnt.CurInstanceNo);
                UpdateMeasurementParams();
                // Without parameters the parameter group is hidden and the form shrinks by its
                // height.
                if (MSRMNTParams.Rows.Count == 0)
                {
                    Height -= gcMeasurementParams.Height;
                    gcMeasurementParams.Visible = false;
                }
            }
            switch (Msrmnt.MSRMNTType)
            {
                case 2:
                    {
                        // The count panel is reused by linear, area and volume types for their
                        // count-by-pieces options. It is reparented into that type's tab and
                        // placed over an existing control.
                        pnlCount.Parent = xtpMsrmntType2;
                        pnlCount.Location = cbExtraLength.Location;
                        lblBlockVal.Text = RsrcMngr.ResourceMngr.GetStrRsrc("CommonLength");
                        break;
                    }
                case 3:
                    {
                        pnlCount.Parent = xtpMsrmntType3;
                        pnlCount.Location = lblAreaMeasurementType.Location;
                        lblBlockVal.Text = RsrcMngr.ResourceMngr.GetStrRsrc("CommonArea");
                        break;
                    }
                case 4:
                    {
                        pnlCount.Parent = xtpMsrmntType4;
                        pnlCount.Location = lblVolumeMeasurementType.Location;
                        lblBlockVal.Text = RsrcMngr.ResourceMngr.GetStrRsrc("CommonVolume");
                        pnlDetails3d.Parent = xtpMsrmntType4;
                        break;
                    }
            }
            SetupCategs();
            SetFormCaption();
            InitValues();
            //
            // decide about the type of measurement
            //
            if (DrngMsrmnt)
            {
                // Vector drawings enable the fourth count method only in developer mode. Other
                // drawings lose count methods 2 and 3, linear options 2 and 3, and area/volume
                // methods 2 and 3. The fourth count method remains available only when the sheet's
                // rotation angle is zero.
                bool drngIsVector = DrngMsrmnt ? exnExtensions.DrngOfSheetIsVector(Doc) : false;
                if (drngIsVector)
                    rgCount.Properties.Items[3].Enabled = ILVSLib.ilLIB.DevMode;
                else
                {
                    rgCount.Properties.Items[1].Enabled = false;
                    rgCount.Properties.Items[2].Enabled = false;
                    rgCount.Properties.Items[3].Enabled = exnExtensions.IsZero(exnExtensions.DrawingPropsOfSheet(Doc, Proj.ProjGID).RotationAngle, 1e-09);
                    rgLinear.Properties.Items[1].Enabled = false;
                    rgLinear.Properties.Items[2].Enabled = false;
                    rgAreaMeasurementType.Properties.Items[1].Enabled = false;
                    rgAreaMeasurementType.Properties.Items[2].Enabled = false;
                    rgVolumeMeasurementType.Properties.Items[1].Enabled = false;
                    rgVolumeMeasurementType.Properties.Items[2].Enabled = false;
                }
            }
            if (Msrmnt.OperationMode == MeasurementOpMode.momNewMeasurement)
                SetupNewMeasurement();
            else
                SetupExistingMeasurement();
            // These methods apply visibility and enablement for the values the setup methods just
            // loaded, because the radio events may not have fired for them.
            SetBlocks();
            SetLength();
            SetArea();
            SetVolume();
            if (!DrngMsrmnt)
            {
                // A measurement without a drawing has no instance details or line type, so that
                // panel's height is removed and the line controls are disabled.
                this.Height -= pcMeasurementInstance.Height;
                peLineType.Enabled = false;
                ppceLineType.Enabled = false;
                lblLineType.Enabled = false;
            }
            if (DrngMsrmnt && ObroRel.InterfacesToApps.AppSpec.Flags.HideMeasurementFactor)
            {
                lblCoefNum.Visible = false;
                teCoefNum.Visible = false;
            }
            // Units
            teUnit.Enabled = !DrngMsrmnt;
            if (IsMeasurementDescr) lblSubMeasurement.Visible = false;
            else
            {
                lblDescr.Visible = false;
                // sub measurement
                lblSubMeasurement.Location = new Point(lblDescr.Location.X, lblDescr.Location.Y);
            }
            // linestyle
            if (DrngMsrmnt) InitLineTypeCtrl();
            // Snapshot of the input parameters after every initial value is set; Recalc compares
            // against it.
            m_OriginalMsrmnt2DInputParams = m_Msrmnt2DInputParams.Clone();
        }
        /// <summary>
        /// Returns the first validation message, or "" when all checks pass; sbOK_Click shows the
        /// message and keeps the dialog open.
        /// </summary>
        private string DoChecks()
        {
            if (MeasurementDescr == "") return RsrcMngr.ResourceMngr.GetStrRsrc("EmptyDescription");
            // do not change the order of the tests
            if (IsMeasurementDescr)
            {
                // A layer that already has the description is a conflict unless it is this
                // measurement's own layer. A new measurement has handle 0, so any same-named layer
                // conflicts.
                vdLayer layer = DrngMsrmnt ? Doc.Layers.FindName(MeasurementDescr) : null;
                if (layer != null && layer.Handle.Value != MeasurementHandle)
                    return string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("MeasurementExists"), MeasurementDescr);
            }
            // category
            if (luMeasurementCateg.EditValue == null) return RsrcMngr.ResourceMngr.GetStrRsrc("NoCategDefined");
            // unit
            if (teUnit.Text.Trim() == "" && DrngMsrmnt) return RsrcMngr.ResourceMngr.GetStrRsrc("NoUnitDefined");
            // measurement with no drawing can be None
            if (!DrngMsrmnt)
            {
                // wp
                var wpGID = GetFirstWP();
                // A measurement without a drawing needs its first work package to match exactly
                // one WBS row that is a work item. With no linked packages the empty GUID is
                // looked up instead.
                DataRow[] wpRows = Proj.WBS.Select($"WPGID = '{(Msrmnt.TblMeasurementWPs.Rows.Count == 0 ? Guid.Empty : new Guid(wpGID))}'");
                if (wpRows.Length != 1 || !exnExtensions.IsWIRow(wpRows[0]["ObjType"].ToString()))
                    return RsrcMngr.ResourceMngr.GetStrRsrc("NoWorkSelected");
                // MeasurementVal is the quantity as text, so a quantity of 0 is rejected here.
                if (MeasurementVal == "0") return RsrcMngr.ResourceMngr.GetStrRsrc("NoQuantityDefined");
            }
            else
            {
                try
                {
                    // The slope text is parsed only to detect an error; the result is discarded.
                    double a = exnExtensions.GetSlope(m_Msrmnt2DInputParams.SlopeAngle2d.ToString());
                }
                catch
                {
                    return RsrcMngr.ResourceMngr.GetStrRsrc("ErrorInSlope");
                }
                // The value checks apply only to new measurements or instances, not when editing
                // the measurement itself.
                if (Msrmnt.OperationMode != MeasurementOpMode.momEditMeasurement)
                {
                    // Jobs 7 and 10 are direction 3 with methods 3 and 4 in m_avJobType; for area
                    // and volume they require a positive common value.
                    bool commonList = MIJobType == 7 || MIJobType == 10;
                    if ((Msrmnt.MSRMNTType == 3) && commonList && m_Msrmnt2DInputParams.BlockVal2d <= 0.0) return RsrcMngr.ResourceMngr.GetStrRsrc("NoCommonAreaDefined");
                    if (Msrmnt.MSRMNTType == 3)
                    {
                        // Area job 12 (direction 2, rectangular region) needs a positive height.
                        if (m_Msrmnt2DInputParams.Height2d <= 0.0 && (MIJobType == 12)) return RsrcMngr.ResourceMngr.GetStrRsrc("NoHeightDefined");
                    }
                    else if (Msrmnt.MSRMNTType == 4)
                    {
                        if (commonList && m_Msrmnt2DInputParams.BlockVal2d <= 0.0) return RsrcMngr.ResourceMngr.GetStrRsrc("NoCommonVolumeDefined");
                        if (teWidthNum.Enabled && m_Msrmnt2DInputParams.Width2d <= 0.0) return RsrcMngr.ResourceMngr.GetStrRsrc("NoWidthDefined");
                        // Volume jobs 1 and 11 (direction 1) and 12 (direction 2, rectangular
                        // region) need a positive height; width is checked only while its editor
                        // is enabled, that is, direction 2.
                        if (m_Msrmnt2DInputParams.Height2d <= 0.0 && ((MIJobType == 1 || MIJobType == 11) || (MIJobType == 12))) return RsrcMngr.ResourceMngr.GetStrRsrc("NoHeightDefined");
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Applies a changed mark block name or size to the layer and its existing marks. It uses
        /// the instance control, so it must run only when that control exists.
        /// </summary>
        private void UpdateMarkFigure()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Modify events are frozen while the layer changes; the finally block pops the
                // freeze and restores the cursor, including on the early return below.
                Doc.FreezeModifyEvents.Push(true);
                vdLayer layer = Msrmnt.MSRMNTLayer;
                string b4cOld = exnExtensions.XPropValStr(layer, "MSRMNTBlock4Count");
                double b4cSzOld = ILVSLib.ilLIB.s2d(exnExtensions.XPropValStr(layer, "MSRMNTBlock4CountSize"));
                string b4cNew = MeasurmentBlock4Count(ctrlMsrmntInstance.cbImageName);
                // Nothing changes when both the block name and the size, within 1e-9, are
                // unchanged.
                if (b4cOld == b4cNew && exnExtensions.IsEqual(b4cSzOld, m_Msrmnt2DInputParams.MarkBlockSize2d, 1e-09)) return;

                exnExtensions.UpdateXProp(layer, "MSRMNTBlock4Count", b4cNew);
                exnExtensions.UpdateXProp(layer, "MSRMNTBlock4CountSize", ILVSLib.ilLIB.Num2Calc(m_Msrmnt2DInputParams.MarkBlockSize2d.ToString()));
                double scale = 0.0;
                double angle = 0.0;
                vdBlock blk = exnExtensions.GetBlock4Mark(layer, Proj, ref scale, ref angle, "");
                vdEntities entities = layer.GetReferenceObjects();
                // Only non-deleted figures tagged with an instance number that are block inserts
                // get the new block and the new uniform scale.
                foreach (vdFigure fig in entities)
                {
                    if (fig.Deleted || exnExtensions.GetXPropStr(fig, "FigMINo") == "")
                        continue;

                    vdInsert ins = fig as vdInsert;
                    if (ins == null)
                        continue;

                    ins.Block = blk;
                    ins.Xscale = scale;
                    ins.Yscale = scale;
                }
                Doc.CommandAction.RegenAll();
                Doc.Redraw(true);
            }
            finally
            {
                Doc.FreezeModifyEvents.Pop();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies the form's values into Msrmnt. A positive MSRMNTType stores the quantity field as
        /// the coefficient, and otherwise as the non-drawing value. The input parameters are stored
        /// too, so they can become the next defaults.
        /// </summary>
        private void Data2Measurement()
        {
            if (IsMeasurementDescr) Msrmnt.MSRMNTDescr = MeasurementDescr;
            string categ = luMeasurementCateg.EditValue.ToString();
            Msrmnt.MSRMNTMCGID = ILVSLib.ilLIB.IsGuid(categ) ? new Guid(categ) : Guid.Empty;
            Msrmnt.MSRMNTColor = ceColor.Color.ToArgb();
            Msrmnt.MSRMNTUnit = teUnit.Text.Trim();
            Msrmnt.MSRMNTLabel = teLabel.Text.Trim();
            if (Msrmnt.MSRMNTType > 0) Msrmnt.MSRMNTCoef = m_Msrmnt2DInputParams.CoefNum2d;
            else Msrmnt.MSRMNTNonDrngValue = m_Msrmnt2DInputParams.CoefNum2d;
            Msrmnt.MSRMNTComments = meComments.Text.Trim();
            Msrmnt.MSRMNTAnalysisInTriangles = cbAnalysisInTriangles.Checked ? 1 : 0;
            Msrmnt.MSRMNTLineColorTransparency = m_Msrmnt2DInputParams.LineColorTransparency;
            Msrmnt.MSRMNTLineMode = m_Msrmnt2DInputParams.LineMode;
            Msrmnt.MSRMNTLinePosition = m_Msrmnt2DInputParams.LinePosition;
            Msrmnt.MSRMNTLineWidth = m_Msrmnt2DInputParams.LineWidth;
            m_Msrmnt2DInputParams.Store();
            // The parameter definition XML is written only for new measurements; existing ones
            // keep theirs.
            if (Msrmnt.OperationMode == MeasurementOpMode.momNewMeasurement) Msrmnt.MSRMNTParamsDef = MeasurementParamsDef;
            if (ctrlMsrmntInstance != null)
            {
                // The instance control writes its own data first, and then the mark figures are
                // updated from its block choice.
                ctrlMsrmntInstance.Data2Measurement();
                UpdateMarkFigure();
            }
        }

		/// <summary>
		/// Enables the common value for count method 3 and for linear, area and volume. It is shown
		/// only for those three types. The area button always stays hidden.
		/// </summary>
		private void SetBlocks()
        {
            bool rgLinPoints = CountType == 3;
            bool commonList = (Msrmnt.MSRMNTType == 2 || Msrmnt.MSRMNTType == 3 || Msrmnt.MSRMNTType == 4);
            lblBlockVal.Enabled = rgLinPoints | commonList;
            teBlockValNum.Enabled = rgLinPoints | commonList;
            sbGetArea.Enabled = teBlockValNum.Enabled;
            lblBlockVal.Visible = commonList ;
            teBlockValNum.Visible = commonList;
            sbGetArea.Visible = false;
        }

        private void rgCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetBlocks();
        }

        /// <summary>
        /// Enables area fields by direction. Base offset is available except for direction 3. Slope
        /// applies to direction 1 unless the method is rectangular region (4), and height to
        /// direction 2. Width is never used for area. Direction 3 swaps the method radio and 3D
        /// details for the count panel.
        /// </summary>
        private void SetArea()
        {
            if (Msrmnt.MSRMNTType != 3) return;
            var newValue = rgAreaDirection.EditValue;
            // Returns while either radio is still unset, which can happen when the handlers fire
            // during initialization.
            if (newValue == null || rgAreaMeasurementType.EditValue == null) return;
            lblBaseOffset.Enabled = (int)newValue != 3;
            teBaseOffsetNum.Enabled = lblBaseOffset.Enabled;
            lblWidth.Enabled = false;
            teWidthNum.Enabled = false;
            lblSlope.Enabled = (int)newValue == 1 && (int)rgAreaMeasurementType.EditValue != 4;
            teSlope.Enabled = lblSlope.Enabled;
            lblHeight.Enabled = (int)newValue == 2;
            teHeightNum.Enabled = lblHeight.Enabled;
            bool r = (int)newValue == 3;
            pnlCount.Visible = r;
            lblAreaMeasurementType.Visible = !r;
            rgAreaMeasurementType.Visible = !r;
            pnlDetails3d.Visible = !pnlCount.Visible;
            SetBlocks();
        }

        private void rgAreaMeasurementType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetArea();
        }

        private void rgAreaDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetArea();
        }
        /// <summary>
        /// Enables volume fields by direction. Height is enabled for directions 1 and 2, width only
        /// for 2, base offset except for 3, and slope never. Direction 3 shows the count panel
        /// instead of the method radio and 3D details.
        /// </summary>
        private void SetVolume()
        {
            if (Msrmnt.MSRMNTType != 4) return;
            var newValue = rgVolumeDirection.EditValue;
            if (newValue == null) return;
            lblBaseOffset.Enabled = (int)newValue != 3;
            teBaseOffsetNum.Enabled = lblBaseOffset.Enabled;
            lblSlope.Enabled = false;
            teSlope.Enabled = false;
            lblHeight.Enabled = (int)newValue <= 2;
            teHeightNum.Enabled = lblHeight.Enabled;
            lblWidth.Enabled = (int)newValue == 2;
            teWidthNum.Enabled = lblWidth.Enabled;
            pnlCount.Visible = (int)newValue == 3;
            lblVolumeMeasurementType.Visible = !pnlCount.Visible;
            rgVolumeMeasurementType.Visible = !pnlCount.Visible;
            pnlDetails3d.Visible = !pnlCount.Visible;
            SetBlocks();
        }

        private void rgVolumeDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetVolume();
        }
        /// <summary>
        /// Extra and manual length apply only to linear option 1 and are cleared otherwise. Option
        /// 5 shows the count panel and hides both checkboxes.
        /// </summary>
        private void SetLength()
        {
            if (Msrmnt.MSRMNTType != 2) return;
            if (rgLinear.EditValue == null) return;
            bool lineStrng = (int)rgLinear.EditValue == 1;
            cbExtraLength.Enabled = lineStrng;
            cbManualLength.Enabled = lineStrng;
            if (!lineStrng)
            {
                cbExtraLength.Checked = false;
                cbManualLength.Checked = false;
            }
            // set pnlCount visibility here
            lineStrng = (int)rgLinear.EditValue == 5;
            pnlCount.Visible = lineStrng;
            cbExtraLength.Visible = !lineStrng;
            if (!cbExtraLength.Enabled || !cbExtraLength.Visible) cbExtraLength.Checked = false;
            cbManualLength.Visible = !lineStrng;
        }

        private void rgLinear_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetLength();
        }

        /// <summary>
        /// Saves the current values and closes with OK after setting GettingArea, marking this
        /// close as a request to measure an area.
        /// </summary>
        private void sbGetArea_Click(object sender, EventArgs e)
        {
            Data2Measurement();
            m_GettingArea = true;
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region WPs
        /// <summary>
        /// WBS rows linked to this measurement, found by joining the non-deleted rows of both
        /// tables on WPGID.
        /// </summary>
        private DataRow[] GetWPs()
        {
            var wps = from d in Proj.WBS.AsEnumerable().Where(dd => dd.RowState != DataRowState.Deleted)
                      join w in Msrmnt.TblMeasurementWPs.AsEnumerable().Where(ww => ww.RowState != DataRowState.Deleted)
                                on d.Field<Guid>("WPGID") equals w.Field<Guid>("WPGID")
                      select d;
            return wps.ToArray();
        }

        /// <summary>
        /// Loads the measurement details for one work package, then keeps the matching non-deleted
        /// project measurements that belong to the current measurement owner.
        /// </summary>
        private DataRow[] GetMeasurements(string wpGID)
        {
            DataSet ds = Proj.Services.LoadData(OperationId, null, new DataItem[] { (DataItem)exnDataItem.MeasurementDetailsForWP }, null, new object[] { wpGID }, ObjectUseMode.Data, null);
            var measurements = from d in (from dd in ds.Tables[0].AsEnumerable()select dd)
                               join m in Proj.Measurements.AsEnumerable().Where(mm => mm.RowState != DataRowState.Deleted)
                               on d.Field<Guid>("MSRMNTGID") equals m.Field<Guid>("MSRMNTGID")
                               where m.Field<Guid>("MSRMNTOwnerGID") == Proj.MSRMNTOwnerGID
                               select m;

            return measurements.ToArray();
        }
        /// <summary>
        /// Shows the linked work packages' descriptions joined by commas. When GetWPDetails is
        /// true, the colour is taken from the first measurement of the first package, if it has
        /// one.
        /// </summary>
        private void SetWPDescr(bool GetWPDetails)
        {
            DataRow[] wps = GetWPs();
            beWP.Text = "";
            foreach (DataRow wp in wps)
            {
                if (GetWPDetails && beWP.Text == "")
                {
                    DataRow[] ms = GetMeasurements(wp["WPGID"].ToString());
                    if (ms.Length != 0) ceColor.Color = Color.FromArgb(Convert.ToInt32(ms[0]["MSRMNTColor"].ToString()));
                }
                beWP.Text = beWP.Text == "" ? wp["WPDescr"].ToString() : beWP.Text +  "," + wp["WPDescr"].ToString();
            }
        }

        private void AddPreSelectedItems()
        {
            // The multiple selection from the project view arrives as a ";"-separated string; each
            // token is added as a work package.
            var preSelectedItems = NotificationsManager.GetData(new ProjectViewNotificationMessage(ProjectViewNotificationCode.MultipleSelection, Proj.ProjGID, null));
            string s = preSelectedItems != null ? preSelectedItems.ToString() : "";
            while (s != "") Msrmnt.AddWP(ILStandardLIB.ilStandardLIB.StrUpToToken(ref s, ";"), true, false, "");
        }

        /// <summary>
        /// With the multiple-packages licence a dialog edits the list. Otherwise a single-choice
        /// picker replaces every current row with the chosen package, or leaves none when it
        /// returns the empty GUID.
        /// </summary>
        private void beWP_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if(LicenseController.FeatureSupported(LicenseController.MultipleWPsPerMsrmnt))
            {
                using(MeasurementWPsFrm MsrmntWPsFrm = new MeasurementWPsFrm(OperationId, Proj, Msrmnt))
                {
                    MsrmntWPsFrm.ShowDialog();
                }
            }
            else
            {
                string WPGID = Proj.ProjGlobals.WBSSel2dFrm.GetWPs(GetFirstWP(), false, true);
                foreach (DataRow dr in Msrmnt.TblMeasurementWPs.Select("", "", DataViewRowState.CurrentRows)) dr.Delete();
                if (WPGID != Guid.Empty.ToString()) Msrmnt.AddWP(WPGID, false, false, "");
            }
            SetWPDescr(false);
        }
        /// <summary>
        /// First non-deleted work package GUID as a string, or the empty GUID string when there is
        /// none.
        /// </summary>
        private string GetFirstWP()
        {
            foreach (DataRow d in Msrmnt.TblMeasurementWPs.Rows) if (d.RowState != DataRowState.Deleted) return d["WPGID"].ToString();
            return Guid.Empty.ToString();
        }
        #endregion

        private void sbOK_Click(object sender, EventArgs e)
        {
            string doChecks = DoChecks();
            if (doChecks != "")
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(doChecks);
                return;
            }
            Data2Measurement();
            DialogResult = DialogResult.OK;
        }

        #region Parametric Measurements
        private void xgvMeasurementParams_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // int.MinValue is the grid's invalid row handle. Only rows whose GetValueInDrawing
            // flag is "1" get the measure-in-drawing button as their value editor.
            if (e.FocusedRowHandle == int.MinValue) gcValue.ColumnEdit = null;
            else
            {
                object o = xgvMeasurementParams.GetRowCellValue(xgvMeasurementParams.FocusedRowHandle, LibData.GetValueInDrawing);
                if (o != null && o.ToString() == "1")
                    gcValue.ColumnEdit = riMeasureInDrawing;
                else
                    gcValue.ColumnEdit = null;
            }
        }

        /// <summary>
        /// Records the parameter code to measure, saves the form data and closes with OK. It also
        /// flags the sheet as changed, because measuring in the drawing changes it.
        /// </summary>
        private void riMeasureInDrawing_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (xgvMeasurementParams.FocusedRowHandle == int.MinValue) return;
            object o = xgvMeasurementParams.GetRowCellValue(xgvMeasurementParams.FocusedRowHandle, gcCode);
            GettingParamValueInDrawing = o.ToString();
            Data2Measurement();
            this.DialogResult = DialogResult.OK;
            m_SheetHasChanges = true;
        }

        /// <summary>
        /// When the form becomes active again after a parameter was measured in the drawing,
        /// ParamValue is written into the focused row and the pending code is cleared.
        /// </summary>
        private void MeasurementFrm_Activated(object sender, EventArgs e)
        {
            if (GettingParamValueInDrawing != "")
            {
                if (xgvMeasurementParams.FocusedRowHandle == int.MinValue) return;
                try
                {
                    // The change handler is detached while the value is written so that this write
                    // does not delete the parameter figures that were just drawn; the finally
                    // block always reattaches it.
                    xgvMeasurementParams.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(xgvMeasurementParams_CellValueChanged);
                    xgvMeasurementParams.SetRowCellValue(xgvMeasurementParams.FocusedRowHandle, gcValue, ParamValue);
                }
                finally
                {
                    xgvMeasurementParams.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(xgvMeasurementParams_CellValueChanged);
                }
                GettingParamValueInDrawing = "";
            }
        }

        /// <summary>
        /// A manual value change removes the drawing figures of that parameter in the current
        /// instance and redraws. Rows whose flag is set but not "1" are skipped; a null flag does
        /// not stop it.
        /// </summary>
        private void xgvMeasurementParams_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.RowHandle == int.MinValue) return;
            object o = xgvMeasurementParams.GetRowCellValue(e.RowHandle, LibData.GetValueInDrawing);
            if (o != null && o.ToString() != "1") return;
            vdLayer layer = (vdLayer)Msrmnt.MsrmntDocCtrl.vdDoc.FindFromHandle(new vdHandle(MeasurementHandle), typeof(vdLayer));
            if (layer != null)
            {
                MsrmntDrngOperations.m_PerformMeasurement.DeleteParamFigs(layer, MsrmntDrngOperations.m_PerformMeasurement.ParamFigSpec(xgvMeasurementParams.GetRowCellValue(e.RowHandle, gcCode).ToString(), MeasurementCurrentInstanceNo), false);
                Msrmnt.MsrmntDocCtrl.DocDraw(false);
            }
        }
        #endregion

        #region Checkboxes
        /// <summary>
        /// Manual length and extra length exclude each other: checking one clears the other, and
        /// MIJobType relies on at most one being set.
        /// </summary>
        private void cbManualLength_CheckStateChanged(object sender, EventArgs e)
        {
            if (cbManualLength.Checked) cbExtraLength.Checked = false;
        }

        private void cbExtraLength_CheckStateChanged(object sender, EventArgs e)
        {
            if (cbExtraLength.Checked) cbManualLength.Checked = false;
        }
        #endregion

        private void MeasurementFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Sets the instance figures with arguments 0 and false before the form's location is
            // saved.
            if (ctrlMsrmntInstance != null) ctrlMsrmntInstance.SetInstanceFigures(0, false);
            StoreLocation();
        }

        private void ppceLineType_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
        {
            //update values from the ctrl
            m_LineTypeCtrl.UpdateValues();
            UpdateLineType();
        }

        #region Windows Form Designer generated code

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
        /// Builds the control tree. It has five tab pages, one for each of the four measurement
        /// types plus one for instances, and Init hides their headers. The count panel sits on the
        /// first page until Init moves it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Msrmnt2dFrm));
            this.pcButtons = new DevExpress.XtraEditors.PanelControl();
            this.sbOK = new DevExpress.XtraEditors.SimpleButton();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.pcMeasurementData = new DevExpress.XtraEditors.PanelControl();
            this.teLabel = new DevExpress.XtraEditors.TextEdit();
            this.lblLabel = new DevExpress.XtraEditors.LabelControl();
            this.lblLineType = new DevExpress.XtraEditors.LabelControl();
            this.peLineType = new DevExpress.XtraEditors.PictureEdit();
            this.ppceLineType = new DevExpress.XtraEditors.PopupContainerEdit();
            this.ppceNotes = new DevExpress.XtraEditors.PopupContainerEdit();
            this.lblSubMeasurement = new DevExpress.XtraEditors.LabelControl();
            this.cbAnalysisInTriangles = new DevExpress.XtraEditors.CheckEdit();
            this.beWP = new DevExpress.XtraEditors.ButtonEdit();
            this.lblWP = new DevExpress.XtraEditors.LabelControl();
            this.meComments = new DevExpress.XtraEditors.MemoEdit();
            this.lblNotes = new DevExpress.XtraEditors.LabelControl();
            this.teUnit = new DevExpress.XtraEditors.TextEdit();
            this.lblUnit = new DevExpress.XtraEditors.LabelControl();
            this.teCoefNum = new DevExpress.XtraEditors.TextEdit();
            this.lblCoefNum = new DevExpress.XtraEditors.LabelControl();
            this.luMeasurementCateg = new DevExpress.XtraEditors.LookUpEdit();
            this.lblCateg = new DevExpress.XtraEditors.LabelControl();
            this.ceColor = new DevExpress.XtraEditors.ColorEdit();
            this.teDescr = new DevExpress.XtraEditors.TextEdit();
            this.lblColor = new DevExpress.XtraEditors.LabelControl();
            this.lblDescr = new DevExpress.XtraEditors.LabelControl();
            this.pcMeasurementInstance = new DevExpress.XtraEditors.PanelControl();
            this.gcMeasurementDetails = new DevExpress.XtraEditors.GroupControl();
            this.xtcMeasurementType = new DevExpress.XtraTab.XtraTabControl();
            this.xtpMsrmntType1 = new DevExpress.XtraTab.XtraTabPage();
            this.pnlCount = new DevExpress.XtraEditors.PanelControl();
            this.teMarkBlockSizeNum = new DevExpress.XtraEditors.TextEdit();
            this.lblMarkBlockSize = new DevExpress.XtraEditors.LabelControl();
            this.cbImageName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblImageName = new DevExpress.XtraEditors.LabelControl();
            this.lblCountMeasurementType = new DevExpress.XtraEditors.LabelControl();
            this.sbGetArea = new DevExpress.XtraEditors.SimpleButton();
            this.teBlockValNum = new DevExpress.XtraEditors.TextEdit();
            this.lblBlockVal = new DevExpress.XtraEditors.LabelControl();
            this.rgCount = new DevExpress.XtraEditors.RadioGroup();
            this.xtpMsrmntType2 = new DevExpress.XtraTab.XtraTabPage();
            this.cbManualLength = new DevExpress.XtraEditors.CheckEdit();
            this.lblLengthMeasurementType = new DevExpress.XtraEditors.LabelControl();
            this.cbExtraLength = new DevExpress.XtraEditors.CheckEdit();
            this.rgLinear = new DevExpress.XtraEditors.RadioGroup();
            this.xtpMsrmntType3 = new DevExpress.XtraTab.XtraTabPage();
            this.pnlDetails3d = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.teWidthNum = new DevExpress.XtraEditors.TextEdit();
            this.lblWidth = new DevExpress.XtraEditors.LabelControl();
            this.teHeightNum = new DevExpress.XtraEditors.TextEdit();
            this.lblHeight = new DevExpress.XtraEditors.LabelControl();
            this.teBaseOffsetNum = new DevExpress.XtraEditors.TextEdit();
            this.lblBaseOffset = new DevExpress.XtraEditors.LabelControl();
            this.teSlope = new DevExpress.XtraEditors.TextEdit();
            this.lblSlope = new DevExpress.XtraEditors.LabelControl();
            this.lblDetails3d = new DevExpress.XtraEditors.LabelControl();
            this.lblAreaMeasurementType = new DevExpress.XtraEditors.LabelControl();
            this.lblAreaMeasurement = new DevExpress.XtraEditors.LabelControl();
            this.rgAreaMeasurementType = new DevExpress.XtraEditors.RadioGroup();
            this.rgAreaDirection = new DevExpress.XtraEditors.RadioGroup();
            this.xtpMsrmntType4 = new DevExpress.XtraTab.XtraTabPage();
            this.lblVolumeMeasurementType = new DevExpress.XtraEditors.LabelControl();
            this.lblVolumeMeasurement = new DevExpress.XtraEditors.LabelControl();
            this.rgVolumeMeasurementType = new DevExpress.XtraEditors.RadioGroup();
            this.rgVolumeDirection = new DevExpress.XtraEditors.RadioGroup();
            this.xtpInstances = new DevExpress.XtraTab.XtraTabPage();
            this.gcMeasurementParams = new DevExpress.XtraEditors.GroupControl();
            this.xgMeasurementParams = new DevExpress.XtraGrid.GridControl();
            this.xgvMeasurementParams = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riMeasureInDrawing = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.icBlocks = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pcButtons)).BeginInit();
            this.pcButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcMeasurementData)).BeginInit();
            this.pcMeasurementData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teLabel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.peLineType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppceLineType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppceNotes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAnalysisInTriangles.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beWP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meComments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teUnit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teCoefNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.luMeasurementCateg.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcMeasurementInstance)).BeginInit();
            this.pcMeasurementInstance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcMeasurementDetails)).BeginInit();
            this.gcMeasurementDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtcMeasurementType)).BeginInit();
            this.xtcMeasurementType.SuspendLayout();
            this.xtpMsrmntType1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlCount)).BeginInit();
            this.pnlCount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMarkBlockSizeNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbImageName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBlockValNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgCount.Properties)).BeginInit();
            this.xtpMsrmntType2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbManualLength.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbExtraLength.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgLinear.Properties)).BeginInit();
            this.xtpMsrmntType3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlDetails3d)).BeginInit();
            this.pnlDetails3d.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teWidthNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teHeightNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBaseOffsetNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSlope.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgAreaMeasurementType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgAreaDirection.Properties)).BeginInit();
            this.xtpMsrmntType4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgVolumeMeasurementType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgVolumeDirection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcMeasurementParams)).BeginInit();
            this.gcMeasurementParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurementParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurementParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riMeasureInDrawing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icBlocks)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pcButtons
            // 
            this.pcButtons.Controls.Add(this.sbOK);
            this.pcButtons.Controls.Add(this.sbCancel);
            this.pcButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pcButtons.Location = new System.Drawing.Point(0, 637);
            this.pcButtons.Name = "pcButtons";
            this.pcButtons.Size = new System.Drawing.Size(386, 43);
            this.pcButtons.TabIndex = 0;
            // 
            // sbOK
            // 
            this.sbOK.Location = new System.Drawing.Point(190, 6);
            this.sbOK.Name = "sbOK";
            this.sbOK.Size = new System.Drawing.Size(75, 23);
            this.sbOK.TabIndex = 1;
            this.sbOK.Text = "ÓõíÝ÷åéá";
            // 
            // sbCancel
            // 
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(285, 6);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(75, 23);
            this.sbCancel.TabIndex = 0;
            this.sbCancel.Text = "Áêýñùóç";
            // 
            // pcMeasurementData
            // 
            this.pcMeasurementData.Controls.Add(this.teLabel);
            this.pcMeasurementData.Controls.Add(this.lblLabel);
            this.pcMeasurementData.Controls.Add(this.lblLineType);
            this.pcMeasurementData.Controls.Add(this.peLineType);
            this.pcMeasurementData.Controls.Add(this.ppceLineType);
            this.pcMeasurementData.Controls.Add(this.ppceNotes);
            this.pcMeasurementData.Controls.Add(this.lblSubMeasurement);
            this.pcMeasurementData.Controls.Add(this.cbAnalysisInTriangles);
            this.pcMeasurementData.Controls.Add(this.beWP);
            this.pcMeasurementData.Controls.Add(this.lblWP);
            this.pcMeasurementData.Controls.Add(this.meComments);
            this.pcMeasurementData.Controls.Add(this.lblNotes);
            this.pcMeasurementData.Controls.Add(this.teUnit);
            this.pcMeasurementData.Controls.Add(this.lblUnit);
            this.pcMeasurementData.Controls.Add(this.teCoefNum);
            this.pcMeasurementData.Controls.Add(this.lblCoefNum);
            this.pcMeasurementData.Controls.Add(this.luMeasurementCateg);
            this.pcMeasurementData.Controls.Add(this.lblCateg);
            this.pcMeasurementData.Controls.Add(this.ceColor);
            this.pcMeasurementData.Controls.Add(this.teDescr);
            this.pcMeasurementData.Controls.Add(this.lblColor);
            this.pcMeasurementData.Controls.Add(this.lblDescr);
            this.pcMeasurementData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcMeasurementData.Location = new System.Drawing.Point(0, 0);
            this.pcMeasurementData.Name = "pcMeasurementData";
            this.pcMeasurementData.Size = new System.Drawing.Size(386, 189);
            this.pcMeasurementData.TabIndex = 9;
            // 
            // teLabel
            // 
            this.teLabel.Location = new System.Drawing.Point(107, 160);
            this.teLabel.Name = "teLabel";
            this.teLabel.Properties.Mask.ShowPlaceHolders = false;
            this.teLabel.Size = new System.Drawing.Size(98, 20);
            this.teLabel.TabIndex = 39;
            // 
            // lblLabel
            // 
            this.lblLabel.Location = new System.Drawing.Point(12, 160);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(37, 13);
            this.lblLabel.TabIndex = 38;
            this.lblLabel.Text = "Label...";
            // 
            // lblLineType
            // 
            this.lblLineType.Location = new System.Drawing.Point(11, 110);
            this.lblLineType.Name = "lblLineType";
            this.lblLineType.Size = new System.Drawing.Size(44, 13);
            this.lblLineType.TabIndex = 37;
            this.lblLineType.Text = "Line type";
            // 
            // peLineType
            // 
            this.peLineType.Cursor = System.Windows.Forms.Cursors.Default;
            this.peLineType.Location = new System.Drawing.Point(107, 110);
            this.peLineType.Name = "peLineType";
            this.peLineType.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.peLineType.Properties.ShowMenu = false;
            this.peLineType.Size = new System.Drawing.Size(249, 20);
            this.peLineType.TabIndex = 36;
            // 
            // ppceLineType
            // 
            this.ppceLineType.Location = new System.Drawing.Point(107, 110);
            this.ppceLineType.Name = "ppceLineType";
            this.ppceLineType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ppceLineType.Size = new System.Drawing.Size(267, 20);
            this.ppceLineType.TabIndex = 35;
            // 
            // ppceNotes
            // 
            this.ppceNotes.Location = new System.Drawing.Point(107, 135);
            this.ppceNotes.Name = "ppceNotes";
            this.ppceNotes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ppceNotes.Size = new System.Drawing.Size(267, 20);
            this.ppceNotes.TabIndex = 29;
            // 
            // lblSubMeasurement
            // 
            this.lblSubMeasurement.Location = new System.Drawing.Point(11, 22);
            this.lblSubMeasurement.Name = "lblSubMeasurement";
            this.lblSubMeasurement.Size = new System.Drawing.Size(83, 13);
            this.lblSubMeasurement.TabIndex = 28;
            this.lblSubMeasurement.Text = "SubMeasurement";
            // 
            // cbAnalysisInTriangles
            // 
            this.cbAnalysisInTriangles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbAnalysisInTriangles.Location = new System.Drawing.Point(224, 161);
            this.cbAnalysisInTriangles.Name = "cbAnalysisInTriangles";
            this.cbAnalysisInTriangles.Properties.Caption = "Analysis In Triangles";
            this.cbAnalysisInTriangles.Size = new System.Drawing.Size(150, 20);
            this.cbAnalysisInTriangles.TabIndex = 25;
            // 
            // beWP
            // 
            this.beWP.Location = new System.Drawing.Point(107, 60);
            this.beWP.Name = "beWP";
            this.beWP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beWP.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beWP.Size = new System.Drawing.Size(267, 20);
            this.beWP.TabIndex = 24;
            // 
            // lblWP
            // 
            this.lblWP.Location = new System.Drawing.Point(11, 60);
            this.lblWP.Name = "lblWP";
            this.lblWP.Size = new System.Drawing.Size(37, 13);
            this.lblWP.TabIndex = 22;
            this.lblWP.Text = "Jordan";
            // 
            // meComments
            // 
            this.meComments.Location = new System.Drawing.Point(72, 136);
            this.meComments.Name = "meComments";
            this.meComments.Size = new System.Drawing.Size(31, 20);
            this.meComments.TabIndex = 21;
            // 
            // lblNotes
            // 
            this.lblNotes.Location = new System.Drawing.Point(11, 135);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(57, 13);
            this.lblNotes.TabIndex = 20;
            this.lblNotes.Text = "Óçìåéþóåéò";
            // 
            // teUnit
            // 
            this.teUnit.Location = new System.Drawing.Point(198, 85);
            this.teUnit.Name = "teUnit";
            this.teUnit.Size = new System.Drawing.Size(54, 20);
            this.teUnit.TabIndex = 19;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(162, 85);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(8, 13);
            this.lblUnit.TabIndex = 18;
            this.lblUnit.Text = "ÌÌ";
            // 
            // teCoefNum
            // 
            this.teCoefNum.Location = new System.Drawing.Point(322, 85);
            this.teCoefNum.Name = "teCoefNum";
            this.teCoefNum.Properties.Mask.ShowPlaceHolders = false;
            this.teCoefNum.Size = new System.Drawing.Size(52, 20);
            this.teCoefNum.TabIndex = 17;
            // 
            // lblCoefNum
            // 
            this.lblCoefNum.Location = new System.Drawing.Point(272, 85);
            this.lblCoefNum.Name = "lblCoefNum";
            this.lblCoefNum.Size = new System.Drawing.Size(50, 13);
            this.lblCoefNum.TabIndex = 16;
            this.lblCoefNum.Text = "ÔåëåóôÞò";
            // 
            // luMeasurementCateg
            // 
            this.luMeasurementCateg.Location = new System.Drawing.Point(107, 35);
            this.luMeasurementCateg.Name = "luMeasurementCateg";
            this.luMeasurementCateg.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.luMeasurementCateg.Properties.ShowHeader = false;
            this.luMeasurementCateg.Size = new System.Drawing.Size(267, 20);
            this.luMeasurementCateg.TabIndex = 14;
            // 
            // lblCateg
            // 
            this.lblCateg.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.lblCateg.Appearance.Options.UseFont = true;
            this.lblCateg.Location = new System.Drawing.Point(11, 35);
            this.lblCateg.Name = "lblCateg";
            this.lblCateg.Size = new System.Drawing.Size(49, 13);
            this.lblCateg.TabIndex = 13;
            this.lblCateg.Text = "Êáôçãïñßá";
            // 
            // ceColor
            // 
            this.ceColor.EditValue = System.Drawing.Color.Empty;
            this.ceColor.Location = new System.Drawing.Point(107, 85);
            this.ceColor.Name = "ceColor";
            this.ceColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ceColor.Size = new System.Drawing.Size(48, 20);
            this.ceColor.TabIndex = 12;
            // 
            // teDescr
            // 
            this.teDescr.Location = new System.Drawing.Point(107, 10);
            this.teDescr.Name = "teDescr";
            this.teDescr.Size = new System.Drawing.Size(267, 20);
            this.teDescr.TabIndex = 11;
            // 
            // lblColor
            // 
            this.lblColor.Location = new System.Drawing.Point(11, 85);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(28, 13);
            this.lblColor.TabIndex = 10;
            this.lblColor.Text = "×ñþìá";
            // 
            // lblDescr
            // 
            this.lblDescr.Location = new System.Drawing.Point(11, 10);
            this.lblDescr.Name = "lblDescr";
            this.lblDescr.Size = new System.Drawing.Size(35, 13);
            this.lblDescr.TabIndex = 9;
            this.lblDescr.Text = "???????";
            // 
            // pcMeasurementInstance
            // 
            this.pcMeasurementInstance.Controls.Add(this.gcMeasurementDetails);
            this.pcMeasurementInstance.Controls.Add(this.gcMeasurementParams);
            this.pcMeasurementInstance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcMeasurementInstance.Location = new System.Drawing.Point(0, 189);
            this.pcMeasurementInstance.Name = "pcMeasurementInstance";
            this.pcMeasurementInstance.Size = new System.Drawing.Size(386, 448);
            this.pcMeasurementInstance.TabIndex = 10;
            // 
            // gcMeasurementDetails
            // 
            this.gcMeasurementDetails.Controls.Add(this.xtcMeasurementType);
            this.gcMeasurementDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcMeasurementDetails.Location = new System.Drawing.Point(2, 2);
            this.gcMeasurementDetails.Name = "gcMeasurementDetails";
            this.gcMeasurementDetails.Size = new System.Drawing.Size(382, 332);
            this.gcMeasurementDetails.TabIndex = 13;
            this.gcMeasurementDetails.Text = "ËåðôïìÝñåéåò ìÝôñçóçò";
            // 
            // xtcMeasurementType
            // 
            this.xtcMeasurementType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtcMeasurementType.Location = new System.Drawing.Point(2, 23);
            this.xtcMeasurementType.Name = "xtcMeasurementType";
            this.xtcMeasurementType.SelectedTabPage = this.xtpMsrmntType1;
            this.xtcMeasurementType.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            this.xtcMeasurementType.Size = new System.Drawing.Size(378, 307);
            this.xtcMeasurementType.TabIndex = 12;
            this.xtcMeasurementType.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpMsrmntType1,
            this.xtpMsrmntType2,
            this.xtpMsrmntType3,
            this.xtpMsrmntType4,
            this.xtpInstances});
            // 
            // xtpMsrmntType1
            // 
            this.xtpMsrmntType1.Controls.Add(this.pnlCount);
            this.xtpMsrmntType1.Name = "xtpMsrmntType1";
            this.xtpMsrmntType1.Size = new System.Drawing.Size(376, 282);
            this.xtpMsrmntType1.Text = "MTp1";
            // 
            // pnlCount
            // 
            this.pnlCount.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlCount.Controls.Add(this.teMarkBlockSizeNum);
            this.pnlCount.Controls.Add(this.lblMarkBlockSize);
            this.pnlCount.Controls.Add(this.cbImageName);
            this.pnlCount.Controls.Add(this.lblImageName);
            this.pnlCount.Controls.Add(this.lblCountMeasurementType);
            this.pnlCount.Controls.Add(this.sbGetArea);
            this.pnlCount.Controls.Add(this.teBlockValNum);
            this.pnlCount.Controls.Add(this.lblBlockVal);
            this.pnlCount.Controls.Add(this.rgCount);
            this.pnlCount.Location = new System.Drawing.Point(15, 3);
            this.pnlCount.Name = "pnlCount";
            this.pnlCount.Size = new System.Drawing.Size(340, 176);
            this.pnlCount.TabIndex = 12;
            // 
            // teMarkBlockSizeNum
            // 
            this.teMarkBlockSizeNum.Location = new System.Drawing.Point(268, 126);
            this.teMarkBlockSizeNum.Name = "teMarkBlockSizeNum";
            this.teMarkBlockSizeNum.Size = new System.Drawing.Size(62, 20);
            this.teMarkBlockSizeNum.TabIndex = 20;
            // 
            // lblMarkBlockSize
            // 
            this.lblMarkBlockSize.Location = new System.Drawing.Point(211, 129);
            this.lblMarkBlockSize.Name = "lblMarkBlockSize";
            this.lblMarkBlockSize.Size = new System.Drawing.Size(18, 13);
            this.lblMarkBlockSize.TabIndex = 19;
            this.lblMarkBlockSize.Text = "size";
            // 
            // cbImageName
            // 
            this.cbImageName.Location = new System.Drawing.Point(111, 127);
            this.cbImageName.Name = "cbImageName";
            this.cbImageName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbImageName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cbImageName.Size = new System.Drawing.Size(94, 20);
            this.cbImageName.TabIndex = 18;
            // 
            // lblImageName
            // 
            this.lblImageName.Location = new System.Drawing.Point(1, 129);
            this.lblImageName.Name = "lblImageName";
            this.lblImageName.Size = new System.Drawing.Size(90, 13);
            this.lblImageName.TabIndex = 17;
            this.lblImageName.Text = "Ó÷Þìá åðéóÞìáíóçò";
            // 
            // lblCountMeasurementType
            // 
            this.lblCountMeasurementType.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCountMeasurementType.Location = new System.Drawing.Point(0, 0);
            this.lblCountMeasurementType.Name = "lblCountMeasurementType";
            this.lblCountMeasurementType.Size = new System.Drawing.Size(79, 13);
            this.lblCountMeasurementType.TabIndex = 16;
            this.lblCountMeasurementType.Text = "Ôñüðïò ìÝôñçóçò";
            // 
            // sbGetArea
            // 
            this.sbGetArea.Location = new System.Drawing.Point(149, 148);
            this.sbGetArea.Name = "sbGetArea";
            this.sbGetArea.Size = new System.Drawing.Size(117, 23);
            this.sbGetArea.TabIndex = 15;
            this.sbGetArea.Text = "ÌÝôñçóç åðéöÜíåéáò";
            // 
            // teBlockValNum
            // 
            this.teBlockValNum.Location = new System.Drawing.Point(96, 151);
            this.teBlockValNum.Name = "teBlockValNum";
            this.teBlockValNum.Size = new System.Drawing.Size(45, 20);
            this.teBlockValNum.TabIndex = 14;
            // 
            // lblBlockVal
            // 
            this.lblBlockVal.Location = new System.Drawing.Point(1, 154);
            this.lblBlockVal.Name = "lblBlockVal";
            this.lblBlockVal.Size = new System.Drawing.Size(87, 13);
            this.lblBlockVal.TabIndex = 13;
            this.lblBlockVal.Text = "Åíéáßá åðéöÜíåéá";
            // 
            // rgCount
            // 
            this.rgCount.Location = new System.Drawing.Point(0, 14);
            this.rgCount.Name = "rgCount";
            this.rgCount.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "ìÝôñçóç ìå ìáñêÜñéóìá"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "åðéëïãÞ áíôéêåéìÝíùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "üìïéá ìðëïê"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(4, "áíß÷íåõóç áíôéêåéìÝíùí")});
            this.rgCount.Size = new System.Drawing.Size(205, 107);
            this.rgCount.TabIndex = 12;
            // 
            // xtpMsrmntType2
            // 
            this.xtpMsrmntType2.Controls.Add(this.cbManualLength);
            this.xtpMsrmntType2.Controls.Add(this.lblLengthMeasurementType);
            this.xtpMsrmntType2.Controls.Add(this.cbExtraLength);
            this.xtpMsrmntType2.Controls.Add(this.rgLinear);
            this.xtpMsrmntType2.Name = "xtpMsrmntType2";
            this.xtpMsrmntType2.Size = new System.Drawing.Size(376, 282);
            this.xtpMsrmntType2.Text = "MTp2";
            // 
            // cbManualLength
            // 
            this.cbManualLength.Location = new System.Drawing.Point(15, 178);
            this.cbManualLength.Name = "cbManualLength";
            this.cbManualLength.Properties.Caption = "ÊáôÜ÷ùñçóç ìÞêïõò";
            this.cbManualLength.Size = new System.Drawing.Size(205, 20);
            this.cbManualLength.TabIndex = 11;
            // 
            // lblLengthMeasurementType
            // 
            this.lblLengthMeasurementType.Location = new System.Drawing.Point(15, 3);
            this.lblLengthMeasurementType.Name = "lblLengthMeasurementType";
            this.lblLengthMeasurementType.Size = new System.Drawing.Size(79, 13);
            this.lblLengthMeasurementType.TabIndex = 10;
            this.lblLengthMeasurementType.Text = "Ôñüðïò ìÝôñçóçò";
            // 
            // cbExtraLength
            // 
            this.cbExtraLength.Location = new System.Drawing.Point(15, 160);
            this.cbExtraLength.Name = "cbExtraLength";
            this.cbExtraLength.Properties.Caption = "Ðñüóèåôï ìÞêïò";
            this.cbExtraLength.Size = new System.Drawing.Size(205, 20);
            this.cbExtraLength.TabIndex = 1;
            // 
            // rgLinear
            // 
            this.rgLinear.EditValue = 1;
            this.rgLinear.Location = new System.Drawing.Point(15, 17);
            this.rgLinear.Name = "rgLinear";
            this.rgLinear.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "ìå åðéëïãÞ óçìåßùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "ìå åðéëïãÞ áíôéêåéìÝíùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "ðåñéìåôñéêÜ óçìåßïõ"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(4, "Rectangular region"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(5, "ìå ìÝôñçóç ôåìá÷ßùí")});
            this.rgLinear.Size = new System.Drawing.Size(205, 137);
            this.rgLinear.TabIndex = 0;
            // 
            // xtpMsrmntType3
            // 
            this.xtpMsrmntType3.Controls.Add(this.pnlDetails3d);
            this.xtpMsrmntType3.Controls.Add(this.lblAreaMeasurementType);
            this.xtpMsrmntType3.Controls.Add(this.lblAreaMeasurement);
            this.xtpMsrmntType3.Controls.Add(this.rgAreaMeasurementType);
            this.xtpMsrmntType3.Controls.Add(this.rgAreaDirection);
            this.xtpMsrmntType3.Name = "xtpMsrmntType3";
            this.xtpMsrmntType3.Size = new System.Drawing.Size(376, 282);
            this.xtpMsrmntType3.Text = "MTp3";
            // 
            // pnlDetails3d
            // 
            this.pnlDetails3d.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pnlDetails3d.Appearance.Options.UseBackColor = true;
            this.pnlDetails3d.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlDetails3d.Controls.Add(this.panelControl1);
            this.pnlDetails3d.Controls.Add(this.lblDetails3d);
            this.pnlDetails3d.Location = new System.Drawing.Point(226, 3);
            this.pnlDetails3d.Name = "pnlDetails3d";
            this.pnlDetails3d.Size = new System.Drawing.Size(143, 122);
            this.pnlDetails3d.TabIndex = 16;
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Controls.Add(this.teWidthNum);
            this.panelControl1.Controls.Add(this.lblWidth);
            this.panelControl1.Controls.Add(this.teHeightNum);
            this.panelControl1.Controls.Add(this.lblHeight);
            this.panelControl1.Controls.Add(this.teBaseOffsetNum);
            this.panelControl1.Controls.Add(this.lblBaseOffset);
            this.panelControl1.Controls.Add(this.teSlope);
            this.panelControl1.Controls.Add(this.lblSlope);
            this.panelControl1.Location = new System.Drawing.Point(0, 15);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(140, 101);
            this.panelControl1.TabIndex = 20;
            // 
            // teWidthNum
            // 
            this.teWidthNum.Location = new System.Drawing.Point(100, 27);
            this.teWidthNum.Name = "teWidthNum";
            this.teWidthNum.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teWidthNum.Size = new System.Drawing.Size(35, 20);
            this.teWidthNum.TabIndex = 26;
            // 
            // lblWidth
            // 
            this.lblWidth.Location = new System.Drawing.Point(6, 30);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(31, 13);
            this.lblWidth.TabIndex = 26;
            this.lblWidth.Text = "ÐÜ÷ïò";
            // 
            // teHeightNum
            // 
            this.teHeightNum.Location = new System.Drawing.Point(100, 3);
            this.teHeightNum.Name = "teHeightNum";
            this.teHeightNum.Size = new System.Drawing.Size(35, 20);
            this.teHeightNum.TabIndex = 25;
            // 
            // lblHeight
            // 
            this.lblHeight.Location = new System.Drawing.Point(6, 6);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(52, 13);
            this.lblHeight.TabIndex = 24;
            this.lblHeight.Text = "Åíéáßï ýøïò";
            // 
            // teBaseOffsetNum
            // 
            this.teBaseOffsetNum.Location = new System.Drawing.Point(100, 75);
            this.teBaseOffsetNum.Name = "teBaseOffsetNum";
            this.teBaseOffsetNum.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teBaseOffsetNum.Size = new System.Drawing.Size(35, 20);
            this.teBaseOffsetNum.TabIndex = 28;
            // 
            // lblBaseOffset
            // 
            this.lblBaseOffset.Location = new System.Drawing.Point(6, 78);
            this.lblBaseOffset.Name = "lblBaseOffset";
            this.lblBaseOffset.Size = new System.Drawing.Size(56, 13);
            this.lblBaseOffset.TabIndex = 22;
            this.lblBaseOffset.Text = "Base height";
            // 
            // teSlope
            // 
            this.teSlope.Location = new System.Drawing.Point(100, 51);
            this.teSlope.Name = "teSlope";
            this.teSlope.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.teSlope.Size = new System.Drawing.Size(35, 20);
            this.teSlope.TabIndex = 27;
            // 
            // lblSlope
            // 
            this.lblSlope.Location = new System.Drawing.Point(6, 54);
            this.lblSlope.Name = "lblSlope";
            this.lblSlope.Size = new System.Drawing.Size(26, 13);
            this.lblSlope.TabIndex = 20;
            this.lblSlope.Text = "Slope";
            // 
            // lblDetails3d
            // 
            this.lblDetails3d.Location = new System.Drawing.Point(5, 0);
            this.lblDetails3d.Name = "lblDetails3d";
            this.lblDetails3d.Size = new System.Drawing.Size(46, 13);
            this.lblDetails3d.TabIndex = 15;
            this.lblDetails3d.Text = "3d details";
            // 
            // lblAreaMeasurementType
            // 
            this.lblAreaMeasurementType.Location = new System.Drawing.Point(15, 113);
            this.lblAreaMeasurementType.Name = "lblAreaMeasurementType";
            this.lblAreaMeasurementType.Size = new System.Drawing.Size(79, 13);
            this.lblAreaMeasurementType.TabIndex = 9;
            this.lblAreaMeasurementType.Text = "Ôñüðïò ìÝôñçóçò";
            // 
            // lblAreaMeasurement
            // 
            this.lblAreaMeasurement.Location = new System.Drawing.Point(15, 3);
            this.lblAreaMeasurement.Name = "lblAreaMeasurement";
            this.lblAreaMeasurement.Size = new System.Drawing.Size(98, 13);
            this.lblAreaMeasurement.TabIndex = 8;
            this.lblAreaMeasurement.Text = "ÌÝôñçóç åðéöÜíåéáò";
            // 
            // rgAreaMeasurementType
            // 
            this.rgAreaMeasurementType.Location = new System.Drawing.Point(15, 127);
            this.rgAreaMeasurementType.Name = "rgAreaMeasurementType";
            this.rgAreaMeasurementType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "åðéëïãÞ óçìåßùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "åðéëïãÞ áíôéêåéìÝíùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "ðåñéìåôñéêÜ óçìåßïõ"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(4, "rectangular region")});
            this.rgAreaMeasurementType.Size = new System.Drawing.Size(204, 116);
            this.rgAreaMeasurementType.TabIndex = 4;
            // 
            // rgAreaDirection
            // 
            this.rgAreaDirection.Location = new System.Drawing.Point(15, 18);
            this.rgAreaDirection.Name = "rgAreaDirection";
            this.rgAreaDirection.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "óôï åðßðåäï ôïõ ó÷åäßïõ"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "êÜèåôá óôï ó÷Ýäéï"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "ìå ìÝôñçóç ôåìá÷ßùí")});
            this.rgAreaDirection.Size = new System.Drawing.Size(205, 91);
            this.rgAreaDirection.TabIndex = 2;
            // 
            // xtpMsrmntType4
            // 
            this.xtpMsrmntType4.Controls.Add(this.lblVolumeMeasurementType);
            this.xtpMsrmntType4.Controls.Add(this.lblVolumeMeasurement);
            this.xtpMsrmntType4.Controls.Add(this.rgVolumeMeasurementType);
            this.xtpMsrmntType4.Controls.Add(this.rgVolumeDirection);
            this.xtpMsrmntType4.Name = "xtpMsrmntType4";
            this.xtpMsrmntType4.Size = new System.Drawing.Size(376, 282);
            this.xtpMsrmntType4.Text = "MTp4";
            // 
            // lblVolumeMeasurementType
            // 
            this.lblVolumeMeasurementType.Location = new System.Drawing.Point(15, 114);
            this.lblVolumeMeasurementType.Name = "lblVolumeMeasurementType";
            this.lblVolumeMeasurementType.Size = new System.Drawing.Size(79, 13);
            this.lblVolumeMeasurementType.TabIndex = 15;
            this.lblVolumeMeasurementType.Text = "Ôñüðïò ìÝôñçóçò";
            // 
            // lblVolumeMeasurement
            // 
            this.lblVolumeMeasurement.Location = new System.Drawing.Point(15, 3);
            this.lblVolumeMeasurement.Name = "lblVolumeMeasurement";
            this.lblVolumeMeasurement.Size = new System.Drawing.Size(88, 13);
            this.lblVolumeMeasurement.TabIndex = 14;
            this.lblVolumeMeasurement.Text = "ÌÝôñçóç üãêïõ áðü";
            // 
            // rgVolumeMeasurementType
            // 
            this.rgVolumeMeasurementType.Location = new System.Drawing.Point(15, 128);
            this.rgVolumeMeasurementType.Name = "rgVolumeMeasurementType";
            this.rgVolumeMeasurementType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "åðéëïãÞ óçìåßùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "åðéëïãÞ áíôéêåéìÝíùí"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "ðåñéìåôñéêÜ óçìåßïõ"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(4, "rectangular region")});
            this.rgVolumeMeasurementType.Size = new System.Drawing.Size(204, 107);
            this.rgVolumeMeasurementType.TabIndex = 9;
            // 
            // rgVolumeDirection
            // 
            this.rgVolumeDirection.Location = new System.Drawing.Point(15, 18);
            this.rgVolumeDirection.Name = "rgVolumeDirection";
            this.rgVolumeDirection.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "åðéöÜíåéá óôï åðßðåäï ôïõ ó÷åäßïõ"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "ãñáììéêü óôïé÷åßï"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "åðéëïãÞ ôåìá÷ßùí")});
            this.rgVolumeDirection.Size = new System.Drawing.Size(205, 90);
            this.rgVolumeDirection.TabIndex = 8;
            // 
            // xtpInstances
            // 
            this.xtpInstances.Name = "xtpInstances";
            this.xtpInstances.Size = new System.Drawing.Size(376, 282);
            this.xtpInstances.Text = "Instances";
            // 
            // gcMeasurementParams
            // 
            this.gcMeasurementParams.Controls.Add(this.xgMeasurementParams);
            this.gcMeasurementParams.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gcMeasurementParams.Location = new System.Drawing.Point(2, 334);
            this.gcMeasurementParams.Name = "gcMeasurementParams";
            this.gcMeasurementParams.Size = new System.Drawing.Size(382, 112);
            this.gcMeasurementParams.TabIndex = 12;
            this.gcMeasurementParams.Text = "ÐáñÜìåôñïé";
            // 
            // xgMeasurementParams
            // 
            this.xgMeasurementParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgMeasurementParams.Location = new System.Drawing.Point(2, 23);
            this.xgMeasurementParams.MainView = this.xgvMeasurementParams;
            this.xgMeasurementParams.Name = "xgMeasurementParams";
            this.xgMeasurementParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riMeasureInDrawing});
            this.xgMeasurementParams.Size = new System.Drawing.Size(378, 87);
            this.xgMeasurementParams.TabIndex = 3;
            this.xgMeasurementParams.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvMeasurementParams});
            // 
            // xgvMeasurementParams
            // 
            this.xgvMeasurementParams.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcDescr,
            this.gcCode,
            this.gcValue});
            this.xgvMeasurementParams.GridControl = this.xgMeasurementParams;
            this.xgvMeasurementParams.Name = "xgvMeasurementParams";
            this.xgvMeasurementParams.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvMeasurementParams.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvMeasurementParams.OptionsCustomization.AllowQuickHideColumns = false;
            this.xgvMeasurementParams.OptionsView.ShowGroupPanel = false;
            // 
            // gcDescr
            // 
            this.gcDescr.Caption = "ÐåñéãñáöÞ";
            this.gcDescr.FieldName = "Descr";
            this.gcDescr.Name = "gcDescr";
            this.gcDescr.OptionsColumn.AllowEdit = false;
            this.gcDescr.OptionsColumn.AllowFocus = false;
            this.gcDescr.Visible = true;
            this.gcDescr.VisibleIndex = 1;
            this.gcDescr.Width = 225;
            // 
            // gcCode
            // 
            this.gcCode.Caption = "Êùäéêüò";
            this.gcCode.FieldName = "Code";
            this.gcCode.Name = "gcCode";
            this.gcCode.OptionsColumn.AllowEdit = false;
            this.gcCode.OptionsColumn.AllowFocus = false;
            this.gcCode.Visible = true;
            this.gcCode.VisibleIndex = 0;
            this.gcCode.Width = 52;
            // 
            // gcValue
            // 
            this.gcValue.Caption = "ÔéìÞ";
            this.gcValue.FieldName = "Value";
            this.gcValue.Name = "gcValue";
            this.gcValue.Visible = true;
            this.gcValue.VisibleIndex = 2;
            this.gcValue.Width = 70;
            // 
            // riMeasureInDrawing
            // 
            this.riMeasureInDrawing.AutoHeight = false;
            this.riMeasureInDrawing.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "Specify length on the drawing", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.riMeasureInDrawing.Name = "riMeasureInDrawing";
            // 
            // icBlocks
            // 
            this.icBlocks.ImageSize = new System.Drawing.Size(32, 32);
            this.icBlocks.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icBlocks.ImageStream")));
            // 
            // Msrmnt2dFrm
            // 
            this.AcceptButton = this.sbOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.sbCancel;
            this.ClientSize = new System.Drawing.Size(386, 680);
            this.Controls.Add(this.pcMeasurementInstance);
            this.Controls.Add(this.pcMeasurementData);
            this.Controls.Add(this.pcButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Msrmnt2dFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Óôïé÷åßá ìÝôñçóçò";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasurementFrm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pcButtons)).EndInit();
            this.pcButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcMeasurementData)).EndInit();
            this.pcMeasurementData.ResumeLayout(false);
            this.pcMeasurementData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teLabel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.peLineType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppceLineType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppceNotes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAnalysisInTriangles.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beWP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meComments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teUnit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teCoefNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.luMeasurementCateg.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcMeasurementInstance)).EndInit();
            this.pcMeasurementInstance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcMeasurementDetails)).EndInit();
            this.gcMeasurementDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtcMeasurementType)).EndInit();
            this.xtcMeasurementType.ResumeLayout(false);
            this.xtpMsrmntType1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlCount)).EndInit();
            this.pnlCount.ResumeLayout(false);
            this.pnlCount.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMarkBlockSizeNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbImageName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBlockValNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgCount.Properties)).EndInit();
            this.xtpMsrmntType2.ResumeLayout(false);
            this.xtpMsrmntType2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbManualLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbExtraLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgLinear.Properties)).EndInit();
            this.xtpMsrmntType3.ResumeLayout(false);
            this.xtpMsrmntType3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlDetails3d)).EndInit();
            this.pnlDetails3d.ResumeLayout(false);
            this.pnlDetails3d.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teWidthNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teHeightNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teBaseOffsetNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSlope.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgAreaMeasurementType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgAreaDirection.Properties)).EndInit();
            this.xtpMsrmntType4.ResumeLayout(false);
            this.xtpMsrmntType4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rgVolumeMeasurementType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgVolumeDirection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcMeasurementParams)).EndInit();
            this.gcMeasurementParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgMeasurementParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvMeasurementParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riMeasureInDrawing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icBlocks)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl pcButtons;
        private DevExpress.XtraEditors.SimpleButton sbOK;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.PanelControl pcMeasurementData;
        private DevExpress.XtraEditors.LookUpEdit luMeasurementCateg;
        private DevExpress.XtraEditors.LabelControl lblCateg;
        private DevExpress.XtraEditors.ColorEdit ceColor;
        private DevExpress.XtraEditors.TextEdit teDescr;
        private DevExpress.XtraEditors.LabelControl lblColor;
        private DevExpress.XtraEditors.LabelControl lblDescr;
        private DevExpress.XtraEditors.LabelControl lblCoefNum;
        private DevExpress.XtraEditors.LabelControl lblUnit;
        private DevExpress.XtraEditors.TextEdit teCoefNum;
        private DevExpress.XtraEditors.TextEdit teUnit;
        private DevExpress.XtraEditors.MemoEdit meComments;
        private DevExpress.XtraEditors.LabelControl lblNotes;
        private DevExpress.XtraEditors.LabelControl lblWP;
        private DevExpress.XtraEditors.ButtonEdit beWP;
        private DevExpress.XtraEditors.PanelControl pcMeasurementInstance;
        private DevExpress.XtraEditors.GroupControl gcMeasurementParams;
        private DevExpress.XtraGrid.GridControl xgMeasurementParams;
        private DevExpress.XtraGrid.Views.Grid.GridView xgvMeasurementParams;
        private DevExpress.XtraGrid.Columns.GridColumn gcDescr;
        private DevExpress.XtraGrid.Columns.GridColumn gcCode;
        private DevExpress.XtraGrid.Columns.GridColumn gcValue;
        private DevExpress.XtraEditors.GroupControl gcMeasurementDetails;
        private DevExpress.XtraTab.XtraTabControl xtcMeasurementType;
        private DevExpress.XtraTab.XtraTabPage xtpMsrmntType1;
        private DevExpress.XtraEditors.PanelControl pnlCount;
        private DevExpress.XtraEditors.LabelControl lblCountMeasurementType;
        private DevExpress.XtraEditors.SimpleButton sbGetArea;
        /// <summary>
        /// Public, unlike most controls here, so code outside the form can reach the common value
        /// editor.
        /// </summary>
        public DevExpress.XtraEditors.TextEdit teBlockValNum;
        private DevExpress.XtraEditors.LabelControl lblBlockVal;
        private DevExpress.XtraEditors.RadioGroup rgCount;
        private DevExpress.XtraTab.XtraTabPage xtpMsrmntType2;
        private DevExpress.XtraEditors.LabelControl lblLengthMeasurementType;
        private DevExpress.XtraEditors.CheckEdit cbExtraLength;
        private DevExpress.XtraEditors.RadioGroup rgLinear;
        private DevExpress.XtraTab.XtraTabPage xtpMsrmntType3;
        private DevExpress.XtraEditors.LabelControl lblAreaMeasurementType;
        private DevExpress.XtraEditors.LabelControl lblAreaMeasurement;
        private DevExpress.XtraEditors.RadioGroup rgAreaMeasurementType;
        private DevExpress.XtraEditors.RadioGroup rgAreaDirection;
        private DevExpress.XtraTab.XtraTabPage xtpMsrmntType4;
        private DevExpress.XtraEditors.LabelControl lblVolumeMeasurementType;
        private DevExpress.XtraEditors.LabelControl lblVolumeMeasurement;
        private DevExpress.XtraEditors.RadioGroup rgVolumeMeasurementType;
        private DevExpress.XtraEditors.RadioGroup rgVolumeDirection;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit riMeasureInDrawing;
        private DevExpress.XtraEditors.ComboBoxEdit cbImageName;
        private DevExpress.XtraEditors.LabelControl lblImageName;
        private DevExpress.XtraEditors.CheckEdit cbAnalysisInTriangles;
        private DevExpress.Utils.ImageCollection icBlocks;
        /// <summary>
        /// Public, so code outside the form can reach the mark block size editor.
        /// </summary>
        public DevExpress.XtraEditors.TextEdit teMarkBlockSizeNum;
        private DevExpress.XtraEditors.LabelControl lblMarkBlockSize;
        private DevExpress.XtraTab.XtraTabPage xtpInstances;
        private DevExpress.XtraEditors.CheckEdit cbManualLength;
        private DevExpress.XtraEditors.PanelControl pnlDetails3d;
        private DevExpress.XtraEditors.LabelControl lblDetails3d;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.TextEdit teHeightNum;
        private DevExpress.XtraEditors.LabelControl lblHeight;
        private DevExpress.XtraEditors.TextEdit teBaseOffsetNum;
        private DevExpress.XtraEditors.LabelControl lblBaseOffset;
        private DevExpress.XtraEditors.TextEdit teSlope;
        private DevExpress.XtraEditors.LabelControl lblSlope;
        private DevExpress.XtraEditors.TextEdit teWidthNum;
        private DevExpress.XtraEditors.LabelControl lblWidth;
        private DevExpress.XtraEditors.LabelControl lblSubMeasurement;
        private DevExpress.XtraEditors.PopupContainerEdit ppceNotes;
        private DevExpress.XtraEditors.PictureEdit peLineType;
        private DevExpress.XtraEditors.PopupContainerEdit ppceLineType;
        private DevExpress.XtraEditors.LabelControl lblLineType;
        private DevExpress.XtraEditors.TextEdit teLabel;
        private DevExpress.XtraEditors.LabelControl lblLabel;
        #endregion
    }
}
