/*
 * Edits library shapes through LibShapesFrm, saving on OK and releasing locks afterwards.
 * EditShape opens a single-shape form; on OK it calls LoadData and returns the id the form
 * reports, otherwise Guid.Empty. DeleteShape loads one shape with its related tables through the
 * library service, marks all their rows deleted, saves, and calls LoadData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using HostServices;
using HostServices.Notifications;
using static ObroRel.Utilities.exnServices;
using ILVSLib;

namespace ObroRel.Actions.Library
{
	public class LibShapesAction : LibraryAction
	{
		public LibShapesAction(Services services) : base(services)
		{
        }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibShapesFrm f = new LibShapesFrm(this, false))
			{
				if (f.ShowDialog() == DialogResult.OK)
					SaveChanges();
				ReleaseLocks();
            }

			return true;
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {DataItem.LibShapes};
			}
		}

		public DataTable LibShapes
		{
			get
			{
                return m_Dataset.Tables["alcLIBShapes"];
			}
		}

		public Guid EditShape(Guid shpId)
		{
			using (LibShapeFrm f = new LibShapeFrm(shpId))
			{
				if (f.ShowDialog() == DialogResult.OK)
				{
                    LoadData();
					return f.ShapeId;
                }
			}

			return Guid.Empty;
		}

		public void DeleteShape(Guid shpId)
		{
			List<Guid> shapes = new List<Guid>();
			shapes.Add(shpId);

			DataSet ds = ExnAppServices.Lib.LoadShapes(shapes);

			// Formulae, parameters and structural-element links are marked deleted before the
			// shape row itself.
			ds.Tables["alcLIBShapeFormulae"].DeleteRows();
			ds.Tables["alcLIBShapeParams"].DeleteRows();
			ds.Tables["alcLIBShapesInStrctrlElmnts"].DeleteRows();
			ds.Tables["alcLIBShapes"].DeleteRows();

			// Saved directly through the library service with its own dataset, independent of this
			// action's dataset and of the list dialog's OK.
			ExnAppServices.Lib.SaveData(ds);
			LoadData();
		}
    }
}
