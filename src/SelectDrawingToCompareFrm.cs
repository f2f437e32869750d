/*
 * Lets the user pick a second drawing to compare against the current sheet and gathers the
 * comparison settings into DrawingComparisonParameters. The static SelectDrawingToCompare either
 * builds the form or reuses the instance passed by ref, refreshing the current drawing name and
 * image-comparison checkbox, then shows it modally and reports whether OK was chosen. One trackbar
 * edits the sensitivity of whichever mode is checked, converting between its position and an
 * inverted image value or a direct vector value. The calibrate menu runs
 * CalibrateDrawingForCompareFrm operations and restores the parameters when one fails, while the
 * scale submenu is built in the Shown handler.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors.DXErrorProvider;
using ExtrAXIONTypes;
using ILVSLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace ObroRel
{
    public partial class SelectDrawingToCompareFrm : ilFormDialog
    {
        string m_CurrentDrawingName;
        /// <summary>
        /// Upper bound of the stored image sensitivity; the trackbar maps onto it inverted, so a
        /// higher trackbar position gives a lower stored number.
        /// </summary>
        double m_MaxImageSensitivity = 254;
        /// <summary>
        /// Upper bound of the stored vector sensitivity; the trackbar maps onto it directly.
        /// </summary>
        double m_MaxVectorSensitivity = 9;
        bool m_SettingScale = false;
        vdDocument m_SheetDoc = null;
        ProjectDomain m_Proj = null;

        public SelectDrawingToCompareFrm(Guid operationId, ProjectDomain proj, vdDocument sheetDoc, string currentDrawingName) :
         base(operationId)
        {
            InitializeComponent();
            base.PrepareControls(bmSelectDrawing, null, null);
            m_Proj = proj;
            m_CurrentDrawingName = currentDrawingName;
            m_SheetDoc = sheetDoc;
            // Must run before SetDrawingPath and the checkbox setup, because both write into
            // DrawingComparisonParameters, which is null until this creates it.
            ResetComparisonParams();
            tbcSensitivity.Value = -1;
            SetDrawingPath("");
            if (IsImage)
            {
                // Changing Checked raises CheckStateChanged, so the handler runs here as well;
                // image and PDF sources are locked to image comparison.
                ceImageComparison.Checked = true;
                ceImageComparison.Enabled = false;
            }
            else
            {
                ceImageComparison.Checked = false;
            }
            // Reads the checkbox just set, so the trackbar shows the default sensitivity for the
            // chosen mode.
            SetSensitivityControlValue();
            SetImageHeightState();
        }
         
        private void AddButton( int unitType, string description)
        {
            BarButtonItem barButton = new BarButtonItem(bmSelectDrawing, description);
            // All scale buttons share one handler, which tells them apart by Tag.
            barButton.ItemClick += bbiSetScale_EditValueChanged;
            barButton.Tag = unitType;
            bbiSetScale.AddItem(barButton);
        }

        private void FillBarManager()
        {
                // Clearing the links first keeps later calls from adding the same scale buttons
                // again.
                bbiSetScale.ClearLinks();
                // Tag -1 marks the button that measures scale on the drawing itself; the others
                // carry Tag 0 and a caption taken from the scale dictionary's keys, and the
                // dictionary's values are not used.
                AddButton(-1, RsrcMngr.ResourceMngr.GetStrRsrc("SetScaleOnDrawing") );
                Dictionary<string, double> dict = m_SheetDoc.DrawingPropsOfSheet(m_Proj).GetDrawingScale( m_SheetDoc);
                foreach (KeyValuePair<string, double> kvp in dict)
                    AddButton( 0, kvp.Key);
         }

        public DrawingsComparisonParams DrawingComparisonParameters { get; set; }

        public static bool SelectDrawingToCompare( ProjectDomain proj, vdDocument sheetDoc, ref SelectDrawingToCompareFrm selectDrawingToCompareFrm,
            string currentDrawingName, int imageHeight)
        {
            if (selectDrawingToCompareFrm == null) 
            {
                selectDrawingToCompareFrm = new SelectDrawingToCompareFrm(Guid.Empty, proj, sheetDoc, currentDrawingName);
                selectDrawingToCompareFrm.ImageHeight = imageHeight;
            }
            else
            {
                // A reused form keeps its earlier parameters and selected path; only the drawing
                // name and the checkbox follow the new current drawing.
                selectDrawingToCompareFrm.m_CurrentDrawingName = currentDrawingName;
                selectDrawingToCompareFrm.ceImageComparison.Checked = selectDrawingToCompareFrm.IsImage;
                selectDrawingToCompareFrm.ceImageComparison.Enabled = !selectDrawingToCompareFrm.IsImage;
            }
            return selectDrawingToCompareFrm.ShowDialog() == DialogResult.OK;
                }

        int ImageHeight
        {
            set
            {
                // DrawingComparisonParameters must already exist, which the constructor ensures.
                DrawingComparisonParameters.ImageFixedHeight = value;
                seImageHeight.Value = value;
        }
        }

        bool IsImage
        {
            // PDFs count as images here, so they also force image comparison.
            get { return m_CurrentDrawingName.GetFileType() == DrawingFilesTypes.Image || m_CurrentDrawingName.GetFileType() == DrawingFilesTypes.PDF; }
        }

        private void SetImageHeightState()
        {
            lblIixedHeight.Enabled = ceImageComparison.Checked;
            seImageHeight.Enabled = ceImageComparison.Checked;
        }

        void ResetComparisonParams()
        {
            DrawingComparisonParameters = new DrawingsComparisonParams();
            DrawingComparisonParameters.PageNo = 1;
            DrawingComparisonParameters.DrawingProps.CopyFrom(m_SheetDoc.DrawingPropsOfSheet(m_Proj));
        }

        void StoreSensitivityValue(bool getVectorSensitivity)
        {
            int val = tbcSensitivity.Value;
            if (!getVectorSensitivity)
            {
                // With a trackbar Maximum of 10, position 3 gives 254 - round(76.2) = 178, and
                // position 10 gives 0, which the next line raises to 1.
                DrawingComparisonParameters.ImageComparisonSensitivity = (int)(m_MaxImageSensitivity - Math.Round(m_MaxImageSensitivity * val / tbcSensitivity.Properties.Maximum, 0));
                if (DrawingComparisonParameters.ImageComparisonSensitivity == 0)
                DrawingComparisonParameters.ImageComparisonSensitivity = 1;
            }
            else
                DrawingComparisonParameters.VectorComparisonSensitivity = (int)Math.Round(m_MaxVectorSensitivity * val / tbcSensitivity.Properties.Maximum, 0);
        }

        void SetSensitivityControlValue()
        {
            // Inverse of StoreSensitivityValue: a stored image value of 178 maps back to round(10
            // * 76 / 254) = round(2.99) = 3.
            if (ceImageComparison.Checked)
                tbcSensitivity.Value = (int)Math.Round(tbcSensitivity.Properties.Maximum * (m_MaxImageSensitivity - DrawingComparisonParameters.ImageComparisonSensitivity) / m_MaxImageSensitivity, 0);
            else
                tbcSensitivity.Value = (int)Math.Round(tbcSensitivity.Properties.Maximum * DrawingComparisonParameters.VectorComparisonSensitivity / m_MaxVectorSensitivity, 0);
        }

        private void sbSelectFromFolder_Click(object sender, EventArgs e)
        {
            string fName = "";
            // An empty name means no file was chosen, and the current selection stays as it was.
            if ((fName = exnExtensions.GetDocName("", true, this, false)) == "")
                return;
            if (m_CurrentDrawingName.GetFileType() != fName.GetFileType())
                ilLIB.MessageException(string.Format(RsrcMngr.ResourceMngr.GetStrRsrc("SelectedFileTypeDiffersFromOriginal"), m_CurrentDrawingName, fName));
            ResetComparisonParams();
            // For a PDF the user picks a page; a page number of zero or less stops before the path
            // is stored.
            DrawingComparisonParameters.PageNo = fName.FileIsPDF() ? SelectPDFPageFrm.GetPDFPage(fName) : 1;
            if (DrawingComparisonParameters.PageNo <= 0) 
                                    return;
            SetDrawingPath( fName);
        }

        void SetDrawingPath( string path)
        {
            teDrawingSelected.Text = path;
            DrawingComparisonParameters.DrawingPath = path;
            // A new drawing clears the origin, since an origin measured on the previous drawing no
            // longer applies.
            DrawingComparisonParameters.OriginX = 0;
            DrawingComparisonParameters.OriginY = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (DrawingComparisonParameters.DrawingPath == "")
                ilLIB.MessageExceptionRsrc("DrawingNotSelected");

            // The designer gives btnOk DialogResult.None, so the dialog closes only when this
            // handler reaches its final line.
            DrawingComparisonParameters.CompareImages = ceImageComparison.Checked;
            DrawingComparisonParameters.ImageFixedHeight = (int)seImageHeight.Value;
            // Saves the trackbar position under the mode that is checked now.
            StoreSensitivityValue(!ceImageComparison.Checked);
            DialogResult = DialogResult.OK;
        }

        private void ceImageComparison_CheckStateChanged(object sender, EventArgs e)
        {
            // By now Checked already holds the new state, so passing it saves the trackbar
            // position under the previous mode: true means vector was active before. The next call
            // then loads the value for the new mode.
            StoreSensitivityValue(ceImageComparison.Checked);
            SetSensitivityControlValue();
            SetImageHeightState();
        }

        bool IsDrawingSelected()
        {
            if (DrawingComparisonParameters.DrawingPath == "")
            {
                ilLIB.MsgBoxRsrc("DrawingNotSelected");
                return false;
            }
            return true;
        }

        bool DoAction(DrawingOps drngOp)
        {
            if (!IsDrawingSelected())
                return false;
            bool ret = false;
            using (CalibrateDrawingForCompareFrm d = new CalibrateDrawingForCompareFrm(  m_Proj, this.DrawingComparisonParameters))
            {
                // A snapshot is taken so a failed or cancelled calibration leaves the parameters
                // as they were before the operation.
                DrawingsComparisonParams oldParams = new DrawingsComparisonParams();
                oldParams.Copy(DrawingComparisonParameters);
                ret = d.PerformOp(drngOp);
                if (!ret)
                    DrawingComparisonParameters.Copy(oldParams);
            }
            return ret;
        }

        private void bbiGetOrigin_ItemClick(object sender, ItemClickEventArgs e)
        { 
            DoAction( DrawingOps.doGetOrigin);
        }

        private void bbiSetRotation_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoAction( DrawingOps.doRotate);
        }

        private void bbiSetScale_EditValueChanged(object sender, ItemClickEventArgs e)
        {
            if (!IsDrawingSelected())
                return;
            // Tag -1 runs an interactive scale measurement; any other button sets the scale spec
            // from its caption, which is one of the scale dictionary's keys.
            if (Convert.ToInt32(e.Item.Tag.ToString()) == -1 ) // on drawing
                DoAction(DrawingOps.doGetScale);
            else
                DrawingComparisonParameters.DrawingProps.ScaleSpec = DrawingComparisonParameters.DrawingProps.GlobalScale( e.Item.Caption );            
        }

        private void bbiSetScaleOnDrawing_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (m_SettingScale)
                return;
            // The drop-down is closed before calibration starts.
            this.ddbCalibrate.HideDropDown();
            if (!IsDrawingSelected())
                return;
            DoAction(DrawingOps.doGetScale);
        }

        private void SelectDrawingToCompareFrm_Shown(object sender, EventArgs e)
        {
            // The scale submenu is rebuilt from the sheet's current drawing scales each time this
            // event fires.
            FillBarManager();
        }
    }
}
