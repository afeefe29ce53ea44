/*
 * Raster viewer options: perspective and interactive mode each have one value, and size mode is
 * Normal or Fit.
 */
namespace Ellalin.Metrology.Controls.Annotations
{
    public enum RasterViewPerspective
    {
        TopLeft,
    }

    public enum RasterViewerInteractiveMode
    {
        None,
    }

    public enum RasterViewerSizeMode
    {
        Normal,
        Fit
    }
}
