using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// A base class for draw designs.  Draw designers are used when the user wants to draw
    /// a new object.
    /// </summary>
    public abstract class AnnDrawDesigner : AnnDesigner
    {
        private AnnObject objectTemplate;

        /// <summary>
        /// Gets or sets the <see cref="AnnObject"/> that is copied to start a new
        /// drawing.
        /// </summary>
        public virtual AnnObject ObjectTemplate
        {
            get { return objectTemplate; }
            set { objectTemplate = value; }
        }

        /// <summary>
        /// See <see cref="OnDraw(AnnDesignerOperationStatus)"/>.
        /// </summary>
        public event EventHandler<AnnDrawDesignerEventArgs> Draw;
        
        /// <summary>
        /// Called when an action occurs on the designer.
        /// </summary>
        private void OnDraw(AnnDesignerOperationStatus operationStatus)
        {
            // Passes the current drawObject, so this must be called before drawObject is cleared.
            OnDraw(new AnnDrawDesignerEventArgs(drawObject, operationStatus));
        }
        
        /// <summary>
        /// Called when an action occurs on the designer.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        protected void OnDraw(AnnDrawDesignerEventArgs e)
        {
            if ( Draw != null )
            {
                Draw(this, e);
            }
        }

        private AnnObject drawObject;
        private bool isWorking;

        /// <summary>
        /// Gets the <see cref="AnnObject"/> that is being drawn.
        /// </summary>
        public virtual AnnObject DrawObject
        {
            get { return drawObject; }
            set { drawObject = value; }
        }

        /// <summary>
        /// Starts drawing the specified <see cref="AnnObject"/>.
        /// </summary>
        /// <param name="obj">The object to draw.</param>
        /// <returns>True if the start operation was successful, otherwise False.</returns>
        public virtual bool StartWorking(AnnObject obj)
        {
            // Only one drawing runs at a time; a second start while working is refused and obj is
            // not taken.
            if ( isWorking )
                return false;
            isWorking = true;
            drawObject = obj;
            // The container is attached before hooking and clipping, because drawing and the clip
            // rectangle both depend on it.
            drawObject.Container = Container;
            HookContainer(true);
            // ClipCursorRectangle reads Container and Owner, so both must be set before a drawing
            // starts.
            StartClipCursor(ClipCursorRectangle);
            OnDraw(AnnDesignerOperationStatus.Start);
            return true;
        }

        /// <summary>
        /// Called during drawing of an object.
        /// </summary>
        /// <param name="rect">The rectangle that should be refreshed in the <see cref="AnnCanvasControl"/>.</param>
        /// <returns>True if the operation was successfull, otherwise False.</returns>
        public virtual bool Working(Rectangle rect)
        {
            if ( !isWorking )
                return false;
            OnDraw(AnnDesignerOperationStatus.Working);
            // The caller passes the union of the old and new extents so the previous outline is
            // erased as well.
            Owner.Invalidate(rect);
            return true;
        }

        /// <summary>
        /// Called when drawing of an object is finished.  This adds the current drawn
        /// object to the <see cref="AnnContainer"/>.
        /// </summary>
        /// <returns>True if the operation was successfull, otherwise False.</returns>
        public virtual bool EndWorking()
        {
            if ( !isWorking )
                return false;

            // EndOrCancel checks isWorking again, so a call through any path is harmless once work
            // is over.
            EndOrCancel(true);
            return true;
        }

        /// <summary>
        /// Cancel the current active design.
        /// </summary>
        public override void Cancel()
        {
            if ( !isWorking )
                return;
            EndOrCancel(false);
        }

        private void EndOrCancel(bool end)
        {
            if ( !isWorking )
                return;

            // The flag is cleared first so a re-entrant call from a Draw handler cannot end the
            // same drawing twice.
            isWorking = false;
            EndClipCursor();
            HookContainer(false);
            if ( end )
            {
                // Only a finished drawing is added to the container; a cancelled one is just
                // invalidated so its preview disappears.
                Container.Objects.Add(drawObject);
                OnDraw(AnnDesignerOperationStatus.End);
            }
            else
            {
                Owner.Invalidate(drawObject.InvalidRectangle);
                OnDraw(AnnDesignerOperationStatus.Canceled);
            }
            // Cleared after the events are raised, so handlers still see the object; afterwards,
            // DrawObject being null means idle.
            drawObject = null;
        }

        internal override void OnAfterDrawingObjects(object sender, AnnPaintEventArgs e)
        {
            // Paints the drawing in progress over the committed objects while the designer is
            // hooked.
            drawObject.Draw(e.Graphics);
        }

        /// <summary>
        /// Draw designers ignore this event.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>Always False.</returns>
        public override bool DoubleClick(EventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Draw desingers ignore this event.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>Always False.</returns>
        public override bool MouseDown(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Draw desingers ignore this event.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>Always False.</returns>
        public override bool MouseMove(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Draw designers ignore this event.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>Always False.</returns>
        public override bool MouseUp(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Snap the point to the closest pixel position in the current drawing
        /// transform.
        /// </summary>
        /// <param name="point">The input point.</param>
        /// <returns>The snapped output point.</returns>
        public virtual AnnPoint SnapToPixel(AnnPoint point, float increment)
        {
            return AnnDesigner.SnapToPixel(point, increment, UnitConverter, DrawObject.Transform);
        }

        /// <summary>
        /// Snap to multiple angles.
        /// </summary>
        public virtual AnnPoint SnapToAngle(AnnPoint startPoint, AnnPoint endPoint, float increment)
        {
            return AnnDesigner.SnapToAngle(startPoint, endPoint, increment, UnitConverter, DrawObject.Transform);
        }
    }
}
