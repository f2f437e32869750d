/*
 * A resizable dialog with a drawing control filling it; assigning SourceDrawing copies the given
 * document into the control's active document, zooms to its extents and redraws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VectorDraw.Professional.vdObjects;
using ILVSLib;
using RsrcMngr;

namespace ObroRel
{
    // Shows a drawing before it is added to the project
    public class PreviewDrawingFrm : ilFormDialog
    {
        private vdControls.vdFramedControl vdfcDrawing;

        public vdDocument SourceDrawing
        {
            set
            {
                vdDocument doc = vdfcDrawing.BaseControl.ActiveDocument;
                value.DuplicateDocument(doc);
                doc.ZoomExtents();
                doc.Redraw(true);
            }
        }

        public PreviewDrawingFrm(ProjectDomain proj) : base(proj.OperationId)
        {
            Name = "PreviewDrawingFrm";
            Text = ResourceMngr.GetStrRsrc("Preview");
            FormBorderStyle = FormBorderStyle.Sizable;
            ClientSize = new Size(800, 600);
            vdfcDrawing = new vdControls.vdFramedControl { Name = "vdfcDrawing", Dock = DockStyle.Fill };
            Controls.Add(vdfcDrawing);
            // Being at the front of the z-order, the filled control is laid out last and takes
            // only the space the form's other docked controls leave.
            vdfcDrawing.BringToFront();
            AdjustStandardButtonsPositions(true, false);
        }
    }
}
