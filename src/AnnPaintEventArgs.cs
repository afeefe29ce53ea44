/*
 * Carries the Graphics surface given to a paint handler, stored as passed and exposed read-only.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Controls.Annotations 
{
    public class AnnPaintEventArgs : EventArgs 
    {
        private Graphics graphics;

        public AnnPaintEventArgs(Graphics g) 
        {
            this.graphics = g;
        }

        public Graphics Graphics 
        {
            get {return graphics;}
        }
    }
}
