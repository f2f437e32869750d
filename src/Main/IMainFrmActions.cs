/*
 * Two event handlers for bar items, taking the standard sender and event arguments.
 */
using DevExpress.XtraBars;
using System;

namespace ObroRel.Main
{
	public interface IMainFrmActions
	{
        void ItemClick (object sender, ItemClickEventArgs e);
        void GetItemData (object sender, EventArgs e);
    }
}
