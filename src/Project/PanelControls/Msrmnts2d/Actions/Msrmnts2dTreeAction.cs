/*
 * Turns the tree list's current selection into action records. Select2dMsrmnts keeps only the
 * selected nodes of type "3". It reads each node's ids, description, label and type through the
 * columns given in SelectMsrmntsParams. ConvertList then copies each 2D record into a plain
 * MsrmntActionInfo.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Msrmnts2d.OperationsMode;
using ObroRel.Project;
using ObroRel.Project.PanelControls.Actions;
using ProgressFrm;

namespace ObroRel.Project.PanelControls.Msrmnts2d.Actions
{
    public class Msrmnts2dTreeAction : TreeAction
    {
        public Msrmnts2dTreeAction(ProjectDomain proj, TreeList treeList)
            : base(proj, treeList)
        {
        }

        public List<Msrmnt2dActionInfo> Select2dMsrmnts(SelectMsrmntsParams prms)
        {
            List<Msrmnt2dActionInfo> messages = new List<Msrmnt2dActionInfo>();
            foreach (TreeListNode node in m_TreeList.Selection)
                if (base.ObjType(node, prms.NodeTypeClmn) == 3.ToString())
                {
                    // new Guid throws if the column text is not a GUID, so one such node stops the
                    // whole selection. A null label becomes String.Empty, and the type text is
                    // parsed to an int.
                    Guid msrmntId = new Guid(node.GetValue(prms.MsrmntIdClmn).ToString());
                    messages.Add(new Msrmnt2dActionInfo { SheetId = new Guid(node.GetValue(prms.SheetIdClmn).ToString()), MsrmntId = msrmntId, MsrmntDescr = node.GetValue(prms.DescrClmn).ToString(), MsrmntLabel = node.GetValue(prms.LabelClmn) == null ? String.Empty : node.GetValue(prms.LabelClmn).ToString(), MsrmntType = Convert.ToInt32(node.GetValue(prms.MsrmntTypeClmn).ToString()) });
                }

            // Records follow the order of m_TreeList.Selection; an empty selection gives an empty
            // list.
            return messages;
        }

        public List<MsrmntActionInfo> ConvertList(List<Msrmnt2dActionInfo> msrmnts2d)
        {
            List<MsrmntActionInfo> msrmnts = new List<MsrmntActionInfo>();
            foreach (Msrmnt2dActionInfo info in msrmnts2d)
            {
                // One record is copied per input record, so the result has the same length and
                // order as msrmnts2d.
                msrmnts.Add(new MsrmntActionInfo { SheetId = info.SheetId, MsrmntDescr = info.MsrmntDescr, MsrmntLabel = info.MsrmntLabel, MsrmntId = info.MsrmntId, MsrmntType = info.MsrmntType});
            }

            return msrmnts;
        }

    }
}
