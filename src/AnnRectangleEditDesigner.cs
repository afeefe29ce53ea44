namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Allows you to resize a rectangle object.
	/// </summary>
	public class AnnRectangleEditDesigner : AnnEditDesigner
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the AnnRectangleEditDesigner class
		/// with default settings.
		/// </summary>
		public AnnRectangleEditDesigner()
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the number of control points the edit object support.
		/// </summary>
		public override int ControlPointCount
		{
			get{ return 8; }
		}

		/// <summary>
		/// Gets the location of the control points in the logical screen units.
		/// </summary>
		public override AnnPoint[] ControlPointsLocation
		{
			get
			{
				// Only AnnRectangleObject edit objects are supported; for any other type the cast
				// yields null and reading Bounds throws.
				AnnRectangleObject rcobj = base.EditObject as AnnRectangleObject;
				AnnRectangle rect = rcobj.Bounds;
				System.Drawing.PointF ptCenter = new System.Drawing.PointF((rect.Left + rect.Right)/2, 
					(rect.Top + rect.Bottom)/2);
				// The index order here must match the cases in MoveControlPoint: corners 0-3 go
				// clockwise from top-left, then left, right, top and bottom midpoints.
				return new AnnPoint[]{
										 new AnnPoint(rect.Left, rect.Top, rect.Unit),
										 new AnnPoint(rect.Right, rect.Top, rect.Unit),
										 new AnnPoint(rect.Right, rect.Bottom, rect.Unit),
										 new AnnPoint(rect.Left, rect.Bottom, rect.Unit),
										 new AnnPoint(rect.Left, ptCenter.Y, rect.Unit),
										 new AnnPoint(rect.Right, ptCenter.Y, rect.Unit),
										 new AnnPoint(ptCenter.X, rect.Top, rect.Unit),
										 new AnnPoint(ptCenter.X, rect.Bottom, rect.Unit)
									 };
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Changes the shape of the rectangle object.
		/// </summary>
		/// <param name="controlPointIndex"></param>
		/// <param name="point"></param>
		protected override void MoveControlPoint(int controlPointIndex, AnnPoint point){
			AnnRectangleObject rcobj = base.EditObject as AnnRectangleObject;
			AnnRectangle rect = rcobj.Bounds;
			AnnPoint pt = point.ConvertTo(UnitConverter, rect.Unit);
			float left = rect.Left, top = rect.Top, right = rect.Right, bottom = rect.Bottom;
			switch(controlPointIndex){
			case 0: // left top
				// In extended mode a corner is snapped along the diagonal through the opposite
				// corner, which stays fixed.
				if(UseExtendedMode){
					pt = AnnDesigner.SnapToDiagonal(new AnnPoint(right, bottom, rect.Unit), pt);
				}
				left = pt.X; top = pt.Y; 
				break;
			case 1: // right top
				if(UseExtendedMode){
					pt = AnnDesigner.SnapToDiagonal(new AnnPoint(left, bottom, rect.Unit), pt);
				}
				right = pt.X; top = pt.Y; 
				break;
			case 2: // right bottom
				if(UseExtendedMode){
					pt = AnnDesigner.SnapToDiagonal(new AnnPoint(left, top, rect.Unit), pt);
				}
				right = pt.X; bottom = pt.Y; 
				break;
			case 3: // left bottom
				if(UseExtendedMode){
					pt = AnnDesigner.SnapToDiagonal(new AnnPoint(right, top, rect.Unit), pt);
				}
				left = pt.X; bottom = pt.Y; 
				break;
			case 4:	// left center
				left = pt.X; 
				if(UseExtendedMode){
					float axis = (top + bottom)/2;
					// The height is set to the width, centred on the old vertical middle. Example:
					// left 0, right 10, top 0, bottom 4 gives axis 2, top 7, bottom -3;
					// FromCorners then sorts the corners.
					top = axis - (left - right)/2;
					bottom = axis + (left - right)/2;
				}
				break;
			case 5:	// right center
				right = pt.X;
				if(UseExtendedMode){
					float axis = (top + bottom)/2;
					top = axis - (left - right)/2;
					bottom = axis + (left - right)/2;
				}
				break;
			case 6:	// center top
				top = pt.Y; 
				if(UseExtendedMode){
					float axis = (right + left)/2;
					// Same as the side handles: the width follows the height, centred on the old
					// horizontal middle.
					left = axis - (bottom - top)/2;
					right = axis + (bottom - top)/2;
				}
				break;
			case 7:	// center bottom
				bottom = pt.Y; 
				if(UseExtendedMode){
					float axis = (right + left)/2;
					left = axis - (bottom - top)/2;
					right = axis + (bottom - top)/2;
				}
				break;
			}
			// FromCorners takes the edges in any order, so a handle dragged past the opposite edge
			// flips the rectangle instead of giving it a negative size.
			rcobj.Bounds = AnnRectangle.FromCorners(left, top, right, bottom, rect.Unit);
		}
        #endregion
    }

}
