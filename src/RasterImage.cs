/*
 * Wraps a GDI+ Image as an IRasterImage. The constructor stores its own clone, and
 * ConvertToGdiPlusImage hands out a fresh clone each time, so every caller owns the copy it gets.
 * The events flag is only stored and reported. RectangleToImage accepts TopLeft only and returns
 * the rectangle unchanged. Disposing frees the held clone.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public class RasterImage : IRasterImage, IDisposable
    {
        private Image            image;
        private bool             eventsEnabled = true;

        public RasterImage(Image image)
        {
            // The clone is independent of the caller's image, so that image may be disposed
            // afterwards.
            this.image = image.Clone() as System.Drawing.Image;
        }

        int IRasterImage.Height
        {
            get	
            {
                return image.Height;
            }
        }

        int IRasterImage.Width
        {
            get	
            {
                return image.Width;
            }
        }

        public Image ConvertToGdiPlusImage()
        {
            // A new clone per call; this object keeps no reference to it.
            return image.Clone() as System.Drawing.Image;
        }

        public void EnableEvents()
        {
            this.eventsEnabled = true;
        }

        public void DisableEvents()
        {
            this.eventsEnabled = false;
        }

        public bool EventsEnabled
        {
            get { return eventsEnabled; }
        }

        public Rectangle RectangleToImage(RasterViewPerspective perspective, Rectangle rect)
        {
            // Any other value, for example one cast from an integer, is refused.
            if (perspective != RasterViewPerspective.TopLeft)
                throw new System.InvalidOperationException("Only TopLeft is supported");

            return rect;
        }

        // IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path leaves the image alone; only an explicit Dispose releases it.
            if (!disposing)
                return;

            if (image != null)
                image.Dispose();
        }

        ~RasterImage()
        {
            Dispose(false);
        }
    }
}
