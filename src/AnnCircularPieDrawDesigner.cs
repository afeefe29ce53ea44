/*
 * Draws a pie annotation in two mouse stages, with the first left-button press point kept as the
 * pie's center. The first left press clones the template at that point, and mouse moves then set
 * the start angle and the radius. A second left press freezes the start angle, so later moves set
 * the end angle instead. A mouse release finishes the pie only after that second press. A press
 * with any other button cancels a pie that is in progress.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class AnnCircularPieDrawDesigner : AnnDrawDesigner
    {
        /// <summary>
        /// True from the first press until the second. While it is true, moves write StartAngle and
        /// MouseUp does nothing; once it is false, moves set the end angle and MouseUp finishes.
        /// </summary>
        private bool needFirstSide;
        /// <summary>
        /// Center of the pie, in logical units, taken from the first press. Every later move
        /// measures both angle and radius from this point.
        /// </summary>
        private AnnPoint startPoint;

        public override bool MouseDown(MouseEventArgs e)
        {
            bool handled = false;

            if (e.Button == MouseButtons.Left)
            {
                if (DrawObject == null)
                {
                    // The clone starts as a zero-size rectangle at the press point with both
                    // angles zero, so nothing shows until the cursor moves.
                    AnnPieObject newPie = ObjectTemplate.Clone() as AnnPieObject;
                    startPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                    newPie.Bounds = new AnnRectangle(startPoint, startPoint);
                    newPie.StartAngle = 0.0f;
                    newPie.SweepAngle = 0.0f;
                    StartWorking(newPie);

                    needFirstSide = true;
                    handled = true;
                }
                else
                {
                    // StartAngle keeps the last value a move gave it while needFirstSide was true.
                    needFirstSide = false;
                    handled = true;
                }
            }
            else
            {
                if (DrawObject != null)
                {
                    // A non-left press during drawing drops the unfinished pie. With no pie in
                    // progress the press is left unhandled.
                    Cancel();
                    handled = true;
                }
            }

            return handled;
        }

        public override bool MouseMove(MouseEventArgs e)
        {
            bool handled = false;
            if (DrawObject != null)
            {
                Rectangle oldRect = DrawObject.InvalidRectangle;
                AnnPieObject pie = DrawObject as AnnPieObject;

                AnnPoint point = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
                float angle = AnnDrawingHelper.FindAngle(startPoint, point);

                if (needFirstSide)
                    pie.StartAngle = angle;
                else
                {
                    // The start is held and the cursor angle becomes the end, so the sweep follows
                    // the cursor around the center.
                    pie.SetAnglesFromStartAndEnd(pie.StartAngle, angle);
                }

                AnnLength dist = AnnDrawingHelper.FindLength(startPoint, point);

                AnnSize dimension = new AnnSize(dist, dist);
                // Square bounds centered on startPoint with half-side dist. For example, center
                // (100,100) and dist 5 give (95,95)-(105,105).
                pie.Bounds = new AnnRectangle(startPoint - dimension, startPoint + dimension);

                // The union also repaints the area the previous frame covered, so no trace of the
                // smaller or differently angled pie is left behind.
                Working(Rectangle.Union(oldRect, DrawObject.InvalidRectangle));
                handled = true;
            }

            return handled;
        }

        public override bool MouseUp(MouseEventArgs e)
        {
            bool handled = false;
            // A release after only the first press is ignored, so drawing continues until the
            // second press and its release.
            if (DrawObject != null && !needFirstSide)
            {
                EndWorking();
                handled = true;
            }

            return handled;
        }
    }
}
