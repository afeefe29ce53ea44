namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Creates an <see cref="AnnPieObject"/> from the <see cref="AnnDrawDesigner.ObjectTemplate"/> by followings mouse down, move, and up events.
    /// </summary>
    public class AnnPieDrawDesigner : AnnRectangleDrawDesigner
    {
        /// <summary>
        /// Gets or sets the <see cref="AnnObject"/> that is copied to start a new
        /// drawing.
        /// </summary>
        public override AnnObject ObjectTemplate
        {
            get
            {
                // The start and sweep are reset on every read, so each clone is a full 0 to 360
                // pie. A template that is not a pie throws on pie.StartAngle.
                AnnPieObject pie = base.ObjectTemplate as AnnPieObject;
                pie.StartAngle = 0;
                pie.SweepAngle = 360;
                return pie;
            }
            set
            {
                base.ObjectTemplate = value;
            }
        }
    }
}
