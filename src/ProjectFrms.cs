/*
 * Three dialogs that edit project data. ProjInfoFrm takes a project's code and title: it starts
 * blank for a new project, or filled from the first row of an edit action's project table, and on
 * OK it refuses a code that is empty or already used by another project. MeasurementCategsFrm and
 * MeasurementParamsFrm hand an action's tables to TablesFrm grids. The forms built from an action
 * are read-only when that action has not locked its data.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Grid;

using ILVSLib;
using RsrcMngr;
using HostServices;
using ObroRel.Actions.Project;

namespace ObroRel
{
	// The code and title of a new project, or of the project the action edits
	public class ProjInfoFrm : ilFormDialog
	{
		/// <summary>
		/// Stays null for a new project, so btnOk_Click checks the code against every project and
		/// writes nothing back.
		/// </summary>
		private DataRow m_ProjectRow = null;
		private Services m_Services = null;
		private TextBox teProjCode;
		private TextBox teProjTitle;

		/// <summary>
		/// Trimmed, so a code of only spaces counts as empty, and codes are checked and stored
		/// without leading or trailing blanks.
		/// </summary>
		public string ProjCode { get { return teProjCode.Text.Trim(); } }
		public string ProjTitle { get { return teProjTitle.Text.Trim(); } }

		public ProjInfoFrm(Guid operationId, Services services) : base(operationId)
		{
			InitializeComponent();
			m_Services = services;
		}

		public ProjInfoFrm(Guid operationId, EditProjectDataAction action) : base(operationId)
		{
			InitializeComponent();
			m_Services = action.Services;
			// Only the first row of the action's project table is shown and edited; OK writes the
			// fields back into this row.
			m_ProjectRow = action.ProjectData.Rows[0];
			teProjCode.Text = m_ProjectRow["ProjCode"].ToString();
			teProjTitle.Text = m_ProjectRow["ProjTitle"].ToString();
			// Read-only unless the action holds the lock; the text boxes then refuse typing and
			// the standard buttons are laid out for a read-only form.
			FrmIsReadOnly = !action.DataLocked;
			teProjCode.ReadOnly = teProjTitle.ReadOnly = FrmIsReadOnly;
			AdjustStandardButtonsPositions(!FrmIsReadOnly, true);
		}

		private void InitializeComponent()
		{
			Name = "ProjInfoFrm";
			Text = ResourceMngr.GetStrRsrc("Project");
			ClientSize = new Size(420, 130);
			teProjCode = new TextBox { Name = "teProjCode", Location = new Point(110, 12), Width = 290 };
			teProjTitle = new TextBox { Name = "teProjTitle", Location = new Point(110, 44), Width = 290 };
			Controls.Add(new Label { Name = "lcProjCode", Text = ResourceMngr.GetStrRsrc("Code"), Location = new Point(12, 15), AutoSize = true });
			Controls.Add(new Label { Name = "lcProjTitle", Text = ResourceMngr.GetStrRsrc("Title"), Location = new Point(12, 47), AutoSize = true });
			Controls.Add(teProjCode);
			Controls.Add(teProjTitle);
			btnOk.Click += btnOk_Click;
			btnOk.DialogResult = DialogResult.None;
			AdjustStandardButtonsPositions(true, true);
		}

		/// <summary>
		/// OK's DialogResult is set to None in InitializeComponent, so the form stays open until
		/// this handler sets OK, and a refused code keeps what the user typed.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (ProjCode == "")
			{
				ilLIB.MsgBoxRsrc("EmptyCode", false);
				return;
			}
			// Looks for another project with the same code; a new project compares against
			// Guid.Empty, so every project counts. Doubling quotes keeps the literal whole, as
			// O'Brien becomes N'O''Brien'. Without Services this check is skipped.
			if (m_Services != null && m_Services.ProjectsHostServices.Datastore.CreateAndLoadDatatable("temp",
				string.Format("Select ProjGID From alcPMProjects Where ProjCode = N'{0}' And ProjGID <> '{1}'", ProjCode.Replace("'", "''"),
				m_ProjectRow == null ? Guid.Empty : m_ProjectRow["ProjGID"])).Rows.Count > 0)
			{
				ilLIB.MsgBoxRsrc("CodeExists", false);
				return;
			}
			// A read-only form leaves the row untouched; for a new project the values stay
			// available through ProjCode and ProjTitle.
			if (m_ProjectRow != null && !FrmIsReadOnly)
			{
				m_ProjectRow["ProjCode"] = ProjCode;
				m_ProjectRow["ProjTitle"] = ProjTitle;
			}
			DialogResult = DialogResult.OK;
		}
	}

	// The measurement categories of the project
	public class MeasurementCategsFrm : TablesFrm
	{
		public MeasurementCategsFrm(EditProjectCategoriesAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "MeasurementCategsFrm";
			Guid projGID = action.Proj.ProjGID;
			// Each row added in the grid gets a fresh id and the project id, which the handler
			// captures from the local taken here.
			action.Categories.TableNewRow += (s, e) => { e.Row["MCGID"] = Guid.NewGuid(); e.Row["MCProjGID"] = projGID; };
			// Categories may be added and deleted; only the description column shows.
			AddGrid("Categories", action.Categories, true, "MCDescr");
		}
	}

	// The values the project gives the library's measurement parameters
	public class MeasurementParamsFrm : TablesFrm
	{
		public MeasurementParamsFrm(EditProjectParametersAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "MeasurementParamsFrm";
			// Parameters cannot be added or deleted; number and description are locked, so only
			// the values can change.
			GridView view = AddGrid("Parameters", action.ProjectParameters, false, "MPNo", "MPDescr", "MPValue");
			view.Columns["MPNo"].OptionsColumn.ReadOnly = true;
			view.Columns["MPDescr"].OptionsColumn.ReadOnly = true;
		}
	}
}
