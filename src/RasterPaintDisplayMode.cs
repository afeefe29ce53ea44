/*
 * Paint display modes for the raster view; ScaleToGray is the only value.
 */
namespace Ellalin.Metrology.Controls.Annotations
{
    public enum RasterPaintDisplayMode
    {
        ScaleToGray,
    }
}
