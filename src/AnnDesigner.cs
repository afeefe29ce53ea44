using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// A base class for annotation design behaviors.
    /// </summary>
    public abstract class AnnDesigner
    {
        private Control owner;
        private AnnContainer container;
        
        private bool extendedMode;
        private Keys extendedModeModifierKey;

        private bool clipCursor;
        private bool isClipping;

        /// <summary>
        /// Call when a <see cref="Control.DoubleClick"/> event is triggered in the <see cref="AnnCanvasControl"/>.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>True if event was handled.</returns>
        public abstract bool DoubleClick(EventArgs e);

        /// <summary>
        /// Call when a <see cref="Control.MouseDown"/> event is triggered in the <see cref="AnnCanvasControl"/>.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>True if event was handled.</returns>
        public abstract bool MouseDown(MouseEventArgs e);
        
        /// <summary>
        /// Call when a <see cref="Control.MouseMove"/> event is triggered in the <see cref="AnnCanvasControl"/>.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>True if event was handled.</returns>
        public abstract bool MouseMove(MouseEventArgs e);
        
        /// <summary>
        /// Call when a <see cref="Control.MouseUp"/> event is triggered in the <see cref="AnnCanvasControl"/>.
        /// </summary>
        /// <param name="e">Data for the event.</param>
        /// <returns>True if event was handled.</returns>
        public abstract bool MouseUp(MouseEventArgs e);
        
        /// <summary>
        /// Cancel the current active design.
        /// </summary>
        public abstract void Cancel();
        
        /// <summary>
        /// Gets or sets the owner the <see cref="AnnCanvasControl"/>.
        /// </summary>
        public virtual Control Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="AnnContainer"/> for the designer.
        /// </summary>
        public virtual AnnContainer Container
        {
            get { return container; }
            set { container = value; }
        }

        /// <summary>
        /// Gets the unit converter.
        /// </summary>
        public virtual AnnUnitConverter UnitConverter
        {
            get
            {
                if (container == null)
                    return null;
                return container.UnitConverter;
            }
        }

        /// <summary>
        /// Gets or sets whether extended mode is active.
        /// </summary>
        /// <remarks>Extended mode may be used while drawing a new or editing an annotaion:
        /// Examples
        /// -- Shift key: "Snap to angle" while drawing a <see cref="AnnLineObject"/>.
        /// -- Shift key: "Draw a circle" while drawing a <see cref="AnnCircleObject"/>.
        /// -- Shift key: "Original pic position" while resizing a <see cref="AnnImageObject"/>.</remarks>
        public virtual bool ExtendedMode
        {
            get
            {
                return extendedMode;
            }
            set
            {
                extendedMode = value;
            }
        }
        public virtual Keys ExtendedModeModifierKey
        {
            get
            {
                return extendedModeModifierKey;
            }
            set
            {
                extendedModeModifierKey = value;
            }
        }
        protected virtual bool UseExtendedMode
        {
            get
            {
                // True when ExtendedMode is set, or when the held modifiers equal the configured
                // key exactly. With Shift configured, Shift+Ctrl does not count, and Keys.None
                // never matches.
                return ( ExtendedMode
                 || (ExtendedModeModifierKey != Keys.None && Control.ModifierKeys == ExtendedModeModifierKey) );
            }
        }
        /// <summary>
        /// Gets or sets whether the mouse is clipped to the design bounds.
        /// </summary>
        public virtual bool ClipCursor
        {
            get { return clipCursor; }
            set { clipCursor = value; }
        }

        /// <summary>
        /// Gets the current physical rectangle that the cursor should be clipped to while drawing.
        /// </summary>
        protected virtual Rectangle ClipCursorRectangle
        {
            get
            {
                // Maps the container bounds to physical space, then to pixels, and rounds outward
                // to whole pixels. The result is cut to the owner's client area so the cursor can
                // never leave the control.
                AnnTransformer trans = new AnnTransformer(UnitConverter, Container.Transform);
                RectangleF rect;
                AnnRectangle physicalRect = trans.RectangleToPhysical(Container.Bounds);
                rect = physicalRect.ConvertTo(UnitConverter, AnnUnit.Pixel).ToRectangleF();
                return Rectangle.Intersect(DrawingHelper.GetBoundingRectangle(rect), Owner.ClientRectangle);
            }
        }

        /// <summary>
        /// Starts clipping the cursor to the specified physical rectangle if new clipping.
        /// </summary>
        /// <param name="rect">The physical unit rectangle to clip to.</param>
        protected virtual void StartClipCursor(Rectangle rect)
        {
            // Does nothing unless ClipCursor is on. While a clip is active, further calls are
            // ignored, so the first rectangle stays in force until EndClipCursor.
            if (!ClipCursor)
                return;
            if (isClipping)
                return;
            isClipping = true;
            // Cursor.Clip takes screen coordinates, so the client rectangle is converted first.
            Cursor.Clip = Owner.RectangleToScreen(rect);
        }

        /// <summary>
        /// Ends clipping the cursor.
        /// </summary>
        protected virtual void EndClipCursor()
        {
            // Only clears a clip this designer set itself, so a clip from elsewhere is left alone.
            if (!isClipping)
                return;
            isClipping = false;
            // Rectangle.Empty releases the cursor so it can move over the whole screen again.
            Cursor.Clip = Rectangle.Empty;
        }
        
        /// <summary>
        /// Converts a window x-coordinate to <see cref="AnnContainer"/> units.
        /// </summary>
        /// <param name="x">The x-coordinate in window units.</param>
        /// <param name="y">The y-coordinate in window units.</param>
        /// <param name="unit">The desired output unit.</param>
        /// <returns>The converted location.</returns>
        public AnnPoint GetLogicalAnnPoint(int x, int y, AnnUnit unit)
        {
            // Treats (x, y) as a window position in the given unit and maps it back through the
            // container transform.
            AnnTransformer trans = new AnnTransformer(container.UnitConverter, container.Transform);
            return trans.PointToLogical(new AnnPoint(x, y, unit));
        }
        
        // Hooks for own methods to container events.
        protected virtual void HookContainer(bool hook)
        {
            // Each hook(true) needs a matching hook(false). Removal works because delegates on the
            // same method and target compare equal, so the handler comes off even though a new
            // delegate is built.
            if (hook)
            {
                Container.DrawnObjects += new EventHandler<AnnPaintEventArgs>(OnAfterDrawingObjects);
            }
            else
            {
                Container.DrawnObjects -= new EventHandler<AnnPaintEventArgs>(OnAfterDrawingObjects);
            }
        }
        
        // This method is called after the container draws objects in the paint event.
        internal virtual void OnAfterDrawingObjects(object sender, AnnPaintEventArgs e)
        {
        }

        // Snap the point to the closest pixel position in the specified transform.
        public static AnnPoint SnapToPixel(AnnPoint point, float increment, AnnUnitConverter converter, Matrix transform)
        {
            // The original unit is kept so the snapped point comes back in the caller's unit.
            AnnUnit oldUnit = point.Unit;
            
            AnnTransformer trans = new AnnTransformer(converter, transform);
            point = trans.PointToPhysical(point.ConvertTo(converter, AnnUnit.Pixel));
            // Rounds to the nearest multiple of increment in physical pixels. With increment 1,
            // 10.6 becomes 11; with increment 0.5, 10.6 becomes 10.5. An increment of zero gives
            // NaN.
            float x = (float)(Math.Round(point.X / increment) * increment);
            float y = (float)(Math.Round(point.Y / increment) * increment);
            
            return trans.PointToLogical(new AnnPoint(x, y).ConvertTo(converter, oldUnit));
        }

        // Snap to multiple angles.
        public static AnnPoint SnapToAngle(AnnPoint startPoint, AnnPoint endPoint, float increment, AnnUnitConverter converter, Matrix transform)
        {
            AnnTransformer trans = new AnnTransformer(converter, transform);
            startPoint = trans.PointToPhysical(startPoint);
            endPoint = trans.PointToPhysical(endPoint);

            // The angle is quantised and the length kept, so the end point swings to the nearest
            // allowed direction at the same distance from the start.
            float angle = AnnDrawingHelper.FindAngle(startPoint, endPoint);
            // With increment 45, an angle of 50 rounds to 45 and an angle of 70 rounds to 90.
            angle = (float)(Math.Round(angle / increment) * increment);
            float length = AnnDrawingHelper.FindLength(startPoint, endPoint).Value;

            return trans.PointToLogical(AnnDrawingHelper.FindPoint(startPoint, angle, length));
        }

        // Snap to 45 degree increments.
        public static AnnPoint SnapToDiagonal(AnnPoint startPoint, AnnPoint endPoint)
        {
            float dx = endPoint.X - startPoint.X;
            float dy = endPoint.Y - startPoint.Y;
            // If either delta is zero the result falls back to the start point, so a drag along
            // one axis gives a zero-size shape.
            if ( dx == 0 || dy == 0 )
            {
                dx = 0;
                dy = 0;
            }
            else if ( Math.Abs(dx) > Math.Abs(dy) )
            {
                // Shortens the longer side to the length of the shorter one and keeps its sign.
                // For dx=10, dy=-4, dx becomes 4 and dy stays -4, giving a square.
                dx = dx/Math.Abs(dx)*Math.Abs(dy);
            }
            else
            {
                dy = dy/Math.Abs(dy)*Math.Abs(dx);
            }
            return new AnnPoint(startPoint.X + dx, startPoint.Y + dy, startPoint.Unit);
        }

    }
}
