namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Describes a position and size that has a unit of measurement.
	/// </summary>
	[Serializable]
	public struct AnnRectangle : ICloneable
	{
		/// <summary>
		/// Provides access to an empty annotation rectangle.
		/// </summary>
		public static readonly AnnRectangle Empty = new AnnRectangle(RectangleF.Empty);

		#region Private fields

		/// <summary>
		/// Left, Right, Top and Bottom come straight from RectangleF, so negative widths or heights
		/// are kept as they are.
		/// </summary>
		private RectangleF rect;
		private AnnUnit unit;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class with
		/// the specified location, size, and unit of measurement.
		/// </summary>
		/// <param name="x">The x-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="w">The width of the rectangle.</param>
		/// <param name="h">The height of the rectangle.</param>
		/// <param name="unit">The unit of measurement.</param>
		public AnnRectangle(float x, float y, float w, float h, AnnUnit unit)
		{
			rect = new RectangleF(x, y, w, h);
			this.unit = unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class with
		/// the specified location and size.
		/// </summary>
		/// <param name="x">The x-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="w">The width of the rectangle.</param>
		/// <param name="h">The height of the rectangle.</param>
		public AnnRectangle(float x, float y, float w, float h)
		{
			rect = new RectangleF(x, y, w, h);
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class with
		/// the specified location and size and unit of measurement.
		/// </summary>
		/// <param name="point">A <see cref="PointF"/> that represents the upper- left corner of the rectangular region.</param>
		/// <param name="size">A <see cref="SizeF"/> that represents the width and height of the rectangular region.</param>
		/// <param name="unit">The unit of measurement.</param>
		public AnnRectangle(PointF point, SizeF size, AnnUnit unit)
		{
			rect = new RectangleF(point, size);
			this.unit = unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class with
		/// the specified location and size.
		/// </summary>
		/// <param name="point">A <see cref="PointF"/> that represents the upper-left corner of the rectangular region.</param>
		/// <param name="size">A <see cref="SizeF"/> that represents the width and height of the rectangular region.</param>
		public AnnRectangle(PointF point, SizeF size)
		{
			rect = new RectangleF(point, size);
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class with
		/// the specified location and size.
		/// </summary>
		/// <param name="point">A <see cref="AnnPoint"/> that represents the upper-left corner of the rectangular region.</param>
		/// <param name="size">A <see cref="AnnSize"/> that represents the width and height of the rectangular region.</param>
		public AnnRectangle(AnnPoint point, AnnSize size)
		{
			// Mixing units would produce a meaningless rectangle, so it throws instead of
			// converting.
			if (point.Unit != size.Unit)
				throw new InvalidOperationException("Units do not match");

			rect = new RectangleF(point.X, point.Y, size.Width, size.Height);
			unit = point.Unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class
		/// from the diagonal corner points.
		/// </summary>
		/// <param name="p1">An <see cref="AnnPoint"/> that represents the first corner of the rectangular region.</param>
		/// <param name="p2">An <see cref="AnnPoint"/> that represents the second corner of the rectangular region.</param>
		public AnnRectangle(AnnPoint p1, AnnPoint p2)
		{
			if (p1.Unit != p2.Unit)
				throw new InvalidOperationException("Units do not match");

			// The corners are not sorted; if p2 is left of or above p1, Width or Height comes out
			// negative, for example p1 (10, 10) and p2 (0, 0) give a size of -10 by -10.
			rect = RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
			unit = p1.Unit;
		}
		
		/// <summary>
		/// Creates a new <see cref="AnnRectangle"/> with the specified location
		/// and size.
		/// </summary>
		/// <param name="left">The x-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="right">The x-coordinate of the lower-right corner of the rectangle.</param>
		/// <param name="bottom">The y-coordinate of the lower-right corner of the rectangle.</param>
		public static AnnRectangle FromCorners(float left, float top, float right, float bottom)
		{
			// This uses Pixel units.
			return new AnnRectangle(RectangleF.FromLTRB(left, top, right, bottom));
		}

		/// <summary>
		/// Creates a new <see cref="AnnRectangle"/> with the specified location
		/// and size.
		/// </summary>
		/// <param name="left">The x-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the rectangle.</param>
		/// <param name="right">The x-coordinate of the lower-right corner of the rectangle.</param>
		/// <param name="bottom">The y-coordinate of the lower-right corner of the rectangle.</param>
		/// <param name="unit">The unit of measurement.</param>
		public static AnnRectangle FromCorners(float left, float top, float right, float bottom, AnnUnit unit)
		{
			return new AnnRectangle(RectangleF.FromLTRB(left, top, right, bottom), unit);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class
		/// with the specified <see cref="RectangleF"/>.
		/// </summary>
		/// <param name="rect">The <see cref="RectangleF"/> to use.</param>
		/// <param name="unit">The unit of measurement.</param>
		public AnnRectangle(RectangleF rect, AnnUnit unit)
		{
			this.rect = rect;
			this.unit = unit;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnRectangle"/> class
		/// with the specified <see cref="RectangleF"/>.
		/// </summary>
		/// <param name="rect">The <see cref="RectangleF"/> to use.</param>
		public AnnRectangle(RectangleF rect)
		{
			this.rect = rect;
			unit = AnnUnit.Pixel;
		}

		#endregion

		/// <summary>
		/// Creates a <see cref="RectangleF"/> structure from this <see cref="AnnRectangle"/>.
		/// </summary>
		public RectangleF ToRectangleF()
		{
			return rect;
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the rectangle.
		/// </summary>
		public float X
		{
			get { return rect.X; }
			// This is a struct; setting a property on a copy, such as one returned by a property
			// getter, does not change the original.
			set { rect.X = value; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the rectangle.
		/// </summary>
		public float Y
		{
			get { return rect.Y; }
			set { rect.Y = value; }
		}

		/// <summary>
		/// Gets or sets the width of the rectangle.
		/// </summary>
		public float Width
		{
			get { return rect.Width; }
			set { rect.Width = value; }
		}

		/// <summary>
		/// Gets or sets the height of the rectangle.
		/// </summary>
		public float Height
		{
			get { return rect.Height; }
			set { rect.Height = value; }
		}

		/// <summary>
		/// Gets the x-coordinate of the left corner.
		/// </summary>
		public float Left
		{
			get { return rect.Left; }
		}
		
		/// <summary>
		/// Gets the y-coordinate of the upper corner.
		/// </summary>
		public float Top
		{
			get { return rect.Top; }
		}
		
		/// <summary>
		/// Gets the x-coordinate of the right corner.
		/// </summary>
		public float Right
		{
			get { return rect.Right; }
		}

		/// <summary>
		/// Gets the y-coordinate of the lower corner.
		/// </summary>
		public float Bottom
		{
			get { return rect.Bottom; }
		}

		/// <summary>
		/// Gets the unit of measurement.
		/// </summary>
		public AnnUnit Unit
		{
			get { return unit; }
		}

		/// <summary>
		/// Converts the x-coordinate of this point
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedX(AnnUnitConverter converter, AnnUnit unit)
		{
			return AnnUnitConverter.ConvertHorizontal(converter, rect.X, this.unit, unit);
		}

		/// <summary>
		/// Converts the y-coordinate of this point
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedY(AnnUnitConverter converter, AnnUnit unit)
		{
			return AnnUnitConverter.ConvertVertical(converter, rect.Y, this.unit, unit);
		}

		/// <summary>
		/// Converts the width of this point
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedWidth(AnnUnitConverter converter, AnnUnit unit)
		{
			return AnnUnitConverter.ConvertHorizontal(converter, rect.Width, this.unit, unit);
		}

		/// <summary>
		/// Converts the height of this point
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedHeight(AnnUnitConverter converter, AnnUnit unit)
		{
			return AnnUnitConverter.ConvertVertical(converter, rect.Height, this.unit, unit);
		}

		/// <summary>
		/// Converts this <see cref="AnnRectangle"/> to the given destination unit.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public AnnRectangle ConvertTo(AnnUnitConverter converter, AnnUnit unit)
		{
			// Position and size go through the same converters, so an offset converter would also
			// shift width and height; each axis uses its own resolution.
			float x = AnnUnitConverter.ConvertHorizontal(converter, rect.X, this.unit, unit);
			float y = AnnUnitConverter.ConvertVertical(converter, rect.Y, this.unit, unit);
			float width = AnnUnitConverter.ConvertHorizontal(converter, rect.Width, this.unit, unit);
			float height = AnnUnitConverter.ConvertVertical(converter, rect.Height, this.unit, unit);

			// The result carries the destination unit.
			return new AnnRectangle(x, y, width, height, unit);
		}

		/// <summary>
		/// Converts the <see cref="AnnRectangle"/> to a human-readable string.
		/// </summary>
		public override string ToString()
		{
			// This prints the edges rather than the size, for example "0, 0, 10, 5 Pixel" for
			// width 10 and height 5.
			return string.Format("{0}, {1}, {2}, {3} {4}", rect.Left, rect.Top, rect.Right, rect.Bottom, unit);
		}

		#region ICloneable members

		/// <summary>
		/// Creates a copy of this <see cref="AnnRectangle"/>.
		/// </summary>
		/// <returns>Returns a copy of this <see cref="AnnRectangle"/>;</returns>
		public object Clone()
		{
			// AnnRectangle is a struct, so plain assignment already copies it; Clone only exists
			// to satisfy ICloneable.
			return new AnnRectangle(rect, unit);
		}

		#endregion
	}
}
