using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    public class ViewerTests
    {
        /// <summary>A 200x100 viewer on a form, showing a red 100x50 image.</summary>
        private static RasterImageViewer Viewer()
        {
            var form = new Form();
            form.ClientSize = new Size(200, 100);
            var viewer = new RasterImageViewer();
            viewer.Dock = DockStyle.Fill;
            form.Controls.Add(viewer);
            form.CreateControl();
            using (var bmp = new Bitmap(100, 50))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                viewer.Image = new RasterImage(bmp);
            }
            return viewer;
        }

        [Fact]
        public void ZoomsInAndOutOverTheZoomLevels()
        {
            RasterImageViewer viewer = Viewer();
            Assert.Equal(1f, viewer.ScaleFactor);
            viewer.ZoomInOneStep();
            Assert.Equal(1.5f, viewer.ScaleFactor);
            viewer.ZoomOutOneStep();
            Assert.Equal(1f, viewer.ScaleFactor);
            viewer.ZoomImage(20f);
            viewer.ZoomOutOneStep();
            Assert.Equal(16f, viewer.ScaleFactor);
            // Below the first level there is no level to step out to.
            viewer.ZoomImage(0.2f);
            viewer.ZoomOutOneStep();
            Assert.Equal(0.2f, viewer.ScaleFactor);
            viewer.ZoomImage(0.25f);
            viewer.ZoomOutOneStep();
            Assert.Equal(0.25f, viewer.ScaleFactor);
            viewer.ZoomInOneStep();
            Assert.Equal(0.5f, viewer.ScaleFactor);
        }
    }
}
