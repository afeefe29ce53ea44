namespace Ellalin.Metrology.Controls.Annotations
{
	using System;

	/// <summary>
	/// Contains data for a <see cref="AnnEditDesigner.ObjectTranslated"/> event.
	/// </summary>
	public class AnnEditDesignerTranslatedEventArgs : EventArgs
	{
		#region Private fields

		/// <summary>
		/// The deltas are in the unit the designer used when raising the event; this class does not
		/// convert them.
		/// </summary>
		private float deltaX;
		private float deltaY;
		private AnnObject obj;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnEditDesignerTranslatedEventArgs"/> class.
		/// </summary>
		/// <param name="deltaX">The change in the x-coordinate of the translated <see cref="AnnObject"/>.</param>
		/// <param name="deltaY">The change in the y-coordinate of the translated <see cref="AnnObject"/>.</param>
		/// <param name="obj">The translated <see cref="AnnObject"/>.</param>
		public AnnEditDesignerTranslatedEventArgs(float deltaX, float deltaY, AnnObject obj)
		{
			this.deltaX = deltaX;
			this.deltaY = deltaY;
			// The object is kept by reference, so handlers see its state at the time they run.
			this.obj = obj;
		}
		
		#region Public properties

		/// <summary>
		/// Gets the translated <see cref="AnnObject"/>.
		/// </summary>
		public AnnObject TranslatedObject
		{
			get { return obj; }
		}

		/// <summary>
		/// Gets the change in the x-coordinate of the translated <see cref="AnnObject"/>.
		/// </summary>
		public float DeltaX
		{
			get { return deltaX; }
		}

		/// <summary>
		/// Gets the change in the y-coordinate of the translated <see cref="AnnObject"/>.
		/// </summary>
		public float DeltaY
		{
			get { return deltaY; }
		}

		#endregion
	}
}
