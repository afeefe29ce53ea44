/*
 * Event data for edit-designer operations. It records the edited object, the kind of operation
 * (control-point move, move, name move or rotate), the control point index, the hit-test result
 * and the stage the operation has reached. Cancel is the only writable member, so a handler can
 * set it while every other value stays as the constructor received it.
 */
using System;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Stage of an operation: it starts, repeats as Working while in progress, and ends as either
    /// Canceled or End.
    /// </summary>
    public enum AnnDesignerOperationStatus 
    {
        Start,
        Working,
        Canceled,
        End
    }

    public enum AnnEditDesignerOperation 
    {
        None,
        MoveControlPoint,
        Move,
        MoveName,
        Rotate
    }

    public class AnnEditDesignerEventArgs : EventArgs 
    {
        private AnnObject obj;
        private AnnEditDesignerOperation operation;
        private int moveControlPointIndex;
        private object hittestObject;
        private AnnDesignerOperationStatus operationStatus;
        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        private bool cancel;

        public AnnEditDesignerEventArgs(AnnObject obj, AnnEditDesignerOperation operation, int moveControlPointIndex, object hittest, AnnDesignerOperationStatus operationStatus) 
        {
            this.obj = obj;
            this.operation = operation;
            this.moveControlPointIndex = moveControlPointIndex;
            this.hittestObject = hittest;
            this.operationStatus = operationStatus;
        }

        public AnnObject Object {get {return obj;}}
        public AnnEditDesignerOperation Operation {get {return operation;}}
        public int MoveControlPointIndex {get {return moveControlPointIndex;}}
        public object HitTestObject {get {return hittestObject;}}

        public AnnDesignerOperationStatus OperationStatus {get {return operationStatus;}}

        public bool Cancel {get {return cancel;} set {cancel = value;}}
    }
}
