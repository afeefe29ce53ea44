/*
 * Plane geometry helpers on GDI+ points and rectangles: the angle and distance between two points,
 * tidying rectangles, and wrapping a value into one cycle.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class DrawingHelper
    {
        /// <summary>
        /// Returns degrees from point1 to point2, between -180 and 180. For example, (0,0) to
        /// (0,10) gives 90, and identical points give 0.
        /// </summary>
        public static float FindAngle(PointF point1, PointF point2)
        {
            float x = point2.X - point1.X;
            float y = point2.Y - point1.Y;
            if (x == 0 && y == 0)
                return 0;
            return (float)(Math.Atan2(y, x) * 180 / Math.PI);
        }

        public static float FindLength(PointF point1, PointF point2)
        {
            float x = point2.X - point1.X;
            float y = point2.Y - point1.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Rounds to whole pixels and then grows one pixel on every side, so width and height each
        /// grow by 2.
        /// </summary>
        public static Rectangle GetBoundingRectangle(RectangleF rect)
        {
            Rectangle r = Rectangle.Round(rect);
            r.Inflate(1, 1);
            return r;
        }

        /// <summary>
        /// Swaps the edges of a rectangle with negative width or height, so left 10 and right 4
        /// become left 4 and right 10.
        /// </summary>
        public static RectangleF FixRectangle(RectangleF rect)
        {
            return RectangleF.FromLTRB(
                Math.Min(rect.Left, rect.Right),
                Math.Min(rect.Top, rect.Bottom),
                Math.Max(rect.Left, rect.Right),
                Math.Max(rect.Top, rect.Bottom));
        }

        public static Rectangle FixRectangle(Rectangle rect)
        {
            return Rectangle.FromLTRB(
                Math.Min(rect.Left, rect.Right),
                Math.Min(rect.Top, rect.Bottom),
                Math.Max(rect.Left, rect.Right),
                Math.Max(rect.Top, rect.Bottom));
        }

        public static float Normalize(float value, float cycle)
        {
            // IEEERemainder rounds the quotient to the nearest whole number, so 270 with a cycle
            // of 360 gives -90.
            value = (float)Math.IEEERemainder(value, cycle);
            if (value > cycle / 2)
                value -= cycle;
            else if (value < (-cycle / 2))
                value += cycle;
            return value;
        }
    }
}
