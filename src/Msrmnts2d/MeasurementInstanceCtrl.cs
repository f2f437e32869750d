/*
 * A user control for picking, editing and deleting the instances of a 2D measurement. Editors bind
 * to one working Instance object. When the user picks another instance, the working copy is saved
 * into the list entry of the old instance, then filled from the newly chosen one. Deletions only
 * remove list entries and queue ids until Data2Measurement writes descriptions, data and params to
 * the measurement rows and deletes the queued instances. Recalc records whether any save or delete
 * reported a change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using ILVSLib;
using HostServices;
using HostServices.Notifications;
using ObroRel.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using RsrcMngr;
using exnHost;
using InputParams;
using VectorDraw.Professional;
using Extensions;


namespace ObroRel.Msrmnts2d
{
    public partial class MeasurementInstanceCtrl : ilUserControl
    {
        private Instances m_Instances = null;
        /// <summary>
        /// Ids removed from the list but not yet from the measurement; they are applied in
        /// Data2Measurement.
        /// </summary>
        private List<int> m_InstancesDeleted = new List<int>();

        /// <summary>
        /// The single object the editors are bound to; instance values are copied in and out of it
        /// rather than rebinding.
        /// </summary>
        private Instance m_CurrentInstance = null;
        private Msrmnt2dFrm m_Msrmnt2dFrm = null;
        
        public MeasurementInstanceCtrl(Msrmnt2dFrm frm, int selectInstanceId)
        {
            InitializeComponent();
            // Without a form, only the designed layout exists and no data setup runs.
            if (frm == null)
                return;
            PrepareControls(null, null, "", false);
            Height = pnlInstanceDetails.Top + pnlInstanceDetails.Height;
            m_Msrmnt2dFrm = frm;
            Init(selectInstanceId);
            ilLIB.SetNumRegEx(this, @"", Num_EditValueChanging);
            // Reset after Init, so saves triggered while selecting the initial instance do not
            // count as changes.
            Recalc = false;
        }

        public bool Recalc { get; set; }

        public DataTable Params
        {
            get
            {
                return m_CurrentInstance.ParamsTbl;
            }
        }

        public int CurrentInstanceId
        {
            get
            {
                if (m_CurrentInstance == null)
                    ilLIB.ThrowExceptionSNH("Current Instance not defined");
                return m_CurrentInstance.Id;
            }
        }

        /// <summary>
        /// The lookup handler is attached before GoToInstance, so setting its value goes through
        /// the normal save/load path.
        /// </summary>
        private void Init(int selectInstanceId)
        {
            m_Instances = new Instances(m_Msrmnt2dFrm.Msrmnt);
            m_CurrentInstance = new Instance(m_Msrmnt2dFrm.Msrmnt);
            m_CurrentInstance.PropertyChanged += m_Instance_PropertyChanged;

            teDescr.DataBindings.Add("Text", m_CurrentInstance, "Descr");
            teHeightNum.DataBindings.Add("Text", m_CurrentInstance, "Height");
            teBlockValNum.DataBindings.Add("Text", m_CurrentInstance, "BlockVal");
            teWidthNum.DataBindings.Add("Text", m_CurrentInstance, "Width");
            teSlope.DataBindings.Add("Text", m_CurrentInstance, "SlopeAngle");
            teBaseOffsetNum.DataBindings.Add("Text", m_CurrentInstance, "BaseOffset");

            luInstances.Properties.ShowHeader = false;
            luInstances.Properties.DataSource = m_Instances.MsrmntInstances;
            luInstances.Properties.ValueMember = "Id";
            luInstances.Properties.DisplayMember = "DescrSign";
            luInstances.Properties.Columns.Add(new LookUpColumnInfo("DescrSign"));
            luInstances.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            luInstances.EditValueChanged += new EventHandler(luInstances_EditValueChanged);
            GoToInstance(selectInstanceId);

            // Types 2, 3 and 4 pick the length, area or volume label; any other type keeps the
            // designed text.
            if (m_Msrmnt2dFrm.Msrmnt.MSRMNTType == 2)
                lblBlockVal.Text = ResourceMngr.GetStrRsrc("CommonLength");
            else if (m_Msrmnt2dFrm.Msrmnt.MSRMNTType == 3)
                lblBlockVal.Text = ResourceMngr.GetStrRsrc("CommonArea");
            else if (m_Msrmnt2dFrm.Msrmnt.MSRMNTType == 4)
                lblBlockVal.Text = ResourceMngr.GetStrRsrc("CommonVolume");

            m_Msrmnt2dFrm.GetImages(cbImageName);
            cbImageName.Text = m_Msrmnt2dFrm.Msrmnt.MSRMNTLayer.XPropValStr("MSRMNTBlock4Count");
            // The size is parsed from the layer property into the input params before binding, so
            // the editor shows the stored value.
            m_Msrmnt2dFrm.m_Msrmnt2DInputParams.MarkBlockSize2d = ilLIB.s2d(m_Msrmnt2dFrm.Msrmnt.MSRMNTLayer.XPropValStr("MSRMNTBlock4CountSize"));
            teMarkBlockSizeNum.DataBindings.Add("Text", m_Msrmnt2dFrm.m_Msrmnt2DInputParams, "MarkBlockSize2d");

        }

        private void Num_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Rejects any new value containing a minus sign in editors using this handler, except
            // base offset, so e.g. "-5" typed into width is refused.
            e.Cancel = sender != teBaseOffsetNum && e.NewValue.ToString().Contains("-");
        }

        /// <summary>
        /// Data is a key=value string, e.g.
        /// "MeasurementGID=&lt;gid&gt;;InstanceId=3;Highlight=True".
        /// </summary>
        public void SetInstanceFigures(int instId, bool highlight)
        {
            SheetNotificationMessage ntf = new SheetNotificationMessage()
            {
                Code = DrawingNotificationCode.MeasurementSetInstanceFigures,
                ProjId = m_Msrmnt2dFrm.Msrmnt.Proj.ProjGID,
                SheetSpec = null,
                Data = String.Format("MeasurementGID={0};InstanceId={1};Highlight={2}",
                    m_Msrmnt2dFrm.Msrmnt.MSRMNTGID.ToString(),
                    instId,
                    highlight.ToString())
            };
            NotificationsManager.SendNotification(ntf);
        }

        private void SaveInstance()
        {
            // The save runs before the OR, so it always happens; once any save reports a change,
            // Recalc stays true.
            Recalc = m_Instances.SaveInstanceToList(m_CurrentInstance) || Recalc;
        }

        private void LoadInstance(int instId)
        {
            try
            {
                // Detached while values are copied in, so a Descr change during loading does not
                // save back mid-load; finally reattaches it even if the lookup throws.
                m_CurrentInstance.PropertyChanged -= m_Instance_PropertyChanged;
                m_CurrentInstance.GetInstanceValues(m_Instances.GetInstanceById(instId));
                m_Msrmnt2dFrm.UpdateMeasurementParams();
                SetInstanceFigures(instId, true);
            }
            finally
            {
                m_CurrentInstance.PropertyChanged += m_Instance_PropertyChanged;
            }

        }

        private void GoToInstance(int instId)
        {
            // With no instances, nothing is selected and the working copy stays unloaded.
            if (m_Instances.MsrmntInstances.Count == 0)
                return;
            // An unknown id, such as 0 after a delete, falls back to the first instance.
            Instance inst = m_Instances.GetInstanceById(instId, false);
            if (inst == null)
                inst = m_Instances.MsrmntInstances[0];
            // Setting EditValue raises the change handler when the value differs; the explicit
            // load also covers reselecting the current id.
            luInstances.EditValue = inst.Id;
            LoadInstance(inst.Id);
        }

        public void Data2Measurement()
        {
            try
            {
                // Saves pending edits first so the loop writes up-to-date values.
                SaveInstance();
                foreach (Instance inst in m_Instances.MsrmntInstances)
                {
                    DataRow instRow = m_Msrmnt2dFrm.Msrmnt.MeasurementInstanceRow(inst.Id, false);
                    instRow["MIDescr"] = inst.Descr;
                    instRow["MIData"] = inst.Data;
                    instRow["MIParams"] = inst.Params;
                }
                // Deletes run from highest id to lowest, e.g. queued 5, 2, 7 deletes 7, then 5,
                // then 2.
                m_InstancesDeleted.Sort();
                for (int i = m_InstancesDeleted.Count-1; i >= 0; i--)
                    m_Msrmnt2dFrm.Msrmnt.DeleteInstance(m_InstancesDeleted[i]);
            }
            catch
            {
                // On any failure this notification is sent and the original exception is rethrown.
                NotificationsManager.SendNotification(new SheetNotificationMessage(
                    DrawingNotificationCode.MeasurementFig2Data,
                    m_Msrmnt2dFrm.Msrmnt.Proj.ProjGID,
                    new SheetSpecNtfMsg() { DocCtrl = m_Msrmnt2dFrm.Msrmnt.MsrmntDocCtrl }));
                throw;
            }
        }

        private void m_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only description edits are pushed into the list at once; other fields are saved on
            // switching or in Data2Measurement.
            if (e.PropertyName == "Descr")
            {
                SaveInstance();
            }
        }

        private void luInstances_EditValueChanged(object sender, EventArgs e)
        {
            // The previous instance is saved before the working copy is overwritten by the newly
            // selected one.
            SaveInstance();
            int instId = (int)luInstances.EditValue;
            LoadInstance(instId);
            // Each editor and its label follow EnableParam; block value is enabled if any of
            // Length, Area or Volume applies.
            teHeightNum.Enabled = m_CurrentInstance.EnableParam(instId, "Height");
            lblHeight.Enabled = teHeightNum.Enabled;
            teWidthNum.Enabled = m_CurrentInstance.EnableParam(instId, "Width");
            lblWidth.Enabled = teWidthNum.Enabled;
            teBlockValNum.Enabled = m_CurrentInstance.EnableParam(instId, "Length") ||
                m_CurrentInstance.EnableParam(instId, "Area") ||
                m_CurrentInstance.EnableParam(instId, "Volume");
            lblBlockVal.Enabled = teBlockValNum.Enabled;
            teSlope.Enabled = m_CurrentInstance.EnableParam(instId, "Slope");
            lblSlope.Enabled = teSlope.Enabled;
            teBaseOffsetNum.Enabled = m_CurrentInstance.EnableParam(instId, "BaseOffset");
            lblBaseOffset.Enabled = teBaseOffsetNum.Enabled;
        }

        private void sbDeleteInstance_Click(object sender, EventArgs e)
        {
            // At least one instance must remain; with only one, a message is shown instead.
            if (m_Instances.MsrmntInstances.Count > 1)
            {
                int instId = (int)luInstances.EditValue;
                // Only the list entry goes now; the measurement's instance is deleted later in
                // Data2Measurement.
                m_Instances.MsrmntInstances.Remove(m_Instances.GetInstanceById(instId));
                m_InstancesDeleted.Add(instId);
                // Cleared before moving on, because the working copy's instance is no longer in
                // the list that SaveInstance looks up.
                m_CurrentInstance.ClearInstance();
                Recalc = true;
                GoToInstance(0);
            }
            else
                ilLIB.MsgBoxRsrc("OneInstanceRequired", false);
        }

    }
}
