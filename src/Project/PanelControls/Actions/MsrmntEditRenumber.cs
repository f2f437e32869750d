/*
 * Walks a tree list and, for each measurement node (node type 3), renumbers it and rebuilds its
 * description. For every such node it bumps a running counter and refills the form's shared field
 * list from several sources: the counter, the project data row, the grandparent and parent node
 * descriptions, and the measurement and category tables. It then evaluates the formula over those
 * fields and writes the result into the description column. The counter lives on the instance, so
 * numbers follow the order the nodes are visited, and a new instance restarts at 1.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using EvaluateOnXls;
using ObroRel.Project.PanelControls.Actions;
using System;
using System.Linq;

namespace ObroRel.Project.PanelControls.Actions
{
    public class MsrmntEditRenumber : TreeListOperation
    {
        /// <summary>
        /// Incremented before use, so the first measurement visited gets 1, the second 2, and so
        /// on.
        /// </summary>
        private int m_Counter = 0;
        private MsrmntsEditFrm m_MsrmntsEditFrm;
        private DevExpress.XtraTreeList.Columns.TreeListColumn m_DescrClmn;
        private EvalOnXls m_Eval;

        public MsrmntEditRenumber(MsrmntsEditFrm frm, DevExpress.XtraTreeList.Columns.TreeListColumn descrClmn, string formula)
        {
            m_MsrmntsEditFrm = frm;
            m_DescrClmn = descrClmn;
            // The formula is prepared against the form's field list, and the same list is filled
            // in and passed to Calc for each node.
            m_Eval = new EvalOnXls(formula, m_MsrmntsEditFrm.Fields);
        }

        public override void Execute(TreeListNode node)
        {
            // Other node types are skipped and leave the counter unchanged.
            if(m_MsrmntsEditFrm.NodeType(node) == 3) //measurement
            {
                m_Counter++;
                foreach (EvalOnXlsAppFld fld in m_MsrmntsEditFrm.Fields)
                {
                    // "Counter" needs an exact, case-sensitive match, while the other branches are
                    // case-insensitive prefix tests; the first matching branch wins. Fields that
                    // match no branch keep the value they already hold.
                    if (String.Compare(fld.Code, "Counter") == 0) fld.Value = m_Counter;

                    else if (fld.Code.IndexOf("Proj", StringComparison.InvariantCultureIgnoreCase) == 0 ) fld.Value = m_MsrmntsEditFrm.m_Proj.ProjectData.Rows[0][fld.Code];
                    else if (fld.Code.IndexOf("Drng_", StringComparison.InvariantCultureIgnoreCase) == 0)  fld.Value = node.ParentNode.ParentNode.GetValue("Descr");
                    else if (fld.Code.IndexOf("Sheet_", StringComparison.InvariantCultureIgnoreCase) == 0) fld.Value = node.ParentNode.GetValue("Descr");
                    else if (fld.Code.IndexOf("MSRMNT", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        // Finds the measurement row by the node's Id, quoted as a string literal
                        // in the filter.
                        System.Data.DataRow[] rows = m_MsrmntsEditFrm.m_Proj.Measurements.Select(String.Format("MSRMNTGID = '{0}'", node.GetValue("Id").ToString()));
                        // Zero or several matching rows give "MNF" instead of a table value.
                        if (rows.Length == 1)
                        {
                            fld.Value = rows[0][fld.Code];
                            // The category id is swapped for its description, or for an empty
                            // string unless exactly one category row matches.
                            if (fld.Code == "MSRMNTMCGID")
                            {
                                rows = m_MsrmntsEditFrm.m_Proj.Categories.Select(String.Format("MCGID = '{0}'", fld.Value.ToString()));
                                if (rows.Length == 1)
                                    fld.Value = rows[0]["MCDescr"];
                                else
                                    fld.Value = "";
                            }

                        }
                        else fld.Value = "MNF";
                    }
                }

                // Writes the evaluated formula into the description column of this node.
                node.SetValue(m_DescrClmn, m_Eval.Calc(m_MsrmntsEditFrm.Fields));
            }
        }
    }
}
