/*
 * Adapts the PointF geometry of DrawingHelper to annotation points, lengths and rectangles, taking
 * the unit of each result from the first argument.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnDrawingHelper : DrawingHelper
    {
        public static float FindAngle(AnnPoint point1, AnnPoint point2)
        {
            return DrawingHelper.FindAngle(point1.ToPointF(), point2.ToPointF());
        }

        public static AnnLength FindLength(AnnPoint point1, AnnPoint point2)
        {
            return new AnnLength(DrawingHelper.FindLength(point1.ToPointF(), point2.ToPointF()), point1.Unit);
        }

        /// <summary>
        /// The angle is in degrees: 0 points along +X and 90 along +Y, so a start of (0,0), an
        /// angle of 90 and a length of 10 give about (0,10).
        /// </summary>
        public static AnnPoint FindPoint(AnnPoint startPoint, float angle, float length)
        {
            float xoffset = (float)Math.Cos(angle * Math.PI / 180) * length;
            float yoffset = (float)Math.Sin(angle * Math.PI / 180) * length;
            return new AnnPoint(startPoint.X + xoffset, startPoint.Y + yoffset, startPoint.Unit);
        }

        public static AnnRectangle FixRectangle(AnnRectangle rect)
        {
            return new AnnRectangle(DrawingHelper.FixRectangle(rect.ToRectangleF()), rect.Unit);
        }
    }
}
