/*
 * Edits the single numeric value stored in a figure's FigData extended property as Name=value. The
 * name before '=' supplies the dialog title and label through resource lookup. The value is parsed
 * into m_Value and bound to the text box, and OK writes the entry back and reports whether its
 * text changed.
 */
using System;
using System.Drawing;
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
    /// Dialog for editing properties for a single figure. 
    /// </summary>
    public partial class MsrmntFigDataParamFrm : ILVSLib.ilFormDialog
    {
        private ObroRel.Main.DocCtrl m_DocCtrl = null;
        private vdFigure m_Fig = null;
        private Msrmnt2d m_Msrmnt = null;
        /// <summary>
        /// Returns the text of FigData up to the '='. It is read again on every access, so it
        /// follows the property after OK rewrites it.
        /// </summary>
        private string Param { get {
                string txt = m_Fig.GetXPropStr("FigData");
                return ILStandardLIB.ilStandardLIB.StrUpToToken(ref txt, "=");
            } }
        public double m_Value { get; set; }
        public bool UpdateData { get; set; }

        /// <summary>
        /// Returns true only on OK with changed text. Draw events are pushed unfrozen for the
        /// dialog, and the earlier state is popped in finally.
        /// </summary>
        public static bool EditFigureData(Msrmnt2d msrmnt, Main.DocCtrl docCtrl, vdFigure fig) 
        {
            using (MsrmntFigDataParamFrm dlg = new MsrmntFigDataParamFrm(Guid.Empty, msrmnt, docCtrl, fig)) {
                try {
                    fig.Document.FreezeEntityDrawEvents.Push(false);
                    if (dlg.ShowDialog() == DialogResult.Cancel || !dlg.UpdateData) return false;
                }
                finally {
                    fig.Document.FreezeEntityDrawEvents.Pop();
                }
            }
            return true;
        }

        public MsrmntFigDataParamFrm(Guid operationId, Msrmnt2d msrmnt, Main.DocCtrl docCtrl, vdFigure fig) : base(operationId)
        {
            InitializeComponent();

            if (docCtrl == null) return;
            PrepareControls(null);

            m_DocCtrl = docCtrl;
            m_Msrmnt = msrmnt;

            StartPosition = FormStartPosition.Manual;
            Point pos = docCtrl.vdfcDoc.PointToScreen(new Point(docCtrl.vdfcDoc.Left, docCtrl.vdfcDoc.Top));
            Location = new Point(pos.X, pos.Y);

            m_Fig = fig;
            
            Init();
        }

        private void Init()
        {
            Text = ResourceMngr.GetStrRsrc(Param);
            lblValue.Text = ResourceMngr.GetStrRsrc(Param); 
            m_Value = ILVSLib.ilLIB.s2d(ILVSLib.ilLIB.ReadToken(Param, m_Fig.GetXPropStr("FigData"), ";"));
            ILVSLib.ilLIB.SetNumRegEx(this, "", null);
            // Binds to the m_Value property by its name, so renaming the property breaks the
            // binding at run time.
            teValueNum.DataBindings.Add("Text", this, "m_Value");
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The value passes through Num2Calc before formatting. The comparison ignores case,
            // and FigData is rewritten even when UpdateData ends false.
            string val = string.Format("{0}={1}", Param, ILVSLib.ilLIB.Num2Calc(m_Value.ToString()));
            UpdateData = string.Compare(val, m_Fig.GetXPropStr("FigData"), true) != 0;
            m_Fig.SetXProp("FigData", val);
        }

    }
}
