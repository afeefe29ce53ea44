/*
 * Adds two angle handles ahead of the rectangle handles of AnnRectangleEditDesigner. Index 0 sits
 * on the start edge, index 1 on the end edge, and indices from 2 are shifted down by two and
 * passed to the base. Dragging an angle handle takes the angle from the pie's origin to the cursor
 * and keeps the other edge where it was.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnPieEditDesigner : AnnRectangleEditDesigner
    {
        public override int ControlPointCount
        {
            get { return 2+base.ControlPointCount; }
        }
        
        public override AnnPoint[] ControlPointsLocation
        {
            get
            {
                // The base handles go in from index 2, leaving slots 0 and 1 for the angle
                // handles.
                AnnPoint[] cp = new AnnPoint[base.ControlPointCount+2];
                base.ControlPointsLocation.CopyTo(cp, 2);
                AnnPieObject pie = EditObject as AnnPieObject;
                cp[0] = pie.GetPoint(pie.StartAngle);
                cp[1] = pie.GetPoint(pie.StartAngle+pie.SweepAngle);
                return cp;
            }
        }

        protected override void MoveControlPoint(int controlPointIndex, AnnPoint point)
        {
            if (controlPointIndex >= 2)
            {
                base.MoveControlPoint(controlPointIndex-2, point);
                return;
            }

            AnnPieObject pie = EditObject as AnnPieObject;
            AnnPoint pt = point.ConvertTo(UnitConverter, pie.Bounds.Unit);
            float angle = AnnDrawingHelper.FindAngle(pie.Origin, pt);
            float startAngle = pie.StartAngle;
            float endAngle = pie.StartAngle+pie.SweepAngle;
            if (controlPointIndex == 0)
                startAngle = angle;
            else
                endAngle = angle;
            // Example: start 30 and sweep 60 give an end of 90. Dragging handle 1 to 120 calls
            // SetAnglesFromStartAndEnd(30, 120).
            pie.SetAnglesFromStartAndEnd(startAngle, endAngle);
        }
    }
}
