namespace Ellalin.Metrology.Controls.Annotations
{
	using System;

	/// <summary>
	/// Describes a length with a unit of measurement.
	/// </summary>
	[Serializable]
	public struct AnnLength
	{
		private float value;
		private AnnUnit unit;

		/// <summary>
		/// Gets or sets the value of the length.
		/// </summary>
		public float Value
		{
			// This struct has no default constructor, so default(AnnLength) has value 0 and the
			// first enum value as its unit.
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Gets or sets the unit of measurement.
		/// </summary>
		public AnnUnit Unit
		{
			get { return unit; }
			set { unit = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnLength"/> class.
		/// </summary>
		/// <param name="value">The value of the new object.</param>
		public AnnLength(float value)
		{
			this.value = value;
			// The unit defaults to Pixel when none is given.
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnLength"/> class.
		/// </summary>
		/// <param name="value">The value of the new object.</param>
		/// <param name="unit">The unit of measurement.</param>
		public AnnLength(float value, AnnUnit unit)
		{
			this.value = value;
			this.unit = unit;
		}

		/// <summary>
		/// Converts the value of the length to the given destination unit.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		/// <param name="unit">The destination unit to convert to.</param>
		public float Converted(AnnUnitConverter converter, AnnUnit unit)
		{
			// Lengths always go through the horizontal conversion, even when they are used
			// vertically, such as a pen width.
			return AnnUnitConverter.ConvertHorizontal(converter, value, this.unit, unit);
		}
	}
}
