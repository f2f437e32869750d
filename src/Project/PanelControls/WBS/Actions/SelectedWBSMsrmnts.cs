/*
 * Holds the result of reading the tree selection. Selected lists the measurement entries.
 * InMultipleWorkItems lists the ids taken out because they appeared under more than one work item.
 * WIUnit is the first parent work item's unit.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Project.PanelControls.Msrmnts2d.Actions;
using ObroRel.Msrmnts2d.Common;
using exnDALSchema;
using ObroRel.Main;
using ObroRel.Utilities;
using DevExpress.XtraTreeList;
using ILVSLib;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using ILImagingLIB;
using ListOfValues;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using VectorDraw.Geometry;
using exnExtimatSubs;
using RsrcMngr;
using ILStandardLIB;
using ObroRel.Msrmnts2d;
using VectorDraw.Generics;
using VectorDraw.Render;
using VectorDraw.Serialize;
using VectorDraw.Actions;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.ActionUtilities.SubActions;
using VectorDraw.Professional.ActionUtilities;
using ObroRel.Project.PanelControls.Actions;
using ObroRel.Drawing;
using ILStandardLIB.Math;
using DevExpress.XtraTreeList.Data;

namespace ObroRel.Project.PanelControls.WBS.Actions
{
	public class SelectedWBSMsrmnts
	{
		public List<WBSMsrmntActionInfo> Selected { get; set; }
		public List<Guid> InMultipleWorkItems { get; set; }
		public string WIUnit { get; set; }

		public SelectedWBSMsrmnts()
		{
			Selected = new List<WBSMsrmntActionInfo>();
			InMultipleWorkItems = new List<Guid>();
		}

		/// <summary>
		/// True when any selected entry belongs to the given work item.
		/// </summary>
		public bool WIInSelected(Guid wiId)
		{
			return Selected.Find(msrmn => msrmn.WBSItemId == wiId) != null;
		}
	}
}
