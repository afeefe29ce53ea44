using System.Drawing;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations.Tests
{
    /// <summary>
    /// Joins the library's parts the way a host program does: a container with bounds and a unit
    /// converter, drawn onto a bitmap, and designers owned by a control on a form.
    /// </summary>
    internal static class Host
    {
        public static AnnContainer Container(float dpi = 96f)
        {
            var container = new AnnContainer();
            container.Bounds = new AnnRectangle(0, 0, 200, 200);
            container.UnitConverter = new AnnUnitConverter(dpi, dpi);
            return container;
        }

        public static Bitmap Draw(AnnContainer container)
        {
            var bmp = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                container.Draw(g);
            }
            return bmp;
        }

        public static AnnPen Pen(Color color, float width = 1f)
        {
            return new AnnPen(color, new AnnLength(width));
        }

        public static bool Is(Bitmap bmp, int x, int y, Color color)
        {
            return bmp.GetPixel(x, y).ToArgb() == color.ToArgb();
        }

        /// <summary>Counts the pixels in an area that are close to a colour.</summary>
        public static int Count(Bitmap bmp, Rectangle area, Color color)
        {
            int n = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color c = bmp.GetPixel(x, y);
                    if (System.Math.Abs(c.R - color.R) + System.Math.Abs(c.G - color.G) + System.Math.Abs(c.B - color.B) < 100)
                        n++;
                }
            return n;
        }

        /// <summary>Puts the control on a form, filling its client area.</summary>
        public static T OnForm<T>(T control, int width, int height) where T : Control
        {
            var form = new Form();
            form.ClientSize = new Size(width, height);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.CreateControl();
            return control;
        }

        /// <summary>A control on a form, as the Owner of designers.</summary>
        public static Control Owner()
        {
            return OnForm(new Panel(), 200, 200);
        }

        public static T Designer<T>(AnnContainer container) where T : AnnDesigner, new()
        {
            var designer = new T();
            designer.Owner = Owner();
            designer.Container = container;
            return designer;
        }

        /// <summary>
        /// An edit designer on an object, its control points filled with visible handles and
        /// started, as a host does when the object is selected.
        /// </summary>
        public static T Edit<T>(AnnContainer container, AnnObject obj, AnnControlPoint handle = null) where T : AnnEditDesigner, new()
        {
            T designer = Designer<T>(container);
            designer.EditObject = obj;
            for (int i = 0; i < designer.ControlPoints.Count; i++)
            {
                AnnRectangleControlPoint point = handle as AnnRectangleControlPoint ?? new AnnRectangleControlPoint();
                point.Size = new AnnSize(6, 6);
                point.Pen = Pen(Color.Blue);
                point.Brush = new AnnSolidBrush(Color.Yellow);
                designer.ControlPoints[i] = point;
            }
            designer.Start();
            return designer;
        }

        /// <summary>Presses the left button, moves and releases it, as the owner control reports.</summary>
        public static void Drag(AnnDesigner designer, int x1, int y1, int x2, int y2)
        {
            designer.MouseDown(Mouse(x1, y1));
            designer.MouseMove(Mouse(x2, y2));
            designer.MouseUp(Mouse(x2, y2));
        }

        public static MouseEventArgs Mouse(int x, int y, MouseButtons button = MouseButtons.Left)
        {
            return new MouseEventArgs(button, 1, x, y, 0);
        }
    }
}
