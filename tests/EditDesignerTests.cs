/*
 * Drives the edit designers that a host attaches to a selected annotation object. Each test builds
 * its own container through Host and adds an object. It then attaches a designer with Host.Edit,
 * which fills every control point with a 6-by-6 yellow handle and calls Start. Mouse input goes in
 * through Host.Drag (press, one move, release) or through direct calls. The assertions read
 * bounds, points, angles and transforms, the events the designer raised, container hit tests, or
 * pixels drawn by Host.Draw.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class EditDesignerTests
    {
        /// <summary>
        /// Adds the rectangle to the container before returning it, so the designers and Host.Draw
        /// below can find it.
        /// </summary>
        private static AnnRectangleObject Rectangle(AnnContainer container, float x, float y, float w, float h)
        {
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(x, y, w, h);
            container.Objects.Add(rect);
            return rect;
        }

        [Fact]
        public void DrawsRoundHandlesAndTheFrame()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject rect = Rectangle(container, 50, 50, 100, 60);
            // Host.Edit uses this handle only if it casts to AnnRectangleControlPoint, and then
            // puts the same instance into every control point slot.
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect, new AnnEllipseControlPoint());
            designer.FramePen = Host.Pen(Color.Lime);
            // (75, 50) on the top edge and (150, 65) on the right edge lie between handles, so
            // they show the frame pen. (50, 50) is the top-left handle's centre and shows its
            // yellow brush.
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 75, 50, Color.Lime));
                Assert.True(Host.Is(bmp, 150, 65, Color.Lime));
                Assert.True(Host.Is(bmp, 50, 50, Color.Yellow));
            }
            // A round handle is not hit in the corner of its box.
            Assert.False(designer.MouseDown(Host.Mouse(47, 47)));
            // The handle spans 47 to 53 about (50, 50). (51, 51) is about 1.4 from the centre,
            // inside a radius of 3, while (47, 47) is about 4.2 away.
            Assert.True(designer.MouseDown(Host.Mouse(51, 51)));
        }

        [Fact]
        public void EditHandlersCanCancelTheOperation()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject rect = Rectangle(container, 50, 50, 40, 40);
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect);
            var statuses = new List<AnnDesignerOperationStatus>();
            // Records every status and cancels only the Start event.
            designer.Edit += (s, e) => { statuses.Add(e.OperationStatus); e.Cancel = e.OperationStatus == AnnDesignerOperationStatus.Start; };
            Host.Drag(designer, 70, 70, 80, 90);
            // Once Start is cancelled, the move and release change nothing and raise no further
            // Edit events.
            Assert.True(rect.Transform.IsIdentity);
            Assert.Equal(new[] { AnnDesignerOperationStatus.Start }, statuses.ToArray());

            // Cancelled on the first move, the drag ends there.
            statuses.Clear();
            // The first handler stays attached and runs first, so this one's Cancel wins. Start
            // now goes through, and the event that makes the count 3 is cancelled; the designer
            // then reports Canceled.
            designer.Edit += (s, e) => e.Cancel = statuses.Count == 3;
            Host.Drag(designer, 70, 70, 80, 90);
            // After the cancel, a further move is not handled and adds no status.
            Assert.False(designer.MouseMove(Host.Mouse(100, 100)));
            Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Working,
                AnnDesignerOperationStatus.Working, AnnDesignerOperationStatus.Canceled }, statuses.ToArray());
            // The offset (10, 20) is the full drag from (70, 70) to (80, 90), so the work done
            // before the cancel stays applied.
            Assert.Equal(new PointF(10, 20), new PointF(rect.Transform.OffsetX, rect.Transform.OffsetY));
        }

        [Fact]
        public void GroupIsScaledByItsHandles()
        {
            AnnContainer container = Host.Container();
            var group = new AnnGroupObject();
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(50, 50, 100, 50);
            rect.Pen = Host.Pen(Color.Red);
            group.Objects.Add(rect);
            container.Objects.Add(group);
            var designer = Host.Edit<AnnGroupEditDesigner>(container, group);
            var factors = new List<float>();
            designer.Scaled += (s, e) => { Assert.Same(group, e.ScaledObject); factors.Add(e.ScaleFactor); };
            // The right-bottom handle keeps the ratio and pins the left-top corner.
            Host.Drag(designer, 150, 100, 180, 130);
            // The bottom-right handle starts at (150, 100) on the 100-by-50 rectangle. At (180,
            // 130) the width gives 130 / 100 = 1.3, and the height would give 80 / 50 = 1.6; 1.3
            // is reported.
            Assert.Contains(factors, f => System.Math.Abs(f - 1.3f) < 1e-4);
            Assert.True(group.Transform.IsIdentity);
            // Scaled by 1.3 about (50, 50), the rectangle spans 50 to 180 across and 50 to 115
            // down. (100, 115) lies on the new bottom edge and (180, 60) on the new right edge.
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 100, 115, Color.Red));
                Assert.True(Host.Is(bmp, 180, 60, Color.Red));
            }

            // A group of one horizontal line has no height to scale by, so its top handle leaves it.
            var line = new AnnLineObject();
            line.StartPoint = new AnnPoint(20, 150);
            line.EndPoint = new AnnPoint(120, 150);
            var flat = new AnnGroupObject();
            flat.Objects.Add(line);
            container.Objects.Add(flat);
            Host.Drag(Host.Edit<AnnGroupEditDesigner>(container, flat), 70, 150, 70, 130);
            Assert.Equal(new[] { new PointF(20, 150), new PointF(120, 150) }, new[] { line.StartPoint.ToPointF(), line.EndPoint.ToPointF() });
        }

        [Fact]
        public void DraggingTheBodyMovesTheObject()
        {
            AnnContainer container = Host.Container();
            // Scaling the container by 2 halves every mouse point before it reaches the object.
            container.Transform = new Matrix(2, 0, 0, 2, 0, 0);
            AnnRectangleObject rect = Rectangle(container, 20, 20, 20, 20);
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect);
            var moved = new PointF();
            designer.Translated += (s, e) => moved += new SizeF(e.DeltaX, e.DeltaY);
            // A press beside the object is not the designer's.
            Assert.False(designer.MouseDown(Host.Mouse(150, 150)));
            // (150, 150) maps to (75, 75), outside the rectangle at 20 to 40. The drag maps to
            // (30, 30) then (40, 50), a move of (10, 20).
            Host.Drag(designer, 60, 60, 80, 100);
            Assert.Equal(new PointF(10, 20), moved);
            Assert.Equal(new PointF(10, 20), new PointF(rect.Transform.OffsetX, rect.Transform.OffsetY));
            // (90, 110) maps back to (45, 55), inside the moved rectangle at 30 to 50 by 40 to 60.
            Assert.Same(rect, container.HitTest(new AnnPoint(90, 110), 0, false));
        }

        [Fact]
        public void DraggingAControlPointReshapesTheObject()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject rect = Rectangle(container, 20, 20, 40, 20);
            // (60, 40) is the bottom-right corner; moving it to (80, 70) keeps the top-left and
            // gives a 60-by-50 size.
            Host.Drag(Host.Edit<AnnRectangleEditDesigner>(container, rect), 60, 40, 80, 70);
            Assert.Equal(new RectangleF(20, 20, 60, 50), rect.Bounds.ToRectangleF());
            // (20, 45) is the middle of the new left edge; moving it to x 10 widens the rectangle
            // to 70.
            Host.Drag(Host.Edit<AnnRectangleEditDesigner>(container, rect), 20, 45, 10, 45);
            Assert.Equal(new RectangleF(10, 20, 70, 50), rect.Bounds.ToRectangleF());

            // A square keeps its sides equal.
            AnnRectangleObject square = Rectangle(container, 100, 100, 20, 20);
            // The raw drag would give a width of 50 and a height of 40; both sides come out as 40.
            Host.Drag(Host.Edit<AnnSquareEditDesigner>(container, square), 120, 120, 150, 140);
            Assert.Equal(new RectangleF(100, 100, 40, 40), square.Bounds.ToRectangleF());

            var line = new AnnLineObject();
            line.StartPoint = new AnnPoint(10, 150);
            line.EndPoint = new AnnPoint(50, 150);
            container.Objects.Add(line);
            Host.Drag(Host.Edit<AnnLineEditDesigner>(container, line), 50, 150, 60, 180);
            Assert.Equal(new PointF(60, 180), line.EndPoint.ToPointF());

            var polyline = new AnnPolylineObject();
            polyline.Points.AddRange(new[] { new AnnPoint(150, 10), new AnnPoint(190, 10), new AnnPoint(190, 50) });
            container.Objects.Add(polyline);
            Host.Drag(Host.Edit<AnnPolylineEditDesigner>(container, polyline), 190, 10, 170, 30);
            Assert.Equal(new PointF(170, 30), polyline.Points[1].ToPointF());

            // Pie handles 0 and 1 set the angles, before the rectangle's handles.
            var pie = new AnnPieObject();
            pie.Bounds = new AnnRectangle(100, 40, 40, 40);
            pie.SweepAngle = 90;
            container.Objects.Add(pie);
            // The pie's centre is (120, 60) with radius 20. (120, 80) is its 90-degree end, and
            // (100, 60) lies at 180 degrees, so the sweep becomes 180.
            Host.Drag(Host.Edit<AnnPieEditDesigner>(container, pie), 120, 80, 100, 60);
            Assert.Equal(180f, pie.SweepAngle);
            Host.Drag(Host.Edit<AnnPieEditDesigner>(container, pie), 140, 80, 150, 90);
            Assert.Equal(new RectangleF(100, 40, 50, 50), pie.Bounds.ToRectangleF());

            // A circular pie's arc end sets its angle and radius; its origin moves the pie.
            var circular = new AnnPieObject();
            circular.Bounds = new AnnRectangle(20, 100, 40, 40);
            circular.SweepAngle = 90;
            container.Objects.Add(circular);
            // (60, 120) is the angle-0 point of the radius-20 circle about (40, 120). (40, 90) is
            // 30 above that centre, at -90 degrees. The radius becomes 30, giving bounds (10, 90,
            // 60, 60). The start moves to -90 while the end stays at 90, so the sweep is 180.
            Host.Drag(Host.Edit<AnnCircularPieEditDesigner>(container, circular), 60, 120, 40, 90);
            Assert.Equal(new object[] { new RectangleF(10, 90, 60, 60), -90f, 180f },
                new object[] { circular.Bounds.ToRectangleF(), circular.StartAngle, circular.SweepAngle });
        }

        [Fact]
        public void DraggingAControlPointWithRotateRotatesTheObject()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject rect = Rectangle(container, 50, 60, 40, 20);
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect);
            designer.Rotate = true;
            float angle = 0;
            designer.Rotated += (s, e) => angle += e.RotationAngle;
            // The top-right handle turns a quarter about the centre.
            Host.Drag(designer, 90, 60, 80, 90);
            // About the centre (70, 70), the handle's offset turns from (20, -10) to (10, 20),
            // from about -26.6 to 63.4 degrees: a total of 90.
            Assert.Equal(90f, angle, 2);
            Assert.Equal(new RectangleF(50, 60, 40, 20), rect.Bounds.ToRectangleF());
            // Turned a quarter about (70, 70), the shape spans 60 to 80 across and 50 to 90 down.
            // It therefore holds (70, 88) but no longer (55, 70), while its Bounds stay as they
            // were.
            Assert.Same(rect, container.HitTest(new AnnPoint(70, 88), 0, false));
            Assert.Null(container.HitTest(new AnnPoint(55, 70), 0, false));
        }
    }
}
