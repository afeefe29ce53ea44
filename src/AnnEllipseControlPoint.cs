using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Represents a circular control point.
    /// </summary>
    [Serializable]
    public class AnnEllipseControlPoint : AnnRectangleControlPoint
    {
        /// <summary>
        /// Defines a circular control point.
        /// </summary>
        public AnnEllipseControlPoint()
        {
        }

        /// <summary>
        /// Initializes the control point from serialized data.
        /// </summary>
        protected AnnEllipseControlPoint(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        
        /// <summary>
        /// Create a graphics path for this control point.
        /// </summary>
        /// <param name="center">The center of the path in logical units.</param>
        /// <param name="converter">The unit converter to convert to display units.</param>
        /// <returns>The created graphics path.</returns>
        public override GraphicsPath GetGraphicsPath(AnnPoint center, AnnUnitConverter converter)
        {
            center = center.ConvertTo(converter, AnnUnit.Pixel);
            AnnSize sizePixel = Size.ConvertTo(converter, AnnUnit.Pixel);

            GraphicsPath graphicsPath = new GraphicsPath();
            // The same box as the rectangle handle, so the ellipse is inscribed and hit-testing
            // and bounds follow the ellipse.
            graphicsPath.AddEllipse(new RectangleF(center.X - sizePixel.Width / 2,
                center.Y - sizePixel.Height / 2, sizePixel.Width, sizePixel.Height));
            return graphicsPath;
        }
    }
}
