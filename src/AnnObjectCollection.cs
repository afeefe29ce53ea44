/*
 * A list of annotation objects that owns its items. Disposing it disposes each object and then
 * empties the list. The finalizer path returns without touching the items.
 */
using System;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
    [Serializable()]
    public class AnnObjectCollection: RasterList<AnnObject>, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            foreach (AnnObject obj in this)
                obj.Dispose();
            Clear();
        }

        ~AnnObjectCollection()
        {
            Dispose(false);
        }
    }
}
