/*
 * Edits a group object through eight handles on its bounding rectangle. Any handle drag gives one
 * factor, applied equally on both axes about the opposite point, and then raises OnScale. Corners
 * keep the aspect ratio; a side handle takes the factor from its single dimension.
 * ApplyTransformMode decides when the group's ApplyTransform runs: after every Working step, once
 * at EndWorking, or, for Never, not at all from this class.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnGroupEditDesigner : AnnEditDesigner
    {
        /// <summary>
        /// Defaults to applying the transform once, when editing ends.
        /// </summary>
        private AnnGroupEditDesignerApplyTransformMode applyTransformMode = AnnGroupEditDesignerApplyTransformMode.AfterEdit;
        
        public override int ControlPointCount
        {
            // Eight handles, matching the array in ControlPointsLocation and the cases in
            // MoveControlPoint.
            get { return 8; }
        }
        
        public override AnnPoint[] ControlPointsLocation
        {
            get
            {
                AnnGroupObject group = EditObject as AnnGroupObject;
                AnnRectangle r = group.BoundingRectangle;
                RectangleF rect = r.ToRectangleF();
                PointF center = new PointF((rect.Left+rect.Right)/2, (rect.Top+rect.Bottom)/2);
                // The order is left-top, right-top, right-bottom, left-bottom, then the left,
                // right, top and bottom midpoints; MoveControlPoint relies on these indices.
                return new AnnPoint[] 
                    {
                        new AnnPoint(rect.Left, rect.Top),
                        new AnnPoint(rect.Right, rect.Top),
                        new AnnPoint(rect.Right, rect.Bottom),
                        new AnnPoint(rect.Left, rect.Bottom),
                        new AnnPoint(rect.Left, center.Y),
                        new AnnPoint(rect.Right, center.Y),
                        new AnnPoint(center.X, rect.Top),
                        new AnnPoint(center.X, rect.Bottom)
                    };
            }
        }

        public virtual AnnGroupEditDesignerApplyTransformMode ApplyTransformMode
        {
            get { return applyTransformMode; }
            set { applyTransformMode = value; }
        }

        protected override bool Working(Rectangle rcInvalid)
        {
            // Runs on every drag step before the base repaint.
            if (applyTransformMode == AnnGroupEditDesignerApplyTransformMode.DuringEdit)
                (EditObject as AnnGroupObject).ApplyTransform();
            return base.Working(rcInvalid);
        }

        protected override bool EndWorking()
        {
            // Applied once, before the base finishes the operation.
            if (applyTransformMode == AnnGroupEditDesignerApplyTransformMode.AfterEdit)
                (EditObject as AnnGroupObject).ApplyTransform();
            return base.EndWorking();
        }

        protected override void MoveControlPoint(int controlPointIndex, AnnPoint point)
        {
            AnnGroupObject group = EditObject as AnnGroupObject;
            // Built before the group changes, from the same drag.
            AnnEditDesignerScaledEventArgs scaled = new AnnEditDesignerScaledEventArgs(controlPointIndex, point, group);
            AnnRectangle r = group.BoundingRectangle;
            // Converted with the designer's UnitConverter into the rectangle's unit. The event
            // args built above use the object's converter instead.
            AnnPoint p = point.ConvertTo(UnitConverter, r.Unit);
            float l = r.Left;
            float t = r.Top;
            float rr = r.Right;
            float b = r.Bottom;
            // Used by the corner cases to keep width over height.
            float ratio = (rr-l) / (b-t);   // ratio should be maintained.
            AnnPoint fixedPoint = new AnnPoint((l+rr)/2.0f, (t+b)/2.0f, r.Unit);

            float scaleRatio;

            switch (controlPointIndex) 
            {
                case 0: // Left-Top
                    l = p.X;
                    t = p.Y;
                    // Corner rule: if the dragged shape is wider than the ratio, the left edge is
                    // recomputed from the height, otherwise the top is recomputed from the width.
                    // For example, ratio 2 and height 80 give l = rr - 160.
                    if ((rr-l) / (b-t) > ratio)
                        l = rr - ratio*(b-t);
                    else
                        t = b - (rr-l)/ratio;
                    fixedPoint.X = rr;
                    fixedPoint.Y = b;
                    break;

                case 1: // Right-Top
                    rr = p.X;
                    t = p.Y;
                    if ((rr-l) / (b-t) > ratio)
                        rr = l + ratio*(b-t);
                    else
                        t = b - (rr-l)/ratio;
                    fixedPoint.X = l;
                    fixedPoint.Y = b;
                    break;

                case 2: // Right-Bottom
                    rr = p.X;
                    b = p.Y;
                    if ((rr-l) / (b-t) > ratio)
                        rr = l + ratio*(b-t);
                    else
                        b = t + (rr-l)/ratio;
                    fixedPoint.X = l;
                    fixedPoint.Y = t;
                    break;

                case 3: // Left-Bottom
                    l = p.X;
                    b = p.Y;
                    if ((rr-l) / (b-t) > ratio)
                        l = rr - ratio*(b-t);
                    else
                        b = t + (rr-l)/ratio;
                    fixedPoint.X = rr;
                    fixedPoint.Y = t;
                    break;
                case 4: // Left-Middle
                    l = p.X;
                    fixedPoint.X = rr;
                    break;

                case 5: // Right-Middle
                    rr = p.X;
                    fixedPoint.X = l;
                    break;

                case 6: // Middle-Top
                    t = p.Y;
                    fixedPoint.Y = b;
                    break;

                case 7: // Middle-Bottom
                    b = p.Y;
                    fixedPoint.Y = t;
                    break;
            }

            // A side handle moves only one edge, yet the factor is applied to both axes. For
            // example, dragging the top of a 100-tall group down to a height of 80 gives 0.8,
            // which also narrows it by the same factor.
            if (rr!=r.Right || l!=r.Left)
                scaleRatio = (rr-l) / (r.Right-r.Left);
            else
                scaleRatio = (b-t) / (r.Bottom-r.Top);
            // A side of zero length gives no factor, so a flat group is left as it is.
            if (float.IsNaN(scaleRatio) || float.IsInfinity(scaleRatio))
                return;

            // The anchor is mapped through the group's current Transform to physical coordinates
            // before scaling.
            AnnTransformer transformer = new AnnTransformer(UnitConverter, group.Transform);
            group.Scale(scaleRatio, scaleRatio, transformer.PointToPhysical(fixedPoint));
            // Raised only after the group has scaled; the early return above skips it.
            OnScale(scaled);
        }
    }
}
