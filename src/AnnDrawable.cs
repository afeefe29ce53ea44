using System;
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
    /// <summary>
    /// Contains look and style information for an object.
    /// </summary>
    [Serializable]
    public class AnnDrawable : ISerializable
    {
        // Have to manually do serialization for classes with no default constructor.
        // For more, see Article 7 of the February 2002 .NET Archive.
        // http://msdn.microsoft.com/library/en-us/dndotnet/html/dotnetserialization.asp
        
        private bool supportsPen;
        private bool supportsBrush;
        private bool supportsFont;
        
        private AnnPen pen;
        private AnnBrush brush;
        private AnnFont font;

        /// <summary>
        /// The names read here must match those written by GetObjectData. Subclasses chain to this
        /// constructor.
        /// </summary>
        protected AnnDrawable(SerializationInfo info, StreamingContext context)
        {
            supportsPen = (bool)info.GetValue("SupportsPen", typeof(bool));
            supportsBrush = (bool)info.GetValue("SupportsBrush", typeof(bool));
            supportsFont = (bool)info.GetValue("SupportsFont", typeof(bool));
            
            pen = (AnnPen)info.GetValue("Pen", typeof(AnnPen));
            brush = (AnnBrush)info.GetValue("Brush", typeof(AnnBrush));
            font = (AnnFont)info.GetValue("Font", typeof(AnnFont));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SupportsPen", supportsPen);
            info.AddValue("SupportsBrush", supportsBrush);
            info.AddValue("SupportsFont", supportsFont);
            
            // The property values are written, not the fields, so overrides of Pen, Brush and Font
            // decide what is stored. A null style survives the round trip.
            info.AddValue("Pen", Pen, typeof(AnnPen));
            info.AddValue("Brush", Brush, typeof(AnnBrush));
            info.AddValue("Font", Font, typeof(AnnFont));
        }

        /// <summary>
        /// The supports flags are fixed at construction; only Pen, Brush and Font can change
        /// afterwards.
        /// </summary>
        public AnnDrawable(bool supportsPen, bool supportsBrush, bool supportsFont)
        {
            this.supportsPen = supportsPen;
            this.supportsBrush = supportsBrush;
            this.supportsFont = supportsFont;
        }

        /// <summary>
        /// Gets whether a pen is supported.
        /// </summary>
        public virtual bool SupportsPen
        {
            get { return supportsPen; }
        }
        /// <summary>
        /// Gets whether a brush is supported.
        /// </summary>
        public virtual bool SupportsBrush
        {
            get { return supportsBrush; }
        }
        /// <summary>
        /// Gets whether a font is supported.
        /// </summary>
        public virtual bool SupportsFont
        {
            get { return supportsFont; }
        }

        /// <summary>
        /// Gets whether the object has a pen.
        /// </summary>
        public virtual bool HasPen
        {
            // Has* reports whether a style is assigned, independent of Supports*.
            get { return pen != null; }
        }

        /// <summary>
        /// Gets whether the object has a brush.
        /// </summary>
        public virtual bool HasBrush
        {
            get { return brush != null; }
        }

        /// <summary>
        /// Gets whether the object has a font.
        /// </summary>
        public virtual bool HasFont
        {
            get { return font != null; }
        }

        /// <summary>
        /// Gets or sets the <see cref="AnnPen"/>.
        /// </summary>
        public virtual AnnPen Pen
        {
            get { return pen; }
            set { pen = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="AnnBrush"/>.
        /// </summary>
        public virtual AnnBrush Brush
        {
            get { return brush; }
            set { brush = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="AnnFont"/>.
        /// </summary>
        public virtual AnnFont Font
        {
            get { return font; }
            set { font = value; }
        }
    }
}
