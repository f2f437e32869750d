using System.Windows.Forms;

using ILVSLib;

namespace ObroRel
{
    /// <summary>
    /// Base of the controls that show a drawing (a sheet in its tab, an auxiliary drawing)
    /// </summary>
    public class DrngBaseUserControl : ilUserControl
    {
        // The Delete key deletes what the control has selected, when the control handles it
        protected virtual bool HandleDelete()
        {
            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete && HandleDelete())
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // The drawing control of a (re)loaded drawing: its command line shows the prompts, the drawing is drawn anew
        protected void InitVDControl(vdControls.vdFramedControl vdfc)
        {
            vdfc.SetLayoutStyle(vdControls.vdFramedControl.LayoutStyle.Commands, true);
            vdfc.BaseControl.ActiveDocument.Redraw(true);
        }
    }
}
