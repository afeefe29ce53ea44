/*
 * A rectangle draw designer that starts with ExtendedMode on and inherits everything else from
 * AnnRectangleDrawDesigner.
 */
using System.Windows.Forms;

namespace Ellalin.Metrology.Controls.Annotations 
{
    public class AnnSquareDrawDesigner : AnnRectangleDrawDesigner
    {
        public AnnSquareDrawDesigner()
        {
            // Keep ratio in default.
            ExtendedMode = true;
        }
    }
}
