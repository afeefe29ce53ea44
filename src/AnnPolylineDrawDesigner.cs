/*
 * Draws a polyline with the mouse. The first left click starts a copy of the template holding a
 * fixed point and a trailing point that follows the cursor. Each later left click fixes the
 * trailing point and adds a new one, and any other button finishes or cancels the line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnPolylineDrawDesigner : AnnDrawDesigner
    {
        public override bool MouseDown(MouseEventArgs e)
        {
            bool handled = false;
            if (e.Button == MouseButtons.Left)
            {
                if (DrawObject == null)
                {
                    // Start
                    AnnPolylineObject polyline = this.ObjectTemplate.Clone() as AnnPolylineObject;
                    StartWorking(polyline);
                    // Both points are the same click: the first is the fixed start, and the second
                    // is the trailing point that MouseMove keeps replacing.
                    handled = AddPoint(e) && AddPoint(e);
                }
                else
                {
                    handled = AddPoint(e);
                }
            }
            else if (DrawObject != null)
            {
                // The count includes the trailing point, so fewer than three means only the start
                // was fixed, and the line is dropped.
                if ((this.DrawObject as AnnPolylineObject).Points.Count < 3)
                {
                    Cancel();
                }
                else
                {
                    EndWorking();
                }
                handled = true;
            }
            return handled;
        }

        public override bool MouseMove(MouseEventArgs e)
        {
            bool handled = false;
            if (DrawObject != null)
            {
                // The old area is read before the point moves, so the union repaints both the
                // previous and the new segment.
                Rectangle region = DrawObject.InvalidRectangle;
                ChangePoint(e);
                Working(Rectangle.Union(region, DrawObject.InvalidRectangle));
                handled = true;
            }
            return handled;
        }

        public override bool MouseUp(MouseEventArgs e)
        {
            bool handled = false;
            if (DrawObject != null)
            {
                handled = true;
            }
            return handled;
        }

        private bool AddPoint(MouseEventArgs e)
        {
            AnnPolylineObject polyline = this.DrawObject as AnnPolylineObject;
            AnnPoint point = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
            polyline.Points.Add(point);
            return true;
        }

        private bool ChangePoint(MouseEventArgs e)
        {
            AnnPolylineObject polyline = this.DrawObject as AnnPolylineObject;
            // This relies on the two points added at start, so the list is not empty while
            // drawing.
            polyline.Points.RemoveAt(polyline.Points.Count - 1);
            AddPoint(e);
            return true;
        }
    }
}
