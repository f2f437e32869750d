/*
 * Breaks one measured 2D drawing figure into analysis items, each holding expression strings for
 * its length, area and result. Msrmnt2dAnalyzeFigV2's constructor reads the figure's expression
 * properties, splits the result expression into one part per side, collects the figure's label
 * inserts, and then Analyze picks a handler by figure type to fill Items. The order matters: m_R,
 * m_L and m_A must be read before GetSidesResultExprs runs, and both it and GetLabels must finish
 * before Analyze, because the handlers index m_SidesResultExprs and m_SideLabels. Each
 * Msrmnt2dFigAnalysisV2 evaluates its expressions only when a value is read. The node interface
 * and class carry data for an analysis tree.
 */
using System.Collections.Generic;
using HostServices;
using VectorDraw.Professional;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using ILVSLib;
using ILStandardLIB;
using ObroRel;
using System;
using EvaluateOnXls;
using MeasurementsUnits;
using VectorDraw.Geometry;
using System.Linq;
using ExnScripting;
using ObroRel.Measurements.Common;
using ObroRel.MeasurementsLabelling;

namespace ObroRel
{
    /// <summary>
    /// Builds the analysis items for a single figure. All of the work is done in the constructor,
    /// so Items is complete once construction returns.
    /// </summary>
    public class Msrmnt2dAnalyzeFigV2
    {
        /// <summary>
        /// Holds side items first, in side order, and then at most one surface item, as HandleRect
        /// and HandlePolyline add them.
        /// </summary>
        public List<Msrmnt2dFigAnalysisV2> Items;

        private Msrmnt2d m_Msrmnt;
        private vdFigure m_Fig;
        /// <summary>
        /// Job type of the figure's measurement instance, looked up from the FigMINo property.
        /// </summary>
        private int m_InstncJt;

        /// <summary>
        /// Stays null when the figure has no length labels, which is why every reader checks it for
        /// null before indexing.
        /// </summary>
        private List<vdInsert> m_SideLabels;
        /// <summary>
        /// Stays null for Nos measurements, for inserts and for non-linear instances, because
        /// GetSidesResultExprs returns before it creates the list.
        /// </summary>
        private List<string> m_SidesResultExprs;
        private vdInsert m_AreaLabel;
        private vdInsert m_BlockLabel;

        private string m_R;
        private string m_L;
        private string m_A;

        /// <summary>
        /// True for every Linear measurement, and otherwise only for the Length, Perimeter, Height
        /// and Sum job types. It decides whether a side or the surface item receives the result
        /// expression.
        /// </summary>
        private bool m_InstncTypeIsLinear
        {
            get
            {
                if (m_Msrmnt.MSRMNTType == (int)MSRMNT_TYPE.Linear) return true;
                return (m_InstncJt == (int)MSRMNT_JOB_TYPE.Length 
                    || m_InstncJt == (int)MSRMNT_JOB_TYPE.Perimeter 
                    || m_InstncJt == (int)MSRMNT_JOB_TYPE.Height
                    || m_InstncJt == (int)MSRMNT_JOB_TYPE.Sum);
            }
        }

        public Msrmnt2dAnalyzeFigV2(Msrmnt2d msrmnt, vdFigure fig)
        {
            m_Fig = fig;
            m_Msrmnt = msrmnt;

            // A missing or unparsable FigMINo falls back to id 0.
            int id = ilLIB.s2i(m_Fig.GetXPropStr("FigMINo"), 0);
            m_InstncJt = msrmnt.MIJobType(id);
            Items = new List<Msrmnt2dFigAnalysisV2>();

            // For Nos measurements the result is fixed at "1", so no result property is read.
            m_R = msrmnt.MSRMNTType == (int)MSRMNT_TYPE.Nos ? "1" : GetVal(MsrmntXPropsEnum.FigExprR); 
            m_L = GetVal(MsrmntXPropsEnum.FigExprL);
            m_A = GetVal(MsrmntXPropsEnum.FigExprA);
            GetSidesResultExprs();

            GetLabels();

            Analyze();

        }

