/*
 * Describes a font by family name, size and style, builds a GDI+ Font from it when asked, and
 * measures text with that font.
 */
using System;
using System.Drawing;
using Imaging = System.Drawing.Imaging;

namespace Ellalin.Metrology.Controls.Annotations
{
    [Serializable]
    public class AnnFont
    {
        private string familyName;
        private AnnLength size; // point size
        private FontStyle style;

        public AnnFont(FontFamily family, AnnLength size, FontStyle style)
        {
            this.familyName = family.Name;
            this.size = size;
            this.style = style;
        }

        public AnnFont(string familyName, AnnLength size, FontStyle style)
        {
            this.familyName = familyName;
            this.size = size;
            this.style = style;
        }

        public virtual Font Create(Graphics g, AnnUnitConverter converter)
        {
            // The stored length may be in any unit. The converter turns it into points, which is
            // the unit this Font constructor uses.
            float fontSize = this.size.Converted(converter, AnnUnit.Point);
            return new Font(this.familyName, fontSize, this.style);
        }

        public virtual AnnSize GetStringSize(string str, Graphics g, AnnUnitConverter converter)
        {
            // Without a Graphics, a 1x1 bitmap supplies one. The recursive call then takes the
            // non-null path, and both objects are disposed after it returns.
            if (g == null)
            {
                using (Bitmap image = new Bitmap(1, 1, Imaging.PixelFormat.Format24bppRgb))
                {
                    using (Graphics igraphics = Graphics.FromImage(image))
                    {
                        return GetStringSize(str, igraphics, converter);
                    }
                }
            }
            // A new Font is created and disposed on each call, and the measured size is tagged as
            // pixels.
            using (Font font = Create(g, converter))
            {
                return new AnnSize(g.MeasureString(str, font), AnnUnit.Pixel);
            }
        }
    }
}
