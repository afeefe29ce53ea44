/*
 * Draws a rectangle between a fixed press point and the moving cursor. A left press clones the
 * template, gives it zero-size bounds at the press point and starts drawing. Each move rebuilds
 * the bounds from the anchor to the cursor and repaints the union of the old and new areas.
 * Release ends the session and adds the object, and a non-left press cancels it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Creates an <see cref="AnnRectangleObject"/> from the <see cref="AnnDrawDesigner.ObjectTemplate"/> by followings mouse down, move, and up events.
    /// </summary>
    public class AnnRectangleDrawDesigner : AnnDrawDesigner
    {
        /// <summary>
        /// The anchor corner is kept across moves, because the bounds are rebuilt from it on every
        /// move rather than adjusted.
        /// </summary>
        private AnnPoint startPoint;
        public override bool MouseDown(MouseEventArgs e)
        {
            bool handled = false;
            if ( e.Button == MouseButtons.Left )
            {
                AnnRectangleObject obj = ObjectTemplate.Clone() as AnnRectangleObject;
                startPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                obj.Bounds = new AnnRectangle(startPoint, startPoint);
                StartWorking(obj);
                handled = true;
            }
            else if ( DrawObject != null )
            {
                Cancel();
                handled = true;
            }
            return handled;
        }

        public override bool MouseMove(MouseEventArgs e)
        {
            bool handled = false;
            if ( DrawObject != null )
            {
                Rectangle oldRectangle = DrawObject.InvalidRectangle;
                AnnRectangleObject obj = DrawObject as AnnRectangleObject;
                AnnPoint endPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                if ( UseExtendedMode )
                {
                    // The shorter offset decides the size of a square. For example, a start of
                    // (0,0) and an end of (10,4) give (4,4). If either offset is zero, the end
                    // collapses onto the start.
                    endPoint = AnnDesigner.SnapToDiagonal(startPoint, endPoint);
                }
                obj.Bounds = new AnnRectangle(startPoint, endPoint);
                Working(Rectangle.Union(oldRectangle, DrawObject.InvalidRectangle));
                handled = true;
            }
            return handled;
        }

        public override bool MouseUp(MouseEventArgs e)
        {
            bool handled = false;
            if ( DrawObject != null )
            {
                EndWorking();
                handled = true;
            }
            return handled;
        }
    }
}
