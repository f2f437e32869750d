/*
 * Hosts a user control that edits the line settings of a 2D measurement through two-way bindings
 * to a Msrmnt2dInputParams object passed in by the caller. On Load the editors are bound and the
 * two lookups are filled. SetMode then enables either the line weight editor or the width,
 * position and transparency editors, depending on the selected line mode, and it runs again
 * whenever the mode changes. Callers invoke UpdateValues to push pending edits into the parameters
 * object. LineMode supplies the mode list, and the two result classes hold three-slot calculation
 * values and expressions.
 */
using DevExpress.XtraEditors;
using ObroRel.Properties;
using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
    public partial class LineTypeCtrl : ilUserControl
    {
        /// <summary>
        /// The caller's own object is kept by reference, so edits made through the bindings land
        /// directly in it.
        /// </summary>
        private Msrmnt2dInputParams m_Msrmnt2DInputParams;
        /// <summary>
        /// When false, the line mode editor is disabled, so an existing measurement keeps its mode.
        /// </summary>
        private bool m_NewMsrmnt;

        public LineTypeCtrl()
        {
            InitializeComponent();
        }

        public LineTypeCtrl(Msrmnt2dInputParams msrmnt2DInputParams, bool newMsrmnt)
        {
            InitializeComponent();
            PrepareControls(null, null, "", false);
            m_Msrmnt2DInputParams = msrmnt2DInputParams;
            m_NewMsrmnt = newMsrmnt;
        }

        private void UserControl1_Load(object sender, System.EventArgs e)
        {
            // With the default binding mode, each editor writes its value back to the matching
            // property of the parameters object when the editor validates.
            luLineTypeMode.DataBindings.Add("EditValue", m_Msrmnt2DInputParams, "LineMode");
            luLinePosition.DataBindings.Add("EditValue", m_Msrmnt2DInputParams, "LinePosition");
            icbLineWeight.DataBindings.Add("Value", m_Msrmnt2DInputParams, "LineWeight");
            teLineWidthNum.DataBindings.Add("EditValue", m_Msrmnt2DInputParams, "LineWidth");
            seTransparencyNum.DataBindings.Add("Text", m_Msrmnt2DInputParams, "LineColorTransparency");
            lblUnit.DataBindings.Add("Text", m_Msrmnt2DInputParams, "Unit");

			// ValueMember Id makes EditValue the integer mode id, which matches the int LineMode
			// property it is bound to; two drop-down rows fit the two modes listed.
			luLineTypeMode.Properties.DataSource = LineMode.GetLineTypeModes();
			luLineTypeMode.Properties.KeyMember = "Id";
			luLineTypeMode.Properties.ValueMember = "Id";
			luLineTypeMode.Properties.DisplayMember = "Descr";
			luLineTypeMode.Properties.ShowFooter = false;
			luLineTypeMode.Properties.ShowHeader = false;
			luLineTypeMode.Properties.DropDownRows = 2;
			luLineTypeMode.EditValueChanged += LueWidthMode_EditValueChanged;

            luLinePosition.Properties.DataSource = LinePosition.GetLinePositions();
            luLinePosition.Properties.KeyMember = "Id";
            luLinePosition.Properties.ValueMember = "Id";
			luLinePosition.Properties.DisplayMember = "Descr";
			luLinePosition.Properties.ShowFooter = false;
			luLinePosition.Properties.ShowHeader = false;
			luLinePosition.Properties.DropDownRows = 3;

            MeasurementSettings.BuildLineWeights(icbLineWeight.Properties);

            luLineTypeMode.Enabled = m_NewMsrmnt;
            SetMode();
		}

        private void SetMode()
        {
            // Convert.ToInt32 turns a null EditValue into 0, so an empty selection counts as
            // PredefinedFixed. Fixed mode leaves only the weight editable, while mode 1 enables
            // width, position and transparency instead.
            bool isFixed = System.Convert.ToInt32(luLineTypeMode.EditValue) == LineMode.PredefinedFixed;
            icbLineWeight.Enabled = isFixed;
            teLineWidthNum.Enabled = !isFixed;
            luLinePosition.Enabled = !isFixed;
            seTransparencyNum.Enabled = !isFixed;
        }

		private void LueWidthMode_EditValueChanged(object sender, System.EventArgs e)
        {
            SetMode();
        }

        /// <summary>
        /// DoValidate on each editor commits its current value through the bindings, so call this
        /// before reading the parameters object.
        /// </summary>
        public void UpdateValues()
        {
            luLineTypeMode.DoValidate();
			icbLineWeight.DoValidate();
			teLineWidthNum.DoValidate();
            luLinePosition.DoValidate();
            seTransparencyNum.DoValidate();
		}
	}

    /// <summary>
    /// Lookup row for the line mode editor: Id is the stored value and Descr is the text shown.
    /// </summary>
    public class LineMode
    {
        public int Id { get; set; }
        public string Descr { get; set; }
        /// <summary>
        /// These ids are the values held by LineMode in Msrmnt2dInputParams, and SetMode compares
        /// the editor value against PredefinedFixed.
        /// </summary>
        public static int PredefinedFixed = 0;
        public static int UserDefinedVariable = 1;

        /// <summary>
        /// Builds a new list on each call, taking the descriptions from the string resources under
        /// the keys PredefinedFixed and UserDefinedVariable.
        /// </summary>
        public static System.Collections.Generic.List<LineMode> GetLineTypeModes()
        {
            System.Collections.Generic.List<LineMode> list = new System.Collections.Generic.List<LineMode>();
            list.Add(new LineMode { Id = PredefinedFixed, Descr = ResourceMngr.GetStrRsrc("PredefinedFixed") });
			list.Add(new LineMode { Id = UserDefinedVariable, Descr = ResourceMngr.GetStrRsrc("UserDefinedVariable") });
            return list;
        }
    }

    public class Msrmnt2dCalcRes
    {
        public decimal[] MsrmntValue { get; set; }      // valid only for 2D-measurements
        public string[] MsrmntExpr { get; set; }        // valid only for 2D-measurements

        /// <summary>
        /// Three slots per result: expressions start as empty strings so no slot is null, and
        /// values start at zero.
        /// </summary>
        public Msrmnt2dCalcRes()
        {
            MsrmntExpr = new string[] { string.Empty, string.Empty, string.Empty };
            MsrmntValue = new decimal[3];
        }
    }

    public class MsrmntInstncCalcRes
    {
        public decimal[] InstncValue { get; set; }              // valid only for instances -> 2D and 3D measurements
        public string[] InstncExpr { get; set; }                // valid only for instances -> 2D and 3D measurements
        public bool InstncSameParam { get; set; }        // valid for instances of parametrized measurements
        public decimal InstncParamVal { get; set; }      // valid for instances of parametrized measurements
        public int InstncJt { get; set; }                   // valid only for instances of 3D-measurements
        public int InstncFs { get; set; }                   // valid only for instances of 3D-measurements
        public int InstncCount { get; set; }                // valid for instances of parametrized measurements

        /// <summary>
        /// Uses the same three-slot layout as Msrmnt2dCalcRes; InstncJt and InstncFs keep their
        /// default of zero.
        /// </summary>
        public MsrmntInstncCalcRes()
        {
            InstncExpr = new string[] { string.Empty, string.Empty, string.Empty };
            InstncValue = new decimal[3];
            InstncParamVal = decimal.Zero;
            InstncSameParam = false;
            InstncCount = 0;
        }
    }
}
