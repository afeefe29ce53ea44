using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
	[Serializable]
	public class AnnPolygonObject : AnnPolylineObject
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AnnPolygonObject class 
		/// with default settings.
		/// </summary>
		public AnnPolygonObject() : base()
		{
			// A polygon is closed by default, while the field default stays false.
			this.closed = true;
		}

		/// <summary>
		/// Initializes a new instance of the AnnPolygonObject class 
		/// with serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnPolygonObject(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads "Closed" after the base class has restored the points; it must match the key
			// written in GetObjectData.
			this.closed = (bool) info.GetValue("Closed", typeof(bool));
		}

		#endregion
		#region Public methods

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("Closed", this.closed, typeof(bool));
		}

		#endregion

		#region Public properties

		private bool closed = false;
		/// <summary>
		/// Gets or sets whether the polygon is drawn with an implicit closure line.
		/// </summary>
		public virtual bool Closed
		{
			get{ return closed; }
			set{ closed = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the graphics path that defines the AnnObject.
		/// </summary>
		/// <param name="mode">Determines the GraphicsPath</param>
		/// <returns></returns>
		/// <remarks>Derived classes must consider that the
		/// Unit property may return Millimeter or a different
		/// unit than Pixel.</remarks>
		public override System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			PointF[] points = ToPointF();
			if(points.Length > 0){
				// Only three or more points are closed; with one or two points the closed flag is
				// ignored and the path is drawn as an open line.
				if(points.Length > 2 && closed){
					gp.AddPolygon(points);
				} else {
					gp.AddLines(points);
				}
			}
			return gp;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <returns></returns>
		protected override AnnObject Create()
		{
			return new AnnPolygonObject();
		}

		#endregion

		#region Public methods

		public override object Clone()
		{
			AnnPolygonObject polygonObject = base.Clone() as AnnPolygonObject;
			// Points are already copied by the polyline Clone; only the closure flag is added
			// here.
			polygonObject.Closed = this.Closed;
			return polygonObject;
		}
		#endregion
	}
}
