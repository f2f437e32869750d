/*
 * Edits the project's measurement parameter values. These are kept as one delimited string in the
 * ProjMeasurementParams column of the project row. LoadData copies the library's parameter table
 * and overlays the project's stored values on it. The form edits that copy, and SaveChanges
 * flattens it back into the string before the base save.
 */
#region Using directives

using System;
using System.Data;
using System.Windows.Forms;

using Licensing;

using ILVSLib;
using ILStandardLIB;

using HostServices;
using HostServices.Notifications;
using static ObroRel.Utilities.exnServices;

#endregion

namespace ObroRel.Actions.Project
{
    public class EditProjectParametersAction : ProjectAction
    {
		public EditProjectParametersAction(Guid operationId, ProjectDomain proj) : base(operationId, proj)
		{
        }

        /// <summary>
        /// The form works on this copy, not on the library table itself.
        /// </summary>
        public DataTable ProjectParameters { get; set; }

		public override bool PerformAction(object prms)
		{
			LoadData();

			using (MeasurementParamsFrm f = new MeasurementParamsFrm(this))
			{
				if (f.ShowDialog() == DialogResult.OK)
				{
					SaveChanges();
					NotificationsManager.SendNotification(new ProjectDomainNotificationMessage(ProjectDomainNotificationCode.RefreshPrjDomainProj, Proj.ProjGID));
                }
				
				ReleaseLocks();
            }

			return true;
		}

		public override DataItem[] ActionItems
		{
			get
			{
				return new DataItem[] {HostServices.DataItem.ProjectData};
			}
		}

		public override string[] ItemsCode
		{
			get 
			{
				return new string[] { Proj.ProjGID.ToString() };
			}
		}

		public override void LoadData()
		{
			base.LoadData();

            // Update any project parameters if the overall parameters configuration changes
            string prjParams  = ilLIB.Num2View(m_Dataset.Tables[0].Rows[0]["ProjMeasurementParams"].ToString());
			ProjectParameters = ExnAppServices.Lib.MeasurementsParams.Copy();

            // Each ";"-separated entry is split at "=": the left part is matched against MPNo and
            // the right part becomes MPValue. Example: "3=2.5;7=" sets MPNo 3 to 2.5 and MPNo 7 to
            // DBNull. Entries with no single matching MPNo are skipped.
            while (prjParams != "")
            {
                string token    = ilStandardLIB.StrUpToToken(ref prjParams, ";");
                string prmValue = ilStandardLIB.StrUpToToken(ref token, "=");

                DataRow[] prmRows = ProjectParameters.Select(string.Format("MPNo = {0}", prmValue));
                if (prmRows.Length == 1)
                    if (token != "")
                        prmRows[0]["MPValue"] = token;
                    else
                        prmRows[0]["MPValue"] = DBNull.Value;
            }
        }

        public override void SaveChanges()
        {
            string projParams = "";
            // Every row is written back, including rows whose value stayed unchanged from the
            // library default.
            foreach (DataRow prmRow in ProjectParameters.Rows)
                projParams = ilLIB.WriteToken(prmRow["MPNo"].ToString(), projParams, prmRow["MPValue"].ToString(), ";");
            
            // Converted with Num2Calc, the counterpart of the Num2View used when loading. This
            // must happen before base.SaveChanges so the updated column is included in the save.
            m_Dataset.Tables[0].Rows[0]["ProjMeasurementParams"] = ilLIB.Num2Calc(projParams);

            base.SaveChanges();
        }
    }
}
