/*
 * Edits a line through two handles: index 0 moves the start point and any other index moves the
 * end point. The moved point is converted into that endpoint's own unit. In extended mode it is
 * then snapped to 45-degree steps around the fixed end.
 */
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnLineEditDesigner : AnnEditDesigner
    {
        public override int ControlPointCount
        {
            get { return 2; }
        }
        
        public override AnnPoint[] ControlPointsLocation
        {
            get
            {
                AnnLineObject line = EditObject as AnnLineObject;
                return new AnnPoint[] {line.StartPoint, line.EndPoint};
            }
        }

        protected override void MoveControlPoint(int controlPointIndex, AnnPoint point)
        {
            AnnLineObject line = EditObject as AnnLineObject;
            // Only 0 selects the start; every other index falls through to the end point.
            if (0==controlPointIndex)
            {
                line.StartPoint = point.ConvertTo(UnitConverter, line.StartPoint.Unit);

                // The snap runs after the assignment, so it works on the already-converted point,
                // anchored at the end that did not move.
                if (UseExtendedMode)
                    line.StartPoint = SnapToAngle(line.EndPoint, line.StartPoint, 45.0f);
            }
                
            else
            {
                line.EndPoint = point.ConvertTo(UnitConverter, line.EndPoint.Unit);

                if (UseExtendedMode)
                    line.EndPoint = SnapToAngle(line.StartPoint, line.EndPoint, 45.0f);
            }
        }
    }
}
