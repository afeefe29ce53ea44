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
            Assert.True(ruler.InvalidRectangle.Right > 140);
            Assert.Equal("Length", ruler.HitTest(new AnnPoint(140, 100), 0, false));
            using (Bitmap bmp = Host.Draw(container))
                Assert.True(Host.Count(bmp, label, Color.Blue) > 10);

            ruler.ShowLength = false;
            Assert.Null(ruler.HitTest(new AnnPoint(140, 100), 0, false));
            using (Bitmap bmp = Host.Draw(container))
                Assert.Equal(0, Host.Count(bmp, label, Color.Blue));
        }

        [Fact]
        public void ZeroSweepPieIsALineInPixels()
        {
            AnnContainer container = Host.Container();
            var pie = new AnnPieObject();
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
            group.Objects.Add(ellipse);
            group.Translate(5, 0);
            var ruler = new AnnRulerObject();
            ruler.StartPoint = new AnnPoint(20, 100);
            ruler.EndPoint = new AnnPoint(120, 100);
            ruler.MeasurementUnit = AnnUnit.Inch;
            container.Objects.Add(group);
            container.Objects.Add(ruler);

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, container.Objects);
            stream.Position = 0;
            var loaded = (AnnObjectCollection)new BinaryFormatter().Deserialize(stream);

            AnnContainer other = Host.Container();
            foreach (AnnObject obj in loaded)
                other.Objects.Add(obj);
            var loadedGroup = Assert.IsType<AnnGroupObject>(other.Objects[0]);
            var loadedEllipse = Assert.IsType<AnnEllipseObject>(loadedGroup.Objects[0]);
            Assert.Equal("ellipse", loadedEllipse.Name);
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
    }
}
