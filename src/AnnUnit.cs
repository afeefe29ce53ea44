/*
 * Units for annotation points and lengths: pixels, inches or typographic points.
 */
using System;

namespace Ellalin.Metrology.Controls.Annotations
{
    [Serializable()]
    public enum AnnUnit
    {
        Pixel,
        Inch,
        Point
    }
}
