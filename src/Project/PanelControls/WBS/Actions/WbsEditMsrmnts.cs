/*
 * A work-item tree action built on WbsTreeAction. It has only a constructor that passes the
 * project and tree to the base, so it inherits the selection reading and list conversion
 * unchanged.
 */
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Drawing;
using ObroRel.Main;
using exnDALSchema;
using ObroRel.Utilities;
using HostServices;
using ILStandardLIB;
using ILStandardLIB.Math;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;
using ObroRel.Msrmnts2d.Common;
using ListOfValues;
using AssignFunction;
using Equations;
using DonutLIB;
using mum;
using ObroRel.Project.PanelControls.WBS.Actions;
using RsrcMngr;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class WbsEditMsrmnts : WbsTreeAction
	{
		public WbsEditMsrmnts(ProjectDomain proj, TreeList treeList)
			: base(proj, treeList)
		{

		}
	}
}
