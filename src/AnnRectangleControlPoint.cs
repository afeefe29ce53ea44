using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Defines a rectangular control point.
    /// </summary>
    [Serializable]
    public class AnnRectangleControlPoint : AnnControlPoint
    {
        private const string SizeName = "Size";
        private AnnSize size;

        /// <summary>
        /// Defines a rectangular control point.
        /// </summary>
        public AnnRectangleControlPoint()
        {
        }

        protected AnnRectangleControlPoint(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The name Size is shared with GetObjectData; renaming it breaks data already stored.
            size = (AnnSize)info.GetValue(SizeName, typeof(AnnSize));
        }

        /// <summary>
        /// Gets or sets the rectangle area.
        /// </summary>
        public AnnSize Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Create a graphics path for this control point.
        /// </summary>
        /// <param name="center">The center of the path in logical units.</param>
        /// <param name="converter">The unit converter to convert to display units.</param>
        /// <returns>The created graphics path.</returns>
        public override GraphicsPath GetGraphicsPath(AnnPoint center, AnnUnitConverter converter)
        {
            // Only the center is converted; the handle size is in its own unit, so its pixel size
            // does not depend on the annotation position.
            center = center.ConvertTo(converter, AnnUnit.Pixel);
            AnnSize sizePixel = size.ConvertTo(converter, AnnUnit.Pixel);

            GraphicsPath graphicsPath = new GraphicsPath();
            // Centered on center; a 6x6 handle at (10,10) covers 7..13 on each axis.
            graphicsPath.AddRectangle( new RectangleF(center.X - sizePixel.Width / 2,
                center.Y - sizePixel.Height / 2, sizePixel.Width, sizePixel.Height) );
            return graphicsPath;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Size is written before the base fields, but since entries are named, the order does
            // not matter.
            info.AddValue(SizeName, size, typeof(AnnSize));
            base.GetObjectData(info, context);
        }
    }
}
