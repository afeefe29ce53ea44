/*
 * Event data that carries a single object of any type, set at construction and read back through
 * Object.
 */
using System;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class RasterCollectionEventArgs : System.EventArgs
    {
        private object obj;

        public RasterCollectionEventArgs(object obj)
        {
            this.obj = obj;
        }
        
        public object Object { get { return obj; } }
    }
}
