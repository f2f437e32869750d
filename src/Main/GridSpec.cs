/*
 * Adds lines to a drawing on a layer named Grid: vertical lines across the region one step apart,
 * then horizontal lines. Each step is divided by the sheet's scale before it is used. Nothing is
 * drawn unless the document and region are set and both steps are positive.
 */
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Main
{
    // A grid of lines drawn over a region of a sheet, m_XStep and m_YStep apart in the sheet's measurement units
    public class GridSpec
    {
        public vdDocument m_Doc;
        public double m_XStep;
        public double m_YStep;
        public Box m_Region;

        public void BuildTheGrid(ProjectDomain proj)
        {
            if (m_Doc == null || m_Region == null || m_XStep <= 0 || m_YStep <= 0)
                return;
            DrawingProperties props = m_Doc.DrawingPropsOfSheet(proj);
            double dx = m_XStep / props.ScaleX(m_Doc);
            double dy = m_YStep / props.ScaleY(m_Doc);
            vdLayer layer = m_Doc.Layers.Add("Grid");
            // The extra thousandth of a step keeps the last line at the region's edge when
            // repeated addition leaves x slightly past Right. For example, a region from 0 to 10
            // with dx = 2 gives lines at 0, 2, 4, 6, 8 and 10.
            for (double x = m_Region.Left; x <= m_Region.Right + dx / 1000; x += dx)
                AddLine(layer, new gPoint(x, m_Region.Bottom, 0), new gPoint(x, m_Region.Top, 0));
            for (double y = m_Region.Bottom; y <= m_Region.Top + dy / 1000; y += dy)
                AddLine(layer, new gPoint(m_Region.Left, y, 0), new gPoint(m_Region.Right, y, 0));
        }

        private void AddLine(vdLayer layer, gPoint start, gPoint end)
        {
            vdLine line = new vdLine(m_Doc, start, end);
            line.Layer = layer;
            m_Doc.Model.Entities.AddItem(line);
        }
    }
}
