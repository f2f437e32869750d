/*
 * Holds the settings for comparing two drawings: origin, page, file path, image and vector
 * sensitivities, rotation, visible layers and a calibration scale. The constructor sets defaults
 * and zeroes the calibration points through ResetScale. SetScale records a reference segment and
 * its real length, then derives separate X and Y scale factors through CalcScale. Copy takes every
 * setting from another instance.
 */
using System;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Render;
using nmtxHost;
using exnServerHost;
using AForge.Imaging;

namespace ObroRel
{
    public class DrawingsComparisonParams
    {
        public DrawingsComparisonParams()
        {
            DrawingProps = new DrawingProperties();

            OriginX = 0;
            OriginY = 0;

            ResetScale();

            Rotation = 0;

            ImageComparisonSensitivity = 50;
            VectorComparisonSensitivity = 5;

            ImageFixedHeight = 768;
        }

        /// <summary>
        /// Start and end points are rebuilt through the gPoint constructor; all other members are
        /// plain assignments, so the source's points must not be null.
        /// </summary>
        public void Copy(DrawingsComparisonParams source)
        {
            OriginX = source.OriginX;
            OriginY = source.OriginY;

            CompareImages = source.CompareImages;

            PageNo = source.PageNo;
            DrawingPath = source.DrawingPath;

            ImageComparisonSensitivity = source.ImageComparisonSensitivity;
            VectorComparisonSensitivity = source.VectorComparisonSensitivity;

            ImageFixedHeight = source.ImageFixedHeight;

            Rotation = source.Rotation;

            StartPt = new gPoint(source.StartPt);
            EndPt = new gPoint(source.EndPt);
            ScaleLength = source.ScaleLength;
            ScaleX = source.ScaleX;
            ScaleY = source.ScaleY;

            DrawingProps = source.DrawingProps;
            VisibleLayers = source.VisibleLayers;
        }

        public double OriginX { get; set; }
        public double OriginY { get; set; }

        public int PageNo { get; set; }

        public string DrawingPath { get; set; }

        public bool CompareImages { get; set; }
        public int ImageFixedHeight { get; set; }
        public int ImageComparisonSensitivity { get; set; }
        public int VectorComparisonSensitivity { get; set; }

        public double Rotation { get; set; }

        public DrawingProperties DrawingProps { get; set; }
        public string VisibleLayers { get; set; }

        public gPoint StartPt { get; set; }
        public gPoint EndPt { get; set; }
        public double ScaleLength { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        /// <summary>
        /// Returns the real length divided by the drawn distance, e.g. 10 over 4 gives 2.5. It
        /// rounds to DrawingProps.ScaleDecimalsNo places, except that 2 becomes 4. A near-zero
        /// length returns 0.
        /// </summary>
        private double CalcScale(double scaleLength, gPoint startPoint, gPoint endPoint)
        {
            if (scaleLength.IsZero(1e-06))
                return 0;

            double xScale = scaleLength / Math.Abs(endPoint.Distance2D(startPoint));
            int decimals = (DrawingProps.ScaleDecimalsNo != 2) ? DrawingProps.ScaleDecimalsNo : 4;
            double scale = Math.Round(xScale, decimals);
            // A zero drawn distance yields infinity or NaN, which is replaced by the fixed value
            // 999.
            if (double.IsInfinity(scale) || double.IsNaN(scale)) scale = 999;
            return scale;
        }

        /// <summary>
        /// Splits the real length and the drawn segment into horizontal and vertical parts and
        /// scales each separately.
        /// </summary>
        public void SetScale(double scaleLength, gPoint startPt, gPoint endPt)
        {
            ScaleLength = scaleLength;
            StartPt = new gPoint(startPt);
            EndPt = new gPoint(endPt);

            double ang = StartPt.GetAngle(EndPt);
            double distance = Math.Abs(EndPt.Distance2D(StartPt));

            // Rounding to 9 places turns tiny cosine or sine residues into exact zeros.
            double w = Math.Abs(Math.Round(scaleLength * Math.Cos(ang), 9));
            gPoint endPoint = new gPoint(StartPt.x + Math.Round(distance * Math.Cos(ang), 9), StartPt.y);
            ScaleX = CalcScale(w, StartPt, endPoint);

            double h = Math.Abs(Math.Round(scaleLength * Math.Sin(ang), 9));
            endPoint = new gPoint(StartPt.x, StartPt.y + Math.Round(distance * Math.Sin(ang), 9));
            ScaleY = CalcScale(h, StartPt, endPoint);

            // For a purely horizontal or vertical segment, one axis yields 0 and takes the other
            // axis's factor.
            if (ScaleX.IsZero(1e-06)) ScaleX = ScaleY;
            else if (ScaleY.IsZero(1e-06)) ScaleY = ScaleX;
        }

        /// <summary>
        /// Only the points are reset; ScaleLength, ScaleX and ScaleY keep their values.
        /// </summary>
        public void ResetScale()
        {
            StartPt = new gPoint(0, 0, 0);
            EndPt = new gPoint(0, 0, 0);
        }

    }
}
