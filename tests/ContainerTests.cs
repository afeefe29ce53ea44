/*
 * Checks AnnContainer through its object list, its drawing and its hit testing. Each test builds a
 * container with Host.Container, adds objects to Objects, and then checks a rendered bitmap, the
 * order of the list or the object that HitTest returns. Rendering goes through Host.Draw, and
 * single pixels are checked with Host.Is. Objects added to Objects get the container as their
 * Container, and removing them sets it back to null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class ContainerTests
    {
        /// <summary>
        /// Adds a 40 by 40 rectangle filled with the colour, placed last in the list so it is drawn
        /// over everything added before it.
        /// </summary>
        private static AnnRectangleObject Filled(AnnContainer container, float x, float y, Color color)
        {
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(x, y, 40, 40);
            rect.Brush = new AnnSolidBrush(color);
            container.Objects.Add(rect);
            return rect;
        }

        [Fact]
        public void DrawsObjectsThroughTheTransformClippedToTheBounds()
        {
            AnnContainer container = Host.Container();
            container.Bounds = new AnnRectangle(0, 0, 80, 60);
            // Maps logical (x, y) to (2x+10, 2y+10), so the red rectangle's edges land at x 30 and
            // 130 and at y 30 and 90, and the bounds end at x 170 and y 130.
            container.Transform = new Matrix(2, 0, 0, 2, 10, 10);
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(10, 10, 50, 30);
            rect.Pen = Host.Pen(Color.Red);
            container.Objects.Add(rect);
            AnnRectangleObject cover = Filled(container, 50, 20, Color.Blue);
            var events = new List<string>();
            container.DrawingObjects += (s, e) => events.Add("drawing");
            container.DrawnObjects += (s, e) => events.Add("drawn");
            using (Bitmap bmp = Host.Draw(container))
            {
                // (60,30) lies on the top edge and (30,60) on the left edge, while (60,60) is
                // inside the unfilled outline.
                Assert.True(Host.Is(bmp, 60, 30, Color.Red));
                Assert.True(Host.Is(bmp, 30, 60, Color.Red));
                Assert.True(Host.Is(bmp, 60, 60, Color.White));
                // The blue fill covers the right side, and past the bounds nothing is drawn.
                Assert.True(Host.Is(bmp, 130, 69, Color.Blue));
                // The blue square spans device x 110 to 190, but x 175 is past the bounds edge at
                // 170, so it stays white.
                Assert.True(Host.Is(bmp, 175, 100, Color.White));
            }
            // Both events are raised once for each draw, with DrawingObjects first.
            Assert.Equal(new[] { "drawing", "drawn" }, events.ToArray());

            // Outlines are redrawn over the fills.
            container.RedrawOutlines = true;
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 130, 69, Color.Red));
        }

        [Fact]
        public void HoldsObjectsInDrawingOrder()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject red = Filled(container, 20, 20, Color.Red);
            AnnRectangleObject blue = Filled(container, 40, 40, Color.Blue);
            Assert.Same(container, red.Container);
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 50, 50, Color.Blue));
            // Red is now drawn after blue, so the overlap at (50,50) shows red.
            container.Objects.BringToFront(red, true);
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 50, 50, Color.Red));
            container.Objects.SendToBack(red, false);
            Assert.Same(red, container.Objects[0]);
            // Removing by index takes the item at that index, even one held twice.
            container.Objects.Add(red);
            // The list is [red, blue, red], so index 2 is the second red and blue stays at index
            // 1.
            container.Objects.RemoveAt(2);
            Assert.Same(blue, container.Objects[1]);
            Assert.True(container.Objects.Remove(blue));
            Assert.Null(blue.Container);
            container.Objects.Clear();
            Assert.Null(red.Container);
        }

        [Fact]
        public void HitTestFindsTheTopMostObject()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject lower = Filled(container, 20, 20, Color.Red);
            AnnRectangleObject upper = Filled(container, 40, 40, Color.Blue);
            var line = new AnnLineObject();
            line.StartPoint = new AnnPoint(100, 150);
            line.EndPoint = new AnnPoint(180, 150);
            container.Objects.Add(line);
            // Both rectangles contain (50,50). The one added later is returned, and (30,30) lies
            // only in the lower one.
            Assert.Same(upper, container.HitTest(new AnnPoint(50, 50), 0, false));
            Assert.Same(lower, container.HitTest(new AnnPoint(30, 30), 0, false));
            Assert.Null(container.HitTest(new AnnPoint(100, 30), 0, false));
            // A line is hit within the buffer around it.
            Assert.Same(line, container.HitTest(new AnnPoint(140, 153), 4, false));
            Assert.Null(container.HitTest(new AnnPoint(140, 153), 1, false));
            // A hidden object is skipped, so the hit falls through to the object beneath it.
            upper.Visible = false;
            Assert.Same(lower, container.HitTest(new AnnPoint(50, 50), 0, false));
        }
    }
}
