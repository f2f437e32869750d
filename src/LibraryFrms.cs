/*
 * Library tables shown in grids of TablesFrm forms, one form for each kind of library data. Each
 * form is built from its action, which supplies the operation id, the data tables and DataLocked;
 * the negation of DataLocked is passed to the base. Only the measurements form goes further: it
 * leaves cell editing off and sends new, edit, duplicate and delete requests back to its action
 * with the id of the focused row.
 */
using System;
using System.Data;

using DevExpress.XtraGrid.Views.Grid;

using ObroRel.Actions.Library;

namespace ObroRel
{
	// The library's measurements: each is edited in LibMeasurementFrm, through the action
	public class LibMeasurementsFrm : TablesFrm
	{
		private LibCustomMeasurementsAction m_Action;
		private GridView xgvMeasurements;

		public LibMeasurementsFrm(LibCustomMeasurementsAction action) : base(action.OperationId, !action.DataLocked)
		{
			m_Action = action;
			Name = "LibMeasurementsFrm";
			xgvMeasurements = AddGrid("Measurements", action.CustomMeasurements, false, "MSRMNTDescr", "MSRMNTType");
			xgvMeasurements.OptionsBehavior.Editable = false;
			// This is registered before the read-only check, so a double click still asks the
			// action to edit even when the form is read-only.
			xgvMeasurements.DoubleClick += (s, e) => m_Action.EditMeasurement(FocusedId());
			// A read-only form gets no buttons, so double click is its only way to reach the
			// action.
			if (FrmIsReadOnly)
				return;
			AddButton("New", (s, e) => m_Action.NewMeasurement());
			AddButton("Edit", (s, e) => m_Action.EditMeasurement(FocusedId()));
			AddButton("Duplicate", (s, e) => m_Action.DuplicateCustomMeasurement(FocusedId()));
			AddButton("Delete", (s, e) => m_Action.DeleteCustomeMeasurement(FocusedId()));
		}

		private Guid FocusedId()
		{
			DataRow row = xgvMeasurements.GetFocusedDataRow();
			// With no focused row the actions receive Guid.Empty; otherwise the id is parsed from
			// the string form of the row's MSRMNTGID.
			return row == null ? Guid.Empty : new Guid(row["MSRMNTGID"].ToString());
		}
	}

	public class LibMeasurementsParamsFrm : TablesFrm
	{
		public LibMeasurementsParamsFrm(LibParamsAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "LibMeasurementsParamsFrm";
			AddGrid("Parameters", action.LibraryParameters, true);
		}
	}

	public class LibRebarDataFrm : TablesFrm
	{
		public LibRebarDataFrm(LibRebarDataAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "LibRebarDataFrm";
			AddGrid("RebarTypes", action.Dataset.Tables[0], true);
			AddGrid("StructuralElements", action.Dataset.Tables[1], true);
		}
	}

	public class LibRebarSizesFrm : TablesFrm
	{
		public LibRebarSizesFrm(LibRebarSizesAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "LibRebarSizesFrm";
			AddGrid("RebarSizes", action.Dataset.Tables[0], true);
		}
	}

	public class LibUnitAliasesFrm : TablesFrm
	{
		public LibUnitAliasesFrm(LibUnitAliasesAction action) : base(action.OperationId, !action.DataLocked)
		{
			Name = "LibUnitAliasesFrm";
			AddGrid("UnitAliases", action.UnitAliases, true);
		}
	}
}
