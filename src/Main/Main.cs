/*
 * Declares a tree node callback delegate, plus enums for sheet opening results, starting at 1, and
 * for the classic or ribbon view mode.
 */
using HostServices;
using HostServices.ExceptionManagement;
using ObroRel.InterfacesToApps;
using ObroRel.Utilities;
using RsrcMngr;
using DevExpress.XtraTreeList.Nodes;

namespace ObroRel.Main
{
	public delegate void NodeValid (TreeListNode node);

	public enum OpeningSheetResult
	{
		osrNotOpened = 1,
		osrOpened,
		osrMadeCurrent,
		osrIsCurrent
	}

	public enum ViewModeEnum
	{
		Classic,
		Ribbon
	}
}
