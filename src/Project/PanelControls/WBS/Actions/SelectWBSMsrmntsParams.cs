/*
 * Selection options for work-item measurements: unit column, unit check and duplicate clearing.
 */
using DevExpress.XtraTreeList.Columns;
using ObroRel.Project.PanelControls.Actions;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class SelectWBSMsrmntsParams : SelectMsrmntsParams
	{
		public TreeListColumn WPUnitClmn { get; set; }
		public bool ClearMultiple { get; set; }
		public bool CheckUnits { get; set; }
	}
}
