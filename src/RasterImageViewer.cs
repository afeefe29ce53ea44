/*
 * Displays a raster image in a WinForms control by drawing its GDI+ copy scaled by scaleFactor,
 * with its top-left corner at imageTopLeft in client pixels. Those two fields are the shared
 * state: every zoom, pan, fit and coordinate conversion reads or rewrites them. A client point
 * equals imageTopLeft plus the image point times scaleFactor. The mouse wheel and middle-button
 * drags zoom and pan, public methods zoom by step, by value or to a rectangle, and Fit mode refits
 * on resize. After each paint the same mapping is loaded into Transform, and PostTransformPaint
 * lets handlers draw in image coordinates.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;
using Imaging = System.Drawing.Imaging;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class RasterImageViewer : UserControl
    {
        #region constants

        /// <summary>
        /// Half a pixel, scaled in OnPostTransformPaint, so image coordinate (0,0) maps to the
        /// centre of the first displayed pixel block rather than its corner.
        /// </summary>
        public const float PixelCenterOffset = 0.5f;
        /// <summary>
        /// Upper limit on the scale: ZoomImage ignores requests above it, and ZoomToRectangle
        /// clamps to it.
        /// </summary>
        private const float maximumZoomScaleFactor = 500000f;

        /// <summary>
        /// Window message for the mouse wheel, caught in WndProc.
        /// </summary>
        private const int WM_MOUSEWHEEL = 0x020A;

        #endregion


        private System.ComponentModel.IContainer components;


        #region fields

        /// <summary>
        /// In Fit mode the scale is recomputed to fit the client area when the mode is set and on
        /// every resize. In other modes the scale stays where zooming left it.
        /// </summary>
        private RasterViewerSizeMode sizeMode;
        /// <summary>
        /// Client pixels per image pixel: 2 shows each image pixel as a 2x2 block.
        /// </summary>
        private float scaleFactor;
        /// <summary>
        /// Zoom steps for the wheel and the one-step zoom methods. Their searches assume ascending
        /// order, and the Zooms setter stores any array as given.
        /// </summary>
        private float[] zooms = new float[]
        {
            0.25f,
            0.5f,
            0.75f,
            1,
            1.5f,
            2,
            3,
            4,
            8,
            10,
            16,
        };

        /// <summary>
        /// The control owns both the source image and its GDI+ copy, which OnPaint draws. Both are
        /// disposed when replaced or when the control is disposed.
        /// </summary>
        private IRasterImage image;
        private System.Drawing.Image bitmap;

        private bool allowTransformations = true;
        /// <summary>
        /// When true, assigning Image resets the scale to suit the size mode and centres the image
        /// in the client area.
        /// </summary>
        private bool autoResetScaleFactor;

        /// <summary>
        /// Client position of the last middle-button event. Each drag move adds the difference
        /// since then to imageTopLeft.
        /// </summary>
        private Point lastPanPoint;
        /// <summary>
        /// Client position of the image's top-left corner. It goes negative when the image is
        /// panned or zoomed past the left or top edge.
        /// </summary>
        private Point imageTopLeft;

        /// <summary>
        /// Rebuilt on every paint in OnPostTransformPaint.
        /// </summary>
        private Drawing2D.Matrix transform;

        #endregion


        #region public constructors


        public RasterImageViewer()
        {
            InitializeComponent();

            // In design mode the constructor stops here, so none of the runtime defaults below are
            // set.
            if (this.DesignMode) return;

            transform = new Drawing2D.Matrix();

            // The control draws everything itself in OnPaint with double buffering, which avoids
            // background erasing and flicker while panning and zooming.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            scaleFactor = 1f;
            sizeMode = RasterViewerSizeMode.Normal;
            autoResetScaleFactor = true;

            imageTopLeft = new Point(0, 0);
            lastPanPoint = new Point(0, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Releases the matrix, the image and its GDI+ copy, all owned by this control.
                if (transform != null) transform.Dispose();

                if (image != null) image.Dispose();
                if (bitmap != null) bitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RasterImageViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.DoubleBuffered = true;
            this.Name = "RasterImageViewer";
            this.ResumeLayout(false);

        }

        #endregion


        #region events


        /// <summary>
        /// When this event has a subscriber, arrow keys are treated as input keys and reported
        /// through it instead of moving focus.
        /// </summary>
        public event EventHandler<ArrowKeysEventArgs> ArrowKeyPressed;
        /// <summary>
        /// Raised after the image is drawn, once Transform maps image coordinates to client
        /// coordinates.
        /// </summary>
        public event PaintEventHandler PostTransformPaint;

        #endregion


        #region properties


        public bool AllowTransformations
        {
            get { return allowTransformations; }
            set { allowTransformations = value; }
        }

        public float[] Zooms
        {
            get { return zooms; }
            set { zooms = value; }
        }

        /// <summary>
        /// Switching into Fit computes a fitting scale and centres the image. Setting Fit again
        /// while already in Fit only re-centres at the current scale. Switching to any other mode
        /// keeps the scale and position.
        /// </summary>
        public virtual RasterViewerSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                if (sizeMode != value)
                {
                    sizeMode = value;

                    // if image is zoomed, fit to client area (maintain orientation)
                    if (sizeMode == RasterViewerSizeMode.Fit && image != null)
                    {
                        // Example: a 400x300 image in an 800x300 client gets scale 1. Then w is
                        // 200 and the centre X is 400, so the top-left corner becomes (200,0).
                        scaleFactor = GetScaleFactorForView(image.Width, image.Height, this.ClientSize.Width, this.ClientSize.Height);

                        float w = (image.Width * scaleFactor) / 2;
                        float h = (image.Height * scaleFactor) / 2;

                        // Integer division, so an odd client width or height puts the centre half
                        // a pixel to the left or up.
                        var center = new PointF((this.ClientSize.Width / 2), (this.ClientSize.Height / 2));
                        imageTopLeft = new Point(
                            (Int32)Math.Round(center.X - w, 0),
                            (Int32)Math.Round(center.Y - h, 0));


                        this.Invalidate();
                        return;
                    }
                }
                else if(sizeMode == RasterViewerSizeMode.Fit && image != null)
                {
                    // center image
                    float w = (image.Width * scaleFactor) / 2;
                    float h = (image.Height * scaleFactor) / 2;

                    var center = new PointF((this.ClientSize.Width / 2), (this.ClientSize.Height / 2));
                    Int32 x = (Int32)Math.Round(center.X - w, 0);
                    Int32 y = (Int32)Math.Round(center.Y - h, 0);

                    // Invalidates only when the centred position actually changed, so repeated
                    // sets do not force repaints.
                    if (imageTopLeft.X != x || imageTopLeft.Y != y)
                    {
                        imageTopLeft = new Point(x, y);
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>Gets the current scroll factor for the image (when sizing)</summary>
        public virtual float ScaleFactor { get { return this.scaleFactor; } }

        public IRasterImage Image
        {
            get { return this.image; }
            set
            {
                // Assigning an image hands ownership to the control: the previous image and bitmap
                // are disposed here, so callers must not keep using them.
                if (this.image != null) this.image.Dispose();
                if (bitmap != null) bitmap.Dispose();

                this.image = value;
                if (this.image == null)
                {
                    this.bitmap = null;
                    return;
                }
                else
                {
                    // The GDI+ copy is what OnPaint draws and what visibility and zoom
                    // calculations measure.
                    this.bitmap = this.image.ConvertToGdiPlusImage();

                    // handle size mode
                    if (autoResetScaleFactor && sizeMode == RasterViewerSizeMode.Normal)
                    {
                        scaleFactor = 1f;
                    }
                    else if (autoResetScaleFactor && sizeMode == RasterViewerSizeMode.Fit)
                    {
                        scaleFactor = GetScaleFactorForView(image.Width, image.Height, this.ClientSize.Width, this.ClientSize.Height);
                    }

                    // Centres the image at the chosen scale. With AutoResetScaleFactor off, both
                    // the scale and the position carry over from the previous image.
                    if (autoResetScaleFactor)
                    {
                        float w = (image.Width * scaleFactor) / 2;
                        float h = (image.Height * scaleFactor) / 2;

                        var center = new PointF((this.ClientSize.Width / 2), (this.ClientSize.Height / 2));
                        imageTopLeft = new Point(
                            (Int32)Math.Round(center.X - w, 0),
                            (Int32)Math.Round(center.Y - h, 0));
                    }

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the dimensions of the currently viewed image in pixels.
        /// </summary>
        public virtual SizeF ImageSize
        {
            get
            {
                if (image == null) return new SizeF(0, 0);
                return new SizeF(image.Width, image.Height);
            }
        }

        public bool AutoResetScaleFactor
        {
            get { return autoResetScaleFactor; }
            set { autoResetScaleFactor = value; }
        }





        /// <summary>
        /// The same Matrix instance is reset on every paint, so reading it outside
        /// PostTransformPaint gives the mapping of the last paint.
        /// </summary>
        public Drawing2D.Matrix Transform { get { return transform; } }


        /// <summary>
        /// determines if the entire image is visible at
        /// its current zoom level
        /// </summary>
        public bool IsImageEntirelyVisible
        {
            get 
            {
                // True with no image. Otherwise the top-left corner must not be negative, and the
                // rounded far edges must lie within the client area. For example, a bitmap 100
                // wide at scale 1.5 and X 10 ends at 160, which fits a client 200 wide.
                if (image == null) return true;
                if (imageTopLeft.X < 0) return false;
                if (imageTopLeft.Y < 0) return false;

                if (Math.Round((bitmap.Width * scaleFactor) + imageTopLeft.X) > this.ClientSize.Width)
                    return false;
                if (Math.Round((bitmap.Height * scaleFactor) + imageTopLeft.Y) > this.ClientSize.Height)
                    return false;

                return true;
            }
        }




        public RectangleF VisibleCanvasRectangle
        {
            get
            {
                // The result is in image pixels: the displayed rectangle is clipped to the client
                // area, shifted by imageTopLeft and divided by the scale. With no image it returns
                // a 1x1 rectangle at the origin, and it is empty when the image lies wholly
                // outside the client area.
                if (image == null)
                    return RectangleF.FromLTRB(0, 0, 1, 1);

                var bounds = new PointF(
                    imageTopLeft.X + (bitmap.Width * scaleFactor), 
                    imageTopLeft.Y + (bitmap.Height * scaleFactor));

                float left;
                if (imageTopLeft.X < 0)
                    left = 0;
                else
                {
                    if (imageTopLeft.X > this.ClientSize.Width)
                        return RectangleF.Empty;
                    left = imageTopLeft.X;
                }

                float top;
                if (imageTopLeft.Y < 0)
                    top = 0;
                else
                {
                    if (imageTopLeft.Y > this.ClientSize.Height)
                        return RectangleF.Empty;
                    top = imageTopLeft.Y;
                }


                if (bounds.X < 0) return RectangleF.Empty;
                float right;
                if (bounds.X > this.ClientSize.Width)
                    right = this.ClientSize.Width;
                else
                    right = bounds.X;

                if (bounds.Y < 0) return RectangleF.Empty;
                float bottom;
                if (bounds.Y > this.ClientSize.Height)
                    bottom = this.ClientSize.Height;
                else
                    bottom = bounds.Y;

                // Example: top-left (-50,20), scale 2, a 100x100 bitmap and a 120x300 client give
                // a client span of 0 to 120 by 20 to 220. That becomes 50 to 170 by 0 to 200 here,
                // and 25 to 85 by 0 to 100 after dividing.
                left = left - imageTopLeft.X;
                right = right - imageTopLeft.X;

                top = top - imageTopLeft.Y;
                bottom = bottom - imageTopLeft.Y;

                left = (left / scaleFactor);
                right = (right / scaleFactor);
                                 
                top = (top / scaleFactor);
                bottom = (bottom / scaleFactor);

                return RectangleF.FromLTRB(left, top, right, bottom);
            }
        }



        #endregion


        #region protected methods

        /// <summary>
        /// Only Fit mode reacts to a resize, by refitting and centring; other modes keep their
        /// position. The Resize event is raised after the refit.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // resize image if size mode is fit!
            if (sizeMode == RasterViewerSizeMode.Fit && image != null)
            {
                // A client area of zero width or height makes the scale 0 here.
                scaleFactor = GetScaleFactorForView(image.Width, image.Height, this.ClientSize.Width, this.ClientSize.Height);

                float w = (image.Width * scaleFactor) / 2;
                float h = (image.Height * scaleFactor) / 2;

                var center = new PointF((this.ClientSize.Width / 2), (this.ClientSize.Height / 2));
                Int32 x = (Int32)Math.Round(center.X - w, 0);
                Int32 y = (Int32)Math.Round(center.Y - h, 0);

                imageTopLeft = new Point(x, y);
                this.Invalidate();
            }
            base.OnResize(e);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.bitmap != null)
            {
                System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
                // Nearest-neighbour keeps zoomed pixels as sharp blocks. High-quality pixel offset
                // lines those blocks up with the pixel grid.
                e.Graphics.PixelOffsetMode = Drawing2D.PixelOffsetMode.HighQuality;
                e.Graphics.InterpolationMode = Drawing2D.InterpolationMode.NearestNeighbor;

                var srcRect = new RectangleF(0, 0, this.bitmap.Width, this.bitmap.Height);
                var dstRect = new RectangleF(imageTopLeft.X,
                    imageTopLeft.Y,
                    this.bitmap.Width * this.scaleFactor,
                    this.bitmap.Height * this.scaleFactor);

                e.Graphics.DrawImage(
                    this.bitmap, dstRect, srcRect, GraphicsUnit.Pixel);

                // Restoring the saved state keeps these modes from leaking into PostTransformPaint
                // handlers, which run even when there is no bitmap.
                e.Graphics.Restore(state);
            }
            OnPostTransformPaint(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Modifiers are masked off for the test, so Shift+Left also counts, but the full key
            // data with modifiers is reported.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Down:
                case Keys.Right:
                case Keys.Up:
                    // The event is raised during input-key checking, and the key is claimed only
                    // if a handler exists.
                    if (OnArrowKeyPressed(keyData))
                        return true;
                    break;
            }
            return base.IsInputKey(keyData);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // The wheel message is fully handled here and not passed to the base WndProc, so
                // the standard MouseWheel event does not fire for this control.
                case WM_MOUSEWHEEL:
                    // The high word of WParam is the signed wheel delta, for example 120 per
                    // notch. A 64-bit WParam need not be sign-extended, so only its low 32 bits
                    // are taken.
                    int delta = HiWord((int)m.WParam.ToInt64());

                    // The high word of LParam is screen Y and the low word is screen X.
                    int yPos = HiWord((int)m.LParam.ToInt64());
                    int xPos = LoWord((int)m.LParam.ToInt64());

                    // The message carries screen coordinates, and the wheel zoom needs client
                    // coordinates to keep the point under the cursor fixed.
                    Point pt = this.PointToClient(new System.Drawing.Point(xPos, yPos));

                    OnMouseWheelRolled(
                        new MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0,
                        pt.X, pt.Y, delta));


                    return;
                default:
                    break;
            }
            base.WndProc(ref m);
        }

        #endregion


        #region private methods

        /// <summary>
        /// The Int16 cast keeps the sign, so a low word of 0xFF88 gives -120.
        /// </summary>
        private static Int16 LoWord(int val)
        {
            return (Int16)(val & 0xFFFF);
        }

        private static Int16 HiWord(int val)
        {
            return LoWord(val >> 0x10);
        }

        /// <summary>
        /// Returns the largest uniform scale at which the whole image fits the view, and 0 if any
        /// size is zero or negative. Example: a 400x300 image in a 200x300 view has a view ratio of
        /// 0.67 against 1.33, so the width decides and the scale is 0.5.
        /// </summary>
        private static float GetScaleFactorForView(
            float imageWidth, 
            float imageHeight, 
            float viewWidth, 
            float viewHeight)
        {
            if (imageWidth <= 0 || imageHeight <= 0) return 0;
            if (viewWidth <= 0 || viewHeight <= 0) return 0;

            float outputRatio = viewWidth / viewHeight;
            float imageRatio = imageWidth / imageHeight;

            float scaleFactor;
            if (outputRatio > imageRatio) // pillars
            {
                scaleFactor = (viewHeight / imageHeight);
            }
            else
            {
                scaleFactor = (viewWidth / imageWidth);
            }
            return scaleFactor;
        }

        private void OnPostTransformPaint(PaintEventArgs e)
        {
            transform.Reset();
            // Each step is prepended, so a point is scaled first, then shifted by half a scaled
            // pixel, then by imageTopLeft. With scale 4 and top-left (10,20), image (0,0) lands at
            // (12,22), the centre of the first 4x4 block.
            transform.Translate(this.imageTopLeft.X, this.imageTopLeft.Y, Drawing2D.MatrixOrder.Prepend);
            transform.Translate(this.scaleFactor * PixelCenterOffset, this.scaleFactor * PixelCenterOffset, Drawing2D.MatrixOrder.Prepend);
            transform.Scale(this.scaleFactor, this.scaleFactor);

            if (PostTransformPaint != null)
                PostTransformPaint(this, e);
        }

        private void OnMouseWheelRolled(MouseEventArgs e)
        {
            if (!allowTransformations)
                return;

            // get direction
            int dir = (e.Delta < 0) ? -1 : 1;

            // pinpoint zoom index
            int index = -1;
            // Finds where the current scale sits among the steps. A scale between two steps moves
            // to the neighbour in the wheel direction. For example, 1.2 rolling up gives index 3
            // and then step 1.5, while rolling down gives index 4 and then step 1. A scale outside
            // the table's range leaves the index at -1, and the wheel does nothing.
            for (int n = 0; n < zooms.Length - 1; n++)
            {
                if (zooms[n] <= scaleFactor && zooms[n + 1] >= scaleFactor)
                {
                    if (zooms[n] == scaleFactor) // zoom level (n)
                    {
                        index = n;
                        break;
                    }
                    if (zooms[n + 1] == scaleFactor) // zoom level (n + 1)
                    {
                        index = n + 1;
                        break;
                    }
                    // need to distinguish between zoom in, zoom out
                    if (dir > 0) // zoom in to next level
                    {
                        index = n; // next zoom step .. round up
                        break;
                    }
                    else if (dir < 0) // zoom out to previous level
                    {
                        index = n + 1; // previous zoom step .. round down
                        break;
                    }
                }
            }

            // get the new zoom factor up or down
            if (index != -1)
            {
                // resolve sizeMode == RasterViewerSizeMode.Fit or any other
                // use cases that might break anything
                if (this.SizeMode == RasterViewerSizeMode.Fit)
                    this.SizeMode = RasterViewerSizeMode.Normal;

                // get new zoom factor
                int newIndex = index + dir;
                // handle zoom factor range
                newIndex = Math.Max(0, newIndex);
                newIndex = System.Math.Min(zooms.Length - 1, newIndex);
                float factor = zooms[newIndex];

                // apply the new scale factor
                if (factor != this.scaleFactor)
                {
                    // Keeps the image point under the cursor fixed. Example: cursor X 100,
                    // top-left 0, and scale going from 1 to 2 give a top-left of 100 - 100*2 =
                    // -100, so image X 100 still shows at client 100.
                    var loc = new PointF(
                        e.X - ((e.X - this.imageTopLeft.X) / this.scaleFactor) * factor,
                        e.Y - ((e.Y - this.imageTopLeft.Y) / this.scaleFactor) * factor);

                    this.scaleFactor = factor;
                    this.imageTopLeft = System.Drawing.Point.Round(loc);

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// To support mouse panning, track where the middle mouse button was pressed
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!allowTransformations)
                return;

            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                this.lastPanPoint = new Point(e.Location.X, e.Location.Y);
            }
        }

        /// <summary>
        /// To support mouse panning, follow when the middle mouse button is behing moved, and move accordingly
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!allowTransformations)
                return;

            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // The difference is taken from the previous move, not from the press, so panning
                // builds up step by step. It also works in Fit mode, where the next resize
                // re-centres the image.
                var deltaX = e.Location.X - lastPanPoint.X;
                var deltaY = e.Location.Y - lastPanPoint.Y;

                imageTopLeft = new System.Drawing.Point(
                    this.imageTopLeft.X + deltaX,
                    this.imageTopLeft.Y + deltaY);

                lastPanPoint = new Point(e.Location.X, e.Location.Y);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Completes a mouse pan
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!allowTransformations)
                return;

            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns true whenever a handler exists, whatever the handler does, which is what makes
        /// IsInputKey claim the key.
        /// </summary>
        private bool OnArrowKeyPressed(Keys keyData)
        {
            if (this.ArrowKeyPressed == null)
                return false;

            var args = new ArrowKeysEventArgs(keyData);
            this.ArrowKeyPressed(this, args);
            return true;
        }

        #endregion


        #region public methods


        /// <summary>
        /// newCenter is in image pixels and is placed at the client centre. Example: a 400x300
        /// client, scale 2 and centre (50,40) give a top-left of (100,70). Ignored in Fit mode.
        /// </summary>
        public void PanImageToCenterPoint(System.Drawing.Point newCenter)
        {
            if (!allowTransformations)
                return;

            if (this.SizeMode != RasterViewerSizeMode.Fit)
            {
                float xOffset = ((this.ClientSize.Width / 2) - ((newCenter.X * this.scaleFactor)));
                float yOffset = (((this.ClientSize.Height / 2) - (newCenter.Y * this.scaleFactor)));

                imageTopLeft = new System.Drawing.Point(
                    (int)Math.Round(xOffset),
                    (int)Math.Round(yOffset));

                this.Invalidate();
            }
        }

        /// <summary>
        /// Zooms about the centre of the displayed image, not the client centre. Example: a 100x100
        /// bitmap at (0,0) going from scale 1 to 2 gives dw = -50, so the top-left moves to
        /// (-50,-50). Ignored in Fit mode, above the maximum scale, or without a bitmap.
        /// </summary>
        public void ZoomImage(float newScaleFactor)
        {
            if (!allowTransformations)
                return;

            if (this.sizeMode == RasterViewerSizeMode.Fit)
                return;

            if (newScaleFactor > maximumZoomScaleFactor)
                return;

            if (bitmap == null)
                return;

            if (this.scaleFactor != newScaleFactor)
            {
                SizeF oldSz = new SizeF(bitmap.Width * this.scaleFactor, bitmap.Height * this.scaleFactor);
                SizeF newSz = new SizeF(bitmap.Width * newScaleFactor, bitmap.Height * newScaleFactor);
                
                float dw = (oldSz.Width - newSz.Width) / 2;
                float dh = (oldSz.Height - newSz.Height) / 2;

                var loc = new PointF(
                    this.imageTopLeft.X + dw,
                    this.imageTopLeft.Y + dh);

                this.scaleFactor = newScaleFactor;
                this.imageTopLeft = System.Drawing.Point.Round(loc);

                this.Invalidate();
            }
        }

        public void ZoomInOneStep()
        {
            if (!allowTransformations)
                return;

            bool nextZoomFound = false;
            float nextZoom = 0;
            // Takes the first step strictly above the current scale. At or beyond the largest step
            // nothing happens, and because this goes through ZoomImage, Fit mode blocks it.
            for (int i = 0; i < zooms.Length; i++)
            {
                if (zooms[i] > scaleFactor)
                {
                    nextZoomFound = true;
                    nextZoom = zooms[i];
                    break;
                }
            }
            if (nextZoomFound)
            {
                ZoomImage(nextZoom);
            }
        }

        public void ZoomOutOneStep()
        {
            if (!allowTransformations)
                return;

            bool previousZoomFound = false;
            float previousZoom = 0;
            // Takes the step just below the first step that is at or above the current scale. For
            // example, 1.2 finds 1.5 and zooms to 1, and a scale beyond the table goes to its last
            // step. At or below the first step nothing happens.
            for (int i = 0; i < zooms.Length; i++)
            {
                if (zooms[i] >= scaleFactor)
                {
                    if (i != 0)
                    {
                        previousZoomFound = true;
                        previousZoom = zooms[i - 1];
                    }
                    break;
                }
                else if (i == zooms.Length - 1 && zooms[i] < scaleFactor)
                {
                    previousZoomFound = true;
                    previousZoom = zooms[i];
                    break;
                }
            }
            if (previousZoomFound)
            {
                ZoomImage(previousZoom);
            }
        }

        public void ZoomToRectangle(Rectangle rect, bool clientRectangle)
        {
            if (!allowTransformations)
                return;

            RectangleF rg;
            // rect is in client pixels when clientRectangle is true, and in image pixels
            // otherwise.
            if (clientRectangle)
            {
                rg = GetImageRectangle(rect);
            }
            else
            {
                rg = rect;
            }

            float w = this.ClientSize.Width;
            float h = this.ClientSize.Height;

            // Fits the rectangle into the client area. Example: an image rectangle at (50,40) of
            // size 100x50 in a 400x300 client is limited by width, giving scale 4 and a top-left
            // of (-200,-160). A zero-sized rectangle gives 0 and is ignored.
            float newScaleFactor = GetScaleFactorForView(rg.Width, rg.Height, w, h);
            if (newScaleFactor == 0)
                return;

            if (newScaleFactor > maximumZoomScaleFactor)
                newScaleFactor = maximumZoomScaleFactor;

            // ensure normal size mode
            if (this.sizeMode != RasterViewerSizeMode.Normal)
                this.sizeMode = RasterViewerSizeMode.Normal;

            // The rectangle's top-left corner lands at client 0,0.
            float yOffset;
            if (rg.Top == 0)
                yOffset = rg.Top * newScaleFactor;
            else
                yOffset = 0 - (rg.Top * newScaleFactor);

            float xOffset;
            if (rg.Left == 0)
                xOffset = rg.Left * newScaleFactor;
            else
                xOffset = 0 - (rg.Left * newScaleFactor);

            scaleFactor = newScaleFactor;
            imageTopLeft = new Point(
                (int)Math.Round(xOffset, 0),
                (int)Math.Round(yOffset, 0));

            this.Invalidate();
        }

        /// <summary>
        /// Gets the image relative rectangle from the given client rectangle and the current view settings
        /// (scale level, SizedMode)
        /// </summary>
        /// <param name="rect">The client rectangle.</param>
        /// <returns></returns>
        public RectangleF GetImageRectangle(Rectangle rect)
        {
            return GetImageRectangle(System.Drawing.RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom));
        }

        /// <summary>
        /// Gets the image relative rectangle from the given client rectangle and the current view settings
        /// (scale level, SizedMode)
        /// </summary>
        /// <param name="rect">The client rectangle.</param>
        /// <returns></returns>
        public System.Drawing.RectangleF GetImageRectangle(System.Drawing.RectangleF rect)
        {
            float xoffset = -imageTopLeft.X;
            float yoffset = -imageTopLeft.Y;

            float left = (rect.Left + xoffset) / scaleFactor;
            float top = (rect.Top + yoffset) / scaleFactor;
            float right = (rect.Right + xoffset) / scaleFactor;
            float bottom = (rect.Bottom + yoffset) / scaleFactor;
            return System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
        }

        #endregion
    }
}
