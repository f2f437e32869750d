/*
 * Dialog for picking a library shape for a structural element, built on the shared library-shapes
 * form. On load it fetches the shapes and the ids of the shapes linked to the element, flags each
 * shape in an InSE column, and filters the grid to the flagged shapes, optionally limited to a
 * given side count. Choosing a shape with OK or a double click either closes at once when the None
 * button is shown, or adjusts the shape to the drawing's units, asks for its parameter values and
 * stores them. The None button closes the dialog with DialogResult.No.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace ObroRel.Msrmnts2d.Rebars
{
    public partial class ShapeSelectFrm : LibShapesFrm
    {

    #region Private variables and properties


        private vdDocument m_vdDoc = null;

        /// <summary>
        /// Selection-only mode is tied to the None button, so enabling None also makes OK close
        /// without asking for shape parameters.
        /// </summary>
        private bool m_SelectShapeOnly
        {
            get { return sbNone.Visible; }
        }

        /// <summary>
        /// Created from the focused row the first time LibShape is read, and kept after that.
        /// </summary>
        private LibShape m_LibShape = null;
        private ProjectDomain m_Proj = null;
        private Guid m_seId = Guid.Empty;

        /// <summary>
        /// Zero means no side-count filter is applied.
        /// </summary>
        private int m_SidesNo = 0;
        /// <summary>
        /// Empty means no row is focused on load.
        /// </summary>
        private Guid m_RelatedShapeId = Guid.Empty;

    #endregion Private variables and properties
    #region Constructors

        public ShapeSelectFrm()
        {
            InitializeComponent();
        }

        public ShapeSelectFrm(ProjectDomain proj, vdDocument doc, Guid seId, bool enableNone = false, int sidesNo = 0, Guid relatedShapeId = default(Guid))
            : base(null, enableNone)
        {
            InitializeComponent();
            // Binds the base form to this form's bar manager and leaves the other arguments null.
            base.PrepareControls(bmLibShapes, null, null, false);

            m_Proj = proj;
            m_vdDoc = doc;
            m_seId = seId;
            m_SidesNo = sidesNo;
            m_RelatedShapeId = relatedShapeId;
        }

    #endregion Constructors

    #region Form methods

        protected override void Init(bool enableNone)
        {
            this.bmLibShapes.Bars["Tools"].Visible = false;
            this.sbNone.Visible = enableNone;
            this.sbCancel.Visible = true;
            this.sbOK.Visible = true;

            // Without None, OK moves into the None button's position.
            if (!enableNone)
                this.sbOK.Location = new System.Drawing.Point(this.sbNone.Location.X, this.sbNone.Location.Y);
        }

        private void ShapeSelectFrm_Load(object sender, EventArgs e)
        {
            // Returns two tables: all shapes with their ShpId, and the shape ids linked to element
            // m_seId. Both condition strings are left null.
            DataSet ds = m_Proj.Services.LoadData(Guid.Empty, null, new HostServices.DataItem[] { HostServices.DataItem.ShapesInSE, 
                                                                                                  HostServices.DataItem.StrctrlElmnt_ShapeIds }, new string[2], new object[] { null, 
                                                                                                          new HostServices.ShapesInStrctrlElmntsLoadParams() { SEId = m_seId } });

            // InSE becomes 1 when the shape's ShpId appears in the second table and 0 otherwise. A
            // shape listed there once or twice gets 1, and an unlisted shape gets 0.
            DataTable dt = ds.Tables[0];

            // Add new datacolumn
            dt.Columns.Add("InSE", typeof(int));

            // Update data column values
            foreach (DataRow row in dt.Rows)
                row["InSE"] = (ds.Tables[1].Select(string.Format("ShpId = '{0}'", row["ShpId"].ToString())).Length == 0) ?  0 : 1;

            ILVSLib.ilUIUtils.AssignDataSource(this.xgLibShapes, dt);

            // With m_SidesNo 4 the filter reads [InSE] = 1 And [ShpSidesNo] = 4, and with 0 only
            // InSE is tested.
            this.xgvLibShapes.ActiveFilterString = "[InSE] = 1" + (m_SidesNo > 0 ? string.Format(" And [ShpSidesNo] = {0}", m_SidesNo) : "");

            // Focus on provided Shape
            if (m_RelatedShapeId != Guid.Empty)
                xgvLibShapes.FocusedRowHandle = xgvLibShapes.LocateByValue(1, gcShpId, m_RelatedShapeId);
        }

        /// <summary>
        /// Returns null while no row is focused (handle int.MinValue). Once built, it keeps the
        /// first shape read even if the focus moves later.
        /// </summary>
        public LibShape LibShape
        {
            get
            {
                if (m_LibShape == null)
                {
                    if (xgvLibShapes.FocusedRowHandle != int.MinValue)
                        m_LibShape = new LibShape(new Guid(xgvLibShapes.GetFocusedRowCellValue(this.gcShpId).ToString()));
                }

                return m_LibShape;
            }
        }


        #endregion Form methods
        #region Helper methods

        /// <summary>
        /// Shared by the OK button and a grid double click.
        /// </summary>
        private void SelectShape()
        {
            if (m_SelectShapeOnly)
                DialogResult = DialogResult.OK;
            else
            {
                // With no row focused the dialog simply stays open.
                if (LibShape == null)
                    return;

                // Adjusting first means the parameters read next are already expressed in the
                // drawing's units.
                LibShape.AdjustParamsValues(m_vdDoc.DrngUnit(m_Proj));   // Shape is adjusted according to Unit Format defined for given Drawing

                List<ILVSLib.ilNameValue> ss = LibShape.GetParams();

                using (ILVSLib.ilInputValuesFrm form = new ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms.ShapeParamsFrm(Guid.Empty, ss, LibShape.GetImage()))
                {
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        // Values are written back only after OK, and cancelling the parameter form
                        // closes this dialog with Cancel as well.
                        LibShape.StoreParamValues(ss);
                        DialogResult = DialogResult.OK;
                    }
                    else
                        DialogResult = DialogResult.Cancel;
                }
            }

        }

        private void sbOK_Click(object sender, EventArgs e)
        {
            SelectShape();
        }

        private void xgvLibShapes_DoubleClick(object sender, EventArgs e)
        {
            SelectShape();
        }

        private void sbNone_Click(object sender, EventArgs e)
        {
            // No signals that the user chose no shape, which differs from Cancel.
            DialogResult = DialogResult.No;
        }

        #endregion Helper methods
    }
}
