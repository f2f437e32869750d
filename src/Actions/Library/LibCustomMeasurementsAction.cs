/*
 * Lets the user manage the library's custom measurements. PerformAction loads the dataset, shows
 * the list form modally and saves only on OK. It then releases locks and sends a library refresh
 * notification whichever way the dialog closed. The forms call back into this object to duplicate,
 * delete, edit or create rows of alcLIBMeasurements. Each measurement row keeps its parameter or
 * function table as XML text in the column named by GetWhat. CustomMeasurementTable rebuilds that
 * table from the XML, and StoreMeasurementData writes it back.
 */
using System;
using System.Windows.Forms;
using System.Data;

using VectorDraw.Geometry;
using VectorDraw.Generics;

using HostServices;
using HostServices.Notifications;
using ILStandardLIB;
using Extensions;
using ILVSLib;

namespace ObroRel.Actions.Library
{
	public class LibCustomMeasurementsAction : LibraryAction
	{
		public LibCustomMeasurementsAction(Services services) : base(services)
		{
		}

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (LibMeasurementsFrm f = new LibMeasurementsFrm(this))
			{
				if (f.ShowDialog() == DialogResult.OK)
					SaveChanges();
				// Locks are released and the refresh is broadcast on both OK and cancel, because
				// they sit outside the if.
				ReleaseLocks();
                NotificationsManager.SendNotification(new LibraryNotificationMessage(LibraryNotificationCode.RefreshLibData, null));
            }

			return true;
		}

		public override object[] MethodsParams
		{
			get
			{
				// Each read builds a new params object that asks for visible items only.
				return new object[] { new CustomMsrmntsParams {VisibleOnly=true} };
			}
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {DataItem.LibMeasurements};
			}
		}

		public DataTable CustomMeasurements
		{
			get
			{
				return m_Dataset.Tables["alcLIBMeasurements"];
			}
		}

		public void DuplicateCustomMeasurement(Guid msrmntId)
		{
			if (msrmntId == Guid.Empty)
				return;

			// The id is formatted into a DataTable filter expression. Exactly one match is
			// required: zero or several matching rows make the method return without changes.
			DataRow[] rows = CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", msrmntId));
			if (rows.Length != 1)
				return;

			DataRow newRow = CustomMeasurements.NewRow();
            // ItemArray copies every column value, including the key. The next line gives the copy
            // a fresh MSRMNTGID so it gets its own identity.
            newRow.ItemArray = rows[0].ItemArray;
			newRow["MSRMNTGID"] = Guid.NewGuid();
			CustomMeasurements.Rows.Add(newRow);
			// Duplicates are persisted at once through Services.SaveData, not at the OK of the
			// list dialog.
			Services.SaveData(OperationId, Dataset);
		}

		public void DeleteCustomeMeasurement(Guid msrmntId)
		{
			if (msrmntId == Guid.Empty)
				return;

			DataRow[] rows = CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", msrmntId));
			if (rows.Length != 1)
				return;

			// Delete marks an existing row as Deleted so SaveData can send the removal. A row
			// added since the last AcceptChanges is removed outright instead.
			rows[0].Delete();
			Services.SaveData(OperationId, Dataset);
		}

		public void EditMeasurement(Guid msrmntId)
		{
			if(msrmntId == Guid.Empty)
				return;
		
			using (LibMeasurementFrm f = new LibMeasurementFrm(this, msrmntId.ToString()))
			{
				f.ShowDialog();
			}
		}

		public void NewMeasurement()
		{
			using (LibMeasurementFrm f = new LibMeasurementFrm(this, Guid.Empty.ToString()))
			{
				f.ShowDialog();
			}
		}

		/// <summary>
		/// Serializes dt as XML into column GetWhat of the row whose MSRMNTGID is aMSRMNTGID. A new
		/// row is created and appended when no single row matches.
		/// </summary>
		public void StoreMeasurementData(DataTable dt, string aMSRMNTGID, string GetWhat)
		{
			// Func values are converted with Func2Store inside the caller's table, so dt holds the
			// stored form after this call.
			if (GetWhat.IsEqual("MSRMNTFuncs"))
			{
				foreach (DataRow r in dt.Rows)
				{
					if (r["Func"] != DBNull.Value)
						r["Func"] = r["Func"].ToString().Func2Store();
				}
			}

			#region Store n-1 table into n by serialization
			DataRow[] rows = CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", aMSRMNTGID));

			DataRow row;
			if (rows.Length == 1)
				row = rows[0];
			else
				row = CustomMeasurements.NewRow();

            // WriteXml fills the stream, and its bytes are decoded as UTF-8 into the text kept in
            // the row.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            dt.WriteXml(ms);
            byte[] buffer = ms.ToArray();
            ms.Dispose();
            row[GetWhat] = new System.Text.UTF8Encoding().GetString(buffer);
            buffer = null;

            // Only a newly created row is added. A matched row was already changed in place.
            if (rows.Length != 1)
				CustomMeasurements.Rows.Add(row);
			#endregion
		}

		/// <summary>
		/// Builds an empty table with the schema for GetWhat and fills it from XML. The XML comes
		/// from Data when Data is not empty; otherwise it is the stored column of the matching
		/// measurement. Func text is turned into view form with Func2View before the table is
		/// returned.
		/// </summary>
		public DataTable CustomMeasurementTable(string aMSRMNTGID, string GetWhat, string Data)
		{
			DataTable retTable = new DataTable(GetWhat);

			// Any GetWhat other than "MSRMNTParams" gets the two-column function schema: Descr up
			// to 100 chars and Func up to 500.
			if (GetWhat == "MSRMNTParams")
			{
				// Hooked before loading, so rows later created with NewRow on this table start
				// with GetValueInDrawing 0.
				retTable.TableNewRow += new DataTableNewRowEventHandler(MSRMNTParams_TableNewRow);
				DataColumn mpc = retTable.Columns.Add("Code", typeof(string));
				mpc.MaxLength = 10;
				mpc = retTable.Columns.Add("Descr", typeof(string));
                mpc.MaxLength = 100;
                retTable.Columns.Add("Value", typeof(double));
                retTable.Columns.Add(LibData.GetValueInDrawing, typeof(int));
            }
			else
			{
				DataColumn mfc = retTable.Columns.Add("Descr", typeof(string));
				mfc.MaxLength = 100;
				mfc = retTable.Columns.Add("Func", typeof(string));
				mfc.MaxLength = 500;
			}

			// Caller-supplied XML in Data takes precedence over what is stored in the row.
			if (Data != "")
            {
                byte[] buffer = new System.Text.UTF8Encoding(true).GetBytes(Data);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);
                ms.Position = 0;
                retTable.ReadXml(ms);
            } 
			else 
			{
				DataRow[] rows = CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", aMSRMNTGID));

				// When no single row matches, the table comes back with its schema and no rows.
				if (rows.Length == 1)
				{
                    byte[] buffer = new System.Text.UTF8Encoding(true).GetBytes(rows[0][GetWhat].ToString());
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);
                    ms.Position = 0;
                    retTable.ReadXml(ms);
				}
			}

			if (GetWhat.IsEqual("MSRMNTFuncs"))
			{
				foreach (DataRow r in retTable.Rows)
				{
					if (r["Func"] != DBNull.Value)
						r["Func"] = r["Func"].ToString().Func2View();
				}
			}

			return retTable;
		}

        private void MSRMNTParams_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            e.Row[LibData.GetValueInDrawing] = 0;
        }
	}
}
