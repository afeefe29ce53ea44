/*
 * Works out, from a dragged control point, the uniform scale factor for an object and the physical
 * point it scales about. Indices 0-3 are the corners, clockwise from left-top, and 4-7 are the
 * left, right, top and bottom midpoints. A corner drag keeps the width-to-height ratio. A side
 * drag moves one edge, and the factor comes from that single dimension. The anchor is the opposite
 * corner or side, mapped through the object's Transform.
 */
using System;

namespace Ellalin.Metrology.Controls.Annotations 
{
    public class AnnEditDesignerScaledEventArgs : EventArgs 
    {
        private AnnObject obj;
        private float scaleFactor;
        private AnnPoint newCenter;

        /// <summary>
        /// All work happens here; the results are exposed read-only.
        /// </summary>
        public AnnEditDesignerScaledEventArgs(int controlPointIndex, AnnPoint point, AnnObject obj) 
        {
            this.obj = obj;
            AnnRectangle r = obj.BoundingRectangle;
            // The point is converted into the rectangle's unit so it can be compared with its
            // edges.
            AnnPoint p = point.ConvertTo(obj.UnitConverter, r.Unit);
            
            float l = r.Left;
            float t = r.Top;
            float rr = r.Right;
            float b = r.Bottom;
            // For example, a 200 by 100 rectangle gives ratio 2.
            float ratio = (rr-l) / (b-t);   // ratio should be maintained.
            // Starts at the center; each case moves it to the point opposite the dragged handle.
            // An index outside 0-7 leaves the rectangle unchanged and the center as anchor.
            AnnPoint fixedPoint = new AnnPoint((l+rr)/2.0f, (t+b)/2.0f, r.Unit);

            switch (controlPointIndex) 
            {
                case 0: // Left-Top
                    l = p.X;
                    t = p.Y;
                    // Example: rectangle (0,0)-(200,100), ratio 2, dragged to (50,20). The new
                    // 150x80 has ratio 1.875, which is not greater, so width wins and t = 100 -
                    // 150/2 = 25. When the ratio is greater, height wins and the left edge is
                    // recomputed.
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

            

            // The factor comes from width if a horizontal edge moved, otherwise from height. For
            // example, a width of 150 against 200 gives 0.75.
            if (rr!=r.Right || l!=r.Left)
                scaleFactor = (rr-l) / (r.Right-r.Left);
            else
                scaleFactor = (b-t) / (r.Bottom-r.Top);

            // The anchor is taken from logical to physical through the object's own Transform, so
            // it matches where the object is drawn.
            AnnTransformer transformer = new AnnTransformer(obj.UnitConverter, obj.Transform);
            newCenter = transformer.PointToPhysical(fixedPoint);
        }

        public float ScaleFactor {get {return scaleFactor;}}
        public AnnObject ScaledObject {get {return obj;}}
        public AnnPoint Center {get {return newCenter;}}
    }
}
