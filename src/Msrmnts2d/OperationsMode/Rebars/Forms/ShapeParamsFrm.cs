/*
 * Adds a top-docked picture to the input-values form; without an image it stays the plain form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ILVSLib;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms
{
    // The parameters of a library shape with the shape's picture above them
    public class ShapeParamsFrm : ilInputValuesFrm
    {
        public ShapeParamsFrm(Guid operationId, List<ilNameValue> vals, Image shapeImage)
            : base(operationId, vals)
        {
            if (shapeImage == null)
                return;
            // The box is at most 240 pixels high, and Zoom fits the picture into it; a 600-pixel
            // image gets 240.
            PictureBox pbShape = new PictureBox() { Dock = DockStyle.Top, Height = Math.Min(shapeImage.Height, 240), Image = shapeImage, SizeMode = PictureBoxSizeMode.Zoom };
            Controls.Add(pbShape);
            // The form grows by the box so the value fields keep their room.
            Height += pbShape.Height;
        }
    }
}
