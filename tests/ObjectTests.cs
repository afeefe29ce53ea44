/*
 * Exercises each annotation object type on a 200-by-200, 96 dpi container from Host. The types
 * covered are line, ruler, pie, rectangle, ellipse, polyline, polygon, closed curve and group.
 * Each test sets geometry in plain units or in inches, then checks pixels drawn by Host.Draw,
 * HitTest results, graphics paths, or properties. Properties are checked after transforms,
 * grouping, cloning or a BinaryFormatter round trip. Host.Count accepts colours within a channel
 * distance of 100, so text and tick checks count near-matching pixels rather than testing a single
 * one.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class ObjectTests
    {
        [Fact]
        public void ShowsTheNameNearTheOriginInThePenColour()
        {
            AnnContainer container = Host.Container();
            var line = new AnnLineObject();
            line.StartPoint = new AnnPoint(20, 50);
            line.EndPoint = new AnnPoint(180, 50);
            line.Pen = Host.Pen(Color.Red);
            line.Font = new AnnFont("DejaVu Sans", new AnnLength(24f), FontStyle.Bold);
            line.Name = "Name";
            container.Objects.Add(line);
            // The box runs from y 55 to 80, below the line at y 50. Any red pixels inside it can
            // only come from the name text.
            var label = new Rectangle(100, 55, 80, 25);
            using (Bitmap bmp = Host.Draw(container))
                Assert.Equal(0, Host.Count(bmp, label, Color.Red));
            line.NameVisible = true;
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Count(bmp, label, Color.Red) > 20);
        }

        [Fact]
        public void NewRulerDrawsAndHidesItsLengthLabel()
        {
            AnnContainer container = Host.Container();
            var ruler = new AnnRulerObject();
            ruler.StartPoint = new AnnPoint(20, 100);
            ruler.EndPoint = new AnnPoint(120, 100);
            ruler.Pen = Host.Pen(Color.Blue);
            container.Objects.Add(ruler);
            Assert.True(ruler.SupportsFont);
            // The label sits past the right end of the ruler.
            var label = new Rectangle(125, 90, 70, 20);
            // The ruler ends at x 120, so an invalid area past 140 must include the length label.
            Assert.True(ruler.InvalidRectangle.Right > 140);
            // A hit on the label returns the string "Length" rather than the ruler itself.
            Assert.Equal("Length", ruler.HitTest(new AnnPoint(140, 100), 0, false));
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Count(bmp, label, Color.Blue) > 10);

            ruler.ShowLength = false;
            // With the label hidden, the same point, 20 beyond the ruler's end, hits nothing.
            Assert.Null(ruler.HitTest(new AnnPoint(140, 100), 0, false));
            using (Bitmap bmp = Host.Draw(container))
                Assert.Equal(0, Host.Count(bmp, label, Color.Blue));
        }

        [Fact]
        public void ZeroSweepPieIsALineInPixels()
        {
            AnnContainer container = Host.Container();
            var pie = new AnnPieObject();
            // At 96 dpi the bounds are (48, 48, 96, 48), with centre (96, 72). With no sweep set,
            // the path holds only the centre and the angle-0 point on the right edge, (144, 72).
            pie.Bounds = new AnnRectangle(0.5f, 0.5f, 1f, 0.5f, AnnUnit.Inch);
            container.Objects.Add(pie);
            using (GraphicsPath path = pie.GetGraphicsPath(AnnGetGraphicsPathMode.DrawObject))
                Assert.Equal(new[] { new PointF(96, 72), new PointF(144, 72) }, path.PathPoints);
        }

        [Fact]
        public void SavesAndLoadsAContainersObjects()
        {
            AnnContainer container = Host.Container();
            var group = new AnnGroupObject();
            var ellipse = new AnnEllipseObject();
            ellipse.Bounds = new AnnRectangle(10, 10, 40, 20);
            ellipse.Pen = Host.Pen(Color.Red, 2f);
            ellipse.Name = "ellipse";
            // Stores a Type as user data so that the round trip must restore it.
            ellipse.UserData = typeof(AnnRectangleEditDesigner);
            group.Objects.Add(ellipse);
            // The group's own translation is serialized along with its children; it is read back
            // below as an x offset of 5.
            group.Translate(5, 0);
            var ruler = new AnnRulerObject();
            ruler.StartPoint = new AnnPoint(20, 100);
            ruler.EndPoint = new AnnPoint(120, 100);
            ruler.MeasurementUnit = AnnUnit.Inch;
            container.Objects.Add(group);
            container.Objects.Add(ruler);

            var stream = new MemoryStream();
            // Serializing the whole collection carries the nested group and its ellipse with it.
            new BinaryFormatter().Serialize(stream, container.Objects);
            stream.Position = 0;
            var loaded = (AnnObjectCollection)new BinaryFormatter().Deserialize(stream);

            AnnContainer other = Host.Container();
            // The loaded objects have no container until they are added to a new one.
            foreach (AnnObject obj in loaded)
                other.Objects.Add(obj);
            var loadedGroup = Assert.IsType<AnnGroupObject>(other.Objects[0]);
            var loadedEllipse = Assert.IsType<AnnEllipseObject>(loadedGroup.Objects[0]);
            Assert.Equal("ellipse", loadedEllipse.Name);
            // The child's Group link is restored to point at the loaded group, not left empty.
            Assert.Same(loadedGroup, loadedEllipse.Group);
            Assert.Equal(typeof(AnnRectangleEditDesigner), loadedEllipse.UserData);
            Assert.Equal(ellipse.Bounds.ToRectangleF(), loadedEllipse.Bounds.ToRectangleF());
            Assert.Equal(2f, loadedEllipse.Pen.Width.Value);
            Assert.Equal(5f, loadedGroup.Transform.OffsetX);
            var loadedRuler = Assert.IsType<AnnRulerObject>(other.Objects[1]);
            Assert.Equal(AnnUnit.Inch, loadedRuler.MeasurementUnit);
            Assert.Equal(ruler.EndPoint.ToPointF(), loadedRuler.EndPoint.ToPointF());
            // A loaded group still takes new objects and hands them its container.
            var line = new AnnLineObject();
            loadedGroup.Objects.Add(line);
            Assert.Same(loadedGroup, line.Group);
            Assert.Same(other, line.Container);
        }

        [Fact]
        public void RectangleAndEllipseDrawWithPenAndBrushAndHitTest()
        {
            AnnContainer container = Host.Container();
            var ellipse = new AnnEllipseObject();
            ellipse.Bounds = new AnnRectangle(20, 20, 100, 60);
            ellipse.Pen = Host.Pen(Color.Blue);
            ellipse.Brush = new AnnSolidBrush(Color.Yellow);
            var rect = new AnnRectangleObject();
            // At 96 dpi this is (144, 24, 48, 48). (168, 48) is its centre and (168, 24) lies on
            // its top edge.
            rect.Bounds = new AnnRectangle(1.5f, 0.25f, 0.5f, 0.5f, AnnUnit.Inch);
            rect.Pen = Host.Pen(Color.Red);
            rect.Brush = new AnnSolidBrush(Color.Lime);
            container.Objects.Add(ellipse);
            container.Objects.Add(rect);
            using (Bitmap bmp = Host.Draw(container))
            {
                // The ellipse spans 20 to 120 by 20 to 80. (70, 50) is its centre and (20, 50) its
                // leftmost point, while (24, 24) is outside the curve.
                Assert.True(Host.Is(bmp, 70, 50, Color.Yellow));
                Assert.True(Host.Is(bmp, 20, 50, Color.Blue));
                Assert.True(Host.Is(bmp, 24, 24, Color.White));
                Assert.True(Host.Is(bmp, 168, 48, Color.Lime));
                Assert.True(Host.Is(bmp, 168, 24, Color.Red));
            }
            Assert.NotNull(ellipse.HitTest(new AnnPoint(70, 50), 0, false));
            // The corner of the box is outside the ellipse, but within its bounds.
            Assert.Null(ellipse.HitTest(new AnnPoint(24, 24), 0, false));
            // With the last argument true, the box corner counts as a hit because it lies within
            // the bounds.
            Assert.NotNull(ellipse.HitTest(new AnnPoint(24, 24), 0, true));
            Assert.NotNull(rect.HitTest(new AnnPoint(168, 48), 0, false));
        }

        [Fact]
        public void PieCoversItsSweep()
        {
            AnnContainer container = Host.Container();
            var pie = new AnnPieObject();
            // The centre is (100, 100). Angles grow clockwise on screen, so a sweep from 0 to 90
            // fills the lower-right quarter.
            pie.Bounds = new AnnRectangle(50, 50, 100, 100);
            pie.StartAngle = 0;
            pie.SweepAngle = 90;
            pie.Brush = new AnnSolidBrush(Color.Blue);
            container.Objects.Add(pie);
            using (Bitmap bmp = Host.Draw(container))
            {
                // (120, 120) is in the lower-right quarter; (80, 120) and (120, 80) are in the
                // quarters beside it.
                Assert.True(Host.Is(bmp, 120, 120, Color.Blue));
                Assert.True(Host.Is(bmp, 80, 120, Color.White));
                Assert.True(Host.Is(bmp, 120, 80, Color.White));
            }
            Assert.NotNull(pie.HitTest(new AnnPoint(120, 120), 0, false));
            Assert.Null(pie.HitTest(new AnnPoint(80, 80), 0, false));
            // 90 degrees points straight down: radius 50 below (100, 100).
            Assert.Equal(new PointF(100, 150), pie.GetPoint(90).ToPointF());
            // Dragging the end past the start keeps the sweep's direction.
            pie.SetAnglesFromStartAndEnd(0, -160);
            Assert.Equal(200f, pie.SweepAngle);
        }

        [Fact]
        public void RulerMeasuresInItsUnitWithGaugesAndTicks()
        {
            AnnContainer container = Host.Container();
            var ruler = new AnnRulerObject();
            ruler.StartPoint = new AnnPoint(20, 100);
            ruler.EndPoint = new AnnPoint(116, 100);
            ruler.Pen = Host.Pen(Color.Blue);
            ruler.MeasurementUnit = AnnUnit.Point;
            container.Objects.Add(ruler);
            // 96 pixels at 96 dpi is 1 inch, which is 72 points.
            Assert.Equal(72f, AnnRulerObject.GetRulerLength(ruler.StartPoint, ruler.EndPoint, AnnUnit.Point, container.UnitConverter).Value, 3);
            Assert.Equal(1f, AnnRulerObject.GetRulerLength(ruler.StartPoint, ruler.EndPoint, AnnUnit.Inch, container.UnitConverter).Value, 3);
            using (Bitmap bmp = Host.Draw(container))
            {
                // (20, 92) is 8 pixels above the start point, on the gauge.
                Assert.True(Host.Is(bmp, 20, 92, Color.Blue));
                // Large ticks every 10 points: 13.3 pixels.
                Assert.True(Host.Is(bmp, 33, 97, Color.Blue));
            }
            ruler.ShowGauge = false;
            ruler.ShowTickMarks = false;
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 20, 92, Color.White));
                Assert.True(Host.Is(bmp, 33, 97, Color.White));
                // Without gauge and ticks, the line itself still draws at y 100.
                Assert.True(Host.Is(bmp, 30, 100, Color.Blue));
            }
        }

        [Fact]
        public void PolylinePolygonAndClosedCurve()
        {
            AnnContainer container = Host.Container();
            // The points form a right triangle. (80, 40) is inside it, and (100, 60) lies on its
            // vertical side.
            var points = new[] { new AnnPoint(20, 20), new AnnPoint(100, 20), new AnnPoint(100, 100) };
            var polyline = new AnnPolylineObject();
            var polygon = new AnnPolygonObject();
            var curve = new AnnClosedCurveObject();
            // Polygon and closed curve are typed as polylines here, so the same setup feeds all
            // three.
            foreach (AnnPolylineObject obj in new AnnPolylineObject[] { polyline, polygon, curve })
            {
                obj.Points.AddRange(points);
                obj.Pen = Host.Pen(Color.Red);
                container.Objects.Add(obj);
            }
            // Only the closed shapes hold their inside.
            Assert.Null(polyline.HitTest(new AnnPoint(80, 40), 0, false));
            Assert.NotNull(polygon.HitTest(new AnnPoint(80, 40), 0, false));
            Assert.NotNull(curve.HitTest(new AnnPoint(80, 40), 0, false));
            Assert.NotNull(polyline.HitTest(new AnnPoint(100, 60), 2, false));
            // Opening the polygon drops its inside from hit testing, as for the polyline.
            polygon.Closed = false;
            Assert.Null(polygon.HitTest(new AnnPoint(80, 40), 0, false));
            container.Objects.Remove(polygon);
            container.Objects.Remove(polyline);
            using (Bitmap bmp = Host.Draw(container))
            {
                // The curve passes through its points and bulges past the straight sides.
                Assert.True(Host.Is(bmp, 100, 100, Color.Red));
                // (60, 60) lies on the triangle's straight diagonal, which the curve leaves
                // behind. The pixels right of x 100 come from the curve bulging past the vertical
                // side.
                Assert.True(Host.Is(bmp, 60, 60, Color.White));
                Assert.True(Host.Count(bmp, new Rectangle(101, 20, 40, 80), Color.Red) > 0);
            }
        }

        [Fact]
        public void GroupDrawsHitTestsStylesAndUngroupsItsObjects()
        {
            AnnContainer container = Host.Container();
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(20, 20, 40, 40);
            var ruler = new AnnRulerObject();
            ruler.StartPoint = new AnnPoint(100, 100);
            ruler.EndPoint = new AnnPoint(150, 100);
            var group = new AnnGroupObject();
            group.Objects.Add(rect);
            group.Objects.Add(ruler);
            // The unrelated line takes index 0, so the group sits at index 1 for the order check
            // after ungrouping.
            container.Objects.Add(new AnnLineObject());
            container.Objects.Add(group);
            // The group's pen, brush and font are passed to its children as the same instances. A
            // child that has no brush or font is skipped.
            group.Pen = Host.Pen(Color.Red);
            group.Brush = new AnnSolidBrush(Color.Yellow);
            var font = new AnnFont("DejaVu Sans", new AnnLength(8f, AnnUnit.Point), FontStyle.Regular);
            group.Font = font;
            Assert.Same(group.Pen, ruler.Pen);
            Assert.Same(group.Brush, rect.Brush);
            Assert.False(ruler.HasBrush);
            Assert.Same(font, ruler.Font);
            Assert.False(rect.HasFont);

            // Moved by (10, 5), the rectangle spans 30 to 70 by 25 to 65, and the ruler runs from
            // 110 to 160 at y 105.
            group.Translate(10, 5);
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 50, 45, Color.Yellow));
                Assert.True(Host.Is(bmp, 30, 45, Color.Red));
                Assert.True(Host.Is(bmp, 135, 105, Color.Red));
            }
            Assert.Same(group, container.HitTest(new AnnPoint(50, 45), 0, false));
            // (25, 22) was inside the rectangle before the move but is outside it now.
            Assert.Null(container.HitTest(new AnnPoint(25, 22), 0, false));

            // The group's translation moves into each child, and the group is left with an
            // identity transform.
            group.ApplyTransform();
            Assert.True(group.Transform.IsIdentity);
            Assert.Equal(10f, rect.Transform.OffsetX);
            group.Translate(0, 10);
            group.Ungroup();
            // The group stays in the container, and its children follow it in their original
            // order.
            Assert.Equal(new AnnObject[] { container.Objects[0], group, rect, ruler }, container.Objects);
            Assert.Null(rect.Group);
            // The ruler carries (10, 5) from ApplyTransform plus the group's later (0, 10).
            Assert.Equal(new PointF(10, 15), new PointF(ruler.Transform.OffsetX, ruler.Transform.OffsetY));
            // The rectangle now spans 30 to 70 by 35 to 75, and it is hit directly rather than
            // through a group.
            Assert.Same(rect, container.HitTest(new AnnPoint(50, 55), 0, false));
        }

        [Fact]
        public void MovesScalesAndRotatesAnObject()
        {
            AnnContainer container = Host.Container();
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(20, 20, 40, 20);
            rect.Brush = new AnnSolidBrush(Color.Blue);
            container.Objects.Add(rect);
            // Moved to 30 to 70 by 30 to 50.
            rect.Translate(10, 10);
            Assert.NotNull(rect.HitTest(new AnnPoint(65, 45), 0, false));
            // Scaling about an origin in inches keeps that point in place.
            rect.Scale(2, 2, new AnnPoint(0.3125f, 0.3125f, AnnUnit.Inch));
            Assert.NotNull(rect.HitTest(new AnnPoint(105, 65), 0, false));
            Assert.Null(rect.HitTest(new AnnPoint(25, 25), 0, false));
            // A quarter turn about (30, 30) maps each offset (dx, dy) to (-dy, dx). The rectangle
            // becomes -10 to 30 by 30 to 110.
            rect.Rotate(90, new AnnPoint(30, 30));
            Assert.NotNull(rect.HitTest(new AnnPoint(10, 50), 0, false));
            Assert.Null(rect.HitTest(new AnnPoint(50, 50), 0, false));
            // A fresh matrix drops every transform, which leaves the original bounds of 20 to 60
            // by 20 to 40.
            rect.Transform = new Matrix();
            Assert.NotNull(rect.HitTest(new AnnPoint(50, 30), 0, false));
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 50, 30, Color.Blue));
        }

        [Fact]
        public void ClonesAreIndependentCopies()
        {
            AnnContainer container = Host.Container();
            var polygon = new AnnClosedCurveObject();
            polygon.Points.Add(new AnnPoint(1, 2));
            polygon.Tension = 0.5f;
            polygon.Pen = Host.Pen(Color.Red);
            polygon.Name = "curve";
            polygon.Translate(3, 4);
            var pie = new AnnPieObject();
            pie.Bounds = new AnnRectangle(1, 2, 3, 4);
            pie.SweepAngle = 45;
            var ruler = new AnnRulerObject();
            ruler.EndPoint = new AnnPoint(5, 6);
            ruler.Precision = 4;
            var group = new AnnGroupObject();
            group.Objects.Add(pie);
            group.Objects.Add(ruler);
            container.Objects.Add(polygon);
            container.Objects.Add(group);

            // The copy gets its own points and transform, so adding a point and moving the copy
            // leave the original with one point and an offset of 3.
            var curveCopy = (AnnClosedCurveObject)polygon.Clone();
            curveCopy.Points.Add(new AnnPoint(7, 8));
            curveCopy.Translate(1, 0);
            Assert.Single(polygon.Points);
            Assert.Equal(3f, polygon.Transform.OffsetX);
            // Tension, name, pen and container compare equal between the copy and the original.
            Assert.Equal(new object[] { 0.5f, "curve", polygon.Pen, container }, new object[] { curveCopy.Tension, curveCopy.Name, curveCopy.Pen, curveCopy.Container });

            // Cloning a group copies its children and links each copy to the new group. The
            // original group keeps its own pie.
            var groupCopy = (AnnGroupObject)group.Clone();
            var pieCopy = Assert.IsType<AnnPieObject>(groupCopy.Objects[0]);
            var rulerCopy = Assert.IsType<AnnRulerObject>(groupCopy.Objects[1]);
            Assert.NotSame(pie, pieCopy);
            Assert.Same(groupCopy, pieCopy.Group);
            Assert.Equal(new object[] { 45f, pie.Bounds.ToRectangleF(), 4, new PointF(5, 6) },
                new object[] { pieCopy.SweepAngle, pieCopy.Bounds.ToRectangleF(), rulerCopy.Precision, rulerCopy.EndPoint.ToPointF() });
            Assert.Same(pie, group.Objects[0]);
        }
    }
}
