/*
 * A WBS edit form that takes over everything from WBSEditFrm except its own layout version
 * identifiers for the form and the tlWPs tree list.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;

using static ObroRel.Utilities.exnServices;
using VectorDraw.Actions;

using Licensing;
using HostServices;
using RsrcMngr;
using ILVSLib;
using ILStandardLIB;

namespace ObroRel.Actions.Project
{
	public partial class mumWBSEditFrm : WBSEditFrm
	{
		/// <summary>
		/// Only this parameterless constructor calls InitializeComponent; the action constructor
		/// relies on the base alone.
		/// </summary>
		public mumWBSEditFrm() : base()
		{
			InitializeComponent();
		}

		public mumWBSEditFrm(EditWBSAction action) : base(action)
		{
		}

		public override void SetControlsLayoutVersion()
		{
			// The base runs first, so the assignments below replace any values it set.
			base.SetControlsLayoutVersion();

			FrmLayoutVersion = "3DC868A3-B909-4159-A5FE-572257A3446E";
			tlWPs.OptionsLayout.LayoutVersion = "C7703E36-ADE1-4DB9-B464-89CD6C2ED26D";
		}
	}
}
