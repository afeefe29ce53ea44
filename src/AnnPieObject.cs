using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// A pie object specialization of the <see cref="AnnRectangleObject"/>. The
	/// properties of the pie <see cref="StartAngle"/> and <see cref="SweepAngle"/> determine the 
	/// shape of the pie. The  shape of the pie is further determined by the <see cref="AnnRectangleObject.Bounds"/>
	/// from the base class.
	/// </summary>
	[Serializable]
	public class AnnPieObject : AnnRectangleObject
	{
		private float startAngle;
		private float sweepAngle;

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPieObject"/> class.
		/// </summary>
		public AnnPieObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPieObject"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected AnnPieObject( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			startAngle = (float)info.GetValue( "StartAngle", typeof( float ) );
			sweepAngle = (float)info.GetValue( "SweepAngle", typeof( float ) );
		}
		#endregion

		#region GetObjectData method
		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			info.AddValue( "StartAngle", startAngle );
			info.AddValue( "SweepAngle", sweepAngle );
		}
		#endregion

		#region StartAngle property
		/// <summary>
		/// Get or sets the start angle in degrees with a positive angle going counterclockwise from
		/// true east.
		/// </summary>
		public float StartAngle
		{
			get { return startAngle; }
			set { startAngle = value; }
		}
		#endregion

		#region SweepAngle property
		/// <summary>
		/// Get or sets the sweep angle in degrees with a positive angle going counterclockwise from
		/// the start angle.
		/// </summary>
		public float SweepAngle
		{
			get { return sweepAngle; }
			set { sweepAngle = value; }
		}
		#endregion

		#region Create method
		/// <summary>
		/// Creates an AnnPieObject.
		/// </summary>
		/// <returns></returns>
		protected override AnnObject Create()
		{
			return new AnnPieObject();
		}
		#endregion

		#region GetGraphicsPath method
		/// <summary>
		/// Gets the GraphicsPath.
		/// </summary>
		/// <param name="mode">The mode.</param>
		/// <returns></returns>
		public override GraphicsPath GetGraphicsPath( AnnGetGraphicsPathMode mode )
		{
			GraphicsPath path = new GraphicsPath();
			AnnRectangle b = Bounds.ConvertTo( UnitConverter, AnnUnit.Pixel );
			AnnRectangle r = AnnDrawingHelper.FixRectangle( b );
			// A zero sweep has no area for AddPie, so a single line from the origin to the start
			// point still gives something to draw and hit-test.
			if ( sweepAngle == 0 )
			{
				path.AddLine( Origin.ConvertTo( UnitConverter, AnnUnit.Pixel ).ToPointF(),
					GetPoint( startAngle ).ConvertTo( UnitConverter, AnnUnit.Pixel ).ToPointF() );
			}
			else
			{
				// AddPie fails or yields nothing on a zero-size rectangle, so the path is left
				// empty instead.
				if ( r.Width != 0 && r.Height != 0 )
					path.AddPie( r.X, r.Y, r.Width, r.Height, startAngle, sweepAngle );
			}
			return path;
		}
		#endregion

		#region GetPoint method
		/// <summary>
		/// Gets the point on the ellipse defined under
		/// the BoundingRectangle that is at the specified angle measured from east. The
		/// angle must be expressed between 360 degrees and -360 degrees. A negative angle 
		/// means that the angle is measured clockwise.
		/// </summary>
		/// <param name="angle">The angle.</param>
		/// <returns></returns>
		public AnnPoint GetPoint( float angle )
		{
			AnnRectangle b = Bounds;
			float a = b.Width / 2;
			float c = b.Height / 2;
			// A zero-width or zero-height ellipse would divide by zero in m, so the origin is
			// returned as the degenerate point.
			if ( a == 0 || c == 0 )
				return Origin;

			float s = (float)Math.Sin( angle * Math.PI / 180.0 );
			float cosine = (float)Math.Cos( angle * Math.PI / 180.0 );
			float m =
				( cosine * cosine / ( a * a ) +
				 s * s / ( c * c ) );
			// Semi-axes a and c give the ellipse radius along the angle as 1/sqrt(cos²/a² +
			// sin²/c²); for a=4, c=2 at 90 degrees, m = 0.25, so y = sqrt(1/0.25) = 2.
			float x = (float)Math.Sqrt( cosine * cosine / m );
			float y = (float)Math.Sqrt( s * s / m );

			// Sqrt makes x and y non-negative, so the quadrant signs come from the normalized
			// angle alone; at 180 degrees x is flipped to the left of the origin.
			angle = DrawingHelper.Normalize( angle, 360F );
			if ( Math.Abs( angle ) > 90 )
				x = -x;
			if ( angle < 0 )
				y = -y;

			// The point stays in the Bounds unit, unlike the pixel-space path, so callers mixing
			// the two must convert.
			return new AnnPoint( Origin.X + x, Origin.Y + y, b.Unit );
		}
		#endregion

		#region SetAnglesFromStartAndEnd method
		/// <summary>
		/// Sets the angles from start and end.
		/// </summary>
		/// <param name="startAngle">The start angle.</param>
		/// <param name="endAngle">The end angle.</param>
		public void SetAnglesFromStartAndEnd( float startAngle, float endAngle )
		{
			// The raw difference loses which way the slice was going; stepping from the current
			// sweep by a wrapped delta keeps its sign and magnitude continuous while dragging.
			float swpAngle = endAngle - startAngle;
			// retain sign of sweepAngle
			float delta = DrawingHelper.Normalize( swpAngle - sweepAngle, 360 );
			// Choose angle that is rotationally the same as endAngle - startAngle
			swpAngle = DrawingHelper.Normalize( delta + sweepAngle, 720 );
			// Assigned only after the sweep is computed, because the delta above reads the
			// previous sweepAngle field.
			this.startAngle = startAngle;
			sweepAngle = swpAngle;
		}
		#endregion

		#region Clone method
		/// <summary>
		/// Returns a copy of the <see cref="AnnPieObject"/>.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			AnnPieObject Result = base.Clone() as AnnPieObject;
			Result.StartAngle = StartAngle;
			Result.SweepAngle = SweepAngle;
			return Result;
		}
		#endregion
	}
}
