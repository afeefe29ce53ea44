using System;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides unit of measurement conversion.
	/// </summary>
	public class AnnUnitConverter
	{
		#region Private fields

		private static readonly AnnUnitConverter defaultConverter = new AnnUnitConverter();
		/// <summary>
		/// 96 dots per inch on each axis unless the two-value constructor is used.
		/// </summary>
		private float x = 96f;
		private float y = 96f;

		#endregion

		#region Constructors

		public AnnUnitConverter ()
		{
		}

		public AnnUnitConverter(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Converts a value from one unit to another.
		/// </summary>
		/// <param name="converter"></param>
		/// <param name="value"></param>
		/// <param name="srcUnit"></param>
		/// <param name="dstUnit"></param>
		/// <returns></returns>
		public static float ConvertHorizontal(AnnUnitConverter converter, float value, AnnUnit srcUnit, AnnUnit dstUnit)
		{
			if(converter != null){
				return converter.ConvertHorizontal(value, srcUnit, dstUnit);
			}
			// A null converter falls back to a shared instance at 96 dpi on both axes.
			return defaultConverter.ConvertHorizontal(value, srcUnit, dstUnit);
		}

		/// <summary>
		/// Converts a value from one unit to another.
		/// </summary>
		/// <param name="converter"></param>
		/// <param name="value"></param>
		/// <param name="srcUnit"></param>
		/// <param name="dstUnit"></param>
		/// <returns></returns>
		public static float ConvertVertical(AnnUnitConverter converter, float value, AnnUnit srcUnit, AnnUnit dstUnit)
		{
			if(converter != null){
				return converter.ConvertVertical(value, srcUnit, dstUnit);
			}
			return defaultConverter.ConvertVertical(value, srcUnit, dstUnit);
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Converts a horizontal value from one unit to another.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="srcUnit">Source unit.</param>
		/// <param name="dstUnit">Destination unit.</param>
		public float ConvertHorizontal(float value, AnnUnit srcUnit, AnnUnit dstUnit)
		{
			if(srcUnit == dstUnit){
				return value;
			}
			return Convert(value, x, srcUnit, dstUnit);
		}

		/// <summary>
		/// Converts a vertical value from one unit to another.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="srcUnit">Source unit.</param>
		/// <param name="dstUnit">Destination unit.</param>
		public float ConvertVertical(float value, AnnUnit srcUnit, AnnUnit dstUnit)
		{
			if(srcUnit == dstUnit){
				return value;
			}
			return Convert(value, y, srcUnit, dstUnit);
		}
		#endregion
		#region Private methods

		private static float Convert(float value, float dpi, AnnUnit srcUnit, AnnUnit dstUnit){
			switch(srcUnit){
			// Inch is first turned into pixels, then the pixel branch converts to the target.
			// Example: at 96 dpi, 2 inches is 192 pixels.
			case AnnUnit.Inch:
				value *= dpi;
				goto case AnnUnit.Pixel;
			// Point goes through pixels the same way, at 72 points to the inch. Example: at 96
			// dpi, 9 points is 12 pixels.
			case AnnUnit.Point:
				value = value * dpi / 72f;
				goto case AnnUnit.Pixel;
			case AnnUnit.Pixel:
				switch(dstUnit){
				case AnnUnit.Inch:
					value /= dpi;
					goto case AnnUnit.Pixel;
				case AnnUnit.Point:
					value = value * 72f / dpi;
					goto case AnnUnit.Pixel;
				case AnnUnit.Pixel:
					break;
				default: 
					// Pixel, Inch and Point are handled; a unit outside AnnUnit throws.
					throw new Exception("The method or operation is not implemented."); 
				}
				break;
			default: 
				throw new Exception("The method or operation is not implemented."); 
			}
			return value;
		}
		#endregion
	}
}
