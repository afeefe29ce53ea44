using System.Drawing;
using Ellalin.Metrology.Controls.Annotations;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class ContainerTests
    {
        [Fact]
        public void DrawsRectangleOutline()
        {
            var container = new AnnContainer();
            container.Bounds = new AnnRectangle(0, 0, 100, 100);
            container.UnitConverter = new AnnUnitConverter();
            var rect = new AnnRectangleObject();
            rect.Bounds = new AnnRectangle(10, 10, 50, 30);
            rect.Pen = new AnnPen(Color.Red, new AnnLength(1));
            container.Objects.Add(rect);
            using (var bmp = new Bitmap(100, 100))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    container.Draw(g);
                }
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(30, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 25).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(30, 25).ToArgb());
            }
        }
    }
}
