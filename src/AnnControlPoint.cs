using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// A base class for all control points.
    /// </summary>
    [Serializable]
    public abstract class AnnControlPoint : AnnDrawable
    {
        /// <summary>
        /// Create a graphics path for this control point.
        /// </summary>
        /// <param name="center">The center of the path in logical units.</param>
        /// <param name="converter">The unit converter to convert to display units.</param>
        /// <returns>The created graphics path.</returns>
        public abstract GraphicsPath GetGraphicsPath(AnnPoint center, AnnUnitConverter converter);

        /// <summary>
        /// Control points take a pen and a brush but no font.
        /// </summary>
        protected AnnControlPoint() : base(true, true, false)
        {
        }

        protected AnnControlPoint(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public virtual bool HitTest(AnnPoint testPoint, AnnPoint center, AnnUnitConverter converter, int buffer)
        {
            using ( GraphicsPath graphicsPath = GetGraphicsPath(center, converter) )
            {
                // A hit is a point inside the filled shape or within buffer pixels of its outline;
                // the pen width 2*buffer extends buffer on each side.
                if ( graphicsPath.IsVisible(testPoint.ToPointF()) )
                    return true;

                using ( Pen pen = new Pen(Color.Black, 2 * buffer) )
                    if ( graphicsPath.IsOutlineVisible(testPoint.ToPointF(), pen) )
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Draw the control point with the graphics object.
        /// </summary>
        /// <param name="g">The graphics object to draw with.</param>
        /// <param name="center">The center of the control point in logical units.</param>
        /// <param name="converter">The display unit converter.</param>
        public void Draw(Graphics g, AnnPoint center, AnnUnitConverter converter)
        {
            using ( GraphicsPath graphicsPath = GetGraphicsPath(center, converter) )
            {
                // The brush is sized to the path bounds so gradients fit the handle.
                AnnRectangle bounds = new AnnRectangle(graphicsPath.GetBounds());
                if ( Brush != null )
                {
                    using ( Brush b = Brush.Create(converter, bounds) )
                    {
                        g.FillPath(b, graphicsPath);
                    }
                }
                if ( Pen != null )
                {
                    using ( Pen p = Pen.Create(converter) )
                    {
                        g.DrawPath(p, graphicsPath);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the bounding rectangle for this control point.
        /// </summary>
        /// <param name="center">The center of the control point in logical units.</param>
        /// <param name="converter">The display unit converter.</param>
        /// <returns>The bounding rectangle.</returns>
        public virtual AnnRectangle GetBoundingRectangle(AnnPoint center, AnnUnitConverter converter)
        {
            using ( GraphicsPath graphicsPath = GetGraphicsPath(center, converter) )
            using ( Matrix matrix = new Matrix() )
            {
                if ( Pen != null )
                {
                    using ( Pen p = Pen.Create(converter) )
                    {
                        // Passing the pen widens the bounds by the stroke width, so the outline is
                        // not clipped when the area is invalidated.
                        return new AnnRectangle(graphicsPath.GetBounds(matrix, p));
                    }
                }
                else
                {
                    return new AnnRectangle(graphicsPath.GetBounds(matrix));
                }
            }
        }

        /// <summary>
        /// Returns the rectangle that needs to be refreshed in the window area.
        /// </summary>
        /// <param name="center">The center of the control point in logical units.</param>
        /// <param name="converter">The display unit converter.</param>
        /// <returns>The window rectangle for the control point.</returns>
        public Rectangle GetInvalidRectangle(AnnPoint center, AnnUnitConverter converter)
        {
            RectangleF boundingRectangle = GetBoundingRectangle(center, converter).ToRectangleF();
            // Rounds the float bounds outward to whole pixels for Invalidate.
            return DrawingHelper.GetBoundingRectangle(boundingRectangle);
        }
    }
}
