/*
 * Describes toolbar buttons as plain data, turns them into DevExpress bar items, and places links
 * to them by button id on bars, popup menus and drop downs. AddToBarManager must run first. It
 * creates the items and records in a weak table which bar manager owns each bar, so that AddToBar
 * can later find the manager from the bar alone. Placing a link looks its item up by Id in the
 * manager and fills sub-menus and drop-down popups recursively. The children of an item that has
 * nowhere to hold them are flattened into the parent list instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DevExpress.XtraBars;

namespace ObroRel.Main
{
    /// <summary>
    /// Each value equals its DevExpress paint style, so AddToBarManager casts it straight across.
    /// </summary>
    public enum bbPaintStyle
    {
        Standard = BarItemPaintStyle.Standard
        , Caption = BarItemPaintStyle.Caption
        , CaptionGlyph = BarItemPaintStyle.CaptionGlyph
    }

    // a button whose type is not set is a plain button
    public enum bbType
    {
        /// <summary>
        /// Starts at 1, so 0, the value of a Type that was never set, matches no member.
        /// </summary>
        Text = 1
        , Check
        , SplitDropDown
    }

    /// <summary>
    /// A button that a panel adds to its bar manager
    /// </summary>
    public class BarButton
    {
        /// <summary>
        /// Weak keys let a disposed bar be collected without this table keeping it or its manager
        /// alive. AddToBarManager fills the table and ManagerOf reads it.
        /// </summary>
        private static ConditionalWeakTable<Bar, BarManager> m_BarManagers = new ConditionalWeakTable<Bar, BarManager>();

        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Caption { get; set; }
        public bbPaintStyle PaintStyle { get; set; }
        public bbType Type { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Creates the bar items of the buttons in the bar manager, each in the category named by the button
        /// </summary>
        public static void AddToBarManager(BarManager bm, BarButton[] buttons, ItemClickEventHandler itemClick)
        {
            foreach (Bar bar in bm.Bars)
            {
                // Remove comes before Add because ConditionalWeakTable.Add throws on a key that is
                // already present, which happens when AddToBarManager runs again for the same
                // manager.
                m_BarManagers.Remove(bar);
                m_BarManagers.Add(bar, bm);
            }

            foreach (BarButton button in buttons)
            {
                BarItem item;
                switch (button.Type)
                {
                    case bbType.Text: item = new BarSubItem(); break;
                    case bbType.Check: item = new BarCheckItem(); break;
                    // The split button gets an empty popup of its own; GetItem later fills it from
                    // a link's Items.
                    case bbType.SplitDropDown: item = new BarButtonItem { ButtonStyle = BarButtonStyle.DropDown, DropDownControl = new PopupMenu(bm) }; break;
                    default: item = new BarButtonItem(); break;
                }

                item.Id = button.Id;
                item.Name = button.Name;
                item.Caption = button.Caption ?? NameToCaption(button.Name);
                item.PaintStyle = (BarItemPaintStyle)button.PaintStyle;
                item.Tag = button.Tag;

                // Categories are looked up by name, and a missing one is created with a new Guid,
                // so buttons naming the same category share one category object.
                // MainCtrl.SetButtons enables items by this category name.
                BarManagerCategory categ = bm.Categories[button.Category];
                if (categ == null)
                {
                    categ = new BarManagerCategory(button.Category, Guid.NewGuid());
                    bm.Categories.AddRange(new BarManagerCategory[] { categ });
                }
                item.Category = categ;

                // The same handler, when given, is attached to every item created in this call.
                if (itemClick != null)
                    item.ItemClick += itemClick;

                bm.Items.Add(item);
            }
        }

        // a caption made of the item's name until the strings give one: "bbiDeleteX__Measurement" -> "Delete measurement"
        private static string NameToCaption(string name)
        {
            // Name must not be null. Example: "bbiNewProject" loses "bbi", contains no "__", gets
            // a space between "w" and "P", and ends as "New project". Any run of digits or X
            // letters just before "__" is dropped along with it.
            string s = Regex.Replace(name.StartsWith("bbi") ? name.Substring(3) : name, "[0-9X]*__", " ");
            s = Regex.Replace(s, "(?<=[a-z])(?=[A-Z])", " ");
            // An empty or one-letter result is returned as it is; otherwise only the first
            // character keeps its case.
            return s.Length < 2 ? s : s.Substring(0, 1) + s.Substring(1).ToLower();
        }

        /// <summary>
        /// Null for a bar that never went through AddToBarManager or whose entry has been
        /// collected.
        /// </summary>
        internal static BarManager ManagerOf(Bar bar)
        {
            BarManager bm;
            return m_BarManagers.TryGetValue(bar, out bm) ? bm : null;
        }
    }

    /// <summary>
    /// A link to a button (by its id) on a bar or a popup menu, with the links of its drop down
    /// </summary>
    public class ButtonLink
    {
        public int ButtonId { get; set; }
        public bool BeginGroup { get; set; }
        public ButtonLink[] Items { get; set; }

        public ButtonLink()
        {
        }

        public ButtonLink(int buttonId, bool beginGroup = false)
        {
            ButtonId = buttonId;
            BeginGroup = beginGroup;
        }

        /// <summary>
        /// Without an explicit manager, the one recorded by AddToBarManager is used. If there is
        /// none, GetItem finds nothing and no link is added.
        /// </summary>
        public static void AddToBar(Bar bar, List<ButtonLink> links, BarManager bm = null)
        {
            if (bm == null)
                bm = BarButton.ManagerOf(bar);
            List<LinkPersistInfo> infos = new List<LinkPersistInfo>();

            foreach (ButtonLink link in Expand(links, bm))
            {
                BarItem item = link.GetItem(bm);
                if (item != null)
                    infos.Add(new LinkPersistInfo(item, link.BeginGroup));
            }

            // Appends to the bar's links; links the bar already has stay.
            bar.LinksPersistInfo.AddRange(infos.ToArray());
        }

        /// <summary>
        /// popup.Manager is where the items are looked up, so it must be the manager that holds
        /// them.
        /// </summary>
        public static void AddToPopup(PopupMenu popup, List<ButtonLink> links)
        {
            foreach (ButtonLink link in Expand(links, popup.Manager))
            {
                BarItem item = link.GetItem(popup.Manager);
                if (item != null)
                    popup.AddItem(item).BeginGroup = link.BeginGroup;
            }
        }

        // the links, each followed by its own links when its item has no drop down to hold them (a check item)
        private static List<ButtonLink> Expand(List<ButtonLink> links, BarManager bm)
        {
            // Only one level is flattened: children added here are not expanded again, although
            // their own drop downs are still filled when GetItem runs on them.
            List<ButtonLink> res = new List<ButtonLink>();
            foreach (ButtonLink link in links)
            {
                res.Add(link);
                BarItem item = link.GetItem(bm);
                if (link.Items != null && !(item is BarSubItem) && !(item is BarButtonItem && (item as BarButtonItem).DropDownControl is PopupMenu))
                    res.AddRange(link.Items);
            }
            return res;
        }

        // finds the button's item and fills its drop down with the links' items
        private BarItem GetItem(BarManager bm)
        {
            // There is no break, so when several items share the Id the last one wins.
            BarItem item = null;
            if (bm != null)
                foreach (BarItem i in bm.Items)
                    if (i.Id == ButtonId)
                        item = i;

            if (item == null || Items == null)
                return item;

            BarSubItem subItem = item as BarSubItem;
            PopupMenu dropDown = item is BarButtonItem ? (item as BarButtonItem).DropDownControl as PopupMenu : null;

            // The drop down is cleared before it is filled. Expand and the callers both call
            // GetItem for the same link, so this rebuilds the list instead of adding the links
            // twice.
            if (subItem != null)
                subItem.ClearLinks();
            else if (dropDown != null)
                dropDown.ItemLinks.Clear();

            // Recursive: each child's GetItem fills that child's own drop down. The Items of a
            // child with no drop down add nothing here.
            foreach (ButtonLink link in Items)
            {
                BarItem subLinkItem = link.GetItem(bm);
                if (subLinkItem == null)
                    continue;
                if (subItem != null)
                    subItem.AddItem(subLinkItem).BeginGroup = link.BeginGroup;
                else if (dropDown != null)
                    dropDown.AddItem(subLinkItem).BeginGroup = link.BeginGroup;
            }

            return item;
        }
    }
}
