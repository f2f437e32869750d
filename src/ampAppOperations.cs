/*
 * Adapts the main-frame operations to a preset WBS group. On first use, a GroupId token is read
 * from the interface parameters, looked up through the project host services, and the resulting
 * group id is cached. The WBS-selection flag and the shown panel both depend on whether that
 * cached id is empty.
 */
using System;
using System.Windows.Forms;
using ampIntfc;
using HostServices;
using VectorDraw.Professional.vdCollections;
using System.Data;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.ATDUtilities;
using VectorDraw.Professional.CmdObjects;
using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Utilities;
using ObroRel.Measurements.Common;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ILStandardLIB;
using ILVSLib;
using DevExpress.XtraEditors;
using ampSSHost;
using ObroRel.Project;
using ObroRel.Actions.Actions;
using static ObroRel.InterfacesToApps.AppSpec;
using ObroRel.Actions.Actions.MsrmntActions;
using VectorDraw.Professional.vdFigures;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid;
using VectorDraw.Generics;
using VectorDraw.Professional.vdConstants;
using ObroRel.Common;
using ampSASSHost;
using VectorDraw.Professional.PrdData;
using VectorDraw.Professional.vdUIEventMappers;
using VectorDraw.Professional.vdMenus.Submenus;
using VectorDraw.Professional.Dialogs.vdFileDlg;
using VectorDraw.Professional.vdCommandLine;
using System.Xml.Schema;
using bzprcGlobals;
using bzprcProcessDataObj;
using bzprcBullHorn;
using ObroRel.Msrmnts2d;
using DevExpress.XtraEditors.Repository;
using nmtxPluginDefinitions;
using exnMdbHost;
using ObroRel.Main;

namespace ObroRel
{
	public class ampAppOperations : MainFrmOperations
	{
		/// <summary>
		/// Users may pick a WBS item only when no group is preset.
		/// </summary>
		public override bool RebarEnableWBSItem { get { return RebarElmntNewWBSId == Guid.Empty; } }
		public override string RebarElmntWBSCaption { get { return "RebarElmntWBSGroupCaption"; } }
		public override string RebarSelectWBSMsg { get { return "SelectWBSGroup"; } }
		/// <summary>
		/// NullGuid means not yet read; after the first read, the field holds either Guid.Empty or
		/// the found group id.
		/// </summary>
		private Guid m_WBSGroupId = ilStandardLIB.NullGuid;
		public override Guid RebarElmntNewWBSId
		{
			get
			{
				if (m_WBSGroupId == ilStandardLIB.NullGuid)
				{
					m_WBSGroupId = Guid.Empty;
					// The token is taken from the ';'-separated Intfc.Param, and a non-numeric
					// value becomes 0. The lookup runs only for ids above 0 and is accepted only
					// when exactly one row comes back.
					int amp_Id = ilLIB.s2i(ilStandardLIB.ReadToken("GroupId", Intfc.Param, ";"), 0);
					if (amp_Id > 0)
					{
						DataTable tbl = Proj.Services.ProjectsHostServices.DataOp(new ampDataOpParams()
						{
							OpCode = ampDataOpCode.dcSelectWPItemInfo, AMPId = amp_Id
						});
						if (tbl.Rows.Count == 1) m_WBSGroupId = new Guid(tbl.Rows[0]["WPGID"].ToString());
					}
				}
				return m_WBSGroupId;
			}
		}
		/// <summary>
		/// With no preset group the sections panel is shown, otherwise the amp panel.
		/// </summary>
		public override ProjectPanel Panels { get
			{ return RebarElmntNewWBSId == Guid.Empty ? ProjectPanel.ppSECTIONS : ProjectPanel.ppAMP; } }

		public ampAppOperations(Guid operationId, IMainFrm mainFrm, ProjectUISpec uiSpec): base(operationId, mainFrm, uiSpec)
		{
		}
		public override ilForm GetWBSSelRebarsFrm(ProjectDomain proj)
		{
			return new ampRebarElmntWBSSelectFrm(proj);
		}
	}
}
