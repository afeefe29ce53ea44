using System;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides data for the AnnEditDesigner.Rotated event.
	/// </summary>
	public class AnnEditDesignerRotatedEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Holds the angle of a single mouse step, not the total since the drag began.
		/// </summary>
		private float rotationAngle;
		private AnnPoint origin;
		private AnnObject obj;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the AnnEditDesignerRotatedEventArgs class.
		/// </summary>
		/// <param name="rotationAngle">Angle rotated.</param>
		public AnnEditDesignerRotatedEventArgs(float rotationAngle, AnnPoint origin, AnnObject obj) 
		{
			this.rotationAngle = rotationAngle;
			this.origin = origin;
			this.obj = obj;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the angle rotated.
		/// </summary>
		public float RotationAngle
		{
			get{ return rotationAngle; }
		}

		/// <summary>
		/// Gets the origin of the rotation in logical units.
		/// </summary>
		public AnnPoint Origin
		{
			get{ return origin; }
		}

		/// <summary>
		/// Gets the Annotation object that has been rotated.
		/// </summary>
		public AnnObject RotatedObject
		{
			get{ return obj; }
		}
		#endregion
	}
}
