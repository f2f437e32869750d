/*
 * Groups the tree-list columns, plus a parent id string, that tell Select2dMsrmnts where to read
 * each value from the selected measurement nodes.
 */
using DevExpress.XtraTreeList.Columns;
using System;

namespace ObroRel.Project.PanelControls.Actions
{
    public class SelectMsrmntsParams
    {
        public TreeListColumn MsrmntIdClmn { get; set; }
        public String MsrmntParentId { get; set; }
        public TreeListColumn MsrmntTypeClmn { get; set; }
        public TreeListColumn SheetIdClmn { get; set; }
        public TreeListColumn DescrClmn { get; set; }
        public TreeListColumn LabelClmn { get; set; }
        public TreeListColumn NodeTypeClmn { get; set; }
    }
}
