namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides functionality to edit a <see cref="AnnPolylineObject"/>.
	/// </summary>
	public class AnnPolylineEditDesigner : AnnEditDesigner
	{
		/// <summary>
		/// Gets the number of control points for the specified <see cref="AnnObject"/> instance.
		/// </summary>
		/// <returns>The number of control points for the specified <see cref="AnnObject"/> instance.</returns>
		public override int ControlPointCount
		{
			get
			{
				// This casts with "as", so an edit object that is not an AnnPolylineObject fails
				// here with a NullReferenceException.
				return (EditObject as AnnPolylineObject).Points.Count;
			}
		}

		/// <summary>
		/// Gets the location of the control points.
		/// </summary>
		/// <returns>An array of <see cref="AnnPoint"/> structures that indicates the location of the control points.</returns>
		public override AnnPoint[] ControlPointsLocation
		{
			get
			{
				// This returns a copy, so changing the array does not move the points;
				// MoveControlPoint does that.
				return (EditObject as AnnPolylineObject).Points.ToArray();
			}
		}

		/// <summary>
		/// Moves the control point of the <see cref="EditObject"/> to a new location.
		/// </summary>
		/// <param name="controlPointIndex">The index of the control point to move.</param>
		/// <param name="point">The control point's new location.</param>
		protected override void MoveControlPoint(int controlPointIndex, AnnPoint point)
		{
			(EditObject as AnnPolylineObject).Points[controlPointIndex] = point;
		}	
	}
}
