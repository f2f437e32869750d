/*
 * Finds, shows, hides and enables main-form bar items by their BarMngrItem, whose enum name serves
 * as the item's name. BarButtonExn takes that name as its Name, and GetItem looks it up in a bar
 * manager's Items. The other methods go through MainFrmOperations.MainFrmOps.GetBarItem.
 */
using DevExpress.XtraBars;
using ObroRel.Main;

namespace ObroRel.Utilities
{
    /// <summary>
    /// A panel button named after a bar manager item
    /// </summary>
    public class BarButtonExn : BarButton
    {
        private BarMngrItem m_Item = BarMngrItem.bbiNone;

        public BarMngrItem Item
        {
            get { return m_Item; }
            // Name follows Item so that a lookup by item.ToString() finds this button.
            set { m_Item = value; Name = value.ToString(); }
        }
    }

    /// <summary>
    /// Shows, hides, enables and finds the bar items of the main form by their BarMngrItem
    /// </summary>
    public static class BarMngr
    {
        public static BarItem GetItem(BarManager bm, BarMngrItem item)
        {
            return bm.Items[item.ToString()];
        }

        public static void SetBarItemVisibility(BarMngrItem item, bool visible)
        {
            BarItem barItem = MainFrmOperations.MainFrmOps.GetBarItem(item);
            // An item the main form does not have is ignored.
            if (barItem != null)
                barItem.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        public static void SetBarItemEnabled(BarMngrItem item, bool enabled)
        {
            BarItem barItem = MainFrmOperations.MainFrmOps.GetBarItem(item);
            if (barItem != null)
                barItem.Enabled = enabled;
        }

        public static bool IsVisible(BarMngrItem item)
        {
            BarItem barItem = MainFrmOperations.MainFrmOps.GetBarItem(item);
            // Visible means Always; a missing item reads as not visible here and as not enabled in
            // IsEnabled.
            return barItem != null && barItem.Visibility == BarItemVisibility.Always;
        }

        public static bool IsEnabled(BarMngrItem item)
        {
            BarItem barItem = MainFrmOperations.MainFrmOps.GetBarItem(item);
            return barItem != null && barItem.Enabled;
        }
    }
}
