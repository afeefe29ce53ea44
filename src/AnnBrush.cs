using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides a base class for brushes.
	/// </summary>
	[Serializable]
	public abstract class AnnBrush : ICloneable
	{
		#region Constructors

		protected AnnBrush()
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Creates a Brush object.
		/// </summary>
		/// <param name="converter">Unit converter holding the horizontal and vertical resolution.</param>
		/// <param name="rect">Rectangle within which the brush determines the position and shape. Required only by hatch brushes.</param>
		/// <returns></returns>
		public abstract Brush Create(AnnUnitConverter converter, AnnRectangle rect);

		#endregion
		#region ICloneable Members

		public abstract object Clone();

		#endregion
	}

	/// <summary>
	/// Provides a brush of a uniform color. You can use this class to create a white brush.
	/// </summary>
	[Serializable]
	public class AnnSolidBrush : AnnBrush
	{
		#region Constructors

		public AnnSolidBrush(Color color) : base()
		{
			this.color = color;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Creates a SolidBrush object.
		/// </summary>
		/// <param name="converter">Not used.</param>
		/// <param name="rect">Not used.</param>
		public override Brush Create(AnnUnitConverter converter, AnnRectangle rect)
		{
			// A new GDI+ brush is returned on every call, and the caller must dispose it.
			return new SolidBrush(color);
		}
		#endregion

		#region Public properties

		private Color color;
		/// <summary>
		/// Gets the color of this brush.
		/// </summary>
		public Color Color
		{
			get{ return color; }
		}

		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			// Color is a value type, so the clone shares no state with this brush.
			return new AnnSolidBrush(color);
		}

		#endregion
	}
}
