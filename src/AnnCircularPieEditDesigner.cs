/*
 * Lets the user reshape a pie annotation through six handles. Two sit two thirds of the way out
 * along the start and end edges, two on the arc end points, one on the arc middle and one on the
 * centre. Dragging a handle becomes new angles, a new radius or a new centre. The pie's bounds are
 * then rebuilt as a square around the centre whose half-side is the radius.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnCircularPieEditDesigner : AnnEditDesigner
    {
        public override int ControlPointCount
        {
            get
            {
                return 6;
            }
        }

        public override AnnPoint[] ControlPointsLocation
        {
            get
            {
                // The order must match the cases in MoveControlPoint: even indices 0 and 2 edit
                // the start angle, odd 1 and 3 the end angle, 4 is the arc middle and 5 the
                // centre.
                AnnPoint[] points = new AnnPoint[ControlPointCount];
                AnnPieObject circularPie = EditObject as AnnPieObject;
                AnnPoint origin = circularPie.Origin;
                AnnPoint start = circularPie.GetPoint(circularPie.StartAngle);
                AnnPoint end = circularPie.GetPoint(circularPie.StartAngle + circularPie.SweepAngle);
                float f = 2.0f / 3.0f;
                points[0] = BlendPoints(origin, start, f);
                points[1] = BlendPoints(origin, end, f);
                points[2] = start;
                points[3] = end;
                points[4] = circularPie.GetPoint(circularPie.StartAngle + circularPie.SweepAngle / 2.0f);

                points[5] = origin;

                return points;
            }
        }

        protected override void MoveControlPoint(int controlPointIndex, AnnPoint point)
        {
            AnnPieObject circularPie = this.EditObject as AnnPieObject;
            // The drag point is converted into the pie's own unit, so angles and radius are
            // measured in the same space as Origin.
            AnnPoint convertedPoint = point.ConvertTo(this.UnitConverter, circularPie.Bounds.Unit);
            AnnPoint origin = circularPie.Origin;
            if (controlPointIndex < 4)
            {
                float angle = AnnDrawingHelper.FindAngle(origin, convertedPoint);
                float startAngle = circularPie.StartAngle;
                float endAngle = circularPie.StartAngle + circularPie.SweepAngle;
                if (controlPointIndex % 2 == 0)
                {
                    startAngle = angle; // first point
                }
                else
                {
                    endAngle = angle; // second point
                }
                circularPie.SetAnglesFromStartAndEnd(startAngle, endAngle);
                // Handles 0 and 1 only change an angle. Handles 2 and 3 fall through, so the drag
                // distance also becomes the new radius.
                if (controlPointIndex < 2)
                {
                    return;
                }
            }
            else
            {
                if (controlPointIndex == 5)
                {
                    // When the centre moves, the old arc middle stays the reference: the new
                    // radius is the distance to it, and the pie turns so its middle faces it.
                    origin = convertedPoint;
                    convertedPoint = circularPie.GetPoint(circularPie.StartAngle + circularPie.SweepAngle / 2.0f);
                }
                float angle = AnnDrawingHelper.FindAngle(origin, convertedPoint);
                circularPie.StartAngle = angle - circularPie.SweepAngle / 2.0f; // keep current sweep angle
            }
            // Example: origin (10,10) and a drag distance of 5 give bounds from (5,5) to (15,15).
            AnnLength length = AnnDrawingHelper.FindLength(origin, convertedPoint);
            AnnSize size = new AnnSize(length, length);
            circularPie.Bounds = new AnnRectangle(origin - size, origin + size);
        }

        /// <summary>
        /// Linear blend: fraction 0 gives point1 and 1 gives point2, so origin (0,0), start (30,0)
        /// and 2/3 give (20,0). The result takes point1's unit, and point2 is not converted.
        /// </summary>
        protected static AnnPoint BlendPoints(AnnPoint point1, AnnPoint point2, float fraction)
        {
            float f1 = 1.0f - fraction;
            float f2 = fraction;
            return new AnnPoint(
                f1 * point1.X + f2 * point2.X,
                f1 * point1.Y + f2 * point2.Y,
                point1.Unit);
        }
    }
}
