/*
 * Keeps an undo history of entries, each an IAction or a nested ActionsList, with the newest at
 * the end. Add records an action's modified state before appending it and trims the oldest entry
 * beyond MaxItemsNo. Undo pops the newest entry and drains a nested list newest first. Each change
 * to Items sends the same update notification.
 */
using System;
using System.Collections.Generic;
using HostServices;
using HostServices.Notifications;
using ILVSLib;

namespace ObroRel.Actions.Actions
{
    public class ActionsList
    {
        /// <summary>
        /// This is the cap on held entries: the 51st Add removes index 0, so the count stays at 50.
        /// </summary>
        const int MaxItemsNo = 50;
                
        public static IAction CreateAction (Type action, object prms)
        {
            return System.Activator.CreateInstance (action, prms) as IAction;
		}

		public static ActionsList CreateActionList (Type action, object prms)
		{
			return System.Activator.CreateInstance (action, prms) as ActionsList;
		}
																
        public List<object> Items { get; set; }
        public bool HasItems => Items.Count > 0;

        public ActionsList ParentActionsList { get; set; }

        public ActionsList (ActionsList parentActionsList)
        {
            ParentActionsList = parentActionsList;
            // Clear gives Items its first list here, so Items is not null after construction; it
            // also sends the update notification.
            Clear ();
        }

        public void Clear ()
        {
            Items = new List<object> ();
            
            NotificationsManager.SendNotification (new ApplicationNotificationMessage (ApplicationNotificationCode.reeApplicationUpdateActionsList));
        }

        public void Add (object item, object info = null, bool checkItem = false)
        {
            if (item != null)
            {
                if (item is IAction)
                {
                    (item as IAction).StoreActionInfo (info, false);

                    // With checkItem set, an action whose HasChanges is false after storing its
                    // info is not added, and no notification is sent.
                    if (checkItem && !(item as IAction).HasChanges)
                        return;
                }

                Items.Add (item);

                // delete first item if number of items exceeds maximum
                if (Items.Count > MaxItemsNo)
                    DeleteLast ();

                NotificationsManager.SendNotification (new ApplicationNotificationMessage (ApplicationNotificationCode.reeApplicationUpdateActionsList));
            }
        }

        public void DeleteLast ()
        {
            if (Items.Count > 0)
            {
                Items.RemoveAt (0);

                NotificationsManager.SendNotification (new ApplicationNotificationMessage (ApplicationNotificationCode.reeApplicationUpdateActionsList));
            }
        }

        public void Undo (IUndoInfo undoInfo)
        {
            if (Items.Count == 0)
                return;

            try
            {
                var item = Items [Items.Count - 1];

                if (item is IAction)
                    (item as IAction).Undo (undoInfo);
                else if (item is ActionsList)
                    Undo (item as ActionsList, undoInfo);
                else
                    ilLIB.ThrowExceptionSNH ("Action item not defined");
            }
            finally
            {
                // This runs in finally so the newest entry is removed even when its undo throws;
                // the notification below is then skipped.
                Items.RemoveAt (Items.Count - 1);
            }

            NotificationsManager.SendNotification (new ApplicationNotificationMessage (ApplicationNotificationCode.reeApplicationUpdateActionsList));
        }

        private void Undo (ActionsList actions, IUndoInfo undoInfo)
        {
            // Each actions.Undo call removes one item in its finally block, so this loop ends, and
            // the inner entries are undone newest first.
            while (actions.Items.Count > 0)
            {
                actions.Undo (undoInfo);
            }
        }
    }
}
