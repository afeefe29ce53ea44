namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Represents a point in two-dimensional space with a unit of measure.
	/// </summary>
	[Serializable]
	public struct AnnPoint
	{
		/// <summary>
		/// Provides access to an object representing an empty <see cref="AnnPoint"/>.
		/// </summary>
		public static AnnPoint Empty
		{
			// Each read builds a new value, so changing the result never alters a shared instance;
			// the unit is Pixel.
			get
			{
				return new AnnPoint(PointF.Empty);
			}
		}

		/// <summary>
		/// Coordinates are stored as a PointF so ToPointF can return them without conversion.
		/// </summary>
		private PointF point;
		/// <summary>
		/// The unit has no setter; changing it means building a new point, usually through
		/// ConvertTo.
		/// </summary>
		private AnnUnit unit;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPoint"/> class.
		/// </summary>
		/// <param name="x">The x-coordinate of the new <see cref="AnnPoint"/>.</param>
		/// <param name="y">The y-coordinate of the new <see cref="AnnPoint"/>.</param>
		public AnnPoint(float x, float y)
		{
			point = new PointF(x, y);
			// Constructors without a unit default to Pixel, matching AnnRectangle and AnnLength.
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPoint"/> class using the specified <see cref="PointF"/>.
		/// </summary>
		/// <param name="point">The point to use for the new <see cref="AnnPoint"/>.</param>
		public AnnPoint(PointF point)
		{
			this.point = point;
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPoint"/> class.
		/// </summary>
		/// <param name="x">The x-coordinate of the new <see cref="AnnPoint"/>.</param>
		/// <param name="y">The y-coordinate of the new <see cref="AnnPoint"/>.</param>
		/// <param name="unit">The unit in which <paramref name="x"/> and <paramref name="y"/> are measured.</param>
		public AnnPoint(float x, float y, AnnUnit unit)
		{
			point = new PointF(x, y);
			this.unit = unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPoint"/> class using the specified <see cref="PointF"/>.
		/// </summary>
		/// <param name="point">The point to use for the new <see cref="AnnPoint"/>.</param>
		/// <param name="unit">The unit in which <paramref name="point"/> is measured.</param>
		public AnnPoint(PointF point, AnnUnit unit)
		{
			this.point = point;
			this.unit = unit;
		}

		/// <summary>
		/// Gets or sets the x-coordinate of this <see cref="AnnPoint"/>.
		/// </summary>
		public float X
		{
			get { return point.X; }
			// This is a struct, so setting X on a copy, such as one read from a list indexer,
			// leaves the stored point unchanged.
			set { point.X = value; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of this <see cref="AnnPoint"/>.
		/// </summary>
		public float Y
		{
			get { return point.Y; }
			set { point.Y = value; }
		}

		/// <summary>
		/// Gets the unit of measurement.
		/// </summary>
		public AnnUnit Unit
		{
			get { return unit; }
		}
		
		/// <summary>
		/// Returns a <see cref="PointF"/> structure constructed from this <see cref="AnnPoint"/> object.
		/// </summary>
		public PointF ToPointF()
		{
			return point;
		}

		/// <summary>
		/// Converts the x-coordinate from this <see cref="AnnPoint"/> 
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedX(AnnUnitConverter converter, AnnUnit unit)
		{
			// The x-coordinate goes through the horizontal conversion because horizontal and
			// vertical resolution may differ.
			return AnnUnitConverter.ConvertHorizontal(converter, point.X, this.unit, unit);
		}

		/// <summary>
		/// Converts the y-coordinate from this <see cref="AnnPoint"/> 
		/// to the specified <see cref="AnnUnit"/>.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float ConvertedY(AnnUnitConverter converter, AnnUnit unit)
		{
			// The y-coordinate goes through the vertical conversion, unlike X.
			return AnnUnitConverter.ConvertVertical(converter, point.Y, this.unit, unit);
		}

		/// <summary>
		/// Converts this <see cref="AnnPoint"/> to the given destination unit.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public AnnPoint ConvertTo(AnnUnitConverter converter, AnnUnit unit)
		{
			// The result carries the destination unit, so converting it again to the same unit
			// should leave the values as they are.
			return new AnnPoint(
				ConvertedX(converter, unit),
				ConvertedY(converter, unit),
				unit);
		}

		/// <summary>
		/// Translates a given <see cref="AnnPoint"/> by a specified <see cref="AnnSize"/>.
		/// </summary>
		/// <param name="point">The <see cref="AnnPoint"/> to translate.</param>
		/// <param name="size">The <see cref="AnnSize"/> that specifies the numbers to add to the x- and y-coordinates of the <see cref="AnnPoint"/>.</param>
		/// <returns>The translated <see cref="AnnPoint"/>.</returns>
		public static AnnPoint operator +(AnnPoint point, AnnSize size)
		{
			// The size is added as plain numbers without checking its unit; the result keeps the
			// point's unit. For example, (10, 20) plus (5, 5) gives (15, 25).
			return new AnnPoint(point.X + size.Width, point.Y + size.Height, point.Unit);
		}

		/// <summary>
		/// Translates a given <see cref="AnnPoint"/> by the negative of a specified <see cref="AnnSize"/>.
		/// </summary>
		/// <param name="point">The <see cref="AnnPoint"/> to translate.</param>
		/// <param name="size">The <see cref="AnnSize"/> that specifies the numbers to subtract from the x- and y-coordinates of the <see cref="AnnPoint"/>.</param>
		/// <returns>The translated <see cref="AnnPoint"/>.</returns>
		public static AnnPoint operator -(AnnPoint point, AnnSize size)
		{
			// As with addition, the units are not compared; (10, 20) minus (5, 5) gives (5, 15) in
			// the point's unit.
			return new AnnPoint(point.X - size.Width, point.Y - size.Height, point.Unit);
		}

		/// <summary>
		/// Converts the <see cref="AnnPoint"/> to a human-readable string.
		/// </summary>
		public override string ToString()
		{
			// The output has the form "x, y unit", for example "10, 20 Pixel".
			return string.Format("{0}, {1} {2}", point.X, point.Y, unit);
		}
	}
}