        /// <summary>
        /// The rectangle test has to come first, because a rectangular polyline is also a
        /// vdPolyline and would otherwise reach HandlePolyline. A figure that matches no branch
        /// leaves Items empty.
        /// </summary>
        private void Analyze()
        {
            if (m_Fig is vdRect || (m_Fig is vdPolyline && (m_Fig as vdPolyline).IsRect()))
                HandleRect();

            else if (m_Fig is vdPolyline)
                HandlePolyline();

            else if (m_Fig is vdCircle || m_Fig is vdEllipse)
                Items.Add(new Msrmnt2dFigAnalysisV2(m_InstncTypeIsLinear ? FigItemAnalysisType.Linear : FigItemAnalysisType.Surface, m_Msrmnt.DecimalsNo)
                {
                    ExprL = m_L,
                    ExprA = m_A,
                    ExprR = m_InstncTypeIsLinear ? m_SidesResultExprs[0] : m_R,
                    Label = m_SideLabels == null ? null : m_SideLabels[0]
                });

            else if (m_Fig is vdLine || m_Fig is vdArc)
                Items.Add(new Msrmnt2dFigAnalysisV2(m_InstncTypeIsLinear ? FigItemAnalysisType.Linear : FigItemAnalysisType.Surface, m_Msrmnt.DecimalsNo)
                {
                    ExprL = m_L,
                    ExprA = m_A,
                    ExprR = m_InstncTypeIsLinear ? m_SidesResultExprs[0] : string.Empty,
                    Label = m_SideLabels == null ? null : m_SideLabels[0]
                });

            else if (m_Fig is vdInsert)
                Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Block, m_Msrmnt.DecimalsNo)
                {
                    ExprR = m_R,
                    Label = m_BlockLabel
                });


        }
        /// <summary>
        /// Splits a perimeter such as "2*(a+b)" into ["a","b"]. It produces two side items, "2*a"
        /// and "2*b", and a surface item that gets m_R only when the instance is not linear.
        /// </summary>
        private void HandleRect()
        {
            string[] figSpl = RemoveRound(m_L).Split(new string[] { "2*(", "+", ")" }, StringSplitOptions.RemoveEmptyEntries);

            Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Linear, m_Msrmnt.DecimalsNo)
            {
                ExprL = "2*" + figSpl[0],
                ExprR = m_InstncTypeIsLinear ? m_SidesResultExprs[0] : string.Empty,
                Label = m_SideLabels == null ? null : m_SideLabels[0]
            });
            Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Linear, m_Msrmnt.DecimalsNo)
            {
                ExprL = "2*" + figSpl[1],
                ExprR = m_InstncTypeIsLinear ? m_SidesResultExprs[1] : string.Empty,
                Label = m_SideLabels == null ? null : m_SideLabels[1]
            });
            Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Surface, m_Msrmnt.DecimalsNo)
            {
                ExprA = m_A,
                ExprR = m_InstncTypeIsLinear ? string.Empty : m_R,
                Label = m_AreaLabel,
            });
        }
        /// <summary>
        /// An open polyline with n vertices has n-1 sides and a closed one has n. The count is then
        /// capped by the number of length terms, so "(3+4+5)" yields at most three side items. The
        /// try/catch skips any side whose result expression or label index throws.
        /// </summary>
        private void HandlePolyline()
        {
            vdPolyline pl = m_Fig as vdPolyline;
            int len = pl.VertexList.Count;
            if (pl.Flag == VdConstPlineFlag.PlFlagOPEN)
                len -= 1;

            string[] figSpl = RemoveRound(m_L).Split(new string[] { "(", "+", ")" }, StringSplitOptions.RemoveEmptyEntries);
            len = Math.Min(len, figSpl.Length);

            for (int i = 0; i < len; i++)
            {
                try
                {
                    Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Linear, m_Msrmnt.DecimalsNo)
                    {
                        ExprL = figSpl[i],
                        ExprR = m_InstncTypeIsLinear ? m_SidesResultExprs[i] : string.Empty,
                        Label = m_SideLabels == null ? null : m_SideLabels[i]
                    });
                }
                catch (Exception) { }
            }
            Items.Add(new Msrmnt2dFigAnalysisV2(FigItemAnalysisType.Surface, m_Msrmnt.DecimalsNo)
            {
                ExprA = m_A,
                ExprR = m_InstncTypeIsLinear ? string.Empty : m_R,
                Label = m_AreaLabel,
            });
        }

        /// <summary>
        /// Fills m_SidesResultExprs with one result expression per side, in the same order as the
        /// length terms split in HandlePolyline and HandleRect.
        /// </summary>
        private void GetSidesResultExprs()
        {
            if (m_Msrmnt.MSRMNTType == (int)MSRMNT_TYPE.Nos)
                return;
            if (m_Fig is vdInsert)
                return;
            if (!m_InstncTypeIsLinear)
                return;

            m_SidesResultExprs = new List<string>();
            string figR = m_R;

            if (m_Fig is vdRect || (m_Fig is vdPolyline && (m_Fig as vdPolyline).IsRect()))
            {
                int indxStart = figR.IndexOf("2*(");
                // Takes the text before the "2*(" group, then the two side terms, and leaves the
                // remainder in figR. Each side's result keeps the factors around the group, giving
                // prefix+"2*"+side+suffix.
                string leftExprs = ilStandardLIB.StrUpToToken(ref figR, "2*(");
                string topSideLength = ilStandardLIB.StrUpToToken(ref figR, "+");
                string botSideLength = ilStandardLIB.StrUpToToken(ref figR, ")");
                m_SidesResultExprs.Add(leftExprs + "2*" + topSideLength + figR);
                m_SidesResultExprs.Add(leftExprs + "2*" + botSideLength + figR);
            }
            else if (m_Fig is vdPolyline)
            {
                switch (m_Msrmnt.MSRMNTType)
                {
                    case (int)MSRMNT_TYPE.Linear:
                        GetSidesOfLengthR();
                        break;

                    case (int)MSRMNT_TYPE.Surface:
                        GetSidesOfLinearAreaR(figR);
                        break;

                    case (int)MSRMNT_TYPE.Volume:
                        GetSidesOfLinearVolumeR();
                        break;
                }
            }
            else if (m_Fig is vdCircle || m_Fig is vdEllipse || m_Fig is vdLine || m_Fig is vdArc)
            {
                // A single-piece figure has exactly one side, so its whole result expression is
                // that side's result.
                m_SidesResultExprs.Add(m_R);
            }
        }
        /// <summary>
        /// When the job type is 4, parenthesised groups separated by ")+" become the parts.
        /// Otherwise the result is split at every "+".
        /// </summary>
        private void GetSidesOfLengthR()
        {
            string figR = m_R;
            string[] figRspl = null;

            if (m_InstncJt == 4)
                figRspl = figR.Split(new string[] { "(", ")+", ")" }, StringSplitOptions.RemoveEmptyEntries);
            else
                figRspl = figR.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string lrspl in figRspl)
                m_SidesResultExprs.Add(lrspl);
        }

        /// <summary>
        /// The leading "+" lets the first term match "+ROUND" too. For example,
        /// "ROUND(x;2)+ROUND(y;2)" splits to "(x;2)" and "(y;2)", and each part then has "ROUND"
        /// put back in front.
        /// </summary>
        private void GetSidesOfLinearAreaR(string figR)
        {
            string[] figRspl = ("+" + figR).Split(new string[] { "+ROUND" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < figRspl.Length; i++)
                m_SidesResultExprs.Add("ROUND" + figRspl[i]);
        }
        /// <summary>
        /// Everything before the first "*" is a shared factor. For example,
        /// "h*(ROUND(a;2)+ROUND(b;2))" gives "h*ROUND(a;2)" and "h*ROUND(b;2)".
        /// </summary>
        private void GetSidesOfLinearVolumeR()
        {
            string figR = m_R;
            int indStart = figR.IndexOf("*");
            string areaExpr = figR.Substring(0, indStart);
            figR = RemoveStartEndParentheses(figR.Remove(0, indStart + 1));

            string[] figRspl = ("+" + figR).Split(new string[] { "+ROUND" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < figRspl.Length; i++) figRspl[i] = "ROUND" + figRspl[i];
            foreach (string rspl in figRspl)
            {
                m_SidesResultExprs.Add(areaExpr + "*" + rspl);
            }

        }

        /// <summary>
        /// A missing property reads as "0" and then has one outer pair of parentheses removed.
        /// </summary>
        private string GetVal(MsrmntXPropsEnum xprop)
        {
            return RemoveStartEndParentheses(MsrmntXProps.GetMsrmntXPropStr(m_Fig, xprop, "0"));
        }
        /// <summary>
        /// Strips only one pair, and only when the string both starts with "(" and ends with ")".
        /// </summary>
        private string RemoveStartEndParentheses(string s)
        {
            if (s.StartsWith("(") && s.EndsWith(")"))
            {
                s = s.Remove(s.Length - 1, 1);
                s = s.Remove(0, 1);
            }
            return s;
        }

        /// <summary>
        /// Each pass removes "ROUND(" (six characters), then the first ";" and the two characters
        /// after it. For example, "ROUND(a;2)+ROUND(b;2)" becomes "a;2)+ROUND(b;2)", then
        /// "a+ROUND(b;2)", and finally "a+b".
        /// </summary>
        private string RemoveRound(string s)
        {
            while (true)
            {
                 int i = s.IndexOf("ROUND");
                 if (i < 0) break;
                 s = s.Remove(i, 6);
                 s = s.Remove(s.IndexOf(";"), 3);
            }
            return s;
        }
        /// <summary>
        /// Sorts the inserts named by the semicolon-separated id list. Length labels are added to
        /// m_SideLabels in list order, so that order has to match the side order. A Block label, or
        /// any other label type treated as the area label, replaces the one found before it. Ids
        /// that don't resolve to a vdInsert are skipped.
        /// </summary>
        private void GetLabels()
        {
            string[] ids = MsrmntXProps.GetMsrmntXPropStr(m_Fig, MsrmntXPropsEnum.FigLabelsIds, null).Trim().Split(';');
            if (ids.Length == 0) 
                return;
            
            foreach (string sid in ids)
            {
                // An id that cannot be parsed becomes 0 before the lookup.
                vdInsert ins = m_Fig.Layer.GetFigByLrFigId(ilLIB.ToULong(sid, 0)) as vdInsert;
                if (ins is vdInsert)
                {
                    if (MlLabelSheet.FigLabelType(ins) == FigDtlType.Length)
                    {
                        if (m_SideLabels == null)
                            m_SideLabels = new List<vdInsert>();
                        m_SideLabels.Add(ins);  
                    }
                    else
                    {
                        if (MlLabelSheet.FigLabelType(ins) == FigDtlType.Block)
                            m_BlockLabel = ins;
                        else
                            m_AreaLabel = ins;
                    }
                }
            }
        }

    }

    /// <summary>
    /// One side, surface or block entry of a figure. It stores expression strings and works out
    /// numeric values from them on demand.
    /// </summary>
    public class Msrmnt2dFigAnalysisV2 : IMsrmnt2dFigAnalysisV2
    {
        /// <summary>
        /// Number of decimals used when rounding every computed value.
        /// </summary>
        private int m_DecimalsNo;

        public FigItemAnalysisType FigItemAnlssType { get; set; }

        public vdInsert Label { get; set; }

        /// <summary>
        /// The count expression and its value are fixed at one.
        /// </summary>
        public string ExprC { get { return "1"; } }
        public string ExprL { get; set; }
        public string ExprA { get; set; }
        public string ExprR { get; set; }

        public double ValueC { get { return 1; } }
        /// <summary>
        /// Each read evaluates the expression again, and nothing is cached.
        /// </summary>
        public double ValueL { get { return DoCalc(ExprL); } }
        public double ValueA { get { return DoCalc(ExprA); } }
        public double ValueR { get { return DoCalc(ExprR); } }

        public Msrmnt2dFigAnalysisV2(FigItemAnalysisType figItemAnlssType, int decimalsNo)
        {
            FigItemAnlssType = figItemAnlssType;
            m_DecimalsNo = decimalsNo;
        }
        /// <summary>
        /// Returns 0 for a null or empty expression and for any failure while evaluating. When the
        /// evaluator returns a formula object, its Result is used before the value is converted and
        /// rounded.
        /// </summary>
        private double DoCalc(string expr)
        {
            if (!string.IsNullOrEmpty(expr))
            {
                try
                {
                    EvalOnXls ev = new EvalOnXls(EvalOnXls.UI2Stored(expr, null), null);
                    object res = ev.Calc(null);
                    if (res is FlexCel.Core.TFormula)
                        res = (res as FlexCel.Core.TFormula).Result;
                    return ilLIB.o2d(res).Rnd(m_DecimalsNo);
                }
                catch { }
            }
            return 0;
        }
    }

    /// <summary>
    /// Read-only view of an analysis tree node. Only ChildrenSumDiffers can be set through it.
    /// </summary>
    public interface IMsrmnts2dAnalysisNodeV2
    {
        Guid Id { get; }
        Msrmnts2dAnalysisNodeTypeV2 NodeType { get; }
        double WbsQnt { get; }
        bool ChildrenSumDiffers { get; set; }
    }

    /// <summary>
    /// Settable data carrier for one analysis node. It holds its parent link, measurement and
    /// quantity values, and the label text.
    /// </summary>
    public class Msrmnts2dAnalysisNodeV2 : IMsrmnts2dAnalysisNodeV2
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public Guid NodeId { get; set; }
        public Msrmnts2dAnalysisNodeTypeV2 NodeType { get; set; }

        public string L { get; set; }
        public string LL { get; set; }
        public string LR { get; set; }
        public int Sign { get; set; }

        public double MsrmnQnt { get; set; }
        public string MsrmntExpression { get; set; }

        public string WbsExpression { get; set; }
        public string WbsFormulaParams { get; set; }
        public double WbsQnt { get; set; }

        public string Label { get; set; }
        public FigItemAnalysisType FigItemAnlssType { get; set; }

        public bool ChildrenSumDiffers { get; set; }
        public string MsrmntPath { get; set; }

    }
}
