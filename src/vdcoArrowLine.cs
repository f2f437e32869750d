using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace ObroRel {
    /// <summary>
    /// a line with an arrow head at its end point (the axes of a sheet's origin)
    /// </summary>
    public class vdcoArrowLine : vdLine {

        // for the document reader
        private vdcoArrowLine() {
        }

        public vdcoArrowLine(vdDocument doc) {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
        }

        /// <summary>
        /// the line and two strokes of a tenth of its length at 25 degrees to it
        /// </summary>
        public override vdRender.DrawStatus Draw(vdRender render) {
            if (ListStart(render))
                return render.StatusDraw;

            vdRender.DrawStatus stat = PrepareBeforeDraw(render);
            if (stat == vdRender.DrawStatus.Successed) {
                render.DrawLine(this, StartPoint, EndPoint);
                double len = StartPoint.Distance3D(EndPoint);
                // A line of zero length gives the head no direction, so only the line is drawn.
                if (len > 0) {
                    double ang = Math.Atan2(StartPoint.y - EndPoint.y, StartPoint.x - EndPoint.x);
                    double head = len / 10;
                    foreach (double a in new double[] { ang + Math.PI * 25 / 180, ang - Math.PI * 25 / 180 })
                        render.DrawLine(this, EndPoint, new gPoint(EndPoint.x + head * Math.Cos(a), EndPoint.y + head * Math.Sin(a), EndPoint.z));
                }
            }
            AfterDraw(render);
            if (ListEnd(render))
                stat = render.StatusDraw;
            return stat;
        }
    }
}
