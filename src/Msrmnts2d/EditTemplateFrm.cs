/*
 * Shows an automatic-count template bitmap zoomed in a picture box and lets the user drag a red
 * selection rectangle over it with the left button. Reading Image maps that rectangle from
 * picture-box coordinates to template pixels and returns the cut-out part.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ILVSLib;
using RsrcMngr;

namespace ObroRel.Msrmnts2d
{
    // Trims the template of an automatic count: the user drags the part of the image to keep
    public class EditTemplateFrm : ilFormDialog
    {
        private Bitmap m_Template;
        private PictureBox pbTemplate;
        private Point m_Start;
        private Rectangle m_Selection = Rectangle.Empty;

        // the part of the template that was selected, or all of it
        public Bitmap Image
        {
            get
            {
                Rectangle r = Rectangle.Intersect(ToImage(m_Selection), new Rectangle(Point.Empty, m_Template.Size));
                // The selection is clipped to the bitmap. If the result is less than 2 pixels wide
                // or high, as after a plain click, the template itself is returned, not a copy.
                return r.Width > 1 && r.Height > 1 ? m_Template.Clone(r, m_Template.PixelFormat) : m_Template;
            }
        }

        public EditTemplateFrm(Guid operationId, Bitmap template) : base(operationId)
        {
            m_Template = template;
            Name = "EditTemplateFrm";
            Text = ResourceMngr.GetStrRsrc("SpecifyTemplate");
            FormBorderStyle = FormBorderStyle.Sizable;
            // The client area is at least 300 by 200; otherwise it is the template size plus 20
            // and 60 pixels.
            ClientSize = new Size(Math.Max(300, template.Width + 20), Math.Max(200, template.Height + 60));
            pbTemplate = new PictureBox { Name = "pbTemplate", Dock = DockStyle.Fill, Image = template, SizeMode = PictureBoxSizeMode.Zoom };
            pbTemplate.MouseDown += (s, e) => { m_Start = e.Location; m_Selection = Rectangle.Empty; };
            pbTemplate.MouseMove += (s, e) =>
            {
                if (e.Button != MouseButtons.Left) return;
                // Taking the min and max of both corners keeps width and height positive when
                // dragging up or left.
                m_Selection = Rectangle.FromLTRB(Math.Min(m_Start.X, e.X), Math.Min(m_Start.Y, e.Y), Math.Max(m_Start.X, e.X), Math.Max(m_Start.Y, e.Y));
                pbTemplate.Invalidate();
            };
            pbTemplate.Paint += (s, e) => { if (!m_Selection.IsEmpty) e.Graphics.DrawRectangle(Pens.Red, m_Selection); };
            Controls.Add(pbTemplate);
            pbTemplate.BringToFront();
            AdjustStandardButtonsPositions(true, true);
        }

        // a rectangle of the picture box in the pixels of the template (the image is zoomed to fit, centred)
        private Rectangle ToImage(Rectangle r)
        {
            if (r.IsEmpty) return r;
            // Example: a 200 by 100 box and a 100 by 100 template give scale 1 and offsets dx 50,
            // dy 0, so a selection at (60, 10) sized 20 by 20 becomes (10, 10) sized 20 by 20.
            float scale = Math.Min((float)pbTemplate.Width / m_Template.Width, (float)pbTemplate.Height / m_Template.Height);
            float dx = (pbTemplate.Width - m_Template.Width * scale) / 2, dy = (pbTemplate.Height - m_Template.Height * scale) / 2;
            return Rectangle.Round(new RectangleF((r.X - dx) / scale, (r.Y - dy) / scale, r.Width / scale, r.Height / scale));
        }
    }
}
