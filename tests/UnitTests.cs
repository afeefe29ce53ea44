using System.Drawing;
using System.Drawing.Drawing2D;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class UnitTests
    {
        [Fact]
        public void ConvertsPixelInchAndPointAtTheConverterDpi()
        {
            // 120 dpi across, 144 dpi down: 1 in = 120 px = 72 pt horizontally.
            var conv = new AnnUnitConverter(120f, 144f);
            Assert.Equal(120f, conv.ConvertHorizontal(1f, AnnUnit.Inch, AnnUnit.Pixel), 3);
            Assert.Equal(0.5f, conv.ConvertHorizontal(60f, AnnUnit.Pixel, AnnUnit.Inch), 3);
            Assert.Equal(72f, conv.ConvertHorizontal(1f, AnnUnit.Inch, AnnUnit.Point), 3);
            Assert.Equal(2f, conv.ConvertHorizontal(144f, AnnUnit.Point, AnnUnit.Inch), 3);
            Assert.Equal(60f, conv.ConvertHorizontal(36f, AnnUnit.Point, AnnUnit.Pixel), 3);
            Assert.Equal(36f, conv.ConvertHorizontal(60f, AnnUnit.Pixel, AnnUnit.Point), 3);
            Assert.Equal(72f, conv.ConvertVertical(144f, AnnUnit.Pixel, AnnUnit.Point), 3);
            // Without a converter the default is 96 dpi.
            Assert.Equal(9f, AnnUnitConverter.ConvertHorizontal(null, 12f, AnnUnit.Pixel, AnnUnit.Point), 3);

            AnnPoint p = new AnnPoint(36f, 36f, AnnUnit.Point).ConvertTo(conv, AnnUnit.Pixel);
            Assert.Equal(new PointF(60f, 72f), p.ToPointF());
            Assert.Equal(AnnUnit.Pixel, p.Unit);
            AnnRectangle r = new AnnRectangle(1f, 1f, 2f, 0.5f, AnnUnit.Inch).ConvertTo(conv, AnnUnit.Point);
            Assert.Equal(new RectangleF(72f, 72f, 144f, 36f), r.ToRectangleF());
            AnnSize s = new AnnSize(120f, 144f, AnnUnit.Pixel).ConvertTo(conv, AnnUnit.Inch);
            Assert.Equal(new SizeF(1f, 1f), s.ToSizeF());
            Assert.Equal(1.5f, new AnnLength(108f, AnnUnit.Point).Converted(conv, AnnUnit.Inch), 3);

            // Fonts are created in points whatever unit they are sized in.
            using (var bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using (Font f = new AnnFont("DejaVu Sans", new AnnLength(20f), FontStyle.Regular).Create(g, conv))
                    Assert.Equal(12f, f.SizeInPoints, 3);
                using (Font f = new AnnFont("DejaVu Sans", new AnnLength(0.25f, AnnUnit.Inch), FontStyle.Bold).Create(g, conv))
                    Assert.Equal(18f, f.SizeInPoints, 3);
                SizeF text = new AnnFont("DejaVu Sans", new AnnLength(16f), FontStyle.Regular).GetStringSize("Ruler", null, null).ToSizeF();
                Assert.True(text.Width > 20 && text.Height > 10);
            }
        }
    }
}
