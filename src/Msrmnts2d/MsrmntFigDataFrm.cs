/*
 * Shows a modal grid of the figures of a 2D measurement, each paired with a numeric value parsed
 * from its "FigData" extended property under the parameter name given to the dialog. Init builds
 * FigData rows and binds them to the grid. Moving the grid focus sends notifications that turn off
 * the highlight on the previously focused figure and turn it on for the new one, with
 * m_FigHighlightedId holding the current one. Clicking OK writes every row's value back, and
 * closing the form clears the remaining highlight and stores the window location.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using RsrcMngr;
using HostServices;
using VectorDraw.Generics;
using ssprc = VectorDraw.Professional.Constants;
using ssgeo = VectorDraw.Geometry;
using ssdbs = VectorDraw.Serialize;
using ObroRel;

namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Contains all selected figures/points
    /// </summary>
    public class FigData
    {
        public FigData(vdFigure fig, double val)
        {
            Fig = fig;
            FigValue = val;
        }
        public vdFigure Fig { get; set; }
        public double FigValue { get; set; }
    }

    /// <summary>
    /// Dialog for editing properties for entities contained in the parent measurement. 
    /// </summary>
    public partial class MsrmntFigDataFrm : ILVSLib.ilFormDialog
    {
        private Msrmnt2d m_Msrmnt;
        private string m_ParamName;
        private List<FigData> m_Figdata;

        /// <summary>
        /// Returns false only when the dialog result is Cancel; any other result counts as an
        /// accepted edit.
        /// </summary>
        public static bool EditFigureData(Msrmnt2d msrmnt, List<vdFigure> figs, string paramName)
        {
            using (MsrmntFigDataFrm dlg = new MsrmntFigDataFrm(Guid.Empty, msrmnt, figs, paramName))
            {
                if (dlg.ShowDialog() == DialogResult.Cancel) return false;
            }
            return true;
        }

        /// <summary>
        /// A value of -1 means no figure is highlighted, and HighLightFigure ignores negative ids,
        /// so the first focus change sends only the highlight-on notification.
        /// </summary>
        int m_FigHighlightedId = -1;


        public MsrmntFigDataFrm(Guid operationId, Msrmnt2d msrmnt, List<vdFigure> figs, string paramName) : base(operationId)
        {            
            InitializeComponent();
            AdjustStandardButtonsPositions(false, true);
            PrepareControls(null);

            m_Msrmnt = msrmnt;
            m_ParamName = paramName;

            // Init runs after m_ParamName is assigned, because parsing each figure's property
            // looks up that name.
            Init(figs);

            AdjustStandardButtonsPositions(true, false);
        }

        private void Init(List<vdFigure> figs)
        {
            m_Figdata = new List<FigData>();
            foreach (vdFigure fig in figs)
                m_Figdata.Add(new FigData(fig, ILVSLib.ilLIB.s2d(ILVSLib.ilLIB.ReadToken(m_ParamName, fig.GetXPropStr("FigData"), ";"))));
            gvFigures.FocusedRowChanged += gvFigures_FocusedRowChanged;

            ILVSLib.ilUIUtils.AssignDataSource(gcFigures, m_Figdata);
        }

        public void HighLightFigure(int figId, bool highlight)
        {
            if (figId < 0)
                return;
            SheetNotificationMessage notification = new SheetNotificationMessage();
            notification.Code = DrawingNotificationCode.SetFigureExtendedData;
            notification.ProjId = m_Msrmnt.Proj.ProjGID;
            notification.SheetSpec = null;
            // For example, highlighting figure 12 sends "FigId=12;Highlight=True", since
            // bool.ToString yields "True".
            notification.Data = string.Format("FigId={0};Highlight={1}", figId, highlight.ToString());
            HostServices.Notifications.NotificationsManager.SendNotification(notification);
        }

        private void gvFigures_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            if (e.FocusedRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                vdFigure fig = gvFigures.GetRowCellValue(e.FocusedRowHandle, gcFig) as vdFigure;
                if (fig != null)
                {
                    // The old highlight is cleared before the new one is set, so only one figure
                    // stays highlighted.
                    HighLightFigure(m_FigHighlightedId, false);
                    HighLightFigure(fig.Id, true);
                    m_FigHighlightedId = fig.Id;
                }
            }
        }

        private void SaveValues()
        {
            foreach (FigData figData in m_Figdata)
            {
                // The whole "FigData" property is replaced by the single "name=value" pair, with
                // the value formatted by d2s.
                string val = string.Format("{0}={1}", m_ParamName, ILVSLib.ilLIB.d2s(figData.FigValue));
                figData.Fig.SetXProp("FigData", val);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Values are saved only on OK, so cancelling leaves the figures unchanged even though
            // the grid rows were edited.
            SaveValues();
        }

        private void MsrmntFigDataFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clears the last highlight so the figure does not stay highlighted after the dialog
            // closes.
            HighLightFigure(m_FigHighlightedId, false);
            StoreLocation();
        }

        private void MsrmntFigDataFrm_Load(object sender, EventArgs e)
        {
            SetLocation();
        }
    }
}
