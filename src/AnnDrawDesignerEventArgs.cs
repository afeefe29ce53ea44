using System;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Describes the event data for the draw designer event.
    /// </summary>
    public class AnnDrawDesignerEventArgs : EventArgs
    {
        /// <summary>
        /// obj may be null if an event is raised after drawing has been cleared.
        /// </summary>
        private AnnObject obj;
        private AnnDesignerOperationStatus operationStatus;

        /// <summary>
        /// Initializes the event data.
        /// </summary>
        /// <param name="obj">The object being drawn.</param>
        /// <param name="operationStatus">The operation status of the designer.</param>
        public AnnDrawDesignerEventArgs(AnnObject obj, AnnDesignerOperationStatus operationStatus)
        {
            this.obj = obj;
            this.operationStatus = operationStatus;
        }
        
        /// <summary>
        /// Gets the <see cref="AnnObject"/> being drawn.
        /// </summary>
        public AnnObject Object { get { return obj; } }
        
        /// <summary>
        /// Gets the <see cref="AnnDesignerOperationStatus"/>.
        /// </summary>
        public AnnDesignerOperationStatus OperationStatus { get { return operationStatus; } }
    }
}
