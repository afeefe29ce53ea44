/*
 * Maps PointF and RectangleF between logical and physical coordinates with one GDI+ Matrix:
 * physical applies the matrix and logical applies its inverse. Array overloads copy the input
 * before transforming, and single-point overloads wrap the point in a temporary array. The matrix
 * is held by reference and never disposed here. The parameterless constructor leaves it null, so
 * Transform must be set before any mapping.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class Transformer
    {
        private Matrix transform;

        public Transformer()
        {
        }

        public Transformer(Matrix transform)
        {
            this.transform = transform;
        }

        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }

        public PointF PointToPhysical(PointF point)
        {
            PointF[] arrPoint = new PointF[] { point };
            transform.TransformPoints(arrPoint);
            return arrPoint[0];
        }

        public PointF[] PointToPhysical(PointF[] points)
        {
            // Matrix.TransformPoints overwrites its array, so a copy keeps the caller's array
            // unchanged.
            points = points.Clone() as PointF[];
            transform.TransformPoints(points);
            return points;
        }

        public PointF PointToLogical(PointF point)
        {
            // The inverse is taken on a clone so the shared matrix is not altered.
            using (Matrix matrix = transform.Clone())
            {
                matrix.Invert();
                PointF[] arrPoint = new PointF[] { point };
                matrix.TransformPoints(arrPoint);
                return arrPoint[0];
            }
        }

        public PointF[] PointToLogical(PointF[] points)
        {
            using (Matrix matrix = transform.Clone())
            {
                matrix.Invert();
                points = points.Clone() as PointF[];
                matrix.TransformPoints(points);
                return points;
            }
        }

        public RectangleF RectangleToPhysical(RectangleF rect)
        {
            PointF[] points = new PointF[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom) };
            transform.TransformPoints(points);
            // Only two opposite corners are mapped, so under rotation the result is spanned by
            // those two points, not by all four.
            return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }

        public RectangleF RectangleToLogical(RectangleF rect)
        {
            PointF[] points = new PointF[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom) };
            using (Matrix matrix = transform.Clone())
            {
                matrix.Invert();
                matrix.TransformPoints(points);
            }
            return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }

    }
}
