/*
 * Adds units to Transformer for AnnPoint and AnnRectangle. Each point is converted to pixels,
 * passed through the matrix (or its inverse for the logical direction), and then converted back to
 * its own unit. Rectangles map only two corners, so under rotation the result spans those two
 * points rather than enclosing the whole rotated shape. The inverse is always taken on a clone,
 * leaving Transform as it was.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnTransformer : Transformer
    {
        private AnnUnitConverter converter;

        /// <summary>
        /// Transform is left unset; it must be assigned before any mapping.
        /// </summary>
        public AnnTransformer(AnnUnitConverter converter)
        {
            this.converter = converter;
        }
        public AnnTransformer(AnnUnitConverter converter, Matrix transform)
            : base(transform)
        {
            this.converter = converter;
        }

        public AnnUnitConverter UnitConverter
        {
            get { return converter; }
            set { converter = value; }
        }

        public AnnPoint[] PointToPhysical(AnnPoint[] points)
        {
            // The matrix is used directly; TransformPoints fills new arrays, so the caller's
            // points are left unchanged.
            return TransformPoints(points, Transform);
        }

        public AnnPoint PointToPhysical(AnnPoint point)
        {
            return PointToPhysical(new AnnPoint[] {point})[0];
        }

        public AnnPoint[] PointToLogical(AnnPoint[] points)
        {
            // The clone is inverted and disposed here, so the shared matrix keeps its forward
            // form.
            using (Matrix matrix = Transform.Clone())
            {
                matrix.Invert();
                return TransformPoints(points, matrix);
            }
        }

        public AnnPoint PointToLogical(AnnPoint point)
        {
            return PointToLogical(new AnnPoint[] {point})[0];
        }

        public AnnRectangle RectangleToPhysical(AnnRectangle rect)
        {
            AnnPoint[] points = new AnnPoint[] {new AnnPoint(rect.Left, rect.Top, rect.Unit), new AnnPoint(rect.Right, rect.Bottom, rect.Unit)};
            points = TransformPoints(points, Transform);
            return new AnnRectangle(RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y), rect.Unit);
        }

        public AnnRectangle RectangleToLogical(AnnRectangle rect)
        {
            AnnPoint[] points = new AnnPoint[] {new AnnPoint(rect.Left, rect.Top, rect.Unit), new AnnPoint(rect.Right, rect.Bottom, rect.Unit)};
            using (Matrix matrix = Transform.Clone())
            {
                matrix.Invert();
                points = TransformPoints(points, matrix);
            }
            return new AnnRectangle(RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y), rect.Unit);
        }

        private AnnPoint[] TransformPoints(AnnPoint[] points, Matrix matrix)
        {
            // The matrix works in pixels, so every point is converted to pixels first.
            PointF[] arrPoints = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
                arrPoints[i] = points[i].ConvertTo(converter, AnnUnit.Pixel).ToPointF();

            matrix.TransformPoints(arrPoints);

            AnnPoint[] annPoints = new AnnPoint[ points.Length ];
            for ( int i = 0 ; i < points.Length ; i++ )
                annPoints[ i ] = new AnnPoint( arrPoints[ i ] ).ConvertTo( converter, points[ i ].Unit );

            return annPoints;
        }
    }
}
