namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Represents an ellipse which is defined by a bounding rectangle.
	/// </summary>
	[Serializable]
	public class AnnEllipseObject : AnnRectangleObject
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnEllipseObject"/>.
		/// </summary>
		public AnnEllipseObject()
		{
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnEllipseObject"/> class
		/// from the serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnEllipseObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Serializes the <see cref="AnnEllipseObject"/>.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Gets a path that represents the shape of the <see cref="AnnEllipseObject"/>.
		/// </summary>
		/// <param name="mode">Indicates the purpose of the drawing path.</param>
		public override GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			// Create the ellipse.
			GraphicsPath path = new GraphicsPath();
			// The bounds are converted to pixels first so that rounding happens in device space.
			AnnRectangle rect = Bounds.ConvertTo(UnitConverter, AnnUnit.Pixel);
			RectangleF r = rect.ToRectangleF();
			// Since we are drawing at integral coordinates uniformly, we need to round
			// consistently for both the outline and filled rect/ellipse.
			r.X = (float)Math.Round(r.X);
			// If rounding X and Width separately instead of the edges, the right edge may move by
			// one pixel; for example, X 0.5 and Width 0.5 give 0 and 0.
			r.Y = (float)Math.Round(r.Y);
			r.Width = (float)Math.Round(r.Width);
			r.Height = (float)Math.Round(r.Height);
			path.AddEllipse(r);

			// The caller owns the returned path and must dispose it.
			return path;
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Creates a new <see cref="AnnObject"/> of the same type as the current instance.
		/// </summary>
		protected override AnnObject Create()
		{
			// Create supplies only the new instance; the base class copies the shared state.
			return new AnnEllipseObject();
		}

		#endregion
	}
}
