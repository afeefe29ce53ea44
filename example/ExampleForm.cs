using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations.Example
{
    /// <summary>
    /// Hosts the viewer, a container and the designers: the viewer shows the image, the container
    /// is drawn over it, and the viewer's mouse events go to the current designer.
    /// </summary>
    public class ExampleForm : Form
    {
        private RasterImageViewer viewer = new RasterImageViewer();
        private AnnContainer container = new AnnContainer();
        /// <summary>The draw designer of the current tool, or the edit designer of the selection.</summary>
        private AnnDesigner designer;

        public ExampleForm(string path)
        {
            Text = "Annotations example";
            ClientSize = new Size(1000, 700);
            viewer.Dock = DockStyle.Fill;
            container.UnitConverter = new AnnUnitConverter();
            viewer.PostTransformPaint += delegate(object sender, PaintEventArgs e)
            {
                container.Transform = viewer.Transform;
                container.Draw(e.Graphics);
            };
            viewer.MouseDown += OnViewerMouseDown;
            viewer.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                if (designer != null && e.Button != MouseButtons.Middle)
                    designer.MouseMove(e);
            };
            viewer.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                if (designer != null && e.Button != MouseButtons.Middle)
                    designer.MouseUp(e);
            };
            viewer.DoubleClick += delegate(object sender, EventArgs e)
            {
                if (designer != null)
                    designer.DoubleClick(e);
            };

            var tools = new ToolStrip();
            tools.Items.Add("Select", null, delegate { SetDesigner(null); });
            AddTool(tools, "Rectangle", new AnnRectangleDrawDesigner(), new AnnRectangleObject(), typeof(AnnRectangleEditDesigner));
            AddTool(tools, "Ellipse", new AnnRectangleDrawDesigner(), new AnnEllipseObject(), typeof(AnnRectangleEditDesigner));
            AddTool(tools, "Square", new AnnSquareDrawDesigner(), new AnnRectangleObject(), typeof(AnnSquareEditDesigner));
            AddTool(tools, "Line", new AnnLineDrawDesigner(), new AnnLineObject(), typeof(AnnLineEditDesigner));
            AddTool(tools, "Ruler", new AnnLineDrawDesigner(), new AnnRulerObject(), typeof(AnnLineEditDesigner));
            AddTool(tools, "Polyline", new AnnPolylineDrawDesigner(), new AnnPolylineObject(), typeof(AnnPolylineEditDesigner));
            AddTool(tools, "Polygon", new AnnPolylineDrawDesigner(), new AnnPolygonObject(), typeof(AnnPolylineEditDesigner));
            AddTool(tools, "Closed curve", new AnnPolylineDrawDesigner(), new AnnClosedCurveObject(), typeof(AnnPolylineEditDesigner));
            AddTool(tools, "Pie", new AnnPieDrawDesigner(), new AnnPieObject(), typeof(AnnPieEditDesigner));
            AddTool(tools, "Circular pie", new AnnCircularPieDrawDesigner(), new AnnPieObject(), typeof(AnnCircularPieEditDesigner));
            tools.Items.Add("Group all", null, delegate { GroupAll(); });
            tools.Items.Add("Fit", null, delegate
            {
                viewer.SizeMode = viewer.SizeMode == RasterViewerSizeMode.Fit ? RasterViewerSizeMode.Normal : RasterViewerSizeMode.Fit;
            });
            Controls.Add(viewer);
            Controls.Add(tools);
            // The image is centred in the viewer's size, so it is set once the viewer has its place.
            viewer.Image = new RasterImage(Image.FromFile(path));
            container.Bounds = new AnnRectangle(0, 0, viewer.ImageSize.Width, viewer.ImageSize.Height);
        }

        /// <summary>
        /// Adds a draw tool. The template carries the type of its edit designer in UserData, and
        /// every object drawn from it keeps that type.
        /// </summary>
        private void AddTool(ToolStrip tools, string text, AnnDrawDesigner draw, AnnObject template, Type editDesigner)
        {
            template.Pen = new AnnPen(Color.Red, new AnnLength(2f));
            template.UserData = editDesigner;
            draw.ObjectTemplate = template;
            draw.Owner = viewer;
            draw.Container = container;
            tools.Items.Add(text, null, delegate { SetDesigner(draw); });
        }

        /// <summary>Cancels a drawing and ends an edit in progress, and makes the designer current.</summary>
        private void SetDesigner(AnnDesigner next)
        {
            if (designer != null)
                designer.Cancel();
            AnnEditDesigner edit = designer as AnnEditDesigner;
            if (edit != null)
                edit.End();
            designer = next;
        }

        private void OnViewerMouseDown(object sender, MouseEventArgs e)
        {
            // The middle button pans the viewer and is not handed on.
            if (e.Button == MouseButtons.Middle)
                return;
            if (designer != null && designer.MouseDown(e))
                return;
            if (designer is AnnDrawDesigner || e.Button != MouseButtons.Left)
                return;

            // Select: a click on an object edits it, a click on empty space ends the edit.
            SetDesigner(null);
            AnnObject obj = container.HitTest(new AnnPoint(e.X, e.Y), 2, false);
            if (obj == null)
                return;
            AnnEditDesigner edit = (AnnEditDesigner)Activator.CreateInstance((Type)obj.UserData);
            edit.Owner = viewer;
            edit.Container = container;
            edit.EditObject = obj;
            for (int i = 0; i < edit.ControlPoints.Count; i++)
            {
                var point = new AnnRectangleControlPoint();
                point.Size = new AnnSize(8f, 8f);
                point.Pen = new AnnPen(Color.Blue, new AnnLength(1f));
                point.Brush = new AnnSolidBrush(Color.White);
                edit.ControlPoints[i] = point;
            }
            edit.RotateModifierKey = Keys.Control;
            edit.Start();
            designer = edit;
            // The same press can start dragging the object at once.
            edit.MouseDown(e);
        }

        /// <summary>Puts every object of the container into one group.</summary>
        private void GroupAll()
        {
            SetDesigner(null);
            var group = new AnnGroupObject();
            group.UserData = typeof(AnnGroupEditDesigner);
            while (container.Objects.Count > 0)
            {
                AnnObject obj = container.Objects[0];
                container.Objects.RemoveAt(0);
                group.Objects.Add(obj);
            }
            container.Objects.Add(group);
            viewer.Invalidate();
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm(args[0]));
        }
    }
}
