/*
 * Shows three drawings on the tabs of a tab control that fills the form, each tab holding its own
 * framed drawing control built by AddPage. Assigning Original, Modified or Overlay copies the
 * given document into that control's own document through Show, then zooms and redraws it. The
 * getters return the control's document, not the object assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraTab;
using VectorDraw.Professional.vdObjects;
using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
    /// <summary>
    /// The drawings of a comparison, one tab each: the sheet's drawing, the drawing compared with it and their overlay
    /// </summary>
    public class DrawingsCompareFrm : ilForm
    {
        private vdControls.vdFramedControl vdfcOriginal, vdfcModified, vdfcOverlay;

        public vdDocument Original { get { return vdfcOriginal.BaseControl.ActiveDocument; } set { Show(value, vdfcOriginal); } }
        public vdDocument Modified { get { return vdfcModified.BaseControl.ActiveDocument; } set { Show(value, vdfcModified); } }
        public vdDocument Overlay { get { return vdfcOverlay.BaseControl.ActiveDocument; } set { Show(value, vdfcOverlay); } }

        public DrawingsCompareFrm(Guid operationId) : base(operationId)
        {
            Name = "DrawingsCompareFrm";
            // The title and tab captions come from string resources.
            Text = ResourceMngr.GetStrRsrc("DrawingsComparison");
            ClientSize = new Size(900, 620);
            StartPosition = FormStartPosition.CenterParent;
            XtraTabControl tcDrawings = new XtraTabControl { Name = "tcDrawings", Dock = DockStyle.Fill };
            vdfcOriginal = AddPage(tcDrawings, "Original");
            vdfcModified = AddPage(tcDrawings, "Modified");
            vdfcOverlay = AddPage(tcDrawings, "Overlay");
            Controls.Add(tcDrawings);
        }

        private static vdControls.vdFramedControl AddPage(XtraTabControl tc, string caption)
        {
            XtraTabPage page = tc.TabPages.Add();
            page.Text = ResourceMngr.GetStrRsrc(caption);
            // The control's name is built from the caption key, e.g. "vdfcOriginal".
            vdControls.vdFramedControl vdfc = new vdControls.vdFramedControl { Name = "vdfc" + caption, Dock = DockStyle.Fill };
            page.Controls.Add(vdfc);
            return vdfc;
        }

        // the control keeps a document of its own: another one is copied into it
        private static void Show(vdDocument doc, vdControls.vdFramedControl vdfc)
        {
            vdDocument shown = vdfc.BaseControl.ActiveDocument;
            // Null, or the control's own document, is not copied; the shown document is still
            // zoomed to its extents and redrawn.
            if (doc != null && doc != shown)
                doc.DuplicateDocument(shown);
            shown.ZoomExtents();
            shown.Redraw(true);
        }
    }
}
