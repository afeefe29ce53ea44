namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Represents the color and width of a pen.
	/// </summary>
	[Serializable]
	public class AnnPen : ICloneable
	{
		private Color color;
		private AnnLength width;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnPen"/> class.
		/// </summary>
		/// <param name="color">The color of the pen.</param>
		/// <param name="width">The width of the pen.</param>
		public AnnPen(Color color, AnnLength width)
		{
			this.color = color;
			this.width = width;
		}

		/// <summary>
		/// Creates a pen using the information from this annotation pen.
		/// <para>
		/// The <see cref="AnnUnitConverter"/> is used for <see cref="AnnUnit.Render"/> conversions.
		/// </para>
		/// </summary>
		/// <param name="converter">The unit converter to use for conversions.</param>
		public Pen Create(AnnUnitConverter converter)
		{
			// The caller owns the returned Pen and must dispose it. The width is converted with
			// the horizontal resolution.
			return new Pen(color, width.Converted(converter, AnnUnit.Pixel));
		}

		/// <summary>
		/// Gets the color of the pen.
		/// </summary>
		public Color Color
		{
			get { return color; }
		}

		/// <summary>
		/// Gets the width of the pen.
		/// </summary>
		public AnnLength Width
		{
			get { return width; }
		}

		#region ICloneable members

		/// <summary>
		/// Creates a new <see cref="AnnPen"/> object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			// Both fields are values, so this copy shares no state with the original.
			return new AnnPen(color, width);
		}

		#endregion
	}
}
