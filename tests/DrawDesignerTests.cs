/*
 * Drives each draw designer with synthetic mouse events from Host.Mouse and checks the object it
 * leaves in the container. Tests check the geometry of that object, how the container's transform
 * maps client points to logical ones, and the sequence of Draw events. Host.Drag is used for
 * press, move and release gestures. Each designer gets a template with a red pen, so drawn
 * outlines can be found in the bitmap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class DrawDesignerTests
    {
        [Fact]
        public void PolylineIsDrawnByClicksAndEndedByAnotherButton()
        {
            AnnContainer container = Host.Container();
            var designer = Host.Designer<AnnPolylineDrawDesigner>(container);
            var template = new AnnPolylineObject();
            template.Pen = Host.Pen(Color.Red);
            designer.ObjectTemplate = template;
            designer.MouseDown(Host.Mouse(10, 10));
            designer.MouseUp(Host.Mouse(10, 10));
            designer.MouseMove(Host.Mouse(50, 10));
            designer.MouseDown(Host.Mouse(50, 10));
            designer.MouseUp(Host.Mouse(50, 10));
            // The trailing point passes over the first vertex, which stays.
            designer.MouseMove(Host.Mouse(10, 10));
            designer.MouseMove(Host.Mouse(30, 40));
            // A press with another button ends the polyline, and the last moved-to point (30,40)
            // becomes its final vertex.
            designer.MouseDown(Host.Mouse(30, 40, MouseButtons.Right));

            var polyline = Assert.IsType<AnnPolylineObject>(Assert.Single(container.Objects));
            Assert.Equal(new[] { new PointF(10, 10), new PointF(50, 10), new PointF(30, 40) },
                polyline.Points.ConvertAll(p => p.ToPointF()));
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 30, 10, Color.Red));
        }

        /// <summary>
        /// Creates a designer of type T and gives it the template with a red pen, so its outline
        /// can be found in the rendered bitmap.
        /// </summary>
        private static T Designer<T>(AnnContainer container, AnnObject template) where T : AnnDrawDesigner, new()
        {
            T designer = Host.Designer<T>(container);
            template.Pen = Host.Pen(Color.Red);
            designer.ObjectTemplate = template;
            return designer;
        }

        [Fact]
        public void RectangleEllipseAndSquareAreDrawnByDragging()
        {
            AnnContainer container = Host.Container();
            // The container is shown at scale 2, so client points are twice the logical ones.
            container.Transform = new Matrix(2, 0, 0, 2, 0, 0);
            Host.Drag(Designer<AnnRectangleDrawDesigner>(container, new AnnRectangleObject()), 20, 20, 80, 60);
            Host.Drag(Designer<AnnRectangleDrawDesigner>(container, new AnnEllipseObject()), 80, 60, 20, 100);
            Host.Drag(Designer<AnnSquareDrawDesigner>(container, new AnnRectangleObject()), 100, 100, 160, 120);
            Assert.Equal(3, container.Objects.Count);
            var rect = Assert.IsType<AnnRectangleObject>(container.Objects[0]);
            // The drag from (20,20) to (80,60) is halved to (10,10) to (40,30), which gives a 30
            // by 20 rectangle.
            Assert.Equal(new RectangleF(10, 10, 30, 20), rect.Bounds.ToRectangleF());
            var ellipse = Assert.IsType<AnnEllipseObject>(container.Objects[1]);
            // This drag runs right to left, from logical (40,30) to (10,50). The bounds keep that
            // direction, with a width of -30, rather than being normalised.
            Assert.Equal(RectangleF.FromLTRB(40, 30, 10, 50), ellipse.Bounds.ToRectangleF());
            // The drag covers 30 by 10 logical units, and the square takes the smaller side: 10 by
            // 10 at (50,50).
            Assert.Equal(new RectangleF(50, 50, 10, 10), ((AnnRectangleObject)container.Objects[2]).Bounds.ToRectangleF());
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 50, 20, Color.Red));
                // (50,20) is on the rectangle's top edge at logical y 10. (20,80) is logical
                // (10,40), the ellipse's leftmost point, so the reversed bounds still draw.
                Assert.True(Host.Is(bmp, 20, 80, Color.Red));
            }
        }

        [Fact]
        public void LineAndRulerAreDrawnByDraggingAndSnapInExtendedMode()
        {
            AnnContainer container = Host.Container();
            Host.Drag(Designer<AnnLineDrawDesigner>(container, new AnnLineObject()), 10, 10, 60, 20);
            AnnLineDrawDesigner designer = Designer<AnnLineDrawDesigner>(container, new AnnRulerObject());
            designer.ExtendedMode = true;
            // In extended mode the drag vector (50,10) is snapped, here onto the horizontal,
            // keeping its length √2600, about 50.99.
            Host.Drag(designer, 10, 100, 60, 110);
            var line = Assert.IsType<AnnLineObject>(container.Objects[0]);
            Assert.Equal(new PointF(60, 20), line.EndPoint.ToPointF());
            var ruler = Assert.IsType<AnnRulerObject>(container.Objects[1]);
            Assert.Equal(10f + (float)System.Math.Sqrt(2600), ruler.EndPoint.X, 3);
            Assert.Equal(100f, ruler.EndPoint.Y, 3);
        }

        [Fact]
        public void PieIsDrawnByDraggingAndCircularPieBySweeping()
        {
            AnnContainer container = Host.Container();
            var template = new AnnPieObject();
            template.SweepAngle = 30;
            Host.Drag(Designer<AnnPieDrawDesigner>(container, template), 20, 20, 80, 60);
            var pie = Assert.IsType<AnnPieObject>(container.Objects[0]);
            // The drawn pie has a start angle of 0 and a sweep of 360, not the template's sweep of
            // 30.
            Assert.Equal(new object[] { new RectangleF(20, 20, 60, 40), 0f, 360f },
                new object[] { pie.Bounds.ToRectangleF(), pie.StartAngle, pie.SweepAngle });

            // A click sets the centre, a move the radius and start, a drag the sweep.
            AnnCircularPieDrawDesigner designer = Designer<AnnCircularPieDrawDesigner>(container, new AnnPieObject());
            designer.MouseDown(Host.Mouse(100, 100));
            Assert.False(designer.MouseUp(Host.Mouse(100, 100)));
            designer.MouseMove(Host.Mouse(140, 100));
            Host.Drag(designer, 140, 100, 100, 140);
            var circular = Assert.IsType<AnnPieObject>(container.Objects[1]);
            // The centre is (100,100) and the move to (140,100) sets the radius to 40, giving
            // bounds of 60 to 140 with the start at 0. Dragging to (100,140) sweeps a quarter
            // turn, 90 degrees.
            Assert.Equal(new object[] { new RectangleF(60, 60, 80, 80), 0f, 90f },
                new object[] { circular.Bounds.ToRectangleF(), circular.StartAngle, circular.SweepAngle });
        }

        [Fact]
        public void DrawEventReportsEachStepAndCancel()
        {
            AnnContainer container = Host.Container();
            AnnRectangleDrawDesigner designer = Designer<AnnRectangleDrawDesigner>(container, new AnnRectangleObject());
            var steps = new List<AnnDesignerOperationStatus>();
            designer.Draw += (s, e) => steps.Add(e.OperationStatus);
            Host.Drag(designer, 20, 20, 80, 60);
            designer.MouseDown(Host.Mouse(20, 20));
            designer.MouseMove(Host.Mouse(50, 50));
            // Another button cancels, and so does a call to Cancel.
            designer.MouseDown(Host.Mouse(50, 50, MouseButtons.Right));
            // After a cancel no drawing is in progress, so the move is not handled.
            Assert.False(designer.MouseMove(Host.Mouse(60, 60)));
            designer.MouseDown(Host.Mouse(20, 20));
            designer.Cancel();
            Assert.Single(container.Objects);
            Assert.Null(designer.DrawObject);
            // The completed drag reports Start, Working and End. The right press cancels the
            // second drawing, and Cancel ends the third, which was only started.
            Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Working, AnnDesignerOperationStatus.End,
                AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Working, AnnDesignerOperationStatus.Canceled,
                AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Canceled }, steps.ToArray());
        }
    }
}
