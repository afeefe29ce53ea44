/*
 * Drives a raster image viewer on a form the way a user would, through mouse events and wheel and
 * key messages, then paints it into a bitmap to check pixels. Each fact starts from Viewer(): a
 * 200x100 client area showing a red 100x50 image centred at scale 1, so client (50, 25) is image
 * (0, 0) and the traced numbers below begin there.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// Raises the input a person gives the viewer: mouse events as the control raises them,
        /// and wheel messages as the system sends them.
        /// </summary>
        private class InputViewer : RasterImageViewer
        {
            /// <summary>
            /// Raises down if asked, always a move at the same point, then up if asked, so a drag
            /// is one call pressing at the start and one releasing at the end.
            /// </summary>
            public void Mouse(MouseButtons button, int x, int y, bool down, bool up)
            {
                var e = new MouseEventArgs(button, 1, x, y, 0);
                if (down)
                    OnMouseDown(e);
                OnMouseMove(e);
                if (up)
                    OnMouseUp(e);
            }

            public void Wheel(int delta, int x, int y)
            {
                // The wheel message carries screen coordinates, Y high and X low, with the delta
                // in the high word of wParam, 120 per notch.
                Point screen = PointToScreen(new Point(x, y));
                Message m = Message.Create(Handle, 0x020A, (System.IntPtr)(delta << 16), (System.IntPtr)((screen.Y << 16) | screen.X));
                // WndProc is called directly, bypassing the message queue.
                WndProc(ref m);
            }

            public Bitmap Paint()
            {
                // The bitmap matches the client size and starts white; the caller disposes it.
                var bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bmp;
            }
        }

        /// <summary>A 200x100 viewer on a form, showing a red 100x50 image.</summary>
        private static InputViewer Viewer()
        {
            InputViewer viewer = Host.OnForm(new InputViewer(), 200, 100);
            using (var bmp = new Bitmap(100, 50))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                viewer.Image = new RasterImage(bmp);
            }
            return viewer;
        }

        [Fact]
        public void ZoomsInAndOutOverTheZoomLevels()
        {
            InputViewer viewer = Viewer();
            Assert.Equal(1f, viewer.ScaleFactor);
            viewer.ZoomInOneStep();
            Assert.Equal(1.5f, viewer.ScaleFactor);
            viewer.ZoomOutOneStep();
            Assert.Equal(1f, viewer.ScaleFactor);
            // Stepping out from 20 lands on the level below it, 16.
            viewer.ZoomImage(20f);
            viewer.ZoomOutOneStep();
            Assert.Equal(16f, viewer.ScaleFactor);
            // Below the first level there is no level to step out to.
            viewer.ZoomImage(0.2f);
            viewer.ZoomOutOneStep();
            Assert.Equal(0.2f, viewer.ScaleFactor);
            // 0.25 is the first level, so stepping out keeps it, while stepping in moves to the
            // next, 0.5.
            viewer.ZoomImage(0.25f);
            viewer.ZoomOutOneStep();
            Assert.Equal(0.25f, viewer.ScaleFactor);
            viewer.ZoomInOneStep();
            Assert.Equal(0.5f, viewer.ScaleFactor);
        }

        [Fact]
        public void ShowsTheImageCentredAtScaleOne()
        {
            InputViewer viewer = Viewer();
            Assert.Equal(new SizeF(100, 50), viewer.ImageSize);
            using (Bitmap bmp = viewer.Paint())
            {
                // 100 spare columns and 50 spare rows split evenly, so red spans columns 50 to 149
                // and rows 25 to 74.
                Assert.True(Host.Is(bmp, 50, 25, Color.Red));
                Assert.True(Host.Is(bmp, 149, 74, Color.Red));
                Assert.True(Host.Is(bmp, 49, 25, Color.White));
                Assert.True(Host.Is(bmp, 150, 74, Color.White));
            }
        }

        [Fact]
        public void FitsTheImageAndRefitsOnResize()
        {
            InputViewer viewer = Viewer();
            viewer.SizeMode = RasterViewerSizeMode.Fit;
            Assert.Equal(2f, viewer.ScaleFactor);
            Assert.True(viewer.IsImageEntirelyVisible);
            // An explicit zoom is ignored while fitting.
            viewer.ZoomImage(4f);
            Assert.Equal(2f, viewer.ScaleFactor);
            float seen = 0;
            viewer.Resize += (s, e) => seen = viewer.ScaleFactor;
            // Resizing to 150 wide gives min(150 / 100, 100 / 50) = 1.5, already applied when
            // Resize handlers run.
            viewer.FindForm().ClientSize = new Size(150, 100);
            Assert.Equal(1.5f, seen);
            Assert.Equal(new RectangleF(0, 0, 100, 50), viewer.VisibleCanvasRectangle);
            viewer.SizeMode = RasterViewerSizeMode.Normal;
            viewer.ZoomImage(4f);
            Assert.Equal(4f, viewer.ScaleFactor);
        }

        [Fact]
        public void WheelZoomsAboutTheCursor()
        {
            InputViewer viewer = Viewer();
            // The image point under the cursor stays there.
            viewer.Wheel(120, 60, 30);
            Assert.Equal(1.5f, viewer.ScaleFactor);
            // At scale 1 client (60, 30) is image (10, 5); at 1.5 that point stays under the
            // cursor and 15 × 9 client pixels cover 10 × 6.
            Assert.Equal(new RectangleF(10, 5, 10, 6), viewer.GetImageRectangle(new Rectangle(60, 30, 15, 9)), new RectangleComparer());
            viewer.Wheel(-120, 60, 30);
            viewer.Wheel(-120, 60, 30);
            // Two notches out go 1.5 → 1 → 0.75, so the same client rectangle covers 15 / 0.75 by
            // 9 / 0.75 = 20 by 12.
            Assert.Equal(0.75f, viewer.ScaleFactor);
            Assert.Equal(new RectangleF(10, 5, 20, 12), viewer.GetImageRectangle(new Rectangle(60, 30, 15, 9)), new RectangleComparer());
        }

        [Fact]
        public void ZoomsToARectangle()
        {
            InputViewer viewer = Viewer();
            // The client rectangle over the image's left half at the top fills the view.
            viewer.ZoomToRectangle(new Rectangle(50, 25, 25, 25), true);
            Assert.Equal(4f, viewer.ScaleFactor);
            Assert.Equal(new RectangleF(0, 0, 50, 25), viewer.VisibleCanvasRectangle);
            // The expected values show false reads the rectangle in image coordinates: 10 × 5
            // image pixels fill 200 × 100 at scale 20.
            viewer.ZoomToRectangle(new Rectangle(50, 25, 10, 5), false);
            Assert.Equal(20f, viewer.ScaleFactor);
            Assert.Equal(new RectangleF(50, 25, 10, 5), viewer.VisibleCanvasRectangle);
        }

        [Fact]
        public void PansWithTheMiddleButtonAndToACentrePoint()
        {
            InputViewer viewer = Viewer();
            viewer.Mouse(MouseButtons.Middle, 100, 50, true, false);
            viewer.Mouse(MouseButtons.Middle, 80, 40, false, true);
            // Dragging by (-20, -10) moves the image with the cursor, so client (0, 0) now shows
            // image (-50 + 20, -25 + 10).
            Assert.Equal(new RectangleF(-30, -15, 200, 100), viewer.GetImageRectangle(new Rectangle(0, 0, 200, 100)));
            // Other buttons leave the image where it is.
            viewer.Mouse(MouseButtons.Left, 100, 50, true, false);
            viewer.Mouse(MouseButtons.Left, 10, 10, false, true);
            viewer.PanImageToCenterPoint(new Point(20, 10));
            // The centre point is in image coordinates: client centre (100, 50) now shows image
            // (20, 10), so client (0, 0) shows (-80, -40).
            Assert.Equal(new RectangleF(-80, -40, 200, 100), viewer.GetImageRectangle(new Rectangle(0, 0, 200, 100)));
        }

        [Fact]
        public void MapsClientAndImageCoordinates()
        {
            InputViewer viewer = Viewer();
            Assert.True(viewer.IsImageEntirelyVisible);
            Assert.Equal(new RectangleF(0, 0, 100, 50), viewer.VisibleCanvasRectangle);
            viewer.ZoomImage(4f);
            Assert.False(viewer.IsImageEntirelyVisible);
            // At scale 4 the client shows 200 / 4 by 100 / 4 image pixels, centred on the image
            // centre (50, 25).
            Assert.Equal(new RectangleF(25, 12.5f, 50, 25), viewer.VisibleCanvasRectangle);
            Assert.Equal(new RectangleF(25, 12.5f, 5, 2.5f), viewer.GetImageRectangle(new Rectangle(0, 0, 20, 10)));
            // Panned wholly out of view, nothing of the image is visible.
            viewer.PanImageToCenterPoint(new Point(400, 0));
            // Image point (400, 0) lies far outside the 100x50 image, so the visible part is
            // empty.
            Assert.Equal(RectangleF.Empty, viewer.VisibleCanvasRectangle);
        }

        [Fact]
        public void PaintsTheOverlayInImageCoordinates()
        {
            InputViewer viewer = Viewer();
            viewer.ZoomImage(2f);
            AnnContainer container = Host.Container();
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(10, 10, 20, 10);
            rect.Brush = new AnnSolidBrush(Color.Blue);
            container.Objects.Add(rect);
            viewer.PostTransformPaint += (s, e) =>
            {
                // Copying the viewer's transform on every paint keeps the overlay aligned with the
                // current zoom and pan.
                container.Transform = viewer.Transform;
                container.Draw(e.Graphics);
            };
            using (Bitmap bmp = viewer.Paint())
            {
                // The image's top-left is at (0, 0) at scale 2; the overlay is offset half a pixel.
                Assert.True(Host.Is(bmp, 22, 22, Color.Blue));
                // At scale 2 image (10, 10, 20, 10) becomes client (20, 20, 40, 20), so columns 19
                // and 63 fall outside it.
                Assert.True(Host.Is(bmp, 60, 40, Color.Blue));
                Assert.True(Host.Is(bmp, 19, 22, Color.Red));
                Assert.True(Host.Is(bmp, 63, 22, Color.Red));
            }
        }

        [Fact]
        public void ReportsArrowKeys()
        {
            InputViewer viewer = Viewer();
            var keys = new System.Collections.Generic.List<Keys>();
            viewer.ArrowKeyPressed += (s, e) => keys.Add(e.KeyData);
            foreach (Keys key in new[] { Keys.Left, Keys.A })
            {
                // 0x0100 is key-down with the key code in wParam; only Left is reported.
                Message m = Message.Create(viewer.Handle, 0x0100, (System.IntPtr)(int)(key & Keys.KeyCode), System.IntPtr.Zero);
                viewer.PreProcessMessage(ref m);
            }
            Assert.Equal(Keys.Left, Assert.Single(keys));
        }

        [Fact]
        public void LocksTheViewWithoutTransformations()
        {
            InputViewer viewer = Viewer();
            // With transformations off, every zoom and pan path tried here leaves scale 1 and the
            // centred view.
            viewer.AllowTransformations = false;
            viewer.ZoomImage(2f);
            viewer.ZoomInOneStep();
            viewer.Wheel(120, 60, 30);
            viewer.ZoomToRectangle(new Rectangle(0, 0, 10, 10), false);
            viewer.Mouse(MouseButtons.Middle, 100, 50, true, false);
            viewer.Mouse(MouseButtons.Middle, 80, 40, false, true);
            viewer.PanImageToCenterPoint(new Point(0, 0));
            Assert.Equal(1f, viewer.ScaleFactor);
            Assert.Equal(new RectangleF(0, 0, 100, 50), viewer.VisibleCanvasRectangle);
        }

        private class RectangleComparer : System.Collections.Generic.IEqualityComparer<RectangleF>
        {
            public bool Equals(RectangleF a, RectangleF b)
            {
                // Positions may differ by under one unit but sizes by under 1e-3, so a wheel zoom
                // may anchor within a pixel while sizes follow the scale.
                return System.Math.Abs(a.X - b.X) < 1 && System.Math.Abs(a.Y - b.Y) < 1
                    && System.Math.Abs(a.Width - b.Width) < 1e-3 && System.Math.Abs(a.Height - b.Height) < 1e-3;
            }

            public int GetHashCode(RectangleF r)
            {
                // A constant hash stays consistent with the tolerant Equals, since rectangles that
                // compare equal must hash equal.
                return 0;
            }
        }
    }
}
