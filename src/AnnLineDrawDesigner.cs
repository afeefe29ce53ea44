/*
 * Draws a line by following the mouse. A left press clones the template into a line whose two ends
 * both sit at the press point, then starts the base designer's drawing session. Each move during a
 * drawing sets the end point, snapping it in extended mode, and repaints the area. Releasing the
 * button ends the session, which adds the line to the container. A press with any other button
 * cancels a drawing that is in progress.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Creates draw a line object on the <see cref="AnnContainer"/>.
    /// </summary>
    public class AnnLineDrawDesigner : AnnDrawDesigner
    {
        /// <summary>
        /// Called for the left button to start a draw.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>True if event was handled.</returns>
        public override bool MouseDown(MouseEventArgs e)
        {
            bool handled = false;
            if ( e.Button == MouseButtons.Left )
            {
                AnnLineObject obj = ObjectTemplate.Clone() as AnnLineObject;
                obj.StartPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                // The line starts with zero length, so nothing visible is drawn until the first
                // move.
                obj.EndPoint = obj.StartPoint;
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
                // The old area is captured before the end point changes. The union passed to
                // Working then covers both positions, so the previous line is erased.
                Rectangle oldRectangle = DrawObject.InvalidRectangle;
                AnnLineObject obj = DrawObject as AnnLineObject;
                obj.EndPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                if ( UseExtendedMode )
                {
                    // The angle, measured in physical space, is rounded to a multiple of 45
                    // degrees and the length is kept. For example, 50° becomes round(50/45)·45 =
                    // 45°.
                    obj.EndPoint = SnapToAngle(obj.StartPoint, obj.EndPoint, 45);
                }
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
