namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Represents a polygon object bound by a Cardinal <see cref="Spline"/> that creates
	/// a smooth connection between each point. The distance between the specified points and the
	/// curve is controlled using a tension ratio that specifies the ratio of
	/// how close to the original points the spline should stay.
	/// </summary>
	[Serializable]
	public class AnnClosedCurveObject : AnnPolygonObject
	{
		float tension;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnClosedCurveObject"/> class.
		/// </summary>
		public AnnClosedCurveObject()
		{
			// A tension of 1 is the default; 0 gives straight segments between points.
			tension = 1;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnClosedCurveObject"/> class
		/// from the serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnClosedCurveObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// The tension must have been saved under "Tension" as a float; older data without it
			// throws here.
			tension = (float)info.GetValue("Tension", typeof(float));
		}

		/// <summary>
		/// Serializes the <see cref="AnnClosedCurveObject"/>.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Tension", tension);
		}

		#endregion

		/// <summary>
		/// Gets or sets a positive value that specifies the ratio of how close to
		/// an original point the bezier spline should pass. Useful values range from 0.0 to 1.0.
		/// </summary>
		public virtual float Tension
		{
			get { return tension; }
			set { tension = value; }
		}

		#region Rendering

		/// <summary>
		/// Gets a path that represents the shape of the <see cref="AnnClosedCurveObject"/>.
		/// </summary>
		/// <param name="mode">Indicates the purpose of the drawing path.</param>
		public override GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			// Create a closed curve through the points.
			GraphicsPath path = new GraphicsPath();
			PointF[] points = ToPointF();

			// An empty point list gives an empty path instead of an exception from AddLines.
			if (points.Length > 0)
			{
				// With one or two points a closed curve is not possible, so straight lines are
				// used; AddClosedCurve needs at least three points.
				if (points.Length > 2)
				{
					// Add a Cardinal Spline to the new path.
					path.AddClosedCurve(points, tension);
				}
				else
				{
					path.AddLines(points);
				}
			}			
			
			return path;
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Creates a new <see cref="AnnClosedCurveObject"/> of the same type as the current instance.
		/// </summary>
		protected override AnnObject Create()
		{
			return new AnnClosedCurveObject();
		}

		/// <summary>
		/// Creates a new <see cref="AnnClosedCurveObject"/> object that is a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			// The base Clone starts from Create, so tension has to be copied here as well.
			AnnClosedCurveObject obj = base.Clone() as AnnClosedCurveObject;
			obj.tension = tension;
			return obj;
		}

		#endregion
	}
}
