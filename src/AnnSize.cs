using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// A pair of <see cref="AnnUnit"/> based coordinates that designate the size in 
	/// x-direction and y-direction
	/// </summary>
	[Serializable]
	public struct AnnSize
	{
		private SizeF size;
		private AnnUnit unit;

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="point">The point.</param>
		public AnnSize( AnnPoint point )
		{
			size = new SizeF( point.X, point.Y );
			unit = point.Unit;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public AnnSize( float width, float height )
		{
			size = new SizeF( width, height );
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="size">The size.</param>
		public AnnSize( SizeF size )
		{
			this.size = size;
			unit = AnnUnit.Pixel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="unit">The unit.</param>
		public AnnSize( float width, float height, AnnUnit unit )
		{
			size = new SizeF( width, height );
			this.unit = unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public AnnSize( AnnLength width, AnnLength height )
		{
			// The height's unit is ignored; both values are taken as in the width's unit.
			size = new SizeF( width.Value, height.Value );
			unit = width.Unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSize"/> struct.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <param name="unit">The unit.</param>
		public AnnSize( SizeF size, AnnUnit unit )
		{
			this.size = size;
			this.unit = unit;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public float Width
		{
			get { return size.Width; }
			set { size.Width = value; }
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public float Height
		{
			get { return size.Height; }
			set { size.Height = value; }
		}

		/// <summary>
		/// Gets the unit.
		/// </summary>
		/// <value>The unit.</value>
		public AnnUnit Unit
		{
			get { return unit; }
		}
		#endregion

		#region method

		#region ConvertedWidth method
		/// <summary>
		/// Converts the width to the specified unit.
		/// </summary>
		/// <param name="converter">The converter.</param>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		public float ConvertedWidth( AnnUnitConverter converter, AnnUnit unit )
		{
			return AnnUnitConverter.ConvertHorizontal( converter, size.Width, this.unit, unit );
		}

		#endregion

		#region ConvertedHeight method
		/// <summary>
		/// Converts the height to the specified unit.
		/// </summary>
		/// <param name="converter">The converter.</param>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		public float ConvertedHeight( AnnUnitConverter converter, AnnUnit unit )
		{
			return AnnUnitConverter.ConvertVertical( converter, size.Height, this.unit, unit );
		}

		#endregion

		#region ConvertTo method
		/// <summary>
		/// Converts the size to the specified unit.
		/// </summary>
		/// <param name="converter">The converter.</param>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		public AnnSize ConvertTo( AnnUnitConverter converter, AnnUnit unit )
		{
			// Width and height convert separately because horizontal and vertical scales may
			// differ.
			float converted_width =
				AnnUnitConverter.ConvertHorizontal( converter, size.Width, this.unit, unit );
			float converted_height =
				AnnUnitConverter.ConvertVertical( converter, size.Height, this.unit, unit );
			return new AnnSize( converted_width, converted_height, unit );
		}

		#endregion

		/// <summary>
		/// Converts the AnnSize to a SizeF.
		/// </summary>
		/// <returns></returns>
		public SizeF ToSizeF()
		{
			return size;
		}
		#endregion
	}
}
