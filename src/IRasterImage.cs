/*
 * Image contract the annotation code uses. It covers size, a GDI+ copy of the image, switching
 * events on and off, and mapping a rectangle from a view perspective to image coordinates.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations
{
    public interface IRasterImage : IDisposable
    {
        int Width { get; }
        int Height { get; }

        Image ConvertToGdiPlusImage();

        void EnableEvents();
        void DisableEvents();

        Rectangle RectangleToImage(RasterViewPerspective perspective, Rectangle rect);

    }
}
