/*
 * Tells GetGraphicsPath what the path is for: drawing, hit testing, bounds or run mode.
 */
namespace Ellalin.Metrology.Controls.Annotations
{
    public enum AnnGetGraphicsPathMode 
    {
        DrawObject,
        HitTest,
        Bound,
        RunMode
    }
}
