/*
 * Enumerations for drawing tree modes, sheet operation results, and figure relation and update
 * modes, each starting at an explicit zero.
 */
namespace ObroRel.Drawing
{
	public enum DrawingsTreeMode
	{
		dtmDrawings = 0,
		dtmMsrmntSheets,
		dtmRebarSheets,
		dtmSelectDrawing
	}

	public enum SheetOpRes
	{
		sorOK = 0,
		sorSheetLocked,
		sorSheetNotFound,
		sorUnknownProblem
	}
}

namespace ObroRel.Drawing.FigureRelations
{
	public enum RelationMode
	{
		rmNone = 0,
		rmParent
	}

	public enum UpdateMode
	{
		umNone = 0,
		umMove
	}
}
