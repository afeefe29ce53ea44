using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// The base class for all containable annotation objects. 
	/// Encapuslates all interaction with the graphics system.	
	/// </summary>
	[Serializable]
	public abstract class AnnObject : AnnDrawable, ICloneable, IDisposable
	{
		#region private
		private string name;
		private AnnContainer container;
		private AnnGroupObject group;

		private Matrix transform;
		private bool visible;
		private bool nameVisible;
		private object userData;
		private int tag;
		private string hyperlink;

		/// <summary>
		/// Return the default Hit-test value for Annotation Objects
		/// </summary>
		public static readonly string DefaultHitTestValue = "Body";
		#endregion

		#region de-serializing ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnObject"/> class
		/// using a SerializationInfo and a StreamingContext.  This ctor is called when
		/// an AnnObject is deserialized.  This ctor is not called when AnnObject(s)
		/// are created by the user and added to the Annotation Designer.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected AnnObject( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			name = (string)info.GetValue( "Name", typeof( string ) );

			// Six floats are the affine elements in the order Matrix.Elements writes them in
			// GetObjectData.
			float[] elements = (float[])info.GetValue( "Transform", typeof( float[] ) );
			transform = new Matrix( elements[0], elements[1], elements[2], elements[3],
				elements[4], elements[5] );

			visible = (bool)info.GetValue( "Visible", typeof( bool ) );
			nameVisible = (bool)info.GetValue( "NameVisible", typeof( bool ) );
			hyperlink = (string)info.GetValue( "Hyperlink", typeof( string ) );
			tag = (int)info.GetValue( "Tag", typeof( int ) );
			// The runtime type is stored beside the data so user data of any serializable type
			// reads back as that type.
			Type userDataType = (Type)info.GetValue( "UserDataType", typeof( Type ) );
			userData = info.GetValue( "UserData", userDataType );
		}
		#endregion

		#region GetObjectData method
		/// <summary>
		/// serialization method of ISerializable.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );

			info.AddValue( "Name", name );

			info.AddValue( "Transform", transform.Elements, typeof( float[] ) );

			info.AddValue( "Visible", visible );
			info.AddValue( "NameVisible", nameVisible );
			info.AddValue( "Hyperlink", hyperlink );
			info.AddValue( "Tag", tag );

			// A null user data is written under type object so the read side still has a type to
			// request.
			Type userDataType = ( userData == null ) ? typeof( object ) : userData.GetType();
			info.AddValue( "UserDataType", userDataType, typeof( Type ) );
			info.AddValue( "UserData", userData, userDataType );
		}
		#endregion

		#region Create method
		/// <summary>
		/// This method is used by the Clone method. It must be defined for every concrete subclass.
		/// </summary>
		/// <returns></returns>
		protected abstract AnnObject Create();
		#endregion

		#region GetGraphicsPath method
		/// <summary>
		/// Returns the graphics path. The mode parameter can be used when drawing 
		/// the object, hit-testing the object, or restricting a cursor to the object
		/// bounds.
		/// </summary>
		/// <param name="mode">To be strictly correct, the GraphicsPath 
		/// that is returned in the Bound mode should be transformed by the appropriate 
		/// Matrix when used in coordination with the Graphics object, as is done in
		/// One of the <see cref="Draw"/> methods.</param>
		/// <returns></returns>
		public abstract GraphicsPath GetGraphicsPath( AnnGetGraphicsPathMode mode );

		#endregion

		#region AnnObject constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnObject"/> class.
		/// </summary>
		protected AnnObject()
			: this( true, true, false )
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnObject"/> class.
		/// </summary>
		/// <param name="supportsPen">if set to <c>true</c> [supports pen].</param>
		/// <param name="supportsBrush">if set to <c>true</c> [supports brush].</param>
		/// <param name="supportsFont">if set to <c>true</c> [supports font].</param>
		protected AnnObject( bool supportsPen, bool supportsBrush, bool supportsFont )
			: base( supportsPen, supportsBrush, supportsFont )
		{
			transform = new Matrix();
			visible = true;
		}
		#endregion

		#region Name property
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name of the object</value>
		public virtual string Name
		{
			set
			{
				name = value;
			}
			get
			{
				return name;
			}
		}
		#endregion

		#region Container property
		/// <summary>
		/// Gets or sets the container.
		/// </summary>
		/// <value>The container.</value>
		public virtual AnnContainer Container
		{
			set
			{
				container = value;
			}
			get
			{
				return container;
			}
		}
		#endregion

		#region Group property
		/// <summary>
		/// Gets or sets the container group.
		/// </summary>
		/// <value>The group.</value>
		public virtual AnnGroupObject Group
		{
			set
			{
				group = value;
			}
			get
			{
				return group;
			}
		}
		#endregion

		#region Transform property
		/// <summary>
		/// Returns the object-specific transform. Together with 
		/// the container transform returns the physical transform.
		/// </summary>
		/// <value>The transform.</value>
		public virtual Matrix Transform
		{
			set
			{
				// The old matrix is disposed and the value cloned, so the object owns its matrix
				// and later changes to the argument do not affect it.
				transform.Dispose();
				transform = value.Clone();
			}
			get
			{
				return transform;
			}
		}
		#endregion

		#region UserData property
		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>The user data.</value>
		public virtual object UserData
		{
			set
			{
				userData = value;
			}
			get
			{
				return userData;
			}
		}
		#endregion

		#region Tag property
		/// <summary>
		/// Gets or sets the tag.
		/// </summary>
		/// <value>The tag.</value>
		public virtual int Tag
		{
			set
			{
				tag = value;
			}
			get
			{
				return tag;
			}
		}
		#endregion

		#region PhysicalTransform property
		/// <summary>
		/// Returns a matrix that is the transform matrix that represents the composition
		/// of the object transform and the container transform.
		/// </summary>
		/// <value>The physical transform.</value>
		public virtual Matrix PhysicalTransform
		{
			get
			{
				// A clone is returned so callers may dispose it; the stored transform is never
				// handed out here.
				Matrix m = transform.Clone();
				if ( container == null )
					return m;
				// Append applies the object transform first and the container transform after it.
				m.Multiply( container.Transform, MatrixOrder.Append );
				return m;
			}
		}
		#endregion

		#region Visible property
		/// <summary>
		/// Gets or sets a value indicating whether this visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public virtual bool Visible
		{
			set
			{
				visible = value;
			}
			get
			{
				return visible;
			}
		}
		#endregion

		#region NameVisible property
		/// <summary>
		/// Gets or sets a value indicating whether [name visible].
		/// </summary>
		/// <value><c>true</c> if [name visible]; otherwise, <c>false</c>.</value>
		public virtual bool NameVisible
		{
			set
			{
				nameVisible = value;
			}
			get
			{
				return nameVisible;
			}
		}
		#endregion

		#region Hyperlink property
		/// <summary>
		/// Gets or sets the hyperlink.
		/// </summary>
		/// <value>The hyperlink.</value>
		public virtual string Hyperlink
		{
			set
			{
				hyperlink = value;
			}
			get
			{
				return hyperlink;
			}
		}
		#endregion

		#region UnitConverter property
		/// <summary>
		/// Gets the unit converter from the container or returns null if not in a container.
		/// </summary>
		/// <value>The unit converter.</value>
		public virtual AnnUnitConverter UnitConverter
		{
			get
			{
				if ( container == null )
					return null;
				return container.UnitConverter;
			}
		}
		#endregion

		#region Origin property
		/// <summary>
		/// Gets the natural origin of the object. When the object is rotated, this point is
		/// supposed stay in place. This point is also the point around which some functions
		/// such as <see cref="Rotate"/> occur.
		/// </summary>
		/// <value>The origin.</value>
		public virtual AnnPoint Origin
		{
			get
			{
				// The default origin is the centre of the untransformed pixel bounds.
				RectangleF r = BoundingRectangle.ToRectangleF();
				return new AnnPoint( r.X + r.Width / 2, r.Y + r.Height / 2 );
			}
		}
		#endregion

		#region BoundingRectangle property
		/// <summary>
		/// Gets the bounding rectangle of the AnnObject in pixel units without
		/// any transforms applied. 
		/// </summary>
		/// <value>The bounding rectangle.</value>
		public virtual AnnRectangle BoundingRectangle
		{
			get
			{
				// The Bound-mode path is disposed after use; only its bounds survive.
				using ( GraphicsPath path = GetGraphicsPath( AnnGetGraphicsPathMode.Bound ) )
				{
					return new AnnRectangle( path.GetBounds(), AnnUnit.Pixel );
				}
			}
		}
		#endregion

		#region InvalidRectangle property
		/// <summary>
		/// Returns the minimum rectangle that provides for a complete bitmap refresh 
		/// for a re-display of the object. The rectangle includes the pen width
		/// and is in pixel coordinates.
		/// </summary>
		/// <value>The invalid rectangle.</value>
		public virtual Rectangle InvalidRectangle
		{
			get
			{
				using ( Matrix matrix = PhysicalTransform )
				{
					return GetInvalidRectangleUsingTransform( matrix );
				}
			}
		}
		#endregion

		#region GetInvalidRectangleUsingTransform method
		/// <summary>
		/// Gets the invalid rectangle using the argument transform.
		/// </summary>
		/// <param name="transform">To be strictly correct, use the PhysicalTransform.</param>
		/// <returns></returns>
		public virtual Rectangle GetInvalidRectangleUsingTransform( Matrix transform )
		{
			using ( GraphicsPath path = GetGraphicsPath( AnnGetGraphicsPathMode.Bound ) )
			{
				RectangleF r;
				// With a pen the bounds grow by its width so thick outlines are fully repainted.
				if ( Pen == null )
					r = path.GetBounds( transform );
				else
				{
					using ( Pen pen = Pen.Create( UnitConverter ) )
					{
						r = path.GetBounds( transform, pen );
					}
				}
				// The float bounds are turned into a whole-pixel rectangle suitable for
				// invalidation.
				return DrawingHelper.GetBoundingRectangle( r );
			}
		}
		#endregion

		#region DrawName methods
		/// <summary>
		/// Draws the name string of the object using the Font and the Brush. Typically 
		/// the name is drawn near the origin of the object.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/></param>
		protected virtual void DrawName( Graphics g )
		{
			using ( Matrix matrix = PhysicalTransform )
				DrawName( g, matrix );
		}

		/// <summary>
		/// Draws the name string of the object using the Font, the Brush, and the transform.
		/// Should be overridden if the transform needs to be decomposed.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		/// <param name="transform">The <see cref="Matrix"/></param>
		protected virtual void DrawName( Graphics g, Matrix transform )
		{
			if ( string.IsNullOrEmpty( name ) || Font == null )
				return;

			// The name takes the colour of a solid brush, else that of the pen.
			AnnSolidBrush sb = Brush as AnnSolidBrush;
			if ( sb == null && Pen == null )
				return;
			Color color = ( sb != null ) ? sb.Color : Pen.Color;

			AnnTransformer transformer = new AnnTransformer( UnitConverter, transform );
			AnnPoint origin = transformer.PointToPhysical( Origin.ConvertTo( UnitConverter, AnnUnit.Pixel ) );
			using ( Font font = Font.Create( g, UnitConverter ) )
			using ( Brush brush = new SolidBrush( color ) )
			{
				g.DrawString( name, font, brush, origin.ToPointF() );
			}
		}
		#endregion

		#region Draw method
		/// <summary>
		/// Draws the name and/or the object using the current container transform and object 
		/// transform, if the object is visible.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		public virtual void Draw( Graphics g )
		{
			if ( !visible )
				return;

			if ( nameVisible )
				DrawName( g );
			DrawObject( g );
		}
		#endregion

		#region Draw method
		/// <summary>
		/// Draws the name and/or the object using the object transform, if the
		/// object is visible.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		/// <param name="transform">The <see cref="Matrix"/></param>
		public virtual void Draw( Graphics g, Matrix transform )
		{
			if ( !visible )
				return;
			if ( nameVisible )
				DrawName( g, transform );
			DrawObject( g, transform );
		}
		#endregion

		#region DrawObject method
		/// <summary>
		/// Draws the object using the current container transform and object transform.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/></param>
		protected virtual void DrawObject( Graphics g )
		{
			using ( Matrix matrix = PhysicalTransform )
				DrawObject( g, matrix );
		}
		#endregion

		#region DrawObject method
		/// <summary>
		/// Draws the object using the argument transform. Should be overridden 
		/// if the transform needs to be decomposed.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		/// <param name="transform">The <see cref="Matrix"/></param>
		protected virtual void DrawObject( Graphics g, Matrix transform )
		{
			using ( GraphicsPath path = GetGraphicsPath( AnnGetGraphicsPathMode.DrawObject ) )
			{
				path.Transform( transform );
				AnnRectangle b = new AnnRectangle( path.GetBounds() );

				// The background image is painted through the shape only when the brush is a solid
				// color with zero alpha; any other brush, or none, takes the normal fill branch.
				bool drawImageBehind = false;
				if ( container != null )
				{
					if ( container.DrawImageBackground )
					{
						if ( container.BackgroundImage != null )
						{
							if ( SupportsBrush )
							{
								if ( HasBrush )
								{
									AnnSolidBrush sb = Brush as AnnSolidBrush;
									if ( sb != null )
									{
										if ( sb.Color.A == 0 )
										{
											drawImageBehind = true;
										}
									}
								}
							}
						}
					}
				}

				if ( drawImageBehind )
				{
					// Saving the state lets the clip, pixel offset and interpolation settings be
					// undone before the pen is drawn.
					GraphicsState GS = g.Save();
					g.SetClip( path );

					g.PixelOffsetMode = PixelOffsetMode.HighQuality;
					g.InterpolationMode = InterpolationMode.NearestNeighbor;

					// Only scale and offset of the container transform are used to place the
					// image, so a rotated or sheared container transform is not reflected here.
					float ScaleX = container.Transform.Elements[0];
					float ScaleY = container.Transform.Elements[3];

					Image BGImage = container.BackgroundImage;
					RectangleF SrcRect = new RectangleF( 0f, 0f, BGImage.Width, BGImage.Height );
					RectangleF DstRect = new RectangleF( container.Transform.OffsetX, container.Transform.OffsetY,
						( BGImage.Width * ScaleX ), ( BGImage.Height * ScaleY ) );
					g.DrawImage( BGImage, DstRect, SrcRect, GraphicsUnit.Pixel );

					g.Restore( GS );
				}
				else
				{
					if ( SupportsBrush )
					{
						if ( HasBrush )
						{
							using ( Brush brush = Brush.Create( UnitConverter, b ) )
							{
								g.FillPath( brush, path );
							}
						}
					}
				}

				// The outline is drawn after the fill or background image so it stays on top.
				if ( SupportsPen )
				{
					if ( HasPen )
					{
						using ( Pen pen = Pen.Create( UnitConverter ) )
						{
							g.DrawPath( pen, path );
						}
					}
				}
			}
		}
		#endregion

		#region DrawOutline method
		/// <summary>
		/// Draws the outline of the object using the overall transform (container
		/// transform and object transform).
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		public virtual void DrawOutline( Graphics g )
		{
			if ( !visible )
				return;
			DrawObjectOutline( g );
		}
		#endregion

		#region DrawOutline method
		/// <summary>
		/// Draws the outline of the object using the argument transform.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		/// <param name="transform">The <see cref="Matrix"/></param>
		public virtual void DrawOutline( Graphics g, Matrix transform )
		{
			if ( !visible )
				return;
			DrawObjectOutline( g, transform );
		}
		#endregion

		#region DrawObjectOutline method
		/// <summary>
		/// Draws the outline of the object using the overall transform (container
		/// transform and object transform).
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		protected virtual void DrawObjectOutline( Graphics g )
		{
			using ( Matrix matrix = PhysicalTransform )
				DrawObjectOutline( g, matrix );
		}
		#endregion

		#region DrawObjectOutline method
		/// <summary>
		/// Draws the object outline using the argument transform. Should be overridden
		/// if the transform needs to be decomposed.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/>.</param>
		/// <param name="transform">The <see cref="Matrix"/></param>
		protected virtual void DrawObjectOutline( Graphics g, Matrix transform )
		{
			using ( GraphicsPath path = GetGraphicsPath( AnnGetGraphicsPathMode.DrawObject ) )
			{
				path.Transform( transform );

				if ( SupportsPen )
				{
					if ( HasPen )
					{
						using ( Pen pen = Pen.Create( UnitConverter ) )
						{
							g.DrawPath( pen, path );
						}
					}
				}
			}
		}
		#endregion

		#region Translate method
		/// <summary>
		/// Modify the object transform in the units of the container.
		/// To share behaviour with the <see cref="AnnGroupObject"/>, this method
		/// is virtual.
		/// </summary>
		/// <param name="dx">Distance to translate in x-direction.</param>
		/// <param name="dy">Distance to translate in y-direction.</param>
		public virtual void Translate( float dx, float dy )
		{
			transform.Translate( dx, dy, MatrixOrder.Append );
		}
		#endregion

		#region Scale method
		/// <summary>
		/// Modify the object transform in the units of the container. 
		/// to share behaviour with the AnnGroupObject, this method
		/// is virtual.
		/// </summary>
		/// <param name="sx">Scale factor in x-direction.</param>
		/// <param name="sy">Scale factor in y-direction.</param>
		/// <param name="origin">Origin of scaling.</param>
		public virtual void Scale( float sx, float sy, AnnPoint origin )
		{
			// The origin is converted to pixels to match the units of the transform.
			origin = origin.ConvertTo( UnitConverter, AnnUnit.Pixel );
			// Moving to the origin, scaling, then moving back keeps the origin point fixed; Append
			// applies the steps after the existing transform.
			transform.Translate( -origin.X, -origin.Y, MatrixOrder.Append );
			transform.Scale( sx, sy, MatrixOrder.Append );
			transform.Translate( origin.X, origin.Y, MatrixOrder.Append );
		}
		#endregion

		#region Rotate method
		/// <summary>
		/// Rotate the object using the rotational center specified by the argument. To share behaviour
		/// with the <see cref="AnnGroupObject"/>, this method is virtual.
		/// </summary>
		/// <param name="angle">Angle of rotation.</param>
		/// <param name="origin">Origin of rotation.</param>
		public virtual void Rotate( float angle, AnnPoint origin )
		{
			origin = origin.ConvertTo( UnitConverter, AnnUnit.Pixel );
			// The same translate-rotate-translate sequence keeps the rotation centre fixed.
			transform.Translate( -origin.X, -origin.Y, MatrixOrder.Append );
			transform.Rotate( angle, MatrixOrder.Append );
			transform.Translate( origin.X, origin.Y, MatrixOrder.Append );
		}
		#endregion

		#region HitTest method
		/// <summary>
		/// Hit-test at the specified location within the specified buffer in the <see cref="AnnContainer"/>
		/// coordinate space. Returns an object (typically a subclass of HitTestValue) that
		/// indicates where the hit occurred or null if no hit occurred. 
		/// </summary>
		/// <param name="testPoint">The specified location.</param>
		/// <param name="buffer">The test buffer distance.</param>
		/// <param name="testBounds">if set to <c>true</c> [test bounds].</param>
		/// <returns></returns>
		public virtual object HitTest( AnnPoint testPoint, int buffer, bool testBounds )
		{
			if ( !visible )
				return null;

			// The pen is 2 * buffer wide so an outline hit is accepted up to buffer pixels on
			// either side of the line.
			using ( Pen bufferPen = new Pen( Color.Black, 2 * buffer ) )
			using ( GraphicsPath path = GetGraphicsPath( AnnGetGraphicsPathMode.HitTest ) )
			{
				// The path is moved into container space so testPoint, given in container
				// coordinates, can be compared directly.
				using ( Matrix matrix = PhysicalTransform )
				{
					path.Transform( matrix );
				}

				using ( GraphicsPathIterator iterator =
						   new GraphicsPathIterator( path ) )
				{
					// Each subpath is tested separately so a closed figure's interior counts while
					// open figures hit only near their outline.
					for ( int i = 0; i < iterator.SubpathCount; i++ )
					{
						using ( GraphicsPath subpath = new GraphicsPath() )
						{
							bool closed;
							iterator.NextSubpath( subpath, out closed );
							if ( closed )
							{
								if ( subpath.IsVisible( testPoint.ToPointF() ) )
								{
									return DefaultHitTestValue;
								}
							}
							if ( subpath.IsOutlineVisible( testPoint.ToPointF(), bufferPen ) )
							{
								return DefaultHitTestValue;
							}
						}
					}
				}
				// Bounds are checked only after no subpath hit, so an explicit body hit is always
				// found first.
				if ( testBounds )
				{
					RectangleF bounds = path.GetBounds();
					if ( bounds.Contains( testPoint.ToPointF() ) )
					{
						return DefaultHitTestValue;
					}
				}
			}
			return null;
		}
		#endregion

		#region ToString overrride
		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </returns>
		public override string ToString()
		{
			return "AnnObject: " + this.GetType().Name;
		}
		#endregion

		#region Clone method
		/// <summary>
		/// Returns a copy of the object, including its container and group.
		/// </summary>
		public virtual object Clone()
		{
			// Create supplies the concrete type; the rest copies state. Container and group are
			// shared, not copied, and the transform is cloned through its setter.
			AnnObject Result = Create();
			Result.Font = Font;
			Result.Brush = Brush;
			Result.Pen = Pen;
			Result.Name = Name;
			Result.Transform = Transform;
			Result.Visible = Visible;
			Result.NameVisible = NameVisible;
			Result.Tag = Tag;
			Result.UserData = UserData;
			Result.Container = Container;
			Result.Group = Group;
			Result.Hyperlink = Hyperlink;
			return Result;
		}
		#endregion

		#region Dispose() method
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		#endregion

		#region Dispose( bool disposing ) method
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; 
		/// <c>false</c> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose( bool disposing )
		{
			// Only the managed matrix is released, so a finalizer call does nothing.
			if ( !disposing )
				return;

			if ( transform != null )
				transform.Dispose();
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Use C# destructor syntax for finalization code.
		/// This destructor will run only if the Dispose method
		/// does not get called.
		/// </summary>
		~AnnObject()
		{
			Dispose( false );
		}
		#endregion
	}
}
