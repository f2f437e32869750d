/*
 * Keeps a small thumbnail of the whole active layout in a picture box and links it both ways with
 * the main drawing view. UpdatePictureBox renders the thumbnail, and DrawRect paints a red
 * rectangle for the visible area at the cached PrevX/PrevY. A left click or drag turns that pixel
 * position, through CalcDCPixelSize and AerialRectHeight, into a new ViewCenter and ViewSize.
 * CalculatePictureCenter does the reverse, so UpdateAerialView can move the rectangle after the
 * view changes elsewhere. Rendering and view updates are skipped while m_PanBoxDisabled is set,
 * which it is from construction until SetZoomAndPan(true).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.ActionCollectionSpace;
using VectorDraw.Professional.CommandLine;
using VectorDraw.Professional.Constants;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;
using VectorDraw.Render;
using VectorDraw.Actions;

namespace ObroRel.Main
{
    public class DrawingAerialView
    {
        /// <summary>
        /// All controls and the document are read through this DocCtrl on each access, so the
        /// properties below follow whatever it currently holds.
        /// </summary>
        DocCtrl m_DocCtrl;
        vdDocument m_vdDoc
        {
            get { return m_DocCtrl.vdDoc; }
        }
        /// <summary>
        /// True hides the panel and makes the rendering, view-update and rectangle methods return
        /// at once.
        /// </summary>
        bool m_PanBoxDisabled { get; set; }

        vdControls.vdFramedControl m_vdCtrl
        {
            get { return m_DocCtrl.vdfcDoc; }
        }

        DevExpress.XtraEditors.PanelControl m_AerialViewPanel
        {
            get { return m_DocCtrl.pcAerialView; }
        }

        PictureBox m_AerialViewBox
        {
            get { return m_DocCtrl.pbAerialView; }
        }

        /// <summary>
        /// Centre of the red rectangle in picture box pixels, with y growing downward; -1 means not
        /// yet placed and stops DrawRect from drawing.
        /// </summary>
        int PrevX = -1;
        int PrevY = -1;

        /// <summary>
        /// Rectangle height set through UpdateDrawing; -1 means none is set, so AerialRectHeight
        /// reads the zoom trackbar instead.
        /// </summary>
        double fEditingAerialRectHeight = -1;

        public DrawingAerialView(DocCtrl docCtrl)
        {
            m_DocCtrl = docCtrl;
            Init();
        }

        void Init()
        {
            m_PanBoxDisabled = true;
            // Places the panel in the bottom right corner of its parent, inset by the system
            // scrollbar width and height.
            m_AerialViewPanel.Left = (m_AerialViewPanel.Parent.Width - m_AerialViewPanel.Width) - SystemInformation.VerticalScrollBarWidth;
            m_AerialViewPanel.Top = (m_AerialViewPanel.Parent.Height - m_AerialViewPanel.Height) - SystemInformation.HorizontalScrollBarHeight;
            // In DevMode the panel is lifted by the command line height plus 30 pixels.
            if (ILVSLib.ilLIB.DevMode) m_AerialViewPanel.Top -= (m_vdCtrl.CommandLine.Height + 30);
            m_AerialViewBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbAerialView_MouseClick);
            m_AerialViewBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbAerialView_MouseMove);
        }

        public void SetZoomAndPan(bool enable)
        {
            // The flag must change before UpdatePictureBox and DrawRect run, since both return at
            // once while it is set.
            m_PanBoxDisabled = !enable;
            m_AerialViewPanel.Visible = !m_PanBoxDisabled;
            UpdatePictureBox(false);
            DrawRect();
            m_vdCtrl.Refresh();
        }

        public void Resize()
        {
            // Only shrinks the panel to fit the drawing control and never grows it back.
            if (m_vdCtrl.Width < 0 || m_vdCtrl.Height < 0) return;
            if (m_AerialViewPanel.Width > m_vdCtrl.Width) m_AerialViewPanel.Width = m_vdCtrl.Width;
            if (m_AerialViewPanel.Height > m_vdCtrl.Height) m_AerialViewPanel.Height = m_vdCtrl.Height;
        }

        public void UpdatePictureBox(bool Clear)
        {
            //----------Draw the aerial view-----------------
            //-----------------------------------------------
            if (m_PanBoxDisabled) return;
            if (m_vdDoc == null) return;

            // A zero-area bitmap cannot be created, so a collapsed picture box skips rendering.
            if (m_AerialViewBox.Width * m_AerialViewBox.Height == 0) return;

            Box bbox;
            bbox = m_vdDoc.ActiveLayOut.Entities.GetBoundingBox(true, true);

            Image img;
            img = new Bitmap(m_AerialViewBox.Width, m_AerialViewBox.Height);
            Graphics g;
            g = Graphics.FromImage(img);

            // An empty drawing or Clear=true gives a blank thumbnail in the palette background
            // colour; otherwise the bounding box is taken into view coordinates and the layout is
            // rendered at the bitmap size.
            if (bbox.IsEmpty || Clear)
                g.Clear(m_vdDoc.Palette.Background);
            else
            {
                bbox.TransformBy(m_vdDoc.World2ViewMatrix);
                m_vdDoc.ActiveLayOut.RenderToGraphics(g, bbox, img.Width, img.Height);
            }
            m_AerialViewBox.Image = img;
            m_AerialViewBox.Update();

            // A fresh thumbnail resets the rectangle centre to the middle of the picture until the
            // next click or UpdateAerialView.
            PrevX = img.Width / 2;
            PrevY = img.Height / 2;
        }

        public void DoDrawAerialView(System.Windows.Forms.MouseEventArgs e)
        {
            //------------------------Draw Aerial View------------------
            //---------------------------------------------------------
            if (m_PanBoxDisabled) return;

            // The mouse position becomes the new rectangle centre, which later DrawRect and
            // UpdateDrawing calls reuse.
            PrevX = e.X;
            PrevY = e.Y;

            UpdateVdraw(m_vdDoc, PrevX, PrevY);
            DrawRect();
        }

        public void pbAerialView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                DoDrawAerialView(e);

        }

        public void pbAerialView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //drawrect and update vdraw pan and zoom position
            if (m_AerialViewBox.Image == null) UpdatePictureBox(false);
            // The thumbnail is built lazily on the first move over the box, and only a left-button
            // drag pans the view.
            if (e.Button != MouseButtons.Left) return;
            DoDrawAerialView(e);
        }

        /// <summary>
        /// Returns the rectangle height in picture pixels, inverted from the trackbar so that a
        /// higher zoom value gives a smaller rectangle. For example, with Minimum 10, Maximum 100
        /// and a value of 30, it returns 100 - 30 + 10 = 80. A null trackbar value is first set to
        /// Minimum, which then yields Maximum.
        /// </summary>
        int AerialRectHeight()
        {
            double aerialRectHeight = fEditingAerialRectHeight;
            if (aerialRectHeight == -1) //pan and zoom rectangle height not initialized
            {
                if (m_DocCtrl.beiZoomAndPan.EditValue == null)
                    m_DocCtrl.beiZoomAndPan.EditValue = ((DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar)m_DocCtrl.beiZoomAndPan.Edit).Minimum;
                aerialRectHeight = ILVSLib.ilLIB.s2d(m_DocCtrl.beiZoomAndPan.EditValue.ToString());
            }
            int rectHeight = (int)Math.Round(aerialRectHeight);
            rectHeight = ((DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar)m_DocCtrl.beiZoomAndPan.Edit).Maximum - rectHeight + ((DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar)m_DocCtrl.beiZoomAndPan.Edit).Minimum;
            return rectHeight;
        }

        private void UpdateVdraw(vdDocument aDoc, double x, double y)
        {
            //-----------Update the VectorDraw viewsize and viewcenter-----------------
            //-------------------------------------------------------------------------
            if (m_PanBoxDisabled) return;

            Box BBox = aDoc.ActiveLayOut.Entities.GetBoundingBox(true, false);
            double pX = x;
            // Picture box y grows downward while drawing y grows upward, so y is flipped before
            // the conversion.
            double pY = m_AerialViewBox.Height - y;
            gPoint Center = null;
            double pixelSize;
            pixelSize = CalcDCPixelSize(BBox, m_AerialViewBox.Width, m_AerialViewBox.Height, ref pX, ref pY, ref Center);
            aDoc.ActiveLayOut.ViewCenter = new gPoint(Center);
            // ViewSize is the rectangle height in pixels times the world size of one picture
            // pixel, so the main view shows the area under the rectangle.
            aDoc.ActiveLayOut.ViewSize = AerialRectHeight() * pixelSize;
            aDoc.Redraw(true);
        }

        /// <summary>
        /// Converts a picture box point (y up) into a world point in center and returns the world
        /// size of one picture pixel. The bounding box is fitted by its tighter axis, with two
        /// extra pixels of margin. For a 200 x 100 box and a 400 x 100 drawing, pSize = min(0.5, 1)
        /// = 0.5, availH = 200 + 4 = 204 and kmarg = 2.04. While disabled it returns 0 and leaves
        /// center null.
        /// </summary>
        private double CalcDCPixelSize(Box bbox, double width, double height, ref double pX, ref double pY, ref gPoint center)
        {
            //--FORMER BASED: Calculates the current World PixelSize
            //--NOW BASED   : (height + margin) / height = (AXIS + MARGIN) / AXIS ==> Calculates the ViewSize
            //---------------------------------------------------------------------
            if (m_PanBoxDisabled) { return 0; }

            double bboxHeight;
            double bboxWidth;
            double kx;
            double ky;
            double pSize;
            double margX;
            double margY;
            double kmarg;
            double availH;
            double minX;
            double minY;
            double maxX;
            double maxY;
            double devCenX;
            double devCenY;
            double pW;
            double pH;
            double wX;
            double wY;

            // A zero or negative extent is replaced by 1 so the scale divisions below never divide
            // by zero.
            bboxHeight = bbox.Height > 0 ? bbox.Height : 1;
            bboxWidth = bbox.Width > 0 ? bbox.Width : 1;
            kx = width / bboxWidth;
            ky = height / bboxHeight;
            pSize = Math.Min(kx, ky);

            //----------------------------------------------
            //--Now based on ViewSize / Screen Height calculation
            //----------------------------------------------

            //backwards calculation
            availH = height / pSize + 2 / pSize;
            kmarg = availH / height;
            margY = kmarg * height;
            margX = kmarg * width;

            //--Calculates the 4 corners of edited BB
            minX = 0 + bboxWidth / 2 + bbox.Left;
            minY = 0 + bboxHeight / 2 + bbox.Bottom;
            maxX = minX - margX / 2;
            maxY = minY - margY / 2;
            pW = minX + margX / 2;
            pH = minY + margY / 2;

            //--Calculates the diffs.
            devCenX = width / 2;
            devCenY = height / 2;
            wX = (pX - devCenX);
            wY = (pY - devCenY);

            // The pixel offset from the picture centre is scaled by kmarg around the box centre.
            // With kmarg 2.04, a click at pX 150 on a 200-wide box gives wX 50 and puts the centre
            // 102 units right of the box centre.
            center = new gPoint(minX + (wX * kmarg), minY + (wY * kmarg));

            return kmarg;
        }

        /// <summary>
        /// Inverse of CalcDCPixelSize: turns a world view centre into picture box pixels (y down)
        /// in pX and pY, using the same fit and margin. Instead of substituting 1 for a zero
        /// extent, it returns -1, -1, which DrawRect treats as no rectangle. While disabled, pX and
        /// pY are left unchanged.
        /// </summary>
        public void CalculatePictureCenter(Box bbox, double width, double height, ref double pX, ref double pY, gPoint center)
        {
            //--Calculates the AerialView coordinates by given vdraw input in AutoCAD space (pX and pY)

            //--Params: e.X, aerialviewbox.Height - e.Y, view.WorldSpace, View.Center

            //-----------------------------------------------------------------------
            if (m_PanBoxDisabled) return;

            double bboxHeight;
            double bboxWidth;
            double kx;
            double ky;
            double pSize;
            double margX;
            double margY;
            double kmarg;
            double availH;
            double minX;
            double minY;
            double maxX;
            double maxY;
            double devCenX;
            double devCenY;
            double pW;
            double pH;
            double wX;
            double wY;
            double newX;
            double newY;

            bboxHeight = bbox.Height;
            bboxWidth = bbox.Width;
            if (bboxHeight == 0 || bboxWidth == 0 || width == 0 || height == 0)
            {
                pX = -1;
                pY = -1;
            }
            else
            {
                kx = width / bboxWidth;
                ky = height / bboxHeight;

                pSize = Math.Min(kx, ky);

                availH = (height / pSize) + (2 / pSize);
                kmarg = availH / height;
                margY = kmarg * height;
                margX = kmarg * width;

                minX = 0 + (bboxWidth / 2) + bbox.Left;
                minY = 0 + (bboxHeight / 2) + bbox.Bottom;
                maxX = minX - (margX / 2);
                maxY = minY - (margY / 2);

                pW = minX + (margX / 2);
                pH = minY + (margY / 2);

                devCenX = width / 2;
                devCenY = height / 2;

                wX = (center.x - minX) / kmarg;
                wY = (center.y - minY) / kmarg;

                newX = wX + devCenX;
                newY = wY + devCenY;

                pX = newX;
                // The flip uses the picture box's own height, not the height argument.
                pY = m_AerialViewBox.Height - newY;
            }

        }

        /// <summary>
        /// Paints straight onto the picture box surface. The cached thumbnail is redrawn first to
        /// erase the previous rectangle, then a 2-pixel red rectangle is drawn around PrevX, PrevY.
        /// The rectangle is not stored in Image, so a repaint of the box removes it.
        /// </summary>
        public void DrawRect()
        {
            //-----draw red rectangle over the Aerial View picturebox (to the correct position)----
            //---------------------------------------------------------------------------------------
            if (m_PanBoxDisabled) return;
            if (m_AerialViewBox.Image == null) UpdatePictureBox(false);
            if (PrevX != -1 &&
                PrevY != -1 &&
                m_AerialViewBox.Height > 0 &&
                m_AerialViewBox.Width > 0)
            {
                int newHeight = AerialRectHeight();
                // The width follows the drawing control's aspect ratio using integer division: a
                // height of 80 on an 800 x 400 control gives a width of 160.
                int newWidth = newHeight * m_vdCtrl.BaseControl.Width / m_vdCtrl.BaseControl.Height;
                Rectangle rect = new Rectangle(new Point(PrevX - (newWidth / 2), PrevY - (newHeight / 2)), new Size(newWidth, newHeight));
                Graphics g = m_AerialViewBox.CreateGraphics();
                g.DrawImage(m_AerialViewBox.Image, new Point(0, 0));
                Pen pen = new Pen(Color.Red);
                pen.Width = 2;
                g.DrawRectangle(pen, rect);
                g.Dispose();
            }

        }

        public void UpdateAerialView()
        {
            // These locals shadow the fields, and the computed position is truncated to int when
            // copied into them.
            double PrevX = 0;
            double PrevY = 0;
            CalculatePictureCenter(m_vdDoc.ActiveLayOut.Entities.GetBoundingBox(true, false), m_AerialViewBox.Width, m_AerialViewBox.Height, ref PrevX, ref PrevY, m_vdDoc.ActiveLayOut.ViewCenter);
            this.PrevX = (int)PrevX;
            this.PrevY = (int)PrevY;
            DrawRect();
        }

        /// <summary>
        /// Applies a new rectangle height around the current rectangle centre: the view is
        /// recomputed from PrevX, PrevY as if clicked there, redrawn, and the rectangle repainted.
        /// The height is stored before the disabled check, so it still overrides the trackbar after
        /// enabling, until a call passes -1.
        /// </summary>
        public void UpdateDrawing(double editingAerialRectHeight)
        {
            fEditingAerialRectHeight = editingAerialRectHeight;
            if (m_PanBoxDisabled) return;
            Box BBox = m_vdDoc.ActiveLayOut.Entities.GetBoundingBox(true, false);
            double pX = PrevX;
            double pY = m_AerialViewBox.Height - PrevY;
            gPoint Center = null;
            double pixelSize;
            pixelSize = CalcDCPixelSize(BBox, m_AerialViewBox.Width, m_AerialViewBox.Height, ref pX, ref pY, ref Center);
            m_vdDoc.ActiveLayOut.ViewCenter = new gPoint(Center);
            m_vdDoc.ActiveLayOut.ViewSize = AerialRectHeight() * pixelSize;
            m_vdDoc.Redraw(true);
            DrawRect();
        }
    }


}
