namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides functionality to edit a <see cref="AnnSquareObject"/>.
	/// </summary>
	public class AnnSquareEditDesigner : AnnRectangleEditDesigner
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnSquareEditDesigner"/> class.
		/// </summary>
		public AnnSquareEditDesigner()
		{
			// ExtendedMode is turned on here, as the base rectangle designer expects for squares.
			ExtendedMode = true;
		}

		#endregion
	}
}
