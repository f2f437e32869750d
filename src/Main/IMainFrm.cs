/*
 * Contract for the main window: the tab container and current document control, the caption, icon
 * and picture settings, and the bar manager with its items.
 */
using System.Collections.Generic;
using DevExpress.XtraTab;
using System.Resources;
using static HostServices.Services;
using ILVSLib;
using DevExpress.XtraBars;
using VectorDraw.Professional.vdObjects;
using HostServices.ExceptionManagement;
using ObroRel.Utilities;
using ObroRel.Project;
using ObroRel.XtraTab;
using RsrcMngr;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.ServiceModel;
using ILStandardLIB;

namespace ObroRel.Main
{
	public interface IMainFrm
	{
        toXtraTab DocsContainer { get; }
        DocCtrl CurDocCtrl { get; }

        void SetFormCaption (string caption);
        void SetFormIcon (System.Drawing.Icon icon);
        void SetFormPicture (bool isVisible);

        DevExpress.XtraEditors.PictureEdit PictureEdit { get; }
        List<BarItem> BarItems { get; }
        DevExpress.XtraBars.BarManager BarManager { get; }
        /// <summary>
        /// The resource manager, resource container name and large-image flag have defaults, so a
        /// caller may pass only the bar manager.
        /// </summary>
        void PrepareControls (BarManager bm, ResourceManager RsrcManager = null, string rsrcAuxContainers = null, bool loadLargeImages = false);
        bool LayoutRestoredFromRegistry { get; set; }
	}
}
