using System.Collections.Generic;
using System.Drawing;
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
            designer.MouseDown(Host.Mouse(30, 40, MouseButtons.Right));

            var polyline = Assert.IsType<AnnPolylineObject>(Assert.Single(container.Objects));
            Assert.Equal(new[] { new PointF(10, 10), new PointF(50, 10), new PointF(30, 40) },
                polyline.Points.ConvertAll(p => p.ToPointF()));
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Is(bmp, 30, 10, Color.Red));
        }
    }
}
