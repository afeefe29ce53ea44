using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class EditDesignerTests
    {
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
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect, new AnnEllipseControlPoint());
            designer.FramePen = Host.Pen(Color.Lime);
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 75, 50, Color.Lime));
                Assert.True(Host.Is(bmp, 150, 65, Color.Lime));
                Assert.True(Host.Is(bmp, 50, 50, Color.Yellow));
            }
            // A round handle is not hit in the corner of its box.
            Assert.False(designer.MouseDown(Host.Mouse(47, 47)));
            Assert.True(designer.MouseDown(Host.Mouse(51, 51)));
        }

        [Fact]
        public void EditHandlersCanCancelTheOperation()
        {
            AnnContainer container = Host.Container();
            AnnRectangleObject rect = Rectangle(container, 50, 50, 40, 40);
            var designer = Host.Edit<AnnRectangleEditDesigner>(container, rect);
            var statuses = new List<AnnDesignerOperationStatus>();
            designer.Edit += (s, e) => { statuses.Add(e.OperationStatus); e.Cancel = e.OperationStatus == AnnDesignerOperationStatus.Start; };
            Host.Drag(designer, 70, 70, 80, 90);
            Assert.True(rect.Transform.IsIdentity);
            Assert.Equal(new[] { AnnDesignerOperationStatus.Start }, statuses.ToArray());

            // Cancelled on the first move, the drag ends there.
            statuses.Clear();
            designer.Edit += (s, e) => e.Cancel = statuses.Count == 3;
            Host.Drag(designer, 70, 70, 80, 90);
            Assert.False(designer.MouseMove(Host.Mouse(100, 100)));
            Assert.Equal(new[] { AnnDesignerOperationStatus.Start, AnnDesignerOperationStatus.Working,
                AnnDesignerOperationStatus.Working, AnnDesignerOperationStatus.Canceled }, statuses.ToArray());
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
            Assert.Contains(factors, f => System.Math.Abs(f - 1.3f) < 1e-4);
            Assert.True(group.Transform.IsIdentity);
            using (Bitmap bmp = Host.Draw(container))
            {
                Assert.True(Host.Is(bmp, 100, 115, Color.Red));
                Assert.True(Host.Is(bmp, 180, 60, Color.Red));
            }
        }
    }
}
