/*
 * Checks the annotation unit layer: conversions among pixels, inches and points at separate
 * horizontal and vertical dpi, the same conversions on points, rectangles, sizes, lengths and
 * fonts, mapping through a matrix between logical and physical space, and the designer's snap
 * helpers. Each fact builds its own converter and matrices, so no state is shared between them.
 */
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
            // 36 pt is half an inch, and half of 120 dpi is 60 px.
            Assert.Equal(60f, conv.ConvertHorizontal(36f, AnnUnit.Point, AnnUnit.Pixel), 3);
            Assert.Equal(36f, conv.ConvertHorizontal(60f, AnnUnit.Pixel, AnnUnit.Point), 3);
            // Vertical conversion uses the 144 dpi: 144 px is one inch, which is 72 pt.
            Assert.Equal(72f, conv.ConvertVertical(144f, AnnUnit.Pixel, AnnUnit.Point), 3);
            // Without a converter the default is 96 dpi.
            Assert.Equal(9f, AnnUnitConverter.ConvertHorizontal(null, 12f, AnnUnit.Pixel, AnnUnit.Point), 3);

            // Half an inch on each axis: X becomes 0.5 × 120 = 60 px, Y becomes 0.5 × 144 = 72 px.
            AnnPoint p = new AnnPoint(36f, 36f, AnnUnit.Point).ConvertTo(conv, AnnUnit.Pixel);
            Assert.Equal(new PointF(60f, 72f), p.ToPointF());
            Assert.Equal(AnnUnit.Pixel, p.Unit);
            // Inches to points needs no dpi: 1 in is 72 pt on either axis.
            AnnRectangle r = new AnnRectangle(1f, 1f, 2f, 0.5f, AnnUnit.Inch).ConvertTo(conv, AnnUnit.Point);
            Assert.Equal(new RectangleF(72f, 72f, 144f, 36f), r.ToRectangleF());
            AnnSize s = new AnnSize(120f, 144f, AnnUnit.Pixel).ConvertTo(conv, AnnUnit.Inch);
            Assert.Equal(new SizeF(1f, 1f), s.ToSizeF());
            Assert.Equal(1.5f, new AnnLength(108f, AnnUnit.Point).Converted(conv, AnnUnit.Inch), 3);

            // Fonts are created in points whatever unit they are sized in.
            using (var bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // 12 pt is 20 px at the 120 dpi horizontal resolution, 20 / 120 × 72, so a length
                // without a unit is read as pixels here.
                using (Font f = new AnnFont("DejaVu Sans", new AnnLength(20f), FontStyle.Regular).Create(g, conv))
                    Assert.Equal(12f, f.SizeInPoints, 3);
                using (Font f = new AnnFont("DejaVu Sans", new AnnLength(0.25f, AnnUnit.Inch), FontStyle.Bold).Create(g, conv))
                    Assert.Equal(18f, f.SizeInPoints, 3);
                SizeF text = new AnnFont("DejaVu Sans", new AnnLength(16f), FontStyle.Regular).GetStringSize("Ruler", null, null).ToSizeF();
                // Only lower bounds are checked, as the measured size depends on the font the
                // system supplies for the name.
                Assert.True(text.Width > 20 && text.Height > 10);
            }
        }

        [Fact]
        public void MapsLogicalAndPhysicalSpace()
        {
            var matrix = new Matrix(2, 0, 0, 2, 10, 20);
            var transformer = new AnnTransformer(new AnnUnitConverter(), matrix);
            // Points pass through pixels around the matrix and keep their unit.
            AnnPoint physical = transformer.PointToPhysical(new AnnPoint(1, 1, AnnUnit.Inch));
            Assert.Equal(AnnUnit.Inch, physical.Unit);
            // 1 in is 96 px at the default dpi; 96 × 2 + 10 = 202 px, given back in inches; Y
            // gives 96 × 2 + 20 = 212.
            Assert.Equal(202f / 96, physical.X, 4);
            Assert.Equal(212f / 96, physical.Y, 4);
            AnnPoint logical = transformer.PointToLogical(physical);
            Assert.Equal(1f, logical.X, 4);
            Assert.Equal(1f, logical.Y, 4);
            Assert.Equal(new RectangleF(10, 20, 20, 40),
                transformer.RectangleToPhysical(new AnnRectangle(0, 0, 10, 20)).ToRectangleF());
            Assert.Equal(new RectangleF(0, 0, 10, 20),
                transformer.RectangleToLogical(new AnnRectangle(10, 20, 20, 40)).ToRectangleF());

            var plain = new Transformer(matrix);
            PointF[] points = { new PointF(1, 1) };
            Assert.Equal(new[] { new PointF(12, 22) }, plain.PointToPhysical(points));
            // The array passed in is left unchanged; the mapped points come back separately.
            Assert.Equal(new PointF(1, 1), points[0]);
            Assert.Equal(new PointF(1, 1), plain.PointToLogical(new PointF(12, 22)));
            Assert.Equal(new RectangleF(10, 20, 20, 40), plain.RectangleToPhysical(new RectangleF(0, 0, 10, 20)));
        }

        [Fact]
        public void SnapsToPixelsAnglesAndDiagonals()
        {
            var conv = new AnnUnitConverter();
            // 10.6 rounds to 11 and 10.2 to 10.
            AnnPoint p = AnnDesigner.SnapToPixel(new AnnPoint(10.6f, 10.2f), 1, conv, new Matrix());
            Assert.Equal(new PointF(11, 10), p.ToPointF());
            p = AnnDesigner.SnapToPixel(new AnnPoint(10.6f, 10.2f), 0.5f, conv, new Matrix());
            Assert.Equal(new PointF(10.5f, 10), p.ToPointF());
            // Snapping is to physical pixels: at scale 2 a logical half pixel.
            p = AnnDesigner.SnapToPixel(new AnnPoint(10.3f, 0), 1, conv, new Matrix(2, 0, 0, 2, 0, 0));
            // 10.3 logical is 20.6 physical, which rounds to 21 and maps back to 10.5.
            Assert.Equal(10.5f, p.X, 4);

            // (10, 3) lies at about 16.7°, nearer 0° than 45°, so it snaps onto the X axis keeping
            // its length √109.
            p = AnnDesigner.SnapToAngle(new AnnPoint(0, 0), new AnnPoint(10, 3), 45, conv, new Matrix());
            Assert.Equal((float)System.Math.Sqrt(109), p.X, 3);
            Assert.Equal(0f, p.Y, 3);
            p = AnnDesigner.SnapToAngle(new AnnPoint(0, 0), new AnnPoint(10, 8), 45, conv, new Matrix());
            Assert.Equal(p.X, p.Y, 3);

            // The diagonal point takes the smaller absolute offset, 4, with each axis keeping its
            // sign.
            Assert.Equal(new PointF(4, -4), AnnDesigner.SnapToDiagonal(new AnnPoint(0, 0), new AnnPoint(10, -4)).ToPointF());
            Assert.Equal(new PointF(-3, 3), AnnDesigner.SnapToDiagonal(new AnnPoint(0, 0), new AnnPoint(-3, 7)).ToPointF());
            // A zero X offset makes the smaller offset zero, so the point stays on the start.
            Assert.Equal(new PointF(5, 5), AnnDesigner.SnapToDiagonal(new AnnPoint(5, 5), new AnnPoint(5, 9)).ToPointF());
        }
    }
}
