using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ILVSLib.Datastores;

namespace ObroRel
{
    // A named group of project items (measurements) kept in the project's database, so that a load can be limited to it
    // (MeasurementsLoadParams.MsrmntsGroupId = Id)
    public class ProjectGroup
    {
        private Datastore m_Datastore;

        public ProjectGroup(IProjectDomain proj, HostServices.ProjectHostServices.ProjectGroupAddParams prms)
        {
            m_Datastore = proj.Services.ProjectsHostServices.Datastore;
            // The next id is MAX+1. An empty table or a NULL maximum starts at 1. For example, a
            // maximum of 7 gives 8.
            DataTable dt = m_Datastore.CreateAndLoadDatatable("alcPMGroups", "SELECT MAX(GroupId) AS MaxId FROM alcPMGroups");
            Id = dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value ? 1 : Convert.ToInt32(dt.Rows[0][0]) + 1;
            // A null name is stored as empty, with quotes doubled. IsTemp is written as 1 or 0.
            m_Datastore.ExecScript(string.Format("INSERT INTO alcPMGroups (GroupId, GroupProjGID, GroupName, GroupType, GroupIsTemp) VALUES ({0}, '{1}', '{2}', {3}, {4})",
                Id, proj.ProjGID, (prms.Name ?? "").Replace("'", "''"), prms.GroupType, prms.IsTemp ? 1 : 0));
        }

        public int Id { get; private set; }

        // adds the items to the group; with clear the group holds only them
        public void AddItems(List<Guid> ids, bool clear)
        {
            StringBuilder sql = new StringBuilder();
            if (clear)
                sql.AppendFormat("DELETE FROM alcPMGroupItems WHERE GIGroupId = {0};", Id);
            // The HashSet drops duplicate ids. Without clear, each item is deleted before it is
            // inserted, so re-adding an item never leaves two rows.
            foreach (Guid id in new HashSet<Guid>(ids))
            {
                if (!clear)
                    sql.AppendFormat("DELETE FROM alcPMGroupItems WHERE GIGroupId = {0} AND GIItemGID = '{1}';", Id, id);
                sql.AppendFormat("INSERT INTO alcPMGroupItems (GIGroupId, GIItemGID) VALUES ({0}, '{1}');", Id, id);
            }
            // Empty ids without clear produce no SQL. With clear, the group is simply emptied.
            if (sql.Length > 0)
                m_Datastore.ExecScript(sql.ToString());
        }
    }
}
