using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides a base class for all edit designer classes.
	/// </summary>
	public abstract class AnnEditDesigner : AnnDesigner
	{
		#region Fields

		/// <summary>
		/// Holds one slot per control point; the EditObject setter refills it with null entries, so
		/// the derived class or caller must fill every slot before drawing or hit testing.
		/// </summary>
		private AnnControlPointCollection controlPoints = new AnnControlPointCollection();
		/// <summary>
		/// Stays -1 for a whole-object move, which is the value passed to Edit handlers and to
		/// MoveControlPoint.
		/// </summary>
		private int controlPointIndex = -1;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the AnnEditDesigner class with default settings.
		/// </summary>
		protected AnnEditDesigner()
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the location of the ControlPoints in the logical screen units.
		/// </summary>
		public abstract AnnPoint[] ControlPointsLocation { get; }

		#endregion

		#region Public events

		/// <summary>
		/// Occurs when the edit object changed as a result of an edit operation.
		/// </summary>
		public event EventHandler<AnnEditDesignerEventArgs> Edit;
		public void OnEdit(AnnEditDesignerEventArgs e){
			if(Edit != null){
				Edit(this, e);
			}
		}

		/// <summary>
		/// Occurs when the edit object is rotated.
		/// </summary>
		public event EventHandler<AnnEditDesignerRotatedEventArgs> Rotated;
		private void OnRotate(AnnEditDesignerRotatedEventArgs e){
			if(Rotated != null){
				Rotated(this, e);
			}
		}

		/// <summary>
		/// Occurs when the edit object is translated.
		/// </summary>
		public event EventHandler<AnnEditDesignerTranslatedEventArgs> Translated;
		private void OnTranslate(AnnEditDesignerTranslatedEventArgs e){
			if(Translated != null){
				Translated(this, e);
			}
		}

		/// <summary>
		/// Occurs when the edit object is scaled.
		/// </summary>
		public event EventHandler<AnnEditDesignerScaledEventArgs> Scaled;
		protected void OnScale(AnnEditDesignerScaledEventArgs e){
			if(Scaled != null){
				Scaled(this, e);
			}
		}

		#endregion
		#region Public properties

		private bool rotate = false;
		/// <summary>
		/// Gets or sets a value indicating to rotate the edit object
		/// when dragging a control point.
		/// </summary>
		public virtual bool Rotate
		{
			get{ return rotate; }
			set{ rotate = value; }
		}

		private AnnObject editObject = null;
		/// <summary>
		/// Gets or sets the edit object.
		/// </summary>
		public virtual AnnObject EditObject
		{
			get{ return editObject; }
			set{ 
				editObject = value;
				// Adjust the number of control points to the current edit object.
				controlPoints.Clear();
				// ControlPointCount is read after Clear, so a derived class must override it; the
				// base version returns controlPoints.Count, which is zero at that point and leaves
				// the collection empty.
				for(int i = 0; i < this.ControlPointCount; i++){
					controlPoints.Add(null);
				}
			}
		}

		/// <summary>
		/// Gets the collection of individual controlpoints to validate the ControlPointCount.
		/// </summary>
		public virtual AnnControlPointCollection ControlPoints
		{
			get{ return controlPoints; }
		}

		/// <summary>
		/// Gets the number of control points the edit object support.
		/// </summary>
		public virtual int ControlPointCount
		{
			get{ return controlPoints.Count; }
		}

		/// <summary>
		/// Moves a selected ControlPoint to a new position.
		/// </summary>
		/// <param name="point"></param>
		protected virtual void MoveControlPoint(int controlPointIndex, AnnPoint point){}
		#endregion

		#region Public properties

		private object hitTestObject = null;
		/// <summary>
		/// Gets or sets an object for the hittest, normally a physical object when the Designer is used in the LayoutEditor.
		/// </summary>
		public object HitTestObject
		{
			get{ return hitTestObject; }
			set{ hitTestObject = value; }
		}

		private Keys rotateModifierKey = Keys.None;
		/// <summary>
		/// Gets or sets a value that indicates which modifier key can be used to rotate
		/// the edit object when dragging a control point.
		/// </summary>
		public Keys RotateModifierKey
		{
			get{ return rotateModifierKey; }
			set{ rotateModifierKey = value; }
		}

		private int hitTestBuffer = 0;
		/// <summary>
		/// Gets or sets the buffer around the object for the hit test operation.
		/// </summary>
		public virtual int HitTestBuffer
		{
			get{ return hitTestBuffer; }
			set{ hitTestBuffer = value; }
		}

		private int controlPointsHitTestBuffer = 0;
		/// <summary>
		/// Gets or sets the buffer around each control point for the hit testing.
		/// </summary>
		public virtual int ControlPointsHitTestBuffer{
			get{ return controlPointsHitTestBuffer; }
			set{ controlPointsHitTestBuffer = value; }
		}

		private AnnPen framePen = null;
		/// <summary>
		/// Gets or sets the pen for framing the edit object.
		/// </summary>
		public AnnPen FramePen
		{
			get{ return framePen; }
			set{ framePen = value; }
		}

		#endregion
		#region Public methods

		private bool hasStarted = false;
		/// <summary>
		/// Gets if edit operations on the edit object are possible. This property changes when
		/// Start or End is called.
		/// </summary>
		public virtual bool HasStarted
		{
			get{ return hasStarted; }
		}

		/// <summary>
		/// Starts edit operations on the edit object. Either the Start or End method
		/// will always be called.
		/// </summary>
		public virtual void Start()
		{
			if(hasStarted){
				return;
			}
			hasStarted = true;
			// The state flag is set before invalidating so a repaint can already draw the control
			// points; End clears it first so the repaint leaves them out.
			base.Owner.Invalidate(this.EditObjectInvalidRectangle);
			HookContainer(true);
		}

		/// <summary>
		/// Ends edit operations on the edit object. Either the Start or End method
		/// will always be called.
		/// </summary>
		public virtual void End()
		{
			if(!hasStarted){
				return;
			}
			hasStarted = false;
			// Unhooking comes before invalidation so the final repaint no longer runs this
			// designer's drawing.
			HookContainer(false);
			base.Owner.Invalidate(this.EditObjectInvalidRectangle);
		}

		internal override void OnAfterDrawingObjects(object sender, AnnPaintEventArgs e)
		{
			AnnControlPointCollection controlPoints = this.ControlPoints;
			// Control points are drawn at physical positions; ControlPointsLocation must return at
			// least ControlPoints.Count entries, in the same order as the collection.
			using(Matrix matrix = this.EditObject.PhysicalTransform){
				// The frame is the bounding rectangle of the edit object, placed like the object.
				if(framePen != null){
					using(GraphicsPath frame = new GraphicsPath())
					using(Pen pen = framePen.Create(base.UnitConverter)){
						frame.AddRectangle(this.EditObject.BoundingRectangle.ToRectangleF());
						frame.Transform(matrix);
						e.Graphics.DrawPath(pen, frame);
					}
				}
				AnnTransformer transformer = new AnnTransformer(base.UnitConverter, matrix);
				AnnPoint[] points = transformer.PointToPhysical(this.ControlPointsLocation);
				for(int i = 0; i < controlPoints.Count; i ++){
					controlPoints[i].Draw(e.Graphics, points[i], base.UnitConverter);
				}
			}
		}
		#endregion
		#region Protected properties

		/// <summary>
		/// Gets the area containing the edit object and the control points.
		/// </summary>
		public virtual Rectangle EditObjectInvalidRectangle
		{
			get{
				// The result grows to cover every control point, so handles that stick out beyond
				// the object are repainted as well.
				Rectangle rcInvalid = this.EditObject.InvalidRectangle;
				AnnControlPointCollection controlPoints = this.ControlPoints;
				using(Matrix matrix = this.EditObject.PhysicalTransform){
					AnnTransformer transformer = new AnnTransformer(base.UnitConverter, matrix);
					AnnPoint[] points = transformer.PointToPhysical(this.ControlPointsLocation);
					for(int i = 0; i < controlPoints.Count; i ++){
						rcInvalid = Rectangle.Union(rcInvalid,
							controlPoints[i].GetInvalidRectangle(points[i], base.UnitConverter));
					}
				}
				return rcInvalid;
			}
		}

		/// <summary>
		/// Gets the current edit operation.
		/// </summary>
		public AnnEditDesignerOperation Operation
		{
			get{ return operation; }
		}

		#endregion

		#region Mouse handling (AnnDesigner overrides)

		/// <summary>
		/// Handles the DoubleClick events.
		/// </summary>
		/// <param name="e"></param>
		/// <returns>True if the designer used the message.</returns>
		public override bool DoubleClick(EventArgs e)
		{
			return false;
		}

		private AnnPoint rotationOrigin;
		/// <summary>
		/// Gets or sets a point for the rotation.
		/// </summary>
		public AnnPoint RotationOrigin
		{
			get{ return rotationOrigin; }
			set{ 
				rotationOrigin = value; 
			}
		}

		/// <summary>
		/// Gets the control point index that is selected on start working.
		/// </summary>
		public virtual int ControlPointIndex
		{
			get{ return this.controlPointIndex; }
		}

		private bool isWorking = false;
		private AnnEditDesignerOperation operation = AnnEditDesignerOperation.None;
		private AnnPoint startPoint;
		private AnnPoint startOrigin;
		/// <summary>
		/// Handles the MouseDown messages.
		/// </summary>
		/// <param name="e"></param>
		/// <returns>True if the designer used the message.</returns>
		public override bool MouseDown(MouseEventArgs e){
			if(!hasStarted){
				return false;
			}
			if(e.Button != MouseButtons.Left){
				return false;
			}
			// The press position is kept in logical pixels; Move and Rotate measure every later
			// mouse event against it.
			startPoint = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
			AnnTransformer transformer = new AnnTransformer(UnitConverter, this.EditObject.Transform);
			this.startOrigin = transformer.PointToPhysical(this.EditObject.Origin.ConvertTo(UnitConverter, AnnUnit.Pixel));
			// A separate copy is made so that a caller changing RotationOrigin during the drag
			// leaves startOrigin untouched.
			rotationOrigin = new AnnPoint(startOrigin.X, startOrigin.Y, startOrigin.Unit);

			Matrix matrix = this.EditObject.PhysicalTransform;
			transformer = new AnnTransformer(UnitConverter, matrix);
			AnnControlPointCollection controlPoints = this.ControlPoints;
			AnnPoint[] points = transformer.PointToPhysical(this.ControlPointsLocation);
			matrix.Dispose();
			AnnPoint p = new AnnPoint(e.X, e.Y, AnnUnit.Pixel);

			int controlPointIndex = -1;
			// The first control point hit wins, so where points overlap the lower index is chosen.
			for(int i = 0; i < controlPoints.Count; i ++){
				if(controlPoints[i].HitTest(p, points[i], UnitConverter, this.ControlPointsHitTestBuffer)){
					controlPointIndex = i;
					break;
				}
			}

			// The press is handed back unused only when it hits neither a control point nor the
			// object body within HitTestBuffer.
			if( controlPointIndex == -1
				&& this.EditObject.HitTest(new AnnPoint(e.X, e.Y, AnnUnit.Pixel), this.HitTestBuffer, true) == null){
				return false;
			}
			
			// check if the rotate modifier key is pressed while clicking a control point,
			// set the edit operation to rotate
			if(controlPointIndex == -1){
				StartWorking(AnnEditDesignerOperation.Move, controlPointIndex, base.ClipCursor, this.HitTestObject);
			} else if(rotate || (rotateModifierKey != Keys.None && Control.ModifierKeys == rotateModifierKey)){
				StartWorking(AnnEditDesignerOperation.Rotate, controlPointIndex, base.ClipCursor, this.HitTestObject);
			} else {
				StartWorking(AnnEditDesignerOperation.MoveControlPoint, controlPointIndex, base.ClipCursor, this.HitTestObject);
			}
			// The press itself counts as the first edit step, so Edit reports Start and then
			// Working before any mouse move.
			HandleEdit(e);
			return true;
		}

		/// <summary>
		/// Handles the MouseMove messages.
		/// </summary>
		/// <param name="e"></param>
		/// <returns>True if the designer used the message.</returns>
		public override bool MouseMove(MouseEventArgs e){
			if(!isWorking){
				return false;
			}
			HandleEdit(e);
			return true;
		}

		/// <summary>
		/// Handles the MouseUp messages.
		/// </summary>
		/// <param name="e"></param>
		/// <returns>True if the designer used the message.</returns>
		public override bool MouseUp(MouseEventArgs e){
			if(!isWorking){
				return false;
			}
			// The release position is applied before EndWorking, so the last movement is not lost.
			HandleEdit(e);
			EndWorking();
			return true;
		}

		/// <summary>
		/// Moving or Rotating the edit object.
		/// </summary>
		/// <param name="e"></param>
		private void HandleEdit(MouseEventArgs e){
			AnnPoint point = GetLogicalAnnPoint(e.X, e.Y, AnnUnit.Pixel);
			// The old area is captured before the change and joined with the new one, so both the
			// old and the new position get repainted.
			Rectangle rcInvalid = this.EditObjectInvalidRectangle;
			switch(operation){
			case AnnEditDesignerOperation.Move:
				// The offset is measured from the previous event, not from the press, and
				// startPoint then moves forward. Example: press at 10, move to 13, then to 15
				// translates by 3 and then by 2.
				AnnPoint offset = point - new AnnSize(startPoint);
				this.startPoint = point;
				this.EditObject.Translate(offset.X, offset.Y);
				OnTranslate(new AnnEditDesignerTranslatedEventArgs(offset.X, offset.Y, EditObject));
				break;
			case AnnEditDesignerOperation.MoveControlPoint:
				AnnTransformer transformer = new AnnTransformer(UnitConverter, this.EditObject.Transform);
				// The mouse point is turned back into the object's untransformed logical space
				// before the derived class places the control point.
				MoveControlPoint(controlPointIndex, transformer.PointToLogical(point));
				break;
			case AnnEditDesignerOperation.Rotate:
				// Angles are measured around rotationOrigin between the previous and current mouse
				// points, so each event rotates only by the increment.
				float startAngle = AnnDrawingHelper.FindAngle(rotationOrigin, startPoint);
				float angle = AnnDrawingHelper.FindAngle(rotationOrigin, point);
				this.startPoint = point;
				this.EditObject.Rotate(angle - startAngle, this.rotationOrigin);
				OnRotate(new AnnEditDesignerRotatedEventArgs(angle - startAngle, this.rotationOrigin, EditObject));
				break;
			}
			Working(Rectangle.Union(rcInvalid, this.EditObjectInvalidRectangle));
		}

		#endregion
		#region Protected methods

		/// <summary>
		/// Begins the rotating or moving the edit object.
		/// </summary>
		/// <returns>true if successful; otherwise, false</returns>
		protected virtual bool StartWorking(AnnEditDesignerOperation operation, int controlPointIndex, bool clipCursor, object hittest){
			// A second StartWorking while one operation is running is ignored and returns false.
			if(isWorking){
				return false;
			}
			isWorking = true;
			this.operation = operation;
			this.controlPointIndex = controlPointIndex;
			this.hitTestObject = hittest;
			base.ClipCursor = clipCursor;
			// The cursor clip starts before Edit(Start) is raised, so handlers already run with
			// the clip in place.
			base.StartClipCursor(base.ClipCursorRectangle);
			AnnEditDesignerEventArgs e = new AnnEditDesignerEventArgs(this.EditObject, this.operation, this.controlPointIndex, this.hitTestObject, AnnDesignerOperationStatus.Start);
			OnEdit(e);
			// A handler that cancels the start leaves no operation running, so the object is not
			// changed.
			if(e.Cancel){
				isWorking = false;
				EndClipCursor();
				this.operation = AnnEditDesignerOperation.None;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Invalidates the area for the edit operation.
		/// </summary>
		/// <param name="rcInvalid"></param>
		/// <returns></returns>
		protected virtual bool Working(Rectangle rcInvalid){
			if(!isWorking){
				return false;
			}
			AnnEditDesignerEventArgs e = new AnnEditDesignerEventArgs(this.EditObject, this.operation, this.controlPointIndex, this.hitTestObject, AnnDesignerOperationStatus.Working);
			OnEdit(e);
			base.Owner.Invalidate(rcInvalid);
			// A handler that cancels a step ends the operation as Cancel does.
			if(e.Cancel){
				Cancel();
			}
			return true;
		}
       
		/// <summary>
		/// Ends the rotating or moving the edit object.
		/// </summary>
		/// <returns></returns>
		protected virtual bool EndWorking()
		{
			// End and Cancel share one path and differ only in the status reported to Edit
			// handlers.
			return EndOrCancel(AnnDesignerOperationStatus.End);
		}
        #endregion
		#region Public methods

		/// <summary>
		/// Cancels rotating or moving the edit object.
		/// </summary>
		public override void Cancel()
		{
			EndOrCancel(AnnDesignerOperationStatus.Canceled);
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Ends rotating or moving the edit object.
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
		private bool EndOrCancel(AnnDesignerOperationStatus status){
			// Without a running operation this does nothing and raises no event, so calling Cancel
			// more than once is harmless.
			if(!isWorking){
				return false;
			}
			isWorking = false;
			EndClipCursor();
			OnEdit(new AnnEditDesignerEventArgs(this.EditObject, this.operation, this.controlPointIndex, this.hitTestObject, status));
			// The operation is reset only after handlers have run, so during the End or Canceled
			// event they still see which operation finished.
			this.operation = AnnEditDesignerOperation.None;
			return true;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Snaps a point to the nearest pixel. 
		/// </summary>
		/// <param name="point">Logical point to snap.</param>
		/// <param name="increment">Optional increment for fine tuning.</param>
		/// <returns>Snapped point.</returns>
		public virtual AnnPoint SnapToPixel(AnnPoint point, float increment){
			return SnapToPixel(point, increment, UnitConverter, EditObject.Transform);
		}

		/// <summary>
		/// Snaps a point to the nearest pixel by angle. 
		/// </summary>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		/// <param name="increment"></param>
		/// <returns></returns>
		public virtual AnnPoint SnapToAngle(AnnPoint startPoint, AnnPoint endPoint, float increment){
			return SnapToAngle(startPoint, endPoint, increment, UnitConverter, EditObject.Transform);
		}

		#endregion
	}
}
