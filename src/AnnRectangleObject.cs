using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// A rectangle object specialization of the <see cref="AnnObject"/>. The
	/// shape of the rectangle is obtained from the bounds field of the object.
	/// </summary>
	[Serializable]
	public class AnnRectangleObject : AnnObject
	{
		private AnnRectangle bounds;

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangleObject"/> class.
		/// </summary>
		public AnnRectangleObject()
			: base()
		{
			this.bounds = AnnRectangle.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangleObject"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected AnnRectangleObject( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			bounds = (AnnRectangle)info.GetValue( "Bounds", typeof( AnnRectangle ) );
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
			info.AddValue( "Bounds", bounds, typeof( AnnRectangle ) );
		}
		#endregion

		#region Bounds property

		/// <summary>
		/// The bounding rectangle that defines the size of the rectangle object.
		/// The bounding rectangle is not affected by the <see cref="AnnObject.Transform"/> matrix.
		/// </summary>
		public virtual AnnRectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		#endregion

		#region Origin property

		/// <summary>
		/// Returns the center of the bounding rectangle.
		/// </summary>
		/// <value>The origin.</value>
		public override AnnPoint Origin
		{
			get
			{
				AnnRectangle r = Bounds;
				// Unlike the base origin this keeps the Bounds unit instead of pixels.
				return new AnnPoint( r.X + r.Width / 2, r.Y + r.Height / 2, r.Unit );
			}
		}

		#endregion

		#region GetGraphicsPath method
		/// <summary>
		/// Gets the graphics path.
		/// </summary>
		/// <param name="mode">The mode.</param>
		/// <returns></returns>
		public override GraphicsPath GetGraphicsPath( AnnGetGraphicsPathMode mode )
		{
			GraphicsPath path = new GraphicsPath();
			// The rectangle is made pixel-based and normalized before rounding, so the path lands
			// on whole pixels.
			AnnRectangle r = bounds.ConvertTo( UnitConverter, AnnUnit.Pixel );
			r = AnnDrawingHelper.FixRectangle( r );
			RectangleF rf = new RectangleF( (float)Math.Round( r.X ),
				(float)Math.Round( r.Y ), (float)Math.Round( r.Width ), (float)Math.Round( r.Height ) );
			path.AddRectangle( rf );
			return path;
		}
		#endregion

		#region Create method
		/// <summary>
		/// Creates an AnnRectangleObject.
		/// </summary>
		/// <returns></returns>
		protected override AnnObject Create()
		{
			return new AnnRectangleObject();
		}
		#endregion

		#region Clone method
		/// <summary>
		/// Returns a copy of the <see cref="AnnRectangleObject"/>. Clone() 
		/// allows you to avoid an explicit cast to <see cref="AnnRectangleObject"/> from
		/// the base class <see cref="AnnObject"/>.
		/// </summary>
		public override object Clone()
		{
			AnnRectangleObject Result = base.Clone() as AnnRectangleObject;
			// Bounds is a value copied after the base clone fills the shared state.
			Result.Bounds = Bounds;
			return Result;
		}
		#endregion

		#region ToString
		/// <summary>
		/// Returns a string from the overridden version of the <see cref="AnnObject"/>
		/// object and appends the Bounds data area to the object directly
		/// </summary>
		public override string ToString()
		{
			return string.Format( "{0}({1})", base.ToString(), this.Bounds.ToString() );
		}
		#endregion
	}
}
