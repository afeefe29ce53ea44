/*
 * Checks that a group passes its container on to the objects it holds, draws each of them with its
 * own pen, and limits its invalid area to them. Each test uses a fresh container from Host, nests
 * rectangles or a line in a group, and reads the children's Container and InvalidRectangle, hit
 * tests, or pixels drawn by Host.Draw.
 */
using System.Drawing;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class GroupTests
    {
        private static AnnRectangleObject Rectangle(AnnRectangle bounds, Color color)
        {
            var rect = new AnnRectangleObject();
            rect.Bounds = bounds;
            rect.Pen = Host.Pen(color);
            return rect;
        }

        [Fact]
        public void GroupHandsItsContainerToItsObjects()
        {
            // At 192 dpi an inch is 192 pixels, so 0.25 inch is 48 pixels.
            AnnContainer container = Host.Container(192f);
            container.BackgroundImage = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(container.BackgroundImage))
                g.Clear(Color.Yellow);
            container.BackgroundImage = container.BackgroundImage;
            container.DrawImageBackground = true;
            // At 192 dpi this rectangle is (48, 48, 96, 48) in pixels.
            AnnRectangleObject alone = Rectangle(new AnnRectangle(0.25f, 0.25f, 0.5f, 0.25f, AnnUnit.Inch), Color.Red);
            container.Objects.Add(alone);
            // Taken while the rectangle sits directly in the container, so the next step can
            // compare it once the rectangle is inside a group.
            Rectangle expected = alone.InvalidRectangle;
            container.Objects.Remove(alone);

            // A group set into the container hands it on, and so does a group already in it.
            var group = new AnnGroupObject();
            group.Objects.Add(alone);
            container.Objects.Add(group);
            Assert.Same(container, alone.Container);
            Assert.Equal(expected, alone.InvalidRectangle);
            // This is (48, 120, 48, 48) in pixels. It joins the group after the group is already
            // in the container.
            AnnRectangleObject late = Rectangle(new AnnRectangle(0.25f, 0.625f, 0.25f, 0.25f, AnnUnit.Inch), Color.Red);
            late.Brush = new AnnSolidBrush(Color.Transparent);
            group.Objects.Add(late);
            Assert.Same(container, late.Container);
            // (96, 140) lies on the late rectangle's right edge, within the tolerance of 2. The
            // container reports the group that holds it, not the rectangle.
            Assert.Same(group, container.HitTest(new AnnPoint(96, 140), 2, false));

            // The transparent brush shows the background image through the shape.
            using (Bitmap bmp = Host.Draw(container))
            {
                // (72, 144) is inside the late rectangle, (48, 60) is on the left edge of the
                // first rectangle, and (30, 30) is outside both.
                Assert.True(Host.Is(bmp, 72, 144, Color.Yellow));
                Assert.True(Host.Is(bmp, 48, 60, Color.Red));
                Assert.True(Host.Is(bmp, 30, 30, Color.White));
            }
        }

        [Fact]
        public void GroupRedrawsEachOutlineWithItsOwnPen()
        {
            AnnContainer container = Host.Container();
            container.RedrawOutlines = true;
            var line = new AnnLineObject();
            line.StartPoint = new AnnPoint(20, 100);
            line.EndPoint = new AnnPoint(180, 100);
            line.Pen = Host.Pen(Color.Lime);
            var group = new AnnGroupObject();
            group.Objects.Add(Rectangle(new AnnRectangle(10, 10, 50, 50), Color.Red));
            group.Objects.Add(line);
            container.Objects.Add(group);
            using (Bitmap bmp = Host.Draw(container))
            {
                // (100, 100) lies on the lime line and (30, 10) on the rectangle's top edge.
                Assert.True(Host.Is(bmp, 100, 100, Color.Lime));
                Assert.True(Host.Is(bmp, 30, 10, Color.Red));
            }
        }

        [Fact]
        public void GroupInvalidRectangleCoversOnlyItsObjects()
        {
            AnnContainer container = Host.Container();
            var group = new AnnGroupObject();
            AnnRectangleObject rect = Rectangle(new AnnRectangle(100, 100, 50, 50), Color.Red);
            group.Objects.Add(rect);
            container.Objects.Add(group);
            // The rectangle starts at 100. An area that grew out to the container's origin would
            // fail here.
            Assert.True(rect.InvalidRectangle.X > 90);
            Assert.Equal(rect.InvalidRectangle, group.InvalidRectangle);
        }
    }
}
