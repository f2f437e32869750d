using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObroRel.Actions.Project;
using ObroRel.Main;
using ObroRel.Project;
using ObroRel.Utilities;
using Xunit;

namespace ObroRel.Tests
{
    public class WBSTests
    {
        static Form StartWithProject(out ProjectDomain proj)
        {
            TestEnv.StartServices();
            Form main = ViewMode.Init(Guid.NewGuid(), ProjectUISpec.uiNone, false);
            var dsSpec = exnServices.ExnAppServices.ExnDataStores.Proj;
            Guid projId = Guid.NewGuid();
            proj = new ProjectDomain(Guid.NewGuid(), dsSpec, projId, true);
            proj.Services.ProjectsHostServices.SetupNewProject(projId, dsSpec.Filename, "P1", "Project 1", null);
            HostServices.Notifications.NotificationsManager.SendNotification(new HostServices.ApplicationNotificationMessage(HostServices.ApplicationNotificationCode.ActivateProjDomain, proj));
            return main;
        }

        static void Click(Form f, string item)
        {
            var bm = (BarManager)f.GetType().GetField("bmWPs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            bm.Items[item].PerformClick();
        }

        [Fact]
        public void EditWBSAddsGroupAndWorkItemAndSavesThem()
        {
            ProjectDomain proj;
            Form main = StartWithProject(out proj);
            try
            {
                TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
                {
                    var wf = f as WBSEditFrm;
                    if (wf == null)
                        return DialogResult.OK;
                    Click(wf, "bbiAddGroup");
                    Click(wf, "bbiAddWP");
                    wf.tlWPs.FocusedNode.SetValue(wf.tlWPs.Columns.ColumnByName("tlcUnit"), "m2");
                    Click(wf, "bbiSave");
                    return DialogResult.None;
                });
                // opened again, the form shows the group with its work item under it
                string shown = null;
                TestEnv.WithDialogs(() => EditWBSAction.EditWBS(Guid.NewGuid(), proj, null), f =>
                {
                    var wf = f as WBSEditFrm;
                    var group = wf.tlWPs.Nodes[0];
                    Func<string, DevExpress.XtraTreeList.Columns.TreeListColumn> col = c => wf.tlWPs.Columns.ColumnByName(c);
                    shown = group.GetValue(col("tlcWPDescr")) + "/" + group.Nodes[0].GetValue(col("tlcWPDescr")) + " " + group.Nodes[0].GetValue(col("tlcUnit"));
                    return DialogResult.Cancel;
                });
                Assert.Equal("New group/New work item m2", shown);
            }
            finally
            {
                main.Dispose();
                exnServices.Terminate();
            }
        }
    }
}
