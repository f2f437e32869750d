/*
 * Loads, saves and unlocks the data of an action, with every call tied to the action's
 * OperationId. LoadData tries to lock each item of ActionItems through Services.CanLockData and
 * stops at the first refusal. It then loads all the items in Update mode if every lock was
 * granted, or in ReadOnly mode if one was refused. SaveChanges writes m_Dataset back only when the
 * data is locked; otherwise it shows the locked-data message with the name that CanLockData gave.
 * Subclasses supply ActionItems, ItemsCode and MethodsParams, and callers go through LoadData,
 * then SaveChanges, then ReleaseLocks.
 */
using System;
using System.Data;

using HostServices;
using ILVSLib;
using RsrcMngr;

namespace ObroRel.Actions
{
    // Base of the project and library actions: loads the action's items from its services, locking them for the
    // operation, saves the changes and releases the locks.
    public abstract class BaseAction
    {
        protected DataSet m_Dataset = null;
        protected bool m_DataLocked = false;
        /// <summary>
        /// Set by CanLockData through ref when a lock is refused, and shown by
        /// WarnIfDataNotEditable.
        /// </summary>
        protected string m_UserEditingData = "";

        protected BaseAction(Guid operationId)
        {
            // An empty id is replaced by a fresh one, so each action has its own id for loading,
            // saving and releasing locks.
            OperationId = operationId == Guid.Empty ? Guid.NewGuid() : operationId;
        }

        public Guid OperationId { get; }
        public virtual Services Services { get; set; }
        public DataSet Dataset { get { return m_Dataset; } }
        public bool DataLocked { get { return m_DataLocked; } }
        /// <summary>
        /// Read again on every loop pass and index. The base returns no items, so its LoadData
        /// checks nothing, keeps m_DataLocked true and loads in Update mode.
        /// </summary>
        public virtual DataItem[] ActionItems { get { return new DataItem[0]; } }
        /// <summary>
        /// A null array means every item is checked with a null code; otherwise it is indexed in
        /// step with ActionItems and must be at least as long.
        /// </summary>
        public virtual string[] ItemsCode { get { return null; } }
        public virtual object[] MethodsParams { get { return null; } }

        public virtual bool PerformAction(object prms)
        {
            throw new NotSupportedException(GetType().Name + " has no action to perform");
        }

        public virtual void LoadData()
        {
            m_DataLocked = true;
            // Stops at the first refusal. With three items where the second is refused, the third
            // is never checked and the data loads ReadOnly.
            for (int i = 0; i < ActionItems.Length && m_DataLocked; i++)
                m_DataLocked = Services.CanLockData(ActionItems[i], ItemsCode == null ? null : ItemsCode[i], ref m_UserEditingData);
            m_Dataset = Services.LoadData(OperationId, null, ActionItems, ItemsCode, MethodsParams, m_DataLocked ? ObjectUseMode.Update : ObjectUseMode.ReadOnly, null);
        }

        public virtual void SaveChanges()
        {
            // Without the locks nothing is saved; the user is told who is editing the data
            // instead.
            if (!m_DataLocked)
            {
                WarnIfDataNotEditable();
                return;
            }
            Services.SaveData(OperationId, m_Dataset);
        }

        public void ReleaseLocks()
        {
            // Releases every lock held under this action's OperationId.
            Services.ReleaseLocks(OperationId);
        }

        public void WarnIfDataNotEditable()
        {
            if (!m_DataLocked)
                ilLIB.MsgBox(string.Format(ResourceMngr.GetStrRsrc("DataAreLocked"), m_UserEditingData));
        }
    }
}
